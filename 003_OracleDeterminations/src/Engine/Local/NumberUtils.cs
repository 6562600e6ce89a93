using System;

using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Engine.Local.Temporal;

using Double = Oracle.Determinations.Masquerade.Lang.Double;
using List = Oracle.Determinations.Masquerade.Util.List;
using Number = Oracle.Determinations.Masquerade.Lang.Number;

namespace Oracle.Determinations.Engine.Local
{
   public static class NumberUtils
   {
      /// <description>
      ///  INTERNAL CLASS. DO NOT CALL THIS METHOD.
      ///  <p>
      ///  Converts a Number (or Double) value to a Double.
      ///  </description>
      public static Double NormalizeNumber(Number num)
      {
         // A value that is already a Double is returned as is. Other Numbers become a new Double,
         // which can lose precision for wide values.
         if (num is Double)
            return (Double)num;
         else
            return new Double(num.DoubleValue());
      }

      /// <description>
      ///  INTERNAL CLASS. DO NOT CALL THIS METHOD.
      ///  <p>
      ///  Converts a _temporal value of Numbers into _temporal values of Doubles.  Doubles, nulls and uncertain values are left intact.
      ///  </description>
      public static TemporalValue NormalizeTemporalNumber(TemporalValue tv)
      {
         Object oldBase = tv.GetValue(0);
         Object newBase;
         if (oldBase == null || oldBase == Uncertain.INSTANCE)
            newBase = oldBase;
         else
            newBase = NormalizeNumber((Number)oldBase);

         // The change points are copied one for one without merging, so neighbouring values that
         // become equal after conversion stay as separate entries.
         List newChanges = new Masquerade.Util.ArrayList(tv.Size() - 1);
         for (int i = 1; i < tv.Size(); i++)
         {
            Object oldValue = tv.GetValue(i);
            Object newValue;
            if (oldValue == null || oldValue == Uncertain.INSTANCE)
               newValue = oldValue;
            else
               newValue = NormalizeNumber((Number)oldValue);

            newChanges.Add(new ChangePoint(tv.GetDate(i), newValue));
         }

         return new TemporalValue(newBase, newChanges);
      }
   }
}
