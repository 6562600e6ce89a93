/*
 * Contract requiring a read-write enabled flag and an optional collection year.
 */
namespace BELBEFEN.DC.Jobs.Model.Interfaces
{
    public interface ITopicTaskCommon
    {
        bool IsEnabled { get; set; }

        int? CollectionYear { get; set; }
    }
}
