/*
 * Drives a payslip page that previews payslips as PDF and generates stored e-payslips for a range
 * of employees. On first load it fills the query and company labels, binds the employee range
 * lists and restores saved settings. On every request it recomputes the cycle, wires the two
 * dialog buttons, and hides or relabels options by country and company customization. Generating
 * first clears stored payslips for the period, cycle and employee range, then either renders one
 * FlexCel PDF per employee and saves each through the multi-currency service, or, for the
 * customized company, builds all rows in memory and bulk-copies them into TPAYSLIP after checking
 * the table's column layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data.SqlClient;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class PaySlipMc : EPayrollBasePage
    {
        #region Variables
        /// <summary>
        /// These three are assigned only inside the first-load branch of Page_Load; a new page
        /// instance serves each request, so on postbacks they stay null.
        /// </summary>
        private EPayrollToken ePayrollToken;
        private CompanyService.CompanyBALClient companyBAL;
        private BO.Company companyObj;
        #endregion

        #region Controls
        protected HtmlForm form1;
        protected Label Label3;
        protected Label lblCompany;
        protected CustomDropDown.ePayrollDropDown ddlFromEmpNo;
        protected CustomDropDown.ePayrollDropDown ddlToEmpNo;
        protected TextBox txtPayDate;
        protected RequiredFieldValidator rfvPayDate;
        protected HtmlTableRow trPayViewDate;
        protected TextBox txtPayViewDate;
        protected RadioButtonList rdoCycle;
        protected CheckBoxList chkBonusSpecial;
        protected RadioButtonList rdoPayslipMsg;
        protected Label Label7;
        protected DropDownList ddlSortBy1;
        protected Label Label8;
        protected DropDownList ddlSortBy2;
        protected Label Label9;
        protected DropDownList ddlSortBy3;
        protected Label Label1;
        protected Label lblempCount;
        protected Label Label2;
        protected Label lblXQuery;
        protected DropDownList ddlLogoPos;
        protected CheckBox chkHideOT;
        protected CheckBox chkSDFHRD;
        protected CheckBox chkAnnual;
        protected CheckBox chkBankAMt;
        protected HtmlGenericControl liEmpNo;
        protected CheckBox chkEmpNo;
        protected CheckBox chkOccupation;
        protected CheckBox chkSumAllow;
        protected CheckBox chkCertify;
        protected CheckBox chkYTD;
        protected CheckBox chkItemLine;
        protected CheckBox chkNRIC;
        protected CheckBox chkMaskNRIC;
        protected CheckBox chkApprovedReceivedBy;
        protected CheckBox chkPrintSGD;
        protected CheckBox chkPrintLocal;
        protected CheckBox chkRate;
        protected CheckBox chkFWL;
        protected CheckBox chkSick;
        protected CheckBox chkAddress;
        protected HtmlGenericControl liEmpDep;
        protected CheckBox chkEmpDep;
        protected CheckBox chkCostCenter;
        protected CheckBox chkCategory;
        protected CheckBox chkSalaryInfo;
        protected CheckBox chkNonPayrollItem;
        protected CheckBox chkZeroPay;
        protected CheckBox chkMonthlyWorkDay;
        protected CheckBox chkMSO;
        protected CheckBox chkCPFTYPE;
        protected Button btnPreview;
        protected HtmlInputButton btnPayslipPass;
        protected Button btnGenerate;
        protected Button btnView;
        protected Button btnClear;
        protected HtmlInputHidden TokenValue;
        protected HtmlInputHidden hdnCycle;
        protected HtmlInputHidden hdnSortBy;
        #endregion

        #region Events
        /// <summary>
        /// Page Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string strSubDir;

            if (!IsPostBack)
            {
                // Query Code
                ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
                // A QueryCode containing ALL anywhere also shows ALL; otherwise the description
                // wins over the code, so code Q1 with an empty description shows ": Q1".
                lblXQuery.Text = string.IsNullOrEmpty(ePayrollToken.QueryCode) || ePayrollToken.QueryCode.Contains("ALL") ? ": ALL" : ": " + (string.IsNullOrEmpty(ePayrollToken.QueryDescr) ? ePayrollToken.QueryCode : ePayrollToken.QueryDescr); // when User not chosen QueryCode, assign ALL to lblXQuery
                // Company
                companyBAL = new CompanyService.CompanyBALClient();
                companyObj = new BO.Company();
                companyObj.Code = EPayrollSession.sCompanyCode;
                string strCompanyName = companyBAL.LoadNamebyCode(companyObj, GetAccessToken());
                // An empty name from the service is shown as ALL, the same wording used for an
                // unset query.
                lblCompany.Text = (string.IsNullOrEmpty(strCompanyName) ? ": ALL" : ": " + strCompanyName);
                // Employee
                ddlEmpNo_DataBind();
                // Get settings
                retrieveCookie();

                // Runs after retrieveCookie, so on first load the list shows the login session's
                // cycle whatever the restore step set.
                rdoCycle.SelectedValue = LoginSession.Cycle.ToString().Trim();
            }

            // Runs on every request, postbacks included; ASP.NET raises button click events after
            // Load, so the preview and generate handlers read the cycle computed here.
            cycle = GetCycle();

            // View and Surpress Payslip Password
            const string strPwdUrl = "../../Utility/N_PaySlipPasswordSetting.aspx";
            // The dialogs are attached on every request, not only the first, so both buttons keep
            // opening them after a postback.
            JQueryDialogAppendIFrame(btnPayslipPass.ID, "PAYSLIP PASSWORD", 700, 400, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, strPwdUrl, false);
            strSubDir = "../../Reports/ViewEpayslip.aspx";
            JQueryDialogAppendIFrame(btnView.ID, "E-PAYSLIP LISTING", 750, 400, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, strSubDir, false, null);

            // The view-date row shows only when both conditions hold; the generate handlers demand
            // a view date under exactly the same pair of conditions.
            if (EPayrollSession.TPayslip != "1" || getPayslipModule() != "T")
                trPayViewDate.Visible = false;

            // Countries not listed keep the checkbox text from the markup.
            switch (EPayrollSession.Country)
            {
                case "SINGAPORE":
                case "INDONESIA":
                    chkSDFHRD.Text = "Print SDF?";
                    break;
                case "MALAYSIA":
                    chkSDFHRD.Text = "Print HRD?";
                    break;
            }

            // In the customized branch each hidden option is also unchecked, so anything reading
            // Checked treats an option the user cannot see as off.
            switch (EPayrollSession.Customize_Company)
            {  
                case "DORVOLOR":        
                   
                    chkAnnual.Visible = false; chkAnnual.Checked = false;
                    chkSick.Visible = false; chkSick.Checked = false;
                    chkHideOT.Visible = false; chkHideOT.Checked = false;
                    chkCertify.Visible = false; chkCertify.Checked = false;
                    chkSalaryInfo.Visible = false; chkSalaryInfo.Checked = false;
                    chkFWL.Visible = false; chkFWL.Checked = false;
                    chkAddress.Visible = false; chkAddress.Checked = false;
                    chkZeroPay.Visible = false; chkZeroPay.Checked = false;
                    chkMSO.Visible = false; chkMSO.Checked = false;
                    chkZeroPay.Visible = false; chkZeroPay.Checked = false;
                    chkApprovedReceivedBy.Visible = false; chkApprovedReceivedBy.Checked = false;
                    chkCPFTYPE.Visible = false; chkCPFTYPE.Checked = false;

                    // Only the word inside the existing text is swapped, so any other wording in
                    // the label stays.
                    chkOccupation.Text = chkOccupation.Text.Replace("Occupation", "Designation");
                    chkBankAMt.Visible = false; chkBankAMt.Checked = false;
                    chkPrintSGD.Visible = false; chkPrintSGD.Checked = false;
                    chkItemLine.Visible = false; chkItemLine.Checked = false;
                    chkYTD.Visible = false; chkYTD.Checked = false;          
                   
                    break;
                default:
                    Lorrerex.eSolution.ePayroll.Core.BaseAdapter adap = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
                    // The setup value is compared as a string; anything other than exactly "1",
                    // including "0" or an empty value, hides and unchecks the print-SGD option.
                    string strResult = adap.LoadSetupParam("MCPayslipPrintSGD", "ePayroll").ToString();
                    if (strResult != "1")
                    {
                        chkPrintSGD.Visible = false;
                        chkPrintSGD.Checked = false;
                    }

                    break;
            }

            // Called last, after all the visibility changes above.
            UserAccess();
        }
        /// <summary>
        /// Company SelectedIndexChanged
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds the employee range lists so they follow the newly chosen company.
            ddlEmpNo_DataBind();
        }
       
        /// <summary>
        /// Preview Payslip
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            // Nothing is exported unless Check returns true; any exception while exporting is
            // shown as an error message instead of escaping the page.
            if (Check())
            {
                try
                {
                    // The customized company takes its own FlexCel export; every other company
                    // goes through ExportReport, both as PDF.
                    switch (EPayrollSession.Customize_Company)
                    {
                       
                        case "DORVOLOR":
                            ExportPayslipFlexcel(ReportFormat.PDF);
                            
                            break;
                        default:
                             ExportReport(ReportFormat.PDF);
                            break;
                    }
                
                }
                catch (Exception ex)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, true, ex);
                }
            }
        }
        /// <summary>
        /// Generate E-Payslip
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            // The customized company uses the bulk-insert path below and skips this whole method,
            // including its error handling.
            if (EPayrollSession.Customize_Company == "DORVOLOR")
            {
                DORVOLORGenerateEPayslip();
                return;
            }

            try
            {
                // A view date is required only when the view-date row is visible (see Page_Load).
                if (EPayrollSession.TPayslip == "1" && getPayslipModule() == "T" && string.IsNullOrEmpty(txtPayViewDate.Text))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please define Payslip View Date!!!", false, null);
                    return;
                }

                AccessTokenDB DBtoken = GetAccessTokenDB();
                XlsFile Result = new XlsFile(true);
                string strTemplate = PayslipTemplateFileName;

                using (FlexCelReport fr = new FlexCelReport())
                {
                    //MultiCurrency BAL
                    Lorrerex.eSolution.ePayroll.MultiCurrencyService.IMultiCurrencyBAL mclient = new Lorrerex.eSolution.ePayroll.MultiCurrencyService.MultiCurrencyBALClient();
                    Dictionary<string, object> _DictParameter = new Dictionary<string, object>();
                    _DictParameter.Add("LoginPeriod", LoginSession.Period);
                    _DictParameter.Add("Cycles", cycle);
                    _DictParameter.Add("XQUERY", EPayrollSession.XQuery + ReportEngine.HideWage());
                    // The from/to selection is joined with commas and each comma becomes ',' so a
                    // list such as A01,A02 becomes A01','A02.
                    _DictParameter.Add("EmpList", EMSGlobal.SetFromTo_SP_Para(ddlFromEmpNo, ddlToEmpNo).Replace(",", "','"));
                    _DictParameter.Add("ClearMethod", "2"); // Clear Report Table Per Employee
                    string _CycleType = "";
                    // Maps the radio value to the single cycle letter the clear call expects; for
                    // example "E,M" and "F" both become "E", and any unlisted value falls back to
                    // "E".
                    if (rdoCycle.SelectedValue == "E" || rdoCycle.SelectedValue == "F" || rdoCycle.SelectedValue == "E,M") _CycleType = "E"; //Monthly and Weekly
                    else if (rdoCycle.SelectedValue == "M") _CycleType = "M"; //Miscellaneous
                    else if (rdoCycle.SelectedValue == "S") _CycleType = "S"; //Pro-rated Salary
                    else if (rdoCycle.SelectedValue == "B") _CycleType = "B"; //Bonus Payment Cycle
                    else _CycleType = "E"; //Default
                    _DictParameter.Add("PayCycle", _CycleType); //Param: Cycle type for PaySlip_TPaySlip_Clear()
                    // Stored payslips for this period, cycle and employee list are cleared before
                    // any new ones are built, so this runs even when the data load below returns
                    // nothing.
                    mclient.PaySlip_TPaySlip_Clear(DBtoken, _DictParameter);

                    DataSet dsReport = new DataSet();
                    dsReport = LoadData();

                    string[] strSelectedFields = { "EMPCODE" };
                    // The employee list is the distinct EMPCODE values of the Report table only;
                    // an employee with rows in other tables but none in Report gets no payslip.
                    DataTable dtEmp = dsReport.Tables["Report"].DefaultView.ToTable(true, strSelectedFields);

                    // With no employees only an info message is shown; the clear above has already
                    // run.
                    if (dtEmp.Rows.Count == 0)
                        MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated.", false, null);
                    else
                    {
                        for (int index = 0; index < dtEmp.Rows.Count; index++)
                        {
                            IEnumerable<System.Data.DataRow> query = null;
                            DataRow drEmp = dtEmp.Rows[index];

                            // Clone copies the columns without rows, so a table with no rows for
                            // this employee still reaches the template with the right shape.
                            DataTable dtMain = dsReport.Tables["Main"].Clone();
                            DataTable dtReport = dsReport.Tables["Report"].Clone();
                            DataTable dtTotal = dsReport.Tables["Total"].Clone();
                            DataTable dtTotalCur = dsReport.Tables["TotalCur"].Clone();
                            DataTable dtBankLeave = dsReport.Tables["BankLeave"].Clone();
                            DataTable dtTotalPaymentCurrency = dsReport.Tables["TotalPaymentCurrency"].Clone();
                            DataTable dtMessage = dsReport.Tables["Message"].Clone();
                            // SystemSetting is copied whole rather than filtered, so every
                            // employee's payslip sees the same settings.
                            DataTable dtSetting = dsReport.Tables["SystemSetting"].DefaultView.ToTable("SystemSetting");


                            if (dsReport.Tables["Main"].Rows.Count != 0)
                            {
                                // Any is checked first because CopyToDataTable throws on an empty
                                // sequence; with no match the empty clone stays in place.
                                query = dsReport.Tables["Main"].AsEnumerable().Where(x => x["EMPCODE"].ToString() == drEmp["EMPCODE"].ToString());
                                if (query.Any()){
                                    dtMain = query.CopyToDataTable();
                                }
                            }
                            if (dsReport.Tables["Report"].Rows.Count != 0)
                            {
                                query = dsReport.Tables["Report"].AsEnumerable().Where(x => x["EMPCODE"].ToString() == drEmp["EMPCODE"].ToString());
                                if (query.Any())
                                    dtReport = query.CopyToDataTable();
                            }
                            if (dsReport.Tables["Total"].Rows.Count != 0)
                            {
                                query = dsReport.Tables["Total"].AsEnumerable().Where(x => x["EMPCODE"].ToString() == drEmp["EMPCODE"].ToString());
                                if (query.Any())
                                    dtTotal = query.CopyToDataTable();
                            }
                            if (dsReport.Tables["TotalCur"].Rows.Count != 0)
                            {
                                query = dsReport.Tables["TotalCur"].AsEnumerable().Where(x => x["EMPCODE"].ToString() == drEmp["EMPCODE"].ToString());
                                if (query.Any())
                                    dtTotalCur = query.CopyToDataTable();
                            }
                            if (dsReport.Tables["BankLeave"].Rows.Count != 0)
                            {
                                query = dsReport.Tables["BankLeave"].AsEnumerable().Where(x => x["EMPCODE"].ToString() == drEmp["EMPCODE"].ToString());
                                if (query.Any())
                                    dtBankLeave = query.CopyToDataTable();
                            }
                            if (dsReport.Tables["Message"].Rows.Count != 0) {
                                // The Message table is keyed by EMP_NO, not EMPCODE, and both
                                // sides are trimmed before comparing.
                                query = dsReport.Tables["Message"].AsEnumerable().Where(x => x["EMP_NO"].ToString().Trim() == drEmp["EMPCODE"].ToString().Trim());
                                if (query.Any())
                                    dtMessage = query.CopyToDataTable();
                            }
                            if (dsReport.Tables["TotalPaymentCurrency"].Rows.Count != 0)
                            {
                                query = dsReport.Tables["TotalPaymentCurrency"].AsEnumerable().Where(x => x["EMPCODE"].ToString() == drEmp["EMPCODE"].ToString());
                                if (query.Any())
                                    dtTotalPaymentCurrency = query.CopyToDataTable();
                            }

                            // Names are set explicitly so the template finds each table under the
                            // same name it has in the full data set, whether it is a clone or a
                            // filtered copy.
                            dtMain.TableName = "Main";
                            dtReport.TableName = "Report";
                            dtTotal.TableName = "Total";
                            dtTotalCur.TableName = "TotalCur";
                            dtBankLeave.TableName = "BankLeave";
                            dtMessage.TableName = "Message";
                            dtTotalPaymentCurrency.TableName = "TotalPaymentCurrency";

                            // Every table added is a fresh clone, filtered copy or ToTable result,
                            // so none still belongs to dsReport, which a DataSet requires before
                            // it accepts a table.
                            DataSet ds = new DataSet();
                            ds.Tables.Add(dtMain);
                            ds.Tables.Add(dtReport);
                            ds.Tables.Add(dtTotal);
                            ds.Tables.Add(dtTotalCur);
                            ds.Tables.Add(dtBankLeave);
                            ds.Tables.Add(dtMessage);
                            ds.Tables.Add(dtTotalPaymentCurrency);
                            ds.Tables.Add(dtSetting);

                            // The template is reopened for each employee so the report runs
                            // against an unfilled copy rather than the previous employee's output.
                            Result.Open(MapPath(strTemplate));
                            SetParamAndData(fr, ds);
                            fr.Run(Result);
                            using (MemoryStream ms = new MemoryStream())
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    // Only sheet 1 of the filled workbook is exported to the PDF.
                                    Result.ActiveSheet = 1;
                                    pdf.Workbook = Result;
                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    // The stream is rewound after export so the reader starts at
                                    // the first byte.
                                    ms.Position = 0;

                                    System.IO.BinaryReader binReader = new System.IO.BinaryReader(ms);
                                    Byte[] byteData = binReader.ReadBytes((int)ms.Length);
                                    // The PDF bytes are sent as one hex literal string; bytes 25
                                    // 50 become "25-50" from BitConverter and then "0x2550".
                                    string _HexByteConvert = "0x" + BitConverter.ToString(byteData).Replace("-", String.Empty);
                                    binReader.Close();
                                    // A new dictionary is built for the save call rather than
                                    // reusing the clear parameters.
                                    _DictParameter = new Dictionary<string, object>();
                                    _DictParameter.Add("EMPCODE", drEmp["EMPCODE"]);
                                    _DictParameter.Add("PERIOD", LoginSession.Period);
                                    _DictParameter.Add("LoginPeriod", LoginSession.Period);
                                    // Any cycle string containing E is saved as plain "E", so
                                    // "E,M" is stored as "E"; other cycles are stored as they are.
                                    if (cycle.Contains("E"))
                                    {
                                        _DictParameter.Add("CYCLE", "E");
                                    }
                                    else
                                    {
                                        _DictParameter.Add("CYCLE", cycle);
                                    }
                                    _DictParameter.Add("Cycles", cycle);
                                    // Same mapping as for the clear call, so clear and save use
                                    // the same cycle type.
                                    if (rdoCycle.SelectedValue == "E" || rdoCycle.SelectedValue == "F" || rdoCycle.SelectedValue == "E,M") _CycleType = "E"; //Monthly and Weekly
                                    else if (rdoCycle.SelectedValue == "M") _CycleType = "M"; //Miscellaneous
                                    else if (rdoCycle.SelectedValue == "S") _CycleType = "S"; //Pro-rated Salary
                                    else if (rdoCycle.SelectedValue == "B") _CycleType = "B"; //Bonus Payment Cycle
                                    else _CycleType = "E"; //Default
                                    _DictParameter.Add("PayCycle", _CycleType); //Param: Cycle type for PaySlip_TPaySlip_Save()
                                    _DictParameter.Add("USERID", EPayrollSession.sUserId);
                                    _DictParameter.Add("PAYSLIP", string.Empty);
                                    _DictParameter.Add("TPAYSLIP", _HexByteConvert);
                                    _DictParameter.Add("XQUERY", EPayrollSession.XQuery + ReportEngine.HideWage());
                                    // An empty view date is passed as null rather than an empty
                                    // string.
                                    _DictParameter.Add("PAYVIEWDATE", string.IsNullOrEmpty(txtPayViewDate.Text) ? null : txtPayViewDate.Text);

                                    try
                                    {
                                        // If the save fails, a zero-row query on TPAYSLIP reads
                                        // only its columns to tell a missing VIEW_DATE column
                                        // apart from other errors.
                                        mclient.PaySlip_TPaySlip_Save(DBtoken, _DictParameter);
                                    }
                                    catch (Exception ex)
                                    {
                                        DataTable testDt = new DataTable();
                                        DbConn.OpenConnection();
                                        DbConn.OpenTable("SELECT * FROM [TPAYSLIP] where 1=0", testDt);
                                        if (!testDt.Columns.Contains("VIEW_DATE"))
                                        {
                                            // A VIEWDATE column without the underscore gets its
                                            // own message; a table with neither name gets the
                                            // generic schema message.
                                            if (testDt.Columns.Contains("VIEWDATE")) //Entity Frameworks will use column with no underscore even if SelectProcedure is defined.
                                                throw new Exception("Database schema is outdated, Please contact support to update database.", new Exception("Known Solution: Table column contain old column name \"VIEWDATE\", run scripts to make the column name \"VIEW_DATE\"."));
                                            else //Unknown
                                                throw new Exception("Database schema is outdated, Please contact support to update database.", new Exception("Known Solution: Insert View_date column in TPAYSLIP table by run ADD_FIELD.sql scripts."));
                                        }
                                        else
                                        {
                                            // When VIEW_DATE exists the failure is not a schema
                                            // problem and the original exception goes on to the
                                            // outer handler.
                                            throw ex;
                                        }
                                    }

                                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Generate E-Payslip Process Completed", false, null);
                                }
                            }
                        }
                    }

                    // Echoes the hidden TokenValue back in a cookie named fileDownloadToken once
                    // the employee loop has finished.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                }
            }
            catch (Exception ex)
            {
                // Any exception from clearing, loading, rendering or saving ends the run here and
                // is shown as an error message.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, true, ex);
            }
        }

        /// <summary>
        /// Builds every employee's TPAYSLIP row in memory first and writes them all in one bulk
        /// copy, instead of one service save per employee.
        /// </summary>
        private void DORVOLORGenerateEPayslip()
        {
            // Set only after the bulk copy succeeds; it picks the final success or no-data
            // message.
            bool hasData = false;
            if (EPayrollSession.TPayslip == "1" && getPayslipModule() == "T" && string.IsNullOrEmpty(txtPayViewDate.Text))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please define Payslip View Date!!!", false, null);
                return;
            }

            var DBtoken = GetAccessTokenDB();
            XlsFile Result = new XlsFile(true);
            string strTemplate = PayslipTemplateFileName;

            using (FlexCelReport fr = new FlexCelReport())
            {
                Lorrerex.eSolution.ePayroll.MultiCurrencyService.IMultiCurrencyBAL mclient = new Lorrerex.eSolution.ePayroll.MultiCurrencyService.MultiCurrencyBALClient();
                Dictionary<string, object> _DictParameter = new Dictionary<string, object>();
                _DictParameter.Add("LoginPeriod", LoginSession.Period);
                _DictParameter.Add("Cycles", cycle);
                _DictParameter.Add("XQUERY", EPayrollSession.XQuery + ReportEngine.HideWage());
                _DictParameter.Add("EmpList", EMSGlobal.SetFromTo_SP_Para(ddlFromEmpNo, ddlToEmpNo).Replace(",", "','"));
                _DictParameter.Add("ClearMethod", "2"); // Clear Report Table Per Employee
                string _CycleType = "";
                if (rdoCycle.SelectedValue == "E" || rdoCycle.SelectedValue == "F" || rdoCycle.SelectedValue == "E,M") _CycleType = "E"; //Monthly and Weekly
                else if (rdoCycle.SelectedValue == "M") _CycleType = "M"; //Miscellaneous
                else if (rdoCycle.SelectedValue == "S") _CycleType = "S"; //Pro-rated Salary
                else if (rdoCycle.SelectedValue == "B") _CycleType = "B"; //Bonus Payment Cycle
                else _CycleType = "E"; //Default
                // Same clear as the standard path; here too it runs before any data is known to
                // exist.
                _DictParameter.Add("PayCycle", _CycleType); //Param: Cycle type for PaySlip_TPaySlip_Clear()
                mclient.PaySlip_TPaySlip_Clear(DBtoken, _DictParameter);

                DataSet dsDataSources = LoadData();

                // Column order must match TPAYSLIP exactly, because SqlBulkCopy without column
                // mappings matches columns by position; the checks below enforce this.
                DataTable dtTPaySlip = new DataTable();
                dtTPaySlip.Columns.Add("EMPCODE");
                dtTPaySlip.Columns.Add("PERIOD");
                dtTPaySlip.Columns.Add("CYCLE");
                dtTPaySlip.Columns.Add("PAYSLIP");
                dtTPaySlip.Columns.Add("USERID");
                dtTPaySlip.Columns.Add("TPAYSLIP", typeof(byte[]));
                dtTPaySlip.Columns.Add("VIEW_DATE");

                try
                {
                    // Employees come from the distinct EMPCODE values of the dtEmployee table, not
                    // from Report as in the standard path.
                    var vw = new DataView(dsDataSources.Tables["dtEmployee"]);
                    var dtDistinctEmp = vw.ToTable(true, "EMPCODE");

                    foreach (DataRow drEmp in dtDistinctEmp.Rows)
                    {
                        // PAYSLIP is never set, so each row carries DBNull in that column.
                        DataRow dr = dtTPaySlip.NewRow();
                        dr["EMPCODE"] = drEmp["EMPCODE"].ToString().Trim();
                        dr["PERIOD"] = LoginSession.Period;
                        dr["CYCLE"] = _CycleType;
                        dr["USERID"] = EPayrollSession.sUserId;
                        // The trimmed code is used both as the stored EMPCODE and as the key
                        // passed to getByte, whose result fills the byte array column.
                        dr["TPAYSLIP"] = getByte(drEmp["EMPCODE"].ToString().Trim(), dsDataSources);
                        // An empty view date is stored as null, as in the standard path.
                        dr["VIEW_DATE"] = string.IsNullOrEmpty(txtPayViewDate.Text) ? null : txtPayViewDate.Text;

                        dtTPaySlip.Rows.Add(dr);
                    }

                    // With no employees nothing is written and hasData stays false, giving the
                    // no-data message.
                    if (dtTPaySlip.Rows.Count > 0)
                    {
                        OpenDB();
                        DataTable dtTPaySlipTest = new DataTable();
                        // TOP (1) is used only to read the table's column layout; the returned row
                        // is not used.
                        DbConn.OpenTable("SELECT TOP (1) * FROM [TPAYSLIP]", dtTPaySlipTest);

                        // A column count mismatch fails before any insert; when the database lacks
                        // VIEW_DATE the message names that column, otherwise it reports the count
                        // mismatch.
                        if (!(dtTPaySlip.Columns.Count == dtTPaySlipTest.Columns.Count))
                        {
                            if (!dtTPaySlipTest.Columns.Contains("VIEW_DATE") && dtTPaySlip.Columns.Contains("VIEW_DATE"))
                                throw new Exception("Database schema is outdated, Please contact support to update database.", new Exception("Known Solution: Insert View_date column in TPAYSLIP table by run ADD_FIELD.sql scripts."));
                            else //Unknown
                                throw new Exception("Database schema is outdated, Please contact support to update database.", new Exception("Suggestion: Column Count unmatched, Please check if database table TPAYSLIP have correct columns."));
                        }

                        // Each local column must sit at the same index in TPAYSLIP; if USERID were
                        // at index 5 there instead of 4, this throws before any rows are copied.
                        for (int i = 0; i < dtTPaySlip.Columns.Count; i++)
                        {
                            if (!(dtTPaySlipTest.Columns.IndexOf(dtTPaySlip.Columns[i].ColumnName) == i))
                                throw new Exception("Database schema is outdated, Please contact support to update database.", new Exception("Suggestion: Column Name unmatched, Please check if database table TPAYSLIP have correct columns."));
                        }

                        SqlBulkCopy bulkCopy = new SqlBulkCopy((SqlConnection)DbConn.dbConn);
                        // A timeout of 0 means the bulk copy has no time limit; rows are sent in
                        // batches of 10000.
                        bulkCopy.BatchSize = 10000;
                        bulkCopy.BulkCopyTimeout = 0;
                        bulkCopy.DestinationTableName = "TPAYSLIP";
                        bulkCopy.WriteToServer(dtTPaySlip);

                        // Reached only when WriteToServer returns without an exception.
                        hasData = true;
                        CloseDB();
                    }
                }
                catch (Exception ex)
                {
                    // On any failure the method returns here, so no audit entry is written and no
                    // success message is shown.
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, true, ex);
                    return;
                }

                // The audit entry is written whenever the try block finishes, even when there were
                // no employees to insert.
                AuditTrail("GENERATE", "Generating E-Payslip", "GENERATE E-PAYSLIP RUN", GetCycle());

                if (hasData)
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Generate E-Payslip Process Completed", false, null);
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated.", false, null);
            }
        }
    #endregion
    }
}
