/*
 * Passes every XMLEventReader call through to a parent reader, so a subclass can override just the
 * calls it wants to change. The parent comes from the constructor or SetParent; after the
 * parameterless constructor it is null, and every forwarding call fails with
 * NullReferenceException until SetParent supplies one.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using Oracle.Determinations.Masqueradex.Xml.Stream.Events;

namespace Oracle.Determinations.Masqueradex.Xml.Stream.Util
{
    public class EventReaderDelegate : XMLEventReader
	{
		private XMLEventReader reader;

		public EventReaderDelegate()
        {}

		public EventReaderDelegate(XMLEventReader reader)
        {
			this.reader = reader;
		}

        /**
	     * @param reader the Reader to be set as the parent.
        */
		public virtual void SetParent(XMLEventReader reader) {
			// Replacing the parent takes effect on the next call; no state from the old reader is
			// carried over.
			this.reader = reader;
		}

		/**
	     * @return the Reader that is set as the parent.
		 */
		public virtual XMLEventReader GetParent() {
			return this.reader;
		}

		public virtual XMLEvent NextEvent()
        {
			return this.reader.NextEvent();
		}

		public virtual object Next()
        {
            return this.reader.Next();
		}

		public virtual bool HasNext()
        {
			return this.reader.HasNext();
		}

		public virtual XMLEvent Peek()
        {
			return this.reader.Peek();
		}

		public virtual void Close()
        {
			this.reader.Close();
		}

		public virtual string GetElementText()
        {
			return this.reader.GetElementText();
		}

		public virtual XMLEvent NextTag()
        {
			return this.reader.NextTag();
		}

		public virtual object GetProperty(String name)
        {
			return this.reader.GetProperty(name);
		}

		public virtual void Remove()
        {
            reader.Remove();
		}

    }
}
