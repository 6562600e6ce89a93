/*
 * Adapts a Set of MapEntry items to IDictionaryEnumerator by walking the set's Iterator and
 * copying each entry's key and value into a DictionaryEntry. Reset gets a fresh iterator from the
 * same set.
 */
namespace Oracle.Determinations.Masquerade.Util {
using System;
using System.Collections;

internal sealed class AbstractMapEnumerator : IDictionaryEnumerator {
   private readonly Set entrySet;
   private Iterator iterator;
   private DictionaryEntry currentEntry;
   private bool isCurrent = false;

   public AbstractMapEnumerator(Set set) {
       entrySet = set;
       iterator = set.Iterator();
   }

   public Object Key {
       // Key, Value and Current give null before the first MoveNext and after MoveNext returns
       // false, while Entry keeps the last entry read.
       get { return isCurrent ? currentEntry.Key : null; }
   }

   public Object Value {
       get { return isCurrent ? currentEntry.Value : null; }
   }

   public DictionaryEntry Entry {
       get { return currentEntry; }
   }

   public bool MoveNext() {
       if (iterator.HasNext()) {
           MapEntry mapEntry = (MapEntry) (iterator.Next());
           currentEntry = new DictionaryEntry(mapEntry.GetKey(), mapEntry.GetValue());
           isCurrent = true;
           return true;
       } else {
           return isCurrent = false;
       }
   }

   public void Reset() {
       iterator = entrySet.Iterator();
       isCurrent = false;
   }

   public Object Current {
       get { return isCurrent ? currentEntry : null; }
   }
}

}
