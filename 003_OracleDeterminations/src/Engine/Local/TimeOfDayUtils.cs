/*
 * Rebuilds time-of-day values, plain or temporal, through NormalizeTimeOfDay, which returns its
 * argument as given.
 */
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local {
	/// <summary>
	/// Utility for normalizing time of day values, including temporal ones
	/// </summary>
	public static class TimeOfDayUtils {
		public static DeterminationsEngineTimeOfDay NormalizeTimeOfDay(DeterminationsEngineTimeOfDay tod) {
			return tod;
		}
		
		/// <summary>
		/// The result is a new TemporalValue with the same initial value and one change point for
		/// each later index, each keeping its date; null and Uncertain are never passed to
		/// NormalizeTimeOfDay.
		/// </summary>
		public static TemporalValue NormalizeTemporalTimeOfDay(TemporalValue tv) {
			object normalised = tv.GetValue(0);
			
			if(normalised != null && normalised != Uncertain.INSTANCE)
				normalised = NormalizeTimeOfDay((DeterminationsEngineTimeOfDay) normalised);

			List changePoints = new ArrayList(tv.Size()-1);
			
			for(int i = 1;i < tv.Size();i++) {
				object value = tv.GetValue(i);
                        
				if(value != null && value != Uncertain.INSTANCE)
					value = NormalizeTimeOfDay((DeterminationsEngineTimeOfDay) value);
				changePoints.Add(new ChangePoint(tv.GetDate(i),value));
			}
			return new TemporalValue(normalised,changePoints);
		}
	}
}
