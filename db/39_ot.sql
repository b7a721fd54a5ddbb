-- Overtime setup of the OT pages (006 PayrollAdapter.OT.cs: UpsertOTSetup, GetCurrentOTSetup, GetOTSetupByID,
-- GetAllOTSetup): the pay codes (FIX1..FIX10) the OT hours are paid to, each with its rate, the split, cash and
-- midnight rates; the current setup is the latest active one, its codes described by the year's codes (YRCODE).
CREATE TABLE [dbo].[OTSETUP] (
    [OTSETUP_ID] INT IDENTITY(1,1) NOT NULL,
    [FIX1] NVARCHAR(50) NULL,
    [RATE1] DECIMAL(18, 4) NULL,
    [FIX2] NVARCHAR(50) NULL,
    [RATE2] DECIMAL(18, 4) NULL,
    [FIX3] NVARCHAR(50) NULL,
    [RATE3] DECIMAL(18, 4) NULL,
    [FIX4] NVARCHAR(50) NULL,
    [RATE4] DECIMAL(18, 4) NULL,
    [FIX5] NVARCHAR(50) NULL,
    [RATE5] DECIMAL(18, 4) NULL,
    [FIX6] NVARCHAR(50) NULL,
    [RATE6] DECIMAL(18, 4) NULL,
    [FIX7] NVARCHAR(50) NULL,
    [RATE7] DECIMAL(18, 4) NULL,
    [FIX8] NVARCHAR(50) NULL,
    [RATE8] DECIMAL(18, 4) NULL,
    [FIX9] NVARCHAR(50) NULL,
    [RATE9] DECIMAL(18, 4) NULL,
    [FIX10] NVARCHAR(50) NULL,
    [RATE10] DECIMAL(18, 4) NULL,
    [SPLIT] DECIMAL(18, 4) NULL,
    [CASH] DECIMAL(18, 4) NULL,
    [MIDNIGHT] DECIMAL(18, 4) NULL,
    [IsActive] BIT NOT NULL DEFAULT 1,
    [CreatedBy] NVARCHAR(50) NULL,
    [CreatedDate] DATETIME NULL,
    [ModifiedBy] NVARCHAR(50) NULL,
    [ModifiedDate] DATETIME NULL
)
GO

-- sp_OTSETUP_Upsert: a new setup (no @OTSETUP_ID) or the changes to one.
CREATE PROCEDURE [dbo].[sp_OTSETUP_Upsert]
    @OTSETUP_ID INT = NULL,
    @FIX1 NVARCHAR(50) = NULL,
    @RATE1 DECIMAL(18, 4) = 0,
    @FIX2 NVARCHAR(50) = NULL,
    @RATE2 DECIMAL(18, 4) = 0,
    @FIX3 NVARCHAR(50) = NULL,
    @RATE3 DECIMAL(18, 4) = 0,
    @FIX4 NVARCHAR(50) = NULL,
    @RATE4 DECIMAL(18, 4) = 0,
    @FIX5 NVARCHAR(50) = NULL,
    @RATE5 DECIMAL(18, 4) = 0,
    @FIX6 NVARCHAR(50) = NULL,
    @RATE6 DECIMAL(18, 4) = 0,
    @FIX7 NVARCHAR(50) = NULL,
    @RATE7 DECIMAL(18, 4) = 0,
    @FIX8 NVARCHAR(50) = NULL,
    @RATE8 DECIMAL(18, 4) = 0,
    @FIX9 NVARCHAR(50) = NULL,
    @RATE9 DECIMAL(18, 4) = 0,
    @FIX10 NVARCHAR(50) = NULL,
    @RATE10 DECIMAL(18, 4) = 0,
    @SPLIT DECIMAL(18, 4) = 0,
    @CASH DECIMAL(18, 4) = 0,
    @MIDNIGHT DECIMAL(18, 4) = 0,
    @ModifiedBy NVARCHAR(50) = NULL
