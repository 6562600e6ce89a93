/*
 * Creates the tables for apprenticeship price-episode data in the Rulebase schema and records the
 * matching EF model. One table holds a row per price episode; the other holds a row per episode
 * and period, linked to it by a composite foreign key. CreateAecPriceEpisodeTables builds the
 * parent first, because the child's constraint refers to it. BuildTargetModel describes the same
 * two entities and their one-to-many link through EF's string-named model builder, giving EF the
 * model as it stands after this migration.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;

namespace BELBEFEN.DC.ILR.DataStore.Access.Migrations.Rulebase
{
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// Adds both tables through the given builder, in a fixed order: parent, then child. The
        /// child's foreign key needs the parent table and its primary key to exist when the
        /// constraint is created. Swapping the two CreateTable calls would make the generated SQL
        /// refer to a table that is not there yet.
        /// </summary>
        private void CreateAecPriceEpisodeTables(MigrationBuilder migrationBuilder)
        {
            // The parent table. Each row is keyed by provider number, learner reference and
            // price-episode identifier. Every column beyond the key is nullable, so a row can be
            // inserted with only its key filled in.
            migrationBuilder.CreateTable(
                name: "Rulebase_AEC_ApprenticeshipPriceEpisode",
                schema: "Rulebase",
                columns: table => new
                {
                    UKPRN = table.Column<int>(type: "int(8)", nullable: false),
                    LearnRefNumber = table.Column<string>(type: "nvarchar(12)", nullable: false),
                    PriceEpisodeIdentifier = table.Column<string>(type: "nvarchar(25)", nullable: false),
                    CareerLearningPilotStartDate = table.Column<DateTime>(type: "nvarchar(255)", nullable: true),
                    CoInvestedSfaContributionPct = table.Column<DateTime>(type: "nvarchar(255)", nullable: true),
                    EmployerAddPaymentAdjValue = table.Column<decimal>(type: "money", nullable: true),
                    EmpOwnContribPctAdjValue = table.Column<decimal>(type: "money", nullable: true),
                    FirstAdditionalPaymentThresholdAdjValue = table.Column<decimal>(type: "money", nullable: true),
                    FirstEmp1618Pay1618AdjValue = table.Column<decimal>(type: "money", nullable: true),
                    FirstProv1618Pay1618AdjValue = table.Column<decimal>(type: "money", nullable: true),
                    PlannedEndDateAdjValue = table.Column<decimal>(type: "money", nullable: true),
                    ProgrammeStartDateIgnore = table.Column<decimal>(type: "money", nullable: true),
                    SecondAdditionalPaymentThresholdAdjValue = table.Column<decimal>(type: "money", nullable: true),
                    SecondEmp1618Pay1618AdjValue = table.Column<decimal>(type: "money", nullable: true),
                    SecondProv1618Pay1618AdjValue = table.Column<decimal>(type: "money", nullable: true),
                    ThresholdDays = table.Column<decimal>(type: "money", nullable: true),
                    TrainPriceBaseValueWithinContractAdjust = table.Column<decimal>(type: "money", nullable: true)
                },
                constraints: table =>
                {
                    // The three-part key makes each episode unique per learner per provider. The
                    // same PriceEpisodeIdentifier may repeat under a different UKPRN or
                    // LearnRefNumber without conflict.
                    table.PrimaryKey("PK__AEC_Appr__BCF596CACDC29C00", x => new { x.UKPRN, x.LearnRefNumber, x.PriceEpisodeIdentifier });
                });

            // The child table holds per-period values for one price episode. It repeats the
            // parent's three key columns and adds Period. Because of this, a child row can only be
            // inserted once a parent row with the same three values exists.
            migrationBuilder.CreateTable(
                name: "AECApprenticeshipPriceEpisodePeriod",
                schema: "Rulebase",
                columns: table => new
                {
                    UKPRN = table.Column<int>(nullable: false),
                    LearnRefNumber = table.Column<string>(type: "nvarchar(12)", unicode: false, maxLength: 12, nullable: false),
                    PriceEpisodeIdentifier = table.Column<string>(type: "nvarchar(25)", unicode: false, maxLength: 25, nullable: false),
                    Period = table.Column<byte>(type: "tinyint", nullable: false),
                    Adjusted = table.Column<byte>(type: "tinyint", nullable: true),
                    ApplicRapidingIndexGBPAdjValue = table.Column<decimal>(type: "money", nullable: true),
                    CompletionPaymentAdjValue = table.Column<decimal>(type: "money", nullable: true),
                    EmpIdAdjValue = table.Column<decimal>(type: "money", nullable: true),
                    LearnerAdditionalPaymentAdjValue = table.Column<decimal>(type: "money", nullable: true),
                    LearnerAdjustedStartDateAdjValue = table.Column<decimal>(type: "money", nullable: true),
                    OnProgAdjValue = table.Column<decimal>(type: "money", nullable: true),
                    SfaContribPctAdjValue = table.Column<decimal>(type: "money", nullable: true)
                },
                constraints: table =>
                {
                    // The child key is the parent key plus Period, so one episode can have at most
                    // one row per Period value. For example, parent (10000001, "L1", "PE-1") can
                    // own (10000001, "L1", "PE-1", 1) and (…, 2), but not a second row with Period
                    // 1. Since Period is a tinyint, it ranges from 0 to 255.
                    table.PrimaryKey("PK__AEC_Appr__9984F1E74EA89AB3", x => new { x.UKPRN, x.LearnRefNumber, x.PriceEpisodeIdentifier, x.Period });
                    // The foreign key ties the child's first three key columns to the parent's
                    // primary key. With Restrict, deleting a parent that still has period rows is
                    // refused by the database. Such a parent's period rows must be deleted first.
                    table.ForeignKey(
                        name: "FK_AECApprenticeshipPriceEpisodePeriod_AECApprenticeshipPriceEpisode",
                        columns: x => new { x.UKPRN, x.LearnRefNumber, x.PriceEpisodeIdentifier },
                        principalSchema: "Rulebase",
                        principalTable: "Rulebase_AEC_ApprenticeshipPriceEpisode",
                        principalColumns: new[] { "UKPRN", "LearnRefNumber", "PriceEpisodeIdentifier" },
                        onDelete: ReferentialAction.Restrict);
                });
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // These are model-wide annotations. Relational:MaxIdentifierLength tells EF the
            // longest identifier it may generate for names such as keys and indexes, so derived
            // names longer than 64 characters are shortened.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.0-preview7.19362.6")
                .HasAnnotation("Relational:MaxIdentifierLength", 64);

            // Describes the parent entity with the same column names and store types as the parent
            // CreateTable call. If either side changes without the other, EF will see a difference
            // when it compares models for the next migration.
            modelBuilder.Entity("BELBEFEN.DC.ILR.DataStore.EF.Valid.AECApprenticeshipPriceEpisode", b =>
                {
                    b.Property<int>("UKPRN")
                        .HasColumnName("UKPRN")
                        .HasColumnType("int(8)");

                    b.Property<string>("LearnRefNumber")
                        .HasColumnName("LearnRefNumber")
                        .HasColumnType("nvarchar(12)");

                    b.Property<string>("PriceEpisodeIdentifier")
                        .HasColumnName("PriceEpisodeIdentifier")
                        .HasColumnType("nvarchar(25)");

                    b.Property<DateTime?>("CareerLearningPilotStartDate")
                        .HasColumnName("CareerLearningPilotStartDate")
                        .HasColumnType("nvarchar(255)");

                    b.Property<DateTime?>("CoInvestedSfaContributionPct")
                        .HasColumnName("CoInvestedSfaContributionPct")
                        .HasColumnType("nvarchar(255)");

                    b.Property<decimal?>("EmployerAddPaymentAdjValue")
                        .HasColumnName("EmployerAddPaymentAdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("EmpOwnContribPctAdjValue")
                        .HasColumnName("EmpOwnContribPctAdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("FirstAdditionalPaymentThresholdAdjValue")
                        .HasColumnName("FirstAdditionalPaymentThresholdAdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("FirstEmp1618Pay1618AdjValue")
                        .HasColumnName("FirstEmp1618Pay1618AdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("FirstProv1618Pay1618AdjValue")
                        .HasColumnName("FirstProv1618Pay1618AdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("PlannedEndDateAdjValue")
                        .HasColumnName("PlannedEndDateAdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("ProgrammeStartDateIgnore")
                        .HasColumnName("ProgrammeStartDateIgnore")
                        .HasColumnType("money");

                    b.Property<decimal?>("SecondAdditionalPaymentThresholdAdjValue")
                        .HasColumnName("SecondAdditionalPaymentThresholdAdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("SecondEmp1618Pay1618AdjValue")
                        .HasColumnName("SecondEmp1618Pay1618AdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("SecondProv1618Pay1618AdjValue")
                        .HasColumnName("SecondProv1618Pay1618AdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("ThresholdDays")
                        .HasColumnName("ThresholdDays")
                        .HasColumnType("money");

                    b.Property<decimal?>("TrainPriceBaseValueWithinContractAdjust")
                        .HasColumnName("TrainPriceBaseValueWithinContractAdjust")
                        .HasColumnType("money");

                    // The key is declared in the same column order as the table's primary key. The
                    // child's HasForeignKey further down relies on that same three-column order to
                    // match principal to dependent.
                    b.HasKey("UKPRN", "LearnRefNumber", "PriceEpisodeIdentifier");

                    b.ToTable("Rulebase_AEC_ApprenticeshipPriceEpisode","Rulebase");
                });

            // Describes the child entity. Unlike the parent, its string keys carry IsRequired, an
            // explicit maximum length and IsUnicode(false), mirroring the maxLength and unicode
            // arguments of the second CreateTable call.
            modelBuilder.Entity("BELBEFEN.DC.ILR.DataStore.EF.Valid.AECApprenticeshipPriceEpisodePeriod", b =>
                {
                    b.Property<int>("UKPRN")
                        .HasColumnName("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .IsRequired()
                        .HasColumnName("LearnRefNumber")
                        .HasColumnType("nvarchar(12)")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<string>("PriceEpisodeIdentifier")
                        .IsRequired()
                        .HasColumnName("PriceEpisodeIdentifier")
                        .HasColumnType("nvarchar(25)")
                        .HasMaxLength(25)
                        .IsUnicode(false);

                    // Period is a non-nullable byte, because it is part of the key. Adjusted,
                    // which has the same store type, stays nullable as byte?.
                    b.Property<byte>("Period")
                        .HasColumnName("Period")
                        .HasColumnType("tinyint");

                    b.Property<byte?>("Adjusted")
                        .HasColumnName("Adjusted")
                        .HasColumnType("tinyint");

                    b.Property<decimal?>("ApplicRapidingIndexGBPAdjValue")
                        .HasColumnName("ApplicRapidingIndexGBPAdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("CompletionPaymentAdjValue")
                        .HasColumnName("CompletionPaymentAdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("EmpIdAdjValue")
                        .HasColumnName("EmpIdAdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("LearnerAdditionalPaymentAdjValue")
                        .HasColumnName("LearnerAdditionalPaymentAdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("LearnerAdjustedStartDateAdjValue")
                        .HasColumnName("LearnerAdjustedStartDateAdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("OnProgAdjValue")
                        .HasColumnName("OnProgAdjValue")
                        .HasColumnType("money");

                    b.Property<decimal?>("SfaContribPctAdjValue")
                        .HasColumnName("SfaContribPctAdjValue")
                        .HasColumnType("money");

                    // This four-part key matches the child table's primary key. It is also the key
                    // EF uses to track period rows, so two rows for the same episode and Period
                    // cannot both be tracked at once.
                    b.HasKey("UKPRN", "LearnRefNumber", "PriceEpisodeIdentifier", "Period");

                    b.ToTable("AECApprenticeshipPriceEpisodePeriod","Rulebase");
                });

            // Calling Entity again with the same name adds configuration to the entity already
            // defined above rather than creating a second one. Keeping the relationship in its own
            // block means both entities are fully declared before one refers to the other.
            modelBuilder.Entity("BELBEFEN.DC.ILR.DataStore.EF.Valid.AECApprenticeshipPriceEpisodePeriod", b =>
                {
                    // Declares a reference navigation, AECApprenticeshipPriceEpisode, from period
                    // to episode, and a collection navigation,
                    // AECApprenticeshipPriceEpisodePeriods, back the other way. HasForeignKey
                    // names the three child columns in the same order as the parent's key, so
                    // UKPRN maps to UKPRN, LearnRefNumber to LearnRefNumber, and so on.
                    b.HasOne("BELBEFEN.DC.ILR.DataStore.EF.Valid.AECApprenticeshipPriceEpisode", "AECApprenticeshipPriceEpisode")
                        .WithMany("AECApprenticeshipPriceEpisodePeriods")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "PriceEpisodeIdentifier");
                });
#pragma warning restore 612, 618
        }
    }
}
