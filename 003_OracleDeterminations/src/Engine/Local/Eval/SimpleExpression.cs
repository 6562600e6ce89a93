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
    /// some other combination of subexpressions.  This class will provide default implementations
    /// for the evaluation and backward chaining of the expression, subclasses need only implement
    /// new functionality appropriately.
    /// </summary>
    public abstract class SimpleExpression : Expression, Serializable, SliceEvaluator
    {
        /// <summary>
        /// The set of subexpressions that this expression needs to evaluate.
        /// </summary>
        protected internal readonly Expression[] m_SubExpressions;

        /// <summary>
        /// Constructor to create a zero argument simple expression.
        /// </summary>
        public SimpleExpression()
            : this(new Expression[] { })
        {
        }

        /// <summary>
        /// Constructor to create a single argument simple expression.
        /// </summary>
        /// <param name="subExpression">the subexpression</param>
        public SimpleExpression(Expression subExpression)
            : this(new Expression[] { subExpression })
        {
        }

        /// <summary>
        /// Constructor to create a double argument simple expression.
        /// </summary>
        /// <param name="subExpression1">the first subexpression</param>
        /// <param name="subExpression2">the second subexpression</param>
        public SimpleExpression(Expression subExpression1, Expression subExpression2)
            : this(new Expression[] { subExpression1, subExpression2 })
        {
        }

        /// <summary>
        /// Constructor to create a triple argument simple expression.
        /// </summary>
        /// <param name="subExpression1">the first subexpression</param>
        /// <param name="subExpression2">the second subexpression</param>
        /// <param name="subExpression3">the third subexpression</param>
        public SimpleExpression(Expression subExpression1, Expression subExpression2, Expression subExpression3)
            : this(new Expression[] { subExpression1, subExpression2, subExpression3 })
        {
        }

        /// <summary>
        /// Constructor to create a N-argument simple expression based on an array of expressions.
        /// </summary>
        /// <param name="subExpressions">the subexpressions</param>
        public SimpleExpression(Expression[] subExpressions)
        {
            // Subexpressions are stored before the null check, but a null entry still throws
            // before the object can be used; the array itself must not be null.
            m_SubExpressions = subExpressions;

            for (int n = 0; n < subExpressions.Length; n++)
            {
                if (subExpressions[n] == null)
                {
                    throw new NullPointerException("Subexpression " + n + " cannot be null");
                }
            }
        }

        /// <summary>
        /// Evaluate this expression.  This method fully handles the temporal evaluation of non-conditional
        /// functions via helper classes and methods.  For slice-conditional temporal functions, you must
        /// override the evaluateSlice method and implement the custom function functionality there.
        /// </summary>
        public virtual object Evaluate(EvaluationContext evalContext, LocalEntityInstance instance)
        {
            // With no subexpressions the slice covers all time, from EARLIEST to LATEST, with
            // empty parameters and no relevance.
            if (m_SubExpressions.Length == 0)
            {
                return EvaluateSlice(instance, ChangePointDate.EARLIEST, ChangePointDate.LATEST, new object[] { }, null);
            }
            else
            {
                // this is a temporal function, let's cover it
                Object[] Params = new Object[m_SubExpressions.Length];
                for (int n = 0; n < m_SubExpressions.Length; n++)
                {
                    // Every subexpression is evaluated in full before slicing, so each parameter
                    // may be a temporal value over several periods.
                    Params[n] = m_SubExpressions[n].Evaluate(evalContext, instance);
                }
                return TemporalEvaluation.EvaluateWithSlices(instance, Params, GetTemporalSliceMask(),
                                                              this);
            }
        }

        /// <summary>
        /// Backward chain this expression.
        /// </summary>
        public virtual void BackwardChain(EvaluationContext evalContext, LocalEntityInstance instance, BackwardChainReporter reporter, Relevance expressionRelevance)
        {
            // A leaf expression has nothing beneath it to report.
            if (m_SubExpressions.Length == 0)
            {
                return;
            }
            else if (reporter.GetFlags() == BackwardChainFlags.ALL)
            {
                // we want all, might as well ignore all that work computing the relevance
                for (int c = 0; c < m_SubExpressions.Length; c++)
                {
                    m_SubExpressions[c].BackwardChain(evalContext, instance, reporter, Relevance.ALWAYS);
                }
            }
            else
            {
                Object[] Params = new Object[m_SubExpressions.Length];
                Relevance[] newRelevance = new Relevance[m_SubExpressions.Length];
                for (int n = 0; n < m_SubExpressions.Length; n++)
                {
                    // Values must be evaluated before slicing so each branch's relevant periods
                    // can be worked out from the slices.
                    Params[n] = m_SubExpressions[n].Evaluate(evalContext, instance);
                    newRelevance[n] = new Relevance();
                }

                TemporalEvaluation.BackwardChainWithSlices(instance, expressionRelevance, Params,
                                                            GetTemporalSliceMask(), this, newRelevance);
                for (int n2 = 0; n2 < m_SubExpressions.Length; n2++)
                {
                    // don't evaluate branches where there is no relevance
                    if (newRelevance[n2].HasRelevance() || reporter.GetFlags() == BackwardChainFlags.ALL_WITH_RELEVANCE)
                    {
                        m_SubExpressions[n2].BackwardChain(evalContext, instance, reporter, newRelevance[n2]);
                    }
                }
            }
        }

        /// <summary>
        /// Get the type of value that this expression returns.  Subclasses must implement
        /// this appropriately
        /// </summary>
        public abstract sbyte GetValueType();

        /// <summary>
        /// Get the mask that applies to the sub-expressions passed to the evaluateSlice method.
        /// Subclasses should override this function to obtain custom temporal behavior.
        /// </summary>
        public virtual bool[] GetTemporalSliceMask()
        {
            // Null means no custom mask; subclasses return one entry per subexpression to change
            // the temporal handling.
            return null;
        }

        /// <summary>
        /// Evaluate a single time slice.  Subclasses should override this function to obtain
        /// custom temporal behavior.
        /// </summary>
        public abstract object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, Object[] Params, Relevance[] relevance);

        /// <summary>
        /// Get the children of this expression, for the visitor pattern.
        /// </summary>
        public virtual Expression[] GetChildren()
        {
            return m_SubExpressions;
        }

        public virtual short GetFeatures()
        {
            return Features.DEFAULT;
        }

        /// <summary>
        /// Visit the children of this visitor with the given visitor.
        /// </summary>
        public virtual void AcceptChildren(ExpressionVisitor visitor, Object args)
        {
            // by default, just visit all the children
            for (int n = 0; n < m_SubExpressions.Length; n++)
            {
                // Only direct children are visited; the visitor decides whether to go deeper.
                visitor.VisitExpression(m_SubExpressions[n], args);
            }
        }

    }
}
