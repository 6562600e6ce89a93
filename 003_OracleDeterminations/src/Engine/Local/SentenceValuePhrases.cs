/*
 * Holds the text variants of one sentence value as settable fields: basic, positive, question,
 * plain text, uncertain and unknown forms, plus a map of second-person text. Equals and
 * GetHashCode compare every field except the basic form, so two objects that differ only in basic
 * text count as equal. ToString also leaves the basic form out. The second-person map is kept
 * non-null, so these methods use it without checks.
 */
using System;

using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local
{
	internal sealed class SentenceValuePhrases : Serializable
	{
		private string m_Basic;
		private string m_Positive;
		private string m_Question;
		private string m_Text;
		private string m_Uncertain;
		private string m_Unknown;
		/// <summary>
		/// Never null: it starts as Collections.EMPTY_MAP, and the setter rejects null.
		/// </summary>
		private Map    m_SecondPersonText;

		public SentenceValuePhrases()
		{
			m_SecondPersonText = Collections.EMPTY_MAP;
		}

		public string GetBasic()
		{
			return m_Basic;
		}

		public void SetBasic(string basic)
		{
			m_Basic = basic;
		}

		public string GetPositive()
		{
			return m_Positive;
		}

		public void SetPositive(string positive)
		{
			m_Positive = positive;
		}

		public string GetUncertain()
		{
			return m_Uncertain;
		}

		public void SetUncertain(string uncertain)
		{
			m_Uncertain = uncertain;
		}

		public string GetUnknown()
		{
			return m_Unknown;
		}

		public void SetUnknown(string unknown)
		{
			m_Unknown = unknown;
		}

		public string GetQuestion()
		{
			return m_Question;
		}

		public void SetQuestion(string question)
		{
			m_Question = question;
		}

		public string GetText()
		{
			return m_Text;
		}

		public void SetText(string text)
		{
			m_Text = text;
		}


		public Map GetSecondPersonText()
		{
			return m_SecondPersonText;
		}

		
		public void SetSecondPersonText(Map secondPersonText)
		{
			// Throws rather than storing null, which keeps m_SecondPersonText non-null for Equals,
			// GetHashCode and ToString.
			if (secondPersonText == null)
				throw new NullPointerException("Second person text map cannot be null");
			
			m_SecondPersonText = secondPersonText;
		}

		
		public override bool Equals(object o)
		{
			if (this == o)
				return true;

			// Requires the same runtime type, and null always gives false.
			if (o == null || GetType() != o.GetType())
				return false;

			SentenceValuePhrases svp = (SentenceValuePhrases)o;

			// Each string field is compared null-safely: two nulls match, but null against a value
			// does not.
			if (m_Positive != null ? !m_Positive.Equals(svp.m_Positive) : svp.m_Positive != null)
				return false;

			if (m_Uncertain != null ? !m_Uncertain.Equals(svp.m_Uncertain) : svp.m_Uncertain != null)
				return false;

			if (m_Unknown != null ? !m_Unknown.Equals(svp.m_Unknown) : svp.m_Unknown != null)
				return false;

			if (m_Question != null ? !m_Question.Equals(svp.m_Question) : svp.m_Question != null)
				return false;

			if (!m_SecondPersonText.Equals(svp.m_SecondPersonText))
				return false;

			return m_Text != null ? m_Text.Equals(svp.m_Text) : svp.m_Text == null;
		}

		
		public override int GetHashCode()
		{
			int result;

			// Combines the same fields that Equals compares, multiplying by 31 before each
			// addition, with a null field adding 0. With only m_Positive set to hash h, the result
			// is h·31⁵ plus the map's hash. Overflow wraps in the default unchecked context.
			result = (m_Positive != null ? m_Positive.GetHashCode() : 0);
			result = 31 * result + (m_Uncertain != null ? m_Uncertain.GetHashCode() : 0);
			result = 31 * result + (m_Unknown != null ? m_Unknown.GetHashCode() : 0);
			result = 31 * result + (m_Question != null ? m_Question.GetHashCode() : 0);
			result = 31 * result + (m_Text != null ? m_Text.GetHashCode() : 0);
			result = 31 * result + m_SecondPersonText.GetHashCode();

			return result;
		}

		
		public override string ToString()
		{
			// The capacity of 80 only presizes the buffer, and longer output grows it.
			StringBuffer buf = new StringBuffer(80);
			buf.Append("SentenceValuePhrases { positive = ");
			buf.Append(m_Positive);
			buf.Append(" ; question = ");
			buf.Append(m_Question);
			buf.Append(" ; uncertain = ");
			buf.Append(m_Uncertain);
			buf.Append(" ; unknown = ");
			buf.Append(m_Unknown);
			buf.Append(" ; text = ");
			buf.Append(m_Text);

			// The second-person part is printed only when the map has entries.
			if (!m_SecondPersonText.IsEmpty())
			{
				buf.Append(" ; second-person text = ");
				buf.Append(m_SecondPersonText.ToString());
			}
		
			buf.Append(" }");
		
			return buf.ToString();
		}
	}
}
