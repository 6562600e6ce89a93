namespace Oracle.Determinations.Engine.Local
{
	using Oracle.Determinations.Engine.Local.Temporal;
	using Oracle.Determinations.Engine.Util;
	using Oracle.Determinations.Masquerade.IO;
	using Oracle.Determinations.Masquerade.Lang;
    using Oracle.Determinations.Masquerade.Util;

	/// <summary>
	/// This implementation of <code>EntityInstance</code> is the base
	/// mechanism of representing individual instances of an entity.
	/// It contains two areas of data in addition to user flagging
	/// information.  The booleans are stored as an array of bytes
	/// holding the true/false/null state of each boolean attribute.
	/// The non-boolean values are stored as objects inside an array.
	/// This makes it much easier to handle than earlier implementations.
	/// <p> Pseudo-attributes (to support temporal ruleset-defined events)
	/// are only used for reactive analysis, so these instance variables
	/// are null for instances created during Mini-Analysis.
	/// </summary>
	public sealed class LocalEntityInstance : EntityInstance, Serializable
	{
		protected internal readonly LocalSession m_Session;
		private readonly LocalEntity m_Entity;
		private sbyte[] m_Booleans;
		private object[] m_Values;
		/// <summary>
		/// Indexed by the attribute slot passed to SetNonBooleanValue when the attribute is a
		/// global auto value. Sized by the hidden-attribute count, not the value count.
		/// </summary>
		private object[] m_HiddenValues;
		private readonly int m_Identifier; // unique to session, but not globally unique
		private string m_Name; // Unique to session.  May change at runtime
		/// <summary>
		/// Indexed by rule id and allocated only when the entity has proving rules. Otherwise it
		/// stays null, and IsDirty or MarkDirtyImmediate would fail on it.
		/// </summary>
		private bool[] m_DirtyRules;
		private readonly HaleyBitSet m_UserSetBooleans;
		private readonly HaleyBitSet m_UserSetValues;
		/// <summary>
		/// Kept alongside the user-set flags but never cleared by value changes; only
		/// SetValueSecondPerson changes it.
		/// </summary>
		private readonly HaleyBitSet m_SecondPersonValues;
		private Map m_UserData; // Created on demand (that data is rare!)
		private Map m_TemporalBooleanMap; // Created on demand
		/// <summary>
		/// Hypothetical instances reject every value write.
		/// </summary>
		private bool m_Hypothetical;

		/// <summary>
		/// ANY METHOD THAT CALLS THIS MUST VERIFY THAT THE NAME DOES NOT
		/// DUPLICATE ANOTHER INSTANCE NAME.
		/// </summary>
		protected internal LocalEntityInstance(LocalSession session, LocalEntity entity, int instanceId, string instanceName, bool isHypothetical)
		{
			m_Session = session;
			m_Entity = entity;
			m_Hypothetical = isHypothetical;

			// Every per-slot array and bit set below is sized from these entity counts. Slots
			// passed in later must stay below them.
			int bc = entity.GetBooleanCount();
			int vc = entity.GetValueCount();
			int rc = entity.GetRulebase().GetRuleCount();
			bool hasProvingRules = m_Entity.HasProvingRules();
			bool hasRelationshipRules = m_Entity.HasRelationshipRules();

			//Initialize the booleans
			m_Booleans = new sbyte[bc];

			//Initialize the flags
			m_UserSetBooleans = new HaleyBitSet(bc);

			m_Values = new object[vc];
			m_HiddenValues = new object[entity.GetHiddenAttributeCount()];
			m_UserSetValues = new HaleyBitSet(vc);
			m_SecondPersonValues = new HaleyBitSet(vc);

			if (hasProvingRules)
			{
				//Initialize the checkpoints
				m_DirtyRules = new bool[rc];
			}

			m_Identifier = instanceId;
			m_Name = instanceName;

			//Mark the entity's dependent rules
			LocalRulebase rulebase = (LocalRulebase) session.GetRulebase();
			AbstractRule[] rules = rulebase.GetOrderedRules();
			// A new instance starts with all of its entity's rules dirty, so the first think
			// evaluates each one for it.
			if (hasProvingRules)
			{
				for (int i = 0;i < rules.Length;i++)
				{
					if (rules[i].GetEntity() == entity)
					{
						MarkDirtyImmediate(rules[i]);
					}
				}
			}

			// Make sure to mark the evaluationrules that can generate relationships between this entity and other entities
			if (hasRelationshipRules)
			{
				LocalEntityInstance globalInstance = (LocalEntityInstance) m_Session.GetGlobalEntityInstance();
				if (globalInstance != null)
				{
					for (int i = 0;i < rules.Length;i++)
					{
						if (rules[i] is RelationshipRule)
						{
							Relationship concluding = ((RelationshipRule) rules[i]).GetConcludingRelationship();

							//Mark evaluation rules for new relationships between globals and entities new to this session
							if (concluding.GetSourceEntity() == entity || concluding.GetTargetEntity() == entity)
							{
								globalInstance.MarkDirtyImmediate(rules[i]);
							}
						}
					}
				}
			}
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.LocalEntityInstance" />
		public Oracle.Determinations.Engine.Entity GetEntity()
		{
			return m_Entity;
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.LocalEntityInstance" />
		public int GetIdentifier()
		{
			return m_Identifier;
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.LocalEntityInstance" />
		public string GetName()
		{
			return m_Name;
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.LocalEntityInstance" />
		public void SetName(string name)
		{
			if (name == null)
			{
				throw new NullPointerException("EntityInstance name cannot be null");
			}

			// Renaming to the current name does nothing, so no session rename or log entry
			// happens.
			if (name.Equals(m_Name))
			{
				return;
			}

			string old = m_Name;
			// The session registry is updated before the field, so a rename the session rejects by
			// throwing leaves the old name in place.
			m_Session.RenameEntityInstance(m_Entity, old, name);
			m_Name = name;

			EngineLoggingManager.INSTANCE.LogRenameEntityInstance(m_Session, this, old, name);
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.LocalEntityInstance" />
		public bool IsHypothetical()
		{
			return m_Hypothetical;
		}

		/// <summary>
		/// Negative ids mean the rule is not tracked and are ignored. A rule belonging to another
		/// entity throws after the session has already been marked.
		/// </summary>
		public void MarkDirtyImmediate(AbstractRule r)
		{
			int idx = r.GetID();
			if (idx < 0)
			{
				return;
			}

			// This is session state, so do not put in dirty state local to
			// the entity instance. Someday we may push this to the entity
			// instance and make the session look that up. The problem is
			// losing this information when the entity instance is
			// retracted and later recreated. We actually need to maintain
			// a list of all the dirty rules for a retracted instance so
			// that when it is recreated, we redirty the instance and
			// re-reason.
			m_Session.MarkRuleDirty(idx);

			LocalEntity entity = r.GetEntity();
			if (entity == m_Entity)
			{
				m_DirtyRules[idx] = true;
			}
			else
			{
				throw new IllegalStateException("Something wrong in markDirtyImmediate");
			}
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.LocalEntityInstance" />
		public Session GetSession()
		{
			return m_Session;
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.LocalEntityInstance" />
		public LocalSession GetLocalSession()
		{
			return m_Session;
		}

		internal bool IsDirty(int ruleId)
		{
			if (ruleId < 0)
			{
				return false;
			}
			// Throws if the entity has no proving rules, because the array was never created.
			return m_DirtyRules[ruleId];
		}

		internal void ClearDirty(int ruleId)
		{
			if (ruleId >= 0)
			{
				m_DirtyRules[ruleId] = false;
			}
		}

		internal object GetNonBooleanValue(int slot)
		{
			return m_Values[slot];
		}

		internal object GetHiddenValue(int slot)
		{
			return m_HiddenValues[slot];
		}

		internal sbyte GetBooleanByteValue(int slot)
		{
			return m_Booleans[slot];
		}

		/// <summary>
		/// Returns true only when the stored value actually changed. A non-user write never
		/// overrides a user-set value.
		/// </summary>
		internal bool SetBooleanValue(int slot, LocalAttribute attr, object value, List influencedRules, bool userSet)
		{
			if (m_Hypothetical)
			{
				throw new IllegalArgumentException("Cannot set values on a hypothetical entity instances");
			}

			bool isTemporalValue = (value is TemporalValue);
			sbyte newValue;
			TemporalValue tv = null;
			if (isTemporalValue)
			{
				newValue = HaleyBooleanValue.TEMPORAL;
				// Temporal values are stored as a marker byte in the array, with the normalized
				// value kept in the side map under the same slot.
				tv = HaleyBooleanValue.NormalizeTemporalBoolean((TemporalValue)value);
			}
			else
		  {
			newValue = HaleyBooleanValue.GetByteValueFromObject(value);
		  }
		  bool oldUserSet = m_UserSetBooleans.Get(slot);

		  //Exit if the attribute has been set by a user before
		  if (oldUserSet && !userSet)
		  {
			return false;
		  }

		  sbyte oldValue = m_Booleans[slot];
		  if (newValue == oldValue)
		  {
			// With equal marker bytes, a temporal value counts as unchanged only if the stored
			// temporal value is equal too. For non-temporal values the byte alone decides.
			if (newValue != HaleyBooleanValue.TEMPORAL || tv.Equals(GetBooleanTemporal(slot)))
			{
			  //There was no change to the value, check the userset flag and exit
			  if (userSet != oldUserSet)
			  {
				if (!userSet)
				{
				  m_UserSetBooleans.Unset(slot);
				}
				else if (newValue != HaleyBooleanValue.UNKNOWN) //Unknown value automatically clears the set flag
				{
				  m_UserSetBooleans.Set(slot);
				}
			  }
			  return false;
			}
		  }

		  //Fire the change attribute event
		  m_Session.FireAttributeChangeEvent(this, attr, value, userSet);


		  //We're using ordinal-mapped booleans - binary/ordinal mapped attributes aren't indexed or cached
		  m_Booleans[slot] = newValue;

		  if(newValue == HaleyBooleanValue.TEMPORAL)
		  {
			  // The side map must stay in step with the marker byte. Switching away from temporal
			  // removes the entry; a missing entry throws in ClearBooleanTemporal.
			  SetBooleanTemporal(slot, tv); // don't have to check overwrite because that's handled above
		  }
		  else if(oldValue == HaleyBooleanValue.TEMPORAL)
		  {
			  ClearBooleanTemporal(slot);
		  }
		  if (userSet)
		  {
			if (newValue == HaleyBooleanValue.UNKNOWN)
			{
			  //Set boolean value to unknown - clear user set flag
			  if (oldUserSet)
			  {
				m_UserSetBooleans.Unset(slot);
			  }
			}
			else if (!oldUserSet)
			{
			  //Set value to a known value - set user set flag
			  m_UserSetBooleans.Set(slot);
			}
		  }
		  else if (oldUserSet)
		  {
			//No longer user set - clear user flag
			m_UserSetBooleans.Unset(slot);
		  }

		  //Dirty attribute and get rid of old cached values
		  attr.DirtyAffectedRules(this);

		  // When a user clears a value back to unknown, its proving rule is re-dirtied so the
		  // value can be inferred again.
		  if (newValue == HaleyBooleanValue.UNKNOWN)
		  {
			//It's been set unknown - notify proving rule it has to re-prove itself.
			if (userSet)
			{
			  AbstractRule provingRule = attr.GetProvingRule();
			  if (provingRule != null)
			  {
				MarkDirtyImmediate(provingRule);
			  }
			}
		  }

		  return true;
		}

		/// <summary>
		/// Throws unless the slot currently holds the temporal marker.
		/// </summary>
		internal TemporalValue GetBooleanTemporal(int slot)
		{
			Integer key = new Integer(slot);
			if(m_TemporalBooleanMap == null || !m_TemporalBooleanMap.ContainsKey(key))
			{
				throw new RuntimeException("Internal engine exception: Missing boolean temporal value");
			}
			return (TemporalValue)m_TemporalBooleanMap.Get(key);
		}


		internal void SetBooleanTemporal(int slot, TemporalValue tv)
		{
			Integer key = new Integer(slot);
			if(m_TemporalBooleanMap == null)
			{
				m_TemporalBooleanMap = new HashMap();
			}
			m_TemporalBooleanMap.Put(key, tv);
		}

		internal void ClearBooleanTemporal(int slot)
		{
			Integer key = new Integer(slot);
			if(m_TemporalBooleanMap == null || !m_TemporalBooleanMap.ContainsKey(key))
			{
				throw new RuntimeException("Internal engine exception: Missing boolean temporal value");
			}
			m_TemporalBooleanMap.Remove(key);
		}

		internal bool SetNonBooleanValue(int slot, LocalAttribute attr, object value, List influencedRules, bool userSet)
		{
			if (m_Hypothetical)
			{
				throw new IllegalArgumentException("Cannot set values on a hypothetical entity instances");
			}

			// A global auto value bypasses the user-set checks and equality checks entirely. It
			// always fires an event and is stored in the hidden values.
			if (attr.IsGlobalAutoValue())
			{
				// Don't need the old one at all since it's a global value, but
				// throw it in since we want a change to occur.
				m_Session.FireAttributeChangeEvent(this, attr, value, false);
				m_HiddenValues[slot] = value;
			}
			else
		  {
			bool oldUserSet = m_UserSetValues.Get(slot);

			//Exit if the attribute has been set by a user before
			if (oldUserSet && !userSet)
			{
			  return false;
			}

			//Check for identity of ordinals - that's sufficient to prove equality for us
			if (value == m_Values[slot])
			{
			  //There was no change to the value, check the userset flag and exit
			  if (userSet != oldUserSet)
			  {
				if (!userSet)
				{
				  m_UserSetValues.Unset(slot);
				}
				else if (value != null) //null value automatically clears the set flag
				{
				  m_UserSetValues.Set(slot);
				}
			  }
			  return false;
			}

				// Values that are equal but not the same object also count as unchanged. Here the
				// user flag simply follows userSet, even when clearing.
				if (value != null && value.Equals(m_Values[slot]))
				{
					// There was no change to the entry, but the user may have set something
					if (userSet != oldUserSet)
					{
						m_UserSetValues.SetValue(slot, userSet);
					}
					return false;
				}

			//Fire the change attribute event
			m_Session.FireAttributeChangeEvent(this, attr, value, userSet);

			//We're using ordinal-mapped non-booleans - not indexed or cached
			m_Values[slot] = value;
			if (userSet)
			{
			  // As with booleans, setting null as a user clears the flag instead of setting it.
			  if (value == null)
			  {
				//Set value to null - clear user set flag
				if (oldUserSet)
				{
				  m_UserSetValues.Unset(slot);
				}
			  }
			  else if (!oldUserSet)
			  {
				//Set value to non-null - set user set flag
				m_UserSetValues.Set(slot);
			  }
			}
			else if (oldUserSet)
			{
			  //No longer user set - clear user flag
			  m_UserSetValues.Unset(slot);
			}
		  }

		  //Dirty attribute and get rid of old cached values
		  attr.DirtyAffectedRules(this);

		  if (value == null)
		  {
			//It's been set null - notify proving rule it has to re-prove itself.
			if (userSet)
			{
			  AbstractRule provingRule = attr.GetProvingRule();
			  if (provingRule != null)
			  {
				MarkDirtyImmediate(provingRule);
			  }
			}
		  }

		  return true;
		}

		/// <summary>
		/// Reason for non-public access: Users of this mechanism must
		/// know the access type and attribute to appropriately set and
		/// query values.  No need for user confusion.
		/// </summary>
		internal bool IsUserSet(int slot, sbyte type)
		{
			if (type == HaleyType.BOOLEAN)
			{
				return m_UserSetBooleans.Get(slot);
			}
			return m_UserSetValues.Get(slot);
		}

		/// <summary>
		/// This is a way to store per-session only data.  Reserved for use by
		/// the HaleyDriver.  This data gets destroyed and recreated when the session
		/// is changed.  <b>This data should not be serialized!</b> This data is NEVER
		/// serialized - never.
		/// </summary>
		internal void SetUserData(string name, object data)
		{
			if (m_UserData == null)
			{
				m_UserData = new HashMap();
			}
			m_UserData.Put(name, data);
		}

		/// <summary>
		/// This is a way to store per-session only data.  Reserved for use by
		/// the HaleyDriver.  This data gets destroyed and recreated when the session
		/// is changed.  <b>This data should not be serialized!</b> This data is NEVER
		/// serialized - never.
		/// </summary>
		internal object GetUserData(string name)
		{
			if (m_UserData == null)
			{
				return null;
			}
			return m_UserData.Get(name);
		}

		internal void SetValueSecondPerson(int slot, bool secondPerson)
		{
			if (secondPerson)
			{
				m_SecondPersonValues.Set(slot);
			}
			else
			{
				m_SecondPersonValues.Unset(slot);
			}
		}


		internal bool IsValueSecondPerson(int slot)
		{
			return m_SecondPersonValues.Get(slot);
		}

		/// <summary>
		/// The number of user set values.
		/// </summary>
		public int GetUserSetCount()
		{
			int total = m_UserSetBooleans.Count();
			total += m_UserSetValues.Count();
			return total;
		}

		/// <summary>
		/// The number of booleans that are not <code>null</code>.
		/// </summary>
		public int GetKnownBooleanValueCount()
		{
			int total = 0;
			// Throws after Invalidate, because the arrays are then null.
			for (int i = 0; i < m_Booleans.Length; i++)
			{
				if (m_Booleans[i] != HaleyBooleanValue.UNKNOWN)
				{
					total++;
				}
			}
			return total;
		}

		/// <summary>
		/// The number of non-boolean values
		/// </summary>
		public int GetKnownValueCount()
		{
			int total = 0;
			for (int i = 0; i < m_Values.Length; i++)
			{
				if (m_Values[i] != null)
				{
					total++;
				}
			}
			return total;
		}

		/// <summary>
		/// Provides a nicer view of this particular entity instance's known data.
		/// This is intended to be a decent debugging tool.
		/// </summary>
		public override string ToString()
		{
			int unknown = 0;
			int uncertain = 0;
			int known = 0;

			//Cruise the booleans
			int limit = m_Booleans.Length;
			for (int i = 0;i < limit;i++)
			{
				sbyte b = m_Booleans[i];
				switch (b)
				{
					case HaleyBooleanValue.UNKNOWN:
						unknown++;
						break;
					// The uncertain boolean byte is matched by its literal value here.
					case 3:
						uncertain++;
						break;
					default:
						known++;
						break;
				}
			}

			//Cruise the values
			limit = m_Values.Length;
			for (int i = 0;i < limit;i++)
			{
				object o = m_Values[i];
				if (o == null)
				{
					unknown++;
				}
				else if (o == Uncertain.INSTANCE)
				{
					uncertain++;
				}
				else
				{
					known++;
				}
			}

			int userSetValues = m_UserSetBooleans.Count() + m_UserSetValues.Count();

			//Build the writeup.
			return "EntityInstance { Entity = " + m_Entity.ToString() + " ; identifier = " + m_Identifier + " ; dirty rules = " + (m_DirtyRules == null ? 0 : m_DirtyRules.Length) + " ; user set values = " + userSetValues + " ; known values = " + known + " ; unknown values = " + unknown + " ; uncertain values = " + uncertain + " }"; //$NON-NLS-7$ //$NON-NLS-5$ //$NON-NLS-3$ //$NON-NLS-1$
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.LocalEntityInstance" />
		internal void Invalidate()
		{
			m_Booleans = null;
			m_Values = null;
			m_HiddenValues = null;
			m_DirtyRules = null;
			m_UserData = null;
		}

		public void MarkContainmentComplete(bool complete, Entity entity)
		{
			Entity localEntity = GetEntity();
			Entity outerEntity = entity;
			if (!outerEntity.GetContainingRelationship().GetSourceEntity().Equals(localEntity))
			{
				throw new IllegalArgumentException("Entity " + localEntity.GetName() + " does not contain entity " + outerEntity.GetName());
			}

			LocalRelationship r = (LocalRelationship) outerEntity.GetContainingRelationship();

			if (r.IsInferred())
			{
				throw new IllegalStateException("Containment completeness can not be set on an inferred entity");
			}

			RelationshipRegistry reg = m_Session.GetRelationships();
			// The user-set flag is recorded even when completeness does not change. A think is
			// requested only if SetComplete reports a change.
			reg.SetUserSet(r, this, complete);
			// Incomplete is stored as null, meaning unknown, rather than false.
			if (reg.SetComplete(r, this, complete ? Boolean.TRUE : null))
			{
				m_Session.RequireThink();
				m_Session.MarkEntityDirty(m_Entity);
			}
		}

		public bool IsContainmentComplete(Entity entity)
		{
			Entity localEntity = this.GetEntity();
			Entity innerEntity = entity;
			if (innerEntity.IsGlobal() || !innerEntity.GetParentEntity().Equals(localEntity))
			{
				throw new IllegalArgumentException("Entity " + localEntity.GetName() + " does not contain entity " + innerEntity.GetName());
			}

			LocalRelationship r = (LocalRelationship) innerEntity.GetContainingRelationship();
			return r.IsKnown(this);
		}

		public EntityInstance GetContainingEntityInstance()
		{
			Relationship reverse = this.GetEntity().GetContainingRelationship();
			if (reverse != null)
			{
				Relationship forward = reverse.GetSymmetricRelationship();
				if (forward == null)
				{
					throw new IllegalStateException("No reverse defined for containment relationship " + reverse.GetName());
				}

				EntityInstance containingInstance = forward.GetTarget(this);
				return containingInstance;
			}
			else
			{
				return null;
			}
		}

		public List GetChildren(Entity entity)
		{
			Relationship r = entity.GetContainingRelationship();
			if(!r.GetSourceEntity().GetName().Equals(m_Entity.GetName()))
			{
				throw new IllegalArgumentException("entity '" + entity.GetName() + "' is not a child of this instance's entity.");
			}
			// When the children are not known to be complete, only the known targets are returned.
			if(!r.IsKnown(this))
			{
				return r.GetKnownTargets(this);
			}
			else
			{
				return r.GetAllTargets(this);
			}
		}

	}
}
