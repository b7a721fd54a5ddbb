/*
 * Builds the IR21 form for a range of employees and serves it as a download or as a preview
 * dialog. Page_Load fills the shared item parameter object from the session tokens. On first load
 * it also fills the employee dropdowns and checks that authorisation data exists. The export
 * buttons check the form date, the authorisation data and the IRAS settings. FilterParameter then
 * loads the current and last-year pay code lists into item, and ExportReport calls CreateReport,
 * which runs LoadData and merges the data into an Excel template through FlexCel before streaming
 * it as .xls or as an A4 PDF. The handlers open DbConn with OpenDB before these helpers and close
 * it with CloseDB after them.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using Lorrerex.WebUtil;

using System.Configuration;

using System.Text;

using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;


using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Core;

using Lorrerex.WebUtil;



using System.IO;




using Aspose.Cells;


namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IndexForm_IR21 : EPayrollBasePage
    {
        #region Declaration
        /// <summary>
        /// Parameter object shared by the whole request. Page_Load sets company, period and
        /// employee fields, and FilterParameter adds the form options and pay code lists. LoadData
        /// and CreateReport read them back.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Used here only to fetch the query text stored in item.sUquery.
        /// </summary>
        EMSGlobal adtEG = new EMSGlobal();

        /// <summary>
        /// Replaced with a new adapter each time getCompanyRegistration runs.
        /// </summary>
        Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter irasAdapter;



        /// <summary>
        /// Template markers: LoadData puts "X" into the one that matches item.iFormType.
        /// CreateReport passes all three to the template, so the other two stay empty for the
        /// request.
        /// </summary>
        string IsOriginal = "";
        string IsAddional = "";
        string IsAmended = "";

        /// <summary>
        /// Authorisation table from the latest GetAuthoriseData call in a button handler; null when
        /// the query failed or returned no rows.
        /// </summary>
        DataTable dtAuthorise = null;

        Lorrerex.eSolution.ePayroll.IrasIr21.Class.IR21ReportParameter param;


        /// <summary>
        /// Read from the session on each load and passed to GetAuthorizedData by GetAuthoriseData.
        /// </summary>
        private string sUserID = "";

        /// <summary>
        /// Taken from Session["LoginToken"]; it supplies year, month, employee, cycle and period in
        /// Page_Load.
        /// </summary>
        LoginToken loginToken = null;



        #endregion

        #region Enum
        /// <summary>
        /// Chooses the branch in ExportReport: Excel streams the filled workbook, and PDF renders
        /// its first sheet to A4.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        };

        #endregion

        #region Page Load Funcitons
        /// <summary>
        /// Runs on every request, including postbacks, so item is rebuilt from the session before
        /// any button handler reads it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            loginToken = Session["LoginToken"] as LoginToken;
            sUserID = EPayrollSession.sUserId;

            // The company code is read first only to test for the "ALL" choice, upper-cased so any
            // letter case matches; any other value goes on to fill item.
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                // A report needs a single company, so the user is sent to the company selection
                // page instead.
                MsgBox.PromptAndRedirectToParent(Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
            }
            else
            {
                // These reads use the EPayrollToken in the session directly, so the session must
                // hold one or the cast and member access throw.
                item.sCountryName = ((EPayrollToken)Session["EPayrollToken"]).Country.ToString().Trim();
                item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
                item.sProfileCode = ((EPayrollToken)Session["EPayrollToken"]).SProfileID.ToString().Trim();

                item.sXquery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;
                item.sUquery = adtEG.EmsGlobalQuery();

                // Only SINGAPORE maps to a currency code; any other country leaves
                // item.sCountryCode at whatever CommonClass gives it.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                  
                }


                // Without a login token the year, month and period fields stay unset, and the date
                // and period derivations below are skipped.
                if ((LoginToken)Session["LoginToken"] != null)
                {
                    item.sYear = loginToken.Year;
                    // Neighbouring years as numbers: login year Y gives iIrasYear Y+1 and
                    // iLastYear Y-1. Int16 parsing throws on year text that isn't numeric.
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.iLastYear = Convert.ToInt16(loginToken.Year) - 1;
                    
                    item.sMonth = loginToken.Month;
                    item.sEmpNo = loginToken.EmpNo;
                    item.sCycle = loginToken.Cycle;
                    item.sPeriod = loginToken.Period;


                    // Built as day/month/year text and parsed with the current thread culture.
                    // dToDate is computed without parsing, as the first day of the month plus one
                    // month minus one day, which for month 02 of a leap year gives the 29th.
                    item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                    item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);

                    // Whole-year period strings are the year text with a month suffix: year text
                    // YYYY gives YYYY01 to YYYY12. The last-year pair is built the same way from
                    // the year minus one.
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                    item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                    item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";

                }



                // Controls keep their state across postbacks, so binding and the default form type
                // happen only on first load.
                if (!IsPostBack)
                {
                    rdoTypeOfForm.SelectedIndex = 0;
                    OpenDB();

                    ddlEmployee_DataBind();

                    // A null table means the query failed or found no rows. The user is warned,
                    // but the page still renders.
                    DataTable dt = GetAuthoriseData();
                    if (dt == null)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Please setup the parameter before Generate IR21.", false, null);
                        CloseDB();
                        return;
                    }
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Returns the registration string whether or not the lookup failed, so callers test
        /// DbConn.ErrMsg afterwards to tell failure apart.
        /// </summary>
        private string getCompanyRegistration(string CompanyCode)
        {
            irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
            string sCompanyRegistration = string.Empty;

            sCompanyRegistration = irasAdapter.GetCompanyRegistration(CompanyCode, ref DbConn);
            return sCompanyRegistration;
        }
        #endregion

        #region Events
        /// <summary>
        /// Preview path: the same date and authorisation checks as the export buttons, but without
        /// the IRAS settings check. It then fills item through FilterParameter and opens
        /// ReportForm_IR21.aspx in an 800 by 600 dialog.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            // Selected values "1" and "2" need a form date; any other choice goes ahead without
            // one.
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
            // GetAuthoriseData returns null both for a failed query and for an empty table, so the
            // null test covers both cases.
            if (dtAuthorise == null || dtAuthorise.Rows.Count < 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please setup the parameter before Generate IR21.", false, null);
                CloseDB();
                return;
            }
            // FilterParameter runs before CloseDB because every pay code lookup inside it uses the
            // open DbConn.
            FilterParameter();
            CloseDB();
            ShowDialogPopup(Page, "../../IrasIr21/IR21/ReportForm_IR21.aspx", true, true, true, true, true, 800, 600);
        }


        /// <summary>
        /// Only the first option hides the date. Clearing the text there makes FilterParameter
        /// store DBNull as the form date.
        /// </summary>
        protected void rdoTypeOfForm_OnChanged(object sender, EventArgs e)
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
        #endregion

        #region Database Related
        /// <summary>
        /// Fills both employee dropdowns from the same IR21 employee list, so any pair of listed
        /// numbers can bound the range.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            CommonAdapter adtCommon = new CommonAdapter();


            DataTable result = new DataTable();
            bool blResult = adtCommon.GetAllEmployee_IR21(ref DbConn, false, item, ref result);

            if (!blResult)
            {
                // On a failed query the lists keep their current items and the adapter's error
                // text is shown.
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
            }
            else
            {
                if (result != null && result.Rows.Count > 0)
                {
                    ddlFromEmployee.Items.Clear();
                    ddlToEmployee.Items.Clear();


                    // EMP_NO is both text and value, so the selected values passed to the range
                    // helpers are employee numbers.
                    Lorrerex.WebUtil.WebControl.FillDropDownList(result, ddlFromEmployee, "EMP_NO", "EMP_NO");
                    Lorrerex.WebUtil.WebControl.FillDropDownList(result, ddlToEmployee, "EMP_NO", "EMP_NO");

                    ddlFromEmployee.SelectedIndex = 0;
                    // From starts at the first entry and To at the last, so the default range
                    // spans every listed employee; with three employees To gets index 2.
                    ddlToEmployee.SelectedIndex = (ddlFromEmployee.Items.Count - 1);

                    // The same table is kept in the session twice, under Session_dtEMP_IR21 and on
                    // the EPayrollToken.
                    Session["Session_dtEMP_IR21"] = result;
                    ((EPayrollToken)(Session["EPayrollToken"])).dtEmpUserControl = result;

                }
                else
                {
                    //Null Data
                    ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                    // With no employees each list gets an entry with empty text and value at index
                    // 0.
                    ddlToEmployee.Items.Insert(0, new ListItem("", ""));

                }
            }


        }
        #endregion

        #region method
        /// <summary>
        /// Hands both dropdowns to the shared helper; FilterParameter stores the result as
        /// item.sEmpAll_SP.
        /// </summary>
        private string GetEmployeeRageForSP()
        {
            return EMSGlobal.SetFromTo_SP_Para(ddlFromEmployee, ddlToEmployee);
        }

        private string GetEmployeeRange()
        {
            // When the helper's string is non-empty, its first and last character are dropped. A
            // five-character result xABCx becomes Substring(1, 3), which is ABC. A one-character
            // result gives a length of -1, which Substring rejects with an exception.
            string result = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);

            if (result != string.Empty)
                result = result.Substring(1, result.Length - 2);

            return result;
        }

        #endregion

        #region Current Year Paycode

        /// <summary>
        /// The current-year pay code lookups share one shape: a new CommonAdapter receives item and
        /// writes the code list into result. On failure the error is shown and DbConn is closed
        /// before result is returned as the adapter left it.
        /// </summary>
        protected string GetGrossPayCode()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;


            bool blResult = adtCommon.GetGrossSalaryPayCode(ref DbConn, true, item, ref result);


            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetBonusPayCode()
        {
            CommonAdapter adtCommon = new CommonAdapter();


            string result = string.Empty;
            bool blResult = adtCommon.GetBonusPayCode(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetDirectorPayCode()
        {
            CommonAdapter adtCommon = new CommonAdapter();


            string result = string.Empty;
            bool blResult = adtCommon.GetDirectorPayCode(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetCommissionPayCode()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetCommisionPayCode(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetPensionPayCode()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetPensionPayCode(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetTransportPayCode()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetTransportPayCode(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetEntertainmentPayCode()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetEntertainmentPayCode(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetOtherAllowPayCode()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetOtherAllowPayCode(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetGratuityPayCode()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetGratuityPayCode(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetCompensationPayCode()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetCompensionPayCode(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetNoticePayPayCode()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetNoticePayPayCode(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }


        protected string GetExGratiaPayCode()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetExGratiaPayCode(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetOtherLumpSumPayCode()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetOtherLumpSumPayCode(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Unlike the other lookups this one has a second output, which is copied into item.sBfield
        /// only on success.
        /// </summary>
        protected string GetBenefitInKind()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            string result2 = string.Empty;

            bool blResult = adtCommon.GetBenefitInKind(ref DbConn, true, item, ref result, ref result2);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                item.sBfield = result2;
                return result;
            }
        }

        protected string GetOtherFundContribution()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetOtherFundContribution(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }
        #endregion

        #region Last Year Paycode

        /// <summary>
        /// The last-year lookups mirror the current-year ones, calling the _LY adapter methods with
        /// the same item and handling failure the same way.
        /// </summary>
        protected string GetGrossPayCode_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;


            bool blResult = adtCommon.GetGrossSalaryPayCode_LY(ref DbConn, true, item, ref result);


            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetBonusPayCode_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();


            string result = string.Empty;
            bool blResult = adtCommon.GetBonusPayCode_LY(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetDirectorPayCode_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();


            string result = string.Empty;
            bool blResult = adtCommon.GetDirectorPayCode_LY(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetCommissionPayCode_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetCommisionPayCode_LY(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetPensionPayCode_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetPensionPayCode_LY(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetTransportPayCode_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetTransportPayCode_LY(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetEntertainmentPayCode_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetEntertainmentPayCode_LY(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetOtherAllowPayCode_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetOtherAllowPayCode_LY(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetGratuityPayCode_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetGratuityPayCode_LY(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetCompensationPayCode_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetCompensionPayCode_LY(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetNoticePayPayCode_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetNoticePayPayCode_LY(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }


        protected string GetExGratiaPayCode_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetExGratiaPayCode_LY(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        protected string GetOtherLumpSumPayCode_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetOtherLumpSumPayCode_LY(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// FilterParameter calls this after GetBenefitInKind, so item.sBfield ends up holding this
        /// last-year value.
        /// </summary>
        protected string GetBenefitInKind_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            string result2 = string.Empty;

            bool blResult = adtCommon.GetBenefitInKind_LY(ref DbConn, true, item, ref result, ref result2);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                item.sBfield = result2;
                return result;
            }
        }

        protected string GetOtherFundContribution_LY()
        {
            CommonAdapter adtCommon = new CommonAdapter();
            string result = string.Empty;
            bool blResult = adtCommon.GetOtherFundContribution_LY(ref DbConn, true, item, ref result);

            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return result;
            }
            else
            {
                return result;
            }
        }
        #endregion

        /// <summary>
        /// Collects the form options and both years' pay code lists into item and saves item in the
        /// session as ir21_reportparam. It needs an open DbConn. If an allowance load fails, it
        /// shows the error and returns before that session key is set.
        /// </summary>
        protected void FilterParameter()
        {
            // Clears the Session_reportparam key; the parameters are stored under ir21_reportparam
            // further down.
            Session["Session_reportparam"] = null;

            bool blResult = false;

            CommonAdapter adtCommon = new CommonAdapter();

            // The form type is the radio index 0, 1 or 2, which LoadData and CreateReport map to
            // the Original, Additional and Amended markers and date fields.
            item.iFormType = rdoTypeOfForm.SelectedIndex;

            item.bIsCompleteAppendix1 = chkcompleteappendix.Checked ? true : false;


            item.bIsOnlyTerminateEmp = chkincludeonlyemployee.Checked ? true : false;

            // A blank date becomes DBNull, whose ToString is empty, and that is how CreateReport
            // tells a missing date apart. Text that is not a date in the current culture makes
            // Convert.ToDateTime throw.
            if (!string.IsNullOrEmpty(txtFromIR21Dated.Text))
            {
                item.dFormIR21Date = Convert.ToDateTime(txtFromIR21Dated.Text);
            }
            else
            {
                item.dFormIR21Date = DBNull.Value;
            }
            item.sEmpAll_SP = this.GetEmployeeRageForSP();
            item.sEmployeeList = this.GetEmployeeRange();
            // The gross wage codes and employee range are on item before GetAllAllownace runs, and
            // the remaining current-year codes are fetched after it.
            item.sPayCodeGrossWage = GetGrossPayCode();


            // Returning here leaves ir21_reportparam in the session as it was before this call.
            blResult = adtCommon.GetAllAllownace(ref DbConn, false, item);
            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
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

            // The matching last-year allowance load runs between the current-year and last-year
            // code lookups, with the same early return.
            blResult = adtCommon.GetAllAllownace_LY(ref DbConn, false, item);
            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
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

            // Stored once both pay code sets are filled; sRCBNo is assigned on item after this
            // line.
            Session["ir21_reportparam"] = item;

            // When IsMcoVersion is "1", the registration number is looked up only if the session
            // has none yet, then copied into item.sRCBNo.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (EPayrollSession.CompanyRegistrationNumber == string.Empty)
                {
                    EPayrollSession.CompanyRegistrationNumber = getCompanyRegistration(item.sCompanyCode);
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                }
                item.sRCBNo = EPayrollSession.CompanyRegistrationNumber;

            }
        }

        /// <summary>
        /// Picks the template by login year: years at or past the cutoff in the check get the newer
        /// layout. The paths are relative and are mapped to disk in CreateReport.
        /// </summary>
        private string GetGenerateFilename()
        {
            string sFilename = "";
            if (Convert.ToInt16(item.sYear) >= 2014)
                sFilename = "../../IrasIr21/IR21_Template/FORM_IR21_2014.xls";
            else
                sFilename = "../../IrasIr21/IR21_Template/FORM_IR21.xls";

            return sFilename;
        }

        /// <summary>
        /// Fetches the IR21 data into DbConn.dbDataSet and returns that same DataSet. It returns
        /// null after showing a message when spouse records are invalid or the parameter query
        /// fails.
        /// </summary>
        private DataSet LoadData()
        {

            // DataSet.Clear removes the rows of every table but keeps the tables, so earlier
            // results such as the authorisation rows are emptied before this report's queries run.
            DbConn.dbDataSet.Clear();
            OpenDB();

            // Each form type sets one marker to X; any other value leaves all three empty.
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


            IR21_REPORT adtIR21 = new IR21_REPORT();

            // Rows hold EMP_CODE and a SPOUSE count per employee; any count above 1 blocks the
            // report.
            DataTable _dt_CompanyName = adtIR21.CheckSpouseRecordMoreThanOne(ref DbConn, item, false);
            bool blExit = false;
            if (_dt_CompanyName != null && _dt_CompanyName.Rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Invalid spouse records. Please check this employee's family records.\r\n------------------------------------------------\r\n");
                for (int i = 0; i < _dt_CompanyName.Rows.Count; i++)
                {
                    string stremp = string.Empty;
                    if (Convert.ToInt32(_dt_CompanyName.Rows[i]["SPOUSE"]) > 1)
                    {
                        blExit = true;
                        stremp = _dt_CompanyName.Rows[i]["EMP_CODE"].ToString().Trim();
                        // Entries are numbered by row position, not by a running count: if only
                        // rows 0 and 2 have counts above 1, the list shows @1 and @3.
                        sb.Append("@" + (i + 1).ToString() + " Employee No: " + stremp + "\r\n");
                    }
                }

                // Rows with counts of 1 or less are skipped, so a non-empty table alone does not
                // stop the report.
                if (blExit)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, sb.ToString(), 400, 300, false);
                    return null;
                }
            }


            // The DataSet returned below holds whatever GetForm21Parameter filled into
            // DbConn.dbDataSet.
            bool blResult = adtIR21.GetForm21Parameter(ref DbConn, true, item);
            if (!blResult)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return null;
            }



            return DbConn.dbDataSet;

        }

        #region FLOW 3


        #region Create Report
        /// <summary>
        /// FLOW 3
        /// </summary>

        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {

                // Workbook that receives the template; it is returned filled for ExportReport to
                // save or render.
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string sFilename = GetGenerateFilename();

                if (!string.IsNullOrEmpty(sFilename))
                {
                    // Template paths are relative to the page, so MapPath turns them into disk
                    // paths.
                    xls.Open(Page.MapPath(sFilename));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        // The empty DataSet is replaced at once by LoadData's result; a null
                        // result means LoadData has already shown why.
                        ds = LoadData();
                        if (ds != null)
                        {

                            // AddTable registers every table of the DataSet under its own name, so
                            // template ranges can bind to them.
                            fr.AddTable(ds);
                            fr.SetValue("IsOriginal", IsOriginal);
                            fr.SetValue("IsAdditional", IsAddional);
                            fr.SetValue("IsAmended", IsAmended);

                            // For types 0 to 2 both date fields get a value, and only the field
                            // that matches the type can carry the form date.
                            if (item.iFormType == 0)
                            {
                                fr.SetValue("dt_Additional", "");
                                fr.SetValue("dt_Amended", "");
                            }

                            if (item.iFormType == 1)
                            {
                                // DBNull.Value.ToString() is empty, so a blank form date yields an
                                // empty field instead of a conversion error. A set date is printed
                                // as a short date in the server culture.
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

                            // Fetched again because LoadData cleared the DataSet rows. Only the
                            // first row is used, and a null result leaves all these fields unset.
                            DataTable dt = GetAuthoriseData();
                            if (dt != null)
                            {
                                fr.SetValue("dt_AUTHORISED_NAME", dt.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", dt.Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNAME", dt.Rows[0]["CONTACTNAME"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", dt.Rows[0]["TELEPHONE"].ToString().Trim());
                                fr.SetValue("dt_FAX", dt.Rows[0]["FAX"].ToString().Trim());
                                fr.SetValue("dt_EMAIL", dt.Rows[0]["EMAIL"].ToString().Trim());
                                // The form's own date is the server's current date at generation
                                // time.
                                fr.SetValue("dt_Date", DateTime.Now.ToShortDateString().Trim());
                            }

                            // Run merges the values and tables into xls in place, and the same
                            // object is returned.
                            fr.Run(xls);
                            return xls;


                        }
                        // Reached when LoadData returned null; its message has already been shown.
                        return null;

                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception exc)
            {
                // The test is on the message text: only an exception whose message contains
                // OutOfMemoryException gets a forced collection and the shorter-range advice. Any
                // other error shows its own message, and both paths return null.
                if (exc.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, exc.Message);
                    return null;
                }
            }
           

        }
        #endregion

        #region Get Authorize Data
        /// <summary>
        /// Flow 2
        /// </summary>
        private DataTable GetAuthoriseData()
        {
            // Reads the authorisation record for sUserID into the dt_IR21_Athorized table of
            // DbConn.dbDataSet.
            IR21_REPORT adtIR21 = new IR21_REPORT();
            bool blResult = adtIR21.GetAuthorizedData(ref DbConn, true, "dt_IR21_Athorized", sUserID);
            if (!blResult)
            {
                // On failure the connection is closed here, so DbConn is no longer open when the
                // caller gets null.
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            // A missing table and an empty one both give null, so callers test only for null.
            if (DbConn.dbDataSet.Tables["dt_IR21_Athorized"] != null && DbConn.dbDataSet.Tables["dt_IR21_Athorized"].Rows.Count > 0)
            {
                return DbConn.dbDataSet.Tables["dt_IR21_Athorized"];
            }
            else
            {
                return null;
            }

        }
        #endregion

       

        #region ExportReport
        /// <summary>
        /// Flow1
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            // A null workbook means CreateReport or LoadData stopped after a message, or left an
            // error in DbConn.ErrMsg.
            FlexCel.Core.ExcelFile xls = CreateReport();
            if (xls != null)
            {
                // One memory stream holds the output for either format before it is written to the
                // response.
                using (MemoryStream PDF = new MemoryStream())
                {
                    string sFilename = GetGenerateFilename();
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Row heights on every sheet are re-fitted with an adjustment of 1
                            // before saving.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(PDF);
                            // Position goes back to 0 after writing, although ToArray copies the
                            // whole buffer whatever the position is.
                            PDF.Position = 0;
                           
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                            // Content-Length is taken from the stream length, so the header
                            // matches the bytes written below.
                            Response.AddHeader("Content-Length", PDF.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(PDF.ToArray());
                            Response.Flush();
                            // Response.End ends the request at this point, so code after
                            // ExportReport in the calling handler does not run once a file is
                            // sent.
                            Response.End();
                            break;
                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                // FlexCel numbers sheets from 1, so this selects the first sheet,
                                // the only one ExportSheet renders.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);
                                // Rows are re-fitted with a factor of 0.9 here instead of the
                                // Excel branch's 1 before rendering.
                                pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                // BeginExport, ExportSheet and EndExport run in this order to
                                // write one complete PDF document into the stream.
                                pdf.BeginExport(PDF);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                pdf.Kerning = true;

                                PDF.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=IR21REPORT.pdf");
                                Response.AddHeader("Content-Length", PDF.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(PDF.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                           }
                    }
            }
            else
            {
                // CreateReport shows its own messages for the template and exception cases; this
                // adds any error still held in DbConn.ErrMsg.
                if (DbConn.ErrMsg.Trim() != string.Empty)
                {
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                }
                return;
            }
        }
        #endregion
        #endregion

        #region FLOW2 Button excellll and PDF Click
        /// <summary>
        /// FLOW 2
        /// </summary>

        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            // PDF export runs the date check, the authorisation check and the IRAS settings check,
            // then FilterParameter and ExportReport. rec tells whether the settings query
            // succeeded, and a true cntFlag from it stops the export with a warning.
            bool rec = false;
            bool cntFlag = false;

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
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please setup the parameter before Generate IR21.", false, null);
                CloseDB();
                return;
            }
            CommonAdapter adtCommon = new CommonAdapter();

            // The settings check depends on IsMcoVersion and the login year. Below the cutoff year
            // it checks by company code. Otherwise it looks up the registration number again and
            // stores it in the session, so FilterParameter reuses it without another query.
            if (EPayrollSession.IsMcoVersion == "1")
            {

                if (Convert.ToInt32(LoginSession.Year) < 2017)
                {
                    rec = adtCommon.CheckIR8AParamByCompanyCode(ref DbConn, false, LoginSession.Year, EPayrollSession.sCompanyCode, ref cntFlag);
                }
                else
                {
                    EPayrollSession.CompanyRegistrationNumber = getCompanyRegistration(EPayrollSession.sCompanyCode);
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                    rec = adtCommon.CheckIR8AParam(ref DbConn, false, LoginSession.Year, EPayrollSession.CompanyRegistrationNumber, ref cntFlag);
                }
            }
            else
            {
                rec = adtCommon.CheckIR8AParam(ref DbConn, false, LoginSession.Year, ref cntFlag);
            }

            if (!rec)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                CloseDB();
                return;
            }
            // The warning names the company code or the registration number, matching the check
            // that ran.
            if (cntFlag)
            {
                if (EPayrollSession.IsMcoVersion == "1")
                {
                    if (Convert.ToInt32(LoginSession.Year) < 2017)
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Please complete the IRAS Setting for company : " + EPayrollSession.sCompanyCode, 500, false);
                    else
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Please complete the IRAS Setting for Company Registration Number : " + EPayrollSession.CompanyRegistrationNumber, 500, false);
                }
                else
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please complete the IRAS Setting.", 400, false);

                CloseDB();
                return;
            }
            // FilterParameter fills item first because LoadData and CreateReport read the form
            // type, date and employee range from it.
            FilterParameter();
            ExportReport(ReportFormat.PDF);
            // Reached when no file was sent, since Response.End stops the request after a
            // download.
            CloseDB();
        }


        /// <summary>
        /// FLOW 2
        /// </summary>
        protected void btnExportEXCEL_Click(object sender, EventArgs e)
        {
             // Same checks in the same order as the PDF handler; only the format passed to
             // ExportReport differs.
             bool rec = false;
             bool cntFlag = false;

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
                 MsgBoxPayroll(Page, MessageIcon.Warning, "Please setup the parameter before Generate IR21.", false, null);
                 CloseDB();
                 return;
             }
             CommonAdapter adtCommon = new CommonAdapter();

             if (EPayrollSession.IsMcoVersion == "1")
             {

                 if (Convert.ToInt32(LoginSession.Year) < 2017)
                 {
                     rec = adtCommon.CheckIR8AParamByCompanyCode(ref DbConn, false, LoginSession.Year, EPayrollSession.sCompanyCode, ref cntFlag);
                 }
                 else
                 {
                     EPayrollSession.CompanyRegistrationNumber = getCompanyRegistration(EPayrollSession.sCompanyCode);
                     if (DbConn.ErrMsg != "")
                     {
                         MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                         return;
                     }
                     rec = adtCommon.CheckIR8AParam(ref DbConn, false, LoginSession.Year, EPayrollSession.CompanyRegistrationNumber, ref cntFlag);
                 }
             }
             else
             {
                 rec = adtCommon.CheckIR8AParam(ref DbConn, false, LoginSession.Year, ref cntFlag);
             }

             if (!rec)
             {
                 MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                 CloseDB();
                 return;
             }
             if (cntFlag)
             {
                 if (EPayrollSession.IsMcoVersion == "1")
                 {
                     if (Convert.ToInt32(LoginSession.Year) < 2017)
                         MsgBoxPayroll(Page, MessageIcon.Warning, "Please complete the IRAS Setting for company : " + EPayrollSession.sCompanyCode, 500, false);
                     else
                         MsgBoxPayroll(Page, MessageIcon.Warning, "Please complete the IRAS Setting for Company Registration Number : " + EPayrollSession.CompanyRegistrationNumber, 500, false);
                 }
                 else
                     MsgBoxPayroll(Page, MessageIcon.Warning, "Please complete the IRAS Setting.", 400, false);

                 CloseDB();
                 return;
             }

             FilterParameter();


             // The Excel branch streams the filled workbook as Report.xls.
             ExportReport(ReportFormat.Excel);
             CloseDB();
            
           
        }
        #endregion

    }
}
