/*
 * Joins the evaluated values of its child expressions into one text value, formatting each in
 * child order and appending it to a single buffer. Children that are attribute references pass
 * their attribute to FormatterWrapper.FormatValue; every other child is formatted by its value
 * type alone. The result type is always text, and the expression reports the custom formatter
 * feature.
 */
using System;

using Oracle.Determinations.Masquerade;

using StringBuffer = Oracle.Determinations.Masquerade.Lang.StringBuffer;

namespace Oracle.Determinations.Engine.Local.Eval
{
    /// <description>
    /// INTERNAL CLASS. DO NOT CALL THIS CLASS.
    /// <para>
    /// This class performs string concatenation dynamically in determinations.
    /// </para>
    /// </description>
    public sealed class ExpressionConcatenate : NonConditionalSimpleExpression
    {
        public ExpressionConcatenate(Expression[] children)
            : base(children)
        {
        }

        public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, Object[] Params)
        {
            // The session is cast to LocalSession because the formatter takes it with every value.
            LocalSession session = (LocalSession) instance.GetSession();

            StringBuffer buf = new StringBuffer();

            // Params[i] holds the evaluated value of child i, so the loop pairs each value with
            // its own child expression and takes that child's value type from it.
            int len = Params.Length;
            for (int i = 0; i < len; i++)
            {
                Expression childExpr = m_SubExpressions[i];
                sbyte childType = childExpr.GetValueType();
                Object value = Params[i];
                // Only attribute reference children hand over a LocalAttribute; the rest pass null
                // as the attribute.
                if (childExpr is ExpressionAttributeRef)
                {
                    LocalAttribute attr = ((ExpressionAttributeRef) childExpr).GetAttribute();
                    buf.Append(FormatterWrapper.FormatValue(session, childType, value, attr));
                }
                else
                    buf.Append(FormatterWrapper.FormatValue(session, childType, value, null));
            }

            return buf.ToString();
        }

        public override sbyte GetValueType()
        {
            return HaleyType.TEXT;
        }
        

        public override short GetFeatures()
        {
            return Features.CUSTOM_FORMATTER_CALL;
        }

        public override String ToString()
        {
            return "ExpressionConcatenate { children = " + m_SubExpressions + " }";
        }
    }
}
