using System.Collections.Generic;

namespace Org.Xml.Sax.Helpers
{
	/// <summary>
	/// A list of attributes built by AddAttribute, in the order added.
	/// </summary>
	public class AttributesImpl : Attributes
	{
		private readonly List<string[]> attributes = new List<string[]>();

		public void AddAttribute(string uri, string localName, string qName, string type, string value)
		{
			attributes.Add(new string[] { uri, localName, qName, type, value });
		}

		public int GetLength()
		{
			return attributes.Count;
		}

		public string GetQName(int index)
		{
			return Field(index, 2);
		}

		public string GetType(int index)
		{
			return Field(index, 3);
		}

		public string GetType(string qName)
		{
			return Field(IndexOf(qName), 3);
		}

		public string GetValue(int index)
		{
			return Field(index, 4);
		}

		public string GetValue(string qName)
		{
			return Field(IndexOf(qName), 4);
		}

		private int IndexOf(string qName)
		{
			return attributes.FindIndex(a => a[2] == qName);
		}

		/// <summary>
		/// An index out of range gives null.
		/// </summary>
		private string Field(int index, int field)
		{
			return index >= 0 && index < attributes.Count ? attributes[index][field] : null;
		}
	}
}
