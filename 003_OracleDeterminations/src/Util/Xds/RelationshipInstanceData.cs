/*
 * Records the state of one named relationship from an entity instance: known with a list of
 * targets, unknown, or uncertain. Unknown and uncertain may also carry partial known targets and
 * known non-targets. The three states exclude each other; each setter clears the other flags and
 * keeps the caller's lists rather than copies, while getters hand out read-only views. Setters for
 * state, inferred, containment and direction raise the changed flag only when something differs,
 * and SetText and SetUserSet leave that flag alone. A new instance starts unknown with empty
 * lists.
 */
using Oracle.Determinations.Engine;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
namespace Oracle.Determinations.Util.Xds
{
	public sealed class RelationshipInstanceData : Serializable
	{
		public EntityInstanceData GetEntityInstance()
		{
			return m_EntityInstance;
		}
		
		/// <summary>
		/// Marks the relationship known. Changed is raised when it was unknown or uncertain before,
		/// or when the target lists differ by List equality.
		/// </summary>
		public void SetKnown(List targets)
		{
			if (m_Unknown || m_Uncertain || !m_Targets.Equals(targets)) OnChanged();
			m_Unknown = false;
			m_Uncertain = false;
			m_Targets = targets;
		}
		
		/// <summary>
		/// Convenience form for a single target, wrapped in a new one-element list.
		/// </summary>
		public void SetKnown(EntityInstanceData entInstData)
		{
			List targets = new ArrayList();
			targets.Add(entInstData);
			SetKnown(targets);
		}
		
		public void SetUnknown()
		{
			// Flags a change unless the relationship was already unknown with both lists empty.
			if (!m_Unknown || m_Targets.Size() != 0 || m_KnownNotTargets.Size() != 0) OnChanged();
			m_Unknown = true;
			m_Uncertain = false;
			m_Targets = Collections.EMPTY_LIST;
			m_KnownNotTargets = Collections.EMPTY_LIST;
		}
		
		public void SetUnknown(List knownTargets, List knownNotTargets)
		{
			if (!m_Unknown || !m_Targets.Equals(knownTargets) || !m_KnownNotTargets.Equals(knownNotTargets)) OnChanged();
			m_Unknown = true;
			m_Uncertain = false;
			m_Targets = knownTargets;
			m_KnownNotTargets = knownNotTargets;
		}
		
		public void SetUncertain()
		{
			// Uncertain with nothing known either way; the inferred precondition below still
			// applies.
			SetUncertain(Collections.EMPTY_LIST, Collections.EMPTY_LIST);
		}
		
		public void SetUncertain(List knownTargets, List knownNotTargets)
		{
			// Only inferred relationships may become uncertain, so SetInferred(true) must come
			// first; otherwise this throws and nothing changes.
			if (!m_Inferred) throw new IllegalStateException("Static (non-inferred) relationships cannot be set to uncertain");
			if (!m_Uncertain || !m_Targets.Equals(knownTargets) || !m_KnownNotTargets.Equals(knownNotTargets)) OnChanged();
			m_Unknown = false;
			m_Uncertain = true;
			m_Targets = knownTargets;
			m_KnownNotTargets = knownNotTargets;
		}
		
		public bool IsUnknown()
		{
			return m_Unknown;
		}
		
		public bool IsUncertain()
		{
			return m_Uncertain;
		}
		
		public bool IsInferred()
		{
			return m_Inferred;
		}
		
		public void SetInferred(bool inferred)
		{
			if (m_Inferred != inferred) OnChanged();
			m_Inferred = inferred;
		}
		
		public bool IsContainment()
		{
			return m_IsContainment;
		}
		
		public bool IsPrimaryDirection()
		{
			return m_IsPrimaryDirection;
		}
		
		public void SetContainment(bool isContainment)
		{
			if (m_IsContainment != isContainment) OnChanged();
			m_IsContainment = isContainment;
		}
		
		public void SetIsPrimaryDirection(bool isPrimaryDirection)
		{
			if (m_IsPrimaryDirection != isPrimaryDirection) OnChanged();
			m_IsPrimaryDirection = isPrimaryDirection;
		}
		
		public string GetText()
		{
			return m_Text;
		}
		
		public void SetText(string text)
		{
			m_Text = text;
		}
		
		/// <summary>
		/// Same view as GetKnownTargets; both wrap the stored target list.
		/// </summary>
		public List GetTargets()
		{
			return Collections.UnmodifiableList(m_Targets);
		}

		public List GetKnownNotTargets()
		{
			return Collections.UnmodifiableList(m_KnownNotTargets);
		}
		
		/// <summary>
		///	Gets the entities that are known targets of this relationship instance.
		/// </summary>
		public List GetKnownTargets()
		{
			return Collections.UnmodifiableList(m_Targets);
		}
		
		public string GetRelationshipName()
		{
			return m_RelationshipName;
		}
		
		public bool IsChanged()
		{
			return m_Changed;
		}
		
		public void SetChanged(bool changed)
		{
			m_Changed = changed;
		}

		private void OnChanged()
		{
			this.m_Changed = true;
		}
		
		public bool IsUserSet()
		{
			return m_UserSet;
		}

		public void SetUserSet(bool userSet)
		{
			m_UserSet = userSet;
		}
		
		#region Fields
		private readonly EntityInstanceData m_EntityInstance;
		private readonly string m_RelationshipName;
		private bool m_Uncertain = false;
		private bool m_Unknown = true;
		private bool m_UserSet = false;
		private bool m_Inferred = false;
		private bool m_IsContainment = false;
		private bool m_IsPrimaryDirection = false;
		private string m_Text = null;
		private bool m_Changed = false;
		/// <summary>
		/// Shared empty list used until a setter stores a caller's list.
		/// </summary>
		private List m_Targets = Collections.EMPTY_LIST;
		private List m_KnownNotTargets = Collections.EMPTY_LIST;
		#endregion
		
		#region Constructors
		internal RelationshipInstanceData(EntityInstanceData entInst, string relationshipName)
		{
			m_EntityInstance = entInst;
			m_RelationshipName = relationshipName;
		}
		#endregion

		#region C# properties
		public EntityInstanceData EntityInstance
		{
			get
			{
				return this.GetEntityInstance();
			}

		}
		public bool Unknown
		{
			get
			{
				return this.IsUnknown();
			}

		}
		public bool Uncertain
		{
			get
			{
				return this.IsUncertain();
			}

		}
		public bool Inferred
		{
			get
			{
				return this.IsInferred();
			}

		}
		public bool Containment
		{
			get
			{
				return this.IsContainment();
			}

		}
		public bool PrimaryDirection
		{
			get
			{
				return this.IsPrimaryDirection();
			}

		}
		public string Text
		{
			get
			{
				return this.GetText();
			}

		}
		public List Targets
		{
			get
			{
				return this.GetTargets();
			}
		}
		public List KnownNotTargets
		{
			get
			{
				return this.GetKnownNotTargets();
			}
		}
		public string RelationshipName
		{
			get
			{
				return this.GetRelationshipName();
			}
		}
		public bool Changed
		{
			get
			{
				return this.IsChanged();
			}
		}
		#endregion
	}

}
