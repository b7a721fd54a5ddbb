-- Bonus processing (Payroll/processbonus_bonusparam.aspx): the allowance code the page offers by default
-- (BONU), active for the year, as the run's check reads it (ALLOWNCE by ALLOW_CODE and YEAR, IS_ACTIVE <> 'F').
INSERT INTO [dbo].[ALLOWNCE] ([ALLOW_CODE], [YEAR], [DESC], [IS_FUND], [IS_OT], [IS_NPL], [IS_GRP], [IS_TAX], [IS_ACTIVE]) VALUES (N'BONU', N'2026', N'Bonus', N'T', N'F', N'F', N'F', 1, N'T')
GO
