using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;


namespace Org.Xml.Sax.Helpers
{
    /// <summary>
    /// Adapt a SAX2 XMLReader as a SAX1 Parser.
    /// </summary>
    /// <remarks>
    /// <para>This helper class will allow you to use a SAX2 XMLReader
    /// (http://www.saxproject.org/?selected=event)
    /// as if it were a SAX1 Parser
    /// (http://www.saxproject.org/?selected=event-1.0).
    /// It takes SAX2 events and reports them as SAX1 events.</para>
    /// <para>The adapter is always for the document handler: to use an
    /// entity resolver, DTD handler, or error handler with the original
    /// XMLReader, you should register the object directly with the
    /// XMLReader.</para>
    /// <para>Except for Locator.getEncoding(), all of the new SAX2 methods
    /// (introduced with SAX2beta2) are silently ignored, so that the
    /// adapted XMLReader is indistinguishable from a SAX1 parser when
    /// used throught the SAX1 interface.</para>
    /// <para>Although XMLReaderAdapter implements DocumentHandler so as to
    /// intercept SAX2 events, applications should not typically use
    /// the methods in DocumentHandler directly, as the handler
    /// is intended for the underlying XMLReader.</para>
    /// </remarks>
    /// <seealso cref="Parser"/>
    /// <seealso cref="XMLReader"/>
    /// <seealso cref="DocumentHandler"/>
    public class XMLReaderAdapter : Parser, ContentHandler
    {

        /// <summary>
        /// Constructs a new XMLReaderAdapter wrapping a XMLReader.
        /// </summary>
        /// <param name="xmlReader">The reader to wrap.</param>
        public XMLReaderAdapter(XMLReader xmlReader)
        {
            // A null reader is rejected here, so later calls can use xmlReader without checks.
            Setup(xmlReader);
        }


        /// <summary>
        /// Initializes the XMLReaderAdaptor wrapping the specified XMLReader.
        /// </summary>
        /// <param name="xmlReader">The XMLReader to use.</param>
        /// <remarks>
        /// <para>This method is (hypothetically) useful for subclasses that
        /// want to provide an XMLReader by another means - for example,
        /// an object pool.</para>
        /// </remarks>
        private void Setup(XMLReader xmlReader)
        {
            if (xmlReader == null)
            {
                throw new NullPointerException("XMLReader must not be null");
            }
            this.xmlReader = xmlReader;
            this.qAtts = new AttributesAdapter();
        }


        /**@{ Org.Xml.Sax.Parser methods */

        /// <inheritdoc/>
        public virtual void SetLocale(Locale locale)
        {
            // SAX2 has no locale setting, so this always throws, whatever the locale.
            throw new SAXNotSupportedException("setLocale not supported");
        }


        /// <inheritdoc/>
        public virtual void SetEntityResolver(EntityResolver resolver)
        {
            // Entity resolver, DTD handler and error handler go straight to the wrapped reader;
            // only the document handler is kept by the adapter.
            xmlReader.SetEntityResolver(resolver);
        }


        /// <inheritdoc/>
        public virtual void SetDTDHandler(DTDHandler handler)
        {
            xmlReader.SetDTDHandler(handler);
        }


        /// <inheritdoc/>
        public virtual void SetDocumentHandler(DocumentHandler handler)
        {
            // Stored only. It takes effect because this adapter registers itself as the reader's
            // content handler on each parse.
            documentHandler = handler;
        }


        /// <inheritdoc/>
        public virtual void SetErrorHandler(ErrorHandler handler)
        {
            xmlReader.SetErrorHandler(handler);
        }


        /// <inheritdoc/>
        public virtual void Parse(String systemId)
        {
            Parse(new InputSource(systemId));
        }


        /// <summary>
        /// Parse the document.
        /// </summary>
        /// <remarks>
        /// <para>This method will reset the XMLReader's feature flags before
        /// delegating the actual parsing to it - see SetupXMLReader for
        /// details of the default settings.</para>
        /// </remarks>
        public virtual void Parse(InputSource input)
        {
            // Feature flags are reset before every parse, so changes made on the reader between
            // parses do not last.
            SetupXMLReader();
            xmlReader.Parse(input);
        }


        /// <summary>
        /// Resets the base feature flags of the XMLReader.
        /// </summary>
        /// <remarks>
        /// <para>This method sets the flags to the following states,
        /// in order to ensure that a SAX1-compatible mode is set:</para>
        /// <list type="bullet">
        /// <item>namespaces: false</item>
        /// <item>namespace-prefixes: true</item>
        /// </list>
        /// </remarks>
        private void SetupXMLReader()
        {
            // namespace-prefixes must be true so that qualified names and xmlns attributes reach
            // the SAX1 handler. A failure here is not caught and ends the parse.
            xmlReader.SetFeature("http://xml.org/sax/features/namespace-prefixes", true);
            // Turning namespaces off may be refused by some readers; that SAXException is
            // swallowed and parsing goes on with namespaces on.
            try
            {
                xmlReader.SetFeature("http://xml.org/sax/features/namespaces", false);
            }
            catch (SAXException)
            {
            }

            // Registered last, after the features are set, so the reader reports SAX2 events to
            // this adapter.
            xmlReader.SetContentHandler(this);
        }

