/*
 * One report submission entry: id, collection name, UTC creation time, creator, submitted file,
 * status text and the resulting report file.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class ReportSubmission
    {
        public int Id { get; set; }

        public string CollectionName { get; set; }

        public DateTime DateTimeCreatedUTC { get; set; }

        public string CreatedBy { get; set; }

        public string SubmissionFile { get; set; }

        public string Status { get; set; }

        public string ReportFile { get; set; }
    }
}
