/*
 * Decides per time slice whether a boolean temporal value passes a consecutive-days test, using
 * TemporalWindow.ConsecutiveDays with a minimum and a window length. The sub-expressions are
 * stored as value, days, minDays, so Params[0], [1] and [2] follow that order rather than the
 * constructor's argument order. Trivial cases are settled from the two numbers first. The value
 * expression is read only once both numbers are known and min does not exceed days.
 */
using System;

using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Boolean   = Oracle.Determinations.Masquerade.Lang.Boolean;
using Character = Oracle.Determinations.Masquerade.Lang.Character;
using Short     = Oracle.Determinations.Masquerade.Lang.Short;
using Integer   = Oracle.Determinations.Masquerade.Lang.Integer;
using Long      = Oracle.Determinations.Masquerade.Lang.Long;
using Float     = Oracle.Determinations.Masquerade.Lang.Float;
using Double    = Oracle.Determinations.Masquerade.Lang.Double;

namespace Oracle.Determinations.Engine.Local.Eval
{
	public sealed class ExpressionTemporalConsecutiveDays : SimpleExpression 
	{
		public ExpressionTemporalConsecutiveDays(
			Expression minDays, 
			Expression days, 
			Expression tv) : base(tv,days,minDays)
		{
			// Only the value expression must be boolean; days and minDays must be numeric.
			if (tv.GetValueType() != HaleyType.BOOLEAN)
				throw new IllegalArgumentException("Cannot perform temporal consecutive days with a temporal value expression with type "+HaleyType.ToString(tv.GetValueType())+": "+tv.ToString());
			if ((days.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0)
				throw new IllegalArgumentException("Cannot perform temporal consecutive days with a days expression with type "+HaleyType.ToString(days.GetValueType())+": "+days.ToString());
			if ((minDays.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0)
				throw new IllegalArgumentException("Cannot perform temporal consecutive days with a minDays expression with type "+HaleyType.ToString(minDays.GetValueType())+": "+minDays.ToString());
		}

		public override Object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, Object[] Params, Relevance[] relevance) 
		{
			bool bHasMin = false;
			int min = 0;
			int days = 0;
            
			// A minimum of 0 is met trivially. TRUE is returned with only minDays marked relevant,
			// before days or the value are looked at.
			if (Params[2] != null && (Params[2] != Uncertain.INSTANCE)) 
			{
				min = ((Double)Params[2]).IntValue();
				bHasMin = true;
				if (min == 0)
				{
					if (relevance != null)
						relevance[2].SetRelevance(startDate,endDate);
					return Boolean.TRUE;
				}
			}
			
			if (Params[1] != null && (Params[1] != Uncertain.INSTANCE)) 
			{
				days = ((Double)Params[1]).IntValue();
				if (days == 0) 
				{
					if (relevance != null) 
					{
						relevance[1].SetRelevance(startDate,endDate);
						relevance[2].SetRelevance(startDate,endDate);
					}
					// With a zero window, a known non-zero minimum cannot be met, giving FALSE. An
					// unknown or uncertain minimum is passed through unchanged as null or
					// Uncertain.
					return (bHasMin?Boolean.FALSE:Params[2]);
				}
			}

			// Uncertain in either number wins over unknown in the other. The value expression,
			// when not null, is then marked relevant from EARLIEST to LATEST.
			if (Params[1] == Uncertain.INSTANCE || Params[2] == Uncertain.INSTANCE)
			{
				if (relevance != null)
				{
					if (Params[0] != null)
						relevance[0].SetRelevance(ChangePointDate.EARLIEST,ChangePointDate.LATEST);
					if (Params[1] != null) 
						relevance[1].SetRelevance(startDate,endDate);
					if (Params[2] != null) 
						relevance[2].SetRelevance(startDate,endDate);
                    
				}
				return Uncertain.INSTANCE;
			}
				
			if ((Params[1] == null) || (Params[2] == null))
			{
				if (relevance != null)
				{
					relevance[0].SetRelevance(ChangePointDate.EARLIEST,ChangePointDate.LATEST);
					relevance[1].SetRelevance(startDate,endDate);
					relevance[2].SetRelevance(startDate,endDate);
				}
				return null;
			}

			if (relevance != null) 
			{
				relevance[1].SetRelevance(startDate,endDate);
				relevance[2].SetRelevance(startDate,endDate);
			}

			// For example, a minimum of 5 with a window of 3 days is FALSE without consulting the
			// value.
			if (min > days)
				return Boolean.FALSE;

			// The value matters over the days before the slice. With a slice from day 10 to day 12
			// and days = 7, it is relevant from day 3 to day 11.
			if (relevance != null)
				relevance[0].SetRelevance(startDate.Add(Oracle.Determinations.Masquerade.Util.Calendar.DATE,-days),endDate.Add(Oracle.Determinations.Masquerade.Util.Calendar.DATE,-1));
			
			Object OValue = Params[0];
			if (OValue is TemporalValue) 
				return TemporalWindow.ConsecutiveDays((TemporalValue)OValue,min,days);

			// A value that is not a TemporalValue, such as a plain Boolean, null or Uncertain, is
			// returned as is.
			return OValue;
		}

		public override sbyte GetValueType()
		{
			return HaleyType.BOOLEAN;
		}

		public override bool[] GetTemporalSliceMask() 
		{
			// Positions 1 and 2 (days and minDays) are marked, and position 0 (the value) is left
			// unmarked. EvaluateSlice accepts position 0 either as a TemporalValue or as a plain
			// value.
			bool [] mask = new bool [3];
			
			mask[1] = true;
			mask[2] = true;

			return mask;
		}

		public override String ToString() 
		{
			return "ExpressionTemporalConsecutiveDays { value = " + m_SubExpressions[0] + " ; days = "+m_SubExpressions[1]+ " ; minDays = "+m_SubExpressions[2] + " }";
		}
	}
}
