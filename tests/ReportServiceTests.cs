/*
 * Tests the report service's funding inputs and the skills bootcamp funding summary builder
 * against data files under the test output directory. Fm37Provider reads the funding output JSON
 * named by the context from the container folder. SkillsBootcampFundingProvider queries a
 * read-only SQLite database through a context factory. Build assembles the dependent data the
 * builder needs, with header, reference data, FM37 output and funding rows each keyed by its type,
 * and builds the model for return period 5. Row, Context and the nested classes supply only the
 * members these paths read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BELBEFEN.DC.DateTimeProvider;
using BELBEFEN.DC.FileService;
using BELBEFEN.DC.ILR.Model.Interface;
using BELBEFEN.DC.ILR.ReportService.Data.Providers;
using BELBEFEN.DC.ILR.ReportService.Models.Fm37;
using BELBEFEN.DC.ILR.ReportService.Models.ReferenceData;
using BELBEFEN.DC.ILR.ReportService.Models.SkillsBootcamp;
using BELBEFEN.DC.ILR.ReportService.Reports.Funding.FundingSummary.SkillsBootcamp;
using BELBEFEN.DC.ILR.ReportService.Reports.Funding.FundingSummary.SkillsBootcamp.Model;
using BELBEFEN.DC.ILR.ReportService.Service.Interface;
using BELBEFEN.DC.Logging;
using BELBEFEN.DC.Serialization.Json;
using Microsoft.EntityFrameworkCore;
using Xunit;
using SkillsBootcampsDataContext = BELBEFEN.DC.SkillsBootcamps.FundingData.Model.EF.SkillsBootcampsDataContext;

namespace Tests
{
    public class ReportServiceTests
    {
        private static readonly string Container = Path.Combine(AppContext.BaseDirectory, "data", "report", "container");

        [Fact]
        public async Task Fm37ProviderMapsTheFundingOutputFromTheContainer()
        {
            var provider = new Fm37Provider(new FileSystemFileService(), new JsonSerializationService(), new ConsoleLogger());

            // The context's Container and FundingFM37OutputKey pick the JSON file that is read.
            var global = (FM37Global)await provider.ProvideAsync(Context(10000001, 5), CancellationToken.None);

            Assert.Equal(new[] { "SB001", "SB002" }, global.Learners.Select(l => l.LearnRefNumber));
            // A learner without deliveries keeps null, not an empty list.
            Assert.Null(global.Learners[1].LearningDeliveries);
            var delivery = Assert.Single(global.Learners[0].LearningDeliveries);
            Assert.Equal(1, delivery.AimSeqNumber);
            Assert.Equal("SBCB-1001", delivery.LearningDeliveryValue.LearnDelFCSContractAllocationNumber);
            Assert.Equal(new DateTime(2022, 8, 15), delivery.LearningDeliveryValue.LearnDelAdjProgStartDate);
            Assert.Equal(84, delivery.LearningDeliveryValue.PlannedTotalDaysIL);
            var earnings = Assert.Single(delivery.LearningDeliveryEarnings);
            Assert.Equal("SBStart", earnings.EarningsCode);
            // Periodised amounts sit in numbered properties, Period3 holding the third period.
            Assert.Equal(50.00m, earnings.LearningDeliveryEarningsPeriodisedValue.Period3);
        }

        [Fact]
        public async Task FundingProviderTakesTheLatestReturnNotAfterThePeriodIgnoringCase()
        {
            var rows = await ProvideFundingAsync(10000001, 5);

            // R07, R09 and R10 come after period 5; R05 rows are matched whether stored as "R05" or "r05".
            Assert.Equal(5, rows.Count);
            Assert.All(rows, r => Assert.Equal("R05", r.CollectionReturnCode, ignoreCase: true));
            // The row stored as lowercase "r05" is still selected, with its values intact.
            Assert.Contains(rows, r => r.CollectionReturnCode == "r05" && r.Period_2 == 200.00m && r.LearnDelBELBEFENContribPct == 0.9m);
        }

        [Fact]
        public async Task FundingProviderFallsBackToR00WhenEveryReturnIsAfterThePeriod()
        {
            // The earliest return is R02, so period 1 selects R00, which has no rows.
            Assert.Empty(await ProvideFundingAsync(10000001, 1));
        }

        [Fact]
        public void BuilderMakesOneAllocationPerSkillsBootcampContract()
        {
            // The first two rows share a delivery reference differing only in case, at rates 1.0
            // and 0.9; the third is another delivery of the same contract at 0.7; the fourth
            // belongs to a second contract.
            var rows = new List<SkillsBootcampFundingData>
            {
                Row("SBCB-1001-1", 1.0m, p1: 100m, p2: 100m),
                Row("sbcb-1001-1", 0.9m, p2: 200m),
                Row("SBCB-1001-2", 0.7m, p4: 300m),
                Row("SBPA-1002-1", 1.0m, p1: 80m)
            };

            var model = Build(10000001, rows);

            // Rows group by reference without the last dash part, so SBCB-1001-1 and SBCB-1001-2
            // both fall under SBCB-1001.
            Assert.Equal(new[] { "SBCB-1001", "SBPA-1002" }, model.ContractAllocations.Select(a => a.ContractAllocationNumber));
            var allocation = model.ContractAllocations[0];
            // The provider name comes from reference data, and the preparation date comes from the
            // Message header built in Build.
            Assert.Equal("Example Training Ltd", allocation.ProviderName);
            Assert.Equal(new DateTime(2023, 1, 16), allocation.FilePreparationDate);
            // The lowercase row joins its uppercase twin, giving two deliverables instead of
            // three.
            Assert.Equal(new[] { "SBCB-1001-1", "SBCB-1001-2" }, allocation.Deliverables.Select(d => d.ConRefNumber));
            var starts = allocation.Deliverables[0];
            Assert.Equal("Bootcamp starts", starts.Title);
            // Fourteen columns: twelve monthly periods, the year subtotal, and the grand total.
            Assert.Equal(14, starts.Months.Count);
            Assert.Equal(("Aug-22", "Jul-23", "2022/23 Subtotal", "Grand Total"), (starts.Months[0], starts.Months[11], starts.Months[12], starts.Months[13]));
            // Rate 1.0 goes to FullyFunded: 100 in each of the first two periods, so 200 in both
            // the subtotal and the grand total.
            Assert.Equal(new[] { 100m, 100m, 200m, 200m }, new[] { starts.FullyFunded[0], starts.FullyFunded[1], starts.FullyFunded[12], starts.FullyFunded[13] });
            // The 0.9 row's 200 in period 2 lands in CoInvestedSME.
            Assert.Equal(200m, starts.CoInvestedSME[1]);
            // The 0.7 row goes to CoInvestedLarge, with period 4 at index 3.
            Assert.Equal(300m, allocation.Deliverables[1].CoInvestedLarge[3]);
            // Total sums all deliverables per period: 100, then 100 plus 200 is 300, then 0, then
            // 300.
            Assert.Equal(new[] { 100m, 300m, 0m, 300m }, allocation.Total.Take(4));
            // Subtotal and grand total are both 100 plus 300 plus 300, which is 700.
            Assert.Equal(new[] { 700m, 700m }, allocation.Total.Skip(12));
            // Cumulative has twelve running monthly values plus one final total, with no subtotal
            // column: 100, 400, 400, 700, and 700 at index 12.
            Assert.Equal(13, allocation.Cumulative.Count);
            Assert.Equal(new[] { 100m, 400m, 400m, 700m }, allocation.Cumulative.Take(4));
            Assert.Equal(700m, allocation.Cumulative[12]);
        }

        [Fact]
        public void BuilderGivesTheNotApplicableModelWithoutAMatchingContract()
        {
            // UKPRN 10000003 has no matching contract in reference data, so one placeholder
            // allocation is built with empty lists.
            var allocation = Assert.Single(Build(10000003, new List<SkillsBootcampFundingData>()).ContractAllocations);

            Assert.Equal("Not Applicable", allocation.ContractAllocationNumber);
            Assert.Empty(allocation.Deliverables);
            Assert.Empty(allocation.Total);
            Assert.Empty(allocation.Cumulative);
        }

        [Fact]
        public void BuilderLeavesOutARateOutsideTheThreeBuckets()
        {
            // A rate of 0.5 is none of 1.0, 0.9 or 0.7, so its 999 is counted in no column.
            var rows = new List<SkillsBootcampFundingData> { Row("SBPA-1002-1", 0.5m, p1: 999m) };

            var allocation = Build(10000001, rows).ContractAllocations.Single(a => a.ContractAllocationNumber == "SBPA-1002");

            Assert.All(allocation.Deliverables[0].Totals, v => Assert.Equal(0m, v));
            Assert.All(allocation.Total, v => Assert.Equal(0m, v));
        }

        private static async Task<List<SkillsBootcampFundingData>> ProvideFundingAsync(int ukprn, int returnPeriod)
        {
            // The SQLite file is opened read-only, so the queries cannot change the fixture.
            var options = new DbContextOptionsBuilder<SkillsBootcampsDataContext>()
                .UseSqlite($"Data Source={Path.Combine(AppContext.BaseDirectory, "data", "report", "funding.db")};Mode=ReadOnly")
                .Options;
            // The provider gets a factory rather than a context, so it creates the context it
            // queries.
            var provider = new SkillsBootcampFundingProvider(() => new SkillsBootcampsDataContext(options));

            // The rows come back typed as the concrete list that the builder later reads from the
            // dependent data.
            return (List<SkillsBootcampFundingData>)await provider.ProvideAsync(Context(ukprn, returnPeriod), CancellationToken.None);
        }

        private static SkillsBootcampFundingSummaryReportModel Build(int ukprn, List<SkillsBootcampFundingData> rows)
        {
            ReferenceDataRoot referenceData;
            using (var stream = File.OpenRead(Path.Combine(Container, "ReferenceData.json")))
            {
                referenceData = new JsonSerializationService().Deserialize<ReferenceDataRoot>(stream);
            }

            // Get looks up by typeof(T), so the builder must ask for exactly these types; any
            // other type makes the dictionary indexer throw KeyNotFoundException.
            var data = new DependentData(new Dictionary<Type, object>
            {
                [typeof(IMessage)] = new Message(new DateTime(2023, 1, 16)),
                [typeof(ReferenceDataRoot)] = referenceData,
                [typeof(FM37Global)] = new FM37Global(),
                [typeof(List<SkillsBootcampFundingData>)] = rows
            });

            // Every Build call uses return period 5, whatever rows are passed in.
            return new SkillsBootcampFundingSummaryReportModelBuilder(new DateTimeProvider()).Build(Context(ukprn, 5), data);
        }

        /// <summary>
        /// Periods not given stay null.
        /// </summary>
        private static SkillsBootcampFundingData Row(string conRefNumber, decimal contributionPct, decimal? p1 = null, decimal? p2 = null, decimal? p4 = null)
        {
            return new SkillsBootcampFundingData { ConRefNumber = conRefNumber, LearnDelBELBEFENContribPct = contributionPct, Period_1 = p1, Period_2 = p2, Period_4 = p4 };
        }

        /// <summary>
        /// Points the providers at the fixture container and the Fm37Output.json key, with
        /// collection year 2223.
        /// </summary>
        private static ReportContext Context(int ukprn, int returnPeriod)
        {
            return new ReportContext
            {
                Ukprn = ukprn, ReturnPeriod = returnPeriod, CollectionYear = 2223, CollectionName = "ILR2223",
                Container = Container, Filename = "ILR-10000001-2223.xml", FundingFM37OutputKey = "Fm37Output.json"
            };
        }

        /// <summary>
        /// A plain property bag; OriginalFilename and LastIlrFileUpdate keep their default values.
        /// </summary>
        private sealed class ReportContext : IReportServiceContext
        {
            public int Ukprn { get; set; }
            public int CollectionYear { get; set; }
            public string CollectionName { get; set; }
            public int ReturnPeriod { get; set; }
            public string Container { get; set; }
            public string Filename { get; set; }
            public string OriginalFilename { get; set; }
            public DateTime LastIlrFileUpdate { get; set; }
            public string FundingFM37OutputKey { get; set; }
        }

        private sealed class DependentData(Dictionary<Type, object> data) : IReportServiceDependentData
        {
            public T Get<T>() => (T)data[typeof(T)];
        }

        /// <summary>
        /// One object acts as message, header and collection details, so HeaderEntity then
        /// CollectionDetailsEntity then FilePreparationDate returns the date passed to the
        /// constructor.
        /// </summary>
        private sealed class Message(DateTime filePreparationDate) : IMessage, IHeader, ICollectionDetails
        {
            public IHeader HeaderEntity => this;
            public ICollectionDetails CollectionDetailsEntity => this;
            public DateTime FilePreparationDate => filePreparationDate;
        }
    }
}
