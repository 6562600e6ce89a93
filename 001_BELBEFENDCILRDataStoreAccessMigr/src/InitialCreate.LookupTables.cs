/*
 * Builds the schema for six lookup and output tables in one pass, all through the MigrationBuilder
 * passed in: AEC_Historic, AppIdLookup, LPKeyIDs, Reference, ValidationError and
 * AECLearningDelivery. Each CreateTable call only queues an operation on the builder, and the
 * database changes when Entity Framework applies the migration. The queued order matters:
 * AECLearningDelivery holds a foreign key to AEC_Historic, so AEC_Historic is queued first. String
 * columns are declared with unicode: false, which maps to varchar rather than nvarchar on SQL
 * Server.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BELBEFEN.DC.ILR.DataStore.Access.Migrations.Rulebase
{
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// Adds every table to the builder it is given and returns nothing. Its operations must run
        /// before anything that depends on these tables, because AECLearningDelivery's foreign key
        /// needs AEC_Historic to exist already.
        /// </summary>
        private void CreateLookupTables(MigrationBuilder migrationBuilder)
        {
            // AEC_Historic has twenty PMC description columns. PMC2Desc allows 100 characters and
            // the rest allow 50, and AECLearningDelivery repeats this layout exactly. LADOB uses
            // smalldatetime, which on SQL Server stores times to the minute and accepts dates only
            // from 1900-01-01 to 2079-06-06.
            migrationBuilder.CreateTable(
                name: "AEC_Historic",
                columns: table => new
                {
                    UKPRN = table.Column<int>(nullable: false),
                    LearnRefNumber = table.Column<string>(unicode: false, maxLength: 12, nullable: false),
                    AppIdentifierOutput = table.Column<string>(unicode: false, maxLength: 100, nullable: false),
                    LADOB = table.Column<DateTime>(type: "smalldatetime", nullable: true),
                    LADQty = table.Column<int>(nullable: true),
                    LLDDFlag = table.Column<int>(nullable: true),
                    PMC1Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC2Desc = table.Column<string>(unicode: false, maxLength: 100, nullable: true),
                    PMC3Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC4Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC5Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC6Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC7Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC8Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC9Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC10Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC11Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC12Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC13Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC14Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC15Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC16Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC17Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC18Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC19Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC20Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    EHCP = table.Column<int>(nullable: true)
                },
                constraints: table =>
                {
                    // The key is composite, so a row is unique per UKPRN, LearnRefNumber and
                    // AppIdentifierOutput together. Two rows may share a UKPRN and LearnRefNumber
                    // if their AppIdentifierOutput differs. The constraint name is given
                    // explicitly, so the database uses this exact string and any later drop or
                    // rename must use it too.
                    table.PrimaryKey("PK__AEC_Hist__9CDF074244F8E38D", x => new { x.UKPRN, x.LearnRefNumber, x.AppIdentifierOutput });
                });

            // AppIdLookup pairs an AppIdentifierOutput with a learner, a provider and four Guid
            // columns. Every column is non-nullable, so each insert must supply all ten values.
            migrationBuilder.CreateTable(
                name: "AppIdLookup",
                columns: table => new
                {
                    AppIdentifierOutput = table.Column<string>(unicode: false, maxLength: 100, nullable: false),
                    IdentifierOutput = table.Column<string>(unicode: false, maxLength: 100, nullable: false),
                    UKPRN = table.Column<int>(nullable: false),
                    LearnRefNumber = table.Column<string>(unicode: false, maxLength: 12, nullable: false),
                    LearningProviderOutput = table.Column<int>(nullable: false),
                    SWSupAimIdOutput = table.Column<Guid>(nullable: false),
                    SWSupAimIdOutputNext = table.Column<Guid>(nullable: false),
                    SWSupAimIdOutput2 = table.Column<Guid>(nullable: false),
                    SWSupAimIdOutputNext2 = table.Column<Guid>(nullable: false),
                    Qty = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // The primary key is AppIdentifierOutput alone. This means one lookup row per
                    // identifier, even though the other tables key on it together with other
                    // columns.
                    table.PrimaryKey("PK__AppIdLoo__155B3FED3BCA6396", x => x.AppIdentifierOutput);
                    // The alternate key covers eight columns, so no two rows may repeat the same
                    // combination. For example, two rows can share UKPRN, LearnRefNumber,
                    // LearningProviderOutput and all four Guids if their IdentifierOutput values
                    // differ. The name is cut short and ends with "~", and that literal string is
                    // what the database stores.
                    table.UniqueConstraint("AK_AppIdLookup_UKPRN_LearnRefNumber_LearningProviderOutput_SWSupAi~", x => new { x.UKPRN, x.LearnRefNumber, x.LearningProviderOutput, x.SWSupAimIdOutput, x.SWSupAimIdOutputNext, x.SWSupAimIdOutput2, x.SWSupAimIdOutputNext2, x.IdentifierOutput });
                });

            // LPKeyIDs is an Id-to-Name lookup in which Name may be null and is limited to 255
            // characters.
            migrationBuilder.CreateTable(
                name: "LPKeyIDs",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false),
                    Name = table.Column<string>(unicode: false, maxLength: 255, nullable: true)
                },
                constraints: table =>
                {
                    // No identity annotation is set on Id here, so inserts must provide the Id
                    // value themselves.
                    table.PrimaryKey("PK_LPKeyIDPKey", x => x.Id);
                });

            // Reference holds coded reference values. Code is at most 6 characters, and there are
            // two descriptions of up to 120 characters each. NumericValue1 uses the SQL Server
            // money type, which keeps four decimal places. The two dates are smalldatetime, so
            // they are limited to minute precision and the 1900 to 2079 range.
            migrationBuilder.CreateTable(
                name: "Reference",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false),
                    Code = table.Column<string>(unicode: false, maxLength: 6, nullable: true),
                    Description = table.Column<string>(unicode: false, maxLength: 120, nullable: true),
                    Description2 = table.Column<string>(unicode: false, maxLength: 120, nullable: true),
                    NumericValue1 = table.Column<decimal>(type: "money", nullable: true),
                    DateValue1 = table.Column<DateTime>(type: "smalldatetime", nullable: true),
                    DateValue2 = table.Column<DateTime>(type: "smalldatetime", nullable: true)
                },
                constraints: table =>
                {
                    // Id is the only key. Code has no unique constraint, so several rows may carry
                    // the same Code.
                    table.PrimaryKey("PK_ReferencePKey", x => x.Id);
                });

            // ValidationError records rule results against an AppIdentifierOutput. RuleName,
            // AppIdentifierOutput, SevList, Ukprn and LearnRefNumber are required. The message and
            // field-value text are optional, capped at 200 and 250 characters.
            migrationBuilder.CreateTable(
                name: "ValidationError",
                columns: table => new
                {
                    RuleName = table.Column<string>(unicode: false, maxLength: 128, nullable: false),
                    AppIdentifierOutput = table.Column<string>(unicode: false, maxLength: 100, nullable: false),
                    SevList = table.Column<string>(unicode: false, maxLength: 128, nullable: false),
                    Ukprn = table.Column<int>(nullable: false),
                    LearnRefNumber = table.Column<string>(unicode: false, maxLength: 12, nullable: false),
                    AimSeqNumber = table.Column<int>(maxLength: 50, nullable: true),
                    ErrorMessage = table.Column<string>(unicode: false, maxLength: 200, nullable: true),
                    FieldValuesList = table.Column<string>(unicode: false, maxLength: 250, nullable: true)
                },
                constraints: table =>
                {
                    // The key is (RuleName, AppIdentifierOutput), so each rule can store at most
                    // one row per identifier. A second insert for the same pair fails, even if its
                    // ErrorMessage or AimSeqNumber differs.
                    table.PrimaryKey("PK__Validati__5F1AFF9FB61B05F2", x => new { x.RuleName, x.AppIdentifierOutput });
                });

            // AECLearningDelivery repeats the AEC_Historic columns, including the 100-character
            // PMC2Desc, and adds a non-nullable bigint AppIdentifier. Its UKPRN, LearnRefNumber
            // and AppIdentifierOutput must match the principal key in type and length (int,
            // varchar(12), varchar(100)) for the foreign key to be accepted.
            migrationBuilder.CreateTable(
                name: "AECLearningDelivery",
                columns: table => new
                {
                    UKPRN = table.Column<int>(nullable: false),
                    LearnRefNumber = table.Column<string>(unicode: false, maxLength: 12, nullable: false),
                    AppIdentifierOutput = table.Column<string>(unicode: false, maxLength: 100, nullable: false),
                    LADOB = table.Column<DateTime>(type: "smalldatetime", nullable: true),
                    LADQty = table.Column<int>(nullable: true),
                    LLDDFlag = table.Column<int>(nullable: true),
                    PMC1Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC2Desc = table.Column<string>(unicode: false, maxLength: 100, nullable: true),
                    PMC3Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC4Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC5Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC6Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC7Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC8Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC9Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC10Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC11Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC12Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC13Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC14Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC15Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC16Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC17Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC18Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC19Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    PMC20Desc = table.Column<string>(unicode: false, maxLength: 50, nullable: true),
                    EHCP = table.Column<int>(nullable: true),
                    AppIdentifier = table.Column<long>(nullable: false)
                },
                constraints: table =>
                {
                    // Every row here must point to an existing AEC_Historic row with the same
                    // three key values, otherwise the insert is rejected. With Cascade, deleting
                    // an AEC_Historic row also deletes all AECLearningDelivery rows that reference
                    // it.
                    table.ForeignKey(
                        name: "FK_AECLearningDelivery_AEC_Historic",
                        columns: x => new { x.UKPRN, x.LearnRefNumber, x.AppIdentifierOutput },
                        principalTable: "AEC_Historic",
                        principalColumns: new[] { "UKPRN", "LearnRefNumber", "AppIdentifierOutput" },
                        onDelete: ReferentialAction.Cascade);
                });
        }
    }
}
