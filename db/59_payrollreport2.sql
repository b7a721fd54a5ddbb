-- The payroll report (019 ReportFlex PayRollIndex, LoadData_Portrait), Malaysia and Indonesia: the statutory
-- contributions the pay run writes (P_HTRX, TRANSTYPE WAGES: the employee's share in AMT_EE, below 0, the
-- employer's in AMT_ER) beside the allowances and deductions of each group and of the company. Malaysia:
-- EPF_EMP, SOCSO_EMP and EIS_EMP (EPF, SOCSO, EIS); Indonesia: the BPJS items JHT, JP, JKK, JKM and JKN.
-- Each takes the parameters of the page's dictionaries (db/51_payrollreport.sql's PayrollReport_Portrait_*
-- take the same).

-- PayrollReport_Contribution_Rows: the chosen employees' contribution rows of the period, one row per
-- employee's pay item and share (GB1, the group of @Code1; Description, the fund and EMPLOYEE/EMPLOYER; SEQ, the
-- order of the funds; Amount, the share as paid, above 0). A helper of the procedures below.
CREATE PROCEDURE [dbo].[PayrollReport_Contribution_Rows]
    @Country NVARCHAR(20),
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @Result NVARCHAR(20) = N'GROUP'
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @GB1 NVARCHAR(200), @FUND NVARCHAR(MAX), @SEQ NVARCHAR(MAX), @CODES NVARCHAR(MAX)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @GB1 = CASE WHEN ISNULL(@Code1, N'') IN (N'', N'EMPSERV.') THEN N'EMPSERV.COMPANY' ELSE @Code1 END
    IF @Country = N'MALAYSIA'
    BEGIN
        SET @CODES = N'''EPF_EMP'', ''SOCSO_EMP'', ''EIS_EMP'''
        SET @FUND = N'CASE RTRIM(P.PAYCODE) WHEN ''EPF_EMP'' THEN ''EPF'' WHEN ''SOCSO_EMP'' THEN ''SOCSO'' ELSE ''EIS'' END'
        SET @SEQ = N'CASE RTRIM(P.PAYCODE) WHEN ''EPF_EMP'' THEN 1 WHEN ''SOCSO_EMP'' THEN 2 ELSE 3 END'
    END
    ELSE
    BEGIN
        SET @CODES = N'''JHT'', ''JP'', ''JKK'', ''JKM'', ''JKN'''
        SET @FUND = N'RTRIM(P.PAYCODE)'
        SET @SEQ = N'CASE RTRIM(P.PAYCODE) WHEN ''JHT'' THEN 1 WHEN ''JP'' THEN 2 WHEN ''JKK'' THEN 3 WHEN ''JKM'' THEN 4 ELSE 5 END'
    END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) AND P.TRANSTYPE = ''WAGES'' AND P.PAYCODE IN (' + @CODES + N') '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.COST_CENTRE_CODE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
        + ISNULL(@ZeroPayFilter, N'') + N' '
    -- GROUP: each group's total of each share; COMPANY: the company's; FUND: each fund's total of both shares.
    IF @Result = N'FUND'
        SET @SQL = N'SELECT C.Description, SUM(C.Amount) AS Amount FROM ('
            + N'SELECT ' + @FUND + N' AS Description, ' + @SEQ + N' AS SEQ, 0 - ISNULL(P.AMT_EE, 0) + ISNULL(P.AMT_ER, 0) AS Amount ' + @FROM
            + N') C GROUP BY C.Description, C.SEQ ORDER BY C.SEQ'
    ELSE
        SET @SQL = N'SELECT ' + CASE WHEN @Result = N'GROUP' THEN N'C.GB1, ' ELSE N'' END + N'C.Description, SUM(C.Amount) AS Amount FROM ('
            + N'SELECT RTRIM(' + @GB1 + N') AS GB1, ' + @FUND + N' + '' EMPLOYEE'' AS Description, ' + @SEQ + N' * 2 AS SEQ, 0 - ISNULL(P.AMT_EE, 0) AS Amount ' + @FROM
            + N'UNION ALL SELECT RTRIM(' + @GB1 + N') AS GB1, ' + @FUND + N' + '' EMPLOYER'' AS Description, ' + @SEQ + N' * 2 + 1 AS SEQ, ISNULL(P.AMT_ER, 0) AS Amount ' + @FROM
            + N') C GROUP BY ' + CASE WHEN @Result = N'GROUP' THEN N'C.GB1, ' ELSE N'' END + N'C.Description, C.SEQ ORDER BY '
            + CASE WHEN @Result = N'GROUP' THEN N'C.GB1, ' ELSE N'' END + N'C.SEQ'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50)',
        @Period, @Cycle, @FromEmployee, @ToEmployee
END
GO

-- PayrollReport_Portrait_GetContribution (Malaysia, table Contribution, the portrait grouped by one field): each
-- group's total of each EPF, SOCSO and EIS share (GB1, Description, Amount), which the page lays beside the
-- group's allowances and deductions (ContriDescription, ContriAmount).
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetContribution]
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
    @PERIODFROM NVARCHAR(6) = N'',
    @PERIODTO NVARCHAR(6) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Contribution_Rows] @Country = N'MALAYSIA', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee,
        @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle,
        @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @Code1 = @Code1, @CodeType1 = @CodeType1, @Result = N'GROUP'
