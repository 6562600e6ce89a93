using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// Interface for engine formatting capabilities, provides a single method for formatting
    /// values of a specific attribute type.
    /// <para>
    /// Custom Formatter classes are always singletons; at least one instance reused
    /// (and possibly shared) across Determinations Server sessions.
    /// </para>
    /// </summary>
    public interface Formatter : Serializable
    {
        /// <summary>
        /// Specify the properties for a custom formatter.
        /// </summary>
        /// <param name="properties">map of property key - value (String) pairs.</param>
        void Initialize(Map properties);

        /// <summary>
        /// An engine thread invokes this method to ask whether or not the formatter can provide
        /// formatting capabilities for the given attribute type.
        /// </summary>
        /// <param name="type">The type of an attribute to format.</param>
        /// <returns>iff true, that the formatter can provide formatting capabilities for this attribute type.</returns>
        bool CanFormatType(sbyte type);

        /// <summary>
        /// An engine thread invokes this method to ask whether or not the formatter can provide
        /// formatting capabilities for temporal attributes.
        /// </summary>
        /// <returns>iff true, the formatter can provide formatting capabilities for temporal attributes.</returns>
        bool CanFormatTemporal();

        /// <summary>
        /// The engine invokes this method to format the specific attribute value.  If the return value
        /// is null, then the formatted value will be determined by the default behavior for the attribute value type/
        /// This method is called for each attribute and possibly the sub-values in a temporal value.
        /// </summary>
        /// <param name="type">The type of the attribute to be formatted.</param>
        /// <param name="value">The value of the attribute, Double, Boolean, or String.</param>
        /// <param name="attr">The attribute that is currently being formatted.</param>
        /// <returns>The formatted value or null if the default format should be used.</returns>
        String GetFormattedValue(sbyte type, Object value, RBAttr attr);
    }
}
