using System;
using System.Globalization;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// A language and country, backed by the matching .NET culture.
	/// </summary>
	public sealed class Locale
	{
		public static readonly Locale US = new Locale("en", "US");

		private readonly String language;
		private readonly String country;
		private readonly CultureInfo culture;

		/// <summary>
		/// A name .NET does not know raises IllegalArgumentException.
		/// </summary>
		public Locale(String language, String country)
		{
			this.language = language;
			this.country = country;
			try
			{
				culture = CultureInfo.GetCultureInfo(country.Length == 0 ? language : language + "-" + country);
			}
			catch (CultureNotFoundException e)
			{
				throw new IllegalArgumentException(e.Message, e);
			}
		}

		private Locale(CultureInfo culture)
		{
			this.culture = culture;
			this.language = culture.TwoLetterISOLanguageName;
			this.country = culture.Name.IndexOf('-') < 0 ? "" : culture.Name.Substring(culture.Name.IndexOf('-') + 1);
		}

		/// <summary>
		/// The locale of the current thread's culture.
		/// </summary>
		public static Locale GetDefault()
		{
			return new Locale(CultureInfo.CurrentCulture);
		}

		public CultureInfo Culture
		{
			get { return culture; }
		}

		public override String ToString()
		{
			return country.Length == 0 ? language : language + "_" + country;
		}
	}
}
