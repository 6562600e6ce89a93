using System;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Util.Xml;
using Locale = Oracle.Determinations.Masquerade.Util.Locale;
using StringWriter = Oracle.Determinations.Masquerade.IO.StringWriter;

namespace Oracle.Determinations.Util.Xds
{
	/// <summary>
	/// Class describing how to serialize out session data.
	/// This serializer has an injectable filter to limit the attribute instances included in an XML tree.
	/// Inclusion only applies to individual attributes, not a whole entity.
	/// That is, if an entity instance is included at all, then all of its attributes are included as well.
	/// Filtering applies to the export of the attribute not being exported (as just an attribute:value)
	/// but it will be output if it is the target of a decision report.  This is because a decision report needs
	/// not only to say the originals, but to say how they got that way.
	///
	/// However, one must also realize that this is not perfect because some details of the decision report tree are
	/// lost when serialized this format, because there is no concept of node identity such that the determinist engine
	/// could read it back in.  For example, if you have a path which A -> B -> C, and D -> B -> C, then it should be represented
	/// as a tree of A -> B -> C and D -> B -> C, but all that can be sent over XDS is the original set of A -> C and D -> C.
	/// This isn't a perfect solution, but it may be enough for what the client wants to display to the user.
	/// </summary>
	public sealed class SessionIO
	{
		// sessionData serialization texts (these must match, unfortunately, the DTD used on the determinations server)
		public const String tag_session = "session";
		public const String tag_entity = "entity";
		public const String tag_instance = "instance";
		public const String tag_changepoint = "change-point";
		public const String tag_attribute = "attribute"; // child of instance
		public const String tag_relation = "relation";
		public const String tag_relationship = "relationship";
		public const String tag_target = "target";   // child of relationship
		public const String tag_boolean_val = "boolean-val";
		public const String tag_date_val = "date-val";
		public const String tag_datetime_val = "datetime-val";
		public const String tag_time_val = "time-val";
		public const String tag_number_val = "number-val";
		public const String tag_text_val = "text-val";
		public const String tag_unknown_val = "unknown-val";
		public const String tag_uncertain_val = "uncertain-val";
		public const String attr_xmlns = "xmlns";
		public const String attr_session_uuid = "id";
		public const String attr_entityname = "name";
		public const String attr_relationname = "name";
		public const String attr_entityofrelation = "entity";
		public const String attr_label = "label";  // of instance
		public const String attr_changedate = "date"; // of change-point
		public const String attr_attribute_id = "id";
		public const String attr_state = "state";
		public const String attr_source = "source";
		public const String attr_user_set = "user-set"; // of relationship
		public const String attr_ref = "ref"; // in relationship/target
		public const String attr_inferred = "inferred"; // in relationship/target

		public const String attr_session_datetime = "sessionDateTime";  // session data time
		public const String attr_session_locale = "locale";  // locale of the session opened
		public const String attr_session_rulebase = "rulebase"; // rulebase from wich session was opened and built
		public const String attr_session_build = "rulebase-build"; // build of rulebase from wich session was opened and built

		// decision report serialization texts
		public const String tag_decision_report = "decision-report";
		public const String tag_decision_report_node = "node";
		public const String attr_show_hidden = "show-hidden";
		public const String attr_relevant_only = "relevant-only";
		public const String attr_base_only = "base-only";
		public const String attr_relevance_start = "relevance-start";
		public const String attr_relevance_end = "relevance-end";
		public const String attr_instance = "instance";
		public const String attr_relation = "relation";
		public const String attr_attribute = "attribute";
		public const String attr_entity_of_decision = "entity";
		public const String attr_text = "text";
		public const String attr_question_text = "question-text";

		// xml namespace that valid XML aware of the Determinations engine must be in for at least 10.1
		public const String Namespace = "http://vendor.example/determinations/engine/relational/sessiondata/10.1";

		// relationship states
		public const String state_unknown = "unknown";
		public const String state_known = "known";
		public const String state_uncertain = "uncertain";

	    /// <summary>
	    /// XML element representing a list of Known Target for Unknown relationships
	    /// </summary>
	    public const String XmlKnownTargetsElement = "known-targets";
	    /// <summary>
	    /// XML element representing a list of Known Not Target for Unknown relationships
	    /// </summary>
	    public const String XmlKnownNotTargetsElement = "known-not-targets";

	    /// <summary>
		/// session encapsulated by this XDS serializer
		/// </summary>
		private readonly SessionData sessionData;

		/// <summary>
		/// filter populated to determine inclusion of attribute instances in exported XML.
		/// This filter is sent to the export module, which ignores it if an attribute is the target of a decision report.
		/// </summary>
		private readonly XDSExporterAttributeInstanceFilter inclusionFilterSessionData;

		/// <summary>
		/// flag indicating whether serlizer run as part of the determinations application server, in which case considered
		/// output of lots of decision reports and inferred attributes okay.
		/// </summary>
		private readonly bool m_IsOnServer;

		/// <summary>
		/// Create a session serializer around an existing session.  Other clients besides the application server may want to use the exporter to output XML from a session.
		/// Therefore only the value set of session data matters, and not that the serializer is operating in the context of the server.  Inclusion filter defaults to a filter for attributes without
		/// Public or Inferred property set.
		/// </summary>
		/// <param name="session">session to serialize out, as XDS</param>
		public SessionIO(Session session)
		{
			this.sessionData = new SessionData(session);
			this.inclusionFilterSessionData = DefaultXDSExportFilter.INSTANCE;
			this.m_IsOnServer = false;
		}

