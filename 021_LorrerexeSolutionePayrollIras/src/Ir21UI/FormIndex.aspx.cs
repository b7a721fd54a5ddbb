/*
 * Lists the stored IR21, IR8A, Appendix 2 or Appendix 3 tax records for the login year, and lets
 * the user add, edit or delete them. Page_Load fills the shared item field from login and payroll
 * session values on every request. It then takes the record type from the "param" query string or
 * the radio list. On first load it binds the grid through CommonAdapter. The edit and add buttons
 * redirect to the page for the chosen type, and delete removes the checked rows and rebinds. Each
 * adapter call runs between OpenDB and CloseDB on the base page's DbConn.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using ObjectLayer;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class FormIndex : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Each request gets a fresh page instance, so this object is refilled by Page_Load before
        /// any control event reads it.
        /// </summary>
        private CommonClass item = new CommonClass();
         
        public FormIndex()
        {
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            string strRecordType = string.Empty;
            item.sYear = LoginSession.Year;
            // The IRAS year is one more than the login year, so login year "2023" gives 2024.
            item.iIrasYear = Convert.ToInt16(LoginSession.Year) + 1;
            // The month comes from the LoginToken held in Session rather than from LoginSession,
            // and it must be numeric because it is converted to int below.
            item.sMonth = (((LoginToken)Session["LoginToken"]).Month.ToString()).Trim();
            item.sEmpNo = Lorrerex.WebUtil.LoginSession.EmpNo;
            item.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;
            item.sPeriod = Lorrerex.WebUtil.LoginSession.Period;
            // The date is built from its numeric parts, so it is the first day of the login month
            // under any culture.
            item.dFromDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1);
            // The last day of the month is found by going to the first of the next month and
            // stepping back one day. For 2024 and month 2, 1 Mar minus one day gives 29 Feb.
            item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
            // Periods are year plus a two-digit month. For "2023" this gives 202301 to 202312, and
            // 202201 to 202212 for the prior year.
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
            item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            item.sCompanyCode = PayrollSession.sCompanyCode;
            item.sXquery = PayrollSession.XQuery;
            item.sUquery = EMSGlobal.UserQuery();

            //==== Display Header===//
            lblUserID.Text = PayrollSession.sUserId;
            lblCompany.Text = PayrollSession.sCompanyCode;
            lblCompanyName.Text = PayrollSession.sCompanyCode;
            // An empty query code is shown as "All".
            if (PayrollSession.QueryCode == string.Empty)
            {
                lblQuerySelection.Text = "All";
            }
            else
            {
                lblQuerySelection.Text = PayrollSession.QueryCode;
            }
            lblIrasYear.Text = (Convert.ToInt16(Lorrerex.WebUtil.LoginSession.Year) + 1).ToString() + " ";
            lblAssementYear.Text = " " + Lorrerex.WebUtil.LoginSession.Year + " ";

            // This is cleared on every request, postbacks included.
            Session["add_new_emp_no"] = null;

            // When the caller names a record type, the choice is fixed to it and the radio list is
            // hidden.
            if (Request.QueryString["param"] != null)
            {
                strRecordType = Request.QueryString["param"].ToString();
                rdoControlType.SelectedValue = strRecordType;
                rdoControlType.Visible = false;
                if (strRecordType == "IR21")
                {
                    legnedEntry.InnerText = "IR21 Record";
                }
                if (strRecordType == "IR8A")
                {
                    legnedEntry.InnerText = "IR8A Record";
                }
                if (strRecordType == "APPDX2")
                {
                    legnedEntry.InnerText = "APPDX 2 Record";
                }
                if (strRecordType == "APPDX3")
                {
                    legnedEntry.InnerText = "APPDX 3 Record";
                }
                // Any value is copied into the item here. The legend text changes only for the
                // four known types.
                this.item.UDRecordType = rdoControlType.SelectedValue;
                Session["IR21.EDIT_EMP_NO"] = null;
            }

            if (!IsPostBack)
            {
                OpenDB();
                // Without "param", the first binding defaults to IR21.
                item.UDRecordType = (strRecordType == string.Empty) ? "IR21" : strRecordType;
                BindEmployee(item);
                CloseDB();
            }
            JqueryConfirmDialog(85);
        }

        //====Bind Grid=====//
        protected void BindEmployee(CommonClass item)
        {

            CommonAdapter adap = new CommonAdapter();
            DataTable dtIRSRecord = new DataTable();
            DataTable dtEmployee = new DataTable();
            // The adapter fills two tables by reference, and only the record table is bound to the
            // grid. A false result is raised as an exception carrying the connection's error text.
            bool result = adap.GetUserDefineRecord(ref DbConn, false, item, ref dtIRSRecord, ref dtEmployee);
            if (!result)
            {
                throw new Exception(DbConn.ErrMsg);
            }
            this.gvMain.DataSource = dtIRSRecord;
            this.gvMain.DataBind();
        }
        //===On Control Type Selected Index Changed====//
        protected void rdoControlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            item.UDRecordType = rdoControlType.SelectedValue;
            OpenDB();
            BindEmployee(item);
            CloseDB();
        }
        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox cb = e.Row.FindControl("chkSelectMain") as CheckBox;
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';");
                // The row index passed to the client handler matches the position of that row's
                // checkbox in the "chkSelectMain" array registered at PreRender.
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex.ToString() + ")");
                cb.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex.ToString() + ")");
            }
        }
        protected void gvMain_PreRender(object sender, EventArgs e)
        {
            ClientScriptManager script = Page.ClientScript;
            foreach (GridViewRow row in gvMain.Rows)
            {
                CheckBox checkBox = (CheckBox)row.FindControl("chkSelectMain");
                // Client IDs are added in row order, so script can reach a row's checkbox by its
                // index.
                script.RegisterArrayDeclaration("chkSelectMain", "'" + checkBox.ClientID + "'");
            }
        }

        //======BUTTON LINK CLICK EVENT=======//
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Button b = sender as Button;
            GridViewRow gvr = (GridViewRow)b.NamingContainer;
            // The employee number comes from the grid's data keys, so the grid must list EMP_NO
            // among its DataKeyNames.
            string empNo = gvMain.DataKeys[gvr.RowIndex].Values["EMP_NO"].ToString();

            //===Edit IR21====//
            if (rdoControlType.SelectedValue == "IR21")
            {
                Session["IR21.EMP_NO"] = b.Text.Trim();
                // The number is URL-encoded into Edit_EmpNo, while the session entry holds the
                // clicked button's text.
                Response.Redirect("IR21EmploymentRec2014.aspx?Edit_EmpNo=" + HttpContext.Current.Server.UrlEncode(empNo) + "");
            }
            //===Edit IR8A====//
            else if (rdoControlType.SelectedValue == "IR8A")
            {
                Session["IR21.EMP_NO"] = b.Text.Trim();
                Response.Redirect("IR8A_AdditionalRec.aspx?Edit_EmpNo=" + HttpContext.Current.Server.UrlEncode(empNo) + "");
            }

            //===Edit IR21 Appendix2====//
            else if (rdoControlType.SelectedValue == "APPDX2")
            {
                Session["IR21.EMP_NO"] = b.Text.Trim();
                Response.Redirect("IR21_Appendix2.aspx?Edit_EmpNo=" + HttpContext.Current.Server.UrlEncode(empNo) + "");
            }
            else if (rdoControlType.SelectedValue == "APPDX3")
            {
                Session["IR21.EMP_NO"] = b.Text.Trim();
                Response.Redirect("IR21_Appendix3.aspx?Edit_EmpNo=" + HttpContext.Current.Server.UrlEncode(empNo) + "");
            }
        }

        //==========ADD NEW BUTTON========//
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            // An empty session number and no Edit_EmpNo in the query string put the target page in
            // add mode. Only IR8A also passes link=main.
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
            //==APPENDIX 2==//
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

        //=====DELETE BUTTON=====//
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string strEmpList = string.Empty;
            for (int i = 0; i < gvMain.Rows.Count; i++)
            {
                CheckBox chk1 = (CheckBox)gvMain.Rows[i].FindControl("chkSelectMain");
                if (chk1.Checked)
                {
                    Label lblCode = (Label)gvMain.Rows[i].FindControl("lblCode");
                    // Quotes in each code are doubled, and each code is followed by a
                    // quote-comma-quote separator. Codes A01 and O'B give A01','O''B',' at this
                    // point.
                    strEmpList += lblCode.Text.Trim().Replace("'", "''") + "','";
                }
            }
            // Removing the last three characters drops the trailing separator, leaving A01','O''B.
            // When nothing is checked, the list stays empty.
            if (strEmpList != string.Empty) strEmpList = strEmpList.Substring(0, strEmpList.Length - 3);
            CommonAdapter adap = new CommonAdapter();

            // The table name depends on the selected type and is not set here for any other value.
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
            item.sEmployeeList = strEmpList;
            item.UDRecordType = rdoControlType.SelectedValue;
            OpenDB();
            bool result = adap.GetDeleteRecord(ref DbConn, false, item);
            if (!result)
            {
                throw new Exception(DbConn.ErrMsg);
            }
            // The grid is rebound with the same item, so it reloads the type just deleted from.
            BindEmployee(item);

            // The message box is raised before the connection is closed.
            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Delete);
            CloseDB();
        }
    }
}
