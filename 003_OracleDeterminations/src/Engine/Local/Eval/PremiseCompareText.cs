namespace Oracle.Determinations.Engine.Local.Eval 
{
    using System;
    using Masquerade.Lang;

    /// <summary>
    /// Premise expression to compare text items. This class supports the following operations between
    /// two expressions - GreaterThanOrEquals, GreaterThan, LessThan and LessThanOrEquals.
    /// </summary>
    public sealed class PremiseCompareText : NonConditionalSimpleExpression 
    {
        /// <summary>
        /// Flag to indicate the GreaterThanOrEquals operator.
        /// </summary>
        public const sbyte GREATER_THAN_EQUALS = 1;

        /// <summary>
        /// Flag to indicate the GreaterThan operator.
        /// </summary>
        public const sbyte GREATER_THAN = 2;

        /// <summary>
        /// Flag to indicate the LessThan operator.
        /// </summary>
        public const sbyte LESS_THAN = 3;

        /// <summary>
        /// Flag to indicate the LessThanOrEquals operator.
        /// </summary>
        public const sbyte LESS_THAN_EQUALS = 4;
        
        /// <summary>
        /// Operator constants for this expression.
        /// </summary>
        private readonly sbyte m_Op;

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="op">Comparison operator.</param>
        /// <param name="left">Left comparison expression.</param>
        /// <param name="right">Right comparison expression.</param>
        public PremiseCompareText(sbyte op, 
            Expression left, 
            Expression right) : base (left, right)
        {
            // The operator codes run contiguously from 1 to 4, so this range check rejects any
            // other code at construction time.
            if (op < GREATER_THAN_EQUALS || op > LESS_THAN_EQUALS)
                throw new IllegalArgumentException
                    ("Cannot decipher operator " + op);
            // The operand types are checked once, when the expression is built, so evaluation
            // never meets a type that cannot be compared.
            sbyte l = left.GetValueType();
            if ((l & -126) == 0)
                throw new IllegalArgumentException
                    ("Cannot perform comparison expression on left expression with type " + HaleyType.ToString(l));
            sbyte r = right.GetValueType();
            if ((r & -126) == 0)
                throw new IllegalArgumentException
                    ("Cannot perform comparison expression on right expression with type " + HaleyType.ToString(r));
            // Both sides must share at least one type bit; this is tested bitwise, not by exact
            // type equality.
            if ((l & r) == 0)
                throw new IllegalArgumentException
                    ("Types must be the same for comparison expressions");
            
            m_Op = op;
        }

        /// <summary>
        /// Evaluate this object (SimpleExpression) based on the provided parameters.
        /// </summary>
        /// <param name="instance">Scoped local instance.</param>
        /// <param name="Params">List of parameters.</param>
        /// <returns>Boolean TRUE, FALSE or null (unknown)</returns>
        public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, 
            Object[] Params)
        {
            Object n1 = Params[0];
            Object n2 = Params[1];
            
            // The result's sign decides the operator outcome: negative means left is less, zero
            // means equal, positive means left is greater.
            int c = ExpressionUtils.Compare(n1, n2);
            bool r;

            switch (m_Op)
            {
                case LESS_THAN_EQUALS:
                    r = c <= 0;
                    break;

                case LESS_THAN:
                    r = c < 0;
                    break;
                
                case GREATER_THAN:
                    r = c > 0;
                    break;
                
                case GREATER_THAN_EQUALS:
                    r = c >= 0;
                    break;
                
                // Unreachable while the constructor validates the operator; this stays as a guard.
                default:
                    throw new IllegalStateException("Text comparison operator is in an unknown state");
            }

            if (r)
                return Masquerade.Lang.Boolean.TRUE;
            return Masquerade.Lang.Boolean.FALSE;
        }

        /// <summary>
        /// See Expression.GetValueType
        /// </summary>
        /// <returns>Value HaleyType</returns>
        public override sbyte GetValueType()
        {
            return HaleyType.BOOLEAN;   
        }

        /// <summary>
        /// See object.ToString
        /// </summary>
        /// <returns>A string rendering of the object.</returns>
        public override string ToString()
        {
            String op;

            switch (m_Op)
            {
                case GREATER_THAN_EQUALS:
                    op = "GreaterThanOrEquals"; break;
                case GREATER_THAN:
                    op = "GreaterThan"; break;
                case LESS_THAN:
                    op = "LessThan"; break;
                case LESS_THAN_EQUALS:
                    op = "LessThanOrEquals"; break;
                default:
                    op = "Unknown"; break;
            }

            return ("PremiseText" + op + " { left = " + m_SubExpressions[0] + " ; right = " + m_SubExpressions[1] + " }");
        }
    }
}
