/*
 * Identifies a published report by period number, collection id and name, and an optional
 * collection year.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class PublishedReportDto
    {
        public int PeriodNumber { get; set; }

        public int? CollectionYear { get; set; }

        public int CollectionId { get; set; }

        public string CollectionName { get; set; }
    }
}
