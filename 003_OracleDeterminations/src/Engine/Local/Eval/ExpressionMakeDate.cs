using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local.Eval
{
    /// <summary>This expression wrapper handles creating a date with a Year, Month, and Day attribute.</summary>
    public sealed class ExpressionMakeDate : NonConditionalSimpleExpression
  {

    /// <summary>Constructs a MakeDate expression based on the three expressions passed in in Gregorian calendar.</summary>
    /// <param name="yearExpression">Must be a number.</param>
    /// <param name="monthExpression">Must be a number.</param>
    /// <param name="dayExpression">Must be a number.</param>
    public ExpressionMakeDate(Expression yearExpression, Expression monthExpression, Expression dayExpression)
      : base(yearExpression, monthExpression, dayExpression)
    {

      // Each argument must have a number or currency type.
      if (((yearExpression.GetValueType()) & HaleyType.NUMBER_OR_CURRENCY) == 0)
      {
        throw new IllegalArgumentException("MakeDate expression needs a number as its year parameter, got " + HaleyType.ToString(yearExpression.GetValueType()));
      }
      if (((monthExpression.GetValueType()) & HaleyType.NUMBER_OR_CURRENCY) == 0)
      {
        throw new IllegalArgumentException("MakeDate expression needs a number as its month parameter, got " + HaleyType.ToString(monthExpression.GetValueType()));
      }
      if (((dayExpression.GetValueType()) & HaleyType.NUMBER_OR_CURRENCY) == 0)
      {
        throw new IllegalArgumentException("MakeDate expression needs a number as its day parameter, got " + HaleyType.ToString(dayExpression.GetValueType()));
      }
    }

    /// <summary>See <see cref="NonConditionalSimpleExpression.EvaluateSliceNonConditional" /></summary>
    public sealed override object EvaluateSliceNonConditional(LocalEntityInstance instance, System.Object[] Params)
    {
      System.Object yearObject = Params[0];
      System.Object monthObject = Params[1];
      System.Object dayObject = Params[2];

      int yearInt = ((Number)yearObject).IntValue();
      int monthInt = ((Number)monthObject).IntValue();
      int dayInt = ((Number)dayObject).IntValue();

      // Only coarse bounds are checked, so a day such as 31 February passes and the calendar
      // decides the result.
      if ((yearInt < 1) || (monthInt < 1) || (monthInt > 12) || (dayInt < 1) || (dayInt > 31))
      {
        throw new IllegalArgumentException("Invalid date specified in MakeDate");
      }
      // Built in the engine's time zone so the date is midnight local to the engine, not to the
      // machine.
      Calendar cal = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
      // Calendar months are zero-based, so month 1 in the rule becomes 0 here.
      cal.Set(yearInt, monthInt - 1, dayInt, 0, 0, 0);
      // Set does not touch milliseconds, so they are cleared to keep equal dates equal.
      cal.Clear(Calendar.MILLISECOND);

      return cal.GetTime();
    }

    /// <summary>See <see cref="Expression.GetValueType" /></summary>
    public sealed override sbyte GetValueType()
    {
      return HaleyType.DATE;
    }

    public sealed override string ToString()
    {
      return "ExpressionMakeDate { YearExpression = " + m_SubExpressions[0] + " ; MonthExpression = " + m_SubExpressions[1] + " ; DayExpression = " + m_SubExpressions[2] + " }";
    }
  }
}
