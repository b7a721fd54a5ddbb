/*
 * Builds the data set behind a report-writer export and picks the Excel template that will receive
 * it. LoadData fills a ReportWriterProfileItem from page fields and session values. It has
 * adpReportWriter load transaction rows into EMPTRAX and EMPTABLE, plus a summary table EMPTRAXSUM
 * whose shape depends on how many groupings are set and on the report type. It then attaches
 * per-group counts and, when a grid filter is active, keeps only the newest row per key before
 * caching DbConn in the session. getFilterDataBeforeExport reads ColumnTable, so LoadData calls it
 * only after the adapter calls have run. GetGenerateFilename separately maps grouping count,
 * report type and the header flag to a template path.
 */
#region using

using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
#endregion

using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : EPayrollBasePage
    {
        #region private function define
        /// <summary>
        /// Returns a relative template path, or an empty string when no case matches. It reads the
        /// session report type plus the page fields sReportType and sExcludeExportHeader. The later
        /// if blocks run after the earlier ones and can overwrite their result.
        /// </summary>
        private string GetGenerateFilename(string sGroupby1, string sGroupby2, string sGroupby3, string sGroupby4)
        {
            string filename = "";

            // Only the local copy of sGroupby1 changes. sGroupby2 is not cleared, so the value
            // then counts as two groupings. For example, with sGroupby1 = "", sGroupby2 = "DEPT",
            // sGroupby3 = "", sReportType "D", session type "T" and sExcludeExportHeader "1", the
            // D_2 block is taken and the result is EmployeeTransaction_D_2_WOH.xls.
            if (string.IsNullOrEmpty(sGroupby1) && !string.IsNullOrEmpty(sGroupby2))
                sGroupby1 = sGroupby2;

            // A missing or empty session value falls back to "T". The value is trimmed here,
            // unlike the copy stored on the profile item in LoadData.
            string sSessionReportType = Session["RPTTYPE"] != null && !string.IsNullOrEmpty(Session["RPTTYPE"].ToString())
                                    ? Session["RPTTYPE"].ToString().Trim() : "T";

            // This compares with "" rather than IsNullOrEmpty, so a null grouping does not enter
            // this block or the ones below. When the session type is "F", a template is set only
            // if the header flag is non-empty and not "1"; otherwise the path stays empty.
            if (sGroupby1 == "" && sGroupby2 == "")
            {
                if(sSessionReportType == "F")
                {
                    if(!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1")
                        filename = "Template/EmployeeTransaction_F.xls";
                }
                else
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1")
                        filename = "Template/EmployeeTransaction.xls";
                    else
                        filename = "Template/EmployeeTransaction_WOH.xls";
                }
            }

            // A single grouping in a detail ("D") report gets the _D_1 template. The _F variant is
            // used for session type "F", and the _WOH variant is used when the header flag is
            // empty or "1".
            if (sGroupby1 != "" && sGroupby2 == "" && sReportType == "D")
            {
                if (sSessionReportType == "F")
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1")
                        filename = "Template/EmployeeTransaction_D_1_F.xls";
                }
                else
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1")
                        filename = "Template/EmployeeTransaction_D_1.xls";
                    else
                        filename = "Template/EmployeeTransaction_D_1_WOH.xls";
                }
            }

            // The chain tests four groupings first, then three, then two. Each test is a subset of
            // the one before, so the order makes the most specific template win.
            if (sGroupby1 != "" && sGroupby2 != "" && sGroupby3 != "" && sGroupby4 != "" && sReportType == "D")
            {

                if (sSessionReportType == "F")
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1")
                        filename = "Template/EmployeeTransaction_D_4_F.xls";
                }
                else
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1")
                        filename = "Template/EmployeeTransaction_D_4.xls";
                    else
                        filename = "Template/EmployeeTransaction_D_4_WOH.xls";
                }
            }
            else if (sGroupby1 != "" && sGroupby2 != "" && sGroupby3 != "" && sReportType == "D")
            {

                if (sSessionReportType == "F")
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1")
                        filename = "Template/EmployeeTransaction_D_3_F.xls";
                }
                else
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1")
                        filename = "Template/EmployeeTransaction_D_3.xls";
                    else
                        filename = "Template/EmployeeTransaction_D_3_WOH.xls";
                }
            }
            else if (sGroupby1 != "" && sGroupby2 != "" && sReportType == "D")
            {

                if (sSessionReportType == "F")
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1")
                        filename = "Template/EmployeeTransaction_D_2_F.xls";
                }
                else
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1")
                        filename = "Template/EmployeeTransaction_D_2.xls";
                    else
                        filename = "Template/EmployeeTransaction_D_2_WOH.xls";
                }
            }

            // Summary ("S") reports ignore the session type and the header flag. One grouping
            // selects S_1, and two or more select S_2.
            if (sGroupby1 != "" && sGroupby2 == "" && sReportType == "S")
                filename = "Template/EmployeeTransaction_S_1.xls";

            if (sGroupby1 != "" && sGroupby2 != "" && sReportType == "S")
                filename = "Template/EmployeeTransaction_S_2.xls";

            return filename;
        }

        #endregion

        #region public function define
        /// <summary>
        /// Returns DbConn.dbDataSet with EMPTRAX, EMPTABLE and EMPTRAXSUM filled in, or null as
        /// soon as one of the checked adapter calls returns false. It expects the session keys
        /// sReportId, RPTTYPE and sGroupby1 to sGroupby4 and sOrderby1 to sOrderby4 to be set,
        /// because it calls ToString on most of them directly.
        /// </summary>
        protected DataSet LoadData()
        {
            base.OpenDB();
            DbConn.Timeout = 0;
            // The item gathers period, cycle, groupings and option flags from page fields. Later
            // adapter calls read their filter settings from it.
            ReportWriterProfileItem item = new ReportWriterProfileItem();
            item.PeriodFrom = sPeriodFrom;
            item.PeriodTo = sPeriodTo;
            item.Cycle = sOrigCycle;
            // This throws if sReportId is missing from the session or does not parse as an
            // integer.
            item.ReportId = int.Parse(Session["sReportId"].ToString());
            // Unlike GetGenerateFilename, this keeps an empty or untrimmed session value as it is.
            // The "F" check below trims it before comparing.
            item.ReportType = Session["RPTTYPE"] != null ? Session["RPTTYPE"].ToString() != null ? Session["RPTTYPE"].ToString() : "T" : "T";
            item.Groupby1 = sGroupby1;
            item.Groupby2 = sGroupby2;
            item.Groupby3 = sGroupby3;
            item.Groupby4 = sGroupby4;
            item.GrandTotal = sGrandTotal;
            item.IncludeResign = sIncludeResign;
            item.IncludeZero = IncludeZero;
            item.ExcludeZeroValue = ExcludeZeroValue;
            item.IncludeDataBeforeHired = IncludeDataBeforeHired;
            item.PrintAllEmployees = PrintAllEmployees;
            item.PrintRemark = PrintRemark;
            item.OrderbySeq = ddlOrderBy.SelectedValue.ToString().Trim();
            #region "Open Temporary Table"

            // If the session holds no table for a key, an empty DataTable is passed instead, so
            // the adapter calls always receive a non-null table.
            DataTable dtSQLField = new DataTable();
            if (Session["dtSQLField"] != null)
            {
                dtSQLField = (DataTable)Session["dtSQLField"];
            }

            DataTable dtFromToField = new DataTable();
            if (Session["dtFromToField"] != null)
            {
                dtFromToField = (DataTable)Session["dtFromToField"];
            }

            bool breturn;
            // For filter-type reports, a filter lookup loads LoadPeriodCheck. Its first row can
            // replace the page's period and cycle before any transaction rows are read.
            if (item.ReportType != null && !string.IsNullOrEmpty(item.ReportType) && item.ReportType.Trim() == "F")
            {
                breturn = adpReportWriter.OpenReportMainByFilter(ref DbConn, false, item, "LoadPeriodCheck");
                if (!breturn)
                    return null;

                // Each of FPERIODFROM, FPERIODTO and FCYCLE overrides the page value only when it
                // is non-empty.
                if (DbConn.dbDataSet.Tables["LoadPeriodCheck"] != null && DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows.Count > 0)
                {
                    item.PeriodFrom = !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODFROM"].ToString()) ? DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODFROM"].ToString() : item.PeriodFrom;
                    item.PeriodTo = !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODTO"].ToString()) ? DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODTO"].ToString() : item.PeriodTo;

                    string sFCycle = string.Empty;
                    if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString()))
                    {
                        // A comma list is turned into a quoted-list body, for example "M1,M2"
                        // becomes "M1','M2". Only a single value is trimmed; entries in a list
                        // keep their spaces.
                        if (DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString().Contains(","))
                            sFCycle = DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString().Replace(",", "','");
                        else
                            sFCycle = DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString().Trim();
                    }

                    item.Cycle = !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString()) ? sFCycle : item.Cycle;
                }
            }

            // EMPTRAX is loaded first because every summary call below reads
            // DbConn.dbDataSet.Tables["EMPTRAX"]. The grouping values come from the session here,
            // while the filename and subtotal logic use the page fields.
            breturn = adpReportWriter.OpenTempTransTable(dtSQLField, dtFromToField, ref DbConn, false, item, Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), Session["sGroupby4"].ToString(), "EMPTRAX");
            if (!breturn)
                return null;
            // EMPTABLE is loaded with the same groupings plus the four session sort keys.
            breturn = adpReportWriter.OpenEmpTraxTable(dtSQLField, dtFromToField, ref DbConn, false, item, "EMPTABLE", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), Session["sGroupby4"].ToString(), Session["sOrderby1"].ToString(), Session["sOrderby2"].ToString(), Session["sOrderby3"].ToString(), Session["sOrderby4"].ToString(), "T");
            if (!breturn)
                return null;
            #endregion

            #region "Add Sum Table (Only for Emp_TRx)"

            // ColumnTable must already be in the data set at this point. The two branches differ
            // only in how they treat a first grouping of "2ND": this branch treats it like any
            // other grouping. The results of the summary calls are not checked.
            if (DbConn.dbDataSet.Tables["ColumnTable"].Select("TableName='LEAV_TRX'").Length > 0)
            {
                if (Session["sGroupby1"].ToString() == "" && Session["sGroupby2"].ToString() == "" && sReportType == "")
                {
                    breturn = adpReportWriter.OpenTranSumTable(ref DbConn, false, "EMPTRAXSUM", DbConn.dbDataSet.Tables["EMPTRAX"]);
                }

                if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() == "" && (sReportType == "D" || sReportType == "S"))
                {
                    breturn = adpReportWriter.OpenTranSumTableByGroup1(ref DbConn, false, "EMPTRAXSUM", Session["sGroupby1"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }

                // The four-, three- and two-grouping calls also produce EMPTRAXSUM1 besides
                // EMPTRAXSUM. For example, sGroupby1 = "DEPT", sGroupby2 = "GRADE", sGroupby3 = ""
                // with report type "S" reaches OpenTranSumTableByGroup12.
                if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() != "" && Session["sGroupby3"].ToString() != "" && Session["sGroupby4"].ToString() != "" && (sReportType == "D" || sReportType == "S"))
                {
                    breturn = adpReportWriter.OpenTranSumTableByGroup14(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), Session["sGroupby4"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
                else if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() != "" && Session["sGroupby3"].ToString() != "" && (sReportType == "D" || sReportType == "S"))
                {
                    breturn = adpReportWriter.OpenTranSumTableByGroup13(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
                else if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() != "" && (sReportType == "D" || sReportType == "S"))
                {
                    breturn = adpReportWriter.OpenTranSumTableByGroup12(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
            }
            else
            {
                // With no groupings, the plain summary call runs only when sReportType is empty.
                // With groupings, it needs "D" or "S", so other combinations leave EMPTRAXSUM
                // unbuilt by this section.
                if (Session["sGroupby1"].ToString() == "" && Session["sGroupby2"].ToString() == "" && sReportType == "")
                {
                    breturn = adpReportWriter.OpenTranSumTable(ref DbConn, false, "EMPTRAXSUM", DbConn.dbDataSet.Tables["EMPTRAX"]);
                }

                //For 1 Group By case
                if (Session["sGroupby1"].ToString() != "" && Session["sGroupby1"].ToString() != "2ND" && Session["sGroupby2"].ToString() == "" && (sReportType == "D" || sReportType == "S"))
                {
                    breturn = adpReportWriter.OpenTranSumTableByGroup1(ref DbConn, false, "EMPTRAXSUM", Session["sGroupby1"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }

                //For 4 Group By case
                if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() != "" && Session["sGroupby3"].ToString() != "" && Session["sGroupby4"].ToString() != "" && (sReportType == "D" || sReportType == "S"))
                {
                    breturn = adpReportWriter.OpenTranSumTableByGroup14(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), Session["sGroupby4"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
                else if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() != "" && Session["sGroupby3"].ToString() != "" && (sReportType == "D" || sReportType == "S"))
                {
                    breturn = adpReportWriter.OpenTranSumTableByGroup13(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
                else if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() != "" && (sReportType == "D" || sReportType == "S"))
                {
                    breturn = adpReportWriter.OpenTranSumTableByGroup12(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
                //For 2 Group By case 2ND
                else if (Session["sGroupby1"].ToString() != "" && Session["sGroupby1"].ToString() == "2ND" && adpReportWriter.GetTrxFlag(ref DbConn, false, item.ReportId) != 0)
                {
                    // The "2ND" case is reached only when the earlier else-if tests fail, for
                    // example when sGroupby2 is empty. Even then it runs only if GetTrxFlag
                    // returns a non-zero value for the report.
                    breturn = adpReportWriter.OpenTranSumTableByGroup12(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
            }
            #endregion

            #region for Remove the EMPTRAXSUM Trans if SubTotal with Unticked (D only)
            // Clear removes the rows but keeps the columns, so the Count columns below can still
            // be added to the emptied table.
            if (SubTotal == "0" && sReportType == "D" && (sGroupby1 != "" || sGroupby2 != ""
                || sGroupby3 != "" || sGroupby4 != ""))
            {
                DbConn.dbDataSet.Tables["EMPTRAXSUM"].Clear();
            }
            #endregion

            // dtSubCount holds precomputed counts keyed by GB1 to GB4. When it exists and SubTotal
            // is not "1", EMPTRAXSUM gets no extra columns at all.
            if (DbConn.dbDataSet.Tables.Contains("dtSubCount"))
            {
                if (SubTotal == "1")
                {
                    // Both columns are strings, and a row stays DBNull when no dtSubCount row
                    // matches it.
                    DbConn.dbDataSet.Tables["EMPTRAXSUM"].Columns.Add("Count", typeof(string));
                    DbConn.dbDataSet.Tables["EMPTRAXSUM"].Columns.Add("SubTotal_by_GB1", typeof(string));
                    if (DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows.Count > 0)
                    {
                        // For each count row, the inner loop finds the first summary row with
                        // equal trimmed keys and copies Count and SubTotal_by_GB1 into it. The
                        // break means each count row fills at most one summary row. The cost is
                        // rows(dtSubCount) × rows(EMPTRAXSUM).
                        for (int i = 0; i < DbConn.dbDataSet.Tables["dtSubCount"].Rows.Count; i++)
                        {
                            for (int j = 0; j < DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows.Count; j++)
                            {
                                // The number of keys compared follows the number of page groupings
                                // set, checked from four down to one. For example, with DEPT and
                                // GRADE set, a count row with GB1 "HR " and GB2 "M1" matches a
                                // summary row with GB1 "HR" and GB2 "M1" after trimming.
                                if (sGroupby4 != "" && sGroupby3 != "" && sGroupby2 != "" && sGroupby1 != "")
                                {
                                    if (DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["GB1"].ToString().Trim() == DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["GB1"].ToString().Trim()
                                    && DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["GB2"].ToString().Trim() == DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["GB2"].ToString().Trim()
                                    && DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["GB3"].ToString().Trim() == DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["GB3"].ToString().Trim()
                                    && DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["GB4"].ToString().Trim() == DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["GB4"].ToString().Trim())
                                    {
                                        DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["Count"] = DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["Count"].ToString();
                                        DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["SubTotal_by_GB1"] = DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["SubTotal_by_GB1"].ToString();
                                        break;
                                    }
                                }
                                else if (sGroupby3 != "" && sGroupby2 != "" && sGroupby1 != "")
                                {

                                    if (DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["GB1"].ToString().Trim() == DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["GB1"].ToString().Trim()
                                    && DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["GB2"].ToString().Trim() == DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["GB2"].ToString().Trim()
                                    && DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["GB3"].ToString().Trim() == DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["GB3"].ToString().Trim())
                                    {
                                        DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["Count"] = DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["Count"].ToString();
                                        DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["SubTotal_by_GB1"] = DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["SubTotal_by_GB1"].ToString();
                                        break;
                                    }
                                }
                                else if (sGroupby2 != "" && sGroupby1 != "")
                                {
                                    if (DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["GB1"].ToString().Trim() == DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["GB1"].ToString().Trim()
                                    && DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["GB2"].ToString().Trim() == DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["GB2"].ToString().Trim())
                                    {
                                        DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["Count"] = DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["Count"].ToString();
                                        DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["SubTotal_by_GB1"] = DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["SubTotal_by_GB1"].ToString();
                                        break;
                                    }
                                }
                                else
                                {
                                    if (DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["GB1"].ToString().Trim() == DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["GB1"].ToString().Trim())
                                    {
                                        DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["Count"] = DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["Count"].ToString();
                                        DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows[j]["SubTotal_by_GB1"] = DbConn.dbDataSet.Tables["dtSubCount"].Rows[i]["SubTotal_by_GB1"].ToString();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Without dtSubCount, only an empty Count column is added.
                DbConn.dbDataSet.Tables["EMPTRAXSUM"].Columns.Add("Count", typeof(string));
                if (string.IsNullOrEmpty(sGroupby1) && string.IsNullOrEmpty(sGroupby2) && string.IsNullOrEmpty(sGroupby3) && string.IsNullOrEmpty(sGroupby4))
                {
                    // With no groupings, an empty summary table gets one blank row, so the table
                    // never reaches the export with zero rows.
                    if (DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows.Count == 0)
                        DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows.Add();
                }
            }

            // This sets sFilteredDateCol and sFilterHeading from the grid, which the block below
            // depends on.
            getFilterDataBeforeExport();

            #region to filter out older transactions when filter with SALARY, INSURANCE
            // cached is a schema-only clone of EMPTRAX that temporarily holds the kept rows.
            DataTable dtRawData = null, cached = null;
            // An empty GridView cell renders as "&nbsp;", so that counts as no filter.
            if (sDdlFilter != "" && sDdlFilter != string.Empty && sDdlFilter != "&nbsp;")
            {
                if (sFilteredDateCol != string.Empty && sFilterHeading != string.Empty)
                {
                    // EMP_ALW and INSURAN are the only table names handled here. Any other
                    // filtered table leaves EMPTRAX unchanged.
                    if (sFilterHeading == "EMP_ALW")
                    {
                        dtRawData = DbConn.dbDataSet.Tables["EMPTRAX"];
                        if (dtRawData.Rows.Count > 0)
                        {
                            // The rows are sorted newest-first by the filter date column; nulls
                            // compare as lowest, so they sort last. Grouping by employee and
                            // allowance code then keeps the first row of each group. For example,
                            // rows for 001/HSE dated January and March reduce to the March row.
                            // The sort is stable, so when dates tie, the earlier table row wins.
                            var relevantRows = dtRawData.AsEnumerable()
                                    .OrderByDescending(row => row.IsNull(sFilteredDateCol) ? null : row[sFilteredDateCol])
                                    .GroupBy(row => new { EMPNO = row["EMP_NO"].ToString(), ALLOW = row["ALLOW_CODE"].ToString() })
                                    .Select(group => group.First())
                                    .ToList();

                            //Build a new table that contains the selected rows
                            cached = dtRawData.Clone();
                            foreach (DataRow row in relevantRows)
                            {
                                cached.ImportRow(row);
                            }

                            //Clear the raw data and set the cached rows
                            dtRawData.Clear();
                            // The kept rows are copied back into the same EMPTRAX instance rather
                            // than replacing the table. Anything that already references
                            // DbConn.dbDataSet.Tables["EMPTRAX"] therefore sees the filtered rows.
                            foreach (var dr in cached.Rows)
                            {
                                DataRow nRow = dtRawData.NewRow();
                                nRow.ItemArray = ((DataRow)dr).ItemArray;
                                dtRawData.Rows.Add(nRow);
                            }
                        }
                    }

                    if (sFilterHeading == "INSURAN")
                    {
                        dtRawData = DbConn.dbDataSet.Tables["EMPTRAX"];
                        if (dtRawData.Rows.Count > 0)
                        {
                            // This is the same newest-row reduction, keyed by EMP_CODE and
                            // INSURANCE_CODE instead of EMP_NO and ALLOW_CODE.
                            var relevantRows = dtRawData.AsEnumerable()
                                    .OrderByDescending(row => row.IsNull(sFilteredDateCol) ? null : row[sFilteredDateCol])
                                    .GroupBy(row => new { EMPNO = row["EMP_CODE"].ToString(), INSURAN = row["INSURANCE_CODE"].ToString() })
                                    .Select(group => group.First())
                                    .ToList();

                            //Build a new table that contains the selected rows
                            cached = dtRawData.Clone();
                            foreach (DataRow row in relevantRows)
                            {
                                cached.ImportRow(row);
                            }

                            //Clear the raw data and set the cached rows
                            dtRawData.Clear();
                            foreach (var dr in cached.Rows)
                            {
                                DataRow nRow = dtRawData.NewRow();
                                nRow.ItemArray = ((DataRow)dr).ItemArray;
                                dtRawData.Rows.Add(nRow);
                            }
                        }
                    }



                }

            }
            #endregion
            // The connection wrapper and its filled data set are kept in the session under
            // ReportWriter_DbConn, so later requests can reuse the loaded tables.
            Session["ReportWriter_DbConn"] = DbConn;
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Sets sDdlFilter, sGVFilteredDateCol, sFilteredDateCol and sFilterHeading from GridView3
        /// and ColumnTable. It needs ColumnTable to be present in DbConn.dbDataSet.
        /// </summary>
        public void getFilterDataBeforeExport()
        {
            foreach (GridViewRow row in GridView3.Rows)
            {
                // sDdlFilter is overwritten on every row. If no row has a filter, it ends with the
                // last row's cell 7 text and sGVFilteredDateCol keeps its earlier value. With an
                // empty grid, neither is touched.
                sDdlFilter = row.Cells[7].Text;
                if (sDdlFilter != "" && sDdlFilter != string.Empty && sDdlFilter != "&nbsp;")
                {
                    // Cell 4 of the first filtered row holds the column header text used for the
                    // ColumnTable lookup.
                    sGVFilteredDateCol = row.Cells[4].Text;
                    break;
                }
            }

            if (DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count > 0 && sGVFilteredDateCol != string.Empty)
            {
                // The header text is matched against ColumnTable.Header to get the data column
                // name, and then the same match gives the source table name. Both lookups take the
                // first match and return null when none exists.
                sFilteredDateCol = DbConn.dbDataSet.Tables["ColumnTable"]
                   .AsEnumerable()
                   .Where(row => row.Field<string>("Header") != null && row.Field<string>("Header") == sGVFilteredDateCol)
                   .Select(row => row.Field<string>("ColumnName"))
                   .FirstOrDefault();

                sFilterHeading = DbConn.dbDataSet.Tables["ColumnTable"]
                   .AsEnumerable()
                   .Where(row => row.Field<string>("Header") != null && row.Field<string>("Header") == sGVFilteredDateCol)
                   .Select(row => row.Field<string>("TableName"))
                   .FirstOrDefault();
            }
        }
        #endregion
    }
}
