/*
 * Builds a general-ledger report for a payroll period and sends it to the browser as an Excel or
 * PDF download. It can also run a GL export whose result is reported in a message box, or extract
 * GL journal rows from another database. Page_Load fills per-request state on every request and
 * binds the company list, the employee lists and the cycle check boxes only on first load. Each
 * button handler gathers the filters, then LoadData fetches a DataSet and CreateReport fills a
 * FlexCel template from it. ExportReport then streams the workbook. GL rows come from the GL
 * service, or from GL_JOURNAL_DETAILS when the format is "Extract".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.GLService;
using System.IO;
using System.Linq;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using FlexCel.Core;
using System.Text;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Microsoft.Win32;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.CompanyService;



namespace Lorrerex.eSolution.ePayroll.GL
{
    using GL = Lorrerex.eSolution.ePayroll.BO.GL;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class GLIndex_Solrevel : EPayrollBasePage
    {
        /// <summary>
        /// Page fields do not keep their values between postbacks, so these are rebuilt on each
        /// request, either by Page_Load or by GetValue or btnExtract_Click, before LoadData and
        /// CreateReport read them.
        /// </summary>
        AccessToken accesstoken;
        User userObj;
        Cycle cycleObj;
        Query queryObj;
        GL glObj;
        Company companyObj;
        Period period;
        ReportUtility reportUtil;

        CompanyBALClient companyBAL;
        CodeBALClient codeBAL;
        GLBALClient glBAL;

        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        DbConnect dbConn2 = new DbConnect();
        int year;
        int Month;
        DateTime FromDate;
        DateTime ToDate;

        /// <summary>
        /// ExportReport treats only PDF specially; Excel and txt both fall through to the default
        /// .xls branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
            txt = 3,

        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // This block runs on every request, postbacks included, so the handlers always see the
            // current user, period and query; the XQuery comes from the session.
            accesstoken = GetAccessToken();
            userObj = new User();
            userObj.UserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();

            txtCurrentDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
            period = new Period();
            queryObj = new Query();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.UQuery = adtEmsGlobal.EmsGlobalQuery();
            period.Value = LoginSession.Period;
            lblQuerySelect.Text = String.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode;
            // Binding happens only on first load so that the user's choices survive postbacks;
            // OpenDB and CloseDB wrap the data access.
            if (!IsPostBack)
            {
                base.OpenDB();
                BindCompany();
                empddlDatabinding();
                CheckBoxList_AutoSelect();
                base.CloseDB();

            }
        }
        protected void BindCompany()
        {
            codeBAL = new CodeBALClient();
            companyBAL = new CompanyBALClient();
            DataTable dtComp = companyBAL.LoadCodeandName(accesstoken).Tables[0];
            // Matching rows are first collected into an array and then removed, so the Rows
            // collection is never changed while it is being enumerated. The ALL and NONE codes
            // never reach the company picker.
            DataRow[] dr = dtComp.Select("COMPANYCODE= 'ALL' OR COMPANYCODE= 'NONE'");
            if (dr.Length > 0)
                foreach (DataRow dr1 in dr)
                    dtComp.Rows.Remove(dr1);
            mtsddlCompany.DataBind(dtComp);
        }
        /// <summary>
        /// Bind the Employee dropdown list
        /// </summary>
        private void empddlDatabinding()
        {

            Employee empObj = new Employee();
            EmployeeBALClient empBAL = new EmployeeBALClient();
            DataSet dsEmpList = new DataSet();
            Employee empObjColname = new Employee();
            empObjColname.colval = "EMP_NO";
            empObjColname.coltext = "EMP_NO";
            // Both dropdowns share one DataSet, and EMP_NO serves as both text and value, so a
            // selection maps straight to an employee number.
            dsEmpList = empBAL.LoadEmployeeCodeAndNamebyQueryandYear(queryObj, period, accesstoken);
            ddlFromEmployee.DataSource = dsEmpList;
            ddlFromEmployee.DataTextField = empObjColname.coltext;
            ddlFromEmployee.DataValueField = empObjColname.colval;
            ddlFromEmployee.DataBind();
            ddlToEmployee.DataSource = dsEmpList;
            ddlToEmployee.DataTextField = empObjColname.coltext;
            ddlToEmployee.DataValueField = empObjColname.colval;
            ddlToEmployee.DataBind();
            // First item in From and last in To, so the default range spans every employee in the
            // list; with no employees, each list gets one blank item instead.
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

        private void CheckBoxList_AutoSelect()
        {
            // Checks every box in both cycle lists whose value equals the login cycle stored in
            // the session, trimmed.
            string sCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int icount = 0; icount < ckbCycle1.Items.Count; icount++)
            {
                if (ckbCycle1.Items[icount].Value == sCycle)
                    ckbCycle1.Items[icount].Selected = true;

            }
            for (int icount = 0; icount < ckbCycle2.Items.Count; icount++)
            {
                if (ckbCycle2.Items[icount].Value == sCycle)
                    ckbCycle2.Items[icount].Selected = true;

            }

        }

        /// <summary>
        /// Builds a list for a SQL IN clause whose caller supplies the outer quotes. For example,
        /// with M and 1 checked the loops build "M','1','", and dropping the last three characters
        /// gives "M','1". A single pick "M','" (4 characters) becomes "M". With nothing picked the
        /// result stays empty.
        /// </summary>
        private string GetCycle_()
        {
            string result = "";
            string result2 = "";
            for (int icount = 0; icount < ckbCycle1.Items.Count; icount++)
            {
                if (ckbCycle1.Items[icount].Selected)
                {
                    result = ckbCycle1.Items[icount].Value.ToString() + "','";
                    result2 += result;
                }
            }
            for (int icount = 0; icount < ckbCycle2.Items.Count; icount++)
            {
                if (ckbCycle2.Items[icount].Selected)
                {
                    result = ckbCycle2.Items[icount].Value.ToString() + "','";
                    result2 += result;
                }
            }

            if (result2.Length > 3)
            {

                result2 = result2.Substring(0, result2.Length - 3);
            }
            // Full Month overrides any individual selection with the fixed list of every cycle
            // code.
            if (ckbFullMonth.Checked) result2 = "E','M','S','B','1','2','3','4','5";

            return result2;
        }

        /// <summary>
        /// Plain comma-separated form of the same selection, e.g. "M,1," is trimmed to "M,1"; empty
        /// when nothing is checked.
        /// </summary>
        private string GetCycle()
        {
            string result = "";
            for (int icount = 0; icount < ckbCycle1.Items.Count; icount++)
            {
                if (ckbCycle1.Items[icount].Selected)
                {
                    result = result + ckbCycle1.Items[icount].Value.ToString() + ",";

                }
            }
            for (int icount = 0; icount < ckbCycle2.Items.Count; icount++)
            {
                if (ckbCycle2.Items[icount].Selected)
                {
                    result = result + ckbCycle2.Items[icount].Value.ToString() + ",";

                }
            }
            if (result.Length != 0) result = result.Substring(0, result.Length - 1);
            if (ckbFullMonth.Checked) result = "E,M,S,B,1,2,3,4,5";

            return result;
        }

        /// <summary>
        /// Human-readable cycle label for the report. The display texts are joined with ", " and
        /// the trailing two characters are cut, so "A, B, " becomes "A, B"; Full Month replaces
        /// everything with "Full Month".
        /// </summary>
        private string GetCycleDescription()
        {
            string result = "";
            string result2 = "";
            for (int icount = 0; icount < ckbCycle1.Items.Count; icount++)
            {
                if (ckbCycle1.Items[icount].Selected)
                {
                    result = ckbCycle1.Items[icount].Text + ", ";
                    result2 += result;
                }
            }
            for (int icount = 0; icount < ckbCycle2.Items.Count; icount++)
            {
                if (ckbCycle2.Items[icount].Selected)
                {
                    result = ckbCycle2.Items[icount].Text + ", ";
                    result2 += result;
                }
            }
            if (result2.Length != 0) result2 = result2.Substring(0, result2.Length - 2);
            if (ckbFullMonth.Checked) result2 = "Full Month";

            return result2;
        }

        private void GetValue()
        {

            companyObj = new Company();
            cycleObj = new Cycle();
            glObj = new GL();
            companyObj.Name = EPayrollSession.sCompanyCode;

            reportUtil = new ReportUtility();
            // Builds the filter state shared by LoadData and CreateReport; must run before either
            // of them in the Excel and Export handlers.
            reportUtil.EmpNo = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee); //Employee
            // When no company is chosen, every company is checked before the value is read.
            if (mtsddlCompany.Value.Trim() == "") mtsddlCompany.ClickOnCheckAll(true);
            // Single quotes are doubled, then commas become quoted separators, e.g. C1,C2 yields
            // AND P.COMPANY IN ('C1','C2') with a trailing space.
            reportUtil.Company = "AND P.COMPANY IN ('" + mtsddlCompany.Value.Replace("'", "''").Replace(",", "','") + "') "; //Company
            glBAL = new GLBALClient();
            glObj.CODE = glBAL.GetCODE(accesstoken);
            glObj.GLTYPE = "F";
            // The same glObj is reused for two parameter lookups; KEY is switched before each
            // call, so the order of assignment and call matters.
            glObj.KEY = "CPF";
            glObj.BONUPARA = glBAL.GLPara_GetParameter(glObj, accesstoken);

            glObj.KEY = "GL_SDF";
            glObj.SDFRounding = glBAL.GLPara_GetParameter(glObj, accesstoken);

            // Posting date text is parsed with the server's culture and reformatted as yyyy-MM-dd;
            // text that does not parse throws here.
            glObj.POSTING_DATE = Convert.ToDateTime(txtPostingDate.Text).ToString("yyyy-MM-dd");
            // With GLTYPE just set to "F", this takes GetCycle_, the quoted IN-list form.
            if (glObj.GLTYPE == "F")
                cycleObj.sCycle = GetCycle_();
            else
                cycleObj.sCycle = GetCycle();
            cycleObj.Name = GetCycleDescription();
            reportUtil.OrderBy = "Cost_Centre,GLCode";
        }


        public void ExportReport(ReportFormat reportFormat)
        {
            // CreateReport returns null after it has shown its own error or found no data; in that
            // case nothing is written to the response.
            ExcelFile exFile = CreateReport();

            if (exFile != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {

                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Landscape A4, fonts replaced for the PDF, and only sheet 1
                                // exported.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                exFile.ActiveSheet = 1;
                                pdf.Workbook = exFile;

                                pdf.BeginExport(ms);
                                pdf.ExportSheet();

                                pdf.EndExport();

                                // Rewinds the stream so that its full length can be sent as
                                // Content-Length and its bytes written; Response.End then stops
                                // the request, so no page markup follows the file.
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            // Rows are autofitted before saving so that wrapped cells display
                            // fully in the .xls download.
                            exFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            exFile.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();

                            break;
                    }
                }
            }


        }

        /// <summary>
        /// Get the Excel file
        /// </summary>
        /// <returns></returns>
        private ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);
            try
            {
                // "Extract" uses the journal extract template; every other format uses the
                // interface template.
                var templatePath = glObj.GLReportFormat == "Extract" ? "Template/GLExtract_TORBENO.xls" : "Template/GLReport_Interface.xls";

                if (!string.IsNullOrEmpty(templatePath))
                {
                    xls.Open(MapPath(templatePath));
                    using (FlexCelReport flexCel = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();
                        if (ds != null)
                        {
                            //O.T Error log report
                            if (glObj.GLReportFormat != "Extract" && CheckErrorReport(ref ds))
                            {
                                Response.Redirect("GLErrorLogReport.aspx");
                            }
                            else
                            {
                                // Every table in the DataSet is registered by name, so template
                                // ranges bind to "Result" and the other service tables.
                                flexCel.AddTable(ds);
                                if (glObj.GLReportFormat != "Extract")
                                {
                                    DataTable dt = new DataTable();
                                    var view = new DataView(ds.Tables["Result"]);
                                    // Distinct COMPANY values from Result are joined by commas,
                                    // e.g. rows C1, C2, C1 give "C1,C2". With no rows, Aggregate
                                    // throws and the catch below shows the message.
                                    dt = view.ToTable(true, "COMPANY");
                                    string result = dt.AsEnumerable().Select(row => row["COMPANY"].ToString()).Aggregate((s1, s2) => s1 + "," + s2);

                                    flexCel.SetValue("CompanyName", result);
                                    // Month and CycleDescription both receive the cycle
                                    // description text.
                                    flexCel.SetValue("Month", cycleObj.Name);
                                    flexCel.SetValue("CycleDescription", cycleObj.Name);
                                }


                                flexCel.SetValue("QuerySelection", !String.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                                flexCel.SetValue("Days", DateTime.Now.Day.ToString());
                                flexCel.SetValue("Months", DateTime.Now.Month.ToString());
                                flexCel.SetValue("Years", DateTime.Now.Year.ToString());
                                flexCel.SetValue("Period", period.Value);
                                flexCel.SetValue("Time", DateTime.Now.ToLongTimeString());
                                flexCel.SetValue("UserId", userObj.UserID);
                                flexCel.Run(xls);
                            }
                            return xls;
                        }
                        else
                            return null;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }

            }
            catch (Exception e)
            {
                // Out-of-memory is recognised by its message text, and the user is told to shorten
                // the range. Other errors are shown, prefixed by any GLREPORT_ERROR text left in
                // the session.
                if (e.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else if (Session["GLREPORT_ERROR"] != null)
                    MsgBox.ErrPrompt(Page, Session["GLREPORT_ERROR"].ToString() + " " + e.Message);
                else
                    MsgBox.ErrPrompt(Page, e.Message);

                return null;
            }
        }

        private DataSet LoadData()
        {
            glBAL = new GLBALClient();
            DataSet ds = new DataSet();
            DataTable dtResult = new DataTable("Result");
            // Extract reads the whole journal table through dbConn2, using whatever connection
            // settings DbConnect currently holds, which btnExtract_Click sets just before. The
            // table is named "Result" to match the template.
            if (glObj.GLReportFormat == "Extract")
            {
                dbConn2.OpenConnection();
                dbConn2.OpenTable("Select * from GL_JOURNAL_DETAILS", dtResult);
                ds.Tables.Add(dtResult);
                dbConn2.CloseConnection();
            }
            else
                ds = glBAL.Fulltime_GLProcess(glObj, reportUtil, period, cycleObj, queryObj, accesstoken);

            return ds;
        }

        private bool CheckErrorReport(ref DataSet dataSet)
        {
            // The DataSet must contain a GLERRORLOG table; any row in it counts as an error
            // report.
            if (dataSet.Tables["GLERRORLOG"].Rows.Count == 0)
                return false;
            else
                return true;
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            GetValue();
            // Import mode makes this a posting run rather than a download; the outcome is read
            // from the first cell of STATUS, where only the exact string "true" counts as success.
            glObj.Import = true;
            glObj.GLProcessReportType = "text";
            DataSet ds = LoadData();

            //if getting the error log set the ot log error and redirect
            if (CheckErrorReport(ref ds))
            {
                Response.Redirect("GLErrorLogReport.aspx");
            }
            else
            {
                if (ds.Tables["STATUS"].Rows[0][0].ToString() == "true")
                    JqueryMsgBox(this, false, "Export Successfully.", "Message", false);
                else
                    JqueryMsgBox(this, false, "Export Fail.", "Message", false);

            }
        }


        protected void btnExcel_Click(object sender, EventArgs e)
        {
            // Builds the filters, then exports with the Excel format, which uses the .xls branch
            // of ExportReport.
            GetValue();
            glObj.GLProcessReportType = "text";
            ExportReport(ReportFormat.Excel);
        }



        //2011.09.00 Added extracting to excel function
        protected void btnExtract_Click(object sender, EventArgs e)
        {
            // Uses a fresh GL without calling GetValue, so only GLReportFormat is set; the
            // filename still uses the period set in Page_Load.
            DataTable dtDtls = new DataTable();

            glObj = new GL();
            DbToken dbToken = Session["DbToken"] as DbToken;
            if (dbToken != null)
            {
                // Reapplies the session's database settings so that the GLPARA lookup runs against
                // the payroll database.
                DbConnect.SetDbVar(dbToken.Server, dbToken.Database, dbToken.User, dbToken.Id, dbToken.DbSource, dbToken.PromptDebugInfo, dbToken.DebugFilePath);
            }

            DbConn.OpenConnection();
            DbConn.OpenTable("SELECT [KEY], PARAMETER FROM GLPARA WHERE [KEY] IN ('Server','UserID','Password','Source')", dtDtls);
            string[] sKeys = { "Server", "UserID", "Password", "Source" };
            string[] sVals = new string[sKeys.Length];
            foreach (DataRow drDtl in dtDtls.Rows)
            {
                string sKey = drDtl["KEY"].ToString().Trim();
                // Keys match case-insensitively and the first row for each key wins; unknown keys
                // are ignored.
                int idx = Array.FindIndex(sKeys, k => k.Equals(sKey, StringComparison.OrdinalIgnoreCase));
                if (idx >= 0 && sVals[idx] == null) sVals[idx] = drDtl["PARAMETER"].ToString().Trim();
            }
            // The target connection is switched and the extract run only when all four settings
            // were found; otherwise the click does nothing visible.
            if (Array.IndexOf(sVals, null) < 0)
            {
                DbConnect.SetDbVar(sVals[0], sVals[1], sVals[2], sVals[3], 1, "", "");
                glObj.GLReportFormat = "Extract";

                ExportReport(ReportFormat.Excel);
            }


        }


    }
}
