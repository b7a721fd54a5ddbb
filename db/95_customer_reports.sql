-- Customers' ReportFlex reports (019 ReportFlex *_NTL, FTEReport_MELRARA): what their loads read.
-- FTEReport_MELRARA reads each cost centre's group code beside its long description.
IF COL_LENGTH('dbo.CODE', 'GROUP_CODE') IS NULL
    ALTER TABLE [dbo].[CODE] ADD [GROUP_CODE] NVARCHAR(50) NULL;
GO
-- EmployeeResignationReport_NTL (005 EmployeeResignationBAL): the benefits and assets a leaver still holds.
IF OBJECT_ID('dbo.BENEFIT') IS NULL
CREATE TABLE [dbo].[BENEFIT] (
    [EMP_CODE] NVARCHAR(20) NULL,
    [BENEFIT_CODE] NVARCHAR(20) NULL,
    [QUANTITY] FLOAT NULL,
    [ISSUED_DATE] DATETIME NULL,
    [RETURN_DATE] DATETIME NULL,
    [AMOUNT] DECIMAL(18,2) NULL
);
GO
IF OBJECT_ID('dbo.ASSETS') IS NULL
CREATE TABLE [dbo].[ASSETS] (
    [EMP_CODE] NVARCHAR(20) NULL,
    [ASSET_CODE] NVARCHAR(20) NULL,
    [QUANTITY] FLOAT NULL,
    [DATE_ISSUED] DATETIME NULL,
    [DATE_RETURNED] DATETIME NULL,
    [COST] DECIMAL(18,2) NULL
);
GO
