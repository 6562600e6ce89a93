/*
 * Tracks monitoring activity for subclasses that deliver it: scope objects, timed events, one-off
 * event occurrences and named counters, each change reported through the abstract SendNotification
 * and SendAlert methods. A single sequence from GetNextEventId numbers events, scope objects,
 * occurrences and alerts alike. A started event is remembered by id until RegisterEndEvent closes
 * it. Ending a scope object first ends its child scopes and every event started under it, and a
 * scope with no children left is closed silently once its last event ends. Counter changes all
 * pass through the protected SetCounter, which checks that counter's conditions and raises alerts.
 * Watch groups form a dot-separated hierarchy that can be activated, deactivated or loaded from
 * XML, and the methods here change shared state only while holding the re-entrant lock(this).
 */
using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masqueradex.Xml.Namespace;
using Oracle.Determinations.Masqueradex.Xml.Stream;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
namespace Oracle.Util.Monitoring {
    internal abstract class Monitor : ReportingInterface, NotificationControl {

        /// <summary>
        /// Record of a started event kept in eventIdToEventInfo until RegisterEndEvent removes it;
        /// dateTime holds the start time that the end call subtracts to get the time spent, and
        /// scopeObjectId is reused as the foreign key of the end notification.
        /// </summary>
        private class EventInfoHolder {
            public string watchGroup;
            public object scopeObject;
            public string identifier;
            public object data;
            public long scopeObjectId;
            public long dateTime;

            public EventInfoHolder(string watchGroup,
                                   object scopeObject, string identifier,
                                   long scopeObjectId, object data,
                                   long dateTime) {
                this.watchGroup = watchGroup;
                this.scopeObject = scopeObject;
                this.identifier = identifier;
                this.scopeObjectId = scopeObjectId;
                this.data = data;
                this.dateTime = dateTime;
            }
        }

        /// <summary>
        /// Reserved watch-group name, compared without regard to case, that stands for every group;
        /// GetWatchGroups always lists it first and ActivateWatchGroup never adds it to
        /// watchGroups.
        /// </summary>
        private static String ALL_WATCHGROUPS = "all";

        /// <summary>
        /// Starts at 1, and the constructor accepts only positive bases, so issued ids stay above
        /// 0, the value RegisterStartEvent returns for no event and RegisterEndEvent ignores.
        /// </summary>
        protected internal long currentEventId = 1;

        /// <summary>
        /// Every group name passed to ActivateWatchGroup other than null, empty or "all"; the
        /// hierarchy and GetWatchGroups are built from it.
        /// </summary>
        protected internal Set watchGroups = new HashSet();
        /// <summary>
        /// Explicitly active groups; ignored while allWatchGroupsAreActive is set, and filled from
        /// watchGroups when DeactivateWatchGroup leaves that mode.
        /// </summary>
        protected internal Set activeWatchGroups = new HashSet();
        /// <summary>
        /// Maps each group name and each of its dot-separated prefixes to a set holding that name
        /// plus every known name below it.
        /// </summary>
        protected internal Map watchGroupHierarchy = new HashMap();

        /// <summary>
        /// An entry lives from the object's first registration until the private EndScopeObject
        /// removes it, after which the same object gets a new id.
        /// </summary>
        protected internal Map scopeObjectToId = new HashMap();
        /// <summary>
        /// Started events not yet ended, keyed by event id.
        /// </summary>
        protected internal Map eventIdToEventInfo = new HashMap();
        /// <summary>
        /// Parent scope object to the set of child scope objects registered under it; an entry is
        /// dropped once its set empties or the parent is ended.
        /// </summary>
        protected internal Map parentScopingObjectToScopeObject = new HashMap();
        /// <summary>
        /// Scope object to the ids of its still-open started events.
        /// </summary>
        protected internal Map scopeObjectToEventList = new HashMap();

        /// <summary>
        /// Counter name to current value; names appear when first set, directly, by DeclareCounter
        /// or by the automatic event counters.
        /// </summary>
        protected internal Map counters = new HashMap();
        /// <summary>
        /// Counter name to the set of Condition objects checked on each change of that counter; a
        /// name can carry conditions before any counter of that name exists.
        /// </summary>
        protected internal Map conditions = new HashMap();

