namespace Oracle.Determinations.Engine.Local.Eval {
	using System;
	using Oracle.Determinations.Masquerade.Lang;
	using Oracle.Determinations.Masquerade.Util;
	using ChangePointDate =
			Oracle.Determinations.Engine.Local.Temporal.ChangePointDate;

	/// <summary>
	/// A LocalExpression used to evaluate an instance maximum or minimum.
	/// </summary>
	public sealed class ExpressionInstanceMinMax
			: RelationshipExpression {
		/// <summary>
		/// Indicates that the maximum of the expression should be taken.
		/// </summary>
		public static readonly sbyte
				MAXIMUM = 1;
		/// <summary>
		/// Indicates that the minimum of the expression should be taken.
		/// </summary>
		public static readonly sbyte
				MINIMUM = 2;
		/// <summary>
		/// Indicates the max or min function.
		/// </summary>
		private readonly sbyte
				m_Op;

		/// <summary>
		/// Constructor for an instance maximum or minimum expression.
		/// </summary>
		/// <param name="op">
		/// The type of operator, either MAXIMUM or MINIMUM.
		/// </param>
		/// <param name="relationship">
		/// "/"-delimited path of Relationships
		/// </param>
		/// <param name="val">
		/// The operand expression to select the max or min from.
		/// </param>
		/// <param name="qualifier">
		/// A qualifier expression to select instances to use in the
		/// MAX/MIN function.
		/// </param>
		public ExpressionInstanceMinMax(
				sbyte op,
				RelationshipRef relationship,
				Expression val,
				Expression qualifier)
				: base(
				relationship,
				val,
				qualifier) {
			if (op < MAXIMUM || op > MINIMUM) {
				throw new IllegalArgumentException("Cannot decipher operator "
						+ op);
			}
			// A Boolean operand has no order to take a maximum or minimum from, so it is
			// rejected; the qualifier, on the other hand, must carry the Boolean bit.
			if (val.GetValueType() == HaleyType.BOOLEAN) {
				throw new NullPointerException(
						"Sequence for instance minimum/maximum cannot be of type Boolean");
			} else if ((qualifier.GetValueType() & HaleyType.BOOLEAN) == 0) {
				throw new IllegalArgumentException(
						"Qualifier for instance minimum/maximum must be boolean");
			}
			m_Op = op;
		}

		/// <summary>
		/// Constructor for an instance maximum or minimum expression.
		/// </summary>
		/// <param name="op">
		/// The type of operator, either MAXIMUM or MINIMUM.
		/// </param>
		/// <param name="relationship">
		/// "/"-delimited path of Relationships
		/// </param>
		/// <param name="val">
		/// The operand expression to select the max or min from.
		/// </param>
		/// <param name="qualifier">
		/// A qualifier expression to select instances to use in the
		/// MAX/MIN function.
		/// </param>
		/// <param name="scopeId">
		/// The rule-scoped ID of the relationship.
		/// </param>
		public ExpressionInstanceMinMax(
				sbyte op,
				RelationshipRef relationship,
				Expression val,
				Expression qualifier,
				String scopeId)
				: base(
				relationship,
				val,
				qualifier,
				scopeId) {
			if (op < MAXIMUM || op > MINIMUM) {
				throw new IllegalArgumentException("Cannot decipher operator "
						+ op);
			}
			if (val.GetValueType() == HaleyType.BOOLEAN) {
				throw new NullPointerException(
						"Sequence for instance minimum/maximum cannot be of type Boolean");
			} else if ((qualifier.GetValueType() & HaleyType.BOOLEAN) == 0) {
				throw new IllegalArgumentException(
						"Qualifier for instance minimum/maximum must be boolean");
			}
			m_Op = op;
		}

		/// <summary>
		/// Evaluates the expression for a particular slice.
		/// </summary>
		/// <param name="instance">
		/// the instance context from which the evaluation context is derived.
		/// </param>
		/// <param name="startDate">
		/// the starting date of the slice
		/// </param>
		/// <param name="endDate">
		/// the ending date of the slice
		/// </param>
		/// <param name="Params">
		/// the parameters of the (root-level) LocalExpression.
		/// This is an array of Objects in same ordering and with same number of
		/// elements as specified in the root-level LocalExpression's MSE
		/// expression syntax. Each Object is the result of already having
		/// invoked the evaluate() method on the LocalExpression that defines it.
		/// Only for RelationshipExpression's is there more than one element in
		/// this array.
		/// </param>
		/// <param name="relevance">
		/// The array of relevances for the parameter values.
		/// </param>
		/// <returns>
		/// the result of evaluating the LocalExpression (hence, identically
		/// evaluating the expression at any point within the given slice).
		/// </returns>
		public override Object EvaluateSlice(
				LocalEntityInstance instance,
				ChangePointDate startDate,
				ChangePointDate endDate,
				Object[] Params,
				Oracle.Determinations.Engine.Local.Eval.Relevance[] relevance) {

			// Selectors are combined into a flat array of pairs: even indexes hold one element of
			// a pair and odd indexes the next, which the evaluator takes together.
			Object[] combined = CombineSelectors(Params, 1, false);
			Oracle.Determinations.Engine.Local.Eval.Relevance[] combinedRelevance = CombineRelevance(
					relevance,
					1);
			MinMaxEvaluator evaluator = new MinMaxEvaluator(m_Op);
			int ii;
			for(ii = 0; ii < combined.Length; ii += 2) {
				// The evaluator can end the feed early by returning false, for example once the
				// result can no longer change; later pairs are then skipped.
				if(!evaluator.FeedValue(combined[ii], combined[ii + 1])) {
					break;
				}
			}
			Object result = evaluator.CalculateResult();
			// Relevance is set for every pair, including those skipped by the early break above,
			// and then mapped back onto the caller's relevance array.
			if(combinedRelevance != null) {
				for(int jj = 0; jj < combined.Length; jj += 2) {
					evaluator.SetRelevance(combined[jj], combined[jj + 1],
							startDate, endDate, combinedRelevance[jj],
							combinedRelevance[jj + 1]);
				}
				ExtractSelectorRelevance(
						Params,
						1,
						false,
						combinedRelevance,
						relevance);
			}
			return result;
		}

		/// <summary>
		/// Gets the value type of the result of this expression.
		/// </summary>
		/// <returns>
		/// The value type of the result of the expression.
		/// </returns>
		public override sbyte GetValueType() {
			// The result takes the value type of the operand whose maximum or minimum is taken.
			return m_RelationshipSubExpressions[0].GetValueType();
		}

		/// <summary>
		/// Produces a printable dump of the object's contents for debugging.
		/// </summary>
		/// <returns>
		/// a printable <c>String</c> representation of this object state.
		/// </returns>
		public override System.String ToString() {
			String opName = (m_Op == MINIMUM ? "Min" : "Max");
			return "ExpressionInstance" + opName + " { relationship = '"
					+ m_RelationshipRef + " }";
		}
	}
}
