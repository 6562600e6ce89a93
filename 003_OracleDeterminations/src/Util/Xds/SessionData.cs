using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using System;

namespace Oracle.Determinations.Util.Xds
{
  /// <summary>A class which captures the current state of an evaluated determinations session.</summary>
  /// <include file='Readme.xml' path='/Comments/Class[@name="SessionData"]/*' />
  public sealed class SessionData : Serializable
  {
    private Date m_SessionCurrentTime;
    private readonly List m_Entities;
    private readonly List m_DecisionReports;
    private readonly System.String m_SessionId;
    private System.String m_Rulebase;
    private System.String m_Locale;
    private readonly System.String m_BuildTime;

    /// <summary>Creates a new <c>SessionData</c> object, initializing it automatically from a local session.</summary>
    /// <param name="session">A LocalSession containing the values with which we want to initialize this object</param>
    /// <include file='Readme.xml' path='/Comments/Class[@name="SessionData"]/Constructor[@param="session"]/*' />
    public SessionData(Session session)
    {
        // Both lists start empty and are filled only through the lookup and create methods below,
        // so a name is never added twice by this constructor.
        m_Entities = new ArrayList();
        m_DecisionReports = new ArrayList();

        m_SessionId = session.GetSessionId();
        m_SessionCurrentTime = session.GetCurrentTime();
        // The locale is only read from a LocalSession; for any other session type it stays null.
        if (session is LocalSession)
        {
            m_Locale = ((LocalSession)session).GetLocale();
        }
        Rulebase rulebase = session.GetRulebase();
        // The rulebase name is only captured for a LocalRulebase, so GetRulebase returns null for
        // other rulebase types, while the build time below is still read from any rulebase.
        if (rulebase is LocalRulebase)
        {
            m_Rulebase = session.GetRulebase().GetBaseFileName();
        }
        m_BuildTime = rulebase.GetPropertyValue("__DateTime");

        // Walks every entity, then every instance of it, then every attribute and relationship,
        // creating the matching data objects on demand so the captured tree mirrors the session.
        Iterator entityIterator = session.GetRulebase().GetEntities().Iterator();
        while (entityIterator.HasNext())
        {
            Entity anEntity = (Entity) entityIterator.Next();
            // Creates the instance set if it does not exist yet, so an entity with no instances
            // still gets an empty set recorded.
            EntityInstanceSetData entityInstanceSet = GetEntityInstanceSet(anEntity.GetName());

            Iterator entityInstanceIterator = anEntity.GetEntityInstances(session).Iterator();
            while (entityInstanceIterator.HasNext())
            {
                EntityInstance anEntityInstance = (EntityInstance) entityInstanceIterator.Next();
                // Looked up by instance name, so two instances with the same name would share one
                // data object.
                EntityInstanceData entityInstance = entityInstanceSet.GetEntityInstance(anEntityInstance.GetName());

                Iterator attributeIterator = anEntity.GetAttributes().Iterator();
                while (attributeIterator.HasNext())
                {
                    RBAttr anAttribute = (RBAttr) attributeIterator.Next();
                    AttributeInstanceData attributeInstance = entityInstance.GetAttributeInstance(anAttribute.GetName());
                    attributeInstance.SetValue(anAttribute.GetValue(anEntityInstance));
                    attributeInstance.SetInferred(anAttribute.IsInferred(anEntityInstance));
                    // The same attribute is captured twice, once in the current sentence form and
                    // once in the question form.
                    attributeInstance.SetText(anAttribute.GetSubstitutedText(anEntityInstance, SentenceForm.CURRENT));
                    attributeInstance.SetQuestionText(anAttribute.GetSubstitutedText(anEntityInstance, SentenceForm.QUESTION));
                }

                Iterator relIterator = anEntity.GetRelationships().Iterator();
                while (relIterator.HasNext())
                {
                    Relationship rel = (Relationship)relIterator.Next();
                    RelationshipInstanceData relationshipInstance = null;

                    // The target set is fetched, and created if absent, even when the relationship
                    // ends up unrecorded, so a target entity can appear with no instances.
                    EntityInstanceSetData targetEntityInstanceSet  = GetEntityInstanceSet(rel.GetTargetEntity().GetName());
                    // A known relationship records its full target list; an unknown one is
                    // recorded only if some targets or non-targets are already known, otherwise no
                    // relationship data is created at all.
                    if (rel.IsKnown(anEntityInstance))
                    {
                        relationshipInstance = entityInstance.GetRelationshipInstance(rel.GetName());

                        List knownTargets = new ArrayList();
                        Iterator relTargetIterator = rel.GetAllTargets(anEntityInstance).Iterator();
                        while (relTargetIterator.HasNext())
                        {
                            EntityInstance relEntInstance = (EntityInstance) relTargetIterator.Next();
                            // Targets are resolved by name in the target entity's set, so a target
                            // instance not yet captured gets an empty data object created here and
                            // filled when its own entity is visited.
                            EntityInstanceData knownTarget = targetEntityInstanceSet.GetEntityInstance(relEntInstance.GetName());
                            knownTargets.Add(knownTarget);
                        }
                        relationshipInstance.SetUserSet(rel.IsUserSet(anEntityInstance));
                        relationshipInstance.SetKnown(knownTargets);
                    }
                    else if (rel.GetKnownTargets(anEntityInstance).Size() > 0 || rel.GetKnownNotTargets(anEntityInstance).Size() > 0)
                    {
                        relationshipInstance = entityInstance.GetRelationshipInstance(rel.GetName());

                        List knownTargets = new ArrayList();
                        Iterator relTargetIterator = rel.GetKnownTargets(anEntityInstance).Iterator();
                        while (relTargetIterator.HasNext())
                        {
                            EntityInstance relEntInstance = (EntityInstance) relTargetIterator.Next();
                            knownTargets.Add(targetEntityInstanceSet.GetEntityInstance(relEntInstance.GetName()));
                        }

                        List knownNotTargets = new ArrayList();
                        Iterator relNotTargetIterator = rel.GetKnownNotTargets(anEntityInstance).Iterator();
                        while (relNotTargetIterator.HasNext())
                        {
                            EntityInstance relEntInstance = (EntityInstance) relNotTargetIterator.Next();
                            knownNotTargets.Add(targetEntityInstanceSet.GetEntityInstance(relEntInstance.GetName()));
                        }

                        relationshipInstance.SetUnknown(knownTargets, knownNotTargets);
                        relationshipInstance.SetUserSet(rel.IsUserSet(anEntityInstance));
                    }
                    // Only a relationship that was recorded above gets its inferred flag, since
                    // unrecorded ones have no data object.
                    if (relationshipInstance != null)
                    {
                        relationshipInstance.SetInferred(rel.IsInferred());
                    }
                }

            }
          }

      }