        /// <summary>
        /// Switched on by any ActivateWatchGroup call and off only when DeactivateWatchGroup gets
        /// null, empty or "all"; this class does not read it itself.
        /// </summary>
        protected internal bool notificationsEnabled;
        /// <summary>
        /// While set, IsActiveWatchGroup reports every group as active, whatever activeWatchGroups
        /// holds.
        /// </summary>
        protected internal bool allWatchGroupsAreActive;

        public Monitor() {}

        public Monitor(long baseEventId) {
            // Zero or a negative base is ignored and the sequence keeps its default start of 1.
            if(baseEventId > 0) {
                this.currentEventId = baseEventId;
            }
        }

        public abstract void Register();

        public abstract void Unregister();

        //----------------------Notification-------------------------------------
        protected internal abstract void SendNotification(String watchGroup, long sequenceNumber,
                                                 String notificationType,
                                                 Object data, long primaryKey);

        protected internal abstract void SendNotification(String watchGroup, long sequenceNumber,
                                                 String notificationType,
                                                 Object data, long foreignKey,
                                                 String identifier);

        protected internal abstract void SendNotification(String watchGroup, long sequenceNumber,
                                                 String notificationType,
                                                 Object data, long foreignKey,
                                                 String identifier, long durationMillis);

        /// <summary>
        /// Called by CheckConditions with a fresh sequence number whenever Condition.GetChangeType
        /// reports a relevant change for a counter.
        /// </summary>
        protected internal abstract void SendAlert(long sequenceNumber,
                                     String notificationType,
                                     int changeType,
                                     String counterName,
                                     String description);

        //--------------------Add/Remove/Activate Methods--------------------------
        public virtual void RegisterScopeObject(String watchGroup, Object scopeObject) {
            lock(this) {
                // Same as registering with no parent, so no parent-child link is recorded.
                RegisterScopeObject(watchGroup, scopeObject, null);
            }
        }

        public virtual void RegisterScopeObject(String watchGroup, Object scopeObject, Object parentScopingObject) {
            lock(this) {
                // A null scope object is ignored, with no id drawn and no notification.
                if(scopeObject == null) {
                    return;
                }
                // An already registered object keeps its id, so a repeated start notifies again
                // with the same id; a non-null parent also gets the object added to its child set.
                long id = RegisterScopeObject(scopeObject, parentScopingObject);
                // The scope id serves as both the sequence number and the primary key of the
                // notification.
                SendNotification(watchGroup, id, "info.scope.start", scopeObject, id);
            }
        }

        public virtual void EndScopeObject(String watchGroup, Object scopeObject) {
            lock(this) {
                if(scopeObject == null) {
                    return;
                }
                // Children are ended first, depth first, so each child's "info.scope.end" goes out
                // before its parent's.
                Set childScopedObjects = (Set)parentScopingObjectToScopeObject.Get(scopeObject);
                if(childScopedObjects != null) {
                    // Removing the parent's entry before the loop means each child's
                    // EndScopeObject, which strips the child from every set still in the map,
                    // never changes the set being iterated.
                    parentScopingObjectToScopeObject.Remove(scopeObject);
                    Iterator cit = childScopedObjects.Iterator();
                    while(cit.HasNext()) {
                        Object child = cit.Next();
                        EndScopeObject(watchGroup, child);
                    }
                }
                // Ends every open event started under this object, each with its own
                // "info.event.end", before the scope id is taken.
                long id = EndScopeObject(scopeObject);
                SendNotification(watchGroup, id, "info.scope.end", scopeObject, id);
            }
        }

        /// <summary>
        /// Event declarations are accepted and dropped in this class.
        /// </summary>
        public virtual void DeclareEvent(String watchGroup, String identifier, String description) {
        }

        public virtual void DeclareEvent(String watchGroup, String identifier, String description, CustomCounterDescription[] counters) {
        }

        public virtual void RegisterEndEvent(long startEventId, long[] customCounterValues) {
            // The custom counter values are not used; the call falls through to the overload
            // without them, as do the RegisterEventOccurence overloads below.
            RegisterEndEvent(startEventId);
        }

