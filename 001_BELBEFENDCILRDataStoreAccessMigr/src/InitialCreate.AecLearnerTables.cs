/*
 * Creates and removes the five SQL Server tables of the InitialCreate migration. Two of them form
 * a chain, learner to learning delivery to delivery FAM, joined by composite foreign keys. The
 * other three are a cross-border invalid-learner list, the chain's root learner table and an
 * identity-keyed validation error table with a five-column index. CreateAecLearnerTables makes
 * every table before adding the two foreign keys, so each principal table already exists when its
 * key is added. DropAecLearnerTables removes referencing tables before the tables they point to.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BELBEFEN.DC.ILR.DataStore.Access.Migrations.Rulebase
{
    public partial class InitialCreate : Migration
    {
        private void CreateAecLearnerTables(MigrationBuilder migrationBuilder)
        {
            // This table has no foreign keys, and its composite key allows one row per UKPRN and
            // learner reference pair.
            migrationBuilder.CreateTable(
                name: "InvalidLearner_CrossBorder",
                columns: table => new
                {
                    UKPRN = table.Column<int>(type: "int", nullable: false),
                    LearnRefNumber = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_InvalidLearner_CrossBorder", x => new { x.UKPRN, x.LearnRefNumber });
                });

            migrationBuilder.CreateTable(
                name: "Rulebase_AEC_Learner",
                columns: table => new
                {
                    UKPRN = table.Column<int>(type: "int", nullable: false),
                    LearnRefNumber = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false)
                },
                constraints: table =>
                {
                    // The key name must be used exactly as written if a later migration drops or
                    // renames this constraint.
                    table.PrimaryKey("PK__AEC_Lear__0C29443AB56F4E24", x => new { x.UKPRN, x.LearnRefNumber });
                });

            migrationBuilder.CreateTable(
                name: "Rulebase_AEC_LearningDelivery",
                columns: table => new
                {
                    UKPRN = table.Column<int>(type: "int", nullable: false),
                    LearnRefNumber = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    AimSeqNumber = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Adding AimSeqNumber to the learner key lets one learner hold many
                    // deliveries, one per sequence number.
                    table.PrimaryKey("PK__DQ_AEC_L__E28F81C3BEAC6F10", x => new { x.UKPRN, x.LearnRefNumber, x.AimSeqNumber });
                });

            migrationBuilder.CreateTable(
                name: "Rulebase_AEC_LearningDelivery_FAM",
                columns: table => new
                {
                    UKPRN = table.Column<int>(type: "int", nullable: false),
                    LearnRefNumber = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    AimSeqNumber = table.Column<int>(type: "int", nullable: false),
                    LearnDelFAMType = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: false),
                    LearnDelFAMCode = table.Column<int>(type: "int", nullable: false),
                    LearnDelFAMDateFrom = table.Column<DateTime>(type: "datetime", nullable: false),
                    LearnDelFAMDateTo = table.Column<DateTime>(type: "datetime", nullable: true)
                },
                constraints: table =>
                {
                    // The key covers LearnDelFAMType but not the code or dates. A delivery can
                    // therefore hold only one row per FAM type, and a second row of the same type
                    // with a different DateFrom would break the key.
                    table.PrimaryKey("PK_AECLearningDelivery_FAM", x => new { x.UKPRN, x.LearnRefNumber, x.AimSeqNumber, x.LearnDelFAMType });
                });

            // The UKPRN, learner and aim columns are nullable and have no foreign key. This lets
            // an error row be stored for a record that is absent from the AEC tables.
            migrationBuilder.CreateTable(
                name: "Rulebase_ValidationError",
                columns: table => new
                {
                    ValidationErrorId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    RuleId = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    EntityTag = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    ErrorMessage = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    LearnerRefNumber = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    AimSequenceNumber = table.Column<int>(type: "int", nullable: true),
                    UKPRN = table.Column<int>(type: "int", nullable: true),
                    PeriodTypeCode = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    PeriodIsTypeCode = table.Column<bool>(type: "bit", nullable: true),
                    PeriodNumber = table.Column<int>(type: "int", nullable: true),
                    CollectionDetailEntityItemName = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    CollectionDetailEntityItemValue = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    ValueDateTimeFormat = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ValidationError", x => x.ValidationErrorId);
                });

            // PeriodTypeCode leads the index, so a query can seek on it only when it filters on
            // that column first.
            migrationBuilder.CreateIndex(
                name: "IDX_ValidationError",
                table: "Rulebase_ValidationError",
                columns: new[] { "PeriodTypeCode", "PeriodIsTypeCode", "PeriodNumber", "CollectionDetailEntityItemName", "CollectionDetailEntityItemValue" });

            // With Restrict, deleting a learner that still has deliveries fails, so callers must
            // delete deliveries first.
            migrationBuilder.AddForeignKey(
                name: "FK_AECLearningDelivery_AECLearner",
                table: "Rulebase_AEC_LearningDelivery",
                columns: new[] { "UKPRN", "LearnRefNumber" },
                principalTable: "Rulebase_AEC_Learner",
                principalColumns: new[] { "UKPRN", "LearnRefNumber" },
                onDelete: ReferentialAction.Restrict);

            // The key references all three primary key columns of Rulebase_AEC_LearningDelivery,
            // so a FAM row needs a matching delivery with the same aim sequence number.
            migrationBuilder.AddForeignKey(
                name: "FK_AECLearningDelivery_FAM_AECLearningDelivery",
                table: "Rulebase_AEC_LearningDelivery_FAM",
                columns: new[] { "UKPRN", "LearnRefNumber", "AimSeqNumber" },
                principalTable: "Rulebase_AEC_LearningDelivery",
                principalColumns: new[] { "UKPRN", "LearnRefNumber", "AimSeqNumber" },
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// This step removes only the five tables CreateAecLearnerTables creates. Their constraints and the index go with
        /// them.
        /// </summary>
        private void DropAecLearnerTables(MigrationBuilder migrationBuilder)
        {
            // This table and Rulebase_ValidationError have no foreign keys, so where they fall in
            // the drop order does not matter.
            migrationBuilder.DropTable(
                name: "InvalidLearner_CrossBorder");

            // FAM rows reference deliveries, and SQL Server refuses to drop a table that a foreign
            // key still points to, so this table must go before Rulebase_AEC_LearningDelivery.
            migrationBuilder.DropTable(
                name: "Rulebase_AEC_LearningDelivery_FAM");

            migrationBuilder.DropTable(
                name: "Rulebase_ValidationError");

            // Deliveries can be dropped only after the FAM table, and must be dropped before the
            // learner table they reference.
            migrationBuilder.DropTable(
                name: "Rulebase_AEC_LearningDelivery");

            // Rulebase_AEC_Learner is dropped last because it is the principal table of the chain.
            migrationBuilder.DropTable(
                name: "Rulebase_AEC_Learner");
        }
    }
}
