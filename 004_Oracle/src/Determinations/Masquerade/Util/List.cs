/*
 * Extends Collection with position-based access: insert, get, set and remove by index, index
 * lookup, sub-ranges and an int indexer.
 */
using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
	public interface List : Collection, ICollection, IEnumerable
	{
		void Add(int index, object item);
		object Get(int i);
		int IndexOf(object o);
		object Remove(int index);
		object Set(int index, object o);
		List SubList(int fromIndex, int toIndex);
		object this[int index] { get; set; }
	}
}
