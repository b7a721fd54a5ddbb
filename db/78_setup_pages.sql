-- Setup pages.
-- The user setup section (1001040) opens its first page the user may view (LeftMenuDataSet
-- GetUserSetup_UrlAccessRight: 100010 N_UserSetup, else 100012 N_MenuSetup). N_UserSetup came with no part,
-- so the seeded roles' rights follow the pages that exist: no right on 100010, and the section opens N_MenuSetup.
UPDATE [dbo].[GROUP_PROFILE_DETAILS] SET [ALLOW_ADD] = N'F', [ALLOW_EDIT] = N'F', [ALLOW_VIEW] = N'F', [ALLOW_DELETE] = N'F'
WHERE [NODE_ID] = 100010 AND [PARENT_ID] = 1001040
GO
-- The statutory codes of the seeded countries (STATUTORY_CODES, COUNTRY by name) that the pages read: a company
-- added under a country gets a STATUTORY row for each (CompanyBAL), and the company's Statutory Requirement tab
-- (CompanySetup/Company_SatutaryReq, StatutoryDAL.LoadbyCompany) lists the company's numbers of the codes of the
-- chosen country, each under its description.
INSERT INTO [dbo].[STATUTORY_CODES] ([CODE], [COUNTRY], [CODEDESC], [DESCRIPTION]) VALUES (N'CPFACCNO', N'SINGAPORE', N'CPF Submission No', N'CPF Submission No')
INSERT INTO [dbo].[STATUTORY_CODES] ([CODE], [COUNTRY], [CODEDESC], [DESCRIPTION]) VALUES (N'CPFINCOMETAX', N'SINGAPORE', N'Income Tax Ref No', N'Income Tax Ref No')
INSERT INTO [dbo].[STATUTORY_CODES] ([CODE], [COUNTRY], [CODEDESC], [DESCRIPTION]) VALUES (N'CPFVOLACC', N'SINGAPORE', N'CPF Voluntary A/C No', N'CPF Voluntary A/C No')
INSERT INTO [dbo].[STATUTORY_CODES] ([CODE], [COUNTRY], [CODEDESC], [DESCRIPTION]) VALUES (N'MSOACCNO', N'SINGAPORE', N'MSO A/C No', N'MSO A/C No')
INSERT INTO [dbo].[STATUTORY_CODES] ([CODE], [COUNTRY], [CODEDESC], [DESCRIPTION]) VALUES (N'CFUND_NO', N'MALAYSIA', N'EPF Employer No', N'EPF Employer No')
INSERT INTO [dbo].[STATUTORY_CODES] ([CODE], [COUNTRY], [CODEDESC], [DESCRIPTION]) VALUES (N'CSOCSO_NO', N'MALAYSIA', N'SOCSO Employer No', N'SOCSO Employer No')
INSERT INTO [dbo].[STATUTORY_CODES] ([CODE], [COUNTRY], [CODEDESC], [DESCRIPTION]) VALUES (N'FORM_E', N'MALAYSIA', N'Employer No (E)', N'Employer No (E)')
INSERT INTO [dbo].[STATUTORY_CODES] ([CODE], [COUNTRY], [CODEDESC], [DESCRIPTION]) VALUES (N'CZAKAT_NO', N'MALAYSIA', N'Zakat No', N'Zakat No')
INSERT INTO [dbo].[STATUTORY_CODES] ([CODE], [COUNTRY], [CODEDESC], [DESCRIPTION]) VALUES (N'CPTPTN_NO', N'MALAYSIA', N'PTPTN Employer No', N'PTPTN Employer No')
INSERT INTO [dbo].[STATUTORY_CODES] ([CODE], [COUNTRY], [CODEDESC], [DESCRIPTION]) VALUES (N'ASB_NO', N'MALAYSIA', N'ASB A/C No', N'ASB A/C No')
INSERT INTO [dbo].[STATUTORY_CODES] ([CODE], [COUNTRY], [CODEDESC], [DESCRIPTION]) VALUES (N'CTABUNG_HAJI_AC', N'MALAYSIA', N'Tabung Haji A/C No', N'Tabung Haji A/C No')
INSERT INTO [dbo].[STATUTORY_CODES] ([CODE], [COUNTRY], [CODEDESC], [DESCRIPTION]) VALUES (N'NPWP', N'INDONESIA', N'NPWP', N'NPWP')
INSERT INTO [dbo].[STATUTORY_CODES] ([CODE], [COUNTRY], [CODEDESC], [DESCRIPTION]) VALUES (N'LURANKJPK', N'INDONESIA', N'Iuran JPK', N'Iuran JPK')
GO

-- The prorate formulas (CODE PRF) the pay run knows (PAYPARA1 PRORATE_ALLW_FMLR: the days an allowance is prorated
-- over), which Prorate Setup's formula lists offer. Company Misc Parameter's OT formula list (CODE OTF) stays empty:
-- the pay run reads no OT formula code.
INSERT INTO [dbo].[CODE] ([CODE], [DESC], [CATEGORY], [ISACTIVE])
VALUES (N'00', N'24 Days per Month', N'PRF', 1), (N'01', N'Working Days of the Month', N'PRF', 1), (N'03', N'26 Days per Month', N'PRF', 1),
 (N'04', N'22 Days per Month', N'PRF', 1), (N'05', N'Calendar Days of the Month', N'PRF', 1), (N'07', N'14 Days per Month', N'PRF', 1),
 (N'08', N'30 Days per Month', N'PRF', 1), (N'12', N'User Defined Days', N'PRF', 1), (N'14', N'Days of the Pay Group Period', N'PRF', 1)
GO
