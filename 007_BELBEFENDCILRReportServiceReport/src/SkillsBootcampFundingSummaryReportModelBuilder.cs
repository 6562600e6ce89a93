/*
 * Builds the funding summary report model for one provider. It takes the provider's contract
 * allocations for two funding stream period codes from reference data. For each deliverable in
 * those allocations, it sums the periodised funding lines that match a contract reference into
 * twelve monthly values plus two summary columns. Funding lines are split into three rows by their
 * contribution percentage, and the rows are added into deliverable totals, which are then added
 * across deliverables into allocation totals and running cumulative values. When no allocation
 * matches, a single empty allocation is returned, while header fields come from the request
 * context, the ILR message header and the current UK time.
 */
using BELBEFEN.DC.DateTimeProvider.Interface;
using BELBEFEN.DC.ILR.Model.Interface;
using BELBEFEN.DC.ILR.ReportService.Models.Fm37;
using BELBEFEN.DC.ILR.ReportService.Models.ReferenceData;
using BELBEFEN.DC.ILR.ReportService.Reports.Funding.FundingSummary.SkillsBootcamp.Model;
using BELBEFEN.DC.ILR.ReportService.Service.Interface;
using BELBEFEN.DC.ILR.ReportService.Service.Interface.Model;
using BELBEFEN.DC.ILR.ReportService.Models.ReferenceData.FCS;
using System;
using System.Collections.Generic;
using System.Linq;
using BELBEFEN.DC.ILR.ReportService.Models.ReferenceData.Organisations;
using BELBEFEN.DC.ILR.ReportService.Models.SkillsBootcamp;

namespace BELBEFEN.DC.ILR.ReportService.Reports.Funding.FundingSummary.SkillsBootcamp
{
    public class SkillsBootcampFundingSummaryReportModelBuilder : IModelBuilder<SkillsBootcampFundingSummaryReportModel>
    {
        /// <summary>
        /// Supplies the current UTC time and its conversion to UK time, which becomes the report's
        /// generated-at stamp.
        /// </summary>
        private readonly IDateTimeProvider _dateTimeProvider;

        public SkillsBootcampFundingSummaryReportModelBuilder(IDateTimeProvider dateTimeProvider)
        {
            _dateTimeProvider = dateTimeProvider;
        }

        public SkillsBootcampFundingSummaryReportModel Build(IReportServiceContext reportServiceContext, IReportServiceDependentData reportServiceDependentData)
        {
            var dateTimeUtcNow = _dateTimeProvider.GetNowUtc();
            var dateTimeNowUk = _dateTimeProvider.ConvertUtcToUk(dateTimeUtcNow);
            var filePreparationDate = reportServiceDependentData.Get<IMessage>().HeaderEntity.CollectionDetailsEntity.FilePreparationDate;

            var referenceData = reportServiceDependentData.Get<ReferenceDataRoot>();

            // The organisation is null when the UKPRN is not in reference data, and the provider
            // name is then left null.
            var organisation = referenceData.Organisations.FirstOrDefault(o => o.UKPRN == reportServiceContext.Ukprn);

            // Only allocations delivered by this UKPRN under either of the two funding stream
            // period codes are kept. They are sorted by ascending allocation number, which fixes
            // the order of allocations in the report.
            var contractAllocations = referenceData
                .FCSContractAllocations
                .Where(ca => ca.DeliveryUKPRN == reportServiceContext.Ukprn
                             && (ca.FundingStreamPeriodCode == "SB2022"
                                 || ca.FundingStreamPeriodCode == "SB-PAA2022"))
                .OrderBy(c => c.ContractAllocationNumber)
                .ToList();

            var fm37Global = reportServiceDependentData.Get<FM37Global>();
            var priceEpisodePeriodisedValues = reportServiceDependentData.Get<List<SkillsBootcampFundingData>>();

            // With no matching allocation, the report still holds one allocation numbered "Not
            // Applicable". It has header details but empty deliverable, total and cumulative
            // lists.
            if (!contractAllocations.Any())
            {
                return GenerateEmptyModel("Not Applicable", organisation, reportServiceContext, referenceData, dateTimeNowUk, filePreparationDate);
            }

            var contractAllocationModels = new List<SkillsBootcampContractAllocationModel>(contractAllocations.Count);

            foreach (var contractAllocation in contractAllocations)
            {
                var contractAllocationModel = GenerateEmptyAllocationModel(contractAllocation.ContractAllocationNumber, organisation, reportServiceContext, referenceData, dateTimeNowUk, filePreparationDate);
                
                var deliverableModels = new List<SkillsBootcampContractAllocationDeliverableModel>();

                foreach (var deliverable in contractAllocation.FCSContractDeliverables)
                {
                    // Funding lines are tied to a deliverable by the allocation number and
                    // deliverable code joined with a hyphen, e.g. allocation SB-0001 and code 3
                    // give SB-0001-3. The match ignores case.
                    string conRef = string.Format("{0}-{1}", contractAllocation.ContractAllocationNumber, deliverable.DeliverableCode);
                    List<SkillsBootcampFundingData> lines = priceEpisodePeriodisedValues.Where(f => f.ConRefNumber.Equals(conRef, System.StringComparison.OrdinalIgnoreCase)).ToList();
                    // Each row keeps only lines whose contribution percentage equals exactly 1.0,
                    // 0.9 or 0.7. A line with any other percentage appears in none of the three
                    // rows and so not in the totals.
                    List<decimal> fullyFundedData = CalcPeriods(lines, 1.0M);
                    List<decimal> coInvestedSMEData = CalcPeriods(lines, 0.9M);
                    List<decimal> coInvestedLargeData = CalcPeriods(lines, 0.7M);
                    List<decimal> totals = calcDeliverableTotals(fullyFundedData, coInvestedSMEData, coInvestedLargeData);

                    deliverableModels.Add(new SkillsBootcampContractAllocationDeliverableModel()
                    {
                        ConRefNumber = conRef,
                        Title = deliverable.DeliverableDescription,
                        Months = GenerateMonths(),
                        FullyFunded = fullyFundedData,
                        CoInvestedSME = coInvestedSMEData,
                        CoInvestedLarge = coInvestedLargeData,
                        Totals = totals
                    });
                }
                // Total and Cumulative start empty from GenerateEmptyAllocationModel and are
                // filled in place by CalcAllocationTotals. That call must run once per allocation,
                // after the deliverables are set, because it reads their Totals.
                contractAllocationModel.Deliverables = deliverableModels;

                CalcAllocationTotals(contractAllocationModel.Total, contractAllocationModel.Cumulative, deliverableModels);
                contractAllocationModels.Add(contractAllocationModel);
            }

            return new SkillsBootcampFundingSummaryReportModel()
            {
                ContractAllocations = contractAllocationModels
            };
        }