    /// <summary>Retrieves the universally unique identifier for this session.</summary>
    /// <returns>A <c>String</c> representing the session's UUID</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetSessionUuid"]/*' />
    public System.String GetSessionUuid()
    {
      return m_SessionId;
    }

    /// <summary>Retrieves an instance set of the specified entity. If the instance set cannot be found, it is created.</summary>
    /// <param name="entityName">A <c>String</c> giving the name of the entity for which we want the instance data</param>
    /// <returns>An <see cref="EntityInstanceSetData" /> object corresponding to the the specified entity</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetEntityInstanceSet"]/Overload[@signature="GetEntityInstanceSet(System.String)"]/*' />
    public EntityInstanceSetData GetEntityInstanceSet(System.String entityName)
    {
      EntityInstanceSetData entInstSet = FindEntityInstanceSet(entityName);
      if (entInstSet == null)
      {
        entInstSet = new EntityInstanceSetData(this, entityName);
        m_Entities.Add(entInstSet);
      }
      return entInstSet;
    }

    /// <summary>Retrieves an instance set of the specified entity. If the instance set cannot be found, it is created.</summary>
    /// <param name="entityName">A <c>String</c> giving the name of the entity for which we want the instance set</param>
    /// <param name="expectedIndex">The expected index of the instance set in the list of entity instance sets</param>
    /// <returns>An <see cref="EntityInstanceSetData" /> object corresponding to the the specified entity</returns>
    /// <exception cref="IllegalArgumentException">If the argument <c>expectedIndex</c> is less than zero or greater than the size of the current list of entity instance sets</exception>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetEntityInstanceSet"]/Overload[@signature="GetEntityInstanceSet(System.String,System.Int32)"]/*' />
    public EntityInstanceSetData GetEntityInstanceSet(System.String entityName, int expectedIndex)
    {
      // The index may equal the current size, which means appending at the end; anything past that
      // cannot be inserted into the list.
      if ((expectedIndex < 0) || (expectedIndex > m_Entities.Size()))
        throw new IllegalArgumentException("Expected index is out of range for entity instance set");

      EntityInstanceSetData eiSet;
      // Fast path: if the set already sits at the expected position, nothing moves.
      if (expectedIndex < m_Entities.Size())
      {
        eiSet = (EntityInstanceSetData) m_Entities.Get(expectedIndex);
        if (entityName.Equals(eiSet.GetEntityName()))
          return eiSet;
      }
      for (int idx = 0; idx < m_Entities.Size(); idx++)
      {
        eiSet = (EntityInstanceSetData) m_Entities.Get(idx);
        if (entityName.Equals(eiSet.GetEntityName()))
        {
          // Removing before inserting shifts later items left, so the set lands at expectedIndex
          // in the shortened list, or at its end if that index is past it. For example, with sets
          // [A, B, C], asking for C at index 0 gives [C, A, B].
          m_Entities.Remove(idx);
          m_Entities.Add(Math.Min(expectedIndex, m_Entities.Size()), eiSet);
          return eiSet;
        }
      }

      // No set of this name exists, so a new one is inserted at the requested position instead of
      // appended as in the one-argument overload.
      EntityInstanceSetData entInstSet = new EntityInstanceSetData(this, entityName);
      m_Entities.Add(expectedIndex, entInstSet);
      return entInstSet;
    }

