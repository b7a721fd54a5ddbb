-- The pay run, pay entry and utility pages of 019 (src/Payroll, Utility, ...): the seed rows and the pieces
-- of the database their jobs reach.

-- The period locks of the company DEMO in Singapore for the seed's pay year, each open, as a company's setup
-- makes them (InsertLockPeriods): the period lock page (Payroll/lockperiod) lists and sets them.
EXEC [dbo].[InsertLockPeriods] N'DEMO', N'SINGAPORE', N'2026'
GO

-- V_REPORT: each employee's record of a pay period (EMPSERV) with the employee's name, as the EMS approval
-- pages' audit detail (AuditDAL.GetAuditDetail) reads it: name, department and occupation of the period.
CREATE VIEW [dbo].[V_REPORT] AS
SELECT EMPSERV.EMP_NO, EMPLOYEE.EMP_NAME, EMPSERV.PERIOD, EMPSERV.DEPARTMENT AS DEPARTMENT_CODE, EMPSERV.OCCUPATION AS OCCUPATION_CODE
FROM EMPSERV INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO
GO

-- INACTIVE: the inactive-absence terms (code, number of pay periods) the HR movement pages N_TerInactiveAbsence
-- and TerInactiveAbsenceTrans list and set (InactiveDAL).
CREATE TABLE [dbo].[INACTIVE] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [CODE] NVARCHAR(50) NULL,
    [PAY_PERIOD] INT NULL
)
GO

-- FormData: a user's saved entries of a form (control, value), as the MSO process page reads them back (FormDataDAL).
CREATE TABLE [dbo].[FormData] (
    [Control] NVARCHAR(255) NULL,
    [ControlValue] NVARCHAR(MAX) NULL,
    [FormName] NVARCHAR(255) NULL,
    [UserID] NVARCHAR(50) NULL
)
GO

-- USER_DEPARTMENT: the departments a user may see, in order (UserAccessDAL; the casual transaction listing).
CREATE TABLE [dbo].[USER_DEPARTMENT] (
    [USERID] NVARCHAR(50) NULL,
    [DEPARTMENT_CODE] NVARCHAR(50) NULL,
    [DEP_SEQ] INT NULL
)
GO

-- udf_TitleCase: the text with the first letter of each word in capitals and the rest in small letters, as the
-- leave encashment setting and the approval lists show descriptions.
CREATE FUNCTION [dbo].[udf_TitleCase] (@Text NVARCHAR(MAX))
RETURNS NVARCHAR(MAX)
AS
BEGIN
    DECLARE @Result NVARCHAR(MAX) = LOWER(@Text)
    DECLARE @i INT = 1
    DECLARE @Prev NCHAR(1) = N' '
    WHILE @i <= LEN(@Result)
    BEGIN
        IF @Prev = N' '
            SET @Result = STUFF(@Result, @i, 1, UPPER(SUBSTRING(@Result, @i, 1)))
        SET @Prev = SUBSTRING(@Result, @i, 1)
        SET @i = @i + 1
    END
    RETURN @Result
END
GO

-- GTABLE: the fields a global change may set, by table (the global change page lists them, three to a row, and
-- looks the picked one up by its number): table, column, caption, type (STRING, FLOAT, INTEGER, DATE) and length.
CREATE TABLE [dbo].[GTABLE] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [NO] NVARCHAR(10) NULL,
    [TABLE_NAME] NVARCHAR(50) NULL,
    [FIELD_NAME] NVARCHAR(50) NULL,
    [FIELD_DESC] NVARCHAR(100) NULL,
    [FIELD_TYPE] NVARCHAR(20) NULL,
    [FIELD_LENGTH] NVARCHAR(10) NULL
)
GO
INSERT INTO [dbo].[GTABLE] ([NO], [TABLE_NAME], [FIELD_NAME], [FIELD_DESC], [FIELD_TYPE], [FIELD_LENGTH]) VALUES
(N'1', N'EMPLOYEE', N'EMP_ALIAS', N'Alias Name', N'STRING', N'50'),
(N'2', N'EMPLOYEE', N'REMARK1', N'Remark 1', N'STRING', N'100'),
(N'3', N'EMPLOYEE', N'REMARK2', N'Remark 2', N'STRING', N'100'),
(N'4', N'EMPLOYEE', N'HRS_WORK_PERYEAR', N'Working Hours Per Year', N'FLOAT', N'12'),
(N'5', N'EMPLOYEE', N'DAY_WORK_PERWEEK', N'Working Days Per Week', N'FLOAT', N'12'),
(N'6', N'EMPLOYEE', N'CONFIRM_DUE_DATE', N'Confirmation Due Date', N'DATE', N'10')
GO

