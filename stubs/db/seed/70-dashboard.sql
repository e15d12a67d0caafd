-- Stand-in seed for the dashboard's revenue overview (MetricService.GetRevenueOverviewAsync ->
-- ILgaRegionService.GetMdaLgaStations): the LGAs (Setting.LGA) that 60-budgets.sql's collections name (LgaId 1-3),
-- in the state of AppSettings.StateId (1), and their regions (Setting.Region, Setting.LGA_Region).

INSERT IGNORE INTO LGA (LgaId, LgaCode, LgaName, StateId)
VALUES (1, 'IKJ', 'Ikeja', 1), (2, 'YAB', 'Yaba', 1), (3, 'SUR', 'Surulere', 1), (4, 'ABK', 'Abeokuta', 2);

INSERT IGNORE INTO Region (ID, Region, StateId)
VALUES (1, 'Ikeja Division', 1), (2, 'Mainland Division', 1), (3, 'Egba Division', 2);

INSERT IGNORE INTO LGA_Region (ID, LGA_FK, Region_FK)
VALUES (1, 1, 1), (2, 2, 2), (3, 3, 2), (4, 4, 3);
