/*
 * Declares a single key and value pair whose value can be read or replaced.
 */
namespace Oracle.Determinations.Masquerade.Util
{
	public interface MapEntry
	{
		object GetKey();
		object GetValue();
		object SetValue(object value);
	}
}
