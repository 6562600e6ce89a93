/*
 * Adapts an element-at-a-time XMLWriter to the XMLStreamWriter calls. A started element is held
 * open in fields until the next output call, so that attributes can still be collected for it.
 * FinishTag then writes it in one OpenElement call and pushes its name onto a stack, which
 * WriteEndElement pops to know which name to close. Example: WriteStartElement("a"),
 * WriteAttribute("x", "1"), WriteCharacters("t"), WriteEndElement() becomes OpenElement("a",
 * ["x"], ["1"]), then WriteString("t"), then CloseElement("a").
 */
using System;
using System.Xml;

using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Namespace;
using Oracle.Determinations.Masqueradex.Xml.Stream;

namespace Oracle.Determinations.Util.Xml
{

    /// <summary>
    /// XMLWriter provides an XML output interface limited to opening, closing, and providing
    /// content of a single element at a time.
    /// This class is a shim that wraps XMLWriter in an XMLStreamWriter interface.
    /// Only WriteStartElement, WriteEmptyElement, WriteEndElement, WriteCharacters and
    /// WriteAttribute with local names are supported; the other output methods throw an
    /// XMLStreamException.
    /// </summary>
    public class XMLWriterXMLStreamWriter : XMLStreamWriter
    {
        private XMLWriter writer;
        /// <summary>
        /// Names of elements opened on the writer and not yet closed, with the innermost first.
        /// </summary>
        private LinkedList tagStack;
        /// <summary>
        /// Name of the element started but not yet written. Null when no element is pending.
        /// </summary>
        private String elementName;
        /// <summary>
        /// Attribute names and values of the pending element, in matching order. Both are null once
        /// the element is written, which is how WriteAttribute detects that no element is pending.
        /// </summary>
        private List attributes;
        private List values;

        public XMLWriterXMLStreamWriter(XMLWriter writer)
        {
            this.writer = writer;
            tagStack = new LinkedList();

        }

        /// <summary>
        /// Does nothing when no element is pending. Every output method calls it first, so a
        /// pending element is written before any content, sibling or end tag that follows it.
        /// </summary>
        private void FinishTag()
        {
            if (elementName != null)
            { // Open the current element, which was previously unclosed.
                try
                {
                    String[] attributeArray = new String[attributes.Size()];
                    String[] valueArray = new String[values.Size()];
                    attributes.ToArray(attributeArray);
                    values.ToArray(valueArray);
                    writer.OpenElement(elementName, attributeArray, valueArray);
                }
                catch (IOException e)
                {
                    throw new XMLStreamException(e);
                }
                // The element goes onto the stack only after OpenElement succeeds. If OpenElement
                // throws, the pending fields stay set.
                tagStack.AddFirst(elementName); // Keep track of the element we
                elementName = null; // must close "eventually"
                attributes = null;
                values = null;
            }
        }

        public virtual void WriteStartElement(String localName)
        {
            FinishTag();
            // Don't open the element yet, so that attributes can still be added.
            elementName = localName;
            attributes = new LinkedList();
            values = new LinkedList();
        }

        /// <summary>
        /// The pending start element is finished first, so attributes cannot be attached to the
        /// empty element. A WriteAttribute call after this throws.
        /// </summary>
        public virtual void WriteEmptyElement(String localName)
        {
            FinishTag();
            try
            {
                writer.WriteElement(localName, "");
            }
            catch (IOException e)
            {
                throw new XMLStreamException(e);
            }
        }

        public virtual void WriteEndElement()
        {
            FinishTag();
            try
            {
                // RemoveFirst on an empty stack throws NoSuchElementException, which is reported
                // as a mismatched end element.
                writer.CloseElement((string)tagStack.RemoveFirst());
            }
            catch (NoSuchElementException)
            {
                throw new XMLStreamException("Mismatched call to writeEndElement (without a corresponding writeStartElement)");
            }
            catch (IOException e)
            {
                throw new XMLStreamException(e);
            }
        }

        public virtual void WriteCharacters(String data)
        {
            FinishTag();
            try
            {
                writer.WriteString(data);
            }
            catch (IOException e)
            {
                throw new XMLStreamException(e);
            }
        }

        /// <summary>
        /// Valid only between WriteStartElement and the next output call. Attributes are buffered,
        /// not written, until FinishTag runs.
        /// </summary>
        public virtual void WriteAttribute(String localName, String value)
        {
            if (attributes == null || values == null)
            {
                throw new XMLStreamException("Can't write an attribute without starting an element first.");
            }
            attributes.Add(localName);
            values.Add(value);
        }

        /// <summary>
        /// Every namespace-, prefix-, document-level and flush/close call from here on throws,
        /// because XMLWriter offers no matching operation.
        /// </summary>
        public virtual void WriteStartElement(String Namespace, String localName)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteStartElement(String s, String s1, String s2)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteEmptyElement(String s, String s1)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteEmptyElement(String s, String s1, String s2)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteEndDocument()
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void Close()
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void Flush()
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteAttribute(String s, String s1, String s2, String s3)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteAttribute(String s, String s1, String s2)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteNamespace(String s, String s1)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteDefaultNamespace(String s)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteComment(String s)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteProcessingInstruction(String s)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteProcessingInstruction(String s, String s1)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteCData(String s)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteDTD(String s)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteEntityRef(String s)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteStartDocument()
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteStartDocument(String s)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteStartDocument(String s, String s1)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void WriteCharacters(char[] chars, int i, int i1)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual String GetPrefix(String s)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void SetPrefix(String s, String s1)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void SetDefaultNamespace(String s)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        public virtual void SetNamespaceContext(NamespaceContext namespaceContext)
        {
            throw new XMLStreamException(NOT_IMPLEMENTED_MESSAGE);
        }

        /// <summary>
        /// Unlike the other unsupported members, these two return null instead of throwing.
        /// </summary>
        public virtual NamespaceContext GetNamespaceContext()
        {
            return null;
        }

        public virtual Object GetProperty(String s)
        {
            return null;
        }

        /// <summary>
        /// An instance field that the throwing members above read when they are called, so its
        /// position at the end of the class has no effect on them.
        /// </summary>
        private readonly String NOT_IMPLEMENTED_MESSAGE = "Attempted to use an XMLStreamWriter output function not supported by XMLWriter wrapper";

    }
}
