-- Indonesian income tax forms (IncomeTaxIndoBAL through TP8_IncomeTaxDAL): the withholder (pemotong) of a
-- company for form 1721-A1 by year (EmployeeDAL's 1721-A1 statement joins it too), the family and benefit
-- amounts of form 1721-A2 by employee and year, and the user's settings the income tax link reads (SYSPAY).
CREATE TABLE [dbo].[INDO1721_A1] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [COMPANY_CODE] NVARCHAR(255) NULL,
    [YEAR] NVARCHAR(4) NULL,
    [NPWP_PEMOTONG] NVARCHAR(255) NULL,
    [NAME_PEMOTONG] NVARCHAR(255) NULL,
    [DATE_TANGGAL] DATETIME NULL,
    [USER_ID] NVARCHAR(255) NULL
)
GO
CREATE TABLE [dbo].[INDO1721_A2] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [YEAR] NVARCHAR(4) NULL,
    [COMPANY_CODE] NVARCHAR(255) NULL,
    [WIFE] DECIMAL(18,2) NULL,
    [CHILD] DECIMAL(18,2) NULL,
    [BENEFIT] DECIMAL(18,2) NULL,
    [STRUCTURE] DECIMAL(18,2) NULL,
    [RICE] DECIMAL(18,2) NULL,
    [COURSE] DECIMAL(18,2) NULL,
    [OTHERS] DECIMAL(18,2) NULL
)
GO
CREATE TABLE [dbo].[SYSPAY] (
    [UserID] NVARCHAR(255) NULL,
    [LogOnPeriod] NVARCHAR(6) NULL,
    [CompanyCode] NVARCHAR(255) NULL,
    [IsHideWage] NVARCHAR(1) NULL,
    [cQuery] NVARCHAR(MAX) NULL,
    [cOpsQuery] NVARCHAR(MAX) NULL,
    [FilePath] NVARCHAR(1000) NULL
)
GO
