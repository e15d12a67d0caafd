-- Roles and user roles: more assignments of the seeded roles (RoleConfiguration's HasData), so
-- get-all-user-roles and get-roles-by-user-id list several rows per user, and a third user (no
-- Identity login) whose assignments delete-all-roles-for-user may remove without touching the two
-- users that log in.
--   admin@mis.local        also "All Users" (2) and "Registered Users" (4)
--   user@mis.local         also "All Users" (2)
--   roles.clerk@mis.local  "All Users" (2), "Registered Users" (4), "Ministry Branch User" (8)

INSERT INTO Users (Id, FirstName, LastName, Email, Username, DisplayName, PhoneNumber, BranchID, IdentityId,
    SuppressNotification, TwoFactorRequired, IsDeleted, CreatedBy, CreatedOn)
VALUES
('9e2a41c7-3b8d-4f60-a1e5-000000000020', 'Rex', 'Clerk', 'roles.clerk@mis.local', 'roles.clerk@mis.local',
    'Rex Clerk', NULL, NULL, NULL, 1, 0, 0, 'System', '2024-06-01 00:00:00');

INSERT INTO UserRoles (UserId, RoleId, CreatedBy, CreatedOn, EffectiveDate)
VALUES
('9e2a41c7-3b8d-4f60-a1e5-000000000001', 2, 'System', '2024-02-01 00:00:00', '2024-02-01 00:00:00'),
('9e2a41c7-3b8d-4f60-a1e5-000000000001', 4, 'System', '2024-03-01 00:00:00', '2024-03-01 00:00:00'),
('9e2a41c7-3b8d-4f60-a1e5-000000000002', 2, 'System', '2025-01-15 00:00:00', '2025-01-15 00:00:00'),
('9e2a41c7-3b8d-4f60-a1e5-000000000020', 2, 'System', '2024-06-01 00:00:00', '2024-06-01 00:00:00'),
('9e2a41c7-3b8d-4f60-a1e5-000000000020', 4, 'System', '2024-06-01 00:00:00', '2024-06-01 00:00:00'),
('9e2a41c7-3b8d-4f60-a1e5-000000000020', 8, 'System', '2025-02-10 00:00:00', '2025-02-10 00:00:00');
