using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Local.Temporal;
using TimeZone = Oracle.Determinations.Masquerade.Util.TimeZone;

namespace Oracle.Determinations.Engine.Util {
    /// <summary>
    /// Static helpers that parse and format dates and times as text like 2010-01-05 or 2010-01-05
    /// 14:30:00, building and reading Date values through the engine time zone unless one is passed
    /// in.
    /// </summary>
    public static class HaleyDateFormat
    {
        /// <summary>
        /// Parses a date representation
        /// </summary>
        /// <param name="representation"> Date representation in the format YYYY-MM-DD
        ///                       [HH:MM:SS]
        ///                       Note that the time is optional and if not present is defaulted to 00:00:00
        /// </param>
        /// <returns> Date object </returns>
        public static Date Parse(String representation) {
            // Keeps any time portion, so "2010-01-05 14:30:00" yields that instant and
            // "2010-01-05" yields midnight.
            return Parse(representation, true);
        }

        /// <summary>
        /// Parses a date representation but ignore any time portion of the string
        /// </summary>
        /// <param name="representation"> Date representation in the format YYYY-MM-DD
        ///                       [HH:MM:SS]
        ///                       Note that the time is optional and if not present is defaulted to 00:00:00
        /// </param>
        /// <returns> Date object </returns>
        public static Date ParseDate(String representation) {
            // The time portion is discarded, so "2010-01-05 14:30:00" and "2010-01-05" both yield
            // midnight on that day.
            return Parse(representation, false);
        }

        private static Date Parse(String representation, bool parseOptionalTime) {
            // Trimming first keeps a leading or trailing space from being taken as the date/time
            // separator.
            String[] dateTime = SplitDateTimeTokens(representation.Trim());
            String[] dateTokens = SplitDMYTokens(dateTime[0]);

            int year;
            int month;
            int day;

            // Anything other than exactly three hyphen-separated tokens is rejected, so "2010-01"
            // and "2010-01-05-07" both throw.
            if (dateTokens.Length == 3) {
                year = Integer.ParseInt(dateTokens[0]);
			    month = Integer.ParseInt(dateTokens[1]);
			    day = Integer.ParseInt(dateTokens[2]);
            } else {
                throw new IllegalArgumentException("Date value must contain three tokens separated by hyphens");
            }

            // A time is present only when a space or 'T' split the text, so "2010-01-05T14:30:00"
            // and "2010-01-05 14:30:00" parse the same.
            if (parseOptionalTime && dateTime.Length > 1) {//Contains the time component
                DeterminationsEngineTimeOfDay timeOfDay = ParseTime(dateTime[1]);
                return GetDateTime(year, month, day, timeOfDay.GetHour(), timeOfDay.GetMinute(), timeOfDay.GetSecond());
            }
            else {
                return GetDate(year, month, day);
            }
        }

        ///<summary>
        /// Splits a string into tokens, but assumes the string does not contain quotes.  This method is useful
        /// for splitting date and time values.
        ///</summary>
        ///<param name="dateTime"> the string to tokenize </param>
        ///<returns> a String[] array containing each token. </returns>
        private static String[] SplitDateTimeTokens(String dateTime) {
            // Only the first space or 'T' splits, so "2010-01-05 14:30:00" gives "2010-01-05" and
            // "14:30:00", and anything after a second space stays in the time part.
            int endDate = -1;
            int length = dateTime.Length;
            for (int i = 0; i < length; i++) {
              char c = dateTime[i];
              if (c == ' ' || c == 'T') {
                endDate = i;
                break;
              }
            }
            // No separator means the whole text is the date and the result has a single element.
            if (endDate < 0) {
              String[] result = new String[1];
              result[0] = dateTime;
              return result;
            }
            String[] t = new String[2];
            t[0] = dateTime.Substring(0, endDate);
            t[1] = dateTime.Substring(endDate + 1);
            return t;
        }

        private static String[] SplitDMYTokens(String date) {
            // StringTokenizer returns no empty tokens, so repeated hyphens collapse and
            // "2010--01-05" still gives three tokens.
            StringTokenizer tokenizer = new StringTokenizer(date, "-");
            List tokenList = new ArrayList();
            while (tokenizer.HasMoreTokens()) {
                tokenList.Add(tokenizer.NextToken());
            }
            String[] tokens = new String[tokenList.Size()];
            tokenList.ToArray(tokens);
            return tokens;
        }

        /// <summary>
        /// Same tokenizing as the date split, on ':' instead of '-'.
        /// </summary>
        private static String[] SplitHMSTokens(String time) {
          StringTokenizer tokenizer = new StringTokenizer(time, ":");
          List tokenList = new ArrayList();
          while (tokenizer.HasMoreTokens()) {
            tokenList.Add(tokenizer.NextToken());
          }
          String[] tokens = new String[tokenList.Size()];
          tokenList.ToArray(tokens);
          return tokens;
        }

