using System;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Exception = System.Exception;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
using Collection = Oracle.Determinations.Masquerade.Util.Collection;
using Collections = Oracle.Determinations.Masquerade.Util.Collections;
using Iterator = Oracle.Determinations.Masquerade.Util.Iterator;
using List = Oracle.Determinations.Masquerade.Util.List;
using Map = Oracle.Determinations.Masquerade.Util.Map;

namespace Oracle.Determinations.Engine.Local
{
    /// <summary>
    /// A local relationship class for the forward decision engine.<p />
    /// This class is quite complex, but the things going on can be summarized bluntly as follows:
    /// <ul>
    ///   <li>If we ask for the truth value of a containment link, this may imply that the following
    ///       parts of the decision were known:
    ///       <ul>
    ///         <li>If the relationship was inferred, then from the containment, we are
    ///             effectively asking the truth value of the proving rule, so the containment link
    ///             is used to derive this truth value.
    ///         </li>
    ///         <li>If the relationship was not inferred, then the answer is based upon whether or not
    ///             the relationship has been explicitly set by the user.
    ///         </li>
    ///       </ul>
    ///   </li>
    ///   <li>If we ask for the truth value of a non-containment link, this may imply that
    ///       the phrase being derived has a containment relationship to another phrase, and this
    ///       other phrase is needed as a part of the decision.  In this case, we need to trigger
    ///       the evaulation of the containment connection to an earlier element, so this containment
    ///       connection may in turn need to trigger other decisions elsewhere.</li>
    ///   <li>If we ask for the truth value of a settable link, then this involves some branch in that
    ///       the chain of reasoning involves a lower-level entity bring mentioned in a condition in a rule.
    ///   </li>
    /// </ul>
    /// This will, in turn, cause many of the truth values for other relations and entities to be set.
    /// In addition, the following rules are used to determine decision reporting:
    /// <ul>
    ///   <li>During the decision is a relationship has been reverse inferred by a local rule, then the fact
    ///       that that relationship was reverse inferred is reported.</li>
    ///   <li>During the decision if a relationship was augmented by a local rule, then the corresponding
    ///       containment link is explicitly included in a decision report, assuming that it is known that
    ///       there are target instances present (in which case, these are also reported).</li>
    /// </ul>
    /// For each item in the above list, issues of how to recursively chain the decision, and how to report
    /// the decision need to be considered.<p />
    /// Given requests of "give to the truth value for rel ^r", possible recursive requests might be:
    /// <ul>
    ///   <li>give me the truth value for tr(S->n^r)</li>
    ///   <li>give me the truth value for tr(S.n or S.rule(i))</li>
    ///   <li>give me the truth value for tr(S.n^z)</li>
    ///   <li>give me the truth value for tr(S)</li>
    ///   <li>give me the truth value for tr(S.n^b)</li>
    ///   <li>give me the truth value for tr(n_ant(i))</li>
    ///   <li>give me the truth value for tr(n_ant(j))</li>
    ///   <li>give me the truth value for tr(n_cons(i))</li>
    ///   <li>give me the truth value for tr(n_cons(j))</li>
    /// </ul>
    /// Other requests might be generated for matched rules which want to reverse-infer the values of
    /// containment links and properties.  Also, there could be "standard" decision decision, or
    /// possible decision/possible question report.<p />
    /// Another problem is dealing with demoting settable links to non-settable links.  In particular,
    /// when we ask for the truth value of a non-settable link, we may require the truth value of settable links,
    /// because what we are actually asking is whether or not there are any settable links that currently
    /// have a truth value of true.<p />
    /// Finally, we note that reqeusts for non-settable links may correspond to a larger number of requests
    /// for actual settable links
    /// </summary>
    public sealed class LocalRelationship : Relationship, Serializable
    {
        // ==== Data fields ====

        /// <summary>Name of this relationship (not null).</summary>
        private readonly String m_Name;

        /// <summary>Source entity type of this relationship (not null).</summary>
        private readonly LocalEntity m_Source;

        /// <summary>Target entity type of this relationship (not null).</summary>
        private readonly LocalEntity m_Target;

        /// <summary>Optional text expression for this relationship.</summary>
        private readonly String m_Text;

        /// <summary>Index of this relationship within the rule base (not null).</summary>
        private readonly int m_SlotInRulebase;

        /// <summary>Index of this relationship within its source entity, or -1 if not known.</summary>
        private int m_SlotInEntity = -1;

        /// <summary>Type of this relationship (not null).</summary>
        private readonly RelationshipType m_Type;

        /// <summary>Symmetric relationship, or null if not known.</summary>
        private LocalRelationship m_SymmetricRelationship;

        /// <summary>
        /// Properties associated with this relationship (not null).
        /// The map key is a text string, and the mapped value is a text string
        /// </summary>
        private Map m_Properties;

        /// <summary>
        /// List of rules that this relationship influences, or null when not known.
        /// This list is not generated until all rules are added to the rule base.
        ///
        /// Note that relationships and rules mutually influence each other; this
        /// relation is silent in the sense that it does not directly appear in
        /// decision reports.
        ///
        /// The list contains {@link com.oracle.determinations.engine.local.LocalRule} instances
        /// </summary>
        private List m_InfluencedRules;

        /// <summary>True if this is containment relationship, false otherwise.</summary>
        private readonly bool m_isContainment;

        /// <summary>True if this is the primary direction of a containment relationship, false otherwise.</summary>
        private readonly bool m_isPrimaryDirection;


