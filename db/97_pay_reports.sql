-- Pay summary, bonus, allowance and CPF reports (ReportFlex): what their main actions read.

-- The EMS approval report (AuditDAL.LoadApprovalDataForReport) lists each audited field by its label.
IF COL_LENGTH('AUDITSETTING', 'LABELNAME') IS NULL ALTER TABLE AUDITSETTING ADD LABELNAME NVARCHAR(255) NULL
GO
