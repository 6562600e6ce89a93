/*
 * Wraps one immutable Int32 as a Number and provides Java-style parsing, formatting, widening and
 * narrowing accessors, and the IConvertible-style To* overrides. The string constructor,
 * ParseInt(String) and the ToString overloads without a provider all use the invariant culture. A
 * framework ArgumentNullException is rethrown as NullPointerException, and any other parse failure
 * is rethrown as NumberFormatException. Equality, hashing and ordering all come from the wrapped
 * value alone.
 */
using System;
using System.Globalization;

namespace Oracle.Determinations.Masquerade.Lang
{
	/// <summary>
	/// Integer
	/// </summary>
	/// <since>10 Nov 2005</since>
    public sealed class Integer : Number
	{
        /// <summary>
        /// MIN_VALUE
        /// </summary>
        public const Int32 MIN_VALUE = -2147483648;

        /// <summary>
        /// MAX_VALUE
        /// </summary>
        public const Int32 MAX_VALUE = 2147483647;
		/// <summary>
		/// The wrapped number is set once in a constructor and never changed afterwards, so
		/// instances can be shared.
		/// </summary>
		private readonly Int32 value;

		/// <summary>
		/// Integer
		/// </summary>
		public Integer()
		{
			value = 0;
		}

		/// <summary>
		/// Integer
		/// </summary>
		/// <param name="val"></param>
		public Integer(Int32 val)
		{
			value = val;
		}

        /// <param name="val"></param>
        public Integer(double val)
        {
            // The cast drops the fraction toward zero, so 3.9 becomes 3 and -3.9 becomes -3.
            value = (Int32)val;
        }

        /// <summary>
		/// Integer
		/// </summary>
		/// <param name="val"></param>
		public Integer(String val)
		{
			// Int32.Parse with only a provider uses NumberStyles.Integer, which accepts
			// surrounding whitespace and a leading sign: " -42 " gives -42.
			try
			{
				value = Int32.Parse(val,
                    CultureInfo.InvariantCulture.NumberFormat);
			}
			catch(ArgumentNullException e)
			{
				throw new NullPointerException(e.Message, e);
			}
			catch(Exception e)
			{
				// This covers both badly formed text and values past the Int32 range, such as
				// "2147483648".
				throw new NumberFormatException(e.Message, e);
			}
		}

		/// <summary>
		/// IntValue
		/// </summary>
		/// <returns></returns>
		public override Int32 IntValue()
		{
			return value;
		}

        /// <summary>
        /// DoubleValue
        /// </summary>
        public override double DoubleValue()
        {
            return value;
        }

		/// <summary>
        /// LongValue
		/// </summary>
		/// <returns></returns>
		public override Int64 LongValue()
		{
			return value;
		}

		/// <summary>
        /// FloatValue
		/// </summary>
		/// <returns></returns>
        public override Single FloatValue()
		{
			// A float holds 24 bits of precision, so large values can round: 16777217 comes back
			// as 16777216.
			return value;
		}

		/// <summary>
		/// ShortValue
		/// </summary>
		/// <returns></returns>
		public override Int16 ShortValue()
		{
			// In the default unchecked context, narrowing keeps only the low 16 bits, so 70000
			// becomes 4464.
			return (Int16)value;
		}

		/// <summary>
		/// parseInt
		/// </summary>
		/// <param name="token"></param>
		/// <returns></returns>
        /// <exception cref="NumberFormatException"></exception>
        public static Int32 ParseInt(String token)
		{
			try
			{
				return Int32.Parse(token, NumberStyles.Integer,
                    CultureInfo.InvariantCulture.NumberFormat);
			}
			catch (ArgumentNullException anoe)
			{
				throw new NullPointerException(anoe.Message, anoe);
			}
			catch (Exception e)
			{
				throw new NumberFormatException(e.Message, e);
			}
		}

		/// <summary>
		/// parseInt
		/// </summary>
		/// <param name="token"></param>
		/// <param name="radix"></param>
		/// <returns></returns>
		/// <exception cref="NumberFormatException"></exception>
		public static Int32 ParseInt(String token, Int32 radix)
		{
			try
			{
				// Convert.ToInt32 accepts only radix 2, 8, 10 or 16. Any other radix throws
				// ArgumentException, which the catch below turns into NumberFormatException.
				// Outside base 10 the text is read as two's complement, so "ffffffff" with radix
				// 16 gives -1 instead of overflowing.
				return Convert.ToInt32(token, radix);
			}
			catch (ArgumentNullException anoe)
			{
				throw new NullPointerException(anoe.Message, anoe);
			}
			catch (Exception e)
			{
				throw new NumberFormatException(e.Message, e);
			}
		}

