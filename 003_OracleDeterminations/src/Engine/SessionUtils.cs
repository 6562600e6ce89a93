using System.Xml;

using Oracle.Determinations.Masquerade.IO;


namespace Oracle.Determinations.Engine
{

    ///
    /// <summary>
    /// This class is a Singleton for helper methods to serialise and deserialise
    /// sessions to XML.
    /// 
    /// Single point of contact for session related tasks
    /// </summary>
    public static class SessionUtils
	{

		/// <summary>
		/// Restores a session from another session's XML archival form. </p>
		/// <p>
		/// <strong>Note:</strong> This will ONLY restore user inputs, a queried    
		/// value will not be restored regardless of whether was displayed to its user
		/// </p> </summary>
		/// <param name="session"> the target session. </param>
		/// <param name="xmlReader"> the archival stream to read from. </param>
		public static void ImportSession(Session session, Oracle.Determinations.Masquerade.IO.Reader xmlReader)
		{
            // create the XML factory
            Oracle.Determinations.Masqueradex.Xml.Stream.XMLInputFactory factory = Oracle.Determinations.Masqueradex.Xml.Stream.XMLInputFactory.NewInstance();
             // External entities are disabled before any reader is created, so the incoming XML
             // cannot pull in outside content.
             factory.SetProperty("javax.xml.stream.isSupportingExternalEntities", Oracle.Determinations.Masquerade.Lang.Boolean.FALSE);
             
            
            // Stream parse failures are rewrapped as XMLIOException so callers handle one I/O
            // exception type for all import overloads.
            try
            {
                Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamReader streamReader = factory.CreateXMLStreamReader(xmlReader);
                Engine.INSTANCE.ImportSessionData(session, streamReader);
            }
            catch (Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamException xmlse)
            {
                throw new Oracle.Determinations.Engine.Local.IO.XMLIOException(xmlse.Message, xmlse);
            }

		}

        
		/// <summary>
		///  Restores a session from another session's XML archival form </p>
		/// <p>
		/// <strong>Note:</strong> This will ONLY restore user inputs, a queried    
		/// value will not be restored regardless of whether was displayed to its user
		/// </p> 
		/// </summary> <param name="session"> the target session. </param> <param name="xmlFile"> the archival to read from. </param>
		public static void ImportSession(Session session, File xmlFile)
        {
            // create the XML factory
            Oracle.Determinations.Masqueradex.Xml.Stream.XMLInputFactory factory = Oracle.Determinations.Masqueradex.Xml.Stream.XMLInputFactory.NewInstance();
            // Same entity restriction as the reader overload; must be set before
            // CreateXMLStreamReader to take effect.
            factory.SetProperty("javax.xml.stream.isSupportingExternalEntities", Oracle.Determinations.Masquerade.Lang.Boolean.FALSE);
            // Opened outside the try, so a failure to open leaves nothing to close; once opened,
            // the finally always closes it.
            FileInputStream fileReader = new FileInputStream(xmlFile);
			try
			{
                try
                {
                    // The file is decoded as UTF-8 regardless of any declaration-independent
                    // default, matching the encoding the file exports write.
                    Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamReader streamReader = factory.CreateXMLStreamReader(fileReader, "utf-8");
                    Engine.INSTANCE.ImportSessionData(session, streamReader);
                }
                catch (Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamException xmlse)
                {
                    throw new Oracle.Determinations.Engine.Local.IO.XMLIOException(xmlse.Message, xmlse);
                }
			}
			finally
			{
                // Close errors are swallowed so they cannot hide an exception already thrown from
                // the import.
                try
                {
                    ((Oracle.Determinations.Masquerade.IO.InputStream)fileReader).Close();
                }
                catch (Oracle.Determinations.Masquerade.IO.IOException )
                {
                }
			}
        }

        /// <summary>
        /// Archives all session data to .NET XML export form. </p>
        /// <p>
        /// <em>This will archive everything apart from internal data of a session, in
        /// particular rulebase information. Care should be taken when sharing and or
        /// re-loading XML session data.</em>
        /// </summary>
		public static void ExportSession(Session session, File @file)
        {

            // create an XML Factory
            Oracle.Determinations.Masqueradex.Xml.Stream.XMLOutputFactory factory = Oracle.Determinations.Masqueradex.Xml.Stream.XMLOutputFactory.NewInstance();
            // create the output file stream
            FileOutputStream fileWriter = new FileOutputStream(@file);
			// Exports non-verbose: values that can be recomputed are left out of the file.
			try
			{
                try
                {
                    // create the writer
                    Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamWriter streamWriter = factory.CreateXMLStreamWriter(fileWriter, "utf-8");
                    //export the data
                    Engine.INSTANCE.ExportSessionData(session, streamWriter, false);
                }
                catch (Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamException xmlse)
                {
                    // Rewrapped so file and writer exports raise the same exception type.
                    throw new Oracle.Determinations.Engine.Local.IO.XMLIOException(xmlse.Message, xmlse);
                }
			}
            finally
            {
                // close the filestream
                try
                {
                    ((Oracle.Determinations.Masquerade.IO.OutputStream)fileWriter).Close();
                }
                catch (Oracle.Determinations.Masquerade.IO.IOException) { 
                } 
            }
		}


