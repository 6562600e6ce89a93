/*
 * Container whose Jobs map groups JobProcessingLookupModel rows in lists.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.JobsProcessing
{
    public class JobsProcessingModel : ProcessingModelBase<JobProcessingLookupModel>
    {
    }
}
