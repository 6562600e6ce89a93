using System;

using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.Text;

namespace Oracle.Determinations.Engine.Local {
	/// <summary>
	/// Local implementation of an <c>Entity</c>.
	/// </summary>
	/// <remarks>
	/// This class introduces both mutator and accessor
	/// methods to provide increased functionality and efficiency for
	/// by <c>LocalEntityInstance</c> and <c>LocalRulebase</c>.
	/// </remarks>
	public sealed class LocalEntity : Entity, Serializable
			{
		/// <summary>
		/// The name (id) of the entity.
		/// </summary>
		private readonly String m_Name;
		/// <summary>
		/// A <c>List</c> of attributes idenfied by name and role and mapped
		/// from names to <c>LocalAttribute</c>s
		/// </summary>
		private readonly Oracle.Determinations.Masquerade.Util.List m_Attributes = new ArrayList();
		/// <summary>
		/// A (slot) ordered list of local orderings.
		/// </summary>
		private readonly Oracle.Determinations.Masquerade.Util.List m_Orders = new ArrayList(5);
		/// <summary>
		/// A (slot) ordered list of relationship definitions.
		/// </summary>
		private readonly Oracle.Determinations.Masquerade.Util.List m_Relationships = new ArrayList(5);

		/// <summary>
		/// The "slot" of this entity
		/// </summary>
		private readonly int m_Slot;
		/// <summary>
		/// The max Boolean attribute value
		/// </summary>
		private int m_BooleanCount;
		/// <summary>
		/// The max value of all other (including relational) attribute types.
		/// </summary>
		private int m_ValueCount;
		/// <summary>
		/// An array of the <c>LocalAttribute</c> instances by slot for
		/// Boolean attributes.
		/// </summary>
		private LocalAttribute[] m_BooleanAttributes;
		/// <summary>
		/// An array of the <c>LocalAttribute</c> instances by slot for all
		/// other attribute types (including relational).
		/// </summary>
		private LocalAttribute[] m_ValueAttributes;
		/// <summary>
		/// A map of properties associated with this <c>Entity</c>.  Maps strings
		/// to strings.
		/// </summary>
		private Oracle.Determinations.Masquerade.Util.Map m_Properties;
		/// <summary>
		/// Documentation on this entity.
		/// </summary>
		private String m_Text;
		/// <summary>
		/// A map of LocalOrder by name.
		/// </summary>
		private Oracle.Determinations.Masquerade.Util.Map m_OrdersByName;
		/// <summary>
		/// A map of LocalRelationship by name.
		/// </summary>
		private Oracle.Determinations.Masquerade.Util.Map m_RelationshipsByName;
		/// <summary>
		/// A map of LocalAttribute by name.
		/// </summary>
		private Oracle.Determinations.Masquerade.Util.Map m_AttributesByName;
		/// <summary>
		/// A list of EntityInstanceRule indicating how instances of this
		/// entity are created.  If none, then instances can only be created
		/// through Session.CreateEntityInstance.
		/// </summary>
		private Oracle.Determinations.Masquerade.Util.List m_InstanceCreationRules;
		/// <summary>
		/// A map of LocalAttribute by name for hidden attributes.
		/// </summary>
		private Oracle.Determinations.Masquerade.Util.Map m_HiddenAttributesByName;
		/// <summary>
		/// The Rulebase to which this entity belongs.
		/// </summary>
		private readonly LocalRulebase m_Rulebase;
		/// <summary>
		/// An id attribute, giving this entity one or more literal identifiers,
		/// instead of using the unnamed global identifier
		/// </summary>
		private LocalAttribute m_IdentifyingAttribute;
		/// <summary>
		/// Marks whether any proving rules are defined in this entity.
		/// </summary>
		private bool m_HasProvingRules;
		/// <summary>
		/// Marks whether any relationship rules are defined in this entity.
		/// </summary>
		private bool m_HasRelationshipRules;
		/// <summary>
		/// Does this entity have a single "time" attribute, or a "start date"
		/// attribute and an "end date" attribute for temporal reasoning.
		/// </summary>
		private bool m_TimeAttribute;
		/// <summary>
		/// Should this entity infer instance creation for those relationships
		/// that origin or terminate in it?
		/// </summary>
		private InferEntityInstanceHandler m_InferInstanceHandler;
		/// <summary>
		/// The parent entity of this entity
		/// </summary>
		private Entity m_ParentEntity;
		/// <summary>
		/// The child entities of this entity
		/// </summary>
		private Oracle.Determinations.Masquerade.Util.List m_ChildEntities;
		/// <summary>
		/// The relationship that contains instances of this entity
		/// </summary>
		private Relationship m_ContainingRelationship;

