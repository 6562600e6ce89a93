/*
 * Ties a job id to the learner ULN values it covers, held as longs.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class EldMigrationJobMetaData
    {
        public long JobId { get; set; }

        public IEnumerable<long> LearnerUlns { get; set; }
    }
}
