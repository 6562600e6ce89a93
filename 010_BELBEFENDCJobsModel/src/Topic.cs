/*
 * A topic within a collection that implements ITopicTaskCommon, with its order, stage,
 * subscription, enabled state, update details and list of tasks.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class Topic : Interfaces.ITopicTaskCommon
    {
        public int TopicId { get; set; }

        public int? CollectionYear { get; set; }

        public string CollectionTypeDisplayName { get; set; }

        public string TopicName { get; set; }

        public string SubscriptionName { get; set; }

        public string CollectionName { get; set; }

        public string Stage { get; set; }

        public int TopicOrder { get; set; }

        public DateTime LastUpdatedOn { get; set; }

        /// <summary>
        /// A display string kept beside LastUpdatedOn; nothing here keeps the two in step.
        /// </summary>
        public string LastUpdatedOnView { get; set; }

        public string LastUpdatedBy { get; set; }

        public bool IsEnabled { get; set; }

        public List<TopicTask> Tasks { get; set; }

        /// <summary>
        /// A stored count, not computed from Tasks, so it has to be set whenever the list changes.
        /// </summary>
        public int CountOfDisabledTasks { get; set; }
    }
}
