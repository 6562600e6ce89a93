/*
 * Evaluates one of six numeric comparisons between two sub-expressions and returns the shared
 * Boolean.TRUE or Boolean.FALSE. The constructor rejects operator codes outside the constant range
 * and any side whose type bits lack NUMBER_OR_CURRENCY, so a number may be compared with a
 * currency. Evaluation takes the already computed operand values from Params, reduces them to one
 * signed result through ExpressionUtils.Compare, and maps the sign onto the operator.
 */
namespace Oracle.Determinations.Engine.Local.Eval
{
	using Oracle.Determinations.Masquerade.Lang;

	/// <summary>
	/// A family of comparison operators expression, which handles all the possible
	/// permutations of numeric comparisons.
	/// </summary>
	public sealed class PremiseCompareNumeric : NonConditionalSimpleExpression
	{
		/// <summary>
		/// The constructor's range check assumes these codes run without gaps from EQUALS to
		/// NOT_EQUALS, so a new operator has to extend that range.
		/// </summary>
		public const sbyte EQUALS = 1;
		public const sbyte GREATER_THAN_EQUALS = 2;
		public const sbyte GREATER_THAN = 3;
		public const sbyte LESS_THAN = 4;
		public const sbyte LESS_THAN_EQUALS = 5;
		public const sbyte NOT_EQUALS = 6;

		private readonly sbyte m_Op;

		public PremiseCompareNumeric(sbyte op, Expression left, Expression right):base(left, right)
		{
			if (op < EQUALS || op > NOT_EQUALS)
			{
				throw new IllegalArgumentException("Cannot decipher operator " + op);
			}
			sbyte type = left.GetValueType();
			// The bitwise test accepts any type carrying at least one number or currency bit.
			if ((type & HaleyType.NUMBER_OR_CURRENCY) == 0)
			{
				throw new IllegalArgumentException("Cannot perform numeric expression on left expression with type " + HaleyType.ToString(type) + ": " + left.ToString());
			}

			type = right.GetValueType();
			if ((type & HaleyType.NUMBER_OR_CURRENCY) == 0)
			{
				throw new IllegalArgumentException("Cannot perform numeric expression on right expression with type " + HaleyType.ToString(type));
			}

			m_Op = op;
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.Eval.NonConditionalSimpleExpression" />
		public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params)
		{
			object res0 = Params[0];
			object res1 = Params[1];
			// Only the sign of the result is used: for LESS_THAN_EQUALS, operands 3 and 5 give a
			// negative result and true, and 5 and 5 give zero and also true.
			int compareResult = ExpressionUtils.Compare(res0, res1);

			bool success;
			switch (m_Op)
			{
				case EQUALS:
					success = compareResult == 0;
					break;
				case LESS_THAN_EQUALS:
					success = compareResult <= 0;
					break;
				case LESS_THAN:
					success = compareResult < 0;
					break;
				case GREATER_THAN:
					success = compareResult > 0;
					break;
				case GREATER_THAN_EQUALS:
					success = compareResult >= 0;
					break;
				case NOT_EQUALS:
					success = compareResult != 0;
					break;
				default:
					// The constructor limits m_Op to the six codes, so this branch is only reached
					// if those codes and these cases fall out of step.
					throw new IllegalStateException("Numeric comparison operator is in an unknown state");
			}

			// Returning the shared constants matters where callers test by reference, as
			// EventHandler.SetValue does with Boolean.TRUE == value.
			if (success)
			{
				return Boolean.TRUE;
			}
			return Boolean.FALSE;
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.Eval.NonConditionalSimpleExpression" />
		public override sbyte GetValueType()
		{
			return HaleyType.BOOLEAN;
		}

		public override string ToString()
		{
			string opString;
			switch (m_Op)
			{
				case EQUALS:
					opString = "Equals";
					break;
				case GREATER_THAN_EQUALS:
					opString = "GreaterThanOrEquals";
					break;
				case GREATER_THAN:
					opString = "GreaterThan";
					break;
				case LESS_THAN:
					opString = "LessThan";
					break;
				case LESS_THAN_EQUALS:
					opString = "LessThanOrEquals";
					break;
				case NOT_EQUALS:
					opString = "NotEquals";
					break;
				default:
					// ToString falls back to a label instead of throwing, so printing an
					// expression never fails.
					opString = "Unknown";
					break;
			}

			return "PremiseNumeric" + opString + " { left = " + m_SubExpressions[0] + " ; right = " + m_SubExpressions[1] + " }"; //$NON-NLS-5$ //$NON-NLS-3$ //$NON-NLS-1$
		}
	}
}
