namespace Oracle.Determinations.Masquerade.IO
{
	/// <summary>
	/// Marker for classes whose instances may be serialised; it declares no members.
	/// </summary>
	public interface Serializable
	{
	}
}
