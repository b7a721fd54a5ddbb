-- Utility pages of 019 (Utility/TerminateInactiveStaff): the inactive staff list and what terminating them writes.

-- The staff inactive for the given number of months (GlobalSetting_TORMENEX.GetInActiveStaff): employees not
-- terminated who have no pay transaction (P_HTRX) in the @PURGECOUNT months up to the period @CURRENTPERIOD
-- (YYYYMM), with the hire date, birth date and retirement age the termination reads and the department the
-- list shows.
CREATE PROCEDURE [dbo].[SP_RETRIEVE_PURGE_LIST]
    @CURRENTPERIOD NVARCHAR(6),
    @PURGECOUNT INT
AS
BEGIN
    DECLARE @MONTHS INT = CAST(LEFT(@CURRENTPERIOD, 4) AS INT) * 12 + CAST(SUBSTRING(@CURRENTPERIOD, 5, 2) AS INT) - 1 - @PURGECOUNT
    DECLARE @CUTOFF NVARCHAR(6) = CAST(@MONTHS / 12 AS NVARCHAR(4)) + RIGHT('0' + CAST(@MONTHS % 12 + 1 AS NVARCHAR(2)), 2)
    SELECT E.EMP_NO, E.EMP_NAME, E.DEPARTMENT_CODE, E.HIRED_DATE, E.DOB, E.RETIRE_AGE
    FROM EMPLOYEE E
    WHERE E.TERMINATION_DATE IS NULL
      AND NOT EXISTS (SELECT 1 FROM P_HTRX H WHERE H.EMPCODE = E.EMP_NO AND H.PERIOD > @CUTOFF AND H.PERIOD <= @CURRENTPERIOD)
    ORDER BY E.EMP_NO
END
GO