        public static DeterminationsEngineTimeOfDay ParseTime(String text) {
            String[] hms = SplitHMSTokens(text);
            // Fewer than three fields is rejected; tokens after the third are never read.
            if (hms.Length < 3)
                throw new IllegalArgumentException("Expect time format hh:mm:ss");

            int hour = Integer.ParseInt(hms[0]);
            int minute = Integer.ParseInt(hms[1]);
            int second = Integer.ParseInt(hms[2]);

            // Hours run 0-23, so "24:00:00" throws instead of rolling over to the next day.
            if (hour < 0 || hour > 23)
                throw new IllegalArgumentException("text has incorrect hour (0-23)");
            if (minute < 0 || minute > 59)
                throw new IllegalArgumentException("text has incorrect minute (0-59)");
            if (second < 0 || second > 59)
                throw new IllegalArgumentException("text has incorrect second (0-59)");

            return new DeterminationsEngineTimeOfDay(hour, minute, second);
        }

		/// <summary>
        /// Formats the date portion using the engine time zone.
        /// </summary>
        public static String Format(Date representation) {
			//use the Engine Timezone to display the date
			Calendar gc = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
			gc.SetTime(representation);
			return FormatDate(gc);
        }

        /// <summary>
        /// Pads the digits only, and the sign goes before the zeros: ZeroPad(-5, 3) gives "-005",
        /// ZeroPad(1234, 2) gives "1234".
        /// </summary>
        static String ZeroPad(int value, int precision) {
            StringBuffer sb = new StringBuffer();
            int tempVal = Math.Abs(value);
            if (value < 0) {
                sb.Append('-');
            }
			String valStr = Integer.ToString(tempVal);
			// A precision of zero or less adds no padding.
			if (precision > 0) {
				while (valStr.Length < precision) {
					sb.Append('0');
					--precision;
				}
			}
            sb.Append(valStr);
            return sb.ToString();
        }

        public static String FormatDate(int year, int month, int day) {
			// The "0000" and "00" formats do the padding; FormatDate(5, 3, 7) gives "0005-03-07".
			return String.Format("{0,4}-{1,2}-{2,2}", year.ToString("0000"), month.ToString("00"), day.ToString("00"));
        }

        static String FormatDate(Calendar gc) {
            int Year = gc.Get(Calendar.YEAR);
            // Calendar months are zero-based, so one is added to give 1-12.
            int Month = gc.Get(Calendar.MONTH) + 1;
            int Day = gc.Get(Calendar.DAY_OF_MONTH);
            return FormatDate(Year, Month, Day);
        }

		/// <summary>
		/// Renders the instant in the engine time zone with seconds, for example "2010-01-05
		/// 14:30:00".
		/// </summary>
		public static String FormatDateTime(Date representation) {
			//use the Engine Timezone to display the date
			Calendar gc = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
			gc.SetTime(representation);
			return new StringBuffer().Append(FormatDate(gc)).Append(' ').Append(FormatTime(gc,true)).ToString();
        }

		public static String FormatDateTime(Date representation, bool showSeconds) {
			//use the Engine Timezone to display the date
			Calendar gc = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
			gc.SetTime(representation);
			return new StringBuffer().Append(FormatDate(gc)).Append(' ').Append(FormatTime(gc, showSeconds)).ToString();
		}

		/// <summary>
		/// Same as FormatDateTime with seconds but joined by 'T', for example
		/// "2010-01-05T14:30:00", which Parse accepts back.
		/// </summary>
		public static String FormatDateTimeISO(Date representation) {
		  //use the Engine Timezone to display the date
		  Calendar gc = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
		  gc.SetTime(representation);
		  return new StringBuffer().Append(FormatDate(gc)).Append('T').Append(FormatTime(gc,true)).ToString();
		}

		public static String FormatDateTime(int year, int month, int day, int hour, int minute, int second) {
			return new StringBuffer().Append(FormatDate(year, month, day)).Append(' ').Append(FormatTime(hour, minute, second)).ToString();
		}

		public static String FormatDateTimeISO(int year, int month, int day, int hour, int minute, int second) {
		  return new StringBuffer().Append(FormatDate(year, month, day)).Append('T').Append(FormatTime(hour, minute, second)).ToString();
		}

		/// <summary>
		/// The date text is used as given and is not checked or reformatted.
		/// </summary>
		public static String FormatDateTime(String date, int hour, int minute, int second) {
			return new StringBuffer().Append(date).Append(' ').Append(FormatTime(hour, minute, second)).ToString();
		}

		public static String FormatDateTimeISO(String date, int hour, int minute, int second) {
		  return new StringBuffer().Append(date).Append('T').Append(FormatTime(hour, minute, second)).ToString();
		}