END
GO

-- PayrollReport_Portrait_GetContribution_GroupBy (Malaysia, table Contribution, the portrait grouped by two
-- fields): as PayrollReport_Portrait_GetContribution, by the first grouping (the page pairs them by GB1); the
-- report's period range (@PERIODFROM/@PERIODTO) is the login period.
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetContribution_GroupBy]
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
    @PERIODFROM NVARCHAR(6) = N'',
    @PERIODTO NVARCHAR(6) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Contribution_Rows] @Country = N'MALAYSIA', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee,
        @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle,
        @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @Code1 = @Code1, @CodeType1 = @CodeType1, @Result = N'GROUP'
END
GO

-- PayrollReport_Landscape2_GetContribution (Indonesia, table Contribution): each group's total of each BPJS
-- share (GB1, Description, Amount).
CREATE PROCEDURE [dbo].[PayrollReport_Landscape2_GetContribution]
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
    @MultiCurrency NVARCHAR(10) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Contribution_Rows] @Country = N'INDONESIA', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee,
        @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle,
        @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @Code1 = @Code1, @CodeType1 = @CodeType1, @Result = N'GROUP'
END
GO

-- PayrollReport_Portrait_GetCompanyTotalContribution (Malaysia, table CompanyTotalContribution): the company
-- total of each EPF, SOCSO and EIS share over the chosen employees (Description, Amount).
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetCompanyTotalContribution]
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
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @StartDate DATETIME = NULL,
    @EndDate DATETIME = NULL
AS
BEGIN
    EXEC [dbo].[PayrollReport_Contribution_Rows] @Country = N'MALAYSIA', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee,
        @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle,
        @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @Result = N'COMPANY'
END
GO

-- PayrollReport_Landscape2_GetCompanyTotalContribution (Indonesia, table CompanyTotalContribution): the company
-- total of each BPJS share over the chosen employees (Description, Amount).
CREATE PROCEDURE [dbo].[PayrollReport_Landscape2_GetCompanyTotalContribution]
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
    @ExcludeFund NVARCHAR(1) = N'',
    @MultiCurrency NVARCHAR(10) = N'',
    @StartDate DATETIME = NULL,
    @EndDate DATETIME = NULL
AS
BEGIN
    EXEC [dbo].[PayrollReport_Contribution_Rows] @Country = N'INDONESIA', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee,
        @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle,
        @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @Result = N'COMPANY'
END
GO

-- PayrollReport_Portrait_GetTotalContribution (Malaysia, table TotalContribution): each fund's total of both
-- shares over the chosen employees (Description EPF, SOCSO or EIS; Amount), which the page puts in TotalContribute
-- (TotalEPF, TotalSOCSO, TotalEIS).
CREATE PROCEDURE [dbo].[PayrollReport_Portrait_GetTotalContribution]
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
    @MultiCurrency NVARCHAR(10) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Contribution_Rows] @Country = N'MALAYSIA', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee,
        @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle,
        @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @Result = N'FUND'
END
GO

