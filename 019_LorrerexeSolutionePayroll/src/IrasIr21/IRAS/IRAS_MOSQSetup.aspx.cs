/*
 * Shows and edits one row per employee of yearly MOSQ and MENDAKI fund amounts for IRAS reporting,
 * and can regenerate those rows from payroll data. Each request, Page_Load rebuilds the shared
 * item field from session values through GetParameterAll, and the event handlers that run after it
 * read that field. GetAllData builds comma-separated employee lists on item, loads the fund rows
 * and binds them to gvTDetail. Generate, Save and Delete each open the connection, change data,
 * call GetAllData to rebind, then close. On multi-company setups where the session company is
 * "ALL", the company comes from a dropdown, and the last choice is kept in session.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
    using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
    using Lorrerex.WebUtil;

    public class IRAS_MOSQSetup : EPayrollBasePage
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected HtmlInputHidden hfDeleteRowID;
        protected HtmlInputHidden TokenValue;
        protected Button btnSave;
        protected Button btnRowDelete;
        protected Label lblCompanyCode;
        protected DropDownList ddlCompanyCodeByRcbNo;
        protected Button btnGenerate;
        protected GridView gvTDetail;

        CommonClass item = new CommonClass();
        /// <summary>
        /// Returns the session employee number, or an empty string when the key is missing or
        /// empty.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null &&
                    Session["IRAS.EMP_NO"]!=null &&
                    Session["IRAS.EMP_NO"].ToString()!=string.Empty)
                {
                    return Session["IRAS.EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Company last picked in the dropdown, saved by
        /// ddlCompanyCodeByRcbNo_SelectedIndexChanged. It is empty until a pick is made, and
        /// BindCompany then falls back to the session company.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null &&
                    Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                {
                    return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A null item means GetParameterAll has already shown a dialog or redirected, so the page
        /// stops before any binding. The dropdown is built only on the first load; postbacks rely
        /// on view state for the grid and dropdown.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Session["success_year_off_assessment"] = null;
            item = GetParameterAll();
            if (item == null)
            {
                return;
            }
            if (EPayrollSession.IsMcoVersion != "1")
            {
                lblCompanyCode.Visible = false;
                ddlCompanyCodeByRcbNo.Visible = false;
            }
            if (!IsPostBack)
            {
                OpenDB();
                // The dropdown applies only to multi-company logins whose session company is
                // "ALL". Otherwise it stays hidden and GetAllData uses the session company.
                if (item.IsMcoVersion &&
                    item.sCompanyCode == "ALL")
                {
                    BindCompany();
                }
                else
                {
                    lblCompanyCode.Visible = false;
                    ddlCompanyCodeByRcbNo.Visible = false;
                }
                GetAllData();
                CloseDB();
            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Collects company, year and user settings from the session into a new parameter object,
        /// or returns null after prompting. From 2017 on, a multi-company login must have a
        /// registration number. Before 2017, and on single-company setups, a concrete company is
        /// required instead of "ALL".
        /// </summary>
        protected CommonClass GetParameterAll()
        {
            CommonClass paraItem = new CommonClass();

            EMSGlobal G = new EMSGlobal();
            paraItem.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;
            paraItem.sCompanyCode = EPayrollSession.sCompanyCode;
            paraItem.sProfileCode = EPayrollSession.sCompanyProfileCode;
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) >= 2017)
                {
                    paraItem.sRCBNo = EPayrollSession.CompanyRegistrationNumber;
                    if (EPayrollSession.CompanyRegistrationNumber == string.Empty)
                    {
                        JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true,
                            JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "IRAS_UENSetup.aspx");
                        return null;
                    }
                }
                else
                {
                    if (paraItem.sCompanyCode.ToUpper() == "ALL")
                    {
                        MsgBox.PromptAndRedirectToParent(Page,
                            "Please select the company",
                            "../../CompanySetup/CompanyAccessRight.aspx");
                        return null;
                    }
                    else
                        paraItem.sCompanyCode = EPayrollSession.sCompanyCode;
                }
            }
            else
            {
                if (paraItem.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBox.PromptAndRedirectToParent(Page,
                        "Please select the company",
                        "../../CompanySetup/CompanyAccessRight.aspx");
                    return null;
                }
                else
                    paraItem.sCompanyCode = EPayrollSession.sCompanyCode;
            }

            if (Session["LoginToken"] != null)
            {
                paraItem.sYear = LoginSession.Year;
                // Example: year "2019" gives iIrasYear 2020, periods "201901" to "201912", and
                // last-year periods "201801" to "201812".
                paraItem.iIrasYear = Convert.ToInt16(LoginSession.Year) + 1;
                paraItem.sEmpNo = LoginSession.EmpNo;
                paraItem.sCycle = LoginSession.Cycle;
                paraItem.sPeriod = LoginSession.Period;
                // Convert.ToDateTime follows the current culture, so the "31/12/" form parses only
                // where the day comes first.
                paraItem.dFromDate = Convert.ToDateTime("01/01/" + paraItem.sYear);
                paraItem.dToDate = Convert.ToDateTime("31/12/" + paraItem.sYear);
                paraItem.sFromPeriod = paraItem.sYear + "01";
                paraItem.sToPeriod = paraItem.sYear + "12";
                paraItem.sFromLastPeriod = (Convert.ToInt16(paraItem.sYear) - 1).ToString() + "01";
                paraItem.sToLastPeriod = (Convert.ToInt16(paraItem.sYear) - 1).ToString() + "12";
            }

            if (Session["EPayrollToken"] != null)
            {
                paraItem.sXquery = EPayrollSession.XQuery;
                paraItem.sUserID = EPayrollSession.sUserId;
                // With no user ID in the session, the login employee number stands in as the user.
                if (string.IsNullOrEmpty(paraItem.sUserID))
                {
                    paraItem.sUserID = paraItem.sEmpNo;
                }
                paraItem.sCountryName = EPayrollSession.Country;
                if (paraItem.sCountryName == "SINGAPORE")
                {
                    paraItem.sCountryCode = "SGD";
                }
            }


            paraItem.sUquery = G.EmsGlobalQuery();

            return paraItem;
        }

        /// <summary>
        /// Fills the company dropdown with companies sharing the session registration number. It
        /// then sets item.sCompanyCode to the selection. Selection order is the saved session
        /// choice, then the current company, then the first entry.
        /// </summary>
        protected void BindCompany()
        {
            if (item.IsMcoVersion &&
                item.sCompanyCode == "ALL")
            {
                DataTable dtList = new DataTable();
                CommonAdapter adp = new CommonAdapter();
                if (!adp.LoadCompanyByUEN(ref DbConn, false, ref dtList, EPayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (dtList.Rows.Count > 0)
                {
                    // Adds a computed column showing the second column followed by the first in
                    // brackets, for example "Acme Pte [C01]". The list is sorted on the second
                    // column.
                    dtList.Columns.Add("DESC_CODE").Expression = dtList.Columns[1].ColumnName +
                                                                 "+' ['+" +
                                                                 dtList.Columns[0].ColumnName + "+']'";
                    dtList.DefaultView.Sort = dtList.Columns[1].ColumnName + " ASC";
                }

                // Binding a DataTable uses its DefaultView, so the sort above applies to the list.
                ddlCompanyCodeByRcbNo.DataSource = dtList;
                ddlCompanyCodeByRcbNo.DataBind();
                if (SESSION_SelectedCompanyCode != string.Empty)
                {
                    if (ddlCompanyCodeByRcbNo.Items.FindByValue(SESSION_SelectedCompanyCode) != null)
                    {
                        ddlCompanyCodeByRcbNo.SelectedValue = SESSION_SelectedCompanyCode;
                    }
                    else
                    {
                        ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                    }
                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                }
                else
                {
                    if (ddlCompanyCodeByRcbNo.Items.FindByValue(item.sCompanyCode) != null)
                    {
                        ddlCompanyCodeByRcbNo.SelectedValue = item.sCompanyCode;
                    }
                    else
                    {
                        ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                    }
                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                }
            }
        }

        /// <summary>
        /// Chooses the company, lists its employees under sPARAM "O", and passes them to
        /// GetAllContributeFund in two joined formats. It then binds the result to the grid.
        /// Callers must open DbConn first. A failed fund query throws with the connection error.
        /// </summary>
        protected void GetAllData()
        {
            if (item.IsMcoVersion &&
                EPayrollSession.sCompanyCode == "ALL")
            {
                item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            }
            else
            {
                item.sCompanyCode = EPayrollSession.sCompanyCode;
            }

            DataTable dtCompany = new DataTable();
            DataTable dt = new DataTable();
            CommonAdapter CommonAdp = new CommonAdapter();
            IRAS_REPORT CommonReport = new IRAS_REPORT();
            string sEmpCommaSeparated = string.Empty;
            string sEmpCommaSeparatedQuotation = string.Empty;

            item.sPARAM = "O";
            CommonAdp.GetAllEmployee(ref DbConn, false, item, ref dtCompany);
            if (dtCompany != null &&
                dtCompany.Rows.Count > 0)
            {
                for (int i = 0; i < dtCompany.Rows.Count; i++)
                {
                    // Example: employees E1 and E2 build "E1,E2," and "E1','E2','". The trims
                    // below remove one and three trailing characters, leaving "E1,E2" and
                    // "E1','E2".
                    sEmpCommaSeparated = sEmpCommaSeparated + dtCompany.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                    sEmpCommaSeparatedQuotation = sEmpCommaSeparatedQuotation +
                                                  dtCompany.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                }
                if (sEmpCommaSeparated != string.Empty)
                {
                    sEmpCommaSeparated = sEmpCommaSeparated.Substring(0, sEmpCommaSeparated.Length - 1);
                }

                if (sEmpCommaSeparatedQuotation != string.Empty)
                {
                    sEmpCommaSeparatedQuotation = sEmpCommaSeparatedQuotation.Substring(0,
                        sEmpCommaSeparatedQuotation.Length - 3);
                }
            }
            item.sEmployeeList = sEmpCommaSeparatedQuotation;

            item.sEmp2 = sEmpCommaSeparatedQuotation;
            item.sEmpAll_SP = sEmpCommaSeparated;

            if (
                !CommonReport.GetAllContributeFund(ref DbConn, ref dt, false, item))
            {
                throw new Exception(DbConn.ErrMsg);
            }


            gvTDetail.DataSource = dt;
            gvTDetail.DataBind();
        }

        /// <summary>
        /// Regenerates MOSQ data for the selected company inside one transaction. Before that, it
        /// drops from the employee lists anyone with an override row for this year and category
        /// "MOSQ".
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            //prepare all
            DataTable dtCompany = new DataTable();
            DataTable dt = new DataTable();
            CommonAdapter CommonAdp = new CommonAdapter();
            IRAS_REPORT CommonReport = new IRAS_REPORT();
            string sEmpCommaSeparated = string.Empty;
            string sEmpCommaSeparatedQuotation = string.Empty;

            if (item.IsMcoVersion)
            {
                item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            }
            item.sPARAM = "O";
            OpenDB();
            if (!CommonAdp.GetAllEmployee(ref DbConn, false, item, ref dtCompany))
            {
                throw new Exception(DbConn.ErrMsg);
            }

            //Add on 2020-12-19  for override by employee
            DataTable dtContribute = new DataTable();
            if (!CommonReport.GetAllContributeFundOverwriteTrue(ref DbConn, false, ref dtContribute, item))
            {
                throw new Exception(DbConn.ErrMsg);
            }
            if (dtContribute != null && dtContribute.Rows.Count > 0)
            {
                // The key on EMP_NO, YEAR and CATEGORY lets Rows.Find look up overrides below. It
                // is set only when rows exist, and Find is called only under the same condition.
                dtContribute.PrimaryKey = new DataColumn[] {
                    dtContribute.Columns["EMP_NO"],
                    dtContribute.Columns["YEAR"],
                    dtContribute.Columns["CATEGORY"]
                };
            }

            if (dtCompany != null &&
                dtCompany.Rows.Count > 0)
            {
                for (int i = 0; i < dtCompany.Rows.Count; i++)
                {

                    //Add on 2020-12-19  for override by employee
                    if (dtContribute != null && dtContribute.Rows.Count > 0)
                    {
                        string v1 = dtCompany.Rows[i]["EMP_NO"].ToString().Trim();
                        string v2 = LoginSession.Year;
                        string v3 = "MOSQ";
                        object[] findTheseVals = new object[] { v1, v2, v3 };
                        // A matching row means this employee's figures were overridden, so the
                        // employee is left out of sEmployeeList, sEmp2 and sEmpAll_SP.
                        DataRow drow = dtContribute.Rows.Find(findTheseVals);
                        if (null != drow)
                        {
                            continue;
                        }
                    }

                    sEmpCommaSeparated = sEmpCommaSeparated + dtCompany.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                    sEmpCommaSeparatedQuotation = sEmpCommaSeparatedQuotation + dtCompany.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                }
                if (sEmpCommaSeparated != string.Empty)
                {
                    sEmpCommaSeparated = sEmpCommaSeparated.Substring(0, sEmpCommaSeparated.Length - 1);
                }
                if (sEmpCommaSeparatedQuotation != string.Empty)
                {
                    sEmpCommaSeparatedQuotation = sEmpCommaSeparatedQuotation.Substring(0, sEmpCommaSeparatedQuotation.Length - 3);
                }
            }

            item.sEmployeeList = sEmpCommaSeparatedQuotation;
            item.sEmp2 = sEmpCommaSeparatedQuotation;
            item.sEmpAll_SP = sEmpCommaSeparated;


            // GenerateMOSQData is called with the true flag while the transaction is open, and
            // receives the full dtCompany table along with the filtered lists on item. A false
            // result rolls back and throws. The grid refreshes only after commit.
            DbConn.TransBegin();
            try
            {

                if (
                    !CommonReport.GenerateMOSQData(ref DbConn, dtCompany, true, item))
                {
                    DbConn.TransRollback();
                    throw new Exception(DbConn.ErrMsg);
                }

                DbConn.TransCommit();

                GetAllData();
                CloseDB();

            }
            catch (Exception)
            {
                DbConn.TransRollback();
                throw;
            }

            // The success message shows only when no exception was raised and page validation
            // passed.
            if (Page.IsValid)
            {
                MsgBoxPayroll(Page, MessageIcon.Success, "Generate successful.");
            }
        }

        /// <summary>
        /// Writes every grid row's override flag and both amounts back by row ID in a single
        /// transaction, so one failed update or bad number leaves nothing saved. The flag is 'T'
        /// when chkOverwrite is ticked and 'F' otherwise. The grid is not rebound here.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            IRAS_REPORT CommonReport = new IRAS_REPORT();

            try
            {
                OpenDB();
                DbConn.TransBegin();
                for (int iRow = 0; iRow < gvTDetail.Rows.Count; iRow++)
                {
                    int iID = Convert.ToInt32(gvTDetail.DataKeys[iRow].Values["ID"]);
                    char bOverwrite = ((CheckBox)gvTDetail.Rows[iRow].FindControl("chkOverwrite")).Checked ? 'T' : 'F';
                    decimal decMosqAmount =
                        ConvertToDecimal(((TextBox)gvTDetail.Rows[iRow].FindControl("txtMosq")).Text);
                    decimal decMandakiAmount =
                        ConvertToDecimal(((TextBox)gvTDetail.Rows[iRow].FindControl("txtMandaki")).Text);
                    if (
                        !CommonReport.UpdateContributeFundAdjustment(ref DbConn, true, iID, decMosqAmount,
                            decMandakiAmount,
                            bOverwrite))
                    {
                        DbConn.TransRollback();
                        throw new Exception(DbConn.ErrMsg);
                    }
                }
                DbConn.TransCommit();
                CloseDB();
            }
            catch (Exception x)
            {
                DbConn.TransRollback();
                throw x;
            }

            if (Page.IsValid)
            {
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
        }

        /// <summary>
        /// Removes whitespace and thousands separators before parsing, so " 1,234.50 " becomes
        /// 1234.50. Empty or non-numeric text throws a FormatException, which in btnSave_Click
        /// rolls back the save.
        /// </summary>
        protected decimal ConvertToDecimal(string Value)
        {
            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }

        /// <summary>
        /// Deletes the fund row whose ID the client placed in hfDeleteRowID, then rebinds the grid.
        /// A non-numeric value throws at conversion. An ID not found among the grid's data keys is
        /// ignored without a message.
        /// </summary>
        protected void btnRowDelete_Click(object sender, EventArgs e)
        {
            int iCID = Convert.ToInt32(hfDeleteRowID.Value);
            if (!IsListedRowID(iCID))
            {
                return;
            }
            IRAS_REPORT CommonReport = new IRAS_REPORT();

            try
            {
                OpenDB();
                if (
                    !CommonReport.DeleteContributeFundByID(ref DbConn, false, iCID))
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                GetAllData();
                CloseDB();
            }
            catch (Exception x)
            {
                throw x;
            }
            if (Page.IsValid)
            {
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
        }

        /// <summary>
        /// Linear scan of the grid's data keys, restored from view state on postback. This limits
        /// deletes to rows the page has actually shown.
        /// </summary>
        private bool IsListedRowID(int iID)
        {
            for (int iRow = 0; iRow < gvTDetail.DataKeys.Count; iRow++)
            {
                if (Convert.ToInt32(gvTDetail.DataKeys[iRow].Values["ID"]) == iID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Saves the new choice in session so BindCompany can restore it, then rebinds the grid.
        /// This local item only feeds that session value. GetAllData works on the field, which it
        /// sets from the dropdown when the session company is "ALL".
        /// </summary>
        protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            CommonClass item = GetParameterAll();
            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;

            OpenDB();
            GetAllData();
            CloseDB();

        }
    }
}