		/// <summary>
		/// The time text is used as given and is not checked or reformatted.
		/// </summary>
		public static String FormatDateTime(int year, int month, int day, String time) {
			return new StringBuffer().Append(FormatDate(year, month, day)).Append(' ').Append(time).ToString();
		}

		public static String FormatDateTimeISO(int year, int month, int day, String time) {
		  return new StringBuffer().Append(FormatDate(year, month, day)).Append('T').Append(time).ToString();
		}

		public static String FormatTime(DeterminationsEngineTimeOfDay timeOfDay) {
			return FormatTime(timeOfDay.GetHour(), timeOfDay.GetMinute(), timeOfDay.GetSecond());
		}

		public static String FormatTime(DeterminationsEngineTimeOfDay timeOfDay, bool showSeconds) {
			return FormatTime(timeOfDay.GetHour(), timeOfDay.GetMinute(), timeOfDay.GetSecond(), showSeconds);
		}

		public static String FormatTime(int hour, int minute, int second) {
			return FormatTime(hour, minute, second, true);
		}

		/// <summary>
		/// Without seconds the result is "hh:mm", for example "09:05".
		/// </summary>
		public static String FormatTime(int hour, int minute, int second, bool showSeconds) {
			if (showSeconds)
				return String.Format("{0,2}:{1,2}:{2,2}", hour.ToString("00"), minute.ToString("00"), second.ToString("00"));
			else
				return String.Format("{0,2}:{1,2}", hour.ToString("00"), minute.ToString("00"));
		}

        static String FormatTime(Calendar gc, bool showSeconds) {
            // HOUR_OF_DAY gives the 24-hour clock value 0-23, matching what ParseTime accepts.
            int Hour = gc.Get(Calendar.HOUR_OF_DAY);
            int Minute = gc.Get(Calendar.MINUTE);
            int Second = gc.Get(Calendar.SECOND);
            return FormatTime(Hour, Minute, Second, showSeconds);
        }

		public static Date GetDate(int year, int month, int day) {
			return GetDate(year, month, day, Engine.INSTANCE.GetTimeZone());
		}

		/// <summary>
		/// Builds midnight of the given day in the given zone, so the same day gives different
		/// instants in different zones.
		/// </summary>
		public static Date GetDate(int year, int month, int day, TimeZone timeZone) {
			Calendar source = new GregorianCalendar(timeZone);
			// With leniency off, an impossible day such as month 2 day 30 throws instead of
			// rolling into March.
			source.SetLenient(false);
			// The month is one-based here and converted to Calendar's zero-based month.
			source.Set(year, month - 1, day, 0, 0, 0);
			// A new calendar starts at the current time, so the milliseconds are cleared;
			// otherwise two dates for the same day would not compare equal.
			source.Clear(Calendar.MILLISECOND);
			return source.GetTime();
		}

		public static Date GetDateTime(int year, int month, int day, int hour, int minute, int second) {
			return GetDateTime(year, month, day, hour, minute, second, Engine.INSTANCE.GetTimeZone());
		}

		/// <summary>
		/// Same rules as GetDate: month is one-based, leniency is off and milliseconds are cleared.
		/// </summary>
		public static Date GetDateTime(int year, int month, int day, int hour, int minute, int second, TimeZone timeZone) {
			Calendar source = new GregorianCalendar(timeZone);
			source.SetLenient(false);
			source.Set(year, month - 1, day, hour, minute, second);
			source.Clear(Calendar.MILLISECOND);
			return source.GetTime();
		}

		/// <summary>
		/// This version of parse uses the DE Engine TimeZone to parse the date representation.
		/// </summary>
		[Obsolete("This method is deprecated", false)]
		public static Date ParseLocal(String representation) {
			return Parse(representation);
		}

		/// <summary>
		/// Formats the date portion using the engine time zone.
		/// </summary>
		[Obsolete("This method is deprecated", false)]
		public static String FormatLocal(Date representation) {
			return Format(representation);
		}
    }
}

namespace Oracle.Determinations.Engine {
	/// <summary>
	/// A class containing supported datatypes.
	/// </summary>
	public sealed class HaleyType
	  {
        /// <summary>
        /// Types are bit flags so that combined types can be formed with OR and tested with
        /// IsCompatible.
        /// </summary>
        public const sbyte BOOLEAN = 1;
        /// <summary>
        /// STATEMENT shares the value of BOOLEAN, so the two cannot be told apart and ToString
        /// gives "boolean" for both.
        /// </summary>
        public const sbyte STATEMENT = 1;
        public const sbyte TEXT = 2;
        public const sbyte NUMBER = 4;
        public const sbyte CURRENCY = 8;
		public const sbyte DATE = 16;
		public const sbyte DATETIME = 64;

