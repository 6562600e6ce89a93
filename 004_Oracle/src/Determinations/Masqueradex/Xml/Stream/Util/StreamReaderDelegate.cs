using Oracle.Determinations.Masqueradex.Xml.Namespace;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Util
{
	/// <summary>
	/// StreamReaderDelegate
	/// </summary>
	/// <since>30 Nov 2005</since> 
	public class StreamReaderDelegate : XMLStreamReader
	{
		/// <summary>
		/// This is the parent that every call forwards to. The parameterless constructor leaves it
		/// null, so SetParent must come before any other call, or the forwarding raises
		/// NullReferenceException.
		/// </summary>
		private XMLStreamReader reader;

		/// <summary>
        /// StreamReaderDelegate
		/// </summary>
		public StreamReaderDelegate()
		{
		}

		/// <summary>
        /// StreamReaderDelegate
		/// </summary>
		/// <param name="reader"></param>
		public StreamReaderDelegate(XMLStreamReader reader)
		{
			this.reader = reader;
		}

		/// <summary>
		/// SetParent
		/// </summary>
		/// <param name="reader"></param>
		public virtual void SetParent(XMLStreamReader reader)
		{
			// The parent can be replaced at any point, and every later call goes to the new
			// reader. Nothing is carried over from the old one.
			this.reader = reader;
		}

		/// <summary>
		/// GetParent
		/// </summary>
		/// <returns></returns>
		public virtual XMLStreamReader GetParent()
		{
			// Returns whatever was last set, which is null if no parent was ever given.
			return reader;
		}

		/// <summary>
		/// Next
		/// </summary>
		/// <returns></returns>
		public virtual int Next()
		{
			// Every method here is virtual and only forwards. A subclass changes behaviour by
			// overriding the calls it cares about, usually Next, and leaves the rest to read the
			// parent's current event.
			return reader.Next();
		}

		/// <summary>
		/// NextTag
		/// </summary>
		/// <returns></returns>
		public virtual int NextTag()
		{
			// Goes to the parent directly, not through this class's Next. An override of Next does
			// not affect NextTag unless NextTag is overridden as well.
			return reader.NextTag();
		}

		/// <summary>
		/// GetElementText
		/// </summary>
		/// <returns></returns>
		public virtual string GetElementText()
		{
			// Like NextTag, this advances the parent without going through an overridden Next.
			return reader.GetElementText();
		}

		/// <summary>
		/// Require
		/// </summary>
		/// <param name="type"></param>
		/// <param name="namespaceURI"></param>
		/// <param name="localName"></param>
		public virtual void Require(int type, string namespaceURI, string localName)
		{
			// Whatever check Require makes, or fails to make, is done by the parent against its
			// own current event.
			reader.Require(type, namespaceURI, localName);
		}

		/// <summary>
		/// HasNext
		/// </summary>
		/// <returns></returns>
		public virtual bool HasNext()
		{
			// Reports the parent's state. An override of Next that skips events should override
			// this too, so the two stay consistent.
			return reader.HasNext();
		}

		/// <summary>
		/// Close
		/// </summary>
		public virtual void Close()
		{
			// Closes the parent as well. There is no separate way to release this wrapper alone.
			reader.Close();
		}

		/// <summary>
		/// GetNamespaceURI
		/// </summary>
		/// <param name="prefix"></param>
		/// <returns></returns>
		public virtual string GetNamespaceURI(string prefix)
		{
			// There are three GetNamespaceURI overloads: by prefix, by index, and for the current
			// element. Each forwards to the matching parent overload.
			return reader.GetNamespaceURI(prefix);
		}

		/// <summary>
		/// GetNamespaceContext
		/// </summary>
		/// <returns></returns>
		public virtual NamespaceContext GetNamespaceContext()
		{
			return reader.GetNamespaceContext();
		}

		/// <summary>
		/// IsStartElement
		/// </summary>
		/// <returns></returns>
		public virtual bool IsStartElement()
		{
			return reader.IsStartElement();
		}

		/// <summary>
		/// IsEndElement
		/// </summary>
		/// <returns></returns>
		public virtual bool IsEndElement()
		{
			return reader.IsEndElement();
		}

		/// <summary>
		/// IsCharacters
		/// </summary>
		/// <returns></returns>
		public virtual bool IsCharacters()
		{
			return reader.IsCharacters();
		}

		/// <summary>
		/// IsWhiteSpace
		/// </summary>
		/// <returns></returns>
		public virtual bool IsWhiteSpace()
		{
			return reader.IsWhiteSpace();
		}

		/// <summary>
		/// GetAttributeValue
		/// </summary>
		/// <param name="namespaceUri"></param>
		/// <param name="localName"></param>
		/// <returns></returns>
		public virtual string GetAttributeValue(string namespaceUri, string localName)
		{
			return reader.GetAttributeValue(namespaceUri, localName);
		}

		/// <summary>
		/// GetAttributeCount
		/// </summary>
		/// <returns></returns>
		public virtual int GetAttributeCount()
		{
			return reader.GetAttributeCount();
		}

		/// <summary>
		/// GetAttributeName
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public virtual QName GetAttributeName(int index)
		{
			return reader.GetAttributeName(index);
		}

		/// <summary>
		/// GetAttributePrefix
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public virtual string GetAttributePrefix(int index)
		{
			return reader.GetAttributePrefix(index);
		}

		/// <summary>
		/// GetAttributeNamespace
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public virtual string GetAttributeNamespace(int index)
		{
			return reader.GetAttributeNamespace(index);
		}

		/// <summary>
		/// GetAttributeLocalName
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public virtual string GetAttributeLocalName(int index)
		{
			return reader.GetAttributeLocalName(index);
		}

		/// <summary>
		/// GetAttributeType
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public virtual string GetAttributeType(int index)
		{
			return reader.GetAttributeType(index);
		}

		/// <summary>
		/// GetAttributeValue
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public virtual string GetAttributeValue(int index)
		{
			return reader.GetAttributeValue(index);
		}

		/// <summary>
		/// IsAttributeSpecified
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public virtual bool IsAttributeSpecified(int index)
		{
			return reader.IsAttributeSpecified(index);
		}

		/// <summary>
		/// GetNamespaceCount
		/// </summary>
		/// <returns></returns>
		public virtual int GetNamespaceCount()
		{
			return reader.GetNamespaceCount();
		}

		/// <summary>
		/// GetNamespacePrefix
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public virtual string GetNamespacePrefix(int index)
		{
			return reader.GetNamespacePrefix(index);
		}

		/// <summary>
		/// GetNamespaceURI
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public virtual string GetNamespaceURI(int index)
		{
			return reader.GetNamespaceURI(index);
		}

		/// <summary>
		/// GetEventType
		/// </summary>
		/// <returns></returns>
		public virtual int GetEventType()
		{
			return reader.GetEventType();
		}

		/// <summary>
		/// GetText
		/// </summary>
		/// <returns></returns>
		public virtual string GetText()
		{
			return reader.GetText();
		}

		/// <summary>
		/// GetTextCharacters
		/// </summary>
		/// <param name="sourceStart"></param>
		/// <param name="target"></param>
		/// <param name="targetStart"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		public virtual int GetTextCharacters(int sourceStart, char[] target, int targetStart, int length)
		{
			// The arguments go through unchanged, and the parent writes into the caller's array.
			return reader.GetTextCharacters(sourceStart, target, targetStart, length);
		}

		/// <summary>
		/// GetTextCharacters
		/// </summary>
		/// <returns></returns>
		public virtual char[] GetTextCharacters()
		{
			return reader.GetTextCharacters();
		}

		/// <summary>
		/// GetTextStart
		/// </summary>
		/// <returns></returns>
		public virtual int GetTextStart()
		{
			return reader.GetTextStart();
		}

		/// <summary>
		/// GetTextLength
		/// </summary>
		/// <returns></returns>
		public virtual int GetTextLength()
		{
			return reader.GetTextLength();
		}

		/// <summary>
		/// GetEncoding
		/// </summary>
		/// <returns></returns>
		public virtual string GetEncoding()
		{
			return reader.GetEncoding();
		}

		/// <summary>
		/// HasText
		/// </summary>
		/// <returns></returns>
		public virtual bool HasText()
		{
			return reader.HasText();
		}

		/// <summary>
		/// GetLocation
		/// </summary>
		/// <returns></returns>
		public virtual Location GetLocation()
		{
			return reader.GetLocation();
		}

		/// <summary>
		/// GetName
		/// </summary>
		/// <returns></returns>
		public virtual QName GetName()
		{
			return reader.GetName();
		}

		/// <summary>
		/// GetLocalName
		/// </summary>
		/// <returns></returns>
		public virtual string GetLocalName()
		{
			return reader.GetLocalName();
		}

		/// <summary>
		/// HasName
		/// </summary>
		/// <returns></returns>
		public virtual bool HasName()
		{
			return reader.HasName();
		}

		/// <summary>
		/// GetNamespaceURI
		/// </summary>
		/// <returns></returns>
		public virtual string GetNamespaceURI()
		{
			return reader.GetNamespaceURI();
		}

		/// <summary>
		/// GetPrefix
		/// </summary>
		/// <returns></returns>
		public virtual string GetPrefix()
		{
			return reader.GetPrefix();
		}

		/// <summary>
		/// GetVersion
		/// </summary>
		/// <returns></returns>
		public virtual string GetVersion()
		{
			return reader.GetVersion();
		}

		/// <summary>
		/// IsStandalone
		/// </summary>
		/// <returns></returns>
		public virtual bool IsStandalone()
		{
			return reader.IsStandalone();
		}

		/// <summary>
		/// StandaloneSet
		/// </summary>
		/// <returns></returns>
		public virtual bool StandaloneSet()
		{
			return reader.StandaloneSet();
		}

		/// <summary>
		/// GetCharacterEncodingScheme
		/// </summary>
		/// <returns></returns>
		public virtual string GetCharacterEncodingScheme()
		{
			return reader.GetCharacterEncodingScheme();
		}

		/// <summary>
		/// GetPITarget
		/// </summary>
		/// <returns></returns>
		public virtual string GetPITarget()
		{
			return reader.GetPITarget();
		}

		/// <summary>
		/// GetPIData
		/// </summary>
		/// <returns></returns>
		public virtual string GetPIData()
		{
			return reader.GetPIData();
		}

		/// <summary>
		/// GetProperty
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public virtual object GetProperty(string name)
		{
			// The property name is passed through without any lookup here.
			return reader.GetProperty(name);
		}
	}
}
