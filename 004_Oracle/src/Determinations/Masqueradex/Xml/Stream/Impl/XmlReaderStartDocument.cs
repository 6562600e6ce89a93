using System;
using Location = Oracle.Determinations.Masqueradex.Xml.Stream.Location;
using StartDocument = Oracle.Determinations.Masqueradex.Xml.Stream.Events.StartDocument;
using Writer = Oracle.Determinations.Masquerade.IO.Writer;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{

    /// <summary>
    /// This class defines a XML start document event.
    /// </summary>
    public class XmlReaderStartDocument : XmlReaderEvent, StartDocument
    {

        /// <summary>
        /// Constructors without an encoding argument store "UTF-8" here, so this value alone cannot
        /// tell a declared encoding from the default. EncodingSet can.
        /// </summary>
        readonly private System.String xmlEncoding;

        readonly private System.String xmlVersion;

        /// <summary>
        /// True exactly when the constructor received an encoding argument, including a null one.
        /// </summary>
        readonly private bool encodingSet;

        /// <summary>
        /// The parameterless and location-only constructors default this to true. Every other
        /// constructor without a standalone argument defaults it to false.
        /// </summary>
        readonly private bool standalone;

        /// <summary>
        /// True only for the constructors that take a standalone argument. Without that argument,
        /// IsStandalone returns the constructor default.
        /// </summary>
        readonly private bool standaloneSet;

        /// <summary>
        /// Constructor.
        /// </summary>
        public XmlReaderStartDocument() : base()
        {
            // All defaults apply and neither flag is set, so this reports version 1.0, UTF-8 and
            // standalone true.
            standalone = true;
            xmlVersion = "1.0";
            xmlEncoding = "UTF-8";
            encodingSet = false;
            standaloneSet = false;
        }

        /// <summary>
        /// Constructor.
        /// <p>
        /// Other parameters default:
        /// <ul>
        /// <li>xmlEncoding: UTF-8,</li>
        /// <li>standalone: true</li>
        /// <li>xmlVersion: 1.0</li>
        /// </ul> </summary>
        /// <param name="loc">  event location. </param>
        public XmlReaderStartDocument(Location loc) : base(loc)
        {
            // Same defaults as the parameterless constructor; only the location differs.
            standalone = true;
            xmlVersion = "1.0";
            xmlEncoding = "UTF-8";
            encodingSet = false;
            standaloneSet = false;
        }

        /// <summary>
        /// Constructor.
        /// <p>
        /// Other parameters default:
        /// <ul>
        /// <li>xmlEncoding: UTF-8,</li>
        /// <li>standalone: false</li>
        /// </ul> </summary>
        /// <param name="xmlVersion">   version of XML spec. </param>
        public XmlReaderStartDocument(System.String xmlVersion)
        {
            // Unlike the parameterless constructor, standalone defaults to false here.
            standalone = false;
            xmlEncoding = "UTF-8";
            // Stored as given with no null check; GetVersion returns whatever was passed.
            this.xmlVersion = xmlVersion;
            encodingSet = false;
            standaloneSet = false;

        }

        /// <summary>
        /// Constructor.
        /// <p>
        /// Other parameters default:
        /// <ul>
        /// <li>xmlVersion: 1.0</li>
        /// <li>standalone: false</li>
        /// </ul> </summary>
        /// <param name="loc">  event location. </param>
        /// <param name="xmlEncoding">  character encoding. </param>
        public XmlReaderStartDocument(Location loc, System.String xmlEncoding) : base(loc)
        {
            // An encoding was supplied, so the version falls back to "1.0" and encodingSet is
            // true.
            standalone = false;
            this.xmlEncoding = xmlEncoding;
            xmlVersion = "1.0";
            encodingSet = true;
            standaloneSet = false;

        }


        /// <summary>
        /// Constructor.
        /// <p>
        /// Other parameters default:
        /// <ul>
        /// <li>standalone: false</li>
        /// </ul> </summary>
        /// <param name="xmlVersion">   version of XML spec. </param>
        /// <param name="xmlEncoding">  character encoding. </param>
        public XmlReaderStartDocument(System.String xmlVersion, System.String xmlEncoding)
        {
            standalone = false;
            this.xmlEncoding = xmlEncoding;
            this.xmlVersion = xmlVersion;
            encodingSet = true;
            standaloneSet = false;
        }


        /// <summary>
        /// Constructor.
        /// <p>
        /// Other parameters default:
        /// <ul>
        /// <li>standalone: false</li>
        /// </ul> </summary>
        /// <param name="loc">  event location. </param>
        /// <param name="xmlVersion">   version of XML spec. </param>
        /// <param name="xmlEncoding">  character encoding. </param>
        public XmlReaderStartDocument(Location loc, System.String xmlVersion, System.String xmlEncoding) : base(loc)
        {
            standalone = false;
            this.xmlEncoding = xmlEncoding;
            this.xmlVersion = xmlVersion;
            encodingSet = true;
            standaloneSet = false;
        }

        /// <summary>
        /// Constructor. </summary>
        /// <param name="xmlVersion">   version of XML spec. </param>
        /// <param name="standalone">   standalone flag. </param>
        public XmlReaderStartDocument(System.String xmlVersion, bool standalone)
        {
            // Only the encoding is defaulted here. standaloneSet is true because the caller chose
            // the flag.
            xmlEncoding = "UTF-8";
            this.xmlVersion = xmlVersion;
            this.standalone = standalone;
            standaloneSet = true;
            encodingSet = false;
        }


        /// <summary>
        /// Constructor. </summary>
        /// <param name="loc">  event location. </param>
        /// <param name="xmlVersion">   version of XML spec. </param>
        /// <param name="standalone">   standalone flag. </param>
        public XmlReaderStartDocument(Location loc, System.String xmlVersion, bool standalone) : base(loc)
        {
            xmlEncoding = "UTF-8";
            this.xmlVersion = xmlVersion;
            this.standalone = standalone;
            standaloneSet = true;
            encodingSet = false;
        }

        /// <summary>
        /// Constructor. </summary>
        /// <param name="xmlVersion">   version of XML spec. </param>
        /// <param name="xmlEncoding">  character encoding. </param>
        /// <param name="standalone">   standalone flag. </param>
        public XmlReaderStartDocument(System.String xmlVersion, System.String xmlEncoding, bool standalone)
        {
            // Every value comes from the caller, so both flags are true.
            this.xmlVersion = xmlVersion;
            this.xmlEncoding = xmlEncoding;
            encodingSet = true;
            this.standalone = standalone;
            standaloneSet = true;
        }

        /// <summary>
        /// Constructor. </summary>
        /// <param name="loc">  event location. </param>
        /// <param name="xmlVersion">   version of XML spec. </param>
        /// <param name="xmlEncoding">  character encoding. </param>
        /// <param name="standalone">   standalone flag. </param>
        public XmlReaderStartDocument(Location loc, System.String xmlVersion, System.String xmlEncoding, bool standalone) : base(loc)
        {
            this.xmlVersion = xmlVersion;
            this.xmlEncoding = xmlEncoding;
            encodingSet = true;
            this.standalone = standalone;
            standaloneSet = true;
        }

        /// <summary>
        /// Gets event type. 
        /// </summary>
        /// <returns>  The event type.  </returns>
        /// <seealso cref= XMLStreamConstants#START_DOCUMENT </seealso>
        public override int GetEventType()
        {
            // Pairs with IsStartDocument returning true, so the two must change together.
            return XMLStreamConstants.START_DOCUMENT;
        }

        /// <summary>
        /// Checks if this is a <seealso cref="StartElement"/> event. 
        /// </summary>
        /// <returns> Always <code>false</code> </returns>
        public override bool IsStartElement()
        {
            // Of the Is* checks in this class, only IsStartDocument returns true.
            return false;
        }

        /// <summary>
        /// Checks if this is a <seealso cref="Attribute"/> event. 
        /// </summary>
        /// <returns> Always <code>false</code> </returns>
        public override bool IsAttribute()
        {
            return false;
        }

        /// <summary>
        /// Checks if this is a <seealso cref="Namespace"/> event. 
        /// </summary>
        /// <returns> Always <code>false</code> </returns>
        public override bool IsNamespace()
        {
            return false;
        }

        /// <summary>
        /// Checks if this is a <seealso cref="EndElement"/> event. 
        /// </summary>
        /// <returns> Always <code>false</code> </returns>
        public override bool IsEndElement()
        {
            return false;
        }

        /// <summary>
        /// Checks if this is a <seealso cref="EntityReference"/> event. 
        /// </summary>
        /// <returns> Always <code>false</code> </returns>
        public override bool IsEntityReference()
        {
            return false;
        }

        /// <summary>
        /// Checks if this is a <seealso cref="ProcessingInstruction"/> event. 
        /// </summary>
        /// <returns> Always <code>false</code> </returns>
        public override bool IsProcessingInstruction()
        {
            return false;
        }

        /// <summary>
        /// Checks if this is a <seealso cref="Characters"/> event. 
        /// </summary>
        /// <returns> Always <code>false</code> </returns>
        public override bool IsCharacters()
        {
            return false;
        }

        /// <summary>
        /// Checks if this is a <seealso cref="StartDocument"/> event. 
        /// </summary>
        /// <returns> Always <code>true</code> </returns>
        public override bool IsStartDocument()
        {
            return true;
        }

        /// <summary>
        /// Checks if this is an <seealso cref="EndDocument"/> event. 
        /// </summary>
        /// <returns> Always <code>false</code> </returns>
        public override bool IsEndDocument()
        {
            return false;
        }

        /// <summary>
        /// Returns the system ID
        /// of the XML data source
        /// for the current event. This is an
        /// absolute URI, and is unrelated to the
        /// XML namespace mechanism.
        /// 
        /// </summary>
        public string GetSystemId()
        {
            // No constructor takes a system ID, so this is always the empty string.
            return "";
        }

        /// <summary>
        /// Returns the encoding style of the XML data source.
        /// May be an empty string, if no encoding was specified,
        /// or if the data source is not using 8-bit characters."
        /// This is declared in the encoding="..." part of
        /// the XML declaration; it is not auto-detected. 
        /// </summary>
        public string GetCharacterEncodingScheme()
        {
            // Returns the stored value unchanged. Check EncodingSet to know whether the document
            // declared it.
            return xmlEncoding;
        }

        /// <summary>
        /// Returns true if an encoding was
        /// declared in the &lt;?xml declaration?&gt;
        /// for this document, false otherwise. 
        /// </summary>
        public bool EncodingSet()
        {

            return encodingSet;
        }

        /// <summary>
        /// Returns true if some declaration said this document
        /// does not require external information to be processed,
        /// and hence is "standalone" in the XML sense. 
        /// False if this was explicitly stated, or if no declaration
        /// was made. 
        /// </summary>
        public bool IsStandalone()
        {

            // Reflects a declaration only when StandaloneSet is true; otherwise it is the
            // constructor default.
            return standalone;
        }

        /// <summary>
        /// Checks if standalone was set in the document
        /// 
        /// </summary>
        public bool StandaloneSet()
        {
            return standaloneSet;
        }

        /// <summary>
        /// Returns the version of XML used in this document.
        /// This is declared in the "version" part of the document's
        /// XML declaration.
        /// </summary>
        public string GetVersion()
        {
            // "1.0" unless a version was passed in; a passed-in null is returned as is.
            return xmlVersion;
        }

        /// <summary>
        /// Always raises UnsupportedOperationException, as the other reader events do.
        /// </summary>
        public override void WriteAsEncodedUnicode(Oracle.Determinations.Masquerade.IO.Writer writer)
        {
            throw new Oracle.Determinations.Masquerade.Lang.UnsupportedOperationException();
        }
    }
}
