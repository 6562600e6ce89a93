/*
 * Converts the value of a text-typed sub-expression into a number. The constructor rejects
 * sub-expressions whose type lacks the TEXT bit. Evaluation turns any failure into an
 * IllegalArgumentException that names the entity instance and the text that could not be parsed.
 */
using System;

using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Character = Oracle.Determinations.Masquerade.Lang.Character;
using Short     = Oracle.Determinations.Masquerade.Lang.Short;
using Integer   = Oracle.Determinations.Masquerade.Lang.Integer;
using Long      = Oracle.Determinations.Masquerade.Lang.Long;
using Float     = Oracle.Determinations.Masquerade.Lang.Float;
using Double    = Oracle.Determinations.Masquerade.Lang.Double;

namespace Oracle.Determinations.Engine.Local.Eval
{
	public sealed class ExpressionCastToNumber : NonConditionalSimpleExpression
	{
		/// <param name="subExpression"> an expression to be cast to number </param>
		public ExpressionCastToNumber(Expression subExpression) : base(subExpression)
		{
			// This is a bitwise test, so a type that combines TEXT with other bits is accepted.
			if ((subExpression.GetValueType() & HaleyType.TEXT) == 0)
				throw new IllegalArgumentException("Cannot cast non-text values to numbers: "+subExpression.ToString());
		}


        public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, Object[] Params) 
		{
			Object SubValue = Params[0];
			Object retValue = null;
			try
			{
				// Params[0] holds the sub-expression's value. A failed cast to String and a failed
				// parse both land in the catch below.
				retValue = Double.ValueOf((String)SubValue);
			}
			catch (System.Exception) 
			{
				throw new IllegalArgumentException("Entity instance '" + instance.GetName() + "'. Cannot parse '" + SubValue + "' as a number.");
			}

			return retValue;
		}

		public override sbyte GetValueType() 
		{
			// Always NUMBER, whatever text came in.
			return HaleyType.NUMBER;
		}

		public override String ToString() 
		{
            return "ExpressionCastToNumber {}";
		}
	}
}
