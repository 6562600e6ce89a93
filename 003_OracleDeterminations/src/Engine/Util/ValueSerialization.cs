/*
 * Turns engine values into two stored forms and back: a compact binary stream and XML elements.
 * Null stands for unknown and Uncertain.INSTANCE for uncertain; booleans, strings, dates and
 * doubles are the plain kinds, and TemporalValue holds a first value plus dated change points.
 * WriteValue and ReadValue share the type codes and must read and write each field in the same
 * order. WriteValueXml and ReadValueXml pair up the same way, with element names in place of
 * codes. AttributeValueToString and ParseAttributeValue convert single values to and from text,
 * and the XML number path goes through both.
 */
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Stream;
using Oracle.Determinations.Util.Xml;

namespace  Oracle.Determinations.Engine.Util
{
	
	/// <summary> Utilities for reading and writing value data, e.g.
	/// to a compiled bundle.
	/// 
	/// </summary>
	public static class ValueSerialization
	{
		
		// code used for writing value data
		public const int UNKNOWN = 0;
		/// <summary>
		/// ReadValue reads each code back as one unsigned byte and switches on these same
		/// constants, so every code must stay distinct and fit in 0 to 255.
		/// </summary>
		public const int UNCERTAIN = 1;
		public const int TRUE = 2;
		public const int FALSE = 3;
		public const int DATE = 4;
		public const int STRING = 5;
		public const int DOUBLE = 6;
		public const int TEMPORAL = 7;
		
		
		//=================================================
		
		/// <summary> Write the value to the provided output.
		/// 
		/// </summary>
		/// <param name="output">
		/// </param>
		/// <param name="value">
		/// </param>
		/// <throws>  IOException </throws>
		public static void  WriteValue(DataOutput output, System.Object value)
		{
			// Unknown is stored as the code alone with no payload, and ReadValue maps it back to
			// null.
			if (value == null)
			{
				output.Write(UNKNOWN);
				return ;
			}
			
			// This is a reference comparison with the shared uncertain marker, and reading returns
			// that same marker instance.
			if (value == Uncertain.INSTANCE)
			{
				output.Write(UNCERTAIN);
				return ;
			}
			
			// Each boolean is carried entirely by its type code, so no payload follows TRUE or
			// FALSE.
			if (Boolean.TRUE.Equals(value))
			{
				output.Write(TRUE);
				return ;
			}
			
			if (Boolean.FALSE.Equals(value))
			{
				output.Write(FALSE);
				return ;
			}
			
			if (value is System.String)
			{
				output.Write(STRING);
				output.WriteUTF((System.String) value);
				return ;
			}
			
			if (value is Date)
			{
				output.Write(DATE);
				// The date is stored as the long from GetTime, and ReadValue rebuilds it with new
				// Date(ReadLong()).
				output.WriteLong(((Date) value).GetTime());
				return ;
			}
			
			if (value is Double)
			{
				output.Write(DOUBLE);
				output.WriteDouble(((Double) value).DoubleValue());
				return ;
			}
			
			if (value is TemporalValue)
			{
				TemporalValue temporal = (TemporalValue) value;
				
				// The layout is the code, the value at index 0 written recursively with its own
				// code, an int count of Size() - 1, and then one int date and a recursive value
				// for each later index. For example, three entries give code, v0, 2, d1, v1, d2,
				// v2. Index 0 has no date written.
				output.Write(TEMPORAL);
				WriteValue(output, temporal.GetValue(0));
				
				output.WriteInt(temporal.Size() - 1);
				for (int n = 1; n < temporal.Size(); ++n)
				{
					output.WriteInt(temporal.GetDate(n).GetDateValue());
					WriteValue(output, temporal.GetValue(n));
				}
				
				return ;
			}
			
			// Any other type raises IllegalArgumentException, because it has no binary code.
			throw new IllegalArgumentException("unsupported value type for serialisation");
		}
		
