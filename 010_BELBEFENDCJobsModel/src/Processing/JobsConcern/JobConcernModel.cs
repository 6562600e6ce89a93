/*
 * A lookup row adding a file name, a nullable last-success date and its period as text, plus a
 * container grouping such rows in Jobs.
 */
using System;

namespace BELBEFEN.DC.Jobs.Model.Processing.JobsConcern
{
    public class JobConcernLookupModel : ProcessingLookupModelBase
    {
        public string FileName { get; set; }

        public DateTime? LastSuccessfulSubmission { get; set; }

        public string PeriodOfLastSuccessfulSubmission { get; set; }
    }

    public class JobConcernModel : ProcessingModelBase<JobConcernLookupModel>
    {
    }
}
