using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Engine.Util;
using Oracle.Determinations.Util.Xml;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
using Double = Oracle.Determinations.Masquerade.Lang.Double;

namespace Oracle.Determinations.Util.Xds
{
	/// <summary>
	/// Contains all the logic to export a session data to XDS.
	/// </summary>
	internal sealed class XDSExporter
	{
		private readonly SessionData m_SessionData;
		private readonly SessionIO m_SessionIO;
		private XDSExporterAttributeInstanceFilter m_InclusionFilterSessionData;

		/// <summary>
		/// Formatters are built with US symbols so output does not vary with the host culture. They
		/// are per-exporter fields, so one exporter must not be shared across threads.
		/// </summary>
		private SimpleDateFormat m_DateFormatter = new SimpleDateFormat("yyyy-MM-dd", new DateFormatSymbols(Masquerade.Util.Locale.US));
		private SimpleDateFormat m_DateTimeFormatter = new SimpleDateFormat("yyyy-MM-dd'T'HH:mm:ss", new DateFormatSymbols(Masquerade.Util.Locale.US));
		/// <summary>
		/// Fixed pattern with up to 25 fraction digits and never an exponent: 1.0E8 becomes
		/// "100000000.0", 0.5 stays "0.5". The XDS parser rejects scientific notation.
		/// </summary>
		private DecimalFormat m_DoubleFormatter = new DecimalFormat("0.0########################", new DecimalFormatSymbols(Masquerade.Util.Locale.US));

		/// <summary>
		/// Create an XDS Exporter operating on the given session, to the given document and context.
		/// </summary>
		/// <param name="sessionData">session data to export as XDS</param>
		/// <param name="sessionIO">session serializer context</param>
		/// <param name="filter">filter to apply to attribute instances prior to inclusion in the session xml document.  This filter is ignored
		/// if the attribute is referred to by a decision report.</param>
		public XDSExporter(SessionData sessionData, SessionIO sessionIO, XDSExporterAttributeInstanceFilter filter)
		{
			this.m_SessionData = sessionData;
			this.m_SessionIO = sessionIO;
			this.m_InclusionFilterSessionData = filter;
		}

		/// <summary>
		/// Generates the relational XML output for session data.
		/// This is the format used when passing session data into and out of the
		/// determinations engine.
		/// </summary>
		public void WriteSession(XMLWriter writer)
		{
			// Attribute order on the session element is xmlns first, then only the optional values
			// that are non-null.
			String sessionUuid = this.m_SessionData.GetSessionUuid();
			Date sessionDateTime = this.m_SessionData.GetSessionCurrentTime();

			List attrNames = new ArrayList();
			List attrValues = new ArrayList();

			attrNames.Add(SessionIO.attr_xmlns);
			attrValues.Add(SessionIO.Namespace);

			if (sessionDateTime != null)
			{
				attrNames.Add(SessionIO.attr_session_datetime);
				attrValues.Add(m_DateTimeFormatter.Format(sessionDateTime));
			}

			// only give uuid when exporting to server as it has an internal use and could confuse clients
			if (sessionUuid != null && this.m_SessionIO.GetIsOnServer())
			{
				attrNames.Add(SessionIO.attr_session_uuid);
				attrValues.Add(sessionUuid);
			}

			String sessionLocale = this.m_SessionData.GetLocale();
			if (sessionLocale != null)
			{
				attrNames.Add(SessionIO.attr_session_locale);
				attrValues.Add(sessionLocale);
			}

			String rulebase = this.m_SessionData.GetRulebase();
			if (rulebase != null)
			{
				attrNames.Add(SessionIO.attr_session_rulebase);
				attrValues.Add(rulebase);
			}

			if (this.m_SessionData.GetBuildTime() != null)
			{
				attrNames.Add(SessionIO.attr_session_build);
				attrValues.Add(this.m_SessionData.GetBuildTime());
			}

			// Names and values are added in pairs, so both arrays always have the same length and
			// index i of one matches index i of the other.
			string[] names = (String[])attrNames.ToArray(new String[attrNames.Size()]);
			string[] values = (String[])attrValues.ToArray(new String[attrValues.Size()]);
			writer.OpenElement(SessionIO.tag_session, names, values);

			// write each entity
			for (Iterator it = this.m_SessionData.GetEntityInstanceSets().Iterator(); it.HasNext(); )
			{
				EntityInstanceSetData entInstSet = (EntityInstanceSetData) it.Next();
				WriteEntityInstanceSet(entInstSet, writer);
			}

			// write each of the relationship sets
			for (Iterator it = this.m_SessionData.GetEntityInstanceSets().Iterator(); it.HasNext(); )
			{
				EntityInstanceSetData entInstSet = (EntityInstanceSetData) it.Next();
				WriteRelationships(entInstSet, writer);
			}

			writer.CloseElement(SessionIO.tag_session);
		}


