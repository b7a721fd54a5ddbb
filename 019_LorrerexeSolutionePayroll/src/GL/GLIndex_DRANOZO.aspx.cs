/*
 * Serves a general ledger report page. On first load it fills the employee-range dropdowns and
 * ticks the login cycle. On a button click, GetValue gathers the company, GL parameters, cycle
 * selection and sort order into shared fields, and an export method then reads them. The Excel and
 * PDF paths fill a FlexCel template with the dataset returned by the GL service, or redirect to an
 * error log page when its GLERRORLOG table has rows. The text path has the GL service generate
 * journal text and streams it back as a plain-text download.
 */
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.GL
{
    using GL = Lorrerex.eSolution.ePayroll.BO.GL;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class GLIndex_DRANOZO : EPayrollBasePage
    {
        DbConnect dbConn2 = new DbConnect();

        /// <summary>
        /// Set on every request in Page_Load and passed to each service call below, so it is in
        /// place before any click handler runs.
        /// </summary>
        private AccessToken accesstoken;
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        User userObj;
        /// <summary>
        /// These objects, the company and GL objects, reportUtil and the service clients are
        /// assigned only in GetValue, so they stay null until a click handler has called it in the
        /// same request.
        /// </summary>
        Cycle cycleObj;
        Query queryObj;
        GL glObj;
        Company companyObj;
        Period period;
        ReportUtility reportUtil;
        Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyBAL;
        Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient codeBAL;
        Lorrerex.eSolution.ePayroll.GLService.GLBALClient glBAL;

        int year, Month;
        DateTime FromDate, ToDate;

        /// <summary>
        /// Only PDF has its own branch in ExportReport(ReportFormat); Excel and txt both reach the
        /// default branch, which writes an .xls workbook.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1, PDF = 2, txt = 3
        }

        #region Overrides
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            userObj = new User();
            // The user ID is upper-cased here and later printed in the report's UserId field.
            userObj.UserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            period = new Period();
            queryObj = new Query();

            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.UQuery = adtEmsGlobal.EmsGlobalQuery();
            period.Value = LoginSession.Period;

            // "ALL" stands in when no query code is set, the same fallback CreateReport uses for
            // QuerySelection.
            lblQuerySelect.Text = String.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode;

            // Binding only on the first load keeps the user's employee range and cycle ticks
            // across postbacks; rebinding would reset them before the click handlers read them.
            if (!IsPostBack)
            {
                OpenDB();
                empddlDatabinding();
                CheckBoxList_AutoSelect();
                CloseDB();
            }
        }

        /// <summary>
        /// Both dropdowns are bound to the same employee dataset for the current query and period,
        /// with EMP_NO as both text and value. By default the range spans the whole list: with 3
        /// employees, From selects index 0 and To selects index 2. With no rows, a blank item is
        /// inserted in each list instead.
        /// </summary>
        private void empddlDatabinding()
        {
            Employee emp = new Employee();
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient empBAL = new EmployeeService.EmployeeBALClient();
            DataSet dt = new DataSet();
            Employee empObj = new Employee();
            empObj.colval = "EMP_NO";
            empObj.coltext = "EMP_NO";
            dt = empBAL.LoadEmployeeCodeAndNamebyQueryandYear(queryObj, period, accesstoken);
            ddlFromEmployee.DataSource = dt;
            ddlFromEmployee.DataTextField = empObj.coltext;
            ddlFromEmployee.DataValueField = empObj.colval;
            ddlFromEmployee.DataBind();
            ddlToEmployee.DataSource = dt;
            ddlToEmployee.DataTextField = empObj.coltext;
            ddlToEmployee.DataValueField = empObj.colval;
            ddlToEmployee.DataBind();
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
        #endregion

        /// <summary>
        /// Ticks every item in either cycle list whose value exactly equals the trimmed login
        /// cycle, for example item "M" when the login cycle is "M". Items that are already ticked
        /// are never cleared.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string sCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == sCycle) ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == sCycle) ckbCycle2.Items[i].Selected = true;
            }
        }
        /// <summary>
        /// Joins the ticked cycle values with "','", which suits a quoted list; the outer quotes
        /// are not added here. Each value is appended with "','", and the trailing three characters
        /// are then cut. For example, ticking M and 1 gives "M','1','", which becomes "M','1". With
        /// nothing ticked, the result is an empty string.
        /// </summary>
        private string GetCycle_()
        {
            string cycle = "";
            string newCycle = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    cycle = ckbCycle1.Items[i].Value.ToString() + "','";
                    newCycle += cycle;
                }
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    cycle = ckbCycle2.Items[i].Value.ToString() + "','";
                    newCycle += cycle;
                }
            }

            if (newCycle.Length > 3)
            {
                newCycle = newCycle.Substring(0, newCycle.Length - 3);
            }

            // Runs after both loops, so Full Month replaces any individual ticks with the fixed
            // list.
            if (ckbFullMonth.Checked) newCycle = "E','M','S','B','1','2','3','4','5";
            return newCycle;
        }
        /// <summary>
        /// Plain comma-joined form of the same selection, for example M and 1 give "M,1"; only the
        /// last character is trimmed. GetValue uses it when GLTYPE is not "F".
        /// </summary>
        private string GetCycle()
        {
            string sCycle = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sCycle = sCycle + ckbCycle1.Items[i].Value.ToString() + ",";
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    sCycle = sCycle + ckbCycle2.Items[i].Value.ToString() + ",";
                }
            }

            if (sCycle.Length != 0) sCycle = sCycle.Substring(0, sCycle.Length - 1);
            if (ckbFullMonth.Checked) sCycle = "E,M,S,B,1,2,3,4,5";

            return sCycle;
        }
        /// <summary>
        /// Builds the human-readable cycle label from item Text joined by ", ", trimming the final
        /// two characters. Full Month overrides it with "Full Month". CreateReport prints the
        /// result as both Month and CycleDescription.
        /// </summary>
        private string GetCycleDescription()
        {
            string sCycle = "";
            string newCycle = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sCycle = ckbCycle1.Items[i].Text.ToString() + ", ";
                    newCycle += sCycle;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    sCycle = ckbCycle2.Items[i].Text.ToString() + ", ";
                    newCycle += sCycle;
                }
            }

            if (newCycle.Length != 0) newCycle = newCycle.Substring(0, newCycle.Length - 2);
            if (ckbFullMonth.Checked) newCycle = "Full Month";

            return newCycle;
        }
        /// <summary>
        /// Must run before any export, because it creates fresh company, cycle, GL and
        /// report-utility objects that CreateReport, LoadData and ExportReport() all read.
        /// </summary>
        private void GetValue()
        {
            companyObj = new Company();
            cycleObj = new Cycle();
            glObj = new GL();

            companyObj.Code = EPayrollSession.sCompanyCode;            
            companyObj.Name = EPayrollSession.sCompanyCode;
            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            // The session description is used when present; otherwise the company service looks up
            // the name by code.
            companyObj.Description = !String.IsNullOrEmpty(EPayrollSession.sCompanyDesc) ? EPayrollSession.sCompanyDesc : companyBAL.LoadNamebyCode(companyObj, accesstoken);
            reportUtil = new ReportUtility();
            // The employee range comes from the two dropdowns' selected values.
            reportUtil.EmpNo = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            glBAL = new GLService.GLBALClient();
            glObj.CODE = glBAL.GetCODE(accesstoken);
            glObj.GLTYPE = "F";
            // Each parameter read reuses glObj with only KEY changed, so each KEY must be set
            // right before its GLPara_GetParameter call; the service receives whatever KEY glObj
            // holds at that moment.
            glObj.KEY = "CPF"; glObj.BONUPARA = glBAL.GLPara_GetParameter(glObj, accesstoken);
            glObj.KEY = "GL_SDF"; glObj.SDFRounding = glBAL.GLPara_GetParameter(glObj, accesstoken);
            glObj.KEY = "GLLINE"; glObj.GLDESC = glBAL.GLPara_GetParameter(glObj, accesstoken);
            glObj.KEY = "LUMP_SUM"; glObj.GL_LUMP_SUM = glBAL.GLPara_GetParameter(glObj, accesstoken);
            glObj.Country = EPayrollSession.Country;

            // GLTYPE is set to "F" just above, so the quoted format from GetCycle_ is the one
            // taken here.
            if (glObj.GLTYPE == "F") cycleObj.sCycle = GetCycle_(); else cycleObj.sCycle = GetCycle();
            cycleObj.Name = GetCycleDescription();

            // Concatenates the three sort dropdowns in priority order, for example values A, B and
            // C give "A,B,C".
            reportUtil.OrderBy = ddlOrderby1.SelectedValue + "," + ddlOrderby2.SelectedValue + "," + ddlOrderby3.SelectedValue;

            // 사번별로 급여를 집계시 원화 기준으로 출력/엑셀 추출 하는것 방지
            if (EPayrollSession.sMultiCurrency == "MULTI") reportUtil.IsUsingContractCurrency = true; else reportUtil.IsUsingContractCurrency = false;
        }
        /// <summary>
        /// CreateReport returns null on error, redirect or empty data, in which case nothing is
        /// written to the response. Each branch ends with Response.End, which stops the request
        /// after the file is sent.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {
                                // PDF output uses landscape A4, exports only sheet 1, and
                                // substitutes standard fonts.
                                pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdfExport.Workbook = xls;
                                pdfExport.BeginExport(stream);
                                pdfExport.ExportSheet();
                                pdfExport.EndExport();
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + "GLReport_" + period.Value + ".pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            // Row heights are autofitted across the workbook, with a factor of 1,
                            // before saving so wrapped cells display fully in the .xls.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + "GLReport_" + period.Value + ".xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Text export path: it reads cycleObj.sCycle and glObj.GL_LUMP_SUM, so GetValue must run
        /// first. The GL service returns the finished text, which is written as a download named
        /// after the login period.
        /// </summary>
        public void ExportReport()
        {
            AccessTokenDB accesstokenDB = GetAccessTokenDB();
            StringBuilder sb = new StringBuilder();
            Dictionary<string, object> param = new Dictionary<string, object>();
            Lorrerex.eSolution.ePayroll.GLService.IGLBAL glBAL = new Lorrerex.eSolution.ePayroll.GLService.GLBALClient();

            param.Add("CYCLE", cycleObj.sCycle);
            param.Add("LoginPeriod", LoginSession.Period);
            // The filter combines the session query, the user query and the wage-hiding clause
            // into one string.
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            param.Add("LUMP_SUM", glObj.GL_LUMP_SUM);
            sb = glBAL.GL_GENERATE(param, null, accesstokenDB);

            using (MemoryStream stream = new MemoryStream())
            {
                // StreamWriter without an explicit encoding writes UTF-8, and Content-Length is
                // taken from the stream's byte length after the flush.
                using (StreamWriter sw = new StreamWriter(stream))
                {
                    sw.Write(sb.ToString());
                    sw.Flush();
                    stream.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGeneratedFileName(param));
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "text/plain";
                    Response.BinaryWrite(stream.ToArray());
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));    // to remove the "Processing your request..." message from the page
                    Response.Flush();
                    Response.End();
                }
            }
        }
        /// <summary>
        /// Opens the template from the server path, loads the GL dataset and, unless errors were
        /// logged, binds the dataset and header values into the workbook. Failures are reported to
        /// the user through a message box and turned into a null result.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string templatePath = "Template/GLReport_Interface_DRANOZO.xls";

                if (!string.IsNullOrEmpty(templatePath))
                {
                    xls.Open(MapPath(templatePath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();

                        if (ds != null)
                        {
                            // Any row in GLERRORLOG sends the user to the error log page instead
                            // of filling the template.
                            if (CheckErrorReport(ref ds))
                            {
                                Response.Redirect("GLErrorLogReport.aspx");
                            }
                            else
                            {
                                fr.AddTable(ds);
                                fr.SetValue("Month", cycleObj.Name);
                                fr.SetValue("CycleDescription", cycleObj.Name);
                                fr.SetValue("QuerySelection", !String.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                                // Day, month, year and time come from the server clock at the
                                // moment of export.
                                fr.SetValue("Days", DateTime.Now.Day.ToString());
                                fr.SetValue("Months", DateTime.Now.Month.ToString());
                                fr.SetValue("Years", DateTime.Now.Year.ToString());
                                fr.SetValue("Period", period.Value);
                                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                                fr.SetValue("UserId", userObj.UserID);
                                fr.SetValue("CompanyName", companyObj.Description);
                                fr.Run(xls);
                            }
                            return xls;
                        }
                        // A null dataset yields null, so the caller sends nothing.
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
                // Out-of-memory is detected by finding that exception name in the message text. In
                // that case a collection is forced and the user is asked to narrow the range.
                if (!(e.Message.IndexOf("OutOfMemoryException") < 0))
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                // When a GL error text is stored in the session, it is prefixed to the exception
                // message.
                if (Session["GLREPORT_ERROR"] != null) MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + e.Message);
                else MsgBox.ErrPrompt(this.Page, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Runs the full-time GL process with the objects GetValue prepared. CheckErrorReport
        /// expects the returned dataset to contain a table named GLERRORLOG.
        /// </summary>
        private DataSet LoadData()
        {
            glBAL = new GLService.GLBALClient();
            DataSet dt = new DataSet();
            dt = glBAL.Fulltime_GLProcess(glObj, reportUtil, period, cycleObj, queryObj, accesstoken);
            return dt;
        }
        private string GetGeneratedFileName(Dictionary<string, object> param)
        {
            // The name depends only on the login period followed by a fixed journal suffix; the
            // parameters passed in do not change it.
            return LoginSession.Period.ToString() + "-BELNONIA_JOURNAL.txt";
        }
        private bool CheckErrorReport(ref DataSet dataSet)
        {
            // True when GLERRORLOG has at least one row, meaning the data must be fixed before the
            // report can be produced.
            if (dataSet.Tables["GLERRORLOG"].Rows.Count == 0) return false; else return true;
        }

        #region Control Events
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetValue();
            // Set after GetValue, because GetValue replaces glObj with a new instance and would
            // discard an earlier value.
            glObj.GLProcessReportType = "text";
            ExportReport(ReportFormat.Excel);
        }
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            GetValue();
            glObj.GLProcessReportType = "text";
            ExportReport(ReportFormat.PDF);
        }
        protected void btnExport_Click(object sender, EventArgs e)
        {
            GetValue();
            glObj.GLProcessReportType = "text";
            ExportReport();
        }
        #endregion
    }
}