        /// <summary> If this relationship is inferred by a rule, this yields the proving rule; Null otherwise. </summary>
        private AbstractRule m_ProvingRule;


        /// <summary>
        /// An expression used to determine if this relationship should be silent.
        /// Only used if {@link #provingRule} is not null; considered silent if null.
        /// </summary>
        private Expression m_SilentExpression;

        /// <summary>
        /// An expression used to determine if this relationship should be invisible.
        /// Only used if {@link #provingRule} is not null; considered visible if null.
        /// </summary>
        private Expression m_InvisibleExpression;


        /// <summary>
        /// Set of rules which are marked all dirty when this relationship is dirtied; empty when
        /// not yet known.
        /// </summary>
        private Set m_DirtyAllRules = new HashSet();


        /// <summary> The RuleDirtyTree associated with this relationship (not null).</summary>
        private RuleDirtyTree m_DirtyTree = new RuleDirtyTree();


        // ====  Constructors and initializers  ====

        /// <summary>
        /// Constructor for a local relationship.
        /// </summary>
        public LocalRelationship(String name, LocalEntity source, LocalEntity target, String text,
                                 RelationshipType type, bool isContainment, bool isPrimaryDirection, int rulebaseSlot) {

            if (name == null)
                throw new NullPointerException("Relationship name cannot be null");
            if (source == null)
                throw new NullPointerException("Relationship source entity cannot be null");
            if (target == null)
                throw new NullPointerException("Relationship target entity cannot be null");
            if (type == null)
                throw new NullPointerException("Relationship type cannot be null");

            m_Name = name;
            m_Source = source;
            m_Target = target;
            m_Text = text;
            m_Type = type;
            m_isContainment = isContainment;
            m_SlotInRulebase = rulebaseSlot;
            // Starts as the shared empty map so GetPropertyValue and GetProperties never see null
            // before SetProperties is called.
            m_Properties = Collections.EMPTY_MAP;
            m_isPrimaryDirection = isPrimaryDirection;
        }


        /// <summary>
        /// Establish the argument as the symmetric relationship of this relationship.
        /// </summary>
        public void SetSymmetricRelationship(LocalRelationship symmetric) {
            // This is set after construction because both directions of a pair must exist before
            // either can point at the other. Until it is set, GetSource and GetAllSources have no
            // symmetric relationship to use.
            m_SymmetricRelationship = symmetric;
        }

        /// <summary>
        /// Set properties associated with this relationship.
        /// </summary>
        internal void SetProperties(Map properties) {
            // Callers get a read-only view, so they cannot change the properties through it; a
            // change the caller later makes to the map it passed in can still show through the
            // view.
            m_Properties = Collections.UnmodifiableMap(properties);
        }

        /// <summary>
        /// Set the slot location of this relationship within its entity
        /// </summary>
        internal void SetSlotInEntity(int slot) {
            // The value stays -1 until this is called, so GetSlotInEntity returns -1 for a
            // relationship that has not been given a slot.
            m_SlotInEntity = slot;
        }

        // ==== Getter methods ====

        /// <inheritdoc />
        public String GetName() {
            return m_Name;
        }

        /// <inheritdoc />
        public Entity GetSourceEntity() {
            return m_Source;
        }

        /// <inheritdoc />
        public Entity GetTargetEntity() {
            return m_Target;
        }

        /// <inheritdoc />
        public Relationship GetSymmetricRelationship() {
            return m_SymmetricRelationship;
        }

        /// <inheritdoc />
        public bool IsSingleSource() {
            return m_Type.IsSingleSource();
        }

        /// <inheritdoc />
        public bool IsSingleTarget() {
            return m_Type.IsSingleTarget();
        }

        /// <inheritdoc />
        public RelationshipType GetRelationshipType() {
            return m_Type;
        }

        /// <inheritdoc />
        public String GetText() {
            return m_Text;
        }

        /// <inheritdoc />
        public String GetSubstitutedText(EntityInstance instance) {
            LocalEntityInstance localInst = (LocalEntityInstance)instance;

            SentenceText st = localInst.GetLocalSession().GetSentenceText();
            if (st == null)
                return null;

            return st.GetSubstitutedPhraseText(this, localInst);
        }

        /// <inheritdoc />
        public InferencingType GetInferencingType() {
            // The two flags give four cases. A proving rule plus influenced rules means the value
            // is both derived and used further, so it is intermediate. A proving rule alone makes
            // a goal. Influenced rules alone make a base-level input. With neither, the
            // relationship stands alone. A list that exists but is empty counts the same as no
            // list.
            bool hasInfluencedRules = m_InfluencedRules != null && !m_InfluencedRules.IsEmpty();
            bool hasProvingRule = m_ProvingRule != null;
            if (hasProvingRule) {
                if (hasInfluencedRules) {
                    return InferencingType.INTERMEDIATE_ATTR;
                } else {
                    return InferencingType.GOAL_ATTR;
                }
            } else {
                if (hasInfluencedRules) {
                    return InferencingType.BASE_LEVEL_ATTR;
                } else {
                    return InferencingType.STANDALONE_ATTR;
                }
            }

        }

        /// <inheritdoc />
        public bool HasInfluencedRules() {
            return m_InfluencedRules != null && !m_InfluencedRules.IsEmpty();
        }

