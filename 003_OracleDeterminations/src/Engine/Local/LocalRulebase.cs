#region Imports

using System;

using Oracle.Determinations.Engine;
using Oracle.Determinations.Util;

using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

using Date = Oracle.Determinations.Masquerade.Util.Date;

#endregion

namespace Oracle.Determinations.Engine.Local
{
    /// <summary>A rulebase class designed specifically to support authoring and debugging. Instances of this class are slow to
    /// assemble and slow to operate, and are not intended for direct use in a runtime environment. For a rulebase that is
    /// optimized for execution performance, use the ExecutableRulebase class instead.
    /// </summary>
    public sealed class LocalRulebase : Rulebase, Serializable, ICloneable
    {

        #region Public Constants

        /// <summary>The name of the global entity that always exists in a LocalRulebase.</summary>
        public const String GLOBAL_ENTITY_NAME = "global";

        /// <summary>The scope ID of the global entity that always exists in a LocalRulebase.</summary>
        public const String GLOBAL_ENTITY_SCOPE_ID = "global0";

        /// <summary>The name of the hidden attribute, of type 'date', in the 'global'
        /// entity, that holds the current date during execution.
        /// </summary>
        public const String ATTR_GLOBAL_CURRENT_DATE = "_auto_current_date";


        /// <summary>The name of the hidden attribute, of type 'datetime', in the 'global'
        /// entity, that holds the current datetime value during execution.
        /// </summary>
        public const String ATTR_GLOBAL_CURRENT_DATETIME = "_auto_current_time";

        #endregion Public Constants

        #region Private Instance Variables

        /// <summary>The entity that all non-contained entities use to represent the global scope.</summary>
        private LocalEntity m_GlobalEntity;
        /// <summary>A list of the entities in this rulebase.</summary>
        private List m_Entities;
        /// <summary>A list of the relationships in this rulebase.</summary>
        private List m_Relationships;
        /// <summary>A map from entity name to entity.</summary>
        private Map m_EntitiesByName;

        /// <summary>A list of the rules in this rulebase in authored order.
        /// This list is not available after the rules have been ordered.
        /// </summary>
        private List m_Rules;
        /// <summary>An array of the rules in this rulebase in ID order,
        /// which is close to the authored order. This array is not
        /// modifiable, but the Rule objects in it are. This field is
        /// non-null only after the rules have been ordered.
        /// </summary>
        private AbstractRule[] m_OrderedRules;
        /// <summary>An array of all evaluable objects and stage markers
        /// in the rulebase, in evaluation order. This array is not
        /// modifiable.  This field is non-null only after the rules
        /// have been ordered.
        /// </summary>
        private Object[] m_OrderedRulesAndMarkers;
        /// <summary>The number of ordered rules in the rulebase. This
        /// field is only meaningful after the rules have been ordered.
        /// </summary>
        private int m_RuleCount;

        /// <summary>A list of the custom function declarations in this rulebase.</summary>
        private List m_CustomFunctionDecls;

        /// <summary>A list of rulebase listeners.</summary>
        private List m_RulebaseListeners;

        /// <summary>The default sentence text object for this rulebase.
        /// This field may be unset if no sentence text has been provided.
        /// </summary>
		private volatile SentenceText m_DefaultSentenceText;
        /// <summary>A Map of SentenceText objects that hold localized text
        /// for rulebase messages and explanations.  The keys into this
        /// map are locale strings.
        /// </summary>
        private Map m_SentenceTexts;

        /// <summary>A List of Maps containing auto generated information such as
        /// the trace and topic for each rule.
        /// </summary>
        private List m_RuleMetadata;

        /// <summary>Properties from the rulebase file.</summary>
        private Map m_RulebaseProperties;

        private EngineConfiguration configuration;

        private string baseFileName;

        private String m_Region;

        private ContainmentModel m_ContainmentModel;

        private PlatformClassLoader m_CustomClassLoader;

        private String m_BuildNumber;

        private String m_OPMVersion;

        private Date m_BuildTime;

        #endregion Private Instance Variables

        #region Constructor

