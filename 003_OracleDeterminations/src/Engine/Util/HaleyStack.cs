/*
 * A last-in, first-out stack of objects over a growable array, with the top at index m_Size - 1.
 * Slots at or above m_Size are kept null, so popped or cleared items are not held by the array.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Util {

    public sealed class HaleyStack {

        const int INITIAL_CAPACITY = 10;
        Object[] m_Items;
        int m_Size;

        public HaleyStack() {
            m_Items = new Object[INITIAL_CAPACITY];
            m_Size = 0;
        }

        public HaleyStack(int initCapacity) {
            // A capacity of zero is allowed; the first Push then grows the array to one slot.
            if (initCapacity < 0) throw new IllegalArgumentException("Initial capacity of a stack cannot be negative");
            m_Items = new Object[initCapacity];
            m_Size = 0;
        }

        public void Clear() {
            if (m_Size > 0) {
                for (int i = 0; i < m_Size; i++) {
                    m_Items[i] = null;
                }
                m_Size = 0;
            }
        }

        public bool Contains(Object o) {
            // Null is matched by reference and other values by their Equals, so a null argument
            // never calls Equals.
            if (o == null) {
                for (int i = 0; i < m_Size; i++) {
                    if (m_Items[i] == null) return true;
                }
            } else {
                for (int i = 0; i < m_Size; i++) {
                    if (o.Equals(m_Items[i])) return true;
                }
            }
            return false;
        }

        public bool IsEmpty() {
            return m_Size == 0;
        }

        public void Push(Object iten) {
            if (m_Items.Length <= m_Size) {
                // The array grows by half plus one, so 10 slots become 16 and 0 slots become 1.
                // Each growth therefore makes room for at least the new item.
                int newCap = (int)(m_Size * 1.5) + 1;
                Object[] temp = new Object[newCap];
                JavaSystem.Arraycopy(m_Items, 0, temp, 0, m_Size);
                m_Items = temp;
            }
            m_Items[m_Size] = iten;
            m_Size++;
        }

        public Object Pop() {
            // Popping or peeking an empty stack throws IllegalStateException. A null return could
            // not signal emptiness, because Push accepts null items.
            if (m_Size <= 0) throw new IllegalStateException("Cannot pop an item from an empty stack");
            m_Size--;
            Object result = m_Items[m_Size];
            m_Items[m_Size] = null;
            return result;
        }

        public Object Peek() {
            if (m_Size <= 0) throw new IllegalStateException("Cannot peek an item from an empty stack");
            return m_Items[m_Size - 1];
        }

        public int Size() {
            return m_Size;
        }

        /// <summary>
        /// Shrinks the array to exactly m_Size slots; the next Push regrows it.
        /// </summary>
        public void TrimToSize() {
            if (m_Items.Length > m_Size) {
                Object[] temp = new Object[m_Size];
                if (m_Size > 0) {
                    JavaSystem.Arraycopy(m_Items, 0, temp, 0, m_Size);
                }
                m_Items = temp;
            }
        }

        public override String ToString() {
            StringBuffer result = new StringBuffer();
            result.Append("[ ");
            // Lists the items from bottom to top, for example '[ a, b ]'.
            for (int i = 0; i < m_Size; i++) {
                if (i > 0) result.Append(", ");
                result.Append(m_Items[i]);
            }
            result.Append(" ]");
            return result.ToString();
        }
    }
}
