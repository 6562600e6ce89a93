/*
 * Holds a pair of optional phrase strings, basic and text, set through plain accessors. Equality
 * and hashing compare both fields by value and treat nulls as equal only to null.
 */
namespace Oracle.Determinations.Engine.Local
{
    using System;
    using Masquerade.IO;
    using Masquerade.Lang;

    internal sealed class SentenceRelationshipPhrases : Serializable
    {
        private String basic;

        private String text;

        internal SentenceRelationshipPhrases() // allow only internal construction for now
        {
        }

        public String GetBasic()
        {
            return basic;
        }

        public void SetBasic(String basic)
        {
            this.basic = basic;
        }

        public String GetText()
        {
            return text;
        }

        public void SetText(String text)
        {
            this.text = text;
        }

        public override bool Equals(Object o)
        {
            if (this == o) return true;
            // The exact runtime type must match, so an instance of a subclass never equals an
            // instance of this class.
            if (o == null || GetType() != o.GetType()) return false;

            SentenceRelationshipPhrases that = (SentenceRelationshipPhrases) o;

            // The first operand is a null-aware comparison. Two null fields count as equal, and a
            // null never equals a non-null string.
            if (basic != null ? !basic.Equals(that.basic) : that.basic != null) return false;
            if (text != null ? !text.Equals(that.text) : that.text != null) return false;

            return true;
        }

        public override int GetHashCode()
        {
            int result = (basic != null ? basic.GetHashCode() : 0);
            // The result combines both fields in order with a multiplier of 31, and a null field
            // contributes 0. With both fields null, the hash is 0.
            result = 31 * result + (text != null ? text.GetHashCode() : 0);
            return result;
        }

        public override String ToString()
        {
            StringBuffer result = new StringBuffer();
            result.Append("SentenceRelationshipPhrases { ");
            result.Append("basic = '");
            result.Append(basic);
            result.Append("'; text = '");
            result.Append(text);
            result.Append("' }");
            return result.ToString();
        }
    }
}
