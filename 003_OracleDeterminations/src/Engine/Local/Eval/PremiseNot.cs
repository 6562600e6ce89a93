/*
 * Negates a boolean premise. The slice path flips the boolean parameter it receives, while the
 * static helper flips only real booleans.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;

namespace Oracle.Determinations.Engine.Local.Eval
{
	public sealed class PremiseNot : NonConditionalSimpleExpression
	{
		public PremiseNot( Expression subExpression ) : base( subExpression )
		{
			// Accepted when the child's type includes the boolean flag.
			if ( ( subExpression.GetValueType() & HaleyType.BOOLEAN ) == 0 )
			{
				throw new IllegalArgumentException
					( "Child premise of Not operator must be boolean" );
			}
		}

		public override Object EvaluateSliceNonConditional( LocalEntityInstance instance, Object[] Params )
		{
			var value = (Boolean) Params[0];
			return Boolean.ValueOf( !value.BooleanValue() );
		}

		public static Object Evaluate( Object param )
		{
			// Any non-boolean input, such as null or the uncertain marker, is returned unchanged
			// rather than negated.
			if ( param is Boolean )
			{
				var value = (Boolean) param;
				return Boolean.ValueOf( !value.BooleanValue() );
			}
			return param;
		}

		public override sbyte GetValueType() { return HaleyType.BOOLEAN; }

		public override String ToString() { return "PremiseNot { value = " + m_SubExpressions[0] + " }"; }
	}
}
