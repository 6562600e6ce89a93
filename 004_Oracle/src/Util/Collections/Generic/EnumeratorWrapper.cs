using System;
using System.Collections;
using System.Collections.Generic;

namespace Oracle.Util.Collections.Generic
{
	/// <summary>
	/// Helper class to convert a non-generic enumerator to a generic one
	/// </summary>
	/// <typeparam name="T">The type of the element.</typeparam>
	internal sealed class EnumeratorWrapper<T> : IEnumerator<T>
	{
		private readonly IEnumerator m_Enumerator;

		/// <summary>
		/// Initializes a new instance of the EnumeratorWrapper class.
		/// </summary>
		/// <param name="enumerator">The non-generic enumerator to wrap.</param>
		public EnumeratorWrapper(IEnumerator enumerator)
		{
			if (enumerator == null)
			{
				// A null enumerator is rejected here rather than on the first MoveNext.
				throw new ArgumentNullException();
			}
			this.m_Enumerator = enumerator;
		}
		#region IEnumerator<T> Members

		/// <summary>
		/// Disposes this object.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion

		#region IEnumerator Members

		/// <summary>
		/// Gets the current item.
		/// </summary>
		object IEnumerator.Current
		{
			get
			{
				return m_Enumerator.Current;
			}
		}

		/// <summary>
		/// Gets the current item.
		/// </summary>
		public T Current
		{
			get
			{
				// An element that is not a T throws InvalidCastException. A null element with a
				// value-type T throws NullReferenceException.
				return (T)m_Enumerator.Current;
			}
		}

		/// <summary>
		/// Move to the next element.
		/// </summary>
		/// <returns>true if there are more elements</returns>
		public bool MoveNext()
		{
			return m_Enumerator.MoveNext();
		}

		/// <summary>
		/// Resets the enumeration.
		/// </summary>
		public void Reset()
		{
			m_Enumerator.Reset();
		}

		#endregion
	}
}
