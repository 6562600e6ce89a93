using System;
namespace Oracle.Determinations.Engine.Local.Eval
{
	using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;	
	using GregorianCalendar = Oracle.Determinations.Masquerade.Util.GregorianCalendar;
	using Calendar = Oracle.Determinations.Masquerade.Util.Calendar;
	using Date = Oracle.Determinations.Masquerade.Util.Date;
	
	/*
	 * The expression type for a unary date operation.
	 */
	public sealed class ExpressionUnaryDate : NonConditionalSimpleExpression
	{
		
		// Unary operators
		public const sbyte YEAR_END = 1;
		public const sbyte YEAR_START = 2;
		
		private readonly sbyte m_Op;
		
		/*
		 * Construct a new ExpressionUnaryDate
		 *
		 * @param op The date operator applied to the given expression
		 * @param expression The expression to which op is to be applied
		 */
		public ExpressionUnaryDate(sbyte op, Expression subExpression):base(subExpression)
		{   
			// Valid operators are the contiguous range YEAR_END to YEAR_START.
			if(op < YEAR_END || op > YEAR_START)
			{
				throw new IllegalArgumentException("Cannot decipher unary date operator " + op);
			}
			
			sbyte type = subExpression.GetValueType();
			
			if((type & HaleyType.DATE_OR_DATETIME) == 0)
			{
				throw new IllegalArgumentException("Cannot perform date unary expression on expression with type " + HaleyType.ToString(type));
			}
			
			m_Op = op;
		}
		
		/*
		 * Do not use EvaluateSlice() because this will never return an UNDEFINED result
		 */
		public override Object EvaluateSliceNonConditional(LocalEntityInstance instance, System.Object[] Params)
		{
			object D = Params[0];
			// Uses the engine time zone so the year boundary falls on that zone's calendar days.
			Calendar cal = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
			cal.SetTime((Date) D);
			// Reset to midnight.
			cal.Set(Oracle.Determinations.Masquerade.Util.Calendar.HOUR_OF_DAY, 0);
			cal.Clear(Oracle.Determinations.Masquerade.Util.Calendar.MINUTE);
			cal.Clear(Oracle.Determinations.Masquerade.Util.Calendar.SECOND);
			cal.Clear(Oracle.Determinations.Masquerade.Util.Calendar.MILLISECOND);
			
			switch (m_Op)
			{
				// December 31 and January 1 exist in every year.
				case YEAR_END: 	cal.Set(Oracle.Determinations.Masquerade.Util.Calendar.MONTH,Oracle.Determinations.Masquerade.Util.Calendar.DECEMBER);
					cal.Set(Oracle.Determinations.Masquerade.Util.Calendar.DATE, 31);
					break;
				case YEAR_START: 	cal.Set(Oracle.Determinations.Masquerade.Util.Calendar.MONTH, Oracle.Determinations.Masquerade.Util.Calendar.JANUARY);
					cal.Set(Oracle.Determinations.Masquerade.Util.Calendar.DATE, 1);
					break;
				default: throw new IllegalArgumentException("Unknown operator specified for unary date expression: " + m_Op);
			}
			
			
			return cal.GetTime();
		}
		
		override public sbyte GetValueType()
		{
			return HaleyType.DATE;
		}	
		
		/*
		 * @return A description of this expression, naming its operator
		 */
		override public System.String ToString()
		{                 
			System.String opName;
			if(m_Op == YEAR_START)
			{
				opName = "YearStart";
			}
			else
			{
				opName = "YearEnd";
			}
			return "ExpressionDate" + opName + " { date = " + m_SubExpressions[0] + " }";
		}
	}
}
