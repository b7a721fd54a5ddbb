-- Casual reports (CasualPaySetup): their given SQL joins CASUAL to EMPLOYEE naming EMPLOYEE's WORKER_TYPE and EMP_NO
-- unqualified; CASUAL has no such columns (nothing reads or writes them there).
IF COL_LENGTH('CASUAL', 'WORKER_TYPE') IS NOT NULL ALTER TABLE CASUAL DROP COLUMN WORKER_TYPE
GO
IF COL_LENGTH('CASUAL', 'EMP_NO') IS NOT NULL ALTER TABLE CASUAL DROP COLUMN EMP_NO
GO
