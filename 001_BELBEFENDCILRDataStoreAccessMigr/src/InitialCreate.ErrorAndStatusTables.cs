/*
 * Defines seven tables of error codes, statuses and rules, with their primary keys and indexes,
 * and removes those same seven tables again. CreateErrorAndStatusTables adds every table first and
 * every index after, because an index can only be built on a table that already exists.
 * DropErrorAndStatusTables reverses the creation by dropping the tables. Both helpers only queue
 * operations on the MigrationBuilder they receive, and EF Core runs them when the migration is
 * applied or reverted. No foreign keys link these tables, so they can be created or dropped in any
 * order among themselves.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BELBEFEN.DC.ILR.DataStore.Access.Migrations.Rulebase
{
    [DbContext(typeof(RulebaseMdbContext))]
    [Migration("20191105160138_InitialCreate")]
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// Queues seven CreateTable operations and then nine CreateIndex operations on the given
        /// builder. Columns marked unicode: false ask the provider for non-Unicode text, and
        /// maxLength caps their size. Across the tables, ValidityStartDate is required, and
        /// ValidityEndDate is optional everywhere except the message history table.
        /// </summary>
        private void CreateErrorAndStatusTables(MigrationBuilder migrationBuilder)
        {
            // Unlike the other tables, this one has no surrogate Id and is keyed by its text
            // columns. ErrorCode, RuleName, ErrorMessage, the validity start date and the Valid
            // flag must all be supplied for every row.
            migrationBuilder.CreateTable(
                name: "Reference_DD_Error_StatusCode_Rule",
                columns: table => new
                {
                    ErrorCode = table.Column<string>(unicode: false, maxLength: 10, nullable: false),
                    RuleName = table.Column<string>(unicode: false, maxLength: 50, nullable: false),
                    Description = table.Column<string>(nullable: true),
                    LearningAimField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearningDelField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    OutcomeField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    ProviderSpecLearningField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    ProviderSpecDelField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearningStartDateField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearnActEndDateField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    ErrorMessage = table.Column<string>(unicode: false, maxLength: 500, nullable: false),
                    ValidityStartDate = table.Column<DateTime>(nullable: false),
                    ValidityEndDate = table.Column<DateTime>(nullable: true),
                    Valid = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    // The composite key allows one error code to appear under many rules, but each
                    // code and rule pair only once. For example, ("E1","R1") and ("E1","R2") can
                    // both be stored, while a second ("E1","R1") row is rejected.
                    table.PrimaryKey("PK__Referenc__256113B0D0032C9B", x => new { x.ErrorCode, x.RuleName });
                });

            // ErrorCode is required here, with a limit of 10 characters. In Rulebase_Status below,
            // the same column is nullable.
            migrationBuilder.CreateTable(
                name: "Reference_DD_Error_StatusCode_Set",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    ValidityStartDate = table.Column<DateTime>(nullable: false),
                    ValidityEndDate = table.Column<DateTime>(nullable: true),
                    ErrorCode = table.Column<string>(unicode: false, maxLength: 10, nullable: false),
                    Description = table.Column<string>(nullable: true),
                    Outcome = table.Column<string>(unicode: false, maxLength: 50, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK__Referenc__3214EC0754CD1DF4", x => x.Id);
                });

            // Holds only a Guid key, a validity window and a free-text description. Uniqueness
            // beyond the key comes from the Ref_Rule indexes created further down.
            migrationBuilder.CreateTable(
                name: "Reference_DD_Error_StatusRule_Set",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    ValidityStartDate = table.Column<DateTime>(nullable: false),
                    ValidityEndDate = table.Column<DateTime>(nullable: true),
                    Description = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK__Referenc__3214EC0796443D5D", x => x.Id);
                });

            // Apart from Id and ValidityStartDate, every column is nullable. The text columns have
            // no maxLength, so their size falls to the provider's default for string.
            migrationBuilder.CreateTable(
                name: "Rulebase_Error",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    ValidityStartDate = table.Column<DateTime>(nullable: false),
                    ValidityEndDate = table.Column<DateTime>(nullable: true),
                    TaskName = table.Column<string>(nullable: true),
                    ErrorCode = table.Column<string>(nullable: true),
                    RuleName = table.Column<string>(nullable: true),
                    ErrorMessage = table.Column<string>(nullable: true),
                    Severity = table.Column<short>(nullable: true),
                    FileType = table.Column<string>(nullable: true),
                    Enabled = table.Column<bool>(nullable: true),
                    RecordedStarted = table.Column<int>(nullable: true),
                    RecordedCompleted = table.Column<int>(nullable: true),
                    ProcessedStarted = table.Column<int>(nullable: true),
                    ProcessedCompleted = table.Column<int>(nullable: true)
                },
                constraints: table =>
                {
                    // This constraint name is reused below with one extra character. Constraint
                    // names have to differ from each other, so editing either one must keep the
                    // two distinct.
                    table.PrimaryKey("PK__Rulebase__3214EC0705BC33B7", x => x.Id);
                });

            // This is the only table in the method where ValidityEndDate is required, so every
            // history row must carry a closed validity window. UKPRN is stored as a required long.
            migrationBuilder.CreateTable(
                name: "Rulebase_ErrorMessageHistory",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    UKPRN = table.Column<long>(nullable: false),
                    FilePreparationDate = table.Column<DateTime>(nullable: false),
                    ValidityStartDate = table.Column<DateTime>(nullable: false),
                    ValidityEndDate = table.Column<DateTime>(nullable: false),
                    ErrorCode = table.Column<string>(unicode: false, maxLength: 10, nullable: true),
                    ErrorMessage = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // The trailing character is what keeps this key name apart from the one on
                    // Rulebase_Error.
                    table.PrimaryKey("PK__Rulebase__3214EC0705BC33B7x", x => x.Id);
                });

            // Has the same shape as Reference_DD_Error_StatusCode_Set plus a TaskName column,
            // except that ErrorCode may be null here.
            migrationBuilder.CreateTable(
                name: "Rulebase_Status",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    ValidityStartDate = table.Column<DateTime>(nullable: false),
                    ValidityEndDate = table.Column<DateTime>(nullable: true),
                    ErrorCode = table.Column<string>(unicode: false, maxLength: 10, nullable: true),
                    Outcome = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    Description = table.Column<string>(nullable: true),
                    TaskName = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK__Rulebase__3214EC0FC8A58C9C", x => x.Id);
                });

            // Repeats the rule-field columns of Reference_DD_Error_StatusCode_Rule and adds eleven
            // LearnFAMCode columns (LearnFAMCode, then LearnFAMCode1 through LearnFAMCode10). All
            // of them are nullable strings capped at 50 characters.
            migrationBuilder.CreateTable(
                name: "Rulebase_StatusRule",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    ValidityStartDate = table.Column<DateTime>(nullable: false),
                    ValidityEndDate = table.Column<DateTime>(nullable: true),
                    RuleName = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearningAimField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearningDelField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    OutcomeField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    ProviderSpecLearningField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    ProviderSpecDelField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearningStartDateField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearnActEndDateField = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearnFAMCode = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearnFAMCode1 = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearnFAMCode2 = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearnFAMCode3 = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearnFAMCode4 = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearnFAMCode5 = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearnFAMCode6 = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearnFAMCode7 = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearnFAMCode8 = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearnFAMCode9 = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    LearnFAMCode10 = table.Column<string>(unicode: false, maxLength: 50, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK__Rulebase__3214EC07CC26EFF3d", x => x.Id);
                });

            // Ref_Rule_Idx1 makes ValidityStartDate unique on its own. Two sets therefore cannot
            // share a start date even when their end dates differ: a second row starting on the
            // same day is refused here before the wider indexes matter.
            migrationBuilder.CreateIndex(
                name: "Ref_Rule_Idx1",
                table: "Reference_DD_Error_StatusRule_Set",
                column: "ValidityStartDate",
                unique: true);

            // This index leads with ValidityStartDate, which Idx1 already makes unique, so any
            // combination that adds more columns is unique as well. Its uniqueness rule adds no
            // new restriction.
            migrationBuilder.CreateIndex(
                name: "Ref_Rule_Idx2",
                table: "Reference_DD_Error_StatusRule_Set",
                columns: new[] { "ValidityStartDate", "ValidityEndDate" },
                unique: true);

            // Extends Idx2 with Description. Its uniqueness follows from Idx1 in the same way.
            migrationBuilder.CreateIndex(
                name: "Ref_Rule_Idx3",
                table: "Reference_DD_Error_StatusRule_Set",
                columns: new[] { "ValidityStartDate", "ValidityEndDate", "Description" },
                unique: true);

            // Covers every column of the table, including the Guid key. A query against
            // Reference_DD_Error_StatusRule_Set can therefore be answered from this index alone.
            migrationBuilder.CreateIndex(
                name: "Ref_Rule_Idx4",
                table: "Reference_DD_Error_StatusRule_Set",
                columns: new[] { "ValidityStartDate", "ValidityEndDate", "Description", "Id" },
                unique: true);

            // This index is not unique. Because TaskName leads the key, it helps lookups that
            // filter on TaskName, optionally narrowed by the validity dates, then ErrorCode and
            // RuleName.
            migrationBuilder.CreateIndex(
                name: "Rulebase_Error_Idx1",
                table: "Rulebase_Error",
                columns: new[] { "TaskName", "ValidityStartDate", "ValidityEndDate", "ErrorCode", "RuleName" });

            // Leads with UKPRN and then FilePreparationDate, which suits lookups of history for
            // one UKPRN. Duplicate rows are allowed.
            migrationBuilder.CreateIndex(
                name: "Rulebase_ErrorMessageHistory_Idx1",
                table: "Rulebase_ErrorMessageHistory",
                columns: new[] { "UKPRN", "FilePreparationDate", "ValidityStartDate", "ValidityEndDate", "ErrorCode" });

            // Rulebase_StatusRule gets two indexes over the same three columns in different
            // orders. This one serves searches that start from RuleName.
            migrationBuilder.CreateIndex(
                name: "Rulebase_StatusRule_Idx1",
                table: "Rulebase_StatusRule",
                columns: new[] { "RuleName", "ValidityEndDate", "ValidityStartDate" });

            // Same columns as Rulebase_StatusRule_Idx1 but led by ValidityEndDate, for searches by
            // date range that have no rule name.
            migrationBuilder.CreateIndex(
                name: "Rulebase_StatusRule_Idx2",
                table: "Rulebase_StatusRule",
                columns: new[] { "ValidityEndDate", "ValidityStartDate", "RuleName" });
        }

        /// <summary>
        /// Drops the seven tables that CreateErrorAndStatusTables creates. Dropping a table also
        /// removes its primary key and indexes, so no DropIndex calls are needed. With no foreign
        /// keys between these tables, the drop order does not matter.
        /// </summary>
        private void DropErrorAndStatusTables(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "Reference_DD_Error_StatusCode_Rule");

            migrationBuilder.DropTable(
                name: "Reference_DD_Error_StatusCode_Set");

            migrationBuilder.DropTable(
                name: "Reference_DD_Error_StatusRule_Set");

            migrationBuilder.DropTable(
                name: "Rulebase_Error");

            migrationBuilder.DropTable(
                name: "Rulebase_ErrorMessageHistory");

            migrationBuilder.DropTable(
                name: "Rulebase_Status");

            migrationBuilder.DropTable(
                name: "Rulebase_StatusRule");
        }
    }
}
