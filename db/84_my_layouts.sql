-- Malaysian bank formats whose files are workbooks filled on the plainest templates of ReportFlex/Malaysia/Templates:
-- the format each page offers (OUT_D_H by IS_BANKSUB: T EPF, S SOCSO, E EIS, L LHDN), which the page's
-- code sends to its AmBank (AAB_*, ReportBAL.GetAABBankSubmission) or Hong Leong ConnectFirst (CFIRST_*/CBIZ_SOCSO,
-- GetConnectFirstBankSubmission) workbook; neither takes a text layout (OUT_D_D).
IF NOT EXISTS (SELECT 1 FROM [dbo].[OUT_D_H] WHERE [CODE] = N'AABT')
    INSERT INTO [dbo].[OUT_D_H] ([CODE], [DESC], [IS_BANKSUB]) VALUES (N'AABT', N'AMBANK EPF', N'T')
IF NOT EXISTS (SELECT 1 FROM [dbo].[OUT_D_H] WHERE [CODE] = N'HLBBECF')
    INSERT INTO [dbo].[OUT_D_H] ([CODE], [DESC], [IS_BANKSUB]) VALUES (N'HLBBECF', N'HONG LEONG CONNECTFIRST EPF', N'T')
IF NOT EXISTS (SELECT 1 FROM [dbo].[OUT_D_H] WHERE [CODE] = N'AABS')
    INSERT INTO [dbo].[OUT_D_H] ([CODE], [DESC], [IS_BANKSUB]) VALUES (N'AABS', N'AMBANK SOCSO', N'S')
IF NOT EXISTS (SELECT 1 FROM [dbo].[OUT_D_H] WHERE [CODE] = N'HLBBSCF')
    INSERT INTO [dbo].[OUT_D_H] ([CODE], [DESC], [IS_BANKSUB]) VALUES (N'HLBBSCF', N'HONG LEONG CONNECTFIRST SOCSO', N'S')
IF NOT EXISTS (SELECT 1 FROM [dbo].[OUT_D_H] WHERE [CODE] = N'AABE')
    INSERT INTO [dbo].[OUT_D_H] ([CODE], [DESC], [IS_BANKSUB]) VALUES (N'AABE', N'AMBANK EIS', N'E')
IF NOT EXISTS (SELECT 1 FROM [dbo].[OUT_D_H] WHERE [CODE] = N'HLBBEICF')
    INSERT INTO [dbo].[OUT_D_H] ([CODE], [DESC], [IS_BANKSUB]) VALUES (N'HLBBEICF', N'HONG LEONG CONNECTFIRST EIS', N'E')
IF NOT EXISTS (SELECT 1 FROM [dbo].[OUT_D_H] WHERE [CODE] = N'AABL')
    INSERT INTO [dbo].[OUT_D_H] ([CODE], [DESC], [IS_BANKSUB]) VALUES (N'AABL', N'AMBANK LHDN', N'L')
IF NOT EXISTS (SELECT 1 FROM [dbo].[OUT_D_H] WHERE [CODE] = N'HLBBLCF')
    INSERT INTO [dbo].[OUT_D_H] ([CODE], [DESC], [IS_BANKSUB]) VALUES (N'HLBBLCF', N'HONG LEONG CONNECTFIRST LHDN', N'L')
GO
-- The IBG file page's Hong Leong ConnectFirst (HLBBCF, CMS_Bulk_Normal_Template.xlsx) and ICBC (ICBC_IBG_Template.xlsx)
-- transfer workbooks (OUTDSK_IBG_H), filled by ReportBAL.GetConnectFirstBankSubmission's IBG table.
IF NOT EXISTS (SELECT 1 FROM [dbo].[OUTDSK_IBG_H] WHERE [CODE] = N'HLBBCF')
    INSERT INTO [dbo].[OUTDSK_IBG_H] ([CODE], [DESC]) VALUES (N'HLBBCF', N'HONG LEONG CONNECTFIRST')
IF NOT EXISTS (SELECT 1 FROM [dbo].[OUTDSK_IBG_H] WHERE [CODE] = N'ICBC')
    INSERT INTO [dbo].[OUTDSK_IBG_H] ([CODE], [DESC]) VALUES (N'ICBC', N'ICBC')
GO
