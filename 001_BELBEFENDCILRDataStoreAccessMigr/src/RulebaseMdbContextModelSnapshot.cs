/*
 * Describes, as string-named EF Core configuration, the database that RulebaseMdbContext maps.
 * That means a family of provider-keyed tables in schema Rulebase plus one standalone
 * ValidationError table. BuildModel works in two passes. The first declares every entity with its
 * columns, lengths, store types and primary keys. The second only adds foreign keys, which chain
 * period and periodised-value rows to learning deliveries or learners, learners to a per-provider
 * global row, and so on. The migrations tooling builds this model and diffs it against the
 * context's current model to produce the next migration, so a hand edit here changes what that
 * migration will contain. Entities are named by string rather than CLR type, so the snapshot does
 * not depend on the entity classes.
 */
using System;
using EntityFrameworkCore.Jet.Metadata;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;

namespace BELBEFEN.DC.ILR.DataStore.Access.Migrations.Rulebase
{
    /// <summary>
    /// The attribute is how the migrations tooling pairs this snapshot with RulebaseMdbContext.
    /// Pointing it at another context type would detach the snapshot from this context's
    /// migrations, and the next migration would be diffed against an empty model.
    /// </summary>
    [DbContext(typeof(RulebaseMdbContext))]
    internal class RulebaseMdbContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// The ModelSnapshot base class calls this once, when its Model is first read, and passes a
        /// builder with no conventions. Only what is written below ends up in the compared model: a
        /// length, store type or key omitted here is absent, not filled in by convention.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Model-wide annotations are set before any entity. The Jet IdentityColumn strategy is
            // the default for properties marked ValueGeneratedOnAdd; in this snapshot that is only
            // ValidationError.Id, so that is the only identity column. ProductVersion just records
            // which EF Core build wrote the file; it shapes no table.
            modelBuilder
                .HasAnnotation("Jet:ValueGenerationStrategy", JetValueGenerationStrategy.IdentityColumn)
                .HasAnnotation("ProductVersion", "2.2.4-servicing-10062");

