-- 65_payroll3.sql: procedures and tables that the pay run, pay entry and utility pages reach (issue 18, round 7).

-- AUDITGMS: the audit log of the Galdalor customisation. PaycodeAdapter.GaldalorAudit (the period listing's lock
-- and run, category E-PAYROLL) and CodeBAL's cost centre audit (category GALDALOR_COST_CENTRE) write it through
-- sp_UpsertAuditGALDALOR, one row per call with the values they pass; the audit page
-- (Customization/GaldalorSalaryApi/GaldalorAudit) lists its categories (PaycodeAdapter.LoadAuditCategories) and
-- a category's rows of a period (sp_GetAuditGALDALORByCategory).
CREATE TABLE [dbo].[AUDITGMS] (
    [ID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [USERID] NVARCHAR(50) NULL,
    [OPERATION] NVARCHAR(200) NULL,
    [PERIOD] NVARCHAR(6) NULL,
    [CATEGORY] NVARCHAR(50) NULL,
    [IP_ADD] NVARCHAR(50) NULL,
    [STATUS] NVARCHAR(50) NULL,
    [CODE] NVARCHAR(50) NULL,
    [OLD_VALUE] NVARCHAR(500) NULL,
    [NEW_VALUE] NVARCHAR(500) NULL,
    [FIELD_NAME] NVARCHAR(100) NULL,
    [LOG_MSG] NVARCHAR(MAX) NULL,
    [TRANSTAMP] DATETIME NULL
)
GO

CREATE PROCEDURE [dbo].[sp_UpsertAuditGALDALOR]
    @USERID NVARCHAR(50),
    @OPERATION NVARCHAR(200),
    @PERIOD NVARCHAR(6),
    @CATEGORY NVARCHAR(50),
    @IP_ADD NVARCHAR(50),
    @STATUS NVARCHAR(50),
    @CODE NVARCHAR(50),
    @OLD_VALUE NVARCHAR(500),
    @NEW_VALUE NVARCHAR(500),
    @FIELD_NAME NVARCHAR(100),
    @LOG_MSG NVARCHAR(MAX)
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO AUDITGMS (USERID, OPERATION, PERIOD, CATEGORY, IP_ADD, [STATUS], CODE, OLD_VALUE, NEW_VALUE, FIELD_NAME, LOG_MSG, TRANSTAMP)
    VALUES (@USERID, @OPERATION, @PERIOD, @CATEGORY, @IP_ADD, @STATUS, @CODE, @OLD_VALUE, @NEW_VALUE, @FIELD_NAME, @LOG_MSG, GETDATE())
END
GO

-- sp_GetAuditGALDALORByCategory (PaycodeAdapter.GaldalorAuditLoad): the audit rows of a category and period, newest
-- first; the adapter passes NULL for an empty category or period, which then filters nothing.
CREATE PROCEDURE [dbo].[sp_GetAuditGALDALORByCategory]
    @CATEGORY NVARCHAR(50),
    @PERIOD NVARCHAR(6)
AS
BEGIN
    SET NOCOUNT ON
    SELECT ID, TRANSTAMP, USERID, OPERATION, PERIOD, CATEGORY, IP_ADD, [STATUS], LOG_MSG, CODE, FIELD_NAME, OLD_VALUE, NEW_VALUE
    FROM AUDITGMS
    WHERE (@CATEGORY IS NULL OR CATEGORY = @CATEGORY)
      AND (@PERIOD IS NULL OR PERIOD = @PERIOD)
    ORDER BY ID DESC
END
GO
