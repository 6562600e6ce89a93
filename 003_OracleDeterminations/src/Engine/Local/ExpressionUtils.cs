using System;
using Comparator = Oracle.Determinations.Masquerade.Util.Comparator;

namespace Oracle.Determinations.Engine.Local{

   using ExpressionDateConstant = Oracle.Determinations.Engine.Local.Eval.ExpressionDateConstant;
   using ExpressionVisitor = Oracle.Determinations.Engine.Local.Eval.ExpressionVisitor;        
   
   using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
   using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
   using Number = Oracle.Determinations.Masquerade.Lang.Number;
   using RuntimeException = Oracle.Determinations.Masquerade.Lang.RuntimeException;
   using Date = Oracle.Determinations.Masquerade.Util.Date;
   using GregorianCalendar = Oracle.Determinations.Masquerade.Util.GregorianCalendar;
   using List = Oracle.Determinations.Masquerade.Util.List;
   using ArrayList = Oracle.Determinations.Masquerade.Util.ArrayList;   
   using TemporalValue = Oracle.Determinations.Engine.Local.Temporal.TemporalValue;
   
	/*
	 * ExpressionUtils is a collection of miscellaneous static functions
	 * used by the Expression and ExpressionInstance objects.
	 */
	public static class ExpressionUtils
	{
		/*
		 * Invokes ExpressionInstance::evaluate, catching any RuntimeException instances
		 * that are thrown.  Exceptions are converted into the ExpressionFailure value.
		 */
		public static object CheckedEvaluate(Oracle.Determinations.Engine.Local.Eval.EvaluationContext evalContext, Oracle.Determinations.Engine.Local.Eval.ExpressionInstance instance)
		{
			// Only RuntimeException is caught; any other exception type still propagates to the
			// caller.
			try
			{
				return instance.Evaluate(evalContext);
			}
			catch (RuntimeException e)
			{
				return ExpressionFailure.INSTANCE;
			}
		}
		
		/*
		 * Invokes Expression::evaluate for the given entity instance, catching any
		 * RuntimeException instances that are thrown.  Exceptions are converted
		 * into the ExpressionFailure value.
		 */
		public static object CheckedEvaluate(Oracle.Determinations.Engine.Local.Eval.EvaluationContext evalContext, Oracle.Determinations.Engine.Local.Eval.Expression expression, LocalEntityInstance instance)
		{
			try
			{
				return expression.Evaluate(evalContext, instance);
			}
			catch (RuntimeException e)
			{
				return ExpressionFailure.INSTANCE;
			}
		}         
		
		/**
		 * Standard comparison logic used by almost all expressions.  Returns 0
		 * if the values are equal (in the sense defined in section 5.3.1 of the spec,
		 * which is slightly different than the definition found in Value::equals),
		 * a negative number if the left value is less than the right value, or
		 * a positive number if the left value is greater than the right value.
		 *
		 * If either of the values is null, Uncertain or temporal, an IllegalArgumentException
		 * is thrown so the caller can respond appropriately.
		 */
		public static int Compare(Object lv, Object rv)
		{
			// Null stands for an unknown value here, so callers must resolve unknown, uncertain
			// and temporal operands before comparing.
			if(lv == null || rv == null)
			{
				throw new IllegalArgumentException("unknown values not supported");
			}
			if(lv == Uncertain.INSTANCE || rv == Uncertain.INSTANCE)
			{
				throw new IllegalArgumentException("uncertain values not supported");
			}
			if(lv is TemporalValue || rv is TemporalValue)
			{
				throw new IllegalArgumentException("temporal values not supported");
			}
			
			// Dates are matched by reference against the EARLIEST and LATEST constants so those
			// sentinels order outside every real date without relying on their stored value.
			int val;
			if(lv is Date && rv is Date)
			{   
				// Reference equality first, so two identical sentinels compare equal rather than
				// falling into the ordering branches below.
				if(lv == rv)
				{
					val = 0;
				}
				else if(lv == ExpressionDateConstant.EARLIEST_VALUE || rv == ExpressionDateConstant.LATEST_VALUE)
				{
					val = -1;
				}
				else if(lv == ExpressionDateConstant.LATEST_VALUE || rv == ExpressionDateConstant.EARLIEST_VALUE)
				{
					val = 1;
				}
				else
				{
					val = ((Date)lv).CompareTo((Date)rv);
				}
			}
			else if (lv is Number && rv is Number)
			{                                                
				double dl = ((Number)lv).DoubleValue();
				double dr = ((Number)rv).DoubleValue();
				// Relative tolerance of one part in ten billion of the larger magnitude, e.g. 1e10
				// and 1e10+0.5 compare equal since delta is 1. When both are zero, delta is zero
				// and only exact zero matches.
				double delta = Math.Max(Math.Abs(dl), Math.Abs(dr)) / 10000000000.0;
				if(Math.Abs(dl - dr) <= delta)
				{                      
					val = 0;
				}
				else if(dl > dr)
				{
					val = 1;
				}
				else
				{
					val = -1;
				}
			}
			else
			{   
				// Any other pairing, including mixed types such as a Number against a Date, relies
				// on the left value being IComparable and accepting the right one.
				val = ((IComparable)lv).CompareTo(rv);
			}                    
			return val;
		}       
		
		/*
		 * Visit the sequence of containing relationships, starting at the top-most parent
		 */
		public static void VisitContainment(ExpressionVisitor visitor, Entity entity, object arg)
		{
			// Relationships are inserted at the front, so the list runs from the top-most parent
			// down to the entity itself.
			List sequence = new ArrayList();
			
			// keep going until we hit the global entity
			while(! entity.IsGlobal())
			{
				sequence.Add(0, entity.GetContainingRelationship());
				entity = entity.GetParentEntity();
			}
			
			int i;
			// Stops at the first relationship the visitor declines to enter; i then counts only
			// the relationships actually entered.
			for(i = 0; i < sequence.Size(); ++i)
			{
				if(visitor.EnterRelationship((Relationship)sequence.Get(i), true, arg))
				{
					continue;
				}
				else
				{
					break;
				}
			}
			
			// Leaves the entered relationships in reverse order, so every EnterRelationship that
			// returned true gets a matching LeaveRelationship and the declined one gets none.
			for(--i; i >= 0; --i)
			{
				visitor.LeaveRelationship((Relationship)sequence.Get(i), arg);
			}
		}
			
	}
}
