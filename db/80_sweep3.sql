-- Sweep of the statutory and IRAS pages. Re-runnable (the stand-in has no COL_LENGTH).

-- The BPJS registration with family (ReportFlex/Indonesia/Pendaftaran_Tenaga_Kerja_..._Susunan_Keluarga, EmployeeDAL
-- LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod): each family member's sex and blood type (its marital
-- status is the employee's: the LHDN CP22 forms join FAMILY and read MARITAL_STATUS unqualified).
IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'FAMILY' AND COLUMN_NAME = 'SEX') ALTER TABLE [dbo].[FAMILY] ADD [SEX] NVARCHAR(10) NULL
GO
IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'FAMILY' AND COLUMN_NAME = 'BLOOD_TYPE') ALTER TABLE [dbo].[FAMILY] ADD [BLOOD_TYPE] NVARCHAR(10) NULL
GO
