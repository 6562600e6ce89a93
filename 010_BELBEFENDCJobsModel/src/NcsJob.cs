/*
 * A serializable Job holding the same external details as NcsDssJobMetaData, plus a period number.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    [Serializable]

    public class NcsJob : Job
    {
        public string ExternalJobId { get; set; }

        public string TouchpointId { get; set; }

        public DateTime ExternalTimestamp { get; set; }

        public string ReportFileName { get; set; }

        public string DssContainer { get; set; }

        public DateTime ReportEndDate { get; set; }

        /// <summary>
        /// Has no counterpart in NcsDssJobMetaData.
        /// </summary>
        public int Period { get; set; }
    }
}
