namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Growable array list with the legacy element-named methods.
	/// </summary>
	public class Vector : ArrayList
	{
		public void AddElement(object o)
		{
			Add(o);
		}

		public object ElementAt(int index)
		{
			return Get(index);
		}

		public void RemoveElementAt(int index)
		{
			Remove(index);
		}

		public void RemoveAllElements()
		{
			Clear();
		}
	}
}
