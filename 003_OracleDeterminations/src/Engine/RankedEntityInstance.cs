/*
 * Pairs a non-null entity instance with an integer rank. Equality and hashing use both values,
 * while ordering compares only the ranks and requires both instances to belong to the same entity.
 */
using OJL = Oracle.Determinations.Masquerade.Lang;
using OJU = Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using System;

namespace Oracle.Determinations.Engine
{
	/// <summary>
	/// Just a tuple of an EntityInstance and a rank, for feed into the entity-instance
	/// selection logic, or for use in producing an ordered list of entity-instance
	/// bindings.
	/// </summary>
	public sealed class RankedEntityInstance : IComparable, Serializable
	{
		private readonly EntityInstance m_EntityInstance;
		private readonly int m_Rank;

		public RankedEntityInstance(EntityInstance entityInstance, int rank)
		{
			if (entityInstance == null)
			{
				throw new NullPointerException("Entity instance cannot be null");
			}
			m_EntityInstance = entityInstance;
			m_Rank = rank;
		}

		public EntityInstance GetEntityInstance()
		{
			return m_EntityInstance;
		}

		public int GetRank()
		{
			return m_Rank;
		}

		public override bool Equals(Object o)
		{
			if (this == o) return true;
			// The exact runtime types must match; being a subclass is not enough.
			if (o == null || GetType() != o.GetType()) return false;

			RankedEntityInstance rankedEntityInstance = (RankedEntityInstance)o;

			return (m_Rank == rankedEntityInstance.m_Rank) && m_EntityInstance.Equals(rankedEntityInstance.m_EntityInstance);
		}

		public override int GetHashCode()
		{
			int result = m_EntityInstance.GetHashCode();
			// For an instance hash h and rank 4, the result is 31*h+4.
			result = 31 * result + m_Rank;
			return result;

		}

		public override String ToString()
		{
			return "[EntityInstance = " + m_EntityInstance.GetIdentifier() + "; rank = " + m_Rank + ']';
		}

		public int CompareTo(Object o)
		{
			RankedEntityInstance other = (RankedEntityInstance)o;
			// Ranks are comparable only within one entity; comparing instances of different
			// entities throws.
			if (m_EntityInstance.GetEntity() != other.GetEntityInstance().GetEntity())
			{
				throw new IllegalStateException();
			}
			// The ranks are compared directly rather than subtracted, so extreme ranks cannot
			// overflow into the wrong sign.
			if (m_Rank < other.m_Rank)
			{
				return -1;
			}
			if (m_Rank > other.m_Rank)
			{
				return 1;
			}
			return 0;
		}

	}
}
