using Oracle.Determinations.Masquerade.IO;

using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Eval {

    /// <summary>
    /// An expression that tests one text expression for the presence of a substring.
    /// </summary>
    public sealed class ExpressionContains : NonConditionalSimpleExpression {
        /// <summary>
        /// Construct a new "contains" expression.
        /// </summary>
        /// <param name="textExpression"> the expression containing the text </param>
        /// <param name="substringExpression"> the expression containing the text sought </param>
        public ExpressionContains(Expression textExpression, Expression substringExpression)
            : base(textExpression, substringExpression) {

            // Both operands are checked at construction so a type mismatch surfaces when the rule
            // is built, not on every evaluation.
            if ((textExpression.GetValueType() & HaleyType.TEXT) == 0) {
                throw new IllegalArgumentException("Contains expression needs a text " + "expression as its first parameter, got " + HaleyType.ToString(textExpression.GetValueType()));
            }
            if ((substringExpression.GetValueType() & HaleyType.TEXT) == 0) {
                throw new IllegalArgumentException("Contains expression needs a text " + "expression as its second parameter, got " + HaleyType.ToString(substringExpression.GetValueType()));
            }
        }

        /// <summary>
        /// Returns true if and only if the first value contains the second value such
        /// that the second value is equal, ignoring case, to some contiguous subsequence of the first value.
        /// </summary>
        public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params) {
            bool contained = false;
            object p0 = Params[0];
            object p1 = Params[1];
            string text = (string)p0;
            string substring = (string)p1;
            // An empty substring never counts as contained, so "abc" contains "" is false. The
            // length check short-circuits before lowercasing both strings. Both sides are
            // lowercased, so "Hello World" contains "WORLD" is true.
            if ((text.Length >= substring.Length) && substring.Length > 0 && text.ToLower().IndexOf(substring.ToLower()) >= 0) {
                contained = true;
            }
            return Boolean.ValueOf(contained);
        }

        /// <returns> Boolean </returns>
        public override sbyte GetValueType() {
            return HaleyType.BOOLEAN;
        }

        public override string ToString() {
            return "ExpressionContains { text = " + m_SubExpressions[0] + " ; substring = " + m_SubExpressions[1] + " }";
        }
    }
}
