/*
 * Implements the engine's logging hooks by writing fixed-pattern messages to two Log4j categories.
 * The engine-wide category gets session lifecycle, screen lookups, loader warnings and
 * module-definition conflicts; the session category gets per-session question, data, relationship,
 * instance and inferencing events. A single instance is exposed through INSTANCE, and the
 * constructor is private, so no other instance is created outside this class. Each method first
 * asks its category whether the level is enabled, then clones a static MessageFormat template and
 * fills its numbered slots with names read from the model objects passed in. Informational events
 * log at INFO and loader or module problems log at WARN; the static loggers and templates are the
 * only shared state.
 */
namespace Oracle.Determinations.Engine.Local
{
	using Logger = Org.Apache.Log4j.Logger;
	using MessageFormat = Oracle.Determinations.Masquerade.Text.MessageFormat;
	using StringBuffer = Oracle.Determinations.Masquerade.Lang.StringBuffer;
	using List = Oracle.Determinations.Masquerade.Util.List;
	using Org.Apache.Log4j;

	/// <summary>
	/// EngineLog4jLogger is a Log4J implementation of the EngineLogger interface.
	/// </summary>
	public sealed class EngineLog4jLogger : EngineLogger
	{

		/// <summary>
		/// Instance of the Logger. </summary>
		internal static readonly EngineLog4jLogger INSTANCE = new EngineLog4jLogger();

		/// <summary>
		/// Engine level (all sessions) category. </summary>
		private static readonly Logger engineLogger = Logger.GetLogger("com.oracle.determinations.engine.Engine");

		/// <summary>
		/// Session level category. </summary>
		private static readonly Logger sessionLogger = Logger.GetLogger("com.oracle.determinations.engine.Session");

		// ---------------------------------------------------------------------
		// Common message format objects.
		// ---------------------------------------------------------------------

		/// <summary>
		/// Create session message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat CREATE_SESSION_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Creating new session {0}");

		/// <summary>
		/// Destroy session message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat DESTROY_SESSION_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Destroying session {0}");

		/// <summary>
		/// Get all questions for attribute message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat GET_ALL_QUESTIONS_ATTR_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Retrieving all questions for attribute {0}, entity {1}, instance name {2}, session {3}");

		/// <summary>
		/// Get next question for attribute message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat GET_NEXT_QUESTION_ATTR_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Retrieving next question for attribute {0}, entity {1}, instance name {2}, session {3}");

		/// <summary>
		/// Get decision report for attribute message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat GET_DECISION_REPORT_ATTR_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Retrieving decision report for attribute {0}, entity {1}, instance name {2}, session {3}");

		/// <summary>
		/// Get all questions for relationship message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat GET_ALL_QUESTIONS_REL_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Retrieving all questions for relationship {0}, entity {1}, instance name {2}, session {3}");

		/// <summary>
		/// Get next question for relationship message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat GET_NEXT_QUESTION_REL_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Retrieving next question for relationship {0}, entity {1}, instance name {2}, session {3}");

		/// <summary>
		/// Get decision report for relationship message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat GET_DECISION_REPORT_REL_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Retrieving decision report for relationship {0}, entity {1}, instance name {2}, session {3}");

		/// <summary>
		/// Set user data message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat SET_USER_DATA_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Setting user data for attribute {0}, entity {1}, instance name {2}, session {3}, value {4}");

		/// <summary>
		/// Partial assertion for relationship message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat SET_RELATIONSHIP_PARTIAL_KNOWLEDGE_INSTANCES_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Setting partial knowledge for relationship instance {0}, source entity {1}, instance name {2} to target entity {3}, member instance names {4}, not member instance names {5}, session {6}");

		/// <summary>
		/// Assertion for relationship message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat SET_RELATIONSHIP_INSTANCES_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Setting relationship instance {0}, source entity {1}, instance name {2} to target entity {3} instance names {4}, session {5}");

		/// <summary>
		/// Assertion for unknown relationship message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat SET_RELATIONSHIP_UNKNOWN_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Setting relationship instance {0}, source entity {1}, instance name {2} to unknown, session {3}");

		/// <summary>
		/// Engine modify instance message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat ENGINE_MODIFY_RELATIONSHIP_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Engine modifying relationship instance {0}, source entity {1}, instance name {2} to target entity {3}, session {4}");