		/// <summary>
		/// Data type for time-of-day values.
		/// </summary>
		public const sbyte TIME_OF_DAY = unchecked((sbyte)128);
		/// <summary>
		/// 4 | 8 = 12, the flags of both NUMBER and CURRENCY.
		/// </summary>
		public const sbyte NUMBER_OR_CURRENCY = 4| 8;
        public const sbyte RELATIONSHIP = 32;
        /// <summary>
        /// -1 has every bit set, so IsCompatible(anyType, VARIABLE) is always true.
        /// </summary>
        public const sbyte VARIABLE = unchecked((sbyte)-1);
		/// <summary>
		/// 16 | 64 = 80, the flags of both DATE and DATETIME.
		/// </summary>
		public const sbyte DATE_OR_DATETIME = 16 | 64;

		/// <summary>
		/// Holds only constants and static methods, so it is never instantiated.
		/// </summary>
		private HaleyType() {
        }

        /// <param name="v"> the string to convert </param>
        /// <returns> the byte constant corresponding to the given string
        /// the string must be a valid type keyword</returns>
        public static sbyte FromString(String v) {
            // Matching ignores case, so "Number" and "NUMBER" both give NUMBER; "statement" is not
            // recognised.
            if (JavaString.EqualsIgnoreCase("boolean", v))
			  {
				return BOOLEAN;
			  }
            else if (JavaString.EqualsIgnoreCase("text", v))
			  {
				return TEXT;
			  }
            else if (JavaString.EqualsIgnoreCase("number", v))
			  {
				return NUMBER;
			  }
            else if (JavaString.EqualsIgnoreCase("currency", v))
			  {
				return CURRENCY;
			  }
            else if (JavaString.EqualsIgnoreCase("date", v))
			  {
				return DATE;
			  }
            else if (JavaString.EqualsIgnoreCase("datetime", v))
			  {
				return DATETIME;
			  }
            else if (JavaString.EqualsIgnoreCase("time of day", v) ||
				JavaString.EqualsIgnoreCase("timeofday", v))
			  {
				return TIME_OF_DAY;
			  }
			else
			  {
				// Unknown text, including null, ends here with an exception rather than a default
				// type.
				throw new IllegalArgumentException("Unknown type '" + v + "'");
			  }
        }

        public static bool IsValidType(sbyte type) {
			// RELATIONSHIP and DATE_OR_DATETIME are not in this list, so the method returns false
			// for them.
			if (BOOLEAN == type || TEXT == type || NUMBER == type || CURRENCY == type || DATE == type || DATETIME == type || TIME_OF_DAY == type || NUMBER_OR_CURRENCY == type || VARIABLE == type)
			  {
				return true;
			  }
			return false;
        }

        public static String ToString(sbyte b) {
			// Each case is a constant sbyte, so BOOLEAN and STATEMENT need only one case between
			// them.
			switch (b)
			  {
				case BOOLEAN:
				  return "boolean";
				case TEXT:
				  return "text";
				case NUMBER:
				  return "number";
				case CURRENCY:
				  return "currency";
				case NUMBER_OR_CURRENCY:
				  return "number or currency";
				case DATE:
				  return "date";
				case DATETIME:
				  return "datetime";
				case TIME_OF_DAY:
				  return "time of day";
				case DATE_OR_DATETIME:
				  return "date or datetime";
				case VARIABLE:
				  return "variable";
			  }
			// Any value with no case, such as RELATIONSHIP (32), gives "invalid".
			return "invalid";
        }

        /// <summary>
        /// Determines if the given type can be converted to the given type with no data loss
        /// </summary>
        /// <param name="type"> the given type </param>
        /// <param name="typeCompatibleWith"> determine if this type is compatible with the given type </param>
        /// <returns> True if the given type can be converted to the typeCompatibleWith </returns>
        public static bool IsCompatible(sbyte type, sbyte typeCompatibleWith) {
            // True when every flag of type is also set in typeCompatibleWith: NUMBER (4) with
            // NUMBER_OR_CURRENCY (12) gives 12 & 4 = 4, true; CURRENCY (8) with NUMBER (4) gives
            // 0, false.
            return ((typeCompatibleWith & type) == type);
        }

        /// <summary>
        /// Determine if the given type can be assigned to the given storage type.
        /// This is more than just a type compatible check because currency can be
        /// assigned to numbers.
        /// </summary>
        /// <param name="storageType"> the storage type </param>
        /// <param name="valueType"> the type </param>
        /// <returns> true if the value type is assignable to the storage type </returns>
        public static bool IsAssignable(sbyte storageType, sbyte valueType) {
            // Number and currency storage each accept either type, so a currency value can go into
            // a number attribute and the reverse.
            if (storageType == NUMBER || storageType == CURRENCY) {
                return IsCompatible(valueType, NUMBER_OR_CURRENCY);
            }
            return IsCompatible(valueType, storageType);
        }
    }
}

