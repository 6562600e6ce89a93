using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Walks a Collection through its Iterator, so foreach works on any Java-style collection.
	/// Reset starts a fresh iterator.
	/// </summary>
	internal class CollectionEnumerator : IEnumerator
	{
		private readonly Collection collection;
		private Iterator iterator;
		private object current;

		public CollectionEnumerator(Collection collection)
		{
			this.collection = collection;
			this.iterator = collection.Iterator();
		}

		public bool MoveNext()
		{
			if (!iterator.HasNext())
				return false;
			current = iterator.Next();
			return true;
		}

		public object Current
		{
			get { return current; }
		}

		public void Reset()
		{
			iterator = collection.Iterator();
			current = null;
		}
	}
}
