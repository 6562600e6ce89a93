/*
 * Imports a session from a streamed XML document in two phases. The reading methods walk the
 * element tree with a pull reader and record entities, instances, attribute values and
 * relationships in private holder objects kept in m_SessionData. Only after the root element has
 * been read does ResolveDataModel turn those records into engine entity instances, attribute
 * values and relationship values on the given Session. Containment is rebuilt first by linking
 * each instance record to its parent record, so that instances can be created parent-first. Each
 * reading method starts on an element and must leave the reader on that element's end tag, which
 * CheckEndTag verifies after every nested read; the records are cleared when ReadSessionData
 * returns or throws.
 */
using System.Globalization;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Engine.Util;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Stream;

namespace Oracle.Determinations.Engine.Local.IO {
    /// <summary>
    /// Holds the scratch model between reading and resolving. An instance can read several
    /// documents one after another because ReadSessionData clears that model on exit, but calls on
    /// one instance must not overlap, since they share it.
    /// </summary>
    public sealed class LegacySessionImporter {
        /// <summary>
        /// Format pattern used for every element name the readers do not accept; {0} receives the
        /// local name.
        /// </summary>
        private const string UNRECOGNISED_ELEMENT_MESSAGE = "Unrecognised XML element {0}.";

        /// <summary>
        /// Collects everything read from the current document. The Read methods fill it,
        /// ResolveContainment and ResolveDataModel consume it, and ReadSessionData's finally block
        /// empties it.
        /// </summary>
        private readonly LegacySessionData m_SessionData;

        public LegacySessionImporter() {
            m_SessionData = new LegacySessionData();
        }

        /// <summary>
        /// Entry point. Scans events until the end of the document, and a start element named
        /// "session" or "session-data" is treated as the root; both spellings are handled
        /// identically. Any other start element reaching this loop throws. The session's rulebase
        /// supplies the entity, attribute and relationship definitions used for every lookup.
        /// </summary>
        public void ReadSessionData(XMLStreamReader reader, Session session) {
            try {
                for (int eventType = reader.GetEventType(); eventType != XMLStreamConstants.END_DOCUMENT; eventType = reader.Next()) {
                    if (eventType == XMLStreamConstants.START_ELEMENT) {
                        if ("session".Equals(reader.GetLocalName())) {
                            Rulebase rulebase = session.GetRulebase();
                            // ReadEntity consumes all children of the root and returns on the
                            // root's end tag, which CheckEndTag then confirms. Resolution waits
                            // until the whole root has been read, so that containment can be
                            // rebuilt from every recorded relationship before any instance is
                            // created.
                            ReadEntity(reader, rulebase);
                            CheckEndTag(reader, "session");
                            ResolveDataModel(rulebase, session);
                        } else if ("session-data".Equals(reader.GetLocalName())) {
                            Rulebase rulebase = session.GetRulebase();
                            ReadEntity(reader, rulebase);
                            CheckEndTag(reader, "session-data");
                            ResolveDataModel(rulebase, session);
                        } else {
                            throw new XMLStreamException(MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, reader.GetLocalName()));
                        }
                    }
                }
            } finally {
                // Runs on success and on any exception, so a failed import leaves no records
                // behind for the next call. Clear only empties the scratch lists and does not
                // touch the Session.
                m_SessionData.Clear();
            }
        }