        /// <summary>Creates a new empty rulebase. The only entity in this rulebase is the global
        /// entity. The global entity has two hidden attributes.
        /// </summary>
        public LocalRulebase()
        {
            // Every list and map is created here, so the accessors and counts work on a fresh
            // instance before anything is loaded.
            m_Entities = new ArrayList();
            m_Rules = new ArrayList();
            m_Relationships = new ArrayList();

            // create the relationship hash table
            m_EntitiesByName = new HashMap();

            // create the global entity
            m_GlobalEntity = new LocalEntity(LocalRulebase.GLOBAL_ENTITY_NAME, 0, this);
            // The global entity is always the first element with index 0. AddEntity uses the
            // current list size as each new entity's index, so the indexes stay equal to list
            // positions.
            m_Entities.Add(m_GlobalEntity);
            m_EntitiesByName.Put(LocalRulebase.GLOBAL_ENTITY_NAME, m_GlobalEntity);

            // create the list of custom function declaractions
            m_CustomFunctionDecls = new ArrayList();


            m_RulebaseListeners = new ArrayList();

            // These are shared empty collections, so lookups on a rulebase that was never given
            // metadata or properties return empty results instead of throwing on null.
            m_RuleMetadata = Collections.EMPTY_LIST;
            m_RulebaseProperties = Collections.EMPTY_MAP;

            m_SentenceTexts = new global::Oracle.Determinations.Engine.Util.ArrayMap();

            // add the auto attributes to the global entity
            m_GlobalEntity.AddHiddenAttribute(ATTR_GLOBAL_CURRENT_DATE, HaleyType.DATE);
            // Both hidden attributes exist before any rule is added, so rules that refer to the
            // current date or time can resolve them.
            m_GlobalEntity.AddHiddenAttribute(ATTR_GLOBAL_CURRENT_DATETIME, HaleyType.DATETIME);
        }

        #endregion Constructor

        #region Public Instance Methods

        // SetConfiguration
        // GetConfiguration

        public void SetConfiguration(EngineConfiguration config)
        {
            configuration = config;
        }

        public EngineConfiguration GetConfiguration()
        {
            return this.configuration;
        }

        public void SetCustomClassLoader(PlatformClassLoader classLoader)
        {
            this.m_CustomClassLoader = classLoader;
        }

        public PlatformClassLoader GetCustomClassLoader()
        {
            return m_CustomClassLoader;
        }

        // SetDefaultSentenceText

        /// <summary>Sets the default sentence text resource object for the rulebase.</summary>
        /// <param name="text">The default sentence text resource object.</param>
        internal void SetDefaultSentenceText(SentenceText text)
        {
            m_DefaultSentenceText = text;
        }

        // SetRuleMetadata

        internal void SetRuleMetadata(List rootNode)
        {
            m_RuleMetadata = rootNode;
        }

        internal void SetProperties(Map properties)
        {
            // Callers of GetProperties receive this read-only view and cannot alter the stored
            // properties through it.
            m_RulebaseProperties = Masquerade.Util.Collections.UnmodifiableMap(properties);
        }

        public Map GetProperties()
        {
            return m_RulebaseProperties;
        }

        /// <summary>Retrieves the instance of the CustomFunction object defined in a 
        /// resource bundle.</summary>
        /// <returns>A CustomFunction object defined by a resource bundle.  If there is no
        /// resource file or if a CustomFunction object has not been defined, this method
        /// returns null.
        /// </returns>
        public CustomFunctionHandler GetCustomFunctionHandler()
        {
            CustomFunctionHandler cf;
            // With no configuration set this returns null. An IOException from the configuration
            // is rethrown as an unchecked RuntimeException that keeps only the message.
            if (this.configuration != null)
            {
                try
                {
                    cf = this.configuration.GetCustomFunction();
                }
                catch (Masquerade.IO.IOException e)
                {
                    throw new Masquerade.Lang.RuntimeException("Exception returning CustomFunctionHandler: " + e.Message);
                }
            }
            else
                return null;

            return cf;
        }

        /// <summary>Retrieves the instance of the Formatter object defined in a 
        /// resource bundle.</summary>
        /// <returns>A Formatter object defined by a resource bundle.  If there is no
        /// resource file or if a Formatter object has not been defined, this method
        /// returns null.
        /// </returns>
        public Formatter GetCustomFormatter()
        {
            Formatter f;
            // This follows the same pattern as GetCustomFunctionHandler: null when there is no
            // configuration, and IOException rewrapped with only its message.
            if (this.configuration != null)
            {
                try
                {
                    f = this.configuration.GetFormatter();
                }
                catch (Masquerade.IO.IOException e)
                {
                    throw new Masquerade.Lang.RuntimeException("Exception returning formatter: " + e.Message);
                }
            }
            else
                return null;
    
            return f;
        }

