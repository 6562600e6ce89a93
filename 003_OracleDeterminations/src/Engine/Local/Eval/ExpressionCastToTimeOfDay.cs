using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Eval
{
    /// <summary>An expression that coerces a text expression to the time-of-day type.</summary>
    public sealed class ExpressionCastToTimeOfDay : NonConditionalSimpleExpression
  {
    /// <summary>Construct a cast to time of day expression with a given text sub-expression.</summary>
    /// <param name="subExpression">The sub-expression for this cast.  It should evaluate to a <see cref="StringType.SLICE" /></param>
    /// <exception cref="IllegalArgumentException">If the type of the expression is not a text type</exception>
    public ExpressionCastToTimeOfDay(Expression subExpression)
      : base(subExpression)
    {
      // Only text-typed sub-expressions are accepted, so evaluation can cast its argument straight
      // to a string.
      if ((subExpression.GetValueType() & HaleyType.TEXT) == 0)
      {
        throw new IllegalArgumentException("Can not cast non-text value to time of day: " + subExpression.ToString());
      }
    }

    /// <summary>See <see cref="NonConditionalSimpleExpression.EvaluateSliceNonConditional" /></summary>
    public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params)
    {
      // The single argument is the evaluated text sub-expression; its parsing rules and failures
      // belong to DeterminationsEngineTimeOfDay.Parse.
      return DeterminationsEngineTimeOfDay.Parse((string)Params[0]);
    }

    /// <summary>See <see cref="Expression.GetValueType" /></summary>
    public override sbyte GetValueType()
    {
      return HaleyType.TIME_OF_DAY;
    }

    /// <summary>See <see cref="Expression.ToString" /></summary>
    public override string ToString()
    {
      return ("ExpressionCastToTimeOfDay {}");
    }
  }
}
