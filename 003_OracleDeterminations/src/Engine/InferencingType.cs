using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine
{
	/// <summary>
	/// Represents the kind of inferencing the associated attribute is participating in.
	/// If <see cref="IsInferred()"/> evaluates to true,
	/// rules in the rulebase can conclude values for the attribute.
	/// </summary>
	[System.Serializable]
	public sealed class InferencingType : Serializable
	{
		public static readonly InferencingType BASE_LEVEL_ATTR = new InferencingType("Base Level");
		public static readonly InferencingType GOAL_ATTR = new InferencingType("Goal");
		public static readonly InferencingType INTERMEDIATE_ATTR = new InferencingType("Intermediate");
		public static readonly InferencingType STANDALONE_ATTR = new InferencingType("Standalone");
		
		private readonly System.String m_Value;
		
		private InferencingType(System.String value)
		{
			m_Value = value;
		}
		
		public System.String GetName()
		{
			return m_Value;
		}
		
		/// <summary>Returns a string represenation of this object </summary>
		public override System.String ToString()
		{
			return "InferencingType {" + m_Value + '}';
		}
		
		/// <summary>Returns true if the associated object is taking part in inference - this means that 
		/// you can draw conclusions about the value of this object eg Goal/Intermediate attributes
		/// </summary>
		/// <returns>True if the attribute is participating in inferencing 
		/// </returns>
		public bool IsInferred()
		{
			// Reference comparison is enough because the only instances are the four static
			// fields.
			return (this == GOAL_ATTR || this == INTERMEDIATE_ATTR);
		}
		
		/// <summary>True if the associated attribute can influence the value of another attribute
		/// ie. It can be used in rule premises
		/// </summary>
		public bool IsInfluencing()
		{
			return (this == BASE_LEVEL_ATTR || this == INTERMEDIATE_ATTR);
		}
	}
}
