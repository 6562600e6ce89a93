using System;
using System.Globalization;
using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Masquerade.Lang
{

    /// <summary>
    /// The <code>Long</code> class wraps a value of the primitive type
    /// <code>long</code> in an object. An object of type
    /// <code>Long</code> contains a single field whose type is
    /// <code>long</code>. 
    /// </summary>
    public sealed class Long : Number
    {
        /// <summary>
        /// A constant holding the maximum value a <code>long</code> can have, 2<sup>63</sup>-1. 
        /// </summary>
        public const long MAX_VALUE = 9223372036854775807L;
        /// <summary>
        /// A constant holding the minimum value a <code>long</code> can have, -2<sup>63</sup>. 
        /// </summary>
        public const long MIN_VALUE = -9223372036854775808L;

        private readonly long value;

        /// <summary>
        /// Initializes a newly created <code>Long</code> object that
        /// represents the value zero.
        /// </summary>
        public Long()
        {
            value = 0;
        }

        public Long(long l)
        {
            value = l;
        }

        /// <summary>
        /// Initializes a newly created <code>Long</code> object so that it
        /// represents the <code>long</code> value represented by the specified
        /// <code>String</code>. The result is negative if and only if the argument
        /// has the ASCII <code>minus sign</code> ('<code>-</code>') as
        /// its first character. 
        /// <param name="val">the <code>String</code> to be parsed.</param>
        /// </summary>
        public Long(string val)
        {
            try
            {
                // NumberStyles.Integer also accepts surrounding white space and a leading plus
                // sign, so " +42 " parses to 42. Overflow and an empty string both end up as
                // NumberFormatException.
                value = Int64.Parse(val, NumberStyles.Integer, CultureInfo.InvariantCulture.NumberFormat);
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
        /// Returns the value of this <code>Long</code> as an
        /// <code>int</code>. This overrides the <code>intValue</code> method
        /// of <code>Number</code>. 
        /// </summary>
        /// <returns>the <code>int</code> value represented by this object.</returns>
        public override int IntValue()
        {
            // The cast keeps the low 32 bits without an overflow check: 4294967297L gives 1, and
            // 3000000000L gives -1294967296.
            return (int) value;
        }

        /// <summary>
        /// Returns the value of this <code>Long</code> as a <code>double</code>.
        /// This overrides the <code>doubleValue</code> method of <code>Number</code>. 
        /// </summary>
        /// <returns>the <code>Double</code> value represented by this object.</returns>
        public override double DoubleValue()
        {
            return value;
        }

        /// <summary>
        /// Returns the <code>long</code> value of this object. This method
        /// overrides the longValue method in class <code>Number</code>.
        /// </summary>
        /// <returns>the long value associated with this object.</returns>
        public override long LongValue()
        {
            return value;
        }

        /// <summary>
        /// Returns the value of this <code>Long</code> as a <code>float</code>.
        /// This method overrides the floatValue method of <code>Number</code>. 
        /// </summary>
        /// <returns>the <code>Long</code> value represented by this object.</returns>
        public override float FloatValue()
        {
            return value;
        }

        /// <summary>
        /// Returns the value of this <code>Long</code> as a <code>short</code>.
        /// This method overrides the shortValue method of <code>Number</code>. 
        /// </summary>
        /// <returns>the <code>Long</code> value represented by this object.</returns>
        public override short ShortValue()
        {
            // The cast keeps the low 16 bits: 65537L gives 1.
            return (short) value;
        }

        /// <summary>
        /// Returns a new <code>Long</code> initialized to the value
        /// represented by the specified <code>String</code>, as performed
        /// by the <code>valueOf</code> method of class
        /// <code>Long</code>. 
        /// </summary>
        /// <param name="s">the <code>String</code> to be parsed.</param>
        /// <returns>the <code>Long</code> represeneted by the specified string.</returns>
        public static Long ValueOf(string s)
        {
            return new Long(s);
        }

        /// <summary>
        /// Returns a instance of <code>long</code> initialized to the value
        /// represented by the specified <code>long</code>. 
        /// </summary>
        /// <param name="l">the <code>long</code> to be represented as a <code>Long</code></param>
        /// <returns>
        /// the <code>Long</code> represeneted by the <code>Long.Value</code> passed.
        /// </returns>
        public static Long ValueOf(long l)
        {
            return new Long(l);
        }

        /// <summary>
        /// Parses the string argument as a signed decimal
        /// <code>long</code>. The characters in the string must all be decimal
        /// digits, except that the first character may be an ASCII minus sign
        /// <code>-</code> (<code>&#92;u002D</code>) to indicate a negative
        /// value. The resulting <code>long</code> value is returned.
        /// <p>
        /// Note that neither L nor l is permitted to appear at the end of
        /// the string as a type indicator, as would be permitted in Java
        /// programming language source code.
        /// <p>
        /// An exception of type <code>NumberFormatException</code> is
        /// thrown if any of the following situations occurs:
        /// <ul>
        /// <li>The argument is a string of length zero.
        /// <li>The value represented by the string is not a value of type
        ///    <code>long</code>.
        /// </ul>
        /// A <code>null</code> argument raises a <code>NullPointerException</code>.
        /// </summary>
        /// <param name="s">a <code>String</code> containing the <code>long</code>
        /// representation to be parsed</param>
        /// <returns>the <code>long</code> represented by the argument in decimal.</returns>
        public static long ParseLong(string s)
        {
            try
            {
                // Same rules as the string constructor: surrounding white space and a sign are
                // accepted, and overflow or a bad format becomes NumberFormatException.
                return Int64.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture.NumberFormat);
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
        /// Returns a string representation of this <code>Long</code>
        /// object, with decimal radix.
        /// </summary>
        /// <returns>
        /// A new <code>String</code> representing the same
        /// integer value as this object.
        /// </returns>
        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Returns a string representation of the <code>long</code>
        /// argument as a signed decimal value.
        /// </summary>
        /// <returns>
        /// A new <code>String</code> representing the same
        /// integer value as the <code>long</code> parameter.
        /// </returns>
        public static string ToString(long value)
        {
            return value.ToString(CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Returns a string representation of the <code>long</code>
        /// argument as an unsigned integer in base&nbsp;16.
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>
        /// The value of the <c>hext</c> string.
        /// </returns>
        public static string ToHexString(long value)
        {
            // Negative values print in two's complement: -1 gives "ffffffffffffffff" and 255 gives
            // "ff". No "0x" prefix is added.
            return value.ToString("x", CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Returns the low 32 bits of the value as the hash code.
        /// </summary>
        /// <returns>a hash code value for this object</returns>
        public override int GetHashCode()
        {
            // Uses the low 32 bits, so values that differ only in their high bits, like 1 and
            // 4294967297L, share a hash code.
            return (int)(value);
        }

        /// <summary>
        /// Compares this object to the specified object.
        /// The result is <code>true</code> if and only if the argument is not
        /// <code>null</code> and is a <code>Long</code> object that
        /// contains the same <code>long</code> value as this object.
        /// </summary>
        /// <param name="obj">the object to compare with.</param>
        /// <returns><code>true</code> if the objects are the same; <code>false</code> otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;

            // Equality is by value, which agrees with GetHashCode. A Double holding the same
            // number is never equal.
            Long other = obj as Long;
            if (other == null)
                return false;
            else
                return value == other.value;
        }

        /// <summary>
        /// Compares this <code>Long</code> object to the specified object.
        /// <param name="obj">The object to compare to.</param>
        /// </summary>
        /// <exception cref="ArgumentException">If object is not a <code>Long</code></exception>
        /// <returns>
        /// <list type="bullet">
        /// <item><description>-1 This Object is less than obj</description></item>
        /// <item><description>0 This Object is equal to obj</description></item>
        /// <item><description>1 This object is greater than obj</description></item>
        /// </list>
        /// </returns>
        ///
        public override int CompareTo(object obj)
        {
            // Only a Long is accepted; any other type raises ArgumentException.
            if (!(obj is Long))
                throw new ArgumentException(string.Format("Cannot compare Oracle.Determinations.Masquerade.Lang.Long with {0}", obj.GetType().FullName));

            Long other = (Long)obj;
            return value.CompareTo(other.value);
        }


        #region IConvertible Members

        [CLSCompliant(false)]
        public override ulong ToUInt64(IFormatProvider provider)
        {
            // A negative value throws OverflowException.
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

        /// <summary>
        /// Not implemented
        ///</summary>
        public override DateTime ToDateTime(IFormatProvider provider)
        {
            // A long has no DateTime conversion, so this always throws.
            throw new InvalidCastException();
        }

        public override float ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(value);
        }

        public override bool ToBoolean(IFormatProvider provider)
        {
            // Any nonzero value converts to true.
            return Convert.ToBoolean(value);
        }

        public override int ToInt32(IFormatProvider provider)
        {
            // Unlike IntValue, Convert checks the range: 3000000000L throws OverflowException here
            // instead of wrapping.
            return Convert.ToInt32(value);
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
            return value.ToString(provider);
        }

        public override byte ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(value);
        }

        public override char ToChar(IFormatProvider provider)
        {
            // Only values from 0 to 65535 convert; others throw OverflowException.
            return Convert.ToChar(value);
        }

        public override long ToInt64(IFormatProvider provider)
        {
            return value;
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int64;
        }

        public override decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(value);
        }

        public override object ToType(Type conversionType, IFormatProvider provider)
        {
            return Convert.ChangeType(value, conversionType, provider);
        }

        [CLSCompliant(false)]
        public override uint ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(value);
        }

        #endregion

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return value.ToString(format, formatProvider);
        }
    }

    /// <summary>
    /// The <code>Double</code> class wraps a value of the primitive type
    /// <code>double</code> in an object.
    /// </summary>
    public sealed class Double : Number
    {
        /// <summary>
        /// The largest finite <code>double</code> value.
        /// </summary>
        public const double MAX_VALUE = 1.7976931348623157e+308;
        /// <summary>
        /// The lowest finite <code>double</code> value.
        /// </summary>
        public const double MIN_VALUE = -1.7976931348623157e+308;
        public const double POSITIVE_INFINITY = double.PositiveInfinity;
        public const double NEGATIVE_INFINITY = double.NegativeInfinity;
        public const double NaN = double.NaN;

        private readonly double value;

        /// <summary>
        /// Initializes a new <code>Double</code> holding zero.
        /// </summary>
        public Double()
        {
            value = 0d;
        }

        public Double(double val)
        {
            value = val;
        }

        public Double(int val)
        {
            value = val;
        }

        /// <summary>
        /// Initializes a new <code>Double</code> from its invariant-culture string form.
        /// </summary>
        /// <param name="val">the <code>String</code> to be parsed.</param>
        public Double(string val)
        {
            try
            {
                // double.Parse with no style given also accepts thousands separators and
                // exponents, so "1,000" parses to 1000 and "1e3" to 1000.
                value = double.Parse(val, CultureInfo.InvariantCulture.NumberFormat);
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

        public override int IntValue()
        {
            // The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
            return (int) value;
        }

        public override double DoubleValue()
        {
            return value;
        }

        public override long LongValue()
        {
            return (long) value;
        }

        public override float FloatValue()
        {
            return (float) value;
        }

        public override short ShortValue()
        {
            return (short) value;
        }

        /// <summary>
        /// Returns <code>true</code> if this value is Not-a-Number.
        /// </summary>
        public bool IsNaN()
        {
            // NaN is the only value that compares unequal to itself.
            return value != value;
        }

        /// <summary>
        /// Returns <code>true</code> if the given value is Not-a-Number.
        /// </summary>
        public static bool IsNaN(double v)
        {
            return v != v;
        }

        /// <summary>
        /// Returns <code>true</code> if this value is positive or negative infinity.
        /// </summary>
        public bool IsInfinite()
        {
            return IsInfinite(value);
        }

        /// <summary>
        /// Returns <code>true</code> if the given value is positive or negative infinity.
        /// </summary>
        public static bool IsInfinite(double v)
        {
            // Only the two infinities count; NaN is neither finite nor infinite here.
            return v == double.PositiveInfinity || v == double.NegativeInfinity;
        }

        /// <summary>
        /// Parses the string argument as a <code>double</code> using the invariant culture.
        /// </summary>
        public static double ParseDouble(string s)
        {
            try
            {
                return double.Parse(s, CultureInfo.InvariantCulture.NumberFormat);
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
        /// Parses the string argument as a <code>double</code> using the given format provider.
        /// </summary>
        public static double ParseDouble(string s, IFormatProvider provider)
        {
            try
            {
                // The given provider sets the decimal and group separators, so the same text may
                // parse differently by culture.
                return double.Parse(s, provider);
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

        public static Double ValueOf(double dbl)
        {
            return new Double(dbl);
        }

        public static Double ValueOf(string s)
        {
            return new Double(s);
        }

        public override string ToString()
        {
            return ToString(value);
        }

        /// <summary>
        /// Returns the invariant-culture string form of the value; a value without
        /// an exponent or a decimal point gets ".0" appended.
        /// </summary>
        public static string ToString(double dbl)
        {
            string text = dbl.ToString(CultureInfo.InvariantCulture.NumberFormat);
            // The ".0" is appended only to a finite value whose text has neither an exponent nor a
            // decimal point: 5 gives "5.0", 2.5 stays "2.5", and 1e20 stays "1E+20".
            if (!double.IsNaN(dbl) && !double.IsInfinity(dbl) && text.IndexOf("e", StringComparison.InvariantCultureIgnoreCase) <= 0 && text.IndexOf('.') < 0)
                text += ".0";
            return text;
        }

        /// <summary>
        /// Returns the IEEE 754 bit layout of the value as a <code>long</code>.
        /// </summary>
        public static long DoubleToLongBits(double value)
        {
            // BitConverter returns the bytes in machine order; byte 7 is taken as the most
            // significant, which matches that order on little-endian machines. Each byte widens
            // without sign extension, so 1.0 gives 0x3FF0000000000000.
            byte[] bytes = BitConverter.GetBytes(value);
            long bits = 0;
            for (int i = 7; i >= 0; i--)
                bits = (bits << 8) | bytes[i];
            return bits;
        }

        /// <summary>
        /// Returns the <code>double</code> whose IEEE 754 bit layout is the given <code>long</code>.
        /// </summary>
        public static double LongBitsToDouble(long bits)
        {
            byte[] bytes = new byte[8];
            // Byte i receives bits 8*i to 8*i+7; the byte cast drops everything above, so the sign
            // of the shifted long does not matter. Bytes are stored lowest first, the inverse of
            // DoubleToLongBits.
            for (int i = 0; i < 8; i++)
                bytes[i] = (byte)(bits >> (8 * i));
            return BitConverter.ToDouble(bytes, 0);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;

            Double other = obj as Double;
            if (other == null)
                return false;
            else
                return value == other.value;
        }

        public override int CompareTo(object obj)
        {
            // Only a Double is accepted; any other type raises ArgumentException.
            if (!(obj is Double))
                throw new ArgumentException(string.Format("Cannot compare Oracle.Determinations.Masquerade.Lang.Double with {0}", obj.GetType().FullName));

            Double other = (Double)obj;
            // double.CompareTo treats NaN as equal to NaN and smaller than every number.
            return value.CompareTo(other.value);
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
            return Convert.ToSByte(value);
        }

        public override double ToDouble(IFormatProvider provider)
        {
            return value;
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
            // Any nonzero value, NaN included, converts to true.
            return Convert.ToBoolean(value);
        }

        public override int ToInt32(IFormatProvider provider)
        {
            // Convert rounds to the nearest integer and throws OverflowException out of range,
            // unlike IntValue, which truncates.
            return Convert.ToInt32(value);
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
            return value.ToString(provider);
        }

        public override byte ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(value);
        }

        public override char ToChar(IFormatProvider provider)
        {
            // Convert has no double-to-char conversion, so this throws InvalidCastException.
            return Convert.ToChar(value);
        }

        public override long ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(value);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Double;
        }

        public override decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(value);
        }

        public override object ToType(Type conversionType, IFormatProvider provider)
        {
            return Convert.ChangeType(value, conversionType, provider);
        }

        [CLSCompliant(false)]
        public override uint ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(value);
        }

        #endregion

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return value.ToString(format, formatProvider);
        }
    }
}

namespace Oracle.Determinations.Masquerade.IO
{
    using System;
    using System.IO;


    public class ByteArrayOutputStream : OutputStream
    {

        public ByteArrayOutputStream()
        {
            stream = new MemoryStream();
        }

        public override void Close()
        {
            stream.Close();

        }

        public override void Write(int data)
        {
            // Only the low 8 bits are kept: 256 is written as 0 and 257 as 1.
            stream.WriteByte((byte)data);
        }

        [CLSCompliant(false)]
        public override void Write(sbyte[] buff, int offset, int len)
        {
            byte[] working = new byte[len];
            for (int i = 0; i < len; i++)
            {
                // The cast keeps the bit pattern, so -1 is stored as 255.
                working[i] = (byte)buff[offset + i];
            }
            stream.Write(working, 0, len);
        }

        public override void Flush()
        {
            stream.Flush();

        }

        public override string ToString()
        {
            // Reading starts from the beginning. ReadToEnd leaves the position at the end, so
            // later writes still append.
            stream.Seek(0, SeekOrigin.Begin);
            // The reader is not disposed, because disposing it would also close the underlying
            // MemoryStream.
            StreamReader reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        [CLSCompliant(false)]
        public sbyte[] ToByteArray()
        {

            // The casts assume the base stream field holds the MemoryStream created in the
            // constructor.
            MemoryStream ms = (MemoryStream)stream;
            object o = ms.ToArray();
            // C# rejects a direct cast from byte[] to sbyte[], but the runtime accepts it through
            // object, so each byte is read back with its bits unchanged (255 reads as -1).
            sbyte[] sa = (sbyte[])o;
            return sa;

        }

        public void Reset()
        {
            // The position is rewound as well as the length truncated, so the next write starts at
            // offset zero.
            stream.Seek(0, SeekOrigin.Begin);
            stream.SetLength(0);
        }

        public int Size()
        {
            MemoryStream ms = (MemoryStream)stream;
            // Length is a long; a stream longer than int.MaxValue bytes would not fit this int.
            return (int)ms.Length;
        }
    }
}

namespace Oracle.Determinations.Masquerade.IO {
    using System;

    /// <summary>
    /// A reader that reads from the text reader of another <c>Reader</c>.
    /// </summary>
    public class BufferedReader : Reader {
        public BufferedReader(Reader source) {
            // The source's TextReader is shared, not copied, so reads through either object
            // advance the same position.
            this.reader = source.TextReader;
        }

        /// <summary>
        /// Reads a single char from the reader.
        /// </summary>
        /// <returns>The character as an integer or -1 if no more characters are available.</returns>
        public override int Read() {
            try {
                // Returns -1 at end of input.
                return this.reader.Read();
            }
            catch(System.IO.IOException e) {
                throw new IOException(e.Message, e);
            }
            catch(System.ObjectDisposedException e) {
                throw new IOException(e.Message, e);
            }
        }

        /// <summary>
        /// Reads a chunk of chars from the reader, and writes those chars at the given index position
        /// on the supplied character buffer.
        /// </summary>
        /// <param name="cbuf">A character array the read chars should be written to.</param>
        /// <param name="offset">index position in the array to write the first read character.</param>
        /// <param name="length">number of chars to read.</param>
        /// <returns>The number of chars read or -1 if no more chars are available.</returns>
        public override int Read(char[] cbuf, int offset, int length) {
            try {
                return ReadChunk(cbuf, offset, length);
            }
            catch (System.IO.IOException e) {
                throw new IOException(e.Message, e);
            }
            catch (System.ObjectDisposedException e) {
                throw new IOException(e.Message, e);
            }
            catch (System.ArgumentNullException e) {
                throw new Oracle.Determinations.Masquerade.Lang.NullPointerException(e.Message, e);
            }
            catch (System.ArgumentOutOfRangeException e) {
                throw new Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException(e.Message, e);
            }
            catch (System.ArgumentException e) {
                throw new Oracle.Determinations.Masquerade.Lang.IndexOutOfBoundsException(e.Message, e);
            }
        }

        /// <summary>
        /// Reads a single line of chars from the reader.
        /// </summary>
        /// <returns>String representing the chars read, or <code>null</code> if no more chars are available.</returns>
        public string ReadLine() {
            try {
                // Returns null at end of input.
                return this.reader.ReadLine();
            }
            catch (System.IO.IOException e) {
                throw new IOException(e.Message, e);
            }
            catch (System.ObjectDisposedException e) {
                throw new IOException(e.Message, e);
            }
        }
    }
}

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl {
	using System.Xml;
    using System.Text;
	using Oracle.Determinations.Masquerade.IO;
	using Oracle.Determinations.Masqueradex.Xml.Namespace;
	using Oracle.Determinations.Masquerade;
    using Oracle.Determinations.Masquerade.Lang;
	using System;
	


	/// <summary>
	/// An <c>XMLStreamWriter</c> that delegates to a <c>System.Xml.XmlTextWriter</c>.
	/// </summary>
	internal class XmlStreamWriterImpl : XMLStreamWriter {
		NamespaceContext namespaceContext;
		readonly XmlWriter writerDelegate;

		public XmlStreamWriterImpl(OutputStream stream) {
			
			// Closing this writer through Close also closes the stream it was given.
			this.writerDelegate = new XmlTextWriter(stream.Stream, Encoding.UTF8);
		}
		public XmlStreamWriterImpl(OutputStream stream, Encoding encoding) {
			
			this.writerDelegate = new XmlTextWriter(stream.Stream, encoding);
		}

		public XmlStreamWriterImpl(Writer writer) {
			// Text is routed through TextWriterWrapper, so the XmlTextWriter ends up calling the
			// Writer's Write methods.
			this.writerDelegate = new XmlTextWriter(new TextWriterWrapper(writer));
		}

		#region XMLStreamWriter Members

		public void WriteStartElement(string localName) {
			this.writerDelegate.WriteStartElement(localName);
		}

		/// <summary>
		/// StAX takes the namespace first, but XmlWriter takes the local name first, so the
		/// arguments are swapped here and in the two-name overloads below.
		/// </summary>
		public void WriteStartElement(string namespaceURI,  string localName) {
			this.writerDelegate.WriteStartElement(localName, namespaceURI);
		}

		public void WriteStartElement(string prefix, string localName, string namespaceURI) {
			this.writerDelegate.WriteStartElement(prefix, localName, namespaceURI);
		}

		public void WriteEmptyElement(string namespaceURI, string localName) {
			this.writerDelegate.WriteStartElement(localName, namespaceURI);
            this.writerDelegate.WriteEndElement();
		}

		public void WriteEmptyElement(string prefix, string localName, string namespaceURI) {
			this.writerDelegate.WriteStartElement(prefix, localName, namespaceURI);
			this.writerDelegate.WriteEndElement();
		}

		public void WriteEmptyElement(string localName) {
			this.writerDelegate.WriteStartElement(localName);
			this.writerDelegate.WriteEndElement();
		}

		public void WriteEndElement() {
			this.writerDelegate.WriteEndElement();
		}

		public void WriteEndDocument() {
			this.writerDelegate.WriteEndDocument();
		}

		public void Close() {
			this.writerDelegate.Close();
		}

		public void Flush() {
			this.writerDelegate.Flush();
		}

		public void WriteAttribute(string localName, string value) {
			this.writerDelegate.WriteAttributeString(localName, value);
		}

		public void WriteAttribute(string prefix, string namespaceURI, string localName, string value) {
			// The namespace and local name change places to fit XmlWriter's (prefix, localName,
			// ns, value) order.
			this.writerDelegate.WriteAttributeString(prefix, localName, namespaceURI, value);
		}

		public void WriteAttribute(string namespaceURI,  string localName, string value) {
			// XmlWriter's three-argument overload is (localName, ns, value), so the order is
			// swapped as well.
			this.writerDelegate.WriteAttributeString(localName, namespaceURI, value);
		}

		public void WriteNamespace(string prefix, string namespaceURI) {
			// A null or empty prefix declares the default namespace (xmlns="uri"). Any other
			// prefix becomes an attribute with prefix "xmlns" and local name equal to the prefix
			// (xmlns:p="uri").
			if (String.IsNullOrEmpty(prefix))
				this.writerDelegate.WriteAttributeString("xmlns", null, namespaceURI);
			else
				this.writerDelegate.WriteAttributeString("xmlns", prefix, null, namespaceURI);
		}

		public void WriteDefaultNamespace(string namespaceURI) {
			this.writerDelegate.WriteAttributeString("xmlns", null, namespaceURI);
		}

		public void WriteComment(string data) {
			this.writerDelegate.WriteComment(data);
		}

		public void WriteProcessingInstruction(string target) {
			// A target-only instruction is written with empty data.
			this.writerDelegate.WriteProcessingInstruction(target, String.Empty);
		}

		public void WriteProcessingInstruction(string target, string data) {
			this.writerDelegate.WriteProcessingInstruction(target, data);
		}

		public void WriteCData(string data) {
			this.writerDelegate.WriteCData(data);
		}

		public void WriteDTD(string dtd) {
			// DTD output is not supported; every call throws.
			throw new XMLStreamException();
		}

		public void WriteEntityRef(string name) {
			this.writerDelegate.WriteEntityRef(name);
		}

		public void WriteStartDocument() {
			this.writerDelegate.WriteStartDocument();
		}

		/// <summary>
		/// The version argument is ignored; XmlWriter writes its own declaration.
		/// </summary>
		public void WriteStartDocument(string version) {
			this.writerDelegate.WriteStartDocument();
		}

		/// <summary>
		/// Both arguments are ignored; the declared encoding comes from the encoding the writer was
		/// built with.
		/// </summary>
		public void WriteStartDocument(string encoding, string version) {
			this.writerDelegate.WriteStartDocument();
		}

		public void WriteCharacters(string text) {
			this.writerDelegate.WriteString(text);
		}

		public void WriteCharacters(char[] text, int start, int len) {
			this.writerDelegate.WriteChars(text, start, len);
		}

		public string GetPrefix(string uri) {
			return this.writerDelegate.LookupPrefix(uri);
		}

		/// <summary>
		/// Does nothing. Prefixes come only from what has been written, which is what GetPrefix
		/// looks up through the XmlWriter.
		/// </summary>
		public void SetPrefix(string prefix, string uri) {
		}

		public void SetDefaultNamespace(string uri) {
		}

		public void SetNamespaceContext(NamespaceContext context) {
			// The context is stored only so GetNamespaceContext can return it; writing never
			// consults it.
			namespaceContext = context;
		}

		public NamespaceContext GetNamespaceContext() {
			return namespaceContext;
		}

		public object GetProperty(string name) {
			// Only the namespace-repairing property is known, and it is reported as false. Any
			// other name raises IllegalArgumentException.
			if ("javax.xml.stream.isRepairingNamespaces".Equals(name))
				return false;
			else
				throw new IllegalArgumentException(String.Format("Do not understand property {0}", name));
		}

		#endregion
	}
}

namespace Oracle.Determinations.Masquerade.IO {
    using System;
    using System.IO;
    using System.Text;

	internal class TextWriterWrapper : System.IO.TextWriter {
        readonly Writer writerDelegate;

        public TextWriterWrapper(Writer writer) {
            this.writerDelegate = writer;
        }

		#region TextWriter Members

		public override Encoding Encoding {
			get {
				// Encoding.Default is the system's ANSI code page. XmlTextWriter reads this
				// property when writing a declaration.
				return Encoding.Default;
			}
		}

		/// <summary>
		/// Only Write(string) and Write(char) are forwarded. TextWriter's other Write overloads end
		/// in Write(char) per character, so they still reach the delegate. Flush is forwarded to
		/// the delegate, and closing flushes it but leaves it open for its owner.
		/// </summary>
		public override void Write(String value) {
            writerDelegate.Write(value);
		}
        
		public override void Write(char value) {
            writerDelegate.Write(value);
        }

		public override void Flush() {
            writerDelegate.Flush();
		}

		protected override void Dispose(bool disposing) {
            if (disposing) writerDelegate.Flush();
            base.Dispose(disposing);
		}
		#endregion
	}
}

namespace Oracle.Determinations.Masquerade.Util {
	using System;
	using Oracle.Determinations.Masquerade.Lang;
    using System.Collections;

    /**
     * This class provides a skeletal implementation of the <i>Set</i>
     * interface to minimize the effort required to implement this
     * interface. <p>
     *
     * Subclasses supply <tt>Iterator</tt>, <tt>Size</tt>, <tt>Add</tt> and
     * <tt>Clear</tt>; the remaining operations are built on top of them.
     *
     * @see Collection
     * @see Set
     */

    public abstract class AbstractSet : AbstractDictionary, Set, Oracle.Determinations.Masquerade.Util.Collection, System.Collections.ICollection, System.Collections.IEnumerable {

        /* (non-Javadoc)
         * @see collections.Collection#isEmpty()
         */
        public virtual bool IsEmpty() {
            // Relies only on the abstract Size, so any subclass gets it for free.
            return this.Size() == 0;
        }

        /**
         * Removes all of the elements from this set.
         */
        public abstract void Clear();
        
        /* (non-Javadoc)
         * @see collections.Collection#add(System.Object)
         */
        public abstract bool Add(object o);

        /**
         * Returns an iterator over the elements in this set.
         */
        public abstract Iterator Iterator();

        /**
         * Returns the number of elements in this set.
         */
        public abstract int Size();

        protected AbstractSet() {
        }

        /* (non-Javadoc)
         * @see collections.Collection#contains(System.Object)
         */
        public virtual bool Contains(object o) {
            Iterator i = this.Iterator();
            // Null is handled apart because o.Equals would throw for a null o; a null element
            // matches only a null argument. The search is a linear scan through the subclass's
            // iterator.
            if (o != null) {
                while (i.HasNext()) {
                    if (o.Equals(i.Next())) {
                        return true;
                    }
                }
            }
            else {
                while (i.HasNext()) {
                    if (i.Next() == null) {
                        return true;
                    }
                }
            }
            return false;
        }

        /**
         * Adds all of the elements in the specified collection to this set,
         * calling <tt>Add</tt> for each of them in turn.
         * @return <tt>true</tt> if this set changed as a result of the call.
         */

        public virtual bool AddAll(System.Collections.ICollection collection) {
            try {
                bool modified = false;
			
			
                // Add decides whether an element is new; modified becomes true if any single Add
                // reports a change.
                foreach (object o in collection) {
                    if (this.Add(o))
                        modified = true;
                }
			
			
                return modified;
            }
            catch (NullReferenceException e) {
                throw new NullPointerException(e.Message, e);
            }
        }
        
        /**
         * Compares the specified object with this set for equality.  Returns
         * <tt>true</tt> if the given object is also a set, the two sets have
         * the same size, and every member of the given set is contained in
         * this set.  This ensures that the <tt>equals</tt> method works
         * properly across different implementations of the <tt>Set</tt>
         * interface.<p>
         *
         * This implementation first checks if the specified object is this
         * set; if so it returns <tt>true</tt>.  Then, it checks if the
         * specified object is a set whose size is identical to the size of
         * this set; if not, it it returns false.  If so, it returns 
         * <tt>containsAll((Collection) o)</tt>.
         * @param o Object to be compared for equality with this set.
         * @return <tt>true</tt> if the specified object is equal to this set.
         */
        public override bool Equals(object obj) {
            if (obj == this)
                return true;

            if (!(obj is Set))
                return false;
            // The cast assumes every Set is also an ICollection, as ContainsAll requires.
            Set s = obj as Set;

            // Equal sizes plus containment imply equality only because a set holds no duplicates.
            if (s.Size() != this.Size())
                return false;
            return this.ContainsAll(s);
        }

        /**
         * Returns the hash code value for this set.  The hash code of a set is
         * defined to be the sum of the hash codes of the elements in the set.  This
         * ensures that <tt>s1.equals(s2)</tt> implies that
         * <tt>s1.hashCode() == s2.hashCode()</tt> for any two sets <tt>s1</tt>
         * and <tt>s2</tt>, as required by the general contract of
         * Object.hashCode.<p>
		 * 
         * This implementation enumerates over the set, calling the
         * <tt>hashCode</tt> method on each element in the set, and adding up
         * the results.
         */
        public override int GetHashCode() {
            // The sum of element hashes does not depend on order, so equal sets get equal codes
            // whatever their iteration order. Null elements add 0 and the sum wraps on overflow.
            int h = 0;
            Iterator i = this.Iterator();
            while (i.HasNext()) {
                object o = i.Next();
                if (o != null)
                    h += o.GetHashCode();
            }
            return h;
        }

        /**
         * Removes the first element equal to the specified object (or a null
         * element when the object is <tt>null</tt>) using the iterator's
         * <tt>remove</tt> method.
         * @return <tt>true</tt> if an element was removed.
         */
        public virtual bool Remove(object o) {
            Iterator i = this.Iterator();
            if (o != null) {
                while (i.HasNext()) {
                    if (o.Equals(i.Next())) {
                        // The iterator's Remove acts on the element just returned by Next, so it
                        // must follow the matching Next call.
                        i.Remove();
                        return true;
                    }
                }
            }
            else {
                while (i.HasNext()) {
                    if (i.Next() == null) {
                        i.Remove();
                        return true;
                    }
                }
            }
            return false;
        }

        /* (non-Javadoc)
         * @see collections.Collection#removeAll(collections.Collection)
         */
        public virtual bool RemoveAll(System.Collections.ICollection collection) {
            try {
                bool modified = false;
			
                foreach (object o in collection) {
                    if (Remove(o))
                        modified = true;
                }

                return modified;
            }

            catch (NullReferenceException e) {
                throw new NullPointerException(e.Message, e);
            }
        }

        /* (non-Javadoc)
         * @see collections.Collection#containsAll(collections.Collection)
         */
        public virtual bool ContainsAll(System.Collections.ICollection collection) {
            try {
                foreach (object o in collection) {
                    if (!Contains(o))
                        return false;
                }
                return true;
            }
            catch (NullReferenceException e) {
                throw new NullPointerException(e.Message, e);
            }
        }

        /* (non-Javadoc)
         * @see collections.Collection#toArray()
         */
        public virtual object[] ToArray() {
            // The array is sized from Size(), so the iterator must yield exactly that many
            // elements or the loop overruns it.
            object[] result = new Object[Size()];
            Iterator it = Iterator();
            int i = 0;
            while(it.HasNext()) {
                result[i] = it.Next();
                i++;
            }
            return result;
        }

        public virtual  object[] ToArray(object[] a) {
            int size = Size();
            // The caller's array is reused when it is large enough; entries past Size() are left
            // as they were. A null or shorter array gets a new one of exact size.
            object[] r = (a != null && a.Length >= size) ? 
                a : new object[size];
		
            Iterator it = Iterator();
            int i = 0;
            while (it.HasNext()) {
                r[i] = it.Next();
                i++;
            }

            return r;
        }


        /**
         * Prints out the contents of this AbstractContainer.
         * This implementation is just here for debugging purposes.
         */
        public override string ToString() {
            Oracle.Determinations.Masquerade.Lang.StringBuffer buf = new Oracle.Determinations.Masquerade.Lang.StringBuffer();

            Iterator i = this.Iterator();
            // Prints "[a, b]" for two elements and "[]" when empty.
            buf.Append('[');
            while (i.HasNext()) {
                buf.Append(i.Next());
                if (i.HasNext())
                    buf.Append(", ");
            }
            buf.Append(']');
            return buf.ToString(); ;
        }

        #region Methods to help us with using this in c#

        public virtual int Count {
            get {
                return Size();
            }
        }
        void System.Collections.ICollection.CopyTo(System.Array array, int index) {
            try {
                // The range check runs first so a short array fails before any element is copied.
                // A null array fails on Length and becomes NullPointerException.
                if (index < 0 || array.Length - index < Count)
                    throw new ArgumentOutOfRangeException(string.Format("Index {0} out of range for array copy", index));

                int i = index;
                foreach (object o in this)
                    array.SetValue(o, i++);
            }
            catch (NullReferenceException e) {
                throw new NullPointerException(e.Message, e);
            }
            catch (ArgumentException e) {
                throw new IndexOutOfBoundsException(e.Message, e);
            }
        }

        object System.Collections.ICollection.SyncRoot {
            get {
                // The set itself is the lock object for callers that synchronize through
                // ICollection.
                return this;
            }
        }
        bool System.Collections.ICollection.IsSynchronized {
            get {
                return false;
            }
        }

        public override IEnumerator GetEnumerator() {
            return new CollectionEnumerator(this);
        }
        #endregion
    }
}

namespace Oracle.Util.Concurrent {
    using System.Threading;
    using Oracle.Determinations.Masquerade.Util.Concurrent;
	using Oracle.Determinations.Masquerade.Util.Concurrent.Locks;

    /// <summary>
    /// A <see cref="ReadWriteLock"/> that wraps the underlying reentrant read/write lock
    /// and exposes its read and write locks through <see cref="Lock"/> wrappers.
    /// </summary>
    public sealed class ReentrantReadWriteLock : ReadWriteLock {
        /// <summary>
        /// The underlying Reentrant Read/Write lock implementation.
        /// </summary>
		private Oracle.Determinations.Masquerade.Util.Concurrent.Locks.ReentrantReadWriteLock underlyingImpl;

        /// <summary>
        /// The <see cref="Lock"/> wrapper for the underlying lock. Treat as read lock.
        /// </summary>
		private Lock wrappedReadLock;

        /// <summary>
        /// The <see cref="Lock"/> wrapper for the underlying lock. Treat as write lock.
        /// </summary>
		private Lock wrappedWriteLock;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReentrantReadWriteLock"/> class.
        /// </summary>
		public ReentrantReadWriteLock() {
			underlyingImpl = new Oracle.Determinations.Masquerade.Util.Concurrent.Locks.ReentrantReadWriteLock();
			// Both wrappers share one underlying lock and are made once, so ReadLock and WriteLock
			// return the same instances on every call.
			wrappedReadLock = new WrappedLock(underlyingImpl.ReadLock());
			wrappedWriteLock = new WrappedLock(underlyingImpl.WriteLock());
        }

        /// <summary>
        /// Returns the read lock
        /// </summary>
		/// <returns>the read lock.</returns>
		public Lock ReadLock()  {
			return wrappedReadLock;
		}

        /// <summary>
        /// Returns the write lock.
        /// </summary>
		/// <returns>the write lock.</returns>
		public Lock WriteLock() {
			return wrappedWriteLock;
		}

        /// <summary>
        /// INNER CLASS - A basic lock wrapper
        /// </summary>
        private class WrappedLock : Lock {

            /// <summary>
            /// reference to the underlying lock class
            /// </summary>
            private Oracle.Determinations.Masquerade.Util.Concurrent.Locks.Lock underlyingImpl;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="underlyingImpl">real lock class</param>
            internal WrappedLock(Oracle.Determinations.Masquerade.Util.Concurrent.Locks.Lock underlyingImpl) {
                this.underlyingImpl = underlyingImpl;
            }

            /// <summary>
            /// acquires the lock
            /// </summary>
            public virtual void Lock() {
                // Locking and unlocking are passed straight through; pairing each Lock with an
                // Unlock is up to the caller.
                underlyingImpl.Lock();
            }

            /// <summary>
            /// releases the lock
            /// </summary>
            public virtual void Unlock() {
                underlyingImpl.Unlock();
            }
        }
	}
}

namespace Oracle.Determinations.Masquerade.Sql {
    using System;
    using System.Collections;
    using System.Data;

    /// <summary>
    /// The data type to model a reference to a data set result in java is
    /// <c>ResultSet</c> but in .Net it is <c>IDataReader</c>
    /// We need an interface which has the methods which the 
    /// Determination Server calls  to process/navigate results
    /// from the inbuilt data source adapter (java dump,java reader)
    /// process. Rather than change the design of the Determination Server, this
    /// wrapper class is created over <c>IDataReader</c> to implement
    /// the methods needed by DS.
    /// </summary>
    public class ResultSet {
        #region Constants
        /// <summary>
        /// This constant indicates that the cursor moves in one direction only (from the first row to the last).
        /// </summary>
        public const int TYPE_FORWARD_ONLY = 1;
        /// <summary>
        /// This constant indicates that the cursor moves in both directions(forward and backward) and is not sensitive to updates made by others.
        /// </summary>
        public const int TYPE_SCROLL_INSENSITIVE = 2;
        /// <summary>
        /// This constant indicates that the cursor moves in both directions(forward and backward) and is sensitive to updates made by others.
        /// </summary>
        public const int TYPE_SCROLL_SENSITIVE = 3;
        /// <summary>
        /// This constant indicates the concurrency mode for a ResultSet object that may not be updated.
        /// </summary>
        public const int CONCUR_READ_ONLY = 1;
        /// <summary>
        /// This constant indicates the concurrency mode for a <c>ResultSet</c> object that may be updated.
        /// </summary>
        public const int CONCUR_UPDATABLE = 2;
        #endregion
        private IDataReader dataReader;

        /// <summary>
        /// Initializing a new instance of the <c>ResultSet</c> class from 
        /// the specifed DataReader.
        /// </summary>
        /// <param name="dataReader">A instance of the C# DataReader.</param>
        public ResultSet(IDataReader dataReader) {
            this.dataReader = dataReader;
        }


        /// <summary>
        /// Gets the value of the designated column in the current row of this 
        /// Java<code>ResultSet</code>object as an instance of class
        /// <code>Object</code>.
        /// This method will return the value of the given column
        /// </summary>
        ///<param name="columnIndex">the zero-based index of the column</param>
        ///<returns>the value of the column</returns>
        public virtual Object GetObject(int columnIndex) {
            // Indexes are zero-based, as IDataReader uses them. Database nulls come back as
            // DBNull.Value, not null.
            return this.dataReader.GetValue(columnIndex);
        }


        ///<summary>
        ///Gets the value of the designated column in the current row of this Java 
        /// <code>ResultSet</code> object as the C# <code>Object</code>.
        /// This method will return the value of the given column
        ///</summary>
        /// <param name="columnName">The column name whose value must be retrieved</param>
        /// <returns>the value of the column</returns>
        public virtual Object GetObject(string columnName) {
            
           // GetOrdinal throws IndexOutOfRangeException when no column has that name.
           return this.GetObject(this.dataReader.GetOrdinal(columnName));
        }
        ///<summary>
        /// Gets the designated column in the current row  of this Java <code>ResultSet</code>
        /// object as an <code>int</code> value in the C#
        /// This method will return the value of the given column
        ///</summary>
        /// <param name="columnIndex">The zero-based index of the column to retrieve the value for</param>
        /// <returns>the value of the column</returns>
        public virtual int GetInt(int columnIndex) {
            return this.dataReader.GetInt32(columnIndex);
        }

        ///<summary>
        /// Gets the designated column in the current row  of this Java <code>ResultSet</code>
        /// object as an <code>int</code> value in the C#.
        /// This method will return the value of the given column
        ///</summary>
        /// <param name="columnName">The name of the column to retrieve the value for</param>
        /// <returns>the value of the column</returns>
        public virtual int GetInt(String columnName) {
            return this.GetInt(this.dataReader.GetOrdinal(columnName));
        }

        /// <summary>
        /// Moves the cursor forward one row from its current position.
        /// A <code>ResultSet</code> cursor is initially positioned
		/// before the first row; the first call to the method
		/// <code>next</code> makes the first row the current row; the
		/// second call makes the second row the current row, and so on.
        /// </summary>
        /// <returns>(true)if the new current row is valid, (false)if there are no more rows</returns>
        public virtual bool Next() {
            // The reader starts before the first row, so Next must be called before any Get
            // method. It returns false once the rows run out.
            return dataReader.Read();
        }
    }
}

namespace Oracle.Determinations.Masquerade.IO {
    using System;

    /// <summary>
    /// A writer that collects characters in a buffer and passes them on to
    /// another <c>Writer</c> when the buffer is full or flushed.
    /// </summary>
    public class BufferedWriter : Writer {
        /// <summary>
        /// Buffer size in characters when none is given.
        /// </summary>
        private static int DEFAULT_BUFFER_SIZE = 8192;
        private Writer writer;
        private char[] buffer = new char[DEFAULT_BUFFER_SIZE];
        private int position;

        public BufferedWriter(Writer writer) {
            this.writer = writer;
        }
        public BufferedWriter(Writer writer, int sz) : this(writer) {
            // The chained constructor allocates the default 8192-char buffer first; it is replaced
            // here by one of the given size.
            this.buffer = new char[sz];
        }

        public override void Flush() {
            try {
                if (this.position > 0) {
                    // Buffered characters go out as one string, and position is reset only after
                    // that write succeeds.
                    this.writer.Write(new String(buffer, 0, this.position));
                    this.position = 0;
                }
                // The downstream writer is flushed even when nothing was buffered.
                this.writer.Flush();
            }
            catch(IOException io) {
                throw io;
            }
            catch(Exception e) {
                throw new IOException(e.Message, e);
            }
        }
        public override void Close() {
            try {
                // Buffered characters must be written before the downstream writer closes, or they
                // would be lost.
                this.Flush();
                this.writer.Close();
            }
            catch (IOException io) {
                throw io;
            }
            catch (Exception e) {
                throw new IOException(e.Message, e);
            }
        }
        public override void Write(char c) {
            try {
                // position is the next free slot. The buffer is flushed as soon as it fills, so
                // position never equals its length between calls.
                this.buffer[this.position++] = c;
                if (this.position.Equals(this.buffer.Length))
                    this.Flush();
            }
            catch (IOException io) {
                throw io;
            }
            catch (Exception e) {
                throw new IOException(e.Message, e);
            }
        }

        public override void Write(String s) {
            try {
                // Characters go one at a time through Write(char), so a long string may flush
                // several times. A null string surfaces as IOException.
                foreach (char c in s) {
                    this.Write(c);
                }
            }
            catch (IOException io) {
                throw io;
            }
            catch (Exception e) {
                throw new IOException(e.Message, e);
            }
        }

        public void NewLine() {
            try {
                // Environment.NewLine is "\r\n" on Windows.
                this.Write(Environment.NewLine);
            }
            catch (IOException io) {
                throw io;
            }
            catch (Exception e) {
                throw new IOException(e.Message, e);
            }
        }
    }
}

namespace Oracle.Util.Collections.Generic {
	using System.Collections.Generic;

	/// <summary>
	/// An immutable implementation on the <see cref="System.Collections.Generic.IList&lt;T&gt;"/> interface.
	/// </summary>
	/// <typeparam name="T">type of items this list (in)directly contains</typeparam>
	internal sealed class EmptyList<T> : IList<T> {

		#region EnumerableBase<T> Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		/// <summary>
		/// Returns a enumerator that iterates over this empty collection.
		/// </summary>
		/// <returns>enumerator instance</returns>
		/// <seealso cref="EmptyEnumerator&lt;T&gt;"/>
		public IEnumerator<T> GetEnumerator() {
			// A fresh empty enumerator on every call.
			return new EmptyEnumerator<T>();
		}

		#endregion

		#region ICollection Members

		/// <summary>
		/// This operation is not supported because the collection is immutable
		/// </summary>
		public void Add(T item) {
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// This operation is not supported because the collection is immutable
		/// </summary>
		public void Clear() {
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Always return false
		/// </summary>
		public bool Contains(T item) {
			return false;
		}

		/// <summary>
		/// This is effectively a noop since this is empty.
		/// </summary>
		public void CopyTo(T[] array, int arrayIndex) {
		}

		/// <summary>
		/// This operation is not supported because the collection is immutable
		/// </summary>
		public bool Remove(T item) {
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// returns zero always
		/// </summary>
		public int Count {
			get { return 0; }
		}

		/// <summary>
		/// Always returns true because the collection is immutable.
		/// </summary>
		public bool IsReadOnly {
			get { return true;  }
		}

		#endregion

		#region IList Members

		/// <summary>
		/// always returns minus 1 because the list is empty
		/// </summary>
		public int IndexOf(T item) {
			return -1;
		}

		/// <summary>
		/// This operation is unsupported because, even though its has no mutable characteristics,
		/// the index will always be out of bounds.
		/// </summary>
		public void Insert(int index, T item) {
			// Throws even for index 0, since no position exists to insert at in a list that cannot
			// change.
			throw new System.ArgumentOutOfRangeException();
		}

		/// <summary>
		/// This operation is not supported because the collection is immutable
		/// </summary>
		public void RemoveAt(int index) {
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Indexer will always throw an out of range exception
		/// </summary>
		public T this[int index] {
			get {
				// Every index is out of range for an empty list.
				throw new System.ArgumentOutOfRangeException();
			}
			set {
				// Setting is refused as a change to an immutable list, whatever the index.
				throw new System.NotSupportedException();
			}
		}

		#endregion
	}
}

namespace Org.Xml.Sax.Helpers {
    using Org.Xml.Sax;

    /// <summary>
    /// Provide an optional convenience implementation of Locator.
    /// </summary>
    public class LocatorImpl : Locator {
        private string publicId;
        private string systemId;
        private int lineNumber;
        private int columnNumber;

        /// <summary>
        /// Zero-argument constructor.
        /// 
        /// This will not normally be useful, since the main purpose
        /// of this class is to make a snapshop of an existing Locator.
        /// </summary>
        public LocatorImpl() {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public LocatorImpl(Locator locator) {
            // The values are copied once, so later changes to the source locator are not seen. The
            // setters are virtual, so a subclass override runs here before the subclass's own
            // constructor body.
            SetPublicId(locator.GetPublicId());
            SetSystemId(locator.GetSystemId());
            SetLineNumber(locator.GetLineNumber());
            SetColumnNumber(locator.GetColumnNumber());
        }

        /// <summary>
        /// Return the saved public identifier
        /// </summary>
        public virtual string GetPublicId() {
            return publicId;
        }

        /// <summary>
        /// Return the saved system identifier.
        /// </summary>
        public virtual string GetSystemId() {
            return systemId;
        }

        /// <summary>
        /// Return the saved line number (1-indexed)
        /// </summary>
        public virtual int GetLineNumber() {
            return lineNumber;
        }

        /// <summary>
        /// Return the saved column number (1-indexed)
        /// </summary>
        public virtual int GetColumnNumber() {
            return columnNumber;
        }

        /// <summary>
        /// Set the public identifier for this locator
        /// </summary>
        public virtual void SetPublicId(string publicId) {
            this.publicId = publicId;
        }

        /// <summary>
        /// Set the system identifier for this locator.
        /// </summary>
        public virtual void SetSystemId(string systemId) {
            this.systemId = systemId;
        }

        /// <summary>
        /// Set the line number for this locator (1-indexed).
        /// </summary>
        public virtual void SetLineNumber(int lineNumber) {
            this.lineNumber = lineNumber;
        }

        /// <summary>
        /// Set the column number for this locator (1-indexed).
        /// </summary>
        public virtual void SetColumnNumber(int columnNumber) {
            this.columnNumber = columnNumber;
        }
    }
}

namespace Org.Apache.Log4j {
    using System;
	using log4net;
    /// <summary>
    /// Class BasicConfigurator
    /// </summary>
    public static class BasicConfigurator {
        /// <summary>
        /// Configures the basic.
        /// </summary>
        public static void Configure() {
            // log4net's basic setup adds a console appender to the root logger.
            log4net.Config.BasicConfigurator.Configure();
        }

        /// <summary>
        /// Resets the configuration.
        /// </summary>
        public static void ResetConfiguration() {
            // Clears the logging configuration set up by Configure or any other means.
            log4net.LogManager.ResetConfiguration();
        }
    }
}

namespace Oracle.Determinations.Masquerade.Util {
    using System;
    using Oracle.Determinations.Masquerade.Lang;

    /// <summary>
    /// Serializable with the protected serialization constructor below, so the exception can be
    /// serialized and rebuilt.
    /// </summary>
    [Serializable]
	/// <summary>
	/// Thrown by <code>Pop</code> and <code>Peek</code> (when empty)
	/// </summary>
	public class EmptyStackException : RuntimeException {
		/// <summary>
		/// Default constructor.
		/// </summary>
		public EmptyStackException (): base() {}
		/// <summary>
		/// Constructor with message.
		/// </summary>
		/// <param name="s">Exception message</param>
		public EmptyStackException (System.String s) : base(s) {}
		/// <summary>
		/// constructor with message and inner exception
		/// </summary>
		/// <param name="s">Exception message</param>
		/// <param name="e">Inner exception</param>
		public EmptyStackException (System.String s, System.Exception e) : base(s, e) {}
        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyStackException" /> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
		protected EmptyStackException (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info, context) {
		}
	} // EmptyStackException
}
