-- The payroll report (ReportFlex/PayRollIndex, landscape detail without grouping): the procedures its load calls.
-- Both take the report engine's parameters (Session Param3 and the portrait copy): @FromEmployee/@ToEmployee the
-- chosen employee range, @EmployeeIn the served-employee query (the range already bounds it), @FROMTODEP/@FROMTOCST
-- the quoted lists of the chosen department/cost-centre codes, @Period, @Cycle the comma list of the chosen cycles,
-- @HideWage/@XQuery/@UQuery the user's employee conditions (each an "AND ..." fragment on EMPLOYEE), @IsEncrypt,
-- @MultiCurrency; rows of a trial run are left out. The employee's EMPSERV row of the period is joined: @UQuery
-- names its company (EMPSERV.COMPANY).

-- PayrollReport_Landscape_GetCompanyTotal (PayrollAdapter.OpenTrxTableByFilter/OpenTrxTableByGB1, table COMTOTAL,
-- copied as SUMTABLE): the company total of each pay item paid to the chosen employees; @IncludePayItem "0" leaves
-- out the non-payroll items (ALLOWNCE.IS_NPITEM 'T').
CREATE PROCEDURE [dbo].[PayrollReport_Landscape_GetCompanyTotal]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200),
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @IncludePayItem NVARCHAR(1) = N'0'
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT P.PAYCODE, MAX(ISNULL(ALLOWNCE.[DESC], P.PAYCODE)) AS DESCRIPTION, SUM(P.AMT_EE) AS AMOUNT '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN EMPSERV ON EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN @IncludePayItem = N'0' THEN N'AND (ALLOWNCE.IS_NPITEM <> ''T'' OR ALLOWNCE.IS_NPITEM IS NULL) ' ELSE N'' END
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' GROUP BY P.PAYCODE ORDER BY P.PAYCODE'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50)',
        @Period, @Cycle, @FromEmployee, @ToEmployee
END
GO

-- PayrollReport_Portrait_GetPayTable (PayRollIndex LoadData, tables CASHTYPE and CASHTYPE1): the total the chosen
-- employees are paid by each payment mode (the BANKAMT, CASHAMT and CHEQAMT items); @CompanyProfile the company
-- profile of the session, @IsZeroPayStaff whether zero-pay staff are left out (their rows hold no amount).
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetPayTable]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200),
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT RTRIM(P.PAYCODE) AS PAYTYPE, SUM(P.AMT_EE) AS AMOUNT '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN EMPSERV ON EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND P.PAYCODE IN (''BANKAMT'', ''CASHAMT'', ''CHEQAMT'') '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' GROUP BY P.PAYCODE ORDER BY P.PAYCODE'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50)',
        @Period, @Cycle, @FromEmployee, @ToEmployee
END
GO

-- The payroll report's summary layout (PayRollIndex LoadData_LSummary; the portrait loads call them too): the
-- employee and department counts of the selection. Each takes the report's parameters as above, and
-- @ZeroPayFilter, an "AND ... EMP_NO NOT IN (...)" fragment leaving out the zero-pay staff when asked; the
-- parameters a caller passes that a count does not need (@Code1/@CodeType1 the grouping column and its code
-- category, @IncludePayItem, @ExcludeFund, @CompanyProfile, @IsZeroPayStaff) are taken and left unused.

-- PayrollReport_Portrait_GetAllEmployeeCountNew (table AllEmployeeCount, its Count read by the pages): the
-- number of the chosen employees paid in the period's chosen cycles.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetAllEmployeeCountNew]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @ExcludeFund NVARCHAR(1) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @SQL = N'SELECT COUNT(*) AS [Count] FROM (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE '
        + N'JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @Period '
        + N'WHERE EXISTS (SELECT 1 FROM P_HTRX P WHERE P.EMPCODE = EMPLOYEE.EMP_NO AND P.PERIOD = @Period '
        + N'AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL)) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.EMP_NO >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.EMP_NO <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N') E WHERE 1 = 1 ' + ISNULL(@ZeroPayFilter, N'') + N' '
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50)',
        @Period, @Cycle, @FromEmployee, @ToEmployee
END
GO

-- PayrollReport_Portrait_GetAllDepartmentCount (table AllDepartmentCount): the number of departments
-- (EMPSERV.DEPARTMENT of the period) the chosen employees paid in the period belong to.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetAllDepartmentCount]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @ExcludeFund NVARCHAR(1) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @SQL = N'SELECT COUNT(DISTINCT EMPSERV.DEPARTMENT) AS [Count] FROM EMPLOYEE '
        + N'JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @Period '
        + N'WHERE EXISTS (SELECT 1 FROM P_HTRX P WHERE P.EMPCODE = EMPLOYEE.EMP_NO AND P.PERIOD = @Period '
        + N'AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL)) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.EMP_NO >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.EMP_NO <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50)',
        @Period, @Cycle, @FromEmployee, @ToEmployee
END
GO

-- PayrollReport_Portrait_GetTheWholeEmployeeCount (table TheWholeEmployeeCount): the number of the chosen
-- employees in service in the period (an EMPSERV row of the period), paid or not.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetTheWholeEmployeeCount]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @ExcludeFund NVARCHAR(1) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT COUNT(*) AS [Count] FROM EMPLOYEE '
        + N'JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @Period WHERE 1 = 1 '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.EMP_NO >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.EMP_NO <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50)',
        @Period, @FromEmployee, @ToEmployee
END
GO

-- PayrollReport_GetGroupByEmployeeCount (table GroupByEmployeeCount, Singapore): the number of the chosen
-- employees paid in the period in each group: @GB1/@GB2 the grouping columns of EMPSERV (DEPARTMENT,
-- COST_CENTRE, CATEGORY, COMPANY; none: the company), @Type1/@Type2 their CODE categories, whose description is
-- given beside each group's code.
CREATE PROCEDURE [dbo].[PayrollReport_GetGroupByEmployeeCount]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @ExcludeFund NVARCHAR(1) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @GB1 NVARCHAR(100) = N'',
    @GB2 NVARCHAR(100) = N'',
    @Type1 NVARCHAR(10) = N'',
    @Type2 NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @COL1 NVARCHAR(200), @COL2 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @COL1 = N'EMPSERV.' + CASE WHEN ISNULL(@GB1, N'') = N'' THEN N'COMPANY' ELSE REPLACE(@GB1, N'EMPSERV.', N'') END
    SET @COL2 = CASE WHEN ISNULL(@GB2, N'') = N'' THEN N'''''' ELSE N'EMPSERV.' + REPLACE(@GB2, N'EMPSERV.', N'') END
    SET @SQL = N'SELECT G.GB1, MAX(C1.[DESC]) AS DESCRIPTION1, G.GB2, MAX(C2.[DESC]) AS DESCRIPTION2, COUNT(*) AS [Count] FROM ('
        + N'SELECT ' + @COL1 + N' AS GB1, ' + @COL2 + N' AS GB2 FROM EMPLOYEE '
        + N'JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @Period '
        + N'WHERE EXISTS (SELECT 1 FROM P_HTRX P WHERE P.EMPCODE = EMPLOYEE.EMP_NO AND P.PERIOD = @Period '
        + N'AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL)) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.EMP_NO >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.EMP_NO <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
        + N') G LEFT JOIN CODE C1 ON C1.CODE = G.GB1 AND C1.CATEGORY = @Type1 '
        + N'LEFT JOIN CODE C2 ON C2.CODE = G.GB2 AND C2.CATEGORY = @Type2 '
        + N'GROUP BY G.GB1, G.GB2 ORDER BY G.GB1, G.GB2'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @Type1 NVARCHAR(10), @Type2 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @Type1, @Type2
END
GO

-- The payroll report's portrait layouts (PayRollIndex LoadData_Portrait, one grouping): the procedures its load
-- calls, from the parameters it passes (as above, and @Code1/@CodeType1 the first grouping's EMPSERV column and
-- CODE category, @strOrderby the order chosen, @IncludePayItem, @ExcludeFund "T" leaving out the fund items).
-- Each reads the period's pay rows (P_HTRX, no trial run) of the chosen employees and cycles; EMPSERV is joined
-- without its EMP_NO, so that the zero-pay filter's bare EMP_NO names the employee's.

-- PayrollReport_Portrait_GetTransaction_GB1 (portrait summary, table Transaction): each chosen employee's pay of
-- the period by its kind (basic, OT, no-pay leave, shift, rest day, bonus, allowances, gross, deductions, CPF of
-- employee and employer, SDF, FWL, CPF wage, net pay: the pay items the payroll run writes for them), with his
-- group (@Code1, the EMPSERV column of the first grouping; GB1) and its description (CODE of @CodeType1), in the
-- order of @strOrderby.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetTransaction_GB1]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT RTRIM(P.EMPCODE) AS EMPCODE, MAX(EMPLOYEE.EMP_NAME) AS EMP_NAME, RTRIM(' + @GB1 + N') AS GB1, '
        + N'MAX(CODE.[DESC]) AS DESCRIPTION, ' + N'SUM(CASE WHEN P.PAYCODE = ''BASIC'' THEN P.AMT_EE ELSE 0 END) AS BASIC, '
        + N'SUM(CASE WHEN P.PAYCODE = ''OTAMT'' THEN P.AMT_EE ELSE 0 END) AS OT, '
        + N'SUM(CASE WHEN P.PAYCODE = ''NPL_AMT'' THEN P.AMT_EE ELSE 0 END) AS NPL, '
        + N'SUM(CASE WHEN P.PAYCODE = ''SHIFTAMT'' THEN P.AMT_EE ELSE 0 END) AS Shift, '
        + N'SUM(CASE WHEN P.PAYCODE = ''RESTAMT'' THEN P.AMT_EE ELSE 0 END) AS RestDay, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_BONUS'' THEN P.AMT_EE ELSE 0 END) AS Bonus, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_ALLOWANCE'' THEN P.AMT_EE ELSE 0 END) AS Allowances, '
        + N'SUM(CASE WHEN P.PAYCODE = ''GROSS_WAGE'' THEN P.AMT_EE ELSE 0 END) AS GrossWage, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_DEDUCTION'' THEN P.AMT_EE ELSE 0 END) AS Deductions, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN P.AMT_EE ELSE 0 END) AS CPFEE, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN P.AMT_ER ELSE 0 END) AS CPFER, '
        + N'SUM(CASE WHEN P.PAYCODE = ''SDF'' THEN P.AMT_ER ELSE 0 END) AS SDF, '
        + N'SUM(CASE WHEN P.PAYCODE = ''FWL'' THEN P.AMT_EE ELSE 0 END) AS FWL, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPF_WAGE'' THEN P.AMT_EE ELSE 0 END) AS CPFWage, '
        + N'SUM(CASE WHEN P.PAYCODE = ''NETT_WAGE'' THEN P.AMT_EE ELSE 0 END) AS NetPay ' + @FROM
        + N'GROUP BY P.EMPCODE, ' + @GB1 + N' ORDER BY GB1, ' + CASE WHEN @strOrderby = N'EMP_NAME' THEN N'EMP_NAME' ELSE N'EMPCODE' END
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1
END
GO

