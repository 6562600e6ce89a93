using System.Collections;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary> 
	/// KeySetIterator that takes advantage of the fact that we can get key/values
	/// simultaneously instead of having to look them up one by one
	/// </summary>
	internal class KeySetIterator : Iterator
	{
		
		private Map map;
		
		
		private System.Collections.Hashtable cloneTable;
		
		
		private System.Collections.IDictionaryEnumerator enumerator;
		
		
		/// <summary>
		/// hasMoved records that HasNext has already advanced the enumerator. Repeated HasNext
		/// calls therefore skip no entries, and Next does not advance twice.
		/// </summary>
		private bool hasMoved;
		private bool hasNext;
		
		
		
		private object currentValue;
		
		
		/// <summary>
		/// Standard constructor. Takes a map as a parameter
		/// </summary>
		/// <param name="map">
		/// the map whose keys are iterated
		/// </param>
		internal KeySetIterator(Map map)
		{
			this.map = map;
			
			enumerator = (System.Collections.IDictionaryEnumerator) map.GetEnumerator();
			cloneTable = null;   // null till we need it
		}
		
		
		public  bool HasNext()
		{
			if (!hasMoved)
				hasNext = enumerator.MoveNext();
			hasMoved = true;
			return hasNext;
		}
		
		
		
		public  object Next()
		{
			if (!hasMoved)
				hasNext = enumerator.MoveNext();
			
			if (!hasNext)
				throw new NoSuchElementException();
			
			// The key is read straight from the dictionary enumerator, so values are never looked
			// up.
			currentValue = enumerator.Key;
			hasMoved = false;
			
			return currentValue;
		}
		
		
		public  void  Remove()
		{
			check();
			if (currentValue == null)
				map.Remove(null);
			else
				cloneTable.Remove(currentValue);
		}
		
		// if the map has changed then we need a copy of the original map to
		// work on. This makes remove safer and faster.
		private void  check()
		{
			// The first removal copies the entries into a new table and installs it in the map.
			// The enumerator keeps walking the original table, so removals do not disturb it.
			// Later removals reuse the same copy.
			if (cloneTable == null)
			{
				AbstractMap amap = map as AbstractMap;
				cloneTable = new System.Collections.Hashtable(amap.UnderlyingMap);
				amap.UnderlyingMap = cloneTable;
			}
		}
	}
}