        /// <summary>
        /// Applies the recorded data to the session in three passes. The first finds or creates
        /// every instance and sets its attributes, the second flags containments recorded as
        /// collected, and the third sets ordinary relationships. The later passes need every
        /// instance to exist, so this order matters.
        /// </summary>
        private void ResolveDataModel(Rulebase r, Session s) {
            // Must run first, because it sets each instance record's parent, and the first pass
            // below needs that parent to create a child instance in the right place.
            ResolveContainment();

            // Entities are visited in the rulebase's hierarchy order, so the parent lookup below
            // can find an instance that was already created for a parent entity.
            List sortedEntities = r.GetEntitiesSortedByHierarchy();
            int sortedSize = sortedEntities.Size();
            for (int i = 0; i < sortedSize; i++) {
                Entity ent = (Entity) sortedEntities.Get(i);
                // Entities with no element in the document are skipped. FindEntity returns the
                // first record with this name.
                LegacyEntityData entData = m_SessionData.FindEntity(ent.GetName());
                if (entData != null) {
                    List eInsts = entData.GetInstances();
                    int sizeEInst = eInsts.Size();
                    for (int j = 0; j < sizeEInst; j++) {
                        LegacyEntityInstanceData d = (LegacyEntityInstanceData) eInsts.Get(j);
                        // An instance that already exists in the session under this label (or the
                        // global instance) is reused and only has its attributes set. Otherwise a
                        // new one is created under the resolved parent, which is null when the
                        // record has no parent.
                        EntityInstance ei = ResolveEntityInstance(d, s);
                        EntityInstance parent = ResolveEntityInstance(d.GetParent(), s);
                        if (ei == null) {
                            ei = CreateEntityInstance(d, parent, s);
                        }
                        ResolveAttributes(d, ei);
                    }
                }
            }
            // Second pass. For each instance, every child group built by ResolveContainment whose
            // collected flag is set marks that containment as complete. Example: a group for
            // entity X created with collected true calls MarkContainmentComplete(true, X) on the
            // parent instance.
            for (int i = 0; i < sortedSize; i++) {
                Entity ent = (Entity) sortedEntities.Get(i);
                LegacyEntityData entData = m_SessionData.FindEntity(ent.GetName());
                if (entData != null) {
                    List eInsts = entData.GetInstances();
                    int sizeEInst = eInsts.Size();
                    for (int j = 0; j < sizeEInst; j++) {
                        LegacyEntityInstanceData d = (LegacyEntityInstanceData) eInsts.Get(j);
                        EntityInstance ei = ResolveEntityInstance(d, s);
                        List eChildren = d.GetChildren();
                        int sizeChild = eChildren.Size();
                        for (int k = 0; k < sizeChild; k++) {
                            LegacyEntityData childData = (LegacyEntityData) eChildren.Get(k);
                            // An instance that could not be resolved is skipped here without
                            // error, unlike in the relationship pass below, which throws.
                            if (childData.IsCollected() && ei != null) {
                                ei.MarkContainmentComplete(true, childData.GetEntity());
                            }
                        }
                    }
                }
            }

            // Third pass. Containment was already turned into parent links in the first pass and
            // inferred relationships are skipped, so only stored relationships that are neither
            // inferred nor containment are set.
            List rels = m_SessionData.GetRelationships();
            for (int i = 0, isize = rels.Size(); i < isize; i++) {
                LegacyRelationshipData relData = (LegacyRelationshipData) rels.Get(i);
                Relationship rel = relData.GetRelationship();
                if (!rel.IsInferred() && !rel.IsContainmentRelationship()) {
                    LegacyEntityInstanceData source = relData.GetSource();
                    EntityInstance sourceInst = ResolveEntityInstance(source, s);
                    if (sourceInst == null) {
                        throw new XMLStreamException(MessageFormat.Format("Cannot find target entity instance {0} in entity {1}",
                            new string[]{source.GetInstanceName(), source.GetEntity().GetName()}));
                    }
                    // A state of "unknown" marks the relationship unknown for the source and
                    // ignores any targets. Any other state, including a missing one, sets the
                    // resolved target list, which may be empty.
                    if ("unknown".Equals(relData.GetState())) {
                        rel.SetUnknown(sourceInst);
                    } else {
                        List targetData = relData.GetTargets();
                        // Every target must resolve. One missing target aborts with an exception,
                        // after earlier relationships in the list have already been applied.
                        List resolvedTargets = new ArrayList(targetData.Size());
                        for (int j = 0, jsize = targetData.Size(); j < jsize; j++) {
                            LegacyEntityInstanceData target = (LegacyEntityInstanceData) targetData.Get(j);
                            EntityInstance resolvedTarget = ResolveEntityInstance(target, s);
                            if (resolvedTarget == null) {
                                throw new XMLStreamException(MessageFormat.Format("Cannot find target entity instance {0} in entity {1}",
                                    new string[]{target.GetInstanceName(), target.GetEntity().GetName()}));
                            }
                            resolvedTargets.Add(resolvedTarget);
                        }
                        rel.SetInstance(sourceInst, resolvedTargets);
                    }
                }
            }
        }

