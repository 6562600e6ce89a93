using System;
using System.Xml;
using text = System.Text;

using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Util.Xml.Dom {
    /// <summary>
    /// Base class of an XML component in the partial DOM implementaton.
    /// </summary>
    public class XmlNode {
        /// <summary>
        /// The underlying DOM node.
        /// </summary>
        protected System.Xml.XmlNode node;

        /// <summary>
        /// The owner document.  May be itself, if it's a @{link #XmlDocument XMLDocument}.
        /// </summary>
        protected XmlDocument ownerDocument;

        /// <summary>
        /// Default constructor.
        /// </summary>
        protected XmlNode() {
        }

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="owner">the XML document.</param>
        /// <param name="n">an underlying DOM node.</param>
        protected XmlNode(XmlDocument owner, System.Xml.XmlNode n) {
            // The wrapper holds a reference to the native node, so edits through it change the
            // owning document directly.
            this.node = n;
            this.ownerDocument = owner;
        }

        /// <summary>
        /// Gets the underlying DOM node.
        /// </summary>
        /// <returns>the underlying DOM node.</returns>
        internal System.Xml.XmlNode GetNode() {
            return this.node;
        }

        /// <summary>
        /// Gets the inner text, enclosed between start and end tags, that makes up the contents.
        /// </summary>
        /// <returns>the contents.</returns>
        public string GetInnerText() {
            return node.InnerText;
        }

        /// <summary>
        /// Sets the inner text, that makes up the contents of this node, between the start and and tags.
        /// </summary>
        /// <param name="text"></param>
        public void SetInnerText(string text) {
            node.InnerText = text;
        }

        /// <summary>
        /// Returns the child nodes of this node.
        /// </summary>
        /// <returns>the child nodes.</returns>
        public List GetChildNodes() {
            // Each call builds a fresh list of fresh wrappers, so wrappers for the same child are
            // distinct objects across calls.
            List children = new ArrayList();
            System.Xml.XmlNodeList xmlNodes = this.node.ChildNodes;
            for (int iIdx = 0; iIdx < xmlNodes.Count; iIdx++) {
                System.Xml.XmlNode node = xmlNodes.Item(iIdx);
                // Children are wrapped with this node's owner document, so an element child comes
                // back as an XmlElement and a CDATA child as an XmlCDATA.
                XmlNode child = XmlNode.CreateFromUnderlyingNode(this.ownerDocument, node);
                children.Add(child);
            }
            return children;
        }

        /// <summary>
        /// <p> Adds a child node (ch) at the end of the list of children
        /// for this node.</p>
        /// </summary>
        /// <param name="v"></param>
        /// <returns>the child node added.</returns>
        public XmlNode AppendChildNode(XmlNode v) {
            // The native node of v is inserted as is, so v must already belong to the same native
            // document; otherwise the underlying DOM throws.
            this.node.AppendChild(v.GetNode());
            return v;
        }

        /// <summary>
        /// Returns the XML document owner of this node.
        /// </summary>
        /// <returns>the XML document owner.</returns>
        public XmlDocument GetOwnerDocument() {
            return ownerDocument;
        }

        /// <summary>
        /// Returns a duplicate of this node, i.e.,
        /// serves as a generic copy constructor for nodes.
        /// </summary>
        /// <param name="deep">must be true.</param>
        /// <returns>a duplicate of this node.</returns>
        public XmlNode CloneNode(bool deep) {
            // The clone keeps this wrapper's owner document even though the native clone has no
            // parent until it is inserted.
            return CreateFromUnderlyingNode(this.ownerDocument, this.node.CloneNode(deep));
        }

        /// <summary>
        /// Removes the child node indicated by ch from the list
        /// of children.
        /// </summary>
        /// <param name="ch">the child element to remove.</param>
        public void RemoveChild(XmlElement ch) {
            this.node.RemoveChild(ch.node);
        }


        /// <summary>
        /// Replaces the child node oldChild with newChild in the list
        /// of children.
        /// </summary>
        /// <param name="newChild"></param>
        /// <param name="oldChild"></param>
        public void ReplaceChild(XmlElement newChild, XmlElement oldChild) {
            this.node.ReplaceChild(newChild.node, oldChild.node);
        }


        /// <summary>
        /// Returns the node which contains this node.  Useful for
        /// ascending a DOM tree.
        /// </summary>
        /// <returns>the parent node.</returns>
        public XmlNode GetParentNode() {
            // For the document itself or a detached node the native parent is null, and null is
            // returned.
            return this.node.ParentNode == null ? null : CreateFromUnderlyingNode(this.ownerDocument, this.node.ParentNode);
        }

        /// <summary>
        /// Remove all child nodes
        /// </summary>
        public void RemoveAllChildren() {
            // The children are copied out first because removing from a live ChildNodes list while
            // enumerating it would skip or break the iteration.
            List temp = new ArrayList();
            foreach (System.Xml.XmlNode child in node.ChildNodes)
                temp.Add(child);
            foreach (System.Xml.XmlNode child in temp)
                node.RemoveChild(child);
        }

        /// <summary>
        /// Gets this node's native node instance.
        /// </summary>
        /// <returns>native node instance.</returns>
        internal System.Xml.XmlNode GetUnderlyingNode() {
            return this.node;
        }

        ///<summary>
        /// Determines if this node has any child nodes.
        ///</summary>
        ///<returns>Returns true if this node has any child nodes,
        ///false otherwise.</returns>
        public bool HasChildNodes() {
            return this.node.HasChildNodes;
        }

        /// <summary>
        /// The xpath expression is evaluated with this node as its context node,
        /// and the first node found is returned.
        /// </summary>
        /// <param name="xpath"></param>
        /// <returns>the first node found, or null if none is found</returns>
        /// <seealso cref="SelectNodes(string)"/>
        public XmlNode SelectSingleNode(string xpath) {
            return SelectSingleNode(xpath, null);
        }

        /// <summary>
        /// The xpath expression is evaluated with this node as its context node,
        /// and the first node found is returned. An XPath namespace context is needed for
        /// namespace prefix resolution.
        /// </summary>
        /// <param name="expr"></param>
        /// <param name="mgr"></param>
        /// <returns>the first node found, or null if none is found</returns>
        /// <seealso cref="SelectNodes(string, XmlNamespaceManager)"/>
        public XmlNode SelectSingleNode(string expr, XmlNamespaceManager mgr) {
            try {
                System.Xml.XmlNode selected;
                if (mgr != null) {
                    // The namespace manager is needed whenever the expression uses prefixes;
                    // without it a prefixed query fails.
                    selected = this.node.SelectSingleNode(expr, mgr.NativeNSMgr);
                } else {
                    selected = this.node.SelectSingleNode(expr);
                }

                if (selected == null) {
                    return null;
                }

                return CreateFromUnderlyingNode(this.ownerDocument, selected);
            } catch (Exception e) {
                // Every failure, including an invalid XPath, is rethrown wrapped in a
                // RuntimeException, so callers see one exception type.
                throw new RuntimeException(e);
            }
        }

        /// <summary>
        /// All the elements matching the specified XPath will
        /// be evaluated with respect to this node.
        /// <p>
        /// Please refer to the XPath API for details
        /// about this method.</p>
        /// </summary>
        /// <param name="xpath">the XPath expression to evaluate.</param>
        /// <returns>the list of nodes satisfying the XPath expression.</returns>
        /// <seealso cref="SelectSingleNode(string)"/>
        public List SelectNodes(string xpath) {
            return SelectNodes(xpath, null);
        }

        /// <summary>
        /// All the elements matching the specified XPath will
        /// be evaluated with respect to this node.
        /// An XPath namespace context is needed for
        /// namespace prefix resolution.
        /// <p>
        /// Please refer to the XPath API for details
        /// about this method.</p>
        /// </summary>
        /// <param name="expr"></param>
        /// <param name="mgr"></param>
        /// <returns>the list of nodes satisfying the XPath expression.</returns>
        /// <seealso cref="SelectSingleNode(string, XmlNamespaceManager)"/>
        public List SelectNodes(string expr, XmlNamespaceManager mgr) {
            try {
                System.Xml.XmlNodeList posIds;
                if (mgr != null) {
                    posIds = this.node.SelectNodes(expr, mgr.NativeNSMgr);
                } else {
                    posIds = this.node.SelectNodes(expr);
                }

                // A null result means no list was produced; an empty match gives an empty list,
                // not null.
                if (posIds == null) {
                    return null;
                }

                List list = new ArrayList();
                foreach (System.Xml.XmlNode n in posIds) {
                    list.Add(XmlNode.CreateFromUnderlyingNode(this.ownerDocument, n));
                }
                return list;
            } catch (Exception e) {
                throw new RuntimeException(e);
            }
        }

        /// <summary>
        /// Get the outer xml.
        /// </summary>
        /// <returns>the markup of the node and its contents.</returns>
        public string GetOuterXml() {
            return this.node.OuterXml;
        }

        /// <summary>
        /// Translates a native node into a proxy node.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="n">the native node backing this node.</param>
        /// <returns>a proxy node.</returns>
        internal static XmlNode CreateFromUnderlyingNode(XmlDocument owner, System.Xml.XmlNode n) {
            // Element is checked before the other types, so the most specific wrapper is chosen
            // and the caller can cast by node kind.
            if (n is System.Xml.XmlElement) {
                return new XmlElement(owner, (System.Xml.XmlElement)n);
            } else if (n is System.Xml.XmlCDataSection) {
                return new XmlCDATA(owner, (System.Xml.XmlCDataSection)n);
            } else if (n is System.Xml.XmlDocument) {
                // A document node gets a new XmlDocument wrapper sharing the same native document,
                // not the owner passed in.
                return new XmlDocument((System.Xml.XmlDocument)n);
            } else {
                return new XmlNode(owner, n);
            }
        }
    }
}
