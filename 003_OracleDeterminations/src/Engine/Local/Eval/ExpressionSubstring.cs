using System;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Eval {
    /// <summary>
    /// An expression that takes the substring of a text value.  This expression has
    /// three sub-expressions: one to derive the text, one to derive the offset and
    /// one to derive the length of the desired substring.  It yields a String value
    /// on evaluation.  Out-of-bounds offsets and lengths are handled gracefully.
    /// </summary>
    public sealed class ExpressionSubstring : NonConditionalSimpleExpression {
        /// <summary>
        /// Create a new sub-string expression.
        /// </summary>
        /// <param name="textExpression">The expression from which a string is to be extracted.</param>
        /// <param name="offsetExpression">The expression yielding the offset of the string.</param>
        /// <param name="lengthExpression">The expression yielding the length of the string.</param>
        public ExpressionSubstring(Expression textExpression,
                                   Expression offsetExpression,
                                   Expression lengthExpression)
            : base(textExpression, offsetExpression, lengthExpression) {
            if ((textExpression.GetValueType() & HaleyType.TEXT) == 0) {
                throw new IllegalArgumentException(
                    "Substring expression needs a text expression as its first parameter, got "
                    + HaleyType.ToString(textExpression.GetValueType()));
            }
            // Offset and length accept either numeric type and are truncated by IntValue at
            // evaluation.
            if ((offsetExpression.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0) {
                throw new IllegalArgumentException(
                    "Substring expression needs a number as its offset parameter, got "
                    + HaleyType.ToString(offsetExpression.GetValueType()));
            }
            if ((lengthExpression.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0) {
                throw new IllegalArgumentException(
                    "Substring expression needs a number as its length parameter, got "
                    + HaleyType.ToString(lengthExpression.GetValueType()));
            }
        }

        public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, Object[] Params) {
            Object text = Params[0];
            Object offset = Params[1];
            Object length = Params[2];
            int start = ((Number)offset).IntValue();
            // The end is exclusive; for example offset 2 and length 3 on "abcdefg" give end 5 and
            // yield "cde".
            int end = start + ((Number)length).IntValue();
            string str = (string)text;
            int len = str.Length;
            // A negative offset is clamped to 0 after end was computed, so offset -2 with length 5
            // keeps end 3 and yields the first three characters.
            if (start < 0) {
                start = 0;
            }
            // A negative length or an offset at or past the end yields an empty string, not an
            // exception.
            if (end < start || start >= len) {
                return "";
            }
            // A length running past the text is cut to the text length.
            if (end > len) {
                end = len;
            }
            return JavaString.Substring(str, start, end);
        }

        public override sbyte GetValueType() {
            return HaleyType.TEXT;
        }

        public override String ToString() {
            return "ExpressionSubstring { Text = " + m_SubExpressions[0]
                + " ; offset = " + m_SubExpressions[1]
                + " ; length = " + m_SubExpressions[2] + " }";
        }
    }
}
