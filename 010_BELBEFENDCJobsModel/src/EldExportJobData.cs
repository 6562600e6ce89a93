/*
 * A Job recording an export's file name, storage reference, exported and deselected learner
 * counts, and collection year.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class EldExportJobData : Job
    {
        public string FileName { get; set; }

        public string StorageReference { get; set; }

        public int? LearnersExportedCount { get; set; }

        public int? DeselectedLearnersCount { get; set; }

        public int CollectionYear { get; set; }
    }
}
