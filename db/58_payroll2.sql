-- 58_payroll2.sql: procedures and tables that the pay run, pay entry and utility pages reach.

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