        /// <summary>
        /// Turns containment relationship records into a tree of instance records. For each
        /// primary-direction containment relationship, a new child group of the target entity is
        /// added to the source instance, and each target record gets the source as its parent. Then
        /// every instance of an entity directly below the global entity that still has no parent is
        /// attached to the first global instance.
        /// </summary>
        private void ResolveContainment() {
            List rels = m_SessionData.GetRelationships();
            for (int i = 0, isize = rels.Size(); i < isize; i++) {
                LegacyRelationshipData relData = (LegacyRelationshipData) rels.Get(i);
                Relationship rel = relData.GetRelationship();
                if (rel.IsContainmentRelationship() && rel.IsPrimaryDirection()) {
                    LegacyEntityInstanceData source = relData.GetSource();
                    List targetInsts = relData.GetTargets();

                    LegacyEntityData targetInfo = m_SessionData.FindEntity(rel.GetTargetEntity().GetName());
                    // Collected is true if the target entity's element said collected="true", or
                    // if the relationship state is anything other than "unknown". Example:
                    // collected absent and state absent gives true, while collected absent and
                    // state "unknown" gives false.
                    bool isCollected = targetInfo.IsCollected();
                    if (!isCollected) {
                        isCollected = !"unknown".Equals(relData.GetState());
                    }
                    // A fresh group is built for each relationship record instead of reusing the
                    // entity's own record, so the source instance lists only the targets of this
                    // relationship.
                    LegacyEntityData targetEntData = new LegacyEntityData(rel.GetTargetEntity(), isCollected);

                    for (int j = 0, jsize = targetInsts.Size(); j < jsize; j++) {
                        LegacyEntityInstanceData childData = (LegacyEntityInstanceData) targetInsts.Get(j);
                        targetEntData.AddInstance(childData);
                        // A target listed under several containment records ends up with the
                        // parent set by the last one processed.
                        childData.SetParent(source);
                    }

                    source.AddChild(targetEntData);
                }
            }
            // Looked up by the fixed name "global". Only the first recorded instance of it
            // receives the parentless children.
            LegacyEntityData globalData = m_SessionData.FindEntity("global");
            List globalInstances = globalData.GetInstances();
            if (!globalInstances.IsEmpty()) {
                LegacyEntityInstanceData globalInstance = (LegacyEntityInstanceData) globalInstances.Get(0);
                List allEntities = m_SessionData.GetEntities();
                for (int i = 0, isize = allEntities.Size(); i < isize; i++) {
                    LegacyEntityData eData = (LegacyEntityData) allEntities.Get(i);
                    // Selects only entities directly below the global entity. Deeper entities keep
                    // just the parents set from containment relationships.
                    if (!eData.GetEntity().IsGlobal() && eData.GetEntity().GetParentEntity().IsGlobal()) {
                        // FindChild compares entity references, so a group already added by a
                        // containment relationship from the global instance is reused and the
                        // extra instances are appended to it. Otherwise a new group marked
                        // collected is created.
                        LegacyEntityData globalChildData = globalInstance.FindChild(eData.GetEntity());
                        if (globalChildData == null) {
                            globalChildData = new LegacyEntityData(eData.GetEntity(), true);
                            globalInstance.AddChild(globalChildData);
                        }
                        List eInsts = eData.GetInstances();
                        for (int j = 0, jsize = eInsts.Size(); j < jsize; j++) {
                            LegacyEntityInstanceData childData = (LegacyEntityInstanceData) eInsts.Get(j);
                            // Instances already given a parent by a containment relationship are
                            // left in place, so no instance is listed twice.
                            if (childData.GetParent() == null) {
                                childData.SetParent(globalInstance);
                                globalChildData.AddInstance(childData);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a record to an existing engine instance, or to null. A null record, such as the
        /// parent of a record that has none, gives null.
        /// </summary>
        private EntityInstance ResolveEntityInstance(LegacyEntityInstanceData data, Session s) {
            if (data == null) {
                return null;
            }
            Entity ent = data.GetEntity();
            EntityInstance ei;
            if (ent.IsGlobal()) {
                // The global entity's instance is fetched from the session without a name, and it
                // is renamed to the recorded label when the two differ.
                ei = ent.GetEntityInstance(s);
                if (ei != null && !ei.GetName().Equals(data.GetInstanceName())) {
                    ei.SetName(data.GetInstanceName());
                }
            } else {
                // Only look up by name as we do not yet have the parent.
                ei = ent.GetEntityInstance(s, data.GetInstanceName());
            }
            return ei;
        }

        /// <summary>
        /// Creates the instance under parentEI and gives it the label from the document, so the
        /// name-based lookups in the later passes can find it.
        /// </summary>
        private EntityInstance CreateEntityInstance(LegacyEntityInstanceData data, EntityInstance parentEI, Session s) {
            EntityInstance ei = s.CreateEntityInstance(data.GetEntity(), parentEI);
            ei.SetName(data.GetInstanceName());
            return ei;
        }

        /// <summary>
        /// Sets each stored attribute value on the engine instance in document order. A record with
        /// no attribute definition is skipped.
        /// </summary>
        private void ResolveAttributes(LegacyEntityInstanceData data, EntityInstance ei) {
            List attrs = data.GetAttributes();
            for (int j = 0, jsize = attrs.Size(); j < jsize; j++) {
                LegacyAttributeData attrData = (LegacyAttributeData) attrs.Get(j);
                RBAttr attr = attrData.GetAttribute();
                if (attr != null) {
                    attr.SetValue(ei, attrData.GetValue());
                }
            }
        }

        /// <summary>
        /// Reads the children of the root. "entity" and "ent-set" are two spellings of an entity
        /// element, and "relation" and "rel-set" are two spellings of a relationship element; each
        /// pair differs only in which XML attribute holds the name. Each child is read completely
        /// and checked to end on its own end tag before the next NextTag.
        /// </summary>
        private void ReadEntity(XMLStreamReader reader, Rulebase rulebase) {
            for (int eventType = reader.NextTag(); eventType != XMLStreamConstants.END_ELEMENT; eventType = reader.NextTag()) {
                if ("entity".Equals(reader.GetLocalName())) {
                    // An entity name that the rulebase does not know aborts the whole import.
                    string name = reader.GetAttributeValue(null, "name");
                    Entity ent = rulebase.GetEntity(name);
                    if (ent == null) {
                        throw new XMLStreamException(MessageFormat.Format("Cannot find entity {0}", new string[]{name}));
                    }
                    string collVal = reader.GetAttributeValue(null, "collected");
                    // A missing collected attribute means false; otherwise only a case-insensitive
                    // "true" gives true.
                    bool coll = collVal != null? ParseBoolean(collVal) : false;
                    LegacyEntityData eData = new LegacyEntityData(ent, coll);
                    // The entity is recorded before its instances are read. Relationship elements
                    // look up instances in these records as they are read, so entity elements must
                    // come before any relation that refers to their instances.
                    m_SessionData.AddEntity(eData);
                    ReadEntityInstances(reader, ent, eData);
                    CheckEndTag(reader, "entity");
                } else if ("ent-set".Equals(reader.GetLocalName())) {
                    string name = reader.GetAttributeValue(null, "entity");
                    Entity ent = rulebase.GetEntity(name);
                    if (ent == null) {
                        throw new XMLStreamException(MessageFormat.Format("Cannot find entity {0}", new string[]{name}));
                    }
                    string collVal = reader.GetAttributeValue(null, "collected");
                    bool coll = collVal != null? ParseBoolean(collVal) : false;
                    LegacyEntityData eData = new LegacyEntityData(ent, coll);
                    m_SessionData.AddEntity(eData);
                    ReadEntityInstances(reader, ent, eData);
                    CheckEndTag(reader, "ent-set");
                } else if ("relation".Equals(reader.GetLocalName())) {
                    string eName = reader.GetAttributeValue(null, "entity");
                    string rName = reader.GetAttributeValue(null, "name");
                    // The relation's own name is tried first, then a derived name. A relationship
                    // that cannot be resolved aborts the import.
                    Relationship rel = ResolveCanonicalRelationship(rulebase, eName, rName);
                    if (rel == null) {
                        throw new XMLStreamException(MessageFormat.Format("Cannot find relationship {0} in entity {1}", new string[]{rName, eName}));
                    }
                    ReadRelationship(reader, rel);
                    CheckEndTag(reader, "relation");
                } else if ("rel-set".Equals(reader.GetLocalName())) {
                    string eName = reader.GetAttributeValue(null, "entity");
                    string rName = reader.GetAttributeValue(null, "relationship");
                    Relationship rel = ResolveCanonicalRelationship(rulebase, eName, rName);
                    if (rel == null) {
                        throw new XMLStreamException(MessageFormat.Format("Cannot find relationship {0} in entity {1}", new string[]{rName, eName}));
                    }
                    ReadRelationship(reader, rel);
                    CheckEndTag(reader, "rel-set");
                } else {
                    throw new XMLStreamException(MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, reader.GetLocalName()));
                }
            }
        }

        /// <summary>
        /// Looks up the relationship by name on the named entity, then tries a rewritten name. For
        /// a name ending in "_rev", "allinstancesof" is inserted after the first underscore, so
        /// "a_b_rev" becomes "a_allinstancesofb_rev". Any other name gets the prefix, so "owns"
        /// becomes "allinstancesofowns". Returns null if neither lookup succeeds.
        /// </summary>
        private Relationship ResolveCanonicalRelationship(Rulebase rulebase, string entityName, string relName) {
            Relationship rel = rulebase.GetRelationship(relName, entityName);
            if (rel == null) {
                // If not found, this may be a v9 session and the relationship may be the reverse
                // of the correct relationship. So try to look-up the reverse...
                if (relName.EndsWith("_rev")) {
                    int index = relName.IndexOf('_');
                    // A name that starts with an underscore has index 0 and is not rewritten, so
                    // it stays unresolved.
                    if (index > 0) {
                        string newRelName = JavaString.Substring(relName, 0, index + 1) + "allinstancesof" + relName.Substring(index + 1);
                        rel = rulebase.GetRelationship(newRelName, entityName);
                    }
                } else {
                    string newRelName = "allinstancesof" + relName;
                    rel = rulebase.GetRelationship(newRelName, entityName);
                }
            }
            return rel;
        }

        /// <summary>
        /// Reads the per-source entries of one relationship; "relationship" and "rel-inst" are
        /// equivalent spellings. Each entry names its source instance by label and carries a state
        /// string, which is stored without parsing.
        /// </summary>
        private void ReadRelationship(XMLStreamReader reader, Relationship rel) {
            for (int eventType = reader.NextTag(); eventType != XMLStreamConstants.END_ELEMENT; eventType = reader.NextTag()) {
                if ("relationship".Equals(reader.GetLocalName())) {
                    // The source must already be recorded as an instance of the relationship's
                    // source entity, found by the label in the source attribute.
                    LegacyEntityInstanceData source = m_SessionData.FindEntityInstance(rel.GetSourceEntity().GetName(), reader.GetAttributeValue(null, "source"));
                    string state = reader.GetAttributeValue(null, "state");
                    if (source == null) {
                        throw new XMLStreamException(MessageFormat.Format("Cannot find entity {0} instance {1}",
                            new string[]{rel.GetSourceEntity().GetName(), reader.GetAttributeValue(null, "source")}));
                    }
                    // The record is stored before its targets are read, so the targets are added
                    // to this same record.
                    LegacyRelationshipData relData = new LegacyRelationshipData(rel, source, state);
                    m_SessionData.AddRelationship(relData);
                    ReadKnownRelationship(reader, rel, relData);
                    CheckEndTag(reader, "relationship");
                } else if ("rel-inst".Equals(reader.GetLocalName())) {
                    LegacyEntityInstanceData source = m_SessionData.FindEntityInstance(rel.GetSourceEntity().GetName(), reader.GetAttributeValue(null, "source"));
                    string state = reader.GetAttributeValue(null, "state");
                    if (source == null) {
                        throw new XMLStreamException(MessageFormat.Format("Cannot find entity {0} instance {1}",
                            new string[]{rel.GetSourceEntity().GetName(), reader.GetAttributeValue(null, "source")}));
                    }
                    LegacyRelationshipData relData = new LegacyRelationshipData(rel, source, state);
                    m_SessionData.AddRelationship(relData);
                    ReadKnownRelationship(reader, rel, relData);
                    CheckEndTag(reader, "rel-inst");
                } else {
                    throw new XMLStreamException(MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, reader.GetLocalName()));
                }
            }
        }

        /// <summary>
        /// Reads the targets of one relationship entry. Targets may appear wrapped in known-targets
        /// or as bare target children, and known-not-targets is skipped entirely. The ref of every
        /// target must name a recorded instance of the target entity.
        /// </summary>
        private void ReadKnownRelationship(XMLStreamReader reader, Relationship rel, LegacyRelationshipData relData) {
            for (int eventType = reader.NextTag(); eventType != XMLStreamConstants.END_ELEMENT; eventType = reader.NextTag()) {
                string localName = reader.GetLocalName();
                if ("known-targets".Equals(localName)) {
                    LegacyEntityData targetEntity = m_SessionData.FindEntity(rel.GetTargetEntity().GetName());
                    if (targetEntity == null) {
                        throw new XMLStreamException(MessageFormat.Format("Cannot find target entity {0}",
                            new string[]{rel.GetTargetEntity().GetName()}));
                    }
                    // Walks the wrapped target elements, fetching the next tag explicitly after
                    // each one. The loop stops on the end tag of known-targets, which is checked
                    // afterwards.
                    eventType = reader.NextTag();
                    while (eventType != XMLStreamConstants.END_ELEMENT) {
                        if ("target".Equals(reader.GetLocalName())) {
                            string targetRef = reader.GetAttributeValue(null, "ref");
                            LegacyEntityInstanceData target = targetEntity.FindInstance(targetRef);
                            if (target == null) {
                                throw new XMLStreamException(MessageFormat.Format("Unknown target entity instance {0} of entity {1} for relationship {2}",
                                    new string[]{targetRef, targetEntity.GetEntity().GetName(), rel.GetName()}));
                            }
                            relData.AddTarget(target);
                            // A target element may not contain child elements; this moves the
                            // reader to its end tag.
                            SkipToEndElement(reader);
                            CheckEndTag(reader, "target");
                            eventType = reader.NextTag();
                        } else {
                            throw new XMLStreamException(MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, localName));
                        }
                    }
                    CheckEndTag(reader, "known-targets");
                } else if ("known-not-targets".Equals(localName)) {
                    // Negative targets are not imported. Skipping leaves the reader on the end tag
                    // of known-not-targets, so the loop's NextTag continues normally.
                    SkipInnerXML(reader);
                } else if ("target".Equals(localName)) {
                    string targetRef = reader.GetAttributeValue(null, "ref");
                    // Unlike the wrapped form, a target entity with no record gives a null lookup
                    // here, and so raises the unknown-target error.
                    LegacyEntityInstanceData target = m_SessionData.FindEntityInstance(rel.GetTargetEntity().GetName(), targetRef);
                    if (target == null) {
                        throw new XMLStreamException(MessageFormat.Format("Unknown target entity instance {0} of entity {1} for relationship {2}",
                            new string[]{targetRef, rel.GetTargetEntity().GetName(), rel.GetName()}));
                    }
                    relData.AddTarget(target);
                    SkipToEndElement(reader);
                    CheckEndTag(reader, "target");
                } else {
                    throw new XMLStreamException(MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, localName));
                }
            }
        }

        /// <summary>
        /// Reads the instances of one entity; "instance" and "ent-inst" are equivalent spellings.
        /// Each one is recorded under its label attribute before its attribute values are read into
        /// it.
        /// </summary>
        private void ReadEntityInstances(XMLStreamReader reader, Entity ent, LegacyEntityData entData) {
            for (int eventType = reader.NextTag(); eventType != XMLStreamConstants.END_ELEMENT; eventType = reader.NextTag()) {
                if ("instance".Equals(reader.GetLocalName())) {
                    // The label becomes the instance name used in every later lookup, including
                    // the source and target refs of relationships. FindInstance compares labels
                    // with Equals and returns the first match.
                    string label = reader.GetAttributeValue(null, "label");
                    LegacyEntityInstanceData childData = new LegacyEntityInstanceData(ent, label);
                    entData.AddInstance(childData);
                    ReadInstanceData(reader, ent, childData);
                    CheckEndTag(reader, "instance");
                } else if ("ent-inst".Equals(reader.GetLocalName())) {
                    string label = reader.GetAttributeValue(null, "label");
                    LegacyEntityInstanceData childData = new LegacyEntityInstanceData(ent, label);
                    entData.AddInstance(childData);
                    ReadInstanceData(reader, ent, childData);
                    CheckEndTag(reader, "ent-inst");
                } else {
                    throw new XMLStreamException(MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, reader.GetLocalName()));
                }
            }
        }

        /// <summary>
        /// Reads the attribute values of one instance; "attribute" and "attr-inst" are equivalent
        /// spellings carrying id, inferred and state. An id that the entity does not know aborts
        /// the import.
        /// </summary>
        private void ReadInstanceData(XMLStreamReader reader, Entity ent, LegacyEntityInstanceData ei) {
            for (int eventType = reader.NextTag(); eventType != XMLStreamConstants.END_ELEMENT; eventType = reader.NextTag()) {
                if ("attribute".Equals(reader.GetLocalName())) {
                    string id = reader.GetAttributeValue(null, "id");
                    string inferred = reader.GetAttributeValue(null, "inferred");
                    string state = reader.GetAttributeValue(null, "state");
                    // Only the exact string "true" marks an attribute as inferred; this check is
                    // case-sensitive, unlike ParseBoolean. Such attributes get no record at all,
                    // so nothing is set for them later.
                    if ("true".Equals(inferred)) {
                        // Inferred attributes will be re-calculated - therefore ignore the XML
                        SkipInnerXML(reader);
                    } else {
                        RBAttr attr = ent.GetAttribute(id);
                        if (attr == null) {
                            throw new XMLStreamException(MessageFormat.Format("Cannot find attribute {0} in entity {1}",
                                new string[]{id, ent.GetName()}));
                        }
                        ReadAttributeValue(reader, attr, ei, state);
                    }
                    CheckEndTag(reader, "attribute");
                } else if ("attr-inst".Equals(reader.GetLocalName())) {
                    string id = reader.GetAttributeValue(null, "id");
                    string inferred = reader.GetAttributeValue(null, "inferred");
                    string state = reader.GetAttributeValue(null, "state");
                    if ("true".Equals(inferred)) {
                        // Inferred attributes will be re-calculated - therefore ignore the XML
                        SkipInnerXML(reader);
                    } else {
                        RBAttr attr = ent.GetAttribute(id);
                        if (attr == null) {
                            throw new XMLStreamException(MessageFormat.Format("Cannot find attribute {0} in entity {1}",
                                new string[]{id, ent.GetName()}));
                        }
                        ReadAttributeValue(reader, attr, ei, state);
                    }
                    CheckEndTag(reader, "attr-inst");
                } else {
                    throw new XMLStreamException(MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, reader.GetLocalName()));
                }
            }
        }

