using System;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine.Local {
    /// <summary>
    /// A local implementation of Question.  This class takes a form which is in a state of being filled out (zero or more
    /// of the form fields can be default values), and answers questions about the state of it.
    /// DO NOT CHANGE THE SEMANTICS OF THIS CLASS WITHOUT VIEWING INFERENCE!
    /// </summary>
    public sealed class LocalQuestion : Question, Serializable {
        private readonly LocalAttribute m_Attribute;
        private readonly LocalEntityInstance m_EntityInstance;
        private readonly Relationship m_Relationship;

        /// <summary>
        /// Creates a new Question based on an Attribute and an Entity
        /// </summary>
        /// <param name="attribute">An Attribute on some Entity</param>
        /// <param name="entityInstance">An Entity related to the Attribute</param>
        public LocalQuestion(LocalAttribute attribute, LocalEntityInstance entityInstance) {
            m_Attribute = attribute;
            m_EntityInstance = entityInstance;
            m_Relationship = null;
        }

        /// <summary>
        /// Creates a new Question based on an Attribute and an Entity
        /// </summary>
        /// <param name="attribute">An Attribute on some Entity</param>
        /// <param name="entityInstance">An Entity related to the Attribute</param>
        public LocalQuestion(LocalAttribute attribute, LocalEntityInstance entityInstance, LocalEntityInstance parentEntityInstance) {
            m_Attribute = attribute;
            m_EntityInstance = entityInstance;
            m_Relationship = null;
        }

        /// <summary>
        /// Creates a new Question that querys about this relationship (entityInstance is the containing instance, but this is redundent)
        /// </summary>
        /// <param name="entityInstance">Parent of the relationship?</param>
        /// <param name="relationship">A Relationship about an Entity</param>
        public LocalQuestion(LocalEntityInstance entityInstance, Relationship relationship) {
            m_Attribute = null;
            m_EntityInstance = entityInstance;
            m_Relationship = relationship;
        }

        public RBAttr GetAttribute() {
            return m_Attribute;
        }

        public EntityInstance GetEntityInstance() {
            return m_EntityInstance;
        }

        public string GetQuestionText() {
            // Relationship questions have no attribute and therefore no question text.
            if (m_Attribute != null) {
                return m_Attribute.GetSubstitutedText(m_EntityInstance, SentenceForm.QUESTION);
            }
            return null;
        }

        public Relationship GetRelationship() {
            return m_Relationship;
        }

        /// <summary>
        /// Equal when instance, attribute and relationship all match, with nulls equal only to
        /// nulls; GetHashCode uses the same three fields.
        /// </summary>
        public override bool Equals(object o) {
            if (this == o) {
                return true;
            }

            if (!(o is LocalQuestion)) {
                return false;
            }

            LocalQuestion questionEqualsCheck = (LocalQuestion)o;

            // this part may need to change with pointer changes
            if (m_EntityInstance != null ? !m_EntityInstance.Equals(questionEqualsCheck.m_EntityInstance) : questionEqualsCheck.m_EntityInstance != null) {
                return false;
            }

            if (m_Attribute != null ? !m_Attribute.Equals(questionEqualsCheck.m_Attribute) : questionEqualsCheck.m_Attribute != null) {
                return false;
            }

            if (m_Relationship == null) {
                return questionEqualsCheck.m_Relationship == null;
            } else {
                return m_Relationship.Equals(questionEqualsCheck.m_Relationship);
            }
        }

        public override int GetHashCode() {
            // Combines the three field hashes with multiplier 29, treating null as 0.
            int result = (m_Attribute != null ? m_Attribute.GetHashCode() : 0);
            result = 29 * result + (m_EntityInstance != null ? m_EntityInstance.GetHashCode() : 0);
            result = 29 * result + (m_Relationship != null ? m_Relationship.GetHashCode() : 0);
            return result;
        }

        public override string ToString() {
            return "Question { " +
               "m_EntityInstance = " + m_EntityInstance + " ; " +
               "m_Attribute = " + m_Attribute + " ; " +
               "m_Relationship = " + m_Relationship + " }";
        }
    }

}
