/*
 * Maintains service-year bands and, for each allowance code, the amount stored against every band.
 * On first load the band grid, the allowance list and the allocation grid for the selected code
 * are bound in that order. Picking a code reloads its allocation rows, and Save writes each row's
 * amount back. Adding a band through the grid footer, editing one in place, or deleting one
 * re-binds both grids. Every handler creates its own AllowanceBALClient and access token, and
 * hdnActiveTab carries the tab to show back to the client.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    /// <summary>
    /// Page backing the allowance allocation screen; all data goes through the allowance service,
    /// and grids are re-bound after each change rather than edited locally.
    /// </summary>
    public class AllowAllocation : EPayrollBasePage
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlInputHidden hidLastTab;
        /// <summary>
        /// ID of the band to delete, read by btnDeleteServiceYear_Click; an empty value makes the
        /// delete do nothing.
        /// </summary>
        protected HiddenField hfServiceYearID;
        protected Button btnDeleteServiceYear;
        protected TextBox txtSearch;
        protected ListBox listBoxAllow;
        protected HiddenField hdnActiveTab;
        protected Label lblTab2;
        /// <summary>
        /// Bind writes the loaded allowance code here, and btnSave_Click saves under this label's
        /// text rather than the list's current selection.
        /// </summary>
        protected Label lblALlowcode;
        protected Label lblFromYear;
        protected Label lblToYear;
        protected Label lblAmountPercent;
        protected GridView gvAllocationTable;
        protected Button btnSave;
        protected GridView gvServiceYear;

        /// <summary>
        /// On the first request the band grid is bound before the allowance list, and the
        /// allocation grid is bound last, for whatever code ends up selected.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindServiceYear();
                BindAllowance();
                // Index 0 is the blank item added in BindAllowance, or, for DORVOLOR, its single
                // fixed row; with an empty list this assignment does not select anything.
                listBoxAllow.SelectedIndex = 0;
                // With the blank first item selected, Bind loads with an empty code and leaves
                // Save disabled.
                Bind(listBoxAllow.SelectedValue);
                if (listBoxAllow.SelectedValue == "")
                    btnSave.Enabled = false;
                // Records tab 1 as the last tab on the first request.
                hidLastTab.Value = "1";

            }
            // For DORVOLOR the bands are measured in months and the values are percentages, so the
            // labels are changed on every request.
            if (EPayrollSession.Customize_Company == "DORVOLOR")
            {
                lblAmountPercent.Text = "Percentage (%)";
                lblFromYear.Text = "Service Months (From)";
                lblToYear.Text = "Service Months (To)";
            }

            if (IsPostBack)
            {
                // __EVENTTARGET names the control that raised the postback; when the allowance
                // list posts back, the first tab is kept active.
                string eventTarget = Request.Params["__EVENTTARGET"];
                if(eventTarget=="listBoxAllow")
                hdnActiveTab.Value = "#tabs-1";
            }

        }

        /// <summary>
        /// Fills the allowance list from the service's code and description table for the login
        /// year.
        /// </summary>
        protected void BindAllowance()
        {
            Lorrerex.eSolution.ePayroll.AllowanceService.AllowanceBALClient eservice = new AllowanceService.AllowanceBALClient();
            Lorrerex.eSolution.ePayroll.BO.Period e = new BO.Period();
            AccessToken accesstoken = GetAccessToken();
            e.Year = LoginSession.Year;
            DataTable dt = new DataTable();
            // DORVOLOR gets one fixed allowance code built locally instead of the year's list from
            // the service.
            if (EPayrollSession.Customize_Company == "DORVOLOR")
            {
                dt.Columns.Add(new DataColumn("Allow_Code", typeof(string)));
                dt.Columns.Add(new DataColumn("Desc", typeof(string)));
                DataRow dr1 = dt.NewRow();
                dr1["Allow_Code"] = "SRPB";
                dr1["Desc"] = "SRP ACCOUNT B [SRPB]";
                dt.Rows.Add(dr1);
            }
            else
                dt = eservice.LoadCodeandDescriptionbyYear(e, accesstoken).Tables[0];


        // An empty table binds nothing and inserts no blank item, so the list stays empty.
        if (dt.Rows.Count > 0)
            {
                DataColumn dc = dt.Columns.Add("DESC_CODE");
                // Computed text column built from column positions: column 1 must be the
                // description and column 0 the code, so description "Transport" with code "TPT"
                // shows "Transport [TPT]".
                dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                // The sort is set on DefaultView, which is what a bound DataTable exposes, so the
                // list appears ordered by description.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                listBoxAllow.DataSource = dt;
                listBoxAllow.DataBind();
                // Only non-DORVOLOR lists get the leading blank item, so for DORVOLOR the fixed code
                // is selected by default.
                if(EPayrollSession.Customize_Company != "DORVOLOR")
                listBoxAllow.Items.Insert(0,new ListItem("", ""));
                else
                lblTab2.Text = "Service Month Setup";
            }
        }

        /// <summary>
        /// Binds the band grid. When there are no bands, a zeroed placeholder row is bound and
        /// hidden so the grid still renders its footer, which holds the add controls.
        /// </summary>
        protected void BindServiceYear()
        {
            Lorrerex.eSolution.ePayroll.AllowanceService.AllowanceBALClient eservice = new AllowanceService.AllowanceBALClient();
            AccessToken accesstoken = GetAccessToken();
            DataTable dt = eservice.GetAllocationMaster(accesstoken).Tables[0];
            if (dt == null || dt.Rows.Count == 0)
            {
                DataRow dr = dt.NewRow();
                dr["SERVICE_FROM"] = 0;
                dr["SERVICE_TO"] = 0;
                dr["SERVICE_DESCR"] = "";
                dr["ID"] = 0;
                dt.Rows.Add(dr);
                gvServiceYear.DataSource = dt;
                gvServiceYear.DataBind();
                gvServiceYear.Rows[0].Visible = false;
            }
            else
            {
                gvServiceYear.DataSource = dt;
                gvServiceYear.DataBind();
            }
            // The footer inputs start hidden; the first Add Record click reveals them. This also
            // runs for the hidden placeholder row, because that row counts.
            if (gvServiceYear.Rows.Count > 0)
            {
                TextBox txtYearFrom = (TextBox)gvServiceYear.FooterRow.FindControl("txtNewServiceYearFrom");
                TextBox txtYearTo = (TextBox)gvServiceYear.FooterRow.FindControl("txtNewServiceYearTo");
                TextBox txtDesc = (TextBox)gvServiceYear.FooterRow.FindControl("txtNewDesc");
                txtYearFrom.Visible = false;
                txtYearTo.Visible = false;
                txtDesc.Visible = false;
            }
        }

        /// <summary>
        /// Loads the allocation rows for one code and enables Save only when the code is non-blank
        /// and at least one row came back.
        /// </summary>
        private void Bind(string AllowCode)
        {
            lblALlowcode.Text = AllowCode;

            Lorrerex.eSolution.ePayroll.AllowanceService.AllowanceBALClient eservice = new AllowanceService.AllowanceBALClient();
            AccessToken accesstoken = GetAccessToken();

            DataSet dsSource = eservice.GetAllocationByAllowanceCode(AllowCode, accesstoken);
            gvAllocationTable.DataSource = dsSource;
            gvAllocationTable.DataBind();
            if (gvAllocationTable.Rows.Count == 0 || AllowCode == "")
                btnSave.Enabled = false;
            else
                btnSave.Enabled = true;

        }

        protected void listBoxAllow_SelectedIndexChanged(object sender, EventArgs e)
        {
            hdnActiveTab.Value = "#tabs-1";
            Bind(listBoxAllow.SelectedValue);
            txtSearch.Text = string.Empty;
        }

        /// <summary>
        /// Leaves edit mode by resetting EditIndex and re-binding, which restores the read-only
        /// row.
        /// </summary>
        protected void gvServiceYear_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvServiceYear.EditIndex = -1;
            BindServiceYear();
        }

        /// <summary>
        /// Enters edit mode by setting EditIndex before re-binding, so the chosen row renders its
        /// edit template.
        /// </summary>
        protected void gvServiceYear_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvServiceYear.EditIndex = e.NewEditIndex;
            BindServiceYear();
        }

        /// <summary>
        /// Saves an edited band using the edit template's textboxes and the row's ID data key.
        /// </summary>
        protected void gvServiceYear_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            try
            {
                Lorrerex.eSolution.ePayroll.AllowanceService.AllowanceBALClient eservice = new AllowanceService.AllowanceBALClient();
                AccessToken accesstoken = GetAccessToken();
                TextBox txtServiceYearFrom = (TextBox)gvServiceYear.Rows[e.RowIndex].FindControl("txtServiceYearFrom");
                TextBox txtServiceYearTo = (TextBox)gvServiceYear.Rows[e.RowIndex].FindControl("txtServiceYearTo");
                TextBox txtDesc = (TextBox)gvServiceYear.Rows[e.RowIndex].FindControl("txtDesc");

                // Both bounds are required. Non-numeric text instead makes Convert.ToDecimal
                // throw, and the catch below shows the error message.
                if (txtServiceYearFrom.Text.Trim() == string.Empty || txtServiceYearTo.Text.Trim() == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Service Year From/To cannot be blank.", false, null);
                    return;
                }
                Decimal serviceYearFrom = Convert.ToDecimal(txtServiceYearFrom.Text);
                Decimal serviceYearTo = Convert.ToDecimal(txtServiceYearTo.Text);
                int id = Convert.ToInt32(gvServiceYear.DataKeys[e.RowIndex].Values["ID"]);
                eservice.SaveAllocationService(serviceYearFrom, serviceYearTo, txtDesc.Text.Trim(), id, accesstoken);
                // Edit mode is cleared before re-binding, so the row comes back read-only with the
                // saved values.
                gvServiceYear.EditIndex = -1;
                BindServiceYear();
                // The allocation grid is re-bound as well, so it shows the changed band.
                Bind(listBoxAllow.SelectedValue);
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Returns the footer to its collapsed state and clears the typed values.
        /// </summary>
        protected void btnCancelService_Click(object sender, EventArgs e)
        {
            TextBox txtServiceYearFromFooter = (TextBox)gvServiceYear.FooterRow.FindControl("txtNewServiceYearFrom");
            TextBox txtServiceYearToFooter = (TextBox)gvServiceYear.FooterRow.FindControl("txtNewServiceYearTo");
            TextBox txtDescFooter = (TextBox)gvServiceYear.FooterRow.FindControl("txtNewDesc");
            // This local btnSave is the footer's add button, not the page's btnSave field.
            Button btnSave = (Button)gvServiceYear.FooterRow.FindControl("btnAddNewService");
            Button btnCancel = (Button)gvServiceYear.FooterRow.FindControl("btnCancelService");
            btnSave.Text = "Add Record";
            btnCancel.Visible = false;
            btnSave.CssClass = "addgridBtn";
            txtServiceYearFromFooter.Visible = false;
            txtServiceYearToFooter.Visible = false;
            txtDescFooter.Visible = false;
            txtServiceYearFromFooter.Text = string.Empty;
            txtServiceYearToFooter.Text = string.Empty;
            txtDescFooter.Text = string.Empty;

        }

        /// <summary>
        /// The footer add button works in two steps, keyed on its text. "Add Record" only reveals
        /// the inputs and switches the text to "Update"; a second click validates and saves.
        /// </summary>
        protected void btnAddNewService_Click(object sender, EventArgs e)
        {
            try
            {
                Lorrerex.eSolution.ePayroll.AllowanceService.AllowanceBALClient eservice = new AllowanceService.AllowanceBALClient();
                AccessToken accesstoken = GetAccessToken();
                TextBox txtServiceYearFromFooter = (TextBox)gvServiceYear.FooterRow.FindControl("txtNewServiceYearFrom");
                TextBox txtServiceYearToFooter = (TextBox)gvServiceYear.FooterRow.FindControl("txtNewServiceYearTo");
                TextBox txtDescFooter = (TextBox)gvServiceYear.FooterRow.FindControl("txtNewDesc");
                Button btnSave = (Button)gvServiceYear.FooterRow.FindControl("btnAddNewService");
                Button btnCancel = (Button)gvServiceYear.FooterRow.FindControl("btnCancelService");
                if (btnSave.Text.Trim() == "Add Record")
                {
                    btnSave.Text = "Update";
                    btnCancel.Visible = true;
                    btnSave.CssClass = "savegridBtn";
                    txtServiceYearFromFooter.Visible = true;
                    txtServiceYearToFooter.Visible = true;
                    txtDescFooter.Visible = true;
                }
                else
                {
                    if (txtServiceYearFromFooter.Text.Trim() == string.Empty || txtServiceYearToFooter.Text.Trim() == string.Empty)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Service Year From/To cannot be blank.", false, null);
                        return;
                    }
                    Decimal serviceYearFrom = Convert.ToDecimal(txtServiceYearFromFooter.Text);
                    Decimal serviceYearTo = Convert.ToDecimal(txtServiceYearToFooter.Text);
                    // From must be strictly below To. For example, 5–3 and 5–5 are rejected, while
                    // 0–5 is saved.
                    if (serviceYearFrom >= serviceYearTo)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Service year From cannot be larger or equal than year To.", false, null);
                        return;
                    }
                    // Passes 0 as the ID, where the row update handler passes the row's data key.
                    eservice.SaveAllocationService(Convert.ToDecimal(txtServiceYearFromFooter.Text), Convert.ToDecimal(txtServiceYearToFooter.Text), txtDescFooter.Text.Trim(), 0, accesstoken);
                    BindServiceYear();
                    Bind(listBoxAllow.SelectedValue);
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    btnSave.Text = "Add Record";
                    btnCancel.Visible = false;
                    txtServiceYearFromFooter.Visible = false;
                    txtServiceYearToFooter.Visible = false;
                    txtDescFooter.Visible = false;
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Checks a candidate band against the other rows on the grid's current page. rowindex -1
        /// takes the candidate from the footer; otherwise it comes from that row's edit textboxes.
        /// The candidate is scored by From + To, and every other row must have From &lt; To and a
        /// smaller sum. For example, candidate 10–15 (sum 25) passes against 0–5 (sum 5) but fails
        /// against 20–30 (sum 50). The method returns "" when the candidate passes.
        /// </summary>
        private string ValidateYear(int rowindex)
        {
            Decimal yearValue;
            yearValue = 0;
            for (int i = 0; i < gvServiceYear.Rows.Count; i++)
            {
                Decimal yearFrom, yearTo;
                yearFrom = 0;
                yearTo = 0;
                // The candidate sum is read only while yearValue is still 0. If the candidate sums
                // to 0, it is re-read on each pass and the sum check below is skipped.
                if (yearValue == 0 && rowindex == -1)
                {
                    TextBox txtServiceYearFromFooter = (TextBox)gvServiceYear.FooterRow.FindControl("txtNewServiceYearFrom");
                    TextBox txtServiceYearToFooter = (TextBox)gvServiceYear.FooterRow.FindControl("txtNewServiceYearTo");
                    yearFrom = Convert.ToDecimal(txtServiceYearFromFooter.Text);
                    yearTo = Convert.ToDecimal(txtServiceYearToFooter.Text);
                    yearValue = yearFrom + yearTo;
                }
                else if (yearValue == 0 && rowindex >= 0)
                {
                    TextBox txtServiceYearFrom = (TextBox)gvServiceYear.Rows[rowindex].FindControl("txtServiceYearFrom");
                    TextBox txtServiceYearTo = (TextBox)gvServiceYear.Rows[rowindex].FindControl("txtServiceYearTo");
                    yearFrom = Convert.ToDecimal(txtServiceYearFrom.Text);
                    yearTo = Convert.ToDecimal(txtServiceYearTo.Text);
                    yearValue = yearFrom + yearTo;
                }
                // The row being edited is skipped, because it shows textboxes, not the labels read
                // here.
                if (rowindex != i)
                {
                    Label lblServiceYearFrom = (Label)gvServiceYear.Rows[i].FindControl("lblServiceYearFrom");
                    Label lblServiceYearTo = (Label)gvServiceYear.Rows[i].FindControl("lblServiceYearTo");
                    yearFrom = Convert.ToDecimal(lblServiceYearFrom.Text);
                    yearTo = Convert.ToDecimal(lblServiceYearTo.Text);
                    if (yearFrom >= yearTo)
                        return "Service year From cannot be larger or equal than year To.";
                    if (yearValue != 0 && yearValue <= yearFrom + yearTo)
                        return "Invalid service year from/to in row";
                }
            }
            return "";
        }

        /// <summary>
        /// Saves the allocation amounts in two passes. The first pass validates every row, and the
        /// second runs only if all of them passed, so one bad amount means nothing is saved.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            hdnActiveTab.Value = "#tabs-1";
            Lorrerex.eSolution.ePayroll.AllowanceService.AllowanceBALClient eservice = new AllowanceService.AllowanceBALClient();
            AccessToken accesstoken = GetAccessToken();

            try
            {
                bool valid = true;
                for (int i = 0; i < gvAllocationTable.Rows.Count; i++)
                {
                    TextBox txtAmount = (TextBox)gvAllocationTable.Rows[i].FindControl("txtAmount");
                    // Parses with the current culture. For example, amounts "100" and "abc" set
                    // valid to false, raise one error message for "abc", and nothing is saved.
                    if (Decimal.TryParse(txtAmount.Text, out decimal n))
                    {
                    }
                    else
                    {
                        valid = false;
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid Amount: " + txtAmount.Text, false, null);
                    }
                    // The blank-code check sits inside the row loop, so it runs once per row and
                    // never runs when the grid has no rows.
                    if (listBoxAllow.SelectedValue == "")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Allowance code cannot be blank.", false, null);
                        valid = false;
                    }
                }

                if (valid)
                {

                    for (int i = 0; i < gvAllocationTable.Rows.Count; i++)
                    {
                        TextBox txtAmount = (TextBox)gvAllocationTable.Rows[i].FindControl("txtAmount");
                        // Each row is saved with two data keys: ID for the band and ALSID for the
                        // allowance's allocation record.
                        int serviceYearID = Convert.ToInt32(gvAllocationTable.DataKeys[i].Values["ID"]);
                        int allowAllID = Convert.ToInt32(gvAllocationTable.DataKeys[i].Values["ALSID"]);
                        eservice.SaveAllocationAllowance(lblALlowcode.Text, Convert.ToDecimal(txtAmount.Text), allowAllID, serviceYearID, accesstoken);
                    }

                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Deletes the band whose ID is in hfServiceYearID. A non-numeric value throws in
        /// Convert.ToInt32, and the catch shows the error message.
        /// </summary>
        protected void btnDeleteServiceYear_Click(object sender, EventArgs e)
        {
            string id = hfServiceYearID.Value;
            if (id != string.Empty)
            {
                try
                {
                    Lorrerex.eSolution.ePayroll.AllowanceService.AllowanceBALClient eservice = new AllowanceService.AllowanceBALClient();
                    AccessToken accesstoken = GetAccessToken();
                    eservice.DeleteAllocationService(Convert.ToInt32(id), accesstoken);
                    BindServiceYear();
                    Bind(listBoxAllow.SelectedValue);
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                }
                catch (Exception ex)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
                }
            }
        }

        /// <summary>
        /// Sets the new page index, then re-binds from the service so the grid has data for that
        /// page.
        /// </summary>
        protected void gvServiceYear_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvServiceYear.PageIndex = e.NewPageIndex;
            gvServiceYear.DataBind();
            BindServiceYear();
        }
    }
}
