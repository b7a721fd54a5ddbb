-- The IRAS menu's API group (006 IrasMenuAdapter: IRAS API submission, data download, cancellation, submission
-- details) shows for a user whose USER_ACCESS_PROFILE has IS_ALLOW_API Y: DEMO's ADMIN has it.
UPDATE [dbo].[USER_ACCESS_PROFILE] SET [IS_ALLOW_API] = N'Y' WHERE [USERID] = N'ADMIN'
GO

-- The IRAS menu's IR8A process group (IrasMenuAdapter, IsUseProcessedData) shows where the ePayroll setting
-- process_income_data is 1 (read at the sign-in): DEMO runs on processed income data, so the IR8A prints and
-- e-submission read what the IR8A process (IrasUI/ProcessIras) wrote to IR8A2022.
INSERT INTO [dbo].[E_SETUP0] ([PARAM], [VALUE], [CATEGORY]) VALUES (N'process_income_data', N'1', N'ePayroll')
GO
