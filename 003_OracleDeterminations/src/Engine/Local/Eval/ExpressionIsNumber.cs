using Oracle.Determinations.Masquerade.IO;

using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Eval {

    /// <summary>
    /// An expression that tests whether a text expression is a number.
    /// <p>
    /// The text expression's value must be numeric in standard
    /// Java format, consisting of an optional mantissa, optional "E" or "e",
    /// optional exponent.
    /// </summary>
    public sealed class ExpressionIsNumber : NonConditionalSimpleExpression {
        /// <summary>
        /// Construct a new "is-number" expression.
        /// </summary>
        /// <param name="textExpression"> the expression that should evaluate to text </param>
        public ExpressionIsNumber(Expression textExpression)
            : base(textExpression) {

            // The bitwise test accepts any value type whose flags include TEXT, so a combined type
            // passes as long as the TEXT bit is set.
            if ((textExpression.GetValueType() & HaleyType.TEXT) == 0) {
                throw new IllegalArgumentException("IsNumber expression needs a text " + "expression as its parameter, got " + HaleyType.ToString(textExpression.GetValueType()));
            }
        }

        public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params) {
            object p0 = Params[0];
            // The constructor checked only the declared type; this cast assumes the evaluated
            // parameter is a string at runtime.
            string val = (string)p0;

            try {
                // The parsed value is discarded; only whether parsing succeeds matters.
                Double.ParseDouble(val);
            } catch (NumberFormatException) {
                // A parse failure yields false rather than propagating, so non-numeric text is an
                // ordinary answer, not an error.
                return Boolean.ValueOf(false);
            }

            return Boolean.ValueOf(true);
        }

        /// <returns> The value type: Boolean </returns>
        public override sbyte GetValueType() {
            return HaleyType.BOOLEAN;
        }

        public override string ToString() {
            return "ExpressionIsNumber { Text = " + m_SubExpressions[0] + " }";
        }
    }
}
