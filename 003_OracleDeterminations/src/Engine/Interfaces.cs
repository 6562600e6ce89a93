/*
 * Declares the public contract of a rules engine as interfaces only, with no behaviour of its own.
 * A Rulebase describes the model: entities, relationships, custom functions, rule metadata,
 * properties and localised text. A Session reports its Rulebase through GetRulebase and holds the
 * entity instances. RBAttr and Relationship read and write values for a given EntityInstance, and
 * hand out Question objects and decision reports for it. Order, RBAttr, Relationship and Rulebase
 * each repeat the same GetPropertyValue/GetProperties trio, and RuleFolder and RuleMetadata both
 * extend RuleNode.
 */
namespace Oracle.Determinations.Engine {
    
    
    /// <summary>
    /// Order has the same name, entity, inferencing and property members as RBAttr and
    /// Relationship, but it is not declared as extending either. What it adds is GetOrder, which
    /// takes both a Session and a SortOrder.
    /// </summary>
    public interface Order {
        
        string GetName();
        
        Entity GetEntity();
        
        bool HasInfluencedRules();
        
        bool HasInfluencingRule();
        
        InferencingType GetInferencingType();
        
        Oracle.Determinations.Masquerade.Util.List GetOrder(Session session, SortOrder order);
        
        /// <summary>
        /// The two-argument overload also takes a value to fall back on. The one-argument form has
        /// no such parameter, so what it returns for a missing key is left to the implementation.
        /// </summary>
        string GetPropertyValue(string key, string defaultValue);
        
        string GetPropertyValue(string key);
        
        Oracle.Determinations.Masquerade.Util.Map GetProperties();
    }
    
    /// <summary>
    /// Declares both GetAttribute and GetRelationship. Nothing in the interface says which of the
    /// two is filled for a given question.
    /// </summary>
    public interface Question {
        
        RBAttr GetAttribute();
        
        EntityInstance GetEntityInstance();
        
        string GetQuestionText();

        Relationship GetRelationship();
    }
    
