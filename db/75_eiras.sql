-- e-IRAS for DEMO (E_SETUP0 e_iras 1, read into PayrollToken.E_IRAS at sign-in): the IRAS print dialog offers its
-- E-IRAS button, whose print keeps each employee's form in E_IRAS for the IRAS portal (/eIRAS), and the IRAS
-- menu its Clear E-IRAS entry.
INSERT INTO [dbo].[E_SETUP0] ([PARAM], [VALUE], [CATEGORY]) VALUES (N'e_iras', N'1', N'ePayroll')
GO
