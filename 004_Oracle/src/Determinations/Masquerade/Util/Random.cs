namespace Oracle.Determinations.Masquerade.Util
{
	/// <summary>
	/// Pseudo-random number generator.
	/// </summary>
	public class Random
	{
		private readonly System.Random random = new System.Random();

		/// <summary>
		/// Returns a value drawn uniformly from the whole long range.
		/// </summary>
		public long NextLong()
		{
			byte[] bytes = new byte[8];
			random.NextBytes(bytes);
			return System.BitConverter.ToInt64(bytes, 0);
		}
	}
}
