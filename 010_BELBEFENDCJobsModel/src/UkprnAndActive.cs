/*
 * Pairs a provider Ukprn with whether it is active.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class UkprnAndActive
    {
        public long Ukprn { get; set; }

        public bool IsActive { get; set; }
    }
}
