using System;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;
using Oracle.Determinations.Masqueradex.Xml.Stream.Util;
using Oracle.Determinations.Masqueradex.Xml.Namespace;
using QName = Oracle.Determinations.Masqueradex.Xml.Namespace.QName;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    /// <summary>
    /// Turns a sequence of parse events into calls on a System.Xml.XmlWriter. Events must arrive in
    /// well-formed order (start document, elements, end document), or the writer throws.
    /// </summary>
    internal class XmlEventWriterImpl : XMLEventWriter, XMLEventConsumer
    {
        /// <summary>
        /// This context is only stored and handed back. None of the writing methods consult it.
        /// </summary>
        private NamespaceContext namespaceContext;

        private readonly System.Xml.XmlWriter writerDelegate;

        /**
         * Creates a {@link XmlEventWriterImpl}.
         *
         * @param stream the {@link OutputStream} to write to; must
         * not be {@code null}
         *
         * @exception NullPointerException if {@code stream} is {@code null}
         */
        public XmlEventWriterImpl(OutputStream stream)
        {
            // UTF-8 is used when no encoding is given. The stream is dereferenced here, so a null
            // stream fails at construction.
            writerDelegate = new System.Xml.XmlTextWriter(stream.Stream, System.Text.Encoding.UTF8);
        }

        /**
         * Creates a {@link XmlEventWriterImpl} using the supplied
         * {@code encoding}.
         *
         * @param stream the {@link OutputStream} to write to; must not
         * be {@code null}
         *
         * @param encoding the {@link Encoding} to use
         *
         * @exception NullPointerException if the {@code stream} is {@code null}
         */
        public XmlEventWriterImpl(OutputStream stream,
                                  System.Text.Encoding encoding)
        {
            writerDelegate = new System.Xml.XmlTextWriter(stream.Stream, encoding);
        }

        /**
         * Creates a {@link XmlEventWriterImpl} using the supplied
         * {@code writer}.
         *
         * @param writer the {@link Writer} to write to; must not be {@code null}
         */
        public XmlEventWriterImpl(Writer writer)
        {
            // The Writer is wrapped so that XmlTextWriter can write characters to it.
            writerDelegate = new System.Xml.XmlTextWriter(new TextWriterWrapper(writer));
        }

        #region XMLEventConsumer implementation

        /// <summary>Add a Event to the event consumer.</summary>
        /// <param name="Event">the Event to Add</param>
        public void Add(XMLEvent Event)
        {
            int eventType = Event.GetEventType();

            // Event types without a case below are ignored. Each case casts with "as", so an event
            // whose type code disagrees with its class reaches the helper as null.
            switch (eventType)
            {
                case XMLStreamConstants.START_DOCUMENT:
                    AddStartDocument(Event as StartDocument);
                    break;

                case XMLStreamConstants.START_ELEMENT:
                    AddStartElement(Event as StartElement);
                    break;

                case XMLStreamConstants.CHARACTERS:
                    AddCharacters(Event as Characters);
                    break;

                // This goes through WriteWhitespace, which accepts only white-space characters.
                // Ordinary text must arrive as CHARACTERS so that it is escaped.
                case XMLStreamConstants.SPACE:
                    AddWhitespace(Event as Characters);
                    break;

                case XMLStreamConstants.CDATA:
                    AddCData(Event as Characters);
                    break;

                case XMLStreamConstants.ATTRIBUTE:
                    AddAttribute(Event as RBAttr);
                    break;

                case XMLStreamConstants.NAMESPACE:
                    AddNamespace(Event as Oracle.Determinations.Masqueradex.Xml.Stream.Events.Namespace);
                    break;

                case XMLStreamConstants.PROCESSING_INSTRUCTION:
                    AddProcessingInstruction(Event as ProcessingInstruction);
                    break;

                case XMLStreamConstants.END_ELEMENT:
                    AddEndElement(Event as EndElement);
                    break;

                case XMLStreamConstants.END_DOCUMENT:
                    AddEndDocument(Event as EndDocument);
                    break;
            }
        }

        private void AddStartDocument(StartDocument startDocument)
        {
            // The event's standalone flag is carried into the XML declaration.
            writerDelegate.WriteStartDocument(startDocument.IsStandalone());
        }

        private void AddStartElement(StartElement startElement)
        {
            QName name = startElement.GetName();
            String localPart = name.GetLocalPart();
            String namespaceURI = name.GetNamespaceURI();
            String prefix = name.GetPrefix();
            // A null or empty namespace URI writes an unqualified element and drops any prefix.
            if (String.IsNullOrEmpty(namespaceURI))
            {
                writerDelegate.WriteStartElement(localPart);
            }
            else
            {
                writerDelegate.WriteStartElement(prefix, localPart, namespaceURI);
            }

            // Namespaces and attributes must be written before any content, because XmlWriter
            // accepts attributes only while the start tag is still open.
            Iterator namespaces = startElement.GetNamespaces();
            while (namespaces != null && namespaces.HasNext())
            {
                Oracle.Determinations.Masqueradex.Xml.Stream.Events.Namespace ns = (Oracle.Determinations.Masqueradex.Xml.Stream.Events.Namespace)namespaces.Next();
                AddNamespace(ns);
            }

            Iterator attributes = startElement.GetAttributes();
            while (attributes != null && attributes.HasNext())
            {
                RBAttr rbAttr = (RBAttr)attributes.Next();
                AddAttribute(rbAttr);
            }
        }

        private void AddCharacters(Characters characters)
        {
            writerDelegate.WriteString(characters.GetData());
        }

        private void AddWhitespace(Characters characters)
        {
            writerDelegate.WriteWhitespace(characters.GetData());
        }

        private void AddCData(Characters characters)
        {
            writerDelegate.WriteCData(characters.GetData());
        }

        private void AddAttribute(RBAttr rbAttr)
        {
            QName name = rbAttr.GetName();
            String attributeValue = rbAttr.GetValue();

            String localPart = name.GetLocalPart();
            String namespaceURI = name.GetNamespaceURI();
            String prefix = name.GetPrefix();

            // The rule is the same as for elements: without a namespace URI the prefix is dropped.
            if (String.IsNullOrEmpty(namespaceURI))
            {
                writerDelegate.WriteAttributeString(localPart, attributeValue);
            }
            else
            {
                writerDelegate.WriteAttributeString(prefix, localPart, namespaceURI, attributeValue);
            }
        }

        private void AddNamespace(Oracle.Determinations.Masqueradex.Xml.Stream.Events.Namespace ns)
        {
            String namespacePrefix = ns.GetPrefix();
            String namespaceURI = ns.GetNamespaceURI();
            // A default declaration or an empty prefix becomes a plain xmlns attribute; any other
            // prefix becomes xmlns:prefix. The namespace argument is null because XmlWriter binds
            // the reserved xmlns prefix itself.
            if (ns.IsDefaultNamespaceDeclaration() || String.IsNullOrEmpty(namespacePrefix))
            {
                writerDelegate.WriteAttributeString("xmlns", null, namespaceURI);
            }
            else
            {
                writerDelegate.WriteAttributeString("xmlns", namespacePrefix, null, namespaceURI);
            }
        }

        private void AddProcessingInstruction(ProcessingInstruction processingInstruction)
        {
            String target = processingInstruction.GetTarget();
            String data = processingInstruction.GetData();
            // Null or empty data is written as String.Empty, so the instruction carries only its
            // target.
            if (String.IsNullOrEmpty(data))
            {
                writerDelegate.WriteProcessingInstruction(target, String.Empty);
            }
            else
            {
                writerDelegate.WriteProcessingInstruction(target, data);
            }
        }

        private void AddEndElement(EndElement endElement)
        {
            // This closes whichever element is open. The event's name is not compared with it.
            writerDelegate.WriteEndElement();
        }

        private void AddEndDocument(EndDocument endDocument)
        {
            // WriteEndDocument also closes any elements still open.
            writerDelegate.WriteEndDocument();
        }

        /// <summary>Flushes the event writer.</summary>
        /// <remarks>Flushes the event writer.</remarks>
        public void Flush()
        {
            writerDelegate.Flush();
        }

        /// <summary>Closes this Writer.</summary>
        /// <remarks>
        /// Closes this Writer and frees any resources associated with it.
        /// </remarks>
        public void Close()
        {
            // Closing the XmlTextWriter also closes the stream or writer underneath it.
            writerDelegate.Close();
        }

        /// <summary>Add a set of events to this consumer.</summary>
        /// <remarks>
        /// Add a set of events to this consumer.  When this method
        /// returns, the reader has no more events.
        /// </remarks>
        /// <param name="reader">
        /// the Event producer to read from until it has no more events
        /// </param>
        public void Add(XMLEventReader reader)
        {
            // Drains the reader completely. Each event goes through the same dispatch as a single
            // Add call.
            while (reader.HasNext())
            {
                XMLEvent Event = reader.NextEvent();
                Add(Event);
            }
        }

        #endregion

        /**
         * Returns the prefix bound to the supplied {@code uri} {@link String} representing a namespace
         * in the underlying writer, or {@code null} if no such prefix is found.
         *
         * @param uri a namespace URI; may not be {@code null}
         *
         * @return the prefix bound to the supplied {@code uri}, or {@code null}
         */
        public String GetPrefix(String uri)
        {
            // Answered by the underlying XmlWriter, so only prefixes already written and still in
            // scope are found.
            return writerDelegate.LookupPrefix(uri);
        }

        /**
         * Does nothing.
         *
         * @param prefix the prefix
         *
         * @param uri the namespace URI
         */
        public void SetPrefix(String prefix, String uri)
        {
        }

        /**
         * Does nothing.
         *
         * @param uri the namespace URI
         */
        public void SetDefaultNamespace(String uri)
        {
        }

        /**
         * Sets the {@link NamespaceContext} used.
         *
         * @param context a {@link NamespaceContext}; may be {@code null}
         *
         * @see #getNamespaceContext()
         */
        public void SetNamespaceContext(NamespaceContext context)
        {
            this.namespaceContext = context;
        }

        /**
         * Returns the {@link NamespaceContext} in use.
         *
         * @return the {@link NamespaceContext} in use; may be {@code null}
         *
         * @see #setNamespaceContext(NamespaceContext)
         */
        public NamespaceContext GetNamespaceContext()
        {
            return this.namespaceContext;
        }
    }
}
