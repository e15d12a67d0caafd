-- Stand-in seed for collections and revenue budgets (the revenue-budget services and the monthly
-- office-budget job SetupTaxOfficeMonthlyBudgetJob -> RevenueAndBudgetService.SetupRevenueOfficeBudget):
-- yearly budgets (Budget.Revenue_Budgets) and their months (Budget.Revenue_Budgets_Monthly) for agencies BIR, MOH
-- and MOE over 2024 and 2025, provider collections (Collection.CollectionReport) and their reporting copy
-- (Cache.CollectionReportCache, which the collection repository reads first) in both years, offices 1-3, with
-- withholding-tax payments under AppSettings.WithHoldRevenueCode (401-2(III)). Budgets and payments carry the
-- merchant code of AppSettings.MerchantCode (MIS). The offices and agencies repeat 30-mapping.sql's rows
-- (INSERT IGNORE), so this file also loads on its own.

INSERT IGNORE INTO CollectionAgency (AgencyId, AgencyCode, AgencyName, MerchantCode, CreatedBy, CreatedDate, IsActive,
    ShortName, IsBIR, IsInternal, IsDepartmentEnabled)
VALUES
(1, 'BIR', 'BOARD OF INTERNAL REVENUE', 'M001', 'System', '2023-01-10 08:00:00', 1, 'BIR', 1, 1, 0),
(2, 'MOH', 'MINISTRY OF HEALTH', 'M001', 'System', '2023-02-14 08:00:00', 1, 'MOH', 0, 0, 1),
(3, 'MOE', 'MINISTRY OF EDUCATION', 'M001', 'System', '2024-03-01 08:00:00', 1, 'MOE', 0, 0, 1);

INSERT IGNORE INTO RevenueOffice (RevenueOfficeID, RevenueOfficeName, RevenueOfficeAddress, RevenueOfficeTelephone,
    RevenueOfficeEmailAddress, MerchantCode)
VALUES
(1, 'Ikeja Tax Office', '1 Revenue House, Alausa, Ikeja', '08010000001', 'ikeja@revenue.example.test', 'M001'),
(2, 'Yaba Tax Office', '20 Herbert Macaulay Way, Yaba', '08010000002', 'yaba@revenue.example.test', 'M001'),
(3, 'Surulere Tax Office', '5 Adeniran Ogunsanya Street, Surulere', '08010000003', 'surulere@revenue.example.test', 'M001');

INSERT INTO Revenue_Budgets (Revenue_Budget_ID, MerchantCode, Agency_Code, RevenueCode, RevenueName, Fiscal_Year,
    Projected_Revenue, Actual_Revenue, Date_Approved)
VALUES
(1, 'MIS', 'BIR', 'REV-PAYE', 'Pay As You Earn', 2024, 12000000.00, NULL, '2023-12-15 00:00:00'),
(2, 'MIS', 'BIR', 'REV-PAYE', 'Pay As You Earn', 2025, 14400000.00, NULL, '2024-12-15 00:00:00'),
(3, 'MIS', 'MOH', 'REV-HOSP', 'Hospital Levy', 2024, 2400000.00, NULL, '2023-12-15 00:00:00'),
(4, 'MIS', 'MOH', 'REV-HOSP', 'Hospital Levy', 2025, 3000000.00, NULL, '2024-12-15 00:00:00'),
(5, 'MIS', 'MOE', 'REV-SCHL', 'School Fees', 2025, 1200000.00, NULL, '2024-12-15 00:00:00');

-- Months are numbered 1-12; each takes a twelfth of the year (0.0833), the last one the rest.
INSERT INTO Revenue_Budgets_Monthly (Monthly_Budget_ID, Agency_Code, Fiscal_Year, Month, RevenueCode,
    Projected_Revenue, Actual_Revenue, Budget_Distribution_Ratio, Date_Approved, MerchantCode)
