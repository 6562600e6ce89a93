/*
 * Turns engine values into display strings for one locale. Date, time and number formats are
 * costly to build, so a static lookup keyed by the locale's string form holds one set of
 * prototypes per locale. That set is built on first use, under a lock, and shared by every
 * formatter for that locale. Each request clones a prototype. GetFormattedValue picks a format by
 * testing the type flags in a fixed order, and it calls itself again through FormatTemporalValue
 * for values that change over time.
 */
using System;

using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Text;

namespace Oracle.Determinations.Engine.Local {
	
	/// <summary>
	/// A Formatter class that is locale sensitive (i.e. significant length of time needed to create).
	/// </summary>
	public sealed class LocaleFormatter : Formatter, Serializable {
		/// <summary>
		/// Type codes are bit flags tested with &amp;; because the checks run in order, a type with
		/// several bits set is formatted by the first branch that matches.
		/// </summary>
		private const sbyte TYPE_BOOLEAN = 1;
		private const sbyte TYPE_TEXT = 2;
		private const sbyte TYPE_CURRENCY = 8;
		private const sbyte TYPE_DATE = 16;
		private const sbyte TYPE_DATETIME = 64;
		/// <summary>
		/// As an sbyte, -128 is the top bit alone, so the time-of-day test checks only that bit.
		/// </summary>
		private const sbyte TYPE_TIMEOFDAY = -128;

		/// <summary>
		/// Keyed by Locale.ToString(), so locales with the same string form share one prototype
		/// set.
		/// </summary>
		private static readonly Map m_FormattersLookup = new HashMap();

		private readonly FormatterPrototypes m_formatterPrototypes;

		private class FormatterPrototypes {
			private readonly Locale locale;

			private readonly DateFormat dateFormat;
			private readonly DateFormat dateTimeFormat;
			private readonly DateFormat dateTimeFormatShort;
			private readonly DateFormat timeFormat;
			private readonly DateFormat timeFormatShort;
			private readonly NumberFormat numberFormat;
			private readonly NumberFormat currencyFormat;

			public FormatterPrototypes(Locale l) {
				locale = l;
				dateFormat    = DateFormat.GetDateInstance(DateFormat.SHORT, locale);

				dateTimeFormat    = DateFormat.GetDateTimeInstance(DateFormat.SHORT, DateFormat.LONG, locale);
				dateTimeFormatShort    = DateFormat.GetDateTimeInstance(DateFormat.SHORT, DateFormat.SHORT, locale);

				timeFormat        = DateFormat.GetTimeInstance(DateFormat.LONG, locale);
				timeFormatShort    = DateFormat.GetTimeInstance(DateFormat.SHORT, locale);

				numberFormat    = NumberFormat.GetInstance(locale);
				currencyFormat = NumberFormat.GetCurrencyInstance(locale);
			}

			public virtual Locale GetLocale() {
				return locale;
			}

			/// <summary>
			/// Each getter returns a clone, so a caller's formatting never touches the shared
			/// prototype.
			/// </summary>
			public virtual DateFormat GetDateFormat() {
				return (DateFormat)dateFormat.Clone();
			}
			public virtual DateFormat GetDateTimeFormat() {
				return (DateFormat)dateTimeFormat.Clone();
			}

			public virtual DateFormat GetDateTimeFormatShort() {
				return (DateFormat)dateTimeFormatShort.Clone();
			}

			public virtual DateFormat GetTimeFormat() {
				return (DateFormat)timeFormat.Clone();
			}
			public virtual DateFormat GetTimeFormatShort() {
				return (DateFormat)timeFormatShort.Clone();
			}

			public virtual NumberFormat GetNumberFormat() {
				return (NumberFormat)numberFormat.Clone();
			}
			public virtual NumberFormat GetCurrencyFormat() {
				return (NumberFormat)currencyFormat.Clone();
			}
		}

		private readonly LocalizedText m_Text;

		internal LocaleFormatter(Locale l, LocalizedText text) {
			m_formatterPrototypes = GetPrototypes(l);
			m_Text = text;
		}

		private static FormatterPrototypes GetPrototypes(Locale l) {
			FormatterPrototypes formatterPrototypes;
			// The lookup and the insert happen under one lock, so two threads asking for a new
			// locale still store only one prototype set.
			lock(m_FormattersLookup) {
				formatterPrototypes = (FormatterPrototypes)m_FormattersLookup.Get(l.ToString());
				if (formatterPrototypes == null) {
					formatterPrototypes = new FormatterPrototypes(l);
					m_FormattersLookup.Put(l.ToString(),formatterPrototypes);
				}
			}
			return formatterPrototypes;
		}

