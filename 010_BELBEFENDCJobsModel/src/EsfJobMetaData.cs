/*
 * Ties a job id to a contract reference number and its published date.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class EsfJobMetaData
    {
        public long JobId { get; set; }

        public string ContractReferenceNumber { get; set; }

        public DateTime PublishedDate { get; set; }
    }
}
