using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local
{
	public sealed class LocalVersion
	{
		/// <summary>the major version of this release, .e.g. the "8" part from version "8.0.1.9".</summary>
		public const string VERSION_MAJOR = "10";

		///<summary>The minor version of this release, e.g. the "0" part from version "8.0.1.9".</summary>
		public const string VERSION_MINOR = "4";

		///<summary>
		/// The patch version of this release, e.g. the "1" part from version "8.0.1.9".
		///</summary>
		public const string VERSION_PATCH = "4";

		///<summary>
		/// The build number of this release, e.g. the "9" part from "8.0.1.9".
		///</summary>
		public const  string VERSION_BUILD   = "21";

		///<summary>The complete version ID, e.g. "8.0.1.9".</summary>
		public static readonly string VERSION_ID;

		private LocalVersion()
		{
		}

		static LocalVersion()
		{
			VERSION_ID = new StringBuffer().Append(VERSION_MAJOR).Append('.').Append(VERSION_MINOR).
				Append('.').Append(VERSION_PATCH).Append('.').Append(VERSION_BUILD).ToString();
		}
	}
}
