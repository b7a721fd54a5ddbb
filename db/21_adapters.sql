-- Bank file engine (006 Adapters.Bank.BankExportEngine, text path): the DBS GIRO template the bank export
-- page lists (OUTDSK_H) and lays out (OUTDSK_D: record type by the first letter of FIELDTYPE, H header,
-- D one per paid account, F footer; fields at COL_FROM..COL_TO, ALIGNMENT R right else left, filled with
-- REPLICATEVALUE) and the formulas its fields name (OUTDSK_FML: FIX the field's VALUE, COMPONENT a page
-- input, SYSTEM an employee column or company value, SPECIAL a control total NRN2/CRD/ACL)
INSERT INTO OUTDSK_H (CODE, [DESC], IS_HIDDEN, IS_MULTI) VALUES ('DBS', 'DBS GIRO', 'N', 'N')
GO
INSERT INTO OUTDSK_FML (FORMULA_CODE, PROCESSTYPE, VALUE_SRC) VALUES
('VALDATE', 'COMPONENT', 'DateEdit1'),
('COACNO', 'SYSTEM', 'companyBankAccountNo'),
('CONAME', 'SYSTEM', 'CompanyName'),
('EMPACNO', 'SYSTEM', 'BANK_AC_NO'),
('EMPNAME', 'SYSTEM', 'EMP_NAME'),
('NETT', 'SYSTEM', 'NETT_WAGE'),
('EMPCODE', 'SYSTEM', 'EMPCODE'),
('NRN2', 'SPECIAL', 'NRN2'),
('CRD', 'SPECIAL', 'CRD'),
('ACL', 'SPECIAL', 'ACL')
GO
INSERT INTO OUTDSK_D (CODE, FIELDTYPE, FORMULA_CODE, [VALUE], COL_FROM, COL_TO, ALIGNMENT, CHARACTERCASE, REPLICATEVALUE, NUMFORMAT, DATEFORMAT, [DESC]) VALUES
('DBS', 'H01', NULL, '0', 1, 1, 'L', NULL, ' ', NULL, NULL, 'Record type'),
('DBS', 'H02', 'VALDATE', NULL, 2, 9, 'L', NULL, ' ', NULL, 'yyyyMMdd', 'Value date'),
('DBS', 'H03', 'COACNO', NULL, 10, 20, 'L', NULL, ' ', NULL, NULL, 'Company account'),
('DBS', 'H04', 'CONAME', NULL, 21, 55, 'L', 'U', ' ', NULL, NULL, 'Company name'),
('DBS', 'D01', NULL, '1', 1, 1, 'L', NULL, ' ', NULL, NULL, 'Record type'),
('DBS', 'D02', 'EMPACNO', NULL, 2, 16, 'L', NULL, ' ', NULL, NULL, 'Account number'),
('DBS', 'D03', 'EMPNAME', NULL, 17, 46, 'L', 'U', ' ', NULL, NULL, 'Account name'),
('DBS', 'D04', 'NETT', NULL, 47, 57, 'R', NULL, '0', '0.00', NULL, 'Amount'),
('DBS', 'D05', 'EMPCODE', NULL, 58, 69, 'L', NULL, ' ', NULL, NULL, 'Reference'),
('DBS', 'F01', NULL, '9', 1, 1, 'L', NULL, ' ', NULL, NULL, 'Record type'),
('DBS', 'F02', 'NRN2', NULL, 2, 8, 'R', NULL, '0', NULL, NULL, 'Number of records'),
('DBS', 'F03', 'CRD', NULL, 9, 21, 'R', NULL, '0', NULL, NULL, 'Total credit in cents'),
('DBS', 'F04', 'ACL', NULL, 22, 36, 'R', NULL, '0', NULL, NULL, 'Account hash total')
GO
