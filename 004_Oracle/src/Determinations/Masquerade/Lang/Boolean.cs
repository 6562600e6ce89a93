/*
 * Boxes a bool as a Java-style immutable object with two shared instances, TRUE and FALSE; the
 * constructor is private and every ValueOf returns one of them. Text parsing accepts true in any
 * letter case, treats everything else as false and throws NullPointerException for null.
 * Comparison orders false before true, and the IConvertible members hand the value to Convert,
 * with date and char conversions refused by InvalidCastException.
 */
using System;

//Masquerade\src\Lang\Boolean.cs
#pragma warning disable 1591 // do not require documentation

namespace Oracle.Determinations.Masquerade.Lang
{
    public sealed class Boolean : System.IComparable, System.IConvertible
    {
        /// <summary>
        /// These are the only instances the class creates; Equals still compares the wrapped value
        /// rather than relying on identity.
        /// </summary>
        public static readonly Boolean TRUE = new Boolean(true);
        public static readonly Boolean FALSE = new Boolean(false);
        private readonly bool value;

        /// <summary>
        /// Prevent direct instantiation.
        /// </summary>
        /// <param name="value"></param>
        private Boolean(bool value)
        {
            this.value = value;
        }

        public bool BooleanValue()
        {
            return value;
        }

        public static Boolean ValueOf(string s)
        {
            // "TRUE" and "tRuE" give TRUE; "yes" or "1" give FALSE.
            if (!Boolean.ParseBoolean(s)) return Boolean.FALSE;
            return Boolean.TRUE;
        }

        public static Boolean ValueOf(bool value)
        {
            if (!value) return Boolean.FALSE;
            return Boolean.TRUE;
        }

        public override string ToString()
        {
            return Boolean.ToString(this.value);
        }

        public static string ToString(bool b)
        {
            // Lowercase text, unlike bool.ToString, which gives True and False.
            return b ? "true" : "false";
        }

        public static bool ParseBoolean(string value)
        {
            if (value == null) throw new NullPointerException();
            // Compares with InvariantCultureIgnoreCase, so the result does not depend on the
            // current culture.
            return ("true".Equals(value, StringComparison.InvariantCultureIgnoreCase) == true);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            Boolean b = obj as Boolean;
            if (b == null) return false;

            return (this.value == b.value);
        }

        public override int GetHashCode()
        {
            // One fixed hash code per value, so equal Booleans always hash alike.
            return (this.value ? 1231 : 1237);
        }

        public int CompareTo(object obj)
        {
            // Anything that is not a Boolean is rejected with ArgumentException naming its type; a
            // null argument instead fails with NullReferenceException when GetType is called.
            if (!(obj is Boolean))
                throw new ArgumentException(string.Format("Cannot compare Oracle.Determinations.Masquerade.Lang.Boolean with {0}",
                    obj.GetType().FullName));
            Boolean bobj = (Boolean)obj;
            // Uses bool ordering: false.CompareTo(true) is -1 and true.CompareTo(false) is 1.
            return value.CompareTo(bobj.value); ;
        }

        #region IConvertible Members

        [CLSCompliant(false)]
        public ulong ToUInt64(IFormatProvider provider)
        {
            // Convert maps true to 1 and false to 0 in every numeric conversion here.
            return Convert.ToUInt64(value);
        }

        [CLSCompliant(false)]
        public sbyte ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(value);
        }

        public double ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(value);
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public float ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(value);
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            return this.value;
        }

        public int ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(value);
        }

        [CLSCompliant(false)]
        public ushort ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(value);
        }

        public short ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(value);
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            // Unlike ToString(), this explicit interface form gives bool's own text, True or
            // False.
            return value.ToString(provider);
        }

        public byte ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(value);
        }

        public char ToChar(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public long ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(value);
        }

        public TypeCode GetTypeCode()
        {
            return TypeCode.Boolean;
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(value);
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            // Conversion to any other type is left to Convert.ChangeType on the raw bool.
            return System.Convert.ChangeType(this.value, conversionType, provider);
        }

        [CLSCompliant(false)]
        public uint ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(value);
        }


        #endregion
    }
}
