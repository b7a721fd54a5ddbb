/*
 * Lets a user pair each local national code with an IRAS code and save the pairs into table
 * IR8ACODE. Page_Load copies the session tokens into the shared CommonClass item and stops early
 * if no single company is chosen or a registration number is missing. On the first request it
 * opens the connection and fills two grids through GetData. Rows of the IRAS grid are clickable
 * and pass their code to the client script GetValue. btnSave_Click saves every row of the country
 * grid inside one transaction and rolls it all back on the first failure.
 */
#region using Namespaces

using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;

using AjaxControlToolkit;
using Lorrerex.WebUtil;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.Adapters;

#endregion

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class CountryCodeSetup : Core.EPayrollBasePage
    {
        IRASAdapter irasAdapter;
        /// <summary>
        /// The CommonClass item holds the request's context: year, periods, user, company and
        /// country. Page_Load fills it before any other handler uses it.
        /// </summary>
        private CommonClass item = new CommonClass();
        LoginToken loginToken;
        EPayrollToken ePayrollToken;
        string sPeriod = string.Empty;
      
        String Year = string.Empty;
       
        int iCalendarYear;
        /// <summary>
        /// Both GetData and btnSave_Click store each adapter call's outcome here.
        /// </summary>
        Boolean bResult;

        protected void Page_Load(object sender, EventArgs e)
        {
            Session["success_year_off_assessment"] = null;
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            Adapters.EMSGlobal emsAdapter = new Adapters.EMSGlobal();

            // The company code comes from the session token when present; a missing EPayrollToken
            // leaves it empty.
            item.sCompanyCode = ePayrollToken != null ? (ePayrollToken.SCompanyCode).ToString().Trim() : string.Empty;
            // In the MCO version, years from 2017 onward need a company registration number.
            // Earlier years, like the non-MCO path, only reject the "ALL" company.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) >= 2017)
                {
                    item.sRCBNo = EPayrollSession.CompanyRegistrationNumber;

                    if (EPayrollSession.CompanyRegistrationNumber == string.Empty)
                    {
                        // Opens the registration-number setup page in a dialog and returns, so the
                        // grids are not loaded on this request.
                        JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true,
                                                                                         EPayrollBasePage.JQueryUIEffectShow.fade,
                                                                                         EPayrollBasePage.JQueryUIEffectHide.fade,
                                                                                         "IRAS_UENSetup.aspx");
                        return;
                    }
                }
                else
                {
                    // ToUpper makes the test case-insensitive, so "all" is also rejected.
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        MsgBox.MsgPrompt(Page, "Please select the company");
                        return;
                    }
                }

            }
            else
            {
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBox.MsgPrompt(Page, "Please select the company");
                    return;
                }    
            }


            // Without a LoginToken the year, period and employee fields of item stay unset.
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is the login year plus one, so a login year Y gives Y+1.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                
                
                // Periods are the year followed by a two-digit month, from month 01 to month 12.
                // The "Last" pair covers the same months of the previous year.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                // User Id for audit trail.
                item.sUserID = ePayrollToken.SUserId;
                // Falls back to the employee number for the audit trail. That number is set only
                // when a LoginToken was present above.
                if (String.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                // Replaces the trimmed company code set earlier with the token's raw value.
                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;
                // Only SINGAPORE is mapped, to "SGD". Any other country leaves sCountryCode as it
                // was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                       item.sCountryCode = "SGD";
                       break;
                    default:
                       break;  
                }
            }
            this.item.sUquery = emsAdapter.EmsGlobalQuery();
           
            // The grids are bound only on the first request. On postbacks btnSave_Click reads the
            // rows that the GridView restores itself.
            if (!IsPostBack)
            {
                 Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
                 iCalendarYear = CommonAdapter.CalendarDays(Year);

                OpenDB();
                // The return value is ignored, and CloseDB runs whether or not loading succeeded.
                GetData();
                CloseDB(); 
            }
            Utility.SetFocusOnLoad(id_search);

        }

        /// <summary>
        /// Needs an open DbConn. It loads the IRAS code list first, then the local country codes.
        /// If the first load fails, it shows DbConn.ErrMsg and returns false before the country
        /// grid is bound.
        /// </summary>
        protected Boolean GetData()
        {
           
            irasAdapter = new IRASAdapter();
            DataTable dtCountryCode = new DataTable();
            DataTable dtIrasCountryCode = new DataTable();

            bResult = irasAdapter.GetIRASNalCode(ref DbConn, ref dtIrasCountryCode);
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return false;
            }

            gvIRasCountryCode.DataSource = dtIrasCountryCode;
            gvIRasCountryCode.DataBind();

            bResult = irasAdapter.GetCountryCode(ref DbConn, ref dtCountryCode);
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return false;
            } 
            
            gvCountryCode.DataSource = dtCountryCode;
            gvCountryCode.DataBind();
          
            return true;
        }

        protected void gvIRasCountryCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The label is looked up inside the third cell of the row, not the whole row.
                Label lblIRasCode = (Label)e.Row.Cells[2].FindControl("lblIrasCode");
                // The trimmed IRAS code is placed inside single quotes as the argument of the
                // client-side GetValue call.
                e.Row.Attributes.Add("OnClick", "GetValue('" + lblIRasCode.Text.Trim() + "')");

                // Pointer cursor and highlight on hover. onmouseout clears the background again.
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
            }
        }

        /// <summary>
        /// For each row of gvCountryCode, it inserts an IR8ACODE record if the row's national code
        /// is not stored yet and updates it otherwise, all in one transaction.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            string sError = string.Empty;

            bool bRecordFound = false;

            Adapters.EMSGlobal emsAdapter = new Adapters.EMSGlobal();
            DataTable dtSalaryAllow = new DataTable();

            CommonAdapter adp = new CommonAdapter();

            OpenDB();
            // The transaction starts before the loop so that all rows are committed or discarded
            // together.
            DbConn.TransBegin();

            #region loop gd
            for (int iRow = 0; iRow < gvCountryCode.Rows.Count; iRow++)
            {
                Label lblNALCode = (Label)gvCountryCode.Rows[iRow].FindControl("lblNalCode");
                Label lblDescription = (Label)gvCountryCode.Rows[iRow].FindControl("lblDesc");
                TextBox txnalcode = (TextBox)gvCountryCode.Rows[iRow].FindControl("txIrasCode");
                // New dictionaries are made for each row, because Dictionary.Add throws if a key
                // such as CODE is added twice.
                Dictionary<string, object> itemrecord = new Dictionary<string, object>();
                Dictionary<string, object> itemwhere = new Dictionary<string, object>();

                // CODE comes from the editable text box and DESC from the read-only label. The
                // national code is the row key.
                itemrecord.Add("CODE", txnalcode.Text.Trim());
                itemrecord.Add("DESC", lblDescription.Text.Trim());
                       
                // Its return value is not checked. Only bRecordFound decides between insert and
                // update.
                emsAdapter.CheckHasRecord(ref DbConn,
                                            true,
                                            ref bRecordFound,
                                            "IR8ACODE",
                                            "NATIONAL_CODE",
                                            lblNALCode.Text.Trim());

                if (!bRecordFound)
                {
                        // On insert the national code becomes a column of the new record. On
                        // update it is used only in the WHERE dictionary.
                        itemrecord.Add("NATIONAL_CODE", lblNALCode.Text.Trim());

                        bResult = adp.InsertTable(ref DbConn, true, "IR8ACODE", itemrecord);
                        if (!bResult)
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            // Rolling back here also discards any rows already written earlier in
                            // this loop.
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                }
                else
                {
                        itemwhere.Add("NATIONAL_CODE", lblNALCode.Text.Trim());

                        bResult = adp.UpdateTable(ref DbConn, true, "IR8ACODE", itemrecord, itemwhere);
                        if (!bResult)
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                }
            }
            #endregion
                // Reached only when every row was saved. The success message is shown, then the
                // transaction is committed and the connection closed.
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                DbConn.TransCommit();
                CloseDB();
        }
    }
}
