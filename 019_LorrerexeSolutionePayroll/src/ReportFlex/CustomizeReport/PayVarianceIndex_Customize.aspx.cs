/*
 * Produces an Excel download of per-employee pay code amounts for two payroll periods, the
 * session's current period and the one before it, with a variance column. The first request fills
 * the period and employee dropdowns and ticks every pay cycle. A click runs GetValue to gather
 * cycles, employee range and periods into page fields; CreateReport then opens a FlexCel template
 * and calls LoadData, which fetches TRXTABLE on the shared DbConn and derives EMPTABLE, and
 * SGDataTableNew adds TRXTABLEMY. ExportReport streams the filled workbook, and GetValue must run
 * before CreateReport because both read its fields.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Configuration;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web;
using AjaxControlToolkit;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Shared;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.EmpServService;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.CustomizeReport
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// State is kept in per-request fields. Page_Load sets year and accessToken on every request.
    /// On the click path, GetValue fills strCycle, strMonth, sEmp and sPeriodList, and
    /// CreateReport, LoadData and ExportReport then read them, so these methods depend on that
    /// order.
    /// </summary>
    public class PayVarianceIndexCustomize : EPayrollBasePage
    {
        private PeriodBALClient periodBAL;
        private CompanyBALClient companyBAL;
        /// <summary>
        /// Set at the start of every Page_Load, so the event handlers that run after it can pass it
        /// to the LoadbyYears and LoadNamebyCode service calls.
        /// </summary>
        private AccessToken accessToken;
        private DateTime FromDate, ToDate;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected HtmlInputHidden TokenValue;
        protected UpdatePanel upEmsDetails;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel Panel3;
        protected Label lblPeriodFrom;
        protected DropDownList ddlPeriodFrom;
        protected Label Label2;
        protected DropDownList ddlPeriodTo;
        protected Label Label3;
        protected DropDownList ddlFromEmployee;
        protected Label Label4;
        protected DropDownList ddlToEmployee;
        protected Panel Panel1;
        protected CheckBox ckbFullMonth;
        protected CheckBoxList ckbCycle1;
        protected CheckBoxList ckbCycle2;
        protected Button btnNewExcel;
        protected ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label lblEmpSearch;
        protected Button Button2;
        protected HiddenField hfGetEmpNo;
        protected Button btnFakeEmpSearch;
        protected ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label1;

        /// <summary>
        /// Fills the TRXTABLE table in LoadData, working through the shared DbConn passed by
        /// reference.
        /// </summary>
        PayHisVarianceAdapter adpPayhisVariance = new PayHisVarianceAdapter();
        PayrollAdapter adpPayRoll = new PayrollAdapter();

        /// <summary>
        /// Empty until GetValue runs. After that it holds exactly two periods: index 0 is the
        /// previous period (pPeriod) and index 1 is the current one (cPeriod). CreateReport and
        /// LoadData index both slots, so reaching them without GetValue throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        List<Period> sPeriodList = new List<Period>();
        string sDeptFromTo = string.Empty;
        /// <summary>
        /// Built by GetValue as the selected cycle values joined by ',' with the outermost quotes
        /// left off, for example A','B for values A and B. It stays empty when Full Month is off
        /// and no cycle is ticked, and btnNewExcel_Click treats that as a missing pay cycle.
        /// </summary>
        protected string strCycle = string.Empty;
        /// <summary>
        /// Selected cycle texts joined by slashes, or the text Full Month; built alongside
        /// strCycle.
        /// </summary>
        protected string strMonth = string.Empty;
        /// <summary>
        /// Quoted employee numbers in the chosen range separated by comma and space, for example
        /// 'E02', 'E03'. LoadData reshapes this string before handing it to the adapter.
        /// </summary>
        protected string sEmp = string.Empty;
        /// <summary>
        /// cPeriod holds a year-month string copied from LoginSession.Period. GetcPeriodAndpPeriod
        /// sets both fields, and pPeriod is the month before cPeriod.
        /// </summary>
        string cPeriod = string.Empty;
        string pPeriod = string.Empty;
        /// <summary>
        /// Login year, set on every Page_Load. GetcPeriodAndpPeriod uses it for the year of pPeriod
        /// when cPeriod is a January.
        /// </summary>
        int year = 0;
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        private Query query;
        #region Events
        /// <summary>
        /// Runs on every request and needs LoginToken and EPayrollToken in session. With either
        /// missing, the casts yield null and the member access throws NullReferenceException. Only
        /// the first request binds the controls; postbacks rely on the controls' own postback
        /// state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // year is set before anything else because GetcPeriodAndpPeriod reads it, both here
            // and from the postback handlers.
            year = Convert.ToInt16(((LoginToken)HttpContext.Current.Session["LoginToken"]).Year);
            // The literals are day-first. Parsing them therefore needs a current culture that
            // reads dd/MM, otherwise the 31/12 string throws FormatException.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());
            accessToken = GetAccessToken();

            // This query is rebuilt on every request from the global user query, the session
            // XQuery plus ReportEngine.HideWage(), and the wage flag. empddlDatabinding builds its
            // own local Query in the same way.
            query = new Query();
            query.UQuery = adtEmsGlobal.EmsGlobalQuery();
            query.XQuery = EPayrollSession.XQuery + ReportEngine.HideWage();
            query.WageQuery = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;

            if (!Page.IsPostBack)
            {
                OpenDB();

                // Only Value is filled, taken from the login session. BindDDLPeriod sends this
                // object to LoadbyYears together with a second Period that copies its Year.
                Period period = new Period();
                period.Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
                BindDDLPeriod(ddlPeriodFrom, period);
                BindDDLPeriod(ddlPeriodTo, period);
                // To starts on the session period and From one entry before it. When the session
                // period is the first entry, the From index becomes -1, which clears its
                // selection. If the bound list has no item with that value, setting SelectedValue
                // throws ArgumentOutOfRangeException. The report's periods come from
                // GetcPeriodAndpPeriod, not from these dropdowns.
                ddlPeriodTo.SelectedValue = period.Value;
                ddlPeriodFrom.SelectedIndex = ddlPeriodTo.SelectedIndex - 1;

                GetcPeriodAndpPeriod();

                empddlDatabinding();

                // The default state is Full Month, with every cycle ticked and both cycle lists
                // disabled.
                CheckBoxList_AutoSelect();

                CloseDB();
            }
        }
        /// <summary>
        /// Both period handlers only rebuild the employee dropdowns. The rebuild resets the range
        /// to the first and last employee, so any employee range picked before the period change is
        /// lost.
        /// </summary>
        protected void ddlPeriodFrom_OnChange(object sender, EventArgs e)
        { //10716:Missing Employee number found in dropdown list becuz of data consistency in Drop down list 
            empddlDatabinding();
        }

        protected void ddlPeriodTo_OnChange(object sender, EventArgs e)
        {//10662:Missing Employee number found in dropdown list becuz of data consistency in Drop down list 
            empddlDatabinding();
        }
        // DropDownList: DDl for From and To Emp
        private void empddlDatabinding()
        {
            // Loads employees for the session period through the EmpServ service and fills From
            // and To with the same trimmed employee numbers; the name column is renamed but not
            // shown. The locals declared here shadow the page fields of the same names, so the
            // page-level query and accessToken are left untouched.
            EMSGlobal adtEmsGlobal = new EMSGlobal();
            Query query = new Query();
            // ReportEngine.UQuery receives both EMPLOYEE company column spellings paired with
            // EMPSERV.COMPANY.
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>()
            {
                { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" }
            });
            query.XQuery = EPayrollSession.XQuery + ReportEngine.HideWage();
            query.WageQuery = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            // cPeriod is not restored on postback in this class, so it is recomputed here before
            // use.
            GetcPeriodAndpPeriod();
            // The employee list follows the session period from GetcPeriodAndpPeriod, not the
            // value chosen in either period dropdown.
            query.Period = cPeriod;
            EmployeeBALClient employeeBALClient = new EmployeeBALClient();
            EmpServBALClient empServBALClient = new EmpServBALClient();
            AccessToken accessToken = GetAccessToken();
            DataTable dtTemp = new DataTable();

            dtTemp = empServBALClient.LoadEmployeeForDropdownList(query, accessToken).ToTable();

            // Columns are read by position, so the service result's first column must be the
            // employee number and its second the name. If no rows come back, the dropdowns are not
            // cleared and keep whatever items they already had.
            if (dtTemp.Rows.Count > 0)
            {
                dtTemp.Columns[0].ColumnName = "EMP_NO";
                dtTemp.Columns[1].ColumnName = "EMP_NAME";
                // The rows are sorted by employee number before the loop below reads them.
                dtTemp.DefaultView.Sort = dtTemp.Columns[0].ColumnName + " ASC";
                dtTemp = dtTemp.DefaultView.ToTable();

                List<ListItem> lstEmpNoFrom = new List<ListItem>();
                List<ListItem> lstEmpNoTo = new List<ListItem>();

                // Each row yields two separate ListItem objects because the Selected state lives
                // on the item, and sharing items would tie the From and To selections together.
                // ListItem(string) uses the text as its Value too, which GetValue reads.
                foreach (DataRow dr in dtTemp.Rows)
                {
                    lstEmpNoFrom.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                    lstEmpNoTo.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                }

                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();

                ddlFromEmployee.Items.AddRange(lstEmpNoFrom.ToArray());
                ddlToEmployee.Items.AddRange(lstEmpNoTo.ToArray());

                if (lstEmpNoFrom.Count > 0) Session["PayrollEmployeeList"] = lstEmpNoFrom;
            }

            // By default the range covers the whole list, with From on the first item and To on
            // the last. With no items at all, a blank item is inserted in each list. GetValue then
            // skips its empty value, and sEmp stays empty.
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
        /// Sends LoadbyYears a two-element array: the given period, and a blank Period that has
        /// only Year copied from it. It binds whatever list comes back. It reads the accessToken
        /// field, so it must run after Page_Load has set that field.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, Period period)
        {
            periodBAL = new PeriodBALClient();
            List<Period> lstPeriod = new List<Period>();
            lstPeriod.Add(period);
            lstPeriod.Add(new Period());
            lstPeriod[lstPeriod.Count - 1].Year = period.Year;
            ddl.DataSource = periodBAL.LoadbyYears(lstPeriod.ToArray(), accessToken);
            ddl.DataBind();
        }
        #endregion
        #region Get Value
        /// <summary>
        /// Turns the click's inputs into fields: strCycle and strMonth from the checkbox lists,
        /// sEmp from the employee range, and sPeriodList from GetcPeriodAndpPeriod. It appends to
        /// strCycle, strMonth and sEmp, so they must start empty. That holds because the page
        /// object is new for each request and this method runs once per click.
        /// </summary>
        protected void GetValue()
        {
            string tempCycle = "";

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    // Each selected value is followed by the three characters ','. For example,
                    // with values A and C ticked, strCycle reads A','C',' before the trim below
                    // and A','C after it.
                    tempCycle = ckbCycle1.Items[i].Value.ToString() + "','";
                    strCycle = strCycle + tempCycle;
                    strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    tempCycle = ckbCycle2.Items[i].Value.ToString() + "','";
                    strCycle = strCycle + tempCycle;
                    strMonth = strMonth + ckbCycle2.Items[i].Text.ToString() + "/";
                }
            }
            // Removes the trailing slash, so texts T1 and T2 give T1/T2. With nothing selected the
            // string stays empty.
            if (strMonth.Length > 0)
            {
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            }
            // Drops the final three-character separator. One selected value A gives A',' (four
            // characters), which is trimmed to A.
            if (strCycle.Length > 3)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 3);
            }

            // Full Month replaces whatever the loops produced with a fixed cycle list in the same
            // quoted format. The selection state of the disabled cycle lists therefore has no
            // effect.
            if (ckbFullMonth.Checked)
            {
                strCycle = "E','M','S','B','1','2','3','4','5";
                strMonth = "Full Month";
            }

            //for takes effect in stored procedure
            if (ddlFromEmployee.SelectedIndex > ddlToEmployee.SelectedIndex)
            {
                // A reversed selection is handled by walking from the To index up to the From
                // index. Both lists hold the same items in the same order, so an index in one
                // names the same employee in the other.
                for (int i = ddlToEmployee.SelectedIndex; !(i > ddlFromEmployee.SelectedIndex); i++)
                {
                    // Each number is wrapped in apostrophes, with any apostrophe inside it
                    // doubled. Every entry except the last is followed by a comma and space. For
                    // example, indices 1 to 3 over E01..E04 give 'E02', 'E03', 'E04'. An empty
                    // value adds no quoted text but still gets its separator.
                    sEmp += ((!String.IsNullOrEmpty(ddlToEmployee.Items[i].Value)) ? "'" + ddlToEmployee.Items[i].Value.Replace("'", "''") + "'" : "");
                    sEmp += i != ddlFromEmployee.SelectedIndex ? ", " : "";
                }
            }
            else
            {
                for (int i = ddlFromEmployee.SelectedIndex; !(i > ddlToEmployee.SelectedIndex); i++)
                {
                    sEmp += ((!String.IsNullOrEmpty(ddlFromEmployee.Items[i].Value)) ? "'" + ddlFromEmployee.Items[i].Value.Replace("'", "''") + "'" : "");
                    sEmp += i != ddlToEmployee.SelectedIndex ? ", " : "";
                }
            }

            GetcPeriodAndpPeriod();

            // The previous period goes first and the current period second, with only Value set on
            // each. CreateReport and LoadData rely on this order.
            List<Period> lstPeriod = new List<Period>();

            lstPeriod.Add(new Period());
            lstPeriod[lstPeriod.Count - 1].Value = pPeriod;
            lstPeriod.Add(new Period());
            lstPeriod[lstPeriod.Count - 1].Value = cPeriod;

            sPeriodList = lstPeriod;

            Session["QuerySelection"] = EPayrollSession.QueryCode;
        }
        #endregion

        #region Get cPeriod
        /// <summary>
        /// cPeriod must be at least six characters with the month in positions 4 and 5, or
        /// Substring throws ArgumentOutOfRangeException. For January, pPeriod is December of year -
        /// 1, where year is the login year, not the year inside cPeriod: login year Y and cPeriod
        /// Y01 give (Y-1)12. Any other month is decremented as a whole number, so a period ending
        /// in 05 becomes the same year ending in 04.
        /// </summary>
        protected void GetcPeriodAndpPeriod()
        {
            cPeriod = LoginSession.Period;

            if (cPeriod.Substring(4, 2) == "01")
            {
                pPeriod = (year - 1).ToString() + "12";
            }
            else
            {
                pPeriod = (Convert.ToInt32(cPeriod) - 1).ToString();
            }
        }
        #endregion
        /// <summary>
        /// Sets the same state that ckbFullMonth_CheckedChanged gives when the box is checked. It
        /// is used on the first load so the default report covers every cycle.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            ckbFullMonth.Checked = true;
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
                ckbCycle1.Items[i].Selected = true;
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
                ckbCycle2.Items[i].Selected = true;
            ckbCycle1.Enabled = false;
            ckbCycle2.Enabled = false;
        }

        /// <summary>
        /// Unchecking clears every cycle and enables both lists. The user must then tick at least
        /// one cycle before btnNewExcel_Click will export.
        /// </summary>
        protected void ckbFullMonth_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = true;
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                    ckbCycle2.Items[i].Selected = true;
                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
            }
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = false;
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                    ckbCycle2.Items[i].Selected = false;
                ckbCycle1.Enabled = true;
                ckbCycle2.Enabled = true;
            }
        }

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        #region Flexcel Report
        /// <summary>
        /// The template path is relative to this page; CreateReport resolves it with MapPath.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "Template/PayVarianceCXL.xlsx";
        }

        /// <summary>
        /// GetValue must run first because it fills strCycle, sEmp and sPeriodList, which this
        /// check and the whole ExportReport path read.
        /// </summary>
        protected void btnNewExcel_Click(object sender, EventArgs e)
        {
            GetValue();

            if (!string.IsNullOrEmpty(strCycle))
            {
                ExportReport(ReportFormat.Excel);
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please Select a Pay Cycle!"); 
            }
        }

        /// <summary>
        /// A null workbook means CreateReport has already shown a message, so nothing is written
        /// and the page renders normally. Otherwise the whole workbook is saved into memory first,
        /// so that Content-Length can be sent ahead of the bytes.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    string sTFile = GetGenerateFilename();

                    // Renames the sheet after the current period. A six-character period gives a
                    // 22-character name, under Excel's 31-character limit for sheet names.
                    xls.SheetName = "PAYVARIANCE_RPT_" + cPeriod;
                     
                    // Rows are autofitted after FlexCelReport has filled the cells, so the row
                    // heights follow the final content.
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(stream, TFileFormats.Xlsx);
                    // The position is rewound after Save. ToArray copies the whole buffer
                    // regardless of position.
                    stream.Position = 0;
                    // Response.Clear discards buffered page output, so only the file is sent. The
                    // fileDownloadToken cookie returns the value of the hidden TokenValue field
                    // together with the file response.
                    Response.Clear();
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.AddHeader("Content-Disposition", "attachment; filename=PayVariance_Excel_Rpt_" + cPeriod + ".xlsx");
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(stream.ToArray());
                    Response.Flush();
                    // Response.End stops the request after the flush, so no page markup follows
                    // the file. On ASP.NET it does this by throwing ThreadAbortException, and the
                    // using block still disposes the stream.
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Opens the template, loads the data and runs FlexCelReport over it, then returns the
        /// filled workbook. When there is no data, the template path is empty or any exception
        /// occurs, it shows a message box and returns null, and ExportReport treats null as nothing
        /// to send.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string sTFile = GetGenerateFilename();

                if (!String.IsNullOrEmpty(sTFile))
                {
                    // MapPath resolves the template relative to this page. A missing file makes
                    // Open throw, and the catch below shows that error as a message.
                    xls.Open(MapPath(sTFile));

                    // The FlexCelReport is disposed when this block exits. The XlsFile it filled
                    // is returned and remains usable afterwards.
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();

                        ds = LoadData();

                        // LoadData returns null after showing a database error. Otherwise its
                        // dataset may hold an empty TRXTABLE. Both cases end in the No data
                        // generated message. Every table in the dataset goes to the report,
                        // including EMPTABLE and TRXTABLEMY.
                        if (ds != null && ds.Tables["TRXTABLE"].Rows.Count != 0)
                        {
                            companyBAL = new CompanyBALClient();
                            Company company = new Company();
                            company.Code = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();

                            fr.AddTable(ds);

                            // The company name is looked up from the company code in
                            // EPayrollToken, with trailing spaces trimmed.
                            fr.SetValue("CompanyName", companyBAL.LoadNamebyCode(company, accessToken));

                            // PeriodFrom and PeriodTo are built from index 0 and index 1 of
                            // sPeriodList, the previous and current periods as set by GetValue.
                            List<Period> period = sPeriodList;
                            fr.SetValue("PeriodFrom", period[0].MonthName + " " + period[0].Year);
                            fr.SetValue("PeriodTo", period[1].MonthName + " " + period[1].Year);

                            fr.Run(xls);

                            return xls;
                        }

                        MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.");
                        return null;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // The match is on message text. The default OutOfMemoryException message contains
                // the type name, so a directly thrown one is caught here. GC.Collect runs before
                // the message box so memory held by the partly built report can be reclaimed. Any
                // other exception shows its own message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Error, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                    return null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Fetches TRXTABLE into DbConn.dbDataSet for the previous-to-current period span, the
        /// chosen cycles and the chosen employees. It then trims the text, derives EMPTABLE and
        /// TRXTABLEMY, and returns that same dataset. If DbConn reports an error after the fetch,
        /// it returns null instead.
        /// </summary>
        private DataSet LoadData()
        {
            bool copyMethodNew = false;
            // Only the exact string 1 turns copyMethodNew on. A missing key (null) or any other
            // value leaves it false.
            var temp_table_copymethodnew = ConfigurationManager.AppSettings["temp_table_copymethodnew"];
            if (temp_table_copymethodnew == "1")
                copyMethodNew = true;
            PayhisProfileItem tempObject = new PayhisProfileItem();

            PayhisProfileItem tempObject2 = new PayhisProfileItem();

            List<Period> period = sPeriodList;
            // tempObject spans the previous period to the current one. tempObject2 carries only
            // the current period, plus a sort flag.
            tempObject.PeriodFrom = period[0].Value;
            tempObject.PeriodTo = period[1].Value;
            tempObject.Cycle = strCycle;
            tempObject.Company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
            tempObject.Printby = "E";

            // The connection stays open through SGDataTableNew, which runs its own EMPLOYEE
            // lookups on DbConn, and is closed only after that.
            OpenDB();

            #region emp no
            // Trace for sEmp 'E02', 'E03': removing apostrophes gives E02, E03, and the Replace
            // calls below turn each comma into ',' and drop the spaces, giving E02','E03.
            // Apostrophes doubled in GetValue are removed here as well. Any space or comma inside
            // an employee number is lost or treated as a separator.
            string sEmpindex = sEmp.Replace("'", "");
            tempObject.EmpNoFrom = sEmpindex;            
            tempObject2.EmpNoFrom = sEmpindex;
            tempObject2.PeriodFrom = period[1].Value;
            // Sort 0 also selects the EMPNO,EMP_NAME ordering for EMPTABLE further down.
            tempObject2.Sort = Convert.ToInt32("0");

            tempObject.EmpNoFrom = tempObject.EmpNoFrom.Replace(",", "','").Replace(" ", "");
            tempObject2.EmpNoFrom = tempObject2.EmpNoFrom.Replace(",", "','").Replace(" ", "");
            // The adapter receives DbConn by reference and the table name TRXTABLE. The code below
            // reads the result from DbConn.dbDataSet under that name.
            adpPayhisVariance.OpenTrxTableByEmpNO_Andrew_CXL(ref DbConn, false, tempObject, tempObject2, "TRXTABLE", copyMethodNew);

            #endregion
            
            // A non-empty ErrMsg shows that text and returns null. CreateReport then shows its No
            // data generated message as well.
            if (DbConn.ErrMsg != "")
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return null;
            }
            else
            {
                // Trims every non-null string cell in place. The distinct step below depends on
                // this: E01 and E01 with trailing spaces would otherwise count as two employees.
                foreach (DataRow row in DbConn.dbDataSet.Tables["TRXTABLE"].Rows)
                {
                    foreach (DataColumn column in DbConn.dbDataSet.Tables["TRXTABLE"].Columns)
                    {
                        if (column.DataType == typeof(string))
                        {
                            object cellValue = row[column];
                            if (!Convert.IsDBNull(cellValue) && cellValue != null)
                            {
                                row[column] = cellValue.ToString().Trim();
                            }
                        }
                    }
                }

                // ToTable(true, ...) keeps one row per distinct pair of EMPNO and EMP_NAME. An
                // employee number stored with two different names therefore yields two EMPTABLE
                // rows.
                DataTable tempTable = DbConn.dbDataSet.Tables["TRXTABLE"].DefaultView.ToTable(true, new string[] { "EMPNO", "EMP_NAME" });
                DataView dv = tempTable.DefaultView;
                dv.Sort = tempObject2.Sort == 1 ? "EMP_NAME,EMPNO" : "EMPNO,EMP_NAME";

                DataTable dtEmp = dv.ToTable();

                dtEmp.TableName = "EMPTABLE";

                // EMPTABLE is added to the same dataset, so CreateReport hands it to FlexCel along
                // with TRXTABLE.
                DbConn.dbDataSet.Tables.Add(dtEmp);

                int icount = DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count;
                icount = DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Count;

                // Adds TRXTABLEMY to DbConn.dbDataSet as a side effect; the dataset it returns is
                // the same object. It must run before CloseDB because it queries EMPLOYEE once per
                // row.
                SGDataTableNew(DbConn.dbDataSet.Tables["TRXTABLE"], DbConn.dbDataSet.Tables["EMPTABLE"], period[0].Value, period[1].Value, strCycle);

                CloseDB();

                return DbConn.dbDataSet;
            }
        }

        /// <summary>
        /// Builds TRXTABLEMY. First it makes one row per TRXTABLE row, except three wage codes,
        /// adding cost centre, category and hire and resign dates from EMPLOYEE. Then, for each
        /// employee, it adds zero rows for missing fixed codes, plus total rows. When dtCurrent is
        /// empty it adds nothing and returns null.
        /// </summary>
        protected DataSet SGDataTableNew(DataTable dtCurrent, DataTable dtEmp, string sPeriodFrom, string sPeriodTo, string sCycle)
        {
            if (dtCurrent.Rows.Count > 0)
            {
                string sql = string.Empty;
                DataTable tempTable = new DataTable();
                DataRow row = null;
                tempTable.Clear();
                double vTemp = 0;

                // Column order matters: AMOUNT1, AMOUNT2 and VARIANCES must stay at positions 9,
                // 10 and 11, because the second loop reads Select results by those indexes.
                tempTable.Columns.Add("EMPNO", typeof(string));
                tempTable.Columns.Add("EMP_NAME", typeof(string));
                tempTable.Columns.Add("COSTCODE", typeof(string));
                tempTable.Columns.Add("COSTNAME", typeof(string));
                tempTable.Columns.Add("CATEGORY", typeof(string));
                // These DateTime columns later receive dd/MM/yyyy strings, which the columns
                // convert back to dates. Formatting that way drops the time of day, and the final
                // sort is by HIRED_DATE.
                tempTable.Columns.Add("HIRED_DATE", typeof(DateTime));
                tempTable.Columns.Add("RESIGN_DATE", typeof(DateTime));
                tempTable.Columns.Add("PAYCODE", typeof(string));
                tempTable.Columns.Add("CODEDESCR", typeof(string));
                tempTable.Columns.Add("AMOUNT1", typeof(Double));                
                tempTable.Columns.Add("AMOUNT2", typeof(Double));
                tempTable.Columns.Add("VARIANCES", typeof(Double));
                tempTable.Columns.Add("INTSORT", typeof(int));

                string sEmpX = string.Empty;

                for (int i = 0; i < dtCurrent.Rows.Count; i++)
                {
                    // Rows for EIS_WAGE, EPF_WAGE and SOCSO_WAGE are left out of the report table
                    // entirely.
                    if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() != "EIS_WAGE"
                        && dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() != "EPF_WAGE"
                        && dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() != "SOCSO_WAGE")
                    {
                        row = tempTable.NewRow();
                        // Loads this row's employee into a table named EmpDetails on
                        // DbConn.dbDataSet, with one query per TRXTABLE row and apostrophes
                        // doubled inside the quoted number. A failed OpenTable only records
                        // ErrMsg, and the loop carries on.
                        sql = "SELECT EMP_NO,EMP_NAME,COST_CENTRE_CODE, (SELECT [DESC] FROM CODE WHERE CATEGORY = 'CST' AND CODE = COST_CENTRE_CODE) AS COST_CENTRE_NAME,HIRED_DATE, TERMINATION_STATUS, TERMINATION_DATE, CATEGORY_CODE FROM EMPLOYEE WHERE EMP_NO = '" + dtCurrent.Rows[i]["EMPNO"].ToString().Trim().Replace("'", "''") + "'";

                        bool isTable = DbConn.OpenTable(sql, false, "EmpDetails");
                        if (!isTable)
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }

                        row["EMPNO"] = dtCurrent.Rows[i]["EMPNO"].ToString().Trim();
                        row["EMP_NAME"] = dtCurrent.Rows[i]["EMP_NAME"].ToString().Trim();
                        row["PAYCODE"] = dtCurrent.Rows[i]["PAYCODE"].ToString().Trim();
                        // The amounts are copied exactly as stored; only the variance is changed.
                        row["AMOUNT1"] = dtCurrent.Rows[i]["AMOUNT1"];
                        row["AMOUNT2"] = dtCurrent.Rows[i]["AMOUNT2"];

                        // A DBNull variance gives an empty string here, which leaves VARIANCES
                        // null. Otherwise the sign is flipped and the value rounded to two
                        // decimals: -150.256 becomes 150.26, and 40.1 becomes -40.1.
                        if (!string.IsNullOrEmpty(dtCurrent.Rows[i]["VARIANCES"].ToString()))
                        {
                            vTemp = Convert.ToDouble(dtCurrent.Rows[i]["VARIANCES"].ToString());
                            vTemp *= -1;
                            row["VARIANCES"] = Math.Round(vTemp, 2);
                        }
                        // Only the first matching EMPLOYEE row is used. If there is none, the
                        // cost, category and date columns stay null.
                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow rowEmpNo = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            row["COSTCODE"] = rowEmpNo["COST_CENTRE_CODE"].ToString().Trim();
                            row["COSTNAME"] = rowEmpNo["COST_CENTRE_NAME"].ToString().Trim();
                            row["CATEGORY"] = rowEmpNo["CATEGORY_CODE"].ToString().Trim();

                            // Empty or null dates are skipped, so those columns stay null rather
                            // than making Convert.ToDateTime fail.
                            if (!string.IsNullOrEmpty(rowEmpNo["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime dtHired = Convert.ToDateTime(rowEmpNo["HIRED_DATE"].ToString().Trim());
                                row["HIRED_DATE"] = dtHired.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(rowEmpNo["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime dtResign = Convert.ToDateTime(rowEmpNo["TERMINATION_DATE"].ToString().Trim());
                                row["RESIGN_DATE"] = dtResign.ToString("dd/MM/yyyy");
                            }
                        }

                        if (i == 0)
                        {
                            sEmpX = dtCurrent.Rows[i]["EMPNO"].ToString().Trim();
                        }

                        // Each fixed code gets a fixed description and INTSORT value. Any other
                        // code keeps its own CODEDESCR and INTSORT from TRXTABLE.
                        if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "BASIC")
                        {
                            row["CODEDESCR"] = "Basic Pay";
                            row["INTSORT"] = 100;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "GROSS_WAGE")
                        {
                            row["CODEDESCR"] = "Gross Pay";
                            row["INTSORT"] = 101;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "NETT_WAGE")
                        {
                            row["CODEDESCR"] = "Net Pay";
                            row["INTSORT"] = 102;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "CPFEMPE")
                        {
                            row["CODEDESCR"] = "Employee CPF";
                            row["INTSORT"] = 112;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "CPFEMPER")
                        {
                            row["CODEDESCR"] = "Employer CPF";
                            row["INTSORT"] = 121;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "FWL")
                        {
                            row["CODEDESCR"] = "FWL";
                            row["INTSORT"] = 122;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "ANLV_BAL")
                        {
                            row["CODEDESCR"] = "PMBS";
                            row["INTSORT"] = 123;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "SDF")
                        {
                            row["CODEDESCR"] = "Employer SDF";
                            row["INTSORT"] = 124;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "TOTAL_CPF")
                        {
                            row["CODEDESCR"] = "Total CPF";
                            row["INTSORT"] = 131;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "TOTAL_SDF")
                        {
                            row["CODEDESCR"] = "Total SDF";
                            row["INTSORT"] = 132;
                        }
                        else
                        {
                            row["CODEDESCR"] = dtCurrent.Rows[i]["CODEDESCR"].ToString().Trim();
                            row["INTSORT"] = dtCurrent.Rows[i]["INTSORT"];
                        }

                        tempTable.Rows.Add(row);
                        // EmpDetails is removed after each row, so the dataset holds no leftover
                        // table under that name when the next lookup runs.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["EmpDetails"]);
                    }
                }



                // Second pass, once per EMPTABLE row. It checks CPFEMPE, CPFEMPER, FWL, ANLV_BAL
                // and SDF in turn, adding a zero row with the employee's details where a code is
                // missing, and then adds total rows. Rows added earlier in the pass are visible to
                // the later Select calls.
                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {
                    DataRow[] drArray = tempTable.Select("EMPNO = '" + dtEmp.Rows[i]["EMPNO"].ToString().Trim() + "'");
                    // Looks up the employee's EMPLOYEE row once here. All rows this pass adds for
                    // the employee take their cost, category and dates from it.
                    sql = "SELECT EMP_NO,EMP_NAME,COST_CENTRE_CODE, (SELECT [DESC] FROM CODE WHERE CATEGORY = 'CST' AND CODE = COST_CENTRE_CODE) AS COST_CENTRE_NAME,HIRED_DATE, TERMINATION_STATUS, TERMINATION_DATE, CATEGORY_CODE FROM EMPLOYEE WHERE EMP_NO = '" + dtEmp.Rows[i]["EMPNO"].ToString().Trim().Replace("'", "''") + "'";
                    bool isTable = DbConn.OpenTable(sql, false, "EmpDetails");
                    if (!isTable)
                    {
                        ErrMsg = DbConn.ErrMsg;
                    }

                    // These hold absolute values gathered from existing rows. They stay 0 when a
                    // code is missing, so a placeholder adds nothing to a total.
                    double vbEPFE_AMT1 = 0;
                    double vbEPFE_AMT2 = 0;
                    double vbEPFE_VARIANCES = 0;

                    double vbEPFER_AMT1 = 0;
                    double vbEPFER_AMT2 = 0;
                    double vbEPFER_VARIANCES = 0;

                    double vbFWL_AMT1 = 0;
                    double vbFWL_AMT2 = 0;
                    double vbFWL_VARIANCES = 0;

                    double vbPMBS_AMT1 = 0;
                    double vbPMBS_AMT2 = 0;
                    double vbPMBS_VARIANCES = 0;

                    double vbSDF_AMT1 = 0;
                    double vbSDF_AMT2 = 0;
                    double vbSDF_VARIANCES = 0;

                    // Select matches on the trimmed EMPNO and the exact PAYCODE. When several rows
                    // match, only the first one is read.
                    DataRow[] drArray3 = tempTable.Select("EMPNO = '" + dtEmp.Rows[i]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'CPFEMPE'");
                    if(drArray3.Length == 0)
                    {
                        row = tempTable.NewRow();
                        row["EMPNO"] = dtEmp.Rows[i]["EMPNO"].ToString().Trim();
                        row["EMP_NAME"] = dtEmp.Rows[i]["EMP_NAME"].ToString().Trim();
                        row["PAYCODE"] = "CPFEMPE";
                        row["CODEDESCR"] = "Employee CPF";
                        row["INTSORT"] = 112;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow rowEmpNo = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            row["COSTCODE"] = rowEmpNo["COST_CENTRE_CODE"].ToString().Trim();
                            row["COSTNAME"] = rowEmpNo["COST_CENTRE_NAME"].ToString().Trim();
                            row["CATEGORY"] = rowEmpNo["CATEGORY_CODE"].ToString().Trim();

                            if (!string.IsNullOrEmpty(rowEmpNo["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime dtHired = Convert.ToDateTime(rowEmpNo["HIRED_DATE"].ToString().Trim());
                                row["HIRED_DATE"] = dtHired.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(rowEmpNo["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime dtResign = Convert.ToDateTime(rowEmpNo["TERMINATION_DATE"].ToString().Trim());
                                row["RESIGN_DATE"] = dtResign.ToString("dd/MM/yyyy");
                            }
                        }

                        row["AMOUNT1"] = 0;
                        row["AMOUNT2"] = 0;
                        row["VARIANCES"] = 0;

                        tempTable.Rows.Add(row);
                    }
                    else
                    {
                        vbEPFE_AMT1 = Convert.ToDouble(drArray3[0][9].ToString().Trim());
                        if (vbEPFE_AMT1 < 0)
                        {
                            vbEPFE_AMT1 *= -1;
                        }
                        vbEPFE_AMT2 = Convert.ToDouble(drArray3[0][10].ToString().Trim());
                        if (vbEPFE_AMT2 < 0)
                        {
                            vbEPFE_AMT2 *= -1;
                        }
                        vbEPFE_VARIANCES = Convert.ToDouble(drArray3[0][11].ToString().Trim());
                        if (vbEPFE_VARIANCES < 0)
                        {
                            vbEPFE_VARIANCES *= -1;
                        }
                    }

                    drArray3 = tempTable.Select("EMPNO = '" + dtEmp.Rows[i]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'CPFEMPER'");
                    if (drArray3.Length == 0)
                    {
                        row = tempTable.NewRow();
                        row["EMPNO"] = dtEmp.Rows[i]["EMPNO"].ToString().Trim();
                        row["EMP_NAME"] = dtEmp.Rows[i]["EMP_NAME"].ToString().Trim();
                        // The placeholder for a missing CPFEMPER row is stored with PAYCODE EPF_R
                        // and the Employer CPF description.
                        row["PAYCODE"] = "EPF_R";
                        row["CODEDESCR"] = "Employer CPF";
                        row["INTSORT"] = 121;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow rowEmpNo = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            row["COSTCODE"] = rowEmpNo["COST_CENTRE_CODE"].ToString().Trim();
                            row["COSTNAME"] = rowEmpNo["COST_CENTRE_NAME"].ToString().Trim();
                            row["CATEGORY"] = rowEmpNo["CATEGORY_CODE"].ToString().Trim();

                            if (!string.IsNullOrEmpty(rowEmpNo["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime dtHired = Convert.ToDateTime(rowEmpNo["HIRED_DATE"].ToString().Trim());
                                row["HIRED_DATE"] = dtHired.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(rowEmpNo["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime dtResign = Convert.ToDateTime(rowEmpNo["TERMINATION_DATE"].ToString().Trim());
                                row["RESIGN_DATE"] = dtResign.ToString("dd/MM/yyyy");
                            }
                        }

                        row["AMOUNT1"] = 0;
                        row["AMOUNT2"] = 0;
                        row["VARIANCES"] = 0;

                        tempTable.Rows.Add(row);
                    }
                    else
                    {
                        vbEPFER_AMT1 = Convert.ToDouble(drArray3[0][9].ToString().Trim());
                        if (vbEPFER_AMT1 < 0)
                        {
                            vbEPFER_AMT1 *= -1;
                        }
                        vbEPFER_AMT2 = Convert.ToDouble(drArray3[0][10].ToString().Trim());
                        if (vbEPFER_AMT2 < 0)
                        {
                            vbEPFER_AMT2 *= -1;
                        }
                        vbEPFER_VARIANCES = Convert.ToDouble(drArray3[0][11].ToString().Trim());
                        if (vbEPFER_VARIANCES < 0)
                        {
                            vbEPFER_VARIANCES *= -1;
                        }
                    }

                    drArray3 = tempTable.Select("EMPNO = '" + dtEmp.Rows[i]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'FWL'");
                    if (drArray3.Length == 0)
                    {
                        row = tempTable.NewRow();
                        row["EMPNO"] = dtEmp.Rows[i]["EMPNO"].ToString().Trim();
                        row["EMP_NAME"] = dtEmp.Rows[i]["EMP_NAME"].ToString().Trim();
                        row["PAYCODE"] = "FWL";
                        row["CODEDESCR"] = "FWL";
                        row["INTSORT"] = 122;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow rowEmpNo = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            row["COSTCODE"] = rowEmpNo["COST_CENTRE_CODE"].ToString().Trim();
                            row["COSTNAME"] = rowEmpNo["COST_CENTRE_NAME"].ToString().Trim();
                            row["CATEGORY"] = rowEmpNo["CATEGORY_CODE"].ToString().Trim();

                            if (!string.IsNullOrEmpty(rowEmpNo["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime dtHired = Convert.ToDateTime(rowEmpNo["HIRED_DATE"].ToString().Trim());
                                row["HIRED_DATE"] = dtHired.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(rowEmpNo["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime dtResign = Convert.ToDateTime(rowEmpNo["TERMINATION_DATE"].ToString().Trim());
                                row["RESIGN_DATE"] = dtResign.ToString("dd/MM/yyyy");
                            }
                        }

                        row["AMOUNT1"] = 0;
                        row["AMOUNT2"] = 0;
                        row["VARIANCES"] = 0;

                        tempTable.Rows.Add(row);
                    }
                    else
                    {
                        vbFWL_AMT1 = Convert.ToDouble(drArray3[0][9].ToString().Trim());
                        if (vbFWL_AMT1 < 0)
                        {
                            vbFWL_AMT1 *= -1;
                        }
                        vbFWL_AMT1 = Convert.ToDouble(drArray3[0][10].ToString().Trim());
                        if (vbFWL_AMT2 < 0)
                        {
                            vbFWL_AMT2 *= -1;
                        }
                        vbFWL_VARIANCES = Convert.ToDouble(drArray3[0][11].ToString().Trim());
                        if (vbFWL_VARIANCES < 0)
                        {
                            vbFWL_VARIANCES *= -1;
                        }
                    }
                    

                    // The ANLV_BAL placeholder takes the PMBS description, the same one the first
                    // loop gives an existing ANLV_BAL row.
                    drArray3 = tempTable.Select("EMPNO = '" + dtEmp.Rows[i]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'ANLV_BAL'");
                    if (drArray3.Length == 0)
                    {
                        row = tempTable.NewRow();
                        row["EMPNO"] = dtEmp.Rows[i]["EMPNO"].ToString().Trim();
                        row["EMP_NAME"] = dtEmp.Rows[i]["EMP_NAME"].ToString().Trim();
                        row["PAYCODE"] = "ANLV_BAL";
                        row["CODEDESCR"] = "PMBS";
                        row["INTSORT"] = 123;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow rowEmpNo = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            row["COSTCODE"] = rowEmpNo["COST_CENTRE_CODE"].ToString().Trim();
                            row["COSTNAME"] = rowEmpNo["COST_CENTRE_NAME"].ToString().Trim();
                            row["CATEGORY"] = rowEmpNo["CATEGORY_CODE"].ToString().Trim();

                            if (!string.IsNullOrEmpty(rowEmpNo["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime dtHired = Convert.ToDateTime(rowEmpNo["HIRED_DATE"].ToString().Trim());
                                row["HIRED_DATE"] = dtHired.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(rowEmpNo["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime dtResign = Convert.ToDateTime(rowEmpNo["TERMINATION_DATE"].ToString().Trim());
                                row["RESIGN_DATE"] = dtResign.ToString("dd/MM/yyyy");
                            }
                        }

                        row["AMOUNT1"] = 0;
                        row["AMOUNT2"] = 0;
                        row["VARIANCES"] = 0;

                        tempTable.Rows.Add(row);
                    }
                    else
                    {
                        vbPMBS_AMT1 = Convert.ToDouble(drArray3[0][9].ToString().Trim());
                        if (vbPMBS_AMT1 < 0)
                        {
                            vbPMBS_AMT1 *= -1;
                        }
                        vbPMBS_AMT2 = Convert.ToDouble(drArray3[0][10].ToString().Trim());
                        if (vbPMBS_AMT2 < 0)
                        {
                            vbPMBS_AMT2 *= -1;
                        }
                        vbPMBS_VARIANCES = Convert.ToDouble(drArray3[0][11].ToString().Trim());
                        if (vbPMBS_VARIANCES < 0)
                        {
                            vbPMBS_VARIANCES *= -1;
                        }
                    }
                    

                    // The SDF placeholder is described as SDF. An existing SDF row carries the
                    // Employer SDF description from the first loop instead.
                    drArray3 = tempTable.Select("EMPNO = '" + dtEmp.Rows[i]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'SDF'");
                    if(drArray3.Length == 0)
                    {
                        row = tempTable.NewRow();
                        row["EMPNO"] = dtEmp.Rows[i]["EMPNO"].ToString().Trim();
                        row["EMP_NAME"] = dtEmp.Rows[i]["EMP_NAME"].ToString().Trim();
                        row["PAYCODE"] = "SDF";
                        row["CODEDESCR"] = "SDF";
                        row["INTSORT"] = 124;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow rowEmpNo = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            row["COSTCODE"] = rowEmpNo["COST_CENTRE_CODE"].ToString().Trim();
                            row["COSTNAME"] = rowEmpNo["COST_CENTRE_NAME"].ToString().Trim();
                            row["CATEGORY"] = rowEmpNo["CATEGORY_CODE"].ToString().Trim();

                            if (!string.IsNullOrEmpty(rowEmpNo["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime dtHired = Convert.ToDateTime(rowEmpNo["HIRED_DATE"].ToString().Trim());
                                row["HIRED_DATE"] = dtHired.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(rowEmpNo["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime dtResign = Convert.ToDateTime(rowEmpNo["TERMINATION_DATE"].ToString().Trim());
                                row["RESIGN_DATE"] = dtResign.ToString("dd/MM/yyyy");
                            }
                        }

                        row["AMOUNT1"] = 0;
                        row["AMOUNT2"] = 0;
                        row["VARIANCES"] = 0;

                        tempTable.Rows.Add(row);
                    }
                    else
                    {
                        vbSDF_AMT1 = Convert.ToDouble(drArray3[0][9].ToString().Trim());
                        if (vbSDF_AMT1 < 0)
                        {
                            vbSDF_AMT1 *= -1;
                        }
                        vbSDF_AMT2 = Convert.ToDouble(drArray3[0][10].ToString().Trim());
                        if (vbSDF_AMT2 < 0)
                        {
                            vbSDF_AMT2 *= -1;
                        }
                        vbSDF_VARIANCES = Convert.ToDouble(drArray3[0][11].ToString().Trim());
                        if (vbSDF_VARIANCES < 0)
                        {
                            vbSDF_VARIANCES *= -1;
                        }
                    }

                    // A TOTAL_CPF row is added only when none came from TRXTABLE, and an existing
                    // one is kept as it is. Its values are the sums of the CPFEMPE and CPFEMPER
                    // absolute values gathered above. Trace: AMOUNT1 values of -200 and 170 give
                    // 200 + 170 = 370.
                    drArray3 = tempTable.Select("EMPNO = '" + dtEmp.Rows[i]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'TOTAL_CPF'");
                    if (drArray3.Length == 0)
                    {
                        row = tempTable.NewRow();
                        row["EMPNO"] = dtEmp.Rows[i]["EMPNO"].ToString().Trim();
                        row["EMP_NAME"] = dtEmp.Rows[i]["EMP_NAME"].ToString().Trim();
                        row["PAYCODE"] = "TOTAL_CPF";
                        row["CODEDESCR"] = "Total CPF";
                        row["INTSORT"] = 132;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow rowEmpNo = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            row["COSTCODE"] = rowEmpNo["COST_CENTRE_CODE"].ToString().Trim();
                            row["COSTNAME"] = rowEmpNo["COST_CENTRE_NAME"].ToString().Trim();
                            row["CATEGORY"] = rowEmpNo["CATEGORY_CODE"].ToString().Trim();

                            if (!string.IsNullOrEmpty(rowEmpNo["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime dtHired = Convert.ToDateTime(rowEmpNo["HIRED_DATE"].ToString().Trim());
                                row["HIRED_DATE"] = dtHired.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(rowEmpNo["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime dtResign = Convert.ToDateTime(rowEmpNo["TERMINATION_DATE"].ToString().Trim());
                                row["RESIGN_DATE"] = dtResign.ToString("dd/MM/yyyy");
                            }
                        }

                        row["AMOUNT1"] = Math.Round((vbEPFE_AMT1 + vbEPFER_AMT1), 2);
                        row["AMOUNT2"] = Math.Round((vbEPFE_AMT2 + vbEPFER_AMT2), 2);
                        row["VARIANCES"] = Math.Round((vbEPFE_VARIANCES + vbEPFER_VARIANCES), 2);

                        tempTable.Rows.Add(row);
                    }

                    drArray3 = tempTable.Select("EMPNO = '" + dtEmp.Rows[i]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'SDF'");
                    if (drArray3.Length == 0)
                    {
                        row = tempTable.NewRow();
                        row["EMPNO"] = dtEmp.Rows[i]["EMPNO"].ToString().Trim();
                        row["EMP_NAME"] = dtEmp.Rows[i]["EMP_NAME"].ToString().Trim();
                        row["PAYCODE"] = "SDF";
                        row["CODEDESCR"] = "Total SDF";
                        row["INTSORT"] = 132;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow rowEmpNo = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            row["COSTCODE"] = rowEmpNo["COST_CENTRE_CODE"].ToString().Trim();
                            row["COSTNAME"] = rowEmpNo["COST_CENTRE_NAME"].ToString().Trim();
                            row["CATEGORY"] = rowEmpNo["CATEGORY_CODE"].ToString().Trim();

                            if (!string.IsNullOrEmpty(rowEmpNo["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime dtHired = Convert.ToDateTime(rowEmpNo["HIRED_DATE"].ToString().Trim());
                                row["HIRED_DATE"] = dtHired.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(rowEmpNo["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime dtResign = Convert.ToDateTime(rowEmpNo["TERMINATION_DATE"].ToString().Trim());
                                row["RESIGN_DATE"] = dtResign.ToString("dd/MM/yyyy");
                            }
                        }

                        row["AMOUNT1"] = Math.Round(vbSDF_AMT1, 2);
                        row["AMOUNT2"] = Math.Round(vbSDF_AMT2, 2);
                        row["VARIANCES"] = Math.Round(vbSDF_VARIANCES, 2);

                        tempTable.Rows.Add(row);
                    }
                    else
                    {
                        // Adds another row with PAYCODE SDF and the Total SDF description. It
                        // copies AMOUNT1, AMOUNT2 and VARIANCES from the first SDF row found,
                        // keeping their signs and rounding to two decimals; when that row is a
                        // zero placeholder, all three are 0.
                        row = tempTable.NewRow();
                        row["EMPNO"] = dtEmp.Rows[i]["EMPNO"].ToString().Trim();
                        row["EMP_NAME"] = dtEmp.Rows[i]["EMP_NAME"].ToString().Trim();
                        row["PAYCODE"] = "SDF";
                        row["CODEDESCR"] = "Total SDF";
                        row["INTSORT"] = 132;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow rowEmpNo = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            row["COSTCODE"] = rowEmpNo["COST_CENTRE_CODE"].ToString().Trim();
                            row["COSTNAME"] = rowEmpNo["COST_CENTRE_NAME"].ToString().Trim();
                            row["CATEGORY"] = rowEmpNo["CATEGORY_CODE"].ToString().Trim();

                            if (!string.IsNullOrEmpty(rowEmpNo["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime dtHired = Convert.ToDateTime(rowEmpNo["HIRED_DATE"].ToString().Trim());
                                row["HIRED_DATE"] = dtHired.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(rowEmpNo["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime dtResign = Convert.ToDateTime(rowEmpNo["TERMINATION_DATE"].ToString().Trim());
                                row["RESIGN_DATE"] = dtResign.ToString("dd/MM/yyyy");
                            }
                        }

                        vbSDF_AMT1 = Convert.ToDouble(drArray3[0][9].ToString().Trim());
                        vbSDF_AMT2 = Convert.ToDouble(drArray3[0][10].ToString().Trim());
                        vbSDF_VARIANCES = Convert.ToDouble(drArray3[0][11].ToString().Trim());                        
                        row["AMOUNT1"] = Math.Round(vbSDF_AMT1, 2);
                        row["AMOUNT2"] = Math.Round(vbSDF_AMT2, 2);
                        row["VARIANCES"] = Math.Round(vbSDF_VARIANCES, 2);

                        tempTable.Rows.Add(row);
                    }
                }

                // Final order is by hire date, then employee number, then description text;
                // INTSORT is not part of this sort. The sorted copy is named TRXTABLEMY and added
                // to DbConn.dbDataSet, so CreateReport passes it to FlexCel with the other tables.
                DataView dvMy = tempTable.DefaultView;
                dvMy.Sort = "HIRED_DATE, EMPNO, CODEDESCR";
                tempTable = dvMy.ToTable();
                tempTable.TableName = "TRXTABLEMY";

                DbConn.dbDataSet.Tables.Add(tempTable);

                return DbConn.dbDataSet;
            }
            else
            {
                // With no TRXTABLE rows, no TRXTABLEMY table is added and the caller gets null.
                return null;
            }
        }
    }
}
