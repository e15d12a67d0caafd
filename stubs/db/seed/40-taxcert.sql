-- Stand-in seed for the tax certificate routes (api/v1/tax-certificates), read on their live path:
-- Tcc.TaxCertificates joined to Assessment.IncomeSourceClassification (payer type), the taxpayer archive
-- Report.TaxpayerPayerRegArchive (revenue offices 1 Ikeja, 2 Yaba, 3 Surulere), and for the TCC history
-- Tcc.TaxCertificatePaymentDetails joined to Assessment.Assessments. Cache.TaxCertificateCache stays empty.
-- Eleven certificate rows, 4 issued in 2025 and 7 in 2026; TCC/2026/0007 has no income source classification, so the
-- join drops it and the routes count 4 + 6.

INSERT INTO IncomeSourceClassification (IncomeSourceClassifyId, IncomeSourceClassifyName, IsActive, IncomeSourceDefinition, CustomReceiptNo)
VALUES
(1, 'Employment', 1, 'Individual', NULL),
(2, 'Company Income', 1, 'Organisation', NULL),
(3, 'Self Employment', 1, 'Individual', NULL);

INSERT INTO TaxCertificates (TccNo, TccId, MerchantId, TaxPayerReferenceNumber, PeriodID, TaxYear, Utin, CourtesyTitle,
    Lastname, Firstname, Othernames, Address, BusinessName, RevenueOfficeId, ProcessingStation, IncomeSource, IssuedDate,
    ExpiryDate, CreatedBy, CreatedDate, IsApproved, IsDeleted, IsDownloadToOldTaxSmart, IncomeSourceClassifyId,
    IsDownloadedToPDMS, IsMailSent)
VALUES
('TCC/2025/0001', 1, 1, 'TRN0001', 1, 2025, 'N-1000001', 'Mr', 'Adeyemi', 'Tunde', NULL, '12 Allen Avenue, Ikeja', '', 1, 'Ikeja', 'Salary', '2025-03-10', '2025-12-31', 'seed', '2025-03-10', 1, 0, 0, 1, 0, 0),
('TCC/2025/0002', 2, 1, 'TRN0002', 1, 2025, 'N-1000002', 'Mrs', 'Okafor', 'Ngozi', NULL, '4 Herbert Macaulay Way, Yaba', '', 2, 'Yaba', 'Salary', '2025-06-02', '2025-12-31', 'seed', '2025-06-02', 1, 0, 0, 1, 0, 0),
('TCC/2025/0003', 3, 1, 'TRN0003', 1, 2025, 'C-2000001', NULL, 'Lagos Foods Ltd', 'Lagos Foods Ltd', NULL, '8 Adeniran Ogunsanya, Surulere', 'Lagos Foods Ltd', 3, 'Surulere', 'Business', '2025-06-20', '2025-12-31', 'seed', '2025-06-20', 1, 0, 0, 2, 0, 0),
('TCC/2025/0004', 4, 1, 'TRN0004', 1, 2025, 'N-1000003', 'Mr', 'Bello', 'Musa', NULL, '3 Obafemi Awolowo Way, Ikeja', '', 1, 'Ikeja', 'Trade', '2025-11-15', '2026-11-14', 'seed', '2025-11-15', 1, 0, 0, 3, 0, 0),
('TCC/2026/0001', 5, 1, 'TRN0001', 1, 2026, 'N-1000001', 'Mr', 'Adeyemi', 'Tunde', NULL, '12 Allen Avenue, Ikeja', '', 1, 'Ikeja', 'Salary', '2026-01-12', '2027-01-05', 'seed', '2026-01-12', 1, 0, 0, 1, 0, 0),
('TCC/2026/0002', 6, 1, 'TRN0005', 1, 2026, 'C-2000002', NULL, 'Yaba Tech Hub Ltd', 'Yaba Tech Hub Ltd', NULL, '20 Commercial Avenue, Yaba', 'Yaba Tech Hub Ltd', 2, 'Yaba', 'Business', '2026-02-03', '2027-12-31', 'seed', '2026-02-03', 1, 0, 0, 2, 0, 0),
('TCC/2026/0003', 7, 1, 'TRN0002', 1, 2026, 'N-1000002', 'Mrs', 'Okafor', 'Ngozi', NULL, '4 Herbert Macaulay Way, Yaba', '', 2, 'Yaba', 'Salary', '2026-02-17', '2027-01-10', 'seed', '2026-02-17', 1, 0, 0, 1, 0, 0),
('TCC/2026/0004', 8, 1, 'TRN0003', 1, 2026, 'C-2000001', NULL, 'Lagos Foods Ltd', 'Lagos Foods Ltd', NULL, '8 Adeniran Ogunsanya, Surulere', 'Lagos Foods Ltd', 3, 'Surulere', 'Business', '2026-04-08', '2027-12-31', 'seed', '2026-04-08', 1, 0, 0, 2, 0, 0),
('TCC/2026/0005', 9, 1, 'TRN0006', 1, 2026, 'N-1000004', 'Ms', 'Eze', 'Chioma', NULL, '15 Bode Thomas Street, Surulere', '', 3, 'Surulere', 'Trade', '2026-09-21', '2027-09-20', 'seed', '2026-09-21', 1, 0, 0, 3, 0, 0),
('TCC/2026/0006', 10, 1, 'TRN0004', 1, 2026, 'N-1000003', 'Mr', 'Bello', 'Musa', NULL, '3 Obafemi Awolowo Way, Ikeja', '', 1, 'Ikeja', 'Trade', '2026-12-01', '2027-11-30', 'seed', '2026-12-01', 1, 0, 0, 3, 0, 0),
('TCC/2026/0007', 11, 1, 'TRN0007', 1, 2026, 'N-1000005', 'Mr', 'Ojo', 'Femi', NULL, '1 Ikorodu Road, Yaba', '', 2, 'Yaba', 'Salary', '2026-05-05', '2027-05-04', 'seed', '2026-05-05', 1, 0, 0, NULL, 0, 0);

