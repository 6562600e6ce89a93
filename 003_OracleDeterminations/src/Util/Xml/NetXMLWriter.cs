/*
 * Passes the engine's XMLWriter calls on to a System.Xml XmlWriter and returns itself from each
 * call so that calls can be chained; SetCurrentPrefix and WriteProlog write nothing.
 */
namespace Oracle.Determinations.Util.Xml
{
    using System;
    using System.Xml;

	public class NetXMLWriter : XMLWriter
	{
	  private readonly XmlWriter m_XmlWriter;

	  public NetXMLWriter(XmlWriter xmlWriter)
	  {
		m_XmlWriter = xmlWriter;
	  }

	  public void SetCurrentPrefix(string currentPrefix)
	  {
		// does nothing
	  }

	  public XMLWriter WriteElement(string elementName, string data)
	  {
		m_XmlWriter.WriteElementString(elementName, data);
		return this;
	  }

	  /// <summary>
	  /// attributes and values are parallel arrays read at the same index. The first "xmlns"
	  /// attribute becomes the element's namespace instead of a written attribute, "xmlns:prefix"
	  /// entries become prefix declarations, and the rest are written as plain attributes.
	  /// </summary>
	  public XMLWriter WriteElement(string elementName, string[] attributes, string[] values, string data)
	  {
		string ns = null;
		for (int i = 0; i < attributes.Length; i++)
		{
		  if (attributes[i] == "xmlns")
		  {
			ns = values[i];
			break;
		  }
		}
		if (ns == null)
		{
		  m_XmlWriter.WriteStartElement(elementName);
		}
		else
		{
		  m_XmlWriter.WriteStartElement(elementName, ns);
		}
		for (int i = 0; i < attributes.Length; i++)
		{
		  if (attributes[i] == "xmlns")
		  {
		  }
		  else if (attributes[i].StartsWith("xmlns:"))
		  {
			// Removes the six characters of "xmlns:", so "xmlns:xsi" declares the prefix xsi.
			string namespaceName = attributes[i].Substring(6);
			m_XmlWriter.WriteAttributeString("xmlns", namespaceName, null, values[i]);
		  }
		  else
		  {
			m_XmlWriter.WriteAttributeString(attributes[i], values[i]);
		  }
		}
		// XmlWriter.WriteString escapes the text before the element is closed.
		m_XmlWriter.WriteString(data);
		m_XmlWriter.WriteEndElement();
		return this;
	  }

	  public XMLWriter OpenElement(string elementName)
	  {
		m_XmlWriter.WriteStartElement(elementName);
		return this;
	  }

	  /// <summary>
	  /// Handles the namespace and attributes as WriteElement does, but leaves the element open for
	  /// CloseElement.
	  /// </summary>
	  public XMLWriter OpenElement(string elementName, string[] attributes, string[] values)
	  {
		string ns = null;
		for (int i = 0; i < attributes.Length; i++)
		{
		  if (attributes[i] == "xmlns")
		  {
			ns = values[i];
			break;
		  }
		}
		if (ns == null)
		{
		  m_XmlWriter.WriteStartElement(elementName);
		}
		else
		{
		  m_XmlWriter.WriteStartElement(elementName, ns);
		}
		for (int i = 0; i < attributes.Length; i++)
		{
		  if (attributes[i] == "xmlns")
		  {
		  }
		  else if (attributes[i].StartsWith("xmlns:"))
		  {
			string namespaceName = attributes[i].Substring(6);
			m_XmlWriter.WriteAttributeString("xmlns", namespaceName, null, values[i]);
		  }
		  else
		  {
			m_XmlWriter.WriteAttributeString(attributes[i], values[i]);
		  }
		}
		return this;
	  }

	  public XMLWriter CloseElement(string elementName)
	  {
		// The name is not checked; XmlWriter closes whichever element is innermost open.
		m_XmlWriter.WriteEndElement();
		return this;
	  }

	  public XMLWriter WriteProcessingInstruction(string target, string data)
	  {
		m_XmlWriter.WriteProcessingInstruction(target, data);
		return this;
	  }

	  public XMLWriter WriteProlog()
	  {
		return this;
	  }

	  public XMLWriter WriteString(string data)
	  {
		m_XmlWriter.WriteString(data);
		return this;
	  }

	  public XMLWriter WriteCData(string data)
	  {
		m_XmlWriter.WriteCData(data);
		return this;
	  }
	}

}
