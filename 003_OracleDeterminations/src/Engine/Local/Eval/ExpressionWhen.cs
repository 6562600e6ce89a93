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
	/// <summary>
	/// An expression that evaluates to the value of another expression at the 
	/// first moment of time from another expression evaluates to TRUE
	/// </summary>
	public sealed class ExpressionWhen : SimpleExpression
	{
		/// <summary>
		/// When true, the search walks back in time from the from-date instead of forward.
		/// </summary>
		private readonly bool m_Backwards;

		public ExpressionWhen(Expression fromDate,
							  Expression condition,
							  bool backwards) : base(fromDate, condition)
		{
			// The from-date must have a temporal base type; a condition that is not BOOLEAN is
			// rejected below.
			if ((fromDate.GetValueType() & HaleyType.DATE_OR_DATETIME) == 0)
			{
				throw new IllegalArgumentException("Cannot perform ExpressionWhen for startExpr with type " + HaleyType.ToString(fromDate.GetValueType()) + ": " + fromDate);
			}

			if (condition.GetValueType() != HaleyType.BOOLEAN)
			{
				throw new IllegalArgumentException("Cannot perform ExpressionWhen for condition with type " + HaleyType.ToString(condition.GetValueType()) + ": " + condition);
			}

			m_Backwards = backwards;
		}

		public override Object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, Object[] Params, Relevance[] relevance)
		{
			Object fromDateValue = Params[0];
			Object conditionValue = Params[1];

			/*
			 * Set relevance for the fromDate
			 */
			Relevance.SetRelevance(relevance, 0, startDate, endDate);
			// An uncertain from-date gives Uncertain. The condition is only made relevant over all
			// time if it is uncertain as well.
			if (fromDateValue == Uncertain.INSTANCE)
			{
				if (conditionValue == Uncertain.INSTANCE)
				{
					Relevance.SetRelevance(relevance, 1, ChangePointDate.EARLIEST, ChangePointDate.LATEST);
				}
				return Uncertain.INSTANCE;
			}

			// A null from-date makes the result null whatever the condition is, so the condition
			// is marked relevant over all time.
			if (fromDateValue == null)
			{
				Relevance.SetRelevance(relevance, 1, ChangePointDate.EARLIEST, ChangePointDate.LATEST);
				return null;
			}

			ChangePointDate fromDate = ChangePointDate.FromEngineDate((Date)fromDateValue);

			/*
			 * Condition is not a temporal value, which means it is constant.
			 * Thus, either the condition passes for the entire slice (returning
			 * the from date), or fails (indicating infinite forward relevance
			 * of the from expression).  The condition can be Uncertain in this
			 * case.
			 */
			if (!(conditionValue is TemporalValue))
			{
				if (conditionValue == Oracle.Determinations.Masquerade.Lang.Boolean.TRUE)
				{
					// A constant TRUE only matters on the from-date itself, which gives a one-day
					// relevance window.
					Relevance.SetRelevance(relevance, 1, fromDate, fromDate.Add(Calendar.DATE, 1));
					return fromDateValue;
				}

				// A constant FALSE, null or uncertain condition makes every date in the search
				// direction relevant.
				if (m_Backwards)
				{
					Relevance.SetRelevance(relevance, 1, ChangePointDate.EARLIEST, fromDate);
				}
				else
				{
					Relevance.SetRelevance(relevance, 1, fromDate, ChangePointDate.LATEST);
				}

				if (conditionValue == null)
				{
					return null;
				}
				return Uncertain.INSTANCE;
			}

			/*
			 * Evaluate the temporal condition expression in chronological order until we see
			 * something TRUE.  When it is TRUE, return the from-date.
			 * 
			 * If the condition is Uncertain, set sawUncertain = true. If we then see
			 * a TRUE, return the from date gracefully, but if not make note to
			 * return Uncertain later.  The same game applies for NULLs and sawNull.
			 * 
			 * The only exception is that if we see an Uncertain, which requires
			 * infinite backward relevance, and then we see a NULL, we have to
			 * set the sawUncertainBeforeNull to true and keep track of whether
			 * or not we see a true. This is because NULL is FALSE, so whether
			 * or not the uncertainty matters comes down to whether or not we see a
			 * TRUE, which makes the result NULL regardless.
			 */
			TemporalValue conditionValues = (TemporalValue)conditionValue;
			ChangePointDate when = fromDate;
			bool sawUncertain = false;
			bool sawNull = false;
			bool sawUncertainBeforeNull = false;
			// The search stops on the first TRUE. If when becomes null, the condition values ran
			// out of change points without a TRUE.
			while (when != null)
			{
				Object curConditionValue = conditionValues.ValueAtDate(when);
				if (curConditionValue == Oracle.Determinations.Masquerade.Lang.Boolean.TRUE)
				{
					break;
				}

				if (curConditionValue == null)
				{
					// Without a relevance array, the first null or uncertain value decides the
					// result, so the loop exits early.
					if (relevance == null)
					{
						return null;
					}
					sawNull = true;
				}
				else if (curConditionValue == Uncertain.INSTANCE)
				{
					if (relevance == null)
					{
						return Uncertain.INSTANCE;
					}
					sawUncertain = true;
					if (!sawNull)
					{
						sawUncertainBeforeNull = true;
					}
				}

				if (m_Backwards)
				{
					when = conditionValues.PreviousDate(when);
				}
				else
				{
					when = conditionValues.NextDate(when);
				}
			}
			if (m_Backwards)
			{
				// The relevance runs from the point where the search stopped up to the day after
				// the from-date; it reaches EARLIEST if no TRUE was found.
				Relevance.SetRelevance(relevance, 1, (when == null) ? ChangePointDate.EARLIEST : when, fromDate.Add(Calendar.DATE, 1));
			}
			else
			{
				Relevance.SetRelevance(relevance, 1, fromDate, (when == null) ? ChangePointDate.LATEST : when.Add(Calendar.DATE, 1));
			}

			// A null seen before any uncertainty makes the result null. If an uncertain value came
			// first, the result is Uncertain.
			if (sawNull && (!sawUncertainBeforeNull))
			{
				return null;
			}

			// Reaching the end of the values without a TRUE counts as Uncertain, not null.
			if ((when == null) || sawUncertain)
			{
				return Uncertain.INSTANCE;
			}

			// The result is the first date the condition holds, not the from-date.
			return when.ToEngineDate();
		}

		public override sbyte GetValueType()
		{
			return HaleyType.DATE;
		}

		public override bool[] GetTemporalSliceMask()
		{
			bool[] sliceMask = new bool[2];
			sliceMask[0] = true;
			return sliceMask;
		}

		public override String ToString()
		{
			return "ExpressionWhen { fromDate = " + m_SubExpressions[0] + " ; condition = " + m_SubExpressions[1] + " ; backwards = " + m_Backwards + " }";
		}

	}
}
