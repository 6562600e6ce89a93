namespace Oracle.Determinations.Engine.Local.Eval 
{
    using System;
    using Masquerade.Lang;
    using Oracle.Determinations.Engine.Local.Temporal;

    /// <summary>Convenience conditional expression that exhausts processing and determines if the premise 
    /// result is unknown (null). While semantically identical to PremiseCompareConstant, instances
    /// of this class can be optimised during visitation in the evaluation context.
    /// </summary>
    public sealed class PremiseUnknown : SimpleExpression 
    {
        /// <summary>The class constructor; assigns the single sub-expression.
        /// </summary>
        /// <param name="subExpression">the expression to determine if is null</param>
        public PremiseUnknown(Expression subExpression) : 
            base (subExpression)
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
        /// <returns>Boolean TRUE or FALSE.</returns>
        public override Object EvaluateSlice(LocalEntityInstance instance, 
            ChangePointDate startDate, 
            ChangePointDate endDate,
            Object[] Params, 
            Relevance[] relevance)
        {
            // Params[0] is the value already evaluated for the single sub-expression.
            Object o = Params[0];
            // The operand is always marked relevant for the whole slice, whatever its value.
            Relevance.SetRelevance(relevance, 0, startDate, endDate);
            
            // An unknown operand is the only case that gives TRUE; an uncertain value is not null
            // here, so it gives FALSE.
            if (o == null)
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
            return ("PremiseUnknown { expression = " + m_SubExpressions[0] + " }");
        }
    }
}
