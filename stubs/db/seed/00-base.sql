-- Stand-in seed for the program's SQL Server databases (MariaDB): the base users.
-- The roles come with the schema (RoleConfiguration's HasData). Two users, each an Identity login
-- (AspNetUsers, password hashes made by ASP.NET Core Identity's PasswordHasher, format V3) and the
-- program's own Users row tied to it through IdentityId, with its UserRoles row:
--   admin@mis.local / Admin#2024pass  role 3 "Super Admin"
--   user@mis.local  / User#2024pass   role 4 "Registered Users"

INSERT INTO AspNetUsers (Id, UserName, NormalizedUserName, Email, NormalizedEmail, EmailConfirmed, PasswordHash,
    SecurityStamp, ConcurrencyStamp, PhoneNumber, PhoneNumberConfirmed, TwoFactorEnabled, LockoutEnd, LockoutEnabled,
    AccessFailedCount)
VALUES
('5b0f3c9e-6f1a-4d1e-9a57-1c2d3e4f5a01', 'admin@mis.local', 'ADMIN@MIS.LOCAL', 'admin@mis.local', 'ADMIN@MIS.LOCAL', 1,
    'AQAAAAIAAYagAAAAEJ2jTMlba3OHbdrZXyl5w/j1IdxBCN8KNWD98/l730Vj4WQepgpbvh14O2HyDnWl8A==',
    'Q3M7VZKX5J2YHPLD4TNWB6RCF8GAE9SU', 'a8d1c2f4-0b6e-4b55-8e1f-7d9c3a2b1e01', NULL, 0, 0, NULL, 1, 0),
('5b0f3c9e-6f1a-4d1e-9a57-1c2d3e4f5a02', 'user@mis.local', 'USER@MIS.LOCAL', 'user@mis.local', 'USER@MIS.LOCAL', 1,
    'AQAAAAIAAYagAAAAEPlEVqPNBujyk0XzlOfq3BPi2uO1F0hTfL5OhpqzcMwaW88DaDnA6aif6wz5kUGk5w==',
    'K7P2WQ9HZ4M3XJ6RDN5TBV8CGLF2YAE7', 'a8d1c2f4-0b6e-4b55-8e1f-7d9c3a2b1e02', NULL, 0, 0, NULL, 1, 0);

INSERT INTO Users (Id, FirstName, LastName, Email, Username, DisplayName, PhoneNumber, BranchID, IdentityId,
    SuppressNotification, TwoFactorRequired, IsDeleted, CreatedBy, CreatedOn)
VALUES
('9e2a41c7-3b8d-4f60-a1e5-000000000001', 'System', 'Administrator', 'admin@mis.local', 'admin@mis.local',
    'System Administrator', NULL, NULL, '5b0f3c9e-6f1a-4d1e-9a57-1c2d3e4f5a01', 0, 0, 0, 'System', '2024-01-01 00:00:00'),
('9e2a41c7-3b8d-4f60-a1e5-000000000002', 'Ada', 'User', 'user@mis.local', 'user@mis.local',
    'Ada User', NULL, NULL, '5b0f3c9e-6f1a-4d1e-9a57-1c2d3e4f5a02', 0, 0, 0, 'System', '2024-01-01 00:00:00');

INSERT INTO UserRoles (UserId, RoleId, CreatedBy, CreatedOn, EffectiveDate)
VALUES
('9e2a41c7-3b8d-4f60-a1e5-000000000001', 3, 'System', '2024-01-01 00:00:00', '2024-01-01 00:00:00'),
('9e2a41c7-3b8d-4f60-a1e5-000000000002', 4, 'System', '2024-01-01 00:00:00', '2024-01-01 00:00:00');
