-- The employee master's career page (PayrollSetup/N_Career.aspx, class EMSCareer) and the procedures its save
-- reaches.

-- A career record's key (EMP_PROS.CAREERID) is given by the database: the code inserts the record without it
-- (EmployeeAdapter.InsertCareerProgression, EmployeeProgressionDAL's insert reads SCOPE_IDENTITY()) and then keys
-- the page's list, its selection and its updates by it.
ALTER TABLE [dbo].[EMP_PROS] DROP COLUMN [CAREERID]
GO
ALTER TABLE [dbo].[EMP_PROS] ADD [CAREERID] INT IDENTITY(1,1) NOT NULL
GO

-- EmployeeServer_C (EmployeeAdapter.CreateEmpServ, after a career record is saved for a period that has no service
-- record yet): the employee's monthly service records (EMPSERV) for @MonthNum months from January of @Year, each
-- from his latest career record (EMP_PROS) paid by the month's end, with his status (TD once terminated) and hire
-- date; the month's earlier record is replaced. @PayGroup and @LastUpdated (the report date) are not stored: EMPSERV
-- has no column for them.
CREATE PROCEDURE [dbo].[EmployeeServer_C]
    @EmpNo NVARCHAR(255),
    @Year NVARCHAR(4),
    @PayGroup NVARCHAR(255),
    @MonthNum INT,
    @LastUpdated DATETIME
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @I INT = 0
    DECLARE @PERIOD NVARCHAR(6)
    DECLARE @FIRSTDAY DATETIME
    DECLARE @LASTDAY DATETIME
    WHILE @I < @MonthNum
    BEGIN
        SET @FIRSTDAY = DATEADD(month, @I, CAST(@Year + '0101' AS DATETIME))
        SET @LASTDAY = DATEADD(day, -1, DATEADD(month, 1, @FIRSTDAY))
        SET @PERIOD = CAST(YEAR(@FIRSTDAY) AS NVARCHAR(4)) + RIGHT('0' + CAST(MONTH(@FIRSTDAY) AS VARCHAR(2)), 2)
        DELETE FROM EMPSERV WHERE EMP_NO = @EmpNo AND PERIOD = @PERIOD
        INSERT INTO EMPSERV (EMP_NO, PERIOD, NEW_SALARY, OLD_SALARY, INCREMENT_SALARY, EFFECTIVE_DATE, PAYMENT_DATE, COST_CENTRE,
            SECTION, CATEGORY, DIVISION, DEPARTMENT, OCCUPATION, COMPANY, GROSS_WAGE, GRADE, JOB_GRADE, CODE,
            EMP_STATUS, RESIGN_CREATION_DATE, NEWHIRE_CREATION_DATE)
        SELECT TOP 1 E.EMP_NO, @PERIOD, P.NEW_SALARY, P.OLD_SALARY, P.INCREMENT_AMT, P.PROGRESSION_DATE, P.PAY_EFFECTIVE_DATE,
            P.COST_CENTRE, P.SECTION, P.CATEGORY, P.DIVISION, P.DEPARTMENT, P.OCCUPATION, P.COMPANYCODE, P.GROSS_WAGE, P.GRADE,
            P.JOBGRADE, P.CODE,
            CASE WHEN E.TERMINATION_DATE IS NOT NULL AND E.TERMINATION_DATE <= @LASTDAY THEN 'TD' ELSE 'AC' END,
            CASE WHEN E.TERMINATION_DATE IS NOT NULL AND E.TERMINATION_DATE <= @LASTDAY THEN E.TERMINATION_DATE ELSE NULL END,
            ISNULL(E.ORI_HIRED_DATE, E.HIRED_DATE)
        FROM EMPLOYEE E INNER JOIN EMP_PROS P ON P.EMP_NO = E.EMP_NO
        WHERE E.EMP_NO = @EmpNo AND P.PAY_EFFECTIVE_DATE <= @LASTDAY
        ORDER BY P.PAY_EFFECTIVE_DATE DESC, P.CAREERID DESC
        SET @I = @I + 1
    END
END
GO

-- EmployeeServer_U (EmployeeAdapter.UpdateEmpServ, the career page's UpdateEmpServTrigger, which replays the
-- employee's career records oldest first): the service records (EMPSERV) from the record's period @Period on take
-- its progression code, salaries, dates and codes; a join, rejoin or leaving code stamps @LastUpdated (the record's
-- creation date) on its own period as the new-hire, rejoin or resignation creation date. @EmpStatus (the page sends
-- '0') is not a status: the records keep theirs.
CREATE PROCEDURE [dbo].[EmployeeServer_U]
    @EmpNo NVARCHAR(255),
    @Period NVARCHAR(6),
    @Code NVARCHAR(255),
    @EmpStatus NVARCHAR(255),
    @NewSalary FLOAT,
    @OldSalary FLOAT,
    @IncrementSalary FLOAT,
    @EffectiveDate DATETIME,
    @PaymentDate DATETIME,
    @CostCentre NVARCHAR(255),
    @Category NVARCHAR(255),
    @Department NVARCHAR(255),
    @Company NVARCHAR(255),
    @Occupation NVARCHAR(255),
    @Section NVARCHAR(255),
    @Division NVARCHAR(255),
    @GrossWage FLOAT,
    @Grade NVARCHAR(255),
    @JobGrade NVARCHAR(255),
    @LastUpdated DATETIME
AS
BEGIN
    SET NOCOUNT ON
    UPDATE EMPSERV SET CODE = @Code, NEW_SALARY = @NewSalary, OLD_SALARY = @OldSalary, INCREMENT_SALARY = @IncrementSalary,
        EFFECTIVE_DATE = @EffectiveDate, PAYMENT_DATE = @PaymentDate, COST_CENTRE = @CostCentre, CATEGORY = @Category,
        DEPARTMENT = @Department, COMPANY = @Company, OCCUPATION = @Occupation, SECTION = @Section, DIVISION = @Division,
        GROSS_WAGE = @GrossWage, GRADE = @Grade, JOB_GRADE = @JobGrade
    WHERE EMP_NO = @EmpNo AND PERIOD >= @Period

    UPDATE EMPSERV SET NEWHIRE_CREATION_DATE = @LastUpdated
    WHERE EMP_NO = @EmpNo AND PERIOD = @Period AND @Code IN ('FJOIN', 'FSTART')

    UPDATE EMPSERV SET REJOIN_CREATION_DATE = @LastUpdated
    WHERE EMP_NO = @EmpNo AND PERIOD = @Period AND @Code IN ('REJOIN', 'REHIRED', 'REHIRE')

    UPDATE EMPSERV SET RESIGN_CREATION_DATE = @LastUpdated
    WHERE EMP_NO = @EmpNo AND PERIOD = @Period AND @Code IN ('RESIGNED', 'TERMINATED', 'PURGE')
END
GO