-- The cost centre allocation report (019 ReportFlex CostCenterAllocationReport, through 005 EmployeeBAL
-- GetCostCenterReport and 002 EmployeeDAL): the chosen employees' pay of the period spread over the cost centres
-- the period's COSTCTR rows give them, each share D_PERCENT of his pay, grouped by the COSTCTR column of the
-- grouping (@Code1: EMPSERV. and the column, or the grouping's code CST, DEP, CAT, SEC, COM). GB1 is the group's
-- code with its description in brackets, as the BAL's employee list (EmployeeDAL.OpenEmployeeTableByFilter) names
-- it; the BAL keeps only the rows whose GB1 stands in that list. @FROMTOCST limits the allocated cost centres;
-- @ZeroPayFilter is a condition on the employee's sums (A.GrossWage, A.NetPay, ...).

-- CostCenterReport_Rows: the helper the procedures below call (@Result TRX: each employee's pay by its kind per
-- group, and per second group (GB2) where @Code2 is given; SUBCOUNT: the employees of each group; ALLOW/DEDUCT: each group's total of each allowance/deduction).
CREATE PROCEDURE [dbo].[CostCenterReport_Rows]
    @Result NVARCHAR(20),
    @FromEmployee NVARCHAR(50) = N'',
    @ToEmployee NVARCHAR(50) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @Code1 NVARCHAR(100) = N'',
    @CodeType1 NVARCHAR(10) = N'',
    @Code2 NVARCHAR(100) = N'',
    @CodeType2 NVARCHAR(10) = N'',
    @strOrderby NVARCHAR(100) = N'',
    @IncludePayItem NVARCHAR(1) = N'0'
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @FROM NVARCHAR(MAX), @COL NVARCHAR(100), @GB1 NVARCHAR(MAX), @AMT NVARCHAR(200),
        @COL2 NVARCHAR(100), @GB2 NVARCHAR(MAX), @GB2SEL NVARCHAR(MAX), @GB2GRP NVARCHAR(MAX)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @COL = UPPER(REPLACE(ISNULL(@Code1, N''), N'EMPSERV.', N''))
    SET @COL = CASE @COL WHEN N'CST' THEN N'COST_CENTRE' WHEN N'COSTCENTER' THEN N'COST_CENTRE' WHEN N'DEP' THEN N'DEPARTMENT'
        WHEN N'CAT' THEN N'CATEGORY' WHEN N'SEC' THEN N'SECTION' WHEN N'COM' THEN N'COMPANY' WHEN N'' THEN N'COST_CENTRE' ELSE @COL END
    SET @GB1 = N'RTRIM(COSTCTR.' + @COL + N') + ''('' + ISNULL((SELECT MAX(RTRIM(CODE.[DESC])) FROM CODE WHERE CODE.CODE = COSTCTR.' + @COL
        + N' AND CODE.CATEGORY = @CodeType1), '''') + '')'''
    SET @AMT = N'ISNULL(P.AMT_EE, 0) * ISNULL(COSTCTR.D_PERCENT, 0) / 100'
    -- The second grouping (@Code2, the EMPSERV column or the grouping's code) stays the employee's own (GB2).
    SET @COL2 = UPPER(REPLACE(ISNULL(@Code2, N''), N'EMPSERV.', N''))
    SET @COL2 = CASE @COL2 WHEN N'CST' THEN N'COST_CENTRE' WHEN N'COSTCENTER' THEN N'COST_CENTRE' WHEN N'DEP' THEN N'DEPARTMENT'
        WHEN N'CAT' THEN N'CATEGORY' WHEN N'COM' THEN N'COMPANY' ELSE @COL2 END
    SET @GB2 = N'RTRIM(EMPSERV.' + @COL2 + N') + ''('' + ISNULL((SELECT MAX(RTRIM(CODE.[DESC])) FROM CODE WHERE CODE.CODE = EMPSERV.' + @COL2
        + N' AND CODE.CATEGORY = @CodeType2), '''') + '')'''
    SET @GB2SEL = CASE WHEN @COL2 = N'' THEN N'' ELSE @GB2 + N' AS GB2, ' END
    SET @GB2GRP = CASE WHEN @COL2 = N'' THEN N'' ELSE N', EMPSERV.' + @COL2 END
    SET @FROM = N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN (SELECT EMP_NO AS SERV_EMP_NO, PERIOD, COMPANY, DEPARTMENT, COST_CENTRE, CATEGORY FROM EMPSERV) EMPSERV '
        + N'ON EMPSERV.SERV_EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'JOIN COSTCTR ON COSTCTR.EMPCODE = P.EMPCODE AND COSTCTR.PERIOD = P.PERIOD '
        + N'LEFT JOIN ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P.PAYCODE AND ALLOWNCE.[YEAR] = LEFT(@Period, 4) '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FromEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE >= @FromEmployee ' END
        + CASE WHEN ISNULL(@ToEmployee, N'') = N'' THEN N'' ELSE N'AND P.EMPCODE <= @ToEmployee ' END
        + CASE WHEN ISNULL(@FROMTODEP, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (' + @FROMTODEP + N') ' END
        + CASE WHEN ISNULL(@FROMTOCST, N'') = N'' THEN N'' ELSE N'AND COSTCTR.COST_CENTRE IN (' + @FROMTOCST + N') ' END
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' '
    IF @Result IN (N'TRX', N'SUBCOUNT')
    BEGIN
        SET @SQL = N'SELECT RTRIM(P.EMPCODE) AS EMPCODE, MAX(EMPLOYEE.EMP_NAME) AS EMP_NAME, ' + @GB1 + N' AS GB1, ' + @GB2SEL
            + N'MAX(COSTCTR.D_PERCENT) AS D_PERCENT, '
            + N'SUM(CASE WHEN P.PAYCODE = ''BASIC'' THEN ' + @AMT + N' ELSE 0 END) AS BASIC, '
            + N'SUM(CASE WHEN P.PAYCODE = ''OTAMT'' THEN ' + @AMT + N' ELSE 0 END) AS OT, '
            + N'SUM(CASE WHEN P.PAYCODE = ''NPL_AMT'' THEN ' + @AMT + N' ELSE 0 END) AS NPL, '
            + N'SUM(CASE WHEN P.PAYCODE = ''SHIFTAMT'' THEN ' + @AMT + N' ELSE 0 END) AS Shift, '
            + N'SUM(CASE WHEN P.PAYCODE = ''RESTAMT'' THEN ' + @AMT + N' ELSE 0 END) AS RestDay, '
            + N'SUM(CASE WHEN P.PAYCODE IN (''SHIFTAMT'', ''RESTAMT'') THEN ' + @AMT + N' ELSE 0 END) AS Shift_RestDay, '
            + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_BONUS'' THEN ' + @AMT + N' ELSE 0 END) AS Bonus, '
            + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_ALLOWANCE'' THEN ' + @AMT + N' ELSE 0 END) AS Allowances, '
            + N'SUM(CASE WHEN P.PAYCODE = ''GROSS_WAGE'' THEN ' + @AMT + N' ELSE 0 END) AS GrossWage, '
            + N'SUM(CASE WHEN P.PAYCODE = ''TOTAL_DEDUCTION'' THEN ' + @AMT + N' ELSE 0 END) AS Deductions, '
            + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN ' + @AMT + N' ELSE 0 END) AS CPFEE, '
            + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN ISNULL(P.AMT_ER, 0) * ISNULL(COSTCTR.D_PERCENT, 0) / 100 ELSE 0 END) AS CPFER, '
            + N'SUM(CASE WHEN P.PAYCODE = ''SDF'' THEN ISNULL(P.AMT_ER, 0) * ISNULL(COSTCTR.D_PERCENT, 0) / 100 ELSE 0 END) AS SDF, '
            + N'SUM(CASE WHEN P.PAYCODE = ''FWL'' THEN ' + @AMT + N' ELSE 0 END) AS FWL, '
            + N'SUM(CASE WHEN P.PAYCODE = ''CPF_WAGE'' THEN ' + @AMT + N' ELSE 0 END) AS CPFWage, '
            + N'SUM(CASE WHEN P.PAYCODE = ''NSP'' THEN ' + @AMT + N' ELSE 0 END) AS NSP, '
            + N'SUM(CASE WHEN P.PAYCODE = ''CDAC'' THEN ' + @AMT + N' ELSE 0 END) AS CDAC, '
            + N'SUM(CASE WHEN P.PAYCODE = ''EUCF'' THEN ' + @AMT + N' ELSE 0 END) AS EUCF, '
            + N'SUM(CASE WHEN P.PAYCODE = ''SINDA'' THEN ' + @AMT + N' ELSE 0 END) AS SINDA, '
            + N'SUM(CASE WHEN P.PAYCODE = ''MOSQ'' THEN ' + @AMT + N' ELSE 0 END) AS MOSQ, '
            + N'SUM(CASE WHEN P.PAYCODE = ''MSO'' THEN ' + @AMT + N' ELSE 0 END) AS MSO, '
            + N'SUM(CASE WHEN P.PAYCODE = ''NETT_WAGE'' THEN ' + @AMT + N' ELSE 0 END) AS NetPay ' + @FROM
            + N'GROUP BY P.EMPCODE, COSTCTR.' + @COL + @GB2GRP
        SET @SQL = N'SELECT A.* FROM (' + @SQL + N') A WHERE 1 = 1 ' + ISNULL(@ZeroPayFilter, N'') + N' '
        IF @Result = N'SUBCOUNT'
            SET @SQL = N'SELECT C.GB1, ' + CASE WHEN @COL2 = N'' THEN N'' ELSE N'C.GB2, ' END + N'COUNT(DISTINCT C.EMPCODE) AS Count FROM (' + @SQL
                + N') C GROUP BY C.GB1' + CASE WHEN @COL2 = N'' THEN N'' ELSE N', C.GB2' END + N' ORDER BY C.GB1' + CASE WHEN @COL2 = N'' THEN N'' ELSE N', C.GB2' END
        ELSE
            SET @SQL = @SQL + N'ORDER BY A.GB1, ' + CASE WHEN @COL2 = N'' THEN N'' ELSE N'A.GB2, ' END + CASE WHEN @strOrderby = N'EMP_NAME' THEN N'A.EMP_NAME' ELSE N'A.EMPCODE' END
    END
    ELSE
        SET @SQL = N'SELECT ' + @GB1 + N' AS GB1, RTRIM(P.PAYCODE) AS PAYCODE, MAX(ISNULL(ALLOWNCE.[DESC], P.PAYCODE)) AS Description, '
            + N'SUM(' + @AMT + N') AS Amount, MAX(ALLOWNCE.IS_FUND) AS IS_FUND ' + @FROM
            + N'AND P.TRANSTYPE = ''ALLOW'' AND P.AMT_EE ' + CASE WHEN @Result = N'ALLOW' THEN N'> 0 ' ELSE N'< 0 ' END
            + CASE WHEN @IncludePayItem = N'0' THEN N'AND (ALLOWNCE.IS_NPITEM <> ''T'' OR ALLOWNCE.IS_NPITEM IS NULL) ' ELSE N'' END
            + N'GROUP BY COSTCTR.' + @COL + N', P.PAYCODE ORDER BY GB1, Description'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmployee NVARCHAR(50), @ToEmployee NVARCHAR(50), @CodeType1 NVARCHAR(10), @CodeType2 NVARCHAR(10)',
        @Period, @Cycle, @FromEmployee, @ToEmployee, @CodeType1, @CodeType2
