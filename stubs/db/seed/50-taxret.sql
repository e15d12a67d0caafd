-- Stand-in seed for the tax-returns routes (api/v1/tax-returns) and the assessments and withholding
-- they combine. Two tax years (2024, 2025), revenue offices 1-3, four tax agents:
--   AG-1001 Acme Payroll Ltd (office 1)   AG-1002 Bright Staffing (office 1)
--   AG-2001 Coastal Foods Plc (office 2)  AG-3001 Delta Works Ltd (office 3)

-- Cache.TaxReturnCache: what TaxReturnsAsync reads first. MonthlyPAYE rows carry the monthly return id,
-- AnnualPAYE rows the annual one.
INSERT INTO TaxReturnCache (EmployerMonthlyReturnsId, EmployeeAnnualReturnsId, RevenueOfficeId, RevenueOfficeName, LgaId,
    LgaName, AgencyCode, AgencyName, TaxType, TaxPayerID, TaxPayerName, InstitutionID, TaxAgentUtin,
    TaxAgentReferenceNumber, TaxYear, PeriodId, CreatedOn, ReturnType, FiscalPeriodPeriodId, ClassOfEmployee, WorkedOn,
    IsDeleted, TotalTax, TotalTaxPayable) VALUES
(1, NULL, 1, 'Ikeja Revenue Office', '10', 'Ikeja', 'BIR', 'BOARD OF INTERNAL REVENUE', 'MonthlyPAYE', 'AG-1001', 'Acme Payroll Ltd', 11, 'AG-1001', 'REF-1001', 2024, 1, '2024-01-31 10:00:00', 1, 2024, 'Staff', 0, 0, 100000.00, 120000.00),
(2, NULL, 1, 'Ikeja Revenue Office', '10', 'Ikeja', 'BIR', 'BOARD OF INTERNAL REVENUE', 'MonthlyPAYE', 'AG-1001', 'Acme Payroll Ltd', 11, 'AG-1001', 'REF-1001', 2024, 2, '2024-02-29 10:00:00', 1, 2024, 'Staff', 0, 0, 110000.00, 110000.00),
(3, NULL, 2, 'Apapa Revenue Office', '20', 'Apapa', 'BIR', 'BOARD OF INTERNAL REVENUE', 'MonthlyPAYE', 'AG-2001', 'Coastal Foods Plc', 21, 'AG-2001', 'REF-2001', 2024, 3, '2024-03-31 10:00:00', 1, 2024, 'Staff', 0, 0, 50000.00, 60000.00),
(4, NULL, 3, 'Epe Revenue Office', '30', 'Epe', 'BIR', 'BOARD OF INTERNAL REVENUE', 'MonthlyPAYE', 'AG-3001', 'Delta Works Ltd', 31, 'AG-3001', 'REF-3001', 2024, 6, '2024-06-30 10:00:00', 1, 2024, 'Staff', 0, 0, 70000.00, 70000.00),
(NULL, 1, 1, 'Ikeja Revenue Office', '10', 'Ikeja', 'BIR', 'BOARD OF INTERNAL REVENUE', 'AnnualPAYE', 'AG-1001', 'Acme Payroll Ltd', 11, 'AG-1001', 'REF-1001', 2024, 12, '2024-12-15 10:00:00', 2, 2024, '', 0, 0, 1500000.00, NULL),
(NULL, 2, 3, 'Epe Revenue Office', '30', 'Epe', 'BIR', 'BOARD OF INTERNAL REVENUE', 'AnnualPAYE', 'AG-3001', 'Delta Works Ltd', 31, 'AG-3001', 'REF-3001', 2024, 12, '2024-12-20 10:00:00', 2, 2024, '', 0, 0, 800000.00, NULL),
(5, NULL, 1, 'Ikeja Revenue Office', '10', 'Ikeja', 'BIR', 'BOARD OF INTERNAL REVENUE', 'MonthlyPAYE', 'AG-1002', 'Bright Staffing', 12, 'AG-1002', 'REF-1002', 2025, 1, '2025-01-31 10:00:00', 1, 2025, 'Staff', 0, 0, 90000.00, 100000.00),
(6, NULL, 2, 'Apapa Revenue Office', '20', 'Apapa', 'BIR', 'BOARD OF INTERNAL REVENUE', 'MonthlyPAYE', 'AG-2001', 'Coastal Foods Plc', 21, 'AG-2001', 'REF-2001', 2025, 2, '2025-02-28 10:00:00', 1, 2025, 'Staff', 0, 0, 55000.00, 55000.00),
(7, NULL, 2, 'Apapa Revenue Office', '20', 'Apapa', 'BIR', 'BOARD OF INTERNAL REVENUE', 'MonthlyPAYE', 'AG-2001', 'Coastal Foods Plc', 21, 'AG-2001', 'REF-2001', 2025, 3, '2025-03-31 10:00:00', 1, 2025, 'Staff', 0, 0, 65000.00, 65000.00),
(8, NULL, 3, 'Epe Revenue Office', '30', 'Epe', 'BIR', 'BOARD OF INTERNAL REVENUE', 'MonthlyPAYE', 'AG-3001', 'Delta Works Ltd', 31, 'AG-3001', 'REF-3001', 2025, 5, '2025-05-31 10:00:00', 1, 2025, 'Staff', 0, 0, 40000.00, 50000.00),
(NULL, 3, 2, 'Apapa Revenue Office', '20', 'Apapa', 'BIR', 'BOARD OF INTERNAL REVENUE', 'AnnualPAYE', 'AG-2001', 'Coastal Foods Plc', 21, 'AG-2001', 'REF-2001', 2025, 12, '2025-12-10 10:00:00', 2, 2025, '', 0, 0, 1200000.00, NULL),
(NULL, 4, 1, 'Ikeja Revenue Office', '10', 'Ikeja', 'BIR', 'BOARD OF INTERNAL REVENUE', 'AnnualPAYE', 'AG-1002', 'Bright Staffing', 12, 'AG-1002', 'REF-1002', 2025, 12, '2025-11-30 10:00:00', 2, 2025, '', 0, 0, 950000.00, NULL);

