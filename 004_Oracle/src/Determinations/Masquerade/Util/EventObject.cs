using System;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Base of event classes; holds the object on which the event occurred.
	/// </summary>
	[Serializable]
	public class EventObject
	{
		[NonSerialized]
		protected object source;

		public EventObject(object source)
		{
			this.source = source;
		}
	}
}