-- The termination record of an employee (EmployeeAdapter.InsertTermination from TerminateInactiveStaff).
ALTER TABLE [dbo].[TERMINATION] ADD [TENDER_DATE] DATETIME NULL
GO
ALTER TABLE [dbo].[TERMINATION] ADD [IS_WITHDRAWN] NVARCHAR(1) NULL
GO
ALTER TABLE [dbo].[TERMINATION] ADD [IS_REEMPLOYMENT] NVARCHAR(1) NULL
GO
ALTER TABLE [dbo].[TERMINATION] ADD [WITHDRAWN_DATE] DATETIME NULL
GO
ALTER TABLE [dbo].[TERMINATION] ADD [REASON_TERMINATE_CODE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[TERMINATION] ADD [TERMINATION_DATE] DATETIME NULL
GO
ALTER TABLE [dbo].[TERMINATION] ADD [LAST_PAYMENT_DATE] DATETIME NULL
GO
ALTER TABLE [dbo].[TERMINATION] ADD [SERVICE_YEAR] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[TERMINATION] ADD [AGE] INT NULL
GO
ALTER TABLE [dbo].[TERMINATION] ADD [PERIOD] NVARCHAR(6) NULL
GO

-- The job level of a career record, which EMSGlobal.LoadLatestRecordByEmpNoOrderByEffDateAndID reads before a
-- termination's career record is added.
ALTER TABLE [dbo].[EMP_PROS] ADD [JOBLEVEL] NVARCHAR(255) NULL
GO

-- The employer's CPF rate (%) of an employee in a period (EMPLOYER_MAX): the highest employer rate of the
-- employee's CPF rows of the period (CPFTRX), no row when the period has none. The leave accrual report
-- (019 Adapter/LeaveAccrual) and the leave cost reports (EmpLvtxDAL, LeaveCostLandscapeDAL) take it as the
-- employer CPF percentage of the leave amount.
CREATE PROCEDURE [dbo].[SP_RETRIEVE_EMPLOYER_MAX]
    @EMP_NO NVARCHAR(255),
    @PERIOD NVARCHAR(6)
AS
BEGIN
    SELECT TOP 1 CPF_RATE_ER AS EMPLOYER_MAX
    FROM CPFTRX
    WHERE EMPCODE = @EMP_NO AND PERIOD = @PERIOD
    ORDER BY CPF_RATE_ER DESC
END
GO

-- The mail server and web domain of the older module setup (Utility/miscsetup reads SMTP_ADD and DOMAIN from its
-- first row while E_SETUP0 holds no smtp_add/domain parameter of the System category; the test mail reads SMTP_ADD).
CREATE TABLE [dbo].[E_SETUP2] (
    [SMTP_ADD] NVARCHAR(255) NULL,
    [DOMAIN] NVARCHAR(255) NULL,
    [DOMAIN2] NVARCHAR(255) NULL
)
GO

-- The leave taken report's export layouts (Utility/LeaveTakenReportTemplate, LeaveTakenReportAdapter): a layout
-- (TEMPLATEID a GUID the page makes; EXTENSION TXT/CSV, DELIMITER F for fixed width, WITHHEADER T/F) and its
-- fields (FIELDNAME, DATATYPE, SIZE: the width of a fixed-width field).
CREATE TABLE [dbo].[EXPORT_RPT_TEMPLATE] (
    [TEMPLATEID] NVARCHAR(50) NOT NULL PRIMARY KEY,
    [MODULE] NVARCHAR(255) NULL,
    [SECTION] NVARCHAR(255) NULL,
    [DESCRIPTION] NVARCHAR(255) NULL,
    [EXTENSION] NVARCHAR(10) NULL,
    [DELIMITER] NVARCHAR(10) NULL,
    [WITHHEADER] NVARCHAR(1) NULL,
    [USERID] NVARCHAR(50) NULL
)
GO
CREATE TABLE [dbo].[EXPORT_RPT_TEMPLATE_ITEM] (
    [ID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ITEM_TEMPLATEID] NVARCHAR(50) NULL,
    [FIELDNAME] NVARCHAR(255) NULL,
    [DATATYPE] NVARCHAR(50) NULL,
    [SIZE] NVARCHAR(10) NULL
)
GO
-- Leave Deduction Report (Utility/LeaveDeductionReport): the approval date of each no-pay/absent leave it lists
ALTER TABLE [dbo].[EMPLEAVE] ADD [APPROVED_DATE] DATETIME NULL
GO
-- Leave Taken Report (Utility/LeaveTakenReport): the HR step of each leave application the report filters by
-- ('0' pending, '1' recommended, '2' verified; APRROVED 'Y' once approved)
ALTER TABLE [dbo].[EMPLEAVE] ADD [HR_RECOMMEND] NVARCHAR(10) NULL
GO

-- The new year's initialization of the older page (Utility/InitializeNewYear, through Adapter/UtilityPayRoll):
-- each copies the previous year's rows of its table into the year @YEAR (the login year plus one).

-- Pay group masters (IniPayGroupMaster): the year's masters are replaced by the previous year's, their start and
-- end dates a year later; returns the number of masters the year then holds (0: the previous year had none).
CREATE PROCEDURE [dbo].[s_Initialize_MasterPayGroup]
    @YEAR INT
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM PAYGROUPMASTER WHERE [Year] = @YEAR
    INSERT INTO PAYGROUPMASTER (PayGroup, [Year], StartDate, EndDate, NPLFormula, DailyRateFormula, OTFormula, DayWorkPerWeek,
        HourWorkPerYear, AlternateWeekSame, AdvancedSetting, WeekSetting, CustomDays, WorkingHours, TotalWeek, TotalDay,
        PAYGROUPDESC, WEEKWORK5DAY, WEEKWORK7DAY_1, WEEKWORK7DAY_2)
    SELECT PayGroup, [Year] + 1, DATEADD(year, 1, StartDate), DATEADD(year, 1, EndDate), NPLFormula, DailyRateFormula, OTFormula,
        DayWorkPerWeek, HourWorkPerYear, AlternateWeekSame, AdvancedSetting, WeekSetting, CustomDays, WorkingHours, TotalWeek,
        TotalDay, PAYGROUPDESC, WEEKWORK5DAY, WEEKWORK7DAY_1, WEEKWORK7DAY_2
    FROM PAYGROUPMASTER WHERE [Year] = @YEAR - 1
    SELECT CAST(COUNT(*) AS INT) FROM PAYGROUPMASTER WHERE [Year] = @YEAR
END
GO

-- Pay group week rows (IniPayGroupDetails): the year's rows are replaced by the previous year's; returns the
-- number of rows the year then holds.
CREATE PROCEDURE [dbo].[s_Initialize_PaygroupDetails]
    @YEAR INT
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM PAYGROUPDETAILS WHERE [Year] = @YEAR
    INSERT INTO PAYGROUPDETAILS (PayGroup, [Year], WeekNumber, Day1, Day2, Day3, Day4, Day5, Day6, Day7, Day8, Day9, Day10)
    SELECT PayGroup, [Year] + 1, WeekNumber, Day1, Day2, Day3, Day4, Day5, Day6, Day7, Day8, Day9, Day10
    FROM PAYGROUPDETAILS WHERE [Year] = @YEAR - 1
    SELECT CAST(COUNT(*) AS INT) FROM PAYGROUPDETAILS WHERE [Year] = @YEAR
END
GO

-- The CPF rate table's employer and employee rates of a fourth band (EMP_R4, EMP_E4), which the new year's copy of
-- the menu page (002 CpfDAL.InitializeCPFNEW2) writes and CpfBAL reads; CPFNEW2 had neither, so the copy failed with
-- "Invalid column name 'EMP_R4'".
ALTER TABLE [dbo].[CPFNEW2] ADD [EMP_R4] FLOAT NULL
GO
ALTER TABLE [dbo].[CPFNEW2] ADD [EMP_E4] FLOAT NULL
GO

-- The CPF rate table of the years after 2010 (IniCPFNew): the year's rows are replaced by the previous year's;
-- returns the number of rows the year then holds (0: the previous year had none, the page says "CPF not found").
CREATE PROCEDURE [dbo].[s_initialize_cpfnew2]
    @YEAR INT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @TOYEAR NVARCHAR(4) = CAST(@YEAR AS NVARCHAR(4))
    DECLARE @FROMYEAR NVARCHAR(4) = CAST(@YEAR - 1 AS NVARCHAR(4))
    DELETE FROM CPFNEW2 WHERE [YEAR] = @TOYEAR
    INSERT INTO CPFNEW2 ([YEAR], CPF_CAT, CPF_AGE_TYPE, AGE_FROM, AGE_TO, AGE_CODE, [DESCRIPTION], SALARY_TO1, SALARY_TO2,
        SALARY_TO3, SALARY_TO4, SALARY_TO5, S1_EE, S1_ER, S1_MINUS_EE, S1_MINUS_ER, S1_ADD_EE, S1_ADD_ER, S2_EE, S2_ER,
        S2_MINUS_EE, S2_MINUS_ER, S2_ADD_EE, S2_ADD_ER, S3_EE, S3_ER, S3_MINUS_EE, S3_MINUS_ER, S3_ADD_EE, S3_ADD_ER, S4_EE,
        S4_ER, S4_MINUS_EE, S4_MINUS_ER, S4_ADD_EE, S4_ADD_ER, S5_AW_EE, S5_AW_ER, S5_OW_EE, S5_OW_ER, S5_MAXWAGE_EE, S5_MAXWAGE_ER, EMP_R4, EMP_E4)
    SELECT @TOYEAR, CPF_CAT, CPF_AGE_TYPE, AGE_FROM, AGE_TO, AGE_CODE, [DESCRIPTION], SALARY_TO1, SALARY_TO2,
        SALARY_TO3, SALARY_TO4, SALARY_TO5, S1_EE, S1_ER, S1_MINUS_EE, S1_MINUS_ER, S1_ADD_EE, S1_ADD_ER, S2_EE, S2_ER,
        S2_MINUS_EE, S2_MINUS_ER, S2_ADD_EE, S2_ADD_ER, S3_EE, S3_ER, S3_MINUS_EE, S3_MINUS_ER, S3_ADD_EE, S3_ADD_ER, S4_EE,
        S4_ER, S4_MINUS_EE, S4_MINUS_ER, S4_ADD_EE, S4_ADD_ER, S5_AW_EE, S5_AW_ER, S5_OW_EE, S5_OW_ER, S5_MAXWAGE_EE, S5_MAXWAGE_ER, EMP_R4, EMP_E4
    FROM CPFNEW2 WHERE [YEAR] = @FROMYEAR
    SELECT CAST(COUNT(*) AS INT) FROM CPFNEW2 WHERE [YEAR] = @TOYEAR
END
GO

-- The batch groups of each pay period and cycle (IniBatchQuery, the misc tables): the year's rows are replaced by
-- the previous year's rows of the same month.
CREATE PROCEDURE [dbo].[SP_REPOPULATE_BATCH]
    @YEAR INT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @TOYEAR NVARCHAR(4) = CAST(@YEAR AS NVARCHAR(4))
    DECLARE @FROMYEAR NVARCHAR(4) = CAST(@YEAR - 1 AS NVARCHAR(4))
    DELETE FROM BATCH WHERE PERIOD BETWEEN @TOYEAR + '01' AND @TOYEAR + '12'
    INSERT INTO BATCH (BATCH_GROUP, [DESCRIPTION], PERIOD, CYCLE, TRANSACTIONDATE, QUERY_DATA)
    SELECT BATCH_GROUP, [DESCRIPTION], @TOYEAR + RIGHT(PERIOD, 2), CYCLE, TRANSACTIONDATE, QUERY_DATA
    FROM BATCH WHERE PERIOD BETWEEN @FROMYEAR + '01' AND @FROMYEAR + '12'
END
GO

-- The lock periods of the year (IniLockCompany, the misc tables): the twelve periods of the year, unlocked, for
-- every company (but ALL and NONE) and the country, where missing.
CREATE PROCEDURE [dbo].[InsertLockPeriodsAllCompanies]
    @sYear NVARCHAR(4),
    @sCountry NVARCHAR(50)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @MONTH INT = 1
    DECLARE @PERIOD NVARCHAR(6)
    WHILE @MONTH <= 12
    BEGIN
        SET @PERIOD = @sYear + RIGHT('0' + CAST(@MONTH AS VARCHAR(2)), 2)
        INSERT INTO COMPANIES_COUNTRIES_LOCK (COMPANY_CODE, COUNTRY, LOCKPERIOD, LOCK)
        SELECT DISTINCT C.CompanyCode, @sCountry, @PERIOD, 0
        FROM COMPANIES C
        WHERE C.CompanyCode <> 'ALL' AND C.CompanyCode <> 'NONE'
          AND NOT EXISTS (SELECT 1 FROM COMPANIES_COUNTRIES_LOCK L
                          WHERE L.COMPANY_CODE = C.CompanyCode AND L.COUNTRY = @sCountry AND L.LOCKPERIOD = @PERIOD)
        SET @MONTH = @MONTH + 1
    END
END
GO

-- The skills development levy rate (IniSDF, the misc tables): where no SDF row covers the year's first period,
-- the latest earlier row's rate, minimum and maximum for the periods of the year.
CREATE PROCEDURE [dbo].[s_initialize_SDF]
    @YEAR INT
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM SDF WHERE @YEAR * 100 + 1 BETWEEN PeriodStart AND PeriodEnd)
        INSERT INTO SDF (PeriodStart, PeriodEnd, SDF, SDF_MIN, SDF_MAX)
        SELECT TOP 1 @YEAR * 100 + 1, @YEAR * 100 + 12, SDF, SDF_MIN, SDF_MAX
        FROM SDF WHERE PeriodStart < @YEAR * 100 + 1 ORDER BY PeriodStart DESC
