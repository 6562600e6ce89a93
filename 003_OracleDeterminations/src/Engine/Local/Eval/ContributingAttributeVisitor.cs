namespace Oracle.Determinations.Engine.Local.Eval
{
	using LocalAttribute = Oracle.Determinations.Engine.Local.LocalAttribute;
	using Oracle.Determinations.Masquerade.Util;


	/// <summary>
	/// An expression visitor whose <seealso cref="VisitExpression"/> method checks
	/// whether the expression instance is an <seealso cref="ExpressionAttributeRef"/> that
	/// accesses an attribute, adds that attribute to the collection passed as the
	/// argument, and then visits the direct sub-expressions.
	/// </summary>
	public sealed class ContributingAttributeVisitor : ExpressionVisitor
	{
		private ContributingAttributeVisitor()
		{
		}

		public override void VisitExpression(Expression expr, object arg)
		{
		  // This feature marks an attribute reference, which makes the cast below valid.
		  if ((expr.GetFeatures() & Features.ATTRIBUTE_REFERENCED) != 0)
		  {
			ExpressionAttributeRef attrRef = (ExpressionAttributeRef) expr;
			// The argument must be a Collection; it collects each attribute once, in the order
			// first visited.
			Collection col = (Collection) arg;
			LocalAttribute attr = attrRef.GetAttribute();
			if (!col.Contains(attr))
			{
			  col.Add(attr);
			}
		  }
		  // Children are visited even after a match, so nested attribute references are also
		  // collected.
		  expr.AcceptChildren(this, arg);
		}

		/// <summary>
		/// The singleton instance of this visitor implementation. </summary>
		public static readonly ContributingAttributeVisitor INSTANCE = new ContributingAttributeVisitor();
	}

}
