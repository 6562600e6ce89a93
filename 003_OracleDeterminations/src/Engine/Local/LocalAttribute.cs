/*
 * Models one attribute of a rule entity and handles its value, reports and wording. The
 * attribute's fixed name, value type and slot index let it read and write its value in a
 * LocalEntityInstance. Boolean values and other values are stored separately, so almost every
 * method branches on the type. SetValue normalizes the incoming value by type and checks it
 * against the min, max and regular-expression properties before writing it. The question,
 * decision, relevance and diagnostic reports all run the same BackwardChain routine, each with a
 * different reporter, starting from the proving rule. Rules registered during setup are dirtied
 * through DirtyAffectedRules, and sentence text for the attribute comes from the session, a locale
 * or the rulebase default.
 */
using System.Text.RegularExpressions;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Engine.Util;
using Oracle.Determinations.Engine.Local.Eval;

namespace Oracle.Determinations.Engine.Local
{
    /// <summary>
    /// The entity, name, type and slot are fixed at construction. The proving rule, influenced
    /// rules, properties, gender handler, silent and invisible expressions and flags are filled in
    /// afterwards through setters, mostly internal ones.
    /// </summary>
    public sealed class LocalAttribute : RBAttr, Serializable
    {
		/// <summary>
		/// Property keys read by CheckInputValidation. If a key is absent from m_Properties, that
		/// bound or pattern is not applied.
		/// </summary>
		public const string MAX_VAL_PROPERTY = "max-value";
		public const string MIN_VAL_PROPERTY = "min-value";
		public const string REG_EXP_PROPERTY = "validate-regexp";
    	
        private readonly string m_Name;
        /// <summary>
        /// Index of this attribute's value inside each entity instance. Every read or write passes
        /// it with m_Type, because boolean and non-boolean values use separate storage.
        /// </summary>
        private readonly int m_Slot;
		private readonly LocalEntity m_Entity;
        /// <summary>
        /// HaleyType code. NUMBER_OR_CURRENCY is tested with a bit mask, while the other types are
        /// compared by equality.
        /// </summary>
        private readonly sbyte m_Type;
        /// <summary>
        /// Rule whose BackwardChain is followed when reports are built. Null means no rule
        /// concludes this attribute, and a heuristic rule is counted separately by the Has and
        /// GetInferencingType methods.
        /// </summary>
        private AbstractRule m_ProvingRule;
        /// <summary>
        /// Created only on the first AddReferencingRule call, so it stays null while no rule reads
        /// this attribute. It is handed to the instance setters on every value change.
        /// </summary>
        private List m_InfluencedRules;
        /// <summary>
        /// Starts as the shared empty map, so property lookups work before SetProperties runs.
        /// </summary>
        private Map m_Properties;
        private global::Oracle.Determinations.Engine.Local.Eval.Expression m_SilentExpression;
        private global::Oracle.Determinations.Engine.Local.Eval.Expression m_InvisibleExpression;
        /// <summary>
        /// Rules dirtied across every instance in the session when this attribute changes.
        /// </summary>
        private Set m_DirtyAllRules = new HashSet();
        /// <summary>
        /// Rules reached through a relationship chain, which are dirtied relative to the changed
        /// instance.
        /// </summary>
        private RuleDirtyTree m_DirtyTree = new RuleDirtyTree();
        /// <summary>
        /// Starts as GenderHandler.GENERIC until SetGenderHandler replaces it.
        /// </summary>
        private GenderHandler m_Gender;
        private bool m_IsGenderAttribute;
        private bool m_SupportsSecondPerson;
        private bool m_IsDisplayUnformatted;
        private bool m_IsDisplaySeconds;
        /// <summary>
        /// When true, Evaluate returns the instance's hidden value instead of the ordinary slot
        /// value.
        /// </summary>
        private bool m_IsGlobalAutoValue;
        
        /// <summary>
        /// Only the entity code calls this, and that code assigns the slot. Properties begin empty
        /// and gender begins generic.
        /// </summary>
        internal LocalAttribute(string name, sbyte dalvetiaType, LocalEntity entity, int slot)
        {
            m_Entity = entity;
            m_Name = name;
            m_Type = dalvetiaType;
            m_Slot = slot;
            m_Properties = Collections.EMPTY_MAP;
            m_Gender = GenderHandler.GENERIC;
        }
        
        public global::Oracle.Determinations.Engine.Local.Eval.Expression GetSilentExpression()
        {
            return m_SilentExpression;
        }
        
        public void SetSilentExpression(global::Oracle.Determinations.Engine.Local.Eval.Expression silentExpression)
        {
            m_SilentExpression = silentExpression;
        }
        
        public global::Oracle.Determinations.Engine.Local.Eval.Expression GetInvisibleExpression()
        {
            return m_InvisibleExpression;
        }
        
        public void SetInvisibleExpression(global::Oracle.Determinations.Engine.Local.Eval.Expression invisibleExpression)
        {
            m_InvisibleExpression = invisibleExpression;
        }
        
        internal void SetProvingRule(AbstractRule rule)
        {
            m_ProvingRule = rule;
        }

        internal void SetProperties(Map properties)
        {
            // The stored map is a read-only wrapper, so callers of GetProperties cannot change the
            // attribute's properties through it.
            m_Properties = Collections.UnmodifiableMap(properties);
        }

        public Entity GetEntity()
        {
            return m_Entity;
        }
        
        internal LocalEntity GetLocalEntity()
        {
            return m_Entity;
        }
        
        public string GetName()
        {
            return m_Name;
        }
        
        public int GetSlot()
        {
            return m_Slot;
        }

        internal void SetGenderHandler(GenderHandler handler)
        {
            // IsSameEntity decides acceptance. A handler whose gender attribute lies in another
            // entity is rejected before any state changes.
            if (!handler.IsSameEntity(this))
            {
                throw new IllegalArgumentException("Gender attribute should be in the same entity as the corresponding attribute");
            }
            
            m_Gender = handler;
            
            // Marks the handler's gender attribute, if it has one, so IsGenderAttribute reports
            // true on that attribute.
            if (m_Gender.GetGenderAttribute() != null)
            {
                m_Gender.GetGenderAttribute().IsGenderAttribute(true);
            }
        }
        
