-- ReportFlex report procedures (2): the ones the built report pages of 019 ReportFlex reach, written from their
-- callers (the parameters the adapters pass and the columns they and the templates read).

-- SalaryReconsilation_SelectJoinEMP (SalaryReconciliationAdapter.OpenSalaryReconciliationbyLanscapeJoinEMP, the
-- salary reconciliation report's format J): one row per employee paid basic pay (P_HTRX BASIC, final runs) in the
-- last or the current period, both amounts on the row (LASTAMT, CURRENTAMT; 0 where he was not paid in that period),
-- with his name, department, occupation and pay type (PAY_TYPE SE/SN: the adapter shows his current month's wage),
-- filtered by the session's hide-wage, user and extra queries and ordered by @orderby (Emp_Name or the employee no).
CREATE PROCEDURE [dbo].[SalaryReconsilation_SelectJoinEMP]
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
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, '
        + N'SUM(CASE WHEN P.PERIOD = @sLastPeriod THEN ISNULL(P.AMT_EE, 0) ELSE 0 END) AS LASTAMT, '
        + N'SUM(CASE WHEN P.PERIOD = @sCurrentPeriod THEN ISNULL(P.AMT_EE, 0) ELSE 0 END) AS CURRENTAMT, '
        + N'MAX(EMPLOYEE.DEPARTMENT_CODE) AS DEPARTMENT_CODE, MAX(EMPLOYEE.OCCUPATION_CODE) AS OCCUPATION_CODE, '
        + N'MAX(EMPLOYEE.PAY_TYPE) AS PAY_TYPE '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'WHERE P.PERIOD IN (@sLastPeriod, @sCurrentPeriod) AND P.PAYCODE = ''BASIC'' '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@UQUERY, N'') + N' ' + ISNULL(@XQUERY, N'')
        + N' GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME ORDER BY '
        + CASE WHEN ISNULL(@orderby, N'') = N'Emp_Name' THEN N'EMPLOYEE.EMP_NAME' ELSE N'EMPLOYEE.EMP_NO' END
    EXEC sp_executesql @SQL, N'@sLastPeriod NVARCHAR(6), @sCurrentPeriod NVARCHAR(6)', @sLastPeriod, @sCurrentPeriod
END
GO

-- TotalSalaryReport (006 PayrollAdapter.openTotalSalary, ReportFlex/CustomizeReport/TotalSalaryReport, table
-- TotalSalary): each pay item paid to each employee in @PERIOD (P_HTRX, final runs), per cost centre: the basic pay
-- and man-hours (WAGES BASIC, MANHOUR) and the allowance, overtime, shift, rest-day, absence and no-pay lines, not the
-- run's totals and statutory lines (GROSS_WAGE, NETT_WAGE, CPF, ...), in the seven
-- columns the adapter appends its "Grand Total" rows by position (EMP_NO, PERIOD, COMPANY, COST_CENTRE, PAYITEM,
-- AMOUNT, DEPARTMENT), the amounts as the pay run wrote them (the adapter signs the allowances that carry a
-- CUSTOMIZED_INDICATOR). @HIDEWAGE is the adapter's hide-wage clause, @XQUERY/@UQUERY the session's employee
-- queries, all on EMPLOYEE.
CREATE PROCEDURE [dbo].[TotalSalaryReport]
    @PERIOD NVARCHAR(6),
    @XQUERY NVARCHAR(MAX),
    @UQUERY NVARCHAR(MAX),
    @HIDEWAGE NVARCHAR(MAX)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT RTRIM(P.EMPCODE) AS EMP_NO, RTRIM(P.PERIOD) AS PERIOD, RTRIM(ISNULL(P.COMPANY, '''')) AS COMPANY, '
        + N'RTRIM(ISNULL(P.COSTCENTER, '''')) AS COST_CENTRE, RTRIM(P.PAYCODE) AS PAYITEM, '
        + N'SUM(ISNULL(P.AMT_EE, 0)) AS AMOUNT, '
        + N'MAX(RTRIM(ISNULL(P.DEPARTMENT, ''''))) AS DEPARTMENT '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'WHERE P.PERIOD = @PERIOD AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) AND ISNULL(P.AMT_EE, 0) <> 0 '
        + N'AND ((P.TRANSTYPE = ''WAGES'' AND P.PAYCODE IN (''BASIC'', ''MANHOUR'')) '
        + N'OR P.TRANSTYPE IN (''ALLOW'', ''OVERTIME'', ''ABSENT'', ''NPL_DAY'', ''NPL_HOUR'', ''RESTDAY'', ''SHIFT'')) '
        + ISNULL(@HIDEWAGE, N'') + N' ' + ISNULL(@XQUERY, N'') + N' ' + ISNULL(@UQUERY, N'')
        + N' GROUP BY P.EMPCODE, P.PERIOD, P.COMPANY, P.COSTCENTER, P.PAYCODE'
        + N' ORDER BY EMP_NO, COST_CENTRE, PAYITEM'
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6)', @PERIOD
END
GO

-- GuaranteedOTCheckingReport (GuaranteedOTCheckingAdapter.getData, ReportFlex/GuaranteedOTCheckingReport, table
-- GuaranteedOTChecking): the employees with a guaranteed overtime amount (EMPMISC.NUMERIC1 > 0, the cap the pay
-- run's ComputeGuaranteeOTAmtEmployee reads) paid in @Period's cycle @Cycle (final runs): the guaranteed amount,
-- the overtime paid (TRANSTYPE OVERTIME and pay code OTALLW, as the pay run sums it), the guarantee top-up paid
-- (OTALLW2) and what is left short of the guarantee (SHORTFALL, not below 0). @XQuery/@UQuery are the session's
-- employee queries on EMPLOYEE; @WQuery (the user's wage query) comes without the hide-wage flag that says whether
-- it applies, so it is not used.
CREATE PROCEDURE [dbo].[GuaranteedOTCheckingReport]
    @Period NVARCHAR(6),
    @UQuery NVARCHAR(MAX),
    @XQuery NVARCHAR(MAX),
    @WQuery NVARCHAR(MAX),
    @Cycle NVARCHAR(10)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT RTRIM(EMPLOYEE.EMP_NO) AS EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) AS EMP_NAME, '
        + N'RTRIM(ISNULL(EMPLOYEE.DEPARTMENT_CODE, '''')) AS DEPARTMENT, @Period AS PERIOD, '
        + N'M.NUMERIC1 AS GUARANTEED_OT, ISNULL(T.OT_AMT, 0) AS OT_AMT, ISNULL(T.TOPUP_AMT, 0) AS TOPUP_AMT, '
        + N'CASE WHEN M.NUMERIC1 - ISNULL(T.OT_AMT, 0) - ISNULL(T.TOPUP_AMT, 0) > 0 '
        + N'THEN M.NUMERIC1 - ISNULL(T.OT_AMT, 0) - ISNULL(T.TOPUP_AMT, 0) ELSE 0 END AS SHORTFALL '
        + N'FROM EMPLOYEE JOIN EMPMISC M ON M.EMP_NO = EMPLOYEE.EMP_NO '
        + N'JOIN (SELECT EMPCODE, '
        + N'SUM(CASE WHEN TRANSTYPE = ''OVERTIME'' OR PAYCODE = ''OTALLW'' THEN ISNULL(AMT_EE, 0) ELSE 0 END) AS OT_AMT, '
        + N'SUM(CASE WHEN PAYCODE = ''OTALLW2'' THEN ISNULL(AMT_EE, 0) ELSE 0 END) AS TOPUP_AMT '
        + N'FROM P_HTRX WHERE PERIOD = @Period AND CYCLE = @Cycle AND (TRIAL_RUN <> ''T'' OR TRIAL_RUN IS NULL) '
        + N'GROUP BY EMPCODE) T ON T.EMPCODE = EMPLOYEE.EMP_NO '
        + N'WHERE ISNULL(M.NUMERIC1, 0) > 0 '
        + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' ORDER BY EMPLOYEE.EMP_NO'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(10)', @Period, @Cycle
END
GO

-- SP_PIVOT_REPORT_NEW (PivotTablesAdapter.OpenTemplateTable_New, ReportFlex/PivotTableReport, table PT): the pay
-- rows the page has just copied for the user into P_HTRX_TEMP (USERID, the chosen periods and cycles), one row per
-- employee, period and pay item (final runs), with his name and identity number (NEW_IC, which the page masks),
-- the company (CCODE), the pay item (PAYCODE, ALLOW_CODE), its amount (AMOUNT) and payment currency (P_FCURR_CODE),
-- filtered by the session's hide-wage, user and extra queries on EMPLOYEE. The other parameters (period range and
-- cycles already applied by the copy, encryption, country, decimals, currency options, customer) are taken as passed.
CREATE PROCEDURE [dbo].[SP_PIVOT_REPORT_NEW]
    @PeriodFrom NVARCHAR(6),
    @PeriodTo NVARCHAR(6),
    @CYCLE NVARCHAR(200),
    @XQuery NVARCHAR(MAX),
    @UQuery NVARCHAR(MAX),
    @IsEncrypt NVARCHAR(10),
    @HideWage NVARCHAR(MAX),
    @Country NVARCHAR(50),
    @PrefitDecimal NVARCHAR(10),
    @MultiCurrency NVARCHAR(10),
    @CustomizeCompany NVARCHAR(50),
    @isMultiCurrencyParamOn BIT,
    @USERID NVARCHAR(255)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    -- the cost centre split (PivotTablesAdapter.splitCostCenter) reads the period as the fifth column, EMP_NO by
    -- name, and fills each row's cost centre columns
    SET @SQL = N'SELECT P.EMPCODE, EMPLOYEE.EMP_NAME, EMPLOYEE.NEW_IC, P.COMPANY AS CCODE, P.PERIOD, '
        + N'P.PAYCODE, P.PAYCODE AS ALLOW_CODE, SUM(ISNULL(P.AMT_EE, 0)) AS AMOUNT, MAX(P.FCURR_CODE) AS P_FCURR_CODE, P.EMPCODE AS EMP_NO, '
        + N'CAST(NULL AS NVARCHAR(50)) AS COST_CENTRE, CAST(NULL AS NVARCHAR(255)) AS COST_CENTRE_DESC, CAST(NULL AS NVARCHAR(20)) AS D_PERCENT '
        + N'FROM P_HTRX_TEMP P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'WHERE P.USERID = @USERID AND P.PERIOD BETWEEN @PeriodFrom AND @PeriodTo '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' GROUP BY P.EMPCODE, EMPLOYEE.EMP_NAME, EMPLOYEE.NEW_IC, P.PERIOD, P.COMPANY, P.PAYCODE '
        + N'ORDER BY P.EMPCODE, P.PERIOD, P.PAYCODE'
    EXEC sp_executesql @SQL, N'@USERID NVARCHAR(255), @PeriodFrom NVARCHAR(6), @PeriodTo NVARCHAR(6)', @USERID, @PeriodFrom, @PeriodTo
END
GO

-- BackPay_GetGroupExcludeFrom (BackPayDAL and BackPayAdapter, the pay history pivot and data entry exports): each
-- back-pay group (BACKPAY.GROUP) once, with the total it is excluded from (EXCLUDEFROM: ALLOW or DEDUCT).
CREATE PROCEDURE [dbo].[BackPay_GetGroupExcludeFrom]
AS
BEGIN
    SELECT DISTINCT RTRIM([GROUP]) [GROUP], RTRIM([EXCLUDEFROM]) [EXCLUDEFROM] FROM [BACKPAY]
END
GO