VALUES
(1, 'BIR', '2024', '1', 'REV-PAYE', 1000000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(2, 'BIR', '2024', '2', 'REV-PAYE', 1000000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(3, 'BIR', '2024', '3', 'REV-PAYE', 1000000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(4, 'BIR', '2024', '4', 'REV-PAYE', 1000000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(5, 'BIR', '2024', '5', 'REV-PAYE', 1000000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(6, 'BIR', '2024', '6', 'REV-PAYE', 1000000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(7, 'BIR', '2024', '7', 'REV-PAYE', 1000000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(8, 'BIR', '2024', '8', 'REV-PAYE', 1000000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(9, 'BIR', '2024', '9', 'REV-PAYE', 1000000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(10, 'BIR', '2024', '10', 'REV-PAYE', 1000000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(11, 'BIR', '2024', '11', 'REV-PAYE', 1000000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(12, 'BIR', '2024', '12', 'REV-PAYE', 1000000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(13, 'BIR', '2025', '1', 'REV-PAYE', 1200000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(14, 'BIR', '2025', '2', 'REV-PAYE', 1200000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(15, 'BIR', '2025', '3', 'REV-PAYE', 1200000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(16, 'BIR', '2025', '4', 'REV-PAYE', 1200000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(17, 'BIR', '2025', '5', 'REV-PAYE', 1200000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(18, 'BIR', '2025', '6', 'REV-PAYE', 1200000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(19, 'BIR', '2025', '7', 'REV-PAYE', 1200000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(20, 'BIR', '2025', '8', 'REV-PAYE', 1200000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(21, 'BIR', '2025', '9', 'REV-PAYE', 1200000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(22, 'BIR', '2025', '10', 'REV-PAYE', 1200000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(23, 'BIR', '2025', '11', 'REV-PAYE', 1200000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(24, 'BIR', '2025', '12', 'REV-PAYE', 1200000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(25, 'MOH', '2024', '1', 'REV-HOSP', 200000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(26, 'MOH', '2024', '2', 'REV-HOSP', 200000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(27, 'MOH', '2024', '3', 'REV-HOSP', 200000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(28, 'MOH', '2024', '4', 'REV-HOSP', 200000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(29, 'MOH', '2024', '5', 'REV-HOSP', 200000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(30, 'MOH', '2024', '6', 'REV-HOSP', 200000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(31, 'MOH', '2024', '7', 'REV-HOSP', 200000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(32, 'MOH', '2024', '8', 'REV-HOSP', 200000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(33, 'MOH', '2024', '9', 'REV-HOSP', 200000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(34, 'MOH', '2024', '10', 'REV-HOSP', 200000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(35, 'MOH', '2024', '11', 'REV-HOSP', 200000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(36, 'MOH', '2024', '12', 'REV-HOSP', 200000.00, NULL, 0.0833, '2023-12-15 00:00:00', 'MIS'),
(37, 'MOH', '2025', '1', 'REV-HOSP', 250000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(38, 'MOH', '2025', '2', 'REV-HOSP', 250000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(39, 'MOH', '2025', '3', 'REV-HOSP', 250000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(40, 'MOH', '2025', '4', 'REV-HOSP', 250000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(41, 'MOH', '2025', '5', 'REV-HOSP', 250000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(42, 'MOH', '2025', '6', 'REV-HOSP', 250000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(43, 'MOH', '2025', '7', 'REV-HOSP', 250000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(44, 'MOH', '2025', '8', 'REV-HOSP', 250000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(45, 'MOH', '2025', '9', 'REV-HOSP', 250000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(46, 'MOH', '2025', '10', 'REV-HOSP', 250000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(47, 'MOH', '2025', '11', 'REV-HOSP', 250000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(48, 'MOH', '2025', '12', 'REV-HOSP', 250000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(49, 'MOE', '2025', '1', 'REV-SCHL', 100000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(50, 'MOE', '2025', '2', 'REV-SCHL', 100000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(51, 'MOE', '2025', '3', 'REV-SCHL', 100000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(52, 'MOE', '2025', '4', 'REV-SCHL', 100000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(53, 'MOE', '2025', '5', 'REV-SCHL', 100000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(54, 'MOE', '2025', '6', 'REV-SCHL', 100000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(55, 'MOE', '2025', '7', 'REV-SCHL', 100000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(56, 'MOE', '2025', '8', 'REV-SCHL', 100000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(57, 'MOE', '2025', '9', 'REV-SCHL', 100000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(58, 'MOE', '2025', '10', 'REV-SCHL', 100000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(59, 'MOE', '2025', '11', 'REV-SCHL', 100000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS'),
(60, 'MOE', '2025', '12', 'REV-SCHL', 100000.00, NULL, 0.0833, '2024-12-15 00:00:00', 'MIS');

INSERT INTO CollectionReport (PaymentId, MerchantCode, PaymentDate, Amount, PaymentRefNumber, PayerName, PayerID,
    RevenueId, RevenueCode, RevenueName, AgencyCode, AgencyName, ReceiptNo, ValueStatus, PayerUtin, IsReversed,
    IsPushedToPayersLedger, IsReconciliationDownloadable, IsDownloadedToPDMS, SentToRoadTaxesTbl)
VALUES
(5001, 'MIS', '2024-02-15 10:00:00', 450000.00, 'PAY-5001', 'Tunde Adeyemi', 'N-1000001', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 'RCP-5001', 'Paid', 'N-1000001', 0, 0, 0, 0, 0),
(5002, 'MIS', '2024-05-15 10:00:00', 520000.00, 'PAY-5002', 'Ngozi Okafor', 'N-1000002', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 'RCP-5002', 'Paid', 'N-1000002', 0, 0, 0, 0, 0),
(5003, 'MIS', '2024-09-15 10:00:00', 610000.00, 'PAY-5003', 'Lagos Foods Ltd', 'C-2000001', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 'RCP-5003', 'Paid', 'C-2000001', 0, 0, 0, 0, 0),
(5004, 'MIS', '2024-11-15 10:00:00', 380000.00, 'PAY-5004', 'Tunde Adeyemi', 'N-1000001', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 'RCP-5004', 'Paid', 'N-1000001', 0, 0, 0, 0, 0),
(5005, 'MIS', '2025-01-15 10:00:00', 700000.00, 'PAY-5005', 'Ngozi Okafor', 'N-1000002', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 'RCP-5005', 'Paid', 'N-1000002', 0, 0, 0, 0, 0),
(5006, 'MIS', '2025-03-15 10:00:00', 650000.00, 'PAY-5006', 'Lagos Foods Ltd', 'C-2000001', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 'RCP-5006', 'Paid', 'C-2000001', 0, 0, 0, 0, 0),
(5007, 'MIS', '2025-06-15 10:00:00', 820000.00, 'PAY-5007', 'Tunde Adeyemi', 'N-1000001', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 'RCP-5007', 'Paid', 'N-1000001', 0, 0, 0, 0, 0),
(5008, 'MIS', '2025-08-15 10:00:00', 540000.00, 'PAY-5008', 'Ngozi Okafor', 'N-1000002', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 'RCP-5008', 'Paid', 'N-1000002', 0, 0, 0, 0, 0),
(5009, 'MIS', '2024-03-15 10:00:00', 210000.00, 'PAY-5009', 'Lagos Foods Ltd', 'C-2000001', 103, '401-2(III)', 'Withholding Tax', 'BIR', 'Board of Internal Revenue', 'RCP-5009', 'Paid', 'C-2000001', 0, 0, 0, 0, 0),
(5010, 'MIS', '2024-10-15 10:00:00', 190000.00, 'PAY-5010', 'Tunde Adeyemi', 'N-1000001', 103, '401-2(III)', 'Withholding Tax', 'BIR', 'Board of Internal Revenue', 'RCP-5010', 'Paid', 'N-1000001', 0, 0, 0, 0, 0),
(5011, 'MIS', '2025-04-15 10:00:00', 260000.00, 'PAY-5011', 'Ngozi Okafor', 'N-1000002', 103, '401-2(III)', 'Withholding Tax', 'BIR', 'Board of Internal Revenue', 'RCP-5011', 'Paid', 'N-1000002', 0, 0, 0, 0, 0),
(5012, 'MIS', '2024-04-15 10:00:00', 90000.00, 'PAY-5012', 'Lagos Foods Ltd', 'C-2000001', 101, 'REV-HOSP', 'Hospital Levy', 'MOH', 'Ministry of Health', 'RCP-5012', 'Paid', 'C-2000001', 0, 0, 0, 0, 0),
(5013, 'MIS', '2024-10-15 10:00:00', 120000.00, 'PAY-5013', 'Tunde Adeyemi', 'N-1000001', 101, 'REV-HOSP', 'Hospital Levy', 'MOH', 'Ministry of Health', 'RCP-5013', 'Paid', 'N-1000001', 0, 0, 0, 0, 0),
(5014, 'MIS', '2025-02-15 10:00:00', 150000.00, 'PAY-5014', 'Ngozi Okafor', 'N-1000002', 101, 'REV-HOSP', 'Hospital Levy', 'MOH', 'Ministry of Health', 'RCP-5014', 'Paid', 'N-1000002', 0, 0, 0, 0, 0),
(5015, 'MIS', '2025-07-15 10:00:00', 175000.00, 'PAY-5015', 'Lagos Foods Ltd', 'C-2000001', 101, 'REV-HOSP', 'Hospital Levy', 'MOH', 'Ministry of Health', 'RCP-5015', 'Paid', 'C-2000001', 0, 0, 0, 0, 0),
(5016, 'MIS', '2025-01-15 10:00:00', 60000.00, 'PAY-5016', 'Tunde Adeyemi', 'N-1000001', 102, 'REV-SCHL', 'School Fees', 'MOE', 'Ministry of Education', 'RCP-5016', 'Paid', 'N-1000001', 0, 0, 0, 0, 0),
(5017, 'MIS', '2025-09-15 10:00:00', 85000.00, 'PAY-5017', 'Ngozi Okafor', 'N-1000002', 102, 'REV-SCHL', 'School Fees', 'MOE', 'Ministry of Education', 'RCP-5017', 'Paid', 'N-1000002', 0, 0, 0, 0, 0);

INSERT INTO CollectionReportCache (PaymentId, LgaId, LgaName, PaymentRefNumber, PaymentDate, PaymentDateFormatted, PayerID,
    PayerName, TelephoneNumber, Amount, AmountFormatted, RevenueListID, RevenueCode, RevenueName, AgencyCode, AgencyName,
    BranchListID, BranchCode, BranchName, BankCode, BankName, BankNameBranchName, PaymentMethod, ChequeStatus, PaymentStatus,
    Month, MonthName, Year, MonthYear, ReversalId, ReceiptNo, ControlNumber, Provider, PayerAddress, AgencyShortName,
    IsReversed, MerchantCode, Channel, ProviderCode, ChannelCode, PayerUtin, DratetraReceipt, RevenueOfficeId,
    RevenueOfficeName, PayerType)
VALUES
(5001, '1', 'Ikeja', 'PAY-5001', '2024-02-15 10:00:00', '2024-02-15', 'N-1000001', 'Tunde Adeyemi', NULL, 450000.00, '450,000.00', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'Bank Branch', '', 'Paid', 2, 'February', 2024, 'Feb 2024', '', 'RCP-5001', 'CTL-5001', 'Stand-in', 'Lagos', 'BIR', 0, 'MIS', 'Bank Branch', 'PRV', 'CH1', 'N-1000001', 'DRC-5001', '1', 'Ikeja Tax Office', 'Individual'),
(5002, '2', 'Yaba', 'PAY-5002', '2024-05-15 10:00:00', '2024-05-15', 'N-1000002', 'Ngozi Okafor', NULL, 520000.00, '520,000.00', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'Online', '', 'Paid', 5, 'May', 2024, 'May 2024', '', 'RCP-5002', 'CTL-5002', 'Stand-in', 'Lagos', 'BIR', 0, 'MIS', 'Online', 'PRV', 'CH1', 'N-1000002', 'DRC-5002', '2', 'Yaba Tax Office', 'Individual'),
(5003, '3', 'Surulere', 'PAY-5003', '2024-09-15 10:00:00', '2024-09-15', 'C-2000001', 'Lagos Foods Ltd', NULL, 610000.00, '610,000.00', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'POS', '', 'Paid', 9, 'September', 2024, 'Sep 2024', '', 'RCP-5003', 'CTL-5003', 'Stand-in', 'Lagos', 'BIR', 0, 'MIS', 'POS', 'PRV', 'CH1', 'C-2000001', 'DRC-5003', '3', 'Surulere Tax Office', 'Corporate'),
(5004, '1', 'Ikeja', 'PAY-5004', '2024-11-15 10:00:00', '2024-11-15', 'N-1000001', 'Tunde Adeyemi', NULL, 380000.00, '380,000.00', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'Bank Branch', '', 'Paid', 11, 'November', 2024, 'Nov 2024', '', 'RCP-5004', 'CTL-5004', 'Stand-in', 'Lagos', 'BIR', 0, 'MIS', 'Bank Branch', 'PRV', 'CH1', 'N-1000001', 'DRC-5004', '1', 'Ikeja Tax Office', 'Individual'),
(5005, '2', 'Yaba', 'PAY-5005', '2025-01-15 10:00:00', '2025-01-15', 'N-1000002', 'Ngozi Okafor', NULL, 700000.00, '700,000.00', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'Online', '', 'Paid', 1, 'January', 2025, 'Jan 2025', '', 'RCP-5005', 'CTL-5005', 'Stand-in', 'Lagos', 'BIR', 0, 'MIS', 'Online', 'PRV', 'CH1', 'N-1000002', 'DRC-5005', '2', 'Yaba Tax Office', 'Individual'),
(5006, '3', 'Surulere', 'PAY-5006', '2025-03-15 10:00:00', '2025-03-15', 'C-2000001', 'Lagos Foods Ltd', NULL, 650000.00, '650,000.00', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'POS', '', 'Paid', 3, 'March', 2025, 'Mar 2025', '', 'RCP-5006', 'CTL-5006', 'Stand-in', 'Lagos', 'BIR', 0, 'MIS', 'POS', 'PRV', 'CH1', 'C-2000001', 'DRC-5006', '3', 'Surulere Tax Office', 'Corporate'),
(5007, '1', 'Ikeja', 'PAY-5007', '2025-06-15 10:00:00', '2025-06-15', 'N-1000001', 'Tunde Adeyemi', NULL, 820000.00, '820,000.00', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'Bank Branch', '', 'Paid', 6, 'June', 2025, 'Jun 2025', '', 'RCP-5007', 'CTL-5007', 'Stand-in', 'Lagos', 'BIR', 0, 'MIS', 'Bank Branch', 'PRV', 'CH1', 'N-1000001', 'DRC-5007', '1', 'Ikeja Tax Office', 'Individual'),
(5008, '2', 'Yaba', 'PAY-5008', '2025-08-15 10:00:00', '2025-08-15', 'N-1000002', 'Ngozi Okafor', NULL, 540000.00, '540,000.00', 100, 'REV-PAYE', 'Pay As You Earn', 'BIR', 'Board of Internal Revenue', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'Online', '', 'Paid', 8, 'August', 2025, 'Aug 2025', '', 'RCP-5008', 'CTL-5008', 'Stand-in', 'Lagos', 'BIR', 0, 'MIS', 'Online', 'PRV', 'CH1', 'N-1000002', 'DRC-5008', '2', 'Yaba Tax Office', 'Individual'),
(5009, '3', 'Surulere', 'PAY-5009', '2024-03-15 10:00:00', '2024-03-15', 'C-2000001', 'Lagos Foods Ltd', NULL, 210000.00, '210,000.00', 103, '401-2(III)', 'Withholding Tax', 'BIR', 'Board of Internal Revenue', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'POS', '', 'Paid', 3, 'March', 2024, 'Mar 2024', '', 'RCP-5009', 'CTL-5009', 'Stand-in', 'Lagos', 'BIR', 0, 'MIS', 'POS', 'PRV', 'CH1', 'C-2000001', 'DRC-5009', '3', 'Surulere Tax Office', 'Corporate'),
(5010, '1', 'Ikeja', 'PAY-5010', '2024-10-15 10:00:00', '2024-10-15', 'N-1000001', 'Tunde Adeyemi', NULL, 190000.00, '190,000.00', 103, '401-2(III)', 'Withholding Tax', 'BIR', 'Board of Internal Revenue', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'Bank Branch', '', 'Paid', 10, 'October', 2024, 'Oct 2024', '', 'RCP-5010', 'CTL-5010', 'Stand-in', 'Lagos', 'BIR', 0, 'MIS', 'Bank Branch', 'PRV', 'CH1', 'N-1000001', 'DRC-5010', '1', 'Ikeja Tax Office', 'Individual'),
(5011, '2', 'Yaba', 'PAY-5011', '2025-04-15 10:00:00', '2025-04-15', 'N-1000002', 'Ngozi Okafor', NULL, 260000.00, '260,000.00', 103, '401-2(III)', 'Withholding Tax', 'BIR', 'Board of Internal Revenue', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'Online', '', 'Paid', 4, 'April', 2025, 'Apr 2025', '', 'RCP-5011', 'CTL-5011', 'Stand-in', 'Lagos', 'BIR', 0, 'MIS', 'Online', 'PRV', 'CH1', 'N-1000002', 'DRC-5011', '2', 'Yaba Tax Office', 'Individual'),
(5012, '3', 'Surulere', 'PAY-5012', '2024-04-15 10:00:00', '2024-04-15', 'C-2000001', 'Lagos Foods Ltd', NULL, 90000.00, '90,000.00', 101, 'REV-HOSP', 'Hospital Levy', 'MOH', 'Ministry of Health', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'POS', '', 'Paid', 4, 'April', 2024, 'Apr 2024', '', 'RCP-5012', 'CTL-5012', 'Stand-in', 'Lagos', 'MOH', 0, 'MIS', 'POS', 'PRV', 'CH1', 'C-2000001', 'DRC-5012', '3', 'Surulere Tax Office', 'Corporate'),
(5013, '1', 'Ikeja', 'PAY-5013', '2024-10-15 10:00:00', '2024-10-15', 'N-1000001', 'Tunde Adeyemi', NULL, 120000.00, '120,000.00', 101, 'REV-HOSP', 'Hospital Levy', 'MOH', 'Ministry of Health', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'Bank Branch', '', 'Paid', 10, 'October', 2024, 'Oct 2024', '', 'RCP-5013', 'CTL-5013', 'Stand-in', 'Lagos', 'MOH', 0, 'MIS', 'Bank Branch', 'PRV', 'CH1', 'N-1000001', 'DRC-5013', '1', 'Ikeja Tax Office', 'Individual'),
(5014, '2', 'Yaba', 'PAY-5014', '2025-02-15 10:00:00', '2025-02-15', 'N-1000002', 'Ngozi Okafor', NULL, 150000.00, '150,000.00', 101, 'REV-HOSP', 'Hospital Levy', 'MOH', 'Ministry of Health', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'Online', '', 'Paid', 2, 'February', 2025, 'Feb 2025', '', 'RCP-5014', 'CTL-5014', 'Stand-in', 'Lagos', 'MOH', 0, 'MIS', 'Online', 'PRV', 'CH1', 'N-1000002', 'DRC-5014', '2', 'Yaba Tax Office', 'Individual'),
(5015, '3', 'Surulere', 'PAY-5015', '2025-07-15 10:00:00', '2025-07-15', 'C-2000001', 'Lagos Foods Ltd', NULL, 175000.00, '175,000.00', 101, 'REV-HOSP', 'Hospital Levy', 'MOH', 'Ministry of Health', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'POS', '', 'Paid', 7, 'July', 2025, 'Jul 2025', '', 'RCP-5015', 'CTL-5015', 'Stand-in', 'Lagos', 'MOH', 0, 'MIS', 'POS', 'PRV', 'CH1', 'C-2000001', 'DRC-5015', '3', 'Surulere Tax Office', 'Corporate'),
(5016, '1', 'Ikeja', 'PAY-5016', '2025-01-15 10:00:00', '2025-01-15', 'N-1000001', 'Tunde Adeyemi', NULL, 60000.00, '60,000.00', 102, 'REV-SCHL', 'School Fees', 'MOE', 'Ministry of Education', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'Bank Branch', '', 'Paid', 1, 'January', 2025, 'Jan 2025', '', 'RCP-5016', 'CTL-5016', 'Stand-in', 'Lagos', 'MOE', 0, 'MIS', 'Bank Branch', 'PRV', 'CH1', 'N-1000001', 'DRC-5016', '1', 'Ikeja Tax Office', 'Individual'),
(5017, '2', 'Yaba', 'PAY-5017', '2025-09-15 10:00:00', '2025-09-15', 'N-1000002', 'Ngozi Okafor', NULL, 85000.00, '85,000.00', 102, 'REV-SCHL', 'School Fees', 'MOE', 'Ministry of Education', 1, 'B01', 'Main', 'BNK', 'Stand-in Bank', 'Stand-in Bank Main', 'Online', '', 'Paid', 9, 'September', 2025, 'Sep 2025', '', 'RCP-5017', 'CTL-5017', 'Stand-in', 'Lagos', 'MOE', 0, 'MIS', 'Online', 'PRV', 'CH1', 'N-1000002', 'DRC-5017', '2', 'Yaba Tax Office', 'Individual');