		/// <summary>
		/// Archives all session data to XML. </p>
		/// <p>
		/// <em>This will archive everything apart from internal data of a session, in
		/// particular rulebase information. Care should be taken when sharing and or
		/// re-loading XML session data.</em>
		/// </p> </summary>
		/// <param name="file"> and XML file to archive the session to. </param>
		/// <param name="verbose"> if true, then values that could be recomputed will be archived,
		/// otherwise they are not. </param>
		public static void ExportSession(Session session, File @file, bool verbose)
        {
            // create an XML Factory
            Oracle.Determinations.Masqueradex.Xml.Stream.XMLOutputFactory factory = Oracle.Determinations.Masqueradex.Xml.Stream.XMLOutputFactory.NewInstance();
            // create the output file stream
            FileOutputStream outputStream = new Masquerade.IO.FileOutputStream(@file);
			// Unlike the non-verbose file overload, a close failure here propagates and can
			// replace an export exception thrown inside the try.
			try
			{
                try
                {
                    // create the writer
                    Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamWriter streamWriter = factory.CreateXMLStreamWriter(outputStream, "utf-8");
                    //export the data
                    Engine.INSTANCE.ExportSessionData(session, streamWriter, verbose);
                }
                catch (Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamException xmlse)
                {
                    throw new Oracle.Determinations.Engine.Local.IO.XMLIOException(xmlse.Message, xmlse);
                }
			}
			finally
			{
                ((Oracle.Determinations.Masquerade.IO.OutputStream)outputStream).Close();
			}
		}

		/// <summary>
		/// Archives all session data to XML. </p>
		/// <p>
		/// <em>This will archive everything apart from internal data of a session, in
		/// particular rulebase information. Care should be taken when sharing and or
		/// re-loading XML session data.</em>
		/// </p> </summary>
		/// <param name="session"> the session to archive. </param>
		/// <param name="xmlWriter"> the stream to archive to. </param>
		public static void ExportSession(Session session, Oracle.Determinations.Masquerade.IO.Writer xmlWriter)
        {
            // create an XML Factory
            Oracle.Determinations.Masqueradex.Xml.Stream.XMLOutputFactory factory = Oracle.Determinations.Masqueradex.Xml.Stream.XMLOutputFactory.NewInstance();
            // The caller owns the writer; it is neither flushed nor closed here.
            try
            {
                // create the writer
                Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamWriter streamWriter = factory.CreateXMLStreamWriter(xmlWriter);
                //export the data
                Engine.INSTANCE.ExportSessionData(session, streamWriter, false);
            }
            catch (Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamException xmlse)
            {
                throw new Oracle.Determinations.Engine.Local.IO.XMLIOException(xmlse.Message, xmlse);
            }
        }


		/// <summary>
		/// Archives all session data to XML. </p>
		/// <p>
		/// <em>This will archive everything apart from internal data of a session, in
		/// particular rulebase information. Care should be taken when sharing and or
		/// re-loading XML session data.</em>
		/// </p> </summary>
		/// <param name="xmlWriter"> the stream to archive to. </param>
		/// <param name="verbose"> if true, then values that could be recomputed will be archived,
		/// otherwise they are not. </param>
		public static void ExportSession(Session session, Oracle.Determinations.Masquerade.IO.Writer xmlWriter, bool verbose)
        {

            // create an XML Factory
            Oracle.Determinations.Masqueradex.Xml.Stream.XMLOutputFactory factory = Oracle.Determinations.Masqueradex.Xml.Stream.XMLOutputFactory.NewInstance();
            // As above, the supplied writer stays open; verbose controls whether recomputable
            // values are written.
            try
            {
                // create the writer
                Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamWriter streamWriter = factory.CreateXMLStreamWriter(xmlWriter);
                //export the data
                Engine.INSTANCE.ExportSessionData(session, streamWriter, verbose);
            }
            catch (Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamException xmlse)
            {
                throw new Oracle.Determinations.Engine.Local.IO.XMLIOException(xmlse.Message, xmlse);
            }
        }
    }
}
