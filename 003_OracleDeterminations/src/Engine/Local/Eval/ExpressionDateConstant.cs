/*
 * Wraps a fixed date or temporal value as an expression leaf that returns the same stored object
 * on every evaluation and always reports the date type. The public date constructors go through
 * the private constructor with range checking on, while the static EARLIEST and LATEST instances
 * pass false so that they can hold the boundary dates themselves.
 */
namespace Oracle.Determinations.Engine.Local.Eval
{
	using Oracle.Determinations.Engine.Local.Temporal;
	using Oracle.Determinations.Engine.Util;
	using Oracle.Determinations.Masquerade.Lang;
	using Oracle.Determinations.Masquerade.Util;

	/// <summary>
	/// An expression that is bound to a constant value.
	/// </summary>
	public sealed class ExpressionDateConstant : SimpleExpression
	{
		public static readonly Date EARLIEST_VALUE = ChangePointDate.EARLIEST.ToEngineDate();
		public static readonly Date LATEST_VALUE = ChangePointDate.LATEST.ToEngineDate();
		/// <summary>
		/// These must stay below EARLIEST_VALUE and LATEST_VALUE, because static fields initialize
		/// in order and an earlier position would pass null and throw. They skip the range check,
		/// which rejects values equal to either bound.
		/// </summary>
		public static readonly ExpressionDateConstant EARLIEST = new ExpressionDateConstant(EARLIEST_VALUE, false);
		public static readonly ExpressionDateConstant LATEST = new ExpressionDateConstant(LATEST_VALUE, false);
		public const int DAYS_IN_WEEK = 7;
		private readonly object m_Value;

		public ExpressionDateConstant(int year, int month, int day):this(HaleyDateFormat.GetDate(year, month, day), rangeCheck: true)
		{
		}

		public ExpressionDateConstant(Date value):this(value, rangeCheck: true)
		{
		}

		private ExpressionDateConstant(Date value, bool rangeCheck)
		{
			if (value == null)
			{
				throw new NullPointerException("Constant date expression should not be null");
			}
			if (rangeCheck)
			{
				// Both ends are strict: a value equal to either bound is rejected, so only dates
				// strictly between EARLIEST_VALUE and LATEST_VALUE are accepted.
				if (value.Equals(EARLIEST_VALUE) || value.Before(EARLIEST_VALUE) || value.Equals(LATEST_VALUE) || value.After(LATEST_VALUE))
				{
					throw new IllegalArgumentException("Date constant is outside the allowable range of 0001-01-02 to 9999-09-08");
				}
			}
			m_Value = value;
		}

		/// <summary>
		/// A temporal value gets no range check and is stored as given, yet the expression still
		/// reports the date type.
		/// </summary>
		public ExpressionDateConstant(TemporalValue value)
		{
			if (value == null)
			{
				throw new NullPointerException("Constant date expression should not be null");
			}
			m_Value = value;
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.Eval.SimpleExpression" />
		public override object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, object[] Params, Relevance[] relevance)
		{
			// The instance, dates, parameters and relevance are ignored; the result is the stored
			// Date or TemporalValue itself.
			return m_Value;
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.Eval.SimpleExpression" />
		public override sbyte GetValueType()
		{
			return HaleyType.DATE;
		}

		public override string ToString()
		{
			return "ExpressionDateConstant { value = " + m_Value + " }";
		}
	}
}
