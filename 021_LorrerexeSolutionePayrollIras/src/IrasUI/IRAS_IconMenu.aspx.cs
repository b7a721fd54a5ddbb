/*
 * Drives the IRAS menu page. Each load first picks the menu variant: the MCO list, or the normal
 * list with an AES item shown for one customised company. If no assessment year is in session, it
 * opens a selection or registration-number dialog and stops there. Otherwise it fills the header
 * labels from the login and payroll tokens, records whether a proxy URL is configured, and checks
 * that IR8A parameters exist for the year. When they do, loadAll validates the tax-line mapping
 * and counts employees. For MCO "ALL" that count merges the employees of every company sharing one
 * registration number. The button handlers repeat the count after a selection dialog closes. They
 * rely on the fields item and ePayrollToken, which Page_Load sets earlier in the same request, and
 * on Session keys. Each database use is bracketed by OpenDB and CloseDB, with DbConn passed by ref
 * to the adapter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_IconMenu : EPayrollBasePage
    {
        /// <summary>
        /// Filled only inside Page_Load when a year is in session and Session["PayrollToken"] holds
        /// a token. A new page object is built per request, and Page_Load runs before click
        /// handlers, so the handlers see null whenever Page_Load did not reach that assignment.
        /// </summary>
        PayrollToken ePayrollToken;
        LoginToken loginToken;
        /// <summary>
        /// Carries the query inputs handed to every CommonAdapter call: year, date range, periods,
        /// company code, query strings and the MCO flag.
        /// </summary>
        CommonClass item = new CommonClass();
        EMSGlobal adtEG = new EMSGlobal();
        /// <summary>
        /// Receive adapter results; bIsInsert is filled by ref from the IR8A parameter checks.
        /// </summary>
        Boolean bResult = false, bIsInsert = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Seeds the key with an empty string on the first visit in a session; an existing
            // value is left as it is.
            if (Session["IRAS.EMP_NO"] == null) Session["IRAS.EMP_NO"] = string.Empty;

            // Both menu lists start hidden; exactly one is made visible below, chosen by the MCO
            // flag "1".
            this.liMco.Visible = false;
            this.liNormal.Visible = false;
            if (PayrollSession.IsMcoVersion == "1")
            {
                this.liMco.Visible = true;
                this.liAES.Visible = false;
            }
            else
            {
                this.liNormal.Visible = true;
                if (PayrollSession.Customize_Company == "MELRETRA_G3SOCGENSG")
                    this.liAES.Visible = true;
                else
                    this.liAES.Visible = false;
            }
 
                // No assessment year selected yet. Non-MCO opens the data selection dialog, while
                // MCO opens IRAS_UENSetup.aspx in a 500 by 400 iframe dialog. All remaining setup
                // is skipped for this request.
                if (Session["assessment_year"] == null || Session["assessment_year"].ToString() == string.Empty)
                {
                    if (PayrollSession.IsMcoVersion != "1")
                    {
                        this.JQueryDialogDataSelection();
                    }
                    else
                    {
                        this.JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true,
                            JQueryUIEffectShow.slideDown, JQueryUIEffectHide.slideUp, "IRAS_UENSetup.aspx");
     
                    }

                }
                else
                {
                    if (Session["LoginToken"] != null)
                    {
                        loginToken = Session["LoginToken"] as LoginToken;
                        // Example: loginToken.Year "2023" gives lblIrasYear "2024 " and
                        // lblAssementYear " 2023 ". It also gives dates 01/01/2023 and 31/12/2023,
                        // parsed by Convert.ToDateTime under the current culture, and periods
                        // "202301" to "202312".
                        this.lblIrasYear.Text = (Convert.ToInt16(loginToken.Year) + 1).ToString() + " ";
                        this.lblAssementYear.Text = " " + loginToken.Year + " ";
                        item.sYear = loginToken.Year;
                        item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                        item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                        item.sFromPeriod = item.sYear + "01";
                        item.sToPeriod = item.sYear + "12";
                    }

                    if (Session["PayrollToken"] != null)
                    {
                        ePayrollToken = Session["PayrollToken"] as PayrollToken;
                    }

                    if (ePayrollToken != null)
                    {

                        if (PayrollSession.IsMcoVersion == "1")
                        {
                            // For MCO, years before 2017 are handled per company code and later
                            // years per company registration number. The same split recurs in the
                            // IR8A parameter check and in its prompt message.
                            if (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) < 2017)
                            {
                                this.item.sCompanyCode = ePayrollToken.SCompanyCode.ToString().Trim();

                                // Because of ToUpper, a code of "all" in any case reopens the
                                // selection dialog and ends the load. Any other code opens the
                                // dialog with the "opener" argument and carries on.
                                if (this.item.sCompanyCode.ToUpper() == "ALL")
                                {
                                    this.JQueryDialogDataSelection();
                                    return;
                                }
                                else
                                {
                                    this.JQueryDialogDataSelection("opener");
                                }
                            }
                            else
                            {
                                // With no registration number the UEN setup dialog opens and the
                                // load stops. Otherwise the same dialog opens with "openerUen" and
                                // the load continues.
                                if (PayrollSession.CompanyRegistrationNumber == string.Empty)

                                {
                                    this.JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true,
                                        JQueryUIEffectShow.slideDown, JQueryUIEffectHide.slideUp, "IRAS_UENSetup.aspx");
                                    return;
                                }
                                else
                                {
                                    this.JQueryDialogAppendIFrame("openerUen", "Company Registration Number", 500, 400, false, true,
                                        JQueryUIEffectShow.slideDown, JQueryUIEffectHide.slideUp, "IRAS_UENSetup.aspx");

                                }
                            }
                        }
                        else
                        {
                            this.item.sCompanyCode = ePayrollToken.SCompanyCode.ToString().Trim();

                            if (this.item.sCompanyCode.ToUpper() == "ALL")
                            {
                                this.JQueryDialogDataSelection();
                                return;
                            }
                            else
                            {
                                this.JQueryDialogDataSelection("opener");
                            }

                        }

                    }



                    // Converts the string flag "1" to a bool on item so that loadAll and the
                    // adapter calls can branch on it.
                    item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;

                    Session["add_new_emp_no"] = null;
                    if (ePayrollToken != null)
                    {
                        ePayrollToken = Session["PayrollToken"] as PayrollToken;
                        lblUserID.Text = ePayrollToken.SUserId;

                        if (PayrollSession.IsMcoVersion == "1")
                        {
                            lblRcbNo.Text = PayrollSession.CompanyRegistrationNumber;
                        }
                        else
                        {
                            this.lblRcbNo.Visible = false;  
                            this.lblRcb.Visible = false;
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
                        item.sXquery = ePayrollToken.XQuery;
                        item.sCompanyCode = ePayrollToken.SCompanyCode;
                    }
                    item.sUquery = adtEG.EmsGlobalQuery();
                    CommonAdapter adt = new CommonAdapter();
                    OpenDB();
                    // Defaults to "F". It becomes "T" only when the corp-pass parameter table has
                    // a CODE='PROXY_URL' row whose first match has a non-blank PARAMETER.
                    this.txtProxyisUse.Text = "F";
                    DataTable payParam = adt.GetCorpPassParameter(ref DbConn);
                    if (payParam != null && payParam.Rows.Count > 0)
                    {
                        DataRow[] rows = payParam.Select("CODE='PROXY_URL'");
                        if (rows != null && rows.Length > 0)
                        {
                            if (rows[0]["PARAMETER"].ToString().Trim() != string.Empty)
                            {
                                this.txtProxyisUse.Text = "T";
                            }
                        }
                    }
                    payParam = null;

                    
                    // Ensures IR8A parameters exist for the login year. MCO before 2017 checks by
                    // company code, MCO from 2017 on checks by registration number, and non-MCO
                    // checks by year alone.
                    if (PayrollSession.IsMcoVersion == "1")
                    {
                        if (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) < 2017)
                        {
                            bResult = adt.CheckIR8AParamByCompanyCode(ref DbConn, false,
                                 Lorrerex.WebUtil.LoginSession.Year, Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.sCompanyCode,
                                ref bIsInsert);
                        }
                        else
                        {
                            bResult = adt.CheckIR8AParam(ref DbConn, false,
                                   Lorrerex.WebUtil.LoginSession.Year,
                                  Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.CompanyRegistrationNumber, ref bIsInsert);
                        }
                    }
                    else
                    {
                        bResult = adt.CheckIR8AParam(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year, ref bIsInsert);
                    }
                    // Three outcomes. A failed check shows the connection error. A true bIsInsert
                    // asks the user to complete the IRAS setting and skips counting. Otherwise
                    // counting runs.
                    if (!bResult)
                    {
                        this.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        this.CloseDB();
                    }
                    else if (bIsInsert)
                    {
                        if (PayrollSession.IsMcoVersion == "1")
                        {
                            if (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) < 2017)
                            this.MsgBoxPayroll(this.Page, MessageIcon.Info, "Please complete the IRAS Setting for company : " + PayrollSession.sCompanyCode, 500, true);
                            else 
                            this.MsgBoxPayroll(this.Page, MessageIcon.Info, "Please complete the IRAS Setting for Company Registration Number : " + PayrollSession.CompanyRegistrationNumber, 500, true);

                        }
                        else
                            this.MsgBoxPayroll(this.Page, MessageIcon.Info, "Please complete the IRAS Setting.", 400, true);
                        this.CloseDB();
                    }

                    else
                    {
                        this.CloseDB();
                        // loadAll runs only on the first request; on postbacks the count is
                        // refreshed through the buttons instead.
                        if (!IsPostBack)
                        {
                            loadAll();
                        }
                        // loadAll sets this key to null, so on a first load nothing is shown here;
                        // any non-null value present at this point is displayed.
                        if (Session["hidInvalid"] != null)
                        {
                            this.MsgBoxPayroll(this.Page, MessageIcon.Info, (string)Session["hidInvalid"]);
                        }
                    }


                }

            
            
        }

        /// <summary>
        /// Resets IRAS session keys and checks the allowance-deduction tax-line mapping. If that
        /// passes, it writes the employee count to lblEmpCount. An invalid mapping or any adapter
        /// failure shows a message and leaves the count untouched.
        /// </summary>
        protected void loadAll()
        {
            CommonAdapter adt = new CommonAdapter();
            OpenDB();
            // Clears leftover per-employee and appendix state so a fresh count starts clean.
            Session["success_year_off_assessment"] = null;
            Session["IRAS.EDIT_EMP_NO"] = string.Empty;
            Session["hidInvalid"] = null;
            Session["appendix_type"] = null;
            Session["ir8a_adjustment_type"] = null;
            DataTable dtValidTax = new DataTable();
            // dtValidTax receives the rows with an invalid mapping; an empty table means the
            // mapping passed.
            bResult = adt.CheckValidAllowanceTextLine(ref DbConn, false, this.item,ref dtValidTax);

            if (!bResult)
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                this.CloseDB();
                return;
            }

            Session["hidInvalid"] = null;
            if (dtValidTax != null && dtValidTax.Rows.Count > 0)
            {
                string sIsTax=string.Empty;
                for (int i = 0; i < dtValidTax.Rows.Count; i++)
                {
                    sIsTax = sIsTax + dtValidTax.Rows[i]["IS_TAX"].ToString().Trim() + ", ";

                }
                // Drops the trailing separator. Example: "A, B, " trims to "A, B,", whose length 5
                // minus 1 gives Substring(0, 4) = "A, B".
                sIsTax = sIsTax.Substring(0, sIsTax.Trim().Length - 1);

                string sInvalidMsg;
                sInvalidMsg = "Invalid Tax Line mapping found in Allowance-Deduction Table. Tax Line:" + sIsTax;

                // The message goes both into the hidIsValid hidden field, where page script can
                // read it, and into a message box. Counting is skipped.
                hidIsValid.Value = "Invalid Tax Line mapping found in Allowance-Deduction Table. Tax Line:" + sIsTax;
                this.MsgBoxPayroll(this.Page, MessageIcon.Info, sInvalidMsg);
                this.CloseDB();
                return;
            }

            DataTable dtEmp = new DataTable();

            // MCO with "ALL" counts the employees of every company code returned for the session's
            // registration number, counting each EMP_NO once. item.sCompanyCode is overwritten per
            // company and keeps the last code afterwards.
            if (this.item.IsMcoVersion && this.item.sCompanyCode == "ALL")
            {
                DataTable UEN = new DataTable();
                 this.item.sBatchIndicator = "O";
                 bool ok = adt.LoadCompanyByUEN(ref  DbConn, false, ref  UEN, PayrollSession.CompanyRegistrationNumber);

                 if (!ok)
                 {
                     this.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                     this.CloseDB();
                     return;
                 }
                List<DataRow> dtRemove = new List<DataRow>();
                    if (UEN!=null &&UEN.Rows.Count>0)
                    {
                        for (int i = 0; i < UEN.Rows.Count; i++)
                        {
                            DataTable dtTemp = new DataTable();
                            this.item.sCompanyCode = UEN.Rows[i]["CODE"].ToString().Trim();
                              bResult = adt.GetAllEmployee(ref DbConn, false,
                                  this.item, ref dtTemp);
                            if (!bResult)
                            {
                                this.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                                this.CloseDB();
                                return;
                            }
                            // dtEmp takes the schema of the first company's result, so Select and
                            // Merge later work on a table with the same columns.
                            if (dtEmp == null || dtEmp.Columns.Count==0)
                            {
                                dtEmp = dtTemp.Clone();
                            }

                            // The list is reused across companies, so it is emptied before each
                            // company's duplicates are collected.
                            dtRemove.Clear();
                               if (dtTemp != null && dtTemp.Rows.Count > 0)
                               {
                                   foreach (DataRow drTemp in dtTemp.Rows)
                                   {
                                       // Doubling apostrophes keeps the filter literal valid.
                                       // Example: EMP_NO O'Neil becomes EMP_NO='O''Neil'.
                                       DataRow[] rows = dtEmp.Select("EMP_NO='" + drTemp["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                                       if (rows.Length > 0)
                                       {
                                           // Duplicates are only collected here and removed after
                                           // the loop, because removing rows while enumerating
                                           // dtTemp.Rows is not allowed.
                                           dtRemove.Add(drTemp);

                                       }
                                   }

                                   if (dtRemove.Count > 0)
                                   {
                                       foreach (DataRow drRemove in dtRemove)
                                       {
                                           dtTemp.Rows.Remove(drRemove);

                                       }

                                   }
                                   // Commits the removals so the deleted rows are gone from the
                                   // table before Merge.
                                   dtTemp.AcceptChanges();
                               }

                               // Example: company A yields E1 and E2 and company B yields E2 and
                               // E3. B's E2 is dropped, so dtEmp ends with E1, E2 and E3, a count
                               // of 3.
                               if (dtTemp != null && dtTemp.Rows.Count > 0)
                                dtEmp.Merge(dtTemp);



                        }
                          

                    }





            }
            else
            {

                        // Any other case is a single query for the company code taken from the
                        // token.
                        bResult = adt.GetAllEmployee(ref DbConn, false,
                            this.item, ref dtEmp);
                        if (!bResult)
                        {
                            this.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            this.CloseDB();
                            return;
                        }
            }
                   
                if (dtEmp != null && dtEmp.Rows.Count > 0)
                {
                    lblEmpCount.Text = dtEmp.Rows.Count.ToString();
                }
                else
                {
                    lblEmpCount.Text = "0";
                }

                this.CloseDB();

            
            
        }

        /// <summary>
        /// Re-runs the full loadAll, tax-line check included, and resets the session keys again.
        /// </summary>
        protected void btnShowEmpCount_Click(object sender, EventArgs e)
        {
            loadAll(); 
        }

        /// <summary>
        /// Refreshes the header labels, then counts with a single GetAllEmployee call for the
        /// token's company code. There is no tax-line check and no per-company merge.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            // Non-null only when Page_Load loaded the token earlier in this request.
            if (ePayrollToken != null)
            { 
                ePayrollToken = Session["PayrollToken"] as PayrollToken;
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

            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;

            CommonAdapter adt = new CommonAdapter();
            DataTable dtTemp = new DataTable();
            OpenDB();
             Boolean ok = adt.GetAllEmployee(ref DbConn, false,
                  this.item, ref dtTemp);

            this.CloseDB();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                lblEmpCount.Text = dtTemp.Rows.Count.ToString();
            }
            else
            {
                lblEmpCount.Text = "0";
            }
        }

        /// <summary>
        /// Runs after the selection dialog closes. It restores the menu list for the current mode,
        /// then recounts employees using the same per-company merge as loadAll, without the
        /// tax-line check.
        /// </summary>
        protected void btnCloseSelection_Click(object sender, EventArgs e)
        {
            this.liMco.Visible = false;
            this.liNormal.Visible = false;
            // With no assessment year in session, both menu lists stay hidden and nothing is
            // counted.
            if (Session["assessment_year"] == null || Session["assessment_year"].ToString() == "")
                return;

            if (ePayrollToken != null)
            {
                ePayrollToken = Session["PayrollToken"] as PayrollToken;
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
            if (PayrollSession.IsMcoVersion == "1")
            {
                this.liMco.Visible = true; 
                // In MCO mode an empty company label means nothing was selected, so counting
                // stops.
                if (lblCompany.Text == string.Empty)
                    return;
            }
            else
            {
                this.liNormal.Visible = true;
                this.lblRcb.Visible = false;
                this.lblRcbNo.Visible = false;
            }
           
                // ePayrollToken is null when no payroll token is in session, for example when
                // Page_Load returned before loading it; then there is nothing to count.
                if (ePayrollToken == null)
                    return;
                lblCompany.Text = ePayrollToken.SCompanyCode;

                item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;
                CommonAdapter adt = new CommonAdapter();
                bool ok = false;
                DataTable dtEmp = new DataTable();
                OpenDB();

                // The MCO "ALL" case needs a registration number to look up its companies; without
                // one the handler returns.
                if (this.item.IsMcoVersion && this.item.sCompanyCode == "ALL")
                {
                     if (PayrollSession.CompanyRegistrationNumber == string.Empty)
                        return ;



                     DataTable UEN = new DataTable();
                     bool okV = adt.LoadCompanyByUEN(ref  DbConn, false, ref  UEN, PayrollSession.CompanyRegistrationNumber);

                     if (!okV)
                     {
                         this.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                         this.CloseDB();
                         return;
                     }
                    
                        if (UEN!=null &&UEN.Rows.Count>0)
                        {
                            for (int i = 0; i < UEN.Rows.Count; i++)
                            {
                                // A fresh duplicate list per company, so rows from the previous
                                // company are never removed from this one.
                                List<DataRow> dtRemove = new List<DataRow>();
                                 DataTable dtTemp = new DataTable();
                                 this.item.sCompanyCode = UEN.Rows[i]["CODE"].ToString().Trim();
                                  bool ok1 = adt.GetAllEmployee(ref DbConn, false,
                                      this.item, ref dtTemp);
                                if (!ok1)
                                {
                                    this.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                                    this.CloseDB();
                                    return;
                                }
                                if (dtEmp== null || dtEmp.Columns.Count==0)
                                {
                                    dtEmp = dtTemp.Clone();
                                }

                                   if (dtTemp != null && dtTemp.Rows.Count > 0)
                                   {
 
                                       foreach (DataRow drTemp in dtTemp.Rows)
                                       {
                                           DataRow[] rows = dtEmp.Select("EMP_NO='" + drTemp["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                                           if (rows.Length > 0)
                                           {
                                               dtRemove.Add(drTemp);
                                             
                                           }
                                       }

                                       if (dtRemove.Count > 0)
                                       {
                                           foreach (DataRow drRemove in dtRemove)
                                           {
                                               dtTemp.Rows.Remove(drRemove);
    
                                           }

                                       }
                                       dtTemp.AcceptChanges();
                                   }

                                   if (dtTemp != null && dtTemp.Rows.Count > 0)
                                       dtEmp.Merge(dtTemp);
                              

                            }


                        }


                

                }
                else
                {
                     ok = adt.GetAllEmployee(ref DbConn, false,
                         this.item, ref dtEmp);
                  
                    

                    if (!ok)
                    {
                        this.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        this.CloseDB();
                        return;
                    }
                }

                if (dtEmp != null && dtEmp.Rows.Count > 0)
                {
                    lblEmpCount.Text = dtEmp.Rows.Count.ToString();
                }
                else
                {
                    lblEmpCount.Text = "0";
                }
                // Non-MCO with a specific company re-checks the IR8A parameters, since the
                // selection may have changed company.
                if (item.IsMcoVersion == false)
                {
                    if (ePayrollToken.SCompanyCode != "ALL" && ePayrollToken.SCompanyCode != "")
                    {
                        ok = adt.CheckIR8AParam(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year, ref bIsInsert);
                        this.CloseDB();

                        if (!ok)
                        {
                            this.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            this.CloseDB();

                            return;
                        }

                        if (bIsInsert)
                        {
                            // If parameters were just inserted, reloading the same URL lets
                            // Page_Load show the prompt to complete the IRAS setting.
                            // Response.Redirect(string) ends the response, so the period warning
                            // below is not reached on this path.
                            Response.Redirect(Request.RawUrl);
                        }

                    }
                }

                this.CloseDB();
            

            // Shown when the success_year_off_assessment key is "T", using the period stored under
            // Session["PERIOD"].
            if (Session["success_year_off_assessment"] != null && Session["success_year_off_assessment"].ToString() == "T")
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Warning, "Note: Period will automatically change to " +
                    Session["PERIOD"].ToString() + ".", 420, false);
            }
        }

    }
}