        public virtual void RegisterEventOccurence(String watchGroup, String identifier, Object data, long[] customCounterValues) {
            RegisterEventOccurence(watchGroup, identifier, data);
        }
        
        public virtual void RegisterEventOccurence(String watchGroup, String identifier, long durationMillis, Object data, long[] customCounterValues) {
            RegisterEventOccurence(watchGroup, identifier, durationMillis, data);
        }
        
        public virtual void RegisterEventOccurence(String watchGroup, Object scopeObject, String identifier, Object data, long[] customCounterValues) {
            RegisterEventOccurence(watchGroup, scopeObject, identifier, data);
        }
        
        public virtual void RegisterEventOccurence(String watchGroup, Object scopeObject, String identifier, long durationMillis, Object data, long[] customCounterValues) {
            RegisterEventOccurence(watchGroup, scopeObject, identifier, durationMillis, data);
        }

        public virtual long RegisterStartEvent(String watchGroup, Object scopeObject, String identifier, Object data) {
            lock(this) {
                // A null scope object starts no event and returns 0, which RegisterEndEvent treats
                // as nothing to end.
                if(scopeObject == null) {
                    return 0;
                }
                // The event id is drawn before the scope id, so a new scope object gets the next
                // number: with currentEventId at 5 the event is 5, the scope 6, and the sequence
                // moves on to 7.
                long eventId = GetNextEventId();
                long childScopeObjectId = RegisterScopeObject(scopeObject);
                MapScopeObjectToEventId(scopeObject, eventId);
                // The stored start time is what RegisterEndEvent subtracts to get the time spent.
                eventIdToEventInfo.Put(new Long(eventId), new EventInfoHolder(watchGroup, scopeObject, identifier, childScopeObjectId, data, JavaSystem.CurrentTimeMillis()));
                // Counter changes can raise alerts, which take their own sequence numbers and are
                // sent before this start notification.
                IncrementCounter(identifier + " total event count");
                SendNotification(watchGroup, eventId, "info.event.start", data, childScopeObjectId, identifier);
                return eventId;
            }
        }

        public virtual void RegisterEndEvent(long startEventId) {
            lock(this) {
                // 0 is the id RegisterStartEvent returns for a null scope object.
                if(startEventId == 0) {
                    return;
                }
                EventInfoHolder infoHolder;
                // Removing the record makes the end happen once: a second call with the same id,
                // or an id never issued, finds nothing and does nothing.
                infoHolder = (EventInfoHolder)eventIdToEventInfo.Remove(new Long(startEventId));
                if(infoHolder != null) {
                    // Adds the milliseconds since the start: started at 1000 and ended at 1250
                    // adds 250.
                    AddToCounter(infoHolder.identifier + " total time spent on event",
                                 JavaSystem.CurrentTimeMillis() - infoHolder.dateTime);
                    SendNotification(infoHolder.watchGroup, startEventId, "info.event.end", infoHolder.data,
                                     infoHolder.scopeObjectId, infoHolder.identifier);
                    // When EndAllEventsScopedByObject drives this call the set is already gone
                    // from the map, so nothing below runs for that object.
                    Set scopedEvents = (Set)scopeObjectToEventList.Get(infoHolder.scopeObject);
                    if(scopedEvents != null) {
                        scopedEvents.Remove(new Long(startEventId));
                        // A scope whose last open event ends is closed here unless it still has
                        // registered children; this goes through the private EndScopeObject, so no
                        // "info.scope.end" is sent.
                        if(scopedEvents.Size() == 0 && !parentScopingObjectToScopeObject.ContainsKey(infoHolder.scopeObject)) {
                            EndScopeObject(infoHolder.scopeObject);
                        }
                    }
                }
            }
        }

        public virtual void RegisterEventOccurence(String watchGroup, String identifier, Object data) {
            lock(this) {
                // With no scope object and no time span, the occurrence reports scope id 0 and
                // adds 0 to the time counter.
                RegisterEventOccurence(watchGroup, null, identifier, data);
            }
        }

        public virtual void RegisterEventOccurence(String watchGroup, String identifier, long timeSpan, Object data) {
            lock(this) {
                RegisterEventOccurence(watchGroup, null, identifier, timeSpan, data);
            }
        }

