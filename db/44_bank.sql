-- The bank file, bank/cash/cheque listing, CPF and GL pages (019 Bank, BankCashCheq, AddOn, GL, ExportImport):
-- the tables and rows they reach that no other db file creates.

-- The bank/cash/cheque listing's work table: BankBAL.PrepareBankCashCheque fills it per user (AllListDAL
-- Insert/Update) and the listings read it back joined to EMPLOYEE.
CREATE TABLE [dbo].[AllList] (
    [USERID] NVARCHAR(50) NULL,
    [DEPT_CODE] NVARCHAR(50) NULL,
    [CAT_CODE] NVARCHAR(50) NULL,
    [CST_CODE] NVARCHAR(50) NULL,
    [SECT_CODE] NVARCHAR(50) NULL,
    [DIV_CODE] NVARCHAR(50) NULL,
    [EMP_CODE] NVARCHAR(50) NULL,
    [EMP_NAME] NVARCHAR(255) NULL,
    [BANKAMT] FLOAT NULL,
    [CASHAMT] FLOAT NULL,
    [CHEQAMT] FLOAT NULL,
    [HOLD] FLOAT NULL,
    [TTAMT] FLOAT NULL,
    [NEGATIVEAMT] FLOAT NULL,
    [TOTALAMT] FLOAT NULL,
    [REMARK] NVARCHAR(255) NULL,
    [COMPANY] NVARCHAR(50) NULL,
    [DEPDESC] NVARCHAR(255) NULL,
    [CATDESC] NVARCHAR(255) NULL,
    [CSTDESC] NVARCHAR(255) NULL,
    [SECDESC] NVARCHAR(255) NULL,
    [DIVDESC] NVARCHAR(255) NULL,
    [COMDESC] NVARCHAR(255) NULL
)
GO

-- GL BrandAllocation: each category's share of pay per brand (CODE category F20) in a period (GLAdapter).
CREATE TABLE [dbo].[BRAND_ALLOCATION_SETUP] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [CATEGORY_CODE] NVARCHAR(50) NULL,
    [BRAND_CODE] NVARCHAR(50) NULL,
    [PERIOD] NVARCHAR(6) NULL,
    [PERCENT] FLOAT NULL,
    [CREATED_BY] NVARCHAR(50) NULL,
    [CREATED_DATE] DATETIME NULL
)
GO

-- GL GLCustomMappingSetup: a code of a category mapped to the ledger's own code (GLCustomMappingDAL);
-- MAPCODE2 for the CALDAREN ledger.
CREATE TABLE [dbo].[GL_CUSTOM_MAPPING] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [CODE] NVARCHAR(50) NULL,
    [CATEGORY] NVARCHAR(50) NULL,
    [MAPCODE] NVARCHAR(255) NULL,
    [MAPCODE2] NVARCHAR(255) NULL,
    [CREATED_BY] NVARCHAR(50) NULL,
    [CREATED_DATE] DATETIME NULL,
    [CHANGED_BY] NVARCHAR(50) NULL,
    [CHANGED_DATE] DATETIME NULL
)
GO

-- GL EVVIRIO pay item grouping (GLAdapter.LoadAllowanceTableForEVVIRIO): the allowance and deduction codes of
-- the year, each with its description.
CREATE PROCEDURE [dbo].[SP_GET_PAYCODE]
    @intYear INT
AS
BEGIN
    SELECT RTRIM(ALLOW_CODE) AS PAYCODE, RTRIM([DESC]) AS PAYCODE_DESC
    FROM ALLOWNCE
    WHERE [YEAR] = CAST(@intYear AS NVARCHAR(10))
    ORDER BY ALLOW_CODE
END
GO

-- ExportImport: the process logic kinds a process (PHEADER) runs by, as PDetailBAL.RunPdetailLogic tells them
-- apart by name (an SQL export, a CSV file import, a text file import); the Scheduler page lists them and
-- starts its empty process list with the first.
INSERT INTO [dbo].[PLOGIC] ([PLNAME]) VALUES (N'EXPORT SQL'), (N'CSVIMPORT'), (N'TEXTIMPORT')
GO

