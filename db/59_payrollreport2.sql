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
