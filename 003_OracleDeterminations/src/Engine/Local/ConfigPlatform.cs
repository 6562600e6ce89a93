using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local
{
	/// <summary>
	/// This class contains constants that represent the possible platforms that can run in the engine.
	/// </summary>
	public static class ConfigPlatform
	{
		/// <summary>The platform for Java.</summary>
		public const sbyte JAVA = 1;

		/// <summary>The platform for .Net.</summary>
		public const sbyte DOT_NET = 2;

		/// <summary>The platform for C++.</summary>
		public const sbyte CPP = 3;

		/// <summary>
		/// The text forms are matched ignoring case, so "DotNet" and "DOTNET" both map to DOT_NET.
		/// FromString, IsValidPlatform and ToString must all use the same three strings.
		/// </summary>
		private const string NET_STRING = "dotnet";
		private const string JAVA_STRING = "java";
		private const string CPP_STRING = "cpp";
		
		/// <summary>
		/// Takes a string representation of a platform and returns the corresponding
		/// byte value.
		/// </summary>
		/// <param name="platform">The string value of the platform.</param>
		/// <returns>The associated byte value.</returns>
		/// <exception cref="IllegalArgumentException">
		/// If the string representation of the platform is not valid.
		/// <para>Example: "batman"</para></exception>
		public static sbyte FromString(string platform)
		{
			// A null or unknown string matches none of the three and ends in the exception below.
			if (JavaString.EqualsIgnoreCase(platform, NET_STRING))
			{
				return DOT_NET;
			}
			if (JavaString.EqualsIgnoreCase(platform, JAVA_STRING))
			{
				return JAVA;
			}
			if (JavaString.EqualsIgnoreCase(platform, CPP_STRING))
			{
				return CPP;
			}
			throw new IllegalArgumentException("Invalid platform string: " + platform);
		}

		/// <summary>
		/// Takes a string representation of a platform and determines whether the
		/// string is valid.
		/// </summary>
		/// <param name="platform">The string value of the platform.</param>
		/// <returns><c>true</c>, if the platform is valid; otherwise, <c>false</c>.</returns>
		public static bool IsValidPlatform(string platform)
		{
			if (JavaString.EqualsIgnoreCase(platform, NET_STRING))
			{
				return true;
			}
			if (JavaString.EqualsIgnoreCase(platform, JAVA_STRING))
			{
				return true;
			}
			if (JavaString.EqualsIgnoreCase(platform, CPP_STRING))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the string value of the specified platform.
		/// </summary>
		/// <param name="platform">The platform.</param>
		/// <returns>The string value of the platform.</returns>
		/// <exception cref="IllegalArgumentException">
		/// If platform is not a valid platform.
		/// <para>Example: <c>4</c></para></exception>
		public static string ToString(sbyte platform)
		{
			switch (platform)
			{
				case JAVA:
					return JAVA_STRING;

				case DOT_NET:
					return NET_STRING;

				case CPP:
					return CPP_STRING;

				default:
					throw new IllegalArgumentException("Invalid platform: " + platform);
			}
		}
	}
}
