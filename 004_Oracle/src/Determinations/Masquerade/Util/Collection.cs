/*
 * Declares a general object collection on top of ICollection and IEnumerable, with single and bulk
 * add and remove, membership checks, size, an Iterator and copies to arrays.
 */
using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
	public interface Collection : ICollection, IEnumerable
	{
		bool Add(object o);
		bool AddAll(ICollection collection);
		void Clear();
		bool Contains(object o);
		bool ContainsAll(ICollection collection);
		bool IsEmpty();
		Iterator Iterator();
		bool Remove(object o);
		bool RemoveAll(ICollection collection);
		int Size();
		object[] ToArray();
		object[] ToArray(object[] a);
	}
}