    /// <summary>Attempts to find an instance set of the specified entity. This method returns <c>null</c> when the entity cannot be found.</summary>
    /// <param name="entityName">A <c>String</c> giving the name of the entity for which we want the instance set</param>
    /// <returns>An <see cref="EntityInstanceSetData" /> object corresponding to the the specified entity, or <c>null</c> if no such instance set exists in this object</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetEntityInstanceSet"]/Overload[@signature="GetEntityInstanceSet(System.String,System.Int32)"]/*' />
    public EntityInstanceSetData FindEntityInstanceSet(System.String entityName)
    {
      // Linear search by exact, case-sensitive name; the first match wins.
      Iterator allEntInstSets = m_Entities.Iterator();
      while (allEntInstSets.HasNext())
      {
        EntityInstanceSetData eiSet = (EntityInstanceSetData) allEntInstSets.Next();
        if (entityName.Equals(eiSet.GetEntityName()))
        {
          return eiSet;
        }
      }
      return null;
    }

    /// <summary>Retrieves an immutable list of all the instance sets captured in this object.</summary>
    /// <returns>An immutable <see cref="List" /> containing instance sets represented by this data object</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetEntityInstanceSets"]/*' />
    public List GetEntityInstanceSets()
    {
      // Callers get a read-only view, so all additions go through the lookup methods that keep
      // names unique.
      return Collections.UnmodifiableList(m_Entities);
    }

    /// <summary>The number of instance sets in this data object.</summary>
    /// <returns>The number of instance sets in this data object </returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetEntityInstanceSetCount"]/*' />
    public int GetEntityInstanceSetCount()
    {
      return m_Entities.Size();
    }

    /// <summary>Retrieves an immutable list of all the decision reports in this data object.</summary>
    /// <returns>An immutable <see cref="List" /> containing decision reports in this data object</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetDecisionReports"]/*' />
    public List GetDecisionReports()
    {
      return Collections.UnmodifiableList(m_DecisionReports);
    }

    /// <summary>Gets the number of decision reports in this data object.</summary>
    /// <returns>The number of decision reports in this data object</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetDecisionReportCount"]/*' />
    public int GetDecisionReportCount()
    {
      return m_DecisionReports.Size();
    }

