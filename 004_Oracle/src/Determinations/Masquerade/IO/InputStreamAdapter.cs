using System.IO;

namespace Oracle.Determinations.Masquerade.IO
{
	/// <summary>
	/// Exposes a <see cref="Stream"/> as an InputStream.
	/// </summary>
	public class InputStreamAdapter : InputStream
	{
		/// <summary>
		/// The given stream becomes the backing stream itself; it is neither copied nor wrapped.
		/// </summary>
		public InputStreamAdapter(Stream stream)
		{
			actualStream = stream;
		}

	}
}
