namespace Oracle.Determinations.Engine.Local.Eval
{
	using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
	using RuntimeException = Oracle.Determinations.Masquerade.Lang.RuntimeException;
	using Serializable = Oracle.Determinations.Masquerade.IO.Serializable;

	/// <summary>
	/// ExpressionScopeSelect
	/// This expression allows entities to be referenced outside of the scope they were introduced in. 
	/// </summary>
	public sealed class ExpressionScopeSelect : Expression, Serializable
	{
		private readonly string m_ScopeRef;
		private readonly Expression m_SubExpr;

		public ExpressionScopeSelect(string scopeId, Expression subExpr)
		{

			// Both arguments are checked at construction, so evaluation never meets a null scope
			// id or sub-expression.
			if (scopeId == null)
			{
				throw new IllegalArgumentException("ScopeId cannot be null");
			}
			else if (subExpr == null)
			{
				throw new IllegalArgumentException("Sub-expression of scope select cannot be null");
			}
			m_ScopeRef = scopeId;
			m_SubExpr = subExpr;
		}

		public void AcceptChildren(ExpressionVisitor visitor, object arg)
		{
			visitor.VisitExpression(m_SubExpr, arg);
		}

		public void BackwardChain(EvaluationContext evalContext, LocalEntityInstance instance, BackwardChainReporter reporter, Relevance expressionRelevance)
		{
			// When an evaluation context is present it alone decides the scope; the global-scope
			// fallback is tried only without one.
			LocalEntityInstance scopeInstance = null;
			// first check the evaluation context
			if (evalContext != null)
			{
				scopeInstance = evalContext.GetScopeInstance(m_ScopeRef);
			}
			// then, check if this is a global scope reference
			else if (LocalRulebase.IsGlobalScopeId(m_ScopeRef))
			{
				scopeInstance = (LocalEntityInstance) instance.GetSession().GetGlobalEntityInstance();
			}
			// dispatch to subexpression
			m_SubExpr.BackwardChain(evalContext, scopeInstance, reporter, expressionRelevance);
		}

		public object Evaluate(EvaluationContext evalContext, LocalEntityInstance instance)
		{
			LocalEntityInstance scopeInstance = null;
			// first check the evaluation context
			if (evalContext != null)
			{
				scopeInstance = evalContext.GetScopeInstance(m_ScopeRef);
			}
			// then, check if this is a global scope reference
			else if (LocalRulebase.IsGlobalScopeId(m_ScopeRef))
			{
				scopeInstance = (LocalEntityInstance) instance.GetSession().GetGlobalEntityInstance();
			}
			// if still have not found it, throw an exception
			if (scopeInstance == null)
			{
				throw new RuntimeException("Could not find scope instance");
			}
			// dispatch to subexpression
			return m_SubExpr.Evaluate(evalContext, scopeInstance);
		}

		public sbyte GetValueType()
		{
			return m_SubExpr.GetValueType();
		}

		public short GetFeatures()
		{
			return Features.SCOPE_REFERENCED;
		}

		public override string ToString()
		{
			return "ExpressionScopeSelect { subExpr = " + m_SubExpr + " ; scopeId = " + m_ScopeRef + " }";
		}

	}
}
