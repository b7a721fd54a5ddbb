-- The payslip pages (019 Reports/rptPayslip, the payslip builder Reports/PaySlip): the work tables the
-- builder fills for each run and the procedures it calls (PaySlip.PrepareData), and the settings of the
-- payslip e-mail (N_EmailPayslip: the mail server's port and the sender, E_SETUP0).

-- Each employee's bank, cheque or cash payment of the run (EMP_NO, EMP_NAME, BANK_AC_NO, BANK_ID, AMOUNT).
CREATE TABLE [dbo].[TMP_BANK_RPT] (
    [EMP_NO] NVARCHAR(255) NULL,
    [EMP_NAME] NVARCHAR(255) NULL,
    [BANK_AC_NO] NVARCHAR(255) NULL,
    [BANK_ID] NVARCHAR(255) NULL,
    [AMOUNT] FLOAT NULL
)
GO

-- Each employee's payment modes of the run (EMP_NO, the modes).
CREATE TABLE [dbo].[PAYSLIP_PAYMENTMODE] (
    [EMP_NO] NVARCHAR(255) NULL,
    [PAYMENT_MODE] NVARCHAR(255) NULL
)
GO

-- The lines of the previous run are cleared before a run.
CREATE PROCEDURE [dbo].[TRUNCATE_PAYSLIP_PAYSLIP_CYB]
AS
BEGIN
    DELETE FROM PAYSLIP
    DELETE FROM PAYSLIP_CYB
END
GO

-- The overtime lines (TYPE1 'B') of one employee's payslip: @QUERYC is the run's cycle condition,
-- @QUERYZEROPAY leaves out zero amounts, @DECIMALPLACES the rounding of the rate.
CREATE PROCEDURE [dbo].[SP_PAYSLIP_INSERT_OT]
    @COMPANY NVARCHAR(50),
    @EMPCODE NVARCHAR(50),
    @PERIOD NVARCHAR(6),
    @QUERYC NVARCHAR(MAX),
    @PROFILE NVARCHAR(50),
    @Encrypt BIT,
    @QUERYZEROPAY NVARCHAR(MAX),
    @DECIMALPLACES NVARCHAR(2)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, HOURS, DESC1, RATE1, AMT1, TYPE1, ITEMTYPE1) '
        + N'SELECT ''USER'', P_HTRX.PERIOD, P_HTRX.CYCLE, P_HTRX.EMPCODE, P_HTRX.FREQUENCY, P_HTRX.PAYCODE, '
        + N'ROUND(P_HTRX.RATE, ' + @DECIMALPLACES + N'), P_HTRX.AMT_EE, ''B'', ''OT'' FROM P_HTRX '
        + N'WHERE P_HTRX.TRANSTYPE = ''OT'' AND P_HTRX.PERIOD = @PERIOD AND P_HTRX.EMPCODE = @EMPCODE '
        + N'AND (@COMPANY = '''' OR P_HTRX.COMPANY = @COMPANY) AND (P_HTRX.TRIAL_RUN <> ''T'' OR P_HTRX.TRIAL_RUN IS NULL) AND '
        + @QUERYC + N' ' + @QUERYZEROPAY
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6), @EMPCODE NVARCHAR(50), @COMPANY NVARCHAR(50)', @PERIOD, @EMPCODE, @COMPANY
END
GO

-- The allowance lines (TYPE1 'C') of one employee's payslip, each described by its allowance of the year:
-- @SUMALLOW_AMT/@SUMALLOW_RATE are the amount and rate expressions, summed per allowance or (with
-- @GROUPBY naming them) one line per amount; @EXCLUDEBIK leaves out benefits in kind.
CREATE PROCEDURE [dbo].[SP_PAYSLIP_INSERT_ALLW]
    @COMPANY NVARCHAR(50),
    @EMPCODE NVARCHAR(50),
    @PERIOD NVARCHAR(6),
    @QUERYC NVARCHAR(MAX),
    @EXCLUDEBIK NVARCHAR(MAX),
    @PRINTCPFTYPE BIT,
    @Encrypt BIT,
    @QUERYZEROPAY NVARCHAR(MAX),
    @DECIMALPLACES NVARCHAR(2),
    @SUMALLOW_AMT NVARCHAR(MAX),
    @SUMALLOW_RATE NVARCHAR(MAX),
    @GROUPBY NVARCHAR(MAX)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DESC1, RATE1, AMT1, TYPE1, ITEMTYPE1) '
        + N'SELECT ''USER'', P_HTRX.PERIOD, P_HTRX.CYCLE, P_HTRX.EMPCODE, ALLOWNCE.[DESC], ' + @SUMALLOW_RATE + N', '
        + N'ROUND(' + @SUMALLOW_AMT + N', ' + @DECIMALPLACES + N'), ''C'', ''ALLOW'' FROM P_HTRX '
        + N'INNER JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P_HTRX.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(P_HTRX.PERIOD, 4) '
        + N'WHERE P_HTRX.TRANSTYPE = ''ALLOW'' AND P_HTRX.PERIOD = @PERIOD AND P_HTRX.EMPCODE = @EMPCODE '
        + N'AND (@COMPANY = '''' OR P_HTRX.COMPANY = @COMPANY) AND (P_HTRX.TRIAL_RUN <> ''T'' OR P_HTRX.TRIAL_RUN IS NULL) AND '
        + @QUERYC + N' ' + @QUERYZEROPAY + N' ' + @EXCLUDEBIK
        + N'GROUP BY P_HTRX.PERIOD, P_HTRX.CYCLE, P_HTRX.EMPCODE, ALLOWNCE.[DESC]'
        + CASE WHEN @GROUPBY = N';' THEN N'' ELSE N', ' + @GROUPBY END
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6), @EMPCODE NVARCHAR(50), @COMPANY NVARCHAR(50)', @PERIOD, @EMPCODE, @COMPANY
END
GO