END
GO

-- CostCenter_Portrait_GetTransaction_GB1 (summary, table Transaction) and CostCenter_Portrait_Detail_GetTransaction_GB1
-- (detail): each chosen employee's share of his pay of the period by its kind (basic, OT, no-pay leave, shift, rest
-- day, bonus, allowances, gross, deductions, CPF of employee and employer, SDF, FWL, CPF wage, the self-help funds,
-- net pay) in each cost centre group of his (GB1), with his share (D_PERCENT), in the order of @strOrderby.
CREATE PROCEDURE [dbo].[CostCenter_Portrait_GetTransaction_GB1]
    @FromEmployee NVARCHAR(50) = N'', @ToEmployee NVARCHAR(50) = N'', @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'', @FROMTOCST NVARCHAR(MAX) = N'', @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6), @Cycle NVARCHAR(200) = N'', @HideWage NVARCHAR(MAX) = N'', @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'', @IsEncrypt NVARCHAR(10) = N'', @Code1 NVARCHAR(100) = N'', @CodeType1 NVARCHAR(10) = N'',
    @Code2 NVARCHAR(100) = N'', @CodeType2 NVARCHAR(10) = N'', @strOrderby NVARCHAR(100) = N'', @IncludePayItem NVARCHAR(1) = N'0',
    @multiLevelCST NVARCHAR(20) = N'', @MultiCurrency NVARCHAR(10) = N''
