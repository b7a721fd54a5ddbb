-- export/import service (005 ExportImportBAL / 002 DAL)
-- the A8B share option rows' key, by which the import's regrouping updates each row (ShareOptionsDAL.UpdateGRPIDByID)
ALTER TABLE [dbo].[APPD8B] ADD [INC_NO] INT IDENTITY(1,1) NOT NULL
GO
