using System;

using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

using Oracle.Determinations.Engine.Exceptions;
using Oracle.Determinations.Masqueradex.Xml;
using Oracle.Determinations.Masqueradex.Xml.Stream;

namespace Oracle.Determinations.Engine.Local.IO
{
	
	/// <summary>
	/// This class  imports session contents from a Session XML stream.
	/// </summary>
	public static class SessionImportUtils
	{
		///<summary>
		///Import session state from stream.
		///</summary>
		///<param name="session"> Session to be imported into</param>
		///<param name="reader"> Open XML stream containing session state XML</param>
		public static void ImportSession(Session session, XMLStreamReader reader)
		{
			// skip ahead past new lines

			int type = reader.GetEventType();
			// Skips everything before the first element; at end of document nothing is imported
			// and the session stays as it was.
			while (type!=XMLStreamConstants.START_ELEMENT && type!=XMLStreamConstants.END_DOCUMENT)
			{
				type = reader.Next();
			}

			// ditch if the xml is empty
			if (type == XMLStreamConstants.START_ELEMENT)
			{
				string ns = reader.GetNamespaceURI();
				// These namespace prefixes select the legacy importer; any other namespace, or
				// none at all, goes to the current format.
				if (ns != null && (ns.StartsWith("http://haley.com/") || ns.StartsWith("http://dalvetia.com/") || ns.StartsWith("http://oracle.com/determinations/engine/relational/")))
				{
					new LegacySessionImporter().ReadSessionData(reader, session);
				}
				else
				{
					new SessionImporter().ReadSessionData(reader, session);
				}
			}
		}
	}
}
