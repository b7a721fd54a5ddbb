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
