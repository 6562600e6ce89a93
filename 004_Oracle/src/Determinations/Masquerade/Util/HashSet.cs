/*
 * Implements a Java-style set on a non-generic Hashtable that stores each element as both key and
 * value. Hashtable cannot hold a null key, so membership of null is tracked separately in the
 * nullKey flag, and every method that adds, removes, counts or tests membership combines that flag
 * with the table. Enumeration is delegated to HashSetEnumerator and HashSetIterator, which are
 * handed the set itself. AbstractDictionary exposes the backing table through UnderlyingMap so
 * other internal code can read or replace it. A NullReferenceException raised while walking an
 * argument collection is rethrown as the Masquerade NullPointerException.
 */
using System;
using System.Collections;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util {
    public abstract class AbstractDictionary : System.Collections.IEnumerable {

        /// <summary>
        /// Setting this replaces the backing table but leaves nullKey unchanged.
        /// </summary>
        internal abstract System.Collections.Hashtable UnderlyingMap { get; set; }

        public abstract IEnumerator GetEnumerator();
    }

    public class HashSet : AbstractDictionary, Set, ICollection, ICloneable {
        private System.Collections.Hashtable hashSet;
        /// <summary>
        /// True while null is a member of the set.
        /// </summary>
        private bool nullKey;
        public HashSet() {
            this.hashSet = new System.Collections.Hashtable();
        }
        public HashSet(int capacity) {
            this.hashSet = new System.Collections.Hashtable(capacity);
        }

        public HashSet(ICollection collection) {
            hashSet = new System.Collections.Hashtable();
            foreach (Object element in collection) {
                // A null element only sets the flag, and duplicates are skipped because
                // Hashtable.Add throws on a key it already holds.
                if (element == null) {
                    nullKey = true;
                    continue;
                }
                if (!this.hashSet.ContainsKey(element)) {
                    this.hashSet.Add(element, element);
                }
            }
        }
        /// <summary>
        /// Returns true only when the set changed: adding null twice returns true the first time
        /// and false the second.
        /// </summary>
        public bool Add(Object o) {
            bool rc;
            if (o == null) {
                rc = !nullKey;
                nullKey = true;
                return rc;
            }
            // The ContainsKey check is needed because Hashtable.Add throws on a duplicate key.
            rc = !this.hashSet.ContainsKey(o);
            if (rc) {
                this.hashSet.Add(o, o);
            }
            return rc;
        }

        public bool AddAll(ICollection collection) {
            bool changed = false;
            try {
                foreach (Object o in collection) {
                    if (o == null) {
                        if (!nullKey) {
                            nullKey = true;
                            changed = true;
                        }
                        continue;
                    }
                    if (!this.hashSet.ContainsKey(o)) {
                        this.hashSet.Add(o, o);
                        changed = true;
                    }
                }
            } catch (System.NullReferenceException ex) {
                // A null collection argument is reported as the Masquerade NullPointerException.
                throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(ex.Message, ex);
            }
            return changed;
        }

        public bool Contains(Object o) {
            if (o == null) {
                return nullKey;
            }
            return hashSet.ContainsKey(o);
        }

        public bool ContainsAll(ICollection collection) {
            bool rc = true;
            try {
                foreach (Object o in collection) {
                    if (!this.Contains(o)) {
                        rc = false;
                        break;
                    }
                }
            } catch (System.NullReferenceException ex) {
                throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(ex.Message, ex);
            }
            return rc;
        }

        public void Clear() {
            hashSet.Clear();
            nullKey = false;
        }
        public bool IsEmpty() {
            // A set that holds only null is not empty.
            return !nullKey && this.hashSet.Count == 0;
        }

        public Iterator Iterator() {
            return new HashSetIterator(this);
        }

        /// <summary>
        /// Returns whether the element was present; removing a missing element returns false and
        /// leaves the set unchanged.
        /// </summary>
        public bool Remove(Object o) {
            bool rc;
            if (o == null) {
                rc = nullKey;
                nullKey = false;
                return rc;
            }
            rc = this.hashSet.ContainsKey(o);
            this.hashSet.Remove(o);
            return rc;
        }

        public bool RemoveAll(ICollection collection) {
            bool changed;
            try {
                changed = false;
                foreach (Object o in collection) {
                    if (Remove(o)) {
                        changed = true;
                    }
                }
            } catch (System.NullReferenceException ex) {
                throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(ex.Message, ex);
            }
            return changed;
        }

        public int Size() {
            if (nullKey) {
                // The null member counts as one element: {"a", "b"} plus null gives 3.
                return this.hashSet.Count + 1;
            }
            return this.hashSet.Count;
        }

        public Object[] ToArray() {
            // The array length comes from Size(), so it includes the null member.
            int size = Size();
            Object[] ar = new Object[size];
            int index = 0;
            foreach (Object o in this) {
                ar[index] = o;
                index++;
            }

            return ar;
        }

        public Object[] ToArray(Object[] a) {
            int size = Size();
            // The caller's array is reused when it is large enough, otherwise a new one of exactly
            // Size() is made; slots after the last element written keep their old contents.
            Object[] f = (a.Length >= size) ? a : new Object[size];
            int i = 0;
            foreach (Object o in this) {
                f[i] = o;
                i++;
            }
            return f;
        }

        void ICollection.CopyTo(Array array, int index) {
            try {
                // Example: an array of length 5 with index 3 and Count 3 is rejected, because only
                // 2 slots remain.
                if (index < 0 || array.Length - index < Count)
                    throw new System.ArgumentOutOfRangeException(System.String.Format("Index {0} out of range for array copy", index));

                System.Collections.IEnumerator enumerator = this.GetEnumerator();
                int counter = index;
                while (enumerator.MoveNext()) {
                    Object o = enumerator.Current;
                    array.SetValue(o, counter++);
                }
            }
            catch (System.NullReferenceException ex) {
                throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(ex.Message, ex);
            } catch (System.ArgumentException ex) {
                // The ArgumentOutOfRangeException thrown above derives from ArgumentException, so
                // it leaves as IndexOutOfBoundsException.
                throw new Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gives the same result as Size(), for callers using ICollection.
        /// </summary>
        public int Count {
            get {
                if (nullKey) {
                    return this.hashSet.Count + 1;
                }
                return this.hashSet.Count;
            }
        }

        object ICollection.SyncRoot {
            get { return this.hashSet.SyncRoot; }
        }

        bool ICollection.IsSynchronized {
            get { return this.hashSet.IsSynchronized; }
        }

        internal override System.Collections.Hashtable UnderlyingMap {
            get {
                return this.hashSet;
            }
            set { this.hashSet = value; }
        }

        override public IEnumerator GetEnumerator() {
            return new HashSetEnumerator(this);
        }

        public Object Clone() {
            // MemberwiseClone copies nullKey, and cloning the table lets adds and removes on the
            // copy leave the original alone; the elements themselves are shared.
            HashSet s = (HashSet)this.MemberwiseClone();
            s.hashSet = (System.Collections.Hashtable)this.hashSet.Clone();
            return s;
        }

        public override System.String ToString() {
            StringBuffer sb = new StringBuffer();
            Iterator it = Iterator();
            sb.Append('[');
            while (it.HasNext()) {
                sb.Append(it.Next());
                if (it.HasNext()) {
                    sb.Append(", ");
                }
            }
            sb.Append(']');
            return sb.ToString();
        }

        /// <summary>
        /// Sums element hash codes, so the result does not depend on order, and null adds nothing.
        /// </summary>
        public override int GetHashCode() {
            int h = 0;
            Iterator i = Iterator();
            while (i.HasNext()) {
                Object obj = i.Next();
                if (obj != null) {
                    h += obj.GetHashCode();
                }
            }
            return h;
        }

        /// <summary>
        /// Two sets are equal when the other is a Set of the same size and every one of its
        /// elements is contained here.
        /// </summary>
        public override bool Equals(Object obj) {
            if (obj == this) {
                return true;
            }

            if (!(obj is Set)) {
                return false;
            }

            Set s = obj as Set;
            if (s.Size() != Size()) {
                return false;
            }

            return ContainsAll(s);
        }
    }
}
