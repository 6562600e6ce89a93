/*
 * Holds one evaluated result together with a relevance flag, and round-trips both through an
 * "evaluation" XML element. Write emits the flag as an attribute and then the serialized value.
 * Read consumes them in that same order before leaving the element.
 */
using Oracle.Determinations.Engine.Util;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masqueradex.Xml.Stream;
using Oracle.Determinations.Util.Xml;

namespace Oracle.Determinations.Engine.Analytics
{
	public class MarkerEvaluation
	{
		private readonly object m_Result;
		private readonly bool m_IsRelevant;

		internal MarkerEvaluation(object result, bool isRelevant)
		{
			m_Result = result;
			m_IsRelevant = isRelevant;
		}

		// ReSharper disable once InconsistentNaming
		public virtual object GetResult()
		{
			return m_Result;
		}

		// ReSharper disable once InconsistentNaming
		public virtual bool IsRelevant()
		{
			return m_IsRelevant;
		}

		internal virtual void Write(XMLStreamWriter writer)
		{
			writer.WriteStartElement("evaluation");
			writer.WriteAttribute("relevant", m_IsRelevant ? "true" : "false");
			ValueSerialization.WriteValueXml(writer, m_Result);
			writer.WriteEndElement();
		}

		internal static MarkerEvaluation Read(XMLWalker parser)
		{
			parser.EnterRequiredElement("evaluation");
			// Only the exact text "true" counts as relevant; any other attribute value reads as
			// not relevant.
			bool isRelevant = parser.GetAttribute("relevant").Equals("true");
			object res = ValueSerialization.ReadValueXml(parser);
			parser.LeaveElement();
			return new MarkerEvaluation(res, isRelevant);
		}
	}
}
