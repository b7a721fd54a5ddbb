-- export/import service (005 ExportImportBAL / 002 DAL)
-- the A8B share option rows' key, by which the import's regrouping updates each row (ShareOptionsDAL.UpdateGRPIDByID)
ALTER TABLE [dbo].[APPD8B] ADD [INC_NO] INT IDENTITY(1,1) NOT NULL
GO

-- the career columns the employee import writes (EmployeeProgressionDAL: the sub-code key, the profession and job band,
-- the previous occupation, the work group, and Malaysia's location and branch)
ALTER TABLE [dbo].[EMP_PROS] ADD [SUB_PRO_CODE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMP_PROS] ADD [PROFESSION_CODE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMP_PROS] ADD [JOB_BAND_CODE] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMP_PROS] ADD [OLD_OCCUPATION] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMP_PROS] ADD [WORKGROUP] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMP_PROS] ADD [LOCATION] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[EMP_PROS] ADD [BRANCH] NVARCHAR(255) NULL
GO
