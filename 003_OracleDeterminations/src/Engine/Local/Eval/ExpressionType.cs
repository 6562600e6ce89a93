namespace Oracle.Determinations.Engine.Local.Eval
{
	using Oracle.Determinations.Masquerade.IO;


	/// <summary>
	/// An enumeration of types of expression used by Haley determinations.
	/// </summary>
	public sealed class ExpressionType : Serializable
	{
		 /// <summary>
		 /// An expression with no return value. </summary>
		 public static readonly ExpressionType VOID = new ExpressionType("Void");

		 /// <summary>
		 /// Instances are compared by reference; the private constructor keeps these fields the
		 /// only values.
		 /// </summary>
		 public static readonly ExpressionType UNARY = new ExpressionType("Unary");

		 public static readonly ExpressionType BINARY = new ExpressionType("Binary");

		 public static readonly ExpressionType TERNARY = new ExpressionType("Ternary");

		 public static readonly ExpressionType N_ARY = new ExpressionType("N-ary");

		 /// <summary>
		 /// A reference to an attribute within an entity. </summary>
		 public static readonly ExpressionType ATTRIBUTE = new ExpressionType("Attribute");

		 /// <summary>
		 /// A reference to a compound aggregate over a relationship 
		 /// and an expression that is evaluated with respect to each
		 /// item in the relationship.
		 /// </summary>
		 public static readonly ExpressionType RELATIONAL = new ExpressionType("Relational");

		 /// <summary>
		 /// The display name, also returned by GetName.
		 /// </summary>
		 private readonly string m_Value;

		 private ExpressionType(string value)
		 {
			 m_Value = value;
		 }

		 /// <summary>
		 /// Returns the name of the expression type. </summary>
		 /// <returns> expression type name </returns>
		 public string GetName()
		 {
			 return m_Value;
		 }

		 public override string ToString()
		 {
			 // The name shows inside braces, for example "ExpressionType {Unary}".
			 return "ExpressionType {" + m_Value + '}';
		 }
	}
}
