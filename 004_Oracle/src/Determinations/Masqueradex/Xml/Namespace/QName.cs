/*
 * Immutable qualified XML name made of a namespace URI, a local part and a prefix. A null URI or
 * prefix becomes the empty string, and a null local part is rejected. Equality and hashing use
 * only the URI and the local part, so names that differ only by prefix are equal. ToString writes
 * the "{uri}local" form, and ValueOf parses that same form back without a prefix.
 */
using System;
using Serializable = Oracle.Determinations.Masquerade.IO.Serializable;
using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
using JavaString = Oracle.Determinations.Masquerade.Lang.JavaString;

/// <summary>
/// Qualified XML name made of a namespace URI, a local part and a prefix.
/// </summary>
namespace Oracle.Determinations.Masqueradex.Xml.Namespace
{
    public class QName : Serializable
    {

        private String namespaceURI;
        private String localPart;
        private String prefix;

        /// <summary>
        /// The shorter constructors fill the missing URI and prefix with the empty string.
        /// </summary>
        public QName(String localPart)
            : this("", localPart)
        {
        }

        public QName(String namespaceURI, String localPart)
            : this(namespaceURI, localPart, "")
        {
        }

        public QName(String namespaceURI, String localPart, String prefix)
        {
            if (localPart == null)
            {
                throw new IllegalArgumentException("Local part not allowed to be null");
            }

            if (namespaceURI == null)
            {
                namespaceURI = "";
            }

            if (prefix == null)
            {
                prefix = "";
            }

            this.namespaceURI = namespaceURI;
            this.localPart = localPart;
            this.prefix = prefix;
        }

        public virtual String GetNamespaceURI()
        {
            return namespaceURI;
        }

        public virtual String GetLocalPart()
        {
            return localPart;
        }

        public virtual String GetPrefix()
        {
            return prefix;
        }

        public override String ToString()
        {
            // With no namespace only the local part is written, for example "item" rather than
            // "{}item".
            if (namespaceURI.Equals(""))
            {
                return localPart;
            }
            else
            {
                return "{" + namespaceURI + "}" + localPart;
            }
        }

        /**
         * QName.valueOf returns a QName from an XML representation.  If the specified
         * value is null or an empty string, an IllegalArgumentException is thrown.
         * <p>
         * This QName factory method accepts QNames of the form "{Namespace}LocalPart"
         * or "LocalPart" if it's not namespace qualified.
         *
         * @return QName corresponding to the given String
         */
        public static QName ValueOf(String s)
        {
            if (s == null || s.Equals(""))
            {
                throw new IllegalArgumentException("invalid QName literal");
            }

            // Example: in "{urn:a}b" the closing brace is at index 6, so the local part is "b" and
            // JavaString.Substring(s, 1, 6) supplies the namespace.
            if (s[0] == '{')
            {
                int i = s.IndexOf('}');
                if (i == -1)
                {
                    throw new IllegalArgumentException("invalid QName literal");
                }
                // A closing brace at the very end, as in "{urn:a}", would leave an empty local
                // part and is rejected.
                if (i == s.Length - 1)
                {
                    throw new IllegalArgumentException("invalid QName literal");
                }
                else
                {
                    return new QName(JavaString.Substring(s, 1, i), s.Substring(i + 1));
                }
            }
            else
            {
                // Text that does not start with '{' becomes the whole local part, even if a brace
                // appears later in it.
                return new QName(s);
            }
        }


        public sealed override int GetHashCode()
        {
            // The XOR of the two hashes stays consistent with Equals because neither uses the
            // prefix.
            return namespaceURI.GetHashCode() ^ localPart.GetHashCode();
        }

        public sealed override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is QName))
            {
                return false;
            }

            QName other = (QName)obj;
            return (localPart.Equals(other.localPart)
                    && namespaceURI.Equals(other.namespaceURI));
        }
    }
}
