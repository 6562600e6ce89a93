/*
 * Base visitor: by default, visiting recurses into each expression's children, and every
 * relationship is allowed to be entered.
 */
namespace Oracle.Determinations.Engine.Local.Eval {
    public abstract class ExpressionVisitor {
        public virtual void VisitExpression(Expression expr, object arg) {
            expr.AcceptChildren(this, arg);
        }

        /// <summary>
        /// Returning true lets the traversal go on through the relationship.
        /// </summary>
        public virtual bool EnterRelationship(Relationship relationship, bool hypotheticalTargets, object arg) {
            return true;
        }

        public virtual void LeaveRelationship(Relationship relationship, object arg) {
        }
    }
}
