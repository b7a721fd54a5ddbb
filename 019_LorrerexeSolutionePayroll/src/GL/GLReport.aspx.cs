/*
 * Serves the general-ledger report page. On first load it reads its options from the query string
 * and session, then returns the report as an Excel workbook, a tab-separated SAP posting file or a
 * text export, and postback buttons repeat the Excel, PDF and text exports. Data comes from
 * LoadData_Thet, which picks one of two GLAdapter report routines by the STATUS parameter.
 * CreateReport fills a FlexCel template from that data, and ExportReport or ExportTxt streams it,
 * while CheckErrorReport sends the user to GLErrorLogReport.aspx whenever the GL error log has
 * rows. The shared glAdapter carries error text between calls, and the CODE field, read from the
 * database, picks templates and output paths, so it must be loaded before CreateReport runs.
 */
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;


namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLReport : EPayrollBasePage
    {
        /// <summary>
        /// Shared by most methods; besides querying, its ErrMsg carries failure text from one call
        /// to the prompt shown by another, and some methods replace it with a fresh instance, which
        /// clears that text.
        /// </summary>
        GLAdapter glAdapter = new GLAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Filled only on the first request in Page_Load, from the ePayroll token or else the login
        /// token's employee number, and shown as UserId in the report; on postbacks it stays empty.
        /// </summary>
        string epayrollUserID = string.Empty;
        string userID = string.Empty;
        protected string sUserId = string.Empty;

        /// <summary>
        /// Taken from Session["SAP_Format"] on every request; any non-empty value makes Page_Load
        /// produce the SAP text file instead of the plain text export.
        /// </summary>
        protected string SAP_FORMAT = string.Empty;

        /// <summary>
        /// Company code read from the database by ExportTxt and SAP_FORMAT_OUT; CreateReport reads
        /// it to choose a template, so when it is still null neither interface code matches and the
        /// method argument decides.
        /// </summary>
        private string CODE;
        /// <summary>
        /// Output kinds for ExportReport; only Excel and PDF have their own case, so txt falls into
        /// the default branch and yields an Excel file.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2, 
            txt = 3
        }
        /// <summary>
        /// Like the query-string properties below, this returns the raw value, and the else branch
        /// is taken only for an exact empty string; a missing key gives null, so callers that Trim
        /// or Substring it need the key present. Period is read as yyyyMM: characters 0-3 are the
        /// year, 4-5 the month.
        /// </summary>
        private string Period
        {
            get
            {
                if (Request.QueryString["Period"] != string.Empty)
                {
                    return Request.QueryString["Period"];
                }
                else
                    return string.Empty;
            }
        }
        private string BonusPara
        {
            get
            {
                if (Request.QueryString["BonusPara"] != string.Empty)
                {
                    return Request.QueryString["BonusPara"];
                }
                else
                    return string.Empty;
            }
        }
        private string Cycle
        {
            get
            {
                if (Request.QueryString["Cycle"] != string.Empty)
                {
                    return Request.QueryString["Cycle"];
                }
                else
                    return string.Empty;
            }
        }

        private string CycleDescription
        {
            get
            {
                if (Request.QueryString["CycleDescription"] != string.Empty)
                {
                    return Request.QueryString["CycleDescription"];
                }
                else
                    return string.Empty;
            }
        }

        private string FromToEmployee
        {
            get
            {
                if (Request.QueryString["FromToEmployee"] != string.Empty)
                {
                    return Request.QueryString["FromToEmployee"];
                }
                else
                    return string.Empty;
            }
        }

        private string FromEmployee
        {
            get
            {
                if (Request.QueryString["FromEmployee"] != string.Empty)
                {
                    return Request.QueryString["FromEmployee"];
                }
                else
                    return string.Empty;
            }
        }

        private string ToEmployee
        {
            get
            {
                if (Request.QueryString["ToEmployee"] != string.Empty)
                {
                    return Request.QueryString["ToEmployee"];
                }
                else
                    return string.Empty;
            }
        }

        private string SortBy
        {
            get
            {
                if (Request.QueryString["SortBy"] != string.Empty)
                {
                    return Request.QueryString["SortBy"];
                }
                else
                    return string.Empty;
            }
        }

        private string GroupBy
        {
            get
            {
                if (Request.QueryString["GroupBy"] != string.Empty)
                {
                    return Request.QueryString["GroupBy"];
                }
                else
                    return string.Empty;
            }
        }

        private string ToExcel
        {
            get
            {
                if (Request.QueryString["ToExcel"] != string.Empty)
                {
                    return Request.QueryString["ToExcel"];
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Turns the query value into a flag string: "true" in any letter case gives "1", "false"
        /// gives "0", a missing key gives an empty string, and any other text makes bool.Parse
        /// throw.
        /// </summary>
        private string MemoryRelease
        {
            get
            {
                if (Request.QueryString["MemoryRelease"] != null)
                {
                    if (bool.Parse(Request.QueryString["MemoryRelease"].ToString()) == true)
                        return "1";
                    else
                        return "0";
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Every request records the upper-cased user id and the SAP format flag; the export itself
        /// runs only on the first request, while postbacks are handled by the button events.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (System.Web.HttpContext.Current.Session["EPayrollToken"] != null)
                sUserId = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            SAP_FORMAT = Session["SAP_Format"] != null ? Session["SAP_Format"].ToString() : string.Empty;
            if (!IsPostBack)
            {
                if (Session["EPayrollToken"] != null)
                    epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;

                if ((LoginToken)Session["LoginToken"] != null)
                    userID = ((LoginToken)Session["LoginToken"]).EmpNo;

                // Falls back to the login token's employee number when there is no ePayroll token,
                // so the report's UserId is blank only when neither token exists.
                if (string.IsNullOrEmpty(epayrollUserID))
                    epayrollUserID = userID;

                // Chooses the output once: ToExcel=1 wins, then a non-empty SAP format, and
                // otherwise the plain text export; each path may end the response or redirect.
                if (ToExcel == "1")
                    ExportReport(ReportFormat.Excel);
                else
                if (!string.IsNullOrEmpty(SAP_FORMAT))
                {
                  
                    // The "text" method is passed so the report routine builds the same data set
                    // as the text export, which is then written as SAP posting lines.
                    SAP_FORMAT_OUT(LoadData_Thet("text"));
                }
                else
                    ExportTxt();

                GC.Collect();
            }
        }

        /// <summary>
        /// Writes one tab-separated posting line per result row, sorted by COMPANY. For the two
        /// interface codes the file is saved under the Path parameter and the user is sent to
        /// GLIndex_Cheer.aspx with a download flag; for any other code the file is streamed as
        /// GLReport.txt.
        /// </summary>
        protected void SAP_FORMAT_OUT(DataSet ds)
        {
            // Cleared first so the download flag is set again only after the file has been
            // written.
            Session["CHEER_Download_SAP"] = null;


            // A non-empty error log stops the export; if reading the log failed, CheckErrorReport
            // returns false but leaves the message in glAdapter.ErrMsg, which the next check
            // shows.
            if (CheckErrorReport(ref ds))
            {
                Response.Redirect("GLErrorLogReport.aspx");
            }
            else
            {
                try
                {
                    if (!String.IsNullOrEmpty(glAdapter.ErrMsg))
                    {
                        MsgBox.ErrPrompt(this, glAdapter.ErrMsg);
                        return;
                    }

                    DataView dv = new DataView(ds.Tables["Result"]);
                    // Sorting by COMPANY groups each company's lines together in the output file.
                    dv.Sort = "COMPANY";
                    DataTable dtvalue = dv.ToTable();

                    #region With copy file

                    string path = "";


                    base.OpenDB();

                    // Fills the CODE field, which decides the reference text, the cost-centre rule
                    // and whether the file is saved or downloaded.
                    glAdapter.GetCODE(ref DbConn, ref CODE);

                    // The Path parameter is the server folder where the interface codes store the
                    // file; the timestamped file name is appended later.
                    glAdapter.GLPara_GetParameter(ref DbConn, CODE, "Path", ref path);

                    string CASH_BANK = string.Empty;
                    if (CODE == "CHEERSC")
                    {
                        // For this code, balance-sheet rows (GLType B) get the CST_BS parameter in
                        // place of their own cost centre; a null parameter becomes empty.
                        glAdapter.GLPara_GetParameter(ref DbConn, CODE, "CST_BS", ref CASH_BANK);
                        CASH_BANK = CASH_BANK != null ? CASH_BANK.Trim() : string.Empty;
                    }

                    MemoryStream ms = new MemoryStream();
                    StreamWriter sw = new StreamWriter(ms);
                    StringBuilder dataToWrite = new StringBuilder();

                    // Posting date is the last day of the report month: year from Period
                    // characters 0-3, month from 4-5, day from DaysInMonth, so a February period
                    // gets 28 or 29 depending on the year.
                    DateTime t = new DateTime(Convert.ToInt32(Period.ToString().Trim().Substring(0, 4)), Convert.ToInt32(Period.ToString().Trim().Substring(4, 2)),
                        DateTime.DaysInMonth(Convert.ToInt32(Period.ToString().Trim().Substring(0, 4)), Convert.ToInt32(Period.ToString().Trim().Substring(4, 2))));
                    byte[] data = null;

                    // Column header line of the SAP file, one name per tab.
                    dataToWrite.AppendLine("CURRENCY" + "\t" + "DOC_TYPE" + "\t" + "PSTNG_DATE" + "\t" + "HEADER_TXT" + "\t" + "REF_DOC_NO" + "\t" + "COMP_CODE"
                       + "\t" + "GL_ACCOUNT" + "\t" + "COSTCENTER" + "\t" + "DEBIT" + "\t" + "CREDIT" + "\t" + "ALLOC_NMBR" + "\t" + "ITEM_TEXT");

                    foreach (DataRow dr in dtvalue.Rows)
                    {
                            // Fixed values fill currency, document type, company code and header
                            // text, where the header text adds the current day as ddMMyyyy. The
                            // reference is "TS" plus the company, and for the CHEERSC code also
                            // "-" and the cost centre, so a company A1 with cost centre C5 gives
                            // TSA1-C5.
                            dataToWrite.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}", "SGD", "JP", t.ToString("dd.MM.yyyy"), "CH_GALVALIA_" + DateTime.Now.ToString("ddMMyyyy"),
                                (CODE == "CHEERSC") ? ("TS" + dr["COMPANY"].ToString().Trim()+ "-" +dr["Cost_Centre"].ToString().Trim()) : ("TS" + dr["COMPANY"].ToString().Trim()),  "CH10",
                                dr["GLCode"].ToString().Trim(),
                                ((CODE == "CHEERSC") && (dr["GLType"].ToString() == "B")) ? CASH_BANK : dr["Cost_Centre"].ToString().Trim(),
                                dr["ShowDebit"].ToString().Trim(),
                                dr["ShowCredit"].ToString().Trim());

                            dataToWrite.AppendLine();
                            
                    }


                        // Writing, flushing and closing the writer before ToArray makes sure all
                        // buffered text is in the memory stream; UTF-8 is the writer's default
                        // encoding.
                        sw.Write(dataToWrite.ToString());
                        sw.Flush();
                        sw.Close();


                        data = ms.ToArray();

                       // The seconds-level timestamp keeps each saved file distinct, for example
                       // GLReport_yyyyMMdd_HHmmss.txt inside the configured folder.
                       path = path.Trim() + "\\GLReport_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt";

                        ms.Flush();
                        ms.Close();

                        // The interface codes store the file on the server; every other code gets
                        // it as a browser download that ends the response.
                        if ((CODE == "CHEER") || (CODE == "CHEERSC"))
                          File.WriteAllBytes(path, data);
                        else
                        {
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=GLReport.txt");
                        Response.ContentType = "text/plain";
                        Response.AddHeader("Content-Length", data.Length.ToString());
                        Response.BinaryWrite(data);
                        Response.Flush();
                        Response.End();
                        }
                   
                    #endregion
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                // Reached only for the interface codes, since the download branch ends the
                // response; the session flag tells the index page a file was produced.
                if ((CODE == "CHEER") || (CODE == "CHEERSC"))
                {
                    Session["CHEER_Download_SAP"] = "T";
                    Response.Redirect("GLIndex_Cheer.aspx");
                }
            }

        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnErr_Click(object sender, EventArgs e)
        {
            Response.Redirect("GLErrorLogReport.aspx");
        }

        /// <summary>
        /// Text export on postback: GLExport_Export formats the result table kept in
        /// Session["dtResult"] by an earlier report run, and the download name is built from the
        /// BRAND and STATUS parameters plus the period.
        /// </summary>
        protected void btnExportTxt_Click(object sender, EventArgs e)
        {
            glAdapter = new GLAdapter();
            base.OpenDB();

            // A local CODE hides the field, so this click leaves the page's CODE field unchanged.
            string CODE = string.Empty;

            // Each failed database step shows the adapter's message, closes the connection and
            // stops, so no partial file is sent.
            if (!glAdapter.GetCODE(ref DbConn, ref CODE))
            {
                MsgBox.ErrPrompt(this, glAdapter.ErrMsg);
                base.CloseDB();
                return;
            }


            string TxtDisplay = string.Empty;
            DataTable dt = Session["dtResult"] as DataTable;

            if (!glAdapter.GLExport_Export(ref DbConn, dt, ref TxtDisplay, Period, CODE))
            {
                MsgBox.ErrPrompt(this, glAdapter.ErrMsg);
                base.CloseDB();
                return;
            }

            string Result = string.Empty;


            if (!glAdapter.GLPara_GetParameter(ref DbConn, CODE, "BRAND", ref Result))
            {
                MsgBox.ErrPrompt(this, glAdapter.ErrMsg);
                base.CloseDB();
                return;
            }
            string BRAND = Result.Trim();

            // The same Result variable is reused; BRAND was already copied out and trimmed before
            // this call overwrites it.
            if (!glAdapter.GLPara_GetParameter(ref DbConn, CODE, "STATUS", ref Result))
            {

                MsgBox.ErrPrompt(this, glAdapter.ErrMsg);
                base.CloseDB();
                return;
            }
            string STATUS = Result.Trim();
            // From a yyyyMM period, RMonth is the month digits and RYear the last two year digits.
            string RMonth = Period.Substring(4, 2).Trim();
            string RYear = Period.Substring(2, 2).Trim();
            string RCycle = string.Empty;
            // A cycle is added to the name only when STATUS is not FUL and the cycle is a single
            // character; for example BRAND B, STATUS S, period digits MM and YY, cycle 2 give
            // BSMMYY2.
            if (STATUS != "FUL")
            {
                if (Cycle.Length==1)
                    RCycle = Cycle;
            }

            string filename = BRAND + STATUS + RMonth + RYear + RCycle;
            

            base.CloseDB();

            Response.ClearContent();
            Response.ContentType = "application/unknown";
            Response.AddHeader("Content-Disposition", "attachment;filename=" + filename);
            Response.Write(TxtDisplay);
            Response.End();

            ClientScriptManager cs = Page.ClientScript;
            cs.RegisterClientScriptBlock(GetType(), "script", "goback('" + filename + "');", true);
        }

        /// <summary>
        /// Default export on first load. It loads CODE, builds the report workbook, then for the
        /// TORMENEX code sends the GLExport text file; for other codes it sends the workbook only
        /// when Session["ExcelOnly"] is true and otherwise returns to the referring page with a
        /// success message.
        /// </summary>
        private void ExportTxt()
        {
            // Sets the field rather than a local, because CreateReport reads CODE to pick the
            // template.
            CODE = string.Empty;
            base.OpenDB();
            glAdapter = new GLAdapter();
            if (!glAdapter.GetCODE(ref DbConn, ref CODE))
            {
                MsgBox.ErrPrompt(this, glAdapter.ErrMsg);
                base.CloseDB();
                return;
            }

            // Runs the full report even for the text-only code, so the error-log check and the
            // Session["dtResult"] fill happen before the text export reads that table.
            ExcelFile xls = CreateReport("text");
           
            string filename = string.Empty;
            if (xls != null)
            {
                if (CODE == "TORMENEX")
                {
                    base.OpenDB();
                    string TxtDisplay = string.Empty;
                    // This table is stored only when the report ran through the STATUS "F" routine
                    // in LoadData_Thet.
                    DataTable dt = Session["dtResult"] as DataTable;
                    if (CODE == "TORMENEX")
                    {
                        if (!glAdapter.GLExport_Export(ref DbConn, dt, ref TxtDisplay, Period, CODE))
                        {
                            MsgBox.ErrPrompt(this, glAdapter.ErrMsg);
                            base.CloseDB();
                            return;
                        }
                    }

                    string Result = string.Empty;

                    if (!glAdapter.GLPara_GetParameter(ref DbConn, CODE, "BRAND", ref Result))
                    {
                        MsgBox.ErrPrompt(this, glAdapter.ErrMsg);
                        base.CloseDB();
                        return;
                    }
                    string BRAND = Result.Trim();

                    if (!glAdapter.GLPara_GetParameter(ref DbConn, CODE, "STATUS", ref Result))
                    {

                        MsgBox.ErrPrompt(this, glAdapter.ErrMsg);
                        base.CloseDB();
                        return;
                    }
                    string STATUS = Result.Trim();
                    string RMonth = Period.Substring(4, 2).Trim();
                    string RYear = Period.Substring(2, 2).Trim();
                    string RCycle = string.Empty;
                    if (STATUS != "FUL")
                    {
                        if (Cycle.Length == 1) RCycle = Cycle;
                    }

                    filename = BRAND + STATUS + RMonth + RYear + RCycle;

                    base.CloseDB();

                    Response.ClearContent();
                    Response.ContentType = "application/unknown";
                    Response.AddHeader("Content-Disposition", "attachment;filename=" + filename);
                    Response.Write(TxtDisplay);
                    Response.End();
                }
                else
                {
                    // ExcelOnly must be present and true; a missing key skips the download and
                    // goes to the redirect.
                    if (Session["ExcelOnly"] != null)
                    {
                        if ((bool)Session["ExcelOnly"] == true)
                        {

                            using (MemoryStream ms = new MemoryStream())
                            {
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(ms);
                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=GLReport.xls");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            return;
                        }
                    }

                    // Only a request with a referrer is redirected; Session["Message"] carries the
                    // success text to that page.
                    if (Request.UrlReferrer != null && Request.UrlReferrer.AbsoluteUri != null)
                    {
                        Session["Message"] = "Export Successfully!!!";
                        Response.Redirect(Request.UrlReferrer.AbsoluteUri);
                    }
                }

                // filename is set only on the text-export path, so otherwise goback receives an
                // empty name.
                ClientScriptManager cs = Page.ClientScript;
                cs.RegisterClientScriptBlock(GetType(), "script", "goback('" + filename + "');", true);
            }
            else
            {
                MsgBox.ErrPrompt(this, glAdapter.ErrMsg);
            }
        }

        /// <summary>
        /// Fills an Excel template with the report data and returns it unsaved, or null when there
        /// is no data or an error occurred, after showing the reason.
        /// </summary>
        private ExcelFile CreateReport(string method)
        {
            try
            {
                XlsFile xls = new XlsFile(true);


                string templatePath = string.Empty;
                // The interface codes always use the interface template; others use the plain
                // template for "text" and the byExcel template for any other method.
                if((CODE == "CHEER") || (CODE == "CHEERSC"))
                    templatePath = "Template/GLReport_Interface.xls";
                else
                    templatePath = (method == "text") ? "Template/GLReport.xls" : "Template/GLReport_byExcel.xls";
                if (!string.IsNullOrEmpty(templatePath))
                {
                    xls.Open(MapPath(templatePath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                       
                        ds = LoadData_Thet(method);
                        if (ds != null)
                        {
                            // Any row in the GL error log redirects to the log page instead of
                            // filling the template.
                            if (CheckErrorReport(ref ds))
                            {
                                Response.Redirect("GLErrorLogReport.aspx");
                            }
                            else
                            {
                                fr.AddTable(ds);

                                // Values referenced by the template; CHEER-type codes also get
                                // QuerySelection, using ALL when no query code is set, and MONTH
                                // set to the cycle description.
                                fr.SetValue("CompanyName", GetCompanyName());
                                if ((CODE == "CHEER") || (CODE == "CHEERSC"))
                                    fr.SetValue("QuerySelection", (!string.IsNullOrEmpty(EPayrollSession.QueryCode)) ? EPayrollSession.QueryCode : "ALL");
                                // Report date parts come from the server clock at the time of the
                                // run.
                                fr.SetValue("Days", DateTime.Now.Day.ToString());
                                fr.SetValue("Months", DateTime.Now.Month.ToString());
                                fr.SetValue("Years", DateTime.Now.Year.ToString());
                                if ((CODE == "CHEER") || (CODE == "CHEERSC"))
                                    fr.SetValue("MONTH", CycleDescription);
                                fr.SetValue("Period", Period);
                                fr.SetValue("CycleDescription", CycleDescription);
                                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                                fr.SetValue("UserId", (epayrollUserID));
                                fr.Run(xls);
                            }

                            return xls;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }


            }
            catch (Exception ex)
            {
                // Matched by message text, so any exception whose message mentions
                // OutOfMemoryException is reported as a data-size problem instead of its own text.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    // A stored GLREPORT_ERROR text, when present, is shown before the exception
                    // message.
                    if (Session["GLREPORT_ERROR"] != null)
                        MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                    else
                        MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds the same parameter set as LoadData_Thet and reads CODE and STATUS, closing the
        /// connection before the flag check.
        /// </summary>
        private DataSet LoadData(string method)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object> {
                        {"Cycle", Cycle.Trim()},
                        {"Period", Period.Trim()},
                       {"FromToEmployee",Session["FROMTOEMP"].ToString().Trim()},
                        {"SortBy", SortBy},
                        {"GroupBy", GroupBy},
                        {"MemoryRelease", MemoryRelease}
             };

            string CODE = string.Empty;
            string STATUS = string.Empty;
            Boolean flag = false;

            base.OpenDB();
            glAdapter.GetCODE(ref DbConn, ref CODE);
            glAdapter.GLPara_GetParameter(ref DbConn, CODE, "STATUS", ref STATUS);
            base.CloseDB();

            if (flag)
            {
                Session["dtResult"] = DbConn.dbDataSet.Tables["Result"] as DataTable;
                return DbConn.dbDataSet;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Runs the GL report and returns its data set. STATUS "F" calls GL_Report_New and, on
        /// success, stores the Result table in Session["dtResult"] and returns the connection's
        /// data set; any other STATUS returns the data set from GL_REPORT_PARTTIME_THET3 directly.
        /// Session["FROMTOEMP"] and Session["FROMTOSQL"] must be set, since ToString on a missing
        /// entry throws.
        /// </summary>
        private DataSet LoadData_Thet(string method)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object> {
                {"Cycle", Cycle.Trim()},
                {"Period", Period.Trim()},
               {"FromToEmployee",Session["FROMTOEMP"].ToString().Trim()},
                {"SortBy", SortBy},
                {"GroupBy", GroupBy},
                {"MemoryRelease", MemoryRelease}
            };

            string CODE = string.Empty;
            string STATUS = string.Empty;
            Boolean flag = false;

            base.OpenDB();
            // A local CODE is used here, so the CHEERSC checks below read the database value and
            // leave the field unchanged.
            glAdapter.GetCODE(ref DbConn, ref CODE);
            glAdapter.GLPara_GetParameter(ref DbConn, CODE, "STATUS", ref STATUS);
            // Called before either report routine with the STATUS, the employee filter SQL, the
            // employee range and the period.
            glAdapter.EMPSERV_CST(ref DbConn, STATUS.Trim(), Session["FROMTOSQL"].ToString().Trim(), Session["FROMTOEMP"].ToString().Trim(), Period.Trim());

            if (STATUS.Trim() == "F")
            {
                Dictionary<string, object> parametersFilterSAPListing = new Dictionary<string, object> {
                        {"FROMTOSQL",Session["FROMTOSQL"].ToString()},
                        {"Period", Period.Trim()},
                        {"Cycle", Cycle.Trim()},
                        {"XQUERY", ReportEngine.XQuery()},
                        {"UQUERY", ReportEngine.UQuery()}
                };

                // For this code both parameter sets get empty COMPANY and DEPARTMENT entries, and
                // only the listing set gets the IsEncrypt flag from the session.
                if (CODE == "CHEERSC")
                {
                    parametersFilterSAPListing.Add("COMPANY", "");
                    parametersFilterSAPListing.Add("DEPARTMENT", "");
                }

                Dictionary<string, object> parametersSAPListing = new Dictionary<string, object> {
                    {"FROMTOSQL", Session["FROMTOSQL"].ToString()},
                    {"Period", Period.Trim()},
                    {"Cycle", Cycle.Trim()},
                    {"XQUERY", ReportEngine.XQuery()},
                    {"UQUERY", ReportEngine.UQuery()}
                };

                if (CODE == "CHEERSC")
                {
                    parametersSAPListing.Add("COMPANY", "");
                    parametersSAPListing.Add("DEPARTMENT", "");
                    parametersSAPListing.Add("IsEncrypt", EPayrollSession.IsEncrypt);
                }


                // BonusPara is passed only to the STATUS "F" routine.
                parameters.Add("BonusPara", BonusPara);
                flag = glAdapter.GL_Report_New(Session["FROMTOSQL"].ToString(), ref DbConn, parameters, parametersFilterSAPListing, parametersSAPListing, method);
                
            }
            else
            {
                // Grouping, sorting and the method travel in one set; employee range, period and
                // cycle in the search set; and the filter set uses an empty EMPCODE.
                Dictionary<string, object> parames = new Dictionary<string, object> {
                    {"GroupBy", GroupBy},
                    {"SortBy", SortBy},
                    {"Method", method}
                };

                Dictionary<string, object> Searchparames = new Dictionary<string, object> {
                    {"FromToEmployee",Session["FROMTOEMP"].ToString().Trim()},
                   { "PERIOD", Period.Trim()},
                   { "CYCLE", Cycle.Trim() },
                    {"XQUERY", ReportEngine.XQuery()},
                    {"UQUERY", ReportEngine.UQuery()}
                };

                Dictionary<string, object> parametersFilter = new Dictionary<string, object> {
                    {"EMPCODE", string.Empty},
                    {"PERIOD", Period.Trim()},
                    {"CYCLE", Cycle.Trim()},
                    {"XQUERY", ReportEngine.XQuery()},
                    {"UQUERY", ReportEngine.UQuery()}
                };

                DataSet ds = new DataSet();

                ds = glAdapter.GL_REPORT_PARTTIME_THET3(Session["FROMTOSQL"].ToString(), DbConn, parames, Searchparames, parametersFilter);

                return ds;
            }
            base.CloseDB();

            // Reached only on the STATUS "F" path; a false flag from GL_Report_New makes the
            // caller treat the report as having no data.
            if (flag)
            {
                Session["dtResult"] = DbConn.dbDataSet.Tables["Result"] as DataTable;
                return DbConn.dbDataSet;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the company profile and returns the COMPANY column of its first row, trimmed; a
        /// failed read returns an empty string, and the table needs at least one row.
        /// </summary>
        protected string GetCompanyName()
        {
            base.OpenDB();
            string companyName = string.Empty;
            if (!adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
            {
                return "";
            }
            else
            {
                System.Data.DataRow myRow = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                companyName = myRow["COMPANY"].ToString().Trim();
                base.CloseDB();
                return companyName;
            }
        }

        /// <summary>
        /// Builds the report with the "excel" method and streams it as GLReport.xls or
        /// GLReport.pdf; a null workbook shows glAdapter.ErrMsg, which may be empty when
        /// CreateReport has already shown its own message.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport("excel");
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                        default:
                            {

                                // Row heights are fitted to their content on every sheet before
                                // saving, so wrapped text is not cut off.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(ms);
                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=GLReport.xls");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    // Landscape A4, with all fonts replaced by the PDF's standard
                                    // fonts so the server needs no matching installed fonts.
                                    TPaperSize size = TPaperSize.A4Rotated;
                                    pdf.PageSize = new TPaperDimensions(size);
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                    // FlexCel numbers sheets from 1, so only the first sheet is
                                    // exported to the PDF.
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    ms.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=GLReport.pdf");
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    Response.Flush();
                                    Response.End();
                                }
                            }
                            break;
                    }
                }
            }
            else
            {
                MsgBox.ErrPrompt(this, glAdapter.ErrMsg);
            }
        }

        /// <summary>
        /// CheckErrorReport
        /// </summary>
        /// <param name="dataSet">dataSet</param>
        /// <returns>Have error return true</returns>
        private Boolean CheckErrorReport(ref DataSet dataSet)
        {
            base.OpenDB();
            if (!glAdapter.GLErrorLogReport_GetAll(ref DbConn, "GLERRORLOG"))
            {
                glAdapter.ErrMsg = DbConn.ErrMsg;
                base.CloseDB();
                return false;
            }
            else
            {
                base.CloseDB();
                if (DbConn.dbDataSet.Tables["GLERRORLOG"].Rows.Count == 0)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Looks up one GLPARA row by CODE and KEY and copies its PARAMETER column into Result;
        /// with no matching row Result keeps its old value, and a failed lookup shows the error and
        /// closes the connection.
        /// </summary>
        private void Naming(ref DbConnect DbConn, string CODE, string KEY, ref string Result)
        {
            glAdapter = new GLAdapter();

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("CODE", CODE);
            parameters.Add("KEY", KEY);

            if (!glAdapter.GLPara_GetByID(ref DbConn, "GLPARA", parameters))
            {
                MsgBox.ErrPrompt(this, glAdapter.ErrMsg);
                base.CloseDB();
            }
            else if (DbConn.dbDataSet.Tables["GLPARA"].Rows.Count > 0)
                Result = DbConn.dbDataSet.Tables["GLPARA"].Rows[0]["PARAMETER"].ToString();
        }

    }
}
