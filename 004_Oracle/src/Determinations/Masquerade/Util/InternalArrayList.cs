namespace Oracle.Determinations.Masquerade.Util {
using System;
using Oracle.Determinations.Masquerade.Lang;

/// <summary>
/// Fixed-size view over a shared array: the half-open range [beginIndex, endIndex) is the visible
/// window, and Set writes straight into the array, so every view over the same array sees the
/// change.
/// </summary>
internal class InternalArrayList : List, System.Collections.IList {
   private readonly Object[] members;
   private readonly int beginIndex;

   private readonly int endIndex;

   /// <summary>
   /// Construct an ArrayList from a collection of objects.
   /// </summary>
   /// <param name="members">the objects to wrap</param>
   public InternalArrayList(Object [] members) {
       // The array is kept, not copied, so later writes by the caller show through this list.
       this.members = members;
       this.beginIndex = 0;
       this.endIndex = members.Length;
   }

   /// <summary>
   /// Callers must keep 0 &lt;= beginIndex &lt;= endIndex &lt;= members.Length; this constructor
   /// checks nothing.
   /// </summary>
   internal InternalArrayList(Object [] members, int beginIndex, int endIndex) {
       this.members = members;
       this.beginIndex = beginIndex;
       this.endIndex = endIndex;
   }

   /// <summary>
   /// Add an object to an ArrayList. Not implemented. Will throw an 
   /// UnsupportedOperationException.
   /// </summary>
   /// <param name="o">the object to add</param>
   public bool Add(Object o ) {
       throw new UnsupportedOperationException();
   }

   /// <summary>
   /// Get the number of objects in an ArrayList.
   /// </summary>
   /// <returns>the number of objects</returns>
   public int Size() {
       return endIndex - beginIndex;
   }

   public void Clear() {
       throw new UnsupportedOperationException();
   }

   /// <summary>
   /// Get the nth object from the underlying array.
   /// </summary>
   /// <param name="index">the index of the object to retrieve</param>
   /// <returns>the object</returns>
   public Object Get(int index) {
       // Only the upper bound is offset; for a view over [2, 5), Get(3) gives 2 + 3 = 5, which is
       // not below 5 and throws.
       if (index < 0 || (beginIndex + index) >= endIndex) {
           throw new IndexOutOfBoundsException();
       }
       return members[index + beginIndex];
   }

   /// <summary>
   /// Determines if the specified object is contained by the ArrayList.
   /// </summary>
   /// <param name="o">the object to check</param>
   /// <returns><b>true</b> - the object was found and <b>false</b> otherwise</returns>
   public bool Contains(Object o) {
       // A null argument is matched by reference so that Equals is never called on null.
       if (o == null) {
           for (int i = beginIndex;i < endIndex;i++) {
               Object obj = members[i];
               if (obj == null) {
                   return true;
               }
           }
       } else {
           for (int i = beginIndex;i < endIndex;i++) {
               Object obj = members[i];
               if (o.Equals(obj)) {
                   return true;
               }
           }
       }
       return false;
   }

   /// <summary>
   /// Determines if all the specified objects are contained by the ArrayList.
   /// </summary>
   /// <param name="collection">the collection of objects that the ArrayList should
   /// contain</param>
   /// <returns><b>true</b> - if all the objects were found and <b>false</b> otherwise</returns>
   /// <exception cref="Oracle.Determinations.Masquerade.Lang.NullPointerException">if the collection is null</exception>
   public bool ContainsAll(System.Collections.ICollection collection) {
       // Iterating a null collection raises NullReferenceException, which is rethrown as the
       // Java-style NullPointerException; a null element inside the collection is simply looked
       // up.
       try {
           foreach(object elem in collection) {
               if (!Contains(elem)) {
                   return false;
               }
           }
           return true;
       } catch(System.NullReferenceException e) {
           throw new NullPointerException(e.Message, e);
       }
   }

   /// <summary>
   /// Get the index of the specified object
   /// </summary>
   /// <param name="o">the object to which to find the index</param>
   /// <returns>the index of the object or -1 if the object is not found</returns>
   public int IndexOf(Object o) {
       if (o == null) {
           for (int i = beginIndex;i < endIndex;i++) {
               Object obj = members[i];
               if (obj == null) {
                   // Returned indexes are relative to the view, not to the underlying array.
                   return i - beginIndex;
               }
           }
       } else {
           for (int i = beginIndex;i < endIndex;i++) {
               Object obj = members[i];
               if (o.Equals(obj)) {
                   return i - beginIndex;
               }
           }
       }
       return -1;
   }

   /// <summary>
   /// Remove an object from the collection. Not implemented, will throw an UnsupportedOperationException.
   /// </summary>
   /// <param name="o">the object to remove</param>
   /// <returns><b>true</b> - if the object was found and removed and <b>false</b> otherwise</returns>
   public bool Remove(Object o) {
       throw new UnsupportedOperationException();
   }

   /// <summary>
   /// Remove all specified objects from the collection. Not implemented, will throw an UnsupportedOperationException.
   /// </summary>
   /// <param name="collection">the objects to remove from the collection</param>
   /// <returns><b>true</b> - if at least one object was removed</returns>
   public bool RemoveAll(System.Collections.ICollection collection) {
       throw new UnsupportedOperationException();
   }

   /// <summary>
   /// Remove an object from the collection. Not implemented, will throw an UnsupportedOperationException.
   /// </summary>
   /// <param name="index">the index of the object to be removed</param>
   /// <returns>the object removed</returns>
   public Object Remove(int index) {
       throw new UnsupportedOperationException();
   }

   /// <summary>
   /// Sets the specified object at the specified index.
   /// </summary>
   /// <param name="index">the index at which to set the object</param>
   /// <param name="o">the object to set</param>
   /// <returns>the object that was previously at the index</returns>
   /// <exception cref="Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException">if the index is out of bounds</exception>
   public Object Set(int index, Object o) {
       if (index < 0 || (beginIndex + index) >= endIndex) {
           throw new IndexOutOfBoundsException();
       }
       Object oldVal = members[index + beginIndex];
       // Set is allowed although every size-changing operation throws, matching a fixed-size Java
       // list.
       members[index + beginIndex] = o;
       return oldVal;
   }

   /// <summary>
   /// Creates a new list from a subset of the current array list.
   /// </summary>
   /// <param name="fromIndex">the beginning index (inclusive)</param>
   /// <param name="toIndex">the end index (exclusive)</param>
   /// <returns>the new list</returns>
   /// <exception cref="Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException">if the indexes are out of bounds</exception>
   public List SubList(int fromIndex, int toIndex) {
       // Both indexes are relative to this view and toIndex may equal the size; for a view over
       // [2, 6), SubList(1, 3) shares the same array over [3, 5).
       if (fromIndex + beginIndex > endIndex || toIndex + beginIndex > endIndex ||
           toIndex < fromIndex || fromIndex < 0) {
           throw new IndexOutOfBoundsException();
       }
       return new InternalArrayList(members, fromIndex + beginIndex, toIndex + beginIndex);
   }

   /// <summary>
   /// Insert the specified object at the specified index. Not implemented, will throw an UnsupportedOperationException.
   /// </summary>
   /// <param name="index">the index at which the object should be inserted</param>
   /// <param name="item">the object to insert</param>
   /// <exception cref="Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException">is always thrown, method not implemented</exception>
   public void Add(int index, Object item) {
       throw new UnsupportedOperationException();
   }

   public Object this[int index] {
       get {
           return Get(index);
       }
       set {
           Set(index, value);
       }
   }

   /// <summary>Determines whether the ArrayList is empty.</summary>
   /// <returns><b>true</b> - if the underlying array is empty and <b>false</b> otherwise</returns>
   public bool IsEmpty() {
       return (endIndex - beginIndex) == 0;
   }

   /// <summary>
   /// Get an iterator over the underlying collection
   /// </summary>
   /// <returns>the iterator</returns>
   public Iterator Iterator() {
       return new ArrayListIterator(this);
   }

   public bool AddAll(System.Collections.ICollection collection) {
       throw new UnsupportedOperationException();
   }

   /// <summary>
   /// Copies the underlying array into a new array.
   /// </summary>
   /// <returns>a new array containing the objects</returns>
   public Object[] ToArray() {
       int length = endIndex - beginIndex;
       Object[] retVal = new Object[length];
       System.Array.Copy(members, beginIndex, retVal, 0, length);
       return retVal;
   }

   /// <summary>
   /// Copies the underlying array into the provided array. If the provided array
   /// is null or is too small to hold the objects, a new array will be created.
   /// </summary>
   /// <param name="objects">the objects array to copy into or null if a new
   /// array should be created</param>
   /// <returns>the array of objects</returns>
   public Object[] ToArray(Object[] objects) {
       Object[] target;
       int length = endIndex - beginIndex;
       // A caller array is reused only when it is large enough; slots past the copied length are
       // left untouched.
       if (objects != null && objects.Length >= length) {
           target = objects;
       } else {
           target = new Object[length];
       }
       System.Array.Copy(members, beginIndex, target, 0, length);
       return target;
   }

   // NET Collection Implementation

   bool System.Collections.ICollection.IsSynchronized {
       get { return false; }
   }

   public int Count {
       get { return endIndex - beginIndex; }
   }

   void System.Collections.ICollection.CopyTo(System.Array array, int index) {
       int length = endIndex - beginIndex;
       // The error is raised here rather than left to Array.Copy, so a short or negative target
       // always gives ArgumentOutOfRangeException.
       if (((array.Length - index) < length) || (index < 0)) {
           throw new System.ArgumentOutOfRangeException(string.Format("Index {0} is out of range for array copy", index));
       }
       System.Array.Copy(members, beginIndex, array, index, length);
   }

   object System.Collections.ICollection.SyncRoot {
       // The shared array is the lock object, so every view over the same array locks on the same
       // object.
       get { return members; }
   }

   /// <summary>
   /// Gets the collection enumerator.
   /// </summary>
   /// <returns>the list enumerator</returns>
   public System.Collections.IEnumerator GetEnumerator() {
       return new CollectionEnumerator(this);
   }

   int System.Collections.IList.Add(object value) {
       throw new System.NotSupportedException();
   }

   void System.Collections.IList.Insert(int index, object value) {
       throw new System.NotSupportedException();
   }

   void System.Collections.IList.Remove(object value) {
       throw new System.NotSupportedException();
   }

   void System.Collections.IList.RemoveAt(int index) {
       throw new System.NotSupportedException();
   }

   bool System.Collections.IList.IsReadOnly {
       // False even though size changes throw, because elements can still be replaced through the
       // indexer.
       get { return false; }
   }

   bool System.Collections.IList.IsFixedSize {
       get { return true; }
   }

   public override string ToString() {
       StringBuffer builder = new StringBuffer();
       Iterator iterator = this.Iterator();
       builder.Append('[');
       while (iterator.HasNext()) {
           builder.Append(iterator.Next());
           if (iterator.HasNext()) {
               builder.Append(", ");
           }
       }
       builder.Append(']');
       return builder.ToString();
   }

   /// <summary>
   /// Any List with the same size and equal elements in the same order is equal, whatever its
   /// concrete type or window.
   /// </summary>
   public override bool Equals(Object obj) {
       if (!(obj is List)) {
           return false;
       }

       List other = obj as List;
       if (other.Size() != Size()) {
           return false;
       }

       Iterator iterator = this.Iterator();
       Iterator otherIterator = other.Iterator();
       while (iterator.HasNext()) {
           Object obj1 = iterator.Next();
           Object obj2 = otherIterator.Next();

           if (obj1 == null) {
               if (obj1 != obj2) {
                   return false;
               }
           }
           else if (!obj1.Equals(obj2)) {
               return false;
           }
       }

       return true;
   }

   public override int GetHashCode() {
       int result = 1;
       Iterator iterator = this.Iterator();
       while (iterator.HasNext()) {
           Object obj = iterator.Next();
           // Same formula as java.util.List.hashCode: an empty list gives 1, and a list holding
           // only null gives 31.
           result = (31 * result) + (obj == null ? 0 : obj.GetHashCode());
       }
       return result;
   }
}

}