        internal GenderHandler GetGenderHandler()
        {
            return m_Gender;
        }
        
        public bool IsGenderAttribute()
        {
            return m_IsGenderAttribute;
        }

        internal void IsGenderAttribute(bool flag)
        {
            m_IsGenderAttribute = flag;
        }
        
        /// <summary>
        /// Uses a list rather than a set, so registering the same rule twice keeps both entries.
        /// The initial capacity of 5 is only a sizing hint.
        /// </summary>
        internal void AddReferencingRule(AbstractRule rule)
        {
            if (m_InfluencedRules == null)
            {
                m_InfluencedRules = new ArrayList(5);
            }
            
            m_InfluencedRules.Add(rule);
        }
        
        internal void AddDirtyAllRule(AbstractRule rule)
        {
            // Backed by a HashSet, so a rule registered more than once is stored once.
            m_DirtyAllRules.Add(rule);
        }

        internal void AddDirtyRule(AbstractRule rule, List relationshipChain)
        {
            m_DirtyTree.AddDirtyRule(rule, relationshipChain);
        }

        public void DirtyAffectedRules(LocalEntityInstance instance)
        {
            // Whole-session dirtying runs first, then the relationship tree dirties the rules
            // reachable from this particular instance.
            Iterator iter = m_DirtyAllRules.Iterator();
            while (iter.HasNext())
            {
                AbstractRule rule = (AbstractRule)iter.Next();
                rule.DirtyAllInstances(instance.GetLocalSession());
            }
            m_DirtyTree.DirtyAffectedRules(instance);
        }
        
        public bool HasInfluencedRules()
        {
            // True only after at least one AddReferencingRule call.
            return m_InfluencedRules != null && !m_InfluencedRules.IsEmpty();
        }
        
        public bool HasInfluencingRule()
        {
            // A heuristic proving rule does not count here; HasInfluencingHeuristicRule reports
            // that case instead.
            return m_ProvingRule != null && !m_ProvingRule.IsHeuristicRule();
        }
        
        public bool HasInfluencingHeuristicRule()
        {
            return m_ProvingRule != null && m_ProvingRule.IsHeuristicRule();
        }
        
        public InferencingType GetInferencingType()
        {
            // Maps two facts to four kinds: whether any rule reads this attribute, and whether a
            // non-heuristic rule proves it. For example, an attribute with a heuristic proving
            // rule and two reading rules is BASE_LEVEL_ATTR, because a heuristic rule is treated
            // like no proving rule.
            bool inference = m_InfluencedRules != null && !m_InfluencedRules.IsEmpty();
            
            if (m_ProvingRule == null || m_ProvingRule.IsHeuristicRule())
            {
                if (inference)
                {
					return InferencingType.BASE_LEVEL_ATTR;
                }
                else
                {
                	return InferencingType.STANDALONE_ATTR;
                }
            } 
            else
            {
                if (inference)
                {
                    return InferencingType.INTERMEDIATE_ATTR;
                }
                else
                {
                	return InferencingType.GOAL_ATTR;
                }
            }
        }
        
        public List GetAllQuestions(EntityInstance instance)
        {
            LocalEntityInstance inst = (LocalEntityInstance) instance;
            // Questions are only meaningful while the value is unknown at some point. A value that
            // is known over all time, including a fully known temporal value, throws here.
            if (!IsEverUnknown(inst))
            {
                throw new IllegalStateException("Value of attribute is known, cannot generate question report");
            }
            
			EngineLoggingManager.INSTANCE.LogGetAllQuestions(this, inst);
			
            AllQuestionsReporter reporter = new AllQuestionsReporter();
            // Relevance.ALWAYS asks for questions without a date restriction. The reporter gathers
            // every question the chain produces.
            BackwardChain(inst, reporter, global::Oracle.Determinations.Engine.Local.Eval.Relevance.ALWAYS);
            return reporter.GetAllQuestions();
        }
        
        public Question GetNextQuestion(EntityInstance instance)
        {
            LocalEntityInstance inst = (LocalEntityInstance) instance;
            if (!IsEverUnknown(inst))
            {
                throw new IllegalStateException("Value of attribute is known, cannot generate question report");
            }

			EngineLoggingManager.INSTANCE.LogGetNextQuestion(this, inst);
			
			NextQuestionReporter reporter = new NextQuestionReporter();
            // Uses the same chain as GetAllQuestions, but this reporter keeps only one question.
            BackwardChain(inst, reporter, global::Oracle.Determinations.Engine.Local.Eval.Relevance.ALWAYS);
            return reporter.GetQuestion();
        }
        
        public DecisionReportNode GetDecisionReport(EntityInstance instance)
        {
            // The default report includes relevant reasoning only, through
            // DecisionReportOptions.RELEVANT.
            return GetDecisionReport(instance, DecisionReportOptions.RELEVANT);
        }
        
        [System.Obsolete("This method is deprecated")]
        public DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportFlag flags)
        {
            if (flags == null)
            {
                throw new IllegalArgumentException("decision report flags cannot be null");
            }
            
            // Any flag other than DecisionReportFlag.RELEVANT becomes Relevant(false).
            return GetDecisionReport(instance, DecisionReportOptions.Relevant(flags == DecisionReportFlag.RELEVANT));
        }
        
