/*
 * Shows the table that maps employee address countries to IRAS country codes, lets the user edit
 * the IRAS code of each row, and saves every row back in one transaction with an audit entry per
 * row. Page_Load first checks that a single company is chosen (or, for MCO versions from 2017 on,
 * a company registration number), then fills a shared CommonClass with year, period and user
 * context. On the first request GetData binds both grids and keeps a copy of the mapping table in
 * session. btnSave_Click later compares each saved row against that copy for auditing and then
 * rebinds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class AddressCountryCodeMapping : IrasBasePage
    {
        IRASAdapter irasAdapter;
        LoginToken loginToken;
        PayrollToken ePayrollToken;
        /// <summary>
        /// Carries the company, year, period and user context that Page_Load fills on every request
        /// and that btnSave_Click passes to the audit adapter. ASP.NET creates a new page instance
        /// per request, so these fields start empty each time until Page_Load runs.
        /// </summary>
        Adapters.CommonClass item = new Adapters.CommonClass();
        string sPeriod = string.Empty;
        string Year = string.Empty;
        int iCalendarYear = 0;
        bool bResult = false;
        protected void Page_Load(object sender, EventArgs e)
        {
            Session["success_year_off_assessment"] = null;
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;
            EMSGlobal objGet = new EMSGlobal();
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            // In the MCO version, login years before 2017 need a single company, while 2017 and
            // later need a company registration number. An empty number opens the UEN setup page
            // in a dialog and stops loading.
            if (PayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) < 2017)
                {
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Please select the company");
                        return;
                    }
                }
                else
                {
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                    if (PayrollSession.CompanyRegistrationNumber == string.Empty)
                    {
                        JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.blind, "IRAS_UENSetup.aspx");
                        return;
                    }
                }
            }

            else
            {
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Please select the company");
                    return;
                }
            }

            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // Derives the context from the login year. For year 2023 the IRAS year is 2024,
                // the periods run "202301" to "202312", the previous year's periods run "202201"
                // to "202212", and the dates are built from 1 January and 31 December.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = ((Convert.ToInt16(item.sYear) - 1).ToString() + "01");
                item.sToLastPeriod = ((Convert.ToInt16(item.sYear) - 1).ToString() + "12");
            }
            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // Falls back to the employee number when the payroll token carries no user ID, so
                // audit entries are attributed to the employee number instead.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;
                // Only "SINGAPORE" sets a country code ("SGD"); any other country leaves
                // sCountryCode unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }
            item.sUquery = objGet.EmsGlobalQuery();
            // Grids are bound only on the first request. On postbacks their rows and typed values
            // come back from view state, which btnSave_Click reads.
            if (!IsPostBack)
            {
                Year = ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Year;
                iCalendarYear = CommonAdapter.CalendarDays(Year);
                OpenDB();
                GetData();
                CloseDB();
            }
            AjaxControlToolkit.Utility.SetFocusOnLoad(id_search);
        }

        /// <summary>
        /// Shows an error and returns false if either table fails to load. A missing
        /// IRAS_ADDRESS_COUNTRY table gets its own message, detected from the database error text.
        /// The IRAS code grid is not bound when the mapping table fails.
        /// </summary>
        protected bool GetData()
        {
            irasAdapter = new IRASAdapter();
            DataTable dt = new DataTable();
            DataTable irasCountryCodeTable = new DataTable();
            bResult = irasAdapter.GetIrasAddressCountryMapping(ref DbConn, ref dt);
            if (!bResult)
            {
                if (DbConn.ErrMsg.Contains("Invalid object name 'IRAS_ADDRESS_COUNTRY'"))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Missing Table - IRAS_ADDRESS_COUNTRY.<br/><br/> Please contact support team for assistance.");
                    return false;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return false;
                }
            }
            else
            {
                gvAddressCountry.DataSource = dt;
                gvAddressCountry.DataBind();
                // Keeps the loaded rows so btnSave_Click can pass the pre-edit row at the same
                // index to the audit trail. This matches because the grid rows are bound from this
                // same table in the same order.
                Session["old_object"] = dt;
            }
            bResult = irasAdapter.GetIrasCountry(ref DbConn, ref irasCountryCodeTable);
            if (!bResult)
            {

                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }
            else
            {
                gvIRasCountryCode.DataSource = irasCountryCodeTable;
                gvIRasCountryCode.DataBind();
            }
            return true;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool bDbOpen = false;
            bool bTransOpen = false;
            try
            {
                CommonAdapter comAdapter = new CommonAdapter();
                AuditAdapter audAdapter = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, item.sEmpNo);
                DataTable oldDt = Session["old_object"] != null ? (DataTable)Session["old_object"] : null;
                OpenDB();
                bDbOpen = true;
                DbConn.TransBegin();
                bTransOpen = true;
                // Updates each grid row by its data key ID, writing the label's address country
                // and the trimmed textbox IRAS code. The first failing update rolls back all
                // earlier rows in this transaction and ends the save.
                for (int i = 0; i < gvAddressCountry.Rows.Count; i++)
                {
                    int id = Convert.ToInt32(gvAddressCountry.DataKeys[i].Value.ToString());
                    Label empAddrCountry = (Label)gvAddressCountry.Rows[i].FindControl("lblEmpAddrCountry");
                    TextBox irasCountry = (TextBox)gvAddressCountry.Rows[i].FindControl("txIrasCode");
                    Dictionary<string, object> dicParam = new Dictionary<string, object>();
                    Dictionary<string, object> condiParam = new Dictionary<string, object>();
                    dicParam.Add("EmpAddressCountry", empAddrCountry.Text.Trim());
                    dicParam.Add("IrasCountry", irasCountry.Text.Trim());
                    condiParam.Add("ID", id.ToString());

                    bResult = comAdapter.UpdateTable(ref DbConn, true, "IRAS_ADDRESS_COUNTRY", dicParam, condiParam, "", "", "", "");
                    if (!bResult)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                    else
                    {
                        Audit auditTrail = new Audit();
                        auditTrail.Description = "Address Country : " + empAddrCountry.Text.Trim() + " - YEAR : " + item.sYear;
                        auditTrail.Operation = "UPDATE";
                        auditTrail.Otherdesciption = "Update Address Mapping";
                        auditTrail.TableName = "IRAS_ADDRESS_COUNTRY";
                        // Passes the new values together with the snapshot row at the same index
                        // i, so old and new values belong to the same mapping.
                        InsertAuditTrail(dicParam, auditTrail, audAdapter, oldDt.Rows[i]);
                    }
                }
                MsgBoxPayroll(Page, MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);
                // After commit, GetData rebinds both grids and replaces the session snapshot, so a
                // later save audits against the values just stored.
                DbConn.TransCommit();
                bTransOpen = false;
                GetData();
                CloseDB();

            }
            catch (Exception ex)
            {
                // The flags record how far the save got, so the catch only rolls back an open
                // transaction and closes an opened connection.
                if (bTransOpen)
                    DbConn.TransRollback();
                if (bDbOpen)
                    CloseDB();
                if ((ex.Message) != null)
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message.ToString());
            }
        }

        /// <summary>
        /// Makes each IRAS country row clickable: a click calls the client-side GetValue with the
        /// first cell's text, and hovering highlights the row and shows a pointer cursor.
        /// </summary>
        protected void gvIRasCountryCode_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string irasCountryId = e.Row.Cells[0].Text.ToString().Trim();
                e.Row.Attributes.Add("OnClick", "GetValue('" + irasCountryId + "')");
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";


            }
        }
    }
}
