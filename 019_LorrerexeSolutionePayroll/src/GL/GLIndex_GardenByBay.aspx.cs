/*
 * Runs a GL process for a chosen range of employees and pay cycles, fills an Excel template with
 * the result using FlexCel, and streams it to the browser as PDF or Excel. Page_Load sets up the
 * token, period and query on every request, and on the first load it fills the employee lists and
 * ticks the session's cycle. Each export button calls GetValue to fill the shared fields, sets the
 * report format on GLobj, then calls ExportReport, which goes through CreateReport and LoadData to
 * the GL service. GetValue must run before CreateReport, which reads GLobj, companyObj, cycle and
 * reportUtil. If the returned data carries rows in GLERRORLOG, the user is redirected to the error
 * log page instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.GLService;
using Lorrerex.eSolution.ePayroll.Adapter;
using FlexCel.Core;
using Lorrerex.eSolution.ePayroll.PeriodService;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLIndex_GardenByBay : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region Enumerations
        /// <summary>
        /// ExportReport gives only PDF its own branch, so Excel, txt and any other value all
        /// produce the Excel output.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
            txt = 3,
        }
        #endregion
        #region Fields
        /// <summary>
        /// State shared across the page's methods for one request: Page_Load sets accesstoken,
        /// user, period and query, while companyObj, cycle, GLobj, reportUtil and GL_BAL are set in
        /// GetValue.
        /// </summary>
        BO.AccessToken accesstoken = null;
        BO.Company companyObj = null;
        BO.User user = null;
        BO.Period period = null;
        BO.Cycle cycle = null;
        BO.Query query = null;
        BO.GL GLobj = null;
        BO.ReportUtility reportUtil = null;
        PeriodBALClient periodBAL = null;
        GLBALClient GL_BAL = null;
        #endregion

        /// <summary>
        /// This runs before the button click handlers, so the token, query and period are ready
        /// when GetValue and LoadData use them. The lists are bound only on the first load so that
        /// selections posted back are not overwritten.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            user = new BO.User();
            period = new BO.Period();
            query = new BO.Query();
            query.UQuery = Adapters.EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            period.Value = Lorrerex.WebUtil.LoginSession.Period;
            if (!Page.IsPostBack)
            {
                empddlDatabinding();
                CheckBoxList_AutoSelect();
            }
        }
        /// <summary>
        /// Loads employee numbers for the current query and period, and binds the same DataSet to
        /// both range lists, with EMP_NO as both text and value.
        /// </summary>
        private void empddlDatabinding()
        {
            BO.Employee empObj = new BO.Employee();
            // Replaces the period built in Page_Load with a fresh object holding the same session
            // period value.
            period = new BO.Period();
            EmployeeService.EmployeeBALClient empBAL = new EmployeeService.EmployeeBALClient();
            DataSet ds = new DataSet();
            BO.Employee empddlObj = new BO.Employee();

            period.Value = Lorrerex.WebUtil.LoginSession.Period;
            empddlObj.colval = "EMP_NO";
            empddlObj.coltext = "EMP_NO";

            ds = empBAL.LoadEmployeeCodeAndNamebyQueryandYear(query, period, accesstoken);

            ddlFromEmployee.DataSource = ds;
            ddlFromEmployee.DataTextField = empddlObj.coltext;
            ddlFromEmployee.DataValueField = empddlObj.colval;
            ddlFromEmployee.DataBind();

            ddlToEmployee.DataSource = ds;
            ddlToEmployee.DataTextField = empddlObj.coltext;
            ddlToEmployee.DataValueField = empddlObj.colval;
            ddlToEmployee.DataBind();

            // The default range covers everyone: with 3 employees, From selects index 0 and To
            // selects index 2.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = (ddlToEmployee.Items.Count - 1);
            }
            else
            {
                // When no employees are returned, each list gets a blank item so it is not empty.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }
        protected void BindDDLPeriod()
        {
            DataSet ds = new DataSet();
            periodBAL = new PeriodBALClient();
            ds = periodBAL.BindDDLPeriod(period, accesstoken);
        }
        /// <summary>
        /// Ticks every item in either cycle list whose Value equals the cycle in the session
        /// LoginToken. It does not untick other items, so any item already ticked stays ticked.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string cycle_;
            cycle_ = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == cycle_)
                    ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == cycle_)
                    ckbCycle2.Items[i].Selected = true;
            }
        }
        /// <summary>
        /// Joins the ticked cycle values with "','" and leaves off the outer quotes. For values A
        /// and B it builds "A','B','" (8 chars), and trimming the last 3 gives "A','B". A single
        /// value "A" becomes "A','", which trims to "A". With nothing ticked the result is "".
        /// </summary>
        private string GetCycle_()
        {
            string strCycle = "";
            string strCycle1 = "";

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected == true)
                {
                    strCycle = ckbCycle1.Items[i].Value.ToString() + "','";
                    strCycle1 += strCycle;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected == true)
                {
                    strCycle = ckbCycle2.Items[i].Value.ToString() + "','";
                    strCycle1 += strCycle;
                }
            }
            // The length must exceed 3, the size of the trailing separator, before trimming; an
            // empty string is left unchanged.
            if (strCycle1.Length > 3)
            {
                strCycle1 = strCycle1.Substring(0, strCycle1.Length - 3);
            }

            // Full Month overrides any ticked cycles with a fixed list of nine cycle codes.
            if (ckbFullMonth.Checked)
                strCycle1 = "E','M','S','B','1','2','3','4','5";

            return strCycle1;
        }
        /// <summary>
        /// Joins the ticked cycle values with commas, for example "A,B," trimmed to "A,B". Full
        /// Month replaces the result with the fixed comma list.
        /// </summary>
        private string GetCycle()
        {
            string strCycle = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected == true)
                {
                    strCycle = strCycle + ckbCycle1.Items[i].Value.ToString() + ",";
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected == true)
                {
                    strCycle = strCycle + ckbCycle2.Items[i].Value.ToString() + ",";
                }
            }
            if (strCycle.Length != 0)
                strCycle = strCycle.Substring(0, strCycle.Length - 1);


            if (ckbFullMonth.Checked)
                strCycle = "E,M,S,B,1,2,3,4,5";

            return strCycle;
        }
        /// <summary>
        /// Builds the readable cycle text shown in the report header: item Text values joined by ",
        /// " with the final two characters removed, or "Full Month" when that box is ticked.
        /// </summary>
        private string GetCycleDescription()
        {
            string strCycle = "";
            string strCycleDescription = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected == true)
                {
                    strCycle = ckbCycle1.Items[i].Text.ToString() + ", ";
                    strCycleDescription += strCycle;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected == true)
                {
                    strCycle = ckbCycle2.Items[i].Text.ToString() + ", ";
                    strCycleDescription += strCycle;
                }
            }
            if (strCycleDescription.Length != 0)
                strCycleDescription = strCycleDescription.Substring(0, strCycleDescription.Length - 2);


            if (ckbFullMonth.Checked)
                strCycleDescription = "Full Month";

            return strCycleDescription;
        }
        /// <summary>
        /// Fills the shared objects that LoadData and CreateReport read. It depends on the user and
        /// query that Page_Load has already set.
        /// </summary>
        private void GetValue()
        {
            companyObj = new BO.Company();
            cycle = new BO.Cycle();
            GLobj = new BO.GL();
            companyObj.Name = EPayrollSession.sCompanyCode;
            // Takes the user ID from the EPayrollToken in session and upper-cases it; the report
            // prints it as UserId.
            user.UserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();

            reportUtil = new BO.ReportUtility();
            // The employee range comes from the From and To lists through SetFromToQuery.
            reportUtil.EmpNo = Adapters.EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);

            GL_BAL = new GLBALClient();
            GLobj.CODE = GL_BAL.GetCODE(accesstoken);


            // GLTYPE and KEY are set first because GLPara_GetParameter receives the whole GLobj;
            // the value it returns for GL_SDF is stored as SDFRounding.
            GLobj.GLTYPE = "F";
            GLobj.KEY = "GL_SDF";
            GLobj.SDFRounding = GL_BAL.GLPara_GetParameter(GLobj, accesstoken);



            // With GLTYPE set to "F" above, cycle.sCycle takes the quote-separated form from
            // GetCycle_.
            if (GLobj.GLTYPE == "F")
                cycle.sCycle = GetCycle_();
            else
                cycle.sCycle = GetCycle();

            cycle.Name = GetCycleDescription();

            // Sort and grouping choices pass to the GL process through reportUtil.
            reportUtil.OrderBy = ddlSortBy1.SelectedValue;
            reportUtil.GroupBy1 = ddlGroupBy.SelectedValue;
        }

        #region Export PDF/EXCEL
        /// <summary>
        /// Builds the workbook and writes it as a file download. When CreateReport returns null,
        /// nothing is written and the page renders with any message CreateReport raised.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                // The PDF is A4 landscape, uses replaced fonts and exports only
                                // sheet 1 of the filled workbook.
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(TPaperSize.A4Rotated);

                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;
                                Response.Clear();
                                // The download name is the text in txtFileName, or "GLReport_"
                                // plus the period value, followed by the extension. With an empty
                                // box and period P, the name is "GLReport_P.pdf".
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + ((!String.IsNullOrEmpty(txtFileName.Text)) ? txtFileName.Text : "GLReport_" + period.Value) + ".pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End stops the request here, so no page markup is
                                // appended to the file.
                                Response.End();

                            }
                            break;
                        default:
                            // Fits row heights across the whole workbook before saving, passing 1
                            // as the float argument.
                            xls.AutofitRowsOnWorkbook(true, true, Convert.ToSingle("1"));
                            xls.Save(ms);

                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + ((!String.IsNullOrEmpty(txtFileName.Text)) ? txtFileName.Text : "GLReport_" + period.Value) + ".xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
            else
            {

            }
        }
        #endregion

        /// <summary>
        /// Opens the template for the format on GLobj, runs FlexCelReport with the GL data and
        /// header values, and returns the filled workbook. It returns null on failure after showing
        /// a message.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile ResultWorkbook = new FlexCel.XlsAdapter.XlsFile(true);

                // A GLReportFormat of "pdf" selects the interface template; any other value
                // selects the GB Excel template.
                string strDownloadFilePath = ((GLobj.GLReportFormat == "pdf" ? "Template/GLReport_Interface.xls" : "Template/GLReport_GBByExcel.xls"));
                if (strDownloadFilePath != null && strDownloadFilePath != "")
                {
                    ResultWorkbook.Open(MapPath(strDownloadFilePath));
                    using (FlexCel.Report.FlexCelReport objFlexCelReport = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();

                        if (ds != null)
                        {
                            // Any row in GLERRORLOG sends the user to the error log page instead
                            // of building the report.
                            if (CheckErrorReport(ref ds))
                            {
                                Response.Redirect("GLErrorLogReport.aspx");
                            }
                            else
                            {
                                // AddTable registers every table in the set for the template's
                                // named ranges. The SetValue calls supply the header fields, with
                                // the date and time taken from the server clock.
                                objFlexCelReport.AddTable(ds);
                                objFlexCelReport.SetValue("CompanyName", companyObj.Name);
                                objFlexCelReport.SetValue("Days", DateTime.Now.Day.ToString());
                                objFlexCelReport.SetValue("Months", DateTime.Now.Month.ToString());
                                objFlexCelReport.SetValue("Years", DateTime.Now.Year.ToString());
                                objFlexCelReport.SetValue("Period", period.Value);
                                objFlexCelReport.SetValue("CycleDescription", cycle.Name);
                                objFlexCelReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                                objFlexCelReport.SetValue("UserId", user.UserID);
                                objFlexCelReport.Run(ResultWorkbook);
                            }
                            return ResultWorkbook;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory failures are recognised by text in the exception message; the
                // handler then forces a collection and asks the user for a smaller range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {

                    // Any text stored in session under GLREPORT_ERROR is put in front of the
                    // exception message.
                    if (Session["GLREPORT_ERROR"] != null)
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                    else
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, ex.Message);

                    return null;
                }
            }
        }
        /// <summary>
        /// Creates a new GL client and runs the full-time GL process with the fields filled by
        /// GetValue; the result feeds CreateReport.
        /// </summary>
        private DataSet LoadData()
        {
            GL_BAL = new GLBALClient();
            DataSet ds = GL_BAL.Fulltime_GLProcess(GLobj, reportUtil, period, cycle, query, accesstoken);
            return ds;
        }
        /// <summary>
        /// Returns true when the GLERRORLOG table has any rows. If the set has no table by that
        /// name, Tables returns null, and the resulting exception is handled by the catch in
        /// CreateReport.
        /// </summary>
        private bool CheckErrorReport(ref DataSet dataSet)
        {
            if (dataSet.Tables["GLERRORLOG"].Rows.Count == 0)
                return false;
            else
                return true;
        }
        /// <summary>
        /// GetValue runs first, and GLReportFormat is then set to "pdf" so CreateReport picks the
        /// interface template.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            GetValue();
            GLobj.GLReportFormat = "pdf";
            GLobj.GLProcessReportType = "text";
            ExportReport(ReportFormat.PDF);
        }
        /// <summary>
        /// Same order as the PDF button, but "excel" makes CreateReport pick the GB Excel template.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetValue();
            GLobj.GLReportFormat = "excel";
            GLobj.GLProcessReportType = "text";
            ExportReport(ReportFormat.Excel);
        }
    }
}
