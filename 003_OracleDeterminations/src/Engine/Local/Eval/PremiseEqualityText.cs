/*
 * Tests two already evaluated values for equality or inequality and returns a shared Boolean
 * instance. The constructor rejects bad operator codes and operand types up front. Evaluation
 * therefore only has to call Equals on the left value and map the outcome through the stored
 * operator. The operand values arrive in the order left, then right.
 */
using System;
using Oracle.Determinations.Masquerade;

using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
using IllegalStateException = Oracle.Determinations.Masquerade.Lang.IllegalStateException;

namespace Oracle.Determinations.Engine.Local.Eval
{
    /// <description>
    /// INTERNAL CLASS. DO NOT CALL THIS CLASS.
    /// <para>
    /// This class performs equality and inequality comparisons between two
    /// values of the same non-numeric type.
    /// </para>
    /// </description>
    public sealed class PremiseEqualityText : NonConditionalSimpleExpression
    {
        public const sbyte
            EQUAL = 1,
            NOT_EQUAL = 2;

        private readonly sbyte m_Op;


        public PremiseEqualityText(sbyte op, Expression left, Expression right)
            : base(left, right)
        {
            // Only the codes 1 (EQUAL) and 2 (NOT_EQUAL) pass, and m_Op is readonly. The default
            // branches in evaluation and ToString are therefore not reached through this
            // constructor.
            if (op < EQUAL || op > NOT_EQUAL)
                throw new IllegalArgumentException("Cannot decipher operator " + op);

            sbyte leftType = left.GetValueType();
            // Each operand's value type is ANDed with a fixed mask, and a zero result rejects the
            // type before any evaluation happens. The right operand gets the same check below.
            if ((leftType & -45) == 0)
                throw new IllegalArgumentException(
                        "Cannot perform equality expression on left expression with type "
                        + HaleyType.ToString(leftType));

            sbyte rightType = right.GetValueType();
            if ((rightType & -45) == 0)
                throw new IllegalArgumentException(
                        "Cannot perform equality expression on right expression with type "
                        + HaleyType.ToString(rightType));

            // The two type codes need only share at least one set bit, not be identical: any
            // nonzero AND of the left and right types passes.
            if ((leftType & rightType) == 0)
                throw new IllegalArgumentException(
                        "Types must be the same for comparison expressions");

            m_Op = op;
        }


        public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, Object[] Params)
        {
            Object left = Params[0];
            Object right = Params[1];

            // The comparison follows the left value's own Equals override, and NOT_EQUAL is the
            // negation of this same single test.
            bool equal = left.Equals(right);

            bool result;

            switch (m_Op)
            {
                case EQUAL:
                    result = equal;
                    break;
                case NOT_EQUAL:
                    result = !equal;
                    break;
                default:
                    throw new IllegalStateException(
                            "Equality operator is in an unknown state");
            }

            // The shared Boolean.TRUE and Boolean.FALSE instances are returned, not new objects.
            if (result)
                return Boolean.TRUE;
            else
                return Boolean.FALSE;
        }

        public override sbyte GetValueType()
        {
            return HaleyType.BOOLEAN;
        }

        public override String ToString()
        {
            String opName;

            switch (m_Op)
            {
                case EQUAL:
                    opName = "Equal";
                    break;
                case NOT_EQUAL:
                    opName = "NotEqual";
                    break;
                default:
                    opName = "Unknown";
                    break;
            }

            return "PremiseText" + opName + " { left = " + m_SubExpressions[0] + " ; right = "
                             + m_SubExpressions[1] + " }";
        }
    }
}
