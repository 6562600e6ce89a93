/*
 * Evaluates to a Boolean telling whether two scope identifiers resolve to the same entity
 * instance, or to different ones when built as a not-equals test. With an evaluation context, each
 * scope is resolved through the context's scope lookup. Without one, only a global scope
 * identifier resolves, to the session's global instance, and any other scope stays null. If
 * neither scope resolves, both sides are null, so the equals form yields true and the not-equals
 * form false. The expression has no child expressions and reports itself as scope-referencing.
 */
using System;

using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine.Local.Eval
{
	/// <summary>Expression class that represents an equals call (==) on two entity instance
	/// scopes.
	/// </summary>
	public sealed class PremiseInstanceEquals : Expression, Serializable
	{
		private readonly string m_Scope1;
		private readonly string m_Scope2;
		private readonly bool m_NotEquals;

		public PremiseInstanceEquals(string scope1, string scope2,
			bool notEquals)
		{
			m_Scope1 = scope1;
			m_Scope2 = scope2;
			m_NotEquals = notEquals;

            // The fields are assigned first, but the constructor still throws, so no instance with
            // a null scope ever escapes.
            if (m_Scope1 == null || m_Scope2 == null)
            {
                throw new Oracle.Determinations.Masquerade.Lang.NullPointerException("Scope identifier for instance equals must be non-null");
            }
		}

		#region expression implementation

		public object Evaluate(EvaluationContext evalContext, LocalEntityInstance instance)
		{
			LocalEntityInstance firstInstance = null;
			// The context takes priority: when it is present, the global-scope fallback below is
			// never used, even for a global scope identifier.
			if (evalContext != null)
			{
				firstInstance = evalContext.GetScopeInstance(m_Scope1);
			}
			else if (LocalRulebase.IsGlobalScopeId(m_Scope1))
			{
				firstInstance = (LocalEntityInstance) instance.GetSession().GetGlobalEntityInstance();
			}

			LocalEntityInstance secondInstance = null;
			if (evalContext != null)
			{
				secondInstance = evalContext.GetScopeInstance(m_Scope2);
			}
			else if (LocalRulebase.IsGlobalScopeId(m_Scope2))
			{
				secondInstance = (LocalEntityInstance) instance.GetSession().GetGlobalEntityInstance();
			}

			if (m_NotEquals)
			{
				// Casting both sides to object forces a reference-identity comparison, so two
				// distinct instances never compare equal, whatever their contents.
				return Masquerade.Lang.Boolean.ValueOf((object) firstInstance != (object) secondInstance);
			}
			else
			{
				return Masquerade.Lang.Boolean.ValueOf((object) firstInstance == (object) secondInstance);
			}
		}

		public void BackwardChain(EvaluationContext evalContext, LocalEntityInstance instance, BackwardChainReporter reporter, Relevance expressionRelevance)
		{
		}

		public void AcceptChildren(ExpressionVisitor visitor, object arg)
		{
		}

		public sbyte GetValueType()
		{
			return HaleyType.BOOLEAN;
		}

		public short GetFeatures()
		{
			return Features.SCOPE_REFERENCED;
		}

		public override string ToString()
		{
			return "PremiseInstanceEquals { scope1 = '" + m_Scope1 + "', scope2 = '" + m_Scope2 + "', not-equals = " + m_NotEquals + " }";
		}
		#endregion
	}
}