		/// <summary>
		/// Engine destroy instance message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat ENGINE_DESTROY_RELATIONSHIP_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Engine destroying relationship instance {0}, source entity {1}, instance name {2}, session {3}");

		/// <summary>
		/// Create entity instance message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat CREATE_ENTITY_INSTANCE_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Creating entity instance {0}, instance {1}, name {2}, session {3}");

		/// <summary>
		/// Rename entity instance message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat RENAME_ENTITY_INSTANCE_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Renaming entity instance {0}, instance {1}, session {2} from {3} to {4}");

		/// <summary>
		/// Destroy entity instance message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat DESTROY_ENTITY_INSTANCE_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Destroying entity instance {0}, instance {1}, name {2} session {3}");

		/// <summary>
		/// User set attribute message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat USER_SET_ATTRIBUTE_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("User setting attribute {0}, entity {1}, instance name {2}, session {3} to value {4}");

		/// <summary>
		/// Start inferencing message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat START_INFERENCING_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Starting inferencing on session {0}");

		/// <summary>
		/// Engine infer attribute message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat ENGINE_INFER_ATTRIBUTE_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Engine inferring attribute {0}, entity {1}, instance name {2}, session {3} to value {4}");

		/// <summary>
		/// Inferencing event message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat FIRE_INFERENCE_EVENT_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Firing inferencing event {0}, on entity {1}, instance name {2}, session {3}");

		/// <summary>
		/// Finish inferencing message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat FINISH_INFERENCING_MSG = new Oracle.Determinations.Masquerade.Text.MessageFormat("Finishing inferencing on session {0}");

		/// <summary>
		/// Get screen message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat GET_SCREEN_FOR_ATTRIBUTE = new Oracle.Determinations.Masquerade.Text.MessageFormat("Getting screen for attribute {0}, entity {1}");

		/// <summary>
		/// Get screen relationship message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat GET_SCREEN_FOR_RELATIONSHIP = new Oracle.Determinations.Masquerade.Text.MessageFormat("Getting screen for relationship {0}, source entity {1}");

		/// <summary>
		/// STXT Missing attribute message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat STXT_MISSING_ATTRIBUTE_SCREEN = new Oracle.Determinations.Masquerade.Text.MessageFormat("STXT Warning: attribute {0} of entity {1} not found");

		/// <summary>
		/// EXS Warning message format for missing entities and/or attributes. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat EXS_MISSING_ATTRIBUTE_ENTITY = new Oracle.Determinations.Masquerade.Text.MessageFormat("EXS Warning: attribute {0} of entity {1} not found");

		/// <summary>
		/// EXS Warning message format for missing relationship in entity. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat EXS_MISSING_RELATIONSHIP_ENTITY = new Oracle.Determinations.Masquerade.Text.MessageFormat("EXS Warning: relationship {0} of entity {1} not found");

		/// <summary>
		/// EXS Unknown entity message format. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat EXS_MISSING_ENTITY = new Oracle.Determinations.Masquerade.Text.MessageFormat("EXS Warning: Unknown entity: {0}");

		/// <summary>
		/// Module declared conflicting attributes. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat MOD_CONFLICTING_ATTRIBUTE = new Oracle.Determinations.Masquerade.Text.MessageFormat("Both module ''{0}'' and ''{1}'' contain a source definition of attribute ''{2}''. Using definition in ''{3}''.");

		/// <summary>
		/// Module declared conflicting entity. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat MOD_CONFLICTING_ENTITY = new Oracle.Determinations.Masquerade.Text.MessageFormat("Both module ''{0}'' and ''{1}'' contain a source definition of entity ''{2}''. Using definition in ''{3}''.");

		/// <summary>
		/// Module declared conflicting relationship. </summary>
		private static readonly Oracle.Determinations.Masquerade.Text.MessageFormat MOD_CONFLICTING_RELATIONSHIP = new Oracle.Determinations.Masquerade.Text.MessageFormat("Both module ''{0}'' and ''{1}'' contain a source definition of relationship ''{2}''. Using definition in ''{3}''.");

		/// <summary>
		/// Construct an EngineLog4jLogger. </summary>
		private EngineLog4jLogger()
		{
		}

		// ---------------------------------------------------------------------
		// EngineLogger API
		// ---------------------------------------------------------------------

		public bool IsLogging()
		{
			// Reports logging as on, whatever levels Log4j is configured with. The real level
			// check happens inside each Log method, so a caller that gates on this still reaches
			// those checks.
			return true;
		}

