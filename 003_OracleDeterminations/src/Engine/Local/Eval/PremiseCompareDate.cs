using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Eval
{
    /// <summary>
    /// Provides methods to compare a left Date expression with a right Date expression.
    /// </summary>
    public sealed class PremiseCompareDate : NonConditionalSimpleExpression
    {
        /// <summary> Constant identifying the greater-than-equals operator.</summary>
        public const sbyte GREATER_THAN_EQUALS = 1;

        /// <summary> Constant identifying the greater-than operator.</summary>
        public const sbyte GREATER_THAN = 2;

        /// <summary> Constant identifying the less-than operator.</summary>
        public const sbyte LESS_THAN = 3;

        /// <summary> Constant identifying the less-than-equals operator.</summary>
        public const sbyte LESS_THAN_EQUALS = 4;

        /// <summary>
        /// One of the four operator constants; the constructor enforces the range 1 to 4.
        /// </summary>
        private readonly sbyte m_Op;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="op">operator.</param>
        /// <param name="left">left Expression.</param>
        /// <param name="right">right Expression.</param>
        public PremiseCompareDate(sbyte op, Expression left, Expression right)
            : base(left, right)
        {
            // Depends on the operator constants being contiguous from 1 to 4.
            if (op < GREATER_THAN_EQUALS || op > LESS_THAN_EQUALS)
            {
                throw new IllegalArgumentException(
                    "Cannot decipher operator " + op);
            }

            // verify that both the left and right expression are of the correct
            // type
            sbyte leftType = left.GetValueType();
            // A type passes if it carries either the date bit or the date-time bit.
            if ((leftType & (HaleyType.DATE | HaleyType.DATETIME)) == 0)
            {
                throw new IllegalArgumentException(
                    "Cannot perform comparison expression on left expression with type " + HaleyType.ToString(leftType));
            }

            sbyte rightType = right.GetValueType();
            if ((rightType & (HaleyType.DATE | HaleyType.DATETIME)) == 0)
            {
                throw new IllegalArgumentException(
                    "Cannot perform comparison expression on right expression with type " + HaleyType.ToString(rightType));
            }

            // The two sides must share at least one type bit, so a plain date cannot be compared
            // with a date-time.
            if ((leftType & rightType) == 0)
            {
                throw new IllegalArgumentException(
                    "Types must be the same for comparison expressions");
            }

            m_Op = op;
        }

        /// <summary>
        /// Evaluates this PremiseCompareDate in the context of the specified entity instance.
        /// </summary>
        /// <param name="instance">the entity instance being evaluated</param>
        /// <param name="Params">the pre-evaluated parameters.</param>
        /// <returns>the result of the evaluation. Will either be a Boolean.TRUE, Boolean.FALSE,
        /// or Uncertain.INSTANCE.</returns>
        public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params)
        {
            object leftValue = Params[0];
            object rightValue = Params[1];
            // The result follows the usual compare sign convention: negative, zero or positive.
            int result = ExpressionUtils.Compare(leftValue, rightValue);

            // do the comparisons
            bool compare;
            switch (m_Op)
            {
                case LESS_THAN_EQUALS:
                    // Only the sign of the comparison result matters. Its size is ignored.
                    compare = (result <= 0);
                    break;

                case LESS_THAN:
                    compare = (result < 0);
                    break;

                case GREATER_THAN:
                    compare = (result > 0);
                    break;

                case GREATER_THAN_EQUALS:
                    compare = (result >= 0);
                    break;

                default:
                    // shouldn't get here.. if we do throw an exception
                    throw new IllegalStateException(
                        "Text comparison operator is in an unknown state");
            }

            // return result
            return compare ? Boolean.TRUE : Boolean.FALSE;
        }

        /// <summary>
        /// Returns the value type of this expression.
        /// </summary>
        public override sbyte GetValueType()
        {
            return HaleyType.BOOLEAN;
        }

        /// <summary> Returns a String representation of this <code>PremiseCompareDates</code>.
        /// </summary>
        /// <remarks>
        /// Useful for debugging.
        /// </remarks> 
        /// <returns> a String representation of this <code>PremiseCompareDates</code>
        /// </returns>
        public override System.String ToString()
        {
            System.String opStr;
            switch (m_Op)
            {
                case GREATER_THAN_EQUALS: opStr = "GreaterThanOrEquals"; break;
                case GREATER_THAN: opStr = "GreaterThan"; break;
                case LESS_THAN: opStr = "LessThan"; break;
                case LESS_THAN_EQUALS: opStr = "LessThanOrEquals"; break;
                default: opStr = "Unknown"; break;
            }
            // This name differs from the class name by an extra "s".
            return "PremiseCompareDates" + opStr + " { left = " + m_SubExpressions[0] + " ; right = " + m_SubExpressions[1] + " }";
        }
    }
}
