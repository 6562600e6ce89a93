/*
 * Reference data pairing a provider's UKPRN with its name.
 */
namespace BELBEFEN.DC.ILR.ReportService.Models.ReferenceData.Organisations
{
    public class Organisation
    {
        public int UKPRN { get; set; }

        public string Name { get; set; }
    }
}