AS
BEGIN
    SET NOCOUNT ON
    IF @OTSETUP_ID IS NULL
        INSERT INTO OTSETUP ([FIX1], [RATE1], [FIX2], [RATE2], [FIX3], [RATE3], [FIX4], [RATE4], [FIX5], [RATE5], [FIX6], [RATE6], [FIX7], [RATE7], [FIX8], [RATE8], [FIX9], [RATE9], [FIX10], [RATE10], [SPLIT], [CASH], [MIDNIGHT], [IsActive], [CreatedBy], [CreatedDate], [ModifiedBy], [ModifiedDate])
        VALUES (@FIX1, @RATE1, @FIX2, @RATE2, @FIX3, @RATE3, @FIX4, @RATE4, @FIX5, @RATE5, @FIX6, @RATE6, @FIX7, @RATE7, @FIX8, @RATE8, @FIX9, @RATE9, @FIX10, @RATE10, @SPLIT, @CASH, @MIDNIGHT, 1, @ModifiedBy, GETDATE(), @ModifiedBy, GETDATE())
    ELSE
        UPDATE OTSETUP SET [FIX1] = @FIX1, [RATE1] = @RATE1, [FIX2] = @FIX2, [RATE2] = @RATE2, [FIX3] = @FIX3, [RATE3] = @RATE3, [FIX4] = @FIX4, [RATE4] = @RATE4, [FIX5] = @FIX5, [RATE5] = @RATE5, [FIX6] = @FIX6, [RATE6] = @RATE6, [FIX7] = @FIX7, [RATE7] = @RATE7, [FIX8] = @FIX8, [RATE8] = @RATE8, [FIX9] = @FIX9, [RATE9] = @RATE9, [FIX10] = @FIX10, [RATE10] = @RATE10, [SPLIT] = @SPLIT, [CASH] = @CASH, [MIDNIGHT] = @MIDNIGHT,
            [ModifiedBy] = @ModifiedBy, [ModifiedDate] = GETDATE()
        WHERE OTSETUP_ID = @OTSETUP_ID
END
GO

-- sp_OTSETUP_GetCurrent: the latest active setup, its codes described for the year.
CREATE PROCEDURE [dbo].[sp_OTSETUP_GetCurrent]
    @Year INT
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 1 S.*,
        (SELECT TOP 1 Y.[DESC] FROM YRCODE Y WHERE Y.YRCODE = CAST(@Year AS NVARCHAR(4)) AND Y.CODE = S.FIX1) AS FIX1_DESC,
        (SELECT TOP 1 Y.[DESC] FROM YRCODE Y WHERE Y.YRCODE = CAST(@Year AS NVARCHAR(4)) AND Y.CODE = S.FIX2) AS FIX2_DESC,
        (SELECT TOP 1 Y.[DESC] FROM YRCODE Y WHERE Y.YRCODE = CAST(@Year AS NVARCHAR(4)) AND Y.CODE = S.FIX3) AS FIX3_DESC,
        (SELECT TOP 1 Y.[DESC] FROM YRCODE Y WHERE Y.YRCODE = CAST(@Year AS NVARCHAR(4)) AND Y.CODE = S.FIX4) AS FIX4_DESC,
        (SELECT TOP 1 Y.[DESC] FROM YRCODE Y WHERE Y.YRCODE = CAST(@Year AS NVARCHAR(4)) AND Y.CODE = S.FIX5) AS FIX5_DESC,
        (SELECT TOP 1 Y.[DESC] FROM YRCODE Y WHERE Y.YRCODE = CAST(@Year AS NVARCHAR(4)) AND Y.CODE = S.FIX6) AS FIX6_DESC,
        (SELECT TOP 1 Y.[DESC] FROM YRCODE Y WHERE Y.YRCODE = CAST(@Year AS NVARCHAR(4)) AND Y.CODE = S.FIX7) AS FIX7_DESC,
        (SELECT TOP 1 Y.[DESC] FROM YRCODE Y WHERE Y.YRCODE = CAST(@Year AS NVARCHAR(4)) AND Y.CODE = S.FIX8) AS FIX8_DESC,
        (SELECT TOP 1 Y.[DESC] FROM YRCODE Y WHERE Y.YRCODE = CAST(@Year AS NVARCHAR(4)) AND Y.CODE = S.FIX9) AS FIX9_DESC,
        (SELECT TOP 1 Y.[DESC] FROM YRCODE Y WHERE Y.YRCODE = CAST(@Year AS NVARCHAR(4)) AND Y.CODE = S.FIX10) AS FIX10_DESC
    FROM OTSETUP S
    WHERE S.IsActive = 1
    ORDER BY S.OTSETUP_ID DESC
