/*
 * Declares reads of signed and unsigned bytes, ints, longs, doubles and strings, plus filling a
 * signed byte array whole or within an offset and length.
 */
namespace Oracle.Determinations.Masquerade.IO
{
	public interface DataInput
	{
		void ReadFully(sbyte[] b);
		void ReadFully(sbyte[] b, int off, int len);
		sbyte ReadByte();
		int ReadUnsignedByte();
		int ReadInt();
		long ReadLong();
		double ReadDouble();
		string ReadUTF();
	}
}
