-- 99z_report_seeds.sql: what the internal and customised reports read of the shipped seed, as the program's own
-- saves write it. Loaded last, after every file that seeds these rows.

-- DEMO's seeded pay rows (IRS00001, db/47_iras.sql; RPS00001, db/43_reports.sql) as the pay run writes them: the
-- employee's department, cost centre and category (NONE, as the employee add gives them, db/87) and a final run's
-- TRIAL_RUN F. The reports take the ticked departments' rows and the final runs.
UPDATE [dbo].[P_HTRX] SET [DEPARTMENT] = N'NONE', [COSTCENTER] = N'NONE', [CATEGORY] = N'NONE', [TRIAL_RUN] = N'F'
WHERE [EMPCODE] IN (N'IRS00001', N'RPS00001')
GO

-- EMP_PROS.ID: the career row's own number, which the reports take the latest row by (MAX(ID)); a number, as
-- CAREERID is (db/53_career.sql).
ALTER TABLE [dbo].[EMP_PROS] DROP COLUMN [ID]
GO
ALTER TABLE [dbo].[EMP_PROS] ADD [ID] INT NULL
GO
-- The seeded career rows as the career save writes them: the employee's number also in EMP_CODE (the transfer and
-- the bonus import write it so), the row's last update (here its effective date) and its own number.
UPDATE [dbo].[EMP_PROS] SET [EMP_CODE] = [EMP_NO], [LASTUPDATEDATE] = [PAY_EFFECTIVE_DATE], [ID] = [CAREERID]
GO

-- The codes the seeded rows use: the career progression codes (category PRO) that the employee add (NEW), the exit
-- record (RESIGNED), the rejoin and the transfer write, and the occupations and category of the Singapore
-- employees' service records (db/43_reports.sql, db/47_iras.sql).
INSERT INTO [dbo].[CODE] ([CODE], [DESC], [CATEGORY], [ISACTIVE]) VALUES
(N'NEW', N'New', N'PRO', 1), (N'RESIGNED', N'Resigned', N'PRO', 1), (N'REJOIN', N'Rejoin', N'PRO', 1), (N'TRANSFER', N'Transfer', N'PRO', 1),
(N'ACCOUNTANT', N'Accountant', N'OCU', 1), (N'CLERK', N'Clerk', N'OCU', 1), (N'LOCAL', N'Local', N'CAT', 1)
GO

-- The code categories' group (the code listing's tree and report take the codes by it) and the seeded codes' group,
-- copied from their category as the code setup copies it for a new code (CodeBAL).
UPDATE [dbo].[CATEGORYTABLE] SET [GROUPCODE] = N'EMPLOYEE'
GO
UPDATE [dbo].[CODE] SET [GROUPCODE] = (SELECT TOP 1 T.[GROUPCODE] FROM [dbo].[CATEGORYTABLE] T WHERE T.[CODE] = [dbo].[CODE].[CATEGORY])
WHERE [CATEGORY] IN (SELECT [CODE] FROM [dbo].[CATEGORYTABLE])
GO

-- The pay group 5.0DAYS that the FTE report (ReportFlex/FTEReport_MELRARA) reads its period's dates and working days
-- from, with its calendar as STD's (db/41_payrun.sql) and its period 202601 as MYDEMO's (db/87_my_id_start.sql).
INSERT INTO [dbo].[PAYGROUPMASTER] ([PayGroup], [Year], [StartDate], [EndDate], [DayWorkPerWeek], [HourWorkPerYear], [AlternateWeekSame], [AdvancedSetting], [WeekSetting], [WorkingHours], [TotalWeek], [TotalDay], [PAYGROUPDESC])
VALUES (N'5.0DAYS', 2026, '2026-01-01', '2026-12-31', 5, 2288, N'T', N'F', N'1', N'8', 1, 7, N'5.0 Days')
INSERT INTO [dbo].[PAYGROUPDETAILS] ([PayGroup], [Year], [WeekNumber], [Day1], [Day2], [Day3], [Day4], [Day5], [Day6], [Day7])
VALUES (N'5.0DAYS', 2026, 1, N'F', N'F', N'F', N'F', N'F', N'O', N'O')
INSERT INTO [dbo].[PGRP_TRX] ([PAY_GROUP], [YEAR], [PERIOD], [START_DATE], [MID_DATE], [END_DATE], [WORK_DAY1], [WORK_DAY2], [TOTAL])
VALUES (N'5.0DAYS', N'2026', N'202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)
GO

-- The formula codes of the seeded pay codes, one per code and year, as the pay code setup writes them for a new code
-- (AllowDeducCodeSetup InsertFormulaCode): the formula setup lists them as the variables of a formula.
INSERT INTO [dbo].[FORMULACODE] ([VAID], [CODE], [DESCRIPTION], [YEAR]) VALUES
(N'VA001', N'BACK', N'Back Pay', 2026),
(N'VA002', N'BACKNCPF', N'Back Pay (No CPF)', 2026),
(N'VA003', N'BAOT', N'Back Overtime', 2026),
(N'VA004', N'BASIC', N'Basic Salary', 2026),
(N'VA005', N'BONU', N'Bonus', 2026),
(N'VA006', N'INCO', N'INCOME TAX DEDUCTION', 2026),
(N'VA007', N'PCB', N'PCB', 2026),
(N'VA008', N'TRANSPRT', N'TRANSPORT ALLOWANCE', 2026),
(N'VA009', N'ZAKAT', N'ZAKAT', 2026)
GO
