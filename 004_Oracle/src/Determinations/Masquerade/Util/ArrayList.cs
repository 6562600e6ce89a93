using System;
using System.Text;

namespace Oracle.Determinations.Masquerade.Util
{
    using IndexOutOfBoundsException = Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException;
    using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
    using NullPointerException = Oracle.Determinations.Masquerade.Lang.NullPointerException;

    /// <summary> Type safe List wrapper around .NET ArrayList</summary>
    public class ArrayList:List, System.Collections.IList, System.ICloneable
    {
        /// <summary> Default Constructor</summary>
        public ArrayList()
        {
            // Starts with room for 10 elements, and .NET grows it as needed.
            arrayList = new System.Collections.ArrayList(10);
        }


        /// <summary> Construct with an initial capacity</summary>
        /// <param name="initCapacity">
        /// the size of the backing array
        /// </param>
        public ArrayList(int initCapacity)
        {
            try
            {
                arrayList = new System.Collections.ArrayList(initCapacity);
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                // A negative capacity comes out as IllegalArgumentException.
                throw new IllegalArgumentException(e.Message, e);
            }
        }
        
        
        /// <summary> Construct initialised from the specified collection</summary>
        /// <param name="c">
        /// the collection to initialise the list with
        /// </param>
        public ArrayList(System.Collections.ICollection c)
        {
            try
            {
                arrayList = new System.Collections.ArrayList(c);
            }
            catch (System.ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        /// <summary> Construct directly on top of an existing .NET list</summary>
        /// <param name="arrayList">
        /// the list to use as backing store
        /// </param>
        internal ArrayList(System.Collections.ArrayList arrayList)
        {
            // No copy is made: the given list becomes the backing store, so changes through either
            // are seen by both. SubList and Clone build their results this way.
            this.arrayList = arrayList;
        }
        
        /// <summary> trims the backing array to the correct size</summary>
        public void TrimToSize()
        {
            arrayList.TrimToSize();
        }
        
        
        /// <summary> get an element at a particular index</summary>
        /// <param name="i">
        /// the index
        /// </param>
        /// <returns> the object at this index
        /// </returns>
        public object Get(int i)
        {
            try
            {
                return arrayList[i];
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }
        
        /// <summary> get the index of a particular object</summary>
        /// <param name="o">
        /// the object for which to test
        /// </param>
        /// <returns> its index
        /// </returns>
        public int IndexOf(object o)
        {
            return arrayList.IndexOf(o);
        }

        /// <summary> remove an element from the list</summary>
        /// <param name="index">
        /// its index
        /// </param>
        /// <returns> the object removed
        /// </returns>
        public object Remove(int index)
        {
            try
            {
                // The element is read before RemoveAt so it can be returned. A bad index is
                // reported as IllegalArgumentException here, while Get and Set use
                // IndexOutOfBoundsException.
                object element = arrayList[index];
                arrayList.RemoveAt(index);
                return element;
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                throw new IllegalArgumentException(e.Message, e);
            }
        }
        
        
        /// <summary> set an element in the backing array</summary>
        /// <param name="index">
        /// its index
        /// </param>
        /// <param name="o">
        /// the object to hold there
        /// </param>
        /// <returns> the element to be returned
        /// </returns>
        public object Set(int index, object o)
        {
            try
            {
                object oldValue = arrayList[index];
                arrayList[index] = o;
                return oldValue;
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }
        
        
        /// <summary> get a sublist from the list</summary>
        /// <param name="fromIndex">
        /// the index to start the sublist at
        /// </param>
        /// <param name="toIndex">
        /// the index to end the list at.
        /// </param>
        /// <returns> the sublist
        /// </returns>
        public List SubList(int fromIndex, int toIndex)
        {
            try
            {
                // toIndex is exclusive, so SubList(2, 5) takes a count of 3: indices 2, 3 and 4.
                // GetRange returns a view onto this list, not a copy. Writes through the sublist
                // show here, and a structural change to this list invalidates the sublist.
                return new ArrayList(GetRange(fromIndex, toIndex - fromIndex));
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                // ArgumentOutOfRangeException derives from ArgumentException, so this catch must
                // come first. A negative start or count lands here, and a range running past the
                // end lands in the next catch.
                throw new IndexOutOfBoundsException(e.Message, e);
            }
            catch (System.ArgumentException e)
            {
                throw new IllegalArgumentException(e.Message, e);
            }
        }

        /// <summary> add an object at a specific point</summary>
        /// <param name="index">
        /// the index to add at
        /// </param>
        /// <param name="item">
        /// the item to add
        /// </param>
        public void Add(int index, object item)
        {
            try
            {
                // index may equal Count, which appends at the end.
                arrayList.Insert(index, item);
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }

        public object this[int index]
        {
            get
            {
                // The indexer passes .NET exceptions through unchanged.
                return arrayList[index];
            }
            set
            {
                arrayList[index] = value;
            }

        }

        /// <summary>returns true if this list contains the specified element</summary>
        /// <param name="o">
        /// the object for which to test
        /// </param>
        /// <returns> true if this contains the object
        /// </returns>
        public bool Contains(object o)
        {
            return (arrayList.Contains(o));
        }

        /// <summary> returns true if this contains all the elements</summary>
        /// <param name="collection">
        /// the collection to test for
        /// </param>
        /// <returns> true if this contains all of the collection
        /// </returns>
        public bool ContainsAll(System.Collections.ICollection collection)
        {
            try
            {
                foreach (object o in collection)
                    if (!Contains(o))
                        return false;
                return true;
            }
            catch (System.NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }
        
        /// <summary> returns true if this list is empty</summary>
        public bool IsEmpty()
        {
            return (arrayList.Count == 0);
        }
        
        /// <summary> returns an iterator on the elements in this list</summary>
        /// <returns> an iterator
        /// </returns>
        public Iterator Iterator()
        {
            return new ArrayListIterator(this);
        }
        
        
        /// <summary> Add an object to the list</summary>
        /// <param name="o">
        /// the object to add
        /// </param>
        /// <returns> always true
        /// </returns>
        public bool Add(object o)
        {
            // Always returns true, since the list accepts duplicates and null.
            arrayList.Add(o);
            return true;
        }
        
        
        /// <summary> Adds all the passed in elements to the list</summary>
        /// <param name="collection">
        /// the collection to add
        /// </param>
        public bool AddAll(System.Collections.ICollection collection)
        {
            // Returns true whenever the collection is non-empty, because every element is
            // appended.
            foreach (object o in collection)
                arrayList.Add(o);
            return collection.Count > 0;
        }
        
       
        /// <summary> returns the size of the list</summary>
        public int Size()
        {
            return arrayList.Count;
        }
        
        
        /// <summary> clears the arraylist</summary>
        public void Clear()
        {
            arrayList.Clear();
        }
        
        
        /// <summary> removes the first instance of an object from the list</summary>
        /// <param name="o">
        /// the object to remove
        /// </param>
        public bool Remove(object o)
        {
            // Only the first match, found with Equals, is removed.
            int index = arrayList.IndexOf(o);
            if (index >= 0)
                arrayList.RemoveAt(index);
            return (index >= 0);
        }
        
        
        /// <summary> Removes all instances of these objects from the list</summary>
        /// <param name="collection">
        /// the collection of objects to be removed
        /// </param>
        public bool RemoveAll(System.Collections.ICollection collection)
        {
            try
            {
                bool modified = false;
                foreach (object o in collection)
                {
                    // Each element of collection removes every occurrence here. A value held twice
                    // in this list but listed once in collection is removed twice.
                    while (Remove(o))
                        modified = true;
                }
                return modified;
            }
            catch (System.NullReferenceException e)
            {
                throw new NullPointerException(e.Message, e);
            }
        }

        /// <summary> returns the contents as an array of objects</summary>
        public object[] ToArray()
        {
            return arrayList.ToArray();
        }
        
        /// <summary> returns the contents as an array of objects</summary>
        public object[] ToArray(object[] objects)
        {
            // The given array is filled only when it can hold every element, and slots beyond
            // Count keep their contents. Otherwise, or when it is null, a new array is returned
            // and the argument is left untouched.
            if (objects != null && objects.Length >= (arrayList.Count))
                arrayList.CopyTo(objects);
            else
                return arrayList.ToArray();

            return objects;
        }
        
        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            arrayList.CopyTo(array, index);
        }
        
        public int Count
        {
            get
            {
                return arrayList.Count;
            }
            
        }

        /// <summary> returns the sync root object</summary>
        object System.Collections.ICollection.SyncRoot
        {
            get
            {
                return arrayList.SyncRoot;
            }
        }
        bool System.Collections.ICollection.IsSynchronized
        {
            get
            {
                return arrayList.IsSynchronized;
            }
            
        }
        
        /// <summary> returns the Enumerator for this list</summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return arrayList.GetEnumerator();
        }
        
        /// <summary> duplicates the list</summary>
        public object Clone()
        {
            // A shallow copy: a new backing list holding the same element references.
            return new ArrayList((System.Collections.ArrayList) arrayList.Clone());
        }


        int System.Collections.IList.Add(object value)
        {
            // The IList form returns the new index, unlike Add(object), which returns true.
            return arrayList.Add(value);
        }
        
        
        void System.Collections.IList.Insert(int index, object value)
        {
            arrayList.Insert(index, value);
        }
        
        
        void System.Collections.IList.Remove(object value)
        {
            // The IList form returns nothing, while Remove(object) reports whether anything was
            // removed.
            arrayList.Remove(value);
        }
        
        
        void System.Collections.IList.RemoveAt(int index)
        {
            arrayList.RemoveAt(index);
        }
        
        bool System.Collections.IList.IsReadOnly
        {
            get
            {
                return arrayList.IsReadOnly;
            }
            
        }
        bool System.Collections.IList.IsFixedSize
        {
            get
            {
                return arrayList.IsFixedSize;
            }
            
        }
        
        
        /// <summary> a printable representation</summary>
        public override System.String ToString()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append('[');
            for (int i = 0; i < arrayList.Count; i++)
            {
                if (i > 0)
                    sb.Append(", ");
                // A null element appends nothing between its separators.
                sb.Append(arrayList[i]);
            }
            sb.Append(']');
            return sb.ToString();
        }
        
        
        /// <summary> equality operator for this list against another</summary>
        public override bool Equals(System.Object obj)
        {
            // Any List with equal elements in the same order is equal, whatever its class.
            if (!(obj is List))
                return false;
            
            List l = obj as List;
            // Sizes are compared first so that it2 cannot run out before it1.
            if (l.Size() != Size())
                return false;
            
            Iterator it1 = Iterator();
            Iterator it2 = l.Iterator();
            while (it1.HasNext())
            {
                object o1 = it1.Next();
                object o2 = it2.Next();
                
                if (o1 == null)
                {
                    // A null element equals only a null element.
                    if (o1 != o2)
                        return false;
                }
                else if (!(o1.Equals(o2)))
                    return false;
            }
            return true;
        }
        
        
        /// <summary> returns the hascode for objects of this type</summary>
        public override int GetHashCode()
        {
            int result = 1;
            Iterator it = Iterator();
            while (it.HasNext())
            {
                object o = it.Next();
                // Java-style list hash: [a, b] gives 31 * (31 * 1 + h(a)) + h(b). Null adds 0, so
                // equal lists hash equally.
                result = 31 * result + (o == null?0:o.GetHashCode());
            }
            return result;
        }
        
        
        /// <summary> used by the wrappers to provide access to the underlying .NET list</summary>
        public System.Collections.ArrayList UnderlyingList
        {
            get
            {
                // Exposes the live backing list, not a copy.
                return arrayList;
            }
            
        }
        
        /// <summary> used by this class to provide access to underlying data.</summary>
        private System.Collections.ArrayList GetRange(int index, int count)
        {
            return arrayList.GetRange(index, count);
        }
        
        /// <summary> holds the underlying data - actual list made out of .NET ArrayLists</summary>
        private System.Collections.ArrayList arrayList = null;
    }
}
