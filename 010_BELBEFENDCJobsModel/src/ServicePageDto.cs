/*
 * A page entry pairing a display name with its controller name.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class ServicePageDto
    {
        public string DisplayName { get; set; }

        public string ControllerName { get; set; }
    }
}
