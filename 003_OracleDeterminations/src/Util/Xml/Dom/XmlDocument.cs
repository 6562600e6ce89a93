using System;
using System.IO;
using System.Text;
using System.Xml;

using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

using IOException = Oracle.Determinations.Masquerade.IO.IOException;

namespace Oracle.Determinations.Util.Xml.Dom {
    /// <summary>
    /// Main document class for the partial implementation
    /// of the XML DOM.
    /// </summary>
    public sealed class XmlDocument : XmlNode {
        /// <summary>
        /// The underlying, doc object document.
        /// </summary>
        private readonly System.Xml.XmlDocument document;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public XmlDocument() {
            this.document = new System.Xml.XmlDocument();
            // A document is its own owner, so nodes created from it carry this instance as their
            // owner document.
            this.ownerDocument = this;
            this.node = document;
        }

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="doc">native doc object document</param>
        internal XmlDocument(System.Xml.XmlDocument doc) {
            this.document = doc;
            this.ownerDocument = this;
            this.node = this.document;
        }

        /// <summary>
        /// Gets the native document.
        /// </summary>
        /// <returns>the native document.</returns>
        internal System.Xml.XmlDocument GetDocument() {
            return this.document;
        }

        /// <summary>
        /// Load the XML document from path.
        /// </summary>
        /// <param name="path">the path to the XML file.</param>
        public void Load(string path) {
            try {
                // With no resolver, external entities and DTDs are not fetched, and entity
                // expansion is capped at one character, which rejects XML that uses entity
                // expansion.
                XmlReaderSettings settings = new XmlReaderSettings() { XmlResolver = null, MaxCharactersFromEntities = 1 };
                using (XmlReader reader = XmlReader.Create(path, settings)) {
                    this.document.Load(reader);
                }
            } catch (Exception e) {
                throw new RuntimeException(e);
            }
        }

        /// <summary>
        /// Load the XML document in the byte array.
        /// </summary>
        /// <param name="content"></param>
        public void Load(sbyte[] content) {
            // The sbyte array is read through a stream, so the same reader settings as the stream
            // overload apply.
            Load(new ByteArrayInputStream(content));
        }

        /// <summary>
        /// Load the XML document from the input stream.
        /// </summary>
        /// <param name="content">the input stream containing the XML data.</param>
        public void Load(InputStream content) {
            try {
                XmlReaderSettings settings = new XmlReaderSettings() { XmlResolver = null, MaxCharactersFromEntities = 1 };
                XmlReader reader = XmlReader.Create(content.Stream, settings);
                this.document.Load(reader);
            } catch (Exception e) {
                throw new RuntimeException(e);
            }
        }

        /// <summary>
        /// The xpath expression in handled by the native DOM, and this method returns
        /// the first node it finds satisfying the expression
        /// (with respect to the base node).
        /// </summary>
        /// <param name="xpath"></param>
        /// <returns>the first element found that satisfies the xpath, or null.</returns>
        public XmlElement SelectSingleElement(string xpath) {
            return SelectSingleElement(xpath, null);
        }

        /// <summary>
        /// The xpath expression in handled by the native DOM, and this method returns
        /// the first node it finds satisfying the expression
        /// (with respect to the base node).
        /// </summary>
        /// <param name="expr"></param>
        /// <param name="mgr"></param>
        /// <returns>Returns the first element found that satisfies the xpath, or null.</returns>
        public XmlElement SelectSingleElement(string expr, XmlNamespaceManager mgr) {
            try {
                System.Xml.XmlNode selected;
                if (mgr != null) {
                    selected = document.SelectSingleNode(expr, mgr.NativeNSMgr);
                } else {
                    selected = document.SelectSingleNode(expr);
                }

                // Matches that are not elements, such as attributes or text, are reported as null
                // rather than wrapped.
                if (selected == null || !(selected is System.Xml.XmlElement)) {
                    return null;
                }

                return new XmlElement(this, (System.Xml.XmlElement)selected);
            } catch (Exception e) {
                throw new RuntimeException(e);
            }
        }

        /// <summary>
        /// All the elements matching the specified XPath will
        /// be evaluated with respect to this node.
        /// </summary>
        /// <param name="xpath">the XPath expression to evaluate.</param>
        /// <returns>a list of @{link XmlElement XMLElements}.</returns>
        public List SelectElements(string xpath) {
            return SelectElements(xpath, null);
        }