-- Casual labour pay (CasualPaySetup/CasualDataEntry, 002 CasualDAL): each casual row's total of its amount and
-- allowances, and its OT hours and amount, which the rows' load, insert and update read and write.
ALTER TABLE [dbo].[CASUAL] ADD [TOTAL_AMOUNT] FLOAT NULL
GO
ALTER TABLE [dbo].[CASUAL] ADD [OTHOURS] FLOAT NULL
GO
ALTER TABLE [dbo].[CASUAL] ADD [OTAMOUNT] FLOAT NULL
GO

-- OTPERIOD: each employee's normal hours and fixed OT hours (OT1..OT8) of a period, as the OT setup page
-- (Customization/EllevexInternal/OverTimeSetup, 006 PayrollAdapter.OT.cs) lists, copies and reports them.
CREATE TABLE [dbo].[OTPERIOD] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [PERIOD] NVARCHAR(6) NULL,
    [EMPCODE] NVARCHAR(255) NULL,
    [NORMAL] FLOAT NULL,
    [OT1] FLOAT NULL,
    [OT2] FLOAT NULL,
    [OT3] FLOAT NULL,
    [OT4] FLOAT NULL,
    [OT5] FLOAT NULL,
    [OT6] FLOAT NULL,
    [OT7] FLOAT NULL,
    [OT8] FLOAT NULL
)
GO

