using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine
{

    /// <summary>
    /// An object which models a node in the explanation/structure plan tree.
    /// </summary>
    public interface RuleNode : Serializable
    {
        /// <summary>
        /// Node name used in the structure tree.
        /// </summary>
        string GetName( );
        RuleNodeType GetNodeType( );
    }
}
