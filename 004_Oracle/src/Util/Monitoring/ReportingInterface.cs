/*
 * Declares the reporting side of a monitoring system organized by watch group names. Callers
 * register scope objects, optionally under a parent scope, and end them later. Events are declared
 * by identifier, optionally with custom counter descriptions. An event is recorded either as a
 * start that returns a long id, with that id later passed to RegisterEndEvent along with custom
 * counter values, or as a single occurrence with an optional scope and duration in milliseconds.
 * Named counters can be declared, incremented, decremented, adjusted by a delta or set, and
 * configuration is loaded from an InputStream.
 */
namespace Oracle.Util.Monitoring
{
	public interface ReportingInterface
	{
		void RegisterScopeObject( string watchGroup, object scopeObject );
		void RegisterScopeObject( string watchGroup, object scopeObject, object parentScopingObject );
		void EndScopeObject( string watchGroup, object scopeObject );
		void DeclareEvent( string watchGroup, string identifier, string description );
		void DeclareEvent( string watchGroup, string identifier, string description, CustomCounterDescription[] customCounters );
		long RegisterStartEvent( string watchGroup, object scopeObject, string identifier, object data );
		void RegisterEndEvent( long startEventId, long[] customCounterValues );
		void RegisterEventOccurence( string watchGroup, string identifier, object data, long[] customCounterValues );
		void RegisterEventOccurence( string watchGroup, string identifier, long durationMillis, object data, long[] customCounterValues );
		void RegisterEventOccurence( string watchGroup, object scopeObject, string identifier, object data, long[] customCounterValues );
		void RegisterEventOccurence( string watchGroup, object scopeObject, string identifier, long durationMillis, object data, long[] customCounterValues );
		void DeclareCounter( string counterName, string description );
		void IncrementCounter( string counterName );
		void DecrementCounter( string counterName );
		void AddToCounter( string counterName, long delta );
		void SetCounter( string counterName, long value );
		void Register();
		void Unregister();
		void LoadConfiguration( Oracle.Determinations.Masquerade.IO.InputStream configInfo );
	}
}
