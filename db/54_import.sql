-- The data import page (AddOn/WebImportModOS) and its adapter csWebImportMod, with the imports csWebExportMod
-- holds: the import templates (IMPORTTRXHD; their columns are IMPORTTRXDT of 01_tables.sql), the uploaded files
-- (IMPFLLOG: each file is loaded into a table of its own, named in TempTable), the errors an import finds
-- (IMPERRLOG, copied per run into #IMPERRLOG<template><user>), the time-sheet code mapping (PSMAPCODE) and the
-- resignation files to report (IMPRPTPURGE). Columns as the page and the adapters read and write them.

CREATE TABLE [dbo].[IMPORTTRXHD] (
    [TEMPID] NVARCHAR(255) NULL,
    [TEMPTYPEID] NVARCHAR(255) NULL,
    [TEMPNAME] NVARCHAR(255) NULL,
    [TEMPFILEFORMAT] NVARCHAR(255) NULL,
    [TEMPFORMAT] NVARCHAR(255) NULL,
    [TEMPISACTIVE] NVARCHAR(255) NULL,
    [TEMPWORKSHEET] NVARCHAR(255) NULL,
    [TEMPFILENAME] NVARCHAR(255) NULL
)
GO

CREATE TABLE [dbo].[IMPFLLOG] (
    [TEMPID] NVARCHAR(255) NULL,
    [IMPFILENAME] NVARCHAR(255) NULL,
    [TempTable] NVARCHAR(255) NULL,
    [UserID] NVARCHAR(255) NULL,
    [UploadDate] DATETIME NULL,
    [IsProcess] NVARCHAR(255) NULL,
    [ProcessDate] DATETIME NULL,
    [UserIDImp] NVARCHAR(255) NULL,
    [StatusImport] NVARCHAR(255) NULL,
    [StatusFile] NVARCHAR(255) NULL
)
GO

CREATE TABLE [dbo].[IMPERRLOG] (
    [FILEIMPNAME] NVARCHAR(255) NULL,
    [TEMPTBLNAME] NVARCHAR(255) NULL,
    [USERID] NVARCHAR(255) NULL,
    [ERRORMSG] NVARCHAR(1000) NULL
)
GO

CREATE TABLE [dbo].[PSMAPCODE] (
    [TSCODE] NVARCHAR(255) NULL,
    [TSDESC] NVARCHAR(255) NULL,
    [PSCODE] NVARCHAR(255) NULL,
    [PSDESC] NVARCHAR(255) NULL,
    [CATEGORYCODE] NVARCHAR(255) NULL
)
GO

CREATE TABLE [dbo].[IMPRPTPURGE] (
    [FileNameTemp] NVARCHAR(255) NULL,
    [UserID] NVARCHAR(255) NULL
)
GO
