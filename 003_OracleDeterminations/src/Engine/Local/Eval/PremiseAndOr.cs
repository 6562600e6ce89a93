using System;
using Arrays = Oracle.Determinations.Masquerade.Util.Arrays;
using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;
using IllegalStateException = Oracle.Determinations.Masquerade.Lang.IllegalStateException;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
using TemporalEvaluation = Oracle.Determinations.Engine.Local.Temporal.TemporalEvaluation;

namespace Oracle.Determinations.Engine.Local.Eval
{	
	
    /// <summary>Evaluator for premise and/or operators  </summary>
	public sealed class PremiseAndOr : SimpleExpression
	{
        /// <summary>Logical and operator and/or operator  </summary>
        public const int AND = 1;

        /// <summary>Logical type and/or operator and/or operator  </summary>
        public const int OR = 2;

		private readonly int m_Op;
		
		
		/// <summary> Instantiates a new premise And or Or.</summary>
		/// <param name="op">type of operator (AND or OR)
		/// </param>
		/// <param name="children">sub-expressions
		/// </param>
		public PremiseAndOr(int op, Expression[] children):base(children)
		{
			// Each child must report a boolean value type, else the combined result could not be
			// read as true or false.
			m_Op = op;
			for (int i = 0; i < children.Length; i++)
			{
				if ((children[i].GetValueType() & HaleyType.BOOLEAN) == 0)
				{
					throw new IllegalArgumentException("Child premise of and/or operator must be boolean");
				}
			}
		}
		
		public override object Evaluate(EvaluationContext evalContext, LocalEntityInstance instance)
		{
			Boolean stop;
			// AND stops early on the first FALSE, OR on the first TRUE; any other operator code is
			// rejected at evaluation time, not construction.
			if (m_Op == AND)
			{
				stop = Boolean.FALSE;
			}
			else if (m_Op == OR)
			{
				stop = Boolean.TRUE;
			}
			else
			{
				throw new IllegalStateException("Unrecognised boolean logic expression type");
			}
			
			object[] vals = new object[m_SubExpressions.Length];
			for (int i = 0; i < m_SubExpressions.Length; i++)
			{
				vals[i] = m_SubExpressions[i].Evaluate(evalContext, instance);
				// Short-circuit: once a child equals the stop value the remaining children are
				// never evaluated and no temporal slicing is done.
				if (stop.Equals(vals[i]))
				{
					return stop;
				}
			}
			// No child hit the stop value outright, so the values are combined slice by slice over
			// time.
			return TemporalEvaluation.EvaluateWithSlices(instance, vals, GetTemporalSliceMask(), this);
		}
		
		public override object EvaluateSlice(LocalEntityInstance instance, Temporal.ChangePointDate startDate, Temporal.ChangePointDate endDate, object[] Params, Relevance[] relevance)
		{
			return EvaluateSlice(m_Op, startDate, endDate, Params, relevance);
		}
		
		//
		// Internal Handling
		//
		
		
		
		/// <summary> Evaluate the slice.</summary>
		/// <param name="op">operator type (AND or OR)
		/// </param>
		/// <param name="startDate">start date
		/// </param>
		/// <param name="endDate">end date
		/// </param>
		/// <param name="Params">parameter values
		/// </param>
		/// <param name="relevance">relevance
		/// </param>
		public static Object EvaluateSlice(int op, Temporal.ChangePointDate startDate, Temporal.ChangePointDate endDate, Object[] Params, Relevance[] relevance)
		{
			Boolean stop;
			Boolean ignore;
			if (op == AND)
			{
				// The ignore value is the identity for the operator: TRUE for AND, FALSE for OR;
				// it is also the result when there are no parameters.
				stop = Boolean.FALSE; ignore = Boolean.TRUE;
			}
			else if (op == OR)
			{
				stop = Boolean.TRUE; ignore = Boolean.FALSE;
			}
			else
			{
				throw new IllegalStateException("Unrecognised boolean logic expression type");
			}
			
			int sz = Params.Length;
			
			Object ret = ignore;
			for (int i = 0; i < sz; i++)
			{
				Object Param = Params[i];
				// A stop value wins over any null or uncertain seen earlier, e.g. AND of (null,
				// FALSE) gives FALSE.
				if (stop.Equals(Param))
				{
					ret = stop; break;
				}
				// Null (unknown) outranks uncertain: once ret is null a later uncertain leaves it
				// null, e.g. OR of (null, uncertain, FALSE) gives null.
				if (Param == null)
				{
					ret = null;
				}
				else if (Param == Uncertain.INSTANCE && ret != null)
				{
					ret = Uncertain.INSTANCE;
				}
			}
			
			if (relevance != null)
			{
				// With an ignore or unknown result every input could have changed the outcome, so
				// all of them are relevant.
				if (ignore.Equals(ret) || ret == null)
				{
					// relevance to all
					for (int i = 0; i < sz; i++)
					{
						relevance[i].SetRelevance(startDate, endDate);
					}
				}
				else if (ret == Uncertain.INSTANCE)
				{
					for (int i = 0; i < sz; i++)
					{
						// For an uncertain result the inputs that kept it from being decided are
						// marked, the uncertain ones and those at the ignore value.
						if (Params[i] == Uncertain.INSTANCE || ignore.Equals(Params[i]))
						{
							relevance[i].SetRelevance(startDate, endDate);
						}
					}
				}
				else if (stop.Equals(ret))
				{
					for (int i = 0; i < sz; i++)
					{
						// For a stop result only the inputs holding the stop value are marked, as
						// any one of them alone decides it.
						if (stop.Equals(Params[i]))
						{
							relevance[i].SetRelevance(startDate, endDate);
						}
					}
				}
			}
			return ret;
		}
		
		/// <summary> <see cref="Expression.GetValueType">
		/// </see>
		/// </summary>
		public override sbyte GetValueType()
		{
			// Always boolean, matching the check on each child.
			return HaleyType.BOOLEAN;
		}
		
		public override System.String ToString()
		{
			System.String name = (m_Op == AND) ? "PremiseAnd" : "PremiseOr";
			
			return name + "{ children = " + Arrays.AsList(m_SubExpressions) + " }";
		}
	}
}
