using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.Lang;
using System;


namespace Oracle.Determinations.Masquerade.IO
{


	/// <summary>
	/// DataOutputStreams are ported as best possible with where java specific elements are 
	/// replaced with .NET alternatives. examples of that translation are in the method documentation
	/// 
	/// writeBytes and writeChars are not implemented.
	/// </summary>

	public class DataOutputStream : DataOutput, Closeable, Flushable
	{
		
		/// <summary>
		/// Multi-byte values are written straight to stream.Stream. Single bytes go through
		/// stream.Write.
		/// </summary>
		private OutputStream stream;

		public DataOutputStream(OutputStream stream)
		{
			this.stream = stream;
		}
		
		/// <summary>
		/// Converts an integer to a byte and then
		/// writes it to the provided output stream.
		/// 
		/// OutputStream.write(int v) 
		/// </summary>
		public void Write(int v)
		{
			stream.Write(v);
		}
		
		/// <summary>
		/// Converts an integer to a byte and then 
		/// writes it to the provided output stream
		/// </summary>
		public void WriteByte(int v)
		{
			stream.Write(v);
		}
		
		/// <summary>
		/// Due to the endianness differences between .net 
		/// and java, we must swap the endianness of the elements
		/// before it is written.
		/// </summary>
		private void FlipWrite(byte[] data)
		{
			// Reverses the bytes in place, e.g. the BitConverter bytes {01,00,00,00} for
			// WriteInt(1) are written as {00,00,00,01}. For an odd length the middle byte stays
			// put.
			int length = data.Length;
			for (int i = 0; i < length/2; i++)
			{
				int j = length - i - 1;
				byte t = data[i];
				data[i] = data[j];
				data[j] = t;
			}
			stream.Stream.Write(data, 0, length);
		}
		
		/// <summary>
		/// Endianness switched written
		/// </summary>
		public void WriteLong(long v)
		{
			FlipWrite(BitConverter.GetBytes(v));
		}
		
		/// <summary>
		/// Endianness switched written
		/// </summary>
		public void WriteShort(short v)
		{
			FlipWrite(BitConverter.GetBytes(v));
		}
		
		/// <summary>
		/// Endianness switched written
		/// </summary>
		public void WriteInt(int v)
		{
			FlipWrite(BitConverter.GetBytes(v));
		}
		
		/// <summary>
		/// Endianness switched written
		/// </summary>
		public void WriteInt(Lang.Integer v)
		{
			WriteInt(v.IntValue());
		}
		
		/// <summary>
		/// Endianness switched written
		/// </summary>
		public void WriteDouble(double v)
		{
			FlipWrite(BitConverter.GetBytes(v));
		}
		
		/// <summary>
		/// Endianness switched written
		/// </summary>
		public void WriteDouble(Lang.Double v)
		{
			WriteDouble(v.DoubleValue());
		}
		
		/// <summary>
		/// Converts to value to a byte and then 
		/// writes the data to the provided output stream
		/// </summary>
		public void WriteBoolean(Lang.Boolean v)
		{
			// true is written as the single byte 1 and false as 0.
			WriteByte(v.BooleanValue()? 1:0);
		}
		
		/// <summary>
		/// String data is first converted to a byte array with UTF8 encoding,
		/// then the data is written as a short, and lastly the data is written
		/// 
		/// 
		/// Endianness switch required for the short
		/// </summary>
		public void WriteUTF(String v)
		{
			// The prefix counts UTF-8 bytes, not characters: "é" gives the prefix 00 02, then C3
			// A9. A count above 32767 wraps negative in the cast to short.
			byte[] data = System.Text.Encoding.UTF8.GetBytes(v);
			WriteShort((short) data.Length);
			stream.Stream.Write(data, 0, data.Length);
		}
		
		/// <summary>
		/// sbyte to byte conversion, as a sbyte is not a datatype in java it is being expanded
		/// </summary>
		public void Write(sbyte[] data)
		{
			var converted = new byte[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				// The cast keeps the bit pattern, e.g. -1 becomes 0xFF.
				converted[i] = (byte) data[i];
			}
			stream.Stream.Write(converted, 0, converted.Length);
		}
		
		/// <summary>
		/// sbyte to byte conversion, as a sbyte is not a datatype in java it is being expanded
		/// </summary>
		public void Write(sbyte[] data, int offset, int count)
		{
			// The whole range is copied before writing, so an out-of-range offset or count throws
			// with nothing written.
			var converted = new byte[count];
			for (int i = 0; i < count; i++)
			{
				converted[i] = (byte) data[i + offset];
			}
			stream.Stream.Write(converted, 0, converted.Length);
		}
		
		public void Close()
		{
			stream.Close();
		}
		
		public void Flush()
		{
			stream.Flush();
		}

		public long Size()
		{
			// Reports the underlying stream's total length, not the bytes written through this
			// object. Non-seekable streams throw NotSupportedException.
			return stream.Stream.Length;
		}
	}
}
