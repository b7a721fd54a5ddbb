-- EMPLOYEE.ID is the table's row number: the code counts it as the rows of an employee number (COUNT(ID) in
-- CommonAdapter.HasEmployee, EmployeeDAL.HasEmpNo/ExistEmpNo, GetEmpCoutForLORREVEX) and no insert names it,
-- so it is an identity, as in the other tables whose ID no insert fills.
ALTER TABLE [dbo].[EMPLOYEE] DROP COLUMN [ID]
GO
ALTER TABLE [dbo].[EMPLOYEE] ADD [ID] INT IDENTITY(1,1) NOT NULL
GO