		private void WriteEntityInstanceSet(EntityInstanceSetData entInstSet, XMLWriter writer)
		{
			string[] names = new String[] {SessionIO.attr_entityname};
			string[] values = new String[] {entInstSet.GetEntityName()};

			writer.OpenElement(SessionIO.tag_entity, names, values);

			for (Iterator it = entInstSet.GetEntityInstances().Iterator(); it.HasNext(); )
			{
				EntityInstanceData entInst = (EntityInstanceData) it.Next();
				WriteEntityInstance(entInst, writer);
			}

			writer.CloseElement(SessionIO.tag_entity);
		}


		private void WriteEntityInstance(EntityInstanceData entInst, XMLWriter writer)
		{
			writer.OpenElement(SessionIO.tag_instance, new String[] {SessionIO.attr_label}, new String[] {entInst.GetInstanceLabel()});

			Iterator it = entInst.GetAttributeInstances().Iterator();
			while (it.HasNext())
			{
				// classic relational end of things.  For attributes, we need to outout each AttributeInstance
				// as XML.
				AttributeInstanceData attrInst = (AttributeInstanceData) it.Next();
				WriteAttributeInstance(attrInst, writer);
			}

			writer.CloseElement(SessionIO.tag_instance);
		}

		private void WriteAttributeInstance(AttributeInstanceData attrInst, XMLWriter writer)
		{
			// this can be set in the case where a related decision report requires that an attribute instance be serialized as if it
			// were visible
			DecisionReportData relevantSavedReport = null;

			// Only on the server are decision reports attached. A matching report forces the
			// attribute to be written even when the inclusion filter would reject it.
			if (this.m_SessionIO.GetIsOnServer())
			{
				List relevantSavedReports = this.m_SessionData.GetDecisionReports();
				if (relevantSavedReports != null)
				{
					for (Iterator it = relevantSavedReports.Iterator(); it.HasNext(); )
					{
						DecisionReportData savedReport = (DecisionReportData) it.Next();
						if (IsReportRelevant(savedReport, attrInst))
						{
							relevantSavedReport = savedReport;
							// Only the first matching report is used; any later report for the
							// same attribute and instance is not written.
							break;
						}
					}
				}
			}

			if (relevantSavedReport == null)
			{
				// if the inclusion filter does not accept this attribute instance at all, return and do not serialize it.
				if (!m_InclusionFilterSessionData.Accept(attrInst))
				{
					return;
				}
			}

			Object value = attrInst.GetValue();

			// Server output carries inferred, text and question text for the client's display.
			// Other callers get only the id.
			if (this.m_SessionIO.GetIsOnServer())
			{
				writer.OpenElement(SessionIO.tag_attribute,
					new String[]{SessionIO.attr_attribute_id, SessionIO.attr_inferred, SessionIO.attr_text, SessionIO.attr_question_text},
					new String[]{attrInst.GetName(), Boolean.ToString(attrInst.IsInferred()), attrInst.GetText(), attrInst.GetQuestionText()});
			}
			else
			{
				writer.OpenElement(SessionIO.tag_attribute,
					new String[]{SessionIO.attr_attribute_id},
					new String[]{attrInst.GetName()});
			}

			// A temporal value is written as its first value plus one change-point element per
			// later change. Index 0 is the value from the start.
			if (value is TemporalValue)
			{
				TemporalValue tv = (TemporalValue) value;
				WriteAttributeValue(tv.GetValue(0), writer);
				WriteChangePoints(tv, writer);
			}
			else
			{
				WriteAttributeValue(value, writer);
			}

			if (relevantSavedReport != null)
			{
				WriteDecisionReport(relevantSavedReport, writer);
			}
			writer.CloseElement(SessionIO.tag_attribute);
		}

