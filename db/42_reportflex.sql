-- ReportFlex report pages (019 src/ReportFlex, but Malaysia and Indonesia).

-- P_HTRX_PRE: the pay transactions of a period before the payroll run posts them, as the payroll checklist report
-- (ChecklistPayrollAdapter.getData) lists them per employee: pay code, department, cost centre, quantity, rate,
-- amount, currency and the dates they cover.
CREATE TABLE [dbo].[P_HTRX_PRE] (
    [EMPNO] NVARCHAR(255) NULL,
    [PERIOD] NVARCHAR(255) NULL,
    [PAYCODE] NVARCHAR(255) NULL,
    [DEPARTMENT] NVARCHAR(255) NULL,
    [COSTCENTRE] NVARCHAR(255) NULL,
    [QTY] FLOAT NULL,
    [RATE] FLOAT NULL,
    [AMT] FLOAT NULL,
    [CURRENCY] NVARCHAR(255) NULL,
    [STARTDATE] DATETIME NULL,
    [ENDDATE] DATETIME NULL
)
GO

-- CUSTOMIZED_CODE: a report's own flags on the codes of a category (the MELRARA FTE report copies the leave codes,
-- CATEGORY 'LEA', with MAPCODE1 'T' for a leave counted in the report, and reads and updates them).
CREATE TABLE [dbo].[CUSTOMIZED_CODE] (
    [CODE] NVARCHAR(255) NULL,
    [CATEGORY] NVARCHAR(255) NULL,
    [DESCR] NVARCHAR(255) NULL,
    [MAPCODE1] NVARCHAR(255) NULL,
    [MAPCODE2] NVARCHAR(255) NULL
)
GO
