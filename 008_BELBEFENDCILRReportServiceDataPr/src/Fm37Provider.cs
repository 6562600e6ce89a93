/*
 * Turns the FM37 funding output into the report service's own FM37 model. ProvideAsync fetches the
 * funding-output global through the inherited generic ProvideAsync, using the context's FM37
 * output key and container. It then hands the global to a chain of private mappers: global to
 * learners, learner to learning deliveries, and delivery to its value block and earnings, with
 * each earnings entry carrying twelve periodised values. Each mapper builds a new report-model
 * object and copies fields one for one. The type aliases in the using block keep the
 * funding-output classes apart from the same-named report-model classes in Models.Fm37.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BELBEFEN.DC.ILR.ReportService.Data.Providers.Abstract;
using BELBEFEN.DC.ILR.ReportService.Models.Fm37;
using BELBEFEN.DC.ILR.ReportService.Models.Interface;
using BELBEFEN.DC.ILR.ReportService.Service.Interface;
using BELBEFEN.DC.FileService.Interface;
using BELBEFEN.DC.ILR.ReportService.Models.Abstract;
using BELBEFEN.DC.Logging.Interfaces;
using BELBEFEN.DC.Serialization.Interfaces;
using FM37Learner = BELBEFEN.DC.ILR.FundingService.FM37.FundingOutput.Model.Output.FM37Learner;
using FM37Global = BELBEFEN.DC.ILR.FundingService.FM37.FundingOutput.Model.Output.FM37Global;
using LearningDelivery = BELBEFEN.DC.ILR.FundingService.FM37.FundingOutput.Model.Output.LearningDelivery;
using LearningDeliveryEarnings = BELBEFEN.DC.ILR.FundingService.FM37.FundingOutput.Model.Output.LearningDeliveryEarnings;

namespace BELBEFEN.DC.ILR.ReportService.Data.Providers
{
    /// <summary>
    /// The provider's result is typed as object, so callers must cast it to Models.Fm37.FM37Global
    /// before use.
    /// </summary>
    public class Fm37Provider : AbstractFileServiceProvider, IExternalDataProvider
    {
        /// <summary>
        /// Passes the file service, JSON serialization service and logger straight to the base
        /// class; this class holds no state of its own.
        /// </summary>
        public Fm37Provider(IFileService fileService, IJsonSerializationService serializationService, ILogger logger)
            : base(fileService, serializationService, logger)
        {
        }

        /// <summary>
        /// Implements the untyped provider contract by delegating the read to the inherited generic
        /// ProvideAsync and then mapping. The cancellation token reaches only the read, not the
        /// mapping.
        /// </summary>
        public async Task<object> ProvideAsync(IReportServiceContext reportServiceContext, CancellationToken cancellationToken)
        {
            // The 'as' cast yields null if the inherited call returns something other than the
            // funding-output FM37Global. MapFm37Global needs a non-null argument, because it reads
            // Learners directly.
            var fm37Global = await ProvideAsync<FM37Global>(reportServiceContext.FundingFM37OutputKey, reportServiceContext.Container, cancellationToken) as FM37Global;

            return MapFm37Global(fm37Global);
        }

        /// <summary>
        /// Top of the mapping chain; the learner list is the only thing carried over from the
        /// global.
        /// </summary>
        private Models.Fm37.FM37Global MapFm37Global(FM37Global fm37Global)
        {
            // A null Learners list stays null in the result rather than becoming an empty list,
            // and an empty list maps to an empty list. Select with a method group calls
            // MapFm37Learner once per learner, in source order.
            return new Models.Fm37.FM37Global()
            {
                Learners = fm37Global.Learners?
                    .Select(MapFm37Learner).ToList()
            };
        }

        /// <summary>
        /// Copies the learner reference number and maps each learning delivery; a null delivery
        /// list stays null.
        /// </summary>
        private Models.Fm37.FM37Learner MapFm37Learner(FM37Learner fm37Learner)
        {
            return new Models.Fm37.FM37Learner()
            {
                LearnRefNumber = fm37Learner.LearnRefNumber,
                LearningDeliveries = fm37Learner.LearningDeliveries?.Select(MapFm37LearningDelivery).ToList()
            };
        }

        /// <summary>
        /// Maps one learning delivery: AimSeqNumber is copied, the value block is always mapped,
        /// and earnings are mapped only when their list is non-null.
        /// </summary>
        private Models.Fm37.LearningDelivery MapFm37LearningDelivery(LearningDelivery fm37LearningDelivery)
        {
            // LearningDeliveryValue is passed on without a null check, so the source delivery must
            // carry one. Earnings use the null-conditional operator, so a delivery with no
            // earnings list keeps a null list.
            return new Models.Fm37.LearningDelivery
            {
                AimSeqNumber = fm37LearningDelivery.AimSeqNumber,
                LearningDeliveryValue = MapFm37LearningDeliveryValue(fm37LearningDelivery.LearningDeliveryValue),
                LearningDeliveryEarnings = fm37LearningDelivery.LearningDeliveryEarnings?.Select(MapFm37LearningDeliveryEarnings).ToList()
            };
        }

        /// <summary>
        /// Field-by-field copy of the delivery's funding attributes. The parameter type is fully
        /// qualified because no alias covers it above. A new field on either side needs a matching
        /// line here.
        /// </summary>
        private Models.Fm37.LearningDeliveryValue MapFm37LearningDeliveryValue(BELBEFEN.DC.ILR.FundingService.FM37.FundingOutput.Model.Output.LearningDeliveryValue fm37LearningDeliveryValue)
        {
            // Property names match on both sides; any report-model property left out of this
            // initializer keeps its default value.
            return new Models.Fm37.LearningDeliveryValue()
            {
                ActualDaysIL = fm37LearningDeliveryValue.ActualDaysIL,
                AimValue = fm37LearningDeliveryValue.AimValue,
                CalcMethod = fm37LearningDeliveryValue.CalcMethod,
                Completed = fm37LearningDeliveryValue.Completed,
                EligibleForFunding = fm37LearningDeliveryValue.EligibleForFunding,
                FundLine = fm37LearningDeliveryValue.FundLine,
                LearnDelEarliestQualAimForContract = fm37LearningDeliveryValue.LearnDelEarliestQualAimForContract,
                LearnDelAdjProgStartDate = fm37LearningDeliveryValue.LearnDelAdjProgStartDate,
                LearnDelApplicEmpCode = fm37LearningDeliveryValue.LearnDelApplicEmpCode,
                LearnDelApplicEmpDate = fm37LearningDeliveryValue.LearnDelApplicEmpDate,
                LearnDelApplicSelfEmpInd = fm37LearningDeliveryValue.LearnDelApplicSelfEmpInd,
                LearnDelCompEarningsApplicDate = fm37LearningDeliveryValue.LearnDelCompEarningsApplicDate,
                LearnDelCompEarningsPct = fm37LearningDeliveryValue.LearnDelCompEarningsPct,
                LearnDelCompEarningsPctStage1 = fm37LearningDeliveryValue.LearnDelCompEarningsPctStage1,
                LearnDelEmpCoInvestContrib = fm37LearningDeliveryValue.LearnDelEmpCoInvestContrib,
                LearnDelBELBEFENContribPct = fm37LearningDeliveryValue.LearnDelBELBEFENContribPct,
                LearnDelFCSContractAllocationNumber = fm37LearningDeliveryValue.LearnDelFCSContractAllocationNumber,
                LearnDelFCSDeliverableCode = fm37LearningDeliveryValue.LearnDelFCSDeliverableCode,
                LearnDelFCSDeliverableDesc = fm37LearningDeliveryValue.LearnDelFCSDeliverableDesc,
                LearnDelFCSUoPCode = fm37LearningDeliveryValue.LearnDelFCSUoPCode,
                LearnDelFSPDelCat = fm37LearningDeliveryValue.LearnDelFSPDelCat,
                LearnDelFundOrgCode = fm37LearningDeliveryValue.LearnDelFundOrgCode,
                LearnDelLatestOutcomeDate = fm37LearningDeliveryValue.LearnDelLatestOutcomeDate,
                LearnDelLearnCompComplCriteriaMet = fm37LearningDeliveryValue.LearnDelLearnCompComplCriteriaMet,
                LearnDelMidTrainEarningsApplicDate = fm37LearningDeliveryValue.LearnDelMidTrainEarningsApplicDate,
                LearnDelMidTrainEarningsStage1 = fm37LearningDeliveryValue.LearnDelMidTrainEarningsStage1,
                LearnDelMidTrainingEarningsPct = fm37LearningDeliveryValue.LearnDelMidTrainingEarningsPct,
                LearnDelNonLearnCompCriteriaMet = fm37LearningDeliveryValue.LearnDelNonLearnCompCriteriaMet,
                LearnDelNonLearnStartCriteriaMet = fm37LearningDeliveryValue.LearnDelNonLearnStartCriteriaMet,
                LearnDelOutcomeEarningsApplicDate = fm37LearningDeliveryValue.LearnDelOutcomeEarningsApplicDate,
                LearnDelOutcomeEarningsPct = fm37LearningDeliveryValue.LearnDelOutcomeEarningsPct,
                LearnDelOutcomeEarningsStage1 = fm37LearningDeliveryValue.LearnDelOutcomeEarningsStage1,
                LearnDelSmallMedEmp = fm37LearningDeliveryValue.LearnDelSmallMedEmp,
                LearnDelStartEarningsApplicDate = fm37LearningDeliveryValue.LearnDelStartEarningsApplicDate,
                LearnDelStartEarningsPct = fm37LearningDeliveryValue.LearnDelStartEarningsPct,
                LearnDelStartEarningsStage1 = fm37LearningDeliveryValue.LearnDelStartEarningsStage1,
                LearnDelStartThresholdDays = fm37LearningDeliveryValue.LearnDelStartThresholdDays,
                LearnDelUnitCost = fm37LearningDeliveryValue.LearnDelUnitCost,
                OutcomeSuccessful = fm37LearningDeliveryValue.OutcomeSuccessful,
                PlannedTotalDaysIL = fm37LearningDeliveryValue.PlannedTotalDaysIL
            };
        }

        /// <summary>
        /// Builds one report-side earnings entry from its code and periodised values. The whole
        /// earnings object is passed down, not just its periodised block.
        /// </summary>
        private Models.Fm37.LearningDeliveryEarnings MapFm37LearningDeliveryEarnings(LearningDeliveryEarnings fm37LearningDeliveryEarnings)
        {
            // EarningsCode is copied unchanged; the periodised values come from the helper below,
            // which reads them from the same source entry.
            return new Models.Fm37.LearningDeliveryEarnings
            {
                EarningsCode = fm37LearningDeliveryEarnings.EarningsCode,
                LearningDeliveryEarningsPeriodisedValue = MapFm37LearningDeliveryEarningsPeriodisedValues(fm37LearningDeliveryEarnings)
            };
        }

        /// <summary>
        /// Copies Period1 to Period12 one for one. The source's
        /// LearningDeliveryEarningsPeriodisedValue is read without a null check, so each earnings
        /// entry must have it.
        /// </summary>
        private LearningDeliveryEarningsPeriodisedValue MapFm37LearningDeliveryEarningsPeriodisedValues(LearningDeliveryEarnings fm37LearningDeliveryEarnings)
        {
            // Every period is read through the same source property; if that property were null,
            // the first assignment would throw NullReferenceException.
            return new LearningDeliveryEarningsPeriodisedValue
            {
                Period1 = fm37LearningDeliveryEarnings.LearningDeliveryEarningsPeriodisedValue.Period1,
                Period2 = fm37LearningDeliveryEarnings.LearningDeliveryEarningsPeriodisedValue.Period2,
                Period3 = fm37LearningDeliveryEarnings.LearningDeliveryEarningsPeriodisedValue.Period3,
                Period4 = fm37LearningDeliveryEarnings.LearningDeliveryEarningsPeriodisedValue.Period4,
                Period5 = fm37LearningDeliveryEarnings.LearningDeliveryEarningsPeriodisedValue.Period5,
                Period6 = fm37LearningDeliveryEarnings.LearningDeliveryEarningsPeriodisedValue.Period6,
                Period7 = fm37LearningDeliveryEarnings.LearningDeliveryEarningsPeriodisedValue.Period7,
                Period8 = fm37LearningDeliveryEarnings.LearningDeliveryEarningsPeriodisedValue.Period8,
                Period9 = fm37LearningDeliveryEarnings.LearningDeliveryEarningsPeriodisedValue.Period9,
                Period10 = fm37LearningDeliveryEarnings.LearningDeliveryEarningsPeriodisedValue.Period10,
                Period11 = fm37LearningDeliveryEarnings.LearningDeliveryEarningsPeriodisedValue.Period11,
                Period12 = fm37LearningDeliveryEarnings.LearningDeliveryEarningsPeriodisedValue.Period12
            };
        }
    }
}
