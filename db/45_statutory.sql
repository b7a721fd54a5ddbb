-- Malaysian and Indonesian statutory pages (019 ReportFlex/Malaysia, ReportFlex/Indonesia).
-- EMPLOYER_BANK: the employer's paying bank accounts of the IBG file pages (002 EmployerBankDAL: the account,
-- its bank and branch, the company name a Malaysian account carries, the country it belongs to).
CREATE TABLE [dbo].[EMPLOYER_BANK] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [ER_BANK_CODE] NVARCHAR(255) NULL,
    [BANK_ID] NVARCHAR(255) NULL,
    [BANK_BRANCH] NVARCHAR(255) NULL,
    [BANK_NAME] NVARCHAR(255) NULL,
    [CompanyName] NVARCHAR(255) NULL,
    [ACCOUNT_NO] NVARCHAR(255) NULL,
    [COUNTRY] NVARCHAR(255) NULL
)
GO
-- Settlement: a company's settlement bank accounts per currency, of the settlement bank setup and TT payment
-- pages (002 MultiCurrencyDAL: Settlement_Save/Update/Delete and the loads joined to BANKMASTER on bank and branch).
CREATE TABLE [dbo].[Settlement] (
    [AutoID] INT IDENTITY(1,1) NOT NULL,
    [Country] NVARCHAR(255) NULL,
    [CompanyCode] NVARCHAR(255) NULL,
    [BankCode] NVARCHAR(255) NULL,
    [BankBranch] NVARCHAR(255) NULL,
    [SettlementAcNo] NVARCHAR(255) NULL,
    [CurrencyCode] NVARCHAR(255) NULL,
    [SwiftCode] NVARCHAR(255) NULL,
    [BankAddress] NVARCHAR(255) NULL
)
GO
-- The TT payment report (ReportFlex/TTPaymentReport, BankDAL.LoadSettlement) reads the settlement accounts under
-- the names of its own query (ID, BRANCHCODE, SETTLEMENT_AC_NO, CURR_CODE, BANKNAME, ADDR, COMPANYNAME beside
-- BANKCODE, SWIFTCODE, COUNTRY).
ALTER TABLE [dbo].[Settlement] ADD [ID] INT NULL
GO
ALTER TABLE [dbo].[Settlement] ADD [BRANCHCODE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[Settlement] ADD [SETTLEMENT_AC_NO] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[Settlement] ADD [CURR_CODE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[Settlement] ADD [BANKNAME] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[Settlement] ADD [ADDR] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[Settlement] ADD [COMPANYNAME] NVARCHAR(255) NULL
GO
-- The company's Malaysian statutory account numbers (STATUTORY, one row per TRANSTYPE, as the statutory pages
-- pivot them): EPF employer number, SOCSO employer code, LHDN employer (E) number, zakat number.
INSERT INTO [dbo].[STATUTORY] ([COMPANYCODE], [TRANSTYPE], [TRANSVALUE], [COUNTRY]) VALUES (N'DEMO', N'CFUND_NO', N'012345678', N'MALAYSIA')
INSERT INTO [dbo].[STATUTORY] ([COMPANYCODE], [TRANSTYPE], [TRANSVALUE], [COUNTRY]) VALUES (N'DEMO', N'CSOCSO_NO', N'A12345678B', N'MALAYSIA')
INSERT INTO [dbo].[STATUTORY] ([COMPANYCODE], [TRANSTYPE], [TRANSVALUE], [COUNTRY]) VALUES (N'DEMO', N'FORM_E', N'E 9123456708', N'MALAYSIA')
INSERT INTO [dbo].[STATUTORY] ([COMPANYCODE], [TRANSTYPE], [TRANSVALUE], [COUNTRY]) VALUES (N'DEMO', N'CZAKAT_NO', N'Z1234567', N'MALAYSIA')
GO
-- The Malaysian employee statutory item columns the statutory files and forms read (SOCSO disk return: the foreign
-- worker's SOCSO number and the EIS old-record flag; Form E/CP8D: the employee status, the Form E exclusion, the
-- CP8D tax-borne-by-employer flag; the spouse's NRIC).
ALTER TABLE [dbo].[EMP_PAYITEM_MY] ADD [SOCSO_SSFW] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMP_PAYITEM_MY] ADD [IS_EIS_OLD] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMP_PAYITEM_MY] ADD [EMPLOYEE_STATUS] INT NULL
GO
ALTER TABLE [dbo].[EMP_PAYITEM_MY] ADD [EXCLUDE_FORM_E] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMP_PAYITEM_MY] ADD [IS_CP8D_TAX_ER] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMP_PAYITEM_MY] ADD [SPOUSE_NRIC] NVARCHAR(255) NULL
GO
-- The LHDN CP21 (employee leaving Malaysia), CP22 (new employee) and CP22A (employee ceasing) forms kept per employee
-- and year, with their income lines (the C tables), as 002 LhdnDAL reads and writes them (the pages read the amounts
-- as doubles and the correspondence address flag as a bool).
CREATE TABLE [dbo].[EMP_CP21] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [YEAR] NVARCHAR(255) NULL,
    [LEAVE_DATE] DATETIME NULL,
    [DEPARTURE_REASON] NVARCHAR(255) NULL,
    [RETURN_DATE] DATETIME NULL,
    [SALARY] FLOAT NULL,
    [LEAVE_PAY] FLOAT NULL,
    [COMMISSION] FLOAT NULL,
    [GRATUITY] FLOAT NULL,
    [COMPENSATION] FLOAT NULL,
    [ALLOWANCE] FLOAT NULL,
    [ALLOWANCE_DESC] NVARCHAR(255) NULL,
    [PENSION] FLOAT NULL,
    [BENEFIT_IN_KIND] FLOAT NULL,
    [ACCOMMODATION] FLOAT NULL,
    [ALLOWANCES_IN_KIND] FLOAT NULL,
    [OTHER_PAYMENTS_DESC] NVARCHAR(255) NULL,
    [OTHER_PAYMENTS] FLOAT NULL,
    [WITHHELD_SALARY] FLOAT NULL,
    [CREATED_DATE] DATETIME NULL,
    [CREATED_USER] NVARCHAR(255) NULL,
    [MODIFIED_DATE] DATETIME NULL,
    [MODIFIED_USER] NVARCHAR(255) NULL,
    [ISCORRESSADD] BIT NULL,
    [PHONESELECT] NVARCHAR(255) NULL
)
GO
CREATE TABLE [dbo].[EMP_CP21C] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [YEAR] NVARCHAR(255) NULL,
    [INCOME_TYPE] NVARCHAR(255) NULL,
    [INCOME_YEAR] NVARCHAR(255) NULL,
    [INCOME_TOTAL] DECIMAL(18, 2) NULL,
    [CONTRIBUTION] DECIMAL(18, 2) NULL,
    [CREATED_DATE] DATETIME NULL,
    [CREATED_USER] NVARCHAR(255) NULL,
    [MODIFIED_DATE] DATETIME NULL,
    [MODIFIED_USER] NVARCHAR(255) NULL
)
GO
CREATE TABLE [dbo].[EMP_CP22A] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [YEAR] NVARCHAR(255) NULL,
    [DEPARTURE_REASON] NVARCHAR(255) NULL,
    [LEAVE_DATE] DATETIME NULL,
    [RETURN_DATE] DATETIME NULL,
    [SALARY] FLOAT NULL,
    [LEAVE_PAY] FLOAT NULL,
    [COMMISSION] FLOAT NULL,
    [GRATUITY] FLOAT NULL,
    [COMPENSATION] FLOAT NULL,
    [ALLOWANCE] FLOAT NULL,
    [ALLOWANCE_DESC] NVARCHAR(255) NULL,
    [PENSION] FLOAT NULL,
    [BENEFIT_IN_KIND] FLOAT NULL,
    [ACCOMMODATION] FLOAT NULL,
    [ALLOWANCES_IN_KIND] FLOAT NULL,
    [OTHER_PAYMENTS_DESC] NVARCHAR(255) NULL,
    [OTHER_PAYMENTS] FLOAT NULL,
    [WITHHELD_SALARY] FLOAT NULL,
    [CREATED_DATE] DATETIME NULL,
    [CREATED_USER] NVARCHAR(255) NULL,
    [MODIFIED_DATE] DATETIME NULL,
    [MODIFIED_USER] NVARCHAR(255) NULL,
    [ISCORRESSADD] BIT NULL,
    [PHONESELECT] NVARCHAR(255) NULL,
    [MOTORCAR_DRIVER] FLOAT NULL,
    [DATE_GRANTED] DATETIME NULL,
    [DATE_APPLIED] DATETIME NULL,
    [DATE_EXERCISE] DATETIME NULL,
    [ELIGIBLE_SHARE] FLOAT NULL,
    [BENEFIT_AMOUNT] FLOAT NULL,
    [OUTSTANDING_BALANCE] FLOAT NULL,
    [RETIRETYPE] NVARCHAR(255) NULL,
    [MAILADDR1] NVARCHAR(255) NULL,
    [MAILADDR2] NVARCHAR(255) NULL,
    [MAILADDR3] NVARCHAR(255) NULL,
    [MAILADDR4] NVARCHAR(255) NULL,
    [MAILADDR5] NVARCHAR(255) NULL,
    [TEL_PHONE] NVARCHAR(255) NULL,
    [FULLNAME] NVARCHAR(255) NULL,
    [REFERENCE_NO] NVARCHAR(255) NULL,
    [RELATIONSHIP] NVARCHAR(255) NULL,
    [DATE_NOTIFICATION] DATETIME NULL,
    [ACCEPTOFFERSCHEME] NVARCHAR(255) NULL,
    [NOTISTATUS] NVARCHAR(255) NULL
)
GO
CREATE TABLE [dbo].[EMP_CP22AC] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [YEAR] NVARCHAR(255) NULL,
    [INCOME_TYPE] NVARCHAR(255) NULL,
    [INCOME_YEAR] NVARCHAR(255) NULL,
    [INCOME_TOTAL] DECIMAL(18, 2) NULL,
    [CONTRIBUTION] DECIMAL(18, 2) NULL,
    [CREATED_DATE] DATETIME NULL,
    [CREATED_USER] NVARCHAR(255) NULL,
    [MODIFIED_DATE] DATETIME NULL,
    [MODIFIED_USER] NVARCHAR(255) NULL
)
GO
-- EMPLINK: the Malaysian linked employee page's links (an employee number linked to the employee's earlier number)
-- per company and year.
CREATE TABLE [dbo].[EMPLINK] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [EMP_NO_OLD] NVARCHAR(255) NULL,
    [COMPANY_CODE] NVARCHAR(255) NULL,
    [YEAR] NVARCHAR(255) NULL
)
GO

