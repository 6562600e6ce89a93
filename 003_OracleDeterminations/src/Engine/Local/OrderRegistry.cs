using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Local.Modules;
using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Util.Xml;
using Oracle.Determinations.Util.Xml.Dom;

namespace Oracle.Determinations.Engine.Local
{
   /// <description>
   /// This class is used to store state on the orders computed by a session, so that 
   /// they can be dependency tracked.
   /// </description>
   internal sealed class OrderRegistry
   {
      /// <description>
      /// INDICATES THAT AN ORDER IS PARTIALLY UNCERTAIN VIA THE RANK OF ITS ELEMENTS
      /// <para>
      /// An order element whose rank is less than UNKNOWN_RANK may be assumed to have come
      /// from an order EntityInstance collection function with an update policy of
      /// POLICY_KEEP_CERTAIN.  Orders having elements with ranks lower than ordinal 0
      /// but greater than UNKNOWN_RANK therefore imply UNCERTAIN rather than UNKNOWN elements.
      /// </para>
      /// </description>
      internal const int UNKNOWN_RANK = -2;

      /// <description>
      /// INDICATES THAT AN ORDER IS PARTIALLY UNCERTAIN VIA THE RANK OF ITS ELEMENTS
      /// <para>
      /// An order element whose rank is less than UNCERTAIN_RANK may be assumed to have come
      /// from an order EntityInstance collection function with an update policy of
      /// POLICY_KEEP_CERTAIN_AND_TIME_ORDER_CERTAINTY.  Orders having elements with ranks lower than ordinal 0
      /// but greater than UNCERTAIN_RANK therefore imply UNCERTAIN rather than CERTAIN elements.
      /// </para>
      /// </description>
      internal const int UNCERTAIN_RANK = -1;

      /// <summary>
      /// Entries are indexed by entity slot, then order slot. A null entry means the order has not
      /// been computed yet.
      /// </summary>
      private readonly OrderRegistry.OrderEntry[][] m_Entries;
      protected internal LocalSession m_Session;

      // PROCEDURES START *****

      internal OrderRegistry(LocalSession session)
      {
         m_Session = session;
         LocalRulebase rulebase = (LocalRulebase)session.GetRulebase();
         List ents = rulebase.GetEntities();
         m_Entries = new OrderEntry[ents.Size()][];

         for (int i = 0; i < m_Entries.Length; ++i)
         {
            LocalEntity ent = (LocalEntity)ents.Get(i);
            m_Entries[i] = new OrderEntry[ent.GetOrderCount()];
         }
      }

      private OrderEntry GetOrderEntry(LocalOrder ord)
      {
         LocalEntity ent = (LocalEntity)ord.GetEntity();
         int entSlot = ent.GetSlot();
         int ordSlot = ord.GetSlot();
         return m_Entries[entSlot][ordSlot];
      }

      internal void SetOrder(LocalOrder ord, List entries)
      {
         LocalEntity ent = (LocalEntity)ord.GetEntity();
         int entSlot = ent.GetSlot();
         int ordSlot = ord.GetSlot();
         OrderEntry e = new OrderEntry(entries);

         m_Entries[entSlot][ordSlot] = e;
      }

      internal List GetOrder(LocalOrder ord)
      {
         OrderEntry e = GetOrderEntry(ord);
         // An order that has not been computed reads as empty, and counts as neither known nor
         // certain.
         if (e == null)
            return Collections.EMPTY_LIST;

         return e.GetList();
      }

      internal bool IsKnown(LocalOrder ord)
      {
         OrderEntry e = GetOrderEntry(ord);
         return (e != null && e.IsKnown());
      }

      internal bool IsCertain(LocalOrder ord)
      {
         OrderEntry e = GetOrderEntry(ord);
         return (e != null && e.IsCertain());
      }

      internal void DeleteOrderedEntityInstance(LocalEntityInstance localEI)
      {
         LocalEntity ent = (LocalEntity)localEI.GetEntity();
         int entSlot = ent.GetSlot();
         OrderEntry[] orders = m_Entries[entSlot];

         if (orders != null)
         {
            List ords = ent.GetOrders();
            for (int i = 0; i < orders.Length; ++i)
            {
               LocalOrder ord = (LocalOrder)ords.Get(i);
               // Each order of the entity is rebuilt without the instance, and the rules that
               // depend on it are invalidated. ords and orders are both indexed by order slot.
               if (orders[i] != null)
                  orders[i] = DeleteEIFromOrder(localEI, orders[i]);
               ord.InvalidateDependentRules(localEI.GetLocalSession());
            }
         }
      }

