/*
 * Turns a text sub-expression into a boolean by passing its evaluated string to Boolean.ValueOf,
 * after checking at construction that the sub-expression's type can be text.
 */
namespace Oracle.Determinations.Engine.Local.Eval
{
	using Oracle.Determinations.Masquerade.Lang;

	/// <summary>
	/// Treats a text as a boolean.
	/// </summary>
	public sealed class PremiseCast : NonConditionalSimpleExpression
	{
		public PremiseCast(Expression subExpression):base(subExpression)
		{
			// The bitwise test passes any type that has the text bit among others.
			if ((subExpression.GetValueType() & HaleyType.TEXT) == 0)
			{
				throw new IllegalArgumentException("Cannot cast non-text values to booleans: " + subExpression.ToString());
			}
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.Eval.NonConditionalSimpleExpression" />
		public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params)
		{
			object res = Params[0];

			// Params[0] holds the evaluated sub-expression and is cast to string, so a non-string
			// value there throws.
			return Boolean.ValueOf((string)res);
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.Eval.NonConditionalSimpleExpression" />
		public override sbyte GetValueType()
		{
			return HaleyType.BOOLEAN;
		}

		public override string ToString()
		{
			return "PremiseCast {}";
		}
	}
}
