/*
 * Wraps another backward-chain reporter and forwards each call to it after masking the silent and
 * invisible flags, except the two relationship-item calls. A flag reaches the delegate as true
 * only when the caller passed true and that category was not asked to be included. Including
 * silent or invisible items therefore makes the delegate see every such flag as false. Calls
 * without these flags, and the delegate's return values, pass through unchanged.
 */
using Oracle.Determinations.Engine.Local.Eval;

namespace Oracle.Determinations.Engine.Local
{
    /// <summary>
    /// Filters the silent and invisible flags before reporting to a delegate reporter.
    /// </summary>
    internal sealed class SilentInvisibleReportFilter : BackwardChainReporter
    {
        /// <summary>
        /// Constructs a new filter.
        /// </summary>
        /// <param name="Delegate">Delegate to report to.</param>
        /// <param name="includeSilent">Included silent attributes in explanation.</param>
        /// <param name="includeInvisible">Included invisible attributes in explanation.</param>
        public SilentInvisibleReportFilter( BackwardChainReporter Delegate, bool includeSilent, bool includeInvisible )
        {
            m_Delegate = Delegate;
            // Stored inverted so each forwarded flag needs a single AND: includeSilent true makes
            // m_DefaultSilent false, and silent && false is always false.
            m_DefaultSilent = !includeSilent;
            m_DefaultInvisible = !includeInvisible;
        }

        /// <inherits/>
        public void StartBackwardChain( LocalEntityInstance instance )
        {
            m_Delegate.StartBackwardChain( instance );
        }

        /// <inherits/>
        public void EndBackwardChain( )
        {
            m_Delegate.EndBackwardChain();
        }

        /// <inherits/>
        public void MarkRelationshipInstance(
                LocalEntityInstance instance,
                LocalRelationship relationship,
                Expression[] subExpressions,
                bool invisible,
                Relevance expressionRelevance )
        {
            // Mark calls carry only an invisible flag, so only that flag is masked.
            m_Delegate.MarkRelationshipInstance( instance, relationship, subExpressions,
                    invisible && m_DefaultInvisible, expressionRelevance );
        }

        /// <inherits/>
        public bool EnterRelationshipInstance(
                LocalEntityInstance instance,
                LocalRelationship relationship,
                bool silent,
                bool invisible,
                Relevance expressionRelevance )
        {
            // The delegate's boolean result is returned unchanged.
            return m_Delegate.EnterRelationshipInstance( instance, relationship, silent && m_DefaultSilent,
                    invisible && m_DefaultInvisible, expressionRelevance );
        }

        /// <inherits/>
        public void LeaveRelationshipInstance(
                LocalEntityInstance instance,
                LocalRelationship relationship,
                bool silent,
                bool invisible )
        {
            // Leave calls are masked the same way as the matching Enter call, so for the same
            // inputs the delegate sees the same flag values on both sides.
            m_Delegate.LeaveRelationshipInstance( instance, relationship, silent && m_DefaultSilent,
                    invisible && m_DefaultInvisible );
        }

        /// <inherits/>
        public void MarkAttributeInstance(
                LocalEntityInstance instance,
                LocalAttribute attr,
                bool invisible,
                Relevance relevance )
        {
            m_Delegate.MarkAttributeInstance( instance, attr, invisible && m_DefaultInvisible, relevance );
        }

        /// <inherits/>
        public bool EnterAttributeInstance(
                LocalEntityInstance instance,
                LocalAttribute attr,
                bool silent,
                bool invisible,
                Relevance relevance )
        {
            return m_Delegate.EnterAttributeInstance( instance, attr, silent && m_DefaultSilent, invisible &&
                    m_DefaultInvisible, relevance );
        }

        /// <inherits/>
        public void LeaveAttributeInstance(
                LocalEntityInstance instance,
                LocalAttribute attr,
                bool silent,
                bool invisible )
        {
            m_Delegate.LeaveAttributeInstance( instance, attr, silent && m_DefaultSilent, invisible &&
                    m_DefaultInvisible );
        }

        /// <inherits/>
        public void MarkExpressionFailure( LocalEntityInstance instance )
        {
            m_Delegate.MarkExpressionFailure( instance );
        }

        /// <inherits/>
        public BackwardChainFlags GetFlags()
        {
            return m_Delegate.GetFlags();
        }

        /// <inherits/>
        public bool EnterRelationshipInstanceItem(
            LocalEntityInstance instance, LocalEntityInstance target, LocalRelationship relationship,
            bool silent, bool invisible, Relevance relevance )
        {
            // Handled here without reaching the delegate: the item is reported as entered with
            // true, and the delegate sees no item calls.
            return (true);
        }

        /// <inherits/>
        public void LeaveRelationshipInstanceItem(
            LocalEntityInstance instance, LocalEntityInstance target, LocalRelationship relationship,
            bool silent, bool invisible )
        {
            // Likewise not forwarded, matching EnterRelationshipInstanceItem.
            ;
        }
        
        /// <inherits/>
        public bool EnterExpression( ExpressionMarker expr, LocalEntityInstance instance,
            EvaluationContext evalContext, Relevance relevance )
        {
            // Expression calls carry no silent or invisible flag and are forwarded unchanged.
            return m_Delegate.EnterExpression( expr, instance, evalContext, relevance );
        }
        
        /// <inherits/>
        public void LeaveExpression()
        {
            m_Delegate.LeaveExpression();
        }
        

        private readonly BackwardChainReporter m_Delegate;
        /// <summary>
        /// True when invisible items keep their invisible flag, which is when includeInvisible was
        /// false.
        /// </summary>
        private readonly bool m_DefaultInvisible;
        /// <summary>
        /// True when silent items keep their silent flag, which is when includeSilent was false.
        /// </summary>
        private readonly bool m_DefaultSilent;
    }
}