        public virtual void RegisterEventOccurence(String watchGroup, Object scopeObject, String identifier, Object data) {
            lock(this) {
                RegisterEventOccurence(watchGroup, scopeObject, identifier, 0, data);
            }
        }

        public virtual void RegisterEventOccurence(String watchGroup, Object scopeObject, String identifier, long timeSpan, Object data) {
            lock(this) {
                // A new scope object is registered and keeps its id until it is ended; a null one
                // reports id 0.
                long scopeObjectId = scopeObject != null ? RegisterScopeObject(scopeObject) : 0;
                // Both event counters move even for a time span of 0, and any alerts they raise
                // take sequence numbers before the occurrence's own id, which is drawn last in
                // this call.
                IncrementCounter(identifier + " total event count");
                AddToCounter(identifier + " total time spent on event", timeSpan);
                SendNotification(watchGroup, GetNextEventId(), "info.event.occurred", data, scopeObjectId, identifier, timeSpan);
            }
        }

        //------------------Counter Methods----------------------------------------
        public virtual void DeclareCounter(String counterName, String description) {
            lock(this) {
                // The description is not kept; only the name is declared.
                DeclareCounter(counterName);
            }
        }

        public virtual void DeclareCounter(String counterName) {
            lock(this) {
                // Declaring an existing counter keeps its value; a new one is set to 0, which
                // still runs its conditions with an old value of 0.
                if(!counters.ContainsKey(counterName)) {
                    SetCounter(counterName, 0);
                }
            }
        }

        public virtual void IncrementCounter(String counterName) {
            lock(this) {
                AddToCounter(counterName, 1);
            }
        }

        public virtual void DecrementCounter(String counterName) {
            lock(this) {
                AddToCounter(counterName, -1);
            }
        }

        public virtual void AddToCounter(String counterName, long delta) {
            lock(this) {
                // An unknown counter counts as 0, so adding to it creates it; adding 4 to a
                // counter at 3 stores 7 and checks conditions with old 3 and new 7.
                long currentValue = GetCounter(counterName);
                SetCounter(counterName, delta + currentValue, currentValue);
            }
        }

        public virtual void SetCounter(String counterName, long value) {
            lock(this) {
                // The old value passed on is the stored one, or 0 when the counter does not exist
                // yet.
                SetCounter(counterName, value, GetCounter(counterName));
            }
        }

        protected internal virtual void SetCounter(String counterName, long newValue, long oldValue) {
            lock(this) {
                // Every counter change, the automatic event counters included, ends here, so
                // conditions are checked on each one.
                counters.Put(counterName, new Long(newValue));
                CheckConditions(counterName, newValue, oldValue);
            }
        }

        public virtual void ResetCounter(String counterName) {
            lock(this) {
                // A null or empty name resets every existing counter to 0, each through SetCounter
                // so its conditions are checked.
                if(counterName == null || counterName.Length == 0) {
                    Iterator it = counters.KeySet().Iterator();
                    while(it.HasNext()) {
                        ResetCounter((String)it.Next());
                    }
                } else {
                    // A named counter that does not exist stays absent rather than being created.
                    if(counters.ContainsKey(counterName)) {
                        SetCounter(counterName, 0);
                    }
                }
            }
        }

        public virtual long GetCounter(String counterName) {
            lock(this) {
                // Reading never creates a counter; an unknown name reads as 0.
                return counters.ContainsKey(counterName) ? ((Long)counters.Get(counterName)).LongValue() : 0;
            }
        }

        public virtual void AddCondition(String watchGroup, String identifier, String counterName,
                            long threshold, String description) {
            lock(this) {
                // The watch group and event identifier are not stored; the condition is filed
                // under the counter name alone.
                AddCondition(counterName, new Condition(threshold, description));
            }
        }

