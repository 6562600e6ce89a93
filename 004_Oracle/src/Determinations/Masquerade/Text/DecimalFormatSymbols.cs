using System.Globalization;

namespace Oracle.Determinations.Masquerade.Text
{
	/// <summary>
	/// Carries the culture whose number symbols a DecimalFormat uses.
	/// </summary>
	public class DecimalFormatSymbols
	{
		private readonly CultureInfo m_Culture;

		public DecimalFormatSymbols(Oracle.Determinations.Masquerade.Util.Locale l)
		{
			this.m_Culture = l.Culture;
		}

		public CultureInfo Culture
		{
			get { return m_Culture; }
		}
	}
}
