namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Last-in-first-out stack of objects; Pop on an empty stack throws EmptyStackException.
	/// </summary>
	public class Stack : Vector
	{
		public object Push(object item)
		{
			Add(item);
			return item;
		}

		public object Pop()
		{
			if (IsEmpty())
				throw new EmptyStackException();
			return Remove(Size() - 1);
		}
	}
}