		/// <summary>
		/// Matches on report type, attribute name and owning instance label, so the same attribute
		/// on another instance never picks up this report.
		/// </summary>
		private static bool IsReportRelevant(DecisionReportData report, AttributeInstanceData attributeInstance)
		{
			return report.GetDecisionReportType() == DecisionReportNodeType.RBAttr &&
				attributeInstance.GetName().Equals(report.GetAttributeName()) &&
				attributeInstance.GetEntityInstance().GetInstanceLabel().Equals(report.GetEntityInstance().GetInstanceLabel());
		}

		private static bool IsReportRelevant(DecisionReportData report, RelationshipInstanceData relationship)
		{
			return report.GetDecisionReportType() == DecisionReportNodeType.Relationship &&
				relationship.GetEntityInstance().GetInstanceLabel().Equals(report.GetEntityInstance().GetInstanceLabel()) &&
				relationship.GetRelationshipName().Equals(report.GetRelationshipName());
		}

		private void WriteDecisionReport(DecisionReportData report, XMLWriter writer)
		{
			bool isRelation = report.GetDecisionReportType() == DecisionReportNodeType.Relationship;

			string[] names;
			string[] values;

			// Relevance bounds are written only when the report window is narrower than EARLIEST
			// to LATEST. A full window leaves both attributes out.
			if (report.GetRelevantStartDate() != ChangePointDate.EARLIEST ||
				report.GetRelevantEndDate() != ChangePointDate.LATEST)
			{
				names = new String[]
				            {
				                SessionIO.attr_show_hidden, SessionIO.attr_relevant_only, SessionIO.attr_base_only, SessionIO.attr_text,
				                SessionIO.attr_relevance_start, SessionIO.attr_relevance_end
				            };
				// show-hidden and base-only are always written as false; only relevant-only comes
				// from the report.
				values = new String[]
				             {
				                 Boolean.ToString(false),
				                 Boolean.ToString(report.GetRelevantOnly()),
				                 Boolean.ToString(false),
				                 isRelation ? report.GetEntityInstance().GetRelationshipInstance(report.GetRelationshipName()).GetText() : report.GetEntityInstance().GetAttributeInstance(report.GetAttributeName()).GetText(),
								 report.GetRelevantStartDate().ToString(),
								 report.GetRelevantEndDate().ToString()
				             };
			}
			else
			{
				names = new String[]
				            {
				                SessionIO.attr_show_hidden, SessionIO.attr_relevant_only, SessionIO.attr_base_only, SessionIO.attr_text
				            };
				values = new String[]
				             {
				                 Boolean.ToString(false),
				                 Boolean.ToString(report.GetRelevantOnly()),
				                 Boolean.ToString(false),
				                 isRelation ? report.GetEntityInstance().GetRelationshipInstance(report.GetRelationshipName()).GetText() : report.GetEntityInstance().GetAttributeInstance(report.GetAttributeName()).GetText()
				             };
			}

			writer.OpenElement(SessionIO.tag_decision_report, names, values);
			WriteDecisionReportNode(report.GetRootNode(), writer);
			writer.CloseElement(SessionIO.tag_decision_report);
		}