-- Numbers the pages of each employee's payslip lines, @NoOfRecords lines a page (PAGE), and marks each
-- employee's last page (LASTPAGE).
CREATE PROCEDURE [dbo].[PayslipSetPagingRecords]
    @NoOfRecords INT
AS
BEGIN
    UPDATE PAYSLIP SET [PAGE] = (SELECT COUNT(*) FROM PAYSLIP X WHERE X.EMP_NO = PAYSLIP.EMP_NO AND X.ID < PAYSLIP.ID) / @NoOfRecords + 1
    UPDATE PAYSLIP SET [LASTPAGE] = (SELECT MAX(X.[PAGE]) FROM PAYSLIP X WHERE X.EMP_NO = PAYSLIP.EMP_NO)
END
GO

-- RPS00001: an employee of company DEMO paid in period 202601 (cycle E: basic pay, a transport allowance and
-- CPF), with an e-mail address and a payslip password: the one whose payslip the payslip page shows,
-- keeps as an e-payslip and e-mails.
INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, EMAIL_AC_NO, E_PASS)
VALUES ('RPS00001', 'TAY PEI SHAN', 'S', '2020-02-01', 'DEMO', 'DEMO', 'S7654321A', 'SING', '1', '1990-04-21', 'F', 'rps00001@demo.example', 'S7654321A')
GO
INSERT INTO EMPMISC (EMP_NO) VALUES ('RPS00001')
INSERT INTO EMPLOYMT (EMP_NO, TENURE_SERV, EFFECTIVE_DATE) VALUES ('RPS00001', 'PERM', '2020-02-01')
GO
INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, OCCUPATION, CATEGORY, NEW_SALARY, OLD_SALARY, DEPARTMENT, COST_CENTRE) VALUES ('RPS00001', '202601', 'DEMO', 'CLERK', 'LOCAL', 3200, 3200, 'NONE', 'NONE')
GO
INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC]) VALUES ('TRANSPRT', '2026', 'TRANSPORT ALLOWANCE')
GO
INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY) VALUES ('202601', 'E', 'RPS00001', 'BASIC', '', 3200, 0, 0, 1, 'DEMO')
GO
INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY) VALUES ('202601', 'E', 'RPS00001', 'TRANSPRT', 'ALLOW', 150, 0, 150, 1, 'DEMO')
GO
INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY) VALUES ('202601', 'E', 'RPS00001', 'CPFEMP', '', -670, 578.2, 0, 0, 'DEMO')
GO
INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY) VALUES ('202601', 'E', 'RPS00001', 'NETT_WAGE', '', 2680, 0, 0, 0, 'DEMO')
GO
-- Her period's year-to-date row, as the pay run's CPF step writes it (YTDEMPL): her CPF wages and contributions, which
-- the pay history API sends, and her group figures (basic, no group allowance or shift, the daily and hourly rates of
-- her pay group's 5 days a week and 2,288 hours a year), which the group report lists.
INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, GROSSWAGE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF, OWCPFEMPEE, OWCPFEMPER, AWCPFEMPEE, AWCPFEMPER, ACTUAL_AW_PAID,
    GRP_BASIC, GRP_ALLOWANCE, GRP_1_SHIFT, GRP_2_SHIFT, GRP_3_SHIFT, GRP_4_SHIFT, GRP_5_SHIFT, GRP_6_SHIFT, GRP_AVG_SHIFT, GRP_TOTAL, GRP_D_RATE, GRP_H_RATE)