    /// <summary>
    /// Most value, question and report members take the EntityInstance to act on. The static text,
    /// gender-default and property members do not.
    /// </summary>
    public interface RBAttr {
      string GetName();
      Entity GetEntity();
      bool HasInfluencedRules();
      bool HasInfluencingRule();
      bool HasInfluencingHeuristicRule();
      InferencingType GetInferencingType();
      Oracle.Determinations.Masquerade.Util.List GetAllQuestions(EntityInstance instance);
      Question GetNextQuestion(EntityInstance instance);
      /// <summary>
      /// Of the five GetDecisionReport overloads, three are marked obsolete, so calling them gives
      /// a compile-time warning. Those pass their settings as a DecisionReportFlag plus loose
      /// booleans and, in the longest, a start and end ChangePointDate. The current form takes one
      /// DecisionReportOptions.
      /// </summary>
      DecisionReportNode GetDecisionReport(EntityInstance instance);
      [System.Obsolete("This method is deprecated")]
      DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportFlag flags);
      [System.Obsolete("This method is deprecated")]
      DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportFlag flags, bool includeSilent, bool includeInvisible);
      [System.Obsolete("This method is deprecated")]
      DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportFlag flags, bool includeSilent, bool includeInvisible, Oracle.Determinations.Engine.Local.Temporal.ChangePointDate startDate, Oracle.Determinations.Engine.Local.Temporal.ChangePointDate endDate);
      DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportOptions options);
      RelevanceReport GetRelevanceReport(EntityInstance instance);
      DependenciesReport GetDependenciesReport();
      bool IsUnknown(EntityInstance instance);
      bool IsEverUnknown(EntityInstance instance);
      bool IsUncertain(EntityInstance instance);
      /// <summary>
      /// SetValue and GetValue pass the value as plain object. The interface itself applies no
      /// check against the sbyte code from GetValueType.
      /// </summary>
      void SetValue(EntityInstance instance, object value);
      object GetValue(EntityInstance instance);
      string GetFormattedValue(EntityInstance instance);
      bool IsUserSet(EntityInstance instance);
      bool IsInferred(EntityInstance instance);
      void SetUserData(EntityInstance instance, object data);
      object GetUserData(EntityInstance instance);
      /// <summary>
      /// The deprecated text getters take only a SentenceForm, plus an instance in the case of
      /// GetText. Their replacements name the language either by a Session or by a locale string,
      /// while GetSubstitutedText takes the instance instead.
      /// </summary>
      [System.Obsolete("This method is deprecated")]
      string GetText(SentenceForm sentenceForm);
      [System.Obsolete("This method is deprecated")]
      string GetText(EntityInstance instance, SentenceForm sentenceForm);

      [System.Obsolete("This method is deprecated")]
      string GetRawText(SentenceForm sentenceForm);
      string GetRawText(Session session, SentenceForm sentenceForm);
      string GetRawText(string locale, SentenceForm sentenceForm);
      [System.Obsolete("This method is deprecated")]
      string GetStaticText(SentenceForm sentenceForm);
      string GetStaticText(Session session, SentenceForm sentenceForm);
      string GetStaticText(string locale, SentenceForm sentenceForm);
      string GetSubstitutedText(EntityInstance instance, SentenceForm sentenceForm);
      /// <summary>
      /// Person type is read and written per instance, while SupportsSecondPerson takes no
      /// instance.
      /// </summary>
      PersonType GetPersonType(EntityInstance instance);
      void SetPersonType(EntityInstance instance, PersonType personType);
      bool SupportsSecondPerson();
      sbyte GetValueType();
      /// <summary>
      /// GetGenderAttribute returns another RBAttr. GetDefaultGender takes no instance, while
      /// GetGenderValue reads the gender for one instance.
      /// </summary>
      RBAttr GetGenderAttribute();
      bool IsGenderAttribute();
      GenderType GetDefaultGender();
      GenderType GetGenderValue(EntityInstance ei);
      string GetPropertyValue(string key, string defaultValue);
      string GetPropertyValue(string key);
      Oracle.Determinations.Masquerade.Util.Map GetProperties();
      string GetUserValidationMessage(EntityInstance entityInstance);
      bool IsDisplayUnformatted();
      bool IsDisplaySeconds();
    }
    
    /// <summary>
    /// Most instance members take the source EntityInstance. GetSource and GetAllSources instead
    /// take a target, giving lookup from the other end.
    /// </summary>
    public interface Relationship {
        
        string GetName();
        
        Entity GetSourceEntity();
        
        Entity GetTargetEntity();
        
        Relationship GetSymmetricRelationship();
        
        RelationshipType GetRelationshipType();
        
        string GetText();
        
        string GetSubstitutedText(EntityInstance instance);

        [System.Obsolete("This method is deprecated")]
        bool IsImplicit();

        bool IsInferred();

        bool IsPrimaryDirection();
        bool IsContainmentRelationship();
        
        InferencingType GetInferencingType();
        
        bool HasInfluencedRules();
        
        bool HasInfluencingRule();
        
        /// <summary>
        /// The two SetInstance overloads set the targets of one source, either as a whole list or
        /// as a single target instance.
        /// </summary>
        void SetInstance(EntityInstance source, Oracle.Determinations.Masquerade.Util.List targets);
        
        void SetInstance(EntityInstance source, EntityInstance target);
        
        EntityInstance GetSource(EntityInstance target);
        
        EntityInstance GetTarget(EntityInstance source);
        
        Oracle.Determinations.Masquerade.Util.List GetAllSources(EntityInstance target);
        
        Oracle.Determinations.Masquerade.Util.List GetAllTargets(EntityInstance source);
        
        /// <summary>
        /// Known targets and known non-targets come back as separate lists. These match the targets
        /// and notTargets lists that EngineLogger.LogSetRelationshipPartialKnowledge records.
        /// </summary>
        Oracle.Determinations.Masquerade.Util.List GetKnownTargets(EntityInstance source);
        Oracle.Determinations.Masquerade.Util.List GetKnownNotTargets(EntityInstance source);
        
        /// <summary>
        /// IsKnown, SetUnknown and IsEmpty take only the source instance, with no target.
        /// </summary>
        bool IsKnown(EntityInstance source);
        
        void SetUnknown(EntityInstance source);
        
        bool IsUserSet(EntityInstance instance);
        
        bool IsInferred(EntityInstance instance);
        
        bool IsEmpty(EntityInstance source);
        
        Oracle.Determinations.Masquerade.Util.List GetAllQuestions(EntityInstance instance);
        
        Question GetNextQuestion(EntityInstance instance);
        
        DecisionReportNode GetDecisionReport(EntityInstance instance);
        
        /// <summary>
        /// Relationship carries four GetDecisionReport overloads, one fewer than RBAttr, because it
        /// has no form with start and end dates.
        /// </summary>
        [System.Obsolete("This method is deprecated")]
        DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportFlag flags);
        
        [System.Obsolete("This method is deprecated")]
        DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportFlag flags, bool includeSilent, bool includeInvisible);
        
        DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportOptions options);

        string GetPropertyValue(string key, string defaultValue);
        
        string GetPropertyValue(string key);
        
        Oracle.Determinations.Masquerade.Util.Map GetProperties();
        
        bool IsUncertain(EntityInstance instance);
    }
    
    /// <summary>
    /// RuleFolder and RuleMetadata both extend RuleNode, so GetName, GetNodeType and GetProperties
    /// are common to both. GetChildren returns the folder's contents as a List whose element type
    /// the signature does not name.
    /// </summary>
    public interface RuleFolder : RuleNode {
        Oracle.Determinations.Masquerade.Util.List GetChildren();
    }
    
    public interface RuleMetadata : RuleNode {
        
        string GetId();
        
        /// <summary>
        /// The concluded attribute is available both as an id string and as the resolved RBAttr.
        /// </summary>
        string GetConcludedAttributeId();

        RBAttr GetConcludedAttribute();
    }
    
    public interface RuleNode {
        
        string GetName();
        
        RuleNodeType GetNodeType();
        
        Oracle.Determinations.Masquerade.Util.Map GetProperties();
    }
    
    /// <summary>
    /// Offers lookup by name through GetEntity, and through GetAttribute and GetRelationship, which
    /// also take an entity name. It also offers whole lists, with separate counts for rules,
    /// entities, relationships, attributes and custom functions.
    /// </summary>
    public interface Rulebase {
        
        Entity GetGlobalEntity();
        
        Oracle.Determinations.Masquerade.Util.List GetEntities();
        
        Oracle.Determinations.Masquerade.Util.List GetEntitiesSortedByHierarchy();
        
        Oracle.Determinations.Masquerade.Util.List GetCustomFunctions();
        
        Entity GetEntity(string name);

        RBAttr GetAttribute(string attrName, string entityName);

        Relationship GetRelationship(string relName, string entityName);
        
        int GetRuleCount();
        
        int GetEntityCount();
        
        int GetRelationshipCount();
        
        Oracle.Determinations.Masquerade.Util.List GetRelationships();
        
        int GetAttributeCount();
        
        int GetCustomFunctionCount();
        
        /// <summary>
        /// GetLocale, GetRegion and GetDefaultLocale return plain strings. GetDefaultLocalizedText
        /// and GetLocalizedTextForLocale return LocalizedText, and the latter is chosen by a locale
        /// string.
        /// </summary>
        string GetLocale();
        
        string GetRegion();
        
        Oracle.Determinations.Masquerade.Util.List GetRuleMetadata();
        
        string GetPropertyValue(string key, string defaultValue);
        
        string GetPropertyValue(string key);
        
        Oracle.Determinations.Masquerade.Util.Map GetProperties();

        /// <summary>
        /// The rulebase exposes its custom function handler, formatter and inferencing listener
        /// through getters only. Session has its own getter and setter for the handler and
        /// formatter, and keeps a set of inferencing listeners.
        /// </summary>
        CustomFunctionHandler GetCustomFunctionHandler();

        Formatter GetCustomFormatter();

        InferencingListener GetInferencingListener();

        Oracle.Determinations.Masquerade.Util.Collection GetAvailableLocales();

        string GetBaseFileName();

        string GetDefaultLocale();

        LocalizedText GetDefaultLocalizedText();

        LocalizedText GetLocalizedTextForLocale(string localeString);

        Oracle.Determinations.Masquerade.Util.Date GetBuildTime();

        string GetVersion();

        string GetPolicyModelingVersion();
    }
    
    /// <summary>
    /// Initialize receives the rulebase together with a property map and a FilesContainer, while
    /// SessionCreated receives a Session.
    /// </summary>
    public interface RulebaseListener {
        
        void Initialize(Rulebase rb, Oracle.Determinations.Masquerade.Util.Map properties, FilesContainer files);
        
        void SessionCreated(Session session);
    }
    
    /// <summary>
    /// GetGlobalEntityInstance gives the global instance. Other instances are made with
    /// CreateEntityInstance, which takes the entity and the containing instance, and are removed
    /// with DeleteEntityInstance.
    /// </summary>
    public interface Session {
        
        EntityInstance GetGlobalEntityInstance();
        
        EntityInstance CreateEntityInstance(Entity entity, EntityInstance containingInstance);
        
        EntityInstance GetHypotheticalEntityInstance(Entity entity);
        
        void DeleteEntityInstance(EntityInstance ei);
        
        Rulebase GetRulebase();
        
        /// <summary>
        /// Think takes no arguments and returns nothing. IsThinkRequired lets a caller ask
        /// beforehand whether it is needed.
        /// </summary>
        void Think();
        
        bool IsThinkRequired();
        
        Formatter GetFormatter();

        void SetFormatter(Formatter formatter);
        
        CustomFunctionHandler GetCustomFunctionHandler();

        void SetCustomFunctionHandler(CustomFunctionHandler customFunctionHandler);

        DecisionReportFilter GetDecisionReportFilter();

        void SetDecisionReportFilter(DecisionReportFilter filter);

        /// <summary>
        /// Inferencing and attribute-change listeners are added and removed one at a time and read
        /// back as arrays.
        /// </summary>
        void AddInferencingListener(InferencingListener listener);

        void RemoveInferencingListener(InferencingListener listener);

        InferencingListener[] GetInferencingListeners();

        void AddAttributeChangeListener(AttributeChangeListener listener);

        void RemoveAttributeChangeListener(AttributeChangeListener listener);

        AttributeChangeListener[] GetAttributeChangeListeners();

        string GetSessionId();

        /// <summary>
        /// The current time uses the Masquerade Date type, the same type Rulebase.GetBuildTime
        /// returns.
        /// </summary>
        void SetCurrentTime(Oracle.Determinations.Masquerade.Util.Date currentTime);

        Oracle.Determinations.Masquerade.Util.Date GetCurrentTime();

        bool IsEntityCollected(Entity entity);

        string GetLanguageLocale();

        LocalizedText GetLocalizedText();

        void EnableDefaultSecondPerson();
    }
}