END
GO

-- The employee's service record of a period (EMPSERV): the increment, service award and last-pay figures and the
-- profession and job band codes (now and before) that the new year's service records of the older page
-- (Utility/InitializeNewYear) carry from the previous December into each month of the year, and that 002
-- EmpServDAL writes and copies; the table had none of them, so the step failed with "Column 'NVCAMT' does not
-- belong to table".
ALTER TABLE [dbo].[EMPSERV] ADD [NVCAMT] FLOAT NULL
GO
ALTER TABLE [dbo].[EMPSERV] ADD [ANNUALINC] FLOAT NULL
GO
ALTER TABLE [dbo].[EMPSERV] ADD [AIPERCENT] FLOAT NULL
GO
ALTER TABLE [dbo].[EMPSERV] ADD [NVCPERCENT] FLOAT NULL
GO
ALTER TABLE [dbo].[EMPSERV] ADD [NVCACCUM] FLOAT NULL
GO
ALTER TABLE [dbo].[EMPSERV] ADD [NVCMAX] FLOAT NULL
GO
ALTER TABLE [dbo].[EMPSERV] ADD [SVC] FLOAT NULL
GO
ALTER TABLE [dbo].[EMPSERV] ADD [SVCTOTAL] FLOAT NULL
GO
ALTER TABLE [dbo].[EMPSERV] ADD [LAST_SALARY] FLOAT NULL
GO
ALTER TABLE [dbo].[EMPSERV] ADD [LAST_INCREMENT] FLOAT NULL
GO
ALTER TABLE [dbo].[EMPSERV] ADD [PROFESSION_CODE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMPSERV] ADD [JOB_BAND_CODE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMPSERV] ADD [OLD_PROFESSION_CODE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMPSERV] ADD [OLD_JOB_BAND_CODE] NVARCHAR(255) NULL
GO

