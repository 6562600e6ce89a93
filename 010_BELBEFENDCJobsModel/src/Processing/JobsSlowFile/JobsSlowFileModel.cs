/*
 * Container whose Jobs map groups JobSlowFileLookupModel rows in lists.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.JobsSlowFile
{
    public class JobsSlowFileModel : ProcessingModelBase<JobSlowFileLookupModel>
    {
    }
}