-- EAForm (IncomeTaxReportDAL.GetEAForm, the EA form page ReportFlex/Malaysia/EAFormSetup): the year's EA statement
-- rows, one per employee paid in the final runs from @Period1 (January) to @Period3 (December) by the company of the
-- page's choice (@CompanyIn, the company filter all the report's queries take), of the employees the page chose
-- (@Query, its AND ... conditions), with his particulars and the year's amounts the form shows: salary (BASIC and back
-- pay), the taxable allowances (pay codes of the year taxed, IS_TAX other than 0 and the PCB code 99), overtime, and
-- the EPF, SOCSO/EIS, PCB and zakat deducted.
CREATE PROCEDURE [dbo].[EAForm]
    @LoginPeriod NVARCHAR(6),
    @LoginYear NVARCHAR(4),
    @Period1 NVARCHAR(6),
    @Period3 NVARCHAR(6),
    @CompanyIn NVARCHAR(MAX),
    @Query NVARCHAR(MAX) = N''
AS
BEGIN
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT RTRIM(EMPLOYEE.EMP_NO) AS EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) AS EMP_NAME, RTRIM(EMPLOYEE.NEW_IC) AS NEW_IC, '
        + N'RTRIM(EMPLOYEE.PASSPORT_NO) AS PASSPORT_NO, EMPLOYEE.HIRED_DATE, RTRIM(EMP_PAYITEM_MY.INCOME_TAX_AC_NO) AS INCOME_TAX_AC_NO, '
        + N'RTRIM(EMP_PAYITEM_MY.EPF_AC_NO) AS EPF_AC_NO, @LoginYear AS [YEAR], '
        + N'T.SALARY, T.ALLOWANCE, T.OT, T.SALARY + T.ALLOWANCE + T.OT AS GROSS, T.EPF, T.SOCSO, T.PCB, T.ZAKAT '
        + N'FROM (SELECT P.EMPCODE, '
        + N'SUM(CASE WHEN P.PAYCODE IN (''BASIC'', ''BACK'') THEN P.AMT_EE ELSE 0 END) AS SALARY, '
        + N'SUM(CASE WHEN P.PAYCODE NOT IN (''BASIC'', ''BACK'', ''PCB'', ''CP39'', ''ZAKAT'') AND A.IS_TAX <> 0 AND A.IS_TAX <> 99 AND P.AMT_EE > 0 THEN P.AMT_EE ELSE 0 END) AS ALLOWANCE, '
        + N'SUM(CASE WHEN P.PAYCODE = ''OTAMT'' THEN P.AMT_EE ELSE 0 END) AS OT, '
        + N'-SUM(CASE WHEN P.PAYCODE = ''EPF_EMP'' THEN P.AMT_EE ELSE 0 END) AS EPF, '
        + N'-SUM(CASE WHEN P.PAYCODE IN (''SOCSO_EMP'', ''EIS_EMP'') THEN P.AMT_EE ELSE 0 END) AS SOCSO, '
        + N'-SUM(CASE WHEN P.PAYCODE IN (''PCB'', ''CP39'') OR A.IS_TAX = 99 THEN P.AMT_EE ELSE 0 END) AS PCB, '
        + N'-SUM(CASE WHEN P.PAYCODE = ''ZAKAT'' OR A.IS_ZAKAT = ''T'' THEN P.AMT_EE ELSE 0 END) AS ZAKAT '
        + N'FROM P_HTRX P '
        + N'LEFT JOIN ALLOWNCE A ON A.ALLOW_CODE = P.PAYCODE AND A.[YEAR] = @LoginYear '
        + N'WHERE P.PERIOD BETWEEN @Period1 AND @Period3 AND P.TRIAL_RUN = ''F'' '
        + N'AND CHARINDEX('''''''' + RTRIM(P.COMPANY) + '''''''', '''''''' + @CompanyIn + '''''''') > 0 '
        + N'GROUP BY P.EMPCODE) T '
        + N'JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = T.EMPCODE '
        + N'LEFT JOIN EMP_PAYITEM_MY ON EMP_PAYITEM_MY.EMP_NO = EMPLOYEE.EMP_NO '
        + N'WHERE EMPLOYEE.EMP_NO <> N'''' ' + ISNULL(@Query, N'')
        + N' ORDER BY EMPLOYEE.EMP_NO'
    EXEC sp_executesql @SQL, N'@LoginYear NVARCHAR(4), @Period1 NVARCHAR(6), @Period3 NVARCHAR(6), @CompanyIn NVARCHAR(MAX)', @LoginYear, @Period1, @Period3, @CompanyIn
END
GO

-- The zakat bank file (ReportFlex/Malaysia/ZAKATBankSubmission, BankSubmissionBAL.Generate with GenerateType ZAKAT):
-- the format the page offers (OUT_D_H, IS_BANKSUB Z) and its layout (OUT_D_D), in its plainest form: a detail
-- line per employee with a zakat deduction, his number, name, NRIC and the amount (ZAKATPYT), as ProcessDetailZAKAT
-- writes them; no header or footer rows.
INSERT INTO [dbo].[OUT_D_H] ([CODE], [DESC], [IS_BANKSUB]) VALUES (N'MBBZ', N'MAYBANK ZAKAT', N'Z')
INSERT INTO [dbo].[OUT_D_D] ([CODE], [RECORDTYPE], [FORMULA_CODE], [VALUE], [COL_FROM], [COL_TO], [ALIGNMENT]) VALUES
    (N'MBBZ', N'D01', N'EMPNO', NULL, 1, 12, NULL),
    (N'MBBZ', N'D02', N'NAM', NULL, 13, 40, NULL),
    (N'MBBZ', N'D03', N'ICNEW', NULL, 53, 12, NULL),
    (N'MBBZ', N'D04', N'ZAKATPYT', NULL, 65, 12, NULL)
GO
-- The PTPTN deduction file (ReportFlex/Malaysia/PTPTN, Generate with CODE and GenerateType PTPTN), in its plainest form:
-- a detail line per employee with a PTPTN deduction, his NRIC, name, number and the amount (PTPTN), as ProcessDetailPTPTN
-- writes them.
INSERT INTO [dbo].[OUT_D_D] ([CODE], [RECORDTYPE], [FORMULA_CODE], [VALUE], [COL_FROM], [COL_TO], [ALIGNMENT]) VALUES
    (N'PTPTN', N'D01', N'ICNEW', NULL, 1, 12, NULL),
    (N'PTPTN', N'D02', N'NAM', NULL, 13, 40, NULL),
    (N'PTPTN', N'D03', N'EMPNO', NULL, 53, 12, NULL),
    (N'PTPTN', N'D04', N'PTPTN', NULL, 65, 10, NULL)
GO
-- The BPJS recap (ReportFlex/Indonesia/Rekapitulasi_Rincian_Pembayaran_Iuran, EmployeeBAL.LoadHeadCountbyQueryandPeriod)
-- reads the company's JKK (work accident) rate of the year from INCOMETB (FORWHAT JKK, FM_AMOUNT, as the tax setup page
-- writes it) and fails without one: the demo company's rate for 2026, the lowest risk group's 0.24%.
INSERT INTO [dbo].[INCOMETB] ([COMPANY_CODE], [YEAR], [FORWHAT], [FM_AMOUNT], [_PERCENT], [TO_AMOUNT]) VALUES (N'DEMO', N'2026', N'JKK', 0.24, 0, 0)
GO

-- The EPF, SOCSO, EIS and LHDN (PCB) bank files (ReportFlex/Malaysia EPFBankSubmission, SOCSOBankSubmission,
-- EisBankSubmission, LhdnBankSubmission; BankSubmissionBAL.Generate with GenerateType EPF, SOCSO, EIS, LHDN): a
-- format each page offers (OUT_D_H, IS_BANKSUB T, S, E, L) and its layout (OUT_D_D), in the plainest form, as the
-- zakat file's above: a detail line per employee with his number, name, NRIC (LHDN: income tax number) and the
-- amounts the detail step hands over (EPF wage, employee's and employer's shares; SOCSO and EIS shares; PCB).
INSERT INTO [dbo].[OUT_D_H] ([CODE], [DESC], [IS_BANKSUB]) VALUES (N'CIMBT', N'CIMB EPF', N'T'), (N'MBBS', N'MAYBANK SOCSO', N'S'),
    (N'MBBE', N'MAYBANK EIS', N'E'), (N'MBBL', N'MAYBANK LHDN', N'L')
INSERT INTO [dbo].[OUT_D_D] ([CODE], [RECORDTYPE], [FORMULA_CODE], [VALUE], [COL_FROM], [COL_TO], [ALIGNMENT]) VALUES
    (N'CIMBT', N'D01', N'EMPNO', NULL, 1, 12, NULL),
    (N'CIMBT', N'D02', N'NAM', NULL, 13, 40, NULL),
    (N'CIMBT', N'D03', N'ICNEW', NULL, 53, 12, NULL),
    (N'CIMBT', N'D04', N'WAGE', NULL, 65, 10, NULL),
    (N'CIMBT', N'D05', N'EMPEE', NULL, 75, 10, NULL),
    (N'CIMBT', N'D06', N'EMPER', NULL, 85, 10, NULL),
    (N'MBBS', N'D01', N'EMPNO', NULL, 1, 12, NULL),
    (N'MBBS', N'D02', N'NAM', NULL, 13, 40, NULL),
    (N'MBBS', N'D03', N'ICNEW', NULL, 53, 12, NULL),
    (N'MBBS', N'D04', N'EMPEE', NULL, 65, 10, NULL),
    (N'MBBS', N'D05', N'EMPER', NULL, 75, 10, NULL),
    (N'MBBE', N'D01', N'EMPNO', NULL, 1, 12, NULL),
    (N'MBBE', N'D02', N'NAM', NULL, 13, 40, NULL),
    (N'MBBE', N'D03', N'ICNEW', NULL, 53, 12, NULL),
    (N'MBBE', N'D04', N'EMPEE', NULL, 65, 10, NULL),
    (N'MBBE', N'D05', N'EMPER', NULL, 75, 10, NULL),
    (N'MBBL', N'D01', N'EMPNO', NULL, 1, 12, NULL),
    (N'MBBL', N'D02', N'NAM', NULL, 13, 40, NULL),
    (N'MBBL', N'D03', N'RUJ', NULL, 53, 12, NULL),
    (N'MBBL', N'D04', N'SumPCB', NULL, 65, 10, NULL)
GO
-- The LHDN CP22 form (a new employee) kept per employee and period, as 002 LhdnDAL's Get/Insert/Update/Delete_EMPCP22
-- and the CP22 report and text file read it (the page reads the flag as a bool and the amounts as doubles); the
-- family's and the code list's columns the CP22 queries read (the spouse's income tax number, a country's ISO codes).
CREATE TABLE [dbo].[EMP_CP22] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [PERIOD] NVARCHAR(255) NULL,
    [B4_PASSPORT_NO] NVARCHAR(255) NULL,
    [B5_PASSPORT_NO] NVARCHAR(255) NULL,
    [B13_ISCORRESSADDR] BIT NULL,
    [B16_EXPECTED_DURATION] NVARCHAR(255) NULL,
    [D1_SALARY] FLOAT NULL,
    [D2_LEAVEPAY] FLOAT NULL,
    [D3_COMMISSION] FLOAT NULL,
    [D4_ALLOWANCE] FLOAT NULL,
    [D4_ALLOWANCE_TYPE] NVARCHAR(255) NULL,
    [D4_ALLOWANCE_TYPE_ID] NVARCHAR(255) NULL,
    [D5_BENEFIT_IN_KIND] FLOAT NULL,
    [D6_ACCOMMODATION] FLOAT NULL,
    [D7_ALLOWANCE_IN_KIND] FLOAT NULL,
    [D8_OTHER_PAYMENTS] FLOAT NULL,
    [D8_OTHER_PAYMENTS_DESC] NVARCHAR(255) NULL,
    [E1_EMPLOYER_NAME1] NVARCHAR(255) NULL,
    [E1_EMPLOYER_NAME2] NVARCHAR(255) NULL,
    [E1_EMPLOYER_NAME3] NVARCHAR(255) NULL,
    [E2_EMPLOYER_ADDR1] NVARCHAR(255) NULL,
    [E2_EMPLOYER_ADDR2] NVARCHAR(255) NULL,
    [E2_EMPLOYER_ADDR3] NVARCHAR(255) NULL,
    [STATE] NVARCHAR(255) NULL,
    [CITY] NVARCHAR(255) NULL,
    [POSTAL] NVARCHAR(255) NULL,
    [COUNTRY] NVARCHAR(255) NULL,
    [CREATED_DATE] DATETIME NULL,
    [CREATED_USER] NVARCHAR(255) NULL,
    [MODIFIED_DATE] DATETIME NULL,
    [MODIFIED_USER] NVARCHAR(255) NULL
)
GO
ALTER TABLE [dbo].[FAMILY] ADD [INCOME_TAX_NO] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[CODE] ADD [COUNTRY_ALPHA2] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[CODE] ADD [COUNTRY_ALPHA3] NVARCHAR(255) NULL
GO
-- The allowance's CP21/CP22A form line (LhdnDAL.GetCP22A sums the year's pay codes by it: 99, 24, 1, 2, 21, ...).
ALTER TABLE [dbo].[ALLOWNCE] ADD [IS_CP21_22A] INT NULL
GO
ALTER TABLE [dbo].[ALLOWNCE] ADD [IS_CP21_COMPENSATION] NVARCHAR(255) NULL
GO
-- EMPTP2: the employee's TP2 (benefits in kind reported for PCB) lines per period and code, as 002 EmpPcbEntryDAL's
-- EmpTp2_Save/_Update/_Delete write them and LhdnDAL's CP21/CP22A forms sum them (codes B01-B16).
CREATE TABLE [dbo].[EMPTP2] (
    [RecId] INT IDENTITY(1,1) NOT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [YEAR] NVARCHAR(255) NULL,
    [PERIOD] NVARCHAR(255) NULL,
    [CODE] NVARCHAR(255) NULL,
    [AMOUNT] DECIMAL(18, 2) NULL,
    [REMARK] NVARCHAR(255) NULL,
    [CreateDate] DATETIME NULL,
    [CreateUser] NVARCHAR(255) NULL,
    [ModifyDate] DATETIME NULL,
    [ModifyUser] NVARCHAR(255) NULL
)
GO
-- The tax exemption code's description, which the Section G appendix and its checking report list (IncomeTaxReportDAL.GetSectionGAppendix).
ALTER TABLE [dbo].[TAXEXMP_TBL] ADD [DESCRIPTION] NVARCHAR(255) NULL
GO
-- EABenefit and EABenefitDetail: the employee's EA form benefits of a year (the EA line amounts, car and payment
-- details) and their allowance lines, as 002 IncomeTaxReportDAL's EABenefit_* and EABenefitDetail_* write them and the
-- benefit-in-kind checking report reads them.
CREATE TABLE [dbo].[EABenefit] (
    [EMPCODE] NVARCHAR(255) NULL,
    [YEAR] NVARCHAR(255) NULL,
    [EA01AMT] DECIMAL(18, 2) NULL,
    [EA02AMT] DECIMAL(18, 2) NULL,
    [EA03AMT] DECIMAL(18, 2) NULL,
    [EA04AMT] DECIMAL(18, 2) NULL,
    [EA05AMT] DECIMAL(18, 2) NULL,
    [EA06AMT] DECIMAL(18, 2) NULL,
    [EA07AMT] DECIMAL(18, 2) NULL,
    [EA08AMT] DECIMAL(18, 2) NULL,
    [EA09AMT] DECIMAL(18, 2) NULL,
    [EA10AMT] DECIMAL(18, 2) NULL,
    [EA11AMT] DECIMAL(18, 2) NULL,
    [EA12AMT] DECIMAL(18, 2) NULL,
    [EA13AMT] DECIMAL(18, 2) NULL,
    [EA14AMT] DECIMAL(18, 2) NULL,
    [EA15AMT] DECIMAL(18, 2) NULL,
    [EA16AMT] DECIMAL(18, 2) NULL,
    [EA17AMT] DECIMAL(18, 2) NULL,
    [EA18AMT] DECIMAL(18, 2) NULL,
    [EA19AMT] DECIMAL(18, 2) NULL,
    [EA20AMT] DECIMAL(18, 2) NULL,
    [EA21AMT] DECIMAL(18, 2) NULL,
    [EA22AMT] DECIMAL(18, 2) NULL,
    [EA23AMT] DECIMAL(18, 2) NULL,
    [EA24AMT] DECIMAL(18, 2) NULL,
    [EA25AMT] DECIMAL(18, 2) NULL,
    [EA22EPFAMT] DECIMAL(18, 2) NULL,
    [EA22TAXAMT] DECIMAL(18, 2) NULL,
    [EA23EPFAMT] DECIMAL(18, 2) NULL,
    [EA23TAXAMT] DECIMAL(18, 2) NULL,
    [EAPCBAMT] DECIMAL(18, 2) NULL,
    [EACP38AMT] DECIMAL(18, 2) NULL,
    [EAZAKATAMT] DECIMAL(18, 2) NULL,
    [EACPFAMT] DECIMAL(18, 2) NULL,
    [EASOCSOAMT] DECIMAL(18, 2) NULL,
    [EA26AMT] DECIMAL(18, 2) NULL,
    [EA27AMT] DECIMAL(18, 2) NULL,
    [TP1_A] DECIMAL(18, 2) NULL,
    [TP1_B] DECIMAL(18, 2) NULL,
    [CHILD_RELIEF] DECIMAL(18, 2) NULL,
    [CAR_ISSUE_DATE] DATETIME NULL,
    [CAR_YEAR] NVARCHAR(255) NULL,
    [CAR_TYPE] NVARCHAR(255) NULL,
    [CAR_MODEL] NVARCHAR(255) NULL,
    [ADDRESS] NVARCHAR(255) NULL,
    [PERIHAL_PEMBAYARAN] NVARCHAR(255) NULL,
    [GANJARAN_DARI] DATETIME NULL,
    [GANJARAN_HINGGA] DATETIME NULL,
    [PENDAPATAN_TUNGGAKAN_1] NVARCHAR(255) NULL,
    [PENDAPATAN_TUNGGAKAN_2] NVARCHAR(255) NULL,
    [BENEFIT_IN_KIND] NVARCHAR(255) NULL
)
GO
CREATE TABLE [dbo].[EABenefitDetail] (
    [EMPCODE] NVARCHAR(255) NULL,
    [YEAR] NVARCHAR(255) NULL,
    [ALLOWANCE_CODE] NVARCHAR(255) NULL,
    [ALLOWANCE_CODE_DESC] NVARCHAR(255) NULL,
    [AMOUNT] DECIMAL(18, 2) NULL
)
GO
-- The bank transfer formats' bank group (BankSubmissionDAL.Get_OUTDSK_IBG_H_By_Code; ReportBAL's AAB and RHB Reflex
-- files read it), and those two formats, which the IBG file page offers and fills from its templates AAB_IBG.xlsx and
-- RHBREFLEX.xlsx.
ALTER TABLE [dbo].[OUTDSK_IBG_H] ADD [IBG_BANK_GROUP] NVARCHAR(255) NULL
GO
INSERT INTO [dbo].[OUTDSK_IBG_H] ([CODE], [DESC]) VALUES (N'AAB', N'ALLIANCE BANK'), (N'RHBREFLEX', N'RHB REFLEX')
GO

-- The e-CP8D text files of the e-Form page (ReportFlex/Malaysia/EForm, Data Praisi/e-CP8D; IncomeTaxReportBAL.
-- PrepareReportForEForm hands each to BankSubmissionBAL.Generate with its GenerateType as CODE): their layouts
-- (OUT_D_D) in the plainest form, as the bank files' above: the employer's file a header line with his income tax
-- number and the year; the employees' files a detail line per employee with his name, income tax number, NRIC,
-- passport, tax category and the year's PCB, as ProcessDetailEFormDiskette hands them over. COL_FROM is where a field
-- starts and COL_TO its width, as the generator (GetFormulaCode) reads it: it pads the name (NAM) to COL_TO and writes
-- the income tax number (RUJ) as its 11 digits; the other fields it writes as they are (up to COL_TO characters, the
-- NRIC its 12 digits), so a FIX '|' row ends each field, as the LHDN text files separate them.
INSERT INTO [dbo].[OUT_D_D] ([CODE], [RECORDTYPE], [FORMULA_CODE], [VALUE], [COL_FROM], [COL_TO], [ALIGNMENT]) VALUES
    (N'EFormMaklumatDisketteMajikan', N'H01', N'ER_INCO_NO', NULL, 1, 20, NULL),
    (N'EFormMaklumatDisketteMajikan', N'H02', N'FIX', N'|', 21, 1, NULL),
    (N'EFormMaklumatDisketteMajikan', N'H03', N'CYEAR', NULL, 22, 4, NULL),
    (N'EFormMaklumatDiskettePekerja', N'D01', N'NAM', NULL, 1, 60, NULL),
    (N'EFormMaklumatDiskettePekerja', N'D02', N'FIX', N'|', 61, 1, NULL),
    (N'EFormMaklumatDiskettePekerja', N'D03', N'RUJ', NULL, 62, 11, NULL),
    (N'EFormMaklumatDiskettePekerja', N'D04', N'FIX', N'|', 73, 1, NULL),
    (N'EFormMaklumatDiskettePekerja', N'D05', N'ICNEW', NULL, 74, 12, NULL),
    (N'EFormMaklumatDiskettePekerja', N'D06', N'FIX', N'|', 86, 1, NULL),
    (N'EFormMaklumatDiskettePekerja', N'D07', N'ICPAS', NULL, 87, 20, NULL),
    (N'EFormMaklumatDiskettePekerja', N'D08', N'FIX', N'|', 107, 1, NULL),
    (N'EFormMaklumatDiskettePekerja', N'D09', N'EE_Tax_Category', NULL, 108, 1, NULL),
    (N'EFormMaklumatDiskettePekerja', N'D10', N'FIX', N'|', 109, 1, NULL),
    (N'EFormMaklumatDiskettePekerja', N'D11', N'INCOME_TAX_PCB', NULL, 110, 12, NULL),
    (N'EFormMaklumatFillingPekerj', N'D01', N'NAM', NULL, 1, 60, NULL),
    (N'EFormMaklumatFillingPekerj', N'D02', N'FIX', N'|', 61, 1, NULL),
    (N'EFormMaklumatFillingPekerj', N'D03', N'RUJ', NULL, 62, 11, NULL),
    (N'EFormMaklumatFillingPekerj', N'D04', N'FIX', N'|', 73, 1, NULL),
    (N'EFormMaklumatFillingPekerj', N'D05', N'ICNEW', NULL, 74, 12, NULL),
    (N'EFormMaklumatFillingPekerj', N'D06', N'FIX', N'|', 86, 1, NULL),
    (N'EFormMaklumatFillingPekerj', N'D07', N'ICPAS', NULL, 87, 20, NULL),
    (N'EFormMaklumatFillingPekerj', N'D08', N'FIX', N'|', 107, 1, NULL),
    (N'EFormMaklumatFillingPekerj', N'D09', N'EE_Tax_Category', NULL, 108, 1, NULL),
    (N'EFormMaklumatFillingPekerj', N'D10', N'FIX', N'|', 109, 1, NULL),
    (N'EFormMaklumatFillingPekerj', N'D11', N'INCOME_TAX_PCB', NULL, 110, 12, NULL)
GO

-- The year's skills development levy (SDF: 0.25% of the wage up to 4,500, at least 2) and the self-help fund and
-- union brackets (CAT, bracket number, wage from/to, the month's contribution): CFUND is what Setup > Community
-- Fund shows and saves, CFUND_NEW what the pay run reads from 2015 (MOSQ as MOSQ3 from 201606).
INSERT INTO [dbo].[SDF] ([PeriodStart], [PeriodEnd], [SDF], [SDF_MIN], [SDF_MAX]) VALUES (202601, 202612, 0.25, 2, 4500)
GO
INSERT INTO [dbo].[CFUND] ([CAT], [CODE], [FROM_SALARY], [TO_SALARY], [RATE]) VALUES
    (N'CDAC', N'1', 0, 2000, 0.5), (N'CDAC', N'2', 2000.01, 3500, 1), (N'CDAC', N'3', 3500.01, 5000, 1.5),
    (N'CDAC', N'4', 5000.01, 7500, 2), (N'CDAC', N'5', 7500.01, 99999999, 3),
    (N'SINDA', N'1', 0, 1000, 1), (N'SINDA', N'2', 1000.01, 1500, 3), (N'SINDA', N'3', 1500.01, 2500, 5),
    (N'SINDA', N'4', 2500.01, 4500, 7), (N'SINDA', N'5', 4500.01, 7500, 9), (N'SINDA', N'6', 7500.01, 10000, 12),
    (N'SINDA', N'7', 10000.01, 15000, 18), (N'SINDA', N'8', 15000.01, 99999999, 30),
    (N'EUCF', N'1', 0, 1000, 2), (N'EUCF', N'2', 1000.01, 1500, 4), (N'EUCF', N'3', 1500.01, 2500, 6),
    (N'EUCF', N'4', 2500.01, 4000, 9), (N'EUCF', N'5', 4000.01, 7000, 12), (N'EUCF', N'6', 7000.01, 10000, 16),
    (N'EUCF', N'7', 10000.01, 99999999, 20),
    (N'MOSQ3', N'1', 0, 1000, 3), (N'MOSQ3', N'2', 1000.01, 2000, 4.5), (N'MOSQ3', N'3', 2000.01, 3000, 6.5),
    (N'MOSQ3', N'4', 3000.01, 4000, 15), (N'MOSQ3', N'5', 4000.01, 6000, 19.5), (N'MOSQ3', N'6', 6000.01, 8000, 22),
    (N'MOSQ3', N'7', 8000.01, 10000, 24), (N'MOSQ3', N'8', 10000.01, 99999999, 26),
    (N'UNION', N'1', 0, 99999999, 0), (N'UNI', N'1', 0, 99999999, 0)
GO
INSERT INTO [dbo].[CFUND_NEW] ([CAT], [CODE], [FROM_SALARY], [TO_SALARY], [RATE]) SELECT [CAT], [CODE], [FROM_SALARY], [TO_SALARY], [RATE] FROM [dbo].[CFUND]
GO
-- The year's local (category L) CPF classes the CPF Setup page's levy picker lists and the pay run reads
-- (CLASS1: citizen; PR and PR_ER: permanent resident, graduated or full employer's share).
INSERT INTO [dbo].[FW_LEVY] ([YEAR], [CLASS], [CATEGORY], [DESCRIPTION]) VALUES
    (N'2026', N'CLASS1', N'L', N'SINGAPORE CITIZEN'), (N'2026', N'PR', N'L', N'PR GRADUATED EMPLOYER AND EMPLOYEE'),
    (N'2026', N'PR_ER', N'L', N'PR FULL EMPLOYER GRADUATED EMPLOYEE')
GO
