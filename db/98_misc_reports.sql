-- The misc ReportFlex reports.
-- WagePlanningReport: its Save writes each department/occupation/period's plan (UpdatePlan: PLAN_WAGE, PLAN_EMP) beside the
-- actual figures it keeps in EMPLAN, and its grid reads them back.
IF COL_LENGTH('EMPLAN', 'PLAN_WAGE') IS NULL ALTER TABLE [dbo].[EMPLAN] ADD [PLAN_WAGE] FLOAT NULL
GO
IF COL_LENGTH('EMPLAN', 'PLAN_EMP') IS NULL ALTER TABLE [dbo].[EMPLAN] ADD [PLAN_EMP] FLOAT NULL
GO
-- PayItemSetup: its save stamps each pay item's display choice (PayhistoryAdapter.UpdateWithListObj).
IF COL_LENGTH('PAYITEM_SETUP_BYYEAR', 'CHANGED_BY') IS NULL ALTER TABLE [dbo].[PAYITEM_SETUP_BYYEAR] ADD [CHANGED_BY] NVARCHAR(255) NULL
GO
IF COL_LENGTH('PAYITEM_SETUP_BYYEAR', 'CHANGED_DATE') IS NULL ALTER TABLE [dbo].[PAYITEM_SETUP_BYYEAR] ADD [CHANGED_DATE] DATETIME NULL
GO
