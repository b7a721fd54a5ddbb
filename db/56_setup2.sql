-- The setup and employee master pages, second part: what their jobs reach that stood nowhere.

-- The employee master's free field tab (PayrollSetup/N_EMSFreeField) with 30 slots (E_SETUP0 freefield30 = 1):
-- slots 21 to 30 are not EMPMISC columns but rows of EMP_FREEFIELD, one per employee and free field
-- (FREEFIELD.ID): the text of a FIELDn slot in FF_DESC, the flag of a BOOLn slot in FF_INDICATOR (T/F), and the
-- numeric, date and code views' values in FF_NUMERIC, FF_DATE, FF_CODE (EmpFreeFieldDAL.LoadData reads them with
-- the free field's CTLFIELD, whose last two digits name the slot).
CREATE TABLE [dbo].[EMP_FREEFIELD] (
    [EMP_NO] NVARCHAR(255) NOT NULL,
    [FREEFIELD_ID] INT NOT NULL,
    [FF_DESC] NVARCHAR(255) NULL,
    [FF_INDICATOR] NVARCHAR(1) NULL,
    [FF_NUMERIC] FLOAT NULL,
    [FF_DATE] DATETIME NULL,
    [FF_CODE] NVARCHAR(255) NULL
)
GO

-- The captions of slots 21 to 30 of the text and indicator view: entries 11 to 20 of FREEFIELD lines 5 (FIELD21 to
-- FIELD30) and 7 (BOOL21 to BOOL30), after the slots 11 to 20 of db/40_setup.sql. With the 30-slot mode on, the tab
-- refuses to load without FIELD21 and FIELD30 ("Not found 21 to 30 free fields in EMS Free Field table").
INSERT INTO [dbo].[FREEFIELD] ([LINE], [CTLFIELD], [MODULE], [CAPTION]) VALUES
(N'5', N'FIELD21', N'EMS', N'Free Field 21'),
(N'5', N'FIELD22', N'EMS', N'Free Field 22'),
(N'5', N'FIELD23', N'EMS', N'Free Field 23'),
(N'5', N'FIELD24', N'EMS', N'Free Field 24'),
(N'5', N'FIELD25', N'EMS', N'Free Field 25'),
(N'5', N'FIELD26', N'EMS', N'Free Field 26'),
(N'5', N'FIELD27', N'EMS', N'Free Field 27'),
(N'5', N'FIELD28', N'EMS', N'Free Field 28'),
(N'5', N'FIELD29', N'EMS', N'Free Field 29'),
(N'5', N'FIELD30', N'EMS', N'Free Field 30'),
(N'7', N'BOOL21', N'EMS', N'Indicator 21'),
(N'7', N'BOOL22', N'EMS', N'Indicator 22'),
(N'7', N'BOOL23', N'EMS', N'Indicator 23'),
(N'7', N'BOOL24', N'EMS', N'Indicator 24'),
(N'7', N'BOOL25', N'EMS', N'Indicator 25'),
(N'7', N'BOOL26', N'EMS', N'Indicator 26'),
(N'7', N'BOOL27', N'EMS', N'Indicator 27'),
(N'7', N'BOOL28', N'EMS', N'Indicator 28'),
(N'7', N'BOOL29', N'EMS', N'Indicator 29'),
(N'7', N'BOOL30', N'EMS', N'Indicator 30')
GO

-- Usp_EmpFreeField_InsertUpdate (EmpFreeFieldDAL.SaveOrUpdateEmpFreeField, for each slot 21 to 30 the free field
-- tab saves): the employee's row of that free field takes the values passed, or is added when he has none.
CREATE PROCEDURE [dbo].[Usp_EmpFreeField_InsertUpdate]
    @EMP_NO NVARCHAR(255),
    @FREEFIELD_ID INT,
    @FF_DESC NVARCHAR(255),
    @FF_INDICATOR NVARCHAR(1),
    @FF_NUMERIC FLOAT,
    @FF_CODE NVARCHAR(255),
    @FF_Date DATETIME
AS
BEGIN
    IF EXISTS (SELECT 1 FROM EMP_FREEFIELD WHERE EMP_NO = @EMP_NO AND FREEFIELD_ID = @FREEFIELD_ID)
        UPDATE EMP_FREEFIELD SET FF_DESC = @FF_DESC, FF_INDICATOR = @FF_INDICATOR, FF_NUMERIC = @FF_NUMERIC,
            FF_DATE = @FF_Date, FF_CODE = @FF_CODE
        WHERE EMP_NO = @EMP_NO AND FREEFIELD_ID = @FREEFIELD_ID
    ELSE
        INSERT INTO EMP_FREEFIELD (EMP_NO, FREEFIELD_ID, FF_DESC, FF_INDICATOR, FF_NUMERIC, FF_DATE, FF_CODE)
        VALUES (@EMP_NO, @FREEFIELD_ID, @FF_DESC, @FF_INDICATOR, @FF_NUMERIC, @FF_Date, @FF_CODE)
END
GO
