/*
 * Infers an attribute's value from a Boolean condition: the true-value expression when the
 * condition holds, and the false value (or null when none is set) when it does not. Think is the
 * forward path; a temporal condition is split by TemporalEvaluation.EvaluateWithSlices, which
 * calls back into EvaluateSlice for each slice. BackwardChain reports the expressions behind the
 * value, either all of them or only over the ranges that slice evaluation marks as relevant.
 * SetCondition and SetTrueValue must be called before Think, BackwardChain or VisitExpressions,
 * because those dereference both expressions without null checks. SetScopeId is optional; when
 * set, each evaluation gets an EvaluationContext carrying that scope.
 */
using System;
using System.Collections.Generic;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using List = Oracle.Determinations.Masquerade.Util.List;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;

namespace Oracle.Determinations.Engine.Local
{
    /// <summary>
    /// Rule that sets a specific value, depending on a Boolean condition.  The value can be changed
    /// by temporal value assignments to the condition.
    /// </summary>
    public sealed class RuleSimpleValue: AbstractAttributeRule, SliceEvaluator
    {
        private Expression m_TrueValue;
        private Expression m_Condition;
        private String m_ScopeId;

        public RuleSimpleValue(LocalAttribute attr)
            : base(attr)
        {
        }

        /// <summary>
        /// Set the rule Value expression.  The value must be of a compatible type
        /// with the attribute to be set.
        /// </summary>
        /// <param name="trueValue">Expression to be evaluated to derive the value</param>
        /// <exception cref="IllegalArgumentException"> if the type of the value is incompatible with the attribute</exception>
        public void SetTrueValue(Expression trueValue)
        {
            // For example, a NUMBER attribute takes a CURRENCY expression here, but a TEXT
            // attribute given a NUMBER expression fails the overlap test in the else branch.
            sbyte reqType = m_Attribute.GetValueType();
            // Numeric attributes accept any numeric expression, even one of the other numeric
            // type; every other type needs an overlapping type bit.
            if ((reqType & HaleyType.NUMBER_OR_CURRENCY) != 0)
            {
                if ((trueValue.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0)
                {
                    throw new IllegalArgumentException("Cannot set true value to given expression, type incompatible with the attribute "
                        + m_Attribute.GetName() + ": " + HaleyType.ToString(reqType)
                        + " cannot be set from " + HaleyType.ToString(trueValue.GetValueType()));
                }
            }
            else
            {
                if ((reqType & trueValue.GetValueType()) == 0)
                {
                    throw new IllegalArgumentException("Cannot set true value to given expression, type incompatible with the attribute "
                        + m_Attribute.GetName() + ": " + HaleyType.ToString(reqType)
                        + " cannot be set from " + HaleyType.ToString(trueValue.GetValueType()));
                }
            }
            // Stored only after the type checks pass, so a rejected expression leaves any earlier
            // true value in place.
            m_TrueValue = trueValue;
        }

        /// <summary>
        /// Set the rule Condition expression.  The condition must evaluate to a Boolean value.
        /// </summary>
        /// <param name="condition">Expression to be evaluated to derive the condition</param>
        /// <exception cref="IllegalArgumentException"> if the type of the condition is not Boolean</exception>
        public void SetCondition(Expression condition)
        {
            // The test is bitwise, so an expression whose type includes the Boolean bit passes
            // even if other bits are set.
            if ((condition.GetValueType() & HaleyType.BOOLEAN) == 0)
            {
                throw new IllegalArgumentException("Condition for simple rule value must be boolean: "
                    + condition + " (rule " + m_Attribute.ToString() + ')');
            }
            m_Condition = condition;
        }


        /// <summary>
        /// Set the scope identifier (for use by decision reports).
        /// </summary>
        /// <param name="scopeId">The identifier</param>
        public void SetScopeId(String scopeId)
        {
            m_ScopeId = scopeId;
        }

        protected internal override void Think(LocalEntityInstance instance)
        {
            // A value the user set takes precedence, so the rule infers nothing for this instance.
            if (m_Attribute.IsUserSet(instance))
            {
                return;
            }
            // Stays null when no scope id was set, and every expression below is then evaluated
            // without a context.
            EvaluationContext evalContext = null;
            if (m_ScopeId != null)
            {
                evalContext = new EvaluationContext(null, m_ScopeId, instance);
            }
            Object result = m_Condition.Evaluate(evalContext, instance);
            // Reference comparison against the Boolean singletons; EvaluateSlice uses Equals
            // instead.
            if (Boolean.TRUE == result)
            {
                m_Attribute.InferValue(instance, m_TrueValue.Evaluate(evalContext, instance));
            }
            else if (Boolean.FALSE == result)
            {
                if (m_FalseValue != null)
                {
                    m_Attribute.InferValue(instance, m_FalseValue.Evaluate(evalContext, instance));
                }
                else
                {
                    // A false condition with no false-value expression infers null for the
                    // attribute.
                    m_Attribute.InferValue(instance, null);
                }
            }
            else if (result is TemporalValue)
            {
                // The order condition, true value, false value fixes the indexes 0, 1 and 2 that
                // EvaluateSlice reads. Both value expressions are evaluated once here, whatever
                // the condition's slices turn out to be.
                Object[] actualParams = { result, m_TrueValue.Evaluate(evalContext, instance),
                        (m_FalseValue != null) ? m_FalseValue.Evaluate(evalContext, instance) : null };
                // Passing this as the slice evaluator makes EvaluateSlice compute the value of
                // each slice of the temporal condition.
                Object resultValue = TemporalEvaluation.EvaluateWithSlices(instance, actualParams, null, this);
                m_Attribute.InferValue(instance, resultValue);
            }
            else if ((result == Uncertain.INSTANCE) && IsHeuristicRule())
            {
                // For a heuristic rule an uncertain condition yields null rather than Uncertain.
                m_Attribute.InferValue(instance, null);
            }
            else
            {
                // Any other result, such as Uncertain for a non-heuristic rule, is inferred
                // unchanged.
                m_Attribute.InferValue(instance, result);
            }
        }

        public /* non-static */ Object EvaluateSlice(LocalEntityInstance instance,
            ChangePointDate startDate, ChangePointDate endDate,
            Object[] Params, Relevance[] relevance)
        {
            Object value = Params[0];
            // The condition is relevant over every slice, whatever its value.
            Relevance.SetRelevance(relevance, 0, startDate, endDate);
            if (Boolean.TRUE.Equals(value))
            {
                Relevance.SetRelevance(relevance, 1, startDate, endDate);
                // On a true slice only the true value is marked relevant, and it becomes the
                // slice's result.
                return Params[1];
            }
            else if (Boolean.FALSE.Equals(value))
            {
                Relevance.SetRelevance(relevance, 2, startDate, endDate);
                return Params[2];
            }
            else if (Uncertain.INSTANCE == value)
            {
                if (IsHeuristicRule())
                {
                    // An uncertain slice marks neither value expression as relevant.
                    return null;
                }
                else
                {
                    return Uncertain.INSTANCE;
                }
            }
            else
            {
                // Any other condition value, such as null, marks both value expressions relevant
                // over the slice and yields null.
                Relevance.SetRelevance(relevance, 1, startDate, endDate);
                Relevance.SetRelevance(relevance, 2, startDate, endDate);
                return null;
            }
        }

        public override /* non-static */ void BackwardChain(LocalEntityInstance instance,
            BackwardChainReporter reporter,
            Relevance ruleRelevance)
        {
            EvaluationContext evalContext = null;
            if (m_ScopeId != null)
            {
                evalContext = new EvaluationContext(null, m_ScopeId, instance);
            }
            // With ALL flags, every expression is reported for Relevance.ALWAYS and nothing is
            // evaluated.
            if (reporter.GetFlags() == BackwardChainFlags.ALL)
            {
                /*
                 * Include all expressions, from the "If" to the "then".
                 */
                m_Condition.BackwardChain(evalContext, instance, reporter, Relevance.ALWAYS);
                m_TrueValue.BackwardChain(evalContext, instance, reporter, Relevance.ALWAYS);
                if (m_FalseValue != null)
                {
                    m_FalseValue.BackwardChain(evalContext, instance, reporter, Relevance.ALWAYS);
                }
            }
            else
            {
                /*
                 * Need to cleverly pick which expressions need to be backward-chained.
                 */
                Object[] actualParams = new Object[3];
                // Three entries, one per parameter; BackwardChainWithSlices fills them through
                // EvaluateSlice.
                Relevance[] expressionRelevance = Relevance.Create(3);
                actualParams[0] = ExpressionUtils.CheckedEvaluate(evalContext, m_Condition, instance);
                actualParams[1] = ExpressionUtils.CheckedEvaluate(evalContext, m_TrueValue, instance);
                // Without a false value, actualParams[2] stays null, so false slices evaluate to
                // null.
                if (m_FalseValue != null)
                {
                    actualParams[2] = ExpressionUtils.CheckedEvaluate(evalContext, m_FalseValue, instance);
                }
                TemporalEvaluation.BackwardChainWithSlices(instance, ruleRelevance, actualParams,
                        null, this, expressionRelevance);
                // Each expression is backward-chained only over the time range its slices marked,
                // so an expression whose range stayed empty adds nothing to the report.
                ExpressionEvaluation.BackwardChain(evalContext, m_Condition, instance, reporter, expressionRelevance[0]);
                ExpressionEvaluation.BackwardChain(evalContext, m_TrueValue, instance, reporter, expressionRelevance[1]);
                if (m_FalseValue != null)
                {
                    ExpressionEvaluation.BackwardChain(evalContext, m_FalseValue, instance, reporter, expressionRelevance[2]);
                }
            }
        }

        public override /* non-static */ void VisitExpressions(ExpressionVisitor visitor, Object arg)
        {
            // Visits the condition, then the true value, then the false value if one is set.
            visitor.VisitExpression(m_Condition, arg);
            visitor.VisitExpression(m_TrueValue, arg);
            if (m_FalseValue != null)
            {
                visitor.VisitExpression(m_FalseValue, arg);
            }
        }

        public override String ToString()
        {
            // Prints m_FalseValue even when it is null.
            return "RuleSimpleValue { Entity = " + m_Entity
                + " ; attribute = " + m_Attribute
                + " ; condition = " + m_Condition
                + " ; true value = " + m_TrueValue
                + " ; false value = " + m_FalseValue
                + " }";
        }
    }
}
