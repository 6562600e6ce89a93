using System;
namespace Oracle.Determinations.Engine.Local.Eval
{
	using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
	
	/*
	 * The expression type for a unary arithmetic numeric operation.
	 */
	public sealed class ExpressionUnaryNumericCurrency : NonConditionalSimpleExpression
	{
		
		// Unary operators
		public const sbyte ABS = 1;
		public const sbyte NEGATE = 2;
		public const sbyte SQRT = 3;
		
		private readonly sbyte m_Op;
		
		/*
		 * Construct a new ExpressionUnaryNumericCurrency
		 *
		 * @param op The numeric operator applied to the given expression
		 * @param expression The expression to which op is to be applied
		 */
		public ExpressionUnaryNumericCurrency(sbyte op, Expression subExpression):base(subExpression)
		{   
			// Valid operators are the contiguous range ABS to SQRT, so any new operator must
			// extend that range.
			if(op < ABS || op > SQRT)
			{
				throw new IllegalArgumentException("Cannot decipher unary arithmetic operator " + op);
			}
			
			sbyte type = subExpression.GetValueType();
			
			// The operand must carry at least one numeric type bit, or construction fails.
			if((type & HaleyType.NUMBER_OR_CURRENCY) == 0)
			{
				throw new IllegalArgumentException("Cannot perform numeric unary expression on expression with type " + HaleyType.ToString(type));
			}
			
			m_Op = op;
		}
		
		/*
		 * Do not use EvaluateSlice() because this will never return an UNDEFINED result
		 */
		public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, System.Object[] Params)
		{
			// The operand is cast to Number with no null or Uncertain check, so those values must
			// be handled before this method is reached.
			double d = ((Oracle.Determinations.Masquerade.Lang.Number)Params[0]).DoubleValue();
			double result;
			
			switch (m_Op)
			{				
				case ABS: result = System.Math.Abs(d); break;
				case NEGATE: result = -d; break;                                 
				// Sqrt of a negative number yields NaN, which is passed to CheckArithmeticResult.
				case SQRT: result = System.Math.Sqrt(d); break;
				
				default: throw new IllegalArgumentException("Unknown operator specified for unary arithmetic numeric expression: " + m_Op);
			}
			
			ExpressionEvaluation.CheckArithmeticResult(result);
			
			return new Oracle.Determinations.Masquerade.Lang.Double(result);
		}
		
		override public sbyte GetValueType()
		{
			// The result keeps only the numeric bits of the operand type.
			return (sbyte) (m_SubExpressions[0].GetValueType() & HaleyType.NUMBER_OR_CURRENCY);
		}	
		
		/*
		 * @return A description of this expression, naming its operator
		 */
		override public System.String ToString()
		{                 
			System.String opName;
			
			switch (m_Op)
			{				
				case ABS: opName = "Abs"; break;
				case NEGATE: opName = "Negate"; break;				
				case SQRT: opName = "Sqrt"; break;
				
				default: opName = "Unknown"; break;
			}
                                    
			return "ExpressionyNumeric" + opName + " { number = " + m_SubExpressions[0] + " }";
		}
	}
}