-- SelfService employer return lines, read directly by the employer routes.
INSERT INTO EmployerMonthlyReturnDetails (MonthlyReturnsId, TaxAgentUtin, TaxAgentReferenceNumber, Surname, Othernames,
    StaffId, TaxPayerUtin, TotalMonthIncome, TotalDeductions, Reliefs, TaxDeducted, TaxPayable, NetTax, PeriodValue,
    MonthId, TaxYear, PeriodId, CreatedOn, InstitutionId, EmployerMonthlyReturnsId, ReturnType, IsDeleted,
    FiscalPeriodPeriodId, ClassOfEmployee) VALUES
(1, 'AG-1001', 'REF-1001', 'Okafor', 'Chinedu', 'S-01', 'P-0001', 450000.00, 50000.00, 40000.00, 36000.00, 36000.00, 36000.00, 'January 2024', 1, 2024, 1, '2024-01-31 10:00:00', 11, 1, 1, 0, 2024, 'Staff'),
(2, 'AG-1001', 'REF-1001', 'Bello', 'Aisha', 'S-02', 'P-0002', 380000.00, 42000.00, 35000.00, 29000.00, 29000.00, 29000.00, 'January 2024', 1, 2024, 1, '2024-01-31 10:00:00', 11, 1, 1, 0, 2024, 'Staff'),
(3, 'AG-1001', 'REF-1001', 'Okafor', 'Chinedu', 'S-01', 'P-0001', 450000.00, 50000.00, 40000.00, 36000.00, 36000.00, 36000.00, 'February 2024', 2, 2024, 2, '2024-02-29 10:00:00', 11, 2, 1, 0, 2024, 'Staff'),
(4, 'AG-1001', 'REF-1001', 'Okafor', 'Chinedu', 'S-01', 'P-0001', 480000.00, 52000.00, 41000.00, 39000.00, 39000.00, 39000.00, 'January 2025', 1, 2025, 1, '2025-01-31 10:00:00', 11, 9, 1, 0, 2025, 'Staff'),
(5, 'AG-2001', 'REF-2001', 'Adeyemi', 'Tunde', 'S-07', 'P-0007', 300000.00, 30000.00, 25000.00, 22000.00, 22000.00, 22000.00, 'March 2024', 3, 2024, 3, '2024-03-31 10:00:00', 21, 3, 1, 0, 2024, 'Staff');

INSERT INTO EmployerAnnualReturns (EmployeeAnnualReturnsId, Surname, Othernames, StaffId, TaxPayerUtin, Months,
    TotalIncome, BasicSalary, HousingAllowance, TransportAllowance, OtherAllowances, TaxDeducted, TaxRemitted,
    TaxAgentUtin, TaxAgentReferenceNumber, TaxYear, PeriodId, CreatedOn, InstitutionId, IsDeleted, ReturnType,
    FiscalPeriodPeriodId, NHF, PensionContribution, WorkedOn) VALUES
