/*
 * Code-behind for a page that lists, generates, edits and deletes per-employee MOSQ and MENDAKI
 * contribution amounts, stored in the CONTR_FUND table, for the logged-in payroll year. Page_Load
 * rebuilds the shared item field from session through GetParameterAll on every request, and the
 * handlers and GetAllData read that field, so they depend on Page_Load having run and produced a
 * non-null result. GetAllData binds gvTDetail and stores the bound table in Session["old_object"],
 * which btnSave_Click later reads by row index as the audit's old values. Each write adds an audit
 * trail entry per affected row. Generate and save run inside a database transaction; delete does
 * not.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Data;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration.Assemblies;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;
using System.Web.Services;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_MOSQSetup : IrasBasePage
    {
        /// <summary>
        /// Parameter bag shared by every handler in the request; Page_Load replaces it with
        /// GetParameterAll's result, which is null when the user was sent to a dialog or redirect.
        /// </summary>
        private CommonClass item = new CommonClass();
        /// <summary>
        /// Returns the session employee number, or an empty string when it is missing or empty.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Company picked earlier in the dropdown, saved by
        /// ddlCompanyCodeByRcbNo_SelectedIndexChanged; an empty string means nothing was saved.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                        return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return string.Empty;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request, postbacks included, before any early return.
            Session["success_year_off_assessment"] = null;
            item = GetParameterAll();
            // A null result means GetParameterAll has already shown a dialog or redirect, so
            // nothing is bound.
            if (item == null)
                return;
            // This runs on postbacks too, so the company selector stays hidden for non-MCO
            // sessions even after view state restores it.
            if (Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.IsMcoVersion != "1")
            {
                lblCompanyCode.Visible = false;
                ddlCompanyCodeByRcbNo.Visible = false;
            }
            if (!IsPostBack)
            {
                OpenDB();
                // The company dropdown is needed only when an MCO session covers "ALL" companies;
                // in every other case GetAllData uses the session company directly.
                if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                {
                    BindCompany();
                }
                else
                {
                    lblCompanyCode.Visible = false;
                    ddlCompanyCodeByRcbNo.Visible = false;
                }
                GetAllData();
                CloseDB();
            }
            // Registered on every request, not just the first load.
            JqueryConfirmDialog(85);
        }

        #region REGION BIND DATA

        /// <summary>
        /// Builds the request's parameter set from session values, or returns null after showing a
        /// dialog or redirect when the company context cannot be used.
        /// </summary>
        protected CommonClass GetParameterAll()
        {
            CommonClass item = new Lorrerex.eSolution.ePayroll.Adapters.CommonClass();
            EMSGlobal emsglobal = new EMSGlobal();
            item.IsMcoVersion = (PayrollSession.IsMcoVersion == "1") ? true : false;
            item.sCompanyCode = PayrollSession.sCompanyCode;
            item.sProfileCode = PayrollSession.sCompanyProfileCode;

            if (Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.IsMcoVersion == "1")
            {
                // From 2017 on, MCO sessions key companies by registration number; without one,
                // the user is sent to the UEN setup dialog and nothing loads.
                if (Convert.ToInt32(LoginSession.Year) >= 2017)
                {
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                    if (PayrollSession.CompanyRegistrationNumber == string.Empty)
                    {
                        JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true,
                                                 JQueryUIEffectShow.blind, JQueryUIEffectHide.blind, "IRAS_UENSetup.aspx");
                        return null;
                    }
                }
                else
                {
                    // Before 2017, and for non-MCO sessions, a concrete company is required, so
                    // "ALL" triggers a prompt and a redirect to company selection.
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        MsgBox.PromptAndRedirectToParent(Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                        return null;
                    }
                    else
                    {
                        item.sCompanyCode = PayrollSession.sCompanyCode;
                    }
                }
            }
            else
            {
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBox.PromptAndRedirectToParent(Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                    return null;
                }
                else
                {
                    item.sCompanyCode = PayrollSession.sCompanyCode;
                }
            }

            // Period fields are filled only when a login token exists; otherwise they stay at the
            // CommonClass defaults.
            if (Session["LoginToken"] != null)
            {
                item.sYear = LoginSession.Year;
                // The IRAS year is the one after the income year, e.g. 2023 gives 2024.
                item.iIrasYear = Convert.ToInt16(LoginSession.Year) + 1;
                item.sEmpNo = LoginSession.EmpNo;
                item.sCycle = LoginSession.Cycle;
                item.sPeriod = LoginSession.Period;
                // The year is turned into calendar-year bounds and period codes: for 2023 that is
                // 01/01/2023 to 31/12/2023, periods 202301 to 202312, and the previous year 202201
                // to 202212.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            if (Session["PayrollToken"] != null)
            {
                item.sXquery = Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.XQuery;
                item.sUserID = PayrollSession.sUserId;
                // Falls back to the login employee number when the payroll session has no user id.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }

                item.sCountryName = PayrollSession.Country;
                // Only "SINGAPORE" sets a country code; any other country leaves sCountryCode
                // unset.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }
            item.sUquery = emsglobal.EmsGlobalQuery();

            return item;
        }

        /// <summary>
        /// Fills the company dropdown with the companies that share the session registration
        /// number, then sets item.sCompanyCode to the selected value.
        /// </summary>
        protected void BindCompany()
        {
            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {
                DataTable dtb = new DataTable();
                CommonAdapter adp = new CommonAdapter();

                // On a load failure the error is shown and the connection is closed before
                // returning.
                if (adp.LoadCompanyByUEN(ref DbConn, false, ref dtb, PayrollSession.CompanyRegistrationNumber) == false)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                if (dtb.Rows.Count > 0)
                {
                    DataColumn dcol;
                    // Computed display column, e.g. a row with code C01 and name Alpha shows as
                    // "Alpha [C01]"; it assumes the first column is the code and the second the
                    // name.
                    dcol = dtb.Columns.Add("DESC_CODE");
                    dcol.Expression = dtb.Columns[1].ColumnName + "+' ['+" + dtb.Columns[0].ColumnName + "+']'";
                    // The sort is set on DefaultView, which the dropdown binds through, so
                    // companies are listed by name.
                    dtb.DefaultView.Sort = dtb.Columns[1].ColumnName + " ASC";
                }
                ddlCompanyCodeByRcbNo.DataSource = dtb;
                ddlCompanyCodeByRcbNo.DataBind();

                // A saved selection wins when it is still in the list; otherwise the first company
                // is used.
                if (SESSION_SelectedCompanyCode != string.Empty)
                {
                    if (ddlCompanyCodeByRcbNo.Items.FindByValue(SESSION_SelectedCompanyCode) != null)
                    {
                        ddlCompanyCodeByRcbNo.SelectedValue = SESSION_SelectedCompanyCode;
                    }
                    else
                    {
                        ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                    }
                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;

                }
                else
                {
                    // Tries the current item code first, falling back to the first entry.
                    if (ddlCompanyCodeByRcbNo.Items.FindByValue(item.sCompanyCode) != null)
                        ddlCompanyCodeByRcbNo.SelectedValue = item.sCompanyCode;
                    else
                        ddlCompanyCodeByRcbNo.SelectedIndex = 0;

                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                }
            }

        }

        /// <summary>
        /// Loads the year's contribution rows for the chosen company into gvTDetail and keeps a
        /// copy as the audit snapshot.
        /// </summary>
        protected void GetAllData()
        {
            // The dropdown value is used only for an MCO session whose company is "ALL"; otherwise
            // the session company always applies.
            if (item.IsMcoVersion && PayrollSession.sCompanyCode == "ALL")
                item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            else
                item.sCompanyCode = PayrollSession.sCompanyCode;

            DataTable dtb = new DataTable();
            DataTable dtb2 = new DataTable();
            CommonAdapter adp = new CommonAdapter();
            IRAS_REPORT db = new IRAS_REPORT();
            string sListEmpNo_AND = string.Empty;
            string sListEmpNo_SP = string.Empty;

            item.sPARAM = "O";
            bool bRet = adp.GetAllEmployee(ref DbConn, false, item, ref dtb);
            if (dtb != null && dtb.Rows.Count > 0)
            {
                // Builds two lists of employee numbers, e.g. E1 and E2 give "E1,E2" and "E1','E2";
                // the trims remove the trailing "," (1 char) and "','" (3 chars).
                for (int dr = 0; dr < dtb.Rows.Count; dr++)
                {
                    sListEmpNo_AND = sListEmpNo_AND + dtb.Rows[dr]["EMP_NO"].ToString().Trim() + ",";
                    sListEmpNo_SP = sListEmpNo_SP + dtb.Rows[dr]["EMP_NO"].ToString().Trim() + "','";
                }
                if (sListEmpNo_AND != string.Empty)
                    sListEmpNo_AND = sListEmpNo_AND.Substring(0, sListEmpNo_AND.Length - 1);
                if (sListEmpNo_SP != string.Empty)
                    sListEmpNo_SP = sListEmpNo_SP.Substring(0, sListEmpNo_SP.Length - 3);
            }
            // The quoted form goes to sEmployeeList and sEmp2, and the plain comma form goes to
            // sEmpAll_SP.
            item.sEmployeeList = sListEmpNo_SP;
            item.sEmp2 = sListEmpNo_SP;
            item.sEmpAll_SP = sListEmpNo_AND;

            if (db.GetAllContributeFund(ref DbConn, ref dtb2, false, item) == false)
            {
                throw new Exception(DbConn.ErrMsg);
            }
            gvTDetail.DataSource = dtb2;
            gvTDetail.DataBind();

            // btnSave_Click pairs grid row i with row i of this table, so the snapshot must be
            // refreshed whenever the grid is rebound.
            Session["old_object"] = dtb2;
        }

        #endregion

        #region BUTTON CLICK EVENT

        /// <summary>
        /// Generates MOSQ rows for the year's employees, leaving out those that already have a MOSQ
        /// row for the login year, and audits each generated row in one transaction.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            DataTable dtb = new DataTable();
            DataTable dtbDB = new DataTable();
            CommonAdapter adp = new CommonAdapter();
            AuditAdapter adp_Audit = new Lorrerex.eSolution.ePayroll.Adapters.AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, "");
            IRAS_REPORT db = new IRAS_REPORT();
            string sListEmpNo_AND = string.Empty;
            string sListEmpNo_SP = string.Empty;


            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            item.sPARAM = "O";
            OpenDB();
            bool bRet = adp.GetAllEmployee(ref DbConn, false, item, ref dtb);
            if (bRet == false)
            {
                throw new Exception(DbConn.ErrMsg);
            }

            DataTable dtContrFund = new DataTable();
            // Existing contribution rows are keyed on EMP_NO, YEAR and CATEGORY so each employee
            // can be looked up with Rows.Find.
            if (db.GetAllContributeFundOverwriteTrue(ref DbConn, false, ref dtContrFund, item) == false)
            {
                throw new Exception(DbConn.ErrMsg);
            }
            if (dtContrFund != null && dtContrFund.Rows.Count > 0)
            {
                dtContrFund.PrimaryKey = new DataColumn[]
                {
                    dtContrFund.Columns["EMP_NO"],
                    dtContrFund.Columns["YEAR"],
                    dtContrFund.Columns["CATEGORY"]
                };
            }


            if (dtb != null && dtb.Rows.Count > 0)
            {
                for (int dr = 0; dr < dtb.Rows.Count; dr++)
                {
                    if (dtContrFund != null && dtContrFund.Rows.Count > 0)
                    {
                        // The key order must match the primary key columns above; the year comes
                        // from LoginSession, not item.sYear.
                        object[] pk =
                        {
                            dtb.Rows[dr]["EMP_NO"].ToString().Trim(),
                            LoginSession.Year,
                            "MOSQ"
                        };
                        DataRow foundRow = dtContrFund.Rows.Find(pk);

                        // An employee with an existing MOSQ row for the year is left out of both
                        // lists.
                        if (foundRow != null)
                            continue;
                    }
                    sListEmpNo_AND = sListEmpNo_AND + dtb.Rows[dr]["EMP_NO"].ToString().Trim() + ",";
                    sListEmpNo_SP = sListEmpNo_SP + dtb.Rows[dr]["EMP_NO"].ToString().Trim() + "','";
                }
                if (sListEmpNo_AND != string.Empty)
                    sListEmpNo_AND = sListEmpNo_AND.Substring(0, sListEmpNo_AND.Length - 1);
                if (sListEmpNo_SP != string.Empty)
                    sListEmpNo_SP = sListEmpNo_SP.Substring(0, sListEmpNo_SP.Length - 3);
            }
            item.sEmployeeList = sListEmpNo_SP;
            item.sEmp2 = sListEmpNo_SP;
            item.sEmpAll_SP = sListEmpNo_AND;
            // Start the transaction
            DbConn.TransBegin();
            try
            {
                DataTable dtbGetList = new DataTable();
                // The full employee table is passed together with item, whose lists exclude the
                // skipped employees; dtbGetList is then read as the generated rows to audit.
                if (db.GenerateMOSQData(ref DbConn, dtb, true, item, dtbGetList) == false)
                {
                    DbConn.TransRollback();
                    throw new Exception(DbConn.ErrMsg);
                }

                foreach (DataRow dr in dtbGetList.Rows)
                {
                    var data = ConvertDataRowToDictionary(dr);
                    // Only these five fields of each generated row are offered to the audit
                    // parameters.
                    string[] conditionalKeys = new string[] { "EMP_NO", "EMP_NAME", "CODE2_AMT", "CODE1_AMT", "TOTAL_AMT" };

                    var RecordDataDict = GetAuditParameter(data, conditionalKeys, null);
                    var con = new Lorrerex.eSolution.ePayroll.BO.Audit();

                    // The amount keys are renamed so the audit labels show which fund each code
                    // holds.
                    if (RecordDataDict.ContainsKey("CODE1_AMT"))
                    {
                        RecordDataDict["CODE1_AMT (MENDAKI)"] = RecordDataDict["CODE1_AMT"];
                        RecordDataDict.Remove("CODE1_AMT");
                    }
                    if (RecordDataDict.ContainsKey("CODE2_AMT"))
                    {
                        RecordDataDict["CODE2_AMT (MOSQ)"] = RecordDataDict["CODE2_AMT"];
                        RecordDataDict.Remove("CODE2_AMT");
                    }

                    con.Description = item.sCompanyCode + " - YEAR : " + item.sYear;
                    con.Operation = "INSERT";
                    con.Empno = dr["EMP_NO"].ToString().Trim();
                    con.Otherdesciption = "Generate MOSQ Setup";
                    con.TableName = "CONTR_FUND";

                    // The null old row marks each entry as a new record with no previous values.
                    InsertAuditTrail(RecordDataDict, con, adp_Audit, (DataRow)null);
                }

                // The grid and snapshot are reloaded only after the commit, so they show the
                // generated rows.
                DbConn.TransCommit();
                GetAllData();
                CloseDB();
                dtbGetList.Dispose();
            }
            catch (Exception)
            {
                DbConn.TransRollback();

                throw;
            }
            // Reached only when no exception was thrown, so the message follows a successful
            // commit.
            if (Page.IsValid) MsgBoxPayroll(Page, MessageIcon.Info, "Generate successful.");
        }

        /// <summary>
        /// Writes every grid row's overwrite flag and two amounts back by ID in one transaction,
        /// auditing each row against the stored snapshot.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            IRAS_REPORT db = new Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT();
            AuditAdapter adp_Audit = new Lorrerex.eSolution.ePayroll.Adapters.AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, "");
            // Old values come from the snapshot taken on the last bind. If the session has
            // expired or another page left a row there, this is null.
            DataTable dtObjectAudit = Session["old_object"] as System.Data.DataTable;

            try
            {
                OpenDB();
                DbConn.TransBegin();
                for (int i = 0; i < gvTDetail.Rows.Count; i++)
                {
                    // The row ID comes from the grid's DataKeys, not from posted input.
                    int iID = Convert.ToInt32(gvTDetail.DataKeys[i].Values["ID"]);
                    // The overwrite checkbox is stored as 'T' or 'F'.
                    char cAdjust = ((CheckBox)gvTDetail.Rows[i].FindControl("chkOverwrite")).Checked ? 'T' : 'F';
                    decimal dMosq = ConvertToDecimal(((TextBox)gvTDetail.Rows[i].FindControl("txtMosq")).Text);
                    decimal dMandaki = ConvertToDecimal(((TextBox)gvTDetail.Rows[i].FindControl("txtMandaki")).Text);
                    if (db.UpdateContributeFundAdjustment(ref DbConn, true, iID, dMosq, dMandaki, cAdjust) == false)
                    {
                        DbConn.TransRollback();
                        throw new Exception(DbConn.ErrMsg);
                    }
                    Dictionary<string, object> UpdateData = new Dictionary<string, object>();
                    UpdateData["ADJUST"] = cAdjust;
                    UpdateData["CODE1_AMT (MENDAKI)"] = dMosq;
                    UpdateData["CODE2_AMT (MOSQ)"] = dMandaki;
                    var con = new Lorrerex.eSolution.ePayroll.BO.Audit();
                    con.Description = item.sCompanyCode + " - YEAR : " + item.sYear;
                    con.Operation = "UPDATE";
                    // The old row is matched by position, which assumes the grid still has the
                    // same order as when it was bound.
                    DataRow oldRow = dtObjectAudit != null ? dtObjectAudit.Rows[i] : null;
                    con.Empno = oldRow != null ? oldRow["EMP_NO"].ToString().Trim() : string.Empty;
                    con.Otherdesciption = "Update MOSQ Setup";
                    con.TableName = "CONTR_FUND";
                    InsertAuditTrail(UpdateData, con, adp_Audit, oldRow);
                }
                DbConn.TransCommit();
                CloseDB();
            }
            catch (Exception ex)
            {
                DbConn.TransRollback();

                throw ex;
            }
            if (Page.IsValid)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, MsgBoxMessageType.Save);
            }
        }

        /// <summary>
        /// Deletes the contribution row whose ID was posted in hfDeleteRowID, then rebinds the
        /// grid.
        /// </summary>
        protected void btnRowDelete_Click(object sender, EventArgs e)
        {
            // A non-numeric value makes Convert.ToInt32 throw before any check.
            int iID = Convert.ToInt32(hfDeleteRowID.Value);
            // Only IDs bound to the current grid can be deleted; any other ID is ignored without a
            // message.
            if (!IsListedContributeFundID(iID))
            {
                return;
            }
            IRAS_REPORT db = new Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT();
            AuditAdapter adp_Audit = new Lorrerex.eSolution.ePayroll.Adapters.AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, "");

            try
            {
                OpenDB();
                // The employee number is read before the delete, because the row is gone
                // afterwards and the audit needs it.
                string sEmpNo = db.GetContributeFundEmployeeNumberByID(ref DbConn, false, iID);
                if (db.DeleteContributeFundByID(ref DbConn, false, iID) == false)
                {
                    throw new Exception(DbConn.ErrMsg);
                }
                var con = new Lorrerex.eSolution.ePayroll.BO.Audit();
                con.NewValue = "";
                con.Description = item.sCompanyCode + " - YEAR : " + item.sYear;
                con.Operation = "DELETE";
                con.Empno = sEmpNo;
                con.Otherdesciption = "Delete MOSQ Setup";
                con.TableName = "CONTR_FUND";
                // The delete and its audit run without a transaction.
                InsertAuditTrail(con, adp_Audit);
                GetAllData();
                CloseDB();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            if (Page.IsValid)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, MsgBoxMessageType.Delete);
            }
        }

        /// <summary>
        /// Linear scan of the grid's data keys; rows with a null key or a null ID never match.
        /// </summary>
        private bool IsListedContributeFundID(int iID)
        {
            foreach (DataKey key in gvTDetail.DataKeys)
            {
                if (key != null && key.Values["ID"] != null && Convert.ToInt32(key.Values["ID"]) == iID)
                    return true;
            }
            return false;
        }

        #endregion

        #region EVENT CHANGE

        /// <summary>
        /// Saves the chosen company in session, so BindCompany restores it on later first loads,
        /// then rebinds the grid for it.
        /// </summary>
        protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A local parameter set shadows the field; GetAllData still reads the field and takes
            // the company from the dropdown itself.
            CommonClass item = GetParameterAll();
            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;
            OpenDB();
            GetAllData();
            CloseDB();

        }
        #endregion

    }
}
