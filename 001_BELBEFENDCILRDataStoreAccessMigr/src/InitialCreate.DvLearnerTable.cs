/*
 * Defines, as one step of the InitialCreate migration, a learner table whose rows are keyed by
 * provider number and learner reference and tied to the matching provider row in
 * Rulebase_DV_global.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BELBEFEN.DC.ILR.DataStore.Access.Migrations.Rulebase
{
    public partial class InitialCreate : Migration
    {
        private void CreateDvLearnerTable(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
            name: "Rulebase_DV_Learner",
            columns: table => new
            {
                UKPRN = table.Column<long>(nullable: false),
                LearnRefNumber = table.Column<string>(nullable: false),
            },
            constraints: table =>
            {
                // The composite key lets one LearnRefNumber recur under different UKPRNs but
                // rejects a repeat within one UKPRN.
                table.PrimaryKey("PK__DV_Learn__2770A727C2D0FABB", x => new { x.UKPRN, x.LearnRefNumber });
                // Each learner's UKPRN must already exist in the global table, and Restrict blocks
                // deleting a global row while learners still reference it.
                table.ForeignKey(
                    name: "FK_DVLearner_DVglobal",
                    x => x.UKPRN,
                    principalTable: "Rulebase_DV_global",
                    principalColumn: "UKPRN",
                    principalSchema: "Rulebase",
                    onDelete: ReferentialAction.Restrict);
            });
        }
    }
}
