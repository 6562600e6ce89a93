using System;

using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local {
	/// <summary>
	/// Metadata information for a rule, empty initially until filled in
	/// during Rulebase.InstantiateMetadata
	/// </summary>
	public sealed class LocalRuleMetadata : RuleMetadata, RuleNode, Serializable {
		/// <summary>
		/// The rule's id.
		/// </summary>
		private readonly String m_Id;
		/// <summary>
		/// The rule's name
		/// </summary>
		private readonly String m_Name;
		/// <summary>
		/// The id of the attribute concluded by the rule
		/// </summary>
		private readonly String m_ConcludedAttributeId;
		/// <summary>
		/// The attribute concluded by this rule
		/// </summary>
		private readonly LocalAttribute m_ConcludedAttribute;
		/// <summary>
		/// A map of properties associated with this rule
		/// </summary>
		private Oracle.Determinations.Masquerade.Util.Map m_Properties;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="id">
		/// module-scope unique id for this RuleNode
		/// (never <code>null</code>)
		/// </param>
		/// <param name="name">
		/// user-provided name for this RuleNode (never <code>null</code>)
		/// </param>
		/// <param name="concludes">
		/// The id of the attribute concluded by the rule, or null if
		/// it's a rule burst rule.
		/// </param>
		/// <param name="concludedAttr">
		/// The concluded attribute, or null if it's a rule burst rule.
		/// </param>
		public LocalRuleMetadata(
				String id,
				String name,
				String concludes,
				LocalAttribute concludedAttr) {
			m_Id = id;
			m_Name = name;
			m_ConcludedAttributeId = concludes;
			m_ConcludedAttribute = concludedAttr;
			// Properties start as a shared empty map and are replaced only through SetProperties,
			// so an instance built without properties still compares equal to another built the
			// same way.
			m_Properties = Collections.EMPTY_MAP;
		}


		/// <summary>
		/// Use this method to test whether this RuleNode is instance of RuleMetadata
		/// </summary>
		/// <returns>
		/// the type of this RuleNode implementation
		/// </returns>
		public RuleNodeType GetNodeType() {
			return RuleNodeType.METADATA;
		}

		/// <summary>
		/// Returns the id of this RuleNode
		/// </summary>
		/// <returns>
		/// An ID that is a case-sensitive name matching the regular
		/// expression "^[a-zA-Z]\w*$"
		/// (never <code>null</code>)
		/// </returns>
		public String GetId() {
			return m_Id;
		}

		/// <summary>
		/// Returns the name of this RuleNode
		/// </summary>
		/// <returns>
		/// The name (label) of this RuleNode.  This may be an empty
		/// string, but not <code>null</code>.
		/// </returns>
		public String GetName() {
			return m_Name;
		}

		/// <summary>
		/// Returns the id of the attribute concluded by the rule.
		/// </summary>
		/// <returns>
		/// The id, or <code>null</code> if this is a rule burst rule.
		/// </returns>
		public String GetConcludedAttributeId() {
			return m_ConcludedAttributeId;
		}

		/// <summary>
		/// Returns the attribute concluded by this rule.
		/// </summary>
		/// <returns>
		/// The attribute, or <code>null</code> if this is a rule burst rule.
		/// </returns>
		public RBAttr GetConcludedAttribute() {
			return m_ConcludedAttribute;
		}

		/// <summary>
		/// Sets the properties map after construction-time.
		/// </summary>
		/// <param name="properties">
		/// The map of metadata properties.
		/// </param>
		internal void SetProperties(
				Oracle.Determinations.Masquerade.Util.Map properties) {
			// The caller's map is wrapped rather than copied, so later changes the caller makes to
			// that map still show through this view.
			m_Properties = Collections.UnmodifiableMap(properties);
		}

		/// <summary>
		/// Returns the metadata properties associated with this rule.
		/// </summary>
		/// <returns>
		/// The map of metadata properties.  Keys and values are <c>String</c>s.
		/// </returns>
		public Oracle.Determinations.Masquerade.Util.Map GetProperties() {
			return m_Properties;
		}

		/// <summary>
		/// Check for equality using an unsynchronized algorithm
		/// </summary>
		/// <param name="o">
		/// An object to compare to this object for equality
		/// </param>
		/// <returns>
		/// <c>true</c> iff the two objects are equal to each other.  The two
		/// objects are equal if id, name, concluded attribute id and properties
		/// are equal.
		/// </returns>
		public override bool Equals(Object o) {
			if(this == o) {
				return true;
			}
			if(o == null || !GetType().Equals(o.GetType())) {
				return false;
			}
			LocalRuleMetadata lrm = (LocalRuleMetadata)o;
			// The concluded attribute id is null for rule burst rules, so it alone needs a
			// null-aware comparison; id, name and properties are taken as never null.
			if(m_ConcludedAttributeId == null
					? lrm.m_ConcludedAttributeId != null
					: !m_ConcludedAttributeId.Equals(
							lrm.m_ConcludedAttributeId)) {
				return false;
			}
			if(!m_Id.Equals(lrm.m_Id)) {
				return false;
			}
			if(!m_Name.Equals(lrm.m_Name)) {
				return false;
			}
			// The concluded attribute object itself takes no part in equality, which keeps Equals
			// in step with GetHashCode.
			if(!m_Properties.Equals(lrm.m_Properties)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns a hash code for this object that is consistent with the
		/// <c>Equals</c> method.
		/// </summary>
		/// <returns>
		/// An integer value representing a hash code for this object.  Two
		/// objects that are equal (according to the <c>Equals</c> method)
		/// return the same hash code, and two unequal objects should, but are
		/// not guaranteed to, return a different hash code.
		/// </returns>
		public override int GetHashCode() {
			// Uses the same fields as Equals, with the null concluded attribute id contributing 0,
			// so equal objects hash alike.
			int result = m_Id.GetHashCode();
			result = 31 * result + m_Name.GetHashCode();
			result = 31 * result
					+ (m_ConcludedAttributeId != null
							? m_ConcludedAttributeId.GetHashCode()
							: 0);
			result = 31 * result + m_Properties.GetHashCode();
			return result;
		}

		/// <summary>
		/// Returns a string representation of the state of this
		/// <c>LocalRuleMetadata</c> instance.
		/// </summary>
		/// <returns>
		/// A <c>String</c> describing this instance.
		/// </returns>
		public override String ToString() {
			StringBuffer sb = new StringBuffer(70);
			sb.Append("LocalRuleMetadata { ");
			sb.Append("id = ");
			sb.Append(m_Id);
			sb.Append(" ; name = ");
			sb.Append(m_Name);
			// Rule burst rules have no concluded attribute id, so that part is left out of the
			// text.
			if(m_ConcludedAttributeId != null) {
				sb.Append(" ; concludes = ");
				sb.Append(m_ConcludedAttributeId);
			}
			sb.Append(" ; properties = ");
			sb.Append(m_Properties);
			sb.Append(" }");
			return sb.ToString();
		}
	}
}
