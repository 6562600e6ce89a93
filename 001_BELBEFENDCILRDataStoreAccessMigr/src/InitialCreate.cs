using BELBEFEN.DC.ILR.DataStore.Access;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BELBEFEN.DC.ILR.DataStore.Access.Migrations.Rulebase
{
    public partial class InitialCreate : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            Up_2(migrationBuilder);
            Up_3(migrationBuilder);
            Up_4(migrationBuilder);
            Up_6(migrationBuilder);
            Up_7(migrationBuilder);
            Up_8(migrationBuilder);
            Up_9(migrationBuilder);
            Up_10(migrationBuilder);
            Up_11(migrationBuilder);
        }

        /// <summary>
        /// Drops every table Up creates, child tables before their principals.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "ESFLearningDeliveryDeliverablePeriodisedValues");

            migrationBuilder.DropTable(
                name: "Rulebase_FM35_LearningDelivery_Period");

            migrationBuilder.DropTable(
                name: "Rulebase_FM35_LearningDelivery");

            migrationBuilder.DropTable(
                name: "Rulebase_ALB_LearningDeliveryPeriodisedValues");

            migrationBuilder.DropTable(
                name: "Rulebase_ALB_LearningDelivery");

            migrationBuilder.DropTable(
                name: "AECApprenticeshipPriceEpisodePeriod",
                schema: "Rulebase");

            migrationBuilder.DropTable(
                name: "Rulebase_AEC_ApprenticeshipPriceEpisode",
                schema: "Rulebase");

            Down_7(migrationBuilder);

            migrationBuilder.DropTable(
                name: "Rulebase_DV_Learner");

            migrationBuilder.DropTable(
                name: "ESF_DPOutcome");

            migrationBuilder.DropTable(
                name: "AECLearningDelivery");

            migrationBuilder.DropTable(
                name: "AEC_Historic");

            migrationBuilder.DropTable(
                name: "AppIdLookup");

            migrationBuilder.DropTable(
                name: "LPKeyIDs");

            migrationBuilder.DropTable(
                name: "Reference");

            migrationBuilder.DropTable(
                name: "ValidationError");

            Down_2(migrationBuilder);
        }
    }
}
