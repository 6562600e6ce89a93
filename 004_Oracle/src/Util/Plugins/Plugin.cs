namespace Oracle.Util.Plugins
{
	/// <summary>
	/// Marker for plugin factories the PluginRegistry loads; each has a GetInstance(RegisterArgs)
	/// method, called by reflection.
	/// </summary>
	public interface Plugin
	{
	}

	/// <summary>
	/// Arguments handed to a plugin factory's GetInstance.
	/// </summary>
	public class RegisterArgs
	{
	}
}
