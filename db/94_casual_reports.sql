-- Casual reports (CasualPaySetup): their given SQL groups CASUAL joined to EMPLOYEE by the unqualified WORKER_TYPE,
-- which is EMPLOYEE's; CASUAL has no such column (nothing reads or writes one there).
IF COL_LENGTH('CASUAL', 'WORKER_TYPE') IS NOT NULL ALTER TABLE CASUAL DROP COLUMN WORKER_TYPE
GO
