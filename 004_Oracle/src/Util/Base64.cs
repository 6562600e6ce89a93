/*
 * Converts between signed byte arrays and Base64 text using the standard alphabet and '=' padding.
 * A static constructor builds the forward table of 64 characters and a reverse table over the 128
 * ASCII codes, and Encode and Decode share both. Encode writes whole four-character groups. Decode
 * skips whitespace, stops at the first '=', and throws InvalidBase64DataException for characters
 * outside the alphabet.
 */
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Text;

namespace Oracle.Util
{
    /// <summary>
    /// Util.Base64
    /// </summary>
    /// <date>10 Nov 2005</date>
    public static class Base64
	{
        /// <summary>
        /// map6BitToChars
        /// </summary>
        private static readonly char[] map6BitToChars;

        /// <summary>
        /// mapCharsTo6Bit
        /// </summary>
        private static readonly sbyte[] mapCharsTo6Bit;

        /// <summary>
        /// BAD_CHAR_MESSAGE
        /// </summary>
        private static readonly MessageFormat BAD_CHAR_MESSAGE = new MessageFormat("Invalid Base64 data - encountered '{0}' which cannot be translated");

        static Base64()
		{
			map6BitToChars = new char[64];
			// Only ASCII needs a reverse entry, because Decode rejects anything above 127 before
			// indexing this table.
			mapCharsTo6Bit = new sbyte[128];

			int count = 0;
			for (char c = 'A'; c <= 'Z'; c++)
				map6BitToChars[count++] = c;
			for (char c = 'a'; c <= 'z'; c++)
				map6BitToChars[count++] = c;
			for (char c = '0'; c <= '9'; c++)
				map6BitToChars[count++] = c;
			map6BitToChars[count++] = '+';
			map6BitToChars[count++] = '/';

			// Every code starts as -1, meaning not in the alphabet, and the loop below overwrites
			// the 64 valid ones, so 'A' maps to 0 and '/' to 63.
			for (count = 0; count < 128; count++)
				mapCharsTo6Bit[count] = -1;

			for (count = 0; count < 64; count++)
			{
				char c = map6BitToChars[count];
				mapCharsTo6Bit[c] = (sbyte) count;
			}
		}

        /// <param name="data"></param>
        public static char[] Encode(sbyte[] data)
        {
            return Encode(data, 0, data.Length);
        }

        /// <param name="data"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        public static char[] Encode(sbyte[] data, int start, int length)
        {
            // Each started group of three bytes becomes four characters, so 4 bytes give
            // ((4+2)/3)*4 = 8.
            int count = ((length + 2)/3)*4;
            char[] encoded = new char[count];

            int i = start;
            count = 0;
            for (; i + 3 <= start + length; i += 3)
            {
                // The masks strip the sign extension of sbyte, so -1 is read as 0xFF and its top
                // six bits give 63, which is '/'.
                encoded[count++] = map6BitToChars[(data[i] & 0xFC) >> 2];
                encoded[count++] = map6BitToChars[((data[i] & 3) << 4) | ((data[i + 1] & 0xF0) >> 4)];
                encoded[count++] = map6BitToChars[((data[i + 1] & 15) << 2) | ((data[i + 2] & 0xC0) >> 6)];
                encoded[count++] = map6BitToChars[data[i + 2] & 0x3F];
            }
            // Here left is 0, 1 or 2. One leftover byte, such as "M" (77), gives "TQ==", and two,
            // such as "Ma", give "TWE=". The missing low bits are filled with zeros.
            int left = start + length - i;
            if (left > 0)
            {
                encoded[count++] = map6BitToChars[(data[i] & 0xFC) >> 2];
                if (left == 1)
                {
                    encoded[count++] = map6BitToChars[(data[i] & 3) << 4];
                    encoded[count++] = '=';
                }
                else
                {
                    encoded[count++] = map6BitToChars[((data[i] & 3) << 4) | ((data[i + 1] & 0xF0) >> 4)];
                    encoded[count++] = map6BitToChars[(data[i + 1] & 15) << 2];
                }
                encoded[count++] = '=';
            }
            return encoded;
        }

        /// <param name="encodedData"></param>
        public static sbyte[] Decode(char[] encodedData)
        {
            return Decode(encodedData, 0, encodedData.Length);
        }

        /// <param name="encodedData"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        public static sbyte[] Decode(char[] encodedData, int start, int length)
        {
            ByteArrayOutputStream buffer = new ByteArrayOutputStream();
            int acc = 0;
            int accLength = 0;
            int i = start;
            while (i < start + length)
            {
                int c = encodedData[i++];
                switch (c)
                {
                    case '\r':
                    case '\n':
                    case ' ':
                    case '\t':
                        break;
                    case '=':
                        // Padding ends the data, so any characters after the first '=' are ignored
                        // and any bits still in the accumulator are dropped.
                        return buffer.ToByteArray();
                    default:
                        {
                            if (c < 0 || c > 127)
                                throw new InvalidBase64DataException(
                                    BAD_CHAR_MESSAGE.Format(new object[] { new Character((char) c) }));
                            int value = mapCharsTo6Bit[c];
                            if (value == -1)
                                throw new InvalidBase64DataException(
                                    BAD_CHAR_MESSAGE.Format(new object[] { new Character((char) c) }));
                            // Tracing "TQ==": T adds 19 for 6 bits, then Q adds 16 for 12 bits.
                            // The byte acc >> 4 = 77 is written, and the remaining 4 bits wait
                            // until '=' ends the loop.
                            acc = (acc << 6) | value;
                            accLength += 6;
                            if (accLength >= 8)
                            {
                                // acc is never masked. The sbyte cast keeps only the low eight
                                // bits of the shifted value, so older bits do no harm, and 255 is
                                // stored as -1.
                                sbyte ch = (sbyte) (acc >> (accLength - 8));
                                accLength -= 8;
                                buffer.Write(ch);
                            }
                            break;
                        }
                }
            }
            return buffer.ToByteArray();
        }
    }
}
