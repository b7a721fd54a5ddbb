-- A Malaysian and an Indonesian payroll beside DEMO's Singapore one, as DEMO/DEFAULT/ADMIN are (db/03_seed.sql):
-- a session's country is the country of its user's profile (COMPANIES_COUNTRIES), and its selection and pay run take the
-- profile's companies of that country. For each: a company with its address in the country (the statutory files list
-- the companies of the session's country), its payroll profile, a user of the profile who signs in to company key DEMO
-- with the administrator's rights (MYADMIN and IDADMIN, USER_PW their password Admin#2026 as MiscBAL.EncryptEpayroll
-- stores it), and two employees of the login period's batch group DEFAULT with what the run reads: their starting pay
-- (EMP_PROS, a career row of their company, as the employee add writes it), bank account, pay group period 202601 and
-- calendar (of the pay year, below).

-- Malaysia: company MYDEMO (EPF, SOCSO, employer and zakat numbers) of profile MYDEFAULT, which works PCB out by formula
-- (PAYPARA1.PCB_BY_FORMULA, the statutory setup page's "PCB by formula"), retirement age 60 (its employees'
-- RETIRE_AGE_DATE, which an employee master save works out from it and the SOCSO and EIS lines read), and prorates the
-- basic of a hire or termination inside the period by its working days over 22 (formula 04, as its employees' day rate;
-- PAYPARA1.IS_HIRE_TRMT_PRORATE and HIRE_TERMINATE_PRORATE); MYDEMO's employer bank for the IBG files (CIMB, as the
-- employer bank setup page saves it, on a bank master row of its own).
INSERT INTO [dbo].[COMPANIES] ([CompanyCode], [CompanyName], [RegistrationNumber], [Address1], [City], [PostalCode], [Description], [PROFILECODE])
VALUES (N'MYDEMO', N'Demo Company Sdn Bhd', N'202001000001', N'1 Jalan Contoh', N'Kuala Lumpur', N'50000', N'Demo Company Malaysia', N'MYDEFAULT')
INSERT INTO [dbo].[ADDRESSES] ([COMPANYCODE], [ADDRESSTYPE], [ADDRESS1], [ADDRESS2], [ADDRESS3], [POSTAL], [COUNTRY]) VALUES (N'MYDEMO', N'C', N'1 JALAN CONTOH', N'KUALA LUMPUR', N'', N'50000', N'MALAYSIA')
INSERT INTO [dbo].[STATUTORY] ([COMPANYCODE], [TRANSTYPE], [TRANSVALUE], [COUNTRY]) VALUES (N'MYDEMO', N'CFUND_NO', N'023456789', N'MALAYSIA')
INSERT INTO [dbo].[STATUTORY] ([COMPANYCODE], [TRANSTYPE], [TRANSVALUE], [COUNTRY]) VALUES (N'MYDEMO', N'CSOCSO_NO', N'B23456789C', N'MALAYSIA')
INSERT INTO [dbo].[STATUTORY] ([COMPANYCODE], [TRANSTYPE], [TRANSVALUE], [COUNTRY]) VALUES (N'MYDEMO', N'FORM_E', N'E 9234567801', N'MALAYSIA')
INSERT INTO [dbo].[STATUTORY] ([COMPANYCODE], [TRANSTYPE], [TRANSVALUE], [COUNTRY]) VALUES (N'MYDEMO', N'CZAKAT_NO', N'Z9234567', N'MALAYSIA')
INSERT INTO [dbo].[COMPANIES_COUNTRIES] ([CompanyCode], [Country], [PROFILECODE]) VALUES (N'MYDEMO', N'MALAYSIA', N'MYDEFAULT')
INSERT INTO [dbo].[PAYPARA1] ([PROFILECODE], [PROFILEDESC], [CURR_YEAR], [YEAR], [COMPANY], [DEFAULT_COMPANY], [USE_COUNTRY], [RETIRE_AGE], [PCB_BY_FORMULA], [IS_HIRE_TRMT_PRORATE], [HIRE_TERMINATE_PRORATE])
VALUES (N'MYDEFAULT', N'Malaysia profile', 2026, N'2026', N'MYDEMO', N'MYDEMO', N'MALAYSIA', 60, N'T', N'T', N'04')
INSERT INTO [dbo].[BANKMASTER] ([BANK_ID], [BANK_BRANCH], [BankName], [BankGroup], [Country], [IBG_BANKCODE]) VALUES (N'CIMB', N'001', N'CIMB BANK BERHAD', N'CIMB', N'MALAYSIA', N'CIMB')
INSERT INTO [dbo].[COMPANY_EMPLOYER_BANK] ([ER_BANK_CODE], [BANK_ID], [BANK_BRANCH], [ACCOUNT_NO], [COUNTRY], [COMPANYCODE]) VALUES (N'CIMB', N'CIMB', N'001', N'8001234567', N'MALAYSIA', N'MYDEMO')
GO

