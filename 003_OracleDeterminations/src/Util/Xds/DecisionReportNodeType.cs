using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Util.Xds
{
	/// <summary>
	/// Typesafe enum for a decision report node types.
	/// These node types are used in place of instanceof in order to know how to serialize a Decision Report.
	/// </summary>
	public sealed class DecisionReportNodeType : Serializable
	{
		/// <summary>
		/// Instances are compared by reference, and only the three static fields exist because the
		/// constructor is private.
		/// </summary>
		private readonly String m_Description;

		public static readonly DecisionReportNodeType RBAttr = new DecisionReportNodeType("attribute");
		public static readonly DecisionReportNodeType Relationship = new DecisionReportNodeType("relationship");
		public static readonly DecisionReportNodeType EntityInstance = new DecisionReportNodeType("entityinstance");

		private DecisionReportNodeType(String description)
		{
			this.m_Description = description;
		}

		public String GetDescription()
		{
			return this.m_Description;
		}

		public override String ToString()
		{
			return "DecisionReportNodeType {" + this.m_Description + '}';
		}
	}
}
