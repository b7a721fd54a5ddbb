-- The export/import run (PDetailBAL.RunPdetailLogic, SQLBAL.ProcessSQLTable): the relations by which an export joins
-- its template's tables (RelationMappingDAL); a template on one table needs none, so it has no rows.
CREATE TABLE [dbo].[RelationMapping] (
    [RID] INT IDENTITY(1,1) NOT NULL,
    [RFirstTableName] NVARCHAR(255) NULL,
    [RFirstColumnName] NVARCHAR(255) NULL,
    [RSecondTableName] NVARCHAR(255) NULL,
    [RSecondColumnName] NVARCHAR(255) NULL
)
GO

-- The process logic of an export to a file (the run writes the rows its template picks as text to the process's
-- file name: a logic named with EXPORT and CSVEXPORT), beside db/44's SQL export and file imports.
INSERT INTO [dbo].[PLOGIC] ([PLNAME]) VALUES (N'CSVEXPORT')
GO
