using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local
{
    /// <summary>
    /// Local implementation of the RuleFolder interface.
    /// </summary>
    public sealed class LocalRuleFolder : RuleFolder
    {
        /// <summary>
        /// Constructs a new folder with no children.
        /// </summary>
        /// <param name="name">Name of the folder.</param>
        public LocalRuleFolder( string name )
        {
            // The empty list and map are shared, so this folder cannot be given children later.
            m_Name = name;
            m_Children = Collections.EMPTY_LIST;
            m_Properties = Collections.EMPTY_MAP;
        }

        /// <summary>
        /// Constructs a new folder with the specified children.
        /// </summary>
        /// <param name="name">Name of the folder.</param>
        /// <param name="children">List of children, kept as an unmodifiable view.</param>
        public LocalRuleFolder( string name, List children )
        {
            m_Name = name;
            // Callers keep the underlying list, so changes they make to it still show through this
            // view.
            m_Children = Collections.UnmodifiableList( children );
            m_Properties = Collections.EMPTY_MAP;
        }

        /// <inherits/>
        public List GetChildren( )
        {
            return m_Children;
        }

        /// <inherits/>
        public string GetName( )
        {
            return m_Name;
        }

        /// <inherits/>
        public RuleNodeType GetNodeType( )
        {
            return RuleNodeType.FOLDER;
        }

        /// <summary>Sets the string properties of this folder.</summary>
        /// <param name="map">Map of properties.</param>
        internal void SetProperties( Map map )
        {
            // Replaces the properties as a whole; the folder holds a read-only view of the map it
            // was given.
            m_Properties = Collections.UnmodifiableMap( map );
        }

        /// <inherits/>
        public Map GetProperties()
        {
            return m_Properties;
        }

        /// <inherits/>
        public override bool Equals( object o )
        {
            if( this == o )
            {
                return (true);
            }
            if( o == null || GetType() != o.GetType() )
            {
                return (false);
            }

            var folder = ( (LocalRuleFolder) o );

            // Equality covers children, name and properties; GetHashCode uses the same three
            // fields so equal folders hash alike.
            if( !m_Children.Equals( folder.m_Children ) )
            {
                return (false);
            }
            if( !m_Name.Equals( folder.m_Name ) )
            {
                return (false);
            }
            if( !m_Properties.Equals( folder.m_Properties ) )
            {
                return (false);
            }

            return (true);
        }

        /// <inherits/>
        public override int GetHashCode()
        {
            // Throws if the name is null, as does Equals.
            int result = m_Name.GetHashCode();
            result = 31 * result + m_Children.GetHashCode();
            result = 31 * result + m_Properties.GetHashCode();
            return (result);
        }

        /// <inherits/>
        public override string ToString()
        {
            var builder = new StringBuffer( 60 );
            builder.Append( "LocalRuleFolder { name = " );
            builder.Append( m_Name );
            builder.Append( " ; concludes = " );
            builder.Append( m_Name );
            builder.Append( " ; properties = " );
            builder.Append( m_Properties );
            builder.Append( " }" );

            return (builder.ToString());
        }

        private readonly List m_Children;
        private Map m_Properties;
        private readonly string m_Name;
    }
}
