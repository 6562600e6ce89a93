/*
 * Declares an event writer that takes single events through the inherited Add and whole
 * XMLEventReader streams through its own Add overload. It also handles flushing, closing, prefix
 * bindings, the default namespace and the NamespaceContext.
 */
using Oracle.Determinations.Masqueradex.Xml.Namespace;
using Oracle.Determinations.Masqueradex.Xml.Stream.Util;

namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
	public interface XMLEventWriter : XMLEventConsumer
	{
		void Flush();
		void Close();
		void Add(XMLEventReader reader);
		string GetPrefix(string uri);
		void SetPrefix(string prefix, string uri);
		void SetDefaultNamespace(string uri);
		void SetNamespaceContext(NamespaceContext context);
		NamespaceContext GetNamespaceContext();
	}
}
