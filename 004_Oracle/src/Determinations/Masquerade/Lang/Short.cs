/*
 * Boxes a 16-bit integer as an immutable Number with Java-style parsing, formatting and
 * comparison. Parsing uses the invariant culture and turns a null input into NullPointerException
 * and any other parse failure, overflow included, into NumberFormatException. The widening
 * accessors return the value directly, the IConvertible members delegate to Convert, and equality
 * and hashing follow the wrapped value rather than identity.
 */
using System;

#pragma warning disable 1591 // do not require documentation

namespace Oracle.Determinations.Masquerade.Lang
{
    public class Short : Number
    {
        private readonly short value;

        public Short()
        {
            this.value = 0;
        }

        public Short(short value)
        {
            this.value = value;
        }

        public Short(string val)
        {

            try
            {
                // NumberStyles.Integer allows surrounding whitespace and a leading sign, so " -12
                // " parses to -12, while "1.5" or "40000" (above 32767) end as
                // NumberFormatException.
                this.value = Int16.Parse(val, System.Globalization.NumberStyles.Integer, 
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            catch (System.ArgumentNullException ex)
            {
                // ArgumentNullException is caught first so a null string becomes
                // NullPointerException; the general catch below takes format and overflow errors.
                throw new NullPointerException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new NumberFormatException(ex.Message, ex);
            }
        }

        public override int IntValue()
        {
            return value;
        }

        public override double DoubleValue()
        {
            return value;
        }

        public override long LongValue()
        {
            return value;
        }

        public override float FloatValue()
        {
            return value;
        }

        public override short ShortValue()
        {
            return value;
        }

        public static short ParseShort(string token)
        {
            try
            {
                return short.Parse(token, System.Globalization.NumberStyles.Integer, 
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            catch (System.ArgumentNullException ex)
            {
                throw new NullPointerException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new NumberFormatException(ex.Message, ex);
            }
        }

        public static short ParseShort(string token, int radix)
        {
            try
            {
                // Convert.ToInt16 accepts only bases 2, 8, 10 and 16, so any other radix raises
                // ArgumentException, which becomes NumberFormatException; outside base 10 the
                // digits are read as two's complement, so "ffff" in base 16 gives -1.
                return Convert.ToInt16(token, radix);
            }
            catch (System.ArgumentNullException ex)
            {
                throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new NumberFormatException(ex.Message, ex);
            }
        }

        public static Short ValueOf(string s)
        {
            // Creates a new instance on every call; nothing is cached, so results should be
            // compared with Equals.
            return new Short(s);
        }

        public static Short ValueOf(short i)
        {
            return new Short(i);
        }

        public override string ToString()
        {
            return this.value.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }

        public static string ToString(short value)
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }

        public static string ToHexString(short value)
        {
            // Hex format on a short shows its 16-bit two's complement in lowercase, so -1 gives
            // ffff and 255 gives ff.
            return value.ToString("x", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }

        public override int GetHashCode()
        {
            // The value itself is the hash code, so -5 hashes to -5 and equal Shorts hash alike.
            return this.value;
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj)) return true;
            Short s = obj as Short;
            if (s == null) return false;

            return (this.value == s.value);
        }

        public override int CompareTo(object obj)
        {
            if (!(obj is Short))
                throw new ArgumentException(string.Format("Cannot compare Oracle.Determinations.Masquerade.Lang.Integer with {0}",
                    obj.GetType().FullName));
            // After the type check, ordering follows short.CompareTo, returning negative, zero or
            // positive.
            Short iobj = (Short)obj;
            return value.CompareTo(iobj.value); ;
        }

        #region IConvertible Members

        [CLSCompliant(false)]
        public override ulong ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(value);
        }

        [CLSCompliant(false)]
        public override sbyte ToSByte(IFormatProvider provider)
        {
            // Convert.ToSByte throws OverflowException outside -128 to 127, so a value of 200
            // cannot convert.
            return Convert.ToSByte(value);
        }

        public override double ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(value);
        }

        public override DateTime ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public override float ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(value);
        }

        public override bool ToBoolean(IFormatProvider provider)
        {
            // Any nonzero value converts to true, zero to false.
            return Convert.ToBoolean(value);
        }

        public override int ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(value);
        }

        [CLSCompliant(false)]
        public override ushort ToUInt16(IFormatProvider provider)
        {
            // Unsigned conversions here and in ToByte, ToUInt32 and ToUInt64 throw
            // OverflowException for negative values; ToByte also fails above 255.
            return Convert.ToUInt16(value);
        }

        public override short ToInt16(IFormatProvider provider)
        {
            return value;
        }

        public override string ToString(IFormatProvider provider)
        {
            return value.ToString(provider);
        }

        public override byte ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(value);
        }

        public override char ToChar(IFormatProvider provider)
        {
            // Convert.ToChar rejects negative values with OverflowException; 65 gives A.
            return Convert.ToChar(value);
        }

        public override long ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(value);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int16;
        }

        public override decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(value);
        }

        public override object ToType(Type conversionType, IFormatProvider provider)
        {
            // Other target types go through Convert.ChangeType on the raw short.
            return Convert.ChangeType(this.value, conversionType, provider);
        }

        [CLSCompliant(false)]
        public override uint ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(value);
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            // The format string follows .NET numeric formatting, so "D5" on 42 gives 00042.
            return value.ToString(format, formatProvider);
        }

        #endregion
    }
}
