using System;

using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Instant stored as UTC DateTime ticks (100 ns from year 1), while years and months use
	/// Java-style offsets: year minus 1900, month from 0.
	/// </summary>
	public class Date : IComparable, IConvertible, IFormattable, ICloneable
	{
		private readonly long date;

		public Date()
		{
			// Ticks count from year 1, not the Unix epoch.
			date = DateTime.UtcNow.Ticks;
		}

		public Date(int y, int m, int d)
		{
			// Example: Date(124, 0, 15) is 15 January 2024 local midnight, stored in UTC.
			date = (new DateTime(y + 1900, m + 1, d)).ToUniversalTime().Ticks;
		}

		public Date(long millis)
		{
			// One millisecond is 10,000 ticks, counted from year 1 to match the tick field, not
			// from 1970.
			date = millis*TimeSpan.TicksPerMillisecond;
		}

		public Date(DateTime date)
		{
			// Unspecified kind is treated as local time by ToUniversalTime.
			this.date = (date.ToUniversalTime()).Ticks;
		}

		public Date(DateTime date, TimeZone zone)
		{
			this.date = zone.Zone.ToUniversalTime(date).Ticks;
		}

		///<summary>
		/// Returns a long value which is the ticks value of this
		/// object's contained datetime value.
		///</summary>
		///<returns>
		/// a long value which is the ticks value of this object's
		/// datetime value.
		///</returns>
		public long GetTicks()
		{
			return date;
		}
		
		///<summary>
		/// Returns a long value which is the date/time measured in
		/// milliseconds. 
		///</summary>
		///<returns>
		/// Returns a long value which is the date/time measured in
		/// milliseconds. 
		///</returns>
		public long GetTime()
		{
			// Truncates to whole milliseconds; the inverse of Date(long).
			return date/TimeSpan.TicksPerMillisecond;
		}

		///<summary>
		/// Returns true if this date is before the date specified,
		/// false otherwise.
		///</summary>
		///<param name="right">the right hand side of the inequality</param>
		///<returns>true if this date is before the date specified,
		///false otherwise.</returns>
		public bool Before(Date right)
		{
			return (date < right.date);
		}

		///<summary>
		/// Returns true if this date is after the date specified,
		/// false otherwise.
		///</summary>
		///<param name="right">the right hand side of the inequality</param>
		///<returns>true if this date is after the date specified,
		///false otherwise.</returns>
		public bool After(Date right)
		{
			return (date > right.date);
		}

		public DateTime GetDateTime()
		{
			// Field accessors and formatting use machine local time, so results depend on the host
			// time zone.
			return (new DateTime(date)).ToLocalTime();
		}

		public DateTime GetUtcDateTime()
		{
			return (new DateTime(date));
		}

		public int GetYear()
		{
			// Example: a local year of 2024 returns 124.
			return GetDateTime().Year - 1900;
		}

		public int GetMonth()
		{
			return GetDateTime().Month - 1;
		}
				
		public int GetDate()
		{
			return GetDateTime().Day;
		}

		public long ToUniversalTime()
		{
			// Same result as GetTime: milliseconds since year 1 in UTC.
			return (new DateTime(this.date)).Ticks/TimeSpan.TicksPerMillisecond;
		}


		public int ToInt32(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		public string ToString(IFormatProvider provider)
		{
			return GetDateTime().ToString(provider);
		}

		public long ToInt64(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		[CLSCompliant(false)]
		public ulong ToUInt64(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		public decimal ToDecimal(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		/// <summary>
		/// Converts from the local DateTime, so only types that DateTime converts to will work.
		/// </summary>
		public object ToType(Type conversionType, IFormatProvider provider)
		{
			return Convert.ChangeType(GetDateTime(), conversionType, provider);
		}

		public short ToInt16(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		[CLSCompliant(false)]
		public uint ToUInt32(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		public double ToDouble(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		public DateTime ToDateTime(IFormatProvider provider)
		{
			return GetDateTime();
		}

		[CLSCompliant(false)]
		public sbyte ToSByte(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		public float ToSingle(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		public bool ToBoolean(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		[CLSCompliant(false)]
		public ushort ToUInt16(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		public byte ToByte(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		public char ToChar(IFormatProvider provider)
		{
			throw new InvalidCastException();
		}

		public TypeCode GetTypeCode()
		{
			return TypeCode.DateTime;
		}

		public String ToString(String format, IFormatProvider formatProvider)
		{
			return GetDateTime().ToString(format, formatProvider);
		}
		
		public object Clone()
		{
			return MemberwiseClone();
		}

		public int CompareTo(Object obj)
		{
	    	// A null obj reaches obj.GetType() and throws NullReferenceException.
	    	if (!(obj is Date)) {
	    		throw new ArgumentException(
	    			string.Format("Cannot compare Oracle.Determinations.Masquerade.Util.Date with {0}",
	    				obj.GetType().FullName));
	    	}

    	    Date right = (Date) obj;

    	    return date.CompareTo(right.date);
		}

		public override int GetHashCode()
		{
			// Keeps only the low 32 bits of the tick count; equal dates always hash alike.
			return (int) date;
		}

		public override bool Equals(Object obj) {
	 	  if (this == obj)
	        return true;
	
	      Date d = obj as Date;
	      if (d == null) {
	          return false;
    	  }
      
      	  return date.Equals(d.date);
	   }
	 
	   public override string ToString() {
	      return GetDateTime().ToString();
	   }
	}
}
