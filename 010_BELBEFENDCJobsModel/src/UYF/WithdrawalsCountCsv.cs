/*
 * Per-learner aim record with a rate band, a nullable funded-start flag, an outcome and a
 * WithdrawalReason code.
 */
using System;

namespace BELBEFEN.DC.Jobs.Model.UYF
{
    public class WithdrawalsCountCsv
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

        public bool? FundedStart { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime PlannedEndDate { get; set; }

        /// <summary>
        /// Nullable, while StartDate and PlannedEndDate read DateTime.MinValue when unset.
        /// </summary>
        public DateTime? ActualEndDate { get; set; }

        public int? Outcome { get; set; }

        /// <summary>
        /// Non-nullable int, so an unset reason is 0, unlike the nullable Outcome above.
        /// </summary>
        public int WithdrawalReason { get; set; }

        public string ConRefNumber { get; set; }

        public string SOFDescription { get; set; }
    }
}
