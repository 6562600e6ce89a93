/*
 * Builds a temporal value from related instances that each carry a validity window, a qualifier
 * and a value. The factory methods fill the open side of the window with LATEST or EARLIEST, and
 * they use a true qualifier and an uncertain default. EvaluateSlice lays the parameters out as the
 * default followed by one group of start, end, qualifier and value per instance. DoEvaluateSlice
 * turns these into change points: it collects the distinct window boundaries in order, picks for
 * each boundary the instance whose window starts latest, and falls back to the default where no
 * window applies.
 */
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
using Date = Oracle.Determinations.Masquerade.Util.Date;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Local.Eval
{
	/// <summary>
	/// ExpressionTemporalSelect is an expression that evaluates to temporal data, where the value
	/// is dependant on the relationship instance with the greatest change points,
	/// possibly restricted by date ranges
	/// For example:
	/// [Related Entity] between.date [Start Date Attribute] and [End Date Attribute]     [Expression]
	/// </summary>
	[System.Serializable]
	public sealed partial class ExpressionTemporalSelect : RelationshipExpression
	{
		/// <summary>
		/// The window runs from the start expression to LATEST, so each instance stays in force
		/// until a later-starting one takes over.
		/// </summary>
		public static  ExpressionTemporalSelect NewTemporalFromStartDate(RelationshipRef relationship,
		                                                                 Expression startExpr, Expression valueExpr)
		{
			return new ExpressionTemporalSelect(ExpressionUncertain.INSTANCE, relationship,
			                                    startExpr, ExpressionDateConstant.LATEST, PremiseConstant.TRUE_VALUE, valueExpr);
		}
		
		public static  ExpressionTemporalSelect NewTemporalFromStartDate(RelationshipRef relationship,
		                                                                 Expression startExpr, Expression valueExpr,
		                                                                 string scopeId)
		{
			return new ExpressionTemporalSelect(ExpressionUncertain.INSTANCE, relationship,
			                                    startExpr, ExpressionDateConstant.LATEST, PremiseConstant.TRUE_VALUE, valueExpr, scopeId);
		}
		
		/// <summary>
		/// The window opens at EARLIEST and closes at the end expression.
		/// </summary>
		public static  ExpressionTemporalSelect NewTemporalFromEndDate(RelationshipRef relationship,
		                                                               Expression endExpr, Expression valueExpr)
		{
			return new ExpressionTemporalSelect(ExpressionUncertain.INSTANCE, relationship,
			                                    ExpressionDateConstant.EARLIEST, endExpr, PremiseConstant.TRUE_VALUE, valueExpr);
		}
		
		public static  ExpressionTemporalSelect NewTemporalFromEndDate(RelationshipRef relationship,
		                                                               Expression endExpr, Expression valueExpr,
		                                                               string scopeId)
		{
			return new ExpressionTemporalSelect(ExpressionUncertain.INSTANCE, relationship,
			                                    ExpressionDateConstant.EARLIEST, endExpr, PremiseConstant.TRUE_VALUE, valueExpr, scopeId);
		}
		
		public static  ExpressionTemporalSelect NewTemporalFromRange(RelationshipRef relationship,
		                                                             Expression startExpr, Expression endExpr, Expression valueExpr)
		{
			return new ExpressionTemporalSelect(ExpressionUncertain.INSTANCE, relationship,
			                                    startExpr, endExpr, PremiseConstant.TRUE_VALUE, valueExpr);
		}
		
		public static  ExpressionTemporalSelect NewTemporalFromRange(RelationshipRef relationship,
		                                                             Expression startExpr, Expression endExpr, Expression valueExpr,
		                                                             string scopeId)
		{
			return new ExpressionTemporalSelect(ExpressionUncertain.INSTANCE, relationship,
			                                    startExpr, endExpr, PremiseConstant.TRUE_VALUE, valueExpr, scopeId);
		}
		
		public override sbyte GetValueType()
		{
			// Index 3 is the value expression, matching the sub-expression order shown in
			// ToString.
			return (m_RelationshipSubExpressions[3].GetValueType());
		}
		
		
		public override System.Object EvaluateSlice(LocalEntityInstance instance,
		                                            ChangePointDate relevanceStartDate, ChangePointDate relevanceEndDate,
		                                            System.Object[] Params, Relevance[] relevance)
		{
			System.Object[] selectorValues = CombineSelectors(Params, 2, false);
			Relevance[] selectorValuesRelevance = CombineRelevance(relevance, 2);
			
			System.Object res = DoEvaluateSlice(instance, relevanceStartDate, relevanceEndDate, selectorValues, selectorValuesRelevance);
			
			if (relevance != null)
				ExtractSelectorRelevance(Params, 2, false, selectorValuesRelevance, relevance);
			
			return res;
		}
		
		
		private static System.Object DoEvaluateSlice(LocalEntityInstance instance,
		                                             ChangePointDate relevanceStartDate, ChangePointDate relevanceEndDate,
		                                             System.Object[] Params, Relevance[] relevance)
		{
			// Params[0] is the default, and each instance takes four slots from index 1: start,
			// end, qualifier and value. With two instances, size is 9 and the loops visit i = 1
			// and i = 5.
			int size = Params.Length;
			ArrayList changeDates = new ArrayList();
			ArrayList vals = new ArrayList();
			
			System.Object defaultVal = Params[0];
			Relevance.SetRelevance(relevance, 0, relevanceStartDate, relevanceEndDate);
			bool unknownDates = false;
			bool anyUncertain = false;
			// First pass: an uncertain date in any instance makes the whole result
			// uncertain. When relevance is wanted it keeps scanning, so every uncertain input is
			// marked relevant over the slice.
			for (int i = 1; i < size; i += 4)
			{
				System.Object start = Params[i];
				System.Object end = Params[i + 1];
				System.Object qualifier = Params[i + 2];
				
				if (start == Uncertain.INSTANCE || end == Uncertain.INSTANCE)
				{
					anyUncertain = true;
					if (relevance == null)
						break;
					
					if (start == Uncertain.INSTANCE)
						relevance[i].SetRelevance(relevanceStartDate, relevanceEndDate);
					if (end == Uncertain.INSTANCE)
						relevance[i + 1].SetRelevance(relevanceStartDate, relevanceEndDate);
					if (qualifier == Uncertain.INSTANCE)
						relevance[i + 2].SetRelevance(relevanceStartDate, relevanceEndDate);
				}
			}
			// An uncertain window date outranks everything else, including missing dates.
			if (anyUncertain) return Uncertain.INSTANCE;
			
			for (int i = 1; i < size; i += 4)
			{
				System.Object start = Params[i];
				System.Object end = Params[i + 1];
				System.Object qualifier = Params[i + 2];
				System.Object v = Params[i + 3];
				if (relevance != null)
				{
					relevance[i].SetRelevance(relevanceStartDate, relevanceEndDate);
					relevance[i + 1].SetRelevance(relevanceStartDate, relevanceEndDate);
					relevance[i + 2].SetRelevance(relevanceStartDate, relevanceEndDate);
					// For time-invariant expressions v may be a constant -> no relevance to set 
					if (v == Boolean.TRUE || v == null)
						relevance[i + 3].SetRelevance(relevanceStartDate, relevanceEndDate);
				}
				
				// A missing start or end makes the whole result unknown (null). When relevance is
				// wanted, the loop keeps going so the remaining inputs are still marked relevant.
				if (start == null || end == null)
				{
					unknownDates = true;
					if (relevance == null)
						break;
					else
						continue;
				}
				
				// Both boundaries of each window become change dates; MergeChangeDate keeps the
				// list sorted and free of duplicates.
				ChangePointDate change = ChangePointDate.FromEngineDate((Date)start);
				MergeChangeDate(changeDates, change);
				change = ChangePointDate.FromEngineDate((Date)end);
				MergeChangeDate(changeDates, change);
			}
			
			if (unknownDates) return null;
			
			// Evaluate value for n-1 intervals defined by the changeDates }
			for (int i = 0; i < changeDates.Size(); i++)
			{
				// Each change date is tested against every window, and windows are half-open, so a
				// date equal to validTo lies outside. Example: take d1 < d2 < d3, with window [d1,
				// d3) holding A and window [d2, LATEST) holding B. The change dates d1, d2, d3 and
				// LATEST then get A, B, B and finally the default, because no window contains
				// LATEST.
				var startDate = (ChangePointDate)changeDates.Get(i);
				
				bool haveVal = false;
				ChangePointDate nearestStart = null;
				ChangePointDate nearestEnd = null;
				System.Object nearestVal = null;
				
				for (int j = 1; j < size; j += 4)
				{
					System.Object start = Params[j];
					System.Object end = Params[j + 1];
					System.Object qualifier = Params[j + 2];
					System.Object v = Params[j + 3];
					var validFrom = ChangePointDate.FromEngineDate((Date)start);
					var validTo = ChangePointDate.FromEngineDate((Date)end);
					
					// If start date <= change Date < end date, it is a candidate value
					if (!startDate.Before(validFrom)
					    && startDate.Before(validTo) && qualifier != (System.Object)Boolean.FALSE)
					{
						// Instead of the instance value, an uncertain qualifier makes this
						// candidate's value uncertain and a null qualifier makes it unknown.
						if (qualifier == Uncertain.INSTANCE)
							v = Uncertain.INSTANCE;
						else if (qualifier == null)
							v = null;
						
						if (!haveVal)
						{
							nearestStart = validFrom;
							nearestEnd = validTo;
							nearestVal = v;
							haveVal = true;
						}
						else
						{
							// If it is closer to enclosing changeDate use the new one }
							// We need special handling of start.equals(Earliest) because in such case we need to
							// take range into account. E.g. PastDate(30, "dd") contained in [2008-01-01, latest) and
							// [2008-01-01, earliest) (now)
							if (nearestStart.Equals(validFrom))
							{
								// Two candidates with the same start conflict, and the value
								// becomes uncertain, unless both start at EARLIEST with different
								// ends. The continue skips the replacement test, but a later
								// candidate with a later start can still replace the uncertain
								// value.
								if (!ReferenceEquals(nearestStart, ChangePointDate.EARLIEST)
								    || ReferenceEquals(nearestStart, ChangePointDate.EARLIEST) &&
								    nearestEnd.Equals(validTo))
								{
									nearestVal = Uncertain.INSTANCE;
									continue;
								}
							}
							// The candidate with the later start wins; among windows opened at
							// EARLIEST, the one that ends sooner wins.
							if (nearestStart.Before(validFrom) ||
							    (ReferenceEquals(nearestStart, ChangePointDate.EARLIEST) && validTo.Before(nearestEnd)))
							{
								nearestStart = validFrom;
								nearestEnd = validTo;
								nearestVal = v;
							}
						}
					}
				}
				
				// If we did not find a candidate value, use default }
				if (haveVal)
					vals.Add(nearestVal);
				else
					vals.Add(defaultVal);
			}
			
			// An EARLIEST change date supplies the value that holds before the first change point.
			// The LATEST entry is dropped because it begins no interval. With no change dates at
			// all, meaning no instances, the default is returned unchanged.
			if (!changeDates.IsEmpty())
			{
				// Build the concluded value
				var myChanges = new ArrayList();
				System.Object mydefaultVal = defaultVal;
				for (int i = 0; i < changeDates.Size(); i++)
				{
					var change = (ChangePointDate)changeDates.Get(i);
					if (ReferenceEquals(change, ChangePointDate.EARLIEST))
					{
						mydefaultVal = vals.Get(i);
					}
					else if (!(ReferenceEquals(change, ChangePointDate.LATEST)))
					{
						myChanges.Add(new ChangePoint(change, vals.Get(i)));
					}
				}
				return TemporalValue.CreateAndMerge(mydefaultVal, myChanges);
			}
			else
			{
				return defaultVal;
			}
		}
		
		/// <summary>
		/// Inserts dt before the first later date, or returns at once if an equal date is already
		/// present. Example: inserting d2 into [d1, d3] stops at index 1 and gives [d1, d2, d3],
		/// while inserting d1 again changes nothing.
		/// </summary>
		private static void MergeChangeDate(ArrayList changes, ChangePointDate dt)
		{
			int i = 0;
			for (; i < changes.Size(); i++)
			{
				var myDt = (ChangePointDate)changes.Get(i);
				if (dt.Before(myDt))
				{
					break;
				}
				if (dt.Equals(myDt))
				{
					return ;
				}
			}
			changes.Add(i, dt);
		}
		
		public  override System.String ToString()
		{
			return ("ExpressionTemporalSelect { relationship = " + m_RelationshipRef + " ; startExpr = " + m_RelationshipSubExpressions[0] + " ; endExpr = " + m_RelationshipSubExpressions[1] + " ; qualifierExpr = " + m_RelationshipSubExpressions[2] + " ; valueExpr = " + m_RelationshipSubExpressions[3] + " ; defaultExpr = " + m_NonRelationshipExpressions[0] + " ; scopeId = " + m_ScopeId + " }");
		}
	}
}