		/// <summary>
		/// Construct a <c>LocalEntity</c> with the given name and starting
		/// attribute slot.
		/// </summary>
		/// <param name="name">
		/// The name of the entity.
		/// </param>
		/// <param name="slot">
		/// The slot of the entity.
		/// </param>
		/// <param name="rulebase">
		/// The <c>Rulebase</c> to which this entity belongs
		/// </param>
		/// <param name="identifyingAttribute">
		/// The <c>LocalAttribute</c> that identifies this rule "literally", ie
		/// not with a global identifier.  It is ignored for the global rule.
		/// </param>
		internal LocalEntity(String name, int slot, LocalRulebase rulebase, LocalAttribute identifyingAttribute) {
			m_Name = name;
			m_BooleanCount = 0;
			m_ValueCount = 0;
			m_Slot = slot;
			m_Rulebase = rulebase;
			m_AttributesByName = new HashMap();
			m_HiddenAttributesByName = Collections.EMPTY_MAP;
			m_RelationshipsByName = new HashMap();
			m_Properties = Collections.EMPTY_MAP;
			m_IdentifyingAttribute = identifyingAttribute;
			m_OrdersByName = new HashMap();
			m_ChildEntities = new ArrayList();
		}

		/// <summary>
		/// Construct a <c>LocalEntity</c> with the given name and starting
		/// attribute slot.
		/// </summary>
		/// <param name="name">
		/// The name of the entity.
		/// </param>
		/// <param name="slot">
		/// The slot of the entity.
		/// </param>
		/// <param name="rulebase">
		/// The <c>Rulebase</c> to which this entity belongs
		/// </param>
		internal LocalEntity(String name, int slot, LocalRulebase rulebase) {
			m_Name = name;
			m_BooleanCount = 0;
			m_ValueCount = 0;
			m_Slot = slot;
			m_Rulebase = rulebase;
			m_AttributesByName = new HashMap();
			m_HiddenAttributesByName = new HashMap();
			m_RelationshipsByName = new HashMap();
			m_Properties = Collections.EMPTY_MAP;
			m_OrdersByName = new HashMap();
			m_ChildEntities = new ArrayList();
		}


		/// <summary>
		/// Sets up the Boolean and other attribute arrays by slot, and records
		/// whether proving rules and relationship rules apply to this entity.
		/// </summary>
		internal void Rebuild() {
			// The arrays are sized from the slot counters that AddAttribute advances, so every
			// slot it handed out has a place; attributes added after this call are not in the
			// arrays until Rebuild runs again.
			m_BooleanAttributes = new LocalAttribute[m_BooleanCount];
			m_ValueAttributes = new LocalAttribute[m_ValueCount];
			for(int i = m_Attributes.Size(), j = 0; j < i; j++) {
				// Faster to just access element array
				LocalAttribute att = (LocalAttribute)m_Attributes.Get(
						j);
				// Type 1 is the Boolean type here, matching the counter AddAttribute chose for the
				// slot, so each attribute lands in the array its slot was counted against.
				if(1 == att.GetValueType()) {
					m_BooleanAttributes[att.GetSlot()] = att;
				} else {
					m_ValueAttributes[att.GetSlot()] = att;
				}
			}
			// The rule order must already be settled when this runs, because both flags are read
			// from the rulebase's ordered rules.
			foreach(AbstractRule rule in m_Rulebase.GetOrderedRules()) {
				if(this == rule.GetEntity()) {
					m_HasProvingRules = true;
				}
				// Once a relationship rule touching this entity has been seen, the check is
				// skipped for later rules.
				if(rule is RelationshipRule && !m_HasRelationshipRules) {
					Relationship rel = ((RelationshipRule)rule).GetRelationship();
					this.m_HasRelationshipRules |=
						rel.GetSourceEntity().Equals(this) ||
						rel.GetTargetEntity().Equals(this);
				}
				// Both flags only ever go from false to true, so the scan can stop as soon as both
				// are set.
				if(m_HasProvingRules && m_HasRelationshipRules) {
					break;
				}
			}
		}

		/// <summary>
		/// Tests whether this entity has proving rules.
		/// </summary>
		/// <returns>
		/// <c>true</c> iff at least one rule is defined in this entity.
		/// </returns>
		/// <remarks>
		/// This information must be collected after rule ordering is
		/// performed, and is collected when Rebuild is called.
		/// </remarks>
		internal bool HasProvingRules() {
			return m_HasProvingRules;
		}

