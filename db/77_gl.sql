-- GL interface run's Excel and PDF reports (GL/N_GLIndex): the GL output layout lines (OUTGL_D), whose header
-- lines (FIELDTYPE with an H) the run's Excel report reads per ledger (OutgldDAL.GetGLHeader, GLBAL's
-- CreateHeaderTable_GBExcel) and whose columns the text export walks (GLAdapter.GLExport_Export: COL_FROM, COL_TO,
-- VALUE, FORMULA_CODE). No layout is seeded: a ledger with none gets empty header tables.
CREATE TABLE [dbo].[OUTGL_D] (
    [ID] INT IDENTITY(1,1) NOT NULL,
    [CODE] NVARCHAR(255) NULL,
    [FIELDTYPE] NVARCHAR(255) NULL,
    [FORMULA_CODE] NVARCHAR(255) NULL,
    [VALUE] NVARCHAR(255) NULL,
    [DESC] NVARCHAR(255) NULL,
    [CELL] NVARCHAR(255) NULL,
    [COL_FROM] INT NULL,
    [COL_TO] INT NULL
)
GO
