/*
 * Turns a text-valued expression into a date-valued one. The constructor rejects any
 * sub-expression whose value type lacks the text flag. Evaluation parses the single parameter with
 * HaleyDateFormat.ParseDate.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Util;

namespace Oracle.Determinations.Engine.Local.Eval
{
  /// <summary>
  /// Casts text values to dates.
  /// </summary>

  public sealed class ExpressionCastToDate : NonConditionalSimpleExpression
  {
    public ExpressionCastToDate(Expression subExpression)
      : base(subExpression)
    {
      // Tested as a bit flag, so a sub-expression whose type combines text with other flags is
      // still accepted.
      if ((subExpression.GetValueType() & HaleyType.TEXT) == 0)
        throw new IllegalArgumentException("Cannot cast non-text values to dates: " + subExpression);
    }

    public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, Object[] Params)
    {
      Object text = Params[0];
      return HaleyDateFormat.ParseDate((string) text);
    }

    public override sbyte GetValueType()
    {
      return HaleyType.DATE;
    }

    public override String ToString()
    {
      return "ExpressionCastToDate {}";
    }
  }
}
