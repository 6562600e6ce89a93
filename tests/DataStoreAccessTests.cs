/*
 * Tests the rulebase data-store context against a new SQLite file for each test instance.
 * Migrating must create exactly the expected tables with certain keys, foreign keys and a unique
 * index, and reverting to the initial database must drop them all. A further test checks that the
 * OLE DB connection-string template points at the database file in a given folder. The checks read
 * the file through a separate SqliteConnection rather than through the context, and Dispose
 * deletes the file after each test.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using BELBEFEN.DC.ILR.DataStore.Access;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Xunit;

namespace Tests
{
    public class DataStoreAccessTests : IDisposable
    {
        /// <summary>
        /// The list is sorted with an ordinal comparison before comparing, so its order here does
        /// not matter. A missing table or an extra table still fails the test.
        /// </summary>
        private static readonly string[] Tables =
        {
            "AECApprenticeshipPriceEpisodePeriod", "AECLearningDelivery", "AEC_Historic", "AppIdLookup",
            "ESFLearningDeliveryDeliverablePeriodisedValues", "ESF_DPOutcome", "InvalidLearner_CrossBorder", "LPKeyIDs",
            "Reference", "Reference_DD_Error_StatusCode_Rule", "Reference_DD_Error_StatusCode_Set",
            "Reference_DD_Error_StatusRule_Set", "Rulebase_AEC_ApprenticeshipPriceEpisode", "Rulebase_AEC_Learner",
            "Rulebase_AEC_LearningDelivery", "Rulebase_AEC_LearningDelivery_FAM", "Rulebase_ALB_LearningDelivery",
            "Rulebase_ALB_LearningDeliveryPeriodisedValues", "Rulebase_DV_Learner", "Rulebase_Error",
            "Rulebase_ErrorMessageHistory", "Rulebase_FM35_LearningDelivery", "Rulebase_FM35_LearningDelivery_Period",
            "Rulebase_Status", "Rulebase_StatusRule", "Rulebase_ValidationError", "ValidationError",
        };

        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");

        public void Dispose()
        {
            // Pooled connections can keep the file open; clearing the pools first stops
            // File.Delete from failing on a locked file.
            SqliteConnection.ClearAllPools();
            File.Delete(_file);
        }

        private RulebaseMdbContext Context() =>
            new RulebaseMdbContext(new DbContextOptionsBuilder<RulebaseMdbContext>().UseSqlite("Data Source=" + _file).Options);

        /// <summary>
        /// Returns each result row as its values joined with "|", for example
        /// "Rulebase_AEC_Learner|UKPRN|UKPRN". An INSERT returns no rows, so the list is empty.
        /// </summary>
        private List<string> Query(string sql)
        {
            using (var connection = new SqliteConnection("Data Source=" + _file))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    using (var reader = command.ExecuteReader())
                    {
                        var rows = new List<string>();
                        while (reader.Read())
                        {
                            rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i)))));
                        }

                        return rows;
                    }
                }
            }
        }

        /// <summary>
        /// Leaves out tables whose names start with __EF and SQLite's own sqlite-prefixed tables.
        /// The underscores are escaped because in LIKE an underscore matches any single character.
        /// </summary>
        private List<string> UserTables() =>
            Query("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE '\\_\\_EF%' ESCAPE '\\' AND name NOT LIKE 'sqlite%' ORDER BY name");

        [Fact]
        public void MigrateCreatesEveryPiecesTablesWithKeysAndIndexes()
        {
            using (var context = Context())
            {
                context.Database.Migrate();
            }

            Assert.Equal(Tables.OrderBy(t => t, StringComparer.Ordinal), UserTables().OrderBy(t => t, StringComparer.Ordinal));
            // Rows with pk greater than 0, ordered by pk, list the key columns in their position
            // within the composite key.
            Assert.Equal(
                new[] { "UKPRN", "LearnRefNumber", "OutCode", "OutType", "OutStartDate" },
                Query("SELECT name FROM pragma_table_info('ESF_DPOutcome') WHERE pk > 0 ORDER BY pk"));
            // Ordering by seq lists both column pairs of one composite foreign key to
            // Rulebase_AEC_Learner.
            Assert.Equal(
                new[] { "Rulebase_AEC_Learner|UKPRN|UKPRN", "Rulebase_AEC_Learner|LearnRefNumber|LearnRefNumber" },
                Query("SELECT \"table\", \"from\", \"to\" FROM pragma_foreign_key_list('Rulebase_AEC_LearningDelivery') ORDER BY seq"));
            // sqlite_master keeps the exact CREATE text of the index, so the check covers
            // uniqueness, the column and the quoting.
            Assert.Equal(
                new[] { "CREATE UNIQUE INDEX \"Ref_Rule_Idx1\" ON \"Reference_DD_Error_StatusRule_Set\" (\"ValidityStartDate\")" },
                Query("SELECT sql FROM sqlite_master WHERE type = 'index' AND name = 'Ref_Rule_Idx1'"));

            // A periodised-values row refers to its learning delivery by the delivery's whole key.
            Query("INSERT INTO Rulebase_ALB_LearningDelivery (UKPRN, LearnRefNumber, AimSeqNumber, AttributeName) VALUES (10000001, 'L1', 1, 'ALBSupportPayment')");
            // The parent delivery row is inserted first, and the child row uses the same four key
            // values.
            Query("INSERT INTO Rulebase_ALB_LearningDeliveryPeriodisedValues (UKPRN, LearnRefNumber, AimSeqNumber, AttributeName, Period_1) VALUES (10000001, 'L1', 1, 'ALBSupportPayment', 12.5)");
            // Convert.ToString turns COUNT(*) into "1".
            Assert.Equal(new[] { "1" }, Query("SELECT COUNT(*) FROM Rulebase_ALB_LearningDeliveryPeriodisedValues"));
        }

        [Fact]
        public void RevertingTheMigrationDropsEveryTable()
        {
            using (var context = Context())
            {
                context.Database.Migrate();
                // Migrating to Migration.InitialDatabase reverts every migration that was applied.
                context.GetService<IMigrator>().Migrate(Migration.InitialDatabase);
            }

            // UserTables leaves out the migration-history table, so only the schema's own tables
            // must be gone.
            Assert.Empty(UserTables());
        }

        [Fact]
        public void ConnectionStringTemplateNamesTheDatabaseInTheFolder()
        {
            // Parsing the formatted template lets the test check its keys regardless of their
            // order or quoting. The {0} placeholder receives the folder, here C:\ILR.
            var builder = new DbConnectionStringBuilder
            {
                ConnectionString = string.Format(OleDbConnectionString.MdbConnectionStringTemplate(), @"C:\ILR"),
            };

            Assert.Equal("Microsoft.Jet.OLEDB.4.0", builder["Provider"]);
            Assert.Equal(@"C:\ILR\BELBEFEN.DC.ILR.DataStore.Database.mdb", builder["Data Source"]);
        }
    }
}
