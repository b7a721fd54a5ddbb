/*
 * Collects a period range and a department range for the employee head count report, then hands
 * them to EmpHeadCountReport.aspx. On the first request it fills both period lists from the period
 * table. The period range defaults to January of the login year through the login's current
 * period. It fills both department lists from the DEP table and defaults them to the first and
 * last department rows. Preview copies the choices into session keys, which the report page reads
 * on load, and then redirects there.
 */
using System;
using System.Data;
using System.Linq;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using System.Web.Configuration;
using Lorrerex.eSolution.ePayroll.Adapters;


namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class EmpHeadCountIndex : EPayrollBasePage
    {
        protected string sUserId = string.Empty;
        protected string strYear = string.Empty;

        PeriodAdapter adpPeriod = new PeriodAdapter();
        CompanynameAdapter adpCompany = new CompanynameAdapter();
        protected void Page_Load(object sender, EventArgs e)
        {
            strYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
         
            if (!Page.IsPostBack)
            {
                // Builds the year plus "01", since Convert.ToInt32("01").ToString("00") yields
                // "01"; for example, login year "2024" gives "202401".
                string startPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + Convert.ToInt32("01").ToString("00");
                string endPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();
                BindDDLPeriod(ddlPeriodFrom, startPeriod);
                BindDDLPeriod(ddlPeriodTo, endPeriod);
                BindDDLDepartment(ddlDepFrom);
                // Reads the DEP table that BindDDLDepartment just loaded into the shared dataset;
                // with zero rows the list keeps its bound default selection.
                if (DbConn.dbDataSet.Tables["DEP"].Rows.Count > 0)
                {
                    ddlDepFrom.SelectedValue = DbConn.dbDataSet.Tables["DEP"].Rows[0]["CODE"].ToString().Trim();
                }
                BindDDLDepartment(ddlDepTo);
                if (DbConn.dbDataSet.Tables["DEP"].Rows.Count > 0)
                {
                    // Selects the last department row's CODE, so the default range spans every
                    // loaded department.
                    ddlDepTo.SelectedValue = DbConn.dbDataSet.Tables["DEP"].Rows[(DbConn.dbDataSet.Tables["DEP"].Rows.Count) - 1]["CODE"].ToString().Trim();
                }
            }
        }

        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            this.OpenDB();
            if (!adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0))
                return;

            // Only Value is set, and a ListItem with no Text shows its Value, which is why
            // btnPreview can read SelectedItem.Text for the period.
            foreach (DataRow row in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                ListItem li = new ListItem();
                li.Value = row["PERIOD"].ToString().Trim();
                ddl.Items.Add(li);
            }

            DbConn.dbDataSet.Tables["Period"].Dispose();
            // sPeriod is matched against the trimmed PERIOD values just added.
            ddl.SelectedValue = sPeriod;

            this.CloseDB();
        }
        protected void BindDDLDepartment(DropDownList ddl)
        {
            this.OpenDB();
            if (!adpCompany.OpenTableDepartmentProfile(ref DbConn, false, "DEP"))
                return;

            // Shows DESC to the user and posts CODE as the value.
            ddl.DataSource = DbConn.dbDataSet.Tables["DEP"];
            ddl.DataTextField = "DESC";
            ddl.DataValueField = "CODE";
            ddl.DataBind();

            this.CloseDB();
        }

        protected void btnPreview_Click(object sender, EventArgs e)
        {

            Session["PeriodFrom"] = ddlPeriodFrom.SelectedItem.Text.Trim();
            Session["PeriodTo"] = ddlPeriodTo.SelectedItem.Text.Trim();
            // Both codes and descriptions are stored: the report filters by DepFrom/DepTo and
            // prints DepFromDescr/DepToDescr in its heading.
            Session["DepFrom"] = ddlDepFrom.SelectedValue.Trim();
            Session["DepTo"] = ddlDepTo.SelectedValue.Trim();
            Session["DepFromDescr"] = ddlDepFrom.SelectedItem.Text.Trim();
            Session["DepToDescr"] = ddlDepTo.SelectedItem.Text.Trim();
            Session["UserId"] = sUserId;
            Response.Redirect("EmpHeadCountReport.aspx"); ;
        }
    }
}
