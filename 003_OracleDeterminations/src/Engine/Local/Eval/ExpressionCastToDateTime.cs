/*
 * Converts a text-valued subexpression into a datetime by parsing its evaluated string with
 * HaleyDateFormat.
 */
using Oracle.Determinations.Masquerade.Lang;

using Oracle.Determinations.Engine.Util;

namespace Oracle.Determinations.Engine.Local.Eval
{
	public sealed class ExpressionCastToDateTime : NonConditionalSimpleExpression
	{
		public ExpressionCastToDateTime(Expression subExpression) : base(subExpression)
		{
			// The bit test accepts any value type whose flags include TEXT, so invalid casts fail
			// when the expression is built, not when it is evaluated.
			if ((subExpression.GetValueType() & HaleyType.TEXT) == 0)
			{
				throw new IllegalArgumentException("Cannot cast non-text values to dates: " + subExpression.ToString());
			}
		}

		public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params)
		{
			// Params[0] holds the evaluated subexpression.
			object val = Params[0];
			
			return HaleyDateFormat.Parse((string)val);
		}

		public override sbyte GetValueType()
		{
			return HaleyType.DATETIME;
		}

		
		public override string ToString()
		{
			return "ExpressionCastToDateTime {}";
		}
	}
}
