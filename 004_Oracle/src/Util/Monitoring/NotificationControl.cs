namespace Oracle.Util.Monitoring
{
	/// <summary>
	/// Integration interface used to provide external tools visibility into the monitoring 
	/// configuration of this application.
	/// </summary>
	public interface NotificationControl
	{
		/// <summary>
		/// Returns a list of the watch groups registered and active for this application.
		/// </summary>
		/// <returns>
		/// An array of watch group names.
		/// </returns>
		string[] GetWatchGroups();
		
		/// <summary>
		/// Activates a watch group by name. This is the same mechanism that a system property
		/// would activate the watch group.
		/// </summary>
		void ActivateWatchGroup( string watchGroupName );
		
		/// <summary>
		/// Deactivates a watch group by name. This will not stop reporting of watch groups that
		/// have been activated with the -DxWatchGroup command line option.
		/// </summary>
		void DeactivateWatchGroup( string watchGroupName );
		
		/// <summary>
		/// Indicates if a certain watch group is currently in an "active" state.
		/// </summary>
		bool IsWatchGroupActive( string watchGroup );
		
		/// <summary>
		/// Activates the statistic gathering for a single event
		/// </summary>
		/// <param name="watchGroup">a valid watch group</param>
		/// <param name="identifier">The identifier of the existing event.</param>
		/// <param name="activate">true is automatic statistic gathering should be activated, false otherwise.</param>
		void ActivateCountersForEvent( string watchGroup,
			string identifier, bool activate );
		
		/// <summary>
		/// Activates statistic gathering for all events contained in the watch group.
		/// </summary>
		/// <param name="watchGroup">a valid watch group</param>
		/// <param name="activate">true to activate statistic gathering, false to de-activating gathering.</param>
		void ActivateCountersForWatchGroup( string watchGroup, bool activate );
		
		/// <summary>
		/// Configures the counter value threshold at which this counter will notify
		/// </summary>
		/// <param name="watchGroup">a valid watch group</param>
		/// <param name="identifier">Event identifier to which this threshold should apply</param>
		/// <param name="counterName">a valid counter, either a standard counter or a counter created by event declarations</param>
		/// <param name="threshold">A counter threshold, above which a notification should be emitter.</param>
		/// <param name="description">A brief description of the condition.</param>
		void AddCondition( string watchGroup, string identifier, string counterName, long threshold, string description );
		
		/// <summary>
		/// Returns a list of conditions that are not implemented.
		/// </summary>
		string[] GetUnimplementedConditions();
		/// <summary>
		/// Enumerates all counters stored in the monitoring subsystem.
		/// </summary>
		/// <returns>The list of counters</returns>
		string[] GetCounters();
		
		/// <summary>
		/// Returns a counter with the specified name.
		/// </summary>
		/// <param name="counterName">The counter name</param>
		/// <returns>the counter value</returns>
		long GetCounter( string counterName );
		
		/// <summary>
		/// Resets a counter with the specified name.
		/// </summary>
		/// <param name="counterName">The counter name</param>
		void ResetCounter( string counterName );
	}
}
