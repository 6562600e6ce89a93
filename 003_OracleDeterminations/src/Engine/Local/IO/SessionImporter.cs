using System.Globalization;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Engine.Util;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Stream;

namespace Oracle.Determinations.Engine.Local.IO
{
	/// <summary>
	/// Responsible for reading in session data from an xml input stream. The
	/// xml input stream is assumed to be aligned to the start of an element.
	/// </summary>
	public sealed class SessionImporter
	{
		// Constants.
		private const string UNRECOGNISED_ELEMENT_MESSAGE = "Unrecognised XML element {0}.";

		// Instance fields.
		private readonly List m_Relationships;

		public SessionImporter()
		{
			m_Relationships = new ArrayList();
		}

		/// <summary>
		/// Read the session information from the input stream. 
		/// The <code>reader</code> must be advanced to a start tag 
		/// before this method is called, and will be on an end tag 
		/// when the method returns.
		/// </summary>
		/// <param name="reader">The XML input stream to read the session data from.</param>
		/// <param name="session">Session to populate with instance data</param>
		/// <exception cref="XMLStreamException">on error or unexpected element.</exception>
		public void ReadSessionData(XMLStreamReader reader, Session session)
		{
			try
			{
				int eventType = reader.GetEventType();
				// Every top-level start tag other than the session data element is rejected, so a
				// stream holds exactly this one root; text, comments and end tags between are
				// stepped over by Next().
				while (eventType != XMLStreamConstants.END_DOCUMENT)
				{
					if (eventType == XMLStreamConstants.START_ELEMENT)
					{
						if (reader.GetLocalName().Equals(Schema.EL_SESSION_DATA))
						{
							ReadRootEntity(reader, session);
							CheckEndTag(reader, Schema.EL_SESSION_DATA);

							// The entire session has been read. It is now time to
							// resolve the relationship targets and add them.
							ResolveRelationships(session);
						}
						else
						{
							throw new XMLStreamException(
								MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, reader.GetLocalName()));
						}
					}
					eventType = reader.Next();
				}
			}
			finally
			{
				// Pending links are dropped even when parsing throws, so a failed import leaves
				// nothing behind to leak into the next call on this importer.
				m_Relationships.Clear();
			}
		}

		/// <summary>
		/// Every target ID must resolve to an existing instance or the whole import fails; a link
		/// with no target IDs is still set, with an empty target list.
		/// </summary>
		private void ResolveRelationships(Session s)
		{
			int n = m_Relationships.Size();
			for (int i = 0; i < n; i++)
			{
				RelationshipData data = (RelationshipData)m_Relationships.Get(i);
				Relationship r = data.GetRelationship();
				EntityInstance ei = data.GetSource();

				Entity t = r.GetTargetEntity();
				List targets = new ArrayList(data.GetTargets().Size());

				List targetIDs = data.GetTargets();
				int m = targetIDs.Size();
				for (int j = 0; j < m; j++)
				{
					string id = (string)targetIDs.Get(j);
					EntityInstance targetEI;

					// A global entity has a single instance, so the stored ID is ignored and that
					// one instance is used.
					if (t.IsGlobal())
					{
						targetEI = t.GetEntityInstance(s);
					}
					else
					{
						targetEI = t.GetEntityInstance(s, id);
					}

					if (targetEI == null)
					{
						throw new XMLStreamException(
							MessageFormat.Format(
								"Cannot find target entity instance {0} in entity {1}",
								id, t.GetName()));
					}

					targets.Add(targetEI);
				}

				// Called once per saved link, in document order.
				r.SetInstance(ei, targets);
			} // end for
		} // method ResolveRelationships

