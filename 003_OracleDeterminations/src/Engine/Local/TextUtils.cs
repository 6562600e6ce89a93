/*
 * Rebuilds text values, plain or temporal, through NormalizeText, which returns a copy of the
 * string made by string.Copy.
 */
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local {
	/// <summary>
	/// Utility for normalizing text values, including temporal ones
	/// </summary>
	public static class TextUtils {
		public static string NormalizeText(string value) {
			string normalised = string.Copy(value);
			return normalised;
		}
		
		/// <summary>
		/// Index 0 is the initial value, and each later index becomes a change point that keeps its
		/// own date; null and Uncertain pass through unchanged, so three points give a value plus
		/// two change points.
		/// </summary>
		public static TemporalValue NormalizeTemporalText(TemporalValue tv) {
			object normalised = tv.GetValue(0);
			
			if(normalised != null && normalised != Uncertain.INSTANCE)
				normalised = NormalizeText((string) normalised);

			List changePoints = new ArrayList(tv.Size()-1);
			
			for(int i = 1;i < tv.Size();i++) {
				object value = tv.GetValue(i);
				
				if(value != null && value != Uncertain.INSTANCE)
					value = NormalizeText((string) value);
				changePoints.Add(new ChangePoint(tv.GetDate(i),value));
			}
			return new TemporalValue(normalised,changePoints);
		}
	}
}
