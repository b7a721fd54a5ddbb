/*
 * Builds a general-ledger report for the logged-in payroll period and sends it to the browser as a
 * PDF or CSV download. Page_Load rebuilds the user, period and query objects from session on every
 * request. On first load it also fills the employee range lists, ticks the session's default cycle
 * and sets the posting date to the current month's last day. Each export button calls GetValue,
 * which gathers company, GL parameters, cycles and ordering into fields, and then ExportReport,
 * which runs CreateReport and LoadData against a workbook template. GetValue must run first,
 * because CreateReport and LoadData read the fields it sets.
 */
using System;
using System.IO;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.GLService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.EmployeeService;

using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.GL
{
    using GL = Lorrerex.eSolution.ePayroll.BO.GL;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class GLIndex_ROCKET : EPayrollBasePage
    {
        /// <summary>
        /// Fetched again in Page_Load on every request and passed to each service call.
        /// </summary>
        AccessToken accesstoken;

        #region Datafields
        /// <summary>
        /// userObj and queryObj are rebuilt in Page_Load, while cycleObj, glObj and companyObj are
        /// set only in GetValue, so they stay null until an export button is clicked.
        /// </summary>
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
        Lorrerex.DbUtil.DbConnect dbConn2 = new Lorrerex.DbUtil.DbConnect();


        #endregion

        #region Global Variable
        int year, Month;
        DateTime FromDate, ToDate;
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        #endregion

         #region Page Load

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();            

            userObj = new User();
            // Needs an EPayrollToken in session; the user ID is stored in upper case and is later
            // printed on the report as UserId.
            userObj.UserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            period = new Period();

            queryObj = new Query();
            queryObj.XQuery = EPayrollSession.XQuery;
            // XQuery comes from the session's selected query, UQuery from EMSGlobal; both travel
            // in queryObj to the employee list load and the GL process.
            queryObj.UQuery = adtEmsGlobal.EmsGlobalQuery();

            // The period value also forms the download file name, e.g. GLReport_<period>.pdf.
            period.Value = Lorrerex.WebUtil.LoginSession.Period;

            lblQuerySelect.Text = string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode;


            // Only on first load: on postback the lists and checkboxes keep the user's choices
            // through view state, so the click handlers read those choices and not the defaults.
            if (!IsPostBack)
            {
                base.OpenDB();
                empddlDatabinding();
                CheckBoxList_AutoSelect();
                base.CloseDB();

                DateTime dtSystemDate = DateTime.Now;
                DateTime startDate = new DateTime(dtSystemDate.Year, dtSystemDate.Month, 1);                
                // Last day of the current month, e.g. now 14 March gives 1 March, plus one month
                // is 1 April, minus one day is 31 March; the text is DateTime.ToString in the
                // server culture and includes the time.
                txtDate1.Text = startDate.AddMonths(1).AddDays(-1).ToString();

            }
        }


        private void empddlDatabinding()
        {
            Employee employee = new Employee();
            EmployeeBALClient empBAL = new EmployeeBALClient();

            DataSet ds = new DataSet();
            Employee empObj = new Employee();

            empObj.colval = "EMP_NO";
            empObj.coltext = "EMP_NO";

            // One dataset of employees for the current query and period feeds both range lists, so
            // From and To hold the same EMP_NO entries as both text and value.
            ds = empBAL.LoadEmployeeCodeAndNamebyQueryandYear(queryObj,period, accesstoken);

            ddlFromEmployee.DataSource = ds;
            ddlFromEmployee.DataTextField = empObj.coltext;
            ddlFromEmployee.DataValueField = empObj.colval;
            ddlFromEmployee.DataBind();

            ddlToEmployee.DataSource = ds;
            ddlToEmployee.DataTextField = empObj.coltext;
            ddlToEmployee.DataValueField = empObj.colval;
            ddlToEmployee.DataBind();

            // The default range spans the whole list, from its first to its last entry; when the
            // list is empty, a blank item gives each list one selectable entry.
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


        #region CheckBoxList Utility

        private void CheckBoxList_AutoSelect()
        {
            // Needs a LoginToken in session; the cycle is trimmed so it compares exactly with the
            // item values. If no item matches, nothing is ticked.
            string defaultCycle = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == defaultCycle) ckbCycle1.Items[i].Selected = true;
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == defaultCycle) ckbCycle2.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// Joins the ticked cycle values from both lists with ',' and leaves the outer quotes to
        /// the caller, e.g. M and 1 build "M','1','" and trimming the last three characters gives
        /// "M','1". One pick, "M','", becomes "M".
        /// </summary>
        private string GetCycle_()
        {
            string sCycle = "";
            string sCycle1="";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sCycle = ckbCycle1.Items[i].Value.ToString() + "','";
                    sCycle1 += sCycle;
                }
            }

            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Selected)
                {
                    sCycle = ckbCycle2.Items[j].Value.ToString() + "','";
                    sCycle1 += sCycle;
                }
            }
            // With nothing ticked the string stays empty and is returned as "".
            if (sCycle1.Length >3)
            {
                sCycle1 = sCycle1.Substring(0, sCycle1.Length - 3);
            }

            // Full Month overrides any single ticks with every cycle code in the same quoted form.
            if (ckbFullMonth.Checked) sCycle1 = "E','M','S','B','1','2','3','4','5";

            return sCycle1;
        }

        /// <summary>
        /// Same selection as GetCycle_ but plain comma-separated, e.g. "M,1"; the trailing comma is
        /// cut only when something was ticked.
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

            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Selected)
                {
                    sCycle = sCycle + ckbCycle2.Items[j].Value.ToString() + ",";
                }
            }
            if (sCycle.Length != 0) sCycle = sCycle.Substring(0, sCycle.Length - 1);
           
            if (ckbFullMonth.Checked) sCycle = "E,M,S,B,1,2,3,4,5";

            return sCycle;
        }

        /// <summary>
        /// Builds the display text from item texts joined by ", ", e.g. two ticks give "A, B"; Full
        /// Month replaces it with "Full Month". CreateReport puts it in the Month and
        /// CycleDescription fields.
        /// </summary>
        private string GetCycleDescription()
        {
            string sDescription = "";
            string sDescription_ = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sDescription = ckbCycle1.Items[i].Text.ToString() + ", ";
                    sDescription_ += sDescription;
                }
            }

            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Selected)
                {
                    sDescription = ckbCycle2.Items[j].Text.ToString() + ", ";
                    sDescription_ += sDescription;
                }
            }
            if (sDescription_.Length != 0) sDescription_ = sDescription_.Substring(0, sDescription_.Length - 2);

            if (ckbFullMonth.Checked) sDescription_ = "Full Month";
           
            return sDescription_;
        }
        #endregion
         #region Control Utility

        private void GetValue()
        {
            companyObj = new Company();
            companyObj.Code = EPayrollSession.sCompanyCode;
            companyObj.Name = EPayrollSession.sCompanyCode;
            companyBAL = new CompanyBALClient();
            // Uses the session's company description when set, otherwise looks the name up from
            // the company code.
            companyObj.Description = !string.IsNullOrEmpty(EPayrollSession.sCompanyDesc) ? EPayrollSession.sCompanyDesc : companyBAL.LoadNamebyCode(companyObj, accesstoken);

            cycleObj = new Cycle();
            reportUtil = new ReportUtility();
            
            // The employee filter comes from the From and To list selections.
            reportUtil.EmpNo = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);

            #region Report Selection
           
            reportUtil.printPayDate = txtDate1.Text;

            #endregion

            #region GL Process Setting
            glObj = new GL();

           
            glBAL = new GLBALClient();
            glObj.CODE = glBAL.GetCODE(accesstoken);

            // GLTYPE is set to "F" just above the cycle choice below, so the quoted GetCycle_ form
            // is the one taken.
            glObj.GLTYPE = "F";

            // The same glObj is reused as the lookup key: KEY must be set just before each
            // GLPara_GetParameter call, and each result goes to its own field. KEY is left as
            // "LUMP_SUM" afterwards.
            glObj.KEY = "CPF";
            glObj.BONUPARA = glBAL.GLPara_GetParameter(glObj, accesstoken);
                        
            glObj.KEY = "GL_SDF";
            glObj.SDFRounding = glBAL.GLPara_GetParameter(glObj, accesstoken);

            glObj.KEY = "GLLINE";
            glObj.GLDESC = glBAL.GLPara_GetParameter(glObj, accesstoken);

            glObj.KEY = "LUMP_SUM";
            glObj.GL_LUMP_SUM = glBAL.GLPara_GetParameter(glObj, accesstoken);

            
            #endregion

            glObj.Country = EPayrollSession.Country;
            // The posting date is passed as the raw text from the box, without parsing.
            glObj.POSTING_DATE = txtDate1.Text;

           


             if (glObj.GLTYPE == "F") cycleObj.sCycle = GetCycle_(); else cycleObj.sCycle = GetCycle();


            

            cycleObj.Name = GetCycleDescription();

            // Three sort columns joined in priority order, e.g. A, B and C give "A,B,C".
            reportUtil.OrderBy = ddlOrderby1.SelectedValue + "," + ddlOrderby2.SelectedValue + "," + ddlOrderby3.SelectedValue;

            if (EPayrollSession.sMultiCurrency == "MULTI") reportUtil.IsUsingContractCurrency = true;
            else reportUtil.IsUsingContractCurrency = false;
        }
        #endregion

         #region New Exporting Utility

        /// <summary>
        /// Only PDF has its own branch in ExportReport; Excel and txt both fall to the default,
        /// which writes CSV.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
            txt = 3
        }

        public void ExportReport(ReportFormat reportFormat)
        {

            object objLCID = null;
            // CreateReport returns null when it has already shown a message or when the data load
            // returned null; no response is written then.
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:


                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {

                                // A4 landscape with all fonts replaced; only sheet 1 (FlexCel
                                // sheets count from 1) is exported.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4Rotated);
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + "GLReport_" + period.Value + ".pdf");
                                // Sends the hidden TokenValue field back as a cookie named
                                // fileDownloadToken along with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End stops the page here, so nothing runs after the file
                                // is sent.
                                Response.End();

                            }

                            break;

                        default:
                            // Autofits rows, then saves the sheet as comma-delimited text. The
                            // file is named .csv but sent with an Excel content type.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms, TFileFormats.Text, ',');
                            ms.Position = 0;

                            Response.Clear();
                            
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + "GLReport_" + period.Value + ".csv");
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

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

        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {

                FlexCel.XlsAdapter.XlsFile xls = new XlsFile(true);
                // The path is relative to the page and resolved with MapPath; a missing file
                // throws and is handled in the catch below.
                string excelName = "Template/GLReport_Interface_ROCKET.xlsx";

                if (!string.IsNullOrEmpty(excelName))
                {
                    xls.Open(MapPath(excelName));
                    using (FlexCelReport report = new FlexCelReport())
                    {

                    #region Adding dataSet To Report
                    DataSet reportDataSet = new DataSet();
                    reportDataSet = LoadData();

                    if (reportDataSet != null)
                    {
                        // Any row in GLERRORLOG sends the user to the error-log page instead of
                        // producing a file.
                        if (CheckErrorReport(ref reportDataSet ))
                        {
                            Response.Redirect("GLErrorLogReport.aspx");
                        }
                        else
                        {
                            report.AddTable(reportDataSet);
                            // The cycle description fills both the Month and the CycleDescription
                            // fields of the template.
                            report.SetValue("Month", cycleObj.Name);
                            report.SetValue("CycleDescription", cycleObj.Name);
                            report.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");

                            

                            // Day, month, year and time are stamped from the server clock when the
                            // report is built, not from the posting date.
                            report.SetValue("Days", DateTime.Now.Day.ToString());
                            report.SetValue("Months", DateTime.Now.Month.ToString());
                            report.SetValue("Years", DateTime.Now.Year.ToString());
                            report.SetValue("Period", period.Value);
                            report.SetValue("Time", DateTime.Now.ToLongTimeString());
                            report.SetValue("UserId", userObj.UserID);
                            report.SetValue("CompanyName", companyObj.Description);

                            report.Run(xls);
                        }
                        return xls;
                    }
                    else
                    {
                        // A null dataset from the GL process gives no report and no message.
                        return null;
                    }
                    #endregion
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
                // Out-of-memory errors are recognised by their message text; the page forces a
                // collection and asks the user to narrow the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    // When an earlier step left GLREPORT_ERROR in session, it is put in front of
                    // the exception message.
                    if (Session["GLREPORT_ERROR"] != null) Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                    else Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }

        }

        private DataSet LoadData()
        {
            glBAL = new GLBALClient();
            DataSet ds = new DataSet();

            // Runs the full-time GL process with every object GetValue prepared; the dataset must
            // hold a GLERRORLOG table for CheckErrorReport.
            ds = glBAL.Fulltime_GLProcess(glObj, reportUtil, period, cycleObj, queryObj, accesstoken);
            

            return ds;
        }

        private bool CheckErrorReport(ref DataSet  dataSet)
        {
            // Tables["GLERRORLOG"] gives null when the table is missing, so the Rows access would
            // throw and end in CreateReport's catch.
            if (dataSet.Tables["GLERRORLOG"].Rows.Count == 0) return false;
            else return true;
            
        }     
        #endregion


        protected void btnExcel_Click(object sender, EventArgs e)
        {
            // GetValue runs first, then the report type is set on the new glObj, because GetValue
            // replaces glObj.
            GetValue();
            glObj.GLProcessReportType = "text";
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDF_Click(object sender, EventArgs e)
        {
            GetValue();
            // Uses the same "text" report type as the CSV export; only the output format differs.
            glObj.GLProcessReportType = "text";
            ExportReport(ReportFormat.PDF);
        }
    }
}
