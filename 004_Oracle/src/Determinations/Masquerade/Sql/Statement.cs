using System.Data;

namespace Oracle.Determinations.Masquerade.Sql
{
	/// <summary>
	/// A plain SQL statement on a connection.
	/// </summary>
	public class Statement
	{
		private readonly IDbConnection connection;

		public Statement(IDbConnection connection)
		{
			this.connection = connection;
		}
	}
}
