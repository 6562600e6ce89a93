using System;
using Oracle.Determinations.Engine.Local.Temporal;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
using List = Oracle.Determinations.Masquerade.Util.List;
using IllegalArgumentException = Oracle.Determinations.Masquerade.Lang.IllegalArgumentException;

namespace Oracle.Determinations.Engine.Local
{
    /// <description>
    /// INTERNAL CLASS. DO NOT CALL ANY METHOD ON THIS CLASS.
    /// <para>
    /// This class represents constant values for both the boolean
    /// engine and the external engine.
    /// </para>
    /// </description>
    internal static class HaleyBooleanValue 
    {
        // NOTE:  These values must not change, due to persisted deployments, and
        // the return value of the Session.determineBoolean() method.
        public const sbyte UNKNOWN = 0;
        /// <summary>
        /// These codes are used as indexes into stringValues and objectValues, so their order must
        /// match those arrays.
        /// </summary>
        public const sbyte TRUE = 1;
        public const sbyte FALSE = 2;
        public const sbyte UNCERTAIN = 3;
        public const sbyte TEMPORAL = 4;

        private static readonly String[] stringValues =
                                      { "Unknown", "True", "False", "Uncertain", "Temporal" };

        /// <summary>
        /// objectValues has no entry for TEMPORAL, because a temporal value has no single constant
        /// object.
        /// </summary>
        private static readonly Object[] objectValues =
                                      { null, Boolean.TRUE, Boolean.FALSE, Uncertain.INSTANCE };

        internal static String ToString(sbyte v)
        {
            // TEMPORAL is accepted here, since it has a name, but GetObjectFromByteValue rejects
            // it.
            if (v < UNKNOWN || v > TEMPORAL)
                throw new IllegalArgumentException("Unrecognised boolean values: "
                        + v);
            return stringValues[v];
        }

        internal static sbyte GetFromBoolean(Boolean value)
        {
            if (value == null)
                return UNKNOWN;
            else if (value.BooleanValue())
                return TRUE;
            else
                return FALSE;
        }

        internal static sbyte GetFromBoolean(bool value)
        {
            if (value)
                return TRUE;
            else
                return FALSE;
        }

        internal static Object GetObjectFromByteValue(sbyte value)
        {
            // Only UNKNOWN to UNCERTAIN can be mapped; TEMPORAL has no object.
            if (value < UNKNOWN || value > UNCERTAIN)
                throw new IllegalArgumentException("Unrecognised boolean values: "
                        + value);
            return objectValues[value];
        }


        /// <description>
        /// Given an object representing a boolean (normally, but not always, a
        /// Boolean instance), return its byte value: UNKNOWN for null,
        /// UNCERTAIN for the uncertain value, otherwise TRUE or FALSE.
        /// </description>
        /// <param name="value">- the object passed in</param>
        /// <returns>one of UNKNOWN, TRUE, FALSE, UNCERTAIN</returns>
        internal static sbyte GetByteValueFromObject(Object value)
        {
            // The checks compare object identity against the shared constants before falling back
            // to type tests. A Boolean that is not one of the shared instances is still converted
            // by its value.
            if (value == null)
                return UNKNOWN;
            else if (value == Uncertain.INSTANCE)
                return UNCERTAIN;
            else if (value == Boolean.TRUE)
                return TRUE;
            else if (value == Boolean.FALSE)
                return FALSE;
            else if (value is Boolean)
                return ((Boolean)value).BooleanValue() ? TRUE : FALSE;
            else if (value is bool)
                return ((bool)value) ? TRUE : FALSE;

            // Any type that is not a boolean, such as a string or a number, throws rather than
            // being read as true or false.
            throw new IllegalArgumentException("Cannot translate object of type " + value.GetType() + " to a boolean");
        }

        /// <description>
        /// INTERNAL CLASS. DO NOT CALL THIS METHOD.
        /// <p>
        /// Converts a boolean value (either <c>bool</c> or <c>Boolean</c>)
        /// to a <c>Boolean</c>, or leaves <c>null</c> alone or
        /// returns <c>Uncertain</c> from Uncertain. Any other values produce
        /// exceptions.
        /// </description>
        internal static Object NormalizeBoolean(Object value)
        {
            // Null, Uncertain and the shared Boolean instances are returned unchanged. Everything
            // else is changed to one of the two shared instances, so identity comparisons work
            // later.
            if (value == null || value == Uncertain.INSTANCE
                    || value == Boolean.TRUE || value == Boolean.FALSE)
                return value;

            if (value is bool)
            {
                if (!((bool)value))
                    return Boolean.FALSE;
                else
                    return Boolean.TRUE;
            }
            else if (value is Boolean)
            {
                if (!((Boolean)value).BooleanValue())
                    return Boolean.FALSE;
                else
                    return Boolean.TRUE;
            }

            throw new IllegalArgumentException("Cannot translate object of type "
                    + value.GetType() + " to a boolean");
        }

        /// <description>
        /// INTERNAL CLASS. DO NOT CALL THIS METHOD.
        /// <p>
        /// Converts a boolean TemporalValue (containing <c>Boolean</c>, or null)
        /// into a normalized TemporalValue with only <c>Boolean</c> or null.
        /// </description>
        internal static TemporalValue NormalizeTemporalBoolean(TemporalValue tv)
        {
            Object oldBase = tv.GetValue(0);
            Object newBase;
            if (oldBase == null || oldBase == Uncertain.INSTANCE)
                newBase = oldBase;
            else
                newBase = NormalizeBoolean(oldBase);

            // The dates are copied unchanged; only the values are normalized. The resulting
            // TemporalValue is never merged.
            List newChanges = new Masquerade.Util.ArrayList(tv.Size() - 1);
            for (int i = 1; i < tv.Size(); i++)
            {
                Object oldValue = tv.GetValue(i);
                Object newValue;
                if (oldValue == null || oldValue == Uncertain.INSTANCE)
                    newValue = oldValue;
                else
                    newValue = NormalizeBoolean(oldValue);

                newChanges.Add(new ChangePoint(tv.GetDate(i), newValue));
            }

            return new TemporalValue(newBase, newChanges);
        }
    }
}