-- usp_GetEmployeeOTData: every employee of the query (@QueryString, the page's AND ... conditions) with the period's
-- hours (0 where none are kept) and whether the period holds a row for the employee.
CREATE PROCEDURE [dbo].[usp_GetEmployeeOTData]
    @Period NVARCHAR(6),
    @QueryString NVARCHAR(MAX) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO AS EmpNo, EMPLOYEE.EMP_NAME AS EmpName, ISNULL(o.NORMAL, 0) AS Hours, '
        + N'ISNULL(o.OT1, 0) AS FixOT1, ISNULL(o.OT2, 0) AS FixOT2, ISNULL(o.OT3, 0) AS FixOT3, ISNULL(o.OT4, 0) AS FixOT4, '
        + N'ISNULL(o.OT5, 0) AS FixOT5, ISNULL(o.OT6, 0) AS FixOT6, ISNULL(o.OT7, 0) AS FixOT7, '
        + N'CAST(CASE WHEN o.EMPCODE IS NULL THEN 0 ELSE 1 END AS BIT) AS HasOTRecord '
        + N'FROM EMPLOYEE LEFT JOIN OTPERIOD o ON o.EMPCODE = EMPLOYEE.EMP_NO AND o.PERIOD = @Period '
        + N'WHERE EMPLOYEE.EMP_NO <> N'''' ' + ISNULL(@QueryString, N'') + N' ORDER BY EMPLOYEE.EMP_NO'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6)', @Period
END
GO

-- usp_GetEmployeeOTDataByEmpNoAndPeriod: one employee's hours of the period (0 where none are kept), with the
-- employee's department, section and name.
CREATE PROCEDURE [dbo].[usp_GetEmployeeOTDataByEmpNoAndPeriod]
    @Period NVARCHAR(6),
    @EmpNo NVARCHAR(255)
AS
BEGIN
    SELECT ISNULL(o.NORMAL, 0) AS Hours, ISNULL(o.OT1, 0) AS FixOT1, ISNULL(o.OT2, 0) AS FixOT2, ISNULL(o.OT3, 0) AS FixOT3,
        ISNULL(o.OT4, 0) AS FixOT4, ISNULL(o.OT5, 0) AS FixOT5, ISNULL(o.OT6, 0) AS FixOT6, ISNULL(o.OT7, 0) AS FixOT7,
        EMPLOYEE.DEPARTMENT_CODE AS DEPT, EMPLOYEE.SECTION_CODE AS SEC, EMPLOYEE.EMP_NAME
    FROM EMPLOYEE LEFT JOIN OTPERIOD o ON o.EMPCODE = EMPLOYEE.EMP_NO AND o.PERIOD = @Period
    WHERE EMPLOYEE.EMP_NO = @EmpNo
END
GO

-- WAGE_MATRIX_H: the wage matrix headers of the LORREVEX salary setups (LORREVEX/SalarySetup, nquartilesetup,
-- HourlyToMonthly; 002 WageHeaderDAL): one per employment type, scheme, occupation (or education / job grade) and
-- wage type, its tiers' minimum, mid and maximum amounts in WAGE_MATRIX_D by WAGE_ID.
CREATE TABLE [dbo].[WAGE_MATRIX_H] (
    [WAGE_ID] INT IDENTITY(1,1) NOT NULL,
    [EMPLOYMENT_TYPE] NVARCHAR(255) NULL,
    [SCHEME] NVARCHAR(255) NULL,
    [OCCUPATION_CODE] NVARCHAR(255) NULL,
    [EDUCATION_CODE] NVARCHAR(255) NULL,
    [JOB_GRADE] NVARCHAR(255) NULL,
    [WAGE_TYPE] NVARCHAR(255) NULL
)
GO

-- WAGE_TENURE_ADJ: a scheme's tenure adjustments of the three tiers (LORREVEX/HourlyToMonthly; 002 WageHeaderDAL
-- InsertWTA, UpdateWTA, LoadWTAByScheme).
CREATE TABLE [dbo].[WAGE_TENURE_ADJ] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [SCHEME] NVARCHAR(255) NULL,
    [TIER1] SMALLINT NULL,
    [TIER2] SMALLINT NULL,
    [TIER3] SMALLINT NULL
)
GO

-- The standard pay group STD of the seed's pay year (the engine's and the employee pages' default pay group):
-- its year (1 January to 31 December), five working days and 2288 hours a year, 8 hours a day, and its week
-- (Monday to Friday full days, Saturday and Sunday off). The seeded employees belong to it (db/49_bonus.sql, after
-- the files that seed them): the modify pay record page reads the pay group of the employee it shows, and the
-- employee calendar page (PayrollSetup/N_EMSCalendar) the pay group's dates of the login year.
INSERT INTO [dbo].[PAYGROUPMASTER] ([PayGroup], [Year], [StartDate], [EndDate], [DayWorkPerWeek], [HourWorkPerYear], [AlternateWeekSame], [AdvancedSetting], [WeekSetting], [WorkingHours], [TotalWeek], [TotalDay], [PAYGROUPDESC])
VALUES (N'STD', 2026, '2026-01-01', '2026-12-31', 5, 2288, N'T', N'F', N'1', N'8', 1, 7, N'Standard')
GO
INSERT INTO [dbo].[PAYGROUPDETAILS] ([PayGroup], [Year], [WeekNumber], [Day1], [Day2], [Day3], [Day4], [Day5], [Day6], [Day7])
VALUES (N'STD', 2026, 1, N'F', N'F', N'F', N'F', N'F', N'O', N'O')
GO
-- ... and its pay period of the seed (202601, 1 to 31 January; the mid date on the 15th), which the report pages list
-- as the login year's periods (PeriodAdapter.OpenTablePeriodProfile: the periods of PGRP_TRX); week number 0 and its
-- working days (11 to the 15th, 11 after, 22), as the pay group setup writes a monthly row (PayGroupBAL,
-- PayGroupTrxDAL.Insert); the group report reads them for the pay group's employees.
INSERT INTO [dbo].[PGRP_TRX] ([PAY_GROUP], [YEAR], [PERIOD], [START_DATE], [MID_DATE], [END_DATE], [WORK_DAY1], [WORK_DAY2], [TOTAL], [WEEKNUMBER])
VALUES (N'STD', N'2026', N'202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22, 0)
GO

-- AUDITDTL_LORREVEX: who approved an employee's pay master change and when, as the pay master approval page
-- (LORREVEX/Approval_PayMaster; AuditDAL.GetAuditHeaderAll and its approve/reject updates) lists and sets them.
ALTER TABLE [dbo].[AUDITDTL_LORREVEX] ADD [APPROVED_BY] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[AUDITDTL_LORREVEX] ADD [APPROVED_DATE] DATETIME NULL
GO

-- EMP_PROS SCHEME: the career record's scheme, which the LORREVEX movements (N-Transfer, N_Promotion, N_Conversion,
-- ...: EmployeeDAL.GetCaeerRecordByEmpNoLORREVEX, EmployeeBAL.TansferLORREVEX) read and carry to the new record.
ALTER TABLE [dbo].[EMP_PROS] ADD [SCHEME] NVARCHAR(255) NULL
GO

-- OTPeriodTableType: the rows the OT setup page saves and copies (006 PayrollAdapter.BulkManageOTPERIOD), in the
-- order of its table: the employee and the period's normal and fixed OT hours (sent as text).
CREATE TYPE [dbo].[OTPeriodTableType] AS TABLE (
    [EmpNo] NVARCHAR(255) NULL,
    [Hours] NVARCHAR(50) NULL,
    [FixOT1] NVARCHAR(50) NULL,
    [FixOT2] NVARCHAR(50) NULL,
    [FixOT3] NVARCHAR(50) NULL,
    [FixOT4] NVARCHAR(50) NULL,
    [FixOT5] NVARCHAR(50) NULL,
    [FixOT6] NVARCHAR(50) NULL,
    [FixOT7] NVARCHAR(50) NULL
)
GO

-- usp_BulkManageOTPERIOD: the OT setup page's save (UPSERT: the period's rows of the listed employees updated, the
-- others inserted) and its copy from another period (INSERT); UPDATE and DELETE for the listed employees.
-- @Result 1 when done.
CREATE PROCEDURE [dbo].[usp_BulkManageOTPERIOD]
    @Action NVARCHAR(20),
    @Period NVARCHAR(6),
    @OTData [dbo].[OTPeriodTableType] READONLY,
    @Result INT = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    IF @Action = 'DELETE'
        DELETE FROM OTPERIOD WHERE PERIOD = @Period AND EMPCODE IN (SELECT EmpNo FROM @OTData)
    IF @Action = 'UPDATE' OR @Action = 'UPSERT'
        UPDATE O SET [NORMAL] = CAST(T.[Hours] AS FLOAT), [OT1] = CAST(T.[FixOT1] AS FLOAT), [OT2] = CAST(T.[FixOT2] AS FLOAT),
            [OT3] = CAST(T.[FixOT3] AS FLOAT), [OT4] = CAST(T.[FixOT4] AS FLOAT), [OT5] = CAST(T.[FixOT5] AS FLOAT),
            [OT6] = CAST(T.[FixOT6] AS FLOAT), [OT7] = CAST(T.[FixOT7] AS FLOAT)
        FROM OTPERIOD O INNER JOIN @OTData T ON T.[EmpNo] = O.[EMPCODE]
        WHERE O.[PERIOD] = @Period
    IF @Action = 'INSERT' OR @Action = 'UPSERT'
        INSERT INTO OTPERIOD ([PERIOD], [EMPCODE], [NORMAL], [OT1], [OT2], [OT3], [OT4], [OT5], [OT6], [OT7])
        SELECT @Period, T.[EmpNo], CAST(T.[Hours] AS FLOAT), CAST(T.[FixOT1] AS FLOAT), CAST(T.[FixOT2] AS FLOAT), CAST(T.[FixOT3] AS FLOAT),
            CAST(T.[FixOT4] AS FLOAT), CAST(T.[FixOT5] AS FLOAT), CAST(T.[FixOT6] AS FLOAT), CAST(T.[FixOT7] AS FLOAT)
        FROM @OTData T
        WHERE NOT EXISTS (SELECT 1 FROM OTPERIOD O WHERE O.[PERIOD] = @Period AND O.[EMPCODE] = T.[EmpNo])
    SET @Result = 1
END
GO