AS
BEGIN
    EXEC [dbo].[CostCenterReport_Rows] @Result = N'TRX', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @FROMTODEP = @FROMTODEP,
        @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery,
        @UQuery = @UQuery, @Code1 = @Code1, @CodeType1 = @CodeType1, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem
END
GO

CREATE PROCEDURE [dbo].[CostCenter_Portrait_Detail_GetTransaction_GB1]
    @FromEmployee NVARCHAR(50) = N'', @ToEmployee NVARCHAR(50) = N'', @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'', @FROMTOCST NVARCHAR(MAX) = N'', @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6), @Cycle NVARCHAR(200) = N'', @HideWage NVARCHAR(MAX) = N'', @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'', @IsEncrypt NVARCHAR(10) = N'', @Code1 NVARCHAR(100) = N'', @CodeType1 NVARCHAR(10) = N'',
    @Code2 NVARCHAR(100) = N'', @CodeType2 NVARCHAR(10) = N'', @strOrderby NVARCHAR(100) = N'', @IncludePayItem NVARCHAR(1) = N'0',
    @multiLevelCST NVARCHAR(20) = N'', @MultiCurrency NVARCHAR(10) = N''
AS
BEGIN
    EXEC [dbo].[CostCenterReport_Rows] @Result = N'TRX', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @FROMTODEP = @FROMTODEP,
        @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery,
        @UQuery = @UQuery, @Code1 = @Code1, @CodeType1 = @CodeType1, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem
END
GO

-- CostCenter_Portrait_GetSubCount_GB1 (table SubCount): the employees of each cost centre group (GB1, Count).
CREATE PROCEDURE [dbo].[CostCenter_Portrait_GetSubCount_GB1]
    @FromEmployee NVARCHAR(50) = N'', @ToEmployee NVARCHAR(50) = N'', @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'', @FROMTOCST NVARCHAR(MAX) = N'', @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6), @Cycle NVARCHAR(200) = N'', @HideWage NVARCHAR(MAX) = N'', @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'', @IsEncrypt NVARCHAR(10) = N'', @Code1 NVARCHAR(100) = N'', @CodeType1 NVARCHAR(10) = N'',
    @Code2 NVARCHAR(100) = N'', @CodeType2 NVARCHAR(10) = N'', @strOrderby NVARCHAR(100) = N'', @IncludePayItem NVARCHAR(1) = N'0',
    @multiLevelCST NVARCHAR(20) = N'', @MultiCurrency NVARCHAR(10) = N''
AS
BEGIN
    EXEC [dbo].[CostCenterReport_Rows] @Result = N'SUBCOUNT', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @FROMTODEP = @FROMTODEP,
        @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery,
        @UQuery = @UQuery, @Code1 = @Code1, @CodeType1 = @CodeType1, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem
END
GO

-- CostCenterReport_Portrait_GetAllowance / _GetDeduction (tables Allowance, Deduction): each cost centre group's
-- share of each allowance / deduction (GB1, Description, Amount, IS_FUND); @IncludePayItem "0" leaves out the
-- non-payroll items.
CREATE PROCEDURE [dbo].[CostCenterReport_Portrait_GetAllowance]
    @FromEmployee NVARCHAR(50) = N'', @ToEmployee NVARCHAR(50) = N'', @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'', @FROMTOCST NVARCHAR(MAX) = N'', @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6), @Cycle NVARCHAR(200) = N'', @HideWage NVARCHAR(MAX) = N'', @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'', @IsEncrypt NVARCHAR(10) = N'', @Code1 NVARCHAR(100) = N'', @CodeType1 NVARCHAR(10) = N'',
    @IncludePayItem NVARCHAR(1) = N'0', @MultiCurrency NVARCHAR(10) = N''
AS
BEGIN
    EXEC [dbo].[CostCenterReport_Rows] @Result = N'ALLOW', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @FROMTODEP = @FROMTODEP,
        @FROMTOCST = @FROMTOCST, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery,
        @UQuery = @UQuery, @Code1 = @Code1, @CodeType1 = @CodeType1, @IncludePayItem = @IncludePayItem
END
GO