		/// <summary>
		/// Writes the node, then recurses through its children depth-first, so the XML nesting
		/// mirrors the report tree. Deep trees mean deep recursion.
		/// </summary>
		private void WriteDecisionReportNode(DecisionReportNodeData node, XMLWriter writer)
		{
			DecisionReportNodeType nodeType = node.GetNodeType();

			ArrayList names = new ArrayList();
			ArrayList values = new ArrayList();

			names.Add(SessionIO.attr_instance);
			values.Add(node.GetEntityInstance().GetInstanceLabel());
			names.Add(SessionIO.attr_entity_of_decision);
			values.Add(node.GetEntityInstance().GetEntityInstanceSet().GetEntityName());

			// if this node represents a relationship in the rulebase
			if (nodeType == DecisionReportNodeType.Relationship)
			{
				names.Add(SessionIO.attr_relation);
				values.Add(node.GetRelationshipName());
				names.Add(SessionIO.attr_text);
				values.Add(node.GetRelationshipInstance().GetText());
			}
				// if this is a reference to an attribute
			else if (nodeType == DecisionReportNodeType.RBAttr)
			{
				names.Add(SessionIO.attr_attribute);
				values.Add(node.GetAttributeName());
				names.Add(SessionIO.attr_text);
				values.Add(node.GetAttributeInstance().GetText());
			}
			else
			{
				// this is an entity instance node
				names.Add(SessionIO.attr_text);
				// Entity instance nodes have no attribute or relationship of their own, so the
				// instance label is used as their text.
				values.Add(node.GetEntityInstance().GetInstanceLabel());
			}

			if (node.GetRelevanceStartDate() != ChangePointDate.EARLIEST ||
				node.GetRelevanceEndDate() != ChangePointDate.LATEST)
			{
				names.Add(SessionIO.attr_relevance_start);
				values.Add(node.GetRelevanceStartDate().ToString());
				names.Add(SessionIO.attr_relevance_end);
				values.Add(node.GetRelevanceEndDate().ToString());
			}

			String[] namesArr = new String[names.Size()];
			for (int i = 0; i < names.Size(); i++)
				namesArr[i] = (string)names.Get(i);

			String[] valuesArr = new String[values.Size()];
			for (int i = 0; i < values.Size(); i++)
				valuesArr[i] = (string)values.Get(i);

			writer.OpenElement(SessionIO.tag_decision_report_node, namesArr, valuesArr);

			Collection children = node.GetChildren();
			if (children != null)
			{
				// this node is a non-leaf node, so output each child
				for (Iterator iter = children.Iterator(); iter.HasNext(); )
				{
					DecisionReportNodeData child = (DecisionReportNodeData) iter.Next();
					WriteDecisionReportNode(child, writer);
				}
			}

			writer.CloseElement(SessionIO.tag_decision_report_node);
		}

		/// <summary>
		/// Writes out an attribute's value (as an XDS tag)
		/// </summary>
		private void WriteAttributeValue(Object value, XMLWriter writer)
		{
			// A null value means unknown, and Uncertain.INSTANCE means uncertain. Both are matched
			// before any type check, so neither reaches the exception at the end.
			if (value == null)
			{
				writer.WriteElement(SessionIO.tag_unknown_val, null);
			}
			else if (value == Uncertain.INSTANCE)
			{
				writer.WriteElement(SessionIO.tag_uncertain_val, null);
			}
			else if (value is String)
			{
				String text = (String) value;

				// Text that needs it is wrapped in CDATA; other text is written as an ordinary
				// element value.
				if (XMLUtilities.NeedsCDATA(text))
				{
					writer.OpenElement(SessionIO.tag_text_val);
					writer.WriteCData(text);
					writer.CloseElement(SessionIO.tag_text_val);
				}
				else
				{
					writer.WriteElement(SessionIO.tag_text_val, (String)value);
				}
			}
			else if (value is Boolean)
			{
				writer.WriteElement(SessionIO.tag_boolean_val, ((Boolean)value).BooleanValue() ? "true" : "false");
			}
			else if (value is Date)
			{
				// need to figure out if we just serialize out the date or if we serialize with time
				String formattedDate = m_DateTimeFormatter.Format((Date)value);

				// if the time is midnight, then we know it has no time component.  If we could create actual determs dates, then we might not have to do this, but
				// right now it is possible to have a date-val with a T000000 if the Date isn't actually setting the date.  It seems more important to preserve the
				// loose typing here when in doubt
				if (formattedDate.EndsWith("00:00:00"))
				{
					// got to re-output it in the date only format
					formattedDate = m_DateFormatter.Format((Date)value);
					writer.WriteElement(SessionIO.tag_date_val, formattedDate);
				}
				else
				{
					writer.WriteElement(SessionIO.tag_datetime_val, formattedDate);
				}
			}
			else if (value is DeterminationsEngineTimeOfDay)
			{
				writer.WriteElement(SessionIO.tag_time_val, HaleyDateFormat.FormatTime((DeterminationsEngineTimeOfDay)value));
			}
			else if (value is Double)
			{
				// going through the formatter because the double toString method will print things like 1.0E8.
				// we want 100000000.0.  Because the determs xml parser doesn't like scientific notation.
				writer.WriteElement(SessionIO.tag_number_val, m_DoubleFormatter.Format((Double)value));
			}
			else
			{
				// Any value type not handled above stops the export instead of being written with
				// an unknown tag.
				throw new IllegalArgumentException("Unable to write XML for type " + value.GetType());
			}
		}