		/// <summary>
		/// valueOf
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		/// <exception cref="NumberFormatException"></exception>
		public static Integer ValueOf(String s)
		{
			return new Integer(s);
		}

		/// <summary>
		/// valueOf
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		public static Integer ValueOf(Int32 i)
		{
			return new Integer(i);
		}

		/// <summary>
		/// ToString
		/// </summary>
		/// <returns></returns>
		public override String ToString()
		{
            return value.ToString(CultureInfo.InvariantCulture.NumberFormat);
		}

		/// <summary>
		/// ToString
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static String ToString(Int32 value)
		{
            return value.ToString(CultureInfo.InvariantCulture.NumberFormat);
		}

		/// <summary>
		/// ToHexString
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static String ToHexString(Int32 value)
		{
            // The "x" format writes lowercase hex of the two's-complement bits, so 255 gives "ff"
            // and -1 gives "ffffffff".
            return value.ToString("x", CultureInfo.InvariantCulture.NumberFormat);
		}

		/// <summary>
		/// GetHashCode
		/// </summary>
		/// <returns></returns>
		public override Int32 GetHashCode()
		{
			// Returning the value itself gives equal Integers equal hash codes, which keeps
			// hashing consistent with Equals.
			return value;
		}

		/// <summary>
		/// Equals
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(Object obj)
		{
			if(this == obj)
			{
				return true;
			}
			// A null argument or any other type ends up here as not equal, even a boxed Int32
			// holding the same number.
			var i = obj as Integer;
			if(i == null)
			{
				return false;
			}

			return value == i.value;
		}

        /// <param name="obj"></param>
        /// <returns></returns>
        public override int CompareTo(object obj)
        {
            // Only another Integer can be compared, and any other type is rejected with an
            // ArgumentException that names that type.
            if (!(obj is Integer))
            {
                throw new ArgumentException(String.Format(
                    "Cannot compare Oracle.Determinations.Masquerade.Lang.Integer " +
                    "with {0}", obj.GetType().FullName));
            }

            Integer i = (Integer)obj;
            return value.CompareTo(i.value);
        }

		[CLSCompliant(false)]
		public override ulong ToUInt64(IFormatProvider provider)
		{
			// Here and in the other narrowing conversions below, Convert checks the range and
			// throws OverflowException, for example for a negative value to ulong or for 200 to
			// sbyte.
			return Convert.ToUInt64(value);
		}

		[CLSCompliant(false)] 
		public override sbyte ToSByte(IFormatProvider provider)
		{
			return Convert.ToSByte(value);
		}

		public override double ToDouble(IFormatProvider provider)
		{
			return Convert.ToDouble(value);
		}

		public override DateTime ToDateTime(IFormatProvider provider)
		{
			// An integer has no meaning as a date, so this conversion always fails.
			throw new InvalidCastException();
		}

		public override float ToSingle(IFormatProvider provider)
		{
			return Convert.ToSingle(value);
		}

		public override bool ToBoolean(IFormatProvider provider)
		{
			// Any nonzero value converts to true, and zero converts to false.
			return Convert.ToBoolean(value);
		}

		public override int ToInt32(IFormatProvider provider)
		{
			return value;
		}

		[CLSCompliant(false)]
		public override ushort ToUInt16(IFormatProvider provider)
		{
			return Convert.ToUInt16(value);
		}

		public override short ToInt16(IFormatProvider provider)
		{
			return Convert.ToInt16(value);
		}

		public override string ToString(IFormatProvider provider)
		{
			// Unlike the parameterless ToString, this overload uses the caller's provider instead
			// of the invariant culture.
			return value.ToString(provider);
		}

		public override byte ToByte(IFormatProvider provider)
		{
			return Convert.ToByte(value);
		}

		public override char ToChar(IFormatProvider provider)
		{
			// Values outside 0 through 65535 cannot be a char, so Convert throws OverflowException
			// for them.
			return Convert.ToChar(value);
		}

		public override long ToInt64(IFormatProvider provider)
		{
			return Convert.ToInt64(value);
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Int32;
		}

		public override decimal ToDecimal(IFormatProvider provider)
		{
			return Convert.ToDecimal(value);
		}

		public override Object ToType(Type conversionType, IFormatProvider provider)
		{
			return Convert.ChangeType(value, conversionType, provider);
		}

		[CLSCompliant(false)]
		public override uint ToUInt32(IFormatProvider provider)
		{
			return Convert.ToUInt32(value);
		}

		public override String ToString(string format, IFormatProvider formatProvider)
		{
			return value.ToString(format, formatProvider);
		}
	}
}
