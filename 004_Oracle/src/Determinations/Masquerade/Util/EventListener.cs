namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Marker for event listener interfaces; it declares no members.
	/// </summary>
	public interface EventListener
	{
	}
}
