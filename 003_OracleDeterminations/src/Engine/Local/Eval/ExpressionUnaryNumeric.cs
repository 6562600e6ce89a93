/*
 * Rule expression that applies one of nine single-argument math functions (exponent, natural and
 * base-10 log, and six trigonometric functions) to a numeric subexpression. The constructor checks
 * the operator code and that the operand's type has a number or currency bit. Evaluation widens
 * the operand's value to double and applies the System.Math function chosen by m_Op. It then
 * passes the result to ExpressionEvaluation.CheckArithmeticResult and wraps it as a number.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Eval {
    public sealed class ExpressionUnaryNumeric : NonConditionalSimpleExpression {

        public const sbyte EXP = 1;
        public const sbyte LOG = 2;
        public const sbyte LOG10 = 3;
        public const sbyte SIN = 4;
        public const sbyte COS = 5;
        public const sbyte TAN = 6;
        public const sbyte ASIN = 7;
        public const sbyte ACOS = 8;
        public const sbyte ATAN = 9;

        private readonly sbyte m_Op;

        public ExpressionUnaryNumeric(sbyte op, Expression subExpression)
          : base(subExpression) {

            if (op < EXP || op > 12) {
                throw new IllegalArgumentException("Cannot decipher unary arithmetic operator " + op);
            }

            sbyte letfType = subExpression.GetValueType();
            // The type is a bit set, so any overlap with NUMBER_OR_CURRENCY passes. A type with
            // neither bit is refused when the expression is built rather than when it is
            // evaluated.
            if ((letfType & HaleyType.NUMBER_OR_CURRENCY) == 0) { //must be a number
                throw new IllegalArgumentException("Cannot perform numeric unary expression on expression with type " + HaleyType.ToString(letfType));
            }

            m_Op = op;
        }

        //implement
        public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, Object[] Params) {
            // Params[0] holds the already evaluated subexpression value, which is read as a Number
            // and widened to double.
            Object p = Params[0];

            //everything is a number
            double value = ((Number)p).DoubleValue();

            double result = 0;

            // System.Math returns special values instead of throwing: Log(0) is negative infinity,
            // and Log(-1) and Asin(2) are NaN. The trigonometric functions work in radians, so
            // Sin(3.14159) is close to 0.
            switch (m_Op) {
                case EXP:
                    result = System.Math.Exp(value);
                    break;

                case LOG:
                    result = System.Math.Log(value);
                    break;

                case LOG10:
                    result = System.Math.Log10(value);
                    break;

                case SIN:
                    result = System.Math.Sin(value);
                    break;
                case COS:
                    result = System.Math.Cos(value);
                    break;

                case TAN:
                    result = System.Math.Tan(value);
                    break;

                case ASIN:
                    result = System.Math.Asin(value);
                    break;

                case ACOS:
                    result = System.Math.Acos(value);
                    break;

                case ATAN:
                    result = System.Math.Atan(value);
                    break;

                default:
                    throw new IllegalArgumentException("Unknown operator specified for unary arithmetic numeric expression: " + m_Op);
            }

            // Every successful branch reaches this call, so NaN or infinity from the switch passes
            // through it before any value is returned.
            ExpressionEvaluation.CheckArithmeticResult(result);
            return new Oracle.Determinations.Masquerade.Lang.Double(result);
        }

        /// <summary>
        /// Always NUMBER, even when the operand was currency, because the result is built as a
        /// plain Double.
        /// </summary>
        public override sbyte GetValueType() {
            return HaleyType.NUMBER;
        }

        //toString
        public override string ToString() {
            string op;
            switch (m_Op) {
                case EXP:
                    op = "Exp";
                    break;
                case LOG:
                    op = "Log";
                    break;
                case LOG10:
                    op = "Log10";
                    break;
                case SIN:
                    op = "Sin";
                    break;
                case COS:
                    op = "Cos";
                    break;
                case TAN:
                    op = "Tan";
                    break;
                case ASIN:
                    op = "ASin";
                    break;
                case ACOS:
                    op = "ACos";
                    break;
                case ATAN:
                    op = "ATan";
                    break;
                default:
                    op = "Unknown";
                    break;
            }

            // Uses the same operator names as the switch above, with "Unknown" for any code
            // outside it.
            return "ExpressionyNumeric" + op + " { number = " + m_SubExpressions[0] + " }";
        }
    }
}