-- The payers of the certificates, with their revenue office and LGA (merchant code = AppSettings.MerchantCode).
INSERT INTO TaxpayerPayerRegArchive (UTIN, payer_name, address, email, telephone_number, merchant_code, lga_id, lga_name,
    payer_type, staff_number, cac_number, reg_type_code, revenue_office_id, revenue_office_name, date_created,
    tax_agent_reference_number, jtb_tin, is_active)
VALUES
('N-1000001', 'Mr Adeyemi Tunde', '12 Allen Avenue, Ikeja', 'tunde@example.com', '08030000001', 'MIS', 1, 'Ikeja', 'Ind', NULL, NULL, 'IND', 1, 'Ikeja', '2024-05-01', NULL, 'JTB0001', 1),
('N-1000002', 'Mrs Okafor Ngozi', '4 Herbert Macaulay Way, Yaba', 'ngozi@example.com', '08030000002', 'MIS', 2, 'Lagos Mainland', 'Ind', NULL, NULL, 'IND', 2, 'Yaba', '2024-06-11', NULL, 'JTB0002', 1),
('N-1000003', 'Mr Bello Musa', '3 Obafemi Awolowo Way, Ikeja', 'musa@example.com', '08030000003', 'MIS', 1, 'Ikeja', 'Ind', NULL, NULL, 'IND', 1, 'Ikeja', '2025-02-14', NULL, 'JTB0003', 1),
('N-1000004', 'Ms Eze Chioma', '15 Bode Thomas Street, Surulere', 'chioma@example.com', '08030000004', 'MIS', 3, 'Surulere', 'Ind', NULL, NULL, 'IND', 3, 'Surulere', '2025-08-30', NULL, 'JTB0004', 1),
('C-2000001', 'Lagos Foods Ltd', '8 Adeniran Ogunsanya, Surulere', 'info@lagosfoods.example.com', '08030000005', 'MIS', 3, 'Surulere', 'org', NULL, 'RC100001', 'ORG', 3, 'Surulere', '2024-03-03', NULL, 'JTB0005', 1),
('C-2000002', 'Yaba Tech Hub Ltd', '20 Commercial Avenue, Yaba', 'hello@yabatech.example.com', '08030000006', 'MIS', 2, 'Lagos Mainland', 'org', NULL, 'RC100002', 'ORG', 2, 'Yaba', '2025-10-09', NULL, 'JTB0006', 1);

