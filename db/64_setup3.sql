-- Setup and employee master pages, third part.

-- The employee master gives an employee the working hours per year and working days per week of his pay
-- group's PAYGROUPMASTER row (HOURWORKPERYEAR, DAYWORKPERWEEK: EMSDetails, EMSCalendar, ActivateEmployee, the
-- career page's pay group change). The seeded employees were inserted without them, so the older pay item page
-- (PayrollSetup/ePayroll.aspx), whose hourly rate parses the employee's HRS_WORK_PERYEAR, failed on them
-- (FormatException in GetHourlyRate). They take their pay group's values here.
UPDATE [dbo].[EMPLOYEE]
SET [HRS_WORK_PERYEAR] = (SELECT MAX(P.[HourWorkPerYear]) FROM [dbo].[PAYGROUPMASTER] P WHERE P.[PayGroup] = [EMPLOYEE].[PAY_GROUP])
WHERE [HRS_WORK_PERYEAR] IS NULL AND [PAY_GROUP] IS NOT NULL
GO
UPDATE [dbo].[EMPLOYEE]
SET [DAY_WORK_PERWEEK] = (SELECT MAX(P.[DayWorkPerWeek]) FROM [dbo].[PAYGROUPMASTER] P WHERE P.[PayGroup] = [EMPLOYEE].[PAY_GROUP])
WHERE [DAY_WORK_PERWEEK] IS NULL AND [PAY_GROUP] IS NOT NULL
GO