		/// <summary>
		/// Returns the inferenceing type of this entity, based upon the providing types
		/// of the attributes in the entity
		/// </summary>
		/// <returns>
		/// The InferencingType.
		/// </returns>
		public InferencingType GetInferencingType() {
			if (IsInferred()) {
				return InferencingType.GOAL_ATTR;
			}
			else {
				return InferencingType.STANDALONE_ATTR;
			}
		}

		/// <summary>
		/// Tests whether this entity has relationship rules defined.
		/// </summary>
		/// <returns>
		/// <c>true</c> iff at least one relationship rule is defined that
		/// projects onto this entity.
		/// </returns>
		/// <remarks>
		/// This information must be collected after rule ordering is
		/// performed, and is collected when Rebuild is called.
		/// </remarks>
		internal bool HasRelationshipRules() {
			return m_HasRelationshipRules;
		}

		/// <summary>
		/// Returns the Rulebase to which this Entity belongs.
		/// </summary>
		/// <returns>
		/// the Rulebase (never <code>null</code>)
		/// </returns>
		public Rulebase GetRulebase() {
			return (Rulebase)m_Rulebase;
		}

		/// <summary>
		/// Returns the Rulebase to which this Entity belongs.
		/// </summary>
		/// <returns>
		/// the Rulebase (never <code>null</code>)
		/// </returns>
		public LocalRulebase GetLocalRulebase() {
			return m_Rulebase;
		}

		/// <summary>
		/// Add an attribute to this Entity.
		/// </summary>
		/// <param name="name">
		/// The name of the attribute.
		/// </param>
		/// <param name="ruleburstType">
		/// The type of attribute, for rule bursting.
		/// </param>
		/// <returns>
		/// A <c>LocalAttribute</c> instance.
		/// </returns>
		/// <exception cref="IllegalArgumentException">
		/// If the attribute cannot be created.
		/// </exception>
		public LocalAttribute AddAttribute(String name, sbyte ruleburstType) {
			if(m_AttributesByName.ContainsKey(name)) {
				throw new IllegalArgumentException(
						"An attribute with the name " + name
								+ " already exists in this entity");
			}
			// Boolean and non-Boolean attributes are numbered separately, so a slot is unique only
			// within its own kind; for example Boolean, number, Boolean give slots 0, 0 and 1.
			int slot = (ruleburstType == HaleyType.BOOLEAN
					? m_BooleanCount++
					: m_ValueCount++);
			LocalAttribute result = new LocalAttribute(
					name,
					ruleburstType,
					this,
					slot);
			m_Attributes.Add(result);
			m_AttributesByName.Put(name, result);
			// Adding a datetime or time-of-day attribute marks the entity as having a time
			// attribute; the flag is never cleared.
			m_TimeAttribute |=
					(ruleburstType == HaleyType.DATETIME
							|| ruleburstType == HaleyType.TIME_OF_DAY);
			return result;
		}

		/// <summary>
		/// Add a hidden attribute to this entity.
		/// </summary>
		/// <param name="name">
		/// The name of the hidden attribute.
		/// </param>
		/// <param name="ruleburstType">
		/// The type of attribute, for rule bursting.
		/// </param>
		/// <returns>
		/// The hidden attribute
		/// </returns>
		internal LocalAttribute AddHiddenAttribute(String name, sbyte ruleburstType) {
			if(m_HiddenAttributesByName.ContainsKey(name)) {
				throw new IllegalArgumentException(
						"A hidden attribute with the name " + name
								+ " already exists in this entity");
			}
			if(m_AttributesByName.ContainsKey(name)) {
				throw new IllegalArgumentException(
						"A non-hidden attribute with the name " + name
								+ " already exists in this entity");
			}
			// Hidden attributes are numbered by their count, so the first gets slot 0, the next 1,
			// and so on, separately from the visible attribute slots.
			int slot = m_HiddenAttributesByName.Size();
			// The three-argument constructor starts this map as the shared empty map, so a real
			// map is put in place before the first hidden attribute is stored.
			if(slot == 0) {
				m_HiddenAttributesByName = new HashMap();
			}
			LocalAttribute result = new LocalAttribute(
					name,
					ruleburstType,
					this,
					slot);
			// Every hidden attribute is given a global auto value.
			result.SetGlobalAutoValue(true);
			m_HiddenAttributesByName.Put(name, result);
			return result;
		}

