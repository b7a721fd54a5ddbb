-- IRAS module (021, served as /ePayroll/IrasIr21): the seed its pages and tests work on.
-- IRS00001: an employee of company DEMO paid through 2026 (income year 2026, assessment year 2027),
-- the one whose IR8A the income tax pages prepare, amend, print and submit.
INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, INCOME_TAX_AC_NO, ADDR1, POSTAL_CODE)
VALUES ('IRS00001', 'LIM MEI LING', 'S', '2019-03-01', 'DEMO', 'DEMO', 'S1234567D', 'SING', '1', '1985-07-14', 'F', 'S1234567D', '10 EXAMPLE AVENUE', '123456')
GO
INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, OCCUPATION, CATEGORY, NEW_SALARY, OLD_SALARY, DEPARTMENT, COST_CENTRE) VALUES ('IRS00001', '202601', 'DEMO', 'ACCOUNTANT', 'LOCAL', 5000, 5000, 'NONE', 'NONE')
GO
INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, OCCUPATION, CATEGORY, NEW_SALARY, OLD_SALARY, DEPARTMENT, COST_CENTRE) VALUES ('IRS00001', '202606', 'DEMO', 'ACCOUNTANT', 'LOCAL', 5000, 5000, 'NONE', 'NONE')
GO
INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, OCCUPATION, CATEGORY, NEW_SALARY, OLD_SALARY, DEPARTMENT, COST_CENTRE) VALUES ('IRS00001', '202612', 'DEMO', 'ACCOUNTANT', 'LOCAL', 5000, 5000, 'NONE', 'NONE')
GO
INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY) VALUES ('202601', 'E', 'IRS00001', 'BASIC', 5000, 0, 0, 'DEMO')
GO
-- ... and her year-to-date row, as the pay run's CPF step writes it (YTDEMPL: no CPF on her pay rows; her group figures
-- as RPS00001's, db/43): the pay history API sends it and the group report lists it.
INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, GROSSWAGE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF, OWCPFEMPEE, OWCPFEMPER, AWCPFEMPEE, AWCPFEMPER, ACTUAL_AW_PAID,
    GRP_BASIC, GRP_ALLOWANCE, GRP_1_SHIFT, GRP_2_SHIFT, GRP_3_SHIFT, GRP_4_SHIFT, GRP_5_SHIFT, GRP_6_SHIFT, GRP_AVG_SHIFT, GRP_TOTAL, GRP_D_RATE, GRP_H_RATE)
