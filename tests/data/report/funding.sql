CREATE TABLE "LatestProviderSubmissions" (
    "UKPRN" INTEGER NOT NULL,
    "CollectionType" TEXT NULL,
    "CollectionReturnCode" TEXT NULL
);

CREATE TABLE "SkillsBootcampFundingDatas" (
    "AcademicYear" INTEGER NOT NULL,
    "UKPRN" INTEGER NOT NULL,
    "CollectionType" TEXT NULL,
    "CollectionReturnCode" TEXT NULL,
    "LearnRefNumber" TEXT NULL,
    "AimSeqNumber" INTEGER NOT NULL,
    "ConRefNumber" TEXT NULL,
    "EarningsCode" TEXT NULL,
    "ContractAllocationNumber" TEXT NULL,
    "DeliverableCode" TEXT NULL,
    "LearnDelBELBEFENContribPct" TEXT NULL,
    "Period_1" TEXT NULL,
    "Period_2" TEXT NULL,
    "Period_3" TEXT NULL,
    "Period_4" TEXT NULL,
    "Period_5" TEXT NULL,
    "Period_6" TEXT NULL,
    "Period_7" TEXT NULL,
    "Period_8" TEXT NULL,
    "Period_9" TEXT NULL,
    "Period_10" TEXT NULL,
    "Period_11" TEXT NULL,
    "Period_12" TEXT NULL
);

INSERT INTO "LatestProviderSubmissions" ("UKPRN", "CollectionType", "CollectionReturnCode") VALUES
    (10000001, 'ILR2223', 'R02'),
    (10000001, 'ILR2223', 'R05'),
    (10000001, 'ILR2223', 'R05'),
    (10000001, 'ILR2223', 'R07'),
    (10000001, 'ILR2223', 'R09'),
    (10000001, 'ILR2223', 'R10'),
    (10000001, 'ILR2122', 'R06'),
    (10000002, 'ILR2223', 'R05');

INSERT INTO "SkillsBootcampFundingDatas" ("AcademicYear", "UKPRN", "CollectionType", "CollectionReturnCode", "LearnRefNumber", "AimSeqNumber", "ConRefNumber", "EarningsCode", "ContractAllocationNumber", "DeliverableCode", "LearnDelBELBEFENContribPct", "Period_1", "Period_2", "Period_3", "Period_4", "Period_5", "Period_6", "Period_7", "Period_8", "Period_9", "Period_10", "Period_11", "Period_12") VALUES
    (2223, 10000001, 'ILR2223', 'R02', 'SB001', 1, 'SBCB-1001-1', 'SBStart', 'SBCB-1001', '1', '1.0', '100.00', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (2223, 10000001, 'ILR2223', 'R05', 'SB001', 1, 'SBCB-1001-1', 'SBStart', 'SBCB-1001', '1', '1.0', '100.00', '100.00', '50.00', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (2223, 10000001, 'ILR2223', 'r05', 'SB002', 1, 'SBCB-1001-1', 'SBStart', 'SBCB-1001', '1', '0.9', NULL, '200.00', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (2223, 10000001, 'ILR2223', 'R05', 'SB003', 1, 'SBCB-1001-2', 'SBCompletion', 'SBCB-1001', '2', '0.7', NULL, NULL, NULL, '300.00', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (2223, 10000001, 'ILR2223', 'R05', 'SB004', 1, 'sbpa-1002-1', 'SBStart', 'SBPA-1002', '1', '1.0', '80.00', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (2223, 10000001, 'ILR2223', 'R05', 'SB005', 1, 'SBCB-1001-1', 'SBStart', 'SBCB-1001', '1', '0.5', '999.00', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (2223, 10000001, 'ILR2223', 'R07', 'SB001', 1, 'SBCB-1001-1', 'SBStart', 'SBCB-1001', '1', '1.0', '700.00', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (2223, 10000001, 'ILR2223', 'R09', 'SB001', 1, 'SBCB-1001-1', 'SBStart', 'SBCB-1001', '1', '1.0', '900.00', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (2223, 10000002, 'ILR2223', 'R05', 'SB901', 1, 'SBCB-2001-1', 'SBStart', 'SBCB-2001', '1', '1.0', '555.00', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL);