		/// <summary>
		/// Add a local order to this entity.
		/// </summary>
		/// <param name="name">
		/// The name of the order.
		/// </param>
		/// <returns>
		/// The order.
		/// </returns>
		internal LocalOrder AddOrder(String name) {
			if(m_OrdersByName.ContainsKey(name)) {
				throw new IllegalArgumentException(
						"An order with the name " + name
								+ " already exists in this entity");
			}
			// Orders belong to non-global entities only.
			if(IsGlobal()) {
				throw new IllegalArgumentException(
						"Cannot order a global entity");
			}
			int slot = m_Orders.Size();
			LocalOrder result = new LocalOrder(name, this, slot);
			m_Orders.Add(result);
			m_OrdersByName.Put(name, result);
			return result;
		}

		/// <summary>
		/// Adds a relationship for this entity.
		/// </summary>
		/// <param name="rel">
		/// The relationship to be added.
		/// </param>
		/// <exception cref="IllegalStateException">
		/// Thrown if this entity is not the "source" entity of the
		/// given relationship.
		/// </exception>
		/// <exception cref="IllegalArgumentException">
		/// Thrown if a relationship with the same name is already defined.
		/// </exception>
		internal void AddRelationship(LocalRelationship rel) {
			if(this != rel.GetSourceEntity()) {
				throw new IllegalStateException(
						"Relationship must have this entity as the source entity");
			}
			if(m_RelationshipsByName.ContainsKey(rel.GetName())) {
				throw new IllegalArgumentException(
						"A relationship named " + rel.GetName()
								+ " already exists for this entity");
			}
			m_RelationshipsByName.Put(rel.GetName(), rel);
			// The slot is set before the add, so it equals the index the relationship takes in the
			// list.
			rel.SetSlotInEntity(m_Relationships.Size());
			m_Relationships.Add(rel);
		}

		/// <summary>
		/// Sets the properties map after construction-time.
		/// </summary>
		/// <param name="properties">
		/// The properties.
		/// </param>
		internal void SetProperties(Oracle.Determinations.Masquerade.Util.Map properties) {
			m_Properties = Collections.UnmodifiableMap(properties);
		}

		/// <summary>
		/// Sets the textual documentation after construction-time.
		/// </summary>
		/// <param name="text">
		/// The textual description
		/// </param>
		internal void SetText(String text) {
			m_Text = text;
		}


		/// <summary>
		/// Returns the name of this EntityNode
		/// </summary>
		/// <returns>
		/// The name (label) of this EntityNode.  This may be an empty
		/// string, but not <code>null</code>.
		/// </returns>
		public String GetName() {
			return m_Name;
		}

		/// <summary>
		/// Returns the attributes defined in an <c>Entity</c>.
		/// </summary>
		/// <returns>
		/// A unmodifiable <c>List</c> of <c>LocalAttribute</c>s.
		/// </returns>
		public Oracle.Determinations.Masquerade.Util.List GetAttributes() {
			return Collections.UnmodifiableList(m_Attributes);
		}

		/// <summary>
		/// Returns the attribute count for this entity.
		/// </summary>
		/// <returns>
		/// The attribute count for this entity.
		/// </returns>
		public int GetAttributeCount() {
			return m_Attributes.Size();
		}

		/// <summary>
		/// Returns an attribute defined in this <c>Entity</c>.
		/// </summary>
		/// <param name="name">
		/// The name of the attribute.
		/// </param>
		/// <returns>
		/// A <c>LocalAttribute</c> instance.
		/// </returns>
		public RBAttr GetAttribute(String name) {
			return (RBAttr)m_AttributesByName.Get(name);
		}

		/// <summary>
		/// Returns a hidden attribute defined in this <c>Entity</c>.
		/// </summary>
		/// <param name="name">
		/// The name of the hidden attribute.
		/// </param>
		/// <returns>
		/// The hidden attribute, or <code>null</code> if no such hidden
		/// attribute.
		/// </returns>
		public RBAttr GetHiddenAttribute(String name) {
			return (RBAttr)m_HiddenAttributesByName.Get(name);
		}

		/// <summary>
		/// Returns an identifying attribute defined in this <c>Entity</c>.
		/// </summary>
		/// <returns>
		/// The identifying attribute, or <code>null</code> if
		/// the entity is being identified by global identifier.
		/// </returns>
		public RBAttr GetIdentifyingAttribute() {
			return m_IdentifyingAttribute;
		}

