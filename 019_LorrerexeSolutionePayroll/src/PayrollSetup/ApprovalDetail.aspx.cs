/*
 * Lets the signed-in user approve or reject pending audit records for a range of employees and
 * save those decisions. The query-string Page value, kept in _page and a hidden field, picks the
 * status to show, and only "0" leaves the grid editable. BindDataApproval fills the From/To
 * employee lists and sets hidIsLoginApproval, which BindDataApprovalDetails then reads to lock the
 * grid. For that reason the lists are bound before the grid on first load, after a save and after
 * a radio change. btnSave_Click turns ticked grid rows into approval headers for the audit
 * service, and the static GetDetailsAudit returns one record's detail lines as XML to script
 * calls.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.AuditService;

using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapter;
namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class ApprovalDetail : EPayrollBasePage
    {
        /// <summary>
        /// Status filter from the query string, set again on every request and passed unchanged to
        /// both audit service queries; "0" is the only value that keeps saving and the grid inputs
        /// enabled.
        /// </summary>
        string _page = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["Page"] != null)
            {
                // Only the first comma-separated part of Page is URL-decoded and used, so Page=0,x
                // gives "0"; without the parameter _page stays empty, which counts as not "0".
                string[] __splitstr = Request.QueryString["Page"].ToString().Trim().Split(',');
                _page = Server.UrlDecode(__splitstr[0]);
            }
            // Rewritten on every request, postbacks included, so the hidden field always mirrors
            // the current query string.
            hidApprovalStatus.Value = _page;
            if (!IsPostBack)
            {
                // The lists come first because they set hidIsLoginApproval and supply the From/To
                // selections the grid query needs; with no employees both lists stay empty and the
                // grid is not bound.
                BindDataApproval();
                if (ddlToEmployee.SelectedValue != string.Empty && ddlFormEmployee.SelectedValue != string.Empty)
                    BindDataApprovalDetails();
            }
            // Runs on postbacks too, so a status other than "0" never shows the save button.
            if (_page != "0")
                btnSave.Visible = false;
            JqueryAlertBox(EPayrollBasePage.MessageIcon.Warning);
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            List<AuditHeaderApproval> objHeaderlist = new List<AuditHeaderApproval>();
            StringBuilder _vMessage = new StringBuilder();
            AccessToken accToken;
            AuditBALClient objAudit;
            #region Update Row Level            
            // A row becomes a header only if Approve or Reject is ticked; rows with neither ticked
            // are left out of the update entirely.
            for (int iRow = 0; iRow < gvApprovalDetail.Rows.Count; iRow++)
            {
                string _EmpNo = ((System.Collections.IDictionary)gvApprovalDetail.DataKeys[iRow].Values)["EMP_NO"].ToString();
                int _AuditID = Convert.ToInt32(((System.Collections.IDictionary)gvApprovalDetail.DataKeys[iRow].Values)["ID"]);
                bool _isApproved = ((CheckBox)gvApprovalDetail.Rows[iRow].FindControl("chkApproved_item")).Checked;
                bool _isReject = ((CheckBox)gvApprovalDetail.Rows[iRow].FindControl("chkReject_item")).Checked;
                string _remarks = ((TextBox)gvApprovalDetail.Rows[iRow].FindControl("txtRemark")).Text.Trim();
                string _approversList = ((Label)gvApprovalDetail.Rows[iRow].FindControl("lblApprovers")).Text;
                AuditHeaderApproval objAH = new AuditHeaderApproval();                
                // Status code sent to the service: "0" when the user is not in the chain, the
                // user's 1-based position in the chain, "A" for final approval or "R" for
                // rejection.
                objAH.IsApproved = "0";
                if (!_isApproved&&!_isReject)
                {

                }
                else
                {
                    if (_approversList != string.Empty)
                    {
                        // The approver label holds the chain separated by '>'. Each entry is
                        // trimmed and compared to the user id without regard to case, and a later
                        // match overwrites an earlier one.
                        string[] _arApprovers = _approversList.Split('>');
                        if (_arApprovers.Count() > 0)
                        {
                            if (_isApproved | _isReject)
                            {
                                // For the chain "u1>u2>u3", a user who is u2 gets "2". A user who
                                // is u3 gets "3", and the check below then turns that approval
                                // into "A".
                                for (int i = 0; i < _arApprovers.Count(); i++)
                                {
                                    if (_arApprovers[i].ToString().Trim().ToLower() == EPayrollSession.sUserId.ToLower())
                                        objAH.IsApproved = (i + 1).ToString();

                                }
                            }

                            if (_isApproved)
                            {
                                // Only the last approver in the chain finalises an approval;
                                // earlier approvers just record their step number.
                                if (_arApprovers[_arApprovers.Count() - 1].ToString().Trim().ToLower() == EPayrollSession.sUserId.ToLower())
                                {
                                    objAH.IsApproved = "A";
                                }
                            }
                            if (_isReject)
                            {
                                // Reject is set after approve, so a row with both boxes ticked is
                                // saved as a rejection.
                                objAH.IsApproved = "R";
                            }
                        }
                    }

                    objAH.EmpNo = _EmpNo;
                    if (_isReject)
                    {
                        // A rejection without remarks is collected here rather than stopped at
                        // once, so every such employee number is listed in one message.
                        if (_remarks.Trim() == string.Empty)
                        {
                            _vMessage.Append("Employee Number: " + _EmpNo + "\r\n");
                        }
                    }
                    // Approval admins bypass the chain: their decision is final even when they are
                    // not listed or the chain is empty. Reject still wins when both boxes are
                    // ticked.
                    if (_isApproved && EPayrollSession.IsEmsApprovalAdmin)
                        objAH.IsApproved = "A";
                    if (_isReject && EPayrollSession.IsEmsApprovalAdmin)
                        objAH.IsApproved = "R";
                    objAH.ID = _AuditID;
                    objAH.LastActionBy = EPayrollSession.sUserId;
                    objAH.Remarks = _remarks;

                    objHeaderlist.Add(objAH);
                }
                
            }
            #endregion 
            // One missing remark blocks the whole save, and no row is sent.
            if (_vMessage.Length > 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error,
                "Remarks should be mandatory if rejected.<br>=========================<br><br>" + _vMessage.ToString(), 500, 300, false);
            }
            else
            {

                #region Call UPDATE Master Global Setup in BLLayer           
                
                 accToken = GetAccessToken();
                 objAudit = new AuditBALClient();
                try
                {
                    // All ticked rows go in one call. On an exception only the error is shown, and
                    // the lists and grid are not rebound.
                    objAudit.UpdateAuditHeaderDetails(objHeaderlist, accToken);
                    if (this.Page.IsValid)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    }
                    // The lists are rebuilt after the update, and the grid is cleared so it stays
                    // empty when no employee range remains.
                    BindDataApproval();
                    gvApprovalDetail.DataSource = null;
                    gvApprovalDetail.DataBind();
                    if (ddlToEmployee.SelectedValue != string.Empty && ddlFormEmployee.SelectedValue != string.Empty)
                        BindDataApprovalDetails();
                }
                catch (Exception ex)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
                }
                #endregion
            }            
        }

        #region Private
        /// <summary>
        /// Loads the audit rows for the selected From/To range into the grid, sending the radio
        /// value "S" as true and anything else as false. It then locks the row inputs when they
        /// must not change. hidIsLoginApproval must already hold the value set by BindDataApproval;
        /// any value other than "T", including empty, locks the page for non-admins.
        /// </summary>
        private void BindDataApprovalDetails()
        {
            AuditBALClient objAudit = new AuditBALClient();
            AccessToken accToken = GetAccessToken();
            DataSet ds = objAudit.GetAuditDetailForApproval(EPayrollSession.sUserId, EMSGlobal.SetFromToQuery(ddlFormEmployee, ddlToEmployee), _page, rdoApproval.SelectedValue=="S"?true:false, accToken);
            DataTable dt = new DataTable();
            if (ds != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            gvApprovalDetail.DataSource = ds;
            gvApprovalDetail.DataBind();

            //Disable User Checkbox where Status value = "A" & "R"
            if (_page != "0")
            {
                for (int iRow = 0; iRow < gvApprovalDetail.Rows.Count; iRow++)
                {
                    // Columns 8 to 10 are disabled by position, so reordering the grid's columns
                    // in the markup changes which cells get locked.
                    gvApprovalDetail.Rows[iRow].Cells[8].Enabled = false;
                    gvApprovalDetail.Rows[iRow].Cells[9].Enabled = false;
                    gvApprovalDetail.Rows[iRow].Cells[10].Enabled = false;
                }
            }
            // Unless the service flagged this login ("T") or the token marks an approval admin,
            // the page turns read-only: the save button is hidden, the status switch is disabled
            // and the row cells are locked.
            if (hidIsLoginApproval.Value != "T"&&!accToken.IsEmsApprovalAdmin)
            {
                btnSave.Visible = false;
                rdoApproval.Enabled = false;
                for (int iRow = 0; iRow < gvApprovalDetail.Rows.Count; iRow++)
                {
                    gvApprovalDetail.Rows[iRow].Cells[8].Enabled = false;
                    gvApprovalDetail.Rows[iRow].Cells[9].Enabled = false;
                    gvApprovalDetail.Rows[iRow].Cells[10].Enabled = false;
                }
            }
        }
        /// <summary>
        /// Fills both employee lists from the audit service for the current period and user
        /// filters, then sets hidIsLoginApproval from the service's "dttemp" table.
        /// </summary>
        private void BindDataApproval()
        {
            AuditBALClient objAudit = new AuditBALClient();
            AccessToken accToken = GetAccessToken();
            string empquery = GetAllQuery(LoginSession.Period,EPayrollSession.XQuery, EMSGlobal.UserQuery());
            DataSet ds = objAudit.GetEmployesByApprovals(EPayrollSession.sUserId, empquery, _page, rdoApproval.SelectedValue == "S" ? true : false, accToken);

            ddlToEmployee.Items.Clear();
            ddlFormEmployee.Items.Clear();


            
            if (ds != null && ds.Tables.Count > 0)
            { 
                DataTable dt = new DataTable();
                dt = ds.Tables[0];
                string sEmpname = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // EmployeeDisplaySequence "1" shows "NAME [NO]", "2" shows the name only, and
                    // any other value shows "NO [NAME]"; the item value is always the trimmed
                    // EMP_NO.
                    if (EPayrollSession.EmployeeDisplaySequence == "1")
                        sEmpname = dt.Rows[i]["EMP_NAME"].ToString().Trim() + " [" + dt.Rows[i]["EMP_NO"].ToString().Trim() + "]";
                    else if (EPayrollSession.EmployeeDisplaySequence == "2")
                        sEmpname = dt.Rows[i]["EMP_NAME"].ToString().Trim();
                    else
                        sEmpname = dt.Rows[i]["EMP_NO"].ToString().Trim() + " [" + dt.Rows[i]["EMP_NAME"].ToString().Trim() + "]";
                    string tobind = dt.Rows[i]["EMP_NO"].ToString().Trim();
                    // Text is upper-cased unless IsNotAutoUpperCase is "1".
                    if (EPayrollSession.IsNotAutoUpperCase != "1")
                    {
                        sEmpname = sEmpname.ToUpper();
                    }
                    ddlFormEmployee.Items.Add(new ListItem(sEmpname, tobind));
                    ddlToEmployee.Items.Add(new ListItem(sEmpname, tobind));
                    // Both indexes are reset on every row, so after the loop From points at the
                    // first employee and To at the last, which selects the whole returned range.
                    ddlFormEmployee.SelectedIndex = 0;

                    if (ddlToEmployee.Items.Count > 0)
                    {
                        ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
                    }
                }
            }

            // Only the first cell of "dttemp" is read: "1" gives "T" and any other value gives
            // "F". When the table is missing or empty, the previous hidden value is kept.
            DataTable dttemp = ds != null ? ds.Tables["dttemp"] : null;
            if (dttemp != null && dttemp.Rows.Count > 0)
            {
                if (dttemp.Rows[0][0].ToString().Trim() == "1")
                    hidIsLoginApproval.Value = "T";
                else
                    hidIsLoginApproval.Value = "F";
            }

        }
        #endregion

        /// <summary>
        /// Returns a short date string, or empty for null, DBNull, DateTime.MinValue or a date
        /// whose short form is "01/01/1900". That last check compares formatted text, so it depends
        /// on the culture's date pattern, and a value that isn't a date throws in
        /// Convert.ToDateTime.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value != System.DBNull.Value && value != null && Convert.ToDateTime(value) !=new DateTime() && Convert.ToDateTime(value).ToShortDateString() != "01/01/1900")
            {
                return Convert.ToDateTime(value).ToShortDateString();
            }
            else
            {
                return "";
            }
        }

        #region WebMethod
        /// <summary>
        /// Builds the token from session values alone, so the static web method can call the audit
        /// service without a page instance.
        /// </summary>
        protected static AccessToken GetTokenDB()
        {
            AccessToken accToken = new AccessToken();
            accToken.SqlServer = EPayrollSession.SqlServerName;
            accToken.CompanyKey = LoginSession.Company;
            accToken.User.UserID = EPayrollSession.Empno;
            accToken.IsEncrypt = EPayrollSession.IsEncrypt;
            accToken.Customize_Company = EPayrollSession.Customize_Company;
            accToken.Country = EPayrollSession.Country;
            accToken.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
            accToken.IsTimesSolution = EPayrollSession.IsTimesSolution;
            return accToken;
        }
        /// <summary>
        /// Page method for script calls. param must hold AuditHeaderID and strApprovalStatus, or
        /// the indexer throws KeyNotFoundException. The result is the whole DataSet as XML, with
        /// each row's DETAIL replaced by a label chosen from PAGENAME.
        /// </summary>
        [WebMethod]
        public static string GetDetailsAudit(Dictionary<string, object> param)
        {
            string auditHeaderId = param["AuditHeaderID"].ToString().Trim();
            string strApprovalStatus = param["strApprovalStatus"].ToString().Trim();
            
            AuditBALClient objAudit = new AuditBALClient();
            AccessToken accToken = GetTokenDB();
            DataSet ds = objAudit.LoadAuditDetails(auditHeaderId, strApprovalStatus, "", accToken);
            DataTable dt = ds.Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int iRow = 0; iRow < dt.Rows.Count; iRow++)
                {
                    string cTableName = dt.Rows[iRow]["PAGENAME"].ToString().ToLower().Trim();
                    string cDataType = dt.Rows[iRow]["DATATYPE"].ToString().ToLower().Trim();

                    // PAGENAME is matched lower-cased and trimmed, so "Leave/Benefits" becomes
                    // "Leave & Benefit"; names not listed keep the DETAIL value the service
                    // returned.
                    if (cTableName == "detail")
                        dt.Rows[iRow]["DETAIL"] = "Detail";
                    else if (cTableName == "career")
                        dt.Rows[iRow]["DETAIL"] = "Career";
                    else if (cTableName == "bank")
                        dt.Rows[iRow]["DETAIL"] = "Bank";
                    else if (cTableName == "employment")
                        dt.Rows[iRow]["DETAIL"] = "Employment";
                    else if (cTableName == "address")
                        dt.Rows[iRow]["DETAIL"] = "Addresses";
                    else if (cTableName == "leave/benefits")
                        dt.Rows[iRow]["DETAIL"] = "Leave & Benefit";
                    else if (cTableName == "calendar")
                        dt.Rows[iRow]["DETAIL"] = "Calendar";
                    else if (cTableName == "misc")
                        dt.Rows[iRow]["DETAIL"] = "Misc";
                    else if (cTableName == "free fields")
                        dt.Rows[iRow]["DETAIL"] = "Free Fields";
                    else if (cTableName == "exit record")
                        dt.Rows[iRow]["DETAIL"] = "Exit Records";
                    else if (cTableName == "epayroll")
                        dt.Rows[iRow]["DETAIL"] = "e-Payroll";
                    else if (cTableName == "statutory requirement")
                        dt.Rows[iRow]["DETAIL"] = "Statutory";
                    else if (cTableName == "allowances/deductions")
                        dt.Rows[iRow]["DETAIL"] = "Allowance & Deduction";
                    else if (cTableName == "stop payment")
                        dt.Rows[iRow]["DETAIL"] = "Stop Payment";

                }
            }
            dt.AcceptChanges();
            return (ds.GetXml());
        }
        #endregion
        /// <summary>
        /// Binds the grid only when both ends of the range are chosen; otherwise both lists are
        /// cleared and the grid keeps its last rows.
        /// </summary>
        protected void ddlToEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {


            if (ddlToEmployee.SelectedValue != string.Empty && ddlFormEmployee.SelectedValue != string.Empty)
                BindDataApprovalDetails();
            else
            {
                ddlToEmployee.Items.Clear();
                ddlFormEmployee.Items.Clear();
            }
        }
        protected void ddlFormEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (ddlToEmployee.SelectedValue != string.Empty && ddlFormEmployee.SelectedValue != string.Empty)
                BindDataApprovalDetails();
            else
            {
                ddlToEmployee.Items.Clear();
                ddlFormEmployee.Items.Clear();
            }


        }

        protected void gvApprovalDetail_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// Switching the radio changes the "S" flag sent to both queries, so the employee lists are
        /// rebuilt before the grid, and the grid is emptied when no range is left.
        /// </summary>
        protected void rdoApproval_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDataApproval();
            if (ddlToEmployee.SelectedValue != string.Empty && ddlFormEmployee.SelectedValue != string.Empty)
                BindDataApprovalDetails();
            else
            {
                gvApprovalDetail.DataSource = null;
                gvApprovalDetail.DataBind();
            }
        }
    }
}
