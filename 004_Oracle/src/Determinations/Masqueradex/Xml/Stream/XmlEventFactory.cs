using System;
using Oracle.Determinations.Masqueradex.Xml.Namespace;
using Oracle.Determinations.Masqueradex.Xml.Stream;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;
using Oracle.Determinations.Masqueradex.Xml.Stream.Impl;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
    /// <summary>
    /// XMLEventFactory is an abstract class for the creation of XML events. 
    /// </summary>
    /// @version 1.0 
    public abstract class XMLEventFactory
    {
        /// <summary>
        /// Instances come from subclasses or from this assembly. Callers obtain one through
        /// NewInstance.
        /// </summary>
        protected internal XMLEventFactory()
        {
        }

        /// <summary>
        /// Set the location that all events are reported to be from.
        /// This is used for all events created from this factory until
        /// the next setLocation is called.  If this method is never
        /// called, a Location is provided that returns -1 for all values.
        /// If location is set to null, then this factory will revert to returning
        /// the "unknown" location is provided that returns -1 for all values.
        /// It is an implementation choice to retain the location beyond
        /// the objects returned from this factory.  Future changes to Location
        /// may be reflected if the object is retained.
        /// </summary>
        /// <param name="location"> the location. </param>
        /// <exception cref="XMLStreamException">  Throws XMLStreamException </exception>
        public abstract void SetLocation(Location location);

        /// <summary>
        /// Create a new attribute
        /// </summary>
        /// <param name="prefix"> the namespace prefix of the attributes name </param>
        /// <param name="namespaceURI"> the namespace uri of the attributes name </param>
        /// <param name="localName"> the attributes local name </param>
        /// <param name="value"> the attribute value </param>
        /// <returns> a new attribute </returns>
        /// <exception cref="XMLStreamException">  Throws XMLStreamException </exception>
        public abstract RBAttr CreateAttribute(String prefix, String namespaceURI, String localName, String value);

        /// <summary>
        /// Create a new Attribute
        /// </summary>
        /// <param name="localName"> the attributes local name </param>
        /// <param name="value"> the attribute value </param>
        /// <returns> a new attribute </returns>
        /// <exception cref="XMLStreamException">  Throws XMLStreamException </exception>
        public abstract RBAttr CreateAttribute(String localName, String value);

        /// <summary>
        /// Create a new Attribute
        /// </summary>
        /// <param name="name"> the QName of the attribute </param>
        /// <param name="value"> the attribute value </param>
        /// <returns> a new attribute </returns>
        /// <exception cref="XMLStreamException">  Throws XMLStreamException </exception>
        public abstract RBAttr CreateAttribute(QName name, String value);

        /// <summary>
        /// Create a new default Namespace event
        /// </summary>
        /// <param name="namespaceURI"> the uri to bind as the default namespace. </param>
        /// <returns> a new namespace instance </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract Events.Namespace CreateNamespace(String namespaceURI);

        /// <summary>
        /// Create a new Namespace.  If the Prefix is unset (equal to XMLConstants.DEFAULT_NS_PREFIX)
        /// then the namespace will be declared as the default namespace.
        /// </summary>
        /// <param name="prefix"> the prefix to bind this namespace to </param>
        /// <param name="namespaceUri"> the uri to bind to the prefix </param>
        /// <returns> a new Namespace instance </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract Events.Namespace CreateNamespace(String prefix, String namespaceUri);

        /// <summary>
        /// Create a new StartElement event with no additional namespaces
        /// </summary>
        /// <param name="name"> the QName of the new element </param>
        /// <param name="attributes"> an iterator of the attributes </param>
        /// <param name="namespaces"> an iterator of the namespaces </param>
        /// <returns> a StartElement </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract StartElement CreateStartElement(QName name, Iterator attributes, Iterator namespaces);

        /// <summary>
        /// Create a new StartElement event with no attributes or additional namespaces
        /// </summary>
        /// <param name="prefix"> the prefix of the StartElement </param>
        /// <param name="namespaceUri"> the namespace uri of the StartElement </param>
        /// <param name="localName"> the localName of the StartElement </param>
        /// <returns> a StartElement </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract StartElement CreateStartElement(String prefix, String namespaceUri, String localName);

        /// <summary>
        /// Create a new StartElement event with no additional namespaces
        /// </summary>
        /// <param name="prefix"> the prefix of the StartElement </param>
        /// <param name="namespaceUri"> the namespace uri of the StartElement </param>
        /// <param name="localName"> the localName of the StartElement </param>
        /// <param name="attributes"> an iterator of the attributes </param>
        /// <param name="namespaces"> an iterator of the namespaces </param>
        /// <returns> a StartElement </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract StartElement CreateStartElement(String prefix, String namespaceUri, String localName, Iterator attributes, Iterator namespaces);

        /// <summary>
        /// Create a new StartElement event
        /// </summary>
        /// <param name="prefix"> the prefix of the StartElement </param>
        /// <param name="namespaceUri"> the namespace uri of the StartElement </param>
        /// <param name="localName"> the localName of the StartElement </param>
        /// <param name="attributes"> an iterator of the attributes </param>
        /// <param name="namespaces"> an iterator of the namespaces </param>
        /// <param name="context"> a pointer to the namespacecontext for the scope of this startelement. </param>
        /// <returns> a StartElement </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract StartElement CreateStartElement(String prefix, String namespaceUri, String localName, Iterator attributes, Iterator namespaces, NamespaceContext context);

        /// <summary>
        /// Create a new EndElement event
        /// </summary>
        /// <param name="name"> the QName of the new element </param>
        /// <param name="namespaces"> an iterator of the namespaces that have gone out of scope
        ///                   (or were declared on this element) </param>
        /// <returns> an EndElement </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract EndElement CreateEndElement(QName name, Iterator namespaces);

        /// <summary>
        /// Create a new EndElement event
        /// </summary>
        /// <param name="prefix"> the prefix of the StartElement </param>
        /// <param name="namespaceUri"> the namespace uri of the StartElement </param>
        /// <param name="localName"> the localName of the StartElement </param>
        /// <returns> an EndElement </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract EndElement CreateEndElement(String prefix, String namespaceUri, String localName);

        /// <summary>
        /// Create a new EndElement event
        /// </summary>
        /// <param name="prefix"> the prefix of the StartElement </param>
        /// <param name="namespaceUri"> the namespace uri of the StartElement </param>
        /// <param name="localName"> the localName of the StartElement </param>
        /// <param name="namespaces"> an iterator of the namespaces that have gone out of scope
        ///                   (or were declared on this element) </param>
        /// <returns> an EndElement </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract EndElement CreateEndElement(String prefix, String namespaceUri, String localName, Iterator namespaces);

        /// <summary>
        /// Create a new Characters event
        /// </summary>
        /// <param name="content"> the content of the character data </param>
        /// <returns> a Characters event </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract Characters CreateCharacters(String content);

        /// <summary>
        /// Create a new Characters event
        /// </summary>
        /// <param name="content"> the content of the character data </param>
        /// <returns> a Characters event </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract Characters CreateCData(String content);

        /// <summary>
        /// Create a new Characters event
        /// </summary>
        /// <param name="content"> the content of the character data </param>
        /// <returns> a Characters event </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract Characters CreateSpace(String content);

        /// <summary>
        /// Create a new Characters event
        /// </summary>
        /// <param name="content"> the content of the character data </param>
        /// <returns> a Characters event </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract Characters CreateIgnorableSpace(String content);

        /// <summary>
        /// Create a new StartDocument event, with the default version and
        /// and encoding information from the underlying Reader.
        /// 
        /// If this event is retreived off of the XMLEvent interface
        /// the encoding will be set to the default encoding since
        /// an encoding can not be determined.
        /// </summary>
        /// <returns> a StartDocument event </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract StartDocument CreateStartDocument();

        /// <summary>
        /// Create a new StartDocument event specifying encoding, version
        /// and standalone.
        /// </summary>
        /// <param name="encoding"> the encoding {@link javax.xml.stream.XMLStreamConstants#DEFAULT_ENCODING}
        /// if not specified </param>
        /// <param name="version"> the xml version, "1.0" if not specified </param>
        /// <param name="standalone"> the "standalone" status </param>
        /// <returns> a StartDocument event </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract StartDocument CreateStartDocument(String encoding, String version, bool standalone);

        /// <summary>
        /// Create a new StartDocument event specifying encoding, version
        /// and standalone.
        /// </summary>
        /// <param name="encoding"> the encoding {@link javax.xml.stream.XMLStreamConstants#DEFAULT_ENCODING}
        /// if not specified </param>
        /// <param name="version"> the xml version, "1.0" if not specified </param>
        /// <returns> a StartDocument event </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract StartDocument CreateStartDocument(String encoding, String version);

        /// <summary>
        /// Create a new StartDocument event specifying encoding, version
        /// and standalone.
        /// </summary>
        /// <param name="encoding"> the encoding {@link javax.xml.stream.XMLStreamConstants#DEFAULT_ENCODING}
        /// if not specified </param>
        /// <returns> a StartDocument event </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract StartDocument CreateStartDocument(String encoding);

        /// <summary>
        /// Create a new EndDocument event
        /// </summary>
        /// <returns> an EndDocument event </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract EndDocument CreateEndDocument();

        /// <summary>
        /// Create a new EntityReference event
        /// </summary>
        /// <param name="name"> the name of the reference </param>
        /// <param name="declaration"> the declaration this entity reference represents.  This
        /// value is allowed to be null, in which case the
        /// EntityDeclaration for this reference may be
        /// unresolvable. </param>
        /// <returns> an EntityReference event </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract EntityReference CreateEntityReference(String name, EntityDeclaration declaration);

        /// <summary>
        /// Create a new Comment event
        /// </summary>
        /// <param name="text"> the text of the comment </param>
        /// <returns> a Comment event </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract Comment CreateComment(String text);

        /// <summary>
        /// Create a new ProcessingInstruction event
        /// </summary>
        /// <param name="target"> the target </param>
        /// <param name="data"> the data </param>
        /// <returns> a ProcessingInstruction event </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract ProcessingInstruction CreateProcessingInstruction(String target, String data);

        /// <summary>
        /// Create a new DTD event.
        /// Although possible, creation of DTD events is not recommended and should
        /// not be attempted unless absolutely needed.  The content of the DTD event
        /// is handled differently by different implementations of XMLEventFactory
        /// which could lead to an undesirable result if the user is not expecting
        /// it.  The recommended way to create a new DTD is from parsing - parse the
        /// document once to retrieve a DTD event and then create a new XMLEventReader
        /// using that DTD event.  If the event that is passed in to this method is
        /// not a DTD, this method throws a XMLStreamException with a {@link Throwable#getCause()}
        /// method that will return a ClassCastException.
        /// </summary>
        /// <param name="dtd"> the dtd in string form </param>
        /// <returns> the DTD event </returns>
        /// <exception cref="XMLStreamException"> Throws XMLStreamException </exception>
        public abstract DTD CreateDTD(String dtd);

        /// <summary>
        /// This method allocates a new instance of an XMLEventFactory.
        /// </summary>
        /// <returns> an XML event factory. </returns>
        public static XMLEventFactory NewInstance()
        {
            // Each call returns a new XmlEventFactoryImpl with no shared instance, so SetLocation
            // on one factory does not affect another. The concrete type is fixed here rather than
            // looked up.
            return new XmlEventFactoryImpl();
        }
    }
}
