/*
 * Collects coverage for goals within one session. Each AddGoal call checks that the attribute
 * belongs to the session's rulebase, records the attribute's entity and attribute names in a set,
 * and backward-chains it into one shared reporter. Because the reporter is shared, it accumulates
 * results across every goal added. One overload chains only the given instance, while the other
 * chains every instance of the attribute's entity in the session.
 */
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Analytics
{
	public class SessionCoverage
	{
		private readonly Session m_Session;
		private readonly CoverageReporter m_Reporter = new CoverageReporter();
		private readonly Set m_Attributes = new HashSet();

		public SessionCoverage(Session session)
		{
			if (session == null)
			{
				throw new NullPointerException("null session not allowed");
			}
			m_Session = session;
		}

		public virtual void AddGoal(RBAttr attr)
		{
			if (attr == null)
			{
				throw new NullPointerException("null attribute not allowed");
			}
			if (attr.GetEntity().GetRulebase() != m_Session.GetRulebase())
			{
				throw new IllegalArgumentException("attribute does not apply to the current session");
			}
			EntityAttributeName name = new EntityAttributeName(attr.GetEntity().GetName(), attr.GetName());
			m_Attributes.Add(name);
			// The casts require the engine's local implementations; any other RBAttr or
			// EntityInstance type throws an invalid cast exception at this point.
			LocalAttribute lAttr = (LocalAttribute)attr;
			Iterator it = attr.GetEntity().GetEntityInstances(m_Session).Iterator();
			while (it.HasNext())
			{
				LocalEntityInstance lEI = (LocalEntityInstance)it.Next();
				// Each instance is chained with Relevance.ALWAYS into the same reporter, so
				// results from goals added earlier are kept alongside the new ones.
				lAttr.BackwardChain(lEI, m_Reporter, Relevance.ALWAYS);
			}
		}

		public virtual void AddGoal(RBAttr attr, EntityInstance entityInstance)
		{
			if (attr == null)
			{
				throw new NullPointerException("null attribute not allowed");
			}
			if (attr.GetEntity().GetRulebase() != m_Session.GetRulebase())
			{
				throw new IllegalArgumentException("attribute does not apply to the current session");
			}
			EntityAttributeName name = new EntityAttributeName(attr.GetEntity().GetName(), attr.GetName());
			m_Attributes.Add(name);
			LocalAttribute lAttr = (LocalAttribute)attr;
			LocalEntityInstance lEI = (LocalEntityInstance)entityInstance;
			lAttr.BackwardChain(lEI, m_Reporter, Relevance.ALWAYS);
		}

		internal virtual CoverageReporter GetCoverage()
		{
			return m_Reporter;
		}

		public virtual Set GetAttributes()
		{
			return m_Attributes;
		}
	}
}