-- CPF e-submission (csWebCPFReturnLine, csWebCPFReturn, CPFReturnReportAdapter): each employee in each period
-- of his pay group (PGRP_TRX; STD where he has none), with the period's dates, the previous period's dates
-- (L...), the period counters, his status in the period (N hired in it, L left in it, E else) and his
-- columns in the order of the per-user copy the CPF line task fills with SELECT * from this view.
CREATE VIEW [dbo].[V_Employee_Status] AS
SELECT CAST(CASE WHEN E.HIRED_DATE BETWEEN P.START_DATE AND P.END_DATE THEN 'N'
                 WHEN E.TERMINATION_DATE BETWEEN P.START_DATE AND P.END_DATE THEN 'L'
                 ELSE 'E' END AS NVARCHAR(1)) AS EMP_STATUS,
       P.PERIOD, P.START_DATE AS Start_Date, P.END_DATE AS End_Date, P.MID_DATE AS Mid_Date,
       L.START_DATE AS LStart_Date, L.END_DATE AS LEnd_Date, L.MID_DATE AS LMid_Date,
       CAST(0 AS INT) AS cLperiod, CAST(0 AS INT) AS cTperiod, CAST(0 AS INT) AS cPeriod,
       E.EMP_NO, E.EMP_NAME, E.SURNAME, E.MIDDLENAME, E.FIRSTNAME, E.EMP_ALIAS, E.EMP_NATIVE_NAME, E.BLOOD_TYPE,
       E.FWL_TO_PR_DATE, E.DOB, E.SEX, E.MARITAL_STATUS, E.SEX_TITLE, E.DEPENDENT_CHILD, E.RACE_CODE,
       E.NATIONAL_CODE, E.RELIGION_CODE, E.OLD_IC, E.NEW_IC, E.PASSPORT_NO, E.PASSPORT_ISSUE_DATE,
       E.PASSPORT_EXPIRE_DATE, E.PASSPORT_VALIDITY, E.IC_COLOR, E.IC_CHECK_NO, E.PR_APPROVE_DATE, E.PAY_GROUP,
       E.MESSAGE1, E.MESSAGE2, E.IC_EXPIRED_DATE, E.SPOUSE_MARRIED_DATE, E.E_PASS, E.DOBCTRY, E.HIRED_DATE,
       E.SUPERVISORCODE2, E.SUPERVISORNAME2, E.CITIZEN_CODE, E.CLASSIFICATION_CODE, E.EDUCATION_CODE,
       E.PHOTOGRAPH, E.HIDE_WAGE, E.PAY_TYPE, E.MID_MTH_AMT, E.MID_MTH_PERCENT, E.BONUS_FACTOR, E.BASE_WAGE,
       E.INCREMENT, E.FUND_AC_NO, E.FUND_LEVY, E.BATCH_NO, E.INCOME_TAX_AC_NO, E.IS_CHG_FUND, E.CATEGORY,
       E.WP_TYPE, E.EMP_PASS_ISSUE_DATE, E.EMP_PASS_EFFECTIVE, E.WORKPERMIT_DURATION, E.EMP_PASS_EXPIRY,
       E.EMP_PASS_CANCEL, E.RENEWAL, E.TERMINATION_STATUS, E.TERMINATION_DATE, E.IS_SEMI_MTH,
       E.LAST_PAYMENT_DATE, E.BRANCH_CODE, E.LOCATION_CODE, E.EMP_PASS_AC_NO, E.BENEFIT_SCHEME,
       E.LOCAL_CURR_CODE, E.FCURR_CODE, E.STOP_STDATE, E.STOP_ENDDATE, E.NK_NO, E.RFUND_CODE1, E.RFUND_CODE2,
       E.HRS_WORK_PERYEAR, E.DAY_WORK_PERWEEK, E.NPLRATE_FMLR_CODE, E.IS_CP22A_OLD, E.FUND_INITIAL,
       E.JOB_GRADE_CODE, E.DAYRATE_FMLR_CODE, E.SERVICE_CODE, E.SVS_PERIOD, E.SERVICE_POINT, E.POINT_AMT,
       E.SVS_PERCENT, E.LEAVE_SCHEME, E.TOTAL_SERVAMT, E.SUPERVISOR_CODE, E.SUPERVISOR_CODE2,
       E.SUPERVISOR_CODE3, E.STIN, E.STIN2,
       E.STIN3, E.INC_DATE, E.IS_SOCSO_OLD, E.CATEGORY_CODE, E.FUND_CLASS
FROM EMPLOYEE E
JOIN PGRP_TRX P ON P.PAY_GROUP = ISNULL(NULLIF(E.PAY_GROUP, ''), 'STD')
LEFT JOIN PGRP_TRX L ON L.PAY_GROUP = P.PAY_GROUP AND DATEADD(DAY, -1, P.START_DATE) BETWEEN L.START_DATE AND L.END_DATE
GO

-- GL interface, full time (EmployeeDAL.getGL_Employee, GLBAL): the employees paid in the period's chosen cycles
-- (@Cycle: the cycles joined by ','), of the chosen employees (@FROMTOSQL: quoted codes, none for all) and
-- companies (@COMPANY: "AND P.COMPANY IN (...)"), with the user's access conditions (@XQUERY, @UQUERY); each
-- with his company, category, department, division, cost centre and hiring date, as the GL run reads them.
CREATE PROCEDURE [dbo].[GL_FULLTIME_SELECT_EMPLOYEE]
    @FROMTOSQL NVARCHAR(MAX),
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200),
    @XQUERY NVARCHAR(MAX),
    @UQUERY NVARCHAR(MAX),
    @COMPANY NVARCHAR(MAX),
    @DEPARTMENT NVARCHAR(100)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT EMPLOYEE.EMP_NO EMP_CODE, P.COMPANY, P.CATEGORY, P.DEPARTMENT, EMPSERV.DIVISION, EMPSERV.COST_CENTRE COSTCENTER, EMPLOYEE.HIRED_DATE '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'LEFT JOIN EMPSERV ON EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (''' + @Cycle + N''') AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FROMTOSQL, N'') <> N'' THEN N'AND EMPLOYEE.EMP_NO IN (' + @FROMTOSQL + N') ' ELSE N'' END
        + ISNULL(@COMPANY, N'') + N' ' + ISNULL(@XQUERY, N'') + N' ' + ISNULL(@UQUERY, N'')
        + N' GROUP BY EMPLOYEE.EMP_NO, P.COMPANY, P.CATEGORY, P.DEPARTMENT, EMPSERV.DIVISION, EMPSERV.COST_CENTRE, EMPLOYEE.HIRED_DATE'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6)', @Period
END
GO