        /// <inheritdoc />
        public List GetInfluencedRules() {
            // The list is null until AddReferencedRule first runs, so the shared empty list is
            // returned instead and callers never get null.
            return m_InfluencedRules != null ? Collections.UnmodifiableList(m_InfluencedRules) : Collections.EMPTY_LIST;
        }

        /// <inheritdoc />
        public bool HasInfluencingRule() {
            return m_ProvingRule != null;
        }

        /// <inheritdoc />
        public List GetAllQuestions(EntityInstance instance) {
            LocalEntityInstance localInstance = (LocalEntityInstance)instance;
            // A question report only makes sense while the value is still open. Known or uncertain
            // values are rejected before any reporter is built.
            if (IsKnown(localInstance) || IsUncertain(localInstance))
                throw new IllegalStateException("Value of relationship is known or uncertain, cannot generate question report");

            EngineLoggingManager.INSTANCE.LogGetAllQuestions(this, localInstance);

            AllQuestionsReporter reporter = new AllQuestionsReporter();
            // The report always starts with full relevance, because the caller asked about this
            // relationship directly.
            BackwardChainReport(localInstance, reporter, Eval.Relevance.ALWAYS);
            return reporter.GetAllQuestions();
        }

        /// <inheritdoc />
        public Question GetNextQuestion(EntityInstance instance) {
            LocalEntityInstance localInstance = (LocalEntityInstance)instance;
            // This uses the same guard as GetAllQuestions, so a settled value never yields a next
            // question.
            if (IsKnown(localInstance) || IsUncertain(localInstance))
                throw new IllegalStateException("Value of relationship is known or uncertain, cannot generate question report");

            EngineLoggingManager.INSTANCE.LogGetNextQuestion(this, localInstance);

            NextQuestionReporter reporter = new NextQuestionReporter();
            BackwardChainReport(localInstance, reporter, Eval.Relevance.ALWAYS);
            return reporter.GetQuestion();
        }

        /// <inheritdoc />
        public DecisionReportNode GetDecisionReport(EntityInstance instance) {
            return GetDecisionReport(instance, DecisionReportOptions.RELEVANT);
        }

        /// <inheritdoc />
        [Obsolete("This method is deprecated", false)]
        public DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportFlag flags) {
            if (flags == null)
            {
                throw new IllegalArgumentException("decision report flags cannot be null");
            }

            // Only the RELEVANT flag maps to relevant-only options, and every other non-null flag
            // maps to non-relevant. Null is rejected first so that a missing flag is not quietly
            // treated as non-relevant.
            return GetDecisionReport(instance, DecisionReportOptions.Relevant(flags == DecisionReportFlag.RELEVANT));
        }

