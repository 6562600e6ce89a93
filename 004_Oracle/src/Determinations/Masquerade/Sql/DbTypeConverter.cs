/*
 * GetDbType checks for DBNull first, then the switch on the type's TypeCode, then byte arrays and
 * Guid. Any other type, nullable value types included, maps to DbType.Object.
 */
using System;
using System.Data;

namespace Oracle.Determinations.Masquerade.Sql
{
	/// <summary>
	/// Maps a CLR type to the DbType of a command parameter.
	/// </summary>
	internal static class DbTypeConverter
	{
		public static DbType GetDbType(Type type)
		{
			if (type == typeof(DBNull)) return DbType.Object;
			// For an enum, GetTypeCode gives the code of its underlying type, so an int-based enum
			// maps to Int32.
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean: return DbType.Boolean;
				case TypeCode.Byte: return DbType.Byte;
				case TypeCode.SByte: return DbType.SByte;
				case TypeCode.Int16: return DbType.Int16;
				case TypeCode.UInt16: return DbType.UInt16;
				case TypeCode.Int32: return DbType.Int32;
				case TypeCode.UInt32: return DbType.UInt32;
				case TypeCode.Int64: return DbType.Int64;
				case TypeCode.UInt64: return DbType.UInt64;
				case TypeCode.Single: return DbType.Single;
				case TypeCode.Double: return DbType.Double;
				case TypeCode.Decimal: return DbType.Decimal;
				case TypeCode.DateTime: return DbType.DateTime;
				// Char falls through to the String case.
				case TypeCode.Char:
				case TypeCode.String: return DbType.String;
			}
			// byte[] and Guid both have TypeCode.Object, so the switch cannot pick them and they
			// are matched by exact type here.
			if (type == typeof(byte[])) return DbType.Binary;
			if (type == typeof(Guid)) return DbType.Guid;
			return DbType.Object;
		}
	}
}
