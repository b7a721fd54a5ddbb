-- Setup and employee master pages (company/system settings, employee master, pay codes, user rights,
-- e-documents): the columns, procedures and seed rows their jobs reach.

-- PAYPARA1: the system setting page reads and saves the further payslip messages, the EMS approval
-- switches and the Indonesian mid-month/Jamsostek settings (PayPara1BAL.LoadbyProfileCode / update).
ALTER TABLE [dbo].[PAYPARA1] ADD [PAY_MESSAGE3] NVARCHAR(MAX) NULL
ALTER TABLE [dbo].[PAYPARA1] ADD [PAY_MESSAGE4] NVARCHAR(MAX) NULL
ALTER TABLE [dbo].[PAYPARA1] ADD [PAY_MESSAGE5] NVARCHAR(MAX) NULL
ALTER TABLE [dbo].[PAYPARA1] ADD [EMS_REQUIRED_APPROVAL] NVARCHAR(255) NULL
ALTER TABLE [dbo].[PAYPARA1] ADD [EMS_APPROVAL_EMAIL] NVARCHAR(255) NULL
ALTER TABLE [dbo].[PAYPARA1] ADD [DEDUCT_MID_JST] NVARCHAR(255) NULL
ALTER TABLE [dbo].[PAYPARA1] ADD [JAMSOS_EE] NVARCHAR(255) NULL
ALTER TABLE [dbo].[PAYPARA1] ADD [JAMSOS_ER] NVARCHAR(255) NULL
ALTER TABLE [dbo].[PAYPARA1] ADD [JAMSOS_IT] NVARCHAR(255) NULL
GO
