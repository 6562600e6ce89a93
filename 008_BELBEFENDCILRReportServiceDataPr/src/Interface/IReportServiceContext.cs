/*
 * Read-only settings of one report run: the provider, the collection and return period, the ILR
 * file's names and last update time, and the FM37 output's key.
 */
using System;

namespace BELBEFEN.DC.ILR.ReportService.Service.Interface
{
    public interface IReportServiceContext
    {
        int Ukprn { get; }

        int CollectionYear { get; }

        string CollectionName { get; }

        int ReturnPeriod { get; }

        string Container { get; }

        string Filename { get; }

        string OriginalFilename { get; }

        DateTime LastIlrFileUpdate { get; }

        string FundingFM37OutputKey { get; }
    }
}