CREATE PROCEDURE [dbo].[CostCenterReport_Portrait_GetDeduction]
    @FromEmployee NVARCHAR(50) = N'', @ToEmployee NVARCHAR(50) = N'', @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'', @FROMTOCST NVARCHAR(MAX) = N'', @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6), @Cycle NVARCHAR(200) = N'', @HideWage NVARCHAR(MAX) = N'', @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'', @IsEncrypt NVARCHAR(10) = N'', @Code1 NVARCHAR(100) = N'', @CodeType1 NVARCHAR(10) = N'',
    @IncludePayItem NVARCHAR(1) = N'0', @MultiCurrency NVARCHAR(10) = N''
AS
BEGIN
    EXEC [dbo].[CostCenterReport_Rows] @Result = N'DEDUCT', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @FROMTODEP = @FROMTODEP,
        @FROMTOCST = @FROMTOCST, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery,
        @UQuery = @UQuery, @Code1 = @Code1, @CodeType1 = @CodeType1, @IncludePayItem = @IncludePayItem
END
GO

-- The cost centre report grouped by two fields: as the procedures above, each row also in the employee's group of
-- the second grouping (GB2, @Code2/@CodeType2). CostCenter_Portrait_GetTransaction_GB2 (summary) and
-- _Detail_GetTransaction_GB2 (detail): each employee's share of his pay by its kind per cost centre group and
-- second group; _GetSubCount_GB2: the employees of each second group within each cost centre group (GB1, GB2,
-- Count); _GetSubCount2_GB2: the employees of each cost centre group (GB1, Count).
CREATE PROCEDURE [dbo].[CostCenter_Portrait_GetTransaction_GB2]
    @FromEmployee NVARCHAR(50) = N'', @ToEmployee NVARCHAR(50) = N'', @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'', @FROMTOCST NVARCHAR(MAX) = N'', @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6), @Cycle NVARCHAR(200) = N'', @HideWage NVARCHAR(MAX) = N'', @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'', @IsEncrypt NVARCHAR(10) = N'', @Code1 NVARCHAR(100) = N'', @CodeType1 NVARCHAR(10) = N'',
    @Code2 NVARCHAR(100) = N'', @CodeType2 NVARCHAR(10) = N'', @strOrderby NVARCHAR(100) = N'', @IncludePayItem NVARCHAR(1) = N'0',
    @multiLevelCST NVARCHAR(20) = N'', @MultiCurrency NVARCHAR(10) = N''
AS
BEGIN
    EXEC [dbo].[CostCenterReport_Rows] @Result = N'TRX', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @FROMTODEP = @FROMTODEP,
        @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery,
        @UQuery = @UQuery, @Code1 = @Code1, @CodeType1 = @CodeType1, @Code2 = @Code2, @CodeType2 = @CodeType2, @strOrderby = @strOrderby,
        @IncludePayItem = @IncludePayItem
END
GO

CREATE PROCEDURE [dbo].[CostCenter_Portrait_Detail_GetTransaction_GB2]
    @FromEmployee NVARCHAR(50) = N'', @ToEmployee NVARCHAR(50) = N'', @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'', @FROMTOCST NVARCHAR(MAX) = N'', @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6), @Cycle NVARCHAR(200) = N'', @HideWage NVARCHAR(MAX) = N'', @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'', @IsEncrypt NVARCHAR(10) = N'', @Code1 NVARCHAR(100) = N'', @CodeType1 NVARCHAR(10) = N'',
    @Code2 NVARCHAR(100) = N'', @CodeType2 NVARCHAR(10) = N'', @strOrderby NVARCHAR(100) = N'', @IncludePayItem NVARCHAR(1) = N'0',
    @multiLevelCST NVARCHAR(20) = N'', @MultiCurrency NVARCHAR(10) = N''
AS
BEGIN
    EXEC [dbo].[CostCenterReport_Rows] @Result = N'TRX', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @FROMTODEP = @FROMTODEP,
        @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery,
        @UQuery = @UQuery, @Code1 = @Code1, @CodeType1 = @CodeType1, @Code2 = @Code2, @CodeType2 = @CodeType2, @strOrderby = @strOrderby,
        @IncludePayItem = @IncludePayItem
END
GO

CREATE PROCEDURE [dbo].[CostCenter_Portrait_GetSubCount_GB2]
    @FromEmployee NVARCHAR(50) = N'', @ToEmployee NVARCHAR(50) = N'', @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'', @FROMTOCST NVARCHAR(MAX) = N'', @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6), @Cycle NVARCHAR(200) = N'', @HideWage NVARCHAR(MAX) = N'', @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'', @IsEncrypt NVARCHAR(10) = N'', @Code1 NVARCHAR(100) = N'', @CodeType1 NVARCHAR(10) = N'',
    @Code2 NVARCHAR(100) = N'', @CodeType2 NVARCHAR(10) = N'', @strOrderby NVARCHAR(100) = N'', @IncludePayItem NVARCHAR(1) = N'0',
    @multiLevelCST NVARCHAR(20) = N'', @MultiCurrency NVARCHAR(10) = N''
