/*
 * Adapters and copy helpers between non-generic collections, the Masquerade List and Map types,
 * and generic .NET collections. The As* methods return wrapper objects built on their argument.
 * ToList, ToDictionary, AppendAll and InsertAll copy the elements once, casting each one.
 * SuperEnumeratorWrapper lets an enumerator of a derived type be read as an enumerator of its base
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Util.Collections.Generic
{
	/// <summary>
	/// The TSource : TResult constraint makes each Current an implicit upcast, so reading it cannot
	/// fail. Reset and Dispose go straight to the wrapped enumerator.
	/// </summary>
	internal sealed class  SuperEnumeratorWrapper<TResult, TSource> : System.Collections.Generic.IEnumerator<TResult> where TSource : TResult
	{
		private readonly IEnumerator<TSource> m_Enumerator;
		public SuperEnumeratorWrapper(IEnumerator<TSource> enumerator)
		{
			// Null is rejected here, so every later call can use m_Enumerator without a check.
			if (enumerator == null)
				throw new ArgumentNullException ();
			m_Enumerator = enumerator;
		}
		public bool MoveNext()
		{
			return m_Enumerator.MoveNext();
		}
		public void Reset()
		{
			m_Enumerator.Reset();
		}
		System.Object System.Collections.IEnumerator.Current
		{
			get
			{
				return m_Enumerator.Current;
			}
		}
		public TResult Current
		{
			get
			{
				return m_Enumerator.Current;
			}
		}
		public void Dispose()
		{
			m_Enumerator.Dispose();
		}
	}
	public static class CollectionUtils
	{
		public static bool IsNullOrEmpty(ICollection value)
		{
		  // Null and a count of zero both give true. A collection holding one element gives false.
		  return (value == null || value.Count == 0);
		}

		public static bool IsNullOrEmptyT<T>(ICollection<T> value)
		{
		  return (value == null || value.Count == 0);
		}

		public static IList<T> EmptyList<T>()
		{
			return new EmptyList<T>();
		}
		public static IDictionary<TKey, TValue> EmptyDictionary<TKey, TValue>()
		{
			return new EmptyDictionary<TKey, TValue>();
		}
		public static IEnumerator<T> EmptyEnumerator<T>()
		{
			return new EmptyEnumerator<T>();
		}
		public static IEnumerator<T> AsEnumerator<T>(IEnumerator e)
		{
			return new EnumeratorWrapper<T>(e);
		}
		public static IEnumerable<TResult> AsEnumerable<TResult,TSource>(IEnumerable<TSource> e) where TSource : TResult
		{
			return new SuperEnumerableWrapper<TResult, TSource>(e);
		}
		public static ICollection<T> AsCollection<T>(System.Collections.ICollection items)
		{
			return new CollectionWrapper<T>(items);
		}
		public static List<T> ToList<T>(System.Collections.IEnumerable items)
		{
			List<T> result = new List<T>();
			// Using T as the foreach type casts each item. An element that is not a T makes the
			// cast throw, and no list is returned.
			foreach (T item in items)
			{
				result.Add(item);
			}
			return result;
		}
		/// <summary>
		/// Each TSource is stored as a TResult through the constraint, with no runtime cast.
		/// </summary>
		public static List<TResult> ToList<TResult, TSource>(IEnumerable<TSource> items) where TSource : TResult
		{
			List<TResult> result = new List<TResult>();
			foreach (TSource item in items)
			{
				result.Add(item);
			}
			return result;
		}
		public static void AppendAll<T>(ICollection<T> target, System.Collections.IEnumerable items)
		{
			foreach (T item in items)
			{
				target.Add(item);
			}
		}
		public static void AppendAll<TResult,TSource>(ICollection<TResult> target, IEnumerable<TSource> items) where TSource : TResult
		{
			foreach (TSource item in items)
			{
				target.Add(item);
			}
		}
		public static IList<T> AsList<T>(IList items)
		{
			return new ListWrapper<T>(items);
		}
		public static IList<T> AsListM<T>(Oracle.Determinations.Masquerade.Util.List items)
		{
			return new MListWrapper<T>(items);
		}
		public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(System.Collections.IDictionary items)
		{
			Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();
			foreach (System.Collections.DictionaryEntry item in items)
			{
				// Keys and values are cast one by one. Dictionary.Add throws on a null key or on a
				// key already added.
				result.Add((TKey)item.Key, (TValue)item.Value);
			}
			return result;
		}
		public static Dictionary<TKey, TValue> ToDictionaryM<TKey,TValue>(Oracle.Determinations.Masquerade.Util.Map items)
		{
			Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();
			// Pairs are read through EntrySet and MapEntry, so they are copied in the order that
			// the entry set yields them.
			foreach (Oracle.Determinations.Masquerade.Util.MapEntry item in items.EntrySet())
			{
				result.Add((TKey)item.GetKey(), (TValue)item.GetValue());
			}
			return result;
		}
		public static void InsertAll<TKey,TValue>(IDictionary<TKey, TValue> target, IDictionary items)
		{
			foreach (DictionaryEntry item in items)
			{
				// The indexer overwrites a key already in target instead of throwing, so the
				// incoming values replace any existing ones.
				target[(TKey)item.Key] = (TValue)item.Value;
			}
		}
		public static void InsertAllM<TKey,TValue>(IDictionary<TKey, TValue> target, Map items)
		{
			// Each element the Map enumerates is cast to DictionaryEntry. The Hashtable class
			// meets this, because its enumerator is the .NET Hashtable's own.
			foreach (DictionaryEntry item in items)
			{
				target[(TKey)item.Key] = (TValue)item.Value;
			}
		}
		public static IDictionary<TKey, TValue> AsDictionary<TKey, TValue>(IDictionary items)
		{
			return new DictionaryWrapper<TKey, TValue>(items);
		}
		public static IDictionary<TKey, TValue> AsDictionaryM<TKey,TValue>(Oracle.Determinations.Masquerade.Util.Map items)
		{
			return new MapWrapper<TKey, TValue>(items);
		}
	}
}
