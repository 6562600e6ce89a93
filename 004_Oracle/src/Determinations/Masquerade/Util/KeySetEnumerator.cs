namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary> 
	/// Enumerator that takes a dictionary as its backing store. 
	/// </summary>
	internal class KeySetEnumerator:System.Collections.IEnumerator
	{
		
		
		
		/// <summary>
		/// Standard constructor. Just passes the call on to the backing dictionaryEnumerator
		/// </summary>
		/// <param name="dictionaryEnum">The dictionary enumerator
		/// </param>
		public KeySetEnumerator(System.Collections.IDictionaryEnumerator dictionaryEnum)
		{
			// Wraps a dictionary enumerator so that callers see keys only. MoveNext and Reset are
			// forwarded unchanged.
			dictEnumerator = dictionaryEnum;
		}
		
		
		public bool MoveNext()
		{
			return dictEnumerator.MoveNext();
		}
		
		
		public void  Reset()
		{
			dictEnumerator.Reset();
		}
		
		
		public object Current
			// only return the key
		{
			get
			{
				return dictEnumerator.Key;
			}
			
		}
		
		private System.Collections.IDictionaryEnumerator dictEnumerator = null;
	}
}