        /// <summary>Retrieves the instance of the InferencingListener object defined in a 
        /// resource bundle.</summary>
        /// <returns>A InferencingListener object defined by a resource bundle.  If there is no
        /// resource file or if a InferencingListener object has not been defined, this method
        /// returns null.
        /// </returns>
        public InferencingListener GetInferencingListener()
        {
            InferencingListener il;
            // This follows the same pattern: null without a configuration, and an IOException
            // rewrapped as a RuntimeException.
            if (this.configuration != null)
            {
                try
                {
                    il = this.configuration.GetInferencingListener();
                }
                catch (Masquerade.IO.IOException e)
                {
                    throw new Masquerade.Lang.RuntimeException("Exception returning inferencing listener: " + e.Message);
                }
            }
            else
                return null;

            return il;
        }

        /// <summary>Gets the value of the property stored in the rulebase file
        /// with the given key.  If no property exists, returns null.
        /// </summary>
        /// <param name="key">The property key.</param>
        /// <returns></returns>
        public String GetPropertyValue(String key)
        {
            // A missing key and a key stored with a null value both return null. The two-argument
            // overload below tells them apart with ContainsKey.
            return (String)m_RulebaseProperties.Get(key);
        }

        /// <summary>Gets the value of the property stored in the rulebase file
        /// with the given key.  If no property exists, returns defaultValue.
        /// </summary>
        /// <param name="key">The property key.</param>
        /// <param name="defaultValue">The property defaultValue.</param>
        /// <returns></returns>
        public String GetPropertyValue(String key, String defaultValue)
        {
            // ContainsKey is checked rather than testing for a null result, so a key that is
            // present with a null value returns null and not defaultValue.
            if (m_RulebaseProperties.ContainsKey(key))
                return (String)m_RulebaseProperties.Get(key);
            else
                return defaultValue;
        }
        // AddAttribute

        internal static LocalAttribute AddAttribute(LocalEntity container,
                                              String name,
                                              sbyte dalvetiaType)
        {
            return container.AddAttribute(name, dalvetiaType);
        }

        // AddOrder

        internal static LocalOrder AddOrder(LocalEntity container, String name)
        {
            return container.AddOrder(name);
        }







        /// <summary>Adds the specified rule to this rulebase.
        /// @param rule the AbstractRule to add.
        /// </summary>
        public void AddRule(AbstractRule rule)
        {
            // add it to the ArrayList
            m_Rules.Add(rule);
            // Until OrderRules runs, this counts every added rule. OrderRules later replaces it
            // with the linearized count.
            m_RuleCount++;

            //  Tell the proved object that it is proved by the rule.
            //  Tell the dependent objects that they are referenced by the rule.

            Iterator provedObjectsIterator = rule.GetProvedObjects().Iterator();
            // Each proved object is told which rule proves it. Any type other than attribute,
            // relationship, order or entity throws, leaving the rule already added to m_Rules and
            // its earlier proved objects already linked.
            while (provedObjectsIterator.HasNext())
            {
                // Iterate through the proved objects.

              Object provedObject = provedObjectsIterator.Next();

              if (provedObject is LocalAttribute)
              {
                ((LocalAttribute)provedObject).SetProvingRule(rule);
              }
              else if (provedObject is LocalRelationship)
              {
                ((LocalRelationship)provedObject).SetProvingRule(rule);
              }
              else if (provedObject is LocalOrder)
              {
                ((LocalOrder)provedObject).SetProvingRule(rule);
              }
              else if (provedObject is LocalEntity)
              {
                // An entity is recorded as proved only by instance rules. Other rule types that
                // list an entity as proved are passed over without error.
                if (rule is EntityInstanceRule)
                    ((LocalEntity)provedObject).AddInstanceCreationRule((EntityInstanceRule)rule);
              }
              else
              {
                throw new IllegalArgumentException("rule proves an unknown object type");
              }
            }

            Iterator dependentObjectsIterator = rule.GetDependentObjects().Iterator();
            while (dependentObjectsIterator.HasNext())
            {
                // Iterate through the dependent objects.

              Object dependentObject = dependentObjectsIterator.Next();

              // Dependent objects of any other type are ignored without error, unlike unknown
              // proved objects.
              if (dependentObject is LocalAttribute)
              {
                ((LocalAttribute)dependentObject).AddReferencingRule(rule);
              }
              else if (dependentObject is LocalRelationship)
              {
                ((LocalRelationship)dependentObject).AddReferencedRule(rule);
              }
            }

            // This runs last, after the proving and referencing links above are in place for this
            // rule.
            RuleDirtyTreeBuilder dependencyTrimmer = new RuleDirtyTreeBuilder(rule);

            rule.VisitExpressions(dependencyTrimmer, null);
        }

        // ResolveOldCustomFunctionDecl

