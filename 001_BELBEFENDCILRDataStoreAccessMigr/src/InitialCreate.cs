using BELBEFEN.DC.ILR.DataStore.Access;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BELBEFEN.DC.ILR.DataStore.Access.Migrations.Rulebase
{
    public partial class InitialCreate : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            CreateErrorAndStatusTables(migrationBuilder);
            CreateLookupTables(migrationBuilder);
            CreateEsfOutcomeTable(migrationBuilder);
            CreateDvLearnerTable(migrationBuilder);
            CreateAecLearnerTables(migrationBuilder);
            CreateAecPriceEpisodeTables(migrationBuilder);
            CreateAlbLearningDeliveryTables(migrationBuilder);
            CreateFm35LearningDeliveryTables(migrationBuilder);
            CreateEsfDeliverableTable(migrationBuilder);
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

            DropAecLearnerTables(migrationBuilder);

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

            DropErrorAndStatusTables(migrationBuilder);
        }
    }
}