        /// <inheritdoc />
        [Obsolete("This method is deprecated", false)]
        public DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportFlag flags, bool includeSilent, bool includeInvisible) {
            if (flags == null)
            {
                throw new IllegalArgumentException("decision report flags cannot be null");
            }

            // This maps the old flag the same way as the overload above, then adds the silent and
            // invisible choices to the options.
            DecisionReportOptions options = DecisionReportOptions.Relevant(flags == DecisionReportFlag.RELEVANT)
                                                                 .WithSilentInvisible(includeSilent, includeInvisible);
            return GetDecisionReport(instance, options);
        }


        /// <inheritdoc />
        public DecisionReportNode GetDecisionReport(EntityInstance instance, DecisionReportOptions options) {

            if (options == null) {
                throw new IllegalArgumentException("decision report options cannot be null");
            }

            // For a relationship, we can't report temporally
            if (options.GetStartDate() != ChangePointDate.EARLIEST || options.GetEndDate() != ChangePointDate.LATEST) {
                throw new IllegalArgumentException("Decision report on relationship cannot specify temporal start or end date");
            }

            // The options are validated only after the temporal check, so a relationship-specific
            // date error is reported before any general option error.
            options.Validate();

            LocalEntityInstance localInstance = (LocalEntityInstance)instance;
            EngineLoggingManager.INSTANCE.LogDecisionReport(this, localInstance);

            DecisionReporter reporter = new DecisionReporter(options);
            // The filter is put in front of the reporter only when silent or invisible nodes are
            // asked for. In both branches the nodes are collected by the same reporter, whose root
            // node is returned.
            if (options.IsShowSilent() || options.IsShowInvisible()) {
                SilentInvisibleReportFilter filter = new SilentInvisibleReportFilter(reporter, options.IsShowSilent(), options.IsShowInvisible());
                BackwardChainReport(localInstance, filter, Eval.Relevance.ALWAYS);
            } else {
                BackwardChainReport(localInstance, reporter, Eval.Relevance.ALWAYS);
            }
            return reporter.GetRootNode();
        }


        /// <summary>
        /// Generate a report on decision analysis involving a backwards toward analysis.
        /// </summary>
        private void BackwardChainReport(LocalEntityInstance instance, BackwardChainReporter reporter,
            Eval.Relevance relevance) {

            // Start and End wrap the recursive walk in pairs. Both calls belong to the same
            // reporter that the walk writes into.
            reporter.StartBackwardChain(instance);
            // The top-level request is neither silent nor invisible. Those flags only become true
            // further down the chain.
            BackwardChain(instance, reporter, false, false, relevance);
            reporter.EndBackwardChain();
        }

        /// <summary>
        /// Explore the backwards chaining links on this relationship.  This is called
        /// for one of three reasons:
        ///
        /// <ul>
        ///    <li>
        ///       the passed value for "instance" is equal to <code>q^r</code>, and we need to determine
        ///       what questions to ask, or how to document the decision chain for the truth value of
        ///       relationship <code>r</code>.
        ///    </li>
        ///    <li>
        ///       the passed value for "instance" is equal to <code>q^r</code>, and we are exploring the
        ///       backwards chaining link because we need to know the truth value of some rule that references
        ///       the truth value of relationship <code>r</code>.
        ///    </li>
        ///    <li>
        ///       the passed value of "instance" is equal to <code>q'^r</code>, and we are exploring the
        ///       backwards chain links in order to find which question should be asked about a different
        ///       relationship or in order to explore a different known fact, but all along we need to know
        ///       the truth value of <code>r</code> since <code>r</code> appears in a condition in one of the
        ///       rules tied to the different known fact.
        ///    </li>
        /// </ul>
        ///
        /// </summary>
        public void BackwardChain(LocalEntityInstance instance, BackwardChainReporter reporter,
            bool silent, bool invisible, Eval.Relevance relevance)
        {
            // Registry lookups are keyed by the source entity, so an instance of any other entity
            // type is rejected before any reporting.
            if (instance.GetEntity() != m_Source) {
                throw new IllegalArgumentException("Entity instance does not match source entity");
            }

            // The secondary direction of a containment link is never explained on its own. It is
            // only marked as a leaf, and the primary direction carries the reasoning.
            if (m_isContainment && !m_isPrimaryDirection) {
                reporter.MarkRelationshipInstance(instance, this, null, invisible, relevance);

            } else if (m_ProvingRule != null) {
                // The reporter decides whether to go into this node, for example to avoid
                // repeating one already visited. Leave is called only when Enter returned true,
                // which keeps the two calls paired.
                if (reporter.EnterRelationshipInstance(instance, this, silent, invisible, relevance)) {
                    m_ProvingRule.BackwardChainRelationship(instance, this, reporter, relevance);
                    reporter.LeaveRelationshipInstance(instance, this, silent, invisible);
                }
            } else {

                // primary direction, pick containment link only
                // otherwise, go to inferred
                if (IsUserSet(instance) || IsPrimaryDirection()) {
                    reporter.MarkRelationshipInstance(instance, this, null, invisible, relevance);
                } else {
                    BackwardChainReverseInferred(instance, reporter, silent, invisible, relevance);
                }
            }
        }


        /// <summary>
        /// Explore the backwards chaining links on this relationship, for one or more items.  This is called
        /// for one of three reasons:
        ///
        /// <ul>
        ///    <li>
        ///       the passed value for "instance" is equal to <code>q^r</code>, and we need to determine
        ///       what questions to ask, or how to document the decision chain for the truth value of
        ///       relationship <code>r</code>, and including that we need to report relevant items for the
        ///       report target <code>q^r</code>.
        ///       This will be called only when <code>r</code> is a containment relationship, since there would
        ///       be no items for a non-containment relationship.
        ///    </li>
        ///    <li>
        ///       the passed value for "instance" is equal to <code>q^r</code>, and need to know the truth value of
        ///       some rule that references the truth value of relationship <code>r</code>, and including that we
        ///       need to report relevant items for the report target <code>q^r</code>.
        ///       This will be called only when <code>r</code> is a containment relationship, since there would
        ///       be no items for a non-containment relationship.
        ///       This case will usually be followed by explore items for a stand-alone containment relationship
        ///    </li>
        ///    <li>
        ///       the passed value of "instance" is equal to <code>q'^r</code>, and we are exploring the
        ///       backwards chain links in order to find which question should be asked about a different
        ///       relationship or in order to explore a different known fact, but all along we need to know
        ///       the truth value of <code>r</code> since <code>r</code> appears in a condition in one of the
        ///       rules tied to the different known fact, and including that we
        ///       need to report relevant items for the report target <code>q'^r</code>.
        ///       This will be called only when <code>r</code> is a containment relationship, since there would
        ///       be no items for a non-containment relationship.
        ///    </li>
        /// </ul>
        /// </summary>
        public void BackwardChainItems(LocalEntityInstance instance, BackwardChainReporter reporter,
            bool silent, bool invisible, Eval.Relevance overallRelevance,
            LocalEntityInstance[] items, Eval.Relevance[] itemRelevance)
        {

            // The secondary direction of a containment link reports no items. This is unlike
            // BackwardChain, which still marks a leaf for it.
            if (m_isContainment && !m_isPrimaryDirection) {
                return;
            }

            // When the overall relevance is none, the report stops early, so nothing is entered
            // for any item.
            if (!overallRelevance.HasRelevance()) {
                return;
            }


            if (m_ProvingRule != null) {

                if (m_ProvingRule is RelationshipRule) {
                    // Under a relationship rule, the containment of the target entity is reported
                    // once for the whole link. After that, each item is reported on its own with
                    // its own relevance.
                    if (reporter.EnterRelationshipInstance(instance, this, silent, invisible, overallRelevance)) {
                        m_Target.BackwardChainContainment(instance.GetLocalSession(), reporter, overallRelevance);
                        reporter.LeaveRelationshipInstance(instance, this, silent, invisible);
                    }
                    RelationshipRule rule = (RelationshipRule)m_ProvingRule;
                    for (int i = 0; i < items.Length; i++) {
                        // A null relevance array means every item is treated as always relevant.
                        // When the array is given, it must be at least as long as items, because
                        // it is read at the same index.
                        Eval.Relevance relevance = itemRelevance == null ? Eval.Relevance.ALWAYS : itemRelevance[i];
                        if (relevance.HasRelevance()) {
                            if (reporter.EnterRelationshipInstanceItem(instance, items[i], this, silent, invisible, relevance)) {
                                rule.BackwardChainRelationshipItem(instance, items[i], this, reporter, relevance);
                                reporter.LeaveRelationshipInstanceItem(instance, items[i], this, silent, invisible);
                            }
                        }
                    }
                } else {
                    // Any other kind of proving rule cannot explain single items, so the whole
                    // relationship is reported once with the overall relevance and the items are
                    // ignored.
                    if (reporter.EnterRelationshipInstance(instance, this, silent, invisible, overallRelevance)) {
                        m_ProvingRule.BackwardChainRelationship(instance, this, reporter, overallRelevance);
                        reporter.LeaveRelationshipInstance(instance, this, silent, invisible);
                    }
                }
            } else {

                // primary direction, pick containment link only
                // otherwise, go to inferred
                if (IsUserSet(instance) || IsPrimaryDirection()) {
                    reporter.MarkRelationshipInstance(instance, this, null, invisible, overallRelevance);
                } else {
                    BackwardChainReverseInferred(instance, reporter, silent, invisible, overallRelevance);
                }

            }
        }


        /// <summary>
        /// Generate a decision explanation for a relationship which because we do not have a proving rule
        /// for it, can only be explained by other rules which reverse infer this relationship.
        ///
        /// Similarly to regular explanations, this only happens if the relationship is a non-containment
        /// relationship; in fact, this only happens if the relationship has an inferred or user-set link
        /// (mutually exclusive), and in this case the next step is to effectively look at the
        /// containment link.
        ///
        /// Once we determine that a non-containment  relationship has no proving rule, we want to be able
        /// to expeditiously decide whether or not the containment link, and the non-containment links are
        /// set before we start to do decision reporting.
        ///
        /// <p />
        /// Determining if the containment link is inferred or user-set is easy.  The rules for determining if
        /// the non-containment links are both inferred or user-set are as follows:
        /// <ol>
        ///   <li>
        ///       If the non-containment relationship is either inferred or user-set, but actually not
        ///       both, then for all known objects of the other type, the properties are inferred or
        ///       user-set in kind.  To find out if the non-containment relationship is inferred or
        ///       user-set, we consider the set of all known objects of the other type <code>os</code>;
        ///       if this set is empty, both relationships are neither inferred nor user set, otherwise,
        ///       the inferred/user-set type for any element in <code>os</code> for the non-containment
        ///       relationship in the proper direction is the inferred/user set type for the
        ///       codomain/domain relationship.
        ///        </li>
        ///    <li>
        ///      If the non-containment relationship is both inferred or user-set, then for each
        ///      object of the other type in the set of all known objects, the property may be either
        ///      inferred or user-set, and each object may have a different inferred/user-set status.
        ///      In this case, we group all known objects of the other type according to this
        ///      inferred/user-set status yielding two sets <code>os_i</code> and <code>os_u</code>.
        ///    </li>
        /// </ol>
        /// </summary>
        public void BackwardChainReverseInferred(LocalEntityInstance instance, BackwardChainReporter reporter,
            bool silent, bool invisible, Eval.Relevance relevance)
        {
            // This path is only for relationships that are neither inferred nor set by the user.
            // Other paths reach it only after checking for a user-set value, and an inferred
            // relationship never goes through these branches.
            if (IsInferred() || IsUserSet(instance)) {
                throw new IllegalStateException("This relationship has not been reverse inferred via the relationship registry.");
            }

            // figure out what local link to assume is set
            LocalRelationship symmetricRelationship = m_SymmetricRelationship;

            // Determine the instances for the targets on the reverse-inferred relationship
            List instancesRICResponsibleFor;
            // When a single-target link is known and has exactly one target, that target is used.
            // In every other case, including an unknown value or a value with several targets, all
            // possible targets are gathered, and excluded inferred targets are counted too.
            if (IsSingleTarget() && IsKnown(instance) && GetAllTargets(instance).Size() == 1) {
                instancesRICResponsibleFor = GetKnownTargets(instance);
            } else {
                instancesRICResponsibleFor = new ArrayList();
                List targetsRICResponsibleFor = GetPossibleTargets(instance, true);
                for (int j=targetsRICResponsibleFor.Size(), k=0; k < j; k++) {
                    RelationshipTarget target = (RelationshipTarget)targetsRICResponsibleFor.Get(k);
                    instancesRICResponsibleFor.Add(target.instance);
                }
            }

            // since there are multiple proving rules, there has to be something else we need
            // to find out the truth value aside from content links.
            // on some modified truth value, find out how to update the local rule.
            // the only way the modified links are of interest is if a proving rule checks containment links.

            // Arguably, the entire local link (i.e., the set of target entities for a given source)
            // could be grouped; instead, we'll go ahead and group the links separately just to
            // explore the grouping mechanism.

            // for something that is reverse-inferred, list it as a containment link between
            // this entity and all the other entries under the arguments of the proper type.
            // and update the property on this particular relationship

            if (reporter.EnterRelationshipInstance(instance, this, silent, invisible, relevance)) {
                // Containment of the target entity is reported first, inside the enter and leave
                // pair. Each responsible target is then marked through the symmetric relationship,
                // because that is the direction in which the target was linked to this source.
                m_Target.BackwardChainContainment(instance.GetLocalSession(), reporter, relevance);
                for (int j=instancesRICResponsibleFor.Size(), k=0; k < j; k++) {
                    LocalEntityInstance containedInstance = (LocalEntityInstance)instancesRICResponsibleFor.Get(k);
                    // If SetSymmetricRelationship was never called, a null relationship is passed
                    // to the reporter here.
                    reporter.MarkRelationshipInstance(containedInstance, symmetricRelationship, null,
                        invisible, relevance);
                }
                reporter.LeaveRelationshipInstance(instance, this, silent, invisible);
            }
        }


        /// <summary>
        /// Mark the fact that in a local rule, one of the localized links references this relationship.
        /// This lets the relationship know it will change the truth value of the local rule when it
        /// changes.
        /// </summary>
        internal void AddReferencedRule(AbstractRule rule) {
            // The list is made only when first needed, so a null list means no rule references
            // this relationship. GetInferencingType depends on that.
            if (m_InfluencedRules == null) {
                m_InfluencedRules = new ArrayList(5);
            }
            // Duplicates are not removed, so a rule that is added twice is kept twice.
            m_InfluencedRules.Add(rule);
        }


        /// <summary>
        /// Add a rule to this a dirty-all rule set for this relationship since a rulebase instance is
        /// required to serve as an argument.
        /// </summary>
        internal void AddDirtyAllRule(AbstractRule rule) {
            m_DirtyAllRules.Add(rule);
        }

        /// <summary>
        /// Add a rule to the dirty-tree for this relationship.
        /// </summary>
        internal void AddDirtyRule(AbstractRule rule, List relationshipChain) {
            m_DirtyTree.AddDirtyRule(rule, relationshipChain);
        }


        /// <summary>
        /// Mark all rules affected by this relationship as needing to be revaluated.
        /// The argument is a possibly empty set of containing entity instances.
        /// The objects in this set will be of type EntityInstance.
        /// </summary>
        public void DirtyAffectedRules(Set instances) {

            // An empty set returns at once. This both saves work and is needed, because the
            // session is taken from the first element.
            if (instances.Size() == 0)
                return;

            // All the instances are taken to belong to one session. The session of the first
            // element is used for every dirty-all rule.
            LocalSession session = ((LocalEntityInstance)instances.Iterator().Next()).GetLocalSession();

            // Dirty-all rules are marked dirty for every instance in the session, whichever
            // instances changed.
            Iterator iter = m_DirtyAllRules.Iterator();
            while (iter.HasNext()) {
                AbstractRule rule = (AbstractRule)iter.Next();
                rule.DirtyAllInstances(session);
            }

            // dirty-tree now handled in one place
            m_DirtyTree.DirtyAffectedRules(instances);
        }


        /// <inheritdoc />
        public bool IsInferred() {
            return m_ProvingRule != null;
        }

        /// <inheritdoc />
        public bool IsPrimaryDirection() {
            return m_isPrimaryDirection;
        }

        /// <summary>
        /// True if this is a containment relationship (even containment by ownership) false otherwise.
        /// </summary>
        public bool IsContainmentRelationship() {
            return m_isContainment;
        }

        /// <inheritdoc />
        public bool IsUncertain(EntityInstance instance) {
            LocalSession session = (LocalSession) instance.GetSession();
            // The session is cast before the entity check, so an instance from a non-local session
            // fails on the cast, not on the entity check.
            if (instance.GetEntity() != m_Source) {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            RelationshipRegistry registry = session.GetRelationships();
            // The registry gives back a three-way completeness value. Only the Uncertain singleton
            // counts as uncertain here; TRUE means known, and anything else means not yet known.
            return registry.IsComplete(this, (LocalEntityInstance)instance) == Uncertain.INSTANCE;
        }

        /// <inheritdoc />
        public int GetSlot() {
            return m_SlotInRulebase;
        }

        /// <inheritdoc />
        public int GetSlotInEntity() {
            return m_SlotInEntity;
        }

        /// <inheritdoc />
        public override String ToString() {
            return "Relationship { name = '" + m_Name + "' ; source = " + m_Source + " ; target = " + m_Target + " ; type = " + m_Type + " }";
        }


        // ==== Methods for setting state  ====

        /// <inheritdoc />
        public void SetInstance(EntityInstance source, List targets) {
            // A null target list clears the value to unknown. A non-null list, even an empty one,
            // is stated to be complete, which makes the relationship known and, when empty, empty.
            SetInternal(source, targets, null, targets == null ? null : Boolean.TRUE);
        }


        /// <inheritdoc />
        public void SetInstance(EntityInstance source, EntityInstance target) {
            if (target == null)
            {
                // A null target makes the value unknown, the same as SetUnknown. It does not set
                // the value to known-empty.
                SetInternal(source, null, null, null);
            }
            else
            {
                if (target.GetEntity() != m_Target)
                    throw new IllegalArgumentException("target entity instance is not the correct type for this relationship");
                // This is checked here as well as inside SetInternal. Passing a single target to a
                // multi-target relationship states that this target is the complete set.
                SetInternal(source, Arrays.AsList(target), null, Boolean.TRUE);
            }
        }


        /// <inheritdoc />
        public void SetUnknown(EntityInstance source) {
            SetInternal(source, null, null, null);
        }


        /// <summary>
        /// Set this relationship internally.  This version of the method for setting a relationship
        /// takes an entity instance, an iteration of targets and not-targets, and an optional
        /// Boolean that determines if the set of targets is stated to be complete.  Any of
        /// these arguments can be <code>null</code> indicating that the relationship
        /// may be unknown.
        /// </summary>
        private void SetInternal(EntityInstance source, List targets, List notTargets, object isComplete) {
            // The checks are ordered so that state errors such as thinking, inferred or
            // containment come before argument errors. No part of the registry is changed unless
            // every check passes.
            if (((LocalSession) source.GetSession()).IsThinking()) {
                throw new IllegalStateException("Relationship cannot be set during a think cycle");
            }
            if (IsInferred()) {
                throw new IllegalStateException("An inferred relationship cannot be set by a user");
            }
            // Containment links are only ever established by the engine. Users can never set them,
            // in either direction.
            if (m_isContainment) {
                throw new IllegalStateException("A containment relationship cannot be set by a user");
            }
            if (source.IsHypothetical()) {
                throw new IllegalArgumentException("Cannot set relationships for a hypothetical entity instances");
            }
            if (source.GetEntity() != m_Source) {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            if (targets != null) {
                for (Iterator iter = targets.Iterator(); iter.HasNext(); ) {
                    EntityInstance instance = (EntityInstance)iter.Next();
                    if (instance.GetEntity() != m_Target) {
                        throw new IllegalArgumentException("target entity instance is not the correct type for this relationship");
                    }
                }
            }
            if (notTargets != null) {
                for (Iterator iter = notTargets.Iterator(); iter.HasNext(); ) {
                    EntityInstance instance = (EntityInstance)iter.Next();
                    if (instance.GetEntity() != m_Target) {
                        throw new IllegalArgumentException("not-target entity instance is not the correct type for this relationship");
                    }
                }
            }

            LocalEntityInstance localSource = (LocalEntityInstance)source;
            LocalSession session = ((LocalSession)source.GetSession());
            RelationshipRegistry registry = session.GetRelationships();
            registry.SetRelationship(this, localSource, targets, notTargets, isComplete);
            // After any change made by the user, the session is flagged so that inferred values
            // are worked out again before they are next read.
            session.RequireThink();
        }


        /// <inheritdoc />
        public EntityInstance GetSource(EntityInstance target) {

            // This relies on the symmetric relationship having been set. The single-target check
            // and the entity check are then done against the reverse direction.
            return m_SymmetricRelationship.GetTarget(target);
        }


        /// <inheritdoc />
        public EntityInstance GetTarget(EntityInstance source) {
            if (!IsSingleTarget()) {
                throw new IllegalArgumentException("Relationship type is not a single-target type: " + m_Name);
            }

            if (source.GetEntity() != m_Source) {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            LocalSession session = (LocalSession) source.GetSession();
            RelationshipRegistry registry = session.GetRelationships();
            for (Iterator iter = registry.GetTargets(this, (LocalEntityInstance)source).Iterator(); iter.HasNext(); ) {
                RelationshipTarget target = (RelationshipTarget)iter.Next();
                // The first target flagged TRUE is returned. Targets flagged FALSE are known
                // non-targets and are skipped. Null means no target is known yet.
                if (Boolean.TRUE.Equals(target.isTarget)) {
                    return target.instance;
                }
            }
            return null;
        }


        /// <inheritdoc />
        public List GetAllSources(EntityInstance target) {
            if (target.GetEntity() != m_Target) {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }

            // The sources are the known targets of the reverse direction. They come back even when
            // that direction is not yet complete.
            return m_SymmetricRelationship.GetKnownTargets(target);
        }


        /// <inheritdoc />
        public List GetAllTargets(EntityInstance source) {
            // Null is returned, not an empty list, so that "unknown" is told apart from "known to
            // have no targets".
            return IsKnown(source) ? GetKnownTargets(source) : null;
        }


        /// <inheritdoc />
        public List GetKnownTargets(EntityInstance source) {
            if (source.GetEntity() != m_Source) {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }

            LocalSession session = (LocalSession) source.GetSession();
            RelationshipRegistry registry = session.GetRelationships();
            List targets = new ArrayList();
            for (Iterator iter = registry.GetTargets(this, (LocalEntityInstance)source).Iterator(); iter.HasNext(); ) {
                RelationshipTarget target = (RelationshipTarget)iter.Next();
                // Only targets marked TRUE are counted. Known non-targets and undecided entries
                // are left out, so the result may be empty while the value is still unknown.
                if (Boolean.TRUE.Equals(target.isTarget)) {
                    targets.Add(target.instance);
                }
            }
            return Collections.UnmodifiableList(targets);
        }


        /// <inheritdoc />
        public List GetKnownNotTargets(EntityInstance source) {
            if (source.GetEntity() != m_Source) {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }

            LocalSession session = (LocalSession) source.GetSession();
            RelationshipRegistry registry = session.GetRelationships();
            List targets = new ArrayList();
            for (Iterator iter = registry.GetTargets(this, (LocalEntityInstance)source).Iterator(); iter.HasNext(); ) {
                RelationshipTarget target = (RelationshipTarget)iter.Next();
                if (Boolean.FALSE.Equals(target.isTarget)) {
                    targets.Add(target.instance);
                }
            }
            return Collections.UnmodifiableList(targets);
        }


        /// <inheritdoc />
        public bool IsKnown(EntityInstance source) {
            if (source.GetEntity() != m_Source) {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            LocalSession session = (LocalSession) source.GetSession();
            RelationshipRegistry registry = session.GetRelationships();
            Object isComplete = registry.IsComplete(this, (LocalEntityInstance)source);
            return Boolean.TRUE.Equals(isComplete);
        }


        /// <inheritdoc />
        public bool IsImplicit() {
            return false;
        }


        /// <inheritdoc />
        public bool IsUserSet(EntityInstance instance) {
            LocalSession session = (LocalSession) instance.GetSession();
            if (instance.GetEntity() != m_Source) {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            if (IsInferred()) {
                return false;
            }
            RelationshipRegistry registry = session.GetRelationships();
            LocalEntityInstance localInstance = (LocalEntityInstance)instance;
            if (m_isContainment){
                // For containment, only the primary direction counts as set by the user. Having
                // any target entry in the registry also counts, because users cannot set
                // containment through SetInternal.
                bool user_set = m_isPrimaryDirection && (registry.IsUserSet(this, localInstance) ||  registry.GetTargets(this, localInstance).Size() > 0);
                return user_set;
            }else{
                return registry.IsUserSet(this, localInstance);
            }
        }


        /// <inheritdoc />
        public bool IsInferred(EntityInstance source) {
            LocalSession session = (LocalSession)source.GetSession();
            if (source.GetEntity() != m_Source) {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            // An inferred result needs both a proving rule and a complete value. An inferred
            // relationship that has not been settled yet returns false.
            if (!IsInferred()) {
                return false;
            }
            RelationshipRegistry registry = session.GetRelationships();
            Object isComplete = registry.IsComplete(this, (LocalEntityInstance)source);
            return Boolean.TRUE.Equals(isComplete);
        }


        /// <inheritdoc />
        public bool IsEmpty(EntityInstance source) {
            if ((source.GetEntity() != m_Source)) {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }
            LocalSession session = (LocalSession) source.GetSession();
            RelationshipRegistry registry = session.GetRelationships();
            Object isComplete = registry.IsComplete(this, (LocalEntityInstance) source);
            // Empty means known and complete with no targets. An unknown or uncertain value is
            // never empty, even when no targets are recorded.
            if (!Boolean.TRUE.Equals(isComplete)) {
                return false;
            }
            Collection targets = registry.GetTargets(this, (LocalEntityInstance)source);
            for (Iterator iter = targets.Iterator(); iter.HasNext(); ) {
                RelationshipTarget target = (RelationshipTarget)iter.Next();
                if (Boolean.TRUE.Equals(target.isTarget)) {
                    return false;
                }
            }
            return true;
        }


        /// <inheritdoc />
        public String GetPropertyValue(String key) {
            return (String)m_Properties.Get(key);
        }


        /// <inheritdoc />
        public String GetPropertyValue(String key, String defaultValue) {
            // ContainsKey is checked so that a key stored with a null value returns null and not
            // the default.
            return m_Properties.ContainsKey(key) ? (String)m_Properties.Get(key) : defaultValue;
        }


        /// <inheritdoc />
        public Map GetProperties() {
            return m_Properties;
        }


        /// <summary>
        /// Get the rule (if any) which had inferred the truth value of this relationship; if no
        /// rule is returned, this function returns null.
        /// </summary>
        public AbstractRule GetProvingRule() {
            return m_ProvingRule;
        }

        /// <inheritdoc />
        public void SetProvingRule(AbstractRule rule) {
            m_ProvingRule = rule;
        }

        /// <inheritdoc />
        public Expression GetSilentExpression() {
            return m_SilentExpression;
        }

        /// <inheritdoc />
        public void SetSilentExpression(Eval.Expression silentExpression) {
            m_SilentExpression = silentExpression;
        }

        /// <inheritdoc />
        public Expression GetInvisibleExpression() {
            return m_InvisibleExpression;
        }

        /// <inheritdoc />
        public void SetInvisibleExpression(Eval.Expression invisibleExpression) {
            m_InvisibleExpression = invisibleExpression;
        }


        /// <inheritdoc />
        public bool Contains(EntityInstance source, EntityInstance target) {
            // IsTarget returns a three-way value: TRUE, FALSE, or an undecided value. Contains and
            // ContainsKnownNot each match only one of the first two, so both are false while
            // undecided.
            return Boolean.TRUE.Equals(IsTarget(source, target));
        }


        /// <inheritdoc />
        public bool ContainsKnownNot(EntityInstance source, EntityInstance target) {
            return Boolean.FALSE.Equals(IsTarget(source, target));
        }


        /// <inheritdoc />
        public Object IsTarget(EntityInstance source, EntityInstance target) {
            if (source.GetEntity() != m_Source) {
                throw new IllegalArgumentException("source entity instance is not the correct type for this relationship");
            }
            if (target.GetEntity() != m_Target) {
                throw new IllegalArgumentException("target entity instance is not the correct type for this relationship");
            }
            LocalSession session = (LocalSession) source.GetSession();
            RelationshipRegistry registry = session.GetRelationships();
            return registry.IsTarget(this, (LocalEntityInstance)source, (LocalEntityInstance)target);
        }


        /// <inheritdoc />
        public List GetPossibleTargets(EntityInstance source, bool includeExcludedInferredTargets) {
            if (source.GetEntity() != m_Source) {
                throw new IllegalArgumentException("Entity instance does not match expected entity");
            }

            LocalSession session = (LocalSession) source.GetSession();
            RelationshipRegistry registry = session.GetRelationships();
            return registry.GetPossibleTargets(this, (LocalEntityInstance)source, includeExcludedInferredTargets);
        }
    }
}
