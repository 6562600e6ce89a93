/*
 * Parses XML through the SAX interfaces using a private copy of the feature flags. Each Parse call
 * builds a new XMLReaderImpl and registers one DefaultHandler for the content, DTD, entity and
 * error callbacks. It then applies every stored feature and parses a file, an InputSource or a
 * System.Xml.XmlReader. No reader is reused between calls, so callbacks from one parse never reach
 * another parse's handler.
 */
using System;
using System.Collections;
using Org.Xml.Sax;
using Org.Xml.Sax.Helpers;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Masqueradex.Xml.Parsers
{
	public class SAXParser
	{
		internal const String SaxFeaturesValidation = "http://xml.org/sax/features/validation";
		internal const String SaxFeaturesNamespaces = "http://xml.org/sax/features/namespaces";
		internal const String SaxPropertiesLexicalHandler = "http://xml.org/sax/properties/lexical-handler";
		internal const String SaxFeaturesIsStandalone = "http://xml.org/sax/features/is-standalone";
		
		private readonly IDictionary features;
		
		internal SAXParser(IDictionary features)
		{
			// Copying the dictionary means that later changes to the caller's dictionary do not
			// affect this parser.
			this.features = new Hashtable(features);
		}
		
		public bool IsValidating()
		{
			// If the feature is absent, the Hashtable returns null and unboxing it to bool throws
			// NullReferenceException.
			return (Boolean)features[SaxFeaturesValidation];
		}
		
		public bool IsNamespaceAware()
		{
			return (Boolean)features[SaxFeaturesNamespaces];
		}
        
        public void Parse(File file, DefaultHandler handler)
		{
			XMLReader reader = new XMLReaderImpl();

			reader.SetContentHandler(handler);		
			reader.SetDTDHandler(handler);		
			reader.SetEntityResolver(handler);		
			reader.SetErrorHandler(handler);		
			
			foreach (DictionaryEntry entry in features)
			{
				// Every key must be a String and every value a Boolean, otherwise the cast throws
				// InvalidCastException. Features are applied in the Hashtable's enumeration order,
				// which is not defined.
				reader.SetFeature((String)entry.Key, (Boolean)entry.Value);
			}
			
			// The stream is opened before the try block, and the finally block closes it even when
			// parsing throws.
			InputStream stream = new FileInputStream(file);
			{
	            try
	            {
	            	InputSource inputSource = new Org.Xml.Sax.InputSource(stream);
	            	reader.Parse(inputSource);
	            }
	            finally
	            {
	            	stream.Close();
	            }
			}
        }
        
        public void Parse(InputSource source, DefaultHandler handler)
        {
			XMLReader reader = new XMLReaderImpl();

			reader.SetContentHandler(handler);		
			reader.SetDTDHandler(handler);		
			reader.SetEntityResolver(handler);		
			reader.SetErrorHandler(handler);		
			
			foreach (DictionaryEntry entry in features)
			{
				reader.SetFeature((String)entry.Key, (Boolean)entry.Value);
			}

			reader.Parse(source);
        }
        
        public void Parse(System.Xml.XmlReader source, DefaultHandler handler)
        {
			XMLReader reader = new XMLReaderImpl();

			reader.SetContentHandler(handler);		
			reader.SetDTDHandler(handler);		
			reader.SetEntityResolver(handler);		
			reader.SetErrorHandler(handler);		
			
			foreach (DictionaryEntry entry in features)
			{
				reader.SetFeature((String)entry.Key, (Boolean)entry.Value);
			}

			reader.Parse(source);
        }

        public XMLReader GetXMLReader()
        {
        	// The reader comes back with its features set but with no handlers, so the caller must
        	// register handlers before parsing.
        	XMLReader reader = new XMLReaderImpl();
        	
			foreach (DictionaryEntry entry in features)
			{
				reader.SetFeature((String)entry.Key, (Boolean)entry.Value);
			}
        	
        	return reader;
        }

	}
	
}