-- Indonesia: company IDDEMO of profile IDDEFAULT, which prorates the basic of a hire or termination inside the period as
-- MYDEFAULT does (formula 04).
INSERT INTO [dbo].[COMPANIES] ([CompanyCode], [CompanyName], [RegistrationNumber], [Address1], [City], [PostalCode], [Description], [PROFILECODE])
VALUES (N'IDDEMO', N'PT Demo Indonesia', N'012345678901000', N'Jalan Contoh No. 1', N'Jakarta', N'10110', N'Demo Company Indonesia', N'IDDEFAULT')
INSERT INTO [dbo].[ADDRESSES] ([COMPANYCODE], [ADDRESSTYPE], [ADDRESS1], [ADDRESS2], [ADDRESS3], [POSTAL], [COUNTRY], [OFFICEPHONE], [OFFICEMAIL]) VALUES (N'IDDEMO', N'C', N'JALAN CONTOH NO. 1', N'JAKARTA', N'', N'10110', N'INDONESIA', N'', N'')
INSERT INTO [dbo].[COMPANIES_COUNTRIES] ([CompanyCode], [Country], [PROFILECODE]) VALUES (N'IDDEMO', N'INDONESIA', N'IDDEFAULT')
INSERT INTO [dbo].[STATUTORY] ([COMPANYCODE], [TRANSTYPE], [TRANSVALUE], [COUNTRY]) VALUES (N'IDDEMO', N'NPWP', N'01.234.567.8.901.000', N'INDONESIA')
INSERT INTO [dbo].[PAYPARA1] ([PROFILECODE], [PROFILEDESC], [CURR_YEAR], [YEAR], [COMPANY], [DEFAULT_COMPANY], [USE_COUNTRY], [RETIRE_AGE], [IS_HIRE_TRMT_PRORATE], [HIRE_TERMINATE_PRORATE])
VALUES (N'IDDEFAULT', N'Indonesia profile', 2026, N'2026', N'IDDEMO', N'IDDEMO', N'INDONESIA', 0, N'T', N'04')
GO
-- the IRAS mapping of the two addresses' countries, as of SINGAPORE (db/47_iras.sql): the IRAS print dialog asks for
-- every address country's mapping first
INSERT INTO [dbo].[IRAS_ADDRESS_COUNTRY] ([EmpAddressCountry], [IrasCountry]) VALUES (N'MALAYSIA', N'MALAYSIA'), (N'INDONESIA', N'INDONESIA')
GO

