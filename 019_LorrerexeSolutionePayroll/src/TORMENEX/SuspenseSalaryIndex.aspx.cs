/*
 * Collects the criteria for the suspense salary report and passes them on through the session. On
 * the first load it fills the period list, selects the period built from the login token's year
 * and month, and prefills the employee range with the first and last employee numbers. Two lookup
 * buttons open a modal employee grid and record in btnHidden which box the chosen row should fill.
 * Preview stores the period, the range, the user id and the page-break choice in the session, then
 * redirects to SuspenseSalaryReport.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


using Infragistics.WebUI.UltraWebGrid;
using ICSharpCode.SharpZipLib.Zip;



using RestSharp;
using Newtonsoft.Json;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;

using EO.Web;
using Aspose.Cells;


using System.ServiceModel;

using FlexCel.Report;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;

using AjaxControlToolkit;
using System.Net.Mail;
using System.Net.Mime;

namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class SuspenseSalaryIndex : EPayrollBasePage
    {
        private PeriodAdapter adpPeriod = new PeriodAdapter();
        private EmployeeAdapter adpEmp = new EmployeeAdapter();

        protected string strCycle = string.Empty;
        protected string strPeriod = string.Empty;
        protected string strMonth = string.Empty;
        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        protected string strQueryString = string.Empty;
        protected string sUserId = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            if (!Page.IsPostBack)
            {
                BindDDLPeriod();
                // Year and month are joined as strings, so together they must match a PERIOD value
                // exactly; for example, "2024" and "03" give "202403".
                string sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month;
                ddlPeriod.SelectedValue = sYear;

                OpenDB();
                // Both lookups run on the same open connection before it is closed.
                this.txtEmpNoFrom.Text = adpEmp.GetFirstEmpNo(ref DbConn,false);
                this.txtEmpNoTo.Text = adpEmp.GetLastEmpNo(ref DbConn, false);
                CloseDB();
            }
        }

        /// <summary>
        /// Each item gets only a Value, which ASP.NET also shows as its text.
        /// </summary>
        protected void BindDDLPeriod()
        {
            OpenDB();

            if (!adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0))
            {
                return;
            }
            else
            {
                foreach (DataRow row in DbConn.dbDataSet.Tables["Period"].Rows)
                {
                    ListItem li = new ListItem();
                    li.Value = row["PERIOD"].ToString().Trim();
                    ddlPeriod.Items.Add(li);
                }
                DbConn.dbDataSet.Tables["Period"].Dispose();
            }

            CloseDB();
        }

        /// <summary>
        /// btnHidden's text records which box the grid selection will fill. The popup is shown and
        /// the grid is rebound on every click.
        /// </summary>
        protected void btnEmpNoFrom_Click(object sender, EventArgs e)
        {
            btnHidden.Text = "FROM";
            ModalPopupExtenderEmployee.Show();
            BindGridEmployee();
        }

        protected void btnEmpNoTo_Click(object sender, EventArgs e)
        {
            btnHidden.Text = "TO";
            ModalPopupExtenderEmployee.Show();
            BindGridEmployee();
        }

        protected void BindGridEmployee()
        {
            OpenDB();

            EmployeeAdapter adpEmp = new EmployeeAdapter();
            if (!adpEmp.OpenTableEmployeeProfile(ref DbConn, false, "EMP"))
            {
                return;
            }
            else
            {
                GridEmployee.DataSource = DbConn.dbDataSet.Tables["EMP"];
                GridEmployee.DataBind();

                DbConn.dbDataSet.Tables["EMP"].Dispose();
            }

            CloseDB();
        }

        /// <summary>
        /// Cell index 1 is the row's second cell. Its text goes into the box chosen by btnHidden,
        /// and any marker other than "FROM" fills the To box.
        /// </summary>
        protected void GridEmployee_SelectedIndexChanging(object sender, GridViewSelectEventArgs e)
        {
            GridViewRow gvrow = GridEmployee.Rows[e.NewSelectedIndex];

            if (btnHidden.Text.ToString().Trim() == "FROM")
            { this.txtEmpNoFrom.Text = gvrow.Cells[1].Text.Trim().ToString(); }
            else
            { this.txtEmpNoTo.Text = gvrow.Cells[1].Text.Trim().ToString(); }
        }

        /// <summary>
        /// The popup is shown again first, because the postback would otherwise close it. The grid
        /// is filtered on the search box text, and "FALSE" is written into the response when the
        /// adapter fails.
        /// </summary>
        protected void btnEmpSearch_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderEmployee.Show();
            OpenDB();
            string sEmpNo = txtEmployee.Text.ToString().Trim();

            EmployeeAdapter adpEmp = new EmployeeAdapter();
            if (!adpEmp.OpenTableEmployeeProfileByFilter(ref DbConn, false, sEmpNo, "EMP_BY_NO"))
            {
                Response.Write("FALSE");
                return;
            }
            else
            {
                // When nothing matches, the grid keeps its earlier rows.
                if (DbConn.dbDataSet.Tables["EMP_BY_NO"].Rows.Count == 0)
                {
                    CloseDB();
                    return;
                }
                GridEmployee.DataSource = DbConn.dbDataSet.Tables["EMP_BY_NO"];
                GridEmployee.DataBind();

                DbConn.dbDataSet.Tables["EMP_BY_NO"].Dispose();
            }

            CloseDB();
        }

        /// <summary>
        /// These session keys are the hand-off to the report page. The period is the selected
        /// item's text, which equals its value here.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            Session["strPeriod"] = ddlPeriod.SelectedItem.Text.Trim().ToString();
           
            Session["strEmpNoFrom"] = txtEmpNoFrom.Text.Trim().ToString();
            Session["strEmpNoTo"] = txtEmpNoTo.Text.Trim().ToString();
            Session["sUserId"] = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();

            // The check box is stored as "1" when checked and "0" otherwise.
            if (this.chbPage.Checked)
            { Session["sPage"] = "1"; }
            else
            { Session["sPage"] = "0"; }

            Response.Redirect("SuspenseSalaryReport.aspx");
        }
    }
}
