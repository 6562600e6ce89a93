/*
 * Holds the runtime state of one inference session over a rulebase. That state covers entity
 * instances kept per entity slot with generated names and IDs, dirty flags for rules and entities,
 * whether each entity is collected, lazily built relationship and order registries, the formatter
 * and the listener lists. Callers create or delete instances, set the current time or swap the
 * formatter or custom function handler; each of these marks rules or entities dirty, and the
 * public ones call RequireThink directly or when rules were dirtied. Think then repeats ThinkStep,
 * which refreshes collection state, settles relationships, and walks the rulebase's ordered rules
 * and loop markers, running only dirty rules and repeating marked loops until nothing changes,
 * then lets entity-inference handlers add instances and goes round again. Listeners are told about
 * inferencing and attribute changes, and a state counter grows on each change so callers can
 * notice it.
 */
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using System;

namespace Oracle.Determinations.Engine.Local
{

    /// <summary>
    /// Session state is kept in arrays indexed by entity slot or rule ID, sized once from the
    /// rulebase in the constructor, so every slot and rule ID used later must fall within the
    /// counts read there.
    /// </summary>
    public sealed class LocalSession : Session, Serializable
    {
        private LocalRulebase m_Rulebase;
        /// <summary>
        /// One flag per rule ID; ThinkStep runs a rule only while its flag is set and clears it
        /// before running it.
        /// </summary>
        private bool[] m_DirtyRules;
        /// <summary>
        /// One flag per entity slot, set by MarkEntityDirty for an entity and all its descendants
        /// and cleared by ProcessDirtyEntities after the entity's relationships are marked dirty.
        /// </summary>
        private bool[] m_DirtyEntity;
        private LocalEntityInstance m_Globals;
        /// <summary>
        /// Instances of each entity by slot; a slot stays null until the first instance is created
        /// and is set back to null when its last instance is deleted, so readers treat null as no
        /// instances.
        /// </summary>
        protected internal List[] m_Instances;
        /// <summary>
        /// Per slot, generated instance name to instance; unlike m_Instances the map is kept once
        /// created, even when empty.
        /// </summary>
        protected internal Map[] m_InstanceNames;
        /// <summary>
        /// Last ID handed out per slot; IDs only grow, so a deleted instance's ID is not reused,
        /// and hypothetical instances draw from the same counter.
        /// </summary>
        private int[] m_InstanceIds;
        /// <summary>
        /// Per slot, whether the entity counts as collected: its parent is collected and every
        /// parent instance has complete containment for it. Recomputed at the start of each
        /// ThinkStep.
        /// </summary>
        private bool[] m_EntityCollected;
        /// <summary>
        /// At most one hypothetical instance per slot, created on first request and kept outside
        /// m_Instances and m_InstanceNames.
        /// </summary>
        private LocalEntityInstance[] m_HypotheticalInstances;
        // Initializes lazily, for performance enhancements (i.e. avoids
        // creation of relationships if there are no relationships used)
        internal RelationshipRegistry m_Relationships;
        // Lazy initialisation for order registry, to avoid unnecessary creation of orders
        // if no orders used
        internal OrderRegistry m_Orders;
        private CustomFunctionHandler m_CustomFunctionHandler;
        protected internal DecisionReportFilter m_DecisionReportFilter;
        protected internal List m_InferencingListeners;
        protected internal List m_AttributeChangeListeners;
        private FormatterWrapper m_Formatter;
        private string m_SessionId;
        /// <summary>
        /// True only while ThinkStep's pass runs; instance creation and deletion are refused then,
        /// and a nested ThinkStep call returns at once.
        /// </summary>
        private bool m_Thinking;
        /// <summary>
        /// Starts true so a new session needs a think; set by RequireThink and cleared when a
        /// ThinkStep pass ends, even when it fails.
        /// </summary>
        private bool m_ThinkRequired = true;
        /// <summary>
        /// Set by FireAttributeChangeEvent and HintRelationshipChanged and read at each loop end
        /// marker to decide whether the loop runs again; cleared when a loop is entered or
        /// repeated.
        /// </summary>
        private bool m_SomeAttributeChanged;
        private bool m_SomeRelationshipChanged;
        private String m_Locale;
        /// <summary>
        /// Grows on RequireThink and on renames so callers can compare GetStateCount values to see
        /// whether anything changed.
        /// </summary>
        private long m_StateCounter;

        // Used for agile text processing
        private SentenceText m_SessionSentenceText;
        private Oracle.Determinations.Masquerade.Util.Random m_Random;

        /// <summary>
        /// Most passes through one rule loop before ThinkStep throws; the count restarts at 1 each
        /// time a loop is entered.
        /// </summary>
        private static int MAX_LOOP_COUNT = 2000;

        /// <summary>
        /// Uses the rulebase's default locale and no session ID.
        /// </summary>
        public LocalSession(LocalRulebase rulebase) : this(rulebase, rulebase.GetDefaultLocale(), null)
        {
        }

        /// <summary>
        /// Order matters here: the arrays and formatter are set up first, then the global instance
        /// is created, which needs m_Thinking false and the slot arrays sized, and only then can
        /// SetCurrentTime write the hidden time attributes on it.
        /// </summary>
        public LocalSession(LocalRulebase rulebase, String locale, String sessionId)
        {
            this.m_Rulebase = rulebase;
            this.m_CustomFunctionHandler = rulebase.GetCustomFunctionHandler();
            int ruleCount = rulebase.GetRuleCount();
            this.m_DirtyRules = new bool[ruleCount];
            int entityCount = rulebase.GetEntityCount();
            this.m_DirtyEntity = new bool[entityCount];
            this.m_Instances = new List[entityCount];
            this.m_InstanceNames = new Map[entityCount];
            this.m_InstanceIds = new int[entityCount];
            this.m_HypotheticalInstances = new LocalEntityInstance[entityCount];
            this.m_EntityCollected = new bool[entityCount];
            // Listener lists start with the rulebase's own inferencing listener when it has one;
            // later changes replace the list rather than editing it.
            this.m_InferencingListeners = new ArrayList(0);
            InferencingListener listener = rulebase.GetInferencingListener();
            if (listener != null)
            {
                m_InferencingListeners.Add(listener);
            }
            this.m_AttributeChangeListeners = new ArrayList(0);
            this.m_Thinking = false;
            this.m_Formatter = new FormatterWrapper();
            // May be null for a locale without its own sentence text; GetSentenceText and
            // GetLocalizedText then fall back to the rulebase default.
            this.m_SessionSentenceText = rulebase.SentenceTextForLocale(locale);
            this.m_Locale = locale;
            // Formatter choice, first match wins: the rulebase's custom formatter, else one built
            // from the rulebase region, else one built from the sentence text's language locale
            // when a locale was given. With none of these, SetFormatter is never called on the
            // wrapper.
            Formatter f = rulebase.GetCustomFormatter();

            if (f == null)
            {
                String reg = rulebase.GetRegion();
                if (reg != null)
                {
                    f = CreateFormatter(reg);
                }
            }

            // GetSentenceText is used rather than the field so a locale with no sentence text of
            // its own still yields the default sentence text's locale.
            if (f == null && locale != null)
            {
                SentenceText st = GetSentenceText();
                if (st != null)
                {
                    String locStr = st.GetLanguageLocale();
                    f = CreateFormatter(locStr);
                    m_Formatter.SetFormatter(f);
                }
            }

            if (f != null)
            {
                m_Formatter.SetFormatter(f);
            }

            this.m_SessionId = sessionId;
            // Generator behind the random instance names.
            this.m_Random = new Oracle.Determinations.Masquerade.Util.Random();

            // Create the globals
            Entity global = rulebase.GetGlobalEntity();
            // Goes through the public creation path, which also calls RequireThink and marks the
            // global entity for completion.
            m_Globals = (LocalEntityInstance)CreateEntityInstance(global, null);

            // Set current date and time to the current computer time
            GregorianCalendar cal = new GregorianCalendar(Oracle.Determinations.Engine.Engine.INSTANCE.GetTimeZone());
            // Seeds the hidden current time and date attributes from the clock in the engine's
            // time zone; callers may replace it later with SetCurrentTime.
            SetCurrentTime(cal.GetTime());

            // Mark all rules dirty
            for (int i = 0; i < ruleCount; i++)
            {
                // A new session has inferred nothing, so every rule starts dirty and the first
                // ThinkStep runs each rule whose entity has instances.
                m_DirtyRules[i] = true;
            }
        }

