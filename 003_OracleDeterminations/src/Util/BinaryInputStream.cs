namespace Oracle.Determinations.Util
{
	using Oracle.Determinations.Masquerade.IO;
	using Oracle.Determinations.Masquerade.Lang;


	/// <summary>
	/// Provides data input functionality over a binary input stream.
	/// The encoding is described in the class documentation of the
	/// BinaryOutputStream class.
	/// 
	/// Because of the way that the BinaryOutputStream class works,
	/// it is <em>not</em> possible to read data from an arbitrary offset
	/// to the beginning of a number; instead you must read sequentially
	/// from the start.
	/// </summary>
	public sealed class BinaryInputStream : DataInput
	{
		private readonly InputStream input;

		/// <summary>
		/// Creates a new binary input stream based on the specified byte input stream.
		/// </summary>
		public BinaryInputStream(InputStream input)
		{
			this.input = input;
		}

		/// <summary>
		/// Reads bytes fully from the input.
		/// </summary>
		public void ReadFully(sbyte[] buff)
		{
			ReadFully(buff, 0, buff.Length);
		}

		/// <summary>
		/// Reads bytes fully from the input.
		/// </summary>
		public void ReadFully(sbyte[] buff, int off, int len)
		{
			// A negative length is rejected; a zero length reads nothing.
			if (len < 0)
			{
				throw new Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException();
			}

			InputStream input = this.input;
			int n = 0;
			while (n < len)
			{
				// Read may return fewer bytes than asked, so the loop repeats until len bytes
				// arrive or the stream ends.
				int count = input.Read(buff, off + n, len - n);
				if (count < 0)
				{
					throw new EOFException();
				}
				n += count;
			}
		}

		/// <summary>
		/// Skips bytes of input. Likely to be inefficient for large skips.
		/// </summary>
		public int SkipBytes(int n)
		{
			InputStream input = this.input;
			int skipped = 0;
			int count;
			// The loop stops at the first skip that moves nothing, so fewer than n bytes may be
			// skipped at end of input.
			while (skipped < n && (count = (int) input.Skip(n - skipped)) > 0)
			{
				skipped += count;
			}
			return skipped;
		}

		/// <summary>
		/// Reads a boolean from the input.
		/// </summary>
		public bool ReadBoolean()
		{
			int ch = input.Read();
			if (ch < 0)
			{
				throw new EOFException();
			}
			return ch != 0;
		}

		/// <summary>
		/// Reads the next byte of input.
		/// </summary>
		public sbyte ReadByte()
		{
			int ch = input.Read();
			if (ch < 0)
			{
				throw new EOFException();
			}
			return (sbyte) ch;
		}

		/// <summary>
		/// Reads an unsigned byte of input.
		/// </summary>
		public int ReadUnsignedByte()
		{
			int ch = input.Read();
			if (ch < 0)
			{
				throw new EOFException();
			}
			return ch;
		}

		/// <summary>
		/// Reads an integer from the input.
		/// </summary>
		public int ReadInt()
		{
			long v = this.ReadLong();
			// Numbers are stored as variable-length longs; a value outside int range means the
			// stream is not the expected layout.
			if (!(v >= Integer.MIN_VALUE && v <= Integer.MAX_VALUE))
			{
				throw new IOException("integer value in stream is outside of integer range");
			}
			return (int) v;
		}

		/// <summary>
		/// Reads a short from the input.
		/// </summary>
		public short ReadShort()
		{
			// Narrowing casts keep only the low bits; no range check is made beyond int.
			return (short) this.ReadInt();
		}

		/// <summary>
		/// Reads a character from the input.
		/// </summary>
		public char ReadChar()
		{
			return (char) this.ReadInt();
		}

		/// <summary>
		/// Reads an unsigned short integer from the input.
		/// </summary>
		public int ReadUnsignedShort()
		{
			return this.ReadInt();
		}

		/// <summary>
		/// Reads a Unicode string from the input.
		/// </summary>
		public string ReadUTF()
		{
			// The length is a byte count, not a character count; multi-byte sequences yield fewer
			// characters, hence resultlen.
			int len = this.ReadInt();
			char[] buff = new char[len];
			sbyte[] bytes = new sbyte[len];
			int position = 0;
			int resultlen = 0;
			this.ReadFully(bytes, 0, len);
			while (position < len)
			{
				int c = bytes[position] & 0xFF;
				switch (c >> 4)
				{
				  // A high nibble of 0 to 7 is a one-byte ASCII character.
				  case 0: case 1: case 2: case 3: case 4: case 5: case 6: case 7:
					position++;
					buff[resultlen++] = (char) c;
					break;
				  // A high nibble of 12 or 13 begins a two-byte sequence; the second byte must
				  // have the 10xxxxxx form.
				  case 12: case 13:
					position += 2;
					if (position > len)
					{
						throw new UTFDataFormatException();
					}
					int char2 = bytes[position - 1];
					if ((char2 & 0xC0) != 0x80)
					{
						throw new UTFDataFormatException();
					}
					buff[resultlen++] = (char)(((c & 0x1F) << 6) | (char2 & 0x3F));
					break;
				  // A high nibble of 14 begins a three-byte sequence; both continuation bytes must
				  // have the 10xxxxxx form.
				  case 14:
					position += 3;
					if (position > len)
					{
						throw new UTFDataFormatException();
					}
					int char21 = bytes[position - 2];
					int char3 = bytes[position - 1];
					if ((char21 & 0xC0) != 0x80 || (char3 & 0xC0) != 0x80)
					{
						throw new UTFDataFormatException();
					}
					buff[resultlen++] = (char)(((c & 0x0F) << 12) | ((char21 & 0x3F) << 6) | ((char3) & 0x3F));
					break;
				  // Continuation bytes in lead position and four-byte lead bytes are rejected.
				  default:
					throw new UTFDataFormatException();
				}
			}
			return new string(buff, 0, resultlen);
		}

		/// <summary>
		/// Reads a long integer from the input.
		/// </summary>
		public long ReadLong()
		{
			int ch = input.Read();
			if (ch < 0)
			{
				throw new EOFException();
			}

			// First byte: bit 7 means more bytes follow, bit 6 is the sign, bits 0 to 5 are the
			// low six value bits.
			bool neg = (ch & 0x40) != 0;
			long v = ch & 0x3F;
			int shift = 6;
			while ((ch & 0x80) != 0)
			{
				ch = input.Read();
				if (ch < 0)
				{
					throw new EOFException();
				}
				// After 6 + 7×7 = 55 bits, the ninth byte supplies all eight of its bits to fill
				// bits 55 to 62 and ends the value.
				if (shift == 55)
				{
					v |= (long) ch << shift;
					break;
				}
				// Each later byte adds seven bits; bit 7 says whether another byte follows.
				v |= (long)(ch & 0x7F) << shift;
				shift += 7;
			}
			if (neg)
			{
				// Negative values are stored complemented, so small negatives stay short. For
				// example, stored 0 with sign set decodes to -1.
				v = ~v;
			}
			return v;
		}

		/// <summary>
		/// Reads a double from the input.
		/// </summary>
		public double ReadDouble()
		{
			// The double's bit pattern is read as a variable-length long.
			return Oracle.Determinations.Masquerade.Lang.Double.LongBitsToDouble(this.ReadLong());
		}

		public string ReadLine()
		{
			throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException();
		}

		/// <summary>
		/// Closes the underlying stream.
		/// </summary>
		public void Close()
		{
			input.Close();
		}
	}

}
