using System;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
	
	/// <summary> Iterator to wrap .NET ArrayList index method</summary>
	internal class ArrayListIterator:Iterator
	{
		private List list;
		private int index;
		
		
		/// <summary> Constructor</summary>
		/// <param name="list">
		/// the originating List
		/// </param>
		internal ArrayListIterator(List list)
		{
			this.list = list;
			index = 0;
		}
		
		
		/// <summary> indicates if there are more iterations to go</summary>
		/// <returns> true if there are, false otherwise
		/// </returns>
		public bool HasNext()
		{
			// Compares against the live Count, so elements added or removed through the list are
			// seen.
			return (index < list.Count);
		}
		
		/// <summary> returns the next element from the list</summary>
		public object Next()
		{
			if (index >= list.Count)
				throw new NoSuchElementException();
			
			return list.Get(index++);
		}

        /// <summary> removes the active element. this is undefined if not called after a next</summary>
		public void  Remove()
		{
			// Index 0 means Next has not returned anything yet.
			if (index <= 0)
				throw new IllegalStateException();
			
			// Removes the element last returned by Next and steps the index back, so the next call
			// to Next returns the element that followed it.
			list.Remove(--index);
		}
	}
}
