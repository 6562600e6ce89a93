/*
 * Follows the same advance-once protocol as the entry iterator, but Next returns only each entry's
 * value. HasNext caches MoveNext's result in hasNext until Next consumes it by clearing hasMoved.
 */
namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Iterates the values of a map. Removal works on a copy of the underlying table,
	/// so the running enumeration stays valid.
	/// </summary>
	internal class HashMapValuesIterator : Iterator
	{
		private readonly Map map;
		private System.Collections.Hashtable cloneTable;
		private readonly System.Collections.IDictionaryEnumerator enumerator;
		private bool hasMoved;
		private bool hasNext;
		private System.Collections.DictionaryEntry currentValue;

		public HashMapValuesIterator(Map map)
		{
			this.map = map;
			enumerator = (System.Collections.IDictionaryEnumerator) map.GetEnumerator();
			cloneTable = null;
		}

		public bool HasNext()
		{
			if (!hasMoved)
			{
				hasNext = enumerator.MoveNext();
				hasMoved = true;
			}
			return hasNext;
		}

		public object Next()
		{
			if (!hasMoved)
			{
				// Next called without HasNext advances on its own, and at the end it throws
				// NoSuchElementException.
				hasNext = enumerator.MoveNext();
			}
			if (!hasNext)
			{
				throw new NoSuchElementException();
			}
			currentValue = enumerator.Entry;
			hasMoved = false;
			return currentValue.Value;
		}

		public void Remove()
		{
			if (cloneTable == null)
			{
				// Unless the map is an AbstractMap, the cast yields null and the copy fails with
				// NullReferenceException.
				var abstractMap = map as AbstractMap;
				cloneTable = new System.Collections.Hashtable(abstractMap.UnderlyingMap);
				abstractMap.UnderlyingMap = cloneTable;
			}
			if (currentValue.Key != null)
			{
				cloneTable.Remove(currentValue.Key);
				return;
			}
			map.Remove(null);
		}
	}
}
