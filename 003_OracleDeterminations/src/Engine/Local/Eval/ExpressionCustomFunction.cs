/*
 * Represents a call to a user-supplied function inside an expression tree and coerces whatever
 * that function returns into the declared return type. The constructor fixes the name and return
 * type. SetDeclaration must run before EvaluateSlice or GetTemporalSliceMask, because both
 * dereference the declaration without a null check. EvaluateSlice prefers the declaration's own
 * handler, which it calls only while the declaration's class loader is activated. It falls back to
 * the session-wide handler only when the declaration has none. With a relevance array supplied,
 * the declaration-handler path only marks which parameters matter and returns null instead of
 * evaluating.
 */
using System;

using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Engine = Oracle.Determinations.Engine.Engine;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;
using Double = Oracle.Determinations.Masquerade.Lang.Double;

namespace Oracle.Determinations.Engine.Local.Eval
{
    /// <summary>
    /// Represents a call to a custom function within an expression.
    /// </summary>
    public sealed class ExpressionCustomFunction : SimpleExpression
    {
        private readonly string m_Name;
        /// <summary>
        /// Type code that was validated by HaleyType.IsValidType in the constructor; it selects the
        /// case in the result-checking switch of EvaluateSlice.
        /// </summary>
        private readonly sbyte m_ReturnType;
        /// <summary>
        /// Not readonly and not set by the constructor; it stays null until SetDeclaration is
        /// called, and a later call replaces it.
        /// </summary>
        private CustomFunctionDeclaration m_Declaration;

        /// <summary>
        /// Creates a new <code>ExpressionCustomFunction</code>.
        /// </summary>
        /// <param name="name">The name of the component being called.</param>
        /// <param name="returnType">
        /// The type of value to be returned from the custom function.
        /// Must be a valid type.
        /// </param>
        /// <param name="parameters">
        /// The parameters for the function, which make up the sub expressions
        /// defined by <code>SimpleExpression</code>.
        /// </param>
        /// <exception cref="IllegalArgumentException">
        /// Thrown if the provided type is not valid.
        /// </exception>
        public ExpressionCustomFunction(String name, sbyte returnType, Expression[] parameters)
            : base(parameters)
        {
            // Validation happens before any field is assigned, so an object with an invalid return
            // type is never created.
            if (!HaleyType.IsValidType(returnType))
            {
                throw new IllegalArgumentException("Invalid return type specified: " + returnType);
            }
            m_Name = name;
            m_ReturnType = returnType;
        }

        public void SetDeclaration(CustomFunctionDeclaration declaration)
        {
            m_Declaration = declaration;
        }