        /// <summary>
        /// Reads the body of one attribute element and stores a record on the instance. The base
        /// value starts as Uncertain when state is "uncertain" and as null, meaning unknown,
        /// otherwise. A value element replaces it, and the last one wins. Any change-point children
        /// turn the result into a temporal value made of the base value plus the change points in
        /// document order.
        /// </summary>
        private static void ReadAttributeValue(XMLStreamReader reader, RBAttr attr, LegacyEntityInstanceData ei, string state) {
            int eventType = reader.NextTag();
            List changePoints = null;
            object value = "uncertain".Equals(state)? Uncertain.INSTANCE : null;

            for (; eventType != XMLStreamConstants.END_ELEMENT; eventType = reader.NextTag()) {
                string localName = reader.GetLocalName();
                if (IsAttributeValue(localName)) {
                    value = ReadObjectXml(reader);
                } else if (localName.Equals("change-point")) {
                    // Each change point has a date attribute and a state. The "uncertain" and
                    // "unknown" states carry no value element; any other state, including none,
                    // expects one value element, which is read after moving onto it.
                    ChangePointDate cpDate = new ChangePointDate(reader.GetAttributeValue(null, "date"));
                    string cpState = reader.GetAttributeValue(null, "state");
                    if (changePoints == null) {
                        changePoints = new ArrayList(3);
                    }
                    if ("uncertain".Equals(cpState)) {
                        changePoints.Add(new ChangePoint(cpDate, Uncertain.INSTANCE));
                    } else if ("unknown".Equals(cpState)) {
                        changePoints.Add(new ChangePoint(cpDate, null));
                    } else {
                        reader.NextTag();
                        object val = ReadObjectXml(reader);
                        changePoints.Add(new ChangePoint(cpDate, val));
                    }
                    // Moves from the change point's content to its end tag, which must follow
                    // directly.
                    reader.NextTag();
                    CheckEndTag(reader, "change-point");
                } else if ("user-data".Equals(reader.GetLocalName())) {
                    // Clients that read the file should interpret this
                    SkipToEndElement(reader);
                } else {
                    throw new XMLStreamException(MessageFormat.Format(UNRECOGNISED_ELEMENT_MESSAGE, localName));
                }
            }

            LegacyAttributeData data;
            if (changePoints != null) {
                // Example: a base value of null and one change point dated d holding 5.0 become
                // TemporalValue(null, [ChangePoint(d, 5.0)]).
                data = new LegacyAttributeData(attr, new TemporalValue(value, changePoints));
            } else {
                data = new LegacyAttributeData(attr, value);
            }
            ei.AddAttribute(data);
        }

