/*
 * Carries a version check outcome: two update flags, a reference version number and a URL.
 */
namespace BELBEFEN.DC.ILR.Desktop.Models
{
    public class ApplicationVersionResult
    {
        /// <summary>
        /// Nullable, so it is null until assigned.
        /// </summary>
        public bool? NewApplicationVersion { get; set; }

        public bool NewReferenceVersion { get; set; }

        public int ReferenceVersionNumber { get; set;}

        public string Url { get; set; }
    }
}
