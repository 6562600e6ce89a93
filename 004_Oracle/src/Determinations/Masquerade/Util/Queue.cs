using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Extends Collection with removal by index and a parameterless Remove, both returning an
	/// object.
	/// </summary>
	public interface Queue : Collection, ICollection, IEnumerable
	{
		object Remove(int index);
		object Remove();
	}
}
