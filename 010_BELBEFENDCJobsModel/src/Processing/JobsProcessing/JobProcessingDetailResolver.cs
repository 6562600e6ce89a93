/*
 * A lookup row with a file name and a fractional processing time, plus the container grouping such
 * rows in Jobs.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.JobsProcessing
{
    public class JobProcessingDetailLookupModel : ProcessingLookupModelBase
    {
        public string FileName { get; set; }

        public double ProcessingTimeSeconds { get; set; }
    }

    public class JobProcessingDetailModel : ProcessingModelBase<JobProcessingDetailLookupModel>
    {
    }
}
