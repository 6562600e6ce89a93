using System;
using System.Globalization;

namespace Oracle.Determinations.Masquerade.Lang
{
    /// <summary> Instances of class <code>Character</code> represent values of the
    /// primitive type <code>char</code>.
    /// <p>
    /// Class <code>Character</code> also provides a number of methods to
    /// determine a character's category (lower case letter, digit, and so
    /// on) and to convert characters from uppercase to lowercase and vice
    /// versa.
    /// </summary>
    public sealed class Character : IComparable, IConvertible
    {
        /// <summary>
        /// Immutable, because Equals and GetHashCode depend on this single value never changing.
        /// </summary>
        private readonly char value;

        /// <summary> Constructs a character object.
        /// 
        /// </summary>
        /// <param name="value">the character to be converted to a Character object
        /// </param>
        public Character(char value)
        {
            this.value = value;
        }

        /// <summary> Returns the character value of this character object.
        /// 
        /// </summary>
        /// <returns> the character value of this character object
        /// </returns>
        public char CharValue()
        {
            return value;
        }

        /// <summary>
        /// Follows char.IsWhiteSpace, so every Unicode space separator counts, including the
        /// no-break space U+00A0.
        /// </summary>
        public static bool IsWhitespace(char ch)
        {
            return char.IsWhiteSpace(ch);
        }

        /// <summary> Determines if the specified character (Unicode code point)
        /// is a digit. A character is a digit if its general category type
        /// is <code>DECIMAL_DIGIT_NUMBER</code>.
        /// <p>
        /// Some Unicode character ranges that contain digits:
        /// <p><code>
        /// \u0030 through \u0039, ISO-LATIN-1 digits ('0' through '9')<br>
        /// \u0660 through \u0669, Arabic-Indic digits<br>
        /// \u06F0 through \u06F9, Extended Arabic-Indic digits<br>
        /// \u0966 through \u096F, Devanagari digits<br>
        /// \uFF10 through \uFF19, Fullwidth digits<br>
        /// </code>
        /// 
        /// Many other character ranges contain digits as well.
        /// 
        /// </summary>
        /// <param name="ch">the character to be tested.
        /// </param>
        /// <returns>  <code>true</code> if the character is a digit;
        /// <code>false</code> otherwise.
        /// </returns>
        public static bool IsDigit(char ch)
        {
            // char.IsDigit accepts any decimal digit category, so Arabic-Indic and fullwidth
            // digits also pass. Do not use it to validate ASCII numerals.
            return char.IsDigit(ch);
        }

        /// <summary> Determines if the specified character (Unicode code point) is a letter.
        /// A character is a letter if its general category type is any of the following:
        /// <ul>
        /// <li> <code>UPPERCASE_LETTER</code>
        /// <li> <code>LOWERCASE_LETTER</code>
        /// <li> <code>TITLECASE_LETTER</code>
        /// <li> <code>MODIFIER_LETTER</code>
        /// <li> <code>OTHER_LETTER</code>
        /// </ul>
        /// 
        /// </summary>
        /// <param name="ch">the character to be tested.
        /// </param>
        /// <returns>  <code>true</code> if the character is a letter;
        /// <code>false</code> otherwise.
        /// </returns>
        public static bool IsLetter(char ch)
        {
            return char.IsLetter(ch);
        }

        /// <summary> Determines if the specified character (Unicode code point) is a letter or
        /// digit. A character is a letter or digit if its general category type
        /// is either <code>DECIMAL_DIGIT_NUMBER</code> or any of the following:
        /// <code>UPPERCASE_LETTER</code>
        /// <code>LOWERCASE_LETTER</code>
        /// <code>TITLECASE_LETTER</code>
        /// <code>MODIFIER_LETTER</code>
        /// <code>OTHER_LETTER</code>
        /// 
        /// </summary>
        /// <param name="ch">the character to be tested.
        /// </param>
        /// <returns>  <code>true</code> if the character is a letter or digit;
        /// <code>false</code> otherwise.
        /// </returns>
        public static bool IsLetterOrDigit(char ch)
        {
            return char.IsLetterOrDigit(ch);
        }

