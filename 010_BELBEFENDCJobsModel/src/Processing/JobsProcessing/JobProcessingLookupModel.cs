/*
 * Lookup row holding four job counts as strings, so summing or comparing them needs parsing first.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.JobsProcessing
{
    public class JobProcessingLookupModel : ProcessingLookupModelBase
    {
        public string ProcessingJobCount { get; set; }

        public string SubmissionJobCount { get; set; }

        public string PeriodEndJobCount { get; set; }

        public string ReferenceDataJobCount { get; set; }
    }
}
