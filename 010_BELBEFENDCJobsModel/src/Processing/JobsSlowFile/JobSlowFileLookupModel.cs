/*
 * Lookup row adding a file name and a job count held as text.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.JobsSlowFile
{
    public class JobSlowFileLookupModel : ProcessingLookupModelBase
    {
        public string FileName { get; set; }

        public string ProcessingJobCount { get; set; }
    }
}
