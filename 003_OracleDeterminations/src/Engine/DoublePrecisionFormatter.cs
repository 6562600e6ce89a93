/*
 * Formats number and currency values as text. A null value is shown as "unknown" and
 * Uncertain.INSTANCE as "uncertain". A Double of a numeric type goes through Round before
 * ToString. The constructor is private, so callers use the shared INSTANCE.
 */
using System;
using Serializable = Oracle.Determinations.Masquerade.IO.Serializable;
using Map = Oracle.Determinations.Masquerade.Util.Map;
namespace Oracle.Determinations.Engine
{

	using Double = Oracle.Determinations.Masquerade.Lang.Double;
	using Number = Oracle.Determinations.Masquerade.Lang.Number;

	public class DoublePrecisionFormatter : Formatter, Serializable
	{
		public virtual void Initialize(Map properties)
		{
		}
		
		public virtual bool CanFormatType(sbyte type)
		{
			return (type == HaleyType.NUMBER || type == HaleyType.CURRENCY);
		}
		
		public virtual bool CanFormatTemporal()
		{
			return false;
		}
		
		public virtual System.String GetFormattedValue(sbyte type, System.Object value, RBAttr attr)
		{
			if(value == null)
			{
				return "unknown";
			}
			else if(value == Uncertain.INSTANCE)
			{
				return "uncertain";
			}
			
			// The bitwise test accepts either the NUMBER or the CURRENCY flag; any other value,
			// including a non-Double number, falls through to its own ToString.
			if((type & HaleyType.NUMBER_OR_CURRENCY) != 0)
			{
				if(value is Double)
				{
					return Round((Double)value).ToString();
				}
			}
			
			return value.ToString();
		}
		
		/*
		 * Round a double at the first decimal place where it becomes whole,
		 * looking no further than the maximum integer limit
		 */
		public static Double Round(Double value)
		{
			double dVal = value.DoubleValue();
			if(System.Math.Floor(dVal) == dVal)
			{
				return value;
			}
			double precision = 1;
			double dTemp = dVal;
			// The value is scaled by ten until it is whole. For example, 2.5 becomes 25 with
			// precision 10, and Truncate(25.5) / 10 gives 2.5 back. A value already at or above
			// MAX_INTERGER is not scaled and is rounded to a whole number.
			while(dTemp < MAX_INTERGER)
			{
				if(Truncate(dTemp) == dTemp)
				{
					break;
				}
				dTemp *= 10;
				precision *= 10;
			}
			
			return new Double(Truncate(dTemp + 0.5) / precision);
		}
		
		private static double Truncate(double d)
		{
			return System.Math.Truncate(d);
		}
		
		public static readonly DoublePrecisionFormatter INSTANCE = new DoublePrecisionFormatter();
		private const double MAX_INTERGER = 100000000000d;
		
		private DoublePrecisionFormatter()
		{
		}
	}
}
