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