VALUES ('RPS00001', '202601', 'E', 3350, 3350, 0, 670, 578.2, 670, 578.2, 0, 0, 0, 3200, 0, 0, 0, 0, 0, 0, 0, 0, 3200, 147.69, 16.78)
GO

-- The administrator group's rights on the payslip page's actions (rptPayslip.UserAccess: the children of
-- node 10000081): export PDF (100080), print (100081), payslip passwords (100082), generate e-payslips
-- (100083), the employee search (100084) and clear (100085).
INSERT INTO [dbo].[GROUP_PROFILE_DETAILS] ([GROUP_ID], [PROFILE_ID], [NODE_ID], [PARENT_ID], [ORDER_NO], [WORD], [ALLOW_ADD], [ALLOW_EDIT], [ALLOW_VIEW], [ALLOW_DELETE]) VALUES (N'ADMIN', N'DEFAULT', 100080, 10000081, 1, N'Export PDF', N'T', N'T', N'T', N'T')
INSERT INTO [dbo].[GROUP_PROFILE_DETAILS] ([GROUP_ID], [PROFILE_ID], [NODE_ID], [PARENT_ID], [ORDER_NO], [WORD], [ALLOW_ADD], [ALLOW_EDIT], [ALLOW_VIEW], [ALLOW_DELETE]) VALUES (N'ADMIN', N'DEFAULT', 100081, 10000081, 2, N'Print Payslip', N'T', N'T', N'T', N'T')
INSERT INTO [dbo].[GROUP_PROFILE_DETAILS] ([GROUP_ID], [PROFILE_ID], [NODE_ID], [PARENT_ID], [ORDER_NO], [WORD], [ALLOW_ADD], [ALLOW_EDIT], [ALLOW_VIEW], [ALLOW_DELETE]) VALUES (N'ADMIN', N'DEFAULT', 100082, 10000081, 3, N'Payslip Password', N'T', N'T', N'T', N'T')
INSERT INTO [dbo].[GROUP_PROFILE_DETAILS] ([GROUP_ID], [PROFILE_ID], [NODE_ID], [PARENT_ID], [ORDER_NO], [WORD], [ALLOW_ADD], [ALLOW_EDIT], [ALLOW_VIEW], [ALLOW_DELETE]) VALUES (N'ADMIN', N'DEFAULT', 100083, 10000081, 4, N'Generate E-Payslip', N'T', N'T', N'T', N'T')
INSERT INTO [dbo].[GROUP_PROFILE_DETAILS] ([GROUP_ID], [PROFILE_ID], [NODE_ID], [PARENT_ID], [ORDER_NO], [WORD], [ALLOW_ADD], [ALLOW_EDIT], [ALLOW_VIEW], [ALLOW_DELETE]) VALUES (N'ADMIN', N'DEFAULT', 100084, 10000081, 5, N'Employee Search', N'T', N'T', N'T', N'T')
INSERT INTO [dbo].[GROUP_PROFILE_DETAILS] ([GROUP_ID], [PROFILE_ID], [NODE_ID], [PARENT_ID], [ORDER_NO], [WORD], [ALLOW_ADD], [ALLOW_EDIT], [ALLOW_VIEW], [ALLOW_DELETE]) VALUES (N'ADMIN', N'DEFAULT', 100085, 10000081, 6, N'Clear', N'T', N'T', N'T', N'T')
GO

-- The payslip e-mail: the mail server's port (category System, read into the session at sign-in; the server
-- itself is web.config's SMTPServer) and the sender.
INSERT INTO E_SETUP0 ([PARAM], [VALUE], [CATEGORY]) VALUES ('smtp_port', '2525', 'System')
INSERT INTO E_SETUP0 ([PARAM], [VALUE], [CATEGORY]) VALUES ('mail_sender', 'payroll@demo.example', 'ePayroll')
GO

