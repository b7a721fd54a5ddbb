-- Bank Default's Malaysian GIRO format (a Malaysian payroll's file goes through 006 BankExportEngineMYS): Public Bank's
-- transfer file in its plainest working layout (not the bank's own), on db/21_adapters.sql's formulas: a header of
-- the value date, the company's account and name, a line per paid account (account, name, amount, employee number)
-- and a footer of the record count and the total in cents; the value date is the page's input.
IF NOT EXISTS (SELECT 1 FROM OUTDSK_H WHERE CODE = 'PBB')
    INSERT INTO OUTDSK_H (CODE, [DESC], IS_HIDDEN, IS_MULTI) VALUES ('PBB', 'PUBLIC BANK GIRO (MALAYSIA)', 'N', 'N')
GO
IF NOT EXISTS (SELECT 1 FROM OUTDSK_D WHERE CODE = 'PBB')
    INSERT INTO OUTDSK_D (CODE, FIELDTYPE, FORMULA_CODE, [VALUE], COL_FROM, COL_TO, ALIGNMENT, CHARACTERCASE, REPLICATEVALUE, NUMFORMAT, DATEFORMAT, [DESC]) VALUES
    ('PBB', 'H01', NULL, '01', 1, 2, 'L', NULL, ' ', NULL, NULL, 'Record type'),
    ('PBB', 'H02', 'VALDATE', NULL, 3, 10, 'L', NULL, ' ', NULL, 'yyyyMMdd', 'Value date'),
    ('PBB', 'H03', 'COACNO', NULL, 11, 30, 'L', NULL, ' ', NULL, NULL, 'Company account'),
    ('PBB', 'H04', 'CONAME', NULL, 31, 70, 'L', 'U', ' ', NULL, NULL, 'Company name'),
    ('PBB', 'D01', NULL, '02', 1, 2, 'L', NULL, ' ', NULL, NULL, 'Record type'),
    ('PBB', 'D02', 'EMPACNO', NULL, 3, 22, 'L', NULL, ' ', NULL, NULL, 'Account number'),
    ('PBB', 'D03', 'EMPNAME', NULL, 23, 62, 'L', 'U', ' ', NULL, NULL, 'Account name'),
    ('PBB', 'D04', 'NETT', NULL, 63, 77, 'R', NULL, '0', '0.00', NULL, 'Amount'),
    ('PBB', 'D05', 'EMPCODE', NULL, 78, 97, 'L', NULL, ' ', NULL, NULL, 'Reference'),
    ('PBB', 'F01', NULL, '03', 1, 2, 'L', NULL, ' ', NULL, NULL, 'Record type'),
    ('PBB', 'F02', 'NRN2', NULL, 3, 9, 'R', NULL, '0', NULL, NULL, 'Number of records'),
    ('PBB', 'F03', 'CRD', NULL, 10, 24, 'R', NULL, '0', NULL, NULL, 'Total credit in cents')
GO
IF NOT EXISTS (SELECT 1 FROM OUTDSK_UI WHERE CODE = 'PBB')
    INSERT INTO OUTDSK_UI (COMPONENT, CODE, COMPONENTVALUE, LABELTEXT) VALUES ('dateEdit1', 'PBB', '', 'Value Date :')
GO
