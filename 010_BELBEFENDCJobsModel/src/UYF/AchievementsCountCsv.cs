/*
 * Flat per-learner aim record with standard, dates, outcome, contract reference and funding source
 * description.
 */
using System;

namespace BELBEFEN.DC.Jobs.Model.UYF
{
    public class AchievementsCountCsv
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

        /// <summary>
        /// StartDate and PlannedEndDate are non-nullable, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime StartDate { get; set; }

        public DateTime PlannedEndDate { get; set; }

        /// <summary>
        /// Nullable, unlike the two dates above, so a missing value can be stored as null.
        /// </summary>
        public DateTime? ActualEndDate { get; set; }

        public DateTime? AchievementDate { get; set; }

        public int? Outcome { get; set; }

        public string ConRefNumber { get; set; }

        public string SOFDescription { get; set; }
    }
}
