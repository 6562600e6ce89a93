/*
 * Converts strings to and from URL form encoding. Letters, digits and a few marks pass through
 * unchanged, space becomes '+', and every other UTF-16 char is written as the percent-escaped
 * bytes of its UTF-8 form. Decode reverses this: it turns '%xx' and '+' back into bytes and
 * reassembles multi-byte UTF-8 sequences into chars. Both directions rely on the shared hex table,
 * which the static constructor builds once before either method can run.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;

namespace Com.W3c.Encoding {
    public class URLUTF8Encoder {
        /// <summary>
        /// Maps each byte value 0 to 255 to its lowercase three-char escape, for example 0x2F to
        /// "%2f".
        /// </summary>
        internal static readonly System.String[] hex;
        static URLUTF8Encoder() {
            hex = new System.String[256];
            for (int i = 0; i < 256; i++)
            {
                // Splits the byte into its high and low nibble, so 0xAB gives h = 10 and l = 11,
                // which become 'a' and 'b' and produce "%ab".
                int h = (int)((uint)i >> 4);
                int l = i & 0x0f;
                char h1 = (char) (h > 9 ? h - 10 + (int) 'a' : h + (int) '0');
                char l1 = (char) (l > 9 ? l - 10 + (int) 'a' : l + (int) '0');
                hex[i] = "%" + h1 + l1;
            }            
        }
        public static System.String Encode(System.String s)
		{
			StringBuffer sbuf = new StringBuffer();
			int len = s.Length;
			// Each UTF-16 char is encoded on its own, and any char above 0x7FF, surrogates
			// included, takes the three-byte branch.
			for (int i = 0; i < len; i++)
			{
				int ch = s[i];
				if ('A' <= ch && ch <= 'Z')
				{
					// 'A'..'Z'
					sbuf.Append((char) ch);
				}
				else if ('a' <= ch && ch <= 'z')
				{
					// 'a'..'z'
					sbuf.Append((char) ch);
				}
				else if ('0' <= ch && ch <= '9')
				{
					// '0'..'9'
					sbuf.Append((char) ch);
				}
				else if (ch == ' ')
				{
					// space
					sbuf.Append('+');
				}
				else if (ch == '-' || ch == '_' || ch == '.' || ch == '!' || ch == '~' || ch == '*' || ch == '\'' || ch == '(' || ch == ')')
				{
					// unreserved
					sbuf.Append((char) ch);
				}
				else if (ch <= 0x007f)
				{
					// other ASCII
					sbuf.Append(hex[ch]);
				}
				else if (ch <= 0x07FF)
				{
					// non-ASCII <= 0x7FF
					sbuf.Append(hex[0xc0 | (ch >> 6)]);
					// Example: 'é' (0xE9) gives 0xC0|0x03 = 0xC3 and 0x80|0x29 = 0xA9, so the
					// output is "%c3%a9".
					sbuf.Append(hex[0x80 | (ch & 0x3F)]);
				}
				else
				{
					// 0x7FF < ch <= 0xFFFF
					sbuf.Append(hex[0xe0 | (ch >> 12)]);
					// Example: '€' (0x20AC) gives 0xE2, then 0x80|0x02 = 0x82, then 0x80|0x2C =
					// 0xAC, so the output is "%e2%82%ac".
					sbuf.Append(hex[0x80 | ((ch >> 6) & 0x3F)]);
					sbuf.Append(hex[0x80 | (ch & 0x3F)]);
				}
			}
			return sbuf.ToString();
		}
		public static System.String Decode(System.String s)
		{
			StringBuffer sbuf = new StringBuffer();
			int len = s.Length;
			int ch = - 1;
			int b;
			int sumb = 0;
			// remaining bytes for this UTF-8 codepoint
			int n = - 1;
			for (int i = 0; i < len; i++)
			{
				/* Get next byte b from URL segment s */
				ch = s[i];
				switch (ch)
				{
					
					case '%':
						// The two chars after '%' are consumed by advancing i. Hex digits are read
						// case-insensitively, and each nibble is masked to 4 bits.
						ch = s[++i];
						int hb = (Character.IsDigit((char) ch)?ch - '0':10 + Character.ToLower((char) ch) - 'a') & 0xF;
						ch = s[++i];
						int lb = (Character.IsDigit((char) ch)?ch - '0':10 + Character.ToLower((char) ch) - 'a') & 0xF;
						b = (hb << 4) | lb;
						break;
					
					case '+':
						// Reverses Encode's mapping of space to '+'.
						b = ' ';
						break;
					
					default:
						// Any other char is taken directly as the byte value.
						b = ch;
						break;
					
				}
				/* Decode byte b */
				if ((b & 0xc0) == 0x80)
				{
					// 10xxxxxx (continuation byte)
					sumb = (sumb << 6) | (b & 0x3f);
					// Add 6 bits to sumb
					if (-- n == 0)
					{
						// When n reaches zero the code point is complete. Values above 0xFFFF
						// become a surrogate pair: 0x1F600 minus 0x10000 is 0xF600, which gives
						// 0xD83D and 0xDE00.
						if (sumb > 0xFFFF && sumb <= 0x10FFFF)
						{
							// supplementary code point: emit a surrogate pair
							sbuf.Append((char) (0xD800 + ((sumb - 0x10000) >> 10)));
							sbuf.Append((char) (0xDC00 + ((sumb - 0x10000) & 0x3FF)));
						}
						else
							sbuf.Append((char) sumb);
					}
				}
				else
				{
					// A non-continuation byte starts a new code point, and sumb is reset by
					// whichever lead-byte branch below applies.
					if ((b & 0x80) == 0x00)
					{
						// 0xxxxxxx (yields 7 bits)
						sbuf.Append((char) b);
					}
					else if ((b & 0xe0) == 0xc0)
					{
						// 110xxxxx (yields 5 bits)
						sumb = b & 0x1f;
						// n is the number of continuation bytes still expected; a 110xxxxx lead
						// byte needs one.
						n = 1;
					}
					else if ((b & 0xf0) == 0xe0)
					{
						// 1110xxxx (yields 4 bits)
						sumb = b & 0x0f;
						n = 2;
					}
					else if ((b & 0xf8) == 0xf0)
					{
						// 11110xxx (yields 3 bits)
						sumb = b & 0x07;
						n = 3;
					}
					else if ((b & 0xfc) == 0xf8)
					{
						// 111110xx (yields 2 bits)
						sumb = b & 0x03;
						n = 4;
					}
					else
					{
						// 1111110x (yields 1 bit)
						sumb = b & 0x01;
						n = 5;
					}
				}
			}
			return sbuf.ToString();
		}
    }
}
