/*
 * Counts of valid and invalid learners, kept as two separate integer totals.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class ILRLearners
    {
        public int ValidLearnersCount { get; set; }

        public int InvalidLearnersCount { get; set; }
    }
}
