namespace Oracle.Determinations.Engine.Local.Eval 
{
    using System;
    using Masquerade.Lang;
    using Oracle.Determinations.Engine.Local.Temporal;
    
    /// <summary>Conditional expression that exhausts processing and determines if the premise 
    /// result is uncertain.  While semantically identical to PremiseCompareConstant, instances
    /// of this class can be optimised during visitation in the evaluation context.
    /// </summary>
    public sealed class PremiseUncertain : SimpleExpression 
    {
        /// <summary>The class constructor; assigns the single sub-expression.
        /// </summary>
        /// <param name="subExpression">the expression to determine if is uncertain</param>
        public PremiseUncertain(Expression subExpression) : base(subExpression)
	    {
	    }

        /// <summary>
        /// Evaluate this object (SimpleExpression) based on the provided parameters.
        /// </summary>
        /// <param name="instance">Scoped local instance.</param>
        /// <param name="startDate">Start of evaluation range.</param>
        /// <param name="endDate">End of evaluation range.</param>
        /// <param name="Params">List of parameters.</param>
        /// <param name="relevance">Relevance instance (modified).</param>
        /// <returns>Boolean TRUE (uncertain), FALSE (not uncertain) or 
        /// Unknown (the premise is unknown, thus it is not uncertain).</returns>
        public override Object EvaluateSlice(LocalEntityInstance instance, 
            ChangePointDate startDate, 
            ChangePointDate endDate,
            Object[] Params, 
            Relevance[] relevance)
        {
            // Params[0] is the value already evaluated for the single sub-expression.
            Object o = Params[0];
            // The operand is marked relevant for the whole slice, whatever its value.
            Relevance.SetRelevance(relevance, 0, startDate, endDate);
            // Compared by reference: Uncertain.INSTANCE is the single marker object for an
            // uncertain value.
            if (o == Uncertain.INSTANCE)
                return Masquerade.Lang.Boolean.TRUE;
            else if (o != null)
                return Masquerade.Lang.Boolean.FALSE;
            // Only an unknown (null) operand gets here; unknown passes through as unknown instead
            // of becoming FALSE.
            return null;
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
            return ("PremiseUncertain { expression = " + m_SubExpressions[0] + " }");
        }
    }
}
