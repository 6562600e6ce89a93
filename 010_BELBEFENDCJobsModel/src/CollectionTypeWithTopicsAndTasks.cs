/*
 * Groups collections under one collection type display name, with a status string and a flag for
 * whether the type is year independent.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class CollectionTypeWithTopicsAndTasks
    {
        public string CollectionTypeDisplayName { get; set; }

        public List<CollectionWithTopicsAndTasks> Collections { get; set; }

        public string Status { get; set; }

        public bool IsYearIndependent { get; set; }
    }
}
