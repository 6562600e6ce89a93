using System;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local
{
    /// <summary> Contains a series of formatting methods that always deal
    /// in UTC time. This class cannot be instantiated.</summary>
    public static class DateTimeUtils
    {

        /// <summary>
        /// Normalizes the specified Date object into one that represents
        /// a Gregorian calendar setup to the Engine timezone with
        /// milliseconds set to 0.
        /// </summary>
        /// <param name="date"> - date to normalize</param>
        /// <returns>the normalized date</returns>
        public static Date NormalizeDateTime(Date date)
        {
            // The conversion uses the engine's time zone, not the machine's.
            Calendar cal = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
            cal.SetTime(date);
            // Only milliseconds are cleared, so two values that differ by less than a second
            // become equal.
            cal.Clear(Calendar.MILLISECOND);
            Date normalized = cal.GetTime();
            // Values outside the engine's date limits throw IllegalArgumentException rather than
            // being clamped.
            ValidateDateRange(normalized);
            return normalized;
        }

        /// <summary>
        /// Normalizes the specified Date object into one that represents
        /// a Gregorian calendar setup to the Engine timezone with
        /// milliseconds set to 0. The passed <code>cal</code> is
        /// NOT modified by this method.
        /// </summary>
        /// <param name="cal"> - date to normalize specified as a Calendar object</param>
        /// <returns>the normalized date</returns>
        public static Date NormalizeDateTime(Calendar cal)
        {
            // Works on a clone so the caller's calendar is left unchanged.
            Calendar copy = (Calendar)cal.Clone();
            // With lenient mode off, invalid field values make GetTime throw instead of rolling
            // over.
            copy.SetLenient(false);

            // clear out millis and end of seconds (because this is what we want and won't be normalized
            // when we getTime)
            copy.Clear(Calendar.MILLISECOND);

            Date normalized = copy.GetTime();
            ValidateDateRange(normalized);
            return normalized;
        }

        /// <summary>
        /// Normalizes the specified Date object into one that represents
        /// a Gregorian calendar setup to the Engine timezone with
        /// milliseconds set to 0.  If <code>obj</code> is not a Date object
        /// or a Calendar object IllegalArgumentException will be thrown.
        /// </summary>
        /// <param name="obj">- date to normalize specified as a Calendar object or Date object</param>
        /// <returns>the normalized date</returns>
        public static Date NormalizeDateTime(Object obj)
        {
            if (obj is Date)
            {
                return NormalizeDateTime((Date)obj);
            }
            else if (obj is Calendar)
            {
                return NormalizeDateTime((Calendar)obj);
            }
            else
            {
                // A null argument reaches this branch, and then GetType throws before the intended
                // exception is built.
                throw new IllegalArgumentException("Object is not a Date, it is a " + obj.GetType());
            }

        }

        /// <summary>
        /// Normalizes the specified Date object into one that represents
        /// a Gregorian calendar setup to the Engine timezone with
        /// hour, minute, second, and milliseconds all set to 0.
        /// </summary>
        /// <param name="date"> - date to normalize</param>
        /// <returns>the normalized date</returns>
        public static Date NormalizeDate(Date date)
        {
            Calendar cal = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
            cal.SetLenient(false);
            cal.SetTime(date);

            // clear out millis and end of seconds (because this is what we want and won't be normalized
            // when we getTime)
            cal.Clear(Calendar.MILLISECOND);

            cal.Clear(Calendar.SECOND);
            cal.Clear(Calendar.MINUTE);
            // Midnight is set on the hour-of-day field. Clearing the hour alone would leave the
            // AM/PM field in effect.
            cal.Set(Calendar.HOUR_OF_DAY, 0);

            Date normalized = cal.GetTime();
            ValidateDateRange(normalized);
            return normalized;
        }

        /// <summary>
        /// Normalizes the specified Date object into one that represents
        /// a Gregorian calendar setup to the Engine timezone with
        /// hour, minute, second, and milliseconds all set to 0. The passed <code>cal</code>
        /// is NOT modified by this method.
        /// </summary>
        /// <param name="cal"> - date to normalize specified as a Calendar object</param>
        /// <returns>the normalized date</returns>
        public static Date NormalizeDate(Calendar cal)
        {
            Calendar copy = (Calendar)cal.Clone();
            copy.SetLenient(false);

            // clear out millis and end of seconds (because this is what we want and won't be normalized
            // when we getTime)
            copy.Clear(Calendar.MILLISECOND);
            copy.Clear(Calendar.SECOND);
            copy.Clear(Calendar.MINUTE);
            copy.Set(Calendar.HOUR_OF_DAY, 0);

            Date normalized = copy.GetTime();
            ValidateDateRange(normalized);
            return normalized;
        }

        /// <summary>
        /// Normalizes the specified Date object into one that represents
        /// a Gregorian calendar setup to the Engine timezone with
        /// hour, minute, second, and milliseconds all set to 0. If <code>obj</code>
        /// is not a Date object or a Calendar object IllegalArgumentException will
        /// be thrown.
        /// </summary>
        /// <param name="obj"> - date to normalize specified as a Calendar object or Date object</param>
        /// <returns>the normalized date</returns>
        public static Date NormalizeDate(Object obj)
        {
            if (obj is Date)
            {
                return NormalizeDate((Date)obj);
            }
            else if (obj is Calendar)
            {
                return NormalizeDate((Calendar)obj);
            }
            else
            {
                throw new IllegalArgumentException("Object is not a Date, it is a " + obj.GetType());
            }
        }

        private static void ValidateDateRange(Date date)
        {
            if (date.Before(ExpressionDateConstant.EARLIEST_VALUE)
                || date.After(ExpressionDateConstant.LATEST_VALUE))
            {
                throw new IllegalArgumentException(
                   "Value is outside the valid date range (0001-01-02 to 9999-09-08)");
            }
        }

        public static TemporalValue NormalizeTemporalDateTime(TemporalValue tv)
        {
            Object bValue = tv.GetValue(0);
            // Unknown (null) and uncertain values pass through unchanged, and only real dates are
            // normalised.
            if (bValue != null && bValue != Uncertain.INSTANCE)
            {
                bValue = NormalizeDateTime(bValue);
            }
            // The returned TemporalValue is new. Change dates are copied as they are, and only the
            // values are normalised.
            List changePoints = new ArrayList(tv.Size() - 1);
            for (int idx = 1; idx < tv.Size(); ++idx)
            {
                Object value = tv.GetValue(idx);
                if (value != null && value != Uncertain.INSTANCE)
                {
                    value = NormalizeDateTime(value);
                }
                changePoints.Add(new ChangePoint(tv.GetDate(idx), value));
            }

            return new TemporalValue(bValue, changePoints);
        }

        public static TemporalValue NormalizeTemporalDate(TemporalValue tv)
        {
            Object bValue = tv.GetValue(0);
            if (bValue != null && bValue != Uncertain.INSTANCE)
            {
                bValue = NormalizeDate(bValue);
            }
            List changePoints = new ArrayList(tv.Size() - 1);
            for (int idx = 1; idx < tv.Size(); ++idx)
            {
                Object value = tv.GetValue(idx);
                if (value != null && value != Uncertain.INSTANCE)
                {
                    value = NormalizeDate(value);
                }
                changePoints.Add(new ChangePoint(tv.GetDate(idx), value));
            }

            return new TemporalValue(bValue, changePoints);
        }
    }
}
