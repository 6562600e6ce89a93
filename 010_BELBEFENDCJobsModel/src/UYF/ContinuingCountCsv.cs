/*
 * Per-learner aim record with a rate band and an int CompletionStatus; it carries start and
 * planned end dates but no actual end, achievement or outcome fields.
 */
using System;

namespace BELBEFEN.DC.Jobs.Model.UYF
{
    public class ContinuingCountCsv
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

        /// <summary>
        /// Non-nullable int, so an unset status reads as 0.
        /// </summary>
        public int CompletionStatus { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime PlannedEndDate { get; set; }

        public string ConRefNumber { get; set; }

        public string SOFDescription { get; set; }
    }
}
