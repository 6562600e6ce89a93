/*
 * Maps the three kinds of configurable component between their small numeric codes and their text
 * names, in both directions.
 */
using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local {

    public static class ConfigComponent {

        //**************************************************
        //
        // Static Variables
        //
        //*************************************************

        public const sbyte CUSTOM_FUNCTION = 1;
        public const sbyte FORMATTER = 2;
        public const sbyte INFERENCING_LISTENER = 3;

        /// <summary>
        /// Equals the highest code, INFERENCING_LISTENER; the codes run from 1 to 3, so this bound
        /// must move if a code is added.
        /// </summary>
        public const int MAX_COMPONENT_ID = 3;

        public const string CUSTOM_FUNCTION_STRING = "custom-function";
        public const string FORMATTER_STRING = "formatter";
        public const string INFERENCING_LISTENER_STRING = "inferencing-listener";

        //**************************************************
        //
        // Static Methods
        //
        //*************************************************

        public static sbyte FromString(string componentString) {
            // Matching ignores case, so "Formatter" and "FORMATTER" both give 2. ToString then
            // returns the lower-case form, so a round trip normalizes the name.
            if (JavaString.EqualsIgnoreCase(componentString, CUSTOM_FUNCTION_STRING)) {
                return CUSTOM_FUNCTION;
            }
            else if (JavaString.EqualsIgnoreCase(componentString, FORMATTER_STRING)) {
                return FORMATTER;
            }
            else if (JavaString.EqualsIgnoreCase(componentString, INFERENCING_LISTENER_STRING)) {
                return INFERENCING_LISTENER;
            }
            // Reached for any string matching none of the three names; there is no default code to
            // fall back on.
            throw new IllegalArgumentException("Invalid configuration component string: " + componentString);
        }

        public static String ToString(sbyte component) {
            switch (component) {
                case CUSTOM_FUNCTION:
                    return CUSTOM_FUNCTION_STRING;
                case FORMATTER:
                    return FORMATTER_STRING;
                case INFERENCING_LISTENER:
                    return INFERENCING_LISTENER_STRING;
                // Codes outside 1 to 3, including 0 and negative values, are rejected rather than
                // given a name.
                default:
                    throw new IllegalArgumentException("Custom component type is invalid: " + component);
            }
        }
    }
}
