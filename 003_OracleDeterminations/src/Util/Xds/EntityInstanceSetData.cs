/*
 * Keeps the entity instances of one named entity within a session, both in an ordered list and in
 * a map keyed by instance label. GetEntityInstance looks a label up in the map first. When the
 * label is absent, it goes to the positional lookup, which appends a new instance at the end of
 * the list and records it in the map. Callers see the list only through a read-only view.
 */
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
namespace Oracle.Determinations.Util.Xds
{
	public sealed class EntityInstanceSetData : Serializable
	{
		public string GetEntityName()
		{
			return m_EntityName;
		}
		
		public SessionData GetSession()
		{
			return m_Session;
		}
		
		/// <summary>
		///	Get a list of all the entity instances within this set.
		///	</summary>
		///	<returns> A list of all the entity instances within this set. </returns>
		public List GetEntityInstances()
		{
			// Wraps the live list, so later additions show through but callers cannot change the
			// list.
			return Collections.UnmodifiableList(m_EntityInstances);
		}
		
		/// <summary>
		///	Gets a count of the number of entity instances within this set.
		///	</summary>
		///	<returns> The number entity instances within this set. </returns>
		public int GetEntityInstanceCount()
		{
			return m_EntityInstances.Size();
		}
		
		public EntityInstanceData FindEntityInstance(string entityInstanceLabel)
		{
			return (EntityInstanceData)(m_EntityInstancesByLabel.Get(entityInstanceLabel));
		}
		
		public EntityInstanceData GetEntityInstance(string entityInstanceLabel)
		{
			EntityInstanceData entInstData = this.FindEntityInstance(entityInstanceLabel);
			if (entInstData == null) entInstData = this.GetEntityInstance(entityInstanceLabel, m_EntityInstances.Size(), null);
			return entInstData;
		}
		
		private EntityInstanceData GetEntityInstance(string entityInstanceLabel, int expectedIndex, EntityInstanceData parentEntInst)
		{
			// The index may equal the count, which means append.
			if (expectedIndex < 0 || expectedIndex > m_EntityInstances.Size())
			{
				throw new IndexOutOfBoundsException("Entity instance cannot found or added at the given index");
			}
			else if (expectedIndex < m_EntityInstances.Size())
			{
				EntityInstanceData entInstData = (EntityInstanceData)(m_EntityInstances.Get(expectedIndex));
				if (entInstData.GetInstanceLabel().Equals(entityInstanceLabel)) return entInstData;
			}
		
			// Otherwise moves a matching instance from wherever it is to the expected index; the
			// loop ends as soon as it moves one.
			for (int i = 0; i != m_EntityInstances.Size(); i++)
			{
				EntityInstanceData entInstData = (EntityInstanceData)(m_EntityInstances.Get(i));
				if (entInstData.GetInstanceLabel().Equals(entityInstanceLabel)) 
				{
					m_EntityInstances.Remove(i);
					m_EntityInstances.Add(expectedIndex, entInstData);
					return entInstData;
				}
			}
		
			// No match anywhere: creates the instance with the given parent, inserts it at the
			// expected index and registers its label in the map.
			EntityInstanceData result = new EntityInstanceData(this, parentEntInst, entityInstanceLabel);
			m_EntityInstances.Add(expectedIndex, result);
			m_EntityInstancesByLabel.Put(entityInstanceLabel, result);
			return result;
		}
		
		#region Fields
		private readonly string m_EntityName;
		private readonly List m_EntityInstances;
		private readonly SessionData m_Session;
		private Map m_EntityInstancesByLabel;
		private bool m_EntityCollected;
		#endregion
		
		#region Constructors
		internal EntityInstanceSetData(SessionData session, string entityName)
		{
			m_EntityCollected = false;
			m_Session = session;
			m_EntityName = entityName;
			m_EntityInstances = new ArrayList();
			m_EntityInstancesByLabel = new HashMap();
		}
		#endregion
		
		#region C# properties
		public string EntityName
		{
			get
			{
				return this.GetEntityName();
			}

		}
		public SessionData Session
		{
			get
			{
				return this.GetSession();
			}

		}
		public List EntityInstances
		{
			get
			{
				return this.GetEntityInstances();
			}
		}
		#endregion
	}

}
