/*
 * Produces a general-ledger report for a chosen cycle selection and employee range, and streams it
 * to the browser as an Excel workbook or a PDF. On the first request the employee range lists are
 * filled and the current login cycle is ticked. Every request rebuilds the user, query and period
 * objects from session. A button click runs GetValue first, which builds the company, GL
 * parameter, cycle and report-option objects, and then ExportReport. ExportReport calls
 * CreateReport, which loads data through the GL service using those objects, fills a template
 * workbook and then either redirects to the error log page or returns the workbook for export.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using System.IO;
using System.Text;
using FlexCel.Pdf;
using FlexCel.Report;
using Lorrerex.WebUtility;

namespace Lorrerex.eSolution.ePayroll.GL
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class GLIndex_COND : EPayrollBasePage
    {
        #region Declaration

        /// <summary>
        /// Set on every Page_Load and passed to each service call, so the button handlers depend on
        /// Page_Load having run earlier in the same request.
        /// </summary>
        private AccessToken accesstoken;
        private Lorrerex.eSolution.ePayroll.BO.User userObj;
        private Cycle cycleObj;
        private Query queryObj;
        private Lorrerex.eSolution.ePayroll.BO.GL glObj;
        private Company companyObj;
        private Period period;
        private ReportUtility reportUtil;

        EMSGlobal adtEmsGlobal = new EMSGlobal();

        private CompanyService.CompanyBALClient companyBAL;
        private CodeService.CodeBALClient codeBAL;
        private GLService.GLBALClient glBAL;
        DbConnect dbConn2 = new DbConnect();

        private int year;
        private int Month;
        private DateTime FromDate;
        private DateTime ToDate;

        #endregion

        #region Function
        //************************************************************************************************************************
        // Class FUNCTIONS
        //************************************************************************************************************************
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            userObj = new Lorrerex.eSolution.ePayroll.BO.User();
            // The user ID is stored upper-cased and is printed as UserId on the report.
            userObj.UserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            period = new Period();

            // Rebuilt on every request, including postbacks, because page fields do not survive
            // between requests and the button handlers pass queryObj and period to the services.
            queryObj = new Query();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.UQuery = adtEmsGlobal.EmsGlobalQuery();
            period.Value = LoginSession.Period;
            // An empty or missing query code is shown as ALL; CreateReport applies the same rule
            // to the QuerySelection report value.
            lblQuerySelect.Text = string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode;

            // The lists are filled only on the first request; on postbacks their items and
            // selections return from view state, so rebinding here would reset the user's choices.
            if (IsPostBack == false)
            {
                // The connection is opened only around the first-load binding and is closed
                // straight after it.
                base.OpenDB();
                empddlDatabinding();
                CheckBoxList_AutoSelect();

                base.CloseDB();
            }
        }
        //************************************************************************************************************************
        // To Populate FromEMP and ToEMP
        //************************************************************************************************************************
        void empddlDatabinding()
        {
            Employee emp = new Employee();
            EmployeeService.EmployeeBALClient empBAL = new EmployeeService.EmployeeBALClient();

            DataSet set = new DataSet();
            Employee e = new Employee();
            e.colval = "EMP_NO";
            e.coltext = "EMP_NO";

            // The same data set feeds both lists, with EMP_NO as both the shown text and the
            // value, so the two lists hold identical items.
            set = empBAL.LoadEmployeeCodeAndNamebyQueryandYear(queryObj, period, accesstoken);
            ddlFromEmployee.DataSource = set;
            ddlFromEmployee.DataTextField = e.coltext;
            ddlFromEmployee.DataValueField = e.colval;
            ddlFromEmployee.DataBind();

            ddlToEmployee.DataSource = set;
            ddlToEmployee.DataTextField = e.coltext;
            ddlToEmployee.DataValueField = e.colval;
            ddlToEmployee.DataBind();

            // Defaults to the widest range: with three employees, From selects index 0 and To
            // selects index 2.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // With no employees, a blank item is added so that each list still has a
                // selection, and its value is an empty string.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }
        //************************************************************************************************************************
        // TICK the CheckBoxList with CurrentCycle
        //************************************************************************************************************************
        void CheckBoxList_AutoSelect()
        {
            // The cycle is read from the login token in session and trimmed before it is compared
            // with the item values.
            String CurrentCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            // Every matching item is ticked, and both lists are scanned, so a value present in
            // both lists is ticked in both.
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == CurrentCycle)
                    ckbCycle1.Items[i].Selected = true;
            }
            for (int m = 0; m < ckbCycle2.Items.Count; m++)
            {
                if (ckbCycle2.Items[m].Value == CurrentCycle)
                    ckbCycle2.Items[m].Selected = true;

            }
        }
        //************************************************************************************************************************
        // Routine to GET CYCLE for CYCLE CASE
        //************************************************************************************************************************
        private string GetCycle_()
        {
            // Joins the selected values of both lists with the three characters ',' so that
            // wrapping the result in single quotes gives a list of separately quoted values.
            string checkedValue = "";
            string allcheckedvalue = "";

            for (int counter = 0; counter < ckbCycle1.Items.Count; counter++)
            {
                if (ckbCycle1.Items[counter].Selected)
                {
                    // Each selected value gets the separator appended; the trailing separator is
                    // trimmed after both loops.
                    checkedValue = ckbCycle1.Items[counter].Value.ToString() + "','";
                    allcheckedvalue = allcheckedvalue + checkedValue;
                }
            }

            for (int counter = 0; counter < ckbCycle2.Items.Count; counter++)
            {
                if (ckbCycle2.Items[counter].Selected)
                {
                    checkedValue = ckbCycle2.Items[counter].Value.ToString() + "','";
                    allcheckedvalue = allcheckedvalue + checkedValue;
                }
            }


            // Removes the last separator: with E and 1 ticked the text is E','1',' and becomes
            // E','1, while a single tick E gives E. With nothing ticked the string stays empty.
            if (allcheckedvalue.Length > 3)
            {
                allcheckedvalue = allcheckedvalue.Substring(0, (allcheckedvalue.Length - 3));
            }

            // Full Month overrides any ticked boxes with a fixed list of nine codes in the same
            // quoted format.
            if (ckbFullMonth.Checked) allcheckedvalue = "E','M','S','B','1','2','3','4','5";
            return allcheckedvalue;
        }
        //************************************************************************************************************************
        // Routine to GET CYCLE
        //************************************************************************************************************************
        private string GetCycle()
        {
            // Same selection as GetCycle_ but joined by plain commas: E and 1 ticked give E,1, and
            // nothing ticked gives an empty string.
            string checkedValue = "";
            for (int counter = 0; counter < ckbCycle1.Items.Count; counter++)
            {
                if (ckbCycle1.Items[counter].Selected)
                {
                    checkedValue = checkedValue + ckbCycle1.Items[counter].Value.ToString() + ",";
                }
            }
            for (int counter = 0; counter < ckbCycle2.Items.Count; counter++)
            {
                if (ckbCycle2.Items[counter].Selected)
                {
                    checkedValue = checkedValue + ckbCycle2.Items[counter].Value.ToString() + ",";
                }
            }

            // The trailing comma is dropped only when something was added, so the empty case never
            // reaches Substring.
            if (checkedValue.Length != 0)
                checkedValue = checkedValue.Substring(0, (checkedValue.Length - 1));

            // Full Month again replaces the selection, here with the same nine codes separated by
            // commas.
            if (ckbFullMonth.Checked) checkedValue = "E,M,S,B,1,2,3,4,5";
            return checkedValue;
        }
        //************************************************************************************************************************
        // To GETCYCLEDESCRIPTION
        //************************************************************************************************************************
        private string GetCycleDescription()
        {
            // Builds a readable label from the item texts rather than their values, joined by a
            // comma and a space; it becomes the cycle name printed on the report.
            string checkedValue = "";
            string allcheckedvalue = "";

            for (int counter = 0; counter < ckbCycle1.Items.Count; counter++)
            {
                if (ckbCycle1.Items[counter].Selected)
                {
                    checkedValue = ckbCycle1.Items[counter].Text.ToString() + ", ";
                    allcheckedvalue = allcheckedvalue + checkedValue;
                }
            }

            for (int counter = 0; counter < ckbCycle2.Items.Count; counter++)
            {
                if (ckbCycle2.Items[counter].Selected)
                {
                    checkedValue = ckbCycle2.Items[counter].Text.ToString() + ", ";
                    allcheckedvalue = allcheckedvalue + checkedValue;
                }
            }

            // Removes the final two-character separator, so two ticked items give their two texts
            // with one comma and space between them.
            if (allcheckedvalue.Length != 0)
                allcheckedvalue = allcheckedvalue.Substring(0, (allcheckedvalue.Length - 2));

            if (ckbFullMonth.Checked) allcheckedvalue = "Full Month";
            return allcheckedvalue;
        }
        //************************************************************************************************************************
        // To GetValue
        //************************************************************************************************************************
        private void GetValue()
        {
            // Must run before ExportReport on each click, because it creates glObj, cycleObj,
            // companyObj and reportUtil, which CreateReport and LoadData read.
            companyObj = new Company();
            cycleObj = new Cycle();
            glObj = new Lorrerex.eSolution.ePayroll.BO.GL();

            companyObj.Code = EPayrollSession.sCompanyCode;
            companyObj.Name = EPayrollSession.sCompanyCode;
            companyBAL = new CompanyService.CompanyBALClient();
            // The description held in session is preferred; the company service looks the name up
            // by code only when that description is empty.
            companyObj.Description = !string.IsNullOrEmpty(EPayrollSession.sCompanyDesc) ? EPayrollSession.sCompanyDesc : companyBAL.LoadNamebyCode(companyObj,accesstoken);

            reportUtil = new ReportUtility();
            // The From and To selections become the employee range that reportUtil carries into
            // the GL process.
            reportUtil.EmpNo = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);

            glBAL = new GLService.GLBALClient();
            // The GL code fetched here is paired with each KEY below to look up one parameter at a
            // time.
            glObj.CODE = glBAL.GetCODE(accesstoken);
            glObj.GLTYPE = "F"; // As COND is flexi
            // glObj.KEY is reassigned before each GLPara_GetParameter call because the same object
            // carries the key, so each lookup must directly follow its own assignment.
            glObj.KEY = "CPF";
            glObj.BONUPARA = glBAL.GLPara_GetParameter(glObj, accesstoken);

            glObj.KEY = "GL_SDF";
            glObj.SDFRounding = glBAL.GLPara_GetParameter(glObj, accesstoken);

            glObj.KEY = "GLLINE";
            glObj.GLDESC = glBAL.GLPara_GetParameter(glObj, accesstoken);

            glObj.KEY = "LUMP_SUM";
            glObj.GL_LUMP_SUM = glBAL.GLPara_GetParameter(glObj, accesstoken);

            glObj.Country = EPayrollSession.Country;

            // Because GLTYPE is set to F above, this always takes GetCycle_, and the cycle text
            // uses the quoted separator format.
            if (glObj.GLTYPE == "F") cycleObj.sCycle = GetCycle_(); else cycleObj.sCycle = GetCycle();

            cycleObj.Name = GetCycleDescription();

            // The three sort fields are joined by commas in dropdown order and passed as they are
            // to the GL process.
            reportUtil.OrderBy = ddlOrderby1.SelectedValue + "," + ddlOrderby2.SelectedValue + "," + ddlOrderby3.SelectedValue;
            // Contract currency is used only when the session's currency mode is exactly MULTI.
            if (EPayrollSession.sMultiCurrency == "MULTI")
                reportUtil.IsUsingContractCurrency = true;
            else
                reportUtil.IsUsingContractCurrency = false;
        }

        //************************************************************************************************************************
        // FlexCel Variables and user define enumeration
        //************************************************************************************************************************
        public enum ReportFormat { Excel = 1, PDF = 2, txt = 3 };
        //************************************************************************************************************************
        // FlexCel, Export Report
        //************************************************************************************************************************
        public void ExportReport(ReportFormat reportFormat)
        {
            // CreateReport returns null after it shows an error message or when no data set came
            // back, and in that case nothing is written to the response.
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Any format other than PDF, including txt, takes the default branch and is
                    // sent as an .xls workbook.
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // PDF pages are A4 in landscape orientation, and only the first
                                // sheet is exported.
                                TPaperSize pdfpaperSize = TPaperSize.A4Rotated;
                                pdf.PageSize = new TPaperDimensions(pdfpaperSize);

                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;
                                Response.Clear();
                                // The file name includes the login period, and Content-Length is
                                // taken from the finished stream.
                                Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                //Put the file into the output stream
                                Response.BinaryWrite(ms.ToArray());
                                //Flush the output stream
                                Response.Flush();
                                //Stop all preceeding statements and send it to server
                                Response.End();
                            }
                            break;

                        default:
                            // Row heights are autofitted on all sheets before the workbook is
                            // saved to the stream.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            xls.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            //Put the file into the output stream
                            Response.BinaryWrite(ms.ToArray());
                            //Flush the output stream
                            Response.Flush();
                            //Stop all preceeding statements and send it to server
                            Response.End();
                            break;
                    }
                }
            }
        }

        //************************************************************************************************************************
        // FlexCel, Create Report
        //************************************************************************************************************************
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string ReportFilePath = "Template/GLReport_Interface_COND.xls";

                if (!string.IsNullOrEmpty(ReportFilePath))
                {
                    // The template path is resolved relative to this page through MapPath before
                    // the report fills it.
                    xls.Open(this.MapPath(ReportFilePath));

                    using (FlexCelReport flexReport = new FlexCelReport())
                    {
                        DataSet dataSet = new DataSet();

                        // LoadData relies on GetValue having already filled glObj, reportUtil and
                        // cycleObj for this request.
                        dataSet = LoadData();
                        if (dataSet != null)
                        {
                            // Any row in the GLERRORLOG table sends the user to the error log page
                            // instead of filling the template.
                            if (CheckErrorReport(ref dataSet))
                            {
                                Response.Redirect("GLErrorLogReport.aspx");
                            }
                            else
                            {
                                // Every table in the data set is added, and the fixed values below
                                // are set before Run fills the opened template.
                                flexReport.AddTable(dataSet);
                                // Month and CycleDescription both receive the cycle label built by
                                // GetCycleDescription.
                                flexReport.SetValue("Month", cycleObj.Name);
                                flexReport.SetValue("CycleDescription", cycleObj.Name);
                                flexReport.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");



                                // The day, month, year and time come from the server clock at the
                                // moment the report is built.
                                flexReport.SetValue("Days", DateTime.Now.Day.ToString());
                                flexReport.SetValue("Months", DateTime.Now.Month.ToString());
                                flexReport.SetValue("Years", DateTime.Now.Year.ToString());
                                flexReport.SetValue("Period", period.Value);
                                flexReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                                flexReport.SetValue("UserId", userObj.UserID);
                                flexReport.SetValue("CompanyName", companyObj.Description);
                                //----------------------------//
                                flexReport.Run(xls);
                            }

                            return xls;
                        }
                        else
                        {
                            // A null data set gives a null result, which ExportReport treats as
                            // nothing to send.
                            return null;
                        }

                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this.Page, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory failures are recognised from the exception message text; memory is
                // then collected and the user is asked for a shorter range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    //To clean the temporary memory
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");

                    return null;
                }
                else
                {
                    // Any other error is shown, prefixed by the message stored in session under
                    // GLREPORT_ERROR when one is present.
                    if (Session["GLREPORT_ERROR"] != null)
                        MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                    else
                        MsgBox.ErrPrompt(this.Page, ex.Message);

                    return null;
                }
            }
        }

        //************************************************************************************************************************
        // Load Data
        //************************************************************************************************************************
        DataSet LoadData()
        {
            // A fresh service client runs the GL process with every object prepared by GetValue,
            // plus the period, query and token built in Page_Load.
            glBAL = new GLService.GLBALClient();
            DataSet set = new DataSet();

            set = glBAL.Fulltime_GLProcess(glObj, reportUtil, period, cycleObj, queryObj, accesstoken);

            return set;
        }

        //************************************************************************************************************************
        // Check Error Report
        //************************************************************************************************************************
        bool CheckErrorReport(ref DataSet dataSet)
        {
            // The data set must contain a table named GLERRORLOG; any row in it counts as an error
            // report.
            if (dataSet.Tables["GLERRORLOG"].Rows.Count == 0)
                return false;
            else
                return true;
        }
        #endregion

        #region Event
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetValue();
            // Set after GetValue because GetValue replaces glObj with a new instance, which would
            // discard a value set earlier.
            glObj.GLProcessReportType = "text";
            ExportReport(ReportFormat.Excel);
        }
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            GetValue();
            // Same order as the Excel handler; only the export format differs.
            glObj.GLProcessReportType = "text";
            ExportReport(ReportFormat.PDF);
        }
        #endregion

    }
}
