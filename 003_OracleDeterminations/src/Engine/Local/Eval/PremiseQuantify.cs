using Oracle.Determinations.Masquerade.Lang;

using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Local.Eval
{
	/// <summary>
	/// Quantifier over a relationship: "exists" is true if any target satisfies the subpremise, and
	/// "for all" is true only if every target does.
	/// </summary>
	public sealed class PremiseQuantify : RelationshipExpression
	{
		private readonly bool m_Exists;  // false means forAll

		
		public PremiseQuantify(RelationshipRef relationship, Expression expression, bool bExists) : base(relationship, expression)
		{
			m_Exists = bExists;

			// The value type is a bit mask, so any type that includes the BOOLEAN bit is accepted.
			if ((expression.GetValueType() & HaleyType.BOOLEAN) == 0)
				throw new IllegalArgumentException("Subpremise for quantify premise must be boolean");
		}

		
		public PremiseQuantify(RelationshipRef relationship, Expression expression, bool bExists, string scopeId) : base(relationship, expression, scopeId)
		{
			m_Exists = bExists;

			if ((expression.GetValueType() & HaleyType.BOOLEAN) == 0)
				throw new IllegalArgumentException("Subpremise for quantify premise must be boolean");
		}

		
		public override object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, object[] Params, Relevance[] relevance)
		{
			// negate the underlying boolean and-or

			bool bNegate = !m_Exists;

			// do the first set of selectors (collection selectors), with negation, so we
			// can just use the boolean and-or below. At the same time collect the relevance
			// for those selectors.

			object[] selectors = CombineSelectors(Params, 0, bNegate);

			// Relevance for the selectors is only gathered when the caller asked for relevance, by
			// passing a non-null array.
			Relevance[] selRelevance = (relevance == null) ? null : Relevance.Create(selectors.Length);

			object result = PremiseAndOr.EvaluateSlice(2,
				startDate, endDate, selectors, selRelevance);

			// "For all" is computed as "not (exists x with not P)": the selectors were negated
			// above, and the OR-style result is negated back here.
			if (bNegate)
			{
				result = PremiseNot.Evaluate(result);
			}

			// extract the relevance introduced by this premise type.

			if (relevance != null)
			{
				ExtractSelectorRelevance(Params, 0, bNegate, selRelevance, relevance);
			}

			return result;
		}

		public override sbyte GetValueType()
		{
			return HaleyType.BOOLEAN;
		}

		
		public override string ToString()
		{
			string scope = m_Exists ? "Exists" : "ForAll";

			return "PremiseQuantify" + scope + " { relationship = '" + m_RelationshipRef + " }";
		}
	}
}
