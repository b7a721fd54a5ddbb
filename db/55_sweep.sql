-- 55_sweep.sql: db pieces of the setup, code setup, bank, GL and export/import pages that no other file holds.

-- The code categories of the code setup (PayrollCodeSetup/N_CodeSetup, CodeBAL.LoadCategory reads CATEGORYTABLE's
-- active rows): the categories of CODE that the employee master, the pay run and the reports read. Without them the
-- page shows "Category not found." and its add button is disabled.
INSERT INTO CATEGORYTABLE (CODE, CODEDESC, ISACTIVE) VALUES
('DEP', 'DEPARTMENT', 'T'),
('CST', 'COST CENTRE', 'T'),
('OCU', 'OCCUPATION', 'T'),
('SEC', 'SECTION', 'T'),
('DIV', 'DIVISION', 'T'),
('CAT', 'CATEGORY', 'T'),
('NAT', 'NATIONALITY', 'T'),
('RAC', 'RACE', 'T'),
('REL', 'RELIGION', 'T'),
('LOC', 'LOCATION', 'T'),
('TER', 'TERMINATION REASON', 'T'),
('LEA', 'LEAVE', 'T'),
('ETT', 'EMPLOYMENT TYPE', 'T'),
('PGP', 'PAY GROUP', 'T')
GO
-- The termination reasons (CODE TER) the exit record tab lists and the LHDN CP22A report joins the leaver's reason to:
-- a resignation and LEFT-MY (left Malaysia), which the e-Form counts.
INSERT INTO [dbo].[CODE] ([CODE], [DESC], [CATEGORY], [ISACTIVE]) VALUES (N'RESIGN', N'Resignation', N'TER', 1), (N'LEFT-MY', N'Left Malaysia', N'TER', 1)
GO
-- A leave scheme (CODE LSC) and a benefit scheme (BEN), which the employee master's Leave Benefit tab lists.
INSERT INTO [dbo].[CODE] ([CODE], [DESC], [CATEGORY], [ISACTIVE]) VALUES (N'STDLV', N'Standard leave scheme', N'LSC', 1), (N'STDBEN', N'Standard benefit scheme', N'BEN', 1)
GO
-- The employee address tab's address types (CODE ADS, the types its code saves: resident, overseas, spouse and the two
-- emergency contacts) and country (CTY SGP, whose code its Singapore postal checks compare and whose description it stores).
INSERT INTO [dbo].[CODE] ([CODE], [DESC], [CATEGORY], [ISACTIVE]) VALUES (N'1', N'Resident', N'ADS', 1), (N'2', N'Overseas', N'ADS', 1), (N'3', N'Spouse', N'ADS', 1),
(N'4', N'Emergency contact 1', N'ADS', 1), (N'5', N'Emergency contact 2', N'ADS', 1), (N'SGP', N'SINGAPORE', N'CTY', 1)
GO
