/*
 * Formats and parses numbers with a .NET custom numeric format pattern. The NumberFormatInfo comes
 * from the culture of the given DecimalFormatSymbols, or from the invariant culture when none was
 * given. Every Format overload and Parse choose the culture the same way.
 */
namespace Oracle.Determinations.Masquerade.Text {
using System;
using System.Globalization;
using Oracle.Determinations.Masquerade.Lang;

public class DecimalFormat : System.ICloneable {
   private readonly String pattern;
   private CultureInfo culture;
   private DecimalFormat() {
       // With this pattern 3 formats as "3.0" and 2.125 as "2.125": one decimal is always shown,
       // and further digits appear only when nonzero.
       pattern = "0.0###########";
       culture = null;
   }

   public DecimalFormat(String pattern) {
       this.pattern = pattern;
       culture = null;
   }

   public DecimalFormat(String pattern, DecimalFormatSymbols symbols) {
       this.pattern = pattern;
       culture = symbols.Culture;
   }

   public String Format(double number) {
       if (culture != null) {
           return number.ToString(pattern, culture.NumberFormat);
       } else {
           return number.ToString(pattern, NumberFormatInfo.InvariantInfo);
       }
   }

   public String Format(long number) {
       if (culture != null) {
           return number.ToString(pattern, culture.NumberFormat);
       } else {
           return number.ToString(pattern, NumberFormatInfo.InvariantInfo);
       }
   }

   public String Format(Object number) {
       // A value that is not IFormattable fails this cast with InvalidCastException.
       IFormattable fNumber = (IFormattable)number;

       if (culture != null) {
           return fNumber.ToString(pattern, culture.NumberFormat);
       } else {
           return fNumber.ToString(pattern, NumberFormatInfo.InvariantInfo);
       }
   }

   public Number Parse(String text) {
       if (culture != null) {
           // System.Double.Parse throws FormatException for text that is not a number in the
           // chosen culture.
           return new Oracle.Determinations.Masquerade.Lang.Double(System.Double.Parse(text, culture));
       }
       return new Oracle.Determinations.Masquerade.Lang.Double(System.Double.Parse(text, CultureInfo.InvariantCulture));
   }

   public object Clone() {
       // Shallow copy: the clone shares the same pattern string and CultureInfo.
       return MemberwiseClone();
   }
}

}
