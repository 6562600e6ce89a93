using System;
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local.Temporal
{

	/// <summary> Utilities used to help evaluate temporal expressions.
	/// 
	/// </summary>
	/// <seealso cref="TemporalValue">
	/// </seealso>
	internal static class TemporalEvaluation
	{


        /// <summary>
        /// Determine if two values should be considered to be different.
        /// </summary>
        /// <param name="a">The first value</param>
        /// <param name="b">The second value</param>
        /// <returns>True if the values are different, false otherwise.</returns>
        static private bool ValuesDifferent(Object a, Object b)
        {
            // Reference equality also covers both being null, which counts as the same value.
            if (a == b)
            {
                return false;
            }
            else if (a == null || b == null)
            {
                return true;
            }
            else
            {
                return !a.Equals(b);
            }
        }

        /// <summary>
        /// Evaluate a function according to the provided slice-by-slice evaluation scheme.
        /// </summary>
        /// <param name="instance">The instance associated with this evaluation (if any)</param>
        /// <param name="Params">The operands of the function</param>
        /// <param name="sliceMask">The slice mask to use (if any)</param>
        /// <param name="evaluator">A callback in which the evaluation of the function is performed</param>
        /// <returns>The result of evaluating the function</returns>
		public static Object EvaluateWithSlices(LocalEntityInstance instance, Object[] Params, bool[] sliceMask, SliceEvaluator evaluator)
		{
            int nparams = Params.Length;
			
            int[] iter = new int[nparams];
            bool[] isTemporal = new bool[nparams];
            bool haveTemporal = false;
            ArrayList results = null;
            Object firstResult = null;
            // Initialize
            for (int i = 0; i < nparams; ++i)
            {
				iter[i] = 0;
                // An operand is sliced only if it is temporal and the mask is absent or selects
                // it; masked-out temporal values are passed whole to the evaluator.
                isTemporal[i] = ((sliceMask == null || sliceMask[i]) && (Params[i] is TemporalValue));
                haveTemporal |= isTemporal[i];
			}

			// If the function does not involve temporal values, just
			// evaluate it and return the result as is.
            if (!haveTemporal)
            {
                // With no sliced operand there is a single slice covering every date.
                return evaluator.EvaluateSlice(instance, ChangePointDate.EARLIEST, ChangePointDate.LATEST, Params, null);
            }
			
			// Repeatedly iterate all the temporal values in the expression;
			// evaluate the expression for each date range in which there is
			// a change in the value of the temporal operand.
            bool gotype = false;
			ChangePointDate prevDate = null;
			Object prevValue = null;
            Object[] evalParams = new object[nparams];
            
            
            // Each pass evaluates one slice, running from prevDate (or the earliest date) up to
            // prevnext, the soonest next change point among the sliced operands.
            do
            {
                
                // Handle temporal values by slices.
                //
                gotype = false;
                ChangePointDate prevnext = null;
                for (int i = 0; i < nparams; ++i)
                {
                    Object val;
                    if (isTemporal[i])
                    {
                        TemporalValue temporal = (TemporalValue)Params[i];
                        val = temporal.GetValue(iter[i]);
                    }
                    else
                        val = Params[i];
                    evalParams[i] = val;
                }
                // Example: operands changing on day 5 and on day 3 give prevnext = day 3, so this
                // slice ends at day 3.
                for (int i = 0; i < nparams; ++i)
                {
                    if (isTemporal[i])
                    {
                        int helper = iter[i];
                        if (helper + 1 < ((TemporalValue)Params[i]).Size())
                        {
                            ChangePointDate date = ((TemporalValue)Params[i]).GetDate(helper + 1);
                            if (!gotype)
                            {
                                gotype = true;
                                prevnext = date;
                            }
                            else if (date.Before(prevnext))
                                prevnext = date;
                        }
                    }
                }

                
                // Rely on the caller to update the 'this' data to reflect the current
                // date range; that is how associations between dates to the parent
                // entity instance are formed.
                Object val2 = evaluator.EvaluateSlice(instance, prevDate == null ? ChangePointDate.EARLIEST : prevDate, prevnext == null ? ChangePointDate.LATEST : prevnext,
                    evalParams, null);
                // A temporal result from the evaluator has its own change points, which are copied
                // only as far as they fall inside the current slice.
                if (val2 is TemporalValue)
                {
                    TemporalValue temporal = (TemporalValue)val2;
                    if (prevDate == null)
                    {
                        //
                        // This is the first range; see if there is more than one change
                        // point in the result.
                        //
                        firstResult = temporal.GetValue(0);
                        for (int i = 1; i < temporal.Size(); ++i)
                        {
                            ChangePointDate date = temporal.GetDate(i);
                            // Change points at or after the slice end are left for later passes,
                            // which read them again at their own start dates.
                            if (gotype && !date.Before(prevnext))
                                break;
                            if (results == null)
                                results = new ArrayList();
                            results.Add(new ChangePoint(date, temporal.GetValue(i)));
                        }
                    }
                    else
                    {
                        //
                        // Add changes points within the date range (including the change
                        // point at 'prev').
                        //
                        if (results == null)
                            results = new ArrayList();
                        // The value at the start of the slice is always added, even when it equals
                        // the previous one, so results can hold repeated values.
                        results.Add(new ChangePoint(prevDate, temporal.ValueAtDate(prevDate)));
                        if (gotype)
                        {
                            ChangePointDate next = temporal.NextDate(prevDate);
                            while (next != null && next.Before(prevnext))
                            {
                                results.Add(new ChangePoint(next, temporal.ValueAtDate(next)));
                                next = temporal.NextDate(next);
                            }
                        }
                        else
                        {
                            ChangePointDate next = temporal.NextDate(prevDate);
                            while (next != null)
                            {
                                results.Add(new ChangePoint(next, temporal.ValueAtDate(next)));
                                next = temporal.NextDate(next);
                            }
                        }
                    }
                }
                else
                {
                    //
                    // If the before and after values are the same, we can skip this
                    // change point.  Otherwise, add this change point to the list
                    // of values (if it's not the first value - in that case, save
                    // the value to be returned instead of adding it to the change
                    // data).
                    //
                    if (prevDate == null)
                    {
                        firstResult = val2;
                    }
                    else if (ValuesDifferent(prevValue, val2))
                    {
                        if (results == null)
                            results = new ArrayList();
                        results.Add(new ChangePoint(prevDate, val2));
                    }
                }
                
                // Save the value before the next change for the next iteration.
                if (results != null)
                {
                    // Kept so the next slice can be compared against the value in force just
                    // before it.
                    prevValue = ((ChangePoint)results.Get(results.Size() - 1)).GetValue();
                }
                else
                {
                    prevValue = firstResult;
                }
                
                // Increment iterator in each of the temporal operands that have a
                // change point at the date of the next change point.
                if (gotype)
                {
                    for (int i = 0; i < nparams; ++i)
                    {
                        if (isTemporal[i])
                        {
                            int helper = iter[i];
                            if (helper + 1 < ((TemporalValue)Params[i]).Size())
                            {
                                ChangePointDate date = ((TemporalValue)Params[i]).GetDate(helper + 1);
                                // Every operand that changes on this date moves forward together,
                                // so operands sharing a change date produce one slice, not two.
                                if (date.Equals(prevnext))
                                    iter[i]++;
                            }
                        }
                    }
                    // When gotype is false the last slice ran to the latest date and the loop
                    // stops.
                    prevDate = prevnext;						// Save this date for next iteration.
                }
            } while (gotype);
			
            
			// With no recorded changes the result is a plain value and not a temporal one.
			if (results == null)
			{
				return firstResult;
			}

			return new TemporalValue(firstResult, results);
		}

		
		/// <summary>
        /// Evaluate a function according to the provided slice-by-slice
        /// evaluation scheme.
        /// </summary>
        /// <param name="Params">The operands of the function</param>
        /// <param name="evaluator">A callback in which the evaluation of the function is performed</param>
        /// <returns>The result of evaluating the function</returns>
		public static Object EvaluateWithSlices(Object[] Params, SliceEvaluator evaluator)
		{
			return EvaluateWithSlices(null, Params, null, evaluator);
		}
	
		
		/// <summary>
        /// Compute relevance of the expression with respect to slices within
        /// the given Relevance.
        /// </summary>
        /// <param name="instance">The instance associated with this evaluation (if any)</param>
        /// <param name="expressionRelevance">Compute relevance relative to the given relevance object.</param>
        /// <param name="Params">The operands of the function</param>
        /// <param name="sliceMask">The slice mask to use (if any)</param>
        /// <param name="evaluator">A callback in which the evaluation of the function is performed</param>
        /// <param name="relevance">Stores the computed relevance of each of the operands</param>

        public static void BackwardChainWithSlices(LocalEntityInstance instance, Relevance expressionRelevance, Object[] Params, bool[] sliceMask, SliceEvaluator evaluator, Relevance[] relevance)
		{
			// No relevance means there is nothing to back-chain, and the evaluator is never
			// called.
			if ( !expressionRelevance.HasRelevance() )
			{
				return;
			}

			ChangePointDate endRelevance = expressionRelevance.GetEndDate();
			ChangePointDate startDate = expressionRelevance.GetStartDate();
			
			int nparams = Params.Length;
			Object[] helper = new Object[nparams];

			do 
			{ // Iterate over change points in Params:
				// Back-chain Exp with the computed change point.

				ChangePointDate nextRelevance = endRelevance;
				// Find next change point and the associated value for each parameter for evaluating
				// the subexpression.
				for ( int i = 0; i < nparams; ++i )
				{
					if ( Params[i] is TemporalValue && ((sliceMask == null || sliceMask[i])))
					{
						TemporalValue valueTemporal = (TemporalValue)Params[i];

                        // The slice ends at the next change point of any selected operand after
                        // startDate, capped at endRelevance.
                        ChangePointDate nextPrev = valueTemporal.NextDate(startDate);
                        if (nextPrev == null || nextPrev.After(endRelevance))
                        {
                            nextPrev = endRelevance;
                        }
                        if (nextPrev.Before(nextRelevance))
                        {
                            nextRelevance = nextPrev;
                        }
					}
				}

				for ( int i = 0; i < nparams; ++i )
				{
					if ( (Params[i] is TemporalValue) )
                    {
                        if (sliceMask == null || sliceMask[i])
                        {
                            TemporalValue valueTemporal = (TemporalValue)Params[i];
                            helper[i] = valueTemporal.ValueAtDate(startDate);
                        }
                        else
                        {
                            // Add back the temporal value we had to remove.  It is correct
                            // not to try to extract the value for each operand because we
                            // have not requested relevance for the unselected sliced
                            // temporal operands.
                            helper[i] = Params[i];
                        }
					}
					else
					{
						helper[i] = Params[i];
					}
				}

                evaluator.EvaluateSlice(instance, startDate, nextRelevance, helper, relevance);
				// Each pass moves startDate forward, so the loop stops once it reaches
				// endRelevance; every operand next date is clamped to endRelevance, which keeps it
				// from running past the end.
				startDate = nextRelevance;
			} 
			while	(! startDate.Equals(endRelevance));			// End of iteration over change points.
		}

	}


}
