/*
 * Declares a single parameterless Run method, a unit of work with no result.
 */
namespace Oracle.Determinations.Masquerade.Lang
{
	public interface Runnable
	{
		void Run();
	}
}