        /// <summary>
        /// Evaluates the custom function for a specific time slice.
        /// </summary>
        /// <param name="instance">The entity instance calling this custom function.</param>
        /// <param name="startDate">The start time of the slice.</param>
        /// <param name="endDate">The end time of the slice.</param>
        /// <param name="Params">
        /// The actual and resolved parameter list for this custom function call.  This contains
        /// all of the resolved values of the parameters in the same order as the function
        /// declaration definition.
        /// </param>
        /// <param name="relevance">
        /// The relevance list for this custom function call.
        /// </param>
        public override Object EvaluateSlice(LocalEntityInstance instance,
                                             ChangePointDate startDate,
                                             ChangePointDate endDate,
                                             Object[] Params,
                                             Relevance[] relevance)
        {
            // The cast assumes the instance belongs to a LocalSession; any other session type
            // fails here with an invalid cast.
            LocalSession session = (LocalSession)instance.GetSession();
            CustomFunction handler = m_Declaration.GetHandler();
            CustomFunctionHandler old_style = session.GetCustomFunctionHandler();

            // Evaluation fails only when neither source provides a handler.
            if (handler == null && old_style == null)
            {
                throw new IllegalStateException(
                    "Custom function cannot be evaluated without a custom function handler: " + GetName());
            }
            int num_sub_exprs = m_SubExpressions.Length;

            Object value;
            if (handler != null)
            {
                // Activate is paired with Deactivate in the finally block, so the loader is
                // deactivated even when the handler throws.
                m_Declaration.GetHandlerClassLoader().Activate();
                try
                {
                    // A null relevance array means the value is wanted; a non-null array means
                    // only relevance marking is wanted.
                    if (relevance == null)
                    {
                        // shortcut: if we're not going to use the relevance for it,
                        // we don't need to call evaluate for parameters we don't need
                        if (handler.RequireKnownParameters())
                        {
                            // Tracks unknown (null) parameters separately so that an Uncertain
                            // parameter anywhere in the list still wins: {null, Uncertain} returns
                            // Uncertain, while {null, 5} returns null.
                            bool has_uncertain = false;
                            for (int i = 0; i < Params.Length; ++i)
                            {
                                if (Params[i] == (object)Uncertain.INSTANCE)
                                {
                                    return Uncertain.INSTANCE;
                                }
                                if (Params[i] == null)
                                {
                                    has_uncertain = true;
                                }
                            }
                            if (has_uncertain)
                            {
                                return null;
                            }
                        }
                        // Unlike the session-handler path, the declaration's handler receives the
                        // full Params array, including index 0.
                        value = handler.Evaluate(instance, Params);
                    }
                    else
                    {
                        // A true entry limits relevance to the current slice, and a false entry
                        // widens it to the whole timeline; a null mask treats every parameter as
                        // limited to the slice.
                        bool[] temporal_mask = GetTemporalSliceMask();
                        bool[] used_params = null;
                        // Only handlers that accept unknown parameters are asked which parameters
                        // they use; otherwise used_params stays null and every parameter is
                        // marked.
                        if (!handler.RequireKnownParameters())
                        {
                            used_params = new bool[Params.Length];
                            handler.MarkRelevance(instance, Params, used_params);
                        }
                        for (int i = 0; i < Params.Length; ++i)
                        {
                            if (used_params == null || used_params[i])
                            {
                                if (temporal_mask == null || temporal_mask[i])
                                {
                                    relevance[i].SetRelevance(startDate, endDate);
                                }
                                else
                                {
                                    // Parameters whose mask entry is false are marked relevant
                                    // from EARLIEST to LATEST rather than just for this slice.
                                    relevance[i].SetRelevance(
                                        ChangePointDate.EARLIEST,
                                        ChangePointDate.LATEST);
                                }
                            }
                        }
                        // In relevance mode this path never calls Evaluate and always returns
                        // null.
                        return null;
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the handler, or from the marking loop, is wrapped so
                    // callers see a single exception type.
                    throw new CustomComponentException("A custom function threw an exception", e);
                }
                finally
                {
                    m_Declaration.GetHandlerClassLoader().Deactivate();
                }
            }
            else
            {
                // The session handler never sees Params[0]: for Params {p0, p1, p2}, args becomes
                // {p1, p2}.
                Object[] args = new Object[Params.Length - 1];
                for (int i = 0; i < num_sub_exprs; ++i)
                {
                    // Every sub-expression is marked relevant for this slice only, with no
                    // temporal mask applied; unlike the declaration-handler path, this path then
                    // evaluates even when relevance is non-null.
                    Relevance.SetRelevance(relevance, i, startDate, endDate);
                    // the 0th parameter is not passed on to the old style handler,
                    // so the remaining arguments are shifted by one position
                    if (i > 0)
                    {
                        args[i - 1] = Params[i];
                    }
                }
                try
                {
                    // The session handler receives the declaration too, since it is shared by all
                    // custom functions in the session.
                    value = old_style.Evaluate(m_Declaration, instance, args);
                }
                catch (Exception e)
                {
                    throw new CustomComponentException("A custom function threw an exception", e);
                }
            }
            // if the return type is temporal, we can just be done here.
            if (value == null || value == (object)Uncertain.INSTANCE)
            {
                return value;
            }
            else if (value is TemporalValue)
            {
                ((TemporalValue)value).EnsureValidType(m_ReturnType);
                return value;
            }
            else
            {
                switch (m_ReturnType)
                {
                    case 1: // boolean
                        if (!(value is Boolean))
                        {
                            throw new IllegalArgumentException(
                                "Custom function returned result of incorrect type, expecting " + typeof(Boolean) + ", got " + value.GetType());
                        }
                        else
                        {
                            // Returns the shared TRUE or FALSE constant instead of the handler's
                            // own Boolean object.
                            return ((Boolean)value).BooleanValue() ? Boolean.TRUE : Boolean.FALSE;
                        }
                    case 2: // text
                        if (!(value is string))
                        {
                            throw new IllegalArgumentException(
                                "Custom function returned result of incorrect type, expecting " + typeof(string) + ", got " + value.GetType());
                        }
                        else
                        {
                            return value;
                        }
                    case 4: // numeric types
                    case 8:
                        if (value is Double)
                        {
                            return value;
                        }
                        else if (value is Number)
                        {
                            // Any other Number is converted to a Double, so an integer 3 comes
                            // back as Double 3.0.
                            return new Double(((Number)value).DoubleValue());
                        }
                        else
                        {
                            throw new IllegalArgumentException(
                                "Custom function returned result of incorrect type, expecting " + typeof(Number) + " or " + typeof(Double) + ", got "
                                + value.GetType());
                        }
                    case -128: // time of day
                        if (!(value is DeterminationsEngineTimeOfDay))
                        {
                            throw new IllegalArgumentException(
                                "Custom function returned result of improper type, expecting " + typeof(DeterminationsEngineTimeOfDay) + ", got " + value.GetType());
                        }
                        else
                        {
                            return value;
                        }
                    case 16: // date
                        if (value is Date)
                        {
                            // The calendar is built in the engine's time zone, so clearing and
                            // zeroing these fields truncates the value in that zone; the result is
                            // a new Date from the calendar, not the handler's object.
                            Calendar cal = new GregorianCalendar(Engine.INSTANCE.GetTimeZone());
                            cal.SetTime((Date)value);
                            cal.Clear(14);
                            cal.Clear(13);
                            cal.Clear(12);
                            cal.Set(11, 0);
                            return cal.GetTime();
                        }
                        else
                        {
                            throw new IllegalArgumentException(
                                "Custom function returned result of incorrect type, expecting " + typeof(Date) + ", got " + value.GetType());
                        }
                    case 64: // date and time
                        if (value is Date)
                        {
                            // Unlike the date case, a date-and-time result is returned without
                            // adjustment.
                            return value;
                        }
                        throw new IllegalArgumentException(
                                "Custom function returned result of wrong type, expecting " + typeof(Date) + ", got " + value.GetType());
                        
                    default:
                        // Reached by any type code without a case above, even though the
                        // constructor accepted it as valid.
                        throw new IllegalStateException("Unknown return type encountered in custom function");
                }
            }
        }

        public override sbyte GetValueType()
        {
            // This is the same code that EvaluateSlice enforces on returned values.
            return m_ReturnType;
        }

        public override short GetFeatures()
        {
            return Features.CUSTOM_FUNCTION_CALL;
        }

        /// <returns>The name of this custom function.</returns>
        public String GetName()
        {
            return m_Name;
        }

        /// <summary>
        /// Returns null when the declaration has no handler or the handler returns no mask.
        /// Otherwise it returns an inverted copy of the handler's mask: handler {true, false} gives
        /// {false, true}, which EvaluateSlice reads as whole-timeline relevance for parameter 0 and
        /// slice-only relevance for parameter 1.
        /// </summary>
        public override bool[] GetTemporalSliceMask()
        {
            bool[] mask = null;
            if (m_Declaration.GetHandler() != null)
            {
                // The handler is queried under its activated class loader, as in EvaluateSlice,
                // with Deactivate guaranteed by finally.
                m_Declaration.GetHandlerClassLoader().Activate();
                bool[] actual;
                try
                {
                    actual = m_Declaration.GetHandler().GetTemporalMask();
                }
                catch (Exception e)
                {
                    throw new CustomComponentException("A custom function threw an exception", e);
                }
                finally
                {
                    m_Declaration.GetHandlerClassLoader().Deactivate();
                }
                if (actual != null)
                {
                    // A mask shorter than the number of sub-expressions is rejected; a longer one
                    // is accepted and copied in full.
                    if (actual.Length < m_SubExpressions.Length)
                    {
                        throw new IllegalArgumentException("temporal mask returned by custom function '" + m_Name + "' has wrong number of arguments");
                    }
                    mask = new bool[actual.Length];
                    for (int i = 0; i < actual.Length; ++i)
                    {
                        // flip it
                        mask[i] = !actual[i];
                    }
                }
            }
            return mask;
        }

        public override String ToString()
        {
            // Shows the name, the sub-expressions and the readable form of the return type code.
            return "ExpressionCustomFunction { " + m_Name + "(" + m_SubExpressions + ") : " + HaleyType.ToString(m_ReturnType) + " }";
        }
    }
}
