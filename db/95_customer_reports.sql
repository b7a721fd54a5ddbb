-- Customers' ReportFlex reports (019 ReportFlex *_NTL, FTEReport_MELRARA): what their loads read.
-- FTEReport_MELRARA reads each cost centre's group code beside its long description.
IF COL_LENGTH('dbo.CODE', 'GROUP_CODE') IS NULL
    ALTER TABLE [dbo].[CODE] ADD [GROUP_CODE] NVARCHAR(50) NULL;
GO
