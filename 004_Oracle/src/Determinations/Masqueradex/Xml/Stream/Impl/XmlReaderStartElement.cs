/*
 * Immutable start-element event for the XML stream reader. It carries the element's QName and,
 * optionally, its attributes, namespace declarations and the NamespaceContext in force. Each
 * constructor fills a leading run of those parts, with or without a Location for the base event,
 * and any part not given stays null. The getters turn a null array into an empty iterator and a
 * missing context into null answers, so callers need no null checks. Among the type predicates,
 * only IsStartElement answers true.
 */
using System;

using Oracle.Determinations.Masquerade.IO;

using Oracle.Determinations.Masqueradex.Xml.Namespace;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    /// <summary>
    /// XmlReaderStartElement
    /// </summary>
    /// <since>30 Nov 2005</since> 
    public class XmlReaderStartElement : XmlReaderEvent, StartElement
	{
		private readonly QName elementName;
        /// <summary>
        /// The arrays are stored as passed in, not copied, so later changes to the caller's array
        /// show through GetAttributeByName.
        /// </summary>
        private readonly RBAttr[] attributes;
        private readonly Events.Namespace[] namespaces;
		/// <summary>
		/// This is null unless one of the two longest constructors supplied it, in which case
		/// GetNamespaceURI returns null for every prefix.
		/// </summary>
		private readonly NamespaceContext context;

		/// <param name="elementName"></param>
		public XmlReaderStartElement(QName elementName)
		{
			this.elementName = elementName;
		}

		/// <param name="loc"></param>
		/// <param name="elementName"></param>
		public XmlReaderStartElement(Location loc, QName elementName) :
			base(loc)
		{
			this.elementName = elementName;
		}

		/// <param name="elementName"></param>
        /// <param name="attributes"></param>
		public XmlReaderStartElement(QName elementName, RBAttr[] attributes)
		{
			this.elementName = elementName;
			this.attributes = attributes;
		}

		/// <param name="loc"></param>
		/// <param name="elementName"></param>
        /// <param name="attributes"></param>
        public XmlReaderStartElement(Location loc, QName elementName, RBAttr[] attributes) :
			base(loc)
		{
			this.elementName = elementName;
			this.attributes = attributes;
		}

		/// <param name="elementName"></param>
        /// <param name="attributes"></param>
        /// <param name="namespaces"></param>
        public XmlReaderStartElement(QName elementName, RBAttr[] attributes,
			   Events.Namespace[] namespaces)
		{
			this.elementName = elementName;
            this.attributes = attributes;
			this.namespaces = namespaces;
		}

        /// <param name="loc"></param>
        /// <param name="elementName"></param>
        /// <param name="attributes"></param>
        /// <param name="namespaces"></param>
        public XmlReaderStartElement(Location loc, QName elementName, RBAttr[] attributes,
               Events.Namespace[] namespaces) :
			base(loc)
		{
			this.elementName = elementName;
            this.attributes = attributes;
			this.namespaces = namespaces;
		}

		/// <param name="elementName"></param>
        /// <param name="attributes"></param>
        /// <param name="namespaces"></param>
        /// <param name="context"></param>
        public XmlReaderStartElement(QName elementName, RBAttr[] attributes,
			   Events.Namespace[] namespaces, NamespaceContext context)
		{
			this.elementName = elementName;
            this.attributes = attributes;
			this.namespaces = namespaces;
			this.context = context;
		}

        /// <param name="loc"></param>
		/// <param name="elementName"></param>
        /// <param name="attributes"></param>
        /// <param name="namespaces"></param>
        /// <param name="context"></param>
        public XmlReaderStartElement(Location loc, QName elementName, RBAttr[] attributes,
			   Events.Namespace[] namespaces, NamespaceContext context) :
			base(loc)
		{
			this.elementName = elementName;
            this.attributes = attributes;
			this.namespaces = namespaces;
			this.context = context;
		}

		/// <returns>the start element event type</returns>
		public override int GetEventType()
		{
			// The event type is START_ELEMENT, consistent with IsStartElement answering true.
			return XMLStreamConstants.START_ELEMENT;
		}

		/// <returns></returns>
		public override bool IsStartElement()
		{
			return true;
		}

		/// <returns></returns>
		public override bool IsAttribute()
		{
			return false;
		}

		/// <returns></returns>
		public override bool IsNamespace()
		{
			return false;
		}

		/// <returns></returns>
		public override bool IsEndElement()
		{
			return false;
		}

		/// <returns></returns>
		public override bool IsEntityReference()
		{
			return false;
		}

		/// <returns></returns>
		public override bool IsProcessingInstruction()
		{
			return false;
		}

		/// <returns></returns>
		public override bool IsCharacters()
		{
			return false;
		}

		/// <returns></returns>
		public override bool IsStartDocument()
		{
			return false;
		}

		/// <returns></returns>
		public override bool IsEndDocument()
		{
			return false;
		}

		/// <param name="writer"></param>
		public override void WriteAsEncodedUnicode(Writer writer)
		{
			// Writing this event to a Writer always throws UnsupportedOperationException.
			throw new Masquerade.Lang.UnsupportedOperationException();
		}

		/// <returns></returns>
		public QName GetName()
		{
			return elementName;
		}

		/// <returns></returns>
		public Masquerade.Util.Iterator GetAttributes()
		{
			if(attributes == null)
			{
				// An element without attributes yields an empty iterator rather than null.
				return Masquerade.Util.Collections.EMPTY_LIST.Iterator();
			}
			return Masquerade.Util.Arrays.AsList(attributes).Iterator();
		}

		/// <returns></returns>
		public Masquerade.Util.Iterator GetNamespaces()
		{
			if (namespaces == null)
			{
				// Namespace declarations follow the same empty-iterator rule as attributes.
				return Masquerade.Util.Collections.EMPTY_LIST.Iterator();
			}
			return Masquerade.Util.Arrays.AsList(namespaces).Iterator();
		}

		/// <returns></returns>
		public RBAttr GetAttributeByName(QName name)
		{
			// Missing attributes and a null name both return null, the same answer as a name that
			// is not found.
			if (attributes == null)
			{
                return null;
			}

            if (name == null)
            {
                return null;
            }

            // This is a linear search in array order. The first attribute whose name equals the
            // requested QName wins, so with duplicate names the later ones are never returned.
            for (int i = 0; i < attributes.Length; i++)
            {
                if (name.Equals(attributes[i].GetName()))
                {
                    return attributes[i];
                }
            }

		    return null;
		}

		/// <returns></returns>
		public NamespaceContext GetNamespaceContext()
		{
			// The context may be null when the event was built without one.
			return context;
		}

		/// <param name="prefix"></param>
		/// <returns></returns>
		public String GetNamespaceURI(String prefix)
		{
			// Without a context there is nothing to resolve against, so every prefix maps to null.
			return context == null ? null : context.GetNamespaceURI(prefix);
		}
	}
}
