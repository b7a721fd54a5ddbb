-- The IRAS menu's API group (006 IrasMenuAdapter: IRAS API submission, data download, cancellation, submission
-- details) shows for a user whose USER_ACCESS_PROFILE has IS_ALLOW_API Y: DEMO's ADMIN has it.
UPDATE [dbo].[USER_ACCESS_PROFILE] SET [IS_ALLOW_API] = N'Y' WHERE [USERID] = N'ADMIN'
GO