        /// <summary>
        /// Appends to the given lists rather than returning new ones. Total gets the twelve period
        /// sums across all deliverables, then their overall sum twice, for the subtotal and grand
        /// total columns. Cumulative is a running total, so periods of 10, 20 and 30 give 10, 30
        /// and 60, and its final value is appended once more at the end. Each deliverable's Totals
        /// must hold at least twelve entries, and with no deliverables every period sums to zero.
        /// </summary>
        private void CalcAllocationTotals(List<decimal> total, List<decimal> cumulative, List<SkillsBootcampContractAllocationDeliverableModel> deliverables)
        {
            for (int i = 0; i < 12; i++)
            {
                decimal periodTotal = deliverables.Select(d => d.Totals[i]).Sum();
                total.Add(periodTotal);
            }
            decimal subTotal = total.Sum();
            total.Add(subTotal);
            total.Add(subTotal);

            cumulative.Add(total[0]);
            for (int i = 1; i < 12; i++)
            {
                cumulative.Add(cumulative[i - 1] + total[i]);
            }
            cumulative.Add(cumulative.Last());
        }

        /// <summary>
        /// Adds the three rows position by position, including the two summary columns, e.g. 100 +
        /// 90 + 70 gives 260. The second and third lists must be at least as long as the first.
        /// </summary>
        private List<decimal> calcDeliverableTotals(List<decimal> fullyFunded, List<decimal> coInvestedSME, List<decimal> coInvestedLarge)
        {
            List<decimal> deliverableTotals = new List<decimal>();
            
            for (int i = 0; i < fullyFunded.Count(); i++) 
            {
                deliverableTotals.Add(fullyFunded[i] + coInvestedSME[i] + coInvestedLarge[i]);
            }

            return deliverableTotals;
        }

        /// <summary>
        /// Labels the twelve columns from Aug-22 to Jul-23, because the loop adds one to twelve
        /// months to 1 July 2022. It then appends the labels of the two summary columns.
        /// </summary>
        private List<string> GenerateMonths()
        {
            List<string> SkillsBootcampMonths = new List<string>();

            for (int i = 1; i <= 12; i++)
            {
                DateTime startDate = new DateTime(2022, 7, 1);
                startDate = startDate.AddMonths(i);
                SkillsBootcampMonths.Add(startDate.ToString("MMM-yy"));
            }

            SkillsBootcampMonths.Add("2022/23 Subtotal");
            SkillsBootcampMonths.Add("Grand Total");

            return SkillsBootcampMonths;
        }

