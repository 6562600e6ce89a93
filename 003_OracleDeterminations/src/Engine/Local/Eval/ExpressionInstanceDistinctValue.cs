/*
 * Picks the value whose condition holds among a relationship's target instances, for one time
 * slice. Evaluate returns uncertain at once when the relationship itself is uncertain; otherwise
 * it defers to the base class. EvaluateSlice combines the selector parameters into alternating
 * condition and value results. It then returns the value of the single true condition, with
 * uncertainty and unknowns taking priority over it.
 */
using System;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;

namespace Oracle.Determinations.Engine.Local.Eval
{
	public sealed class ExpressionInstanceDistinctValue : RelationshipExpression
	{
		public ExpressionInstanceDistinctValue( RelationshipRef relationship, Expression value, Expression condition, String scopeId ) :
			base( relationship, condition, value, scopeId )
		{
			// The condition's type is tested bitwise against the boolean flag, so any value type
			// that includes that flag is accepted.
			if ( ( condition.GetValueType() & HaleyType.BOOLEAN ) == 0 )
			{
				throw new IllegalArgumentException
					( "condition for instance distinct value must be boolean" );
			}
		}

		public override Object Evaluate( EvaluationContext evalContext, LocalEntityInstance instance )
		{
			if ( m_RelationshipRef.IsUncertain( instance ) )
			{
				return Uncertain.INSTANCE;
			}
			return base.Evaluate( evalContext, instance );
		}

		public override Object EvaluateSlice( LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate,
			Object[] Params, Relevance[] relevance )
		{
			var selectors = CombineSelectors( Params, 0, false );
			var exprRelevance = CombineRelevance( relevance, 0 );
			Object result = null;
			var isUncertain = false;
			var isUnknown = false;
			var distinct = false;
			// Selectors alternate condition and value, so pair k sits at 2k and 2k+1. Example:
			// [true, 5, false, 7] yields 5; [true, 5, true, 7] yields uncertain; [null, 3, true,
			// 5] yields null, because unknown outranks a found value.
			for ( var i = 0; i < selectors.Length && !isUncertain; i += 2 )
			{
				var conditionResult = selectors[i];
				var exprResult = selectors[i + 1];
				if ( exprRelevance != null )
				{
					// Each condition the loop reaches is marked relevant for this slice; pairs
					// after an uncertain one are never reached and get no relevance.
					exprRelevance[i].SetRelevance( startDate, endDate );
				}
				if ( Uncertain.INSTANCE == conditionResult )
				{
					isUncertain = true;
					distinct = false;
				}
				else if ( conditionResult == null )
				{
					isUnknown = true;
				}
				else if ( ( (Boolean) conditionResult ).BooleanValue() )
				{
					// A value is marked relevant only when its own condition is true.
					if ( exprRelevance != null )
					{
						exprRelevance[i + 1].SetRelevance( startDate, endDate );
					}
					// A second true condition makes the result ambiguous. Once that happens the
					// loop stops because isUncertain is set.
					if ( distinct || exprResult == Uncertain.INSTANCE )
					{
						isUncertain = true;
					}
					else if ( exprResult == null )
					{
						isUnknown = true;
					}
					else
					{
						result = exprResult;
					}
					// An unknown condition leaves this flag set, so a later true condition
					// still makes the result ambiguous.
					distinct = true;
				}
			}
			if ( relevance != null )
			{
				ExtractSelectorRelevance( Params, 0, false, exprRelevance, relevance );
			}
			// Priority: uncertain first, then null for unknown, then the single value. When
			// nothing qualified, the result is uncertain.
			if ( isUncertain )
			{
				return Uncertain.INSTANCE;
			}
			if ( isUnknown )
			{
				return null;
			}
			if ( distinct )
			{
				return result;
			}
			return Uncertain.INSTANCE;
		}

		public override sbyte GetValueType()
		{
			return m_RelationshipSubExpressions[1].GetValueType();
		}

		public override String ToString() 
		{
			return "ExpressionInstanceDistinctValue { ' ; qualifier = " +
				m_RelationshipSubExpressions[1] +
				" ; expression = " + m_RelationshipSubExpressions[0] + " }";
		}
	}
}
