using System.Runtime.Serialization;
using System.Xml.Serialization;

#pragma warning disable 1591 // do not require documentation

namespace Oracle.Util.Monitoring
{
	/// <summary>
	/// An XmlSerializer record of one monitoring event. The keys, time span, identifier and text
	/// are written as attributes.
	/// </summary>
	public class NotificationPayload
	{
		/*
		'info.event.start'	Used when an event starts a scope
		'info.event.end' Used when an event ends a scope
		'info.event.occurred' Used when an event occurs
		'info.scope.start' Used when a scope starts
		 'info.scope.end'	Used when a scope ends
		 'warning'	Used when an event is to be considered a warning
		 'alert' Used when an event is to be considered an alert.
		*/
		public static string[] NOTIFICATION_TYPES = {"info.event.start", "info.event.end", "info.event.occurred",
													    "info.scope.start", "info.scope.end", "warning", "alert"};
		/// <summary>
		/// These constants repeat the strings in NOTIFICATION_TYPES. A new type must be added to
		/// both.
		/// </summary>
		public const string START_EVENT = "info.event.start", END_EVENT = "info.event.end",
				OCCURRENCE = "info.event.occurred", START_SCOPE = "info.scope.start",
				END_SCOPE = "info.scope.end", WARNING = "warning", ALERT = "alert";

        [XmlAttributeAttribute("primaryKey")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
        public long primaryKey;

	    [XmlAttribute("foreignKey")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
        public long foreignKey;

	    [XmlAttribute("timeSpan")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
        public long timeSpan;

	    [XmlAttribute("identifier")]
	    public string identifier;

	    [XmlElement("data")]
	    internal DataWrapper data;

        [XmlAttribute("dataText")]
	    public string dataText;

		/// <summary>
		/// Passes GetObjectData to the wrapped object. A null wrapped object adds nothing to the
		/// SerializationInfo.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1034")]
		public class DataWrapper : ISerializable
        {
			private ISerializable data;

            public DataWrapper(ISerializable data)
            {
				this.data = data;	
			}

            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
				if (data != null) {
					data.GetObjectData(info, context);
				}
			}
		}

		/// <summary>
		/// Creates a notification payload with the specified contents.
		/// </summary>
		/// <param name="obj">An object that can be serialized/written to XML that is the contents of this notification.</param>
		/// <param name="primaryKey">An long that uniqely identifies this notification</param>
        public NotificationPayload(object obj, long primaryKey)
        {
			// foreignKey and timeSpan stay 0 and identifier stays null. A null obj also leaves
			// data and dataText null.
			this.primaryKey = primaryKey;
            if (obj != null)
            {
				// An object that is not ISerializable gives a wrapper that writes no data. Its
				// ToString text is still kept in dataText.
				data = new DataWrapper(obj as ISerializable);
				this.dataText = obj.ToString();
			}
		}

		/// <summary>
		/// Creates a notification payload with the specified contents and identifier.
		/// </summary>
		/// <param name="obj">An object that can be serialized/written to XML that is the contents of this notification.</param>
		/// <param name="foreignKey">An long that Identifies the primary notification.  This can be set by using the primaryKey of the primary notification.</param>
        public NotificationPayload(object obj, long foreignKey, string identifier)
        {
			// primaryKey stays 0 and timeSpan stays 0 with this overload.
			this.foreignKey = foreignKey;
			this.identifier = identifier;
            if (obj != null)
            {
				data = new DataWrapper(obj as ISerializable);
				this.dataText = obj.ToString();
			}
		}
		/// <summary>
		/// Creates a notification payload with the specified contents, parentPrimaryKey, identifier, and secondary information;
		/// </summary>
		/// <param name="obj">An object that can be serialized/written to XML that is the contents of this notification.</param>
		/// <param name="foreignKey">An long that Identifies the primary notification.  This can be set by using the primaryKey of the primary notification.</param>
		/// <param name="identifier"></param>
		/// <param name="timeSpan"></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "16")]
        public NotificationPayload(object obj, long foreignKey, string identifier, long timeSpan)
        {
			this.foreignKey = foreignKey;
			this.identifier = identifier;
			this.timeSpan = timeSpan;
            if (obj != null)
            {
				data = new DataWrapper(obj as ISerializable);
				this.dataText = obj.ToString();
			}
		}

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild the record.
        /// </summary>
        public NotificationPayload()
        {
        }
	}
}
