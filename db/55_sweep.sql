-- 55_sweep.sql: db pieces of the setup, code setup, bank, GL and export/import pages that no other file holds
-- (issues 17, 18 and 21, round 5 sweep).

-- The code categories of the code setup (PayrollCodeSetup/N_CodeSetup, CodeBAL.LoadCategory reads CATEGORYTABLE's
-- active rows): the categories of CODE that the employee master, the pay run and the reports read. Without them the
-- page shows "Category not found." and its add button is disabled.
INSERT INTO CATEGORYTABLE (CODE, CODEDESC, ISACTIVE) VALUES
('DEP', 'DEPARTMENT', 'T'),
('CST', 'COST CENTRE', 'T'),
('OCU', 'OCCUPATION', 'T'),
('SEC', 'SECTION', 'T'),
('DIV', 'DIVISION', 'T'),
('CAT', 'CATEGORY', 'T'),
('NAT', 'NATIONALITY', 'T'),
('RAC', 'RACE', 'T'),
('REL', 'RELIGION', 'T'),
('LOC', 'LOCATION', 'T'),
('TER', 'TERMINATION REASON', 'T'),
('LEA', 'LEAVE', 'T')
GO
