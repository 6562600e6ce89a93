/*
 * Links a provider Ukprn to an area short code and a name.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class OrgAreaDetails
    {
        public long Ukprn { get; set; }

        public string McaglashortCode { get; set; }

        public string Name { get; set; }
    }
}
