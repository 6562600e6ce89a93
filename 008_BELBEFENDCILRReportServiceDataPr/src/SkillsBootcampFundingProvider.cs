/*
 * Reads Skills Bootcamp funding rows for the provider in the report context and copies each one
 * into the report's SkillsBootcampFundingData model. ProvideAsync first works out the latest
 * return code at or before the context's return period, taken from the provider's latest
 * submissions. It then loads the funding rows for that provider and that return code. Each query
 * opens its own context from the factory delegate and disposes it afterwards.
 */
using System;
using BELBEFEN.DC.ILR.ReportService.Models.Interface;
using BELBEFEN.DC.ILR.ReportService.Service.Interface;
using System.Threading.Tasks;
using System.Linq;
using System.Threading;
using BELBEFEN.DC.SkillsBootcamps.FundingData.Model.EF.Interfaces;
using Microsoft.EntityFrameworkCore;
using BELBEFEN.DC.SkillsBootcamps.FundingData.Model.EF;

namespace BELBEFEN.DC.ILR.ReportService.Data.Providers
{
    public class SkillsBootcampFundingProvider : IExternalDataProvider
    {
        /// <summary>
        /// Invoked once per query; the context it returns is disposed by the using block at each
        /// call site.
        /// </summary>
        private readonly Func<ISkillsBootcampsDataContext> _sbcContext;

        public SkillsBootcampFundingProvider(Func<ISkillsBootcampsDataContext> sbcContext)
        {
            _sbcContext = sbcContext;
        }

        public async Task<object> ProvideAsync(IReportServiceContext reportServiceContext, CancellationToken cancellationToken)
        {
            // Started without await; its Result is read inside the query below, which blocks until
            // the return code is known.
            var returnPeriod = CalculateLatestReturnPeriod(reportServiceContext, cancellationToken);

            using (var context = _sbcContext.Invoke())
            {
                // Matches the UKPRN exactly and the return code case-insensitively; for example, a
                // row coded r03 matches a latest code of R03.
                var fundData = await context.SkillsBootcampFundingDatas
                                .Where(fd => fd.UKPRN == reportServiceContext.Ukprn && fd.CollectionReturnCode.ToLower().Equals(returnPeriod.Result.ToString().ToLower()))
                                .ToListAsync(cancellationToken);
                // Mapping runs after the rows are loaded into memory, so MapData is applied as
                // plain LINQ rather than inside the query.
                return fundData.Select(MapData).ToList();
            }
        }

        private async Task<string> CalculateLatestReturnPeriod(IReportServiceContext reportServiceContext, CancellationToken cancellationToken)
        {
            // Fallback value, used when no submission code qualifies.
            string returnPeriod = "R00";
            using (var context = _sbcContext.Invoke())
            {
                var collectionReturnCodes = await context.LatestProviderSubmissions
                                            .Where(fd => fd.UKPRN == reportServiceContext.Ukprn && fd.CollectionType.ToLower().Equals(reportServiceContext.CollectionName.ToLower()))
                                            .Select(ps => ps.CollectionReturnCode)
                                            .Distinct()
                                            .ToListAsync(cancellationToken);

                // Keeps codes whose number after the first character is at most the context's
                // return period, then takes the string maximum. For example, codes R01, R03 and
                // R05 with period 4 leave R01 and R03, giving R03. Max over an empty string
                // sequence returns null, so the ?? yields R00. A code whose tail isn't an integer
                // makes int.Parse throw FormatException.
                returnPeriod = collectionReturnCodes.Where(cr => int.Parse(cr.Substring(1)) <= reportServiceContext.ReturnPeriod).Max(fd => fd) ?? returnPeriod;
            }

            return returnPeriod;
        }

        /// <summary>
        /// Field-for-field copy into the report model, covering the identifiers, contribution
        /// percentage and Period_1 to Period_12.
        /// </summary>
        private ReportService.Models.SkillsBootcamp.SkillsBootcampFundingData MapData(SkillsBootcampFundingData source)
        {
            return new Models.SkillsBootcamp.SkillsBootcampFundingData()
            {
                AcademicYear = source.AcademicYear,
                UKPRN = source.UKPRN,
                CollectionType = source.CollectionType,
                CollectionReturnCode = source.CollectionReturnCode,
                LearnRefNumber = source.LearnRefNumber,
                AimSeqNumber = source.AimSeqNumber,
                ConRefNumber = source.ConRefNumber,
                EarningsCode = source.EarningsCode,
                ContractAllocationNumber = source.ContractAllocationNumber,
                DeliverableCode = source.DeliverableCode,
                LearnDelBELBEFENContribPct = source.LearnDelBELBEFENContribPct,
                Period_1 = source.Period_1,
                Period_2 = source.Period_2,
                Period_3 = source.Period_3,
                Period_4 = source.Period_4,
                Period_5 = source.Period_5,
                Period_6 = source.Period_6,
                Period_7 = source.Period_7,
                Period_8 = source.Period_8,
                Period_9 = source.Period_9,
                Period_10 = source.Period_10,
                Period_11 = source.Period_11,
                Period_12 = source.Period_12
            };
        }
    }
}
