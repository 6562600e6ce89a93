using System.Text.RegularExpressions;

namespace Oracle.Determinations.Masquerade.Util.Regex
{
	/// <summary>
	/// Snapshot of one match; it stays valid after the matcher moves on.
	/// </summary>
	public class MatchResult
	{
		private readonly Match match;

		public MatchResult(Match match)
		{
			this.match = match;
		}
	}
}
