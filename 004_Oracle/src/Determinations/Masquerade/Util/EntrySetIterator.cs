/*
 * Walks a map's entries through its IDictionaryEnumerator and returns each one as a HashMapEntry.
 * HasNext and Next share the hasMoved and hasNext flags, so the enumerator advances once per
 * element whichever of them is called first.
 */
namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Iterates the entries of a map. Removal works on a copy of the underlying table,
	/// so the running enumeration stays valid.
	/// </summary>
	internal class EntrySetIterator : Iterator
	{
		private readonly Map map;
		private System.Collections.Hashtable cloneTable;
		private readonly System.Collections.IDictionaryEnumerator enumerator;
		private bool hasMoved;
		private bool hasNext;
		private System.Collections.DictionaryEntry currentValue;

		public EntrySetIterator(Map map)
		{
			this.map = map;
			enumerator = (System.Collections.IDictionaryEnumerator) map.GetEnumerator();
			cloneTable = null;
		}

		public bool HasNext()
		{
			// Repeated HasNext calls return the cached answer without advancing again.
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
				hasNext = enumerator.MoveNext();
			}
			if (!hasNext)
			{
				throw new NoSuchElementException();
			}
			currentValue = enumerator.Entry;
			hasMoved = false;
			return new HashMapEntry(currentValue);
		}

		public void Remove()
		{
			// Requires the map to be an AbstractMap; the copy is made on the first Remove only,
			// and later calls reuse it.
			if (cloneTable == null)
			{
				var abstractMap = map as AbstractMap;
				cloneTable = new System.Collections.Hashtable(abstractMap.UnderlyingMap);
				abstractMap.UnderlyingMap = cloneTable;
			}
			if (currentValue.Key != null)
			{
				cloneTable.Remove(currentValue.Key);
				return;
			}
			// Before any Next, currentValue is a default entry with a null key, so this branch
			// also runs in that case.
			map.Remove(null);
		}
	}
}
