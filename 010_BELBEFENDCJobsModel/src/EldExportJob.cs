/*
 * A Job carrying the learner ids, file name and deselected-learner count for an export.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class EldExportJob : Job
    {
        public IEnumerable<int> LearnerIds { get; set; }

        public string Filename { get; set; }

        public int? DeselectedLearnersCount { get; set; }
    }
}
