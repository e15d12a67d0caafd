-- Stand-in seed for the user agency and revenue-office mapping (api/v1/user-mapping).
-- Collection agencies (Collection.CollectionAgency; code 'BIR' = AppSettings.BIRCode is the board of internal
-- revenue, as the other seeds' rows and the certificates carry it) and revenue offices (Setting.RevenueOffice; an
-- office's code is its id as text; office 1 is also the headquarters, AppSettings.HeadquaterId = 1). The mappings
-- scope the dashboards of their user (IUserContext.UserAgencyCodes/UserLocationCodes); a user without any sees every
-- agency and office, as the Super Admin admin@mis.local (9e2a41c7-...-000000000001) does here, so the other seeds'
-- figures stay whole:
--   user@mis.local (9e2a41c7-...-000000000002): agencies BIR and MOE, offices 2 and 3

INSERT INTO CollectionAgency (AgencyId, AgencyCode, AgencyName, MerchantCode, CreatedBy, CreatedDate, IsActive,
    ShortName, IsBIR, IsInternal, IsDepartmentEnabled)
VALUES
(1, 'BIR', 'BOARD OF INTERNAL REVENUE', 'M001', 'System', '2023-01-10 08:00:00', 1, 'BIR', 1, 1, 0),
(2, 'MOH', 'MINISTRY OF HEALTH', 'M001', 'System', '2023-02-14 08:00:00', 1, 'MOH', 0, 0, 1),
(3, 'MOE', 'MINISTRY OF EDUCATION', 'M001', 'System', '2024-03-01 08:00:00', 1, 'MOE', 0, 0, 1),
(4, 'MOT', 'MINISTRY OF TRANSPORT', 'M001', 'System', '2024-05-20 08:00:00', 0, 'MOT', 0, 0, 0);

INSERT INTO RevenueOffice (RevenueOfficeID, RevenueOfficeName, RevenueOfficeAddress, RevenueOfficeTelephone,
    RevenueOfficeEmailAddress, MerchantCode)
VALUES
(1, 'Ikeja Tax Office', '1 Revenue House, Alausa, Ikeja', '08010000001', 'ikeja@revenue.example.test', 'M001'),
(2, 'Yaba Tax Office', '20 Herbert Macaulay Way, Yaba', '08010000002', 'yaba@revenue.example.test', 'M001'),
(3, 'Surulere Tax Office', '5 Adeniran Ogunsanya Street, Surulere', '08010000003', 'surulere@revenue.example.test', 'M001');

INSERT INTO UserAgencies (Id, UserId, AgencyCode, CreatedDate, IsActive, CreatedBy)
VALUES
(1, '9e2a41c7-3b8d-4f60-a1e5-000000000002', 'BIR', '2024-01-02 09:00:00', 1, 'System'),
(2, '9e2a41c7-3b8d-4f60-a1e5-000000000002', 'MOE', '2025-01-06 09:00:00', 1, 'System');

INSERT INTO UserRevenueOffices (Id, UserId, RevenueOfficeCode, CreatedDate, IsActive, CreatedBy)
VALUES
(1, '9e2a41c7-3b8d-4f60-a1e5-000000000002', '2', '2024-01-02 09:00:00', 1, 'System'),
(2, '9e2a41c7-3b8d-4f60-a1e5-000000000002', '3', '2025-01-06 09:00:00', 1, 'System');