        /// <summary>
        /// Returns fourteen values: the twelve period sums for lines with the given percentage,
        /// then their total twice for the subtotal and grand total columns. With no matching lines,
        /// every value is zero.
        /// </summary>
        private List<decimal> CalcPeriods(List<SkillsBootcampFundingData> sbcf, decimal learnDelBELBEFENContribPct)
        {
            List<decimal> delPeriodisedValues = new List<decimal>(14);

            decimal periodTotal = 0;
            List<SkillsBootcampFundingData> lines = sbcf.Where(f => f.LearnDelBELBEFENContribPct == learnDelBELBEFENContribPct).ToList();

            for (int period = 1; period <= 12; period++)
            {
                decimal value = GetPeriodValue(lines, period);
                periodTotal = periodTotal + value;
                delPeriodisedValues.Add(value);
            }

            delPeriodisedValues.Add(periodTotal);
            delPeriodisedValues.Add(periodTotal);

            return delPeriodisedValues;
        }

        /// <summary>
        /// Maps a period number to the matching Period_n field and sums it over the lines, treating
        /// a missing result as zero. The switch has no default arm, so only periods 1 to 12 are
        /// accepted and any other value throws.
        /// </summary>
        private decimal GetPeriodValue(List<SkillsBootcampFundingData> fundingLines, int period)
        {
            return period switch
            {
                1 => fundingLines.Sum(f => f.Period_1) ?? 0,
                2 => fundingLines.Sum(f => f.Period_2) ?? 0,
                3 => fundingLines.Sum(f => f.Period_3) ?? 0,
                4 => fundingLines.Sum(f => f.Period_4) ?? 0,
                5 => fundingLines.Sum(f => f.Period_5) ?? 0,
                6 => fundingLines.Sum(f => f.Period_6) ?? 0,
                7 => fundingLines.Sum(f => f.Period_7) ?? 0,
                8 => fundingLines.Sum(f => f.Period_8) ?? 0,
                9 => fundingLines.Sum(f => f.Period_9) ?? 0,
                10 => fundingLines.Sum(f => f.Period_10) ?? 0,
                11 => fundingLines.Sum(f => f.Period_11) ?? 0,
                12 => fundingLines.Sum(f => f.Period_12) ?? 0
            };
        }

        /// <summary>
        /// Builds an allocation with its header fields set and empty deliverable, total and
        /// cumulative lists ready to be filled. The ILR file name falls back to Filename when
        /// OriginalFilename is null.
        /// </summary>
        private SkillsBootcampContractAllocationModel GenerateEmptyAllocationModel(string contractAllocationNumber, Organisation organisation, IReportServiceContext reportServiceContext, ReferenceDataRoot referenceDataRoot, System.DateTime dateTimeNowUk, System.DateTime filePreparationDate)
        {
            return new SkillsBootcampContractAllocationModel
            {
                ProviderName = organisation?.Name,
                Ukprn = reportServiceContext.Ukprn,
                ContractAllocationNumber = contractAllocationNumber,
                AcademicYear = reportServiceContext.CollectionYear,
                IlrFile = reportServiceContext.OriginalFilename ?? reportServiceContext.Filename,
                LastIlrFileUpdate = reportServiceContext.LastIlrFileUpdate,
                FilePreparationDate = filePreparationDate,
                ReportGeneratedAt = dateTimeNowUk,
                Deliverables = new List<SkillsBootcampContractAllocationDeliverableModel>(),
                Total = new List<decimal>(),
                Cumulative = new List<decimal>()
            };
        }

        /// <summary>
        /// Wraps one empty allocation, labelled with the given number, in a report model.
        /// </summary>
        private SkillsBootcampFundingSummaryReportModel GenerateEmptyModel(string contractAllocationNumber, Organisation organisation, IReportServiceContext reportServiceContext, ReferenceDataRoot referenceDataRoot, System.DateTime dateTimeNowUk, System.DateTime filePreparationDate)
        {
            var contractAllocations = new List<SkillsBootcampContractAllocationModel>
            {
                GenerateEmptyAllocationModel(contractAllocationNumber, organisation, reportServiceContext, referenceDataRoot, dateTimeNowUk, filePreparationDate)
            };

            return new SkillsBootcampFundingSummaryReportModel()
            {
                ContractAllocations = contractAllocations
            };
        }
    }
}
