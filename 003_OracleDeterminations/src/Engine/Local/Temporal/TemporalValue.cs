/*
 * Models a value that can change over time: a base value holds from the start, followed by change
 * points, each giving a date from which a new value applies. Positions are indexed so that 0 is
 * the base value and i is change point i-1. FindChangePointIndex binary-searches these positions
 * by date, and ValueAtDate, PreviousDate, NextDate and Clip all build on that search.
 * CreateAndMerge prunes redundant or out-of-order changes from a list and collapses to a plain
 * value when none remain; Clip likewise returns a plain value when a window holds no transition.
 * The search assumes strictly increasing change dates, which EnsureChangePointsOrdered verifies on
 * request.
 */
using System;
using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Masquerade.IO;

using Temporal = Oracle.Determinations.Engine.Local.Temporal;
using StringBuffer = Oracle.Determinations.Masquerade.Lang.StringBuffer;
using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;

namespace Oracle.Determinations.Engine.Local.Temporal
{
    public sealed class TemporalValue : Serializable 
    {
        /// <description>
        /// INTERNAL - do not call this method
        /// </description>
        public static double NumericValue(Object v)
        {
            // Any Number gives its double value; every other object, including null, gives 0.
            if (v is Masquerade.Lang.Number)
                return ((Masquerade.Lang.Number)v).DoubleValue();
            return 0;
        }

        /// <description>
        /// INTERNAL - do not call this method
        /// </description>
        public static bool IsEqual(Object a, Object b)
        {
            // Equality that allows nulls: two nulls are equal, null never equals a non-null value,
            // and otherwise the first argument's Equals decides.
            if (a == null && b == null)
                return true;
            if (a == null || b == null)  // simple case
                return false;
            return a.Equals(b);
        }

        /// <description>
        /// INTERNAL - do not call this method
        /// </description>
        public static Object CreateAndMerge(Object v, List changes)
        {
            // A null list means no changes, so the bare value comes back rather than a
            // TemporalValue.
            if (changes == null)
                return v;

            // The caller's list is edited in place: j stays put after a removal and only moves
            // past retained entries, while lastValue and lastDate track the last retained change.
            int j = 0;
            Object lastValue = v;
            ChangePointDate lastDate = null;

            // For each pair in the sequence, check if it is redundant.
            // N.B. The ChangePoint should store the first time that the
            // value becomes VAL.
            while (j < changes.Size())
            {
                ChangePoint tp = (ChangePoint)changes.Get(j);

                // Example: base 5 with (d1,5),(d2,7),(d2,9),(d3,7). (d1,5) is dropped because 5 is
                // already current, and (d2,7) is kept. (d2,9) is dropped because its date is not
                // after d2, and (d3,7) is dropped because 7 is still current. The result is {5, 7
                // from d2}.
                if (IsEqual(lastValue, tp.GetValue()))
                {
                    // The transition never happens.  Delete it.
                    changes.Remove(j);
                    continue;
                }
                // Retained dates must strictly increase, so among entries at the same or an
                // earlier date the first retained one wins.
                if (lastDate != null && tp.GetDate().CompareTo(lastDate) <= 0)
                {
                    // Another changepoint with this date has the same effect - delete it.
                    changes.Remove(j);
                    continue;
                }

                // This transition is retained.
                lastValue = tp.GetValue();
                lastDate = tp.GetDate();
                j++;
            }

            // If the list turns out to be empty, this temporal value is 
            // really a constant.
            if (changes.IsEmpty())
                return v;

            // Otherwise create a new TemporalValue with those transitions.
            return new TemporalValue(v, changes);
        }


        
        /// <summary>
        /// The value in effect before the first change point; null counts as unknown in
        /// IsEverUnknown and ValueToString.
        /// </summary>
        private readonly Object m_BaseValue;

         /// <summary>
         /// Constructors neither sort nor check these; the date search expects strictly increasing
         /// dates, which EnsureChangePointsOrdered tests.
         /// </summary>
         private readonly ChangePoint[] m_ChangePoints;

        /// <summary>
        /// Shared by every instance without change points; a zero-length array has no elements to
        /// alter.
        /// </summary>
        private static readonly ChangePoint[] EMPTY_VALUES = new ChangePoint[0];

        /*
         *  CONSTRUCTORS
         */