-- PayrollReport_Portrait_Detail_GetTransaction_GB1 (portrait detail, table Transaction): as
-- PayrollReport_Portrait_GetTransaction_GB1, each chosen employee's pay of the period by its kind, in his group.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_Detail_GetTransaction_GB1]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT RTRIM(P.EMPCODE) AS EMPCODE, MAX(EMPLOYEE.EMP_NAME) AS EMP_NAME, RTRIM(' + @GB1 + N') AS GB1, '
        + N'MAX(CODE.[DESC]) AS DESCRIPTION, ' + N'SUM(CASE WHEN P.PAYCODE = ''BASIC'' THEN P.AMT_EE ELSE 0 END) AS BASIC, '
        + N'SUM(CASE WHEN P.PAYCODE = ''OTAMT'' THEN P.AMT_EE ELSE 0 END) AS OT, '
        + N'SUM(CASE WHEN P.PAYCODE = ''NPL_AMT'' THEN P.AMT_EE ELSE 0 END) AS NPL, '
        + N'SUM(CASE WHEN P.PAYCODE = ''SHIFTAMT'' THEN P.AMT_EE ELSE 0 END) AS Shift, '
        + N'SUM(CASE WHEN P.PAYCODE = ''RESTAMT'' THEN P.AMT_EE ELSE 0 END) AS RestDay, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_BONUS'' THEN P.AMT_EE ELSE 0 END) AS Bonus, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_ALLOWANCE'' THEN P.AMT_EE ELSE 0 END) AS Allowances, '
        + N'SUM(CASE WHEN P.PAYCODE = ''GROSS_WAGE'' THEN P.AMT_EE ELSE 0 END) AS GrossWage, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_DEDUCTION'' THEN P.AMT_EE ELSE 0 END) AS Deductions, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN P.AMT_EE ELSE 0 END) AS CPFEE, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN P.AMT_ER ELSE 0 END) AS CPFER, '
        + N'SUM(CASE WHEN P.PAYCODE = ''SDF'' THEN P.AMT_ER ELSE 0 END) AS SDF, '
        + N'SUM(CASE WHEN P.PAYCODE = ''FWL'' THEN P.AMT_EE ELSE 0 END) AS FWL, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPF_WAGE'' THEN P.AMT_EE ELSE 0 END) AS CPFWage, '
        + N'SUM(CASE WHEN P.PAYCODE = ''NETT_WAGE'' THEN P.AMT_EE ELSE 0 END) AS NetPay ' + @FROM
        + N'GROUP BY P.EMPCODE, ' + @GB1 + N' ORDER BY GB1, ' + CASE WHEN @strOrderby = N'EMP_NAME' THEN N'EMP_NAME' ELSE N'EMPCODE' END
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1
END
GO

-- PayrollReport_Portrait_GetCompanyTotal (table CompanyTotal): the company total of each kind of pay of
-- PayrollReport_Portrait_GetTransaction_GB1 over the chosen employees.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetCompanyTotal]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT ' + N'SUM(CASE WHEN P.PAYCODE = ''BASIC'' THEN P.AMT_EE ELSE 0 END) AS BASIC, '
        + N'SUM(CASE WHEN P.PAYCODE = ''OTAMT'' THEN P.AMT_EE ELSE 0 END) AS OT, '
        + N'SUM(CASE WHEN P.PAYCODE = ''NPL_AMT'' THEN P.AMT_EE ELSE 0 END) AS NPL, '
        + N'SUM(CASE WHEN P.PAYCODE = ''SHIFTAMT'' THEN P.AMT_EE ELSE 0 END) AS Shift, '
        + N'SUM(CASE WHEN P.PAYCODE = ''RESTAMT'' THEN P.AMT_EE ELSE 0 END) AS RestDay, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_BONUS'' THEN P.AMT_EE ELSE 0 END) AS Bonus, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_ALLOWANCE'' THEN P.AMT_EE ELSE 0 END) AS Allowances, '
        + N'SUM(CASE WHEN P.PAYCODE = ''GROSS_WAGE'' THEN P.AMT_EE ELSE 0 END) AS GrossWage, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_DEDUCTION'' THEN P.AMT_EE ELSE 0 END) AS Deductions, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN P.AMT_EE ELSE 0 END) AS CPFEE, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN P.AMT_ER ELSE 0 END) AS CPFER, '
        + N'SUM(CASE WHEN P.PAYCODE = ''SDF'' THEN P.AMT_ER ELSE 0 END) AS SDF, '
        + N'SUM(CASE WHEN P.PAYCODE = ''FWL'' THEN P.AMT_EE ELSE 0 END) AS FWL, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPF_WAGE'' THEN P.AMT_EE ELSE 0 END) AS CPFWage, '
        + N'SUM(CASE WHEN P.PAYCODE = ''SDF'' THEN P.AMT_ER ELSE 0 END) AS ActualSDF, '
        + N'SUM(CASE WHEN P.PAYCODE IN (''SHIFTAMT'', ''RESTAMT'') THEN P.AMT_EE ELSE 0 END) AS ShiftRestDay, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPF_WAGE'' THEN P.AMT_EE ELSE 0 END) AS CPFWAGE1, '
        + N'SUM(CASE WHEN P.PAYCODE = ''NSP'' THEN P.AMT_EE ELSE 0 END) AS NSP, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CDAC'' THEN P.AMT_EE ELSE 0 END) AS CDAC, '
        + N'SUM(CASE WHEN P.PAYCODE = ''EUCF'' THEN P.AMT_EE ELSE 0 END) AS EUCF, '
        + N'SUM(CASE WHEN P.PAYCODE = ''SINDA'' THEN P.AMT_EE ELSE 0 END) AS SINDA, '
        + N'SUM(CASE WHEN P.PAYCODE = ''MOSQ'' THEN P.AMT_EE ELSE 0 END) AS MOSQ, '
        + N'SUM(CASE WHEN P.PAYCODE = ''MSO'' THEN P.AMT_EE ELSE 0 END) AS MSO, '
        + N'SUM(CASE WHEN P.PAYCODE = ''NETT_WAGE'' THEN P.AMT_EE ELSE 0 END) AS NetPay ' + @FROM
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1
END
GO

-- PayrollReport_Portrait_GetMainCount (table MainCount): the number of the chosen employees paid in each group
-- of the first grouping (GB1, its description).
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetMainCount]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT RTRIM(' + @GB1 + N') AS GB1, MAX(CODE.[DESC]) AS DESCRIPTION, COUNT(DISTINCT P.EMPCODE) AS [Count] ' + @FROM
        + N'GROUP BY ' + @GB1 + N' ORDER BY GB1'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1
END
GO

-- PayrollReport_Portrait_GetSubCount_GB1 (table SubCount, one grouping): the number of the chosen employees
-- paid in each group (GB1, its description), as PayrollReport_Portrait_GetMainCount.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetSubCount_GB1]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT RTRIM(' + @GB1 + N') AS GB1, MAX(CODE.[DESC]) AS DESCRIPTION, COUNT(DISTINCT P.EMPCODE) AS [Count] ' + @FROM
        + N'GROUP BY ' + @GB1 + N' ORDER BY GB1'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1
END
GO

-- PayrollReport_Portrait_GetAllowance (table Allowance): each group's total of each allowance (an ALLOW item paid), with the
-- item's description and IS_FUND (the page pairs them into AllowanceAndDeduction by GB1); @IncludePayItem "0"
-- leaves out the non-payroll items.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetAllowance]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT RTRIM(' + @GB1 + N') AS GB1, RTRIM(P.PAYCODE) AS PAYCODE, MAX(ISNULL(ALLOWNCE.[DESC], P.PAYCODE)) AS Description, '
        + N'SUM(P.AMT_EE) AS Amount, MAX(ALLOWNCE.IS_FUND) AS IS_FUND ' + @FROM
        + N'AND P.TRANSTYPE = ''ALLOW'' AND P.AMT_EE > 0 '
        + CASE WHEN @IncludePayItem = N'0' THEN N'AND (ALLOWNCE.IS_NPITEM <> ''T'' OR ALLOWNCE.IS_NPITEM IS NULL) ' ELSE N'' END
        + N'GROUP BY ' + @GB1 + N', P.PAYCODE ORDER BY GB1, Description'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1
END
GO

-- PayrollReport_Portrait_GetDeduction (table Deduction): each group's total of each deduction (an ALLOW item taken back, its amount below 0), with the
-- item's description and IS_FUND (the page pairs them into AllowanceAndDeduction by GB1); @IncludePayItem "0"
-- leaves out the non-payroll items.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetDeduction]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT RTRIM(' + @GB1 + N') AS GB1, RTRIM(P.PAYCODE) AS PAYCODE, MAX(ISNULL(ALLOWNCE.[DESC], P.PAYCODE)) AS Description, '
        + N'SUM(P.AMT_EE) AS Amount, MAX(ALLOWNCE.IS_FUND) AS IS_FUND ' + @FROM
        + N'AND P.TRANSTYPE = ''ALLOW'' AND P.AMT_EE < 0 '
        + CASE WHEN @IncludePayItem = N'0' THEN N'AND (ALLOWNCE.IS_NPITEM <> ''T'' OR ALLOWNCE.IS_NPITEM IS NULL) ' ELSE N'' END
        + N'GROUP BY ' + @GB1 + N', P.PAYCODE ORDER BY GB1, Description'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1
END
GO

-- PayrollReport_Portrait_GetCompanyTotalAllowance (table CompanyTotalAllowance): the company total of each allowance over
-- the chosen employees, with its description and IS_FUND; @ExcludeFund "T" leaves out the fund items.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetCompanyTotalAllowance]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT RTRIM(P.PAYCODE) AS PAYCODE, MAX(ISNULL(ALLOWNCE.[DESC], P.PAYCODE)) AS Description, '
        + N'SUM(P.AMT_EE) AS Amount, MAX(ALLOWNCE.IS_FUND) AS IS_FUND ' + @FROM
        + N'AND P.TRANSTYPE = ''ALLOW'' AND P.AMT_EE > 0 '
        + CASE WHEN @IncludePayItem = N'0' THEN N'AND (ALLOWNCE.IS_NPITEM <> ''T'' OR ALLOWNCE.IS_NPITEM IS NULL) ' ELSE N'' END
        + CASE WHEN @ExcludeFund = N'T' THEN N'AND (ALLOWNCE.IS_FUND <> ''T'' OR ALLOWNCE.IS_FUND IS NULL) ' ELSE N'' END
        + N'GROUP BY P.PAYCODE ORDER BY Description'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1
END
GO

-- PayrollReport_Portrait_GetCompanyTotalDeduction (table CompanyTotalDeduction): the company total of each deduction over
-- the chosen employees, with its description and IS_FUND; @ExcludeFund "T" leaves out the fund items.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetCompanyTotalDeduction]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT RTRIM(P.PAYCODE) AS PAYCODE, MAX(ISNULL(ALLOWNCE.[DESC], P.PAYCODE)) AS Description, '
        + N'SUM(P.AMT_EE) AS Amount, MAX(ALLOWNCE.IS_FUND) AS IS_FUND ' + @FROM
        + N'AND P.TRANSTYPE = ''ALLOW'' AND P.AMT_EE < 0 '
        + CASE WHEN @IncludePayItem = N'0' THEN N'AND (ALLOWNCE.IS_NPITEM <> ''T'' OR ALLOWNCE.IS_NPITEM IS NULL) ' ELSE N'' END
        + CASE WHEN @ExcludeFund = N'T' THEN N'AND (ALLOWNCE.IS_FUND <> ''T'' OR ALLOWNCE.IS_FUND IS NULL) ' ELSE N'' END
        + N'GROUP BY P.PAYCODE ORDER BY Description'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1
END
GO


-- The portrait layouts grouped by two fields (LoadData_Portrait, both groupings chosen): the employees' pay and
-- counts by the first and second grouping; the other loads of that path are the procedures above.

