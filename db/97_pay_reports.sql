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

-- The bonus tracking report (PHtrxDAL.LoadBonusDueReport, ReportFlex/BonusDueReport): each employee's BONUS_DUE
-- amounts of the 23 period/cycles ReportBAL.GetPastPeriodsAndCycles heads (columns [1/23] to [23/23], the same
-- order), with the groupings the page passes as "V.<field> GB1" or "NULL GB1" over the employee's EMPSERV row of
-- the period (V), and the code lists, queries and order (EMP_NO or EMP_NAME) as SP_Get_Demographic takes them.
CREATE OR ALTER PROCEDURE [dbo].[SP_Get_BonusDue]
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
    @GB1 NVARCHAR(100),
    @GB2 NVARCHAR(100),
    @ORDERBY NVARCHAR(100),
    @YEAR NVARCHAR(4)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX), @COLS NVARCHAR(MAX) = N'', @c INT = 0, @y INT, @m INT
    SET @y = CAST(LEFT(@Period, 4) AS INT)
    SET @m = CAST(SUBSTRING(@Period, 5, 2) AS INT) - 1
    IF @CYCLE IN (N'E', N'F')
    BEGIN
        SET @COLS = N'SUM(CASE WHEN B.PERIOD = @Period AND B.CYCLE = ''M'' THEN ISNULL(B.BONUS_DUE_AMT, 0) ELSE 0 END) AS [23/23]'
        SET @c = 1
    END
    WHILE @c < 23
    BEGIN
        IF @m <= 0
        BEGIN
            SET @m = 12
            SET @y = CAST(LEFT(@Period, 4) AS INT) - 1
        END
        SET @COLS = N'SUM(CASE WHEN B.PERIOD = ''' + CAST(@y AS NVARCHAR(4)) + RIGHT(N'0' + CAST(@m AS NVARCHAR(2)), 2)
            + N''' AND B.CYCLE = ''E'' THEN ISNULL(B.BONUS_DUE_AMT, 0) ELSE 0 END) AS [' + CAST(23 - @c AS NVARCHAR(2)) + N'/23]'
            + CASE WHEN @COLS = N'' THEN N'' ELSE N', ' END + @COLS
        SET @c = @c + 1
        IF @c < 23
        BEGIN
            SET @COLS = N'SUM(CASE WHEN B.PERIOD = ''' + CAST(@y AS NVARCHAR(4)) + RIGHT(N'0' + CAST(@m AS NVARCHAR(2)), 2)
                + N''' AND B.CYCLE = ''M'' THEN ISNULL(B.BONUS_DUE_AMT, 0) ELSE 0 END) AS [' + CAST(23 - @c AS NVARCHAR(2)) + N'/23], ' + @COLS
            SET @c = @c + 1
        END
        SET @m = @m - 1
    END
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO, MAX(EMPLOYEE.EMP_NAME) AS EMP_NAME, MAX(GB1) AS GB1, MAX(GB2) AS GB2, ' + @COLS + N' '
        + N'FROM BONUS_DUE B JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = B.EMP_NO '
        + N'LEFT JOIN (SELECT EMP_NO, COMPANY, DEPARTMENT, COST_CENTRE AS COSTCENTER, DIVISION, SECTION, CATEGORY, OCCUPATION, '
        + N'EMPLOYMENT_TYPE FROM EMPSERV WHERE PERIOD = @Period) V ON V.EMP_NO = B.EMP_NO '
        + N'CROSS APPLY (SELECT ' + @GB1 + N', ' + @GB2 + N') G '
        + N'WHERE 1 = 1 '
        + CASE WHEN ISNULL(@DEPFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(V.DEPARTMENT, '''') IN ('''', ''' + @DEPFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CSTFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(V.COSTCENTER, '''') IN ('''', ''' + @CSTFROMTO + N''') ' END
        + CASE WHEN ISNULL(@DIVFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(V.DIVISION, '''') IN ('''', ''' + @DIVFROMTO + N''') ' END
        + CASE WHEN ISNULL(@SECFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(V.SECTION, '''') IN ('''', ''' + @SECFROMTO + N''') ' END
        + CASE WHEN ISNULL(@CATFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(V.CATEGORY, '''') IN ('''', ''' + @CATFROMTO + N''') ' END
        + CASE WHEN ISNULL(@OCUFROMTO, N'') = N'' THEN N'' ELSE N'AND ISNULL(V.OCCUPATION, '''') IN ('''', ''' + @OCUFROMTO + N''') ' END
        + CASE WHEN ISNULL(@COMPANY, N'') = N'' THEN N'' ELSE N'AND ISNULL(V.COMPANY, '''') IN ('''', ''' + @COMPANY + N''') ' END
        + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N' GROUP BY EMPLOYEE.EMP_NO ORDER BY MAX(GB1), MAX(GB2), ' + CASE WHEN ISNULL(@ORDERBY, N'') = N'' THEN N'EMPLOYEE.EMP_NO' ELSE N'MAX(EMPLOYEE.' + @ORDERBY + N')' END
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6)', @Period
END
GO