-- GL interface, full time (PHtrxDAL.getGL_Transaction, GLBAL): the same employees' pay items of the period's
-- chosen cycles, summed per employee, company, category, department, cycle and pay code, each selected ([SELECT] 1)
-- with its trial-run mark, as the run copies them.
CREATE PROCEDURE [dbo].[SP_SELECTTRANSACTION_FULLTIME]
    @FROMTOSQL NVARCHAR(MAX),
    @Period NVARCHAR(6),
    @Cycle NVARCHAR(200),
    @CYCLE_CHECK NVARCHAR(200),
    @XQUERY NVARCHAR(MAX),
    @UQUERY NVARCHAR(MAX),
    @COMPANY NVARCHAR(MAX),
    @DEPARTMENT NVARCHAR(100),
    @IsEncrypt BIT
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT P.EMPCODE, P.COMPANY, P.CATEGORY, P.DEPARTMENT, P.CYCLE, P.PAYCODE, P.TRANSTYPE, P.TRIAL_RUN, ''1'' [SELECT], '
        + N'SUM(ISNULL(P.AMT_EE, 0)) AMT_EE, SUM(ISNULL(P.AMT_ER, 0)) AMT_ER '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'WHERE P.PERIOD = @Period AND P.CYCLE IN (''' + @Cycle + N''') AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FROMTOSQL, N'') <> N'' THEN N'AND EMPLOYEE.EMP_NO IN (' + @FROMTOSQL + N') ' ELSE N'' END
        + ISNULL(@COMPANY, N'') + N' ' + ISNULL(@XQUERY, N'') + N' ' + ISNULL(@UQUERY, N'')
        + N' GROUP BY P.EMPCODE, P.COMPANY, P.CATEGORY, P.DEPARTMENT, P.CYCLE, P.PAYCODE, P.TRANSTYPE, P.TRIAL_RUN'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6)', @Period
END
GO

-- Bank Default (the GIRO file page): the inputs a user typed for a bank format and company, kept when the file
-- is made and shown again next time (006 BankExportParameter; one row per value, SEQ in the order of the
-- format's OUTDSK_UI components).
CREATE TABLE [dbo].[BANK_EXPORT_PARAMETER] (
    [CODE] NVARCHAR(50) NULL,
    [COMPANYCODE] NVARCHAR(50) NULL,
    [SEQ] INT NULL,
    [VALUE] NVARCHAR(255) NULL
)
GO

-- The DBS GIRO format's input on the page (db/21_adapters.sql holds its layout): the value date of its header
-- (OUTDSK_FML VALDATE reads DateEdit1), which the page also records as the bank export date.
INSERT INTO OUTDSK_UI (COMPONENT, CODE, COMPONENTVALUE, LABELTEXT) VALUES ('dateEdit1', 'DBS', '', 'Value Date :')
GO

-- ExportImport CodeMapping: the mapping category the page lists (CodeBAL.LoadCodeSetup: PAY CODE lists the
-- year's pay codes with the built-in ones).
INSERT INTO CATEGORYTABLE (CODE, CODEDESC, ISACTIVE) VALUES ('PAYCODE', 'PAY CODE', 'T')
GO

-- ExportImport CodeMapping: a code of a mapping category (CATEGORYTABLE ID as MCID) mapped to its value in the
-- other system (MappingDAL; CustomField1 for SELBETIA).
CREATE TABLE [dbo].[MAPPING] (
    [MID] INT IDENTITY(1,1) NOT NULL,
    [MCID] INT NULL,
    [FIRSTVALUE] NVARCHAR(255) NULL,
    [SECONDVALUE] NVARCHAR(255) NULL,
    [CUSTOMFIELD1] NVARCHAR(255) NULL
)
GO

-- AddOn TimeCardReport (006/019 csWebRptTimeCard.LoadTimeCard_Thet): the pay codes (TABLE_REFPERM FIELD) the
-- employees in the range have in the periods (yyyyMM) of the date range; each becomes a column of the report.
CREATE PROCEDURE [dbo].[TIMECARD_SELECTPAYCODE]
    @FROMEMPCODE NVARCHAR(50), @TOEMPCODE NVARCHAR(50), @FROMDATE DATETIME, @TODATE DATETIME
AS
BEGIN
    SELECT DISTINCT RTRIM(FIELD) AS PAYCODE FROM TABLE_REFPERM
    WHERE EMP_NO BETWEEN @FROMEMPCODE AND @TOEMPCODE AND FIELD IS NOT NULL
      AND PERIOD BETWEEN CAST(YEAR(@FROMDATE) * 100 + MONTH(@FROMDATE) AS NVARCHAR(6))
                     AND CAST(YEAR(@TODATE) * 100 + MONTH(@TODATE) AS NVARCHAR(6))
END
GO

-- Time card report, daily: an employee's pay code values (FIELD, VALUE_EE) in the period of the time card date.
CREATE PROCEDURE [dbo].[TIMECARD_DETAIL_GETTABLEREFPERM]
    @EMPCODE NVARCHAR(50), @TRANSDATE DATETIME
AS
BEGIN
    SELECT RTRIM(FIELD) AS FIELD, SUM(ISNULL(VALUE_EE, 0)) AS VALUE_EE FROM TABLE_REFPERM
    WHERE EMP_NO = @EMPCODE AND FIELD IS NOT NULL
      AND PERIOD = CAST(YEAR(@TRANSDATE) * 100 + MONTH(@TRANSDATE) AS NVARCHAR(6))
    GROUP BY RTRIM(FIELD)
END
GO

-- Time card report, summary: an employee's pay code values (FIELD, VALUE_EE) summed over the periods of the range.
CREATE PROCEDURE [dbo].[TIMECARD_SUMMARY_GETTABLEREFPERM]
    @EMPCODE NVARCHAR(50), @FROMDATE DATETIME, @TODATE DATETIME
AS
BEGIN
    SELECT RTRIM(FIELD) AS FIELD, SUM(ISNULL(VALUE_EE, 0)) AS VALUE_EE FROM TABLE_REFPERM
    WHERE EMP_NO = @EMPCODE AND FIELD IS NOT NULL
      AND PERIOD BETWEEN CAST(YEAR(@FROMDATE) * 100 + MONTH(@FROMDATE) AS NVARCHAR(6))
                     AND CAST(YEAR(@TODATE) * 100 + MONTH(@TODATE) AS NVARCHAR(6))
    GROUP BY RTRIM(FIELD)
END
GO

-- GL EVVIRIO pages (GL_EVVIRIO_EntityGrouping, _LineItemMapping, _PayItemGrouping; GLAdapter's EVVIRIO loads):
-- the cost centres grouped under a company and an entity category (CODE ECG, by its ID), the report's line items
-- (line header and item with their SAP account and MRI codes, in SortNo order) and the pay codes grouped under a
-- line item, each with who made and last changed it.
CREATE TABLE [dbo].[GL_EVVIRIO_EntityGrouping] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [CompanyCode] NVARCHAR(50) NULL,
    [CategoryID] INT NULL,
    [CostCenterCode] NVARCHAR(50) NULL,
    [SortNo] INT NULL,
    [FLAG] NVARCHAR(10) NULL,
    [CreatedUserID] NVARCHAR(50) NULL,
    [CreatedDate] DATETIME NULL,
    [ChangedUserID] NVARCHAR(50) NULL,
    [ChangedDate] DATETIME NULL
)
GO

CREATE TABLE [dbo].[GL_EVVIRIO_LineItemMapping] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [LineHeader] NVARCHAR(100) NULL,
    [LineItem] NVARCHAR(255) NULL,
    [SAPCode] NVARCHAR(50) NULL,
    [MRI_MCST] NVARCHAR(50) NULL,
    [MRI_MCH] NVARCHAR(50) NULL,
    [SortNo] INT NULL,
    [FLAG] NVARCHAR(10) NULL,
    [CreatedUserID] NVARCHAR(50) NULL,
    [CreatedDate] DATETIME NULL,
    [ChangedUserID] NVARCHAR(50) NULL,
    [ChangedDate] DATETIME NULL
)
GO

CREATE TABLE [dbo].[GL_EVVIRIO_PayItemGrouping] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [LineItemMapId] INT NULL,
    [PAYCODE] NVARCHAR(50) NULL,
    [PAYCODE_DESC] NVARCHAR(255) NULL,
    [FLAG] NVARCHAR(10) NULL,
    [CreatedUserID] NVARCHAR(50) NULL,
    [CreatedDate] DATETIME NULL,
    [ChangedUserID] NVARCHAR(50) NULL,
    [ChangedDate] DATETIME NULL
)
GO

-- GL picklists (019 SetupAdapter.GetPicklistDataTable, SP_GET_Picklist): the items of a list (SETCODE: LINEHEADER, the
-- EVVIRIO report's line headers; GLCATEGORY, the GL code categories) for the ledger (TENANTCODE, the E_SETUP0 GLID)
-- and company it is asked for, or for all where none is given, as ItemCode/ItemLabel in their order. The EVVIRIO cost
-- allocation report also reads each line header's note (printed before the header), its order (DisplayOrder) and
-- whether it is printed among the report's line blocks (IsActive; active where not set).
CREATE TABLE [dbo].[PICKLIST] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [SETCODE] NVARCHAR(50) NULL,
    [TENANTCODE] NVARCHAR(50) NULL,
    [COMPANYCODE] NVARCHAR(50) NULL,
    [ITEMCODE] NVARCHAR(100) NULL,
    [ITEMLABEL] NVARCHAR(255) NULL,
    [SORTNO] INT NULL,
    [ITEMNOTES] NVARCHAR(255) NULL,
    [ISACTIVE] BIT NULL
)
GO

CREATE PROCEDURE [dbo].[SP_GET_Picklist]
    @SetCode NVARCHAR(50), @TenantCode NVARCHAR(50) = NULL, @CompanyCode NVARCHAR(50) = NULL
AS
BEGIN
    SELECT RTRIM(ITEMCODE) AS ItemCode, RTRIM(ITEMLABEL) AS ItemLabel, ITEMNOTES AS ItemNotes,
           ISNULL(SORTNO, 0) AS DisplayOrder, CASE WHEN ISACTIVE IS NULL THEN CAST(1 AS BIT) ELSE ISACTIVE END AS IsActive FROM PICKLIST
    WHERE SETCODE = @SetCode
      AND (@TenantCode IS NULL OR TENANTCODE IS NULL OR TENANTCODE = @TenantCode)
      AND (@CompanyCode IS NULL OR COMPANYCODE IS NULL OR COMPANYCODE = @CompanyCode)
    ORDER BY SORTNO, ITEMCODE
END
GO

-- CPF return report (AddOn/CPFReturnReport, CPFReturnReportAdapter): udf_GetTokenString gives the hash number of
-- a CPF fund account (HASH_FUN_AC, a float the report adds up): here the sum of each character's code times its
-- position.
CREATE FUNCTION [dbo].[udf_GetTokenString] (@Text NVARCHAR(100))
RETURNS FLOAT
AS
BEGIN
    DECLARE @Result FLOAT = 0
    DECLARE @i INT = 1
    WHILE @i <= LEN(ISNULL(@Text, N''))
    BEGIN
        SET @Result = @Result + ASCII(SUBSTRING(@Text, @i, 1)) * @i
        SET @i = @i + 1
    END
    RETURN @Result
END
GO

-- SP_REUPDATE_EMP_STATUS_EMPSERV_TBL: before the CPF return reads EMPSERV's status of the period, each employee
-- paid in the period under the CPF reference (@CPFREFERENCE; all where none) gets his EMPSERV row of the period
-- (added where missing) with his status: NH hired in the period, RE left in it, AC else.
CREATE PROCEDURE [dbo].[SP_REUPDATE_EMP_STATUS_EMPSERV_TBL]
    @PERIOD NVARCHAR(6),
    @CPFREFERENCE NVARCHAR(50) = NULL,
    @TYPE NVARCHAR(20) = NULL
AS
BEGIN
    INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY)
    SELECT E.EMP_NO, @PERIOD, E.COMPANY_CODE FROM EMPLOYEE E
    WHERE E.EMP_NO IN (SELECT EMPCODE FROM P_HTRX WHERE PERIOD = @PERIOD
                       AND (ISNULL(@CPFREFERENCE, '') = '' OR CPFREFERENCE = @CPFREFERENCE))
      AND E.EMP_NO NOT IN (SELECT EMP_NO FROM EMPSERV WHERE PERIOD = @PERIOD)

    UPDATE EMPSERV SET EMP_STATUS =
        CASE WHEN (SELECT CAST(YEAR(HIRED_DATE) * 100 + MONTH(HIRED_DATE) AS NVARCHAR(6)) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO) = @PERIOD THEN 'NH'
             WHEN (SELECT CAST(YEAR(TERMINATION_DATE) * 100 + MONTH(TERMINATION_DATE) AS NVARCHAR(6)) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO) = @PERIOD THEN 'RE'
             ELSE 'AC' END
    WHERE PERIOD = @PERIOD
      AND EMP_NO IN (SELECT EMPCODE FROM P_HTRX WHERE PERIOD = @PERIOD
                     AND (ISNULL(@CPFREFERENCE, '') = '' OR CPFREFERENCE = @CPFREFERENCE))
END
GO

-- SP_GET_EMPLOYEE_STATUS_LASTPAYMENTDATE: the employees last paid in the period (EMPLOYEE.LAST_PAYMENT_DATE in
-- it) are resigned (RE) in their EMPSERV row of the period, but those hired in it.
CREATE PROCEDURE [dbo].[SP_GET_EMPLOYEE_STATUS_LASTPAYMENTDATE]
    @PERIOD NVARCHAR(6)
AS
BEGIN
    UPDATE EMPSERV SET EMP_STATUS = 'RE'
    WHERE PERIOD = @PERIOD AND ISNULL(EMP_STATUS, '') <> 'NH'
      AND EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE
                     WHERE CAST(YEAR(LAST_PAYMENT_DATE) * 100 + MONTH(LAST_PAYMENT_DATE) AS NVARCHAR(6)) = @PERIOD)
END
GO

-- CheckESERV (PHtrxDAL.CheckESERV; the CPF return report checks it before it reports, after its status run has given
-- each employee paid in the period his EMPSERV row): the employees paid in the period under the report's condition
-- (@Condition: "AND CPFREFERENCE='..'") and the user's access conditions (@XQuery, @UQuery) who have no EMPSERV row
-- of the period or more than one (the return joins his pay to it), each a row of the GL error log template the
-- report sends (ID, ERRORDESCRIPTION) instead of the return.
CREATE OR ALTER PROCEDURE [dbo].[CheckESERV]
    @Period NVARCHAR(6),
    @Condition NVARCHAR(MAX),
    @XQuery NVARCHAR(MAX),
    @UQuery NVARCHAR(MAX),
    @WQuery NVARCHAR(MAX)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT ROW_NUMBER() OVER (ORDER BY X.EMP_NO) AS ID, N''Employee: '' + RTRIM(X.EMP_NO) + N'' '' + ISNULL(RTRIM(X.EMP_NAME), N'''') '
        + N'+ N'' has '' + CAST(X.RECORDS AS NVARCHAR(10)) + N'' employee service records (EMPSERV) for period '' + @Period AS ERRORDESCRIPTION '
        + N'FROM (SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, '
        + N'(SELECT COUNT(*) FROM EMPSERV WHERE EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @Period) AS RECORDS '
        + N'FROM P_HTRX JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE '
        + N'WHERE P_HTRX.PERIOD = @Period AND (P_HTRX.TRIAL_RUN <> ''T'' OR P_HTRX.TRIAL_RUN IS NULL) '
        + ISNULL(@Condition, N'') + N' ' + ISNULL(@XQuery, N'') + N' ' + ISNULL(@UQuery, N'')
        + N') X WHERE X.RECORDS <> 1'
    EXEC sp_executesql @SQL, N'@Period NVARCHAR(6)', @Period