		/// <summary>
		/// Session lifecycle goes to the engine-wide category, not the session one. Enabling only
		/// the session category at INFO therefore does not show session creation or destruction.
		/// </summary>
		public void LogSessionCreate(string sessionId)
		{
			// Checking the level first skips the clone, the argument array and the string
			// formatting entirely when INFO is off for this category.
			if (engineLogger.IsInfoEnabled())
			{
				// Formatting runs on a clone of the static template, so the shared instance is
				// only read and never formats directly. The sessionId fills {0}; for example, "s1"
				// gives "Creating new session s1".
				engineLogger.Info(((MessageFormat) CREATE_SESSION_MSG.Clone()).Format(new object[] {sessionId}));
			}
		}

		/// <summary>
		/// Uses the destroy template and the same engine-wide category as session creation, so both
		/// lifecycle ends appear together or not at all.
		/// </summary>
		public void LogSessionDestroy(string sessionId)
		{
			if (engineLogger.IsInfoEnabled())
			{
				// The sessionId fills the single {0} slot of the destroy pattern.
				engineLogger.Info(((MessageFormat) DESTROY_SESSION_MSG.Clone()).Format(new object[] {sessionId}));
			}
		}

		/// <summary>
		/// This is the attribute form of the next-question event. The relationship overload below
		/// uses the same four slots, with the relationship name in {0}.
		/// </summary>
		public void LogGetNextQuestion(LocalAttribute attr, LocalEntityInstance ei)
		{
			// Nothing on the arguments is touched until this check passes. A null attr or ei
			// therefore fails, with a NullReferenceException from the getter chain, only when INFO
			// is enabled for the session category.
			if (sessionLogger.IsInfoEnabled())
			{
				// The slots are filled in order: attribute name, the instance's entity name, the
				// instance name, then the session id read through the instance. The session logged
				// is thus the one reached from ei, not one passed separately.
				sessionLogger.Info(((MessageFormat) GET_NEXT_QUESTION_ATTR_MSG.Clone()).Format(new object[] {attr.GetName(), ei.GetEntity().GetName(), ei.GetName(), ei.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// Same slot layout as the attribute overload; only the template text and the name source
		/// differ.
		/// </summary>
		public void LogGetNextQuestion(LocalRelationship rel, LocalEntityInstance ei)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) GET_NEXT_QUESTION_REL_MSG.Clone()).Format(new object[] {rel.GetName(), ei.GetEntity().GetName(), ei.GetName(), ei.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// Same argument layout as the next-question methods, differing only in the template, so
		/// both events carry the same four identifying fields.
		/// </summary>
		public void LogGetAllQuestions(LocalAttribute attr, LocalEntityInstance ei)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) GET_ALL_QUESTIONS_ATTR_MSG.Clone()).Format(new object[] {attr.GetName(), ei.GetEntity().GetName(), ei.GetName(), ei.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// Relationship counterpart of the all-questions event, with the relationship name in {0}.
		/// </summary>
		public void LogGetAllQuestions(LocalRelationship rel, LocalEntityInstance ei)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) GET_ALL_QUESTIONS_REL_MSG.Clone()).Format(new object[] {rel.GetName(), ei.GetEntity().GetName(), ei.GetName(), ei.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// Decision report requests use the same four slots: attribute, entity, instance name,
		/// session id.
		/// </summary>
		public void LogDecisionReport(LocalAttribute attr, LocalEntityInstance ei)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) GET_DECISION_REPORT_ATTR_MSG.Clone()).Format(new object[] {attr.GetName(), ei.GetEntity().GetName(), ei.GetName(), ei.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// The relationship name fills {0}; the entity in {1} comes from the instance, not from the
		/// relationship's source definition.
		/// </summary>
		public void LogDecisionReport(LocalRelationship rel, LocalEntityInstance ei)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) GET_DECISION_REPORT_REL_MSG.Clone()).Format(new object[] {rel.GetName(), ei.GetEntity().GetName(), ei.GetName(), ei.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// The value is passed to the formatter unchanged in slot {4}. Its text is whatever
		/// MessageFormat produces for that object's type.
		/// </summary>
		public void LogSetUserData(LocalAttribute attr, LocalEntityInstance ei, object value)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) SET_USER_DATA_MSG.Clone()).Format(new object[] {attr.GetName(), ei.GetEntity().GetName(), ei.GetName(), ei.GetSession().GetSessionId(), value}));
			}
		}