        public TemporalValue()
        {
            m_BaseValue = null;
            m_ChangePoints = EMPTY_VALUES;
        }

        public TemporalValue(Object v)
        {
            m_BaseValue = v;
            m_ChangePoints = EMPTY_VALUES;
        }

        public TemporalValue(Object v, List changes)
        {
            m_BaseValue = v;

            if (changes == null)
                m_ChangePoints = EMPTY_VALUES;
            else
            {
                m_ChangePoints = new ChangePoint[changes.Size()];
                changes.ToArray(m_ChangePoints);
            }
        }

        public TemporalValue(Object v,
                             ChangePointDate d1, Object v1)
        {
            m_BaseValue = v;
            m_ChangePoints = new ChangePoint[] { new ChangePoint(d1, v1) };
        }

        public TemporalValue(Object v,
                             ChangePointDate d1, Object v1,
                             ChangePointDate d2, Object v2)
        {
            m_BaseValue = v;
            m_ChangePoints = new ChangePoint[] { new ChangePoint(d1, v1),
                                                 new ChangePoint(d2, v2) };
        }


        public TemporalValue(Object v,
                             ChangePointDate d1, Object v1,
                             ChangePointDate d2, Object v2,
                             ChangePointDate d3, Object v3)
        {
            m_BaseValue = v;
            m_ChangePoints = new ChangePoint[] { new ChangePoint(d1, v1),
                                                 new ChangePoint(d2, v2),
                                                 new ChangePoint(d3, v3) };
        }



        public TemporalValue(Object v,
                             ChangePointDate d1, Object v1,
                             ChangePointDate d2, Object v2,
                             ChangePointDate d3, Object v3,
                             ChangePointDate d4, Object v4)
        {
            m_BaseValue = v;
            m_ChangePoints = new ChangePoint[] { new ChangePoint(d1, v1),
                                                 new ChangePoint(d2, v2),
                                                 new ChangePoint(d3, v3),
                                                 new ChangePoint(d4, v4) };
        }



        /*
         *  PUBLIC METHODS
         */

        /// INTERNAL
        public bool IsUniversal()
        {
            // With no change points the base value holds at every date.
            return m_ChangePoints.Length == 0;
        }

        /// INTERNAL
        public bool IsEverUnknown()
        {
            // True when the base value or any change point value is null, i.e. the value is
            // unknown for at least part of the timeline.
            if (m_BaseValue == null)
                return true;
            for (int i = 0; i < m_ChangePoints.Length; i++)
            {
                if (m_ChangePoints[i].GetValue() == null)
                    return true;
            }
            return false;
        }

        /// INTERNAL
        public int Size()
        {
            // The base value counts as position 0, so Size is at least 1 and positions 1 to Size-1
            // map to array entries 0 to Size-2.
            return 1 + m_ChangePoints.Length;
        }

        /// INTERNAL
        public ChangePointDate GetDate(int idx)
        {
            // Position 0 has no date because the base value applies from the start of the
            // timeline.
            if (idx == 0)
                return null; // universal date
            return m_ChangePoints[idx - 1].GetDate();
        }

        public Object GetValue(int idx)
        {
            if (idx == 0)
                return m_BaseValue;
            return m_ChangePoints[idx - 1].GetValue();
        }

        internal Object GetBaseValue()
        {
            return m_BaseValue;
        }

        public int FindChangePointIndex(ChangePointDate d)
        {
            if (IsUniversal())
                return 0;  // base value applies at all times

            int lo = 0, hi = Size();  // i.e. we are working with an array 
            // window slice[lo..hi - 1]

            // Maintain the invariants:
            //       hi = 0 or Date(hi - 1) <= d
            //       lo = 0 or Date(lo) > d
            // Start conditions:
            //       lo = 0 => lo can be treated as -infinity
            //       hi = 0 or infinity
            // End condition:
            //        lo = hi - 1
            // And tends towards: Date(lo) <= d < Date(hi)

            while (hi - lo > 1)  // haven't converged on a singleton yet
            {
                // Choose the split point.
                int mid = (lo + hi) / 2;

                // Get that date.
                ChangePointDate midDate = GetDate(mid);
                // N.B. only the first date can be "-infinity" and
                // we can safely assume that it won't be selected above.
                // so midDate cannot be "-infinity".

                // Chop the set in half:
                // <when the first date is "-infinity", the first "if"
                // will evaluate to "true" because nothing can be before
                // "-infinity">
                if (midDate != null && d.Before(midDate))
                {
                    // either throw away low half or convergence broken:
                    hi = mid;
                }
                else
                {  // throw away high half or assert singleton OK:
                    // Before is strict, so a date equal to a change date resolves to that change
                    // point rather than the one before it.
                    lo = mid;
                }
            }

            // Example with change dates d1<d2<d3 (Size 4) and d between d2 and d3: lo=0, hi=4,
            // mid=2 is not after d so lo=2; mid=3 is after d so hi=3; the loop ends and 2, the
            // change from d2, is returned.
            return lo;  // the answer
        }

