namespace Oracle.Determinations.Engine.Local.Eval
{
	using Oracle.Determinations.Masquerade.Lang;

	/// <summary>
	/// Maximum and minimum values of two dates.
	/// </summary>
	public sealed class ExpressionBinaryMinMax : NonConditionalSimpleExpression
	{
		public const sbyte MAXIMUM = 1;
		public const sbyte MINIMUM = 2;
		private readonly sbyte m_Op;
		private readonly sbyte m_Type;

		public ExpressionBinaryMinMax(sbyte op, Expression left, Expression right):base(left, right)
		{
			if (op < MAXIMUM || op > MINIMUM)
			{
				throw new IllegalArgumentException("Cannot decipher operator " + op);
			}
			sbyte lInt = left.GetValueType();
			sbyte rInt = right.GetValueType();

			//This catches the case of two different types.
			if ((lInt & rInt) == 0)
			{
				//Only allow mixing numeric types. Date and string should not be grouped together.
                if ((lInt & HaleyType.NUMBER_OR_CURRENCY) == 0 || (rInt & HaleyType.NUMBER_OR_CURRENCY) == 0)
				{
					throw new IllegalArgumentException("Cannot perform min/max expression on expression with mixed types " + HaleyType.ToString(lInt) + " and " + HaleyType.ToString(rInt));
				}
				m_Type = HaleyType.NUMBER;
			}
			else
		  {
			  m_Type = (sbyte) (lInt & rInt);
		  }

		  m_Op = op;
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.Eval.NonConditionalSimpleExpression" />
		public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params)
		{
			//We know this can only work with floats, ints, strings or dates.
			object left = Params[0];
			object right = Params[1];

			// Mixed operands go through the left operand's CompareTo. A floating left and integer
			// right therefore depends on that implementation accepting the other type.
			int compareResult = ((System.IComparable) left).CompareTo(right);

			object returnObj;
			switch (m_Op)
			{
				case MAXIMUM:
					// On a tie, MAXIMUM returns the left operand and MINIMUM returns the right.
					returnObj = (compareResult < 0 ? right : left);
					break;

				case MINIMUM:
					returnObj = (compareResult < 0 ? left : right);
					break;

				default:
					throw new IllegalArgumentException("Unknown operator specified for arithmetic date expression: " + m_Op);
			}
			return returnObj;
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.Eval.NonConditionalSimpleExpression" />
		public override sbyte GetValueType()
		{
			return m_Type;
		}

		public override string ToString()
		{
			string opStr = (m_Op == MINIMUM) ? "Min" : "Max";
			return "ExpressionDate" + opStr + " { left = " + m_SubExpressions[0] + " ; right = " + m_SubExpressions[1] + " }"; //$NON-NLS-5$ //$NON-NLS-3$ //$NON-NLS-1$
		}
	}
}
