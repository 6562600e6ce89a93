/*
 * Declares a processing instruction event with its target and its data.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream.Events
{
	public interface ProcessingInstruction : XMLEvent
	{
		string GetTarget();
		string GetData();
	}
}
