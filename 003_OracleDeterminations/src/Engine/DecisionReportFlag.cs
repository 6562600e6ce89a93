using System;
using Serializable = Oracle.Determinations.Masquerade.IO.Serializable;
namespace Oracle.Determinations.Engine
{
	
	/// <summary>
	/// A fixed set of two instances built by the private constructor, so instances can be compared
	/// by reference.
	/// </summary>
	[Obsolete("This class is deprecated")]
	public sealed class DecisionReportFlag : Serializable
	{
		
		/*
		 * @return An integer value, appropriate for switch() statements
		 */
		public sbyte GetFlag()
		{
			// The flag values are 0 for RELEVANT and 1 for ALL.
			return m_Value;
		}
		
		/*
		 * @return A textual name for this constant
		 */
		public System.String GetName()
		{
			return m_Text;
		}
		
		/*
		 * @return A useful string
		 */
		override public System.String ToString()
		{
			
			return "DecisionReportFlag {" + m_Text + '}';
		}
		
		public static readonly DecisionReportFlag RELEVANT = new DecisionReportFlag((System.SByte) (0), "Relevant");
		public static readonly DecisionReportFlag ALL = new DecisionReportFlag((System.SByte) (1), "All attributes");
		
		private readonly sbyte m_Value;
		private readonly System.String m_Text;
		
		private DecisionReportFlag(sbyte value, System.String text)
		{
			m_Value = value;
			m_Text = text;
		}
	}
}