END
GO

-- SP_Get_EVVIRIO_CostAllocationData (PayhistoryAdapter.GetPayTransactionForEVVIRIOCostAllocation, the EVVIRIO
-- cost allocation report GL/GL_EVVIRIO_CostAllocationReport): the pay of the periods @strPERIODFROM to
-- @strPERIODTO (yyyymm) in the cycles @strCYCLE (a quoted list: '1','2') of the employees the user may see
-- (@strGlobalFilter: the user's access conditions and the hidden-wage condition on EMPLOYEE, which
-- @strIsWageHide has already set), each pay code grouped under a report line item (GL_EVVIRIO_PayItemGrouping),
-- per employee, company (its name), entity category (CODE ECG of the cost centre's grouping under the company,
-- GL_EVVIRIO_EntityGrouping) and cost centre (its description), with the line item's GL codes and their
-- descriptions: the employee's amount and the employer's.
CREATE PROCEDURE [dbo].[SP_Get_EVVIRIO_CostAllocationData]
    @strPERIODFROM NVARCHAR(6),
    @strPERIODTO NVARCHAR(6),
    @strCYCLE NVARCHAR(MAX),
    @strGlobalFilter NVARCHAR(MAX),
    @strIsWageHide NVARCHAR(10)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT RTRIM(P.EMPCODE) AS EMPCODE, RTRIM(C.CompanyName) AS Company_Desc, RTRIM(ECG.[DESC]) AS GLCategory, '
        + N'RTRIM(CST.[DESC]) AS CostCentre_Desc, RTRIM(LI.LineHeader) AS LineHeader, RTRIM(LI.LineItem) AS LineItem, LI.ID AS LineItemID, '
        + N'RTRIM(LI.MRI_MCST) AS MCST_GLCODE, RTRIM(LI.MRI_MCH) AS MCH_GLCODE, RTRIM(LI.SAPCode) AS SAP_GLCODE, '
        + N'(SELECT TOP 1 RTRIM(G.[DESC]) FROM GLCODE G WHERE G.GLCODE = LI.MRI_MCST) AS MCST_GLCODE_DESC, '
        + N'(SELECT TOP 1 RTRIM(G.[DESC]) FROM GLCODE G WHERE G.GLCODE = LI.SAPCode) AS SAP_GLCODE_DESC, '
        + N'SUM(ISNULL(P.AMT_EE, 0)) AS Amount, SUM(ISNULL(P.AMT_ER, 0)) AS EmployerCPFAmount '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P.EMPCODE '
        + N'JOIN GL_EVVIRIO_PayItemGrouping PG ON RTRIM(PG.PAYCODE) = RTRIM(P.PAYCODE) '
        + N'JOIN GL_EVVIRIO_LineItemMapping LI ON LI.ID = PG.LineItemMapId '
        + N'LEFT JOIN COMPANIES C ON C.CompanyCode = P.COMPANY '
        + N'LEFT JOIN CODE CST ON CST.CODE = P.COSTCENTER AND CST.CATEGORY = ''CST'' '
        + N'LEFT JOIN GL_EVVIRIO_EntityGrouping EG ON EG.CompanyCode = P.COMPANY AND EG.CostCenterCode = P.COSTCENTER '
        + N'LEFT JOIN CODE ECG ON ECG.ID = EG.CategoryID AND ECG.CATEGORY = ''ECG'' '
        + N'WHERE P.PERIOD BETWEEN @strPERIODFROM AND @strPERIODTO AND P.CYCLE IN (' + @strCYCLE + N') '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + ISNULL(@strGlobalFilter, N'')
        + N' GROUP BY P.EMPCODE, C.CompanyName, ECG.[DESC], CST.[DESC], LI.LineHeader, LI.LineItem, LI.ID, LI.MRI_MCST, LI.MRI_MCH, LI.SAPCode'
    EXEC sp_executesql @SQL, N'@strPERIODFROM NVARCHAR(6), @strPERIODTO NVARCHAR(6)', @strPERIODFROM, @strPERIODTO
