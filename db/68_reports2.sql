-- Report writer (Query/ReportWriterIndex): REPORTMAIN keeps a report's own period range and cycles as
-- FPERIODFROM, FPERIODTO and FCYCLE (ReportWriterAdapter's insert/update, ReportMain BO); its PERIODFROM,
-- PERIODTO and CYCLE, which no code reads or writes, made the column grid's query (OpenReportDetailTempTable:
-- "... ColumnMFlag, Cycle, PERIODFROM, PERIODTO, ReportType ... from ReportMain a, ReportDetail b"), whose
-- unqualified Cycle/PeriodFrom/PeriodTo are ReportDetail's, ambiguous, so the grid was never bound.
ALTER TABLE [dbo].[REPORTMAIN] DROP COLUMN [PERIODFROM]
GO
ALTER TABLE [dbo].[REPORTMAIN] DROP COLUMN [PERIODTO]
GO
ALTER TABLE [dbo].[REPORTMAIN] DROP COLUMN [CYCLE]
GO