namespace Oracle.Determinations.Engine {
    /// <summary>
    /// Records which attributes and relationships of one rulebase are dependencies, and separately
    /// those that no rule infers, which are the base data items.
    /// </summary>
    public sealed class DependenciesReport {
        private readonly Rulebase rulebase;
        private readonly DependenciesEntity[] entities;
        private readonly List baseDependencies;

        public DependenciesReport(Rulebase rulebase) {
            this.rulebase = rulebase;
            // Indexed by entity slot; sized one above the entity count so a slot equal to that
            // count still fits.
            entities = new DependenciesEntity[rulebase.GetEntityCount() + 1];
            baseDependencies = new ArrayList();
        }

        public bool IsDependency(RBAttr attr) {
            DependenciesEntity ent = GetEntity(attr.GetEntity());
            // An entity with nothing marked has no entry, which reads as not a dependency.
            return ent != null && ent.IsRelevant(attr);
        }

        public bool IsDependency(Relationship rel) {
            DependenciesEntity ent = GetEntity(rel.GetSourceEntity());
            return ent != null && ent.IsRelevant(rel);
        }

        /// <summary>
        /// Callers get a read-only view; the list changes only through MarkDependency.
        /// </summary>
        public Collection GetBaseDependencies() {
            return Collections.UnmodifiableCollection(baseDependencies);
        }

        public void MarkDependency(RBAttr attr) {
            DependenciesEntity ent = GetOrCreateEntity(attr.GetEntity());
            // Only the first mark of an item does anything, so base dependencies never hold
            // duplicates.
            if (!ent.IsRelevant(attr)) {
                ent.SetRelevant(attr);
                // Items with an influencing rule are inferred, so only those without one are base
                // data.
                if (!attr.HasInfluencingRule()) {
                    baseDependencies.Add(attr);
                }
            }
        }

        public void MarkDependency(Relationship rel) {
            DependenciesEntity ent = GetOrCreateEntity(rel.GetSourceEntity());
            if (!ent.IsRelevant(rel)) {
                ent.SetRelevant(rel);
                if (!rel.HasInfluencingRule()) {
                    baseDependencies.Add(rel);
                }
            }
        }

        private DependenciesEntity GetEntity(Entity ent) {
            // Slots are per rulebase, so an entity from another rulebase would index the wrong
            // entry; it is rejected instead.
            if (ent.GetRulebase() != rulebase) {
                throw new IllegalArgumentException("Entity '" + ent.GetName() + "' does not belong to this rulebase");
            }
            LocalEntity localEnt = (LocalEntity)ent;
            return entities[localEnt.GetSlot()];
        }

        private DependenciesEntity GetOrCreateEntity(Entity ent) {
            if (ent.GetRulebase() != rulebase) {
                throw new IllegalArgumentException("Entity '" + ent.GetName() + "' does not belong to this rulebase");
            }
            int slot = ((LocalEntity)ent).GetSlot();
            DependenciesEntity entDep = entities[slot];
            // Entries are created on first use so entities with no dependencies cost nothing.
            if (entDep == null) {
                entDep = new DependenciesEntity((LocalEntity)ent);
                entities[slot] = entDep;
            }
            return entDep;
        }
    }
}

namespace Oracle.Determinations.Engine {
	/// <summary>
	/// This is an event that is posted by the DecisionEngine that represents an event that has been inferenced.
	/// </summary>
	/// <remarks>
	/// <para>The name of the event is allowed to have spaces.</para>
	/// <para>The parameters of the event are allowed to be mixed with quoted and non-quoted values.</para>
	/// </remarks>
	public abstract class InferencingEvent : EventObject
	  {
        /// <summary>
        /// Name and parameters are null when the event was built from a source alone.
        /// </summary>
        protected internal readonly string m_Name;
        protected internal readonly string m_Parameters;
		protected internal readonly EntityInstance m_ContextEntityInstance;

        private const int INITIAL_STATE = 0;
        private const int TOKEN_STATE = 1;
        private const int QUOTED_TOKEN_STATE = 2;

        /// <summary>
        /// Shared empty result returned for null or empty parameters so no array is allocated.
        /// </summary>
        private static readonly string[] EMPTY_PARAMETER_LIST = new string[0] { };

		/// <summary>
		/// Returns the decision report of the event that was raised.  If the decision report was generated as a result
		/// of "reasoning only about things that are relevant for the inference", the decision report will be "pruned"
		/// to only include relevant attributes and their facts.
		/// </summary>
		/// <returns> the decision report relating to the event that was raised </returns>
		public abstract DecisionReportNode GetDecisionReport();

		/// <summary>
		/// Returns the decision report of the event that was raised.  If the decision report was generated as a result
		/// of "reasoning only about things that are relevant for the inference", the decision report will be "pruned"
		/// to only include relevant attributes and their facts.
		/// </summary>
		/// <param name="flags"> Optional parameters for showing hypothetical attributes and relevant only </param>
		/// <returns> the decision report relating to the event that was raised </returns>
		[Obsolete("This method is deprecated", false)]
		public abstract DecisionReportNode GetDecisionReport(DecisionReportFlag flags);

