/*
 * Turns the payroll general-ledger result for the session period into either an Excel (or PDF)
 * report or a set of semicolon-separated SAP upload files. On first load the page fills the
 * employee range and the company and department multi-selects. Each button then calls GetValue to
 * build the filter, GL parameters and service client, and LoadData to fetch a DataSet whose
 * "Result" table drives everything else. GetValue must run before LoadData, CheckErrorReport and
 * the export methods, because they read the fields and glBAL that it sets. The GL error log held
 * by the service is checked after each step, and any logged row sends the user to
 * GLErrorLogReport.aspx instead of finishing.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Configuration;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using ICSharpCode.SharpZipLib.Zip;
using System.IO.Compression;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.GLService;
using Lorrerex.eSolution.ePayroll.PayGroupService;
using Lorrerex.eSolution.ePayroll.UserControls;
using SAP.Middleware.Connector;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLIndex_GARVILIO : EPayrollBasePage
    {
        #region VARIABLES

        /// <summary>
        /// Fetched fresh in Page_Load on every request and passed to each service call.
        /// </summary>
        private BO.AccessToken accesstoken;

        /// <summary>
        /// userObj, cycleObj, glObj, period and reportUtil are created in GetValue and stay null
        /// until a button handler has called it; queryObj is created in Page_Load.
        /// </summary>
        private BO.User userObj;
        private BO.Cycle cycleObj;
        private BO.Query queryObj;
        private BO.GL glObj;
        private BO.Period period;
        private BO.ReportUtility reportUtil;

        /// <summary>
        /// Service clients; glBAL is replaced with a new instance in GetValue, LoadData and both
        /// export methods, and CheckErrorReport uses whichever instance is current.
        /// </summary>
        private CompanyBALClient companyBAL;
        private CodeBALClient codeBAL;
        private GLBALClient glBAL;
        private PayGroupBALClient paygroupBAL;
        private EMSGlobal adtEmsGlobal = new EMSGlobal();

        /// <summary>
        /// Session year and month as integers; year sets the employee date window and is passed to
        /// the employee list query. The methods below declare a local string Month that hides this
        /// field.
        /// </summary>
        private int year, Month;
        /// <summary>
        /// Span from 1 January to 31 December of the session year, built from day/month/year text
        /// in Page_Load.
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;

        #endregion

        #region EVENT HANDLERS

        /// <summary>
        /// Runs on every request and rebuilds the query and date fields, because page fields do not
        /// survive postbacks. It binds the drop-downs only on the first request, so user selections
        /// kept in view state are not reset.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            // Requires an EPayrollToken in session; an empty or null QueryCode is shown as ALL.
            EPayrollToken WorkForceLgin = Session["EPayrollToken"] as EPayrollToken;      

            queryObj = new BO.Query();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.UQuery = adtEmsGlobal.EmsGlobalQuery();
            lblPeriod.Text = LoginSession.Period;
            year = LoginSession.Year.ToInt();
            Month = LoginSession.Month.ToInt();
            // For year 2024 the strings are "01/01/2024" and "31/12/2024", both parsed with
            // Convert.ToDateTime.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());
            lblQuerySelect.Text = String.IsNullOrEmpty(WorkForceLgin.QueryCode) ? "ALL" : WorkForceLgin.QueryCode;            
            lblCycleSelect.Text = "Full Month";            

            if (!Page.IsPostBack)
            {
                // The employee lists query through DbConn directly, so the connection is opened
                // around the bindings; the company and department lists come from the services.
                OpenDB();
                ddlEmployee_DataBind();
                BindCompany();
                BindDepartment();                
                CloseDB();
            }
        }

        /// <summary>
        /// Maps a one-character cycle code to its display text; codes not listed, such as "5", come
        /// back unchanged.
        /// </summary>
        protected string CycleDesc(string cycle)
        {
            switch (cycle)
            {
                case "E":
                    return "End Month";                    
                case "M":
                    return "Mid Month";
                case "S":
                    return "Special Period";
                case "B":
                    return "Bonus Period";
                case "1":
                    return "Week 1";
                case "2":
                    return "Week 2";
                case "3":
                    return "Week 3";
                case "4":
                    return "Week 4";
                default:
                    return cycle;
            }
        }

        /// <summary>
        /// Fills the company multi-select from the first table of the company service's
        /// code-and-name result.
        /// </summary>
        protected void BindCompany()
        {
            codeBAL = new CodeBALClient();
            companyBAL = new CompanyBALClient();
            mtsddlCompany.DataBind(companyBAL.LoadCodeandName(accesstoken).Tables[0]);
        }

        /// <summary>
        /// Fills the department multi-select from the first table the code service returns.
        /// </summary>
        protected void BindDepartment()
        {
            codeBAL = new CodeBALClient();
            mtsddlDepartment.DataBind(codeBAL.LoadDepartment(accesstoken).Tables[0]);
        }

        /// <summary>
        /// Both lists get the same employee numbers, limited by the session query strings and the
        /// year window.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", queryObj.XQuery, queryObj.UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, year.ToString());
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", queryObj.XQuery, queryObj.UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, year.ToString());

            // Preselecting the first and last entries makes the default range span every listed
            // employee; with none listed, a blank item is added to each list so it still has an
            // entry.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Builds the filter and parameter objects that LoadData passes to the GL process; GLtype
        /// records the requested output ("text" or "Excel") on glObj.
        /// </summary>
        private void GetValue(string GLtype)
        {
            cycleObj = new BO.Cycle();
            glObj = new BO.GL();
            period = new BO.Period();
            userObj = new BO.User();
            reportUtil = new BO.ReportUtility();
            glBAL = new GLBALClient();

            // An empty selection checks every entry before Value is read again below.
            if (mtsddlCompany.Value.Trim() == "")
                mtsddlCompany.ClickOnCheckAll(true);

            if (mtsddlDepartment.Value.Trim() == "")
                mtsddlDepartment.ClickOnCheckAll(true);

            period.Value = LoginSession.Period;
            userObj.UserID = EPayrollSession.sUserId;
            // Employee range filter text comes from the helper, built from the two drop-downs.
            reportUtil.EmpNo = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            // Selected values arrive comma separated. Quotes are doubled, commas become
            // quote-comma-quote and a leading ALL entry is dropped, so "ALL,C1,C2" becomes "AND
            // P.COMPANY IN ('C1','C2') ".
            reportUtil.Company = reportUtil.Company = "AND P.COMPANY IN ('" + SqlText(mtsddlCompany.Value).Replace(",", "','").Replace("ALL','", "") + "') ";
            // Same conversion for departments, filtered on P.DEPARTMENT.
            reportUtil.DepFrom = "AND P.DEPARTMENT IN ('" + SqlText(mtsddlDepartment.Value).Replace(",", "','").Replace("ALL','", "") + "') ";
            reportUtil.OrderBy = "COMPANY,DEPARTMENT";
            glObj.CODE = glBAL.GetCODE(accesstoken);
            glObj.GLProcessReportType = GLtype;
            glObj.GLTYPE = "F";
            // GLPara_GetParameter reads glObj.KEY, so each KEY must be set just before its call;
            // the three calls fill SDFRounding, PROFIT_CTR and Split_Paycode in turn.
            glObj.KEY = "GL_SDF";
            glObj.SDFRounding = glBAL.GLPara_GetParameter(glObj, accesstoken);
            glObj.KEY = "PROFIT";
            glObj.PROFIT_CTR = glBAL.GLPara_GetParameter(glObj, accesstoken);
            glObj.KEY = "PAYCODE";
            glObj.Split_Paycode = glBAL.GLPara_GetParameter(glObj, accesstoken);
            glObj.Country = EPayrollSession.Country;
            // Nine cycle codes already joined with the quote-comma-quote separator used in the
            // filters above.
            cycleObj.sCycle = "E','M','S','B','1','2','3','4','5";
        }
        #endregion

        #region BUTTON

        /// <summary>
        /// Upload flow: builds the filter, loads the GL result and stops at the error log page if
        /// the GL process logged anything; otherwise writes the upload files and table rows.
        /// </summary>
        protected void btnBAPI_Click(object sender, EventArgs e)
        {
            GetValue("text");

            DataSet ds = LoadData();

            if (CheckErrorReport())
            {
                Response.Redirect("GLErrorLogReport.aspx");
            }
            else
            {
                if (CheckErrorReport())
                {
                    Response.Redirect("GLErrorLogReport.aspx");
                }
                else
                {
                    // Files are built only when the Result table has rows. The later error-log
                    // check catches failures that Prepare_GARVILIO_SAP_Format records in the log
                    // instead of throwing.
                    if (ds.Tables["Result"].Rows.Count > 0)
                    {                        
                        Prepare_GARVILIO_SAP_Format(ds);
                        if (CheckErrorReport())
                            Response.Redirect("GLErrorLogReport.aspx");
                        else
                            MsgBoxPayroll(Page, MessageIcon.Success, "Export Successfully.");
                    }
                    else
                        MsgBoxPayroll(Page, MessageIcon.Warning, "No Record Found.");
                }
            }
        }

        /// <summary>
        /// Excel flow; GetValue must run first because ExportReport names the file from
        /// period.Value.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetValue("Excel");
            ExportReport(AddOn.ReportFormat.Excel);
        }

        #endregion

        #region PROCEDURES

        /// <summary>
        /// Streams the workbook from CreateReport to the browser as a download named
        /// GLReport_&lt;period&gt; with a .pdf or .xls extension. A null workbook means
        /// CreateReport has already reported the problem, and nothing is written.
        /// </summary>
        public void ExportReport(AddOn.ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream strm = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case AddOn.ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // PDF export renders only sheet 1, on landscape A4.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4Rotated);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(strm);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                strm.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".pdf");
                                Response.AddHeader("Content-Length", strm.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(strm.ToArray());
                                Response.Flush();
                                // Response.End stops the request here, so no page markup is
                                // appended to the file.
                                Response.End();
                            }
                            break;

                        default:  //EXCEL
                            // Row heights are refit across the workbook before it is saved to the
                            // memory stream.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(strm);
                            strm.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                            Response.AddHeader("Content-Length", strm.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(strm.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. a'b becomes
        /// a''b; null is returned as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Posts the Result rows to SAP through the RFC destination SAP_PRD and copies each line
        /// into the SAP_HEADER, SAP_GL and SAP_AMT tables. Rows are processed company by company: a
        /// document header is set on each company's first row, and the function is invoked whenever
        /// the running item number reaches one more than the department's row count. Any exception
        /// is logged as a connection failure and not rethrown.
        /// </summary>
        private void SAVE_TO_SAP(DataSet ds)
        {
            try
            {
                RfcDestination destination = RfcDestinationManager.GetDestination("SAP_PRD");
                RfcRepository repository = destination.Repository;

                BO.PayGroup pgObj = new BO.PayGroup();
                pgObj.Code = "GL";
                pgObj.Period.sPeriod = period.Value;

                glBAL = new GLBALClient();

                string amt = String.Empty, returnmsg = String.Empty, logamt = String.Empty;
                // The posting end date comes from the GL pay-group period; with no row, the method
                // logs the problem and returns before opening the database.
                DataTable dtDate = glBAL.GLPostingDate( pgObj, accesstoken).Tables[0];
                DataRow drPostingDt = null;
                if (dtDate.Rows.Count == 0)
                {
                    glObj.GLErrorMsg = "Posting Date Null.Please Check the Posting Date.";
                    glBAL.GLErrorLog_Insert(glObj, accesstoken);
                    return;
                }

                drPostingDt = dtDate.Rows[0];

                DataTable dt = new DataTable();
                DataView dv = new DataView(ds.Tables["Result"]);
                // Distinct COMPANY values; each one becomes one pass of the outer loop.
                dt = dv.ToTable(true, "COMPANY");
                
                // Abbreviated month name in the invariant culture, e.g. month 3 gives "Mar".
                string Month = new DateTime(Convert.ToInt32(period.Year), Convert.ToInt32(period.Month), 1).ToString("MMM", CultureInfo.InvariantCulture);
                int _itemnumber;

                
                bool res = false;
                

                DbConn.OpenConnection();

                for (int cnt = 0; cnt < dt.Rows.Count; cnt++)
                {
                    _itemnumber = 1;
                    // Fresh function and table handles are created for each company, so one
                    // company's lines are not mixed into another's call.
                    IRfcFunction postFunction = repository.CreateFunction("Z_GL_PAYROLL_POST");
                    IRfcFunction t_COMMIT = repository.CreateFunction("BAPI_TRANSACTION_COMMIT");

                    IRfcTable Glacc = postFunction.GetTable("ACCOUNTGL");
                    IRfcTable Curramount = postFunction.GetTable("CURRENCYAMOUNT");
                    IRfcTable tx_return = postFunction.GetTable("RETURN");


                    DataRow[] foundRow;                    
                    // The company value is placed inside quotes in a DataTable filter expression.
                    foundRow = ds.Tables["Result"].Select("COMPANY='" + dt.Rows[cnt]["COMPANY"].ToString().Trim() + "'");
                    

                    for (int cnt1 = 0; cnt1 < foundRow.Length; cnt1++)
                    {
                        
                        // Counts rows of this department across the whole Result table, not only
                        // this company; e.g. 3 rows give maxRecord 4, so the post fires after the
                        // third line.
                        DataRow[] foundRow2 = ds.Tables["Result"].Select("Department='" + foundRow[cnt1]["DEPARTMENT"].ToString() + "'");
                        int maxRecord = foundRow2.Length + 1;

                        // Numbering restarts at 1 whenever a row's department differs from the
                        // previous row, so rows of one department must be adjacent to share a
                        // numbering run.
                        if (cnt1 > 0)
                            if (foundRow[cnt1]["DEPARTMENT"].ToString() != foundRow[cnt1 - 1]["DEPARTMENT"].ToString())
                                _itemnumber = 1;


                        // The header is built only on the company's first row, so its text carries
                        // that row's department.
                        if (cnt1 == 0)
                        {

                            IRfcStructure _structheader = postFunction.GetStructure("DOCUMENTHEADER");
                            _structheader.SetValue("COMP_CODE", dt.Rows[cnt]["COMPANY"].ToString().Trim());// Company Code
                            _structheader.SetValue("DOC_DATE", DateTime.Now);//system date
                            _structheader.SetValue("PSTNG_DATE", Convert.ToDateTime(drPostingDt["END_DATE"].ToString()));//pay period end_date
                            _structheader.SetValue("DOC_TYPE", "I2");
                            _structheader.SetValue("REF_DOC_NO", period.Value + "F");//Period
                            _structheader.SetValue("HEADER_TXT", dt.Rows[cnt]["COMPANY"].ToString().Trim() + "_" + foundRow[cnt1]["DEPARTMENT"].ToString().Trim() + "_PAYROLL_" +  period.Value + "F");//Company+_ Department+_pAYROLL_ PERIOD +"F"
                            _structheader.SetValue("BUS_ACT", "RFBU");

                            postFunction.SetValue("DOCUMENTHEADER", _structheader);

                        }




                        IRfcStructure structGL = Glacc.Metadata.LineType.CreateStructure();
                        structGL.SetValue("ITEMNO_ACC", _itemnumber);//Serial Number
                        // The GL account is the code with four zeros in front, e.g. 123456 becomes
                        // 0000123456.
                        structGL.SetValue("GL_ACCOUNT", "0000" + foundRow[cnt1]["GLCODE"].ToString().Trim());
                        // Period year 2024, month March and description Salary give "Payroll Mar
                        // 24 - Salary"; the year must have at least four characters for
                        // Substring(2, 2).
                        structGL.SetValue("ITEM_TEXT", "Payroll " + Month + " " + period.Year.Substring(2,2) + " - " + foundRow[cnt1]["LineDesc"].ToString().Trim());
                        structGL.SetValue("COSTCENTER", foundRow[cnt1]["Cost_Centre"].ToString().Trim());
                        structGL.SetValue("PROFIT_CTR", foundRow[cnt1]["PROFIT_CTR"].ToString().Trim());
                        Glacc.Append(structGL);

                        IRfcStructure structCuramount = Curramount.Metadata.LineType.CreateStructure();
                        structCuramount.SetValue("ITEMNO_ACC", _itemnumber);//Serial Number
                        structCuramount.SetValue("CURR_TYPE", "00");
                        // Currency is IDR when the session country is INDONESIA and SGD for any
                        // other country.
                        structCuramount.SetValue("CURRENCY", EPayrollSession.Country == "INDONESIA" ? "IDR" : "SGD");
                        // Debit rows send ShowDebit as is; other rows send ShowCredit with a minus
                        // sign, e.g. 150.00 becomes -150.00.
                        structCuramount.SetValue("AMT_DOCCUR", foundRow[cnt1]["DEBIT_CREDIT"].ToString() == "D" ? foundRow[cnt1]["ShowDebit"].ToString() : "-" + foundRow[cnt1]["ShowCredit"].ToString());
                        Curramount.Append(structCuramount);



                        if (cnt1 == 0)
                        {

                            // The header row is written once per company; the GL and amount rows
                            // below link to it through the highest EPAYROLL header ID at the time
                            // they are inserted.
                            amt = "INSERT INTO SAP_HEADER (CATEGORY,COMP,DOC_DATE,PSTNG_DATE,DO_TYPE,REF_DOC_NO,HEADER_TXT,BUS_ACT) " + Environment.NewLine +
                                    "VALUES ('EPAYROLL', '" + SqlText(dt.Rows[cnt]["COMPANY"].ToString().Trim()) + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + Convert.ToDateTime(drPostingDt["END_DATE"].ToString()).ToString("yyyy-MM-dd") + "', 'I2', '" + SqlText(period.Value) + "F','" + SqlText(dt.Rows[cnt]["COMPANY"].ToString().Trim() + "_" + foundRow[cnt1]["DEPARTMENT"].ToString().Trim() + "_PAYROLL_" + period.Value) + "F','RFBU')";

                            res = DbConn.ExecuteNonQuery(amt, DbConn.dbTrans);

                        }




                        amt = "INSERT INTO SAP_GL(CATEGORY,LINK_ID,ITEMNO_ACC,GL_ACCOUNT,ITEM_TEXT,COSTCENTER,PROFIT_CTR)" + Environment.NewLine +
                            "VALUES ('EPAYROLL',(select max(ID) from SAP_HEADER where CATEGORY='EPAYROLL')," + _itemnumber.ToString() + ",'0000" + SqlText(foundRow[cnt1]["GLCODE"].ToString().Trim()) + "','Payroll " + Month + " " + period.Year.Substring(2, 2) + " - " + SqlText(foundRow[cnt1]["LineDesc"].ToString().Trim()) + "','" + SqlText(foundRow[cnt1]["Cost_Centre"].ToString().Trim()) + "', '" + SqlText(foundRow[cnt1]["PROFIT_CTR"].ToString().Trim()) + "')";

                        res = DbConn.ExecuteNonQuery(amt, DbConn.dbTrans);

                        if (res == false)
                        {
                            // A failed SAP_GL insert replaces logamt and rolls back, while the
                            // amount failure below appends to it; the text is logged once all
                            // companies are done.
                            logamt = "SAP_GL Error Detail:" + DbConn.ErrMsg.ToString();
                            DbConn.TransRollback();
                        }


                        amt = "INSERT INTO SAP_AMT (CATEGORY,LINK_ID,ITEMNO_ACC,CURR_TYPE,CURRENCY,AMT_DOCCUR) " + Environment.NewLine +
                            "VALUES ('EPAYROLL',(select max(ID) from SAP_HEADER where CATEGORY='EPAYROLL')," + _itemnumber.ToString() + ", '00', " + (EPayrollSession.Country == "INDONESIA" ? "'IDR'" : "'SGD'") + "," + (foundRow[cnt1]["DEBIT_CREDIT"].ToString() == "D" ? foundRow[cnt1]["ShowDebit"].ToString() : "-" + foundRow[cnt1]["ShowCredit"].ToString()) + ")";

                        res = DbConn.ExecuteNonQuery(amt, DbConn.dbTrans);

                        if (res == false)
                        {
                            logamt += Environment.NewLine + " SAP_AMT Error Detail:" + DbConn.ErrMsg.ToString();
                            DbConn.TransRollback();
                        }

                        _itemnumber = _itemnumber + 1;
                        
                        // All lines of the department are now in the tables: the function is
                        // invoked, the RETURN messages are collected and the tables are cleared
                        // for the next department.
                        if (_itemnumber == maxRecord)
                        {
                            RfcSessionManager.BeginContext(destination);

                            postFunction.Invoke(destination);
                            DataTable t = new DataTable();

                            for (int i = 0; i < tx_return.ElementCount; i++)
                            {
                                RfcElementMetadata metadata = tx_return.GetElementMetadata(i);
                                t.Columns.Add(metadata.Name);
                            }

                            foreach (IRfcStructure row in tx_return)
                            {
                                DataRow r = t.NewRow();
                                for (int i = 0; i < tx_return.ElementCount; i++)
                                {
                                    RfcElementMetadata metadata = tx_return.GetElementMetadata(i);
                                    r[metadata.Name] = row.GetString(metadata.Name);
                                    // returnmsg gathers distinct messages across every call in
                                    // this method, one per line.
                                    if (!returnmsg.Contains(row.GetString("MESSAGE")))
                                        returnmsg += row.GetString("MESSAGE") + "\r\n";

                                    // The TYPE test runs once per returned row; any type other
                                    // than S logs the company, the department and all messages
                                    // gathered so far.
                                    if (i == 0)
                                    {
                                        if (row.GetString("TYPE") != "S")
                                        {
                                            glObj.GLErrorMsg = "COMPANY CODE : " + dt.Rows[cnt]["COMPANY"].ToString().Trim() + " DEPARTMENT CODE : " + foundRow[cnt1]["DEPARTMENT"].ToString() + " POSTING FAIL. SAP ERROR MESSAGE : " + returnmsg;
                                            glBAL.GLErrorLog_Insert(glObj, accesstoken);
                                        }
                                    }
                                }

                                t.Rows.Add(r);
                            }

                            // Clearing the tables keeps the next department's call from resending
                            // these lines; cached repository metadata is dropped as well.
                            Glacc.Clear();
                            Curramount.Clear();
                            repository.ClearAllMetadata();
                        }
                    }

                    // Stores the gathered messages on the newest EPAYROLL header after each
                    // company; this statement passes false instead of DbConn.dbTrans.
                    amt = "Update SAP_HEADER set MESSAGE='" + SqlText(returnmsg) + "' where ID=(select MAX(ID) from SAP_HEADER where CATEGORY='EPAYROLL')";
                    res = DbConn.ExecuteNonQuery(amt, false);

                    
                }


                // Replaces any GLERRORLOG table in the DataSet with a fresh copy from the service,
                // since a DataSet cannot hold two tables with the same name.
                if (ds.Tables.Contains("GLERRORLOG"))
                {
                    ds.Tables.Remove("GLERRORLOG");
                    ds.AcceptChanges();
                }

                ds.Tables.Add(glBAL.GLErrorLog_GetAll(accesstoken).Tables["GLERRORLOG"].Copy());

                // Database insert failures are logged as a single entry after the loop.
                if (!String.IsNullOrEmpty(logamt))
                {
                    glObj.GLErrorMsg = logamt;
                    glBAL.GLErrorLog_Insert(glObj, accesstoken);
                }

                DbConn.CloseConnection();


            }
            catch (Exception ex)
            {
                // Any failure, including a database or RFC error, is logged with the same fixed
                // text.
                glObj.GLErrorMsg = "BAPI Connection Fail.";
                glBAL.GLErrorLog_Insert(glObj, accesstoken);
            }
        }

        /// <summary>
        /// Adds one text entry to the zip; i selects the SAP_HEADER, SAP_GL or SAP_AMT name, each
        /// stamped with the current time.
        /// </summary>
        private void PrepareZip(byte[] byteArray, ref ZipOutputStream zipStream, int i)
        {
            string filename = string.Empty;

            // Empty content produces no entry at all, so the zip can hold fewer than three files.
            if (byteArray.Length != 0)
            {
                switch (i)
                {
                    case 0:
                        filename = "SAP_HEADER_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".txt";
                        break;
                    case 1:
                        filename = "SAP_GL_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".txt";
                        break;
                    case 2:
                        filename = "SAP_AMT_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".txt";
                        break;
                }

                ZipEntry entry = new ZipEntry(filename);
                zipStream.PutNextEntry(entry);
                zipStream.Write(byteArray, 0, byteArray.Length);
            }
        }

        /// <summary>
        /// Builds the same header, GL and amount lines as the RFC post, but writes them as
        /// semicolon-separated text, one line each, into three builders. It inserts the same rows
        /// into the SAP tables and then zips the three texts. Item numbering and header rules match
        /// SAVE_TO_SAP.
        /// </summary>
        private void Prepare_GARVILIO_SAP_Format(DataSet ds)
        {
            try
            {
                StringBuilder datadocheader = new StringBuilder();
                StringBuilder datagl = new StringBuilder();
                StringBuilder dataamt = new StringBuilder();

                BO.PayGroup pgObj = new BO.PayGroup();
                pgObj.Code = "GL";
                pgObj.Period.sPeriod = period.Value;

                glBAL = new GLBALClient();

                string amt = String.Empty, returnmsg = String.Empty, logamt = String.Empty;
                DataTable dtDate = glBAL.GLPostingDate(pgObj, accesstoken).Tables[0];
                DataRow drPostingDt = null;
                // Without a posting date the error is logged and the method returns; finally still
                // closes the connection.
                if (dtDate.Rows.Count == 0)
                {
                    glObj.GLErrorMsg = "Posting Date Null.Please Check the Posting Date.";
                    glBAL.GLErrorLog_Insert(glObj, accesstoken);
                    return;
                }

                drPostingDt = dtDate.Rows[0];

                DataTable dt = new DataTable();
                DataView dv = new DataView(ds.Tables["Result"]);
                dt = dv.ToTable(true, "COMPANY");

                string Month = new DateTime(Convert.ToInt32(period.Year), Convert.ToInt32(period.Month), 1).ToString("MMM", CultureInfo.InvariantCulture);
                int _itemnumber;


                bool res = false;


                OpenDB();
                string filename = String.Empty;
                for (int cnt = 0; cnt < dt.Rows.Count; cnt++)
                {

                    _itemnumber = 1;

                    DataRow[] foundRow;
                    foundRow = ds.Tables["Result"].Select("COMPANY='" + dt.Rows[cnt]["COMPANY"].ToString().Trim() + "'");

                    // Each company adds "_" and its code, e.g. companies A and B give "_A_B",
                    // which goes into the zip name.
                    filename = filename +  "_" + dt.Rows[cnt]["COMPANY"].ToString();

                    for (int cnt1 = 0; cnt1 < foundRow.Length; cnt1++)
                    {

                        DataRow[] foundRow2 = ds.Tables["Result"].Select("Department='" + foundRow[cnt1]["DEPARTMENT"].ToString() + "'");
                        int maxRecord = foundRow2.Length + 1;

                        if (cnt1 > 0)
                            if (foundRow[cnt1]["DEPARTMENT"].ToString() != foundRow[cnt1 - 1]["DEPARTMENT"].ToString())
                                _itemnumber = 1;


                        if (cnt1 == 0)
                        {

                            // Header line fields: company, current time, posting end date, the
                            // DOC_TYPE and REF_DOC_NO values, the header text and the BUS_ACT
                            // value, each followed by a semicolon. Both dates use default DateTime
                            // formatting.
                            datadocheader.AppendFormat("{0};{1};{2};{3};{4};{5};{6};",
                                                        dt.Rows[cnt]["COMPANY"].ToString().Trim(),
                                                        DateTime.Now,
                                                        Convert.ToDateTime(drPostingDt["END_DATE"].ToString()),
                                                        "I2",
                                                        period.Value + "F",
                                                        dt.Rows[cnt]["COMPANY"].ToString().Trim() + "_" + foundRow[cnt1]["DEPARTMENT"].ToString().Trim() + "_PAYROLL_" + period.Value + "F",
                                                        "RFBU");
                            datadocheader.AppendLine();

                        }

                        // GL line: item number, zero-padded account, item text, cost centre and
                        // profit centre.
                        datagl.AppendFormat("{0};{1};{2};{3};{4};",
                                              _itemnumber,
                                              "0000" + foundRow[cnt1]["GLCODE"].ToString().Trim(),
                                              "Payroll " + Month + " " + period.Year.Substring(2, 2) + " - " + foundRow[cnt1]["LineDesc"].ToString().Trim(),
                                              foundRow[cnt1]["Cost_Centre"].ToString().Trim(),
                                              foundRow[cnt1]["PROFIT_CTR"].ToString().Trim());
                        datagl.AppendLine();
                        // The amount line uses the same item number, so line n of the GL file
                        // pairs with line n of the amount file.
                        dataamt.AppendFormat("{0};{1};{2};{3};",
                                              _itemnumber,
                                              "00",
                                              EPayrollSession.Country == "INDONESIA" ? "IDR" : "SGD",
                                              foundRow[cnt1]["DEBIT_CREDIT"].ToString() == "D" ? foundRow[cnt1]["ShowDebit"].ToString() : "-" + foundRow[cnt1]["ShowCredit"].ToString());
                        dataamt.AppendLine();

                        if (cnt1 == 0)

                        {
                            amt = "INSERT INTO SAP_HEADER (CATEGORY,COMP,DOC_DATE,PSTNG_DATE,DO_TYPE,REF_DOC_NO,HEADER_TXT,BUS_ACT) " + Environment.NewLine +
                                    "VALUES ('EPAYROLL', '" + SqlText(dt.Rows[cnt]["COMPANY"].ToString().Trim()) + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + Convert.ToDateTime(drPostingDt["END_DATE"].ToString()).ToString("yyyy-MM-dd") + "', 'I2', '" + SqlText(period.Value) + "F','" + SqlText(dt.Rows[cnt]["COMPANY"].ToString().Trim() + "_" + foundRow[cnt1]["DEPARTMENT"].ToString().Trim() + "_PAYROLL_" + period.Value) + "F','RFBU')";

                            res = DbConn.ExecuteNonQuery(amt, DbConn.dbTrans);

                        }

                        

                        amt = "INSERT INTO SAP_GL(CATEGORY,LINK_ID,ITEMNO_ACC,GL_ACCOUNT,ITEM_TEXT,COSTCENTER,PROFIT_CTR)" + Environment.NewLine +
                          "VALUES ('EPAYROLL',(select max(ID) from SAP_HEADER where CATEGORY='EPAYROLL')," + _itemnumber.ToString() + ",'0000" + SqlText(foundRow[cnt1]["GLCODE"].ToString().Trim()) + "','Payroll " + Month + " " + period.Year.Substring(2, 2) + " - " + SqlText(foundRow[cnt1]["LineDesc"].ToString().Trim()) + "','" + SqlText(foundRow[cnt1]["Cost_Centre"].ToString().Trim()) + "', '" + SqlText(foundRow[cnt1]["PROFIT_CTR"].ToString().Trim()) + "')";

                        res = DbConn.ExecuteNonQuery(amt, DbConn.dbTrans);

                        if (res == false)
                        {
                            logamt = "SAP_GL Error Detail:" + DbConn.ErrMsg.ToString();
                            DbConn.TransRollback();
                        }


                        amt = "INSERT INTO SAP_AMT (CATEGORY,LINK_ID,ITEMNO_ACC,CURR_TYPE,CURRENCY,AMT_DOCCUR) " + Environment.NewLine +
                            "VALUES ('EPAYROLL',(select max(ID) from SAP_HEADER where CATEGORY='EPAYROLL')," + _itemnumber.ToString() + ", '00', " + (EPayrollSession.Country == "INDONESIA" ? "'IDR'" : "'SGD'") + "," + (foundRow[cnt1]["DEBIT_CREDIT"].ToString() == "D" ? foundRow[cnt1]["ShowDebit"].ToString() : "-" + foundRow[cnt1]["ShowCredit"].ToString()) + ")";

                        res = DbConn.ExecuteNonQuery(amt, DbConn.dbTrans);

                        if (res == false)
                        {
                            logamt += Environment.NewLine + " SAP_AMT Error Detail:" + DbConn.ErrMsg.ToString();
                            DbConn.TransRollback();
                        }


                        _itemnumber = _itemnumber + 1;                                       

                    }
                    
                    amt = "Update SAP_HEADER set MESSAGE='" + SqlText(returnmsg) + "' where ID=(select MAX(ID) from SAP_HEADER where CATEGORY='EPAYROLL')";
                    res = DbConn.ExecuteNonQuery(amt, false);


                }

                
                // The zip goes to the folder named by the GLBAPI app setting, upper-cased, and is
                // named GLPAYROLL plus the company suffix and the session period, e.g.
                // GLPAYROLL_A_B_<period>.zip. File.Create overwrites an existing file with that
                // name.
                ZipOutputStream ZipStream = new ZipOutputStream(File.Create(ConfigurationManager.AppSettings["GLBAPI"].ToString().ToUpper() + "\\" + "GLPAYROLL" + filename + "_" + LoginSession.Period +  ".zip"));
                // Indexes 0, 1 and 2 pick the header, GL and amount text, matching the names
                // PrepareZip gives.
                for (int i = 0; i < 3; i++)
                {

                    MemoryStream stream = new MemoryStream();
                    StreamWriter writer = new StreamWriter(stream);

                    byte[] val = null;

                    switch (i)
                    {
                        case 0:
                            writer.Write(datadocheader.ToString());
                            break;
                        case 1:
                            writer.Write(datagl.ToString());
                            break;
                        case 2:
                            
                            writer.Write(dataamt.ToString());
                            break;
                    }

                    writer.Flush();
                    // Closing the writer flushes its bytes into the memory stream;
                    // MemoryStream.ToArray still works after the stream is closed.
                    writer.Close();

                    val = stream.ToArray();
                    stream.Flush();
                    stream.Close();

                    PrepareZip(val, ref ZipStream, i);
                }

                // Closing the zip stream writes the zip directory and closes the file stream
                // beneath it.
                ZipStream.Flush();
                ZipStream.Close();

            }
            catch (Exception ex)
            {
                glObj.GLErrorMsg = "BAPI Connection Fail.";
                glBAL.GLErrorLog_Insert(glObj, accesstoken);
            }
            finally
            {
                // Runs on every exit, including the early return and the catch.
                DbConn.CloseConnection();
            }
        }

        /// <summary>
        /// Fills the FlexCel template with the GL result and header values and returns the
        /// workbook, or null when data could not be loaded or an error was reported.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls2 = new XlsFile(true);
                string stZTemplateFile = "Template/GLReport_Interface_GARVILIO.xls";
                if (!string.IsNullOrEmpty(stZTemplateFile))
                {
                    // The template path is relative to the page and is mapped to a server path.
                    xls2.Open(MapPath(stZTemplateFile));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();
                        if (ds != null)
                        {
                            // Errors logged by the GL process send the user to the log page
                            // instead of the report.
                            if(CheckErrorReport()==true)
                            {
                                Response.Redirect("GLErrorLogReport.aspx");
                            }
                            else
                            {
                                // Every table of the DataSet is made available to the template by
                                // name.
                                fr.AddTable(ds);
                                DataTable dtCompany = new DataTable();
                                DataView view = new DataView(ds.Tables["Result"]);
                                dtCompany = view.ToTable(true, "COMPANY");
                                // Distinct companies joined with commas, e.g. A and B give "A,B";
                                // with no Result rows, Aggregate throws and the catch below shows
                                // the message.
                                var CompanyName = dtCompany.AsEnumerable().Select(row => row["COMPANY"].ToString()).Aggregate((s1, s2) => s1 + "," + s2);
                                fr.SetValue("CompanyName", CompanyName);
                                fr.SetValue("Period", period.Value);
                                fr.SetValue("CycleDescription", lblCycleSelect.Text);
                                // The run date is passed as separate day, month and year numbers,
                                // plus the long time string.
                                fr.SetValue("Days", DateTime.Now.Day.ToString());
                                fr.SetValue("Months", DateTime.Now.Month.ToString());
                                fr.SetValue("Years", DateTime.Now.Year.ToString());
                                fr.SetValue("Period", period.Value);
                                fr.SetValue("CycleDescription", lblCycleSelect.Text);
                                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                                fr.SetValue("UserId", userObj.UserID);
                                fr.Run(xls2);
                            }

                            return xls2;
                        }
                        return null;
                    }
                }
                MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected from the message text, and the user is asked to narrow
                // the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                if (CheckErrorReport())
                {
                    Response.Redirect("GLErrorLogReport.aspx");
                }

                // A message stored under GLREPORT_ERROR in session is shown before the exception
                // text.
                if (Session["GLREPORT_ERROR"] != null)
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                else
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// True when the GL error log returned by the service has any row; it uses the current
        /// glBAL, so GetValue or LoadData must have created it.
        /// </summary>
        private bool CheckErrorReport()
        {
            DataTable dt = glBAL.GLErrorLog_GetAll(accesstoken).Tables[0];
            if (dt.Rows.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// LoadData for Report
        /// </summary>
        /// <returns></returns>
        private DataSet LoadData()
        {
            
            // Runs the full-time GL process with the objects GetValue prepared; callers read the
            // "Result" table from the returned DataSet.
            glBAL = new GLBALClient();
            
            DataSet ds = glBAL.Fulltime_GLProcess(glObj, reportUtil, period, cycleObj, queryObj, accesstoken); 

            return ds;
        }

        #endregion
    }
}
