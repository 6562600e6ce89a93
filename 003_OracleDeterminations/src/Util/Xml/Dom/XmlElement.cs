using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using SXmlNamespaceManager = System.Xml.XmlNamespaceManager;

namespace Oracle.Determinations.Util.Xml.Dom {

    /// <summary>
    /// A XML element.
    /// </summary>
    public sealed class XmlElement : XmlNode {

        private readonly System.Xml.XmlElement el;

        // package visibility.
        internal XmlElement(XmlDocument ownerDocument, System.Xml.XmlElement el)
            : base(ownerDocument, el) {
            this.el = el;
        }

        internal System.Xml.XmlElement GetElement() {
            return el;
        }

        public string GetName() {
            return el.Name;
        }

        public string GetAttribute(string name) {
            return el.GetAttribute(name);
        }

        public string GetAttribute(string name, string ns) {
            return el.GetAttribute(name, ns);
        }

        public void SetAttribute(string name, string value) {
            el.SetAttribute(name, value);
        }

        public string GetAttributeWithDefault(string name, string defaultValue) {
            // Checks presence first because GetAttribute returns an empty string for a missing
            // attribute, which would hide the default.
            if (el.HasAttribute(name)) {
                return el.GetAttribute(name);
            } else {
                return defaultValue;
            }
        }

        public bool HasAttribute(string name) {
            return el.HasAttribute(name);
        }

        public bool HasAttribute(string name, string ns) {
            return el.HasAttribute(name, ns);
        }

        /// <summary>
        /// Tries to find one element for the given XPath, returning null if not found.
        /// @throws RuntimeException if there is a XPath syntax error.
        /// </summary>
        public XmlElement SelectSingleElement(string xpath) {
            return SelectSingleElement(xpath, null);
        }

        /// <summary>
        /// Tries to find one element for the given XPath, returning null if not found.
        /// @throws RuntimeException if there is a XPath syntax error.
        /// </summary>
        public XmlElement SelectSingleElement(string expr, XmlNamespaceManager mgr) {
            try {
                System.Xml.XmlNode n;
                if (mgr != null) {
                    // The native namespace manager is needed when the XPath uses prefixes; without
                    // one, prefixed expressions fail.
                    n = node.SelectSingleNode(expr, mgr.NativeNSMgr);
                } else {
                    n = node.SelectSingleNode(expr);
                }
                // A match that is an attribute or text node yields null, as does no match.
                if (n == null || !(n is System.Xml.XmlElement)) {
                    return null;
                }
                return new XmlElement(GetOwnerDocument(), (System.Xml.XmlElement)n);
            } catch (Exception e) {
                // Every failure, including a malformed XPath, is wrapped in RuntimeException.
                throw new RuntimeException(e);
            }
        }

        /// <summary>
        /// Finds elements that satisfy the given XPath expression.
        /// @throws RuntimeException if there is a XPath syntax error.
        /// </summary>
        public List SelectElements(string xpath) {
            return SelectElements(xpath, null);
        }

        /// <summary>
        /// Finds elements that satisfy the given XPath expression.
        /// @throws RuntimeException if there is a XPath syntax error.
        /// </summary>
        public List SelectElements(string expr, XmlNamespaceManager mgr) {
            try {
                System.Xml.XmlNodeList nl;
                if (mgr != null) {
                    nl = node.SelectNodes(expr, mgr.NativeNSMgr);
                } else {
                    nl = node.SelectNodes(expr);
                }
                if (nl == null) {
                    return null;
                }
                List nodes = new ArrayList();
                for (int i = 0; i < nl.Count; i++) {
                    System.Xml.XmlNode n = nl.Item(i);
                    // Non-element matches are skipped, so the list can be empty even when the
                    // XPath matched nodes.
                    if (!(n is System.Xml.XmlElement)) {
                        continue;
                    }
                    nodes.Add(new XmlElement(GetOwnerDocument(), (System.Xml.XmlElement)n));
                }
                return nodes;
            } catch (Exception e) {
                throw new RuntimeException(e);
            }
        }

        /// <summary>
        /// Gets all child elements with the given name.
        /// </summary>
        /// <param name="name">the name of the elements to get.</param>
        /// <returns>a list of XmlElement</returns>
        public List GetElementsByTagName(string name) {
            List list = new ArrayList();
            System.Xml.XmlNodeList nl = el.ChildNodes;
            for (int i = 0; i < nl.Count; i++) {
                System.Xml.XmlNode n = nl.Item(i);
                // Only direct children are searched, not all descendants, and the match is on the
                // qualified name, prefix included.
                if (n is System.Xml.XmlElement && n.Name.Equals(name)) {
                    list.Add(new XmlElement(GetOwnerDocument(), (System.Xml.XmlElement)n));
                }
            }
            return list;
        }

        /// <summary>
        /// Gets all child elements.
        /// </summary>
        /// <returns>a list of XmlElement</returns>
        public List GetChildElements() {
            List list = new ArrayList();
            System.Xml.XmlNodeList nl = el.ChildNodes;
            for (int i = 0; i < nl.Count; i++) {
                System.Xml.XmlNode n = nl.Item(i);
                if (n is System.Xml.XmlElement) {
                    list.Add(new XmlElement(GetOwnerDocument(), (System.Xml.XmlElement)n));
                }
            }
            return list;
        }

        /// <summary>
        /// Appends a child XML element.
        /// </summary>
        public XmlElement AppendChildElement(XmlElement childXmlEl) {
            // The child must belong to the same owner document, or System.Xml throws on append.
            el.AppendChild(childXmlEl.el);
            return childXmlEl;
        }

        /// <summary>
        /// Creates a child XML element and append it.
        /// </summary>
        public XmlElement CreateChildElement(string name) {
            // Created in the owner document so that appending it succeeds.
            XmlElement newChild = new XmlElement(GetOwnerDocument(), GetOwnerDocument().GetDocument().CreateElement(name));
            AppendChildElement(newChild);
            return newChild;
        }

        /// <summary>
        /// Sets the text content of this element and its descendants.
        /// This will delete all child nodes.
        /// </summary>
        /// <param name="textContent">The new text content</param>
        public void SetTextContent(string textContent) {
            // Replacing InnerText drops all existing child elements.
            el.InnerText = textContent;
        }

        public string GetNamespaceURI() {
            return el.NamespaceURI;
        }

        public string GetLocalName() {
            return el.LocalName;
        }

        /// <summary>
        /// Returns whether or not this node has any attributes.
        /// </summary>
        /// <returns>whether or not this node has any attributes, false if not</returns>
        public bool HasAttributes() {
            return el.HasAttributes;
        }

        /// <summary>
        /// Gets the attributes of this node.
        /// </summary>
        public List GetAttributes() {
            List list = new ArrayList();
            foreach (System.Xml.XmlAttribute attr in el.Attributes) {
                list.Add(new XmlAttribute(attr));
            }
            return list;
        }

        /// <summary>
        /// Gets the parent of this node
        /// </summary>
        /// <returns>the parent, or null</returns>
        public XmlElement GetParentElement() {
            // The document node is not an element, so the root element gets null.
            if (el.ParentNode is System.Xml.XmlElement) {
                return new XmlElement(GetOwnerDocument(), (System.Xml.XmlElement)el.ParentNode);
            } else {
                return null;
            }
        }
    }
}
