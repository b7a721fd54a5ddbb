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
