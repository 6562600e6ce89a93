/*
 * Declares a two-method cursor that tests for more elements and then fetches the next one.
 */
namespace Oracle.Determinations.Masquerade.Util
{
	public interface Enumeration
	{
		bool HasMoreElements();
		object NextElement();
	}
}