END
GO

-- GARVILIO GL posting (GL/GLIndex_GARVILIO, its start button, Prepare_GARVILIO_SAP_Format and SAVE_TO_SAP): the
-- document the run posts to SAP, kept here as it is sent: per company its header (category EPAYROLL, company,
-- document and posting dates, document type, reference, header text, business activity, and SAP's reply message
-- set after), and per line, linked to the header by its ID, the GL line (item number, account, text, cost centre,
-- profit centre) and its amount (currency type, currency, amount; credits negative).
CREATE TABLE [dbo].[SAP_HEADER] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [CATEGORY] NVARCHAR(50) NULL,
    [COMP] NVARCHAR(50) NULL,
    [DOC_DATE] DATETIME NULL,
    [PSTNG_DATE] DATETIME NULL,
    [DO_TYPE] NVARCHAR(10) NULL,
    [REF_DOC_NO] NVARCHAR(50) NULL,
    [HEADER_TXT] NVARCHAR(255) NULL,
    [BUS_ACT] NVARCHAR(10) NULL,
    [MESSAGE] NVARCHAR(MAX) NULL
)
GO

CREATE TABLE [dbo].[SAP_GL] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [CATEGORY] NVARCHAR(50) NULL,
    [LINK_ID] INT NULL,
    [ITEMNO_ACC] INT NULL,
    [GL_ACCOUNT] NVARCHAR(50) NULL,
    [ITEM_TEXT] NVARCHAR(255) NULL,
    [COSTCENTER] NVARCHAR(50) NULL,
    [PROFIT_CTR] NVARCHAR(50) NULL
)
GO

