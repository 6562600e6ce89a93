/*
 * Defines when a collection's job runs through optional minute, hour, day-of-month, month and
 * day-of-week parts. It also holds enabled, paused and run-once flags, the last execution time,
 * and who last updated the schedule and when.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class Schedule
    {
        public long Id { get; set; }

        public string CollectionName { get; set; }

        public bool Enabled { get; set; }

        public bool? MinuteIsCadence { get; set; }

        public int? Minute { get; set; }

        public int? Hour { get; set; }

        public int? DayOfTheMonth { get; set; }

        public int? Month { get; set; }

        public int? DayOfTheWeek { get; set; }

        public int CollectionId { get; set; }

        public bool ExecuteOnceOnly { get; set; }

        public DateTime? LastExecuteDateTime { get; set; }

        public bool Paused { get; set; }

        public DateTime? LastUpdatedOn { get; set; }

        public string LastUpdatedBy { get; set; }
    }
}
