/*
 * Stores attributes in three parallel Vectors, where position i in names, types and values
 * together describes one attribute. Adding an attribute appends to all three, and removing one
 * deletes that position from all three, which keeps them aligned. Duplicate names are allowed, and
 * every lookup by name finds the first match. Lookups by index return null when the index is out
 * of range rather than throwing.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Org.Xml.Sax.Helpers
{
	[Obsolete("This class is deprecated")]
	public class AttributeListImpl : AttributeList
	{
		internal Vector names = new Vector();
		internal Vector types = new Vector();
		internal Vector values = new Vector();
		
		public AttributeListImpl()
		{
		}
		
		public AttributeListImpl(AttributeList atts)
		{
			SetAttributeList(atts);
		}
		
		public virtual void SetAttributeList(AttributeList atts)
		{
			int count = atts.GetLength();
			
			// The list is cleared first so that SetAttributeList replaces the current contents
			// instead of merging into them.
			Clear();
			
			for (int i = 0; i < count; i++)
			{
				AddAttribute(atts.GetName(i), atts.GetType(i), atts.GetValue(i));
			}
		}
		
		public virtual void AddAttribute(System.String name, System.String type, System.String value)
		{
			names.AddElement(name);
			types.AddElement(type);
			values.AddElement(value);
		}
		
		public virtual void RemoveAttribute(System.String name)
		{
			// Only the first attribute with this name is removed; if the name is not found,
			// nothing changes.
			int index = names.IndexOf(name);

			if (index >= 0)
			{
				names.RemoveElementAt(index);
				types.RemoveElementAt(index);
				values.RemoveElementAt(index);
			}
		}
		
		public virtual void Clear()
		{
			names.RemoveAllElements();
			types.RemoveAllElements();
			values.RemoveAllElements();
		}

		public virtual int GetLength()
		{
			return names.Size();
		}
		
		public virtual System.String GetName(int i)
		{
			// A negative index returns null before the Vector is touched.
			if(i < 0)
				return null;
			try
			{
				return (System.String) names.ElementAt(i);
			}
			catch(ArrayIndexOutOfBoundsException)
			{
				return null;
			}
		}
		
		public virtual System.String GetType(int i)
		{
			if(i < 0)
				return null;
			try
			{
				return (System.String) types.ElementAt(i);
			}
			catch(ArrayIndexOutOfBoundsException)
			{
				return null;
			}
		}
		
		public virtual System.String GetValue(int i)
		{
			if(i < 0)
				return null;
			try
			{
				return (System.String) values.ElementAt(i);
			}
			catch(ArrayIndexOutOfBoundsException)
			{
				return null;
			}
		}
		
		public virtual System.String GetType(System.String name)
		{
			// IndexOf returns -1 for an unknown name, which the index overload turns into null.
			return GetType(names.IndexOf(name));
		}

		public virtual System.String GetValue(System.String name)
		{
			return GetValue(names.IndexOf(name));
		}
	}
}
