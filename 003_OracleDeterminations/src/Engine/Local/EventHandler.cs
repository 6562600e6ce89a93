namespace Oracle.Determinations.Engine.Local
{
	using Oracle.Determinations.Masquerade.IO;
	using Oracle.Determinations.Masquerade.Lang;

	/// <summary>
	/// To allow for caching and handling mulitple response events.
	/// </summary>
	internal sealed class EventHandler : ExpressionResultHandler, Serializable
	{
		private readonly string m_EventName;
		private readonly string m_Parameters;

		public EventHandler(string eventName)
		{
			if (eventName == null)
			{
				throw new NullPointerException("Event name in event handler object cannot be null");
			}
			m_EventName = eventName;
			m_Parameters = null;
		}

		public EventHandler(string eventName, string parameters)
		{
			if (eventName == null)
			{
				throw new NullPointerException("Event name in event handler object cannot be null");
			}

			m_EventName = eventName;
			m_Parameters = parameters;
		}

		public void SetValue(LocalEntityInstance instance, AbstractRule rule, object value)
		{
			/* For performance, avoiding mucking with eventpublisher classes here
			 * since they are typically small and this is faster than a method. */
			// Only fire the event if the expression result is true
			// Hoisted equals() to avoid potential NPE for null values
			if (Boolean.TRUE == value)
			{
				LocalSession session = (LocalSession) instance.GetSession();
				string sParams = m_Parameters;
				// For error and warning events with quoted parameters, the text inside the quotes
				// is treated as a key and swapped for the locale's sentence text. For example,
				// "\"k1\"" gives the key k1.
				if (m_EventName.Equals("error") || m_EventName.Equals("warning"))
				{
					if (sParams != null && sParams.StartsWith("\"") && sParams.EndsWith("\""))
					{
						string keyPlusNum = sParams.Substring(1, (sParams.Length - 1) - 1);
						// If the locale has no sentence text, the parameters are passed through
						// unchanged.
						SentenceText st = ((LocalRulebase) session.GetRulebase()).SentenceTextForLocale(session.GetLocale());
						if (st != null)
						{
							sParams = "\"" + st.GetEventText(keyPlusNum) + "\"";
						}
					}
				}
				session.FireInferencingEvent(m_EventName, sParams, rule, instance);
			}
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.ExpressionResultHandler" />
		public override bool Equals(object o)
		{
			if (this == o)
			{
				return true;
			}

			if (!(o is EventHandler))
			{
				return false;
			}

			EventHandler other = (EventHandler) o;
			if (!m_EventName.Equals(other.m_EventName))
			{
				return false;
			}
			if (m_Parameters != null)
			{
				return m_Parameters.Equals(other.m_Parameters);
			}
			return other.m_Parameters == null;
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.ExpressionResultHandler" />
		public override int GetHashCode()
		{
			int result = m_EventName.GetHashCode();
			// Combines the name and parameter hashes with multiplier 29; null parameters
			// contribute 0.
			result = 29 * result + (m_Parameters != null ? m_Parameters.GetHashCode() : 0);
			return result;
		}

		/// <seealso cref = "Oracle.Determinations.Engine.Local.ExpressionResultHandler" />
		public override string ToString()
		{
			return "EventHandler { m_EventName = '" + m_EventName + "' ; m_Parameters = '" + m_Parameters + "' }";
		}
	}
}