VALUES ('IRS00001', '202601', 'E', 5000, 0, 0, 0, 0, 0, 0, 0, 0, 0, 5000, 0, 0, 0, 0, 0, 0, 0, 0, 5000, 230.77, 26.22)
GO
INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY) VALUES ('202606', 'E', 'IRS00001', 'BASIC', 5000, 0, 0, 'DEMO')
GO
INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY) VALUES ('202612', 'E', 'IRS00001', 'BASIC', 5000, 0, 0, 'DEMO')
GO
-- the countries of the companies (Companies_Countries), which the company lists join to and the company setup offers
INSERT INTO COUNTRIES (COUNTRY, COUNTRYCODE) VALUES ('SINGAPORE', 'SG')
INSERT INTO COUNTRIES (COUNTRY, COUNTRYCODE) VALUES ('MALAYSIA', 'MY')
INSERT INTO COUNTRIES (COUNTRY, COUNTRYCODE) VALUES ('INDONESIA', 'ID')
GO
-- ACTIVE is a column of the submission's detail rows (IrasApiDAL writes and cancels it on IRASAPI_DTL);
-- IRASAPI itself has none, so the submitted-employee lookups that join the two name it unqualified.
ALTER TABLE [dbo].[IRASAPI] DROP COLUMN [ACTIVE]
GO
-- IRASAPI_DTL.ID is the employee's ID (NEW_IC) that the batch's detail rows carry (IrasApiDAL.InsertHeader
-- writes it, the Generate's bulk copy maps IrasApiDetail.ID, a string, onto it), not a numbered key
ALTER TABLE [dbo].[IRASAPI_DTL] DROP COLUMN [ID]
GO
ALTER TABLE [dbo].[IRASAPI_DTL] ADD [ID] NVARCHAR(255) NULL
GO
-- the batch summary's IR8S, A8A and IR8B are the employee's Y/N flags for those forms (ApiSummaryDetail
-- holds them as text), not amounts
ALTER TABLE [dbo].[API_SUMMARY_DTL] DROP COLUMN [IR8S]
GO
ALTER TABLE [dbo].[API_SUMMARY_DTL] DROP COLUMN [A8A]
GO
ALTER TABLE [dbo].[API_SUMMARY_DTL] DROP COLUMN [IR8B]
GO
ALTER TABLE [dbo].[API_SUMMARY_DTL] ADD [IR8S] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[API_SUMMARY_DTL] ADD [A8A] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[API_SUMMARY_DTL] ADD [IR8B] NVARCHAR(255) NULL
GO
-- the IRAS setting (IRAS_ParameterSetup) of a year: the columns its save writes that IR8APARA lacked
ALTER TABLE [dbo].[IR8APARA] ADD [BOOLEAN1] BIT NULL
GO
ALTER TABLE [dbo].[IR8APARA] ADD [IS_CONVERTED] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[IR8APARA] ADD [INCOME_TAX] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[IR8APARA] ADD [INCLUDE1] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[IR8APARA] ADD [INCLUDE2_CURRENT] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[IR8APARA] ADD [BONUS_FROM] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[IR8APARA] ADD [BONUS_TO] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[IR8APARA] ADD [CONVERTPERIOD] NVARCHAR(255) NULL
GO
-- the IRAS module's audit trail (AuditAdapter writes IRAS changes here), as AUDITMAIN
CREATE TABLE [dbo].[AUDITMAINIRAS] (
    [TRANSTAMP] DATETIME NULL,
    [TABLENAME] NVARCHAR(255) NULL,
    [FIELDNAME] NVARCHAR(255) NULL,
    [NEW_VALUE] NVARCHAR(MAX) NULL,
    [OLD_VALUE] NVARCHAR(MAX) NULL,
    [USERID] NVARCHAR(255) NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [OP] NVARCHAR(255) NULL,
    [OP_DESC] NVARCHAR(255) NULL,
    [PERIOD] NVARCHAR(255) NULL,
    [CYCLE] NVARCHAR(255) NULL,
    [ROWID] NVARCHAR(255) NULL,
    [OTHER_DESC] NVARCHAR(255) NULL,
    [TRANS_ID] NVARCHAR(255) NULL
)
GO
-- the IR8A parameter's company address comes from ADDRESSES (ADDRESSTYPE 'C'); IR8APARA has no ADDRESSTYPE
-- of its own, so the parameter and address join that names it unqualified runs
ALTER TABLE [dbo].[IR8APARA] DROP COLUMN [ADDRESSTYPE]
GO
-- the address country code mapping (IRAS setups: AddressCountryCodeMapping): each country of the
-- employees' and companies' addresses against the IRAS country the e-submission writes
CREATE TABLE [dbo].[IRAS_ADDRESS_COUNTRY] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [EmpAddressCountry] NVARCHAR(255) NULL,
    [IrasCountry] NVARCHAR(255) NULL
)
GO
-- IRAS's country list the mapping offers, and company DEMO's address and year setting for income year 2026
INSERT INTO IRAS_NAT_2007 (COUNTRY, IRAS_NAT_CODE, NATIONALITY) VALUES ('SINGAPORE', '301', 'SINGAPORE CITIZEN')
GO
-- the mapping of DEMO's own address country: the IR8A loads join each employee's default address through it
-- (ADDRESSES.COUNTRY to IrasCountry, then IRAS_NAT_2007), so an address whose country has no mapping is read
-- as none ("Address cannot be blank")
INSERT INTO IRAS_ADDRESS_COUNTRY (EmpAddressCountry, IrasCountry) VALUES ('SINGAPORE', 'SINGAPORE')
GO
INSERT INTO ADDRESSES (COMPANYCODE, ADDRESSTYPE, ADDRESS1, ADDRESS2, ADDRESS3, POSTAL, COUNTRY) VALUES ('DEMO', 'C', '1 EXAMPLE ROAD', '', '', '000001', 'SINGAPORE')
GO
INSERT INTO ADDRESSES (EMP_NO, ADDRESSTYPE, ISDEFAULT, BLOCKNO, STREETNAME, UNIT, [LEVEL], POSTAL, COUNTRY) VALUES ('IRS00001', '1', 'T', '10', 'EXAMPLE AVENUE', '01', '05', '123456', 'SINGAPORE')
GO
INSERT INTO IR8APARA ([YEAR], CO_REG, COMPANY_TYPE, PAYER_ID, COMM_PAYMENT, AUTHORISED_PERSON, DESIGNATION, TELNO, EMAIL_ADDR, AUTO_COMPUTE_RESIDENCE, COPY_COMPANY_ADDRESS, PAID_1997_1998, BONUS_PAID_1999, METHOD, NSP1, NSP2)
VALUES ('2026', '200000001D', '6', '7', 'M', 'TAN AH HOCK', 'DIRECTOR', '61234567', 'payroll@demo.example', 'F', 'F', 'F', 'F', 'F', '', '')
GO
-- IRDX8A (Appendix 8A, benefits in kind): the e-submission's and print's loads select the employee's
-- number and name from EMPLOYEE beside IRDX8A's rows (keyed by EMPCODE), read the hotel accommodation as
-- an amount and the home leave passages and QHQ status
ALTER TABLE [dbo].[IRDX8A] DROP COLUMN [EMP_NO]
GO
ALTER TABLE [dbo].[IRDX8A] DROP COLUMN [EMP_NAME]
GO
ALTER TABLE [dbo].[IRDX8A] DROP COLUMN [HOTEL_ACCOMMODATION]
GO
ALTER TABLE [dbo].[IRDX8A] ADD [HOTEL_ACCOMMODATION] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [HOME_PASSAGE_SELF] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [HOME_PASSAGE_WIFE] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [HOME_PASSAGE_CHILD] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [QHQ_STATUS] NVARCHAR(255) NULL
GO
-- the employee's misc record, which the IRAS forms' employee lists join
INSERT INTO EMPMISC (EMP_NO) VALUES ('IRS00001')
INSERT INTO EMPLOYMT (EMP_NO, TENURE_SERV, EFFECTIVE_DATE) VALUES ('IRS00001', 'PERM', '2019-03-01')
GO
ALTER TABLE [dbo].[IRDX8A] ADD [EXEMPT_IND] NVARCHAR(255) NULL
GO
-- the refund information (IRAS_RefundInfo, three rows an employee and year) its save writes and the IR8A loads sum
ALTER TABLE [dbo].[IRREFUND] ADD [RECNO] INT IDENTITY(1,1) NOT NULL
GO
ALTER TABLE [dbo].[IRREFUND] ADD [ADD_FROM_DATE] DATETIME NULL
GO
ALTER TABLE [dbo].[IRREFUND] ADD [ADD_TO_DATE] DATETIME NULL
GO
ALTER TABLE [dbo].[IRREFUND] ADD [ADD_PAY_DATE] DATETIME NULL
GO
ALTER TABLE [dbo].[IRREFUND] ADD [REFUND_EE_DATE] DATETIME NULL
GO
ALTER TABLE [dbo].[IRREFUND] ADD [REFUND_ER_DATE] DATETIME NULL
GO
ALTER TABLE [dbo].[IRREFUND] ADD [ADD_WAGES] FLOAT NULL
GO
ALTER TABLE [dbo].[IRREFUND] ADD [EE_INT] FLOAT NULL
GO
ALTER TABLE [dbo].[IRREFUND] ADD [ER_INT] FLOAT NULL
GO
ALTER TABLE [dbo].[IRREFUND] ADD [REVISION] INT NULL
GO
-- the bonus declaration and director approval dates (the IRAS setting saves them as dates; the IR8A loads
-- read BONUS_APPROVAL into a date column)
ALTER TABLE [dbo].[IR8APARA] DROP COLUMN [1998_BONUS_DECLARED]
GO
ALTER TABLE [dbo].[IR8APARA] ADD [1998_BONUS_DECLARED] DATETIME NULL
GO
ALTER TABLE [dbo].[IR8APARA] DROP COLUMN [DIRECTOR_APPROVAL]
GO
ALTER TABLE [dbo].[IR8APARA] ADD [DIRECTOR_APPROVAL] DATETIME NULL
GO
ALTER TABLE [dbo].[IRDX8A] DROP COLUMN [1998_BONUS_DECLARED]
GO
ALTER TABLE [dbo].[IRDX8A] ADD [1998_BONUS_DECLARED] DATETIME NULL
GO
ALTER TABLE [dbo].[IRDX8A] DROP COLUMN [DIRECTOR_APPROVAL]
GO
ALTER TABLE [dbo].[IRDX8A] ADD [DIRECTOR_APPROVAL] DATETIME NULL
GO
-- IRS00001's nationality (CODE 'NAT' and IRAS's nationality code in IR8ACODE), which the IR8A e-submission
-- checks and writes
INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('SING', 'SINGAPOREAN', 'NAT')
GO
-- IR8ACODE has no SORTING column of its own: IRASAdapter.GetCountryCode selects a computed SORTING beside its
-- columns (SELECT CASE ... AS SORTING, * FROM IR8ACODE ORDER BY SORTING), which a second SORTING makes ambiguous
ALTER TABLE [dbo].[IR8ACODE] DROP COLUMN [SORTING]
GO
INSERT INTO IR8ACODE (NATIONAL_CODE, CODE) VALUES ('SING', '301')
GO
-- the IRAS API and CorpPass addresses (IRASAPI_SETUP), on the stand-in stubs/IrasApi (127.0.0.1:8790) that
-- host/start.sh starts; the client id and secret are this installation's own
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('API_URL', 'http://127.0.0.1:8790/iras/sb/AISubmission/submit')
GO
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('API_URL_CORPPASS', 'http://127.0.0.1:8790/iras/sb/EmpIncomeRecords/submit')
GO
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('API_CLIENTID', 'demo-epayroll')
GO
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('API_CLIENTSECRET', 'demo-epayroll-secret')
GO
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('CORPPASS_URL', 'http://127.0.0.1:8790/corppass/url/{0}')
GO
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('CORPPASS_REGISTER_URL', 'http://127.0.0.1:8790/corppass/register/{0}')
GO
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('CORPPASS_TOKEN_URL', 'http://127.0.0.1:8790/corppass/token/{0}')
GO
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('CORPPASS_CLIENTID', 'demo-epayroll')
GO
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('CORPPASS_CLIENTSECRET', 'demo-epayroll-secret')
GO
-- the APEX gateway's CorpPass sign-in and the MOM OED submission (ApiSubmissionOED, 008 ApexAPIBuilder), on the same
-- stand-in: the sign-in page ({0} the sign-in's guid, {1} the module), its token, the submission and this
-- installation's API key; and the OED requestor's name and e-mail, which the page's requestor Save writes
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('APEX_CORPPASS_URL', 'http://127.0.0.1:8790/apex/corppass/login/{0}/{1}')
GO
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('APEX_CORPPASS_TOKEN_URL', 'http://127.0.0.1:8790/apex/corppass/token/{0}')
GO
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('APEX_CORPPASS_MOM_URL', 'http://127.0.0.1:8790/apex/mom/oed/submit')
GO
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('APEX_CORPPASS_MOM_APIID', 'demo-epayroll-apex')
GO
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('APEX_MOM_REQ_NAME', '')
GO
INSERT INTO IRASAPI_SETUP (CODE, PARAMETER) VALUES ('APEX_MOM_REQ_EMAIL', '')
GO
-- IR8S (monthly CPF lines of IR8S, the modify-IR8S page and the refund page's twelve months): the wages and
-- contributions they read and write
ALTER TABLE [dbo].[IR8S] ADD [ID] INT IDENTITY(1,1) NOT NULL
GO
ALTER TABLE [dbo].[IR8S] ADD [EMPLOYEECPF] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8S] ADD [EMPLOYERCPF] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8S] ADD [APPROW] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8S] ADD [APPRAW] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8S] ADD [CPFOWWAGE] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8S] ADD [OWCPFEMPER] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8S] ADD [OWCPFEMPEE] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8S] ADD [CPFAWWAGE] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8S] ADD [AWCPFEMPER] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8S] ADD [AWCPFEMPEE] FLOAT NULL
GO
-- the MOSQ/fund contribution rows (IRAS_MOSQSetup) are kept per company
ALTER TABLE [dbo].[CONTR_FUND] ADD [COMPANY] NVARCHAR(255) NULL
GO
-- FORMIR21: an employee's IR21 tax clearance form (IR21 employment record pages, the IR21 form index and report,
-- EMSGlobal's IR21 record check), one row an employee
CREATE TABLE [dbo].[FORMIR21] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [EMPCODE] NVARCHAR(255) NULL,
    [S_NATIONAL_CODE] NVARCHAR(255) NULL,
    [S_EMYER_NAME] NVARCHAR(255) NULL,
    [S_EMYER_ADD1] NVARCHAR(255) NULL,
    [S_EMYER_ADD2] NVARCHAR(255) NULL,
    [S_EMYER_ADD3] NVARCHAR(255) NULL,
    [REASON_CESSATION] NVARCHAR(255) NULL,
    [REASON_ONE_MONTH] NVARCHAR(255) NULL,
    [LAST_PERIOD] NVARCHAR(255) NULL,
    [PERIOD_BASIC_APP] NVARCHAR(255) NULL,
    [REASON_NO_MONEY] NVARCHAR(255) NULL,
    [BANK_NAME_CREDITED] NVARCHAR(255) NULL,
    [BANK_ADD1_CREDITED] NVARCHAR(255) NULL,
    [BANK_ADD2_CREDITED] NVARCHAR(255) NULL,
    [BANK_ADD3_CREDITED] NVARCHAR(255) NULL,
    [NAME_NEWEMYER] NVARCHAR(255) NULL,
    [TEL_NEWEMYER] NVARCHAR(255) NULL,
    [NAME_PREEMYER] NVARCHAR(255) NULL,
    [TEL_PREEMYER] NVARCHAR(255) NULL,
    [FULLY_BORNE] NVARCHAR(255) NULL,
    [DESTINATION_OF_LEAVE] NVARCHAR(255) NULL,
    [Leave_month_payment] NVARCHAR(255) NULL,
    [Bonus_contractual] NVARCHAR(255) NULL,
    [MAIL_ADDR1] NVARCHAR(255) NULL,
    [MAIL_ADDR2] NVARCHAR(255) NULL,
    [COMM_PAYMENT] NVARCHAR(255) NULL,
    [OTHER_NAME] NVARCHAR(255) NULL,
    [BASIC_OF_ARRIVING] NVARCHAR(255) NULL,
    [REASON_INDICATOR] NVARCHAR(255) NULL,
    [MONEY_WITHHELD] NVARCHAR(255) NULL,
    [REASONMONEYNOWITHHELD] NVARCHAR(255) NULL,
    [SPOUSEINCOMEINDICATOR] NVARCHAR(255) NULL,
    [REASONPARTIALLYBORNE] NVARCHAR(255) NULL,
    [DATE_MARRIAGE] DATETIME NULL,
    [DATE_ARRIVAL] DATETIME NULL,
    [DATE_REG_TENDERED] DATETIME NULL,
    [DATE_DEPARTURE] DATETIME NULL,
    [LAST_DATE_PAYMENT] DATETIME NULL,
    [Period_borne_from] DATETIME NULL,
    [Period_borne_to] DATETIME NULL,
    [D_RELEASE_SHARE] DATETIME NULL,
    [Director_D_appr] DATETIME NULL,
    [Bonus_D_declare] DATETIME NULL,
    [HOTEL_YEE_FROM] DATETIME NULL,
    [HOTEL_YEE_TO] DATETIME NULL,
    [HOTEL_WIFE_FROM] DATETIME NULL,
    [HOTEL_WIFE_TO] DATETIME NULL,
    [HOTEL_CHILD_FROM] DATETIME NULL,
    [HOTEL_CHILD_TO] DATETIME NULL,
    [LAST_SALARY] FLOAT NULL,
    [AMOUNT_TAX_CLEAR] FLOAT NULL,
    [MONTHLY_PAY] FLOAT NULL,
    [N_YEE_COMPUL_CPF] FLOAT NULL,
    [N_RETIRE_FUND] FLOAT NULL,
    [N_PENSION_FUND] FLOAT NULL,
    [N_COMPANY_SHARE] FLOAT NULL,
    [NO_SHARE] FLOAT NULL,
    [N_OTHER_BENEFIT] FLOAT NULL,
    [NO_YEE_SHR] FLOAT NULL,
    [YEE_COMPUL_CPF] FLOAT NULL,
    [P_OF_SHARE] FLOAT NULL,
    [AMOUNT_PAID_EMYEE] FLOAT NULL,
    [AMT_OTHER_BENEFIT] FLOAT NULL,
    [Other_donation] FLOAT NULL,
    [OTHER_UNIT_$] FLOAT NULL,
    [OTHER_UNIT] FLOAT NULL
)
GO
-- the background jobs the IRAS pages enqueue and BackgroundJobs lists (BackgroundJobAdapter)
CREATE TABLE [dbo].[BackgroundJobs] (
    [Id] UNIQUEIDENTIFIER NOT NULL,
    [JobName] NVARCHAR(255) NULL,
    [Status] NVARCHAR(50) NULL,
    [EnqueuedAt] DATETIME NULL,
    [StartedAt] DATETIME NULL,
    [CompletedAt] DATETIME NULL,
    [ErrorMessage] NVARCHAR(MAX) NULL
)
GO
-- EMPVOL (an employee's voluntary CPF of a period, IRAS_VOL): its rows are saved and deleted by ID
ALTER TABLE [dbo].[EMPVOL] ADD [ID] INT IDENTITY(1,1) NOT NULL
GO

-- IR8A2022/IRFUND2022: the year's IR8A amounts and fund split that ProcessIras (prepare the IR8A records from
-- the payroll) writes by bulk copy, column for column of ProcessIrasAdapter.ProcessPayrollData's tables and
-- the ID/LASTUPDATE the page adds; its amounts are FLOAT, as IR8A_ADJ's are, whose rows the IR8A loads merge
-- into the same table.
ALTER TABLE [dbo].[IR8A2022] ADD [ID] BIGINT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [LASTUPDATE] DATETIME NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [GROSSWAGE] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [BONUS] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [NSP] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [DIRECTORFEE] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [COMMISSIONAMT] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [PENSIONAMT] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [TRANSAMT] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [ENTERAMT] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [OTHERAMT] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [GRATUITY_AMT] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [NOTICEPAY_AMT] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [COMPENSATION_AMT] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [EX_GRATIA_AMT] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [OTHERS_AMT] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [BENEFIT_IN_KIND] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [LIPD] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [OTHER_FUND] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [CPFEE] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [VARIANCE_ER] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [VOLEMPER] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [VOLEMPEE] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [FUND1] FLOAT NULL
GO
ALTER TABLE [dbo].[IR8A2022] ADD [FUND2] FLOAT NULL
GO
ALTER TABLE [dbo].[IRFUND2022] ADD [FUND] NVARCHAR(12) NULL
GO
ALTER TABLE [dbo].[IRFUND2022] ADD [FUND1] DECIMAL(10,2) NULL
GO
ALTER TABLE [dbo].[IRFUND2022] ADD [FUND2] DECIMAL(10,2) NULL
GO
-- IrasBankNameMapByBankId: the name of the bank of a bank id (BANKMASTER), which the IR8A print's employee
-- load shows beside the bank the employee is paid through
CREATE FUNCTION [dbo].[IrasBankNameMapByBankId] (@BankId NVARCHAR(255))
RETURNS NVARCHAR(255)
AS
BEGIN
    RETURN (SELECT TOP 1 BankName FROM BANKMASTER WHERE BANK_ID = @BankId)