        /// <summary>
        /// Marks every rule dirty and, for each rule, marks it dirty on every instance of the
        /// rule's entity. Position i in the ordered rules sets dirty flag i, so the ordered list
        /// must be exactly as long as the rule count, which is checked first. No think is required
        /// here.
        /// </summary>
        public void DirtyAllRules()
        {
            AbstractRule[] rules = m_Rulebase.GetOrderedRules();
            int numRules = m_Rulebase.GetRuleCount();
            if (numRules != rules.Length)
            {
                throw new IllegalStateException("Hang on, ordered rules should == rule count");
            }
            for (int i = 0; i < numRules; i++)
            {
                AbstractRule rule = rules[i];
                m_DirtyRules[i] = true;

                // Rules of an entity with no instances only get the session flag; they have
                // nothing to mark per instance.
                List instances = m_Instances[rule.GetEntity().GetSlot()];
                if (instances != null)
                {
                    for (int j = 0; j < instances.Size(); j++)
                    {
                        LocalEntityInstance li = (LocalEntityInstance)instances.Get(j);
                        li.MarkDirtyImmediate(rule);
                    }
                }
            }
        }

        /// <summary>
        /// A recognized language-country string gets a locale formatter using this session's
        /// localized text; anything else, such as a string without a hyphen, gets the fallback
        /// formatter.
        /// </summary>
        private Formatter CreateFormatter(String localeStr)
        {
            Locale recognizedLocale = GetRecognizedLocale(localeStr);
            if (recognizedLocale != null)
            {
                return new LocaleFormatter(recognizedLocale, GetLocalizedText());
            }
            else
            {
                return new HaleyFormatter();
            }
        }

        /// <summary>
        /// Splits at the first hyphen into language and country. For "en-US", idx is 2, becomes 3,
        /// and the parts are "en" and "US"; "en" has no hyphen and gives null. Only the first
        /// hyphen splits, so "zh-Hant-TW" gives country "Hant-TW". A Locale constructor rejecting
        /// the parts also yields null.
        /// </summary>
        private Locale GetRecognizedLocale(String locStr)
        {
            int idx = locStr.IndexOf('-');
            if (idx < 0)
            {
                return null;
            }
            else
            {
                // Moves past the hyphen; idx - 1 below recovers its position for the language
                // part.
                idx++;
            }

            Locale loc;
            try
            {
                loc = new Locale(locStr.Substring(0, idx - 1), locStr.Substring(idx));
            }
            catch (IllegalArgumentException)
            {
                loc = null;
            }
            return loc;
        }

        /// <summary>
        /// Returns the locale string passed to the constructor as is, which may differ from
        /// GetLocale, read from the chosen sentence text.
        /// </summary>
        public String GetLanguageLocale()
        {
            return m_Locale;
        }

        /// <summary>
        /// Session sentence text if the locale had one, else the rulebase default.
        /// </summary>
        internal SentenceText GetSentenceText()
        {
            if (m_SessionSentenceText != null)
            {
                return m_SessionSentenceText;
            }

            return m_Rulebase.GetDefaultSentenceText();
        }

        /// <summary>
        /// Same choice as GetSentenceText, typed as LocalizedText for the formatter.
        /// </summary>
        public LocalizedText GetLocalizedText()
        {
            if (m_SessionSentenceText != null)
            {
                return m_SessionSentenceText;
            }

            return m_Rulebase.GetDefaultSentenceText();
        }

        /// <summary>
        /// Sets the PersonType of all attributes in the rulebase to SECOND_PERSON.
        /// Attributes can be individually reset using setPersonType method in 
        /// class {@link Attribute}."
        /// </summary>
        public void EnableDefaultSecondPerson()
        {
            // Walks only the global entity's attributes; attributes of other entities are not
            // visited here.
            Iterator it = m_Rulebase.GetGlobalEntity().GetAttributes().Iterator();
            RBAttr attr;
            while (it.HasNext())
            {
                attr = (RBAttr)it.Next();
                // Only text attributes that support second person are changed.
                if (attr.GetValueType() == HaleyType.TEXT)
                {
                    if (attr.SupportsSecondPerson())
                    {
                        // Person type is set on the global instance; only TEXT attributes that
                        // report second-person support change.
                        attr.SetPersonType(m_Globals, PersonType.SECOND_PERSON);
                    }
                }
            }
        }

        /// <summary>
        /// Sets only the session flag for the rule; instance-level marks are left to the caller.
        /// </summary>
        internal void MarkRuleDirty(int ruleID)
        {
            m_DirtyRules[ruleID] = true;
        }

        /// <summary>
        /// An unknown entity name and an entity with no instances both give the empty list;
        /// otherwise callers get a read-only wrapper and cannot add or remove through it.
        /// </summary>
        internal List GetEntityInstances(String entityName)
        {
            LocalEntity entity = (LocalEntity)m_Rulebase.GetEntity(entityName);

            if (entity == null)
            {
                return Collections.EMPTY_LIST;
            }
            else
            {
                List instances = m_Instances[entity.GetSlot()];
                if (instances == null || instances.IsEmpty())
                {
                    return Collections.EMPTY_LIST;
                }
                else
                {
                    return Collections.UnmodifiableList(instances);
                }
            }
        }

        /// <summary>
        /// Looks up by generated or renamed instance name within one entity; null for an unknown
        /// entity, an entity that never had instances, or an unknown name.
        /// </summary>
        internal EntityInstance GetEntityInstanceByName(String entityName, String instanceName)
        {
            LocalEntity entity = (LocalEntity)m_Rulebase.GetEntity(entityName);

            if (entity == null)
            {
                return null;
            }
            else
            {
                Map namedInstances = m_InstanceNames[entity.GetSlot()];
                if (namedInstances == null)
                {
                    return null;
                }
                else
                {
                    return (EntityInstance)namedInstances.Get(instanceName);
                }
            }
        }

