-- 58_payroll2.sql: procedures and tables that the pay run, pay entry and utility pages reach (issue 18, round 6).

-- The payroll periods of a year and their state, listed by the period listing page
-- (Customization/GaldalorSalaryApi/GaldalorPeriodListing, SetupAdapter.GaldalorLoadPeriods reads YEAR, PERIOD and
-- LOCKED; the page's buttons follow LOCKED: empty = open, 'P' = run, 'L' = locked).
CREATE TABLE [dbo].[PERIOD_LISTING] (
    [ID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [YEAR] NVARCHAR(4) NOT NULL,
    [PERIOD] NVARCHAR(6) NOT NULL,
    [LOCKED] NVARCHAR(1) NULL,
    [USERID] NVARCHAR(50) NULL,
    [TRANSTAMP] DATETIME NULL
)
GO

-- sp_SetupPayPeriods (SetupAdapter.GaldalorSetupPeriods, the page's "setup periods"): the twelve periods of @YEAR,
-- each open, where missing.
CREATE PROCEDURE [dbo].[sp_SetupPayPeriods]
    @YEAR NVARCHAR(4)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @MONTH INT = 1
    DECLARE @PERIOD NVARCHAR(6)
    WHILE @MONTH <= 12
    BEGIN
        SET @PERIOD = @YEAR + RIGHT('0' + CAST(@MONTH AS VARCHAR(2)), 2)
        IF NOT EXISTS (SELECT 1 FROM PERIOD_LISTING WHERE PERIOD = @PERIOD)
            INSERT INTO PERIOD_LISTING ([YEAR], PERIOD, LOCKED) VALUES (@YEAR, @PERIOD, NULL)
        SET @MONTH = @MONTH + 1
    END
END
GO

-- sp_LockUnlockPeriod (SetupAdapter.GaldalorUpdatePeriod): sets a period's state ('P' when its salary export has
-- run, 'L' when locked) and who set it.
CREATE PROCEDURE [dbo].[sp_LockUnlockPeriod]
    @PERIOD NVARCHAR(6),
    @LOCKED NVARCHAR(1),
    @USERID NVARCHAR(50)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE PERIOD_LISTING SET LOCKED = @LOCKED, USERID = @USERID, TRANSTAMP = GETDATE() WHERE PERIOD = @PERIOD
END
GO

-- The audit log of the period listing and the salary export (PaycodeAdapter.GaldalorAudit, CodeBAL's cost centre
-- audit): one row per call, with the values the callers pass.
CREATE TABLE [dbo].[AUDIT_GALDALOR] (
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
    INSERT INTO AUDIT_GALDALOR (USERID, OPERATION, PERIOD, CATEGORY, IP_ADD, [STATUS], CODE, OLD_VALUE, NEW_VALUE, FIELD_NAME, LOG_MSG, TRANSTAMP)
    VALUES (@USERID, @OPERATION, @PERIOD, @CATEGORY, @IP_ADD, @STATUS, @CODE, @OLD_VALUE, @NEW_VALUE, @FIELD_NAME, @LOG_MSG, GETDATE())
END
GO

-- SP_CLEAR_FULL_CASUAL_PAYROLL (PayrollRunAdapter.ExecuteClearFullCasualPeriodCyle): the clear of the casual/OT
-- process pages (Customization EllevexInternal/OverTimeProcess, SolraLor/OTProcess) when the setting
-- full_casual_payroll is "1": the period and cycle's pay of the filtered employees is cleared as SP_CLEAR_PAYROLL
-- clears it (their callers pass the same values).
CREATE PROCEDURE [dbo].[SP_CLEAR_FULL_CASUAL_PAYROLL]
    @PERIOD NVARCHAR(6),
    @CYCLE NVARCHAR(10),
    @COUNTRY NVARCHAR(50),
    @BATCH_GROUP NVARCHAR(50),
    @ALL_QUERY NVARCHAR(MAX)
AS
BEGIN
    SET NOCOUNT ON
    EXEC SP_CLEAR_PAYROLL @PERIOD, @CYCLE, @COUNTRY, @BATCH_GROUP, @ALL_QUERY
    RETURN 0
END
GO
