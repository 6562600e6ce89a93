/*
 * Carries an API name, a process string and an on/off flag.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class ApiAvailabilityDto
    {
        public string ApiName { get; set; }
        public string Process { get; set; }
        public bool Enabled { get; set; }
    }
}
