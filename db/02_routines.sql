-- ePayroll company database: functions and stored procedures the code calls.

-- dbo.GetCycle(list): the items of a comma-separated list (pay cycles 'E,M', employee codes, ...), used as
-- "CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle))".
CREATE FUNCTION [dbo].[GetCycle] (@List NVARCHAR(MAX))
RETURNS TABLE
AS
RETURN (SELECT LTRIM(RTRIM([value])) AS [Item] FROM STRING_SPLIT(@List, ','))
GO

-- SP_CLEAR_PAYROLL: clears the payroll of one period and cycle (and batch group) for the employees that the
-- caller's filter (EMPLOYEE conditions, each starting with " AND") selects, before the payroll is run again.
CREATE PROCEDURE [dbo].[SP_CLEAR_PAYROLL]
    @PERIOD NVARCHAR(6),
    @CYCLE NVARCHAR(10),
    @COUNTRY NVARCHAR(50),
    @BATCH_GROUP NVARCHAR(50),
    @ALL_QUERY NVARCHAR(MAX)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @EMPLOYEES NVARCHAR(MAX)
    DECLARE @SQL NVARCHAR(MAX)
    SET @EMPLOYEES = N'SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE 1 = 1 ' + ISNULL(@ALL_QUERY, N'')

    SET @SQL = N'DELETE FROM P_HTRX WHERE PERIOD = @PERIOD AND CYCLE = @CYCLE AND ISNULL(BATCH_GROUP, '''') = ISNULL(@BATCH_GROUP, '''')'
        + N' AND EMPCODE IN (' + @EMPLOYEES + N')'
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6), @CYCLE NVARCHAR(10), @BATCH_GROUP NVARCHAR(50)', @PERIOD, @CYCLE, @BATCH_GROUP

    SET @SQL = N'DELETE FROM BANKTRX WHERE PERIOD = @PERIOD AND CYCLE = @CYCLE AND EMP_NO IN (' + @EMPLOYEES + N')'
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6), @CYCLE NVARCHAR(10)', @PERIOD, @CYCLE

    IF @CYCLE = 'E'
    BEGIN
        SET @SQL = N'DELETE FROM CPFTRX WHERE PERIOD = @PERIOD AND EMPCODE IN (' + @EMPLOYEES + N')'
        EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6)', @PERIOD
    END
    RETURN 0
END
GO

-- InsertLockPeriods: the twelve pay periods of a year for a company and country, each unlocked, where missing.
CREATE PROCEDURE [dbo].[InsertLockPeriods]
    @sCompanyCode NVARCHAR(50),
    @sCountry NVARCHAR(50),
    @sYear NVARCHAR(4)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @MONTH INT = 1
    DECLARE @PERIOD NVARCHAR(6)
    WHILE @MONTH <= 12
    BEGIN
        SET @PERIOD = @sYear + RIGHT('0' + CAST(@MONTH AS VARCHAR(2)), 2)
        IF NOT EXISTS (SELECT 1 FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE = @sCompanyCode AND COUNTRY = @sCountry AND LOCKPERIOD = @PERIOD)
            INSERT INTO COMPANIES_COUNTRIES_LOCK (COMPANY_CODE, COUNTRY, LOCKPERIOD, LOCK) VALUES (@sCompanyCode, @sCountry, @PERIOD, 0)
        SET @MONTH = @MONTH + 1
    END
END
GO

-- DeleteLockPeriods: removes the lock periods of a company and country.
CREATE PROCEDURE [dbo].[DeleteLockPeriods]
    @sCompanyCode NVARCHAR(50),
    @sCountry NVARCHAR(50)
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE = @sCompanyCode AND COUNTRY = @sCountry
END
GO
