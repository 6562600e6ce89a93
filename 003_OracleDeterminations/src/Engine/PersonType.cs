/*
 * Defines two fixed grammatical person values, third and second person. The private constructor
 * makes these the only instances, so reference comparison identifies them, and GetName returns the
 * stored label.
 */
using System;

using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine
{
    public sealed class PersonType : Serializable {
        public static readonly PersonType THIRD_PERSON = new PersonType("ThirdPerson");
        public static readonly PersonType SECOND_PERSON = new PersonType("SecondPerson");
    
        private readonly string m_Value;
        
        private PersonType(string value) {
            m_Value = value;
        }
        
        public string GetName() {
            return m_Value;
        }

        public override string ToString() {
            return "PersonType {" + m_Value + '}';
        }
    }
}
