/*
 * Loads an XML sentence-text document into a SentenceText bound to a rulebase. A file path is
 * opened as a stream, the stream is buffered and read as StAX events with external entities turned
 * off, and the root element's xml:lang sets the language. Each child of the root is dispatched by
 * its local name: attribute text goes to a boolean or value phrase parser depending on the
 * attribute's type, relationship text to its own parser, and event-text and string elements become
 * keyed entries. Each overload closes what it opened and ignores errors while closing, and StAX
 * errors reach callers as IOException.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Xsl;

namespace Oracle.Determinations.Engine.Local
{
	using File = Oracle.Determinations.Masquerade.IO.File;
	using FileInputStream = Oracle.Determinations.Masquerade.IO.FileInputStream;
	using IOException = Oracle.Determinations.Masquerade.IO.IOException;
	using InputStream = Oracle.Determinations.Masquerade.IO.InputStream;
	using BufferedInputStream = Oracle.Determinations.Masquerade.IO.BufferedInputStream;
	using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
	using ArrayMap = Oracle.Determinations.Engine.Util.ArrayMap;
	using QName = Oracle.Determinations.Masqueradex.Xml.Namespace.QName;
	using XMLInputFactory = Oracle.Determinations.Masqueradex.Xml.Stream.XMLInputFactory;
	using XMLEventReader = Oracle.Determinations.Masqueradex.Xml.Stream.XMLEventReader;
	using XMLEvent = Oracle.Determinations.Masqueradex.Xml.Stream.Events.XMLEvent;
	using StartElement = Oracle.Determinations.Masqueradex.Xml.Stream.Events.StartElement;
	using RBAttr = Oracle.Determinations.Masqueradex.Xml.Stream.Events.RBAttr;
	using XMLStreamException = Oracle.Determinations.Masqueradex.Xml.Stream.XMLStreamException;

	internal static class SentenceTextLoader
	{

		/// <summary>
		/// Clark notation: the braces hold the standard XML namespace, so this matches the xml:lang
		/// attribute whatever prefix-free form the parser reports.
		/// </summary>
		private static readonly QName QNAME_XML_LANG = QName.ValueOf("{http://www.w3.org/XML/1998/namespace}lang");
		private static readonly QName QNAME_ATTRIBUTE_ID = QName.ValueOf("attr-id");
		private static readonly QName QNAME_RELATIONSHIP_ID = QName.ValueOf("relationship-id");
		private static readonly QName QNAME_ENTITY = QName.ValueOf("entity");
		private static readonly QName QNAME_KEY = QName.ValueOf("key");
		private static readonly QName QNAME_ID = QName.ValueOf("id");

		/// <summary>
		/// Buffer size, in bytes, for the stream handed to the XML reader.
		/// </summary>
		private const int BUFFER_SIZE = 8192;

		/// <summary>
		/// If the file cannot be opened, stream stays null and the finally block skips the close,
		/// so the opening error propagates unchanged.
		/// </summary>
		internal static SentenceText LoadSentenceText(File path, LocalRulebase rulebase)
		{
			FileInputStream stream = null;
			try
			{
				stream = new FileInputStream(path);
				return LoadSentenceText((InputStream) stream, rulebase);
			}
			finally
			{
				if (stream != null)
				{
					try
					{
						stream.Close();
					}
					catch (IOException)
					{
						// this is okay to swallow here
					}
				}
			}
		}

		internal static SentenceText LoadSentenceText(InputStream stream, LocalRulebase rulebase)
		{
			XMLInputFactory factory = XMLInputFactory.NewInstance();
			// This standard StAX property stops the parser from resolving external entities, so a
			// document cannot pull in outside content while it is read.
			factory.SetProperty("javax.xml.stream.isSupportingExternalEntities", Oracle.Determinations.Masquerade.Lang.Boolean.FALSE);
			BufferedInputStream bufferedStream = new BufferedInputStream(stream, BUFFER_SIZE);
			try
			{
				XMLEventReader reader = factory.CreateXMLEventReader((InputStream) bufferedStream);
				return LoadSentenceText(reader, rulebase);
			}
			catch (XMLStreamException e)
			{
				// Only the exception's type and message are kept; the original exception is not
				// attached to the IOException.
				throw new IOException("Caught " + e.GetType() + ": " + e.Message);
			}
			finally
			{
				try
				{
					bufferedStream.Close();
				}
				catch (IOException)
				{
					// see previous try/catch statement for reasoning
				}
			}
		}

		/// <summary>
		/// Every branch of the loop must leave the reader on the end tag of the child it handled,
		/// because NextTag then moves to the next sibling; the loop ends when NextTag reaches the
		/// root's end tag. The reader is closed in all cases, with close errors ignored.
		/// </summary>
		private static SentenceText LoadSentenceText(XMLEventReader reader, LocalRulebase rulebase)
		{
			try
			{
				SentenceText result = new SentenceText(rulebase);
				// A leading StartDocument event is consumed only if present, so a reader already
				// past it also works.
				XMLEvent peek = reader.Peek();
				if (peek.IsStartDocument())
				{
					reader.NextEvent();
				}
				StartElement element = StAXUtilities.NextStartTag(reader);
				// With no xml:lang on the root, the locale is set from an empty string.
				string language = "";
				RBAttr attr = element.GetAttributeByName(QNAME_XML_LANG);
				if (attr != null)
				{
					language = attr.GetValue();
				}
				result.SetLanguageLocale(language);
				// NextTag skips whitespace between elements and returns the next start or end tag;
				// any other content between siblings raises an XMLStreamException, which is
				// rethrown as IOException below.
				for (XMLEvent ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
				{
					element = ev.AsStartElement();
					if ("attribute".Equals(element.GetName().GetLocalPart()))
					{
						ParseAttributeText(reader, rulebase, element, result);
					}
					else if ("relationship".Equals(element.GetName().GetLocalPart()))
					{
						ParseRelationshipText(reader, rulebase, element, result);
					}
					else if ("event-text".Equals(element.GetName().GetLocalPart()))
					{
						// The key attribute is read without a null check, unlike xml:lang, so
						// event-text elements are expected to carry it.
						string key = element.GetAttributeByName(QNAME_KEY).GetValue();
						string text = StAXUtilities.GetTextData(reader);
						ProcessEventText(key, text, result);
						StAXUtilities.NextEndTag(reader);
					}
					else if ("string".Equals(element.GetName().GetLocalPart()))
					{
						string key = element.GetAttributeByName(QNAME_KEY).GetValue();
						string text = StAXUtilities.GetTextData(reader);
						ProcessString(key, text, result);
						StAXUtilities.NextEndTag(reader);
					}
					else
					{
						// An unknown top-level element stops the whole load, since it is rethrown
						// as IOException with the element name in the message.
						throw new XMLStreamException("Unexpected element encountered when parsing STXT " + element.GetName().GetLocalPart());
					}
				}
				return result;
			}
			catch (XMLStreamException e)
			{
				throw new IOException("Caught exception " + e.GetType() + ": " + e.Message);
			}
			finally
			{
				try
				{
					reader.Close();
				}
				catch (XMLStreamException)
				{
				}
			}
		}

		/// <summary>
		/// Resolves the owning entity by name and the attribute by id within that entity. An
		/// attribute the entity lacks is logged, and its whole element is skipped so the rest of
		/// the document still loads.
		/// </summary>
		private static void ParseAttributeText(XMLEventReader reader, LocalRulebase rulebase, StartElement attribute, SentenceText stxt)
		{
			string attributeId = attribute.GetAttributeByName(QNAME_ATTRIBUTE_ID).GetValue();
			string entityName = attribute.GetAttributeByName(QNAME_ENTITY).GetValue();
			LocalEntity entity = (LocalEntity) rulebase.GetEntity(entityName);
			LocalAttribute attr = entity.GetLocalAttribute(attributeId);
			if (attr == null)
			{
				EngineLoggingManager.INSTANCE.LogSTXTLoaderMissingAttribute(entity, attributeId);
			}

			if (attr == null)
			{
				StAXUtilities.SkipToEndElement(reader);
				return;
			}

			// Boolean attributes take the positive/negative phrase form; every other value type
			// takes the value phrase form, which adds unknown, text and validation messages.
			if (attr.GetValueType() == HaleyType.BOOLEAN)
			{
				ParseBooleanAttribute(reader, rulebase, attr, stxt);
			}
			else
			{
				ParseValueAttribute(reader, rulebase, attr, stxt);
			}
		}
		/// <summary>
		/// Accepts only basic and third-person children, and inside third-person only text; the
		/// short tp alias accepted for attributes is not accepted here. The collected phrases are
		/// registered against the relationship looked up by id and entity name.
		/// </summary>
		private static void ParseRelationshipText(XMLEventReader reader, LocalRulebase rulebase, StartElement attribute, SentenceText stxt)
		{
			string relationshipId = attribute.GetAttributeByName(QNAME_RELATIONSHIP_ID).GetValue();
			string entityName = attribute.GetAttributeByName(QNAME_ENTITY).GetValue();
			LocalEntity entity = (LocalEntity) rulebase.GetEntity(entityName);
			LocalRelationship relationship = (LocalRelationship) rulebase.GetRelationship(relationshipId, entityName);

			SentenceRelationshipPhrases phrases = new SentenceRelationshipPhrases();
			for (XMLEvent ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
			{
				StartElement element = ev.AsStartElement();
				string localName = element.GetName().GetLocalPart();
				if ("basic".Equals(localName))
				{
					string text = StAXUtilities.GetTextData(reader);
					phrases.SetBasic(text);
					StAXUtilities.NextEndTag(reader);
				}
				else if ("third-person".Equals(localName))
				{
					// The inner loop reuses ev, so when it ends on the third-person end tag, the
					// outer NextTag moves on to the next child.
					for (ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
					{
						element = ev.AsStartElement();
						localName = element.GetName().GetLocalPart();
						if ("text".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							phrases.SetText(text);
							StAXUtilities.NextEndTag(reader);
						}
						else
						{
							throw new IllegalArgumentException("Unexpected element inside boolean STXT attribute: " + localName);
						}
					}
				}
				else
				{
					throw new IllegalArgumentException("Unexpected element inside boolean STXT attribute: " + localName);
				}
			}
			stxt.AddPhrases(relationship, phrases);
		}

		/// <summary>
		/// Builds the boolean phrase set from basic, third-person (or tp) and second-person (or sp)
		/// children. Third-person text fills the main phrase set directly, while each second-person
		/// block gets its own phrase set, keyed by its id attribute, and these are attached to the
		/// main set only at the end.
		/// </summary>
		private static void ParseBooleanAttribute(XMLEventReader reader, LocalRulebase rulebase, LocalAttribute attr, SentenceText stxt)
		{
			SentenceBooleanPhrases phrases = new SentenceBooleanPhrases();
			ArrayMap sp = null;
			for (XMLEvent ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
			{
				StartElement element = ev.AsStartElement();
				string localName = element.GetName().GetLocalPart();
				if ("basic".Equals(localName))
				{
					string text = StAXUtilities.GetTextData(reader);
					phrases.SetBasic(text);
					StAXUtilities.NextEndTag(reader);
				}
				else if ("third-person".Equals(localName) || "tp".Equals(localName))
				{
					for (ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
					{
						element = ev.AsStartElement();
						localName = element.GetName().GetLocalPart();
						if ("positive".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								phrases.SetPositive(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("negative".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								phrases.SetNegative(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("question".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								phrases.SetQuestion(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("uncertain".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								phrases.SetUncertain(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else
						{
							throw new IllegalArgumentException("Unexpected element inside boolean STXT attribute: " + localName);
						}
					}
				}
				else if ("second-person".Equals(localName) || "sp".Equals(localName))
				{
					string supportingAttrId = element.GetAttributeByName(QNAME_ID).GetValue();
					SentenceBooleanPhrases spPhrases = new SentenceBooleanPhrases();

					// The supporting attribute is looked up on the same entity first and then on
					// the rulebase's global entity; when found, it is marked as supporting second
					// person. The phrases are stored under the id even if neither lookup finds it.
					LocalAttribute supportingAttribute = attr.GetLocalEntity().GetLocalAttribute(supportingAttrId);
					if (supportingAttribute == null)
					{
						supportingAttribute = (LocalAttribute) attr.GetLocalEntity().GetRulebase().GetGlobalEntity().GetAttribute(supportingAttrId);
					}
					if (supportingAttribute != null)
					{
						supportingAttribute.SetSupportsSecondPerson();
					}

					for (ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
					{
						element = ev.AsStartElement();
						localName = element.GetName().GetLocalPart();
						if ("positive".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								spPhrases.SetPositive(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("negative".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								spPhrases.SetNegative(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("question".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								spPhrases.SetQuestion(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("uncertain".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								spPhrases.SetUncertain(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else
						{
							throw new IllegalArgumentException("Unexpected element inside boolean STXT attribute: " + localName);
						}
					}
					// The map is created only on the first second-person block, so attributes
					// without one carry no map at all.
					if (sp == null)
					{
						sp = new ArrayMap();
					}
					sp.Put(supportingAttrId, spPhrases);
				}
				else
				{
					throw new IllegalArgumentException("Unexpected element inside boolean STXT attribute: " + localName);
				}
			}

			// Second-person text is attached only when at least one block was read, and the map is
			// trimmed to its entry count before it is handed over.
			if (sp != null && !sp.IsEmpty())
			{
				sp.TrimToSize();
				phrases.SetSecondPersonText(sp);
			}
			stxt.AddPhrases(attr, phrases);
		}

		/// <summary>
		/// Mirrors the boolean parser but reads positive, question, uncertain, unknown and text,
		/// with no negative; a validation-message child is also allowed.
		/// </summary>
		private static void ParseValueAttribute(XMLEventReader reader, LocalRulebase rulebase, LocalAttribute attr, SentenceText stxt)
		{
			SentenceValuePhrases valuePhrases = new SentenceValuePhrases();
			ArrayMap sp = null;

			for (XMLEvent ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
			{
				StartElement element = ev.AsStartElement();
				string localName = element.GetName().GetLocalPart();
				if ("basic".Equals(localName))
				{
					string text = StAXUtilities.GetTextData(reader);
					valuePhrases.SetBasic(text);
					StAXUtilities.NextEndTag(reader);
				}
				else if ("third-person".Equals(localName) || "tp".Equals(localName))
				{
					for (ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
					{
						element = ev.AsStartElement();
						localName = element.GetName().GetLocalPart();
						if ("positive".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								valuePhrases.SetPositive(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("question".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								valuePhrases.SetQuestion(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("uncertain".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								valuePhrases.SetUncertain(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("unknown".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								valuePhrases.SetUnknown(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("text".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								valuePhrases.SetText(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else
						{
							throw new IllegalArgumentException("Unexpected element inside value STXT attribute: " + localName);
						}
					}
				}
				else if ("second-person".Equals(localName) || "sp".Equals(localName))
				{
					string supportingAttrId = element.GetAttributeByName(QNAME_ID).GetValue();
					SentenceValuePhrases spPhrases = new SentenceValuePhrases();

					// Same two-step lookup as for boolean attributes: the owning entity first,
					// then the global entity, marking the attribute as supporting second person
					// when found.
					LocalAttribute supportingAttribute = attr.GetLocalEntity().GetLocalAttribute(supportingAttrId);
					if (supportingAttribute == null)
					{
						supportingAttribute = (LocalAttribute) attr.GetLocalEntity().GetRulebase().GetGlobalEntity().GetAttribute(supportingAttrId);
					}
					if (supportingAttribute != null)
					{
						supportingAttribute.SetSupportsSecondPerson();
					}

					for (ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
					{
						element = ev.AsStartElement();
						localName = element.GetName().GetLocalPart();
						if ("positive".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								spPhrases.SetPositive(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("question".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								spPhrases.SetQuestion(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("uncertain".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								spPhrases.SetUncertain(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("unknown".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								spPhrases.SetUnknown(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else if ("text".Equals(localName))
						{
							string text = StAXUtilities.GetTextData(reader);
							if (attr != null)
							{
								spPhrases.SetText(text);
							}
							StAXUtilities.NextEndTag(reader);
						}
						else
						{
							throw new IllegalArgumentException("Unexpected element inside value STXT attribute: " + localName);
						}
					}
					if (sp == null)
					{
						sp = new ArrayMap();
					}
					sp.Put(supportingAttrId, spPhrases);
				}
				else if ("validation-message".Equals(localName))
				{
					string text = StAXUtilities.GetTextData(reader);
					// Validation messages are stored on the SentenceText under the attribute's
					// name, not in the phrase set.
					stxt.SetUserValidationMessage(attr.GetName(), text);
					StAXUtilities.NextEndTag(reader);
				}
				else
				{
					throw new IllegalArgumentException("Unexpected element inside value STXT attribute: " + localName);
				}
			}

			if (sp != null && !sp.IsEmpty())
			{
				sp.TrimToSize();
				valuePhrases.SetSecondPersonText(sp);
			}
			stxt.AddPhrases(attr, valuePhrases);
		}

		private static void ProcessEventText(string key, string text, SentenceText stxt)
		{
			stxt.SetEventText(key, text);
		}

		/// <summary>
		/// Maps each fixed, case-sensitive key to the matching default text; the unknown- and
		/// uncertain- keys store text per value type. A key matching none of these is ignored
		/// without error.
		/// </summary>
		private static void ProcessString(string key, string text, SentenceText stxt)
		{
			if (key.Equals("true"))
			{
				stxt.SetTrue(text);
			}
			else if (key.Equals("false"))
			{
				stxt.SetFalse(text);
			}
			else if (key.Equals("uncertain"))
			{
				stxt.SetDefaultUncertain(text);
			}
			else if (key.Equals("unknown"))
			{
				stxt.SetDefaultUnknown(text);
			}
			else if (key.Equals("unknown-boolean"))
			{
				stxt.SetUnknownForType(HaleyType.BOOLEAN, text);
			}
			else if (key.Equals("unknown-text"))
			{
				stxt.SetUnknownForType(HaleyType.TEXT, text);
			}
			else if (key.Equals("unknown-number"))
			{
				stxt.SetUnknownForType(HaleyType.NUMBER, text);
			}
			else if (key.Equals("unknown-currency"))
			{
				stxt.SetUnknownForType(HaleyType.CURRENCY, text);
			}
			else if (key.Equals("unknown-date"))
			{
				stxt.SetUnknownForType(HaleyType.DATE, text);
			}
			else if (key.Equals("unknown-datetime"))
			{
				stxt.SetUnknownForType(HaleyType.DATETIME, text);
			}
			else if (key.Equals("unknown-timeofday"))
			{
				stxt.SetUnknownForType(HaleyType.TIME_OF_DAY, text);
			}
			else if (key.Equals("uncertain-boolean"))
			{
				stxt.SetUncertainForType(HaleyType.BOOLEAN, text);
			}
			else if (key.Equals("uncertain-text"))
			{
				stxt.SetUncertainForType(HaleyType.TEXT, text);
			}
			else if (key.Equals("uncertain-number"))
			{
				stxt.SetUncertainForType(HaleyType.NUMBER, text);
			}
			else if (key.Equals("uncertain-currency"))
			{
				stxt.SetUncertainForType(HaleyType.CURRENCY, text);
			}
			else if (key.Equals("uncertain-date"))
			{
				stxt.SetUncertainForType(HaleyType.DATE, text);
			}
			else if (key.Equals("uncertain-datetime"))
			{
				stxt.SetUncertainForType(HaleyType.DATETIME, text);
			}
			else if (key.Equals("uncertain-timeofday"))
			{
				stxt.SetUncertainForType(HaleyType.TIME_OF_DAY, text);
			}
			else if (key.Equals("male"))
			{
				stxt.SetMale(text);
			}
			else if (key.Equals("female"))
			{
				stxt.SetFemale(text);
			}
		}
	}

}
