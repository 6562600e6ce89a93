/*
 * A singleton marker for a failed evaluation. The private constructor leaves INSTANCE as the only
 * object, so it can be recognised by reference.
 */
using Oracle.Determinations.Masquerade.IO;
using System;
namespace Oracle.Determinations.Engine.Local
{
	/// <summary>
	/// Expression object indicating failure when evaluated.
	/// </summary>
	public sealed class ExpressionFailure : Serializable
	{

		public static readonly ExpressionFailure INSTANCE = new ExpressionFailure();

		private ExpressionFailure()
		{
		}

		public override String ToString()
		{
			return "ExpressionFailure{}";
		}
	}
}
