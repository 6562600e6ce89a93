/*
 * Lookup row adding a single FailedToday value kept as a string.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.JobsFailedToday
{
    public class JobFailedTodayLookupModel : ProcessingLookupModelBase
    {
        public string FailedToday { get; set; }
    }
}
