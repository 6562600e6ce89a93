/*
 * Part of the InitialCreate migration. It adds a table of periodised values to the migration
 * builder. The table is keyed on five columns and linked by a foreign key to the deliverable table
 * in the Rulebase schema.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BELBEFEN.DC.ILR.DataStore.Access.Migrations.Rulebase
{
    public partial class InitialCreate : Migration
    {
        private void CreateEsfDeliverableTable(MigrationBuilder migrationBuilder)
        {
            // No schema argument is passed here, so the table goes into the default schema even
            // though its principal table is in Rulebase.
            migrationBuilder.CreateTable(
                name: "ESFLearningDeliveryDeliverablePeriodisedValues",
                columns: table => new
                {
                    UKPRN = table.Column<long>(nullable: false),
                    LearnRefNumber = table.Column<string>(maxLength: 12, nullable: false),
                    AimSeqNumber = table.Column<int>(maxLength: 12, nullable: false),
                    DeliverableCode = table.Column<int>(maxLength: 12, nullable: false),
                    AttributeName = table.Column<string>(maxLength: 12, nullable: false)
                },
                constraints: table =>
                {
                    // Each deliverable can have only one row per attribute name, so a second row
                    // with the same five key values is rejected.
                    table.PrimaryKey("PK__ESF_Lear__1D30C3C10179390C", x => new { x.UKPRN, x.LearnRefNumber, x.AimSeqNumber, x.DeliverableCode, x.AttributeName });
                    // The first four key columns must line up in order with the principal's
                    // columns. Because delete is Restrict, deleting a deliverable that still has
                    // periodised rows fails.
                    table.ForeignKey("FK_ESFLearningDeliveryDeliverablePeriodisedValues_ESFLearningDelivery", x => new { x.UKPRN, x.LearnRefNumber, x.AimSeqNumber, x.DeliverableCode }, "Rulebase_ESF_LearningDeliveryDeliverable", new[] { "UKPRN", "LearnRefNumber", "AimSeqNumber", "DeliverableCode" }, "Rulebase", ReferentialAction.NoAction, ReferentialAction.Restrict);
                });
        }
    }
}
