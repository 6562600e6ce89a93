using Oracle.Determinations.Masqueradex.Xml.Stream.Impl;

namespace Oracle.Determinations.Masqueradex.Xml.Stream
{
    /// <summary>
    /// Abstract factory for XML stream and event writers. Implementations must also answer the
    /// property methods for IS_REPAIRING_NAMESPACES.
    /// </summary>
    public abstract class XMLOutputFactory {
        /** <code>IS_REPAIRING_NAMESPACES</code> property
	 * The property used to set whether an XMLStreamWriter will
	 * prefix namespaces with default namespace prefixes. Set
	 * this property to true to create an IBM_Namesapce Repairing
	 * writer. Default value is false.
	 */
        public const string IS_REPAIRING_NAMESPACES = "javax.xml.stream.isRepairingNamespaces";

	    /**
	     * Create a new XMLStreamWriter, that writes to the writer
	     * @param writer the Writer to write to
	     * @throws XMLStreamException
	     */
        public abstract XMLStreamWriter CreateXMLStreamWriter(Oracle.Determinations.Masquerade.IO.Writer stream);

	    /**
	     * Create a new XMLStreamWriter.  The writer will
	     * write the byte stream using the default (UTF-8) encoding.
	     *
	     * @param stream the OutputStream to write to
	     * @throws XMLStreamException if the requested encoding
	     *  is not supported, or the XMLStreamWriter cannot be allocated.
	     */
        public abstract XMLStreamWriter CreateXMLStreamWriter(Oracle.Determinations.Masquerade.IO.OutputStream stream);
	
	    /**
	     * Create a new XMLStreamWriter.  The writer will
	     * write the byte stream using the specified encoding.
	     *
	     * @param stream the OutputStream to write to
	     * @param encoding the encoding to use
	     * @throws XMLStreamException if the requested encoding
	     *  is not supported, or the XMLStreamWriter cannot be allocated.
	     */
        public abstract XMLStreamWriter CreateXMLStreamWriter(Oracle.Determinations.Masquerade.IO.OutputStream stream, string encoding);
	
	    /**
	     * Create a new XMLEVentWriter that writes to a stream
	     * @param stream the stream to write to
	     * @throws XMLStreamException
	     */
        public abstract XMLEventWriter CreateXMLEventWriter(Oracle.Determinations.Masquerade.IO.OutputStream stream);
	
	    /**
	     * Create a new <code>XMLEventWriter</code>. The Writer bas been
	     * requested to do it's own encoding.  If encoding is set to
	     * the empty string, the implementation will use its default
	     * (UTF-8).  If encoding is <code>null</code>, the writer will
	     * not be initialized with an encoding.
	     * @param stream the OutputStream to write to
	     * @param encoding the encoding to use
	     * @return the XMLEventWriter for writing
     	 * @throws XMLStreamException if the requested encoding
	     *  is not supported, or the XMLEventWriter cannot be allocated.
	     */
        public abstract XMLEventWriter CreateXMLEventWriter(Oracle.Determinations.Masquerade.IO.OutputStream stream,
                                                            string encoding);
	
	    /**
	     * Create a new <code>XMLEventWriter</code>.
	     * @param writer the writer to write to
	     * @return the XMLEventWriter for writing
	     * @throws XMLStreamException
	     */
        public abstract XMLEventWriter CreateXMLEventWriter(Oracle.Determinations.Masquerade.IO.Writer stream);
	
	    /** Allows the user to set specific feature/property on the underlying
	     * implementation.  The underlying implementation is not required
	     * to support every setting of every property in the specification and
	     * may use IllegalArgumentException to signal that an unsupported
	     * property may not be set with the specified value.
	     *
         * If a puroperty is not supported, [System.ArgumentException]
         * must be thrown
         *
	     * @param name The name of the property (may not be null)
	     * @param value The value of the property
	     */
	    public abstract void SetProperty(string name, object value);
	
        /** Get a feature/property on the underlying implementation.
         * The underlying implementation is not required
         * to support every setting of every property in the specification and
         * the return value maybe <code>null</code>.
         *
         * If a puroperty is not supported, [System.ArgumentException]
         * may be thrown
         *
         * @param name The name of the property
         * @return The value of the property, may be
         * <code>null</code>
         */
	    public abstract object GetProperty(string name);
	
	    /** Query the set of properties that this factory supports.
	     *
	     * @param name The name of the property (may not be null)
	     * @return true if the property is supported and false otherwise
	     */
	    public abstract bool IsPropertySupported(string name);

        /// <summary>
        /// This constructor lets only subclasses, or code in this assembly, create factories.
        /// </summary>
        protected internal XMLOutputFactory()
        {
        }

        /// <summary>
        /// There is no configuration lookup. Every call returns a new XmlWriterOutputFactoryImpl.
        /// </summary>
        public static XMLOutputFactory NewInstance()
        {
            return new XmlWriterOutputFactoryImpl();
        }
    }
}