        internal CustomFunctionDeclaration ResolveOldCustomFunctionDecl(String name,
                                                               sbyte returnType,
                                                               sbyte[] paramTypes)
        {
            // A null name maps to the name "CallCustomFunction", so unnamed declarations with
            // equal return and parameter types share one entry.
            String decName = (name == null) ? "CallCustomFunction" : name;
            CustomFunctionDeclaration decl = new CustomFunctionDeclaration(decName, returnType, paramTypes);

            // This is a linear search for an equal declaration. When one is found, the existing
            // instance is returned and nothing is added, so equal signatures resolve to the same
            // object.
            int n = m_CustomFunctionDecls.Size();
            for (int i = 0; i < n; i++)
            {
                CustomFunctionDeclaration d = (CustomFunctionDeclaration)m_CustomFunctionDecls.Get(i);
                if (decl.Equals(d))
                {
                    return d;
                }
            }
            m_CustomFunctionDecls.Add(decl);
            return decl;
        }

        // AddCustomFunction

        internal void AddCustomFunction(CustomFunctionDeclaration decl)
        {
            // Unlike ResolveOldCustomFunctionDecl, this does not check for duplicates. An equal
            // declaration can be added twice and is then counted twice.
            m_CustomFunctionDecls.Add(decl);
        }

        // AddRulebaseListener

        /// <summary>Registers a listener object on this rulebase that is notified of the building of the rulebase.
        /// @param listener an object implementing the RulebaseListener interface.
        /// </summary>
        public void AddRulebaseListener(RulebaseListener listener)
        {
            m_RulebaseListeners.Add(listener);
        }

        // GetRulebaseListeners

        /// <summary>Returns an unmodifiable list of the rulebase listeners.</summary>
        public List GetRulebaseListeners()
        {
            return Collections.UnmodifiableList(m_RulebaseListeners);
        }

        // GetDefaultSentenceText

        internal SentenceText GetDefaultSentenceText()
        {
            return m_DefaultSentenceText;
        }

        // GetDefaultLocalizedText

        public LocalizedText GetDefaultLocalizedText()
        {
            return m_DefaultSentenceText;
        }




        /// <summary>Creates a new LocalEntity object with the specified name and adds it to this rulebase.
        /// @param name the name of the entity to create.
        /// @return a LocalEntity object with the specified name.
        /// </summary>
        public LocalEntity AddEntity(String name)
        {
            // Entity names are unique, including "global", which the constructor has already
            // registered.
            if (m_EntitiesByName.ContainsKey(name) == true)
            {
                throw new IllegalArgumentException("An Entity named " + name + " already exists in the rulebase");
            }

            // The entity's index is its position in m_Entities. Entities are never removed here,
            // so the index stays valid.
            LocalEntity newEntity = new LocalEntity(name, m_Entities.Size(), this);

            m_Entities.Add(newEntity);
            m_EntitiesByName.Put(name, newEntity);

            return newEntity;
        }




        /// <summary>Creates a new LocalEntity object with the specified name  and containment parent entity,
        /// with the specified containment relationship text, adding it and the relationship
        /// to the rulebase. 
        /// </summary>
        /// <param name="name">The name of the entity to create.</param>
        /// <param name="parent">The containment parent entity.</param>
        /// <param name="containmentType">The containment relationship type for both forward and reverse relationships.</param>
        /// <param name="forwardText">The containment relationship text from the parent to the child entity.</param>
        /// <param name="forwardId">The containment relationship ID from the parent to the child entity.</param>
        /// <param name="reverseText">The containment relationship text from the child to the parent entity.</param>
        /// <param name="reverseId">The containment relationship ID from the child to the parent entity.</param>
        /// <returns>A LocalEntity object with the specified name.</returns>
        public LocalEntity AddEntity(String name,
                                LocalEntity parent,
                                RelationshipType containmentType,
                                String forwardText,
                                String forwardId,
                                String reverseText,
                                String reverseId)
        {
            // If the name already exists, AddEntity throws before any relationship is created, so
            // nothing is left half-added.
            LocalEntity newEntity = AddEntity(name);
            LocalRelationship newRel = AddRelationship(parent, newEntity, containmentType,
                                                                   forwardText, forwardId,
                                                                   reverseText, reverseId,
                                                                   true);
            // The containment link is set only after the relationship pair exists. The child is
            // then added to the parent's child list, which is what GetEntitiesSortedByHierarchy
            // walks.
            newEntity.SetContainingRelationship(newRel);
            parent.AddChildEntity(newEntity);

            return newEntity;
        }