        /// <summary>
        /// Lists the value element names that ReadObjectXml accepts. Any other child of an
        /// attribute goes to the change-point, user-data or error branches.
        /// </summary>
        private static bool IsAttributeValue(string localName) {
            return "unknown-val".Equals(localName) || "uncertain-val".Equals(localName)
                || "number-val".Equals(localName) || "currency-val".Equals(localName)
                || "boolean-val".Equals(localName)
                || "date-val".Equals(localName) || "datetime-val".Equals(localName) || "time-val".Equals(localName)
                || "text-val".Equals(localName);
        }

        /// <summary>
        /// Converts one value element into an object. The reader must be on the element's start tag
        /// and is left on its end tag: unknown-val and uncertain-val, which are expected to be
        /// empty, need a single Next, while the text types are consumed by GetElementText. When
        /// called while already on an end tag, it returns null.
        /// </summary>
        private static object ReadObjectXml(XMLStreamReader reader) {
            object value;
            int eventType = reader.GetEventType();
            if (eventType != XMLStreamConstants.END_ELEMENT) {
                string localName = reader.GetLocalName();
                if (localName.Equals("unknown-val")) {
                    value = null;
                    reader.Next();
                } else if (localName.Equals("uncertain-val")) {
                    value = Uncertain.INSTANCE;
                    reader.Next();
                } else if (localName.Equals("number-val") || localName.Equals("currency-val")) {
                    // The invariant culture makes the decimal separator a dot whatever the current
                    // culture, so "1234.5" always parses to 1234.5. Number and currency values
                    // share this path and both become Double.
                    value = new Double(Double.ParseDouble(GetElementText(reader), CultureInfo.InvariantCulture.NumberFormat));
                } else if (localName.Equals("boolean-val")) {
                    // Any text other than a case-insensitive "true" gives false, so "yes" or an
                    // empty element reads as false.
                    bool val = ParseBoolean(GetElementText(reader));
                    value = val ? Boolean.TRUE : Boolean.FALSE;
                } else if (localName.Equals("date-val")) {
                    string strVal = GetElementText(reader);
                    try {
                        // Parse failures are rethrown as XMLStreamException carrying the offending
                        // text and the original exception. The date, datetime and time types each
                        // use their own parse method.
                        value = HaleyDateFormat.ParseDate(strVal);
                    } catch (IllegalArgumentException e) {
                        throw new XMLStreamException(MessageFormat.Format("Failed to parse ''{0}'' as a date in XML", 
                            new string[]{strVal}), e);
                    }
                } else if (localName.Equals("datetime-val")) {
                    string strVal = GetElementText(reader);
                    try {
                        value = HaleyDateFormat.Parse(strVal);
                    } catch (IllegalArgumentException e) {
                        throw new XMLStreamException(MessageFormat.Format("Failed to parse ''{0}'' as a datetime in XML", 
                            new string[]{strVal}), e);
                    }
                } else if (localName.Equals("time-val")) {
                    string strVal = GetElementText(reader);
                    try {
                        value = HaleyDateFormat.ParseTime(strVal);
                    } catch (IllegalArgumentException e) {
                        throw new XMLStreamException(MessageFormat.Format("Failed to parse ''{0}'' as a time in XML", 
                            new string[]{strVal}), e);
                    }
                } else if (localName.Equals("text-val")) {
                    // The text is returned as is, including surrounding whitespace, because
                    // GetElementText keeps whitespace events.
                    value = GetElementText(reader);
                } else {
                    throw new XMLStreamException(MessageFormat.Format("Unable to read XML Object of type {0}",
                        new string[]{localName}));
                }
            } else {
                value = null;
            }
            return value;
        }

