namespace Oracle.Determinations.Engine.Local.Eval
{
	using Oracle.Determinations.Engine.Local.Temporal;
	using Oracle.Determinations.Masquerade.Lang;


	/// <summary>
	/// Represents a constant number in an expression.
	/// </summary>
	public sealed class ExpressionNumberConstant : SimpleExpression
	{
		 /// <summary>
		 /// Holds a number wrapper or a TemporalValue, depending on which constructor set it.
		 /// </summary>
		 private readonly object m_Value;

		 public ExpressionNumberConstant(double v)
		 {
			// NaN and infinities are rejected so every number constant has a finite value.
			if (double.IsNaN(v) || double.IsInfinity(v))
			{
			   throw new IllegalArgumentException("Number value is an illegal value");
			}
			m_Value = new Oracle.Determinations.Masquerade.Lang.Double(v);
		 }

		 public ExpressionNumberConstant(Oracle.Determinations.Masquerade.Lang.Double value)
		 {
			if (value.IsNaN() || value.IsInfinite())
			{
			   throw new IllegalArgumentException("Number value is an illegal value");
			}

			this.m_Value = value;
		 }

		 /// <summary>
		 /// Constructor for temporal constants. </summary>
		 /// <param name="value"> the temporal value </param>
		 public ExpressionNumberConstant(TemporalValue value)
		 {
			 // Temporal values are not checked for NaN or infinity, unlike the plain number
			 // constructors.
			 m_Value = value;
		 }

		 //
		 // Evaluation
		 //

		 /// <summary>
		 /// Partially evaluates this expression.
		 /// </summary>
		 /// <param name="instance"> the entity instance; will always be non-null
		 /// </param>
		 /// <param name="startDate"> the date at which the slice begins, inclusive; will always be non-null
		 /// </param>
		 /// <param name="endDate"> the date at which the slice ends, exclusive; will always be non-null
		 /// </param>
		 /// <param name="Params"> stored parameters; will always be non-null
		 /// </param>
		 /// <returns> the constant value </returns>
		 public override object EvaluateSlice(LocalEntityInstance instance, ChangePointDate startDate, ChangePointDate endDate, object[] Params, Relevance[] relevance)
		 {
			 // The slice dates and parameters are ignored; a constant is the same on every slice.
			 return m_Value;
		 }

		 public override sbyte GetValueType()
		 {
			 // A number, even when the stored value is temporal.
			 return HaleyType.NUMBER;
		 }

		 public override string ToString()
		 {
			 return "ExpressionNumberConstant { value = " + (m_Value) + " }";
		 }

		 //
		 // Constants
		 //

		 /// <summary>
		 /// The constant expression {@code 1}.
		 /// </summary>
		 public static readonly ExpressionNumberConstant ONE = new ExpressionNumberConstant(1.0);

	}

}