        /// <summary>Creates a new LocalRelationship object with the two specified entities
        /// as parents, with the specified relationship type and text, adding both
        /// the relationship and its symmetric peer to the rulebase. 
        /// </summary>
        /// <param name="source">The source entity.</param>
        /// <param name="target">The target entity.</param>
        /// <param name="relType">The relationship type for both relationships.</param>
        /// <param name="forwardText">The relationship text from the source to the target entity.</param>
        /// <param name="forwardId">The relationship ID from the source to the target entity.</param>
        /// <param name="reverseText">The relationship text from the target to the source entity.</param>
        /// <param name="reverseId">The relationship ID from the target to the source entity.</param>
        /// <returns>A LocalRelationship object with the specified name.</returns>
        public LocalRelationship AddRelationship(LocalEntity source,
                                            LocalEntity target,
                                            RelationshipType relType,
                                            String forwardText,
                                            String forwardId,
                                            String reverseText,
                                            String reverseId)
        {
            return AddRelationship(source, target, relType, forwardText, forwardId, reverseText, reverseId, false);
        }

        // AddRelationship

        internal LocalRelationship AddRelationship(LocalEntity source,
                                            LocalEntity target,
                                            RelationshipType relType,
                                            String forwardText,
                                            String forwardId,
                                            String reverseText,
                                            String reverseId,
                                            bool isContainment)
        {
            // Each relationship's index is its position in m_Relationships. The forward
            // relationship takes the current size and its reverse takes the next one, so a pair
            // always occupies two consecutive slots.
            LocalRelationship newRel = new LocalRelationship(forwardId, source, target, forwardText, relType, isContainment, true, m_Relationships.Size());

            m_Relationships.Add(newRel);

            // The reverse relationship runs from target to source with the reversed relationship
            // type. Only the forward relationship passes true for the flag argument that follows
            // isContainment.
            LocalRelationship symmRel = new LocalRelationship(reverseId, target, source, reverseText, relType.Reverse(), isContainment, false, m_Relationships.Size());

            m_Relationships.Add(symmRel);

            // The two relationships are linked to each other before either is attached to its
            // entity.
            newRel.SetSymmetricRelationship(symmRel);
            symmRel.SetSymmetricRelationship(newRel);

            source.AddRelationship(newRel);
            target.AddRelationship(symmRel);

            return newRel;
        }

        // IsGlobalScopeId

        public static bool IsGlobalScopeId(String scopeId)
        {
            return GLOBAL_ENTITY_SCOPE_ID.Equals(scopeId);
        }

        // GetGlobalEntity

        /// <summary>Gets the global LocalEntity in this rulebase.
        /// @return the global LocalEntity.
        /// </summary>
        public Entity GetGlobalEntity()
        {
            return m_GlobalEntity;
        }

        // GetEntities

        /// <summary>Gets an unmodifiable list of the entities in this rulebase.
        /// @return a List containing all of the entities.
        /// </summary>
        public List GetEntities()
        {
            return Masquerade.Util.Collections.UnmodifiableList(m_Entities);
        }

        // GetEntitiesSortedByHierarchy

        /// <summary>
        /// Returns the entities contained in this rulebase in an order
        /// according to their hierarchy.  Entities are entered into
        /// the List in a depth-first fashion, each entity being
        /// followed by its child entities and their descendants.
        /// </summary>
        public List GetEntitiesSortedByHierarchy()
        {
            // The walk starts at the global entity and follows only child links. Entities that are
            // not reachable through containment from global are not listed.
            List list = HierarchySortHelper(m_GlobalEntity);
            return Masquerade.Util.Collections.UnmodifiableList(list);
        }

        private List HierarchySortHelper(Entity ent)
        {
            List localList = new ArrayList();

            localList.Add(ent);

            List childList = ent.GetChildEntities();

            int numChildren = childList.Size();

            for (int i = 0; i < numChildren; i++)
            {
                Entity child = (Entity)childList.Get(i);
                // This is a recursive depth-first walk, so a very deep containment chain uses deep
                // recursion. The parent comes first, then each child's whole subtree, in
                // child-list order.
                localList.AddAll(HierarchySortHelper(child));
            }

            return localList;
        }

        // GetRelationships

        /// <summary>Gets an unmodifiable list of the relationships in this rulebase.
        /// @return a list containing all of the relationships.
        /// </summary>
        public List GetRelationships()
        {
            return Masquerade.Util.Collections.UnmodifiableList(m_Relationships);
        }

        // GetCustomFunctions

        /// <summary>Gets an unmodifiable list of the custom functions in this rulebase.
        /// @return a list containing all of the custom functions.
        /// </summary>
        public List GetCustomFunctions()
        {
            return Masquerade.Util.Collections.UnmodifiableList(m_CustomFunctionDecls);
        }

