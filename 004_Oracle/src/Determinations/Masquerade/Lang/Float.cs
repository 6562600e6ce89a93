/*
 * Boxes one float as a Number: it parses text, converts to the other numeric types, tests for NaN
 * and infinity, and formats whole values with a trailing ".0". It also implements the IConvertible
 * members the base type declares. A constructor sets the value once and it never changes. Parse
 * failures come out as NullPointerException or NumberFormatException, with the .NET exception kept
 * as the inner one.
 */
using System;
using System.Globalization;

namespace Oracle.Determinations.Masquerade.Lang
{
    public class Float : Number
    {
        public const float POSITIVE_INFINITY = float.PositiveInfinity;
        public const float NEGATIVE_INFINITY = float.NegativeInfinity;
        public const float NaN = float.NaN;

        /// <summary>
        /// Readonly, so each instance holds one value for its whole life, and every conversion and
        /// comparison reads it.
        /// </summary>
        private readonly float value;

        public Float() { value = 0; }
        public Float(float value) { this.value = value; }
        /// <summary>
        /// Reads the invariant form first, with no group separators, so "1.5" is 1.5 in every
        /// culture; only when that throws FormatException is the current culture tried.
        /// </summary>
        public Float(String val)
        {
            // The outer handlers see the results of both parses. A null input reaches them
            // directly as ArgumentNullException, without the culture retry. Any other failure,
            // from the second parse or one from the first that is not a FormatException, becomes
            // NumberFormatException.
            try
            {
                try
                {
                    value = float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat);
                }
                catch (FormatException)
                {
                    value = float.Parse(val);
                }
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
            catch (Exception e)
            {
                throw new NumberFormatException(e.Message, e);
            }
        }

        /// <summary>
        /// These casts truncate toward zero: 2.7 gives 2 and -2.7 gives -2. ToInt32 further down
        /// rounds instead.
        /// </summary>
        public override int IntValue() { return (int)value; }
        public override double DoubleValue() { return value; }
        public override long LongValue() { return (long)value; }
        public override float FloatValue() { return value; }
        public override Int16 ShortValue() { return (short)value; }

        /// <summary>
        /// NaN is the only float that is not equal to itself, so the negated self-comparison is
        /// true for NaN alone.
        /// </summary>
        public bool IsNaN() { return !(value == value); }
        public static bool IsNaN(float v) { return !(v == v); }
        public bool IsInfinite() { return value == POSITIVE_INFINITY || value == NEGATIVE_INFINITY; }
        public static bool IsInfinite(float v) { return v == POSITIVE_INFINITY || v == NEGATIVE_INFINITY; }

        public static float ParseFloat(String s)
        {
            try
            {
                // There is no fallback to the current culture here, unlike the string constructor.
                // The default styles of this overload allow group separators, so "1,000" gives
                // 1000.
                return float.Parse(s, CultureInfo.InvariantCulture.NumberFormat);
            }
            catch (ArgumentNullException e)
            {
                throw new NullPointerException(e.Message, e);
            }
            catch (Exception e)
            {
                throw new NumberFormatException(e.Message, e);
            }
        }

        public static Float ValueOf(float flt) { return new Float(flt); }
        public static Float ValueOf(string s) { return new Float(s); }

        public override string ToString() { return ToString(value); }

        /// <summary>
        /// Adds ".0" when a finite value's text has no point and no exponent. For example, 3 gives
        /// "3.0" and 2.5 stays "2.5".
        /// </summary>
        public static string ToString(float flt)
        {
            // Invariant formatting makes the point '.' and the exponent 'E', and the checks below
            // rely on both. For example, 1E+10 keeps its exponent form and gets no ".0".
            string str = flt.ToString(CultureInfo.InvariantCulture.NumberFormat);
            // NaN and the infinities are excluded so their names never get a ".0" suffix.
            if (!float.IsNaN(flt) && !float.IsInfinity(flt) && str.IndexOf('.') < 0 && str.IndexOf('E') < 0)
                str += ".0";
            return str;
        }

        public override int GetHashCode() { return value.GetHashCode(); }

        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;

            Float that = obj as Float;

            if (that == null)
                return false;

            // Uses ==, so 0.0 and -0.0 are equal. Two separate instances that both hold NaN are
            // not equal, although one instance still equals itself through the reference check
            // above.
            return this.value == that.value;
        }

        public override int CompareTo(object obj)
        {
            if (!(obj is Float))
            {
                throw new ArgumentException(string.Format("Cannot compare Oracle.Determinations.Masquerade.Lang.Float with {0}", obj.GetType().FullName));
            }
            // float.CompareTo places NaN below every other value and treats two NaNs as equal,
            // which differs from Equals above.
            return value.CompareTo(((Float)obj).value);
        }

        #region IConvertible Members

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Single;
        }

        public override bool ToBoolean(IFormatProvider provider)
        {
            // Any nonzero value, NaN included, gives true; only 0 and -0 give false.
            return Convert.ToBoolean(this.value);
        }

        public override char ToChar(IFormatProvider provider)
        {
            return Convert.ToChar(this.value);
        }

        [CLSCompliant(false)]
        public override sbyte ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(this.value);
        }

        public override byte ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(this.value);
        }

        public override short ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(this.value);
        }

        [CLSCompliant(false)]
        public override ushort ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(this.value);
        }

        public override int ToInt32(IFormatProvider provider)
        {
            // Convert rounds to the nearest integer with ties to even, so 2.5 gives 2 and 2.7
            // gives 3, and values out of range throw OverflowException; IntValue truncates
            // instead.
            return Convert.ToInt32(this.value);
        }

        [CLSCompliant(false)]
        public override uint ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(this.value);
        }

        public override long ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(this.value);
        }

        [CLSCompliant(false)]
        public override ulong ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(this.value);
        }

        public override float ToSingle(IFormatProvider provider)
        {
            return this.value;
        }

        public override double ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(this.value);
        }

        public override decimal ToDecimal(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        public override DateTime ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public override string ToString(IFormatProvider provider)
        {
            // Formats with the caller's provider and does not apply the ".0" rule of
            // ToString(float).
            return this.value.ToString(provider);
        }

        public override object ToType(Type conversionType, IFormatProvider provider)
        {
            // ChangeType receives the boxed float, so the conversion rules are those of float, not
            // of this wrapper.
            return Convert.ChangeType(this.value, conversionType, provider);
        }

        public override string ToString(string format, IFormatProvider provider)
        {
            return this.value.ToString(format, provider);
        }
        #endregion
    }
}