-- The users: the administrator group on each profile with the menu rights it has on DEFAULT; the profiles' codes
-- (CODE UPF), which the user pages list as DEFAULT's (db/40_setup.sql).
INSERT INTO [dbo].[CODE] ([CODE], [DESC], [CATEGORY]) VALUES (N'MYDEFAULT', N'Malaysia profile', N'UPF'), (N'IDDEFAULT', N'Indonesia profile', N'UPF')
INSERT INTO [dbo].[GROUP_PROFILE] ([PROFILE_ID], [GROUP_ID]) VALUES (N'MYDEFAULT', N'ADMIN')
INSERT INTO [dbo].[GROUP_PROFILE] ([PROFILE_ID], [GROUP_ID]) VALUES (N'IDDEFAULT', N'ADMIN')
INSERT INTO [dbo].[GROUP_PROFILE_DETAILS] ([GROUP_ID], [PROFILE_ID], [NODE_ID], [PARENT_ID], [ORDER_NO], [WORD], [ALLOW_ADD], [ALLOW_EDIT], [ALLOW_VIEW], [ALLOW_DELETE])
SELECT [GROUP_ID], P.[PROFILE_ID], [NODE_ID], [PARENT_ID], [ORDER_NO], [WORD], [ALLOW_ADD], [ALLOW_EDIT], [ALLOW_VIEW], [ALLOW_DELETE]
FROM [dbo].[GROUP_PROFILE_DETAILS] CROSS JOIN (SELECT N'MYDEFAULT' AS [PROFILE_ID] UNION ALL SELECT N'IDDEFAULT') P
WHERE [GROUP_PROFILE_DETAILS].[PROFILE_ID] = N'DEFAULT' AND [GROUP_ID] = N'ADMIN'
INSERT INTO [dbo].[USER_PROFILE] ([USERID], [USER_NAME], [USER_PW], [PW_EXPIRY_DATE], [PW_EFF_DATE], [PW_LAST_CHANGE], [PW_RENEW_COUNT], [ISLOCK], [PW_ERR_COUNT], [SUPERVISOR], [USER_CREATE_DATE])
VALUES (N'MYADMIN', N'Malaysia Administrator', N'sLoRGtgI67gfCGUzoxjBvw==', '20991231', '20260101', '20260101', 12, N'F', 0, N'', '20260101'),
 (N'IDADMIN', N'Indonesia Administrator', N'sLoRGtgI67gfCGUzoxjBvw==', '20991231', '20260101', '20260101', 12, N'F', 0, N'', '20260101')
INSERT INTO [dbo].[GROUP_USER_PROFILE] ([USERID], [PROFILE_ID], [GROUP_ID], [IS_ACTIVE], [HIERARCHY]) VALUES (N'MYADMIN', N'MYDEFAULT', N'ADMIN', N'1', N''), (N'IDADMIN', N'IDDEFAULT', N'ADMIN', N'1', N'')
INSERT INTO [dbo].[USER_ACCESS_PROFILE] ([USERID], [PROFILE_ID], [EMP_NO], [ACCESS_QUERY], [WAGE_QUERY], [ACCESS_QUERY_TEXT], [WAGE_QUERY_TEXT], [IS_RESTRICT_USRE], [LOCK_BASIC], [IS_AUTOPROMT_RPT], [DISABLE_UPDATE_SALARY], [IS_SHOW_AGAIN], [IS_LEAVE_ADMIN], [IS_CLAIM_ADMIN], [MODULE_ADMIN], [IS_AUDIT_TRAIL], [IS_HIDE_WAGE_ENTRY], [IS_ALLOW_API], [MASKED_NRIC])
VALUES (N'MYADMIN', N'MYDEFAULT', N'', N'', N'N', N'', N'', N'F', 0, N'F', N'F', N'F', N'F', N'F', N'F', N'F', N'N', N'N', N'F'),
 (N'IDADMIN', N'IDDEFAULT', N'', N'', N'N', N'', N'', N'F', 0, N'F', N'F', N'F', N'F', N'F', N'F', N'F', N'N', N'N', N'F')
GO

