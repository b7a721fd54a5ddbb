/*
 * Produces the bank, cash, cheque, TT and combined net-pay listings for the selected payroll
 * period and cycle. Page_Load sets up the cycle radio list and the listing types from setup
 * parameters, session tokens and the Page query string, whose first character switches claim giro
 * mode. Button1Click prepares data through the bank service and shows a Crystal report via
 * GenerateReport. The export buttons go through ExportReport, which prepares the same data (except
 * the direct-SQL cheque case), builds a FlexCel workbook in CreateReport and streams it as xlsx or
 * pdf. GetCycle turns the cycle selection and the bonus and special checkboxes into the CYCLE IN
 * (...) filter that both paths share. Page_Load sets _prnType, ClaimGiro, ShowHoldingIndicator and
 * accessToken on every request, so the event handlers rely on it having run first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FlexCel.Render;
using FlexCel.XlsAdapter;

using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.WebUtil;
using System.Configuration;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using Lorrerex.Web.Misc;
using MethodsUtil;

namespace Lorrerex.eSolution.ePayroll.BankCashCheq
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using Bank = Lorrerex.eSolution.ePayroll.BO.Bank;
    public class _Default : EPayrollBasePage
    {
        /// <summary>
        /// Service client used by BindCycle to load the cycle list for bank reports.
        /// </summary>
        private readonly CycleService.CycleBALClient _cycleBAL = new CycleService.CycleBALClient();
        /// <summary>
        /// Bank service client used by both report paths to call PrepareBankCashCheque before the
        /// listing is built. CreateReport makes its own separate client for loading the data.
        /// </summary>
        private readonly BankService.BankBALClient _bankBAL = new BankService.BankBALClient();
        /// <summary>
        /// Holds the print options collected from the checkboxes. Button1Click and ExportReport
        /// build it fresh on every click, and GenerateReport reads it, so it must be set before
        /// GenerateReport runs.
        /// </summary>
        private BankCashCheq.Controllers.GlobalParams _globalParams;
        /// <summary>
        /// Cookie named BankCashCheqCookies. Each report action gives it a one-year expiry and
        /// appends it to the response.
        /// </summary>
        readonly HttpCookie _mycookie = new HttpCookie("BankCashCheqCookies");
        /// <summary>
        /// First character of the Page query value, or of RequestQueryString() in the Times
        /// solution. The value "1" switches the page into claim giro mode, which trims the cycle
        /// list, clears the secondary cycle codes in GetCycle and requires generated data before
        /// anything is listed.
        /// </summary>
        private string ClaimGiro = string.Empty;
        /// <summary>
        /// Comma-separated cycle codes from the claim_giro setup description, for example "M,E" or
        /// a list whose first entry is "weekly". An empty value means the default cycle list is
        /// used.
        /// </summary>
        private string ShowCycle = string.Empty;
        /// <summary>
        /// Set to "1" only when the Bank_Cash_Cheque setup is "NEW" and its subcategory is "hold".
        /// When set, the Hold Listing type and the include-hold option become available.
        /// </summary>
        private string ShowHoldingIndicator = string.Empty;
        /// <summary>
        /// Crystal report built by GenerateReport for the print button path. It is not used by the
        /// FlexCel export path.
        /// </summary>
        private CrystalDecisions.CrystalReports.Engine.ReportDocument _rpt;
        /// <summary>
        /// Selected listing type (CASH, TT, BANK, CHEQ, ALL, ALL_R or hold). Page_Load re-reads it
        /// from DropDownList1 on every request, and every report and export switch branches on it.
        /// </summary>
        private string _prnType = string.Empty;
        /// <summary>
        /// Cycle code read from the login token on first load, used only to preselect the cycle
        /// radio button.
        /// </summary>
        private string _sCycle;

        /// <summary>
        /// Service token fetched in Page_Load and passed to the service calls in this class.
        /// </summary>
        private AccessToken accessToken;

        /// <summary>
        /// Server controls declared by the page markup; ASP.NET binds each one to the markup
        /// element with the same ID.
        /// </summary>
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlInputHidden chkcountry;
        protected HtmlInputHidden TokenValue;
        protected ScriptManager scriptManager;
        protected UpdatePanel upEmsDetails;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Label lblPeriodText;
        protected Label lblPeriod;
        protected Label lblReportType;
        protected DropDownList DropDownList1;
        protected Label Label1;
        protected DropDownList ddlSort;
        protected Label lblbankCharges;
        protected TextBox txtbankCharges;
        protected RadioButtonList gbCycle;
        protected CheckBox bonusBox;
        protected CheckBox specBox;
        protected Panel pnlBank;
        protected CheckBox chkHideSignature;
        protected CheckBox chkPrintBankSubTotal;
        protected CheckBox chkIncludeHold;
        protected CheckBox chkPrintBranchSubTotal;
        protected CheckBox chkHideSignature2;
        protected CheckBox chkGrandTotal;
        protected CheckBox chkPrintEtc;
        protected CheckBox chkMaskNRIC;
        protected HtmlGenericControl pnlGroup;
        protected Label Label2;
        protected DropDownList ddlStGroupField;
        protected Label Label3;
        protected DropDownList ddlNdGroupField;
        protected CheckBox chkGroup1NewPage;
        protected CheckBox chkGroup2NewPage;
        protected CheckBox chkGroup1Subtotal;
        protected CheckBox chkGroup2Subtotal;
        protected CheckBox chkExcludeZeroNettWage;
        protected Button Button1;
        protected Button btnExportPDF;
        protected Button btnExportExcel;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label5;

        /// <summary>
        /// Runs on every request. Claim giro mode, the hold indicator and _prnType must be
        /// recomputed before any click handler uses them, because fields do not survive between
        /// requests.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Reads the setup tables that decide which output buttons and listing types this
            // installation gets.
            Core.BaseAdapter baseAdapter = new Core.BaseAdapter();

            string AlternativeOutputValue = baseAdapter.LoadSetupParam("Bank_Cash_Cheque", "ePayroll").ToString().Trim();

            // In "NEW" mode the FlexCel export buttons replace the Crystal print button. NONE is
            // added to the second group-by list so CreateReport can map it to GroupBy.NONE.
            if (baseAdapter.LoadSetupParam("Bank_Cash_Cheque", "ePayroll").ToString().Trim() == "NEW")
            {
                btnExportPDF.Visible = true;
                btnExportExcel.Visible = true;
                Button1.Visible = false;
                // Checking FindByValue first keeps NONE from being added again on postbacks, since
                // the list items persist in view state.
                if (ddlNdGroupField.Items.FindByValue("NONE") == null)
                    ddlNdGroupField.Items.Add("NONE");

                // The hold listing is offered only when the same setup entry's subcategory reads
                // "hold", ignoring case and surrounding spaces.
                ShowHoldingIndicator = baseAdapter.LoadSubCategory("Bank_Cash_Cheque", "ePayroll").ToLower().Trim() == "hold" ? "1" : "";
            }

            // An empty description later means the default cycle list is kept, only trimmed to the
            // mid, end and special entries.
            ShowCycle = baseAdapter.LoadSetupParamDesc("claim_giro", "ePayroll");

            // Fetched on every request because the field is not kept between postbacks.
            accessToken = GetAccessToken();

            // Captured here so the click handlers see the type the user submitted.
            // DropDownList1SelectedIndexChanged overwrites it when the type changes.
            _prnType = DropDownList1.SelectedValue.Trim();

            // The country goes into a hidden input, which makes it available to the page and
            // drives the Malaysia-only bank charges field below.
            chkcountry.Value = EPayrollSession.Country.ToString().Trim();

            string MergeLorrerexSolution = "";
            // The MergeLorrerexSolution switch decides whether the claim giro flag comes from
            // RequestQueryString() or from the Page query value.
            if (ConfigurationManager.AppSettings["MergeLorrerexSolution"] != null && ConfigurationManager.AppSettings["MergeLorrerexSolution"].ToString() != "")
                MergeLorrerexSolution = ConfigurationManager.AppSettings["MergeLorrerexSolution"].ToString().Trim();

            // A Times solution that is not merged takes the flag from RequestQueryString().
            // Otherwise the Page query value is URL-decoded and only its first character is kept,
            // so "1xyz" still means claim giro.
            if (EPayrollSession.IsTimesSolution && MergeLorrerexSolution != "1")
            {
                ClaimGiro = RequestQueryString().Substring(0, 1);
            }
            else
            {
                // With no Page parameter, ClaimGiro keeps its empty default, which means normal
                // mode.
                if (Request.QueryString["Page"] != null)
                {
                    ClaimGiro = Server.UrlDecode(Request.QueryString["Page"].ToString().Substring(0, 1));
                }
            }

            // Initial control setup happens once; later postbacks keep the user's selections
            // through view state.
            if (!IsPostBack)
            {
                // Only Malaysia shows the bank charges field. It starts at 0.00, and the export
                // passes it to BANKCHARGES on the bank listing.
                if (chkcountry.Value == "MALAYSIA")
                {
                    lblbankCharges.Visible = true;
                    txtbankCharges.Visible = true;
                    txtbankCharges.Text = "0.00";
                }

                //To load previous saved cycle
                if (Session["LoginToken"] != null)
                {
                    // Restores the cycle saved in the login token as a radio index, because
                    // GetCycle works from SelectedIndex.
                    _sCycle = ((LoginToken)Session["LoginToken"]).Cycle;
                    // Index map: M to 0, E to 1, S to 3, B to 4, F to 5 (the all-cycles index in
                    // GetCycle), weeks "1" to "5" to indexes 6 to 10. Index 2 (ALL in GetCycle) is
                    // never restored from the session.
                    switch (_sCycle)
                    {
                        case "M":
                            gbCycle.SelectedIndex = 0;
                            break;
                        case "E":
                            gbCycle.SelectedIndex = 1;
                            break;
                        case "S":
                            gbCycle.SelectedIndex = 3;
                            break;
                        case "B":
                            gbCycle.SelectedIndex = 4;
                            break;
                        case "F":
                            gbCycle.SelectedIndex = 5;
                            break;
                        case "1":
                            gbCycle.SelectedIndex = 6;
                            break;
                        case "2":
                            gbCycle.SelectedIndex = 7;
                            break;
                        case "3":
                            gbCycle.SelectedIndex = 8;
                            break;
                        case "4":
                            gbCycle.SelectedIndex = 9;
                            break;
                        case "5":
                            gbCycle.SelectedIndex = 10;
                            break;
                        // Any unknown or empty cycle code falls back to index 1, the end-of-month
                        // position.
                        default:
                            gbCycle.SelectedIndex = 1;
                            break;

                    }
                }

                // Appended at the end so existing list positions stay the same. The value "hold"
                // is what CreateReport and DropDownList1SelectedIndexChanged test for.
                if (ShowHoldingIndicator == "1")
                {
                    DropDownList1.Items.Insert(DropDownList1.Items.Count, new ListItem("Hold Listing", "hold"));
                }

                // Claim giro mode does not get the listing with remarks. ALL_R is otherwise
                // handled like ALL, with IsIncludeRemark set.
                if (ClaimGiro != "1")
                {
                    DropDownList1.Items.Insert(DropDownList1.Items.Count, new ListItem("Bank, Cash, Cheq Listing (with remark)", "ALL_R"));
                }
            }//if (!IsPostBack)

            // Runs on every request, so the period label always matches the current login session.
            lblPeriod.Text = LoginSession.Period;
            lblPeriod.Visible = true;//BCCH and BCCHALL

            // Claim giro cycle handling applies only to single-currency setups. Multi-currency
            // claim giro keeps the full radio list.
            if (ClaimGiro == "1" && EPayrollSession.sMultiCurrency != "MULTI")
            {
                if (!IsPostBack)
                {
                    List<ListItem> itemToBeRemoved = new List<ListItem>();

                    // When the claim_giro description lists cycles, the radio list is rebuilt from
                    // it. Otherwise the existing list is only trimmed.
                    if (ShowCycle.Trim() != string.Empty)
                    {
                        // For example, "M,S" yields Mid Month (value 0) and Special Period (value
                        // 3). The values match the standard indexes, which is why GetCycle maps
                        // claim giro by SelectedValue and not by index.
                        string[] cycle = ShowCycle.Split(new Char[] { ',' });
                        gbCycle.Items.Clear();
                        // Tokens other than M, E and S add nothing here. A leading "weekly" token
                        // is handled after the loop.
                        for (int i = 0; i < cycle.Count(); i++)
                        {
                            if (cycle[i].ToString().Trim() == "M")
                                gbCycle.Items.Add(new ListItem("Mid Month", "0"));
                            if (cycle[i].ToString().Trim() == "E")
                                gbCycle.Items.Add(new ListItem("End Month", "1"));
                            if (cycle[i].ToString().Trim() == "S")
                                gbCycle.Items.Add(new ListItem("Special Period", "3"));
                        }

                        // cycle config has weekly cycle
                        if (cycle[0].ToString().ToLower().Trim() == "weekly")
                        {
                            // Weekly cycles get values 6 to 10, the same values GetCycle and
                            // UpdateClaimPaymentPeriod map to cycle codes "1" to "5". Three
                            // columns keep the longer list compact.
                            gbCycle.Items.Add(new ListItem("Week 1", "6"));
                            gbCycle.Items.Add(new ListItem("Week 2", "7"));
                            gbCycle.Items.Add(new ListItem("Week 3", "8"));
                            gbCycle.Items.Add(new ListItem("Week 4", "9"));
                            gbCycle.Items.Add(new ListItem("Week 5", "10"));
                            gbCycle.RepeatColumns = 3;
                        }

                    }
                    else
                    {
                        // Without a configured list, only values 0, 1 and 3 (mid, end, special)
                        // are kept. Removal is collected first because changing Items while
                        // enumerating it would throw.
                        foreach (ListItem li in gbCycle.Items)
                        {
                            if (li.Value != "0" && li.Value != "1" && li.Value != "3")
                                itemToBeRemoved.Add(li);
                        }

                        foreach (ListItem li in itemToBeRemoved)
                        {
                            gbCycle.Items.Remove(li);
                        }
                    }

                    // Bonus and special add-ons do not apply in claim giro mode. GetCycle clears
                    // the secondary codes in that mode anyway.
                    bonusBox.Visible = false;
                    specBox.Visible = false;

                    // The configuration is split again to decide how the initial selection is
                    // made.
                    if (ShowCycle != string.Empty)
                    {
                        string[] cycle = ShowCycle.Split(new Char[] { ',' });
                        // Only the first token is checked, so "weekly" must be listed first to
                        // turn on weekly mode.
                        if (cycle[0].ToString().ToLower().Trim() == "weekly")
                        {
                            // Maps the session's week code to the radio value, for example "3" to
                            // value "8". Any other code selects Week 1 (value "6").
                            String sCycle = LoginSession.Cycle;
                            if (sCycle == "1")

                                gbCycle.SelectedValue = "6";
                            else if (sCycle == "2")
                                gbCycle.SelectedValue = "7";
                            else if (sCycle == "3")
                                gbCycle.SelectedValue = "8";
                            else if (sCycle == "4")
                                gbCycle.SelectedValue = "9";
                            else if (sCycle == "5")
                                gbCycle.SelectedValue = "10";
                            else
                                gbCycle.SelectedValue = "6";
                        }
                        else
                        {
                            // Non-weekly claim giro accepts only E, M or S sessions. On failure
                            // the exports are disabled and Page_Load returns early, which also
                            // skips the NRIC mask lock below.
                            if (!CycleValidate())
                                return;
                        }
                    }
                    else
                    {
                        // With no configured list the same E/M/S check applies, because only mid,
                        // end and special remain on the radio list.
                        if (!CycleValidate())
                            return;
                    }
                }
            }
            // To get employee NRIC mask based on user
            if (EPayrollSession.IsMaskNricByUserId)
            {
                // When the user's profile forces NRIC masking, the box is checked and locked so
                // the export always masks. This line is not reached when a cycle check above
                // returns early.
                chkMaskNRIC.Checked = true;
                chkMaskNRIC.Enabled = false;
            }

        }//end of private void Page_Load(object sender, EventArgs e)

        #region METHODS
        private bool CycleValidate()
        {
            // The check uses the session cycle, not the radio selection. Weekly or bonus sessions
            // fail here.
            if (LoginSession.Cycle != "E" && LoginSession.Cycle != "M" && LoginSession.Cycle != "S")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning,
                    "Invalid Cycle selection. Please select E,M,S only.", false, null);
                // Only the export buttons are disabled. Button1 is not changed by this check.
                btnExportPDF.Enabled = false;
                btnExportExcel.Enabled = false;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Get the selected payment date mode
        /// </summary>
        private string GetCycle()
        {
            // Up to four cycle codes are collected: main cycle, last cycle, primary and trailing
            // add-ons. Duplicates are harmless inside the SQL IN list.
            string cYcl = "";
            string cLastCyc = "";//change from Tmp_Cyc
            string pYcl = "";//change from Cyc 
            string tLastCyc = "";// change from Tmp_Cyc
            // The result is a SQL fragment that callers insert into queries and service calls, for
            // example "CYCLE IN ('E', 'E', 'E', 'E')".
            string cycleQuery = "CYCLE IN ('";
            // Index 5 is the all-cycles choice. It returns a fixed list of every cycle code and
            // ignores the bonus and special boxes.
            if (gbCycle.SelectedIndex == 5)//BCCHALL
                cycleQuery += "E','M','S','B','1','2','3','4','5')";
            else//BCCH And BCCHALL
            {
                // For mid and end month, all four combinations of the two checkboxes are listed.
                // For example, M with special only gives "MSSS", which becomes CYCLE IN ('M', 'S',
                // 'S', 'S').
                if (gbCycle.SelectedIndex == 0 && specBox.Checked == false && bonusBox.Checked == false)//M
                {
                    cYcl = "M";
                    cLastCyc = "M";
                    pYcl = "M";
                    tLastCyc = "M";
                }
                else if (gbCycle.SelectedIndex == 0 && specBox.Checked == true && bonusBox.Checked == false)//M+S
                {
                    cYcl = "M";
                    cLastCyc = "S";
                    pYcl = "S";
                    tLastCyc = "S";
                }
                else if (gbCycle.SelectedIndex == 0 && specBox.Checked == false && bonusBox.Checked == true)//M+B
                {
                    cYcl = "M";
                    cLastCyc = "B";
                    pYcl = "B";
                    tLastCyc = "B";
                }
                else if (gbCycle.SelectedIndex == 0 && specBox.Checked == true && bonusBox.Checked == true)//M+B+S
                {
                    // With both add-ons, bonus takes the second slot and special the last two, so
                    // M+B+S yields CYCLE IN ('M', 'B', 'S', 'S').
                    cYcl = "M";
                    cLastCyc = "B";
                    pYcl = "S";
                    tLastCyc = "S";
                }
                else if (gbCycle.SelectedIndex == 1 && specBox.Checked == false && bonusBox.Checked == false)//E
                {
                    cYcl = "E";
                    cLastCyc = "E";
                    pYcl = "E";
                    tLastCyc = "E";
                }
                else if (gbCycle.SelectedIndex == 1 && specBox.Checked == false && bonusBox.Checked == true)//E+B
                {
                    cYcl = "E";
                    cLastCyc = "B";
                    pYcl = "B";
                    tLastCyc = "B";
                }
                else if (gbCycle.SelectedIndex == 1 && specBox.Checked == true && bonusBox.Checked == false)//E+S
                {
                    cYcl = "E";
                    cLastCyc = "S";
                    pYcl = "S";
                    tLastCyc = "S";
                }
                else if (gbCycle.SelectedIndex == 1 && specBox.Checked == true && bonusBox.Checked == true)//E+B+S
                {
                    cYcl = "E";
                    cLastCyc = "B";
                    pYcl = "S";
                    tLastCyc = "S";
                }
                else if (gbCycle.SelectedIndex == 2)//ALL
                {
                    // Index 2 covers both month-end and mid-month. Special replaces the third code
                    // and bonus the fourth, so with both boxes checked the result is ('E', 'M',
                    // 'S', 'B').
                    cYcl = "E";
                    cLastCyc = "M";
                    pYcl = "E";
                    tLastCyc = "M";
                    if (specBox.Checked)
                    {
                        pYcl = "S";
                    }
                    if (bonusBox.Checked)
                    {
                        tLastCyc = "B";
                    }
                }
                else if (gbCycle.SelectedIndex == 3)//S
                {
                    // Special, bonus and the weekly indexes follow one pattern: the same code four
                    // times, then S replaces the third slot and B the fourth when their boxes are
                    // checked.
                    cYcl = "S";
                    cLastCyc = "S";
                    pYcl = "S";
                    tLastCyc = "S";
                    if (specBox.Checked)
                    {
                        pYcl = "S";
                    }
                    if (bonusBox.Checked)
                    {
                        tLastCyc = "B";
                    }
                }
                else if (gbCycle.SelectedIndex == 4)//B
                {
                    cYcl = "B";
                    cLastCyc = "B";
                    pYcl = "B";
                    tLastCyc = "B";
                    if (specBox.Checked)
                    {
                        pYcl = "S";
                    }
                    if (bonusBox.Checked)
                    {
                        tLastCyc = "B";
                    }
                }
                else if (gbCycle.SelectedIndex == 6)//Week1
                {
                    // Week indexes 6 to 10 map to cycle codes "1" to "5".
                    cYcl = "1";
                    cLastCyc = "1";
                    pYcl = "1";
                    tLastCyc = "1";
                    if (specBox.Checked)
                    {
                        pYcl = "S";
                    }
                    if (bonusBox.Checked)
                    {
                        tLastCyc = "B";
                    }
                }
                else if (gbCycle.SelectedIndex == 7)//Week2
                {
                    cYcl = "2";
                    cLastCyc = "2";
                    pYcl = "2";
                    tLastCyc = "2";
                    if (specBox.Checked)
                    {
                        pYcl = "S";
                    }
                    if (bonusBox.Checked)
                    {
                        tLastCyc = "B";
                    }
                }
                else if (gbCycle.SelectedIndex == 8)//Week3
                {
                    cYcl = "3";
                    cLastCyc = "3";
                    pYcl = "3";
                    tLastCyc = "3";
                    if (specBox.Checked)
                    {
                        pYcl = "S";
                    }
                    if (bonusBox.Checked)
                    {
                        tLastCyc = "B";
                    }
                }
                else if (gbCycle.SelectedIndex == 9)//Week4
                {
                    cYcl = "4";
                    cLastCyc = "4";
                    pYcl = "4";
                    tLastCyc = "4";
                    if (specBox.Checked)
                    {
                        pYcl = "S";
                    }
                    if (bonusBox.Checked)
                    {
                        tLastCyc = "B";
                    }
                }
                else if (gbCycle.SelectedIndex == 10)//Week5
                {
                    cYcl = "5";
                    cLastCyc = "5";
                    pYcl = "5";
                    tLastCyc = "5";
                    if (specBox.Checked)
                    {
                        pYcl = "S";
                    }
                    if (bonusBox.Checked)
                    {
                        tLastCyc = "B";
                    }
                }

                // In claim giro mode the radio list may have been rebuilt, so indexes no longer
                // line up. The main code is taken from SelectedValue and the other three slots are
                // cleared, giving a single code such as CYCLE IN ('E').
                if (ClaimGiro == "1")
                {
                    cLastCyc = "";
                    pYcl = "";
                    tLastCyc = "";
                    // Value "0" becomes M, "1" E, "3" S, and "6" to "10" become weeks "1" to "5".
                    if (gbCycle.SelectedValue == "0")
                        cYcl = "M";
                    else if (gbCycle.SelectedValue == "1")
                        cYcl = "E";
                    else if (gbCycle.SelectedValue == "3")
                        cYcl = "S";
                    else if (gbCycle.SelectedValue == "6")
                        cYcl = "1";
                    else if (gbCycle.SelectedValue == "7")
                        cYcl = "2";
                    else if (gbCycle.SelectedValue == "8")
                        cYcl = "3";
                    else if (gbCycle.SelectedValue == "9")
                        cYcl = "4";
                    else if (gbCycle.SelectedValue == "10")
                        cYcl = "5";
                }

                // Every code here is one character, so each string position is one cycle code.
                string sCycles = cYcl + cLastCyc + pYcl + tLastCyc;
                // Every character except the last gets a closing quote and separator, and the last
                // closes the list. With no code chosen at all, the string is empty and indexing
                // its last character throws.
                for (int i = 0; i < sCycles.Length - 1; i++)
                {
                    cycleQuery += sCycles[i] + "', '";
                }
                cycleQuery += sCycles[sCycles.Length - 1] + "')";
            }
            return cycleQuery;
        }


        /// <summary>
        /// populate the static parameter
        /// </summary>
        private BankExport.Controllers.StaticParams GetStaticParams()
        {
            // Builds the parameter set that the Crystal report controllers receive in
            // GenerateReport.
            BankExport.Controllers.StaticParams _sParams = new BankExport.Controllers.StaticParams();
            // Reads the session tokens directly. Both must be present, or the casts fail with a
            // null reference.
            _sParams.CUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.Trim();
            _sParams.CPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();
            // A six-character period splits into year and month, for example "202403" into "2024"
            // and "03". Any other length leaves CYear and CMonth unset.
            if (_sParams.CPeriod.Trim().Length == 6)
            {
                _sParams.CYear = _sParams.CPeriod.Substring(0, 4);
                _sParams.CMonth = _sParams.CPeriod.Substring(4, 2);
            }

            _sParams.CustomId = "";
            // The radio value, not its index, is stored as the numeric cycle. Claim giro lists
            // keep values 0, 1, 3 and 6 to 10.
            _sParams.Cycle = Convert.ToInt16(gbCycle.SelectedValue);
            // The same cycle filter that PrepareBankCashCheque receives, so the report and the
            // prepared data agree.
            _sParams.CycleQuery = GetCycle();
            _sParams.IncludeSpecial = specBox.Checked;
            _sParams.IncludeBonus = bonusBox.Checked;

            // This condition holds for every type except ALL_R, so every other type carries the
            // grouping choices into the parameters.
            if (_prnType == "ALL" || _prnType != "ALL_R")//BCCHALL or other
            {
                _sParams.ComboBox1 = ddlStGroupField.SelectedValue.Trim();
                _sParams.ComboBox2 = ddlNdGroupField.SelectedValue.Trim();
                _sParams.CheckBox1 = chkGroup1NewPage.Checked;
                _sParams.CheckBox2 = chkGroup1Subtotal.Checked;
                _sParams.CheckBox3 = chkGroup2NewPage.Checked;
                _sParams.CheckBox4 = chkGroup2Subtotal.Checked;
            }

            return _sParams;
        }

        /// <summary>
        /// generate the report
        /// </summary>
        private void GenerateReport()
        {
            // Renders the Crystal version of the listing. The data must already have been prepared
            // through PrepareBankCashCheque, and _globalParams must be set.
            string title = string.Empty;

            // Types outside this switch, such as "hold", leave _rpt unassigned. Hold is only
            // offered alongside the export buttons, in NEW mode.
            switch (_prnType)
            {
                case "CASH":
                    title = "Cash Listing";
                    _rpt = new BankCashCheq.Reports.Controllers.CashList().GenerateReport(GetStaticParams(), _globalParams);
                    break;
                case "TT":
                    title = "TT Listing";
                    // TT uses the bank listing controller and is told apart only through PrnType
                    // in the shared parameters.
                    _globalParams.PrnType = "TT";
                    _rpt = new BankCashCheq.Reports.Controllers.BankList().GenerateReport(GetStaticParams(), _globalParams);
                    break;
                case "BANK":
                    title = "Bank Listing";
                    _rpt = new BankCashCheq.Reports.Controllers.BankList().GenerateReport(GetStaticParams(), _globalParams);
                    break;
                case "CHEQ":
                    title = "Cheq Listing";
                    _rpt = new BankCashCheq.Reports.Controllers.CheqList().GenerateReport(GetStaticParams(), _globalParams);
                    break;
                // ALL and ALL_R share one controller. The remark variant differs only through its
                // static parameters.
                case "ALL":
                case "ALL_R":
                    title = "All Listing";
                    _rpt = new BankCashCheq.Reports.Controllers.AllList().GenerateReport(GetStaticParams(), _globalParams);
                    break;
            }

            // Remove userid and query
            if ((_prnType == "ALL") || (_prnType == "ALL_R"))
            {
            }
            else
            {
                // With the print-user-and-query box cleared, the user ID and query fields in the
                // first group header are suppressed. This applies only when the selected text is
                // exactly "Bank Listing".
                if (!chkPrintEtc.Checked)
                {
                    if (DropDownList1.SelectedItem.Text == "Bank Listing")
                    {
                        _rpt.ReportDefinition.Sections["GroupHeaderSection1"].ReportObjects["USERID1"].ObjectFormat.EnableSuppress = true;//Userid.Hide = True
                        _rpt.ReportDefinition.Sections["GroupHeaderSection1"].ReportObjects["QUERY1"].ObjectFormat.EnableSuppress = true;//query.Hide=true
                    }
                }
            }

            // The viewer parameters point the viewer at mainrptframe.aspx, which displays the
            // report.
            var crvparam = new Lorrerex.eSolution.ePayroll.Reports.CrystalViewerParam
            {
                rptData = _rpt,
                rptViewerTitle = title,
                rptMapPath = "../Reports/mainrptframe.aspx"
            };

            // The report is stored in session under crViewerParam; each new print replaces the
            // previous one.
            Session["crViewerParam"] = crvparam;
            var crv = new Lorrerex.eSolution.ePayroll.Reports.CrystalViewer(Page, crvparam);
            // Outputs the Crystal viewer for the current page using the stored parameters.
            crv.ShowReport();
        }

        /// <summary>
        /// Excel is 1 and PDF is 2 implicitly. ExportReport treats every value except PDF as Excel.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF
        }


        /// <summary>
        /// Export the report to excel or pdf
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            // Users whose wage-hide flag is "Y" get an error prompt and no file. Any other flag
            // value allows the export.
            string sIsWageHIde = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (sIsWageHIde != "Y")
            {
                // The preference cookie is appended before the response is cleared below. Whether
                // it reaches the client depends on Response.Clear, which resets the output.
                _mycookie.Expires = DateTime.Now.AddYears(1);
                Response.AppendCookie(_mycookie);

                #region Sets the global parameters
                // The global parameters are rebuilt on every click, matching Button1Click, so
                // their values always follow the current checkbox state.
                _globalParams = new BankCashCheq.Controllers.GlobalParams
                {
                    PrintBankSubTotal = chkPrintBankSubTotal.Checked ? "true" : "false",
                    PrintBranchSubTotal = chkPrintBranchSubTotal.Checked ? "true" : "false",
                    HideSignature = chkHideSignature.Checked ? "true" : "false",
                    HideSignature2 = chkHideSignature2.Checked ? "true" : "false",
                    PageBrakeGranTotal = chkGrandTotal.Checked.ToString(),
                    bankCharges = (EPayrollSession.Country == "MALAYSIA") ? ((txtbankCharges.Text == "") ? "" : txtbankCharges.Text) : "0",
                    SortBy = ddlSort.SelectedValue.Trim()
                };
                #endregion

                #region Prepare the data
                // The company code and country go to the service so that it prepares data for this
                // company.
                var compObj = new Company
                {
                    Code = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode
                };

                // CompanyCountry.Country must already be created by the Company constructor, or
                // this assignment throws.
                compObj.CompanyCountry.Country.Code = ((EPayrollToken)Session["EPayrollToken"]).Country;

                // Data is prepared through the service in every case except a plain cheque listing
                // in a single-currency, non-claim-giro, non-Malaysia setup. In that case
                // CreateReport queries the cheque rows directly with the same test negated.
                if (EPayrollSession.sMultiCurrency == "MULTI" || ClaimGiro == "1" || _prnType != "CHEQ" || EPayrollSession.Country == "MALAYSIA")
                {

                    _bankBAL.PrepareBankCashCheque(new Bank
                        {
                            Bank_ID = _prnType
                        }, new Cycle
                        {
                            sCycle = GetCycle()
                        }, new Period
                        {
                            Value = ((LoginToken)Session["LoginToken"]).Period
                        }, new Query
                        {
                            UQuery = EMSGlobal.UserQuery(),
                            XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery,
                            WQuery = ReportEngine.HideWage(),
                            AccessQuery = ((LoginToken)Session["LoginToken"]).PayrollEntity.AccessQuery
                        }, compObj, new ReportUtility
                        {
                            Sort = (ddlSort.SelectedValue == "BANK_AC_NO") ? 0 : ((ddlSort.SelectedValue == "EMP_NAME") ? 1 : 2),
                            PrintZeroPayEmployee = chkExcludeZeroNettWage.Checked,
                            ClaimGiro = ClaimGiro,
                            Country = EPayrollSession.Country,
                            IncludeHold = chkIncludeHold.Checked
                        }, accessToken);
                }



                #endregion

                // A null result means CreateReport has already shown a "no record" message, so
                // nothing is written.
                XlsFile reportExcel = CreateReport();
                if (reportExcel != null)
                {
                    // The whole file is built in memory so that Content-Length can be set before
                    // any bytes are sent.
                    using (var excelStream = new MemoryStream())
                    {
                        switch (reportFormat)
                        {
                            case ReportFormat.PDF:
                                // The PDF is rendered from the FlexCel workbook rather than from a
                                // separate template.
                                using (var pdfFile = new FlexCelPdfExport())
                                {
                                    // ReplaceAllFonts replaces the workbook fonts with standard
                                    // PDF fonts when the PDF is written.
                                    pdfFile.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                    // Only the sheet made active here is exported, because
                                    // ExportSheet writes just the active sheet.
                                    reportExcel.ActiveSheet = 1; // optional, gets a nicer looking pdf
                                    pdfFile.Workbook = reportExcel;
                                    pdfFile.BeginExport(excelStream);
                                    pdfFile.ExportSheet();
                                    pdfFile.EndExport();
                                    // The stream is rewound after writing. ToArray below copies
                                    // the full buffer whatever the position is.
                                    excelStream.Position = 0;
                                    Response.Clear();
                                    // Echoes the page's hidden TokenValue back in a cookie named
                                    // fileDownloadToken alongside the file.
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    // The file is named from the type and period, for example
                                    // "BANK_Listing_202403.pdf".
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + _prnType + "_Listing_" + LoginSession.Period + ".pdf");
                                    Response.AddHeader("Content-Length", excelStream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(excelStream.ToArray());
                                    Response.Flush();
                                    // Response.End stops the request after the file, so no page
                                    // markup is added to the download.
                                    Response.End();
                                }
                                break;
                            default:
                                // The non-PDF branch saves the workbook as xlsx into the same
                                // memory stream.
                                reportExcel.Save(excelStream, FlexCel.Core.TFileFormats.Xlsx);
                                excelStream.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + _prnType + "_Listing_" + LoginSession.Period + ".xlsx");
                                Response.AddHeader("Content-Length", excelStream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                // The xlsx file is sent with the application/ms-excel content
                                // type. The headers, flush and end mirror the PDF branch.
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(excelStream.ToArray());
                                Response.Flush();
                                Response.End();
                                break;
                        }
                    }
                }
            }
            else
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "You are not authorize to perform this action");
        }

        /// <summary>
        /// Loads the listing rows for _prnType, applies the country-specific rounding and NRIC
        /// masking, and fills a FlexCel report model that produces the workbook. It returns null
        /// after showing a message when claim giro data is missing, and throws on an unsupported
        /// sort, group-by or country.
        /// </summary>
        protected XlsFile CreateReport()
        {
            // Local clients are opened per call and closed right after their single load.
            CompanyService.CompanyBALClient companyBal = new CompanyService.CompanyBALClient();
            BankService.BankBALClient bankBal = new BankService.BankBALClient();
            BankCashCheq.Reports.FlexcelReports.BankCashChequeModal rpt = null;

            // A fresh token is fetched here and shadows the field, so this method does not depend
            // on the token Page_Load stored.
            AccessToken accessToken = GetAccessToken();

            DataSet dataSet = null;
            // The period from the login token drives the report titles through getLongPeriod.
            var period = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();
            var companyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim();
            // companyCode is reused to hold the company name returned by the service. That name is
            // what appears as COMPANY on the report.
            companyCode = companyBal.LoadNamebyCode(new Company
            {
                Code = companyCode
            }, accessToken);
            // The company client is closed as soon as the name is loaded.
            companyBal.Close();

            // Each branch loads its own dataset, checks the claim giro data, optionally masks
            // NRIC, and creates the model subclass for that listing.
            switch (_prnType)
            {
                case "CASH":

                    // Malaysia uses the beneficiary-info variant of each loader. Other countries
                    // use the plain loader.
                    dataSet = (EPayrollSession.Country == "MALAYSIA")
                        ? bankBal.LoadAllCashWithBeneficiaryInfo(accessToken)
                        : bankBal.LoadAllCash(accessToken);
                    bankBal.Close();

                    // Claim giro listings depend on the claim giro bank file, so an empty first
                    // table stops the export with a message and a null result.
                    if (ClaimGiro == "1")
                    {
                        if (dataSet == null || dataSet.Tables[0] == null || dataSet.Tables[0].Rows.Count == 0)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Info,
                                "No record found. Please generate Claim Giro Bank file first.", false, null);
                            return null;
                        }
                    }

                    // Rounded amount with original amount kept, only for Malaysia
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        // A Malaysia cash listing keeps the exact amount in a new ACT_AMT column
                        // and rounds Amount in place. For example, 12.37 keeps ACT_AMT 12.37 and
                        // becomes Amount 12.35.
                        if (dataSet.Tables.Count > 0)
                        {
                            // The column is added even when there are no rows, so later code can
                            // always find ACT_AMT.
                            dataSet.Tables[0].Columns.Add("ACT_AMT", typeof(decimal));
                            if (dataSet.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow drow in dataSet.Tables[0].Rows)
                                {
                                    // The exact amount is copied first, because the next line
                                    // overwrites Amount.
                                    drow["ACT_AMT"] = Convert.ToDecimal(drow["Amount"].ToString());
                                    // Converting through ToString and back to decimal lets the
                                    // loop read Amount before it is rounded.
                                    drow["Amount"] = DoAmountRounding(Convert.ToDecimal(drow["Amount"].ToString()));
                                }
                            }
                        }
                    }

                    // The sort dropdown index is cast straight to the Sorting enum. For cash,
                    // DropDownList1SelectedIndexChanged lists Employee Name then Employee Code, so
                    // the item order must match the enum order.
                    rpt = new BankCashCheq.Reports.FlexcelReports.BankCashChequeCashModal(dataSet, (BankCashCheq.Reports.FlexcelReports.BankCashChequeModal.Sorting)ddlSort.SelectedIndex)
                    {
                        COMPANY = companyCode,
                        TITLE = "CASH LISTING FOR THE MONTH OF " + GlobalMethods.getLongPeriod(period, true).ToUpper(),
                        QUERY = "QUERY : ALL",
                        USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.Trim(),
                        CycleType = (BankCashCheq.Reports.FlexcelReports.BankCashChequeModal.Cycle)Convert.ToInt32(gbCycle.SelectedValue),
                        // number format
                        Decimal = (EPayrollSession.NoDecimal.ToLower() == "f"),
                        IncludeBonus = bonusBox.Checked,
                        IncludeSpecial = specBox.Checked
                    };
                    break;
                case "TT":
                    // The session query code is printed in the report header only when the
                    // print-user-and-query box is checked. A blank code prints as "ALL".
                    var query = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode.Trim();
                    dataSet = (EPayrollSession.Country == "MALAYSIA")
                        ? bankBal.LoadAllTtWithBeneficiaryInfo(accessToken)
                        : bankBal.LoadAllTt(accessToken);
                    bankBal.Close();
                    if (ClaimGiro == "1")
                    {
                        if (dataSet == null || dataSet.Tables[0] == null || dataSet.Tables[0].Rows.Count == 0)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Info,
                                "No record found. Please generate Claim Giro Bank file first.", false, null);
                            return null;
                        }
                    }
                    // Masking runs only when the dataset has a NEW_IC column, so sources without
                    // it are left unchanged.
                    if (chkMaskNRIC.Checked)
                    {
                       
                        // Reads skip_nric_alphabet from setup; "1" turns on the skip flag passed
                        // to MaskNRIC.
                        if (dataSet.Tables[0].Columns.Contains("NEW_IC") == true)
                        {
                            Core.BaseAdapter baseAdapter = new Core.BaseAdapter();
                            Boolean skip_nric_alphabet = baseAdapter.LoadSetupParam("skip_nric_alphabet", "ePayroll") == "1";
                            foreach (DataRow row in dataSet.Tables[0].Rows)
                            {
                                // Each row's NEW_IC is replaced by the masked value returned from
                                // PayslipEmployee.MaskNRIC.
                                string newIC = PayslipEmployee.MaskNRIC(row.Field<string>("NEW_IC"),skip_nric_alphabet);
                                row.SetField("NEW_IC", newIC);
                            }
                            // AcceptChanges commits the masked values so the table no longer
                            // reports them as edits.
                            dataSet.Tables[0].AcceptChanges();
                        }
                    }
                    // TT uses the bank model with isTT set. Signature, grand-total page break and
                    // bank subtotal options come from the checkboxes.
                    rpt = new BankCashCheq.Reports.FlexcelReports.BankCashChequeBankModal(dataSet, (BankCashCheq.Reports.FlexcelReports.BankCashChequeModal.Sorting)ddlSort.SelectedIndex)
                    {
                        COMPANY = companyCode,
                        TITLE = "TT LISTING FOR THE MONTH OF " + GlobalMethods.getLongPeriod(period, true).ToUpper(),
                        QUERY = chkPrintEtc.Checked ? ("QUERY : " + (query == "" ? "ALL" : query)) : "",
                        USERID = chkPrintEtc.Checked
                            ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.Trim()
                            : "",
                        CycleType = (BankCashCheq.Reports.FlexcelReports.BankCashChequeModal.Cycle)Convert.ToInt32(gbCycle.SelectedValue),
                        HideSignature = chkHideSignature.Checked,
                        HideSignature2 = chkHideSignature2.Checked,
                        NewPageGrandTotal = chkGrandTotal.Checked,
                        PRINTBANKIDGROUP = chkPrintBankSubTotal.Checked,
                        // number format
                        Decimal = (EPayrollSession.NoDecimal.ToLower() == "f"),
                        isTT = true,
                        IncludeBonus = bonusBox.Checked,
                        IncludeSpecial = specBox.Checked
                    };
                    break;
                case "BANK":
                    query = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode.Trim();
                    dataSet = (EPayrollSession.Country == "MALAYSIA")
                        ? bankBal.LoadAllBankExportWithBeneficiaryInfo(accessToken)
                        : bankBal.LoadAllBankExport(accessToken);
                    bankBal.Close();
                    if (ClaimGiro == "1")
                    {
                        if (dataSet == null || dataSet.Tables[0] == null || dataSet.Tables[0].Rows.Count == 0)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Info,
                                "No record found. Please generate Claim Giro Bank file first.", false, null);
                            return null;
                        }
                    }
                    if (chkMaskNRIC.Checked)
                    {
                        
                        if (dataSet.Tables[0].Columns.Contains("NEW_IC") == true)
                        {
                            Core.BaseAdapter baseAdapter = new Core.BaseAdapter();
                            Boolean skip_nric_alphabet = baseAdapter.LoadSetupParam("skip_nric_alphabet", "ePayroll") == "1";
                            foreach (DataRow row in dataSet.Tables[0].Rows)
                            {
                                string newIC = PayslipEmployee.MaskNRIC(row.Field<string>("NEW_IC"), skip_nric_alphabet);
                                row.SetField("NEW_IC", newIC);
                            }
                            dataSet.Tables[0].AcceptChanges();
                        }
                    }
                    // The bank report adds branch subtotals and, for Malaysia only, the bank
                    // charges text. Other countries always pass "0".
                    rpt = new BankCashCheq.Reports.FlexcelReports.BankCashChequeBankModal(dataSet, (BankCashCheq.Reports.FlexcelReports.BankCashChequeModal.Sorting)ddlSort.SelectedIndex)
                    {
                        COMPANY = companyCode,
                        TITLE = "BANK REPORT FOR THE MONTH OF " + GlobalMethods.getLongPeriod(period, true).ToUpper(),
                        QUERY = chkPrintEtc.Checked ? ("QUERY : " + (query == "" ? "ALL" : query)) : "",
                        USERID = chkPrintEtc.Checked
                            ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.Trim()
                            : "",
                        CycleType = (BankCashCheq.Reports.FlexcelReports.BankCashChequeModal.Cycle)
                        Convert.ToInt32(gbCycle.SelectedValue),
                        BANKCHARGES = (EPayrollSession.Country == "MALAYSIA") ? ((txtbankCharges.Text == "") ? "" : txtbankCharges.Text) : "0",
                        HideSignature = chkHideSignature.Checked,
                        HideSignature2 = chkHideSignature2.Checked,
                        NewPageGrandTotal = chkGrandTotal.Checked,
                        PRINTBANKIDGROUP = chkPrintBankSubTotal.Checked,
                        PRINTBRANCHGROUP = chkPrintBranchSubTotal.Checked,
                        // number format
                        Decimal = (EPayrollSession.NoDecimal.ToLower() == "f"),
                        IncludeBonus = bonusBox.Checked,
                        IncludeSpecial = specBox.Checked
                    };
                    break;
                case "CHEQ":
                    // The same test as in ExportReport decides whether prepared service data
                    // exists. Otherwise the cheque rows are read straight from the database.
                    if (EPayrollSession.sMultiCurrency == "MULTI" || ClaimGiro == "1" || EPayrollSession.Country == "MALAYSIA")
                    {
                        dataSet = (EPayrollSession.Country == "MALAYSIA")
                            ? bankBal.LoadAllChequeWithBeneficiaryInfo(accessToken)
                            : bankBal.LoadAllCheque(accessToken);
                        bankBal.Close();
                        if (ClaimGiro == "1")
                        {
                            if (dataSet == null || dataSet.Tables[0] == null || dataSet.Tables[0].Rows.Count == 0)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info,
                                    "No record found. Please generate Claim Giro Bank file first.", false, null);
                                return null;
                            }
                        }
                    }
                    else
                    {
                        // The cycle filter is built here and inserted into both the BANKTRX and
                        // P_HTRX conditions of the query below.
                        var tmpCycle = GetCycle();
                        // Uses the session's database token to open the shared DbConn connection.
                        DbToken dbToken = (DbToken)Session["DbToken"];
                        DbConn.OpenConnection(dbToken);
                        dataSet = new DataSet();
                        DataTable tbl = new DataTable();
                        // Cheque rows are summed from BANKTRX per employee, bank, account,
                        // transaction and remark for the period and cycle. A negative total is
                        // labelled OTHER, and the account number is aliased as CHEQNO. Employees
                        // must have a non-zero non-trial NETT_WAGE in P_HTRX, and a CHEQ EMP_BNK
                        // row for the same transaction. Company is filtered unless it is ALL, and
                        // user, extra and hide-wage clauses are appended. Period and company are
                        // bound as parameters; when DbConn.IsEncrypt is set, the amount columns go
                        // through Query.Decrypt.
                        bool flag = DbConn.OpenTable("SELECT RTRIM(EMP_NAME) EMP_NAME, RTRIM(NEW_IC) NEW_IC, RTRIM(T.EMP_NO) EMPCODE, CASE WHEN T.BANK_AMT < 0 THEN 'OTHER' ELSE 'CHEQ' END AS BANK_ID,\r\n" +
                         "                        T.BANK_AMT AS AMOUNT, RTRIM(ISNULL(B.BANK_BRANCH,'')) BANK_BRANCH , RTRIM(ISNULL(T.BANK_AC_NO,'')) AS CHEQNO, ISNULL(B.PERCENT_ ,0) [PERCENT]\r\n" +
                         "                        FROM EMPLOYEE INNER JOIN(\r\n" +
                         "                        SELECT EMP_NO, BANK_ID, SUM(ISNULL(" + Query.Decrypt("BANK_AMT", DbConn.IsEncrypt) + ",0)) BANK_AMT, BANK_AC_NO,TRXID FROM BANKTRX\r\n" +
                         "                        WHERE PERIOD = @PERIOD AND BANK_ID = 'CHEQ' AND " + tmpCycle + " GROUP BY EMP_NO, BANK_ID, BANK_AC_NO,TRXID,REMARKS) AS T\r\n" +
                         "                        ON T.EMP_NO = EMPLOYEE.EMP_NO\r\n" +
                         "                        INNER JOIN EMP_BNK B ON T.EMP_NO = B.EMP_NO\r\n" +
                         "                        WHERE EMPLOYEE.EMP_NO IN\r\n" +
                         "                        (SELECT EMPCODE FROM P_HTRX\r\n" +
                         "                        WHERE PERIOD = @PERIOD AND P_HTRX." + tmpCycle + " AND TRIAL_RUN <> 'T'\r\n" +
                         "                        AND PAYCODE = 'NETT_WAGE' AND TRANSTYPE = 'WAGES'\r\n" +
                         "                        AND " + Query.Decrypt("AMT_EE", DbConn.IsEncrypt) + "<> 0\r\n" +
                         "                        GROUP BY EMPCODE HAVING COUNT(*) > 0)\r\n" +
                         "                        AND T.BANK_AMT <> 0\r\n" +
                         "                        " + (((EPayrollToken)Session["EPayrollToken"]).SCompanyCode != "ALL" ? "AND EMPLOYEE.COMPANYCODE = @COMPANYCODE" : "") + "\r\n" +
                         "                        AND B.BANK_ID = 'CHEQ'\r\n" +
                         "                        AND B.TRANSACTIONID = T.TRXID \r\n" +
                         "                        " + EMSGlobal.UserQuery() + "\r\n" +
                         "                        " + ((EPayrollToken)Session["EPayrollToken"]).XQuery + "\r\n" +
                         "                        " + ReportEngine.HideWage(), tbl, new Dictionary<string, Object> { { "@PERIOD", ((LoginToken)Session["LoginToken"]).Period }, { "@COMPANYCODE", ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode } });

                        // A failed query raises the connection's error message, so the export
                        // stops with that error.
                        if (!flag)
                            throw new Exception(DbConn.ErrMsg);

                        // The loaded table is wrapped in a dataset so the rest of the method can
                        // treat it like the service results.
                        dataSet.Tables.Add(tbl);
                    }
                    // The direct query names the account column CHEQNO, so BANK_AC_NO is rewritten
                    // for the view sort, for example "CHEQNO asc".
                    dataSet.Tables[0].DefaultView.Sort = ddlSort.SelectedValue.Replace("BANK_AC_NO", "CHEQNO") + " asc";

                    BankCashCheq.Reports.FlexcelReports.BankCashChequeModal.Sorting _srt;
                    // Cheque sorting maps by value rather than by index, so a changed dropdown
                    // order does not affect it.
                    switch (ddlSort.SelectedValue)
                    {
                        case ("EMPCODE"):
                            _srt = BankCashCheq.Reports.FlexcelReports.BankCashChequeModal.Sorting.EMPCODE;
                            break;
                        case ("EMP_NAME"):
                            _srt = BankCashCheq.Reports.FlexcelReports.BankCashChequeModal.Sorting.EMP_NAME;
                            break;
                        case ("BANK_AC_NO"):
                            _srt = BankCashCheq.Reports.FlexcelReports.BankCashChequeModal.Sorting.BANK_AC_NO;
                            break;
                        // The hold listing's Reference No sort maps to the account-number
                        // ordering.
                        case ("REFERENCE_NO")://hold listing
                            _srt = BankCashCheq.Reports.FlexcelReports.BankCashChequeModal.Sorting.BANK_AC_NO;
                            break;
                        default:
                            // Any other sort value stops the export with this exception.
                            throw new Exception(ddlSort.SelectedValue + " is supported for sorting.");
                    }
                    

                    if (chkMaskNRIC.Checked)
                    {
                        
                        if (dataSet.Tables[0].Columns.Contains("NEW_IC") == true)
                        {
                            Core.BaseAdapter baseAdapter = new Core.BaseAdapter();
                            Boolean skip_nric_alphabet = baseAdapter.LoadSetupParam("skip_nric_alphabet", "ePayroll") == "1";
                            foreach (DataRow row in dataSet.Tables[0].Rows)
                            {
                                string newIC = PayslipEmployee.MaskNRIC(row.Field<string>("NEW_IC"), skip_nric_alphabet);
                                row.SetField("NEW_IC", newIC);
                            }
                            dataSet.Tables[0].AcceptChanges();
                        }
                    }
                    rpt = new BankCashCheq.Reports.FlexcelReports.BankCashChequeChequeModal(dataSet, _srt)
                    {
                        COMPANY = companyCode,
                        TITLE = "CHEQ LISTING FOR THE MONTH OF " + GlobalMethods.getLongPeriod(period, true).ToUpper(),
                        USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.Trim(),
                        CycleType = (BankCashCheq.Reports.FlexcelReports.BankCashChequeModal.Cycle)Convert.ToInt32(gbCycle.SelectedValue),
                        HideSignature = chkHideSignature.Checked,
                        HideSignature2 = chkHideSignature2.Checked,
                        // number format
                        Decimal = (EPayrollSession.NoDecimal.ToLower() == "f"),
                        IncludeBonus = bonusBox.Checked,
                        IncludeSpecial = specBox.Checked
                    };
                    break;
                case "ALL_R":
                case "ALL":
                case "hold":
                    // Hold uses its own loader. ALL and ALL_R share the export listing, which
                    // ALL_R shows with remarks.
                    if (_prnType == "hold")
                        dataSet = bankBal.LoadAllHoldListing(accessToken);
                    else
                        dataSet = bankBal.LoadAllExportListing(accessToken);
                    bankBal.Close();

                    // The same empty check as the other types, so claim giro needs the generated
                    // bank file here too.
                    if (ClaimGiro == "1")
                    {
                        if (dataSet == null || dataSet.Tables[0] == null || dataSet.Tables[0].Rows.Count == 0)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Info,
                                "No record found. Please generate Claim Giro Bank file first.", false, null);
                            return null;
                        }
                    }

                    BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy gb1;
                    // The first group-by must be a real field. NONE is accepted only as the
                    // second, where Page_Load adds it in NEW mode.
                    switch (ddlStGroupField.SelectedValue)
                    {
                        case ("COMPANY"):
                            gb1 = BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy.COMPANY;
                            break;
                        case ("DEPT_CODE"):
                            gb1 = BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy.DEPT_CODE;
                            break;
                        case ("CST_CODE"):
                            gb1 = BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy.CST_CODE;
                            break;
                        case ("SECT_CODE"):
                            gb1 = BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy.SECT_CODE;
                            break;
                        case ("CAT_CODE"):
                            gb1 = BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy.CAT_CODE;
                            break;
                        case ("DIV_CODE"):
                            gb1 = BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy.DIV_CODE;
                            break;
                        default:
                            throw new Exception("1st Group By is not defined.");
                    }

                    BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy gb2;
                    // The second group-by accepts the same fields plus NONE; any other value
                    // throws.
                    switch (ddlNdGroupField.SelectedValue)
                    {
                        case ("COMPANY"):
                            gb2 = BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy.COMPANY;
                            break;
                        case ("DEPT_CODE"):
                            gb2 = BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy.DEPT_CODE;
                            break;
                        case ("CST_CODE"):
                            gb2 = BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy.CST_CODE;
                            break;
                        case ("SECT_CODE"):
                            gb2 = BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy.SECT_CODE;
                            break;
                        case ("CAT_CODE"):
                            gb2 = BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy.CAT_CODE;
                            break;
                        case ("DIV_CODE"):
                            gb2 = BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy.DIV_CODE;
                            break;
                        // NONE is offered only in NEW mode, where Page_Load adds it to the second
                        // list.
                        case ("NONE"):
                            gb2 = BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.GroupBy.NONE;
                            break;
                        default:
                            throw new Exception("2nd Group By is not defined.");
                    }

                    
                    // Here EMPCODE gives code order and every other sort value, including
                    // REFERENCE_NO, gives name order. Quotes are stripped from the company name,
                    // and the title switches between the hold listing and the net pay summary.
                    rpt = new BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal(dataSet, ddlSort.SelectedValue == "EMPCODE"
                    ? BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.Sorting.EMPCODE
                    : BankCashCheq.Reports.FlexcelReports.BankCashChequeAllModal.Sorting.EMP_NAME)
                    {
                        COMPANY = companyCode.Replace("'", ""),
                        TITLE = _prnType == "hold" ? "HOLD Listing For the Month of " + GlobalMethods.getLongPeriod(period, true) : "Net Pay Summary for " + GlobalMethods.getLongPeriod(period, true),
                        USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.Trim(),
                        CycleType = (BankCashCheq.Reports.FlexcelReports.BankCashChequeModal.Cycle)Convert.ToInt32(gbCycle.SelectedValue),
                        HideSignature = chkHideSignature.Checked,
                        HideSignature2 = chkHideSignature2.Checked,
                        // number format
                        Decimal = (EPayrollSession.NoDecimal.ToLower() == "f"),
                        GB1 = gb1,
                        GB2 = gb2,
                        Group1NewPage = chkGroup1NewPage.Checked,
                        Group2NewPage = chkGroup2NewPage.Checked,
                        Group1Subtotal = chkGroup1Subtotal.Checked,
                        Group2Subtotal = chkGroup2Subtotal.Checked,
                        IncludeBonus = bonusBox.Checked,
                        IncludeSpecial = specBox.Checked,
                        IsIncludeRemark = _prnType == "ALL_R",
                        // for hold listing
                        IncludeHold = ShowHoldingIndicator == "1" ? true : false,
                        HoldReport = DropDownList1.SelectedValue == "hold" ? true : false,
                        SortingDescription = ddlSort.SelectedItem.Text

                    };
                    break;
            }

            // Sets the country formatting on whichever model was built. Only Singapore, Malaysia
            // and Indonesia are accepted.
            switch (EPayrollSession.Country)
            {
                case ("SINGAPORE"):
                    rpt.Country = Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.Country.Singapore;
                    break;
                case ("MALAYSIA"):
                    rpt.Country = Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.Country.Malaysia;
                    break;
                case ("INDONESIA"):
                    rpt.Country = Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.Country.Indonesia;
                    break;
                // Any other country stops the export with this exception.
                default:
                    throw new Exception("Country is not define Singapore/Malaysia/Indonesia");
            }

            // Malaysia cash listing has its own layout
            if (EPayrollSession.Country == "MALAYSIA" && _prnType == "CASH")
            {
                // Malaysian cash listings use GenerateReportMY, which is paired with the rounded
                // Amount and ACT_AMT columns added above.
                return rpt.GenerateReportMY();
            }
            else
            {
                return rpt.GenerateReport();
            }
        }

        /// <summary>
        /// Returns Letter for every report type; the argument is not read.
        /// </summary>
        private FlexCel.Core.TPaperSize GetTPaperSize(Lorrerex.eSolution.ePayroll.BO.ReportType reportType)
        {
            return FlexCel.Core.TPaperSize.Letter;
        }

        /// <summary>
        /// Replaces the cycle radio items with the bank cycles loaded from the service, using the
        /// token stored in Page_Load.
        /// </summary>
        protected void BindCycle()
        {
            gbCycle.DataSource = _cycleBAL.LoadforBank(accessToken);
            gbCycle.DataBind();
        }
        #endregion

        #region EVENT HANDLER
        /// <summary>
        /// Print report button event
        /// </summary>
        protected void Button1Click(object sender, EventArgs e)
        {
            // Same wage-hide gate as ExportReport: a "Y" flag gets an error prompt and no report.
            string sIsWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (sIsWageHIde != "Y")
            {
                // The preference cookie is refreshed with a one-year expiry on each print.
                _mycookie.Expires = DateTime.Now.AddYears(1);
                Response.AppendCookie(_mycookie);

                #region Sets the global parameters
                // GenerateReport passes these global parameters to the Crystal controllers, so
                // they must be set before it is called.
                _globalParams = new BankCashCheq.Controllers.GlobalParams
                {
                    PrintBankSubTotal = chkPrintBankSubTotal.Checked ? "true" : "false",
                    PrintBranchSubTotal = chkPrintBranchSubTotal.Checked ? "true" : "false",
                    HideSignature = chkHideSignature.Checked ? "true" : "false",
                    HideSignature2 = chkHideSignature2.Checked ? "true" : "false",
                    PageBrakeGranTotal = chkGrandTotal.Checked.ToString(),
                    bankCharges = (EPayrollSession.Country == "MALAYSIA") ? ((txtbankCharges.Text == "") ? "" : txtbankCharges.Text) : "0",
                    SortBy = ddlSort.SelectedValue.Trim()
                };
                #endregion

                #region Prepare the data
                var compObj = new Company
                {
                    Code = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode
                };

                compObj.CompanyCountry.Country.Code = ((EPayrollToken)Session["EPayrollToken"]).Country;

                // Unlike the export path, the print path always prepares the data, including
                // cheques. Its ReportUtility carries only sort, zero-pay and claim giro, without
                // country or include-hold.
                _bankBAL.PrepareBankCashCheque(new Bank
                {
                    Bank_ID = _prnType
                }, new Cycle
                {
                    sCycle = GetCycle()
                }, new Period
                {
                    Value = ((LoginToken)Session["LoginToken"]).Period
                }, new Query
                {
                    UQuery = EMSGlobal.UserQuery(),
                    XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery,
                    WQuery = ReportEngine.HideWage(),
                    AccessQuery = ((LoginToken)Session["LoginToken"]).PayrollEntity.AccessQuery

                }, compObj, new ReportUtility
                {
                    Sort = (ddlSort.SelectedValue == "BANK_AC_NO") ? 0 : (ddlSort.SelectedValue == "EMP_NAME" ? 1 : 2),
                    PrintZeroPayEmployee = chkExcludeZeroNettWage.Checked,
                    ClaimGiro = ClaimGiro
                }, accessToken);
                #endregion

                // Rendering comes after preparation, so the report reads the data just written.
                GenerateReport();
            }
            else
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "You are not authorize to perform this action");
        }

        /// <summary>
        /// Exports the current selection as an xlsx download.
        /// </summary>
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Exports the current selection as a PDF download.
        /// </summary>
        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Marks approved medical claims of bank-paid employees as transferred to payroll for
        /// PERIOD and the selected cycle. All reads and writes use the connection and transaction
        /// passed in, so the caller commits or rolls back.
        /// </summary>
        private void UpdateClaimPaymentPeriod(ref System.Data.IDbConnection DbConn, ref System.Data.IDbTransaction dbTrans, string PERIOD)
        {
            // These data objects share the caller's connection and transaction.
            _PGRP_TRX oPayrun = new _PGRP_TRX(DbConn, dbTrans);
            _CODETABLE oCodeTble = new _CODETABLE(DbConn, dbTrans);
            _MEDICAL oMedical = new _MEDICAL(DbConn, dbTrans);

            _EMPLOYEE oData = new _EMPLOYEE(DbConn, dbTrans);
            PayrollCore.Lib.Library clsLib = new PayrollCore.Lib.Library();
            string CYCLE = "";
            // Value "0" maps to M, "1" to E, "3" to S, and "6" to "10" to weeks "1" to "5". Other
            // values, including index-based choices such as ALL, throw.
            if (gbCycle.SelectedValue == "0")
                CYCLE = "M";
            else if (gbCycle.SelectedValue == "1")
                CYCLE = "E";
            else if (gbCycle.SelectedValue == "3")
                CYCLE = "S";
            else if (gbCycle.SelectedValue == "6")
                CYCLE = "1";
            else if (gbCycle.SelectedValue == "7")
                CYCLE = "2";
            else if (gbCycle.SelectedValue == "8")
                CYCLE = "3";
            else if (gbCycle.SelectedValue == "9")
                CYCLE = "4";
            else if (gbCycle.SelectedValue == "10")
                CYCLE = "5";
            else
                throw new Exception("Invalid cycle selection.");

            string strFilter = string.Empty;
            // DateTime defaults to year 1, which the year checks below treat as "no date".
            System.DateTime RESIGNDATE = new System.DateTime();

            System.DateTime EAPP_CHIT_DATE_STARTTIME = new System.DateTime();

            System.DateTime EAPP_CHIT_DATE_ENDTIME = new System.DateTime();
            System.DateTime ECLAIM_CHIT_DATE_STARTTIME = new System.DateTime();
            System.DateTime ECLAIM_CHIT_DATE_ENDTIME = new System.DateTime();

            System.DateTime STARTDATE = new System.DateTime();
            System.DateTime ENDDATE = new System.DateTime();

            // Weekly cycles take their start and end dates from the WEEKLY pay group row for this
            // period and week.
            if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5")
            {
                // A missing row only shows a message; processing continues with whatever dates the
                // object holds.
                if (!oPayrun.LoadByKey("WEEKLY", PERIOD, CYCLE))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error,
                    "Unable to locate: 'Weekly' period!", false, null);
                }

                // STARTDATE and ENDDATE are also passed to the weekly claim query below.
                STARTDATE = oPayrun.START_DATE;
                ENDDATE = oPayrun.END_DATE;

                // A year of 1900 or earlier means no usable week start was loaded.
                if (STARTDATE.Year <= 1900)
                    MsgBoxPayroll(this.Page, MessageIcon.Error,
                    "Unable to locate: 'Weekly' cycle!", false, null);

                EAPP_CHIT_DATE_STARTTIME = STARTDATE;
                ECLAIM_CHIT_DATE_STARTTIME = ENDDATE;
            }
            else
            {
                // Month cycles read the cutoffs from the EAPP and ECLAIM pay groups. Mid-month and
                // special use MID_DATE, end-month uses END_DATE.
                if (!oPayrun.LoadByKey("EAPP", PERIOD))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error,
                    "Unable to locate Approval Period!  Paygroup : EAPP", false, null);
                }

                // The EAPP row's date is stored in ECLAIM_CHIT_DATE_ENDTIME.
                if (CYCLE == "M" || CYCLE == "S")
                    ECLAIM_CHIT_DATE_ENDTIME = oPayrun.MID_DATE;
                else
                    ECLAIM_CHIT_DATE_ENDTIME = oPayrun.END_DATE;

                // The loaded rows are cleared so the next LoadByKey reads only the ECLAIM row.
                if (oPayrun.RowCount > 0)
                    oPayrun.ClearDataSet();

                // The ECLAIM row's date is stored in EAPP_CHIT_DATE_ENDTIME.
                if (!oPayrun.LoadByKey("ECLAIM", PERIOD))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error,
                    "Unable to locate: 'ECLAIM' period!", false, null);
                }

                // As with the EAPP row, MID_DATE is used for M and S and END_DATE otherwise.
                if (CYCLE == "M" || CYCLE == "S")
                    EAPP_CHIT_DATE_ENDTIME = oPayrun.MID_DATE;
                else
                    EAPP_CHIT_DATE_ENDTIME = oPayrun.END_DATE;

                // The start values keep the pay group cutoffs, so each employee can be reset to
                // them after a terminated employee moves the end values to now.
                EAPP_CHIT_DATE_STARTTIME = EAPP_CHIT_DATE_ENDTIME;
                ECLAIM_CHIT_DATE_STARTTIME = ECLAIM_CHIT_DATE_ENDTIME;
            }


            EMSGlobal globalAdapter = new EMSGlobal();

            // Filters from the session narrow the employee list the same way they narrow the
            // listings.
            string xQuery = EPayrollSession.XQuery;
            string uQuery = EMSGlobal.UserQuery();
            string isWageHIde = EPayrollSession.sIsWageHIde;

            string hQuery = EPayrollSession.WQuery;
            // The wage-hide flag reshapes the filter. "Y" adds EMP_NO = '', which together with
            // the base query's EMP_NO <> '' matches no employee.
            if (isWageHIde == "Y")
            {
                hQuery = " AND EMPLOYEE.EMP_NO = '' ";
            }
            else if (isWageHIde == "Q")
            {
                // "Q" negates the session's hide-wage clause, keeping only employees that clause
                // would exclude.
                hQuery = " AND NOT (EMPLOYEE.EMP_NO <> '' " + hQuery + ") ";
            }
            else if (isWageHIde == "N")
            {
                // "N" drops the clause. Any other flag keeps WQuery unchanged.
                hQuery = "";
            }

            // For example, PERIOD "202403" gives 2024-03-01 as the earliest last-payment date and
            // 2024-12-31 as the latest hire date.
            DateTime _s = DateTime.ParseExact(PERIOD + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            DateTime _e = Convert.ToDateTime(PERIOD.Substring(0, 4) + "-12-31");
            // Employees must be hired by year end and either paid on or after the first of the
            // period or have no last payment date (null or 1900).
            string strFilte2 = " AND EMPLOYEE.HIRED_DATE <= '" + _e.ToString("yyyy-MM-dd") + "' " +
                            "AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + _s.ToString("yyyy-MM-dd") + "' " +
                            "OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') " + xQuery + uQuery;
            // Only employees paid into a real bank are processed; blank, CASH and CHEQ bank IDs
            // are excluded.
            string sqlCmd = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.TERMINATION_DATE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' AND (ISNULL(BANK_ID,'') <>'' and BANK_ID <> 'CASH' and BANK_ID <> 'CHEQ') ";
            DataTable dt = new System.Data.DataTable();

            // If the load fails, dt stays an empty table and no employee is processed.
            if (oData.LoadCustomScript(sqlCmd, strFilte2, hQuery))
            {
                dt = oData.GetDataSet.Tables[0];
            }

            // Employees are processed one at a time, with a separate claim load and updates for
            // each.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    DataRow dr = dt.Rows[j];
                    // A blank or 01/01/1900 termination date becomes the default DateTime, which
                    // the next check reads as not terminated.
                    RESIGNDATE = !string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString().Trim()) ? dr["TERMINATION_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dr["TERMINATION_DATE"]) : new DateTime() : new DateTime();


                    // Terminated employees use the current time as their cutoff, so every claim
                    // approved up to now is picked up.
                    if (RESIGNDATE.Year > 1900)
                    {
                        ECLAIM_CHIT_DATE_ENDTIME = DateTime.Now;
                        EAPP_CHIT_DATE_ENDTIME = DateTime.Now;
                    }
                    else
                    {
                        // Active employees go back to the pay group cutoffs, undoing any change
                        // made for the previous employee.
                        ECLAIM_CHIT_DATE_ENDTIME = ECLAIM_CHIT_DATE_STARTTIME;
                        EAPP_CHIT_DATE_ENDTIME = EAPP_CHIT_DATE_STARTTIME;
                    }



                    // The employee number is the key for the claim lookup.
                    strFilter = dr["EMP_NO"].ToString().Trim();

                    // Rows left from the previous employee are cleared before loading this
                    // employee's claims.
                    if (oMedical.RowCount > 0)
                        oMedical.ClearDataSet();
                    if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5")
                    {
                        // Weekly claims are selected by the week's start and end dates; month
                        // cycles use the two approval cutoffs.
                        if (oMedical.LoadByKeyClaimWithMedicalApprovedWeekly(strFilter, PERIOD, CYCLE, STARTDATE, ENDDATE))
                        {

                            // Rewind puts the cursor on the first row, so the loop index and the
                            // cursor stay in step.
                            if (oMedical.RowCount > 0)
                                oMedical.Rewind();
                            for (int x = 0; x < oMedical.RowCount; x++)
                            {
                                var wValues = new System.Collections.Generic.Dictionary<string, object>();
                                var uValues = new System.Collections.Generic.Dictionary<string, object>();
                                string strSql = string.Empty;

                                // Claims already assigned another allowance or deduction code are
                                // skipped. MoveNext is still called so the cursor keeps pace with
                                // x.
                                if (oMedical.ALLW_DED_CODE.Trim() != "" && oMedical.ALLW_DED_CODE.Trim() != "$CLMGIRO")
                                {
                                    oMedical.MoveNext();
                                    continue;
                                }

                                // Each update targets one MEDICAL row by its ID.
                                wValues.Clear();
                                wValues.Add("ID", oMedical.ID);

                                uValues.Clear();
                                // The claim is flagged as transferred, stamped with the period and
                                // cycle, and coded $CLMGIRO; rows already coded $CLMGIRO are
                                // updated again.
                                uValues.Add("TRANSFER_TO_PAYROLL", 1);
                                uValues.Add("PERIOD_TO_TRANSFER", PERIOD);
                                uValues.Add("ALLW_DED_CODE", "$CLMGIRO");
                                uValues.Add("CYCLE", CYCLE);

                                // The statement is built from the set and where columns before ID
                                // is added to the values.
                                strSql = oMedical.PrepareUpdateStatement("MEDICAL", uValues, wValues);

                                // ID is added after preparing so that the single parameter set
                                // also supplies the where key.
                                uValues.Add("ID", oMedical.ID);
                                oMedical.ExecutePreparedStatement(strSql, uValues);
                                oMedical.MoveNext();
                            }

                        }
                    }
                    else
                    {
                        // Month cycles pass the ECLAIM and EAPP cutoffs set for this employee.
                        if (oMedical.LoadByKeyClaimWithMedicalApproved(strFilter, PERIOD, CYCLE, ECLAIM_CHIT_DATE_ENDTIME, EAPP_CHIT_DATE_ENDTIME))
                        {

                            if (oMedical.RowCount > 0)
                                oMedical.Rewind();
                            for (int x = 0; x < oMedical.RowCount; x++)
                            {
                                var wValues = new System.Collections.Generic.Dictionary<string, object>();
                                var uValues = new System.Collections.Generic.Dictionary<string, object>();
                                string strSql = string.Empty;

                                if (oMedical.ALLW_DED_CODE.Trim() != "" && oMedical.ALLW_DED_CODE.Trim() != "$CLMGIRO")
                                {
                                    oMedical.MoveNext();
                                    continue;
                                }

                                wValues.Clear();
                                wValues.Add("ID", oMedical.ID);

                                uValues.Clear();
                                uValues.Add("TRANSFER_TO_PAYROLL", 1);
                                uValues.Add("PERIOD_TO_TRANSFER", PERIOD);
                                uValues.Add("ALLW_DED_CODE", "$CLMGIRO");
                                uValues.Add("CYCLE", CYCLE);

                                strSql = oMedical.PrepareUpdateStatement("MEDICAL", uValues, wValues);

                                uValues.Add("ID", oMedical.ID);
                                oMedical.ExecutePreparedStatement(strSql, uValues);
                                oMedical.MoveNext();
                            }
                        }
                    }


                }
            }

        }

        /// <summary>
        /// Printing type changed
        /// </summary>
        protected void DropDownList1SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds the sort options and report option visibility for the new listing type.
            _prnType = DropDownList1.SelectedValue.Trim();
            // The sort list is rebuilt from scratch. CreateReport casts SelectedIndex for cash, TT
            // and bank, so the insertion order here sets the enum mapping.
            ddlSort.Items.Clear();
            // Bank, TT, cheque and hold get Bank Account No at index 0. Cash and the combined
            // listings start with Employee Name.
            if ((_prnType != "CASH" && _prnType != "ALL" && _prnType != "ALL_R"))
            {
                ddlSort.Items.Add(new ListItem("Bank Account No", "BANK_AC_NO"));
            }

            // Hold replaces the list with Reference No at index 0, which CreateReport maps to
            // account-number sorting.
            if (_prnType == "hold")
            {
                ddlSort.Items.Clear();
                ddlSort.Items.Insert(ddlSort.Items.Count, new ListItem("Reference No", "REFERENCE_NO"));
            }

            // Name and code are always appended. For example, BANK ends up as BANK_AC_NO,
            // EMP_NAME, EMPCODE at indexes 0 to 2.
            ddlSort.Items.Add(new ListItem("Employee Name", "EMP_NAME"));
            ddlSort.Items.Add(new ListItem("Employee Code", "EMPCODE"));

            // Branch subtotals are shown only for bank. Bank subtotals, the grand-total page break
            // and printing user and query are shown for bank and TT.
            chkPrintBranchSubTotal.Visible = _prnType == "BANK" ? true : false;
            chkPrintBankSubTotal.Visible = _prnType == "BANK" || _prnType == "TT" ? true : false;
            chkGrandTotal.Visible = _prnType == "BANK" || _prnType == "TT" ? true : false;
            chkPrintEtc.Visible = _prnType == "BANK" || _prnType == "TT" ? true : false;
            chkHideSignature2.Visible = _prnType != "CASH";
            chkHideSignature.Visible = _prnType != "CASH";
            chkMaskNRIC.Visible = _prnType != "CASH";

            // Switching to bank checks signature 2, branch and bank subtotals by default; any
            // other type clears them.
            chkHideSignature2.Checked = _prnType == "BANK" ? true : false;
            chkPrintBranchSubTotal.Checked = _prnType == "BANK" ? true : false;
            chkPrintBankSubTotal.Checked = _prnType == "BANK" ? true : false;

            // Without the hold feature, the include-hold box is hidden and cleared. With it, the
            // box is shown only for ALL.
            if (ShowHoldingIndicator != "1")
            {
                chkIncludeHold.Visible = false;
                chkIncludeHold.Checked = false;
            }
            else
                chkIncludeHold.Visible = _prnType == "ALL" ? true : false;


            // The grouping panel is shown by CSS only for ALL and ALL_R, so its controls stay in
            // the page for every type.
            if ((_prnType == "ALL") || (_prnType == "ALL_R"))
                pnlGroup.Attributes.Add("style", "display:block");
            else
                pnlGroup.Attributes.Add("style", "display:none");
            // Hold hides the group dropdowns and the bank options panel and forces include-hold
            // on. Every other type clears include-hold.
            if (ShowHoldingIndicator == "1" && _prnType.ToLower() == "hold")
            {
                ddlStGroupField.Visible = false;
                ddlNdGroupField.Visible = false;
                pnlBank.Visible = false;
                chkIncludeHold.Checked = true;
            }
            else
            {
                chkIncludeHold.Checked = false;
                pnlBank.Visible = _prnType != "ALL" || _prnType != "ALL_R";
            }
        }

        /// <summary>
        /// Rounds the cents of an amount for Malaysian cash payments. Cent digits 1 and 2 become 0,
        /// digits 3, 4, 6 and 7 become 5, and 8 and 9 round up to the next ten cents; 0 and 5 stay.
        /// The whole units are kept.
        /// </summary>
        protected decimal DoAmountRounding(decimal amt)
        {
            // The cents are truncated to an integer, for example 12.37 gives 37 and 12.375 gives
            // 37. For a negative amount the value is negative.
            var decimals = (int)((amt % 1) * 100);
            int firstNo = 0;
            int secNo = 0;
            // Two-digit cents split into tens and units, for example 37 gives 3 and 7. The
            // absolute value drops the minus sign of negative cents.
            if (decimals.ToString().Length >= 2)
            {
                firstNo = Convert.ToInt32(Math.Abs(decimals).ToString().Substring(0, 1));
                secNo = Convert.ToInt32(Math.Abs(decimals).ToString().Substring(1, 1));
            }
            else
            {
                // Single-digit cents have no tens digit, for example 12.05 gives 0 and 5.
                firstNo = 0;
                secNo = Convert.ToInt32(decimals.ToString().Substring(0, 1)); ;
            }

            var result = "";
            // Trace: 37 gives 3 and 5 (0.35), 42 gives 4 and 0 (0.40), 98 gives 10 and 0. Digits 0
            // and 5 match no case and stay as they are.
            switch (secNo)
            {
                //RND 0 - 1 0, 2 0
                case 1:
                case 2:
                    secNo = 0;
                    break;
                //RND 5 - 3 5, 4 5
                case 3:
                case 4:
                    secNo = 5;
                    break;
                //RND 5 - 6 5, 7 5
                case 6:
                case 7:
                    secNo = 5;
                    break;
                //RND up - 8 and 9 to the next ten cents
                case 8:
                case 9:
                    firstNo = firstNo + 1;
                    secNo = 0;
                    break;
            }
            // A tens digit of 10 only comes from rounding 0.98 or 0.99 up, so the fraction becomes
            // a whole unit.
            if (firstNo == 10)
                result = "1.00";
            else
                result = "0." + firstNo + secNo;
            // The whole part comes from the text before the decimal point and the rounded fraction
            // is added. For example, 12.98 gives 12 + 1.00 = 13.00, and 12.37 gives 12.35.
            var split = amt.ToString().Split('.');
            amt = Convert.ToDecimal(split[0].ToString()) + Convert.ToDecimal(result);
            return amt;

        }
        #endregion



    }
}
