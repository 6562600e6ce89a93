/*
 * Runs one SQL statement many times as a batch. The constructor rewrites each '?' into a parameter
 * marker, and SetObject or SetNull store values by 1-based index. Each AddBatch call snapshots the
 * current values into a new prepared IDbCommand on the shared connection. ExecuteBatch then runs
 * the queued commands in the order they were added. Values are kept after AddBatch, so the next
 * row only needs to overwrite the values that change.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace Oracle.Determinations.Masquerade.Sql
{
	public class PreparedStatement
	{
		private readonly IDbConnection connection;
		private IList<IDbCommand> allCommands = new List<IDbCommand>();

		private IList<string> allParamNames = new List<string>();
		private IList<object> allParamValues;
		private readonly string sql;

		/// <summary>
		/// The default provider, SqlClient, binds parameters by name and takes no '?' markers.
		/// </summary>
		private static readonly bool NAMED_PARAMS_REQUIRED = true;

		public PreparedStatement(IDbConnection connection, string sql)
		{
			this.connection = connection;
			// Every '?' becomes a marker, including one inside a string literal. With
			// NAMED_PARAMS_REQUIRED, the third becomes @param3; without it, it stays a positional '?'.
			for (int i = 0; i < sql.Length; i++)
			{
				if (sql[i] == '?')
				{
					string paramName = "?";
					if (NAMED_PARAMS_REQUIRED)
					{
						paramName = "@param" + (allParamNames.Count + 1);
					}
					allParamNames.Add(paramName);
					// this.sql starts out null, and in C# concatenating null with a string yields
					// just the string, so the first piece needs no special case.
					this.sql = this.sql + paramName;
				}
				else
				{
					this.sql = this.sql + sql[i];
				}
			}

			// This sets only the capacity; the list stays empty until SetObject fills it.
			this.allParamValues = new List<object>(allParamNames.Count);
		}

		public virtual void SetObject(int index, Object value)
		{
			// A new value is inserted at index - 1, so indexes must first be set in order 1, 2, 3
			// and so on. For example, with one value stored, SetObject(3, x) calls Insert(2, x) on
			// a list of count 1, which throws. An index that already exists is simply overwritten.
			if (allParamValues.Count < index)
			{
				allParamValues.Insert(index - 1, value);
			}
			else
			{
				allParamValues[index - 1] = value;
			}
		}

		public virtual void SetNull(int index, int type)
		{
			// The type argument plays no part; DBNull.Value is stored so the database receives
			// NULL.
			SetObject(index, DBNull.Value);
		}

		public virtual void AddBatch()
		{
			IDbCommand command = connection.CreateCommand();
			command.CommandText = sql;
			// Names and values are paired by position, so only as many parameters are bound as
			// there are values set.
			for (int i = 0; i < allParamValues.Count; i++)
			{
				IDbDataParameter parameter = command.CreateParameter();
				SetParameter(parameter, allParamNames[i], allParamValues[i]);
				command.Parameters.Add(parameter);
			}
			command.Prepare();
			allCommands.Add(command);
		}

		private static void SetParameter(IDbDataParameter parameter, string name, object value)
		{
			parameter.ParameterName = name;
			parameter.Value = value;
			// Size is the length of the value's text plus one; for example, the string "abc" gives
			// 4. A null value would fail at GetType, so NULLs have to go through SetNull.
			parameter.DbType = DbTypeConverter.GetDbType(value.GetType());
            parameter.Size = value.ToString().Length + 1;
		}

		public virtual void ExecuteBatch()
		{
			foreach (IDbCommand command in allCommands)
			{
				command.ExecuteNonQuery();
			}
			// The queue is cleared only after every command has run; if one command throws, all
			// the commands stay queued.
			allCommands.Clear();
		}

		public virtual void ClearBatch()
		{
			throw new Exception("Unimplemented");
		}
	}
}