    /// <summary>Removes all the decision reports in this data object.</summary>
    /// <include file='Readme.xml' path='/Comments/Method[@name="ClearDecisionReports"]/*' />
    public void ClearDecisionReports()
    {
      m_DecisionReports.Clear();
    }

    /// <summary>Allocates and initializes a <see cref="DecisionReportData" /> object for the specified item and adds that object to the list of decision reports in this object.
    /// This method creates decision reports that apply through all time and do not allow for decisions to change.</summary>
    /// <param name="entInst">An <see cref="EntityInstanceData" /> object corresponding to the entity instance of the item on which this object is reporting</param>
    /// <param name="itemName">The name of the item upon which we are reporting</param>
    /// <param name="type">The type of the item upon which we are reporting</param>
    /// <returns>The newly created <see cref="DecisionReportData" /> object</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="CreateDecisionReport"]/Overload[@signature="CreateDecisionReport(Oracle.Determinations.Util.Xds.EntityInstanceData,System.String,Oracle.Determinations.Util.Xds.DecisionReportNodeType)"]/*' />
    public DecisionReportData CreateDecisionReport(EntityInstanceData entInst, System.String itemName, DecisionReportNodeType type)
    {
      // The full EARLIEST to LATEST range makes the report apply through all time.
      return CreateDecisionReport(entInst, itemName, type, ChangePointDate.EARLIEST, ChangePointDate.LATEST);
    }

    /// <summary>Retrieves an existing decision report or allocates and initializes a <see cref="DecisionReportData" /> object.</summary>
    /// <param name="entInst">An <see cref="EntityInstanceData" /> object corresponding to the entity instance of the item on which this object is reporting</param>
    /// <param name="itemName">The name of the item upon which we are reporting</param>
    /// <param name="type">The type of the item upon which we are reporting</param>
    /// <returns>An existing or the newly created <see cref="DecisionReportData" /> object</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetDecisionReport"]/Overload[@signature="GetDecisionReport(Oracle.Determinations.Util.Xds.EntityInstanceData,System.String,Oracle.Determinations.Util.Xds.DecisionReportNodeType)"]/*' />
    public DecisionReportData GetDecisionReport(EntityInstanceData entInst, System.String itemName, DecisionReportNodeType type)
    {
      return GetDecisionReport(entInst, itemName, type, ChangePointDate.EARLIEST, ChangePointDate.LATEST);
    }

    /// <summary>Allocates and initializes a <see cref="DecisionReportData" /> object for the specified item and adds that object to the list of decision reports in this object.
    /// This method creates decision reports that apply only for a specified date range.</summary>
    /// <param name="entInst">An <see cref="EntityInstanceData" /> object corresponding to the entity instance of the item on which this object is reporting</param>
    /// <param name="name">The name of the item on which this object object is reporting</param>
    /// <param name="type">The type of the item on which this object object is reporting</param>
    /// <param name="startRelevance">The expected starting date on which the decision applies</param>
    /// <param name="endRelevance">The expected ending date on which the decision applies</param>
    /// <returns>The newly created <see cref="DecisionReportData" /> object</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="CreateDecisionReport"]/*' />
    public DecisionReportData CreateDecisionReport(
      EntityInstanceData entInst, System.String name, DecisionReportNodeType type,
      ChangePointDate startRelevance, ChangePointDate endRelevance)
    {
      // Unlike GetDecisionReport, this always adds a new report, even if an equal one already
      // exists.
      DecisionReportData decisionReport = new DecisionReportData(entInst, name, type, startRelevance, endRelevance);
      m_DecisionReports.Add(decisionReport);

      return decisionReport;
    }

