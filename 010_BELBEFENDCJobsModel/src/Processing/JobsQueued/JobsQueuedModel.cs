/*
 * Container whose Jobs map groups JobQueuedLookupModel rows in lists.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.JobsQueued
{
    public class JobsQueuedModel : ProcessingModelBase<JobQueuedLookupModel>
    {
    }
}