        public virtual String[] GetUnimplementedConditions() {
            lock(this) {
                // KeySet is a view of the conditions map, so RemoveAll works on a copy of it and
                // the conditions stay in place.
                Set missingCounters = new HashSet(conditions.KeySet());
                missingCounters.RemoveAll(counters.KeySet());
                // The result lists counter names that carry conditions but have never been set, in
                // the set's iteration order.
                String[] missingcounterNames = new String[missingCounters.Size()];
                Object[] mcorig = missingCounters.ToArray();
                for(int i = 0; i < mcorig.Length; i++) {
                    missingcounterNames[i] = (String)mcorig[i];
                }
                return missingcounterNames;
            }
        }

        private void AddCondition(String counterName, Condition condition) {
            // A counter's condition set is made the first time a condition is added for it.
            if(!conditions.ContainsKey(counterName)) {
                conditions.Put(counterName, new HashSet());
            }
            ((Set)conditions.Get(counterName)).Add(condition);
        }

        private void CheckConditions(String counterName, long newValue, long oldValue) {
            // Runs every condition on this counter with the old and new values, and each relevant
            // change sends its own alert with a fresh sequence number.
            Set potentialConditions = (Set)conditions.Get(counterName);
            if(potentialConditions != null) {
                Iterator it = potentialConditions.Iterator();
                while(it.HasNext()) {
                    Condition cond = (Condition)it.Next();
                    int changeType = cond.GetChangeType(oldValue, newValue);
                    if(changeType != Condition.NO_RELEVANT_CHANGE) {
                        SendAlert(GetNextEventId(), "alert",
                                  changeType, counterName, cond.GetDescription());
                    }
                }
            }
        }

        private long GetNextEventId() {
            // Takes no lock itself; every caller in this class already holds lock(this).
            return currentEventId++;
        }

        private void MapScopeObjectToEventId(Object scopeObject, long eventId) {
            // A scope object's event set is made when its first event starts.
            if(!scopeObjectToEventList.ContainsKey(scopeObject)) {
                scopeObjectToEventList.Put(scopeObject, new HashSet());
            }
            Set s = (Set)scopeObjectToEventList.Get(scopeObject);
            s.Add(new Long(eventId));
        }

        private long RegisterScopeObject(Object scopeObject, Object parentScopingObject) {
            // The parent link is recorded even when the child is already registered.
            if(parentScopingObject != null) {
                MapParentScopeObjectToScopeObject(parentScopingObject, scopeObject);
            }
            return RegisterScopeObject(scopeObject);
        }

        private long RegisterScopeObject(Object scopeObject) {
            // While the object is known, registering again returns its first id.
            if(!scopeObjectToId.ContainsKey(scopeObject)) {
                long id = GetNextEventId();
                scopeObjectToId.Put(scopeObject, new Long(id));
                return id;
            } else {
                return((Long)scopeObjectToId.Get(scopeObject)).LongValue();
            }
        }

        private long EndScopeObject(Object scopeObject) {
            // Ending the events first sends their end notifications and adds their time before the
            // scope itself goes.
            EndAllEventsScopedByObject(scopeObject);
            // The object also leaves its parent's child set, so the parent does not end it again
            // and, with no children left, can close when its last event ends.
            Iterator parents = parentScopingObjectToScopeObject.Values().Iterator();
            while(parents.HasNext()) {
                Set children = (Set)parents.Next();
                if(children.Remove(scopeObject) && children.Size() == 0) {
                    parents.Remove();
                }
            }
            if(!scopeObjectToId.ContainsKey(scopeObject)) {
                // Weird we are ending a scope object we may not have started,
                // and in fact we don't have any information about it
                // Just return a unique number
                return GetNextEventId();
            } else {
                // Removing the id means a later registration of the same object gets a new one.
                return((Long)scopeObjectToId.Remove(scopeObject)).LongValue();
            }
        }

        private void MapParentScopeObjectToScopeObject(Object parentScopingObject, Object scopeObject) {
            if(!parentScopingObjectToScopeObject.ContainsKey(parentScopingObject)) {
                parentScopingObjectToScopeObject.Put(parentScopingObject, new HashSet());
            }
            Set s = (Set)parentScopingObjectToScopeObject.Get(parentScopingObject);
            s.Add(scopeObject);
        }

