-- Bank, GL, import/export and statutory pieces.

-- The SFTP login of the export/import run (ExportImport/Run: Get_SFTP_CREDENTIAL_SETTING reads the rows of its
-- customised company, country SINGAPORE, profile DEFAULT; the GIRO file page's SFTP upload, Bank/Default btnSFTP,
-- reads those of the company's country, profile and bank format, BANKCODE): one row per setting, DESC names it
-- ("IP/Address", "User ID", "Password", "Location", "AesPassword", "PEM File", "HostName") and PARM holds its value.
CREATE TABLE [dbo].[SFTP_CREDENTIAL_SETTING] (
    [COUNTRY] NVARCHAR(50) NOT NULL,
    [PROFILECODE] NVARCHAR(20) NOT NULL,
    [COMPANY] NVARCHAR(50) NOT NULL,
    [BANKCODE] NVARCHAR(20) NULL,
    [DESC] NVARCHAR(50) NOT NULL,
    [PARM] NVARCHAR(500) NULL
)
GO
