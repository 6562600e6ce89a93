namespace Oracle.Determinations.Engine.Local.Eval
{
	using ChangePointDate = Oracle.Determinations.Engine.Local.Temporal.ChangePointDate;
	using Number = Oracle.Determinations.Masquerade.Lang.Number;

	/// <summary>
	/// Implementation of the PremiseKnown operator. This operator returns True if the premise 
	/// its subexpression is equivalent to has been 
	/// found, and Unknown otherwise. Because its subexpression must be a premise, if is always 
	/// know for what period of time the result of the expression is to be valid.
	/// </summary>
	public sealed class PremiseKnown : SimpleExpression
	{

			public PremiseKnown(Expression subExpression) : base(subExpression)
			{
			}

		/// <summary>
		/// Params[0] is non-null exactly when the premise has been found; the result is TRUE then
		/// and null (unknown) otherwise, never FALSE.
		/// </summary>
		public override object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, object[] Params, Relevance[] relevance)
		{
				object wasFound = Params[0];
				// Relevance covers the whole slice whatever the outcome, because the premise
				// decides the result for the entire period.
				Relevance.SetRelevance(relevance, 0, startDate, endDate);

				if (wasFound != null)
				{
					return Oracle.Determinations.Masquerade.Lang.Boolean.TRUE;
				}
				else
				{
					return null;
				}
		}

		public override sbyte GetValueType()
		{
			return HaleyType.BOOLEAN;
		}

		public override string ToString()
		{
			return "PremiseKnown { value = " + m_SubExpressions[0] + " }";
		}
	}

}
