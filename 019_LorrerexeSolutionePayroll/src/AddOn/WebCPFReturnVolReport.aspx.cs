/*
 * Builds the voluntary CPF return report as a downloadable Excel or PDF file from the period, CPF
 * account and layout chosen on the page. On first load, Page_Load fills the drop-downs and
 * restores the FWL checkbox from a cookie. On every request it derives the period text, month
 * name, year and the Type/selection pair from the current drop-down values. An export click opens
 * the database, runs PrepareValue to copy the inputs into fields and save the checkbox cookie,
 * then calls ExportReport, which asks CreateReport for a filled FlexCel workbook and streams it.
 * The loaders leave row counts in fields that CreateReport and ExportReport read afterwards, so
 * loading must come before those reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.Report;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.StatutoryCodeService;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebCPFReturnVolReport : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Service client for statutory codes; BindDropdownlistAcc replaces it with a new instance
        /// on each call.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient statutorycodeBAL = new Lorrerex.eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient();

        private StatutoryBALClient statutoryBAL;
        /// <summary>
        /// Built on every request in Page_Load before any binding, because BindDropdownlistAcc
        /// passes it to the service call.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.Query query;

        string sPeriod = string.Empty;
        string sCpfReference = string.Empty;
        string strCompany = string.Empty;
        string sCountry = string.Empty;
        string sCompany = string.Empty;
        protected string sUserId = string.Empty;
        /// <summary>
        /// Raw text of the two interest inputs, copied in PrepareValue and turned into integers
        /// with ToInt only for the portrait template.
        /// </summary>
        protected string sMonthLong = string.Empty, sCpfLate = string.Empty, sFwlLate = string.Empty;
        /// <summary>
        /// Passed to the portrait template as the named values TotalSDF and TotalSDF_WholeNum.
        /// </summary>
        protected double dTotalSDF = 0.00, dTotalSDF_WholeNum = 0.00;
        protected int iEmpCount = 0, iFWLEmpCount = 0;
        protected double dTotalFWL = 0.00;
        protected bool bIsFWL = false;
        private string sYear = string.Empty;
        /// <summary>
        /// Rows across the active, resigned and new-hire tables whose TOTAL_CONTRIBUTION is 0,
        /// counted by LoadData for the portrait template.
        /// </summary>
        protected int zeroContrubutionCount = 0;
        /// <summary>
        /// Row counts of the active, resigned and new-hire tables, set only by LoadData;
        /// ExportReport sums them to decide whether a portrait report has data.
        /// </summary>
        private int AC = 0, RE = 0, NH = 0; string sIsHideWage = "";

        /// <summary>
        /// Holds the FWL checkbox state under the key IsFWL; PrepareValue writes it, and Page_Load
        /// and btnOpenSelection_Click read it back by the same name.
        /// </summary>
        HttpCookie mycookie = new HttpCookie("chkVOLFwlCookies");
        private Lorrerex.eSolution.ePayroll.Adapter.CPFReturnReportAdapter adtCpfReturnRpt = new Lorrerex.eSolution.ePayroll.Adapter.CPFReturnReportAdapter();
        private Lorrerex.eSolution.ePayroll.Adapters.CompanyAdapter adtComp = new Lorrerex.eSolution.ePayroll.Adapters.CompanyAdapter();
        private Lorrerex.eSolution.ePayroll.Adapter.GlobalSetting_TORMENEX adtGlobTormenex = new Lorrerex.eSolution.ePayroll.Adapter.GlobalSetting_TORMENEX();
        private Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter adpCompanyname = new Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter();
        /// <summary>
        /// RefSelectedBy comes from the employer_cpf_by setup parameter; Page_Load sets Type to
        /// "COM" when it equals "COM" and to "VOL" otherwise, and picks selection to match. Both
        /// loaders receive this pair.
        /// </summary>
        string RefSelectedBy = string.Empty;
        string Type = string.Empty;
        string selection = string.Empty;

        /// <summary>
        /// ExportReport handles PDF in its own branch; Excel and any other value go to the xlsx
        /// branch.
        /// </summary>
        public enum ReportFormat : int
        {
            Excel = 1,
            PDF = 2,
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect with a single argument ends the request, so nothing below runs
            // when the flag is "Y".
            string sIsHideWage = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

            if (sIsHideWage == "Y")
            {
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }

            Session["period_selection"] = null;

            Lorrerex.eSolution.ePayroll.EPayrollToken tk = Session["EPayrollToken"] as Lorrerex.eSolution.ePayroll.EPayrollToken;
            string TokenName = string.Empty;
            // CreateReport reads this session entry back and prints "ALL" when it is blank.
            Session["QuerySelection"] = EPayrollSession.QueryCode;
            sUserId = Lorrerex.eSolution.ePayroll.EPayrollSession.sUserId;


            if (!IsPostBack)
            {
                chkExcludeFWL.Checked = true;
                // Both items go in at index 0, so PORTRAIT, inserted last, ends up first and is
                // the default choice; the list reads PORTRAIT, LANDSCAPE.
                ddlFormat.Items.Insert(0, new ListItem("LANDSCAPE", "L"));
                ddlFormat.Items.Insert(0, new ListItem("PORTRAIT", "P"));

            }
            // The selection button shows only when Customize_Company equals this literal. The two
            // dialog calls differ only in their first argument: an empty id when the token's
            // company code is ALL, and the button's id otherwise.
            btnOpenSelection.Visible = false;
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {

                btnOpenSelection.Visible = true;
                if ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"] != null)
                {
                    if (((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim().ToUpper() == "ALL")
                    {
                        JQueryDialogAppendIFrame("", "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                    else
                    {
                        JQueryDialogAppendIFrame(btnOpenSelection.ID, "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");

                    }
                }
            }
            query = new Lorrerex.eSolution.ePayroll.BO.Query();
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            if (!IsPostBack)
            {

                BindDropdownlistAcc();
                PeriodDataBind();
                // A cookie value of "T" checks the box and any other non-empty value clears it. An
                // empty value keeps the checked default set above, and a missing cookie also
                // checks it.
                if (Request.Cookies["chkVOLFwlCookies"] != null)
                {
                    string VA = Request.Cookies["chkVOLFwlCookies"].Values["IsFWL"];

                    if (!string.IsNullOrEmpty(VA))
                    {
                        if (VA == "T")
                        {
                            chkExcludeFWL.Checked = true;

                        }
                        else
                        {
                            chkExcludeFWL.Checked = false;
                        }
                    }
                }
                else
                {
                    chkExcludeFWL.Checked = true;
                }
            }




            // The selected value supplies the year from its first four characters and the month
            // from the next two. For example, "202403" gives year "2024" and month 3, whose name
            // comes from the current culture (March under English). A value shorter than six
            // characters makes Substring throw.
            this.sPeriod = ddlPeriod.SelectedItem.Text;
            int current_month = ddlPeriod.SelectedValue.ToString().Trim().Substring(4, 2).ToInt();
            this.sMonthLong = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.GetMonthName(Convert.ToInt32(current_month));
            this.sYear = ddlPeriod.SelectedValue.ToString().Trim().Substring(0, 4);
            // For a value such as "REF1 [C01]", removing "]" and splitting on "[" gives "REF1 "
            // and "C01". connectSelect takes the trimmed first part, "REF1", and companySelection
            // takes the second part of the item text, "C01". Without a bracket, the whole value is
            // the reference and the company comes from the session.
            string connectSelect = ddlCpfAccount.SelectedValue.ToString().Trim().Contains("[") ? ddlCpfAccount.SelectedValue.ToString().Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue.ToString().Trim();
            string companySelection = ddlCpfAccount.SelectedItem.Text.Trim().Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : Lorrerex.eSolution.ePayroll.EPayrollSession.sCompanyCode;
            Lorrerex.eSolution.ePayroll.Core.BaseAdapter ad = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            RefSelectedBy = ad.LoadSetupParam("employer_cpf_by", "ePayroll");
            Type = (RefSelectedBy == "COM") ? "COM" : "VOL";
            selection = (RefSelectedBy == "COM") ? companySelection : connectSelect;

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Lists the periods of the login period's year, taken from its first four characters, or
        /// of the current year when the login period is null or shorter than four characters. It
        /// then selects the item whose value equals the trimmed login period; if none matches, the
        /// first item stays selected.
        /// </summary>
        protected void PeriodDataBind()
        {


            string sPeriod = Lorrerex.WebUtil.LoginSession.Period;
            List<string> periodList = new List<string>();
            Lorrerex.PayrollCore.Lib.Library library = new Lorrerex.PayrollCore.Lib.Library();

            if (sPeriod != null && sPeriod.Trim().Length >= 4)
                periodList = library.PeriodInAYear((Convert.ToInt32((sPeriod.Substring(0, 4)))));
            else
                periodList = library.PeriodInAYear(System.DateTime.Now.Year);

            ddlPeriod.DataSource = periodList;
            ddlPeriod.DataBind();

            for (int i = 0; i < (ddlPeriod.Items.Count); i++)
            {
                if (sPeriod != null && ddlPeriod.Items[i].Value == sPeriod.ToString().Trim()) ddlPeriod.SelectedIndex = i;
            }

        }

        /// <summary>
        /// Loads the accounts of type CPFVOLACC for the session country, filtering by company only
        /// when Customize_Company equals the literal.
        /// </summary>
        protected void BindDropdownlistAcc()
        {
            statutorycodeBAL = new Lorrerex.eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient();
            List<Lorrerex.eSolution.ePayroll.BO.Category> lstValueHD = new List<Lorrerex.eSolution.ePayroll.BO.Category>();
            Lorrerex.eSolution.ePayroll.BO.Country country = new Lorrerex.eSolution.ePayroll.BO.Country();
            country.Code = EPayrollSession.Country;
            country.Type = "CPFVOLACC";
            Lorrerex.eSolution.ePayroll.BO.AccessToken _ePayrollToken = GetAccessToken();

            // Items are cleared first because this method also runs from the two button handlers,
            // and rebinding would otherwise stack entries.
            ddlCpfAccount.Items.Clear();
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                country.CompanySelect = Lorrerex.eSolution.ePayroll.EPayrollSession.sCompanyCode;
            }
            lstValueHD = statutorycodeBAL.LoadAllTransValueByCountry(country, query, _ePayrollToken);
            if (lstValueHD.Count > 0)
            {
                ddlCpfAccount.DataSource = lstValueHD;
                ddlCpfAccount.DataBind();
            }
            else
            {
                ddlCpfAccount.DataSource = null;
                ddlCpfAccount.DataBind();
            }

            // The placeholder, whose value is empty, is added only when there are zero accounts or
            // more than one, so a single account comes preselected. While the placeholder is
            // selected, the reference and selection derived from it are empty.
            if (lstValueHD.Count > 1 || lstValueHD.Count == 0)
            {
                ddlCpfAccount.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
        }

        /// <summary>
        /// Takes the account reference from the part of the selected value before "[" and asks the
        /// adapter to generate employee status for the period text and that reference under "VOL".
        /// On failure it shows DbConn.ErrMsg and closes the connection, and PrepareValue carries on
        /// afterwards.
        /// </summary>
        private void GenerateEmpStatus()
        {
            this.sCpfReference = (this.ddlCpfAccount.SelectedValue.Contains("[")) ? this.ddlCpfAccount.SelectedValue.Replace("]", "").Split('[')[0].Trim() : this.ddlCpfAccount.SelectedValue;
            bool isFound = false;
            isFound = this.adtCpfReturnRpt.GenerateEmployeeStatus(ref DbConn, this.ddlPeriod.SelectedItem.Text, this.sCpfReference, "VOL");
            if (!isFound)
            {
                MsgBoxPayroll(page: this.Page, IconType: MessageIcon.Error, CustomMessage: DbConn.ErrMsg, showConsole: false, excp: null);
                CloseDB();
            }

        }

        /// <summary>
        /// Looks up the company profile for strCompany and returns its trimmed COMPANY column from
        /// the first row, or "" when nothing is found. CreateReport sets strCompany from the
        /// account item before calling this.
        /// </summary>
        protected string GetCompanyName()
        {
            bool isFound = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, this.strCompany, "CompanyTable");
            if (!isFound)
            {
                return "";
            }
            else
            {
                DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                return dr["COMPANY"].ToString().Trim();
            }
        }

        #region methodCRForNormal
        /// <summary>
        /// Follows the same fill steps as CreateReport but always uses one fixed template and
        /// LoadData. It shows a message and returns null on a missing data set or any exception.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateEmptyReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string reportPath = "..upload/reportflex/CPFReturnReport_Template_Blank.xls";


                if (!string.IsNullOrEmpty(reportPath))
                {
                    xls.Open(MapPath(reportPath));

                    using (FlexCelReport FlexCelReport = new FlexCelReport())
                    {
                        DataSet dataSet = new DataSet();
                        dataSet = LoadData();
                        if (dataSet != null)
                        {
                            FlexCelReport.AddTable(dataSet);
                            FlexCelReport.SetValue("CompanyName", this.GetCompanyName());
                            FlexCelReport.SetValue("Date", DateTime.Now.ToShortDateString());
                            FlexCelReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                            FlexCelReport.SetValue("UserId", Lorrerex.eSolution.ePayroll.EPayrollSession.sUserId);

                            FlexCelReport.SetValue("Years", this.sYear);
                            FlexCelReport.SetValue("MonthName", this.sMonthLong.ToUpper());

                            FlexCelReport.Run(xls);

                            return xls;
                        }

                        return null;
                    }

                }
                else
                {
                    MsgBoxPayroll(page: this.Page, IconType: MessageIcon.Warning, CustomMessage: "Invalid file path for template!", showConsole: false, excp: null);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // An out-of-memory failure is recognised only by its message text; it gets the
                // shorten-the-range message, while any other exception shows its own message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBoxPayroll(page: this.Page, IconType: MessageIcon.Error, CustomMessage: "The Data Size is too large, please shorten the date range!", showConsole: false, excp: null);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(page: this.Page, IconType: MessageIcon.Error, CustomMessage: ex.Message, showConsole: false, excp: null);
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs the return lookup and the fund lookup into DbConn.dbDataSet. A failed lookup shows
        /// the error and closes the connection, but the method still goes on to the counts. The
        /// tables dtACTIVE_EMP, dtRESIGNED_EMP and dtNEWHIRED_EMP must be present.
        /// </summary>
        private DataSet LoadData()
        {
            bool isFound = false;

            //Lookup CPF Return  View 
            isFound = this.adtCpfReturnRpt.GetCPFReturn(ref DbConn, false, Type, selection, "VOLUNTARY", this.sPeriod);
            if (!isFound)
            {
                MsgBoxPayroll(page: this.Page, IconType: MessageIcon.Error, CustomMessage: DbConn.ErrMsg, showConsole: false, excp: null);
                CloseDB();
            }
            //Lookup CPF Return Fund
            isFound = this.adtCpfReturnRpt.GetCPFReturnFund(ref DbConn, false, Type, selection, "VOLUNTARY", this.sPeriod);
            if (!isFound)
            {
                MsgBoxPayroll(page: this.Page, IconType: MessageIcon.Error, CustomMessage: DbConn.ErrMsg, showConsole: false, excp: null);
                CloseDB();
            }
            // Example: 5 active rows (2 with zero contribution), 1 resigned row (none zero) and 3
            // new-hire rows (1 zero) give AC=5, RE=1, NH=3, a TotalCPFCount of 9 and
            // zeroContrubutionCount=3.
            this.AC = (DbConn.dbDataSet.Tables["dtACTIVE_EMP"].Rows.Count);
            this.RE = (DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Rows.Count);
            this.NH = (DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"].Rows.Count);

            // These local views share the names AC, RE and NH with the count fields, so the fields
            // above are reached through this.
            DataView AC = new DataView(DbConn.dbDataSet.Tables["dtACTIVE_EMP"]);
            DataView RE = new DataView(DbConn.dbDataSet.Tables["dtRESIGNED_EMP"]);
            DataView NH = new DataView(DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"]);
            // With a RowFilter set, a DataView's Count returns only the matching rows, so each
            // line adds that table's zero-contribution rows to the running total.
            AC.RowFilter = ("TOTAL_CONTRIBUTION = 0");
            this.zeroContrubutionCount = AC.Count;
            RE.RowFilter = ("TOTAL_CONTRIBUTION = 0");
            this.zeroContrubutionCount = zeroContrubutionCount + RE.Count;
            NH.RowFilter = ("TOTAL_CONTRIBUTION = 0");
            this.zeroContrubutionCount = zeroContrubutionCount + NH.Count;

            return DbConn.dbDataSet;
        }
        #endregion

        #region LandScapePortraitProcess
        /// <summary>
        /// "P" picks the portrait template and any other value picks the landscape one;
        /// CreateReport chooses its loader with the same test, keeping template and data in step.
        /// </summary>
        private string GetGenerateName()
        {
            string filepath = "";
            if (this.ddlFormat.SelectedValue == "P")
                filepath = "../upload/reportflex/CPFReturnVol.template.xls";
            else
                filepath = "../upload/reportflex/CPFReport_Template_L.xls";
            return filepath;
        }

        /// <summary>
        /// The landscape loader fills the data set but leaves AC, RE, NH and zeroContrubutionCount
        /// untouched, so they stay at 0 for landscape requests.
        /// </summary>
        private DataSet LoadDataL()
        {
            bool isFound = false;

            //Lookup CPF Return  View 
            isFound = this.adtCpfReturnRpt.GetCPFReturn_L(ref DbConn, false, Type, selection, "VOLUNTARY", this.sPeriod, false, new List<KeyValuePair<string, string>>());
            if (!isFound)
            {
                MsgBoxPayroll(page: this.Page, IconType: MessageIcon.Error, CustomMessage: DbConn.ErrMsg, showConsole: false, excp: null);
                CloseDB();
            }

            return DbConn.dbDataSet;
        }

        /// <summary>
        ///  Portrait and landscape format process
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string reportPath = GetGenerateName();


                if (!string.IsNullOrEmpty(reportPath))
                {
                    xls.Open(MapPath(reportPath));

                    using (FlexCelReport FlexCelReport = new FlexCelReport())
                    {
                        DataSet dataSet = new DataSet();
                        if (this.ddlFormat.SelectedValue == "P")
                        {

                            dataSet = LoadData();
                        }
                        else
                            dataSet = LoadDataL();
                        if (dataSet != null)
                        {
                            FlexCelReport.AddTable(dataSet);

                            // These come from the item text, not the value. For "REF1 [C01]" the
                            // reference is "REF1" and the company is "C01"; text without a bracket
                            // becomes the whole reference, and the company falls back to the
                            // session company code.
                            this.sCpfReference = (this.ddlCpfAccount.SelectedItem.Text.Contains("[")) ? this.ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[0].Trim() : this.ddlCpfAccount.SelectedItem.Text;
                            this.strCompany = (this.ddlCpfAccount.SelectedItem.Text.Contains("[")) ? this.ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : Lorrerex.eSolution.ePayroll.EPayrollSession.sCompanyCode;

                            FlexCelReport.SetValue("CompanyName", this.GetCompanyName());
                            FlexCelReport.SetValue("Date", DateTime.Now.ToShortDateString());
                            FlexCelReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                            FlexCelReport.SetValue("UserId", sUserId);
                            // Example: month "MARCH", year "2024" and format "L" give "CPF
                            // VOLUNTARY RETURN FOR THE MONTH OF MARCH 2024 - LANDSCAPE FORMAT".
                            FlexCelReport.SetValue("Title",
                                "CPF VOLUNTARY RETURN FOR THE MONTH OF " + this.sMonthLong.ToUpper() + " " +
                                this.sYear + " - " +
                                (this.ddlFormat.SelectedValue == "L" ? "LANDSCAPE" : "PORTRAIT") +
                                " FORMAT");
                            FlexCelReport.SetValue("QuerySelection",
                                !string.IsNullOrEmpty(Session["QuerySelection"].ToString().Trim()) ?
                                Session["QuerySelection"].ToString().Trim() : "ALL");
                            FlexCelReport.SetValue("EmpRef_ComCode",
                                this.sCpfReference + " (" + this.GetCompanyName() + ")");
                            FlexCelReport.SetValue("MonthName", sMonthLong.ToUpper());
                            FlexCelReport.SetValue("Years", this.sYear);
                            // Portrait-only values. Each fund total is the row count of the
                            // matching table loaded by the fund lookup, so those tables must exist
                            // in the data set. TotalCPFCount is AC+RE+NH from LoadData.
                            if (this.ddlFormat.SelectedValue == "P")
                            {

                                FlexCelReport.SetValue("TotalCDAC", dataSet.Tables["dtCDAC"].Rows.Count.ToString());
                                FlexCelReport.SetValue("TotalEUCF", dataSet.Tables["dtEUCF"].Rows.Count.ToString());
                                FlexCelReport.SetValue("TotalMOSQ", dataSet.Tables["dtMOSQ"].Rows.Count.ToString());
                                FlexCelReport.SetValue("TotalSINDA", dataSet.Tables["dtSINDA"].Rows.Count.ToString());
                                FlexCelReport.SetValue("TotalCOMC", dataSet.Tables["dtCOMC"].Rows.Count.ToString());
                                FlexCelReport.SetValue("TotalOPTOUT", dataSet.Tables["dtOPTOUT"].Rows.Count.ToString());
                                FlexCelReport.SetValue("TotalUNI", dataSet.Tables["dtUNI"].Rows.Count.ToString());
                                FlexCelReport.SetValue("TotalCPFCount", (this.AC + this.RE + this.NH).ToString());
                                FlexCelReport.SetValue("TotalZeroContribute", this.zeroContrubutionCount.ToString());
                                FlexCelReport.SetValue("CPFLateInterest", sCpfLate.ToInt());
                                FlexCelReport.SetValue("FWLLateInterest", sFwlLate.ToInt());
                                FlexCelReport.SetValue("TotalSDF", dTotalSDF);
                                FlexCelReport.SetValue("TotalSDF_WholeNum", dTotalSDF_WholeNum);
                                FlexCelReport.SetValue("SDF_EmpCount", iEmpCount);
                                FlexCelReport.SetValue("TotalFWL", dTotalFWL);
                                FlexCelReport.SetValue("FWL_EMPCount", iFWLEmpCount);
                            }


                            FlexCelReport.Run(xls);

                            return xls;
                        }

                        return null;
                    }

                }
                else
                {
                    MsgBoxPayroll(page: this.Page, IconType: MessageIcon.Warning, CustomMessage: "Invalid file path for template!", showConsole: false, excp: null);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // All failure paths show a message and return null, so ExportReport sends no file
                // for them.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBoxPayroll(page: this.Page, IconType: MessageIcon.Error, CustomMessage: "The Data Size is too large, please shorten the date range!", showConsole: false, excp: null);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(page: this.Page, IconType: MessageIcon.Error, CustomMessage: ex.Message, showConsole: false, excp: null);
                    return null;
                }
            }
        }


        /// <summary>
        /// Builds the workbook first so the portrait counts are filled before the check. A portrait
        /// report needs at least one row across the three employee tables; landscape always passes.
        /// Example: portrait with AC=RE=NH=0 shows "No CPF Return data for period MARCH". A null
        /// workbook sends nothing, since CreateReport has already shown its message.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {

            FlexCel.Core.ExcelFile xls = CreateReport();
            if (AC + RE + NH > 0 || this.ddlFormat.SelectedValue != "P")
            {



                if (xls != null)
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        switch (reportFormat)
                        {
                            case ReportFormat.PDF:
                                {
                                    using (FlexCelPdfExport ep5 = new FlexCelPdfExport())
                                    {
                                        // Portrait prints on A4 and landscape on A4 rotated.
                                        TPaperSize ts = (ddlFormat.SelectedValue == "P") ? TPaperSize.A4 : TPaperSize.A4Rotated;
                                        ep5.PageSize = new FlexCel.Core.TPaperDimensions(ts);
                                        ep5.FontMapping = TFontMapping.ReplaceAllFonts;
                                        // ExportSheet writes only the active sheet, so the PDF
                                        // holds the first sheet alone.
                                        xls.ActiveSheet = 1;
                                        ep5.Workbook = xls;

                                        ep5.BeginExport(memoryStream);
                                        ep5.PageSize = new FlexCel.Core.TPaperDimensions(ts);
                                        // Rows are autofitted with a 0.9 factor for the PDF,
                                        // against 1 for the xlsx branch.
                                        xls.AutofitRowsOnWorkbook(true, true, (float)(.9));

                                        ep5.ExportSheet();
                                        ep5.EndExport();

                                        memoryStream.Position = 0;

                                        Response.Clear();
                                        // Sends the hidden TokenValue field's value back with the
                                        // file as the fileDownloadToken cookie.
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.ContentType = "application/pdf";
                                        Response.AddHeader("Content-Disposition", "attachment; filename=CPFReturnVol.pdf");
                                        Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                                        Response.BinaryWrite(memoryStream.ToArray());
                                        Response.Flush();
                                        // Response.End stops the request. Statements after
                                        // ExportReport in the click handlers therefore run only
                                        // when no file was sent, except for finally blocks.
                                        Response.End();
                                    }
                                    break;
                                }
                            default:
                                {
                                    xls.AutofitRowsOnWorkbook(true, true, (float)(1));

                                    // The workbook is saved as xlsx, matching the .xlsx file name
                                    // in the header below.
                                    xls.Save(memoryStream, FlexCel.Core.TFileFormats.Xlsx);

                                    memoryStream.Position = 0;

                                    Response.Clear();
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.ContentType = "application/ms-excel";
                                    Response.AddHeader("Content-Disposition", "attachment; filename=CPFReturnVol.xlsx");
                                    Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.BinaryWrite(memoryStream.ToArray());
                                    Response.Flush();
                                    Response.End();
                                    break;
                                }
                        }


                    }
                }
            }
            else
                MsgBoxPayroll(page: this.Page, IconType: MessageIcon.Error, CustomMessage: "No CPF Return data for period " + this.sMonthLong.ToUpper(), showConsole: false, excp: null);
        }
        #endregion

        /// <summary>
        /// Runs employee-status generation, keeps the reference it set, and fills the reference
        /// from the selected value only when it is still empty. It then copies the interest inputs
        /// and the checkbox into fields.
        /// </summary>
        private void PrepareValue()
        {
            GenerateEmpStatus();

            if (this.sCpfReference == string.Empty)
            {
                this.sCpfReference = (this.ddlCpfAccount.SelectedValue.Contains("[")) ? this.ddlCpfAccount.SelectedValue.Replace("]", "").Split('[')[0].Trim() : this.ddlCpfAccount.SelectedValue;
            }
            this.sCpfLate = this.WebNumInterestCPF.Text;
            this.sFwlLate = this.WebNumInterestFWL.Text;
            this.bIsFWL = chkExcludeFWL.Checked;
            // The checkbox is saved as "T" or "F" for one year, and the next first load restores
            // it from this cookie.
            if (chkExcludeFWL.Checked)
            {
                mycookie.Values["IsFWL"] = "T";
            }
            else
            {
                mycookie.Values["IsFWL"] = "F";
            }

            // Set the cookie's expiration date.
            mycookie.Expires = DateTime.Now.AddYears(1);

            // Add it to the current web response. 
            Response.AppendCookie(mycookie);
        }
        /// <summary>
        /// DbConn is opened here because status generation, both loaders and the company lookup all
        /// use it, and the finally block closes it after the export.
        /// </summary>
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            OpenDB();
            try
            {
                PrepareValue();
                ExportReport(ReportFormat.Excel);
            }
            finally
            {
                CloseDB();
            }
        }

        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            OpenDB();
            try
            {
                PrepareValue();
                ExportReport(ReportFormat.PDF);
            }
            finally
            {
                CloseDB();
            }
        }
        /// <summary>
        /// Adds up HASH_FUN_AC over the rows of each employee table into the locals Ac, Re and Nh,
        /// skipping a table that is absent or has no rows.
        /// </summary>
        protected void GetTotalHasing()
        {
            DataTable dtAc = new DataTable();
            DataTable dtRe = new DataTable();
            DataTable dtNh = new DataTable();

            long Ac = 0, Re = 0, Nh = 0;


            if (DbConn.dbDataSet.Tables["dtACTIVE_EMP"] != null)
            {
                if (DbConn.dbDataSet.Tables["dtACTIVE_EMP"].Rows.Count > 0)
                {
                    dtAc = DbConn.dbDataSet.Tables["dtACTIVE_EMP"];
                    foreach (DataRow dr in dtAc.Rows)
                    {
                        if (dr["HASH_FUN_AC"] != null)
                            Ac = Ac + Convert.ToInt64(dr["HASH_FUN_AC"]);
                    }



                }

            }

            if (DbConn.dbDataSet.Tables["dtRESIGNED_EMP"] != null)
            {
                if (DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Rows.Count > 0)
                {
                    dtRe = DbConn.dbDataSet.Tables["dtRESIGNED_EMP"];
                    foreach (DataRow dr in dtRe.Rows)
                    {
                        if (dr["HASH_FUN_AC"] != null)
                            Re = Re + Convert.ToInt64(dr["HASH_FUN_AC"]);
                    }



                }
            }

            if (DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"] != null)
            {
                if (DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"].Rows.Count > 0)
                {
                    dtNh = DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"];
                    foreach (DataRow dr in dtNh.Rows)
                    {
                        if (dr["HASH_FUN_AC"] != null)
                            Nh = Nh + Convert.ToInt64(dr["HASH_FUN_AC"]);
                    }



                }
            }

        }

        /// <summary>
        /// Shows the data-selection dialog without arguments when the uppercased token company code
        /// equals the literal. Otherwise it shows the dialog with "opener" and rebinds the account
        /// list.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim().ToUpper() == "Put Company Code Here.")
            {
                JQueryDialogDataSelection();
            }
            else
            {
                JQueryDialogDataSelection("opener");
                BindDropdownlistAcc();
            }
        }
        /// <summary>
        /// Rebinds both drop-downs and restores the checkbox from the cookie by the same rules as
        /// the first load. The period, month and selection values Page_Load derived earlier in this
        /// request came from the selections before this rebind.
        /// </summary>
        protected void btnOpenSelection_Click(object sender, EventArgs e)
        {
            BindDropdownlistAcc();
            PeriodDataBind();
            if (Request.Cookies["chkVOLFwlCookies"] != null)
            {
                string fwlValue = Request.Cookies["chkVOLFwlCookies"].Values["IsFWL"];

                if (!string.IsNullOrEmpty(fwlValue))
                {
                    if (fwlValue == "T")
                    {
                        chkExcludeFWL.Checked = true;

                    }
                    else
                    {
                        chkExcludeFWL.Checked = false;
                    }
                }
            }
            else
            {
                chkExcludeFWL.Checked = true;
            }

        }
    }
}
