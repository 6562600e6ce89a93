/*
 * Builds XmlStreamWriterImpl and XmlEventWriterImpl instances over a Writer or OutputStream,
 * resolving named encodings with Encoding.GetEncoding. The only property name it recognises is
 * IS_REPAIRING_NAMESPACES: setting it keeps nothing, reading it always returns false, and any
 * other name throws IllegalArgumentException.
 */
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masqueradex.Xml.Stream;
using System.Text;
using System;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    internal class XmlWriterOutputFactoryImpl : XMLOutputFactory {

	    public override XMLStreamWriter CreateXMLStreamWriter(Writer writer) {

            return new XmlStreamWriterImpl(writer);

	    }

	    public override XMLStreamWriter CreateXMLStreamWriter(OutputStream stream) {

		    return new XmlStreamWriterImpl(stream);
	    }
	
	    public override XMLStreamWriter CreateXMLStreamWriter(OutputStream stream,  string encoding) {
		
		    // Encoding.GetEncoding resolves names such as utf-8 and throws ArgumentException for a
		    // name it does not know, before any writer is built.
		    return new XmlStreamWriterImpl(stream, Encoding.GetEncoding(encoding));
	    }
	
	    public override XMLEventWriter CreateXMLEventWriter(OutputStream stream) {
		
		    return new XmlEventWriterImpl(stream);
	    }
	
	    public override XMLEventWriter CreateXMLEventWriter(OutputStream stream, string encoding) {
		
		    return new XmlEventWriterImpl(stream, Encoding.GetEncoding(encoding));
	    }

	    public override XMLEventWriter CreateXMLEventWriter(Writer writer) {

		    return new XmlEventWriterImpl(writer);

	    }

	    public override void SetProperty(string name, Object value) {

		    // The value is not stored, so GetProperty still reports false after a set.
		    if(!IS_REPAIRING_NAMESPACES.Equals(name)) {

			    throw new IllegalArgumentException(string.Format("Property {0} is not supported.",  name));

		    }

	    }

	    public override Object GetProperty(string name) {

		    if(IS_REPAIRING_NAMESPACES.Equals(name)) {

			    return false;

		    } else {

			    throw new IllegalArgumentException(string.Format("Property {0} is not supported.",  name));
            }
	    }
	
	    public override bool IsPropertySupported(string name) {

		    // Ordinal string equality: only the exact property name counts as supported.
		    return IS_REPAIRING_NAMESPACES.Equals(name);

	    }

    }
}
