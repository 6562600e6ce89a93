/*
 * Reports monitoring events to the Windows event log under the Oracle event source. Register and
 * Unregister toggle a flag that gates every other operation. Once registered, each
 * SendNotification overload wraps its data in a NotificationPayload, serializes it to XML and
 * attaches the UTF-8 bytes to an Information entry, while SendAlert writes a Warning entry with a
 * text message. SetCounter passes counter updates to the base Monitor and then to
 * SetCustomCounter.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;

namespace Oracle.Util.Monitoring
{
    class DotNetMonitor : Monitor
    {
        private const string CATEGORY_NAME = "Oracle Policy Automation";
        /// <summary>
        /// Source name passed to every EventLog.WriteEntry call in this class.
        /// </summary>
        private const string EVENT_SOURCE = "Oracle";
        private const string EVENT_LOG_NAME = "Application";
        private const string MACHINE_NAME = ".";

        /// <summary>
        /// Set by Register and cleared by Unregister; every Send method and SetCounter does nothing
        /// while it is false.
        /// </summary>
        private bool initialized;

        Dictionary<String, PerformanceCounter> dotNetCounters =
            new Dictionary<string, PerformanceCounter>();

        public DotNetMonitor()
        {
        }

        /// <summary>
        /// Calling Register a second time returns at once, so the flag is set only once.
        /// </summary>
        override public void Register()
        {
            if (initialized)
            {
                return;
            }
            try
            {
                initialized = true;
            }
            catch (Exception)
            {
            }

        }

        override public void Unregister()
        {
            if (!initialized)
            {
                return;
            }
            try
            {
                initialized = false;
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// The payload's runtime type is handed to XmlSerializer, and the XML text built in the
        /// StringBuilder is returned as UTF-8 bytes.
        /// </summary>
        private Byte[] GetByteArrayFromObject(object notificationPayload)
        {
            StringBuilder xml = new StringBuilder();
            XmlSerializer serializer =
                new XmlSerializer(notificationPayload.GetType());
            serializer.Serialize(new StringWriter(xml), notificationPayload);
            return UTF8Encoding.UTF8.GetBytes(xml.ToString());
        }

        override protected internal void SendNotification(String watchGroup,
                long sequenceNumber, String notificationType, Object data,
                long primaryKey)
        {
            // The entry is written only when the monitor is registered, the inherited
            // notificationsEnabled flag is on and the watch group is active; otherwise the call
            // returns without a trace.
            if (initialized && notificationsEnabled
                && IsWatchGroupActive(watchGroup))
            {
                // This overload's payload carries only the data and the primary key, and the
                // entry's message text is empty.
                byte[] data2 = GetByteArrayFromObject(
                    new NotificationPayload(data, primaryKey));
                // The event id is the low 16 bits of the sequence number, as the event log
                // accepts ids up to 65535 only.
                EventLog.WriteEntry(EVENT_SOURCE, "",
                    System.Diagnostics.EventLogEntryType.Information,
                    (int)(sequenceNumber & 0xFFFF), 0, data2);
            }
        }

        override protected internal void SendNotification(String watchGroup,
            long sequenceNumber, String notificationType, Object data,
            long foreignKey, String identifier)
        {
            if (initialized && notificationsEnabled
                && IsWatchGroupActive(watchGroup))
            {
                byte[] data2 = GetByteArrayFromObject(
                    new NotificationPayload(data, foreignKey, identifier));
                // Here the identifier is also the entry's message text. As in the first overload,
                // a sequence number of 70000 gives event id 4464 (70000 minus 65536).
                EventLog.WriteEntry(EVENT_SOURCE, identifier,
                    System.Diagnostics.EventLogEntryType.Information,
                    (int)(sequenceNumber & 0xFFFF), 0, data2);
            }
        }

        override protected internal void SendNotification(String watchGroup,
            long sequenceNumber, String notificationType, Object data,
            long foreignKey, String identifier, long durationMillis)
        {
            if (initialized && notificationsEnabled
                && IsWatchGroupActive(watchGroup))
            {
                // The duration in milliseconds travels inside the serialized payload, not in the
                // message text.
                byte[] data2 = GetByteArrayFromObject(
                    new NotificationPayload(data, foreignKey, identifier,
                        durationMillis));
                EventLog.WriteEntry(EVENT_SOURCE, identifier,
                    System.Diagnostics.EventLogEntryType.Information,
                    (int)(sequenceNumber & 0xFFFF), 0, data2);
            }

        }

        override protected internal void SendAlert(long sequenceNumber,
            String notificationType, int changeType, String counterName,
            String description)
        {

            // Unlike the notifications, alerts are not filtered by watch group.
            if (initialized && notificationsEnabled)
            {
                // Any changeType other than Condition.INCREASED_PAST takes the "decreased" text,
                // and a null description adds nothing; for example, INCREASED_PAST with
                // description "CPU" gives "Value increased past threshold: CPU".
                String message =
                    (changeType == Condition.INCREASED_PAST
                         ? "Value increased past threshold: "
                         : "Value decreased past threshold: ")
                         + (description == null ? "" : description);

                EventLog.WriteEntry(EVENT_SOURCE, message,
                    System.Diagnostics.EventLogEntryType.Warning,
                    (int)(sequenceNumber & 0xFFFF), 0);
            }
        }

        override protected internal void SetCounter(String counterName,
            long newValue, long oldValue)
        {
            if (initialized)
            {
                // The base Monitor receives the update before SetCustomCounter is called with the
                // new value.
                base.SetCounter(counterName, newValue, oldValue);
                SetCustomCounter(counterName, newValue);
            }
        }

        private void SetCustomCounter(string counterName, long newValue)
        {
        }
    }
}
