/*
 * Declares a returned-submission lookup row and its container; the submission date defaults to
 * DateTime.MinValue, and ProcessingTime is a plain long.
 */
using System;

namespace BELBEFEN.DC.Jobs.Model.Processing.ProvidersReturned
{
    public class ProvidersReturnedCurrentPeriodLookupModel : ProcessingLookupModelBase
    {
        public string FileName { get; set; }

        public DateTime DateTimeSubmission { get; set; }

        public long ProcessingTime { get; set; }
    }

    public class ProvidersReturnedCurrentPeriodModel : ProcessingModelBase<ProvidersReturnedCurrentPeriodLookupModel>
    {
    }
}
