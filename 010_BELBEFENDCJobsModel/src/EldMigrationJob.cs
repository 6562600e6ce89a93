/*
 * A Job carrying the learner ULN values to migrate, held as longs.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class EldMigrationJob : Job
    {
        public IEnumerable<long> LearnerUlns { get; set; }
    }
}