END
GO

-- OTDATA: the OT hours entered on the OT data entry page (Customization/EllevexInternal/OverTimeDataEntry; 006
-- PayrollAdapter.OT.cs and .Web.cs), by batch, period and cycle: each row an employee's dates, times, department,
-- section and hours at the setup's pay codes (FIX1..FIX10).
CREATE TABLE [dbo].[OTDATA] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [PERIOD] NVARCHAR(6) NULL,
    [CYCLE] NVARCHAR(10) NULL,
    [START_DATE] DATETIME NULL,
    [END_DATE] DATETIME NULL,
    [TIMEIN] TIME NULL,
    [TIMEOUT] TIME NULL,
    [DEPT] NVARCHAR(255) NULL,
    [SECTION] NVARCHAR(255) NULL,
    [FIX1_FREQ] DECIMAL(18, 2) NULL,
    [FIX2_FREQ] DECIMAL(18, 2) NULL,
    [FIX3_FREQ] DECIMAL(18, 2) NULL,
    [FIX4_FREQ] DECIMAL(18, 2) NULL,
    [FIX5_FREQ] DECIMAL(18, 2) NULL,
    [FIX6_FREQ] DECIMAL(18, 2) NULL,
    [FIX7_FREQ] DECIMAL(18, 2) NULL,
    [FIX8_FREQ] DECIMAL(18, 2) NULL,
    [FIX9_FREQ] DECIMAL(18, 2) NULL,
    [FIX10_FREQ] DECIMAL(18, 2) NULL,
    [REMARK] NVARCHAR(MAX) NULL,
    [BATCHNO] NVARCHAR(50) NULL
)
GO

-- OTDataTableType: the rows the batch insert and update send (BatchInsertOtData, BatchUpdateOTData), in their order.
CREATE TYPE [dbo].[OTDataTableType] AS TABLE (
    [ID] INT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [PERIOD] NVARCHAR(6) NULL,
    [CYCLE] NVARCHAR(10) NULL,
    [START_DATE] DATETIME NULL,
    [END_DATE] DATETIME NULL,
    [TIMEIN] TIME NULL,
    [TIMEOUT] TIME NULL,
    [DEPT] NVARCHAR(255) NULL,
    [SECTION] NVARCHAR(255) NULL,
    [FIX1_FREQ] DECIMAL(18, 2) NULL,
    [FIX2_FREQ] DECIMAL(18, 2) NULL,
    [FIX3_FREQ] DECIMAL(18, 2) NULL,
    [FIX4_FREQ] DECIMAL(18, 2) NULL,
    [FIX5_FREQ] DECIMAL(18, 2) NULL,
    [FIX6_FREQ] DECIMAL(18, 2) NULL,
    [FIX7_FREQ] DECIMAL(18, 2) NULL,
    [FIX8_FREQ] DECIMAL(18, 2) NULL,
    [FIX9_FREQ] DECIMAL(18, 2) NULL,
    [FIX10_FREQ] DECIMAL(18, 2) NULL,
    [REMARK] NVARCHAR(MAX) NULL,
    [BATCHNO] NVARCHAR(50) NULL
)
GO