		private void WriteChangePoints(TemporalValue tv, XMLWriter writer)
		{
			// note that the first change point is always the BOP, which we do not output with change point tags
			for (int i = 1; i < tv.Size(); i++)
			{
				Object val = tv.GetValue(i);

				// The date is written with ToString and not through the formatters, so it can
				// carry a soft date as-is.
				writer.OpenElement(
					SessionIO.tag_changepoint,
					new String[]{SessionIO.attr_changedate},
					new String[]{tv.GetDate(i).ToString()} // may be a softdate, which the server will handle since server uses toString to serialize dtes
					);

				// write out the date value
				WriteAttributeValue(val, writer);

				writer.CloseElement(SessionIO.tag_changepoint);
			}
		}

		/// <summary>
		/// Generate the relational XML output for all instances and relationships of an entity.
		/// </summary>
		/// <param name="entInstSet">instances for an entity</param>
		/// <param name="writer">writer to write into</param>
		private void WriteRelationships(EntityInstanceSetData entInstSet, XMLWriter writer)
		{
			// find the named of all the relationships the instances in this set have instances for
			HashSet names = new HashSet();
			for (Iterator it = entInstSet.GetEntityInstances().Iterator(); it.HasNext(); )
			{
				EntityInstanceData ei = (EntityInstanceData) it.Next();
				for (Iterator it2 = ei.GetRelationshipInstances().Iterator(); it2.HasNext(); )
				{
					RelationshipInstanceData ri = (RelationshipInstanceData) it2.Next();
					// Off the server, inferred relationships never create a relation set here. An inferred
					// instance of a name that also has a non-inferred instance is still written by
					// WriteRelationshipSet.
					if (!ri.IsInferred() || this.m_SessionIO.GetIsOnServer())
					{
						names.Add(ri.GetRelationshipName());
					}
				}
			}

			// sort the relationship names so they are always exported in the same order
			List sortList = Arrays.AsList(names.ToArray());

			// Sorting the names keeps the output order stable between runs, since HashSet
			// iteration order is not defined.
			Collections.Sort(sortList);

			// export each relationship set in sorted order
			for (Iterator it = sortList.Iterator(); it.HasNext(); )
			{
				String relationshipName = (String) it.Next();
				WriteRelationshipSet(entInstSet, relationshipName, writer);
			}
		}

		private void WriteRelationshipSet(EntityInstanceSetData entInstSet, String relationshipName, XMLWriter writer)
		{
			writer.OpenElement(SessionIO.tag_relation, new String[]{SessionIO.attr_relationname, SessionIO.attr_entityofrelation}, new String[]{relationshipName, entInstSet.GetEntityName()});

			for (Iterator it = entInstSet.GetEntityInstances().Iterator(); it.HasNext(); )
			{
				EntityInstanceData ei = (EntityInstanceData) it.Next();
				// Every instance in the set is asked for this relationship name, including
				// instances that only have it inferred.
				RelationshipInstanceData ri = ei.GetRelationshipInstance(relationshipName);
				WriteRelationshipInstance(ri, writer);
			}
			writer.CloseElement(SessionIO.tag_relation);
		}

