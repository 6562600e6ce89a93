/*
 * Declares a predicate that decides acceptance from a directory File and a name.
 */
namespace Oracle.Determinations.Masquerade.IO
{
	public interface FilenameFilter
	{
		bool Accept(File dir, string name);
	}
}