		/// <summary>
		/// Sets the identifying attribute for the rulebase/entity instance.
		/// </summary>
		/// <param name="identifyingAttribute">
		/// The identifying attribute.  May <c>null</c> if setting back to global
		/// identifier.
		/// </param>
		public void SetIdentifyingAttribute(
				LocalAttribute identifyingAttribute) {
			// The identifying attribute can be set once, from null; any later call throws, even
			// one passing null.
			if(m_IdentifyingAttribute == null) {
				m_IdentifyingAttribute = identifyingAttribute;
			} else {
				throw new IllegalStateException(
						"The identifying attribute cannot be overridden once set.");
			}
		}

		/// <summary>
		/// Returns a <code>LocalAttribute</code> defined in this
		/// <code>LocalEntity</code>
		/// </summary>
		/// <param name="name">
		/// The name of the attribute
		/// </param>
		/// <returns>
		/// The attribute if it exists in this entity or
		/// <code>null</code> otherwise
		/// </returns>
		internal LocalAttribute GetLocalAttribute(String name) {
			return (LocalAttribute)m_AttributesByName.Get(name);
		}

		/// <summary>
		/// Returns the slot for this entity.
		/// </summary>
		/// <returns>
		/// The (optimized) slot for this entity.
		/// </returns>
		public int GetSlot() {
			return m_Slot;
		}

		/// <summary>
		/// Returns the maximum Boolean attribute type.
		/// </summary>
		/// <returns>
		/// The maximum Boolean attribute type defined in this entity.
		/// </returns>
		public int GetBooleanCount() {
			return m_BooleanCount;
		}

		/// <summary>
		/// Returns the maximum other attribute type.
		/// </summary>
		/// <returns>
		/// The maximum other (non-Boolean) attribute type
		/// defined in this entity.
		/// </returns>
		public int GetValueCount() {
			return m_ValueCount;
		}

		/// <summary>
		/// Returns the maximum hidden attribute type.
		/// </summary>
		/// <returns>The number of hidden attributes defined in this entity.</returns>
		internal int GetHiddenAttributeCount() {
			return m_HiddenAttributesByName.Size();
		}

		/// <summary>
		/// Returns the ordering defined in this <c>Entity</c>.
		/// </summary>
		/// <returns>
		/// A unmodifiable <c>List</c> of <c>Order</c> instances.
		/// </returns>
		public Oracle.Determinations.Masquerade.Util.List GetOrders() {
			return Collections.UnmodifiableList(m_Orders);
		}

		/// <summary>
		/// Returns the order count for this entity.
		/// </summary>
		/// <returns>
		/// The order count for this entity.
		/// </returns>
		public int GetOrderCount() {
			return m_Orders.Size();
		}

		/// <summary>
		/// Returns an ordering defined in this <c>Entity</c>.
		/// </summary>
		/// <param name="name">
		/// The name of the order.
		/// </param>
		/// <returns>
		/// A <c>LocalOrder</c> instance.
		/// </returns>
		public Order GetOrder(String name) {
			return (Order)m_OrdersByName.Get(name);
		}

		/// <summary>
		/// Returns an ordering defined in this <c>Entity</c>.
		/// </summary>
		/// <param name="name">
		/// The name of the order.
		/// </param>
		/// <returns>
		/// A <c>LocalOrder</c> instance.
		/// </returns>
		internal LocalOrder GetLocalOrder(String name) {
			return (LocalOrder)m_OrdersByName.Get(name);
		}

		/// <summary>
		/// Tests whether this entity is locally modeled as a singleton instance
		/// entity.
		/// </summary>
		/// <returns>
		/// <c>true</c> iff this entity equals the global entity.
		/// </returns>
		[System.Obsolete("This method is deprecated")]
		public bool IsSingleton() {
			// Uses Equals rather than reference comparison; Equals is not overridden here, so the
			// result matches IsGlobal.
			return Equals(m_Rulebase.GetGlobalEntity());
		}

		/// <summary>
		/// Tests whether this entity is the global entity.
		/// </summary>
		/// <returns>
		/// <c>true</c> iff this entity is the global entity.
		/// </returns>
		public bool IsGlobal() {
			return this == m_Rulebase.GetGlobalEntity();
		}

		/// <summary>
		/// Tests whether instances of this entity are inferred.
		/// </summary>
		/// <returns>
		/// <c>true</c> iff at least one instance creation rule is defined.
		/// </returns>
		public bool IsInferred() {
			// The list is created lazily by AddInstanceCreationRule, so null means no creation
			// rules.
			if(m_InstanceCreationRules != null) {
				return m_InstanceCreationRules.Size() > 0;
			} else
				return false;
		}

