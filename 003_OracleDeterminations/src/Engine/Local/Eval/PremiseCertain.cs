using System;
namespace Oracle.Determinations.Engine.Local.Eval
{	
	using ChangePointDate = Oracle.Determinations.Engine.Local.Temporal.ChangePointDate;	
	using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
	using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
	
	public sealed class PremiseCertain : SimpleExpression
	{
		public PremiseCertain(Expression subExpression):base(subExpression)
		{
		}
		
		/*
		 * Return TRUE if the inner expression evaluates to a certain value.
		 * Return FALSE if the inner expression evaluates to Uncertain.
		 * Return unknown if the inner expression evaluates to unknown.
		 */
		override public Object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, System.Object[] Params, Relevance[] relevance)
		{
			// Relevance is set over the whole slice before branching, because the outcome always
			// depends on the operand.
			Object operand = Params[0];
			
			// relevance is the same, regardless of the value of operand.
			Relevance.SetRelevance(relevance, 0, startDate, endDate);
			// Uncertain is tested before the null check, so it yields FALSE rather than falling
			// through to unknown.
			if(operand == Uncertain.INSTANCE)
			{
				return Boolean.FALSE;
			}
			else if(operand != null)
			{
				return Boolean.TRUE;
			}
			else
			{
				return null;
			}			
		}
		
		public override sbyte GetValueType()
		{
			return HaleyType.BOOLEAN;
		}
		
		override public System.String ToString()
		{
			return "PremiseCertain { expression = " + m_SubExpressions[0] + " }";
		}		                  
	}
}
