namespace Oracle.Util.Collections.Generic {
using System;
using System.Collections.Generic;

/// <summary>
/// Set class
/// </summary>
/// <typeparam name="T">Data type</typeparam>
public sealed class Set<T> : ICollection<T> {

   /// <summary>
   /// Each item maps to itself, so dictionary keys serve as the set with hashed lookup.
   /// </summary>
   readonly IDictionary<T, T> m_Items;

   /// <summary>
   /// Nullary Constructor
   /// </summary>
   public Set () {
       m_Items = new Dictionary<T, T>();
   }

   /// <summary>
   /// Constructor using Capacity
   /// </summary>
   /// <param name="size">Capacity size</param>
   public Set (int size) {
       if (size < 0) {
           throw new ArgumentOutOfRangeException();
       }
       m_Items = new Dictionary<T, T>(size);
   }

   /// <summary>
   /// Constructor using an initial enumerable.
   /// </summary>
   /// <param name="items">Enumerable of items</param>
   public Set (IEnumerable<T> items) {
       if (items == null) {
           throw new ArgumentNullException();
       }
       m_Items = new Dictionary<T, T>();
       foreach (T item in items) {
           // The indexer assignment collapses a duplicate item, as Add does.
           m_Items[item] = item;
       }
   }

   /// <summary>
   /// Constructor using an initial enumerable.
   /// </summary>
   /// <param name="items">Enumerable of items</param>
   public Set (System.Collections.IEnumerable items) {
       if (items == null) {
           throw new ArgumentNullException();
       }
       m_Items = new Dictionary<T, T>();
       foreach (T item in items) {
           m_Items[item] = item;
       }
   }

   /// <summary>
   /// Constructor with underlying dictionary
   /// </summary>
   /// <param name="values">the dictionary that holds the items</param>
   public Set (IDictionary<T, T> values) {
       if (values == null) {
           throw new ArgumentNullException();
       }

       // The dictionary is used as-is, not copied, so changes made through either side are visible
       // to both.
       m_Items = values;
   }

   #region IEnumerable<T> Members

   System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
       return m_Items.Keys.GetEnumerator();
   }

   public IEnumerator<T> GetEnumerator() {
       return m_Items.Keys.GetEnumerator();
   }

   #endregion

   #region ICollection<T> Members

   public void Add (T item) {
       // The indexer assignment makes adding a duplicate a no-op instead of an error.
       m_Items[item] = item;
   }

   public void Clear () {
       m_Items.Clear();
   }

   public bool Contains (T item) {
       return m_Items.ContainsKey(item);
   }

   public void CopyTo (T[] array, int arrayIndex) {
       m_Items.Keys.CopyTo(array, arrayIndex);
   }

   public bool Remove (T item) {
       return m_Items.Remove(item);
   }

   public int Count {
       get { return m_Items.Count; }
   }

   public bool IsReadOnly {
       // Read-only only if the wrapped dictionary is.
       get { return m_Items.IsReadOnly; }
   }

   #endregion

   /// <summary>
   /// Gets whether the item is in the set; setting adds or removes it.
   /// </summary>
   /// <param name="item">the item</param>
   /// <returns>True if item is in the set, otherwise false</returns>
   public bool this[T item] {
       get {
           return m_Items.ContainsKey(item);
       }
       set {
           // Assigning true adds the item and false removes it; removing an absent item is
           // ignored.
           if (value) {
               m_Items[item] = item;
           } else {
               m_Items.Remove(item);
           }
       }
   }
}

}
