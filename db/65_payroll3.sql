-- 65_payroll3.sql: procedures and tables that the pay run, pay entry and utility pages reach.

-- AUDITGMS: the audit log of the Galdalor customisation. PaycodeAdapter.GaldalorAudit (the period listing's lock
-- and run, category E-PAYROLL) and CodeBAL's cost centre audit (category GALDALOR_COST_CENTRE) write it through
-- sp_UpsertAuditGALDALOR, one row per call with the values they pass; the audit page
-- (Customization/GaldalorSalaryApi/GaldalorAudit) lists its categories (PaycodeAdapter.LoadAuditCategories) and
-- a category's rows of a period (sp_GetAuditGALDALORByCategory).
CREATE TABLE [dbo].[AUDITGMS] (
    [ID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [USERID] NVARCHAR(50) NULL,
    [OPERATION] NVARCHAR(200) NULL,
    [PERIOD] NVARCHAR(6) NULL,
    [CATEGORY] NVARCHAR(50) NULL,
    [IP_ADD] NVARCHAR(50) NULL,
    [STATUS] NVARCHAR(50) NULL,
    [CODE] NVARCHAR(50) NULL,
    [OLD_VALUE] NVARCHAR(500) NULL,
    [NEW_VALUE] NVARCHAR(500) NULL,
    [FIELD_NAME] NVARCHAR(100) NULL,
    [LOG_MSG] NVARCHAR(MAX) NULL,
    [TRANSTAMP] DATETIME NULL
)
GO

CREATE PROCEDURE [dbo].[sp_UpsertAuditGALDALOR]
    @USERID NVARCHAR(50),
    @OPERATION NVARCHAR(200),
    @PERIOD NVARCHAR(6),
    @CATEGORY NVARCHAR(50),
    @IP_ADD NVARCHAR(50),
    @STATUS NVARCHAR(50),
    @CODE NVARCHAR(50),
    @OLD_VALUE NVARCHAR(500),
    @NEW_VALUE NVARCHAR(500),
    @FIELD_NAME NVARCHAR(100),
    @LOG_MSG NVARCHAR(MAX)
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO AUDITGMS (USERID, OPERATION, PERIOD, CATEGORY, IP_ADD, [STATUS], CODE, OLD_VALUE, NEW_VALUE, FIELD_NAME, LOG_MSG, TRANSTAMP)
    VALUES (@USERID, @OPERATION, @PERIOD, @CATEGORY, @IP_ADD, @STATUS, @CODE, @OLD_VALUE, @NEW_VALUE, @FIELD_NAME, @LOG_MSG, GETDATE())
END
GO

-- sp_GetAuditGALDALORByCategory (PaycodeAdapter.GaldalorAuditLoad): the audit rows of a category and period, newest
-- first; the adapter passes NULL for an empty category or period, which then filters nothing.
CREATE PROCEDURE [dbo].[sp_GetAuditGALDALORByCategory]
    @CATEGORY NVARCHAR(50),
    @PERIOD NVARCHAR(6)
AS
BEGIN
    SET NOCOUNT ON
    SELECT ID, TRANSTAMP, USERID, OPERATION, PERIOD, CATEGORY, IP_ADD, [STATUS], LOG_MSG, CODE, FIELD_NAME, OLD_VALUE, NEW_VALUE
    FROM AUDITGMS
    WHERE (@CATEGORY IS NULL OR CATEGORY = @CATEGORY)
      AND (@PERIOD IS NULL OR PERIOD = @PERIOD)
    ORDER BY ID DESC
END
GO

-- OT_OTDATA (the SolraLor OT data: hours by OT rate in OT10_O_C..OT20_A_L, fixed-allowance counts in FIX1..FIX10)
-- gets the columns the SolraLor OT process reads from usp_OT_OTDATA_CRUD's rows (006 PayrollAdapter.OT
-- MapDataRowToOTData: ID, DEPT, SECT, NORAMT, REMARK and who made and changed the row).
ALTER TABLE [dbo].[OT_OTDATA] ADD [ID] INT IDENTITY(1,1) NOT NULL
GO
ALTER TABLE [dbo].[OT_OTDATA] ADD [DEPT] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[OT_OTDATA] ADD [SECT] NVARCHAR(255) NULL
GO
ALTER TABLE [dbo].[OT_OTDATA] ADD [NORAMT] DECIMAL(18, 2) NULL
GO
ALTER TABLE [dbo].[OT_OTDATA] ADD [REMARK] NVARCHAR(MAX) NULL
GO
ALTER TABLE [dbo].[OT_OTDATA] ADD [CreatedBy] NVARCHAR(50) NULL
GO
ALTER TABLE [dbo].[OT_OTDATA] ADD [CreatedDate] DATETIME NULL
GO
ALTER TABLE [dbo].[OT_OTDATA] ADD [ModifiedBy] NVARCHAR(50) NULL
GO
ALTER TABLE [dbo].[OT_OTDATA] ADD [ModifiedDate] DATETIME NULL
GO

