using System;
using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
using TemporalEvaluation = Oracle.Determinations.Engine.Local.Temporal.TemporalEvaluation;

namespace Oracle.Determinations.Engine.Local.Eval
{
	
	/// <summary>Evaluator for expressions using the 'power' operator  </summary>
	public sealed class ExpressionPower:SimpleExpression
	{
        /// <summary> Instantiates a new expression power.</summary>
		/// <param name="left">left sub-expression
		/// </param>
		/// <param name="right">right sub-expression
		/// </param>
		public ExpressionPower(Expression left, Expression right):base(left, right)
		{
			sbyte leftType = left.GetValueType();
			// Either side that is not a number or currency is rejected when the expression is
			// built.
			if ((leftType & HaleyType.NUMBER_OR_CURRENCY) == 0)
			{
				throw new IllegalArgumentException("Cannot perform numeric expression " + "on left expression with type " + HaleyType.ToString(leftType));
			}
			sbyte rightType = right.GetValueType();
			if ((rightType & HaleyType.NUMBER_OR_CURRENCY) == 0)
			{
				throw new IllegalArgumentException("Cannot perform numeric expression on right expression " + "with type " + HaleyType.ToString(rightType));
			}
		}

		/// <summary> Raises the left value to the power of the right value.
		/// </summary>
		/// <param name="instance">
		/// </param>
		/// <param name="startDate">
		/// </param>
		/// <param name="endDate">
		/// </param>
		public override object EvaluateSlice(LocalEntityInstance instance, Temporal.ChangePointDate startDate, Temporal.ChangePointDate endDate, object[] Params, Relevance[] relevance)
		{
			Object left = Params[0];
			Object right = Params[1];

		    bool leftNull = left == null;
			bool leftUncertain = left == Uncertain.INSTANCE;
			bool rightNull = right == null;
			bool rightUncertain = right == Uncertain.INSTANCE;

			// x ^ 0 == 1, even if the left hand side is null or uncertain.
			if (!rightNull && !rightUncertain && ((Masquerade.Lang.Number) right).DoubleValue() == 0.0) {
				if (relevance != null) {
					relevance[1].SetRelevance(startDate, endDate);
				}
				return new Masquerade.Lang.Double(1.0);
			}
            				
            // An uncertain exponent makes the result uncertain; the left side is marked relevant
            // only when it is not null.
            if (rightUncertain)
            {
                // if the right hand side is universally uncertain we can't compute the result
                if (relevance != null) {
                	relevance[1].SetRelevance(startDate, endDate);
                	if (!leftNull) {
                		relevance[0].SetRelevance(startDate, endDate);
                	}
                }
                return Uncertain.INSTANCE;
            }
            else if (relevance != null)
            {
                // in all other cases the left and right hand sides are relevant to the result (even if one of them is null)
                relevance[0].SetRelevance(startDate, endDate);
                relevance[1].SetRelevance(startDate, endDate);
            }
			
			// now check for null and uncertain values on the left hand side            
            if (leftNull || rightNull)
            {
                return null;
            }
            else if (leftUncertain)
            {
                return Uncertain.INSTANCE;
            }
			
			double leftVal = ((Masquerade.Lang.Number) left).DoubleValue();
			double rightVal = ((Masquerade.Lang.Number) right).DoubleValue();
			double result = System.Math.Pow(leftVal, rightVal);
            // Called on the raw Pow result so out-of-range outcomes such as NaN or infinity go
            // through the shared arithmetic check rather than being returned.
            ExpressionEvaluation.CheckArithmeticResult(result);
			return new Masquerade.Lang.Double(result);
		}
		
		
		/// <summary> <see cref="Expression.GetValueType">
		/// </see>
		/// </summary>
		public override sbyte GetValueType()
		{
			// The result keeps the left side's numeric type bits.
			return (sbyte) (m_SubExpressions[0].GetValueType() & HaleyType.NUMBER_OR_CURRENCY);
		}

		/// <summary>Returns a string representation of this object </summary>
		public override System.String ToString()
		{
			return "ExpressionPower { left = " + m_SubExpressions[0] + " ; right = " + m_SubExpressions[1] + " }";
		}
	}
}
