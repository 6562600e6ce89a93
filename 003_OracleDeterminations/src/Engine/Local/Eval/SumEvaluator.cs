/*
 * Accumulates a weighted sum over values, each paired with a qualifier that decides whether the
 * value counts. FeedValue returns false once the sum is uncertain, so the caller can stop feeding.
 * SetRelevance marks which inputs influenced the outcome, and GetResult gives the result at the
 * end. Uncertain beats unknown, and unknown beats a numeric sum.
 */
using System;

using Comparator = Oracle.Determinations.Masquerade.Util.Comparator;                    
namespace Oracle.Determinations.Engine.Local.Eval	
{
	using ChangePointDate = Oracle.Determinations.Engine.Local.Temporal.ChangePointDate;
	
	using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
	using Double = Oracle.Determinations.Masquerade.Lang.Double;
	using Number = Oracle.Determinations.Masquerade.Lang.Number;
	
	public sealed class SumEvaluator
	{
		public SumEvaluator()
		{
			m_Uncertain = false;
			m_Unknown = false;
			m_Sum = 0;
		}
		
		public bool FeedValue(Object val, Object valQualifier, double weight)
		{
			if(m_Uncertain)
			{
				return false;
			}
			else
			{
				bool continueLoop = true;
				// A null qualifier makes the result unknown but feeding goes on, since a later
				// uncertain input still overrides it. A qualifier that is neither null, Uncertain
				// nor TRUE adds nothing.
				if(valQualifier == null)
				{
					m_Unknown = true;
				}
				else if(valQualifier == Uncertain.INSTANCE)
				{
					m_Uncertain = true;
					m_Unknown = false;
					continueLoop = false;
				}
				else if(valQualifier.Equals(Boolean.TRUE))
				{
					if(val == null)
					{
						m_Unknown = true;
					}
					else if(val == Uncertain.INSTANCE)
					{
						m_Uncertain = true;
						m_Unknown = false;
						continueLoop = false;
					}
					else
					{
						Number d = (Number)val;
						// For example, weight 0.5 and value 4 add 2 to the sum.
						m_Sum = m_Sum + weight * d.DoubleValue();
					}
				}
				return continueLoop;
			}
		}
		
		public void SetRelevance(Object val, Object valQualifier, ChangePointDate valStart, ChangePointDate valEnd, Relevance valRelevance, Relevance qualifierRelevance)
		{
			// Once the result is uncertain, only the qualifier or value that produced the
			// uncertainty is marked relevant.
			if(m_Uncertain)
			{
				if(valQualifier == Uncertain.INSTANCE)
				{
					qualifierRelevance.SetRelevance(valStart, valEnd);
				}
				else if((Boolean.TRUE).Equals(valQualifier) && val == Uncertain.INSTANCE)
				{
					valRelevance.SetRelevance(valStart, valEnd);
					qualifierRelevance.SetRelevance(valStart, valEnd);
				}
			}
			else
			{
				qualifierRelevance.SetRelevance(valStart, valEnd);
				if(valQualifier == null || valQualifier.Equals(Boolean.TRUE))
				{
					valRelevance.SetRelevance(valStart, valEnd);
				}
			}
		}
		
		public Object GetResult()
		{
			if(m_Uncertain)
			{
				return Uncertain.INSTANCE;
			}
			else if(m_Unknown)
			{
				return null;
			}
			else
			{
				return new Double(m_Sum);
			}
		}
		
		private bool m_Uncertain;
		private bool m_Unknown;
		private double m_Sum;
	}
}
