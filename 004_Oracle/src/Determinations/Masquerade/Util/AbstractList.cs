/*
 * List base on top of AbstractCollection, where subclasses supply the positional Get, Set,
 * Add(index, item), Remove(index) and SubList. IndexOf and the indexer go through Get and Set,
 * while Equals, GetHashCode and ToArray walk the iterator. The explicit System.Collections.IList
 * members reject changes when IsReadOnlyList or IsFixedSizeList returns true. Both return false
 * here, so a subclass overrides them to lock the list.
 */
using System;
using Collection = Oracle.Determinations.Masquerade.Util.Collection;
using Iterator = Oracle.Determinations.Masquerade.Util.Iterator;
using NotSupportedException = System.NotSupportedException;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary> A partial implementation of the List interface.
    /// 
    /// </summary>
    public abstract class AbstractList : AbstractCollection, List, System.Collections.IList
    {
        public override Object[] ToArray(Object[] objects)
        {
            Object[] result;
            int size = Size();
            if (objects != null && (objects.Length >= size))
            {
                result = objects;
            }
            else
            {
                result = new System.Object[size];
            }
            Iterator e = Iterator();
            int i = 0;
            for (; e.HasNext(); i++)
                result[i] = e.Next();
            // When the caller's array is longer than the list, the slot right after the last
            // element is set to null to mark the end; for example, a length-5 array holding 3
            // elements gets null at index 3 and keeps whatever was in index 4.
            if(result.Length > i)
            {
                result[i] = null;
            }
 
            return result;
        }

        public abstract Object Get(int i);

        /// <summary>
        /// Scans by index, so its cost grows with the cost of Get. It returns -1 when nothing
        /// matches, and a null argument matches only null elements.
        /// </summary>
        public virtual int IndexOf(Object o)
        {
            int size = Size();
            if (o == null)
            {
                for (int i = 0; i < size; i++)
                {
                    if (Get(i) == null)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < size; i++)
                {
                    if (o.Equals(Get(i)))
                    {
                        return i;
                    }
                }
            }
            return - 1;
        }

        public abstract Object Remove(int index);

        public abstract Object Set(int index, Object o);

        public abstract List SubList(int fromIndex, int toIndex);

        #region ArrayList Members

        public virtual object this[int index]
        {
            get { return Get(index); }
            set { this.Set(index, value); }
        }

        /// <summary>
        /// IList.Add must return the new element's index, and for an append that is the size before
        /// adding.
        /// </summary>
        int System.Collections.IList.Add(Object value)
        {
            if (IsReadOnlyList() || IsFixedSizeList())
            { 
                throw new NotSupportedException(); 
            }
            int result = this.Size();
            this.Add(value);
            return result;
        }

        void System.Collections.IList.Insert(int index, Object value)
        {
            if (this.IsReadOnlyList() || this.IsFixedSizeList())
            {
                throw new NotSupportedException();
            }
            // Routes to the positional Add, not the one-argument collection Add.
            this.Add(index, value);
        }

        void System.Collections.IList.Remove(Object value)
        {
            if (this.IsReadOnlyList() || this.IsFixedSizeList())
            {
                throw new NotSupportedException();
            }
            // Calls the collection's Remove(Object), which removes only the first equal element.
            this.Remove(value);
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            if (this.IsReadOnlyList() || this.IsFixedSizeList())
            {
                throw new NotSupportedException();
            }
            // The int argument binds to the abstract Remove(int), so this removes by position.
            this.Remove(index);
        }

        public abstract void Add(int index, Object item);

        bool System.Collections.IList.IsReadOnly
	    { 
		    get { return this.IsReadOnlyList(); }
	    }

        bool System.Collections.IList.IsFixedSize
        {
            get { return this.IsFixedSizeList(); }
        }

        public virtual bool IsReadOnlyList()
        {
            return false;
        }

        public virtual bool IsFixedSizeList()
        {
            return false;
        }

        #endregion

        override public bool Equals(Object obj)
        {
            // Any List of the same size with equal elements in the same order counts as equal,
            // whatever its concrete class; a null element matches only null.
            if (!(obj is List))
            {
                return false;
            }
            List olist = obj as List;
            if (olist.Size() != this.Size())
            {
                return false;
            }
            else
            {
                Iterator it1 = this.Iterator();
                Iterator it2 = olist.Iterator();

                // The sizes already match, so it2 runs out at the same time as it1.
                while(it1.HasNext())
                {
                    Object o1 = it1.Next();
                    Object o2 = it2.Next();
                    if(o1 == null)
                    {
                        if(o1 != o2)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if(! o1.Equals(o2) )
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        override public int GetHashCode()
        {
            int result = 1; 
            Iterator it = Iterator();
            while(it.HasNext())
            {
                Object o = it.Next();
                // Combines element hashes in order, with null counting as 0; for element hashes 1
                // then 2 the result is 31*(31*1+1)+2 = 994.
                result = 31 * result + (o==null?0:o.GetHashCode()); 
            }
            return result;
        }
    }
}
