/*
 * Holds the alternative phrasings of one boolean sentence as plain strings, each read and written
 * through an accessor pair, together with a map of second-person text. The map starts as a shared
 * empty map and its setter refuses null, so Equals, GetHashCode and ToString use it without null
 * checks. Equality and hashing are built from the positive, question, negative and uncertain
 * phrases and the map.
 */
using System;

using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local
{
    /// <summary>
    /// <para><code>SentenceBooleanPhrases</code> provide alternative representations of Boolean sentences. 
    /// Rather than represent a <code>true</code> value as the single word <code>true</code>, for example, 
    /// we can alternatively represent it with a phrase.</para>
    /// </summary>
    internal sealed class SentenceBooleanPhrases : Serializable
    {
        private String basic;

        private String positive;

        private String question;

        private String negative;

        private String uncertain;

        /// <summary>
        /// Never null: it starts as the empty collections map and cannot be set to null.
        /// </summary>
        private Map secondPersonText;

        internal SentenceBooleanPhrases()
        {
            // Every instance without second-person text shares this map; SetSecondPersonText
            // replaces the reference instead of adding to it.
            this.secondPersonText = Collections.EMPTY_MAP;
        }

        public String GetBasic()
        {
            return basic;
        }
        public void SetBasic(string basic)
        {
            this.basic = basic;
        }

        internal String GetPositive()
        {
            return positive;
        }

        internal void SetPositive(String positive)
        {
            this.positive = positive;
        }

        internal String GetQuestion()
        {
            return question;
        }

        internal void SetQuestion(String question)
        {
            this.question = question;
        }

        internal String GetNegative()
        {
            return negative;
        }

        internal void SetNegative(String negative)
        {
            this.negative = negative;
        }

        internal String GetUncertain()
        {
            return uncertain;
        }

        internal void SetUncertain(String uncertain)
        {
            this.uncertain = uncertain;
        }

        public Map GetSecondPersonText()
        {
            return secondPersonText;
        }

        /// <summary>
        /// The map is stored by reference, so changes the caller makes to it afterwards are seen by
        /// this object.
        /// </summary>
        public void SetSecondPersonText(Map secondPersonText)
        {
            if (secondPersonText == null)
            {
                // Rejecting null keeps the never-null rule that Equals, GetHashCode and ToString
                // depend on.
                throw new NullPointerException("Second person text map cannot be null");
            }
            this.secondPersonText = secondPersonText;
        }

        public override bool Equals(Object o)
        {
            if (this == o)
            {
                return true;
            }
            // Requires the exact same runtime class, not merely an assignable one.
            if (o == null || GetType() != o.GetType())
            {
                return false;
            }

            SentenceBooleanPhrases that = (SentenceBooleanPhrases)o;

            // Each phrase comparison treats two nulls as equal and treats null against a string as
            // different.
            if (negative != null ? !negative.Equals(that.negative) : that.negative != null)
            {
                return false;
            }
            if (positive != null ? !positive.Equals(that.positive) : that.positive != null)
            {
                return false;
            }
            if (question != null ? !question.Equals(that.question) : that.question != null)
            {
                return false;
            }
            // Needs no null check, because the constructor and the setter keep both maps non-null.
            if (!secondPersonText.Equals(that.secondPersonText))
            {
                return false;
            }
            if (uncertain != null ? !uncertain.Equals(that.uncertain) : that.uncertain != null)
            {
                return false;
            }

            return true;
        }

		public override int GetHashCode()
		{
			// Combines the same fields as Equals with multiplier 31, so equal objects hash
			// equally. With every phrase null, the result is just the map's hash, since 31 times 0
			// stays 0 at each step.
			int result = positive != null ? positive.GetHashCode() : 0;
			result = 31 * result + (question != null ? question.GetHashCode() : 0);
			result = 31 * result + (negative != null ? negative.GetHashCode() : 0);
			result = 31 * result + (uncertain != null ? uncertain.GetHashCode() : 0);
			result = 31 * result + secondPersonText.GetHashCode();
			return result;
		}

		public override String ToString()
		{
			StringBuffer buf = new StringBuffer(90);
			buf.Append("SentenceBooleanPhrases { ");
			buf.Append("positive = ");
			buf.Append(positive);
			buf.Append(" ; question = ");
			buf.Append(question);
			buf.Append(" ; negative = ");
			buf.Append(negative);
			buf.Append(" ; uncertain = ");
			buf.Append(uncertain);
			// The second-person part is written only when the map has entries.
			if (!secondPersonText.IsEmpty())
			{
				buf.Append(" ; second-person text = ");
				buf.Append(secondPersonText.ToString());
			}
			buf.Append(" }");
			return buf.ToString();
		}

	} // class SentenceBooleanPhrases

}
