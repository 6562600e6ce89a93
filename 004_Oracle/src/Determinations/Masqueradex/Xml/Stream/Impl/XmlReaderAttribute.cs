using System;
using Location = Oracle.Determinations.Masqueradex.Xml.Stream.Location;
using QName = Oracle.Determinations.Masqueradex.Xml.Namespace.QName;
using RBAttr = Oracle.Determinations.Masqueradex.Xml.Stream.Events.RBAttr;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{

    /// <summary>
    /// This class defines a XML attribute event.
    /// </summary>
    public class XmlReaderAttribute : XmlReaderEvent, RBAttr
    {

        /// <summary>
        /// Neither name nor value is checked for null by the constructors.
        /// </summary>
        readonly private QName name;

        readonly private System.String value;

        /// <summary>
        /// Constructor. </summary>
        /// <param name="name">   attribute name. </param>
        /// <param name="value">  attribute value. </param>
        public XmlReaderAttribute(QName name, System.String value)
        {
            // No location is passed on, so the base event keeps its own default location.
            this.name = name;
            this.value = value;
        }

        /// <summary>
        /// Constructor. </summary>
        /// <param name="location">  event location. </param>
        /// <param name="name">   attribute name. </param>
        /// <param name="value">  attribute value. </param>
        public XmlReaderAttribute(Location location, QName name, System.String value) : base(location)
        {
            this.name = name;
            this.value = value;
        }

        /// <summary>
        /// Gets event type. 
        /// </summary>
        /// <returns>  The event type.  </returns>
        public override int GetEventType()
        {
            // Pairs with IsAttribute returning true; change both together.
            return XMLStreamConstants.ATTRIBUTE;
        }

        /// <returns> Always <code>false</code> </returns>
        public override bool IsStartElement()
        {
            return false;
        }

        /// <returns> Always <code>true</code> </returns>
        public override bool IsAttribute()
        {
            // The only Is* check in this class that returns true.
            return true;
        }

        /// <returns> Always <code>false</code> </returns>
        public override bool IsNamespace()
        {
            return false;
        }

        /// <returns> Always <code>false</code> </returns>
        public override bool IsEndElement()
        {
            return false;
        }

        /// <returns> Always <code>false</code> </returns>
        public override bool IsEntityReference()
        {
            return false;
        }

        /// <returns> Always <code>false</code> </returns>
        public override bool IsProcessingInstruction()
        {
            return false;
        }

        /// <returns> Always <code>false</code> </returns>
        public override bool IsCharacters()
        {
            return false;
        }

        /// <returns> Always <code>false</code> </returns>
        public override bool IsStartDocument()
        {
            return false;
        }

        /// <returns> Always <code>false</code> </returns>
        public override bool IsEndDocument()
        {
            return false;
        }

        /// <summary>
        /// Returns the name of the attribute.
        /// </summary>
        public QName GetName()
        {
            return name;
        }

        /// <summary>
        /// Returns the value of the attribute.
        /// </summary>
        public string GetValue()
        {
            return value;
        }

        /// <summary>
        /// Returns the type of the attribute.
        /// </summary>
        public string GetDTDType()
        {
            // No type is stored, so every attribute reports CDATA whatever its declared DTD type.
            return "CDATA";
        }

        /// <summary>
        /// Checks if the attribute was specified in the document.
        /// </summary>
        public bool IsSpecified()
        {
            // No constructor records whether a value was defaulted, so every attribute reports
            // itself as specified.
            return true;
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
