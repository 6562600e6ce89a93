/*
 * Declares an obsolete-marked attribute list whose names, types and values are read by index, and
 * whose types and values can also be read by name.
 */
using System;

namespace Org.Xml.Sax
{
	[Obsolete("This class is deprecated", false)]
	public interface AttributeList
	{
		int GetLength();
		string GetName(int i);
		string GetType(int i);
		string GetValue(int i);
		string GetType(string name);
		string GetValue(string name);
	}
}
