/*
 * Runs a troubleshooting pass over the user's saved report definitions and sends back a
 * spreadsheet log of which ones load. It lists every report of type T or F, then for each one
 * repeats the preparation a print would do: it rebuilds the sort-by lists from the report's detail
 * columns and restores saved group and sort choices. It writes period, cycle, grouping and option
 * values to Session, reads them back into a ReportWriterProfileItem, and runs OpenTempTransTable
 * and OpenEmpTraxTable. Session keys carry values from the settings stage to the query stage
 * within one iteration, and all adapter calls share DbConn.dbDataSet, which is cleared after each
 * report.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Handles the troubleshoot button. When both pre-checks pass, the response is replaced by
        /// the log attachment. When either check fails, nothing further happens here.
        /// </summary>
        protected void btnTroubleshoot_Click(object sender, EventArgs e)
        {
            // Both checks are stored before the test, so the column check runs even when the first
            // check fails.
            bool bFirst = PreValidationCheck();
            bool bSecond = PreValidationCheckCol();

            if (bFirst && bSecond)
            {
                // This first item is only used to list reports and to prepare each report's detail
                // rows. A fresh item is built later for the actual queries.
                ReportWriterProfileItem item = new ReportWriterProfileItem();
                item.sCountryCode = this.sCountryCode;
                item.UserId = this.sUserId;
                // Holds both codes T and F joined by the same quote-comma-quote separator that the
                // cycle list below uses, so the listing covers both report types.
                item.ReportType = "T','F";
                item.sCountryCode = this.sCountryCode;

                // Opens DbConn. Every adapter call below receives it by ref and leaves its results
                // in DbConn.dbDataSet under the table name it is given.
                OpenDB();
                System.Data.DataTable dt = new System.Data.DataTable();
                // One log row is added per outcome, with three text columns: Message, Status (OK
                // or FAIL) and ReportID. This table becomes the downloaded file.
                DataTable LogDT = new DataTable();

                LogDT.Columns.Add("Message");
                LogDT.Columns.Add("Status");
                LogDT.Columns.Add("ReportID");
                DataRow LogRow = null;

                // Fills the dataset table ReportMain with the reports for this user and country.
                adpReportWriter.OpenReportListTableForPrint(ref DbConn, false, item, "ReportMain");
                // The copy is what the loop walks. Without it, the Tables.Clear at the end of each
                // iteration would also remove the rows being iterated.
                dt = DbConn.dbDataSet.Tables["ReportMain"].Copy();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];

                    // Parsing sits outside any try, so a non-numeric ReportId ends the whole
                    // handler before the log is sent.
                    item.ReportId = int.Parse(dr["ReportId"].ToString());
                    // Runs the import and delete steps with an empty filter and then loads the
                    // report's detail columns into the dataset table ReportDetail, which the sort
                    // lists are built from.
                    this.adpReportWriter.ImportToRptDtlTable(ref this.DbConn, false, item, "");
                    this.adpReportWriter.DeleteReportDetailByFilter(ref this.DbConn, false, item, "");
                    bool bSuccess1 = this.adpReportWriter.OpenReportDetailTempTable(ref this.DbConn, false, item, "ReportDetail", "NullCheckDataTable");

                    bool bSuccess = this.adpReportWriter.OpenReportDetailTempTable(ref this.DbConn, false, item, "ReportDetail", "NullCheckDataTable");

                    // dddd is new and empty, so the branch below always runs. It adds the two
                    // columns and a blank row 0, which becomes the first entry of every sort-by
                    // list.
                    System.Data.DataTable dddd = new DataTable();
                    if (dddd.Rows.Count == 0)
                    {
                        dddd.Columns.Add("ColumnName");
                        dddd.Columns.Add("Value");

                        dddd.Rows.Add();
                    }

                    // Row f of dddd copies row f-1 of ReportDetail. The shift leaves the blank row
                    // at index 0. Example: 3 detail rows give dddd 4 rows, with the columns at
                    // indexes 1 to 3.
                    for (int f = 1; f < DbConn.dbDataSet.Tables["ReportDetail"].Rows.Count + 1; f++)
                    {
                        dddd.Rows.Add();
                        // The shown text is the bare column name, while the value is
                        // TableName.ColumnName. For table A and column B the text is B and the
                        // value is A.B.
                        dddd.Rows[f]["ColumnName"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[f - 1]["ColumnName"].ToString();
                        dddd.Rows[f]["Value"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[f - 1]["TableName"].ToString() + "." + DbConn.dbDataSet.Tables["ReportDetail"].Rows[f - 1]["ColumnName"].ToString();
                    }

                    // The same table is bound to all four sort-by lists, so they hold identical
                    // items, and a saved index means the same column in each.
                    this.ddlSortby1.DataSource = dddd;
                    this.ddlSortby1.DataTextField = "ColumnName";
                    this.ddlSortby1.DataValueField = "Value";
                    this.ddlSortby1.DataBind();

                    this.ddlSortby2.DataSource = dddd;
                    this.ddlSortby2.DataTextField = "ColumnName";
                    this.ddlSortby2.DataValueField = "Value";
                    this.ddlSortby2.DataBind();

                    this.ddlSortby3.DataSource = dddd;
                    this.ddlSortby3.DataTextField = "ColumnName";
                    this.ddlSortby3.DataValueField = "Value";
                    this.ddlSortby3.DataBind();

                    this.ddlSortby4.DataSource = dddd;
                    this.ddlSortby4.DataTextField = "ColumnName";
                    this.ddlSortby4.DataValueField = "Value";
                    this.ddlSortby4.DataBind();

                    // Loads this report's saved group, sort and radio choices into the dataset
                    // table dtFilter.
                    adpReportWriter.SelectFilterSetting(ref DbConn, false, "dtFilter", dr["ReportId"].ToString());
                    // Any failure in this block is swallowed: an empty dtFilter, a non-numeric
                    // value or an index outside a list's range. Assignments made before the
                    // failure stay, and the ones after it are skipped.
                    try
                    {
                        //SortBy part
                        this.ddlGroupby1.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["FirstGroupBy"].ToString());
                        // The group-by lists are not rebound in this loop, so these indexes apply
                        // to whatever items those lists already hold.
                        this.ddlGroupby2.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["SecondGroupBy"].ToString());
                        this.ddlGroupby3.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["ThirdGroupBy"].ToString());
                        this.ddlGroupby4.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["ForthGroupBy"].ToString());

                        // A sort index of 0 selects the blank row added to dddd.
                        this.ddlSortby1.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["FirstSortBy"]);
                        this.ddlSortby2.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["SecondSortBy"]);
                        this.ddlSortby3.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["ThirdSortBy"]);
                        this.ddlSortby4.SelectedIndex = Convert.ToInt32(DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["ForthSortBy"]);
                        // Only the four exact values rdo1 to rdo4 check a button. Any other value
                        // leaves all four as they were.
                        if (DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["Rdo"].ToString() == "rdo1")
                            this.rdo1.Checked = true;
                        if (DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["Rdo"].ToString() == "rdo2")
                            this.rdo2.Checked = true;
                        if (DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["Rdo"].ToString() == "rdo3")
                            this.rdo3.Checked = true;
                        if (DbConn.dbDataSet.Tables["dtFilter"].Rows[0]["Rdo"].ToString() == "rdo4")
                            this.rdo4.Checked = true;


                    }
                    catch { }

                    // ClientScript ignores a second registration with the same type and key, so
                    // this script is registered once however many reports are looped.
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "a", "<script language='javascript'>ddlChange();</script>");
                    // These Session values are read back further down, in this same iteration, to
                    // build the query item.
                    this.Session["sReportId"] = dr["ReportId"].ToString();
                    this.Session["sReportType"] = dr["ReportType"].ToString();
                    // Replaces the listing item with one scoped to this report. Its user id comes
                    // from EPayrollSession rather than the page field.
                    item = new ReportWriterProfileItem();
                    item.sCountryCode = this.sCountryCode;
                    item.UserId = EPayrollSession.sUserId;
                    item.ReportId = int.Parse(dr["ReportId"].ToString());

                    this.lblRptID.Text = "";

                    // Builds the cycle code list from the checked items of both cycle lists. Each
                    // value is followed by the quote-comma-quote separator.
                    string cycle1 = "";
                    string cycleText1 = "";
                    for (int i2 = 0; i2 < this.ckbCycle1.Items.Count; i2++)
                    {
                        if (this.ckbCycle1.Items[i2].Selected)
                        {
                            cycleText1 = this.ckbCycle1.Items[i2].Value.ToString() + "','";
                            cycle1 += cycleText1;
                        }
                    }
                    for (int i3 = 0; i3 < this.ckbCycle2.Items.Count; i3++)
                    {
                        if (this.ckbCycle2.Items[i3].Selected)
                        {
                            cycleText1 = this.ckbCycle2.Items[i3].Value.ToString() + "','";
                            cycle1 += cycleText1;
                        }
                    }
                    // Trims the trailing separator. Example: values 01 and 02 give "01','02','",
                    // which becomes "01','02". With nothing checked the string stays empty.
                    if (cycle1.Length > 3)
                    {
                        cycle1 = cycle1.Substring(0, cycle1.Length - 3);
                    }


                    // cycleText1 is reused here for the display text: the item captions joined by
                    // slashes.
                    cycleText1 = "";
                    for (int i4 = 0; i4 < this.ckbCycle1.Items.Count; i4++)
                    {
                        if (this.ckbCycle1.Items[i4].Selected)
                        {
                            cycleText1 = cycleText1 + this.ckbCycle1.Items[i4].Text.ToString() + "/";
                        }
                    }
                    for (int i5 = 0; i5 < this.ckbCycle2.Items.Count; i5++)
                    {
                        if (this.ckbCycle2.Items[i5].Selected)
                        {
                            cycleText1 = cycleText1 + this.ckbCycle2.Items[i5].Text.ToString() + "/";
                        }
                    }
                    // Drops the trailing slash. Example: First and Second give "First/Second/",
                    // which becomes "First/Second".
                    if (cycleText1.Length > 1)
                    {
                        cycleText1 = cycleText1.Substring(0, cycleText1.Length - 1);
                    }


                    // A blank report type is treated as T.
                    this.Session["RPTTYPE"] = (string.IsNullOrEmpty(dr["ReportType"].ToString()) ? "T" : dr["ReportType"].ToString());
                    // For type F, the period and cycle come from stored report data instead of the
                    // page's period lists and cycle checkboxes.
                    if (this.Session["RPTTYPE"] != null && this.Session["RPTTYPE"].ToString() == "F")
                    {
                        // bSuccess3 is overwritten by the next call, so the test below checks only
                        // GetReportDetailPeriodFromTo together with the presence of rows in
                        // CHECKPRINTOKRPTYPE.
                        bool bSuccess3 = this.adpReportWriter.OpenReportMainByFilter(ref this.DbConn, false, item, "CHECKPRINTOKRPTYPE");
                        bSuccess3 = this.adpReportWriter.GetReportDetailPeriodFromTo(ref DbConn, false, item, "ReportDetail");
                        if (bSuccess3 && DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"] != null && DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows.Count > 0)
                        {
                            // Prefers the FPERIODFROM and FPERIODTO pair from the main record. If
                            // either is blank, it falls back to the first ReportDetail row that
                            // the previous call loaded.
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODFROM"].ToString())
                            && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODTO"].ToString()))
                            {
                                this.Session["sPeriodFrom"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODFROM"].ToString();
                                this.Session["sPeriodTo"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODTO"].ToString();
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODFROM"].ToString())
                                   && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODTO"].ToString()))
                                {
                                    this.Session["sPeriodFrom"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODFROM"].ToString();
                                    this.Session["sPeriodTo"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODTO"].ToString();
                                }
                                else
                                {
                                    // This alert and return end the whole handler. Reports not yet
                                    // reached are not checked, and no log file is sent.
                                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Script",
                                     "<script>alert('Period from and to can not be blank!')</script>");
                                    return;
                                }
                            }
                            // For type F, both the cycle codes and the cycle display text are set
                            // to the stored FCYCLE value.
                            this.Session["sCycle"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FCYCLE"].ToString();
                            this.Session["sCycleText"] = this.Session["sCycle"];
                        }
                    }
                    else
                    {
                        // For type T, every report in the loop gets the same period range and
                        // cycles chosen on the page.
                        this.Session["sPeriodFrom"] = this.ddlFromPeriod.SelectedItem.Value.ToString();
                        this.Session["sPeriodTo"] = this.ddlToPeriod.SelectedItem.Value.ToString();
                        this.Session["sCycle"] = cycle1;
                        this.Session["sCycleText"] = cycleText1;
                    }
                    // Both lookups use the Session report id written above. When a call returns
                    // false, its Session entry keeps the table stored for an earlier report.
                    bool checkSQLField2 = this.adpReportWriter.SelectUserDefineField(ref DbConn, false, item, "dtSQLField", this.Session["sReportId"].ToString());
                    bool checkSQLField3 = this.adpReportWriter.SelectPeriodFromTo(ref DbConn, false, item, "dtPeriodFromTo", this.Session["sReportId"].ToString());

                    if (checkSQLField2)
                        this.Session["dtSQLField"] = DbConn.dbDataSet.Tables["dtSQLField"];
                    if (checkSQLField3)
                        this.Session["dtPeriodFromTo"] = DbConn.dbDataSet.Tables["dtPeriodFromTo"];

                    // Group and sort choices are read from the lists after the restore above, so
                    // they reflect the saved settings wherever the restore succeeded.
                    this.Session["sGroupby1"] = ddlGroupby1.SelectedItem.Value.ToString();
                    this.Session["sGroupby2"] = ddlGroupby2.SelectedItem.Value.ToString();
                    this.Session["sGroupDesc1"] = ddlGroupby1.SelectedItem.Text.Trim();
                    this.Session["sGroupDesc2"] = ddlGroupby2.SelectedItem.Text.Trim();
                    this.Session["sGroupby3"] = ddlGroupby3.SelectedItem.Value.ToString();
                    this.Session["sGroupby4"] = ddlGroupby4.SelectedItem.Value.ToString();
                    this.Session["sGroupDesc3"] = ddlGroupby3.SelectedItem.Text.Trim();
                    this.Session["sGroupDesc4"] = ddlGroupby4.SelectedItem.Text.Trim();
                    this.Session["sOrderby1"] = ddlSortby1.SelectedItem.Value.ToString();
                    this.Session["sOrderby2"] = ddlSortby2.SelectedItem.Value.ToString();
                    this.Session["sOrderby3"] = ddlSortby3.SelectedItem.Value.ToString();
                    this.Session["sOrderby4"] = ddlSortby4.SelectedItem.Value.ToString();
                    this.Session["sOrderbySeq"] = ddlOrderBy.SelectedValue.ToString().Trim();

                    this.Session["sUserId"] = sUserId;
                    // The report type is cleared when neither of the first two group-by choices
                    // has a value. Otherwise it is taken from ddlReportType.
                    this.Session["sReportType"] = ((this.Session["sGroupby1"].ToString() == "") && (this.Session["sGroupby2"].ToString() == "")) ? "" : this.ddlReportType.SelectedItem.Value.ToString();
                    // Each checkbox is stored as the string "1" or "0". Later code reads these
                    // keys without null checks, which relies on these writes.
                    this.Session["sGrandTotal"] = this.chbGrandTotal.Checked ? "1" : "0";
                    this.Session["ReportWriterExcludeHeaderTextExport"] = this.chkExcludeHeadTextEx.Checked ? "1" : "0";
                    this.Session["ReportWriterRetrieveLatestRecord"] = this.chkRetrieveLatestRecord.Checked ? "1" : "0";
                    this.Session["IncludeZero"] = this.chkIncludeZero.Checked ? "1" : "0";
                    // PrintRemark is only written for one customization setting. Otherwise the key
                    // keeps any earlier value.
                    if (EPayrollSession.Customize_Company == "TORRIVAN")
                        this.Session["PrintRemark"] = this.chkPrintRemark.Checked ? "1" : "0";
                    this.Session["ExcludeZeroValue"] = this.chkExcludeZeroVal.Checked ? "1" : "0";
                    this.Session["IncludeDataBeforeHired"] = this.chkIncludeDataBeforeHired.Checked ? "1" : "0";
                    this.Session["PrintAllEmployees"] = this.chkPrintAllEmployees.Checked ? "1" : "0";
                    // All four new-page flags are reset first. At most one is then set to "1",
                    // based on the rdo request parameter rather than the radio buttons restored
                    // above.
                    this.Session["NewPage1"] = null;
                    this.Session["NewPage2"] = null;
                    this.Session["NewPage3"] = null;
                    this.Session["NewPage4"] = null;
                    if (this.Request.Params["rdo"] == null)
                    {
                        this.Session["NewPage1"] = (object)null;
                        this.Session["NewPage2"] = (object)null;
                        this.Session["NewPage3"] = (object)null;
                        this.Session["NewPage4"] = (object)null;
                    }
                    else if (this.Request.Params["rdo"].ToString() == "rdo1")
                        this.Session["NewPage1"] = (object)"1";
                    else if (this.Request.Params["rdo"].ToString() == "rdo2")
                        this.Session["NewPage2"] = (object)"1";
                    else if (this.Request.Params["rdo"].ToString() == "rdo3")
                        this.Session["NewPage3"] = (object)"1";
                    else if (this.Request.Params["rdo"].ToString() == "rdo4")
                        this.Session["NewPage4"] = (object)"1";

                    // The resign filter is built in passes: single options, then pairs, then
                    // triples, then all four. Each later pass overwrites the earlier result when
                    // it matches, and within a pass the first matching branch wins. With nothing
                    // checked the value stays null.
                    this.Session["sIncludeResign"] = null;
                    if (this.rbCurMthResign.Checked == true)
                        this.Session["sIncludeResign"] = "CM";
                    else if (this.rbCurYearResign.Checked == true)
                        this.Session["sIncludeResign"] = "CY";
                    else if (this.rbPreviousMthResign.Checked == true)
                        this.Session["sIncludeResign"] = "PM";
                    else if (this.rbPastYearResign.Checked == true)
                        this.Session["sIncludeResign"] = "PY";

                    // Example: with only current month and current year checked, the first pass
                    // gives CM and this pass replaces it with CY.
                    if ((this.rbCurMthResign.Checked == true) && (this.rbCurYearResign.Checked == true))
                        this.Session["sIncludeResign"] = "CY";
                    else if ((this.rbCurMthResign.Checked == true) && (this.rbPreviousMthResign.Checked == true))
                        this.Session["sIncludeResign"] = "CM,PM";
                    else if ((this.rbCurMthResign.Checked == true) && (this.rbPastYearResign.Checked == true))
                        this.Session["sIncludeResign"] = "CM,PY";
                    else if ((this.rbCurYearResign.Checked == true) && (this.rbPreviousMthResign.Checked == true))
                        this.Session["sIncludeResign"] = "CY,PM";
                    else if ((this.rbCurYearResign.Checked == true) && (this.rbPastYearResign.Checked == true))
                        this.Session["sIncludeResign"] = "CY,PY";
                    else if ((this.rbPreviousMthResign.Checked == true) && (this.rbPastYearResign.Checked == true))
                        this.Session["sIncludeResign"] = "PM,PY";


                    // Example: with current month, past year and previous month checked, the
                    // passes give CM, then CM,PM, then CM,PY,PM.
                    if ((this.rbCurMthResign.Checked == true) && (this.rbCurYearResign.Checked == true) && (this.rbPastYearResign.Checked))
                        this.Session["sIncludeResign"] = "CY,PY";
                    else if ((this.rbCurMthResign.Checked == true) && (this.rbCurYearResign.Checked == true) && (this.rbPreviousMthResign.Checked == true))
                        this.Session["sIncludeResign"] = "CY,PM";
                    else if ((this.rbCurMthResign.Checked == true) && (this.rbPastYearResign.Checked == true) && (this.rbPreviousMthResign.Checked == true))
                        this.Session["sIncludeResign"] = "CM,PY,PM";
                    else if ((this.rbCurYearResign.Checked == true) && (this.rbPastYearResign.Checked == true) && (this.rbPreviousMthResign.Checked))
                        this.Session["sIncludeResign"] = "CY,PY,PM";

                    // With all four checked, the earlier passes give CM, CY, then CY,PY, and this
                    // last pass gives CY,PY,PM.
                    if ((this.rbCurMthResign.Checked == true) && (this.rbCurYearResign.Checked == true) && (this.rbPastYearResign.Checked == true) && (this.rbPreviousMthResign.Checked))
                        this.Session["sIncludeResign"] = "CY,PY,PM";

                    // Repeats the import and delete steps, this time with the IN filter, before
                    // the report data is opened.
                    this.adpReportWriter.ImportToRptDtlTable(ref this.DbConn, false, item, "IN");
                    this.adpReportWriter.DeleteReportDetailByFilter(ref this.DbConn, false, item, "IN");

                    string sCycle = "";
                    string sReportId = "";
                    string sReportType = "";
                    string sGroupby1 = "";
                    string sGroupby2 = "";
                    string sGroupby3 = "";
                    string sGroupby4 = "";
                    string sGroupDesc1 = "";
                    string sGroupDesc2 = "";
                    string sGroupDesc3 = "";
                    string sGroupDesc4 = "";
                    string sGrandTotal = "";
                    string sIncludeResign = "";
                    string sPeriodFrom = "";
                    string sPeriodTo = "";
                    string ReportWriterExcludeHeaderTextExport = "";
                    string ReportWriterRetrieveLatestRecord = "";
                    string IncludeZero = "";
                    string sReportzCycle = "";
                    string eExcludeZeroValue = "";
                    string eIncludeDataBeforeHired = "";
                    string ePrintAllEmployees = "";
                    string fNewPage1 = "";
                    string fNewPage2 = "";
                    string fNewPage3 = "";
                    string fNewPage4 = "";
                    // Each value is read back from Session, trimmed, with null or empty giving "".
                    // sCycle gets the display text, and sReportzCycle gets the code list that goes
                    // on the query item.
                    sCycle = ((this.Session["sCycleText"] != null) && (!string.IsNullOrEmpty(this.Session["sCycleText"].ToString()))) ? this.Session["sCycleText"].ToString().Trim() : "";
                    sReportzCycle = ((this.Session["sCycle"] != null) && (!string.IsNullOrEmpty(this.Session["sCycle"].ToString()))) ? this.Session["sCycle"].ToString().Trim() : "";
                    sUserId = ((this.Session["LoginToken"] != null) && (!string.IsNullOrEmpty(((Lorrerex.WebUtil.LoginToken)this.Session["LoginToken"]).EmpNo))) ? ((Lorrerex.WebUtil.LoginToken)this.Session["LoginToken"]).EmpNo.ToUpper() : "";
                    sReportId = ((this.Session["sReportId"] != null) && (!string.IsNullOrEmpty(this.Session["sReportId"].ToString()))) ? this.Session["sReportId"].ToString().Trim() : "";
                    sReportType = ((this.Session["sReportType"] != null) && (!string.IsNullOrEmpty(this.Session["sReportType"].ToString()))) ? this.Session["sReportType"].ToString().Trim() : "";
                    sGroupby1 = ((this.Session["sGroupby1"] != null) && (!string.IsNullOrEmpty(this.Session["sGroupby1"].ToString()))) ? this.Session["sGroupby1"].ToString().Trim() : "";
                    sGroupby2 = ((this.Session["sGroupby2"] != null) && (!string.IsNullOrEmpty(this.Session["sGroupby2"].ToString()))) ? this.Session["sGroupby2"].ToString().Trim() : "";
                    sGroupby3 = ((this.Session["sGroupby3"] != null) && (!string.IsNullOrEmpty(this.Session["sGroupby3"].ToString()))) ? this.Session["sGroupby3"].ToString().Trim() : "";
                    sGroupby4 = ((this.Session["sGroupby4"] != null) && (!string.IsNullOrEmpty(this.Session["sGroupby4"].ToString()))) ? this.Session["sGroupby4"].ToString().Trim() : "";
                    sGroupDesc1 = ((this.Session["sGroupDesc1"] != null) && (!string.IsNullOrEmpty(this.Session["sGroupDesc1"].ToString()))) ? this.Session["sGroupDesc1"].ToString().Trim() : "";
                    sGroupDesc2 = ((this.Session["sGroupDesc2"] != null) && (!string.IsNullOrEmpty(this.Session["sGroupDesc2"].ToString()))) ? this.Session["sGroupDesc2"].ToString().Trim() : "";
                    sGroupDesc3 = ((this.Session["sGroupDesc3"] != null) && (!string.IsNullOrEmpty(this.Session["sGroupDesc3"].ToString()))) ? this.Session["sGroupDesc3"].ToString().Trim() : "";
                    sGroupDesc4 = ((this.Session["sGroupDesc4"] != null) && (!string.IsNullOrEmpty(this.Session["sGroupDesc4"].ToString()))) ? this.Session["sGroupDesc4"].ToString().Trim() : "";
                    sOrderbySeq = ((this.Session["sOrderbySeq"] != null) && (!string.IsNullOrEmpty(this.Session["sOrderbySeq"].ToString()))) ? this.Session["sOrderbySeq"].ToString().Trim() : "";
                    sGrandTotal = ((this.Session["sGrandTotal"] != null) && (!string.IsNullOrEmpty(this.Session["sGrandTotal"].ToString()))) ? this.Session["sGrandTotal"].ToString().Trim() : "";
                    sIncludeResign = ((this.Session["sIncludeResign"] != null) && (!string.IsNullOrEmpty(this.Session["sIncludeResign"].ToString()))) ? this.Session["sIncludeResign"].ToString().Trim() : "";
                    sPeriodFrom = ((this.Session["sPeriodFrom"] != null) && (!string.IsNullOrEmpty(this.Session["sPeriodFrom"].ToString()))) ? this.Session["sPeriodFrom"].ToString().Trim() : "";
                    sPeriodTo = ((this.Session["sPeriodTo"] != null) && (!string.IsNullOrEmpty(this.Session["sPeriodTo"].ToString()))) ? this.Session["sPeriodTo"].ToString().Trim() : "";
                    ReportWriterExcludeHeaderTextExport = ((this.Session["ReportWriterExcludeHeaderTextExport"] != null) && (!string.IsNullOrEmpty(this.Session["ReportWriterExcludeHeaderTextExport"].ToString()))) ? this.Session["ReportWriterExcludeHeaderTextExport"].ToString().Trim() : "";
                    ReportWriterRetrieveLatestRecord = ((this.Session["ReportWriterRetrieveLatestRecord"] != null) && (!string.IsNullOrEmpty(this.Session["ReportWriterRetrieveLatestRecord"].ToString()))) ? this.Session["ReportWriterRetrieveLatestRecord"].ToString().Trim() : "";

                    IncludeZero = this.Session["IncludeZero"].ToString();
                    eExcludeZeroValue = this.Session["ExcludeZeroValue"].ToString();
                    eIncludeDataBeforeHired = this.Session["IncludeDataBeforeHired"].ToString();
                    ePrintAllEmployees = this.Session["PrintAllEmployees"].ToString();

                    // Replaces the group description with the phrase FOR PERIOD followed by the
                    // month and year derived from the period start.
                    sGroupDesc1 = " FOR PERIOD " + adpReportWriter.GetMonthAndYear(sPeriodFrom);
                    fNewPage1 = ((this.Session["NewPage1"] != null) && (!string.IsNullOrEmpty(this.Session["NewPage1"].ToString()))) ? this.Session["NewPage1"].ToString() : "";
                    fNewPage2 = ((this.Session["NewPage2"] != null) && (!string.IsNullOrEmpty(this.Session["NewPage2"].ToString()))) ? this.Session["NewPage2"].ToString() : "";
                    fNewPage3 = ((this.Session["NewPage3"] != null) && (!string.IsNullOrEmpty(this.Session["NewPage3"].ToString()))) ? this.Session["NewPage3"].ToString() : "";
                    fNewPage4 = ((this.Session["NewPage4"] != null) && (!string.IsNullOrEmpty(this.Session["NewPage4"].ToString()))) ? this.Session["NewPage4"].ToString() : "";

                    this.DbConn.Timeout = 0;
                    // A fresh item carries only the query inputs gathered above: period, cycle,
                    // report id and type, group-bys and option flags.
                    item= new ReportWriterProfileItem();

                    item.PeriodFrom = sPeriodFrom;
                    item.PeriodTo = sPeriodTo;
                    item.Cycle = sReportzCycle;
                    item.ReportId = int.Parse(this.Session["sReportId"].ToString());
                    // The type falls back to T when RPTTYPE is missing.
                    item.ReportType = (this.Session["RPTTYPE"] != null) ? ((this.Session["RPTTYPE"].ToString() != null) ? this.Session["RPTTYPE"].ToString() : "T") : "T";
                    item.Groupby1 = sGroupby1;
                    item.Groupby2 = sGroupby2;
                    item.Groupby3 = sGroupby3;
                    item.Groupby4 = sGroupby4;
                    item.GrandTotal = sGrandTotal;
                    item.IncludeResign = sIncludeResign;
                    item.IncludeZero = IncludeZero;
                    item.ExcludeZeroValue = eExcludeZeroValue;
                    item.IncludeDataBeforeHired = eIncludeDataBeforeHired;
                    item.PrintAllEmployees = ePrintAllEmployees;
                    System.Data.DataTable dtSQLField = new System.Data.DataTable();
                    // Falls back to an empty table when no user-defined fields were stored in
                    // Session.
                    if (this.Session["dtSQLField"] != null)
                    {
                        dtSQLField = (System.Data.DataTable)this.Session["dtSQLField"];
                    }
                    System.Data.DataTable dtFromToField = new System.Data.DataTable();
                    // Loads the report's date-from and date-to fields, or keeps an empty table
                    // when the call returns false.
                    if (this.adpReportWriter.SelectDateFromAndDateTo(ref DbConn, false, item, "dtFromToField", this.Session["sReportId"].ToString()))
                    {
                        dtFromToField = DbConn.dbDataSet.Tables["dtFromToField"];
                    }


                    // For type F, the stored period and cycle are reloaded for this report id. A
                    // non-blank stored value replaces the one taken from Session, and a blank one
                    // keeps it.
                    if (item.ReportType != null && !string.IsNullOrEmpty(item.ReportType) && item.ReportType.Trim() == "F")
                    {
                        bool bChecking = this.adpReportWriter.OpenReportMainByFilter(ref this.DbConn, false, item, "LoadPeriodCheck");
                        // When the lookup fails, the loop moves to the next report with no log
                        // row. It also skips the table clear at the end of the iteration.
                        if (!bChecking)
                        { continue; }
                        if (DbConn.dbDataSet.Tables["LoadPeriodCheck"] != null && DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows.Count > 0)
                        {
                            item.PeriodFrom = !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODFROM"].ToString())
                                          ? DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODFROM"].ToString() : item.PeriodFrom;
                            item.PeriodTo = !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODTO"].ToString())
                                          ? DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FPERIODTO"].ToString() : item.PeriodTo;
                            item.Cycle = !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString())
                                          ? DbConn.dbDataSet.Tables["LoadPeriodCheck"].Rows[0]["FCYCLE"].ToString() : item.Cycle;
                        }
                    }


                    // bContinue records whether either query step failed, so that an OK row is
                    // written only when both succeed.
                    bool bContinue = false;
                    try
                    {
                        // A false result and an exception are logged the same way. The exception's
                        // details are not kept.
                        bSuccess = this.adpReportWriter.OpenTempTransTable(dtSQLField, dtFromToField, ref this.DbConn, false, item, this.Session["sGroupby1"].ToString(), this.Session["sGroupby2"].ToString(), this.Session["sGroupby3"].ToString(), this.Session["sGroupby4"].ToString(), "EMPTRAX");

                        if (!bSuccess)
                        {
                            LogRow = LogDT.NewRow();
                            LogRow["Message"] = dr["ReportName"].ToString() + " Template OpenTempTransTable Function Fail!";
                            LogRow["Status"] = "FAIL";
                            LogRow["ReportID"] = dr["ReportId"].ToString();
                            LogDT.Rows.Add(LogRow);
                            bContinue = true;
                        }
                    }
                    catch (Exception)
                    {
                        LogRow = LogDT.NewRow();
                        LogRow["Message"] = dr["ReportName"].ToString() + " Template OpenTempTransTable Function Fail!";
                        LogRow["Status"] = "FAIL";
                        LogRow["ReportID"] = dr["ReportId"].ToString();
                        LogDT.Rows.Add(LogRow);
                        bContinue = true;
                    }


                    try
                    {
                        // Runs even when the previous step failed, so one report can get two FAIL
                        // rows. The four group-by and four sort-by values come from the Session
                        // keys written in this iteration.
                        bSuccess = this.adpReportWriter.OpenEmpTraxTable(dtSQLField, dtFromToField, ref this.DbConn, false, item, "EMPTABLE", this.Session["sGroupby1"].ToString(), this.Session["sGroupby2"].ToString(), this.Session["sGroupby3"].ToString(), this.Session["sGroupby4"].ToString(), this.Session["sOrderby1"].ToString(), this.Session["sOrderby2"].ToString(), this.Session["sOrderby3"].ToString(), this.Session["sOrderby4"].ToString(), "T");

                        if (!bSuccess)
                        {
                            LogRow = LogDT.NewRow();
                            LogRow["Message"] = dr["ReportName"].ToString() + " Template OpenEmpTraxTable Function Fail!";
                            LogRow["Status"] = "FAIL";
                            LogRow["ReportID"] = dr["ReportId"].ToString();
                            LogDT.Rows.Add(LogRow);
                            bContinue = true;
                        }
                    }
                    catch (Exception)
                    {
                        LogRow = LogDT.NewRow();
                        LogRow["Message"] = dr["ReportName"].ToString() + " Template OpenEmpTraxTable Function Fail!";
                        LogRow["Status"] = "FAIL";
                        LogRow["ReportID"] = dr["ReportId"].ToString();
                        LogDT.Rows.Add(LogRow);
                        bContinue = true;
                    }

                    // A report that reaches this point ends with either one OK row or one or two
                    // FAIL rows.
                    if (!bContinue)
                    {
                        LogRow = LogDT.NewRow();
                        LogRow["Message"] = dr["ReportName"].ToString() + " Template OK!";
                        LogRow["Status"] = "OK";
                        LogRow["ReportID"] = dr["ReportId"].ToString();
                        LogDT.Rows.Add(LogRow);
                    }

                    // Removes every table from the shared dataset so the next report's calls start
                    // without this report's results. The ReportMain copy being looped is
                    // unaffected.
                    DbConn.dbDataSet.Tables.Clear();
                }

                string filename = "CheckingLog.xls";

                // Renders the log through a throwaway DataGrid into an HTML table string. That
                // string is the body of the file sent as a spreadsheet.
                System.IO.StringWriter stringWrite = new System.IO.StringWriter();
                System.Web.UI.HtmlTextWriter htmlWrite = new System.Web.UI.HtmlTextWriter(stringWrite);
                DataGrid dgGrid = new DataGrid();
                dgGrid.DataSource = LogDT;
                dgGrid.DataBind();
                dgGrid.RenderControl(htmlWrite);
                // The content type and the attachment header make the browser download the HTML
                // table as CheckingLog.xls.
                Response.ContentType = "application/vnd.ms-excel";
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + filename);
                this.EnableViewState = false;
                Response.Write(stringWrite.ToString());
                // Ends the response after the log is written, so the page's own markup is not sent
                // with it.
                Response.End();
            }
        }
    }
}
