/*
 * Edits the mapping between one code picked in ddlEmploymt and the codes listed in gvCodeTable,
 * stored under map type ETT_PGP. Page_Init hooks the master page's Save and Cancel buttons.
 * Page_Load fetches the access token on every request but fills the dropdown and grid only on the
 * first request. Saving gathers every checked grid row into one list for a single SaveMapping
 * call, then reloads the grid from the service. Changing the dropdown or cancelling reloads from
 * the service, so unsaved ticks are discarded.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Data.SqlTypes;
using Microsoft.VisualBasic;
using AjaxControlToolkit;
using System.Net.Security;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Common;
using Lorrerex.Web.Controls.AjaxTab;
using Lorrerex.eSolution.ePayroll.BAL;

#endregion

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class PayGroupMapping : EPayrollBasePage
    {
        /// <summary>
        /// This field is not kept across postbacks, so Page_Load refills it; the click handlers run
        /// later in the page lifecycle and rely on it.
        /// </summary>
        private AccessToken accesstoken;
        #region Page Event

        protected void Page_Load(object sender, EventArgs e)
        {
            // The master must contain an HtmlAnchor with this ID, which is marked as the active
            // navigation link on every request, postbacks included.
            HtmlAnchor anchor = (HtmlAnchor)Master.FindControl("PayGroupMapping");
            anchor.Attributes.Add("class", "nav-link active");

            accesstoken = GetAccessToken();
            if (!IsPostBack)
            {
                // The dropdown is bound first because GridViewBind reads
                // ddlEmploymt.SelectedValue.
                EmploymtDropdown();
                GridViewBind();
            }
            // Java script confirm box
            JqueryConfirmDialog(85);
        }
        protected void Page_Init(object sender, EventArgs e)
        {
            // Event subscriptions are not persisted, so they are added on each request, before
            // postback events are raised.
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterCancelButton_Click += new EventHandler(Master_Cancel_Click);
          
        }

        protected void Master_Save_Click(object sender, EventArgs e)
        {
            CodeBALClient codebal = new CodeBALClient();
            List<OccuMap> selectedLst = new List<OccuMap>();
            try
            {
                OccuMap rec = new OccuMap();

                rec.Code = ddlEmploymt.SelectedValue;
                rec.mapType = "ETT_PGP";

                // A record is built for every row, but only the rows whose checkbox is ticked are
                // added to the list.
                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {
                    rec = new OccuMap();
                    CheckBox chkSelected = (CheckBox)gvCodeTable.Rows[i].FindControl("cbSelectAll_item");
                    Label codeLbl = (Label)gvCodeTable.Rows[i].FindControl("lblCode");

                    rec.Code = ddlEmploymt.SelectedValue;
                    rec.mapType = "ETT_PGP";
                    if (chkSelected.Checked)
                    {
                        rec.Code2 = codeLbl.Text;
                        selectedLst.Add(rec);
                    }
                }
                // The third argument is the record built last: the final grid row's, whether
                // checked or not. With an empty grid, it is the record created before the loop,
                // which holds only Code and mapType.
                codebal.SaveMapping(selectedLst, accesstoken, rec);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Rebinding after the save shows what the service now returns for this code.
            GridViewBind();
            JqueryMsgBox(Page, true, MsgBoxMessageType.Save, "Code Setup", false);

        }

        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
            try
            {
                EmploymtDropdown();
                GridViewBind();
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(Page, ex.Message);
            }
        }
        #endregion
        #region Method
        /// <summary>
        /// Load code detail by code category code
        /// </summary>

        protected void ddlEmploymt_SelectedIndexChanged(object sender, EventArgs e)
        {
            Code rec = new Code();
            rec.Category.Code = ddlEmploymt.SelectedValue;
            GridViewBind();
        }
        private void EmploymtDropdown()
        {
            List<OccuMap> resList = new List<OccuMap>();
            CodeBALClient codebal = new CodeBALClient();
            resList = codebal.LoadDDL(accesstoken, "ETT");
            DataTable dtcat = resList.ToTable();
            if (dtcat.Rows.Count > 0)
            {
                DataColumn txt = dtcat.Columns.Add("DESC_CODE");
                // Computed display column: for example, DESC "Casual" and CODE "C" give "Casual
                // [C]".
                txt.Expression = dtcat.Columns["DESC"].ColumnName + "+' ['+" + dtcat.Columns["CODE"].ColumnName + "+']'";

                // Binding a DataTable goes through its DefaultView, so this sort orders the
                // dropdown items by DESC ascending.
                dtcat.DefaultView.Sort = dtcat.Columns["DESC"].ColumnName + " ASC";
                ddlEmploymt.DataSource = dtcat;
                ddlEmploymt.DataBind();
            }
            else
            {
                // With no rows the dropdown is not rebound, so GridViewBind still reads whatever
                // SelectedValue it already had.
                MsgBox.MsgPrompt(Page, "Category not found.");
            }
        }

        private void GridViewBind()
        {
            CodeBALClient breakbal = new CodeBALClient();
            List<OccuMap> awardlist = new List<OccuMap>();

            OccuMap lv = new OccuMap();
            lv.Code = ddlEmploymt.SelectedValue;
            lv.Code2 = "PGP";
            lv.mapType = "ETT_PGP";
            // Period and year come from the login session, so the grid reflects the user's current
            // payroll period.
            lv.Period.Value = LoginSession.Period;
            lv.Period.Year = LoginSession.Year;
            awardlist = breakbal.LoadByOccupation(accesstoken, lv);

            DataTable dt = awardlist.ToTable();
            Label lblTotalCount = (Label)Master.FindControl("lblTotalCount");
            lblTotalCount.Text = "Total Record(s) Count: " + dt.Rows.Count.ToString();
            gvCodeTable.DataSource = dt;
            gvCodeTable.DataBind();

        }
        #endregion

        #region Controller Property

        public MappingMaster Master
        {
            get
            {
                // This cast requires the page to be hosted in a MappingMaster; the Save and Cancel
                // events and the FindControl lookups depend on it.
                return (MappingMaster)Page.Master;
            }
        }

        #endregion
    }
}
