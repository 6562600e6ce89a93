/*
 * Converts between a Hashtable and a stream in text or XML form. Load joins continuation lines
 * into one logical entry, PutEntry splits it into key and value, and Unescape decodes both. Save
 * writes the reverse, using Escape so that Load reads the same strings back. The XML methods walk
 * entry elements with XmlReader and XmlWriter.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Reads and writes a property table in the two Java formats: the line-oriented .properties
	/// text (ISO-8859-1, with \uXXXX escapes for other characters) and the XML form
	/// &lt;properties&gt;&lt;entry key="..."&gt;value&lt;/entry&gt;&lt;/properties&gt;.
	/// </summary>
	internal static class PropertyUtils
	{
		private static readonly Encoding LATIN1 = Encoding.Latin1;

		public static void Load(Hashtable table, Stream stream)
		{
			TextReader reader = new StreamReader(stream, LATIN1);
			String line;
			StringBuilder logical = null;
			while ((line = reader.ReadLine()) != null)
			{
				// Leading space, tab and form feed are stripped from every line, continuation
				// lines too, so the indentation of a continued value is lost.
				String trimmed = line.TrimStart(' ', '\t', '\f');
				if (logical == null)
				{
					// Blank lines and comment lines are skipped, but not inside a continuation.
					if (trimmed.Length == 0 || trimmed[0] == '#' || trimmed[0] == '!')
						continue;
					logical = new StringBuilder();
				}
				// An odd number of trailing backslashes continues the entry on the next line.
				int slashes = 0;
				// Counts the run of trailing backslashes. Two is an escaped backslash and ends the
				// entry; one or three continue it.
				for (int i = trimmed.Length - 1; i >= 0 && trimmed[i] == '\\'; i--)
					slashes++;
				if (slashes % 2 == 1)
				{
					// Only the final backslash is dropped, and the next line is appended with
					// nothing in between.
					logical.Append(trimmed, 0, trimmed.Length - 1);
					continue;
				}
				logical.Append(trimmed);
				PutEntry(table, logical.ToString());
				logical = null;
			}
			// If the input ends during a continuation, the gathered entry is still stored.
			if (logical != null)
				PutEntry(table, logical.ToString());
		}

		/// <summary>
		/// The key ends at the first unescaped '=', ':' or white space; white space around the
		/// separator is dropped.
		/// </summary>
		private static void PutEntry(Hashtable table, String entry)
		{
			int keyEnd = 0;
			while (keyEnd < entry.Length)
			{
				char c = entry[keyEnd];
				// An escape pulls the next character into the key, so an escaped '=' or space does
				// not end it. When the entry ends in a backslash, keyEnd overshoots by one and is
				// clamped below.
				if (c == '\\')
					keyEnd += 2;
				else if (c == '=' || c == ':' || c == ' ' || c == '\t' || c == '\f')
					break;
				else
					keyEnd++;
			}
			keyEnd = Math.Min(keyEnd, entry.Length);
			int valueStart = keyEnd;
			while (valueStart < entry.Length && (entry[valueStart] == ' ' || entry[valueStart] == '\t' || entry[valueStart] == '\f'))
				valueStart++;
			// At most one '=' or ':' is taken as the separator. For example, "k = = v" gives key
			// "k" and value "= v", and "k v" gives key "k" and value "v".
			if (valueStart < entry.Length && (entry[valueStart] == '=' || entry[valueStart] == ':'))
			{
				valueStart++;
				while (valueStart < entry.Length && (entry[valueStart] == ' ' || entry[valueStart] == '\t' || entry[valueStart] == '\f'))
					valueStart++;
			}
			table.Put(Unescape(entry.Substring(0, keyEnd)), Unescape(entry.Substring(valueStart)));
		}

		private static String Unescape(String s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				// A lone backslash at the end of the string is kept as it is.
				if (c != '\\' || i + 1 == s.Length)
				{
					sb.Append(c);
					continue;
				}
				c = s[++i];
				switch (c)
				{
					case 't': sb.Append('\t'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						// Takes exactly the next four characters as hex digits. Too few left makes
						// Substring throw, and non-hex characters make Convert throw
						// FormatException.
						sb.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16));
						i += 4;
						break;
					// Any other escaped character stands for itself, so an escaped '=' becomes
					// '='.
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		public static void Save(Hashtable table, Stream stream, String comments)
		{
			// The StreamWriter is not disposed, so the caller's stream stays open; the Save
			// overload below flushes it.
			TextWriter writer = new StreamWriter(stream, LATIN1);
			Save(table, writer, comments);
		}

		/// <summary>
		/// Writes the comments (if any) and a date line, then one key=value line per entry.
		/// </summary>
		public static void Save(Hashtable table, TextWriter writer, String comments)
		{
			if (comments != null)
				writer.Write("#" + Escape(comments, false).Replace("\\n", "\n#") + "\n");
			// The invariant culture keeps the day and month names English whatever the current
			// culture.
			writer.Write("#" + DateTime.Now.ToString("ddd MMM dd HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture) + "\n");
			Enumeration keys = table.Keys();
			while (keys.HasMoreElements())
			{
				object key = keys.NextElement();
				writer.Write(Escape(key.ToString(), true) + "=" + Escape(table.Get(key).ToString(), false) + "\n");
			}
			writer.Flush();
		}

		/// <summary>
		/// Escapes what Load would read differently; characters above 0xFF become \uXXXX. Spaces
		/// are escaped everywhere in keys, and only at the start of values.
		/// </summary>
		private static String Escape(String s, bool isKey)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '\t': sb.Append("\\t"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\f': sb.Append("\\f"); break;
					case '=':
					case ':':
					case '#':
					case '!':
						sb.Append('\\').Append(c);
						break;
					case ' ':
						// Load ends a key at the first space but keeps the inner spaces of a
						// value. So key "a b" is written with its space escaped, while a value has
						// only its leading space escaped.
						if (isKey || i == 0)
							sb.Append('\\');
						sb.Append(c);
						break;
					default:
						// Latin-1 cannot hold these characters, so they become a backslash, 'u'
						// and four uppercase hex digits, which Unescape reads back.
						if (c > 0xFF)
							sb.Append("\\u").Append(((int)c).ToString("X4"));
						else
							sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		public static void LoadFromXML(Hashtable table, Stream stream)
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			// The DOCTYPE that SaveToXML writes is skipped, and with no resolver nothing external
			// is fetched.
			settings.DtdProcessing = DtdProcessing.Ignore;
			settings.XmlResolver = null;
			using (XmlReader reader = XmlReader.Create(stream, settings))
			{
				while (reader.Read())
				{
					// Only entry elements are read; the comment element and any other element are
					// passed over.
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "entry")
					{
						String key = reader.GetAttribute("key");
						String value = reader.IsEmptyElement ? "" : reader.ReadElementContentAsString();
						table.Put(key, value);
					}
				}
			}
		}

		public static void SaveToXML(Hashtable table, Stream stream, String comment)
		{
			// UTF-8 without a byte-order mark.
			SaveToXML(table, stream, comment, new UTF8Encoding(false));
		}

		public static void SaveToXML(Hashtable table, Stream stream, String comment, Encoding encoding)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = encoding;
			settings.Indent = true;
			// Leaves the caller's stream open after the using block disposes the writer.
			settings.CloseOutput = false;
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartDocument(false);
				writer.WriteDocType("properties", null, "http://java.sun.com/dtd/properties.dtd", null);
				writer.WriteStartElement("properties");
				if (comment != null)
					writer.WriteElementString("comment", comment);
				Enumeration keys = table.Keys();
				while (keys.HasMoreElements())
				{
					object key = keys.NextElement();
					writer.WriteStartElement("entry");
					writer.WriteAttributeString("key", key.ToString());
					writer.WriteString(table.Get(key).ToString());
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
		}
	}
}
