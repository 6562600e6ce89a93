using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Java-style ordering function; as an IComparer it can be passed straight to the sort and
	/// search methods of Collections and Arrays.
	/// </summary>
	public interface Comparator : IComparer
	{
	}
}
