/*
 * Presents a non-generic IList as an IList<T> by forwarding each call to the wrapped list. Nothing
 * is copied, so changes made through either view appear in both. Reads cast elements to T, writes
 * pass T values in as objects, and enumeration is wrapped in EnumeratorWrapper<T>.
 */
namespace Oracle.Util.Collections.Generic {
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Wrapper class
/// </summary>
/// <typeparam name="T">Data type of list</typeparam>
internal sealed class ListWrapper<T> : IList<T> {

   readonly IList m_List;

   /// <summary>
   /// Wraps a non-generic list so that it can be used as a typed list.
   /// </summary>
   /// <param name="list">List</param>
   public ListWrapper (IList list) {
       if (list == null) {
           throw new ArgumentNullException();
       }
       m_List = list;
   }

   #region IEnumerable<T> Members

   System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () {
       return m_List.GetEnumerator();
   }

   public IEnumerator<T> GetEnumerator () {
       return new EnumeratorWrapper<T>(m_List.GetEnumerator());
   }

   #endregion

   #region ICollection<T> Members

   public void Add (T item) {
       // The index returned by IList.Add is discarded.
       m_List.Add(item);
   }

   public void Clear () {
       m_List.Clear();
   }

   public bool Contains (T item) {
       return m_List.Contains(item);
   }

   public void CopyTo (T[] array, int arrayIndex) {
       m_List.CopyTo(array, arrayIndex);
   }

   public bool Remove (T item) {
       // Removes only the first match found by IndexOf, and reports whether one was found.
       int index = m_List.IndexOf(item);
       if (index >= 0) {
           m_List.RemoveAt(index);
       }
       return index >= 0;
   }

   public int Count {
       get { return m_List.Count; }
   }

   public bool IsReadOnly {
       get { return m_List.IsReadOnly; }
   }

   #endregion

   #region IList<T> Members

   public int IndexOf (T item) {
       return m_List.IndexOf(item);
   }

   public void Insert (int index, T item) {
       m_List.Insert(index, item);
   }

   public void RemoveAt (int index) {
       m_List.RemoveAt(index);
   }

   public T this[int index] {
       get {
           // An element of another type throws InvalidCastException, and a null element throws
           // NullReferenceException when T is a value type.
           return (T)m_List[index];
       }
       set {
           m_List[index] = value;
       }
   }

   #endregion
}

}
