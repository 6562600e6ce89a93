/*
 * Declares a map from object keys to objects over ICollection, with put, get and remove, key and
 * value checks, entry and key Sets, a Collection of values, and an object-keyed indexer.
 */
using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
	public interface Map : ICollection, IEnumerable
	{
		void Clear();
		bool ContainsKey(object key);
		bool ContainsValue(object value);
		Set EntrySet();
		object Get(object key);
		bool IsEmpty();
		Set KeySet();
		object Put(object key, object val);
		object Remove(object key);
		int Size();
		Collection Values();
		object this[object key] { get; set; }
	}
}
