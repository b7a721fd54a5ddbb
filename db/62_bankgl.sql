-- Bank, GL and Malaysian statutory pieces.

-- The pay rows' week of a weekly pay group (1-5); 0 for the rows of a monthly run. The multi-currency payslip
-- (ReportFlex/Malaysia/PaySlipMc through MultiCurrencyDAL.PaySlip_Get) takes a month's rows as weeks 0 and 1 and a
-- weekly cycle's by its number; the engine writes no week, so its rows stand as 0.
ALTER TABLE [dbo].[P_HTRX] ADD [WEEKNUMBER] INT NULL DEFAULT 0
GO

-- The CIMB transfer text file (ReportFlex/Malaysia/IBGFileTransfer, bank CIMB_PNE, CIMB_AUTOPAY.txt), in its
-- plainest working layout (not the bank's own): a header of the company's account, the value date and the page's
-- two header texts (H11 the payment reference, H12 the client code, which the page writes into their rows before
-- each run and reads back as its defaults), and a line per paid account (the account, the employee's name and
-- number, the nett pay). A field starts at COL_FROM and is COL_TO wide: the code reads COL_TO as the width
-- (BankSubmissionBAL.GetFormulaCode), which for this bank COA (the company's account, without punctuation), NAM and
-- EMPNO fill with spaces on the right (COA and NAM cut to it), and FIX, BANK_AC_NO and NETT_WAGE on the side
-- ALIGNMENT names (R: on the right, L: on the left; not cut); YMD1 is the page's date as entered (dd/MM/yyyy, 10).
INSERT INTO [dbo].[OUTDSK_IBG_H] ([CODE], [DESC]) VALUES (N'CIMB_PNE', N'CIMB AUTOPAY')
GO
INSERT INTO [dbo].[OUTDSK_IBG_D] ([CODE], [FIELDTYPE], [FORMULA_CODE], [VALUE], [COL_FROM], [COL_TO], [ALIGNMENT]) VALUES
 (N'CIMB_PNE', N'H01', N'FIX', N'01', 1, 2, N'L'),
 (N'CIMB_PNE', N'H02', N'COA', N'', 3, 20, N'R'),
 (N'CIMB_PNE', N'H03', N'YMD1', N'', 23, 10, N'L'),
 (N'CIMB_PNE', N'H11', N'FIX', N'', 33, 20, N'R'),
 (N'CIMB_PNE', N'H12', N'FIX', N'', 53, 20, N'R'),
 (N'CIMB_PNE', N'D01', N'FIX', N'02', 1, 2, N'L'),
 (N'CIMB_PNE', N'D02', N'BANK_AC_NO', N'', 3, 20, N'R'),
 (N'CIMB_PNE', N'D03', N'NAM', N'', 23, 40, N'R'),
 (N'CIMB_PNE', N'D04', N'EMPNO', N'', 63, 20, N'R'),
 (N'CIMB_PNE', N'D05', N'NETT_WAGE', N'', 83, 15, N'L')
GO
