/*
 * Builds the learning-delivery part of the schema in the InitialCreate migration: a parent table,
 * a child period table that hangs off it, and a UKPRN index on each. The parent table is created
 * first because the child's foreign key names it as its principal table, and that table must
 * already exist. Both tables share the three-column key UKPRN, LearnRefNumber, AimSeqNumber, and
 * the child adds Period to it.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BELBEFEN.DC.ILR.DataStore.Access.Migrations.Rulebase
{
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// This step only creates the tables; the migration's Down drops them.
        /// </summary>
        private void CreateFm35LearningDeliveryTables(MigrationBuilder migrationBuilder)
        {
            // Most columns are non-nullable, while optional dates and codes are nullable. Four of
            // the nullable ones (LearnActEndDate, Outcome, ComplDate, WithdrawReason) each have a
            // non-null Has bool column alongside. AppAdjLearnPayAmt_1 to _12 are twelve fixed,
            // non-nullable int columns on the same row, not separate child rows.
            migrationBuilder.CreateTable(
                name: "Rulebase_FM35_LearningDelivery",
                columns: table => new
                {
                    UKPRN = table.Column<int>(nullable: false),
                    LearnRefNumber = table.Column<string>(nullable: false),
                    AimSeqNumber = table.Column<int>(nullable: false),
                    LearnStartDate = table.Column<DateTime>(nullable: false),
                    FundModel = table.Column<int>(nullable: false),
                    StdCode = table.Column<int>(nullable: true),
                    PwayCode = table.Column<int>(nullable: true),
                    FworkCode = table.Column<int>(nullable: true),
                    ProgType = table.Column<int>(nullable: true),
                    CompStatus = table.Column<int>(nullable: false),
                    LearnActEndDate = table.Column<DateTime>(nullable: true),
                    Outcome = table.Column<int>(nullable: true),
                    AchDate = table.Column<DateTime>(nullable: true),
                    OutGrade = table.Column<string>(nullable: true),
                    SWSupAimId = table.Column<string>(nullable: true),
                    PlannedNumOnProgInstalm = table.Column<int>(nullable: false),
                    ComplDate = table.Column<DateTime>(nullable: true),
                    WithdrawReason = table.Column<int>(nullable: true),
                    OTJActHours = table.Column<int>(nullable: false),
                    AppAdjLearnStartDate = table.Column<DateTime>(nullable: true),
                    AppAdjLearnPayAmt_1 = table.Column<int>(nullable: false),
                    AppAdjLearnPayAmt_2 = table.Column<int>(nullable: false),
                    AppAdjLearnPayAmt_3 = table.Column<int>(nullable: false),
                    AppAdjLearnPayAmt_4 = table.Column<int>(nullable: false),
                    AppAdjLearnPayAmt_5 = table.Column<int>(nullable: false),
                    AppAdjLearnPayAmt_6 = table.Column<int>(nullable: false),
                    AppAdjLearnPayAmt_7 = table.Column<int>(nullable: false),
                    AppAdjLearnPayAmt_8 = table.Column<int>(nullable: false),
                    AppAdjLearnPayAmt_9 = table.Column<int>(nullable: false),
                    AppAdjLearnPayAmt_10 = table.Column<int>(nullable: false),
                    AppAdjLearnPayAmt_11 = table.Column<int>(nullable: false),
                    AppAdjLearnPayAmt_12 = table.Column<int>(nullable: false),
                    LearnActEndDateAppliedOutcome = table.Column<DateTime>(nullable: true),
                    HasLearnActEndDate = table.Column<bool>(nullable: false),
                    HasOutcome = table.Column<bool>(nullable: false),
                    HasComplDate = table.Column<bool>(nullable: false),
                    HasWithdrawReason = table.Column<bool>(nullable: false),
                    Achieve = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // A row is identified by the three-column composite key, so a second insert
                    // with the same UKPRN, LearnRefNumber and AimSeqNumber is rejected by the
                    // database.
                    table.PrimaryKey("PK_Rulebase_FM35_LearningDelivery", x => new { x.UKPRN, x.LearnRefNumber, x.AimSeqNumber });
                });

            // Each parent row can own many rows here, one for each distinct Period value.
            migrationBuilder.CreateTable(
                name: "Rulebase_FM35_LearningDelivery_Period",
                columns: table => new
                {
                    UKPRN = table.Column<int>(nullable: false),
                    LearnRefNumber = table.Column<string>(nullable: false),
                    AimSeqNumber = table.Column<int>(nullable: false),
                    Period = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // Period extends the parent key, so one parent can have rows for Period 1 and
                    // Period 2 but only one row for Period 1.
                    table.PrimaryKey("PK_Rulebase_FM35_LearningDelivery_Period", x => new { x.UKPRN, x.LearnRefNumber, x.AimSeqNumber, x.Period });
                    // The foreign key columns match the parent's primary key in order and type.
                    // With Restrict, deleting a parent row that still has Period rows is refused,
                    // so those Period rows have to be deleted first. NoAction on update means key
                    // changes are not cascaded to child rows.
                    table.ForeignKey(
                        name: "FK_FM35LearningDeliveryPeriod_FM35LearningDelivery",
                        columns: x => new { x.UKPRN, x.LearnRefNumber, x.AimSeqNumber },
                        principalTable: "Rulebase_FM35_LearningDelivery",
                        principalColumns: new[] { "UKPRN", "LearnRefNumber", "AimSeqNumber" },
                        onUpdate: ReferentialAction.NoAction,
                        onDelete: ReferentialAction.Restrict);
                });

            // Adds a separate single-column index on UKPRN in this table, alongside the index that
            // backs the composite primary key.
            migrationBuilder.CreateIndex(
                name: "IX_Rulebase_FM35_LearningDelivery_Period_UKPRN",
                table: "Rulebase_FM35_LearningDelivery_Period",
                column: "UKPRN");

            // Adds the same kind of single-column UKPRN index to the parent table.
            migrationBuilder.CreateIndex(
                name: "IX_Rulebase_FM35_LearningDelivery_UKPRN",
                table: "Rulebase_FM35_LearningDelivery",
                column: "UKPRN");
        }
    }
}