        /// <summary>
        /// Skips the content of the element the reader is on. Counting starts at depth 1, each
        /// nested start adds one and each end subtracts one, so it stops on the matching end tag.
        /// Example: on &lt;a&gt;, reading &lt;b/&gt; and then &lt;/a&gt; gives depths 2, 1, 0 and
        /// stops on &lt;/a&gt;.
        /// </summary>
        private static void SkipInnerXML(XMLStreamReader reader) {
            int level = 1;
            while (level > 0) {
                int eventType = reader.Next();
                if (eventType == XMLStreamConstants.START_ELEMENT) {
                    level++;
                } else if (eventType == XMLStreamConstants.END_ELEMENT) {
                    level--;
                }
            }
        }
        
        /// <summary>
        /// Advances to the end tag of the current element, allowing only non-element events in
        /// between. A nested start element throws.
        /// </summary>
        private static void SkipToEndElement(XMLStreamReader reader) {
            for (int eventType = reader.NextTag(); eventType != XMLStreamConstants.END_ELEMENT; eventType = reader.Next()) {
                if (eventType == XMLStreamConstants.START_ELEMENT) {
                    throw new XMLStreamException(MessageFormat.Format("Unexpectedly encountered element {0} in XML",
                        new string[]{reader.GetLocalName()}));
                }
            }
        }
        
