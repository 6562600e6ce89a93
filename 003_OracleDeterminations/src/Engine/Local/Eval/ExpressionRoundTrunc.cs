using System;

using Oracle.Determinations.Masquerade.Lang;

using Double = Oracle.Determinations.Masquerade.Lang.Double;

namespace Oracle.Determinations.Engine.Local.Eval {
	/// <summary>
	/// An implementation of <c>ExpressionRoundTrunc</c> for the
	/// discretionary arithmetic functions ROUND and TRUNCATE.
	/// </summary>
	public sealed class ExpressionRoundTrunc : NonConditionalSimpleExpression {
		/// <summary>
		/// Operator indicating the ROUND function.
		/// </summary>
		public const sbyte ROUND = 1;
		/// <summary>
		/// Operator indicating the TRUNCATE function.
		/// </summary>
		public const sbyte TRUNCATE = 2;

		/// <summary>
		/// The type of operator (ROUND or TRUNCATE).
		/// </summary>
		private readonly sbyte m_Op;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="op">
		/// The type of operator.
		/// </param>
		/// <param name="left">
		/// The subexpression to round or truncate.
		/// </param>
		/// <param name="right">
		/// The precision to truncate to.
		/// </param>
		public ExpressionRoundTrunc(sbyte op, Expression left, Expression right) : base(left, right) {
			// Only the two declared operators, 1 and 2, are accepted.
			if (op < ROUND || op > TRUNCATE) {
				throw new IllegalArgumentException(
						"Cannot decipher operator " + op);
			}
			sbyte vt = left.GetValueType();
			// Both operands must be a number or currency; the result type keeps the left
			// operand's number or currency bits.
			if ((vt & HaleyType.NUMBER_OR_CURRENCY) == 0) {
				throw new IllegalArgumentException(
						"Cannot perform numeric expression on left expression with type "
								+ HaleyType.ToString(vt) + ": " + left);
			}
			vt = right.GetValueType();
			if ((vt & HaleyType.NUMBER_OR_CURRENCY) == 0) {
				throw new IllegalArgumentException(
						"Cannot perform numeric expression on right expression with type "
								+ HaleyType.ToString(vt));
			}
			m_Op = op;
		}

		/// <summary>
		/// Evaluate this expression against a given evaluation context and with
		/// function parameters.
		/// </summary>
		/// <param name="instance">
		/// The instance providing the context for evaluation (such as free
		/// attributes).
		/// </param>
		/// <param name="Params">
		/// The parameters for this function, with each corresponding to the
		/// subexpression parameter (and each of which has no <c>null</c> values).
		/// </param>
		/// <returns>
		/// The rounded or truncated value as a <c>Double</c>.
		/// </returns>
		public override Object EvaluateSliceNonConditional(
				LocalEntityInstance instance,
				Object[] Params) {
			double val1 = ((Number) Params[0]).DoubleValue();
			double val2 = ((Number) Params[1]).DoubleValue();
			double result = 0.0;
			long power;
			switch (m_Op) {
				case ROUND:
					// Ties round away from zero, and zero gets -0.5 then truncates to 0. For
					// example 2.345 at precision 2 gives 234.5 + 0.5 = 235, so 2.35, and -2.345
					// gives -2.35.
					decimal half = val1 > 0 ? 0.5m : -0.5m;
					// The precision becomes an integer power of ten, so a precision of 2 scales by
					// 100; a fractional precision is cut to whole digits by the cast.
					power = (long)Math.Pow(10, val2);
					// The arithmetic is done in decimal so that values like 2.345 scale exactly
					// before the cast to long drops the fraction.
					result = (double)(((long)(((decimal)val1 * power) + half))/(decimal)power);
					break;
				case TRUNCATE:
					power = (long)Math.Pow(10, val2);
					// The cast to long drops the fraction toward zero, so 2.349 at precision 2
					// gives 2.34 and -2.349 gives -2.34.
					result = (double)(((long)(((decimal)val1 * power)))/(decimal)power);
					break;
				default:
					throw new IllegalArgumentException(
							"Unknown operator specified for arithmetic numeric expression: " +
									m_Op);
			}
			// The result is passed to CheckArithmeticResult before it is returned.
			ExpressionEvaluation.CheckArithmeticResult(result);
			return new Double(result);
		}

		/// <summary>
		/// Get the value type of the result of this expression.
		/// </summary>
		/// <returns>
		/// The value type of the result of the expression.
		/// </returns>
		public override sbyte GetValueType() {
			return (sbyte)(m_SubExpressions[0].GetValueType() & HaleyType.NUMBER_OR_CURRENCY);
		}

		/// <summary>
		/// Produces a printable dump of the object's contents for debugging.
		/// </summary>
		/// <returns>
		/// a printable <code>String</code> representation of this object state.
		/// </returns>
		public override System.String ToString() {
			String opName;
			switch (m_Op) {
				case ROUND:
					opName = "Round";
					break;
				case TRUNCATE:
					opName = "Truncate";
					break;
				default:
					opName = "Unknown";
					break;
			}
			return "Expression" + opName + " { left = " + m_SubExpressions[0]
					+ " ; right = " + m_SubExpressions[1] + " }";
		}
	}
}
