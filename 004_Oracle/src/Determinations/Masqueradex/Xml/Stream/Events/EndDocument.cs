namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	/// <summary>
	/// End of document event; it carries nothing beyond XMLEvent.
	/// </summary>
	public interface EndDocument : XMLEvent
	{
	}
}
