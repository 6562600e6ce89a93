/*
 * Tests whether one text value ends with another, ignoring letter case, and yields a boolean. The
 * constructor accepts only sub-expressions whose type includes the TEXT bit, so at evaluation time
 * both parameters are cast straight to String.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Engine.Local;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;

namespace Oracle.Determinations.Engine.Local.Eval {

		/// <summary> Ends With expression
		/// 
		/// precondition  = {textExpr}->HasType({HaleyType.TEXT})
		/// precondition  = {substringExpr}->HasType({HaleyType.TEXT})
		/// postcondition = {result}->HasType({HaleyType.BOOLEAN})
		/// invariant = {textExpr}->HasType({HaleyType.TEXT})
		/// </summary>
	
    public sealed class ExpressionEndsWith : NonConditionalSimpleExpression {

        public ExpressionEndsWith(Expression textExpression, Expression substringExpression) : base(textExpression, substringExpression) {
            if ((textExpression.GetValueType() & (HaleyType.TEXT)) == 0) {
                throw new IllegalArgumentException("EndsWith expression needs a text expression as its first parameter, got " + HaleyType.ToString(textExpression.GetValueType()));
            }
            if ((substringExpression.GetValueType() & (HaleyType.TEXT)) == 0) {
                throw new IllegalArgumentException("EndsWith expression needs a text expression as its second parameter, got " + HaleyType.ToString(substringExpression.GetValueType()));
            }
        }

        public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, Object[] Params) {
            bool result = false;
            Object textParam = Params[0];
            Object subParam = Params[1];
            // The ToLower calls need both values to be non-null strings, so a null value throws
            // instead of yielding false.
            String textStr = (String)textParam;
            String subStr = (String)subParam;
            // Both sides are lowered first, so 'Report.PDF' ending with 'pdf' gives true. An empty
            // substring matches any text.
            if (textStr.ToLower().EndsWith(subStr.ToLower())) {
                result = true;
            }
            // The result is boxed through Boolean.ValueOf to match the BOOLEAN type that
            // GetValueType reports.
            return (Boolean.ValueOf(result));
        }

        public override sbyte GetValueType() {
            return HaleyType.BOOLEAN;
        }

        public override String ToString() {
            return "ExpressionEndsWith { Text = " + m_SubExpressions[0] + " ; substring = " + m_SubExpressions[1] + " }";
        }
    }
}
