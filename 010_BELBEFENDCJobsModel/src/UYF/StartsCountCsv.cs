/*
 * Widest of the learner aim records, adding a funded-start flag, restart text and an original
 * start date to the rate band, completion status and achievement fields.
 */
using System;

namespace BELBEFEN.DC.Jobs.Model.UYF
{
    public class StartsCountCsv
    {
        public string Learner { get; set; }

        public string LearnRefNumber { get; set; }

        public long ULN { get; set; }

        public string LearningAim { get; set; }

        public string LearningAimReference { get; set; }

        public string FundingModel { get; set; }

        public int? StandardCode { get; set; }

        public string StandardTitle { get; set; }

        public string Level { get; set; }

        public string RateBand { get; set; }

        public int CompletionStatus { get; set; }

        /// <summary>
        /// Nullable bool, so it has three states: true, false, or null when unset.
        /// </summary>
        public bool? FundedStart { get; set; }

        public string Restart { get; set; }

        /// <summary>
        /// Nullable, unlike StartDate, which reads DateTime.MinValue when not set.
        /// </summary>
        public DateTime? OriginalStartDate { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime PlannedEndDate { get; set; }

        public DateTime? ActualEndDate { get; set; }

        public DateTime? AchievementDate { get; set; }

        public int? Outcome { get; set; }

        public string ConRefNumber { get; set; }

        public string SOFDescription { get; set; }
    }
}
