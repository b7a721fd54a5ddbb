-- The employee master's exit record page (PayrollSetup/N_EMSExitRecord.aspx, class EMSExitRecord) and the
-- procedures its save reaches.

-- The termination record's remark and withdrawal reason (EMSExitRecord.SaveTerminationRecord writes REMARK and
-- REASON with the other TERMINATION columns, getOneTermination reads them back).
ALTER TABLE [dbo].[TERMINATION] ADD [REMARK] NVARCHAR(1000) NULL
GO
ALTER TABLE [dbo].[TERMINATION] ADD [REASON] NVARCHAR(1000) NULL
GO

-- The exit interviews of an employee (EmployeeAdapter.InsertInterview/UpdateInterview/GetAllInterview, the exit
-- record page's interview view), newest ID first.
CREATE TABLE [dbo].[INTERVIEW_TERMINATE] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [INTERVIEW_DATE] DATETIME NULL,
    [INTERVIEW_BY] NVARCHAR(255) NULL,
    [INTERVIEW_REASON_LEAVE] NVARCHAR(1000) NULL,
    [INTERVEW_REMARK] NVARCHAR(1000) NULL,
    [ATTACH_FILE] NVARCHAR(500) NULL,
    [ATTACH_REMARK] NVARCHAR(1000) NULL
)
GO

-- SP_REUPDATE_EMP_STATUS_EMPSERV_TBL_EMPLOYEE (EMSGlobal.GenerateTerReJoinRecord, after an employee's resignation
-- is recorded or its date changed): the employee's monthly service rows (EMPSERV) take his status again from the
-- resignation's period @PERIOD (yyyyMM): RE resigned in that period (with @RESIGN_DATE as the resignation's
-- creation date), TD terminated in the periods after it; a period before it that an earlier resignation date had
-- marked RE or TD is active (AC) again.
CREATE PROCEDURE [dbo].[SP_REUPDATE_EMP_STATUS_EMPSERV_TBL_EMPLOYEE]
    @EMP_NO NVARCHAR(255),
    @PERIOD NVARCHAR(6),
    @RESIGN_DATE DATETIME
AS
BEGIN
    UPDATE EMPSERV SET EMP_STATUS = 'AC', RESIGN_CREATION_DATE = NULL
    WHERE EMP_NO = @EMP_NO AND PERIOD < @PERIOD AND EMP_STATUS IN ('RE', 'TD')

    UPDATE EMPSERV SET EMP_STATUS = 'RE', RESIGN_CREATION_DATE = @RESIGN_DATE
    WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD

    UPDATE EMPSERV SET EMP_STATUS = 'TD'
    WHERE EMP_NO = @EMP_NO AND PERIOD > @PERIOD
END
GO
