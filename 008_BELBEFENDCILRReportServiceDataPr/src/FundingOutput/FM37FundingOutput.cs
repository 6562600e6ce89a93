/*
 * Plain data classes that hold the FM37 funding output read from JSON. A global object lists
 * learners, each learner lists learning deliveries, and each delivery carries one set of
 * calculated values plus a list of earnings entries with twelve period amounts each. There is no
 * behaviour. Every list starts null and every value type is nullable, so anything the JSON omits
 * stays null rather than becoming zero, false or a default date. The ReportService.Models.Fm37
 * namespace declares classes with the same names and members.
 */
using System;
using System.Collections.Generic;

namespace BELBEFEN.DC.ILR.FundingService.FM37.FundingOutput.Model.Output
{
    /// <summary>The FM37 funding output as the funding service stores it in the file store (JSON).</summary>
    public class FM37Global
    {
        /// <summary>
        /// Nothing initialises this, so it is null until set and callers must check before
        /// enumerating.
        /// </summary>
        public List<FM37Learner> Learners { get; set; }
    }

    public class FM37Learner
    {
        public string LearnRefNumber { get; set; }

        public List<LearningDelivery> LearningDeliveries { get; set; }
    }

    public class LearningDelivery
    {
        /// <summary>
        /// A plain int, so a delivery whose JSON has no sequence number reads as 0, unlike the
        /// nullable values further down.
        /// </summary>
        public int AimSeqNumber { get; set; }

        public LearningDeliveryValue LearningDeliveryValue { get; set; }

        /// <summary>
        /// Null until set; one delivery may hold several entries, each told apart by its
        /// EarningsCode.
        /// </summary>
        public List<LearningDeliveryEarnings> LearningDeliveryEarnings { get; set; }
    }

    public class LearningDeliveryEarnings
    {
        public string EarningsCode { get; set; }

        /// <summary>
        /// May be null even when the earnings entry exists, so readers must check before taking a
        /// period.
        /// </summary>
        public LearningDeliveryEarningsPeriodisedValue LearningDeliveryEarningsPeriodisedValue { get; set; }
    }

    public class LearningDeliveryEarningsPeriodisedValue
    {
        /// <summary>
        /// Period1 to Period12 are separate properties rather than an array, so code that sums them
        /// has to name each one; a null period means no value was given, which is not the same as
        /// 0.
        /// </summary>
        public decimal? Period1 { get; set; }

        public decimal? Period2 { get; set; }

        public decimal? Period3 { get; set; }

        public decimal? Period4 { get; set; }

        public decimal? Period5 { get; set; }

        public decimal? Period6 { get; set; }

        public decimal? Period7 { get; set; }

        public decimal? Period8 { get; set; }

        public decimal? Period9 { get; set; }

        public decimal? Period10 { get; set; }

        public decimal? Period11 { get; set; }

        public decimal? Period12 { get; set; }
    }

    /// <summary>
    /// Flat set of calculated values for one delivery: codes and identifiers are strings, amounts
    /// and percentages decimals, day counts ints, flags bools and dates DateTime, all nullable.
    /// </summary>
    public class LearningDeliveryValue
    {
        public int? ActualDaysIL { get; set; }

        public decimal? AimValue { get; set; }

        public int? CalcMethod { get; set; }

        public bool? Completed { get; set; }

        public bool? EligibleForFunding { get; set; }

        public string FundLine { get; set; }

        public bool? LearnDelEarliestQualAimForContract { get; set; }

        public DateTime? LearnDelAdjProgStartDate { get; set; }

        public string LearnDelApplicEmpCode { get; set; }

        public DateTime? LearnDelApplicEmpDate { get; set; }

        public bool? LearnDelApplicSelfEmpInd { get; set; }

        public DateTime? LearnDelCompEarningsApplicDate { get; set; }

        public decimal? LearnDelCompEarningsPct { get; set; }

        public decimal? LearnDelCompEarningsPctStage1 { get; set; }

        public decimal? LearnDelEmpCoInvestContrib { get; set; }

        public decimal? LearnDelBELBEFENContribPct { get; set; }

        public string LearnDelFCSContractAllocationNumber { get; set; }

        public string LearnDelFCSDeliverableCode { get; set; }

        public string LearnDelFCSDeliverableDesc { get; set; }

        public string LearnDelFCSUoPCode { get; set; }

        public string LearnDelFSPDelCat { get; set; }

        public string LearnDelFundOrgCode { get; set; }

        public DateTime? LearnDelLatestOutcomeDate { get; set; }

        public bool? LearnDelLearnCompComplCriteriaMet { get; set; }

        public DateTime? LearnDelMidTrainEarningsApplicDate { get; set; }

        public decimal? LearnDelMidTrainEarningsStage1 { get; set; }

        public decimal? LearnDelMidTrainingEarningsPct { get; set; }

        public bool? LearnDelNonLearnCompCriteriaMet { get; set; }

        public bool? LearnDelNonLearnStartCriteriaMet { get; set; }

        public DateTime? LearnDelOutcomeEarningsApplicDate { get; set; }

        public decimal? LearnDelOutcomeEarningsPct { get; set; }

        public decimal? LearnDelOutcomeEarningsStage1 { get; set; }

        public bool? LearnDelSmallMedEmp { get; set; }

        public DateTime? LearnDelStartEarningsApplicDate { get; set; }

        public decimal? LearnDelStartEarningsPct { get; set; }

        public decimal? LearnDelStartEarningsStage1 { get; set; }

        public int? LearnDelStartThresholdDays { get; set; }

        public decimal? LearnDelUnitCost { get; set; }

        public bool? OutcomeSuccessful { get; set; }

        public int? PlannedTotalDaysIL { get; set; }
    }
}