-- The Malaysian employees, RM4,000 and RM5,500 a month: EPF class CLASS1 and SOCSO and EIS category 1 of the 2026
-- schedules (db/81_my_schedules.sql), their EPF and SOCSO numbers and the company's EPF number, their service record of
-- the period (the CP39 file lists the company's employees by it), pay group MYDEMO, pay type SN as the employee add
-- writes it (the engine prorates a hire or a leaver inside the period only for an S pay type); nationality MY, the
-- employer bank CIMB, and the statutory and payroll setup tabs' choices as they save them: no mid-month EPF, SOCSO or EIS deduction
-- ('F'), EPF, SOCSO and EIS numbers by new IC ('1'), the employer's income tax number (MYDEMO's FORM_E), Borang E/CP8D
-- included ('2', the tab's default), income tax numbers and the CP39 identity by new IC (IS_EA_OLD '1'), both male; their
-- day-rate and NPL formulas (CODE DAI, below) 04, 22 days a month, as their pay group's 202601 (11 + 11 working days).
INSERT INTO [dbo].[EMPLOYEE] ([EMP_NO], [EMP_NAME], [NEW_IC], [DOB], [RETIRE_AGE_DATE], [RETIRE_AGE], [HIRED_DATE], [PAY_GROUP], [PAY_TYPE], [FUND_LEVY], [COMPANY_CODE], [COMPANYCODE], [BATCH_GROUP], [DAY_WORK_PERWEEK], [HRS_WORK_PERYEAR], [DAYRATE_FMLR_CODE], [NPLRATE_FMLR_CODE], [NATIONAL_CODE], [ER_BANK_CODE], [SEX])
VALUES (N'MY00001', N'AHMAD BIN ISMAIL', N'910510145555', '1991-05-10', '2051-05-10', 60, '2020-01-06', N'MYDEMO', N'SN', N'NONE', N'MYDEMO', N'MYDEMO', N'DEFAULT', 5, 2288, N'04', N'04', N'MY', N'CIMB', N'M'),
 (N'MY00002', N'TAN WEI MING', N'880312105678', '1988-03-12', '2048-03-12', 60, '2020-01-06', N'MYDEMO', N'SN', N'NONE', N'MYDEMO', N'MYDEMO', N'DEFAULT', 5, 2288, N'04', N'04', N'MY', N'CIMB', N'M')
INSERT INTO [dbo].[EMPMISC] ([EMP_NO]) VALUES (N'MY00001'), (N'MY00002')
INSERT INTO [dbo].[EMPLOYMT] ([EMP_NO], [TENURE_SERV], [EFFECTIVE_DATE]) VALUES (N'MY00001', N'PERM', '2020-01-06'), (N'MY00002', N'PERM', '2020-01-06')
INSERT INTO [dbo].[EMP_PAYITEM_MY] ([EMP_NO], [EPF_CLASS], [SOCSO_CLASS], [EIS_CLASS], [IS_MID_DEDUCT_EPF], [IS_MID_DEDUCT_SOCSO], [IS_MID_DEDUCT_EIS], [IS_HRD], [EPF_AC_NO], [ER_SOCSO_AC_NO], [ER_EPF_ACC], [IS_SOCSO_OLD], [IS_EPF_OLD], [IS_EIS_OLD], [ER_INCO_NO], [EXCLUDE_FORM_E], [IS_EA_OLD], [INCOME_TAX_AC_NO])
VALUES (N'MY00001', N'CLASS1', 1, 1, N'F', N'F', N'F', N'F', N'12345678', N'B23456789C', N'023456789', N'1', N'1', N'1', N'E 9234567801', N'2', N'1', N'SG 10234567080'),
 (N'MY00002', N'CLASS1', 1, 1, N'F', N'F', N'F', N'F', N'12345679', N'B23456789C', N'023456789', N'1', N'1', N'1', N'E 9234567801', N'2', N'1', N'SG 10234567091')
INSERT INTO [dbo].[EMP_PROS] ([EMP_NO], [CODE], [COMPANYCODE], [PAY_EFFECTIVE_DATE], [PROGRESSION_DATE], [OLD_SALARY], [NEW_SALARY])
VALUES (N'MY00001', N'NEW', N'MYDEMO', '2020-01-06', '2020-01-06', 0, 4000), (N'MY00002', N'NEW', N'MYDEMO', '2020-01-06', '2020-01-06', 0, 5500)
INSERT INTO [dbo].[EMPSERV] ([EMP_NO], [PERIOD], [COMPANY], [NEW_SALARY], [EMP_STATUS])
VALUES (N'MY00001', N'202601', N'MYDEMO', 4000, N'A'), (N'MY00002', N'202601', N'MYDEMO', 5500, N'A')
INSERT INTO [dbo].[EMP_BNK] ([EMP_NO], [BANK_ID], [BANK_BRANCH], [BANK_AC_NO], [PERCENT_], [AMOUNT], [IS_DEFAULT])
VALUES (N'MY00001', N'7171', N'001', N'0011234567', 100, 0, N'T'), (N'MY00002', N'7171', N'001', N'0011234568', 100, 0, N'T')
INSERT INTO [dbo].[PGRP_TRX] ([PAY_GROUP], [YEAR], [PERIOD], [START_DATE], [MID_DATE], [END_DATE], [WORK_DAY1], [WORK_DAY2], [TOTAL], [WEEKNUMBER])
VALUES (N'MYDEMO', N'2026', N'202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22, 0)
GO

-- The Indonesian employees, Rp8,000,000 and Rp10,000,000 a month, single with no dependants (TK/0), with their BPJS
-- rates: JKN 1% and 4%, JHT 2% and 3.7%, JP 1% and 2%, JKK 0.24% and JKM 0.3% (the employer's); pay group IDDEMO, pay
-- type SN as the Malaysian employees';
-- the income tax pay item INCO in rupiah that the employee add gives every Indonesian employee (EmployeeBAL.InsertEmployeeDB), their
-- service record of the period (the run files them under its company), their employment record of tenure PERM
-- (permanent, as the employment page saves it; SPT Masa counts employees by it), and day-rate and NPL formulas 04 as the
-- Malaysian employees'.
INSERT INTO [dbo].[EMPLOYEE] ([EMP_NO], [EMP_NAME], [DOB], [HIRED_DATE], [PAY_GROUP], [PAY_TYPE], [FUND_LEVY], [COMPANY_CODE], [COMPANYCODE], [BATCH_GROUP], [DAY_WORK_PERWEEK], [HRS_WORK_PERYEAR], [DAYRATE_FMLR_CODE], [NPLRATE_FMLR_CODE],
 [TAX_STATUS], [MARITAL_STATUS], [DEPENDENT_CHILD], [SEX], [JKN_EE], [JKN_ER], [JAMSOS_EE], [JAMSOS_ER], [JP_EE], [JP_ER], [JKK_ER], [JKM_ER])
VALUES (N'ID00001', N'BUDI SANTOSO', '1991-05-10', '2020-01-06', N'IDDEMO', N'SN', N'NONE', N'IDDEMO', N'IDDEMO', N'DEFAULT', 5, 2080, N'04', N'04', N'S', N'S', 0, N'M', N'1', N'4', N'2', N'3.7', N'1', N'2', N'0.24', N'0.3'),
 (N'ID00002', N'SITI RAHAYU', '1990-08-17', '2020-01-06', N'IDDEMO', N'SN', N'NONE', N'IDDEMO', N'IDDEMO', N'DEFAULT', 5, 2080, N'04', N'04', N'S', N'S', 0, N'F', N'1', N'4', N'2', N'3.7', N'1', N'2', N'0.24', N'0.3')
INSERT INTO [dbo].[EMPMISC] ([EMP_NO]) VALUES (N'ID00001'), (N'ID00002')
INSERT INTO [dbo].[EMP_PROS] ([EMP_NO], [CODE], [COMPANYCODE], [PAY_EFFECTIVE_DATE], [PROGRESSION_DATE], [OLD_SALARY], [NEW_SALARY])
VALUES (N'ID00001', N'NEW', N'IDDEMO', '2020-01-06', '2020-01-06', 0, 8000000), (N'ID00002', N'NEW', N'IDDEMO', '2020-01-06', '2020-01-06', 0, 10000000)
INSERT INTO [dbo].[EMP_BNK] ([EMP_NO], [BANK_ID], [BANK_BRANCH], [BANK_AC_NO], [PERCENT_], [AMOUNT], [IS_DEFAULT])
VALUES (N'ID00001', N'7171', N'001', N'0021234567', 100, 0, N'T'), (N'ID00002', N'7171', N'001', N'0021234568', 100, 0, N'T')
INSERT INTO [dbo].[EMP_ALW] ([EMP_NO], [ALLOW_CODE], [IS_PCB], [CURR_CODE], [REPAYMENT_TIMES], [AMT], [IS_PAY_MONTHLY], [TAMT], [INCREMENTAL], [DESCRIPTION])
VALUES (N'ID00001', N'INCO', N'A', N'RP', 0, 0, N'T', 0, 0, N'INCO'), (N'ID00002', N'INCO', N'A', N'RP', 0, 0, N'T', 0, 0, N'INCO')
INSERT INTO [dbo].[EMPSERV] ([EMP_NO], [PERIOD], [COMPANY], [NEW_SALARY], [EMP_STATUS])
VALUES (N'ID00001', N'202601', N'IDDEMO', 8000000, N'A'), (N'ID00002', N'202601', N'IDDEMO', 10000000, N'A')
INSERT INTO [dbo].[EMPLOYMT] ([EMP_NO], [TENURE_SERV], [EFFECTIVE_DATE]) VALUES (N'ID00001', N'PERM', '2020-01-06'), (N'ID00002', N'PERM', '2020-01-06')
INSERT INTO [dbo].[PGRP_TRX] ([PAY_GROUP], [YEAR], [PERIOD], [START_DATE], [MID_DATE], [END_DATE], [WORK_DAY1], [WORK_DAY2], [TOTAL], [WEEKNUMBER])
VALUES (N'IDDEMO', N'2026', N'202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22, 0)
GO

-- The pay groups MYDEMO and IDDEMO of the pay year, as STD (db/41_payrun.sql): the employee's payroll setup page finds
-- the employee's pay group there; their working week and hours as their employees'.
INSERT INTO [dbo].[PAYGROUPMASTER] ([PayGroup], [Year], [StartDate], [EndDate], [DayWorkPerWeek], [HourWorkPerYear], [AlternateWeekSame], [AdvancedSetting], [WeekSetting], [WorkingHours], [TotalWeek], [TotalDay], [PAYGROUPDESC])
VALUES (N'MYDEMO', 2026, '2026-01-01', '2026-12-31', 5, 2288, N'T', N'F', N'1', N'8', 1, 7, N'Malaysia'),
 (N'IDDEMO', 2026, '2026-01-01', '2026-12-31', 5, 2080, N'T', N'F', N'1', N'8', 1, 7, N'Indonesia')
INSERT INTO [dbo].[PAYGROUPDETAILS] ([PayGroup], [Year], [WeekNumber], [Day1], [Day2], [Day3], [Day4], [Day5], [Day6], [Day7])
VALUES (N'MYDEMO', 2026, 1, N'F', N'F', N'F', N'F', N'F', N'O', N'O'), (N'IDDEMO', 2026, 1, N'F', N'F', N'F', N'F', N'F', N'O', N'O')
GO
-- The four employees' calendar of the pay year as the employee add writes it from their pay group's week: F on Monday
-- to Friday (the run counts a leaver's or a hire's working days by them), O on Saturday and Sunday.
DECLARE @DATE DATETIME = '2026-01-01'
WHILE @DATE <= '2026-12-31'
BEGIN
    INSERT INTO [dbo].[EMP_CLD] ([EMP_NO], [DATE], [WORKCODE])
    SELECT [EMP_NO], @DATE, CASE WHEN DATEPART(WEEKDAY, @DATE) IN (1, 7) THEN N'O' ELSE N'F' END
    FROM [dbo].[EMPLOYEE] WHERE [EMP_NO] IN (N'MY00001', N'MY00002', N'ID00001', N'ID00002')
    SET @DATE = DATEADD(DAY, 1, @DATE)
END
GO

-- The codes the pages read: NONE of each category the employee add gives a new employee (N_EMSDetails: department,
-- cost centre, category, occupation, division, grade, classification, tenure; section's is db/85), the nationality
-- MY (its CP39 country code MY, METHOD), the currency RP of the Indonesian pay items, the tenure PERM, the Indonesian tax statuses S and M (the statutory
-- page's list; the run and Form 1721-A1 read the employee's TAX_STATUS and MARITAL_STATUS as S or M); the income tax deduction INCO of the pay year (its
-- name in 024 ALLOWANCE's code list), which the Indonesian run and the pay item page read.
INSERT INTO [dbo].[CODE] ([CODE], [DESC], [CATEGORY], [ISACTIVE])
VALUES (N'NONE', N'None', N'DEP', 1), (N'NONE', N'None', N'CST', 1), (N'NONE', N'None', N'CAT', 1), (N'NONE', N'None', N'OCU', 1),
 (N'NONE', N'None', N'DIV', 1), (N'NONE', N'None', N'OVL', 1), (N'NONE', N'None', N'CLS', 1), (N'NONE', N'None', N'TEN', 1),
 (N'RP', N'Indonesian Rupiah', N'CUR', 1), (N'PERM', N'Pegawai Tetap', N'TEN', 1),
 (N'S', N'Single', N'TAX', 1), (N'M', N'Married', N'TAX', 1)
INSERT INTO [dbo].[CODE] ([CODE], [DESC], [CATEGORY], [ISACTIVE], [METHOD]) VALUES (N'MY', N'MALAYSIAN', N'NAT', 1, N'MY')
INSERT INTO [dbo].[ALLOWNCE] ([ALLOW_CODE], [YEAR], [DESC]) VALUES (N'INCO', N'2026', N'INCOME TAX DEDUCTION')
-- The zakat deduction of the pay year (IS_ZAKAT), which the zakat form and bank file list as their pay code.
INSERT INTO [dbo].[ALLOWNCE] ([ALLOW_CODE], [YEAR], [DESC], [IS_DEDUCTION], [IS_ZAKAT]) VALUES (N'ZAKAT', N'2026', N'ZAKAT', N'T', N'T')
-- The day-rate and NPL formulas that the employee's payroll setup page (and the company misc parameters) lists, by the
-- numbers the engine reads (024 COMPUTATIONS.GetEmployeeDailyRate): the monthly salary over the month's working days on
-- the employee's calendar, over days a week x 52 / 12, over 26, 22 or 24 days, over the month's calendar days, over 14,
-- 30 or 16 days, times the salary months over the working code's days a year, by the hours a day x 12 over the hours a
-- year, over the profile's user-defined days (PAYPARA1.CODE16; CodeBAL drops 12 for Singapore), over the days of the
-- pay group's period, or over the last month's calendar days. The pay types the shipped employees carry and the
-- employee add writes (SN), which the engine tells apart by the first letter: D daily, H hourly, any other monthly,
-- S salaried (the day rate by the formula), M (MONTHLY) with no day rate.
INSERT INTO [dbo].[CODE] ([CODE], [DESC], [CATEGORY], [ISACTIVE])
VALUES (N'01', N'Working Days of the Month', N'DAI', 1), (N'02', N'Working Days per Week', N'DAI', 1), (N'03', N'26 Days per Month', N'DAI', 1),
 (N'04', N'22 Days per Month', N'DAI', 1), (N'05', N'24 Days per Month', N'DAI', 1), (N'06', N'Calendar Days of the Month', N'DAI', 1),
 (N'07', N'14 Days per Month', N'DAI', 1), (N'08', N'30 Days per Month', N'DAI', 1), (N'09', N'16 Days per Month', N'DAI', 1),
 (N'10', N'Working Days per Year', N'DAI', 1), (N'11', N'Working Hours per Year', N'DAI', 1), (N'12', N'User Defined Days', N'DAI', 1),
 (N'14', N'Days of the Pay Group Period', N'DAI', 1), (N'15', N'Calendar Days of the Last Month', N'DAI', 1),
 (N'S', N'Salaried', N'PAT', 1), (N'SN', N'Monthly Rated', N'PAT', 1), (N'MONTHLY', N'Monthly', N'PAT', 1)
GO

-- The shipped employees' codes as the employee add writes them (NONE, N_EMSDetails.aspx.cs), and the Malaysian and
-- Indonesian employees' career and service records of the period likewise: the reports select employees by them.
UPDATE [dbo].[EMPLOYEE] SET [DEPARTMENT_CODE] = N'NONE', [COST_CENTRE_CODE] = N'NONE', [CATEGORY_CODE] = N'NONE', [OCCUPATION_CODE] = N'NONE', [DIVISION_CODE] = N'NONE',
 [SECTION_CODE] = N'NONE', [GRADE] = N'NONE', [CLASSIFICATION_CODE] = N'NONE', [PROFESSION_CODE] = N'NONE', [JOB_BAND_CODE] = N'NONE'
UPDATE [dbo].[EMP_PROS] SET [DEPARTMENT] = N'NONE', [COST_CENTRE] = N'NONE', [CATEGORY] = N'NONE', [OCCUPATION] = N'NONE', [DIVISION] = N'NONE', [SECTION] = N'NONE', [GRADE] = N'NONE', [IS_DELETE] = 0
WHERE [EMP_NO] IN (N'MY00001', N'MY00002', N'ID00001', N'ID00002')
UPDATE [dbo].[EMPSERV] SET [DEPARTMENT] = N'NONE', [COST_CENTRE] = N'NONE', [CATEGORY] = N'NONE', [OCCUPATION] = N'NONE', [DIVISION] = N'NONE', [SECTION] = N'NONE', [GRADE] = N'NONE'
WHERE [EMP_NO] IN (N'MY00001', N'MY00002', N'ID00001', N'ID00002')
GO
