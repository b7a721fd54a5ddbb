/*
 * Prepares the screen that generates IRAS income tax submission text files, one per selected form
 * (IR8A, IR8S, Appendix 8A, Appendix 8B and the IR8A supplement). Page_Load reads the output
 * format from the "param" query string and copies year, company and user context from the session
 * tokens into the shared CommonClass instance `item`. It then opens the database only long enough
 * to ask CommonAdapter whether supplementary submission applies, and on the first load resets
 * defaults and file names. GetEmpList later fills `item` with the employee lists for the chosen
 * batch type, and DefaultFileName builds file names from the submitter code and the current time.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region Controls
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager scriptmanger1;
        protected System.Web.UI.WebControls.Button btnGetTotalCount;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        /// <summary>
        /// Each form has a matching triple of controls: a checkbox to include it, a textbox holding
        /// its output file name and a label for its employee count.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkIR8A;
        protected System.Web.UI.WebControls.TextBox txtIR8A;
        protected System.Web.UI.WebControls.Label lblTotalIR8AEmpCount;
        protected System.Web.UI.WebControls.CheckBox chkIR8S;
        protected System.Web.UI.WebControls.TextBox txtIR8S;
        protected System.Web.UI.WebControls.Label lblTotalIR8SEmpCount;
        protected System.Web.UI.WebControls.CheckBox chkA8A;
        protected System.Web.UI.WebControls.TextBox txtAppendix8A;
        protected System.Web.UI.WebControls.Label lblTotalAP8AEmpCount;
        protected System.Web.UI.WebControls.CheckBox chkA8B;
        protected System.Web.UI.WebControls.TextBox txtAppendix8B;
        protected System.Web.UI.WebControls.Label lblTotalA8BEmpCount;
        protected System.Web.UI.WebControls.CheckBox chkIR8ASupplement;
        protected System.Web.UI.WebControls.TextBox txtIR8ASupplement;
        protected System.Web.UI.WebControls.Label lblTotalIR8ASupp;
        protected System.Web.UI.WebControls.CheckBox chkGeneratePayZero;
        protected System.Web.UI.WebControls.CheckBox chkExclude21;
        /// <summary>
        /// GetEmpList treats "A" as an amendment batch; any other value loads all employees, and
        /// only "O" also copies that list into the appendix employee list.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlBatchIndi;
        protected System.Web.UI.WebControls.CheckBox chkIsNegative;
        protected System.Web.UI.WebControls.DropDownList ddlNameofCpf;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdDate;
        protected System.Web.UI.WebControls.TextBox txtPrintDate;
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.Button btnGenerate;
        protected System.Web.UI.WebControls.Button btnXML;
        #endregion

        #region Variable
        /// <summary>
        /// Holds the result of the last adapter call; when false, Page_Load shows DbConn.ErrMsg as
        /// a warning but keeps loading.
        /// </summary>
        bool bResult;
        /// <summary>
        /// Both tokens are re-read from session on every request in Page_Load, so they are never
        /// carried between requests by this object.
        /// </summary>
        Lorrerex.WebUtil.LoginToken loginToken = null;
        EPayrollToken ePayrollToken = null;        
        int iZeroCount = 0;
        int iLinCount = 0;
        decimal sum1 = 0, sum2 = 0, sum3 = 0, sum4 = 0, total1 = 0, total2 = 0, total3 = 0, total4 = 0
            , item18 = 0, item19 = 0, item20 = 0, item21 = 0
            , item33 = 0, item34 = 0, item35 = 0, item36 = 0, item37 = 0, item38 = 0
            , item50 = 0, item51 = 0, item52 = 0, item53 = 0, item54 = 0, item55 = 0
            , ERISitem19 = 0, ERISitem20 = 0, ERISitem21 = 0, ERISitem22 = 0, ERISitem23 = 0, ERISitem24 = 0
            , MOA304 = 0, MOA305 = 0
            , MOA351 = 0, MOA352 = 0
            , MOA317 = 0, MOA318 = 0, MOA353 = 0
            , MOA319 = 0, MOA354 = 0, MOA355 = 0
            , MOA337 = 0, MOA338 = 0, MOA339 = 0, MOA601 = 0
            , MOA356 = 0, MOA357 = 0, MOA358 = 0, MOA602 = 0, MOA603 = 0, MOA604 = 0
            , MOA346 = 0, MOA347 = 0, MOA348 = 0
            , MOA730 = 0, MOA731 = 0, MOA732 = 0, MOA710 = 0, MOA711 = 0, MOA712 = 0
            , MOA713 = 0, MOA714 = 0, MOA715 = 0, MOA716 = 0, MOA717 = 0, MOA718 = 0
            , MOA719 = 0, MOA720 = 0, MOA721 = 0, MOA722 = 0, MOA723 = 0, MOA724 = 0
            , MOA725 = 0, MOA726 = 0, MOA727 = 0, MOA728 = 0, MOA729 = 0;
        #endregion
        #region Declaration
        string sYear, sCompanyCode;
        /// <summary>
        /// Starts empty, so a request without "param" falls into the "File format not found" branch
        /// in Page_Load and in DefaultFileName.
        /// </summary>
        string sFormat = string.Empty;
        Lorrerex.eSolution.ePayroll.IrasIr21.Class.IR8ParamItem itemIR8 = new Lorrerex.eSolution.ePayroll.IrasIr21.Class.IR8ParamItem();
        Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal adtEG = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
        /// <summary>
        /// Shared parameter object passed to every CommonAdapter call: Page_Load fills the period,
        /// company and user fields, and GetEmpList adds the employee lists.
        /// </summary>
        Lorrerex.eSolution.ePayroll.IrasIr21.Class.CommonClass item = new Lorrerex.eSolution.ePayroll.IrasIr21.Class.CommonClass();
        #endregion

        #region Handles
        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request, including postbacks.
            Session["success_year_off_assessment"] = null;
            if (!string.IsNullOrEmpty(Request.QueryString["param"]))
            {
                sFormat = Request.QueryString["param"];
            }
            // The comparison uses ToUpper, so "eIncomeTax" and "EINCOMETAX" select the same
            // format.
            if (sFormat.ToUpper() == "EINCOMETAX")
            {
                lblTitle.Text = "IRAS Generator - Income Tax Format";
            }
            else if (sFormat.ToUpper() == "EINCOMEPAT")
            {
                lblTitle.Text = "IRAS Generator - Crimson Logic Format";
            }
            else
            {
                // An unknown format only disables generation; the rest of Page_Load still runs.
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "File format not found.");
                btnGenerate.Enabled = false;
            }
            sCompnayCode = Lorrerex.eSolution.ePayroll.EPayrollSession.sCompanyCode.ToUpper().Trim();
            // These lines read members of both session tokens directly, so both tokens must be
            // present in session before this page loads.
            itemIR8.YEAR = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Year;
            itemIR8.LOGIN_COMPANYCODE = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            itemIR8.LOGIN_COUNTRY = ((EPayrollToken)Session["EPayrollToken"]).Country.ToString().Trim();
            loginToken = Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            // The negative-amendment option appears only when the session flag is "1"; otherwise
            // it is also unchecked, so a hidden box cannot stay checked.
            if (Lorrerex.eSolution.ePayroll.EPayrollSession.Iras_negative_amend == "1")
            {
                chkIsNegative.Visible = true;
            }
            else
            {
                chkIsNegative.Visible = false;
                chkIsNegative.Checked = false;
            }

            item.IsMcoVersion = Lorrerex.eSolution.ePayroll.EPayrollSession.IsMcoVersion == "1" ? true : false;
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            item.sProfileCode = Lorrerex.eSolution.ePayroll.EPayrollSession.sCompanyProfileCode;

            // In the MCO version from year 2017 onward, the company registration number identifies
            // the submitter; if it is empty, a setup dialog opens and loading stops. In every
            // other case a single company is required, and "ALL" prompts and redirects to company
            // selection.
            if (Lorrerex.eSolution.ePayroll.EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) >= 2017)
                {
                    item.sRCBNo = Lorrerex.eSolution.ePayroll.EPayrollSession.CompanyRegistrationNumber;
                    if (Lorrerex.eSolution.ePayroll.EPayrollSession.CompanyRegistrationNumber == string.Empty)
                    {
                        JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "IRAS_UENSetup.aspx");
                        return;
                    }       
                }
                else
                {
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        Lorrerex.WebUtil.MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                        return;
                    }
                }
            }
            else
            {
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    Lorrerex.WebUtil.MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                    return;
                }
            }


            if ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is the income year plus one, so a login year of "2023" gives 2024.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // These dates are parsed from day-first strings such as "31/12/2023", which only
                // succeeds under a culture that reads day before month.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                // Periods are yyyyMM strings: for 2023 the current range is "202301" to "202312"
                // and the previous year's range is "202201" to "202212".
                item.sFromPeriod = item.sYear+"01";
                item.sToPeriod = item.sYear+"12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear)-1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear)-1).ToString() + "12";
            }
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // Falls back to the employee number when the token has no user id.
                if(string.IsNullOrEmpty(item.sUserID)) { item.sUserID = item.sEmpNo;}
                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;
                // Only "SINGAPORE" maps to a code ("SGD"); any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.sUquery = adtEG.EmsGlobalQuery();
            // The connection is opened only around the supplementary check. IsSupp is filled by
            // ref, looked up by registration number in the MCO version and by year otherwise.
            this.OpenDB();
            Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter adptCommon = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();
            if (item.IsMcoVersion)
            {
                bResult = adptCommon.CheckSupplementaryByRCB(ref DbConn, true, item.sRCBNo, ref IsSupp);
            }
            else
            {
                bResult = adptCommon.CheckSupplementary(ref DbConn, true, item.sYear, ref IsSupp);
            }
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, DbConn.ErrMsg, false, null);
            }
            this.CloseDB();
            adptCommon = null;

            // On the first load the per-form session totals are reset and every form except the
            // supplement is checked. The supplement can be selected only when IsSupp is "T";
            // otherwise it is unchecked and disabled.
            if (!IsPostBack)
            {
                ZerorizeList = string.Empty;
                Session["total_ir8a"] = null;
                Session["total_a8a"] = null;
                Session["total_8s"] = null;
                Session["total_8asupp"] = null;
                Session["total_8b"] = null;
                Session["total_a8a_p"] = null;

                chkA8A.Checked = true;
                chkIR8A.Checked = true;
                chkIR8S.Checked = true;
                chkA8B.Checked = true;
                chkExclude21.Checked = true;

                if (IsSupp.Trim() != "T")
                {
                    chkIR8ASupplement.Checked = false;
                    chkIR8ASupplement.Enabled = false;
                }
                else
                {
                    chkIR8ASupplement.Checked = true;
                }
                // DefaultFileName must run after `item` is filled, because it reads item.sRCBNo,
                // item.sYear and item.IsMcoVersion.
                DefaultFileName();
            }
            System.Data.DataSet ds = new System.Data.DataSet();
            // For this one customized company code, the print date cell is shown and the XML
            // button depends on the user's flag. The first row of the first returned table is
            // read, so the user data must return at least one row.
            if (EPayrollSession.Customize_Company == "MELRETRA")
            {
                tdDate.Attributes.Add("style", "display:block");
                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB DBToken;
                DBToken = GetAccessTokenDB();

                Lorrerex.eSolution.ePayroll.UserService.UserBALClient _userBALClient = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
                ds = _userBALClient.LoadUserData(EPayrollSession.sProfileID, EPayrollSession.sUserId, DBToken);

                DataRow dr = ds.Tables[0].Rows[0];


                // The print date defaults to today on the first load only.
                if (!IsPostBack)
                {
                    txtPrintDate.Text = DateTime.Now.ToShortDateString();
                }

                // Only an exact "Y" (after trimming) shows the XML button.
                if (dr["IS_ENABLE_IRAS_XML"].ToString().Trim() == "Y")
                {
                    btnXML.Visible = true;
                }
                else
                {
                    btnXML.Visible = false;
                }
            }
            else
            {
                tdDate.Attributes.Add("style", "display:none");
                btnXML.Visible = false;
            }

            // Users under the wage-hiding restriction see the page but cannot generate files.
            if (ePayrollToken.SIsWageHIde == "Y")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "You do not have access to view due to Hide Wage Query.", false, null);
                btnGenerate.Enabled = false;
            }
            JqueryConfirmDialog(85);
        }
        #endregion

        #region Method
        /// <summary>
        /// Fills item.sEmployeeList, item.sEmp2 and item.sEmpAll_SP from the adapter result chosen
        /// by the batch type, and sets item.AppendixEmployee for the appendix forms. It uses DbConn
        /// as it is and does not open it, so the caller must have the connection ready.
        /// </summary>
        protected void GetEmpList()
        {
            Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter adptCommon = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.DataTable dtApp = new System.Data.DataTable();

            string sEmpList = string.Empty;
            string sEmpAllList = string.Empty;

            // Amendment batch: the appendix employees are fetched only when Appendix 8A is
            // checked, while the IR8A adjustment employees are always fetched into dt.
            if (ddlBatchIndi.SelectedValue == "A")
            {
                if (chkA8A.Checked)
                {
                    adptCommon.GetAmendmentEmployeeAppendix(ref DbConn, false,item, ref dtApp);
                }
 
                    adptCommon.GetAmendmentEmployeeIr8AAdjustment(ref DbConn, false, item, ref dt);
             
            }
            else
            {
                // sPARAM is set to "O" before the call, so GetAllEmployee receives it as part of
                // `item`.
                item.sPARAM = "O";              
                adptCommon.GetAllEmployee(ref DbConn, false, item, ref dt);
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int iLoop = 0; iLoop < dt.Rows.Count; iLoop++)
                {
                    // Builds two forms of the list: for rows E1 and E2 the quoted form becomes
                    // "E1','E2" after the trailing "','" (3 characters) is cut, and the plain form
                    // becomes "E1,E2" after the trailing comma is cut.
                    sEmpList = sEmpList + dt.Rows[iLoop]["EMP_NO"].ToString().Trim() + "','";
                    sEmpAllList = sEmpAllList + dt.Rows[iLoop]["EMP_NO"].ToString().Trim() + ",";
                }
                if (sEmpList != string.Empty) { sEmpList = sEmpList.Substring(0, sEmpList.Length - 3); }
                if (sEmpAllList != string.Empty) { sEmpAllList = sEmpAllList.Substring(0, sEmpAllList.Length - 1); }
            }
            // All three fields are assigned even when no rows came back, in which case they become
            // empty strings.
            item.sEmployeeList = sEmpList;
            item.sEmp2 = sEmpList;
            item.sEmpAll_SP = sEmpAllList;

            // For an "O" batch, the appendix forms use the same employees as the main list.
            if (ddlBatchIndi.SelectedValue == "O")
            {
                item.AppendixEmployee = item.sEmployeeList;
            }

            string sEmpListApp = "";
            // For an amendment batch with Appendix 8A checked, the appendix list comes from dtApp
            // and uses the same quoting and trimming as above. If Appendix 8A is unchecked,
            // AppendixEmployee is left as it was.
            if (chkA8A.Checked && ddlBatchIndi.SelectedValue == "A")
            {
                if (dtApp != null && dtApp.Rows.Count > 0)
                {
                    for (int iLoop = 0; iLoop < dtApp.Rows.Count; iLoop++)
                    {
                        sEmpListApp = sEmpListApp + dtApp.Rows[iLoop]["EMP_NO"].ToString().Trim() + "','";
                    }
                    if (sEmpListApp != string.Empty) { sEmpListApp = sEmpListApp.Substring(0, sEmpListApp.Length - 3); }
                }
                item.AppendixEmployee = sEmpListApp;
            }


        }

        /// <summary>
        /// Each name is the submitter prefix, a format tag and form name, then a timestamp to the
        /// minute. The prefix is the registration number for the MCO version from 2017 onward and
        /// the company code otherwise. For example, company code ABC at 14:30 on 1 May 2023 gives
        /// "ABC_IRAS_IR8A_202305011430.txt".
        /// </summary>
        protected void DefaultFileName()
        {
            if (sFormat.ToUpper() == "EINCOMETAX")
            {
                txtIR8A.Text = (item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017 ? item.sRCBNo : sCompnayCode) + "_IRAS_IR8A_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtIR8S.Text = (item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017 ? item.sRCBNo : sCompnayCode) + "_IRAS_IR8S_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtAppendix8A.Text = (item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017 ? item.sRCBNo : sCompnayCode) + "_IRAS_App8A_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtIR8ASupplement.Text = (item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017 ? item.sRCBNo : sCompnayCode) + "_IRAS_IR8ASUP_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtAppendix8B.Text = (item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017 ? item.sRCBNo : sCompnayCode) + "_IRAS_APP8B_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            }
            else if (sFormat.ToUpper() == "EINCOMEPAT")
            {
                // The second format uses the "_CS_" tag in place of "_IRAS_" and keeps the same
                // prefix and timestamp rules.
                txtIR8A.Text = (item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017 ? item.sRCBNo : sCompnayCode) + "_CS_IR8A_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtIR8S.Text = (item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017 ? item.sRCBNo : sCompnayCode) + "_CS_IR8S_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtAppendix8A.Text = (item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017 ? item.sRCBNo : sCompnayCode) + "_CS_App8A_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtIR8ASupplement.Text = (item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017 ? item.sRCBNo : sCompnayCode) + "_CS_IR8ASUP_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtAppendix8B.Text = (item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017 ? item.sRCBNo : sCompnayCode) + "_CS_APP8B_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            }
            else
            {
                // Reached only for an unrecognised format, which also disables generation here.
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "File format not found.");
                btnGenerate.Enabled = false;
            }
        }
        #endregion
    }
}
