/*
 * Saves manually entered time-card rows, sends a time-card document on to payroll processing, runs
 * several batch jobs, and computes page counts for three paged grids: time card, table reference
 * and permanent table reference. Save and process handlers copy web-control values into
 * column-name dictionaries or adapter calls, wrapping each database step in OpenDB and CloseDB on
 * the shared DbConn. The paging methods count matching rows with a COUNT(*) lookup. They keep the
 * count, page count and 1-based current page in ViewState and set first and last row numbers
 * (pstart/pend and their 2 and 3 variants) for the grid binding methods. Dropdown and navigator
 * handlers set page size or page number first and then rebind, so the binding sees the new values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using System.Data.OleDb;
using System.Data.Odbc;
using Infragistics.WebUI.WebDataInput;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebImportModOS : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Saves the time-card editor to the TIMECARD table. When hfProcess is not "NEW" it updates
        /// the row whose RUNSEQ is in hfCurrentID. Otherwise it inserts a new row that takes
        /// DynTempID, TEMPID, PERIOD and CYCLE from existing rows of the document selected in
        /// ddlDocTimeCard.
        /// </summary>
        protected void UpdateTCTable()
        {
            String sRUNSEQ = "";
            if (hfProcess.Value != "NEW")
            {
                // hfCurrentID must hold an integer string here, because Convert.ToInt32 further
                // down throws a FormatException on anything else, empty included.
                sRUNSEQ = hfCurrentID.Value.ToString().TrimEnd();

                Object TOT10_HR = new Object();
                Object TOT15_HR = new Object();
                Object TOT20_HR = new Object();
                bool boolT10 = false;
                // An input that reads "NaN" or is blank counts as having no value. boolT10 becomes
                // true as soon as any one of the three overtime inputs has a value.
                if (txtOT10.Value.ToString().TrimEnd() == "NaN" || txtOT10.Value.ToString().TrimEnd() == "")
                {
                    TOT10_HR = null;
                }
                else
                {
                    boolT10 = true;
                    TOT10_HR = txtOT10.Value;
                }

                if (txtOT15.Value.ToString().TrimEnd() == "NaN" || txtOT15.Value.ToString().TrimEnd() == "")
                {
                    TOT15_HR = null;
                }
                else
                {
                    boolT10 = true;
                    TOT15_HR = txtOT15.Value;
                }

                if (txtOT20.Value.ToString().TrimEnd() == "NaN" || txtOT20.Value.ToString().TrimEnd() == "")
                {
                    TOT20_HR = null;
                }
                else
                {
                    boolT10 = true;
                    TOT20_HR = txtOT20.Value;
                }



                // The total is the sum of the three overtime inputs only; txtPH is not added. For
                // example, 2, 1.5 and 3 give a total of 6.5.
                if (boolT10 == true)
                {
                    txtTotalHour.Value = (ConvertUtil.ConvertObjToDouble(txtOT10.Value)) + (ConvertUtil.ConvertObjToDouble(txtOT15.Value)) + (ConvertUtil.ConvertObjToDouble(txtOT20.Value));
                }
                else
                {
                    // With no overtime value at all the total is cleared, so TOT_HR below is
                    // stored as a database null rather than zero.
                    txtTotalHour.Value = null;
                }

                // keyValue names the row to change (RUNSEQ), and values maps each TIMECARD column
                // to its new value; ExecUpdateTable receives both.
                Dictionary<string, object> keyValue = new Dictionary<string, object>();
                keyValue.Add("RUNSEQ", Convert.ToInt32(sRUNSEQ));

                Dictionary<string, object> values = new Dictionary<string, object>();
                values.Add("WORKING_STORE", txtWS.Text.Trim());
                values.Add("EMP_NO", txtEmpNo.Text.Trim());
                values.Add("AREA", txtArea.Text.Trim());
                if (wbdTransDate.Value != null)
                {
                    values.Add("TRANS_DATE", DataUtil.ConvertUtil.ConvertObjToDateTime(wbdTransDate.Value));
                }
                else
                {
                    values.Add("TRANS_DATE", null);
                }

                // Each numeric field passes the same NaN-or-blank test, so an empty input becomes
                // a database null and not a zero or an empty string.
                if (txtTotalHour.Value.ToString().TrimEnd() == "NaN" || txtTotalHour.Value.ToString().TrimEnd() == "")
                {
                    values.Add("TOT_HR", null);
                }
                else
                {
                    values.Add("TOT_HR", txtTotalHour.Value);
                }


                if (txtOT10.Value.ToString().TrimEnd() == "NaN" || txtOT10.Value.ToString().TrimEnd() == "")
                {
                    values.Add("T10_HR", null);
                }
                else
                {

                    values.Add("T10_HR", txtOT10.Value);
                }


                if (txtOT15.Value.ToString().TrimEnd() == "NaN" || txtOT15.Value.ToString().TrimEnd() == "")
                {
                    values.Add("T15_HR", null);
                }
                else
                {

                    values.Add("T15_HR", txtOT15.Value);
                }


                if (txtOT20.Value.ToString().TrimEnd() == "NaN" || txtOT20.Value.ToString().TrimEnd() == "")
                {
                    values.Add("T20_HR", null);
                }
                else
                {

                    values.Add("T20_HR", txtOT20.Value);
                }


                if (txtPH.Value.ToString().TrimEnd() == "NaN" || txtPH.Value.ToString().TrimEnd() == "")
                {
                    values.Add("TPH_HR", null);
                }
                else
                {

                    values.Add("TPH_HR", txtPH.Value);
                }

                values.Add("TNO_GD_ATTD", txtGDATTD.Text.ToString());
                // Marks the row as entered by hand through this page.
                values.Add("ActFrom", "MANUAL");

                // The connection is open only for the update. DbConn.ErrMsg is read after CloseDB,
                // so the error text stays available on the connection object.
                OpenDB();
                ReportFlexAdapter oAdapter = new ReportFlexAdapter();
                bool isSuccess = oAdapter.ExecUpdateTable(ref DbConn, true, values, keyValue, "TIMECARD");
                CloseDB();
                if (!(isSuccess))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                }
                else
                {
                    MsgBox.UpdateSuccess(Page);
                }
            }
            else
            {
                // Insert path: the connection opened below stays open through the lookups and the
                // insert, and is closed only after ExecInsertData.
                sRUNSEQ = hfCurrentID.Value.ToString().TrimEnd();

                OpenDB();
                ReportFlexAdapter reportFlexAdapter = new ReportFlexAdapter();
                // Each lookup matches the document name shown in ddlDocTimeCard, with single
                // quotes doubled so the SQL literal stays intact and with RTRIM so trailing spaces
                // in stored names still match. The PERIOD lookup only considers rows whose Period
                // is not blank.
                String sDynTEMPID = reportFlexAdapter.DlookUpStr2(ref DbConn, "DynTempID", "TIMECARD", "RTRIM(DOC_NAME)='" + ddlDocTimeCard.SelectedItem.Text.ToString().TrimEnd().Replace("'", "''") + "'");
                String sTEMPID = reportFlexAdapter.DlookUpStr2(ref DbConn, "TEMPID", "TIMECARD", "RTRIM(DOC_NAME)='" + ddlDocTimeCard.SelectedItem.Text.ToString().TrimEnd().Replace("'", "''") + "'");
                String sPERIOD = reportFlexAdapter.DlookUpStr2(ref DbConn, "PERIOD", "TIMECARD", "RTRIM(DOC_NAME)='" + ddlDocTimeCard.SelectedItem.Text.ToString().TrimEnd().Replace("'", "''") + "' and isnull(Period,space(0)) <> space(0) ");

                // The same NaN-or-blank rules and total calculation as the update path apply here,
                // so both paths store identical values for the same inputs.
                Object TOT10_HR = new Object();
                Object TOT15_HR = new Object();
                Object TOT20_HR = new Object();
                bool boolT10 = false;
                if (txtOT10.Value.ToString().TrimEnd() == "NaN" || txtOT10.Value.ToString().TrimEnd() == "")
                {
                    TOT10_HR = null;
                }
                else
                {
                    boolT10 = true;
                    TOT10_HR = txtOT10.Value;
                }

                if (txtOT15.Value.ToString().TrimEnd() == "NaN" || txtOT15.Value.ToString().TrimEnd() == "")
                {
                    TOT15_HR = null;
                }
                else
                {
                    boolT10 = true;
                    TOT15_HR = txtOT15.Value;
                }

                if (txtOT20.Value.ToString().TrimEnd() == "NaN" || txtOT20.Value.ToString().TrimEnd() == "")
                {
                    TOT20_HR = null;
                }
                else
                {
                    boolT10 = true;
                    TOT20_HR = txtOT20.Value;
                }



                if (boolT10 == true)
                {
                    txtTotalHour.Value = (ConvertUtil.ConvertObjToDouble(txtOT10.Value)) + (ConvertUtil.ConvertObjToDouble(txtOT15.Value)) + (ConvertUtil.ConvertObjToDouble(txtOT20.Value));
                }
                else
                {
                    txtTotalHour.Value = null;
                }

                Dictionary<string, object> values = new Dictionary<string, object>();

                values.Add("WORKING_STORE", txtWS.Text.Trim());
                values.Add("EMP_NO", txtEmpNo.Text.Trim());
                values.Add("AREA", txtArea.Text.Trim());
                if (wbdTransDate.Value != null)
                {
                    values.Add("TRANS_DATE", DataUtil.ConvertUtil.ConvertObjToDateTime(wbdTransDate.Value));
                }
                else
                {
                    values.Add("TRANS_DATE", null);
                }

                if (txtTotalHour.Value.ToString().TrimEnd() == "NaN" || txtTotalHour.Value.ToString().TrimEnd() == "")
                {
                    values.Add("TOT_HR", null);
                }
                else
                {
                    values.Add("TOT_HR", txtTotalHour.Value);
                }


                if (txtOT10.Value.ToString().TrimEnd() == "NaN" || txtOT10.Value.ToString().TrimEnd() == "")
                {
                    values.Add("T10_HR", null);
                }
                else
                {

                    values.Add("T10_HR", txtOT10.Value);
                }




                if (txtOT15.Value.ToString().TrimEnd() == "NaN" || txtOT15.Value.ToString().TrimEnd() == "")
                {
                    values.Add("T15_HR", null);
                }
                else
                {
                    values.Add("T15_HR", txtOT15.Value);
                }


                if (txtOT20.Value.ToString().TrimEnd() == "NaN" || txtOT20.Value.ToString().TrimEnd() == "")
                {
                    values.Add("T20_HR", null);
                }
                else
                {

                    values.Add("T20_HR", txtOT20.Value);
                }


                if (txtPH.Value.ToString().TrimEnd() == "NaN" || txtPH.Value.ToString().TrimEnd() == "")
                {
                    values.Add("TPH_HR", null);
                }
                else
                {

                    values.Add("TPH_HR", txtPH.Value);
                }

                values.Add("TNO_GD_ATTD", txtGDATTD.Text.ToString());

                // The new row takes its document name, template IDs and period from the existing
                // rows of that document, so it is grouped with them.
                values.Add("DOC_NAME", ddlDocTimeCard.SelectedItem.Text.ToString().TrimEnd());
                values.Add("TEMPID", sTEMPID);
                values.Add("PERIOD", sPERIOD);
                values.Add("DynTEMPID", sDynTEMPID);
                values.Add("ACTFROM", "MANUAL");

                string sCycle = "";
                // CYCLE comes from an existing row of the same document that has a non-blank
                // cycle. Only when none is found does the value selected in ddlCycle apply.
                sCycle = reportFlexAdapter.DlookUpStr2(ref DbConn, "CYCLE", "TIMECARD", "DOC_NAME='" + ddlDocTimeCard.SelectedItem.Text.ToString().TrimEnd().Replace("'", "''") + "' and isnull(Cycle,space(0)) <> space(0) ");
                if (sCycle == "")
                {
                    sCycle = ddlCycle.SelectedValue;
                }
                values.Add("CYCLE", sCycle);

                bool isSuccess = reportFlexAdapter.ExecInsertData(ref DbConn, true, values, "TIMECARD");
                CloseDB();
                if (!(isSuccess))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    // hfProcess is set to "Please wait.." on both outcomes. Because it no longer
                    // equals "NEW", the next save from this page takes the update path.
                    hfProcess.Value = "Please wait..";
                }
                else
                {
                    hfProcess.Value = "Please wait..";
                    MsgBox.UpdateSuccess(Page);
                }
            }
        }

        /// <summary>
        /// Wraps a table name in square brackets and doubles any closing bracket inside it, so the
        /// name can't end the quoted identifier early. For example, A]B becomes [A]]B].
        /// </summary>
        private static string QuoteTableName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        #region "BUTTON EVENT"

        /// <summary>
        /// Order of checks: there must be at least one document, the payroll period must not be
        /// locked, and the time-card grid must have rows. Only then does ProcessTCToPayroll run.
        /// Any result other than "PASSED" loads the per-user error log into gvLogError.
        /// </summary>
        protected void btnProcessTCToPayroll_Click(object sender, EventArgs e)
        {
            if (ddlDocTimeCard.Items.Count == 0)
            {
                MsgBox.MsgPrompt(Page, "There is no files");
                return;
            }
            OpenDB();
            int countTrans = 0;


            // Both this cast and the EPayrollToken cast below need their session entries. A
            // missing token makes the property access throw a NullReferenceException.
            string sPayrollPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.TrimEnd().ToUpper();


            csWebImportMod oCheck = new csWebImportMod();
            oCheck.GetCheckPeriod(ref DbConn, ref countTrans);
            CloseDB();


            // GetCheckPeriod sets countTrans; a value of exactly 1 is treated as a closed or
            // locked period and stops the operation before any processing.
            if (countTrans == 1)
            {
                errormessage = "Payroll Period of " + sPayrollPeriod + " has been closed / locked. Not allowed to perform this operation.";
                oCheck = null;
                MsgBox.MsgPrompt(Page, errormessage);
                return;
            }

            if (gvTimeCard.Rows.Count == 0)
            {
                MsgBox.MsgPrompt(Page, "There is no time card data");
                return;
            }

            OpenDB();
            // Each assignment replaces the one before, so the period passed on is the text of cell
            // 16 in the first grid row. That column position has to match how gvTimeCard is bound.
            String sPERIOD = gvTimeCard.Rows[0].Cells[14].Text.ToString().TrimEnd();
            sPERIOD = gvTimeCard.Rows[0].Cells[15].Text.ToString().TrimEnd();
            sPERIOD = gvTimeCard.Rows[0].Cells[16].Text.ToString().TrimEnd();

            // For a DropDownList, Text returns the selected value, while the lookups in
            // UpdateTCTable use the displayed item text.
            errormessage = oCheck.ProcessTCToPayroll(ref DbConn, ddlDocTimeCard.Text.ToString().TrimEnd(), sPERIOD);
            if (errormessage != "PASSED")
            {

                // The upper-cased user ID, together with the period, forms the names of the
                // per-user work tables read and dropped below.
                string sUSERID = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();


                ReportFlexAdapter oAdp = new ReportFlexAdapter();

                DataTable dtErrorLog = new DataTable();
                // With period P01 and user ADMIN this gives [IMPERRLOGP01ADMIN]. The leading space
                // keeps the name apart from the preceding FROM keyword.
                string tableErrLog = " " + QuoteTableName("IMPERRLOG" + sPERIOD + sUSERID);
                // When the fill fails, dtErrorLog is null and the session entry is cleared below,
                // so a log from a previous run is not left in the session.
                if (!(oAdp.FillDataSetForReport(ref DbConn, "Select distinct FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG from  " + tableErrLog + "", "TBLERRORLOG")))
                {
                    dtErrorLog = null;
                }
                else
                {
                    dtErrorLog = DbConn.dbDataSet.Tables["TBLERRORLOG"];
                }



                int ROWCOUNT = 0;

                if (dtErrorLog != null)
                {
                    Session["dtErrorLog"] = dtErrorLog;

                    gvLogError.DataSource = dtErrorLog;
                    gvLogError.DataBind();
                    ROWCOUNT = dtErrorLog.Rows.Count;
                }
                else
                {
                    Session["dtErrorLog"] = null;
                }


                // Any message other than the exact text "Import Successful!" switches MultiView1
                // to view 3 (the log), highlights btnLog and resets the other tab buttons to their
                // plain colours.
                if (errormessage.ToString() != "Import Successful!")
                {
                    ReportFlexAdapter oReport = new ReportFlexAdapter();
                    MultiView1.ActiveViewIndex = 3;


                    btnLog.BackColor = System.Drawing.Color.Brown;
                    btnLog.ForeColor = System.Drawing.Color.White;

                    btnImportFile.BackColor = System.Drawing.Color.Transparent;
                    btnImportFile.ForeColor = System.Drawing.Color.Black;
                    btnTemplate.BackColor = System.Drawing.Color.Transparent;
                    btnTemplate.ForeColor = System.Drawing.Color.Black;

                    btnTblRef.BackColor = System.Drawing.Color.Transparent;
                    btnTblRef.ForeColor = System.Drawing.Color.Black;
                    oReport = null;
                    OpenDB();

                    ReportFlexAdapter oAdapter = new ReportFlexAdapter();

                    // Drops the per-user TBLIMPPROC work table on the failure path.
                    oAdapter.UpdateQuery2(ref DbConn,
                                    @"Drop table " + QuoteTableName("TBLIMPPROC" + sUSERID) + @"  ");
                    oAdapter = null;
                    CloseDB();

                    // When the log has rows, a short generic message replaces the text returned by
                    // ProcessTCToPayroll, and the details stay in gvLogError.
                    if (ROWCOUNT > 0)
                    {
                        errormessage = "Error found during the process.";
                    }
                    MsgBox.ErrPrompt(Page, errormessage);
                }
            }
            else
            {
                errormessage = "Time Card data has been process to Table Reference for payroll.";

                MsgBox.MsgPrompt(Page, errormessage);
            }

            CloseDB();
        }

        #endregion



        #region "COMBO EVENT"
        /// <summary>
        /// A new filter choice rebinds the time-card grid, which applies the filter.
        /// </summary>
        protected void ddlFilterData_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindgvTimeCard();
        }

        protected void ddlFilterDataPerm_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindgvTableRefPerm();
        }
        protected void ddlFilterBy_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        protected void ddlFilterByPerm_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlFileImportViewPerm.Items.Count > 0)
            {
                if (ddlFileImportViewPerm.SelectedItem.Text.TrimEnd() != "")
                {
                    OpenDB();

                    csWebImportMod oImport = new csWebImportMod();
                    oImport = null;

                    CloseDB();
                }
            }
        }



        /// <summary>
        /// Acts only when DYNAMICPAYROLL is chosen and a template ID is selected. "PASSED" means
        /// the columns were generated, and the detail grid is rebound to show them; any other text
        /// is shown as is.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            if ((DDLType.SelectedItem.Value == "DYNAMICPAYROLL") && (DDLTempID.SelectedItem.Text.ToString().TrimEnd() != ""))
            {
                String sMsg = "";
                OpenDB();
                csWebImportMod oWebImp = new csWebImportMod();
                sMsg = oWebImp.GenerateDynamicMasterTemplate(ref DbConn, DDLTempID.SelectedItem.Text.ToString().TrimEnd());
                CloseDB();

                if (sMsg == "PASSED")
                {
                    gvImportDetailDataBind();
                    MsgBox.MsgPrompt(Page, "Template column was generated successfully.");
                }
                else
                {
                    MsgBox.MsgPrompt(Page, sMsg);
                }
            }
        }


        #endregion



        protected void btnProcessEmpServ_Click(object sender, EventArgs e)
        {
            OpenDB();
            csWebImportMod oImport = new csWebImportMod();
            string resultMsg = "PASSED";

            // ProcessMVC runs before ProcessEmpServ on the same open connection. resultMsg is
            // overwritten by the second call, so only ProcessEmpServ's result decides which prompt
            // appears.
            resultMsg = oImport.ProcessMVC(ref DbConn);
            resultMsg = oImport.ProcessEmpServ(ref DbConn);

            if (resultMsg != "PASSED")
            {
                CloseDB();
                MsgBox.ErrPrompt(Page, resultMsg);
            }
            else
            {
                CloseDB();
                MsgBox.ErrPrompt(Page, "EMPSERV has been generated.");
            }
            CloseDB();
        }

        protected void btnProcAddress_Click(object sender, EventArgs e)
        {
            OpenDB();
            csWebImportMod oImport = new csWebImportMod();
            string resultMsg = "PASSED";
            // "PASSED" means the addresses were updated; any other string is the error text shown
            // to the user.
            resultMsg = oImport.ProcessAddress(ref DbConn);
            if (resultMsg != "PASSED")
            {
                CloseDB();
                MsgBox.ErrPrompt(Page, resultMsg);
            }
            else
            {
                CloseDB();
                MsgBox.ErrPrompt(Page, "Addresses has been updated.");
            }
            CloseDB();
        }







        #region "COMBO EVENT"




        /// <summary>
        /// Copies the displayed text of the chosen item into txtEdit1.
        /// </summary>
        protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtEdit1.Text = DropDownList1.SelectedItem.Text;
        }
        #endregion
        #region "PANEL FUNCTION"

        /// <summary>
        /// Paging for the time-card grid: counts TIMECARD rows of the selected document under the
        /// filters from GetSqlTC, then derives the page count and the first and last row numbers of
        /// the current page. With no documents it stores a zero count and returns before opening
        /// the connection.
        /// </summary>
        protected void GetPageTC()
        {
            if (!(ddlDocTimeCard.Items.Count > 0))
            {
                rowcount3 = 0;
                ViewState["rowcount3"] = rowcount3;
                return;
            }

            OpenDB();
            ReportFlexAdapter reportFlexAdpater = new ReportFlexAdapter();
            String sql = "";
            String pqry = "";

            // GetSqlTC fills sql with extra conditions appended after the DOC_NAME match, so its
            // text must start with a connector such as "and".
            GetSqlTC(ref sql);

            pqry = "";

            rowcount3 = reportFlexAdpater.DlookUpInt2(ref DbConn, "COUNT(*)", "TIMECARD", "DOC_NAME='" + ddlDocTimeCard.SelectedItem.Text.TrimEnd().Replace("'", "''") + "' " + sql + pqry + "");
            ViewState["rowcount3"] = rowcount3;

            if (sQueryString == "1")
            {
                psize = 5;
            }
            else
            {
                psize = 5;
            }

            // SelectedIndex is 0-based and pages are 1-based; with no selection (-1) the first
            // page is used.
            if (!(ddlPageTC.SelectedIndex == -1))
            {
                startcount3 = ddlPageTC.SelectedIndex + 1;
            }
            else
            {
                startcount3 = 1;
            }

            if (ViewState["rowcount3"] != null)
                rowcount3 = (Int32)ViewState["rowcount3"];

            // rowcount3 / psize is integer division, done before the conversion to double. With 12
            // rows and a page size of 5 it gives 2, and the remainder of 2 adds a page, for 3
            // pages in all.
            pcount3 = Convert.ToInt32(Math.Floor(Convert.ToDouble(rowcount3 / psize)));
            if ((rowcount3 % psize) != 0)
                pcount3++;

            ViewState["pcount3"] = pcount3;
            // Row numbers are 1-based and inclusive. Page 2 with a page size of 5 gives pstart3 6
            // and pend3 10; on the last page pend3 can pass the row count.
            pstart3 = ((startcount3 - 1) * psize) + 1;
            pend3 = (pstart3 - 1) + psize;
            ViewState["startcount3"] = startcount3;
        }

        /// <summary>
        /// Paging for the table-reference grid: counts TABLE_REF rows of the selected document
        /// under an optional search, then sets pcount, pstart and pend the same way as GetPageTC.
        /// With no documents it clears the grid and returns early.
        /// </summary>
        protected void GetPage()
        {



            if (!(ddlFileImportView.Items.Count > 0))
            {
                rowcount = 0;
                ViewState["rowcount"] = rowcount;
                gvTableRef.DataSource = null;
                gvTableRef.DataBind();
                return;
            }


            OpenDB();
            ReportFlexAdapter reportFlexAdpater = new ReportFlexAdapter();


            string pQueryStr = "";

            // Only the EMP_NO, WORKING_STORE and FIELD search options add a condition. Any other
            // option, or a blank search box, counts every row of the document.
            if (txtSearchTblRef.Text.ToString().TrimEnd() != "")
            {
                if (ddlSearchByTblRef.SelectedValue.ToString().TrimEnd() == "EMP_NO")
                {
                    pQueryStr = " and RTRIM(EMP_NO) = '" + txtSearchTblRef.Text.ToString().Replace("'", "''") + "' ";
                }
                else if (ddlSearchByTblRef.SelectedValue.ToString().TrimEnd() == "WORKING_STORE")
                {
                    pQueryStr = " and RTRIM(WORKING_STORE) = '" + txtSearchTblRef.Text.ToString().Replace("'", "''") + "' ";
                }
                else if (ddlSearchByTblRef.SelectedValue.ToString().TrimEnd() == "FIELD")
                {
                    pQueryStr = " and RTRIM(FIELD) = '" + txtSearchTblRef.Text.ToString().Replace("'", "''") + "' ";
                }

            }


            rowcount = reportFlexAdpater.DlookUpInt2(ref DbConn, "COUNT(*)", "TABLE_REF", "DOCNAME='" + ddlFileImportView.SelectedItem.Text.TrimEnd().Replace("'", "''") + "' " + pQueryStr + "");
            ViewState["rowcount"] = rowcount;

            ddlPageSize.Visible = false;
            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 10;
            }
            else
            {
                // The selected page size must parse as a 16-bit integer, and a value of 0 would
                // throw a DivideByZeroException at the page-count division below.
                psize = System.Convert.ToInt16(ddlPageSize.SelectedValue);
            }

            if (!(ddlPages.SelectedIndex == -1))
            {
                startcount = ddlPages.SelectedIndex + 1;
            }
            else
            {
                startcount = 1;
            }

            if (ViewState["rowcount"] != null)
                rowcount = (Int32)ViewState["rowcount"];

            // Same arithmetic as GetPageTC: 25 rows with a page size of 10 give 2 full pages plus
            // 1 for the remainder, so 3 pages; page 3 covers rows 21 to 30.
            pcount = Convert.ToInt32(Math.Floor(Convert.ToDouble(rowcount / psize)));
            if ((rowcount % psize) != 0)
                pcount++;

            ViewState["pcount"] = pcount;
            pstart = ((startcount - 1) * psize) + 1;
            pend = (pstart - 1) + psize;
            ViewState["startcount"] = startcount;

            // The footer text is refreshed with the row count even though the label is hidden.
            lblFooterRef.Visible = false;
            lblFooterRef.Text = rowcount.ToString() + " Record found.";
        }

        /// <summary>
        /// Paging for the permanent table-reference grid, using the rowcount2, pcount2, pstart2 and
        /// pend2 fields and a fixed page size of 6.
        /// </summary>
        protected void GetPagePerm()
        {


            string pQueryStr = "";


            if (!(ddlFileImportViewPerm.Items.Count > 0))
            {
                rowcount2 = 0;
                ViewState["rowcount2"] = rowcount2;
                return;
            }

            OpenDB();
            ReportFlexAdapter reportFlexAdpater = new ReportFlexAdapter();
            if (ddlFileImportViewPerm.Items.Count > 0)
            {
                GetSqlPerm(ref pQueryStr);
                // After "Clear Search", or when no event has been recorded, the filter from
                // GetSqlPerm is discarded and the label shows that all rows are counted.
                if (hfEvent.Value == "Clear Search" || hfEvent.Value == "")
                {
                    pQueryStr = "";
                    lblFilterPerm.Text = "Filter : None - All Data";
                }

                rowcount2 = reportFlexAdpater.DlookUpInt2(ref DbConn, "Count(*)", "TABLE_REFPERM", "RTRIM(DOCNAME)='" + ddlFileImportViewPerm.SelectedItem.Text.TrimEnd().Replace("'", "''") + "' " + pQueryStr + "");

            }
            else
            {
                rowcount2 = 0;
            }
            ViewState["rowcount2"] = rowcount2;

            // The connection is closed before the paging arithmetic, which needs only the stored
            // count and the page dropdown.
            CloseDB();

            if (!(ddlPagesPerm.SelectedIndex == -1))
            {
                startcount2 = ddlPagesPerm.SelectedIndex + 1;
            }
            else
            {
                startcount2 = 1;
            }

            if (sQueryString == "1")
            {
                psize2 = 6;
            }
            else
            {
                psize2 = 6;
            }

            if (ViewState["rowcount2"] != null)
                rowcount2 = (Int32)ViewState["rowcount2"];

            // With 13 rows and a page size of 6, the integer division gives 2 and the remainder of
            // 1 adds a page, so 3 pages; page 3 starts at row 13.
            pcount2 = Convert.ToInt32(Math.Floor(Convert.ToDouble(rowcount2 / psize2)));
            if ((rowcount2 % psize2) != 0)
                pcount2++;

            ViewState["pcount2"] = pcount2;
            pstart2 = ((startcount2 - 1) * psize2) + 1;
            pend2 = (pstart2 - 1) + psize2;
            ViewState["startcount2"] = startcount2;
        }

        #endregion
        #region "NAVIGATOR EVENT"

        /// <summary>
        /// The page size is set before Search runs, so the search and any rebinding it does see the
        /// new size.
        /// </summary>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 10;
            }
            else
            {
                psize = System.Convert.ToInt16(ddlPageSize.SelectedValue);
            }

            OpenDB();

            Search();

            CloseDB();
        }

        /// <summary>
        /// Stores the chosen 1-based page in ViewState before rebinding, so the grid shows the rows
        /// of that page.
        /// </summary>
        protected void ddlPageTC_SelectedIndexChanged(object sender, EventArgs e)
        {


            if (ddlDocTimeCard.Items.Count == 0)
            {
                return;
            }

            startcount3 = ddlPageTC.SelectedIndex + 1;
            ViewState["startcount3"] = startcount3;
            OpenDB();
            BindgvTimeCard();
            CloseDB();
        }

        /// <summary>
        /// The page size is worked out again in the same way as in GetPage, because field values
        /// don't survive between requests and the binding needs it.
        /// </summary>
        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlFileImportView.Items.Count == 0)
            {
                return;
            }
            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 10;
            }
            else
            {
                psize = System.Convert.ToInt16(ddlPageSize.SelectedValue);
            }

            startcount = ddlPages.SelectedIndex + 1;
            ViewState["startcount"] = startcount;
            OpenDB();
            BindgvTableRef();
            CloseDB();
        }

        protected void ddlPagesPerm_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlFileImportViewPerm.Items.Count == 0)
            {
                return;
            }
            if (sQueryString == "1")
            {
                psize = 7;
            }
            else
            {
                psize = 7;
            }

            // Stores the chosen 1-based page in ViewState before rebinding the permanent
            // table-reference grid.
            startcount2 = ddlPagesPerm.SelectedIndex + 1;
            ViewState["startcount2"] = startcount2;
            OpenDB();
            BindgvTableRefPerm();
            CloseDB();
        }



        #endregion


    }


}
