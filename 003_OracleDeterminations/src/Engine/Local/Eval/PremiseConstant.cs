/*
 * Supplies boolean constant expressions: two shared instances for true and false, plus a
 * constructor that wraps a TemporalValue. Evaluation ignores the instance, dates, parameters and
 * relevance and returns the stored value unchanged. The reported type is BOOLEAN for every
 * instance, including one built from a TemporalValue.
 */
using System;


using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Boolean   = Oracle.Determinations.Masquerade.Lang.Boolean;
using Character = Oracle.Determinations.Masquerade.Lang.Character;
using Short     = Oracle.Determinations.Masquerade.Lang.Short;
using Integer   = Oracle.Determinations.Masquerade.Lang.Integer;
using Long      = Oracle.Determinations.Masquerade.Lang.Long;
using Float     = Oracle.Determinations.Masquerade.Lang.Float;
using Double    = Oracle.Determinations.Masquerade.Lang.Double;

namespace Oracle.Determinations.Engine.Local.Eval
{
	public sealed class PremiseConstant : SimpleExpression
	{
		/// <summary>
		/// These are shared singletons, and GetValue maps a bool onto them. Their m_Value holds
		/// Boolean.TRUE or Boolean.FALSE itself, so a reference comparison against Boolean.TRUE, as
		/// in ExpressionAttributeRef, gives the expected answer.
		/// </summary>
		public static readonly PremiseConstant TRUE_VALUE = new PremiseConstant(true);
		public static readonly PremiseConstant FALSE_VALUE = new PremiseConstant(false);

		private readonly Object m_Value;
		
		private PremiseConstant(bool bValue) 
		{
            if (bValue)
                m_Value = Boolean.TRUE;
            else
				m_Value = Boolean.FALSE;
		}

        public PremiseConstant(TemporalValue value) 
        {
            m_Value = value;
        }  

		public static PremiseConstant GetValue(bool bValue)
		{
            return bValue ? TRUE_VALUE : FALSE_VALUE;
		}

        public override Object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, Object[] Params, Relevance[] relevance)
        {
            return m_Value;
        }

        public override sbyte GetValueType()
        {
            return HaleyType.BOOLEAN;
        }

		public override String ToString()
		{
			return "PremiseBooleanConstant {"+m_Value+"}";
		}
	}

}
