using System;
using System.Collections.Generic;
using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// Various collections utility functions. This class is very similar to the Java Collections class.
    /// </summary>
    public static class Collections
    {
        #region Constant objects
        /// <summary>
        /// Empty read-only list.
        /// </summary>
        public static readonly List EMPTY_LIST = new EmptyList();

        /// <summary>
        /// Empty read-only set.
        /// </summary>
        public static readonly Set EMPTY_SET = new EmptySet();

        /// <summary>
        /// Empty read-only map.
        /// </summary>
        public static readonly Map EMPTY_MAP = new EmptyMap();

        /// <summary>
        /// Shared by the empty collections, so they need no iterator of their own.
        /// </summary>
        internal static readonly Iterator EMPTY_ITERATOR = new EmptyIterator();

        /// <summary>
        /// Shared empty dictionary enumerator for the empty map.
        /// </summary>
        internal static readonly IDictionaryEnumerator EMPTY_ENUMERATOR = new EmptyIEnumerator();
        #endregion

        /// <summary>
        /// Returns empty list, implemented as a singleton
        /// </summary>
        /// <returns>Empty list</returns>
        public static List EmptyList()
        {
            // The same instance is returned on every call, so callers may compare it by reference.
            return EMPTY_LIST;
        }

        /// <summary>
        /// Returns empty map, implemented as a singleton
        /// </summary>
        /// <returns>Empty map</returns>
        public static Map EmptyMap()
        {
            return EMPTY_MAP;
        }

        /// <summary>
        /// Returns empty set, implemented as singleton
        /// </summary>
        /// <returns>Empty set</returns>
        public static Set EmptySet()
        {
            return EMPTY_SET;
        }

        /// <summary>
        /// Sorts the specified list in the ascending order. 
        /// This method expects the list elements to implement IComparable interface. 
        /// It accesses the underlying list directly for performance reasons and 
        /// it expects the underlying list to be of type List. 
        /// If the underlying list is of different type, it will revert 
        /// to plain copy/set/sort/copy algorithm.
        /// </summary>
        /// <param name="list">List to sort.</param>
        public static void Sort(List list)
        {
            //Sort the underlying list directly, if possible.
            if (list is ArrayList)
            {
                ArrayList arrayList = (ArrayList)list;
                // Sorts the backing storage in place using the elements' IComparable, so no copy
                // is made and no per-element Set calls are needed.
                arrayList.UnderlyingList.Sort();
            }
            else if (list is Vector)
            {
                Vector vector = (Vector)list;
                vector.UnderlyingList.Sort();
            }
            else if (list is LinkedList)
            {
                LinkedList linkedList = (LinkedList)list;
                linkedList.UnderlyingList.Sort();
            }
            else
            {
                //Copy and sort the underlying list for other types of lists.
                if (list.Size() > 1)
                {
                    object[] array = list.ToArray();
                    // Array.Sort is not stable, so equal elements may come back in a different
                    // order.
                    System.Array.Sort(array);
                    for (int i = 0; i < array.Length; i++)
                    {
                        // Writes back by index, so the list must support Set over its whole range.
                        list.Set(i, array[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Sorts the specified list according to the order induced by the specified Comparator.
        /// It accesses the underlying list directly for performance reasons and 
        /// it expects the underlying list to be of type List. 
        /// If the underlying list is of different type, it will revert 
        /// to plain copy/set/sort/copy algorithm.
        /// </summary>
        /// <param name="list">List to sort.</param>
        /// <param name="c">The comparator to determine the order of the list. A null value indicates that the elements' IComparable interface should be used.</param>
        public static void Sort(List list, IComparer c)
        {
            //Sort the underlying list directly, if possible.
            if (list is ArrayList)
            {
                ArrayList arrayList = (ArrayList)list;
                // If c is null, the elements' IComparable is used.
                arrayList.UnderlyingList.Sort(c);
            }
            else if (list is Vector)
            {
                Vector vector = (Vector)list;
                vector.UnderlyingList.Sort(c);
            }
            else if (list is LinkedList)
            {
                LinkedList linkedList = (LinkedList)list;
                linkedList.UnderlyingList.Sort(c);
            }
            else
            {
                //Copy and sort the underlying list for other types of lists.
                if (list.Size() > 1)
                {
                    object[] array = list.ToArray();
                    // If c is null, the elements' IComparable is used, as with the backing-list
                    // path.
                    System.Array.Sort(array, c);
                    for (int i = 0; i < array.Length; i++)
                    {
                        list.Set(i, array[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Searches the specified list for the specified object using the binary search algorithm. 
        /// The list must be sorted into ascending order according to the IComparable interface prior to making this call. 
        /// If it is not sorted, the results are undefined. 
        /// If the specified list, when traversed in its iterator, contains elements not comparable to each other 
        /// (for example, strings and integers), an exception is thrown. If the specified object is not contained in the
        /// list, the output is a negative number. It accesses the underlying list directly for performance reasons and 
        /// it expects the underlying list to be of type List. 
        /// If the underlying list is of different type, it will revert 
        /// to iterator based search.
        /// </summary>
        /// <param name="source">Target list to search in.</param>
        /// <param name="obj">Object to search for in the target list.</param>
        /// <returns>
        /// The position of the object in the list. If list does not contain the 
        /// object, returns negative number: -insertion/search position -1
        /// </returns>
        public static int BinarySearch(List source, object obj)
        {
            if (source is ArrayList)
            {
                ArrayList arrayList = (ArrayList)source;
                // The null comparer selects the elements' IComparable. A miss returns the bitwise
                // complement of the insertion point, the same value as -(insertion point) - 1.
                return arrayList.UnderlyingList.BinarySearch(0, arrayList.UnderlyingList.Count, obj, null);
            }
            else if (source is Vector)
            {
                Vector vector = (Vector)source;
                return vector.UnderlyingList.BinarySearch(0, vector.UnderlyingList.Count, obj, null);
            }
            else if (source is LinkedList)
            {
                LinkedList linkedList = (LinkedList)source;
                return linkedList.UnderlyingList.BinarySearch(0, linkedList.UnderlyingList.Count, obj, null);
            }
            else
            {
                // The fallback is a linear scan in iteration order, not a bisection. It still
                // stops at the first larger element, so the list must already be sorted.
                Iterator i = source.Iterator();
                int counter = 0;
                // A null target is matched by reference only, and CompareTo is never called on it.
                if (obj == null)
                {
                    while (i.HasNext())
                    {
                        object o = i.Next();
                        if (o == null)
                            return counter;
                        counter++;
                    }

                    // When null is absent this returns -1 whatever the list length, rather than an
                    // insertion point.
                    return -1;
                }
                else
                {
                    while (i.HasNext())
                    {
                        object o = i.Next();
                        // Each element is cast to IComparable. A null or non-comparable element
                        // before the match makes the cast or call throw.
                        int cmp = ((IComparable)o).CompareTo(obj);
                        if (cmp == 0)
                            return counter;
                        if (cmp > 0)
                            break;
                        counter++;
                    }
                }

                // Negative result is -(insertion point) - 1. Example: in [1, 3, 5], searching for
                // 4 stops at 5 with counter 2 and returns -3; searching for 9 returns -4.
                return -counter - 1;
            }
        }

        /// <summary>
        /// Searches the specified list for the specified object using the binary search algorithm. 
        /// The list must be sorted into ascending order according to the specified comparator 
        /// prior to making this call. If it is not sorted, the results are undefined. 
        /// If the specified list, when traversed in its iterator, contains elements not comparable to each other 
        /// (for example, strings and integers), an exception is thrown. 
        /// If the specified object is not contained in the list, the output is a negative number. 
        /// It accesses the underlying list directly for performance reasons and 
        /// it expects the underlying list to be of type List. 
        /// If the underlying list is of different type, it will revert 
        /// to iterator based search.
        /// </summary>
        /// <param name="source">Target list to search in.</param>
        /// <param name="obj">Object to search for in the target list.</param>
        /// <param name="comparator">The comparator that was used to sort the list. A null value indicates that IComparable interface should be used.</param>
        /// <returns>
        /// The position of the object in the list. If list does not contain the 
        /// object, returns negative number: -insertion/search position -1
        /// </returns>
        public static int BinarySearch(List source, object obj, IComparer comparator)
        {
            // Unwraps a read-only list so its backing list can take the direct path below.
            if (source is ImmutableList)
            {
                ImmutableList immutableList = (ImmutableList)source;
                source = immutableList._MutableList;
            }

            if (source is ArrayList)
            {
                ArrayList arrayList = (ArrayList)source;
                return arrayList.UnderlyingList.BinarySearch(0, arrayList.UnderlyingList.Count, obj, comparator);
            }
            else if (source is Vector)
            {
                Vector vector = (Vector)source;
                return vector.UnderlyingList.BinarySearch(0, vector.UnderlyingList.Count, obj, comparator);
            }
            else if (source is LinkedList)
            {
                LinkedList linkedList = (LinkedList)source;
                return linkedList.UnderlyingList.BinarySearch(0, linkedList.UnderlyingList.Count, obj, comparator);
            }
            else
            {
                if (comparator != null)
                {
                    Iterator i = source.Iterator();
                    int counter = 0;
                    while (i.HasNext())
                    {
                        object o = i.Next();
                        // The element is passed first, so the comparator must order (element,
                        // target) the same way it was sorted.
                        int cmp = comparator.Compare(o, obj);
                        if (cmp == 0)
                            return counter;
                        if (cmp > 0)
                            break;
                        counter++;
                    }

                    // Same encoding as above: with 2 smaller elements before the first larger one,
                    // the result is -3.
                    return -counter - 1;
                }
                else
                {
                    Iterator i = source.Iterator();
                    int counter = 0;
                    if (obj == null)
                    {
                        while (i.HasNext())
                        {
                            object o = i.Next();
                            if (o == null)
                                return counter;
                            counter++;
                        }

                        // As in the overload without a comparator, an absent null gives -1 rather
                        // than an insertion point.
                        return -1;
                    }
                    else
                    {
                        while (i.HasNext())
                        {
                            object o = i.Next();
                            int cmp = ((IComparable)o).CompareTo(obj);
                            if (cmp == 0)
                                return counter;
                            if (cmp > 0)
                                break;
                            counter++;
                        }
                    }

                    // The result is -(count of smaller elements) - 1, so it is never 0 or positive
                    // for a miss.
                    return -counter - 1;
                }
            }
        }

        /// <summary>
        /// Access to a collection containing only one element.
        /// </summary>
        /// <param name="obj">Element to include in the set.</param>
        /// <returns>Singleton set</returns>
        public static Set Singleton(object obj)
        {
            // A new set is made on every call; the wrappers below hold a reference to their
            // argument and do not copy it.
            return new SingletonSet(obj);
        }
        
        /// <summary>
        /// Create a map with the specified element as key and value.
        /// </summary>
        /// <param name="key">Map key.</param>
        /// <param name="value">Map value.</param>
        /// <returns>Singleton map</returns>
        public static Map SingletonMap(object key, object value)
        {
            return new SingletonMap(key, value);
        }

        /// <summary>
        /// Access to a list containing only one element.
        /// </summary>
        /// <param name="obj">Element to include in the list.</param>
        /// <returns>Singleton list</returns>
        public static List SingletonList(object obj)
        {
            return new SingletonList(obj);
        }

        /// <summary>
        /// Create read-only collection.
        /// </summary>
        /// <param name="collection">Wrap this collection to make it read-only.</param>
        /// <returns>Read-only collection</returns>
        public static Collection UnmodifiableCollection(Collection collection)
        {
            return new ImmutableCollection(collection);
        }

        /// <summary>
        /// Create read-only list.
        /// </summary>
        /// <param name="list">Wrap this list to make it read-only.</param>
        /// <returns>Read-only list</returns>
        public static List UnmodifiableList(List list)
        {
            // Changes made to the list passed in remain visible through the wrapper.
            return new ImmutableList(list);
        }

        /// <summary>
        /// Create read-only set.
        /// </summary>
        /// <param name="set">Wrap this set to make it read-only.</param>
        /// <returns>Read-only set</returns>
        public static Set UnmodifiableSet(Set set)
        {
            return new ImmutableSet(set);
        }

        /// <summary>
        /// Create read-only map.
        /// </summary>
        /// <param name="map">Wrap this map to make it read-only.</param>
        /// <returns>Read-only map</returns>
        public static Map UnmodifiableMap(Map map)
        {
            return new ImmutableMap(map);
        }
    }
}
