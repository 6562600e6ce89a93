namespace Oracle.Determinations.Masquerade.IO
{
	/// <summary>
	/// Writes primitive values to a binary stream in big-endian order; strings in modified UTF-8.
	/// </summary>
	public interface DataOutput
	{
		void Write(int b);
		void Write(sbyte[] data);
		void WriteInt(int v);
		void WriteLong(long v);
		void WriteDouble(double v);
		void WriteUTF(string s);
	}
}
