-- SP_UPDATE_AGE (EmployeeAdapter.UpdateEmployeeAge; the older employee master PayrollSetup/EMSDetails saves it when the
-- birth date changes): the employee's age in his service record of the period, in years counted by months as
-- EmployeeBAL.UpdateEmployeeAge counts it ((period's month index - birth month index + 1) / 12).
CREATE OR ALTER PROCEDURE [dbo].[SP_UPDATE_AGE]
    @EMP_NO NVARCHAR(50),
    @PERIOD NVARCHAR(6)
AS
BEGIN
    UPDATE EMPSERV SET AGE = (SELECT (CAST(LEFT(@PERIOD, 4) AS INT) * 12 + CAST(RIGHT(@PERIOD, 2) AS INT) - (YEAR(E.DOB) * 12 + MONTH(E.DOB)) + 1) / 12.0
        FROM EMPLOYEE E WHERE E.EMP_NO = @EMP_NO)
    WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD
END
GO