    /// <summary>Retrieves an existing decision report or allocates and initializes a <see cref="DecisionReportData" /> object.
    /// This method adds the object to the list of decision reports in this object.</summary>
    /// <param name="entInst">An <see cref="EntityInstanceData" /> object corresponding to the entity instance of the item on which this object is reporting</param>
    /// <param name="itemName">The name of the item upon which we are reporting</param>
    /// <param name="type">The type of the item upon which we are reporting</param>
    /// <param name="startRelevance">The expected starting date on which the decision applies</param>
    /// <param name="endRelevance">The expected ending date on which the decision applies</param>
    /// <returns>An existing or the newly created <see cref="DecisionReportData" /> object</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetDecisionReport"]/*' />
    public DecisionReportData GetDecisionReport(
      EntityInstanceData entInst, System.String itemName, DecisionReportNodeType type,
      ChangePointDate startRelevance, ChangePointDate endRelevance)
    {
      // A report matches only if instance label, type, item name for its type, and both relevance
      // dates are all equal; otherwise a new report is appended.
      int mySize = m_DecisionReports.Size();
      for (int idx = 0; idx < mySize; idx++)
      {
        DecisionReportData decRpt = (DecisionReportData) m_DecisionReports.Get(idx);
        // Instances are compared by label, not by object identity.
        if(decRpt.GetEntityInstance().GetInstanceLabel().Equals(entInst.GetInstanceLabel()) && decRpt.GetDecisionReportType() == type)
        {
          if (decRpt.GetDecisionReportType() == DecisionReportNodeType.RBAttr)
          {
            if(!decRpt.GetAttributeName().Equals(itemName)) {
              continue;
            }
          } else if (decRpt.GetDecisionReportType() == DecisionReportNodeType.Relationship) {
            if (!decRpt.GetRelationshipName().Equals(itemName)) {
              continue;
            }
          } else  if (decRpt.GetRelationshipName() != null || decRpt.GetAttributeName() != null) {
            continue;
          }

          if (decRpt.GetRelevantStartDate().Equals(startRelevance) && decRpt.GetRelevantEndDate().Equals(endRelevance)) {
            return decRpt;
          }
        }
      }
      DecisionReportData decisionReport = new DecisionReportData(entInst, itemName, type, startRelevance, endRelevance);
      m_DecisionReports.Add(decisionReport);

      return decisionReport;
    }

    /// <summary>Retrieves the time and date at which these results were captured.</summary>
    /// <returns>The time at which these results were captured</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetSessionCurrentTime"]/*' />
    public Date GetSessionCurrentTime()
    {
      return m_SessionCurrentTime;
    }

    /// <summary>Retrieves the session's locale.</summary>
    /// <returns>A <see cref="String" /> representing the session's locale</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetLocale"]/*' />
    public System.String GetLocale()
    {
      return m_Locale;
    }

    /// <summary>Retrieves the rulebase from which the data was captured.</summary>
    /// <returns>A <see cref="String" /> representing the rulebase name from which the data was captured, if this data was captured from a rulebase</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetRulebase"]/*' />
    public System.String GetRulebase()
    {
      return m_Rulebase;
    }

    /// <summary>Gets the date-time stamp from the rulebase.</summary>
    /// <returns>A <see cref="String" /> representing the rulebase's build time</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetBuildTime"]/*' />
    public System.String GetBuildTime()
    {
      return m_BuildTime;
    }

    /// <summary>Gets the <see cref="String" /> representing the session's universally unique identifier.</summary>
    public System.String SessionUuid
    {
      get { return GetSessionUuid(); }
    }

    /// <summary>Gets an immutable list of <see cref="EntityInstanceSetData" /> objects.</summary>
    public List EntityInstanceSets
    {
      get { return GetEntityInstanceSets(); }
    }

    /// <summary>Gets the list of <see cref="DecisionReportData" /> objects.</summary>
    public List DecisionReports
    {
      get { return GetDecisionReports(); }
    }

    /// <summary>Gets the <see cref="Date" /> object representing the session's capture time.</summary>
    public Date SessionCurrentTime
    {
      get { return GetSessionCurrentTime(); }
    }

    /// <summary>Gets the <see cref="String" /> representing the session's locale.</summary>
    public System.String Locale
    {
      get { return GetLocale(); }
    }

    /// <summary>Gets the <see cref="String" /> representing the session's rulebase's name.</summary>
    public System.String Rulebase
    {
      get { return GetRulebase(); }
    }

    /// <summary>Gets the <see cref="String" /> representing the session's rulebase's date-time stamp.</summary>
    public System.String BuildTime
    {
      get { return GetBuildTime(); }
    }

  }
}
