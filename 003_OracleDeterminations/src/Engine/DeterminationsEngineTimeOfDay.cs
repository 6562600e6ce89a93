/*
 * Holds a time of day whose hour must be 0–23 and whose minute and second must be 0–59. The
 * constructor computes a seconds-after-midnight total once, and comparison, equality and hashing
 * all use only that total. Parsing and formatting are handed to HaleyDateFormat.
 */
using System;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Util;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine
{
    using Oracle.Determinations.Engine.Util;

    public sealed class DeterminationsEngineTimeOfDay : Serializable, IComparable
    {
        private readonly int m_Hour;
        private readonly int m_Minute;
        private readonly int m_Second;
        /// <summary>
        /// Set only in the constructor. CompareTo, Equals and GetHashCode all depend on it, so it
        /// must stay consistent with the hour, minute and second fields.
        /// </summary>
        private int m_SecondsAfterMidnight;

        public DeterminationsEngineTimeOfDay(int hour, int minute, int second)
        {
            if (hour < 0 || hour > 23)
            {
                throw new IllegalArgumentException("Invalid hour specified for a time of day.");
            }
            if (minute < 0 || minute > 59)
            {
                throw new IllegalArgumentException("Invalid minute specified for a time of day.");
            }
            if (second < 0 || second > 59)
            {
                throw new IllegalArgumentException("Invalid second specified for a time of day.");
            }
            m_Hour = hour;
            m_Minute = minute;
            m_Second = second;
            // For example, 13:05:09 gives 13*3600 + 5*60 + 9 = 47109. The validated range keeps
            // the total between 0 and 86399, so GetHashCode can return it directly.
            m_SecondsAfterMidnight = hour * 60 * 60 + minute * 60 + second;
        }

        public int GetHour()
        {
            return m_Hour;
        }

        public int GetMinute()
        {
            return m_Minute;
        }

        public int GetSecond()
        {
            return m_Second;
        }

        public int GetSecondsAfterMidnight()
        {
            return m_SecondsAfterMidnight;
        }

        public static DeterminationsEngineTimeOfDay Parse(string text)
        {
            return HaleyDateFormat.ParseTime(text);
        }

        public override string ToString()
        {
            return HaleyDateFormat.FormatTime(this);
        }

        /// <summary>
        /// Any argument that is not a DeterminationsEngineTimeOfDay, including null, throws
        /// InvalidCastException instead of returning an ordering.
        /// </summary>
        public int CompareTo(Object that)
        {
            if (that is DeterminationsEngineTimeOfDay)
            {
                DeterminationsEngineTimeOfDay thatTime = (DeterminationsEngineTimeOfDay)that;
                if (this.m_SecondsAfterMidnight < thatTime.m_SecondsAfterMidnight)
                {
                    return -1;
                }
                else if (this.m_SecondsAfterMidnight > thatTime.m_SecondsAfterMidnight)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                throw new InvalidCastException("Cannot compare a DeterminationsEngineTimeOfDay to a different type of Object.");
            }
        }

        public override bool Equals(Object that)
        {
            // Null or any other type compares unequal. Equal instances have the same seconds
            // total, so Equals, CompareTo returning 0 and GetHashCode agree.
            if (that is DeterminationsEngineTimeOfDay)
            {
                return this.m_SecondsAfterMidnight == ((DeterminationsEngineTimeOfDay)that).m_SecondsAfterMidnight;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return m_SecondsAfterMidnight;
        }
    }
}
