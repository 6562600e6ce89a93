/*
 * Pairs a job identifier with a provider Ukprn, both held as long.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class JobAndUkPrnDto
    {
        public long JobId { get; set; }

        public long Ukprn { get; set; }
    }
}