        private void EndAllEventsScopedByObject(Object scopeObject) {
            Set s = (Set)scopeObjectToEventList.Get(scopeObject);
            if(s != null) {
                // The set leaves the map before its events are ended, so each RegisterEndEvent
                // finds no set for this object and neither alters the set being iterated nor ends
                // the object again.
                scopeObjectToEventList.Remove(scopeObject);
                Iterator it = s.Iterator();
                while(it.HasNext()) {
                    long eventId = ((Long)it.Next()).LongValue();
                    RegisterEndEvent(eventId);
                }
            }
        }

        private bool IsActiveWatchGroup(String watchGroup) {
            // Null and empty names count as active, and so does every name while all groups are
            // active.
            if(watchGroup == null || watchGroup.Length == 0 ||
               this.allWatchGroupsAreActive) {
                return true;
            }
            // Reached only when not all groups are active, so "all", in any case, reports false
            // here.
            if(JavaString.EqualsIgnoreCase(watchGroup, ALL_WATCHGROUPS)) {
                return this.allWatchGroupsAreActive;
            }
            // Other names must match an entry of activeWatchGroups exactly, case included.
            return activeWatchGroups.Contains(watchGroup);
        }

        private static void AddStringToHierarchy(Map hierarchy, String currentValue,
                                Monitor monitor) {
            // Each name and each dot-separated prefix gets a set of itself plus every known name
            // below it: adding "a.b.c" gives "a.b.c" {a.b.c}, "a.b" {a.b, a.b.c} and "a" {a, a.b,
            // a.b.c}, on top of what those sets held.
            int lastSeparatorPosition = currentValue.LastIndexOf('.');
            if(!hierarchy.ContainsKey(currentValue)) {
                hierarchy.Put(currentValue, new HashSet());
            }
            Set mySet = (Set)hierarchy.Get(currentValue);
            mySet.Add(currentValue);
            // A name with no dot has no parent, so it is never activated here.
            if(lastSeparatorPosition == -1) {
                return;
            }
            bool foundActiveParentValue = false;
            while(lastSeparatorPosition > -1) {
                String newValueSuffix = JavaString.Substring(currentValue, 0, lastSeparatorPosition);
                if(!hierarchy.ContainsKey(newValueSuffix)) {
                    hierarchy.Put(newValueSuffix, new HashSet());
                }
                Set newValueSet = (Set)hierarchy.Get(newValueSuffix);
                newValueSet.Add(newValueSuffix);
                // mySet becomes the prefix's set, so each higher prefix also collects everything
                // the lower one holds.
                newValueSet.AddAll(mySet);
                mySet = newValueSet;
                lastSeparatorPosition = newValueSuffix.LastIndexOf('.');
                // An active ancestor counts, and while all groups are active every prefix does.
                if(monitor.IsActiveWatchGroup(newValueSuffix)) {
                    foundActiveParentValue = true;
                }
            }
            if(foundActiveParentValue) {
                // Adds the new group's hierarchy set to activeWatchGroups; the inner AddWatchGroup
                // call does nothing because the name is already in watchGroups, so this does not
                // recurse.
                monitor.ActivateWatchGroup(currentValue);
            }
        }

        public virtual String[] GetWatchGroups() {
            lock(this) {
                // Slot 0 holds "all" and the sort starts at slot 1, so "all" stays first: groups
                // {b, a} give [all, a, b].
                String[] sorted = new String[watchGroups.Size() + 1];
                sorted[0] = ALL_WATCHGROUPS;
                Iterator it = watchGroups.Iterator();
                for(int i = 0; i < watchGroups.Size(); i++) {
                    sorted[i + 1] = it.Next().ToString();
                }
                Arrays.Sort(sorted, 1, sorted.Length);
                return sorted;
            }
        }

        private void AddWatchGroup(String watchGroupName) {
            lock(this) {
                // Only a name new to watchGroups is added to the hierarchy.
                if(watchGroups.Add(watchGroupName)) {
                    AddStringToHierarchy(watchGroupHierarchy, watchGroupName, this);
                }
            }
        }

