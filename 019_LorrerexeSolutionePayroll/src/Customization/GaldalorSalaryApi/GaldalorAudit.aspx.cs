/*
 * Shows audit log rows for one pay period and one audit category in a grid. On the first request
 * it opens the database connection, fills the period list with the twelve months of the session
 * year, fills the category list from the adapter, then binds the grid, and closes the connection.
 * Each dropdown change opens the connection again, rebinds the grid from both current selections
 * and closes it. Some grid columns are then hidden depending on the chosen category.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Net.Mail;
using Lorrerex.WebUtil;
using System.Net.Sockets;

namespace Lorrerex.eSolution.ePayroll.Customization.GaldalorSalaryApi
{
    public partial class GaldalorAudit : EPayrollBasePage
    {
        /// <summary>
        /// Postbacks skip this block, so the lists keep their items and the selection handlers
        /// rebind the grid. LoadAuidt reads both dropdown selections, so it has to run after
        /// LoadYears and LoadCategory.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            menu_audit.Attributes.Add("class", "nav-link active");

            if (!IsPostBack)
            {
                OpenDB();
                LoadYears();
                LoadCategory();
                LoadAuidt();
                CloseDB();
            }
        }

        private void LoadYears()
        {
            ddlAuditPeriod.Items.Clear();

            // Get the data's year
            int currentYear = Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year);

            // Text and value are the same yyyyMM string. For example, session year 2024 gives
            // 202401 through 202412.
            for (int i = 1; i <= 12; i++)
            {
                string fullPeriod = currentYear.ToString() + i.ToString("d2");
                string valuePeriod = fullPeriod;
                ddlAuditPeriod.Items.Add(new ListItem(fullPeriod, valuePeriod));
            }

            // If the session period is not one of these twelve values, the first month is
            // selected.
            if (ddlAuditPeriod.Items.FindByValue(Lorrerex.WebUtil.LoginSession.Period) != null)
            {
                ddlAuditPeriod.SelectedValue = Lorrerex.WebUtil.LoginSession.Period;
            }
            else
            {
                ddlAuditPeriod.SelectedIndex = 0;
            }
        }

        private void LoadCategory()
        {
            PaycodeAdapter adapter = new PaycodeAdapter();
            DataTable dt = adapter.LoadAuditCategories(DbConn, false);

            // Initialize the view
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string value = dr["CATEGORY"].ToString();
                    string text = dr["CATEGORY"].ToString();
                    ddlAuditCategory.Items.Add(new ListItem(text, value));
                }

                // Preselects this category once the rows from the adapter have been added.
                ddlAuditCategory.SelectedValue = "EXPORT_SALARY_DETAIL";
            }
        }

        private void LoadAuidt()
        {
            PaycodeAdapter adapter = new PaycodeAdapter();

            DataTable dt = adapter.GaldalorAuditLoad(ref DbConn, false, ddlAuditCategory.SelectedValue, ddlAuditPeriod.SelectedValue);
            gvAuditLog.DataSource = dt;
            gvAuditLog.DataBind();

            // Every column is made visible before the category checks below. Without this, columns
            // hidden for an earlier category would stay hidden after the category changes.
            for (int i = 0; i < gvAuditLog.Columns.Count; i++)
            {
                gvAuditLog.Columns[i].Visible = true;
            }

            // The column indexes refer to positions in the grid's markup.
            if(ddlAuditCategory.SelectedValue == "GALDALOR_COST_CENTRE")
            {
                gvAuditLog.Columns[6].Visible = false;
                gvAuditLog.Columns[7].Visible = false;
            }
            else if(ddlAuditCategory.SelectedValue == "E-PAYROLL")
            {
                // For this category only the first six columns (0 to 5) stay visible.
                for (int i = 6; i < gvAuditLog.Columns.Count; i++)
                    gvAuditLog.Columns[i].Visible = false;
            }
            else if(ddlAuditCategory.SelectedValue == "WS-EXPORT_SALARY_DETAIL")
            {
                gvAuditLog.Columns[9].Visible = false;
                gvAuditLog.Columns[10].Visible = false;
                gvAuditLog.Columns[11].Visible = false;
                gvAuditLog.Columns[12].Visible = false;
            }
        }

        /// <summary>
        /// Runs with the selected period and rebinds the grid. The category selection is kept.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            LoadAuidt();
            CloseDB();
        }

        protected void ddlAuditCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            LoadAuidt();
            CloseDB();
        }
    }
}