-- PayrollReport_Portrait_GetTransaction_GB2 (portrait summary, both groupings, table Transaction): as
-- PayrollReport_Portrait_GetTransaction_GB1, each chosen employee's pay of the period by its kind, with his groups
-- of the first and second grouping (@Code1/@Code2, GB1/GB2) and their descriptions.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetTransaction_GB2]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @Code2 NVARCHAR(100) = N'',
    @CodeType2 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200), @GB2 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @GB2 = CASE WHEN ISNULL(@Code2, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code2 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'LEFT JOIN CODE CODE2 ON CODE2.CODE = ' + @GB2 + N' AND CODE2.CATEGORY = @CodeType2 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT RTRIM(P.EMPCODE) AS EMPCODE, MAX(EMPLOYEE.EMP_NAME) AS EMP_NAME, RTRIM(' + @GB1 + N') AS GB1, '
        + N'MAX(CODE.[DESC]) AS DESCRIPTION, RTRIM(' + @GB2 + N') AS GB2, MAX(CODE2.[DESC]) AS DESCRIPTION2, ' + N'SUM(CASE WHEN P.PAYCODE = ''BASIC'' THEN P.AMT_EE ELSE 0 END) AS BASIC, '
        + N'SUM(CASE WHEN P.PAYCODE = ''OTAMT'' THEN P.AMT_EE ELSE 0 END) AS OT, '
        + N'SUM(CASE WHEN P.PAYCODE = ''NPL_AMT'' THEN P.AMT_EE ELSE 0 END) AS NPL, '
        + N'SUM(CASE WHEN P.PAYCODE = ''SHIFTAMT'' THEN P.AMT_EE ELSE 0 END) AS Shift, '
        + N'SUM(CASE WHEN P.PAYCODE = ''RESTAMT'' THEN P.AMT_EE ELSE 0 END) AS RestDay, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_BONUS'' THEN P.AMT_EE ELSE 0 END) AS Bonus, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_ALLOWANCE'' THEN P.AMT_EE ELSE 0 END) AS Allowances, '
        + N'SUM(CASE WHEN P.PAYCODE = ''GROSS_WAGE'' THEN P.AMT_EE ELSE 0 END) AS GrossWage, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_DEDUCTION'' THEN P.AMT_EE ELSE 0 END) AS Deductions, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN P.AMT_EE ELSE 0 END) AS CPFEE, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN P.AMT_ER ELSE 0 END) AS CPFER, '
        + N'SUM(CASE WHEN P.PAYCODE = ''SDF'' THEN P.AMT_ER ELSE 0 END) AS SDF, '
        + N'SUM(CASE WHEN P.PAYCODE = ''FWL'' THEN P.AMT_EE ELSE 0 END) AS FWL, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPF_WAGE'' THEN P.AMT_EE ELSE 0 END) AS CPFWage, '
        + N'SUM(CASE WHEN P.PAYCODE = ''NETT_WAGE'' THEN P.AMT_EE ELSE 0 END) AS NetPay ' + @FROM
        + N'GROUP BY P.EMPCODE, ' + @GB1 + N', ' + @GB2 + N' ORDER BY GB1, GB2, ' + CASE WHEN @strOrderby = N'EMP_NAME' THEN N'EMP_NAME' ELSE N'EMPCODE' END
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10), @CodeType2 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1, @CodeType2
END
GO

-- PayrollReport_Portrait_Detail_GetTransaction_GB2 (portrait detail, both groupings, table Transaction): as
-- PayrollReport_Portrait_GetTransaction_GB2.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_Detail_GetTransaction_GB2]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @Code2 NVARCHAR(100) = N'',
    @CodeType2 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200), @GB2 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @GB2 = CASE WHEN ISNULL(@Code2, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code2 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'LEFT JOIN CODE CODE2 ON CODE2.CODE = ' + @GB2 + N' AND CODE2.CATEGORY = @CodeType2 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT RTRIM(P.EMPCODE) AS EMPCODE, MAX(EMPLOYEE.EMP_NAME) AS EMP_NAME, RTRIM(' + @GB1 + N') AS GB1, '
        + N'MAX(CODE.[DESC]) AS DESCRIPTION, RTRIM(' + @GB2 + N') AS GB2, MAX(CODE2.[DESC]) AS DESCRIPTION2, ' + N'SUM(CASE WHEN P.PAYCODE = ''BASIC'' THEN P.AMT_EE ELSE 0 END) AS BASIC, '
        + N'SUM(CASE WHEN P.PAYCODE = ''OTAMT'' THEN P.AMT_EE ELSE 0 END) AS OT, '
        + N'SUM(CASE WHEN P.PAYCODE = ''NPL_AMT'' THEN P.AMT_EE ELSE 0 END) AS NPL, '
        + N'SUM(CASE WHEN P.PAYCODE = ''SHIFTAMT'' THEN P.AMT_EE ELSE 0 END) AS Shift, '
        + N'SUM(CASE WHEN P.PAYCODE = ''RESTAMT'' THEN P.AMT_EE ELSE 0 END) AS RestDay, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_BONUS'' THEN P.AMT_EE ELSE 0 END) AS Bonus, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_ALLOWANCE'' THEN P.AMT_EE ELSE 0 END) AS Allowances, '
        + N'SUM(CASE WHEN P.PAYCODE = ''GROSS_WAGE'' THEN P.AMT_EE ELSE 0 END) AS GrossWage, '
        + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_DEDUCTION'' THEN P.AMT_EE ELSE 0 END) AS Deductions, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN P.AMT_EE ELSE 0 END) AS CPFEE, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN P.AMT_ER ELSE 0 END) AS CPFER, '
        + N'SUM(CASE WHEN P.PAYCODE = ''SDF'' THEN P.AMT_ER ELSE 0 END) AS SDF, '
        + N'SUM(CASE WHEN P.PAYCODE = ''FWL'' THEN P.AMT_EE ELSE 0 END) AS FWL, '
        + N'SUM(CASE WHEN P.PAYCODE = ''CPF_WAGE'' THEN P.AMT_EE ELSE 0 END) AS CPFWage, '
        + N'SUM(CASE WHEN P.PAYCODE = ''NETT_WAGE'' THEN P.AMT_EE ELSE 0 END) AS NetPay ' + @FROM
        + N'GROUP BY P.EMPCODE, ' + @GB1 + N', ' + @GB2 + N' ORDER BY GB1, GB2, ' + CASE WHEN @strOrderby = N'EMP_NAME' THEN N'EMP_NAME' ELSE N'EMPCODE' END
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10), @CodeType2 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1, @CodeType2
END
GO

-- PayrollReport_Portrait_GetSubCount_GB2 (table SubCount, both groupings): the number of the chosen employees
-- paid in each group of the second grouping within the first (GB1, GB2, their descriptions).
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetSubCount_GB2]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @Code2 NVARCHAR(100) = N'',
    @CodeType2 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200), @GB2 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @GB2 = CASE WHEN ISNULL(@Code2, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code2 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'LEFT JOIN CODE CODE2 ON CODE2.CODE = ' + @GB2 + N' AND CODE2.CATEGORY = @CodeType2 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT RTRIM(' + @GB1 + N') AS GB1, MAX(CODE.[DESC]) AS DESCRIPTION, RTRIM(' + @GB2 + N') AS GB2, '
        + N'MAX(CODE2.[DESC]) AS DESCRIPTION2, COUNT(DISTINCT P.EMPCODE) AS [Count] ' + @FROM
        + N'GROUP BY ' + @GB1 + N', ' + @GB2 + N' ORDER BY GB1, GB2'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10), @CodeType2 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1, @CodeType2
END
GO


-- The payroll report's landscape layouts grouped by one or two fields (Report.aspx.cs LoadData): the total of each
-- payment mode in each group. They are reached once the group-by load before them (PayrollAdapter.OpenTrxTableByGB1)
-- runs; parameters as PayrollReport_Portrait_GetPayTable, and @GB1/@GB2 the EMPSERV columns of the groupings,
-- @CodeType1/@CodeType2 their CODE categories.

-- PayrollReport_Portrait_GetPayTable_GB1 (table PAYTABLE): each group's total paid by bank, cash and cheque (the
-- BANKAMT, CASHAMT and CHEQAMT items), with the group's description.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetPayTable_GB1]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @GB1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @COL1 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @COL1 = CASE WHEN ISNULL(@GB1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @GB1 END
    SET @SQL = N'SELECT RTRIM(' + @COL1 + N') AS GB1, MAX(CODE.[DESC]) AS DESCRIPTION, RTRIM(P.PAYCODE) AS PAYTYPE, SUM(P.AMT_EE) AS AMOUNT '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN EMPSERV ON EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @COL1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND P.PAYCODE IN (''BANKAMT'', ''CASHAMT'', ''CHEQAMT'') '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' GROUP BY ' + @COL1 + N', P.PAYCODE ORDER BY GB1, PAYTYPE'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1
END
GO

