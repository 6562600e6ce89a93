/*
 * Acts as a constant expression that evaluates to the shared Uncertain.INSTANCE for every slice,
 * whatever the instance, dates, parameters or relevance passed in.
 */
using Oracle.Determinations.Masquerade.Lang;

using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Local.Eval
{
	public sealed class ExpressionUncertain : SimpleExpression
	{
		public static readonly ExpressionUncertain INSTANCE = new ExpressionUncertain();

		/// <summary>
		/// Private, so the static INSTANCE is the only object of this type.
		/// </summary>
		private ExpressionUncertain()
		{
		}

		
		public override object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, object[] Params, Relevance[] relevance)
		{
			return Uncertain.INSTANCE;
		}

		public override sbyte GetValueType()
		{
			return HaleyType.VARIABLE;
		}

		
		public override string ToString()
		{
			return "ExpressionUncertain {}";
		}
	}
}
