/*
 * Holds one attribute's value for an entity instance, along with its display text, question text,
 * an inferred flag and opaque user data. A value can be null for unknown, the shared uncertain
 * object, or one of a fixed set of value types; anything else is rejected. Two flags track edits.
 * Changed is raised only when a value, text, question text or inferred flag really differs, while
 * dirty is raised by any SetValue call and by differing text or question text. Callers clear both
 * flags through their setters.
 */
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
namespace Oracle.Determinations.Util.Xds
{
	public sealed class AttributeInstanceData : Serializable
	{
		/// <summary>
		/// Compared by reference, so uncertainty means this exact shared object.
		/// </summary>
		private static readonly object UncertainInstance = Oracle.Determinations.Engine.Uncertain.INSTANCE;
		
		public EntityInstanceData GetEntityInstance()
		{
			return m_EntityInstance;
		}
		
		public bool IsUnknown()
		{
			return (m_Value == null);
		}
		
		public bool IsUncertain()
		{
			return m_Value == UncertainInstance;
		}
		
		public bool IsKnown()
		{
			return m_Value != null && !(m_Value == UncertainInstance);
		}
		
		public object GetValue()
		{
			return m_Value;
		}
		
		/// <summary>
		/// Marks the value as not inferred and as dirty even when the value is unchanged;
		/// SetValueInternal alone touches neither the inferred flag nor the dirty flag.
		/// </summary>
		public void SetValue(object newValue)
		{
			SetValueInternal(newValue);
			SetInferred(false);
			m_Dirty = true;
		}
		
		/// <summary>
		/// Null-safe equality: two nulls are equal, and a null against any other value is not.
		/// </summary>
		private static bool ObjectEquals(object o1, object o2)
		{
			return o1 != null ? o1.Equals(o2) : o2 == null;
		}
		
		public void SetValueInternal(object newValue)
		{
			// Accepts null, the uncertain object, booleans, strings, dates, doubles, time-of-day
			// values and temporal values. For any other type it throws before anything is stored.
			if (newValue == null || newValue == UncertainInstance || newValue is Boolean || newValue is string || newValue is Date || newValue is Double || newValue is DeterminationsEngineTimeOfDay || newValue is TemporalValue)
			{
				if (!ObjectEquals(m_Value, newValue)) OnChanged();
				m_Value = newValue;
			}
			else
			{
				throw new IllegalArgumentException("Unable to set attribute to value of type " + newValue.GetType().ToString());
			}
		}
		
		public void SetUnknown()
		{
			SetValue(null);
		}
		
		public void SetUncertain()
		{
			SetValue(UncertainInstance);
		}
		
		/// <returns> true if the attribute was determined by inference, false otherwise. </returns>
		public bool IsInferred()
		{
			return m_Inferred;
		}
		
		public void SetInferred(bool inferred)
		{
			// Flags a change only on a real flip, so setting the same value again leaves Changed
			// alone.
			if (m_Inferred != inferred) OnChanged();
			m_Inferred = inferred;
		}
		
		public string GetName()
		{
			return m_Name;
		}
		
		public bool IsChanged()
		{
			return m_Changed;
		}
		
		public void SetChanged(bool changed)
		{
			m_Changed = changed;
		}
		
		private void OnChanged()
		{
			this.m_Changed = true;
		}
		
		public string GetText()
		{
			return m_Text;
		}
		
		public void SetText(string text)
		{
			if (!ObjectEquals(m_Text, text))
			{
				OnChanged();
				m_Dirty = true;
			}
			m_Text = text;
		}
		
		public string GetQuestionText()
		{
			// Returns an empty string rather than null when no question text was set.
			return m_QuestionText != null ? m_QuestionText : "";
		}
		
		public void SetQuestionText(string text)
		{
			if (!ObjectEquals(m_QuestionText, text))
			{
				m_Dirty = true;
				OnChanged();
			}
			m_QuestionText = text;
		}
		
		public bool IsDirty()
		{
			return m_Dirty;
		}
		
		public void SetDirty(bool dirty)
		{
			m_Dirty = dirty;
		}
		
		public object GetUserData()
		{
			return m_UserData;
		}
		
		public void SetUserData(object data)
		{
			m_UserData = data;
		}
		
		#region Fields
		private readonly EntityInstanceData m_EntityInstance;
		private readonly string m_Name;
		private bool m_Inferred = false;
		private object m_Value = null;
		private object m_UserData = null;
		private string m_Text = null;
		private string m_QuestionText = null;
		/// <summary>
		/// Starts true, so a new instance reports dirty until SetDirty(false) is called.
		/// </summary>
		private bool m_Dirty = true;
		private bool m_Changed = false;
		#endregion
		
		#region Constructors
		internal AttributeInstanceData(EntityInstanceData entInst, string attrName)
		{
			m_EntityInstance = entInst;
			m_Name = attrName;
			m_Value = null;
			m_Dirty = true;
			m_Changed = false;
			m_UserData = null;
		}
		#endregion
		
		#region C# properties
		public EntityInstanceData EntityInstance
		{
			get
			{
				return this.GetEntityInstance();
			}

		}
		
		public bool Unknown
		{
			get
			{
				return this.IsUnknown();
			}

		}
		
		public bool Uncertain
		{
			get
			{
				return this.IsUncertain();
			}

		}
		
		public bool Known
		{
			get
			{
				return this.IsKnown();
			}

		}
		
		public object Value
		{
			get
			{
				return this.GetValue();
			}
			set
			{
				this.SetValue(value);
			}
		}
		
		public bool Inferred
		{
			get
			{
				return this.IsInferred();
			}
			set
			{
				this.SetInferred(value);
			}
		}
		
		public string Name
		{
			get
			{
				return this.GetName();
			}

		}
		
		public bool Changed
		{
			get
			{
				return this.IsChanged();
			}
			set
			{
				this.SetChanged(value);
			}
		}
		
		public string Text
		{
			get
			{
				return this.GetText();
			}
			set
			{
				this.SetText(value);
			}
		}
		
		public string QuestionText
		{
			get
			{
				return this.GetQuestionText();
			}
			set
			{
				this.SetQuestionText(value);
			}
		}
		
		public bool Dirty
		{
			get
			{
				return this.IsDirty();
			}
			set
			{
				this.SetDirty(value);
			}
		}
		
		public object UserData
		{
			get
			{
				return this.GetUserData();
			}
			set
			{
				this.SetUserData(value);
			}
		}
		#endregion
	}
}
