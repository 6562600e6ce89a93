using System;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// A time zone, backed by a .NET TimeZoneInfo. Millisecond values are those of Date, counted
	/// from 0001-01-01 UTC.
	/// </summary>
	public class TimeZone
	{
		private readonly TimeZoneInfo zoneInfo;
		private readonly ZoneAdapter zone;

		private TimeZone(TimeZoneInfo zoneInfo)
		{
			this.zoneInfo = zoneInfo;
			this.zone = new ZoneAdapter(zoneInfo);
		}

		public static TimeZone GetDefault()
		{
			return new TimeZone(TimeZoneInfo.Local);
		}

		/// <summary>
		/// An id .NET does not know gives GMT.
		/// </summary>
		public static TimeZone GetTimeZone(String id)
		{
			try
			{
				return new TimeZone(TimeZoneInfo.FindSystemTimeZoneById(id));
			}
			catch (TimeZoneNotFoundException)
			{
				return new TimeZone(TimeZoneInfo.Utc);
			}
			catch (InvalidTimeZoneException)
			{
				return new TimeZone(TimeZoneInfo.Utc);
			}
		}

		/// <summary>
		/// Offset from UTC in milliseconds at the given instant, daylight saving included.
		/// </summary>
		public long GetOffset(long utcMillis)
		{
			DateTime utc = new DateTime(utcMillis * TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
			return (long)zoneInfo.GetUtcOffset(utc).TotalMilliseconds;
		}

		/// <summary>
		/// Converts between UTC and this zone's local time.
		/// </summary>
		internal ZoneAdapter Zone
		{
			get { return zone; }
		}

		public override bool Equals(object obj)
		{
			TimeZone other = obj as TimeZone;
			return other != null && zoneInfo.Equals(other.zoneInfo);
		}

		public override int GetHashCode()
		{
			return zoneInfo.GetHashCode();
		}

		internal sealed class ZoneAdapter
		{
			private readonly TimeZoneInfo zoneInfo;

			internal ZoneAdapter(TimeZoneInfo zoneInfo)
			{
				this.zoneInfo = zoneInfo;
			}

			/// <summary>
			/// The argument is taken as UTC whatever its Kind.
			/// </summary>
			public DateTime ToLocalTime(DateTime utc)
			{
				return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), zoneInfo);
			}

			/// <summary>
			/// The argument is taken as a local time of this zone whatever its Kind.
			/// </summary>
			public DateTime ToUniversalTime(DateTime local)
			{
				return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), zoneInfo);
			}
		}
	}
}
