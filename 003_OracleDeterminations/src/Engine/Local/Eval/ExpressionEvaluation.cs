/*
 * Shared helpers for evaluating expressions within one temporal slice: a guard that turns
 * uncertain or null arguments into an uncertain or null result before a function body runs, a
 * relevance gate for backward chaining, and a check that rejects non-finite numeric results.
 */
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Eval
{
	/// <summary>Static methods for implementing common expression evaluation logic.</summary>
    public static class ExpressionEvaluation
	{
	    /// <summary>
	    /// An empty expression array.
	    /// </summary>
	    public static readonly Expression[] EMPTY_EXPRESSIONS = new Expression[0];

        /// <summary>
        /// Uncertain takes precedence over null. With Params {null, Uncertain} the result is
        /// Uncertain and only index 1 is marked relevant. With {null, TRUE} both are marked
        /// relevant and null is returned. The evaluator runs only when every argument is known.
        /// </summary>
        public static object EvaluateNonConditionalFunction(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, object[] Params, Relevance[] relevance, NonConditionalSliceEvaluator evaluator)
		{
			bool mayBeUncertain = false;
			bool mayBeNull = false;
			for (int i = 0; i < Params.Length; ++i)
			{
				if (Params[i] == null)
				{
					mayBeNull = true;
				}
				else if (Params[i] == Uncertain.INSTANCE)
				{
					mayBeUncertain = true;
					break;
				}
			}
			if (mayBeUncertain)
			{
				if (relevance != null)
				{
					for (int i = 0; i < Params.Length; ++i)
					{
						if (Params[i] == Uncertain.INSTANCE)
						{
							relevance[i].SetRelevance(startDate, endDate);
						}
					}
				}
				return Uncertain.INSTANCE;
			}
			// With no uncertain argument, every argument shaped the outcome, so each is marked
			// relevant over the whole slice.
			if (relevance != null)
			{
				for (int i = 0; i < Params.Length; ++i)
				{
					relevance[i].SetRelevance(startDate, endDate);
				}
			}
			if (mayBeNull)
			{
				return null;
			}
			return evaluator.EvaluateSliceNonConditional(instance, Params);
		}
		
		public static void BackwardChain(EvaluationContext evalContext, Expression expression, LocalEntityInstance instance, BackwardChainReporter reporter, Relevance relevance)
		{
			// Children whose relevance is empty are skipped unless the reporter asks for
			// everything with relevance.
			if (relevance.HasRelevance() || reporter.GetFlags() == BackwardChainFlags.ALL_WITH_RELEVANCE)
			{
				expression.BackwardChain(evalContext, instance, reporter, relevance);
			}
		}

		/// <exception cref="System.ArithmeticException"/>
		public static void CheckArithmeticResult(double result)
		{
			// Callers receive either a finite result or an ArithmeticException.
			if (Oracle.Determinations.Masquerade.Lang.Double.IsNaN(result))
			{
				throw new System.ArithmeticException("Numeric operation resulted in a NaN value");
			}
			if (result == double.PositiveInfinity)
			{
				throw new System.ArithmeticException("Numeric operation resulted in a positive infinite value");
			}
			if (result == double.NegativeInfinity)
			{
				throw new System.ArithmeticException("Numeric operation resulted in a negative infinite value");
			}
		}
	}
}
