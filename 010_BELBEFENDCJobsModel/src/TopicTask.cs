/*
 * A task within a topic that implements ITopicTaskCommon, with its order, display text,
 * description, optional mandatory flag, fund model and update details.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class TopicTask : Interfaces.ITopicTaskCommon
    {
        public int TaskId { get; set; }

        public string TaskName { get; set; }

        public int TaskOrder { get; set; }

        public int? CollectionYear { get; set; }

        public DateTime LastUpdatedOn { get; set; }

        public string LastUpdatedOnView { get; set; }

        public string LastUpdatedBy { get; set; }

        public bool IsEnabled { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public bool? Mandatory { get; set; }

        public string FundModel { get; set; }

        /// <summary>
        /// Points back to the owning Topic, whose Tasks list holds TopicTask items, so a filled-in
        /// pair forms an object cycle.
        /// </summary>
        public Topic Topic { get; set; }
    }
}
