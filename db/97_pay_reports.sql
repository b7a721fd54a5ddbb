-- Pay summary, bonus, allowance and CPF reports (ReportFlex): what their main actions read.

-- The EMS approval report (AuditDAL.LoadApprovalDataForReport) lists each audited field by its label.
IF COL_LENGTH('AUDITSETTING', 'LABELNAME') IS NULL ALTER TABLE AUDITSETTING ADD LABELNAME NVARCHAR(255) NULL
GO

-- The customised payroll summary (PHtrxDAL.LoadCustomized_Payroll_Summary_Report): one row per employee in the range
-- paid in the period's cycles (@Cycle as the page quotes it, E','M), with the groupings (@GB1/@GB2 an EMPSERV column
-- or NULL), the negative nett pay, the pay by bank, cash and cheque (BANKTRX) and the SDF and FWL levies, the columns
-- ReportBAL counts.
CREATE OR ALTER PROCEDURE [dbo].[SP_CUSTOMIZE_PAYROLL_SUMMARY_REPORT]
    @FromEmp NVARCHAR(50) = N'',
    @ToEmp NVARCHAR(50) = N'',
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200) = N'',
    @OrderBy NVARCHAR(100) = N'',
    @XQuery NVARCHAR(MAX) = N'',
    @UQuery NVARCHAR(MAX) = N'',
    @WQuery NVARCHAR(MAX) = N'',
    @GB1 NVARCHAR(100) = N'NULL',
    @GB2 NVARCHAR(100) = N'NULL',
    @IsEncrypt BIT = 0
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @COL1 NVARCHAR(200), @COL2 NVARCHAR(200)
    SET @Cycle = REPLACE(@Cycle, N'''', N'')
    SET @COL1 = CASE WHEN ISNULL(@GB1, N'NULL') IN (N'', N'NULL') THEN N'NULL' ELSE N'EMPSERV.' + @GB1 END
    SET @COL2 = CASE WHEN ISNULL(@GB2, N'NULL') IN (N'', N'NULL') THEN N'NULL' ELSE N'EMPSERV.' + @GB2 END
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, ' + @COL1 + N' AS GB1, ' + @COL2 + N' AS GB2, '
        + N'CASE WHEN P.NETT < 0 THEN P.NETT ELSE 0 END AS NEG_NETT, '
        + N'ISNULL(B.BANK, 0) AS Bank, ISNULL(B.CASH, 0) AS Cash, ISNULL(B.CHEQ, 0) AS Cheq, P.SDF, P.FWL FROM EMPLOYEE '
        + N'JOIN (SELECT EMPCODE, SUM(CASE WHEN PAYCODE = ''NETT_WAGE'' THEN ISNULL(AMT_EE, 0) ELSE 0 END) AS NETT, '
        + N'SUM(CASE WHEN PAYCODE = ''SDF'' THEN ISNULL(AMT_ER, 0) ELSE 0 END) AS SDF, '
        + N'SUM(CASE WHEN PAYCODE = ''FWL'' THEN ISNULL(AMT_ER, 0) ELSE 0 END) AS FWL FROM P_HTRX '
        + N'WHERE PERIOD = @Period AND CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) AND (TRIAL_RUN <> ''T'' OR TRIAL_RUN IS NULL) '
        + N'GROUP BY EMPCODE) P ON P.EMPCODE = EMPLOYEE.EMP_NO '
        + N'LEFT JOIN (SELECT EMP_NO, SUM(CASE WHEN BANK_ID NOT IN (''CASH'', ''CHEQ'') THEN ISNULL(BANK_AMT, 0) ELSE 0 END) AS BANK, '
        + N'SUM(CASE WHEN BANK_ID = ''CASH'' THEN ISNULL(BANK_AMT, 0) ELSE 0 END) AS CASH, '
        + N'SUM(CASE WHEN BANK_ID = ''CHEQ'' THEN ISNULL(BANK_AMT, 0) ELSE 0 END) AS CHEQ FROM BANKTRX '
        + N'WHERE PERIOD = @Period AND CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) GROUP BY EMP_NO) B ON B.EMP_NO = EMPLOYEE.EMP_NO '
        + N'LEFT JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @Period WHERE 1 = 1 '
        + CASE WHEN ISNULL(@FromEmp, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.EMP_NO >= @FromEmp ' END
        + CASE WHEN ISNULL(@ToEmp, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.EMP_NO <= @ToEmp ' END
        + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'') + N' ' + ISNULL(@WQuery, N'') + N' '
        + N'ORDER BY ' + CASE WHEN ISNULL(@OrderBy, N'') = N'' THEN N'' ELSE @OrderBy + N', ' END + N'EMPLOYEE.EMP_NO'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6), @Cycle NVARCHAR(200), @FromEmp NVARCHAR(50), @ToEmp NVARCHAR(50)',
        @Period, @Cycle, @FromEmp, @ToEmp
END
GO
