namespace Oracle.Determinations.Engine.Local {
	
	/// <summary> <para>Flags used to control the behavior of backwards chaining.  </para>
	/// 
	/// 
	/// </summary>
	public sealed class BackwardChainFlags
	{
		/// <summary>
		/// Fixed set of instances compared by reference; the private constructor prevents any
		/// others.
		/// </summary>
		public static readonly BackwardChainFlags RELEVANT = new BackwardChainFlags("relevant");
		public static readonly BackwardChainFlags ALL = new BackwardChainFlags("all");
		public static readonly BackwardChainFlags ALL_WITH_RELEVANCE = new BackwardChainFlags("all-with-relevance");
		
		private BackwardChainFlags(System.String description)
		{
			m_Description = description;
		}
		
		public override System.String ToString()
		{
			return m_Description;
		}
		
		/// <summary>Used to hold the name of a flag, for display purposes.</summary>
		private readonly System.String m_Description;
	}
}
