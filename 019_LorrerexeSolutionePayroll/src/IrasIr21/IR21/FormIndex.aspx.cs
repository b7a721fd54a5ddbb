/*
 * Lists one kind of user-defined payroll record (IR21, IR8A, APPDX2 or APPDX3) in a grid. Staff
 * can open a record, add a new one or delete the checked rows. On every request Page_Load fills
 * the shared CommonClass field from the login session, and the event handlers rely on those
 * values. The record type comes from the "param" query value, which also hides the type choice, or
 * else from the rdoControlType radio list. Each adapter call runs between OpenDB and CloseDB,
 * which open and close the shared DbConn.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class FormIndex : EPayrollBasePage
    {
        /// <summary>
        /// A new page instance is made for each request, so this object starts empty each time.
        /// ASP.NET runs Page_Load before postback event handlers, so it is filled before they use
        /// it.
        /// </summary>
        CommonClass item = new CommonClass();

        protected void Page_Load(object sender, EventArgs e)
        {
            string sParam = string.Empty;

            item.sYear = Lorrerex.WebUtil.LoginSession.Year; // e.g. 2015
            item.iIrasYear = Convert.ToInt16(Lorrerex.WebUtil.LoginSession.Year) + 1; // e.g. 2016
            // Requires a LoginToken object in session; if it is missing, reading Month throws.
            item.sMonth = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Month.ToString().Trim();
            item.sEmpNo = Lorrerex.WebUtil.LoginSession.EmpNo;
            item.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;
            item.sPeriod = Lorrerex.WebUtil.LoginSession.Period;

            // The string is built day first, so Convert.ToDateTime parses it correctly only under
            // a culture that reads day/month/year.
            item.dFromDate = Convert.ToDateTime("01" + "/" + item.sMonth + "/" + item.sYear); // e.g. 01/01/2015
            // Gets the month's last day by moving to the first of the next month and stepping back
            // a day, e.g. month 2 of 2016 gives 1 Mar 2016, then 29 Feb 2016.
            item.dToDate = (new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1)).AddMonths(1).AddDays(-1); // e.g. 31/12/2015

            item.sFromPeriod = item.sYear + "01"; // e.g. 201501
            item.sToPeriod = item.sYear + "12"; // e.g. 201512

            item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01"; // e.g. 201401
            item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12"; //e.g. 201412

            item.sCompanyCode = EPayrollSession.sCompanyCode;
            item.sXquery = EPayrollSession.XQuery;
            item.sUquery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();

            lblUserID.Text = EPayrollSession.sUserId;
            lblCompany.Text = EPayrollSession.sCompanyCode;
            lblCompanyName.Text = EPayrollSession.sCompanyCode;
            // An empty query code means no query filter is applied, which is shown as "All".
            if (EPayrollSession.QueryCode == string.Empty)
            {
                lblQuerySelection.Text = "All";
            }
            else
            {
                lblQuerySelection.Text = EPayrollSession.QueryCode;
            }

            lblIrasYear.Text = (Convert.ToInt16(Lorrerex.WebUtil.LoginSession.Year) + 1) + " "; // e.g. 2016
            lblAssementYear.Text = " " + Lorrerex.WebUtil.LoginSession.Year + " "; // e.g. 2015

            Session["add_new_emp_no"] = null;

            // A fixed record type from the URL also sets the legend text; any other value leaves
            // the legend unchanged.
            if (Request.QueryString["param"] != null)
            {
                sParam = Request.QueryString["param"].ToString();
                rdoControlType.SelectedValue = sParam;
                rdoControlType.Visible = false;
                if (sParam == "IR21") legnedEntry.InnerText = "IR21 Record";
                if (sParam == "IR8A") legnedEntry.InnerText = "IR8A Record";
                if (sParam == "APPDX2") legnedEntry.InnerText = "APPDX 2 Record";
                if (sParam == "APPDX3") legnedEntry.InnerText = "APPDX 3 Record";
                item.UDRecordType = rdoControlType.SelectedValue;
                Session["IR21.EDIT_EMP_NO"] = null;
            }

            // The grid is bound only on first load; on postbacks it is restored from view state
            // unless a handler rebinds it.
            if (!IsPostBack)
            {
                OpenDB();
                // With no "param", the list defaults to IR21 records.
                item.UDRecordType = sParam == string.Empty ? "IR21" : sParam;
                BindEmployee(item);
                CloseDB();
            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Needs DbConn to be open. The adapter fills the table from the criteria in item,
        /// including UDRecordType; a false result becomes an exception carrying the connection's
        /// error text.
        /// </summary>
        protected void BindEmployee(CommonClass item)
        {
            CommonAdapter objAdapter = new CommonAdapter();
            System.Data.DataTable DataTable = new System.Data.DataTable();

            Boolean bResult = objAdapter.GetUserDefineRecord(ref DbConn, false, item, ref DataTable);
            if (!bResult)
                throw (new Exception(DbConn.ErrMsg));

            gvMain.DataSource = DataTable;
            gvMain.DataBind();
        }

        protected void rdoControlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the record type changes; the session-derived values set earlier in Page_Load
            // this request stay in item.
            item.UDRecordType = rdoControlType.SelectedValue;
            OpenDB();
            BindEmployee(item);
            CloseDB();
        }
        // Jquery Checkbox Selection for multiple delete --- Start   
        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows are skipped. Both the row and its checkbox call the client
            // selection function with the row index.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox cb = e.Row.FindControl("chkSelectMain") as CheckBox;
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';");
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex.ToString() + ")");
                cb.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex.ToString() + ")");
            }
        }

        protected void gvMain_PreRender(object sender, EventArgs e)
        {
            ClientScriptManager CSM = Page.ClientScript;

            // Runs after any rebinding, so the client-side array holds the checkbox IDs of the
            // rows actually rendered.
            foreach (GridViewRow rw in gvMain.Rows)
            {
                CheckBox cb = (CheckBox)rw.FindControl("chkSelectMain");
                CSM.RegisterArrayDeclaration("chkSelectMain", "'" + cb.ClientID + "'");
            }
        }
        // Jquery Checkbox Selection for multiple delete --- End

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            // The button's naming container is its grid row, so its index selects that row's data
            // key. This needs EMP_NO among the grid's DataKeyNames.
            GridViewRow grdrow = (GridViewRow)btn.NamingContainer;
            string sEmpNo = gvMain.DataKeys[grdrow.RowIndex].Values["EMP_NO"].ToString();

            // Each record type stores the button text in session and opens its own edit page,
            // passing the URL-encoded employee number; any other type does nothing.
            if (rdoControlType.SelectedValue == "IR21")
            {
                Session["IR21.EMP_NO"] = btn.Text.Trim();
                Response.Redirect("IR21EmploymentRec2014.aspx?Edit_EmpNo=" + HttpContext.Current.Server.UrlEncode(sEmpNo));
            }
            else if (rdoControlType.SelectedValue == "IR8A")
            {
                Session["IR21.EMP_NO"] = btn.Text.Trim();
                Response.Redirect("IR8A_AdditionalRec.aspx?Edit_EmpNo=" + HttpContext.Current.Server.UrlEncode(sEmpNo));
            }
            else if (rdoControlType.SelectedValue == "APPDX2")
            {
                Session["IR21.EMP_NO"] = btn.Text.Trim();
                Response.Redirect("IR21_Appendix2.aspx?Edit_EmpNo=" + HttpContext.Current.Server.UrlEncode(sEmpNo));
            }
            else if (rdoControlType.SelectedValue == "APPDX3")
            {
                Session["IR21.EMP_NO"] = btn.Text.Trim();
                Response.Redirect("IR21_Appendix3.aspx?Edit_EmpNo=" + HttpContext.Current.Server.UrlEncode(sEmpNo));
            }
        }

        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            // The employee number in session is cleared so the target page starts a new record;
            // only IR8A also passes link=main.
            if (rdoControlType.SelectedValue == "IR21")
            {
                Session["IR21.EMP_NO"] = string.Empty;
                Response.Redirect("IR21EmploymentRec2014.aspx");
            }
            else if (rdoControlType.SelectedValue == "IR8A")
            {
                Session["IR21.EMP_NO"] = string.Empty;
                Response.Redirect("IR8A_AdditionalRec.aspx?link=main");
            }
            else if (rdoControlType.SelectedValue == "APPDX2")
            {
                Session["IR21.EMP_NO"] = string.Empty;
                Response.Redirect("IR21_Appendix2.aspx");
            }
            else if (rdoControlType.SelectedValue == "APPDX3")
            {
                Session["IR21.EMP_NO"] = string.Empty;
                Response.Redirect("IR21_Appendix3.aspx");
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string sEmpList = string.Empty;

            // Joins the codes of the checked rows: for A and B it builds A','B',' and then drops
            // the last three characters to leave A','B. With nothing checked, the list stays
            // empty.
            for (int i = 0; i < gvMain.Rows.Count; i++)
            {
                CheckBox chkSelectSub1 = (CheckBox)gvMain.Rows[i].FindControl("chkSelectMain");
                if (chkSelectSub1.Checked)
                {
                    Label lblEmpNo = (Label)gvMain.Rows[i].FindControl("lblCode");
                    sEmpList = sEmpList + lblEmpNo.Text.Trim() + "','";
                }
            }
            if (sEmpList != string.Empty)
                sEmpList = sEmpList.Substring(0, sEmpList.Length - 3);

            CommonAdapter objAdapter = new CommonAdapter();

            // Chooses the table name matching the selected record type; for any other type
            // sTableName is left unchanged.
            if (rdoControlType.SelectedValue == "IR21")
            {
                item.sTableName = "FORMIR21";
            }
            else if (rdoControlType.SelectedValue == "IR8A")
            {
                item.sTableName = "IRDX8A";
            }
            else if (rdoControlType.SelectedValue == "APPDX2")
            {
                item.sTableName = "APPD2X";
            }
            else if (rdoControlType.SelectedValue == "APPDX3")
            {
                item.sTableName = "APPD3X";
            }

            item.sEmployeeList = sEmpList;
            item.UDRecordType = rdoControlType.SelectedValue;

            OpenDB();
            // The delete uses the list, table name and record type just set on item.
            Boolean bResult = objAdapter.GetDeleteRecord(ref DbConn, false, item);
            if (!bResult)
                throw (new Exception(DbConn.ErrMsg));

            // Rebinds on the same open connection so the grid drops the deleted rows before the
            // success message is shown.
            BindEmployee(item);
            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Delete);
            CloseDB();
        }
    }
}