        // GetOrderedRules

        /// <summary>Returns all the rules in this rulebase in linearized order.
        /// A rule's ID is the same as its index in this ordering.
        /// @returns an array of the ordered rules.
        /// </summary>
        public AbstractRule[] GetOrderedRules()
        {
            // This is null until OrderRules has run, and the array is returned directly rather
            // than copied.
            return m_OrderedRules;
        }

        // GetOrderedRulesAndMarkers

        internal Object[] GetOrderedRulesAndMarkers()
        {
            // This is null until OrderRules has run. It contains both rules and stage markers in
            // evaluation order.
            return m_OrderedRulesAndMarkers;
        }

        // GetEntity

        /// <summary>Retrieves an LocalEntity object, given its name.
        /// @param name the name of the LocalEntity.
        /// @return the LocalEntity object with the specified name or null if an entity with that name
        /// does not exist in this rulebase.
        /// </summary>
        public Entity GetEntity(String name)
        {
            return (Entity)m_EntitiesByName.Get(name);
        }

        /// <summary>Retreives an RBAttr object with the given name belonging to the entity with the given name.
        /// @param attrName the name of the RBAttr.
        /// @param entityName the name of the LocalEntity.
        /// @return the RBAttr object with the specified name or null if an attribute with that name
        /// does not exist in this rulebase in the given entity.
        /// </summary>
        public RBAttr GetAttribute(String attrName, String entityName)
        {
            LocalEntity ent = (LocalEntity)m_EntitiesByName.Get(entityName);
            if (ent == null)
            {
                return null;
            }
            return ent.GetAttribute(attrName);
        }

        /// <summary>Retreives a Relationship object with the given name belonging to the entity with the given name.
        /// @param relName the name of the Relationship.
        /// @param entityName the name of the Entity.
        /// @return the Relationship object with the specified name or null if a relationship with that name
        /// does not exist in this rulebase in the given entity.
        /// </summary>
        public Relationship GetRelationship(String relName, String entityName)
        {
            LocalEntity ent = (LocalEntity)m_EntitiesByName.Get(entityName);
            if (ent == null)
            {
                return null;
            }
            return ent.GetRelationship(relName);
        }

