/*
 * Builds the dataset behind a report-writer page, plus a helper that ends processes by name.
 * LoadData reads report settings from page fields, session and query string, then calls the
 * adapter to fill EMPTRAX, EMPTABLE and ColumnTable. It may regroup EMPTRAX so every employee
 * appears in a leave listing, then builds the EMPTRAXSUM summary chosen by how many group-by keys
 * are set and by the report type, and attaches subtotal counts. Last, it can keep only the
 * latest-dated row per employee and code. Every step works on the one DbConn dataset in order,
 * because each reads tables that earlier steps created; the finished connection is kept in
 * Session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Web;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;

using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterReport : EPayrollBasePage
    {
        #region Kill Process
        /// <summary>
        /// Asks each process with this name to close its main window and kills it when that request
        /// returns false. The first exception from any process stops the loop and returns quietly,
        /// so later processes with the same name are left running.
        /// </summary>
        public void KillProcess(string processName)
        {
            Process MyProcess = new Process();
            try
            {
                foreach (Process clsProcess in Process.GetProcessesByName(processName))
                {
                    if (!clsProcess.CloseMainWindow())
                    {
                        clsProcess.Kill();
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }
        #endregion

        protected DataSet LoadData()
        {
            // DbConn is opened once here and passed by ref to every adapter call below, so all
            // tables land in its single dbDataSet.
            OpenDB();
            // Set before any adapter call so every query this method runs uses this timeout value.
            DbConn.Timeout = 0;
            #region Initialize Property
            ReportWriterProfileItem reportProfileItem = new ReportWriterProfileItem();
            reportProfileItem.PeriodFrom = sPeriodFrom;
            reportProfileItem.PeriodTo = sPeriodTo;
            reportProfileItem.Cycle = sOrigCycle;
            // Session "sReportId" must be present and numeric, or ToString or int.Parse throws
            // before any data is loaded.
            reportProfileItem.ReportId = int.Parse(Session["sReportId"].ToString());
            // Falls back to "T" when the session has no report type, so the filter branch below
            // runs only for an explicit "F".
            reportProfileItem.ReportType = Session["RPTTYPE"] != null? Session["RPTTYPE"].ToString() != null ? Session["RPTTYPE"].ToString() : "T" : "T";
            reportProfileItem.Groupby1 = sGroupby1;
            reportProfileItem.Groupby2 = sGroupby2;
            reportProfileItem.Groupby3 = sGroupby3;
            reportProfileItem.Groupby4 = sGroupby4;
            reportProfileItem.OrderbySeq = sOrderbySeq;
            reportProfileItem.GrandTotal = sGrandTotal;
            reportProfileItem.IncludeResign = sIncludeResign;
            reportProfileItem.IncludeZero = IncludeZero;
            reportProfileItem.ExcludeZeroValue = ExcludeZeroValue;
            reportProfileItem.IncludeDataBeforeHired = IncludeDataBeforeHired;
            reportProfileItem.PrintAllEmployees = PrintAllEmployees;
            // PrintRemark is copied only when the session's customization code is "UEMS";
            // otherwise the profile keeps its default.
            if(EPayrollSession.Customize_Company == "UEMS") reportProfileItem.PrintRemark = PrintRemark;
            #endregion

            #region SQLField & FromToField

            // Column definitions saved in the session by an earlier step are reused; a missing key
            // leaves an empty table rather than null for the adapter calls.
            DataTable dt = new DataTable();

            if (Session["dtSQLField"] != null)
            {
                dt = (DataTable)Session["dtSQLField"];
            }

            DataTable dt1 = new DataTable();

            if (Session["dtFromToField"] != null)
            {
                dt1 = (DataTable)Session["dtFromToField"];
            }
            #endregion

            // Filter-type reports read stored period and cycle values first, and these override
            // the page's own period and cycle.
            if (reportProfileItem.ReportType != null && !string.IsNullOrEmpty(reportProfileItem.ReportType) && reportProfileItem.ReportType.Trim() == "F")
            {
                bool bLoadResult = adpReportWriter.OpenReportMainByFilter(ref DbConn, false, reportProfileItem, "LoadPeriodCheck");
                // A failed load aborts the whole report with null; callers must handle a null
                // dataset.
                if (!bLoadResult) return null;
                if (DbConn.dbDataSet.Tables["LoadPeriodCheck"] != null && DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows.Count > 0)
                {
                    // Only non-empty stored values replace the page's period; an empty FPERIODFROM
                    // or FPERIODTO keeps what the page supplied.
                    reportProfileItem.PeriodFrom = !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODFROM"].ToString()) ? DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODFROM"].ToString() : reportProfileItem.PeriodFrom;
                    reportProfileItem.PeriodTo = !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODTO"].ToString()) ? DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODTO"].ToString() : reportProfileItem.PeriodTo;
                    string CycleList = string.Empty;
                    // Commas become quote-comma-quote, so "A,B" becomes "A','B"; a single value
                    // such as " A " is only trimmed to "A", and a comma list is not trimmed.
                    if(!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString())) CycleList = DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString().Contains(",") ? DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString().Replace(",", "','") : DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString().Trim();
                    reportProfileItem.Cycle = !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString()) ? CycleList : reportProfileItem.Cycle;
                }
            }

            // Fills EMPTRAX from the column tables and profile. Session keys sGroupby1 to
            // sGroupby4 must exist, because ToString is called on them directly; a false result
            // returns null.
            bool bResult = adpReportWriter.OpenTempTransTable(dt, dt1, ref DbConn, false, reportProfileItem, Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), Session["sGroupby4"].ToString(), "EMPTRAX");
            if (!bResult) return null;

            // Fills EMPTABLE with the same grouping keys plus sOrderby1 to sOrderby4, which must
            // also be in the session.
            bResult = adpReportWriter.OpenEmpTraxTable(dt, dt1, ref DbConn, false, reportProfileItem, "EMPTABLE", Session["sGroupby1"].ToString(),
                Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), Session["sGroupby4"].ToString(), Session["sOrderby1"].ToString(), Session["sOrderby2"].ToString(),
                Session["sOrderby3"].ToString(), Session["sOrderby4"].ToString(), "T");
            if (!bResult) return null;

            bool bHasEno = false;
            bool bLeaveInReportSetting = false;
            bool bHasHTRX = false;

            // ColumnTable is read from the dataset here, so one of the adapter calls above is
            // expected to have created it.
            DataTable dtEmpTrax = DbConn.dbDataSet.Tables["EMPTRAX"];
            DataTable dtColumnTable = DbConn.dbDataSet.Tables["ColumnTable"];

            // Each scan stops at the first match; TableName is trimmed before comparing.
            foreach (DataRow dr in dtColumnTable.Rows)
            {
                if (dr["TableName"].ToString().Trim() == "EMPLEAVE")
                {
                    bLeaveInReportSetting = true;
                    break;
                }
            }

            foreach (DataRow dr in dtColumnTable.Rows)
            {
                if (dr["TableName"].ToString().Trim() == "P_HTRX")
                {
                    bHasHTRX = true;
                    break;
                }
            }

            // A substring match, so any column whose name contains LEAVE_CODE sets the flag, not
            // only an exact LEAVE_CODE column.
            for (int i = 0; i < dtEmpTrax.Columns.Count; i++)
            {
                if (dtEmpTrax.Columns[i].ColumnName.Contains("LEAVE_CODE"))
                {
                    bHasEno = true;
                }
            }

            // Clones copy the EMPTRAX schema without rows, so rows can be imported or added later
            // with matching columns.
            DataTable dtWLeaveCode = dtEmpTrax.Clone();
            DataTable dtNLeaveCode = dtEmpTrax.Clone();
            DataTable finalTable = dtEmpTrax.Clone();

            dtWLeaveCode.TableName = "dtWLeaveCode";
            dtNLeaveCode.TableName = "dtNLeaveCode";

            // Regroups rows only when the report asks for all employees, EMPTRAX has a leave-code
            // column and ColumnTable lists an EMPLEAVE field.
            if (reportProfileItem.PrintAllEmployees == "1" && bHasEno != false && bLeaveInReportSetting)
            {
                List<string> pHtrxList = new List<string>();
                foreach (DataRow dr in dtColumnTable.Rows)
                {
                    if (dr["TableName"].ToString().Trim() == "P_HTRX")
                        pHtrxList.Add(dr["ColumnName"].ToString().Trim());
                }
                // Sorts each EMPTRAX row into dtWLeaveCode or dtNLeaveCode by its P_HTRX columns.
                // If ColumnTable lists no P_HTRX column, targetTable stays null and the row is
                // dropped.
                foreach (DataRow dr in dtEmpTrax.Rows)
                {
                    string strLeaveCode = dr["LEAVE_CODE"].ToString().Trim();
                    DataTable targetTable = null;
                    // Once one column selects dtWLeaveCode it stays chosen, because the else
                    // branch sets dtNLeaveCode only while nothing is chosen. Example: empty leave
                    // code, empty START_DATE, columns "0" then "3" gives dtNLeaveCode, then
                    // dtWLeaveCode, which wins.
                    foreach (var column in pHtrxList)
                    {
                        // Each P_HTRX column name must also be a column of EMPTRAX, or the indexer
                        // throws.
                        string strLeaveDays = dr[column.ToString().Trim()].ToString();
                        if (string.IsNullOrEmpty(strLeaveCode) && dr[column.ToString().Trim()].ToString() != "0" && string.IsNullOrEmpty(dr["START_DATE"].ToString().Trim()))
                        {
                            targetTable = dtWLeaveCode;
                        }
                        else if (!string.IsNullOrEmpty(strLeaveCode))
                        {
                            targetTable = dtWLeaveCode;
                        }
                        else
                        {
                            if (targetTable == null) targetTable = dtNLeaveCode;
                        }
                    }
                    if (targetTable != null) targetTable.ImportRow(dr);
                }

                // Adds one placeholder per employee found only in dtNLeaveCode, holding just
                // EMP_NO and EMP_NAME; every other column stays null.
                foreach (DataRow dr in dtNLeaveCode.Rows)
                {
                    string strEmpNo = dr["EMP_NO"]?.ToString() ;

                    // Single quotes are doubled so the EMP_NO fits inside the Select filter
                    // literal. A second dtNLeaveCode row for the same employee finds the
                    // placeholder already added, so only one is created.
                    bool bResults = dtWLeaveCode.Select($"EMP_NO = '{strEmpNo.Replace("'", "''")}'").Length>0 == true ? true : false;

                    if (bResults == false)
                    {
                        DataRow newRow = dtWLeaveCode.NewRow();
                        newRow["EMP_NO"] = dr["EMP_NO"];
                        newRow["EMP_NAME"] = dr["EMP_NAME"];
                        dtWLeaveCode.Rows.Add(newRow);
                    }
                }

                // Copy takes rows as well as schema. Its order is the dtWLeaveCode rows in EMPTRAX
                // order, then the placeholders, and the zeroing below depends on that order.
                finalTable = dtWLeaveCode.Copy();

                // For each P_HTRX field, keeps its value only on the last row of each employee and
                // sets it to 0 on that employee's earlier rows, so totals count the value once.
                if (bHasHTRX)
                {
                    foreach (DataRow dr in dtColumnTable.Rows)
                    {
                        if (dr["TableName"].ToString().Trim() == "P_HTRX")
                        {
                            string columnName = dr["ColumnName"].ToString().Trim();
                            for (int i = 0; i < finalTable.Columns.Count; i++)
                            {
                                // The match is a substring test, but the write below always goes
                                // to columnName itself; several matching columns only repeat the
                                // same work.
                                if (finalTable.Columns[i].ColumnName.Contains(columnName))
                                {
                                    var empToRowIndex = new Dictionary<string, int>();
                                    // Later rows overwrite earlier ones in the map, so it keeps
                                    // the last index per EMP_NO. Example: E1 at rows 0 and 2 maps
                                    // to 2, and row 0 is set to 0.
                                    for (int j = 0; j < finalTable.Rows.Count; j++)
                                    {
                                        string empNo = finalTable.Rows[j]["EMP_NO"].ToString();
                                        empToRowIndex[empNo] = j;
                                    }
                                    for (int j = 0; j < finalTable.Rows.Count; j++)
                                    {
                                        string empNo = finalTable.Rows[j]["EMP_NO"].ToString();
                                        if (j != empToRowIndex[empNo])
                                        {
                                            finalTable.Rows[j][columnName] = 0;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                DataView dvSortedView = finalTable.DefaultView;
                dvSortedView.Sort = "EMP_NO ASC";
                // ToTable builds a new, sorted table. The old EMPTRAX is removed first because a
                // DataSet cannot hold two tables with the same name.
                DataTable sortedDt = dvSortedView.ToTable();

                DbConn.dbDataSet.Tables.Remove("EMPTRAX");
                sortedDt.TableName = "EMPTRAX";
                DbConn.dbDataSet.Tables.Add(sortedDt);
            }
            // Builds EMPTRAXSUM from EMPTRAX. Reports with a LEAV_TRX field use the first set of
            // rules; others use the second, which treats the "2ND" group key separately.
            if (DbConn.dbDataSet.Tables["ColumnTable"].Select("TableName='LEAV_TRX'").Length > 0)
            {
                // This test reads the page field sReportType, not the profile's ReportType set
                // above from the session.
                if (Session["sGroupby1"].ToString() == "" && Session["sGroupby2"].ToString() == "" && sReportType == "")
                {
                    bResult = adpReportWriter.OpenTranSumTable(ref DbConn, false, "EMPTRAXSUM", DbConn.dbDataSet.Tables["EMPTRAX"]);
                }

                // The group1-only case cannot clash with the chain below, because every branch of
                // that chain needs sGroupby2 to be set.
                if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() == "" && (sReportType == "D" || sReportType == "S"))
                {
                    bResult = adpReportWriter.OpenTranSumTableByGroup1(ref DbConn, false, "EMPTRAXSUM", Session["sGroupby1"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }

                // The chain tests the deepest grouping first, so four keys use the 1-4 summary,
                // three keys the 1-3 and two keys the 1-2; each also writes EMPTRAXSUM1.
                if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() != "" && Session["sGroupby3"].ToString() != "" && Session["sGroupby4"].ToString() != "" && (sReportType == "D" || sReportType == "S"))
                {
                    bResult = adpReportWriter.OpenTranSumTableByGroup14(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(),
                        Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), Session["sGroupby4"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
                else if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() != "" && Session["sGroupby3"].ToString() != "" && (sReportType == "D" || sReportType == "S"))
                {
                    bResult = adpReportWriter.OpenTranSumTableByGroup13(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
                else if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() != "" && (sReportType == "D" || sReportType == "S"))
                {
                    bResult = adpReportWriter.OpenTranSumTableByGroup12(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
            }
            else
            {
                if (Session["sGroupby1"].ToString() == "" && Session["sGroupby2"].ToString() == "" && sReportType == "")
                {
                    bResult = adpReportWriter.OpenTranSumTable(ref DbConn, false, "EMPTRAXSUM", DbConn.dbDataSet.Tables["EMPTRAX"]);
                }

                // A first key of "2ND" is kept out of the plain group1 summary here and handled by
                // the last branch of the chain.
                if (Session["sGroupby1"].ToString() != "" && Session["sGroupby1"].ToString() != "2ND" && Session["sGroupby2"].ToString() == "" && (sReportType == "D" || sReportType == "S"))
                {
                    bResult = adpReportWriter.OpenTranSumTableByGroup1(ref DbConn, false, "EMPTRAXSUM", Session["sGroupby1"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }

                if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() != "" && Session["sGroupby3"].ToString() != "" && Session["sGroupby4"].ToString() != "" && (sReportType == "D" || sReportType == "S"))
                {
                    bResult = adpReportWriter.OpenTranSumTableByGroup14(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(),
                        Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), Session["sGroupby4"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
                else if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() != "" && Session["sGroupby3"].ToString() != "" && (sReportType == "D" || sReportType == "S"))
                {
                    bResult = adpReportWriter.OpenTranSumTableByGroup13(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), Session["sGroupby3"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
                else if (Session["sGroupby1"].ToString() != "" && Session["sGroupby2"].ToString() != "" && (sReportType == "D" || sReportType == "S"))
                {
                    bResult = adpReportWriter.OpenTranSumTableByGroup12(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
                else if (Session["sGroupby1"].ToString() != "" && Session["sGroupby1"].ToString() == "2ND" && adpReportWriter.GetTrxFlag(ref DbConn, false, reportProfileItem.ReportId) != 0)
                {
                    bResult = adpReportWriter.OpenTranSumTableByGroup12(ref DbConn, false, "EMPTRAXSUM", "EMPTRAXSUM1", Session["sGroupby1"].ToString(), Session["sGroupby2"].ToString(), DbConn.dbDataSet.Tables["EMPTRAX"]);
                }
            }

            // Detail reports that are grouped but have subtotals off keep the EMPTRAXSUM columns
            // and drop its rows. EMPTRAXSUM must exist by now.
            if (SubTotal == "0" && sReportType == "D" && (((!string.IsNullOrEmpty(sGroupby1)) || (!string.IsNullOrEmpty(sGroupby2)) || (!string.IsNullOrEmpty(sGroupby3))) || (!string.IsNullOrEmpty(sGroupby4))))
            {
                DbConn.dbDataSet.Tables["EMPTRAXSUM"].Clear();
            }

            // The subtotal columns are filled only when a dtSubCount table is present in the
            // dataset.
            if (DbConn.dbDataSet.Tables.Contains("dtSubCount"))
            {
                // The Count and SubTotal_by_GB1 columns are added only when subtotals are on. Both
                // hold strings copied from dtSubCount.
                if (SubTotal == "1")
                {
                    DbConn.dbDataSet.Tables["EMPTRAXSUM"].Columns.Add("Count", typeof(string));
                    DbConn.dbDataSet.Tables["EMPTRAXSUM"].Columns.Add("SubTotal_by_GB1", typeof(string));

                    if (DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows.Count > 0)
                    {


                        // For each dtSubCount row, copies its values to the first EMPTRAXSUM row
                        // whose GB keys match; the break stops the search there, so duplicate
                        // summary rows get nothing.
                        for (int i = 0; i < DbConn.dbDataSet.Tables["dtSubCount"].Rows.Count; i++)
                        {
                            for (int j = 0; j < DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows.Count; j++)
                            {
                                // How many GB keys must match depends on which page group fields
                                // are set. Example: group1 and group2 set, group3 empty, gives a
                                // GB1+GB2 match.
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
                // Without dtSubCount, only an empty Count column is added. With no grouping at
                // all, an empty summary gets one blank row, so EMPTRAXSUM always has a row to show
                // in that case.
                DbConn.dbDataSet.Tables["EMPTRAXSUM"].Columns.Add("Count", typeof(string));
                if ((string.IsNullOrEmpty(sGroupby1)) && (string.IsNullOrEmpty(sGroupby2)) && (string.IsNullOrEmpty(sGroupby3)) && (string.IsNullOrEmpty(sGroupby4)))
                {
                    if (DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows.Count == 0) DbConn.dbDataSet.Tables["EMPTRAXSUM"].Rows.Add();
                }
            }

            // Both query-string keys must be present, because ToString is called on them directly.
            string FilteredCol = Request.QueryString["sGVFilteredDateCol"].ToString();
            string FilteredValues = Request.QueryString["sDdlFilter"].ToString();
            // Sets sFilteredDateCol and sFilterHeading from ColumnTable; the block below reads
            // only those two fields.
            getFilterDataBeforeExport(FilteredCol);

            #region filter result
            DataTable dt2 = null;
            DataTable dt2Group = null;
            // dtResult and dt2 point to the dataset's own EMPTRAX, so the reduction below changes
            // the returned data in place.
            DataTable dtResult = DbConn.dbDataSet.Tables["EMPTRAX"];

            if (sFilteredDateCol != string.Empty && sFilterHeading != string.Empty)
            {
                if (sFilterHeading == "EMP_ALW")
                {
                    dt2 = dtResult;
                    if (dt2.Rows.Count > 0)
                    {
                        // Orders rows by the filter column, null values first, then groups by
                        // employee and allowance code and keeps the last row of each group, which
                        // is the latest-dated one. Example: two E1/A rows with earlier and later
                        // dates keep only the later.
                        var GetLatestHEmployee = dt2.AsEnumerable().OrderBy(row => row.IsNull(sFilteredDateCol) ? null : row[sFilteredDateCol]).GroupBy(row => new { EMP_NO = row["EMP_NO"].ToString(), ALLOW_CODE = row["ALLOW_CODE"].ToString() }).Select(group => group.Last()).ToList();
                        dt2Group = dt2.Clone();
                        foreach (var d in GetLatestHEmployee)
                        {
                            // The kept rows are copied into dt2Group before dt2.Clear() empties
                            // the table they came from, and then copied back.
                            dt2Group.ImportRow(d);
                        }
                        dt2.Clear();
                        foreach (DataRow dr in dt2Group.Rows)
                        {
                            DataRow Newrow = dt2.NewRow();
                            Newrow.ItemArray = dr.ItemArray;
                            dt2.Rows.Add(Newrow);
                        }
                    }
                }
                if (sFilterHeading == "INSURAN")
                {
                    dt2 = dtResult;
                    if (dt2.Rows.Count > 0)
                    {
                        // Same reduction for insurance rows, keyed by EMP_CODE and INSURANCE_CODE;
                        // the anonymous type reuses the property names of the allowance case.
                        var GetLatestHEmployee = dt2.AsEnumerable().OrderBy(row => row.IsNull(sFilteredDateCol) ? null : row[sFilteredDateCol]).GroupBy(row => new { EMP_NO = row["EMP_CODE"].ToString(), ALLOW_CODE = row["INSURANCE_CODE"].ToString() }).Select(group => group.Last()).ToList();
                        dt2Group = dt2.Clone();
                        foreach (var d in GetLatestHEmployee)
                        {
                            dt2Group.ImportRow(d);
                        }
                        dt2.Clear();
                        foreach (DataRow dr in dt2Group.Rows)
                        {
                            DataRow Newrow = dt2.NewRow();
                            Newrow.ItemArray = dr.ItemArray;
                            dt2.Rows.Add(Newrow);
                        }
                    }
                }
            }
            #endregion
            // The filled connection is kept in the session for later requests; the returned
            // dataset is that connection's dataset.
            Session["ReportWriter_DbConn"] = DbConn;
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Maps a grid header to the column name it shows and to its source table, and stores them
        /// in fields that LoadData reads. Headers are compared by exact match and the first
        /// matching row wins. When the header is empty or ColumnTable has no rows, sFilteredDateCol
        /// keeps its earlier value. The table lookup has no row-count guard, so with no matching
        /// row sFilterHeading becomes null.
        /// </summary>
        public void getFilterDataBeforeExport(string sGVFilteredDateCol)
        {
            if (DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count > 0)
            {
                if (sGVFilteredDateCol != string.Empty)
                {
                    this.sFilteredDateCol = (from row in DbConn.dbDataSet.Tables["ColumnTable"].AsEnumerable().Where(row => row.Field<string>("Header") != null && row.Field<string>("Header") == sGVFilteredDateCol)
                                             select row.Field<string>("ColumnName")).FirstOrDefault();
                }
            }
            this.sFilterHeading = (from row in DbConn.dbDataSet.Tables["ColumnTable"].AsEnumerable().Where(row => row.Field<string>("Header") != null && row.Field<string>("Header") == sGVFilteredDateCol)
                                   select row.Field<string>("TableName")).FirstOrDefault();
        }
    }
}
