using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local.Eval
{
  /// <summary>An expression wrapper for extracting data from a date.</summary>
  /// 
  /// <remarks>Since <see ref="ExpressionExtractDate" /> can only extract date values,
  /// the sub-expression should be of type <see cref="DateType.UNIT" />.</remarks>
  public sealed class ExpressionExtractDate : NonConditionalSimpleExpression
  {
    /// <summary>A constant defining all days of the month. Passed to the inner function to indicate the operation to perform.</summary>
    public const sbyte DAY = 1;
    /// <summary>A constant defining the minimum data extraction operator value. Passed to the inner function to indicate which operation
    /// the programmer wants to execute.</summary>
    public const sbyte MIN_TYPE = 1;
    /// <summary>A constant defining all months of the year. Passed to the inner function to indicate the operation to perform.</summary>
    public const sbyte MONTH = 2;
    /// <summary>A constant defining all years. Passed to the inner function to indicate the operation to perform.</summary>
    public const sbyte YEAR = 3;
    /// <summary>A constant defining dates. This constant is used when we have a date value and we want to know the date without its time. Passed to the inner function
    /// to indicate the operation to perform.</summary>
    public const sbyte DATE = 4;
    /// <summary>A constant defining hours of the day. Passed to the inner function to indicate the operation to perform.</summary>
    public const sbyte HOUR = 5;
    /// <summary>A constant defining minutes of the hour. Passed to the inner function to indicate the operation to perform.</summary>
    public const sbyte MINUTE = 6;
    /// <summary>A constant defining seconds in a minute. Passed to the inner function to indicate the operation to perform.</summary>
    public const sbyte SECOND = 7;
    /// <summary>A constant defining time of day.</summary>
    public const sbyte TIME_OF_DAY = 8;
    /// <summary>A constant defining the maximum data extraction operator value. Passed to the inner function to indicate which operation
    /// the programmer wants to execute.</summary>
    public const sbyte MAX_TYPE = 8;
    private readonly sbyte m_Op;
    private readonly sbyte m_ValueType;

    /// <summary>Construct a date extraction with a specific extraction operator and sub-expression.</summary>
    /// <param name="op">The extraction operations type</param>
    /// <param name="subExpression">The sub-expression, which should be either <see cref="DateType.UNIT" />
    /// or <see cref="DateType.TIME_OF_DAY" /></param>
    public ExpressionExtractDate(sbyte op, Expression subExpression)
      : base(subExpression)
    {
      // Operators are the range DAY (1) to TIME_OF_DAY (8); MIN_TYPE and MAX_TYPE mark that range.
      if (op < MIN_TYPE || op > MAX_TYPE)
      {
        throw new IllegalArgumentException("Cannot decipher extract date operator " + op);
      }
      sbyte valType = subExpression.GetValueType();
      if ((valType & (HaleyType.DATE_OR_DATETIME | HaleyType.TIME_OF_DAY)) == 0)
      { // All date values need to set this bit
        throw new IllegalArgumentException("Cannot perform Date unary expression on expression with type " + HaleyType.ToString(valType));
      }
      // DAY through DATE (1 to 4) need a date, and HOUR through TIME_OF_DAY (5 to 8) need a time
      // of day, which fixes at construction which branch evaluation takes.
      if (op < HOUR && (valType & HaleyType.TIME_OF_DAY) != 0)
      { // We cannot extract DAY, MONTH, YEAR, or DATE from a Time of Day expression
        throw new IllegalArgumentException("Cannot extract DAY, MONTH, YEAR, or DATE from expression with type " + HaleyType.ToString(valType));
      }
      if (op > DATE && (valType & HaleyType.DATE) != 0)
      { // We cannot extract HOUR, MINUTE, SECOND, or TIME_OF_DAY from a true Date type value
        throw new IllegalArgumentException("Cannot extract HOUR, MINUTE, SECOND, or TIME_OF_DAY from expression with type " + HaleyType.ToString(valType));
      }
      m_Op = op;
      // It can either be null or the date type
      if (op == DATE)
      {
        // DATE and TIME_OF_DAY return values of their own type; every other operator returns a
        // number.
        m_ValueType = HaleyType.DATE;
      }
      else if (op == TIME_OF_DAY)
      {
          m_ValueType = HaleyType.TIME_OF_DAY;
      }
      else
      {
        m_ValueType = HaleyType.NUMBER;
      }
    }

    /// <summary>See <see cref="NonConditionalSimpleExpression.EvaluateSliceNonConditional" /></summary>
    public sealed override object EvaluateSliceNonConditional(LocalEntityInstance instance, System.Object[] Params)
    {
      object val1 = Params[0];
      int retVal;

      if (val1 is Date)
      {
        // Fields are read in the engine's time zone, so the same instant can give a different day
        // under another zone.
        Calendar c = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
        c.SetTime((Date)val1);
        switch (m_Op)
        {
          case SECOND:
            retVal = c.Get(Calendar.SECOND);
            break;

          case MINUTE:
            retVal = c.Get(Calendar.MINUTE);
            break;

          case HOUR:
            retVal = c.Get(Calendar.HOUR_OF_DAY);
            break;

                  case DAY:
                      retVal = c.Get(Calendar.DAY_OF_MONTH);
            break;

                  case MONTH:
                    // Calendar class returns months 0...11
                      retVal = c.Get(Calendar.MONTH) + 1;
            break;

                  case YEAR:
                      retVal = c.Get(Calendar.YEAR);
                        break;

                  case DATE:
                        // Milliseconds, seconds and minutes are cleared and the hour set to zero,
                        // giving midnight of the same day in the engine's zone.
                        c.Clear(Calendar.MILLISECOND);
                        c.Clear(Calendar.SECOND);
                        c.Clear(Calendar.MINUTE);
                        c.Set(Calendar.HOUR_OF_DAY, 0);
              return c.GetTime();
                  case TIME_OF_DAY:
              int hour = c.Get(Calendar.HOUR_OF_DAY);
              int minute = c.Get(Calendar.MINUTE);
              int second = c.Get(Calendar.SECOND);
              return new DeterminationsEngineTimeOfDay(hour, minute, second);
          default:
            throw new IllegalStateException("ExtractDate expression is in an unknown state");
        }
      }
      else
      {
                // Any value that is not a Date is assumed to be a time of day; the constructor
                // checks only allow those two types.
                DeterminationsEngineTimeOfDay val2 = (DeterminationsEngineTimeOfDay)val1;
                switch (m_Op)
        {
          case SECOND:
                        retVal = val2.GetSecond();
            break;

          case MINUTE:
                        retVal = val2.GetMinute();
            break;

          case HOUR:
            retVal = val2.GetHour();
            break;
                    case TIME_OF_DAY:
                        return val1;
          default:
                        throw new IllegalStateException("ExtractDate expression is in an unknown state");
        }
      }

      // Numeric results are returned as a Double, the engine's number value.
      return new Double(retVal);
    }

    /// <summary>See <see cref="Expression.GetValueType" /></summary>
    public sealed override sbyte GetValueType()
    {
      return m_ValueType;
    }

    public sealed override System.String ToString()
    {
      System.String typeStr;
      switch (m_Op)
      {
        case SECOND:
          typeStr = "Second";
          break;

        case MINUTE:
          typeStr = "Minute";
          break;

        case HOUR:
          typeStr = "Hour";
          break;

                case DAY:
                    typeStr = "Day";
          break;

                case MONTH:
                    typeStr = "Month";
          break;

                case YEAR:
                    typeStr = "Year";
          break;

                case DATE:
                    typeStr = "Date";
                    break;
                case TIME_OF_DAY:
                    typeStr = "Time of Day";
          break;

        default:
          typeStr = "Unknown";
          break;
      }
      return ("ExpressionExtractDate" + typeStr + " { date = " + m_SubExpressions[0] + " }");
    }
  }
}
