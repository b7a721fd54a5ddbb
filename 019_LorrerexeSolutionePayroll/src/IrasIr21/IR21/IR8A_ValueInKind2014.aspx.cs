/*
 * An ASP.NET Web Forms page that shows and edits one employee's IRDX8A row for a tax year and a
 * REC_ID of "O" or "P": address, occupation dates, furniture and rent figures, and the other
 * value-in-kind amounts. Page_Load works out the employee from the query string or session and
 * fills the shared CommonClass context. On the first load it caches the employee list in
 * Session["TempEmployee"] and binds the form. Employee changes, paging and the address-type radio
 * all end in TabPanel2_DataBind, which reads the row by employee, year and AddType. Save
 * validates, recalculates through CalculateRV and then inserts or updates inside a transaction.
 * Every handler that reads data calls base.OpenDB before the adapter calls and base.CloseDB
 * afterwards.
 */
#region "Using"

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.Properties;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.WebUtil;
using Lorrerex.Utility;
using Lorrerex.Solution.Shared.Library.Global.DataType;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
#endregion

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    /// <summary>
    /// Code-behind for the IR8A value-in-kind form. It uses DbConn, OpenDB, CloseDB and
    /// MsgBoxPayroll from EPayrollBasePage; adapters in this class fill named tables in
    /// DbConn.dbDataSet, and the code then reads those tables.
    /// </summary>
    public class IR8A_ValueInKind2014 : EPayrollBasePage
    {

        #region "Variable"
        /// <summary>
        /// Created fresh inside each handler that needs it. Its ErrMsg is shown whenever one of its
        /// calls returns false.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter irasAdapter;
        private Lorrerex.WebUtil.LoginToken loginToken;
        private EPayrollToken ePayrollToken;
        /// <summary>
        /// Set from the address-type radio list on every load, so each request uses its own value.
        /// It picks the REC_ID ("O" or "P") that is read, updated and inserted.
        /// Page_Load resets it to "O" on every first load, and rdoIrasAddress_CheckedChanged
        /// changes it.
        /// </summary>
        private string AddType = "";
        /// <summary>
        /// Query context passed to CommonAdapter: company, year, period range, user and the query
        /// strings. Page_Load fills it on every request, before any handler runs.
        /// </summary>
        private CommonClass item = new CommonClass();
        /// <summary>
        /// Row set shared by Paginate and MoveButtonDisable. Both fill it from
        /// Session["TempEmployee"] through DataTable.Select filters.
        /// </summary>
        private DataRow[] dr = null;
        private string sPeriod = string.Empty;
        /// <summary>
        /// Page_Load sets this from loginToken.Year on every request. The first load and the data
        /// handlers replace it with the first four characters of the login period, so "201403"
        /// becomes "2014".
        /// </summary>
        private string Year = string.Empty;
        private int iCalendarYear = 0;
        /// <summary>
        /// Position and row count used by the paging logic. Because the page object is built anew
        /// for each request, these start at 0 until MoveButtonDisable assigns them.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;
        #endregion
        #region "Controls"
        protected UpdatePanel UpdatePanel1;
        protected ValidationSummary vsDetail;
        protected HtmlTable Table1;
        protected Button btnFirst;
        protected Button btnPrevious;
        protected Button btnNext;
        protected Button btnLast;
        protected Button btnNew;
        protected Button btnSave;
        protected Button btnDelete;
        protected Button btnCancel;
        protected Label Label2;
        protected CustomDropDown.ePayrollDropDown ddlEmployee;
        protected RadioButtonList rdoIrasAddress;
        protected Label lblTotalCount;
        protected Panel Panel2;
        protected TextBox txtOCCP_FROM;
        protected TextBox txtOCCP_TO;
        protected TextBox txtNO_OF_EMP_SHARE;
        protected TextBox txtNO_OF_DAY;
        protected TextBox txtAVRentPaindbyEmployer;
        protected RequiredFieldValidator RequiredFieldValidator4;
        protected TextBox txtADDR1;
        protected TextBox txtAvPremisesForPeriodProvide;
        protected TextBox txtADDR2;
        protected TextBox txtTOT_OF_FURNITURE;
        protected TextBox txtADDR3;
        protected TextBox txtRentPaidByEmp;
        protected TextBox txtPOSTAL;
        protected CheckBox chkIsAddress;
        protected TextBox txtRentPaidEmpe;
        protected DropDownList ddlTypeofFurnished;
        protected TextBox txtTaxableValue;
        protected Button btnCalculate;
        protected CheckBox chkOverwrite;
        protected TextBox txtPUBLICUTILITIES;
        protected TextBox txtTEL;
        protected TextBox txtPAGER;
        protected TextBox txtSUITCASE;
        protected TextBox txtGOLFBAG;
        protected TextBox txtCAMERA;
        protected TextBox txtSERVANT;
        protected TextBox txtDRIVER;
        protected TextBox txtUPKEEP;
        /// <summary>
        /// Holds CommonAdapter.CalendarDays(Year), rewritten on every load. CalculateRV divides the
        /// occupied days by this value.
        /// </summary>
        protected HtmlInputHidden hidCalendarDay;
        protected HtmlInputHidden hidIsDataChanged;
        /// <summary>
        /// Its click handler reloads the record for the selected employee. It does not refresh the
        /// employee list or the paging buttons.
        /// </summary>
        protected Button btnHidden;
        #endregion
        #region "Properties"
        /// <summary>
        /// Returns the session value, or an empty string when the session entry is missing or
        /// empty. Page_Load's edit-mode load runs only when this is non-empty.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IR21.EMP_NO"] != null)
                { if (Session["IR21.EMP_NO"].ToString() != string.Empty)return Session["IR21.EMP_NO"].ToString(); }
                return string.Empty;
            }
        }
        /// <summary>
        /// Provide EDIT_EMP_NO.
        /// </summary>
        private string EDIT_EMP_NO
        {
            get
            {
                if (Session["IR21.EDIT_EMP_NO"] != null)
                { if (Session["IR21.EDIT_EMP_NO"].ToString() != string.Empty)return Session["IR21.EDIT_EMP_NO"].ToString(); }
                return string.Empty;
            }           
        }
        #endregion

        #region "Page Event"
        /// <summary>
        /// Page_Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks the master page's tab5 link as active on every request, postbacks included. If
            // the master page has no tab5 control, the cast result is null and the Attributes call
            // fails.
            HtmlAnchor linkReports = (HtmlAnchor)this.Master.FindControl("tab5");
            linkReports.Attributes.Add("class", "nav-link active");
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            EMSGlobal eMsGlo = new EMSGlobal();
            AddType = rdoIrasAddress.SelectedValue == "1" ? "O" : "P";
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            // When the token's company code is "ALL", only the warning is shown. Everything else
            // in the load is skipped, so no employee or record is bound.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Please select the company.", false, null);
            }

            else
            {
                txtOCCP_FROM.Attributes.Add("readonly", "readonly");
                txtOCCP_TO.Attributes.Add("readonly", "readonly");
                #region "Get UD_EMPNO"
                // Chooses the employee in priority order: the Edit_EmpNo query string first, then
                // Session["add_new_emp_no"] (which also sets IsAddNew), then the stored
                // IR21.EDIT_EMP_NO. If none of these is present, the IR21 session keys are left
                // unchanged.
                if (Request.QueryString["Edit_EmpNo"] != null)
                {
                    item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                    Session["IR21.EMP_NO"] = item.UDEditEmpNo;
                    Session["IR21.EDIT_EMP_NO"] = item.UDEditEmpNo;
                }
                else
                {
                    if (Session["add_new_emp_no"] != null)
                    {
                        Session["IR21.EMP_NO"] = (string)Session["add_new_emp_no"];
                        item.UDEditEmpNo = (string)Session["add_new_emp_no"];
                        item.IsAddNew = true;
                    }
                    else if (Session["IR21.EDIT_EMP_NO"] != null)
                    {
                        item.UDEditEmpNo = (string)Session["IR21.EDIT_EMP_NO"];
                        Session["IR21.EMP_NO"] = item.UDEditEmpNo;
                        Session["IR21.EDIT_EMP_NO"] = item.UDEditEmpNo;
                    }
                }
                #endregion
                #region "Query Data"
                if ((LoginToken)Session["LoginToken"] != null)
                {
                    item.sYear = loginToken.Year;
                    // The IRAS year is one after the login year, so a login year of "2014" gives
                    // 2015.
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.sMonth = loginToken.Month;
                    item.sEmpNo = loginToken.EmpNo;
                    item.sCycle = loginToken.Cycle;
                    item.sPeriod = loginToken.Period;
                    // The From and To dates cover only the login month, not the whole year. For
                    // month "03" of "2014", dToDate is 1 March plus one month minus one day, which
                    // is 31 March 2014.
                    item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                    item.dToDate = (new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1)).AddMonths(1).AddDays(-1);
                    // The period ranges are year-and-month strings covering the whole year:
                    // "201401" to "201412", and "201301" to "201312" for the year before.
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                    item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                    item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                }

                // Falls back to the login employee number when the token has no user id. A country
                // code is set only for "SINGAPORE"; for any other country it keeps whatever value
                // it had.
                if ((EPayrollToken)Session["EPayrollToken"] != null)
                {
                    item.sXquery = ePayrollToken.XQuery;
                    item.sUserID = ePayrollToken.SUserId;
                    if (string.IsNullOrEmpty(item.sUserID))
                    {
                        item.sUserID = item.sEmpNo;
                    }
                    item.sCompanyCode = ePayrollToken.SCompanyCode;
                    item.sCountryName = ePayrollToken.Country;
                    switch (item.sCountryName)
                    {
                        case "SINGAPORE": item.sCountryCode = "SGD"; break;
                    }

                }

                #endregion
                item.sUquery = eMsGlo.EmsGlobalQuery();
                Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
                // Year here is still loginToken.Year. The day count in the hidden field is what
                // CalculateRV divides by on later postbacks.
                hidCalendarDay.Value = CommonAdapter.CalendarDays(Year).ToString();
                iCalendarYear = CommonAdapter.CalendarDays(Year);
                // Re-applied on every request, so the furniture total box is editable only while
                // the Overwrite box is ticked.
                if (chkOverwrite.Checked) txtTOT_OF_FURNITURE.Enabled = true;
                else txtTOT_OF_FURNITURE.Enabled = false;
                // First-load setup: the "1" radio item (REC_ID "O"), Edit mode for the Save
                // button, and an open connection that the edit-mode load below relies on.
                if (!IsPostBack)
                {
                    rdoIrasAddress.SelectedValue = "1";
                    AddType = "O";
                    btnSave.CommandArgument = "Edit";
                    base.OpenDB();

                    sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                    // Year is taken from the period's first four characters, the same way the
                    // save, delete and bind methods take it.
                    Year = sPeriod.Substring(0, 4).Trim();

                    #region "EditMode,Loading Record"
                    if (EMP_NO != string.Empty)
                    {

                        irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
                        // If the employee lookup fails, the error is shown, the connection is
                        // closed and the rest of the first-load setup is skipped, including the
                        // paging buttons and the count label.
                        if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                            base.CloseDB();
                            return;
                        }

                        // Read before the next calls, because TabPanel2_DataBind later reuses the
                        // "Temp" table name for the IRDX8A row.
                        bool bEmpFound = DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0;
                        // Must run before ddlEmployee_DataBind. It stores the IR21 employee list
                        // in Session["TempEmployee"], which the bind then reads instead of
                        // querying the full employee list.
                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        // EMP_NO is selected only if it exists in the list. Otherwise the dropdown
                        // keeps its default first item, and that is the employee the next bind
                        // loads.
                        if (bEmpFound && ddlEmployee.Items.FindByValue(EMP_NO) != null)
                        {
                            ddlEmployee.SelectedValue = EMP_NO;
                        }
                        TabPanel2_DataBind();
                    }
                    #endregion
                    MoveButtonDisable();
                    txtNO_OF_DAY.Attributes.Add("readonly", "readonly");
                    // The label shows the number of employees in the list.
                    if (ddlEmployee != null) lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                    base.CloseDB();
                }
                // Runs on every request. With an empty employee list, all four record action
                // buttons stay disabled, whatever the bind set.
                if (ddlEmployee.Items.Count == 0)
                {
                    btnNew.Enabled = false;
                    btnSave.Enabled = false;
                    btnCancel.Enabled = false;
                    btnDelete.Enabled = false;
                }
                JqueryConfirmDialog(85);
            }
        }
        #endregion

        #region "Change Event"

        /// <summary>
        /// btnHidden_Click
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            // Reloads the current dropdown employee. Session["IR21.EMP_NO"] changes only when the
            // employee row is found, but the form is rebound in either case.
            base.OpenDB();
            irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                base.CloseDB();
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }
                TabPanel2_DataBind();
                base.CloseDB();
            }
        }

        /// <summary>
        /// Changed Event for Employee dropdown
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Unlike btnHidden_Click, this handler also rebuilds Session["TempEmployee"] and
            // resets the paging buttons after the rebind.
            base.OpenDB();
            irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                base.CloseDB();
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }              
                Employee_GetAll();
                TabPanel2_DataBind();
                MoveButtonDisable();
                base.CloseDB();
            }           
        }     
        #endregion
        #region "Action Event"

        /// <summary>
        /// btnNew_Click
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            // The "Save" argument makes btnSave_Click insert a new IRDX8A row instead of updating
            // one.
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            Panel2.Enabled = true;
            // Resets the form to blank defaults. The furnished type becomes N and the sharing
            // count becomes 1.
            TabPanel2_Clear();
            txtTOT_OF_FURNITURE.Text = "0.00";

            // With the type reset to N by TabPanel2_Clear, the employer annual-value box ends up
            // disabled and showing 0.00.
            if (ddlTypeofFurnished.SelectedValue == "P" || ddlTypeofFurnished.SelectedValue == "F")
            {
                txtAVRentPaindbyEmployer.Enabled = true;
            }
            else if (ddlTypeofFurnished.SelectedValue == "N")
            {
                txtAVRentPaindbyEmployer.Enabled = false;
                txtAVRentPaindbyEmployer.Text = "0.00";
            }
        }

        /// <summary>
        /// Calculate Rental Value on InKind
        /// </summary>
        protected void CalculateRV()
        {
            // Computes the taxable value from the furnished type. N copies the employee's rent. P
            // and F prorate the employer's annual value by sharing count and days, then add a
            // furniture value. The results are written back into the text boxes, which is how
            // btnSave_Click and the user see them.
            double TaxableAmount = 0;
            double TotalFurniture = 0;


            if (txtAVRentPaindbyEmployer.Text.Trim() == string.Empty) txtAVRentPaindbyEmployer.Text = "0";
            if (txtRentPaidByEmp.Text.Trim() == string.Empty) txtRentPaidByEmp.Text = "0";

            // For type N, a zero employee rent only raises a warning and leaves the taxable value
            // unchanged.
            if (ddlTypeofFurnished.SelectedValue == "N")
            {
                if (Convert.ToDouble(txtRentPaidByEmp.Text) == 0)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Please fill in Rent paid by Employee.", false, null);
                }
                else
                    txtTaxableValue.Text = txtRentPaidByEmp.Text.ToString();

            }
            else if (ddlTypeofFurnished.SelectedValue == "P")
            {
                if (Convert.ToDouble(txtAVRentPaindbyEmployer.Text) == 0)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Annual Value cannot be zero.", false, null);
                }
                else
                {
                    if (txtAVRentPaindbyEmployer.Text.Trim() == string.Empty) txtAVRentPaindbyEmployer.Text = "0";
                    if (txtNO_OF_DAY.Text.Trim() == string.Empty) txtNO_OF_DAY.Text = "0";
                    if (txtNO_OF_EMP_SHARE.Text.Trim() == string.Empty) txtNO_OF_EMP_SHARE.Text = "0";

                    // Premises value = annual value / sharing count × (days / calendar days),
                    // passed to CommonAdapter.Truncate with 2. Example: 12000 / 2 × (183 / 366) =
                    // 6000 × 0.5 = 3000.
                    TaxableAmount =
                        CommonAdapter.Truncate(double.Parse(txtAVRentPaindbyEmployer.Text.Trim()) / Convert.ToInt16(txtNO_OF_EMP_SHARE.Text)
                        * (Convert.ToDouble(txtNO_OF_DAY.Text) / Convert.ToInt16(hidCalendarDay.Value)), 2);
                    txtAvPremisesForPeriodProvide.Text = TaxableAmount.ToString();

                    // With Overwrite ticked, the typed furniture total is used as it stands.
                    // Otherwise it is 40% of the premises value, so 3000 gives 1200, and the box
                    // is refreshed with that figure.
                    if (chkOverwrite.Checked)
                    {
                        TotalFurniture = double.Parse(txtTOT_OF_FURNITURE.Text);
                    }
                    else
                    {
                        TotalFurniture = CommonAdapter.Truncate(TaxableAmount * 0.40, 2);
                        txtTOT_OF_FURNITURE.Text = TotalFurniture.ToString();
                    }
                    // Taxable value = premises + furniture. In the example, 3000 + 1200 = 4200.
                    txtTaxableValue.Text = (TaxableAmount + TotalFurniture).ToString();
                }
            }
            else if (ddlTypeofFurnished.SelectedValue == "F")
            {
                if (Convert.ToDouble(txtAVRentPaindbyEmployer.Text) == 0)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Annual Value cannot be zero.", false, null);
                }
                else
                {
                    if (txtNO_OF_DAY.Text == string.Empty) txtNO_OF_DAY.Text = "0";
                    if (txtNO_OF_EMP_SHARE.Text.Trim() == string.Empty) txtNO_OF_EMP_SHARE.Text = "0";

                    TaxableAmount =
                        CommonAdapter.Truncate(double.Parse(txtAVRentPaindbyEmployer.Text.Trim()) / Convert.ToInt16(txtNO_OF_EMP_SHARE.Text)
                        * (Convert.ToDouble(txtNO_OF_DAY.Text) / Convert.ToInt16(hidCalendarDay.Value)), 2);
                    txtAvPremisesForPeriodProvide.Text = TaxableAmount.ToString();

                    if (chkOverwrite.Checked)
                    {
                        TotalFurniture = double.Parse(txtTOT_OF_FURNITURE.Text);
                    }
                    else
                    {
                        // Type F uses 50% instead of 40%, so 3000 gives 1500 and a taxable value
                        // of 4500.
                        TotalFurniture = CommonAdapter.Truncate(TaxableAmount * 0.50, 2);
                        txtTOT_OF_FURNITURE.Text = TotalFurniture.ToString();
                    }
                    txtTaxableValue.Text = (TaxableAmount + TotalFurniture).ToString();
                }
            }

        }
        /// <summary>
        /// btnCalculateClick
        /// </summary>
        protected void btnCalculateClick(object sender, EventArgs e)
        {
            // Untick Overwrite for the duration of the calculation so the furniture total is
            // always recomputed, then restore the user's checkbox state. A typed 999 is replaced
            // by the computed figure.
            bool tmp = chkOverwrite.Checked;
            chkOverwrite.Checked = false;
            CalculateRV();
            chkOverwrite.Checked = tmp;

        }

        protected decimal ConvertToDecimal(string Value)
        {
            // Strips thousands separators, so "1,234.50" becomes 1234.50. An empty or blank string
            // still makes Convert.ToDecimal throw, which is why callers fill in "0" first.
            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }
        /// <summary>
        /// btnSave_Click
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Blanks become "0" so the decimal conversions below do not throw.
            if (txtAVRentPaindbyEmployer.Text.Trim() == string.Empty) txtAVRentPaindbyEmployer.Text = "0";
            if (txtRentPaidByEmp.Text.Trim() == string.Empty) txtRentPaidByEmp.Text = "0";

            // The address, date, share and furniture checks apply only when one of the two rent
            // figures is above zero. A record with both at zero is saved without them.
            if (ConvertToDecimal(txtAVRentPaindbyEmployer.Text) > 0 || Convert.ToDecimal(txtRentPaidByEmp.Text) > 0)
            {
                if (txtADDR1.Text == "" && txtADDR2.Text == "")
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Address should not be empty.", false, null);
                    return;
                }

                if (txtOCCP_FROM.Text == "" || txtOCCP_TO.Text == "")
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "From Date / To Date must not be blank.", false, null);
                    return;
                }

                // Only the From year is compared here. On a postback, Year still holds
                // loginToken.Year from Page_Load at this point.
                if (!(DateTime.Parse(txtOCCP_FROM.Text).Year == Convert.ToInt16(Year)))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Occupation from, Occupation To ,<br> must be same basic year.", false, null);
                    return;
                }

                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "From Date cannot be greater than To Date.", false, null);
                    return;
                }

                // Both a blank and a zero sharing count are rejected, because CalculateRV divides
                // by this number. Text that is not a number throws in Convert.ToInt16.
                if (txtNO_OF_EMP_SHARE.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Number of employee sharing the Quarter cannot be blank or zero.", false, null);
                    return;
                }
                else
                {
                    if (txtNO_OF_EMP_SHARE.Text != string.Empty && Convert.ToInt16(txtNO_OF_EMP_SHARE.Text) == 0)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Number of employee sharing the Quarter cannot be blank or zero.", false, null);
                        return;
                    }
                }
                // Only an empty box is rejected; a value of "0" passes.
                if (txtTOT_OF_FURNITURE.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Total Value of Furniture cannot be zero. Please re-calculate the amount.", false, null);
                    return;
                }

                // Refreshes the computed boxes before they are read below. Any warning it raises
                // does not stop the save.
                CalculateRV();
            }

            sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            // Year is re-derived from the period, so the saved YEAR is the period's first four
            // characters, such as "2014" from "201403".
            Year = sPeriod.Substring(0, 4).Trim();

            // Column-name-to-value map that is passed with the table name IRDX8A to the adapter's
            // update or insert.
            Dictionary<string, object> fieldsValue = new Dictionary<string, object>();
            fieldsValue.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            fieldsValue.Add("YEAR", Year);
            // REC_ID comes from AddType, so it follows the address type selected on this page.
            fieldsValue.Add("REC_ID", AddType);
            fieldsValue.Add("ADDR1", txtADDR1.Text.Trim());
            fieldsValue.Add("ADDR2", txtADDR2.Text.Trim());
            fieldsValue.Add("ADDR3", txtADDR3.Text.Trim());
            fieldsValue.Add("CAMERA", ConvertToDecimal(txtCAMERA.Text));
            fieldsValue.Add("DRIVER", ConvertToDecimal(txtDRIVER.Text));
            fieldsValue.Add("GOLFBAG", ConvertToDecimal(txtGOLFBAG.Text));
            // The days box is read-only and is filled by the date handlers or the bind. int.Parse
            // throws if it is blank or holds a fraction.
            fieldsValue.Add("NO_OF_DAY", int.Parse(txtNO_OF_DAY.Text.Trim()));
            // Both dates are stored as DBNull unless both are filled. That case is reachable only
            // when both rents are zero and the validation above was skipped.
            if (txtOCCP_FROM.Text != "" && txtOCCP_TO.Text != "")
            {
                fieldsValue.Add("OCCP_FROM", DateTime.Parse(txtOCCP_FROM.Text.Trim()));
                fieldsValue.Add("OCCP_TO", DateTime.Parse(txtOCCP_TO.Text.Trim()));
            }
            else
            {
                fieldsValue.Add("OCCP_FROM", DBNull.Value);
                fieldsValue.Add("OCCP_TO", DBNull.Value);
            }
            fieldsValue.Add("PAGER", ConvertToDecimal(txtPAGER.Text.Trim()));
            fieldsValue.Add("POSTAL", txtPOSTAL.Text.Trim());
            fieldsValue.Add("PUBLICUTILITIES", ConvertToDecimal(txtPUBLICUTILITIES.Text.Trim()));
            fieldsValue.Add("SERVANT", ConvertToDecimal(txtSERVANT.Text.Trim()));
            fieldsValue.Add("SUITCASE", ConvertToDecimal(txtSUITCASE.Text.Trim()));
            fieldsValue.Add("TEL", ConvertToDecimal(txtTEL.Text.Trim()));
            fieldsValue.Add("UPKEEP", ConvertToDecimal(txtUPKEEP.Text.Trim()));
            // These columns pair with boxes under different names: AV_RENT_EMPLOYER takes the
            // computed premises value, and FURNITURE_RENT takes the employer's annual value.
            // TabPanel2_DataBind reads them back with the same pairing.
            fieldsValue.Add("AV_RENT_EMPLOYEE", ConvertToDecimal(txtRentPaidByEmp.Text));
            fieldsValue.Add("AV_RENT_EMPLOYER", ConvertToDecimal(txtAvPremisesForPeriodProvide.Text));
            fieldsValue.Add("VALUE_OF_FURNITURE1", ConvertToDecimal(txtRentPaidEmpe.Text));
            fieldsValue.Add("FURNITURE_RENT", ConvertToDecimal(txtAVRentPaindbyEmployer.Text));
            fieldsValue.Add("NO_OF_EMP_SHARE", int.Parse(txtNO_OF_EMP_SHARE.Text.Trim()));
            fieldsValue.Add("FURNITURE_VALUE", ConvertToDecimal(txtTOT_OF_FURNITURE.Text.Trim()));
            fieldsValue.Add("FURNITURE_INDICATOR", ddlTypeofFurnished.SelectedValue);

            base.OpenDB();
            // The update or insert and its commit happen in one transaction. On failure, the
            // transaction is rolled back and the connection closed before returning.
            DbConn.TransBegin();

            irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
            // Edit mode updates the row that matches EMPCODE, YEAR and REC_ID. AddType therefore
            // decides which of the two address records is overwritten.
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> irasFields = new Dictionary<string, object>();
                irasFields.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                irasFields.Add("YEAR", Year);
                irasFields.Add("REC_ID", AddType);
                if (!irasAdapter.UpdateTable(ref DbConn, true, "IRDX8A", fieldsValue, irasFields))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }
            }
            else if (btnSave.CommandArgument == "Save")
            {
                // These constant columns are written only when a row is inserted. An update leaves
                // their stored values unchanged.
                fieldsValue.Add("ID_TYPE", "F");
                fieldsValue.Add("QHQ_STATUS", "");
                fieldsValue.Add("GRATUITY_REMARK", "NA");
                fieldsValue.Add("DETAIL_SHARE", "NA");
                fieldsValue.Add("BENEFIT_REMARK", "NA");
                fieldsValue.Add("LUMPSUM_DESC1", "NA");
                fieldsValue.Add("LUMPSUM_DESC2", "NA");
                fieldsValue.Add("TAX_REMARK", "NA");
                fieldsValue.Add("INCOME_TAX", "N");
                if (!irasAdapter.InsertTable(ref DbConn, true, "IRDX8A", fieldsValue))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }

                // Writes the current EMP_NO into all three keys. From then on, Page_Load's add-new
                // branch is taken whenever no Edit_EmpNo query string is given.
                Session["IR21.EMP_NO"] = EMP_NO;
                Session["IR21.EDIT_EMP_NO"] = EMP_NO;
                Session["add_new_emp_no"] = EMP_NO;
            }

            // The rebind runs after the commit so the form shows the stored row and its recomputed
            // taxable value.
            DbConn.TransCommit();
            TabPanel2_DataBind();
            if (Page.IsValid) MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Update);
            base.CloseDB();
            // Returns to Edit mode, so a second Save updates the row it just inserted.
            btnSave.CommandArgument = "Edit";

            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        /// <summary>
        /// btnDelete_Click
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            Dictionary<string, object> fieldsValue = new Dictionary<string, object>();
            fieldsValue.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            fieldsValue.Add("YEAR", Year);
            // Uses the same "1"→"O" mapping as AddType, but reads it directly from the radio list.
            if (rdoIrasAddress.SelectedValue == "1")
            {
                fieldsValue.Add("REC_ID", "O");
            }
            else
            {
                fieldsValue.Add("REC_ID", "P");
            }
            base.OpenDB();
            DbConn.TransBegin();

            irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
            // First removes the IRDX8A row for this REC_ID. Then it removes the IR8AREC rows,
            // matched only by EMPCODE and YEAR. Both deletes share one transaction, and either
            // failure rolls back both.
            if (!irasAdapter.IRDX8A_Delete(ref DbConn, fieldsValue, true))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                DbConn.TransRollback();
                base.CloseDB();
            }
            else
            {
                fieldsValue = new Dictionary<string, object>();
                fieldsValue.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                fieldsValue.Add("YEAR", Year);
                if (!irasAdapter.IR8AREC_Delete(ref DbConn, fieldsValue, true))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    DbConn.TransRollback();
                    base.CloseDB();
                }
                else
                {
                    // After the commit, the rebind finds no row, so the form clears and only New
                    // stays enabled.
                    DbConn.TransCommit();
                    TabPanel2_DataBind();
                    base.CloseDB();

                    if (Page.IsValid) MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Delete);

                }
            }
        }

        /// <summary>
        /// btnCancel_Click
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Drops unsaved edits by reloading the stored row for the current AddType.
            base.OpenDB();
            TabPanel2_DataBind();
            base.CloseDB();
            Session["IR21.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        /// <summary>
        /// btnImport_Click
        /// </summary>
        protected void btnImport_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Validate OCCP_FROM Date 
        /// </summary>
        protected void txtOCCP_FROM_TextChange(object sender, EventArgs e)
        {
            // A From date later than the basic year is rejected. Earlier years are not checked
            // here; btnSave_Click checks the From year exactly.
            if (txtOCCP_FROM.Text == "") return;
            if (txtOCCP_FROM.Text != string.Empty)
            {
                if (DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(Year))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Occupation From must be same as basic year.", false, null);
                    return;
                }
            }

            if (txtOCCP_TO.Text != string.Empty)
            {
                if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(Year))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Occupation From must be same as basic year.", false, null);
                    return;
                }
            }

            // The day count is inclusive: 01 Jan to 10 Jan gives 9 + 1 = 10. If the To date is
            // still empty, the count is set to 0.
            double totalDay = 0;
            if (!string.IsNullOrEmpty(txtOCCP_FROM.Text) && !string.IsNullOrEmpty(txtOCCP_TO.Text))
            {
                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "From Date cannot be greater than To Date.", false, null);
                    return;
                }
                TimeSpan Interval = default(TimeSpan);
                Interval = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                totalDay = Interval.TotalDays + 1;
            }
            txtNO_OF_DAY.Text = totalDay.ToString();
        }

        /// <summary>
        /// Validate OCCP_TO / From
        /// </summary>
        protected void txtOCCP_TO_FROM_TextChange(object sender, EventArgs e)
        {
            // An empty To date ends the handler at once. A filled To date with an empty From date
            // only raises a warning.
            if (txtOCCP_TO.Text == "") return;
            if (txtOCCP_TO.Text != "" && txtOCCP_FROM.Text == "")
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Occupation From can not be empty.", false, null);
            }
            else if (txtOCCP_FROM.Text != "" && txtOCCP_TO.Text == "")
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Occupation To can not be empty.", false, null);
            }
            else
            {
                double totalDay;
                // Checks both years against Year before counting the inclusive days, using the
                // same rule as txtOCCP_FROM_TextChange.
                if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(Year))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Occupation To must be same as basics year.", false, null);
                }
                else if (DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(Year))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Occupation From must be same as basics year.", false, null);
                }
                else
                {
                    totalDay = 0;
                    if (!string.IsNullOrEmpty(txtOCCP_FROM.Text) && !string.IsNullOrEmpty(txtOCCP_TO.Text))
                    {
                        if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "From Date cannot be greater than To Date.", false, null);
                            return;
                        }
                        TimeSpan Interval = default(TimeSpan);
                        Interval = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                        totalDay = Interval.TotalDays + 1;
                    }
                    txtNO_OF_DAY.Text = totalDay.ToString();
                }
            }
        }

        /// <summary>
        /// Changed Event for Address dropdown
        /// </summary>
        protected void chkIsAddress_CheckedChanged(object sender, EventArgs e)
        {
            double totalDay = 0;
            // Ticking the box copies the employee's address from GetAddressByEmpNo into the four
            // address boxes. Unticking it clears them.
            if (chkIsAddress.Checked)
            {
                DataTable dtAddress = new DataTable();
                irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
                base.OpenDB();
                // On failure the message comes from DbConn.ErrMsg, not the adapter's ErrMsg.
                bool success = irasAdapter.GetAddressByEmpNo(ref DbConn, ref dtAddress, ddlEmployee.SelectedValue);
                if (!success)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false, null);
                    base.CloseDB();
                }
                else
                {
                    if (dtAddress != null && dtAddress.Rows.Count > 0)
                    {
                        DataRow dr_Address = dtAddress.Rows[0];
                        txtADDR1.Text = dr_Address["ADDR1"].ToString().Trim();
                        txtADDR2.Text = dr_Address["ADDR2"].ToString().Trim();
                        txtADDR3.Text = dr_Address["ADDR3"].ToString().Trim();
                        txtPOSTAL.Text = dr_Address["POSTAL_CODE"].ToString().Trim();

                        // Dates are defaulted only when both are empty. They are set to the login
                        // month taken from item, so a login in March 2014 gives 01/03/2014 to
                        // 31/03/2014 and a day count of 31.
                        if (txtOCCP_FROM.Text == string.Empty && txtOCCP_TO.Text == string.Empty)
                        {
                            txtOCCP_TO.Text = item.dToDate.ToShortDateString();
                            txtOCCP_FROM.Text = item.dFromDate.ToShortDateString();
                            TimeSpan Interval = default(TimeSpan);
                            Interval = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                            totalDay = Interval.TotalDays + 1;
                            txtNO_OF_DAY.Text = totalDay.ToString();
                        }
                    }
                    base.CloseDB();
                }
            }
            else
            {
                // Unticking clears only the address and postal code. The dates and day count stay
                // as they are.
                txtADDR1.Text = "";
                txtADDR2.Text = "";
                txtADDR3.Text = "";
                txtPOSTAL.Text = "";
            }
        }
        /// <summary>
        /// Allow Change event on Address type
        /// </summary>
        protected void rdoIrasAddress_CheckedChanged(object sender, EventArgs e)
        {
            // This handler opens the connection and closes it after binding.
            base.OpenDB();
            if (rdoIrasAddress.SelectedValue == "1")
            {
                AddType = "O";
            }
            else AddType = "P";
            TabPanel2_DataBind();
            base.CloseDB();
        }
        protected void ddlTypeFurnish_CheckedChanged(object sender, EventArgs e)
        {
            // Every change of furnished type zeroes all five money boxes, so figures from another
            // type are not carried into CalculateRV.
            txtAVRentPaindbyEmployer.Text = "0.00";
            txtAvPremisesForPeriodProvide.Text = "0.00";
            txtTOT_OF_FURNITURE.Text = "0.00";
            txtRentPaidByEmp.Text = "0.00";
            txtTaxableValue.Text = "0.00";
            // P and F take the employer's annual value as input. N takes the employee's rent
            // instead.
            if (ddlTypeofFurnished.SelectedValue == "P" || ddlTypeofFurnished.SelectedValue == "F")
            {
                txtRentPaidByEmp.Enabled = false;
                txtAVRentPaindbyEmployer.Enabled = true;

            }
            else if (ddlTypeofFurnished.SelectedValue == "N")
            {
                txtRentPaidByEmp.Enabled = true;
                txtAVRentPaindbyEmployer.Enabled = false;
            }
        }
        #endregion
        #region "Databind"

        /// <summary>
        /// DataBind for Employee combobox
        /// </summary>
        private void ddlEmployee_DataBind()
        {

            // Fills the dropdown from the cached Session["TempEmployee"] when present. Otherwise
            // it queries GetAllEmployee, and that result is not cached.
            DataTable dt = new DataTable();
            ddlEmployee.Items.Clear();

            if (Session["TempEmployee"] == null)
            {
                CommonAdapter ca = new CommonAdapter();
                if (!ca.GetAllEmployee(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false, null);
                    return;
                }
            }
            else
            {
                dt = (DataTable)Session["TempEmployee"];
            }

            List<EMPCODELIST> employees = new List<EMPCODELIST>();
            foreach (DataRow r in dt.Rows)
            {
                EMPCODELIST e = new EMPCODELIST();
                e.EMPNO = r["EMP_NO"].ToString().Trim();
                e.EMPNAME = r["EMP_NAME"].ToString().Trim();
                employees.Add(e);
            }

            foreach (EMPCODELIST e in employees)
            {
                // Shows the number padded to 12 characters with non-breaking spaces, a bar, then
                // the name. "E001" becomes "E001", eight U+00A0 characters, "|" and the name. The
                // plain employee number is the value.
                String s = String.Format("{0}|{1}", e.EMPNO.PadRight(12, '\u00A0'), e.EMPNAME.PadRight(0, '\u00A0'));
                ddlEmployee.Items.Add(new ListItem(s, e.EMPNO.ToString()));
            }
        }

        /// <summary>
        /// Method for get all Employee
        /// </summary>
        private void Employee_GetAll()
        {
            // Caches the IR21 employee list in the session. Paginate, MoveButtonDisable and
            // ddlEmployee_DataBind all read that cache. On failure the earlier cache is left as it
            // was.
            CommonAdapter ca = new CommonAdapter();
            DataTable dt = new DataTable();
            if (!ca.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false, null);
                return;
            }
            else
            {
                // EMP_NO becomes the primary key, so the list must not repeat an employee number.
                // Setting the key fails if it does.
                DataColumn[] cols = new DataColumn[1];
                cols[0] = dt.Columns["EMP_NO"];
                dt.PrimaryKey = cols;

                // The paging code also needs a ROWNO column in this table to find positions.
                Session["TempEmployee"] = dt;

            }
        }
        /// <summary>
        /// DataBind for all control in Tab2
        /// </summary>
        private void TabPanel2_DataBind()
        {
            try
            {
                // Needs an open DbConn. Callers open it first and close it afterwards.
                irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
                sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();
                // Reads the IRDX8A row for the selected employee, the period's year and the
                // current AddType. Changing AddType before this call is how the radio switches
                // records.
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", AddType))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    base.CloseDB();
                    return;
                }
                DataRow dr = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    txtADDR1.Text = dr["ADDR1"].ToString().Trim();
                    txtADDR2.Text = dr["ADDR2"].ToString().Trim();
                    txtADDR3.Text = dr["ADDR3"].ToString().Trim();
                    // The address checkbox is ticked when either of the first two address lines
                    // holds text.
                    if (txtADDR1.Text == string.Empty && txtADDR2.Text == string.Empty)
                    {
                        chkIsAddress.Checked = false;
                    }
                    else
                    {
                        chkIsAddress.Checked = true;
                    }

                    // Null or missing columns become "0" in the numeric boxes. Dates are
                    // reformatted with ToShortDateString, or left blank.
                    txtCAMERA.Text = dr["CAMERA"].ToString() != string.Empty ? dr["CAMERA"].ToString().Trim() : "0";
                    txtDRIVER.Text = dr["DRIVER"].ToString() != string.Empty ? dr["DRIVER"].ToString().Trim() : "0";
                    txtGOLFBAG.Text = dr["GOLFBAG"].ToString() != string.Empty ? dr["GOLFBAG"].ToString().Trim() : "0";
                    txtNO_OF_DAY.Text = dr["NO_OF_DAY"].ToString() != string.Empty ? dr["NO_OF_DAY"].ToString().Trim() : "0";
                    txtOCCP_FROM.Text = dr["OCCP_FROM"].ToString() != string.Empty ? DateTime.Parse(dr["OCCP_FROM"].ToString().Trim()).ToShortDateString() : "";
                    txtOCCP_TO.Text = dr["OCCP_TO"].ToString() != string.Empty ? DateTime.Parse(dr["OCCP_TO"].ToString().Trim()).ToShortDateString() : "";
                    txtPAGER.Text = dr["PAGER"].ToString() != string.Empty ? dr["PAGER"].ToString().Trim() : "0";
                    txtPOSTAL.Text = dr["POSTAL"].ToString().Trim();
                    txtPUBLICUTILITIES.Text = dr["PUBLICUTILITIES"].ToString() != string.Empty ? dr["PUBLICUTILITIES"].ToString().Trim() : "0";
                    txtSERVANT.Text = dr["SERVANT"].ToString() != string.Empty ? dr["SERVANT"].ToString().Trim() : "0";
                    txtSUITCASE.Text = dr["SUITCASE"].ToString() != string.Empty ? dr["SUITCASE"].ToString().Trim() : "0";
                    txtTEL.Text = dr["TEL"].ToString() != string.Empty ? dr["TEL"].ToString().Trim() : "0";
                    txtUPKEEP.Text = dr["UPKEEP"].ToString() != string.Empty ? dr["UPKEEP"].ToString().Trim() : "0";
                    txtNO_OF_EMP_SHARE.Text = dr["NO_OF_EMP_SHARE"].ToString() != string.Empty ? dr["NO_OF_EMP_SHARE"].ToString().Trim() : "0";
                    txtRentPaidByEmp.Text = dr["AV_RENT_EMPLOYEE"].ToString() != string.Empty ? dr["AV_RENT_EMPLOYEE"].ToString().Trim() : "0";
                    txtTOT_OF_FURNITURE.Text = dr["FURNITURE_VALUE"].ToString() != string.Empty ? dr["FURNITURE_VALUE"].ToString().Trim() : "0";
                    // A blank indicator becomes "N". The stored value must be one of the
                    // dropdown's item values, or setting SelectedValue throws.
                    ddlTypeofFurnished.SelectedValue = dr["FURNITURE_INDICATOR"].ToString() != string.Empty ? dr["FURNITURE_INDICATOR"].ToString().Trim() : "N";
                    txtAvPremisesForPeriodProvide.Text = dr["AV_RENT_EMPLOYER"].ToString() != string.Empty ? dr["AV_RENT_EMPLOYER"].ToString().Trim() : "0";
                    txtAVRentPaindbyEmployer.Text = dr["FURNITURE_RENT"].ToString() != string.Empty ? dr["FURNITURE_RENT"].ToString().Trim() : "0";
                    txtRentPaidEmpe.Text = dr["VALUE_OF_FURNITURE1"].ToString() != string.Empty ? dr["VALUE_OF_FURNITURE1"].ToString().Trim() : "0";
                    // The taxable value is rebuilt from the stored premises and furniture figures
                    // without calling CalculateRV. For P and F, the employee rent is forced to
                    // 0.00.
                    if (ddlTypeofFurnished.SelectedValue == "P" || ddlTypeofFurnished.SelectedValue == "F")
                    {
                        txtAVRentPaindbyEmployer.Enabled = true;
                        txtTaxableValue.Text = (ConvertToDecimal(txtAvPremisesForPeriodProvide.Text) + ConvertToDecimal(txtTOT_OF_FURNITURE.Text)).ToString();
                        txtRentPaidByEmp.Enabled = false;
                        txtRentPaidByEmp.Text = "0.00";
                    }
                    else if (ddlTypeofFurnished.SelectedValue == "N")
                    {
                        txtAVRentPaindbyEmployer.Enabled = false;
                        txtAVRentPaindbyEmployer.Text = "0.00";
                        txtRentPaidByEmp.Enabled = true;
                        // For N, the employer annual value is forced to 0.00 and the taxable value
                        // equals the employee's rent.
                        txtTaxableValue.Text = txtRentPaidByEmp.Text;
                    }
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    Panel2.Enabled = true;
                }
                else
                {
                    // With no row for this key, the form is cleared and only New is enabled, so
                    // Save and Delete cannot act on a missing record.
                    TabPanel2_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                    Panel2.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Clear all tBoxColumnSetting in Tab2
        /// </summary>
        private void TabPanel2_Clear()
        {
            // Restores the blank-record defaults used by btnNew_Click and by the bind when no row
            // exists.
            txtADDR1.Text = string.Empty;
            txtADDR2.Text = string.Empty;
            txtADDR3.Text = string.Empty;
            txtPOSTAL.Text = string.Empty;
            txtOCCP_FROM.Text = string.Empty;
            txtOCCP_TO.Text = string.Empty;
            txtCAMERA.Text = "0";
            txtDRIVER.Text = "0";
            txtGOLFBAG.Text = "0";
            txtNO_OF_DAY.Text = "0";
            // The sharing count starts at 1 rather than 0, because btnSave_Click rejects 0 and
            // CalculateRV divides by it.
            txtNO_OF_EMP_SHARE.Text = "1";
            txtPAGER.Text = "0";
            txtPUBLICUTILITIES.Text = "0";
            txtSERVANT.Text = "0";
            txtSUITCASE.Text = "0";
            txtTEL.Text = "0";
            txtUPKEEP.Text = "0";
            txtRentPaidByEmp.Text = "0";
            txtAVRentPaindbyEmployer.Text = "0";
            txtTOT_OF_FURNITURE.Text = "0";
            ddlTypeofFurnished.SelectedValue = "N";
            txtRentPaidByEmp.Enabled = true;
            chkIsAddress.Checked = false;
            txtTaxableValue.Text = "0";
            txtAvPremisesForPeriodProvide.Text = "0";
            txtRentPaidEmpe.Text = "0";

        }
        #endregion

        #region "Move Buttons Event"

        /// <summary>
        /// Paginate
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            base.OpenDB();
            irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
            // Needs Session["TempEmployee"] to be set; the cast and Rows access assume a cached
            // table.
            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

            // Moves by the ROWNO column of the cached list. The command argument is compared
            // case-insensitively against first, prev, next and last.
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    // First selects the row with ROWNO 0, and Last selects ROWNO count − 1. With 5
                    // employees, Last looks for ROWNO 4.
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        // Finds the current row, then the row one ROWNO lower. Quotes in the
                        // employee number are doubled for the Select expression, so O'Neil becomes
                        // 'O''Neil'.
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    // intCurIndex is still 0 in this request, so this test passes whenever the
                    // list holds at least two employees.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // An unknown command leaves dr null, which selects the empty value.
            ddlEmployee.SelectedValue = dr != null ?
                dr[0]["EMP_NO"].ToString().Trim() : "";
            TabPanel2_DataBind();
            // After the rebind, the employee is looked up again to set Session["IR21.EMP_NO"]. The
            // connection is closed and the paging buttons updated only when that lookup succeeds.
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false, null);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }
                base.CloseDB();

                MoveButtonDisable();
            }
        }
        /// <summary>
        /// Enable and Disable button
        /// </summary>
        private void MoveButtonDisable()
        {
            // With no employee selected, all four paging buttons are disabled and given their "Bw"
            // CSS classes.
            if (ddlEmployee.SelectedValue == "")
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                // Finds the current employee's ROWNO in the cache and uses it as intCurIndex.
                if (((DataTable)Session["TempEmployee"]).Rows.Count != 0)
                    dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                    intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else intCurIndex = 0;
                intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;
                // When btnNew carries the "AddNew" argument, all paging is disabled.
                if (btnNew.CommandArgument == "AddNew")
                {
                    btnFirst.Enabled = false;
                    btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.Enabled = false;
                    btnPrevious.CssClass = "movePreviousBw";
                    btnLast.Enabled = false;
                    btnLast.CssClass = "moveLastBw";
                    btnNext.Enabled = false;
                    btnNext.CssClass = "moveNextBw";
                }
                else
                {
                    // First and Previous are disabled at ROWNO 1 or -1.
                    if (intCurIndex == 1 || intCurIndex == -1)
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
                    // Next and Last are disabled when ROWNO equals the row count. With 5
                    // employees, ROWNO 5 turns them off and ROWNO 3 leaves all four on.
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
       

        #endregion

    }
}
