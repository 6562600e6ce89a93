/*
 * Implements real division, integer division and modulus over number or currency operands. The
 * constructor validates the operator and both operand types and fixes the result type once.
 * Evaluation then works one time slice at a time on already evaluated operand values. A zero left
 * operand short-circuits to 0; otherwise unknown (null) outranks uncertain. Each computed result
 * passes through ExpressionEvaluation.CheckArithmeticResult before it is boxed as a Double.
 */
using System;

using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Util;
using Boolean   = Oracle.Determinations.Masquerade.Lang.Boolean;
using Character = Oracle.Determinations.Masquerade.Lang.Character;
using Short     = Oracle.Determinations.Masquerade.Lang.Short;
using Integer   = Oracle.Determinations.Masquerade.Lang.Integer;
using Long      = Oracle.Determinations.Masquerade.Lang.Long;
using Float     = Oracle.Determinations.Masquerade.Lang.Float;
using Double    = Oracle.Determinations.Masquerade.Lang.Double;

namespace Oracle.Determinations.Engine.Local.Eval
{
	public sealed class ExpressionDivMod : SimpleExpression 
	{
		// ExpressionDivMod operators:

		public const sbyte DIVIDE          = 1;
		public const sbyte INTEGER_DIVIDE  = 2;
		public const sbyte MODULUS         = 3;

		private readonly sbyte m_Op;
		private readonly sbyte m_Type;

		public ExpressionDivMod( 
			sbyte op,
			Expression left, 
			Expression right) : base (left, right)
		{
			// Only operators 1 to 3 get past this check, and m_Op is readonly, so the later
			// switches only ever see these three values.
			if ( op < DIVIDE || op > MODULUS ) 
			{
                throw new IllegalArgumentException("Cannot decipher operator " + op);
			}
			
			sbyte leftType = left.GetValueType();
			if ((leftType & HaleyType.NUMBER_OR_CURRENCY) == 0)
				throw new IllegalArgumentException("Cannot perform numeric expression on left expression with type "+HaleyType.ToString(leftType)+": "+left.ToString());

			sbyte rightType = right.GetValueType();
			if ((rightType & HaleyType.NUMBER_OR_CURRENCY) == 0)
				throw new IllegalArgumentException("Cannot perform numeric expression on right expression with type "+HaleyType.ToString(rightType));

			// Same operand types keep their type except plain division, which yields NUMBER; mixed
			// types yield CURRENCY.
			if (leftType == rightType)
			{
				if (op == DIVIDE)
					m_Type = HaleyType.NUMBER;
				else
					m_Type = leftType;
			}
			else
				m_Type = HaleyType.CURRENCY;
			
			m_Op = op;
		}

		public override Object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, Object[] Params, Relevance[] relevance) 
		{
			Object leftValue = Params[0];
			Object rightValue = Params[1];
			bool leftUnknown = (leftValue == null);
			bool leftUncertain = (leftValue == Uncertain.INSTANCE);
			bool rightUnknown = (rightValue == null);
			bool rightUncertain = (rightValue == Uncertain.INSTANCE);

			// Special case if LeftExp is 0
			bool bZero = false;
			if (!leftUnknown && !leftUncertain) 
			{
				if( m_Op == INTEGER_DIVIDE ) 
				{
					// For integer division the left value is truncated before the zero test. A
					// left value of 0.7 therefore counts as zero and yields 0, while plain
					// division or modulus does not treat 0.7 as zero.
					if( (long)((Number)leftValue).DoubleValue() == 0L ) 
					{
						bZero = true;
					}
				}
				else 
				{
					if( ((Number)leftValue).DoubleValue() == 0.0 ) 
					{
						bZero = true;
					}
				}
			}
			
			// Zero on the left gives 0 even when the right value is unknown, uncertain or zero.
			// Only the left operand is marked relevant in that case.
			if (bZero)
			{
				Relevance.SetRelevance(relevance,0,startDate,endDate);
				return new Double(0.0);
			}
			
			if (relevance != null)
			{
				relevance[0].SetRelevance(startDate,endDate);
				relevance[1].SetRelevance(startDate,endDate);
			}

			// Unknown is checked first, so a left unknown with a right uncertain gives null, not
			// Uncertain.
			if (leftUnknown || rightUnknown)
				return null;
			if (leftUncertain || rightUncertain)
				return Uncertain.INSTANCE;
	    
			double dLeft = ((Number)leftValue).DoubleValue();
			double dRight = ((Number)rightValue).DoubleValue();
			double res = 0;

			switch ( m_Op ) 
			{
				case DIVIDE:
					res = new LongDouble(dLeft).Divide(new LongDouble(dRight)).DoubleValue();
				break;
				case INTEGER_DIVIDE:
					// Both operands are truncated to long before dividing. For example, 7.9 and
					// 2.5 become 7 and 2, giving 3.
					res = ((long)dLeft) / ((long)dRight);
				break;
				case MODULUS:
					// The C# remainder on doubles takes the sign of the dividend, so -7 % 3 gives
					// -1.
					res = dLeft % dRight;
				break;
				default:
					throw new IllegalArgumentException("Unknown operator specified for arithmetic numeric expression: " + m_Op);
			}

			ExpressionEvaluation.CheckArithmeticResult(res);
			return new Double(res);
		}

		public override sbyte GetValueType() 
		{
			return m_Type;
		}

		public override String ToString() 
		{
			String type;

			switch ( m_Op ) 
			{
				case DIVIDE:
					type = "Divide";
					break;
				case INTEGER_DIVIDE:
					type = "IntegerDivide";
					break;
				case MODULUS:
					type = "Modulus";
					break;
				default:
					type = "Unknown";
					break;
			}

			return "ExpressionNumeric" + type + " { left = " + m_SubExpressions[0] + " ; right = " + m_SubExpressions[1] + " }";
		}
	}
}
