/*
 * Builds an ASP.NET IRAS menu page. On each load it checks the session for an assessment year and
 * a company selection, and opens a selection or registration-number dialog when one is missing. It
 * then checks the IR8A parameters and, on the first request, validates the allowance tax-line
 * mapping and shows how many employees are in scope. The field item collects the year, period and
 * company filters from the session tokens and is passed to every CommonAdapter call. OpenDB opens
 * DbConn and every later exit calls CloseDB. IsMcoVersion "1" switches the checks between company
 * codes and the company registration number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_IconMenu : EPayrollBasePage
    {
        /// <summary>
        /// Filter object shared by all steps of a request: Page_Load and the click handlers fill
        /// its year, period, query and company fields before handing it to CommonAdapter methods.
        /// </summary>
        CommonClass item = new CommonClass();

        /// <summary>
        /// Used only to produce item.sUquery through EmsGlobalQuery.
        /// </summary>
        EMSGlobal adtEG = new EMSGlobal();

        private EPayrollToken ePayrollToken;
        private LoginToken loginToken;
        /// <summary>
        /// Holds the outcome of the most recent adapter call; false means DbConn.ErrMsg carries the
        /// error to show.
        /// </summary>
        private bool bResult;
        /// <summary>
        /// Set through ref by CheckIR8AParam / CheckIR8AParamByCompanyCode; when true the page
        /// treats the IRAS setting as incomplete and stops.
        /// </summary>
        private bool bIsInsert;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Makes sure the key exists as an empty string so later readers of IRAS.EMP_NO get a
            // value rather than null.
            if (Session["IRAS.EMP_NO"] == null)
            {
                Session["IRAS.EMP_NO"] = string.Empty;
            }

         
            // Both menu variants start hidden so exactly one of them is shown below, chosen by the
            // version flag.
            liMco.Visible = false;
            liNormal.Visible = false;
               
              
              #region Company Registration Number.
              if (EPayrollSession.IsMcoVersion == "1")
              {
                  liMco.Visible = true;
              }           
              else
              {
                 liNormal.Visible = true;
              }

            #endregion

              #region set Session

              // Without an assessment year nothing else can run: non-MCO opens the data selection
              // dialog, MCO opens IRAS_UENSetup.aspx in an iframe dialog. The early return happens
              // before OpenDB, so no connection needs closing.
              if (Session["assessment_year"] == null || Session["assessment_year"].ToString() == "" || Session["assessment_year"].ToString() == string.Empty)
              {
                  if (EPayrollSession.IsMcoVersion != "1")
                  {
                      JQueryDialogDataSelection();
                      return;
                  }
                  else
                  {
                      JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, EPayrollBasePage.JQueryUIEffectShow.fade,
                                               EPayrollBasePage.JQueryUIEffectHide.fade, "IRAS_UENSetup.aspx");
                      return;
                  }
              }
                #endregion

            if (Session["LoginToken"] != null)
            {
                loginToken = Session["LoginToken"] as LoginToken;

                // The year label shows the login year plus one. For Year "2023" this gives "2024 "
                // and the assessment label " 2023 ". Convert.ToInt16 throws if Year is not
                // numeric.
                lblIrasYear.Text = (Convert.ToInt16(loginToken.Year) + 1).ToString() + " ";
                lblAssementYear.Text = " " + loginToken.Year + " ";

                item.sYear = loginToken.Year;
                // The date strings are day/month/year, so for "2023" the range is 1 Jan to 31 Dec
                // 2023 under a culture that reads that order. The periods become "202301" and
                // "202312".
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
            }


            if (Session["EPayrollToken"] != null)
            {
                if (EPayrollSession.IsMcoVersion == "1")
                {
                    #region Determined code that are at universal enalbled year.
                    // Before 2017 the company code decides. "ALL" opens the plain selection dialog
                    // and stops; any other code opens the dialog with "opener" and loading
                    // continues. From 2017 the registration number decides: empty opens UEN setup
                    // and stops, otherwise the dialog opens with "openerUen" and loading
                    // continues.
                    if (Convert.ToInt32(LoginSession.Year) < 2017)
                    {
                        item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
                        if (item.sCompanyCode.ToUpper() == "ALL")
                        {
                            JQueryDialogDataSelection();
                            return;
                        }
                        JQueryDialogDataSelection("opener");
                    }
                    else
                    {
                        if (EPayrollSession.CompanyRegistrationNumber == string.Empty)
                        {
                            JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, EPayrollBasePage.JQueryUIEffectShow.fade,
                                                    EPayrollBasePage.JQueryUIEffectHide.fade, "IRAS_UENSetup.aspx");
                            return;
                        }
                        JQueryDialogAppendIFrame("openerUen", "Company Registration Number", 500, 400, false, true, EPayrollBasePage.JQueryUIEffectShow.fade,
                                                 EPayrollBasePage.JQueryUIEffectHide.fade, "IRAS_UENSetup.aspx");
                    }
                    #endregion
                }

                else
                {
                    // Determined code that are at older version - no universal enabled.
                    item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
                    // Same company-code rule as the pre-2017 MCO branch: "ALL" (any case) stops
                    // after opening the selection dialog.
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        JQueryDialogDataSelection();
                        return;
                    }
                    JQueryDialogDataSelection("opener");
                }
            }

            // Mco Version.
            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;

            // Cleared on every load, postbacks included.
            Session["add_new_emp_no"] = null;

            if (Session["EPayrollToken"] != null)
            {
                ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

                lblUserID.Text = ePayrollToken.SUserId;
               
                if (EPayrollSession.IsMcoVersion == "1")
                {
                    // Only the MCO layout shows the registration number; otherwise both the value
                    // and its caption are hidden.
                    lblRcbNo.Text = EPayrollSession.CompanyRegistrationNumber;                   
                }                  
                else
                {
                    lblRcbNo.Visible = false ;
                    lblRcb.Visible = false;
                }              
               
                lblCompany.Text = ePayrollToken.SCompanyCode;
                lblCompanyName.Text = ePayrollToken.CountryCode;   

                // An empty query code is displayed as "All".
                if (ePayrollToken.QueryCode == string.Empty)
                {
                    lblQuerySelection.Text = "All";
                }
                else
                {
                    lblQuerySelection.Text = ePayrollToken.QueryCode;
                }

                // These token values replace the company code set above and drive the employee and
                // IR8A queries that follow.
                item.sXquery = ePayrollToken.XQuery;
                item.sCompanyCode = ePayrollToken.SCompanyCode;
            }

            item.sUquery = adtEG.EmsGlobalQuery();

            CommonAdapter adt = new CommonAdapter();

            // From here on the connection is open, so each return below is preceded by CloseDB.
            OpenDB();

            // There are three IR8A parameter checks: MCO before 2017 by company code, MCO from
            // 2017 by registration number, and non-MCO by year alone. All report a pending setup
            // through bIsInsert.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) < 2017)
                {
                    bResult = adt.CheckIR8AParamByCompanyCode(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year,
                                                      EPayrollSession.sCompanyCode,
                                                      ref bIsInsert);
                }
                else
                {
                    bResult = adt.CheckIR8AParam(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year,
                                                     EPayrollSession.CompanyRegistrationNumber,
                                                     ref bIsInsert);
                }
           
            }
            else
            {
                bResult = adt.CheckIR8AParam(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year, ref  bIsInsert);
            }

            // Adapter failure: the connection's error text is shown and the page stops loading.
            if (!bResult)
            {
                MsgBoxPayroll(this.Page,
                              MessageIcon.Error,
                              DbConn.ErrMsg,
                              false,
                              null);
                CloseDB();
                return;

            }

            // A pending IRAS setting blocks the page. The warning names the company code (MCO
            // before 2017), the registration number (MCO from 2017) or nothing (non-MCO).
            if (bIsInsert)
            {
                if (EPayrollSession.IsMcoVersion == "1")
                {
                    if (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) < 2017)
                    {
                        MsgBoxPayroll(this.Page,
                               MessageIcon.Warning,
                               "Please complete the IRAS Setting for company : " + EPayrollSession.sCompanyCode,
                               500,
                               true);
                    }
                    else
                    {
                                MsgBoxPayroll(this.Page,
                                         MessageIcon.Warning,
                                         "Please complete the IRAS Setting for Company Registration Number : " + EPayrollSession.CompanyRegistrationNumber,
                                         500,
                                         true);
                    }
                }
                else
                {
                     MsgBoxPayroll(this.Page,
                               MessageIcon.Warning,
                               "Please complete the IRAS Setting.",
                               400,
                               true);
                }
                CloseDB();
                return;
            }
          
          
            // Only the first GET resets these session keys, validates tax lines and counts
            // employees; postbacks skip straight to the hidInvalid check.
            if (!IsPostBack)
            {
                Session["success_year_off_assessment"] = null;
                Session["IRAS.EDIT_EMP_NO"] = string.Empty;
                Session["hidInvalid"] = null;
                Session["appendix_type"] = null;
                Session["ir8a_adjustment_type"] = null;
                DataTable dt = new DataTable();
                // Rows returned in dt are treated as invalid tax-line mappings; their IS_TAX
                // values are listed in the warning.
                bResult = adt.CheckValidAllowanceTextLine(ref DbConn, false, item, ref dt);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page,
                              MessageIcon.Error,
                              DbConn.ErrMsg,
                              false,
                              null);
                    CloseDB();
                    return;
                }

                Session["hidInvalid"] = null;

                if (dt != null && dt.Rows.Count > 0)
                {
                    string inValidTaxline = string.Empty;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        inValidTaxline = inValidTaxline + ((DataRow)dt.Rows[i])["IS_TAX"].ToString().Trim() + ", ";
                    }

                    // Removes the trailing separator. For IS_TAX values "A" and "B" the text is
                    // "A, B, ", trimmed length 5, so Substring(0, 4) leaves "A, B".
                    inValidTaxline = inValidTaxline.Substring(0, inValidTaxline.Trim().Length - 1);

                    string strMessage = "Invalid Tax Line mapping found in Allowance-Deduction Table. Tax Line:" + inValidTaxline;

                    // The same message is also placed in the hidden field hidIsValid so it reaches
                    // the client.
                    hidIsValid.Value = "Invalid Tax Line mapping found in Allowance-Deduction Table. Tax Line:" + inValidTaxline;

                    MsgBoxPayroll(this.Page, MessageIcon.Warning, strMessage, false, null);
                    CloseDB();
                    return;
                }
                // For mco version, load employees of all companies.
                if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                {
                    dt = new DataTable();
                    DataTable dtCompany = new DataTable();
                    // Batch indicator "O" is set on item before the per-company GetAllEmployee
                    // calls.
                    item.sBatchIndicator = "O";
                    bResult = adt.LoadCompanyByUEN(ref DbConn, false, ref dtCompany, EPayrollSession.CompanyRegistrationNumber);
                    if (!bResult)
                    {
                        MsgBoxPayroll(this.Page,
                              MessageIcon.Error,
                              DbConn.ErrMsg,
                              false,
                              null);
                        CloseDB();
                        return;

                    }
                    // One list reused across companies, cleared at the start of each iteration.
                    System.Collections.Generic.List<DataRow> rowsToDelete = new System.Collections.Generic.List<DataRow>();
                    if (dtCompany != null && dtCompany.Rows.Count > 0)
                    {
                       
                        for (int i = 0; i < dtCompany.Rows.Count; i++)
                        {
                            rowsToDelete.Clear();
                            DataTable dtempEmployee = new DataTable();
                            // item.sCompanyCode is overwritten per company, so after the loop it
                            // holds the last company's code rather than "ALL".
                            item.sCompanyCode = dtCompany.Rows[i]["CODE"].ToString().Trim();
                            bResult = adt.GetAllEmployee(ref DbConn, false, item, ref dtempEmployee);
                            if (!bResult)
                            {
                                MsgBoxPayroll(this.Page,
                            MessageIcon.Error,
                            DbConn.ErrMsg,
                            false,
                            null);
                                CloseDB();
                                return;

                            }
                            else
                            {
                                // dt starts with no columns, so the first company's schema is
                                // cloned to give Select and Merge an EMP_NO column.
                                if (dt == null || dt.Columns.Count == 0)
                                {
                                    dt = dtempEmployee.Clone();
                                }
                                if (dtempEmployee!=null && dtempEmployee.Rows.Count>0)
                                {
                                    foreach (DataRow dr in dtempEmployee.Rows)
                                    {
                                        // An employee number already collected from an earlier
                                        // company is dropped from this company's rows. If company
                                        // A has E1, E2 and company B has E2, E3, dt ends with E1,
                                        // E2, E3 and the count is 3.
                                        var checkemp = dt.Select("EMP_NO='"+ dr["EMP_NO"].ToString().Trim()+ "'");
                                        if (checkemp.Length > 0)
                                        {
                                            rowsToDelete.Add(dr);
                                        }
                                    }
                                    // Rows are removed after the foreach, because removing from
                                    // Rows while enumerating it would throw.
                                    if (rowsToDelete.Count > 0)
                                    {
                                        foreach (var row in rowsToDelete)
                                        {
                                            dtempEmployee.Rows.Remove(row);
                                        }
                                    }
                                    // Commits the removals before the merge.
                                    dtempEmployee.AcceptChanges();
                                }
                                if (dtempEmployee != null && dtempEmployee.Rows.Count > 0)
                                {
                                    // Only rows with employee numbers not seen before are added.
                                    dt.Merge(dtempEmployee);
                                }
                                
                            }

                        }

                    }
                }
                else
                {
                    bResult = adt.GetAllEmployee(ref DbConn, false, item, ref dt);
                    if (!bResult)
                    {
                        MsgBoxPayroll(this.Page,
                              MessageIcon.Error,
                              DbConn.ErrMsg,
                              false,
                              null);
                        CloseDB();
                        return;

                    }
                }

                // The label shows the final row count, or "0" when no rows were loaded.
                if (dt != null && dt.Rows.Count > 0)
                {
                    lblEmpCount.Text = dt.Rows.Count.ToString();
                }
                else
                {
                    lblEmpCount.Text = "0";
                }
            }

            // On the first load this key was just cleared, so the warning can only appear on
            // postbacks.
            if (Session["hidInvalid"] != null)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, (string)Session["hidInvalid"], false, null);
            }

            CloseDB();
        }

        /// <summary>
        /// Refreshes the header labels from the token and recounts employees with a single
        /// GetAllEmployee call for the token's company. There is no per-company merge and no IR8A
        /// check; the label shows dt's row count, or "0" when it has none.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {

            if (Session["EPayrollToken"] != null)
            {
                ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

                lblUserID.Text = ePayrollToken.SUserId;
                lblCompany.Text = ePayrollToken.SCompanyCode;
                lblCompanyName.Text = ePayrollToken.SCompanyCode;

                if (ePayrollToken.QueryCode == string.Empty)
                {
                    lblQuerySelection.Text = "All";
                }
                else
                {
                    lblQuerySelection.Text = ePayrollToken.QueryCode;
                }

                item.sXquery = ePayrollToken.XQuery;
                item.sCompanyCode = ePayrollToken.SCompanyCode;
            }

            // Mco Version.
            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;

            CommonAdapter adt = new CommonAdapter();

            DataTable dt = new DataTable();

            OpenDB();

            adt.GetAllEmployee(ref DbConn, false, item, ref dt);

            CloseDB();

            if (dt != null && dt.Rows.Count > 0)
            {
                lblEmpCount.Text = dt.Rows.Count.ToString();
            }
            else
            {
                lblEmpCount.Text = "0";
            }

        }
        /// <summary>
        /// Runs after the selection dialog closes. It rebuilds the menu, labels and employee count
        /// in the same way as the first-load path of Page_Load, then rechecks IR8A parameters for a
        /// single non-MCO company.
        /// </summary>
        protected void btnCloseSelection_Click(object sender, EventArgs e)
        {
            #region Company Registration Number.
            liMco.Visible = false;
            liNormal.Visible = false;
            #endregion

            #region Company Registration Number.
            // Without an assessment year both menu lists stay hidden and nothing is loaded.
            if (Session["assessment_year"] == null || Session["assessment_year"].ToString() == "" )
            {
                return;
            }
            #endregion


            if (Session["EPayrollToken"] != null)
            {
                ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

                lblUserID.Text = ePayrollToken.SUserId;
                lblCompany.Text = ePayrollToken.SCompanyCode;
                lblCompanyName.Text = ePayrollToken.CountryCode;

                if (ePayrollToken.QueryCode == string.Empty)
                {
                    lblQuerySelection.Text = "All";
                }
                else
                {
                    lblQuerySelection.Text = ePayrollToken.QueryCode;
                }

                item.sXquery = ePayrollToken.XQuery;
                item.sCompanyCode = ePayrollToken.SCompanyCode;
            }

           

            if (EPayrollSession.IsMcoVersion == "1")
            {
                liMco.Visible = true;

                // In MCO, with no company shown, the handler stops before any database work.
                if (lblCompany.Text==string.Empty)
                {
                    return;
                }

            }else
            {
                liNormal.Visible = true;

                // Non-MCO hides the registration number value and caption, as Page_Load does.
                lblRcb.Visible = false;
                lblRcbNo.Visible = false;
            }          
            lblCompany.Text = ePayrollToken.SCompanyCode;

            // Mco Version.
            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;

            CommonAdapter adt = new CommonAdapter();

            DataTable dt = new DataTable();

            OpenDB();

            // Same all-companies merge as Page_Load, except there is no batch indicator and the
            // handler exits when no registration number is set.
            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {

                if (EPayrollSession.CompanyRegistrationNumber == string.Empty)
                {
                    CloseDB();
                    return;
                }
                DataTable dtCompany = new DataTable();
                bResult = adt.LoadCompanyByUEN(ref DbConn, false, ref dtCompany, EPayrollSession.CompanyRegistrationNumber);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page,
                                  MessageIcon.Error,
                                  DbConn.ErrMsg,
                                  false,
                                  null);
                    CloseDB();
                    return;
                }

                
                if (dtCompany != null && dtCompany.Rows.Count > 0)
                {

                    for (int i = 0; i < dtCompany.Rows.Count; i++)
                    {
                        // A fresh removal list is created for each company here instead of being
                        // cleared.
                        System.Collections.Generic.List<DataRow> rowsToDelete = new System.Collections.Generic.List<DataRow>();
                        DataTable dtempEmployee = new DataTable();
                        item.sCompanyCode = dtCompany.Rows[i]["CODE"].ToString().Trim();
                        bResult = adt.GetAllEmployee(ref DbConn, false, item, ref dtempEmployee);
                        if (!bResult)
                        {
                            MsgBoxPayroll(this.Page,
                                  MessageIcon.Error,
                                  DbConn.ErrMsg,
                                  false,
                                  null);
                            CloseDB();
                            return;

                        }
                        else
                        {
                            //added on 19/10/2020 , to avoid duplication emp no, as merging all company together
                            if (dt == null || dt.Columns.Count == 0)
                            {
                                dt = dtempEmployee.Clone();
                            }
                            if (dtempEmployee != null && dtempEmployee.Rows.Count > 0)
                            {
                                foreach (DataRow dr in dtempEmployee.Rows)
                                {
                                    var checkemp = dt.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                                    if (checkemp.Length > 0)
                                    {
                                        rowsToDelete.Add(dr);
                                    }
                                }
                                if (rowsToDelete.Count > 0)
                                {
                                    foreach (var row in rowsToDelete)
                                    {
                                        dtempEmployee.Rows.Remove(row);
                                    }
                                }
                                dtempEmployee.AcceptChanges();
                            }
                            if (dtempEmployee != null && dtempEmployee.Rows.Count > 0)
                            {
                                dt.Merge(dtempEmployee);
                            }
                        }
                    }
                }
            }
            else
            {

                // Single company, or non-MCO: one query fills dt directly.
                bResult = adt.GetAllEmployee(ref DbConn, false, item, ref dt);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page,
                                  MessageIcon.Error,
                                  DbConn.ErrMsg,
                                  false,
                                  null);
                    CloseDB();
                    return;

                }
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                lblEmpCount.Text = dt.Rows.Count.ToString();
            }
            else
            {
                lblEmpCount.Text = "0";
            }

            // Only a non-MCO selection of one specific company triggers the IR8A recheck. If setup
            // is pending, redirecting to RawUrl reloads the page as a fresh GET, so Page_Load runs
            // again and shows the setup warning.
            if (!item.IsMcoVersion && ePayrollToken.SCompanyCode != "ALL" && ePayrollToken.SCompanyCode !="")
            {

                bResult = adt.CheckIR8AParam(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year, ref  bIsInsert);

                CloseDB();
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page,
                              MessageIcon.Error,
                              DbConn.ErrMsg,
                              false,
                              null);
                    CloseDB();
                    return;

                }
                if (bIsInsert)
                {
                    Response.Redirect(Request.RawUrl);
                }
            }

            CloseDB();

            // When the session flag is "T", the user is told which period from Session["PERIOD"]
            // will become active.
            if (Session["success_year_off_assessment"] != null && Session["success_year_off_assessment"].ToString() == "T")
            {
                MsgBoxPayroll(this.Page,
                                 MessageIcon.Info,
                                 "Note: Period will automatically change to " + Session["PERIOD"].ToString() + ".",
                                 420,
                                 false);
            }

        }
    }
}
