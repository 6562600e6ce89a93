using System;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Splits a string into tokens at any of the delimiter characters. Delimiters are not
	/// returned and empty tokens are skipped, so runs of delimiters count as one.
	/// </summary>
	public class StringTokenizer
	{
		private readonly String str;
		private readonly String delims;
		private int position;

		public StringTokenizer(String str, String delims)
		{
			this.str = str;
			this.delims = delims;
			this.position = 0;
		}

		public bool HasMoreTokens()
		{
			SkipDelimiters();
			return position < str.Length;
		}

		public String NextToken()
		{
			SkipDelimiters();
			if (position >= str.Length)
				throw new NoSuchElementException();
			int start = position;
			while (position < str.Length && delims.IndexOf(str[position]) < 0)
				position++;
			return str.Substring(start, position - start);
		}

		private void SkipDelimiters()
		{
			while (position < str.Length && delims.IndexOf(str[position]) >= 0)
				position++;
		}
	}
}
