/*
 * Splits a substitution string into a name, an unknown text, an optional pronoun and a list of
 * flags. The name is the text before the first '{'; without a brace, the whole string is the name
 * and the other fields stay null.
 */
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local.Language.Tr_TR
{
	internal class AttributeSubstitution
	{
		protected internal System.String name;
		protected internal System.String unknown;
		protected internal System.String pronoun;
		protected internal System.String[] flags;

		public AttributeSubstitution(System.String substitutionString)
		{
			int openBraceIdx = substitutionString.IndexOf('{');

			if (openBraceIdx < 0)
			{
				name = substitutionString;
				return ;
			}

			// The text inside the braces before "unknown='" is the flag list, and the nine
			// characters of "unknown='" are skipped to reach the quoted text.
			int unknownIdx = substitutionString.IndexOf("unknown='", openBraceIdx);

			int flagsStart = openBraceIdx + 1;
			// The name is everything before '{'; the end index passed is exclusive.
			name = JavaString.Substring(substitutionString, 0, openBraceIdx);

			int unknownStart = unknownIdx + 9;
			StringBuffer str = new StringBuffer();
			//
			// Currently we assume \' to be escape sequence for '. Other escape
			// sequences are not supported.
			//
			while (unknownStart < substitutionString.Length)
			{
				// A backslash takes the next character literally, so \' puts a quote into the text
				// instead of ending it. The loop leaves unknownStart on the closing quote.
				if (substitutionString[unknownStart] == '\\')
				{
					str.Append(substitutionString[unknownStart + 1]);
					unknownStart += 2;
				}
				else if (substitutionString[unknownStart] == '\'')
				{
					break;
				}
				else
				{
					str.Append(substitutionString[unknownStart]);
					unknownStart++;
				}
			}
			unknown = str.ToString();
			str.SetLength(0);

			int pronounStart;
			// A comma right after the closing quote introduces the pronoun, which is read from ten
			// characters past that quote up to the next quote.
			if (unknownStart + 1 < substitutionString.Length && substitutionString[unknownStart + 1] == ',')
			{
				for (pronounStart = unknownStart + 10; pronounStart < substitutionString.Length; pronounStart++)
				{
					if (substitutionString[pronounStart] == '\'')
					{
						break;
					}
					str.Append(substitutionString[pronounStart]);
				}
				pronoun = str.ToString();
			}

			// The end index unknownIdx - 1 drops the comma before "unknown='". Example: in
			// "N{a,b,unknown='x'}", '{' is at 1 and unknownIdx is 6, so the flags are "a,b", which
			// splits into a and b.
			System.String flagsString = JavaString.Substring(substitutionString, flagsStart, unknownIdx - 1);
			if ((flagsString != null) && (flagsString.Length > 0))
			{
				flags = SplitCommas(flagsString);
			}
			else
			{
				flags = null;
			}
		}

		private static System.String[] SplitCommas(System.String items)
		{
			StringTokenizer tok = new StringTokenizer(items, ",");
			List splitItems = new ArrayList();
			while (tok.HasMoreTokens())
			{
				splitItems.Add(tok.NextToken());
			}
			System.String[] retVal = new System.String[splitItems.Size()];
			splitItems.ToArray(retVal);
			return retVal;
		}

		public virtual System.String GetName()
		{
			return name;
		}

		public virtual System.String GetUnknown()
		{
			return unknown;
		}

		public virtual System.String GetPronoun()
		{
			return pronoun;
		}

		public virtual System.String[] GetFlags()
		{
			return flags;
		}


	}

}