-- The employee's service records of a year (EMPSERV), rebuilt after his re-activation (PayrollSetup/ActivateEmployee,
-- Adapter/UtilityPayRoll.IniEmpServ, EMSGlobal.GenerateAdvanceYear): for each month of @STARTYEAR from his hire on,
-- his latest career record (EMP_PROS) paid by the month's end, with his status (TD once terminated), age and length
-- of service at the month (as UtilityPayRoll.UpdateServiceYearAndMonth counts it) and his hire date; the month's
-- earlier record is replaced.
CREATE PROCEDURE [dbo].[SP_INSERT_EMPLOYEES_EMPSERV_CONV_PER]
    @EMP_NO NVARCHAR(255),
    @STARTYEAR NVARCHAR(4)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @MONTH INT = 1
    DECLARE @PERIOD NVARCHAR(6)
    DECLARE @FIRSTDAY DATETIME
    DECLARE @LASTDAY DATETIME
    WHILE @MONTH <= 12
    BEGIN
        SET @PERIOD = @STARTYEAR + RIGHT('0' + CAST(@MONTH AS VARCHAR(2)), 2)
        SET @FIRSTDAY = CAST(@PERIOD + '01' AS DATETIME)
        SET @LASTDAY = DATEADD(day, -1, DATEADD(month, 1, @FIRSTDAY))
        DELETE FROM EMPSERV WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD
        INSERT INTO EMPSERV (EMP_NO, PERIOD, NEW_SALARY, OLD_SALARY, INCREMENT_SALARY, EFFECTIVE_DATE, PAYMENT_DATE, COST_CENTRE,
            SECTION, CATEGORY, DIVISION, DEPARTMENT, OCCUPATION, COMPANY, GROSS_WAGE, GRADE, JOB_GRADE, CODE, JOBLEVEL,
            EMP_STATUS, RESIGN_CREATION_DATE, NEWHIRE_CREATION_DATE, AGE, LEN_OF_SVS_YRS, LEN_OF_SVS_MTH)
        SELECT TOP 1 E.EMP_NO, @PERIOD, P.NEW_SALARY, P.OLD_SALARY, P.INCREMENT_AMT, P.PROGRESSION_DATE, P.PAY_EFFECTIVE_DATE,
            P.COST_CENTRE, P.SECTION, P.CATEGORY, P.DIVISION, P.DEPARTMENT, P.OCCUPATION, P.COMPANYCODE, P.GROSS_WAGE, P.GRADE,
            P.JOBGRADE, P.CODE, P.JOBLEVEL,
            CASE WHEN E.TERMINATION_DATE IS NOT NULL AND E.TERMINATION_DATE <= @LASTDAY THEN 'TD' ELSE 'AC' END,
            CASE WHEN E.TERMINATION_DATE IS NOT NULL AND E.TERMINATION_DATE <= @LASTDAY THEN E.TERMINATION_DATE ELSE NULL END,
            ISNULL(E.ORI_HIRED_DATE, E.HIRED_DATE),
            CASE WHEN E.DOB IS NULL THEN '0' ELSE CAST(CAST(DATEDIFF(month, E.DOB, @FIRSTDAY) / 12.0 AS DECIMAL(10, 2)) AS NVARCHAR(20)) END,
            CAST(CASE WHEN DATEDIFF(month, E.HIRED_DATE, @FIRSTDAY) % 12 = 11 THEN DATEDIFF(month, E.HIRED_DATE, @FIRSTDAY) / 12 + 1
                      ELSE DATEDIFF(month, E.HIRED_DATE, @FIRSTDAY) / 12 END AS NVARCHAR(10)),
            CASE WHEN DATEDIFF(month, E.HIRED_DATE, @FIRSTDAY) % 12 = 11 THEN ''
                 ELSE CAST(DATEDIFF(month, E.HIRED_DATE, @FIRSTDAY) % 12 + 1 AS NVARCHAR(10)) END
        FROM EMPLOYEE E INNER JOIN EMP_PROS P ON P.EMP_NO = E.EMP_NO
        WHERE E.EMP_NO = @EMP_NO AND E.HIRED_DATE <= @LASTDAY AND P.PAY_EFFECTIVE_DATE <= @LASTDAY
        ORDER BY P.PAY_EFFECTIVE_DATE DESC, P.CAREERID DESC
        SET @MONTH = @MONTH + 1
    END
