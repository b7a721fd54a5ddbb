-- The customer API pages of ReportFlex: ApiPayHistory (006 PayrollAdapter.Web.cs: the period's pay history JSON in
-- API_PAYHIS_HEADER (db/04), the employees it holds, the log of each post, and the address, vendor id and key it posts
-- with, WEBAPIKEY) and CustomizeReport/ApiPayrollSubmission (the departments' total salary of a period,
-- API_TOTAL_SALARY, posted through WebAPIAdapter to the CYVEFEN client's TotalSalary API of WEB_API_SETUP, db/24).
-- stubs/CustomerApi (127.0.0.1:8791) stands for both customers' servers.
IF OBJECT_ID(N'dbo.API_PAYHIS_DETAIL') IS NULL
CREATE TABLE [dbo].[API_PAYHIS_DETAIL] (
    [EMP_NO] NVARCHAR(20) NULL,
    [CYCLE] NVARCHAR(10) NULL,
    [JSON_ID] INT NULL
)
GO
IF OBJECT_ID(N'dbo.API_PAYHISTORY_LOG') IS NULL
CREATE TABLE [dbo].[API_PAYHISTORY_LOG] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [API_SEND_DATE] DATETIME NULL,
    [API_STATUS] NVARCHAR(50) NULL,
    [API_RETURN_MESSAGE] NVARCHAR(MAX) NULL,
    [STATUS_CODE] NVARCHAR(10) NULL,
    [JSON_ID] INT NULL
)
GO
IF OBJECT_ID(N'dbo.WEBAPIKEY') IS NULL
CREATE TABLE [dbo].[WEBAPIKEY] (
    [ClientId] NVARCHAR(100) NULL,
    [ApiKey] NVARCHAR(1000) NULL,
    [IsActive] BIT NULL
)
GO
-- The unpaid leave and absent codes of a profile (PayPara1DAL's NPL setting) with their CPF type, which the pay
-- history JSON reads.
IF OBJECT_ID(N'dbo.PPARA_LV') IS NULL
CREATE TABLE [dbo].[PPARA_LV] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [PROFILECODE] NVARCHAR(20) NULL,
    [NPLCODE] NVARCHAR(20) NULL,
    [IS_FUND] NVARCHAR(1) NULL
)
GO
IF OBJECT_ID(N'dbo.API_TOTAL_SALARY') IS NULL
CREATE TABLE [dbo].[API_TOTAL_SALARY] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [COMPANY] NVARCHAR(20) NULL,
    [DEPARTMENT] NVARCHAR(20) NULL,
    [FREQ] DECIMAL(18, 2) NULL,
    [TOTAL_SALARY] DECIMAL(18, 2) NULL,
    [PERIOD] NVARCHAR(6) NULL,
    [TIMESTAMP] NVARCHAR(30) NULL
)
GO
IF NOT EXISTS (SELECT 1 FROM WEBAPIKEY WHERE ClientId = N'url')
    INSERT INTO WEBAPIKEY (ClientId, ApiKey, IsActive) VALUES (N'url', N'http://127.0.0.1:8791/payhistory', 1)
IF NOT EXISTS (SELECT 1 FROM WEBAPIKEY WHERE ClientId = N'vendor-id')
    INSERT INTO WEBAPIKEY (ClientId, ApiKey, IsActive) VALUES (N'vendor-id', N'DEMO-VENDOR', 1)
IF NOT EXISTS (SELECT 1 FROM WEBAPIKEY WHERE ClientId = N'authorization')
    INSERT INTO WEBAPIKEY (ClientId, ApiKey, IsActive) VALUES (N'authorization', N'DEMO-PAYHISTORY-KEY', 1)
GO
IF NOT EXISTS (SELECT 1 FROM WEB_API_SETUP WHERE [TYPE] = N'Payroll' AND [CLIENT] = N'CYVEFEN' AND [API_NAME] = N'TotalSalary')
    INSERT INTO WEB_API_SETUP ([TYPE], [CLIENT], [API_NAME], [URL], [API_METHODS], [AUTH_METHOD], [APITOKEN])
    VALUES (N'Payroll', N'CYVEFEN', N'TotalSalary', N'http://127.0.0.1:8791/totalsalary', N'POST', N'APIKey', N'DEMO-CYVEFEN-KEY')
-- The key the submission page checks for before it sends (WebAPIDAL.GetParamValue PayslipComponent/EVVIRIO/APIKEY).
IF NOT EXISTS (SELECT 1 FROM WEB_API_SETUP WHERE [TYPE] = N'Payroll' AND [CLIENT] = N'EVVIRIO' AND [API_NAME] = N'PayslipComponent')
    INSERT INTO WEB_API_SETUP ([TYPE], [CLIENT], [API_NAME], [URL], [API_METHODS], [AUTH_METHOD])
    VALUES (N'Payroll', N'EVVIRIO', N'PayslipComponent', N'', N'POST', N'APIKey')
IF NOT EXISTS (SELECT 1 FROM WEB_API_PARAM P JOIN WEB_API_SETUP S ON P.WEBAPI_ID = S.ID WHERE S.[CLIENT] = N'EVVIRIO' AND S.[API_NAME] = N'PayslipComponent' AND P.[PARAM] = N'APIKEY')
    INSERT INTO WEB_API_PARAM ([WEBAPI_ID], [PARAM], [VALUE])
    SELECT [ID], N'APIKEY', N'DEMO-EVVIRIO-KEY' FROM WEB_API_SETUP WHERE [TYPE] = N'Payroll' AND [CLIENT] = N'EVVIRIO' AND [API_NAME] = N'PayslipComponent'
GO