CREATE TABLE [dbo].[SAP_AMT] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [CATEGORY] NVARCHAR(50) NULL,
    [LINK_ID] INT NULL,
    [ITEMNO_ACC] INT NULL,
    [CURR_TYPE] NVARCHAR(10) NULL,
    [CURRENCY] NVARCHAR(10) NULL,
    [AMT_DOCCUR] FLOAT NULL
)
GO

-- CPF_FORMAT (019 CPFGenerateAdapter.GetCPF_FORMAT; the CPF PAT file of AddOn/CPFReturnPAT): the fields of each line
-- of a CPF file layout (CPFTYPE: PAT, PATVOL, ...) in their order: the line part (FILEDTYPE: H header, MOA/QTY
-- summary amounts and counts, D/DMOA/D1 each employee, F footer), where its value comes from (VALUETYPE FIX: the
-- text in VALUE; CURDATE: today in VALUE's format; else the named value, e.g. CPFREFNO, PERIOD, FUND_AC_NO,
-- EMP_NAME, CPFAMT, LINEBR a line break) and its columns, length and padding (PAT_TYPE L: left with PAT_CHAR, else
-- right with spaces). PAT is seeded with the plainest layout the builder fills (not CPF Board's own): a header line
-- of the CPF reference and period and one line per employee of his fund account, name, CPF amount in cents and
-- ordinary and additional wages.
CREATE TABLE [dbo].[CPF_FORMAT] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [CPFTYPE] NVARCHAR(20) NULL,
    [FILEDTYPE] NVARCHAR(10) NULL,
    [VALUETYPE] NVARCHAR(20) NULL,
    [VALUE] NVARCHAR(100) NULL,
    [COL_FROM] INT NULL,
    [COL_TO] INT NULL,
    [MAXCHAR] INT NULL,
    [PAT_TYPE] NVARCHAR(1) NULL,
    [PAT_CHAR] NVARCHAR(1) NULL
)
GO

INSERT INTO [dbo].[CPF_FORMAT] ([CPFTYPE], [FILEDTYPE], [VALUETYPE], [VALUE], [COL_FROM], [COL_TO], [MAXCHAR], [PAT_TYPE], [PAT_CHAR]) VALUES
    ('PAT', 'H', 'FIX', 'PAT', 1, 3, 3, 'R', ' '),
    ('PAT', 'H', 'DATA', 'CPFREFNO', 4, 23, 20, 'R', ' '),
    ('PAT', 'H', 'DATA', 'PERIOD', 24, 29, 6, 'R', ' '),
    ('PAT', 'H', 'DATA', 'LINEBR', 30, 30, 2, 'R', ' '),
    ('PAT', 'D', 'DATA', 'FUND_AC_NO', 1, 9, 9, 'R', ' '),
    ('PAT', 'D', 'DATA', 'EMP_NAME', 10, 75, 66, 'R', ' '),
    ('PAT', 'D', 'DATA', 'CPFAMT', 76, 87, 12, 'L', '0'),
    ('PAT', 'D', 'DATA', 'CPFOWAGE', 88, 99, 12, 'L', '0'),
    ('PAT', 'D', 'DATA', 'CPFAWAGE', 100, 111, 12, 'L', '0'),
    ('PAT', 'D', 'DATA', 'LINEBR', 112, 112, 2, 'R', ' '),
    ('PAT', 'F', 'FIX', 'END', 1, 3, 3, 'R', ' ')
GO

