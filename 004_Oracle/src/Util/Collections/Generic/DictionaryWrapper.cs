using System;
using System.Collections.Generic;
using System.Collections;
using Oracle.Determinations.Masquerade;

namespace Oracle.Util.Collections.Generic
{
    /// <summary>
    /// Wraps an IDictionary so that generics algorithms can work on them
    /// as if they were dictionaries of concrete type &lt;TKey,TValue&gt;.
    /// Changes made through the wrapper are applied to the wrapped
    /// IDictionary, and changes to the wrapped IDictionary are seen
    /// through the wrapper.
    /// </summary>
    /// <typeparam name="TKey">Type of the items in the dictionary's keys</typeparam>
    /// <typeparam name="TValue">Type of the items in the dictionary's values</typeparam>
    internal sealed class DictionaryWrapper<TKey, TValue> : IDictionary<TKey, TValue>
    {
        // The IDictionary that this class is wrapping
        private readonly IDictionary m_Dictionary;

        /// <summary>
        /// Create an instance of a DictionaryWrapper that implements the
        /// IDictionary interface with generic types of &lt;TKey,TValue&gt; where
        /// the IDictionary that is being wrapped is the one passed into the
        /// constructor. If the IDictionary being wrapped is changed, the
        /// change will be noticed when this wrapper dictionary is accessed.
        /// </summary>
        /// <param name="dictionary">IDictionary that this class is wrapping</param>
        /// <exception cref="ArgumentNullException">If IDictionary passed into the constructor is null</exception>
        public DictionaryWrapper(IDictionary dictionary)
        {
            // Wrapping null is refused at construction, so every member can use the dictionary
            // without a null check.
            if (null == dictionary)
            {
                throw new ArgumentNullException();
            }
            m_Dictionary = dictionary;
        }

        #region IEnumerable extended implementation

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Enumeration is lazy; the entries are cast to TKey/TValue as they are read, so a
            // wrong type fails only then.
            return new DictionaryEnumerator<TKey, TValue>(m_Dictionary.GetEnumerator());
        }

        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> Members

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return new DictionaryEnumerator<TKey, TValue>(m_Dictionary.GetEnumerator());
        }

        #endregion

        #region ICollection<KeyValuePair<TKey,TValue>> Members

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            m_Dictionary.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            m_Dictionary.Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // The key is looked up first so that a missing key returns false instead of comparing
            // against a null value.
            if (!m_Dictionary.Contains(item.Key))
                return false;
            return EqualityComparer<TValue>.Default.Equals((TValue)m_Dictionary[item.Key], item.Value);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int index)
        {
            // Needs index >= 0 and room for Count entries from index. Example: Length 5, index 3
            // and Count 3 throws, since 5 - 3 < 3.
            if (array.Length - index < Count || index < 0)
            {
                throw new ArgumentOutOfRangeException(string.Format("Index {0} is out of range for array copy", index));
            }
            IEnumerator<KeyValuePair<TKey, TValue>> it = ((IEnumerable<KeyValuePair<TKey, TValue>>)this).GetEnumerator();
            int arrayIndex = index;
            while (it.MoveNext())
            {
                KeyValuePair<TKey, TValue> val = it.Current;
                array.SetValue(val, arrayIndex++);
            }
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes only when the key is present and its stored value equals the pair's value.
            if (!Contains(item))
                return false;
            m_Dictionary.Remove(item.Key);
            return true;
        }

        public int Count
        {
            get
            {
                return m_Dictionary.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return m_Dictionary.IsReadOnly;
            }
        }

        #endregion

        #region IDictionary<TKey,TValue> Members

        /// <inheritdoc />
        public bool ContainsKey(TKey key)
        {
            return m_Dictionary.Contains(key);
        }

        /// <inheritdoc />
        public void Add(TKey key, TValue value)
        {
            m_Dictionary.Add(key, value);
        }

        /// <inheritdoc />
        public bool Remove(TKey key)
        {
            // Contains is checked first because IDictionary.Remove does not report whether
            // anything was removed.
            if (m_Dictionary.Contains(key))
            {
                m_Dictionary.Remove(key);
                return true;
            }
            return false;
        }

        /// <inheritdoc />
        public bool TryGetValue(TKey key, out TValue value)
        {
            bool result;
            if (m_Dictionary.Contains(key))
            {
                value = (TValue)m_Dictionary[key];
                result = true;
            }
            else
            {
                value = default(TValue);
                result = false;
            }
            return result;
        }

        /// <inheritdoc />
        public TValue this[TKey key]
        {
            get
            {
                // A missing key throws KeyNotFoundException, as the generic contract requires,
                // instead of returning null.
                if (!m_Dictionary.Contains(key))
                {
                    throw new KeyNotFoundException();
                }
                return (TValue)m_Dictionary[key];
            }
            set
            {
                // The setter adds a missing key or overwrites an existing one.
                m_Dictionary[key] = value;
            }
        }

        /// <inheritdoc />
        public ICollection<TKey> Keys
        {
            get
            {
                // The key and value views are live wrappers over the dictionary's own collections,
                // not copies.
                return new CollectionWrapper<TKey>(m_Dictionary.Keys);
            }
        }

        /// <inheritdoc />
        public ICollection<TValue> Values
        {
            get
            {
                return new CollectionWrapper<TValue>(m_Dictionary.Values);
            }
        }

        #endregion
    }
}
