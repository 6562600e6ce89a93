/*
 * Declares a single parameterless Flush method for types that can be flushed.
 */
namespace Oracle.Determinations.Masquerade.IO
{
	public interface Flushable
	{
		void Flush();
	}
}
