/*
 * A constant expression that returns one fixed time-of-day value from every slice evaluation and
 * ignores the instance, dates, parameters and relevance. The value is built from hour, minute and
 * second, or passed in as a DeterminationsEngineTimeOfDay or a TemporalValue. A null value passed
 * in is rejected.
 */
using System;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Eval
{

    public sealed class ExpressionTimeOfDayConstant : SimpleExpression
    {

        /// <summary>
        /// Shared constants for the first second of the day (0:00:00) and the last whole second
        /// (23:59:59).
        /// </summary>
        public static readonly ExpressionTimeOfDayConstant EARLIEST = new ExpressionTimeOfDayConstant(0, 0, 0);

        public static readonly ExpressionTimeOfDayConstant LATEST = new ExpressionTimeOfDayConstant(23, 59, 59);

        /// <summary>
        /// Typed as object because it holds either a DeterminationsEngineTimeOfDay or a
        /// TemporalValue. EvaluateSlice returns whichever was stored, unchanged.
        /// </summary>
        private readonly object m_Value;

        public ExpressionTimeOfDayConstant(int hour, int minute, int second)
        {
            m_Value = new DeterminationsEngineTimeOfDay(hour, minute, second);
        }

        public ExpressionTimeOfDayConstant(DeterminationsEngineTimeOfDay value)
        {
            if (value == null)
            {
                throw new NullPointerException("Constant time of day expression should not be null.");
            }
            m_Value = value;
        }

        /// <summary>
        /// A temporal value is stored as is, so its slice result is the TemporalValue itself even
        /// though GetValueType still reports TIME_OF_DAY.
        /// </summary>
        public ExpressionTimeOfDayConstant(TemporalValue value)
        {
            if (value == null)
            {
                throw new NullPointerException("Constant time of day expression should not be null");
            }
            m_Value = value;
        }

        public override object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, Object[] Params, Relevance[] relevance)
        {
            return m_Value;
        }

        public override sbyte GetValueType()
        {
            return HaleyType.TIME_OF_DAY;
        }

        public override String ToString()
        {
            return "ExpressionTimeOfDayConstant { value = " + m_Value + " }";
        }

    }
}
