/*
 * Sets up a payroll bank-file export page. On first load it checks that the OUTDSK_H table has an
 * IS_MULTI column, lists the bank formats that are neither hidden nor multi, fills the company or
 * employer-account picker through CompanyDataBind, and selects the pay cycle from the login token.
 * On every request it then shows or hides buttons and options for the selected bank code and the
 * session's customisation code, loads the bank export setup parameters, and decides which formats
 * offer the NRIC mask option. CompanyDataBind must run while Page_Load's connection is still open,
 * and GetAccessTokenDB builds the token that the user service call needs to read the user's SFTP
 * flag.
 */
#region
using System;
using System.Data;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using System.Security.Cryptography;
using Lorrerex.eSolution.Class;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Controllers;
using System.Web;
using System.Web.Services;
using System.Web.Script.Services;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
#endregion

namespace Lorrerex.eSolution.ePayroll.Bank
{
    public partial class Default : EPayrollBasePage
    {
        private GlobalParams globalParams = new GlobalParams();
        private ReportDocument rpt = null;

        /// <summary>
        /// Filled from the login token only on a first (non-postback) load. ASP.NET creates a new
        /// page instance for each request, so on postbacks these stay null.
        /// </summary>
        string sYear, sCycle;
        /// <summary>
        /// Set at the start of CompanyDataBind and passed to the bank service when the employer
        /// account list is loaded from that service.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        /// <summary>
        /// Opened in Page_Load only on a first load, passed to CompanyDataBind, and closed right
        /// after it returns. On postbacks this stays null.
        /// </summary>
        public DbConnect DBConn = null;
        /// <summary>
        /// Static, so one list is shared by every page instance in the application. Page_Load
        /// replaces it with a fresh copy of OriginalFormatWithoutNRIC on each request that gets
        /// past the cycle check, then removes the zip export codes from it. Bank codes left in the
        /// list hide the NRIC mask checkbox.
        /// </summary>
        public static List<string> FormatWithoutNRIC;
        /// <summary>
        /// Bank codes read from the BankExportZipBankCode setup parameter, split on commas. When
        /// that parameter is empty it holds a single default code.
        /// </summary>
        List<string> BankExportZipBankCode;
        /// <summary>
        /// Both values are read from the ePayroll setup parameters on each request that reaches the
        /// setup step of Page_Load. BankEncryption is read with LoadSetupParamNoUpper rather than
        /// LoadSetupParam.
        /// </summary>
        private string NewEncryptFilePath;
        private string BankEncryption;