		/// <summary> Write the value to the xml stream.
		/// 
		/// </summary>
		/// <param name="value">
		/// </param>
		/// <throws>  XMLStreamException </throws>
		public static void  WriteValueXml(XMLStreamWriter writer, System.Object value)
		{
			if (value == null)
			{
				writer.WriteEmptyElement("unknown-val");
				return ;
			}
			
			if (value == Uncertain.INSTANCE)
			{
				writer.WriteEmptyElement("uncertain-val");
				return ;
			}
			
			if (value is TemporalValue)
			{
				TemporalValue temporal = (TemporalValue) value;
				// The XML has no wrapper element for a temporal value: the first value is written
				// as an ordinary element and each later point follows as a sibling change-point.
				// ReadValueXml rebuilds the TemporalValue from those siblings.
				WriteValueXml(writer, temporal.GetValue(0));
				for (int n = 1; n < temporal.Size(); ++n)
				{
					writer.WriteStartElement("change-point");
					// The date attribute uses ChangePointDate.ToString, and the reader parses it
					// with ChangePointDate.FromString.
					writer.WriteAttribute("date", temporal.GetDate(n).ToString());
					
					WriteValueXml(writer, temporal.GetValue(n));
					
					writer.WriteEndElement();
				}
				return ;
			}
			
			if (value is Double)
			{
				writer.WriteStartElement("number-val");
				// AttributeValueToString uses the invariant culture, so the decimal separator does
				// not depend on the machine's locale.
				writer.WriteCharacters(AttributeValueToString(value));
				writer.WriteEndElement();
				return ;
			}
			
			if (value is Boolean)
			{
				writer.WriteStartElement("boolean-val");
				if (Boolean.TRUE.Equals(value))
					writer.WriteCharacters("true");
				else
					writer.WriteCharacters("false");
				
				writer.WriteEndElement();
				return ;
			}
			
			if (value is Date)
			{
				Date date = (Date) value;
				writer.WriteStartElement("datetime-val");
				writer.WriteCharacters(HaleyDateFormat.FormatDateTimeISO(date));
				writer.WriteEndElement();
				return ;
			}
			
			if (value is System.String)
			{
				writer.WriteStartElement("text-val");
				
				// XMLUtilities.NeedsCDATA decides whether the text goes in a CDATA section or as
				// escaped characters.
				if (Oracle.Determinations.Util.Xml.XMLUtilities.NeedsCDATA((System.String) value))
					writer.WriteCData(value.ToString());
				else
					writer.WriteCharacters(value.ToString());
				
				writer.WriteEndElement();
				return ;
			}
			
			if (value is DeterminationsEngineTimeOfDay)
			{
				DeterminationsEngineTimeOfDay time = (DeterminationsEngineTimeOfDay) value;
				writer.WriteStartElement("time-val");
				writer.WriteCharacters(HaleyDateFormat.FormatTime(time));
				writer.WriteEndElement();
				return ;
			}
			
			// The value cannot be null here, because the null case returned at the top.
			throw new IllegalArgumentException("Unable to write xml for " + value.GetType().ToString());
		}
		
		//=================================================
		
		/// <summary> Read the value from the provided input.
		/// 
		/// </summary>
		/// <param name="input">
		/// </param>
		/// <returns> the value read.
		/// </returns>
		/// <throws>  IOException </throws>
		public static System.Object ReadValue(DataInput input)
		{
			// The code is read as an unsigned byte, so it matches the value that WriteValue wrote
			// with output.Write.
			int type = input.ReadUnsignedByte();
			switch (type)
			{
				
				case UNKNOWN: 
					return null;
				
				case UNCERTAIN: 
					return Uncertain.INSTANCE;
				
				case TRUE: 
					return Boolean.TRUE;
				
				case FALSE: 
					return Boolean.FALSE;
				
				case STRING: 
					return input.ReadUTF();
				
				case DATE: 
					return new Date(input.ReadLong());
				
				case DOUBLE: 
					
					return new Double(input.ReadDouble());
				
				case TEMPORAL: 
				{
						
						// The first value is read recursively and is followed by the count, then
						// by that many date-and-value pairs. A count of 0 gives a TemporalValue
						// with an empty change list.
						object val1 = ReadValue(input);
						List list = new ArrayList();
						int count = input.ReadInt();
						for (int n = 0; n < count; ++n)
						{
							ChangePointDate date2 = ChangePointDate.FromValue(input.ReadInt());
							object val2 = ReadValue(input);
							list.Add(new ChangePoint(date2, val2));
						}
						
						return new TemporalValue(val1, list);
					}
				
				
				
				default: 
					// An unknown code ends the read with IOException, and the code byte has
					// already been consumed.
					throw new IOException("unrecognised value type in input");
				
			}
		}
		
