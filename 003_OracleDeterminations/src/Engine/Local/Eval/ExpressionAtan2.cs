namespace Oracle.Determinations.Engine.Local.Eval 
{
    using System;
    using Masquerade.Lang;

    /// <summary>
    /// Provides a binary atan function with two real numbers (not singulars).
    /// </summary>
    public sealed class ExpressionAtan2 : NonConditionalSimpleExpression 
    {
        /// <summary>
        /// Creates a new instance of this expression with the provided parameters.
        /// </summary>
        /// <param name="left">Arc tangent operand.</param>
        /// <param name="right">The assymptote, if any.</param>
        public ExpressionAtan2(Expression left, Expression right) : base (left, right)
        {
            // Integer operands are accepted as well as real ones; both are converted with
            // DoubleValue at evaluation time.
            sbyte l = left.GetValueType();
            if ((l & HaleyType.NUMBER_OR_CURRENCY) == 0)
                throw new IllegalArgumentException("Cannot perform numeric expression on left expression with type " + HaleyType.ToString(l) + ": " + left);
            sbyte r = right.GetValueType();
            if ((r & HaleyType.NUMBER_OR_CURRENCY) == 0)
                throw new IllegalArgumentException("Cannot perform numeric expression on right expression with type " + HaleyType.ToString(r));
        }
        
        /// <summary>
        /// Evaluate this object (SimpleExpression) based on the provided parameters.
        /// </summary>
        /// <param name="instance">Scoped local instance.</param>
        /// <param name="Params">List of parameters.</param>
        /// <returns>Numeric result.</returns>
        public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, 
            Object[] Params)
        {
            Object op1 = Params[0];
            Object op2 = Params[1];
                
            // Unknown and uncertain values are presumed to be handled before this method is
            // called, since both operands are cast to Number without a check.
            double n1_v = ((Number)op1).DoubleValue();
            double n2_v = ((Number)op2).DoubleValue();
            // The first argument is y and the second is x, so the result is the angle in radians,
            // from -pi to pi. For example, Atan2(1, 1) is about 0.785.
            double value = System.Math.Atan2(n1_v, n2_v);
            // The raw double is checked before it is wrapped into a result object.
            ExpressionEvaluation.CheckArithmeticResult(value);
              
            return new Masquerade.Lang.Double(value);
        }

        /// <summary>
        /// See Expression.GetValueType
        /// </summary>
        /// <returns>Value HaleyType</returns>
        public override sbyte GetValueType()
        {
            return HaleyType.NUMBER;
        }

        /// <summary>
        /// See object.ToString
        /// </summary>
        /// <returns>A string rendering of the object.</returns>
        public override string ToString()
        {
            return ("ExpressionAtan2 { left = " + m_SubExpressions[0] + " ; right = " + m_SubExpressions[1] + " }");
        }
    }
}
