using System;
using System.Collections;
using System.Collections.Generic;

namespace Oracle.Util.Collections.Generic
{
	/// <summary>
	/// Generic view of a non-generic dictionary enumerator; keys and values are cast to TKey and
	/// TValue as each entry is read.
	/// </summary>
	internal sealed class DictionaryEnumerator<TKey, TValue> : IEnumerator<KeyValuePair<TKey, TValue>>, IDictionaryEnumerator
	{
		private readonly IDictionaryEnumerator m_Enumerator;

		public DictionaryEnumerator(IDictionaryEnumerator enumerator)
		{
			if (enumerator == null)
			{
				throw new ArgumentNullException();
			}
			this.m_Enumerator = enumerator;
		}

		public KeyValuePair<TKey, TValue> Current
		{
			get { return new KeyValuePair<TKey, TValue>((TKey)m_Enumerator.Key, (TValue)m_Enumerator.Value); }
		}

		object IEnumerator.Current
		{
			get { return m_Enumerator.Current; }
		}

		public DictionaryEntry Entry
		{
			get { return m_Enumerator.Entry; }
		}

		public object Key
		{
			get { return m_Enumerator.Key; }
		}

		public object Value
		{
			get { return m_Enumerator.Value; }
		}

		public bool MoveNext()
		{
			return m_Enumerator.MoveNext();
		}

		public void Reset()
		{
			m_Enumerator.Reset();
		}

		public void Dispose()
		{
		}
	}
}
