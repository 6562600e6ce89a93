/*
 * Reads a single attribute of an entity instance and, during backward chaining, reports that
 * attribute to a reporter. Evaluation simply delegates to the attribute. BackwardChain first asks
 * the session's decision report filter for a silent/invisible verdict. It then either descends
 * into the attribute's proving rule or only marks the attribute. The silent and invisible
 * expressions are ORed with that verdict, so their FALSE_VALUE default leaves the filter alone in
 * charge.
 */
using System;

using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Util;
using Boolean   = Oracle.Determinations.Masquerade.Lang.Boolean;
using Character = Oracle.Determinations.Masquerade.Lang.Character;
using Short     = Oracle.Determinations.Masquerade.Lang.Short;
using Integer   = Oracle.Determinations.Masquerade.Lang.Integer;
using Long      = Oracle.Determinations.Masquerade.Lang.Long;
using Float     = Oracle.Determinations.Masquerade.Lang.Float;
using Double    = Oracle.Determinations.Masquerade.Lang.Double;

namespace Oracle.Determinations.Engine.Local.Eval
{
	public sealed class ExpressionAttributeRef : Expression, Serializable 
	{
		private readonly LocalAttribute m_Attribute;
        /// <summary>
        /// Evaluated per instance in BackwardChain, where only a result identical to Boolean.TRUE
        /// counts. A null or uncertain result is therefore treated as not silent.
        /// </summary>
        private readonly Expression m_SilentExpression;
        private readonly Expression m_InvisibleExpression;

		public ExpressionAttributeRef(LocalAttribute attribute) 
		{
			m_Attribute = attribute;
			m_SilentExpression = PremiseConstant.FALSE_VALUE;
            m_InvisibleExpression = PremiseConstant.FALSE_VALUE;

			if(attribute == null)
				  throw new NullPointerException("Local attribute reference cannot be null");
		}

		public ExpressionAttributeRef(LocalAttribute attribute, Expression silent, Expression invisible) 
		{
			m_Attribute = attribute;

			if(attribute == null)
				 throw new NullPointerException("Local attribute reference cannot be null");

			if (silent == null)
				m_SilentExpression = PremiseConstant.FALSE_VALUE;
			else 
                m_SilentExpression = silent;

			if (invisible == null)
				m_InvisibleExpression = PremiseConstant.FALSE_VALUE;
			else 
                m_InvisibleExpression = invisible;
		}


		public Object Evaluate(EvaluationContext evalContext, LocalEntityInstance instance) 
		{
			return m_Attribute.Evaluate(instance);
		}

		public void BackwardChain(
			EvaluationContext evalContext,
			LocalEntityInstance instance,
			BackwardChainReporter reporter,
            Relevance expressionRelevance)
		{
			// Entities are compared by reference, so the instance must belong to the very entity
			// that owns the attribute.
			if (instance.GetEntity() != m_Attribute.GetEntity())
				throw new IllegalArgumentException("Entity instance does not match expected entity");

            DecisionReportFilterResult filterResult = DecisionReportFilterResult.UNFILTERED;

            DecisionReportFilter decisionReportFilter = instance.GetSession().GetDecisionReportFilter();
            if (decisionReportFilter != null)
            {
                // The rulebase's custom class loader is active only for the filter call. It is
                // deactivated in finally, so an exception thrown by the filter still restores it.
                PlatformClassLoader pld = ((LocalRulebase)instance.GetSession().GetRulebase()).GetCustomClassLoader();
                pld.Activate();
                try
                {
                    filterResult = decisionReportFilter.GetAttributeFilter(instance, m_Attribute);
                }
                finally
                {
                    pld.Deactivate();
                }
            }

			AbstractRule rule = m_Attribute.GetProvingRule();
			// Chaining only enters an attribute that has a proving rule and whose value was not
			// set by the user. Every other attribute is just marked, and its silence is never
			// evaluated.
			if ((rule != null) && !m_Attribute.IsUserSet(instance)) 
			{
                bool exprSilent = (filterResult.IsSilent() || (m_SilentExpression.Evaluate(evalContext, instance) == Boolean.TRUE));
                bool exprInvisible = (filterResult.IsInvisible() || (m_InvisibleExpression.Evaluate(evalContext, instance) == Boolean.TRUE));
                // LeaveAttributeInstance is called only when EnterAttributeInstance returned true,
                // so enter and leave calls pair up. A false return skips the rule entirely.
                if (reporter.EnterAttributeInstance(instance, m_Attribute, exprSilent, exprInvisible, expressionRelevance)) 
                {
                    rule.BackwardChain(instance, reporter, expressionRelevance);
                    reporter.LeaveAttributeInstance(instance, m_Attribute, exprSilent, exprInvisible);
                }
			}
			else 
			{
                bool exprInvisible = (filterResult.IsInvisible() || (m_InvisibleExpression.Evaluate(evalContext, instance) == Boolean.TRUE));
                reporter.MarkAttributeInstance(instance, m_Attribute, exprInvisible, expressionRelevance);
			}
		}

		public sbyte GetValueType() 
		{
			return m_Attribute.GetValueType();
		}

		public short GetFeatures()
		{
			return Features.ATTRIBUTE_REFERENCED;
		}

		public LocalAttribute GetAttribute()
		{
			return m_Attribute;
		}

		public void AcceptChildren(ExpressionVisitor visitor, Object arg)
		{
			// The attribute does not have an expression, so there is nothing to pass
		}
		

		public override String ToString()
		{
			return "Attribute {"+m_Attribute.ToString()+"}";
		}
	}
}
