-- Malaysian bank and statutory submission files (BankSubmissionBAL through BankSubmissionDAL): the list of
-- submission formats a page offers (OUT_D_H by IS_BANKSUB: T EPF, E EIS, L LHDN, ...; OUTDSK_IBG_H for the
-- bank transfer files) and their layouts, one row per field (OUT_D_D by RECORDTYPE, OUTDSK_IBG_D by FIELDTYPE:
-- H header, D detail, F footer, other letters extra records; FORMULA_CODE names the field's value, FIX the
-- row's VALUE; COL_TO is the field's width, ALIGNMENT L or R the padding side of a FIX field).
CREATE TABLE [dbo].[OUT_D_H] (
    [CODE] NVARCHAR(255) NULL,
    [DESC] NVARCHAR(255) NULL,
    [IS_BANKSUB] NVARCHAR(1) NULL
)
GO
CREATE TABLE [dbo].[OUT_D_D] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [CODE] NVARCHAR(255) NULL,
    [RECORDTYPE] NVARCHAR(255) NULL,
    [FORMULA_CODE] NVARCHAR(255) NULL,
    [VALUE] NVARCHAR(255) NULL,
    [COL_FROM] INT NULL,
    [COL_TO] INT NULL,
    [ALIGNMENT] NVARCHAR(1) NULL
)
GO
CREATE TABLE [dbo].[OUTDSK_IBG_H] (
    [CODE] NVARCHAR(255) NULL,
    [DESC] NVARCHAR(255) NULL
)
GO
CREATE TABLE [dbo].[OUTDSK_IBG_D] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [CODE] NVARCHAR(255) NULL,
    [FIELDTYPE] NVARCHAR(255) NULL,
    [FORMULA_CODE] NVARCHAR(255) NULL,
    [VALUE] NVARCHAR(255) NULL,
    [COL_FROM] INT NULL,
    [COL_TO] INT NULL,
    [ALIGNMENT] NVARCHAR(1) NULL
)
GO
