using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Util
{

	using OutputStream = Oracle.Determinations.Masquerade.IO.OutputStream;
	using DataOutput = Oracle.Determinations.Masquerade.IO.DataOutput;
	using UnsupportedOperationException = Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException;
	using Double = Oracle.Determinations.Masquerade.Lang.Double;

	/// <summary>
	/// OutputStream that writes a binary (fast to read but not human readable) format for the input parameters
	/// </summary>
	/// <seealso cref="BinaryInputStream"/>
	public sealed class BinaryOutputStream : DataOutput
	{
	  private const sbyte HIGHBIT = unchecked((sbyte) 0x80);

	  private readonly OutputStream output;
	  /// <summary>
	  /// Nine bytes is the longest form WriteLong produces: one head byte, seven 7-bit bytes and
	  /// one final raw byte.
	  /// </summary>
	  private readonly sbyte[] valueBuffer = new sbyte[9];

	  /// <summary>
	  /// Construct a new binary output stream out of a <seealso cref="OutputStream"/>.
	  /// </summary>
	  public BinaryOutputStream(OutputStream output)
	  {
		this.output = output;
	  }

	  public void Write(int b)
	  {
		output.Write(b);
	  }

	  public void Write(sbyte[] buff)
	  {
		Write(buff, 0, buff.Length);
	  }

	  public void Write(sbyte[] buff, int off, int len)
	  {
		output.Write(buff, off, len);
	  }

	  public void Flush()
	  {
		output.Flush();
	  }

	  public void Close()
	  {
		output.Close();
	  }

	  public void WriteBoolean(bool v)
	  {
		// True is written as 1 and false as 0, so BinaryInputStream must read them back the same
		// way.
		output.Write(v ? 1 : 0);
	  }

	  public void WriteByte(int v)
	  {
		output.Write(v);
	  }

	  /// <summary>
		/// Primitive Integers are written using variable length numbers. </summary>
	  public void WriteInt(int intValue)
	  {
		// Every integer width goes through the same variable-length form, so small values take one
		// byte whatever their declared type.
		WriteLong(intValue);
	  }

	  public void WriteShort(int v)
	  {
		WriteInt(v);
	  }

	  public void WriteChar(int v)
	  {
		WriteInt(v);
	  }

	  /// <summary>
	  /// Writes the encoded length followed by the UTF-8 style bytes of the string,
	  /// built up in a byte array before being written in one go.
	  /// </summary>
	  /// <param name="str"> the string to write. </param>
	  /// <seealso cref="BinaryInputStream"/>
	  public void WriteUTF(string str)
	  {
		// The first pass sizes the buffer exactly, because the byte length has to be written
		// before the bytes themselves.
		int utflen = 0;
		char[] charr = str.ToCharArray();
		int len = charr.Length;

		for (int i = 0; i < len; i++)
		{
		  int c = charr[i];
		  // NUL is written as a single zero byte, and each half of a surrogate pair is encoded on
		  // its own as three bytes.
		  if (c <= 127)
		  {
			utflen++;
		  }
		  else if (c > 2047)
		  {
			utflen += 3;
		  }
		  else
		  {
			utflen += 2;
		  }
		}

		WriteInt(utflen);

		sbyte[] buff = new sbyte[utflen];
		int pos = 0;

		for (int i = 0; i < len; i++)
		{
		  int c = charr[i];
		  if (c <= 127)
		  {
			buff[pos++] = (sbyte) c;
		  }
		  else if (c > 2047)
		  {
			buff[pos++] = (sbyte)(0xe0 | ((c >> 12) & 0x0f));
			buff[pos++] = (sbyte)(0x80 | ((c >> 6) & 0x3f));
			buff[pos++] = (sbyte)(0x80 | ((c >> 0) & 0x3f));
		  }
		  else
		  {
			buff[pos++] = (sbyte)(0xc0 | ((c >> 6) & 0x1f));
			buff[pos++] = (sbyte)(0x80 | ((c >> 0) & 0x3f));
		  }
		}
		output.Write(buff);
	  }

	  /// <summary>
	  /// Variable-length encodes a signed long. Two bits of the first byte are
	  /// reserved for the sign and a continuation indicator,
	  /// and all other bytes have only one continuation indicator bit.
	  /// The remainder of the bits in the field are numeric value bits in lsb order. </summary>
	  /// <param name="v"> the value to encode </param>
	  public void WriteLong(long v)
	  {
		int n = 0;
		sbyte b = 0x00;

		long n1 = v;
		// Negatives are stored as their complement with the 0x40 sign flag set, so -1 becomes 0
		// and is written as the single byte 0x40.
		if (v < 0)
		{
		  n1 = ~n1;
		  b = 0x40;
		}
		// The head byte carries 6 value bits, so 63 fits in one byte and 64 becomes 0x80 followed
		// by 0x01.
		b |= (sbyte)(n1 & 0x3f);
		n1 = n1 >> 6;
		if (n1 > 0)
		{
		  b |= unchecked((sbyte)0x80);
		}
		valueBuffer[n++] = b;

		while (n1 > 0)
		{
		  // After the head byte and seven 7-bit groups (6+49 bits), the ninth byte takes the last
		  // bits whole, with no continuation bit.
		  if (n == 8)
		  {
			valueBuffer[n++] = (sbyte) n1;
			break;
		  }
		  b = (sbyte)(n1 & 0x7f);
		  n1 = n1 >> 7;
		  if (n1 > 0)
		  {
			b |= unchecked((sbyte)0x80);
		  }
		  valueBuffer[n++] = b;
		}

		Write(valueBuffer, 0, n);
	  }

	  /// <summary>
	  /// The double is converted into its 64-bit long representation, which is
	  /// then written with the variable length long encoding.
	  /// </summary>
	  /// <param name="v"> double to encode. </param>
	  public void WriteDouble(double v)
	  {
		// The raw bit pattern of a double is usually large, so most doubles take the full nine
		// bytes.
		WriteLong(Double.DoubleToLongBits(v));
	  }

	  /// <summary>
	  /// <seealso cref="DataOutput"/> interface. Char at a time writes not supported.
	  /// </summary>
	  public void WriteBytes(string s)
	  {
		throw new UnsupportedOperationException();
	  }

	  /// <summary>
	  /// <seealso cref="DataOutput"/> interface. Char at a time writes not supported.
	  /// </summary>
	  public void WriteChars(string s)
	  {
		throw new UnsupportedOperationException();
	  }
	}

}