        /// <summary>
        /// All the elements matching the specified XPath will
        /// be evaluated with respect to this node.
        /// </summary>
        /// <param name="expr"></param>
        /// <param name="mgr"></param>
        /// <returns>a list of @{link XmlElement XMLElements}.</returns>
        public List SelectElements(string expr, XmlNamespaceManager mgr) {
            try {
                System.Xml.XmlNodeList posIds;
                if (mgr != null) {
                    posIds = document.SelectNodes(expr, mgr.NativeNSMgr);
                } else {
                    posIds = document.SelectNodes(expr);
                }

                if (posIds == null) {
                    return null;
                }

                List retVal = new ArrayList();
                foreach (System.Xml.XmlNode n in posIds) {
                    // Non-element matches are dropped silently, so the list can be shorter than
                    // the XPath result.
                    if (n is System.Xml.XmlElement) {
                        retVal.Add(new XmlElement(this, (System.Xml.XmlElement)n));
                    }
                }
                return retVal;
            } catch (Exception e) {
                throw new RuntimeException(e);
            }
        }

        /// <summary>
        /// Returns the root node of this DOM (XML) doc object tree.
        /// </summary>
        /// <returns>the document element.</returns>
        public XmlElement GetDocumentElement() {
            // If the document has no root yet, this wraps a null element.
            return new XmlElement(this, this.document.DocumentElement);
        }

        /// <summary>
        /// Creates an element of the given name.
        /// </summary>
        /// <param name="name">The name of the element. The name must conform
        /// to the XML 1.0 specification for names.</param>
        /// <returns>a newly constructed XMLElement.</returns>
        public XmlElement CreateElement(string name) {
            System.Xml.XmlElement e = this.document.CreateElement(name);
            return new XmlElement(this, e);
        }

        /// <summary>
        /// Creates a CDataSection node whose value is the specified string.
        /// </summary>
        /// <param name="text"></param>
        /// <returns>a newly constructed XMLCDATA.</returns>
        public XmlNode CreateCDataSection(string text) {
            var e = this.document.CreateCDataSection(text);
            return new XmlCDATA(this, e);
        }


        /// <summary>
        /// Appends the specified root element to the document as a child.
        /// </summary>
        /// <param name="root">the root element to add.</param>
        /// <returns>the appended root element.</returns>
        public XmlElement AppendChild(XmlElement root) {
            // A document accepts only one root element; appending a second makes the native DOM
            // throw.
            this.document.AppendChild((System.Xml.XmlNode)root.GetElement());
            return root;
        }

        /// <summary>
        /// Changes the contents of this document to a new one
        /// based on the given XML contents.
        /// </summary>
        /// <param name="xml">a string containing an XML document.</param>
        public void LoadXml(string xml) {
            try {
                XmlReaderSettings settings = new XmlReaderSettings() { XmlResolver = null, MaxCharactersFromEntities = 1 };
                XmlReader reader = XmlReader.Create(new System.IO.StringReader(xml), settings);
                // Load replaces the whole content of the native document, so earlier wrappers of
                // its nodes become detached from it.
                this.document.Load(reader);
            } catch (Exception e) {
                throw new RuntimeException(e);
            }
        }

        /// <summary>
        /// Imports a node from another XML document to this document.
        /// </summary>
        /// <param name="node">the node to be imported.</param>
        /// <param name="deep"></param>
        /// <returns>the imported, and now owned, node.</returns>
        public XmlNode ImportNode(XmlNode node, bool deep) {
            System.Xml.XmlNode importedNode = this.document.ImportNode(node.GetUnderlyingNode(), deep);
            return XmlNode.CreateFromUnderlyingNode(this, importedNode);
        }

        /// <summary>
        /// Serializes this document to the given output stream.
        /// </summary>
        /// <param name="writer">the XML output stream.</param>
        public void Save(OutputStream writer) {
            XmlWriterSettings settings = new XmlWriterSettings();
            // UTF-8 without a byte-order mark, so the output starts directly with the XML text.
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true;

            XmlWriter xWriter = null;
            try {
                xWriter = XmlWriter.Create(writer.Stream, settings);
                this.document.WriteTo(xWriter);
            } catch (Exception e) {
                throw new RuntimeException(e);
            }
            finally {
                // Closing the writer flushes buffered output; it runs even when writing fails.
                if (xWriter != null)
                    xWriter.Close();
            }
        }

        /// <summary>
        /// Serializes this document to the given path.
        /// </summary>
        /// <param name="path">the path to save the document to.</param>
        public void Save(string path) {
            FileOutputStream os = null;
            try {
                os = new FileOutputStream(path);
                // If Save throws its RuntimeException, the stream is not closed here, because only
                // IOException is caught.
                Save(os);
                os.Close();
            } catch (IOException) {
                if (os != null) {
                    try {
                        os.Close();
                    } catch (IOException) {
                    }
                }
                // The cause is dropped, so callers get a RuntimeException with no inner exception.
                throw new RuntimeException();
            }
        }
    }
}
