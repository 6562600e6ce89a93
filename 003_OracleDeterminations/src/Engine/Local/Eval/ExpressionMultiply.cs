/*
 * Multiplies two number or currency subexpressions within one date slice, using null for an
 * unknown value and Uncertain.INSTANCE for an uncertain one. The constructor rejects non-numeric
 * operands and fixes the result type. EvaluateSlice receives the operand values already evaluated
 * in Params and records in relevance which operands decided the result. A zero on either side wins
 * over an unknown or uncertain value on the other side.
 */
using System;

namespace Oracle.Determinations.Engine.Local.Eval
{
	using ChangePointDate = Oracle.Determinations.Engine.Local.Temporal.ChangePointDate;
	
	using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
	using RuntimeException = Oracle.Determinations.Masquerade.Lang.RuntimeException;
	
	/*
	 * The expression type for multiplication.
	 */
	public sealed class ExpressionMultiply : SimpleExpression
	{
		// The returned value type
		private readonly sbyte m_Type;
		
		/*
		 * Construct a new ExpressionMultiply.
		 *
		 * @param left The left expression to multiply
		 * @param right The right expression to multiply
		 */   
		public ExpressionMultiply(Expression left, Expression right):base(left, right)
		{   
			sbyte lType = left.GetValueType();
			
			if((lType & HaleyType.NUMBER_OR_CURRENCY) == System.Byte.MinValue)
			{
				throw new IllegalArgumentException("Cannot perform numeric expression on left expression with type " + HaleyType.ToString(lType));
			}
			
			sbyte rType = right.GetValueType();
			
			if((rType & HaleyType.NUMBER_OR_CURRENCY) == System.Byte.MinValue)
			{
				throw new IllegalArgumentException("Cannot perform numeric expression on right expression with type " + HaleyType.ToString(rType));
			}
			
			// The result keeps the numeric flags both operands share, so CURRENCY times CURRENCY
			// gives CURRENCY. NUMBER times CURRENCY shares no flag and gives NUMBER.
			m_Type = (sbyte)((lType & rType) == 0?HaleyType.NUMBER:(lType & rType & HaleyType.NUMBER_OR_CURRENCY));
		}
		
		public override object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, System.Object[] Params, Relevance[] relevance)
		{
			object left = Params[0];
			object right = Params[1];
			
			// See RR Section 5.5
			bool leftNEU = left == null;
			bool leftUncertain = left == Uncertain.INSTANCE;
			
			bool rightNEU = right == null;
			bool rightUncertain = right == Uncertain.INSTANCE;
			
			// If either operand is zero, just return zero.
			bool leftZero = ((!leftNEU) && (!leftUncertain) && (((Oracle.Determinations.Masquerade.Lang.Number) left).DoubleValue() == 0));
			bool rightZero = ((!rightNEU) && (!rightUncertain) && (((Oracle.Determinations.Masquerade.Lang.Number) right).DoubleValue() == 0));
			
			// Zero short-circuits, so 0 times unknown is 0 rather than unknown. Only a zero
			// operand is marked relevant because it alone decided the result; when both are zero,
			// both are marked.
			if(leftZero || rightZero)
			{
				// Force relevance of other operand in separate "if", to support multiplication by 0 "short-circuit".			
				if(relevance != null)
				{
					if (leftZero)
					{
						relevance[0].SetRelevance(startDate, endDate);
					}
					
					if (rightZero)
					{
						relevance[1].SetRelevance(startDate, endDate);
					}
				}
				
				return new Oracle.Determinations.Masquerade.Lang.Double(0);
			}
			
			// Here neither operand is zero, so both are relevant even when the result is unknown
			// or uncertain.
			if(relevance != null)
			{
				relevance[0].SetRelevance(startDate, endDate);
				relevance[1].SetRelevance(startDate, endDate);
			}
			
			// Unknown is tested before uncertain, so unknown times uncertain is unknown.
			if(leftNEU || rightNEU)
			{
				return null;
			}
			
			if(leftUncertain || rightUncertain)
			{
				return Uncertain.INSTANCE;
			}
			
			double leftVal = ((Oracle.Determinations.Masquerade.Lang.Number) left).DoubleValue();
			double rightVal = ((Oracle.Determinations.Masquerade.Lang.Number) right).DoubleValue();
			
			double resVal = leftVal * rightVal;
			// The raw product, including one that overflows to infinity, is passed to
			// CheckArithmeticResult before it is wrapped as a Double.
			ExpressionEvaluation.CheckArithmeticResult(resVal);
			
			return new Oracle.Determinations.Masquerade.Lang.Double(resVal);
		}
		
		override public sbyte GetValueType()
		{
			
			return m_Type;
		}              
		
		override public System.String ToString()
		{                      
			return "ExpressionMultiply {left = " + m_SubExpressions[0] + " ; right = " + m_SubExpressions[1] + " }";
		}
	}
}