END
GO
-- RPS00001 (db/43_reports.sql), paid by DEMO in 2026 too: her default address and postal code, which the year's
-- IR8A e-submission and API batch of DEMO check for every employee paid in the year; the address carries her e-mail,
-- as the employee address tab writes it there and to EMPLOYEE.EMAIL_AC_NO (so its Save keeps it)
UPDATE EMPLOYEE SET POSTAL_CODE = '654321' WHERE EMP_NO = 'RPS00001'
GO
INSERT INTO ADDRESSES (EMP_NO, ADDRESSTYPE, ISDEFAULT, BLOCKNO, STREETNAME, POSTAL, COUNTRY, EMAIL) VALUES ('RPS00001', '1', 'T', '21', 'EXAMPLE CRESCENT', '654321', 'SINGAPORE', 'rps00001@demo.example')
GO
-- MMG00001 (db/43_reports.sql), who the year's IR8A batch lists too once she has her EMPLOYMT row: her default address
UPDATE EMPLOYEE SET POSTAL_CODE = '654322' WHERE EMP_NO = 'MMG00001'
GO
INSERT INTO ADDRESSES (EMP_NO, ADDRESSTYPE, ISDEFAULT, BLOCKNO, STREETNAME, POSTAL, COUNTRY, EMAIL) VALUES ('MMG00001', '1', 'T', '23', 'EXAMPLE CRESCENT', '654322', 'SINGAPORE', 'mmg00001@demo.example')
GO
-- IR21 appendices 2 and 3 (021 Ir21UI IR21_Appendix2/3, FormIndexIr21, the IR21 report's appendix loads): an
-- employee's share plan rows of a page (GRPID), three blank rows a plan type (TYPE A_ESOP, B_EESOP, C_CSOP,
-- D_ERIS) and one remarks row (REM), updated by INC_NO. APPD2X had only its key columns; APPD3X stood nowhere.
ALTER TABLE [dbo].[APPD2X] ADD [INC_NO] INT IDENTITY(1,1) NOT NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [TYPE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [GRPID] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [RCB_NO] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [COMPY_NAME] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [SHARE_TYPE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [EXERCISE_TYPE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [DATE_SOG] DATETIME NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [DATE_ESO] DATETIME NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [PRICE_SO] FLOAT NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [MKT_VAL_SOG] FLOAT NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [MKT_VAL_ESO] FLOAT NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [NUM_SHARE_ACQ] FLOAT NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [GROSS_NQTE] FLOAT NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [GROSS_SOG] FLOAT NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [EESOP] FLOAT NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [CSOP] FLOAT NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [ERIS] FLOAT NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [REMARK1] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[APPD2X] ADD [REMARK2] NVARCHAR(255) NULL
GO
CREATE TABLE [dbo].[APPD3X] (
    [INC_NO] INT IDENTITY(1,1) NOT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [YEAR] NVARCHAR(255) NULL,
    [COMPANYCODE] NVARCHAR(255) NULL,
    [TYPE] NVARCHAR(255) NULL,
    [GRPID] NVARCHAR(255) NULL,
    [RCB_NO] NVARCHAR(255) NULL,
    [COMPY_NAME] NVARCHAR(255) NULL,
    [SHARE_TYPE] NVARCHAR(255) NULL,
    [DATE_SOG] DATETIME NULL,
    [DATE_ESO] DATETIME NULL,
    [DATE_EXP] DATETIME NULL,
    [PRICE_SO] FLOAT NULL,
    [MKT_VAL_SOG] FLOAT NULL,
    [MKT_VAL_ESO] FLOAT NULL,
    [NUM_SHARE_ACQ] FLOAT NULL,
    [GROSS_NQTE] FLOAT NULL,
    [GROSS_SOG] FLOAT NULL,
    [EESOP] FLOAT NULL,
    [CSOP] FLOAT NULL,
    [ERIS] FLOAT NULL,
    [REMARK1] NVARCHAR(255) NULL,
    [REMARK2] NVARCHAR(255) NULL
)
GO

-- dbo.GET_CPFPERCENT_EMPEEER(employee, period): the employee's and employer's CPF rates (%) of an employee in a
-- period (EMPLOYEE_MAX, EMPLOYER_MAX): the highest rates of the employee's CPF rows of the period (CPFTRX), no
-- row when the period has none. The pay history loads (PayhistoryAdapter: the IRAS e-pay history print, the pay
-- history reports) and GLBAL's CPF rate getters read them with TOP 1, as CPFEMPEE_PERCENT/CPFEMPER_PERCENT.
CREATE FUNCTION [dbo].[GET_CPFPERCENT_EMPEEER] (@EMP_NO NVARCHAR(255), @PERIOD NVARCHAR(6))
RETURNS TABLE
AS
RETURN (SELECT MAX(CPF_RATE_EE) AS EMPLOYEE_MAX, MAX(CPF_RATE_ER) AS EMPLOYER_MAX
        FROM CPFTRX
        WHERE EMPCODE = @EMP_NO AND PERIOD = @PERIOD
        HAVING COUNT(*) > 0)
GO

-- IRDX8A's overseas posting dates (OVERSEA_FROM, OVERSEA_TO) are dates: the IR8A additional record pages save
-- them as dates (IR8A_IRASAdditionalRec), the IR8S file and the IR21 form read them as dates (CONVERT style 103).
ALTER TABLE [dbo].[IRDX8A] DROP COLUMN [OVERSEA_FROM]
GO
ALTER TABLE [dbo].[IRDX8A] ADD [OVERSEA_FROM] DATETIME NULL
GO
ALTER TABLE [dbo].[IRDX8A] DROP COLUMN [OVERSEA_TO]
GO
ALTER TABLE [dbo].[IRDX8A] ADD [OVERSEA_TO] DATETIME NULL
GO

-- IRDX8A's date of payment (a date, as IR8A_IRASAdditionalRec saves it), the total of furniture (the IR21
-- additional record's employer contribution adjustment) and the furniture value the IR21 form's benefits in kind
-- subtract (VALUE_OF_FURNITURE1), which the IR21 form's income load reads.
ALTER TABLE [dbo].[IRDX8A] ADD [DATEPAYMENT] DATETIME NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [TOTAL_OF_FURNITURE] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [VALUE_OF_FURNITURE1] FLOAT NULL
GO

-- SP_GetEmp_Childs(@EMP_NO): the children of the employees of the IR21 form (IR21_REPORT.GetForm21Parameter,
-- table dt_IR21_Child), @EMP_NO being the print range as a plain comma list (EMSGlobal.SetFromTo_SP_Para): each
-- son or daughter of the employee's family rows (FAMILY, keyed by EMP_CODE, as the form's spouse section reads
-- them), with the name, relationship and date of birth (dd/mm/yyyy, as the form's other dates), eldest first.
CREATE PROCEDURE [dbo].[SP_GetEmp_Childs]
    @EMP_NO NVARCHAR(MAX)
AS
BEGIN
    SET NOCOUNT ON
    SELECT F.EMP_CODE AS EMP_NO, F.NAME AS CHILD_NAME, F.RELATIONSHIP,
        CONVERT(VARCHAR, F.BIRTH_DATE, 103) AS CHILD_DOB
    FROM FAMILY F
    WHERE F.EMP_CODE IN (SELECT [Item] FROM dbo.GetCycle(@EMP_NO))
        AND F.RELATIONSHIP IN ('SON', 'DAUGHTER')
    ORDER BY F.EMP_CODE, F.BIRTH_DATE
END
GO

-- IR8ACODE's IRAS code and description, which the nationality code setup (IrasUI/CountryCodeSetup) saves for
-- each nationality (IRASCODE, DESC) and its grid shows (IRASAdapter.GetCountryCode fills DESC of the
-- nationalities not yet mapped); CODE stays the IRAS nationality code the IR8A loads read.
ALTER TABLE [dbo].[IR8ACODE] ADD [IRASCODE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[IR8ACODE] ADD [DESC] NVARCHAR(255) NULL
GO
-- SP_CopyRecordWithOverride: the revised batch R copy of an employee's IRAS record (IrasBasePage.GenerateRevisedRecord,
-- after an amendment of batch R): unless a row of @ExistWhereClause already stands in @TableName, the rows of
-- @WhereClause (the original batch O record) are copied into it with @OverrideColumn set to @NewValue; the table's
-- identity column (IR8A_ADJ.ID, IRDX8A.ID, APPD8B.INC_NO) is left to number the copies. @Result '1' when rows were
-- copied (the caller then logs the table), '0' when not.
CREATE PROCEDURE [dbo].[SP_CopyRecordWithOverride]
    @TableName NVARCHAR(128),
    @WhereClause NVARCHAR(MAX),
    @ExistWhereClause NVARCHAR(MAX),
    @OverrideColumn NVARCHAR(128),
    @NewValue NVARCHAR(255),
    @Result NVARCHAR(10) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @SQL NVARCHAR(MAX), @Count INT, @Column NVARCHAR(128), @Columns NVARCHAR(MAX), @Values NVARCHAR(MAX)
    SET @Result = '0'

    SET @SQL = N'SELECT @Count = COUNT(*) FROM ' + N'[' + @TableName + N']' + N' WHERE ' + @ExistWhereClause
    EXEC sp_executesql @SQL, N'@Count INT OUTPUT', @Count = @Count OUTPUT
    IF @Count > 0
        RETURN

    SET @SQL = N'SELECT @Count = COUNT(*) FROM ' + N'[' + @TableName + N']' + N' WHERE ' + @WhereClause
    EXEC sp_executesql @SQL, N'@Count INT OUTPUT', @Count = @Count OUTPUT
    IF @Count = 0
        RETURN

    SET @Columns = N''
    SET @Values = N''
    DECLARE cols CURSOR LOCAL FOR
        SELECT c.name FROM sys.columns c
        WHERE c.object_id = OBJECT_ID(@TableName) AND COLUMNPROPERTY(c.object_id, c.name, 'IsIdentity') = 0
        ORDER BY c.column_id
    OPEN cols
    FETCH NEXT FROM cols INTO @Column
    WHILE @@FETCH_STATUS = 0
    BEGIN
        IF @Columns <> N''
        BEGIN
            SET @Columns = @Columns + N', '
            SET @Values = @Values + N', '
        END
        SET @Columns = @Columns + N'[' + @Column + N']'
        IF UPPER(@Column) = UPPER(@OverrideColumn)
            SET @Values = @Values + N'@NewValue'
        ELSE
            SET @Values = @Values + N'[' + @Column + N']'
        FETCH NEXT FROM cols INTO @Column
    END
    CLOSE cols
    DEALLOCATE cols

    SET @SQL = N'INSERT INTO ' + N'[' + @TableName + N']' + N' (' + @Columns + N') SELECT ' + @Values
        + N' FROM ' + N'[' + @TableName + N']' + N' WHERE ' + @WhereClause
    EXEC sp_executesql @SQL, N'@NewValue NVARCHAR(255)', @NewValue = @NewValue
    SET @Result = '1'
END
GO

-- IRDX8A's columns that the IR8A record tabs' load (FormsAdapter.IRDX8A_GetByEMP_NO) selects and stood nowhere, so
-- every tab's load failed ("Invalid column name 'NAME1'"): the names and the voluntary CPF / cessation choices as
-- text (IRAS_AdditionalRec and IRAS_Misc save their list values), the director's dates as dates, the days, persons and
-- amounts as numbers.
ALTER TABLE [dbo].[IRDX8A] ADD [FROM_DIRECTOR] DATETIME NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [TO_DIRECTOR] DATETIME NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [NAME1] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [NAME2] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [RETIRE_NAME] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [FILLER_2] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [CESSATION_PROVISIONS] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [OTHER_CONTRIBUTE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [OCCP_DAY] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [OVERSEA_CONT_ER] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [EXCESS_EMPLOYER] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [8A6D3_DAY] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [VALUE_SWIMMING] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [UNIT_SWIMMING] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [DAY_SWIMMING] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [TOTAL_ACCUM] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [PERSONSELF] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [DAYSELF] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [PERSON8TO20YEAROLD] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [DAY8TO20YEAROLD] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [PERSON3TO7YEAROLD] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [DAY3TO7YEAROLD] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [PERSONL3YEAROLD] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [DAYL3YEAROLD] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [PROFIT] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [SUPP_EE] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [SUPP_ER] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [VOL_EE] FLOAT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [VOL_ER] FLOAT NULL
GO
-- SP_CREATE_IR8_EMP(@EMPLOYEE_LIST, @EMPLOYEE_NLIST, @PERIOD_LIST): the IR8S monthly CPF rows (table dt_CPF) of the
-- employees of the IR8S print, e-submission and API (IRAS_REPORT.GetIR8SParameter) whose CPF shows a capping,
-- variance or refund and who have no IR8S rows of their own (those come from IR8S, @EMPLOYEE_NLIST, and are merged in
-- after): for each employee of @EMPLOYEE_LIST and each period of @PERIOD_LIST (the twelve months of the income year,
-- as comma lists) one row, in the columns of the IR8S rows it is merged with, from the employee's pay history
-- (YTDEMPL), as the IR8S amendment's own load (IRAS_ModifyIR8S.GetYTDEMPByEmpNo) reads it: the ordinary wage, the
-- employer's and employee's CPF on it (the whole CPF less that on the additional wage), the additional wage (the AW
-- paid where above the AW subject to CPF) and the CPF on it; a month without pay gives zeros. The e-submission writes
-- the twelve rows of an employee in period order.
CREATE PROCEDURE [dbo].[SP_CREATE_IR8_EMP]
    @EMPLOYEE_LIST NVARCHAR(MAX),
    @EMPLOYEE_NLIST NVARCHAR(MAX),
    @PERIOD_LIST NVARCHAR(MAX)
AS
BEGIN
    SET NOCOUNT ON
    SELECT E.[Item] AS EMP_CODE, P.[Item] AS PERIODN,
        CASE SUBSTRING(P.[Item], 5, 2) WHEN '01' THEN 'JAN' WHEN '02' THEN 'FEB' WHEN '03' THEN 'MAR' WHEN '04' THEN 'APR'
            WHEN '05' THEN 'MAY' WHEN '06' THEN 'JUN' WHEN '07' THEN 'JUL' WHEN '08' THEN 'AUG' WHEN '09' THEN 'SEP'
            WHEN '10' THEN 'OCT' WHEN '11' THEN 'NOV' WHEN '12' THEN 'DEC' END AS PERIODT,
        CAST(ISNULL(Y.CPFOWAGE, 0) AS FLOAT) AS CPFOWAGE, CAST(ISNULL(Y.ERCPF, 0) AS FLOAT) AS ERCPF,
        CAST(ISNULL(Y.EECPF, 0) AS FLOAT) AS EECPF, CAST(ISNULL(Y.CPFAWAGE, 0) AS FLOAT) AS CPFAWAGE,
        CAST(ISNULL(Y.CPFAER, 0) AS FLOAT) AS CPFAER, CAST(ISNULL(Y.CPFAEE, 0) AS FLOAT) AS CPFAEE
    FROM dbo.GetCycle(@EMPLOYEE_LIST) E
        CROSS JOIN dbo.GetCycle(@PERIOD_LIST) P
        LEFT JOIN (
            SELECT EMP_CODE, PERIOD,
                COALESCE(SUM(CPFOWWAGE), 0) AS CPFOWAGE,
                ABS(COALESCE(SUM(EMPLOYERCPF), 0)) - ABS(COALESCE(SUM(AWCPFEMPER), 0)) AS ERCPF,
                ABS(COALESCE(SUM(EMPLOYEECPF), 0)) - ABS(COALESCE(SUM(AWCPFEMPEE), 0)) AS EECPF,
                CASE WHEN COALESCE(SUM(ACTUAL_AW_PAID), 0) > COALESCE(SUM(CPFAWWAGE), 0)
                    THEN COALESCE(SUM(ACTUAL_AW_PAID), 0) ELSE COALESCE(SUM(CPFAWWAGE), 0) END AS CPFAWAGE,
                ABS(COALESCE(SUM(AWCPFEMPER), 0)) AS CPFAER,
                ABS(COALESCE(SUM(AWCPFEMPEE), 0)) AS CPFAEE
            FROM YTDEMPL
            GROUP BY EMP_CODE, PERIOD
        ) Y ON Y.EMP_CODE = E.[Item] AND Y.PERIOD = P.[Item]
    WHERE E.[Item] <> '' AND E.[Item] NOT IN (SELECT [Item] FROM dbo.GetCycle(ISNULL(@EMPLOYEE_NLIST, '')))
    ORDER BY E.[Item], P.[Item]
END
GO

-- dbo.SPLIT(list, delimiter): the items of a delimited list as rows (VAL); the IR8S amendment's load joins the
-- year's periods ('202601,202602,...') to the employee's IR8S rows with it (IRAS_REPORT dt_Modify8S).
CREATE FUNCTION [dbo].[SPLIT] (@List NVARCHAR(MAX), @Delimiter NVARCHAR(10))
RETURNS TABLE
AS
RETURN (SELECT LTRIM(RTRIM([value])) AS [VAL] FROM STRING_SPLIT(@List, @Delimiter))
GO

-- The IRAS API's submission marks on each form's rows (the batch's RECORDID and its submission date), which the
-- cancellation of an employee's submitted record (IrasUI/CancellationAPI, IrasApiAdapter.CancelSubmittedData) clears
-- on his IR8A adjustment, appendix 8A and appendix 8B rows; they stood nowhere, so every cancellation failed.
ALTER TABLE [dbo].[IR8A_ADJ] ADD [RECORDID] INT NULL
GO
ALTER TABLE [dbo].[IR8A_ADJ] ADD [SUB_DATE] DATETIME NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [RECORDID] INT NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [SUB_DATE] DATETIME NULL
GO
ALTER TABLE [dbo].[APPD8B] ADD [RECORDID] INT NULL
GO
ALTER TABLE [dbo].[APPD8B] ADD [SUB_DATE] DATETIME NULL
GO

-- IRAS_HIRED's record id and resignation date, which the hired/resigned date adjustment (IrasUI/IRAS_HiredDateAdjustment,
-- CommonAdapter.GetIrasHiredDate) reads with each employee's adjusted hired date, and its save writes (an update by ID,
-- an insert where the row has none); they stood nowhere, so every save failed.
ALTER TABLE [dbo].[IRAS_HIRED] ADD [ID] INT IDENTITY(1,1) NOT NULL
GO
ALTER TABLE [dbo].[IRAS_HIRED] ADD [RESIGNATION_DATE] DATETIME NULL
GO

-- The linked employees of a year (IrasUI/LinkedEmployee, LinkedEmpNoAdapter.GetEmpMergeData): each row links an
-- employee (EMP_NO) to the employee number he had before (EMP_NO2) with the hired date to report; the page's save
-- writes these columns and its load reads them, and they stood nowhere, so no link could be saved.
ALTER TABLE [dbo].[EMPMERGE] ADD [EMP_NO] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMPMERGE] ADD [EMP_NO2] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMPMERGE] ADD [HIRED_DATE] DATETIME NULL
GO
