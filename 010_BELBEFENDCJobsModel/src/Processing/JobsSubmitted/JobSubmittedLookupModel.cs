/*
 * Lookup row adding a submitted-jobs count held as a string.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.JobsSubmitted
{
    public class JobSubmittedLookupModel : ProcessingLookupModelBase
    {
        public string JobsSubmittedCount { get; set; }
    }
}
