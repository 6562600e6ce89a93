using Serializable = Oracle.Determinations.Masquerade.IO.Serializable;

namespace Oracle.Determinations.Engine.Local.Eval
{
	
	/// <summary>Class representing the evaluation of an expression to a instance      </summary>
	public sealed class ExpressionInstance:Serializable
	{
        private readonly Expression m_Expression;

        private readonly LocalEntityInstance m_EntityInstance;

        /// <summary> Instantiates a Expression instance</summary>
        /// <param name="expression">
        /// </param>
        /// <param name="entityInstance">
        /// </param>
        public ExpressionInstance(Expression expression, LocalEntityInstance entityInstance)
		{
			m_Expression = expression;
			m_EntityInstance = entityInstance;
		}

        /// <summary>Returns the expression used to create the instance      </summary>
        public Expression GetExpression()
        {
            return m_Expression;
        }

        /// <summary>Returns the entity instance</summary>
        public LocalEntityInstance GetEntityInstance()
        {
            return m_EntityInstance;
        }

        /// <summary>Evaluates the expression</summary>
        /// <param name="evalContext">specifies unknown-answer behavior and the set of excluded instances.</param>
        /// <returns> result of evaluation
        /// </returns>
        public object Evaluate(EvaluationContext evalContext)
        {
            return this.m_Expression.Evaluate(evalContext, m_EntityInstance);
        }

        public override bool Equals(object o)
		{
			if (this == o)
				return true;
			if (o == null || GetType() != o.GetType())
				return false;
			
			ExpressionInstance ret = (ExpressionInstance) o;
			
			if (!m_EntityInstance.Equals(ret.m_EntityInstance))
				return false;
			if (!m_Expression.Equals(ret.m_Expression))
				return false;
			
			return true;
		}
		
		public override int GetHashCode()
		{
			int result = m_Expression.GetHashCode();
			// 31-multiplier combination of both fields' hashes, consistent with Equals comparing
			// both.
			result = 31 * result + m_EntityInstance.GetHashCode();
			return result;
		}
		
		
		public override System.String ToString()
		{
			return "ExpressionInstance { expression = " + m_Expression + "; entity instance = '" + m_EntityInstance + " }";
		}
	}
}