AS
BEGIN
    EXEC [dbo].[CostCenterReport_Rows] @Result = N'SUBCOUNT', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @FROMTODEP = @FROMTODEP,
        @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery,
        @UQuery = @UQuery, @Code1 = @Code1, @CodeType1 = @CodeType1, @Code2 = @Code2, @CodeType2 = @CodeType2, @strOrderby = @strOrderby,
        @IncludePayItem = @IncludePayItem
END
GO

CREATE PROCEDURE [dbo].[CostCenter_Portrait_GetSubCount2_GB2]
    @FromEmployee NVARCHAR(50) = N'', @ToEmployee NVARCHAR(50) = N'', @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'', @FROMTOCST NVARCHAR(MAX) = N'', @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(6), @Cycle NVARCHAR(200) = N'', @HideWage NVARCHAR(MAX) = N'', @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'', @IsEncrypt NVARCHAR(10) = N'', @Code1 NVARCHAR(100) = N'', @CodeType1 NVARCHAR(10) = N'',
    @Code2 NVARCHAR(100) = N'', @CodeType2 NVARCHAR(10) = N'', @strOrderby NVARCHAR(100) = N'', @IncludePayItem NVARCHAR(1) = N'0',
    @multiLevelCST NVARCHAR(20) = N'', @MultiCurrency NVARCHAR(10) = N''
AS
BEGIN
    EXEC [dbo].[CostCenterReport_Rows] @Result = N'SUBCOUNT', @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @FROMTODEP = @FROMTODEP,
        @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery,
        @UQuery = @UQuery, @Code1 = @Code1, @CodeType1 = @CodeType1, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem
END
GO

-- The payroll report's procedures that the IsPayrollReportNewMethod setting reaches (019 ReportFlex PayRollIndex
-- LoadData_Portrait(true), PayRollIndex_FlexCel, the 006/019 PayrollAdapter's landscape company total and employee
-- counts): the callers pass them the parameters of the procedures of the same name without New_ (db/51_payrollreport.sql)
-- and read the same columns, so each hands its parameters on to that procedure. Each takes every parameter its
-- callers pass (UserId, GB1 and GB2 among them), and passes on those the other procedure takes.
CREATE PROCEDURE [dbo].[New_PayrollReport_Landscape_GetCompanyTotal]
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
    @IncludePayItem NVARCHAR(1) = N'0',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Code1 NVARCHAR(MAX) = N'',
    @CodeType1 NVARCHAR(MAX) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @strOrderby NVARCHAR(MAX) = N'',
    @ExcludeFund NVARCHAR(MAX) = N'',
    @CompanyProfile NVARCHAR(MAX) = N'',
    @IsZeroPayStaff NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Landscape_GetCompanyTotal] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @MultiCurrency = @MultiCurrency, @IncludePayItem = @IncludePayItem
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_Detail_GetTransaction_GB1]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_Detail_GetTransaction_GB1] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_Detail_GetTransaction_GB2]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_Detail_GetTransaction_GB2] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @Code2 = @Code2, @CodeType2 = @CodeType2, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetAllDepartmentCount]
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
    @Code1 NVARCHAR(MAX) = N'',
    @CodeType1 NVARCHAR(MAX) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @strOrderby NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetAllDepartmentCount] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @IncludePayItem = @IncludePayItem, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @ExcludeFund = @ExcludeFund, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetAllEmployeeCountNew]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @strOrderby NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetAllEmployeeCountNew] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @IncludePayItem = @IncludePayItem, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @ExcludeFund = @ExcludeFund, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetAllowance]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetAllowance] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetAllowance_GB2]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetAllowance_GB2] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @Code2 = @Code2, @CodeType2 = @CodeType2, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetCompanyTotal]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetCompanyTotal] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetCompanyTotalAllowance]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetCompanyTotalAllowance] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetCompanyTotalDeduction]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetCompanyTotalDeduction] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetDeduction]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetDeduction] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetDeduction_GB2]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetDeduction_GB2] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @Code2 = @Code2, @CodeType2 = @CodeType2, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetMainCount]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetMainCount] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetPayTable]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Code1 NVARCHAR(MAX) = N'',
    @CodeType1 NVARCHAR(MAX) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @strOrderby NVARCHAR(MAX) = N'',
    @IncludePayItem NVARCHAR(MAX) = N'',
    @ExcludeFund NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetPayTable] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @CompanyProfile = @CompanyProfile, @MultiCurrency = @MultiCurrency, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetPayTable_GB1]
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
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Code1 NVARCHAR(MAX) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @strOrderby NVARCHAR(MAX) = N'',
    @IncludePayItem NVARCHAR(MAX) = N'',
    @ExcludeFund NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetPayTable_GB1] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @CompanyProfile = @CompanyProfile, @MultiCurrency = @MultiCurrency, @IsZeroPayStaff = @IsZeroPayStaff, @GB1 = @GB1, @CodeType1 = @CodeType1
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetPayTable_GB2]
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
    @CodeType2 NVARCHAR(10) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Code1 NVARCHAR(MAX) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @strOrderby NVARCHAR(MAX) = N'',
    @IncludePayItem NVARCHAR(MAX) = N'',
    @ExcludeFund NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetPayTable_GB2] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @CompanyProfile = @CompanyProfile, @MultiCurrency = @MultiCurrency, @IsZeroPayStaff = @IsZeroPayStaff, @GB1 = @GB1, @CodeType1 = @CodeType1, @GB2 = @GB2, @CodeType2 = @CodeType2
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetSubCount_GB1]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetSubCount_GB1] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetSubCount_GB2]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetSubCount_GB2] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @Code2 = @Code2, @CodeType2 = @CodeType2, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetTheWholeEmployeeCount]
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
    @Code1 NVARCHAR(MAX) = N'',
    @CodeType1 NVARCHAR(MAX) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @strOrderby NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetTheWholeEmployeeCount] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @IncludePayItem = @IncludePayItem, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @ExcludeFund = @ExcludeFund, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetTransaction_GB1]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetTransaction_GB1] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_PayrollReport_Portrait_GetTransaction_GB2]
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
    @IsZeroPayStaff NVARCHAR(10) = N'',
    @UserId NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(MAX) = N'',
    @GB2 NVARCHAR(MAX) = N'',
    @LOGINPERIOD NVARCHAR(MAX) = N'',
    @PERIODFROM NVARCHAR(MAX) = N'',
    @PERIODTO NVARCHAR(MAX) = N'',
    @EMPLOYEEFROM NVARCHAR(MAX) = N'',
    @EMPLOYEETO NVARCHAR(MAX) = N'',
    @DATETYPE NVARCHAR(MAX) = N'',
    @CAT1 NVARCHAR(MAX) = N'',
    @CAT2 NVARCHAR(MAX) = N'',
    @ORDERBY NVARCHAR(MAX) = N'',
    @Department NVARCHAR(MAX) = N'',
    @ExcludeZeroStaff NVARCHAR(MAX) = N'',
    @showOCU NVARCHAR(MAX) = N'',
    @ReportType NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[PayrollReport_Portrait_GetTransaction_GB2] @FromEmployee = @FromEmployee, @ToEmployee = @ToEmployee, @EmployeeIn = @EmployeeIn, @FROMTODEP = @FROMTODEP, @FROMTOCST = @FROMTOCST, @ZeroPayFilter = @ZeroPayFilter, @Period = @Period, @Cycle = @Cycle, @HideWage = @HideWage, @XQuery = @XQuery, @UQuery = @UQuery, @IsEncrypt = @IsEncrypt, @Code1 = @Code1, @CodeType1 = @CodeType1, @Code2 = @Code2, @CodeType2 = @CodeType2, @strOrderby = @strOrderby, @IncludePayItem = @IncludePayItem, @ExcludeFund = @ExcludeFund, @MultiCurrency = @MultiCurrency, @CompanyProfile = @CompanyProfile, @IsZeroPayStaff = @IsZeroPayStaff