        public Object ValueAtDate(ChangePointDate d)
        {
            // A null date yields the base value even when change points exist.
            if (IsUniversal() || d == null)
            {
                // cover case of defect tag - the _temporal is to be ignored
                return m_BaseValue;
            }
            int idx = FindChangePointIndex(d);

            return GetValue(idx);
        }

        public ChangePointDate PreviousDate(ChangePointDate d)
        {
            int idx;

            if (IsUniversal())
                return null;
            
            // A null date is treated as later than every change, so the last change point is used.
            if (d == null)
                idx = Size() - 1;
            else
                idx = FindChangePointIndex(d);

            // Index 0 means d falls in the base value's range, which has no earlier change date.
            if (idx == 0)
                return null;

            // The result is derived from the start date of the change point in effect at d, not
            // from d itself.
            ChangePointDate lower = GetDate(idx);
            return lower.Add(5, -1);  // one day earlier
        }
        
        public ChangePointDate NextDate(ChangePointDate d)
        {
            // With no date the next change is the first change point, if there is one.
            if (d == null)
            {
                if (IsUniversal())
                    return null;
                return m_ChangePoints[0].GetDate();
            }

            int idx = FindChangePointIndex(d);
            // There is no next date when d already lies in the last change point's range.
            if (idx == Size() - 1)
                return null;
            return GetDate(idx + 1);
        }
        
        public Object Clip(ChangePointDate startDate, ChangePointDate endDate)
        {
            // With neither bound the whole TemporalValue is returned unchanged.
            if (startDate == null && endDate == null)
                return this;
            
            // A null startDate makes v0 the base value and starts the walk at the first change
            // date.
            Object v0 = ValueAtDate(startDate);
            ChangePointDate currDate = NextDate(startDate);
            Object lastValue = v0;
            ArrayList resultsList = null;

            // Visits each change date strictly before endDate; a null endDate walks to the last
            // change.
            while (currDate != null &&
                   (endDate == null || currDate.Before(endDate)))
            {
                Object v = ValueAtDate(currDate);

                // Only real transitions relative to the last recorded value are kept.
                if (!IsEqual(lastValue, v))
                {
                    if (resultsList == null)
                        resultsList = new ArrayList();
                    resultsList.Add(new ChangePoint(currDate, v));
                    lastValue = v;
                }

                currDate = NextDate(currDate);
            }

            // Example: {A, B from d1, C from d2} clipped to (s,e) with d1<s<d2<e gives v0=B, then
            // C at d2, and the result is {B, C from d2}. With no transition inside the window the
            // bare v0 is returned.
            if (resultsList == null)
                return v0;   // Nothing but the same value
            else
                return new TemporalValue(v0, resultsList);
        }




        /// <summary>
        /// Null prints as unknown. Dates print with their time, which is dropped when the formatted
        /// text ends in midnight.
        /// </summary>
        private static String ValueToString(Object val)
        {
            if (val == null)
                return "unknown";
            else if (val is Date)
            {
                String r = (SimpleDateFormat.GetDateTimeInstance()).Format((Date) val);
                if (r.EndsWith(" 00:00:00"))
                    r = (SimpleDateFormat.GetDateInstance()).Format((Date) val);
                return r;
            }
            else
                return val.ToString();
        }

        /// <summary>
        /// The output has the form {base, value from date, ...}, with the change points in array
        /// order.
        /// </summary>
        public override String ToString()
        {
            StringBuffer sb = new StringBuffer();
            sb.Append('{');
            sb.Append(ValueToString(m_BaseValue));

            for (int i = 0; i < m_ChangePoints.Length; i++)
            {
                ChangePoint tp = m_ChangePoints[i];
                ChangePointDate date = tp.GetDate();
                sb.Append(", ");
                sb.Append(ValueToString(tp.GetValue()));
                sb.Append(" from ");
                sb.Append(date);
            }
            sb.Append('}');

            return sb.ToString();
        }

