/*
 * Loads government leave codes into a grid on the first request and, on save, turns every grid row
 * into a Code object that carries the row's code, its description and the leave type picked in its
 * drop-down, then sends the whole list in a single update call. BindGridView serves both the first
 * load and Cancel. Cancel therefore drops unsaved drop-down choices by rebinding from the service.
 * After each bind, the header row is rendered as a table header.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.ClientServices;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using System.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class LeaveCodeAndLeaveTypeMapping : Core.EPayrollBasePage
    {
        #region Page_Load.
        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        CodeBALClient codeBAL;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request keeps the posted-back drop-down selections.
            // Rebinding on every postback would reset them before btnSave_Click reads them.
            if (!this.IsPostBack)
            {
                BindGridView();
            }
        }

        #endregion

        private void BindGridView()
        {
            codeBAL = new CodeBALClient();
            this.accesstoken = GetAccessToken();
            DataSet ds = codeBAL.GetGovernmentLeaveCodeByCategory(accesstoken);
            gvLeaveMappingSetup.DataSource = ds;
            gvLeaveMappingSetup.DataBind();
        }

        /// <summary>
        /// Returns the bound value's string form, trimmed, so " AL " gives "AL" and an all-space
        /// value gives "".
        /// </summary>
        public string GetMAPCODE(object value)
        {
            if (value.ToString().Trim() == "")
            {
                return "";
            }
            else
                return value.ToString().Trim();
        }

        #region Button（Save、Cancel）

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                codeBAL = new CodeBALClient();
                DropDownList ddlLeave = null;
                Code code = null;
                List<Code> codes = new List<Code>();
                this.accesstoken = GetAccessToken();

                // Builds one Code per grid row from the row's two labels and drop-down. The
                // category is fixed to "LEA" for every row.
                for (int i = 0; i < gvLeaveMappingSetup.Rows.Count; i++)
                {
                    code = new Code();
                    Label lblLeaveCode = (Label)gvLeaveMappingSetup.Rows[i].FindControl("lblLeaveCode");
                    Label lblLeaveDesc = (Label)gvLeaveMappingSetup.Rows[i].FindControl("lblLeaveDesc");

                    ddlLeave = ((DropDownList)gvLeaveMappingSetup.Rows[i].FindControl("ddlLeave"));

                    code.CODE = lblLeaveCode.Text.Trim();
                    code.DESC = lblLeaveDesc.Text.Trim();
                    // SelectedValue is "" when the drop-down has no selection, so such a row is
                    // still sent, with an empty map code.
                    code.MAPCODE = ddlLeave.SelectedValue;
                    code.Category.Code = "LEA";

                    codes.Add(code);
                }

                // The list goes out in one call only after every row is read. An exception while
                // reading any row or during the call skips the success box and shows the
                // exception's message instead.
                codeBAL.UpdateLeaveMapCodeWithListObj(codes, accesstoken);

                JqueryMsgBox(this.Page, true, MsgBoxMessageType.Update, "Code Setup", false);
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }
        /// <summary>
        /// Rebinding from the service discards any drop-down changes that were not saved.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            BindGridView();
        }

        #endregion        
        protected void gvLeaveMappingSetup_DataBound(object sender, System.EventArgs e)
        {
            // Skipped when the grid is empty, since there is then no header row to mark.
            if (gvLeaveMappingSetup.Rows.Count > 0)
            {
                // Call the method that sets the Headers Visibility.
                // This will ensure that our Header will be displayed on each page of the GridView when we scroll.
                gvLeaveMappingSetup.UseAccessibleHeader = true;
                // Set the Header to Table Header. (<thead>)
                gvLeaveMappingSetup.HeaderRow.TableSection = TableRowSection.TableHeader;
            }
        }
    }
}
