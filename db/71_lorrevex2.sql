-- 71_lorrevex2.sql: what the LORREVEX HR movement pages reach.

-- LV_PROMOTE: the leave scheme an employee moves to on a promotion, re-designation or demotion, linked to its
-- LEV_BEF_SCHEME row (FK_LV). EmployeeBAL.TansferLORREVEX (LeavePromoteDAL.Insert) writes it when the new
-- employment type's leave scheme differs from the employee's; the leave import (ImportModuleDAL.INSERT_LEAVE_PROMOTE)
-- writes the same columns, and LeavePromoteDAL's updates set EFFECTIVE_DATE and LEAVE_SCHEME by EMPCODE or FK_LV.
CREATE TABLE [dbo].[LV_PROMOTE] (
    [ID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [EMPCODE] NVARCHAR(20) NULL,
    [LEAVE_SCHEME] NVARCHAR(20) NULL,
    [EFFECTIVE_DATE] DATETIME NULL,
    [FK_LV] INT NULL
)
GO