		/// <summary>
		/// Logs a full assertion of a relationship's targets, with all target instance names joined
		/// into one slot.
		/// </summary>
		public void LogSetRelationship(LocalRelationship relationship, LocalEntityInstance source, List targets)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				// Builds a comma-separated list of target instance names; for example, targets
				// named a, b and c give "a, b, c". An empty list leaves the string empty, so the
				// message shows nothing after "instance names".
				StringBuffer sb = new StringBuffer();
				for (int i = 0;i < targets.Size();i++)
				{
					// Each entry is cast to LocalEntityInstance, so a list holding any other type
					// throws InvalidCastException here when INFO is enabled.
					LocalEntityInstance ei = (LocalEntityInstance) targets.Get(i);
					// The separator is written before every name except the first, so no trailing
					// comma is left.
					if (i > 0)
					{
						sb.Append(", ");
					}
					sb.Append(ei.GetName());
				}
				// The source and target entity names come from the relationship definition, not
				// from the source instance, while the session id comes from the source instance
				// and fills {5}.
				sessionLogger.Info(((MessageFormat) SET_RELATIONSHIP_INSTANCES_MSG.Clone()).Format(new object[] {relationship.GetName(), relationship.GetSourceEntity().GetName(), source.GetName(), relationship.GetTargetEntity().GetName(), sb.ToString(), source.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// Partial knowledge logs two lists: instances known to be members and instances known not
		/// to be.
		/// </summary>
		public void LogSetRelationshipPartialKnowledge(LocalRelationship relationship, LocalEntityInstance source, List targets, List notTargets)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				// Both buffers are built the same way as in LogSetRelationship, one per list, so
				// either can be empty independently.
				StringBuffer sbTargets = new StringBuffer();
				StringBuffer sbNotTargets = new StringBuffer();
				for (int i = 0;i < targets.Size();i++)
				{
					LocalEntityInstance ei = (LocalEntityInstance) targets.Get(i);
					if (i > 0)
					{
						sbTargets.Append(", ");
					}
					sbTargets.Append(ei.GetName());
				}
				// The second loop restarts its index at 0, so the non-member list gets its own
				// first-name-without-separator handling.
				for (int i = 0;i < notTargets.Size();i++)
				{
					LocalEntityInstance ei = (LocalEntityInstance) notTargets.Get(i);
					if (i > 0)
					{
						sbNotTargets.Append(", ");
					}
					sbNotTargets.Append(ei.GetName());
				}
				// Seven slots in order: relationship, source entity, source instance, target
				// entity, member names, non-member names, session id.
				sessionLogger.Info(((MessageFormat) SET_RELATIONSHIP_PARTIAL_KNOWLEDGE_INSTANCES_MSG.Clone()).Format(new object[] {relationship.GetName(), relationship.GetSourceEntity().GetName(), source.GetName(), relationship.GetTargetEntity().GetName(), sbTargets.ToString(), sbNotTargets.ToString(), source.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// Logs a relationship being set to unknown. Only the source side is named, because this
		/// pattern has no target entity slot.
		/// </summary>
		public void LogUnsetRelationship(LocalRelationship relationship, LocalEntityInstance source)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) SET_RELATIONSHIP_UNKNOWN_MSG.Clone()).Format(new object[] {relationship.GetName(), relationship.GetSourceEntity().GetName(), source.GetName(), source.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// Instance creation, renaming and destruction all log the entity name and the numeric
		/// identifier together, so one instance can be followed across renames.
		/// </summary>
		public void LogCreateEntityInstance(LocalEntityInstance ei)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				// The numeric identifier is wrapped in a Masquerade Integer object before
				// formatting. It fills {1}, alongside the entity name in {0} and the instance name
				// in {2}.
				sessionLogger.Info(((MessageFormat) CREATE_ENTITY_INSTANCE_MSG.Clone()).Format(new object[] {ei.GetEntity().GetName(), new Oracle.Determinations.Masquerade.Lang.Integer(ei.GetIdentifier()), ei.GetName(), ei.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// Values come from ei plus the two name strings: the session id is read through ei, and
		/// oldName and newName are logged as given.
		/// </summary>
		public void LogRenameEntityInstance(LocalSession entity, LocalEntityInstance ei, string oldName, string newName)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				// Slot order differs from the other instance messages: the session id is {2},
				// followed by the old name in {3} and the new name in {4}.
				sessionLogger.Info(((MessageFormat) RENAME_ENTITY_INSTANCE_MSG.Clone()).Format(new object[] {ei.GetEntity().GetName(), new Oracle.Determinations.Masquerade.Lang.Integer(ei.GetIdentifier()), ei.GetSession().GetSessionId(), oldName, newName}));
			}
		}

		/// <summary>
		/// Uses the same four slots as creation, with the identifier wrapped in the same way.
		/// </summary>
		public void LogDestroyEntityInstance(LocalEntityInstance ei)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) DESTROY_ENTITY_INSTANCE_MSG.Clone()).Format(new object[] {ei.GetEntity().GetName(), new Oracle.Determinations.Masquerade.Lang.Integer(ei.GetIdentifier()), ei.GetName(), ei.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// Logs an engine-driven relationship change with both entity ends from the relationship
		/// definition, but no target instance names.
		/// </summary>
		public void LogEngineModifyRelationship(LocalRelationship relationship, LocalEntityInstance source)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				// The target entity fills {3} and the session id, read through the source
				// instance, fills {4}.
				sessionLogger.Info(((MessageFormat) ENGINE_MODIFY_RELATIONSHIP_MSG.Clone()).Format(new object[] {relationship.GetName(), relationship.GetSourceEntity().GetName(), source.GetName(), relationship.GetTargetEntity().GetName(), source.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// The destroy message has no target entity slot, so the session id moves up to {3}.
		/// </summary>
		public void LogEngineDestroyRelationship(LocalRelationship relationship, LocalEntityInstance source)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) ENGINE_DESTROY_RELATIONSHIP_MSG.Clone()).Format(new object[] {relationship.GetName(), relationship.GetSourceEntity().GetName(), source.GetName(), source.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// Same fields and slot order as LogSetUserData, but with its own message text, so the two
		/// events can be told apart in the log.
		/// </summary>
		public void LogUserSetAttribute(LocalAttribute attr, LocalEntityInstance ei, object value)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) USER_SET_ATTRIBUTE_MSG.Clone()).Format(new object[] {attr.GetName(), ei.GetEntity().GetName(), ei.GetName(), ei.GetSession().GetSessionId(), value}));
			}
		}

		/// <summary>
		/// Start and end of inferencing take the session directly, since no entity instance is
		/// involved. They share the session category with the inferred-value and event messages
		/// logged between them.
		/// </summary>
		public void LogStartInferencing(LocalSession session)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) START_INFERENCING_MSG.Clone()).Format(new object[] {session.GetSessionId()}));
			}
		}