		/// <summary>
		/// Returns the decision report of the event that was raised.  If the decision report was generated as a result
		/// of "reasoning only about things that are relevant for the inference", the decision report will be "pruned"
		/// to only include relevant attributes and their facts.
		/// </summary>
		/// <param name="options"> Optional parameters for showing hypothetical attributes and relevant only </param>
		/// <returns> the decision report relating to the event that was raised </returns>
		public abstract DecisionReportNode GetDecisionReport(DecisionReportOptions options);

		protected internal InferencingEvent(Object source)
            : base(source) {
			m_Name = null;
			m_Parameters = null;
			m_ContextEntityInstance = null;
		}

		protected internal InferencingEvent(Object source, String name, String parameters, EntityInstance instance)
            : base(source) {
			m_Name = name;
			m_Parameters = parameters;
			m_ContextEntityInstance = instance;
		}
		/// <returns>  the event name </returns>
		public string GetName() {
			return m_Name;
		}
		/// <returns> the event parameters (as a string not the parsed arguments) </returns>
		public string GetParameters() {
			return m_Parameters;
		}
		/// <returns> the private entity instance (only exists for local inferencing events) </returns>
		public virtual EntityInstance GetEntityInstance() {
			return m_ContextEntityInstance;
		}
		/// <returns> an array containing the parsed parameters </returns>
		public virtual string[] GetParsedParameters() {
			// Parameters are split on commas outside double quotes. Leading whitespace of a token
			// is skipped, but quotes and trailing whitespace are kept: a, "b,c" gives "a" and
			// "\"b,c\"".
			if (m_Parameters == null || m_Parameters.Length == 0) {
                return EMPTY_PARAMETER_LIST;
            }

			List l = new ArrayList();

			int length = m_Parameters.Length;
			int state = INITIAL_STATE;
			int lastTokenIndex = 0;

			for (int i = 0; i < length; i++) {
			  char c = m_Parameters[i];
			  switch (state) {
				case INITIAL_STATE:
				  {
					// Moving the start on every character here is what drops leading whitespace:
					// the start stops at the first character that is not whitespace.
					lastTokenIndex = i;
					if (c == '"') {
					  state = QUOTED_TOKEN_STATE;
					} else if (!Character.IsWhitespace(c)) {
					  state = TOKEN_STATE;
					}
				  }
				  break;
				case TOKEN_STATE:
				  {
					// A comma ends the token; the comma itself is left out of it.
					if (c == ',') {
					  l.Add(JavaString.Substring(m_Parameters,lastTokenIndex,i));
					  state = INITIAL_STATE;
					} else if (c == '"') {
					  state = QUOTED_TOKEN_STATE;
					}
				  }
				  break;
				case QUOTED_TOKEN_STATE:
				  {
					// Only a closing quote leaves this state, so commas inside quotes never split.
					if (c == '"') {
					  state = TOKEN_STATE;
					}
				  }
				  break;
				default:
				  throw new IllegalStateException("Parsed parameter tokenizer reached an unexpected state");
			  }
			}
			// The final token has no trailing comma, so it is added after the loop.
			if (lastTokenIndex < length) {
			  l.Add(m_Parameters.Substring(lastTokenIndex));
			}
			String[] result = new String[l.Size()];
			l.ToArray(result);
			return result;

		}
	} // end class InferencingEvent
}

namespace Oracle.Determinations.Engine.Local {
	/// <summary>
	/// A class containing inferencing event information
	/// </summary>
	public sealed class LocalInferencingEvent : InferencingEvent {
        /// <summary>
        /// The rule that fired this event; the decision report is built by backward chaining from
        /// it.
        /// </summary>
        private AbstractRule m_RuleInferred;

        /// <summary>
        /// Built this way the event has no entity instance, so every GetDecisionReport overload
        /// returns null.
        /// </summary>
        public LocalInferencingEvent(Object source)
            : base(source) {
		}

		internal LocalInferencingEvent(Object source, String name, String parameters, AbstractRule eventRule, LocalEntityInstance instance)
            : base(source, name, parameters, instance) {
			m_RuleInferred = eventRule;
		}

		public override DecisionReportNode GetDecisionReport() {
		  // The parameterless form reports relevant items only.
		  return GetDecisionReport(DecisionReportOptions.RELEVANT);
		}

		[Obsolete("This method is deprecated", false)]
		public override DecisionReportNode GetDecisionReport(DecisionReportFlag flags) {
			if (flags == null) {
				throw new IllegalArgumentException("decision report flags cannot be null");
			}
			// Any flag other than RELEVANT gives a report that is not limited to relevant items.
			DecisionReportOptions options = DecisionReportOptions.Relevant(flags == DecisionReportFlag.RELEVANT);
			return GetDecisionReport(options);
		}

