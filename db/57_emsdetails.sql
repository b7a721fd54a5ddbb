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

-- The older employee master's change of employee number (EMSDetails btnChangeOk, EmployeeAdapter.ChangeEmployeeID):
-- the employee's number @Old becomes @New in every table that holds an employee number (EMP_NO), as the page's
-- delete finds them (EmployeeAdapter.SearchTableAndColumn).
CREATE PROCEDURE [dbo].[SearchAReplaceLoopTable]
    @Old NVARCHAR(255),
    @New NVARCHAR(255)
AS
BEGIN
    DECLARE @TABLE NVARCHAR(255)
    DECLARE @SQL NVARCHAR(MAX)
    DECLARE tables CURSOR LOCAL FOR
        SELECT C.TABLE_NAME FROM INFORMATION_SCHEMA.COLUMNS C
        INNER JOIN INFORMATION_SCHEMA.TABLES T ON T.TABLE_NAME = C.TABLE_NAME AND T.TABLE_SCHEMA = C.TABLE_SCHEMA
        WHERE C.COLUMN_NAME = 'EMP_NO' AND T.TABLE_TYPE = 'BASE TABLE'
    OPEN tables
    FETCH NEXT FROM tables INTO @TABLE
    WHILE @@FETCH_STATUS = 0
    BEGIN
        SET @SQL = N'UPDATE [' + @TABLE + N'] SET [EMP_NO] = @New WHERE [EMP_NO] = @Old'
        EXEC sp_executesql @SQL, N'@Old NVARCHAR(255), @New NVARCHAR(255)', @Old, @New
        FETCH NEXT FROM tables INTO @TABLE
    END
    CLOSE tables
    DEALLOCATE tables
END
GO
