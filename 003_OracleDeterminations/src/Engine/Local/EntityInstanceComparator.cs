/*
 * Orders entity instances by entity name and then by identifier. A null argument stands for an
 * instance whose identifier is the one given to the constructor.
 */
using System;
using Comparator = Oracle.Determinations.Masquerade.Util.Comparator;
using Serializable = Oracle.Determinations.Masquerade.IO.Serializable;
namespace Oracle.Determinations.Engine.Local	
{
	
	internal sealed class EntityInstanceComparator : Comparator, Serializable
	{
		
		public EntityInstanceComparator(int identifier)
		{
			m_Target = identifier;
		}
		
		public int Compare(Object o1, Object o2)
		{
			// With a null on one side, only identifiers are compared and the other instance's
			// entity is ignored. Two nulls cast null and fail.
			if(o1 == null)
			{
				EntityInstance e2 = (EntityInstance) o2;
				return m_Target - e2.GetIdentifier();
			}
			else if(o2 == null)
			{
				EntityInstance e1 = (EntityInstance) o1;
				return e1.GetIdentifier() - m_Target;
			}
			else
			{
				if(o1 == o2)
				{
					return 0;
				}
				EntityInstance e2 = (EntityInstance) o2;
				EntityInstance e1 = (EntityInstance) o1;
				Entity entity1 = e1.GetEntity();
				Entity entity2 = e2.GetEntity();
				// Entities are compared by reference, so instances of the same entity object are
				// ordered by the difference of their identifiers.
				if((object)entity1 != (object)entity2)
				{
					return entity1.GetName().CompareTo(entity2.GetName());
				}
				else
				{
					return e1.GetIdentifier() - e2.GetIdentifier();
				}
			}
		}
		
		private readonly int m_Target;
	}
}
