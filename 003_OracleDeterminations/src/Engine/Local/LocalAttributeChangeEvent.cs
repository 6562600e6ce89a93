using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine;

namespace Oracle.Determinations.Engine.Local
{
    using Oracle.Determinations.Masquerade.Lang;
    /// <summary>
    /// Implementation of the attribute change event for local assessments.
    /// </summary>
    public class LocalAttributeChangeEvent : AttributeChangeEvent
    {
        /// <summary>
        /// Constructor for a local attribute change event.
        /// </summary>
        /// <param name="source">The entity that fired the event event.</param>
        /// <param name="ei">The instance that changed.</param>
        /// <param name="attr">The attribute that changed.</param>
        /// <param name="value">The attribute's value.  For unknown values, use null as this will become Undetermined.</param>
        /// <param name="userSet">true if the attribute was set by the caller.</param>
        public LocalAttributeChangeEvent(Object source, EntityInstance ei, RBAttr attr, Object value, bool userSet)
            : base(source, ei, attr, value, userSet)
        {
        }

        /// <summary>
        /// An unknown value raises rather than returning an empty report, while a missing instance
        /// returns null first, so that check takes priority.
        /// </summary>
        public override DecisionReportNode GetDecisionReport()
        {
            if (this.m_EntityInstance == null)
            {
                // not a reportable attribute
                return null;
            }

            if (this.m_Value == null)
            {
                throw new IllegalStateException("Cannot create decision report for an unknown attribute value");
            }

            DecisionReporter reporter = new DecisionReporter();
            // These casts assume the event came from the local engine's own instances and
            // attributes.
            LocalEntityInstance inst = (LocalEntityInstance)this.m_EntityInstance;
            LocalAttribute attr = (LocalAttribute)this.m_Attribute;

            AbstractRule provingRule = attr.GetProvingRule();

            reporter.StartBackwardChain(inst);
            // A user-set value is reported as asserted even when a proving rule exists, so the
            // caller's value is never explained by the rule.
            if (provingRule != null && !this.m_UserSet)
            {
                // inferred
                if (reporter.EnterAttributeInstance(inst, attr, false, false, Relevance.ALWAYS))
                {
                    provingRule.BackwardChain(inst, reporter, Relevance.ALWAYS);
                    // Leave is only called when Enter returned true, keeping the reporter's
                    // nesting balanced.
                    reporter.LeaveAttributeInstance(inst, attr, false, false);
                }
            }
            else
            {
                // asserted
                reporter.MarkAttributeInstance(inst, attr, false, Relevance.ALWAYS);
            }

            // StartBackwardChain and EndBackwardChain bracket both branches, so the root node is
            // complete before it is returned.
            reporter.EndBackwardChain();
            return reporter.GetRootNode();
        }

        /// <summary>
        /// Constructs a decision report based on the <c>flags</c> for the attribute whose value was set.
        /// </summary>
        /// <param name="flags">DecisionReportFlag : IF RELEVANT - will include only the relevant parts 
        /// of the decision. Default is set to ALL</param>
        [Obsolete("This method is deprecated", false)]
        public override DecisionReportNode GetDecisionReport(DecisionReportFlag flags)
        {
            if (flags == null)
            {
                throw new IllegalArgumentException("decision report flags cannot be null");
            }

            // Anything other than RELEVANT maps to a report of everything.
            return GetDecisionReport(DecisionReportOptions.Relevant(flags == DecisionReportFlag.RELEVANT));
        }

        public override DecisionReportNode GetDecisionReport(DecisionReportOptions options)
        {
            if (this.m_EntityInstance == null)
            {
                // not a reportable attribute
                return null;
            }

            if (this.m_Value == null)
            {
                throw new IllegalStateException("Cannot create decision report for an unknown attribute value");
            }

            if (options == null)
            {
                throw new IllegalArgumentException("decision report options cannot be null");
            }

            // Options are validated before any reporter state is created, so an invalid option
            // leaves nothing half built.
            options.Validate();

            DecisionReporter reporter = new DecisionReporter(options, false);
            LocalEntityInstance inst = (LocalEntityInstance)this.m_EntityInstance;
            LocalAttribute attr = (LocalAttribute)this.m_Attribute;

            AbstractRule provingRule = attr.GetProvingRule();
            // Only the part of the decision inside the option's date range is reported, where the
            // parameterless overload uses ALWAYS.
            Relevance relevance = new Relevance(options.GetStartDate(), options.GetEndDate());

            reporter.StartBackwardChain(inst);
            if (provingRule != null && !this.m_UserSet)
            {
                // inferred
                if (reporter.EnterAttributeInstance(inst, attr, false, false, relevance))
                {
                    provingRule.BackwardChain(inst, reporter, relevance);
                    reporter.LeaveAttributeInstance(inst, attr, false, false);
                }
            }
            else
            {
                // asserted
                reporter.MarkAttributeInstance(inst, attr, false, relevance);
            }

            reporter.EndBackwardChain();
            return reporter.GetRootNode();
        }


    }
}
