/*
 * Read-only stream event for an entity reference, carrying the entity's name and its declaration
 * as given at construction. It reports the ENTITY_REFERENCE event type and answers true only to
 * IsEntityReference.
 */
using System.Xml;

using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;


namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    public class XmlReaderEntityReference : XmlReaderEvent, EntityReference
    {
        private readonly string name;

        private readonly EntityDeclaration entityDeclaration;


        /// <summary>
        /// No location is passed on, so the base event is built with its parameterless constructor.
        /// </summary>
        public XmlReaderEntityReference(string name, EntityDeclaration entityDeclaration)
        {
            this.name = name;
            this.entityDeclaration = entityDeclaration;
        }

        /// <summary>
        /// Builds the same event, with a source position handed to the base XmlReaderEvent.
        /// </summary>
        public XmlReaderEntityReference(Location location, string name, EntityDeclaration entityDeclaration)
            : base(location)
        {
            this.name = name;
            this.entityDeclaration = entityDeclaration;
        }

        public override int GetEventType()
        {
            return XMLStreamConstants.ENTITY_REFERENCE;
        }

        /// <summary>
        /// Every kind test except IsEntityReference returns a constant false, so callers can branch
        /// on these instead of on the numeric event type.
        /// </summary>
        public override bool IsStartElement()
        {
            return false;
        }

        public override bool IsAttribute()
        {
            return false;
        }

        public override bool IsNamespace()
        {
            return false;
        }

        public override bool IsEndElement()
        {
            return false;
        }

        public override bool IsEntityReference()
        {
            return true;
        }

        public override bool IsProcessingInstruction()
        {
            return false;
        }

        public override bool IsCharacters()
        {
            return false;
        }

        public override bool IsStartDocument()
        {
            return false;
        }

        public override bool IsEndDocument()
        {
            return false;
        }

        /// <summary>
        /// Returns the declaration exactly as supplied, with no lookup; it is null if the
        /// constructor was given null.
        /// </summary>
        public EntityDeclaration GetDeclaration()
        {
            return entityDeclaration;
        }

        public string GetName()
        {
            return name;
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
