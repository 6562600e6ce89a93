/*
 * Declares a single parameterless Close method for types that can be closed.
 */
namespace Oracle.Determinations.Masquerade.IO
{
	public interface Closeable
	{
		void Close();
	}
}
