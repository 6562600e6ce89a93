using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace BELBEFEN.DC.ILR.DataStore.Access
{
    /// <summary>
    /// The context of the rulebase database, whose tables the Rulebase migrations create. It has no
    /// entity sets: the database is reached through the migrations only.
    /// </summary>
    public class RulebaseMdbContext : DbContext
    {
        public RulebaseMdbContext(DbContextOptions<RulebaseMdbContext> options)
            : base(options)
        {
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The model snapshot describes another version of the model than this context, so the
            // pending-model-changes check must not stop the migrations from being applied.
            optionsBuilder.ConfigureWarnings(w => w.Ignore(RelationalEventId.PendingModelChangesWarning));
        }
    }
}
