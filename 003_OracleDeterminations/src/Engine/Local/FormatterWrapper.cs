using System;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Local
{
  /// <summary>This class contains a <see cref="Formatter" /> object for a runtime session.</summary>
  /// <include file='Readme.xml' path='/Comments/Class[@name="FormatterWrapper"]/*' />
  public sealed class FormatterWrapper : Serializable
  {
    private Formatter m_Formatter = null;

    /// <summary>
    /// The fallback used whenever no formatter is set or the set one cannot handle the value's
    /// type.
    /// </summary>
    private TrivialFormatter trivialFormatter = TrivialFormatter.TEXT_INSTANCE;

    internal FormatterWrapper() { }

    /// <summary>Returns the current formatter object, this may be null if no formatter is set.</summary>
    /// 
    /// <returns>The <see cref="Formatter" /> object. This may be null if no formatter has been set.</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="GetFormatter"]/*' />
    public Formatter GetFormatter()
    {
      return m_Formatter;
    }

    /// <summary>Sets the current formatter object. To reset the formatter to none, use this method to set it to null.</summary>
    /// <param name="newFormatter">The new <see cref="Formatter" /> object.</param>
    /// <returns><c>True</c> if the formatter object has changed, <c>false</c> if the new formatter is the same as the old one.</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="SetFormatter"]/*' />
    public bool SetFormatter(Formatter newFormatter)
    {
      Formatter oldFormatter = m_Formatter;
      m_Formatter = newFormatter;
      // Compares by reference, so setting an equal but distinct formatter still reports a change.
      return oldFormatter != newFormatter;
    }

    internal System.String FormatValue(sbyte type, object value, LocalAttribute localAttr)
    {
      // Reading the field once keeps the check and the call below on the same formatter even if
      // another thread swaps it in between.
      Formatter formatter = m_Formatter; // To ensure this object is thread-safe, cache the field
      bool goForNormal;
      if (value is TemporalValue)
      {
        // Temporal values are routed by CanFormatTemporal rather than by the type code.
        goForNormal = (formatter != null) && formatter.CanFormatTemporal();
      }
      else
      {
        goForNormal = (formatter != null) && formatter.CanFormatType(type);
      }

      // Null and uncertain values take the same route as any other value, so a custom formatter
      // must handle them too.
      if (value == null || value == Uncertain.INSTANCE)
      {
        if (goForNormal)
        {
          return formatter.GetFormattedValue(type, value, localAttr);
        }
        else
        {
          return trivialFormatter.GetFormattedValue(type, value, localAttr);
        }
      }
      if (goForNormal)
      {
        return formatter.GetFormattedValue(type, value, localAttr);
      }
      else
      {
        return trivialFormatter.GetFormattedValue(type, value, localAttr);
      }
    }

    /// <summary>Given a session and the return value of an attribute in a forward chaining session,
    /// this formats the value using the custom formatter (if there is one).</summary>
    /// <param name="session">The <see cref="LocalSession" /> from which the value was taken.</param>
    /// <param name="type">The type of the value. Should be one of: <see cref="StringType.SLICE" />,
    /// <see cref="DateType.UNIT" />, or <see cref="NumericType.UNIT" /></param>
    /// <param name="value">The value to format.</param>
    /// <param name="expression">The expression from which the value was taken.</param>
    /// <returns>The formatted value. If no formatter is specified, the simple value is returned.</returns>
    /// <include file='Readme.xml' path='/Comments/Method[@name="FormatValueSession"]/*' />
    public static System.String FormatValue(LocalSession session, sbyte type, object value, LocalAttribute expression)
    {
      // Static entry point that uses the formatter wrapper owned by the given session.
      return session.GetFormatterWrapper().FormatValue(type, value, expression);
    }
  }
}