        public EntityInstance GetGlobalEntityInstance()
        {
            return m_Globals;
        }

        /// <summary>
        /// Public entry point: refuses calls made during a think, such as from a custom function,
        /// and refuses entities whose instances are inferred, then delegates and calls RequireThink
        /// so the next Think picks up the new instance.
        /// </summary>
        public EntityInstance CreateEntityInstance(Entity entity, EntityInstance containingInstance)
        {
            if (IsThinking())
            {
                throw new IllegalStateException("Entity instance cannot be created during a think cycle (eg. custom function)");
            }

            if (entity.IsInferred())
            {
                throw new IllegalArgumentException("Inferred entity instances cannot be manually created");
            }

            EntityInstance ei = CreateEntityInstanceInternal((LocalEntity)entity, (LocalEntityInstance)containingInstance);
            RequireThink();
            return ei;
        }

        /// <summary>
        /// All checks run before any state changes: the entity must be non-null and from this
        /// session's rulebase; a containing instance, when given, must be from this session and of
        /// the parent entity type. Non-global entities need both a container and a containment
        /// relationship.
        /// </summary>
        internal LocalEntityInstance CreateEntityInstanceInternal(LocalEntity entity, LocalEntityInstance containingInstance)
        {
            if (entity == null)
            {
                throw new IllegalArgumentException("Cannot create entity instance - the supplied entity is null");
            }

            if (entity.GetRulebase() != this.m_Rulebase)
            {
                throw new IllegalArgumentException("Cannot create entity instance - "
                        + "the supplied entity does not belong to the rulebase associated with this session");
            }

            if (containingInstance != null)
            {
                if (containingInstance.GetSession() != this)
                {
                    throw new IllegalArgumentException("Cannot create entity instance - "
                            + "the supplied containing instance does not belong to this session");
                }

                // Reference comparison: the container's entity must be exactly the parent entity
                // object.
                if (containingInstance.GetEntity() != entity.GetParentEntity())
                {
                    throw new IllegalArgumentException("Cannot create entity instance - "
                            + "the supplied containing instance is not of the correct entity type");
                }
            }

            // Null for the global entity, which has no container.
            LocalRelationship rel = (LocalRelationship)entity.GetContainingRelationship();

            int slot = entity.GetSlot();
            List instances = m_Instances[slot];
            Map namedInstances = m_InstanceNames[slot];

            // Ensure that sufficient info has been provided; that is,
            // containing instance should be provided when required and, for one-to-one
            // relationships, containment relationship should not already be defined
            if (!entity.IsGlobal())
            {
                if (containingInstance == null)
                {
                    throw new IllegalStateException("A containing instance is required to create an instance of any entity other than the global");
                }

                if (rel == null)
                {
                    throw new IllegalStateException("Containment relationship not defined for entity " + entity.GetName());
                }
            }

            // First instance for this slot: the list is created, sized 1 for the global and 5
            // otherwise.
            if (instances == null)
            {
                if (entity.IsGlobal())
                {
                    instances = new ArrayList(1);
                }
                else
                {
                    instances = new ArrayList(5);
                }
                m_Instances[slot] = instances;
            }
            else
            {
                // With instances already present, a second global instance is refused, and for a
                // single-target containment relationship that is not inferred, a container that
                // already has a known target is refused. Example: a container with one known child
                // under one-to-one containment cannot get a second.
                if (entity.IsGlobal() && (!instances.IsEmpty()))
                {
                    throw new IllegalArgumentException("Cannot add new EntityInstance, Entity is a global");
                }
                else if (rel.GetRelationshipType().IsSingleTarget() && !rel.IsInferred())
                {
                    List otherInstances = rel.GetKnownTargets(containingInstance);
                    if (otherInstances.Size() > 0)
                    {
                        throw new IllegalArgumentException("Cannot add new EntityInstance, Entity's containment relationship is one-to-one");
                    }
                }
            }

            // The name map must exist before GetRandomEntityInstanceName, which reads it to avoid
            // collisions.
            if (namedInstances == null)
            {
                namedInstances = new HashMap();
                m_InstanceNames[slot] = namedInstances;
            }

            // Create the new instance
            int newID = GetNextEntityInstanceId(entity);
            String instanceName = GetRandomEntityInstanceName(entity);
            // The false flag marks a real instance, in contrast to GetHypotheticalEntityInstance,
            // which passes true.
            LocalEntityInstance newInstance = new LocalEntityInstance(this, entity, newID, instanceName, false);

            EngineLoggingManager.INSTANCE.LogCreateEntityInstance(newInstance);

            // List and name map are updated together so lookups by slot and by name stay
            // consistent.
            instances.Add(newInstance);
            namedInstances.Put(instanceName, newInstance);

            // Dirtying the entity and its descendants lets the next ThinkStep mark their
            // relationships dirty; MarkForCompletion also creates the relationship registry, which
            // the containment calls below then use through the field directly.
            MarkEntityDirty(entity);
            MarkForCompletion(entity, true);

            if (!entity.IsGlobal())
            {
                // Records the new instance as a known target of its container and marks the
                // reverse relationship complete for the new instance, since it has exactly that
                // one container.
                m_Relationships.SetTarget(rel, containingInstance, newInstance, Oracle.Determinations.Masquerade.Lang.Boolean.TRUE);
                m_Relationships.SetComplete((LocalRelationship)rel.GetSymmetricRelationship(), newInstance, Oracle.Determinations.Masquerade.Lang.Boolean.TRUE);
            }

            return newInstance;
        }

        /// <summary>
        /// Same guards as CreateEntityInstance: no deletion during a think or of inferred
        /// instances; RequireThink follows the removal.
        /// </summary>
        public void DeleteEntityInstance(EntityInstance ei)
        {
            if (IsThinking())
            {
                throw new IllegalStateException("Entity instance cannot be deleted during a think cycle (eg. custom function)");
            }

            if (ei.GetEntity().IsInferred())
            {
                throw new IllegalArgumentException("Inferred entity instances cannot be deleted");
            }

            DeleteEntityInstanceInternal((LocalEntityInstance)ei);
            RequireThink();
        }

        /// <summary>
        /// Returns a per-entity placeholder instance, created once and cached by slot. It takes a
        /// normal ID from the entity's counter, is named "hypothetical_" plus the entity name, and
        /// is not added to the instance list or name map, so GetEntityInstances and name lookups
        /// never return it.
        /// </summary>
        public EntityInstance GetHypotheticalEntityInstance(Entity entity)
        {
            LocalEntity localEntity = (LocalEntity)entity;
            LocalEntityInstance ei = m_HypotheticalInstances[localEntity.GetSlot()];

            if (ei == null)
            {
                int newID = GetNextEntityInstanceId(localEntity);
                String instanceName = "hypothetical_" + entity.GetName();
                ei = new LocalEntityInstance(this, localEntity, newID, instanceName, true);
                m_HypotheticalInstances[localEntity.GetSlot()] = ei;
            }

            return ei;
        }

