/*
 * Lookup row adding a waiting-jobs value kept as a string.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.JobsQueued
{
    public class JobQueuedLookupModel : ProcessingLookupModelBase
    {
        public string JobsWaiting { get; set; }
    }
}
