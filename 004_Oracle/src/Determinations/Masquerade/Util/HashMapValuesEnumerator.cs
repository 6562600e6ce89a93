/*
 * Adapts a dictionary enumerator so iteration yields only each entry's value; MoveNext and Reset
 * go straight to the wrapped enumerator.
 */
using System.Collections;

namespace Oracle.Determinations.Masquerade.Util {
	class HashMapValuesEnumerator : IEnumerator {
		private readonly IDictionaryEnumerator dictionaryEnumerator;
		public HashMapValuesEnumerator(IDictionaryEnumerator dictionaryEnumerator) {
			this.dictionaryEnumerator = dictionaryEnumerator;
		}
		

		public bool MoveNext() {
			return dictionaryEnumerator.MoveNext();
		}
		
		public void Reset() {
			dictionaryEnumerator.Reset();
		}

		public object Current {
			get {
				return dictionaryEnumerator.Value;
			}
		}
	}
}
