/*
 * Gives a schedule's display name, its status text and an optional time when the next run is due.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class JobSchedule
    {
        public string DisplayName { get; set; }

        public string Status { get; set; }

        public DateTime? NextRunDue { get; set; }
    }
}
