/*
 * Wraps a child expression and tags it with a module id, a marker id and a condition flag.
 * Evaluation, value type and features are passed straight to the child. During backward chaining
 * the reporter is consulted first: only when EnterExpression returns true is the child chained,
 * followed by LeaveExpression, so enter and leave calls stay paired.
 */
using System;
using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine.Local.Eval {
    /// <summary>
    /// Wraps an expression and tags it with a module identifier and a marker identifier.
    /// </summary>
    public sealed class ExpressionMarker : Expression, Serializable {
        private readonly string m_ModuleId;
        private readonly string m_MarkerId;
        private readonly Expression m_Child;
        private readonly bool m_IsCondition;

        /// <summary>
        /// The condition flag decides how CoverageReporter records values.
        /// </summary>
        public ExpressionMarker(Expression child, string moduleId, string markerId, bool isCondition) {
            this.m_Child = child;
            this.m_ModuleId = moduleId;
            this.m_MarkerId = markerId;
            this.m_IsCondition = isCondition;
        }

        public object Evaluate(EvaluationContext evalContext, LocalEntityInstance instance) {
            return this.m_Child.Evaluate(evalContext, instance);
        }

        public void BackwardChain(EvaluationContext evalContext, LocalEntityInstance instance,
            BackwardChainReporter reporter, Relevance expressionRelevance) {
            // A false result skips both the child's chaining and LeaveExpression.
            if (reporter.EnterExpression(this, instance, evalContext, expressionRelevance)) {
                this.m_Child.BackwardChain(evalContext, instance, reporter, expressionRelevance);
                reporter.LeaveExpression();
            }
        }

        /// <summary>
        /// Visits the child directly, so visitors see the wrapped expression rather than the marker
        /// itself.
        /// </summary>
        public void AcceptChildren(ExpressionVisitor visitor, object arg) {
            visitor.VisitExpression(this.m_Child, arg);
        }

        public sbyte GetValueType() {
            return this.m_Child.GetValueType();
        }

        public short GetFeatures() {
            return this.m_Child.GetFeatures();
        }

        public string GetModuleId() {
            return this.m_ModuleId;
        }

        public string GetMarkerId() {
            return this.m_MarkerId;
        }

        public bool IsCondition() {
            return this.m_IsCondition;
        }
    }
}
