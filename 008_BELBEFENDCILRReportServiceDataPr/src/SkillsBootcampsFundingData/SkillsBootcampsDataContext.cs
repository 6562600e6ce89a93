/*
 * EF Core context for both keyless entity sets, with all its model configuration in
 * OnModelCreating.
 */
using BELBEFEN.DC.SkillsBootcamps.FundingData.Model.EF.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace BELBEFEN.DC.SkillsBootcamps.FundingData.Model.EF
{
    /// <summary>
    /// The skills-bootcamp funding database (SQL Server in production); the caller chooses the provider through the options.
    /// </summary>
    public class SkillsBootcampsDataContext : DbContext, ISkillsBootcampsDataContext
    {
        public SkillsBootcampsDataContext(DbContextOptions<SkillsBootcampsDataContext> options)
            : base(options)
        {
        }

        public virtual DbSet<SkillsBootcampFundingData> SkillsBootcampFundingDatas { get; set; }

        public virtual DbSet<LatestProviderSubmission> LatestProviderSubmissions { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Neither entity has an Id-style property for EF's key convention to find, so building
            // the model would fail without HasNoKey; keyless sets are query-only.
            modelBuilder.Entity<SkillsBootcampFundingData>().HasNoKey();
            modelBuilder.Entity<LatestProviderSubmission>().HasNoKey();
        }
    }
}
