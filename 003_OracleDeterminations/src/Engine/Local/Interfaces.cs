/*
 * Declares callbacks used inside the local engine. BackwardChainReporter receives the steps of
 * backward chaining over entity instances, relationships, attributes and expressions. EngineLogger
 * receives session, question, report, data-change, inferencing and module-loading events.
 * ExpressionResultHandler, visible only inside its assembly, receives a rule's value for an
 * instance, and InferEntityInstanceHandler is asked to infer instances of an entity within a
 * session.
 */
namespace Oracle.Determinations.Engine.Local {
    using Oracle.Determinations.Masquerade.Util;
    using Oracle.Determinations.Engine.Local.Temporal;
    using Oracle.Determinations.Masquerade.IO;
    
    
    /// <summary>
    /// Methods come as Start/End, Enter/Leave and Mark. Each Enter method has a Leave counterpart
    /// with the same arguments minus relevance, except LeaveExpression, which takes none. Enter
    /// methods return bool, while Leave and Mark return nothing.
    /// </summary>
    public interface BackwardChainReporter {
        
        void StartBackwardChain(LocalEntityInstance instance);
        
        void EndBackwardChain();
        
        /// <summary>
        /// Mark methods take an invisible flag but no silent flag. MarkRelationshipInstance also
        /// carries the sub-expressions.
        /// </summary>
        void MarkRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, Oracle.Determinations.Engine.Local.Eval.Expression[] subExpressions, bool invisible, Oracle.Determinations.Engine.Local.Eval.Relevance relevance);
        
        bool EnterRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, bool silent, bool invisible, Oracle.Determinations.Engine.Local.Eval.Relevance relevance);
        
        void LeaveRelationshipInstance(LocalEntityInstance instance, LocalRelationship relationship, bool silent, bool invisible);
        
        bool EnterRelationshipInstanceItem(LocalEntityInstance instance, LocalEntityInstance target, LocalRelationship relationship, bool silent, bool invisible, Oracle.Determinations.Engine.Local.Eval.Relevance relevance);
        
        void LeaveRelationshipInstanceItem(LocalEntityInstance instance, LocalEntityInstance target, LocalRelationship relationship, bool silent, bool invisible);
        
        void MarkAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool invisible, Oracle.Determinations.Engine.Local.Eval.Relevance relevance);
        
        bool EnterAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool silent, bool invisible, Oracle.Determinations.Engine.Local.Eval.Relevance relevance);
        
        void LeaveAttributeInstance(LocalEntityInstance instance, LocalAttribute attr, bool silent, bool invisible);

        /// <summary>
        /// MarkExpressionFailure takes only the instance, with no relationship, attribute or
        /// relevance.
        /// </summary>
        void MarkExpressionFailure(LocalEntityInstance instance);

        BackwardChainFlags GetFlags();

        bool EnterExpression(Oracle.Determinations.Engine.Local.Eval.ExpressionMarker expr, LocalEntityInstance instance, Oracle.Determinations.Engine.Local.Eval.EvaluationContext evalContext, Oracle.Determinations.Engine.Local.Eval.Relevance relevance);

        void LeaveExpression();
    }
    
    /// <summary>
    /// IsLogging is the only member with a result; every other member returns nothing. Questions,
    /// decision reports and question screens each have separate attribute and relationship
    /// overloads.
    /// </summary>
    public interface EngineLogger {
        
        bool IsLogging();
        
        void LogSessionCreate(string sessionId);
        
        void LogSessionDestroy(string sessionId);
        
        void LogGetNextQuestion(LocalAttribute attr, LocalEntityInstance ei);
        
        void LogGetNextQuestion(LocalRelationship rel, LocalEntityInstance ei);
        
        void LogGetAllQuestions(LocalAttribute attr, LocalEntityInstance ei);
        
        void LogGetAllQuestions(LocalRelationship rel, LocalEntityInstance ei);
        
        void LogDecisionReport(LocalAttribute attr, LocalEntityInstance ei);

        void LogDecisionReport(LocalRelationship rel, LocalEntityInstance ei);

        void LogSetUserData(LocalAttribute attr, LocalEntityInstance ei, object value);

        /// <summary>
        /// LogSetRelationship records one target list. The partial-knowledge form adds a list of
        /// non-targets, the same split as Relationship.GetKnownTargets and GetKnownNotTargets.
        /// </summary>
        void LogSetRelationship(LocalRelationship relationship, LocalEntityInstance source, Oracle.Determinations.Masquerade.Util.List targets);

        void LogSetRelationshipPartialKnowledge(LocalRelationship relationship, LocalEntityInstance source, Oracle.Determinations.Masquerade.Util.List targets, Oracle.Determinations.Masquerade.Util.List notTargets);
        
        void LogUnsetRelationship(LocalRelationship relationship, LocalEntityInstance source);
        
        void LogCreateEntityInstance(LocalEntityInstance entityInstance);
        
        void LogRenameEntityInstance(LocalSession entity, LocalEntityInstance session, string oldName, string newName);
        
        void LogDestroyEntityInstance(LocalEntityInstance entityInstance);
        
        void LogEngineModifyRelationship(LocalRelationship rel, LocalEntityInstance ei);

        void LogEngineDestroyRelationship(LocalRelationship rel, LocalEntityInstance ei);

        void LogUserSetAttribute(LocalAttribute attr, LocalEntityInstance entityInstance, object value);
        
        void LogStartInferencing(LocalSession session);
        
        void LogInferredAttribute(LocalAttribute attr, LocalEntityInstance entityInstance, object value);
        
        void LogInferencingEvent(string name, LocalEntityInstance entityInstance);
        
        void LogEndInferencing(LocalSession session);
        
        void LogGetQuestionScreen(LocalAttribute attr);
        
        void LogGetQuestionScreen(LocalRelationship relationship);
        
        /// <summary>
        /// The loader entries name the missing item by string, together with the entity object
        /// where there is one. LogEXSLoaderMissingEntity has only the name.
        /// </summary>
        void LogSTXTLoaderMissingAttribute(LocalEntity entity, string attribute);
        
        void LogEXSLoaderMissingAttribute(LocalEntity entity, string attribute);
        
        void LogEXSLoaderMissingRelationship(LocalEntity entity, string relationship);
        
        void LogEXSLoaderMissingEntity(string entity);
        
        /// <summary>
        /// Each module-conflict entry takes both module names, the clashing name and the module
        /// named as the tiebreak.
        /// </summary>
        void LogConflictingModuleAttributes(string module1Name, string module2Name, string attributeName, string tiebreakModule);
        
        void LogConflictingModuleEntities(string module1Name, string module2Name, string entityName, string tiebreakModule);
        
        void LogConflictingModuleRelationships(string module1Name, string module2Name, string relationshipName, string tiebreakModule);
    }

    /// <summary>
    /// Internal and Serializable. SetValue passes the rule along with the instance and the value.
    /// </summary>
    internal interface ExpressionResultHandler : Serializable {

        void SetValue(LocalEntityInstance instance, AbstractRule rule, object value);
    }

    public interface InferEntityInstanceHandler {
        #region Methods

        bool InferEntityInstances(Session session, Entity entity);

        #endregion Methods
    }
}
