namespace Oracle.Util.Plugins.Events
{
	/// <summary>
	/// Delivers plugin events to their listeners; returned by EventDispatchContainer.
	/// </summary>
	public interface EventDispatcher
	{
	}
}
