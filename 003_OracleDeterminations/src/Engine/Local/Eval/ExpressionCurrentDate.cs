using OJI = Oracle.Determinations.Masquerade.IO;
using OJL = Oracle.Determinations.Masquerade.Lang;
using OJU = Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using System;

using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Local.Eval
{
	/// <summary> 
	/// An expression that represents the value of current date
	/// </summary>
	public sealed class ExpressionCurrentDate : Expression, Serializable
	{
		/*
		 * The hidden attribute in global entity represents current date.
		 */
		private LocalAttribute global_CurrentDate;

		/// <summary>
		/// The current date is read from a hidden attribute of the global entity, which must exist
		/// in the rulebase.
		/// </summary>
		public ExpressionCurrentDate(LocalRulebase rulebase)
		{
			LocalEntity globalEntity = (LocalEntity)rulebase.GetGlobalEntity();
			global_CurrentDate = (LocalAttribute)globalEntity.GetHiddenAttribute("_auto_current_date");
		}


		public LocalAttribute GetCurrentDateAttribute()
		{
			return global_CurrentDate;
		}
		public void AcceptChildren(ExpressionVisitor visitor, Object arg)
		{
		}

		#region Backward Chaining

		/// <summary>
		/// Backward-chain to determine relevance. This version is tied is more intimately
		/// to the engine than evaluate is, and involves specifics of the engine like
		/// attribute dependencies and generating additional work to perform.
		/// </summary>
		public void BackwardChain(EvaluationContext evalContext, LocalEntityInstance instance, BackwardChainReporter reporter, Relevance expressionRelevance)
		{

		}

		#endregion

		#region Evaluation

		/// <summary>
		/// Evaluate this expression in the specified session/target/dialog-context
		/// triple. Behavior is undefined if the expression depends on a
		/// side-answer for which a value has not been explicitly provided in
		/// the context.
		/// </summary>
		public Object Evaluate(EvaluationContext evalContext, LocalEntityInstance instance)
		{
			// The value comes from the session's global instance, not from the instance passed in.
			return global_CurrentDate.GetValue(instance.GetSession().GetGlobalEntityInstance());
		}

		#endregion

		/// <summary>
		/// The features are 0 and BackwardChain does nothing, so this expression adds no
		/// dependencies of its own.
		/// </summary>
		public sbyte GetValueType()
		{
			return HaleyType.DATE;
		}

		public short GetFeatures()
		{
			return Features.DEFAULT;
		}
	}
}
