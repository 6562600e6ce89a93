/*
 * Declares a failure lookup row and its container; both DateTime fields are non-nullable, so unset
 * values read as DateTime.MinValue rather than null.
 */
using System;

namespace BELBEFEN.DC.Jobs.Model.Processing.JobsFailedCurrentPeriod
{
    public class JobsFailedCurrentPeriodLookupModel : ProcessingLookupModelBase
    {
        public string FileName { get; set; }

        public DateTime DateTimeOfFailure { get; set; }

        public DateTime ProcessingTimeBeforeFailure { get; set; }
    }

    public class JobsFailedCurrentPeriodModel : ProcessingModelBase<JobsFailedCurrentPeriodLookupModel>
    {
    }
}
