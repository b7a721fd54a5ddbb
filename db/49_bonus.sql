-- Bonus processing (Payroll/processbonus_bonusparam.aspx): the allowance code the page offers by default
-- (BONU), active for the year, as the run's check reads it (ALLOWNCE by ALLOW_CODE and YEAR, IS_ACTIVE <> 'F').
INSERT INTO [dbo].[ALLOWNCE] ([ALLOW_CODE], [YEAR], [DESC], [IS_FUND], [IS_OT], [IS_NPL], [IS_GRP], [IS_TAX], [IS_ACTIVE]) VALUES (N'BONU', N'2026', N'Bonus', N'T', N'F', N'F', N'F', 1, N'T')
GO

-- The seeded employees (db/15_dormelio.sql, 43_reports.sql, 46_portals.sql, 47_iras.sql) in the standard pay group
-- STD (db/41_payrun.sql), as the modify pay record and employee calendar pages read it.
UPDATE [dbo].[EMPLOYEE] SET [PAY_GROUP] = N'STD' WHERE [EMP_NO] IN (N'P00106RJ', N'RPS00001', N'MMG00001', N'PS00001', N'IRS00001') AND [PAY_GROUP] IS NULL
GO

-- P_HTRX_PRE's line number (here, after db/42 creates the table): Selvonex's pre-payroll pages (Customization/SelvonexPayroll ModifyList, ModifyEdit)
-- list, open, update and delete a line by its ID (SelvonexService).
ALTER TABLE [dbo].[P_HTRX_PRE] ADD [ID] INT IDENTITY(1,1) NOT NULL
GO
