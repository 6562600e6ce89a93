using System;
using System.Runtime.CompilerServices;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
    /// <summary>
    /// This is the abstract base class for a calendar in the Masquerade runtime
    /// library. It provides similar behavior to the Java class
    /// <c>java.util.Calendar</c>. It implements <see cref="ICloneable"/>
    /// with a memberwise copy of the instance. Masquerade support is almost
    /// equivalent to <c>System.Globalization.Calendar</c>. The exact API
    /// differs from the corresponding Masquerade Java class as described in
    /// the Solution Implementation Guide for Oracle Policy Modeling for Oracle
    /// Policy Automation .NET implementation.
    /// </summary>
    /// <remarks>
    /// This class is abstract and functionality is provided by its subclasses.
    /// To create a new instance of a Calendar call the static method
    /// <see cref="GetInstance"/> which creates a
    /// <see cref="GregorianCalendar"/> instance
    /// <para>Masquerade Java API used: {Calendar}</para>
    /// </remarks>
    public abstract class Calendar : ICloneable, IComparable
    {
        #region Constants

        /// <summary>
        /// Field ids follow the Java Calendar numbering, and DATE and DAY_OF_MONTH share the value
        /// 5. Because of that, a switch can list only one of the two, and both select the same
        /// branch.
        /// </summary>
        public const int YEAR = 1;
        public const int MONTH = 2;
        public const int WEEK_OF_YEAR = 3;
        public const int DATE = 5;
        public const int DAY_OF_MONTH = 5;
        public const int DAY_OF_YEAR = 6;
        public const int DAY_OF_WEEK = 7;
        public const int HOUR = 10;
        public const int HOUR_OF_DAY = 11;
        public const int MINUTE = 12;
        public const int SECOND = 13;
        public const int MILLISECOND = 14;

        /// <summary>
        /// Days run SUNDAY=1 to SATURDAY=7, not the 0-based System.DayOfWeek.
        /// </summary>
        public const int SUNDAY = 1;
        public const int MONDAY = 2;
        public const int TUESDAY = 3;
        public const int WEDNESDAY = 4;
        public const int THURSDAY = 5;
        public const int FRIDAY = 6;
        public const int SATURDAY = 7;

        /// <summary>
        /// Months are 0-based as in Java; subclasses add 1 when converting to DateTime.
        /// </summary>
        public const int JANUARY = 0;
        public const int FEBRUARY = 1;
        public const int MARCH = 2;
        public const int APRIL = 3;
        public const int MAY = 4;
        public const int JUNE = 5;
        public const int JULY = 6;
        public const int AUGUST = 7;
        public const int SEPTEMBER = 8;
        public const int OCTOBER = 9;
        public const int NOVEMBER = 10;
        public const int DECEMBER = 11;

        #endregion Constants

        #region Constructors

        /// <summary>
        /// Protected constructor; use <see cref="GetInstance"/> to create new instances
        /// </summary>
        protected Calendar()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Sets this Calendar's time from the given date.
        /// </summary>
        /// <param name="date">The new time.</param>
        public abstract void SetTime(Date date);

        /// <summary>
        /// Sets this Calendar's current time from the given long value.
        /// </summary>
        /// <param name="millis">The new time in milliseconds.</param>
        public abstract void SetTimeInMillis(long millis);

        /// <summary>
        /// Returns the value of the given calendar field.
        /// </summary>
        /// <param name="field">The calendar field
        /// <see cref="Calendar.YEAR"/>,
        /// <see cref="Calendar.MONTH"/>,
        /// <see cref="Calendar.WEEK_OF_YEAR"/>,
        /// <see cref="Calendar.DATE"/>,
        /// <see cref="Calendar.DAY_OF_MONTH"/>,
        /// <see cref="Calendar.DAY_OF_WEEK"/>,
        /// <see cref="Calendar.HOUR"/>,
        /// <see cref="Calendar.HOUR_OF_DAY"/>,
        /// <see cref="Calendar.MINUTE"/>,
        /// <see cref="Calendar.SECOND"/>
        /// or <see cref="Calendar.MILLISECOND"/>.
        /// </param>
        /// <returns>The value of the given calendar field.</returns>
        public abstract int Get(int field);

        /// <summary>
        /// Gets the time zone.
        /// </summary>
        /// <returns>The time zone object associated with this calendar.</returns>
        public abstract TimeZone GetTimeZone();

        /// <summary>
        /// Clears a calendar field.
        /// </summary>
        /// <param name="field">
        /// Clears a calendar field to its default value. After calling Clear(i),
        /// <see cref="Calendar.Get(int)">Get(i)</see>
        /// will return the default value. The default values of the fields are
        /// the minimum value of that field, e.g., <c>YEAR=1</c>,<c>MONTH=JANUARY</c>...
        /// </param>
        public abstract void Clear(int field);

        /// <summary>
        /// Sets the values for the calendar fields
        /// <see cref="Calendar.YEAR"/>, <see cref="Calendar.MONTH"/>, <see cref="Calendar.DAY_OF_MONTH"/>,
        /// <see cref="Calendar.HOUR_OF_DAY"/>, <see cref="Calendar.MINUTE"/>, and <see cref="Calendar.SECOND"/>. 
        /// </summary>
        public abstract void Set(int year, int month, int day, int hours, int minutes, int seconds);

        /// <summary>
        /// Sets the given calendar field to the given value.
        /// </summary>
        /// <param name="type">The given field.</param>
        /// <param name="value">The value to be set for the given calendar field.</param>
        public abstract void Set(int type, int value);

        /// <summary>
        /// Sets the values for the fields <see cref="Calendar.YEAR"/>, <see cref="Calendar.MONTH"/>, 
        /// and <see cref="Calendar.DAY_OF_MONTH"/>.
        /// </summary>
        public abstract void Set(int year, int month, int day);

        /// <summary>
        /// Returns a <see cref="Date"/> object representing this Calendar's
        /// time value (millisecond offset from the Epoch).
        /// </summary>
        /// <returns>A <see cref="Date"/> representing the time value</returns>
        public abstract Date GetTime();

        /// <summary>
        /// Adds the given amount to a <c>Calendar</c> field.
        /// </summary>
        /// <param name="field">The field to add on</param>
        /// <param name="value">The amount to add</param>
        public abstract void Add(int field, int value);

        /// <summary>
        /// This method is identical to  <see cref="GetTime"/> except
        /// that it returns a millisecond time value rather than a
        /// <see cref="Date"/>
        /// </summary>
        /// <returns>This calendar's time value, in milliseconds.</returns>
        public abstract long GetTimeInMillis();

        /// <summary>
        /// Not currently implemented in Masquerade. This
        /// flag has no effect on this implementation in this release of
        /// Masquerade, it is retained for compatibility only.
        /// </summary>
        /// <param name="lenient">
        /// <c>true</c> if the lenient mode is to be turned on; <c>false</c> if it
        /// is to be turned off, this parameter is ignored.
        /// </param>
        public abstract void SetLenient(bool lenient);

        /// <summary>
        /// Compares the time field records. Equivalent to comparing result of
        /// conversion to UTC.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>
        /// -1 if this object is before the other, 0 if it's the same (by
        /// equals), 1 if other is greater than this.
        /// </returns>
        /// <exception cref="ArgumentException">the other object is a non-calendar object</exception>
        public abstract int CompareTo(object obj);

        /// <summary>
        /// Gets a GregorianCalendar instance using the default time zone and
        /// locale.
        /// </summary>
        /// <returns>A Calendar</returns>
        public static Calendar GetInstance()
        {
            // Always a GregorianCalendar set to the current time in the default time zone.
            return new GregorianCalendar();
        }

        #endregion Methods

        #region ICloneable Members

        /// <summary>
        /// Returns a calendar with the same values as this calendar
        /// </summary>
        public object Clone()
        {
            // A shallow copy: the time zone object is shared with the clone, while the date value
            // is copied.
            return MemberwiseClone();
        }

        #endregion
    }
}