        public virtual void ActivateWatchGroup(String watchGroupName) {
            lock(this) {
                // Null, empty or "all" in any case switches on the all-groups mode without
                // touching activeWatchGroups.
                if(watchGroupName == null || watchGroupName.Length == 0 || JavaString.EqualsIgnoreCase(watchGroupName, ALL_WATCHGROUPS)) {
                    this.allWatchGroupsAreActive = true;
                } else {
                    // The group is registered first so its hierarchy set exists; it and every
                    // known group below it become active, so with "a.b" known, activating "a"
                    // makes both active.
                    AddWatchGroup(watchGroupName);
                    this.activeWatchGroups.AddAll((Set)watchGroupHierarchy.Get(watchGroupName));
                }
                // Any activation enables notifications, even one for a group already active.
                notificationsEnabled = true;
            }
        }

        public virtual void DeactivateWatchGroup(String watchGroupName) {
            lock(this) {
                // Only a group already registered by ActivateWatchGroup can be deactivated by
                // name; an unknown name changes nothing.
                if(watchGroupName != null && watchGroupName.Length > 0 && !JavaString.EqualsIgnoreCase(watchGroupName, ALL_WATCHGROUPS)) {
                    if(watchGroups.Contains(watchGroupName)) {
                        // Leaving the all-groups mode first marks every known group active, so
                        // deactivating "a" under "all" removes only "a" and the groups below it.
                        if(allWatchGroupsAreActive) {
                            Iterator it = watchGroups.Iterator();
                            while(it.HasNext()) {
                                String currentWatchGroup = (String)it.Next();
                                this.activeWatchGroups.Add(currentWatchGroup);
                            }
                            activeWatchGroups.RemoveAll((Set)watchGroupHierarchy.Get(watchGroupName));
                            this.allWatchGroupsAreActive = false;
                        } else {
                            // Groups above the named one stay active: deactivating "a.b" with "a"
                            // and "a.b" active leaves "a".
                            activeWatchGroups.RemoveAll((Set)watchGroupHierarchy.Get(watchGroupName));
                        }
                    }
                } else {
                    // Null, empty or "all" deactivates everything and disables notifications;
                    // registered groups and the hierarchy remain.
                    this.activeWatchGroups.Clear();
                    this.allWatchGroupsAreActive = false;
                    notificationsEnabled = false;
                }
            }
        }

        public virtual bool IsWatchGroupActive(String watchGroup) {
            lock(this) {
                return IsActiveWatchGroup(watchGroup);
            }
        }

        /// <summary>
        /// Counter activation is accepted and ignored in this class, for single events and for
        /// whole watch groups alike.
        /// </summary>
        public virtual void ActivateCountersForEvent(String watchGroup, String identifier, bool activate) {
        }

        public virtual void ActivateCountersForWatchGroup(String watchGroup, bool activate) {
        }

        public virtual String[] GetCounters() {
            lock(this) {
                // Names come out in the key set's iteration order, unsorted.
                String[] result = new String[counters.Size()];
                int i = 0;
                Iterator it = counters.KeySet().Iterator();
                while(it.HasNext()) {
                    Object o = it.Next();
                    result[i++] = o.ToString();
                }
                return result;
            }
        }

        private static bool ParseXMLBoolean(String text) {
            // Only the exact strings "1" and "true" count as true; "TRUE", "yes" and " true" all
            // give false.
            return "1".Equals(text) || "true".Equals(text);
        }

        private static long ParseXMLLong(String text) {
            return Long.ParseLong(text);
        }