        [System.Obsolete("This method is deprecated")]
        public DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportFlag flags, bool includeSilent, bool includeInvisible)
        {
			if (flags == null)
			{
				throw new IllegalArgumentException("decision report flags cannot be null");
			}
			// Builds the same options object as the other overloads and adds the silent and
			// invisible switches.
			DecisionReportOptions opt = DecisionReportOptions.Relevant(flags == DecisionReportFlag.RELEVANT)
															 .WithSilentInvisible(includeSilent, includeInvisible);

			return GetDecisionReport(instance, opt);
        }
        
        [System.Obsolete("This method is deprecated")]
        public DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportFlag flags, bool includeSilent, 
            bool includeInvisible, ChangePointDate startDate, ChangePointDate endDate)
        {
			if (flags == null)
			{
				throw new IllegalArgumentException("decision report flags cannot be null");
			}
			// Both ends of the date range are required before they are passed to WithDateRange.
			if (startDate == null || endDate == null)
			{
				throw new IllegalArgumentException("start/end date of decision report cannot be null");
			}
			DecisionReportOptions opt = DecisionReportOptions.Relevant(flags == DecisionReportFlag.RELEVANT)
															 .WithSilentInvisible(includeSilent, includeInvisible)
                                                             .WithDateRange(startDate, endDate);

			return GetDecisionReport(instance, opt);
        }
        
        public DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportOptions options)
        {
            if (options == null)
            {
                throw new IllegalArgumentException("decision report options cannot be null");
            }

            // Options are validated before any logging or chaining, so invalid options fail
            // without side effects.
            options.Validate();

            LocalEntityInstance inst = (LocalEntityInstance) instance;
            EngineLoggingManager.INSTANCE.LogDecisionReport(this, inst);

            DecisionReporter reporter = new DecisionReporter(options);
            // The report covers only the span between the option dates, and this span is passed
            // down the chain as the attribute's relevance.
            global::Oracle.Determinations.Engine.Local.Eval.Relevance relevanceSpan = new global::Oracle.Determinations.Engine.Local.Eval.Relevance(options.GetStartDate(), options.GetEndDate());
			// When silent or invisible nodes are requested, a filter wraps the reporter and
			// receives the chain's events. The root node is still read from the inner reporter
			// either way.
			if (options.IsShowSilent() || options.IsShowInvisible())
			{
				SilentInvisibleReportFilter filter = new SilentInvisibleReportFilter(reporter, options.IsShowSilent(), options.IsShowInvisible());
				BackwardChain(inst, filter, relevanceSpan);
			}
			else
			{
        		BackwardChain(inst, reporter, relevanceSpan);
			}
            return reporter.GetRootNode();
        }

		public RelevanceReport GetRelevanceReport(EntityInstance instance)
		{
			// The report is created for this attribute's rulebase and filled by the reporter
			// during the chain.
			RelevanceReport report = new RelevanceReport(m_Entity.GetRulebase());
			
			RelevanceReporter reporter = new RelevanceReporter(report);
			LocalEntityInstance inst = (LocalEntityInstance) instance;
        	BackwardChain(inst, reporter, global::Oracle.Determinations.Engine.Local.Eval.Relevance.ALWAYS);

        	LocalSession session = (LocalSession) instance.GetSession();
        	ContainmentModel model = ((LocalRulebase) m_Entity.GetRulebase()).GetContainmentModel();
        	// The containment model runs after the chain and works on the same report object the
        	// chain has just filled.
        	model.MarkRequiredData(session, report);
        	
			return report;
		}
        
        public DependenciesReport GetDependenciesReport()
        {
            // Needs no entity instance, because the report is built from the rulebase structure
            // starting at this attribute.
            DependenciesBuilder builder = new DependenciesBuilder(m_Entity.GetRulebase());
            builder.Build(this);
            return builder.GetReport();
        }
        
        public QuestionReport GetDiagnostics(EntityInstance instance, bool silent)
        {
            // The QuestionReport is the chain's reporter and is also the returned result; the
            // silent flag is given to it at construction.
            QuestionReport report = new QuestionReport(silent);
            LocalEntityInstance inst = (LocalEntityInstance) instance;
            BackwardChain(inst, report, global::Oracle.Determinations.Engine.Local.Eval.Relevance.ALWAYS);
            return report;
        }
        
        // this is here because both decision reports and question lists execute the backward chaining routine
        public void BackwardChain(LocalEntityInstance instance, BackwardChainReporter reporter, global::Oracle.Determinations.Engine.Local.Eval.Relevance attributeRelevance)
        {
        	// Chaining is tied to this attribute's entity, so an instance of another entity is
        	// refused before the reporter is touched.
        	if (instance.GetEntity() != m_Entity)
        	{
				throw new IllegalArgumentException("Entity instance does not match expected entity");
        	}
        	
        	// Silent only when the expression yields Boolean.TRUE for this instance. A null result
        	// or any other value counts as not silent, and an attribute without a silent
        	// expression is never silent.
        	bool silent = m_SilentExpression != null && m_SilentExpression.Evaluate(null, instance) == Boolean.TRUE;

			// StartBackwardChain and EndBackwardChain bracket the work on every normal path,
			// including when the attribute was already entered.
			reporter.StartBackwardChain(instance);
       		
       		// handle attribute if it has a proving rule and value is not user set
        	if (m_ProvingRule != null && !instance.IsUserSet(m_Slot, m_Type))
        	{
        		// if attribute is already tried, don't do it again
        		if (reporter.EnterAttributeInstance(instance, this, silent, false, attributeRelevance))
        		{
	        		// The proving rule receives the same reporter and relevance span.
	        		// LeaveAttributeInstance is called only when EnterAttributeInstance accepted
	        		// the attribute, which keeps the two calls paired.
	        		m_ProvingRule.BackwardChain(instance, reporter, attributeRelevance);
    	    		reporter.LeaveAttributeInstance(instance, this, silent, false);
        		}
        	} 
        	else
        	{
				// A user-set value, or an attribute with no proving rule, is a leaf. It is marked
				// once and not entered.
				reporter.MarkAttributeInstance(instance, this, false, attributeRelevance);
        	}
       		
       		reporter.EndBackwardChain();
        }
        
        public AbstractRule GetProvingRule()
        {
        	return m_ProvingRule;
        }
        
        public bool IsUnknown(EntityInstance instance)
        {
            LocalEntityInstance inst = (LocalEntityInstance) instance;
            if (inst.GetEntity() != m_Entity)
            {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            
            // Booleans are stored as a byte code, so unknown is the UNKNOWN code. A temporal
            // boolean has the TEMPORAL code and is therefore not reported unknown here, even if it
            // is unknown over part of its time span.
            if (m_Type == HaleyType.BOOLEAN)
            {
            	return inst.GetBooleanByteValue(m_Slot) == HaleyBooleanValue.UNKNOWN;
            }
            else
            {
	            // For other types an empty slot means unknown. Uncertain.INSTANCE and temporal
	            // values both count as known here.
	            return inst.GetNonBooleanValue(m_Slot) == null;            
            }
        }

        public bool IsEverUnknown(EntityInstance instance)
        {
            LocalEntityInstance inst = (LocalEntityInstance) instance;
            // Evaluate performs the entity check. A plain null is unknown, a temporal value
            // answers for itself over all its change points, and any other value, including
            // Uncertain, counts as known.
            object value = this.Evaluate(inst);
            if (value == null) return true;
            if (value is TemporalValue)
            {
                TemporalValue tempValue = (TemporalValue)value;
                return tempValue.IsEverUnknown();
            }
            return false;
        }
        
        public bool IsUncertain(EntityInstance instance)
        {
            LocalEntityInstance inst = (LocalEntityInstance) instance;
            if (inst.GetEntity() != m_Entity)
            {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            
            if (m_Type == HaleyType.BOOLEAN)
            {
            	// Boolean uncertainty uses its own byte code, UNCERTAIN, which is distinct from
            	// UNKNOWN.
            	return inst.GetBooleanByteValue(m_Slot) == HaleyBooleanValue.UNCERTAIN;
            }
            else
            {
	            // Non-boolean uncertainty is the shared Uncertain.INSTANCE object, compared by
	            // reference.
	            return inst.GetNonBooleanValue(m_Slot) == Uncertain.INSTANCE;
            }
        }
        
        /// <summary>
        /// Write path used during inference. It skips the checks, normalization and validation that
        /// SetValue performs, does not request a think, and passes false as the final argument
        /// where SetValue passes true.
        /// </summary>
        internal void InferValue(LocalEntityInstance instance, object value)
        {
            if (m_Type == HaleyType.BOOLEAN)
            {
                instance.SetBooleanValue(m_Slot, this, value, m_InfluencedRules, false);
            } 
            else
            {
            	instance.SetNonBooleanValue(m_Slot, this, value, m_InfluencedRules, false);
            }
        }

        public void SetValue(EntityInstance instance, object value)
        {
            LocalEntityInstance inst = (LocalEntityInstance) instance;
            // The checks run in order: entity match, then no think cycle in progress, then a
            // non-hypothetical instance. Each failure throws before any value is changed.
            if (inst.GetEntity() != m_Entity)
            {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            
            if (inst.GetLocalSession().IsThinking())
            {
            	throw new IllegalStateException("Attribute cannot be set during a think cycle (eg. custom function)");
            }
            
			if (inst.IsHypothetical())
			{
				throw new IllegalArgumentException("Cannot set values on a hypothetical entity instance");
			}

            if (value is TemporalValue)
            {
                TemporalValue trValue = (TemporalValue)value;
                // Change points are put in order before either branch, so temporal boolean values
                // are ordered too.
                trValue.EnsureChangePointsOrdered();
            }

			if (m_Type == HaleyType.BOOLEAN)
			{
                // Booleans skip normalization and validation. A think is requested only when the
                // instance reports that the stored value changed.
                if (inst.SetBooleanValue(m_Slot, this, value, m_InfluencedRules, true))
				{
					inst.GetLocalSession().RequireThink();
				}
			}
			else
			{
				// normalize
				object normValue;
                // A temporal value is normalized as a whole by the utility for this attribute's
                // type. The NUMBER_OR_CURRENCY bit test sends both numbers and currency to the
                // same helper.
                if (value is TemporalValue)
                {
                    TemporalValue temporalValue = (TemporalValue)value;
                    if (m_Type == HaleyType.DATE)
                    {
                        normValue = DateTimeUtils.NormalizeTemporalDate(temporalValue);
                    }
                    else if (m_Type == HaleyType.DATETIME)
                    {
                        normValue = DateTimeUtils.NormalizeTemporalDateTime(temporalValue);
                    }
                    else if ((m_Type & HaleyType.NUMBER_OR_CURRENCY) != 0)
                    {
                        normValue = NumberUtils.NormalizeTemporalNumber(temporalValue);
                    }
                    else if (m_Type == HaleyType.TEXT)
                    {
                        normValue = TextUtils.NormalizeTemporalText(temporalValue);
                    }
                    else if (m_Type == HaleyType.TIME_OF_DAY)
                    {
                        normValue = TimeOfDayUtils.NormalizeTemporalTimeOfDay(temporalValue);
                    }
                    else
                    {
                        throw new IllegalStateException("Cannot determine type of attribute to set temporal value");
                    }
                }
                else if (value == null || Uncertain.INSTANCE == value)
                {
                    normValue = value;
                }
                else if (m_Type == HaleyType.DATE)
                {
                    normValue = DateTimeUtils.NormalizeDate(value);
                }
                else if (m_Type == HaleyType.DATETIME)
                {
                    normValue = DateTimeUtils.NormalizeDateTime(value);
                }
                else if ((m_Type & HaleyType.NUMBER_OR_CURRENCY) != 0)
                {
                    // These casts assume the caller passed the matching runtime type. A value of
                    // another type fails at the cast, before validation or any write.
                    normValue = NumberUtils.NormalizeNumber((Number)value);
                }
                else if (m_Type == HaleyType.TEXT)
                {
                    normValue = TextUtils.NormalizeText((string)value);
                }
                else if (m_Type == HaleyType.TIME_OF_DAY)
                {
                    normValue = TimeOfDayUtils.NormalizeTimeOfDay((DeterminationsEngineTimeOfDay)value);
                }
                else
                {
                    throw new IllegalStateException("Cannot determine type of attribute to set value");
                }
                
                // Validation runs on the normalized value, and it comes before the write, so a
                // ValidationException leaves the slot unchanged.
                CheckInputValidation(normValue);
                
            if (inst.SetNonBooleanValue(m_Slot, this, normValue, m_InfluencedRules, true))
				{
					inst.GetLocalSession().RequireThink();
				}
			}
        }

        public string GetFormattedValue(EntityInstance instance)
        {
            LocalEntityInstance inst = (LocalEntityInstance) instance;
			LocalSession session = (LocalSession) inst.GetSession();
			// Formats the same value GetValue returns, including temporal, uncertain or null
			// values. The type and this attribute are passed so the formatter can choose the
			// format.
			object value = Evaluate(inst);
			
			return FormatterWrapper.FormatValue(session, m_Type, value, this);
        }
        
        public object GetValue(EntityInstance instance)
        {
            LocalEntityInstance inst = (LocalEntityInstance) instance;
			return Evaluate(inst);
        }

        public object Evaluate(LocalEntityInstance instance)
        {
        	if (instance.GetEntity() != m_Entity)
        	{
				throw new IllegalArgumentException("Entity instance does not match expected entity");
        	}

			// A global auto value takes priority over the type branches and reads the hidden value
			// in the slot.
			if (IsGlobalAutoValue())
			{
				return instance.GetHiddenValue(m_Slot);
			}
			
        	if (m_Type == HaleyType.BOOLEAN)
        	{
        		sbyte bValue = instance.GetBooleanByteValue(m_Slot);
                // A TEMPORAL byte code means the real value is stored separately as a temporal
                // object. Every other code maps to a fixed object.
                if (bValue == HaleyBooleanValue.TEMPORAL)
                {
                    return instance.GetBooleanTemporal(m_Slot);
                }
                else
                {
                    return HaleyBooleanValue.GetObjectFromByteValue(bValue);
                }
			}
			else
			{
	            // Returns the slot contents as they are: null, Uncertain.INSTANCE, a plain value
	            // or a TemporalValue.
	            return instance.GetNonBooleanValue(m_Slot);
			}
        }
        
        public bool IsUserSet(EntityInstance instance)
        {
            // The entity is compared through the interface before the cast, so a mismatched
            // instance throws the same error as the other accessors.
            if (instance.GetEntity() != m_Entity)
            {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            
            LocalEntityInstance inst = (LocalEntityInstance) instance;
            return inst.IsUserSet(m_Slot, m_Type);
        }
        
        public bool IsInferred(EntityInstance instance)
        {
            LocalEntityInstance inst = (LocalEntityInstance) instance;
            if (inst.GetEntity() != m_Entity)
            {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }

			// if attribute is unknown, not inferred
			if (m_Type == HaleyType.BOOLEAN)
			{
				if (inst.GetBooleanByteValue(m_Slot) == HaleyBooleanValue.UNKNOWN)
				{
					return false;
				}
			}
			else
			{
				if (inst.GetNonBooleanValue(m_Slot) == null)
				{
					return false;
				}
			}
            
            return !inst.IsUserSet(m_Slot, m_Type);
        }
        
        public void SetUserData(EntityInstance instance, object data)
        {
            LocalEntityInstance inst = (LocalEntityInstance) instance;

            // Logged before storing. The data is keyed by this attribute's name on the instance,
            // so it is kept per instance.
            EngineLoggingManager.INSTANCE.LogSetUserData(this, inst, data);
            ((LocalEntityInstance)instance).SetUserData(m_Name, data);
        }
        
        public object GetUserData(EntityInstance instance)
        {
            return ((LocalEntityInstance)instance).GetUserData(m_Name);
        }

        [System.Obsolete("This method is deprecated")]
        public string GetText(SentenceForm sentenceForm)
        {
			// Deprecated overloads that forward to GetRawText and GetSubstitutedText.
			return GetRawText(sentenceForm);
        }

        [System.Obsolete("This method is deprecated")]
        public string GetText(EntityInstance instance, SentenceForm sentenceForm)
        {
        	return GetSubstitutedText(instance, sentenceForm);
        }

        [System.Obsolete("This method is deprecated")]
        public string GetRawText(SentenceForm sentenceForm)
        {
			// Always uses the rulebase's default sentence text, whatever the session locale is.
			return GetRawText(((LocalRulebase) m_Entity.GetRulebase()).GetDefaultSentenceText(), sentenceForm);
        }

        public string GetRawText(Session session, SentenceForm sentenceForm)
        {
        	SentenceText sentenceText = null;
			// Without a session, the rulebase default is used.
			if (session != null)
			{
				sentenceText = ((LocalSession) session).GetSentenceText();
			}
			else
			{
				sentenceText = ((LocalRulebase) m_Entity.GetRulebase()).GetDefaultSentenceText();
			}

        	return GetRawText(sentenceText, sentenceForm);
        }
        
        public string GetRawText(string locale, SentenceForm sentenceForm)
        {
			SentenceText sentenceText = null;
			// A null or blank locale falls back to the default. A locale the rulebase does not
			// support throws, and the locale is included in the message.
			if (locale != null && locale.Trim().Length > 0)
			{
				sentenceText = ((LocalRulebase) m_Entity.GetRulebase()).SentenceTextForLocale(locale);
			}
			else
			{
				sentenceText = ((LocalRulebase) m_Entity.GetRulebase()).GetDefaultSentenceText();
			}
        	if (sentenceText == null)
        	{
				throw new IllegalArgumentException("locale is not supported by rulebase: " + locale);
        	}

        	return GetRawText(sentenceText, sentenceForm);
        }

        private string GetRawText(SentenceText sentenceText, SentenceForm sentenceForm)
        {
        	// A missing SentenceText gives null, not an error, while a null form throws. Only six
        	// forms are handled here; CURRENT and UNKNOWN reach the final throw.
        	if (sentenceText == null)
        	{
        		return null;
        	}

        	if (sentenceForm == null)
        	{
        		throw new IllegalArgumentException("Sentence form does not match a value in SentenceForm class");
        	}
        		
			if (sentenceForm == SentenceForm.BASIC)
			{
				return sentenceText.GetBaseText(this);
			}
			else if (sentenceForm == SentenceForm.QUESTION)
			{
				return sentenceText.GetQuestionText(this);
			}
			else if (sentenceForm == SentenceForm.POSITIVE)
			{
				return sentenceText.GetPositiveText(this);
			}
			else if (sentenceForm == SentenceForm.NEGATIVE)
			{
				return sentenceText.GetNegativeText(this);
			}
			else if (sentenceForm == SentenceForm.UNCERTAIN)
			{
				return sentenceText.GetUncertainText(this);
			}
			else if (sentenceForm == SentenceForm.TEXT)
			{
				return sentenceText.GetPhraseText(this);
			}
			else
			{
				throw new IllegalArgumentException("Unknown sentence form encountered");
			}
        }

        [System.Obsolete("This method is deprecated")]
        public string GetStaticText(SentenceForm sentenceForm)
        {
        	// Deprecated; always uses the rulebase default sentence text.
        	return GetStaticText(((LocalRulebase) m_Entity.GetRulebase()).GetDefaultSentenceText(), sentenceForm);
        }

        public string GetStaticText(Session session, SentenceForm sentenceForm)
        {
        	SentenceText sentenceText = null;
			if (session != null)
			{
				sentenceText = ((LocalSession) session).GetSentenceText();
			}
			else
			{
				sentenceText = ((LocalRulebase) m_Entity.GetRulebase()).GetDefaultSentenceText();
			}
        	// Same session-or-default choice as GetRawText(Session, SentenceForm), but this path
        	// uses the substituted text variants with no instance.
        	return GetStaticText(sentenceText, sentenceForm);
        }
        
        public string GetStaticText(string locale, SentenceForm sentenceForm)
        {
			// The locale is looked up directly, and an unsupported locale throws with the locale
			// in the message.
			SentenceText sentenceText = ((LocalRulebase) m_Entity.GetRulebase()).SentenceTextForLocale(locale);
			if (sentenceText == null)
			{
				throw new IllegalArgumentException("locale is not supported by rulebase: " + locale);
        	}
        	
        	return GetStaticText(sentenceText, sentenceForm);
        }
        
        private string GetStaticText(SentenceText sentenceText, SentenceForm sentenceForm)
        {
        	// Mirrors the raw-text dispatch but calls the substituted getters without an instance.
        	// The same six forms are accepted.
        	if (sentenceText == null)
        	{
        		return null;
        	}

        	if (sentenceForm == null)
        	{
        		throw new IllegalArgumentException("Sentence form does not match a value in SentenceForm class");
        	}
        	
			if (sentenceForm == SentenceForm.BASIC)
			{
				return sentenceText.GetSubstitutedBaseText(this);
			}
			else if (sentenceForm == SentenceForm.QUESTION)
			{
				return sentenceText.GetSubstitutedQuestionText(this);
			}
			else if (sentenceForm == SentenceForm.POSITIVE)
			{
				return sentenceText.GetSubstitutedPositiveText(this);
			}
			else if (sentenceForm == SentenceForm.NEGATIVE)
			{
				return sentenceText.GetSubstitutedNegativeText(this);
			}
			else if (sentenceForm == SentenceForm.UNCERTAIN)
			{
				return sentenceText.GetSubstitutedUncertainText(this);
			}
			else if (sentenceForm == SentenceForm.TEXT)
			{
				return sentenceText.GetSubstitutedPhraseText(this);
			}
			else
			{
				throw new IllegalArgumentException("Unknown sentence form encountered");
			}        	
        }

        public string GetSubstitutedText(EntityInstance instance, SentenceForm sentenceForm)
        {
            LocalEntityInstance inst = (LocalEntityInstance) instance;
			// Always uses the instance's session sentence text. This path also accepts CURRENT and
			// UNKNOWN, because substitution here has an instance to draw values from.
			SentenceText sentenceText = inst.GetLocalSession().GetSentenceText();
			if (sentenceText == null)
			{
				return null;
			}
				
			if (sentenceForm == null)
			{
				throw new IllegalArgumentException("Sentence form does not match a value in SentenceForm class");
			}
			
			if (sentenceForm == SentenceForm.BASIC)
			{
				return sentenceText.GetSubstitutedBaseText(this, inst);
			}
			else if (sentenceForm == SentenceForm.CURRENT)
			{
				return sentenceText.GetSubstitutedCurrentText(this, inst);
			}
			else if (sentenceForm == SentenceForm.QUESTION)
			{
				return sentenceText.GetSubstitutedQuestionText(this, inst);
			}
			else if (sentenceForm == SentenceForm.POSITIVE)
			{
				return sentenceText.GetSubstitutedPositiveText(this, inst);
			}
			else if (sentenceForm == SentenceForm.NEGATIVE)
			{
				return sentenceText.GetSubstitutedNegativeText(this, inst);
			}
			else if (sentenceForm == SentenceForm.UNCERTAIN)
			{
				return sentenceText.GetSubstitutedUncertainText(this, inst);
			}
			else if (sentenceForm == SentenceForm.UNKNOWN)
			{
				return sentenceText.GetSubstitutedUnknownText(this, inst);
			}
			else if (sentenceForm == SentenceForm.TEXT)
			{
				return sentenceText.GetSubstitutedPhraseText(this, inst);
			}
			else
			{
				throw new IllegalArgumentException("Unknown sentence form encountered");
			}
        }

		public PersonType GetPersonType(EntityInstance instance)
		{
            // Only text attributes can be second person; every other type reports THIRD_PERSON
            // without reading the instance.
            if (m_Type != HaleyType.TEXT)
            {
				return PersonType.THIRD_PERSON;
			}

            LocalEntityInstance inst = (LocalEntityInstance) instance;
            bool secondPerson = inst.IsValueSecondPerson(m_Slot);
            
            if (secondPerson)
            {
            	return PersonType.SECOND_PERSON;
            }
            else
            {
            	return PersonType.THIRD_PERSON;
            }
		}

		public void SetPersonType(EntityInstance instance, PersonType personType)
		{
			// Setting a person type is allowed only on text attributes, matching GetPersonType.
			// Any value other than SECOND_PERSON is stored as false.
			if (m_Type != HaleyType.TEXT)
			{
				throw new IllegalStateException("Can only set a person type on a text attribute");
			}

			LocalEntityInstance inst = (LocalEntityInstance) instance;
			bool secondPerson = personType == PersonType.SECOND_PERSON;
			inst.SetValueSecondPerson(m_Slot, secondPerson);
		}
		
		public bool SupportsSecondPerson()
        {
        	return m_SupportsSecondPerson;
        }
        
        /// <summary>
        /// One-way switch; this class offers no way to clear it.
        /// </summary>
        public void SetSupportsSecondPerson()
        {
        	m_SupportsSecondPerson = true;
        }
        
        public sbyte GetValueType()
        {
        	return m_Type;
        }
        
        public GenderType GetDefaultGender()
        {
        	return m_Gender.GetDefaultGender();
        }
        
        public RBAttr GetGenderAttribute()
        {
        	return m_Gender.GetGenderAttribute();
        }
        
        public GenderType GetGenderValue(EntityInstance ei)
        {
        	return m_Gender.GetGenderValue((LocalEntityInstance) ei);
        }
        
        public string GetPropertyValue(string key)
        {
        	// Returns null when the key is absent. A non-string value stored under the key would
        	// fail at this cast.
        	return (string) m_Properties.Get(key); 
        }
        
        public string GetPropertyValue(string key, string defaultValue)
        {
        	string propertyValue = null;
        	
        	// The default is returned both when the key is missing and when it maps to null. For
        	// example, "min-value" stored as null yields defaultValue.
        	if (m_Properties.ContainsKey(key))
        	{
        		propertyValue = (string) m_Properties.Get(key); 
        	}
        	
        	if (propertyValue != null)
        	{
        		return propertyValue;
        	}
        	else
        	{
        		return defaultValue;
        	}
        }
        
        public Map GetProperties()
        {
        	return m_Properties;
        }
        
        public override string ToString()
        {
            // Used in diagnostics. It shows the name, the readable type name and the owning
            // entity.
            return "Attribute {" + m_Name + " (" + HaleyType.ToString(m_Type) + "), " + m_Entity + '}';
        }
        
        private void CheckInputValidation(object value)
        {
            // Booleans have no bounds or pattern. Missing properties become empty strings, which
            // the later steps treat as "not set".
            if (this.m_Type == HaleyType.BOOLEAN)
            {
                return;
            }

            string maxValStr =  this.GetPropertyValue(LocalAttribute.MAX_VAL_PROPERTY, "");
            string minValStr =  this.GetPropertyValue(LocalAttribute.MIN_VAL_PROPERTY, "");
            string regExpStr =  this.GetPropertyValue(LocalAttribute.REG_EXP_PROPERTY, "");

            object maxVal = null;
            object minVal = null;
            // Bounds are parsed from the property strings on every call, according to this
            // attribute's type. Text attributes keep both bounds null and are checked only by the
            // pattern.
            if ((m_Type & HaleyType.NUMBER_OR_CURRENCY) != 0)
            {
                maxVal = maxValStr.Equals("") ? null : (Double)GetValueByType(maxValStr, this.m_Type);
                minVal = minValStr.Equals("") ? null : (Double)GetValueByType(minValStr, this.m_Type);
            }
            else if ((m_Type & (HaleyType.DATE | HaleyType.DATETIME)) != 0)
            {
                maxVal = maxValStr.Equals("") ? null : (Date)GetValueByType(maxValStr, this.m_Type);
                minVal = minValStr.Equals("") ? null : (Date)GetValueByType(minValStr, this.m_Type);
            }
            else if ((m_Type & (HaleyType.TIME_OF_DAY)) != 0)
            {
                maxVal = maxValStr.Equals("") ? null : (DeterminationsEngineTimeOfDay)GetValueByType(maxValStr, this.m_Type);
                minVal = minValStr.Equals("") ? null : (DeterminationsEngineTimeOfDay)GetValueByType(minValStr, this.m_Type);

            }

            if (value is TemporalValue)
            {
                TemporalValue tempValue = (TemporalValue)value;
                // Each change point's value is checked separately, and null or Uncertain segments
                // are skipped. One bad segment rejects the whole temporal value.
                for (int i = 0; i < tempValue.Size(); i++)
                {
                    object val = tempValue.GetValue(i);
                    if (val != null && val != Uncertain.INSTANCE)
                    {
                        CheckInputValidation(val, maxVal, minVal, regExpStr);
                    }
                }
            }
            else
            {
                CheckInputValidation(value, maxVal, minVal, regExpStr);
            }
        }

        private void CheckInputValidation(object value, object maxVal, object minVal, string regExpStr)
        {
            // Repeats the null and Uncertain guard, because the non-temporal path calls this
            // method directly.
            if (value == null || value == Uncertain.INSTANCE)
            {
                return;
            }

            if ((m_Type & HaleyType.NUMBER_OR_CURRENCY) != 0)
            {
                // Numbers are checked as Double. The pattern is tested against value.ToString(),
                // so it must match that string form.
                ApplyMaxMinValidation((Double)value, (Double)maxVal, (Double)minVal);
                if (regExpStr.Length > 0)
                {
                    ApplyRegEx(value.ToString(), regExpStr);
                }
            }
            else if (m_Type == HaleyType.DATE)
            {
                // DATE and DATETIME share the date comparison; the showTime flag only changes how
                // a bound is printed in the error.
                ApplyMaxMinValidation((Date)value, (Date)maxVal, (Date)minVal, false);
                if (regExpStr.Length > 0)
                {
                    // Dates are matched as the string produced by HaleyDateFormat, not as the raw
                    // value.
                    ApplyRegEx(HaleyDateFormat.Format((Date)value), regExpStr);
                }
            }
            else if (m_Type == HaleyType.DATETIME)
            {
                ApplyMaxMinValidation((Date)value, (Date)maxVal, (Date)minVal, true);
                if (regExpStr.Length > 0)
                {
                    ApplyRegEx(HaleyDateFormat.FormatDateTime((Date)value), regExpStr);
                }
            }
            else if (m_Type == HaleyType.TIME_OF_DAY)
            {
                DeterminationsEngineTimeOfDay valTime = (DeterminationsEngineTimeOfDay)value;
                DeterminationsEngineTimeOfDay minTime = (DeterminationsEngineTimeOfDay)minVal;
                DeterminationsEngineTimeOfDay maxTime = (DeterminationsEngineTimeOfDay)maxVal;

                // Bounds are inclusive. A time equal to the maximum compares as 0 and passes.
                if (maxTime != null && maxTime.CompareTo(valTime) < 0)
                {
                    throw new ValidationException("The time of day can not be later than " + maxTime.ToString());
                }
                if (minTime != null && minTime.CompareTo(valTime) > 0)
                {
                    throw new ValidationException("The time of day can not be earlier than " + minTime.ToString());
                }
                if (regExpStr.Length > 0)
                {
                    ApplyRegEx(valTime.ToString(), regExpStr);
                }
            }
            else if (m_Type == HaleyType.TEXT)
            {
                if (regExpStr.Length > 0)
                {
                    ApplyRegEx((string)value, regExpStr);
                }
            }
        }

        static private void ApplyMaxMinValidation(Double value, Double maxVal, Double minVal)
        {
            // Inclusive bounds: with max-value 100, a value of 100 gives CompareTo 0 and passes,
            // while 100.5 throws. A null bound is not checked.
            if (maxVal != null && maxVal.CompareTo(value) < 0)
            {
                throw new ValidationException("The value can not be greater than " + maxVal.ToString());
            }

            if (minVal != null && minVal.CompareTo(value) > 0)
            {
                throw new ValidationException("The value can not be less than " + minVal.ToString());
            }
        }

        static private void ApplyMaxMinValidation(Date value, Date maxVal, Date minVal, bool showTime)
        {
            // After and Before are strict comparisons, so a date equal to either bound is
            // accepted.
            if (maxVal != null && value.After(maxVal))
            {
                throw new ValidationException("The value can not be later than " + (showTime ? HaleyDateFormat.FormatDateTime(maxVal) : HaleyDateFormat.Format(maxVal)));
            }

            if (minVal != null && value.Before(minVal))
            {
                throw new ValidationException("The value can not be earlier than " + (showTime ? HaleyDateFormat.FormatDateTime(minVal) : HaleyDateFormat.Format(minVal)));
            }
        }

        static private void ApplyRegEx(string value, string regExpStr)
        {
            if (regExpStr != null && regExpStr.Length > 0)
            {
                // The pattern is compiled on each call. A pattern that is not valid fails here
                // with the Regex constructor's exception.
                Regex regex = new Regex(regExpStr);
                System.Text.RegularExpressions.Match matcher = regex.Match(value);
                // Requires the first match to cover the whole value. For example, "[0-9]+" against
                // "12a" first matches "12", which differs from "12a", so the value is rejected.
                if (!matcher.Success || matcher.Value != value)
                {
                    throw new ValidationException("Invalid value.");
                }
            }
        }
        
        static private object GetValueByType(string val, sbyte type)
        {
            // Matched by exact type code, unlike the bit-mask tests elsewhere. DATE and DATETIME
            // share one parser, and any code not listed throws.
            switch(type)
            {
                case HaleyType.BOOLEAN:
                    return Boolean.ValueOf(val);
                case HaleyType.NUMBER:
                    return Double.ValueOf(val);
                case HaleyType.TEXT:
                    return val;
                case HaleyType.CURRENCY:
                    return Double.ValueOf(val);
                case HaleyType.DATE:
                case HaleyType.DATETIME:
                    return HaleyDateFormat.Parse(val);
                case HaleyType.TIME_OF_DAY:
                    return DeterminationsEngineTimeOfDay.Parse(val);
                default:
                    throw new IllegalArgumentException("type: " + type + " is an invalid dalvetia type");
            }
        }
        
        /// <summary>
        /// Switches Evaluate to the hidden-value path for this attribute.
        /// </summary>
        internal void SetGlobalAutoValue(bool isGlobalAutoValue)
        {
            m_IsGlobalAutoValue = isGlobalAutoValue;
        }

        public bool IsGlobalAutoValue()
        {
            return m_IsGlobalAutoValue;
        }
		
		public string GetUserValidationMessage(EntityInstance entityInstance)
        {
        	string validationMessage = null;

			SentenceText sentenceText = null;
			// Uses the session's sentence text when the instance has a session, and otherwise the
			// rulebase default.
			if (entityInstance.GetSession() != null)
			{
				sentenceText = ((LocalEntityInstance) entityInstance).GetLocalSession().GetSentenceText();
			}
			else
			{
				sentenceText = ((LocalRulebase) m_Entity.GetRulebase()).GetDefaultSentenceText();
			}
			// The message is looked up by attribute name. Substitution runs only when a message
			// exists, so an attribute without one returns null.
			validationMessage = sentenceText.GetUserValidationMessage(m_Name);

			if (validationMessage != null)
        	{
        		validationMessage = SubstitutionUtils.GetSubstitutedText(validationMessage, entityInstance);
        	}
        	
        	return validationMessage;
        }

		/// <summary>
		/// Display flags are only stored here; this class never reads them itself.
		/// </summary>
		public void SetDisplayUnformatted(bool displayUnformatted)
		{
			m_IsDisplayUnformatted = displayUnformatted;
		}

		public bool IsDisplayUnformatted()
		{
			return m_IsDisplayUnformatted;
		}

		public void SetDisplaySeconds(bool displaySeconds) 
        {
            m_IsDisplaySeconds = displaySeconds;
        }

        public bool IsDisplaySeconds()
        {
            return m_IsDisplaySeconds;
        }
    }
}
