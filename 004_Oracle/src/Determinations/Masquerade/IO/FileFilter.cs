/*
 * Declares a single predicate that decides whether a given File is accepted.
 */
namespace Oracle.Determinations.Masquerade.IO
{
	public interface FileFilter
	{
		bool Accept(File pathname);
	}
}
