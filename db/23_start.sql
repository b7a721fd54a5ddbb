-- The start (sign-in, home page and left menu): the captions of the menu sections the administrator
-- group's rights hold (GROUP_PROFILE_DETAILS, read into the session at sign-in, from which the left
-- menu is built: each section opens the first of its pages the user may view).
UPDATE [dbo].[GROUP_PROFILE_DETAILS] SET [WORD] = N'User Setup' WHERE [NODE_ID] = 1001040
UPDATE [dbo].[GROUP_PROFILE_DETAILS] SET [WORD] = N'Master User Setup' WHERE [NODE_ID] = 1001050
UPDATE [dbo].[GROUP_PROFILE_DETAILS] SET [WORD] = N'Global Change' WHERE [NODE_ID] = 1002000
UPDATE [dbo].[GROUP_PROFILE_DETAILS] SET [WORD] = N'Employee' WHERE [NODE_ID] = 1005010
UPDATE [dbo].[GROUP_PROFILE_DETAILS] SET [WORD] = N'Payroll Setup' WHERE [NODE_ID] = 3005020
UPDATE [dbo].[GROUP_PROFILE_DETAILS] SET [WORD] = N'Global Setup' WHERE [NODE_ID] = 4001030
UPDATE [dbo].[GROUP_PROFILE_DETAILS] SET [WORD] = N'Company Setup' WHERE [NODE_ID] = 5001020
UPDATE [dbo].[GROUP_PROFILE_DETAILS] SET [WORD] = N'Casual Pay' WHERE [NODE_ID] = 10070000
UPDATE [dbo].[GROUP_PROFILE_DETAILS] SET [WORD] = N'Casual Report' WHERE [NODE_ID] = 10075000
UPDATE [dbo].[GROUP_PROFILE_DETAILS] SET [WORD] = N'Job Costing' WHERE [NODE_ID] = 10080000
GO
-- The database's script version, which the home page shows and its script update writes
-- (Core.BaseAdapter GetTsVersion/InsertTsVersion), and the failures of the last update.
CREATE TABLE [dbo].[TS_VERSION] (
    [VERSION] NVARCHAR(50) NULL,
    [MODIFY_DATE] DATETIME NULL,
    [CATEGORY] NVARCHAR(50) NULL,
    [TYPE] NVARCHAR(50) NULL
)
GO
CREATE TABLE [dbo].[TS_VERSION_DETAIL] (
    [VERSION] NVARCHAR(50) NULL,
    [FILE_NAME] NVARCHAR(255) NULL,
    [ERROR_DETAIL] NVARCHAR(MAX) NULL,
    [USERID] NVARCHAR(255) NULL,
    [CREATED_DATETIME] DATETIME NULL
)
GO
-- The mails the home page's notices sent (AutoPromptAdapter LoadLogMain/InsertLogMail): the retention notice
-- goes once a month.
CREATE TABLE [dbo].[LOG_MAIL] (
    [STATUS] NVARCHAR(50) NULL,
    [DATE] DATETIME NULL,
    [TIME] DATETIME NULL,
    [FROM] NVARCHAR(255) NULL,
    [TO] NVARCHAR(MAX) NULL,
    [SUBJECT] NVARCHAR(MAX) NULL,
    [BODY] NVARCHAR(MAX) NULL,
    [MODULE] NVARCHAR(50) NULL,
    [CATEGORY] NVARCHAR(50) NULL,
    [USER_ID] NVARCHAR(255) NULL
)
GO
-- The company entry ALL: a user not tied to one company works on all of them (TokenManager gives him the
-- company ALL), and the home page shows its name.
INSERT INTO [dbo].[COMPANIES] ([CompanyCode], [CompanyName], [Description], [PROFILECODE]) VALUES (N'ALL', N'All Companies', N'All Companies', N'DEFAULT')
GO
