/*
 * Adds or subtracts two numeric sub-expressions. The constructor rejects unknown operator codes
 * and any operand whose type carries neither number nor currency bits, and it fixes the result
 * type once. Evaluation then receives the two operand values, computes the result through
 * LongDouble, passes it to ExpressionEvaluation.CheckArithmeticResult and returns it boxed as a
 * Double.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Util;
using Double = Oracle.Determinations.Masquerade.Lang.Double;

namespace Oracle.Determinations.Engine.Local.Eval {
		/// <summary> A simple binary expression that performs addition and subtraction upon numbers
		/// </summary>
		
    public sealed class ExpressionAddSubtract : NonConditionalSimpleExpression {

        public const sbyte ADD = 1;
        public const sbyte SUBTRACT = 2;

        private readonly sbyte m_Op;
        private readonly sbyte m_Type;

        public ExpressionAddSubtract(sbyte op, Expression left, Expression right) : base(left, right) {
            if (op < ADD || op > SUBTRACT) throw new IllegalArgumentException("Cannot decipher operator " + op);
            sbyte leftValueType = left.GetValueType();
            if ((leftValueType & (HaleyType.NUMBER_OR_CURRENCY)) == 0) throw new IllegalArgumentException("Cannot perform numeric expression on left expression with type " + HaleyType.ToString(leftValueType) + ": " + left);
            sbyte rightValueType = right.GetValueType();
            if ((rightValueType & (HaleyType.NUMBER_OR_CURRENCY)) == 0) throw new IllegalArgumentException("Cannot perform numeric expression on right expression with type " + HaleyType.ToString(rightValueType));
            // The result type is the set of type bits both operands share, so currency plus
            // currency stays currency. Operands that share no bit, such as a number and a
            // currency, fall back to NUMBER.
            m_Type = ((leftValueType & rightValueType) == 0) ? HaleyType.NUMBER : (sbyte)((leftValueType & rightValueType));
            m_Op = op;
        }

        public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, Object[] Params) {
            double result = 0;
            // Both parameters are cast to Number, so each operand value must be a non-null Number
            // when this runs.
            double left = ((Number)Params[0]).DoubleValue();
            double right = ((Number)Params[1]).DoubleValue();
            LongDouble ldLeft = new LongDouble(left);
            LongDouble ldRight = new LongDouble(right);
            switch (m_Op) {
                case ADD:
                    result = ldLeft.Add(ldRight).DoubleValue();
                    break;
                case SUBTRACT:
                    result = ldLeft.Subtract(ldRight).DoubleValue();
                    break;
                // The constructor admits only ADD and SUBTRACT, so this branch is reached only if
                // m_Op held some other code.
                default:
                    throw new IllegalArgumentException("Unknown operator specified for arithmetic numeric expression: " + m_Op);
            }
            // The check runs before boxing, so a result it rejects is never returned as a value.
            // The returned value is a Double even when GetValueType reports currency.
            ExpressionEvaluation.CheckArithmeticResult(result);
            return (new Double(result));
        }

        public override sbyte GetValueType() {
            return m_Type;
        }

        public override String ToString() {
            String op;
            switch (m_Op) {
                case ADD:
                    op = "Add";
                    break;
                case SUBTRACT:
                    op = "Subtract";
                    break;
                default:
                    op = "Unknown";
                    break;
            }
            return "ExpressionNumeric" + op + " { left = " + m_SubExpressions[0] + " ; right = " + m_SubExpressions[1] + " }";
        }
    }
}
