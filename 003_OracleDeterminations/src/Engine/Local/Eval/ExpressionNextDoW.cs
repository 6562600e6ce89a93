using System;

using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.Text;

namespace Oracle.Determinations.Engine.Local.Eval {
	/// <summary>
	/// An implementation of <c>ExpressionNextDoW</c> for the next day of week functions.
	/// </summary>
	public sealed class ExpressionNextDoW : NonConditionalSimpleExpression {
		/// <summary>
		/// Enumeration of Date Format locale.
		/// </summary>
		private static readonly DateFormatSymbols
				DATE_FORMAT_SYMBOLS = new DateFormatSymbols(Locale.US);

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="subExpression">
		/// The subexpression for the expression
		/// </param>
		/// <param name="dayExpression">
		/// The day of week expression that specifies which weekday to retrieve.
		/// </param>
		public ExpressionNextDoW(
				Expression subExpression,
				Expression dayExpression) : base(subExpression, dayExpression) {
			sbyte vt = subExpression.GetValueType();
			// The date operand must be a date or datetime, and the weekday operand must be text;
			// the result is always a date.
			if ((vt & HaleyType.DATE_OR_DATETIME) == 0) {
				throw new IllegalArgumentException(
						"Cannot perform next day of week expression on expression with type "
								+ HaleyType.ToString(vt));
			}
			vt = dayExpression.GetValueType();
			if ((vt & HaleyType.TEXT) == 0) {
				throw new IllegalArgumentException(
						"Cannot decipher day of week operator " + dayExpression);
			}
		}

		/// <summary>
		/// Evaluates this expression against a given evaluation context and with
		/// function parameters.
		/// </summary>
		/// <param name="instance">
		/// The instance providing the context for evaluation (such as free
		/// attributes).
		/// </param>
		/// <param name="Params">
		/// The parameters for this function, with each corresponding to the
		/// subexpression parameter (and each of which has no <c>null</c> values).
		/// </param>
		/// <returns>
		/// The date of the next given weekday on or after the given date,
		/// at midnight.
		/// </returns>
		public override Object EvaluateSliceNonConditional(
				LocalEntityInstance instance,
				Object[] Params) {
			Object subresult = Params[0];
			Object day = Params[1];
			// Day of week and midnight are worked out in the engine's time zone, so the same
			// instant can fall on a different weekday under another zone.
			Calendar calendar = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
			calendar.SetTime((Date)subresult);
			int subday = calendar.Get(Calendar.DAY_OF_WEEK);
			int intday = ReverseLookup((String)day);
			// Adding 7 when the target day is earlier in the week makes the result land on or
			// after the given date. For example Friday (6) to Tuesday (3) gives -3 + 7 = 4 days,
			// while the same weekday gives 0, so that date itself.
			int daysToAdd = intday - subday;
			// The time is reset to midnight before the days are added, so the result is a bare
			// date.
			calendar.Set(Calendar.HOUR_OF_DAY,0);
			calendar.Clear(Calendar.MINUTE);
			calendar.Clear(Calendar.SECOND);
			calendar.Clear(Calendar.MILLISECOND);
			if (daysToAdd < 0) {
				daysToAdd += 7;
			}
			calendar.Add(Calendar.DATE, daysToAdd);
			return calendar.GetTime();
		}


		/// <summary>
		/// Does a reverse lookup on the full name of the weekday.
		/// </summary>
		/// <param name="name">
		/// The full name of the weekday (e.g. Tuesday).
		/// </param>
		/// <returns>
		/// The weekday of the week (e.g. Calendar.TUESDAY)
		/// </returns>
		/// <exception cref="IllegalArgumentException">
		/// thrown if the date name cannot be successfully translated
		/// </exception>
		private static int ReverseLookup(String name) {
			// Weekday names are always US English, whatever the engine locale, and are matched
			// ignoring case; indexes run from Calendar.SUNDAY to Calendar.SATURDAY.
			String[] weekdays = DATE_FORMAT_SYMBOLS.GetWeekdays();
			for(int days = Calendar.SUNDAY;
					days <= Calendar.SATURDAY; days++) {
				if(JavaString.EqualsIgnoreCase(name, weekdays[days])) {
					return days;
				}
			}
			throw new IllegalArgumentException(
					"Cannot translate day of week into numeric value: "
							+ name);
		}

		/// <summary>
		/// Gets the value type of the result of this expression.
		/// </summary>
		/// <returns>
		/// The value type of the result of the expression.
		/// </returns>
		public override sbyte GetValueType() {
			return HaleyType.DATE;
		}

		/// <summary>
		/// Produces a printable dump of the object's contents for debugging.
		/// </summary>
		/// <returns>
		/// a printable <c>String</c> representation of this object state.
		/// </returns>
		public override System.String ToString() {
			return "ExpressionNextDoW { date = " + m_SubExpressions[0]
					+ " ; day of week = " + m_SubExpressions[1] + " }";
		}
	}
}
