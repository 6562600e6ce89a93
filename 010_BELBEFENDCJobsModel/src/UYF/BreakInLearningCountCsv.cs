/*
 * Per-learner aim record with standard, start, planned end and actual end dates; unlike
 * AchievementsCountCsv it has no achievement date or outcome.
 */
using System;

namespace BELBEFEN.DC.Jobs.Model.UYF
{
    public class BreakInLearningCountCsv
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

        public DateTime StartDate { get; set; }

        public DateTime PlannedEndDate { get; set; }

        /// <summary>
        /// The only nullable date here; StartDate and PlannedEndDate read DateTime.MinValue when
        /// unset.
        /// </summary>
        public DateTime? ActualEndDate { get; set; }

        public string ConRefNumber { get; set; }

        public string SOFDescription { get; set; }
    }
}
