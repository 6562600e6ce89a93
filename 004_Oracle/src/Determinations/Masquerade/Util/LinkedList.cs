using System;
using System.Collections;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// This is a Java-style list and queue backed by an ArrayList, not by linked nodes. Index
    /// access is constant time, but AddFirst, RemoveFirst and Remove() shift every element, so they
    /// cost time proportional to Count. The Java-named methods throw Java exceptions. The IList
    /// members and the indexer let .NET exceptions through unchanged.
    /// </summary>
    public class LinkedList : List, IList, ICloneable, Queue
    {
        private readonly System.Collections.ArrayList arrayList;

        /// <summary>
        /// Initializes a new instance of the LinkedList class that is empty.
        /// </summary>
        public LinkedList()
        {
            arrayList = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Initializes a new instance of the LinkedList class that uses the ICollection specified.
        /// </summary>
        /// <param name="c">A ICollection with which to initialize the LinkedList.</param>
        public LinkedList(ICollection c)
        {
            arrayList = new System.Collections.ArrayList(c);
        }

        /// <summary>
        /// Initializes a new instance of the LinkedList class that uses the ArrayList specified.
        /// </summary>
        /// <param name="list">A ArrayList with which to initialize the LinkedList.</param>
        internal LinkedList(System.Collections.ArrayList list)
        {
            // The list is adopted without copying, so a change made through either reference is
            // seen by both. Clone and SubList use this to wrap a list they have just obtained.
            arrayList = list;
        }

        /// <summary>
        /// Inserts an element at the beginning of the LinkedList
        /// </summary>
        /// <param name="item">the element to insert</param>
        public void AddFirst(object item)
        {
            arrayList.Insert(0, item);
        }

        /// <summary>
        /// Inserts an element at the end of the LinkedList
        /// </summary>
        /// <param name="item">the element to insert</param>
        public void AddLast(object item)
        {
            // Inserting at Count is the same as appending.
            arrayList.Insert(arrayList.Count, item);
        }

        /// <summary>
        /// Inspects as to index zero the element of the LinkedList which is the first element
        /// </summary>
        /// <returns>the first element</returns>
        public object GetFirst()
        {
            // On an empty list the index check fails, and that failure is turned into
            // NoSuchElementException, as Java's queue methods throw.
            try
            {
                return arrayList[0];
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new NoSuchElementException(e.Message, e);
            }
        }

        /// <summary>
        /// Inspects as to last index element of the LinkedList which is the last element
        /// </summary>
        /// <returns>the last element</returns>
        public object GetLast()
        {
            try
            {
                // When the list is empty, Count - 1 is -1, which the indexer rejects. That ends as
                // NoSuchElementException.
                return arrayList[arrayList.Count - 1];
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new NoSuchElementException(e.Message, e);
            }
        }

        /// <summary>
        /// Removes and returns the first element from this list.
        /// </summary>
        /// <returns>the first element from this list.</returns>
        public object RemoveFirst()
        {
            try
            {
                // The element is read before RemoveAt so it can be returned. On an empty list the
                // read throws first, and nothing is removed.
                object @object = arrayList[0];
                arrayList.RemoveAt(0);
                return @object;
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new NoSuchElementException(e.Message, e);
            }
        }

        /// <summary>
        /// Removes and returns the first element from this list.
        /// </summary>
        /// <returns>the first element</returns>
        public object Remove()
        {
            // This is queue-style removal from the head. It throws NoSuchElementException when the
            // list is empty.
            return RemoveFirst();
        }

        /// <summary>
        /// Removes and returns the last element from this list.
        /// </summary>
        /// <returns>the last element from this list.</returns>
        public object RemoveLast()
        {
            try
            {
                int index = arrayList.Count - 1;
                object @object = arrayList[index];
                arrayList.RemoveAt(index);
                return @object;
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new NoSuchElementException(e.Message, e);
            }
        }

        /// <summary>
        /// Inserts a new element at the specified position in this list.
        /// </summary>
        /// <param name="index">the index at which to insert.</param>
        /// <param name="item">the element to insert.</param>
        public void Add(int index, object item)
        {
            // Index may equal Count, which appends. A negative index or one above Count gives
            // IndexOutOfBoundsException.
            try
            {
                arrayList.Insert(index, item);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }

        /// <summary>
        /// Returns the element at the specified index in this list.
        /// </summary>
        /// <param name="index">the element to return.</param>
        /// <returns>the element at the specified index in this list.</returns>
        public object Get(int index)
        {
            try
            {
                return arrayList[index];
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }

        /// <summary>
        /// Searches for the first occurence of the given argument,
        /// testing for equality using the equals method.
        /// </summary>
        /// <param name="o">an object.</param>
        /// <returns>the index of the first occurrence of the argument in this
        /// list; returns -1 if the object is not found.</returns>
        public int IndexOf(object o)
        {
            return arrayList.IndexOf(o);
        }

        /// <summary>
        /// Removes the element at the specified position in this list.
        /// </summary>
        /// <param name="index">the index to remove.</param>
        /// <returns>the element at the specified position in this list.</returns>
        public object Remove(int index)
        {
            // An int argument binds to this overload, not to Remove(object). To remove a boxed
            // integer by value, pass it typed as object.
            try
            {
                object @object = arrayList[index];
                arrayList.RemoveAt(index);
                return @object;
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }

        /// <summary>
        /// Replaces the element at the specified position in this list with the specified element.
        /// </summary>
        /// <param name="index">the index of the element to replace.</param>
        /// <param name="o">the element to be stored at the specified position.</param>
        /// <returns>the previous element with the specified index.</returns>
        public object Set(int index, object o)
        {
            try
            {
                // Reading first checks the index and supplies the return value before anything is
                // overwritten.
                object previous = arrayList[index];
                arrayList[index] = o;
                return previous;
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }

        /// <summary>
        /// Returns a List view of the portion of this list between the specified
        /// fromIndex, inclusive, and toIndex, exclusive. 
        /// </summary>
        /// <param name="fromIndex">the left boundary index.</param>
        /// <param name="toIndex">the right boundary index.</param>
        /// <returns>a List view of the portion of this list between the from and to.</returns>
        public List SubList(int fromIndex, int toIndex)
        {
            // Java's end-exclusive bounds become a start and a count: SubList(2, 5) takes the 3
            // elements at 2, 3 and 4. ArrayList.GetRange returns a range view, not a copy, and the
            // internal constructor adopts it as is. Writes through the sublist therefore reach
            // this list. If this list changes size afterwards, using the sublist throws
            // InvalidOperationException. ArgumentOutOfRangeException derives from
            // ArgumentException, so it must be caught first. A negative fromIndex, or toIndex
            // below fromIndex, gives IndexOutOfBoundsException. toIndex past Size gives
            // IllegalArgumentException.
            try
            {
                return new LinkedList(GetRange(fromIndex, toIndex - fromIndex));
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
            catch (ArgumentException e)
            {
                throw new IllegalArgumentException(e.Message, e);
            }
        }

        /// <summary>
        /// Appends the specified element to the end of this list.
        /// </summary>
        /// <param name="o">an element to be appended to this list.</param>
        /// <returns>true as the specification of IList says</returns>
        public bool Add(object o)
        {
            // The result is always true, as Java's Collection.add contract requires for lists.
            arrayList.Add(o);
            return true;
        }

        /// <summary>
        /// Appends all of the elements in the specified ICollection to the end of this list, in
        /// the order that they are returned by the specified ICollection's Iterator.
        /// </summary>
        /// <param name="collection">an ICollection whose elements are to be placed into this list.</param>
        /// <returns><code>true</code> if this list changed as a result of the call
        /// <code>false</code> otherwise.</returns>
        public bool AddAll(ICollection collection)
        {
            if (collection == null)
            {
                // A null collection is rejected before the loop, because enumerating it would
                // throw NullReferenceException.
                throw new NullPointerException("Cannot add all elements of a null collection");
            }

            foreach (object o in collection)
            {
                arrayList.Add(o);
            }

            // Every element is appended, so the list has changed exactly when the source was
            // non-empty. An empty source leaves the list untouched and returns false.
            return collection.Count > 0 ? true : false;
        }

        /// <summary>
        /// Returns <code>true</code> if this list contains the specified element.
        /// </summary>
        /// <param name="o">the element to be found</param>
        /// <returns><code>true</code> if this list contains the specified element</returns>
        public bool Contains(object o)
        {
            return arrayList.Contains(o);
        }

        /// <summary>
        /// Returns <code>true</code> if this list contains all of the elements of the
        /// ICollection specified.
        /// </summary>
        /// <param name="collection">an ICollection whose elements are to be check if they exist in
        /// this list.</param>
        /// <returns><code>true</code> if this list contains all of the elements of the
        /// ICollection specified.</returns>
        public bool ContainsAll(ICollection collection)
        {
            try
            {
                // A null collection makes the foreach throw NullReferenceException, which is
                // rethrown as NullPointerException. An empty collection returns true.
                foreach (object o in collection)
                {
                    if (!Contains(o))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        /// <summary>
        /// Returns <code>true</code> if this list contains no elements.
        /// </summary>
        /// <returns><code>true</code> if this list contains no elements.</returns>
        public bool IsEmpty()
        {
            return arrayList.Count == 0;
        }

        /// <summary>
        /// Returns an iterator over the elements in this list in proper sequence.
        /// </summary>
        /// <returns>an iterator over the elements in this list in proper sequence.</returns>
        public Iterator Iterator()
        {
            return new ArrayListIterator(this);
        }

        /// <summary>
        /// Removes all of the elements from this list.
        /// </summary>
        public void Clear()
        {
            arrayList.Clear();
        }
        
        /// <summary>
        /// Removes the first occurrence in this list of the specified element.
        /// </summary>
        /// <param name="o">a element to be removed.</param>
        /// <returns><code>true</code> if this list contained the specified element.</returns>
        public bool Remove(object o)
        {
            // Matching uses Equals through IndexOf. Only the first match is removed, so any later
            // duplicates stay.
            int index = arrayList.IndexOf(o);
            if (index >= 0)
            {
                arrayList.RemoveAt(index);
            }
            return index >= 0;
        }

        /// <summary>
        /// Removes from this list all the elements that are contained in the specified
        /// ICollection object.
        /// </summary>
        /// <param name="collection">Elements to remove.</param>
        /// <returns><code>true</code> if this List changed as a result of the call.</returns>
        public virtual bool RemoveAll(ICollection collection)
        {
            try
            {
                bool changed = false;

                foreach (object o in collection)
                {
                    while (Remove(o))
                    {
                        changed = true;
                    }
                }
                return changed;
            }
            catch (NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        /// <summary>
        /// Returns the number of elements in this list.
        /// </summary>
        /// <returns>the number of elements in this list.</returns>
        public int Size()
        {
            return arrayList.Count;
        }

        /// <summary>
		/// Gets or sets the element at the specified index
		/// </summary>
		/// <param name = "index">The zero-based index of the element to get or set.</param>
        public object this[int index]
        {
            // Unlike Get and Set, the indexer lets ArgumentOutOfRangeException through unchanged.
            get { return arrayList[index]; }
            set { arrayList[index] = value; }
        }

        /// <summary>
        /// Returns an array containing all of the elements in this list in the correct
        /// order.
        /// </summary>
        /// <returns>an array containing all the elements in this list</returns>
        public object[] ToArray()
        {
            return arrayList.ToArray();
        }

        /// <summary>
        /// Returns an array containing all of the elements in this list in the correct
        /// order. 
        /// </summary>
        /// <param name="objects">the array into which the elements of the list are to be stored.</param>
        /// <returns> An array containing the elements of the list.</returns>
        public object[] ToArray(object[] objects)
        {
            // A null array, or one shorter than Count, is ignored and a new array is returned. A
            // longer array is filled from index 0, and its remaining slots keep their old
            // contents.
            if (objects == null || objects.Length < arrayList.Count)
            {
                return arrayList.ToArray();
            }
            arrayList.CopyTo(objects);
            return objects;
        }

        void ICollection.CopyTo(Array array, int index)
        {
            arrayList.CopyTo(array, index);
        }

        /// <summary>
		/// Gets the number of elements actually contained in the IList.
		/// </summary>
		public int Count
        {
            get { return arrayList.Count; }
        }

        object ICollection.SyncRoot
        {
            get { return arrayList.SyncRoot; }
        }

        bool ICollection.IsSynchronized
        {
            get { return arrayList.IsSynchronized; }
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the elements in this list in proper sequence.
        /// </summary>
        /// <returns>An enumerator that can iterate through the elements in this list in proper sequence.</returns>
        public IEnumerator GetEnumerator()
        {
            return arrayList.GetEnumerator();
        }

        public object Clone()
        {
            // This is a shallow copy. The clone gets its own ArrayList but shares the element
            // objects.
            return new LinkedList((System.Collections.ArrayList) arrayList.Clone());
        }

        /// <summary>
        /// The explicit IList members follow .NET rules: Add returns the new index instead of true,
        /// and errors surface as .NET exceptions.
        /// </summary>
        int IList.Add(object value)
        {
            return arrayList.Add(value);
        }

        void IList.Insert(int index, object value)
        {
            arrayList.Insert(index, value);
        }

        void IList.Remove(object value)
        {
            arrayList.Remove(value);
        }


        void IList.RemoveAt(int index)
        {
            arrayList.RemoveAt(index);
        }

        bool IList.IsReadOnly
        {
            get { return arrayList.IsReadOnly; }
        }

        bool IList.IsFixedSize
        {
            get { return arrayList.IsFixedSize; }
        }

        public override string ToString()
        {
            // The output matches Java's list format: [1, 2, 3], or [] for an empty list.
            StringBuffer builder = new StringBuffer();

            builder.Append('[');
            for (int i = 0; i < arrayList.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(", ");
                }
                builder.Append(arrayList[i]);
            }
            builder.Append(']');
            return builder.ToString();
        }

        public override bool Equals(object obj)
        {
            // This list equals any List with the same elements in the same order, whatever its
            // concrete type, following Java's List.equals contract.
            if (!(obj is Util.List))
            {
                return false;
            }
            Util.List list = obj as Util.List;        
            // Sizes are compared first, so the loop can call e2.Next without checking e2.HasNext.
            if (list.Size() != this.Size())
            {
                return false;
            }

            Util.Iterator e1 = this.Iterator();
            Util.Iterator e2 = list.Iterator();
            while (e1.HasNext())
            {
                Object o1 = e1.Next();
                Object o2 = e2.Next();
                // A null element equals only null. Otherwise the element's own Equals decides.
                if (o1 == null)
                {
                    if (o1 != o2)
                    {
                        return false;
                    }
                }
                else if (!o1.Equals(o2))
                {
                    return false;
                }
            }
            return true;
        }
        
        public override int GetHashCode()
        {
            // This is the same formula as Java's List.hashCode, so lists that are equal hash
            // equally. For [a, b] the result is 31*(31*1 + h(a)) + h(b), and an empty list gives
            // 1. Overflow wraps silently in the default unchecked context.
            int hashCode = 1;
            Iterator i = this.Iterator();
            while (i.HasNext())
            {
                Object obj = i.Next();
                hashCode = 31*hashCode + (obj == null ? 0 : obj.GetHashCode());
            }
            return hashCode;
        }

        /// <summary>
        /// This exposes the backing list itself, so any change made through it is a change to this
        /// list.
        /// </summary>
        internal System.Collections.ArrayList UnderlyingList
        {
            get { return arrayList; }
        }

        private System.Collections.ArrayList GetRange(int index, int count)
        {
            return arrayList.GetRange(index, count);
        }
    }
}
