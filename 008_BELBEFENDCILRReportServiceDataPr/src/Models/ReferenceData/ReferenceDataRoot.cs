/*
 * Holds the reference lists that reports draw on, organisations and FCS contract allocations, both
 * null until set.
 */
using System.Collections.Generic;
using BELBEFEN.DC.ILR.ReportService.Models.ReferenceData.FCS;
using BELBEFEN.DC.ILR.ReportService.Models.ReferenceData.Organisations;

namespace BELBEFEN.DC.ILR.ReportService.Models.ReferenceData
{
    public class ReferenceDataRoot
    {
        public List<Organisation> Organisations { get; set; }

        public List<FcsContractAllocation> FCSContractAllocations { get; set; }
    }
}
