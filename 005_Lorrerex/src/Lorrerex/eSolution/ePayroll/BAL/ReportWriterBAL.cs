/*
 * Report-writer business methods that read and save report definitions and run report queries
 * through data-access classes, handing the results back as DataSets. Every database method shares
 * the inherited zo field: when zo is null the method creates a DbConnect, opens it with a token
 * built from the access token, and closes it and resets zo to null when done; when zo is already
 * set, the method uses it and leaves it open. Save deletes a report's existing detail rows and
 * writes a new ordered set in one transaction, but only begins, commits or rolls back that
 * transaction when it opened the connection itself. OpenTempTransTable loads the report's details,
 * active codes, distinct table names and group exclusions, then passes them all to
 * ReportWriterDAL.SelectResult. SortBy and GetFullTableName only reshape values in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;

using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;

using Lorrerex.DbUtil;

using Lorrerex.WebUtil;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class ReportWriterBAL : BaseBAL, IReportWriterBAL
    {
        public ReportWriterBAL()
        {
        }

        /// <summary>
        /// Hands dbconnect to the base class; when that leaves zo set, the methods below run on it
        /// and neither open nor close it.
        /// </summary>
        public ReportWriterBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
        }

        /// <summary>
        /// Returns the DAL's result directly; the finally block still runs after that value is
        /// computed, so a connection opened here is closed before the caller sees the result.
        /// </summary>
        public bool CheckReportMainTable(ReportMain ReportObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            ReportMainDAL reportMainDAL = new ReportMainDAL();

            bool blnTransBegin = false;

            DataSet objDataSet = new DataSet();

            try
            {
                // A null zo means this call owns the connection; blnTransBegin records that
                // ownership, though no transaction is started in this method.
                if (zo == null)
                {
                    blnTransBegin = true;

                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);

                }

                return reportMainDAL.CheckReportMainTable(ReportObj, zo);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                // Only the owning call closes and clears zo, so the next call opens a fresh
                // connection, while a connection the caller supplied stays open.
                if (blnTransBegin)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// ReportObj is passed by ref but never reassigned here; the same object is handed to the
        /// DAL.
        /// </summary>
        public void ReportMain_Insert(ref ReportMain ReportObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            ReportMainDAL reportMainDAL = new ReportMainDAL();

            bool blnTransBegin = false;

            try
            {
                if (zo == null)
                {
                    blnTransBegin = true;

                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);

                }

                reportMainDAL.ReportMain_Insert(ReportObj, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnTransBegin)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        public DataSet GetReportMain(ReportMain ReportObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            ReportMainDAL reportMainDAL = new ReportMainDAL();

            bool blnTransBegin = false;

            DataSet objDataSet = new DataSet();

            try
            {
                if (zo == null)
                {
                    blnTransBegin = true;

                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);

                }

                // The DAL's table becomes the only table of a new DataSet; if the DAL throws,
                // nothing is returned and the exception is rethrown after cleanup.
                objDataSet.Tables.Add(reportMainDAL.GetReportMain(ReportObj, zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnTransBegin)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return objDataSet;
        }

        public DataSet GetReportMainByReportID(ReportMain ReportObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            ReportMainDAL reportMainDAL = new ReportMainDAL();

            bool blnTransBegin = false;

            DataSet objDataSet = new DataSet();

            try
            {
                if (zo == null)
                {
                    blnTransBegin = true;

                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);

                }

                objDataSet.Tables.Add(reportMainDAL.GetReportMainByReportID(ReportObj, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnTransBegin)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return objDataSet;
        }

        /// <summary>
        /// Same pattern as the ReportMain reads, but on the detail DAL with a ReportDetail filter
        /// object.
        /// </summary>
        public DataSet GetReportDtl(ReportDetail ReportObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            ReportDetailDAL reportDetailDAL = new ReportDetailDAL();

            bool blnTransBegin = false;

            DataSet objDataSet = new DataSet();

            try
            {
                if (zo == null)
                {
                    blnTransBegin = true;

                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);

                }

                objDataSet.Tables.Add(reportDetailDAL.GetReportDtl(ReportObj, zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnTransBegin)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return objDataSet;
        }

        /// <summary>
        /// Builds a two-column list of ColumnName and a qualified Value from the input rows, with
        /// no database access despite building a DbToken.
        /// </summary>
        public DataSet SortBy(DataTable dt, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            DataTable dtTemp = new DataTable();

            DataSet objDataSet = new DataSet();

            try
            {
                // A freshly created table always has no rows, so this always adds the two columns
                // and one empty first row.
                if (dtTemp.Rows.Count == 0)
                {
                    dtTemp.Columns.Add("ColumnName");
                    dtTemp.Columns.Add("Value");
                    dtTemp.Rows.Add();
                }

                // Starts at 1 because row 0 is the blank row; output row i is filled from input
                // row i-1, so an empty input returns just the blank row. Example: input TableName
                // "EMP", ColumnName "NAME" gives row 1 with ColumnName "NAME" and Value
                // "EMP.NAME".
                for (int i = 1; i < dt.Rows.Count + 1; i++)
                {
                    dtTemp.Rows.Add();
                    dtTemp.Rows[i]["ColumnName"] = dt.Rows[i - 1]["ColumnName"].ToString();
                    // The input table must have ColumnName and TableName columns, or the indexer
                    // throws.
                    dtTemp.Rows[i]["Value"] = dt.Rows[i - 1]["TableName"].ToString() + "." + dt.Rows[i - 1]["ColumnName"].ToString();
                }

                objDataSet.Tables.Add(dtTemp);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return objDataSet;
        }

        /// <summary>
        /// Maps a short table code to a table name; unknown codes, lower-case codes and null all
        /// fall to the default and return string.Empty.
        /// </summary>
        public string GetFullTableName(string Value)
        {
            switch (Value)
            {
                case "EMP":
                    return "EMPLOYEE";
                case "PROS":
                    return "EMP_PROS";
                case "TRX":
                    return "P_HTRX";
                case "MISC":
                    return "EMPMISC";
                case "EPMT":
                    return "EMPLOYMT";
                case "EMSV":
                    return "EMPSERV";
                case "ALW":
                    return "EMP_ALW";
                case "FAMY":
                    return "FAMILY";
                default:
                    return string.Empty;
            }
        }

        public DataSet gv1DataBind(ReportCodeMaster ReportCode_M, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            ReportCodeMasterDAL reportDAL = new ReportCodeMasterDAL();
            DataSet objDataSet = new DataSet();
            bool blnTransBegin = false;

            try
            {
                if (zo == null)
                {
                    blnTransBegin = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                // Wraps the code-master table from the DAL in a new DataSet, using the same
                // connection-ownership rule as the other reads.
                objDataSet.Tables.Add(reportDAL.gv1DataBind(ReportCode_M, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnTransBegin)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return objDataSet;
        }

        /// <summary>
        /// Replaces a report's detail rows with the rows in ds, numbered by their order; ds is
        /// changed in place and also returned.
        /// </summary>
        public DataSet Save(ReportMain ReportObj, ref DataSet ds, string[] sortedIDs, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            ReportDetailDAL reportDAL = new ReportDetailDAL();

            bool blnTransBegin = false;

            DataView dv;

            DataTable TempTable = ds.Tables[0];

            try
            {
                if (zo == null)
                {
                    blnTransBegin = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);

                    // A transaction is begun only on a connection this call opened; on a caller's
                    // connection the deletes and inserts run in whatever transaction the caller
                    // manages.
                    zo.TransBegin();
                }

                // Existing details are removed in two DAL calls, with the filters "IN" and "",
                // before any new rows are inserted, so a failure after this point leaves nothing
                // saved when the transaction is owned and rolled back.
                bool b = reportDAL.DeleteReportDetailByFilter(ReportObj, "IN", zo);
                b = reportDAL.DeleteReportDetailByFilter(ReportObj, "", zo);

                if (sortedIDs != null)
                {
                    DataTable dt = new DataTable();
                    dt.Columns.Add("Sort", typeof(int));
                    dt.Columns.Add("ColumnName", typeof(string));
                    dt.Columns.Add("TableName", typeof(string));
                    dt.Columns.Add("Width", typeof(string));
                    dt.Columns.Add("Heading", typeof(string));
                    dt.Columns.Add("Description", typeof(string));
                    dt.Columns.Add("Cycle", typeof(string));
                    dt.Columns.Add("DataType", typeof(string));
                    dt.Columns.Add("CodeFlag", typeof(string));

                    // Rebuilds the rows in the order of sortedIDs: each ID selects rows whose Sort
                    // equals it, so an ID with no match adds nothing and a repeated ID adds its
                    // rows twice. The filter is built by concatenation, so each entry must be a
                    // valid expression value such as "3", or Select throws.
                    for (int i = 0; i < sortedIDs.Length; i++)
                    {
                        DataRow[] rowArray = ds.Tables["TempTable"].Select("Sort = " + sortedIDs[i].ToString());

                        foreach (DataRow row in rowArray)
                        {
                            DataRow r = dt.NewRow();

                            r["Sort"] = row["Sort"];
                            r["ColumnName"] = row["ColumnName"];
                            r["TableName"] = row["TableName"];
                            r["Width"] = row["Width"];
                            r["Heading"] = row["Heading"];
                            r["Description"] = row["Description"];
                            r["Cycle"] = row["Cycle"];
                            r["DataType"] = row["DataType"];
                            r["CodeFlag"] = row["CodeFlag"];

                            dt.Rows.Add(r);
                        }
                    }

                    TempTable = dt;
                    TempTable.TableName = "TempTable";
                    // Remove throws if ds has no table named "TempTable"; after Add the rebuilt
                    // table is the last in the collection, so it is no longer at index 0 if ds
                    // held other tables.
                    ds.Tables.Remove("TempTable");
                    ds.Tables.Add(TempTable);

                    dv = TempTable.DefaultView;
                }
                else
                {
                    // Without sortedIDs the order comes from sorting the default view by the Sort
                    // column; the rows themselves are not reordered.
                    dv = TempTable.DefaultView;
                    dv.Sort = "Sort";
                }

                for (int i = 0; i < dv.Count; i++)
                {
                    ReportDetail obj = new ReportDetail(ReportObj);

                    obj.FieldType = dv[i]["DataType"].ToString();
                    obj.ColumnName = dv[i]["ColumnName"].ToString();
                    obj.ColumnDescr = dv[i]["Description"].ToString();
                    obj.Header = dv[i]["Heading"].ToString();
                    obj.CodeFlag = dv[i]["CodeFlag"].ToString();
                    // Width must be an integer string; an empty or non-numeric value throws
                    // FormatException, which rolls back an owned transaction.
                    obj.Width = Convert.ToInt32(dv[i]["Width"].ToString());
                    obj.Cycle.Code = dv[i]["Cycle"].ToString();
                    obj.PeriodFrom.Value = "";
                    obj.PeriodTo.Value = "";
                    // FieldId is the 1-based position in the view, so the first row saved gets 1
                    // whatever its Sort value was.
                    obj.FieldId = (i + 1);
                    obj.TableName = dv[i]["TableName"].ToString();

                    reportDAL.Insert(obj, zo);
                }

                // The commit runs only when the transaction was begun in this method.
                if (blnTransBegin)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // The DbConnect error message is copied to ReportObj before rollback; on a
                // caller's connection neither happens, and the exception is left for the caller to
                // handle.
                if (blnTransBegin)
                {
                    ReportObj.ErrMsg = zo.ErrMsg;

                    zo.TransRollback();
                }

                throw ex;
            }
            finally
            {
                if (blnTransBegin)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Runs a report: gathers its definition and lookup tables on one connection, asks
        /// ReportWriterDAL to build the result, and returns the result with that DAL's side tables.
        /// </summary>
        public DataSet OpenTempTransTable(Period period, ReportWriter ReportWriterObj, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            ReportDetailDAL reportDetailDAL = new ReportDetailDAL();
            ReportCodeMasterDAL reportCodeMasterDAL = new ReportCodeMasterDAL();
            BackPayDAL BackPayDAL = new BackPayDAL();
            ReportWriterDAL rwDAL = new ReportWriterDAL();

            DataSet objDataSet = new DataSet();

            bool blnTransBegin = false;


            try
            {
                if (zo == null)
                {
                    blnTransBegin = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);

                }

                ReportMain ReportMainObj = new ReportMain();
                ReportMainObj.ID = ReportWriterObj.ReportId;
                // The details are loaded by the report ID taken from ReportWriterObj, not from a
                // stored ReportMain.
                DataTable dtReportDtl = reportDetailDAL.LoadByReportMainID(ReportMainObj, zo);

                dtReportDtl.TableName = "ReportDTL";
                // Sorting sets only the default view's order by FieldId; the table rows keep their
                // loaded order.
                dtReportDtl.DefaultView.Sort = "FieldId";

                ReportCodeMaster ReportCodeMasterObj = new ReportCodeMaster();
                // Only code-master rows with IsUsing "1" are loaded for the query.
                ReportCodeMasterObj.IsUsing = "1";
                DataTable dtReportCodeMaster = reportCodeMasterDAL.LoadbyIsUsing(ReportCodeMasterObj, zo);
                ReportCodeMasterObj = null;

                DataTable dtDistinctTableNames = reportDetailDAL.LoadDistinctTableNamebyReportId(ReportMainObj, zo);
                ReportMainObj = null;

                DataTable dtGroupExcludeFrom = BackPayDAL.GetGroupExcludeFrom(zo);

                // SelectResult also fills rwDAL.dtErrorLog, dtEMPTRAXSUM and dtGTotal, so those
                // are read only after this call.
                DataTable dtSelectResult = rwDAL.SelectResult(period, ReportWriterObj, query, dtReportDtl, dtReportCodeMaster, dtDistinctTableNames, dtGroupExcludeFrom, zo);

                DataTable errorLog = rwDAL.dtErrorLog;
                // The error log is renamed so it can be found by name in the returned DataSet.
                errorLog.TableName = "dtErrorLog";

                // The add order fixes each table's index: 0 the select result, 1 dtEMPTRAXSUM, 2
                // dtGTotal, 3 ReportDTL, 4 dtErrorLog; two tables with the same name would make
                // Add throw.
                objDataSet.Tables.Add(dtSelectResult);
                objDataSet.Tables.Add(rwDAL.dtEMPTRAXSUM);
                objDataSet.Tables.Add(rwDAL.dtGTotal);
                objDataSet.Tables.Add(dtReportDtl);
                objDataSet.Tables.Add(errorLog);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                if (blnTransBegin)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return objDataSet;

        }

    }
}