        /// <summary>Order the rules in the authored line by a topological sort.  
        /// @exception RuntimeException Thrown if a rule is found to contain a circular dependency with
        /// itself or other rules.
        /// </summary>
        public void OrderRules()
        {
            // m_Rules is set to null at the end of OrderRules, so a second call fails here rather
            // than linearizing an empty list. After ordering, AddRule also fails on the null list,
            // so all rules, including generated ones, must be added before this call.
            if (m_Rules == null)
            {
                throw new IllegalStateException("Cannot order rules, they have already been ordered");
            }




            // create the inferenced entity instance containment rules

            Iterator instancesIterator = m_Entities.Iterator();

            // This pass must run before the linearizer is filled. The containment rules it creates
            // go through AddRule into m_Rules, and only rules in m_Rules at that point receive an
            // ID and an evaluation position.
            while (instancesIterator.HasNext())
            {
                LocalEntity entity = (LocalEntity)instancesIterator.Next();
                if (entity.IsInferred())
                {
                    // At most one containment rule is made per inferred entity. Every
                    // non-containment concluding relationship of that entity's instance rules is
                    // gathered into it, so an entity with three such instance rules gets one rule
                    // with three relationships, not three rules.
                    EntityInstanceContainmentRule r = null;

                    // The entity is inferred, putting some instances in the model.
                    // Add a rule of the form
                    // ".ChildsInverseRel == this"
                    //

                    Iterator innerIterator = entity.GetInstanceCreationRules().Iterator();
                    while (innerIterator.HasNext())
                    {
                        EntityInstanceRule entityInstanceRule = (EntityInstanceRule)innerIterator.Next();

                        // ignore specified containments, they don't need the rule
                        if (!entityInstanceRule.GetConcludingRelationship().IsContainmentRelationship())
                        {
                            // make the rule, if this is the first one
                            if (r == null)
                            {
                                r = new EntityInstanceContainmentRule(entity);
                            }
                            r.AddInferredInstanceRelationship(entityInstanceRule.GetConcludingRelationship());
                        }
                    }

                    // if r == null, all the containments were specified.
                    if (r != null)
                    {
                        // AddRule also increments m_RuleCount and registers proved and dependent
                        // objects. m_RuleCount is overwritten later in this method with the
                        // linearized count.
                        this.AddRule(r);
                    }
                }
            }




            // The linearizer returns rules mixed with stage markers. Only the AbstractRule entries
            // are evaluable and receive IDs, while the markers keep their slots in
            // m_OrderedRulesAndMarkers.
            var linearizer = new RuleLinearizer();

            Iterator ruleIterator = m_Rules.Iterator();

            while (ruleIterator.HasNext())
            {
                AbstractRule currRule = (AbstractRule)ruleIterator.Next();

                linearizer.AddRule(currRule);
            }

            List orderedRulesAndStageMarkers;

            orderedRulesAndStageMarkers = linearizer.Linearize();

            // Sized to the full linearized output, markers included, so every element is copied
            // across with no gaps.
            m_OrderedRulesAndMarkers = new Object[orderedRulesAndStageMarkers.Size()];

            // The first pass only counts rules so m_OrderedRules can be allocated at its exact
            // length. For 5 rules and 2 markers, the two arrays have lengths 7 and 5.
            int numEvaluableObjects = 0;

            ruleIterator = orderedRulesAndStageMarkers.Iterator();

            while (ruleIterator.HasNext())
            {
                Object ruleObj = ruleIterator.Next();

                if (ruleObj is AbstractRule)
                {
                  numEvaluableObjects++;
                }
            }

            m_OrderedRules = new AbstractRule[numEvaluableObjects];

            int currRuleIdx = 0;
            // This index advances for markers as well as rules, because it
            // tracks the position in m_OrderedRulesAndMarkers. currRuleIdx advances only for
            // rules.
            int currRuleOrMarkerIdx = 0;

            ruleIterator = orderedRulesAndStageMarkers.Iterator();

            while (ruleIterator.HasNext())
            {
                Object ruleObj = ruleIterator.Next();

                m_OrderedRulesAndMarkers[currRuleOrMarkerIdx++] = ruleObj;

                if (ruleObj is AbstractRule)
                {
                    AbstractRule currRule = (AbstractRule)ruleObj;

                    // The visit time of the rule is its index in the array.
                    int currRuleId = currRuleIdx++;

                    // A rule's ID equals its index in m_OrderedRules. For the sequence rule,
                    // marker, rule, the IDs are 0 and 1, while the positions in the combined array
                    // are 0 and 2.
                    m_OrderedRules[currRuleId] = currRule;

                    currRule.SetID(currRuleId);
                }
            }

            // After ordering, the count is the number of linearized rules rather than the number
            // of AddRule calls.
            m_RuleCount = currRuleIdx;

            // rebuild the entities
            ruleIterator = GetEntities().Iterator();

            while (ruleIterator.HasNext())
            {
                LocalEntity entity = (LocalEntity)ruleIterator.Next();

                // Entities are rebuilt only after every rule has its final ID, so whatever Rebuild
                // derives from the proving and referencing rules sees the ordered state.
                entity.Rebuild();
            }

            // set this to null, to make sure no new rules are added   
            m_Rules = null;
        }

        // GetRuleCount

        /// <summary>Gets the number of rules in this rulebase.
        /// @return The number of rules in this rulebase.  
        /// </summary>
        public int GetRuleCount()
        {
            return m_RuleCount;
        }

        // GetEntityCount

        /// <summary>Gets the number of entities in this rulebase.
        /// @return The number of entities in this rulebase.
        /// </summary>
        public int GetEntityCount()
        {
            return m_Entities.Size();
        }

        // GetRelationshipCount

        /// <summary>Gets the number of relationships in this rulebase.
        /// @return The number of relationships in this rulebase.
        /// </summary>
        public int GetRelationshipCount()
        {
            return m_Relationships.Size();
        }

        // GetAttributeCount

        /// <summary>Gets the number of attributes in this rulebase.
        /// @return The number of attributes in this rulebase.
        /// </summary>
        public int GetAttributeCount()
        {
            // This is computed on every call by summing each entity's attribute count, which
            // includes the two hidden global attributes.
            int size = m_Entities.Size();
            int total = 0;

            for (int i = 0; i < size; i++)
            {
                LocalEntity entity = (LocalEntity)m_Entities.Get(i);
                total += entity.GetAttributeCount();
            }
            return total;
        }

        // GetCustomFunctionCount

        /// <summary>Gets the number of custom functions in this rulebase.
        /// @return The number of custom functions in this rulebase.
        /// </summary>
        public int GetCustomFunctionCount()
        {
            return m_CustomFunctionDecls.Size();
        }

