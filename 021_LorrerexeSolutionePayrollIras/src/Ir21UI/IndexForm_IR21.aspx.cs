/*
 * Builds the IR21 form for the employees of the company chosen in the session, either as a preview
 * popup or as a downloaded Excel or PDF file. Page_Load rebuilds the shared CommonClass item on
 * every request from the PayrollToken and LoginToken in Session, working out the month range and
 * the yyyyMM periods of the current and previous year. On first load it also checks the IRAS
 * settings and fills the employee range lists. The preview and export handlers check the form
 * date, open the connection, check the authorised-person setup and call FilterParameter, which
 * fills item with the form options, employee range and current- and last-year pay codes and saves
 * it in Session. Exports then go through CreateReport, which picks an Excel template by year,
 * loads data with LoadData into the shared DbConn dataset and merges it with FlexCelReport before
 * ExportReport streams the file.
 */
using System;
using System.Linq;
using System.Text;
using Lorrerex.WebUtil;
using System.IO;
using FlexCel.Core;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.DataUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IndexForm_IR21 : EPayrollBasePage
    {
       
        /// <summary>
        /// Parameter object shared by every step on the page. Page_Load sets the company, year and
        /// period fields, and FilterParameter adds the form options and pay codes. The adapters and
        /// the report queries then read it. The page object is created anew for each request, so
        /// this is rebuilt on each postback before any click handler runs.
        /// </summary>
        private CommonClass item = new CommonClass();
        /// <summary>
        /// Used only to supply the query string stored in item.sUquery.
        /// </summary>
        private EMSGlobal adtEG = new EMSGlobal();
        /// <summary>
        /// IsOriginal, IsAddional and IsAmended start empty. LoadData sets just one of them to "X"
        /// from item.iFormType, and CreateReport passes all three to the template so one box is
        /// marked.
        /// </summary>
        private string IsOriginal = "";
        private string IsAddional = "";
        private string IsAmended = "";
        /// <summary>
        /// Holds the authorised-person table looked up by the preview and export handlers before
        /// FilterParameter runs.
        /// </summary>
        private DataTable dtAuthorise = null;
        /// <summary>
        /// Taken from PayrollSession in Page_Load and used as the key for the authorised-person
        /// lookup in GetAuthoriseData.
        /// </summary>
        private String sUserID = "";
        /// <summary>
        /// Created on demand in getCompanyRegistration.
        /// </summary>
        private IRASAdapter irasAdapter;
        private IR21ReportParameter param;
        /// <summary>
        /// Read from Session on each load. It supplies the year, month, employee, cycle and period
        /// copied into item.
        /// </summary>
        private LoginToken loginToken;

        /// <summary>
        /// Runs before the click handlers on every request, postbacks included, so item always
        /// carries the session's company and year when FilterParameter reads it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The as cast yields null when the session entry is missing or is not a LoginToken, so
            // the year fields below are then skipped.
            loginToken = Session["LoginToken"] as LoginToken;
            
            sUserID = PayrollSession.sUserId;
            // Company code "ALL" (in any letter case, since it is upper-cased) means no single
            // company is chosen. The user is sent to the company access page instead of going
            // further.
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL")
                MsgBox.PromptAndRedirectToParent(Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
            else
            {
                
                item.sCountryName = ((PayrollToken)Session["PayrollToken"]).Country.ToString().Trim();
                item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
                // Profile code is fixed to DEFAULT for this form.
                item.sProfileCode = "DEFAULT";
                item.sXquery = ((PayrollToken)Session["PayrollToken"]).XQuery;
                // The global query text is kept on item for the adapters that receive item.
                item.sUquery = adtEG.EmsGlobalQuery();


                // Only SINGAPORE sets a country code (SGD). For any other country, sCountryCode
                // stays at whatever CommonClass starts with.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
                // Guards the year fields; loginToken is the same session object read at the top of
                // the method.
                if ((LoginToken)Session["LoginToken"] != null)
                {

                    item.sYear = loginToken.Year;
                    // IRAS year is the payroll year plus one and last year is the year minus one,
                    // e.g. year "2023" gives iIrasYear 2024 and iLastYear 2022.
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.iLastYear = Convert.ToInt16(loginToken.Year) - 1;
                    item.sMonth = loginToken.Month;
                    item.sEmpNo = loginToken.EmpNo;
                    item.sCycle = loginToken.Cycle;
                    item.sPeriod = loginToken.Period;

                    // Start of the login month, built as text "01/month/year" and parsed with the
                    // server culture. The text reads as day/month/year only where that culture
                    // puts the day first.
                    item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                    // Last day of the login month: the 1st plus one month minus one day, e.g.
                    // month 2 of 2024 gives 1 Mar 2024 - 1 day = 29 Feb 2024.
                    item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);

                    // Whole-year period bounds in yyyyMM form, e.g. year 2023 gives 202301 to
                    // 202312. The next two lines give 202201 to 202212 for the year before.
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                    item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                    item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                    

                    
                }
                // One-time setup on first load; postbacks keep the list contents and selection
                // from view state.
                if (IsPostBack == false)
                {
                    // Index 0 is the plain form type, which needs no date; rdoTypeOfForm_OnChanged
                    // shows the date field for the other types.
                    rdoTypeOfForm.SelectedIndex = 0;
                    OpenDB();
                    Boolean blnCheck = false;
                    CommonAdapter commonAdapter = new CommonAdapter();
                    // Returns false when the check itself fails (message in DbConn.ErrMsg). A true
                    // blnCheck means the IRAS settings for the login year are not complete.
                    bool blnCheckIRASParam = commonAdapter.CheckIR8AParam(ref DbConn, false, LoginSession.Year, ref blnCheck);
                    if (!blnCheckIRASParam)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                    }
                    else
                    {
                        if (blnCheck)
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Kindly proceed to IRAS to complete the IRAS settings. ");
                            CloseDB();
                            // Response.Redirect with one argument ends the response, so the
                            // employee lists below are not filled when the settings are
                            // incomplete.
                            Response.Redirect("../Ir21UI/IR21_IconMenu.aspx");

                        }
                        // Runs while the connection opened above is still open, since the employee
                        // query uses DbConn.
                        ddlEmployee_DataBind();
                        // Null covers both a failed lookup and a user with no authorised-person
                        // row. GetAuthoriseData itself closes the connection only on the failed
                        // lookup.
                        DataTable dt = GetAuthoriseData();
                        if (dt == null)
                        {
                            MsgBox.MsgPrompt(Page, "Please setup the parameter before Generate IR21.");                            
                        }
                        else
                            CloseDB();
                    }
                    
                    
                }
            }
        }
       
       
       
        /// <summary>
        /// Reads the company registration number through IRASAdapter on the connection already
        /// open. The caller checks DbConn.ErrMsg afterwards to tell failure from success.
        /// </summary>
        private String getCompanyRegistration(String CompanyCode)
        {
            irasAdapter = new IRASAdapter();
            String CompanyRegistration = string.Empty;
            CompanyRegistration = irasAdapter.GetCompanyRegistration(CompanyCode, ref DbConn);
            return CompanyRegistration;
        
        }
        /// <summary>
        /// Prepares the parameters and opens the preview page in a popup. The popup is opened after
        /// FilterParameter has stored item in Session["ir21_reportparam"].
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {

            // Form types with value "1" or "2" print a date on the form, so an empty date box
            // stops the request before any database work.
            if (rdoTypeOfForm.SelectedValue == "1" || rdoTypeOfForm.SelectedValue == "2")
            {
                if (txtFromIR21Dated.Text.Trim() == string.Empty)
                {
                    MsgBox.ErrPrompt(Page, "Required date.");
                    return;
                }

            }

            OpenDB();

            dtAuthorise = GetAuthoriseData();
            // No authorised-person row means the form cannot be signed off, so the request stops
            // and the connection is closed.
            if (dtAuthorise == null || dtAuthorise.Rows.Count < 0)
            {
                MsgBox.MsgPrompt(Page, "Please setup the parameter first.");
                CloseDB();
                return;
            }
            // Must run while the connection is open, because every pay-code getter it calls
            // queries through DbConn.
            FilterParameter();
            CloseDB();
            ShowDialogPopup(Page, "../Ir21UI/ReportForm_IR21.aspx", true, true, true, true, true, 800, 600);

        }

        /// <summary>
        /// Shows the date field only for form types other than the first. Going back to the first
        /// type clears the text, so FilterParameter later stores DBNull instead of a leftover date.
        /// </summary>
        protected void rdoTypeOfForm_OnChanged(Object sender, EventArgs e)
        {
            if (rdoTypeOfForm.SelectedIndex != 0)
            {
                datespan.Visible = true;
            }
            else
            {
                datespan.Visible = false;
                txtFromIR21Dated.Text = "";
            }
        }

        /// <summary>
        /// Fills both employee lists from one query so that the From and To choices share the same
        /// order. A failed query shows the adapter's message and leaves the lists as they were.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            DataTable dtEmployee = new DataTable();
            if (!commonAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dtEmployee))
            {
                MsgBox.ErrPrompt(this, commonAdapter.ErrMsg);
            }
            else
            {
                if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                {
                    ddlFromEmployee.Items.Clear();
                    ddlToEmployee.Items.Clear();
                    WebControl.FillDropDownList(dtEmployee, ddlFromEmployee, "EMP_NO", "EMP_NO");
                    WebControl.FillDropDownList(dtEmployee, ddlToEmployee, "EMP_NO", "EMP_NO");
                    ddlFromEmployee.SelectedIndex = 0;
                    // Default selection covers the whole list, e.g. 50 employees gives From index
                    // 0 and To index 49.
                    ddlToEmployee.SelectedIndex = ddlFromEmployee.Items.Count - 1;
                    // The table is kept in Session and on the PayrollToken so later requests and
                    // the shared employee controls can reuse it without querying again.
                    Session["Session_dtEMP_IR21"] = dtEmployee;
                    ((PayrollToken)Session["PayrollToken"]).dtEmpUserControl = dtEmployee;

                }
                else
                {
                    // With no employees, each list gets a single blank entry so it still has an
                    // item to select.
                    ddlFromEmployee.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
                    ddlToEmployee.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
                }
            }
        }
        /// <summary>
        /// Turns the From/To selection into the range form used by stored procedures;
        /// FilterParameter stores it in item.sEmpAll_SP.
        /// </summary>
        private string GetEmployeeRageForSP()
        {

            String sp_para_emp = EMSGlobal.SetFromTo_SP_Para(ddlFromEmployee, ddlToEmployee);

            return sp_para_emp;

        }

        /// <summary>
        /// Builds the range as query text and drops its first and last characters, e.g. a
        /// 10-character string keeps the 8 in between. An empty result is returned as is; a
        /// non-empty one must have at least two characters.
        /// </summary>
        private String GetEmployeeRange()
        {
            String str = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            if (str != string.Empty)
                str = str.Substring(1, str.Length - 2);
            return str;
        }

        /// <summary>
        /// Pay-code getters in this and the following methods share one pattern. Each asks
        /// CommonAdapter for a string of pay codes through a ref argument, using item for company
        /// and period. On failure it shows DbConn.ErrMsg, closes the connection and still returns
        /// the string, which starts empty. The caller is not told of the failure and goes on to the
        /// next getter.
        /// </summary>
        protected String GetGrossPayCode()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String grossPayCode = string.Empty;
            
            bool blnGetData = commonAdapter.GetGrossSalaryPayCode(ref DbConn, true, item, ref grossPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return grossPayCode;
            }
            else
            {
                return grossPayCode;
            }

        }

        /// <summary>
        /// Same pattern as GetGrossPayCode; FilterParameter stores the result in
        /// item.sPayCodeBonus.
        /// </summary>
        protected String GetBonusPayCode()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String bonusPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetBonusPayCode(ref DbConn, true, item, ref bonusPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return bonusPayCode;
            }
            else
            {
                return bonusPayCode;
            }


        }

        /// <summary>
        /// Same pattern; the result goes to item.sPayCodeDirectorFees.
        /// </summary>
        protected String GetDirectorPayCode()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String directorPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetDirectorPayCode(ref DbConn, true, item, ref directorPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return directorPayCode;
            }
            else
            {
                return directorPayCode;
            }

        }

        /// <summary>
        /// Same pattern; the result goes to item.sPayCodeGrossCommision.
        /// </summary>
        protected String GetCommissionPayCode()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String commissionPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetCommisionPayCode(ref DbConn, true, item, ref commissionPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return commissionPayCode;
            }
            else
            {
                return commissionPayCode;
            }
        }

        /// <summary>
        /// Same pattern; the result goes to item.sPayCodePension.
        /// </summary>
        protected String GetPensionPayCode()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String pensionPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetPensionPayCode(ref DbConn, true, item, ref pensionPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return pensionPayCode;
            }
            else
            {
                return pensionPayCode;
            }
        }

        /// <summary>
        /// Same pattern; the result goes to item.sPayCodeTransPort.
        /// </summary>
        protected String GetTransportPayCode()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String transportPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetTransportPayCode(ref DbConn, true, item, ref transportPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return transportPayCode;
            }
            else
            {
                return transportPayCode;
            }
        }

        /// <summary>
        /// Same pattern; the result goes to item.sPayCOdeEntertainment.
        /// </summary>
        protected String GetEntertainmentPayCode()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String entertainmentPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetEntertainmentPayCode(ref DbConn, true, item, ref entertainmentPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return entertainmentPayCode;
            }
            else
            {
                return entertainmentPayCode;
            }
        }

        /// <summary>
        /// Same pattern; the result goes to item.sPayCodeOther.
        /// </summary>
        protected String GetOtherAllowPayCode()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String otherPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetOtherAllowPayCode(ref DbConn, true, item, ref otherPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return otherPayCode;
            }
            else
            {
                return otherPayCode;
            }
        }

        /// <summary>
        /// Same pattern; the result goes to item.sPayCodeGratuity.
        /// </summary>
        protected String GetGratuityPayCode()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String gratuityPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetGratuityPayCode(ref DbConn, true, item, ref gratuityPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return gratuityPayCode;
            }
            else
            {
                return gratuityPayCode;
            }
        }

        /// <summary>
        /// Same pattern; the result goes to item.sPayCodeCompensation.
        /// </summary>
        protected String GetCompensationPayCode()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String compensationPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetCompensionPayCode(ref DbConn, true, item, ref compensationPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return compensationPayCode;
            }
            else
            {
                return compensationPayCode;
            }
        }

        /// <summary>
        /// Same pattern; the result goes to item.sPayCodeNoticePay.
        /// </summary>
        protected String GetNoticePayPayCode()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String noticePayPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetNoticePayPayCode(ref DbConn, true, item, ref noticePayPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return noticePayPayCode;
            }
            else
            {
                return noticePayPayCode;
            }
        }

        /// <summary>
        /// Same pattern; the result goes to item.sPayCodeExGratia.
        /// </summary>
        protected String GetExGratiaPayCode()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String exGratiaPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetExGratiaPayCode(ref DbConn, true, item, ref exGratiaPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return exGratiaPayCode;
            }
            else
            {
                return exGratiaPayCode;
            }
        }

        /// <summary>
        /// Same pattern; the result goes to item.sPayCodeOtherLumpSum.
        /// </summary>
        protected String GetOtherLumpSumPayCode()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String otherLupSumPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetOtherLumpSumPayCode(ref DbConn, true, item, ref otherLupSumPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return otherLupSumPayCode;
            }
            else
            {
                return otherLupSumPayCode;
            }
        }

        /// <summary>
        /// Like the other getters, but the adapter also returns a second value, which is written to
        /// item.sBfield only on success.
        /// </summary>
        protected String GetBenefitInKind()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String benefitInKindPayCode = string.Empty;
            String bField = string.Empty;
            bool blnGetData = commonAdapter.GetBenefitInKind(ref DbConn, true, item, ref benefitInKindPayCode, ref bField);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return benefitInKindPayCode;
            }
            else {
                // FilterParameter later calls GetBenefitInKind_LY, which writes the same field.
                // When both calls succeed, item.sBfield ends up holding the last-year value.
                item.sBfield = bField;
                return benefitInKindPayCode;
            }
        }

        protected String GetOtherFundContribution()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String otherFundContributionPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetOtherFundContribution(ref DbConn, true, item, ref otherFundContributionPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return otherFundContributionPayCode;
            }
            else
            {
                return otherFundContributionPayCode;
            }
        }
        #region Check Last Year Tax Record
        /// <summary>
        /// Last-year counterparts of the getters above. Each calls the _LY adapter method with the
        /// same item, and FilterParameter stores the results in the LY_ fields of item.
        /// </summary>
        protected String GetGrossPayCode_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String grossPayCode = string.Empty;

            bool blnGetData = commonAdapter.GetGrossSalaryPayCode_LY(ref DbConn, true, item, ref grossPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return grossPayCode;
            }
            else
            {
                return grossPayCode;
            }

        }

        protected String GetBonusPayCode_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String bonusPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetBonusPayCode_LY(ref DbConn, true, item, ref bonusPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return bonusPayCode;
            }
            else
            {
                return bonusPayCode;
            }


        }

        protected String GetDirectorPayCode_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String directorPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetDirectorPayCode_LY(ref DbConn, true, item, ref directorPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return directorPayCode;
            }
            else
            {
                return directorPayCode;
            }

        }

        protected String GetCommissionPayCode_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String commissionPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetCommisionPayCode_LY(ref DbConn, true, item, ref commissionPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return commissionPayCode;
            }
            else
            {
                return commissionPayCode;
            }
        }

        protected String GetPensionPayCode_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String pensionPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetPensionPayCode_LY(ref DbConn, true, item, ref pensionPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return pensionPayCode;
            }
            else
            {
                return pensionPayCode;
            }
        }

        protected String GetTransportPayCode_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String transportPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetTransportPayCode_LY(ref DbConn, true, item, ref transportPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return transportPayCode;
            }
            else
            {
                return transportPayCode;
            }
        }

        protected String GetEntertainmentPayCode_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String entertainmentPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetEntertainmentPayCode_LY(ref DbConn, true, item, ref entertainmentPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return entertainmentPayCode;
            }
            else
            {
                return entertainmentPayCode;
            }
        }

        protected String GetOtherAllowPayCode_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String otherPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetOtherAllowPayCode_LY(ref DbConn, true, item, ref otherPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return otherPayCode;
            }
            else
            {
                return otherPayCode;
            }
        }

        protected String GetGratuityPayCode_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String gratuityPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetGratuityPayCode_LY(ref DbConn, true, item, ref gratuityPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return gratuityPayCode;
            }
            else
            {
                return gratuityPayCode;
            }
        }

        protected String GetCompensationPayCode_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String compensationPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetCompensionPayCode_LY(ref DbConn, true, item, ref compensationPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return compensationPayCode;
            }
            else
            {
                return compensationPayCode;
            }
        }

        protected String GetNoticePayPayCode_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String noticePayPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetNoticePayPayCode_LY(ref DbConn, true, item, ref noticePayPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return noticePayPayCode;
            }
            else
            {
                return noticePayPayCode;
            }
        }

        protected String GetExGratiaPayCode_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String exGratiaPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetExGratiaPayCode_LY(ref DbConn, true, item, ref exGratiaPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return exGratiaPayCode;
            }
            else
            {
                return exGratiaPayCode;
            }
        }

        protected String GetOtherLumpSumPayCode_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String otherLupSumPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetOtherLumpSumPayCode_LY(ref DbConn, true, item, ref otherLupSumPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return otherLupSumPayCode;
            }
            else
            {
                return otherLupSumPayCode;
            }
        }

        /// <summary>
        /// Writes item.sBfield on success just like GetBenefitInKind; because it runs later in
        /// FilterParameter, its value is the one that stays.
        /// </summary>
        protected String GetBenefitInKind_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String benefitInKindPayCode = string.Empty;
            String bField = string.Empty;
            bool blnGetData = commonAdapter.GetBenefitInKind_LY(ref DbConn, true, item, ref benefitInKindPayCode, ref bField);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return benefitInKindPayCode;
            }
            else
            {
                item.sBfield = bField;
                return benefitInKindPayCode;
            }
        }

        protected String GetOtherFundContribution_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            String otherFundContributionPayCode = string.Empty;
            bool blnGetData = commonAdapter.GetOtherFundContribution_LY(ref DbConn, true, item, ref otherFundContributionPayCode);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return otherFundContributionPayCode;
            }
            else
            {
                return otherFundContributionPayCode;
            }
        }
        #endregion

        /// <summary>
        /// Fills item with everything the report needs and saves it to Session. The order matters:
        /// the gross pay code is set before GetAllAllownace, and current-year codes come before the
        /// last-year block. A failed allowance query returns early, so item is not saved to Session
        /// and Session_reportparam stays cleared.
        /// </summary>
        protected void FilterParameter()
        {
            Session["Session_reportparam"] = null;
            Boolean blnGetData = false;
            CommonAdapter commonAdapter = new CommonAdapter();

            item.iFormType = rdoTypeOfForm.SelectedIndex;
            // Checkbox states are copied as they are; the ternaries give the same value as
            // Checked.
            item.bIsCompleteAppendix1 = chkcompleteappendix.Checked? true : false;
            item.bIsOnlyTerminateEmp = chkincludeonlyemployee.Checked? true : false;
            
            if (!String.IsNullOrEmpty(txtFromIR21Dated.Text))
            {
                // Any non-empty text is converted with the server culture; text that is not a date
                // makes Convert.ToDateTime throw a FormatException.
                item.dFormIR21Date = Convert.ToDateTime(txtFromIR21Dated.Text);
            }
            else
            {
                // No date is stored as DBNull.Value. CreateReport relies on DBNull's empty
                // ToString() to leave the date blank.
                item.dFormIR21Date = DBNull.Value;
            }
            item.sEmpAll_SP = GetEmployeeRageForSP();
            item.sEmployeeList = GetEmployeeRange();
            item.sPayCodeGrossWage = GetGrossPayCode();
            // Receives item after sPayCodeGrossWage is set, so it can use that code.
            blnGetData = commonAdapter.GetAllAllownace(ref DbConn, false, item);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return;
            }
            item.sPayCodeBonus = GetBonusPayCode();
            item.sPayCodeDirectorFees = GetDirectorPayCode();
            item.sPayCodeGrossCommision = GetCommissionPayCode();
            item.sPayCodePension = GetPensionPayCode();
            item.sPayCodeTransPort = GetTransportPayCode();
            item.sPayCOdeEntertainment = GetEntertainmentPayCode();
            item.sPayCodeOther = GetOtherAllowPayCode();
            item.sPayCodeGratuity = GetGratuityPayCode();
            item.sPayCodeCompensation = GetCompensationPayCode();
            item.sPayCodeNoticePay = GetNoticePayPayCode();
            item.sPayCodeExGratia = GetExGratiaPayCode();
            item.sPayCodeOtherLumpSum = GetOtherLumpSumPayCode();
            item.sPayCodeBenefitInKind = GetBenefitInKind();
            item.sPayCodeOtherFundContribution = GetOtherFundContribution();
            // Last-year allowances are loaded before the last-year getters below run against the
            // same item.
            blnGetData = commonAdapter.GetAllAllownace_LY(ref DbConn, false, item);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return;
            }
            item.LY_sPayCodeGrossWage = GetGrossPayCode_LY();
            item.LY_sPayCodeBonus = GetBonusPayCode_LY();
            item.LY_sPayCodeDirectorFees = GetDirectorPayCode_LY();
            item.LY_sPayCodeGrossCommision = GetCommissionPayCode_LY();
            item.LY_sPayCodePension = GetPensionPayCode_LY();
            item.LY_sPayCodeTransPort = GetTransportPayCode_LY();
            item.LY_sPayCOdeEntertainment = GetEntertainmentPayCode_LY();
            item.LY_sPayCodeOther = GetOtherAllowPayCode_LY();
            item.LY_sPayCodeGratuity = GetGratuityPayCode_LY();
            item.LY_sPayCodeCompensation = GetCompensationPayCode_LY();
            item.LY_sPayCodeNoticePay = GetNoticePayPayCode_LY();
            item.LY_sPayCodeExGratia = GetExGratiaPayCode_LY();
            item.LY_sPayCodeOtherLumpSum = GetOtherLumpSumPayCode_LY();
            item.LY_sPayCodeBenefitInKind = GetBenefitInKind_LY();
            item.LY_sPayCodeOtherFundContribution = GetOtherFundContribution_LY();

            // Stores the item object for the report page opened by btnPreview_Click.
            Session["ir21_reportparam"] = item;

            // With IsMcoVersion "1", the company registration number is also put in PayrollSession
            // and on item. sRCBNo is set after the Session assignment, on the same item object.
            if (PayrollSession.IsMcoVersion == "1")
            {
                PayrollSession.CompanyRegistrationNumber = getCompanyRegistration(item.sCompanyCode);
                // A non-empty ErrMsg after the lookup is treated as failure, and sRCBNo keeps its
                // earlier value.
                if (DbConn.ErrMsg != "")
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                }
                else
                {
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                }
            }

        }
        /// <summary>
        /// Picks the template by payroll year: years before 2014 use FORM_IR21.xls, e.g. 2013,
        /// while 2014 and later use FORM_IR21_2014.xls. The path is relative to this page and is
        /// resolved with MapPath in CreateReport.
        /// </summary>
        private string GetGenerateFilename()
        {
            string excelfilepath = "";
            if (Convert.ToInt16(item.sYear) < 2014)
            excelfilepath = "../Ir21Template/FORM_IR21.xls";
            else excelfilepath = "../Ir21Template/FORM_IR21_2014.xls";
            return excelfilepath;
        }

        /// <summary>
        /// Collects the report data into DbConn.dbDataSet and returns that dataset, or null when
        /// spouse records are invalid or the form query fails. DataSet.Clear removes the rows of
        /// earlier queries, including the authorised-person table, so the tables hold only this
        /// run's data.
        /// </summary>
        private DataSet LoadData()
        {
            DbConn.dbDataSet.Clear();
            OpenDB();
            // Maps the form type index to the template check box flag: 0 sets IsOriginal, 1
            // IsAddional, 2 IsAmended.
            if (item.iFormType == 0)
            {
                IsOriginal = "X";
            }
            else if (item.iFormType == 1)
            {
                IsAddional = "X";
            }
            else if (item.iFormType == 2)
            {
                IsAmended = "X";
            }


            IR21_REPORT ir21_report = new IR21_REPORT();

            //Check Spouse More than 1

            DataTable dtSpouse = ir21_report.CheckSpouseRecordMoreThanOne(ref DbConn, item, false);
            // Set only by rows whose SPOUSE count is above 1, so rows the check returns with a
            // count of 1 or less do not block the report.
            Boolean blnExist = false;
            if (dtSpouse != null && dtSpouse.Rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Invalid spouse records. Please check this employee's family records.\r\n" +
                    "------------------------------------------------" + "\r\n");

                // Lists each offending employee with its 1-based row position, e.g. the third row
                // with SPOUSE 2 gives "@3 Employee No: " followed by its EMP_CODE.
                for (int i = 0; i < dtSpouse.Rows.Count; i++)
                {
                    String empcode = string.Empty;
                    if (Convert.ToInt32(dtSpouse.Rows[i]["SPOUSE"]) > 1)
                    {
                        blnExist = true;
                        empcode = dtSpouse.Rows[i]["EMP_CODE"].ToString().Trim();
                        sb.Append("@" + (i + 1) + " Employee No: " + empcode + "\r\n");
                    }
                    

                }
                if (blnExist)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, sb.ToString(), 400, 300, false);
                    // Returning null makes CreateReport return null, so no file is sent and the
                    // user sees only the spouse message.
                    return null;
                }
            }



            // Fills the form tables into DbConn.dbDataSet for the filters held in item; on failure
            // the error is shown and the connection closed.
            Boolean blnGetData = ir21_report.GetForm21Parameter(ref DbConn, true, item);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            // Returns the shared dataset held by DbConn, the same object later queries write into.
            return DbConn.dbDataSet;
        }
              
        
        /// <summary>
        /// Opens the year's template, loads the data, sets the form flags, dates and
        /// authorised-person values, and runs FlexCelReport on the workbook. Any failure, whether
        /// template path, invalid data or exception, returns null after a message, and ExportReport
        /// then sends nothing.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string templatePath = GetGenerateFilename();
                if (!string.IsNullOrEmpty(templatePath))
                {
                    // MapPath turns the relative template path into a server file path before the
                    // workbook is opened.
                    xls.Open(MapPath(templatePath));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();
                        if (ds != null)
                        {
                            // Makes the dataset's tables available to the template's named ranges
                            // before the single values are set.
                            fr.AddTable(ds);
                            fr.SetValue("IsOriginal", IsOriginal);
                            fr.SetValue("IsAdditional", IsAddional);
                            fr.SetValue("IsAmended", IsAmended);
                            // Form type decides which date is printed: 0 blanks both, 1 fills only
                            // dt_Additional, 2 fills only dt_Amended. For example, type 2 with
                            // date 15/06/2024 sets dt_Amended to that date in the server's short
                            // date format and leaves dt_Additional empty.
                            if (item.iFormType == 0)
                            {
                                fr.SetValue("dt_Additional", "");
                                fr.SetValue("dt_Amended", "");

                            }
                            if (item.iFormType == 1)
                            {

                                // DBNull.Value.ToString() is an empty string, so a form with no
                                // date takes the else branch and prints a blank.
                                if (item.dFormIR21Date.ToString() != string.Empty)
                                {
                                    fr.SetValue("dt_Additional", Convert.ToDateTime(item.dFormIR21Date).ToShortDateString());
                                }
                                else
                                {
                                    fr.SetValue("dt_Additional", "");
                                }
                                fr.SetValue("dt_Amended", "");
                            }
                            if (item.iFormType == 2)
                            {
                                if (item.dFormIR21Date.ToString() != string.Empty)
                                {
                                    fr.SetValue("dt_Amended", Convert.ToDateTime(item.dFormIR21Date).ToShortDateString());
                                }
                                else
                                {
                                    fr.SetValue("dt_Amended", "");
                                }
                                fr.SetValue("dt_Additional", "");

                            }

                            // Fetched again here because LoadData's Clear emptied the earlier
                            // copy. A non-null table has at least one row, and only its first row
                            // is used.
                            DataTable dt = GetAuthoriseData();
                            if (dt != null)
                            {
                                fr.SetValue("dt_AUTHORISED_NAME", dt.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", dt.Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNAME", dt.Rows[0]["CONTACTNAME"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", dt.Rows[0]["TELEPHONE"].ToString().Trim());
                                fr.SetValue("dt_FAX", dt.Rows[0]["FAX"].ToString().Trim());
                                fr.SetValue("dt_EMAIL", dt.Rows[0]["EMAIL"].ToString().Trim());
                                // The form date printed is the server's current date, not the
                                // chosen form date.
                                fr.SetValue("dt_Date", DateTime.Now.ToShortDateString().Trim());

                            }

                            // Merges all values and tables into the opened template workbook,
                            // which is then returned for export.
                            fr.Run(xls);
                            return xls;
                        }
                        else
                        {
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
                // Recognises memory exhaustion by the exception message text; it runs a collection
                // and asks for a smaller range instead of showing the raw message.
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
        /// Loads the authorised-person data for sUserID into table dt_IR21_Athorized of
        /// DbConn.dbDataSet. Returns null on failure (after showing the error and closing the
        /// connection) and when no row exists. Otherwise it returns the table inside the shared
        /// dataset, so a later Clear on that dataset empties it.
        /// </summary>
        private DataTable GetAuthoriseData()
        {

            IR21_REPORT entity = new IR21_REPORT();
            bool blnGetData = entity.GetAuthorizedData(ref DbConn, true,"dt_IR21_Athorized", sUserID);
            if (!blnGetData)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dt_IR21_Athorized"] != null && DbConn.dbDataSet.Tables["dt_IR21_Athorized"].Rows.Count > 0)
                {
                    return DbConn.dbDataSet.Tables["dt_IR21_Athorized"];
                }
                else {
                    return null;
                }
                
            }
              
        }

        /// <summary>
        /// Streams the built workbook as an attachment. Response.End stops the request, so code
        /// after the call in the click handlers runs only when no file was sent. A null workbook
        /// shows DbConn.ErrMsg when there is one.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {

            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string templatePath = GetGenerateFilename();

                    switch (reportFormat)
                    {
                        // The default branch covers Excel and any value other than PDF.
                        default:
                            // Refits row heights across the workbook before saving; the third
                            // argument scales the fitted heights (1 here, 0.9 for PDF).
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                            // Rewinds the stream after saving; the bytes are then sent with a
                            // matching Content-Length.
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                        case ReportFormat.PDF:

                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;

                                // FlexCel sheet indexes start at 1, so this makes the first sheet
                                // active, and ExportSheet writes only the active sheet to the PDF.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.Kerning = true;
                                // The PDF is laid out on A4 pages.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4);

                                // Rows are refitted slightly smaller (0.9) before export so the
                                // rendered text fits the PDF page.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=IR21REPORT.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
            else
            {
                if (DbConn.ErrMsg.Trim() != string.Empty)
                {
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                }
            }
        }

        /// <summary>
        /// Same checks as btnPreview_Click (date for types 1 and 2, authorised data,
        /// FilterParameter with the connection open), then builds and sends the PDF.
        /// </summary>
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            if (rdoTypeOfForm.SelectedValue == "1" || rdoTypeOfForm.SelectedValue == "2")
            {
                if (txtFromIR21Dated.Text.Trim() == string.Empty)
                {
                    MsgBox.ErrPrompt(Page, "Required date.");
                    return;
                }

            }

            OpenDB();

            dtAuthorise = GetAuthoriseData();
            if (dtAuthorise == null || dtAuthorise.Rows.Count < 0)
            {
                MsgBox.MsgPrompt(Page, "Please setup the parameter first.");
                CloseDB();
                return;
            }

            FilterParameter();


            ExportReport(ReportFormat.PDF);

            CloseDB();
        }

        /// <summary>
        /// Same sequence as btnExportPDF_Click, ending in the Excel download.
        /// </summary>
        protected void btnExportEXCEL_Click(object sender, EventArgs e)
        {
            if (rdoTypeOfForm.SelectedValue == "1" || rdoTypeOfForm.SelectedValue == "2")
            {
                if (txtFromIR21Dated.Text.Trim() == string.Empty)
                {
                    MsgBox.ErrPrompt(Page, "Required date.");
                    return;
                }
            }

            OpenDB();
            dtAuthorise = GetAuthoriseData();
            if (dtAuthorise == null || dtAuthorise.Rows.Count < 0)
            {
                MsgBox.MsgPrompt(Page, "Please setup the parameter first.");
                CloseDB();
                return;
            }

            FilterParameter();

            ExportReport(ReportFormat.Excel);
            CloseDB();
        }


        /// <summary>
        /// Output formats for ExportReport: only PDF has its own branch, and Excel uses the default
        /// branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

       
    }
}
