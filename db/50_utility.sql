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