        /// <summary>
        /// Equal when the base values match (nulls allowed) and both change point arrays have the
        /// same length and pairwise equal entries in the same order.
        /// </summary>
        public override bool Equals(Object arg0)
        {
            if (arg0 is TemporalValue)
            {
                TemporalValue tv = (TemporalValue)arg0;

                if (m_BaseValue == null)
                {
                    if (tv.m_BaseValue != null)
                        return false;
                }
                else
                {
                    if (tv.m_BaseValue == null)
                        return false;
                    if (!m_BaseValue.Equals(tv.m_BaseValue))
                        return false;
                }

                if (m_ChangePoints.Length != tv.m_ChangePoints.Length)
                    return false;

                // both values are nullsafe, as we know the first one is NOT_NULL
                // or else TemporalValue could not have been constructed...

                for (int i = 0; i < m_ChangePoints.Length; i++)
                {
                    if (!m_ChangePoints[i].Equals(tv.m_ChangePoints[i]))
                        return false;
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Adds the base hash (0 for null) to each change point hash; sums wrap on overflow under
        /// C#'s default unchecked arithmetic.
        /// </summary>
        public override int GetHashCode()
        {
            int code = (m_BaseValue == null) ? 0 : m_BaseValue.GetHashCode();

            for (int i = 0; i < m_ChangePoints.Length; i++)
                code += m_ChangePoints[i].GetHashCode();

            return code;
        }

        /// <summary>
        /// Checks every position, including the base value. Null and the uncertain value are
        /// skipped, so they pass for any type. An unrecognised data type is reported only when some
        /// value is neither.
        /// </summary>
        public void EnsureValidType(sbyte dataType)
        {
            for (int i = 0; i < this.Size(); i++)
            {
                Object value = this.GetValue(i);
                if (value == null || value == Oracle.Determinations.Engine.Uncertain.INSTANCE)
                    continue;

                switch (dataType)
                {
                    case HaleyType.BOOLEAN:
                        if (!(value is Masquerade.Lang.Boolean))
                            throw new InvalidCastException("Temporal Value contains values that are not of type "
                                                                 + HaleyType.ToString(dataType));
                        break;
                    // NUMBER and CURRENCY accept any Number subtype, not only Double.
                    case HaleyType.NUMBER:
                    case HaleyType.CURRENCY:
                        if (!(value is Masquerade.Lang.Number))
                            throw new InvalidCastException("Temporal Value contains values that are not of type "
                                                                 + HaleyType.ToString(dataType));
                        break;
                    case HaleyType.TEXT:
                        if (!(value is String))
                            throw new InvalidCastException("Temporal Value contains values that are not of type "
                                                                 + HaleyType.ToString(dataType));
                        break;
                    case HaleyType.TIME_OF_DAY:
                        if (!(value is DeterminationsEngineTimeOfDay))
                            throw new InvalidCastException("Temporal Value contains values that are not of type "
                                                                 + HaleyType.ToString(dataType));
                        break;
                    // DATE and DATETIME both require a Date instance.
                    case HaleyType.DATE:
                    case HaleyType.DATETIME:
                        if (!(value is Date))
                            throw new InvalidCastException("Temporal Value contains values that are not of type "
                                                                 + HaleyType.ToString(dataType));
                        break;
                    default:
                        throw new IllegalArgumentException("Unrecognised data type: " + dataType);
                }
            }
        }

        public void EnsureChangePointsOrdered()
        {

            // Zero or one change point is ordered by definition.
            if (this.m_ChangePoints.Length <= 1)
                return;

            ChangePointDate lastDate = this.m_ChangePoints[0].GetDate();

            for (int i = 1; i < this.m_ChangePoints.Length; i++)
            {
                ChangePointDate currDate = this.m_ChangePoints[i].GetDate();

                // Dates must strictly increase, so two change points on the same date also fail;
                // this is the order FindChangePointIndex relies on.
                if (!(lastDate.Before(currDate)))
                    throw new IllegalArgumentException("Temporal value contains bad change point dates after "
                                                                      + lastDate.ToString());

                lastDate = currDate;
            }
        }
        
    }
}
