/*
 * Fields shared by every lookup row: a nullable year, Ukprn, provider name, an int job id and a
 * submission number.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing
{
    public abstract class ProcessingLookupModelBase
    {
        public int? CollectionYear { get; set; }

        public long Ukprn { get; set; }

        public string ProviderName { get; set; }

        public int JobId { get; set; }

        public long SubmissionNumber { get; set; }
    }
}
