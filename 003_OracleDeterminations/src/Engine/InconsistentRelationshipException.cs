using System;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine {

    /// <summary> This exception is thrown when an inconsistency is discovered between a relationship
    /// and its symmetric relationship.
    /// </summary>

    public sealed class InconsistentRelationshipException : RuntimeException {

        const String MESSAGE_TEXT = "The relationship {0} is in an inconsistent state with its symmetric relationship {1}";
        readonly Relationship m_Relationship;
        readonly EntityInstance m_SourceEntityInstance;
        readonly List m_InconsistentLinks;

        /// <summary> Constructs a new relationship inconsistency exception
        /// 
        /// </summary>
        public InconsistentRelationshipException(Relationship rel, EntityInstance ei, List inconsistentList) : base(MessageFormat.Format(MESSAGE_TEXT, new Object[] { rel.GetName(), rel.GetSymmetricRelationship().GetName() })) {
            this.m_Relationship = rel;
            this.m_SourceEntityInstance = ei;
            // The links are exposed through an unmodifiable wrapper, so callers of
            // GetInconsistentLinks cannot change the list through it.
            this.m_InconsistentLinks = Collections.UnmodifiableList(inconsistentList);
        }

        /// <summary> Returns the Relationship object that is in an inconsistent state.
        /// 
        /// </summary>
        public Relationship GetRelationship() {
            return m_Relationship;
        }

        public EntityInstance GetSourceEntityInstance() {
            return m_SourceEntityInstance;
        }

        /// <summary> Returns the set of EntityInstance objects that are related to the entity
        /// instance on which the relationship consistency test failed.
        /// 
        /// </summary>
        public List GetInconsistentLinks() {
            return m_InconsistentLinks;
        }
    }
}