        #region Controls
        /// <summary>
        /// Server controls declared for the page markup. ASP.NET binds each one to the markup
        /// element with the same id, so renaming a field here also means renaming that id.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Period;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Company;
        protected global::System.Web.UI.WebControls.DropDownList ddlComp;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl EmpBank;
        protected global::System.Web.UI.WebControls.Label lblEmpr;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmpr;
        protected global::System.Web.UI.WebControls.Label lblCompanyCode;
        protected global::System.Web.UI.WebControls.ListBox ListBox1;
        protected global::System.Web.UI.WebControls.Panel panel1;
        protected global::System.Web.UI.WebControls.RadioButtonList gbCycle;
        protected global::System.Web.UI.WebControls.CheckBox bonusBox;
        protected global::System.Web.UI.WebControls.CheckBox specBox;
        protected global::System.Web.UI.WebControls.CheckBox chkW1;
        protected global::System.Web.UI.WebControls.CheckBox chkW2;
        protected global::System.Web.UI.WebControls.CheckBox chkW3;
        protected global::System.Web.UI.WebControls.CheckBox chkW4;
        protected global::System.Web.UI.WebControls.CheckBox chkW5;
        protected global::System.Web.UI.WebControls.Label lblcomboBox0;
        protected global::System.Web.UI.WebControls.DropDownList comboBox0;
        protected global::System.Web.UI.WebControls.Label lbltextBox0;
        protected global::System.Web.UI.WebControls.TextBox textBox0;
        protected global::System.Web.UI.WebControls.Label lbldateEdit1;
        protected global::System.Web.UI.WebControls.TextBox dateEdit1;
        protected global::System.Web.UI.WebControls.Label lbldateEdit2;
        protected global::System.Web.UI.WebControls.TextBox dateEdit2;
        protected global::System.Web.UI.WebControls.Label lbldateEdit3;
        protected global::System.Web.UI.WebControls.TextBox dateEdit3;
        protected global::System.Web.UI.WebControls.Label lbldateEdit4;
        protected global::System.Web.UI.WebControls.TextBox dateEdit4;
        protected global::System.Web.UI.WebControls.Label lbldateEdit5;
        protected global::System.Web.UI.WebControls.TextBox dateEdit5;
        protected global::System.Web.UI.WebControls.Label lbldateEdit6;
        protected global::System.Web.UI.WebControls.TextBox dateEdit6;
        protected global::System.Web.UI.WebControls.Label lbldateEdit7;
        protected global::System.Web.UI.WebControls.TextBox dateEdit7;
        protected global::System.Web.UI.WebControls.Label lbldateEdit8;
        protected global::System.Web.UI.WebControls.TextBox dateEdit8;
        protected global::System.Web.UI.WebControls.Label lbldateEdit9;
        protected global::System.Web.UI.WebControls.TextBox dateEdit9;
        protected global::System.Web.UI.WebControls.Label lbltextBox1;
        protected global::System.Web.UI.WebControls.TextBox textBox1;
        protected global::System.Web.UI.WebControls.Label lbltextBox2;
        protected global::System.Web.UI.WebControls.TextBox textBox2;
        protected global::System.Web.UI.WebControls.Label lbltextBox3;
        protected global::System.Web.UI.WebControls.TextBox textBox3;
        protected global::System.Web.UI.WebControls.Label lbltextBox4;
        protected global::System.Web.UI.WebControls.TextBox textBox4;
        protected global::System.Web.UI.WebControls.Label lbltextBox5;
        protected global::System.Web.UI.WebControls.TextBox textBox5;
        protected global::System.Web.UI.WebControls.Label lbltextBox6;
        protected global::System.Web.UI.WebControls.TextBox textBox6;
        protected global::System.Web.UI.WebControls.Label lbltextBox7;
        protected global::System.Web.UI.WebControls.TextBox textBox7;
        protected global::System.Web.UI.WebControls.Label lbltextBox8;
        protected global::System.Web.UI.WebControls.TextBox textBox8;
        protected global::System.Web.UI.WebControls.Label lbltextBox9;
        protected global::System.Web.UI.WebControls.TextBox textBox9;
        protected global::System.Web.UI.WebControls.Label lblcomboBox1;
        protected global::System.Web.UI.WebControls.DropDownList comboBox1;
        protected global::System.Web.UI.WebControls.Label lblcomboBox2;
        protected global::System.Web.UI.WebControls.DropDownList comboBox2;
        protected global::System.Web.UI.WebControls.Label lblcomboBox3;
        protected global::System.Web.UI.WebControls.DropDownList comboBox3;
        protected global::System.Web.UI.WebControls.Label lblcomboBox4;
        protected global::System.Web.UI.WebControls.DropDownList comboBox4;
        protected global::System.Web.UI.WebControls.Label lblcomboBox5;
        protected global::System.Web.UI.WebControls.DropDownList comboBox5;
        protected global::System.Web.UI.WebControls.Label lblcomboBox6;
        protected global::System.Web.UI.WebControls.DropDownList comboBox6;
        protected global::System.Web.UI.WebControls.Label lblcomboBox7;
        protected global::System.Web.UI.WebControls.DropDownList comboBox7;
        protected global::System.Web.UI.WebControls.Label lblcomboBox8;
        protected global::System.Web.UI.WebControls.DropDownList comboBox8;
        protected global::System.Web.UI.WebControls.Label lblcomboBox9;
        protected global::System.Web.UI.WebControls.DropDownList comboBox9;
        protected global::System.Web.UI.WebControls.CheckBox checkBox1;
        protected global::System.Web.UI.WebControls.CheckBox checkBox2;
        protected global::System.Web.UI.WebControls.CheckBox checkBox3;
        protected global::System.Web.UI.WebControls.Label lblddlFileFormat;
        protected global::System.Web.UI.WebControls.DropDownList ddlFileFormat;
        protected global::System.Web.UI.WebControls.Label lblSort;
        protected global::System.Web.UI.WebControls.DropDownList cboSort;
        protected global::System.Web.UI.WebControls.Label lblPeriodCycleQuery;
        protected global::System.Web.UI.WebControls.CheckBox cbxPeriodCycleQuery;
        protected global::System.Web.UI.WebControls.Label lblMaskNRIC;
        protected global::System.Web.UI.WebControls.CheckBox cbxMaskNRIC;
        protected global::System.Web.UI.WebControls.Label lblEncryption;
        protected global::System.Web.UI.WebControls.CheckBox cbxEncryption;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.Button ButtonHidden;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::System.Web.UI.WebControls.Button ButtonExcel;
        protected global::System.Web.UI.WebControls.Button Button3;
        protected global::System.Web.UI.WebControls.Button Button4;
        protected global::System.Web.UI.WebControls.Button Button5;
        protected global::System.Web.UI.WebControls.Button btnFTP;
        protected global::System.Web.UI.WebControls.Button btnEncrypt;
        protected global::System.Web.UI.WebControls.Button btnSFTP;
        protected global::System.Web.UI.WebControls.Button btnParamSetup;
        protected global::System.Web.UI.WebControls.Panel ModalPanelUOB;
        protected global::System.Web.UI.WebControls.Label lblbankpopup;
        protected global::System.Web.UI.WebControls.Label Label13;
        protected global::System.Web.UI.WebControls.TextBox txtAttention;
        protected global::System.Web.UI.WebControls.Label Label14;
        protected global::System.Web.UI.WebControls.TextBox txtNoOfDisk;
        protected global::System.Web.UI.WebControls.Label Label15;
        protected global::System.Web.UI.WebControls.TextBox txtContactName;
        protected global::System.Web.UI.WebControls.Label Label16;
        protected global::System.Web.UI.WebControls.TextBox txtContactNo;
        protected global::System.Web.UI.WebControls.CheckBox chkPrintNdSign;
        protected global::System.Web.UI.WebControls.Button FinishButton;
        protected global::System.Web.UI.WebControls.Button Button7;
        protected global::System.Web.UI.WebControls.Panel ModalPanelDBS;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtDBSContactName;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.TextBox txtDBSContactNo;
        protected global::System.Web.UI.WebControls.Button Button8;
        protected global::System.Web.UI.WebControls.Button Button11;
        protected global::System.Web.UI.WebControls.Panel ModalPanelUserParam;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.GridView gvUserParam;
        protected global::System.Web.UI.WebControls.Button btnClose;
        protected global::System.Web.UI.WebControls.LinkButton DummyLinkButton1;
        /// <summary>
        /// The three popup extenders show the contact-details panel, the second contact panel and
        /// the user-parameter grid panel as modal dialogs over the page.
        /// </summary>
        protected global::AjaxControlToolkit.ModalPopupExtender mpeUOB;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeDBS;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeUserParam;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidValue;
        protected global::System.Web.UI.WebControls.Button fakeID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label4;
        #endregion Controls

