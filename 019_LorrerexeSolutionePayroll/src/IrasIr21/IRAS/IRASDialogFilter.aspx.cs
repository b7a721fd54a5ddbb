/*
 * Prepares one filter dialog that serves several year-end payroll tax and CPF reports, picking
 * which options, titles and buttons to show from the "param" query-string value held in
 * item.sPARAM. Page_Load drives everything: it reads the login and payroll tokens from session,
 * copies company, year, period and user data into the shared item object, and stops early when the
 * company setup or wage-hiding rules block the run. On the first load only, it sets default
 * checkbox values and restores remembered choices from the IRASdgCookies cookie. It then opens a
 * database connection so the employee, department, cost-centre and bonus lists can be filled
 * before the connection is closed. The helper methods build period codes, year labels and bonus
 * settings for that first-load pass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Class;
using Newtonsoft.Json.Linq;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.Engine.Leave;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;

using System.Data.SqlClient;
using System.Data.OleDb;
using ICSharpCode.SharpZipLib.Zip;



using System.Web.Script.Serialization;

using Newtonsoft.Json;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRASDialogFilter : EPayrollBasePage
    {
        #region CLASS LEVEL VARIABLES

        /// <summary>
        /// Assigned from GetAccessToken at the top of every Page_Load, so it never carries a value
        /// over from an earlier request.
        /// </summary>
        AccessToken accessToken;

        protected int Difference;
        /// <summary>
        /// Plain pass-through property over _AutoPromptBy; it adds no checks, so null and empty
        /// values are stored as given.
        /// </summary>
        public string AutoPromptBy
        {
            get { return _AutoPromptBy; }
            set { _AutoPromptBy = value; }
        }

        LoginToken loginToken;
        EPayrollToken ePayrollToken;
        /// <summary>
        /// True only when the split_pdf setup parameter equals "1". It decides whether the
        /// per-employee PDF button may appear, and Page_Load sets it again on every request rather
        /// than keeping it across postbacks.
        /// </summary>
        private bool EMPID = false;
        /// <summary>
        /// Ordered tokens of the split-PDF file-name pattern, filled only when EMPID is true; for
        /// the default pattern it holds eight entries, three of them "_".
        /// </summary>
        private List<string> FormatList;
        bool GenerateEBtn;
        bool chkEIrasV;
        ExcelFile xls = new FlexCel.Core.ExcelFile();

        string _AutoPromptBy;
        private byte[] PdFEncryptedData;
        #endregion CLASS LEVEL VARIABLES

        #region CONTROLS
        /// <summary>
        /// Fields for the server controls declared in the page markup; ASP.NET assigns each one to
        /// the markup control whose ID matches its name, so renaming either side breaks the link.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Button btnChangeOk;
        protected global::System.Web.UI.WebControls.Button btnChangeCancel;
        protected global::System.Web.UI.UpdatePanel updatepanel1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText hfIsGenEIrs;
        protected global::System.Web.UI.WebControls.CheckBox chkEIras;
        protected global::System.Web.UI.WebControls.Panel pnlMainDialog;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::AjaxControlToolkit.TabContainer tabDialog;
        protected global::AjaxControlToolkit.TabPanel tabEmployee;
        protected global::System.Web.UI.WebControls.Label lblSortBy;
        protected global::System.Web.UI.WebControls.Panel pnlFilter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fbonus;
        protected global::System.Web.UI.WebControls.Label lbl4CurrentYear;
        protected global::System.Web.UI.WebControls.Label lbl4NextYear;
        protected global::System.Web.UI.WebControls.CheckBox chkBonusIn2010;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow contrinbutcpf1;
        protected global::System.Web.UI.WebControls.Label lblIncludeCpfNextYear;
        protected global::System.Web.UI.WebControls.CheckBox chkInlucdeCPFNextYear;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow contrinbutcpf2;
        protected global::System.Web.UI.WebControls.Label lblIncludeCpfCurrentYear;
        protected global::System.Web.UI.WebControls.CheckBox chkInlucdeCPFCurrentYear;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Fieldset1;
        protected global::System.Web.UI.WebControls.CheckBox chkIncRCB;
        protected global::System.Web.UI.WebControls.CheckBox chkIncErCPFAcc;
        protected global::System.Web.UI.WebControls.Label lblShowZeroSalary;
        protected global::System.Web.UI.WebControls.CheckBox chkShowZeroSalary;
        protected global::System.Web.UI.WebControls.Label lblToPrintIR8EHeading;
        protected global::System.Web.UI.WebControls.CheckBox chkToPrintIR8EHeading;
        protected global::System.Web.UI.WebControls.Label lblPrintEmpNo;
        protected global::System.Web.UI.WebControls.CheckBox chkPrintEmpNo;
        protected global::System.Web.UI.WebControls.Label lblPeriodSelection;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.Label lblDoNotRoundFund;
        protected global::System.Web.UI.WebControls.CheckBox chkDoNotRoundFund;
        protected global::System.Web.UI.WebControls.Label lblShowRoundDown;
        protected global::System.Web.UI.WebControls.CheckBox chkShowRoundDown;
        protected global::System.Web.UI.WebControls.Label lblExcludeIR21;
        protected global::System.Web.UI.WebControls.CheckBox chkExclude21;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblCpf;
        protected global::System.Web.UI.WebControls.Label lblNameOfCPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlNameofCpf;
        protected global::System.Web.UI.WebControls.Label lblBatchIndicator;
        protected global::System.Web.UI.WebControls.TextBox txtPrintDate;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblIr8sOnly;
        protected global::System.Web.UI.WebControls.CheckBox chkIr8sOnly;
        protected global::System.Web.UI.WebControls.Label lblPrintEmpNo8S;
        protected global::System.Web.UI.WebControls.CheckBox ChkPrintEmpNo8s;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblTotalCount;
        protected global::System.Web.UI.WebControls.Label lblIR8AoriginalCount;
        protected global::System.Web.UI.WebControls.Label lblIR8AAmendment;
        protected global::System.Web.UI.WebControls.Label lblIR21Count;
        protected global::System.Web.UI.WebControls.Panel pnlApp8B;
        protected global::System.Web.UI.WebControls.Label lblPrintEmpNoA8B;
        protected global::System.Web.UI.WebControls.CheckBox chkPrintEmpNoA8B;
        protected global::System.Web.UI.WebControls.Label lblPrintForm8E;
        protected global::System.Web.UI.WebControls.CheckBox chkPrintForm8E;
        protected global::System.Web.UI.WebControls.Label lblRevisedCopy;
        protected global::System.Web.UI.WebControls.CheckBox chkPrintRevisedCopy;
        protected global::System.Web.UI.WebControls.Label lblOrderByName;
        protected global::System.Web.UI.WebControls.CheckBox chkOrderByName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanPrintDate;
        protected global::System.Web.UI.WebControls.TextBox txtPrintDate2;
        protected global::AjaxControlToolkit.TabPanel tabDepartment;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div1;
        protected global::AjaxControlToolkit.TabPanel tabCostCentre;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div2;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.Button btnDiagnostic;
        protected global::System.Web.UI.WebControls.Button btnPrint;
        protected global::System.Web.UI.WebControls.Button btnPDF;
        protected global::System.Web.UI.WebControls.Button btnGenerateEIras;
        protected global::System.Web.UI.WebControls.Button btnPDFBYEMPNO;
        protected global::System.Web.UI.WebControls.Button btnGetTotalCount;
        #endregion CONTROLS

        #region PAGE LOAD
        /// <summary>
        /// Runs on every request, including postbacks, and rebuilds the visible option set each
        /// time from item.sPARAM. The order matters: visibility for the report kind is set first,
        /// then the E-IRAS controls, then the company and token checks that may return early, and
        /// only after those the first-load defaults, cookie restore and list binding. Any early
        /// return also skips the closing JqueryConfirmDialog call.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared at the start of every request, so code reading this key later in the same
            // request sees null until something sets it again.
            Session["success_year_off_assessment"] = null;
            accessToken = GetAccessToken();
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            // Makes this button cause a full page postback instead of a partial UpdatePanel
            // update, so its handler can send a complete response rather than a partial page
            // fragment.
            ScriptManager1.RegisterPostBackControl(btnPDFBYEMPNO);

            var adt = new Core.BaseAdapter();
            
            // Split-PDF mode is on only when the setup value is exactly "1"; any other value,
            // blank included, leaves EMPID false.
            if (adt.LoadSetupParam("split_pdf", "ePayroll")=="1")
            {
               EMPID = true;
               // The parameter's description holds the file-name pattern as comma-separated
               // tokens; when it comes back blank after ToTrim, the default pattern below is used.
               fileformatname=adt.LoadSetupParamDesc("split_pdf", "ePayroll");
               if (fileformatname.ToString().ToTrim() == "")
               {
                   fileformatname = "EMPNO,_,EMPNAME,_,PERIOD,CYCLE,_,REPORTNAME";
               }
               // Splitting the default pattern on commas gives EMPNO, _, EMPNAME, _, PERIOD,
               // CYCLE, _, REPORTNAME in that order; tokens are not trimmed, so a space after a
               // comma in a stored pattern stays part of the next token.
               FormatList = fileformatname.Split(',').ToList();
            }
            else
            {
               EMPID = false;
            }
            // When no param is passed, item.sPARAM keeps whatever value it already had, and every
            // comparison below uses that value.
            if (Request.QueryString["param"] != null)
	        {
                item.sPARAM = Request.QueryString["param"];
            }
            
            
           // The per-employee PDF button needs both split mode and one of six report kinds; for
           // example, param "IR8A" with split_pdf "1" shows it, while "IR8ACHECK" hides it
           // whatever the setting.
           if (EMPID == true)
	        {
              if (item.sPARAM == "PAYHIS" || item.sPARAM == "IR8A" || item.sPARAM == "IR8S" || item.sPARAM == "A" || item.sPARAM == "APP8B" || item.sPARAM == "IR8ASUPP")
              {
                  btnPDFBYEMPNO.Visible = true;
              }
              else
              {
                  btnPDFBYEMPNO.Visible = false;
              }
	        }
           else
           {
               btnPDFBYEMPNO.Visible = false;

           }
            // The bonus and CPF-inclusion fieldsets belong only to the PAYHIS run; for it,
            // YearIndicator writes the login year and the year after into their labels.
            if (item.sPARAM != "PAYHIS")
            {
                fbonus.Visible = false;
                Fieldset1.Visible = false;
            }
            else
            {
                fbonus.Visible = true;
                YearIndicator(Convert.ToInt32(LoginSession.Year));
            }

            // Baseline for options that only some report kinds use: they start hidden on every
            // request, and the branches below show them again where needed.
            tblIr8sOnly.Visible = false;
            btnGenerateEIras.Visible = false;

            lblPeriodSelection.Visible = false;
            ddlPeriod.Visible = false;
            ChkPrintEmpNo8s.Visible = false;
            lblPrintEmpNo8S.Visible = false;
            lblPrintEmpNoA8B.Visible = false;
            chkPrintEmpNoA8B.Visible = false;
            if (item.sPARAM == "E")
            {
                btnGenerateEIras.Text = "GENERATE E-APP8B";
                btnGenerateEIras.Visible = true;
            }
            // The IR8A total-count table appears only for IR8A and is hidden for every other kind.
            if (item.sPARAM == "IR8A")
            {
                tblTotalCount.Visible = true;
            }
            else
            {
                tblTotalCount.Visible = false;
            }

            spanPrintDate.Visible = false;
            // APP8B uses its own panel in place of the common filter panel, together with the
            // print date and its own employee-number option, and hides the order-by-name choice.
            if (item.sPARAM == "APP8B")
            {
                lblTitle.Text = "Appendix 8B Form Print Dialog";
                pnlFilter.Visible = false;
                pnlApp8B.Visible = true;
                chkOrderByName.Visible = false;
                lblOrderByName.Visible = false;
                spanPrintDate.Visible = true;
                lblPrintEmpNoA8B.Visible = true;
                chkPrintEmpNoA8B.Visible = true;
            }
            else
            {
                pnlFilter.Visible = true;
                pnlApp8B.Visible = false;
                // These four kinds share one reduced option set: the block hides the CPF name
                // list, batch indicator, zero-salary, rounding and heading options and leaves only
                // the exclude-IR21 option visible. EXCESS, CPF and VOL then adjust it further.
                if (item.sPARAM == "A" || item.sPARAM == "EXCESS" || item.sPARAM == "CPF" || item.sPARAM == "VOL")
                {
                    if (item.sPARAM == "A")
                    {
                        lblTitle.Text = "Appendix 8A Form Print Dialog";
                    }
                    else if (item.sPARAM == "EXCESS")
                    {
                        lblTitle.Text = "CPF Excess/Short Dialog";
                    }
                    else if (item.sPARAM == "VOL")
                    {
                        lblTitle.Text = "Voluntary Contribution Reports";
                    }
                    else if (item.sPARAM == "CPF")
                    {
                        lblTitle.Text = "Recalculate CPF";
                    }

                    ddlNameofCpf.Enabled = false;
                    lblBatchIndicator.Visible = false;
                    ddlBatchIndi.Visible = false;
                    lblShowZeroSalary.Visible = false;
                    chkShowZeroSalary.Visible = false;
                    chkPrintEmpNo.Visible = false;
                    lblPrintEmpNo.Visible = false;
                    chkPrintForm8E.Visible = false;
                    lblPrintEmpNo.Visible = false;
                    chkToPrintIR8EHeading.Visible = false;
                    lblToPrintIR8EHeading.Visible = false;
                    chkShowRoundDown.Visible = false;
                    lblShowRoundDown.Visible = false;
                    chkDoNotRoundFund.Visible = false;
                    lblDoNotRoundFund.Visible = false;
                    ddlNameofCpf.Visible = false;
                    lblNameOfCPF.Visible = false;
                    chkExclude21.Visible = true;
                    lblExcludeIR21.Visible = true;

                    // For EXCESS, CPF and VOL the employee-number checkbox is reused with a
                    // different label per kind. Sorting and the IR21 exclusion are hidden, and the
                    // exclusion is also unchecked, so a hidden option cannot affect the run.
                    if (item.sPARAM == "EXCESS" || item.sPARAM == "CPF" || item.sPARAM == "VOL")
                    {
                        chkPrintEmpNo.Visible = true;
                        lblPrintEmpNo.Visible = true;
                        if (item.sPARAM == "CPF")
                        {
                            // For CPF the checkbox asks about clearing voluntary records, the main
                            // button becomes a processing action, and Param is set to "1".
                            lblPrintEmpNo.Text = "Clear Voluntary Records?";
                            btnPDF.Text = "Process";
                            Param = "1";
                        }
                        else if (item.sPARAM == "EXCESS")
                        {
                            lblPrintEmpNo.Text = "Print Employee with Variance?";
                        }
                        else
                        {
                            lblPrintEmpNo.Text = "Print Employee with Voluntary Contribution?";

                            lblPeriodSelection.Visible = true;
                            ddlPeriod.Visible = true;
                            // The period list is bound only on the first load; on postbacks the
                            // dropdown keeps its items and the user's choice through view state.
                            // For a login year of 2020 it lists "202001" to "202012" and then a
                            // "Detail" item with value "D", which is preselected.
                            if (!IsPostBack)
                            {
                                ddlPeriod.DataSource = PeriodInAYear((Int16)Convert.ToInt16(LoginSession.Year));
                                ddlPeriod.DataBind();
                                ddlPeriod.Items.Insert(ddlPeriod.Items.Count, new ListItem("Detail", "D"));
                                ddlPeriod.SelectedValue = "D";
                            }
                        }

                        ddlSortBy.Visible = false;
                        lblSortBy.Visible = false;
                        chkExclude21.Visible = false;
                        chkExclude21.Checked = false;
                        lblExcludeIR21.Visible = false;
                    }
                }
                else if (item.sPARAM == "IR8A")
                {
                    // IR8A shows the fullest set: the CPF name filter enabled and visible, the
                    // batch indicator, the zero-salary option and the IR21 exclusion.
                    lblTitle.Text = "IR8A Form Print Dialog";
                    ddlNameofCpf.Enabled = true;
                    lblBatchIndicator.Visible = true;
                    ddlBatchIndi.Visible = true;
                    lblNameOfCPF.Visible = true;
                    ddlNameofCpf.Visible = true;
                    lblShowZeroSalary.Visible = true;
                    chkShowZeroSalary.Visible = true;
                    chkExclude21.Visible = true;
                }
                else if (item.sPARAM == "IR8ASUPP")
                {
                    // The supplementary run hides the zero-salary, no-rounding, CPF-name and
                    // IR21-exclusion options and also resets their values, selecting "0" in the
                    // CPF name list, so the hidden options do not keep an earlier choice.
                    lblTitle.Text = "IR8A Supplimentary Print Dialog";
                    lblShowZeroSalary.Visible = false;
                    chkShowZeroSalary.Checked = false;
                    chkShowZeroSalary.Visible = false;
                    lblDoNotRoundFund.Visible = false;
                    chkDoNotRoundFund.Checked = false;
                    chkDoNotRoundFund.Visible = false;
                    ddlNameofCpf.Visible = false;
                    ddlNameofCpf.SelectedValue = "0";
                    lblNameOfCPF.Visible = false;
                    chkExclude21.Visible = false;
                    chkExclude21.Checked = false;
                    lblExcludeIR21.Visible = false;
                }
                else if (item.sPARAM == "IR8ACHECK")
                {
                    // The checking report keeps the IR8A filters but relabels the main button for
                    // Excel output and hides sorting.
                    lblTitle.Text = "IR8A Checking Report Dialog";
                    ddlNameofCpf.Enabled = true;
                    lblBatchIndicator.Visible = true;
                    ddlBatchIndi.Visible = true;
                    lblNameOfCPF.Visible = true;
                    ddlNameofCpf.Visible = true;
                    lblShowZeroSalary.Visible = true;
                    chkShowZeroSalary.Visible = true;
                    btnPDF.Text = "GENERATE EXCEL";
                    ddlSortBy.Visible = false;
                    chkExclude21.Visible = true;
                }
                else if (item.sPARAM == "IR8AGRANDTOTAL")
                {
                    // The grand-total report shows the batch indicator and zero-salary option but
                    // hides the heading, employee-number, CPF-name and sort options.
                    lblTitle.Text = "Grand Total IR8A Checking Report Print Dialog";
                    ddlNameofCpf.Enabled = false;
                    chkToPrintIR8EHeading.Visible = false;
                    chkPrintEmpNo.Visible = false;
                    lblToPrintIR8EHeading.Visible = false;
                    lblPrintEmpNo.Visible = false;
                    lblNameOfCPF.Visible = false;
                    ddlNameofCpf.Visible = false;
                    lblBatchIndicator.Visible = true;
                    ddlBatchIndi.Visible = true;
                    lblShowZeroSalary.Visible = true;
                    chkShowZeroSalary.Visible = true;
                    ddlSortBy.Visible = false;
                    lblSortBy.Visible = false;
                    chkExclude21.Visible = true;
                }
                else if (item.sPARAM == "IR8S")
                {
                    // IR8S hides the common filter panel and shows its own IR8S-only table and the
                    // print date instead.
                    tblIr8sOnly.Visible = true;
                    lblTitle.Text = "IR8S Form Print Dialog";
                    ddlNameofCpf.Enabled = false;
                    ddlNameofCpf.Enabled = false;
                    pnlFilter.Visible = false;
                    lblBatchIndicator.Visible = false;
                    ddlBatchIndi.Visible = false;
                    lblShowZeroSalary.Visible = false;
                    chkShowZeroSalary.Visible = false;
                    chkExclude21.Visible = false;
                    chkExclude21.Checked = false;
                    lblExcludeIR21.Visible = false;
                    spanPrintDate.Visible = true;
                }
                else if (item.sPARAM == "PAYHIS")
                {
                    // Pay history hides nearly every print option and also the department and
                    // cost-centre tabs, leaving the employee tab and the bonus fieldsets shown
                    // earlier.
                    lblTitle.Text = "Generate E-Pay History";
                    ddlNameofCpf.Enabled = false;
                    lblBatchIndicator.Visible = false;
                    ddlBatchIndi.Visible = false;
                    lblShowZeroSalary.Visible = false;
                    chkShowZeroSalary.Visible = false;
                    chkPrintEmpNo.Visible = false;
                    lblPrintEmpNo.Visible = false;
                    chkPrintForm8E.Visible = false;
                    lblPrintEmpNo.Visible = false;
                    chkToPrintIR8EHeading.Visible = false;
                    lblToPrintIR8EHeading.Visible = false;
                    chkShowRoundDown.Visible = false;
                    lblShowRoundDown.Visible = false;
                    chkDoNotRoundFund.Visible = false;
                    lblDoNotRoundFund.Visible = false;
                    ddlNameofCpf.Visible = false;
                    lblNameOfCPF.Visible = false;
                    chkExclude21.Visible = false;
                    chkExclude21.Checked = false;
                    lblExcludeIR21.Visible = false;
                    tabDepartment.Visible = false;
                    tabCostCentre.Visible = false;
                }

                // Runs after the shared A/EXCESS/CPF/VOL block, so for A it shows again the batch
                // indicator, round-down and employee-number options that block hid, with
                // A8A-specific label text.
                if (item.sPARAM == "A")
                {
                    lblBatchIndicator.Visible = true;
                    ddlBatchIndi.Visible = true;
                    chkShowRoundDown.Visible = true;
                    lblShowRoundDown.Visible = true;
                    lblShowRoundDown.Text = "Shows round down to the nearest dollar in the A8A Report?";
                    chkPrintEmpNo.Visible = true;
                    lblPrintEmpNo.Visible = true;
                    lblPrintEmpNo.Text = "Print Employee Number on A8A Form?";
                }
            }

            // The IR8S employee-number option, hidden by the baseline above, is shown only for
            // IR8S.
            if (item.sPARAM == "IR8S")
            {
                ChkPrintEmpNo8s.Visible = true;
                lblPrintEmpNo8S.Visible = true;
            }

            //CPF & pay History
            chkEIras.Visible = false;
            // Every request starts with the E-IRAS checkbox and button hidden and the checkbox
            // cleared; only the E_IRAS branch below can show them again.
            chkEIras.Checked = false;
            btnGenerateEIras.Visible = false;
            // With E_IRAS set to "1", IR8S, IR8A, A and APP8B get an "E-IRAS" button and checkbox,
            // and PAYHIS gets the pay-history wording; every other kind keeps both hidden.
            if (EPayrollSession.E_IRAS == "1")
            {
                if (item.sPARAM == "IR8S")
                {
                    btnGenerateEIras.Text = "E-IRAS";
                    chkEIras.Text = "Generate E-IRAS?";
                    btnGenerateEIras.Visible = true;
                    chkEIras.Visible = true;
                }
                if (item.sPARAM == "IR8A")
                {
                    btnGenerateEIras.Text = "E-IRAS";
                    chkEIras.Text = "Generate E-IRAS?";
                    btnGenerateEIras.Visible = true;
                    chkEIras.Visible = true;
                }
                if (item.sPARAM == "A")
                {
                    btnGenerateEIras.Text = "E-IRAS";
                    chkEIras.Text = "Generate E-IRAS?";
                    btnGenerateEIras.Visible = true;
                    chkEIras.Visible = true;
                }
                if (item.sPARAM == "APP8B")
                {
                    btnGenerateEIras.Text = "E-IRAS";
                    chkEIras.Text = "Generate E-IRAS?";
                    btnGenerateEIras.Visible = true;
                    chkEIras.Visible = true;
                }
                if (item.sPARAM == "PAYHIS")
                {
                    chkEIras.Visible = true;
                    btnGenerateEIras.Text = "E-PAY HISTORY";
                    chkEIras.Text = "Generate E-PAY HISTORY?";
                    btnGenerateEIras.Visible = true;
                }
            }
            //Common Class Parameter
            item.sCompanyCode = ((EPayrollToken)(Session["EPayrollToken"])).SCompanyCode.ToString().Trim();
            // Both of these lines cast and dereference the session payroll token directly, so
            // EPayrollToken must be present in session before the null check further down is
            // reached.
            item.sProfileCode = ((EPayrollToken)(Session["EPayrollToken"])).SProfileID.ToString().Trim();
            // In the multi-company version, years from 2017 on need a company registration number,
            // which becomes item.sRCBNo; when it is empty the UEN setup page opens in a dialog and
            // loading stops. Earlier years, like the single version, instead need a specific
            // company rather than "ALL".
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) >= 2017)
                {
                    item.sRCBNo = EPayrollSession.CompanyRegistrationNumber;
                    if (EPayrollSession.CompanyRegistrationNumber == string.Empty)
                    {
                        JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "IRAS_UENSetup.aspx");
                        return;

                    }
                }
                else
                {
                    // ToUpper makes the check case-insensitive, so "all" or "All" is rejected the
                    // same way as "ALL".
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        MsgBox.PromptAndRedirectToParent(Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                        return;
                    }
                }
            }
            else //single version
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBox.PromptAndRedirectToParent(Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                    return;
                }

            if (Session["LoginToken"] != null)
            {
                // Year fields are derived from the login token's year as text; for year 2020,
                // iIrasYear is 2021, sFromPeriod is "202001", sToPeriod "202012", and the
                // previous-year range runs from "201901" to "201912".
                item.sYear = loginToken.Year;
                item.iIrasYear = (Convert.ToInt16(loginToken.Year) + 1);
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // Convert.ToDateTime parses with the current culture, and "31/12/" is valid only
                // where the day comes before the month, so this line depends on the server
                // culture.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                //Common Class Parameter
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = Convert.ToInt16((Convert.ToInt16(item.sYear) - 1)).ToString() + "01";
                item.sToLastPeriod = Convert.ToInt16((Convert.ToInt16(item.sYear) - 1)).ToString() + "12";
            }
            if (Session["EPayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // Users flagged for wage hiding get a message and have the PDF and E-IRAS buttons
                // disabled; returning here skips the rest of setup, including list binding.
                if (ePayrollToken.SIsWageHIde == "Y")
                {
                    MsgBoxPayroll(Page, MessageIcon.Info, "You do not have access to view due to Hide Wage Query.", false, null);
                    btnPDF.Enabled = false;
                    btnGenerateEIras.Enabled = false;
                    return; 
                }
                // Overwrites the trimmed company code set above with the token value as stored,
                // without trimming.
                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;
                string _country = item.sCountryName;
                // Only the exact text "SINGAPORE" sets the currency code; any other country leaves
                // sCountryCode as it was.
                if (_country == "SINGAPORE")
                {
                    item.sCountryCode = "SGD";
                }
            }
            // Turns the session's "1"/other text flag into a bool for the item object; any value
            // other than "1" gives false.
            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;

            item.sUquery = adtEG.EmsGlobalQuery();

            // Print dates default to today in the server's short date format on the first load
            // only, so a date the user has typed survives postbacks.
            if (!IsPostBack)
            {
                txtPrintDate.Text = DateTime.Now.ToShortDateString();
                txtPrintDate2.Text = DateTime.Now.ToShortDateString();
                // Exclude-IR21 defaults on only for kinds that show it, since the kinds that hide
                // it already unchecked it above; item.IsExcludeIr21Emp copies the box only on this
                // first load.
                if (chkExclude21.Visible)
                {
                    chkExclude21.Checked = true;
                }
                item.IsExcludeIr21Emp = chkExclude21.Checked == true ? true : false;
            }
            if (!IsPostBack)
            {
                // Zero-salary starts checked for every kind. Cookie values below can only switch a
                // box on, never off, so any value other than "T" keeps the default.
                chkShowZeroSalary.Checked = true;
                if (item.sPARAM == "IR8A")
                {
                    chkToPrintIR8EHeading.Checked = true;
                    // IR8A restores its last choices from the IRASdgCookies cookie: no-rounding,
                    // employee number, CPF name filter, round-down and zero-salary.
                    if (Request.Cookies["IRASdgCookies"] != null)
                    {
                        string toggleImageSizeValue = Request.Cookies["IRASdgCookies"].Values["ir8a_noround"];
                        string toggleTooltipValue = Request.Cookies["IRASdgCookies"].Values["ir8a_printempno"];
                        string filterValue = Request.Cookies["IRASdgCookies"].Values["ir8a_filtervalue"];
                        string showroundown = Request.Cookies["IRASdgCookies"].Values["ir8a_showroundown"];
                        string showzero = Request.Cookies["IRASdgCookies"].Values["ir8a_showzero"];
                        string autocompute = Request.Cookies["IRASdgCookies"].Values["ir8a_autocomput"];

                        if (toggleImageSizeValue == "T")
                            chkDoNotRoundFund.Checked = true;

                        if (toggleTooltipValue == "T")
                            chkPrintEmpNo.Checked = true;

                        ddlNameofCpf.SelectedValue = filterValue;

                        if (showroundown == "T")
                            chkShowRoundDown.Checked = true;

                        if (showzero == "T")
                            chkShowZeroSalary.Checked = true;
                    }
                }

                // The grand-total report reads its own cookie keys for no-rounding, round-down and
                // zero-salary, separate from the IR8A keys.
                if (item.sPARAM == "IR8AGRANDTOTAL")
                {
                    if (Request.Cookies["IRASdgCookies"] != null)
                    {
                        string toggleImageSizeValue = Request.Cookies["IRASdgCookies"].Values["gt_noround"];
                        string showroundown = Request.Cookies["IRASdgCookies"].Values["gt_showroundown"];
                        string showzero = Request.Cookies["IRASdgCookies"].Values["gt_showzero"];

                        if (toggleImageSizeValue == "T")
                            chkDoNotRoundFund.Checked = true;

                        if (showroundown == "T")
                            chkShowRoundDown.Checked = true;

                        if (showzero == "T")
                            chkShowZeroSalary.Checked = true;
                    }
                }
                // For A, a "T" in either stored value switches on the employee-number or
                // round-down option.
                if (item.sPARAM == "A")
                {
                    if (Request.Cookies["IRASdgCookies"] != null)
                    {
                        if (Request.Cookies["IRASdgCookies"].Values["ira8a_printempno"] == "T")
                            chkPrintEmpNo.Checked = true;

                        if (Request.Cookies["IRASdgCookies"].Values["ir8a_showroundown"] == "T")
                            chkShowRoundDown.Checked = true;
                    }
                }
                // IR8S and APP8B each restore only their own employee-number option from the
                // cookie.
                if (item.sPARAM == "IR8S")
                {
                    if (Request.Cookies["IRASdgCookies"] != null)
                    {
                        if (Request.Cookies["IRASdgCookies"].Values["ir8s_printempno"] == "T")
                            ChkPrintEmpNo8s.Checked = true;
                    }
                }
                if (item.sPARAM == "APP8B")
                {
                    if (Request.Cookies["IRASdgCookies"] != null)
                    {
                        if (Request.Cookies["IRASdgCookies"].Values["app8b_printempno"] == "T")
                            chkPrintEmpNoA8B.Checked = true;
                    }
                }

                // Opens one connection for the binding calls, which share DbConn by reference;
                // BonusSPParamter also uses it, so it must run before CloseDB.
                OpenDB();
                BindEmployee(ddlEmployeeFrom, ddlEmployeeTo, item);
                DepartmentDataBind(ref DbConn, false, item);
                CostCentreDataBind(ref DbConn, false, item);

                // For PAYHIS, both CPF rows are hidden and all three boxes cleared first, so only
                // values stored as "T" in the bonus parameters check them again.
                if (item.sPARAM == "PAYHIS")
                {
                    contrinbutcpf1.Visible = false;
                    contrinbutcpf2.Visible = false;
                    chkBonusIn2010.Checked = false;
                    chkInlucdeCPFCurrentYear.Checked = false;
                    chkInlucdeCPFNextYear.Checked = false;

                    BonusSPParamter(Convert.ToInt32(LoginSession.Year));
                }


                CloseDB();
                // The employee count fills the total label; with no employees to choose, the PDF
                // and E-IRAS buttons are disabled so a run cannot start on an empty list.
                if (ddlEmployeeFrom != null)
                {
                    lblTotalCount.Text = ddlEmployeeFrom.Items.Count.ToString();
                    if (ddlEmployeeFrom.Items.Count == 0)
                    {
                        btnPDF.Enabled = false;
                        btnGenerateEIras.Enabled = false;
                    }
                }
            }//End not PostBack
            // Reached only by requests that get past every early return above.
            JqueryConfirmDialog(85);
        }//End page_Load
        #endregion PAGE LOAD

        #region Bonus Parameter
        /// <summary>
        /// Loads the stored bonus and CPF settings into the PAYHIS checkboxes. The first result
        /// table's first row sets the bonus box and the next-year CPF box, and a "T" in the
        /// next-year value also makes its row visible. The second table's first row sets the
        /// current-year box. Only the first row of each table is read, and a box is checked only
        /// for the exact text "T" after trimming. A failed adapter call shows DbConn.ErrMsg, but
        /// the method still goes on to inspect whatever tables the DataSet holds.
        /// </summary>
        protected void BonusSPParamter(int Year)
        {
            CommonAdapter Adapter = new CommonAdapter();
            DataSet DSParam = new DataSet();

            if (!Adapter.GetBonuspParameter(ref DbConn, false, item, ref DSParam))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
            }

            if (DSParam.Tables.Count > 0)
            {
                DataTable dt = DSParam.Tables[0];

                #region Bonus
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["BONUS_PAID_1999"].ToString().Trim() == "T")
                    {
                        chkBonusIn2010.Checked = true;
                    }
                    if (dt.Rows[0]["INCLUDE2"].ToString().Trim() == "T")
                    {
                        chkInlucdeCPFNextYear.Checked = true;
                        contrinbutcpf1.Visible = true;
                    }
                }
                #endregion Bonus
                // The CPF table is optional; with only one table, the current-year box stays as
                // Page_Load left it.
                if (DSParam.Tables.Count > 1)
                {
                    dt = DSParam.Tables[1];
                    #region CPF
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (dt.Rows[0]["INCLUDE2"].ToString().Trim() == "T")
                        {
                            chkInlucdeCPFCurrentYear.Checked = true;
                        }
                    }
                    #endregion CPF
                }
            }
        }
        #endregion Bonus Parameter

        /// <summary>
        /// Builds the twelve year-plus-month period codes for a year, padding the month to two
        /// digits; for 2020 the list runs "202001", "202002" and so on up to "202012". The year
        /// itself is not padded, so a year with fewer than four digits gives shorter codes.
        /// </summary>
        protected List<string> PeriodInAYear(int Year)
        {
            List<string> _val = new List<string>();
            for (int i = 1; i <= 12; ++i)
            {
                _val.Add(Year.ToString() + i.ToString().PadLeft(2, '0'));
            }
            return _val;
        }



        /// <summary>
        /// Writes the given year and the next one into the four bonus and CPF labels, each wrapped
        /// in single spaces; for 2020 the current-year labels read " 2020 " and the next-year
        /// labels " 2021 ".
        /// </summary>
        private void YearIndicator(int year)
        {
            int nextyear = year + 1;
            lbl4CurrentYear.Text = " " + year + " ";
            lbl4NextYear.Text = " " + nextyear + " ";
            lblIncludeCpfNextYear.Text = " " + nextyear + " ";
            lblIncludeCpfCurrentYear.Text = " " + year + " ";
        }
    }
}
