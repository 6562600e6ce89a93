/*
 * Pairs a provider's UkPrn with the identifier of its submission job.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class DASSubmission
    {
        public int UkPrn { get; set; }

        public long JobId { get; set; }
    }
}
