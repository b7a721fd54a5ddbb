/*
 * Lets a user review and adjust, per employee, the hired and resignation dates held in IRAS_HIRED
 * for the login year. Page_Load fills the shared CommonClass from the session and login data. On
 * first load, BindEmployee merges the system-generated dates with any rows already saved in
 * IRAS_HIRED and shows them in the grid. The grid's data key ID links each row to its saved
 * record, and 0 means nothing is saved yet. Save writes every row back inside one transaction,
 * inserting or updating by ID, and Delete removes the checked saved rows so the system dates show
 * again.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using System.Collections.Generic;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_HiredDateAdjustment : EPayrollBasePage
    {
        /// <summary>
        /// Shared parameter object that Page_Load fills and BindEmployee passes to the adapter
        /// queries. It is rebuilt on every request because ASP.NET creates a new page instance each
        /// time.
        /// </summary>
        CommonClass item = new CommonClass();
        EMSGlobal adtEG = new EMSGlobal();

        protected void Page_Load(object sender, EventArgs e)
        {

            item.sCompanyCode = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            item.sProfileCode = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SProfileID.ToString().Trim();

            // Cleared on every request, postbacks included.
            Session["success_year_off_assessment"] = null;

            // In the MCO version from 2017 on, the company is identified by its registration
            // number, so a missing number opens the setup dialog and stops loading. Otherwise, as
            // in the non-MCO branch, the company code "ALL" must first be narrowed to one company.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) >= 2017)
                {
                    item.sRCBNo = EPayrollSession.CompanyRegistrationNumber;
                    if (EPayrollSession.CompanyRegistrationNumber == string.Empty)
                    {
                        JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade, "IRAS_UENSetup.aspx");
                        return;
                    }
                }
                else
                {
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        Lorrerex.WebUtil.MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                        return;
                    }
                }
            }
            else
            {
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    Lorrerex.WebUtil.MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                    return;
                }
            }

            if ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = Lorrerex.WebUtil.LoginSession.Year;
                item.iIrasYear = Convert.ToInt16(Lorrerex.WebUtil.LoginSession.Year) + 1;//add one year for get next year hired date(e.g. processing 2018 year -> cal LOS year(2019 year first) -> get back 2018 year -> 2019 year hired date -> wrong)
                item.sEmpNo = Lorrerex.WebUtil.LoginSession.EmpNo;
                item.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;
                item.sPeriod = Lorrerex.WebUtil.LoginSession.Period;
                // Parsing "31/12/" + year only succeeds when the current culture reads the day
                // before the month. For year "2018" the periods become "201801" to "201812", and
                // the previous-year periods "201701" to "201712".
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            if ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"] != null)
            {
                item.sXquery = EPayrollSession.XQuery;
                item.sUserID = EPayrollSession.sUserId;
                // Overwrites the company code read from the token at the top of Page_Load.
                item.sCompanyCode = EPayrollSession.sCompanyCode;
                item.sCountryName = EPayrollSession.Country;
                // Only SINGAPORE sets a country code; any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;
            item.sUquery = adtEG.EmsGlobalQuery();
            item.IsExcludeIr21Emp = true;

            // Binding only on first load keeps the user's edits in the grid across postbacks; the
            // button handlers rebind on their own.
            if (!IsPostBack)
            {
                OpenDB();
                BindEmployee();
                CloseDB();
            }
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Builds the grid from two adapter reads: dt holds the employees with their system dates,
        /// and dtData holds the adjustments already stored. Both reads must succeed; otherwise the
        /// connection's error message is shown and the grid is not rebound. The caller must open
        /// DbConn first.
        /// </summary>
        protected void BindEmployee()
        {
            CommonAdapter Adt = new CommonAdapter();

            DataTable dt = new DataTable();
            DataTable dtData = new DataTable();
            bool bRes = Adt.IsFutureHiredDateHavePayrollThisYear(ref DbConn, false, item, ref dt, false);
            bool bResult = Adt.GetIrasHiredDate(ref DbConn, false, item, ref dtData);

            if (bRes && bResult)
            {
                // ID defaults to 0 for every employee. Only employees with a stored adjustment get
                // their real ID below, so a 0 later marks an unsaved row.
                DataColumn dcHiredDate = new DataColumn("ID", typeof(int));
                dcHiredDate.DefaultValue = 0;
                dt.Columns.Add(dcHiredDate);

                if (dtData != null && dtData.Rows.Count > 0)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtData.Rows.Count; i++)
                        {
                            // Stored values replace the system ones, with RESIGNATION_DATE feeding
                            // the TERMINATION_DATE column. Only the first row matching the
                            // employee number is updated, and employees found in dtData but not in
                            // dt are ignored.
                            DataRow[] drFilter = dt.Select("EMP_NO = '" + dtData.Rows[i]["EMP_NO"].ToString().Trim() + "'");
                            if (drFilter != null && drFilter.Length > 0)
                            {
                                drFilter[0]["HIRED_DATE"] = dtData.Rows[i]["HIRED_DATE"];
                                drFilter[0]["TERMINATION_DATE"] = dtData.Rows[i]["RESIGNATION_DATE"];
                                drFilter[0]["ID"] = dtData.Rows[i]["ID"];
                                dt.AcceptChanges();
                            }
                        }
                    }
                }
                dt.DefaultView.Sort = "EMP_NAME ASC";
                // ToTable materialises the name sort, so the grid rows, and with them the
                // DataKeys, follow EMP_NAME order.
                dt = dt.DefaultView.ToTable();
                if (dt != null && dt.Rows.Count > 0)
                {
                    gvHiredDate.DataSource = dt;
                    gvHiredDate.DataBind();
                }
                int noChecked = 0;
                for (int i = 0; i < gvHiredDate.Rows.Count; i++)
                {
                    int gridID = Convert.ToInt32(gvHiredDate.DataKeys[i].Values["ID"]);
                    CheckBox chkSelectMain = (CheckBox)gvHiredDate.Rows[i].FindControl("chkSelectMain");
                    TextBox txtHiredDate = (TextBox)gvHiredDate.Rows[i].FindControl("txtHiredDate");
                    TextBox txtTerminateDate = (TextBox)gvHiredDate.Rows[i].FindControl("txtTerminateDate");
                    TextBox txtOriHiredDate = (TextBox)gvHiredDate.Rows[i].FindControl("txtOriHiredDate");
                    if (gridID == 0)//if new employee, dates generated by system get red font and cannot be selected
                    {
                        noChecked = noChecked + 1;
                        if (txtHiredDate.Text.Trim() != string.Empty)
                        {
                            txtHiredDate.ForeColor = System.Drawing.Color.Red;
                        }
                        if (txtTerminateDate.Text.Trim() != string.Empty)
                        {
                            txtTerminateDate.ForeColor = System.Drawing.Color.Red;
                        }
                        chkSelectMain.Enabled = false;
                        chkSelectMain.ToolTip = "Invalid date generate by system.";
                    }
                    else
                    {
                        // For a saved row, a date whose year is after the login year is shown in
                        // red, for example a hired date in 2019 while processing 2018. The
                        // checkbox stays enabled so the record can still be deleted.
                        if (txtHiredDate.Text.Trim() != string.Empty)
                        {
                            if (Convert.ToDateTime(txtHiredDate.Text).Year > Convert.ToInt32(item.sYear))
                            {
                                txtHiredDate.ForeColor = System.Drawing.Color.Red;
                            }
                        }

                        if (txtTerminateDate.Text.Trim() != string.Empty)
                        {
                            if (Convert.ToDateTime(txtTerminateDate.Text).Year > Convert.ToInt32(item.sYear))
                            {
                                txtTerminateDate.ForeColor = System.Drawing.Color.Red;
                            }
                        }
                        chkSelectMain.ToolTip = "Invalid date";
                    }
                    // The original-date box is made read-only in the browser, while the other two
                    // date boxes stay editable.
                    txtOriHiredDate.Attributes.Add("readonly", "readonly");
                }
                // Check-all and Delete are disabled when no row has a saved record, for example 5
                // rows that all have ID 0. They are also disabled when the grid has no rows, since
                // 0 equals 0.
                if (noChecked == gvHiredDate.Rows.Count)
                {
                    chkCheckAll.Enabled = false;
                    btnDelete.Enabled = false;
                }
                else
                {
                    chkCheckAll.Enabled = true;
                    btnDelete.Enabled = true;
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
            }
            // Both checkboxes are cleared after every bind, whether the reads succeeded or failed.
            chkOriginal.Checked = false;
            chkCheckAll.Checked = false;
        }

        /// <summary>
        /// Formats a bound date for the grid. DBNull, null, DateTime's default value and a date
        /// whose short form reads "01/01/1900" all give an empty string. The 1900 check compares
        /// text, so it matches only when the culture's short date format renders that date exactly
        /// so.
        /// </summary>
        public String GetDateFormat(object value)
        {
            if (value != DBNull.Value)
                if (value != null)
                    if (Convert.ToDateTime(value) != new DateTime())
                        if (Convert.ToDateTime(value).ToShortDateString() != "01/01/1900")
                            return Convert.ToDateTime(value).ToShortDateString();
            return "";
        }

        /// <summary>
        /// Registers two client-side arrays, chkSelectMain and chkOriSelect, each holding one
        /// client ID per grid row in row order, so the page's script can find the checkboxes. It
        /// runs on every render, so the arrays match the rows being sent.
        /// </summary>
        protected void gvIncorrect_PreRender(object sender, System.EventArgs e)
        {
            ClientScriptManager cs = Page.ClientScript;
            foreach (GridViewRow Row in gvHiredDate.Rows)
            {
                CheckBox mainChkBox = (CheckBox)Row.FindControl("chkSelectMain");
                cs.RegisterArrayDeclaration("chkSelectMain", "'" + mainChkBox.ClientID + "'");

                CheckBox oriChkBox = (CheckBox)Row.FindControl("chkOriSelect");
                cs.RegisterArrayDeclaration("chkOriSelect", "'" + oriChkBox.ClientID + "'");

            }
        }

        protected void gvIncorrect_RowCreated(object sender, GridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// Writes every grid row to IRAS_HIRED in one transaction, whether or not it was edited.
        /// Date text that Convert.ToDateTime cannot parse throws and jumps to the catch before the
        /// commit.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                CommonAdapter Adt = new CommonAdapter();
                OpenDB();
                DbConn.TransBegin();

                for (int i = 0; i < gvHiredDate.Rows.Count; i++)
                {
                    Dictionary<string, object> dicField = new Dictionary<string, object>();

                    int gridID = Convert.ToInt32(gvHiredDate.DataKeys[i].Values["ID"]);

                    string sHiredDate = ((TextBox)gvHiredDate.Rows[i].FindControl("txtHiredDate")).Text;
                    string sTerminateDate = ((TextBox)gvHiredDate.Rows[i].FindControl("txtTerminateDate")).Text;
                    string sEmpNo = ((Label)gvHiredDate.Rows[i].FindControl("lblEmpNo")).Text;

                    // An empty box stores NULL rather than a date.
                    if (sHiredDate == string.Empty)
                        dicField.Add("HIRED_DATE", DBNull.Value);
                    else
                        dicField.Add("HIRED_DATE", Convert.ToDateTime(sHiredDate));

                    if (sTerminateDate == string.Empty)
                        dicField.Add("RESIGNATION_DATE", DBNull.Value);
                    else
                        dicField.Add("RESIGNATION_DATE", Convert.ToDateTime(sTerminateDate));

                    dicField.Add("EMP_NO", sEmpNo);
                    // IRYEAR is the login year itself, not the iIrasYear plus one that Page_Load
                    // sets up for reading.
                    dicField.Add("IRYEAR", Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year));

                    if (gridID == 0) //save normal IRAS_HIRED
                    {
                        // A failed insert or update only shows the error. The loop goes on to
                        // later rows and the transaction is still committed.
                        if (!Adt.InsertTable(ref DbConn, true, "IRAS_HIRED", dicField))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                        }
                    }
                    else //update IRAS_HIRED
                    {
                        Dictionary<string, object> dicField2 = new Dictionary<string, object>();
                        dicField2.Add("ID", gridID);
                        if (!Adt.UpdateTable(ref DbConn, true, "IRAS_HIRED", dicField, dicField2))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                        }
                    }
                }
                DbConn.TransCommit();
                // Rebinding picks up the IDs of newly inserted rows, so a second Save updates them
                // instead of inserting them again.
                BindEmployee();
                CloseDB();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
            catch (Exception Ex)
            {
                // An exception here skips the commit; closing the connection discards the open
                // transaction.
                CloseDB();
                MsgBoxPayroll(this.Page, MessageIcon.Error, Ex.Message, false, null);
            }
        }

        /// <summary>
        /// Discards unsaved edits by reloading the grid from the database.
        /// </summary>
        protected void btnCacel_Click(object sender, EventArgs e)
        {
            OpenDB();
            BindEmployee();
            CloseDB();
        }

        /// <summary>
        /// Deletes the stored adjustment of each checked row by its ID, in one transaction, so
        /// those employees fall back to their system dates on rebind. Rows with ID 0 had their
        /// checkbox disabled by BindEmployee.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            CommonAdapter Adt = new CommonAdapter();
            OpenDB();
            DbConn.TransBegin();
            for (int i = 0; i < gvHiredDate.Rows.Count; i++)
            {
                Dictionary<string, object> dicField = new Dictionary<string, object>();

                CheckBox chkSelect = ((CheckBox)gvHiredDate.Rows[i].FindControl("chkSelectMain"));
                int gridID = Convert.ToInt32(gvHiredDate.DataKeys[i].Values["ID"]);
                if (chkSelect.Checked)
                {
                    dicField.Add("ID", gridID);
                    if (!Adt.DeleteTable(ref DbConn, true, "IRAS_HIRED", dicField))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                    }
                }
            }
            DbConn.TransCommit();
            BindEmployee();
            CloseDB();
            MsgBoxPayroll(this.Page, MessageIcon.Success, "Data is reset to current Hired Date / Resignation date.", false, null);
            chkCheckAll.Checked = false;
        }

    }
}
