/*
 * Report-side twin of the database's skills-bootcamp funding row, with the same members, so rows
 * read through EF can be copied across field by field.
 */
namespace BELBEFEN.DC.ILR.ReportService.Models.SkillsBootcamp
{
    /// <summary>One skills-bootcamp funding line as the report uses it.</summary>
    public class SkillsBootcampFundingData
    {
        public int AcademicYear { get; set; }

        public int UKPRN { get; set; }

        public string CollectionType { get; set; }

        public string CollectionReturnCode { get; set; }

        public string LearnRefNumber { get; set; }

        /// <summary>
        /// Non-nullable int, so it is 0 when unset.
        /// </summary>
        public int AimSeqNumber { get; set; }

        public string ConRefNumber { get; set; }

        public string EarningsCode { get; set; }

        public string ContractAllocationNumber { get; set; }

        /// <summary>
        /// A string here, while FcsContractDeliverable.DeliverableCode is int?, so matching the two
        /// needs a conversion.
        /// </summary>
        public string DeliverableCode { get; set; }

        public decimal? LearnDelBELBEFENContribPct { get; set; }

        /// <summary>
        /// Period_1 to Period_12 use underscores, unlike Period1 to Period12 in the FM37 models.
        /// </summary>
        public decimal? Period_1 { get; set; }

        public decimal? Period_2 { get; set; }

        public decimal? Period_3 { get; set; }

        public decimal? Period_4 { get; set; }

        public decimal? Period_5 { get; set; }

        public decimal? Period_6 { get; set; }

        public decimal? Period_7 { get; set; }

        public decimal? Period_8 { get; set; }

        public decimal? Period_9 { get; set; }

        public decimal? Period_10 { get; set; }

        public decimal? Period_11 { get; set; }

        public decimal? Period_12 { get; set; }
    }
}
