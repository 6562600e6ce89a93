/*
 * Export settings keyed by job id: file name, selected learner ids and deselected-learner count.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class EldExportJobMetaData
    {
        public long JobId { get; set; }

        public string Filename { get; set; }

        public int? DeselectedLearnersCount { get; set; }

        public IEnumerable<int> LearnerIds { get; set; }
    }
}
