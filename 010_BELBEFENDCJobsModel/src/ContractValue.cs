/*
 * Carries contract figures for one master contract: its contract list, current version, total
 * allocation, and year-to-date funding split into ILR and EAS amounts.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class ContractValue
    {
        public List<string> Contracts { get; set; }

        public string MasterContractNumber { get; set; }

        /// <summary>
        /// Held as a nullable byte, so only versions from 0 to 255 fit.
        /// </summary>
        public byte? CurrentContractVersion { get; set; }

        public decimal? TotalAllocationValue { get; set; }

        public decimal? ILRYTDFunding { get; set; }

        public decimal? EASYTDFunding { get; set; }
    }
}