		/// <summary>
		/// The reader must be at a start tag when this method is called. 
		/// On non-exceptional return, the reader will be at an end tag.
		/// </summary>
		/// <param name="reader">XML input stream</param>
		/// <param name="session">Session</param>
		/// <exception cref="XMLStreamException">on error or unexpected element</exception>
		private void ReadRootEntity(XMLStreamReader reader, Session session)
		{
			// Each loop step leaves the reader on the end tag of the child just handled, so
			// NextTag() moves to the next sibling or to the parent's end tag.
			int eventType = reader.NextTag();
			Rulebase rbase = session.GetRulebase();

			while (eventType != XMLStreamConstants.END_ELEMENT)
			{
				if (Schema.EL_ENTITY.Equals(reader.GetLocalName()))
				{
					string entityID = reader.GetAttributeValue(null, Schema.ATT_ID);
					Entity ent = rbase.GetGlobalEntity();
					// Only the global entity may appear at the root; any other entity name fails
					// the import.
					if (ent.GetName().Equals(entityID))
					{
						ReadGlobalEntityInstance(reader, ent, session);
						CheckEndTag(reader, Schema.EL_ENTITY);
					}
					else
					{
						throw new XMLStreamException("The root entity should be the global entity");
					}
				}
				else
				{
					throw new XMLStreamException(
						MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, reader.GetLocalName()));
				}
				eventType = reader.NextTag();
			} // end while
		} // method ReadRootEntity

		private void ReadGlobalEntityInstance(XMLStreamReader reader, Entity ent, Session session)
		{
			int eventType = reader.NextTag();
			while (eventType != XMLStreamConstants.END_ELEMENT)
			{
				if (Schema.EL_INSTANCE.Equals(reader.GetLocalName()))
				{
					string id = reader.GetAttributeValue(null, Schema.ATT_ID);
					EntityInstance globalEI = session.GetGlobalEntityInstance();
					if (!globalEI.GetName().Equals(id))
					{
						// This may seem like a strange thing to do
						// but if the session is a RemoteSession then
						// the name of the global instance is random
						// and may need to be reset to the instance 
						// ID in the XML message.
						globalEI.SetName(id);
					}
					// More than one instance element replaces the global instance's name and data
					// in turn; the last one read wins.
					ReadInstanceData(reader, ent, globalEI);
					CheckEndTag(reader, Schema.EL_INSTANCE);
				}
				else
				{
					throw new XMLStreamException(
						MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, reader.GetLocalName()));
				}
				eventType = reader.NextTag();
			}
		} // method ReadGlobalEntityInstance

		/// <summary>
		/// Instances are matched by ID; a missing one is created under parentEI, and one found
		/// under another parent is deleted and recreated here, which discards any values it already
		/// held.
		/// </summary>
		private void ReadChildEntityInstances(XMLStreamReader reader, Entity ent, EntityInstance parentEI)
		{
			Session session = parentEI.GetSession();
			int eventType = reader.NextTag();
			while (eventType != XMLStreamConstants.END_ELEMENT)
			{
				if (Schema.EL_INSTANCE.Equals(reader.GetLocalName()))
				{
					string id = reader.GetAttributeValue(null, Schema.ATT_ID);
					EntityInstance childEI;

					if (ent.IsGlobal())
					{
						childEI = ent.GetEntityInstance(session);
					}
					else
					{
						childEI = ent.GetEntityInstance(session, id);
					}

					if (childEI == null)
					{
						// The name must be set so that the known entities are rebuilt correctly
						// when this session is reloaded.
						childEI = session.CreateEntityInstance(ent, parentEI);

						// This is assumed to also be a known child instance. It must be set
						// else the known entities are not added correctly on reloading.
						childEI.SetName(id);
					}
					else if (childEI.GetContainingEntityInstance() != parentEI)
					{
						// The contained instance is in the wrong place - move it to
						// being a child of the parent entity instance.
						session.DeleteEntityInstance(childEI);
						childEI = session.CreateEntityInstance(ent, parentEI);
						childEI.SetName(id);
					}
					ReadInstanceData(reader, ent, childEI);
					CheckEndTag(reader, Schema.EL_INSTANCE);
				}
				else
				{
					throw new XMLStreamException(
						MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, reader.GetLocalName()));
				}
				eventType = reader.NextTag();
			}
		} // method ReadChildEntityInstances
		
		private void ReadInstanceData(XMLStreamReader reader, Entity ent, EntityInstance ei)
		{
			int eventType = reader.NextTag();
			while (eventType != XMLStreamConstants.END_ELEMENT)
			{
				if (Schema.EL_ATTRIBUTE.Equals(reader.GetLocalName()))
				{
					string attRuleName = reader.GetAttributeValue(null, Schema.ATT_ID);
					string inferredFlag = reader.GetAttributeValue(null, Schema.ATT_INFERRED_FLAG);
					// Inferred values are skipped; rules derive them again, so only user-entered
					// values are restored.
					if (Schema.BOOLEAN_TRUE.Equals(inferredFlag))
					{
						SkipInnerXML(reader);
					}
					else
					{
						RBAttr attr = ent.GetAttribute(attRuleName);
						if (attr == null)
						{
							throw new XMLStreamException(
								MessageFormat.Format(
									"Cannot find attribute {0} in entity {1}",
									attRuleName, ent.GetName()));
						}
						ReadAttributeValue(reader, attr, ei);
					}
					CheckEndTag(reader, Schema.EL_ATTRIBUTE);
				}
				else if (Schema.EL_RELATIONSHIP.Equals(reader.GetLocalName()))
				{
					string relRuleName = reader.GetAttributeValue(null, Schema.ATT_ID);
					string isKnown = reader.GetAttributeValue(null, Schema.ATT_KNOWN);
					string userSet = reader.GetAttributeValue(null, Schema.ATT_USER_SET);

					// Only user set relationships need reloading. Those that 
					// are set by rules will be reevaluated on the next 
					// session access. (It is assumed this is OK!)
					if (Schema.BOOLEAN_FALSE.Equals(userSet) || Schema.BOOLEAN_FALSE.Equals(isKnown))
					{
						SkipInnerXML(reader);
					}
					else
					{
						Relationship rel = ent.GetRelationship(relRuleName);
						if (rel == null)
						{
							throw new XMLStreamException(
								MessageFormat.Format(
									"Cannot find relationship {0} in entity {1}",
									relRuleName, ent.GetName()));
						}
						ReadKnownRelationship(reader, rel, ei);
					}
					CheckEndTag(reader, Schema.EL_RELATIONSHIP);
				}
				else if (Schema.EL_ENTITY.Equals(reader.GetLocalName()))
				{
                    string entityID = reader.GetAttributeValue(null, Schema.ATT_ID);
                    string complete = reader.GetAttributeValue(null, Schema.ATT_COMPLETE);
                    Entity childEnt = ent.GetRulebase().GetEntity(entityID);
                    // Containment counts as complete unless the flag is explicitly "false"; an
                    // absent flag means complete.
                    bool isComplete = !Schema.BOOLEAN_FALSE.Equals(complete);
                    string inferredFlag = reader.GetAttributeValue(null, Schema.ATT_INFERRED_FLAG);

                    if (Schema.BOOLEAN_TRUE.Equals(inferredFlag))
                    {
                        // The containment will be re-evaluated on next access() so
                        // we don't want to import it, we just want to read past the end
                        // and ignore it.
                        SkipInnerXML(reader);
                    }
                    else
                    {
                        // The child entity must be declared directly under this entity in the
                        // rulebase, otherwise the saved tree does not match it.
                        if (childEnt == null || childEnt.GetParentEntity() != ent)
                        {
                            throw new XMLStreamException(
                                MessageFormat.Format(
                                    "Invalid child entity {0} for parent entity {1}",
                                    entityID, ent.GetName()));
                        }
                        ReadChildEntityInstances(reader, childEnt, ei);
                        // Marked only after the child instances are read, so the completeness flag
                        // applies to the full loaded set.
                        ei.MarkContainmentComplete(isComplete, childEnt);
                    }

					CheckEndTag(reader, Schema.EL_ENTITY);
				}
				else
				{
					throw new XMLStreamException(
						MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, reader.GetLocalName()));
				}
				eventType = reader.NextTag();
			} // end while
		} // method ReadInstanceData

		private static void ReadAttributeValue(XMLStreamReader reader, RBAttr attr, EntityInstance ei)
		{
			int eventType = reader.NextTag();
			List changePoints = null;
			object valueObj = null;

			while (eventType != XMLStreamConstants.END_ELEMENT)
			{
				string localName = reader.GetLocalName();
				// A plain value and change points may both appear; if several plain values occur,
				// the last one wins.
				if (IsAttributeValue(localName))
				{
					valueObj = ReadObjectXml(reader);
				}
				else if (Schema.EL_CHANGE_POINT.Equals(localName))
				{
					ChangePointDate date = new ChangePointDate(reader.GetAttributeValue(null, Schema.ATT_DATE));
					// Moves onto the value element; after ReadObjectXml the next NextTag() lands
					// on the change point's end tag, which is then checked.
					reader.NextTag();
					object val = ReadObjectXml(reader);
					if (changePoints == null)
					{
						changePoints = new ArrayList(3);
					}
					changePoints.Add(new ChangePoint(date, val));
					reader.NextTag();
					CheckEndTag(reader, Schema.EL_CHANGE_POINT);
				}
				else
				{
					throw new XMLStreamException(MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, localName));
				}

				eventType = reader.NextTag();
			}

			// Any change point makes the value temporal, with valueObj as the base; without one
			// the plain value, possibly null for unknown, is set directly.
			if (changePoints != null)
			{ 
				attr.SetValue(ei, new TemporalValue(valueObj, changePoints));
			}
			else
			{
                attr.SetValue(ei, valueObj);
			}
		}
		
		private void ReadKnownRelationship(XMLStreamReader reader, Relationship rel, EntityInstance ei)
		{
			int eventType = reader.NextTag();
			while (eventType != XMLStreamConstants.END_ELEMENT)
			{
				string localName = reader.GetLocalName();
                if (Schema.EL_KNOWN_TARGETS.Equals(localName))
				{
					// Don't add targets as we're still parsing data - 
					// they may refer to instances that don't exist yet.
					List targetIDs = new ArrayList(3);
					eventType = reader.NextTag();
					while (eventType != XMLStreamConstants.END_ELEMENT)
					{
						if (Schema.EL_TARGET.Equals(reader.GetLocalName()))
						{
							string instanceID = reader.GetAttributeValue(null, Schema.ATT_INSTANCE_ID);
							targetIDs.Add(instanceID);
							// A target must hold no child elements; SkipToEndElement fails on one.
							SkipToEndElement(reader);
							CheckEndTag(reader, Schema.EL_TARGET);
						}
						else
						{
							throw new XMLStreamException(MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, reader.GetLocalName()));
						}
						eventType = reader.NextTag();
					}

					// Construct a RelationshipData object and add it to the
					// list. When the session has been completely read in then
					// the RelationshipData will be resolved into actual
					// Relationship objects and added to the instances.
					m_Relationships.Add(new RelationshipData(rel, ei, targetIDs));
					CheckEndTag(reader, Schema.EL_KNOWN_TARGETS);
				}
                else if (Schema.EL_KNOWN_NOT_TARGETS.Equals(localName))
				{
					// This is just a presentation layer optimisation and offers
					// nothing over the known targets lists so we skip it.
					SkipInnerXML(reader);
				}
				else
				{
					throw new XMLStreamException(MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, localName));
				}
				eventType = reader.NextTag();
			} // end while
		} // method ReadKnownRelationship

		private static bool IsAttributeValue(string localName)
		{
			return Schema.EL_UNKNOWN.Equals(localName) ||
					Schema.EL_UNCERTAIN.Equals(localName) ||
					Schema.EL_NUMBER.Equals(localName) ||
					Schema.EL_CURRENCY.Equals(localName) ||
					Schema.EL_BOOLEAN.Equals(localName) ||
					Schema.EL_DATE.Equals(localName) ||
					Schema.EL_DATETIME.Equals(localName) ||
					Schema.EL_TIME.Equals(localName) ||
					Schema.EL_TEXT.Equals(localName);
		}
		
		private static object ReadObjectXml(XMLStreamReader reader)
		{
			object val;
			int eventType = reader.GetEventType();
			// Called positioned on an end tag means no value, which reads as unknown (null).
			if (eventType != XMLStreamConstants.END_ELEMENT)
			{
				string localName = reader.GetLocalName();
				if (localName.Equals(Schema.EL_UNKNOWN))
				{
					val = null;
					reader.Next();
				}
				else if (localName.Equals(Schema.EL_UNCERTAIN))
				{
					val = Uncertain.INSTANCE;
					reader.Next();
				}
				else if (localName.Equals(Schema.EL_NUMBER) || localName.Equals(Schema.EL_CURRENCY))
				{
                    // This must use the invariant culture number format as XML always uses '.' as the decimal point.
					val = new Double(Double.ParseDouble(GetElementText(reader), NumberFormatInfo.InvariantInfo));
				}
				else if (localName.Equals(Schema.EL_BOOLEAN))
				{
					// Any text other than "true", in any case, reads as false, including empty
					// text.
					bool tf = ParseBoolean(GetElementText(reader));
					val = tf ? Boolean.TRUE : Boolean.FALSE;
				}
				else if (localName.Equals(Schema.EL_DATE))
				{
					string dateString = GetElementText(reader);
					try
					{
						val = HaleyDateFormat.ParseDate(dateString);
					}
					catch (IllegalArgumentException iae)
					{
						throw new XMLStreamException(
							MessageFormat.Format("Failed to parse ''{0}'' as a date in XML", dateString), iae);
					}
				}
				else if (localName.Equals(Schema.EL_DATETIME))
				{
					string dateString = GetElementText(reader);
					try
					{
						val = HaleyDateFormat.Parse(dateString);
					}
					catch (IllegalArgumentException iae)
					{
						throw new XMLStreamException(
							MessageFormat.Format("Failed to parse ''{0}'' as a datetime in XML", dateString), iae);
					}
				}
				else if (localName.Equals(Schema.EL_TIME))
				{
					string time = GetElementText(reader);
					try
					{
						val = HaleyDateFormat.ParseTime(time);
					}
					catch (IllegalArgumentException iae)
					{
						throw new XMLStreamException(
							MessageFormat.Format("Failed to parse ''{0}'' as a time in XML", time), iae);
					}
				}
				else if (localName.Equals(Schema.EL_TEXT))
				{
					val = GetElementText(reader);
				}
				else
				{
					throw new XMLStreamException(
						MessageFormat.Format("Unable to read XML Object of type {0}", localName));
				}
			}
			else
			{
				val = null;
			}
			return val;
		}
		
		/// <summary>
		/// Called when expecting a start tag - any start tags will cause
		/// SkipInnerXML to be called until an end tag is reached.
		/// </summary>
		private static void SkipInnerXML(XMLStreamReader reader)
		{
			int nOpenTags = 1;
			while (nOpenTags > 0)
			{
				int eventType = reader.Next();
				if (eventType == XMLStreamConstants.START_ELEMENT)
				{
					nOpenTags++;
				}
				else if (eventType == XMLStreamConstants.END_ELEMENT)
				{
					nOpenTags--;
				}
			}
		}
		
		/// <summary>
		/// Accepts only text or other non-element events before the end tag.
		/// </summary>
		private static void SkipToEndElement(XMLStreamReader reader)
		{
			int eventType = reader.NextTag();
			while (eventType != XMLStreamConstants.END_ELEMENT)
			{
				if (eventType == XMLStreamConstants.START_ELEMENT)
				{
					throw new XMLStreamException(
						MessageFormat.Format("Unexpectedly encountered element {0} in XML", reader.GetLocalName()));
				}
				eventType = reader.Next();
			}
		}
		
		/// <summary>
		/// Guards the position contract every reader method relies on: each must finish on its own
		/// element's end tag.
		/// </summary>
		private static void CheckEndTag(XMLStreamReader reader, string expectedEndTag)
		{
			if (reader.GetEventType() != XMLStreamConstants.END_ELEMENT)
			{
				throw new XMLStreamException("Failure in XML parser - not correctly positioned at the end of an element");
			}
			if (!reader.GetLocalName().Equals(expectedEndTag))
			{
				throw new XMLStreamException(
					MessageFormat.Format("Failure in XML parser - not correctly positioned at the end of the ''{0}'' element", expectedEndTag));
			}
		}
		
		/// <summary>
		/// Return the text content of an element in the stream.
		/// Assumes the stream is pointing to a START_ELEMENT event.
		/// @return text content of the element.
		/// Will return the empty string if there is no text within the element.
		/// </summary>
		private static string GetElementText(XMLStreamReader reader)
		{
			StringBuffer text = new StringBuffer();
			bool go = true;
			do
			{
				int eventType = reader.Next();
                switch (eventType)
                {
                    case XMLStreamConstants.CHARACTERS:
                    case XMLStreamConstants.CDATA:
                    case XMLStreamConstants.SPACE:
                        text.Append(reader.GetText());
                        break;
                    case XMLStreamConstants.START_ELEMENT:
                    // Text content may not contain nested elements.
                    case XMLStreamConstants.START_DOCUMENT:
                        throw new XMLStreamException("Unexpected start element encountered. Expected text.");
                    case XMLStreamConstants.END_ELEMENT:
                    // Stops on the element's end tag, leaving the reader there; no text at all
                    // gives "".
                    case XMLStreamConstants.END_DOCUMENT:
                        go = false;
                        break;
                }
			}
			while (go);
			return text.ToString();
		}
		
		private static bool ParseBoolean(string name)
		{
			return JavaString.EqualsIgnoreCase("true", name);
		}

		private sealed class RelationshipData
		{
			private readonly Relationship rel;
			private readonly EntityInstance source;
			private readonly List targets;
			
			public RelationshipData(Relationship rel, EntityInstance source, List targets)
			{
				this.rel = rel;
				this.source = source;
				this.targets = targets;
			}

			public Relationship GetRelationship()
			{
				return rel;
			}

			public EntityInstance GetSource()
			{
				return source;
			}

			public List GetTargets()
			{
				return targets;
			}
		}
	}
}