        /// <summary>
        /// Children go first: CascadeDelete removes every known containment target, depth first,
        /// before this instance leaves the lists, registries and orders. The instance is then
        /// invalidated and its entity dirtied and marked for completion in both directions.
        /// </summary>
        internal void DeleteEntityInstanceInternal(LocalEntityInstance ei)
        {
            CascadeDelete(ei);

            LocalEntity entity = (LocalEntity)ei.GetEntity();

            // The global instance cannot be removed; this throws before any list or registry entry
            // for it is touched.
            if (ei == m_Globals)
            {
                throw new IllegalArgumentException("Cannot delete the global entity instance");
            }

            EngineLoggingManager.INSTANCE.LogDestroyEntityInstance(ei);

            // Remove the instance
            List instances = m_Instances[entity.GetSlot()];
            if (instances != null)
            {
                instances.Remove(ei);
                // Emptied lists go back to null, matching a slot that never had instances.
                if (instances.IsEmpty())
                {
                    m_Instances[entity.GetSlot()] = null;
                }

                Map namedInstances = m_InstanceNames[entity.GetSlot()];
                // The name map is kept even when empty; only this entry goes.
                namedInstances.Remove(ei.GetName());
            }

            // Cleanup the relationships
            if (m_Relationships != null)
            {
                m_Relationships.RemoveEntityInstance(ei);
            }

            // Cleanup orders
            if (m_Orders != null)
            {
                m_Orders.DeleteOrderedEntityInstance(ei);
            }

            // Dirty any instances of entities for relationship rules over the
            // deleted relationship
            if (entity.HasRelationshipRules())
            {
                // Relationship rules concluding over this entity, as source or target, are marked
                // dirty on the global instance, since their results may have included the deleted
                // instance.
                AbstractRule[] rules = m_Rulebase.GetOrderedRules();
                for (int i = 0; i < rules.Length; i++)
                {
                    if (rules[i] is RelationshipRule)
                    {
                        Relationship concluding = ((RelationshipRule)rules[i]).GetConcludingRelationship();
                        if (concluding.GetSourceEntity() == entity || concluding.GetTargetEntity() == entity)
                        {
                            m_Globals.MarkDirtyImmediate(rules[i]);
                        }
                    }
                }
            }

            // Invalidate the instance
            ei.Invalidate();

            // Update collected info
            MarkEntityDirty(entity);
            MarkForCompletion(entity, true);
        }

        /// <summary>
        /// For each child containment relationship, deletes every known target through
        /// DeleteEntityInstanceInternal, which cascades again, so a whole subtree goes before its
        /// root.
        /// </summary>
        private void CascadeDelete(LocalEntityInstance ei)
        {
            List relationships = ei.GetEntity().GetChildContainmentRelationships();
            for (int i = 0; i < relationships.Size(); i++)
            {
                Relationship rel = (Relationship)relationships.Get(i);

                List entityInstances = rel.GetKnownTargets(ei);

                for (int j = 0; j < entityInstances.Size(); j++)
                {
                    LocalEntityInstance targetInstance = (LocalEntityInstance)entityInstances.Get(j);
                    // This recurses into CascadeDelete()
                    DeleteEntityInstanceInternal(targetInstance);
                }
            }
        }

        /// <summary>
        /// Moves the map entry to the new name; a name already in use, including the old name
        /// itself, throws and leaves the map unchanged. Only the name map and the state counter
        /// change here; no think is required.
        /// </summary>
        internal void RenameEntityInstance(LocalEntity entity, String oldName, String newName)
        {
            int slot = entity.GetSlot();
            Map namedInstances = m_InstanceNames[slot];

            Object ei = namedInstances.Get(oldName);
            if (namedInstances.ContainsKey(newName))
            {
                throw new IllegalArgumentException("An entity instance named " + newName + " already exists");
            }
            namedInstances.Put(newName, ei);
            namedInstances.Remove(oldName);

            ++m_StateCounter;
        }

        public Rulebase GetRulebase()
        {
            return m_Rulebase;
        }

        /// <summary>
        /// Pre-increment, so the first ID for each entity is 1.
        /// </summary>
        internal int GetNextEntityInstanceId(LocalEntity entity)
        {
            return ++m_InstanceIds[entity.GetSlot()];
        }

        /// <summary>
        /// Highest ID given out for the entity so far, or 0 if none.
        /// </summary>
        internal int GetMaximumEntityInstanceId(LocalEntity entity)
        {
            return m_InstanceIds[entity.GetSlot()];
        }

        /// <summary>
        /// Builds names as "0x" plus the hex of a random long, so a value of 255 gives "0xff", and
        /// draws again while the entity already has that name. The slot's name map must already
        /// exist.
        /// </summary>
        internal String GetRandomEntityInstanceName(LocalEntity entity)
        {
            Map namedInstances = m_InstanceNames[entity.GetSlot()];

            String name;
            do
            {
                long randomLong = m_Random.NextLong();
                name = "0x" + Long.ToHexString(randomLong);
            }
            while (namedInstances.ContainsKey(name));

            return name;
        }

