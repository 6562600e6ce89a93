/*
 * Model of the skills-bootcamp funding summary report, with one entry per contract allocation.
 * Each entry holds header details for the provider, the ILR file and the report time, a list of
 * deliverables, and allocation-wide Total and Cumulative decimal lists. Each deliverable holds
 * month labels next to a decimal list per funding category and its Totals; all lists are null
 * until set.
 */
using System;
using System.Collections.Generic;

namespace BELBEFEN.DC.ILR.ReportService.Reports.Funding.FundingSummary.SkillsBootcamp.Model
{
    public class SkillsBootcampFundingSummaryReportModel
    {
        public List<SkillsBootcampContractAllocationModel> ContractAllocations { get; set; }
    }

    public class SkillsBootcampContractAllocationModel
    {
        public string ProviderName { get; set; }

        public int Ukprn { get; set; }

        public string ContractAllocationNumber { get; set; }

        public int AcademicYear { get; set; }

        public string IlrFile { get; set; }

        public DateTime LastIlrFileUpdate { get; set; }

        /// <summary>
        /// Same name as ICollectionDetails.FilePreparationDate, while LastIlrFileUpdate matches the
        /// report context's property.
        /// </summary>
        public DateTime FilePreparationDate { get; set; }

        public DateTime ReportGeneratedAt { get; set; }

        public List<SkillsBootcampContractAllocationDeliverableModel> Deliverables { get; set; }

        public List<decimal> Total { get; set; }

        public List<decimal> Cumulative { get; set; }
    }

    public class SkillsBootcampContractAllocationDeliverableModel
    {
        public string ConRefNumber { get; set; }

        public string Title { get; set; }

        public List<string> Months { get; set; }

        public List<decimal> FullyFunded { get; set; }

        public List<decimal> CoInvestedSME { get; set; }

        public List<decimal> CoInvestedLarge { get; set; }

        public List<decimal> Totals { get; set; }
    }
}
