/*
 * Wraps one ApplicationVersionResult, which stays null unless assigned.
 */
namespace BELBEFEN.DC.ILR.Desktop.Models
{
    public class VersionMessage
    {
        public ApplicationVersionResult ApplicationVersion { get; set; }
    }
}
