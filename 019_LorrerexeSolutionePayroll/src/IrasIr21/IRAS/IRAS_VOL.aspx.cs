/*
 * Lets a user pick an employee, optionally within a company chosen from those sharing the
 * session's registration number, and view, generate, edit and delete that employee's twelve
 * monthly employee and employer voluntary amounts (EMPVOL rows) for the login year.
 * GetParameterAll rebuilds a CommonClass of settings from session values on each call.
 * Employee_GetAll fills the employee dropdown and caches the result table in
 * ViewState["TempEmployee"], which Paginate and MoveButtonDisable read through its ROWNO column.
 * GetAllVolByEmpNo binds the grid and switches the Generate, Save and Delete buttons. Every
 * handler opens DbConn before these adapter calls and closes it afterwards, and the session keys
 * IRAS.EMP_NO and IRAS.SelectedCompanyCode carry the selection across requests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.BO.ePayrollVer2;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Core.ePayrollWEB.ePayroll_LIB;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_VOL : EPayrollBasePage
    {
        /// <summary>
        /// Reassigned from GetParameterAll at the start of every Page_Load, which runs before any
        /// postback handler, so handlers see fresh values; it is null when GetParameterAll showed a
        /// dialog or redirect instead.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Scratch state shared by Paginate and MoveButtonDisable. Page fields are not kept between
        /// requests, so each postback starts with dr null and both counters 0.
        /// </summary>
        DataRow[] dr;
        int intCurIndex, intTotalcount;

        /// <summary>
        /// Employee number last stored in session, or an empty string when it is missing or empty.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (this.Session["IRAS.EMP_NO"] != null && this.Session["IRAS.EMP_NO"] != null && this.Session["IRAS.EMP_NO"].ToString() != string.Empty)
                {
                    return this.Session["IRAS.EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Company code saved by ddlCompanyCodeByRcbNo_SelectedIndexChanged, or an empty string
        /// when none is saved.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                {
                    return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// On every request this hides the company selector outside the Mco version and rebuilds
        /// item. Only on the first load, and only when item is not null, does it bind companies,
        /// employees, the grid and the navigation buttons. JqueryConfirmDialog runs on postbacks
        /// too.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (EPayrollSession.IsMcoVersion != "1")
            {
                this.lblCompanyCode.Visible = false;
                this.ddlCompanyCodeByRcbNo.Visible = false;
            }
            this.Session["success_year_off_assessment"] = null;
            item = GetParameterAll();

            if (!IsPostBack && item != null)
            {
                this.OpenDB();

                if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                {
                    this.BindCompany();
                }
                else
                {
                    this.lblCompanyCode.Visible = false;
                    this.ddlCompanyCodeByRcbNo.Visible = false;
                }
                Employee_GetAll();

                // Keeps the session and the dropdown in agreement. A saved employee still in the
                // list is reselected. Otherwise the dropdown's default first entry is written back
                // to session, so later loads start from it.
                if (this.ddlEmployee.Items.Count > 0)
                {
                    if (this.ddlEmployee.Items.FindByValue(EMP_NO) != null)
                    {
                        this.ddlEmployee.SelectedValue = EMP_NO;
                    }
                    else
                    {
                        AddEMP_NOIntoSession(this.ddlEmployee.SelectedValue);
                    }
                }
                GetAllVolByEmpNo();
                MoveButtonDisable();
                this.CloseDB();
            }
            JqueryConfirmDialog(85);
        }

        private void AddEMP_NOIntoSession(string empNo)
        {
            this.Session["IRAS.EMP_NO"] = empNo;
        }

        /// <summary>
        /// Fills the company dropdown only for the Mco version with company code ALL, using
        /// companies loaded for the session's registration number.
        /// </summary>
        protected void BindCompany()
        {
            if (item.IsMcoVersion)
            {
                if (item.sCompanyCode == "ALL")
                {
                    DataTable dt = new DataTable();
                    Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter adapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();

                    if (!adapter.LoadCompanyByUEN(ref this.DbConn, false, ref dt, EPayrollSession.CompanyRegistrationNumber))
                    {
                        this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                        this.CloseDB();
                        return;
                    }

                    if (dt.Rows.Count > 0)
                    {
                        // Adds a computed column that joins the second and first columns, so a row
                        // with name "Alpha" and code "A01" gives "Alpha [A01]". It relies on the
                        // adapter's column order.
                        dt.Columns.Add("DESC_CODE").Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                        // Binding a DataTable goes through its DefaultView, so this sort by the
                        // second column decides the dropdown order.
                        dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                    }
                    this.ddlCompanyCodeByRcbNo.DataSource = dt;
                    this.ddlCompanyCodeByRcbNo.DataBind();
                    // A saved company wins if it is still listed; otherwise the first entry is
                    // used. With nothing saved, an entry matching item.sCompanyCode (here "ALL")
                    // is chosen if present, else the first. Either way item.sCompanyCode ends up
                    // as the selected value.
                    if (SESSION_SelectedCompanyCode != string.Empty)
                    {
                        if (this.ddlCompanyCodeByRcbNo.Items.FindByValue(SESSION_SelectedCompanyCode) != null)
                        {
                            this.ddlCompanyCodeByRcbNo.SelectedValue = SESSION_SelectedCompanyCode;
                        }
                        else
                        {
                            this.ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                        }

                        item.sCompanyCode = this.ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                    else
                    {
                        if (this.ddlCompanyCodeByRcbNo.Items.FindByValue(item.sCompanyCode) != null)
                        {
                            this.ddlCompanyCodeByRcbNo.SelectedValue = item.sCompanyCode;
                        }
                        else
                        {
                            this.ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                        }

                        item.sCompanyCode = this.ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new object on each call and never reuses the item field. It returns null after
        /// opening the registration-number setup dialog (Mco version, login year 2017 or later,
        /// empty registration number). It also returns null after prompting and redirecting when
        /// the company is ALL (non-Mco version, or Mco version before 2017).
        /// </summary>
        protected Lorrerex.eSolution.ePayroll.IrasIr21.Class.CommonClass GetParameterAll()
        {
            CommonClass item = new CommonClass();
            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal ems = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();

            item.IsMcoVersion = (EPayrollSession.IsMcoVersion == "1" ? true : false);
            item.sCompanyCode = EPayrollSession.sCompanyCode;
            item.sProfileCode = EPayrollSession.sCompanyProfileCode;

            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) >= 2017)
                {
                    item.sRCBNo = EPayrollSession.CompanyRegistrationNumber;
                    if (EPayrollSession.CompanyRegistrationNumber == string.Empty)
                    {
                        JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade, "IRAS_UENSetup.aspx");
                        return null;
                    }
                }
                else
                {
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        Lorrerex.WebUtil.MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                        return null;
                    }
                    else
                    {
                        item.sCompanyCode = EPayrollSession.sCompanyCode;
                    }
                }
            }
            else
            {
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    Lorrerex.WebUtil.MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                    return null;
                }
                else
                {
                    item.sCompanyCode = EPayrollSession.sCompanyCode;
                }
            }

            Lorrerex.WebUtil.LoginToken logToken = this.Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
            if (logToken != null)
            {
                item.sYear = Lorrerex.WebUtil.LoginSession.Year;
                // The year used here is the login year plus one; a login year of 2023 gives 2024.
                item.iIrasYear = Convert.ToInt16(Lorrerex.WebUtil.LoginSession.Year) + 1;
                item.sEmpNo = Lorrerex.WebUtil.LoginSession.EmpNo;
                item.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;
                item.sPeriod = Lorrerex.WebUtil.LoginSession.Period;
                // These strings are day-first, so they parse only when the current culture reads
                // dates as dd/MM/yyyy.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                // Periods are yyyyMM strings. Login year 2023 gives 202301 to 202312, and 202201
                // to 202212 for the year before.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            EPayrollToken epToken = this.Session["EPayrollToken"] as EPayrollToken;
            if (epToken != null)
            {
                item.sXquery = EPayrollSession.XQuery;
                item.sUserID = EPayrollSession.sUserId;
                // Falls back to the login employee number, which is set only when a LoginToken was
                // found above.
                if (string.IsNullOrEmpty(item.sUserID))
                    item.sUserID = item.sEmpNo;

                item.sCountryName = EPayrollSession.Country;
                // Only SINGAPORE maps to a code; any other country leaves sCountryCode unset.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        {
                            item.sCountryCode = "SGD";
                            break;
                        }
                }
            }

            item.sUquery = ems.EmsGlobalQuery();

            return item;
        }

        /// <summary>
        /// Fills ddlEmployee from the adapter, filtered by the voluntary-only checkbox through
        /// IsVolOnly. On failure it shows the error and returns with the dropdown already cleared
        /// and the ViewState table unchanged.
        /// </summary>
        private void Employee_GetAll()
        {
            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                item.sCompanyCode = this.ddlCompanyCodeByRcbNo.SelectedValue;
            else
                item.sCompanyCode = EPayrollSession.sCompanyCode;

            this.ddlEmployee.Items.Clear();
            Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter adapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();

            DataTable dt = new DataTable();

            item.IsVolOnly = this.chkOnlyVoluntary.Checked;
            if (!adapter.GetAllEmployee(ref this.DbConn, false, item, ref dt))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                return;
            }
            // EMP_NO becomes the primary key, and setting it throws if the adapter returned
            // duplicate employee numbers. The table is kept in ViewState, so the navigation
            // buttons can use its ROWNO values on postbacks without another query.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["EMP_NO"] };
            this.ViewState["TempEmployee"] = dt;

            if ((dt != null) && (dt.Rows.Count > 0))
            {
                string desc = string.Empty;

                foreach (DataRow dtRow in dt.Rows)
                {
                    // Display order: "1" gives "NAME [NO]", "2" gives the name only, and any other
                    // value gives "NO [NAME]". For example, name "Tan" with number "E01" gives
                    // "E01 [TAN]" by default. The text is upper-cased unless IsNotAutoUpperCase is
                    // "1".
                    if (EPayrollSession.EmployeeDisplaySequence == "1")
                    {
                        desc = dtRow["EMP_NAME"].ToString().Trim() + " [" + dtRow["EMP_NO"].ToString().Trim() + "]";
                    }
                    else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    {
                        desc = dtRow["EMP_NAME"].ToString().Trim();
                    }
                    else
                    {
                        desc = dtRow["EMP_NO"].ToString().Trim() + " [" + dtRow["EMP_NAME"].ToString().Trim() + "]";
                    }

                    // The value is always the trimmed employee number, whatever display text is
                    // built.
                    string value = dtRow["EMP_NO"].ToString().Trim();

                    if (EPayrollSession.IsNotAutoUpperCase != "1")
                        desc = desc.ToUpper();

                    this.ddlEmployee.Items.Add(new ListItem(desc, value));
                }
            }
        }
        /// <summary>
        /// Builds the twelve yyyyMM periods of a year; PadLeft keeps months two digits wide, so
        /// "2023" gives "202301" through "202312".
        /// </summary>
        public List<Period> PeriodInYearRange(string Year)
        {
            List<Period> periodList = new List<Period>();
            for (int i = 1; i <= 12; i++)
            {
                Period period = new Period();
                period.Value = Year.ToString() + i.ToString().PadLeft(2, '0');
                periodList.Add(period);
            }
            return periodList;
        }
        /// <summary>
        /// Needs an open DbConn, so callers wrap it in OpenDB/CloseDB. It uses fresh parameters
        /// from GetParameterAll with the employee taken from the dropdown.
        /// </summary>
        protected void GetAllVolByEmpNo()
        {
            CommonClass item = GetParameterAll();
            item.sEmpNo = ddlEmployee.SelectedValue;
            var adapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRAS_REPORT();
            var dt = new DataTable();
            if (!adapter.GetAllVolByEmpNo(ref this.DbConn, false, ref dt, item))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                return;
            }
            gvTDetail.DataSource = dt;
            gvTDetail.DataBind();
            // When rows exist, editing and deleting are allowed and Generate is disabled. With no
            // rows, only Generate is enabled, so a year is generated once before it can be edited.
            if (gvTDetail.Rows.Count > 0)
            {
                btnGenerate.Enabled = false;
                btnSave.Enabled = true;
                btnRowDelete.Enabled = true;
            }
            else
            {
                btnGenerate.Enabled = true;
                btnSave.Enabled = false;
                btnRowDelete.Enabled = false;
            }
        }

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            LoadData();
            this.CloseDB();
        }

        /// <summary>
        /// Creates the employee's twelve EMPVOL rows for the login year, each with the same amounts
        /// taken from the first row GetVolByEmpNo returns. If the grid already has rows, or the
        /// lookup returns none, nothing is inserted.
        /// </summary>
        protected void LoadData()
        {
            var adapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();
            string empNo = ddlEmployee.SelectedValue;
            List<Period> periodList = PeriodInYearRange(LoginSession.Year);
            var dt = new DataTable();
            if (gvTDetail.Rows.Count > 0)
            {
                return;
            }
            if (!adapter.GetVolByEmpNo(ref this.DbConn, false, empNo, ref dt))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return;
            }

            if ((dt != null) && (dt.Rows.Count > 0))
            {
                DbConn.TransBegin();

                // A database null reads as an empty string through ToString, which
                // ConvertToDecimal turns into 0.
                decimal eeVol = ConvertToDecimal(dt.Rows[0]["EE_VOLNTRY_FUND"].ToString());
                decimal erVol = ConvertToDecimal(dt.Rows[0]["ER_VOLNTRY_FUND"].ToString());

                // All twelve inserts share one transaction, and a failed insert rolls it back so
                // no partial year is left. For example, amounts 100 and 50 for 2023 give rows
                // 202301 to 202312, each with EE_VOL 100 and ER_VOL 50.
                for (int i = 0; i < periodList.Count; i++)
                {
                    Dictionary<string, object> inParam = new Dictionary<string, object>();
                    inParam.Add("EMP_NO", empNo);
                    inParam.Add("PERIOD", periodList[i].Value);
                    inParam.Add("EE_VOL", eeVol);
                    inParam.Add("ER_VOL", erVol);

                    if (!adapter.InsertTable(ref this.DbConn, true, "EMPVOL", inParam))
                    {
                        this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                        DbConn.TransRollback();
                        this.CloseDB();
                        return;
                    }
                }
                DbConn.TransCommit();

                // Rebinds the grid after commit, which also disables Generate and enables Save and
                // Delete.
                GetAllVolByEmpNo();
            }

        }

        /// <summary>
        /// Writes every grid row back to EMPVOL by its ID data key. Row i of the grid pairs with
        /// DataKeys[i], and the two text boxes are parsed by ConvertToDecimal. The commit and
        /// success message happen only when Page.IsValid.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            var adapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();

            if (gvTDetail.Rows.Count > 0)
            {
                for (int i = 0; i < this.gvTDetail.Rows.Count; i++)
                {
                    int iD = Convert.ToInt32(this.gvTDetail.DataKeys[i].Values["ID"]);
                    // Input such as "1,234.50" becomes 1234.50 and blank becomes 0. Other
                    // non-numeric text throws FormatException.
                    decimal EeVol = ConvertToDecimal(((TextBox)gvTDetail.Rows[i].FindControl("txtEEVol")).Text);
                    decimal ErVol = ConvertToDecimal(((TextBox)gvTDetail.Rows[i].FindControl("txtERVol")).Text);

                    Dictionary<string, object> dicNew = new Dictionary<string, object>();
                    Dictionary<string, object> dicWhere = new Dictionary<string, object>();

                    dicNew.Add("EE_VOL", EeVol);
                    dicNew.Add("ER_VOL", ErVol);
                    dicWhere.Add("ID", iD);

                    if (!adapter.UpdateTable(ref this.DbConn, true, "EMPVOL", dicNew, dicWhere))
                    {
                        this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                        DbConn.TransRollback();
                        this.CloseDB();
                        return;
                    }
                }

            }

            if (Page.IsValid)
            {
                this.DbConn.TransCommit();
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);
            }
            this.CloseDB();
        }

        /// <summary>
        /// Treats an empty string as 0. Otherwise it trims, removes every comma, and parses with
        /// the current culture, so "  1,000 " gives 1000; this assumes the comma is the thousands
        /// separator.
        /// </summary>
        protected decimal ConvertToDecimal(string Value)
        {
            if (Value == string.Empty)
                return 0;

            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }


        /// <summary>
        /// Deletes all of the selected employee's EMPVOL rows from yyyy01 to yyyy12 of the login
        /// year, not a single row. It then reloads the grid, which re-enables Generate.
        /// </summary>
        protected void btnRowDelete_Click(object sender, EventArgs e)
        {

            string empNo = ddlEmployee.SelectedValue;
            string fromPeriod = Lorrerex.WebUtil.LoginSession.Year + "01";
            string toPeriod = Lorrerex.WebUtil.LoginSession.Year + "12";
            Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter adapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();
            try
            {
                this.OpenDB();
                if (!adapter.DeleteVolByEmpNoAndPeriodRage(ref DbConn, false, empNo, fromPeriod, toPeriod))
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }

                GetAllVolByEmpNo();
                this.CloseDB();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // The success message is shown only when Page.IsValid.
            if (Page.IsValid)
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Delete);
            }
        }

        /// <summary>
        /// Only the grid and its action buttons refresh here. The session employee and the
        /// navigation buttons are not recalculated.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OpenDB();
            GetAllVolByEmpNo();
            this.CloseDB();
        }

        /// <summary>
        /// Moves through employees by the 0-based ROWNO column of the cached table. First selects
        /// ROWNO 0 and Last selects count minus 1. Prev and Next look up the current employee's
        /// ROWNO and step by one; with 5 employees at ROWNO 2, Next gives 3 and Last gives 4.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            // In this method intTotalcount holds the row count, while MoveButtonDisable stores the
            // last index in it.
            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + System.Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    // intCurIndex is not kept between requests, so unless something earlier in
                    // this request set it, it holds 0 at this check.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + System.Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + System.Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // Selects the found employee, reloads its grid and recalculates the navigation
            // buttons.
            ddlEmployee.SelectedValue = (dr != null) ? dr[0]["EMP_NO"].ToString().Trim() : "";
            this.OpenDB();
            GetAllVolByEmpNo();
            this.CloseDB();
            MoveButtonDisable();
        }

        /// <summary>
        /// Sets the navigation buttons from the selected employee's ROWNO and the last index (row
        /// count minus 1). It needs ViewState["TempEmployee"] and a matching row when an employee
        /// is selected.
        /// </summary>
        private void MoveButtonDisable()
        {
            if ((DataTable)ViewState["TempEmployee"] != null)
            {
                if (((DataTable)ViewState["TempEmployee"]).Rows.Count > 0)
                {
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                }
            }

            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            // At index 0, First and Previous are disabled and switch to their "Bw" CSS classes. At
            // the last index, Next and Last are disabled the same way. With 3 employees at ROWNO
            // 2, only First and Previous stay enabled. With one employee, or no selection (both
            // values 0), all four are disabled.
            if (intCurIndex == 0)
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                btnFirst.Enabled = true;
                btnFirst.CssClass = "moveFirst";
                btnPrevious.Enabled = true;
                btnPrevious.CssClass = "movePrevious";
            }

            if (intCurIndex == intTotalcount)
            {
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                btnLast.Enabled = true;
                btnLast.CssClass = "moveLast";
                btnNext.Enabled = true;
                btnNext.CssClass = "moveNext";
            }
        }

        /// <summary>
        /// Reloads the employee list with the new voluntary-only filter, using the same steps as
        /// the first page load: restore or store the session employee, then refresh the grid and
        /// navigation buttons.
        /// </summary>
        protected void chkOnlyVoluntary_CheckedChanged(object sender, EventArgs e)
        {
            this.OpenDB();
            Employee_GetAll();
            if (this.ddlEmployee.Items.Count > 0)
            {
                if (this.ddlEmployee.Items.FindByValue(EMP_NO) != null)
                {
                    this.ddlEmployee.SelectedValue = EMP_NO;
                }
                else
                {
                    AddEMP_NOIntoSession(this.ddlEmployee.SelectedValue);
                }
            }

            GetAllVolByEmpNo();
            MoveButtonDisable();
            this.CloseDB();
        }

        /// <summary>
        /// Saves the chosen company under IRAS.SelectedCompanyCode, which BindCompany reads to
        /// reselect it on a later first load. The grid is cleared before the employee list and grid
        /// are reloaded.
        /// </summary>
        protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            CommonClass item = GetParameterAll();
            item.sCompanyCode = this.ddlCompanyCodeByRcbNo.SelectedValue;
            this.Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;
            this.gvTDetail.DataSource = null;
            this.gvTDetail.DataBind();

            this.OpenDB();
            Employee_GetAll();
            if (this.ddlEmployee.Items.Count > 0)
            {
                if (this.ddlEmployee.Items.FindByValue(EMP_NO) != null)
                {
                    this.ddlEmployee.SelectedValue = EMP_NO;
                }
                else
                {
                    AddEMP_NOIntoSession(this.ddlEmployee.SelectedValue);
                }
            }

            GetAllVolByEmpNo();
            MoveButtonDisable();
            this.CloseDB();
        }
    }
}
