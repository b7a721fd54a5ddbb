/*
 * Builds a general-ledger payroll cashbook upload report for the session's period and sends it to
 * the browser as a CSV or PDF download. On first load the page fills the from/to employee lists
 * and ticks the cycle boxes that match the login cycle. Each export button runs GetValue, which
 * stores the company, employee range, GL parameters, cycle list and sort order in page fields.
 * ExportReport then calls CreateReport, which gets data from the GL service through LoadData and
 * fills an Excel template. If the data carries error-log rows, the user is redirected to the
 * error-log page instead.
 */
using System;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.GLService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.GL
{
    using GL = Lorrerex.eSolution.ePayroll.BO.GL;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class GLIndex_PELVEZO : EPayrollBasePage
    {
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// Request-scoped state. Page_Load sets the token, user, period and query, and GetValue
        /// sets the company, cycle, GL and report settings that LoadData and CreateReport later
        /// read.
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
        int year;
        int Month;
        DateTime FromDate;
        DateTime ToDate;

        /// <summary>
        /// ExportReport handles only PDF specially, so Excel and txt both end in the default branch
        /// and produce comma-separated text.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
            txt = 3
        }

        Lorrerex.DbUtil.DbConnect dbConn2 = new Lorrerex.DbUtil.DbConnect();

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            userObj = new User();
            // Requires an EPayrollToken in session, and its upper-cased SUserId is later printed
            // on the report as UserId.
            userObj.UserID = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            period = new Period();
            queryObj = new Query();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.UQuery = adtEmsGlobal.EmsGlobalQuery();
            //No need to pop Period selection
            period.Value = Lorrerex.WebUtil.LoginSession.Period;
            lblQuerySelect.Text = string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode;
            // Binding only on the first load lets postbacks keep the user's chosen employee range
            // and cycle boxes, and the binding runs between OpenDB and CloseDB.
            if (!IsPostBack)
            {
                OpenDB();
                empddlDatabinding();
                CheckBoxList_AutoSelect();
                CloseDB();
            }
        }

        /// <summary>
        /// Loads the employee numbers for the current query and period, and binds the same DataSet
        /// to both lists with EMP_NO as text and value.
        /// </summary>
        private void empddlDatabinding()
        {
            Employee employeeObj = new Employee();

            EmployeeBALClient employeeBAL = new EmployeeBALClient();

            DataSet dsEmployee = new DataSet();
            Employee employee = new Employee();
            employee.colval = "EMP_NO";
            employee.coltext = "EMP_NO";

            dsEmployee = employeeBAL.LoadEmployeeCodeAndNamebyQueryandYear(queryObj, period, accesstoken);

            ddlFromEmployee.DataSource = dsEmployee;
            ddlFromEmployee.DataTextField = employee.coltext;
            ddlFromEmployee.DataValueField = employee.colval;
            ddlFromEmployee.DataBind();

            ddlToEmployee.DataSource = dsEmployee;
            ddlToEmployee.DataTextField = employee.coltext;
            ddlToEmployee.DataValueField = employee.colval;
            ddlToEmployee.DataBind();

            // The default range spans the whole list: the first employee to the last.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {

                // With no employees, each list gets one blank item so it still has something to
                // select.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }

        }

        /// <summary>
        /// Ticks every item in either list whose value equals the trimmed login cycle, and leaves
        /// all boxes unticked if none match.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string sCycle = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int intC = 0; intC < ckbCycle1.Items.Count; intC++)
            {
                if (ckbCycle1.Items[intC].Value == sCycle)
                    ckbCycle1.Items[intC].Selected = true;
            }
            for (int intC = 0; intC < ckbCycle2.Items.Count; intC++)
            {
                if (ckbCycle2.Items[intC].Value == sCycle)
                    ckbCycle2.Items[intC].Selected = true;
            }
        }

        /// <summary>
        /// Joins the selected values of both lists with the separator "','". For example, ticking
        /// "1" and "2" builds "1','2','", and removing the last three characters gives "1','2".
        /// </summary>
        private string GetCycle_()
        {
            string strVal = "";
            string ckbVal = "";
            for (int intC = 0; intC < ckbCycle1.Items.Count; intC++)
            {
                if (ckbCycle1.Items[intC].Selected)
                {
                    strVal = ckbCycle1.Items[intC].Value.ToString() + "','";
                    ckbVal = ckbVal + strVal;
                }
            }
            for (int intC = 0; intC < ckbCycle2.Items.Count; intC++)
            {
                if (ckbCycle2.Items[intC].Selected)
                {
                    strVal = ckbCycle2.Items[intC].Value.ToString() + "','";
                    ckbVal = ckbVal + strVal;
                }
            }

            // An empty selection stays "", and a single one-character value such as "X','" (length
            // 4) is trimmed to "X".
            if (ckbVal.Length > 3)
            {
                ckbVal = ckbVal.Substring(0, ckbVal.Length - 3);
            }
            //If Full Month is checked, then cycle = full month
            if (ckbFullMonth.Checked) ckbVal = "E','M','S','B','1','2','3','4','5";
            return ckbVal;
        }

        /// <summary>
        /// Same selection as GetCycle_, but joined with plain commas, so ticking "1" and "2" gives
        /// "1,2" after the trailing comma is dropped.
        /// </summary>
        private string GetCycle()
        {
            string strVal = "";
            for (int intC = 0; intC < ckbCycle1.Items.Count; intC++)
            {
                if (ckbCycle1.Items[intC].Selected)
                {
                    strVal = strVal + ckbCycle1.Items[intC].Value.ToString() + ",";
                }
            }

            for (int intC = 0; intC < ckbCycle2.Items.Count; intC++)
            {
                if (ckbCycle2.Items[intC].Selected)
                {
                    strVal = strVal + ckbCycle2.Items[intC].Value.ToString() + ",";
                }
            }

            if (strVal.Length != 0) strVal = strVal.Substring(0, strVal.Length - 1);

            //If Full Month is checked, then cycle = full month
            if (ckbFullMonth.Checked) strVal = "E,M,S,B,1,2,3,4,5";

            return strVal;
        }

        /// <summary>
        /// Builds the display text for the chosen cycles from item Text joined with ", " (the
        /// trailing two characters are dropped), or "Full Month". CreateReport uses it for both the
        /// Month and CycleDescription template values.
        /// </summary>
        private string GetCycleDescription()
        {
            string strVal = "";
            string ckbVal = "";
            for (int intC = 0; intC < ckbCycle1.Items.Count; intC++)
            {
                if (ckbCycle1.Items[intC].Selected)
                {
                    strVal = ckbCycle1.Items[intC].Text.ToString() + ", ";
                    ckbVal = ckbVal + strVal;
                }
            }
            for (int intC = 0; intC < ckbCycle2.Items.Count; intC++)
            {
                if (ckbCycle2.Items[intC].Selected)
                {
                    strVal = ckbCycle2.Items[intC].Text.ToString() + ", ";
                    ckbVal = ckbVal + strVal;
                }
            }

            if (ckbVal.Length != 0) ckbVal = ckbVal.Substring(0, ckbVal.Length - 2);
            //If Full Month is checked, then cycle = full month
            if (ckbFullMonth.Checked) ckbVal = "Full Month";
            return ckbVal;

        }

        private void GetValue()
        {
            companyObj = new Company();
            cycleObj = new Cycle();
            glObj = new GL();

            companyObj.Code = EPayrollSession.sCompanyCode;
            companyObj.Name = EPayrollSession.sCompanyCode;

            companyBAL = new CompanyBALClient();
            // The description comes from the session when set, and otherwise from a service lookup
            // by company code.
            companyObj.Description = string.IsNullOrEmpty(EPayrollSession.sCompanyDesc) ? companyBAL.LoadNamebyCode(companyObj, accesstoken) : EPayrollSession.sCompanyDesc;

            reportUtil = new ReportUtility();
            reportUtil.EmpNo = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);

            glBAL = new GLBALClient();
            // The GL code also becomes reportUtil.GLID below, so both objects passed to the GL
            // process carry the same code.
            glObj.CODE = glBAL.GetCODE(accesstoken);
            glObj.GLTYPE = "F";

            // glObj carries KEY into GLPara_GetParameter, so each KEY assignment must come
            // directly before its own call. Reordering these pairs would store parameters under
            // the wrong fields.
            glObj.KEY = "CPF";
            glObj.BONUPARA = glBAL.GLPara_GetParameter(glObj, accesstoken);

            glObj.KEY = "GL_SDF";
            glObj.SDFRounding = glBAL.GLPara_GetParameter(glObj, accesstoken);

            glObj.KEY = "GLLINE";
            glObj.GLDESC = glBAL.GLPara_GetParameter(glObj, accesstoken);

            glObj.KEY = "LUMP_SUM";
            glObj.GL_LUMP_SUM = glBAL.GLPara_GetParameter(glObj, accesstoken);
            glObj.Country = EPayrollSession.Country;

            // GLTYPE was set to "F" above, so the quoted form from GetCycle_ becomes
            // cycleObj.sCycle.
            if (glObj.GLTYPE == "F")
                cycleObj.sCycle = GetCycle_();
            else
                cycleObj.sCycle = GetCycle();

            cycleObj.Name = GetCycleDescription();

            reportUtil.GLID = glObj.CODE;

            // The three sort choices are joined with commas, for example "A,B,C" from three
            // selections.
            reportUtil.OrderBy = ddlOrderby1.SelectedValue + "," + ddlOrderby2.SelectedValue + "," + ddlOrderby3.SelectedValue;

            // Contract currency is used only when the session flag is exactly "MULTI".
            if (EPayrollSession.sMultiCurrency == "MULTI") reportUtil.IsUsingContractCurrency = true;
            else reportUtil.IsUsingContractCurrency = false;
        }

        /// <summary>
        /// CreateReport returns null after showing its own message, and in that case nothing is
        /// written to the response.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile ef = CreateReport();

            if (ef != null)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4Rotated);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                // FlexCel sheet indexes start at 1, so only the first sheet is
                                // exported to PDF.
                                ef.ActiveSheet = 1;//report
                                pdf.Workbook = ef;
                                // BeginExport, ExportSheet and EndExport must run in this order to
                                // write a complete PDF into the stream.
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=PELVEZO_ UPLOAD_PAYROLL_CASHBOOK_" + period.Value + ".pdf");
                                Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value)); //use to determin when should call unblockui                        
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End stops the request after the file bytes are flushed,
                                // so no page markup follows the download.
                                Response.End();
                            }
                            break;
                        default:
                            // Excel and txt requests land here. Rows are autofitted with a factor
                            // of 1 and the workbook is saved as comma-delimited text with a .csv
                            // name.
                            ef.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            ef.Save(ms, FlexCel.Core.TFileFormats.Text, ',');
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=PELVEZO_ UPLOAD_PAYROLL_CASHBOOK_" + period.Value + ".csv");
                            Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value)); //use to determin when should call unblockui                        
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
        }

        /// <summary>
        /// Opens the template, loads the GL data, and either redirects to the error log or fills
        /// the template with the dataset and header values before running the report.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string filePath = "Template/GLReport_Interface_PELVEZO.xlsx";

                if (!string.IsNullOrEmpty(filePath))
                {
                    xls.Open(MapPath(filePath));
                    using (FlexCelReport fr = new FlexCelReport())
                    {

                        DataSet ds = new DataSet();
                        ds = LoadData();

                        if (ds != null)
                        {
                            // Any row in GLERRORLOG sends the user to the error-log page instead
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
                                fr.SetValue("QuerySelection", string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode);
                                // The day, month, year and time values come from the server clock
                                // when the report is generated.
                                fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                                fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                                fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                                fr.SetValue("Period", period.Value);
                                fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                                fr.SetValue("UserId", userObj.UserID);
                                fr.SetValue("CompanyName", companyObj.Description);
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
                // Out-of-memory is detected by the exception message text. Memory is then
                // collected and the user is asked to narrow the date range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    // Any message stored in session under GLREPORT_ERROR is shown in front of the
                    // exception text.
                    if (Session["GLREPORT_ERROR"] != null)
                        MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                    else
                        MsgBox.ErrPrompt(this.Page, ex.Message);

                    return null;
                }
            }
        }

        /// <summary>
        /// Runs the full-time GL process with every object GetValue prepared, so GetValue must run
        /// earlier in the same request.
        /// </summary>
        private DataSet LoadData()
        {
            glBAL = new GLBALClient();
            DataSet ds = new DataSet();
            ds = glBAL.Fulltime_GLProcess(glObj, reportUtil, period, cycleObj, queryObj, accesstoken);
            return ds;
        }

        /// <summary>
        /// The dataset must contain a GLERRORLOG table. The method returns true when that table has
        /// at least one row.
        /// </summary>
        private bool CheckErrorReport(ref DataSet dataSet)
        {
            if (dataSet.Tables["GLERRORLOG"].Rows.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Both buttons set the report type to "text" after GetValue and before export. This button
        /// produces the CSV output.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetValue();
            glObj.GLProcessReportType = "text";
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Same preparation as the Excel button, but the output is a landscape A4 PDF of the first
        /// sheet.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            GetValue();
            glObj.GLProcessReportType = "text";
            ExportReport(ReportFormat.PDF);
        }


    }
}