END
GO

CREATE PROCEDURE [dbo].[New_Payroll_EmployeeCount]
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
    @UserId NVARCHAR(50) = N'',
    @FromEmployee NVARCHAR(MAX) = N'',
    @ToEmployee NVARCHAR(MAX) = N'',
    @EmployeeIn NVARCHAR(MAX) = N'',
    @FROMTODEP NVARCHAR(MAX) = N'',
    @FROMTOCST NVARCHAR(MAX) = N'',
    @ZeroPayFilter NVARCHAR(MAX) = N'',
    @Period NVARCHAR(MAX) = N'',
    @Code1 NVARCHAR(MAX) = N'',
    @CodeType1 NVARCHAR(MAX) = N'',
    @Code2 NVARCHAR(MAX) = N'',
    @CodeType2 NVARCHAR(MAX) = N'',
    @strOrderby NVARCHAR(MAX) = N'',
    @IncludePayItem NVARCHAR(MAX) = N'',
    @ExcludeFund NVARCHAR(MAX) = N'',
    @CompanyProfile NVARCHAR(MAX) = N'',
    @IsZeroPayStaff NVARCHAR(MAX) = N'',
    @StartDate NVARCHAR(MAX) = N'',
    @EndDate NVARCHAR(MAX) = N'',
    @NonPayItem NVARCHAR(MAX) = N''
AS
BEGIN
    EXEC [dbo].[Payroll_EmployeeCount] @LOGINPERIOD = @LOGINPERIOD, @PERIODFROM = @PERIODFROM, @PERIODTO = @PERIODTO, @EMPLOYEEFROM = @EMPLOYEEFROM, @EMPLOYEETO = @EMPLOYEETO, @Cycle = @Cycle, @DATETYPE = @DATETYPE, @CAT1 = @CAT1, @CAT2 = @CAT2, @GB1 = @GB1, @GB2 = @GB2, @ORDERBY = @ORDERBY, @HIDEWAGE = @HIDEWAGE, @XQUERY = @XQUERY, @UQUERY = @UQUERY, @IsEncrypt = @IsEncrypt, @Department = @Department, @CostCentre = @CostCentre, @ExcludeZeroStaff = @ExcludeZeroStaff, @showOCU = @showOCU, @ReportType = @ReportType, @MultiCurrency = @MultiCurrency, @UserId = @UserId
END
GO

