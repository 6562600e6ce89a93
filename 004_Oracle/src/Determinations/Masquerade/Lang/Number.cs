/*
 * Abstract numeric base whose subclasses supply every integral and floating conversion and all
 * IComparable, IConvertible and IFormattable members. NumberFormat.Format casts its argument to
 * Number and calls ToString(format, provider) or ToString(provider), so those two overloads carry
 * the locale-specific formatting.
 */
using System;

namespace Oracle.Determinations.Masquerade.Lang
{

    /// <summary> Number is the abstract superclass for numeric implementations.
    /// 
    /// </summary>
    /// <seealso cref="Integer"/>
    public abstract class Number:IComparable, IConvertible, IFormattable
    {
        public abstract int IntValue();

        public abstract double DoubleValue();

        public abstract long LongValue();

        public abstract float FloatValue();

        public abstract short ShortValue();

        public abstract int CompareTo(Object obj);
        public abstract TypeCode GetTypeCode();

        public abstract bool ToBoolean(IFormatProvider provider);
        public abstract Char ToChar(IFormatProvider provider);
        /// <summary>
        /// CLSCompliant(false) marks the members whose return types (SByte, UInt16, UInt32, UInt64)
        /// are not CLS-compliant, so the class as a whole stays usable from other .NET languages.
        /// </summary>
        [CLSCompliant(false)]
        public abstract SByte ToSByte(IFormatProvider provider);
        public abstract Byte ToByte(IFormatProvider provider);
        public abstract Int16 ToInt16(IFormatProvider provider);
        [CLSCompliant(false)]
        public abstract UInt16 ToUInt16(IFormatProvider provider);
        public abstract Int32 ToInt32(IFormatProvider provider);
        [CLSCompliant(false)]
        public abstract UInt32 ToUInt32(IFormatProvider provider);
        public abstract Int64 ToInt64(IFormatProvider provider);
        [CLSCompliant(false)]
        public abstract UInt64 ToUInt64(IFormatProvider provider);
        public abstract Single ToSingle(IFormatProvider provider);
        public abstract double ToDouble(IFormatProvider provider);
        public abstract Decimal ToDecimal(IFormatProvider provider);
        public abstract DateTime ToDateTime(IFormatProvider provider);
        public abstract String ToString(IFormatProvider provider);
        public abstract Object ToType(Type conversionType, IFormatProvider provider);
        /// <summary>
        /// This is the IFormattable member, where format is a .NET format string such as the "C"
        /// currency format that NumberFormat passes.
        /// </summary>
        public abstract String ToString(String format, IFormatProvider formatProvider);
    }
}
