-- IRAS module, third part: schema corrections the IRAS pages need.

-- Appendix 8A residence (IrasUI/IRAS_ValueInKind2): the period of occupation is saved and read as dates
-- (DateTime.Parse of the page's From/To dates; ValueInKindDAL and the import compare them with DateTime).
ALTER TABLE [dbo].[IRDX8A] DROP COLUMN [OCCP_FROM]
GO
ALTER TABLE [dbo].[IRDX8A] DROP COLUMN [OCCP_TO]
GO
ALTER TABLE [dbo].[IRDX8A] ADD [OCCP_FROM] DATETIME NULL
GO
ALTER TABLE [dbo].[IRDX8A] ADD [OCCP_TO] DATETIME NULL
GO

-- The IR8A item table (IRASAdapter.GetAll_IR8ATBL, IR8AREC_GetBy_EMPCODE_YEAR): each CODE gives an employee's
-- IR8AREC row (its DESC) when his IR8A additional record is first saved; RATE is read with his rows.
CREATE TABLE [dbo].[IR8ATBL] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [CODE] NVARCHAR(255) NULL,
    [DESC] NVARCHAR(255) NULL,
    [RATE] FLOAT NULL
)
GO
