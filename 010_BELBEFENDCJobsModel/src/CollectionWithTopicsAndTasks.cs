/*
 * Describes one collection by name and id, with its list of topics and whether it is open.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class CollectionWithTopicsAndTasks
    {
        public string CollectionName { get; set; }

        public int CollectionId { get; set; }

        public List<Topic> Topics { get; set; }

        public bool IsOpen { get; set; }
    }
}
