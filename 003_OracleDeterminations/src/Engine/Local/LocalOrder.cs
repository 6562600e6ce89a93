/*
 * Represents a named order within an entity and records how rules depend on it. It holds at most
 * one proving rule, set through SetProvingRule, and a list of rules that reference it, built up by
 * AddReferencingRule. These two links determine the inferencing type and which rules
 * InvalidateDependentRules marks dirty. The ranked result itself lives in the session's order
 * registry, not in this object, and GetOrder reads it from there.
 */
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local
{
    public sealed class LocalOrder : Oracle.Determinations.Engine.Order, Oracle.Determinations.Masquerade.IO.Serializable
    {
        private readonly System.String m_Name;
        private readonly LocalEntity m_Entity;

        private readonly int m_Slot;

        private AbstractRule m_ProvingRule;
        /// <summary>
        /// Stays null until the first referencing rule is added; null and empty both mean there are
        /// no influenced rules.
        /// </summary>
        private Oracle.Determinations.Masquerade.Util.List m_InfluencedRules;

        private Map m_Properties;

        public LocalOrder(System.String name, LocalEntity entity, int slot)
        {
            m_Name = name;
            m_Entity = entity;
            m_Slot = slot;
            // Starts as the shared empty map until SetProperties replaces it with a read-only
            // view.
            m_Properties = Collections.EMPTY_MAP;
        }

        public System.String GetName()
        {
            return m_Name;
        }

        public Oracle.Determinations.Engine.Entity GetEntity()
        {
            return m_Entity;
        }

        internal int GetSlot()
        {
            return m_Slot;
        }

        internal LocalEntity GetLocalEntity()
        {
            return m_Entity;
        }

        internal void AddReferencingRule(AbstractRule rule)
        {
            if (m_InfluencedRules == null)
            {
                // Created lazily with room for five entries; a rule added twice is stored twice
                // and is invalidated twice.
                m_InfluencedRules = new ArrayList(5);
            }
            m_InfluencedRules.Add(rule);
        }

        /// <summary>
        /// Returns true if this order is referenced by a rule
        /// </summary>
        public bool HasInfluencedRules()
        {
            return m_InfluencedRules != null && !m_InfluencedRules.IsEmpty();
        }

        /// <summary>
        /// Returns true if the order is part of the conclusion of any rule
        /// </summary>
        public bool HasInfluencingRule()
        {
            return !(m_ProvingRule == null);
        }

        public InferencingType GetInferencingType()
        {
            bool hasInfluencedRules = m_InfluencedRules != null && !m_InfluencedRules.IsEmpty();

            // No proving rule and no referencing rules gives STANDALONE_ATTR; only referencing
            // rules gives BASE_LEVEL_ATTR; only a proving rule gives GOAL_ATTR; both give
            // INTERMEDIATE_ATTR.
            if (m_ProvingRule == null)
            {
                if (hasInfluencedRules)
                {
                    return InferencingType.BASE_LEVEL_ATTR;
                }
                else
                {
                    return InferencingType.STANDALONE_ATTR;
                }
            }
            else
            {
                if (hasInfluencedRules)
                {
                    return InferencingType.INTERMEDIATE_ATTR;
                }
                else
                {
                    return InferencingType.GOAL_ATTR;
                }
            }
        }

        /// <summary>
        /// Returns the ranked instances as the order rule last computed them into the session's
        /// order registry; descending gives the same list back to front.
        /// </summary>
        public List GetOrder(Session session, SortOrder order)
        {
            List ranked = ((LocalSession)session).GetOrders().GetOrder(this);
            int size = ranked.Size();
            // A fresh list is built on each call, so callers can change it without touching the
            // registry.
            List result = new ArrayList(size);
            for (int i = 0; i < size; i++)
            {
                // Any SortOrder other than DESCENDING keeps registry order. For ranked [a, b, c]
                // in descending order, i = 0 reads index 2, giving [c, b, a].
                result.Add(ranked.Get(order == SortOrder.DESCENDING ? size - 1 - i : i));
            }
            return result;
        }

        public System.String GetPropertyValue(System.String key)
        {
            return (System.String)m_Properties.Get(key);
        }

        public System.String GetPropertyValue(System.String key, System.String defaultValue)
        {
            System.String value = null;
            // Returns the default both when the key is absent and when it maps to null.
            if (m_Properties.ContainsKey(key))
            {
                value = (System.String)m_Properties.Get(key);
            }
            if (value != null)
            {
                return value;
            }
            return defaultValue;
        }

        public Map GetProperties()
        {
            return m_Properties;
        }

        internal void SetProperties(Map properties)
        {
            // The map is wrapped read-only, so callers of GetProperties cannot alter it through
            // the returned map.
            m_Properties = Collections.UnmodifiableMap(properties);
        }

        internal void SetProvingRule(AbstractRule rule)
        {
            m_ProvingRule = rule;
        }

        internal void InvalidateDependentRules(LocalSession session)
        {
            if (m_InfluencedRules != null)
            {
                int ruleCount = m_InfluencedRules.Size();
                for (int idx = 0; idx < ruleCount; ++idx)
                {
                    AbstractRule rule = (AbstractRule)m_InfluencedRules.Get(idx);

                    LocalEntity ent = rule.GetEntity();
                    Collection instances = ent.GetEntityInstances(session);
                    Iterator ei = instances.Iterator();
                    while (ei.HasNext())
                    {
                        LocalEntityInstance inst = (LocalEntityInstance)ei.Next();
                        // Every instance of the rule's entity in this session is marked dirty for
                        // that rule, and then the rule is marked dirty at session level by its ID.
                        inst.MarkDirtyImmediate(rule);
                    }
                    session.MarkRuleDirty(rule.GetID());
                }
            }
        }
    }
}
