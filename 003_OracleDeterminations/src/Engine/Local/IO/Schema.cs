/*
 * The constants fall into four groups: structure elements, value elements whose names end in -val,
 * attribute names, and the two boolean literals.
 */
namespace Oracle.Determinations.Engine.Local.IO
{
	/// <summary>
	/// Element and attribute names of the session data XML, the same literals SessionExporter
	/// writes, so that SessionImporter reads what the exporter wrote.
	/// </summary>
	internal static class Schema
	{
		/// <summary>
		/// Structure element names, from the session-data root down to change points and target
		/// lists. Renaming a literal stops it matching XML written with the old name.
		/// </summary>
		public const string EL_SESSION_DATA = "session-data";
		public const string EL_ENTITY = "entity";
		public const string EL_INSTANCE = "instance";
		public const string EL_ATTRIBUTE = "attribute";
		public const string EL_RELATIONSHIP = "relationship";
		public const string EL_CHANGE_POINT = "change-point";
		public const string EL_KNOWN_TARGETS = "known-targets";
		public const string EL_KNOWN_NOT_TARGETS = "known-not-targets";
		public const string EL_TARGET = "target";

		/// <summary>
		/// Value elements, one name per kind of value. Unknown and uncertain get elements of their
		/// own, apart from the typed values.
		/// </summary>
		public const string EL_UNKNOWN = "unknown-val";
		public const string EL_UNCERTAIN = "uncertain-val";
		public const string EL_NUMBER = "number-val";
		public const string EL_CURRENCY = "currency-val";
		public const string EL_BOOLEAN = "boolean-val";
		public const string EL_DATE = "date-val";
		public const string EL_DATETIME = "datetime-val";
		public const string EL_TIME = "time-val";
		public const string EL_TEXT = "text-val";

		/// <summary>
		/// Attribute names, which are looked up on elements and not as element names.
		/// </summary>
		public const string ATT_ID = "id";
		public const string ATT_INFERRED_FLAG = "inferred";
		public const string ATT_KNOWN = "known";
		public const string ATT_USER_SET = "user-set";
		public const string ATT_COMPLETE = "complete";
		public const string ATT_DATE = "date";
		public const string ATT_INSTANCE_ID = "instance-id";

		/// <summary>
		/// Lowercase spellings, the form XML Schema's boolean type uses.
		/// </summary>
		public const string BOOLEAN_TRUE = "true";
		public const string BOOLEAN_FALSE = "false";
	}
}
