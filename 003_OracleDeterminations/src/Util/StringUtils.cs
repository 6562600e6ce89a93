using System;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Util
{
    using ArrayList = Oracle.Determinations.Masquerade.Util.ArrayList;
	using List = Oracle.Determinations.Masquerade.Util.List;

	public class StringUtils
	{
	  public static string[] Split(string str, string delimiter)
	  {
	    // An empty delimiter would find a match at every position, so it is not a meaningful input
	    // here.
	    List strList = new ArrayList();
	    int lastIndex = 0;
	    int index = str.IndexOf(delimiter, lastIndex);
	    while (index >= 0)
	    {
		  strList.Add(JavaString.Substring(str, lastIndex, index));
		  lastIndex = index + delimiter.Length;
		  index = str.IndexOf(delimiter, lastIndex);
	    }
	    // The text after the last delimiter is always added, so "a,,b" gives three parts and "a,"
	    // ends with an empty one.
	    strList.Add(str.Substring(lastIndex));
	    string[] output = new string[strList.Size()];
	    strList.ToArray(output);
	    return output;
	  }

	  /// <summary>
	  /// Checks if input string contains search string.
	  /// </summary>
	  /// <param name="str"> - string in which search is performed </param>
	  /// <param name="search"> - string for which to search in input string </param>
	  /// <returns> <code>true</code> if input string contains search string, or <code>false</code> otherwise. </returns>
	  public static bool Contains(string str, string search)
	  {
		return str.IndexOf(search) >= 0;
	  }
	}

}
