/*
 * Maps each nationality code to an IRAS country code and saves the mappings with an audit trail.
 * Page_Load runs on every request: it checks that a company or registration number is chosen, then
 * fills the shared item object from the login and payroll tokens. That object feeds the audit
 * user, period and cycle in btnSave_Click, which ASP.NET raises after Load. GetData binds two
 * grids: a lookup list of IRAS codes whose rows call a client-side GetValue when clicked, and the
 * editable mapping grid. The mapping table is kept in session as the audit before-image. Saving
 * upserts each row into IR8ACODE inside one transaction, then commits and reloads.
 */
using Lorrerex.WebUtil;
using System.Collections.Generic;
using System;
using System.Data;
using AjaxControlToolkit;
using Lorrerex.eSolution.ePayroll.Adapters;
using DataMap = System.Collections.Generic.Dictionary<string, object>;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class CountryCodeSetup : IrasBasePage
    {
        #region variable
        /// <summary>
        /// Request-scoped parameter object, rebuilt on each request by Page_Load and read by
        /// btnSave_Click for audit identity.
        /// </summary>
        CommonClass item = new CommonClass();
        private string sPeriod = string.Empty;
        IRASAdapter irasAdapter;
        private LoginToken loginToken;
        private PayrollToken ePayrollToken;
        string Year = string.Empty;
        int iCalendarYear = 0;
        bool bResult = false;
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            Session["success_year_off_assessment"] = null;

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;

            EMSGlobal dal_ems = new EMSGlobal();
            // A missing payroll token gives an empty company code, which passes the "ALL" checks
            // below.
            item.sCompanyCode = ePayrollToken != null ? ePayrollToken.SCompanyCode.ToString().Trim() : string.Empty;

            if (PayrollSession.IsMcoVersion == "1")
            {
                // In the MCO version, years before 2017 need a single company, while later years
                // need a company registration number instead.
                if (Convert.ToInt32(LoginSession.Year) < 2017)
                {
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Please select the company");
                        return;
                    }
                }
                else
                {
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                    if (PayrollSession.CompanyRegistrationNumber == string.Empty)
                    {
                        // With no registration number, a dialog hosting IRAS_UENSetup.aspx is
                        // opened and the rest of loading is skipped, so no grid is bound.
                        this.JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, eSolution.ePayroll.Core.EPayrollBasePage.JQueryUIEffectShow.drop, eSolution.ePayroll.Core.EPayrollBasePage.JQueryUIEffectHide.drop, "IRAS_UENSetup.aspx");
                        return;
                    }
                }
            }
            else
            {
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Please select the company");
                    return;
                }
            }

            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is one after the login year; for example, login year 2020 gives
                // 2021.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                // Period strings are year plus month. Year "2020" gives from/to "202001"/"202012",
                // and the previous year gives "201901"/"201912".
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }
            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    // When the payroll token has no user ID, the employee number is used instead,
                    // so the audit always has an identity.
                    item.sUserID = item.sEmpNo;
                }
                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;

                // Only "SINGAPORE" sets a country code; any other country leaves sCountryCode as
                // it was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }
            item.sUquery = dal_ems.EmsGlobalQuery();

            if (!IsPostBack)
            {
                Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
                iCalendarYear = CommonAdapter.CalendarDays(Year);
                this.OpenDB();
                GetData();
                this.CloseDB();
            }
            // Focus goes to the popup search box on every load.
            AjaxControlToolkit.Utility.SetFocusOnLoad(id_search);
        }

        /// <summary>
        /// Returns false at the first failed read, leaving any grid after that point unbound. The
        /// caller must have opened DbConn.
        /// </summary>
        protected bool GetData()
        {
            irasAdapter = new IRASAdapter();
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.DataTable dtIrasNalCode = new DataTable();

            bResult = irasAdapter.GetIRASNalCode(ref DbConn, ref dtIrasNalCode);
            if (!bResult)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return false;
            }
            // The IRAS code list feeds the popup lookup grid, whose rows are made clickable in
            // gvIRasCountryCode_RowDataBound.
            gvIRasCountryCode.DataSource = dtIrasNalCode;
            gvIRasCountryCode.DataBind();

            bResult = irasAdapter.GetCountryCode(ref DbConn, ref dt);
            if (!bResult)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return false;
            }

            gvCountryCode.DataSource = dt;
            gvCountryCode.DataBind();

            // Only the mapping table is stored, and it is indexed by grid row in btnSave_Click for
            // the update audit.
            Session["old_object"] = dt;
            return true;
        }

        protected void gvIRasCountryCode_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                System.Web.UI.WebControls.Label lblIrasCode = (System.Web.UI.WebControls.Label)e.Row.Cells[3].FindControl("lblIrasCode");
                System.Web.UI.WebControls.Label lblClCode = (System.Web.UI.WebControls.Label)e.Row.Cells[2].FindControl("lblClCode");
                // Cell 0 is plain bound text, while cells 2 and 3 hold template labels. All three
                // values are passed to GetValue.
                string cd = e.Row.Cells[0].Text;
                // The row values are encoded as JavaScript string content before they are written
                // into the click handler.
                e.Row.Attributes.Add("OnClick", "GetValue('" + System.Web.HttpUtility.JavaScriptStringEncode(lblIrasCode.Text.Trim()) + "', " + "'" + System.Web.HttpUtility.JavaScriptStringEncode(cd) + "', '" + System.Web.HttpUtility.JavaScriptStringEncode(lblClCode.Text.Trim()) + "')");
                // The row is highlighted on hover and the highlight is cleared on mouse out, to
                // show that it can be clicked.
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            string strSQL = string.Empty;
            bool bAdding = false;
            EMSGlobal ems_gb = new EMSGlobal();
            DataTable dtTemp = new DataTable();
            CommonAdapter comAdp = new CommonAdapter();
            AuditAdapter aAdp = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, item.sEmpNo);
            System.Data.DataTable sData = (Session["old_object"] != null ? (DataTable)Session["old_object"] : null);
            this.OpenDB();
            // All inserts and updates in the loop share one transaction, so any failure rolls back
            // every row written by this save.
            DbConn.TransBegin();
            for (int i = 0; i < gvCountryCode.Rows.Count; i++)
            {
                System.Web.UI.WebControls.Label lblNalCode = (System.Web.UI.WebControls.Label)gvCountryCode.Rows[i].FindControl("lblNalCode");
                System.Web.UI.WebControls.Label lblDesc = (System.Web.UI.WebControls.Label)gvCountryCode.Rows[i].FindControl("lblDesc");
                System.Web.UI.WebControls.TextBox txIrasCode = (System.Web.UI.WebControls.TextBox)gvCountryCode.Rows[i].FindControl("txIrasCode");
                System.Web.UI.WebControls.HiddenField txDesc = (System.Web.UI.WebControls.HiddenField)gvCountryCode.Rows[i].FindControl("txDesc");
                System.Web.UI.WebControls.Label lblNatCode = (System.Web.UI.WebControls.Label)gvCountryCode.Rows[i].FindControl("lblNatCode");
                System.Web.UI.WebControls.HiddenField txNatCode = (System.Web.UI.WebControls.HiddenField)gvCountryCode.Rows[i].FindControl("txNatCode");

                DataMap keyValuePair = new DataMap();
                DataMap keyValuePair2 = new DataMap();

                keyValuePair.Add("IRASCODE", txIrasCode.Text.Trim());
                // A non-blank hidden field takes priority over the label, so a value picked in the
                // page replaces the one originally bound.
                keyValuePair.Add("CODE", string.IsNullOrWhiteSpace(txNatCode.Value) ? lblNatCode.Text.Trim() : txNatCode.Value.Trim());
                keyValuePair.Add("DESC", string.IsNullOrWhiteSpace(txDesc.Value) ? lblDesc.Text.Trim() : txDesc.Value.Trim());
                // CheckHasRecord looks up NATIONAL_CODE in IR8ACODE and sets bAdding. When it
                // stays false the row is inserted; otherwise the existing row is updated.
                ems_gb.CheckHasRecord(ref this.DbConn, true, ref bAdding, "IR8ACODE", "NATIONAL_CODE", lblNalCode.Text.Trim());

                if (!bAdding)
                {
                    // On insert, NATIONAL_CODE is added to the value map itself, because it is the
                    // key of the new row.
                    keyValuePair.Add("NATIONAL_CODE", lblNalCode.Text.Trim());
                    bResult = comAdp.InsertTable(ref this.DbConn, true, "IR8ACODE", keyValuePair, "", "", "", "");

                    if (!bResult)
                    {
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        this.DbConn.TransRollback();
                        this.CloseDB();
                        return;
                    }
                    else
                    {
                        //audit
                        DataMap auditParam2 = GetAuditParameter(keyValuePair, new string[] { "DESC", "NATIONAL_CODE" }, null);

                        Lorrerex.eSolution.ePayroll.BO.Audit auditTrail = new Lorrerex.eSolution.ePayroll.BO.Audit();
                        auditTrail.Description = "Nationality : " + lblNalCode.Text.Trim() + " - " + "YEAR : " + item.sYear;
                        auditTrail.Operation = "INSERT";
                        auditTrail.Otherdesciption = "Insert Country Code Mapping";
                        auditTrail.TableName = "IR8ACODE";

                        this.InsertAuditTrail(auditParam2, auditTrail, aAdp, null);
                    }
                }
                else
                {
                    // On update, NATIONAL_CODE goes only into the where map, so the key itself is
                    // never changed.
                    keyValuePair2.Add("NATIONAL_CODE", lblNalCode.Text.Trim());

                    bResult = comAdp.UpdateTable(ref this.DbConn, true, "IR8ACODE", keyValuePair, keyValuePair2, "", "", "", "");

                    if (!bResult)
                    {
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        this.DbConn.TransRollback();
                        this.CloseDB();
                        return;
                    }
                    else
                    {
                        //audit
                        Lorrerex.eSolution.ePayroll.BO.Audit auditTrail2 = new Lorrerex.eSolution.ePayroll.BO.Audit();
                        auditTrail2.Description = "Nationality : " + lblNalCode.Text.Trim() + " - " + "YEAR : " + item.sYear;
                        auditTrail2.Operation = "UPDATE";
                        auditTrail2.Otherdesciption = "Update Country Code Mapping";
                        auditTrail2.TableName = "IR8ACODE";

                        // The update audit compares the new values against the session snapshot
                        // row at the same index as the grid row.
                        this.InsertAuditTrail(keyValuePair, auditTrail2, aAdp, sData.Rows[i]);

                    }
                }
            }
            this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Update);
            // The commit happens only after every row has succeeded. Each failure path above rolls
            // back and returns before reaching this point.
            this.DbConn.TransCommit();
             // GetData reloads both grids and refreshes the session snapshot over the still-open
             // connection, before it is closed.
             GetData();

            this.CloseDB();
        }
    }
}
