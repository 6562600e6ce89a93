/*
 * Declares a single accessor that returns an EventDispatcher.
 */
namespace Oracle.Util.Plugins.Events
{
	public interface EventDispatchContainer
	{
		EventDispatcher GetEventDispatcher();
	}
}
