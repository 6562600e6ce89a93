/*
 * A constant date-time expression that holds either a Date or a TemporalValue. It returns that
 * same object for every slice, whatever the instance, bounds or parameters. EARLIEST and LATEST
 * reuse the bounds defined by ExpressionDateConstant.
 */
using OJI = Oracle.Determinations.Masquerade.IO;
using OJL = Oracle.Determinations.Masquerade.Lang;
using OJU = Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using System;

using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local;

namespace Oracle.Determinations.Engine.Local.Eval
{
	public sealed class ExpressionDateTimeConstant : SimpleExpression
	{

		public static readonly Date EARLIEST_VALUE = ExpressionDateConstant.EARLIEST_VALUE,
								LATEST_VALUE = ExpressionDateConstant.LATEST_VALUE;

		public static readonly ExpressionDateTimeConstant EARLIEST = new ExpressionDateTimeConstant(EARLIEST_VALUE),
													  LATEST = new ExpressionDateTimeConstant(LATEST_VALUE);

		private readonly Object m_Value;

		public ExpressionDateTimeConstant(int year, int month, int day, int hour, int minute, int second)
		{

			// The calendar is created in the engine's configured time zone, so the six fields are
			// read as local time there.
			Calendar calendar = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
			calendar.Set(year, month, day, hour, minute, second);
			// The millisecond field is cleared so the stored instant is exact to the second.
			calendar.Clear(Calendar.MILLISECOND);
			m_Value = calendar.GetTime();
		}

		public ExpressionDateTimeConstant(Date value)
		{
			// A null value is rejected here, so EvaluateSlice never returns null.
			if (value == null)
			{
				throw new NullPointerException("Constant date-time expression should not be null");
			}
			m_Value = value;
		}

		public ExpressionDateTimeConstant(TemporalValue value)
		{
			if (value == null)
			{
				throw new NullPointerException("Constant date-time expression should not be null");
			}
			m_Value = value;
		}
		/// <summary>
		/// The slice bounds, parameters and relevance array are ignored, and no relevance is
		/// recorded, because a constant depends on nothing.
		/// </summary>
		public override Object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, Object[] Params, Relevance[] relevance)
		{
			return m_Value;
		}

		public override sbyte GetValueType()
		{
			return HaleyType.DATETIME;
		}

		public override String ToString()
		{
			return "ExpressionDateConstant { value = " + m_Value + " }";
		}
	}
}