        #region CompanyDataBind
        /// <summary>
        /// Fills the company or employer-account drop-down for the session's customisation code,
        /// using the open connection passed in. In the account mode the list holds bank account
        /// numbers, and a label shows the company codes that own the first account. In every other
        /// mode the list shows company codes joined with names. For two customisation codes,
        /// ddlEmpr is then rebound from the bank service. Every query is limited by the session
        /// token's XQuery text, and outside the account mode also by its UQUERY text.
        /// </summary>
        protected void CompanyDataBind(DbConnect DBConn)
        {
            accesstoken = GetAccessToken();

            DataTable dtCompany = new DataTable();
            string strSQL = string.Empty;
            // For TPL, TALMEVEL and ZENNETOR, the employer bank account picker is shown instead of
            // the company picker.
            if (EPayrollSession.Customize_Company == "TPL" || EPayrollSession.Customize_Company == "TALMEVEL" || EPayrollSession.Customize_Company == "ZENNETOR")
            {
                // Company and EmpBank are the wrappers around the two pickers, so exactly one of
                // them is visible. lblCompanyCode is hidden in company mode because only the
                // account mode fills it.
                Company.Visible = false;
                EmpBank.Visible = true;
                lblEmpr.Text = "Employer Bank Account";
            }
            else
            {
                Company.Visible = true;
                EmpBank.Visible = false;
                lblEmpr.Text = "Company Bank Account";

                lblCompanyCode.Visible = false;
            }

            #region ZENNETOR
            if (EPayrollSession.Customize_Company == "ZENNETOR")
            {
                // For ZENNETOR, the list holds bank account numbers, each used as both value and
                // text. They are sorted in descending order.
                if (EPayrollSession.sCompanyCode == "ALL")
                {
                    // Each row uses AccountNumber as both code and name, so the drop-down value is
                    // the account number itself. The session company "ALL" means no company
                    // filter, and only rows whose employee company code is real (not ALL and not
                    // null) are taken.
                    strSQL = "SELECT DISTINCT C.AccountNumber COMPANYCODE,C.AccountNumber COMPANYNAME" +
                    " FROM EMPLOYEE,Companies_Banks C WHERE RTRIM(EMPLOYEE.COMPANYCODE)=RTRIM(C.COMPANYCODE)  " +
                    " AND EMPLOYEE.COMPANYCODE<>'ALL' AND EMPLOYEE.COMPANYCODE IS NOT NULL  " + ((EPayrollToken)Session["EPayrollToken"]).XQuery +
                    " order by c.AccountNumber desc";
                }
                else
                {
                    // Single quotes in the company code are doubled so that the code stays inside
                    // the quoted SQL literal.
                    strSQL = "SELECT DISTINCT C.AccountNumber COMPANYCODE,C.AccountNumber COMPANYNAME" +
                    " FROM EMPLOYEE,Companies_Banks C WHERE RTRIM(EMPLOYEE.COMPANYCODE)=RTRIM(C.COMPANYCODE)  " +
                    " AND EMPLOYEE.COMPANYCODE = '" + ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode?.Replace("'", "''") + "' " + ((EPayrollToken)Session["EPayrollToken"]).XQuery +
                    " order by c.AccountNumber desc";
                }
            }
            #endregion ZENNETOR
            else
            #region NON-ZENNETOR
            {
                // Builds the display text. When DisplayDropdownBy is "code" (case and spaces
                // ignored), code C01 with name Alpha shows as "C01 [ Alpha ]". Otherwise it shows
                // as "Alpha [ C01 ]".
                string selectionSql;
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    selectionSql = "RTRIM(EMPLOYEE.COMPANYCODE) + ' [ ' + RTRIM(C.COMPANYNAME) + ' ]'";
                else
                    selectionSql = "RTRIM(C.COMPANYNAME) + ' [ ' + RTRIM(EMPLOYEE.COMPANYCODE) + ' ]'";

                // With session company "ALL", every company that has employees is listed. The
                // UNION branch also adds a row with value ALL and text "ALL [ ALL ] " so the user
                // can pick all companies at once.
                if (((EPayrollToken)Session["EPayrollToken"]).SCompanyCode == "ALL")
                {
                    // The "ALL" entry is added to the list for every client except GARVILIO.
                    if (EPayrollSession.Customize_Company == "GARVILIO")
                        strSQL = "SELECT DISTINCT EMPLOYEE.COMPANYCODE," + selectionSql + " AS COMPANYNAME " +
                                    " FROM EMPLOYEE,COMPANIES C WHERE RTRIM(EMPLOYEE.COMPANYCODE)=RTRIM(C.COMPANYCODE) " +
                                    " AND EMPLOYEE.COMPANYCODE<>'ALL' AND EMPLOYEE.COMPANYCODE IS NOT NULL " + ((EPayrollToken)Session["EPayrollToken"]).XQuery + ((EPayrollToken)Session["EPayrollToken"]).UQUERY;
                    else
                        strSQL = "SELECT DISTINCT EMPLOYEE.COMPANYCODE," + selectionSql + " AS COMPANYNAME " +
                                    " FROM EMPLOYEE,COMPANIES C WHERE RTRIM(EMPLOYEE.COMPANYCODE)=RTRIM(C.COMPANYCODE) " +
                                    " AND EMPLOYEE.COMPANYCODE<>'ALL' AND EMPLOYEE.COMPANYCODE IS NOT NULL " + ((EPayrollToken)Session["EPayrollToken"]).XQuery + ((EPayrollToken)Session["EPayrollToken"]).UQUERY +
                                    "UNION SELECT 'ALL','ALL' +' [ ALL ] ' AS COMPANYNAME";
                }
                else if (!string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).SCompanyCode))
                {
                    // With a specific session company, only that company's row is returned.
                    strSQL = "SELECT DISTINCT EMPLOYEE.COMPANYCODE," + selectionSql + " AS COMPANYNAME" +
                                " FROM EMPLOYEE,COMPANIES C WHERE RTRIM(EMPLOYEE.COMPANYCODE)= RTRIM(C.COMPANYCODE) " +
                                " AND EMPLOYEE.COMPANYCODE= '" + ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' " + ((EPayrollToken)Session["EPayrollToken"]).XQuery + ((EPayrollToken)Session["EPayrollToken"]).UQUERY;
                }