        /// <summary> Determines if the specified character (Unicode code point) is a lowercase letter.
        /// A character is lowercase if its general category type is
        /// <code>LOWERCASE_LETTER</code>.
        /// </summary>
        /// <param name="ch">the character to be tested.
        /// </param>
        /// <returns>  <code>true</code> if the character is a lowercase letter;
        /// <code>false</code> otherwise.
        /// </returns>
        public static bool IsLowerCase(char ch)
        {
            return char.IsLower(ch);
        }

        /// <summary> Determines if the specified character (Unicode code point) is an uppercase letter.
        /// A character is a uppercase letter if its general category type is
        /// <code>UPPERCASE_LETTER</code>.
        /// </summary>
        /// <param name="ch">the character to be tested.
        /// </param>
        /// <returns>  <code>true</code> if the character is an uppercase letter;
        /// <code>false</code> otherwise.
        /// </returns>
        public static bool IsUpperCase(char ch)
        {
            return char.IsUpper(ch);
        }

        /// <summary> Determines if the given char(Unicode code point) is permissible as the first character in a
        /// Java identifier. The first character of an identifier must be a letter, a letter number,
        /// '_' or '$'.
        /// </summary>
        /// <param name="ch">the_character_to_be_tested.</param>
        /// <returns> <code>true</code> if character is permissible as the first character in a Java identifier
        /// <code>false</code> otherwise.</returns>
        public static bool IsJavaIdentifierStart(char ch)
        {

            // Letters of all five letter categories pass here, and letter numbers pass next. Only
            // '_' and '$' are accepted from outside those categories.
            if (Char.IsLetter(ch))
                return true;

            if (Char.GetUnicodeCategory(ch) == UnicodeCategory.LetterNumber)
                return true;

            return ch == '_' || ch == '$';
        }

        /// <summary> Determines if the specified character may be part of a Java
        /// identifier as other than the first character.
        /// <p>
        /// A character may be part of a Java identifier if it is a letter, a digit,
        /// '_', '$', a letter number or a combining mark.
        /// </summary>
        /// <param name="ch">the character to be tested
        /// </param>
        /// <returns>  <code>true</code> if the character may be part of a
        /// Java identifier; <code>false</code> otherwise.
        /// </returns>
        public static bool IsJavaIdentifierPart(char ch)
        {
            // This differs from IsJavaIdentifierStart only in also accepting digits and combining
            // marks.
            if (Char.IsLetterOrDigit(ch))
                return true;

            if (ch == '_' || ch == '$')
                return true;

            // Combining marks are accepted so that a base letter followed by a decomposed accent
            // stays part of one identifier.
            UnicodeCategory uc = Char.GetUnicodeCategory(ch);
            return uc == UnicodeCategory.LetterNumber ||
                   uc == UnicodeCategory.SpacingCombiningMark ||
                   uc == UnicodeCategory.NonSpacingMark;
        }

        /// <summary> Returns a hashcode for this Character.</summary>
        /// <returns> a hash code value.</returns>
        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary> Returns a String object representing this character's value.
        /// </summary>
        public override string ToString()
        {
            return ToString(value);
        }

        /// <summary> Returns a <code>String</code> object representing the
        /// specified character.
        /// 
        /// </summary>
        /// <param name="c">the character to be converted.
        /// </param>
        /// <returns> a string with a length of 1 containing
        /// as content the specified character.
        /// </returns>
        public static string ToString(char c)
        {
            return c.ToString();
        }

        /// <remarks>
        /// <p>If the character has a direct lowercase equivalent,
        /// the lowercase equivalent is returned.
        /// Otherwise the character is returned unchanged.</p>
        /// </remarks>
        public static char ToLowerCase(char c)
        {
            // char.ToLower uses the current culture, so the result can vary by locale; for
            // example, Turkish maps 'I' to a dotless i.
            return char.ToLower(c);
        }

        /// <summary>
        /// Same as toLowerCase(char).
        /// </summary>
        public static char ToLower(char c)
        {
            return ToLowerCase(c);
        }

        /// <remarks>
        /// <p>If the character has a direct uppercase equivalent,
        /// the uppercase equivalent is returned.
        /// Otherwise the character is returned unchanged.</p>
        /// </remarks>
        public static char ToUpperCase(char c)
        {
            // Depends on the current culture, in the same way as ToLowerCase.
            return char.ToUpper(c);
        }