        public virtual void LoadConfiguration (InputStream configInfo) {
            // The whole file is applied while holding lock(this), so other calls on this monitor
            // wait until loading ends.
            lock(this) {
                XMLInputFactory inFact = XMLInputFactory.NewInstance();
                // External entity support is switched off on the factory before any reader is made
                // from it.
                inFact.SetProperty("javax.xml.stream.isSupportingExternalEntities", Oracle.Determinations.Masquerade.Lang.Boolean.FALSE);
                try {
                    XMLEventReader reader = inFact.CreateXMLEventReader(configInfo);
                    // The root element only holds the settings: reading goes on from its first child.
                    reader.NextTag();
                    XMLEvent evt = reader.NextEvent();
                    while(evt != null && !evt.IsEndDocument()) {
                        if(!evt.IsStartDocument() && evt.IsStartElement()) {
                            StartElement startTag = evt.AsStartElement();
                            String elementName = startTag.GetName().GetLocalPart();
                            // Elements are matched by local name only and case-sensitively, since
                            // C# string == compares contents; unknown elements are skipped the
                            // same way as known ones.
                            if("WatchGroup" == elementName) {
                                // We have a Watch Group declaration
                                RBAttr nameAttr = startTag.GetAttributeByName(new QName("name"));
                                // A WatchGroup element without a non-empty name is ignored; a
                                // missing or false watch attribute deactivates the group, which
                                // for a group never activated changes nothing.
                                if(nameAttr != null && nameAttr.GetValue().Length > 0) {
                                    RBAttr watchAttr = startTag.GetAttributeByName(new QName("watch"));
                                    bool watch = (watchAttr != null) ? ParseXMLBoolean(watchAttr.GetValue()) : false;
                                    RBAttr countAttr = startTag.GetAttributeByName(new QName("count"));
                                    bool count = (countAttr != null) ? ParseXMLBoolean(countAttr.GetValue()) : false;
                                    if(watch) {
                                        ActivateWatchGroup(nameAttr.GetValue());
                                    } else {
                                        DeactivateWatchGroup(nameAttr.GetValue());
                                    }
                                    // Runs for every named WatchGroup element, whether it was
                                    // activated or deactivated.
                                    ActivateCountersForWatchGroup(nameAttr.GetValue(), count);
                                }
                            } else if("Event"  == elementName) {
                                RBAttr watchGroupAttribute = startTag.GetAttributeByName(new QName("watchGroup"));
                                // Missing attributes become empty strings, and a missing count
                                // means false.
                                String watchGroup = (watchGroupAttribute != null) ? watchGroupAttribute.GetValue() : "";
                                RBAttr eventAttribute = startTag.GetAttributeByName(new QName("event"));
                                String eventName = (eventAttribute != null) ? eventAttribute.GetValue() : "";
                                RBAttr countAttr = startTag.GetAttributeByName(new QName("count"));
                                bool count = (countAttr != null) ? ParseXMLBoolean(countAttr.GetValue()) : false;
                                ActivateCountersForEvent(watchGroup, eventName, count);
                            } else if("Condition" == elementName) {
                                RBAttr watchGroupAttribute = startTag.GetAttributeByName(new QName("watchGroup"));
                                String watchGroup = (watchGroupAttribute != null) ? watchGroupAttribute.GetValue() : "";
                                RBAttr eventAttribute = startTag.GetAttributeByName(new QName("event"));
                                String eventName = (eventAttribute != null) ? eventAttribute.GetValue() : "";
                                RBAttr counterAttribute = startTag.GetAttributeByName(new QName("counter"));
                                String counter = (counterAttribute != null) ? counterAttribute.GetValue() : "";
                                RBAttr thresholdAttribute = startTag.GetAttributeByName(new QName("threshold"));
                                // A missing threshold becomes 0; otherwise the text goes through
                                // ParseXMLLong.
                                long threshold = (thresholdAttribute != null) ? ParseXMLLong(thresholdAttribute.GetValue()) : 0;
                                RBAttr descriptionAttribute = startTag.GetAttributeByName(new QName("description"));
                                String description = (descriptionAttribute != null) ? descriptionAttribute.GetValue() : "";
                                // Goes through the public AddCondition, so the watch group and
                                // event names are not kept.
                                AddCondition(watchGroup, eventName, counter, threshold, description);
                            }
                            // Skips the rest of the element up to an end tag, so the loop's next
                            // event follows it.
                            evt = reader.NextTag();
                            while(evt != null && !evt.IsEndElement()) {
                                // keep going until we find the end element
                                evt = reader.NextEvent();
                            }
                        }
                        // Whitespace, comments and end tags, the root's included, are passed over
                        // up to the end of the document.
                        evt = reader.NextEvent();
                    }
                } catch(XMLStreamException e) {
                    // Only stream errors are converted, and the IOException keeps the caught
                    // exception's type and message in its text, not the exception itself.
                    throw new IOException("While reading configuration file, caught " + e.GetType() + ": " + e.Message);
                }
            }
        }
    }
}
