/*
 * EF Core sets of funding rows and latest submissions; disposable, so callers can end it with
 * using.
 */
using System;
using Microsoft.EntityFrameworkCore;

namespace BELBEFEN.DC.SkillsBootcamps.FundingData.Model.EF.Interfaces
{
    public interface ISkillsBootcampsDataContext : IDisposable
    {
        DbSet<SkillsBootcampFundingData> SkillsBootcampFundingDatas { get; }

        DbSet<LatestProviderSubmission> LatestProviderSubmissions { get; }
    }
}
