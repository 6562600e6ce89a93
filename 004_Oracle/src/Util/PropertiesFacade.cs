namespace Oracle.Util
{
	/// <summary> Provides an interface for getting properties. </summary>
	public interface PropertiesFacade
	{
		/// <summary>
		/// This is the only operation offered; properties cannot be listed or changed through this
		/// interface.
		/// </summary>
		string GetProperty( string key );
	}
}
