/*
 * Serves a page that exports a payroll costing report as an .xlsx download. On every request it
 * reads the user id, the login year and the query strings from the session. The first request also
 * binds the period from/to dropdowns, the employee number range and the pay cycle check boxes. On
 * export, GetValue copies the selected periods, employee range and cycles into page fields, and
 * LoadData passes those fields, not the controls, to the costing adapter. CreateReport merges the
 * result into an Excel template with FlexCel, and ExportReport autofits the rows and streams the
 * workbook to the browser.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.IO;
using Lorrerex.Web.Misc;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.EmpServService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Class;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Pdf;
using FlexCel.Core;
using Aspose.Cells;


namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Summary description for CustomizePayrollCostingReport
    /// </summary>
    public class CustomizePayrollCostingReport : EPayrollBasePage
    {
        EmployeeAdapter adpTrnEmployee = new EmployeeAdapter();
        PeriodAdapter adpPeriod = new PeriodAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        CustomizePayrollCostingReportAdapter adpCPCR = new CustomizePayrollCostingReportAdapter();
        /// <summary>
        /// Filled by GetValue during the export postback and read by LoadData; they hold empty
        /// strings until GetValue runs in the same request.
        /// </summary>
        protected string sEmpNoFrom = string.Empty;
        protected string sEmpNoTo = string.Empty;
        protected string PeriodFrom = string.Empty;
        protected string PeriodTo = string.Empty;
        protected string Cycle = string.Empty;
        /// <summary>
        /// Upper-cased user id from the session token, set on every request and written into the
        /// report's USERID field.
        /// </summary>
        protected string sUserId = string.Empty;
        
        private string userid = string.Empty;
        private string epayrollUserID = string.Empty;

        #region Declaration

        /// <summary>
        /// Used in Page_Load to build UQuery.
        /// </summary>
        private EMSGlobal adtEmsGlobal = new EMSGlobal();

        //Other YearVariables
        private int year = 0;

        private string XQuery;
        private string UQuery;
        private DateTime FromDate = new DateTime();
        private DateTime ToDate = new DateTime();

        /// <summary>
        /// The button handler passes Excel to ExportReport.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1, PDF = 2
        }

        #endregion

        #region Controls

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager;
        /// <summary>
        /// Its value is returned to the browser as the fileDownloadToken cookie along with the
        /// file.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected System.Web.UI.UpdatePanel upProjectCost;
     
        protected System.Web.UI.WebControls.Panel pnlForm;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.Panel Panel3;
        protected System.Web.UI.WebControls.Label lblPeriodFrom;
        protected System.Web.UI.WebControls.DropDownList ddlPeriodFrom;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.DropDownList ddlPeriodTo;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.DropDownList ddlFromEmployee;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.DropDownList ddlToEmployee;
        protected System.Web.UI.WebControls.Panel Panel1;
        /// <summary>
        /// When checked, the full-month box overrides the individual cycle selections in both
        /// GetValue and GetPayCycle.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox ckbFullMonth;
        protected System.Web.UI.WebControls.CheckBoxList ckbCycle1;
        protected System.Web.UI.WebControls.CheckBoxList ckbCycle2;
        protected System.Web.UI.WebControls.Button btnExportExcel;

        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected System.Web.UI.WebControls.Label lblEmpSearch;
        protected System.Web.UI.WebControls.Button Button2;
        protected System.Web.UI.WebControls.HiddenField hfGetEmpNo;
        protected System.Web.UI.WebControls.Button btnFakeEmpSearch;


        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected System.Web.UI.WebControls.Panel pnlBlockUI;
        protected System.Web.UI.WebControls.Label Label1;


        #endregion

        /// <summary>
        /// Page Load event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();

            // The login year drives the default period range and the from/to dates built below.
            year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year.ToInt();

            // The dates are built as day-first text from the login year and parsed with
            // Convert.ToDateTime, which follows the current culture's date order.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            Panel3.Visible = true;

            if (!Page.IsPostBack)
            {
                // The from period defaults to the login year with "01" appended, which is the
                // first period of that year. The to period defaults to the login token's current
                // period.
                string sFromPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + "01"; //Select first Period of the current year
                string sPPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;//Select Current Period

                OpenDB();
                // Order matters here: empddlDatabinding reads both period dropdowns' selections to
                // build its period range, so they must be bound first.
                BindDDLPeriod(ddlPeriodFrom, sFromPeriod);
                BindDDLPeriod(ddlPeriodTo, sPPeriod);
                empddlDatabinding();
                CheckBoxList_AutoSelect();
                CloseDB();
            }
        }

                

        /// <summary>
        ///  For Employee Dropdownlist databinding
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal ado = new EMSGlobal();
            Query query = new Query();
            // ReportEngine.UQuery receives a mapping from two EMPLOYEE company column names to
            // EMPSERV.COMPANY. XQuery is the session filter followed by the wage-hiding clause.
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            query.XQuery = EPayrollSession.XQuery + ReportEngine.HideWage();
            query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // PeriodIn spans the selected from and to periods, and Period is the to period, so the
            // employee list depends on the period selections made just before this call.
            query.PeriodIn = ReportEngine.GetPeriodRangeQueryString(ddlPeriodFrom.SelectedValue.ToString().Trim(),ddlPeriodTo.SelectedValue.ToString().Trim());
            query.Period = ddlPeriodTo.SelectedValue.Trim();

            EmployeeBALClient employeeBAL = new EmployeeBALClient();
            EmpServBALClient empservBal = new EmpServBALClient();
            AccessToken accessToken = GetAccessToken();
            DataTable dtLevel1 = new DataTable();
            // The service result is turned into a DataTable of EmpNoAndEmpName, and its first two
            // columns are renamed so they can be addressed as EMP_NO and EMP_NAME.
            dtLevel1 = (empservBal.LoadEmployeeForDropdownList(query, accessToken)).ToTable<EmpNoAndEmpName>();
            if (dtLevel1.Rows.Count > 0)
            {
                dtLevel1.Columns[0].ColumnName = "EMP_NO";
                dtLevel1.Columns[1].ColumnName = "EMP_NAME";

                dtLevel1.DefaultView.Sort = dtLevel1.Columns[0].ColumnName + " ASC";
                // Two separate lists are built because a ListItem instance added to both dropdowns
                // would share its Selected state between them. Each entry shows only the employee
                // number.
                List<ListItem> playerList = new List<ListItem>();
                List<ListItem> playerList2 = new List<ListItem>();
                foreach (DataRow dr in dtLevel1.Rows)
                {
                    playerList.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                    playerList2.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                }
                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                ddlFromEmployee.Items.AddRange(playerList.ToArray());
                ddlToEmployee.Items.AddRange(playerList2.ToArray());
                // The from list is stored in the session as PayrollEmployeeList only when it has
                // at least one employee.
                if (playerList.Count > 0)
                Session["PayrollEmployeeList"] = playerList;
            }

          

            // The default range runs from the first employee to the last; with no employees, each
            // dropdown gets one blank item.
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
        /// DropdownList databinding PeriodFrom & PeriodTo Method
        /// </summary>
        /// <param name="ddl"></param>
        /// <param name="sPeriod"></param>
        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            OpenDB();
            // Loads every period profile row into the "Period" table; if the adapter fails, the
            // dropdown is left empty and no default is selected.
            bool bRet = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            if (!bRet) { return; }
            ListItem item;

            foreach (DataRow dr in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                item = new ListItem();
                // Only Value is set, so each item displays its period code as its text as well.
                item.Value = dr["PERIOD"].ToString().Trim();
                ddl.Items.Add(item);
            }

            DbConn.dbDataSet.Tables["Period"].Dispose();
            // The default period must be one of the loaded rows, or the SelectedValue setter
            // throws.
            ddl.SelectedValue = sPeriod;
            CloseDB();
        }


        /// <summary>
        /// ckbCycle databinding method
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            // Checks every item in either cycle list whose value equals the login token's cycle.
            // Nothing is unchecked here, so items already checked in the markup stay checked.
            string sCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == sCycle)
                    ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == sCycle)
                    ckbCycle2.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// ckbCycleChecked Method
        /// </summary>
        protected void GetValue()
        {
            // Builds Cycle as a quote-comma-quote joined list for an SQL IN clause. Checking E and
            // M appends "E','" then "M','" to give "E','M','", and trimming the last three
            // characters leaves "E','M". A single E gives just "E", and with nothing checked Cycle
            // stays empty.
            string tempC = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    tempC = ckbCycle1.Items[i].Value.ToString() + "','";
                    // Cycle is appended to and never reset, so it must start empty; a new page
                    // instance on each request gives that.
                    Cycle = Cycle + tempC;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    tempC = ckbCycle2.Items[i].Value.ToString() + "','";
                    Cycle = Cycle + tempC;
                }
            }

            if (Cycle.Length > 3)
                Cycle = Cycle.Substring(0, Cycle.Length - 3);

            // Full month replaces whatever was collected with a fixed list of nine cycle values.
            if (ckbFullMonth.Checked)
                Cycle = "E','M','S','B','1','2','3','4','5";
            // The period text equals its value, because the period items set only Value.
            PeriodFrom = ddlPeriodFrom.SelectedItem.Text.ToString().Trim();
            PeriodTo = ddlPeriodTo.SelectedItem.Text.ToString().Trim();
            sEmpNoFrom = ddlFromEmployee.SelectedValue;
            sEmpNoTo = ddlToEmployee.SelectedValue;
            userid = sUserId;
            
        }

        /// <summary>
        /// Get Pay Cycle
        /// </summary>
        /// <returns></returns>
        protected string GetPayCycle()
        {
            // Returns "Full Month", or the checked cycle texts joined with commas after the
            // trailing comma is removed, such as "A,B"; it returns an empty string when nothing is
            // checked.
            string cycle = string.Empty;

            if (ckbFullMonth.Checked)
                cycle = "Full Month";
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    if (ckbCycle1.Items[i].Selected)
                        cycle = cycle + ckbCycle1.Items[i].Text.ToString() + ",";
                }
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    if (ckbCycle2.Items[i].Selected)
                        cycle = cycle + ckbCycle2.Items[i].Text.ToString() + ",";
                }

                if (cycle.Length > 0)
                    cycle = cycle.Substring(0, cycle.Length - 1);
            }
            return cycle;
        } 


        /// <summary>
        /// GetCompanyName
        /// </summary>
        /// <returns></returns>
        protected string GetCompanyName()
        {
            OpenDB();
            string company = string.Empty;
            // Reads only the first row of the company profile table, so an empty table makes
            // Rows[0] throw. Returns an empty string when the adapter reports failure.
            bool bRet = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bRet) { return ""; }
            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            company = dr["COMPANY"].ToString().Trim();
            CloseDB();
            return company;
        }

        #region Report
        private string GetGenerateFilename()
        {
            // Relative path; Page.MapPath resolves it against this page's folder.
            return "Template/CustomizePayrollCostingReport.xls";
        }

        /// <summary>
        /// Get report excel template and bind customer_profile data and create customized report.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                //Create file object
                XlsFile xlsfile = new XlsFile(true);
                DataSet ds = new DataSet();
                Workbook book = new Workbook();
                string pId = GetGenerateFilename();
                // The Aspose Workbook opens the same template first, so a template that cannot be
                // opened throws here and is handled by the catch below.
                book.Open(Page.MapPath(pId));
                if (!string.IsNullOrEmpty(pId))
                {
                    xlsfile.Open(Page.MapPath(pId));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        //Create data to set into report template
                        ds = LoadData();
                        // Only a null data set counts as no data. LoadData returns null when the
                        // adapter fails, while a successful call with zero rows still runs the
                        // report.
                        if (ds != null)
                        {
                            //add datable
                            fr.AddTable(ds);

                            //set value
                            fr.SetValue("COMPANYNAME", GetCompanyName());
                            fr.SetValue("DAYS", DateTime.Now.Day.ToString());
                            fr.SetValue("MONTHS", DateTime.Now.Month.ToString()); 
                            fr.SetValue("YEARS", DateTime.Now.Year.ToString()); 
                            fr.SetValue("TIME", DateTime.Now.ToLongTimeString());

                            // The report's PERIOD field shows only the from period, not the whole
                            // range.
                            fr.SetValue("PERIOD", PeriodFrom);
                            fr.SetValue("USERID", sUserId);

                            //Generate report
                            fr.Run(xlsfile);
                            return xlsfile;
                        }
                        else
                        {
                            MsgBox.MsgPrompt(this, "No data generated.");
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
                // Memory exhaustion is recognised by the exception name appearing in the message
                // text. The handler forces a garbage collection before asking for a shorter range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// To loaded the report data and return a dataset.
        /// </summary>
        private DataSet LoadData()
        {
      
            // Packs the fields that GetValue set into the profile object. Country comes from the
            // session, and CompanyCode is sent empty.
            ProjectCostingProfileItem profile = new ProjectCostingProfileItem();
            profile.EmpNoFrom = sEmpNoFrom;
            profile.EmpNoTo = sEmpNoTo;
            // Both period bounds come from the From and To period dropdowns read in GetValue.
            profile.PeriodFrom = PeriodFrom;
            profile.PeriodTo = PeriodTo;
            profile.Cycle = this.Cycle;
            profile.Country = EPayrollSession.Country;
            profile.CompanyCode = "";

            OpenDB();
            // getFinalTable writes into the TRXTABLE table of DbConn's data set; on failure this
            // method returns null, which CreateReport reports as no data.
            if (!adpCPCR.getFinalTable (ref DbConn, false, profile, "TRXTABLE"))
            {
                return null;
            }
            else
            {
                CloseDB();
                return DbConn.dbDataSet;
            }
        }
        

        /// <summary>
        /// To generate the excel with specified format.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xlsfile = CreateReport();

            if (xlsfile != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string strFileName = GetGenerateFilename();

                    // Row heights are recalculated after the data has been merged;
                    // float.Parse("1") gives an adjustment factor of 1.0.
                    xlsfile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                   
                    // The file is saved explicitly as xlsx although the template is .xls, which
                    // matches the .xlsx name in the download header.
                    xlsfile.Save(ms, TFileFormats.Xlsx);

                    ms.Position = 0;

                    //Prepare response headers and ready to download the report.
                    Response.Clear();
                    //for download progress bar
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                    Response.AddHeader("Content-Disposition", "attachment; filename=Payroll Costing Report.xlsx");

                    // The length is known because the whole workbook is already in the memory
                    // stream.
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());

                   
                    // Flush sends the headers, cookie and bytes, and Response.End then stops
                    // further page output from being appended to the file.
                    Response.Flush();
                    Response.End();
                }
            }
        }

        #endregion

        #region Button Events
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            // Without this call, the profile built in LoadData would carry empty periods, empty
            // employee bounds and no cycles.
            GetValue();
            ExportReport(ReportFormat.Excel);
        }       
        # endregion
    }
}
