-- Casual pages: the casual import (CasualPaySetup/CasualImportData) reads the approved e-casual time
-- rows with their transport allowance and rate (OT_TransDAL.LoadDataForStatus).
IF COL_LENGTH('dbo.OT_TRANS', 'TPT_ALW') IS NULL ALTER TABLE [dbo].[OT_TRANS] ADD [TPT_ALW] FLOAT NULL
GO
IF COL_LENGTH('dbo.OT_TRANS', 'OT1_RATE') IS NULL ALTER TABLE [dbo].[OT_TRANS] ADD [OT1_RATE] FLOAT NULL
GO