-- Assessments behind the TCC history of TCC/2026/0001 (three approved years and one not yet approved) and TCC/2026/0004.
INSERT INTO Assessments (AssessmentId, AssessmentDate, AssessmentYear, AssessmentNo, MerchantId, PeriodId,
    TaxPayerReferenceNumber, Months, AssessmentCount, GrossIncome, TotalReliefs, TotalDeductions, TaxableIncome,
    TaxPayable, TaxCredit, TaxPaid, NetPayable, CreatedBy, CreatedDate, TransactionId, IsPaymentNormalise,
    PaymentReceipt, RegMode, IsValid, IsValidated, IsApproved, AssessmentNote, IsDeleted, DeletedBy, DeletedDate,
    RevenueOfficeId, IncomeSourceClassifyId, MaxApprovalCount, ApprovalCount, IsUploaded, IsFresh, UserId, IsMailSent,
    IsDownloadedToPDMS, PaymentCode)
VALUES
(101, '2023-02-01', 2022, 'ASM-101', 1, 1, 'TRN0001', 12, 1, 4800000, 960000, 0, 3840000, 336000, 0, 336000, 0, 'seed', '2023-02-01', '7f000000-0000-4000-8000-000000000101', 0, 'RCP-101', 'DA', 1, 1, 1, NULL, 0, NULL, NULL, 1, 1, 1, 1, 0, 1, NULL, 0, 0, NULL),
(102, '2024-02-01', 2023, 'ASM-102', 1, 1, 'TRN0001', 12, 1, 5400000, 1080000, 0, 4320000, 388000, 0, 388000, 0, 'seed', '2024-02-01', '7f000000-0000-4000-8000-000000000102', 0, 'RCP-102', 'DA', 1, 1, 1, NULL, 0, NULL, NULL, 1, 1, 1, 1, 0, 1, NULL, 0, 0, NULL),
(103, '2025-02-01', 2024, 'ASM-103', 1, 1, 'TRN0001', 12, 1, 6000000, 1200000, 0, 4800000, 432000, 0, 432000, 0, 'seed', '2025-02-01', '7f000000-0000-4000-8000-000000000103', 0, 'RCP-103', 'DA', 1, 1, 1, NULL, 0, NULL, NULL, 1, 1, 1, 1, 0, 1, NULL, 0, 0, NULL),
(104, '2025-12-01', 2025, 'ASM-104', 1, 1, 'TRN0001', 12, 1, 6600000, 1320000, 0, 5280000, 480000, 0, 480000, 0, 'seed', '2025-12-01', '7f000000-0000-4000-8000-000000000104', 0, 'RCP-104', 'DA', 1, NULL, NULL, NULL, 0, NULL, NULL, 1, 1, 1, 0, 0, 1, NULL, 0, 0, NULL),
(105, '2026-03-01', 2025, 'ASM-105', 1, 1, 'TRN0003', 12, 1, 90000000, 0, 0, 90000000, 2700000, 0, 2700000, 0, 'seed', '2026-03-01', '7f000000-0000-4000-8000-000000000105', 0, 'RCP-105', 'DA', 1, 1, 1, NULL, 0, NULL, NULL, 3, 2, 1, 1, 0, 1, NULL, 0, 0, NULL);

INSERT INTO TaxCertificatePaymentDetails (TccNo, AssessmentId, TaxYear, TotalIncome, TaxPaid, PaymentReceipt)
VALUES
('TCC/2026/0001', 101, 2023, 4800000, 336000, 'RCP-101'),
('TCC/2026/0001', 102, 2024, 5400000, 388000, 'RCP-102'),
('TCC/2026/0001', 103, 2025, 6000000, 432000, 'RCP-103'),
('TCC/2026/0001', 104, 2026, 6600000, 480000, 'RCP-104'),
('TCC/2026/0004', 105, 2026, 90000000, 2700000, 'RCP-105');
