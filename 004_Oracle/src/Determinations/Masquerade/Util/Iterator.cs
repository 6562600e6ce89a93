/*
 * Declares a cursor over objects with HasNext, Next and a parameterless Remove.
 */
namespace Oracle.Determinations.Masquerade.Util
{
	public interface Iterator
	{
		bool HasNext();
		object Next();
		void Remove();
	}
}