-- PayrollReport_Portrait_GetPayTable_GB2 (table PAYTABLEGB2): each second group's total of each payment mode
-- within the first, with both groups' descriptions.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetPayTable_GB2]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @GB1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @GB2 NVARCHAR(100) = N'',
    @CodeType2 NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @COL1 NVARCHAR(200), @COL2 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @COL1 = CASE WHEN ISNULL(@GB1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @GB1 END
    SET @COL2 = CASE WHEN ISNULL(@GB2, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @GB2 END
    SET @SQL = N'SELECT RTRIM(' + @COL1 + N') AS GB1, MAX(CODE.[DESC]) AS DESCRIPTION, RTRIM(' + @COL2 + N') AS GB2, '
        + N'MAX(CODE2.[DESC]) AS DESCRIPTION2, RTRIM(P.PAYCODE) AS PAYTYPE, SUM(P.AMT_EE) AS AMOUNT '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN EMPSERV ON EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @COL1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'LEFT JOIN CODE CODE2 ON CODE2.CODE = ' + @COL2 + N' AND CODE2.CATEGORY = @CodeType2 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND P.PAYCODE IN (''BANKAMT'', ''CASHAMT'', ''CHEQAMT'') '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' GROUP BY ' + @COL1 + N', ' + @COL2 + N', P.PAYCODE ORDER BY GB1, GB2, PAYTYPE'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10), @CodeType2 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1, @CodeType2
END
GO

-- Payroll_EmployeeCount (006 PayrollAdapter.OpenEmpCountbyPeriod/OpenEmpCountbyGB1, tables EMPCOUNT, EMPCOUNT1 and
-- EMPCOUNTGB1 of the payroll report; 019 PayrollAdapter's payment summary): the number of employees paid in the
-- periods @PERIODFROM to @PERIODTO (the cycles @Cycle, no trial run), in the employee range @EMPLOYEEFROM to
-- @EMPLOYEETO and the quoted department/cost-centre lists @Department/@CostCentre, under the user's conditions
-- (@HIDEWAGE, @XQUERY, @UQUERY: "AND ..." fragments, P the pay rows); by @GB1/@GB2, the EMPSERV columns of the
-- groupings (none: one count). The other parameters the adapters pass (@LOGINPERIOD, @DATETYPE, @CAT1, @CAT2,
-- @ORDERBY, @IsEncrypt, @ExcludeZeroStaff, @showOCU, @ReportType, @MultiCurrency, @UserId) are taken and left unused.
CREATE PROCEDURE [dbo].[Payroll_EmployeeCount]
    @LOGINPERIOD NVARCHAR(6) = N'',
    @PERIODFROM NVARCHAR(6),
    @PERIODTO NVARCHAR(6),
    @EMPLOYEEFROM NVARCHAR(50) = N'',
    @EMPLOYEETO NVARCHAR(50) = N'',
    @Cycle NVARCHAR(200) = N'',
    @DATETYPE NVARCHAR(10) = N'',
    @CAT1 NVARCHAR(10) = N'',
    @CAT2 NVARCHAR(10) = N'',
    @GB1 NVARCHAR(100) = N'',
    @GB2 NVARCHAR(100) = N'',
    @ORDERBY NVARCHAR(100) = N'',
    @HIDEWAGE NVARCHAR(MAX) = N'',
    @XQUERY NVARCHAR(MAX) = N'',
    @UQUERY NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Department NVARCHAR(MAX) = N'',
    @CostCentre NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(1) = N'0',
    @showOCU NVARCHAR(10) = N'',
    @ReportType NVARCHAR(10) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @UserId NVARCHAR(50) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @COL1 NVARCHAR(200), @COL2 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @COL1 = CASE WHEN ISNULL(@GB1, N'') = N'' THEN N'''''' ELSE @GB1 END
    SET @COL2 = CASE WHEN ISNULL(@GB2, N'') = N'' THEN N'''''' ELSE @GB2 END
    SET @SQL = N'SELECT RTRIM(' + @COL1 + N') AS GB1, RTRIM(' + @COL2 + N') AS GB2, COUNT(DISTINCT P.EMPCODE) AS EMPCOUNT '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN EMPSERV ON EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'WHERE P.PERIOD BETWEEN @PERIODFROM AND @PERIODTO AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@EMPLOYEEFROM, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @EMPLOYEEFROM ' END
        + CASE WHEN ISNULL(@EMPLOYEETO, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @EMPLOYEETO ' END
        + CASE WHEN ISNULL(@Department, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @Department + N') ' END
        + CASE WHEN ISNULL(@CostCentre, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @CostCentre + N') ' END
        + ISNULL(@HIDEWAGE, N'') + N' ' + ISNULL(@XQUERY, N'') + N' ' + ISNULL(@UQUERY, N'')
        + CASE WHEN ISNULL(@GB1, N'') = N'' AND ISNULL(@GB2, N'') = N'' THEN N''
               ELSE N' GROUP BY ' + CASE WHEN ISNULL(@GB1, N'') = N'' THEN @COL2 WHEN ISNULL(@GB2, N'') = N'' THEN @COL1 ELSE @COL1 + N', ' + @COL2 END
                   + N' ORDER BY GB1, GB2' END
    EXEC sp_executesql @SQL, N'@PERIODFROM NVARCHAR(6), @PERIODTO NVARCHAR(6), @Cycle NVARCHAR(200), @EMPLOYEEFROM NVARCHAR(50), @EMPLOYEETO NVARCHAR(50)',
        @PERIODFROM, @PERIODTO, @Cycle, @EMPLOYEEFROM, @EMPLOYEETO
END
GO

-- The portrait summary's option showing the allowances and deductions by the second grouping as well.

-- PayrollReport_Portrait_GetAllowance_GB2 (table AllowanceGB2, the portrait summary's "allowances by the second grouping"
-- option): each second group's total of each allowance within the first (GB1, GB2), with the item's description and
-- IS_FUND, as PayrollReport_Portrait_GetAllowance.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetAllowance_GB2]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @Code2 NVARCHAR(100) = N'',
    @CodeType2 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200), @GB2 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @GB2 = CASE WHEN ISNULL(@Code2, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code2 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'LEFT JOIN CODE CODE2 ON CODE2.CODE = ' + @GB2 + N' AND CODE2.CATEGORY = @CodeType2 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT RTRIM(' + @GB1 + N') AS GB1, RTRIM(' + @GB2 + N') AS GB2, RTRIM(P.PAYCODE) AS PAYCODE, '
        + N'MAX(ISNULL(ALLOWNCE.[DESC], P.PAYCODE)) AS Description, SUM(P.AMT_EE) AS Amount, MAX(ALLOWNCE.IS_FUND) AS IS_FUND ' + @FROM
        + N'AND P.TRANSTYPE = ''ALLOW'' AND P.AMT_EE > 0 '
        + CASE WHEN @IncludePayItem = N'0' THEN N'AND (ALLOWNCE.IS_NPITEM <> ''T'' OR ALLOWNCE.IS_NPITEM IS NULL) ' ELSE N'' END
        + N'GROUP BY ' + @GB1 + N', ' + @GB2 + N', P.PAYCODE ORDER BY GB1, GB2, Description'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10), @CodeType2 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1, @CodeType2
END
GO

-- PayrollReport_Portrait_GetDeduction_GB2 (table DeductionGB2, the portrait summary's "allowances by the second grouping"
-- option): each second group's total of each deduction within the first (GB1, GB2), with the item's description and
-- IS_FUND, as PayrollReport_Portrait_GetDeduction.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetDeduction_GB2]
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @Code2 NVARCHAR(100) = N'',
    @CodeType2 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0',
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @CompanyProfile NVARCHAR(50) = N'',
    @IsZeroPayStaff NVARCHAR(10) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200), @GB2 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    SET @GB2 = CASE WHEN ISNULL(@Code2, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code2 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'LEFT JOIN CODE ON CODE.CODE = ' + @GB1 + N' AND CODE.CATEGORY = @CodeType1 '
        + N'LEFT JOIN CODE CODE2 ON CODE2.CODE = ' + @GB2 + N' AND CODE2.CATEGORY = @CodeType2 '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    SET @SQL = N'SELECT RTRIM(' + @GB1 + N') AS GB1, RTRIM(' + @GB2 + N') AS GB2, RTRIM(P.PAYCODE) AS PAYCODE, '
        + N'MAX(ISNULL(ALLOWNCE.[DESC], P.PAYCODE)) AS Description, SUM(P.AMT_EE) AS Amount, MAX(ALLOWNCE.IS_FUND) AS IS_FUND ' + @FROM
        + N'AND P.TRANSTYPE = ''ALLOW'' AND P.AMT_EE < 0 '
        + CASE WHEN @IncludePayItem = N'0' THEN N'AND (ALLOWNCE.IS_NPITEM <> ''T'' OR ALLOWNCE.IS_NPITEM IS NULL) ' ELSE N'' END
        + N'GROUP BY ' + @GB1 + N', ' + @GB2 + N', P.PAYCODE ORDER BY GB1, GB2, Description'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10), @CodeType2 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1, @CodeType2
END
GO


-- Payroll_EmployeeCountGB2 (006 PayrollAdapter.OpenEmpCountbyGB2, table EMPCOUNTGB2 of the payroll report grouped by
-- two fields): the number of employees paid by the first and second grouping (GB1, GB2, EMPCOUNT); it takes the
-- parameters of Payroll_EmployeeCount and counts as it does.
CREATE PROCEDURE [dbo].[Payroll_EmployeeCountGB2]
    @LOGINPERIOD NVARCHAR(6) = N'',
    @PERIODFROM NVARCHAR(6),
    @PERIODTO NVARCHAR(6),
    @EMPLOYEEFROM NVARCHAR(50) = N'',
    @EMPLOYEETO NVARCHAR(50) = N'',
    @Cycle NVARCHAR(200) = N'',
    @DATETYPE NVARCHAR(10) = N'',
    @CAT1 NVARCHAR(10) = N'',
    @CAT2 NVARCHAR(10) = N'',
    @GB1 NVARCHAR(100) = N'',
    @GB2 NVARCHAR(100) = N'',
    @ORDERBY NVARCHAR(100) = N'',
    @HIDEWAGE NVARCHAR(MAX) = N'',
    @XQUERY NVARCHAR(MAX) = N'',
    @UQUERY NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Department NVARCHAR(MAX) = N'',
    @CostCentre NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(1) = N'0',
    @showOCU NVARCHAR(10) = N'',
    @ReportType NVARCHAR(10) = N'',
    @MultiCurrency NVARCHAR(10) = N''
AS
BEGIN
    EXEC [dbo].[Payroll_EmployeeCount] @LOGINPERIOD = @LOGINPERIOD, @PERIODFROM = @PERIODFROM, @PERIODTO = @PERIODTO,
        @EMPLOYEEFROM = @EMPLOYEEFROM, @EMPLOYEETO = @EMPLOYEETO, @Cycle = @Cycle, @GB1 = @GB1, @GB2 = @GB2,
        @HIDEWAGE = @HIDEWAGE, @XQUERY = @XQUERY, @UQUERY = @UQUERY, @Department = @Department, @CostCentre = @CostCentre
END
GO

-- TMS_TRANS_JOB: the timesheet's job lines, one per employee, day and job (LINK_ID: the TMS_TRANS row),
-- with the hours booked to the job (normal, OT1-OT4) and the day-rate flags _DR1.._DR3. The labour costing
-- report (LabourCostNewAdapter) prices them from EMPMISC; the project costing loads read them too.
CREATE TABLE [dbo].[TMS_TRANS_JOB] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [LINK_ID] INT NULL,
    [DATE] DATETIME NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [JOB_NO] NVARCHAR(255) NULL,
    [ACTIVITY_NO] NVARCHAR(255) NULL,
    [TASK_NO] NVARCHAR(255) NULL,
    [REF_NO] NVARCHAR(255) NULL,
    [WK_HRS] FLOAT NULL,
    [NM_HRS] FLOAT NULL,
    [_OT1] FLOAT NULL,
    [_OT2] FLOAT NULL,
    [_OT3] FLOAT NULL,
    [_OT4] FLOAT NULL,
    [_DR1] FLOAT NULL,
    [_DR2] FLOAT NULL,
    [_DR3] FLOAT NULL,
    [WORKDAY] FLOAT NULL,
    [_ALW2] FLOAT NULL,
    [TIMEIN] NVARCHAR(10) NULL,
    [TIMEOUT] NVARCHAR(10) NULL
)
GO

-- SP_GET_LEAVECOSTING_FORMAT1 (002 LeaveCostLandscapeDAL.LeaveCostingReport1, ReportFlex/LeaveCostingReport_Landscape,
-- table EmpDetails; every report format runs it): the leave (@LeaveCode, ANNU) of each employee in service in the
-- login period (EMPSERV of @Period), as his EMP_LVTX row of that year and month holds it: brought forward (TXBF),
-- entitled (TXENTITLE), taken (TXTAKE) and balance (TXBALANCE), the balance valued at his daily rate (salary x 12 /
-- 52 / his days a week, 5 when none is set), as the annual leave costing report values it. Without "include B/F
-- leave" (@isBroughtForward other than True) the brought-forward days are left out of the balance. GB1/GB2 are the
-- page's groupings (DEP, CST, CAT, SEC, COMPANY: the EMPSERV code) with their code descriptions; the DAL adds the
-- employer CPF of format 1 from SP_RETRIEVE_EMPLOYER_MAX. @CompanyCode and @ExcludeResignedStaff are SQL conditions
-- the DAL builds (on EMPSERV and EMPLOYEE), as are the queries. Service points and off-in-lieu are not added in.
CREATE PROCEDURE [dbo].[SP_GET_LEAVECOSTING_FORMAT1]
    @Period NVARCHAR(6),
    @CompanyCode NVARCHAR(MAX) = N'',
    @LeaveCode NVARCHAR(20) = N'ANNU',
    @GroupBy1 NVARCHAR(20) = N'',
    @GroupBy2 NVARCHAR(20) = N'',
    @OrderBy NVARCHAR(100) = N'',
    @iSServicePoint NVARCHAR(10) = N'',
    @isOffInLieu NVARCHAR(10) = N'',
    @isBroughtForward NVARCHAR(10) = N'',
    @IYear NVARCHAR(4),
    @IMonth NVARCHAR(2),
    @Desc NVARCHAR(20) = N'',
    @ReportFormat NVARCHAR(10) = N'',
    @XQUERY NVARCHAR(MAX) = N'',
    @UQUERY NVARCHAR(MAX) = N'',
    @WQUERY NVARCHAR(MAX) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @ExcludeResignedStaff NVARCHAR(MAX) = N''
