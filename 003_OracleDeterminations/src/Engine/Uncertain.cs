using Oracle.Determinations.Masquerade.IO;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// An uncertain object is used to signify a point in time (in the temporal 
    /// composition engine) where it is has not yet been determined whether or 
    /// not the condition represented by the node holds true.
    /// </summary>
	public sealed class Uncertain : Serializable
	{
        /// <summary>
        /// The constructor is private, so INSTANCE is the only instance and checks for uncertainty
        /// can use reference equality.
        /// </summary>
        private Uncertain()
        {
        }

        public static readonly Uncertain INSTANCE = new Uncertain();

        public override string ToString()
        {
            return "uncertain";
        }
	}
}
