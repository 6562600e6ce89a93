namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// Interface for culture localization capabilities, used for producing decision reports
    /// in the user's language. 
    /// <para>
    /// Custom localizations are always provided with a language and country locale;
    /// the getLanguageLocale method must up to the specification for the language tag returned in
    /// IETF RFC 3066, which contains subtags for language, region, and variant.
    /// </para>
    /// </summary>
    public interface LocalizedText
    {
        /// <summary>
        /// Return the language and country locale defined by this set of text resources.  This is an
        /// extended language tag as defined by IETF RFC 3066, comprising a two-letter ISO 639 language
        /// code, followed by an underscore and a two-letter ISO 3166 region code. For example, for U.S. English,
        /// this must return "en_US".
        /// 
        /// IMPLEMENTATIONS MUST NOT DIRECTLY INVOKE THIS METHOD ON ANY OBJECT RETURNED BY outputPackageBinding.
        /// </summary>
        ///<returns>the locale defined by these text resources</returns>
        string GetLanguageLocale();

        /// <summary>
        /// The unknown value for the given attribute type. Called if the attribute value is unknown (value set to null in Decision Reports)
        /// This method is called for each attribute of UNKNOWN type.
        /// This method is called during decision report serialization to get the text for a specific type.
        /// IMPLEMENTATIONS MUST NOT DIRECTLY INVOKE THIS METHOD ON ANY OBJECT RETURNED BY outputPackageBinding.
        /// </summary>
        /// <param name="type">an attribute HaleyType</param>
        /// <returns>the text to output when an attribute is unknown</returns>
        string GetUnknown(sbyte type);

        /// <summary>
        /// The uncertain value for the given attribute type. Called if the attribute value is uncertain (null value in Decision Reports)
        /// This method is called during decision report serialization to get the text for a specific type.
        /// IMPLEMENTATIONS MUST NOT DIRECTLY INVOKE THIS METHOD ON ANY OBJECT RETURNED BY outputPackageBinding.
        /// </summary>
        /// <param name="type">an attribute HaleyType</param>
        /// <returns>the text to output when an attribute's value is uncertain</returns>
        string GetUncertain(sbyte type);

        /// <summary>
        /// The true value for a Boolean attribute.  Called if the attribute type is Boolean, and
        /// the attribute value is true.
        /// This method is only called for Boolean attributes with a true value.
        /// 
        /// IMPLEMENTATIONS MUST NOT DIRECTLY INVOKE THIS METHOD ON ANY OBJECT RETURNED BY outputPackageBinding
        /// </summary>
        /// <returns>the text to output when a boolean attribute's value is !true</returns>
        string GetTrue();


        /// <summary>
        /// The false value for a Boolean attribute.  Called if the attribute type is Boolean, and
        /// the attribute value is false.
        /// This method is only called for Boolean attributes with a false value. 
        /// 
        /// IMPLEMENTATIONS MUST NOT DIRECTLY INVOKE THIS METHOD ON ANY OBJECT RETURNED BY outputPackageBinding
        /// </summary>
        /// <returns>the text to output when a boolean attribute's value is !false</returns>
        string GetFalse();


        /// <summary>
        /// The male text, which is used (if at all) with the word "one" when a male
        /// individual is omitted in a multiple-binding question.
        /// 
        /// IMPLEMENTATIONS MUST NOT DIRECTLY INVOKE THIS METHOD ON ANY OBJECT RETURNED BY outputPackageBinding
        /// </summary>
        /// <returns>the text to output when a male individual is omitted</returns>
        string GetMale();

        /// <summary>
        /// The female text, which is used (if at all) with the word "one" when a female
        /// individual is omitted in a multiple-binding question.
        /// 
        /// IMPLEMENTATIONS MUST NOT DIRECTLY INVOKE THIS METHOD ON ANY OBJECT RETURNED BY outputPackageBinding
        /// </summary>
        /// <returns>the text to output when a female individual is omitted</returns>
        string GetFemale();
    }
}
