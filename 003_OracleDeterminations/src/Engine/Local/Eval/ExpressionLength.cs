/*
 * Numeric expression giving the character count of its single text sub-expression as a Double; the
 * constructor rejects sub-expressions whose type has no text bit.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Eval
{

	using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
	using Double = Oracle.Determinations.Masquerade.Lang.Double;

	public sealed class ExpressionLength : NonConditionalSimpleExpression
	{
	  public ExpressionLength(Expression textExpression) : base(textExpression)
	  {
		// The test is bitwise, so a type combining TEXT with other types is accepted.
		if ((textExpression.GetValueType() & HaleyType.TEXT) == 0)
		{
		  throw new IllegalArgumentException("Length expression needs a text expression as its parameter, got " + HaleyType.ToString(textExpression.GetValueType()));
		}
	  }

	  public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] @params)
	  {
		string Text = (string) @params[0];
		// Counts UTF-16 code units, so "abc" gives 3.0.
		double Length = Text.Length;
		return new Double(Length);
	  }

	  public override sbyte GetValueType()
	  {
		return HaleyType.NUMBER;
	  }

	  public override string ToString()
	  {
		return "ExpressionLength { Text = " + m_SubExpressions[0] + " }";
	  }
	}

}
