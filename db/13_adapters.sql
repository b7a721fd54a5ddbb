-- Tables of the key employment terms report (022 EmployeeKetInfoDAL) that the schema lacks:
-- the employment record (tenure, probation, contract expiry) and the termination terms (notice period).
CREATE TABLE [dbo].[EMPLOYMT] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [TENURE_SERV] NVARCHAR(255) NULL,
    [EFFECTIVE_DATE] DATETIME NULL,
    [PROBATION_PRD] NVARCHAR(255) NULL,
    [EXPIRY_DATE] DATETIME NULL,
    [CONFIRM_ON_DATE] DATETIME NULL,
    [IC_CHECK_NO] NVARCHAR(255) NULL
)
GO

CREATE TABLE [dbo].[TERMINATION] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [NOTICE_PRD] FLOAT NULL,
    [TENDER_TYPE] NVARCHAR(255) NULL
)
GO