		public override DecisionReportNode GetDecisionReport(DecisionReportOptions options) {
			// Checked before the options, so an event without an instance returns null even for
			// null options.
			if (m_ContextEntityInstance == null) {
				return null;
			}
			if (options == null) {
				throw new IllegalArgumentException("decision report options cannot be null");
			}
			options.Validate();

			// Start, chain and end must run in this order; the root node is read only after the
			// chain has ended.
			DecisionReporter rep = new DecisionReporter(options, true);
			LocalEntityInstance pvtInstance = (LocalEntityInstance) m_ContextEntityInstance;
			rep.StartBackwardChain(pvtInstance);
			// The relevance window comes from the options, so only that date range is reasoned
			// about.
			m_RuleInferred.BackwardChain(pvtInstance, rep, new Relevance(options.GetStartDate(), options.GetEndDate()));
			rep.EndBackwardChain();
			return rep.GetRootNode();
		}
	}
}

namespace Oracle.Determinations.Engine.Local {
    /// <summary>
    /// Collects the attributes and relationships that are used by the rules
    /// passed through this visitor.
    /// </summary>
    public sealed class RuleDependencyFinder : ExpressionVisitor {
		/// <summary>
		/// Holds RBAttrs and Relationships together; being a set, each is recorded once however
		/// many rules use it.
		/// </summary>
		private Set usedObjects = new HashSet();

		/// <returns>
		/// An Immutable set of RBAttrs and Relationships from all the rules that have passed through this visitor
		/// </returns>
		public Set GetUsedObjects() {
		  return Collections.UnmodifiableSet(usedObjects);
		}

		/// <summary>
		/// Add any ExpressionAttributeRef and ExpressionCurrentDate RBAttrs found during this function_
		/// </summary>
		/// <param name="expr"> the expression to visit_</param>
		/// <param name="arg"> the optional argument</param>
		public override void VisitExpression(Expression expr, Object arg) {
		  // Current date and current time references count as uses of their date attributes, so
		  // rules using them depend on those attributes.
		  if (expr is ExpressionAttributeRef) {
			AddAttribute(((ExpressionAttributeRef) expr).GetAttribute());
		  } else if (expr is ExpressionCurrentDate) {
			AddAttribute(((ExpressionCurrentDate) expr).GetCurrentDateAttribute());
		  } else if (expr is ExpressionCurrentTime) {
			AddAttribute(((ExpressionCurrentTime) expr).GetCurrentDateTimeAttribute());
		  }
		  // Children are always visited, so references nested inside other expressions are found
		  // too.
		  expr.AcceptChildren(this, arg);
		}

		private void AddAttribute(RBAttr attr) {
		  usedObjects.Add(attr);
		}

		/// <summary>
		/// Add the relationship to our list of used objects and if the target is hypothetical.
		/// If there are objects that contain the real relationship that contains this hypothetical
		/// we need to add them to the list too.
		/// </summary>
		/// <param name="relationship"> The relationship that we are considering visiting </param>
		/// <param name="hypotheticalTargets"> true if the the targetEntity is hypothetical for this relationship </param>
		/// <param name="arg"> the optional argument - not used </param>
		/// <returns> This method will always return true, because the super class will return false if an entity is
		/// hypothetical.
		/// </returns>
		public override bool EnterRelationship(Relationship relationship, bool hypotheticalTargets, Object arg) {
		  // Add returns false when the relationship is already held, which stops the containment
		  // chain from being walked again.
		  if (usedObjects.Add(relationship)) { //Only want to continue if we haven't already processed this relationship
			if (hypotheticalTargets && !relationship.IsContainmentRelationship()) { //Only want to bring in spanned relationships if the target is hypothetical
			  //We don't need to worry about spanned relationships in the containment relationships because they are create and exist on their own
			  Relationship containRel = relationship.GetTargetEntity().GetContainingRelationship();
			  // Walks up the containment chain to the top, adding each containing relationship so
			  // the hypothetical target can be reached.
			  while (containRel != null) {
				usedObjects.Add(containRel);
				containRel = containRel.GetSourceEntity().GetContainingRelationship();
			  }
			}
		  }
		  // Returning true always goes on into the relationship, including hypothetical targets.
		  return true;
		}
	}
}

namespace Oracle.Determinations.Util.Xds
{
	/// <summary>
	/// Used to hold information about a decision report including
	/// what entity instance the report is at and what attribute
	/// or relationship is the root of the report tree
	/// </summary>
	public sealed class DecisionReportData : Serializable {
		private readonly EntityInstanceData m_EntityInstanceData;
		private readonly String m_AttributeName;
		private readonly String m_RelationshipName;
		private bool m_RelevantOnly = false;
		private readonly ChangePointDate m_RelevantStart;
		private readonly ChangePointDate m_RelevantEnd;
	    private DecisionReportNodeData m_RootNode;

