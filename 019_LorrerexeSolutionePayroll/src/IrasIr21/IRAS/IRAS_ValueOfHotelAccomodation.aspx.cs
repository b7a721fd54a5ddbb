/*
 * Code-behind for a page that lets a user pick an employee and edit one year's record of hotel
 * accommodation days, persons and values, along with home leave passage and related benefit
 * amounts. Page_Load builds the shared CommonClass filter from the session's login and payroll
 * tokens. On the first request it also caches the company's employees in ViewState, binds the
 * employee list and loads the record of the employee remembered under the IRAS.EMP_NO session key.
 * Choosing, paging to or confirming an employee stores that choice under the same key and calls
 * TabPanel3_DataBind, which either fills the form from the stored record or clears it and switches
 * the buttons between new and edit mode. btnSave's CommandArgument carries that mode across
 * postbacks: Save inserts a record and may seed IR8AREC rows, while Edit updates the record by
 * employee and year.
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
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Report.CommonReport;
using Lorrerex.eSolution.ePayroll.Report.CommonReport.InterfaceReport;
using Lorrerex.eSolution.ePayroll.Report.CommReport;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_ValueOfHotelAccomodation : EPayrollBasePage
    {
        /// <summary>
        /// Created fresh in each handler before use; its ErrMsg is what gets shown when a call
        /// returns false.
        /// </summary>
        private Adapters.IRASAdapter irasAdapter;
        private LoginToken loginToken;
        private EPayrollToken ePayrollToken;
        /// <summary>
        /// Filter object filled in Page_Load on every request and passed to GetAllEmployee, so the
        /// employee list depends on the year, periods, company and queries set here.
        /// </summary>
        private CommonClass item = new CommonClass();
        /// <summary>
        /// Result of the latest ROWNO or EMP_NO lookup on the cached employee table, shared by
        /// Paginate and MoveButtonDisable.
        /// </summary>
        private DataRow[] dr;
        private String sPeriod = string.Empty;
        private String Year = string.Empty;
        private int iCalendarYear;

        /// <summary>
        /// Page fields are not kept between requests, so these hold only what the current request
        /// sets; in MoveButtonDisable the total count is the last row index, while in Paginate it
        /// is the row count.
        /// </summary>
        private int intCurIndex;
        private int intTotalcount;

        /// <summary>
        /// Employee chosen earlier in the session; returns an empty string when the key is missing
        /// or holds an empty value, so callers test against string.Empty only.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null &&
                    Session["IRAS.EMP_NO"].ToString() != string.Empty)
                {
                    return Session["IRAS.EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {

            (Master.FindControl("tab3") as HtmlAnchor).Attributes.Add("class", "pressed");
            // Cleared on every request, postbacks included.
            Session["success_year_off_assessment"] = null;
            this.Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            this.hidCalendarDay.Value = CommonAdapter.CalendarDays(this.Year).ToString();
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal eMSGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
            // A company code of ALL, in any letter case, stops the load with a warning, before any
            // dates, periods or employee list are set up.
            this.item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();

            if (this.item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.");
                return;
            }

            if (((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]) != null)
            {
                this.item.sYear = this.loginToken.Year;
                // The IRAS year is the login year plus one, e.g. "2023" gives 2024.
                this.item.iIrasYear = Convert.ToInt16(this.loginToken.Year) + 1;
                this.item.sEmpNo = this.loginToken.EmpNo;
                this.item.sCycle = this.loginToken.Cycle;
                this.item.sPeriod = this.loginToken.Period;
                // The dates are built from the year as 1 January and 31 December.
                this.item.dFromDate = new DateTime(Convert.ToInt32(this.item.sYear), 1, 1);
                this.item.dToDate = new DateTime(Convert.ToInt32(this.item.sYear), 12, 31);
                // Periods are the year followed by a two-digit month, e.g. "2023" gives 202301 to
                // 202312, and the previous-year pair becomes 202201 to 202212.
                this.item.sFromPeriod = this.item.sYear + "01";
                this.item.sToPeriod = this.item.sYear + "12";
                this.item.sFromLastPeriod = (Convert.ToInt16(this.item.sYear) - 1).ToString() + "01";
                this.item.sToLastPeriod = (Convert.ToInt16(this.item.sYear) - 1).ToString() + "12";

                dYearPerDay.Text = CommonAdapter.CalendarDays(this.Year).ToString();
                cdaysperyear.Text = CommonAdapter.CalendarDays(this.Year).ToString();
            }

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]) != null)
            {
                this.item.sXquery = this.ePayrollToken.XQuery;
                this.item.sUserID = this.ePayrollToken.SUserId;
                if (string.IsNullOrEmpty(this.item.sUserID))
                {
                    this.item.sUserID = this.item.sEmpNo;
                }
                // Overwrites the trimmed company code read above with the token's untrimmed value.
                this.item.sCompanyCode = this.ePayrollToken.SCompanyCode;

                this.item.sCountryName = this.ePayrollToken.Country;
                // Only SINGAPORE maps to a currency code; any other country leaves sCountryCode as
                // it was.
                switch (this.item.sCountryName)
                {
                    case "SINGAPORE":
                        this.item.sCountryCode = "SGD";
                        break;
                }
            }

            this.item.sUquery = eMSGlobal.EmsGlobalQuery();

            // The employee table, list binding and record load run only on the first request; on
            // postbacks the table comes back from ViewState and the list from its own state.
            if (!IsPostBack)
            {

                this.Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
                this.iCalendarYear = CommonAdapter.CalendarDays(this.Year);
                // Starts in edit mode; TabPanel3_DataBind and btnNew decide later whether New or
                // Save is usable.
                this.btnSave.CommandArgument = "Edit";

                this.OpenDB();
                // Must run before ddlEmployee_DataBind so the list binds from the table cached in
                // ViewState instead of querying again, and so Paginate and MoveButtonDisable find
                // the table with its ROWNO column.
                this.Employee_GetAll();
                this.ddlEmployee_DataBind();
                // The record loads only when an employee was chosen earlier in the session.
                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new IRASAdapter();
                    // The employee's name is read back from the Temp table of the connection's
                    // data set; a false return shows the adapter error and stops the load.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        this.CloseDB();
                        return;
                    }
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        // SelectedValue is set on the list bound above.
                        this.ddlEmployee.SelectedValue = EMP_NO;
                        this.txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                    }

                    this.TabPanel3_DataBind();
                    // Called after the selection is set, because it looks up the selected
                    // employee's ROWNO to enable the move buttons.
                    this.MoveButtonDisable();
                }
                if (ddlEmployee != null)
                {
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                }
                
                this.CloseDB();

            }

            // Added on every request, postbacks included, so the four rate boxes stay read-only in
            // the browser whatever the panel state.
            this.txtratesetfl.Attributes.Add("disabled", "disabled");
            this.txtRate8to20yearsold.Attributes.Add("disabled", "disabled");
            this.txtPerosn3to7yearold.Attributes.Add("disabled", "disabled");
            this.txtRate3yearsold.Attributes.Add("disabled", "disabled");

        }

        /// <summary>
        /// Same load as the list's selection change, but with the selected value trimmed and
        /// without refreshing the move buttons.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            #region Student Tab
            this.OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                this.CloseDB();
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                // Remembered in session so a later first load of the page reopens this employee.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            this.TabPanel3_DataBind();

            this.CloseDB();
            #endregion
        }

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            #region Student Tab
            this.OpenDB();
            irasAdapter = new IRASAdapter();
            // The value is passed untrimmed here, unlike btnHidden_Click.
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                this.CloseDB();
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            // Refilling the form also decides New, Save and Delete, and the panel state, from
            // whether a record exists for this employee and year.
            this.TabPanel3_DataBind();

            this.MoveButtonDisable();

            this.CloseDB();
            #endregion
        }

        protected void btnNew_Click(object sender, EventArgs e)
        {
            // CommandArgument lives in the button's view state, so "Save" survives to the next
            // postback and sends btnSave_Click down the insert branch.
            btnSave.CommandArgument = "Save";

            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;

            // Clear disables the panel and zeroes the rates, so the panel is enabled again and the
            // rates refilled after it.
            this.TabPanel3_Clear();

            // Fixed rates per band; {0:n2} formats 250 as 250.00 under a culture with a dot as the
            // decimal separator.
            this.txtratesetfl.Text = string.Format("{0:n2}", Convert.ToDecimal(250));
            this.txtRate8to20yearsold.Text = string.Format("{0:n2}", Convert.ToDecimal(100));
            this.txtPerosn3to7yearold.Text = string.Format("{0:n2}", Convert.ToDecimal(50));
            this.txtRate3yearsold.Text = string.Format("{0:n2}", Convert.ToDecimal(25));

            pnl1.Enabled = true;
        }
        
        protected void btnSave_Click(object sender, EventArgs e)
        {
                // Relies on Page_Load having set item's dates earlier in the same request; for a
                // year of 2024, 31 December minus 1 January is 365 days, so the day limit below is
                // 366, and for 2023 it is 365.
                TimeSpan timeSpan = new TimeSpan();
                timeSpan = this.item.dToDate.Subtract(this.item.dFromDate);

                // For each age band, days and persons must be both zero or both above zero. The
                // text must parse as numbers; the bind and clear routines fill these boxes with 0
                // rather than leaving them blank.
                if (decimal.Parse(this.txtDAYSELF.Text) == decimal.Zero && decimal.Parse(this.txtPERSONSELF.Text) > decimal.Zero)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period provided for a. Self/Wife/Child > 20years Old cannot be blank !");
                    return;
                }
                if (decimal.Parse(this.txtDAYSELF.Text) > decimal.Zero && decimal.Parse(this.txtPERSONSELF.Text) == decimal.Zero)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "a. Self/Wife/Child > 20 yrs Old cannot be blank !");
                    return;
                }
                if (decimal.Parse(this.txtDAY8TO20YEAROLD.Text) == decimal.Zero && decimal.Parse(this.txtPERSON8TO20YEAROLD.Text) > decimal.Zero)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period provided for b. Children ages :  8-20 years cannot be blank !");
                    return;
                }
                if (decimal.Parse(this.txtDAY8TO20YEAROLD.Text) > decimal.Zero && decimal.Parse(this.txtPERSON8TO20YEAROLD.Text) == decimal.Zero)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "b. Children ages :  8-20 years  cannot be blank !");
                    return;
                }
                if (decimal.Parse(this.txtDAY3TO7YEAROLD.Text) == decimal.Zero && decimal.Parse(this.txtPERSON3TO7YEAROLD.Text) > decimal.Zero)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period provided for  Children ages :  3-7 years cannot be blank !");
                    return;
                }
                if (decimal.Parse(this.txtDAY3TO7YEAROLD.Text) > decimal.Zero && decimal.Parse(this.txtPERSON3TO7YEAROLD.Text) == decimal.Zero)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "b. Children ages :  3-7 years  cannot be blank!");
                    return;
                }
                if (decimal.Parse(this.txtDAYL3YEAROLD.Text) == decimal.Zero && decimal.Parse(this.txtPERSONL3YEAROLD.Text) > decimal.Zero)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period provided for Children ages : 3 years cannot be blank !");
                    return;
                }
                if (decimal.Parse(this.txtDAYL3YEAROLD.Text) > decimal.Zero && decimal.Parse(this.txtPERSONL3YEAROLD.Text) == decimal.Zero)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Children ages :  3 years  cannot be blank !");
                    return;
                }
                // A positive home passage amount for self needs a status chosen in the list, and a
                // chosen status in turn needs a non-zero cost of home.
                if (this.txtHOME_PASSAGE_SELF.Text != "" && decimal.Parse(this.txtHOME_PASSAGE_SELF.Text) > decimal.Zero && this.ddlQHQStatus.SelectedValue == "")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "OHQ status must be Yes or No!");
                    return;
                }
                if (this.ddlQHQStatus.SelectedValue != "" && decimal.Parse(this.txtCOST_OF_HOME.Text) == decimal.Zero)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Home leave passage cannot be zero.");
                    return;
                }
                // Each band's days may not exceed the days from 1 January to 31 December
                // inclusive, i.e. the span plus one.
                if (this.txtDAYSELF.Text != "" && double.Parse(this.txtDAYSELF.Text) > timeSpan.TotalDays + (double)1)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Days must not be > " + (timeSpan.TotalDays + (double)1).ToString());
                    return;
                }
                if (this.txtDAY8TO20YEAROLD.Text != "" && double.Parse(this.txtDAY8TO20YEAROLD.Text) > timeSpan.TotalDays + (double)1)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Days must not be > " + (timeSpan.TotalDays + (double)1).ToString());
                    return;
                }
                if (this.txtDAY3TO7YEAROLD.Text != "" && double.Parse(this.txtDAY3TO7YEAROLD.Text) > timeSpan.TotalDays + (double)1)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Days must not be > " + (timeSpan.TotalDays + (double)1).ToString());
                    return;
                }
                if (this.txtDAYL3YEAROLD.Text != "" && double.Parse(this.txtDAYL3YEAROLD.Text) > timeSpan.TotalDays + (double)1)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Days must not be > " + (timeSpan.TotalDays + (double)1).ToString());
                    return;
                }

                // The record year is the first four characters of the login period, e.g. a period
                // of 202312 gives 2023.
                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                Dictionary<string, object> dictionary = new Dictionary<string, object>();

                dictionary.Add("EMPCODE", this.ddlEmployee.SelectedValue.Trim());
                dictionary.Add("YEAR", this.Year);
                // Convert.ToDecimal accepts the group separators that the {0:n2} display format
                // adds, so values shown as 1,234.50 post back as 1234.50. The salary, interest,
                // insurance and holiday fields below are passed as trimmed text instead.
                dictionary.Add("COST_OF_HOME", Convert.ToDecimal(this.txtCOST_OF_HOME.Text.Trim()));
                dictionary.Add("DAY3TO7YEAROLD", Convert.ToDecimal(this.txtDAY3TO7YEAROLD.Text.Trim()));
                dictionary.Add("DAY8TO20YEAROLD", Convert.ToDecimal(this.txtDAY8TO20YEAROLD.Text.Trim()));
                dictionary.Add("DAYL3YEAROLD", Convert.ToDecimal(this.txtDAYL3YEAROLD.Text.Trim()));
                dictionary.Add("DAYSELF", Convert.ToDecimal(this.txtDAYSELF.Text.Trim()));
                dictionary.Add("HOME_PASSAGE_CHILD", Convert.ToDecimal(this.txtHOME_PASSAGE_CHILD.Text.Trim()));
                dictionary.Add("HOME_PASSAGE_SELF", Convert.ToDecimal(this.txtHOME_PASSAGE_SELF.Text.Trim()));
                dictionary.Add("HOME_PASSAGE_WIFE", Convert.ToDecimal(this.txtHOME_PASSAGE_WIFE.Text.Trim()));
                dictionary.Add("PERSON3TO7YEAROLD", Convert.ToDecimal(this.txtPERSON3TO7YEAROLD.Text.Trim()));
                dictionary.Add("PERSON8TO20YEAROLD", Convert.ToDecimal(this.txtPERSON8TO20YEAROLD.Text.Trim()));
                dictionary.Add("PERSONL3YEAROLD", Convert.ToDecimal(this.txtPERSONL3YEAROLD.Text.Trim()));
                dictionary.Add("PERSONSELF", Convert.ToDecimal(this.txtPERSONSELF.Text.Trim()));
                dictionary.Add("VALUE3TO7YEAROLD", Convert.ToDecimal(this.txtVALUE3TO7YEAROLD.Text.Trim()));
                dictionary.Add("VALUE8TO20YEAROLD", Convert.ToDecimal(this.txtVALUE8TO20YEAROLD.Text.Trim()));
                dictionary.Add("VALUEL3YEAROLD", Convert.ToDecimal(this.txtVALUEL3YEAROLD.Text.Trim()));
                dictionary.Add("VALUESELF", Convert.ToDecimal(this.txtVALUESELF.Text.Trim()));
                dictionary.Add("SecPctBASE_SALARY", this.txt2PercentBaseSalary.Text.Trim());
                dictionary.Add("QHQ_STATUS", this.ddlQHQStatus.SelectedValue);
                dictionary.Add("INTEREST_PAYMENT", this.txtInterestPayment.Text.Trim());
                dictionary.Add("LIFE_INSURANCE", this.txtLifeInsurance.Text.Trim());
                dictionary.Add("FREE_HOLIDAY", this.txtFreeorSubsidised.Text.Trim());

                this.OpenDB();
                irasAdapter = new IRASAdapter();
                // In edit mode the record to update is matched on employee code and year, passed
                // as a separate key dictionary.
                if (btnSave.CommandArgument == "Edit")
                {
                    Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
                    dictionary2.Add("EMPCODE", this.ddlEmployee.SelectedValue.Trim());
                    dictionary2.Add("YEAR", this.Year);
                    if (!irasAdapter.IRDX8A_Update(ref DbConn, dictionary, dictionary2, false))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, irasAdapter.ErrMsg);
                        this.CloseDB();
                        return;
                    }

                    MsgBoxPayroll(this.Page, MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Update);
                }
                else if (btnSave.CommandArgument == "Save")
                {
                    // A new record gets these fixed default values on top of the entered fields.
                    dictionary.Add("ID_TYPE", "F");
                    dictionary.Add("REC_ID", "O");
                    dictionary.Add("GRATUITY_REMARK", "NA");
                    dictionary.Add("DETAIL_SHARE", "NA");
                    dictionary.Add("BENEFIT_REMARK", "NA");
                    dictionary.Add("LUMPSUM_DESC1", "NA");
                    dictionary.Add("LUMPSUM_DESC2", "NA");
                    dictionary.Add("TAX_REMARK", "NA");
                    dictionary.Add("NO_OF_EMP_SHARE", "0");
                    dictionary.Add("INCOME_TAX", "N");
                    if (!irasAdapter.IRDX8A_Insert(ref DbConn, dictionary, null, true))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        this.CloseDB();
                        return;
                    }

                    bool empty = false;
                    Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal eMSGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
                    DataTable dataTables = new DataTable();
                    // Seeding of IR8AREC follows the flag this check returns: when it stays false,
                    // one row per IR8ATBL entry is written with zero unit and total and the year's
                    // calendar days.
                    eMSGlobal.CheckHasRecord(ref DbConn, true, ref empty, "IR8AREC", "EMPCODE", "YEAR", this.ddlEmployee.SelectedValue, this.Year);
                    if (!empty)
                    {
                        if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref dataTables))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            this.CloseDB();
                            return;
                        }
                        foreach (DataRow row in dataTables.Rows)
                        {
                            Dictionary<string, object> strs = new Dictionary<string, object>();
                            strs.Add("CODE", row["CODE"]);
                            strs.Add("DESC", row["DESC"]);
                            strs.Add("UNIT", 0);
                            strs.Add("EMPCODE", this.ddlEmployee.SelectedValue);
                            strs.Add("YEAR", this.Year);
                            strs.Add("DAY", CommonAdapter.CalendarDays(this.Year));
                            strs.Add("TOTAL", 0);
                            strs.Add("REC_ID", "O");
                            // A failed insert shows the error, calls TransRollback on the
                            // connection and stops, so no later rows are written and the page
                            // stays in Save mode.
                            if (irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", strs))
                            {
                                continue;
                            }
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            this.CloseDB();
                            return;
                        }
                    }
                    MsgBoxPayroll(this.Page, MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);
                    // Rebinding reloads the new record, which leaves Save and Delete enabled and
                    // New disabled.
                    this.TabPanel3_DataBind();
                }
                this.CloseDB();
            // Reached after a successful update or insert, and also when the argument is neither
            // mode; validation and database failures return earlier and leave the mode unchanged.
            this.btnSave.CommandArgument = "Edit";

            this.btnNew.Enabled = false;
            this.btnDelete.Enabled = true;
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Deletes by the same employee code and year key that save uses.
            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            dictionary.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            dictionary.Add("YEAR", Year);

            this.OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.IRDX8A_Delete(ref this.DbConn, dictionary, false))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                this.CloseDB();
                return;
            }
            MsgBoxPayroll(this.Page, MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Delete);
            // After a delete no record is found, so the form is cleared, the panel disabled and
            // only New enabled.
            this.TabPanel3_DataBind();
            this.CloseDB();
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored record, then remembers the current
        /// selection in session.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            this.TabPanel3_DataBind();
            this.CloseDB();
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
        }

        protected void rdoIRASType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Sets the label text and reloads the current employee's record.
            lblRatePerPerson.Text = "Rate per Person p.m $";
            this.OpenDB();
            this.TabPanel3_DataBind();
            this.CloseDB();
        }

        private void ddlEmployee_DataBind()
        {
            DataTable dataTables = new DataTable();
            // When the cached table is missing it queries the employees again but does not store
            // them in ViewState; on failure the list is left empty.
            this.ddlEmployee.Items.Clear();
            if (this.ViewState["TempEmployee"] == null)
            {
                Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter commonAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();
                if (!commonAdapter.GetAllEmployee(ref DbConn, false, this.item, ref dataTables))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dataTables = (DataTable)this.ViewState["TempEmployee"];
            }
            ddlEmployee.DataSource = dataTables;
            ddlEmployee.DataBind();
        }

        private void Employee_GetAll()
        {
            Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter commonAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();
            DataTable dataTables = new DataTable();
            if (!commonAdapter.GetAllEmployee(ref DbConn, false, this.item, ref dataTables))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            // Keying the table on EMP_NO gives each employee number one row, and the table then
            // round-trips in ViewState for Paginate and MoveButtonDisable.
            DataColumn[] dataColumnArray = new DataColumn[1];
            dataColumnArray[0] = dataTables.Columns["EMP_NO"];
            dataTables.PrimaryKey = dataColumnArray;
            this.ViewState["TempEmployee"] = dataTables;
        }

        private void TabPanel3_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();
                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();
                // Loads the selected employee's record for the period's year into the Temp table;
                // on failure the connection is closed here, so callers that close it again run
                // CloseDB twice.
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "O", "", ""))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    this.CloseDB();
                    return;
                }

                DataRow row = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    row = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    // A database null converts to an empty string, so missing values show as 0, or
                    // as 0.00 for amounts.
                    txtDAY3TO7YEAROLD.Text = row["DAY3TO7YEAROLD"].ToString() != string.Empty ? row["DAY3TO7YEAROLD"].ToString().Trim() : "0";
                    txtDAY8TO20YEAROLD.Text = row["DAY8TO20YEAROLD"].ToString() != string.Empty ? row["DAY8TO20YEAROLD"].ToString().Trim() : "0";
                    txtDAYL3YEAROLD.Text = row["DAYL3YEAROLD"].ToString() != string.Empty ? row["DAYL3YEAROLD"].ToString().Trim() : "0";
                    txtDAYSELF.Text = row["DAYSELF"].ToString() != string.Empty ? row["DAYSELF"].ToString().Trim() : "0";
                    txtPERSON3TO7YEAROLD.Text = row["PERSON3TO7YEAROLD"].ToString() != string.Empty ? row["PERSON3TO7YEAROLD"].ToString().Trim() : "0";
                    txtPERSON8TO20YEAROLD.Text = row["PERSON8TO20YEAROLD"].ToString() != string.Empty ? row["PERSON8TO20YEAROLD"].ToString().Trim() : "0";
                    txtPERSONL3YEAROLD.Text = row["PERSONL3YEAROLD"].ToString() != string.Empty ? row["PERSONL3YEAROLD"].ToString().Trim() : "0";
                    txtPERSONSELF.Text = row["PERSONSELF"].ToString() != string.Empty ? row["PERSONSELF"].ToString() : "0";
                    // Amounts are shown in n2 format, e.g. a stored 1234.5 displays as 1,234.50
                    // under a culture with a dot as the decimal separator; an empty base salary
                    // shows as 0.
                    txtVALUESELF.Text = row["VALUESELF"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["VALUESELF"].ToString().Trim())) : "0.00";
                    txtVALUE8TO20YEAROLD.Text = row["VALUE8TO20YEAROLD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["VALUE8TO20YEAROLD"].ToString().Trim())) : "0.00";
                    txtVALUE3TO7YEAROLD.Text = row["VALUE3TO7YEAROLD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["VALUE3TO7YEAROLD"].ToString().Trim())) : "0.00";
                    txtVALUEL3YEAROLD.Text = row["VALUEL3YEAROLD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["VALUEL3YEAROLD"].ToString().Trim())) : "0.00";
                    txt2PercentBaseSalary.Text = row["SecPctBASE_SALARY"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["SecPctBASE_SALARY"].ToString().Trim())) : "0";
                    txtCOST_OF_HOME.Text = row["COST_OF_HOME"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["COST_OF_HOME"].ToString().Trim())) : "0.00";
                    txtHOME_PASSAGE_SELF.Text = row["HOME_PASSAGE_SELF"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["HOME_PASSAGE_SELF"].ToString().Trim())) : "0.00";
                    txtHOME_PASSAGE_WIFE.Text = row["HOME_PASSAGE_WIFE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["HOME_PASSAGE_WIFE"].ToString().Trim())) : "0.00";
                    txtHOME_PASSAGE_CHILD.Text = row["HOME_PASSAGE_CHILD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["HOME_PASSAGE_CHILD"].ToString().Trim())) : "0.00";
                    ddlQHQStatus.SelectedValue = row["QHQ_STATUS"].ToString().Trim();
                    txtInterestPayment.Text = row["INTEREST_PAYMENT"].ToString() != string.Empty ? row["INTEREST_PAYMENT"].ToString().Trim() : "0";
                    txtLifeInsurance.Text = row["LIFE_INSURANCE"].ToString() != string.Empty ? row["LIFE_INSURANCE"].ToString().Trim() : "0";
                    txtFreeorSubsidised.Text = row["FREE_HOLIDAY"].ToString() != string.Empty ? row["FREE_HOLIDAY"].ToString().Trim() : "0";

                    // An existing record puts the page in edit mode: New off, Save and Delete on,
                    // panel open, rates shown.
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    pnl1.Enabled = true;
                    txtratesetfl.Text = string.Format("{0:n2}", Convert.ToDecimal(250));
                    txtRate8to20yearsold.Text = string.Format("{0:n2}", Convert.ToDecimal(100));
                    txtPerosn3to7yearold.Text = string.Format("{0:n2}", Convert.ToDecimal(50));
                    txtRate3yearsold.Text = string.Format("{0:n2}", Convert.ToDecimal(25));
                }
                else
                {
                    // With no record only New is enabled, so btnNew_Click must run before anything
                    // can be saved.
                    this.TabPanel3_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                    pnl1.Enabled = false;
                }
            }
            catch (Exception exception)
            {
                // Any failure is rethrown as a plain Exception carrying only the original message.
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Resets every input to zero, empties the status choice and disables the panel; the button
        /// states are left to the caller.
        /// </summary>
        private void TabPanel3_Clear()
        {
            this.txtCOST_OF_HOME.Text = "0";
            this.txtDAY3TO7YEAROLD.Text = "0";
            this.txtDAY8TO20YEAROLD.Text = "0";
            this.txtDAYL3YEAROLD.Text = "0";
            this.txtDAYSELF.Text = "0";
            this.txtHOME_PASSAGE_CHILD.Text = "0";
            this.txtHOME_PASSAGE_SELF.Text = "0";
            this.txtHOME_PASSAGE_WIFE.Text = "0";
            this.txtPERSON3TO7YEAROLD.Text = "0";
            this.txtPERSON8TO20YEAROLD.Text = "0";
            this.txtPERSONL3YEAROLD.Text = "0";
            this.txtPERSONSELF.Text = "0";
            this.txtVALUE3TO7YEAROLD.Text = "0";
            this.txtVALUE8TO20YEAROLD.Text = "0";
            this.txtVALUEL3YEAROLD.Text = "0";
            this.txtVALUESELF.Text = "0";
            this.ddlQHQStatus.SelectedValue = string.Empty;
            this.txtratesetfl.Text = "0";
            this.txtRate8to20yearsold.Text = "0";
            this.txtPerosn3to7yearold.Text = "0";
            this.txtRate3yearsold.Text = "0";
            this.txt2PercentBaseSalary.Text = "0";
            this.txt2PercentBaseSalary.Text = "0";
            this.txtInterestPayment.Text = "0";
            this.txtLifeInsurance.Text = "0";
            this.txtFreeorSubsidised.Text = "0";

            this.pnl1.Enabled = false;

        }

        protected void Paginate(object sender, CommandEventArgs e)
        {
            this.OpenDB();
            irasAdapter = new IRASAdapter();
            // The row count of the cached employee table; rows are addressed by ROWNO, with
            // "first" as 0 and "last" as count minus 1, e.g. 10 rows give ROWNO 9.
            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    // Finds the current employee's ROWNO and steps one back, e.g. 3 becomes 2.
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString( int.Parse( dr[0]["ROWNO"].ToString()) - 1 )+ "'");
                    }
                    break;
                case "next":
                    // intCurIndex is not carried between requests and holds 0 here, so this check
                    // passes whenever the table has more than one row.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + (intTotalcount - 1) + "'");
                    break;
            }
            // When no row was looked up, for example on an unknown command, the selection is set
            // to an empty value.
            this.ddlEmployee.SelectedValue = (dr != null) ? dr[0]["EMP_NO"].ToString().Trim() : "";

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            // Loads the record of the employee just moved to, then refreshes the move buttons
            // against the new position.
            TabPanel3_DataBind();
            this.CloseDB();
            MoveButtonDisable();
        }

        private void MoveButtonDisable()
        {
            // ROWNO of the selected employee is the current position, or -1 when nothing is
            // selected; intTotalcount becomes the last index, e.g. 5 employees give 4.
            dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
            }
            else
            {
                intCurIndex = -1;
            }
            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count - 1;


            // Any class ending in Bw pairs with a disabled button; all four are greyed when New's
            // argument is AddNew or when no employee is selected.
            if (btnNew.CommandArgument == "AddNew" || intCurIndex == -1)
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
                return;
            }

            // At ROWNO 0, First and Previous are off; at the last index, Next and Last are off; a
            // single employee at 0 gets all four off.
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
    }
}
