-- The misc ReportFlex reports (issue 19).
-- WagePlanningReport: its Save writes each department/occupation/period's plan (UpdatePlan: PLAN_WAGE, PLAN_EMP) beside the
-- actual figures it keeps in EMPLAN, and its grid reads them back.
IF COL_LENGTH('EMPLAN', 'PLAN_WAGE') IS NULL ALTER TABLE [dbo].[EMPLAN] ADD [PLAN_WAGE] FLOAT NULL
GO
IF COL_LENGTH('EMPLAN', 'PLAN_EMP') IS NULL ALTER TABLE [dbo].[EMPLAN] ADD [PLAN_EMP] FLOAT NULL
GO
