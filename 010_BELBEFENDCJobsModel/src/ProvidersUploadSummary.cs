/*
 * Counts of successes and failures from a providers upload, held as long.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class ProvidersUploadSummary
    {
        public long NumberOfSuccess { get; set; }

        public long NumberOfFail { get; set; }
    }
}
