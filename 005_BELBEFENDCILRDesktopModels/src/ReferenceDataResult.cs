/*
 * Holds whether reference data is the latest, plus its version number.
 */
namespace BELBEFEN.DC.ILR.Desktop.Models
{
    public class ReferenceDataResult
    {
        public bool IsLatest { get; set; }

        public int VersionNumber { get; set; }
    }
}
