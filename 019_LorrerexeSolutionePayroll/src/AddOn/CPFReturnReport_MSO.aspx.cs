/*
 * Builds the CPF MSO (or PMBS) return report for a chosen pay period and CPF account. It sends the
 * report to the browser as a PDF or XLSX download, or stores the choices in session and redirects
 * to CPFReturn_Flexcel.aspx. On the first visit Page_Load fills the account and period lists; on
 * every request it parses the selected period into month and year. Each export handler opens the
 * database, runs GenerateEmpStatus to derive the CPF reference and company code, then calls
 * ExportReport, which calls CreateReport. CreateReport runs checkESERVError and then LoadData
 * before filling a FlexCel template. Instance fields such as sPeriod, sCpfReference, sCompanyCode
 * and the AC/RE/NH counts are written by earlier steps and read by later ones, so this call order
 * must be kept. The exclude-FWL checkbox is saved in the chkFwlCookies cookie for a year and
 * restored on the first load.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Threading;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Adapter;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using System.Text;
using System.Xml.Serialization;
using System.IO.Compression;
using Lorrerex.eSolution.ePayroll.StatutoryCodeService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.ReportService;
using FlexCel.Report;
using FlexCel.Render;
using FlexCelCore = FlexCel.Core;
using FlexCelXls = FlexCel.XlsAdapter;
using FlexCelPdf = FlexCel.Pdf;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// OpenDB, CloseDB, DbConn, MsgBoxPayroll and GetAccessToken are inherited members of
    /// EPayrollBasePage. DbConn's dataset is the shared store that the adapters fill and the report
    /// reads.
    /// </summary>
    public class CPFReturnReport_MSO : EPayrollBasePage
    {
        /// <summary>
        /// A new client is created on each call to BindDropdownlistAcc, so this field holds nothing
        /// between requests.
        /// </summary>
        private StatutoryCodeBALClient statutorycodeBAL;
        /// <summary>
        /// ASP.NET creates a new page instance for each request, so this field is set only on the
        /// first load and in btnCloseSelection_Click; on other postbacks it stays null.
        /// BindDropdownlistAcc passes it to the service, so it must be assigned before
        /// PageLoadFunction runs.
        /// </summary>
        private Query query;

        #region Controls

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Button btnCloseSelection;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected System.Web.UI.WebControls.Button btnPDF;
        protected System.Web.UI.WebControls.Button btnExcel;
        protected System.Web.UI.WebControls.Panel Panel2;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected System.Web.UI.WebControls.Label lblMSOAccNo;
        protected System.Web.UI.WebControls.DropDownList ddlCpfAccount;
        protected System.Web.UI.WebControls.Button btnOpenSelection;
        protected System.Web.UI.WebControls.DropDownList ddlSortedBy;
        protected System.Web.UI.WebControls.Label lblInterestFWLevy;
        protected System.Web.UI.WebControls.TextBox txtInterestFWLevy;
        protected System.Web.UI.WebControls.Label lblInterestCPFContribution;
        protected System.Web.UI.WebControls.TextBox txtInterestCPFContribution;
        protected System.Web.UI.WebControls.Label lblAdditionalFWL;
        protected System.Web.UI.WebControls.TextBox txtAdditionalFWL;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.CheckBox chkExludeFWL;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidMediSaveScheme;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected System.Web.UI.WebControls.Panel pnlBlockUI;
        protected System.Web.UI.WebControls.Label Label3;

        #endregion

        #region Member Variables

        private CPFReturnReportAdapter adtCpfReturnRpt = new CPFReturnReportAdapter();
        private CompanyAdapter adtComp = new CompanyAdapter();
        private GlobalSetting_TORMENEX adtGlobTormenex = new GlobalSetting_TORMENEX();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        /// <summary>
        /// Row counts of the active, resigned and new-hire tables, set by LoadData. ExportReport
        /// reads their sum after CreateReport; while LoadData has not run they stay 0.
        /// </summary>
        private int AC = 0;
        private int RE = 0;
        private int NH = 0;

        /// <summary>
        /// Holds the selected period item's text, not its value, and is passed to the adapters as
        /// the period. It stays empty when Page_Load returns early for company "NONE".
        /// </summary>
        private string sPeriod = string.Empty;
        private string sCpfReference = string.Empty;
        private string sCompanyCode = string.Empty;
        string sCountry = string.Empty;
        string sCompany = string.Empty;
        string sIsTORMENEXApplication = string.Empty;
        string sYear = string.Empty;
        private string sIsHideWage = string.Empty;

        protected string sUserId = string.Empty;  
        protected string sMonthLong = string.Empty; 
        protected string sCpfLate = string.Empty;
        protected string sFwlLate = string.Empty;
        protected double dTotalSDF = 0;
        protected double dTotalSDF_WholeNum = 0;
        protected int iEmpCount = 0;
        protected int iFWLEmpCount = 0;
        /// <summary>
        /// Total number of employee rows whose TOTAL_CONTRIBUTION is zero across the three status
        /// tables; computed in LoadData.
        /// </summary>
        protected int zeroContrubutionCount = 0;        
        protected double dTotalFWL = 0;
        protected bool bIsFWL = false;

        /// <summary>
        /// Created for every request. The three button handlers fill its IsFWL value with "T" or
        /// "F" and append it to the response, and PageLoadFunction reads it back through
        /// Request.Cookies.
        /// </summary>
        HttpCookie mycookie = new HttpCookie("chkFwlCookies");

        #endregion

        /// <summary>
        /// Selects the output branch in ExportReport: PDF renders sheet 1 to A4, Excel saves the
        /// whole workbook as XLSX.
        /// </summary>
        public enum ReportFormat : int
        {
            Excel = 1,
            PDF = 2,
        }

        protected void Page_Load(object sender, EventArgs e)
        {            
            #region Preliminary Query Checking
            // clear session
            Session["period_selection"] = null;


            EPayrollToken objViewEPayrollToken = Session["EPayrollToken"] as EPayrollToken;
            LoginToken objLoginToken = Session["LoginToken"] as LoginToken;
            Session["QuerySelection"] = EPayrollSession.QueryCode; 
            btnOpenSelection.Visible = false;
            // The selection button and the selection dialog are enabled only when the session's
            // Customize_Company equals this exact literal text. A company code of "ALL" opens the
            // dialog without linking it to btnOpenSelection; any other code links it to that
            // button.
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                btnOpenSelection.Visible = true;
                if ((EPayrollToken)Session["EPayrollToken"] != null)
                    if (((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim().ToUpper() == "ALL")
                    {
                        JQueryDialogAppendIFrame("", "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, new Object[] { "T" });
                    }
                    else
                    {
                        JQueryDialogAppendIFrame(btnOpenSelection.ID, "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, new Object[] { "T" });
                    }
            }

            // populate combo box
            if (!IsPostBack)
            {
                // This block runs on the first load only. The labels and the hidden scheme value
                // set here, and the list contents bound by PageLoadFunction, carry over to
                // postbacks through the controls' state.
                InitializeCompenent();
                query = new Query();
                query.UQuery = ePayroll.Adapters.EMSGlobal.UserQuery();

                // PageLoadFunction reads this query when it binds the account list, so both UQuery
                // and XQuery are set before it is called.
                query.XQuery = EPayrollSession.XQuery;

                // At this point sCountry, sCompany and sIsTORMENEXApplication have not yet been
                // read from the token (that happens below). On the first load PageLoadFunction
                // therefore sees an empty sIsTORMENEXApplication and takes its else branch.
                PageLoadFunction();
            }

            #endregion

            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();

            //hide wage
            sIsHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // Users with the hide-wage flag are sent away before any period parsing or report
            // work. Response.Redirect with a single argument ends the current response.
            if (sIsHideWage == "Y")
            {
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }
            // query period, month and year
            int iMonth = ddlPeriod.SelectedValue.ToString().Trim().Substring(4, 2).ToInt();
            sMonthLong = Thread.CurrentThread.CurrentCulture.DateTimeFormat.GetMonthName(iMonth);
            sYear = ddlPeriod.SelectedValue.ToString().Trim().Substring(0, 4);

            // query company and country
            if (objViewEPayrollToken != null)
            {
                sCountry = objViewEPayrollToken.Country;
                sCompany = objViewEPayrollToken.SCompanyCode;
                sIsTORMENEXApplication = objViewEPayrollToken.Payroll_Custom_TORMENEX;
            }

            // With company "NONE" the database is closed and the method returns before sPeriod is
            // set, so later handlers see an empty period.
            if (sCompany == "NONE")
            {
                CloseDB();
                return;
            }
            


            // Page_Load runs before the postback event handlers, so GenerateEmpStatus and LoadData
            // already see the period chosen in this request.
            sPeriod = ddlPeriod.SelectedItem.Text;


            JqueryConfirmDialog(85);
        }

        #region Helper Method

        /// <summary>
        /// Reads the OEA_IRA column of the DEFAULT profile's PayPara1 row. A value of "3" switches
        /// the panel and label to PMBS wording; any other value gives MSO wording. If no row is
        /// found the markup defaults stay. CreateReport and ExportReport compare lblMSOAccNo.Text
        /// to "MSO A/C#" to choose the title and the download file names, so this wording drives
        /// those branches.
        /// </summary>
        private void InitializeCompenent()
        {
            Core.BaseAdapter objBaseAdapter = new Core.BaseAdapter();
            System.Data.DataTable objDT = objBaseAdapter.LoadPayPara1ByProfile("DEFAULT", "PayPara1");
            if (objDT != null && objDT.Rows.Count > 0)
            {
                string strCpfCheme = objDT.Rows[0]["OEA_IRA"].ToString().Trim();
                hidMediSaveScheme.Value = strCpfCheme;
                if (strCpfCheme == "3")
                {
                    Panel2.GroupingText = "CPF PMBS";
                    lblMSOAccNo.Text = "PMBS A/C#";
                }
                else
                {
                    Panel2.GroupingText = "CPF MSO";
                    lblMSOAccNo.Text = "MSO A/C#";

                }
            }
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Order matters here: the database is opened first, and GenerateEmpStatus sets
        /// sCpfReference and sCompanyCode before ExportReport reads them.
        /// </summary>
        protected void btnGeneratePDF_Click(object sender, EventArgs e)
        {

            Session["sortedby"] = ddlSortedBy.SelectedValue;
            OpenDB();
            GenerateEmpStatus();

            sCpfLate = txtInterestCPFContribution.Text;
            sFwlLate = txtInterestFWLevy.Text;

            bIsFWL = chkExludeFWL.Checked;

            if (chkExludeFWL.Checked)
            {
                mycookie.Values["IsFWL"] = "T";
            }
            else
            {
                mycookie.Values["IsFWL"] = "F";
            }

            // The checkbox state is kept for one year so PageLoadFunction can restore it on a
            // later first visit.
            mycookie.Expires = DateTime.Now.AddYears(1);
            Response.AppendCookie(mycookie);
            
            // ExportReport ends the response with Response.End when it writes a file; the finally
            // block still runs, so the database is closed on every path out of this handler.
            try
            {
                ExportReport(ReportFormat.PDF);
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// Same sequence as the PDF handler, except the workbook is saved as XLSX.
        /// </summary>
        protected void btnGenerateExcel_Click(object sender, EventArgs e)
        {

            Session["sortedby"] = ddlSortedBy.SelectedValue;
            OpenDB();
            GenerateEmpStatus();
                                  
            sCpfLate = txtInterestCPFContribution.Text;
            sFwlLate = txtInterestFWLevy.Text;

            bIsFWL = chkExludeFWL.Checked;

            if (chkExludeFWL.Checked)
            {
                mycookie.Values["IsFWL"] = "T";
            }
            else
            {
                mycookie.Values["IsFWL"] = "F";
            }

            mycookie.Expires = DateTime.Now.AddYears(1);
            Response.AppendCookie(mycookie);
            
            try
            {
                ExportReport(ReportFormat.Excel);
            }
            finally
            {
                CloseDB();
            }

        }

        /// <summary>
        /// Closes the database before redirecting and passes the interest amounts, CPF reference,
        /// period, FWL flag and sort order to CPFReturn_Flexcel.aspx through session. sCpfReference
        /// is stored only after GenerateEmpStatus has derived it.
        /// </summary>
        protected void btnReport_Click(object sender, EventArgs e)
        { 
            Session["sortedby"] = ddlSortedBy.SelectedValue;
            OpenDB();
            GenerateEmpStatus();
            CloseDB();

            Session["CPF_CLPI"] = txtInterestCPFContribution.Text;
            Session["FWL_LPI"] = txtInterestFWLevy.Text;
            Session["sCpfReference"] = sCpfReference;           
            Session["sPeriod"] = sPeriod;
            Session["IsFWL"] = chkExludeFWL.Checked;
            Session["sortedby"] = ddlSortedBy.SelectedValue;


            if (chkExludeFWL.Checked)
            {
                mycookie.Values["IsFWL"] = "T";
            }
            else
            {
                mycookie.Values["IsFWL"] = "F";
            }

            mycookie.Expires = DateTime.Now.AddYears(1);
            Response.AppendCookie(mycookie);

            string strOpenNewWin = "CPFReturn_Flexcel.aspx?";
            // The single-argument Response.Redirect ends this response, so nothing after it runs.
            Response.Redirect(strOpenNewWin);

        }

        /// <summary>
        /// Rebuilds the query after the selection dialog closes and runs PageLoadFunction again.
        /// This resets the three amount boxes to 0.00 and rebinds the account and period lists.
        /// Page_Load has already read the token fields, so the TORMENEX condition is applied here.
        /// </summary>
        protected void btnCloseSelection_Click(object sender, EventArgs e)
        {
            query = new Query();
            query.UQuery = ePayroll.Adapters.EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            PageLoadFunction();
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Lists the periods of the year taken from the first four characters of the login period,
        /// or of the current year when that period is null or shorter than four characters. The
        /// item whose value equals the whole trimmed login period is selected; if none matches, the
        /// list keeps its default first item.
        /// </summary>
        protected void PeriodDataBind()
        {
            string strPayrollPeriod = LoginSession.Period;
            List<string> list = new List<string>();

            Library library = new Library();
            if (strPayrollPeriod != null && strPayrollPeriod.Trim().Length >= 4)
                list = library.PeriodInAYear(Convert.ToInt32(strPayrollPeriod.Substring(0, 4)));
            else
                list = library.PeriodInAYear(DateTime.Now.Year);

            ddlPeriod.DataSource = list;
            ddlPeriod.DataBind();

            for (int i = 0; i < ddlPeriod.Items.Count; i++)
            {
                if (strPayrollPeriod != null && ddlPeriod.Items[i].Value == strPayrollPeriod.ToString().Trim())
                    ddlPeriod.SelectedIndex = i;
            }
        }

        /// <summary>
        /// Loads the accounts of type "MSOACCNO" for the session country, limited to the session
        /// company when the custom-company literal matches. With exactly one account no prompt is
        /// added, so that account is selected at once. With zero or several accounts, "-PLEASE
        /// SELECT-" with an empty value is put first; for example, 3 accounts give 4 items with the
        /// prompt selected.
        /// </summary>
        protected void BindDropdownlistAcc()
        {
            statutorycodeBAL = new StatutoryCodeBALClient();
                       
            List<Category> objList = new List<Category>();           
            Country objCountry = new Country();          
            objCountry.Code = EPayrollSession.Country;
            objCountry.Type = "MSOACCNO";

            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                objCountry.CompanySelect = EPayrollSession.sCompanyCode; 
            }
            AccessToken objToken = GetAccessToken();
            objList = statutorycodeBAL.LoadAllTransValueByCountry(objCountry, this.query, objToken);            
            if (objList.Count > 0)
            {
                ddlCpfAccount.DataSource = objList;
                ddlCpfAccount.DataBind();
            }
            else
            {
                ddlCpfAccount.DataSource = null;
                ddlCpfAccount.DataBind();
            }
            if (objList.Count > 1 || objList.Count == 0)
            {
                ddlCpfAccount.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
            
        }

        /// <summary>
        /// Resets the three amount boxes to 0.00, binds the account and period lists, and then sets
        /// the exclude-FWL checkbox from the cookie. The box stays as it was when the cookie holds
        /// an empty IsFWL value, is set on "T", is cleared for any other value, and is set when
        /// there is no cookie.
        /// </summary>
        protected void PageLoadFunction()
        {
            txtAdditionalFWL.Text = "0.00";
            txtInterestCPFContribution.Text = "0.00";
            txtInterestFWLevy.Text = "0.00";
            Session["sortedby"] = ddlSortedBy.SelectedValue;

            // For the TORMENEX application, accounts are only loaded once both country and company are
            // known from the token.
            if (sIsTORMENEXApplication == "1")
            {
                //If Payroll Country And Payroll Company Is Not Null
                if (!string.IsNullOrEmpty(sCountry) && !string.IsNullOrEmpty(sCompany))
                {
                    BindDropdownlistAcc();
                }
            }
            else
            {
                BindDropdownlistAcc();
            }


            PeriodDataBind();

            if (Request.Cookies["chkFwlCookies"] != null)
            {
                string CookiesValueForChkFwl = Request.Cookies["chkFwlCookies"].Values["IsFWL"];
                if (!string.IsNullOrEmpty(CookiesValueForChkFwl))
                {
                    if (CookiesValueForChkFwl == "T")
                    {
                        chkExludeFWL.Checked = true;
                    }
                    else
                    {
                        chkExludeFWL.Checked = false;
                    }
                }
            }
            else
            {
                chkExludeFWL.Checked = true;
            }
        }

        /// <summary>
        /// Loads the companies for sCountry into the dataset table "sTblCompName". On failure it
        /// shows the adapter's error and closes the database.
        /// </summary>
        private void GetCompanyByCountry()
        {
            DataTable objDT = null;

            bool blnRes = adtComp.GetCompanyByCountry(ref DbConn, "sTblCompName", sCountry);
            if (blnRes == false)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["sTblCompName"] != null)
                {
                    if (DbConn.dbDataSet.Tables["sTblCompName"].Rows.Count > 0)
                        objDT = DbConn.dbDataSet.Tables["sTblCompName"];
                }
            }
        }

        //Generate Attendance Status (Active, Resigned Or New Hired)
        private void GenerateEmpStatus()
        {
            
            //Generate Cpf Reference And Company Code
            sCpfReference = ddlCpfAccount.SelectedValue.ToString().Trim().Contains("[") ? ddlCpfAccount.SelectedValue.ToString().Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue.ToString();
            // The account entries may take the form "REF [CODE]". For "R01 [C9]", removing "]"
            // gives "R01 [C9"; splitting on "[" gives "R01" as the reference and "C9" as the
            // company code. Without a bracket the whole value is the reference and the session
            // company code is used. The empty prompt item gives an empty reference.
            sCompanyCode = ddlCpfAccount.SelectedItem.Text.Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : EPayrollSession.sCompanyCode;

            // Builds the employee status data for the period and reference under the "MSO" type.
            // On failure it reports the error and closes the database.
            bool blnRes = adtCpfReturnRpt.GenerateEmployeeStatus(ref DbConn, sPeriod, sCpfReference, "MSO");
            if (blnRes == false)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
        }

        /// <summary>
        /// Looks up the company profile for sCompanyCode, so it must be called after
        /// GenerateEmpStatus has set that field. It returns the trimmed COMPANY value of the first
        /// row, or an empty string when the adapter reports failure.
        /// </summary>
        protected string GetCompanyName()
        {
            bool blnRes = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, sCompanyCode, "CompanyTable");
            if (blnRes == false)
                return "";
            else
            {
                DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                return dr["COMPANY"].ToString().Trim();
            }

        }
       
        //write current datagrid to excel
        private FlexCelCore.ExcelFile CreateEmptyReport()
        {
            try
            {
                FlexCelXls.XlsFile objRpt = new FlexCelXls.XlsFile(true);
                string strFileName = "../upload/reportflex/CPFReturnReport_Template_Blank.xls";
                if (!string.IsNullOrEmpty(strFileName))
                {
                    objRpt.Open(MapPath(strFileName));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet objDataSet = new DataSet();
                        objDataSet = this.LoadData();
                        if (objDataSet != null)
                        {
                            fr.AddTable(objDataSet);
                            fr.SetValue("CompanyName", this.GetCompanyName());
                            fr.SetValue("Date", DateTime.Now.ToShortDateString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                            fr.SetValue("Years", sYear);
                            fr.SetValue("MonthName", sMonthLong.ToUpper());

                            fr.Run(objRpt);

                            return objRpt;
                        }
                        return null;
                    }
                }
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // If unsuccessful, gracefully handle the memory exception
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return null;
            }

        }
        

        //Load Data From DataTable
        private DataSet LoadData()
        {
            bool IsDBResult = false;
            string sCpfReference1 = ddlCpfAccount.SelectedValue.ToString().Trim().Contains("[") ? ddlCpfAccount.SelectedValue.ToString().Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue.ToString().Trim();
            string sCompanyCode1 = ddlCpfAccount.SelectedItem.Text.Trim().Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : EPayrollSession.sCompanyCode;

            Core.BaseAdapter objAdapter = new Core.BaseAdapter();
            string strEmployerCpfBy = objAdapter.LoadSetupParam("employer_cpf_by", "ePayroll");
            // With "COM" the adapter receives ("COM", company code), for example ("COM", "C9");
            // with any other setting it receives ("MSO", reference), for example ("MSO", "R01").
            string sCpfReferenceTemp = (strEmployerCpfBy == "COM") ? "COM" : "MSO";
            string strESNETCompanyCodeTemp = (strEmployerCpfBy == "COM") ? sCompanyCode1 : sCpfReference1;


            #region load data MSO
            IsDBResult = adtCpfReturnRpt.GetCPFReturn(ref DbConn, false, sCpfReferenceTemp, strESNETCompanyCodeTemp, "MSO", sPeriod);
            if (IsDBResult == false)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
            }
            #endregion

            #region Set grand total
            // These counts are read directly, so the three tables dtACTIVE_EMP, dtRESIGNED_EMP and
            // dtNEWHIRED_EMP must exist in the dataset after GetCPFReturn.
            AC = DbConn.dbDataSet.Tables["dtACTIVE_EMP"].Rows.Count;
            RE = DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Rows.Count;
            NH = DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"].Rows.Count;
            #endregion

            #region Count unwanted record

            DataView dvAC = new DataView(DbConn.dbDataSet.Tables["dtACTIVE_EMP"]);
            DataView dvRE = new DataView(DbConn.dbDataSet.Tables["dtRESIGNED_EMP"]);
            DataView dvNH = new DataView(DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"]);

            // A row filter on each table counts rows with a zero total. For example, 2 active, 1
            // resigned and 0 new-hire rows give zeroContrubutionCount = 3.
            dvAC.RowFilter = "TOTAL_CONTRIBUTION" + " = 0";
            zeroContrubutionCount = dvAC.Count;

            dvRE.RowFilter = "TOTAL_CONTRIBUTION" + " = 0";
            zeroContrubutionCount += dvRE.Count;

            dvNH.RowFilter = "TOTAL_CONTRIBUTION" + " = 0";
            zeroContrubutionCount += dvNH.Count;

            #endregion

            // The whole shared dataset is returned, so every table it holds is handed to
            // FlexCelReport.AddTable, not only the three status tables.
            return DbConn.dbDataSet;
        }
        private string GetGenerateName()
        {
           return "../upload/reportflex/CPFMSO_Template.xls";
        }

        
        //write current datagrid to excel
        private FlexCelCore.ExcelFile CreateReport()
        {
            try
            {
                FlexCelXls.XlsFile objRpt = new FlexCelXls.XlsFile(true);

                // checkESERVError returns false on every path, so this early return is not
                // reached. When error rows exist, that method has already written the error
                // workbook and called Response.End.
                if (checkESERVError(ref objRpt))
                {
                    return objRpt;
                }
                
                string strFileName = this.GetGenerateName();
                if (!string.IsNullOrEmpty(strFileName))
                {
                    objRpt.Open(MapPath(strFileName));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet objDataSet = new DataSet();
                        // LoadData must run before TotalCPFCount is set below, because it fills
                        // AC, RE and NH.
                        objDataSet = this.LoadData();
                        if (objDataSet != null)
                        {
                            fr.AddTable(objDataSet);
                            fr.SetValue("CompanyName", this.GetCompanyName());
                            fr.SetValue("Date", DateTime.Now.ToShortDateString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                            // For March 2024 with MSO wording the title reads "CPF MSO RETURN FOR
                            // THE MONTH OF MARCH 2024 - PORTRAIT FORMAT"; with PMBS wording "MSO"
                            // becomes "PMBS".
                            fr.SetValue("Title", ((lblMSOAccNo.Text == "MSO A/C#" ? "CPF MSO RETURN FOR THE MONTH OF " : "CPF PMBS RETURN FOR THE MONTH OF ")) + sMonthLong.ToUpper() + " " + sYear + " - PORTRAIT FORMAT");
                            // Page_Load copies the query code into this session key on every
                            // request; an empty or whitespace value is shown as "ALL".
                            fr.SetValue("QuerySelection", !string.IsNullOrEmpty(Session["QuerySelection"].ToString().Trim()) ? Session["QuerySelection"].ToString().Trim() : "ALL");
                            // Shows the part of the account text before "[" followed by the
                            // company name in brackets, for example "R01 (company name)"; text
                            // without a bracket is used whole.
                            fr.SetValue("EmpRef_ComCode", ((ddlCpfAccount.SelectedItem.Text.Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedItem.Text) + " (" + GetCompanyName() + ")"));
                            fr.SetValue("MonthName", sMonthLong.ToUpper());
                            fr.SetValue("Years", sYear);

                            //total count (MSO) = Active employee + Resigned employee + New Hire employee
                            fr.SetValue("TotalCPFCount", (AC + RE + NH).ToString());                            
                            fr.Run(objRpt);

                            return objRpt;
                        }
                        return null;
                    }
                }
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // If unsuccessful, gracefully handle the memory exception
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Asks the report service for ESERV errors in the current period, limited to
        /// sCpfReference. When the "Result" table has rows, it fills the GL error-log template,
        /// autofits the rows and saves the workbook as XLSX. It then writes that as the attachment
        /// CPFErrorLog.xlsx and ends the response. Otherwise it writes nothing and returns false.
        /// </summary>
        public bool checkESERVError(ref FlexCelXls.XlsFile Result)
        { 
            AccessToken objToken = GetAccessToken();
            Period objPeriod = new Period();
            objPeriod.Value = sPeriod;

            Query objQuery = new Query();
            objQuery.XQuery = EPayrollSession.XQuery;
            objQuery.UQuery = ePayroll.Adapters.EMSGlobal.UserQuery();
            objQuery.WQuery = ePayroll.Adapters.ReportEngine.HideWage();

            ReportUtility objRU = new ReportUtility();
            // Single quotes in the reference are doubled before being placed in the SQL condition,
            // so "O'B" becomes "O''B". A null reference is treated as empty.
            objRU.Condition = "AND CPFREFERENCE='" + (sCpfReference ?? string.Empty).Replace("'", "''") + "'";
            
            ReportBALClient reportBAL = new ReportBALClient();
            DataSet objDataSet = new DataSet();
            objDataSet = reportBAL.CheckESERV(objPeriod, objRU, objQuery, objToken);
            if (objDataSet.Tables["Result"].Rows.Count > 0 )
            {
                Result.Open(MapPath(@"../GL/Template/GLErrorLogReport.xls"));
                using (FlexCelReport fr = new FlexCelReport())
                {
                    fr.AddTable(objDataSet);
                    fr.SetValue("CompanyName", this.GetCompanyName());
                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                    fr.SetValue("UserId", sUserId);

                    fr.Run(Result);
                    using (MemoryStream excel2013 = new MemoryStream())
                    {

                        #region load data

                        Result.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        Result.Save(excel2013, FlexCelCore.TFileFormats.Xlsx);

                        //write the report to response
                        excel2013.Position = 0;
                        Response.Clear();
                        // The value of the hidden TokenValue field is sent back in a
                        // fileDownloadToken cookie together with the file.
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.ContentType = "application/ms-excel";
                        Response.AddHeader("Content-Disposition", "attachment; filename=CPFErrorLog.xlsx");
                        Response.AddHeader("Content-Length", excel2013.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.BinaryWrite(excel2013.ToArray());
                        Response.Flush();
                        Response.End();
                        #endregion
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// CreateReport runs before the empty check because the AC, RE and NH counts are filled
        /// only inside LoadData. If CreateReport failed before LoadData ran, the counts are still 0
        /// and the no-data warning appears.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            FlexCelCore.ExcelFile Excel = this.CreateReport();
           
            // A warning is shown and nothing is downloaded when all three status tables are empty,
            // even though a workbook may have been built.
            if ((AC + RE + NH) == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "No MSO data for period " + sMonthLong.ToUpper());
                return;
            }
            

            if (Excel != null)
            {
                using (MemoryStream mem = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            {
                                // Exports sheet 1 on A4 with standard fonts replaced. Rows are
                                // autofitted with a 0.9 factor before the sheet is rendered.
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    FlexCelCore.TPaperSize iPS = FlexCelCore.TPaperSize.A4;
                                    pdf.PageSize = new FlexCelCore.TPaperDimensions(iPS);
                                    pdf.FontMapping = FlexCelPdf.TFontMapping.ReplaceStandardFonts;
                                    //**select sheet 1 
                                    Excel.ActiveSheet = 1;
                                    pdf.Workbook = Excel;
                                    pdf.BeginExport(mem);
                                    pdf.PageSize = new FlexCelCore.TPaperDimensions(iPS);
                                    // ".9" is parsed with the invariant culture so it means 0.9
                                    // even where the current culture uses a comma as the decimal
                                    // separator.
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9", System.Globalization.CultureInfo.InvariantCulture));
                                    pdf.ExportSheet();
                                    pdf.EndExport();                                    

                                    //write the report to response
                                    mem.Position = 0;
                                    Response.Clear();
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.ContentType = "application/pdf";
                                    // The download name follows the label wording set in
                                    // InitializeCompenent: CPFMSO.pdf for MSO, CPFPMBS.pdf
                                    // otherwise.
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + (lblMSOAccNo.Text == "MSO A/C#" ? "CPFMSO.pdf" : "CPFPMBS.pdf"));
                                    Response.AddHeader("Content-Length", mem.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.BinaryWrite(mem.ToArray());
                                    Response.Flush();
                                    Response.End();
                                }
                                break;
                            }
                        case ReportFormat.Excel:
                            {
                                // The workbook is saved as XLSX whatever the template's own
                                // format, so the file name below also uses .xlsx.
                                Excel.AutofitRowsOnWorkbook(true, true, float.Parse("1"));                                
                                Excel.Save(mem, FlexCelCore.TFileFormats.Xlsx);
                                
                                //write the report to response
                                mem.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.ContentType = "application/ms-excel";
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + (lblMSOAccNo.Text == "MSO A/C#" ? "CPFMSO.xlsx" : "CPFPMBS.xlsx"));
                                Response.AddHeader("Content-Length", mem.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.BinaryWrite(mem.ToArray());
                                Response.Flush();
                                Response.End();

                                break;
                            }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Adds up each row's HASH_FUN_AC value as a 64-bit integer, separately for the active,
        /// resigned and new-hire tables. A table that is missing or has no rows leaves its total at
        /// 0.
        /// </summary>
        protected void GetTotalHasing()
        {
            DataTable dtAC = new DataTable();
            DataTable dtRE = new DataTable();
            DataTable dtNH = new DataTable();
            long strACHashTotal = 0;
            long strREHashTotal = 0;
            long strNHHashTotal = 0;
            if (DbConn.dbDataSet.Tables["dtACTIVE_EMP"] != null)
            {
                if (DbConn.dbDataSet.Tables["dtACTIVE_EMP"].Rows.Count > 0)
                {
                    dtAC = DbConn.dbDataSet.Tables["dtACTIVE_EMP"];
                    foreach (DataRow tr in dtAC.Rows)
                    {
                        if (tr["HASH_FUN_AC"] != null)
                            strACHashTotal += Convert.ToInt64(tr["HASH_FUN_AC"]);
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["dtRESIGNED_EMP"] != null)
            {
                if (DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Rows.Count > 0)
                {
                    dtRE = DbConn.dbDataSet.Tables["dtRESIGNED_EMP"];
                    foreach (DataRow tr in dtRE.Rows)
                    {
                        if (tr["HASH_FUN_AC"] != null)
                            strREHashTotal += Convert.ToInt64(tr["HASH_FUN_AC"]);
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"] != null)
            {
                if (DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"].Rows.Count > 0)
                {
                    dtNH = DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"];
                    foreach (DataRow tr in dtNH.Rows)
                    {
                        if (tr["HASH_FUN_AC"] != null)
                            strNHHashTotal += Convert.ToInt64(tr["HASH_FUN_AC"]);
                    }
                }
            }
        }
    }
}
