namespace Oracle.Determinations.Engine.Local.Eval 
{
    using System;
    using Masquerade.Lang;
    using Oracle.Determinations.Engine.Local.Temporal;

    /// <summary>
    /// A selection expression that produces a value if a single result from a relationship navigation exists.
    /// </summary>
    public sealed class ExpressionInstanceSelect : RelationshipExpression 
    {
        /// <summary>
        /// Creates a new instance with the provided state.
        /// </summary>
        /// <param name="relationship">Relationship of this step.</param>
        /// <param name="subexpression">Expression to evaluate at the next step.</param>
        public ExpressionInstanceSelect(RelationshipRef relationship, 
            Expression subexpression) : 
            base (relationship, subexpression)
        {
        }

        /// <summary>
        /// Creates a new instance with the provided state.
        /// </summary>
        /// <param name="relationship">Relationship of this step.</param>
        /// <param name="subexpression">Expression to evaluate at the next step.</param>
        /// <param name="scopeId">New scope id.</param>
        public ExpressionInstanceSelect(RelationshipRef relationship, 
            Expression subexpression, 
            String scopeId) : 
            base(relationship, subexpression, scopeId)
        {
        }

        /// <summary>
        /// Process this expression based on the provided parameters.
        /// </summary>
        /// <param name="instance">Instance in scope.</param>
        /// <param name="startDate">Start of the evaluation range.</param>
        /// <param name="endDate">End of the evaluation range.</param>
        /// <param name="Params">List of parameters.</param>
        /// <param name="relevance">Array of relevance object.</param>
        /// <returns>
        /// Result of the execution (provides the value with the highest certainty for singular 
        /// value across the provided change point range).
        /// </returns>
        public override Object EvaluateSlice(LocalEntityInstance instance, 
            ChangePointDate startDate, 
            ChangePointDate endDate, 
            Object[] Params, 
            Relevance[] relevance)
        {
            // With no related instances there is no single value to select, so the result is
            // uncertain.
            if (Params.Length == 0)
                return Uncertain.INSTANCE;

            bool uncertainty = false;
            bool unknown = false;
            bool foundTrue = false;
            bool multipleTrue = false;
            Object selectedValue = null;

            // Identify the integrity of the set.
            for (int Index = 0; Index < Params.Length; Index += 2)
            {
                if (Params[Index] == null)
                    unknown = true;
                else if (Params[Index] == Uncertain.INSTANCE)
                    uncertainty = true;
                else if (Masquerade.Lang.Boolean.TRUE.Equals(Params[Index]))
                {
                    // The value of the last TRUE pair is kept; it is only returned when exactly
                    // one pair was TRUE.
                    selectedValue = Params[Index + 1];
                    
                    // A second TRUE means the selection is not single.
                    if (foundTrue)
                        multipleTrue = true; // one value has already asserted true
                    else
                        foundTrue = true;
                }
            }
              
            if (relevance != null)
            {
                for (int Index = 0; Index < Params.Length; Index+=2)
                {
                    // When the result will be uncertain, only the conditions that caused it are
                    // marked relevant, never the selected values.
                    if (uncertainty || multipleTrue)
                    {
                        if (Params[Index] == Uncertain.INSTANCE ||
                            (multipleTrue && Masquerade.Lang.Boolean.TRUE.Equals(Params[Index])))
                            relevance[Index].SetRelevance(startDate, endDate);
                    }
                    else if (Masquerade.Lang.Boolean.TRUE.Equals(Params[Index]))
                    {
                        // With one clear selection, both the condition and the value it picked
                        // affect the result.
                        relevance[Index].SetRelevance(startDate, endDate);
                        relevance[Index + 1].SetRelevance(startDate, endDate);
                    }
                    else if (Params[Index] == null)
                        relevance[Index].SetRelevance(startDate, endDate);
                }
            }

            // Calculate the result based on the set.
            if (uncertainty || multipleTrue)
                return Uncertain.INSTANCE; // more than one TRUE or an uncertainty so we are uncertain.
            if (unknown)
                return null; // an unknown value exists so the result is unknown.
            return selectedValue;
        }
        
        /// <summary>
        /// See Expression.GetValueType
        /// </summary>
        /// <returns>Type HaleyType</returns>
        public override sbyte GetValueType()
        {
            // The result type is the type of the selected value, which comes from the first
            // relationship sub-expression.
            return m_RelationshipSubExpressions[0].GetValueType();
        }

        /// <summary>
        /// See object.ToString
        /// </summary>
        /// <returns>A string rendering of the object.</returns>
        public override String ToString()
        {
            StringBuffer buffer = new StringBuffer(80);
            
            buffer.Append("ExpressionInstanceSelect { m_Relationship = ");
            buffer.Append(m_RelationshipRef);
            buffer.Append(", m_Subexpression = ");
            buffer.Append(m_RelationshipSubExpressions[0]);
            buffer.Append('}');
            
            return buffer.ToString();
        }
    }
}
