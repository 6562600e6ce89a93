/*
 * Adds a whole number of days, weeks, months, years, hours, minutes or seconds to a date or
 * time-of-day value. The constructor checks the operator against the left operand's type and
 * checks both operand types against bit masks, then keeps the operator and left type for
 * evaluation. Times of day are shifted in seconds and wrapped around midnight. Dates go through a
 * Gregorian calendar in the engine's time zone and are clamped to the earliest and latest date
 * constants. Those boundary values pass through unchanged, and the result keeps the left operand's
 * type.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Util;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local;

namespace Oracle.Determinations.Engine.Local.Eval
{
  /// <summary>
  /// Implements arithmetic operations on a combination
  /// of date and numeric values.
  /// </summary>

  public sealed class ExpressionDateNumeric : NonConditionalSimpleExpression
  {
    /// <summary>
    /// Operator codes; MIN_OP and MAX_OP bound the valid range, codes from ADD_HOURS upward are the
    /// only ones allowed on a time of day, and those below it the only ones allowed on a date.
    /// </summary>
    public const sbyte ADD_DAYS = 1;
    public const sbyte MIN_OP = 1;
    public const sbyte ADD_WEEKS = 2;
    public const sbyte ADD_MONTHS = 3;
    public const sbyte ADD_YEARS = 4;
    public const sbyte ADD_HOURS = 5;
    public const sbyte ADD_MINUTES = 6;
    public const sbyte ADD_SECONDS = 7;
    public const sbyte MAX_OP = 7;

    const int LEFT_TYPE_MASK = -48;
    const int RIGHT_TYPE_MASK = 12;

    /// <summary>
    /// Calendar field numbers handed to calendar.Add; ADD_WEEKS reuses the day field rather than
    /// having one of its own.
    /// </summary>
    const int CALENDAR_YEAR = 1;
    const int CALENDAR_MONTH = 2;
    const int CALENDAR_DAY = 5;
    const int CALENDAR_HOUR = 11;
    const int CALENDAR_MINUTE = 12;
    const int CALENDAR_SECOND = 13;

    readonly sbyte m_Op;
    readonly sbyte m_LeftType;

    /// <summary>
    /// Constructor, allows for specifying the operator.
    /// </summary>

    public ExpressionDateNumeric(sbyte op, Expression left, Expression right)
      : base(left, right)
    {
      this.m_LeftType = left.GetValueType();
      // The operator must suit the left type: times of day take only hours, minutes or seconds,
      // and dates take only days, weeks, months or years.
      if ((m_LeftType & HaleyType.TIME_OF_DAY) != 0 && op < ADD_HOURS)
        throw new IllegalArgumentException("Cannot add days, weeks, months, or years to a time of day.");
      if ((m_LeftType & HaleyType.DATE) != 0 && op >= ADD_HOURS)
        throw new IllegalArgumentException("Cannot add hours, minutes, or seconds to a date.");
      if (op < MIN_OP || op > MAX_OP)
        throw new IllegalArgumentException("Cannot decipher operator " + op);
      // The operand type must share at least one flag with the mask, otherwise it is rejected.
      if ((m_LeftType & LEFT_TYPE_MASK) == 0)
        throw new IllegalArgumentException("Cannot perform date expression on left expression with type " + HaleyType.ToString(m_LeftType));
      sbyte rightType = right.GetValueType();
      if ((rightType & RIGHT_TYPE_MASK) == 0)
        throw new IllegalArgumentException("Cannot perform date expression on right expression with type " + HaleyType.ToString(rightType));
      this.m_Op = op;
    }


    public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, Object[] Params)
    {
      // Params[0] holds the left value and Params[1] the number, as the casts on both paths
      // assume.
      if (m_LeftType == HaleyType.TIME_OF_DAY) 
      {
        // Perform operation on time of day.
        DeterminationsEngineTimeOfDay time = (DeterminationsEngineTimeOfDay) Params[0];
        Number numberValue = (Number) Params[1];
        // The earliest and latest times act as boundaries and are returned without any shift.
        if (time.Equals(ExpressionTimeOfDayConstant.EARLIEST) || time.Equals(ExpressionTimeOfDayConstant.LATEST))
          return time;
        int seconds = time.GetSecondsAfterMidnight();
        int amount = numberValue.IntValue();
        switch (m_Op)
        {
          case ADD_SECONDS:
            seconds += amount;
            break;
          case ADD_MINUTES:
            seconds += amount * 60;
            break;
          case ADD_HOURS:
            seconds += amount * 3600;
            break;
          default:
            throw new IllegalArgumentException("Unknown operator specified for time of day numeric expression: " + this.m_Op);
        }
        // Wraps the total into 0..86399, for example 00:01:40 minus one hour gives -3500, negative
        // is 0, adding one day gives 82900, which splits into 23:01:40.
        int oneDay = 24 * 3600;
        if (seconds < 0)
        {
          int negative = -seconds / oneDay;
          seconds += (negative + 1) * oneDay;
        }
        if (seconds >= oneDay) seconds %= oneDay;
        int s = seconds;
        int h = s / 3600;
        s -= h * 3600;
        int m = s / 60;
        s -= m * 60;
        return new DeterminationsEngineTimeOfDay(h, m, s);
      }
      // Perform operation on date.
      Date date = (Date) Params[0];
      Number n = (Number) Params[1];
      // Boundary dates are returned as they are, so adding any amount to them never moves them.
      if (date.Equals(ExpressionDateConstant.EARLIEST_VALUE) || date.Equals(ExpressionDateConstant.LATEST_VALUE))
        return date;
      Calendar calendar = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
      int number = n.IntValue();
      calendar.SetTime(date);
      int field;
      switch (m_Op)
      {
        case ADD_SECONDS:
          field = CALENDAR_SECOND;
          break;
        case ADD_MINUTES:
          field = CALENDAR_MINUTE;
          break;
        case ADD_HOURS:
          field = CALENDAR_HOUR;
          break;
        case ADD_DAYS:
          field = CALENDAR_DAY;
          break;
        case ADD_WEEKS:
          field = CALENDAR_DAY;
          // Weeks become days, so 3 weeks adds 3 * DAYS_IN_WEEK days to the day field.
          number *= ExpressionDateConstant.DAYS_IN_WEEK;
          break;
        case ADD_MONTHS:
          field = CALENDAR_MONTH;
          break;
        case ADD_YEARS:
          field = CALENDAR_YEAR;
          break;
        default:
          throw new IllegalArgumentException("Unknown operator specified for date numeric expression: " + this.m_Op);
      }
      try
      {
        // When the calendar rejects the result, the sign of the amount picks the bound: a positive
        // amount gives the latest date, and zero or a negative amount gives the earliest.
        calendar.Add(field, number);
      }
      catch (IllegalArgumentException)
      {
        // Special case here to deal with the fact that calendar
        // throws an exception if date is outside of a certain range.
        if (number > 0)
          return ExpressionDateConstant.LATEST_VALUE;
        else
          return ExpressionDateConstant.EARLIEST_VALUE;
      }
      Date addedDate = calendar.GetTime();
      // Results on or past either bound are pinned to that bound, which keeps every returned date
      // within the span of the two constants.
      if (addedDate.Equals(ExpressionDateConstant.EARLIEST_VALUE) || addedDate.Before(ExpressionDateConstant.EARLIEST_VALUE))
        return ExpressionDateConstant.EARLIEST_VALUE;
      if (addedDate.Equals(ExpressionDateConstant.LATEST_VALUE) || addedDate.After(ExpressionDateConstant.LATEST_VALUE))
        return ExpressionDateConstant.LATEST_VALUE;
      return addedDate;
    }

    public override sbyte GetValueType()
    {
      // The result has the same type as the left operand, a date or a time of day.
      return this.m_LeftType;
    }

    public override String ToString()
    {
      String opStr;
      switch (this.m_Op)
      {
        case ADD_SECONDS:
          opStr = "AddSeconds";
          break;
        case ADD_MINUTES:
          opStr = "AddMinutes";
          break;
        case ADD_HOURS:
          opStr = "AddHours";
          break;
        case ADD_DAYS:
          opStr = "AddDays";
          break; 
        case ADD_WEEKS:
          opStr = "AddWeeks";
          break;
        case ADD_MONTHS:
          opStr = "AddMonths";
          break;
        case ADD_YEARS:
          opStr = "AddYears";
          break;
        default:
          opStr = "Unknown";
          break;
      }
      // Operator codes outside the known set print as "Unknown" here instead of throwing.
      return "ExpressionDate" + opStr + " { left = " + this.m_SubExpressions[0] + " ; right = " + this.m_SubExpressions[1] + " }";
    }
  }
}
