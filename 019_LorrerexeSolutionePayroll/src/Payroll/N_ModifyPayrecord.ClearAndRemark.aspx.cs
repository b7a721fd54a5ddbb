/*
 * Clears incorrectly processed payroll for the employees ticked in gvIncorrect, and reads and
 * saves per-paycode remarks through two static page methods. The clear handler first checks the
 * period lock. It then writes audit rows on the payroll core's connection and deletes each ticked
 * row inside one transaction on a freshly opened PayrollRunAdapter. Afterwards it rebuilds the
 * processed-employee list and reloads the pay record. The dropdown handlers follow the same
 * reset-then-reload pattern, and the grid hooks build a client-side array of checkbox ids that the
 * row-click script indexes by row number. The remark methods take their period and cycle from
 * LoginSession rather than from the page.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Core;
using Newtonsoft.Json;
using System.Web.Services;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using AjaxControlToolkit;
using Infragistics.WebUI.UltraWebGrid;
using Renci.SshNet.Security;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : EPayrollBasePage
    {
        public string sNPLToolTip = string.Empty;
        public string sAbsentToolTip = string.Empty;
        private bool _isSCRIPT_RUN = false;
        private string _PERIOD = string.Empty;
        private string _CYCLE = string.Empty;
        private string _EMP_CODE = string.Empty;
        private string _EMP_NAME = string.Empty;
        private string _OT_ROUNDING = string.Empty;
        private string _RATE_ROUNDING = string.Empty;
        private string _RD_ROUNDING = string.Empty;
        private string _TRIALMODE = string.Empty;
        private bool _SCRIPT_EMP_RUN = false;
        private bool _IS_HIDE_WAGE = false;
        private string _PAY_TYPE = "";
        private string _EMPLOYER_CPF_REF = "";

        private string ON_NPL = string.Empty;
        private string ON_NPLHOUR = string.Empty;
        private string ON_ABSENT = string.Empty;
        private string ON_OT = string.Empty;
        private string ON_SHF = string.Empty;
        private string ON_RESTDAY = string.Empty;
        private string sHideWageChar = "*******";

        public string midAdvance = "";
        public bool isFullCasualPayroll { get; set; } = false;
        private string IsComputeBasic = "";
        private string adjust_basic = "";
        private bool IsIncoAdjustmentOpen = false;

        private bool isSaveDirty = false;
        private string bModifyPayrollEngine = string.Empty;

        /// <summary>
        /// Builds one comma-joined session value for the result dialog: trimmed employee, then
        /// PERIOD, then CYCLE. For example, employee "E01 ", period 202401 and cycle E give
        /// "E01,202401,E".
        /// </summary>
        protected void btnGenerateCalcText_Click(object sender, EventArgs e)
        {
            string url = "IndoResult.aspx";
            base.Session["querystring_indo_calculate_result_param"] = ddlEmpNo.SelectedValue.Trim() + "," + this.PERIOD + "," + this.CYCLE;
            base.ShowDialogPopup(this.Page, url, true, true, false, false, false, 350, 100);
        }

        /// <summary>
        /// Clears the recalculate flag, takes PERIOD from the Malaysian period dropdown and reloads
        /// the record. It then hides whichever ad-hoc header does not match the currency mode; in
        /// MULTI mode the currency popup is also rebound. Any exception is shown as an error box
        /// instead of propagating.
        /// </summary>
        protected void ddlPeriod1My_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                hfIsRecalculate.Value = "";
                this.PERIOD = ddlPeriod1My.SelectedValue;
                this.LoadModifyPayRecordByEmpNo();
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    CurrencyCodeBindingPopup();
                    this.divSingleCurrencyAdHocHeader.Visible = false;
                }
                else
                {
                    this.divMultiCurrencyAdHocHeader.Visible = false;
                }
            }
            catch (Exception ex)
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Unlike the period handler, this one first rebuilds the processed-employee list before
        /// reloading, because trial mode changes which employees count as processed. It has no
        /// try/catch, so exceptions reach the page's error handling.
        /// </summary>
        protected void ddlTrialModeMy_SelectedIndexChanged(object sender, EventArgs e)
        {
            hfIsRecalculate.Value = "";
            GetAllProcessedEmployee();
            LoadModifyPayRecordByEmpNo();
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                CurrencyCodeBindingPopup();
                this.divSingleCurrencyAdHocHeader.Visible = false;
            }
            else
            {
                this.divMultiCurrencyAdHocHeader.Visible = false;
            }
        }

        /// <summary>
        /// Returns "" for DBNull, null, the default DateTime (1 Jan 0001), or a date whose
        /// short-date text equals "01/01/1900". That last test depends on the current culture's
        /// format: 1 Jan 1900 matches under MM/dd/yyyy or dd/MM/yyyy but not under yyyy-MM-dd. A
        /// value that is not convertible to a date throws from Convert.ToDateTime.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value == DBNull.Value || value == null || Convert.ToDateTime(value) == new DateTime() || Convert.ToDateTime(value).ToShortDateString() == "01/01/1900")
                return "";
            else
                return Convert.ToDateTime(value).ToShortDateString();
        }

        /// <summary>
        /// Wires both the whole data row and its checkbox to OnRowSelectCheckMain with the row
        /// index. That index is the position used in the client array built in
        /// gvIncorrect_PreRender.
        /// </summary>
        protected void gvIncorrect_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox cb = e.Row.FindControl("chkSelectMain") as CheckBox;
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';");
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex.ToString() + ")");
                cb.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex.ToString() + ")");
            }
        }

        /// <summary>
        /// Rows are visited in grid order and each call appends one entry, so entry i of the client
        /// array chkSelectMain holds the ClientID of row i's checkbox.
        /// </summary>
        protected void gvIncorrect_PreRender(object sender, EventArgs e)
        {
            ClientScriptManager cs = Page.ClientScript;
            // 1 array for parent grid
            foreach (GridViewRow rowDetail in gvIncorrect.Rows)
            {
                CheckBox chkSelectMain = (CheckBox)rowDetail.FindControl("chkSelectMain");

                cs.RegisterArrayDeclaration("chkSelectMain", "'" + chkSelectMain.ClientID + "'");
            }
        }

        /// <summary>
        /// Deletes processed payroll for every ticked grid row as one all-or-nothing transaction,
        /// after auditing the clear. Nothing is audited or deleted when the period is locked.
        /// </summary>
        protected void btnClearByEmpNo_Click(object sender, EventArgs e)
        {
            string queryAdhoc = EPayrollSession.XQuery;
            string queryUser = EMSGlobal.UserQuery();
            string BatchGroup = "DEFAULT";
            string Country = EPayrollSession.Country;

            RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            // A locked period only warns and closes the adapter connection; the grid and page
            // state are left as they were.
            if (RunObj.GetLockPeriodForClearPayroll(Country, this.PERIOD))
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Warning, "Pay Period is locked!", false, null);
                RunObj.CloseDB();
            }
            else
            {
                try
                {
                    base.Session["ProcessStatus"] = null;
                    // PAYROLL_MAIN here supplies the connection and transaction used by the audit
                    // writer. Its connection is closed on the success path, on a failed delete and
                    // in the inner catch.
                    var mainPayroll = new Lorrerex.PayrollCore.Core.PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
                    mainPayroll.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";
                    Dictionary<string, object> result = new Dictionary<string, object>();

                    mainPayroll.BATCH_GROUP = BatchGroup;
                    mainPayroll.COUNTRY = Country;

                    Lorrerex.PayrollCore.DataAccess._AUDIT audit = new Lorrerex.PayrollCore.DataAccess._AUDIT(mainPayroll.CONNECTIONS, mainPayroll.TRANSACTIONS);

                    // The first audit row is written on every unlocked clear. Its description
                    // depends on the cycle: "M" gives the mid-month text, and any other cycle
                    // gives the end-month text.
                    audit.AddNew();
                    audit.TABLENAME = "P_HTRX";
                    audit.FIELDNAME = "CLEAR NORMAL RUN";
                    audit.OLD_VALUE = audit.OLD_VALUE;
                    audit.NEW_VALUE = audit.NEW_VALUE;
                    audit.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    audit.TRANSTAMP = DateTime.Now;
                    audit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                    audit.OP = "PROCESS";
                    if (this.CYCLE.Trim() == "M")
                        audit.OP_DESC = "CLEAR MID MONTH (INCORRECT PAYROLL)";
                    else
                        audit.OP_DESC = "CLEAR END MONTH (INCORRECT PAYROLL)";

                    // Flags ad-hoc query use by checking only that the session query string is
                    // non-empty, not whether it is just whitespace.
                    audit.OTHER_DESC = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                    audit.PERIOD = this.PERIOD;
                    audit.CYCLE = this.CYCLE;
                    audit.Save();

                    // A second audit row is written only when both the ad-hoc and the user query
                    // are non-empty. The markers below also require trimmed text, so a
                    // whitespace-only query leaves that marker blank. OTHER_DESC joins the two
                    // query strings without a separator.
                    if (!string.IsNullOrEmpty(queryAdhoc) && !string.IsNullOrEmpty(queryUser))
                    {
                        audit.AddNew();
                        audit.TABLENAME = "P_HTRX";
                        audit.FIELDNAME = "CLEAR QUERY.";
                        audit.OLD_VALUE = !string.IsNullOrEmpty(queryUser) && queryUser.Trim() != "" ? "UQUERY" : "";
                        audit.NEW_VALUE = !string.IsNullOrEmpty(queryAdhoc) && queryAdhoc.Trim() != "" ? "XQUERY" : "";
                        audit.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                        audit.TRANSTAMP = DateTime.Now;
                        audit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                        audit.OP = "PROCESS";
                        if (this.CYCLE.Trim() == "M")
                            audit.OP_DESC = "CLEAR SETTINGS M  (INCORRECT PAYROLL)";
                        else
                            audit.OP_DESC = "CLEAR SETTINGS E  (INCORRECT PAYROLL)";
                        audit.OTHER_DESC = queryAdhoc + queryUser;
                        audit.PERIOD = this.PERIOD;
                        audit.CYCLE = this.CYCLE;
                        audit.Save();
                    }
                    audit = null;

                    try
                    {
                        // Reopens the adapter so the deletions run on their own connection and
                        // transaction, separate from the audit connection. A failure therefore
                        // rolls back every deleted row, while the audit rows already saved stay in
                        // place.
                        RunObj.CloseDB();
                        RunObj = new PayrollRunAdapter();
                        RunObj.OpenDB();
                        RunObj.DB.dbTrans = RunObj.DB.dbConn.BeginTransaction();
                        // The same index i addresses Rows and DataKeys, so the grid's DataKeyNames
                        // must include EMP_NO, PERIOD and CYCLE. Each row's own period and cycle
                        // are used, not this.PERIOD.
                        for (int i = 0; i < gvIncorrect.Rows.Count; i++)
                        {
                            CheckBox chkSelectMain = (CheckBox)gvIncorrect.Rows[i].FindControl("chkSelectMain");
                            if (chkSelectMain.Checked)
                            {
                                string EmpNo = ((IDictionary)gvIncorrect.DataKeys[i].Values)["EMP_NO"].ToString().Trim();
                                string PeriodMonth = ((IDictionary)gvIncorrect.DataKeys[i].Values)["PERIOD"].ToString().Trim();
                                string PeriodCycle = ((IDictionary)gvIncorrect.DataKeys[i].Values)["CYCLE"].ToString().Trim();
                                // Delete from Processed Payrecord
                                if (!RunObj.DeleteIncorrectPayrollEmployee(EmpNo, PeriodMonth, PeriodCycle, BatchGroup, true))
                                {
                                    // On a failed delete this shows the error text, rolls back,
                                    // closes both connections and returns without reloading. The
                                    // grid then still shows the rows that were ticked.
                                    this.MsgBoxPayroll(this.Page, MessageIcon.Error, DB.ErrMsg, false, null);
                                    RunObj.DB.TransRollback();
                                    RunObj.CloseDB();
                                    mainPayroll.CONNECTIONS.Close();
                                    return;
                                }
                            }
                        }
                        RunObj.DB.dbTrans.Commit();
                    }
                    catch
                    {
                        // Any exception in the loop or the commit is rolled back and rethrown, so
                        // the outer catch shows it with ErrPrompt.
                        RunObj.DB.dbTrans.Rollback();
                        RunObj.CloseDB();
                        mainPayroll.CONNECTIONS.Close();
                        throw;
                    }

                    // After a commit, the PERFORMANCE session entry is cleared and both
                    // connections are closed before the page is refreshed.
                    base.Session["PERFORMANCE"] = null;
                    mainPayroll.CONNECTIONS.Close();
                    mainPayroll = null;
                    RunObj.CloseDB();
                    hfIsRecalculate.Value = "";
                    GetAllProcessedEmployee();
                    // PERIOD is re-read from the dropdown that matches the country, ddlPeriod1My
                    // for MALAYSIA and ddlPeriod1 otherwise, so the reload uses the period the
                    // user sees.
                    this.PERIOD = EPayrollSession.Country == "MALAYSIA" ? ddlPeriod1My.SelectedValue : this.ddlPeriod1.SelectedValue;
                    this.LoadModifyPayRecordByEmpNo();
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        CurrencyCodeBindingPopup();
                        this.divSingleCurrencyAdHocHeader.Visible = false;
                    }
                    else
                    {
                        this.divMultiCurrencyAdHocHeader.Visible = false;
                    }
                }
                catch (Exception ex)
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                }
            }
        }

        #region Remark UEMS Payroll
        protected void btnUemsRemark_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Looks up the remark for one employee and paycode in the LoginSession period and cycle.
        /// It returns the trimmed REMARKS of the first row, or "" when there is no row or the table
        /// is null. On an exception it logs through ErrCatch and returns "Error: " plus the
        /// message, so the client always receives a string.
        /// </summary>
        [System.Web.Services.WebMethod, System.Web.Script.Services.ScriptMethod]
        public static string GetRemarkUems(Dictionary<string, object> param)
        {
            // These reads sit outside the try, so a missing "allow_code" or "EMPCODE" key throws
            // KeyNotFoundException to the caller instead of returning an error string.
            string pay_code = param["allow_code"].ToString().Trim();
            string emp_code = param["EMPCODE"].ToString().Trim();
            try
            {
                DbConnect DB = new DbConnect();
                DB.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
                PHtrxDAL dal = new PHtrxDAL();
                PhtrxRemark pbo = new PhtrxRemark();
                pbo.pHtrxRemark.EMP_NO = emp_code;
                pbo.pHtrxRemark.PERIOD = LoginSession.Period;
                pbo.pHtrxRemark.CYCLE = LoginSession.Cycle;
                pbo.pHtrxRemark.PAYCODE = pay_code;
                DataTable tbl = dal.GetPhtrxRemark(pbo, DB);
                if (tbl != null && tbl.Rows.Count > 0)
                {
                    string remarks = tbl.Rows[0]["REMARKS"].ToString().Trim();
                    DB.CloseConnection();
                    return remarks;
                }
                DB.CloseConnection();
            }
            catch (Exception ex)
            {
                Lorrerex.WebUtil.MsgBox.ErrCatch(null, ex);
                return "Error: " + ex.Message;
            }
            return "";
        }
        /// <summary>
        /// Replaces a remark by deleting any existing one and then inserting the new text. A remark
        /// that is blank after trimming therefore just removes the stored remark and returns "".
        /// The keys here are PAYCODE, EMPCODE and REMARKS, unlike the allow_code key used when
        /// reading.
        /// </summary>
        [System.Web.Services.WebMethod, System.Web.Script.Services.ScriptMethod]
        public static string SaveRemarkUems(Dictionary<string, object> param)
        {
            string pay_code = param["PAYCODE"].ToString().Trim();
            string emp_code = param["EMPCODE"].ToString().Trim();
            // A null REMARKS value makes ToString throw before the try, so the caller gets an
            // exception instead of an "Error:" string.
            string remark = param["REMARKS"].ToString().Trim();
            try
            {
                DbConnect DB = new DbConnect();
                DB.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
                PHtrxDAL dal = new PHtrxDAL();
                PhtrxRemark pbo = new PhtrxRemark();
                pbo.pHtrxRemark.EMP_NO = emp_code;
                pbo.pHtrxRemark.PERIOD = LoginSession.Period;
                pbo.pHtrxRemark.CYCLE = LoginSession.Cycle;
                pbo.pHtrxRemark.PAYCODE = pay_code;
                pbo.Remarks = remark;
                dal.DeletePhtrxRemark(pbo, DB);
                if (pbo.Remarks.Trim() != string.Empty)
                {
                    dal.InsertPhtrxRemark(pbo, DB);
                    DB.CloseConnection();
                    return "Save successful.";
                }
                DB.CloseConnection();
                return "";
            }
            catch (Exception ex)
            {
                Lorrerex.WebUtil.MsgBox.ErrCatch(null, ex);
                return "Error: " + ex.Message;
            }
        }
        #endregion
    }
}
