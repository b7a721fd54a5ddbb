/*
 * Builds a general-ledger interface export for one payroll period and sends it to the browser as a
 * CSV download. On each request Page_Load reads the login and payroll tokens from session, and
 * PageLoad derives the year range, period, cycle, month-end date and backup path into fields. On
 * the first request it also fills the period, employee and cycle controls. The export button turns
 * the ticked cycles into a code list, asks PayrollRunAdapter for the period's rows, fills the
 * Excel template through FlexCel, writes the same rows as CSV to the response and leaves the
 * workbook and file names in session. A modal employee grid, with search highlighting and its own
 * paging, sets the from and to employee dropdowns; its paging counters live in fields that start
 * over on each request and are carried between requests in ViewState.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using FlexCel;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Report;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Adapter ;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

using AjaxControlToolkit;

using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.eSolution.ePayroll.ePayrollTest
{
    public partial class kaerglinterface : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region Globarl Variables
        /// <summary>
        /// Period adapter created with each page instance; no method below uses it.
        /// </summary>
        Lorrerex.eSolution.ePayroll.Adapter.PeriodAdapter adpPeriod = new Lorrerex.eSolution.ePayroll.Adapter.PeriodAdapter();
        /// <summary>
        /// Paging counters for the employee grid; startcount is the 1-based current page and YEAR
        /// is the login year, or 1900 when that is blank.
        /// </summary>
        int rowcount = 0, psize = 0, pstart = 0, pend = 0, pcount = 0, startcount = 1,YEAR;

        /// <summary>
        /// Filter fragments taken from the payroll token; they are joined and passed together when
        /// the employee dropdowns are filled.
        /// </summary>
        string XQUERY, UQUERY;
        /// <summary>
        /// PERIOD is read as yyyymm by the Substring calls, so it must hold at least six
        /// characters; END_DATE is the last day of that month as yyyy-MM-dd.
        /// </summary>
        string PERIOD, CYCLE, COMPANY, END_DATE;
        DateTime FROMDATE, TODATE;
        /// <summary>
        /// Absolute server path built in PageLoad; ExportReport derives the CSV name from it.
        /// </summary>
        string BACKUPFILENAME;

        /// <summary>
        /// Template path relative to this page, resolved with Server.MapPath in CreateReport.
        /// </summary>
        const string FILENAME_EXCEL = "Reports/kaerglinterface.xls";

        Lorrerex.WebUtil.LoginToken Login_Obj;
        EPayrollToken Pay_Obj;
        /// <summary>
        /// Created on first use and reused, so the binding and export methods share one adapter
        /// within a request.
        /// </summary>
        Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter  Run_Obj;
        Lorrerex.PayrollCore.Lib.Library Lib;
        #endregion

        #region Page Load
        /// <summary>
        /// Runs before every event handler, so the fields the handlers read are set here; if the
        /// payroll token is missing, nothing further is set up and the fields keep their defaults.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Login_Obj = (Lorrerex.WebUtil.LoginToken)Session["LoginToken"];
            Pay_Obj = (EPayrollToken)Session["EPayrollToken"];

            if (Pay_Obj != null)
            {
                PageLoad();
                // A blank company code becomes "NONE"; only "ALL", in any case, takes the
                // parameterless dialog call, and every other code takes the "opener" variant.
                COMPANY = !string.IsNullOrEmpty(Pay_Obj.SCompanyCode) ?
                              Pay_Obj.SCompanyCode : "NONE";
                if (COMPANY.ToUpper() == "ALL")
                {
                    this.JQueryDialogDataSelection();
                }
                else 
                {
                    JQueryDialogDataSelection("opener");
                }
            }                                    
        }
        /// <summary>
        /// Recomputes all period-dependent fields on every request because page fields do not
        /// survive between requests; it needs Pay_Obj and Login_Obj already read from session.
        /// </summary>
        private void PageLoad()
        {
            Lib = new Lorrerex.PayrollCore.Lib.Library();

            XQUERY = Pay_Obj.XQuery;
            UQUERY = Pay_Obj.UQUERY;

            // A blank or whitespace year falls back to 1900, so the date range below becomes the
            // whole of 1900.
            YEAR = ((!string.IsNullOrEmpty(Login_Obj.Year)) &&
                            (Login_Obj.Year.Trim() != "")) ? Convert.ToInt32(Login_Obj.Year) : 1900;

            // FROMDATE and TODATE span the first and last day of YEAR; FROMDATE is the date used
            // when the employee lists are filled.
            FROMDATE = Convert.ToDateTime(YEAR.ToString() + "-" + "01" + "-" + "01");
            TODATE = Convert.ToDateTime(YEAR.ToString() + "-" + "12" + "-" + "31");

            // Falls back to "190001" when there is no login period, which keeps the Substring
            // calls below in range.
            PERIOD = ((Login_Obj != null) && (!string.IsNullOrEmpty(Login_Obj.Period))) ?
                            Login_Obj.Period.ToString().Trim() : "190001";

            CYCLE = ((Login_Obj != null) && (!string.IsNullOrEmpty(Login_Obj.Cycle))) ?
                            Login_Obj.Cycle.ToString().Trim() : "E";
            
            // For "190001" this gives "1900-01-" followed by the day count that Lib.DaysInMonth
            // returns for month 1 of 1900, padded to two digits; note the month comes first in
            // that call.
            END_DATE = PERIOD.Substring(0, 4) + "-" + PERIOD.Substring(4, 2) + "-" +
                       Lib.DaysInMonth(Convert.ToInt32(PERIOD.Substring(4, 2)), Convert.ToInt32(PERIOD.Substring(0, 4))).ToString().PadLeft(2, '0');

            // For period 190001 this maps "../Upload/BackupDB/GL_Interface_190001.xls" to a
            // physical path.
            BACKUPFILENAME = MapPath("../Upload/BackupDB/GL_Interface_" + PERIOD + ".xls");

            // Binding only on the first request keeps the user's selections on postback; rebinding
            // would add the period items again and reset the chosen cycles and employees.
            if (!Page.IsPostBack)
            {
                InitializeControls();
            }

        }
        private void InitializeControls()
        {
            DropDownListBinding();
            CheckBoxBinding();
        }
        #endregion
        #region Download File In Response
        /// <summary>
        /// Streams a file from disk as an attachment, reading it in chunks of up to 10,000,000
        /// bytes and flushing after each one; nothing in this page calls it.
        /// </summary>
        protected void PopupSaveAsDialog(string sCompleteFileName)
        {
            Stream input = null;
            byte[] buffer = new byte[10000000]; // Here set your size of buffer
            int bytesread;
            long dataSizeToDownload;

            string fullPath = sCompleteFileName;
            string filename = Path.GetFileName(fullPath);

            Response.Clear();
            Response.AddHeader("Content-Disposition", "attachment; filename=" + filename);
            try
            {
                input = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read);

                // Content-Length comes from the file length, and the loop counts this figure down
                // by the bytes actually read.
                dataSizeToDownload = input.Length;
                Response.AddHeader("Content-Length", dataSizeToDownload.ToString());

                Response.ContentEncoding = Encoding.UTF8;
                Response.ContentType = "application/ms-excel";

                while (dataSizeToDownload > 0)
                {
                    if (Response.IsClientConnected)
                    {
                        // Read may return fewer bytes than asked for, so only bytesread bytes are
                        // written and subtracted.
                        bytesread = input.Read(buffer, 0, 10000000);
                        Response.OutputStream.Write(buffer, 0, bytesread);
                        Response.Flush();

                        buffer = new byte[10000000];
                        dataSizeToDownload = dataSizeToDownload - bytesread;
                    }
                    else
                    {
                        // A disconnected client ends the loop at once by forcing the remaining
                        // count below zero.
                        dataSizeToDownload = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                // An error is written into the response body itself, after any bytes already sent.
                Response.Write("Error : " + ex.Message);
            }
            finally
            {
                if (input != null) input.Close();
                // Ending the response here, in finally, stops the page from appending its own
                // markup to the download on both the success and the error path.
                Response.End();
                Response.Close();
            }
        }
        #endregion

        #region Binding Function
        /// <summary>
        /// Uses one open adapter connection for the period list and both employee lists, then
        /// closes it at the end.
        /// </summary>
        private void DropDownListBinding()
        {
            DataTable dtPeriod = new DataTable();

            Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;

            Run_Obj.OpenDB();
            // Periods are fetched for the year in PERIOD's first four characters; each item gets
            // only a Value, so ListItem shows that value as its text.
            Run_Obj.GetPeriod(false, PERIOD.Substring(0, 4), ref dtPeriod);

            foreach (DataRow dr in dtPeriod.Rows)
            {
                ListItem li = new ListItem();
                li.Value = dr["PERIOD"].ToString().Trim();

                ddlPeriod.Items.Add(li);
            }
            // The login period must be among the returned periods; setting SelectedValue to a
            // value the list lacks makes DropDownList throw.
            ddlPeriod.SelectedValue = PERIOD;

            // Both lists are filled with the same filter and date, so they hold the same employees
            // in the same order.
            Run_Obj.PopulateEmployeeDDL(ddlFromEmployee, true, "EMP_NO", "EMP_NO", FROMDATE, XQUERY + UQUERY);
            Run_Obj.PopulateEmployeeDDL(ddlToEmployee, true, "EMP_NO", "EMP_NO", FROMDATE, XQUERY + UQUERY);

            // Defaulting From to the first item and To to the last makes the initial range cover
            // every listed employee.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // With no employees, a blank item is added so each list still has something to
                // select.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }

            Run_Obj.CloseDB();
        }
        /// <summary>
        /// Ticks every item, in both cycle lists, whose value equals the login cycle, which
        /// defaults to "E".
        /// </summary>
        private void CheckBoxBinding()
        {
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == CYCLE)
                    ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == CYCLE)
                    ckbCycle2.Items[i].Selected = true;
            }
        }
        #endregion

        #region Other Functions
        /// <summary>
        /// Joins the values of all ticked items from both cycle lists; with "F" each value is
        /// followed by ',' so the result can sit inside a quoted SQL IN list, otherwise by a plain
        /// comma.
        /// </summary>
        private string GetCycle(string sApos)
        {
            string sTmp1 = "", sTmp2 = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sTmp1 = (!string.IsNullOrEmpty(sApos) && (sApos.Trim().ToUpper() == "F")) ?
                                ckbCycle1.Items[i].Value.ToString() + "','" :
                                ckbCycle1.Items[i].Value.ToString() + ",";

                    sTmp2 = sTmp2 + sTmp1;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    sTmp1 = (!string.IsNullOrEmpty(sApos) && (sApos.Trim().ToUpper() == "F")) ?
                                ckbCycle2.Items[i].Value.ToString() + "','" :
                                ckbCycle2.Items[i].Value.ToString() + ",";

                    sTmp2 = sTmp2 + sTmp1;
                }
            }            
            // Trims the trailing separator: three characters in "F" mode and one otherwise. With E
            // and M ticked, "E,M," becomes "E,M" and "E','M','" becomes "E','M"; when nothing is
            // ticked the empty string is returned unchanged.
            sTmp2 = !string.IsNullOrEmpty(sApos) && sApos.Trim().ToUpper() == "F" ?
                        sTmp2.Length > 3 ? sTmp2.Substring(0, sTmp2.Length - 3) : sTmp2 :
                        sTmp2.Length > 1 ? sTmp2.Substring(0, sTmp2.Length - 1) : sTmp2;

            // Full Month overrides any individual ticks with all nine cycle codes, in the form
            // that matches the chosen mode.
            sTmp2 = (!string.IsNullOrEmpty(sApos) && (sApos.Trim().ToUpper() == "F") && (ckbFullMonth.Checked)) ?
                            "E','M','S','B','1','2','3','4','5" : sTmp2;

            sTmp2 = ((string.IsNullOrEmpty(sApos) || (sApos.Trim().ToUpper() != "F")) && (ckbFullMonth.Checked)) ?
                            "E,M,S,B,1,2,3,4,5" : sTmp2;

            return sTmp2;
        }
        #endregion        
        
        #region Button Export Excel
        /// <summary>
        /// Opens the adapter connection, builds the cycle list and description, and runs the
        /// export; any error is shown in a payroll message box and the connection is closed in
        /// finally.
        /// </summary>
        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            string sEMpNo = string.Empty;
            string sEMpNoApos = string.Empty;
            string sCycle = string.Empty;
            string sCycleDesc = string.Empty;

            try
            {                            
                Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
                Run_Obj.OpenDB();

                //Get Cycles
                sCycle = (!string.IsNullOrEmpty(sCycle) && (sCycle.Trim() == "F")) ?
                              GetCycle("F") : GetCycle("");

                //Get Cycle Description
                sCycleDesc = GetCycleDescription();

                //Export Report
                ExportReport(sEMpNo, sEMpNoApos, sCycle, sCycleDesc);
            }
            catch (Exception ex)
            {
                // The message box shows only ex.Message; for adapter failures this is the generic
                // text thrown by ExportReport.
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
            }
            finally
            {
                Run_Obj.CloseDB();
            }
        }
        /// <summary>
        /// Joins the display text of all ticked cycles with ", " and removes the final ", ", so
        /// ticks on A and B give "A, B"; Full Month replaces the text entirely.
        /// </summary>
        private string GetCycleDescription()
        {
            string sTmp1 = "", sTmp2 = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sTmp1 = ckbCycle1.Items[i].Text.ToString() + ", ";
                    sTmp2 = sTmp2 + sTmp1;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    sTmp1 = ckbCycle2.Items[i].Text.ToString() + ", ";
                    sTmp2 = sTmp2 + sTmp1;
                }
            }
            if (sTmp2.Length != 0) sTmp2 = sTmp2.Substring(0, sTmp2.Length - 2);

            if (ckbFullMonth.Checked) sTmp2 = "Full Month";

            return sTmp2;
        }
        #endregion

        #region Export Function
        /// <summary>
        /// Loads the GL rows for the selected period, fills the Excel template from them, and then
        /// sends the same rows to the browser as CSV.
        /// </summary>
        private void ExportReport(string sEmpNo, string sEmpNoApos, string sCycle, string sCycleDesc)
        {
            DataTable dtPayroll = new DataTable();
            // Prefixes "#TABLE_NAME" to the current time with slashes, colons, dots and spaces
            // removed, giving each run a distinct name; the digits that remain depend on the
            // server culture's date format.
            string sDateTime =  "#TABLE_NAME" + System.DateTime.Now.ToString().Replace("/", "").Replace(":", "")
                                .Replace(".", "").Replace(" ", "");
            bool bCheckCreate = true;

            Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
            try
            {
                Run_Obj.OpenDB();
                bCheckCreate = Run_Obj.ExecuteGalnotixGLInterface(ddlPeriod.SelectedValue,
                                                               sCycle,
                                                               END_DATE, 
                                                               COMPANY,
                                                               sDateTime,
                                                               ref dtPayroll);
                // A false result becomes an exception, and the catch below replaces every failure
                // with one fixed message, so the caller never sees the adapter's own error text.
                if (!bCheckCreate) throw new Exception();

            }
            catch (Exception)
            {
                throw new Exception("Error: Loading data failed from ExportReport.");
            }
            finally
            {
                Run_Obj.CloseDB();
            }

            // CreateReport reports its own failures and returns null, so xls may be null from here
            // on.
            ExcelFile xls = CreateReport(dtPayroll , COMPANY);

            //Write to CSV.
            bool aowf = xls != null && xls.AllowOverwritingFiles;
            // Uppercases the whole backup path and swaps .XLS for .CSV; the name is only stored in
            // session, and no file is written here.
            String filename = BACKUPFILENAME.ToUpper().Replace(".XLS", ".CSV");

            // The CSV is built in memory: first a header line of column names, then one line per
            // row, in column order.
            System.IO.MemoryStream Str_Header = new System.IO.MemoryStream();
            System.IO.StreamWriter str_Write = new System.IO.StreamWriter(Str_Header);

            //loop through all columns in  data row and make a comma seperated values in order to create a csv file.
            Boolean blnfirst = true;
            foreach (DataColumn col in dtPayroll.Columns)
            {
                if (!blnfirst)
                {
                    str_Write.Write(",");
                }
                else
                {
                    blnfirst = false ;
                }
                // Every field is wrapped in double quotes with any inner quote doubled, so a value
                // such as say "hi" is written as "say ""hi""" and commas inside fields stay safe.
                string strTemp = col.ColumnName.ToString().Replace("\"", "\"\"");
                str_Write.Write(string.Format("\"{0}\"", strTemp));
            }
            str_Write.WriteLine();  //This meant end of current record.

            foreach (DataRow dr in dtPayroll.Rows)
            {
                blnfirst = true;
                foreach (DataColumn col in dtPayroll.Columns)
                {
                    if (!blnfirst)
                    {
                        str_Write.Write(",");
                    }
                    else
                    {
                        blnfirst = false;
                    }
                    string strTemp = dr[col.ColumnName].ToString().Replace("\"", "\"\"");
                    str_Write.Write(string.Format("\"{0}\"", strTemp));
                }
                str_Write.WriteLine();  //This meant end of current record.
            }
            // Closing the writer flushes its buffered text into the MemoryStream; without this,
            // ToArray would miss the tail of the data. ToArray still works after the stream is
            // closed.
            str_Write.Close();

            byte[] data = null;
            
            data = Str_Header.ToArray();
            Str_Header.Flush();
            Str_Header.Close();

            // Clearing the response drops any page output buffered so far, so the download holds
            // only the CSV bytes.
            Response.Clear();
            Response.ContentType = "text/csv";
            // The download is named after the selected period, for example
            // GL_Interface_190001.csv.
            Response.AddHeader("Content-Disposition", "attachment;filename=" + "GL_Interface_" + ddlPeriod.SelectedValue + ".csv");
            Response.AddHeader("Content-Length", data.Length.ToString());
            Response.BinaryWrite(data);
            Response.Flush();

            // Stores the workbook, a flag of "1" and both file paths in session under fixed keys;
            // nothing in this page reads them back.
            Session["GALNOTIX_GL_XLS"] = xls;
            Session["GALNOTIX_GL_PAR"] = "1";
            Session["GALNOTIX_BACKUPFILENAME"] = BACKUPFILENAME ;
            Session["GALNOTIX_BACKUPFILENAME_CSV"] = filename;
            // Ends the request once the CSV has been sent, so no page markup follows it.
            Response.End(); 

        }
        /// <summary>
        /// Runs the FlexCel report over the template, with the rows exposed as a table named
        /// "QueryTable", and returns the filled workbook; every failure shows a message and returns
        /// null instead of throwing.
        /// </summary>
        private ExcelFile CreateReport(DataTable dtQuery, string sCompanyName)
        {
            try
            {

                DataTable dtTmp = new DataTable("QueryTable");
                // Copy gives a detached table, so renaming it and adding it to the new DataSet
                // leaves the caller's table untouched.
                dtTmp = dtQuery.Copy();

                XlsFile xlsNew = new XlsFile(true);
                ExcelFile xls = xlsNew;

                if (!string.IsNullOrEmpty(FILENAME_EXCEL))
                {
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        //Create dataset for table.
                        DataSet ds = new DataSet();

                        ds.Tables.Add(dtTmp);
                        ds.Tables[0].TableName = "QueryTable";

                        if (ds != null)
                        {

                            try
                            {
                                fr.AddTable(ds);
                            }
                            catch (Exception ex)
                            {
                                // A failure while registering the data shows its message in a
                                // browser alert at startup, and no workbook is returned.
                                Page.ClientScript.RegisterStartupScript(this.GetType(), "Script",
                                                                        "<script>alert('" + ex.Message.ToString() +
                                                                        "')</script>");
                                return null;
                            }


                            // The template is opened only after the data registers successfully,
                            // and its path is resolved on the server.
                            xls.Open(Server.MapPath(FILENAME_EXCEL));                            

                            fr.AddTable(ds);
                            fr.Run(xls);

                            return xls;
                        }
                        else
                            return null;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!", false, null);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by searching the message text; a collection is forced
                // before the user is asked to narrow the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
		            GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!", false, null);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page,MessageIcon.Error, ex.Message, false, null);
                    return null;
                }
            }
        }
        #endregion
        
        #region Employee No
        /// <summary>
        /// Records which dropdown the grid selection should update, binds the grid and opens the
        /// modal.
        /// </summary>
        protected void imgFromEmployee_Click(object sender, EventArgs e)
        {
            ViewState["gvEmployee_TargetControlID"] = "txtFromEmployee";
            
            base.OpenDB();
            gvEmployee_DataBind();
            base.CloseDB();

            mpeEmployee.Show();
        }
        /// <summary>
        /// Same as imgFromEmployee_Click, but with the To dropdown as the target.
        /// </summary>
        protected void imgToEmployee_Click(object sender, EventArgs e)
        {
            ViewState["gvEmployee_TargetControlID"] = "txtToEmployee";
            
            base.OpenDB();
            gvEmployee_DataBind();
            base.CloseDB();

            mpeEmployee.Show();
        }
        private void gvEmployee_DataBind()
        {
            // Binds the "Result" table of the shared database dataset; when rows exist, the grid's
            // built-in pager row is hidden because paging is done by the custom buttons.
            gvEmployee.DataSource = DbConn.dbDataSet.Tables["Result"];
            gvEmployee.DataBind();

            if (gvEmployee.Rows.Count != 0)
                gvEmployee.BottomPagerRow.Attributes.Add("style", "display:none");
        }

        /// <summary>
        /// Like the other grid handlers, it does nothing but warn while a grid row is in edit mode.
        /// </summary>
        protected void ddlSortyBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvEmployee.EditIndex >= 0 && gvEmployee.Rows.Count != 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please finish current record.", false, null);

                return;
            }

            base.OpenDB();
            gvEmployee_DataBind();
            base.CloseDB();

            mpeEmployee.Show();
        }
        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                base.OpenDB();
                gvEmployee_DataBind();
                base.CloseDB();

                mpeEmployee.Show();
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Applies the trimmed EMP_NO key of the chosen row to whichever dropdown the last
        /// image-button click recorded in ViewState; one of those buttons must have been clicked
        /// first, or the ViewState lookup is null.
        /// </summary>
        protected void gvEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            string sEMP_NO = gvEmployee.DataKeys[gvEmployee.SelectedIndex]["EMP_NO"].ToString();
            
            if (ViewState["gvEmployee_TargetControlID"].ToString() == "txtFromEmployee")
                ddlFromEmployee.SelectedValue = sEMP_NO.Trim();
            else if (ViewState["gvEmployee_TargetControlID"].ToString() == "txtToEmployee")
                ddlToEmployee.SelectedValue = sEMP_NO.Trim();
        }
        /// <summary>
        /// Adds a client-side hover colour to data rows only, so header and pager rows are left
        /// unchanged.
        /// </summary>
        protected void gvEmployee_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=''");
            }
        }
        /// <summary>
        /// For EMP_NO and EMP_NAME searches, builds a case-insensitive pattern that matches any of
        /// the search words and returns the input HTML-encoded, with each match wrapped in a
        /// highlight span.
        /// </summary>
        public string Highlight(string InputTxt)
        {
            Regex RegExp = null;

            if (ddlSearchBy.SelectedValue == "EMP_NO")
            {
                string Search_Str = txtSearch.Text.ToString();
                // Setup the regular expression and add the Or operator.
                RegExp = new Regex(BuildSearchPattern(Search_Str), RegexOptions.IgnoreCase);

                // Highlight keywords by calling the
                //delegate each time a keyword is found.
                return HighlightMatches(RegExp, InputTxt);
            }
            else if (ddlSearchBy.SelectedValue == "EMP_NAME")
            {
                string Search_Str = txtSearch.Text.ToString();
                // Setup the regular expression and add the Or operator.
                RegExp = new Regex(BuildSearchPattern(Search_Str), RegexOptions.IgnoreCase);

                // Highlight keywords by calling the
                //delegate each time a keyword is found.
                return HighlightMatches(RegExp, InputTxt);
            }
            else
                return HighlightMatches(RegExp, InputTxt);
        }
        public string ReplaceKeyWords(Match m)
        {
            // The match text is HTML-encoded before it is wrapped, so the only markup in the
            // output is the span itself.
            return "<span class=highlight>" + HttpUtility.HtmlEncode(m.Value) + "</span>";
        }
        /// <summary>
        /// Splits the trimmed text on spaces, drops empty pieces, escapes each one and joins them
        /// with "|", so " ab  c.d " becomes "ab|c\.d".
        /// </summary>
        private static string BuildSearchPattern(string searchText)
        {
            return string.Join("|", searchText.Trim()
                                              .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                                              .Select(t => Regex.Escape(t)));
        }
        /// <summary>
        /// Walks the matches left to right, encoding the text between them and wrapping each match;
        /// for input "A&amp;B" and pattern "b" the result is "A&amp;amp;" followed by a span
        /// holding B.
        /// </summary>
        private string HighlightMatches(Regex regExp, string inputTxt)
        {
            MatchCollection matches = regExp.Matches(inputTxt);
            StringBuilder sb = new StringBuilder();
            int last = 0;
            foreach (Match m in matches)
            {
                sb.Append(HttpUtility.HtmlEncode(inputTxt.Substring(last, m.Index - last)));
                sb.Append(ReplaceKeyWords(m));
                last = m.Index + m.Length;
            }
            sb.Append(HttpUtility.HtmlEncode(inputTxt.Substring(last)));
            return sb.ToString();
        }
        /// <summary>
        /// Page count is the row count divided by the page size, plus one page for any remainder:
        /// 25 rows with a size of 10 give 2 full pages plus 1, so 3; page 2 then spans rows 11 to
        /// 20.
        /// </summary>
        private void GetPage()
        {
            psize = Convert.ToInt32(ddlPageSize.SelectedValue);

            if (ViewState["rowcount"] != null)
                rowcount = (int)ViewState["rowcount"];

            pcount = Convert.ToInt32(Math.Floor(Convert.ToDouble(rowcount / psize)));
            if (rowcount % psize != 0)
                pcount++;

            ViewState["pcount"] = pcount;

            pstart = ((startcount - 1) * psize) + 1;
            pend = pstart - 1 + psize;

            ViewState["startcount"] = startcount;

            lblFoundRecord.Text = rowcount.ToString() + " Record found.";
        }
        /// <summary>
        /// Rebuilds the page dropdown as 1 to pcount, selects the current page and enables or
        /// disables the arrow buttons, swapping in the "Bw" CSS classes for disabled ones.
        /// </summary>
        protected void gvEmployee_DataBound(object sender, EventArgs e)
        {
            GridViewRow bottomPagerRow = gvEmployee.BottomPagerRow;

            if (bottomPagerRow == null) return;

            bottomPagerRow.Visible = true;

            gvEmployee.PageIndex = startcount - 1;

            if (ddlPages != null)
            {
                ddlPages.Items.Clear();

                for (int i = 0; i < pcount; i++)
                {
                    int j = i + 1;
                    ListItem li = new ListItem(j.ToString(), j.ToString());

                    ddlPages.Items.Add(li);

                    if (i == gvEmployee.PageIndex)
                        li.Selected = true;
                }
            }
            if (lblPageCount != null) lblPageCount.Text = pcount.ToString();

            btnFirst.Enabled = true; btnFirst.CssClass = "moveFirst";
            btnPrevious.Enabled = true; btnPrevious.CssClass = "movePrevious";
            btnLast.Enabled = true; btnLast.CssClass = "moveLast";
            btnNext.Enabled = true; btnNext.CssClass = "moveNext";

            // With one page, all four arrows are disabled; otherwise only the first and previous
            // arrows turn off on the first page, and only the next and last arrows on the last.
            if (ddlPages.Items.Count == 1)
            {
                btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false; btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";
            }
            else
            {
                if (gvEmployee.PageIndex == 0)
                {
                    btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";

                    btnLast.Enabled = true; btnLast.CssClass = "moveLast";
                    btnNext.Enabled = true; btnNext.CssClass = "moveNext";
                }
                if (gvEmployee.PageIndex + 1 == pcount)
                {
                    btnLast.Enabled = false; btnLast.CssClass = "moveLastBw";
                    btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";

                    btnFirst.Enabled = true; btnFirst.CssClass = "moveFirst";
                    btnPrevious.Enabled = true; btnPrevious.CssClass = "movePrevious";
                }
            }
        }
        /// <summary>
        /// Applies the new page size to the grid before it is bound again.
        /// </summary>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvEmployee.EditIndex >= 0 && gvEmployee.Rows.Count != 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please finish current record.", false, null);

                return;
            }

            gvEmployee.PageSize = Convert.ToInt16(ddlPageSize.SelectedValue);

            base.OpenDB();
            gvEmployee_DataBind();
            base.CloseDB();

            mpeEmployee.Show();
        }
        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvEmployee.EditIndex >= 0 && gvEmployee.Rows.Count != 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please finish current record.", false, null);

                return;
            }

            psize = Convert.ToInt32(ddlPageSize.SelectedValue);
            // The dropdown index is 0-based and startcount is 1-based, hence the + 1.
            startcount = ddlPages.SelectedIndex + 1;

            base.OpenDB();
            gvEmployee_DataBind();
            base.CloseDB();

            mpeEmployee.Show();
        }
        /// <summary>
        /// Restores pcount and startcount from ViewState because the fields start over each
        /// request, then moves the page: "prev" and "next" stop at the ends, so with startcount 3
        /// and pcount 3, "next" leaves it at 3.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            if (gvEmployee.EditIndex >= 0 && gvEmployee.Rows.Count != 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please finish current record.", false, null);

                return;
            }

            psize = Convert.ToInt32(ddlPageSize.SelectedValue);

            if (ViewState["pcount"] != null) pcount = (int)ViewState["pcount"];
            if (ViewState["startcount"] != null) startcount = (int)ViewState["startcount"];

            int curpage = startcount - 1;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount = 1;
                    break;
                case "prev":
                    if (curpage > 0)
                    {
                        startcount = startcount - 1;
                    }
                    break;
                case "next":
                    if (curpage < pcount - 1)
                    {
                        startcount = startcount + 1;
                    }
                    break;
                case "last":
                    startcount = pcount;
                    break;
            }

            base.OpenDB();
            gvEmployee_DataBind();
            base.CloseDB();

            mpeEmployee.Show();
        }
        #endregion

        #region btnLoadData_Click
        /// <summary>
        /// Reads the company code from session again, taking the same dialog choice as Page_Load;
        /// for a single company it reruns PageLoad, which on this postback recomputes the fields
        /// but leaves the controls' bindings as they are.
        /// </summary>
        protected void btnLoadData_Click(object sender, EventArgs e)
        {
            string sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
            COMPANY = !string.IsNullOrEmpty(sCompanyCode) ? sCompanyCode.Trim() : "NONE";
            
            if (COMPANY.ToUpper() == "ALL")
            {
                this.JQueryDialogDataSelection();
            }
            else
            {
                JQueryDialogDataSelection("opener");
                PageLoad();
            }               
        }
        #endregion        
    }
}