		/// <summary>
		/// Private constructor, default for export from the server with all attributes visible.
		/// </summary>
		private SessionIO(SessionData sessionData, XDSExporterAttributeInstanceFilter filter, bool onServer)
		{
			this.sessionData = sessionData;
			this.m_IsOnServer = onServer;
			this.inclusionFilterSessionData = filter;
		}

		public bool GetIsOnServer()
		{
			return this.m_IsOnServer;
		}

		/// <summary>
		/// Serializes the session to an existing output stream.
		/// </summary>
		/// <param name="writer">Writer to write into</param>
		public void WriteXDS(Masquerade.IO.Writer writer)
		{
			XDSExporter exporter = new XDSExporter(this.sessionData, this, this.inclusionFilterSessionData);
			XMLWriter xmlWriter = new XMLWriterWriter(writer);
			exporter.WriteSession(xmlWriter);
		}


		private static void BuildDecisionReports(Session ruleSession, SessionData sessionData, DecisionReportTarget[] requiredDecisionReports)
		{
			for (int i = 0; i < requiredDecisionReports.Length; i++)
			{
				DecisionReportTarget target = requiredDecisionReports[i];

				// build proper type of decision report
				if (tag_attribute.Equals(target.GetTargetType()))
				{
					String attributeId = target.GetAttributeId();
					RBAttr attribute = GetAttribute(ruleSession.GetRulebase(), attributeId);
					// make a decision report on the attribute

					EntityInstanceSetData entitySet = sessionData.GetEntityInstanceSet(attribute.GetEntity().GetName());
					for (Iterator iter = attribute.GetEntity().GetEntityInstances(ruleSession).Iterator(); iter.HasNext(); )
					{
						// One attribute report is created for every engine instance of the
						// attribute's entity, matched to session data by instance name.
						EntityInstance engineInstance = (EntityInstance) iter.Next();
						EntityInstanceData instance = entitySet.GetEntityInstance(engineInstance.GetName());
						DecisionReportData report = sessionData.CreateDecisionReport(instance, attribute.GetName(), DecisionReportNodeType.RBAttr);
						report.SetRelevantOnly(target.IsRelevantOnly());
					}
				}
				else if (tag_relationship.Equals(target.GetTargetType()))
				{
					String relationshipId = target.GetRelationshipId();
					Relationship relationship = GetRelationship(ruleSession.GetRulebase(), relationshipId);
					EntityInstanceSetData entitySet = sessionData.GetEntityInstanceSet(relationship.GetSourceEntity().GetName());
					for (Iterator iter = entitySet.GetEntityInstances().Iterator(); iter.HasNext(); )
					{
						EntityInstanceData instance = (EntityInstanceData) iter.Next();
						// Relationship reports are created on each instance of the source entity.
						// The name given here is what the report later reports as its relationship
						// name.
						DecisionReportData report = sessionData.CreateDecisionReport(instance, relationship.GetName(), DecisionReportNodeType.Relationship);
						report.SetRelevantOnly(target.IsRelevantOnly());
					}
				}
			}

			// Report contents are filled in only after every report has been created.
			DecisionReportGenerator.UpdateAllDecisionReportData(sessionData, ruleSession);
		}

		/// <summary>
		/// Determine the attribute on the rulebase with the given ID, if there is one.  Throw an exception (RuntimeException) otherwise.
		/// </summary>
		private static RBAttr GetAttribute(Rulebase rulebase, String attributeName)
		{
			// Entities are searched in rulebase order, and the first entity that has the name
			// wins. A missing name throws instead of returning null.
			for (Iterator iter = rulebase.GetEntities().Iterator(); iter.HasNext(); )
			{
				Entity entity = (Entity) iter.Next();
				RBAttr attribute = entity.GetAttribute(attributeName);
				if (attribute != null)
				{
					return attribute;
				}
			}
			throw new Masquerade.Lang.RuntimeException("Could not request decision report because no attribute exists with name " + attributeName);
		}

		private static Relationship GetRelationship(Rulebase rulebase, String relationshipName)
		{
			for (Iterator iter = rulebase.GetEntities().Iterator(); iter.HasNext(); )
			{
				Entity entity = (Entity) iter.Next();
				Relationship relationship = entity.GetRelationship(relationshipName);
				if (relationship != null)
				{
					return relationship;
				}
			}
			throw new Masquerade.Lang.RuntimeException("Could not request decision report because no relationship exists with name " + relationshipName);
		}

		public bool IsOnServer
		{
			get
			{
				return this.GetIsOnServer();
			}
		}

		public static System.Xml.XmlDocument SerializeSessionToDocument(Session ruleSession, SessionData sessionData, DecisionReportTarget[] requiredDecisionReports)
		{
			// decision reports must be created before writing out the session: the session data is just a very dumb data structure
			// for conversion to a serialization like format, so it relies on decision report data being created in advance, and does
			// not somehow "remember" these automatically.
			StringWriter sw = new StringWriter();
			// Reports are built before writing because the exporter only reads report data that
			// already exists in the session data.
			BuildDecisionReports(ruleSession, sessionData, requiredDecisionReports);

			// The server export uses the public-or-inferred filter, with decision report targets
			// written regardless of that filter.
			SessionIO exporter = new SessionIO(sessionData, new XDSPublicOrInferredAttributeFilter(), true);
			exporter.WriteXDS(sw);

			// uh oh ... XMLwriterWriter seems to write out a xmlns from the session natural language data....
			String xml = sw.ToString().Replace("xmlns=\"http://vendor.example/determinations/engine/relational/sessiondata/10.0\"","");


			System.Xml.XmlReaderSettings xmlSettings = new System.Xml.XmlReaderSettings();
			System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), xmlSettings);
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			document.Load(reader);

			return document;
		}
	}
}