		/// <summary>
		/// Values set by the engine log with the same slot order as user-set values; only the
		/// wording shows which side set them.
		/// </summary>
		public void LogInferredAttribute(LocalAttribute attr, LocalEntityInstance ei, object value)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) ENGINE_INFER_ATTRIBUTE_MSG.Clone()).Format(new object[] {attr.GetName(), ei.GetEntity().GetName(), ei.GetName(), ei.GetSession().GetSessionId(), value}));
			}
		}

		/// <summary>
		/// The event name is a plain string placed in {0}; the entity and instance come from ei.
		/// </summary>
		public void LogInferencingEvent(string name, LocalEntityInstance ei)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) FIRE_INFERENCE_EVENT_MSG.Clone()).Format(new object[] {name, ei.GetEntity().GetName(), ei.GetName(), ei.GetSession().GetSessionId()}));
			}
		}

		/// <summary>
		/// Uses the same single {0} slot as the start message, so matching start and end lines
		/// carry the same session id.
		/// </summary>
		public void LogEndInferencing(LocalSession session)
		{
			if (sessionLogger.IsInfoEnabled())
			{
				sessionLogger.Info(((MessageFormat) FINISH_INFERENCING_MSG.Clone()).Format(new object[] {session.GetSessionId()}));
			}
		}

		/// <summary>
		/// Screen lookups are logged per definition to the engine category, with no instance or
		/// session slot.
		/// </summary>
		public void LogGetQuestionScreen(LocalAttribute attr)
		{
			if (engineLogger.IsInfoEnabled())
			{
				// The entity name is read from the attribute itself, since no instance is
				// supplied.
				engineLogger.Info(((MessageFormat) GET_SCREEN_FOR_ATTRIBUTE.Clone()).Format(new object[] {attr.GetName(), attr.GetEntity().GetName()}));
			}
		}

		public void LogGetQuestionScreen(LocalRelationship relationship)
		{
			if (engineLogger.IsInfoEnabled())
			{
				// For a relationship, its source entity fills {1}.
				engineLogger.Info(((MessageFormat) GET_SCREEN_FOR_RELATIONSHIP.Clone()).Format(new object[] {relationship.GetName(), relationship.GetSourceEntity().GetName()}));
			}
		}

		/// <summary>
		/// Loader warnings use IsEnabledFor(Level.WARN) and Warn. They appear when the engine
		/// category allows WARN, even if INFO is turned off.
		/// </summary>
		public void LogSTXTLoaderMissingAttribute(LocalEntity entity, string attribute)
		{
			if (engineLogger.IsEnabledFor(Level.WARN))
			{
				// The attribute name goes into {0} and the entity name into {1}, the reverse of
				// the parameter order.
				engineLogger.Warn(((MessageFormat) STXT_MISSING_ATTRIBUTE_SCREEN.Clone()).Format(new object[] {attribute, entity.GetName()}));
			}
		}

		public void LogEXSLoaderMissingAttribute(LocalEntity entity, string attribute)
		{
			if (engineLogger.IsEnabledFor(Level.WARN))
			{
				// Same slot order as the STXT warning: attribute name first, entity name second.
				engineLogger.Warn(((MessageFormat) EXS_MISSING_ATTRIBUTE_ENTITY.Clone()).Format(new object[] {attribute, entity.GetName()}));
			}
		}

		public void LogEXSLoaderMissingRelationship(LocalEntity entity, string relationship)
		{
			if (engineLogger.IsEnabledFor(Level.WARN))
			{
				// The relationship name fills {0} and the owning entity's name fills {1}.
				engineLogger.Warn(((MessageFormat) EXS_MISSING_RELATIONSHIP_ENTITY.Clone()).Format(new object[] {relationship, entity.GetName()}));
			}
		}

		/// <summary>
		/// Takes the entity as a string rather than a LocalEntity; the string is placed straight
		/// into {0}.
		/// </summary>
		public void LogEXSLoaderMissingEntity(string entity)
		{
			if (engineLogger.IsEnabledFor(Level.WARN))
			{
				engineLogger.Warn(((MessageFormat) EXS_MISSING_ENTITY.Clone()).Format(new object[] {entity}));
			}
		}

		/// <summary>
		/// Reports two modules defining the same attribute. The four strings fill {0} to {3} in
		/// parameter order, so tiebreakModule lands in the "Using definition in" slot. It is not
		/// checked against the other two names.
		/// </summary>
		public void LogConflictingModuleAttributes(string module1Name, string module2Name, string attributeName, string tiebreakModule)
		{
			if (engineLogger.IsEnabledFor(Level.WARN))
			{
				engineLogger.Warn(((MessageFormat) MOD_CONFLICTING_ATTRIBUTE.Clone()).Format(new object[] {module1Name, module2Name, attributeName, tiebreakModule}));
			}
		}

		/// <summary>
		/// Same four-slot layout as the attribute conflict, with the entity name in {2}.
		/// </summary>
		public void LogConflictingModuleEntities(string module1Name, string module2Name, string entityName, string tiebreakModule)
		{
			if (engineLogger.IsEnabledFor(Level.WARN))
			{
				engineLogger.Warn(((MessageFormat) MOD_CONFLICTING_ENTITY.Clone()).Format(new object[] {module1Name, module2Name, entityName, tiebreakModule}));
			}
		}

		/// <summary>
		/// Same four-slot layout again, with the relationship name in {2}.
		/// </summary>
		public void LogConflictingModuleRelationships(string module1Name, string module2Name, string relationshipName, string tiebreakModule)
		{
			if (engineLogger.IsEnabledFor(Level.WARN))
			{
				engineLogger.Warn(((MessageFormat) MOD_CONFLICTING_RELATIONSHIP.Clone()).Format(new object[] {module1Name, module2Name, relationshipName, tiebreakModule}));
			}
		}

		public override string ToString()
		{
			// Returns a fixed label rather than anything about the configured categories or
			// levels.
			return "Log4JLogger";
		}
	}

}