(1, 'Okafor', 'Chinedu', 'S-01', 'P-0001', '12', 5400000.00, 3000000.00, 1200000.00, 600000.00, 600000.00, 432000.00, 432000.00, 'AG-1001', 'REF-1001', 2024, 12, '2024-12-15 10:00:00', 11, 0, 2, 2024, 75000.00, 240000.00, 0),
(2, 'Bello', 'Aisha', 'S-02', 'P-0002', '12', 4560000.00, 2500000.00, 1000000.00, 560000.00, 500000.00, 348000.00, 348000.00, 'AG-1001', 'REF-1001', 2024, 12, '2024-12-15 10:00:00', 11, 0, 2, 2024, 62500.00, 200000.00, 0),
(3, 'Okafor', 'Chinedu', 'S-01', 'P-0001', '12', 5760000.00, 3200000.00, 1300000.00, 660000.00, 600000.00, 468000.00, 468000.00, 'AG-1001', 'REF-1001', 2025, 12, '2025-12-05 10:00:00', 11, 0, 2, 2025, 80000.00, 256000.00, 0),
(4, 'Adeyemi', 'Tunde', 'S-07', 'P-0007', '12', 3600000.00, 2000000.00, 800000.00, 400000.00, 400000.00, 264000.00, 264000.00, 'AG-2001', 'REF-2001', 2024, 12, '2024-12-18 10:00:00', 21, 0, 2, 2024, 50000.00, 160000.00, 0);

-- Cache.AssessmentCache: direct assessments (revenue code 401-1) and one other assessment type.
INSERT INTO AssessmentCache (AssessmentID, AssessmentRefNo, RevenueOfficeId, RevenueOfficeName, LgaId, LgaName, AgentUtin,
    PayerName, RevenueCode, RevenueName, AgencyCode, AgencyName, Amount, DateCreated, AmountPaid, AssessmentBalance) VALUES
(1, 'DA-2024-001', 1, 'Ikeja Revenue Office', '10', 'Ikeja', 'P-0001', 'Chinedu Okafor', '401-1', 'Direct Assessment', 'BIR', 'BOARD OF INTERNAL REVENUE', 250000.00, '2024-02-10 09:00:00', 250000.00, 0),
(2, 'DA-2024-002', 2, 'Apapa Revenue Office', '20', 'Apapa', 'P-0007', 'Tunde Adeyemi', '401-1', 'Direct Assessment', 'BIR', 'BOARD OF INTERNAL REVENUE', 180000.00, '2024-07-05 09:00:00', 100000.00, 80000.00),
(3, 'DA-2025-001', 3, 'Epe Revenue Office', '30', 'Epe', 'P-0009', 'Ngozi Eze', '401-1', 'Direct Assessment', 'BIR', 'BOARD OF INTERNAL REVENUE', 320000.00, '2025-03-12 09:00:00', 0.00, 320000.00),
(4, 'LU-2025-001', 1, 'Ikeja Revenue Office', '10', 'Ikeja', 'P-0002', 'Aisha Bello', '401-5', 'Land Use Charge', 'BIR', 'BOARD OF INTERNAL REVENUE', 75000.00, '2025-02-20 09:00:00', 75000.00, 0);

-- Withholding returns: the SelfService table the stored procedure reads, and the same rows in
-- Cache.WithholdingReturnCache, which the withholding repository reads first.
INSERT INTO WithholdingReturn (WithholdingReturnsId, NameOfContractor, AddressOfBusinessOutfit, NatureOfContract,
    ContractSum, PercentOfTaxWithHeld, AmountWithHeld, CreatedBy, CreatedOn, InstitutionId, IsDeleted, PeriodId,
    ReturnType, TaxAgentReferenceNumber, TaxAgentUtin, TaxYear, MonthId, MonthsMonthId, TypeOfReturn,
    WhtTransReferenceNumber, ReturnFileName, ReturnFilePath, ExpectedAmountWithHeld, AmountPaid, AmountPaidOn, WorkedOn) VALUES