		private void WriteRelationshipInstance(RelationshipInstanceData relInst, XMLWriter writer)
		{
			// Some decision reports may reference this relationship. If so, above and beyond the inclusion filter, this copy of the
			// relationship needs to be output as relevant.
			DecisionReportData relevantSavedReport = null;

			if (this.m_SessionIO.GetIsOnServer())
			{
				List relevantSavedReports = this.m_SessionData.GetDecisionReports();
				if (relevantSavedReports != null)
				{
					for (Iterator it = relevantSavedReports.Iterator(); it.HasNext(); )
					{
						DecisionReportData savedReport = (DecisionReportData) it.Next();
						if (IsReportRelevant(savedReport, relInst))
						{
							relevantSavedReport = savedReport;
							break;
						}
					}
				}
			}

			if (relevantSavedReport == null)
			{
				// if the inclusion filter does not accept this attribute instance at all, return and do not serialize it.
				if (!m_InclusionFilterSessionData.Accept(relInst))
				{
					return;
				}
			}

			// determine the state of the relationship
			String relationshipState;
			// Unknown is checked before uncertain, so an instance that reports both is written as
			// unknown.
			if (relInst.IsUnknown())
			{
				relationshipState = SessionIO.state_unknown;
			}
			else if (relInst.IsUncertain())
			{
				relationshipState = SessionIO.state_uncertain;
			}
			else
			{
				relationshipState = SessionIO.state_known;
			}

			if (this.m_SessionIO.GetIsOnServer())
			{
				writer.OpenElement(SessionIO.tag_relationship,
					new String[]{SessionIO.attr_source, SessionIO.attr_inferred, SessionIO.attr_user_set, SessionIO.attr_state},
					new String[]{relInst.GetEntityInstance().GetInstanceLabel(), Boolean.ToString(relInst.IsInferred()), Boolean.ToString(relInst.IsUserSet()), relationshipState});
			}
			else
			{
				writer.OpenElement(SessionIO.tag_relationship,
					new String[]{SessionIO.attr_source, SessionIO.attr_state},
					new String[]{relInst.GetEntityInstance().GetInstanceLabel(), relationshipState});
			}

			// add the targets of the relationship
			if (relInst.IsUnknown() && this.m_SessionIO.GetIsOnServer())
			{
				writer.OpenElement(SessionIO.XmlKnownTargetsElement);
				for (Iterator iter = relInst.GetKnownTargets().Iterator(); iter.HasNext(); )
				{
					WriteRelationshipTarget(writer, (EntityInstanceData) iter.Next());
				}
				writer.CloseElement(SessionIO.XmlKnownTargetsElement);
				writer.OpenElement(SessionIO.XmlKnownNotTargetsElement);
				for (Iterator iter = relInst.GetKnownNotTargets().Iterator(); iter.HasNext(); )
				{
					WriteRelationshipTarget(writer, (EntityInstanceData) iter.Next());
				}
				writer.CloseElement(SessionIO.XmlKnownNotTargetsElement);
			}
			else if (!relInst.IsUncertain())
			{
				List targets = relInst.GetTargets();
				for (Iterator iter = targets.Iterator(); iter.HasNext(); )
				{
					WriteRelationshipTarget(writer, (EntityInstanceData) iter.Next());
				}
			}

			// if this is a rel that has relevant decision reports, output this info
			if (relevantSavedReport != null)
			{
				WriteDecisionReport(relevantSavedReport, writer);
			}
			writer.CloseElement(SessionIO.tag_relationship);
		}

		private void WriteRelationshipTarget(XMLWriter writer, EntityInstanceData target)
		{
			writer.WriteElement(
				SessionIO.tag_target,
				new String[]{SessionIO.attr_ref},
				new String[]{target.GetInstanceLabel()},
				null);
		}
	}
}
