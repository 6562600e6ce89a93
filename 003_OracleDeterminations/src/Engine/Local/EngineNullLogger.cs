/*
 * Provides a logger that records nothing: IsLogging reports false and every Log method returns at
 * once without reading its arguments. One shared instance is built in a static field, and the
 * private constructor keeps other code from creating more.
 */
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local
{
	public sealed class EngineNullLogger : EngineLogger
	{
		/// <summary>
		/// The single instance. It is internal, so only code in this assembly can reach it through
		/// this field.
		/// </summary>
		internal static readonly EngineNullLogger INSTANCE = new EngineNullLogger();
		
		/// <summary>
		/// Private, so INSTANCE stays the only object of this type.
		/// </summary>
		private EngineNullLogger()
		{
		}

		
		/// <summary>
		/// Always false, so a caller that checks IsLogging before logging can tell that nothing
		/// will be recorded.
		/// </summary>
		public bool IsLogging()
		{
			return false;
		}
		
		/// <summary>
		/// Session lifecycle events are dropped. The id is never read, so a null id causes no
		/// error.
		/// </summary>
		public void LogSessionCreate(string sessionId)
		{
			return;
		}
		
		public void LogSessionDestroy(string sessionId)
		{
			return;
		}
		
		/// <summary>
		/// Question-selection events for attributes and relationships are ignored. No argument is
		/// dereferenced here, so null arguments are accepted.
		/// </summary>
		public void LogGetNextQuestion(LocalAttribute attr, LocalEntityInstance ei)
		{
			return;
		}
		
		public void LogGetNextQuestion(LocalRelationship rel, LocalEntityInstance ei)
		{
			return;
		}
		
		public void LogGetAllQuestions(LocalAttribute attr, LocalEntityInstance ei)
		{
			return;
		}
		
		public void LogGetAllQuestions(LocalRelationship rel, LocalEntityInstance ei)
		{
			return;
		}
		
		public void LogDecisionReport(LocalAttribute attr, LocalEntityInstance ei)
		{
			return;
		}
		
		public void LogDecisionReport(LocalRelationship rel, LocalEntityInstance ei)
		{
			return;
		}
		
		public void LogSetUserData(LocalAttribute attr, LocalEntityInstance ei, object value)
		{
			return;
		}
		
		/// <summary>
		/// The targets list is neither read nor kept, so the caller may change it afterwards
		/// without effect here.
		/// </summary>
		public void LogSetRelationship(LocalRelationship relationship, LocalEntityInstance source, List targets)
		{
			return;
		}
		
		public void LogSetRelationshipPartialKnowledge(LocalRelationship relationship, LocalEntityInstance source, List targets, List notTargets)
		{
			return;
		}
		
		public void LogUnsetRelationship(LocalRelationship relationship, LocalEntityInstance source)
		{
			return;
		}
		
		public void LogCreateEntityInstance(LocalEntityInstance entityInstance)
		{
			return;
		}
		
		public void LogRenameEntityInstance(LocalSession entity, LocalEntityInstance session, string oldName, string newName)
		{
			return;
		}
		
		public void LogDestroyEntityInstance(LocalEntityInstance entityInstance)
		{
			return;
		}
		
		public void LogEngineModifyRelationship(LocalRelationship rel, LocalEntityInstance ei)
		{
			return;
		}
		
		public void LogEngineDestroyRelationship(LocalRelationship rel, LocalEntityInstance ei)
		{
			return;
		}
		
		public void LogUserSetAttribute(LocalAttribute attr, LocalEntityInstance entityInstance, object value)
		{
			return;
		}
		
		public void LogStartInferencing(LocalSession session)
		{
			return;
		}
		
		public void LogInferredAttribute(LocalAttribute attr, LocalEntityInstance entityInstance, object value)
		{
			return;
		}
		
		public void LogInferencingEvent(string name, LocalEntityInstance entityInstance)
		{
			return;
		}
		
		public void LogEndInferencing(LocalSession session)
		{
			return;
		}

		public void LogGetQuestionScreen(LocalAttribute attr)
		{
			return;
		}

		public void LogGetQuestionScreen(LocalRelationship relationship)
		{
			return;
		}
		
		/// <summary>
		/// Loader events for missing attributes, relationships and entities are discarded rather
		/// than reported.
		/// </summary>
		public void LogSTXTLoaderMissingAttribute(LocalEntity entity, string attribute)
		{
			return;
		}

		public void LogEXSLoaderMissingAttribute(LocalEntity entity, string attribute)
		{
			return;
		}
		
		public void LogEXSLoaderMissingRelationship(LocalEntity entity, string relationship)
		{
			return;
		}
		
		public void LogEXSLoaderMissingEntity(string entity)
		{
			return;
		}
		
		/// <summary>
		/// Module conflict events are dropped here, so a rulebase with conflicting modules loads
		/// with no record of which module won.
		/// </summary>
		public void LogConflictingModuleAttributes(string module1Name, string module2Name, string attributeName, string tiebreakModule)
		{
			return;
		}
		
		public void LogConflictingModuleEntities(string module1Name, string module2Name, string entityName, string tiebreakModule)
		{
			return;
		}
		
		public void LogConflictingModuleRelationships(string module1Name, string module2Name, string relationshipName, string tiebreakModule)
		{
			return;
		}

		/// <summary>
		/// Returns a fixed name, so this logger can be identified when it is printed.
		/// </summary>
		public override string ToString()
		{
			return "NullLogger";
		}
	}
}
