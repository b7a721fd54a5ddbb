-- The auto-prompting reports (ReportFlex/AutoPromptingIndex, AutoPromptingDialogue; 019 Adapter/AutoPromptAdapter):
-- each user's prompt items, by report type (SVS service years, OTH other dates, FREE free fields), the date field
-- and table each looks at, whether it is on, the years (OPTIONS) and the months ahead (MONTHVALUE).
IF OBJECT_ID('dbo.PROMPT') IS NULL
CREATE TABLE [dbo].[PROMPT] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [USERID] NVARCHAR(20) NOT NULL,
    [RPTTYPE] NVARCHAR(10) NOT NULL,
    [REPCODE] NVARCHAR(10) NOT NULL,
    [REPDESC] NVARCHAR(200) NULL,
    [ENABLED] NVARCHAR(1) NULL,
    [FIELDNAME] NVARCHAR(50) NULL,
    [TABLENAME] NVARCHAR(50) NULL,
    [OPTIONS] INT NULL,
    [PRDMTH] INT NULL,
    [MONTHVALUE] INT NULL
)
GO
IF NOT EXISTS (SELECT 1 FROM PROMPT WHERE USERID = 'ADMIN')
INSERT INTO PROMPT (USERID, RPTTYPE, REPCODE, REPDESC, ENABLED, FIELDNAME, TABLENAME, OPTIONS, PRDMTH, MONTHVALUE) VALUES
('ADMIN', 'SVS', '01', '5 Years Service Award', '0', 'HIRED_DATE', 'EMPLOYEE', 5, 0, 0),
('ADMIN', 'SVS', '02', '10 Years Service Award', '0', 'HIRED_DATE', 'EMPLOYEE', 10, 0, 0),
('ADMIN', 'OTH', '01', 'Birthday', '0', 'DOB', 'EMPLOYEE', 0, 0, 0),
('ADMIN', 'OTH', '02', 'Contract Expiry', '0', 'EXPIRY_DATE', 'EMPLOYMT', 0, 0, 0),
('ADMIN', 'OTH', '03', 'Passport Expiry', '0', 'PASSPORT_EXPIRE_DATE', 'EMPLOYEE', 0, 0, 0),
('ADMIN', 'OTH', '04', 'Work Pass Expiry', '0', 'EMP_PASS_EXPIRY', 'EMPLOYEE', 0, 0, 0),
('ADMIN', 'OTH', '15', 'Enhanced Child Care Leave', '0', 'ECHILD_DATE', 'LEAV_TRX', 0, 0, 0),
('ADMIN', 'OTH', '16', 'Child Care Leave Taken', '0', 'dtTaken', 'EMP_LVTX', 0, 0, 0)
GO
-- AutoPromptingIndex reads the child-care item (15) as the Others grid's eleventh row: items 05 to 10 stand before it.
IF NOT EXISTS (SELECT 1 FROM PROMPT WHERE USERID = 'ADMIN' AND RPTTYPE = 'OTH' AND REPCODE = '05')
INSERT INTO PROMPT (USERID, RPTTYPE, REPCODE, REPDESC, ENABLED, FIELDNAME, TABLENAME, OPTIONS, PRDMTH, MONTHVALUE) VALUES
('ADMIN', 'OTH', '05', 'Confirmation Due', '0', 'CONFIRM_DUE_DATE', 'EMPLOYMT', 0, 0, 0), ('ADMIN', 'OTH', '06', 'Next Increment', '0', 'NEXT_INCR_DATE', 'EMP_PROS', 0, 0, 0),
('ADMIN', 'OTH', '07', 'Retirement', '0', 'RETIRE_AGE_DATE', 'EMPLOYEE', 0, 0, 0), ('ADMIN', 'OTH', '08', 'IC Expiry', '0', 'IC_EXPIRED_DATE', 'EMPLOYEE', 0, 0, 0),
('ADMIN', 'OTH', '09', 'Medical Check-up', '0', 'MED_CHECKUP_DATE', 'EMPLOYEE', 0, 0, 0), ('ADMIN', 'OTH', '10', 'Re-employment', '0', 'DATE_RE_EMPLOYMENT', 'EMPLOYEE', 0, 0, 0)
GO
-- The child-care leave item's entitlement of the month (AutoPromptAdapter's ECHILD_DATE load reads it as TXENTITLE).
IF COL_LENGTH('dbo.EMP_LVTX', 'TXENTITLE_1') IS NULL
ALTER TABLE [dbo].[EMP_LVTX] ADD [TXENTITLE_1] FLOAT NULL
GO
-- A date as the format's text (YYYY, MM, DD): the callers compare fnFormatDate(date, 'YYYYMM') with a period.
CREATE OR ALTER FUNCTION [dbo].[fnFormatDate] (@Date DATETIME, @Format NVARCHAR(32))
RETURNS NVARCHAR(32)
AS
BEGIN
    RETURN REPLACE(REPLACE(REPLACE(@Format, 'YYYY', CAST(YEAR(@Date) AS NVARCHAR(4))), 'MM', RIGHT('0' + CAST(MONTH(@Date) AS NVARCHAR(2)), 2)), 'DD', RIGHT('0' + CAST(DAY(@Date) AS NVARCHAR(2)), 2))
END
GO
