/*
 * Builds concrete event objects for each factory method, and most of them are stamped with the
 * factory's current Location. SetLocation stores either the shared LocationImpl.Empty or a new
 * LocationImpl built from the argument, and every later event that takes a location carries it
 * until SetLocation is called again. Prefix, namespace and local name arguments are turned into a
 * QName by GetQName. Attribute and namespace Iterators are drained into arrays before
 * construction, so each iterator is consumed by the call. A null Iterator yields a null array, not
 * an empty one.
 */
using System;

using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Namespace;
namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
	using Oracle.Determinations.Masqueradex.Xml.Stream.Events;

	public class XmlEventFactoryImpl : XMLEventFactory
	{
		/// <summary>
		/// Location handed to every event constructor that takes one; it starts as
		/// LocationImpl.Empty and changes only through SetLocation.
		/// </summary>
		private Location m_Location;

		public XmlEventFactoryImpl()
		{
			m_Location = LocationImpl.Empty;
		}

		public override void SetLocation(Location location)
		{
			// Null and the Empty sentinel both collapse to the sentinel itself, so no LocationImpl
			// is built for them. Any other Location is wrapped in a new LocationImpl, and the
			// comparison is by reference.
			if (location == null || location == LocationImpl.Empty)
				m_Location = LocationImpl.Empty;
			else
				m_Location = new LocationImpl(location);
		}

		public override RBAttr CreateAttribute(String prefix, String namespaceURI, String localName, String value)
		{
			// QName takes namespace URI, local name and then prefix. Here the prefix is passed as
			// given, including null, whereas the GetQName path replaces a null prefix with an
			// empty string.
			return new XmlReaderAttribute(m_Location, new QName(namespaceURI, localName, prefix), value);
		}

		public override RBAttr CreateAttribute(String localName, String value)
		{
			// Uses the single-argument QName, so the attribute has only a local name.
			return new XmlReaderAttribute(m_Location, new QName(localName), value);
		}

		public override RBAttr CreateAttribute(QName name, String value)
		{
			return new XmlReaderAttribute(m_Location, name, value);
		}

		public override Namespace CreateNamespace(String namespaceURI)
		{
			// Only the URI is given, so any prefix is left to the XmlReaderNamespace constructor.
			return new XmlReaderNamespace(m_Location, namespaceURI);
		}

		public override Namespace CreateNamespace(String prefix, String namespaceUri)
		{
			return new XmlReaderNamespace(m_Location, prefix, namespaceUri);
		}

		public override StartElement CreateStartElement(QName name, Iterator attributes, Iterator namespaces)
		{
			// Both Iterators are fully drained here, and passing null for either gives the element
			// a null array.
			RBAttr[] attributeArray = GetAttributeArray(attributes);
			Namespace[] namespaceArray = GetNamespaceArray(namespaces);
			return new XmlReaderStartElement(
				m_Location, name, attributeArray, namespaceArray);
		}

		public override StartElement CreateStartElement(String prefix, String namespaceUri, String localName)
		{
			QName name = GetQName(prefix, namespaceUri, localName);
			return new XmlReaderStartElement(m_Location, name);
		}

		public override StartElement CreateStartElement(String prefix, String namespaceUri, String localName,
			Iterator attributes, Iterator namespaces)
		{
			QName name = GetQName(prefix, namespaceUri, localName);
			RBAttr[] attributeArray = GetAttributeArray(attributes);
			Namespace[] namespaceArray = GetNamespaceArray(namespaces);
			// This constructor call takes no m_Location, so the element's location is whatever
			// this XmlReaderStartElement overload sets.
			return new XmlReaderStartElement(
				name, attributeArray, namespaceArray);
		}

		public override StartElement CreateStartElement(String prefix, String namespaceUri, String localName,
			Iterator attributes, Iterator namespaces, NamespaceContext context)
		{
			QName name = GetQName(prefix, namespaceUri, localName);
			RBAttr[] attributeArray = GetAttributeArray(attributes);
			Namespace[] namespaceArray = GetNamespaceArray(namespaces);
			// This call also omits m_Location, and the given NamespaceContext is handed to the
			// element as is.
			return new XmlReaderStartElement(
				name, attributeArray, namespaceArray, context);
		}

		public override EndElement CreateEndElement(QName name, Iterator namespaces)
		{
			// The namespace Iterator is drained here, and a null one leaves the element with a
			// null array.
			Namespace[] namespaceArray = GetNamespaceArray(namespaces);
			return new XmlReaderEndElement(
				m_Location, name, namespaceArray);
		}

		public override EndElement CreateEndElement(String prefix, String namespaceUri, String localName)
		{
			QName name = GetQName(prefix, namespaceUri, localName);
			return new XmlReaderEndElement(m_Location, name);
		}

		public override EndElement CreateEndElement(String prefix, String namespaceUri, String localName,
			Iterator namespaces)
		{
			QName name = GetQName(prefix, namespaceUri, localName);
			Namespace[] namespaceArray = GetNamespaceArray(namespaces);
			return new XmlReaderEndElement(
				m_Location, name, namespaceArray);
		}

		public override Characters CreateCharacters(String content)
		{
			return new XmlReaderCharacters(m_Location, content);
		}

		public override Characters CreateCData(String content)
		{
			// CDATA text gets its own XmlReaderCData type instead of a flag on
			// XmlReaderCharacters.
			return new XmlReaderCData(m_Location, content);
		}

		public override Characters CreateSpace(String content)
		{
			// This is the same constructor as CreateCharacters with one trailing true flag, and
			// CreateIgnorableSpace passes a second true.
			return new XmlReaderCharacters(m_Location, content, true);
		}

		public override Characters CreateIgnorableSpace(String content)
		{
			return new XmlReaderCharacters(m_Location, content, true, true);
		}

		public override StartDocument CreateStartDocument()
		{
			return new XmlReaderStartDocument(m_Location);
		}

		public override StartDocument CreateStartDocument(String encoding, String version,
			bool standalone)
		{
			// The constructor takes version before encoding, the reverse of this method's
			// parameter order, so keep the swap when editing.
			return new XmlReaderStartDocument(
				m_Location, version, encoding, standalone);
		}

		public override StartDocument CreateStartDocument(String encoding, String version)
		{
			// Same swap here: version comes before encoding in the constructor call.
			return new XmlReaderStartDocument(
				m_Location, version, encoding);
		}

		public override StartDocument CreateStartDocument(String encoding)
		{
			return new XmlReaderStartDocument(
				m_Location, encoding);
		}

		public override EndDocument CreateEndDocument()
		{
			return new XmlReaderEndDocument(m_Location);
		}

		public override EntityReference CreateEntityReference(String name,
			EntityDeclaration declaration)
		{
			return new XmlReaderEntityReference(m_Location, name, declaration);
		}

		public override Comment CreateComment(String text)
		{
			return new XmlReaderComment(m_Location, text);
		}

		public override ProcessingInstruction CreateProcessingInstruction(String target,
			String data)
		{
			return new XmlReaderProcessingInstruction(m_Location,
				target, data);
		}

		public override DTD CreateDTD(String dtd)
		{
			return new XmlReaderDTD(m_Location, dtd);
		}

		/// <summary>
		/// Replaces a null prefix with an empty string and passes namespace URI and local name
		/// through unchanged. For example, (null, "urn:a", "x") gives a QName with URI "urn:a",
		/// local name "x" and prefix "".
		/// </summary>
		private static QName GetQName(String prefix, String namespaceURI, String localName)
		{
			if (prefix == null)
				prefix = "";
			return new QName(namespaceURI, localName, prefix);
		}

		/// <summary>
		/// Returns null for a null Iterator. Otherwise it drains the iterator into a list and
		/// copies it into an RBAttr array sized from the counted elements, so three attributes give
		/// a length-3 array and an exhausted iterator a length-0 one. Each element is cast to
		/// RBAttr, so a non-null object of another type throws InvalidCastException.
		/// </summary>
		private static RBAttr[] GetAttributeArray(Iterator attributes)
		{
			if (attributes == null)
				return null;

			List list = new ArrayList(5);
			while (attributes.HasNext())
				list.Add((RBAttr)attributes.Next());
			
			// The array is sized from Size() before the copy, so the ToArray overload receives a
			// destination with room for every element.
			RBAttr[] array = new RBAttr[list.Size()];
			list.ToArray(array);
			return array;
		}

		/// <summary>
		/// Drains the iterator the same way as GetAttributeArray, but casts each element to
		/// Namespace.
		/// </summary>
		private static Namespace[] GetNamespaceArray(Iterator namespaces)
		{
			if (namespaces == null)
				return null;

			List list = new ArrayList(5);
			while (namespaces.HasNext())
				list.Add((Namespace)namespaces.Next());

			Namespace[] array = new Namespace[list.Size()];
			list.ToArray(array);
			return array;
		}
	}
}
