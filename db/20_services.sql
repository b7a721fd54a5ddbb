-- service layer (005 BAL / 002 DAL): the allowance allocation by years of service (AllowanceDAL: a band in
-- ALLO_SERVICE, the amount of each allowance in a band in ALLO_ALLOW; the engine's _ALLOCATE reads AMOUNT of the two
-- joined, so AMOUNT belongs to ALLO_ALLOW alone: ALLO_SERVICE is made again without it)
DROP TABLE [dbo].[ALLO_SERVICE]
GO
CREATE TABLE [dbo].[ALLO_SERVICE] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [SERVICE_FROM] FLOAT NULL,
    [SERVICE_TO] FLOAT NULL,
    [SERVICE_DESCR] NVARCHAR(255) NULL
)
GO
ALTER TABLE [dbo].[ALLO_ALLOW] ADD [AMOUNT] FLOAT NULL
GO

-- the allowance codes an allocation of the project costing (e.g. "Gross Salary") is made of (AllowanceDAL)
CREATE TABLE [dbo].[ALLOCATION_MAPPING] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [ALLOCATION] NVARCHAR(255) NULL,
    [ALLOW_CODE] NVARCHAR(255) NULL
)
GO

-- variable service point per company and period: the row key and who changed it when (AllowanceDAL)
ALTER TABLE [dbo].[SVSPERIOD] ADD [ID] INT IDENTITY(1,1) NOT NULL
GO
ALTER TABLE [dbo].[SVSPERIOD] ADD [USERID] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[SVSPERIOD] ADD [MODIFIED_DATE] DATETIME NULL
GO