		/// <summary>
		/// The name is the root attribute name or the root relationship name depending on type; any
		/// other type throws.
		/// </summary>
		internal DecisionReportData(EntityInstanceData entInstData, String name, DecisionReportNodeType type, ChangePointDate relevantStart, ChangePointDate relevantEnd) {
			m_EntityInstanceData = entInstData;
			if (type == DecisionReportNodeType.RBAttr) {
				m_AttributeName = name;
				m_RelationshipName = null;
			}
			else if (type == DecisionReportNodeType.Relationship) {
				m_RelationshipName = name;
				m_AttributeName = null;
			}
			else {
				throw new IllegalArgumentException("Cannot construct decision report data about the type " + type.GetDescription());
			}
			m_RootNode = new DecisionReportNodeData(entInstData, type, name, relevantStart, relevantEnd);
			m_RelevantStart = relevantStart;
			m_RelevantEnd = relevantEnd;
		}

		//
		//  Accessors
		//
		public EntityInstanceData GetEntityInstance() {
			return m_EntityInstanceData;
		}

		public String GetAttributeName() {
			return m_AttributeName;
		}

		public String GetRelationshipName() {
			return m_RelationshipName;
		}

		public DecisionReportNodeType GetDecisionReportType() {
			// The type is inferred from which name is set, so an attribute report is one with no
			// relationship name.
			if (m_RelationshipName == null) {
				return DecisionReportNodeType.RBAttr;
			}
			else {
				return DecisionReportNodeType.Relationship;
			}
		}

		public bool GetRelevantOnly() {
			return m_RelevantOnly;
		}

		public void SetRelevantOnly(bool relevantOnly) {
			m_RelevantOnly = relevantOnly;
		}

		public ChangePointDate GetRelevantStartDate() {
			return m_RelevantStart;
		}

		public ChangePointDate GetRelevantEndDate() {
			return m_RelevantEnd;
		}

		public DecisionReportNodeData GetRootNode() {
			return m_RootNode;
		}

		public void SetRootNode(DecisionReportNodeData value) {
			m_RootNode = value;
		}

		/// <summary>
		/// Compares the instance label rather than the instance object, and the root node is left
		/// out, so reports about the same item and window are equal whatever their trees hold.
		/// </summary>
		public override bool Equals(Object o) {
			if (this == o)
			  {
				return true;
			  }
			if (!(o is DecisionReportData))
			  {
				return false;
			  }

			DecisionReportData data = (DecisionReportData) o;

			if (m_RelevantOnly != data.m_RelevantOnly)
			  {
				return false;
			  }
			if (!m_EntityInstanceData.GetInstanceLabel().Equals(data.m_EntityInstanceData.GetInstanceLabel()))
			  {
				return false;
			  }
			if (m_AttributeName != null ?!m_AttributeName.Equals(data.m_AttributeName) : data.m_AttributeName != null)
			  {
				return false;
			  }
			if (m_RelationshipName != null ?!m_RelationshipName.Equals(data.m_RelationshipName) : data.m_RelationshipName != null)
			  {
				return false;
			  }
			if (!m_RelevantStart.Equals(data.m_RelevantStart))
			  {
				return false;
			  }
			if (!m_RelevantEnd.Equals(data.m_RelevantEnd))
			  {
				return false;
			  }

			return true;
		}

		/// <summary>
		/// Uses the same fields as Equals, so equal reports give equal hash codes.
		/// </summary>
		public override int GetHashCode()
		  {
			int result = m_EntityInstanceData.GetInstanceLabel().GetHashCode();
			result = 31 * result + (m_AttributeName != null ? m_AttributeName.GetHashCode() : 0);
			result = 31 * result + (m_RelationshipName != null ? m_RelationshipName.GetHashCode() : 0);
			result = 31 * result;
			result = 31 * result + (m_RelevantOnly ? 1 : 0);
			result = 31 * result;
			result = 31 * result + m_RelevantStart.GetHashCode();
			result = 31 * result + m_RelevantEnd.GetHashCode();
			return result;
		  }

		public EntityInstanceData EntityInstance {
			get { return GetEntityInstance(); }
		}

		public string AttributeName {
			get { return GetAttributeName(); }
		}

		public string RelationshipName {
			get { return GetRelationshipName(); }
		}

		public DecisionReportNodeType DecisionReportType {
			get { return GetDecisionReportType(); }
		}

		public bool RelevantOnly {
			get { return GetRelevantOnly(); }
			set { SetRelevantOnly(value); }
		}

		public ChangePointDate RelevantStartDate {
			get { return GetRelevantStartDate(); }
		}

		public ChangePointDate RelevantEndDate {
			get { return GetRelevantEndDate(); }
		}

		public DecisionReportNodeData RootNode {
			get { return GetRootNode(); }
			set { SetRootNode(value); }
		}
	}
}
