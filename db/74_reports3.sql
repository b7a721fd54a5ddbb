-- SP_PAYROLL_CUSTOMIZE (PHtrxDAL.LoadPayrollCustomizeReport, ReportBAL.LoadPayrollCustomize, ReportFlex/Payroll_Customize_Report,
-- table Result): the company's pay of the login period and chosen cycles (final runs), one row per employee and pay type
-- (LINK_ID COM: his company, CST: his cost centre, BANK/CASH/CHEQ: where he is paid by that mode, BANKAMT, CASHAMT or
-- CHEQAMT), GB the group (company, cost centre or mode), Count 1; his particulars (the fixed columns the BAL removes from
-- the header, in its header's order), NEW_SALARY his basic pay, then a column per allowance paid (named by its ALLOW_CODE,
-- which the BAL replaces with its description) and the totals GetHeader names (Singapore: CPF; Malaysia: EPF, SOCSO, EIS).
CREATE OR ALTER PROCEDURE [dbo].[SP_PAYROLL_CUSTOMIZE]
    @COMPANY NVARCHAR(50),
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @HideWage NVARCHAR(MAX) = N'',
    @COUNTRY NVARCHAR(50) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @COLS NVARCHAR(MAX), @TOTALS NVARCHAR(MAX)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SELECT @COLS = STRING_AGG(N'SUM(CASE WHEN P.PAYCODE = N''' + REPLACE(A.PAYCODE, N'''', N'''''') + N''' THEN P.AMT_EE ELSE 0 END) AS ['
        + A.PAYCODE + N']', N', ')
    FROM (SELECT TOP 1000 RTRIM(PAYCODE) AS PAYCODE FROM P_HTRX
          WHERE PERIOD = @Period AND COMPANY = @COMPANY AND TRANSTYPE = N'ALLOW' AND CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle))
            AND (TRIAL_RUN <> N'T' OR TRIAL_RUN IS NULL)
          GROUP BY RTRIM(PAYCODE) ORDER BY RTRIM(PAYCODE)) A
    SET @TOTALS = N'SUM(CASE WHEN P.PAYCODE = ''GROSS_WAGE'' THEN P.AMT_EE ELSE 0 END) AS GROSS_WAGE, '
        + CASE WHEN @COUNTRY = N'MALAYSIA' THEN
            N'SUM(CASE WHEN P.PAYCODE = ''EPF_EMP'' THEN P.AMT_EE ELSE 0 END) AS EPFEE, '
            + N'SUM(CASE WHEN P.PAYCODE = ''EPF_EMP'' THEN ABS(P.AMT_EE) + P.AMT_ER ELSE 0 END) AS TOTAL_EPF, '
            + N'SUM(CASE WHEN P.PAYCODE = ''SOCSO_EMP'' THEN P.AMT_EE ELSE 0 END) AS SOCSO_EMP, '
            + N'SUM(CASE WHEN P.PAYCODE = ''EIS_EMP'' THEN P.AMT_EE ELSE 0 END) AS EIS_EMP, '
          WHEN @COUNTRY = N'SINGAPORE' THEN
            N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN P.AMT_EE ELSE 0 END) AS CPFEE, '
            + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN P.AMT_ER ELSE 0 END) AS CPFER, '
            + N'SUM(CASE WHEN P.PAYCODE = ''CPFEMP'' THEN ABS(P.AMT_EE) + P.AMT_ER ELSE 0 END) AS TOTAL_CPF, '
          ELSE N'' END
        + N'SUM(CASE WHEN P.PAYCODE = ''NETT_WAGE'' THEN P.AMT_EE ELSE 0 END) AS NETT_WAGE '
    SET @SQL = N'SELECT L.LINK_ID, 1 AS [Count], P.PERIOD, '
        + N'CASE L.LINK_ID WHEN ''COM'' THEN MAX(RTRIM(P.COMPANY)) WHEN ''CST'' THEN MAX(ISNULL(EMPLOYEE.COST_CENTRE_CODE, '''')) ELSE L.LINK_ID END AS GB, '
        + N'RTRIM(P.EMPCODE) AS EMP_NO, MAX(EMPLOYEE.EMP_NAME) AS EMP_NAME, MAX(EMPLOYEE.HIRED_DATE) AS HIRED_DATE, '
        + N'MAX(EMPLOYEE.TERMINATION_DATE) AS TERMINATION_DATE, '
        + N'DATEDIFF(YEAR, MAX(EMPLOYEE.HIRED_DATE), CAST(P.PERIOD + ''01'' AS DATETIME)) AS Years_Served, '
        + N'MAX(ISNULL(EMPLOYEE.COST_CENTRE_CODE, '''')) AS Cost_Center, '
        + N'MAX(ISNULL((SELECT TOP 1 C.[DESC] FROM CODE C WHERE C.CODE = EMPLOYEE.OCCUPATION_CODE AND C.CATEGORY = ''OCU''), '''')) AS Designation, '
        + N'SUM(CASE WHEN P.PAYCODE = ''BASIC'' THEN P.AMT_EE ELSE 0 END) AS NEW_SALARY, '
        + ISNULL(@COLS + N', ', N'') + @TOTALS
        + N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'CROSS JOIN (VALUES (''COM''), (''CST''), (''BANK''), (''CASH''), (''CHEQ'')) L(LINK_ID) '
        + N'WHERE P.PERIOD = @Period AND P.COMPANY = @COMPANY AND P.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + ISNULL(@HideWage, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' GROUP BY L.LINK_ID, P.EMPCODE, P.PERIOD '
        + N'HAVING L.LINK_ID IN (''COM'', ''CST'') OR SUM(CASE WHEN P.PAYCODE = L.LINK_ID + ''AMT'' THEN P.AMT_EE ELSE 0 END) <> 0 '
        + N'ORDER BY L.LINK_ID, GB, EMP_NO'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @COMPANY NVARCHAR(50)', @Period, @Cycle, @COMPANY
END
GO
