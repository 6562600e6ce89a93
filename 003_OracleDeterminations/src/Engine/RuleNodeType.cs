using System;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// A type safe enum which models the underlying type of this rule node (because we have
    /// both concrete and abstract implementations).
    /// </summary>
    [Serializable]
    public sealed class RuleNodeType : Serializable
    {
        /// <summary>
        /// The constructor is private, so METADATA and FOLDER are the only instances and can be
        /// compared by reference.
        /// </summary>
        private RuleNodeType( String value )
        {
            m_Value = value;
        }

        public String GetName( )
        {
            return m_Value;
        }

        public override String ToString()
        {
            return "RuleNodeType {" + m_Value + '}';
        }

        public static readonly RuleNodeType METADATA = new RuleNodeType( "Metadata" );
        public static readonly RuleNodeType FOLDER = new RuleNodeType( "Folder" );

        private readonly String m_Value;
    }
}
