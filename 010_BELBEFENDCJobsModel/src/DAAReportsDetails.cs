/*
 * Holds one row of allocation report data for a provider: identifiers, contract type and status, a
 * contract value per area, totals and counts across devolved and non-devolved allocations, and a
 * comparison with the previous allocation. Every amount is a non-nullable decimal, so a missing
 * figure reads as zero rather than null.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class DAAReportsDetails
    {
        /// <summary>
        /// Held as int, while most other models here hold Ukprn as long.
        /// </summary>
        public int ProviderUKPRN { get; set; }

        public string UniqueUKPRN { get; set; }

        public string ContractType { get; set; }

        public string ContractStatus { get; set; }

        public decimal BELBEFENAllocation { get; set; }

        public long NineSeries { get; set; }

        public string MCAName { get; set; }

        public string ProviderName { get; set; }

        public string TheCodeDisplayed { get; set; }

        public decimal ContractValue { get; set; }

        public decimal BELBEFENContractValue { get; set; }

        public decimal CPContractValue { get; set; }

        /// <summary>
        /// From here down to WarksContractValue, each field holds the contract value for one area
        /// code. A provider with no contract in an area keeps the default of zero.
        /// </summary>
        public decimal LondonContractValue { get; set; }

        public decimal GMContractValue { get; set; }

        public decimal LCRContractValue { get; set; }

        public decimal TVContractValue { get; set; }

        public decimal WEContractValue { get; set; }

        public decimal WMContractValue { get; set; }

        public decimal NTContractValue { get; set; }

        public decimal WYContractValue { get; set; }

        public decimal SYMContractValue { get; set; }

        public decimal EMCContractValue { get; set; }

        public decimal BucksContractValue { get; set; }

        public decimal SurreyContractValue { get; set; }

        public decimal YNYContractValue { get; set; }

        public decimal CornwallContractValue { get; set; }

        public decimal GLCContractValue { get; set; }

        public decimal HEYContractValue { get; set; }

        public decimal DTCContractValue { get; set; }

        public decimal LCContractValue { get; set; }

        public decimal WarksContractValue { get; set; }

        // Total Devolved AEB
        public decimal TotalDevolvedAEBAllocations { get; set; }

        // Total Devolved & Non-Devolved AEB
        public decimal TotalDevolvedAndNonDevolvedAEB { get; set; }

        // No. of MCA Allocations
        public int NumberOfMCAAllocations { get; set; }

        // No. of MCA + BELBEFEN Allocations
        public int NumberOfMCAAndBELBEFENAllocations { get; set; }

        // Allocation (Previous)
        public decimal AllocationPrevious { get; set; }

        /// <summary>
        /// Held as int, unlike the decimal allocation fields, so this change can only carry whole
        /// numbers.
        /// </summary>
        public int TotalASFChangeCurrentToPrevious { get; set; }

        /// <summary>
        /// Held apart from the absolute change above; nothing in this class derives it from
        /// AllocationPrevious or the current values.
        /// </summary>
        public decimal ASFChangePercentageCurrentVsPrevious { get; set; }
    }
}