-- usp_OTDATA_CRUD: the OT data entry's rows by @Action: INSERT one (its ID in @NewID), BATCHINSERT / BATCHUPDATE the
-- rows of @OTDataTable (by ID), GETBYID, GETBYPERIOD (a batch's rows of the period and cycle for the employees of
-- @QueryString, the page's AND ... conditions, with the name and the period's hours of OTPERIOD as OT1..OT7 and
-- NORMAL), DELETE one, DELETEBYBATCH; @RowsAffected the rows changed.
CREATE PROCEDURE [dbo].[usp_OTDATA_CRUD]
    @Action NVARCHAR(20),
    @ID INT = NULL,
    @EMP_NO NVARCHAR(255) = NULL,
    @PERIOD NVARCHAR(6) = NULL,
    @CYCLE NVARCHAR(10) = NULL,
    @START_DATE DATETIME = NULL,
    @END_DATE DATETIME = NULL,
    @TIMEIN TIME = NULL,
    @TIMEOUT TIME = NULL,
    @DEPT NVARCHAR(255) = NULL,
    @SECTION NVARCHAR(255) = NULL,
    @FIX1_FREQ DECIMAL(18, 2) = NULL,
    @FIX2_FREQ DECIMAL(18, 2) = NULL,
    @FIX3_FREQ DECIMAL(18, 2) = NULL,
    @FIX4_FREQ DECIMAL(18, 2) = NULL,
    @FIX5_FREQ DECIMAL(18, 2) = NULL,
    @FIX6_FREQ DECIMAL(18, 2) = NULL,
    @FIX7_FREQ DECIMAL(18, 2) = NULL,
    @FIX8_FREQ DECIMAL(18, 2) = NULL,
    @FIX9_FREQ DECIMAL(18, 2) = NULL,
    @FIX10_FREQ DECIMAL(18, 2) = NULL,
    @REMARK NVARCHAR(MAX) = NULL,
    @BATCHNO NVARCHAR(50) = NULL,
    @QueryString NVARCHAR(MAX) = N'',
    @OTDataTable [dbo].[OTDataTableType] READONLY,
    @NewID INT = NULL OUTPUT,
    @RowsAffected INT = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    IF @Action = 'INSERT'
    BEGIN
        INSERT INTO OTDATA ([EMP_NO], [PERIOD], [CYCLE], [START_DATE], [END_DATE], [TIMEIN], [TIMEOUT], [DEPT], [SECTION], [FIX1_FREQ], [FIX2_FREQ], [FIX3_FREQ], [FIX4_FREQ], [FIX5_FREQ], [FIX6_FREQ], [FIX7_FREQ], [FIX8_FREQ], [FIX9_FREQ], [FIX10_FREQ], [REMARK], [BATCHNO])
        VALUES (@EMP_NO, @PERIOD, @CYCLE, @START_DATE, @END_DATE, @TIMEIN, @TIMEOUT, @DEPT, @SECTION, @FIX1_FREQ, @FIX2_FREQ, @FIX3_FREQ, @FIX4_FREQ, @FIX5_FREQ, @FIX6_FREQ, @FIX7_FREQ, @FIX8_FREQ, @FIX9_FREQ, @FIX10_FREQ, @REMARK, @BATCHNO)
        SET @NewID = SCOPE_IDENTITY()
        SET @RowsAffected = 1
    END
    ELSE IF @Action = 'BATCHINSERT'
    BEGIN
        INSERT INTO OTDATA ([EMP_NO], [PERIOD], [CYCLE], [START_DATE], [END_DATE], [TIMEIN], [TIMEOUT], [DEPT], [SECTION], [FIX1_FREQ], [FIX2_FREQ], [FIX3_FREQ], [FIX4_FREQ], [FIX5_FREQ], [FIX6_FREQ], [FIX7_FREQ], [FIX8_FREQ], [FIX9_FREQ], [FIX10_FREQ], [REMARK], [BATCHNO])
        SELECT [EMP_NO], [PERIOD], [CYCLE], [START_DATE], [END_DATE], [TIMEIN], [TIMEOUT], [DEPT], [SECTION], [FIX1_FREQ], [FIX2_FREQ], [FIX3_FREQ], [FIX4_FREQ], [FIX5_FREQ], [FIX6_FREQ], [FIX7_FREQ], [FIX8_FREQ], [FIX9_FREQ], [FIX10_FREQ], [REMARK], [BATCHNO]
        FROM @OTDataTable
        SET @RowsAffected = @@ROWCOUNT
    END
    ELSE IF @Action = 'BATCHUPDATE'
    BEGIN
        UPDATE O SET [EMP_NO] = T.[EMP_NO], [PERIOD] = T.[PERIOD], [CYCLE] = T.[CYCLE], [START_DATE] = T.[START_DATE], [END_DATE] = T.[END_DATE], [TIMEIN] = T.[TIMEIN], [TIMEOUT] = T.[TIMEOUT], [DEPT] = T.[DEPT], [SECTION] = T.[SECTION],
            [FIX1_FREQ] = T.[FIX1_FREQ], [FIX2_FREQ] = T.[FIX2_FREQ], [FIX3_FREQ] = T.[FIX3_FREQ], [FIX4_FREQ] = T.[FIX4_FREQ], [FIX5_FREQ] = T.[FIX5_FREQ], [FIX6_FREQ] = T.[FIX6_FREQ], [FIX7_FREQ] = T.[FIX7_FREQ], [FIX8_FREQ] = T.[FIX8_FREQ], [FIX9_FREQ] = T.[FIX9_FREQ], [FIX10_FREQ] = T.[FIX10_FREQ],
            [REMARK] = T.[REMARK], [BATCHNO] = T.[BATCHNO]
        FROM OTDATA O INNER JOIN @OTDataTable T ON T.[ID] = O.[ID]
        SET @RowsAffected = @@ROWCOUNT
    END
    ELSE IF @Action = 'GETBYID'
        SELECT * FROM OTDATA WHERE [ID] = @ID
    ELSE IF @Action = 'GETBYPERIOD'
    BEGIN
        DECLARE @SQL NVARCHAR(MAX)
        SET @SQL = N'SELECT D.*, EMPLOYEE.EMP_NAME, o.OT1, o.OT2, o.OT3, o.OT4, o.OT5, o.OT6, o.OT7, o.NORMAL '
            + N'FROM OTDATA D INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = D.EMP_NO LEFT JOIN OTPERIOD o ON o.EMPCODE = D.EMP_NO AND o.PERIOD = D.PERIOD '
            + N'WHERE D.BATCHNO = @BATCHNO AND D.PERIOD = @PERIOD AND D.CYCLE = @CYCLE AND EMPLOYEE.EMP_NO <> N'''' ' + ISNULL(@QueryString, N'') + N' ORDER BY D.ID'
        EXEC sp_executesql @SQL, N'@BATCHNO NVARCHAR(50), @PERIOD NVARCHAR(6), @CYCLE NVARCHAR(10)', @BATCHNO, @PERIOD, @CYCLE
    END
    ELSE IF @Action = 'DELETE'
    BEGIN
        DELETE FROM OTDATA WHERE [ID] = @ID
        SET @RowsAffected = @@ROWCOUNT
    END
    ELSE IF @Action = 'DELETEBYBATCH'
    BEGIN
        DELETE FROM OTDATA WHERE [BATCHNO] = @BATCHNO
        SET @RowsAffected = @@ROWCOUNT
    END
END
GO

-- usp_OTDATA_CopyBatch: the OT data entry's batch copy (OverTimeDataEntry.ProcessFormData "Copy", 006
-- PayrollAdapter.CopyBatchData): the rows of one batch, period and cycle copied under the new batch number, period
-- and cycle; @RowsCopied the rows copied.
CREATE PROCEDURE [dbo].[usp_OTDATA_CopyBatch]
    @ExistingBatchNo NVARCHAR(50),
    @ExistingPeriod NVARCHAR(6),
    @ExistingCycle NVARCHAR(10),
    @NewBatchNo NVARCHAR(50),
    @NewPeriod NVARCHAR(6),
    @NewCycle NVARCHAR(10),
    @RowsCopied INT = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO OTDATA ([EMP_NO], [PERIOD], [CYCLE], [START_DATE], [END_DATE], [TIMEIN], [TIMEOUT], [DEPT], [SECTION], [FIX1_FREQ], [FIX2_FREQ], [FIX3_FREQ], [FIX4_FREQ], [FIX5_FREQ], [FIX6_FREQ], [FIX7_FREQ], [FIX8_FREQ], [FIX9_FREQ], [FIX10_FREQ], [REMARK], [BATCHNO])
    SELECT [EMP_NO], @NewPeriod, @NewCycle, [START_DATE], [END_DATE], [TIMEIN], [TIMEOUT], [DEPT], [SECTION], [FIX1_FREQ], [FIX2_FREQ], [FIX3_FREQ], [FIX4_FREQ], [FIX5_FREQ], [FIX6_FREQ], [FIX7_FREQ], [FIX8_FREQ], [FIX9_FREQ], [FIX10_FREQ], [REMARK], @NewBatchNo
    FROM OTDATA
    WHERE [BATCHNO] = @ExistingBatchNo AND [PERIOD] = @ExistingPeriod AND [CYCLE] = @ExistingCycle
    ORDER BY [ID]
    SET @RowsCopied = @@ROWCOUNT
END
GO

-- usp_OTDATA_RenameBatch: the OT data entry's batch rename (ProcessFormData "Rename", PayrollAdapter.RenameBatchData):
-- the rows of one batch, period and cycle take the new batch number; @RowsAffected the rows renamed.
CREATE PROCEDURE [dbo].[usp_OTDATA_RenameBatch]
    @ExistingBatchNo NVARCHAR(50),
    @ExistingPeriod NVARCHAR(6),
    @ExistingCycle NVARCHAR(10),
    @NewBatchNo NVARCHAR(50),
    @RowsAffected INT = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    UPDATE OTDATA SET [BATCHNO] = @NewBatchNo
    WHERE [BATCHNO] = @ExistingBatchNo AND [PERIOD] = @ExistingPeriod AND [CYCLE] = @ExistingCycle
    SET @RowsAffected = @@ROWCOUNT
END
GO

-- usp_OTDATA_GetEmployeeHoursSummary: the OT data entry's summary (GetSummary, PayrollAdapter.GetEmployeeHoursSummary):
-- a batch's hours of the period and cycle summed by employee at FIX1..FIX7, with their total, for the employees of
-- @QueryString (the page's AND ... conditions).
CREATE PROCEDURE [dbo].[usp_OTDATA_GetEmployeeHoursSummary]
    @Period NVARCHAR(6),
    @BatchNo NVARCHAR(50),
    @Cycle NVARCHAR(10),
    @QueryString NVARCHAR(MAX) = N''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @SQL NVARCHAR(MAX)
    SET @SQL = N'SELECT D.EMP_NO, EMPLOYEE.EMP_NAME, '
        + N'ISNULL(SUM(D.FIX1_FREQ), 0) AS FIX1_FREQ, ISNULL(SUM(D.FIX2_FREQ), 0) AS FIX2_FREQ, ISNULL(SUM(D.FIX3_FREQ), 0) AS FIX3_FREQ, '
        + N'ISNULL(SUM(D.FIX4_FREQ), 0) AS FIX4_FREQ, ISNULL(SUM(D.FIX5_FREQ), 0) AS FIX5_FREQ, ISNULL(SUM(D.FIX6_FREQ), 0) AS FIX6_FREQ, '
        + N'ISNULL(SUM(D.FIX7_FREQ), 0) AS FIX7_FREQ, '
        + N'ISNULL(SUM(ISNULL(D.FIX1_FREQ, 0) + ISNULL(D.FIX2_FREQ, 0) + ISNULL(D.FIX3_FREQ, 0) + ISNULL(D.FIX4_FREQ, 0) + ISNULL(D.FIX5_FREQ, 0) + ISNULL(D.FIX6_FREQ, 0) + ISNULL(D.FIX7_FREQ, 0)), 0) AS TOTAL_FREQ '
        + N'FROM OTDATA D INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = D.EMP_NO '
        + N'WHERE D.BATCHNO = @BatchNo AND D.PERIOD = @Period AND D.CYCLE = @Cycle AND EMPLOYEE.EMP_NO <> N'''' ' + ISNULL(@QueryString, N'')
        + N' GROUP BY D.EMP_NO, EMPLOYEE.EMP_NAME ORDER BY D.EMP_NO'
    EXEC sp_executesql @SQL, N'@BatchNo NVARCHAR(50), @Period NVARCHAR(6), @Cycle NVARCHAR(10)', @BatchNo, @Period, @Cycle
END
GO