        /**@} */


        ///////////////////////////////////////////////////////////////////
        /// <summary>
        /// Internal reference to the wrapped XMLReader.
        /// </summary>
        internal XMLReader xmlReader;

        /// <summary>
        /// The SAX1 document handler that receives the events.
        /// </summary>
        internal DocumentHandler documentHandler;

        /// <summary>
        /// Reusable adapter for the attributes of each element.
        /// </summary>
        internal AttributesAdapter qAtts;


        /**@{ Org.Xml.Sax.DocumentHandler methods */

        /// <inheritdoc/>
        public virtual void SetDocumentLocator(Locator locator)
        {
            // Every forwarding method drops the event when no document handler is set.
            if (documentHandler != null)
            {
                documentHandler.SetDocumentLocator(locator);
            }
        }


        /// <inheritdoc/>
        public virtual void StartDocument()
        {
            if (documentHandler != null)
            {
                documentHandler.StartDocument();
            }
        }


        /// <inheritdoc/>
        public virtual void EndDocument()
        {
            if (documentHandler != null)
            {
                documentHandler.EndDocument();
            }
        }


        /// <inheritdoc/>
        public virtual void StartPrefixMapping(String prefix, String uri)
        {
            // No SAX1 equivalent.
        }


        /// <inheritdoc/>
        public virtual void EndPrefixMapping(String prefix)
        {
            // No SAX1 equivalent.
        }


        /// <inheritdoc/>
        public virtual void StartElement(String uri, String localName,
             String qName, Attributes atts)
        {
            if (documentHandler != null)
            {
                // A single adapter is reused for every element, so the attribute list a handler
                // receives is valid only during its StartElement call.
                qAtts.SetAttributes(atts);
                // SAX1 has only qualified names; the namespace URI and local name are dropped.
                documentHandler.StartElement(qName, qAtts);
            }
        }


        /// <inheritdoc/>
        public virtual void EndElement(String uri, String localName,
             String qName)
        {
            if (documentHandler != null)
            {
                documentHandler.EndElement(qName);
            }
        }


        /// <inheritdoc/>
        public virtual void Characters(char[] ch, int start, int length)
        {

            if (documentHandler != null)
            {
                documentHandler.Characters(ch, start, length);
            }
        }


        /// <inheritdoc/>
        public virtual void IgnorableWhitespace(char[] ch, int start, int length)
        {

            if (documentHandler != null)
            {
                documentHandler.IgnorableWhitespace(ch, start, length);
            }
        }


        /// <inheritdoc/>
        public virtual void ProcessingInstruction(String target, String data)
        {
            if (documentHandler != null)
            {
                documentHandler.ProcessingInstruction(target, data);
            }
        }


        /// <inheritdoc/>
        public virtual void SkippedEntity(String name)
        {
            // No SAX1 equivalent.
        }

        /**@} */


        ///////////////////////////////////////////////////////////////////
        // Convenience methods.
        ///////////////////////////////////////////////////////////////////


        /// <summary>
        /// Wraps an SAX2 Attributes object as a SAX1 AttributeList.
        /// </summary>
        /// <remarks>
        /// <para>This wrapper class is used only for the attributes
        /// that are passed through the DocumentHander interface.</para>
        /// </remarks>
        internal sealed class AttributesAdapter : AttributeList
        {
            /// <summary>
            /// Construct a new adapter object.
            /// </summary>
            internal AttributesAdapter()
            {
            }


            /// <summary>
            /// Set the SAX2 attributes that will be wrapped.
            /// </summary>
            /// <param name="attributes">
            /// The SAX2 attributes to wrap.
            /// </param>
            internal void SetAttributes(Attributes attributes)
            {
                // Keeps a reference, not a copy, to the current element's SAX2 attributes.
                this.attributes = attributes;
            }


            /**@{ AttributeList methods */

            /// <inheritdoc/>
            public int GetLength()
            {
                return attributes.GetLength();
            }


            /// <inheritdoc/>
            public String GetName(int i)
            {
                // The SAX1 attribute name is the qualified name, prefix included.
                return attributes.GetQName(i);
            }


            /// <inheritdoc/>
            public String GetType(int i)
            {
                return attributes.GetType(i);
            }


            /// <inheritdoc/>
            public String GetValue(int i)
            {
                return attributes.GetValue(i);
            }


            /// <inheritdoc/>
            public String GetType(String qName)
            {
                return attributes.GetType(qName);
            }


            /// <inheritdoc/>
            public String GetValue(String qName)
            {
                return attributes.GetValue(qName);
            }

            /**@} */


            /// <summary>
            /// The underlying SAX2 attribute set.
            /// </summary>
            private Attributes attributes;
        }
    }

}
