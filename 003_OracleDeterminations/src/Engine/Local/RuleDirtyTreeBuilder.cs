using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Local {

    /// <summary>
    /// Registers a rule with the attributes and relationships its expressions depend on,
    /// so that changes to them mark the rule as dirty.
    /// </summary>
    public sealed class RuleDirtyTreeBuilder: ExpressionVisitor {
        /// <summary>
        /// Expression feature flag denoting a scope reference.
        /// </summary>
        private const short SCOPE_REF_FEATURE = 4;

        ///<summary>
        /// The current rule
        /// </summary>
        private AbstractRule m_Rule;

        /// <summary>
        /// The scope reference depth
        /// </summary>
        private int m_ScopeRefDepth;

        /// <summary>
        /// This is the context that the <code>LocalAttribute</code>s belong in (discovered through relationships). This context represents a map
        /// from an entity through a relationship.
        /// </summary>
        private readonly List m_CurrentContext = new ArrayList();

        /// <summary>
        /// Constructs an instance for the given rule.
        /// </summary>
        /// <param name="rule">The rule whose LocalAttribute are being examined.</param>
        public RuleDirtyTreeBuilder(AbstractRule rule) {
            this.m_Rule = rule;
            // Rules on a global entity start at depth one, so all their dependencies are
            // registered as dirty-all.
            if (rule.GetEntity().IsGlobal())
                m_ScopeRefDepth++;
        }

        /// <summary>
        /// Visit an single expression node.
        /// </summary>
        /// <param name="expr">The expression node to visit</param>
        /// <param name="arg">Another argument to have with the visit.</param>
        public override void VisitExpression(Expression expr, object arg) {
            // Add the attribute this expr depends on to this rule's dirty list
            if (expr is ExpressionAttributeRef) {
                LocalAttribute attr = ((ExpressionAttributeRef)expr).GetAttribute();
                // Inside a scope reference a change on any instance must mark the rule dirty, so
                // the path context is ignored.
                if (m_ScopeRefDepth > 0)
                    attr.AddDirtyAllRule(m_Rule);
                else
                    attr.AddDirtyRule(m_Rule, m_CurrentContext);
            } else if (expr is ExpressionCurrentDate) {
                LocalAttribute dateAttr = ((ExpressionCurrentDate)expr).GetCurrentDateAttribute();
                // Current date and time affect every instance, so those dependencies are always
                // dirty-all.
                dateAttr.AddDirtyAllRule(m_Rule);
            } else if (expr is ExpressionCurrentTime) {
                LocalAttribute timeAttr = ((ExpressionCurrentTime)expr).GetCurrentDateTimeAttribute();
                timeAttr.AddDirtyAllRule(m_Rule);
            }

            // Go through all the children, and mark them as part of this dependency tree.
            // If a child has is a scope reference, then backward-chaining
            // should visit all instances of that entity's attributes.
            if ((expr.GetFeatures() & SCOPE_REF_FEATURE) != 0) {
                // The depth is raised only while the children are visited and restored afterwards,
                // so siblings see the old depth.
                m_ScopeRefDepth++;
                base.VisitExpression(expr, arg);
                m_ScopeRefDepth--;
            } else {
                base.VisitExpression(expr, arg);
            }
        }

        /// <summary>
        /// Someone is recursing, do so and say that this context involves a relationship now.
        /// </summary>
        /// <param name="relationship"></param>
        /// <param name="hypotheticalTargets"></param>
        /// <param name="arg"></param>
        /// <returns>True if the traversal should continue.</returns>
        public override bool EnterRelationship(Relationship relationship, bool hypotheticalTargets, object arg) {
            if (m_ScopeRefDepth > 0)
                ((LocalRelationship)relationship).AddDirtyAllRule(m_Rule);
            else
                ((LocalRelationship)relationship).AddDirtyRule(m_Rule, m_CurrentContext);
            if (m_ScopeRefDepth == 0) {
                LocalRelationship inverseRelationship = (LocalRelationship)relationship.GetSymmetricRelationship();
                // The inverse relationship is put at the front, so the context reads from the
                // attribute back toward the rule's entity.
                m_CurrentContext.Add(0, inverseRelationship);
            }
            return true;
        }

        /// <summary>
        /// Notes that this expression leaves.
        /// </summary>
        /// <param name="relationship"></param>
        /// <param name="arg"></param>
        public override void LeaveRelationship(Relationship relationship, object arg) {
            // This pops only when EnterRelationship pushed, which holds only if the depth is the
            // same on leave as on enter.
            if (m_ScopeRefDepth == 0) {
                int index = 0;
                m_CurrentContext.Remove(index);
            }
        }
    }
}