-- The plainest PAL layout the CPF PAL builder (CPFGenerateAdapter.GeneratePAL, AddOn/CPFReturnPAL) fills, not CPF
-- Board's own: a header line of the CPF reference and period, a summary line per fund (its line number, amount in
-- cents and count of employees), a line per employee and fund (line number, fund account, CPF amount in cents,
-- name) and a footer of the line count. The builder starts each summary, employee and footer line itself.
INSERT INTO [dbo].[CPF_FORMAT] ([CPFTYPE], [FILEDTYPE], [VALUETYPE], [VALUE], [COL_FROM], [COL_TO], [MAXCHAR], [PAT_TYPE], [PAT_CHAR]) VALUES
    ('PAL', 'H', 'FIX', 'PAL', 1, 3, 3, 'R', ' '),
    ('PAL', 'H', 'DATA', 'CPFREFNO', 4, 23, 20, 'R', ' '),
    ('PAL', 'H', 'DATA', 'PERIOD', 24, 29, 6, 'R', ' '),
    ('PAL', 'HD', 'FIX', 'S', 1, 1, 1, 'R', ' '),
    ('PAL', 'HD', 'DATA', 'LINENO', 2, 3, 2, 'R', ' '),
    ('PAL', 'HD', 'DATA', 'FUNDAMT', 4, 15, 12, 'L', '0'),
    ('PAL', 'HD', 'DATA', 'FUNDCOUNT', 16, 22, 7, 'L', '0'),
    ('PAL', 'D', 'FIX', 'D', 1, 1, 1, 'R', ' '),
    ('PAL', 'D', 'DATA', 'PAYCODEIDX', 2, 3, 2, 'R', ' '),
    ('PAL', 'D', 'DATA', 'FUND_AC_NO', 4, 12, 9, 'R', ' '),
    ('PAL', 'D', 'DATA', 'CPFAMT', 13, 24, 12, 'L', '0'),
    ('PAL', 'D', 'DATA', 'EMP_NAME', 25, 90, 66, 'R', ' '),
    ('PAL', 'F', 'FIX', 'F', 1, 1, 1, 'R', ' '),
    ('PAL', 'F', 'DATA', 'LINECNT', 2, 8, 7, 'L', '0')
GO