		public void Initialize(Map properties) {}
	
		public bool CanFormatTemporal() {
			return true;
		}

		public bool CanFormatType(sbyte type) {
			return true;
		}

		public string GetFormattedValue(sbyte type, object value, RBAttr attr) {
			// Null and Uncertain are caught before any type test, so every type gets localized
			// unknown or uncertain text for them.
			if (value == null) {
				return m_Text.GetUnknown(type);
			}
			
			if (value == Uncertain.INSTANCE) {
				return m_Text.GetUncertain(type);
			}
			
			if (value is TemporalValue) {
				return FormatTemporalValue((TemporalValue) value, attr);
			}
			
			if ((type & TYPE_TEXT) != 0) {
				if (attr != null && attr.IsGenderAttribute()) {
					// Only the exact strings male and female are localized; any other value of a
					// gender attribute falls through to its raw text.
					if (value.ToString().Equals("male")) {
 						return m_Text.GetMale();
					} else if (value.ToString().Equals("female")) {
		 				return m_Text.GetFemale();
					}
					// Otherwise we fall back on default text attr
				}
				return value.ToString();
			}
			
			if ((type & TYPE_BOOLEAN) != 0) {
				if(((Oracle.Determinations.Masquerade.Lang.Boolean) value).BooleanValue())
					return m_Text.GetTrue();
				else
					return m_Text.GetFalse();				
			}
			
			if ((type & TYPE_DATE) != 0) {
				return m_formatterPrototypes.GetDateFormat().Format(value);
			}
			
			if ((type & TYPE_DATETIME) != 0) {
				// Without an attribute, seconds are shown with the long time style; the short
				// style is used only when the attribute turns seconds off.
				if (attr == null || attr.IsDisplaySeconds()) {
					return m_formatterPrototypes.GetDateTimeFormat().Format(value);
				} else {
					return m_formatterPrototypes.GetDateTimeFormatShort().Format(value);
				}
			}
			
			if ((type & TYPE_TIMEOFDAY) != 0) {
				DeterminationsEngineTimeOfDay tod = (DeterminationsEngineTimeOfDay) value;
				// A new calendar starts at the current moment, and then its time fields are
				// overwritten; the date part does not matter because only a time format renders
				// it.
				Calendar calendar = new GregorianCalendar();
				calendar.Set(Calendar.HOUR_OF_DAY, tod.GetHour());
				calendar.Set(Calendar.MINUTE, tod.GetMinute());
				calendar.Set(Calendar.SECOND, tod.GetSecond());
				calendar.Set(Calendar.MILLISECOND, 0);
				if (attr == null || attr.IsDisplaySeconds()) {
					return m_formatterPrototypes.GetTimeFormat().Format(calendar.GetTime());
				} else {
					return m_formatterPrototypes.GetTimeFormatShort().Format(calendar.GetTime());
				}
			}
			
			// Every other flag has already returned, so whatever reaches here is cast to Number;
			// currency is tested before the unformatted option, so it always gets the locale
			// currency format.
			Number number = (Number) value;
			if ((type & TYPE_CURRENCY) != 0) {
				return m_formatterPrototypes.GetCurrencyFormat().Format(number);
			}
			
			if (attr != null && attr.IsDisplayUnformatted()) {
				return TrivialFormatter.GetUnformattedValue(type, value, attr);
			}
			
			return m_formatterPrototypes.GetNumberFormat().Format(number);
		}

		private string FormatTemporalValue(TemporalValue tv, RBAttr attr) {
            // attr is dereferenced for its value type, so a temporal value needs a non-null
            // attribute; for example, 5 changing to 7 on date D gives {5, 7 from D}.
            StringBuffer sb = new StringBuffer();
            sb.Append('{');
            sb.Append(GetFormattedValue(attr.GetValueType(), tv.ValueAtDate(null), attr));

            // everything after the first time point
            if (tv.Size() > 1) {
            	// Change points from index 1 on are each written as the value and then the
            	// short-format date it starts from.
            	DateFormat dateFormat = m_formatterPrototypes.GetDateFormat();
                for (int i=1;i<tv.Size();i++) {
                    string date = dateFormat.Format(tv.GetDate(i).ToEngineDate());
                    string val = GetFormattedValue(attr.GetValueType(), tv.GetValue(i), attr);
                    sb.Append(", ");
                    sb.Append(val);
                    sb.Append(" from ");
                    sb.Append(date);
                }
            }
            sb.Append('}');
            return sb.ToString();
		}
	}
}
