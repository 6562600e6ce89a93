namespace Oracle.Determinations.Engine.Local.Eval 
{
    using System;
    using Masquerade.Lang;

    /// <summary>
    /// An expression visitor (see the 'visitor design pattern') that scans
    /// expressions for a specific feature.
    /// </summary>
    public sealed class FeatureExistsVisitor : ExpressionVisitor 
    {
        /// <summary>
        /// The feature type we're looking for.
        /// </summary>
        private readonly short m_Feature;

        /// <summary>
        /// Flags if the feature was found or not.
        /// </summary>
        private bool m_Found;

        /// <summary>
        /// Creates a new instance of this object with the provided
        /// parameters.
        /// </summary>
        /// <param name="feature">Feature to search for.</param>
        public FeatureExistsVisitor(short feature)
        {
            m_Feature = feature;
        }

        /// <summary>
        /// Visits an expression to determine if the feature is present. If so, 
        /// we stop visiting its children.
        /// </summary>
        /// <param name="expr">Expression being visited.</param>
        /// <param name="arg">Argument passed on to the children.</param>
        public void VisitExpression(Expression expr, Object arg)
        {
            // Once the feature is found, the rest of the tree is skipped.
            if (m_Found)
                return;

            short fl = expr.GetFeatures();
            // Every requested feature bit must be present on the same expression; having some of
            // them in one expression and the rest in another does not count.
            if ((m_Feature & fl) == m_Feature)
            {
                m_Found = true;
                return;
            }

            // Children are only visited when this expression does not have the feature.
            expr.AcceptChildren(this, arg);
        }

        /// <summary>
        /// Determines if the feature was found (if any exists).
        /// </summary>
        /// <returns>True or false.</returns>
        public bool IsFound()
        {
            return m_Found;
        }

        /// <summary>
        /// Prepares this object for re-use. Original constructor
        /// arguments remain.
        /// </summary>
        public void Reset()
        {
            // The feature searched for is kept; only the found flag is cleared.
            m_Found = false;
        }
    }
}
