using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Eval
{
	using Number = Oracle.Determinations.Masquerade.Lang.Number;

	/// <summary>
    /// Instances of this class represents an expression that evaluates an expression with simple operation and returns another value with different type.
	/// </summary>
    public sealed class ExpressionMakeTimeOfDay : NonConditionalSimpleExpression
	{
		/// <summary>
		/// Constructs an instance of an arithmetic expression with sub-expressions that represent a hour, minute and second.
		/// </summary>
		public ExpressionMakeTimeOfDay(Expression hourExpression, Expression minuteExpression, Expression secondExpression)
            : base(hourExpression, minuteExpression, secondExpression)
        {
            // Each argument must have a number or currency type; otherwise construction fails.
            if ((hourExpression.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0)
                throw new IllegalArgumentException("MakeTimeOfDay expression needs a number as its hour parameter, got " + HaleyType.ToString(hourExpression.GetValueType()));

            if ((minuteExpression.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0)
                throw new IllegalArgumentException("MakeTimeOfDay expression needs a number as its minute parameter, got " + HaleyType.ToString(minuteExpression.GetValueType()));

            if ((secondExpression.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0)
                throw new IllegalArgumentException("MakeTimeOfDay expression needs a number as its second parameter, got " + HaleyType.ToString(secondExpression.GetValueType()));
		}

		#region Overrides of Expression object methods

        public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params)
		{
            object hourValue = Params[0];
            object minuteValue = Params[1];
            object secondValue = Params[2];

            // IntValue is applied to every argument, so any fractional part is lost before the
            // range check. For example, a minute value of 30.9 turns into 30.
            int h = ((Number)hourValue).IntValue();
            int m = ((Number)minuteValue).IntValue();
            int s = ((Number)secondValue).IntValue();

            // The accepted range is 0 to 23 for the hour and 0 to 59 for the minute and the
            // second. 24:00:00 and leap seconds are rejected.
            if (h < 0 || h > 23 || m < 0 || m > 59 || s < 0 || s > 59)
                throw new IllegalArgumentException("Invalid time of day specified in MakeTimeOfDay");

            return new DeterminationsEngineTimeOfDay(h, m, s);
        }


		public override sbyte GetValueType()
		{
			return HaleyType.TIME_OF_DAY;
		}

		public override string ToString()
		{
            return "ExpressionMakeTimeOfDay { HourExpression = " + m_SubExpressions[0] + 
                " ; MinuteExpression = " + m_SubExpressions[1] + " ; SecondExpression = " + m_SubExpressions[2] + " }";
		}

		#endregion
	}
}