      private static OrderEntry DeleteEIFromOrder(LocalEntityInstance localEI,
         OrderEntry order)
      {
         List entries = order.GetList();
         OrderEntry result;
         int size = entries.Size();

         // find our element, if any:
         int idx = -1;
         RankedEntityInstance rei = null;

         int i;
         for (i = 0; i < size; ++i)
         {
            rei = (RankedEntityInstance)entries.Get(i);
            if (rei.GetEntityInstance() == localEI)
            {
               idx = i;
               break;
            }
         }

         // remove it from the list:
         // whether there is a need to construct a new order
         bool createNewOrder = true;

         // compare element with its predecessor
         if (idx > 0)
         {
            RankedEntityInstance predecessor = (RankedEntityInstance)entries.Get(idx - 1);
            if (predecessor.GetRank() == rei.GetRank())
               createNewOrder = false;
         }

         // compare element with its successor
         if (idx >= 0 && idx < size - 1)
         {
            RankedEntityInstance successor = (RankedEntityInstance)entries.Get(idx + 1);
            if (successor.GetRank() == rei.GetRank())
               createNewOrder = false;
         }

         if (idx >= 0)
         {
            // Negative (unknown or uncertain) ranks, and ties, are left unchanged. Otherwise every
            // later rank drops by one. For example, ranks 0,1,2 with rank 1 removed become 0,1.
            if (rei.GetRank() < 0 || !createNewOrder)
            {
               List newEntries = new ArrayList(entries);
               newEntries.Remove(idx);

               result = new OrderEntry(newEntries);
            }
            else
            {
               // remove and reindex subsequent list entries
               List newEntries = new ArrayList(size - 1);
               if (idx > 0)
                  newEntries.AddAll(entries.SubList(0, idx));

               // shift up subsequent items
               for (int j = idx + 1; j < size; ++j)
               {
                  RankedEntityInstance reVal = (RankedEntityInstance)entries.Get(j);
                  RankedEntityInstance newVal = new RankedEntityInstance(
                     reVal.GetEntityInstance(),
                     reVal.GetRank() - 1);
                  newEntries.Add(newVal);
               }
               result = new OrderEntry(newEntries);
            }
         }
         else
         {
            // The instance was not in this order, so the same entry is kept.
            result = order;
         }

         return result;
      }

      // NESTED CLASSES

      internal sealed class OrderEntry
      {
         private readonly List m_EntityInstances;
         private int m_UncertainIndex;
         private int m_ItemsIndex;

         internal OrderEntry(List m_EntityInstances)
         {
            // The list is wrapped so that it cannot be changed through GetList. A new list is
            // built for each change instead.
            this.m_EntityInstances = Collections.UnmodifiableList(m_EntityInstances);

            int size = m_EntityInstances.Size();
            int i = 0;
            for (; i < size; ++i)
            {
               RankedEntityInstance rei = (RankedEntityInstance)m_EntityInstances.Get(i);
               if (rei.GetRank() > UNKNOWN_RANK)
               {
                  m_UncertainIndex = i;
                  break;
               }
            }
            if (i == size)
               m_UncertainIndex = size;

            for (; i < size; ++i)
            {
               RankedEntityInstance rei = (RankedEntityInstance)m_EntityInstances.Get(i);
               if (rei.GetRank() > UNCERTAIN_RANK)
               {
                  m_ItemsIndex = i;
                  break;
               }
            }
            if (i == size)
               m_ItemsIndex = size;
         }

         internal List GetList()
         {
            return m_EntityInstances;
         }

         internal bool IsKnown()
         {
            // Known means no element ranks at or below UNKNOWN_RANK, so the first element is
            // already past the unknown band.
            return m_UncertainIndex == 0;
         }

         internal bool IsCertain()
         {
            // Certain means no element ranks at or below UNCERTAIN_RANK.
            return m_ItemsIndex == 0;
         }
      }
   }
}