        /// <summary>
        /// One inference pass. It refreshes collection state, settles relationships if the registry
        /// exists, then walks the ordered rules and loop markers, running each dirty rule over all
        /// instances of its entity and repeating marked loops until they stop changing. After each
        /// walk, entity-inference handlers may add instances; if any did, the walk repeats. Rule
        /// exceptions are printed and the first is rethrown after the pass.
        /// </summary>
        public void ThinkStep()
        {
            if (this.m_Thinking)
            {
                return;
            }

            // Sent before m_Thinking is set, so a listener's BeginInferencing runs while creation
            // and deletion are still allowed.
            FireBeginInferencingEvent();

            // The first exception thrown by a rule; the pass goes on, and it is thrown at the end.
            System.Exception ruleFailure = null;
            try
            {
                this.m_Thinking = true;

                // Figure out which entities are collected
                UpdateEntitiesCollected();

                // Without a registry there are no relationship states to settle.
                if (m_Relationships != null)
                {
                    // Invalidate instances where we know targets of an existing relationship but not the source of the relationship
                    m_Relationships.CompleteReverseRelationships();

                    // Do any special processing for dirty relationships
                    // Invalidate instances of any entity relationship over which rules are defined where a relationship to or from that entity has been dirtied.
                    // This may not be optimal because it will cause all instances for a relationship rule to be invalidated when a single entity instance relationship has changed.
                    ProcessDirtyEntities();
                    // Runs after ProcessDirtyEntities has marked the relationships of dirty
                    // entities.
                    m_Relationships.ProcessAllDirtyRelationships();
                }

                // The list mixes rules with LOOP_START and LOOP_END markers; rules between a pair
                // form a loop that reruns until stable. Example [A, LOOP_START, B, C, LOOP_END,
                // D]: A runs if dirty; at LOOP_START, if B or C is dirty, their conclusions are
                // reset and the walk enters the loop, else i jumps past LOOP_END to D.
                object[] rulesAndMarkers = m_Rulebase.GetOrderedRulesAndMarkers();
                int numRules = rulesAndMarkers.Length;
                do
                {
                    // for index into rulesAndMarkers
                    int i = 0;

                    // variables used for nested loop support...
                    int loopStart = 0;
                    // Passes through the current loop, compared against MAX_LOOP_COUNT.
                    int numIterations = 0;

                    // Keep running through while-loop until the loop is stable
                    while (i < numRules)
                    {
                        object next = rulesAndMarkers[i++];

                        // At this point i already points at the first rule inside the loop.
                        if (next == RuleLinearizer.LOOP_START)
                        {
                            bool somethingsDirty = false;

                            // Loop over all rules in loop and find out if any are dirty
                            int loopEnd = -1;
                            // Scans forward to the first LOOP_END, noting whether any rule in
                            // between is dirty.
                            for (int j = i; j < numRules; j++)
                            {
                                Object nextInLoop = rulesAndMarkers[j];

                                if (nextInLoop == RuleLinearizer.LOOP_END)
                                {
                                    loopEnd = j;
                                    break;
                                }

                                AbstractRule rule = (AbstractRule)nextInLoop;
                                int id = rule.GetID();
                                if (m_DirtyRules[id])
                                {
                                    somethingsDirty = true;
                                }
                            }

                            // Entering a loop clears what its rules concluded before, so the loop
                            // recomputes from its inputs instead of building on earlier
                            // inferences.
                            if (somethingsDirty)
                            {
                                // Mark all attributes dirty
                                for (int j = i; j < loopEnd; j++)
                                {
                                    try
                                    {
                                        AbstractRule rule = (AbstractRule)rulesAndMarkers[j];
                                        int ruleID = rule.GetID();

                                        LocalEntity entity = rule.GetEntity();
                                        List instances = m_Instances[entity.GetSlot()];

                                        if (rule is AbstractAttributeRule)
                                        {
                                            AbstractAttributeRule attrRule = (AbstractAttributeRule)rule;
                                            LocalAttribute attr = attrRule.m_Attribute;

                                            if (instances != null)
                                            {
                                                int numInstances = instances.Size();
                                                for (int ii = 0; ii < numInstances; ii++)
                                                {
                                                    LocalEntityInstance li = (LocalEntityInstance)instances.Get(ii);
                                                    // Attribute rules: known values that the user did
                                                    // not set get a null inferred value; unknown and
                                                    // user-set values are left as they are.
                                                    if (!attr.IsUnknown(li) && !attr.IsUserSet(li))
                                                    {
                                                        attr.InferValue(li, null);
                                                    }
                                                }
                                            }
                                        }
                                        else if (rule is RelationshipRule)
                                        {
                                            // Relationship rules: every source instance loses its
                                            // targets and completion over the concluding
                                            // relationship, every target instance likewise over
                                            // the symmetric one, and both relationships are then
                                            // processed as dirty.
                                            RelationshipRule relRule = (RelationshipRule)rule;
                                            LocalRelationship rel = relRule.GetConcludingRelationship();
                                            LocalRelationship symRel = (LocalRelationship)rel.GetSymmetricRelationship();
                                            LocalEntity sourceEnt = (LocalEntity)rel.GetSourceEntity();
                                            LocalEntity targetEnt = (LocalEntity)rel.GetTargetEntity();
                                            List sourceInstances = m_Instances[sourceEnt.GetSlot()];
                                            List targetInstances = m_Instances[targetEnt.GetSlot()];
                                            if (sourceInstances != null)
                                            {
                                                for (int ii = 0; ii < sourceInstances.Size(); ii++)
                                                {
                                                    LocalEntityInstance li = (LocalEntityInstance)sourceInstances.Get(ii);
                                                    m_Relationships.ClearTargets(rel, li);
                                                    m_Relationships.SetComplete(rel, li, null);
                                                }
                                            }
                                            if (targetInstances != null)
                                            {
                                                for (int ii = 0; ii < targetInstances.Size(); ii++)
                                                {
                                                    LocalEntityInstance li = (LocalEntityInstance)targetInstances.Get(ii);
                                                    m_Relationships.ClearTargets(symRel, li);
                                                    m_Relationships.SetComplete(symRel, li, null);
                                                }
                                            }
                                            m_Relationships.ProcessDirtyRelationship(rel);
                                            m_Relationships.ProcessDirtyRelationship(symRel);
                                        }

                                        // Every instance of the rule's entity is also marked dirty
                                        // for that rule.
                                        if (instances != null)
                                        {
                                            int numInstances = instances.Size();
                                            for (int ii = 0; ii < numInstances; ii++)
                                            {
                                                LocalEntityInstance li = (LocalEntityInstance)instances.Get(ii);
                                                li.MarkDirtyImmediate(rule);
                                            }
                                        }
                                    }
                                    catch (System.Exception t)
                                    {
                                        // A failure while resetting one rule is printed and the
                                        // reset goes on with the next rule; unlike rule failures
                                        // it is not rethrown.
                                        JavaSystem.Err.Println(t.Message);
                                    }
                                }

                                // Ok, now all attributes are marked dirty. Lets go around again...
                                loopStart = i;
                                // Remember where the loop body starts; the change flags are
                                // cleared so only changes made inside the loop count.
                                numIterations = 1;
                                m_SomeAttributeChanged = false;
                                m_SomeRelationshipChanged = false;
                            }
                            else
                            {
                                // Nothing dirty: skip the whole loop body and its end marker.
                                i = loopEnd + 1;
                            }
                        }
                        else if (next == RuleLinearizer.LOOP_END)
                        {
                            // Any attribute or relationship change during the loop sends the walk
                            // back to its first rule. Example: if the third pass still changes a
                            // value, numIterations becomes 4 and the body runs again; reaching
                            // 2001 throws. With no change the walk continues after the marker.
                            if (m_SomeAttributeChanged || m_SomeRelationshipChanged)
                            {
                                // Go the next time round...
                                m_SomeAttributeChanged = false;
                                m_SomeRelationshipChanged = false;
                                ++numIterations;
                                if (numIterations > MAX_LOOP_COUNT)
                                {
                                    throw new IllegalStateException("Rule loop has not stabilised after 2000 iterations.");
                                }

                                i = loopStart;
                            }
                        }
                        else
                        {
                            // Ordinary rule: the flag is cleared before the rule runs, so anything
                            // that marks the rule dirty while it runs leaves it dirty for a later
                            // pass.
                            AbstractRule rule = (AbstractRule)next;
                            int id = rule.GetID();
                            if (m_DirtyRules[id])
                            {
                                m_DirtyRules[id] = false;
                                LocalEntity entity = rule.GetEntity();
                                List instances = m_Instances[entity.GetSlot()];
                                // A dirty rule for an entity with no instances is cleared without
                                // running.
                                if (instances != null)
                                {
                                    // Keep going even if we hit some exceptions, but keep the
                                    // first one for the caller.
                                    try
                                    {
                                        rule.Think(this, instances);
                                    }
                                    catch (System.Exception t)
                                    {
                                        // The message and the rule's proved objects are printed;
                                        // only the first exception is kept, and later rules still
                                        // run.
                                        JavaSystem.Err.Println(t.Message + " Trying to infer " + rule.GetProvedObjects());
                                        if (ruleFailure == null)
                                        {
                                            ruleFailure = t;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                while (InferEntityInstances());
            }
            finally
            {
                // Runs on any exit, including the loop-limit exception, so the session leaves
                // thinking mode and the think-required flag is cleared either way.
                this.m_Thinking = false;
                this.m_ThinkRequired = false;
            }

            // A rule that failed is thrown once the pass is over, so the caller learns that
            // conclusions may be missing.
            if (ruleFailure != null)
            {
                // Capture and Throw rethrow the first rule exception with its original stack
                // trace; the end event is then not sent.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ruleFailure).Throw();
            }

            // Only fired after a normal completion; an exception from the loop or a failed rule
            // skips the end event but the begin event has already been sent.
            FireEndInferencingEvent();
        }

        /// <summary>
        /// Repeats ThinkStep while a think is still required. Each completed ThinkStep clears the
        /// flag, so another pass happens only when something calls RequireThink afterwards, such as
        /// an end-of-inferencing listener that creates an instance or sets the time. A 21st pass is
        /// refused with an exception.
        /// </summary>
        public void Think()
        {
            int count = 0;
            do
            {
                ++count;
                if (count > 20)
                {
                    throw new IllegalStateException("Think cycle has not stabilised after 20 iterations.  This is probably due to a fault in the" +
                                    " inferencing listener.");
                }
                ThinkStep();
            } while (IsThinkRequired());
        }

        internal bool IsThinking()
        {
            return this.m_Thinking;
        }

        public bool IsThinkRequired()
        {
            return m_ThinkRequired;
        }

        /// <summary>
        /// Also bumps the state counter, so every change that needs a think shows up in
        /// GetStateCount.
        /// </summary>
        public void RequireThink()
        {
            m_ThinkRequired = true;
            ++m_StateCounter;
        }

        // Returns a boolean 'something changed' value
        private bool InferEntityInstances()
        {
            // Uses |= rather than || so every entity's handler runs even after one reports a
            // change.
            List entities = m_Rulebase.GetEntities();
            bool somethingChanged = false;
            Iterator it = entities.Iterator();
            while (it.HasNext())
            {
                LocalEntity entity = (LocalEntity)it.Next();
                InferEntityInstanceHandler infer = entity.GetInferInstanceHandler();
                if (infer != null)
                {
                    somethingChanged |= infer.InferEntityInstances(this, entity);
                }
            }
            return somethingChanged;
        }

        /// <summary>
        /// Initializes the registry if it hasn't yet been initialized.
        /// </summary>
        /// <returns>the relationship registry</returns>
        internal RelationshipRegistry GetRelationships()
        {
            // Created on first use; code that reads the field directly relies on this having run
            // once.
            if (m_Relationships == null)
            {
                m_Relationships = new RelationshipRegistry(this);
            }
            return m_Relationships;
        }

        /// <summary>
        /// Created on first use; deletion only cleans up orders if this has run.
        /// </summary>
        internal OrderRegistry GetOrders()
        {
            if (m_Orders == null)
            {
                m_Orders = new OrderRegistry(this);
            }
            return m_Orders;
        }

        // ------------------------------------------------------------
        // Methods for language
        // ------------------------------------------------------------

        public Formatter GetFormatter()
        {
            // Reads through the wrapper, which holds whichever formatter was set last.
            return m_Formatter.GetFormatter();
        }

        /// <summary>
        /// The wrapper reports whether the change needs rules redone; if so, rules whose
        /// expressions contain feature code 2 are dirtied on all instances of their entities.
        /// </summary>
        public void SetFormatter(Formatter formatter)
        {
            bool needToDirty;
            needToDirty = m_Formatter.SetFormatter(formatter);
            if (needToDirty)
            {
                DirtyRulesByFeature(2);
            }
        }

        internal FormatterWrapper GetFormatterWrapper()
        {
            return m_Formatter;
        }

        public CustomFunctionHandler GetCustomFunctionHandler()
        {
            return m_CustomFunctionHandler;
        }

        /// <summary>
        /// Comparison is by reference; setting the same handler again dirties nothing, while any
        /// other handler, including null, dirties the rules found with feature code 1.
        /// </summary>
        public void SetCustomFunctionHandler(CustomFunctionHandler customFunctionHandler)
        {
            CustomFunctionHandler oldHandler = m_CustomFunctionHandler;

            m_CustomFunctionHandler = customFunctionHandler;

            if (customFunctionHandler != oldHandler)
            {
                DirtyRulesByFeature(1);
            }
        }

        public DecisionReportFilter GetDecisionReportFilter()
        {
            return m_DecisionReportFilter;
        }

        /// <summary>
        /// Stores the filter without requiring a think.
        /// </summary>
        public void SetDecisionReportFilter(DecisionReportFilter filter)
        {
            m_DecisionReportFilter = filter;
            //DO NOT mark rules dirty.
        }

        /// <summary>
        /// Visits each rule's expressions with one visitor; a match marks the rule dirty on every
        /// instance of its entity. The visitor is reset only after a match, since an unmatched
        /// visit leaves it unfound. Returns whether any rule matched, and requires a think in that
        /// case.
        /// </summary>
        private bool DirtyRulesByFeature(short feature)
        {
            bool dirtied = false;

            FeatureExistsVisitor visitor = new FeatureExistsVisitor(feature);
            AbstractRule[] rules = m_Rulebase.GetOrderedRules();
            for (int i = 0; i < rules.Length; i++)
            {
                rules[i].VisitExpressions(visitor, null);
                if (visitor.IsFound())
                {
                    List entityInstances = rules[i].GetEntity().GetEntityInstances(this);
                    int numInstances = entityInstances.Size();
                    for (int j = 0; j < numInstances; ++j)
                    {
                        LocalEntityInstance entityInstance = (LocalEntityInstance)entityInstances.Get(j);
                        entityInstance.MarkDirtyImmediate(rules[i]);
                    }
                    dirtied = true;
                    visitor.Reset();
                }
            }

            if (dirtied)
            {
                RequireThink();
            }

            return dirtied;
        }

        /// <summary>
        /// Copies the list, adds to the copy and swaps it in, so a Fire method already looping over
        /// the old list is not disturbed. Adding the same listener twice keeps both entries.
        /// </summary>
        public void AddInferencingListener(InferencingListener listener)
        {
            // Copy-on-write to keep multithreading happy
            List copy = new ArrayList(this.m_InferencingListeners);
            copy.Add(listener);
            m_InferencingListeners = copy;
        }

        /// <summary>
        /// Removes one occurrence from a copy; a listener not in the list leaves an equal copy.
        /// </summary>
        public void RemoveInferencingListener(InferencingListener listener)
        {
            // Copy-on-write to keep multithreading happy
            List copy = new ArrayList(this.m_InferencingListeners);
            copy.Remove(listener);
            m_InferencingListeners = copy;
        }

        /// <summary>
        /// Returns a new array, so changing it does not change the listeners.
        /// </summary>
        public InferencingListener[] GetInferencingListeners()
        {
            List list = this.m_InferencingListeners;
            InferencingListener[] array = new InferencingListener[list.Size()];
            list.ToArray(array);
            return array;
        }

        /// <summary>
        /// Same copy-and-swap scheme as the inferencing listeners.
        /// </summary>
        public void AddAttributeChangeListener(AttributeChangeListener listener)
        {
            List copy = new ArrayList(this.m_AttributeChangeListeners);
            copy.Add(listener);
            m_AttributeChangeListeners = copy;
        }

        public void RemoveAttributeChangeListener(AttributeChangeListener listener)
        {
            List copy = new ArrayList(this.m_AttributeChangeListeners);
            copy.Remove(listener);
            m_AttributeChangeListeners = copy;
        }

        public AttributeChangeListener[] GetAttributeChangeListeners()
        {
            List list = this.m_AttributeChangeListeners;
            AttributeChangeListener[] array = new AttributeChangeListener[list.Size()];
            list.ToArray(array);
            return array;
        }

        public string GetSessionId()
        {
            return m_SessionId;
        }

        /// <summary>
        /// Snapshot copy of the inferencing listeners that should be used if the live
        /// set of listeners is changed.
        /// </summary>
        internal void FireBeginInferencingEvent()
        {
            // The field is read once, so listeners added or removed during dispatch take effect
            // from the next event.
            List listeners = this.m_InferencingListeners;
            int size = listeners.Size();
            // Logging happens even with no listeners; the event object is only built when someone
            // will receive it.
            EngineLoggingManager.INSTANCE.LogStartInferencing(this);
            if (size > 0)
            {
                InferencingEvent ie = new LocalInferencingEvent(this);
                for (int i = 0; i < size; i++)
                {
                    InferencingListener il = (InferencingListener)listeners.Get(i);
                    il.BeginInferencing(ie);
                }
            }
        }

        /// <summary>
        /// Sends a named rule event with its parameters, rule and instance to each inferencing
        /// listener.
        /// </summary>
        internal void FireInferencingEvent(String name, String parameters, AbstractRule eventRule, LocalEntityInstance instance)
        {
            List listeners = this.m_InferencingListeners;
            int size = listeners.Size();
            EngineLoggingManager.INSTANCE.LogInferencingEvent(name, instance);
            if (size > 0)
            {
                InferencingEvent ie = new LocalInferencingEvent(this, name, parameters, eventRule, instance);
                for (int i = 0; i < size; i++)
                {
                    InferencingListener il = (InferencingListener)listeners.Get(i);
                    il.RuleInferenced(ie);
                }
            }
        }

        /// <summary>
        /// Snapshot copy of the attribute listeners that should be used if the live
        /// set of listeners is changed.
        /// </summary>
        internal void FireAttributeChangeEvent(LocalEntityInstance ei, LocalAttribute attr, Object value, bool userSet)
        {
            // Set before the early return so ThinkStep's loop tracking sees every change, even
            // with no listeners and logging off.
            m_SomeAttributeChanged = true;
            List listeners = this.m_AttributeChangeListeners;
            if (listeners.IsEmpty() && !EngineLoggingManager.IsLogging())
            {
                return;
            }

            int size = listeners.Size();
            AttributeChangeEvent ace = new LocalAttributeChangeEvent(this, ei, attr, value, userSet);
            // User-set values go to UserChangedAttribute and inferred ones to InferredAttribute,
            // each logged to match. With logging on and no listeners, the event is still built and
            // logged and the loop runs zero times.
            if (userSet)
            {
                EngineLoggingManager.INSTANCE.LogUserSetAttribute(attr, ei, value);
                for (int i = 0; i < size; i++)
                {
                    AttributeChangeListener acl = (AttributeChangeListener)listeners.Get(i);
                    acl.UserChangedAttribute(ace);
                }
            }
            else
            {
                EngineLoggingManager.INSTANCE.LogInferredAttribute(attr, ei, value);
                for (int i = 0; i < size; i++)
                {
                    AttributeChangeListener acl = (AttributeChangeListener)listeners.Get(i);
                    acl.InferredAttribute(ace);
                }
            }
        }

        /// <summary>
        /// Counts as a change for the current rule loop, like an attribute change.
        /// </summary>
        internal void HintRelationshipChanged()
        {
            m_SomeRelationshipChanged = true;
        }

        /// <summary>
        /// Snapshot copy of the inferencing listeners that should be used if the live
        /// set of listeners is changed.
        /// </summary>
        internal void FireEndInferencingEvent()
        {
            // Works like FireBeginInferencingEvent; listeners here may change the session, and any
            // RequireThink they cause makes Think run another step.
            List listeners = this.m_InferencingListeners;
            int size = listeners.Size();
            EngineLoggingManager.INSTANCE.LogEndInferencing(this);
            if (size > 0)
            {
                InferencingEvent ie = new LocalInferencingEvent(this);
                for (int i = 0; i < size; i++)
                {
                    InferencingListener il = (InferencingListener)listeners.Get(i);
                    il.EndInferencing(ie);
                }
            }
        }

        /// <summary>
        /// Marks the entity and, recursively, all descendants; an entity already dirty stops the
        /// recursion there.
        /// </summary>
        internal void MarkEntityDirty(LocalEntity entity)
        {
            if (m_DirtyEntity[entity.GetSlot()] == true)
            {
                return;
            }

            Iterator it = entity.GetChildEntities().Iterator();
            while (it.HasNext())
            {
                MarkEntityDirty((LocalEntity)it.Next());
            }

            // The entity's own flag is set after its descendants.
            m_DirtyEntity[entity.GetSlot()] = true;
        }

        /// <summary>
        /// For each dirty entity, the symmetric side of each of its relationships is marked dirty
        /// for all sources whose targets are unknown, then the entity's flag is cleared.
        /// </summary>
        private void ProcessDirtyEntities()
        {
            Iterator it = m_Rulebase.GetEntities().Iterator();
            while (it.HasNext())
            {
                LocalEntity entity = (LocalEntity)it.Next();
                if (m_DirtyEntity[entity.GetSlot()] == true)
                {
                    Iterator relIt = entity.GetRelationships().Iterator();
                    while (relIt.HasNext())
                    {
                        LocalRelationship origRel = (LocalRelationship)relIt.Next();
                        LocalRelationship rel = (LocalRelationship)origRel.GetSymmetricRelationship();
                        GetRelationships().MarkDirtyForAllSourcesWhereUnknown(rel);
                    }
                    m_DirtyEntity[entity.GetSlot()] = false;
                }
            }
        }

        /// <summary>
        /// Counts dirty rule flags and listed instances across all slots; hypothetical instances
        /// are not counted.
        /// </summary>
        public override String ToString()
        {
            int dirtyCount = 0;
            int instCount = 0;
            int i;

            for (i = 0; i < m_DirtyRules.Length; i++)
            {
                if (this.m_DirtyRules[i])
                {
                    dirtyCount++;
                }
            }

            for (i = 0; i < m_Instances.Length; i++)
            {
                if (m_Instances[i] != null)
                {
                    instCount += m_Instances[i].Size();
                }
            }

            return "Session {  Session id = " + m_SessionId +
                " ; Rulebase = " + this.m_Rulebase +
                " ; number of entity instances = " + instCount +
                " ; number of dirty rules = " + dirtyCount + " }";
        }

        public Date GetCurrentTime()
        {
            // Reads the hidden attribute written by SetCurrentTime.
            RBAttr timeAttr = ((LocalEntity)m_Globals.GetEntity()).GetHiddenAttribute("_auto_current_time");
            return (Date)timeAttr.GetValue(m_Globals);
        }

        /// <summary>
        /// Stores the moment, milliseconds dropped, in a hidden time attribute, and that day's
        /// midnight in the engine's time zone in a hidden date attribute. Example: 14:35:12.250
        /// stores 14:35:12.000 as time and 00:00:00.000 of the same day as date. The date attribute
        /// is written only when its stored value differs. A think is always required afterwards.
        /// </summary>
        public void SetCurrentTime(Date currentTime)
        {
            RBAttr dateAttr = ((LocalEntity)m_Globals.GetEntity()).GetHiddenAttribute("_auto_current_date");
            RBAttr timeAttr = ((LocalEntity)m_Globals.GetEntity()).GetHiddenAttribute("_auto_current_time");

            // For the current time, clear out the date bits
            GregorianCalendar cal = new GregorianCalendar(Oracle.Determinations.Engine.Engine.INSTANCE.GetTimeZone());
            cal.SetTime(currentTime);
            // Cleared before reading the full time so both stored values are whole seconds.
            cal.Clear(Calendar.MILLISECOND);
            Date fullCurrentTime = cal.GetTime();

            // Come back to midnight
            cal.Set(Calendar.HOUR_OF_DAY, 0);
            // Clearing minutes and seconds after setting the hour leaves midnight; milliseconds
            // were already cleared.
            cal.Clear(Calendar.MINUTE);
            cal.Clear(Calendar.SECOND);
            Date midnightTodayUTC = cal.GetTime();

            timeAttr.SetValue(m_Globals, fullCurrentTime);

            if (!midnightTodayUTC.Equals(dateAttr.GetValue(m_Globals)))
            {
                dateAttr.SetValue(m_Globals, midnightTodayUTC);
            }

            RequireThink();
        }

        /// <summary>
        /// Value from the most recent collection update, run at the start of each ThinkStep.
        /// </summary>
        public bool IsEntityCollected(Entity entity)
        {
            int slot = ((LocalEntity)entity).GetSlot();
            return m_EntityCollected[slot];
        }

        // This means that it's no longer an orphan node, and there may be the need to
        // infer some instances.
        private void SetEntityCollected(Entity entity, bool collected)
        {
            // Acts only when the value flips: relationship rules over the entity are dirtied on
            // the global instance, the flag is stored, and the entity's non-inferred relationships
            // are marked for completion one way.
            int slot = ((LocalEntity)entity).GetSlot();
            if (m_EntityCollected[slot] != collected)
            {
                // Dirty any relationship rules over this entity
                if (((LocalEntity)entity).HasRelationshipRules())
                {
                    AbstractRule[] rules = m_Rulebase.GetOrderedRules();
                    for (int i = 0; i < rules.Length; i++)
                    {
                        if (rules[i] is RelationshipRule)
                        {
                            Relationship concluding = ((RelationshipRule)rules[i]).GetConcludingRelationship();
                            if (concluding.GetSourceEntity().Equals(entity) || concluding.GetTargetEntity().Equals(entity))
                            {
                                m_Globals.MarkDirtyImmediate(rules[i]);
                            }
                        }
                    }
                }
                m_EntityCollected[slot] = collected;
                MarkForCompletion((LocalEntity)entity, false);
            }
        }

        /// <summary>
        /// Starts the collection walk at the global entity, which is always marked collected.
        /// </summary>
        internal void UpdateEntitiesCollected()
        {
            MarkEntitiesCollected(GetGlobalEntityInstance().GetEntity());
        }

        /// <summary>
        /// Recomputes collection for one non-global entity from its parent: collected only if the
        /// parent is collected and every parent instance is containment-complete for it; otherwise
        /// it and all descendants are marked not collected.
        /// </summary>
        internal void UpdateEntityCollected(Entity entity)
        {
            if (entity.IsGlobal())
            {
                return;
            }

            // This entity has a parent, is it collected?
            Entity parent = entity.GetParentEntity();
            if (IsEntityCollected(parent))
            {
                // Get the instances of the parent and check that they are all complete for this entity
                UpdateEntityCollected(parent.GetEntityInstances(this), entity);
            }
            else
            {
                MarkEntityNotCollected(entity);
            }
        }

        /// <summary>
        /// Marks the entity collected, then checks each child reached by a containment relationship
        /// against this entity's instances, recursing down the tree.
        /// </summary>
        private void MarkEntitiesCollected(Entity entity)
        {
            SetEntityCollected(entity, true);
            List rels = entity.GetChildContainmentRelationships();
            if (rels != null && !rels.IsEmpty())
            {
                Collection sourceInstances = entity.GetEntityInstances(this);
                Iterator iter = rels.Iterator();
                while (iter.HasNext())
                {
                    Relationship rel = (Relationship)iter.Next();

                    Entity child = rel.GetTargetEntity();
                    UpdateEntityCollected(sourceInstances, child);
                }
            }
        }

        /// <summary>
        /// Example: with three parent instances where the second lacks complete containment, the
        /// scan stops there and the child subtree is marked not collected. With no parent instances
        /// at all the child counts as collected.
        /// </summary>
        private void UpdateEntityCollected(Collection sourceInstances, Entity child)
        {
            bool isComplete = true;
            Iterator iter2 = sourceInstances.Iterator();
            while (iter2.HasNext())
            {
                EntityInstance instance = (EntityInstance)iter2.Next();
                if (!instance.IsContainmentComplete(child))
                {
                    isComplete = false;
                    break;
                }
            }

            if (isComplete)
            {
                MarkEntitiesCollected(child);
            }
            else
            {
                MarkEntityNotCollected(child);
            }
        }

        /// <summary>
        /// Not collected propagates to every descendant through containment relationships, without
        /// checking instances.
        /// </summary>
        private void MarkEntityNotCollected(Entity entity)
        {
            SetEntityCollected(entity, false);
            List rels = entity.GetChildContainmentRelationships();
            if (rels != null)
            {
                Iterator iter = rels.Iterator();
                while (iter.HasNext())
                {
                    Relationship rel = (Relationship)iter.Next();

                    MarkEntityNotCollected(rel.GetTargetEntity());
                }
            }
        }

        /// <summary>
        /// Marks the entity's non-inferred relationships for completion, and with bothDirections
        /// their symmetric sides too when present. Creates the relationship registry if needed.
        /// </summary>
        private void MarkForCompletion(LocalEntity entity, bool bothDirections)
        {
            RelationshipRegistry reg = GetRelationships();
            List relationships = entity.GetRelationships();
            for (int i = 0; i < relationships.Size(); i++)
            {
                LocalRelationship rel = (LocalRelationship)relationships.Get(i);
                if (!rel.IsInferred())
                {
                    reg.MarkForCompletion(rel);
                    if (bothDirections && rel.GetSymmetricRelationship() != null)
                    {
                        reg.MarkForCompletion((LocalRelationship)rel.GetSymmetricRelationship());
                    }
                }
            }
        }

        /// <summary>
        /// Locale of the session's own sentence text, or null when the constructor's locale had
        /// none, even though GetSentenceText would then fall back to the default.
        /// </summary>
        public String GetLocale()
        {
            if (m_SessionSentenceText != null)
            {
                return m_SessionSentenceText.GetLanguageLocale();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Compare two readings to detect any change that required a think, or a rename, in
        /// between.
        /// </summary>
        public long GetStateCount()
        {
            return this.m_StateCounter;
        }
    }

}
