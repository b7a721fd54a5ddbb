/*
 * Removes stored IRAS records for the items ticked in chkIras. It works on one company or, in the
 * MCO version when "ALL" is chosen, on each company under the session's registration number.
 * Page_Load rebuilds the shared item field from the session on each request, and ASP.NET runs it
 * before btnOk_Click, so the click handler reads the year, periods and company set there.
 * btnOk_Click turns the ticked values into a quoted list, then for each company gets that
 * company's employee numbers from GetRemoveEmployeeByQuery and passes the filled item to
 * DeleteERAS. Both use DbConn, so they run only between OpenDB and CloseDB.
 */
#region Using

using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;


using Lorrerex.eSolution.ePayroll.IrasIr21.IRAS;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
#endregion

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    
    public partial class RemoveEIRAS : EPayrollBasePage
    {

        #region Private Variable        
        /// <summary>
        /// Shared parameter object, filled in Page_Load and read and changed by btnOk_Click and
        /// GetRemoveEmployeeByQuery; the page is created anew for each request, so nothing in it
        /// carries over between postbacks.
        /// </summary>
        private CommonClass item = new CommonClass();       

        #endregion

        #region Page Load
        protected void Page_Load(object sender, EventArgs e)
        {
            #region -- Get Company Code
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            item.sProfileCode = ((EPayrollToken)Session["EPayrollToken"]).SProfileID.ToString().Trim();
            Session["success_year_off_assessment"] = null;
            // In the MCO version from year 2017 on, a registration number is required and "ALL"
            // companies is allowed; for earlier MCO years and outside the MCO version a single
            // company must be chosen.
            if (EPayrollSession.IsMcoVersion == "1")
            {

                if (Convert.ToInt32(LoginSession.Year) >= 2017)
                {
                    item.sRCBNo = EPayrollSession.CompanyRegistrationNumber;
                    // With no registration number, the setup page opens in a dialog and the rest
                    // of the load, including the variable setup below, is skipped.
                    if (EPayrollSession.CompanyRegistrationNumber == string.Empty)
                    {
                        JQueryDialogAppendIFrame(string.Empty, "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "IRAS_UENSetup.aspx");
                        return;
                    }
                }
                else
                {
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        MsgBox.PromptAndRedirectToParent(Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                        return;
                    }
                }
            }

            else if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBox.PromptAndRedirectToParent(Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                return;
            }

            item.IsMcoVersion = (EPayrollSession.IsMcoVersion == "1") ? true : false;
            #endregion
            #region -- Initial Variables
            item.sYear = LoginSession.Year;
            // Example: login year "2016" gives IRAS year 2017, periods "201601" to "201612" and
            // last-year periods "201501" to "201512".
            item.iIrasYear = Convert.ToInt16(LoginSession.Year) + 1;
            item.sEmpNo = LoginSession.EmpNo;
            item.sCycle = LoginSession.Cycle;
            item.sPeriod = LoginSession.Period;
            // These strings are converted with the current culture, so "31/12/..." parses only
            // where the day is read first.
            item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
            item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
            item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            item.sXquery = EPayrollSession.XQuery;
            item.sUserID = EPayrollSession.sUserId;
            // Falls back to the employee number when the session holds no user id.
            if (string.IsNullOrEmpty(item.sUserID))
            {
                item.sUserID = item.sEmpNo;
            }
            // Replaces the code read from the token above with the session value; btnOk_Click
            // tests this value for "ALL".
            item.sCompanyCode = EPayrollSession.sCompanyCode;
            item.sCountryName = EPayrollSession.Country;
            // Only "SINGAPORE" sets a country code; any other country leaves sCountryCode
            // unchanged.
            switch (item.sCountryName)
            {
                case "SINGAPORE":
                    item.sCountryCode = "SGD";
                    break;
            }
            #endregion

            item.sUquery = EMSGlobal.UserQuery();
            JqueryConfirmDialog(85);
        }
        #endregion


        #region Ok Button Event
        protected void btnOk_Click(object sender, EventArgs e)
        {
            #region--Check Validation
            bool IsSelected = false;
            for (int i = 0; i < chkIras.Items.Count; i++)
            {
                if (chkIras.Items[i].Selected == true)
                {
                    IsSelected = true;
                    break;
                }
            }
            // With nothing ticked, a notice is shown and no data is touched.
            if (IsSelected == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "Please select at least one of the item.");
                return;
            }
            #endregion
            #region -- Set Selected Value To Param
            for (int i = 0; i < chkIras.Items.Count; i++)
            {
                if (chkIras.Items[i].Selected == true)
                {
                    // Each value is followed by "','": ticking X and Y gives "X','Y','", and the
                    // Substring below cuts the last three characters to leave "X','Y".
                    item.sPARAM = item.sPARAM + chkIras.Items[i].Value.ToString() + "','";
                }
            }
            if (item.sPARAM != string.Empty)
            {
                item.sPARAM = item.sPARAM.Substring(0, item.sPARAM.Length - 3);
            }
            #endregion

            #region -- Remove Data
            OpenDB();
            

            // MCO version with "ALL": records are removed company by company for every company
            // found under the session's registration number.
            if (item.IsMcoVersion == true && item.sCompanyCode == "ALL")
            {

                CommonAdapter adpEORcurity = new CommonAdapter();
                DataTable dtCompany = new DataTable();
                if (!adpEORcurity.LoadCompanyByUEN(ref DbConn, false, ref dtCompany, EPayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                if (dtCompany != null && dtCompany.Rows.Count > 0)
                {
                    CommonAdapter itemAdapter = new CommonAdapter();
                    for (int i = 0; i < dtCompany.Rows.Count; i++)
                    {
                        // GetRemoveEmployeeByQuery reads item.sCompanyCode, so it must hold this
                        // row's company before the employee list is built.
                        item.sCompanyCode = dtCompany.Rows[i]["CODE"].ToString().Trim();
                        item.sEmployeeList = GetRemoveEmployeeByQuery();
                        // A failure stops the loop with the error shown and the connection closed
                        // before returning.
                        if (!itemAdapter.DeleteERAS(ref DbConn, false, item))
                        {
                            MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                    }
                }
                // Puts "ALL" back, since the loop left the last company's code in item.
                item.sCompanyCode = Convert.ToString("ALL");
            }
            else
            {
                item.sEmployeeList = GetRemoveEmployeeByQuery();
                item.sCompanyCode = EPayrollSession.sCompanyCode;
                CommonAdapter adpCommon = new CommonAdapter();

                if (!adpCommon.DeleteERAS(ref DbConn, false, item))
                {
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
            CloseDB();
            #endregion
            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
        }
        #endregion

        #region Function
        /// <summary>
        /// Builds the employee list for item's current company and settings in the same "A','B"
        /// form as the ticked items, without the outer quotes. Needs DbConn open. On a load error
        /// it shows a prompt and returns an empty string; with no rows it also returns an empty
        /// string.
        /// </summary>
        protected string GetRemoveEmployeeByQuery()
        {
            CommonAdapter itemAdapter = new CommonAdapter();
            DataTable dtResult = new DataTable();
            string returnStr = string.Empty;
            if (!itemAdapter.GetAllEmployee(ref DbConn, false, item, ref dtResult))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                return "";
            }

            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                for (int i = 0; i < dtResult.Rows.Count; i++)
                {
                    returnStr = returnStr + dtResult.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                }
                if (returnStr != string.Empty)
                {
                    returnStr = returnStr.Substring(0, returnStr.Length - 3);
                }
            }
            return returnStr;

        }
        #endregion

    }
}
