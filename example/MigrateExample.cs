using System;
using System.Linq;
using BELBEFEN.DC.ILR.DataStore.Access;
using Microsoft.EntityFrameworkCore;

namespace Example
{
    public static partial class Program
    {
        /// <summary>
        /// Applies the rulebase migrations to a SQLite database file and prints its table names.
        /// </summary>
        private static void Migrate(string databaseFile)
        {
            var options = new DbContextOptionsBuilder<RulebaseMdbContext>().UseSqlite("Data Source=" + databaseFile).Options;
            using (var context = new RulebaseMdbContext(options))
            {
                context.Database.Migrate();
                var tables = context.Database.SqlQueryRaw<string>("SELECT name AS Value FROM sqlite_master WHERE type = 'table' ORDER BY name").ToList();
                tables.ForEach(Console.WriteLine);
            }
        }
    }
}
