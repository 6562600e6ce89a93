namespace Oracle.Determinations.Engine.Local.Eval
{
	using Oracle.Determinations.Engine.Local;
	using Oracle.Determinations.Engine.Local.Temporal;
	using Oracle.Determinations.Masquerade.Lang;
	using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
	using Date = Oracle.Determinations.Masquerade.Util.Date;


	/// <summary>
	/// Tests the condition "effective_date greater_than(xyz)".
	/// 
	/// Only a single absolute/relative compare is implemented, at least for the time
	/// being.  It would be possible to implement the chaining for multiple
	/// absolute/relative compares here, but these seem rare, and are not currently
	/// supported.
	/// </summary>
	public sealed class PremiseTemporalCompare : NonConditionalSimpleExpression
	{
		/// <summary>
		/// Constructs a temporal comparison expression.
		/// 
		/// The value returned by <code>compareDateExpr</code> cannot be null, or an
		/// exception will be raised when the rule is evaluated.
		/// 
		/// </summary>
		/// <param name="compareDateExpr"> the expression evaluating to a date value for the
		///    comparison </param>
		/// <param name="compareOp"> the comparison operator - one of the TemporalCompareType
		///     enumerations. </param>
		/// <exception cref="IllegalArgumentException"> if compareDateExpr is not temporal </exception>
		public PremiseTemporalCompare(Expression compareDateExpr, TemporalCompareType compareOp) : base(compareDateExpr)
		{
		  // The operator is checked before the value type so a null operator reports as a null
		  // argument.
		  if (compareOp == null)
		  {
			throw new NullPointerException("PremiseTemporalCompare needs a non-null temporal compare type");
		  }
		  // An expression that is neither a date nor a datetime cannot be compared as a date.
		  if ((compareDateExpr.GetValueType() & HaleyType.DATE_OR_DATETIME) == 0)
		  {				 
			throw new IllegalArgumentException("Cannot perform PremiseTemporalCompare for compareDateExpr with type " + HaleyType.ToString(compareDateExpr.GetValueType()) + ": " + compareDateExpr.ToString());
		  }

		  m_Op = compareOp;
		}

		/// <summary>
		/// Returns the value type of this expression.
		/// </summary>
		/// <returns> this always returns boolean type. </returns>
		public override sbyte GetValueType()
		{
			   // Boolean lets this expression be a rule condition.
			   return HaleyType.BOOLEAN;
		}

		/// <summary>
		/// Returns the comparison operator - one of the TemporalCompareType
		/// enumerations.
		/// </summary>
		/// <returns> the value passed into your constructor. </returns>
		public TemporalCompareType GetCompareOperator()
		{
		   return m_Op;
		}

		//
		// Evaluation
		//

		public override object EvaluateSliceNonConditional(LocalEntityInstance instance, object[] Params)
		{
			// The date is the first sub-expression's value; a null here fails at the Equals calls
			// below.
			Date compareDate = (Date) Params[0];

			/// <summary>
			/// For "equals" and "not equals" we use the value between the previous and
			/// next days as being temporally true according to this operator, whichever way
			/// round it is.
			/// </summary>
			if (m_Op == TemporalCompareType.EQUALS || m_Op == TemporalCompareType.NOT_EQUALS)
			{
			   bool trueWhenEquals = (m_Op == TemporalCompareType.EQUALS);

			   /// <summary>
			   /// "effective_date equals (earliest | latest)" is always false.
			   /// "effective_date not_equals (earliest | latest)" is always true.
			   /// </summary>
			   if (compareDate.Equals(ExpressionDateConstant.EARLIEST_VALUE) || compareDate.Equals(ExpressionDateConstant.LATEST_VALUE))
			   {
				  // The earliest and latest sentinels never fall on a single day, so the result
				  // does not vary over time.
				  return Boolean.ValueOf(!trueWhenEquals);
			   }

			   // The value is true only on the compare day itself. For EQUALS with 10 March: false
			   // before 10 March, true from 10 March, false from 11 March onward.
			   return new TemporalValue(Boolean.ValueOf(!trueWhenEquals), ChangePointDate.FromEngineDate(compareDate), Boolean.ValueOf(trueWhenEquals), ChangePointDate.FromEngineDate(compareDate).Add(5, 1), Boolean.ValueOf(!trueWhenEquals));
			}

			bool isLessThan = (m_Op == TemporalCompareType.LESS_THAN || m_Op == TemporalCompareType.LESS_THAN_EQUALS);

			/// <summary>
			/// These comparisons are all independent of the value of the PremiseDate.
			/// </summary>
			if (compareDate.Equals(ExpressionDateConstant.EARLIEST_VALUE))
			{
			  /// <summary>
			  /// effective_date (greater_than | greater_or_equals) (earliest) -- true
			  /// effective_date (less_than | less_or_equals) (earliest) -- false
			  /// </summary>
			  return Boolean.ValueOf(!isLessThan);

			}
			else if (compareDate.Equals(ExpressionDateConstant.LATEST_VALUE))
			{
			   /// <summary>
			   /// effective_date (greater_than | greater_or_equals) (latest) -- false
			   /// effective_date (less_than | less_or_equals) (latest) -- true
			   /// </summary>
			   return Boolean.ValueOf(isLessThan);
			}

			// The result changes at the start of compareDay: before it the result is isLessThan,
			// from it onward it is the opposite.
			ChangePointDate compareDay = ChangePointDate.FromEngineDate(compareDate);
			// Strict greater-than and less-or-equal move the change point to the next day. For
			// greater_than(10 March), true starts on 11 March.
			if (m_Op == TemporalCompareType.GREATER_THAN || m_Op == TemporalCompareType.LESS_THAN_EQUALS)
			{
			  /// <summary>
			  /// greater_than / less_than_equals are tested against the next day.
			  /// greater_than(date) true when #date >= date + 1
			  /// less_than_equals(date) true when #date < date + 1
			  /// </summary>
			  compareDay = compareDay.Add(5, 1);
			}

			/// <summary>
			/// greater_or_equal and less_than work on the date compared
			/// directly, so no fancy footwork needed.
			/// greater_or_equal(date) true when #date >= date
			/// less_than(date) true when #date < date
			/// </summary>
			return new TemporalValue(Boolean.ValueOf(isLessThan), compareDay, Boolean.ValueOf(!isLessThan));
		}

		public override string ToString()
		{
			string temporalOp;

			if (m_Op == TemporalCompareType.EQUALS)
			{
				temporalOp = "Equals";
			}
			else if (m_Op == TemporalCompareType.GREATER_THAN)
			{
				temporalOp = "GreaterThan";
			}
			else if (m_Op == TemporalCompareType.GREATER_THAN_EQUALS)
			{
				temporalOp = "GreaterThanEquals";
			}
			else if (m_Op == TemporalCompareType.LESS_THAN)
			{
				temporalOp = "LessThan";
			}
			else if (m_Op == TemporalCompareType.LESS_THAN_EQUALS)
			{
				temporalOp = "LessThanEquals";
			}
			else if (m_Op == TemporalCompareType.NOT_EQUALS)
			{
				temporalOp = "NotEquals";
			}
			else
			{
				// An unrecognised operator still formats rather than throwing.
				temporalOp = "Unknown";
			}

  return "PremiseTemporal" + temporalOp + " { " + "compareDateExpr = " + m_SubExpressions[0] + " }";
		}

		/// <summary>
		/// Stores the temporal comparison type. </summary>
		private readonly TemporalCompareType m_Op;

	}

}
