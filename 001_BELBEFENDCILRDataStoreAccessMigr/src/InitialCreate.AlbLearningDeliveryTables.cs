/*
 * Defines two related tables as part of a partial Entity Framework Core migration. The first table
 * holds one row per learner, aim and attribute name, with funding details, typed value columns and
 * twelve integer period columns. The second table holds twelve decimal period values for the same
 * key and references the first table through a composite foreign key. The first CreateTable call
 * has to come before the second, because the foreign key needs its principal table to exist.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace BELBEFEN.DC.ILR.DataStore.Access.Migrations.Rulebase
{
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// Adds create-table operations to the builder that is passed in. The database is changed
        /// only when the migration runs, so the order of these calls is the order in which the
        /// tables are created.
        /// </summary>
        private void CreateAlbLearningDeliveryTables(MigrationBuilder migrationBuilder)
        {
            // Only the four key columns are required, and every other column may be null.
            // DateValue, NumberValue, IntegerValue and TextValue can therefore each be left empty.
            // As decimal(9,5), NumberValue has four integer digits and five fractional digits, so
            // its largest value is 9999.99999.
            migrationBuilder.CreateTable(
                name: "Rulebase_ALB_LearningDelivery",
                columns: table => new
                {
                    UKPRN = table.Column<int>(nullable: false),
                    LearnRefNumber = table.Column<string>(maxLength: 12, nullable: false),
                    AimSeqNumber = table.Column<int>(nullable: false),
                    AttributeName = table.Column<string>(maxLength: 200, nullable: false),
                    FundLineType = table.Column<string>(maxLength: 100, nullable: true),
                    SourceOfFunding = table.Column<int>(nullable: true),
                    FundModel = table.Column<int>(nullable: true),
                    FundingFactor = table.Column<int>(nullable: true),
                    OrgId1 = table.Column<int>(nullable: true),
                    OrgId2 = table.Column<int>(nullable: true),
                    OrgId3 = table.Column<int>(nullable: true),
                    StartDate = table.Column<DateTime>(nullable: true),
                    DateValue = table.Column<DateTime>(nullable: true),
                    NumberValue = table.Column<decimal>(type: "decimal(9,5)", nullable: true),
                    IntegerValue = table.Column<int>(nullable: true),
                    TextValue = table.Column<string>(maxLength: 200, nullable: true),
                    Period_1 = table.Column<int>(nullable: true),
                    Period_2 = table.Column<int>(nullable: true),
                    Period_3 = table.Column<int>(nullable: true),
                    Period_4 = table.Column<int>(nullable: true),
                    Period_5 = table.Column<int>(nullable: true),
                    Period_6 = table.Column<int>(nullable: true),
                    Period_7 = table.Column<int>(nullable: true),
                    Period_8 = table.Column<int>(nullable: true),
                    Period_9 = table.Column<int>(nullable: true),
                    Period_10 = table.Column<int>(nullable: true),
                    Period_11 = table.Column<int>(nullable: true),
                    Period_12 = table.Column<int>(nullable: true)
                },
                constraints: table =>
                {
                    // A row is identified by the four columns together. The same learner and aim
                    // can have several rows only if AttributeName differs, and a duplicate of all
                    // four values is rejected.
                    table.PrimaryKey("PK__ALB_Lear__0C29443A1A0A9B98", x => new { x.UKPRN, x.LearnRefNumber, x.AimSeqNumber, x.AttributeName });
                });

            // The key columns repeat the types and lengths of the first table's key, such as a
            // 12-character LearnRefNumber. They must match for the foreign key below to be valid.
            migrationBuilder.CreateTable(
                name: "Rulebase_ALB_LearningDeliveryPeriodisedValues",
                columns: table => new
                {
                    UKPRN = table.Column<int>(nullable: false),
                    LearnRefNumber = table.Column<string>(maxLength: 12, nullable: false),
                    AimSeqNumber = table.Column<int>(nullable: false),
                    AttributeName = table.Column<string>(maxLength: 200, nullable: false),
                    Period_1 = table.Column<decimal>(type: "decimal(9,5)", nullable: true),
                    Period_2 = table.Column<decimal>(type: "decimal(9,5)", nullable: true),
                    Period_3 = table.Column<decimal>(type: "decimal(9,5)", nullable: true),
                    Period_4 = table.Column<decimal>(type: "decimal(9,5)", nullable: true),
                    Period_5 = table.Column<decimal>(type: "decimal(9,5)", nullable: true),
                    Period_6 = table.Column<decimal>(type: "decimal(9,5)", nullable: true),
                    Period_7 = table.Column<decimal>(type: "decimal(9,5)", nullable: true),
                    Period_8 = table.Column<decimal>(type: "decimal(9,5)", nullable: true),
                    Period_9 = table.Column<decimal>(type: "decimal(9,5)", nullable: true),
                    Period_10 = table.Column<decimal>(type: "decimal(9,5)", nullable: true),
                    Period_11 = table.Column<decimal>(type: "decimal(9,5)", nullable: true),
                    Period_12 = table.Column<decimal>(type: "decimal(9,5)", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key uses the same columns as the foreign key. Each delivery row
                    // can therefore have at most one periodised row.
                    table.PrimaryKey("PK__ALB_Lear__FED24A87C6A4F732", x => new { x.UKPRN, x.LearnRefNumber, x.AimSeqNumber, x.AttributeName });
                    // With Restrict on delete, a delivery row cannot be deleted while a periodised
                    // row still references it, so child rows must be removed first. With NoAction
                    // on update, a change to a referenced parent key is not cascaded and fails the
                    // constraint check.
                    table.ForeignKey(
                        name: "FK_ALBLearningDeliveryPeriodisedValues_ALBLearningDelivery",
                        columns: x => new { x.UKPRN, x.LearnRefNumber, x.AimSeqNumber, x.AttributeName },
                        principalTable: "Rulebase_ALB_LearningDelivery",
                        principalColumns: new[] { "UKPRN", "LearnRefNumber", "AimSeqNumber", "AttributeName" },
                        onUpdate: ReferentialAction.NoAction,
                        onDelete: ReferentialAction.Restrict);
                });
        }
    }
}