(1, 'Sunrise Builders', '4 Marina Road', 'Road works', 2000000.00, '5', 100000.00, 'AG-1001', '2024-04-15 10:00:00', 11, 0, 4, 1, 'REF-1001', 'AG-1001', 2024, 4, 4, 'Contract', 'WHT-2024-001', 'wht1.xlsx', '/returns/wht1.xlsx', 100000.00, 100000.00, '2024-04-20 00:00:00', 0),
(2, 'Prime Supplies', '9 Wharf Street', 'Supply of goods', 1000000.00, '5', 50000.00, 'AG-2001', '2024-09-10 10:00:00', 21, 0, 9, 1, 'REF-2001', 'AG-2001', 2024, 9, 9, 'Supply', 'WHT-2024-002', 'wht2.xlsx', '/returns/wht2.xlsx', 50000.00, 50000.00, '2024-09-15 00:00:00', 0),
(3, 'Sunrise Builders', '4 Marina Road', 'Drainage works', 3000000.00, '5', 150000.00, 'AG-1001', '2025-02-14 10:00:00', 11, 0, 2, 1, 'REF-1001', 'AG-1001', 2025, 2, 2, 'Contract', 'WHT-2025-001', 'wht3.xlsx', '/returns/wht3.xlsx', 150000.00, 0.00, NULL, 0);

INSERT INTO WithholdingReturnCache (WithholdingReturnId, RevenueOfficeId, RevenueOfficeName, LgaId, LgaName, AgencyCode,
    AgencyName, NameOfContractor, AddressOfBusinessOutfit, NatureOfContract, ContractSum, PercentOfTaxWithHeld,
    AmountWithHeld, CreatedBy, CreatedOn, InstitutionId, IsDeleted, PeriodId, ReturnType, TaxAgentReferenceNumber,
    TaxAgentUtin, TaxYear, MonthId, MonthsMonthId, TypeOfReturn, WhtTransReferenceNumber, ReturnFileName, ReturnFilePath,
    ExpectedAmountWithHeld, AmountPaid, AmountPaidOn, WorkedOn)
SELECT w.WithholdingReturnsId, o.Id, o.Name, NULL, NULL, 'BIR', 'BOARD OF INTERNAL REVENUE',
    w.NameOfContractor, w.AddressOfBusinessOutfit, w.NatureOfContract, w.ContractSum, w.PercentOfTaxWithHeld,
    w.AmountWithHeld, w.CreatedBy, w.CreatedOn, w.InstitutionId, w.IsDeleted, w.PeriodId, w.ReturnType,
    w.TaxAgentReferenceNumber, w.TaxAgentUtin, w.TaxYear, w.MonthId, w.MonthsMonthId, w.TypeOfReturn,
    w.WhtTransReferenceNumber, w.ReturnFileName, w.ReturnFilePath, w.ExpectedAmountWithHeld, w.AmountPaid, w.AmountPaidOn,
    w.WorkedOn
FROM WithholdingReturn w
JOIN (SELECT 'AG-1001' AS Utin, 1 AS Id, 'Ikeja Revenue Office' AS Name
      UNION ALL SELECT 'AG-2001', 2, 'Apapa Revenue Office') o ON o.Utin = w.TaxAgentUtin;

-- spGetWithholdingTaxMasterRecordsForCache: the withholding repository's live step (LoadStoredProc).
-- Every withholding return that is not deleted, with the columns the repository reads. The stand-in
-- database is one database, so ApplicationDb names no other schema here; the office comes from the
-- cached copy of the return where there is one.
DELIMITER //
CREATE PROCEDURE spGetWithholdingTaxMasterRecordsForCache(IN ApplicationDb VARCHAR(128))
BEGIN
    SELECT 'BIR' AS AgencyCode, 'BOARD OF INTERNAL REVENUE' AS AgencyName, c.RevenueOfficeId AS RevenueOfficeId,
        w.WithholdingReturnsId AS Id, w.NameOfContractor, w.AddressOfBusinessOutfit, w.NatureOfContract, w.ContractSum,
        w.AmountWithHeld, w.ExpectedAmountWithHeld, w.CreatedBy, w.CreatedOn, w.InstitutionId, w.IsDeleted, w.PeriodId,
        w.ReturnType, w.TaxAgentReferenceNumber, w.TaxAgentUtin AS TaxAgentUTIN, w.TaxYear, w.MonthId, w.MonthsMonthId,
        w.TypeOfReturn, w.WhtTransReferenceNumber, w.ReturnFileName, w.ReturnFilePath, w.AmountPaid, w.AmountPaidOn,
        w.WorkedOn
    FROM WithholdingReturn w
    LEFT JOIN WithholdingReturnCache c ON c.WithholdingReturnId = w.WithholdingReturnsId
    WHERE COALESCE(w.IsDeleted, 0) = 0
    ORDER BY w.WithholdingReturnsId;
END //
DELIMITER ;
