using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Local.Eval
{
    using Oracle.Determinations.Masquerade.IO;
    using Oracle.Determinations.Masquerade.Lang;
    using Oracle.Determinations.Masquerade.Util;
    using Oracle.Determinations.Engine.Local.Temporal;
    /// <summary>
    /// Abstract class representing some expression that simply evaluates a rule function or
    /// some other combination of subexpressions that are non-conditional and auto-handled. 
    /// The term "non-conditional" means that <code>NONCONDITIONAL_FUNCTION</code> mask is passed.
    /// This class will provide default implementations
    /// for the evaluation and backward chaining of the expression. Subclasses need only implement
    /// new functionality appropriately.
    /// </summary>
    public abstract class NonConditionalSimpleExpression : SimpleExpression, NonConditionalSliceEvaluator
    {
        /// <summary>
        /// Constructor to create a single argument simple expression.
        /// </summary>
        /// <param name="subExpression">the subexpression</param>
        public NonConditionalSimpleExpression(Expression subExpression)
            : this(new Expression[] { subExpression })
        {
        }

        /// <summary>
        /// Constructor to create a double argument simple expression.
        /// </summary>
        /// <param name="subExpression1">the first subexpression</param>
        /// <param name="subExpression2">the second subexpression</param>
        public NonConditionalSimpleExpression(Expression subExpression1, Expression subExpression2)
            : this(new Expression[] { subExpression1, subExpression2 })
        {
        }

        /// <summary>
        /// Constructor to create a triple argument simple expression.
        /// </summary>
        /// <param name="subExpression1">the first subexpression</param>
        /// <param name="subExpression2">the second subexpression</param>
        /// <param name="subExpression3">the third subexpression</param>
        public NonConditionalSimpleExpression(Expression subExpression1, Expression subExpression2, Expression subExpression3)
            : this(new Expression[] { subExpression1, subExpression2, subExpression3 })
        {
        }

        /// <summary>
        /// Constructor to create a N-argument simple expression based on an array of expressions.
        /// </summary>
        /// <param name="subExpressions">the subexpressions</param>
        public NonConditionalSimpleExpression(Expression[] subExpressions)
            : base(subExpressions)
         {
         }

        /// <summary>
        /// Evaluate this expression for the given time slice.  This is a non-conditional function
        /// evaluation and it calls <code>evaluateSliceNonConditional(instance, Params)</code>.
        /// Just as an example here is one of our example sub-classes:
        /// 
        /// ExpressionTemporalAge is a non-conditional function with an example of two time-periods,
        /// one from 1/1/2001 - 1/1/2006 (age of 5) and another one from 1/1/2010 (age of 9). The result value is TemporalValue that encapsulates the four time-periods:
        /// 		
        ///			year	age
        ///			--------------
        ///			2001	0
        ///			2002	1
        ///			2003	2
        ///			2004	3
        ///			2005	4
        ///			2006	5
        ///			NONE	NONE
        ///			2010	9
        ///			2011	10
        ///			2012	11
        ///		
        /// </summary>
        /// <param name="instance">LocalEntityInstance</param>
        /// <param name="startDate">Start date of the change point</param>
        /// <param name="endDate">End date of the change point</param>
        /// <param name="Params">Object[] Params. Using the example of ExpressionTemporalAge, It has on
        /// its Params, two parameters passed to is evaluateSliceNonConditional,
        /// <start date of a time-period, end date of the time-period></param>
        /// <param name="relevance">Used for decision report related evaluations.</param>
        public override Object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, Object[] Params, Relevance[] relevance)
        {
            // Slicing of the parameters is left to ExpressionEvaluation, which calls
            // EvaluateSliceNonConditional with plain values per slice.
            return (ExpressionEvaluation.EvaluateNonConditionalFunction(instance, startDate, endDate, Params, relevance, this));
        }

        /// <summary>
        /// Evaluate this non-conditional function expression for the given time slice.
        /// </summary>
        /// <param name="instance">LocalEntityInstance</param>
        /// <param name="params">Object[] parameters passed to it.</param>
        public abstract object EvaluateSliceNonConditional(LocalEntityInstance instance, Object[] Params);
    }
}
