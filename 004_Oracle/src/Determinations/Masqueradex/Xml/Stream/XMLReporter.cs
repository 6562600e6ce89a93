/*
 * Declares a callback that receives a message, an error type, a related object and a Location.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
	public interface XMLReporter
	{
		void Report(string message, string errorType, object relatedInformation, Location location);
	}
}
