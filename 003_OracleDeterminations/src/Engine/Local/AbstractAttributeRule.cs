using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Local.Eval;

namespace Oracle.Determinations.Engine.Local
{
	
	/// <summary>
	/// This class provides a general implementation for AttributeRules applying to
	/// all LocalAttribute and temporality types
	/// </summary>
	[System.Serializable]
	public abstract class AbstractAttributeRule:AbstractRule
	{
		protected internal Expression m_FalseValue;
		protected internal LocalAttribute m_Attribute;
		
		protected internal bool m_Heuristic;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="attr">Attribute implementing these rules</param>
		protected internal AbstractAttributeRule(LocalAttribute attr):base(attr.GetLocalEntity())
		{
			m_Attribute = attr;
		}
		
		/// <summary>
		/// Returns attribute implementing this rule
		/// </summary>
		/// <returns>Local attribute on which this rule is setting true/false values</returns>
		protected internal virtual LocalAttribute GetConcludingAttribute()
		{
			return m_Attribute;
		}
		
		public override List GetProvedObjects()
		{
			return Arrays.AsList(new LocalAttribute[]{m_Attribute});
		}
		
		/// <summary>
		/// Numeric attributes accept any numeric false value. Other types need at least one
		/// value-type bit in common with the attribute.
		/// </summary>
		public virtual void  SetFalseValue(Expression falseValue)
		{
			sbyte myValueType = m_Attribute.GetValueType();
			
			if ((myValueType & HaleyType.NUMBER_OR_CURRENCY) != 0)
			{
				if ((falseValue.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) == 0)
					throw new IllegalArgumentException("Cannot set false value to given expression, type incompatible with the attribute " + m_Attribute.GetName());
			}
			else if ((myValueType & falseValue.GetValueType()) == 0)
			{
				throw new IllegalArgumentException("Cannot set false value to given expression, type incompatible with the attribute " + m_Attribute.GetName());
			}
			m_FalseValue = falseValue;
		}
		
		protected internal virtual void  SetHeuristicRule(bool heuristic)
		{
			this.m_Heuristic = heuristic;
		}
		
		public override bool IsHeuristicRule()
		{
			return m_Heuristic;
		}
	}
}
