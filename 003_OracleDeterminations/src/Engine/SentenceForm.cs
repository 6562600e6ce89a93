/*
 * Fixed set of named sentence forms that selects which wording of an attribute's text is produced,
 * such as BASIC or QUESTION.
 */
using System;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine {
    public sealed class SentenceForm : Serializable {
        public static readonly SentenceForm BASIC = new SentenceForm("Basic");
        public static readonly SentenceForm CURRENT = new SentenceForm("Current");
        public static readonly SentenceForm QUESTION = new SentenceForm("Question");
        public static readonly SentenceForm POSITIVE = new SentenceForm("Positive");
        public static readonly SentenceForm NEGATIVE = new SentenceForm("Negative");
        public static readonly SentenceForm UNCERTAIN = new SentenceForm("Uncertain");
        public static readonly SentenceForm UNKNOWN = new SentenceForm("Unknown");
        public static readonly SentenceForm TEXT = new SentenceForm("Text");

        private readonly string m_Value;

        /// <summary>
        /// The private constructor limits instances to the eight static fields. Equals is not
        /// overridden, so forms are compared by reference.
        /// </summary>
        private SentenceForm(String value) : base() {
            m_Value = value;
        }

        public string GetName() {
            return m_Value;
        }

        public override string ToString() {
            // Wraps the name in braces for diagnostics; GetName returns the bare name.
            return ("SentenceForm {" + m_Value + '}');
        }
    }
}
