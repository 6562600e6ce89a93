namespace Oracle.Determinations.Engine.Local.Eval
{
	/// <summary>
	/// Constructors of ExpressionTemporalSelect: the default is the one non-relationship
	/// expression; per related instance the sub-expressions are start date, end date,
	/// qualifier and value (the order EvaluateSlice reads them in).
	/// </summary>
	public sealed partial class ExpressionTemporalSelect
	{
		public ExpressionTemporalSelect(Expression defaultExpr, RelationshipRef relationship,
		                                Expression startExpr, Expression endExpr, Expression qualifierExpr, Expression valueExpr)
			: this(defaultExpr, relationship, startExpr, endExpr, qualifierExpr, valueExpr, null)
		{
		}

		public ExpressionTemporalSelect(Expression defaultExpr, RelationshipRef relationship,
		                                Expression startExpr, Expression endExpr, Expression qualifierExpr, Expression valueExpr,
		                                string scopeId)
			: base(new Expression[] { defaultExpr }, relationship,
			       new Expression[] { startExpr, endExpr, qualifierExpr, valueExpr }, scopeId)
		{
		}
	}
}
