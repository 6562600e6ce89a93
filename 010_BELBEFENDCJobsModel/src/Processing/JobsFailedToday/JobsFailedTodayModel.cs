/*
 * Container whose Jobs map groups JobFailedTodayLookupModel rows in lists.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.JobsFailedToday
{
    public class JobsFailedTodayModel : ProcessingModelBase<JobFailedTodayLookupModel>
    {
    }
}
