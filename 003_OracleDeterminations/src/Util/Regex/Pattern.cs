namespace Oracle.Determinations.Util.Regex
{
    using System;
    using Masquerade.Lang;
    
    /// <summary>
    /// Regex pattern class.
    /// </summary>
    public sealed class Pattern 
    {
        /// <summary>
        /// Backing (java) class instance.
        /// </summary>
        private readonly Masquerade.Util.Regex.Pattern patternImpl;

        /// <summary>
        /// Private constructor for proxy injection into matcher(s).
        /// </summary>
        /// <param name="patternImpl"></param>
	    private Pattern(Masquerade.Util.Regex.Pattern patternImpl) 
        {
		    this.patternImpl = patternImpl;
	    }
	
	    /// <summary>
        /// Compiles a regex object.
        /// </summary>
        /// <param name="regEx">Input regex text.</param>
        /// <returns>Compiled object.</returns>
	    public static Pattern Compile(String regEx) 
        {
            // Invalid regex text fails here, at compile time, not when a matcher is created.
            Masquerade.Util.Regex.Pattern compiled = Masquerade.Util.Regex.Pattern.Compile(regEx);
		
            return new Pattern(compiled);
	    }
	    
        /// <summary>
        /// Creates a matcher object for this instance 
        /// and the provided input.
        /// </summary>
        /// <param name="input">Target of match.</param>
        /// <returns>A new matcher object.</returns>
        public Matcher Matcher(String input) 
        {
		    // Each call returns a new matcher for the same compiled pattern.
		    return new Matcher(patternImpl.Matcher(input));
	    }
    }
}
