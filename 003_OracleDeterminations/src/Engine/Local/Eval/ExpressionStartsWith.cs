using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Eval
{
	/// <summary>
	/// StartsWith expression for case insensitive comparison of string literals.
	/// </summary>
	public sealed class ExpressionStartsWith : NonConditionalSimpleExpression
	{
		/// <summary>
		/// Create a ExpressionStartsWith.
		/// </summary>
		/// <exception cref="IllegalArgumentException"> if a sub expression is not
		/// a text type.</exception>
		public ExpressionStartsWith(Expression textExpression, Expression substringExpression)
			: base(textExpression, substringExpression)
		{
			// Constructor requires that the sub expression are text expressions
			if ((textExpression.GetValueType() & HaleyType.TEXT) == 0)
			{
				throw new IllegalArgumentException(
					"StartsWith expression needs a text expression as its first parameter, got " +
						HaleyType.ToString(textExpression.GetValueType()));
			}
			if ((substringExpression.GetValueType() & HaleyType.TEXT) == 0)
			{
				throw new IllegalArgumentException(
					"StartsWith expression needs a text expression as its second parameter, got " +
						HaleyType.ToString(substringExpression.GetValueType()));
			}
		}
		
		public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params)
		{
			bool isMatch = false;
			object obj1 = Params[0];
			object obj2 = Params[1];

			// Both parameters are assumed to be non-null strings by this point; unknown values are
			// never handled here.
			string chars = (string)obj1;
			string subChars = (string)obj2;
			// Both sides are lowered with the current culture before comparing, e.g. "Hello World"
			// starts with "HELLO" gives true; an empty prefix always matches.
			if (chars.ToLower().StartsWith(subChars.ToLower()))
			{
				isMatch = true;
			}

			return Boolean.ValueOf(isMatch);
		}

		public override sbyte GetValueType()
		{
			return HaleyType.BOOLEAN;
		}

		public override string ToString()
		{
			return "ExpressionStartsWith { Text = " + m_SubExpressions[0] +
                " ; substring = " + m_SubExpressions[1] + " }";
		}
	}
}