        /// <summary>
        /// Checks that a nested read stopped exactly on the end tag of the expected element, which
        /// catches readers that consumed too much or too little. The first message covers being on
        /// any event other than an end tag, and the second covers an end tag of a different
        /// element.
        /// </summary>
        private static void CheckEndTag(XMLStreamReader reader, string expectedEndTag) {
            if (reader.GetEventType() != XMLStreamConstants.END_ELEMENT) {
                throw new XMLStreamException("Failure in XML parser - not correctly positioned at the end of an element");
            }
            if (!reader.GetLocalName().Equals(expectedEndTag)) {
                throw new XMLStreamException(MessageFormat.Format("Failure in XML parser - not correctly positioned at the end of the ''{0}'' element",
                    new string[]{expectedEndTag}));
            }
        }
            
        /// <summary>
        /// Joins character, CDATA and whitespace events until the element's end tag and leaves the
        /// reader there. Other events, such as comments, are ignored, and a nested element throws.
        /// Example: text "1", CDATA "2" and text "3" give "123", and an empty element gives "".
        /// </summary>
        private static string GetElementText(XMLStreamReader reader) {
            StringBuffer buff = new StringBuffer();
            bool more = true;
            do {
                int eventType = reader.Next();
                switch (eventType) {
                    case XMLStreamConstants.CHARACTERS:
                    case XMLStreamConstants.CDATA:
                    case XMLStreamConstants.SPACE:
                        buff.Append(reader.GetText());
                        break;
                    case XMLStreamConstants.END_ELEMENT:
                    case XMLStreamConstants.END_DOCUMENT:
                        more = false;
                        break;
                    case XMLStreamConstants.START_ELEMENT:
                    case XMLStreamConstants.START_DOCUMENT:
                        throw new XMLStreamException("Unexpected start element encountered. Expected text.");
                }
            } while (more);
            return buff.ToString();
        }

        /// <summary>
        /// Compares with "true" ignoring case, so "TRUE" and "True" give true and everything else
        /// gives false.
        /// </summary>
        private static bool ParseBoolean(string name) {
            return JavaString.EqualsIgnoreCase("true", name);
        }

        /// <summary>
        /// Flat store of everything read: entity records and relationship records, each kept in
        /// document order. Lookups are linear scans by name.
        /// </summary>
        private sealed class LegacySessionData {
            private readonly List entities;
            private readonly List relationships;

            public LegacySessionData() {
                entities = new ArrayList(5);
                relationships = new ArrayList(5);
            }

            public void AddEntity(LegacyEntityData data) {
                entities.Add(data);
            }

            /// <summary>
            /// Returns a read-only view; additions go through AddEntity.
            /// </summary>
            public List GetEntities() {
                return Collections.UnmodifiableList(entities);
            }

