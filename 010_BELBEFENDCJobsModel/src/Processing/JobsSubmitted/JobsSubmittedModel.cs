/*
 * Container whose Jobs map groups JobSubmittedLookupModel rows in lists.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.JobsSubmitted
{
    public class JobsSubmittedModel : ProcessingModelBase<JobSubmittedLookupModel>
    {
    }
}