		/// <summary>
		/// Returns the rules that create instances of this entity.
		/// </summary>
		/// <returns>
		/// An unmodifiable list of the instance creation rules, empty if none.
		/// </returns>
		public Oracle.Determinations.Masquerade.Util.List GetInstanceCreationRules() {
			if(m_InstanceCreationRules == null) {
				return Collections.EMPTY_LIST;
			} else {
				return Collections.UnmodifiableList(m_InstanceCreationRules);
			}
		}

		/// <summary>
		/// Adds a rule for creating instances of this entity.
		/// </summary>
		/// <param name="rule">
		/// The rule to add.
		/// </param>
		public void AddInstanceCreationRule(EntityInstanceRule rule) {
			if(m_InstanceCreationRules == null) {
				m_InstanceCreationRules = new ArrayList();
			}
			m_InstanceCreationRules.Add(rule);
		}

		/// <summary>
		/// Returns the <c>Boolean</c> <c>LocalAttribute</c> identified by a
		/// slot.
		/// </summary>
		/// <param name="slot">
		/// The slot of the attribute.
		/// </param>
		/// <returns>
		/// The attribute.
		/// </returns>
		internal LocalAttribute GetBooleanAttributeBySlot(int slot) {
			return m_BooleanAttributes[slot];
		}

		/// <summary>
		/// Returns the non-Boolean <c>LocalAttribute</c> identified by a
		/// slot.
		/// </summary>
		/// <param name="slot">
		/// The slot of the attribute.
		/// </param>
		/// <returns>
		/// The attribute.
		/// </returns>
		internal LocalAttribute GetValueAttributeBySlot(int slot) {
			return m_ValueAttributes[slot];
		}

		/// <summary>
		/// Returns the list of entity instances associated with this entity, for
		/// a particular session.
		/// </summary>
		/// <returns>
		/// The entity instances.
		/// </returns>
		/// <param name="session">
		/// The session to retrieve entity instances
		/// </param>
		public Oracle.Determinations.Masquerade.Util.List GetEntityInstances(Session session) {
			Oracle.Determinations.Masquerade.Util.List result = ((LocalSession)session).GetEntityInstances(
					m_Name);
			return result;
		}

