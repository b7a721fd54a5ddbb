-- The pay run, pay entry and utility pages of 019 (src/Payroll, Utility, ...): the seed rows and the pieces
-- of the database their jobs reach.

-- The period locks of the company DEMO in Singapore for the seed's pay year, each open, as a company's setup
-- makes them (InsertLockPeriods): the period lock page (Payroll/lockperiod) lists and sets them.
EXEC [dbo].[InsertLockPeriods] N'DEMO', N'SINGAPORE', N'2026'
GO

-- V_REPORT: each employee's record of a pay period (EMPSERV) with the employee's name, as the EMS approval
-- pages' audit detail (AuditDAL.GetAuditDetail) reads it: name, department and occupation of the period.
CREATE VIEW [dbo].[V_REPORT] AS
SELECT EMPSERV.EMP_NO, EMPLOYEE.EMP_NAME, EMPSERV.PERIOD, EMPSERV.DEPARTMENT AS DEPARTMENT_CODE, EMPSERV.OCCUPATION AS OCCUPATION_CODE
FROM EMPSERV INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO
GO

-- AuditDtl_LORREVEX: the approval state of an employee's EMS change (its audit time), with the approver's remarks.
CREATE TABLE [dbo].[AuditDtl_LORREVEX] (
    [DATECREATED] DATETIME NULL,
    [EMP_NO] NVARCHAR(255) NULL,
    [STATUS] NVARCHAR(10) NULL,
    [REMARKS] NVARCHAR(MAX) NULL
)
GO
