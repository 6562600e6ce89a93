/*
 * Defines a helper on the InitialCreate migration that creates the ESF_DPOutcome table, with every
 * column required.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

namespace BELBEFEN.DC.ILR.DataStore.Access.Migrations.Rulebase
{
    public partial class InitialCreate : Migration
    {
        private void CreateEsfOutcomeTable(MigrationBuilder migrationBuilder)
        {
            // OutStartDate is mapped to smalldatetime rather than the provider's default DateTime
            // type, so values are stored to the minute.
            migrationBuilder.CreateTable(
                name: "ESF_DPOutcome",
                columns: table => new
                {
                    UKPRN = table.Column<decimal>(nullable: false),
                    LearnRefNumber = table.Column<string>(maxLength: 12, nullable: false),
                    OutCode = table.Column<byte>(nullable: false),
                    OutType = table.Column<string>(maxLength: 3, nullable: false),
                    OutStartDate = table.Column<DateTime>(type: "smalldatetime", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key covers all five columns, so only rows that repeat every
                    // value are rejected as duplicates.
                    table.PrimaryKey("PK__ESF_DPOu__1D621D29038FDA23", x => new { x.UKPRN, x.LearnRefNumber, x.OutCode, x.OutType, x.OutStartDate });
                });
        }
    }
}
