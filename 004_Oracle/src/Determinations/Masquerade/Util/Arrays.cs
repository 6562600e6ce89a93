using System;
using System.Collections;
using System.Text;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// This class contains various methods from java.util.Arrays.class all staticly re-created in Visual C#.
	/// The methods retain the name and signiture of the Java versions.
	/// </summary>
	public static class Arrays
	{
		/// <summary>
		/// Searches the specified array for the specified object using the binary
		/// search algorithm.  The array must be sorted into ascending order
		/// according to the natural comparator (as by the sort(Object[])
		/// method) prior to making this call.  If it is not sorted, the results 
		/// are undefined.
		/// <p>
		/// If the array contains multiple elements equal to the specified Object,
		/// there is no guarantee which one will be found.
		/// </summary>
		/// <param name="array">array - the array to be searched.</param>
		/// <param name="key">key - the value to be searched for.</param>
		/// <exception cref="Oracle.Determinations.Masquerade.Lang.NullPointerException">if array is null.</exception>
		/// <returns>
		/// index of the search key, if it is contained in the list; otherwise,
		/// <tt>(-(<i>insertion point</i>) - 1)</tt>.  The <i>insertion point</i> is
		/// defined as the point at which the key would be inserted into the
		/// list: the index of the first element greater than the key, or
		/// <tt>list.size()</tt> if all elements in the list are less than the
		/// specified key. Note that this guarantees that the return value will be >= 0 if
		/// and only if the key is found.
		/// </returns>
		/// <seealso cref="Oracle.Determinations.Masquerade.Util.Arrays.BinarySearch(object[],object,System.Collections.IComparer)"/>
		public static int BinarySearch(object[] array, object key)
		{
			// Null is checked here so that callers get NullPointerException rather than
			// System.Array's ArgumentNullException.
			if (array == null)
				throw new NullPointerException("Array to be sorted is null");

			// A missing key returns the bitwise complement of the insertion point, which equals
			// -(insertion point) - 1. For example, 4 in {1, 3, 5} gives ~2 = -3. Elements must
			// implement IComparable, or InvalidOperationException is thrown.
			return System.Array.BinarySearch(array, key);
		}

		/// <summary>
		/// Searches the specified array  for the specified object using the binary
		/// search algorithm.  The array must be sorted into ascending order according
		/// to the specified comparator (as by the 
		/// sort(Object[], Comparator) method) prior to making this call.  
		/// If it is not sorted, the results are undefined.
		/// If the array contains multiple
		/// elements equal to the specified key, there is no guarantee which one will be
		/// found.
		/// </summary>
		/// <param name="array">array - the array to be searched.</param>
		/// <param name="key">key - the value to be searched for.</param>
		/// <param name="comparer">c - the comparator by which the array is ordered.</param>
		/// <exception cref="Oracle.Determinations.Masquerade.Lang.NullPointerException">if the array is null.</exception>
		/// <returns>
		/// index of the search key, if it is contained in the list; otherwise,
		/// <tt>(-(<i>insertion point</i>) - 1)</tt>.  The <i>insertion
		/// point</i> is defined as the point at which the key would be
		/// inserted into the list: the index of the first element greater than the key, or
		/// <tt>list.size()</tt> if all elements in the list are less than the
		/// specified key.  Note that this guarantees that the return value will be >= 0 if
		/// and only if the key is found.
		/// </returns>
		/// <seealso cref="Oracle.Determinations.Masquerade.Util.Arrays.BinarySearch(object[],object)"/>
		public static int BinarySearch(object[] array, object key, IComparer comparer)
		{
			if (array == null)
				throw new NullPointerException("Array to be sorted is null");

			// A null comparer falls back to the elements' own IComparable ordering.
			return System.Array.BinarySearch(array, 0, array.Length, key, comparer);
		}
		/// <summary>
		/// Sorts the specified array of objects into ascending order, according to the natural comparison
		/// ordering of its elements. All elements in the array must implement the Comparable interface.
		/// </summary>
		/// <param name="array">array - the array to be sorted</param>
		/// <exception cref="Oracle.Determinations.Masquerade.Lang.NullPointerException">if the array is null.</exception>
		public static void Sort(object[] array)
		{
			if (array == null)
				throw new NullPointerException("Array to be sorted is null");

			// Array.Sort is not stable, so equal elements may change their relative order.
			System.Array.Sort(array);
		}

		/// <summary>
		/// Sorts the specified array into ascending numerical order.
		/// </summary>
		/// <param name="array">array - the array to be sorted.</param>
		/// <exception cref="Oracle.Determinations.Masquerade.Lang.NullPointerException">if array is null.</exception>
		public static void Sort(char[] array)
		{
			if (array == null)
				throw new NullPointerException("Array to be sorted is null");

			// Sorts by UTF-16 code unit, not by culture, so 'Z' (90) comes before 'a' (97).
			System.Array.Sort(array);
		}

		/// <summary>
		/// Sorts the specified range of the specified array of objects into 
		/// ascending order, according to the 
		/// natural ordering of its elements.  The range to be sorted extends from 
		/// fromIndex, inclusive, to toIndex, exclusive.
		/// (If fromIndex==toIndex, the range to be sorted is empty.)  All
		/// elements in the range must implement the Comparable interface.
		/// </summary>
		/// <param name="array">array - the array to be sorted.</param>
		/// <param name="fromIndex">fromIndex - the index of the first element (inclusive) to be sorted.</param>
		/// <param name="toIndex">toIndex - the index of the last element (exclusive) to be sorted.</param>
		/// <exception cref="System.ArgumentException">if fromIndex &lt; 0 or toIndex &gt; array.length or fromIndex &gt; toIndex.</exception>
		/// <exception cref="NullPointerException">if array is null.</exception>
		public static void Sort(object[] array, int fromIndex, int toIndex)
		{
			if (array == null)
				throw new NullPointerException("Array to be sorted is null");

			// Converts the exclusive end index into a count. fromIndex 2 and toIndex 5 sort 3
			// elements, indices 2 to 4. Bad bounds surface as System.Array's ArgumentException or
			// ArgumentOutOfRangeException.
			System.Array.Sort(array, fromIndex, toIndex - fromIndex);
		}

		/// <summary>
		/// Sorts the specified array of objects according to the order induced by
		/// the specified comparator.  All elements in the array must be mutually
		/// comparable by the specified comparator.
		/// </summary>
		/// <param name="array">array - the array to be sorted.</param>
		/// <param name="comparator">comparator - the comparator to determine the order of the list.</param>
		/// <exception cref="NullPointerException">if array is null.</exception>
		public static void Sort(object[] array, IComparer comparator)
		{
			if (array == null)
				throw new NullPointerException("Array to be sorted is null");

			// Not stable. A null comparer uses the elements' natural order.
			System.Array.Sort(array, comparator);
		}

		/// <summary>
		/// Returns a fixed-size list backed by the specified array.  (Changes to
		/// the returned list "write through" to the array.)  
		/// The array parameter can also be provided as multiple objects where
		/// the array will be created for you with the provided objects as its
		/// content.  This list will
		/// <b>not</b> support the <tt>add</tt> or <tt>remove</tt>
		/// methods.
		/// </summary>
		/// <param name="objects">a - the array by which the list will be backed, or the objects to back it with.</param>
		/// <returns>a list view of the specified array.</returns>
		public static List AsList(params object[] objects)
		{
			// A single array argument becomes the backing array itself instead of a one-element
			// list, so AsList(arr) and AsList(a, b, c) both give lists of elements. That array
			// must be of a reference type; an int[] fails the cast with InvalidCastException.
			if (objects.Length == 1 && objects[0] is System.Array)
			{
				Object[] internalArray = (Object[])objects[0];
				return new InternalArrayList(internalArray);
			}
			else
			{
				return new InternalArrayList(objects);
			}
		}

		/// <summary>
		/// Returns a string representation of the contents of the specified array.
		/// </summary>
		/// <param name="objects">the objects or an array containing them that are to be converted to a string.</param>
		/// <returns>A string representation of the specified array.</returns>
		public static string ToString(params object[] objects)
		{
			// A null array prints "null". Otherwise {1, 2} gives "[1, 2]" and an empty array gives
			// "[]".
			if (objects == null)
				return "null";

			StringBuilder sb = new StringBuilder();
			sb.Append('[');
			for (int i = 0; i < objects.Length; ++i)
			{
				if (i > 0)
					sb.Append(", ");
				sb.Append(objects[i]);
			}
			sb.Append(']');
			return sb.ToString();
		}

		/// <summary>
		/// Returns true if the two specified arrays of booleans are 
		/// equal to one another.  
		/// Two arrays are considered equal if both arrays 
		/// contain the same number of elements, and all corresponding pairs 
		/// of elements in the two arrays are equal.  In other words, 
		/// two arrays are equal if they contain the same elements in 
		/// the same order.
		/// </summary>
		/// <param name="a">a - one array to be tested for equality.</param>
		/// <param name="a2">a2 - the other array to be tested for equality.</param>
		/// <returns>true if the two arrays are equal.</returns>
		public static bool Equals(bool[] a, bool[] a2)
		{
			// The same reference counts as equal, and that includes both arrays being null.
			if (a == a2)
				return true;

			// Exactly one null array makes the pair unequal.
			if (a == null || a2 == null)
				return false;

			int length = a.Length;
			// Lengths are compared first, so the loop below can index both arrays safely.
			if (a2.Length != length)
				return false;

			for (int i = 0; i < length; i++)
			{
				if (a[i] != a2[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns true if the two specified arrays of sbytes are 
		/// equal to one another.  
		/// Two arrays are considered equal if both arrays 
		/// contain the same number of elements, and all corresponding pairs 
		/// of elements in the two arrays are equal.  In other words, 
		/// two arrays are equal if they contain the same elements in 
		/// the same order.
		/// </summary>
		/// <param name="a">a - one array to be tested for equality.</param>
		/// <param name="a2">a2 - the other array to be tested for equality.</param>
		/// <returns>true if the two arrays are equal.</returns>
		public static bool Equals(sbyte[] a, sbyte[] a2)
		{
			// Same rules as the bool overload: identical references or both null are equal, and
			// otherwise length and then each element in order decide.
			if (a == a2)
				return true;

			if (a == null || a2 == null)
				return false;

			int length = a.Length;
			if (a2.Length != length)
				return false;

			for (int i = 0; i < length; i++)
			{
				if (a[i] != a2[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns true if the two specified arrays of chars are 
		/// equal to one another.  
		/// Two arrays are considered equal if both arrays 
		/// contain the same number of elements, and all corresponding pairs 
		/// of elements in the two arrays are equal.  In other words, 
		/// two arrays are equal if they contain the same elements in 
		/// the same order.
		/// </summary>
		/// <param name="a">a - one array to be tested for equality.</param>
		/// <param name="a2">a2 - the other array to be tested for equality.</param>
		/// <returns>true if the two arrays are equal.</returns>
		public static bool Equals(char[] a, char[] a2)
		{
			// Compares raw UTF-16 code units, so 'é' as one code unit differs from 'e' followed by
			// a combining accent.
			if (a == a2)
				return true;

			if (a == null || a2 == null)
				return false;

			int length = a.Length;
			if (a2.Length != length)
				return false;

			for (int i = 0; i < length; i++)
			{
				if (a[i] != a2[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns true if the two specified arrays of doubles are 
		/// equal to one another.  
		/// Two arrays are considered equal if both arrays 
		/// contain the same number of elements, and all corresponding pairs 
		/// of elements in the two arrays are equal.  In other words, 
		/// two arrays are equal if they contain the same elements in 
		/// the same order.
		/// </summary>
		/// <param name="a">a - one array to be tested for equality.</param>
		/// <param name="a2">a2 - the other array to be tested for equality.</param>
		/// <returns>true if the two arrays are equal.</returns>
		public static bool Equals(double[] a, double[] a2)
		{
			if (a == a2)
				return true;

			if (a == null || a2 == null)
				return false;

			int length = a.Length;
			if (a2.Length != length)
				return false;

			for (int i = 0; i < length; i++)
			{
				// Uses ==, so NaN never equals NaN and 0.0 equals -0.0. Two distinct arrays that
				// both hold NaN are therefore unequal.
				if (a[i] != a2[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns true if the two specified arrays of floats are 
		/// equal to one another.  
		/// Two arrays are considered equal if both arrays 
		/// contain the same number of elements, and all corresponding pairs 
		/// of elements in the two arrays are equal.  In other words, 
		/// two arrays are equal if they contain the same elements in 
		/// the same order.
		/// </summary>
		/// <param name="a">a - one array to be tested for equality.</param>
		/// <param name="a2">a2 - the other array to be tested for equality.</param>
		/// <returns>true if the two arrays are equal.</returns>
		public static bool Equals(float[] a, float[] a2)
		{
			if (a == a2)
				return true;

			if (a == null || a2 == null)
				return false;

			int length = a.Length;
			if (a2.Length != length)
				return false;

			for (int i = 0; i < length; i++)
			{
				// Same floating-point rules as the double overload: NaN is unequal to itself, and
				// 0.0f equals -0.0f.
				if (a[i] != a2[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns true if the two specified arrays of ints are 
		/// equal to one another.  
		/// Two arrays are considered equal if both arrays 
		/// contain the same number of elements, and all corresponding pairs 
		/// of elements in the two arrays are equal.  In other words, 
		/// two arrays are equal if they contain the same elements in 
		/// the same order.
		/// </summary>
		/// <param name="a">a - one array to be tested for equality.</param>
		/// <param name="a2">a2 - the other array to be tested for equality.</param>
		/// <returns>true if the two arrays are equal.</returns>
		public static bool Equals(int[] a, int[] a2)
		{
			// Same rules as the bool overload, applied to ints. The first differing index ends the
			// comparison.
			if (a == a2)
				return true;

			if (a == null || a2 == null)
				return false;

			int length = a.Length;
			if (a2.Length != length)
				return false;

			for (int i = 0; i < length; i++)
			{
				if (a[i] != a2[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns true if the two specified arrays of longs are 
		/// equal to one another.  
		/// Two arrays are considered equal if both arrays 
		/// contain the same number of elements, and all corresponding pairs 
		/// of elements in the two arrays are equal.  In other words, 
		/// two arrays are equal if they contain the same elements in 
		/// the same order.
		/// </summary>
		/// <param name="a">a - one array to be tested for equality.</param>
		/// <param name="a2">a2 - the other array to be tested for equality.</param>
		/// <returns>true if the two arrays are equal.</returns>
		public static bool Equals(long[] a, long[] a2)
		{
			// Same rules as the bool overload, applied to longs.
			if (a == a2)
				return true;

			if (a == null || a2 == null)
				return false;

			int length = a.Length;
			if (a2.Length != length)
				return false;

			for (int i = 0; i < length; i++)
			{
				if (a[i] != a2[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns true if the two specified arrays of shorts are 
		/// equal to one another.  
		/// Two arrays are considered equal if both arrays 
		/// contain the same number of elements, and all corresponding pairs 
		/// of elements in the two arrays are equal.  In other words, 
		/// two arrays are equal if they contain the same elements in 
		/// the same order.
		/// </summary>
		/// <param name="a">a - one array to be tested for equality.</param>
		/// <param name="a2">a2 - the other array to be tested for equality.</param>
		/// <returns>true if the two arrays are equal.</returns>
		public static bool Equals(short[] a, short[] a2)
		{
			// Same rules as the bool overload, applied to shorts.
			if (a == a2)
				return true;

			if (a == null || a2 == null)
				return false;

			int length = a.Length;
			if (a2.Length != length)
				return false;

			for (int i = 0; i < length; i++)
			{
				if (a[i] != a2[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns true if the two specified arrays of Objects are 
		/// equal to one another.  The two arrays are considered equal if 
		/// both arrays contain the same number of elements, and all corresponding 
		/// pairs of elements in the two arrays are equal.  Two objects 
		/// e1 and e2 are considered equal if (e1==null ? e2==null : e1.equals(e2)).
		/// In other words, the two arrays are equal if they contain the same elements
		/// in the same order.  Also, two array references are considered equal 
		/// if both are null.
		/// </summary>
		/// <param name="a">a - one array to be tested for equality.</param>
		/// <param name="a2">a2 - the other array to be tested for equality.</param>
		/// <returns>true if the two arrays are equal.</returns>
		public static bool Equals(object[] a, object[] a2)
		{
			if (a == a2)
				return true;

			if (a == null || a2 == null)
				return false;

			int length = a.Length;
			if (a2.Length != length)
				return false;

			for (int i = 0; i < length; i++)
			{
				Object o1 = a[i];
				Object o2 = a2[i];
				// Null matches only null. Otherwise the left element's Equals decides, so nested
				// arrays compare by reference and an asymmetric Equals can give a different answer
				// when the arguments are swapped.
				if (!(o1 == null ? o2 == null : o1.Equals(o2)))
					return false;
			}

			return true;
		}

	}
}
