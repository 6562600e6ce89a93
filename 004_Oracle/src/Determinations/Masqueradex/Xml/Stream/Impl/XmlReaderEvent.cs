using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masqueradex.Xml.Namespace;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl {
	/// <summary>
	/// Base class for the events created from an XmlReader.
	/// </summary>
	public abstract class XmlReaderEvent : XMLEvent {
		/// <summary>
		/// Events built with the default constructor all share LocationImpl.Empty.
		/// </summary>
		protected readonly Location m_Location;


		/// <summary>
		/// Create a new XmlReaderEvent with an empty Location.
		/// </summary>
		protected XmlReaderEvent() {
			this.m_Location = LocationImpl.Empty;
		}

		/// <summary>
		/// Create a new XmlReaderEvent with a reference to a location object.
		/// </summary>
		/// <param name="location">the Location object used in this event.</param>
		protected XmlReaderEvent(Location location) {
			this.m_Location = location;
		}

		public abstract int GetEventType();

		public abstract bool IsStartElement();
		public abstract bool IsAttribute();
		public abstract bool IsNamespace();
		public abstract bool IsEndElement();
		public abstract bool IsEntityReference();
		public abstract bool IsProcessingInstruction();
		public abstract bool IsCharacters();
		public abstract bool IsStartDocument();
		public abstract bool IsEndDocument();
		public abstract void WriteAsEncodedUnicode(Writer writer);

		/// <summary>
		/// These casts throw InvalidCastException when the event is of another kind. Check the
		/// matching Is method first.
		/// </summary>
		public Characters AsCharacters() {
			return (Characters)this;
		}

		public EndElement AsEndElement() {
			return (EndElement)this;
		}

		public StartElement AsStartElement() {
			return (StartElement)this;
		}

		public Location GetLocation() {
			return m_Location;
		}

		/// <summary>
		/// Always null, since no schema type information is kept.
		/// </summary>
		public QName GetSchemaType() {
			return null;
		}
	}
}
