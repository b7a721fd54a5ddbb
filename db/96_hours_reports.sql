-- ReportFlex working-hours, overtime, leave and staff-list reports (019 src/ReportFlex).

-- SP_Get_OvertimeHoursAnalysisReport (ReportFlex/OvertimeAnalysisReport, report type OHA, table OT): each employee's
-- overtime hours (P_HTRX lines of TRANSTYPE OVERTIME, their HOUR) by period and pay code, from @PERIODFROM to
-- @PERIODTO; @DEPARTMENT is the page's in-list of department codes (none: all), the queries as the page hands them.
CREATE OR ALTER PROCEDURE [dbo].[SP_Get_OvertimeHoursAnalysisReport]
    @PERIODFROM NVARCHAR(6),
    @PERIODTO NVARCHAR(6),
    @DEPARTMENT NVARCHAR(MAX),
    @ENCRYPT NVARCHAR(10),
    @XQUERY NVARCHAR(MAX),
    @UQUERY NVARCHAR(MAX),
    @HIDEWAGE NVARCHAR(MAX)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DEPARTMENT_CODE, P_HTRX.PERIOD, P_HTRX.PAYCODE, '
        + N'SUM(ISNULL(P_HTRX.[HOUR], 0)) AS OT_HOURS, SUM(ISNULL(P_HTRX.AMT_EE, 0)) AS OT_AMOUNT '
        + N'FROM P_HTRX JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE '
        + N'WHERE P_HTRX.TRANSTYPE = ''OVERTIME'' AND P_HTRX.PERIOD BETWEEN @PERIODFROM AND @PERIODTO '
        + CASE WHEN ISNULL(@DEPARTMENT, N'') = N'' THEN N'' ELSE N'AND EMPLOYEE.DEPARTMENT_CODE IN (''' + @DEPARTMENT + N''') ' END
        + ISNULL(@XQUERY, N'') + N' ' + ISNULL(@UQUERY, N'') + N' ' + ISNULL(@HIDEWAGE, N'')
        + N' GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DEPARTMENT_CODE, P_HTRX.PERIOD, P_HTRX.PAYCODE'
        + N' ORDER BY EMPLOYEE.EMP_NO, P_HTRX.PERIOD, P_HTRX.PAYCODE'
    EXEC sp_executesql @SQL, N'@PERIODFROM NVARCHAR(6), @PERIODTO NVARCHAR(6)', @PERIODFROM, @PERIODTO
END
GO

-- SP_Get_OvertimePaymentAnalysisReport (OvertimeAnalysisReport, report type OPA, table OT): the same lines with the
-- overtime paid (AMT_EE) beside the hours.
CREATE OR ALTER PROCEDURE [dbo].[SP_Get_OvertimePaymentAnalysisReport]
    @PERIODFROM NVARCHAR(6),
    @PERIODTO NVARCHAR(6),
    @DEPARTMENT NVARCHAR(MAX),
    @ENCRYPT NVARCHAR(10),
    @XQUERY NVARCHAR(MAX),
    @UQUERY NVARCHAR(MAX),
    @HIDEWAGE NVARCHAR(MAX)
AS
BEGIN
    EXEC [dbo].[SP_Get_OvertimeHoursAnalysisReport] @PERIODFROM, @PERIODTO, @DEPARTMENT, @ENCRYPT, @XQUERY, @UQUERY, @HIDEWAGE
END
GO

-- FAMILY.ADOPTION_DATE: the adopted child's date, which the claimable leave report (ReportFlex/ClaimableLeaveReport,
-- EmployeeDAL.GetForClaimableLeaveHeader) lists as CHILDADODATE.
IF COL_LENGTH('dbo.FAMILY', 'ADOPTION_DATE') IS NULL
    ALTER TABLE [dbo].[FAMILY] ADD [ADOPTION_DATE] DATETIME NULL
GO
