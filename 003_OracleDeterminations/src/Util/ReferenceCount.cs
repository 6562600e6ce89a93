/*
 * A collection that stores each distinct object once, compared by reference, together with a short
 * count of how many times it was added. Add raises the count or appends a new entry. Remove lowers
 * the count and deletes the entry only when it reaches zero, shifting later entries down and
 * halving the arrays when they become sparse. HuffmanCodedList ranks entry indexes by descending
 * count, with the objects' own ordering breaking ties. The iterator and comparator read the
 * collection through its public index accessors.
 */
using System;

using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Util
{
    public sealed class ReferenceCount : AbstractCollection
    {

        private const int DEFAULT_INIT_CAPACITY = 10;

        /// <summary>
        /// Only the first m_Size slots of the two parallel arrays are live. Slot i of m_RefCount
        /// counts the object in slot i of m_Object.
        /// </summary>
        private int m_Size;

        private Object[] m_Object;

        private short[] m_RefCount;

        private readonly HuffmanComparator m_Comparator;

        public ReferenceCount()
        {
            m_Object = new Object[DEFAULT_INIT_CAPACITY];
            m_RefCount = new short[DEFAULT_INIT_CAPACITY];
            m_Comparator = new HuffmanComparator(this);
        }
        public ReferenceCount(int initialCapacity)
        {
            if (initialCapacity < 0)
            {
                throw new IllegalArgumentException("Initial capacity cannot be negative");
            }
            m_Object = new Object[initialCapacity];
            m_RefCount = new short[initialCapacity];
            m_Comparator = new HuffmanComparator(this);
        }

        /// <summary>
        /// Always returns true. A repeated reference adds no new entry and only raises its count.
        /// </summary>
        public override bool Add(Object o)
        {
            for (int i = 0; i < m_Size; i++)
            {
                if (o == m_Object[i])
                {
                    m_RefCount[i]++;
                    return true;
                }
            }
            if (m_Object.Length <= m_Size)
            {
                // Grows by half plus one, so a capacity of 10 becomes 16 and a capacity of 0
                // becomes 1.
                int increment = (int)(m_Object.Length * 1.5) + 1;
                Object[] newObject = new Object[increment];
                short[] newRefCount = new short[increment];
                JavaSystem.Arraycopy(m_Object, 0, newObject, 0, m_Object.Length);
                JavaSystem.Arraycopy(m_RefCount, 0, newRefCount, 0, m_RefCount.Length);
                m_Object = newObject;
                m_RefCount = newRefCount;
            }
            m_Object[m_Size] = o;
            m_RefCount[m_Size] = 1;
            m_Size++;
            return true;
        }

        public override bool Contains(Object o)
        {
            for (int i = 0; i < m_Size; i++)
            {
                if (o == m_Object[i])
                {
                    return true;
                }
            }
            return false;
        }

        public Object Get(int i)
        {
            if (i < 0 || i >= m_Size)
            {
                throw new IndexOutOfBoundsException("Index out of bounds for reference count: " + i);
            }
            return m_Object[i];
        }

        /// <summary>
        /// Unlike Contains and Get, this searches the whole backing array and not just the live
        /// entries.
        /// </summary>
        public int GetIndex(Object o)
        {
            for (int i = 0; i < m_Object.Length; i++)
            {
                if (o == m_Object[i])
                {
                    return i;
                }
            }
            return -1;
        }

        public short GetReferenceCount(int i)
        {
            if (i < 0 || i >= m_Size)
            {
                throw new IndexOutOfBoundsException("Index out of bounds for reference count: " + i);
            }
            return m_RefCount[i];
        }

        public int GetReferenceCount(Object o)
        {
            for (int i = 0; i < m_Object.Length; i++)
            {
                if (o == m_Object[i])
                {
                    return m_RefCount[i];
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns entry indexes ordered so the most-referenced object comes first. Example: counts
        /// 2, 5, 1 at indexes 0, 1, 2 give [1, 0, 2].
        /// </summary>
        public int[] HuffmanCodedList()
        {
            Object[] IntegerObjects = new Object[m_Size];
            int i;
            for (i = 0; i < m_Size; i++)
            {
                // Indexes are boxed as Integer because Arrays.Sort takes objects and the
                // comparator reads them back through Number.
                IntegerObjects[i] = new Integer(i);
            }
            Arrays.Sort(IntegerObjects, m_Comparator);
            int[] huffman = new int[m_Size];
            for (i = 0; i < m_Size; i++)
            {
                huffman[i] = ((Number)IntegerObjects[i]).IntValue();
            }
            return huffman;
        }

        public override bool IsEmpty()
        {
            return m_Size == 0;
        }

        public override Iterator Iterator()
        {
            return new ReferenceIterator(this);
        }

        public override void Clear()
        {
            for (int i = 0; i < m_Size; i++)
            {
                m_Object[i] = null;
                m_RefCount[i] = 0;
            }
            m_Size = 0;
        }

        /// <summary>
        /// Removing an object whose count is above one only lowers the count, so Contains still
        /// returns true afterwards.
        /// </summary>
        public override bool Remove(Object o)
        {
            for (int i = 0; i < m_Size; i++)
            {
                if (o == m_Object[i])
                {
                    Remove(i);
                    return true;
                }
            }
            return false;
        }

        private short Remove(int index)
        {
            if (index < 0 || index >= m_Size)
            {
                throw new IndexOutOfBoundsException("Cannot remove object from given index " + index);
            }
            // The count drops first, and the slot is removed only when it reaches zero. The
            // returned value is the count left.
            m_RefCount[index]--;
            short refCount = m_RefCount[index];
            if (refCount == 0)
            {
                m_Size--;
                // Shrinks to half capacity when fewer than half the slots stay live and at least 5
                // remain. Example: capacity 20 with 10 entries drops to 9 live entries and is
                // copied into an array of 10, with the removed slot skipped.
                if (m_Size < m_Object.Length >> 1 && m_Size >= 5)
                {
                    int decrement = m_Object.Length >> 1;
                    Object[] newObject = new Object[decrement];
                    short[] newRefCount = new short[decrement];
                    if (index > 0)
                    {
                        JavaSystem.Arraycopy(m_Object, 0, newObject, 0, index);
                        JavaSystem.Arraycopy(m_RefCount, 0, newRefCount, 0, index);
                    }
                    if (index < m_Size)
                    {
                        JavaSystem.Arraycopy(m_Object, index + 1, newObject, index, m_Size - index);
                        JavaSystem.Arraycopy(m_RefCount, index + 1, newRefCount, index, m_Size - index);
                    }
                    m_Object = newObject;
                    m_RefCount = newRefCount;
                }
                else
                {
                    if (index < m_Size)
                    {
                        // m_Size has already been decremented, so m_Size - index is exactly the
                        // number of entries after the removed one.
                        JavaSystem.Arraycopy(m_Object, index + 1, m_Object, index, m_Size - index);
                        JavaSystem.Arraycopy(m_RefCount, index + 1, m_RefCount, index, m_Size - index);
                    }
                    // Clears the vacated last slot so the array no longer holds the reference.
                    m_Object[m_Size] = null;
                    m_RefCount[m_Size] = 0;
                }
            }
            return refCount;
        }

        public override int Size()
        {
            return m_Size;
        }

        public override Object[] ToArray()
        {
            Object[] o = new Object[m_Size];
            JavaSystem.Arraycopy(m_Object, 0, o, 0, m_Size);
            return o;
        }

        public override String ToString()
        {
            // Example output for two entries: [a {2}, b {1}], where each brace holds that object's
            // count.
            StringBuffer sb = new StringBuffer(DEFAULT_INIT_CAPACITY * m_Size + 2);
            sb.Append('[');
            for (int i = 0; i < m_Size; i++)
            {
                sb.Append(m_Object[i]);
                sb.Append(" {");
                sb.Append((int)m_RefCount[i]);
                if (i < m_Size - 1)
                {
                    sb.Append("}, ");
                }
                else
                {
                    sb.Append('}');
                }
            }
            sb.Append(']');
            return sb.ToString();
        }

        #region Inner classes

        /// <summary>
        /// Walks entries by position through Get, so it reflects the collection as it stands on
        /// each call.
        /// </summary>
        private sealed class ReferenceIterator : Iterator
        {

            private readonly ReferenceCount m_ReferenceCount;

            private int m_Count;

            public ReferenceIterator(ReferenceCount referenceCount)
            {
                m_ReferenceCount = referenceCount;
            }

            public bool HasNext()
            {
                return m_Count < m_ReferenceCount.Size();
            }

            public Object Next()
            {
                return m_ReferenceCount.Get(m_Count++);
            }

            /// <summary>
            /// Steps the position back before removing, so the entry returned by the last Next is
            /// the one removed.
            /// </summary>
            public void Remove()
            {
                m_ReferenceCount.Remove(--m_Count);
            }

        }

        private sealed class HuffmanComparator : Comparator, System.Collections.IComparer
        {

            private readonly ReferenceCount m_ReferenceCount;

            public HuffmanComparator(ReferenceCount referenceCount)
            {
                m_ReferenceCount = referenceCount;
            }

            /// <summary>
            /// Receives boxed indexes, not the stored objects. Subtracting count1 from count2 sorts
            /// higher counts first.
            /// </summary>
            public int Compare(Object index1, Object index2)
            {
                int count1 = m_ReferenceCount.GetReferenceCount(((Number)index1).IntValue());
                int count2 = m_ReferenceCount.GetReferenceCount(((Number)index2).IntValue());
                if (count1 != count2)
                {
                    return count2 - count1;
                }

                Object o1 = m_ReferenceCount.Get(((Number)index1).IntValue());
                Object o2 = m_ReferenceCount.Get(((Number)index2).IntValue());
                // Ties are broken by the objects' own ordering, so objects with equal counts must
                // implement IComparable or this cast throws.
                return ((IComparable)o1).CompareTo(o2);
            }

        }

        #endregion

    }

}
