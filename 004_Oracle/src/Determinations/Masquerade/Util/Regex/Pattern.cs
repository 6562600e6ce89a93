/*
 * Offers a Java-style Pattern over .NET's Regex: Compile keeps the source text and flag bits and
 * builds a Regex, translating the bits to RegexOptions, and Matcher binds a new Matcher to this
 * pattern. Split delegates to Regex.Split, and the static Matches compiles a fresh Regex and
 * succeeds when the pattern is found anywhere in the input.
 */
using System;

using System.Text.RegularExpressions;

using System.Diagnostics.CodeAnalysis;

namespace Oracle.Determinations.Masquerade.Util.Regex
{
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    public class Pattern
    {
    /// <summary>
    /// Bit values meant to be combined with |, so CASE_INSENSITIVE | MULTILINE is 10.
    /// </summary>
    public const int CASE_INSENSITIVE = 2;
    public const int COMMENTS = 4;
    public const int MULTILINE = 8;
    public const int DOTALL = 32;

    private readonly System.Text.RegularExpressions.Regex m_Regex;
    private readonly string m_Pattern;
    private readonly int m_Flags;

        private Pattern(string pattern)
        {
            this.m_Pattern = pattern;
            this.m_Flags = 0;
            this.m_Regex = new System.Text.RegularExpressions.Regex(pattern);
        }

        private Pattern(string pattern, int options)
        {
            this.m_Pattern = pattern;
            this.m_Flags = options;
            this.m_Regex = new System.Text.RegularExpressions.Regex(pattern, Pattern.ConvertFlags(options));
        }

    internal System.Text.RegularExpressions.Regex Regex
    {
      get { return m_Regex; }
    }

    public static Pattern Compile(string regex)
    {
      return new Pattern(regex);
    }

    public static Pattern Compile(string regex, int flags)
    {
      return new Pattern(regex, flags);
    }

    public int Flags()
    {
      return m_Flags;
    }

    public Matcher Matcher(string input)
    {
      return new Matcher(this, input);
    }

    public static bool Matches(string regex, string input)
    {
      System.Text.RegularExpressions.Regex javaRegex = new System.Text.RegularExpressions.Regex(regex);
      Match m = javaRegex.Match(input);
      return m.Success;
    }

    public string[] Split(string input, int limit)
    {
      // Regex.Split treats limit as the largest number of pieces returned.
      return m_Regex.Split(input, limit);
    }

    public string[] Split(string input)
    {
      return m_Regex.Split(input);
    }

    public override string ToString()
    {
      return m_Pattern;
    }

    private static RegexOptions ConvertFlags(int javaFlags)
    {
      RegexOptions flags = RegexOptions.None;

      // Each set bit adds its option, so flags 10 become IgnoreCase | Multiline and DOTALL makes .
      // match newlines; bits other than these four are ignored.
      if ((javaFlags & CASE_INSENSITIVE) != 0)
        flags = RegexOptions.IgnoreCase;
      if ((javaFlags & COMMENTS) != 0)
        flags |= RegexOptions.IgnorePatternWhitespace;
      if ((javaFlags & MULTILINE) != 0)
        flags |= RegexOptions.Multiline;
      if ((javaFlags & DOTALL) != 0)
        flags |= RegexOptions.Singleline;

      return flags;
    }
  }
}