-- FLEXREPORT.ADD_DATE holds text: the pages write DateTime.Now.ToString() in the site's culture (en-SG,
-- "13/12/2026 9:10:27 PM": the mail merge's standard template, the saved flex reports) and the saved-report
-- list reads left(ADD_DATE,16).
ALTER TABLE [dbo].[FLEXREPORT] DROP COLUMN [ADD_DATE]
GO
ALTER TABLE [dbo].[FLEXREPORT] ADD [ADD_DATE] NVARCHAR(255) NULL
GO

-- MMG00001: an employee of company DEMO in service in period 202601 with a career record (the mail merge
-- lists the employees of the period with their latest EMP_PROS row), an e-mail address and a PDF password:
-- the one the mail merge letter is previewed for and e-mailed to.
INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, EMAIL_AC_NO, E_PASS)
VALUES ('MMG00001', 'LIM MEI LING', 'S', '2021-03-01', 'DEMO', 'DEMO', 'S8123456B', 'SING', '1', '1988-07-14', 'F', 'mmg00001@demo.example', 'S8123456B')
GO
INSERT INTO EMPMISC (EMP_NO) VALUES ('MMG00001')
INSERT INTO EMPLOYMT (EMP_NO, TENURE_SERV, EFFECTIVE_DATE) VALUES ('MMG00001', 'PERM', '2021-03-01')
GO
INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, OCCUPATION, CATEGORY, NEW_SALARY, OLD_SALARY, DEPARTMENT, COST_CENTRE) VALUES ('MMG00001', '202601', 'DEMO', 'CLERK', 'LOCAL', 2800, 2800, 'NONE', 'NONE')
GO
INSERT INTO EMP_PROS (EMP_NO, CAREERID, PAY_EFFECTIVE_DATE, CATEGORY, DEPARTMENT, COST_CENTRE, NEW_SALARY) VALUES ('MMG00001', 1, '2021-03-01', 'LOCAL', 'NONE', 'NONE', 2800)
GO

