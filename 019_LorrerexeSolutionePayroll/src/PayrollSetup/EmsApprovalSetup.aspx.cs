/*
 * Maintains up to four approvers for each department of a chosen company and saves them through
 * the audit service. On first load the user and company lists are bound, the first company is
 * selected and its department rows fill the grid. Changing the company rebinds the grid.
 * btnSave_Click reads the grid rows back into AuditApproval objects, taking the company code from
 * the list selection rather than from the rows.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.AuditService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.UserService;
namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EmsApprovalSetup : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Users are bound before companies. Index 0 is forced after BindCode so the grid
                // has a company to load.
                BindUser();
                BindCode(); 
                listboxCompany.SelectedIndex = 0;
                BindApprovalSetup(listboxCompany.SelectedValue);
            }

            JqueryAlertBox(EPayrollBasePage.MessageIcon.Error, "ValidationChecking"); 
        }

        protected void BindCode()
        {
            CompanyBALClient objCompany = new CompanyBALClient();
            Profile Profile = new Profile();
            Profile.Code = EPayrollSession.sCompanyProfileCode;
            Profile.Country.Name = EPayrollSession.Country;
            AccessToken accToken = GetAccessToken();
            DataTable dt = objCompany.LoadCompanyCodeAndNameByCountryAndProfileCode(Profile, accToken).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                // DESC_CODE is a computed column. With DisplayDropdownBy "code" it reads "first
                // column [second column]", otherwise "second column [first column]", and the list
                // is sorted by whichever column comes first.
                System.Data.DataColumn workCol = dt.Columns.Add("DESC_CODE");
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    workCol.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";
                else
                    workCol.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                else
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                // Binding a DataTable goes through its DefaultView, so the sort set above decides
                // the list order.
                listboxCompany.DataSource = dt;
                listboxCompany.DataBind();               
                // The "ALL" entry is dropped whenever it is present, and the empty entry is
                // dropped unless ShowAllCompany is "1".
                listboxCompany.Items.Remove(listboxCompany.Items.FindByValue("ALL"));
                if (EPayrollSession.ShowAllCompany != "1")
                {
                    listboxCompany.Items.Remove(string.Empty);
                }
            }
        }
        protected void BindUser()
        {
            UserBALClient objUser = new UserBALClient();
            DataSet ds = objUser.LoadUserIdAndName(GetAccessTokenDB());
            DataTable dt = new DataTable();
            if (ds != null && ds.Tables.Count > 0)
                dt = ds.Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Each name is rewritten in the table itself as "NAME [ USERID ]" before
                    // binding.
                    dr["USER_NAME"] = dr["USER_NAME"].ToString().Trim() + " [ " + dr["USERID"].ToString().Trim() + " ]";
                }
            }
            listUserID.DataSource = dt;
            listUserID.DataBind();
            // The blank first item means no user is preselected.
            listUserID.Items.Insert(0, new ListItem("", ""));

        }
        /// <summary>
        /// Loads one company's department rows. The approver boxes get an HTML readonly attribute
        /// rather than the TextBox ReadOnly property, so the browser blocks typing while the posted
        /// values can still be read in btnSave_Click.
        /// </summary>
        private void BindApprovalSetup(string CompanyCode)
        {
            AccessToken accToken = GetAccessToken();
            AuditBALClient objAudit = new AuditBALClient();
            DataSet ds = objAudit.LoadAppprovalSetupByCompanyCode(CompanyCode, accToken);
            DataTable dt = new DataTable();
            if (ds != null && ds.Tables.Count > 0)
                dt = ds.Tables[0];
            gvDeparmentMapping.DataSource = dt;
            gvDeparmentMapping.DataBind();
            for (int i = 0; i < gvDeparmentMapping.Rows.Count; i++)
            {
                ((TextBox)gvDeparmentMapping.Rows[i].FindControl("txtApprover1")).Attributes.Add("readonly", "readonly");
                ((TextBox)gvDeparmentMapping.Rows[i].FindControl("txtApprover2")).Attributes.Add("readonly", "readonly");
                ((TextBox)gvDeparmentMapping.Rows[i].FindControl("txtApprover3")).Attributes.Add("readonly", "readonly");
                ((TextBox)gvDeparmentMapping.Rows[i].FindControl("txtApprover4")).Attributes.Add("readonly", "readonly");
            }
        }
        protected void listboxCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindApprovalSetup(listboxCompany.SelectedValue);
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            AuditBALClient objAudit = new AuditBALClient();
            List<AuditApproval> LtAuditApproval = new List<AuditApproval>();
            // Rows with an ID above 0 are always sent, even with every approver cleared. Rows with
            // ID 0 are sent only if at least one approver is filled, and negative IDs are skipped.
            for (int i = 0; i < gvDeparmentMapping.Rows.Count; i++)
            {
                AuditApproval objAA = new AuditApproval();

                objAA.CompanyCode = listboxCompany.SelectedValue;
                objAA.Department = ((Label)gvDeparmentMapping.Rows[i].FindControl("lblDepartmentCode")).Text;
                objAA.Approver1 = ((TextBox)gvDeparmentMapping.Rows[i].FindControl("txtApprover1")).Text;
                objAA.Approver2 = ((TextBox)gvDeparmentMapping.Rows[i].FindControl("txtApprover2")).Text;
                objAA.Approver3 = ((TextBox)gvDeparmentMapping.Rows[i].FindControl("txtApprover3")).Text;
                objAA.Approver4 = ((TextBox)gvDeparmentMapping.Rows[i].FindControl("txtApprover4")).Text;
                objAA.ID = Convert.ToInt32(((System.Collections.IDictionary)gvDeparmentMapping.DataKeys[i].Values)["ID"]);
                if (objAA.ID == 0 && ((objAA.Approver1 != string.Empty || objAA.Approver2 != string.Empty || objAA.Approver3 != string.Empty) || objAA.Approver4 != string.Empty))
                    LtAuditApproval.Add(objAA);
                else if (objAA.ID > 0)
                    LtAuditApproval.Add(objAA);
            }

            #region Call UPDATE Audit Approval Setting in BLLayer
            try
            {
                // The success message and rebind follow any valid postback, even when the list was
                // empty and nothing was saved. A service exception shows its message instead and
                // leaves the grid unrebound.
                if (LtAuditApproval.Count > 0 && this.Page.IsValid) 
                    objAudit.UpdateAuditApproval(LtAuditApproval, GetAccessToken());
                if (this.Page.IsValid)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    BindApprovalSetup(listboxCompany.SelectedValue);
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }

            #endregion
        }
    }
}