-- GL part-time report (019 GLAdapter.GL_REPORT_PARTTIME_THET3, the GL report page GL/GLReport reached from
-- GLIndex_Cheer when the ledger's STATUS is not F): the employees paid in the period's chosen cycles (@CYCLE: the
-- cycles joined by ','), of the chosen employees (@FromToEmployee: their codes joined by ','; none for all), with
-- the user's access conditions (@XQUERY, @UQUERY); each with the company and category of his pay rows.
CREATE PROCEDURE [dbo].[GL_EMPLOYEESELECT]
    @FromToEmployee NVARCHAR(MAX),
    @PERIOD NVARCHAR(6),
    @CYCLE NVARCHAR(200),
    @XQUERY NVARCHAR(MAX),
    @UQUERY NVARCHAR(MAX)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT RTRIM(EMPLOYEE.EMP_NO) EMPCODE, RTRIM(P.COMPANY) COMPANY, RTRIM(P.CATEGORY) CATEGORY '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON P.EMPCODE = EMPLOYEE.EMP_NO '
        + N'LEFT JOIN EMPSERV ON EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD = P.PERIOD '
        + N'WHERE P.PERIOD = @PERIOD AND CHARINDEX('','' + P.CYCLE + '','', '','' + @CYCLE + '','') > 0 '
        + N'AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + N'AND (@FromToEmployee = '''' OR CHARINDEX('','' + EMPLOYEE.EMP_NO + '','', '','' + @FromToEmployee + '','') > 0) '
        + ISNULL(@XQUERY, N'') + N' ' + ISNULL(@UQUERY, N'')
        + N' GROUP BY EMPLOYEE.EMP_NO, P.COMPANY, P.CATEGORY ORDER BY EMPLOYEE.EMP_NO'
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6), @CYCLE NVARCHAR(200), @FromToEmployee NVARCHAR(MAX)', @PERIOD, @CYCLE, ISNULL(@FromToEmployee, N'')
END
GO

-- The same run's pay rows (GLAdapter.GL_REPORT_PARTTIME_THET3, which filters them per employee and category): the
-- pay items of the period's chosen cycles (@CYCLE as above) of the chosen employees (@FROMTOSQL: their quoted codes
-- joined by ','; none for all), summed per employee, category, pay code, pay type and cost centre, without the
-- totals and rates the pay run also keeps and without trial-run rows; the amount posted is the employee's (the
-- employer's for SDF), and FREQUENCY is the hours the time card split is checked against.
CREATE PROCEDURE [dbo].[GL_SELECTTRANSACTION]
    @EMPCODE NVARCHAR(50),
    @PERIOD NVARCHAR(6),
    @CYCLE NVARCHAR(200),
    @XQUERY NVARCHAR(MAX),
    @UQUERY NVARCHAR(MAX),
    @FROMTOSQL NVARCHAR(MAX)
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT RTRIM(P.EMPCODE) EMPCODE, RTRIM(P.CATEGORY) CATEGORY, RTRIM(P.PAYCODE) PAYCODE, '
        + N'SUM(ISNULL(P.AMT_EE, 0)) AMT_EE, SUM(ISNULL(P.AMT_ER, 0)) AMT_ER, '
        + N'CASE WHEN P.PAYCODE = ''SDF'' THEN SUM(ISNULL(P.AMT_ER, 0)) ELSE SUM(ISNULL(P.AMT_EE, 0)) END TRANSACTIONAMOUNT, '
        + N'ISNULL(RTRIM(P.TRANSTYPE), '''') TRANSTYPE, ISNULL(RTRIM(P.COSTCENTER), '''') COSTCENTRE, SUM(ISNULL(P.FREQUENCY, 0)) FREQUENCY '
        + N'FROM P_HTRX P JOIN EMPLOYEE ON P.EMPCODE = EMPLOYEE.EMP_NO '
        + N'WHERE P.PERIOD = @PERIOD AND CHARINDEX('','' + P.CYCLE + '','', '','' + @CYCLE + '','') > 0 '
        + N'AND P.PAYCODE NOT IN (''BASICNVC'', ''CPF_WAGE'', ''DAILY_RATE'', ''GROSS_WAGE'', ''HOURLY_RATE'', ''NETT_WAGE'', ''TOTAL_ALLOWANCE'', ''TOTAL_BONUS'', ''TOTAL_CPF'', ''TOTAL_DEDUCTION'', ''NVC'', ''NPL Day-C'', ''NPL Day-L'', ''NPL Day-N'', ''NPL Day-O'', ''NPL Hr-C'', ''NPL Hr-L'', ''OTAMT'', ''ANLV_YTD'', ''TOTAL_NPL'', ''FIXED_SDF'', ''FIXED_CPF_EE'', ''FIXED_CPF_ER'', ''FIXED_FWL'', ''TOTAL_GROSS_WAGE'') '
        + N'AND (P.AMT_EE <> 0 OR P.AMT_ER <> 0) AND (P.TRIAL_RUN <> ''T'' OR P.TRIAL_RUN IS NULL) '
        + CASE WHEN ISNULL(@FROMTOSQL, N'') <> N'' THEN N'AND EMPLOYEE.EMP_NO IN (' + @FROMTOSQL + N') ' ELSE N'' END
        + ISNULL(@XQUERY, N'') + N' ' + ISNULL(@UQUERY, N'')
        + N' GROUP BY P.EMPCODE, P.CATEGORY, P.PAYCODE, P.TRANSTYPE, P.COSTCENTER'
    EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6), @CYCLE NVARCHAR(200)', @PERIOD, @CYCLE
END
GO

-- The employee's time card hours of the period per working store (GLAdapter.TIMECARD splits a pay row's amount over
-- the stores by the hours of its pay code's column: BASIC the normal hours, OT1.5C, OT1.0C and OT2.0C the overtime
-- ones). TIMECARD keeps no cycle: @CYCLE is taken and not used.
CREATE PROCEDURE [dbo].[GL_SELECTTIMECARD]
    @EMPCODE NVARCHAR(50),
    @PERIOD NVARCHAR(6),
    @CYCLE NVARCHAR(200)
AS
BEGIN
    SELECT RTRIM(TC.WORKING_STORE) COSTCENTRE, SUM(ISNULL(TC.TOT_HR, 0)) TOT_HR, SUM(ISNULL(TC.T10_HR, 0)) [BASIC],
           SUM(ISNULL(TC.T15_HR, 0)) [OT1.5C], SUM(ISNULL(TC.TPH_HR, 0)) [OT1.0C], SUM(ISNULL(TC.T20_HR, 0)) [OT2.0C]
    FROM TIMECARD TC
    WHERE TC.[Period] = @PERIOD AND TC.EMP_NO = @EMPCODE
    GROUP BY TC.WORKING_STORE
END
GO

-- The employee's allowance (@PAYCODE) of the period's chosen cycles per working store, from the time card upload
-- (TABLE_REFPERM; GLAdapter.TABLEREFPERM splits the allowance over the stores by it).
CREATE PROCEDURE [dbo].[GL_SELECTTABLEREFPERM]
    @EMPCODE NVARCHAR(50),
    @PERIOD NVARCHAR(6),
    @CYCLE NVARCHAR(200),
    @PAYCODE NVARCHAR(50)
AS
BEGIN
    SELECT RTRIM(T.WORKING_STORE) COSTCENTRE, SUM(ISNULL(T.VALUE_EE, 0)) VALUE_EE, SUM(ISNULL(T.FREQUENCY, 0)) FREQUENCY
    FROM TABLE_REFPERM T
    WHERE T.FIELD = @PAYCODE AND T.PERIOD = @PERIOD AND CHARINDEX(',' + T.CYCLE + ',', ',' + @CYCLE + ',') > 0
      AND T.EMP_NO = @EMPCODE AND T.VALUE_EE <> 0
    GROUP BY T.WORKING_STORE
END
GO

-- The ledger accounts of a category's pay code (GLHEADER_NEW), with each account's description and type (GLCODE),
-- and the empty columns the report's debit and credit lines are then made in (GLAdapter.GL_REPORT_PARTTIME_THET3).
CREATE PROCEDURE [dbo].[GL_SELECTGLHEADER]
    @CATEGORY NVARCHAR(50),
    @PAYCODE NVARCHAR(50)
AS
BEGIN
    SELECT RTRIM(GHN.CATEGORY) CATEGORY, RTRIM(GHN.DR_ACCOUNT) GLCODE_DR, RTRIM(GC1.[DESC]) GLCODE_DR_DESC, RTRIM(GC1.GLTYPE) GLCODE_DR_GLTYPE,
           RTRIM(GHN.CR_ACCOUNT) GLCODE_CR, RTRIM(GC2.[DESC]) GLCODE_CR_DESC, RTRIM(GC2.GLTYPE) GLCODE_CR_GLTYPE,
           CAST('' AS NVARCHAR(50)) GLCODE, CAST('' AS NVARCHAR(255)) GLCodeDesc, CAST('' AS NVARCHAR(1)) DEBIT_CREDIT,
           CAST('' AS NVARCHAR(10)) GLTYPE, CAST('' AS NVARCHAR(50)) LINE, CAST('' AS NVARCHAR(255)) LineDesc
    FROM GLHEADER_NEW GHN
    LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE
    LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE
    WHERE GHN.CATEGORY = @CATEGORY AND GHN.ALLOW_CODE = @PAYCODE
END
GO

-- The same with debit and credit exchanged (GLAdapter.GL_REPORT_PARTTIME_THET3 reads it for a statutory item whose
-- amount runs the other way: a negative employer CPF, SDF or FWL, a positive employee CPF, CDAC, MOSQ, SINDA or EUCF).
CREATE PROCEDURE [dbo].[GL_SELECT_SWAP_GLHEADER]
    @CATEGORY NVARCHAR(50),
    @PAYCODE NVARCHAR(50)
AS
BEGIN
    SELECT RTRIM(GHN.CATEGORY) CATEGORY, RTRIM(GHN.CR_ACCOUNT) GLCODE_DR, RTRIM(GC2.[DESC]) GLCODE_DR_DESC, RTRIM(GC2.GLTYPE) GLCODE_DR_GLTYPE,
           RTRIM(GHN.DR_ACCOUNT) GLCODE_CR, RTRIM(GC1.[DESC]) GLCODE_CR_DESC, RTRIM(GC1.GLTYPE) GLCODE_CR_GLTYPE,
           CAST('' AS NVARCHAR(50)) GLCODE, CAST('' AS NVARCHAR(255)) GLCodeDesc, CAST('' AS NVARCHAR(1)) DEBIT_CREDIT,
           CAST('' AS NVARCHAR(10)) GLTYPE, CAST('' AS NVARCHAR(50)) LINE, CAST('' AS NVARCHAR(255)) LineDesc
    FROM GLHEADER_NEW GHN
    LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE
    LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE
    WHERE GHN.CATEGORY = @CATEGORY AND GHN.ALLOW_CODE = @PAYCODE
END
GO
