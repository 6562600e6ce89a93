/*
 * Plain data holder for one URL string, with no validation or behaviour.
 */
namespace BELBEFEN.DC.ILR.Desktop.Models
{
    public class ApplicationVersionLocation
    {
        public string Url { get; set; }
    }
}
