using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Local.Eval
{
    using Oracle.Determinations.Masquerade.IO;
    using Oracle.Determinations.Masquerade.Lang;
    using Oracle.Determinations.Engine.Local.Temporal;
    /// <summary>
    /// An <code>ExpressionTextConstant</code> is an <code>Expression</code> for a text constant value. The value
    /// may be constant typically String but could be of type TemporalValue.  Using an instance of this class, a
    /// determinations engine may return a text value from a constant expression.
    /// </summary>
    public sealed class ExpressionTextConstant : SimpleExpression
    {
        /// <summary>
        /// The constant value this expression represents.
        /// </summary>
        private readonly Object m_Value;

        /// <summary>
        /// Constructs an <code>ExpressionTextConstant</code> with a specified <code>String</code> value.
        /// </summary>
        /// <param name="v">the constant text value of this expression</param>
        /// <exception cref="NullPointerException">if <code>v</code> is null</exception>
        public ExpressionTextConstant(string v)
        {
            // The value is only ever a non-null string or temporal value, so EvaluateSlice never
            // returns null.
            if (v == null)
            {
                throw new NullPointerException("Constant text expression cannot be null");
            }

            this.m_Value = v;
        }

        /// <summary>
        /// Constructs an <code>ExpressionTextConstant</code> with a specified <code>TemporalValue</code>.
        /// </summary>
        /// <param name="v">the constant text value of this expression</param>
        /// <exception cref="NullPointerException">if <code>v</code> is null</exception>
        public ExpressionTextConstant(Oracle.Determinations.Engine.Local.Temporal.TemporalValue v)
        {
            if (v == null)
            {
                throw new NullPointerException("Constant text expression cannot be null");
            }

            this.m_Value = v;
        }

        /// <summary>
        /// Evaluate the slice for this expression
        /// </summary>
        /// <param name="instance">LocalEntityInstance</param>
        /// <param name="startDate">Start date of the change point</param>
        /// <param name="endDate">End date of the change point</param>
        /// <param name="Params">Parameters to be passed for evaluation of the slice</param>
        /// <param name="relevance">Used for decision report related evaluations.</param>
        /// <returns>the constant text value of this expression</returns>
        public override Object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, Object[] Params, Relevance[] relevance)
        {
            // The same value is returned for every slice and instance, since the constant has no
            // subexpressions.
            return this.m_Value;
        }

        /// <summary>
        /// Get type of this expression
        /// </summary>
        /// <returns>type of this expression</returns>
        public override sbyte GetValueType()
        {
            // Reports the same value type whether the constant holds a string or a temporal value.
            return HaleyType.TEXT;
        }

        /// <summary>
        /// Gets the constant value this expression represents.
        /// </summary>
        /// <returns>the constant text value of this expression</returns>
        public Object GetValue()
        {
            return this.m_Value;
        }

        /// <summary>
        /// Gets a string representation of this expression
        /// </summary>
        /// <returns>a string describing this expression</returns>
        public override string ToString()
        {
            return "ExpressionTextConstant { value = '" + this.m_Value + "' }";
        }
    }
}
