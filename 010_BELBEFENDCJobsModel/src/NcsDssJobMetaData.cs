/*
 * External job details for a report run: external id and timestamp, touchpoint, container name,
 * report file name and report end date.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class NcsDssJobMetaData
    {
        public string ExternalJobId { get; set; }

        public string TouchpointId { get; set; }

        public DateTime ExternalTimestamp { get; set; }

        public string DssContainer { get; set; }

        public string ReportFileName { get; set; }

        public DateTime ReportEndDate { get; set; }
    }
}