-- The report writer (Query/ReportWriterIndexNew): the employee columns its column list
-- offers (REPORTCODE_M of code type EMP: the employee's number and name), and one shared report, EMPLOYEE
-- LIST, of those two columns; the page opens on the first report of the list. The older report writer
-- (Query/ReportWriterIndex) lists a table's columns of the company's country (COUNTRY, SG unless Malaysia/Indonesia).
INSERT INTO REPORTCODE_M (ID, CODE, CODETYPE, ISUSING, HEADER, DESCRIPTION, DATATYPE, TABLENAME, COUNTRY) VALUES (9101, 'EMP_NO', 'EMP', '1', 'Employee No', 'Employee number', 'NVARCHAR', 'EMPLOYEE', 'SG')
INSERT INTO REPORTCODE_M (ID, CODE, CODETYPE, ISUSING, HEADER, DESCRIPTION, DATATYPE, TABLENAME, COUNTRY) VALUES (9102, 'EMP_NAME', 'EMP', '1', 'Employee Name', 'Employee name', 'NVARCHAR', 'EMPLOYEE', 'SG')
GO
INSERT INTO REPORTMAIN (REPORTID, REPORTNAME, REPORTTYPE, SELECTION, USERID, ISSHARED, REPORTDESCR) VALUES ('1', 'EMPLOYEE LIST', 'T', '', 'ADMIN', '1', 'Employees and their names')
GO
INSERT INTO REPORTDETAIL (REPORTID, FIELDID, COLUMNNAME, DELFLAG, TABLENAME, CODEFLAG, FIELDTYPE, COLUMNDESCR, HEADER, WIDTH) VALUES ('1', '1', 'EMP_NO', '0', 'EMPLOYEE', '0', 'NVARCHAR', 'Employee number', 'Employee No', 10)
INSERT INTO REPORTDETAIL (REPORTID, FIELDID, COLUMNNAME, DELFLAG, TABLENAME, CODEFLAG, FIELDTYPE, COLUMNDESCR, HEADER, WIDTH) VALUES ('1', '2', 'EMP_NAME', '0', 'EMPLOYEE', '0', 'NVARCHAR', 'Employee name', 'Employee Name', 40)
GO

-- The employee main information report (Report/WebRptEmployeeMainInfo, csWebRptEmployeeMainInfo): the spouse's
-- working status (FAMILY) and NRIC and tax number (EMPLOYEE) it lists.
ALTER TABLE [dbo].[FAMILY] ADD [WORKING_STATUS] NVARCHAR(50) NULL
GO
ALTER TABLE [dbo].[EMPLOYEE] ADD [SPOUSE_NEW_IC] NVARCHAR(50) NULL
GO
ALTER TABLE [dbo].[EMPLOYEE] ADD [SPOUSE_INCOME_TAX] NVARCHAR(50) NULL
GO

-- The labour market survey (Report/WebRptLabourSurvey, csWebRptLabourSurvey.LoadData): an employee's annual
-- leave entitlement in days as at a date, which its part 4 counts the employees by (6 days or less, 7 to 14,
-- 15 to 21, more than 21): the full-year entitlement (TXTOTAL) of his latest EMP_LVTX row of the annual leave
-- code (PAYPARA1.ANNUALCODE, else ANNU as the leave reports name it) in that date's year, up to that month;
-- 0 where he has none. The hire date the caller passes is not needed: the row holds the entitlement earned.
CREATE FUNCTION [dbo].[udf_GetAlloc_Lv] (@HiredDate DATETIME, @DateAt DATETIME, @EmpNo NVARCHAR(255))
RETURNS FLOAT
AS
BEGIN
    DECLARE @LeaveCode NVARCHAR(255) = (SELECT TOP 1 ANNUALCODE FROM PAYPARA1)
    IF ISNULL(@LeaveCode, N'') = N''
        SET @LeaveCode = N'ANNU'
    DECLARE @Days FLOAT = (SELECT TOP 1 TXTOTAL FROM EMP_LVTX
        WHERE EMPCODE = @EmpNo AND LEAVE_CODE = @LeaveCode AND [YEAR] = CAST(YEAR(@DateAt) AS NVARCHAR(4))
          AND CAST([MONTH] AS INT) <= MONTH(@DateAt)
        ORDER BY CAST([MONTH] AS INT) DESC)
    RETURN ISNULL(@Days, 0)
END
GO
-- The data-item mapping (Report/DataItems): the code's data-item value, which the page saves and lists
-- (CodeDAL.LoadCodeForDataItem/UpdateApyMsgbyIDForDataItem) and 008's ADTReportHelper reads for the
-- automated data transfer; a premise-type mapping keeps its three parts joined by ':;;:'.
ALTER TABLE [dbo].[CODE] ADD [MAPCODE_DATAITEM] NVARCHAR(255) NULL
GO

-- The automated data transfer of the data items page (008 ADTReportHelper.LoadEmployee/LoadEmploymt): the
-- identity type of the foreign worker levy class, an occupation's main duty (the data items page's
-- OCCUPATION - MAIN DUTY mapping, txtMapCode_Extra1) and whether an employment is a re-hire.
ALTER TABLE [dbo].[FW_LEVY] ADD [ID_TYPE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[CODE] ADD [MAPCODE_EXTRA1] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMPLOYMT] ADD [RE_HIRED] NVARCHAR(255) NULL
GO

-- Whether an allowance counts in the OED gross wage ('T') or is taken out of it ('F'), which the automated
-- data transfer (008 ADTReportHelper.LoadPhtrx) reads beside IS_GROSS.
ALTER TABLE [dbo].[ALLOWNCE] ADD [IS_OED_GROSSWAGE] NVARCHAR(255) NULL
GO

-- The number of days in the month of a date (ReportFlexAdapter.GetDaysInMonth: the last day of the login period,
-- up to which the career progression and employee data reports list the employees hired; without it the
-- adapter took 28).
CREATE FUNCTION [dbo].[udf_getDaysInMonth] (@Date DATETIME)
RETURNS INT
AS
BEGIN
    RETURN DAY(DATEADD(d, -1, DATEADD(m, DATEDIFF(m, 0, @Date) + 1, 0)))
END
GO

-- The approval columns that ReportWriterAdapter.CreateCFG_APPROVAL_MAIN_VIEW's view reads of CFG_APPROVAL besides
-- MODULE/FLOW/SUP_NO/EMP_NO: the approval category, the approver's level and his stand-in level (both converted
-- to varchar(2) in the column name).
ALTER TABLE [dbo].[CFG_APPROVAL] ADD [CATEGORY] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[CFG_APPROVAL] ADD [LEVEL] INT NULL
GO
ALTER TABLE [dbo].[CFG_APPROVAL] ADD [STANDIN_LEVEL] INT NULL
GO

