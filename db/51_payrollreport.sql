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
