/*
 * Keeps key/value pairs in a single object array, with key n at slot 2n and value n at slot 2n+1,
 * and finds keys by scanning the used slots in order. Pairs keep their insertion order: Put
 * appends new keys at the end, and removal shifts later pairs down one place. The key, value and
 * entry views are private nested classes that hold a reference to this map and read its m_Table
 * and m_Size on every call, so they are live views, not copies. Their iterators and removal
 * methods all go through RemoveAt, so the map's compact layout stays intact however a pair is
 * removed. The map only grows in Put, and it only shrinks when TrimToSize is called.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using JavaSystem = Oracle.Determinations.Masquerade.Lang.JavaSystem;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine.Util
{
    /**
     * The ArrayMap class is a very efficient implementation of the Map
     * interface, using linear search (through a List implementation) for the
     * Key.  The number of elements in an ArrayMap is not limited and can be
     * changed dynamically.
     *
     * @version         %I% %G%
     */
    public sealed class ArrayMap : AbstractMap, Serializable
    {
        // ******************************************************
        // * Constants
        // ******************************************************

        /** The default initial capacity - MUST be greater than zero.
         */
        public const int DEFAULT_CAPACITY = 5;

        // ******************************************************
        // * Class variables
        // ******************************************************

        /** The table of Keys and Values.
         *  Key n is stored at   2 * n
         *  Value n is stored at 2 * n + 1
         */
        private object[] m_Table;

        /** The number of elements in the map.
         */
        private int m_Size;

        // ******************************************************
        // * Constructors
        // ******************************************************

        /**
         * Constructs an empty <code>ArrayMap</code> instance.
         */
        public ArrayMap()
        {
            // The table needs two slots per pair, so the default of 5 pairs gives a 10-slot array;
            // m_Size counts pairs, not slots.
            m_Table = new object[DEFAULT_CAPACITY * 2];
            m_Size = 0;
        }

        /**
         * Constructs an empty <code>ArrayMap</code> instance with the
         * specified initial capacity.
         *
         * @param       initCapacity        the overall initial capacity of the
         *                                  <code>ArrayMap</code> instance
         */
        public ArrayMap(int initCapacity)
        {
            // Zero is accepted and gives an empty table; the first Put then grows it to one pair,
            // as traced in Put.
            if (initCapacity < 0) {
                throw new IllegalArgumentException(
                        "Initial capacity cannot be negative");
            }

            // As in the default constructor, the capacity is counted in pairs and doubled to get
            // the number of array slots.
            m_Table = new object[initCapacity * 2];
            m_Size = 0;
        }

        /**
         * Constructs a <code>ArrayMap</code> instance containing the elements
         * of the specified <code>Map</code> instance.  The order of elements
         * is determined by the map returned by
         * <code>Map.entrySet().iterator()</code>.
         *
         * @param       map                 the <code>Map</code> instance
         */
        public ArrayMap(Map map)
        {
            // The table is sized to exactly the source map's pair count, so it starts full, and
            // the first Put of a new key has to grow it. An empty source gives a zero-length
            // table.
            m_Table = new object[map.Size() * 2];

            int index = 0;
            // Pairs are copied in the source iterator's order and are not checked for equal keys,
            // so the new map holds the keys exactly as the source map supplies them.
            Iterator iterator = map.EntrySet().Iterator();
            while (iterator.HasNext()) {
                MapEntry entry = (MapEntry) iterator.Next();

                m_Table[index * 2] = entry.GetKey();
                m_Table[index * 2 + 1] = entry.GetValue();
                index++;
            }

            // The size comes from the number of entries actually iterated, not from the earlier
            // Size() call.
            m_Size = index;
        }

        // ******************************************************
        // * Map Interface
        // ******************************************************

        // Clear ----------------------------------------
        public override void Clear()
        {
            // Only the first m_Size pairs can hold references, so only those slots are nulled. The
            // array keeps its length, and a later Put reuses the capacity without growing.
            if (m_Size > 0) {
                // Remove references to allow for GC
                for (int i = 0; i < m_Size; i++) {
                    // A key and its value are cleared together so that no slot beyond m_Size keeps
                    // an object alive.
                    m_Table[i * 2] = null;
                    m_Table[i * 2 + 1] = null;
                }

                m_Size = 0;
            }
        }

        // ContainsKey ----------------------------------
        public override bool ContainsKey(object key)
        {
            // A null key can't have Equals called on it, so it is matched by reference against
            // stored nulls. Any other key calls Equals on the argument, with the stored key passed
            // in.
            if (key == null) {
                for (int i = 0; i < m_Size; i++) {
                    if (m_Table[i * 2] == null) {
                        return true;
                    }
                }
            } else {
                for (int i = 0; i < m_Size; i++) {
                    // The scan stops at m_Size, so unused slots past the end, which are null, can
                    // never match a null or any other key.
                    if (key.Equals(m_Table[i * 2])) {
                        return true;
                    }
                }
            }

            return false;
        }

        // ContainsValue --------------------------------
        public override bool ContainsValue(object value)
        {
            // This is the same null-or-Equals split as ContainsKey, applied to the odd slots that
            // hold values.
            if (value == null) {
                for (int i = 0; i < m_Size; i++) {
                    if (m_Table[i * 2 + 1] == null) {
                        return true;
                    }
                }
            } else {
                for (int i = 0; i < m_Size; i++) {
                    if (value.Equals(m_Table[i * 2 + 1])) {
                        return true;
                    }
                }
            }

            return false;
        }

        // EntryList ------------------------------------
        public List EntryList()
        {
            // The list and Set views are the same ArrayEntryList object type; both read through to
            // this map rather than holding copies.
            return new ArrayEntryList(this);
        }

        // EntrySet -------------------------------------
        public override Set EntrySet()
        {
            // Each call returns a new view object, but every view works on this map's current
            // table.
            return new ArrayEntryList(this);
        }

        // Get ------------------------------------------
        public override object Get(object key)
        {
            // Returns the value of the first matching key. Null comes back both when the key is
            // missing and when its value is null; ContainsKey tells the two cases apart.
            if (key == null) {
                for (int i = 0; i < m_Size; i++) {
                    if (m_Table[i * 2] == null) {
                        return m_Table[i * 2 + 1];
                    }
                }
            } else {
                for (int i = 0; i < m_Size; i++) {
                    if (key.Equals(m_Table[i * 2])) {
                        return m_Table[i * 2 + 1];
                    }
                }
            }

            return null;
        }

        // IsEmpty --------------------------------------
        public override bool IsEmpty()
        {
            return m_Size == 0;
        }

        // Put ------------------------------------------
        public override object Put(object key, object value)
        {
            // Put first looks for an equal key and, if it finds one, replaces only the value and
            // returns the old one. It only appends when no key matches, so Put never stores two
            // equal keys.
            object result;

            // A null is a valid key and is matched against stored null keys by reference.
            if (key == null) {
                for (int i = 0; i < m_Size; i++) {
                    if (m_Table[i * 2] == null) {
                        result = m_Table[i * 2 + 1];
                        m_Table[i * 2 + 1] = value;
                        return result;
                    }
                }
            } else {
                for (int i = 0; i < m_Size; i++) {
                    if (key.Equals(m_Table[i * 2])) {
                        result = m_Table[i * 2 + 1];
                        m_Table[i * 2 + 1] = value;
                        return result;
                    }
                }
            }

            // Need to expand the array?
            if (m_Table.Length <= m_Size * 2) {
                // The table is full when its length equals 2 * m_Size. Capacity grows to 1.5 times
                // the pair count plus one, truncated: 5 pairs give (int)7.5 + 1 = 8 pairs, or 16
                // slots. For an empty zero-length table, 0 * 1.5 + 1 = 1 pair, so there is always
                // room for at least one more pair.
                int newCapacity = (int) (m_Size * 1.5) + 1;
                object [] tmpTable = new object[newCapacity * 2];
                // Only the 2 * m_Size used slots are copied; the rest of the new array starts
                // null.
                JavaSystem.Arraycopy(m_Table,   0,
                                tmpTable,   0,
                                m_Size * 2);

                m_Table  = tmpTable;
            }

            // The new pair goes at index m_Size, which is always within the table after the growth
            // check. A new key returns null, the same as a key whose old value was null.
            m_Table[m_Size * 2] = key;
            m_Table[m_Size * 2 + 1] = value;
            m_Size++;

            return null;
        }

        // Remove ---------------------------------------
        public override object Remove(object key)
        {
            // An index of -1 marks "not found"; in that case the method returns null and leaves
            // the map unchanged.
            int index = -1;
            object result = null;

            if (key == null) {
                for (int i = 0; i < m_Size; i++) {
                    if (m_Table[i * 2] == null) {
                        index = i;
                        break;
                    }
                }
            } else {
                for (int i = 0; i < m_Size; i++) {
                    if (key.Equals(m_Table[i * 2])) {
                        index = i;
                        break;
                    }
                }
            }

            // The value is read before the shift, because the shift overwrites its slot.
            if (index >= 0) {
                result = m_Table[index * 2 + 1];

                // Move all the elements down
                if (index < m_Size - 1) {
                    // The pairs after the removed one move down one place, keeping the table
                    // gapless. For example, with 4 pairs, removing index 1 copies 4 slots starting
                    // at slot 4 down to slot 2. This shifts the index of every later pair,
                    // including the pairs seen by live ArrayEntry objects.
                    JavaSystem.Arraycopy(m_Table, (index + 1) * 2,
                                    m_Table, index * 2,
                                    (m_Size - index - 1) * 2);
                }

                // Nullify the final element to prevent corruption and allow for
                // GC to remove it.
                m_Size--;
                // After the size drops, the old last pair sits at the new m_Size, and it is now a
                // duplicate of the pair shifted just below it. Nulling it keeps the slots past
                // m_Size null, and the nulls-beyond-size checks elsewhere rely on that.
                m_Table[m_Size * 2]     = null;
                m_Table[m_Size * 2 + 1] = null;
            }

            return result;
        }

        /// <summary>
        /// Removes by position rather than by key, with the same shift and clear steps as Remove.
        /// All the views and iterators remove through this method. It returns the removed value,
        /// not the key.
        /// </summary>
        internal object RemoveAt(int index) {
            object result = null;

            // Out-of-range indexes throw instead of returning null, unlike Remove(object), which
            // returns null for a missing key.
            if (index >= 0 && index < m_Size) {
                result = m_Table[index * 2 + 1];

                // Move all the elements down
                if (index < m_Size - 1) {
                    JavaSystem.Arraycopy(m_Table, (index + 1) * 2,
                                    m_Table, index * 2,
                                    (m_Size - index - 1) * 2);
                }

                // Nullify the final element to prevent corruption and allow for
                // GC to remove it.
                m_Size--;
                m_Table[m_Size * 2]     = null;
                m_Table[m_Size * 2 + 1] = null;
            } else {
                throw new IndexOutOfBoundsException();
            }

            return result;
        }

        // KeyList --------------------------------------
        public List KeyList()
        {
            return new ArrayKeyList(this);
        }

        // KeySet ---------------------------------------
        public override Set KeySet()
        {
            return new ArrayKeyList(this);
        }

        // Size
        public override int Size()
        {
            return m_Size;
        }

        // TrimToSize -----------------------------------
        public void TrimToSize()
        {
            // Shrinks the array to exactly 2 * m_Size slots. If the map is empty, the result is a
            // zero-length array, and the next Put grows it to one pair.
            if (m_Table.Length > m_Size * 2) {
                // The new array is allocated even for an empty map, so no further null check on
                // m_Table is needed elsewhere.
                object [] tmpTable = new object[m_Size * 2];
                if (m_Size > 0) {
                    JavaSystem.Arraycopy(m_Table,   0,
                                    tmpTable,      0,
                                    m_Size * 2);
                }

                m_Table = tmpTable;
            }
        }

        // ValueList ------------------------------------
        public List ValueList()
        {
            // Values can repeat, so this view is a List only. The key and entry views also
            // implement Set.
            return new ArrayValueList(this);
        }

        // Values ---------------------------------------
        public override Collection Values()
        {
            return new ArrayValueList(this);
        }

        #region Key Implementation

        /// <summary>
        /// This live list of keys, in table order, can't add or set elements, but removals and
        /// Clear change the owning map.
        /// </summary>
        private class ArrayKeyList : AbstractList, List, Set
        {
            private ArrayMap m_ArrayMap;

            internal ArrayKeyList(ArrayMap arrayMap)
            {
                m_ArrayMap = arrayMap;
            }

            override public bool Add(object o)
            {
                throw new UnsupportedOperationException();
            }

            override public void Add(int index, object element)
            {
                throw new UnsupportedOperationException();
            }

            public bool AddAll(Collection c)
            {
                throw new UnsupportedOperationException();
            }

            public bool AddAll(int index, Collection c)
            {
                throw new UnsupportedOperationException();
            }

            override public void Clear()
            {
                m_ArrayMap.Clear();
            }

            /// <summary>
            /// Repeats the map's key scan directly on the owner's fields, using the same
            /// null-by-reference and argument-Equals rules.
            /// </summary>
            override public bool Contains(object key)
            {
                if (key == null) {
                    for (int i = 0; i < m_ArrayMap.m_Size; i++) {
                        if (m_ArrayMap.m_Table[i * 2] == null) {
                            return true;
                        }
                    }
                } else {
                    for (int i = 0; i < m_ArrayMap.m_Size; i++) {
                        if (key.Equals(m_ArrayMap.m_Table[i * 2])) {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Returns false at the first element not found. An empty collection gives true.
            /// </summary>
            public bool ContainsAll(Collection coll)
            {
                Iterator iter = coll.Iterator();
                while (iter.HasNext()) {
                    if (!Contains(iter.Next())) {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Reads the key slot 2 * index of the owner's current table, so the result reflects
            /// any Put or removal made after this view was created.
            /// </summary>
            override public object Get(int index)
            {
                if (index < m_ArrayMap.m_Size) {
                    return m_ArrayMap.m_Table[index * 2];
                } else {
                    throw new IndexOutOfBoundsException();
                }
            }

            /// <summary>
            /// Returns the position of the first matching key, in insertion order, or -1. This is
            /// also the index RemoveAt expects.
            /// </summary>
            override public int IndexOf(object key)
            {
                if (key == null) {
                    for (int i = 0; i < m_ArrayMap.m_Size; i++) {
                        if (m_ArrayMap.m_Table[i * 2] == null) {
                            return i;
                        }
                    }
                } else {
                    for (int i = 0; i < m_ArrayMap.m_Size; i++) {
                        if (key.Equals(m_ArrayMap.m_Table[i * 2])) {
                            return i;
                        }
                    }
                }

                return -1;
            }

            override public bool IsEmpty()
            {
                return m_ArrayMap.IsEmpty();
            }

            override public Iterator Iterator()
            {
                return new ArrayKeyIterator(m_ArrayMap);
            }

            /// <summary>
            /// Put never stores a second equal key, so the first match is also the last one.
            /// </summary>
            public int LastIndexOf(object key)
            {
                return IndexOf(key);
            }

            /// <summary>
            /// The key is read before RemoveAt, because RemoveAt returns the value and then shifts
            /// the key's slot away.
            /// </summary>
            override public object Remove(int index)
            {
                if (index >= 0 && index < m_ArrayMap.m_Size) {
                    object key = m_ArrayMap.m_Table[index * 2];
                    m_ArrayMap.RemoveAt(index);
                    return key;
                }

                throw new IndexOutOfBoundsException();
            }

            /// <summary>
            /// Removes the whole pair whose key matches, not just the key, and reports whether one
            /// was found.
            /// </summary>
            override public bool Remove(object o)
            {
                int index = IndexOf(o);
                if (index >= 0) {
                    m_ArrayMap.RemoveAt(index);
                }

                return (index >= 0);
            }

            /// <summary>
            /// Each element of the collection removes at most one pair, since keys are unique.
            /// </summary>
            public bool RemoveAll(Collection coll)
            {
                bool removed = false;

                Iterator iter = coll.Iterator();
                while (iter.HasNext()) {
                    // Remove is called before the || so that every element is removed even after
                    // removed has already become true.
                    removed = Remove(iter.Next()) || removed;
                }
                return removed;
            }

            /// <summary>
            /// Keeps only the pairs whose keys the collection contains, as decided by the
            /// collection's own Contains.
            /// </summary>
            public bool RetainAll(Collection coll)
            {
                bool removed = false;

                // The loop runs from the end so that the shift in RemoveAt only moves pairs that
                // have already been checked. With keys A, B, C and only C kept, index 1 removes B,
                // and then index 0 removes A.
                for (int i = m_ArrayMap.m_Size - 1; i >= 0; i--) {
                    if (!coll.Contains(m_ArrayMap.m_Table[i * 2])) {
                        m_ArrayMap.RemoveAt(i);
                        removed = true;
                    }
                }

                return removed;
            }

            override public object Set(int index, object element)
            {
                throw new UnsupportedOperationException();
            }

            override public int Size()
            {
                return m_ArrayMap.Size();
            }

            override public List SubList(int fromIndex, int toIndex)
            {
                throw new UnsupportedOperationException();
            }

            override public object[] ToArray(object[] a)
            {
                throw new UnsupportedOperationException();
            }

            /// <summary>
            /// Reports the list as read-only. Adding and Set throw in this class, while removals
            /// still go through to the map.
            /// </summary>
            override public bool IsReadOnlyList()
            {
                return true;
            }
        }

        /// <summary>
        /// Walks the key slots by pair index. Its bound is re-read from the map each time, so pairs
        /// removed through the map during a walk shorten it.
        /// </summary>
        private class ArrayKeyIterator : Iterator
        {
            private ArrayMap m_ArrayMap;
            /// <summary>
            /// This is the pair index of the next key to return; the last key returned sits at
            /// m_Index - 1.
            /// </summary>
            private int m_Index;

            internal ArrayKeyIterator(ArrayMap arrayMap)
            {
                m_ArrayMap = arrayMap;
                m_Index = 0;
            }

            public bool HasNext()
            {
                // Compares against the map's current size, not the size when iteration started.
                return m_Index < m_ArrayMap.Size();
            }

            /// <summary>
            /// Throws once the index reaches the live size, rather than reading a null slot past
            /// the end.
            /// </summary>
            public object Next()
            {
                if (m_Index < m_ArrayMap.m_Size) {
                    object key = m_ArrayMap.m_Table[m_Index * 2];
                    m_Index++;
                    return key;
                }

                throw new NoSuchElementException();
            }

            /// <summary>
            /// Removes the pair returned by the last Next. Stepping the index back one means the
            /// pair that shifts into that position is returned next, so nothing is skipped.
            /// </summary>
            public void Remove()
            {
                // Before the first Next there is no returned element to remove, so this throws
                // instead.
                if (m_Index > 0) {
                    m_Index--;
                    m_ArrayMap.RemoveAt(m_Index);
                } else {
                    throw new IllegalStateException();
                }
            }
        }

        #endregion // Key

        #region Value Implementation

        /// <summary>
        /// This live list of values, in table order, has the same restrictions as the key view. It
        /// differs in that equal values may appear at several indexes.
        /// </summary>
        private class ArrayValueList : AbstractList, List
        {
            private ArrayMap m_ArrayMap;

            internal ArrayValueList(ArrayMap arrayMap)
            {
                m_ArrayMap = arrayMap;
            }

            override public bool Add(object o)
            {
                throw new UnsupportedOperationException();
            }

            override public void Add(int index, object element)
            {
                throw new UnsupportedOperationException();
            }

            public bool AddAll(Collection c)
            {
                throw new UnsupportedOperationException();
            }

            public bool AddAll(int index, Collection c)
            {
                throw new UnsupportedOperationException();
            }

            override public void Clear()
            {
                m_ArrayMap.Clear();
            }

            /// <summary>
            /// Uses the same null-by-reference and argument-Equals rules as the key checks, applied
            /// to the odd value slots.
            /// </summary>
            override public bool Contains(object value)
            {
                if (value == null) {
                    for (int i = 0; i < m_ArrayMap.m_Size; i++) {
                        if (m_ArrayMap.m_Table[i * 2 + 1] == null) {
                            return true;
                        }
                    }
                } else {
                    for (int i = 0; i < m_ArrayMap.m_Size; i++) {
                        if (value.Equals(m_ArrayMap.m_Table[i * 2 + 1])) {
                            return true;
                        }
                    }
                }

                return false;
            }

            public bool ContainsAll(Collection coll)
            {
                Iterator iter = coll.Iterator();
                while (iter.HasNext()) {
                    if (!Contains(iter.Next())) {
                        return false;
                    }
                }
                return true;
            }

            override public object Get(int index)
            {
                if (index < m_ArrayMap.m_Size) {
                    return m_ArrayMap.m_Table[index * 2 + 1];
                } else {
                    throw new IndexOutOfBoundsException();
                }
            }

            /// <summary>
            /// Finds the first pair whose value matches and returns that pair index, so RemoveAt
            /// can remove the whole pair.
            /// </summary>
            override public int IndexOf(object value)
            {
                if (value == null) {
                    for (int i = 0; i < m_ArrayMap.m_Size; i++) {
                        if (m_ArrayMap.m_Table[i * 2 + 1] == null) {
                            return i;
                        }
                    }
                } else {
                    for (int i = 0; i < m_ArrayMap.m_Size; i++) {
                        if (value.Equals(m_ArrayMap.m_Table[i * 2 + 1])) {
                            return i;
                        }
                    }
                }

                return -1;
            }

            override public bool IsEmpty()
            {
                return m_ArrayMap.IsEmpty();
            }

            override public Iterator Iterator()
            {
                return new ArrayValueIterator(m_ArrayMap);
            }

            /// <summary>
            /// Values may repeat, so unlike the key view this searches from the last pair backwards
            /// to find the final match.
            /// </summary>
            public int LastIndexOf(object value)
            {
                if (value == null) {
                    for (int i = m_ArrayMap.m_Size - 1; i >= 0 ; i--) {
                        if (m_ArrayMap.m_Table[i * 2 + 1] == null) {
                            return i;
                        }
                    }
                } else {
                    for (int i = m_ArrayMap.m_Size - 1; i >= 0 ; i--) {
                        if (value.Equals(m_ArrayMap.m_Table[i * 2 + 1])) {
                            return i;
                        }
                    }
                }

                return -1;
            }

            /// <summary>
            /// RemoveAt returns the removed value, which is also the element of this list.
            /// </summary>
            override public object Remove(int index)
            {
                return m_ArrayMap.RemoveAt(index);
            }

            override public bool Remove(object o)
            {
                int index = IndexOf(o);
                if (index >= 0) {
                    m_ArrayMap.RemoveAt(index);
                }

                return (index >= 0);
            }

            /// <summary>
            /// Values may repeat, so each element is removed as many times as it is found.
            /// </summary>
            public bool RemoveAll(Collection coll)
            {
                bool removed = false;

                Iterator iter = coll.Iterator();
                while (iter.HasNext()) {
                    // The inner loop calls Remove(o) until IndexOf stops finding the value. For
                    // example, with values X, Y, X, removing X deletes index 0, then index 1,
                    // leaving only Y.
                    object o = iter.Next();
                    while (Remove(o)) removed = true;
                }
                return removed;
            }

            /// <summary>
            /// Keeps only the pairs whose values the collection contains, and drops their keys
            /// along with them.
            /// </summary>
            public bool RetainAll(Collection coll)
            {
                bool removed = false;

                // Walking backwards avoids skipping pairs that RemoveAt shifts down, as in the key
                // view's RetainAll.
                for (int i = m_ArrayMap.m_Size - 1; i >= 0; i--) {
                    if (!coll.Contains(m_ArrayMap.m_Table[i * 2 + 1])) {
                        m_ArrayMap.RemoveAt(i);
                        removed = true;
                    }
                }

                return removed;
            }

            override public object Set(int index, object element)
            {
                throw new UnsupportedOperationException();
            }

            override public int Size()
            {
                return m_ArrayMap.Size();
            }

            override public List SubList(int fromIndex, int toIndex)
            {
                throw new UnsupportedOperationException();
            }

            override public object[] ToArray(object[] a)
            {
                throw new UnsupportedOperationException();
            }

            /// <summary>
            /// Like the key view, this reports read-only even though removals are allowed.
            /// </summary>
            override public bool IsReadOnlyList()
            {
                return true;
            }
        }

        /// <summary>
        /// This walks the value slots with the same live bound and remove-then-step-back handling
        /// as ArrayKeyIterator.
        /// </summary>
        private class ArrayValueIterator : Iterator
        {
            private ArrayMap m_ArrayMap;
            private int m_Index;

            internal ArrayValueIterator(ArrayMap arrayMap)
            {
                m_ArrayMap = arrayMap;
                m_Index = 0;
            }

            public bool HasNext()
            {
                return m_Index < m_ArrayMap.Size();
            }

            public object Next()
            {
                if (m_Index < m_ArrayMap.m_Size) {
                    object value = m_ArrayMap.m_Table[m_Index * 2 + 1];
                    m_Index++;
                    return value;
                }

                throw new NoSuchElementException();
            }

            /// <summary>
            /// Stepping back before RemoveAt keeps the next Next on the pair that moved into the
            /// removed position.
            /// </summary>
            public void Remove()
            {
                if (m_Index > 0) {
                    m_Index--;
                    m_ArrayMap.RemoveAt(m_Index);
                } else {
                    throw new IllegalStateException();
                }
            }
        }

        #endregion // Value

        #region Entry Implementation

        /// <summary>
        /// This live view of the pairs as entries looks up and removes by key, not by entry object.
        /// </summary>
        private class ArrayEntryList : AbstractList, List, Set
        {
            private ArrayMap m_ArrayMap;

            internal ArrayEntryList(ArrayMap arrayMap)
            {
                m_ArrayMap = arrayMap;
            }

            override public bool Add(object o)
            {
                throw new UnsupportedOperationException();
            }

            override public void Add(int index, object element)
            {
                throw new UnsupportedOperationException();
            }

            public bool AddAll(Collection c)
            {
                throw new UnsupportedOperationException();
            }

            public bool AddAll(int index, Collection c)
            {
                throw new UnsupportedOperationException();
            }

            override public void Clear()
            {
                m_ArrayMap.Clear();
            }

            /// <summary>
            /// Membership tests by entry throw in this view; positions can be found by key with
            /// IndexOf.
            /// </summary>
            override public bool Contains(object o)
            {
                throw new UnsupportedOperationException();
            }

            public bool ContainsAll(Collection c)
            {
                throw new UnsupportedOperationException();
            }

            /// <summary>
            /// Returns a new ArrayEntry tied to this index. It reads the table on every call, so it
            /// shows whatever pair sits at that index at the time.
            /// </summary>
            override public object Get(int index)
            {
                if (index < m_ArrayMap.m_Size) {
                    return new ArrayEntry(m_ArrayMap, index);
                }

                throw new IndexOutOfBoundsException();
            }

            /// <summary>
            /// The argument is compared against the stored keys, not against entry objects, using
            /// the same null and Equals rules as the map.
            /// </summary>
            override public int IndexOf(object key)
            {
                if (key == null) {
                    for (int i = 0; i < m_ArrayMap.m_Size; i++) {
                        if (m_ArrayMap.m_Table[i * 2] == null) {
                            return i;
                        }
                    }
                } else {
                    for (int i = 0; i < m_ArrayMap.m_Size; i++) {
                        if (key.Equals(m_ArrayMap.m_Table[i * 2])) {
                            return i;
                        }
                    }
                }

                return - 1;
            }

            override public bool IsEmpty()
            {
                return m_ArrayMap.IsEmpty();
            }

            override public Iterator Iterator()
            {
                return new ArrayEntryIterator(m_ArrayMap);
            }

            public int LastIndexOf(object key)
            {
                return IndexOf(key);
            }

            /// <summary>
            /// Returns the removed pair's value, as RemoveAt yields it, not an entry.
            /// </summary>
            override public object Remove(int index)
            {
                return m_ArrayMap.RemoveAt(index);
            }

            /// <summary>
            /// Treats the argument as a key, so removing by key removes the whole pair.
            /// </summary>
            override public bool Remove(object key)
            {
                int index = IndexOf(key);
                if (index >= 0) {
                    m_ArrayMap.RemoveAt(index);
                }

                return (index >= 0);
            }

            public bool RemoveAll(Collection coll)
            {
                bool removed = false;

                Iterator iter = coll.Iterator();
                while (iter.HasNext()) {
                    removed = Remove(iter.Next()) || removed;
                }
                return removed;
            }

            /// <summary>
            /// The collection is tested against each stored key, not against entry objects. The
            /// loop runs backwards so shifted pairs are not skipped.
            /// </summary>
            public bool RetainAll(Collection coll)
            {
                bool removed = false;

                for (int i = m_ArrayMap.m_Size - 1; i >= 0; i--) {
                    // Only the even key slots are read here, so an entry-filled collection matches
                    // only if its Contains accepts keys.
                    if (!coll.Contains(m_ArrayMap.m_Table[i * 2])) {
                        m_ArrayMap.RemoveAt(i);
                        removed = true;
                    }
                }
                return removed;
            }

            override public object Set(int index, object element)
            {
                throw new UnsupportedOperationException();
            }

            override public int Size()
            {
                return m_ArrayMap.Size();
            }

            override public List SubList(int fromIndex, int toIndex)
            {
                throw new UnsupportedOperationException();
            }

            override public object[] ToArray(object[] a)
            {
                throw new UnsupportedOperationException();
            }

            override public bool IsReadOnlyList()
            {
                return true;
            }
        }

        /// <summary>
        /// Hands out index-bound ArrayEntry views instead of copies, so SetValue on a returned
        /// entry writes straight into the map's table.
        /// </summary>
        private class ArrayEntryIterator : Iterator
        {
            private ArrayMap m_ArrayMap;
            private int m_Index;

            internal ArrayEntryIterator(ArrayMap arrayMap)
            {
                m_ArrayMap = arrayMap;
                m_Index = 0;
            }

            public bool HasNext()
            {
                return m_Index < m_ArrayMap.Size();
            }

            /// <summary>
            /// Builds the entry for the current position and advances, with no range check of its
            /// own, so callers use HasNext to stay within the live size.
            /// </summary>
            public object Next()
            {
                object entry = new ArrayEntry(m_ArrayMap, m_Index);
                m_Index++;
                return entry;
            }

            /// <summary>
            /// Removes the pair returned by the last Next and steps back so the shifted pair comes
            /// next. Before the first Next this does nothing and does not throw.
            /// </summary>
            public void Remove()
            {
                if (m_Index > 0) {
                    m_Index--;
                    m_ArrayMap.RemoveAt(m_Index);
                }
            }
        }

        /// <summary>
        /// Each entry is a position in the map, not a copy of the pair; it reads key and value from
        /// the table each time.
        /// </summary>
        private class ArrayEntry : MapEntry
        {
            private ArrayMap m_Map;
            /// <summary>
            /// This pair index is fixed when the entry is made. If pairs before it are removed, the
            /// entry then shows the pair that shifted into this position.
            /// </summary>
            private int m_Index;

            public ArrayEntry(ArrayMap map, int index)
            {
                m_Map = map;
                m_Index = index;
            }

            /// <summary>
            /// Reads slot 2 * index; key and value always come from adjacent slots of the same
            /// pair.
            /// </summary>
            public object GetKey()
            {
                return m_Map.m_Table[m_Index * 2];
            }

            public object GetValue()
            {
                return m_Map.m_Table[m_Index * 2 + 1];
            }

            /// <summary>
            /// Replaces only the value slot, so the key and its position stay the same, and returns
            /// the previous value, as Put does for an existing key.
            /// </summary>
            public object SetValue(object value)
            {
                object result = m_Map.m_Table[m_Index * 2 + 1];
                m_Map.m_Table[m_Index * 2 + 1] = value;
                return result;
            }

            /// <summary>
            /// Formats the pair as "{ key, value }"; a null key or value concatenates as an empty
            /// string.
            /// </summary>
            public override string ToString()
            {
                return "{ " + m_Map.m_Table[m_Index * 2] + ", " +
                        m_Map.m_Table[m_Index * 2 + 1] + " }";
            }
        }

        #endregion // Entry
    }
}
