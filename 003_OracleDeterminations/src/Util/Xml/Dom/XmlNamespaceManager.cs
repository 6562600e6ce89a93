/*
 * Adapts the .NET System.Xml.XmlNamespaceManager, built over the given document's name table, to
 * the NamespaceContext interface. It supports prefix registration and prefix-to-URI lookup, while
 * lookups by URI throw UnsupportedOperationException.
 */
namespace Oracle.Determinations.Util.Xml.Dom{
   using Iterator = Oracle.Determinations.Masquerade.Util.Iterator;
   using NamespaceContext = Oracle.Determinations.Masqueradex.Xml.Namespace.NamespaceContext;
   using UnsupportedOperationException = Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException;
   
	public sealed class XmlNamespaceManager : NamespaceContext
	{
		readonly System.Xml.XmlNamespaceManager mgr;
		
		public XmlNamespaceManager(XmlDocument doc)
		{
			mgr = new System.Xml.XmlNamespaceManager(doc.GetDocument().NameTable);
		}
		
		/// <summary>
		/// Exposes the wrapped manager to code in this assembly that needs the native type.
		/// </summary>
		internal System.Xml.XmlNamespaceManager NativeNSMgr
		{
			get
			{
				return mgr;
			}
		}
		
		public string GetNamespaceURI(string key)
		{  
			// LookupNamespace returns null for a prefix that was never added.
			return mgr.LookupNamespace(key);
		}
		
		public string GetPrefix(string namespaceURI)
		{
			throw new UnsupportedOperationException();
		}
		
		public Iterator GetPrefixes(string namespaceURI)
		{
			throw new UnsupportedOperationException();            
		}
		
		public void AddNamespace(string key, string namespaceURI)
		{
			mgr.AddNamespace(key, namespaceURI);
		}
	}
}
