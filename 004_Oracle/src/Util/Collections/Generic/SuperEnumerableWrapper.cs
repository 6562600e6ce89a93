/*
 * Lets a sequence of TSource be read as a sequence of its base type TResult; the TSource : TResult
 * constraint guarantees every element converts. The generic enumerator wraps the source's
 * enumerator, the non-generic one returns the source's enumerator directly, and a null source is
 * rejected.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oracle.Util.Collections.Generic
{
	internal sealed class SuperEnumerableWrapper<TResult, TSource> : IEnumerable<TResult>
		where TSource : TResult
	{
		readonly IEnumerable<TSource> m_Collection;

		public SuperEnumerableWrapper(IEnumerable<TSource> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException();
			}
			m_Collection = collection;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_Collection.GetEnumerator();
		}

		public IEnumerator<TResult> GetEnumerator()
		{
			return new SuperEnumeratorWrapper<TResult, TSource>(m_Collection.GetEnumerator());
		}
	}
}
