using System.Collections;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Java-style collection without duplicate elements; it adds no members to Collection.
	/// </summary>
	public interface Set : Collection, ICollection, IEnumerable
	{
	}
}