-- The report writer's approval table (ReportWriterIndex, table "CFG APPROVAL", field type CFGAP): after
-- ReportWriterAdapter.CreateCFG_APPROVAL_MAIN_VIEW has (re)made CFG_APPROVAL_MAIN_VIEW (one row per approver of an
-- employee: EMP_NO, SUP_NO and the approver's column name, e.g. LV_APPROVER1), CFG_APPROVAL_PROC makes
-- CFG_APPROVAL_VIEW of it: one row per employee (EMP_NO), one column per column name holding the approver (SUP_NO),
-- which the report's SQL joins on EMPLOYEE.EMP_NO and reads as CFG_APPROVAL_VIEW.[column].
CREATE PROCEDURE [dbo].[CFG_APPROVAL_PROC]
AS
BEGIN
    DECLARE @COLS NVARCHAR(MAX) = ''
    DECLARE @NAME NVARCHAR(255)
    DECLARE @SQL NVARCHAR(MAX)
    DECLARE names CURSOR LOCAL FOR
        SELECT DISTINCT COLUMNNAME FROM CFG_APPROVAL_MAIN_VIEW WHERE COLUMNNAME <> '' ORDER BY COLUMNNAME
    OPEN names
    FETCH NEXT FROM names INTO @NAME
    WHILE @@FETCH_STATUS = 0
    BEGIN
        SET @COLS = @COLS + ', MAX(CASE WHEN COLUMNNAME = ''' + REPLACE(@NAME, '''', '''''') + ''' THEN SUP_NO END) AS [' + @NAME + ']'
        FETCH NEXT FROM names INTO @NAME
    END
    CLOSE names
    DEALLOCATE names
    IF EXISTS (SELECT * FROM sys.views WHERE name = 'CFG_APPROVAL_VIEW')
        EXEC sp_executesql N'DROP VIEW [CFG_APPROVAL_VIEW]'
    SET @SQL = N'CREATE VIEW [CFG_APPROVAL_VIEW] AS SELECT EMP_NO' + @COLS + N' FROM CFG_APPROVAL_MAIN_VIEW GROUP BY EMP_NO'
    EXEC sp_executesql @SQL
END
GO

-- Keeps the report writer's CFGAP column list (REPORTCODE_M of the country) in step with CFG_APPROVAL_VIEW's
-- approver columns: codes whose column is gone are removed, new columns are added (header and description the
-- column name, in use). @YEAR is passed by the caller and not needed for this.
CREATE PROCEDURE [dbo].[SP_REFRESH_REPORTCODE_CFG_APPROVAL]
    @COUNTRY NVARCHAR(10),
    @YEAR NVARCHAR(10)
AS
BEGIN
    DELETE FROM REPORTCODE_M WHERE CODETYPE = 'CFGAP' AND COUNTRY = @COUNTRY
        AND CODE NOT IN (SELECT DISTINCT COLUMNNAME FROM CFG_APPROVAL_MAIN_VIEW WHERE COLUMNNAME <> '')
    DECLARE @NAME NVARCHAR(255)
    DECLARE @ID INT
    DECLARE names CURSOR LOCAL FOR
        SELECT DISTINCT COLUMNNAME FROM CFG_APPROVAL_MAIN_VIEW WHERE COLUMNNAME <> ''
            AND COLUMNNAME NOT IN (SELECT CODE FROM REPORTCODE_M WHERE CODETYPE = 'CFGAP' AND COUNTRY = @COUNTRY)
    OPEN names
    FETCH NEXT FROM names INTO @NAME
    WHILE @@FETCH_STATUS = 0
    BEGIN
        SELECT @ID = ISNULL(MAX(ID), 0) + 1 FROM REPORTCODE_M
        INSERT INTO REPORTCODE_M (ID, CODE, CODETYPE, ISUSING, HEADER, DESCRIPTION, DATATYPE, TABLENAME, COUNTRY)
            VALUES (@ID, @NAME, 'CFGAP', '1', @NAME, @NAME, 'NVARCHAR', 'CFG_APPROVAL_VIEW', @COUNTRY)
        FETCH NEXT FROM names INTO @NAME
    END
    CLOSE names
    DEALLOCATE names
END
GO