            /// <summary>
            /// Returns the first record whose entity name matches, or null. If an entity appears in
            /// two elements, only the first record is found here, though GetEntities lists both.
            /// entName must not be null.
            /// </summary>
            public LegacyEntityData FindEntity(string entName) {
                for (int i = 0, size = entities.Size(); i < size; i++) {
                    LegacyEntityData ld = (LegacyEntityData) entities.Get(i);
                    if (entName.Equals(ld.GetEntity().GetName())) {
                        return ld;
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns null when either the entity or the instance label is not recorded.
            /// </summary>
            public LegacyEntityInstanceData FindEntityInstance(string entName, string instanceId) {
                LegacyEntityData eData = FindEntity(entName);
                if (eData != null) {
                    return eData.FindInstance(instanceId);
                }
                return null;
            }

            public void AddRelationship(LegacyRelationshipData data) {
                relationships.Add(data);
            }

            public List GetRelationships() {
                return Collections.UnmodifiableList(relationships);
            }

            /// <summary>
            /// Empties both lists so that the next document starts from nothing.
            /// </summary>
            public void Clear() {
                entities.Clear();
                relationships.Clear();
            }
        }

        /// <summary>
        /// One attribute value read from the document: the attribute definition plus a plain value,
        /// Uncertain.INSTANCE, null for unknown, or a TemporalValue.
        /// </summary>
        private sealed class LegacyAttributeData {
            private readonly RBAttr attribute;
            private readonly object value;

            public LegacyAttributeData(RBAttr attr, object value) {
                this.attribute = attr;
                this.value = value;
            }

            public RBAttr GetAttribute() {
                return attribute;
            }

            public object GetValue() {
                return value;
            }
        }


        /// <summary>
        /// Encapsulation of session XML entity tags
        /// </summary>
        private sealed class LegacyEntityData {
            /// <summary>
            /// Records come both from entity elements and from ResolveContainment, which builds
            /// them as child groups for each parent. In those groups the collected flag decides
            /// whether MarkContainmentComplete is called.
            /// </summary>
            private readonly Entity entity;
            private readonly List instances;
            private readonly bool collected;

            public LegacyEntityData(Entity entity, bool collected) {
                this.entity = entity;
                this.collected = collected;
                instances = new ArrayList(5);
            }

            public Entity GetEntity() {
                return entity;
            }

            public bool IsCollected() {
                return collected;
            }

            public void AddInstance(LegacyEntityInstanceData instance) {
                instances.Add(instance);
            }

            public List GetInstances() {
                return Collections.UnmodifiableList(instances);
            }

            /// <summary>
            /// Compares labels with Equals and returns the first match, or null if there is none.
            /// </summary>
            public LegacyEntityInstanceData FindInstance(string instanceId) {
                for (int i = 0, size = instances.Size(); i < size; i++) {
                    LegacyEntityInstanceData data = (LegacyEntityInstanceData) instances.Get(i);
                    if (instanceId.Equals(data.GetInstanceName())) {
                        return data;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Encapsulation of session XML entity-instance tags
        /// </summary>
        private sealed class LegacyEntityInstanceData {
            /// <summary>
            /// Holds the entity, the label, the attribute values and the child groups added by
            /// ResolveContainment. The parent stays null until ResolveContainment links it.
            /// </summary>
            private readonly Entity entity;
            private readonly string instanceName;
            private readonly List attributes;
            private readonly List children;
            private LegacyEntityInstanceData parent = null;

            public LegacyEntityInstanceData(Entity ent, string instanceName) {
                this.entity = ent;
                this.instanceName = instanceName;
                this.attributes = new ArrayList(5);
                this.children = new ArrayList(5);
            }

            public Entity GetEntity() {
                return entity;
            }

            public string GetInstanceName() {
                return instanceName;
            }

            public List GetAttributes() {
                return Collections.UnmodifiableList(attributes);
            }

            public void AddAttribute(LegacyAttributeData data) {
                attributes.Add(data);
            }

            public List GetChildren() {
                return Collections.UnmodifiableList(children);
            }

            public void AddChild(LegacyEntityData data) {
                children.Add(data);
            }

            /// <summary>
            /// Matches by entity reference, not by name.
            /// </summary>
            public LegacyEntityData FindChild(Entity ent) {
                for (int i = 0, size = children.Size(); i < size; i++) {
                    LegacyEntityData data = (LegacyEntityData) children.Get(i);
                    if (data.GetEntity() == ent) {
                        return data;
                    }
                }
                return null;
            }

            public LegacyEntityInstanceData GetParent() {
                return parent;
            }

            public void SetParent(LegacyEntityInstanceData parent) {
                this.parent = parent;
            }
        }

        /// <summary>
        /// Encapsulation of session XML relationship tags
        /// </summary>
        private sealed class LegacyRelationshipData {
            /// <summary>
            /// One relationship entry: the relationship, the source instance record, the raw state
            /// attribute (possibly null) and the target records in document order.
            /// </summary>
            private readonly Relationship relationship;
            private readonly LegacyEntityInstanceData source;
            private readonly string state;
            private readonly List targets;

            public LegacyRelationshipData(Relationship rel, LegacyEntityInstanceData source, string state) {
                this.relationship = rel;
                this.source = source;
                this.state = state;
                this.targets = new ArrayList(5);
            }

            public Relationship GetRelationship() {
                return relationship;
            }

            public LegacyEntityInstanceData GetSource() {
                return source;
            }

            public string GetState() {
                return state;
            }

            public void AddTarget(LegacyEntityInstanceData data) {
                targets.Add(data);
            }

            public List GetTargets() {
                return Collections.UnmodifiableList(targets);
            }
        }
    }
}
