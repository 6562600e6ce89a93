/*
 * Defines a closed set of four gender values, each pairing a small numeric flag with a lowercase
 * name. The private constructor means the static fields are the only instances, so callers can
 * compare values by reference. GetGender maps text back to one of these instances.
 */
using System;

using Oracle.Determinations.Util;


namespace Oracle.Determinations.Engine
{
    public sealed class GenderType : Oracle.Determinations.Masquerade.IO.Serializable
    {

        public static readonly GenderType MALE = new GenderType(0, "male");
        public static readonly GenderType FEMALE = new GenderType(1, "female");
        public static readonly GenderType NEUTER = new GenderType(2, "neuter");
        public static readonly GenderType GENERIC = new GenderType(3, "generic");

        private readonly sbyte m_Value;
        private readonly String m_Text;


        /// <summary>
        /// Private constructor for predefined values
        /// </summary>
        private GenderType(sbyte value, string text)
        {
            m_Value = value;
            m_Text = text;
        }

        public sbyte GetFlag()
        {
            return m_Value;
        }

        public string GetName()
        {
            return m_Text;
        }

        public override String ToString()
        {
            return "GenderType {" + m_Text + '}';
        }

        /// <summary>
        /// Compares the text to "male", "female" and "neuter" without regard to case. Any other
        /// text, "generic" included, falls through to GENERIC, so unrecognised input never raises
        /// an error.
        /// </summary>
        public static GenderType GetGender(String value)
        {
            if (Oracle.Determinations.Masquerade.Lang.JavaString.EqualsIgnoreCase(MALE.m_Text, value)) return MALE;

            if (Oracle.Determinations.Masquerade.Lang.JavaString.EqualsIgnoreCase(FEMALE.m_Text, value)) return FEMALE;

            if (Oracle.Determinations.Masquerade.Lang.JavaString.EqualsIgnoreCase(NEUTER.m_Text, value)) return NEUTER;

            return GENERIC;
        }
    }
}
