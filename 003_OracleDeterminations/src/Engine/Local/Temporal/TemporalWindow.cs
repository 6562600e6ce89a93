/*
 * Turns a time-varying boolean into a value that becomes TRUE once a run of compatible values has
 * lasted a required number of calendar units, and stays TRUE for up to windowSize units after the
 * run's period ends. Each public method scans the value three times: first its TRUE periods, then
 * its uncertain periods, then its unknown (null) periods. Each period is measured together with
 * the run of compatible neighbouring values around it. ApplyConsecutiveMatches builds one temporal
 * value per period and ORs it into a result that starts as FALSE, using OrSlicer.
 */
using System;

using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local.Eval;

using Lang = Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Temporal
{
    public static class TemporalWindow {
        /// <summary>
        /// Works in day units, because Calendar.DATE makes each Add step one day. With at most one
        /// period the value never changes, so its base value is returned unchanged whatever the
        /// window.
        /// </summary>
        public static object ConsecutiveDays(TemporalValue v, int requiredDays, int windowSize) {
            if (v.Size() > 1) {
                object result = Lang.Boolean.FALSE;
                result = ApplyConsecutiveMatches(result, Lang.Boolean.TRUE, FindMatches(v, 0), Calendar.DATE, requiredDays, windowSize);
                result = ApplyConsecutiveMatches(result, Uncertain.INSTANCE, FindMatches(v, 1), Calendar.DATE, requiredDays, windowSize);
                result = ApplyConsecutiveMatches(result, null, FindMatches(v, 2), Calendar.DATE, requiredDays, windowSize);
                return result;
            }
            else {
                return v.GetBaseValue();
            }
        }
        
        /// <summary>
        /// Same steps as ConsecutiveDays, but with each unit one hour.
        /// </summary>
        public static object ConsecutiveHours(TemporalValue v, int requiredHours, int windowSize) {
            if (v.Size() > 1) {
                object result = Lang.Boolean.FALSE;
                result = ApplyConsecutiveMatches(result, Lang.Boolean.TRUE, FindMatches(v, 0), Calendar.HOUR_OF_DAY, requiredHours, windowSize);
                result = ApplyConsecutiveMatches(result, Uncertain.INSTANCE, FindMatches(v, 1), Calendar.HOUR_OF_DAY, requiredHours, windowSize);
                result = ApplyConsecutiveMatches(result, null, FindMatches(v, 2), Calendar.HOUR_OF_DAY, requiredHours, windowSize);
                return result;
            }
            else {
                return v.GetBaseValue();
            }
        }
        
        /// <summary>
        /// Same steps as ConsecutiveDays, but with each unit one minute.
        /// </summary>
        public static object ConsecutiveMinutes(TemporalValue v, int requiredMinutes, int windowSize) {
            if (v.Size() > 1) {
                object result = Lang.Boolean.FALSE;
                result = ApplyConsecutiveMatches(result, Lang.Boolean.TRUE, FindMatches(v, 0), Calendar.MINUTE, requiredMinutes, windowSize);
                result = ApplyConsecutiveMatches(result, Uncertain.INSTANCE, FindMatches(v, 1), Calendar.MINUTE, requiredMinutes, windowSize);
                result = ApplyConsecutiveMatches(result, null, FindMatches(v, 2), Calendar.MINUTE, requiredMinutes, windowSize);
                return result;
            }
            else {
                return v.GetBaseValue();
            }
        }
        
        /// <summary>
        /// Same steps as ConsecutiveDays, but with each unit one second.
        /// </summary>
        public static object ConsecutiveSeconds(TemporalValue v, int requiredSeconds, int windowSize) {
            if (v.Size() > 1) {
                object result = Lang.Boolean.FALSE;
                result = ApplyConsecutiveMatches(result, Lang.Boolean.TRUE, FindMatches(v, 0), Calendar.SECOND, requiredSeconds, windowSize);
                result = ApplyConsecutiveMatches(result, Uncertain.INSTANCE, FindMatches(v, 1), Calendar.SECOND, requiredSeconds, windowSize);
                result = ApplyConsecutiveMatches(result, null, FindMatches(v, 2), Calendar.SECOND, requiredSeconds, windowSize);
                return result;
            }
            else {
                return v.GetBaseValue();
            }
        }
        
        /// <summary>
        /// For each period, emits a value that is FALSE, becomes v from the first qualifying time
        /// and returns to FALSE when the window closes, then ORs it into result. requiredDays and
        /// windowSize count calendarField units.
        /// </summary>
        private static object ApplyConsecutiveMatches(
            object result,
            object v,
            List spans,
            int calendarField,
            int requiredDays,
            int windowSize
        ) {
            OrSlicer orSlicer = OrSlicer.INSTANCE;
            for (int i = 0; i < spans.Size(); ++i) {
                TemporalWindow.TemporalSlice current = (TemporalWindow.TemporalSlice)spans.Get(i);
                // A run bounded on both sides that is shorter than required contributes nothing.
                // Runs that are open at either end are always used, because their length is stored
                // as zero rather than measured.
                if (current.m_MatchDays < requiredDays && current.m_MatchBase != null && current.m_MatchEnd != null) {
                    continue;
                }
                List changePoints = new ArrayList();
                object startVal = Lang.Boolean.FALSE;
                ChangePointDate start;
                // A period that starts at the first index already holds v as its base value, so it
                // needs no start change point.
                if (current.isOpenStarted) {
                    startVal = v;
                }
                else if (current.m_MatchBase == null) {
                    start = current.m_BaseTime.Add(calendarField, 1);
                    changePoints.Add(new ChangePoint(start, v));
                }
                else {
                    // Otherwise the start is the later of one unit after the period begins and the
                    // run start plus the required length. Example in days, with run and period
                    // both spanning day 1 to day 5, required 3 and window 7: start = max(day 2,
                    // day 4) = day 4.
                    ChangePointDate o1 = current.m_BaseTime.Add(calendarField, 1);
                    ChangePointDate o2 = current.m_MatchBase.Add(calendarField, requiredDays);
                    start = o1.CompareTo(o2) > 0 ? o1 : o2;
                    changePoints.Add(new ChangePoint(start, v));
                }
                // An open-ended period adds no end point, so it keeps v to the end of time.
                if (!current.isOpenEnded) {
                    ChangePointDate end;
                    if (current.m_MatchEnd == null) {
                        end = current.m_EndTime.Add(calendarField, windowSize);
                    }
                    else {
                        ChangePointDate o1 = current.m_EndTime.Add(calendarField, windowSize);
                        // The end is the earlier of window units after the period ends and the run
                        // end plus window minus required plus one. Continuing the example: min(day
                        // 12, day 10) = day 10, so that period gives v from day 4 to day 10.
                        ChangePointDate o2 = current.m_MatchEnd.Add(calendarField, windowSize - requiredDays + 1);
                        end = o1.CompareTo(o2) < 0 ? o1 : o2;
                    }
                    changePoints.Add(new ChangePoint(end, Lang.Boolean.FALSE));
                }
                TemporalValue tv = new TemporalValue(startVal, changePoints);
                // The new period value is the first argument and the result so far is the second.
                result = TemporalEvaluation.EvaluateWithSlices(null, new Object[] {tv, result}, null, orSlicer);
            }
            return result;
        }
        
        /// <summary>
        /// Mode 0 means TRUE, mode 1 uncertain and mode 2 unknown. The comparison is by reference,
        /// so only the shared TRUE and Uncertain instances match.
        /// </summary>
        private static bool ValueMatches(object v, int mode) {
            return (mode == 0 && v == Lang.Boolean.TRUE) ||
                   (mode == 1 && v == Uncertain.INSTANCE) ||
                   (mode == 2 && v == null);
        }
        
        private static List FindMatches(TemporalValue v, int mode) {
            List result = new ArrayList();
            for (int i = 0, isz = v.Size(); i < isz; ++i) {
                if (ValueMatches(v.GetValue(i), mode)) {
                    result.Add(new TemporalSlice(v, i));
                }
            }
            return result;
        }
        
        /// <summary>
        /// Describes one period of a temporal value and the run of compatible values around it.
        /// m_BaseTime and m_EndTime bound the period itself and are null when it is open at either
        /// end. m_MatchBase and m_MatchEnd bound the run and are null when it reaches the first or
        /// last index.
        /// </summary>
        private sealed class TemporalSlice {
            internal readonly ChangePointDate m_BaseTime;
            internal readonly ChangePointDate m_EndTime;
            internal readonly bool isOpenStarted;
            internal readonly bool isOpenEnded;
            internal readonly ChangePointDate m_MatchBase;
            internal readonly ChangePointDate m_MatchEnd;
            internal readonly int m_MatchDays;
            
            internal TemporalSlice(TemporalValue v, int idx) {
                object value = v.GetValue(idx);
                int size = v.Size();
                if (idx > 0) {
                    m_BaseTime = v.GetDate(idx);
                    isOpenStarted = false;
                }
                else {
                    m_BaseTime = null;
                    isOpenStarted = true;
                }
                if (idx == v.Size() - 1) {
                    isOpenEnded = true;
                    m_EndTime = null;
                }
                else {
                    isOpenEnded = false;
                    m_EndTime = v.GetDate(idx + 1);
                }
                // Walks outward while the neighbouring values are compatible. lastMatchEnd stops
                // one past the run, so its date is the moment the run ends.
                int lastMatchBase = idx;
                while (lastMatchBase > 0 && CompatibleValue(value, v.GetValue(lastMatchBase - 1))) {
                    --lastMatchBase;
                }
                int lastMatchEnd = idx + 1;
                while (lastMatchEnd < size && CompatibleValue(value, v.GetValue(lastMatchEnd))) {
                    ++lastMatchEnd;
                }
                if (lastMatchBase > 0) {
                    m_MatchBase = v.GetDate(lastMatchBase);
                }
                else {
                    m_MatchBase = null;
                }
                if (lastMatchEnd < size) {
                    m_MatchEnd = v.GetDate(lastMatchEnd);
                }
                else {
                    m_MatchEnd = null;
                }
                // The run's length is measured only when it is bounded on both sides; otherwise it
                // is zero.
                if (m_MatchBase != null && m_MatchEnd != null) {
                    m_MatchDays = m_MatchEnd.DayDelta(m_MatchBase);
                }
                else {
                    m_MatchDays = 0;
                }
            }
            
            /// <summary>
            /// a is the period's own value. TRUE joins only TRUE; uncertain joins TRUE or
            /// uncertain; unknown joins TRUE, uncertain or unknown. A FALSE neighbour therefore
            /// always ends a run.
            /// </summary>
            private static bool CompatibleValue(object a, object b) {
                return (a == Lang.Boolean.TRUE && b == Lang.Boolean.TRUE) ||
                    (a == null && (b == Lang.Boolean.TRUE || b == null || b == Uncertain.INSTANCE)) ||
                    (a == Uncertain.INSTANCE && (b == Lang.Boolean.TRUE || b == Uncertain.INSTANCE));
            }
        }
        
        private sealed class OrSlicer : SliceEvaluator {
            private OrSlicer() {
            }
            
            /// <summary>
            /// Three-valued OR: TRUE beats everything, then unknown (null), then uncertain, and the
            /// result is FALSE only when both sides are FALSE. Example: uncertain OR null gives
            /// null.
            /// </summary>
            public Object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, Object[] Params, Relevance[] relevance) {
                Object left = Params[0];
                Object right = Params[1];
                if (left == Lang.Boolean.TRUE || right == Lang.Boolean.TRUE) {
                    return Lang.Boolean.TRUE;
                }
                else if (left == null || right == null) {
                    return null;
                }
                else if (left == Uncertain.INSTANCE || right == Uncertain.INSTANCE) {
                    return Uncertain.INSTANCE;
                }
                else {
                    return Lang.Boolean.FALSE;
                }
            }
            
            internal static readonly OrSlicer INSTANCE = new OrSlicer();
        }
    }
}