            // One row per price episode of an AEC learner. The three-part key (provider, learner
            // reference, episode identifier) fixes the grain, so writing two episodes with the
            // same identifier for one learner fails on the primary key. Its parent is AEC_Learner,
            // and the relationship is added in the second pass below.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_ApprenticeshipPriceEpisode", b =>
                {
                    // UKPRN is a non-nullable int and, as the first key part, is required. The
                    // snapshot gives it no value generation, so each row must already carry the
                    // provider number chosen by the code that writes it. The same holds for UKPRN
                    // in every keyed entity below.
                    b.Property<int>("UKPRN");

                    // LearnRefNumber is capped at 12 characters and stored non-Unicode. Every
                    // table that takes part in a foreign key repeats this exact definition, so a
                    // composite key such as (UKPRN, LearnRefNumber) compares the same column type
                    // on both sides of each relationship.
                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    // The episode identifier allows at most 25 non-Unicode characters. It is the
                    // third key part here, and the third part of the foreign key from both AEC
                    // price episode child tables, which declare it identically.
                    b.Property<string>("PriceEpisodeIdentifier")
                        .HasMaxLength(25)
                        .IsUnicode(false);

                    // Dates use the explicit store type "date" instead of the provider's default
                    // for DateTime. Because the property is DateTime?, the column is nullable, so
                    // an episode without a known effective start date is stored with null rather
                    // than a sentinel date.
                    b.Property<DateTime?>("EpisodeEffectiveTNPStartDate")
                        .HasColumnType("date");

                    b.Property<DateTime?>("EpisodeStartDate")
                        .HasColumnType("date");

                    // decimal(12, 5) keeps five digits after the point and seven before, so the
                    // largest storable value is 9,999,999.99999. An amount of 10,000,000 would not
                    // fit. Every monetary and proportion column of this entity uses the same type.
                    b.Property<decimal?>("PriceEpisode1618FUBalValue")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisode1618FUMonthInstValue")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisode1618FUTotEarnings")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisode1618FrameworkUpliftRemainingAmount")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisode1618FrameworkUpliftTotPrevEarnings")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<DateTime?>("PriceEpisodeActualEndDate")
                        .HasColumnType("date");

                    b.Property<DateTime?>("PriceEpisodeActualEndDateIncEPA")
                        .HasColumnType("date");

                    // Integer counts carry no explicit store type, so the Jet provider's default
                    // int mapping applies. int? makes the column nullable, so a missing count
                    // reads back as null, not zero.
                    b.Property<int?>("PriceEpisodeActualInstalments");

                    // The agreement id is limited to six non-Unicode characters. A longer value
                    // would exceed the column length recorded here.
                    b.Property<string>("PriceEpisodeAgreeId")
                        .HasMaxLength(6)
                        .IsUnicode(false);

                    b.Property<int?>("PriceEpisodeAimSeqNumber");

                    b.Property<decimal?>("PriceEpisodeApplic1618FrameworkUpliftCompElement")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeCappedRemainingTNPAmount")
                        .HasColumnType("decimal(12, 5)");

                    // Stored as a nullable int with the default mapping. Nothing in the model
                    // restricts which integers are allowed.
                    b.Property<int?>("PriceEpisodeCompExemCode");

                    // bool? gives a three-state column: true, false, or null when the writer
                    // supplied no value. Code reading it must handle the null case separately from
                    // false.
                    b.Property<bool?>("PriceEpisodeCompleted");

                    b.Property<decimal?>("PriceEpisodeCompletionElement")
                        .HasColumnType("decimal(12, 5)");

                    // Contract type is a non-Unicode string of up to 50 characters.
                    // AEC_LearningDelivery_Period.LearnDelContType uses the same length.
                    b.Property<string>("PriceEpisodeContractType")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<decimal?>("PriceEpisodeCumulativePMRs")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeExpectedTotalMonthlyValue")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<DateTime?>("PriceEpisodeFirstAdditionalPaymentThresholdDate")
                        .HasColumnType("date");

                    // Funding line types allow 100 characters. The same limit appears on the fund
                    // line columns of AEC_LearningDelivery and AEC_LearningDelivery_Period, so a
                    // value that fits in one fits in the others.
                    b.Property<string>("PriceEpisodeFundLineType")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<decimal?>("PriceEpisodeInstalmentValue")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<DateTime?>("PriceEpisodeLearnerAdditionalPaymentThresholdDate")
                        .HasColumnType("date");

                    b.Property<DateTime?>("PriceEpisodePlannedEndDate")
                        .HasColumnType("date");

                    b.Property<int?>("PriceEpisodePlannedInstalments");

                    b.Property<decimal?>("PriceEpisodePreviousEarnings")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodePreviousEarningsSameProvider")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<DateTime?>("PriceEpisodeRedStartDate")
                        .HasColumnType("date");

                    b.Property<int?>("PriceEpisodeRedStatusCode");

                    b.Property<decimal?>("PriceEpisodeRemainingAmountWithinUpperLimit")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeRemainingTNPAmount")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<DateTime?>("PriceEpisodeSecondAdditionalPaymentThresholdDate")
                        .HasColumnType("date");

                    b.Property<decimal?>("PriceEpisodeTotalEarnings")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeTotalPMRs")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeTotalTNPPrice")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeUpperBandLimit")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeUpperLimitAdjustment")
                        .HasColumnType("decimal(12, 5)");

                    // TNP1 to TNP4 use the same decimal(12, 5) type as the other price fields. A
                    // value with more than five fractional digits, such as 1234.123456, cannot be
                    // held exactly by the column.
                    b.Property<decimal?>("TNP1")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("TNP2")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("TNP3")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("TNP4")
                        .HasColumnType("decimal(12, 5)");

                    // This three-part key is both the row identity and the principal key that
                    // AEC_ApprenticeshipPriceEpisode_Period and _PeriodisedValue reference.
                    // HasName pins the constraint name, so generated migrations keep the name used
                    // in the database instead of deriving a new one.
                    b.HasKey("UKPRN", "LearnRefNumber", "PriceEpisodeIdentifier")
                        .HasName("PK__AEC_Appr__BCF596CACDC29C00");

                    // The table name repeats the Rulebase_ prefix and also sits in schema
                    // Rulebase. Every entity here except ValidationError follows this pattern.
                    // Changing either name without a migration makes the next generated migration
                    // rename the table.
                    b.ToTable("Rulebase_AEC_ApprenticeshipPriceEpisode", "Rulebase");
                });

            // Period rows for a price episode. Adding Period as the fourth key part lets one
            // episode own several rows. For example, an episode with values for periods 1 to 12
            // has twelve rows sharing the same first three key values.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_ApprenticeshipPriceEpisode_Period", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<string>("PriceEpisodeIdentifier")
                        .HasMaxLength(25)
                        .IsUnicode(false);

                    // Period is a required int key part. The model sets no range on it, so the
                    // store accepts any int value; any limit on which periods are written is up to
                    // the code that writes the rows.
                    b.Property<int>("Period");

                    b.Property<decimal?>("PriceEpisodeApplic1618FrameworkUpliftBalancing")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeApplic1618FrameworkUpliftCompletionPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeApplic1618FrameworkUpliftOnProgPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeBalancePayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeBalanceValue")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeCompletionPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeFirstDisadvantagePayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeFirstEmp1618Pay")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeFirstProv1618Pay")
                        .HasColumnType("decimal(12, 5)");

                    // A count of instalments per period, stored as nullable int. It is the only
                    // whole-number value in this table besides the flag on
                    // PriceEpisodeLevyNonPayInd.
                    b.Property<int?>("PriceEpisodeInstalmentsThisPeriod");

                    b.Property<decimal?>("PriceEpisodeLSFCash")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeLearnerAdditionalPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<int?>("PriceEpisodeLevyNonPayInd");

                    b.Property<decimal?>("PriceEpisodeOnProgPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeProgFundIndMaxEmpCont")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeProgFundIndMinCoInvest")
                        .HasColumnType("decimal(12, 5)");

                    // Percentage-style values share decimal(12, 5) with the money columns, so a
                    // value such as 0.95 is held as 0.95000. Up to five fractional digits survive.
                    b.Property<decimal?>("PriceEpisodeSFAContribPct")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeSecondDisadvantagePayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeSecondEmp1618Pay")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeSecondProv1618Pay")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("PriceEpisodeTotProgFunding")
                        .HasColumnType("decimal(12, 5)");

                    // The four-part key allows exactly one row per episode and period. A second
                    // row for the same episode and period violates the primary key rather than
                    // replacing the first.
                    b.HasKey("UKPRN", "LearnRefNumber", "PriceEpisodeIdentifier", "Period")
                        .HasName("PK__AEC_Appr__9984F1E74EA89AB3");

                    // The index covers the first three key columns, which are also the foreign key
                    // to the parent episode declared below. Its name is fixed by HasName so
                    // migrations keep it stable.
                    b.HasIndex("UKPRN", "LearnRefNumber", "PriceEpisodeIdentifier")
                        .HasName("ix_AEC_ApprenticeshipPriceEpisodePeriod");

                    b.ToTable("Rulebase_AEC_ApprenticeshipPriceEpisode_Period", "Rulebase");
                });

            // Holds per-period data in wide form: one row per episode and attribute, with twelve
            // Period_n columns holding that attribute's value in each period. AttributeName is a
            // key part, so each attribute name appears at most once per episode.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_ApprenticeshipPriceEpisode_PeriodisedValue", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<string>("PriceEpisodeIdentifier")
                        .HasMaxLength(25)
                        .IsUnicode(false);

                    // Attribute names allow 100 non-Unicode characters. A name longer than that
                    // cannot be stored and so cannot form a key.
                    b.Property<string>("AttributeName")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    // Each Period_n is an optional decimal(12, 5), so a period without a value
                    // stores null. Null is distinct from an explicit 0.00000.
                    b.Property<decimal?>("Period_1")
                        .HasColumnType("decimal(12, 5)");

                    // The snapshot lists non-key properties sorted by name, so Period_10,
                    // Period_11 and Period_12 sit between Period_1 and Period_2. This ordinal
                    // string order says nothing about column order and is not meant to be
                    // renumbered.
                    b.Property<decimal?>("Period_10")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_11")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_12")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_2")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_3")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_4")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_5")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_6")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_7")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_8")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_9")
                        .HasColumnType("decimal(12, 5)");

                    // The four-part key ends in AttributeName rather than a period number. The
                    // periods live in columns, so a row is found by episode plus attribute name.
                    b.HasKey("UKPRN", "LearnRefNumber", "PriceEpisodeIdentifier", "AttributeName")
                        .HasName("PK__AEC_Appr__4E0E98778FF23B7C");

                    b.ToTable("Rulebase_AEC_ApprenticeshipPriceEpisode_PeriodisedValues", "Rulebase");
                });

            // Keyed by provider, learner reference and AppIdentifierOutput. Unlike the other AEC
            // tables it gets no relationship in the second pass, so its rows do not need a
            // matching AEC_Learner row.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_HistoricEarningOutput", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    // AppIdentifierOutput is the third key part and is capped at ten non-Unicode
                    // characters.
                    b.Property<string>("AppIdentifierOutput")
                        .HasMaxLength(10)
                        .IsUnicode(false);

                    b.Property<bool?>("AppProgCompletedInTheYearOutput");

                    b.Property<int?>("HistoricDaysInYearOutput");

                    b.Property<DateTime?>("HistoricEffectiveTNPStartDateOutput")
                        .HasColumnType("date");

                    b.Property<int?>("HistoricEmpIdEndWithinYearOutput");

                    b.Property<int?>("HistoricEmpIdStartWithinYearOutput");

                    b.Property<int?>("HistoricFworkCodeOutput");

                    b.Property<DateTime?>("HistoricLearnDelProgEarliestACT2DateOutput")
                        .HasColumnType("date");

                    b.Property<bool?>("HistoricLearner1618AtStartOutput");

                    b.Property<decimal?>("HistoricPMRAmountOutput")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<int?>("HistoricProgTypeOutput");

                    b.Property<DateTime?>("HistoricProgrammeStartDateIgnorePathwayOutput")
                        .HasColumnType("date");

                    b.Property<DateTime?>("HistoricProgrammeStartDateMatchPathwayOutput")
                        .HasColumnType("date");

                    b.Property<int?>("HistoricPwayCodeOutput");

                    b.Property<int?>("HistoricSTDCodeOutput");

                    b.Property<decimal?>("HistoricTNP1Output")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("HistoricTNP2Output")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("HistoricTNP3Output")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("HistoricTNP4Output")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("HistoricTotal1618UpliftPaymentsInTheYear")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("HistoricTotalProgAimPaymentsInTheYear")
                        .HasColumnType("decimal(12, 5)");

                    // Stored as a double with the explicit store type "double". A double holds
                    // whole numbers exactly up to 2^53 (about 9.0 × 10^15), so a ten-digit integer
                    // round-trips without loss. The column is nullable here, unlike
                    // AEC_Learner.ULN.
                    b.Property<double?>("HistoricULNOutput")
                        .HasColumnType("double");

                    b.Property<DateTime?>("HistoricUptoEndDateOutput")
                        .HasColumnType("date");

                    b.Property<decimal?>("HistoricVirtualTNP3EndofThisYearOutput")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("HistoricVirtualTNP4EndofThisYearOutput")
                        .HasColumnType("decimal(12, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "AppIdentifierOutput")
                        .HasName("PK__AEC_Hist__9CDF074244F8E38D");

                    b.ToTable("Rulebase_AEC_HistoricEarningOutput", "Rulebase");
                });

            // Middle layer of the AEC hierarchy. Its (UKPRN, LearnRefNumber) key is what the price
            // episode and learning delivery foreign keys reference, and its UKPRN must in turn
            // match an AEC_global row.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_Learner", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    // ULN is a non-nullable double, so every AEC_Learner row must supply it.
                    // Omitting it makes the insert fail instead of storing null.
                    b.Property<double>("ULN")
                        .HasColumnType("double");

                    b.HasKey("UKPRN", "LearnRefNumber")
                        .HasName("PK__AEC_Lear__2770A72721AD3348");

                    b.ToTable("Rulebase_AEC_Learner", "Rulebase");
                });

            // One row per learning aim of an AEC learner. The key adds AimSeqNumber to the learner
            // key, so the same aim number can repeat across learners but not within one.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_LearningDelivery", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    // AimSeqNumber is an int here, as in every learning delivery table. It is a
                    // long only in the validation error tables, which take part in no
                    // relationship, so the foreign keys below always join int to int.
                    b.Property<int>("AimSeqNumber");

                    b.Property<int?>("ActualDaysIL");

                    b.Property<int?>("ActualNumInstalm");

                    b.Property<DateTime?>("AdjStartDate")
                        .HasColumnType("date");

                    b.Property<int?>("AgeAtProgStart");

                    b.Property<DateTime?>("AppAdjLearnStartDate")
                        .HasColumnType("date");

                    b.Property<DateTime?>("AppAdjLearnStartDateMatchPathway")
                        .HasColumnType("date");

                    b.Property<DateTime?>("ApplicCompDate")
                        .HasColumnType("date");

                    // A proportion stored with the money precision decimal(12, 5), allowing up to
                    // seven integer digits.
                    b.Property<decimal?>("CombinedAdjProp")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<bool?>("Completed");

                    b.Property<DateTime?>("FirstIncentiveThresholdDate")
                        .HasColumnType("date");

                    b.Property<bool?>("FundStart");

                    b.Property<decimal?>("LDApplic1618FrameworkUpliftTotalActEarnings")
                        .HasColumnType("decimal(12, 5)");

                    // LearnAimRef is limited to eight non-Unicode characters here.
                    // ValidationError.LearnAimRef allows far more, so a value copied from there
                    // may not fit this column.
                    b.Property<string>("LearnAimRef")
                        .HasMaxLength(8)
                        .IsUnicode(false);

                    b.Property<bool?>("LearnDel1618AtStart");

                    b.Property<int?>("LearnDelAccDaysILCareLeavers");

                    b.Property<int?>("LearnDelAppAccDaysIL");

                    b.Property<int?>("LearnDelAppPrevAccDaysIL");

                    b.Property<decimal?>("LearnDelApplicCareLeaverIncentive")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("LearnDelApplicDisadvAmount")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("LearnDelApplicEmp1618Incentive")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<DateTime?>("LearnDelApplicEmpDate")
                        .HasColumnType("date");

                    b.Property<decimal?>("LearnDelApplicProv1618FrameworkUplift")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("LearnDelApplicProv1618Incentive")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<int?>("LearnDelDaysIL");

                    b.Property<decimal?>("LearnDelDisadAmount")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<bool?>("LearnDelEligDisadvPayment");

                    b.Property<int?>("LearnDelEmpIdFirstAdditionalPaymentThreshold");

                    b.Property<int?>("LearnDelEmpIdSecondAdditionalPaymentThreshold");

                    b.Property<int?>("LearnDelHistDaysCareLeavers");

                    b.Property<int?>("LearnDelHistDaysThisApp");

                    b.Property<decimal?>("LearnDelHistProgEarnings")
                        .HasColumnType("decimal(12, 5)");

                    // Shares the 100-character limit used for fund line columns across the AEC
                    // tables.
                    b.Property<string>("LearnDelInitialFundLineType")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<DateTime?>("LearnDelLearnerAddPayThresholdDate")
                        .HasColumnType("date");

                    b.Property<bool?>("LearnDelMathEng");

                    b.Property<bool?>("LearnDelNonLevyProcured");

                    b.Property<int?>("LearnDelPrevAccDaysILCareLeavers");

                    b.Property<DateTime?>("LearnDelProgEarliestACT2Date")
                        .HasColumnType("date");

                    b.Property<int?>("LearnDelRedCode");

                    b.Property<DateTime?>("LearnDelRedStartDate")
                        .HasColumnType("date");

                    b.Property<decimal?>("MathEngAimValue")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<int?>("OutstandNumOnProgInstalm");

                    b.Property<int?>("PlannedNumOnProgInstalm");

                    b.Property<int?>("PlannedTotalDaysIL");

                    b.Property<DateTime?>("SecondIncentiveThresholdDate")
                        .HasColumnType("date");

                    b.Property<int?>("ThresholdDays");

                    // The three-part key is the principal for AEC_LearningDelivery_Period,
                    // _PeriodisedValue and _PeriodisedTextValue. All three point to it with
                    // (UKPRN, LearnRefNumber, AimSeqNumber).
                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasName("PK__AEC_Lear__0C29443AB56F4E24");

                    b.ToTable("Rulebase_AEC_LearningDelivery", "Rulebase");
                });

            // Per-period rows for an AEC learning delivery. Period is the fourth key part, as in
            // the price episode period table, so each aim has at most one row per period.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_LearningDelivery_Period", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<int>("Period");

                    b.Property<decimal?>("DisadvFirstPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("DisadvSecondPayment")
                        .HasColumnType("decimal(12, 5)");

                    // The period-level fund line type keeps the 100-character limit of its parent
                    // delivery's LearnDelInitialFundLineType.
                    b.Property<string>("FundLineType")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<int?>("InstPerPeriod");

                    b.Property<decimal?>("LDApplic1618FrameworkUpliftBalancingPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("LDApplic1618FrameworkUpliftCompletionPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("LDApplic1618FrameworkUpliftOnProgPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<string>("LearnDelContType")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<decimal?>("LearnDelFirstEmp1618Pay")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("LearnDelFirstProv1618Pay")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("LearnDelLearnAddPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<int?>("LearnDelLevyNonPayInd");

                    // Nullable flags in this table, such as this one and LearnSuppFund,
                    // distinguish an unset value (null) from false.
                    b.Property<bool?>("LearnDelSEMContWaiver");

                    b.Property<decimal?>("LearnDelSFAContribPct")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("LearnDelSecondEmp1618Pay")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("LearnDelSecondProv1618Pay")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<bool?>("LearnSuppFund");

                    b.Property<decimal?>("LearnSuppFundCash")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("MathEngBalPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("MathEngBalPct")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("MathEngOnProgPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("MathEngOnProgPct")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("ProgrammeAimBalPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("ProgrammeAimCompletionPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("ProgrammeAimOnProgPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("ProgrammeAimProgFundIndMaxEmpCont")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("ProgrammeAimProgFundIndMinCoInvest")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("ProgrammeAimTotProgFund")
                        .HasColumnType("decimal(12, 5)");

                    // Unlike AEC_ApprenticeshipPriceEpisode_Period, this period table declares no
                    // separate index on its parent's key columns. Only the primary key, whose
                    // leading columns match the foreign key, covers them.
                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber", "Period")
                        .HasName("PK__AEC_Lear__29582317CF44A3C5");

                    b.ToTable("Rulebase_AEC_LearningDelivery_Period", "Rulebase");
                });

            // The text counterpart of the periodised values: same four-part key shape, but each
            // Period_n is a string. One attribute name can therefore appear in both this table and
            // the numeric one for the same aim, as separate rows in separate tables.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_LearningDelivery_PeriodisedTextValue", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<string>("AttributeName")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    // Each text period value is a non-Unicode string capped at 255 characters. A
                    // value of 256 characters for any single period cannot be stored.
                    b.Property<string>("Period_1")
                        .HasMaxLength(255)
                        .IsUnicode(false);

                    b.Property<string>("Period_10")
                        .HasMaxLength(255)
                        .IsUnicode(false);

                    b.Property<string>("Period_11")
                        .HasMaxLength(255)
                        .IsUnicode(false);

                    b.Property<string>("Period_12")
                        .HasMaxLength(255)
                        .IsUnicode(false);

                    b.Property<string>("Period_2")
                        .HasMaxLength(255)
                        .IsUnicode(false);

                    b.Property<string>("Period_3")
                        .HasMaxLength(255)
                        .IsUnicode(false);

                    b.Property<string>("Period_4")
                        .HasMaxLength(255)
                        .IsUnicode(false);

                    b.Property<string>("Period_5")
                        .HasMaxLength(255)
                        .IsUnicode(false);

                    b.Property<string>("Period_6")
                        .HasMaxLength(255)
                        .IsUnicode(false);

                    b.Property<string>("Period_7")
                        .HasMaxLength(255)
                        .IsUnicode(false);

                    b.Property<string>("Period_8")
                        .HasMaxLength(255)
                        .IsUnicode(false);

                    b.Property<string>("Period_9")
                        .HasMaxLength(255)
                        .IsUnicode(false);

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber", "AttributeName")
                        .HasName("PK__AEC_Lear__FED24A879D2C73FE");

                    b.ToTable("Rulebase_AEC_LearningDelivery_PeriodisedTextValues", "Rulebase");
                });

            // The numeric periodised values for an AEC learning delivery, with decimal(12, 5)
            // periods like the price episode version. The ALB, ESF, FM25/FM35, FM35 and TBL
            // periodised tables use decimal(15, 5) instead.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_LearningDelivery_PeriodisedValue", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<string>("AttributeName")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<decimal?>("Period_1")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_10")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_11")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_12")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_2")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_3")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_4")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_5")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_6")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_7")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_8")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("Period_9")
                        .HasColumnType("decimal(12, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber", "AttributeName")
                        .HasName("PK__AEC_Lear__FED24A872CBD6D11");

                    b.ToTable("Rulebase_AEC_LearningDelivery_PeriodisedValues", "Rulebase");
                });

            // Root of the AEC hierarchy: one row per provider, keyed by UKPRN alone. Every
            // AEC_Learner must reference such a row, so a learner cannot be inserted before its
            // provider's global row. No HasName is given, so the key takes the default constraint
            // name.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_global", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LARSVersion")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<string>("RulebaseVersion")
                        .HasMaxLength(10)
                        .IsUnicode(false);

                    // Year is held as text of at most four characters, not as a number. Ordering
                    // or comparing it follows string rules.
                    b.Property<string>("Year")
                        .HasMaxLength(4)
                        .IsUnicode(false);

                    b.HasKey("UKPRN");

                    b.ToTable("Rulebase_AEC_global", "Rulebase");
                });

            // Carries only its key. It exists as the parent that ALB learner periods, learner
            // periodised values and learning deliveries reference, and it must itself reference an
            // ALB_global row.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_Learner", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.HasKey("UKPRN", "LearnRefNumber")
                        .HasName("PK__ALB_Lear__2770A727D844FFE5");

                    b.ToTable("Rulebase_ALB_Learner", "Rulebase");
                });

            // ALB learner-level period rows. The key adds Period to the learner key, so there is
            // one row per learner per period.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_Learner_Period", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("Period");

                    // The only value column in this table, a nullable int left to the provider's
                    // default mapping.
                    b.Property<int?>("ALBSeqNum");

                    b.HasKey("UKPRN", "LearnRefNumber", "Period")
                        .HasName("PK__ALB_Lear__7066D5F55601FE7A");

                    b.ToTable("Rulebase_ALB_Learner_Period", "Rulebase");
                });

            // Learner-level periodised values for ALB. These periods use decimal(15, 5), allowing
            // ten integer digits, so the largest value is 9,999,999,999.99999, against
            // 9,999,999.99999 for the AEC decimal(12, 5) columns.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_Learner_PeriodisedValue", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<string>("AttributeName")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<decimal?>("Period_1")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_10")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_11")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_12")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_2")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_3")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_4")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_5")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_6")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_7")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_8")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_9")
                        .HasColumnType("decimal(15, 5)");

                    // The key ends in AttributeName directly after the learner key, with no aim
                    // number, because these values belong to the learner rather than to a
                    // delivery.
                    b.HasKey("UKPRN", "LearnRefNumber", "AttributeName")
                        .HasName("PK__ALB_Lear__08C04CF81D5D33D1");

                    b.ToTable("Rulebase_ALB_Learner_PeriodisedValues", "Rulebase");
                });

            // ALB learning delivery rows, keyed per learner and aim, with the learner as parent.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_LearningDelivery", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<bool?>("Achieved");

                    b.Property<int?>("ActualNumInstalm");

                    b.Property<bool?>("AdvLoan");

                    b.Property<DateTime?>("ApplicFactDate")
                        .HasColumnType("date");

                    // A single non-Unicode character. Any longer value is outside the declared
                    // length.
                    b.Property<string>("ApplicProgWeightFact")
                        .HasMaxLength(1)
                        .IsUnicode(false);

                    // This factor uses decimal(10, 5), capping it at 99,999.99999, while the
                    // instalment amount on the next property uses decimal(12, 5). The two columns
                    // therefore have different ranges.
                    b.Property<decimal?>("AreaCostFactAdj")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("AreaCostInstalment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<string>("FundLine")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<bool?>("FundStart");

                    b.Property<DateTime?>("LiabilityDate")
                        .HasColumnType("date");

                    b.Property<bool?>("LoanBursAreaUplift");

                    b.Property<bool?>("LoanBursSupp");

                    b.Property<int?>("OutstndNumOnProgInstalm");

                    b.Property<int?>("PlannedNumOnProgInstalm");

                    b.Property<decimal?>("WeightedRate")
                        .HasColumnType("decimal(12, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasName("PK__ALB_Lear__0C29443A1A0A9B98");

                    b.ToTable("Rulebase_ALB_LearningDelivery", "Rulebase");
                });

            // Per-period ALB delivery rows. The four-part key (learner, aim, period) allows one
            // row per aim per period.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_LearningDelivery_Period", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<int>("Period");

                    b.Property<int?>("ALBCode");

                    b.Property<decimal?>("ALBSupportPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("AreaUpliftBalPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.Property<decimal?>("AreaUpliftOnProgPayment")
                        .HasColumnType("decimal(12, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber", "Period")
                        .HasName("PK__ALB_Lear__295823172DB88965");

                    b.ToTable("Rulebase_ALB_LearningDelivery_Period", "Rulebase");
                });

            // ALB delivery periodised values, keyed by aim and attribute name, with decimal(15, 5)
            // periods like the ALB learner-level table.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_LearningDelivery_PeriodisedValue", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<string>("AttributeName")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<decimal?>("Period_1")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_10")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_11")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_12")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_2")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_3")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_4")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_5")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_6")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_7")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_8")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_9")
                        .HasColumnType("decimal(15, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber", "AttributeName")
                        .HasName("PK__ALB_Lear__FED24A87C6A4F732");

                    b.ToTable("Rulebase_ALB_LearningDelivery_PeriodisedValues", "Rulebase");
                });

            // Root of the ALB hierarchy, one row per provider. Along with the shared rulebase and
            // LARS version strings, it records a postcode area cost version of at most 20
            // characters.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_global", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LARSVersion")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<string>("PostcodeAreaCostVersion")
                        .HasMaxLength(20)
                        .IsUnicode(false);

                    b.Property<string>("RulebaseVersion")
                        .HasMaxLength(10)
                        .IsUnicode(false);

                    b.HasKey("UKPRN")
                        .HasName("PK__ALB_glob__50F26B71CBC4EF2C");

                    b.ToTable("Rulebase_ALB_global", "Rulebase");
                });

            // Apart from the key and two decimals, every column here is a nullable int with no
            // explicit store type. Each takes the provider's default int mapping and reads back
            // null when the writer supplied no value.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.DV_Learner", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int?>("Learn_3rdSector");

                    b.Property<int?>("Learn_Active");

                    b.Property<int?>("Learn_ActiveJan");

                    b.Property<int?>("Learn_ActiveNov");

                    b.Property<int?>("Learn_ActiveOct");

                    b.Property<int?>("Learn_Age31Aug");

                    b.Property<int?>("Learn_BasicSkill");

                    b.Property<int?>("Learn_EmpStatFDL");

                    b.Property<int?>("Learn_EmpStatPrior");

                    b.Property<int?>("Learn_FirstFullLevel2");

                    b.Property<int?>("Learn_FirstFullLevel2Ach");

                    b.Property<int?>("Learn_FirstFullLevel3");

                    b.Property<int?>("Learn_FirstFullLevel3Ach");

                    b.Property<int?>("Learn_FullLevel2");

                    b.Property<int?>("Learn_FullLevel2Ach");

                    b.Property<int?>("Learn_FullLevel3");

                    b.Property<int?>("Learn_FullLevel3Ach");

                    b.Property<int?>("Learn_FundAgency");

                    b.Property<int?>("Learn_FundPrvYr");

                    b.Property<int?>("Learn_FundingSource");

                    // The twelve Learn_ILAcMonth columns appear in name order (1, 10, 11, 12, 2,
                    // …) for the same reason as the Period_n columns: the snapshot sorts
                    // properties by name.
                    b.Property<int?>("Learn_ILAcMonth1");

                    b.Property<int?>("Learn_ILAcMonth10");

                    b.Property<int?>("Learn_ILAcMonth11");

                    b.Property<int?>("Learn_ILAcMonth12");

                    b.Property<int?>("Learn_ILAcMonth2");

                    b.Property<int?>("Learn_ILAcMonth3");

                    b.Property<int?>("Learn_ILAcMonth4");

                    b.Property<int?>("Learn_ILAcMonth5");

                    b.Property<int?>("Learn_ILAcMonth6");

                    b.Property<int?>("Learn_ILAcMonth7");

                    b.Property<int?>("Learn_ILAcMonth8");

                    b.Property<int?>("Learn_ILAcMonth9");

                    b.Property<int?>("Learn_ILCurrAcYr");

                    b.Property<int?>("Learn_LargeEmployer");

                    b.Property<int?>("Learn_LenEmp");

                    b.Property<int?>("Learn_LenUnemp");

                    b.Property<int?>("Learn_LrnAimRecords");

                    b.Property<int?>("Learn_ModeAttPlanHrs");

                    b.Property<int?>("Learn_NotionLev");

                    b.Property<int?>("Learn_NotionLevV2");

                    b.Property<int?>("Learn_OLASS");

                    b.Property<int?>("Learn_PrefMethContact");

                    b.Property<int?>("Learn_PrimaryLLDD");

                    b.Property<int?>("Learn_PriorEducationStatus");

                    b.Property<int?>("Learn_UnempBenFDL");

                    b.Property<int?>("Learn_UnempBenPrior");

                    // decimal(6, 5) leaves a single digit before the point, so these uplift values
                    // range up to 9.99999. A value of 10 or more cannot be stored.
                    b.Property<decimal?>("Learn_Uplift1516EFA")
                        .HasColumnType("decimal(6, 5)");

                    b.Property<decimal?>("Learn_Uplift1516SFA")
                        .HasColumnType("decimal(6, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber")
                        .HasName("PK__DV_Learn__2770A727C2D0FABB");

                    b.ToTable("Rulebase_DV_Learner", "Rulebase");
                });

            // The widest entity in the model, keyed per learner and aim with DV_Learner as parent.
            // It has no period or periodised tables; all of its values sit on this one row.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.DV_LearningDelivery", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    // Unlike most neighbouring columns this is a string, capped at two characters.
                    // For example, "12" fits and "123" does not.
                    b.Property<string>("LearnDel_AcMonthYTD")
                        .HasMaxLength(2)
                        .IsUnicode(false);

                    b.Property<int?>("LearnDel_AccToApp");

                    b.Property<DateTime?>("LearnDel_AccToAppEmpDate")
                        .HasColumnType("date");

                    b.Property<int?>("LearnDel_AccToAppEmpStat");

                    // decimal(5, 2) allows values up to 999.99 with two fractional digits, so
                    // 12.345 cannot be kept exactly. All the LearnDel_…Pct columns of this entity
                    // use this type.
                    b.Property<decimal?>("LearnDel_AchFullLevel2Pct")
                        .HasColumnType("decimal(5, 2)");

                    b.Property<decimal?>("LearnDel_AchFullLevel3Pct")
                        .HasColumnType("decimal(5, 2)");

                    b.Property<int?>("LearnDel_Achieved");

                    b.Property<int?>("LearnDel_AchievedIY");

                    b.Property<int?>("LearnDel_ActDaysILAfterCurrAcYr");

                    b.Property<int?>("LearnDel_ActDaysILCurrAcYr");

                    b.Property<int?>("LearnDel_ActEndDateOnAfterJan1");

                    b.Property<int?>("LearnDel_ActEndDateOnAfterNov1");

                    b.Property<int?>("LearnDel_ActEndDateOnAfterOct1");

                    b.Property<int?>("LearnDel_ActTotalDaysIL");

                    b.Property<int?>("LearnDel_ActiveIY");

                    b.Property<int?>("LearnDel_ActiveJan");

                    b.Property<int?>("LearnDel_ActiveNov");

                    b.Property<int?>("LearnDel_ActiveOct");

                    b.Property<int?>("LearnDel_AdvLoan");

                    b.Property<int?>("LearnDel_AgeAimOrigStart");

                    b.Property<int?>("LearnDel_AgeAtStart");

                    b.Property<int?>("LearnDel_App");

                    b.Property<int?>("LearnDel_App1618Fund");

                    b.Property<int?>("LearnDel_App1925Fund");

                    b.Property<int?>("LearnDel_AppAimType");

                    b.Property<int?>("LearnDel_AppKnowl");

                    b.Property<int?>("LearnDel_AppMainAim");

                    b.Property<int?>("LearnDel_AppNonFund");

                    b.Property<int?>("LearnDel_BasicSkills");

                    b.Property<int?>("LearnDel_BasicSkillsParticipation");

                    b.Property<int?>("LearnDel_BasicSkillsType");

                    b.Property<int?>("LearnDel_CarryIn");

                    b.Property<int?>("LearnDel_ClassRm");

                    b.Property<int?>("LearnDel_CompAimApp");

                    b.Property<int?>("LearnDel_CompAimProg");

                    b.Property<decimal?>("LearnDel_CompleteFullLevel2Pct")
                        .HasColumnType("decimal(5, 2)");

                    b.Property<decimal?>("LearnDel_CompleteFullLevel3Pct")
                        .HasColumnType("decimal(5, 2)");

                    b.Property<int?>("LearnDel_Completed");

                    b.Property<int?>("LearnDel_CompletedIY");

                    b.Property<int?>("LearnDel_EFACoreAim");

                    b.Property<int?>("LearnDel_Emp6MonthAimStart");

                    b.Property<int?>("LearnDel_Emp6MonthProgStart");

                    b.Property<DateTime?>("LearnDel_EmpDateBeforeFDL")
                        .HasColumnType("date");

                    b.Property<DateTime?>("LearnDel_EmpDatePriorFDL")
                        .HasColumnType("date");

                    b.Property<int?>("LearnDel_EmpID");

                    b.Property<int?>("LearnDel_EmpStatFDL");

                    b.Property<int?>("LearnDel_EmpStatPrior");

                    b.Property<int?>("LearnDel_EmpStatPriorFDL");

                    b.Property<int?>("LearnDel_Employed");

                    b.Property<int?>("LearnDel_EnhanAppFund");

                    b.Property<decimal?>("LearnDel_FullLevel2AchPct")
                        .HasColumnType("decimal(5, 2)");

                    b.Property<decimal?>("LearnDel_FullLevel2ContPct")
                        .HasColumnType("decimal(5, 2)");

                    b.Property<decimal?>("LearnDel_FullLevel3AchPct")
                        .HasColumnType("decimal(5, 2)");

                    b.Property<decimal?>("LearnDel_FullLevel3ContPct")
                        .HasColumnType("decimal(5, 2)");

                    b.Property<int?>("LearnDel_FuncSkills");

                    b.Property<int?>("LearnDel_FundAgency");

                    b.Property<int?>("LearnDel_FundPrvYr");

                    b.Property<int?>("LearnDel_FundStart");

                    b.Property<string>("LearnDel_FundingLineType")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<int?>("LearnDel_FundingSource");

                    b.Property<int?>("LearnDel_GCE");

                    b.Property<int?>("LearnDel_GCSE");

                    b.Property<int?>("LearnDel_ILAcMonth1");

                    b.Property<int?>("LearnDel_ILAcMonth10");

                    b.Property<int?>("LearnDel_ILAcMonth11");

                    b.Property<int?>("LearnDel_ILAcMonth12");

                    b.Property<int?>("LearnDel_ILAcMonth2");

                    b.Property<int?>("LearnDel_ILAcMonth3");

                    b.Property<int?>("LearnDel_ILAcMonth4");

                    b.Property<int?>("LearnDel_ILAcMonth5");

                    b.Property<int?>("LearnDel_ILAcMonth6");

                    b.Property<int?>("LearnDel_ILAcMonth7");

                    b.Property<int?>("LearnDel_ILAcMonth8");

                    b.Property<int?>("LearnDel_ILAcMonth9");

                    b.Property<int?>("LearnDel_ILCurrAcYr");

                    b.Property<DateTime?>("LearnDel_IYActEndDate")
                        .HasColumnType("date");

                    b.Property<DateTime?>("LearnDel_IYPlanEndDate")
                        .HasColumnType("date");

                    b.Property<DateTime?>("LearnDel_IYStartDate")
                        .HasColumnType("date");

                    b.Property<int?>("LearnDel_KeySkills");

                    b.Property<int?>("LearnDel_LargeEmpDiscountId");

                    b.Property<int?>("LearnDel_LargeEmployer");

                    b.Property<DateTime?>("LearnDel_LastEmpDate")
                        .HasColumnType("date");

                    b.Property<int?>("LearnDel_LeaveMonth");

                    b.Property<int?>("LearnDel_LenEmp");

                    b.Property<int?>("LearnDel_LenUnemp");

                    b.Property<int?>("LearnDel_LoanBursFund");

                    b.Property<int?>("LearnDel_NotionLevel");

                    b.Property<int?>("LearnDel_NotionLevelV2");

                    b.Property<int?>("LearnDel_NumHEDatasets");

                    b.Property<int?>("LearnDel_OLASS");

                    b.Property<int?>("LearnDel_OLASSCom");

                    b.Property<int?>("LearnDel_OLASSCus");

                    b.Property<int?>("LearnDel_OccupAim");

                    b.Property<DateTime?>("LearnDel_OrigStartDate")
                        .HasColumnType("date");

                    b.Property<int?>("LearnDel_PlanDaysILAfterCurrAcYr");

                    b.Property<int?>("LearnDel_PlanDaysILCurrAcYr");

                    b.Property<int?>("LearnDel_PlanEndBeforeAug1");

                    b.Property<int?>("LearnDel_PlanEndOnAfterJan1");

                    b.Property<int?>("LearnDel_PlanEndOnAfterNov1");

                    b.Property<int?>("LearnDel_PlanEndOnAfterOct1");

                    b.Property<int?>("LearnDel_PlanTotalDaysIL");

                    b.Property<int?>("LearnDel_PriorEducationStatus");

                    b.Property<int?>("LearnDel_Prog");

                    b.Property<int?>("LearnDel_ProgAimAch");

                    b.Property<int?>("LearnDel_ProgAimApp");

                    b.Property<int?>("LearnDel_ProgCompleted");

                    b.Property<int?>("LearnDel_ProgCompletedIY");

                    b.Property<DateTime?>("LearnDel_ProgStartDate")
                        .HasColumnType("date");

                    b.Property<int?>("LearnDel_QCF");

                    b.Property<int?>("LearnDel_QCFCert");

                    b.Property<int?>("LearnDel_QCFDipl");

                    b.Property<int?>("LearnDel_QCFType");

                    b.Property<int?>("LearnDel_RegAim");

                    b.Property<int?>("LearnDel_SFAApproved");

                    // The two tier columns have different limits: tier 1 allows three characters
                    // and tier 2 allows five.
                    b.Property<string>("LearnDel_SecSubAreaTier1")
                        .HasMaxLength(3)
                        .IsUnicode(false);

                    b.Property<string>("LearnDel_SecSubAreaTier2")
                        .HasMaxLength(5)
                        .IsUnicode(false);

                    b.Property<int?>("LearnDel_SourceFundEFA");

                    b.Property<int?>("LearnDel_SourceFundSFA");

                    b.Property<int?>("LearnDel_StartBeforeApr1");

                    b.Property<int?>("LearnDel_StartBeforeAug1");

                    b.Property<int?>("LearnDel_StartBeforeDec1");

                    b.Property<int?>("LearnDel_StartBeforeFeb1");

                    b.Property<int?>("LearnDel_StartBeforeJan1");

                    b.Property<int?>("LearnDel_StartBeforeJun1");

                    b.Property<int?>("LearnDel_StartBeforeMar1");

                    b.Property<int?>("LearnDel_StartBeforeMay1");

                    b.Property<int?>("LearnDel_StartBeforeNov1");

                    b.Property<int?>("LearnDel_StartBeforeOct1");

                    b.Property<int?>("LearnDel_StartBeforeSep1");

                    b.Property<int?>("LearnDel_StartIY");

                    b.Property<int?>("LearnDel_StartJan1");

                    b.Property<int?>("LearnDel_StartMonth");

                    b.Property<int?>("LearnDel_StartNov1");

                    b.Property<int?>("LearnDel_StartOct1");

                    b.Property<int?>("LearnDel_SuccRateStat");

                    b.Property<int?>("LearnDel_TrainAimType");

                    b.Property<int?>("LearnDel_TransferDiffProvider");

                    b.Property<int?>("LearnDel_TransferDiffProviderGovStrat");

                    b.Property<int?>("LearnDel_TransferProvider");

                    b.Property<int?>("LearnDel_UfIProv");

                    b.Property<int?>("LearnDel_UnempBenFDL");

                    b.Property<int?>("LearnDel_UnempBenPrior");

                    b.Property<int?>("LearnDel_Withdrawn");

                    // Postcodes are limited to eight non-Unicode characters.
                    b.Property<string>("LearnDel_WorkplaceLocPostcode")
                        .HasMaxLength(8)
                        .IsUnicode(false);

                    // The Prog_ columns are stored on the same delivery row, so each aim row
                    // carries its own copy of these values.
                    b.Property<int?>("Prog_AccToApp");

                    b.Property<int?>("Prog_Achieved");

                    b.Property<int?>("Prog_AchievedIY");

                    b.Property<DateTime?>("Prog_ActEndDate")
                        .HasColumnType("date");

                    b.Property<int?>("Prog_ActiveIY");

                    b.Property<int?>("Prog_AgeAtStart");

                    b.Property<int?>("Prog_EarliestAim");

                    b.Property<int?>("Prog_Employed");

                    b.Property<int?>("Prog_FundPrvYr");

                    b.Property<int?>("Prog_ILCurrAcYear");

                    b.Property<int?>("Prog_LatestAim");

                    b.Property<int?>("Prog_SourceFundEFA");

                    b.Property<int?>("Prog_SourceFundSFA");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasName("PK__DV_Learn__0C29443AEE047814");

                    b.ToTable("Rulebase_DV_LearningDelivery", "Rulebase");
                });

            // Root of the DV hierarchy: one row per provider, holding only a ten-character
            // rulebase version. Its key has no HasName, so the default constraint name applies.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.DV_global", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("RulebaseVersion")
                        .HasMaxLength(10)
                        .IsUnicode(false);

                    b.HasKey("UKPRN");

                    b.ToTable("Rulebase_DV_global", "Rulebase");
                });

            // The key order is UKPRN, AimSeqNumber, LearnRefNumber, the reverse of the learner
            // tables, and no relationship ties these rows to any learner table. Because RuleId and
            // the text columns are outside the key, only one row can exist per provider, aim
            // number and learner reference.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESFVAL_ValidationError", b =>
                {
                    b.Property<int>("UKPRN");

                    // AimSeqNumber is a long here, not the int used by the learning delivery
                    // tables.
                    b.Property<long>("AimSeqNumber");

                    // In the validation error tables LearnRefNumber allows 100 characters,
                    // compared with 12 elsewhere. These keys are not constrained against any
                    // learner key.
                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    // The store type is set explicitly to memo, Jet's long-text type, while
                    // HasMaxLength(2000) still records a length in the model. The explicit type is
                    // what the column is created as.
                    b.Property<string>("ErrorString")
                        .HasColumnType("memo")
                        .HasMaxLength(2000)
                        .IsUnicode(false);

                    b.Property<string>("FieldValues")
                        .HasColumnType("memo")
                        .HasMaxLength(2000)
                        .IsUnicode(false);

                    b.Property<string>("RuleId")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.HasKey("UKPRN", "AimSeqNumber", "LearnRefNumber");

                    b.ToTable("Rulebase_ESFVAL_ValidationError", "Rulebase");
                });

            // Holds the provider's rulebase version for ESFVAL. No other entity references it by
            // foreign key, so its rows stand alone.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESFVAL_global", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("RulebaseVersion")
                        .HasMaxLength(10)
                        .IsUnicode(false);

                    b.HasKey("UKPRN");

                    b.ToTable("Rulebase_ESFVAL_global", "Rulebase");
                });

            // Outcome rows per learner. The five-part key includes OutCode, OutType and
            // OutStartDate, so the same outcome code and type can recur for a learner as long as
            // the start date differs.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_DPOutcome", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("OutCode");

                    b.Property<string>("OutType")
                        .HasMaxLength(30)
                        .IsUnicode(false);

                    // OutStartDate is a non-nullable DateTime because it is a key part. It still
                    // uses the "date" store type, so key equality works on the stored date value.
                    b.Property<DateTime>("OutStartDate")
                        .HasColumnType("date");

                    b.Property<DateTime?>("OutcomeDateForProgression")
                        .HasColumnType("date");

                    b.Property<bool?>("PotentialESFProgressionType");

                    b.Property<string>("ProgressionType")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<bool?>("ReachedSixMonthPoint");

                    b.Property<bool?>("ReachedThreeMonthPoint");

                    b.Property<bool?>("ReachedTwelveMonthPoint");

                    b.HasKey("UKPRN", "LearnRefNumber", "OutCode", "OutType", "OutStartDate")
                        .HasName("PK__ESF_DPOu__1D621D29038FDA23");

                    b.ToTable("Rulebase_ESF_DPOutcome", "Rulebase");
                });

            // Key-only ESF learner row. It is the parent for ESF learning deliveries and must
            // reference an ESF_global row.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_Learner", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.HasKey("UKPRN", "LearnRefNumber")
                        .HasName("PK__ESF_Lear__2770A727F18DFA47");

                    b.ToTable("Rulebase_ESF_Learner", "Rulebase");
                });

            // ESF learning delivery rows. Rates and factors here use decimal(10, 5), capped at
            // 99,999.99999, so the range is narrower than for the decimal(15, 5) deliverable costs
            // and earnings.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_LearningDelivery", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<bool?>("Achieved");

                    b.Property<bool?>("AddProgCostElig");

                    b.Property<decimal?>("AdjustedAreaCostFactor")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("AdjustedPremiumFactor")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<DateTime?>("AdjustedStartDate")
                        .HasColumnType("date");

                    b.Property<string>("AimClassification")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<decimal?>("AimValue")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("ApplicWeightFundRate")
                        .HasColumnType("decimal(10, 5)");

                    // The eligible progression outcome code is a nullable long, whereas
                    // ESF_DPOutcome.OutCode is an int. No foreign key links the two, so the model
                    // does not require a matching outcome row.
                    b.Property<long?>("EligibleProgressionOutcomeCode");

                    b.Property<string>("EligibleProgressionOutcomeType")
                        .HasMaxLength(4)
                        .IsUnicode(false);

                    b.Property<DateTime?>("EligibleProgressionOutomeStartDate")
                        .HasColumnType("date");

                    b.Property<bool?>("FundStart");

                    b.Property<decimal?>("LARSWeightedRate")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<DateTime?>("LDESFEngagementStartDate")
                        .HasColumnType("date");

                    b.Property<DateTime?>("LatestPossibleStartDate")
                        .HasColumnType("date");

                    b.Property<bool?>("LearnDelLearnerEmpAtStart");

                    b.Property<bool?>("PotentiallyEligibleForProgression");

                    b.Property<DateTime?>("ProgressionEndDate")
                        .HasColumnType("date");

                    b.Property<bool?>("Restart");

                    b.Property<decimal?>("WeightedRateFromESOL")
                        .HasColumnType("decimal(10, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasName("PK__ESF_Lear__0C29443A94E89377");

                    b.ToTable("Rulebase_ESF_LearningDelivery", "Rulebase");
                });

            // One row per deliverable code per ESF aim. DeliverableCode, at most five characters,
            // is the fourth key part and the principal key for the deliverable periodised values.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_LearningDeliveryDeliverable", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<string>("DeliverableCode")
                        .HasMaxLength(5)
                        .IsUnicode(false);

                    // Unit cost uses decimal(15, 5), the precision shared by every ESF deliverable
                    // money column.
                    b.Property<decimal?>("DeliverableUnitCost")
                        .HasColumnType("decimal(15, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber", "DeliverableCode")
                        .HasName("PK__ESF_Lear__C21F732AB99435D3");

                    b.ToTable("Rulebase_ESF_LearningDeliveryDeliverable", "Rulebase");
                });

            // Period rows per ESF deliverable, with a five-part key ending in Period. The foreign
            // key below uses only the first three parts, so the parent is the learning delivery
            // and DeliverableCode is not checked against ESF_LearningDeliveryDeliverable.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_LearningDeliveryDeliverable_Period", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<string>("DeliverableCode")
                        .HasMaxLength(5)
                        .IsUnicode(false);

                    b.Property<int>("Period");

                    b.Property<decimal?>("AchievementEarnings")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("AdditionalProgCostEarnings")
                        .HasColumnType("decimal(15, 5)");

                    // DeliverableVolume is a nullable long while ReportingVolume is a nullable
                    // int, so the two volume columns have different ranges.
                    b.Property<long?>("DeliverableVolume");

                    b.Property<decimal?>("ProgressionEarnings")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<int?>("ReportingVolume");

                    b.Property<decimal?>("StartEarnings")
                        .HasColumnType("decimal(15, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber", "DeliverableCode", "Period")
                        .HasName("PK__ESF_Lear__10486558B94B6197");

                    b.ToTable("Rulebase_ESF_LearningDeliveryDeliverable_Period", "Rulebase");
                });

            // Periodised values per ESF deliverable and attribute. This is the only periodised
            // table with a five-part key, and its foreign key uses four parts, including
            // DeliverableCode, to reach the deliverable row.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_LearningDeliveryDeliverable_PeriodisedValue", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<string>("DeliverableCode")
                        .HasMaxLength(5)
                        .IsUnicode(false);

                    b.Property<string>("AttributeName")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<decimal?>("Period_1")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_10")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_11")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_12")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_2")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_3")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_4")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_5")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_6")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_7")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_8")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_9")
                        .HasColumnType("decimal(15, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber", "DeliverableCode", "AttributeName")
                        .HasName("PK__ESF_Lear__1D30C3C10179390C");

                    b.ToTable("Rulebase_ESF_LearningDeliveryDeliverable_PeriodisedValues", "Rulebase");
                });

            // Root of the ESF hierarchy: one row per provider, which each ESF_Learner must
            // reference.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_global", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("RulebaseVersion")
                        .HasMaxLength(10)
                        .IsUnicode(false);

                    b.HasKey("UKPRN");

                    b.ToTable("Rulebase_ESF_global", "Rulebase");
                });

            // Learner-level period rows shared by FM25 and FM35 outputs. The relationships below
            // give this table two parents, FM25_FM35_global by UKPRN and FM25_Learner by (UKPRN,
            // LearnRefNumber), so an insert needs both parent rows.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM25_FM35_Learner_Period", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("Period");

                    // The only value column, decimal(15, 5), storing up to 9,999,999,999.99999.
                    b.Property<decimal?>("LnrOnProgPay")
                        .HasColumnType("decimal(15, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "Period")
                        .HasName("PK__FM25_FM3__7066D5F5481F93F0");

                    b.ToTable("Rulebase_FM25_FM35_Learner_Period", "Rulebase");
                });

            // Learner-level periodised values for FM25/FM35. They carry the same two parent
            // relationships as the period table, so each row needs an FM25_FM35_global row and an
            // FM25_Learner row.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM25_FM35_Learner_PeriodisedValue", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<string>("AttributeName")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<decimal?>("Period_1")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_10")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_11")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_12")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_2")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_3")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_4")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_5")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_6")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_7")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_8")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_9")
                        .HasColumnType("decimal(15, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "AttributeName")
                        .HasName("PK__FM25_FM3__08C04CF8EBBEEDFA");

                    b.ToTable("Rulebase_FM25_FM35_Learner_PeriodisedValues", "Rulebase");
                });

            // Provider row referenced directly by both FM25/FM35 learner-level tables through
            // UKPRN alone.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM25_FM35_global", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("RulebaseVersion")
                        .HasMaxLength(10)
                        .IsUnicode(false);

                    b.HasKey("UKPRN")
                        .HasName("PK__FM25_FM3__50F26B71457AB0C1");

                    b.ToTable("Rulebase_FM25_FM35_global", "Rulebase");
                });

            // FM25 learner row keyed per learner. It has no learning delivery table in this model,
            // so its values are held at learner level. Factor columns use decimal(10, 5), capped
            // at 99,999.99999.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM25_Learner", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int?>("AcadMonthPayment");

                    b.Property<bool?>("AcadProg");

                    b.Property<int?>("ActualDaysILCurrYear");

                    b.Property<decimal?>("AreaCostFact1618Hist")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("Block1DisadvUpliftNew")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("Block2DisadvElementsNew")
                        .HasColumnType("decimal(10, 5)");

                    // The two condition-of-funding columns are non-Unicode strings of up to 100
                    // characters each.
                    b.Property<string>("ConditionOfFundingEnglish")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<string>("ConditionOfFundingMaths")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<int?>("CoreAimSeqNumber");

                    // Full-time equivalence shares the decimal(10, 5) type, so a value like 1.25
                    // stores as 1.25000.
                    b.Property<decimal?>("FullTimeEquiv")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<string>("FundLine")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<DateTime?>("LearnerActEndDate")
                        .HasColumnType("date");

                    b.Property<DateTime?>("LearnerPlanEndDate")
                        .HasColumnType("date");

                    b.Property<DateTime?>("LearnerStartDate")
                        .HasColumnType("date");

                    b.Property<decimal?>("NatRate")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("OnProgPayment")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<int?>("PlannedDaysILCurrYear");

                    b.Property<decimal?>("ProgWeightHist")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("ProgWeightNew")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("PrvDisadvPropnHist")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("PrvHistLrgProgPropn")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("PrvRetentFactHist")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<string>("RateBand")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<decimal?>("RetentNew")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<bool?>("StartFund");

                    b.Property<int?>("ThresholdDays");

                    b.HasKey("UKPRN", "LearnRefNumber")
                        .HasName("PK__FM25_Lea__2770A727272E892D");

                    b.ToTable("Rulebase_FM25_Learner", "Rulebase");
                });

            // Root of the FM25 hierarchy. Its version strings allow 50 characters each, while
            // FM35_global's LARS and org versions allow 100, so a value valid there may be too
            // long here.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM25_global", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LARSVersion")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<string>("OrgVersion")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<string>("PostcodeDisadvantageVersion")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<string>("RulebaseVersion")
                        .HasMaxLength(10)
                        .IsUnicode(false);

                    b.HasKey("UKPRN")
                        .HasName("PK__FM25_glo__50F26B714E16926A");

                    b.ToTable("Rulebase_FM25_global", "Rulebase");
                });

            // Key-only FM35 learner row: parent of the FM35 learning deliveries and child of
            // FM35_global.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM35_Learner", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.HasKey("UKPRN", "LearnRefNumber")
                        .HasName("PK__FM35_Lea__2770A727DB97DB62");

                    b.ToTable("Rulebase_FM35_Learner", "Rulebase");
                });

            // FM35 learning delivery row. Unlike most delivery tables, its key has no HasName, so
            // the default constraint name applies. Its rates, factors and proportions all use
            // decimal(10, 5).
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM35_LearningDelivery", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<DateTime?>("AchApplicDate")
                        .HasColumnType("date");

                    b.Property<decimal?>("AchPayTransHeldBack")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("AchieveElement")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<bool?>("AchievePayElig");

                    b.Property<decimal?>("AchievePayPctPreTrans")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<bool?>("Achieved");

                    b.Property<int?>("ActualDaysIL");

                    b.Property<int?>("ActualNumInstalm");

                    b.Property<int?>("ActualNumInstalmPreTrans");

                    b.Property<int?>("ActualNumInstalmTrans");

                    b.Property<DateTime?>("AdjLearnStartDate")
                        .HasColumnType("date");

                    b.Property<bool?>("AdltLearnResp");

                    b.Property<int?>("AgeAimStart");

                    b.Property<decimal?>("AimValue")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<bool?>("AppATAGTA");

                    b.Property<DateTime?>("AppAdjLearnStartDate")
                        .HasColumnType("date");

                    b.Property<decimal?>("AppAgeFact")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<bool?>("AppCompetency");

                    b.Property<bool?>("AppFuncSkill");

                    b.Property<decimal?>("AppFuncSkill1618AdjFact")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<bool?>("AppKnowl");

                    b.Property<DateTime?>("AppLearnStartDate")
                        .HasColumnType("date");

                    b.Property<bool?>("AppNonFund");

                    b.Property<DateTime?>("ApplicEmpFactDate")
                        .HasColumnType("date");

                    b.Property<DateTime?>("ApplicFactDate")
                        .HasColumnType("date");

                    b.Property<DateTime?>("ApplicFundRateDate")
                        .HasColumnType("date");

                    // Like ALB_LearningDelivery.ApplicProgWeightFact, this is a single non-Unicode
                    // character.
                    b.Property<string>("ApplicProgWeightFact")
                        .HasMaxLength(1)
                        .IsUnicode(false);

                    b.Property<decimal?>("ApplicUnweightFundRate")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("ApplicWeightFundRate")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("AreaCostFactAdj")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<int?>("BalInstalmPreTrans");

                    b.Property<decimal?>("BaseValueUnweight")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("CapFactor")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("DisUpFactAdj")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<bool?>("ESOL");

                    b.Property<bool?>("EmpOutcomePayElig");

                    b.Property<decimal?>("EmpOutcomePctHeldBackTrans")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("EmpOutcomePctPreTrans")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<bool?>("EmpRespOth");

                    b.Property<bool?>("FullyFund");

                    b.Property<string>("FundLine")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<bool?>("FundStart");

                    b.Property<decimal?>("LTRCUpliftFctr")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("LargeEmployerFM35Fctr")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<int?>("LargeEmployerID");

                    b.Property<DateTime?>("LargeEmployerStatusDate")
                        .HasColumnType("date");

                    b.Property<string>("LearnDelFundOrgCode")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<decimal?>("NonGovCont")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<bool?>("OLASSCustody");

                    b.Property<decimal?>("OnProgPayPctPreTrans")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<int?>("OutstndNumOnProgInstalm");

                    b.Property<int?>("OutstndNumOnProgInstalmTrans");

                    b.Property<int?>("PlannedNumOnProgInstalm");

                    b.Property<int?>("PlannedNumOnProgInstalmTrans");

                    b.Property<int?>("PlannedTotalDaysIL");

                    b.Property<int?>("PlannedTotalDaysILPreTrans");

                    b.Property<decimal?>("PropFundRemain")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("PropFundRemainAch")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<bool?>("PrscHEAim");

                    b.Property<bool?>("Residential");

                    b.Property<bool?>("Restart");

                    b.Property<decimal?>("SpecResUplift")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("StartPropTrans")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<int?>("ThresholdDays");

                    b.Property<bool?>("Traineeship");

                    b.Property<bool?>("Trans");

                    b.Property<DateTime?>("TrnAdjLearnStartDate")
                        .HasColumnType("date");

                    b.Property<bool?>("TrnWorkPlaceAim");

                    b.Property<bool?>("TrnWorkPrepAim");

                    b.Property<decimal?>("UnWeightedRateFromESOL")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("UnweightedRateFromLARS")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("WeightedRateFromESOL")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("WeightedRateFromLARS")
                        .HasColumnType("decimal(10, 5)");

                    // No constraint name is pinned for this key. The two FM35 delivery child
                    // tables declare their keys the same way.
                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber");

                    b.ToTable("Rulebase_FM35_LearningDelivery", "Rulebase");
                });

            // FM35 delivery period rows, one per aim per period. Payments and percentages here use
            // decimal(10, 5), so a single period payment above 99,999.99999 cannot be stored.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM35_LearningDelivery_Period", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<int>("Period");

                    b.Property<decimal?>("AchievePayPct")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("AchievePayPctTrans")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("AchievePayment")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("BalancePayment")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("BalancePaymentUncapped")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("BalancePct")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("BalancePctTrans")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("EmpOutcomePay")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("EmpOutcomePct")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("EmpOutcomePctTrans")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<int?>("InstPerPeriod");

                    b.Property<bool?>("LearnSuppFund");

                    b.Property<decimal?>("LearnSuppFundCash")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("OnProgPayPct")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("OnProgPayPctTrans")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("OnProgPayment")
                        .HasColumnType("decimal(10, 5)");

                    b.Property<decimal?>("OnProgPaymentUncapped")
                        .HasColumnType("decimal(10, 5)");

                    // Transition instalments per period, a nullable int alongside InstPerPeriod.
                    b.Property<int?>("TransInstPerPeriod");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber", "Period");

                    b.ToTable("Rulebase_FM35_LearningDelivery_Period", "Rulebase");
                });

            // FM35 periodised values use decimal(15, 5), so they allow larger amounts than the
            // period table. For example, 150,000.00 fits a Period_n column here but not the
            // decimal(10, 5) payment columns of FM35_LearningDelivery_Period.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM35_LearningDelivery_PeriodisedValue", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<string>("AttributeName")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<decimal?>("Period_1")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_10")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_11")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_12")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_2")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_3")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_4")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_5")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_6")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_7")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_8")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_9")
                        .HasColumnType("decimal(15, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber", "AttributeName");

                    b.ToTable("Rulebase_FM35_LearningDelivery_PeriodisedValues", "Rulebase");
                });

            // Root of the FM35 hierarchy. CurFundYr is text of at most nine characters, one fewer
            // than TBL_global's ten. The key is pinned to the name PK_FM35_Global.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM35_global", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("CurFundYr")
                        .HasMaxLength(9)
                        .IsUnicode(false);

                    b.Property<string>("LARSVersion")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<string>("OrgVersion")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<string>("PostcodeDisadvantageVersion")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<string>("RulebaseVersion")
                        .HasMaxLength(10)
                        .IsUnicode(false);

                    b.HasKey("UKPRN")
                        .HasName("PK_FM35_Global");

                    b.ToTable("Rulebase_FM35_global", "Rulebase");
                });

            // Key-only TBL learner row: parent of TBL learning deliveries and child of TBL_global.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.TBL_Learner", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.HasKey("UKPRN", "LearnRefNumber")
                        .HasName("PK__TBL_Lear__2770A7272B6813E3");

                    b.ToTable("Rulebase_TBL_Learner", "Rulebase");
                });

            // TBL learning delivery row. Money and proportion columns use decimal(15, 5), allowing
            // ten integer digits.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.TBL_LearningDelivery", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<DateTime?>("AchApplicDate")
                        .HasColumnType("date");

                    b.Property<bool?>("AchEligible");

                    b.Property<decimal?>("AchPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<bool?>("Achieved");

                    b.Property<decimal?>("AchievementApplicVal")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<int?>("ActualDaysIL");

                    b.Property<int?>("ActualNumInstalm");

                    b.Property<DateTime?>("AdjProgStartDate")
                        .HasColumnType("date");

                    b.Property<DateTime?>("AdjStartDate")
                        .HasColumnType("date");

                    b.Property<int?>("AgeStandardStart");

                    b.Property<DateTime?>("ApplicFundValDate")
                        .HasColumnType("date");

                    b.Property<decimal?>("CombinedAdjProp")
                        .HasColumnType("decimal(15, 5)");

                    // Stored as a nullable long, so the column holds whole numbers only. A
                    // fractional amount cannot be stored here, unlike the decimal payment columns
                    // beside it.
                    b.Property<long?>("CoreGovContCapApplicVal");

                    b.Property<decimal?>("CoreGovContPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("CoreGovContUncapped")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<int?>("EmpIdAchDate");

                    b.Property<int?>("EmpIdFirstDayStandard");

                    b.Property<int?>("EmpIdFirstYoungAppDate");

                    b.Property<int?>("EmpIdSecondYoungAppDate");

                    b.Property<int?>("EmpIdSmallBusDate");

                    b.Property<string>("FundLine")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<int?>("InstPerPeriod");

                    b.Property<int?>("LearnDelDaysIL");

                    b.Property<int?>("LearnDelStandardAccDaysIL");

                    b.Property<int?>("LearnDelStandardPrevAccDaysIL");

                    b.Property<int?>("LearnDelStandardTotalDaysIL");

                    b.Property<bool?>("LearnSuppFund");

                    b.Property<decimal?>("LearnSuppFundCash")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("MathEngAimValue")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("MathEngBalPayment")
                        .HasColumnType("decimal(15, 5)");

                    // Here MathEngBalPct is a nullable long and MathEngOnProgPct a nullable int,
                    // both integer columns. The TBL period table stores the same names as
                    // decimal(15, 5), so a value like 0.5 fits there but not here.
                    b.Property<long?>("MathEngBalPct");

                    b.Property<bool?>("MathEngLSFFundStart");

                    b.Property<int?>("MathEngLSFThresholdDays");

                    b.Property<decimal?>("MathEngOnProgPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<int?>("MathEngOnProgPct");

                    b.Property<int?>("OutstandNumOnProgInstalm");

                    b.Property<int?>("PlannedNumOnProgInstalm");

                    b.Property<int?>("PlannedTotalDaysIL");

                    b.Property<DateTime?>("ProgStandardStartDate")
                        .HasColumnType("date");

                    b.Property<decimal?>("SmallBusApplicVal")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<bool?>("SmallBusEligible");

                    b.Property<decimal?>("SmallBusPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<int?>("SmallBusStatusFirstDayStandard");

                    b.Property<int?>("SmallBusStatusThreshold");

                    b.Property<DateTime?>("SmallBusThresholdDate")
                        .HasColumnType("date");

                    b.Property<decimal?>("YoungAppApplicVal")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<bool?>("YoungAppEligible");

                    b.Property<decimal?>("YoungAppFirstPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<DateTime?>("YoungAppFirstThresholdDate")
                        .HasColumnType("date");

                    b.Property<decimal?>("YoungAppPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("YoungAppSecondPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<DateTime?>("YoungAppSecondThresholdDate")
                        .HasColumnType("date");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasName("PK__TBL_Lear__0C29443AD7C76F22");

                    b.ToTable("Rulebase_TBL_LearningDelivery", "Rulebase");
                });

            // TBL delivery period rows, keyed per aim and period, with decimal(15, 5) money and
            // percentage columns.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.TBL_LearningDelivery_Period", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<int>("Period");

                    b.Property<decimal?>("AchPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("CoreGovContPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("CoreGovContUncapped")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<int?>("InstPerPeriod");

                    b.Property<bool?>("LearnSuppFund");

                    b.Property<decimal?>("LearnSuppFundCash")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("MathEngBalPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("MathEngBalPct")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("MathEngOnProgPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("MathEngOnProgPct")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("SmallBusPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("YoungAppFirstPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("YoungAppPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("YoungAppSecondPayment")
                        .HasColumnType("decimal(15, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber", "Period")
                        .HasName("PK__TBL_Lear__29582317E6225C2B");

                    b.ToTable("Rulebase_TBL_LearningDelivery_Period", "Rulebase");
                });

            // TBL delivery periodised values, one row per aim and attribute with twelve
            // decimal(15, 5) periods.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.TBL_LearningDelivery_PeriodisedValue", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.Property<int>("AimSeqNumber");

                    b.Property<string>("AttributeName")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<decimal?>("Period_1")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_10")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_11")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_12")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_2")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_3")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_4")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_5")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_6")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_7")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_8")
                        .HasColumnType("decimal(15, 5)");

                    b.Property<decimal?>("Period_9")
                        .HasColumnType("decimal(15, 5)");

                    b.HasKey("UKPRN", "LearnRefNumber", "AimSeqNumber", "AttributeName")
                        .HasName("PK__TBL_Lear__FED24A87A99881B0");

                    b.ToTable("Rulebase_TBL_LearningDelivery_PeriodisedValues", "Rulebase");
                });

            // Root of the TBL hierarchy, one row per provider. CurFundYr allows ten characters
            // here.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.TBL_global", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("CurFundYr")
                        .HasMaxLength(10)
                        .IsUnicode(false);

                    b.Property<string>("LARSVersion")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<string>("RulebaseVersion")
                        .HasMaxLength(10)
                        .IsUnicode(false);

                    b.HasKey("UKPRN")
                        .HasName("PK__TBL_glob__50F26B71B50074E4");

                    b.ToTable("Rulebase_TBL_global", "Rulebase");
                });

            // Keyed by provider and learner reference only, with no aim number column. So at most
            // one row per learner per provider can be stored, whatever RuleId it carries.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.VALDP_ValidationError", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<string>("ErrorString")
                        .HasColumnType("memo")
                        .HasMaxLength(2000)
                        .IsUnicode(false);

                    b.Property<string>("FieldValues")
                        .HasColumnType("memo")
                        .HasMaxLength(2000)
                        .IsUnicode(false);

                    b.Property<string>("RuleId")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.HasKey("UKPRN", "LearnRefNumber");

                    b.ToTable("Rulebase_VALDP_ValidationError", "Rulebase");
                });

            // Version strings for VALDP. No entity references this table by foreign key, so its
            // rows stand alone.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.VALDP_global", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("OrgVersion")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<string>("RulebaseVersion")
                        .HasMaxLength(10)
                        .IsUnicode(false);

                    b.Property<string>("ULNVersion")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.HasKey("UKPRN")
                        .HasName("PK__VALDP_gl__50F26B719C20AA5C");

                    b.ToTable("Rulebase_VALDP_global", "Rulebase");
                });

            // The same shape and key order as ESFVAL_ValidationError: (UKPRN, AimSeqNumber as
            // long, LearnRefNumber of up to 100), memo text columns, and no relationships.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.VALFD_ValidationError", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<long>("AimSeqNumber");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<string>("ErrorString")
                        .HasColumnType("memo")
                        .HasMaxLength(2000)
                        .IsUnicode(false);

                    b.Property<string>("FieldValues")
                        .HasColumnType("memo")
                        .HasMaxLength(2000)
                        .IsUnicode(false);

                    b.Property<string>("RuleId")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.HasKey("UKPRN", "AimSeqNumber", "LearnRefNumber");

                    b.ToTable("Rulebase_VALFD_ValidationError", "Rulebase");
                });

            // Key-only VAL learner row. It must reference a VAL_global row but has no children in
            // this model.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.VAL_Learner", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(12)
                        .IsUnicode(false);

                    b.HasKey("UKPRN", "LearnRefNumber")
                        .HasName("PK__VAL_Lear__2770A727156F0FF9");

                    b.ToTable("Rulebase_VAL_Learner", "Rulebase");
                });

            // Holds only UKPRN and AimSeqNumber, and both form the key. There is no LearnRefNumber
            // column, so one row exists per provider and aim number regardless of learner. No
            // relationship links it to VAL_Learner.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.VAL_LearningDelivery", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<int>("AimSeqNumber");

                    b.HasKey("UKPRN", "AimSeqNumber")
                        .HasName("PK__VAL_Lear__E56C5AA31AB4F677");

                    b.ToTable("Rulebase_VAL_LearningDelivery", "Rulebase");
                });

            // Same shape as the other aim-level validation error tables: a three-part key with a
            // long AimSeqNumber and a 100-character learner reference.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.VAL_ValidationError", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<long>("AimSeqNumber");

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<string>("ErrorString")
                        .HasColumnType("memo")
                        .HasMaxLength(2000)
                        .IsUnicode(false);

                    b.Property<string>("FieldValues")
                        .HasColumnType("memo")
                        .HasMaxLength(2000)
                        .IsUnicode(false);

                    b.Property<string>("RuleId")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.HasKey("UKPRN", "AimSeqNumber", "LearnRefNumber");

                    b.ToTable("Rulebase_VAL_ValidationError", "Rulebase");
                });

            // Root for VAL_Learner. It records employer, LARS, org and postcode versions of up to
            // 50 characters each, plus the ten-character rulebase version used by every global
            // table.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.VAL_global", b =>
                {
                    b.Property<int>("UKPRN");

                    b.Property<string>("EmployerVersion")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<string>("LARSVersion")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<string>("OrgVersion")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<string>("PostcodeVersion")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<string>("RulebaseVersion")
                        .HasMaxLength(10)
                        .IsUnicode(false);

                    b.HasKey("UKPRN")
                        .HasName("PK__VAL_glob__50F26B712406EFDD");

                    b.ToTable("Rulebase_VAL_global", "Rulebase");
                });

            // The only entity keyed by a surrogate. Id is a long marked ValueGeneratedOnAdd, which
            // with the model-wide IdentityColumn strategy makes it the one identity column, so
            // inserts leave Id for the database to assign.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ValidationError", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<long?>("AimSeqNum");

                    // ErrorMessage has no length or store type, so it takes the provider's default
                    // string mapping. The model puts no limit on its length.
                    b.Property<string>("ErrorMessage");

                    // Unlike the memo columns in the Rulebase validation tables, this one is not
                    // marked IsUnicode(false), so it keeps the default Unicode setting.
                    b.Property<string>("FieldValues")
                        .HasColumnType("memo")
                        .HasMaxLength(2000);

                    b.Property<int?>("FileLevelError");

                    // LearnAimRef is a memo here with a recorded limit of 1000, while
                    // AEC_LearningDelivery.LearnAimRef allows only eight characters.
                    b.Property<string>("LearnAimRef")
                        .HasColumnType("memo")
                        .HasMaxLength(1000)
                        .IsUnicode(false);

                    b.Property<string>("LearnRefNumber")
                        .HasMaxLength(100)
                        .IsUnicode(false);

                    b.Property<string>("RuleName")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    b.Property<string>("SWSupAimID")
                        .HasColumnType("memo")
                        .HasMaxLength(1000)
                        .IsUnicode(false);

                    // Severity allows at most two non-Unicode characters.
                    b.Property<string>("Severity")
                        .HasMaxLength(2)
                        .IsUnicode(false);

                    b.Property<string>("Source")
                        .HasMaxLength(50)
                        .IsUnicode(false);

                    // UKPRN is nullable here and not part of any key, so rows without a provider
                    // number are accepted.
                    b.Property<int?>("UKPRN");

                    b.HasKey("Id");

                    // Indexes the nullable UKPRN column under the fixed name IX_ValidationError.
                    b.HasIndex("UKPRN")
                        .HasName("IX_ValidationError");

                    // No schema is given, so the table goes to the default schema. The dbo_ prefix
                    // is part of the table name itself.
                    b.ToTable("dbo_ValidationError");
                });

            // Second pass: each entity is revisited only to add relationships. All principals and
            // their keys were declared above, so each HasForeignKey lists dependent columns that
            // match the principal key in count, order and type. For example, (UKPRN int,
            // LearnRefNumber string of 12) matches AEC_Learner's key.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_ApprenticeshipPriceEpisode", b =>
                {
                    // Each price episode belongs to one AEC_Learner, reachable through the
                    // AEC_Learner navigation. The learner lists its episodes in
                    // AEC_ApprenticeshipPriceEpisodes. HasConstraintName pins the foreign key's
                    // name in the database.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_Learner", "AEC_Learner")
                        .WithMany("AEC_ApprenticeshipPriceEpisodes")
                        .HasForeignKey("UKPRN", "LearnRefNumber")
                        .HasConstraintName("FK_AECApprenticeshipPriceEpisode_AECLearner");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_ApprenticeshipPriceEpisode_Period", b =>
                {
                    // Period rows point to their episode with the full three-part episode key.
                    // These are the same columns indexed under
                    // ix_AEC_ApprenticeshipPriceEpisodePeriod above.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_ApprenticeshipPriceEpisode", "AEC_ApprenticeshipPriceEpisode")
                        .WithMany("AEC_ApprenticeshipPriceEpisode_Periods")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "PriceEpisodeIdentifier")
                        .HasConstraintName("FK_AECApprenticeshipPriceEpisodePeriod_AECApprenticeshipPriceEpisode");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_ApprenticeshipPriceEpisode_PeriodisedValue", b =>
                {
                    // Periodised values use the same three-part episode key as the period rows.
                    // Both child tables therefore depend on the episode row existing first.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_ApprenticeshipPriceEpisode", "AEC_ApprenticeshipPriceEpisode")
                        .WithMany("AEC_ApprenticeshipPriceEpisode_PeriodisedValues")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "PriceEpisodeIdentifier")
                        .HasConstraintName("FK_AECApprenticeshipPriceEpisodePeriodisedValues_AECApprenticeshipPriceEpisode");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_Learner", b =>
                {
                    // The learner references its provider row through UKPRN alone, a single column
                    // that is also the first part of the learner's own key. The navigation on this
                    // side is named UKPRNNavigation.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_global", "UKPRNNavigation")
                        .WithMany("AEC_Learners")
                        .HasForeignKey("UKPRN")
                        .HasConstraintName("FK_AECLearner_AECglobal");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_LearningDelivery", b =>
                {
                    // Learning deliveries hang off the same two-part learner key as the price
                    // episodes. An AEC_Learner therefore owns both collections independently.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_Learner", "AEC_Learner")
                        .WithMany("AEC_LearningDeliveries")
                        .HasForeignKey("UKPRN", "LearnRefNumber")
                        .HasConstraintName("FK_AECLearningDelivery_AECLearner");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_LearningDelivery_Period", b =>
                {
                    // Delivery period rows reference the delivery by (UKPRN, LearnRefNumber,
                    // AimSeqNumber), the first three parts of their own key.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_LearningDelivery", "AEC_LearningDelivery")
                        .WithMany("AEC_LearningDelivery_Periods")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasConstraintName("FK_AECLearningDeliveryPeriod_AECLearningDelivery");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_LearningDelivery_PeriodisedTextValue", b =>
                {
                    // The text periodised values reference AEC_LearningDelivery itself through its
                    // three-part key; no period table sits in between, whatever the constraint
                    // name suggests.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_LearningDelivery", "AEC_LearningDelivery")
                        .WithMany("AEC_LearningDelivery_PeriodisedTextValues")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasConstraintName("FK_AECLearningDeliveryPeriodisedTextValues_AECLearningDeliveryPeriod");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_LearningDelivery_PeriodisedValue", b =>
                {
                    // Numeric periodised values reference the same delivery key as the text
                    // values. A delivery can own rows in both tables.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.AEC_LearningDelivery", "AEC_LearningDelivery")
                        .WithMany("AEC_LearningDelivery_PeriodisedValues")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasConstraintName("FK_AECLearningDeliveryPeriodisedValues_AECLearningDeliveryPeriod");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_Learner", b =>
                {
                    // ALB learners reference their provider row by UKPRN alone, following the same
                    // pattern as the other global tables.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_global", "UKPRNNavigation")
                        .WithMany("ALB_Learners")
                        .HasForeignKey("UKPRN")
                        .HasConstraintName("FK_ALBLearner_ALBglobal");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_Learner_Period", b =>
                {
                    // Learner period rows reference the two-part ALB learner key, without an aim
                    // number.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_Learner", "ALB_Learner")
                        .WithMany("ALB_Learner_Periods")
                        .HasForeignKey("UKPRN", "LearnRefNumber")
                        .HasConstraintName("FK_ALBLearnerPeriod_ALBLearner");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_Learner_PeriodisedValue", b =>
                {
                    // Learner periodised values also reference the two-part learner key, so they
                    // belong to the learner, not to a delivery.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_Learner", "ALB_Learner")
                        .WithMany("ALB_Learner_PeriodisedValues")
                        .HasForeignKey("UKPRN", "LearnRefNumber")
                        .HasConstraintName("FK_ALBLearnerPeriodisedValues_ALBLearner");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_LearningDelivery", b =>
                {
                    // ALB deliveries reference the learner key, making ALB_Learner the parent of
                    // three child collections.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_Learner", "ALB_Learner")
                        .WithMany("ALB_LearningDeliveries")
                        .HasForeignKey("UKPRN", "LearnRefNumber")
                        .HasConstraintName("FK_ALBLearningDelivery_ALBLearner");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_LearningDelivery_Period", b =>
                {
                    // ALB delivery periods reference the three-part delivery key.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_LearningDelivery", "ALB_LearningDelivery")
                        .WithMany("ALB_LearningDelivery_Periods")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasConstraintName("FK_ALBLearningDeliveryPeriod_ALBLearningDelivery");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_LearningDelivery_PeriodisedValue", b =>
                {
                    // ALB delivery periodised values reference the same three-part delivery key as
                    // the periods.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.ALB_LearningDelivery", "ALB_LearningDelivery")
                        .WithMany("ALB_LearningDelivery_PeriodisedValues")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasConstraintName("FK_ALBLearningDeliveryPeriodisedValues_ALBLearningDelivery");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.DV_Learner", b =>
                {
                    // DV learners reference DV_global by UKPRN, so the provider row must be
                    // written before any learner.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.DV_global", "UKPRNNavigation")
                        .WithMany("DV_Learners")
                        .HasForeignKey("UKPRN")
                        .HasConstraintName("FK_DVLearner_DVglobal");
                });

            // DV deliveries reference the two-part learner key. DV has no further child tables.
            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.DV_LearningDelivery", b =>
                {
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.DV_Learner", "DV_Learner")
                        .WithMany("DV_LearningDeliveries")
                        .HasForeignKey("UKPRN", "LearnRefNumber")
                        .HasConstraintName("FK_DVLearningDelivery_DVLearner");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_Learner", b =>
                {
                    // ESF learners reference ESF_global by UKPRN.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_global", "UKPRNNavigation")
                        .WithMany("ESF_Learners")
                        .HasForeignKey("UKPRN")
                        .HasConstraintName("FK_ESFLearner_ESFglobal");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_LearningDelivery", b =>
                {
                    // ESF deliveries reference the two-part ESF learner key.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_Learner", "ESF_Learner")
                        .WithMany("ESF_LearningDeliveries")
                        .HasForeignKey("UKPRN", "LearnRefNumber")
                        .HasConstraintName("FK_ESFLearningDelivery_ESFLearner");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_LearningDeliveryDeliverable", b =>
                {
                    // Deliverables reference the three-part delivery key. Their own key adds
                    // DeliverableCode, so one delivery can own several deliverables.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_LearningDelivery", "ESF_LearningDelivery")
                        .WithMany("ESF_LearningDeliveryDeliverables")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasConstraintName("FK_ESFLearningDeliveryDeliverable_ESFLearningDelivery");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_LearningDeliveryDeliverable_Period", b =>
                {
                    // Deliverable period rows reference ESF_LearningDelivery by three columns, not
                    // the deliverable. Their DeliverableCode is therefore not constrained to an
                    // existing deliverable row.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_LearningDelivery", "ESF_LearningDelivery")
                        .WithMany("ESF_LearningDeliveryDeliverable_Periods")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasConstraintName("FK_ESFLearningDeliveryDeliverablePeriod_ESFLearningDelivery");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_LearningDeliveryDeliverable_PeriodisedValue", b =>
                {
                    // Periodised deliverable values reference the deliverable with the four-part
                    // key including DeliverableCode, so a matching ESF_LearningDeliveryDeliverable
                    // row must exist.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.ESF_LearningDeliveryDeliverable", "ESF_LearningDeliveryDeliverable")
                        .WithMany("ESF_LearningDeliveryDeliverable_PeriodisedValues")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "AimSeqNumber", "DeliverableCode")
                        .HasConstraintName("FK_ESFLearningDeliveryDeliverablePeriodisedValues_ESFLearningDelivery");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM25_FM35_Learner_Period", b =>
                {
                    // First of two parents: the FM25/FM35 provider row, by UKPRN alone.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.FM25_FM35_global", "UKPRNNavigation")
                        .WithMany("FM25_FM35_Learner_Periods")
                        .HasForeignKey("UKPRN")
                        .HasConstraintName("FK_FM25FM35LearnerPeriod_FM25FM35global");

                    // Second parent: FM25_Learner by (UKPRN, LearnRefNumber). These rows therefore
                    // need an FM25 learner, not an FM35 learner, even though the table serves
                    // both. UKPRN takes part in both foreign keys, so the two parents must share
                    // the same provider number.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.FM25_Learner", "FM25_Learner")
                        .WithMany("FM25_FM35_Learner_Periods")
                        .HasForeignKey("UKPRN", "LearnRefNumber")
                        .HasConstraintName("FK_FM25_FM35_Learner_Period_FM25_Learner");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM25_FM35_Learner_PeriodisedValue", b =>
                {
                    // The periodised table has the same two parents as the period table, starting
                    // with the provider row by UKPRN.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.FM25_FM35_global", "UKPRNNavigation")
                        .WithMany("FM25_FM35_Learner_PeriodisedValues")
                        .HasForeignKey("UKPRN")
                        .HasConstraintName("FK_FM25FM35LearnerPeriodisedValues_FM25FM35global");

                    // The second parent is again FM25_Learner, reached by the two-part learner
                    // key.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.FM25_Learner", "FM25_Learner")
                        .WithMany("FM25_FM35_Learner_PeriodisedValues")
                        .HasForeignKey("UKPRN", "LearnRefNumber")
                        .HasConstraintName("FK_FM25_FM35_Learner_PeriodisedValues_FM25_Learner");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM25_Learner", b =>
                {
                    // FM25 learners reference FM25_global by UKPRN. They are in turn the
                    // learner-level parent for both FM25/FM35 tables above.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.FM25_global", "UKPRNNavigation")
                        .WithMany("FM25_Learners")
                        .HasForeignKey("UKPRN")
                        .HasConstraintName("FK_FM25Learner_FM25global");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM35_Learner", b =>
                {
                    // FM35 learners reference FM35_global by UKPRN.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.FM35_global", "UKPRNNavigation")
                        .WithMany("FM35_Learners")
                        .HasForeignKey("UKPRN")
                        .HasConstraintName("FK_FM35Learner_FM35global");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM35_LearningDelivery", b =>
                {
                    // FM35 deliveries reference the two-part FM35 learner key.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.FM35_Learner", "FM35_Learner")
                        .WithMany("FM35_LearningDeliveries")
                        .HasForeignKey("UKPRN", "LearnRefNumber")
                        .HasConstraintName("FK_FM35LearningDelivery_FM35Learner");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM35_LearningDelivery_Period", b =>
                {
                    // FM35 delivery periods reference the three-part delivery key.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.FM35_LearningDelivery", "FM35_LearningDelivery")
                        .WithMany("FM35_LearningDelivery_Periods")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasConstraintName("FK_FM35LearningDeliveryPeriod_FM35LearningDelivery");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.FM35_LearningDelivery_PeriodisedValue", b =>
                {
                    // FM35 periodised values reference the same delivery key as the FM35 periods.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.FM35_LearningDelivery", "FM35_LearningDelivery")
                        .WithMany("FM35_LearningDelivery_PeriodisedValues")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasConstraintName("FK_FM35LearningDeliveryPeriodisedValues_FM35LearningDelivery");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.TBL_Learner", b =>
                {
                    // TBL learners reference TBL_global by UKPRN.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.TBL_global", "UKPRNNavigation")
                        .WithMany("TBL_Learners")
                        .HasForeignKey("UKPRN")
                        .HasConstraintName("FK_TBLLearner_TBLglobal");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.TBL_LearningDelivery", b =>
                {
                    // TBL deliveries reference the two-part TBL learner key.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.TBL_Learner", "TBL_Learner")
                        .WithMany("TBL_LearningDeliveries")
                        .HasForeignKey("UKPRN", "LearnRefNumber")
                        .HasConstraintName("FK_TBLLearningDelivery_TBLLearner");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.TBL_LearningDelivery_Period", b =>
                {
                    // TBL delivery periods reference the three-part delivery key.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.TBL_LearningDelivery", "TBL_LearningDelivery")
                        .WithMany("TBL_LearningDelivery_Periods")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasConstraintName("FK_TBLLearningDeliveryPeriod_TBLLearningDelivery");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.TBL_LearningDelivery_PeriodisedValue", b =>
                {
                    // TBL periodised values reference the three-part delivery key, like the TBL
                    // periods.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.TBL_LearningDelivery", "TBL_LearningDelivery")
                        .WithMany("TBL_LearningDelivery_PeriodisedValues")
                        .HasForeignKey("UKPRN", "LearnRefNumber", "AimSeqNumber")
                        .HasConstraintName("FK_TBLLearningDeliveryPeriodisedValues_TBLLearningDelivery");
                });

            modelBuilder.Entity("BELBEFEN.DC.ILR1920.DataStore.EF.VAL_Learner", b =>
                {
                    // The last relationship: VAL learners reference VAL_global by UKPRN. The
                    // constraint name lacks the FK_ prefix used by the others, and it is kept
                    // exactly as written because HasConstraintName pins it.
                    b.HasOne("BELBEFEN.DC.ILR1920.DataStore.EF.VAL_global", "UKPRNNavigation")
                        .WithMany("VAL_Learners")
                        .HasForeignKey("UKPRN")
                        .HasConstraintName("VALLearner_VALglobal");
                });
#pragma warning restore 612, 618
        }
    }
}
