-- ReportFlex report pages (019 src/ReportFlex, but Malaysia and Indonesia).

-- P_HTRX_PRE: the pay transactions of a period before the payroll run posts them, as the payroll checklist report
-- (ChecklistPayrollAdapter.getData) lists them per employee: pay code, department, cost centre, quantity, rate,
-- amount, currency and the dates they cover.
CREATE TABLE [dbo].[P_HTRX_PRE] (
    [EMPNO] NVARCHAR(255) NULL,
    [PERIOD] NVARCHAR(255) NULL,
    [PAYCODE] NVARCHAR(255) NULL,
    [DEPARTMENT] NVARCHAR(255) NULL,
    [COSTCENTRE] NVARCHAR(255) NULL,
    [QTY] FLOAT NULL,
    [RATE] FLOAT NULL,
    [AMT] FLOAT NULL,
    [CURRENCY] NVARCHAR(255) NULL,
    [STARTDATE] DATETIME NULL,
    [ENDDATE] DATETIME NULL
)
GO

-- CUSTOMIZED_CODE: a report's own flags on the codes of a category (the MELRARA FTE report copies the leave codes,
-- CATEGORY 'LEA', with MAPCODE1 'T' for a leave counted in the report, and reads and updates them).
CREATE TABLE [dbo].[CUSTOMIZED_CODE] (
    [CODE] NVARCHAR(255) NULL,
    [CATEGORY] NVARCHAR(255) NULL,
    [DESCR] NVARCHAR(255) NULL,
    [MAPCODE1] NVARCHAR(255) NULL,
    [MAPCODE2] NVARCHAR(255) NULL
)
GO

-- GET_ETS_PEAK_INCENTIVES_HEADER (PHtrxDAL.LoadETSTemplateHeader, ReportBAL.ETSTemplateHeader): the heading lines of
-- a report template of the given type ('S' for the standard reports: demographic, pay journal, working hours),
-- which the pages add to the report data as its table Header.
CREATE TABLE [dbo].[ETS_PEAK_INCENTIVES_HEADER] (
    [TYPE] NVARCHAR(10) NULL,
    [HEADER] NVARCHAR(255) NULL
)
GO

CREATE PROCEDURE [dbo].[GET_ETS_PEAK_INCENTIVES_HEADER]
    @TYPE NVARCHAR(10)
AS
BEGIN
    SELECT [HEADER] FROM ETS_PEAK_INCENTIVES_HEADER WHERE [TYPE] = @TYPE
END
GO

