/*
 * Job id, Ukprn, period number and a collection year that cannot be null.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.DasMismatch
{
    public class SuccessfulIlrModel
    {
        public long JobId { get; set; }

        public long Ukprn { get; set; }

        public int PeriodNumber { get; set; }

        public int CollectionYear { get; set; }
    }
}
