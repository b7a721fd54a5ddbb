-- The label printing wizard (WebLabelWizard.aspx) and the tables it reads, written from its queries.

-- The label templates: the wizard lists TEMP_NAME (csWebLabelWizard.FillInDropDown), shows PAPERSIZENAME, and
-- prints PRINTCOLCOUNT labels across from the sheet XLSTEMPNAME (under the site's Template/ folder) on paper of
-- PAPERWIDTH x PAPERHEIGHT.
CREATE TABLE [dbo].[LBLWIZSETUP] (
    [TEMP_NAME] NVARCHAR(100) NOT NULL,
    [PRINTCOLCOUNT] INT NULL,
    [PRINTROWCOUNT] INT NULL,
    [PAPERSIZENAME] NVARCHAR(50) NULL,
    [XLSTEMPNAME] NVARCHAR(255) NULL,
    [PAPERWIDTH] FLOAT NULL,
    [PAPERHEIGHT] FLOAT NULL
)
GO

-- The label's fields and source: LBWIZTYPE 'C' rows name a field (LBLWIZVALUE, the select list item; LBLCOLNAME,
-- the column read back; LBLDATATYPE STRING, NUMERIC, DATETIME or IMAGE), the 'T' row the FROM part and the 'J'
-- row the conditions that follow it.
CREATE TABLE [dbo].[LBLWIZ] (
    [LBLWIZVALUE] NVARCHAR(1000) NULL,
    [LBWIZTYPE] NVARCHAR(1) NULL,
    [LBLCOLNAME] NVARCHAR(100) NULL,
    [LBLDATATYPE] NVARCHAR(20) NULL
)
GO