AS
BEGIN
    DECLARE @GB1 NVARCHAR(100) = CASE @GroupBy1 WHEN N'DEP' THEN N'EMPSERV.DEPARTMENT' WHEN N'CST' THEN N'EMPSERV.COST_CENTRE'
        WHEN N'CAT' THEN N'EMPSERV.CATEGORY' WHEN N'SEC' THEN N'EMPSERV.SECTION' WHEN N'COMPANY' THEN N'EMPSERV.COMPANY' ELSE N'''''' END
    DECLARE @GB2 NVARCHAR(100) = CASE @GroupBy2 WHEN N'DEP' THEN N'EMPSERV.DEPARTMENT' WHEN N'CST' THEN N'EMPSERV.COST_CENTRE'
        WHEN N'CAT' THEN N'EMPSERV.CATEGORY' WHEN N'SEC' THEN N'EMPSERV.SECTION' WHEN N'COMPANY' THEN N'EMPSERV.COMPANY' ELSE N'''''' END
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT ISNULL(' + @GB1 + N', '''') GB1, ISNULL(C1.[DESC], '''') GB1_DESC, ISNULL(' + @GB2 + N', '''') GB2, '
        + N'ISNULL(C2.[DESC], '''') GB2_DESC, EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.HIRED_DATE, EMPSERV.NEW_SALARY SALARY, '
        + N'ROUND(ISNULL(EMPSERV.NEW_SALARY, 0) * 12 / 52 / CASE WHEN ISNULL(EMPLOYEE.DAY_WORK_PERWEEK, 0) > 0 THEN EMPLOYEE.DAY_WORK_PERWEEK ELSE 5 END, 2) DAILY_RATE, '
        + N'ISNULL(L.TXBF, 0) LEAV_BF, ISNULL(L.TXENTITLE, 0) LEAV_ENTITLE, ISNULL(L.TXTAKE, 0) LEAV_TAKEN, '
        + N'ISNULL(L.TXBALANCE, 0) - CASE WHEN @isBroughtForward = ''True'' THEN 0 ELSE ISNULL(L.TXBF, 0) END LEAV_BAL, '
        + N'ROUND((ISNULL(L.TXBALANCE, 0) - CASE WHEN @isBroughtForward = ''True'' THEN 0 ELSE ISNULL(L.TXBF, 0) END) '
        + N'* ROUND(ISNULL(EMPSERV.NEW_SALARY, 0) * 12 / 52 / CASE WHEN ISNULL(EMPLOYEE.DAY_WORK_PERWEEK, 0) > 0 THEN EMPLOYEE.DAY_WORK_PERWEEK ELSE 5 END, 2), 2) LEAV_BAL_AMT '
        + N'FROM EMPLOYEE JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @Period '
        + N'LEFT JOIN EMP_LVTX L ON L.EMPCODE = EMPLOYEE.EMP_NO AND L.LEAVE_CODE = @LeaveCode AND L.[YEAR] = @IYear AND L.[MONTH] = @IMonth '
        + N'LEFT JOIN CODE C1 ON C1.CODE = ' + @GB1 + N' AND C1.CATEGORY = ' + CASE WHEN @GroupBy1 = N'COMPANY' THEN N'''CPY''' ELSE N'''' + @GroupBy1 + N'''' END + N' '
        + N'LEFT JOIN CODE C2 ON C2.CODE = ' + @GB2 + N' AND C2.CATEGORY = ' + CASE WHEN @GroupBy2 = N'COMPANY' THEN N'''CPY''' ELSE N'''' + @GroupBy2 + N'''' END + N' '
        + N'WHERE 1 = 1 ' + ISNULL(@CompanyCode, N'') + N' ' + ISNULL(@ExcludeResignedStaff, N'') + N' '
        + ISNULL(@XQUERY, N'') + N' ' + ISNULL(@UQUERY, N'') + N' ' + ISNULL(@WQUERY, N'')
        + N' ORDER BY 1, 3, ' + CASE WHEN @OrderBy = N'EMP_NAME' THEN N'EMPLOYEE.EMP_NAME' ELSE N'EMPLOYEE.EMP_NO' END
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @LeaveCode NVARCHAR(20), @IYear NVARCHAR(4), @IMonth NVARCHAR(2), @isBroughtForward NVARCHAR(10)',
        @Period, @LeaveCode, @IYear, @IMonth, @isBroughtForward
END
GO

-- SP_GET_GENERAL_LEAVE_EMP_FORMAT3 (002 EmpLvtxDAL.LoadCostingReport3, ReportFlex/LeaveCostingIndex format 3, table
-- EmployeeData): each employee in service in the login period (EMPSERV of @PERIOD) with his grouping (GB1/GB2: the
-- EMPSERV code of @GB1/@GB2 (DEP, CST, SEC, COM, CAT) followed by its code description, as the DAL spells it), his
-- department, basic salary, days worked a week (DAY_WORK_PERWEEK, which the BAL checks), the hours of his working day
-- (his pay group's PAYGROUPMASTER.WorkingHours of @Year, 8 when none) and his daily rate by the page's formula
-- (@Formula: 1 salary x 12 / 52 / days a week; 2 the period's GRP hourly rate (YTDEMPL) x the day's hours; 3 salary
-- / 26; 4 salary / the working days of an average month, days a week x 52 / 12). The department list, company, resigned
-- staff filter and queries are SQL conditions the page builds on EMPLOYEE and EMPSERV.
CREATE PROCEDURE [dbo].[SP_GET_GENERAL_LEAVE_EMP_FORMAT3]
    @GB1 NVARCHAR(20) = N'',
    @GB2 NVARCHAR(20) = N'',
    @COLUMNNAME1 NVARCHAR(100) = N'',
    @COLUMNNAME2 NVARCHAR(100) = N'',
    @COMPANYCODE NVARCHAR(MAX) = N'',
    @XQUERY NVARCHAR(MAX) = N'',
    @UQUERY NVARCHAR(MAX) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @WQUERY NVARCHAR(MAX) = N'',
    @PERIOD NVARCHAR(6),
    @Formula INT = 1,
    @DefaultDate NVARCHAR(20) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @Year NVARCHAR(4) = N'',
    @LeaveCode NVARCHAR(MAX) = N'',
    @STRDEPLIST NVARCHAR(MAX) = N'',
    @IncludeFlag NVARCHAR(MAX) = N'',
    @OrderBy NVARCHAR(100) = N''
AS
BEGIN
    DECLARE @C1 NVARCHAR(100) = CASE @GB1 WHEN N'DEP' THEN N'DEPARTMENT' WHEN N'CST' THEN N'COST_CENTRE' WHEN N'SEC' THEN N'SECTION'
        WHEN N'COM' THEN N'COMPANY' WHEN N'CAT' THEN N'CATEGORY' ELSE N'' END
    DECLARE @C2 NVARCHAR(100) = CASE @GB2 WHEN N'DEP' THEN N'DEPARTMENT' WHEN N'CST' THEN N'COST_CENTRE' WHEN N'SEC' THEN N'SECTION'
        WHEN N'COM' THEN N'COMPANY' WHEN N'CAT' THEN N'CATEGORY' ELSE N'' END
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT '
        + CASE WHEN @C1 = N'' THEN N''''' ' ELSE N'ISNULL(TRIM(EMPSERV.' + @C1 + N'), '''') + ISNULL((SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = ''' + @GB1 + N''' AND CODE = EMPSERV.' + @C1 + N'), '''') ' END + N'GB1, '
        + CASE WHEN @C2 = N'' THEN N''''' ' ELSE N'ISNULL(TRIM(EMPSERV.' + @C2 + N'), '''') + ISNULL((SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = ''' + @GB2 + N''' AND CODE = EMPSERV.' + @C2 + N'), '''') ' END + N'GB2, '
        + N'EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPSERV.DEPARTMENT, ISNULL(EMPSERV.NEW_SALARY, 0) BASIC_SALARY, EMPLOYEE.DAY_WORK_PERWEEK, '
        + N'CAST(ISNULL((SELECT TOP 1 CAST(G.WorkingHours AS FLOAT) FROM PAYGROUPMASTER G WHERE G.PayGroup = EMPLOYEE.PAY_GROUP AND G.[Year] = CAST(@Year AS INT)), 8) AS FLOAT) WORKINGHOURS, '
        + N'CAST(ROUND(CASE @Formula '
        + N'WHEN 2 THEN ISNULL((SELECT TOP 1 Y.GRP_H_RATE FROM YTDEMPL Y WHERE Y.EMP_CODE = EMPLOYEE.EMP_NO AND Y.PERIOD = @PERIOD), 0) '
        + N'* ISNULL((SELECT TOP 1 CAST(G.WorkingHours AS FLOAT) FROM PAYGROUPMASTER G WHERE G.PayGroup = EMPLOYEE.PAY_GROUP AND G.[Year] = CAST(@Year AS INT)), 8) '
        + N'WHEN 3 THEN ISNULL(EMPSERV.NEW_SALARY, 0) / 26 '
        + N'WHEN 4 THEN CASE WHEN ISNULL(EMPLOYEE.DAY_WORK_PERWEEK, 0) > 0 THEN ISNULL(EMPSERV.NEW_SALARY, 0) * 12 / (EMPLOYEE.DAY_WORK_PERWEEK * 52) ELSE 0 END '
        + N'ELSE CASE WHEN ISNULL(EMPLOYEE.DAY_WORK_PERWEEK, 0) > 0 THEN ISNULL(EMPSERV.NEW_SALARY, 0) * 12 / 52 / EMPLOYEE.DAY_WORK_PERWEEK ELSE 0 END END, 2) AS FLOAT) DAILYRATE '
        + N'FROM EMPLOYEE JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @PERIOD '
        + N'WHERE 1 = 1 ' + ISNULL(@COMPANYCODE, N'') + N' ' + ISNULL(@STRDEPLIST, N'') + N' ' + ISNULL(@IncludeFlag, N'') + N' '
        + ISNULL(@XQUERY, N'') + N' ' + ISNULL(@UQUERY, N'') + N' ' + ISNULL(@HideWage, N'') + N' ' + ISNULL(@WQUERY, N'')
        + N' ORDER BY 1, 2, ' + CASE WHEN @OrderBy = N'EMP_NAME' THEN N'EMPLOYEE.EMP_NAME' ELSE N'EMPLOYEE.EMP_NO' END
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6), @Year NVARCHAR(4), @Formula INT', @PERIOD, @Year, @Formula
END
GO

-- SP_GET_GENERAL_LEAVE_LEV_FORMAT3 (002 EmpLvtxDAL.LoadCostingReport3, table LeaveData): each employee's leave of the
-- chosen codes (@LeaveCode, the page's in-list, ANNU','MC) as his EMP_LVTX row of the login month (EL1: @Year and the
-- month of @PERIOD, or its [DESC] @CurrDesc, e.g. Jan/2026) holds it, against his row of the month before (EL2):
-- brought forward (TXBF2, else TXBF), earned in the year (TXENTITLE) and in the month (its rise since the month
-- before), taken in the year (TXTAKE) and in the month (its rise), and the balance carried forward (TXBALANCE).
-- LEAVE_TAKEN_CURR_H is left 0: the DAL fills it from the day's working hours. @XQUERY names the employee as EL1.EMPCODE.
CREATE PROCEDURE [dbo].[SP_GET_GENERAL_LEAVE_LEV_FORMAT3]
    @PERIOD NVARCHAR(6),
    @Year NVARCHAR(4),
    @CurrDesc NVARCHAR(20) = N'',
    @XQUERY NVARCHAR(MAX) = N'',
    @LeaveCode NVARCHAR(MAX) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT EL1.EMPCODE, EL1.LEAVE_CODE, CAST(ISNULL(EL1.TXBF2, ISNULL(EL1.TXBF, 0)) AS FLOAT) LEAVE_BALANCE_BF, '
        + N'CAST(ISNULL(EL1.TXENTITLE, 0) AS FLOAT) LEAVE_EARNED_YTD, CAST(ISNULL(EL1.TXENTITLE, 0) - ISNULL(EL2.TXENTITLE, 0) AS FLOAT) LEAVE_EARNED_CURR, '
        + N'CAST(ISNULL(EL1.TXTAKE, 0) AS FLOAT) LEAVE_TAKEN_YTD, CAST(ISNULL(EL1.TXTAKE, 0) - ISNULL(EL2.TXTAKE, 0) AS FLOAT) LEAVE_TAKEN_CURR_D, '
        + N'CAST(0 AS FLOAT) LEAVE_TAKEN_CURR_H, CAST(ISNULL(EL1.TXBALANCE, 0) AS FLOAT) LEAVE_BALANCE_CF '
        + N'FROM EMP_LVTX EL1 LEFT JOIN EMP_LVTX EL2 ON EL2.EMPCODE = EL1.EMPCODE AND EL2.LEAVE_CODE = EL1.LEAVE_CODE AND EL2.[YEAR] = EL1.[YEAR] '
        + N'AND CAST(EL2.[MONTH] AS INT) = CAST(EL1.[MONTH] AS INT) - 1 '
        + N'WHERE EL1.[YEAR] = @Year AND (CAST(EL1.[MONTH] AS INT) = CAST(RIGHT(@PERIOD, 2) AS INT) OR EL1.[DESC] = @CurrDesc) '
        + N'AND EL1.LEAVE_CODE IN (''' + ISNULL(@LeaveCode, N'') + N''') ' + ISNULL(@XQUERY, N'')
        + N' ORDER BY EL1.EMPCODE, EL1.LEAVE_CODE'
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6), @Year NVARCHAR(4), @CurrDesc NVARCHAR(20)', @PERIOD, @Year, @CurrDesc
END
GO

-- SP_GET_GENERAL_LEAVE_FORMAT1 (002 EmpLvtxDAL.LoadCostingReport1, ReportFlex/LeaveCostingIndex format 1): the leave of
-- the chosen codes (@LeaveCode, the page's in-list) of each employee in service in the login period (EMPSERV of
-- @PERIOD), as his EMP_LVTX row of the login month holds it against the month before (as format 3 reads them): entitled
-- in the month and the year (CurM/CurY_ENT_Day), taken in the month and the year (CurM/CurY_LEV_Day) and the balance
-- (LEV_BAL, capped at @EncashmentCap days when one is given), each valued at his daily rate by the page's formula
-- (@Formula, as in SP_GET_GENERAL_LEAVE_EMP_FORMAT3). GB1/GB2 are the EMPSERV code of @GB1/@GB2 and its description,
-- LEAVE_CODE_D the leave's description (its code when it has none). @ReportFormat: D one row per employee and leave (A:
-- the employee, so that @ZeroPay's "AND (A.LEV_BAL) > 0" applies), S the totals per grouping and leave, O the employees
-- per grouping and leave, Sub the employees per grouping (EMPCOUNT). Employer_CPF, Total_AMT and AVG_AMT are left 0:
-- the DAL fills them. The department list, company, resigned staff filter and queries are SQL conditions the page
-- builds on EMPLOYEE and EMPSERV; service points are not added in.
CREATE PROCEDURE [dbo].[SP_GET_GENERAL_LEAVE_FORMAT1]
    @GB1 NVARCHAR(20) = N'',
    @GB2 NVARCHAR(20) = N'',
    @COLUMNNAME1 NVARCHAR(100) = N'',
    @COLUMNNAME2 NVARCHAR(100) = N'',
    @COMPANYCODE NVARCHAR(MAX) = N'',
    @XQUERY NVARCHAR(MAX) = N'',
    @UQUERY NVARCHAR(MAX) = N'',
    @WQUERY NVARCHAR(MAX) = N'',
    @ZeroPay NVARCHAR(MAX) = N'',
    @PERIOD NVARCHAR(6),
    @ServicePoint NVARCHAR(10) = N'',
    @Formula INT = 1,
    @CYCLE NVARCHAR(10) = N'',
    @Desc NVARCHAR(20) = N'',
    @DefaultDate NVARCHAR(20) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @Year NVARCHAR(4) = N'',
    @LeaveCode NVARCHAR(MAX) = N'',
    @STRDEPLIST NVARCHAR(MAX) = N'',
    @IncludeFlag NVARCHAR(MAX) = N'',
    @ReportFormat NVARCHAR(10) = N'D',
    @OrderBy NVARCHAR(100) = N'',
    @EncashmentCap FLOAT = 0
AS
BEGIN
    DECLARE @C1 NVARCHAR(100) = CASE @GB1 WHEN N'DEP' THEN N'DEPARTMENT' WHEN N'CST' THEN N'COST_CENTRE' WHEN N'SEC' THEN N'SECTION'
        WHEN N'COM' THEN N'COMPANY' WHEN N'CAT' THEN N'CATEGORY' ELSE N'' END
    DECLARE @C2 NVARCHAR(100) = CASE @GB2 WHEN N'DEP' THEN N'DEPARTMENT' WHEN N'CST' THEN N'COST_CENTRE' WHEN N'SEC' THEN N'SECTION'
        WHEN N'COM' THEN N'COMPANY' WHEN N'CAT' THEN N'CATEGORY' ELSE N'' END
    DECLARE @A NVARCHAR(MAX) = N'SELECT '
        + CASE WHEN @C1 = N'' THEN N''''' ' ELSE N'ISNULL(TRIM(EMPSERV.' + @C1 + N'), '''') + ISNULL((SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = ''' + @GB1 + N''' AND CODE = EMPSERV.' + @C1 + N'), '''') ' END + N'GB1, '
        + CASE WHEN @C2 = N'' THEN N''''' ' ELSE N'ISNULL(TRIM(EMPSERV.' + @C2 + N'), '''') + ISNULL((SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = ''' + @GB2 + N''' AND CODE = EMPSERV.' + @C2 + N'), '''') ' END + N'GB2, '
        + N'EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EL1.LEAVE_CODE, ISNULL((SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = ''LEA'' AND CODE = EL1.LEAVE_CODE), EL1.LEAVE_CODE) LEAVE_CODE_D, '
        + N'ROUND(CASE @Formula '
        + N'WHEN 2 THEN ISNULL((SELECT TOP 1 Y.GRP_H_RATE FROM YTDEMPL Y WHERE Y.EMP_CODE = EMPLOYEE.EMP_NO AND Y.PERIOD = @PERIOD), 0) '
        + N'* ISNULL((SELECT TOP 1 CAST(G.WorkingHours AS FLOAT) FROM PAYGROUPMASTER G WHERE G.PayGroup = EMPLOYEE.PAY_GROUP AND G.[Year] = CAST(@Year AS INT)), 8) '
        + N'WHEN 3 THEN ISNULL(EMPSERV.NEW_SALARY, 0) / 26 '
        + N'WHEN 4 THEN CASE WHEN ISNULL(EMPLOYEE.DAY_WORK_PERWEEK, 0) > 0 THEN ISNULL(EMPSERV.NEW_SALARY, 0) * 12 / (EMPLOYEE.DAY_WORK_PERWEEK * 52) ELSE 0 END '
        + N'ELSE CASE WHEN ISNULL(EMPLOYEE.DAY_WORK_PERWEEK, 0) > 0 THEN ISNULL(EMPSERV.NEW_SALARY, 0) * 12 / 52 / EMPLOYEE.DAY_WORK_PERWEEK ELSE 0 END END, 2) DAILY_RATE, '
        + N'ISNULL(EL1.TXENTITLE, 0) - ISNULL(EL2.TXENTITLE, 0) ENT_M, ISNULL(EL1.TXENTITLE, 0) ENT_Y, '
        + N'ISNULL(EL1.TXTAKE, 0) - ISNULL(EL2.TXTAKE, 0) LEV_M, ISNULL(EL1.TXTAKE, 0) LEV_Y, '
        + N'CASE WHEN @EncashmentCap > 0 AND ISNULL(EL1.TXBALANCE, 0) > @EncashmentCap THEN @EncashmentCap ELSE ISNULL(EL1.TXBALANCE, 0) END LEV_BAL '
        + N'FROM EMPLOYEE JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @PERIOD '
        + N'JOIN EMP_LVTX EL1 ON EL1.EMPCODE = EMPLOYEE.EMP_NO AND EL1.[YEAR] = @Year AND (CAST(EL1.[MONTH] AS INT) = CAST(RIGHT(@PERIOD, 2) AS INT) OR EL1.[DESC] = @Desc) '
        + N'LEFT JOIN EMP_LVTX EL2 ON EL2.EMPCODE = EL1.EMPCODE AND EL2.LEAVE_CODE = EL1.LEAVE_CODE AND EL2.[YEAR] = EL1.[YEAR] AND CAST(EL2.[MONTH] AS INT) = CAST(EL1.[MONTH] AS INT) - 1 '
        + N'WHERE EL1.LEAVE_CODE IN (''' + ISNULL(@LeaveCode, N'') + N''') ' + ISNULL(@COMPANYCODE, N'') + N' ' + ISNULL(@STRDEPLIST, N'') + N' '
        + ISNULL(@IncludeFlag, N'') + N' ' + ISNULL(@XQUERY, N'') + N' ' + ISNULL(@UQUERY, N'') + N' ' + ISNULL(@WQUERY, N'') + N' ' + ISNULL(@HideWage, N'')
    DECLARE @SQL NVARCHAR(MAX) = CASE @ReportFormat
        WHEN N'S' THEN N'SELECT A.GB1, A.GB2, A.LEAVE_CODE_D, SUM(A.ENT_M) CurM_ENT_Day, SUM(ROUND(A.ENT_M * A.DAILY_RATE, 2)) CurM_ENT_AMT, '
            + N'SUM(A.ENT_Y) CurY_ENT_Day, SUM(ROUND(A.ENT_Y * A.DAILY_RATE, 2)) CurY_ENT_AMT, SUM(A.LEV_M) CurM_LEV_Day, SUM(ROUND(A.LEV_M * A.DAILY_RATE, 2)) CurM_LEV_AMT, '
            + N'SUM(A.LEV_Y) CurY_LEV_Day, SUM(ROUND(A.LEV_Y * A.DAILY_RATE, 2)) CurY_LEV_AMT, SUM(A.LEV_BAL) LEV_BAL, SUM(ROUND(A.LEV_BAL * A.DAILY_RATE, 2)) LEV_BAL_AMT, '
            + N'CAST(0 AS FLOAT) Employer_CPF, CAST(0 AS FLOAT) Total_AMT, CAST(0 AS FLOAT) AVG_AMT '
            + N'FROM (' + @A + N') A WHERE 1 = 1 ' + ISNULL(@ZeroPay, N'') + N' GROUP BY A.GB1, A.GB2, A.LEAVE_CODE_D ORDER BY A.GB1, A.GB2, A.LEAVE_CODE_D'
        WHEN N'O' THEN N'SELECT A.GB1, A.GB2, A.LEAVE_CODE_D, COUNT(*) EMPCOUNT FROM (' + @A + N') A WHERE 1 = 1 ' + ISNULL(@ZeroPay, N'')
            + N' GROUP BY A.GB1, A.GB2, A.LEAVE_CODE_D ORDER BY A.GB1, A.GB2, A.LEAVE_CODE_D'
        WHEN N'Sub' THEN N'SELECT A.GB1, A.GB2, COUNT(DISTINCT A.EMP_NO) EMPCOUNT FROM (' + @A + N') A WHERE 1 = 1 ' + ISNULL(@ZeroPay, N'')
            + N' GROUP BY A.GB1, A.GB2 ORDER BY A.GB1, A.GB2'
        ELSE N'SELECT A.GB1, A.GB2, A.EMP_NO, A.EMP_NAME, A.LEAVE_CODE, A.LEAVE_CODE_D, A.DAILY_RATE, A.ENT_M CurM_ENT_Day, ROUND(A.ENT_M * A.DAILY_RATE, 2) CurM_ENT_AMT, '
            + N'A.ENT_Y CurY_ENT_Day, ROUND(A.ENT_Y * A.DAILY_RATE, 2) CurY_ENT_AMT, A.LEV_M CurM_LEV_Day, ROUND(A.LEV_M * A.DAILY_RATE, 2) CurM_LEV_AMT, '
            + N'A.LEV_Y CurY_LEV_Day, ROUND(A.LEV_Y * A.DAILY_RATE, 2) CurY_LEV_AMT, A.LEV_BAL, ROUND(A.LEV_BAL * A.DAILY_RATE, 2) LEV_BAL_AMT, '
            + N'CAST(0 AS FLOAT) Employer_CPF, CAST(0 AS FLOAT) Total_AMT, CAST(0 AS FLOAT) AVG_AMT '
            + N'FROM (' + @A + N') A WHERE 1 = 1 ' + ISNULL(@ZeroPay, N'') + N' ORDER BY A.GB1, A.GB2, '
            + CASE WHEN @OrderBy = N'EMP_NAME' THEN N'A.EMP_NAME' ELSE N'A.EMP_NO' END
        END
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6), @Year NVARCHAR(4), @Desc NVARCHAR(20), @Formula INT, @EncashmentCap FLOAT',
        @PERIOD, @Year, @Desc, @Formula, @EncashmentCap
END
GO

-- SP_GET_LIEU_LEAVE_FORMAT1 (EmpLvtxDAL.LoadCostingReport1): the same figures for the off-in-lieu leave codes the page
-- chose (@LeaveCode: those of E_SETUP0 OIL_LV_CODE or of leave type OIL), which the DAL adds to the other leave's rows.
CREATE PROCEDURE [dbo].[SP_GET_LIEU_LEAVE_FORMAT1]
    @GB1 NVARCHAR(20) = N'',
    @GB2 NVARCHAR(20) = N'',
    @COLUMNNAME1 NVARCHAR(100) = N'',
    @COLUMNNAME2 NVARCHAR(100) = N'',
    @COMPANYCODE NVARCHAR(MAX) = N'',
    @XQUERY NVARCHAR(MAX) = N'',
    @UQUERY NVARCHAR(MAX) = N'',
    @WQUERY NVARCHAR(MAX) = N'',
    @ZeroPay NVARCHAR(MAX) = N'',
    @PERIOD NVARCHAR(6),
    @ServicePoint NVARCHAR(10) = N'',
    @Formula INT = 1,
    @CYCLE NVARCHAR(10) = N'',
    @Desc NVARCHAR(20) = N'',
    @DefaultDate NVARCHAR(20) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @Year NVARCHAR(4) = N'',
    @LeaveCode NVARCHAR(MAX) = N'',
    @STRDEPLIST NVARCHAR(MAX) = N'',
    @IncludeFlag NVARCHAR(MAX) = N'',
    @ReportFormat NVARCHAR(10) = N'D',
    @OrderBy NVARCHAR(100) = N'',
    @EncashmentCap FLOAT = 0
AS
BEGIN
    EXEC [dbo].[SP_GET_GENERAL_LEAVE_FORMAT1] @GB1 = @GB1, @GB2 = @GB2, @COMPANYCODE = @COMPANYCODE, @XQUERY = @XQUERY,
        @UQUERY = @UQUERY, @WQUERY = @WQUERY, @ZeroPay = @ZeroPay, @PERIOD = @PERIOD, @Formula = @Formula, @Desc = @Desc,
        @HideWage = @HideWage, @Year = @Year, @LeaveCode = @LeaveCode, @STRDEPLIST = @STRDEPLIST, @IncludeFlag = @IncludeFlag,
        @ReportFormat = @ReportFormat, @OrderBy = @OrderBy, @EncashmentCap = @EncashmentCap
END
GO

-- SP_GET_GENERAL_LEAVE_FORMAT2 (002 EmpLvtxDAL.LoadCostingReport2, ReportFlex/LeaveCostingIndex format 2): the same
-- employees, leave and daily rate as format 1 (SP_GET_GENERAL_LEAVE_FORMAT1), laid out as a movement of the month:
-- the year's full entitlement (LEV_ENT_DAY: TXTOTAL, else TXENTITLE), the balance brought forward (LEV_BAL: the month
-- before's TXBALANCE, or the year's B/F in its first month), earned in the month (LEV_ERN_DAY), taken in the month
-- (CurM_LEV_Day) and the balance carried forward (LEV_BAL_CF_D: TXBALANCE, capped at @EncashmentCap), each with its
-- amount, and the basic salary. @ReportFormat D, S, O and Sub as in format 1; @XPeriod (the year before's December)
-- is not needed.
CREATE PROCEDURE [dbo].[SP_GET_GENERAL_LEAVE_FORMAT2]
    @GB1 NVARCHAR(20) = N'',
    @GB2 NVARCHAR(20) = N'',
    @COLUMNNAME1 NVARCHAR(100) = N'',
    @COLUMNNAME2 NVARCHAR(100) = N'',
    @COMPANYCODE NVARCHAR(MAX) = N'',
    @XQUERY NVARCHAR(MAX) = N'',
    @UQUERY NVARCHAR(MAX) = N'',
    @WQUERY NVARCHAR(MAX) = N'',
    @ZeroPay NVARCHAR(MAX) = N'',
    @PERIOD NVARCHAR(6),
    @ServicePoint NVARCHAR(10) = N'',
    @Formula INT = 1,
    @CYCLE NVARCHAR(10) = N'',
    @Desc NVARCHAR(20) = N'',
    @DefaultDate NVARCHAR(20) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @Year NVARCHAR(4) = N'',
    @LeaveCode NVARCHAR(MAX) = N'',
    @STRDEPLIST NVARCHAR(MAX) = N'',
    @IncludeFlag NVARCHAR(MAX) = N'',
    @ReportFormat NVARCHAR(10) = N'D',
    @OrderBy NVARCHAR(100) = N'',
    @EncashmentCap FLOAT = 0,
    @XPeriod NVARCHAR(6) = N''
AS
BEGIN
    DECLARE @C1 NVARCHAR(100) = CASE @GB1 WHEN N'DEP' THEN N'DEPARTMENT' WHEN N'CST' THEN N'COST_CENTRE' WHEN N'SEC' THEN N'SECTION'
        WHEN N'COM' THEN N'COMPANY' WHEN N'CAT' THEN N'CATEGORY' ELSE N'' END
    DECLARE @C2 NVARCHAR(100) = CASE @GB2 WHEN N'DEP' THEN N'DEPARTMENT' WHEN N'CST' THEN N'COST_CENTRE' WHEN N'SEC' THEN N'SECTION'
        WHEN N'COM' THEN N'COMPANY' WHEN N'CAT' THEN N'CATEGORY' ELSE N'' END
    DECLARE @A NVARCHAR(MAX) = N'SELECT '
        + CASE WHEN @C1 = N'' THEN N''''' ' ELSE N'ISNULL(TRIM(EMPSERV.' + @C1 + N'), '''') + ISNULL((SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = ''' + @GB1 + N''' AND CODE = EMPSERV.' + @C1 + N'), '''') ' END + N'GB1, '
        + CASE WHEN @C2 = N'' THEN N''''' ' ELSE N'ISNULL(TRIM(EMPSERV.' + @C2 + N'), '''') + ISNULL((SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = ''' + @GB2 + N''' AND CODE = EMPSERV.' + @C2 + N'), '''') ' END + N'GB2, '
        + N'EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EL1.LEAVE_CODE, ISNULL((SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = ''LEA'' AND CODE = EL1.LEAVE_CODE), EL1.LEAVE_CODE) LEAVE_CODE_D, '
        + N'ROUND(CASE @Formula '
        + N'WHEN 2 THEN ISNULL((SELECT TOP 1 Y.GRP_H_RATE FROM YTDEMPL Y WHERE Y.EMP_CODE = EMPLOYEE.EMP_NO AND Y.PERIOD = @PERIOD), 0) '
        + N'* ISNULL((SELECT TOP 1 CAST(G.WorkingHours AS FLOAT) FROM PAYGROUPMASTER G WHERE G.PayGroup = EMPLOYEE.PAY_GROUP AND G.[Year] = CAST(@Year AS INT)), 8) '
        + N'WHEN 3 THEN ISNULL(EMPSERV.NEW_SALARY, 0) / 26 '
        + N'WHEN 4 THEN CASE WHEN ISNULL(EMPLOYEE.DAY_WORK_PERWEEK, 0) > 0 THEN ISNULL(EMPSERV.NEW_SALARY, 0) * 12 / (EMPLOYEE.DAY_WORK_PERWEEK * 52) ELSE 0 END '
        + N'ELSE CASE WHEN ISNULL(EMPLOYEE.DAY_WORK_PERWEEK, 0) > 0 THEN ISNULL(EMPSERV.NEW_SALARY, 0) * 12 / 52 / EMPLOYEE.DAY_WORK_PERWEEK ELSE 0 END END, 2) DAILY_RATE, '
        + N'ISNULL(EMPSERV.NEW_SALARY, 0) BASIC_SALARY, ISNULL(EL1.TXTOTAL, ISNULL(EL1.TXENTITLE, 0)) ENT_FULL, '
        + N'CASE WHEN EL2.EMPCODE IS NULL THEN ISNULL(EL1.TXBF2, ISNULL(EL1.TXBF, 0)) ELSE ISNULL(EL2.TXBALANCE, 0) END LEV_BAL, '
        + N'ISNULL(EL1.TXENTITLE, 0) - ISNULL(EL2.TXENTITLE, 0) ENT_M, '
        + N'ISNULL(EL1.TXTAKE, 0) - ISNULL(EL2.TXTAKE, 0) LEV_M, '
        + N'CASE WHEN @EncashmentCap > 0 AND ISNULL(EL1.TXBALANCE, 0) > @EncashmentCap THEN @EncashmentCap ELSE ISNULL(EL1.TXBALANCE, 0) END BAL_CF '
        + N'FROM EMPLOYEE JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @PERIOD '
        + N'JOIN EMP_LVTX EL1 ON EL1.EMPCODE = EMPLOYEE.EMP_NO AND EL1.[YEAR] = @Year AND (CAST(EL1.[MONTH] AS INT) = CAST(RIGHT(@PERIOD, 2) AS INT) OR EL1.[DESC] = @Desc) '
        + N'LEFT JOIN EMP_LVTX EL2 ON EL2.EMPCODE = EL1.EMPCODE AND EL2.LEAVE_CODE = EL1.LEAVE_CODE AND EL2.[YEAR] = EL1.[YEAR] AND CAST(EL2.[MONTH] AS INT) = CAST(EL1.[MONTH] AS INT) - 1 '
        + N'WHERE EL1.LEAVE_CODE IN (''' + ISNULL(@LeaveCode, N'') + N''') ' + ISNULL(@COMPANYCODE, N'') + N' ' + ISNULL(@STRDEPLIST, N'') + N' '
        + ISNULL(@IncludeFlag, N'') + N' ' + ISNULL(@XQUERY, N'') + N' ' + ISNULL(@UQUERY, N'') + N' ' + ISNULL(@WQUERY, N'') + N' ' + ISNULL(@HideWage, N'')
    DECLARE @SQL NVARCHAR(MAX) = CASE @ReportFormat
        WHEN N'S' THEN N'SELECT A.GB1, A.GB2, A.LEAVE_CODE_D, SUM(A.BASIC_SALARY) Basic_Salary, SUM(A.ENT_FULL) LEV_ENT_DAY, SUM(ROUND(A.ENT_FULL * A.DAILY_RATE, 2)) LEV_ENT_AMT, '
            + N'SUM(A.LEV_BAL) LEV_BAL, SUM(ROUND(A.LEV_BAL * A.DAILY_RATE, 2)) LEV_BAL_AMT, SUM(A.ENT_M) LEV_ERN_DAY, SUM(ROUND(A.ENT_M * A.DAILY_RATE, 2)) LEV_ERN_AMT, '
            + N'SUM(A.LEV_M) CurM_LEV_Day, SUM(ROUND(A.LEV_M * A.DAILY_RATE, 2)) CurM_LEV_AMT, SUM(A.BAL_CF) LEV_BAL_CF_D, SUM(ROUND(A.BAL_CF * A.DAILY_RATE, 2)) LEV_BAL_CF_D_AMT '
            + N'FROM (' + @A + N') A WHERE 1 = 1 ' + ISNULL(@ZeroPay, N'') + N' GROUP BY A.GB1, A.GB2, A.LEAVE_CODE_D ORDER BY A.GB1, A.GB2, A.LEAVE_CODE_D'
        WHEN N'O' THEN N'SELECT A.GB1, A.GB2, A.LEAVE_CODE_D, COUNT(*) EMPCOUNT FROM (' + @A + N') A WHERE 1 = 1 ' + ISNULL(@ZeroPay, N'')
            + N' GROUP BY A.GB1, A.GB2, A.LEAVE_CODE_D ORDER BY A.GB1, A.GB2, A.LEAVE_CODE_D'
        WHEN N'Sub' THEN N'SELECT A.GB1, A.GB2, COUNT(DISTINCT A.EMP_NO) EMPCOUNT FROM (' + @A + N') A WHERE 1 = 1 ' + ISNULL(@ZeroPay, N'')
            + N' GROUP BY A.GB1, A.GB2 ORDER BY A.GB1, A.GB2'
        ELSE N'SELECT A.GB1, A.GB2, A.EMP_NO, A.EMP_NAME, A.LEAVE_CODE, A.LEAVE_CODE_D, A.BASIC_SALARY Basic_Salary, A.DAILY_RATE, '
            + N'A.ENT_FULL LEV_ENT_DAY, ROUND(A.ENT_FULL * A.DAILY_RATE, 2) LEV_ENT_AMT, A.LEV_BAL, ROUND(A.LEV_BAL * A.DAILY_RATE, 2) LEV_BAL_AMT, '
            + N'A.ENT_M LEV_ERN_DAY, ROUND(A.ENT_M * A.DAILY_RATE, 2) LEV_ERN_AMT, A.LEV_M CurM_LEV_Day, ROUND(A.LEV_M * A.DAILY_RATE, 2) CurM_LEV_AMT, '
            + N'A.BAL_CF LEV_BAL_CF_D, ROUND(A.BAL_CF * A.DAILY_RATE, 2) LEV_BAL_CF_D_AMT '
            + N'FROM (' + @A + N') A WHERE 1 = 1 ' + ISNULL(@ZeroPay, N'') + N' ORDER BY A.GB1, A.GB2, '
            + CASE WHEN @OrderBy = N'EMP_NAME' THEN N'A.EMP_NAME' ELSE N'A.EMP_NO' END
        END
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6), @Year NVARCHAR(4), @Desc NVARCHAR(20), @Formula INT, @EncashmentCap FLOAT',
        @PERIOD, @Year, @Desc, @Formula, @EncashmentCap
END
GO

-- SP_GET_LIEU_LEAVE_FORMAT2 (EmpLvtxDAL.LoadCostingReport2): format 2's figures for the off-in-lieu leave codes the page
-- chose, which the DAL adds to the other leave's rows.
CREATE PROCEDURE [dbo].[SP_GET_LIEU_LEAVE_FORMAT2]
    @GB1 NVARCHAR(20) = N'',
    @GB2 NVARCHAR(20) = N'',
    @COLUMNNAME1 NVARCHAR(100) = N'',
    @COLUMNNAME2 NVARCHAR(100) = N'',
    @COMPANYCODE NVARCHAR(MAX) = N'',
    @XQUERY NVARCHAR(MAX) = N'',
    @UQUERY NVARCHAR(MAX) = N'',
    @WQUERY NVARCHAR(MAX) = N'',
    @ZeroPay NVARCHAR(MAX) = N'',
    @PERIOD NVARCHAR(6),
    @ServicePoint NVARCHAR(10) = N'',
    @Formula INT = 1,
    @CYCLE NVARCHAR(10) = N'',
    @Desc NVARCHAR(20) = N'',
    @DefaultDate NVARCHAR(20) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @Year NVARCHAR(4) = N'',
    @LeaveCode NVARCHAR(MAX) = N'',
    @STRDEPLIST NVARCHAR(MAX) = N'',
    @IncludeFlag NVARCHAR(MAX) = N'',
    @ReportFormat NVARCHAR(10) = N'D',
    @OrderBy NVARCHAR(100) = N'',
    @EncashmentCap FLOAT = 0
AS
BEGIN
    EXEC [dbo].[SP_GET_GENERAL_LEAVE_FORMAT2] @GB1 = @GB1, @GB2 = @GB2, @COMPANYCODE = @COMPANYCODE, @XQUERY = @XQUERY,
        @UQUERY = @UQUERY, @WQUERY = @WQUERY, @ZeroPay = @ZeroPay, @PERIOD = @PERIOD, @Formula = @Formula, @Desc = @Desc,
        @HideWage = @HideWage, @Year = @Year, @LeaveCode = @LeaveCode, @STRDEPLIST = @STRDEPLIST, @IncludeFlag = @IncludeFlag,
        @ReportFormat = @ReportFormat, @OrderBy = @OrderBy, @EncashmentCap = @EncashmentCap
END
GO

-- SP_GET_LEAVE_BF_ACCRUAL (002 EmpLvtxDAL.LoadCostingReport_BFACCRUAL, ReportFlex/LeaveCostingIndex format 4, annual
-- leave only): the leave each employee in service in the login period brought forward into the year (his EMP_LVTX row
-- of the login month: TXBF2, else TXBF) and its value at his daily rate by the page's formula (BF_LEV_BAL_AMT), with his
-- grouping (as format 1) and department. @ReportFormat: D one row per employee, S the totals per grouping, O the
-- employees per grouping (EMPCOUNT). Employer_CPF and Total_AMT are left 0: the DAL fills them.
CREATE PROCEDURE [dbo].[SP_GET_LEAVE_BF_ACCRUAL]
    @GB1 NVARCHAR(20) = N'',
    @GB2 NVARCHAR(20) = N'',
    @COLUMNNAME1 NVARCHAR(100) = N'',
    @COLUMNNAME2 NVARCHAR(100) = N'',
    @COMPANYCODE NVARCHAR(MAX) = N'',
    @XQUERY NVARCHAR(MAX) = N'',
    @UQUERY NVARCHAR(MAX) = N'',
    @WQUERY NVARCHAR(MAX) = N'',
    @ZeroPay NVARCHAR(MAX) = N'',
    @PERIOD NVARCHAR(6),
    @ServicePoint NVARCHAR(10) = N'',
    @Formula INT = 1,
    @CYCLE NVARCHAR(10) = N'',
    @Desc NVARCHAR(20) = N'',
    @DefaultDate NVARCHAR(20) = N'',
    @IsEncrypt NVARCHAR(10) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @Year NVARCHAR(4) = N'',
    @LeaveCode NVARCHAR(MAX) = N'',
    @STRDEPLIST NVARCHAR(MAX) = N'',
    @IncludeFlag NVARCHAR(MAX) = N'',
    @ReportFormat NVARCHAR(10) = N'D',
    @OrderBy NVARCHAR(100) = N'',
    @EncashmentCap FLOAT = 0
AS
BEGIN
    DECLARE @C1 NVARCHAR(100) = CASE @GB1 WHEN N'DEP' THEN N'DEPARTMENT' WHEN N'CST' THEN N'COST_CENTRE' WHEN N'SEC' THEN N'SECTION'
        WHEN N'COM' THEN N'COMPANY' WHEN N'CAT' THEN N'CATEGORY' ELSE N'' END
    DECLARE @C2 NVARCHAR(100) = CASE @GB2 WHEN N'DEP' THEN N'DEPARTMENT' WHEN N'CST' THEN N'COST_CENTRE' WHEN N'SEC' THEN N'SECTION'
        WHEN N'COM' THEN N'COMPANY' WHEN N'CAT' THEN N'CATEGORY' ELSE N'' END
    DECLARE @A NVARCHAR(MAX) = N'SELECT '
        + CASE WHEN @C1 = N'' THEN N''''' ' ELSE N'ISNULL(TRIM(EMPSERV.' + @C1 + N'), '''') + ISNULL((SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = ''' + @GB1 + N''' AND CODE = EMPSERV.' + @C1 + N'), '''') ' END + N'GB1, '
        + CASE WHEN @C2 = N'' THEN N''''' ' ELSE N'ISNULL(TRIM(EMPSERV.' + @C2 + N'), '''') + ISNULL((SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = ''' + @GB2 + N''' AND CODE = EMPSERV.' + @C2 + N'), '''') ' END + N'GB2, '
        + N'EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EL1.LEAVE_CODE, ISNULL((SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = ''LEA'' AND CODE = EL1.LEAVE_CODE), EL1.LEAVE_CODE) LEAVE_CODE_D, '
        + N'ROUND(CASE @Formula '
        + N'WHEN 2 THEN ISNULL((SELECT TOP 1 Y.GRP_H_RATE FROM YTDEMPL Y WHERE Y.EMP_CODE = EMPLOYEE.EMP_NO AND Y.PERIOD = @PERIOD), 0) '
        + N'* ISNULL((SELECT TOP 1 CAST(G.WorkingHours AS FLOAT) FROM PAYGROUPMASTER G WHERE G.PayGroup = EMPLOYEE.PAY_GROUP AND G.[Year] = CAST(@Year AS INT)), 8) '
        + N'WHEN 3 THEN ISNULL(EMPSERV.NEW_SALARY, 0) / 26 '
        + N'WHEN 4 THEN CASE WHEN ISNULL(EMPLOYEE.DAY_WORK_PERWEEK, 0) > 0 THEN ISNULL(EMPSERV.NEW_SALARY, 0) * 12 / (EMPLOYEE.DAY_WORK_PERWEEK * 52) ELSE 0 END '
        + N'ELSE CASE WHEN ISNULL(EMPLOYEE.DAY_WORK_PERWEEK, 0) > 0 THEN ISNULL(EMPSERV.NEW_SALARY, 0) * 12 / 52 / EMPLOYEE.DAY_WORK_PERWEEK ELSE 0 END END, 2) DAILY_RATE, '
        + N'EMPSERV.DEPARTMENT, ISNULL(EL1.TXBF2, ISNULL(EL1.TXBF, 0)) LEV_BAL '
        + N'FROM EMPLOYEE JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @PERIOD '
        + N'JOIN EMP_LVTX EL1 ON EL1.EMPCODE = EMPLOYEE.EMP_NO AND EL1.[YEAR] = @Year AND (CAST(EL1.[MONTH] AS INT) = CAST(RIGHT(@PERIOD, 2) AS INT) OR EL1.[DESC] = @Desc) '
        + N'LEFT JOIN EMP_LVTX EL2 ON EL2.EMPCODE = EL1.EMPCODE AND EL2.LEAVE_CODE = EL1.LEAVE_CODE AND EL2.[YEAR] = EL1.[YEAR] AND CAST(EL2.[MONTH] AS INT) = CAST(EL1.[MONTH] AS INT) - 1 '
        + N'WHERE EL1.LEAVE_CODE IN (''' + ISNULL(@LeaveCode, N'') + N''') ' + ISNULL(@COMPANYCODE, N'') + N' ' + ISNULL(@STRDEPLIST, N'') + N' '
        + ISNULL(@IncludeFlag, N'') + N' ' + ISNULL(@XQUERY, N'') + N' ' + ISNULL(@UQUERY, N'') + N' ' + ISNULL(@WQUERY, N'') + N' ' + ISNULL(@HideWage, N'')
    DECLARE @SQL NVARCHAR(MAX) = CASE @ReportFormat
        WHEN N'S' THEN N'SELECT A.GB1, A.GB2, SUM(A.LEV_BAL) LEV_BAL, SUM(ROUND(A.LEV_BAL * A.DAILY_RATE, 2)) BF_LEV_BAL_AMT, '
            + N'CAST(0 AS FLOAT) Employer_CPF, CAST(0 AS FLOAT) Total_AMT FROM (' + @A + N') A WHERE 1 = 1 ' + ISNULL(@ZeroPay, N'')
            + N' GROUP BY A.GB1, A.GB2 ORDER BY A.GB1, A.GB2'
        WHEN N'O' THEN N'SELECT A.GB1, A.GB2, COUNT(DISTINCT A.EMP_NO) EMPCOUNT FROM (' + @A + N') A WHERE 1 = 1 ' + ISNULL(@ZeroPay, N'')
            + N' GROUP BY A.GB1, A.GB2 ORDER BY A.GB1, A.GB2'
        ELSE N'SELECT A.GB1, A.GB2, A.DEPARTMENT, A.EMP_NO, A.EMP_NAME, A.LEAVE_CODE, A.LEAVE_CODE_D, A.DAILY_RATE, A.LEV_BAL, '
            + N'ROUND(A.LEV_BAL * A.DAILY_RATE, 2) BF_LEV_BAL_AMT, CAST(0 AS FLOAT) Employer_CPF, CAST(0 AS FLOAT) Total_AMT '
            + N'FROM (' + @A + N') A WHERE 1 = 1 ' + ISNULL(@ZeroPay, N'') + N' ORDER BY A.GB1, A.GB2, '
            + CASE WHEN @OrderBy = N'EMP_NAME' THEN N'A.EMP_NAME' ELSE N'A.EMP_NO' END
        END
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6), @Year NVARCHAR(4), @Desc NVARCHAR(20), @Formula INT, @EncashmentCap FLOAT',
        @PERIOD, @Year, @Desc, @Formula, @EncashmentCap
END
GO