        /// <summary> Returns a <code>Character</code> instance representing the
        /// specified <code>char</code> value.
        /// 
        /// </summary>
        /// <param name="c">a char value.
        /// </param>
        /// <returns> a <code>Character</code> instance representing
        /// <code>c</code>.
        /// </returns>
        public static Character ValueOf(char c)
        {
            return new Character(c);
        }

        /// <summary> Compares this object against the specified object.
        /// The result is <code>true</code> if and only if the argument is not
        /// <code>null</code> and is a <code>Character</code> object that
        /// represents the same <code>char</code> value as this object.
        /// 
        /// </summary>
        /// <param name="obj">the object to compare with.
        /// </param>
        /// <returns> <code>true</code> if the objects are the same;
        /// <code>false</code> otherwise.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Reference-equality short cut. The value comparison below gives the same answer.
            if (this == obj)
            {
                return true;
            }
            // Anything that is not a Character is never equal, including a boxed char with the
            // same value.
            Character that = obj as Character;
            if (that == null)
            {
                return false;
            }
            return this.value == that.value;
        }

        #region IComparable Members

        /// <summary> Compares two <code>Character</code> objects numerically.
        /// </summary>
        /// <returns> the value <code>0</code> if the argument Character is equal to
        /// this <code>Character</code>; a value less than <code>0</code> if this
        /// <code>Character</code> is numerically less than the
        /// <code>Character</code> argument; and a value greater than
        /// <code>0</code> if this <code>Character</code> is numerically greater
        /// than the <code>Character</code> argument (unsigned comparison).
        /// Note that this is strictly a numerical 
        /// comparison; it is not locale-dependent.
        /// </returns>
        public int CompareTo(object obj)
        {
            // Only another Character is accepted. Null and boxed chars throw InvalidCastException
            // rather than sorting first.
            if (!(obj is Character))
            {
                throw new System.InvalidCastException();
            }

            // Compares unsigned 16-bit code units, independent of culture: 'Z' (90) sorts before
            // 'a' (97).
            return value.CompareTo(((Character) obj).value);
        }

        #endregion

        #region IConvertible Members

        [CLSCompliant(false)]
        public System.UInt64 ToUInt64(System.IFormatProvider provider)
        {
            return Convert.ToUInt64(this.value);
        }

        [CLSCompliant(false)]
        public System.SByte ToSByte(System.IFormatProvider provider)
        {
            return Convert.ToSByte(this.value);
        }

        /// <summary>
        /// Floating-point, decimal, boolean and date conversions are refused, as System.Char's own
        /// IConvertible refuses them.
        /// </summary>
        public double ToDouble(System.IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public System.DateTime ToDateTime(System.IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public System.Single ToSingle(System.IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public bool ToBoolean(System.IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public int ToInt32(System.IFormatProvider provider)
        {
            return Convert.ToInt32(this.value);
        }

        [CLSCompliant(false)]
        public System.UInt16 ToUInt16(System.IFormatProvider provider)
        {
            return Convert.ToUInt16(this.value);
        }

        /// <summary>
        /// Throws OverflowException for code units above 32767.
        /// </summary>
        public System.Int16 ToInt16(System.IFormatProvider provider)
        {
            return Convert.ToInt16(this.value);
        }

        /// <summary>
        /// The provider has no effect on a char; the result is always the one-character string.
        /// </summary>
        string IConvertible.ToString(System.IFormatProvider provider)
        {
            return this.value.ToString(provider);
        }

        public System.Byte ToByte(System.IFormatProvider provider)
        {
            return Convert.ToByte(this.value);
        }

        public System.Char ToChar(System.IFormatProvider provider)
        {
            return this.value;
        }

        public System.Int64 ToInt64(System.IFormatProvider provider)
        {
            return Convert.ToInt64(this.value);
        }

        public System.TypeCode GetTypeCode()
        {
            return TypeCode.Char;
        }

        public System.Decimal ToDecimal(System.IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Delegates to the boxed char, so the target types refused above are refused here as well.
        /// </summary>
        public System.Object ToType(System.Type conversionType, System.IFormatProvider provider)
        {
            return Convert.ChangeType(this.value, conversionType, provider);
        }

        [CLSCompliant(false)]
        public System.UInt32 ToUInt32(System.IFormatProvider provider)
        {
            return Convert.ToUInt32(this.value);
        }

        #endregion
    }
}