                // Appended after either branch so the list is sorted by the COMPANYCODE column.
                strSQL += " ORDER BY COMPANYCODE";
            }
            #endregion NON-ZENNETOR

            // OpenTable returns false on failure. The error text is then shown and the method
            // stops before any drop-down is bound.
            bool Exist = DBConn.OpenTable(strSQL, ref dtCompany);
            if (Exist == false)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                CloseDB();
                return;
            }
            else
            {
                // Cleared before rebinding so that a label from an earlier load does not linger
                // when no account is found.
                lblCompanyCode.Text = String.Empty;

                #region ZENNETOR
                if (EPayrollSession.Customize_Company == "ZENNETOR")
                {
                    // The account list is bound first, so that SelectedValue (the first account by
                    // default) can be used to look up the owning companies.
                    Lorrerex.WebUtil.WebControl.FillDropDownList(dtCompany, ddlEmpr, "COMPANYCODE", "COMPANYNAME");
                    if (ddlEmpr.Items.Count > 0)
                    {
                        // dtCompany is reused to hold the company codes linked to the selected
                        // account number in COMPANIES_BANKS.
                        strSQL = "SELECT RTRIM(COMPANYCODE)COMPANYCODE FROM COMPANIES_BANKS WHERE AccountNumber = '" + ddlEmpr.SelectedValue.Replace("'", "''") + "'";
                        Exist = DBConn.OpenTable(strSQL, ref dtCompany);
                        if (Exist == false)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                            CloseDB();
                            return;
                        }

                        if (dtCompany != null)
                        {
                            // Builds "Company Code: " followed by each code and ", ". For example,
                            // codes A and B give "Company Code: A, B, ".
                            for (int i = 0; i < dtCompany.Rows.Count; i++)
                            {
                                if (i == 0)
                                    lblCompanyCode.Text = "Company Code: ";

                                lblCompanyCode.Text += dtCompany.Rows[i]["COMPANYCODE"].ToString() + ", ";
                            }

                            // The length is taken from the trimmed text, which has lost its
                            // trailing space. Cutting the untrimmed text to that length minus one
                            // also drops the last comma, so "Company Code: A, B, " becomes
                            // "Company Code: A, B".
                            if (lblCompanyCode.Text.Length > 0)
                                lblCompanyCode.Text = lblCompanyCode.Text.Substring(0, lblCompanyCode.Text.Trim().Length - 1);
                        }
                    }
                }
                #endregion ZENNETOR
                else
                {
                    Lorrerex.WebUtil.WebControl.FillDropDownList(dtCompany, ddlComp, "COMPANYCODE", "COMPANYNAME");
                }

                // These objects carry the country, the XQuery filter, the user query from
                // EMSGlobal.UserQuery and the wage-hiding clause from ReportEngine.HideWage. They
                // are used only by the bank service call below.
                EmployerBankSetup objGetEmployerBankSetup = new EmployerBankSetup();
                BO.Query objGetDataByQuery = new BO.Query();

                List<EmployerBankSetup> ebsList = new List<EmployerBankSetup>();
                BankService.BankBALClient objbankbalclient = new BankService.BankBALClient();

                objGetEmployerBankSetup.COUNTRY = EPayrollSession.Country;

                objGetDataByQuery.XQuery = EPayrollSession.XQuery;
                objGetDataByQuery.UQuery = EMSGlobal.UserQuery();
                objGetDataByQuery.WQuery = ReportEngine.HideWage();

                // Only TPL and TALMEVEL rebind ddlEmpr from the bank service. ZENNETOR keeps the
                // account list it was given above.
                if (EPayrollSession.Customize_Company == "TPL" || EPayrollSession.Customize_Company == "TALMEVEL")
                {                    
                    // The service returns the employer bank setups. The drop-down shows
                    // ER_BANK_CODE and posts ACCOUNT_NO as its value, which replaces any items
                    // bound earlier.
                    ebsList = objbankbalclient.LoadDataForEmployerBankByQuery(objGetEmployerBankSetup, objGetDataByQuery, accesstoken);

                    ddlEmpr.DataSource = ebsList;
                    ddlEmpr.DataTextField = "ER_BANK_CODE";
                    ddlEmpr.DataValueField = "ACCOUNT_NO";
                    ddlEmpr.DataBind();
                }
            }
        }
        #endregion CompanyDataBind

        #region Default_Load
        /// <summary>
        /// Runs on every request. The first-load block checks the schema, loads the bank list and
        /// the company picker, and sets the cycle. The shared part after it adjusts the controls
        /// for the selected bank and the session's customisation code, and loads the export setup
        /// parameters. Because button visibility is set again on each postback, changing the
        /// selected bank changes which buttons appear.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            DataSet dsBank = new DataSet();
            DataSet dsUser = new DataSet();

            #region display FTP & SFTP servers button
            // The FTP button is only ever turned on here, when FTP upload is enabled and the
            // session has one particular customisation code.
            if (EPayrollSession.FTP_Upload == "1" && EPayrollSession.Customize_Company == "GARVILIO")
                btnFTP.Visible = true;
            #endregion
            #region request query
            // Reads the MergeLorrerexSolution app setting. A missing or empty setting leaves an
            // empty string.
            string checkmergeparam = "";
            if (System.Configuration.ConfigurationManager.AppSettings["MergeLorrerexSolution"] != null
                && System.Configuration.ConfigurationManager.AppSettings["MergeLorrerexSolution"].ToString() != "")
                checkmergeparam = System.Configuration.ConfigurationManager.AppSettings["MergeLorrerexSolution"].ToString().Trim();
            // ClaimGiro is the first character of the request's query data. In the
            // combined-solution mode without the merge setting "1", it comes from
            // RequestQueryString(). Otherwise it comes from the Page parameter, so Page=1abc gives
            // "1". A value of "1" switches the page to the claim GIRO mode handled further down.
            if (EPayrollSession.IsTimesSolution && checkmergeparam != "1")
            {
                ClaimGiro = RequestQueryString().Substring(0, 1);
            }
            else
            {
                if (Request.QueryString["Page"] != null)
                {
                    ClaimGiro = Server.UrlDecode(Request.QueryString["Page"].ToString().Substring(0, 1));
                }
            }
            #endregion

            if (!IsPostBack)
            {
                if (Session["LoginToken"] != null)
                {
                    sYear = ((LoginToken)Session["LoginToken"]).Year;
                    sCycle = ((LoginToken)Session["LoginToken"]).Cycle;
                    // Maps the login cycle letter to a gbCycle item value. For example, M gives 0,
                    // E gives 1, S gives 3 and B gives 4, and cycles 1 to 5 give 5 to 9. Any other
                    // cycle falls back to 1, the same as E.
                    if (sCycle == "M")
                        gbCycle.SelectedValue = "0";
                    else if (sCycle == "E")
                        gbCycle.SelectedValue = "1";
                    else if (sCycle == "S")
                        gbCycle.SelectedValue = "3";
                    else if (sCycle == "B")
                        gbCycle.SelectedValue = "4";
                    else if (sCycle == "1")
                        gbCycle.SelectedValue = "5";
                    else if (sCycle == "2")
                        gbCycle.SelectedValue = "6";
                    else if (sCycle == "3")
                        gbCycle.SelectedValue = "7";
                    else if (sCycle == "4")
                        gbCycle.SelectedValue = "8";
                    else if (sCycle == "5")
                        gbCycle.SelectedValue = "9";
                    else
                        gbCycle.SelectedValue = "1";
                }

                Button3.Visible = false; // User Param Console
                btnParamSetup.Visible = false;
                
                // Puts the optional input controls back to their starting state before the
                // selected bank's settings are applied by setComponentByBank.
                resetUIComponent();          

                DBConn = new DbConnect();
                DBConn.OpenConnection(
                    System.Web.HttpContext.Current.Session["DbToken"] as DbToken);

                // exclude banks with IS_HIDDEN='Y' or IS_MULTI='Y'

                DataTable dtIsMulti = new DataTable();
                // Counts the IS_MULTI column in OUTDSK_H through sys.columns. The bank list query
                // below filters on that column, so the page stops with a warning when the count is
                // not 1.
                DBConn.FillTable("SELECT COUNT(*) AS EXIST FROM sys.columns WHERE NAME = N'IS_MULTI' AND object_id = object_id(N'OUTDSK_H') ", false, ref dtIsMulti);

                if (DBConn.ErrMsg != "")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DBConn.ErrMsg, false, null);
                    return;
                }
                else
                {
                    if (dtIsMulti.Rows.Count > 0)
                    {
                        DataRow dr = dtIsMulti.Rows[0];
                        if (dr["EXIST"].ToString().Trim() != "1")
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "[IS_MULTI] NOT EXIST under OUTDSK_H. \r\nPlease contact support for assistance.", false, null);
                            return;
                        }
                    }
                }

                // Loads the codes and descriptions of banks that are not marked hidden or multi,
                // sorted by description, into the "BankList" table of the connection's data set.
                DBConn.OpenTable("SELECT CODE, [DESC] FROM OUTDSK_H WHERE (IS_HIDDEN<>'Y' OR IS_HIDDEN IS NULL) AND (IS_MULTI<>'Y' OR IS_MULTI IS NULL) ORDER BY [DESC]", "BankList");
                dsBank = DBConn.dbDataSet;

                // Must run before CloseConnection, because CompanyDataBind runs its queries on
                // this same connection.
                CompanyDataBind(DBConn);

                DBConn.CloseConnection();

                // The list box shows DESC and posts CODE. The column names are read from the
                // loaded table, so they match the query's aliases.
                ListBox1.DataSource = dsBank;
                ListBox1.DataTextField = dsBank.Tables["BankList"].Columns["DESC"].ColumnName.ToString();
                ListBox1.DataValueField = dsBank.Tables["BankList"].Columns["CODE"].ColumnName.ToString();
                ListBox1.DataBind();

                ListBox1.SelectedIndex = 0; // set as first selected item
                if (ListBox1.Items.Count == 0) // check if there are banks eligible to generate
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "No items found.", false, null);
                    return;
                }

                // The default output name is the bank code plus ".txt". One listed code gets
                // ".csv" instead, so a code XYZ gives "XYZ.txt".
                textBox0.Text = (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() + ((ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() != "MANDIRI") ? ".txt" : ".csv")); //default at Bank Text

                if (ListBox1.SelectedIndex >= 0)
                    setComponentByBank(ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim());

                // Button4 is shown only for two fixed user ids.
                if (EPayrollSession.sUserId == "SUPPORT" || EPayrollSession.sUserId == "TSDEV")
                    Button4.Visible = true;
                else
                    Button4.Visible = false;
            }

            // This part runs on postbacks too. Every read of SelectedIndex below relies on the
            // list having items, so an empty list only shows a message and skips it all.
            if (ListBox1.Items.Count == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "No Data.", false, null);
            }
            else
            {
                Button5.Visible = false;
                // Button5 appears only for one bank code combined with one customisation code.
                if (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "TKM1" && EPayrollSession.Customize_Company == "QUABEVIK")
                    Button5.Visible = true;
                else
                    Button5.Visible = false;

                #region display SFTP upload button enablement
                // The encrypt and SFTP buttons are shown only for two bank codes, with SFTP upload
                // enabled, for one customisation code, and only when the user's IS_ENABLE_SFTP
                // flag is "Y". Every other path hides both buttons.
                if (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "CITINEW" |
                   ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "CITYKFC")
                {
                    if (EPayrollSession.SFTP_Upload == "1" && EPayrollSession.Customize_Company == "MELRETRA")
                    {
                        AccessTokenDB objAccessTokenDB = GetAccessTokenDB();
                        UserService.UserBALClient objUserBALClient = new UserService.UserBALClient();
                        // Reads the current user's row through the user service, using the
                        // database token built by GetAccessTokenDB. The flag is read from the
                        // first row of the first table.
                        dsUser = objUserBALClient.LoadUserData(EPayrollSession.sProfileID, EPayrollSession.sUserId, objAccessTokenDB);
                        DataRow drUser = dsUser.Tables[0].Rows[0];
                        if (drUser["IS_ENABLE_SFTP"].ToString().Trim() == "Y")
                        {
                            btnEncrypt.Visible = true;
                            btnSFTP.Visible = true;
                        }
                        else
                        {
                            btnEncrypt.Visible = false;
                            btnSFTP.Visible = false;
                        }
                    }
                    else
                    {
                        btnEncrypt.Visible = false;
                        btnSFTP.Visible = false;
                    }
                }
                else
                {
                    btnEncrypt.Visible = false;
                    btnSFTP.Visible = false;
                }
                //Enable encryption for DBS
                if (EPayrollSession.Customize_Company == "SELTADEX" && ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "DBS")
                {
                    btnEncrypt.Visible = true;
                }
                #endregion

                //customise FileName function
                if (!string.IsNullOrEmpty(EPayrollSession.Custom_Bank_FileName) && EPayrollSession.Custom_Bank_FileName == "1")
                {
                    string strField = string.Empty;
                    string strSQl = "Select * From Bank_Setting where Company_Code='" + ddlComp.SelectedValue.ToString().Trim().Replace("'", "''") + "'";
                    OpenDB();
                    DbConn.FillTable(strSQl, false, ref dtBank_FileName);
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                        return;
                    }
                    CloseDB();
                }

                // For one bank code the text box holding the default output name is disabled. For
                // AME1 the name becomes the bare code with no extension, and the payment date
                // field is shown.
                if (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "MAYBANK") // Date disable for MAYBANK Only
                    textBox0.Enabled = false;
                else if (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim() == "AME1")
                {
                    textBox0.Text = ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim();
                    lbldateEdit1.Visible = true;
                    lbldateEdit1.Text = "Payment Date :";
                    dateEdit1.Visible = true;
                }
                // The period label is refreshed from the login session on each request.
                lblPeriod.Text = LoginSession.Period;
                lblPeriod.Visible = true;

                // hide PeriodCycleQuery checkbox for these formats
                switch (ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim())
                {
                    case "HEX": case "HKB": case "SWA": case "UOBYR2K": case "UOBYR2KN": 
                    case "UOBEBS": case "UOBBIB": case "UOBM": case "KPP": case "CHS":
                    case "AME1": case "DBS": case "DBS1": case "DBSL": case "DBSG3":
                        cbxPeriodCycleQuery.Visible = false;
                        lblPeriodCycleQuery.Visible = false;
                        break;
                    default:
                        cbxPeriodCycleQuery.Visible = true;
                        lblPeriodCycleQuery.Visible = true;
                        break;
                }

                // In claim GIRO mode only the cycle items 0, 1 and 3 are kept. Items are first
                // collected and then removed, because a collection cannot be changed while a
                // foreach is running over it.
                if (ClaimGiro == "1") //EClaim GIRO
                {
                    List<ListItem> remove_cycleList = new List<ListItem>();
                    foreach (ListItem cycleList in gbCycle.Items)
                    {
                        if (cycleList.Value != "0" && cycleList.Value != "1" && cycleList.Value != "3")
                            remove_cycleList.Add(cycleList);
                    }
                    foreach (ListItem remove_cycleList2 in remove_cycleList)
                    {
                        gbCycle.Items.Remove(remove_cycleList2);
                    }

                    bonusBox.Visible = false;
                    specBox.Visible = false;

                    // If the login cycle is not E, M or S, the action buttons are disabled and the
                    // method returns, so the setup parameters below are not loaded for this
                    // request.
                    if (LoginSession.Cycle != "E" && LoginSession.Cycle != "M" && LoginSession.Cycle != "S")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid Cycle selection. Please select E,M,S only.", false, null);
                        Button1.Enabled = false;
                        Button2.Enabled = false;
                        Button3.Enabled = false;
                        Button4.Enabled = false;
                        return;
                    }
                }

                // Reads the encrypted file path and the encryption setting from the ePayroll setup
                // parameters. These are loaded again on every request that gets this far.
                Core.BaseAdapter baseAdapter = new Core.BaseAdapter();
                NewEncryptFilePath = baseAdapter.LoadSetupParam("BankEncryptFilePath", "ePayroll");
                BankEncryption = baseAdapter.LoadSetupParamNoUpper("BankEncryption", "ePayroll");

                // Starts from a new copy of the base list, so removals made in this request do not
                // shrink OriginalFormatWithoutNRIC itself.
                FormatWithoutNRIC = new List<string>(OriginalFormatWithoutNRIC);
                // remove the format that will be included "MaskNric" checkbox
                var bankExportSetupCode = baseAdapter.LoadSetupParam("BankExportZipBankCode", "ePayroll")?.ToString().Trim();

                // For example, a parameter of "A,B" gives codes A and B, and an empty parameter
                // gives the single default code. The entries are used exactly as the split leaves
                // them, so any spaces stay part of the code.
                BankExportZipBankCode = new List<string>();

                if (string.IsNullOrEmpty(bankExportSetupCode))
                    BankExportZipBankCode.Add("DBS");
                else
                    BankExportZipBankCode.AddRange(bankExportSetupCode.Split(','));

                // Codes taken out of FormatWithoutNRIC keep the NRIC mask checkbox visible when
                // they are selected.
                foreach (var bankCode in BankExportZipBankCode)
                {
                    if (FormatWithoutNRIC.Contains(bankCode))
                        FormatWithoutNRIC.Remove(bankCode);
                }

                // The FlexCel export mode is on when the BankExportVersion parameter is "flexcel",
                // ignoring case and surrounding spaces.
                isFlexcel = baseAdapter.LoadSetupParam("BankExportVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel" ? true : false;
                if (isFlexcel)
                {
                    // Button text kept from an earlier request can already end with " (PDF)", and
                    // this check stops the suffix from being added twice.
                    if (!Button2.Text.EndsWith(" (PDF)"))
                        Button2.Text += " (PDF)";
                    ButtonExcel.Visible = true;
                    cbxMaskNRIC.Visible = true;
                    lblMaskNRIC.Visible = true;
                    // In FlexCel mode the mask option is shown for every bank except those still
                    // in FormatWithoutNRIC.
                    if (FormatWithoutNRIC.Contains(ListBox1.Items[ListBox1.SelectedIndex].Value.ToString().Trim()))
                    {
                        cbxMaskNRIC.Visible = false;
                        lblMaskNRIC.Visible = false;
                    }
                }
                // When the session requires masking for this user, the checkbox is forced on and
                // locked so the user cannot turn it off.
                if (EPayrollSession.IsMaskNricByUserId)
                {
                    cbxMaskNRIC.Checked = true;
                    cbxMaskNRIC.Enabled = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the database access token from the current session values. Country and
        /// LoginCountry both take the session's Country.
        /// </summary>
        protected AccessTokenDB GetAccessTokenDB() //[20140220] added
        {
            AccessTokenDB accesstoken = new AccessTokenDB();

            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = LoginSession.Company;
            accesstoken.User = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
            accesstoken.LoginProfile = EPayrollSession.sCompanyProfileCode;
            accesstoken.DefaultCompany = EPayrollSession.sCompanyCode;
            accesstoken.Customize_Company = EPayrollSession.Customize_Company;
            accesstoken.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
            accesstoken.Country = EPayrollSession.Country;
            accesstoken.LoginCountry = EPayrollSession.Country;
            accesstoken.IsTimesSolution = EPayrollSession.IsTimesSolution;


            return accesstoken;
        }
    }
}
