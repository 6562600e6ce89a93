/*
 * Pairs a job id with a Ukprn, both held as long.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.DasMismatch
{
    public class DasPaymentsModel
    {
        public long JobId { get; set; }

        public long Ukprn { get; set; }
    }
}