        public string GetLocale()
        {
            String locale = null;

            if (m_DefaultSentenceText != null)
                locale = m_DefaultSentenceText.GetLanguageLocale();
            return locale;
        }

        // GetRuleMetadata

        public List GetRuleMetadata()
        {
            return m_RuleMetadata;
        }

        /// <summary>Overrides Object.ToString() to return a String 
        /// containing counts of rulebase components.
        /// @return the String representation of this LocalRulebase.
        /// </summary>
        public override String ToString()
        {
            return "Rulebase { Number of rules = " + m_RuleCount +
                           " ; number of attributes = " + GetAttributeCount() +
                           " ; number of relationships = " + m_Relationships.Size() +
                           " ; number of entities = " + m_Entities.Size() +
                           " ; number of custom functions = " + m_CustomFunctionDecls.Size() +
                           " }";
        }

        // AddLocaleSentenceText

        internal void AddLocaleSentenceText(SentenceText sentenceText)
        {
            String localeString = sentenceText.GetLanguageLocale();
            // A null locale is stored under the empty-string key. The lookups below stop on an
            // empty string, so that entry is never reached by a locale search.
            if (localeString == null)
                localeString = "";

            // The first text registered for a locale is kept, and later ones for the same locale
            // are silently ignored.
            if (!m_SentenceTexts.ContainsKey(localeString)) 
            {
              m_SentenceTexts.Put(localeString, sentenceText);
            }
        }

        // SentenceTextForLocale

        internal SentenceText SentenceTextForLocale(String localeString)
        {
            // Each miss falls back to the parent locale until the string becomes null or empty,
            // and null is returned if nothing matches.
            while ((localeString != null) && (localeString.Length > 0))
            {
                SentenceText sentenceText = (SentenceText)m_SentenceTexts.Get(localeString);
                if (sentenceText != null)
                {
                    return sentenceText;
                }
                localeString = RulebaseLoader.GetParentLocale(localeString);
            }
            return null;
        }

        public LocalizedText GetLocalizedTextForLocale(String localeString)
        {
            // This uses the same parent-locale fallback as SentenceTextForLocale, returned through
            // the LocalizedText interface.
            while ((localeString != null) && (localeString.Length > 0))
            {
                SentenceText sentenceText = (SentenceText)m_SentenceTexts.Get(localeString);
                if (sentenceText != null)
                {
                    return sentenceText;
                }
                localeString = RulebaseLoader.GetParentLocale(localeString);
            }
            return null;
        }

        public String GetDefaultLocale()
        {
            if (m_DefaultSentenceText == null) 
            {
                return null;
            }
            return m_DefaultSentenceText.GetLanguageLocale();
        }

        // GetAvailableLocales

        public Collection GetAvailableLocales()
        {
            HashSet collection = new HashSet();
            // The result is a snapshot copy of the keys, so later additions do not appear in a
            // collection that has already been returned.
            collection.AddAll(m_SentenceTexts.KeySet());
            return Masquerade.Util.Collections.UnmodifiableCollection(collection);
        }

        // SetBaseFileName

        public void SetBaseFileName(string baseFileName)
        {
            this.baseFileName = baseFileName;
        }

        // GetBaseFileName

        public String GetBaseFileName()
        {
            return this.baseFileName;
        }

        // SetRegion

        internal void SetRegion(String region)
        {
            m_Region = region;
        }

        // GetRegion

        public String GetRegion()
        {
            return m_Region;
        }

        // GetContainmentModel

        public ContainmentModel GetContainmentModel()
        {
            return m_ContainmentModel;
        }

        // SetContainmentModel

        internal void SetContainmentModel(ContainmentModel m_ContainmentModel)
        {
            this.m_ContainmentModel = m_ContainmentModel;
        }

        internal void SetBuildTime(Date buildTime)
        {
            m_BuildTime = buildTime;
        }

        internal void SetBuildNumber(String buildNumber)
        {
            m_BuildNumber = buildNumber;
        }

        internal void SetOPMVersion(String version)
        {
            m_OPMVersion = version;
        }

        // GetBuildTime

        public Date GetBuildTime()
        {
            return m_BuildTime;
        }

        // GetVersion

        public String GetVersion()
        {
            return m_BuildNumber;
        }

        // GetPolicyModelingVersion

        public String GetPolicyModelingVersion()
        {
            return m_OPMVersion;
        }

        public Object Clone()
        {
            // MemberwiseClone copies the fields themselves, so the clone shares the same lists,
            // maps, entities and rule arrays as the original. Changes made through either instance
            // are visible in both.
            return this.MemberwiseClone();
        }

        #endregion  Public Instance Methods

    }
}
