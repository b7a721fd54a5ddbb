-- Bank, GL and Malaysian statutory pieces (issues 21 and 22).

-- The pay rows' week of a weekly pay group (1-5); 0 for the rows of a monthly run. The multi-currency payslip
-- (ReportFlex/Malaysia/PaySlipMc through MultiCurrencyDAL.PaySlip_Get) takes a month's rows as weeks 0 and 1 and a
-- weekly cycle's by its number; the engine writes no week, so its rows stand as 0.
ALTER TABLE [dbo].[P_HTRX] ADD [WEEKNUMBER] INT NULL DEFAULT 0
GO
