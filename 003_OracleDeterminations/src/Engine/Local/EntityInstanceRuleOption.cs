using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local
{
	/// <summary>
	/// Basically a data structure class for use during the firing
	/// of entity instance rules. This structure holds the Expression that
	/// identifies the entity instance and the condition Expression that is
	/// used for firing.
	/// </summary>
	public sealed class EntityInstanceRuleOption
	{
		public readonly Expression identityExpression;
		public readonly Expression conditionExpression;

		/// <summary>
		/// Both expressions are mandatory; a null for either throws IllegalArgumentException, so
		/// fields are never null after construction.
		/// </summary>
		public EntityInstanceRuleOption(
			Expression identityExpression,
			Expression conditionExpression)
		{
			if (identityExpression == null)
			{
				throw new IllegalArgumentException
					("Identity of entity instance is required in an entity instance conclusion");
			}
			if (conditionExpression == null)
			{
				throw new IllegalArgumentException
					("Condition is required in an entity instance conclusion");
			}
			this.identityExpression = identityExpression;
			this.conditionExpression = conditionExpression;
		}
	}
}