-- SP_Get_Demographic (PHtrxDAL.LoadDemographicReport, ReportFlex/DemographicReport): each employee paid in the
-- period's chosen cycles (@CYCLE is the page's in-list, E','M for the full month) with his personal particulars and
-- where he works; @DEPFROMTO ... @COMPANY are the page's in-lists of the chosen codes (an employee without the code
-- is kept), @XQuery/@UQuery the user's employee queries, @ORDERBY the column the rows are sorted by.
CREATE PROCEDURE [dbo].[SP_Get_Demographic]
    @Period NVARCHAR(6),
    @CYCLE NVARCHAR(200),
    @XQuery NVARCHAR(MAX),
    @UQuery NVARCHAR(MAX),
    @DEPFROMTO NVARCHAR(MAX),
    @CSTFROMTO NVARCHAR(MAX),
    @DIVFROMTO NVARCHAR(MAX),
    @SECFROMTO NVARCHAR(MAX),
    @CATFROMTO NVARCHAR(MAX),
    @OCUFROMTO NVARCHAR(MAX),
    @COMPANY NVARCHAR(MAX),
    @ORDERBY NVARCHAR(100)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.SEX, EMPLOYEE.DOB, '
        + N'DATEDIFF(YEAR, EMPLOYEE.DOB, GETDATE()) AS AGE, EMPLOYEE.MARITAL_STATUS, EMPLOYEE.RACE_CODE, '
        + N'EMPLOYEE.NATIONAL_CODE, EMPLOYEE.RELIGION_CODE, EMPLOYEE.CITIZEN_CODE, EMPLOYEE.HIRED_DATE, '
        + N'P.COMPANY, P.DEPARTMENT, P.COSTCENTER, P.DIVISION, P.SECTION, P.CATEGORY, EMPSERV.OCCUPATION '
        + N'FROM (SELECT EMPCODE, MAX(COMPANY) COMPANY, MAX(DEPARTMENT) DEPARTMENT, MAX(COSTCENTER) COSTCENTER, '
        + N'MAX(DIVISION) DIVISION, MAX(SECTION) SECTION, MAX(CATEGORY) CATEGORY FROM P_HTRX '
        + N'WHERE PERIOD = @Period AND CYCLE IN (''' + @CYCLE + N''') AND (TRIAL_RUN <> ''T'' OR TRIAL_RUN IS NULL) '
        + N'GROUP BY EMPCODE) P '
        + N'JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'LEFT JOIN EMPSERV ON EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = @Period '
        + N'WHERE 1 = 1 '
        + CASE WHEN ISNULL(@DEPFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.DEPARTMENT, '''') IN ('''', ''' + @DEPFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CSTFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.COSTCENTER, '''') IN ('''', ''' + @CSTFROMTO + N''') ' END
        + CASE WHEN ISNULL(@DIVFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.DIVISION, '''') IN ('''', ''' + @DIVFROMTO + N''') ' END
        + CASE WHEN ISNULL(@SECFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.SECTION, '''') IN ('''', ''' + @SECFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CATFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.CATEGORY, '''') IN ('''', ''' + @CATFROMTO + N''') ' END
        + CASE WHEN ISNULL(@OCUFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPSERV.OCCUPATION, '''') IN ('''', ''' + @OCUFROMTO + N''') ' END
        + CASE WHEN ISNULL(@COMPANY, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.COMPANY, '''') IN ('''', ''' + @COMPANY + N''') ' END
        + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' ORDER BY ' + CASE WHEN ISNULL(@ORDERBY, N'') = N'' THEN N'EMPLOYEE.EMP_NO' ELSE N'EMPLOYEE.' + @ORDERBY END
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6)', @Period
END
GO

-- SP_Get_PayJournal (PHtrxDAL.LoadPayJournalReport, ReportFlex/PayJournalReport): the pay journal of the six
-- months up to the chosen period (@PERIOD6 to @Period): each pay item paid to each employee in the chosen cycle
-- (@SHOWENDCYCLEONLY: the page has put the end cycle in @CYCLE), with where he works; the code lists, queries and
-- order as SP_Get_Demographic takes them.
CREATE PROCEDURE [dbo].[SP_Get_PayJournal]
    @Period NVARCHAR(6),
    @CYCLE NVARCHAR(200),
    @XQuery NVARCHAR(MAX),
    @UQuery NVARCHAR(MAX),
    @DEPFROMTO NVARCHAR(MAX),
    @CSTFROMTO NVARCHAR(MAX),
    @DIVFROMTO NVARCHAR(MAX),
    @SECFROMTO NVARCHAR(MAX),
    @CATFROMTO NVARCHAR(MAX),
    @OCUFROMTO NVARCHAR(MAX),
    @COMPANY NVARCHAR(MAX),
    @ORDERBY NVARCHAR(100),
    @PERIOD6 NVARCHAR(6),
    @SHOWENDCYCLEONLY BIT
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT P.PERIOD, P.CYCLE, EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, P.COMPANY, P.DEPARTMENT, P.COSTCENTER, '
        + N'P.DIVISION, P.SECTION, P.CATEGORY, P.TRANSTYPE, P.PAYCODE, P.AMT_EE, P.AMT_ER '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'LEFT JOIN EMPSERV ON EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'WHERE P.PERIOD BETWEEN @PERIOD6 AND @Period AND P.CYCLE IN (''' + @CYCLE + N''') '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@DEPFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.DEPARTMENT, '''') IN ('''', ''' + @DEPFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CSTFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.COSTCENTER, '''') IN ('''', ''' + @CSTFROMTO + N''') ' END
        + CASE WHEN ISNULL(@DIVFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.DIVISION, '''') IN ('''', ''' + @DIVFROMTO + N''') ' END
        + CASE WHEN ISNULL(@SECFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.SECTION, '''') IN ('''', ''' + @SECFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CATFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.CATEGORY, '''') IN ('''', ''' + @CATFROMTO + N''') ' END
        + CASE WHEN ISNULL(@OCUFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPSERV.OCCUPATION, '''') IN ('''', ''' + @OCUFROMTO + N''') ' END
        + CASE WHEN ISNULL(@COMPANY, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.COMPANY, '''') IN ('''', ''' + @COMPANY + N''') ' END
        + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' ORDER BY ' + CASE WHEN ISNULL(@ORDERBY, N'') = N'' THEN N'EMPLOYEE.EMP_NO' ELSE N'EMPLOYEE.' + @ORDERBY END
        + N', P.PERIOD, P.TRANSTYPE, P.PAYCODE'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @PERIOD6 NVARCHAR(6)', @Period, @PERIOD6
END
GO

-- The rest-day pay setting of profile DEFAULT (PPARA_RD): the pay history report lists each employee's rest-day pay
-- under it and stops ("There is no data in [PPARA_RD] Table") while a Singapore or Malaysia profile has none.
-- The pay run reads its salary type (B: basic) and rate type (C: current month) for every employee.
INSERT INTO [dbo].[PPARA_RD] ([PROFILECODE], [RD_STATUS], [RESTDAY_TYPE], [RESTDAY_DESC], [RD_DESC], [RESTDAY_FUND], [RESTDAY_TAX], [FACTOR], [RESTDAY_SALARY_TYPE], [RESTDAY_RATE_TYPE])
VALUES (N'DEFAULT', 1, N'R', N'REST DAY', N'REST DAY', N'Y', N'Y', 1.5, N'B', N'C')
GO
-- The daily hours of pay type S (salaried) in profile DEFAULT (PPARA_DR), as the payroll parameter setup writes a pay
-- type's row (PayparaDayRateDAL.Insert; the misc parameter page edits the hours): the group report divides a salaried
-- employee's daily rate by them, and the pay run and the rate computations read them.
INSERT INTO [dbo].[PPARA_DR] ([PROFILECODE], [DAY_DESC], [DAILY_HOUR]) VALUES (N'DEFAULT', N'S', 8)
GO

-- ADMIN sees every wage: WAGE_QUERY 'N' (the value the user setup writes for "no", UserBAL's default for a blank
-- one). The sign-in hands it on as the hide-wage flag (EPayrollToken.SIsWageHIde), which the leave balance summary
-- (LeaveBalanceSummaryAdapter) turns into its HIDEWAGE column; the blank value of the start seed left none.
UPDATE [dbo].[USER_ACCESS_PROFILE] SET [WAGE_QUERY] = N'N' WHERE [USERID] = N'ADMIN' AND ISNULL([WAGE_QUERY], N'') = N''
GO
-- The payroll summary report's columns (report type TMS_P, which its own title setup writes): one title and the
-- plainest two columns, basic pay and nett pay. LoadTMSPayrollSummary builds its column list from them (each
-- column's pay code and header) and stopped with "Length cannot be less than zero" while there were none.
INSERT INTO [dbo].[REPORTMAIN] ([REPORTID], [REPORTNAME], [REPORTTYPE], [USERID], [ISSHARED], [REPORTDESCR], [SEQUENCE], [QUERYSTRING])
VALUES (N'2', N'Payroll', N'TMS_P', N'ADMIN', N'0', N'Payroll Summary Report', 1, N'PAY')
GO
INSERT INTO [dbo].[REPORTDETAIL] ([REPORTID], [FIELDID], [COLUMNNAME], [HEADER], [USERID]) VALUES (N'2', N'1', N'BASIC', N'BASIC PAY', N'ADMIN')
GO
INSERT INTO [dbo].[REPORTDETAIL] ([REPORTID], [FIELDID], [COLUMNNAME], [HEADER], [USERID]) VALUES (N'2', N'2', N'NETT WAGE', N'NETT PAY', N'ADMIN')
GO

-- The salary reconciliation report (SalaryReconciliationAdapter, standard and landscape formats): each employee's
-- basic pay (P_HTRX BASIC, final runs) in the last and in the current period, one row per employee and period
-- (EMP_NO, EMP_NAME, PERIOD, AMOUNT1, DEPARTMENT_CODE, OCCUPATION_CODE, and PAY_TYPE: the landscape format shows
-- the current month's wage of pay types SE/SN), filtered by the session's hide-wage,
-- user and extra queries and ordered by @orderby. The rows are left in the table TEMP, which the caller drops.
CREATE PROCEDURE [dbo].[SalaryReconsilation_Select]
    @sLastPeriod NVARCHAR(6),
    @sCurrentPeriod NVARCHAR(6),
    @HideWage NVARCHAR(MAX),
    @WQuery NVARCHAR(MAX),
    @UQUERY NVARCHAR(MAX),
    @XQUERY NVARCHAR(MAX),
    @Encrypt NVARCHAR(10),
    @orderby NVARCHAR(50)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, P.PERIOD, SUM(ISNULL(P.AMT_EE, 0)) AS AMOUNT1, '
        + N'MAX(EMPLOYEE.DEPARTMENT_CODE) AS DEPARTMENT_CODE, MAX(EMPLOYEE.OCCUPATION_CODE) AS OCCUPATION_CODE, '
        + N'MAX(EMPLOYEE.PAY_TYPE) AS PAY_TYPE INTO TEMP '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'WHERE P.PERIOD IN (@sLastPeriod, @sCurrentPeriod) AND P.PAYCODE = ''BASIC'' '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@UQUERY, N'') + N' ' + ISNULL(@XQUERY, N'')
        + N' GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, P.PERIOD'
    EXEC sp_executesql @SQL, N'@sLastPeriod NVARCHAR(6), @sCurrentPeriod NVARCHAR(6)', @sLastPeriod, @sCurrentPeriod
    SET @SQL = N'SELECT * FROM TEMP ORDER BY '
        + CASE WHEN ISNULL(@orderby, N'') = N'Emp_Name' THEN N'EMP_NAME' ELSE N'EMP_NO' END + N', PERIOD'
    EXEC sp_executesql @SQL
END
GO

-- CODE.LEAVE_TYPE: the leave type a leave code (CATEGORY 'LEA') counts as (CHILDLVE, MATE, OIL, ...), which the
-- claimable leave report and the leave costing (LeaveCostBAL) select leave codes by.
ALTER TABLE [dbo].[CODE] ADD [LEAVE_TYPE] NVARCHAR(255) NULL
GO

-- The leave report pages (Leave/Leavebalance, LeaveAttendance, LeaveCosting) preselect the first and last leave code
-- (CODE category LEA) and department (category DEP) on opening, so they open only where one of each stands: the
-- plainest ones, annual leave (ANNU, the code the payroll run counts as annual leave) and a general department.
INSERT INTO [dbo].[CODE] ([CODE], [DESC], [CATEGORY], [ISACTIVE]) VALUES (N'ANNU', N'Annual Leave', N'LEA', 1)
INSERT INTO [dbo].[CODE] ([CODE], [DESC], [CATEGORY], [ISACTIVE]) VALUES (N'GEN', N'General', N'DEP', 1)
GO

-- SP_Get_TestimonialLetter (ReportFlex/TestimonialLetterReport, table dtMain): the employees of the company who left
-- in the chosen period, one letter each: number, name, identity number, occupation, and the hire and last days as
-- 'Mon dd, yyyy' (the page spells the month out); @XQUERY/@UQUERY are the user's employee queries, @ORDERBY the
-- column the letters are sorted by.
CREATE PROCEDURE [dbo].[SP_Get_TestimonialLetter]
    @PERIOD NVARCHAR(6),
    @ORDERBY NVARCHAR(100),
    @XQUERY NVARCHAR(MAX),
    @UQUERY NVARCHAR(MAX),
    @COMPANY NVARCHAR(50)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.NEW_IC, '
        + N'(SELECT TOP 1 C.[DESC] FROM CODE C WHERE C.CODE = EMPLOYEE.OCCUPATION_CODE AND C.CATEGORY = ''OCU'') AS OCCUPATION, '
        + N'CONVERT(NVARCHAR(12), EMPLOYEE.HIRED_DATE, 107) AS HIRED_DATE, '
        + N'CONVERT(NVARCHAR(12), EMPLOYEE.TERMINATION_DATE, 107) AS TERMINATION_DATE '
        + N'FROM EMPLOYEE WHERE EMPLOYEE.COMPANYCODE = @COMPANY '
        + N'AND CONVERT(NVARCHAR(6), EMPLOYEE.TERMINATION_DATE, 112) = @PERIOD '
        + ISNULL(@XQUERY, N'') + N' ' + ISNULL(@UQUERY, N'')
        + N' ORDER BY EMPLOYEE.' + CASE WHEN @ORDERBY = N'EMP_NAME' THEN N'EMP_NAME' ELSE N'EMP_NO' END
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6), @COMPANY NVARCHAR(50)', @PERIOD, @COMPANY
END
GO

-- SP_Get_RecurrentTransaction (PHtrxDAL.LoadRecurrentReport, ReportFlex/RecurrentTransactionReport, table Result):
-- the recurring allowances (EMP_ALW, the fixed allowances the pay run pays each period) in force in the chosen period
-- @PERIODFROM (started by its month, not ended before it), one row per employee and allowance, with where the employee
-- works. @DEPFROMTO ... @COMPANY are the page's in-lists of the chosen codes, matched on the employee's codes (an
-- employee without the code is kept); @XQuery/@UQuery the user's employee queries; @ORDERBY the page's sort column
-- under its alias V (the employee). @PERIODTO (the login year) and @CYCLE are passed; an allowance has no cycle.
CREATE PROCEDURE [dbo].[SP_Get_RecurrentTransaction]
    @PERIODFROM NVARCHAR(6),
    @PERIODTO NVARCHAR(6),
    @XQuery NVARCHAR(MAX),
    @UQuery NVARCHAR(MAX),
    @DEPFROMTO NVARCHAR(MAX),
    @CSTFROMTO NVARCHAR(MAX),
    @DIVFROMTO NVARCHAR(MAX),
    @SECFROMTO NVARCHAR(MAX),
    @CATFROMTO NVARCHAR(MAX),
    @OCUFROMTO NVARCHAR(MAX),
    @CYCLE NVARCHAR(200),
    @ORDERBY NVARCHAR(100),
    @COMPANY NVARCHAR(MAX)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.COST_CENTRE_CODE, '
        + N'A.ALLOW_CODE, ISNULL(A.DESCRIPTION, ALLOWNCE.[DESC]) AS DESCRIPTION, A.AMT, A.STARTDATE, A.ENDDATE '
        + N'FROM EMP_ALW A JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = A.EMP_NO '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ID = A.ALLOWANCEID '
        + N'WHERE (A.STARTDATE IS NULL OR CONVERT(NVARCHAR(6), A.STARTDATE, 112) <= @PERIODFROM) '
        + N'AND (A.ENDDATE IS NULL OR CONVERT(NVARCHAR(6), A.ENDDATE, 112) >= @PERIODFROM) '
        + CASE WHEN ISNULL(@DEPFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.DEPARTMENT_CODE, '''') IN ('''', ''' + @DEPFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CSTFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.COST_CENTRE_CODE, '''') IN ('''', ''' + @CSTFROMTO + N''') ' END
        + CASE WHEN ISNULL(@DIVFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.DIVISION_CODE, '''') IN ('''', ''' + @DIVFROMTO + N''') ' END
        + CASE WHEN ISNULL(@SECFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.SECTION_CODE, '''') IN ('''', ''' + @SECFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CATFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.CATEGORY_CODE, '''') IN ('''', ''' + @CATFROMTO + N''') ' END
        + CASE WHEN ISNULL(@OCUFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.OCCUPATION_CODE, '''') IN ('''', ''' + @OCUFROMTO + N''') ' END
        + CASE WHEN ISNULL(@COMPANY, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.COMPANYCODE, '''') IN ('''', ''' + @COMPANY + N''') ' END
        + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' ORDER BY ' + CASE WHEN @ORDERBY LIKE N'%EMP_NAME' THEN N'EMPLOYEE.EMP_NAME' ELSE N'EMPLOYEE.EMP_NO' END + N', A.ALLOW_CODE'
    EXEC sp_executesql @SQL, N'@PERIODFROM NVARCHAR(6)', @PERIODFROM
END
GO

-- SP_Get_WPR (PHtrxDAL.LOADWPRReport, ReportFlex/WPRReport, table Result): the foreign employees paid in the chosen
-- period and cycle: @TYPE 1 (the WPR report) those holding a work pass (EMPLOYEE.WP_TYPE), with its number and
-- dates; any other type (the PR report) the permanent residents (a PR approval date). The code lists, queries and
-- order (alias V, the employee) as SP_Get_Demographic takes them; @YEAR (the login year) is passed and not needed.
CREATE PROCEDURE [dbo].[SP_Get_WPR]
    @PERIOD NVARCHAR(6),
    @XQuery NVARCHAR(MAX),
    @UQuery NVARCHAR(MAX),
    @CYCLE NVARCHAR(200),
    @DEPFROMTO NVARCHAR(MAX),
    @CSTFROMTO NVARCHAR(MAX),
    @DIVFROMTO NVARCHAR(MAX),
    @SECFROMTO NVARCHAR(MAX),
    @CATFROMTO NVARCHAR(MAX),
    @OCUFROMTO NVARCHAR(MAX),
    @COMPANY NVARCHAR(MAX),
    @ORDERBY NVARCHAR(100),
    @TYPE INT,
    @YEAR NVARCHAR(4)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.NEW_IC, EMPLOYEE.PASSPORT_NO, EMPLOYEE.NATIONAL_CODE, '
        + N'EMPLOYEE.WP_TYPE, EMPLOYEE.EMP_PASS_AC_NO, EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.EMP_PASS_EXPIRY, '
        + N'EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.HIRED_DATE, P.DEPARTMENT, P.WAGES '
        + N'FROM (SELECT EMPCODE, MAX(COMPANY) COMPANY, MAX(DEPARTMENT) DEPARTMENT, MAX(COSTCENTER) COSTCENTER, '
        + N'MAX(DIVISION) DIVISION, MAX(SECTION) SECTION, MAX(CATEGORY) CATEGORY, '
        + N'SUM(CASE WHEN TRANSTYPE = ''WAGES'' THEN ISNULL(AMT_EE, 0) ELSE 0 END) WAGES FROM P_HTRX '
        + N'WHERE PERIOD = @PERIOD AND CYCLE IN (''' + @CYCLE + N''') AND (TRIAL_RUN <> ''T'' OR TRIAL_RUN IS NULL) '
        + N'GROUP BY EMPCODE) P '
        + N'JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'LEFT JOIN EMPSERV ON EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = @PERIOD '
        + CASE WHEN @TYPE = 1 THEN N'WHERE ISNULL(EMPLOYEE.WP_TYPE, '''') <> '''' ' ELSE N'WHERE EMPLOYEE.PR_APPROVE_DATE IS NOT NULL ' END
        + CASE WHEN ISNULL(@DEPFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.DEPARTMENT, '''') IN ('''', ''' + @DEPFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CSTFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.COSTCENTER, '''') IN ('''', ''' + @CSTFROMTO + N''') ' END
        + CASE WHEN ISNULL(@DIVFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.DIVISION, '''') IN ('''', ''' + @DIVFROMTO + N''') ' END
        + CASE WHEN ISNULL(@SECFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.SECTION, '''') IN ('''', ''' + @SECFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CATFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.CATEGORY, '''') IN ('''', ''' + @CATFROMTO + N''') ' END
        + CASE WHEN ISNULL(@OCUFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPSERV.OCCUPATION, '''') IN ('''', ''' + @OCUFROMTO + N''') ' END
        + CASE WHEN ISNULL(@COMPANY, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.COMPANY, '''') IN ('''', ''' + @COMPANY + N''') ' END
        + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' ORDER BY ' + CASE WHEN @ORDERBY LIKE N'%EMP_NAME' THEN N'EMPLOYEE.EMP_NAME' ELSE N'EMPLOYEE.EMP_NO' END
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6)', @PERIOD
END
GO

-- SP_Get_TimeSheetTransfer (PHtrxDAL.LoadTimeSheetTransferReport, ReportFlex/TimeSheetTransferReport, table Result):
-- the timesheet days (TMS_TRANS, alias T) from @DATEFROM to @DATETO (yyyyMMdd), with the hours and leave of each day
-- and the pay period and cycle each was transferred to, one row per employee and day. The code lists are matched on
-- the employee's codes; queries as SP_Get_Demographic takes them; @ORDERBY is T.EMP_NO or V.EMP_NAME (V, the employee).
CREATE PROCEDURE [dbo].[SP_Get_TimeSheetTransfer]
    @DATEFROM NVARCHAR(8),
    @DATETO NVARCHAR(8),
    @DEPFROMTO NVARCHAR(MAX),
    @CSTFROMTO NVARCHAR(MAX),
    @DIVFROMTO NVARCHAR(MAX),
    @SECFROMTO NVARCHAR(MAX),
    @CATFROMTO NVARCHAR(MAX),
    @OCUFROMTO NVARCHAR(MAX),
    @COMPANY NVARCHAR(MAX),
    @ORDERBY NVARCHAR(100),
    @XQuery NVARCHAR(MAX),
    @UQuery NVARCHAR(MAX)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT T.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DEPARTMENT_CODE, CONVERT(NVARCHAR(10), T.[DATE], 103) AS [DATE], '
        + N'T.SHIFT, T.TIMEIN, T.TIMEOUT, T.NM_HRS, T._OT1 AS OT1, T._OT2 AS OT2, T._OT3 AS OT3, T.LV, T.PAY_PERIOD, T.PAY_CYCLE '
        + N'FROM TMS_TRANS T JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = T.EMP_NO '
        + N'WHERE CONVERT(NVARCHAR(8), T.[DATE], 112) BETWEEN @DATEFROM AND @DATETO '
        + CASE WHEN ISNULL(@DEPFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.DEPARTMENT_CODE, '''') IN ('''', ''' + @DEPFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CSTFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.COST_CENTRE_CODE, '''') IN ('''', ''' + @CSTFROMTO + N''') ' END
        + CASE WHEN ISNULL(@DIVFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.DIVISION_CODE, '''') IN ('''', ''' + @DIVFROMTO + N''') ' END
        + CASE WHEN ISNULL(@SECFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.SECTION_CODE, '''') IN ('''', ''' + @SECFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CATFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.CATEGORY_CODE, '''') IN ('''', ''' + @CATFROMTO + N''') ' END
        + CASE WHEN ISNULL(@OCUFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.OCCUPATION_CODE, '''') IN ('''', ''' + @OCUFROMTO + N''') ' END
        + CASE WHEN ISNULL(@COMPANY, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.COMPANYCODE, '''') IN ('''', ''' + @COMPANY + N''') ' END
        + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' ORDER BY ' + CASE WHEN @ORDERBY LIKE N'%EMP_NAME' THEN N'EMPLOYEE.EMP_NAME' ELSE N'T.EMP_NO' END + N', T.[DATE]'
    EXEC sp_executesql @SQL, N'@DATEFROM NVARCHAR(8), @DATETO NVARCHAR(8)', @DATEFROM, @DATETO
END
GO

-- SP_Get_OTComparison (PHtrxDAL.LoadOTComparison, ReportFlex/OTComparison, table Result): each employee's overtime
-- hours from @FROMDATE to @TODATE (yyyy-MM-dd) counted two ways from his timesheet days (TMS_TRANS, worked hours
-- WK_HRS): by the day (the hours above 8 of each day, OT_HRS_D) and by the week (the hours above 44 of each week from
-- Monday, OT_HRS_W), with his pay type and category. ReportBAL.LoadOTComparison prices both at 1.5 times his hourly
-- rate from the pay engine and fills HOURLY_B, MONTHLY_B, OT_AMT_D, OT_AMT_W and F_OT_AMT (the greater), which come
-- back as 0 here. The code lists are matched on the employee's codes; queries and order as SP_Get_Demographic takes them.
CREATE PROCEDURE [dbo].[SP_Get_OTComparison]
    @FROMDATE NVARCHAR(10),
    @TODATE NVARCHAR(10),
    @XQuery NVARCHAR(MAX),
    @UQuery NVARCHAR(MAX),
    @DEPFROMTO NVARCHAR(MAX),
    @CSTFROMTO NVARCHAR(MAX),
    @DIVFROMTO NVARCHAR(MAX),
    @SECFROMTO NVARCHAR(MAX),
    @CATFROMTO NVARCHAR(MAX),
    @OCUFROMTO NVARCHAR(MAX),
    @COMPANY NVARCHAR(MAX),
    @ORDERBY NVARCHAR(100)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.PAY_TYPE, EMPLOYEE.CATEGORY_CODE, '
        + N'W.OT_HRS_D, W.OT_HRS_W, CAST(0 AS FLOAT) AS HOURLY_B, CAST(0 AS FLOAT) AS MONTHLY_B, '
        + N'CAST(0 AS FLOAT) AS OT_AMT_D, CAST(0 AS FLOAT) AS OT_AMT_W, CAST(0 AS FLOAT) AS F_OT_AMT '
        + N'FROM (SELECT EMP_NO, SUM(DAY_OT) AS OT_HRS_D, SUM(CASE WHEN WEEK_HRS > 44 THEN WEEK_HRS - 44 ELSE 0 END) AS OT_HRS_W '
        + N'FROM (SELECT EMP_NO, DATEDIFF(DAY, CAST(''1900-01-01'' AS DATETIME), [DATE]) / 7 AS WEEK_NO, '
        + N'SUM(CASE WHEN ISNULL(WK_HRS, 0) > 8 THEN ISNULL(WK_HRS, 0) - 8 ELSE 0 END) AS DAY_OT, SUM(ISNULL(WK_HRS, 0)) AS WEEK_HRS '
        + N'FROM TMS_TRANS WHERE [DATE] BETWEEN CONVERT(DATETIME, @FROMDATE, 120) AND CONVERT(DATETIME, @TODATE, 120) '
        + N'GROUP BY EMP_NO, DATEDIFF(DAY, CAST(''1900-01-01'' AS DATETIME), [DATE]) / 7) D GROUP BY EMP_NO) W '
        + N'JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = W.EMP_NO WHERE 1 = 1 '
        + CASE WHEN ISNULL(@DEPFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.DEPARTMENT_CODE, '''') IN ('''', ''' + @DEPFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CSTFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.COST_CENTRE_CODE, '''') IN ('''', ''' + @CSTFROMTO + N''') ' END
        + CASE WHEN ISNULL(@DIVFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.DIVISION_CODE, '''') IN ('''', ''' + @DIVFROMTO + N''') ' END
        + CASE WHEN ISNULL(@SECFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.SECTION_CODE, '''') IN ('''', ''' + @SECFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CATFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.CATEGORY_CODE, '''') IN ('''', ''' + @CATFROMTO + N''') ' END
        + CASE WHEN ISNULL(@OCUFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.OCCUPATION_CODE, '''') IN ('''', ''' + @OCUFROMTO + N''') ' END
        + CASE WHEN ISNULL(@COMPANY, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPLOYEE.COMPANYCODE, '''') IN ('''', ''' + @COMPANY + N''') ' END
        + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' ORDER BY ' + CASE WHEN @ORDERBY LIKE N'%EMP_NAME' THEN N'EMPLOYEE.EMP_NAME' ELSE N'EMPLOYEE.EMP_NO' END
    EXEC sp_executesql @SQL, N'@FROMDATE NVARCHAR(10), @TODATE NVARCHAR(10)', @FROMDATE, @TODATE
END
GO

-- SP_Get_Exception (PHtrxDAL.LOADExceptionReport, ReportFlex/ExceptionReport, table Result): the employees paid in the
-- chosen period and cycles (@CYCLE is the page's in-list, E','M for the full month) whose pay needs a look: a nett
-- wage (P_HTRX NETT_WAGE) of nothing or below, listed with their basic pay and nett wage. The code lists,
-- queries and order (alias B, the employee) as SP_Get_Demographic takes them; @PERIODTO (the login year) is not needed.
CREATE PROCEDURE [dbo].[SP_Get_Exception]
    @PERIOD NVARCHAR(6),
    @CYCLE NVARCHAR(200),
    @XQuery NVARCHAR(MAX),
    @UQuery NVARCHAR(MAX),
    @DEPFROMTO NVARCHAR(MAX),
    @CSTFROMTO NVARCHAR(MAX),
    @DIVFROMTO NVARCHAR(MAX),
    @SECFROMTO NVARCHAR(MAX),
    @CATFROMTO NVARCHAR(MAX),
    @OCUFROMTO NVARCHAR(MAX),
    @COMPANY NVARCHAR(MAX),
    @ORDERBY NVARCHAR(100)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, P.DEPARTMENT, P.BASIC, P.NETT_WAGE '
        + N'FROM (SELECT EMPCODE, MAX(COMPANY) COMPANY, MAX(DEPARTMENT) DEPARTMENT, MAX(COSTCENTER) COSTCENTER, '
        + N'MAX(DIVISION) DIVISION, MAX(SECTION) SECTION, MAX(CATEGORY) CATEGORY, '
        + N'SUM(CASE WHEN PAYCODE = ''BASIC'' THEN ISNULL(AMT_EE, 0) ELSE 0 END) BASIC, '
        + N'SUM(CASE WHEN PAYCODE = ''NETT_WAGE'' THEN ISNULL(AMT_EE, 0) ELSE 0 END) NETT_WAGE FROM P_HTRX '
        + N'WHERE PERIOD = @PERIOD AND CYCLE IN (''' + @CYCLE + N''') AND (TRIAL_RUN <> ''T'' OR TRIAL_RUN IS NULL) '
        + N'GROUP BY EMPCODE) P '
        + N'JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'LEFT JOIN EMPSERV ON EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = @PERIOD '
        + N'WHERE P.NETT_WAGE <= 0 '
        + CASE WHEN ISNULL(@DEPFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.DEPARTMENT, '''') IN ('''', ''' + @DEPFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CSTFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.COSTCENTER, '''') IN ('''', ''' + @CSTFROMTO + N''') ' END
        + CASE WHEN ISNULL(@DIVFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.DIVISION, '''') IN ('''', ''' + @DIVFROMTO + N''') ' END
        + CASE WHEN ISNULL(@SECFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.SECTION, '''') IN ('''', ''' + @SECFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CATFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.CATEGORY, '''') IN ('''', ''' + @CATFROMTO + N''') ' END
        + CASE WHEN ISNULL(@OCUFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPSERV.OCCUPATION, '''') IN ('''', ''' + @OCUFROMTO + N''') ' END
        + CASE WHEN ISNULL(@COMPANY, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.COMPANY, '''') IN ('''', ''' + @COMPANY + N''') ' END
        + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' ORDER BY ' + CASE WHEN @ORDERBY LIKE N'%EMP_NAME' THEN N'EMPLOYEE.EMP_NAME' ELSE N'EMPLOYEE.EMP_NO' END
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6)', @PERIOD
END
GO

-- SP_Get_CrewAccountability (PHtrxDAL.CrewAccountability, ReportFlex/CrewAccountabilityReport, table Result): the crew
-- paid in the chosen period and cycles (@CYCLE is the page's in-list, E','M for the full month), one row per
-- employee, accounted for by where he works: department, category and occupation, his hire date, the days or hours
-- his basic pay was paid for (P_HTRX BASIC FREQUENCY) and that basic pay. The code lists, queries and order (alias A,
-- the employee) as SP_Get_Demographic takes them.
CREATE PROCEDURE [dbo].[SP_Get_CrewAccountability]
    @PERIOD NVARCHAR(6),
    @XQuery NVARCHAR(MAX),
    @UQuery NVARCHAR(MAX),
    @DEPFROMTO NVARCHAR(MAX),
    @CSTFROMTO NVARCHAR(MAX),
    @DIVFROMTO NVARCHAR(MAX),
    @SECFROMTO NVARCHAR(MAX),
    @CATFROMTO NVARCHAR(MAX),
    @OCUFROMTO NVARCHAR(MAX),
    @COMPANY NVARCHAR(MAX),
    @ORDERBY NVARCHAR(100),
    @CYCLE NVARCHAR(200)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, P.DEPARTMENT, P.CATEGORY, EMPSERV.OCCUPATION, EMPLOYEE.HIRED_DATE, '
        + N'P.WORKED, P.BASIC '
        + N'FROM (SELECT EMPCODE, MAX(COMPANY) COMPANY, MAX(DEPARTMENT) DEPARTMENT, MAX(COSTCENTER) COSTCENTER, '
        + N'MAX(DIVISION) DIVISION, MAX(SECTION) SECTION, MAX(CATEGORY) CATEGORY, '
        + N'SUM(CASE WHEN PAYCODE = ''BASIC'' THEN ISNULL(FREQUENCY, 0) ELSE 0 END) WORKED, '
        + N'SUM(CASE WHEN PAYCODE = ''BASIC'' THEN ISNULL(AMT_EE, 0) ELSE 0 END) BASIC FROM P_HTRX '
        + N'WHERE PERIOD = @PERIOD AND CYCLE IN (''' + @CYCLE + N''') AND (TRIAL_RUN <> ''T'' OR TRIAL_RUN IS NULL) '
        + N'GROUP BY EMPCODE) P '
        + N'JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'LEFT JOIN EMPSERV ON EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = @PERIOD '
        + N'WHERE 1 = 1 '
        + CASE WHEN ISNULL(@DEPFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.DEPARTMENT, '''') IN ('''', ''' + @DEPFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CSTFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.COSTCENTER, '''') IN ('''', ''' + @CSTFROMTO + N''') ' END
        + CASE WHEN ISNULL(@DIVFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.DIVISION, '''') IN ('''', ''' + @DIVFROMTO + N''') ' END
        + CASE WHEN ISNULL(@SECFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.SECTION, '''') IN ('''', ''' + @SECFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CATFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.CATEGORY, '''') IN ('''', ''' + @CATFROMTO + N''') ' END
        + CASE WHEN ISNULL(@OCUFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(EMPSERV.OCCUPATION, '''') IN ('''', ''' + @OCUFROMTO + N''') ' END
        + CASE WHEN ISNULL(@COMPANY, N'') = N'' THEN N'' ELSE N'AND ISNULL(P.COMPANY, '''') IN ('''', ''' + @COMPANY + N''') ' END
        + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' ORDER BY ' + CASE WHEN @ORDERBY LIKE N'%EMP_NAME' THEN N'EMPLOYEE.EMP_NAME' ELSE N'EMPLOYEE.EMP_NO' END
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6)', @PERIOD
END
GO
