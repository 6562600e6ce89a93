/*
 * Per-learner aim record matching AchievementsCountCsv field for field, plus a RateBand string.
 */
using System;

namespace BELBEFEN.DC.Jobs.Model.UYF
{
    public class CompletionsCountCsv
    {
        public string Learner { get; set; }

        public string LearnRefNumber { get; set; }

        /// <summary>
        /// ULN is a non-nullable long, so an unset value is 0.
        /// </summary>
        public long ULN { get; set; }

        public string LearningAim { get; set; }

        public string LearningAimReference { get; set; }

        public string FundingModel { get; set; }

        /// <summary>
        /// Nullable, so a record without a standard code holds null rather than 0.
        /// </summary>
        public int? StandardCode { get; set; }

        public string StandardTitle { get; set; }

        public string Level { get; set; }

        public string RateBand { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime PlannedEndDate { get; set; }

        /// <summary>
        /// ActualEndDate, AchievementDate and Outcome are nullable, and each can be null
        /// independently.
        /// </summary>
        public DateTime? ActualEndDate { get; set; }

        public DateTime? AchievementDate { get; set; }

        public int? Outcome { get; set; }

        public string ConRefNumber { get; set; }

        public string SOFDescription { get; set; }
    }
}
