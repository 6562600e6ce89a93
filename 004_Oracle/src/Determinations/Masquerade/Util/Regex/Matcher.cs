/*
 * Wraps a Pattern's .NET Regex together with one fixed input string and keeps the last Match in a
 * field. Find, Find(int) and Matches replace that field; Start, End, Group and ToMatchResult only
 * read it, so one of them must run first, since before that the field is null. Repeated Find calls
 * walk successive matches through startFrom.
 */
using System;
using System.Text.RegularExpressions;

namespace Oracle.Determinations.Masquerade.Util.Regex
{
	/// <summary> .Net wrapper to the Regex.Match class
	/// *
	/// </summary>
	public class Matcher
	{
		
		private readonly Pattern m_Pattern;
		private readonly String m_Input;
		
		private int currentIndex;
		private int startFrom;
		
		private Match match;
		
		internal Matcher(Pattern regex, String input)
		{
			this.m_Pattern = regex;
			this.m_Input = input;
			
			currentIndex = 0;
			startFrom = 0;
		}
		
		public bool Find()
		{
			// After an empty match at the very end, startFrom can sit one past the input; for "ab"
			// it becomes 3 > 2, so the search stops and stores Match.Empty, whose Start and End
			// then read 0.
			if (startFrom > this.m_Input.Length)
			{
				this.match = Match.Empty;
				return false;
			}
			
			this.match = this.m_Pattern.Regex.Match(this.m_Input, startFrom);
			
			if (match.Success)
			{
				currentIndex = match.Index;
				// The next Find without an argument resumes at the end of this match,
				// or one character further when the match was empty.
				startFrom = match.Index + match.Length;
				if (match.Length == 0)
				{
					startFrom++;
				}
			}
			
			return match.Success;
		}

		public bool Find(int start)
		{
			// Also resets startFrom, so a later argument-less Find continues after this match
			// rather than from the earlier position.
			match = m_Pattern.Regex.Match(m_Input, start);
			
			if (match.Success)
			{
				currentIndex = match.Index;
				startFrom = match.Index + match.Length;
				if (match.Length == 0)
				{
					startFrom++;
				}
			}
			
			return match.Success;
		}
		
		public bool Matches()
		{
			// Succeeds when the pattern occurs anywhere in the input, as Regex.Match does, and
			// leaves startFrom unchanged.
			match = m_Pattern.Regex.Match(m_Input);
			
			return match.Success;
		}
		
		public Pattern Pattern()
		{
			return m_Pattern;
		}
		
		public String ReplaceAll(String replacement)
		{
			return m_Pattern.Regex.Replace(m_Input, replacement);
		}
		
		public String ReplaceFirst(String replacement)
		{
			// The count of 1 limits the replacement to the leftmost match.
			return m_Pattern.Regex.Replace(m_Input, replacement, 1);
		}
		
		public int Start()
		{
			return match.Index;
		}
		
		public int End()
		{
			// Exclusive end; a match at index 2 of length 3 gives 5.
			return match.Index + match.Length;
		}
		
		public String Group(int groupIdx)
		{
			// Group 0 is the whole match; a number with no such group gives an unsuccessful group
			// whose Value is empty.
			return match.Groups[groupIdx].Value;
		}
		
		public MatchResult ToMatchResult()
		{
			return new MatchResult(match);
		}
	}
}
