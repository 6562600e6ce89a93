/*
 * Contract figures for one allocation number: contract date strings, an optional total allocation
 * and optional contract-to-date funding.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class SkillsBootcampValues
    {
        public string ContractAllocationNumber { get; set; }

        public List<string> ContractDates { get; set; }

        public decimal? TotalAllocationValue { get; set; }

        public decimal? ContractToDateFunding { get; set; }
    }
}
