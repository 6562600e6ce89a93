namespace Oracle.Util.Monitoring
{
	
	/// <summary> Parameters for recording an event with a monitoring service.</summary>
	/// <remarks>
	/// All of the members of this bean are optional and may be left as their default values. They are
	/// documented here for implementors of MonitoringService.
	/// </remarks>
	public class EventParameters
	{
		/// <summary> The free-form data specific to an individual user event record. See
		/// {@link MonitoringService#UserEventInterface.record}.
		/// </summary>
		public System.Object data;

		/// <summary> A vector of custom values to be supplied with a user event record. They must match
		/// the number and type of custom event counters registered with the monitor UserEvent factory.
		/// </summary>
        public long[] customCounterValues;

		/// <summary> Duration of a duration user event in milliseconds.</summary>
		public long durationMillis = - 1;
	}
}
