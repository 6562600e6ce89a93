/*
 * Rule expression that reads a time-varying value as it stands on a given date. It takes the date
 * from its first argument and the value from its second, and records which spans of each argument
 * the result depended on.
 */
using System;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local.Eval {
    public sealed class ExpressionValueAt : SimpleExpression {
        //two args
        //Arg 0:  the date param
        //Arg 1:  the value to get the value of

        public ExpressionValueAt(Expression date, Expression temporalValue)
          : base(date, temporalValue) {
        }

        //overrides
        public override sbyte GetValueType() {
            return m_SubExpressions[1].GetValueType();
        }

        /// <summary>
        /// Only the date argument is marked true in this mask. The second argument may arrive as a
        /// whole TemporalValue, which EvaluateSlice then queries at the chosen date.
        /// </summary>
        public override bool[] GetTemporalSliceMask() {
            bool[] ret = { true, false };
            return ret;
        }

        public override object EvaluateSlice(
          LocalEntityInstance instance,
          ChangePointDate startDate, ChangePointDate endDate,
          Object[] Params, Relevance[] relevance) {
                    object engineDate = Params[0];
            object temporalValue = Params[1];

            //Failure conditions
            if (engineDate == Uncertain.INSTANCE) {
                if (relevance != null) {
                    relevance[0].SetRelevance(startDate, endDate);
                }
                return Uncertain.INSTANCE;
            } else if (engineDate == null) {
                // A missing date yields null. The value is then marked relevant over the whole
                // timeline, from EARLIEST to LATEST, because no single day can be singled out.
                if (relevance != null) {
                    relevance[0].SetRelevance(startDate, endDate);
                    relevance[1].SetRelevance(ChangePointDate.EARLIEST, ChangePointDate.LATEST);
                }
                return null;
            }

            //convert it
            ChangePointDate startDateInner =
              ChangePointDate.FromEngineDate((Date)engineDate);

            //the date param is state independant
            if (relevance != null) {
                relevance[0].SetRelevance(
                  startDate,
                  endDate);
                // The value matters for exactly one calendar day, starting at the target date and
                // ending where the next day begins.
                relevance[1].SetRelevance(
                  startDateInner,
                  startDateInner.Add(Calendar.DATE, 1));
            }

            if (temporalValue is TemporalValue) {
                return ((TemporalValue)temporalValue).ValueAtDate(startDateInner);
            }
            // A value that does not vary over time is returned unchanged, whatever the date.
            return temporalValue;
        }
    }
}
