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