-- usp_OT_OTDATA_CRUD, action GETBYPERIOD (006 PayrollAdapter.GetOTDataByPeriodSolraLor, the SolraLor OT process's
-- transfer, Customization/SolraLor/OTProcess): the period and cycle's OT data of the employees of @QueryString (the
-- page's AND ... conditions on EMPLOYEE), with the employee's name and the fixed-allowance codes and rates of the
-- current (active) OT setup (OTSETUP, saved by Customization/SolraLor/OTSetup) as FIX1_CODE/FIX1_RATE ..
-- FIX10_CODE/FIX10_RATE. Its other actions (UPSERT, GETBYID, GETBYEMPNOPERIOD, BATCHINSERT, BATCHUPDATE) are reached
-- only by the SolraLor OT data entry, whose page is not in the parts; they are not written.
CREATE PROCEDURE [dbo].[usp_OT_OTDATA_CRUD]
    @Action NVARCHAR(20),
    @PERIOD NVARCHAR(6) = NULL,
    @CYCLE NVARCHAR(10) = NULL,
    @QueryString NVARCHAR(MAX) = NULL
AS
BEGIN
    SET NOCOUNT ON
    IF @Action = 'GETBYPERIOD'
    BEGIN
        DECLARE @SQL NVARCHAR(MAX)
        SET @SQL = N'SELECT D.ID, D.EMP_NO, EMPLOYEE.EMP_NAME, D.PERIOD, D.CYCLE, D.[DATE], D.DEPT, D.SECT, '
            + N'D.OT10_O_C, D.OT10_O_L, D.OT15_O_C, D.OT15_O_L, D.OT20_O_C, D.OT20_O_L, D.OT10_A_C, D.OT10_A_L, D.OT15_A_C, D.OT15_A_L, D.OT20_A_C, D.OT20_A_L, '
            + N'D.FIX1, D.FIX2, D.FIX3, D.FIX4, D.FIX5, D.FIX6, D.FIX7, D.FIX8, D.FIX9, D.FIX10, '
            + N'S.FIX1 AS FIX1_CODE, S.RATE1 AS FIX1_RATE, S.FIX2 AS FIX2_CODE, S.RATE2 AS FIX2_RATE, S.FIX3 AS FIX3_CODE, S.RATE3 AS FIX3_RATE, '
            + N'S.FIX4 AS FIX4_CODE, S.RATE4 AS FIX4_RATE, S.FIX5 AS FIX5_CODE, S.RATE5 AS FIX5_RATE, S.FIX6 AS FIX6_CODE, S.RATE6 AS FIX6_RATE, '
            + N'S.FIX7 AS FIX7_CODE, S.RATE7 AS FIX7_RATE, S.FIX8 AS FIX8_CODE, S.RATE8 AS FIX8_RATE, S.FIX9 AS FIX9_CODE, S.RATE9 AS FIX9_RATE, '
            + N'S.FIX10 AS FIX10_CODE, S.RATE10 AS FIX10_RATE, '
            + N'D.NORAMT, D.ISACTIVE AS IsActive, D.CreatedBy, D.CreatedDate, D.ModifiedBy, D.ModifiedDate, D.REMARK '
            + N'FROM OT_OTDATA D INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = D.EMP_NO '
            + N'LEFT JOIN OTSETUP S ON S.OTSETUP_ID = (SELECT MAX(OTSETUP_ID) FROM OTSETUP WHERE IsActive = 1) '
            + N'WHERE D.PERIOD = @PERIOD AND D.CYCLE = @CYCLE AND EMPLOYEE.EMP_NO <> N'''' ' + ISNULL(@QueryString, N'') + N' ORDER BY D.ID'
        EXEC sp_executesql @SQL, N'@PERIOD NVARCHAR(6), @CYCLE NVARCHAR(10)', @PERIOD, @CYCLE
    END
END
GO

-- EMP_PROS: the career record columns of the LORREVEX customisation that its career load
-- (002 EmployeeProgressionDAL.LoadCareerDataByAutoID) and save (EmployeeProgressionDAL.Insert's insert) name and no
-- earlier db file adds: the computed amount of a promotion or transfer and whether the record counts for AWS.
ALTER TABLE [dbo].[EMP_PROS] ADD [COMPUTED_AMT] FLOAT NULL
GO
ALTER TABLE [dbo].[EMP_PROS] ADD [IS_AWS] NVARCHAR(1) NULL
GO
