/*
 * FCS reference data: contract allocations with their number, delivering UKPRN, funding stream
 * period code and deliverables.
 */
using System.Collections.Generic;

namespace BELBEFEN.DC.ILR.ReportService.Models.ReferenceData.FCS
{
    public class FcsContractAllocation
    {
        public string ContractAllocationNumber { get; set; }

        public int DeliveryUKPRN { get; set; }

        public string FundingStreamPeriodCode { get; set; }

        public List<FcsContractDeliverable> FCSContractDeliverables { get; set; }
    }

    public class FcsContractDeliverable
    {
        /// <summary>
        /// A nullable int, while skills-bootcamp rows hold DeliverableCode as text.
        /// </summary>
        public int? DeliverableCode { get; set; }

        public string DeliverableDescription { get; set; }
    }
}