		/// <summary> Read the value from the xml stream.
		/// 
		/// </summary>
		/// <returns> the value read.
		/// </returns>
		/// <throws>  XMLStreamException </throws>
		public static System.Object ReadValueXml(XMLWalker parser)
		{
			System.Object result;
			
			// The value elements are tried in turn, and the first EnterElement that matches
			// decides the kind. If none matches, XMLStreamException is thrown.
			if (parser.EnterElement("unknown-val"))
			{
				result = null;
				parser.LeaveElement();
			}
			else if (parser.EnterElement("uncertain-val"))
			{
				result = Uncertain.INSTANCE;
				parser.LeaveElement();
			}
			else if (parser.EnterElement("number-val"))
			{
				// The numeric branch of ParseAttributeValue parses the text as a double using the
				// invariant culture.
				result = ParseAttributeValue(HaleyType.NUMBER, parser.GetString());
				parser.LeaveElement();
			}
			else if (parser.EnterElement("boolean-val"))
			{
				result = Boolean.FALSE;
				// Only the exact text "true" gives TRUE; any other text, including "True", gives
				// FALSE.
				if (parser.GetString().Equals("true"))
					result = Boolean.TRUE;
				parser.LeaveElement();
			}
			else if (parser.EnterElement("datetime-val"))
			{
				System.String str = parser.GetString();
				try
				{
					result = HaleyDateFormat.Parse(str);
				}
				catch (Oracle.Determinations.Masquerade.Lang.IllegalArgumentException e)
				{
					throw new XMLStreamException("Failed to parse '" + str + "' as a date in XML", e);
				}
				parser.LeaveElement();
			}
			else if (parser.EnterElement("time-val"))
			{
				System.String str = parser.GetString();
				try
				{
					result = HaleyDateFormat.ParseTime(str);
				}
				catch (Oracle.Determinations.Masquerade.Lang.IllegalArgumentException e)
				{
					throw new XMLStreamException("Failed to parse '" + str + "' as a time in XML", e);
				}
				parser.LeaveElement();
			}
			else if (parser.EnterElement("text-val"))
			{
				result = parser.GetString();
				parser.LeaveElement();
			}
			else
			{
				throw new XMLStreamException("Unable to read value from XML");
			}
			
			List change_points = null;
			// Change points are collected after whichever value element was read, with the inner
			// value read recursively. If none follow, the plain value is returned and no
			// TemporalValue is made.
			while (parser.EnterElement("change-point"))
			{
				if (change_points == null)
					change_points = new ArrayList();
				
				ChangePointDate date = ChangePointDate.FromString(parser.GetAttribute("date"));
				System.Object value = ReadValueXml(parser);
				change_points.Add(new ChangePoint(date, value));
				parser.LeaveElement();
			}
			
			if (change_points != null)
				return new TemporalValue(result, change_points);
			
			return result;
		}
		
		//=================================================
		
		/// <summary> Convert a value to a string.
		/// 
		/// </summary>
		/// <param name="value">
		/// </param>
		/// <returns>
		/// </returns>
		public static System.String AttributeValueToString(System.Object value)
		{
			if (value is System.String)
				return (System.String) value;
			if (value is Boolean)
			{
				if (!((Boolean) value).BooleanValue())
					return "false";
				return "true";
			}
			if (value is Date)
			{
				// Dates are converted to ISO format.
				Date date = (Date) value;
				return HaleyDateFormat.FormatDateTimeISO(date);
			}
			if (value is DeterminationsEngineTimeOfDay)
				return HaleyDateFormat.FormatTime((DeterminationsEngineTimeOfDay) value);
			// Every Number goes through DoubleValue with the invariant culture, so 1.5 becomes
			// "1.5" in any locale.
			if (value is Number)
				return ((Number) value).DoubleValue().ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			throw new IllegalArgumentException("Unsupported value type");
		}
		
		/// <summary> Parse a string into a value that is valid for the entity instance
		/// attribute.
		/// It is acceptable for value to be null.
		/// It will *not* be normalized when parsed; string attributes will
		/// be parsed as-is ... i.e., <em> not </em> calling String.trim().
		/// </summary>
		/// <param name="valueStr">
		/// </param>
		/// <param name="type">
		/// </param>
		/// <returns> a value of the appropriate type, based on the attribute's type
		/// </returns>
		public static System.Object ParseAttributeValue(sbyte type, System.String valueStr)
		{
			switch (type)
			{
				
				case HaleyType.TEXT:
					// Text is returned unchanged, with no trimming, and null passes through.
					return valueStr;
				
				case HaleyType.BOOLEAN:
					// The comparisons are exact and case-sensitive, so "TRUE" or " true" raises
					// IllegalArgumentException.
					if (valueStr.Equals("true"))
						return Boolean.TRUE;
					if (valueStr.Equals("false"))
						return Boolean.FALSE;
					throw new IllegalArgumentException("Unrecognised value for a boolean type");
				
				case HaleyType.DATE:
					return HaleyDateFormat.ParseDate(valueStr);
				
				case HaleyType.DATE_OR_DATETIME: 
				case HaleyType.DATETIME: 
					
					// DATE_OR_DATETIME and DATETIME share the full date-time parser, while DATE
					// uses ParseDate.
					return HaleyDateFormat.Parse(valueStr); // Expects a fully-specified  
															// date and time.
				
				case HaleyType.TIME_OF_DAY:
					return HaleyDateFormat.ParseTime(valueStr);

				case HaleyType.NUMBER:
				case HaleyType.CURRENCY:
				case HaleyType.NUMBER_OR_CURRENCY:
					// All three numeric types give a Double parsed with the invariant culture, so
					// "1.5" is one and a half whatever the locale.
					return new Double(Double.ParseDouble(valueStr, System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
				
				default: 
					// Debug.Fail reports only in debug builds, and the break then reaches the
					// throw after the switch.
					System.Diagnostics.Debug.Fail("unrecognised entity instance attribute type");
					break;
				
			}
			throw new IllegalArgumentException("Unsupported/unrecognised value type");
		}
	}
}