		/// <summary>
		/// Returns the entity instance with a given identifier.
		/// </summary>
		/// <param name="session">
		/// The session from which to retrieve the entity instance.
		/// </param>
		/// <param name="identifier">
		/// The identifier.
		/// </param>
		/// <returns>
		/// The entity instance, or <code>null</code> if none matches.
		/// </returns>
		public EntityInstance GetEntityInstance(Session session, int identifier) {
			Oracle.Determinations.Masquerade.Util.List instances = ((LocalSession)session).GetEntityInstances(
					m_Name);
			if (instances.IsEmpty() == true) {
				return null;
			}
			int instanceCount = instances.Size();
			// Below 10 instances a linear scan is used; otherwise a binary search. Both rely on
			// the session list being sorted by ascending identifier.
			if (instanceCount < 10) // uses GetIdentifier() which is fast
			{
				for (int i = 0; i < instanceCount; i++) {
					LocalEntityInstance instance =
									(LocalEntityInstance) instances.Get(i);
					int loopIdentifier = instance.GetIdentifier();
					// Because the list is sorted, the first identifier at or above the target
					// settles the search: an exact match returns the instance, a larger one means
					// the target is absent.
					if (loopIdentifier >= identifier) {
						return (loopIdentifier == identifier) ? instance : null;
					}
				}
			} else {
				EntityInstanceComparator comp = new EntityInstanceComparator(identifier);
				// The key is null because the comparator was built with the target identifier.
				int idx = Collections.BinarySearch(instances, null, comp);
				if (idx >= 0) {
					return (EntityInstance)instances.Get(idx);
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the entity instance with a given name.
		/// </summary>
		/// <param name="session">
		/// The session from which to retrieve the entity instance.
		/// </param>
		/// <param name="name">
		/// The name of the instance by which to retrieve it.
		/// </param>
		/// <returns>
		/// The entity instance, or null if there is no instance with the given
		/// name
		/// </returns>
		public EntityInstance GetEntityInstance(Session session, String name) {
			LocalEntityInstance result =
					(LocalEntityInstance) ((LocalSession)session).GetEntityInstanceByName(m_Name, name);
			return result;
		}

		/// <summary>
		/// Returns the single entity instance for this entity 
		/// </summary>
		/// <returns>
		/// The entity instance, or null if not created.
		/// </returns>
		/// <param name="session">
		/// The session from which to retrieve the entity instance.
		/// </param>
		public EntityInstance GetEntityInstance(Session session) {
			// Only the global entity has a single instance; all other entities must be looked up
			// by identifier or name.
			if (!IsGlobal()) {
				throw new IllegalStateException("Cannot retrieve a single entity instance for a non-global entity");
			}
			Oracle.Determinations.Masquerade.Util.List instances = ((LocalSession)session).GetEntityInstances(
					m_Name);
			if (instances.IsEmpty() == true) {
				return null;
			}
			// The global entity is taken to have at most one instance, so the first one is
			// returned.
			return (EntityInstance)instances.Get(0);
		}

		/// <summary>
		/// Returns the relationships defined on this Entity.
		/// </summary>
		/// <returns>
		/// unmodifiable List instance of Relationship instances .
		/// </returns>
		public Oracle.Determinations.Masquerade.Util.List GetRelationships() {
			return Collections.UnmodifiableList(m_Relationships);
		}

		/// <summary>
		/// Returns the Relationship with the given name.
		/// </summary>
		/// <returns>
		/// a  Relationship instance.
		/// </returns>
		public Relationship GetRelationship(String name) {
			return (Relationship)m_RelationshipsByName.Get(name);
		}

		/// <summary>
		///  Returns the relationship to the global entity.
		/// </summary>
		/// <returns>
		/// the global relationship
		/// </returns>
		internal LocalRelationship GetGlobalRelationship() {
			Entity globalEntity = m_Rulebase.GetGlobalEntity();
			// Returns the first relationship whose target is the global entity, or null if there
			// is none.
			for(int i = m_Relationships.Size(), j = 0; j < i; j++) {
				LocalRelationship rel = (LocalRelationship)
						m_Relationships.Get(j);
				if(rel.GetTargetEntity() == globalEntity) {
					return rel;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the number of relationships defined on this entity
		/// </summary>
		/// <returns>
		/// the number of relationships
		/// </returns>
		public int GetRelationshipCount() {
			return m_Relationships.Size();
		}

		/// <summary>
		/// Returns the metadata properties for this entity get's given name
		/// </summary>
		/// <param name="key">
		/// the property name to retrieved
		/// </param>
		/// <returns>
		/// If the property exists, returns the property value, otherwise returns
		/// <c>null</c>
		/// </returns>
		public String GetPropertyValue(String key) {
			return (String)m_Properties.Get(key);
		}

		/// <summary>
		/// Returns the metadata properties for this entity get's given name
		/// </summary>
		/// <param name="key">
		/// the property name to retrieved
		/// </param>
		/// <param name="defaultValue">
		/// the value to return if the property does not exist
		/// </param>
		/// <returns>
		/// If the property exists, returns the property value, otherwise returns
		/// <c>defaultValue</c>
		/// </returns>
		public String GetPropertyValue(String key, String defaultValue) {
			if (m_Properties.ContainsKey(key)) {
				return (String)m_Properties.Get(key);
			}
			return defaultValue;
		}

		/// <summary>
		/// Returns a Collection view of the metadata properties for this entity.
		/// Values must be a String type.
		/// </summary>
		/// <returns>a Collection view of String.  If the properties are empty, the
		/// Collection view will be empty as well
		/// </returns>
		public Oracle.Determinations.Masquerade.Util.Map GetProperties() {
			return m_Properties;
		}

		/// <summary>
		/// Returns the local text "documentation" of this entity, if any.
		/// </summary>
		/// <returns>
		/// The text, or <code>null</code> if none.
		/// </returns>
		public String GetText() {
			return m_Text;
		}

		/// <summary>
		/// Returns the inference entity instance mode of this entity
		/// </summary>
		/// <returns>
		/// The InferEntityInstanceHandler for this entity
		/// </returns>
		public InferEntityInstanceHandler GetInferInstanceHandler() {
			return m_InferInstanceHandler;
		}

		/// <summary>
		/// Sets the inference entity instance mode of this entity
		/// </summary>
		/// <param name="handler">
		/// The handler for inferring entity instances
		/// </param>
		public void SetInferInstanceHandler(
				InferEntityInstanceHandler handler) {
			m_InferInstanceHandler = handler;
		}

		/// <summary>
		/// Produces a printable dump of the object's contents for debugging.
		/// </summary>
		/// <returns>
		/// a printable <code>String</code> representation of this object state.
		/// </returns>
		public override String ToString() {
			return "Entity {" + m_Name + "}";
		}

		/// <summary>
		/// Gets the parent entity of this entity
		/// </summary>
		/// <returns>
		/// The parent entity
		/// </returns>
		public Entity GetParentEntity() {
			return m_ParentEntity;
		}

		/// <summary>
		/// Gets the list of child entities of this entity
		/// </summary>
		/// <returns> The list of child entities</returns>
		public Oracle.Determinations.Masquerade.Util.List GetChildEntities() {
			// Returns a copy, so callers cannot change this entity's child list through it.
			return new ArrayList(m_ChildEntities);
		}

		/// <summary>
		/// Adds a child entity of this entity
		/// </summary>
		/// <param name="entity">
		/// The entity to be added as a child of this entity
		/// </param>
		internal void AddChildEntity(Entity entity) {
			m_ChildEntities.Add(entity);
		}

		/// <summary>
		/// Gets the containing relationship of this entity
		/// </summary>
		/// <returns>
		/// The containing relationship or null if this entity is a root
		/// </returns>
		public Relationship GetContainingRelationship() {
			return m_ContainingRelationship;
		}

		/// <summary>
		/// Sets the containing relationship of this entity
		/// </summary>
		/// <param name="rel">
		/// The relationship that holds instances of this entity
		/// </param>
		internal void SetContainingRelationship(Relationship rel) {
			if (rel.GetSourceEntity()== this) {
				throw new IllegalStateException("An entity's containment relationship cannot have that entity as its source");
			}
			if (rel.GetTargetEntity() != this) {
				throw new IllegalStateException("An entity's containment relationship should must have that entity as its target");
			}
			// A containment relationship must have a single source, so each child instance has one
			// parent instance.
			if (!rel.GetRelationshipType().IsSingleSource()) {
				throw new IllegalStateException("Only One-To-Many relationships may be set as containment relationships");
			}
			m_ContainingRelationship = rel;
			// The parent is always the relationship's source, so setting the containing
			// relationship also sets the parent entity.
			m_ParentEntity = rel.GetSourceEntity();
		}

		/// <summary>
		/// Gets the containment relationships of the child entities of this entity
		/// </summary>
		/// <returns> The list of relationships</returns>
		public Oracle.Determinations.Masquerade.Util.List GetChildContainmentRelationships() {
			Oracle.Determinations.Masquerade.Util.List rels = new ArrayList();
			for (int i = 0; i < m_ChildEntities.Size(); i++) {
				Entity child = (Entity)m_ChildEntities.Get(i);
				rels.Add(child.GetContainingRelationship());
			}
			return rels;
		}

		/// <summary>
		/// Backward chain to mark all instances in a containment hierarchy that
		/// a particular relationship instance depends upon.
		/// </summary>
		/// <param name="session">
		/// The session
		/// </param>
		/// <param name="reporter">
		/// The <c>BackwardChainReporter</c> that tracks found values.
		/// </param>
		/// <param name="ruleRelevance">
		/// The relevance of the rule in which the containment relationship is used.
		/// </param>
		public void BackwardChainContainment(LocalSession session,
				BackwardChainReporter reporter,
				Oracle.Determinations.Engine.Local.Eval.Relevance ruleRelevance) {
			// The global entity is the root of containment, so the recursion stops there without
			// needing a relationship.
			if (!IsGlobal()) {
				LocalRelationship rel = (LocalRelationship)GetContainingRelationship();
				// Ancestors are marked first by recursing up through the source entity, then every
				// source instance of this level's relationship is marked.
				if (rel != null) {
					((LocalEntity)rel.GetSourceEntity()).BackwardChainContainment(
						session, reporter, ruleRelevance);

					Collection sourceInstances =
							rel.GetSourceEntity().GetEntityInstances(session);
					Iterator sourceIt = sourceInstances.Iterator();
					while (sourceIt.HasNext()) {
						LocalEntityInstance sourceInst =
								(LocalEntityInstance)sourceIt.Next();
						// A relationship instance counts as invisible only when an invisible
						// expression exists and evaluates to TRUE for that source instance; a null
						// or unknown result counts as visible.
						bool isInvisible =
								rel.GetInvisibleExpression() != null &&
								rel.GetInvisibleExpression().Evaluate(null, sourceInst) ==
								Oracle.Determinations.Masquerade.Lang.Boolean.TRUE;
						reporter.MarkRelationshipInstance(
								sourceInst,
								rel,
								null,
								isInvisible,
								ruleRelevance);
					}
				} else {
					// Every non-global entity in a containment hierarchy must have a containing
					// relationship.
					throw new IllegalStateException(
							"No containment relationship defined for entity "
									+ GetName());
				}
			}
		}
	}
}
