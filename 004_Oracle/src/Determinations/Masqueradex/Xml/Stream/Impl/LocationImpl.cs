/*
 * Copies a Location's line, column, character offset and both ids once, at construction. The copy
 * keeps those values even if the source location moves on, and the getters only return the stored
 * fields.
 */
namespace Oracle.Determinations.Masqueradex.Xml.Stream.Impl
{
    /// <summary>
    /// Immutable copy of a Location. Empty reports -1 for the numbers and null for the ids.
    /// </summary>
    public class LocationImpl : Location
    {
        /// <summary>
        /// A shared instance for when no position is known; because it is immutable, one copy
        /// serves every caller.
        /// </summary>
        public static readonly LocationImpl Empty = new LocationImpl();

        private readonly int lineNumber;
        private readonly int columnNumber;
        private readonly int characterOffset;
        private readonly string publicId;
        private readonly string systemId;

        /// <summary>
        /// The numbers are set to -1 because their default would be 0; the ids keep their default
        /// of null.
        /// </summary>
        private LocationImpl()
        {
            lineNumber = -1;
            columnNumber = -1;
            characterOffset = -1;
        }

        /// <summary>
        /// Each value is read once; a null location throws NullReferenceException on the first
        /// call.
        /// </summary>
        public LocationImpl(Location location)
        {
            lineNumber = location.GetLineNumber();
            columnNumber = location.GetColumnNumber();
            characterOffset = location.GetCharacterOffset();
            publicId = location.GetPublicId();
            systemId = location.GetSystemId();
        }

        public int GetLineNumber()
        {
            return lineNumber;
        }

        public int GetColumnNumber()
        {
            return columnNumber;
        }

        public int GetCharacterOffset()
        {
            return characterOffset;
        }

        public string GetPublicId()
        {
            return publicId;
        }

        public string GetSystemId()
        {
            return systemId;
        }
    }
}