END
GO

-- The employees' cost centre split of the new year (IniEmployeeCostCentreAllocation, the older new year page when no
-- employee query is set; EMSGlobal.GenerateAdvanceYear): the year @TOYEAR's rows are replaced by each employee's
-- split of December of @FROMYEAR, for each month of @TOYEAR, for the employees still paid after @FROMYEAR (as
-- EmployeeCostCentreDAL.GetCostCenterByEndPeriod picks them); returns the number of rows the year then holds.
CREATE PROCEDURE [dbo].[s_initialize_costctr]
    @FROMYEAR INT,
    @TOYEAR INT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @FROM NVARCHAR(4) = CAST(@FROMYEAR AS NVARCHAR(4))
    DECLARE @TO NVARCHAR(4) = CAST(@TOYEAR AS NVARCHAR(4))
    DECLARE @MONTH INT = 1
    DELETE FROM COSTCTR WHERE PERIOD BETWEEN @TO + '01' AND @TO + '12'
    WHILE @MONTH <= 12
    BEGIN
        INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, DEPARTMENT, CATEGORY, CLASSIFICATION, DIVISION, SECTION,
            OCCUPATION, COMPANY, MAN_DAYS, [PERCENT])
        SELECT C.EMPCODE, @TO + RIGHT('0' + CAST(@MONTH AS VARCHAR(2)), 2), C.D_PERCENT, C.COST_CENTRE, C.DEPARTMENT, C.CATEGORY,
            C.CLASSIFICATION, C.DIVISION, C.SECTION, C.OCCUPATION, C.COMPANY, C.MAN_DAYS, C.[PERCENT]
        FROM COSTCTR C INNER JOIN EMPLOYEE E ON E.EMP_NO = C.EMPCODE
        WHERE C.PERIOD = @FROM + '12'
          AND (E.LAST_PAYMENT_DATE IS NULL OR E.LAST_PAYMENT_DATE = '19000101' OR YEAR(E.LAST_PAYMENT_DATE) > @FROMYEAR)
        SET @MONTH = @MONTH + 1
    END
    SELECT CAST(COUNT(*) AS INT) FROM COSTCTR WHERE PERIOD BETWEEN @TO + '01' AND @TO + '12'
END
GO

-- The employee calendar's day status, supervisor and location (Utility/InitializeNewYear's employee calendar step
-- keeps them from the employee's existing calendar days and bulk-copies its rows into EMP_CLD by these names).
ALTER TABLE [dbo].[EMP_CLD] ADD [STATUS] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMP_CLD] ADD [SUP1] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMP_CLD] ADD [LOCATION] NVARCHAR(255) NULL
GO
