/*
 * Lets a user view, add, change and delete one employee's yearly value-in-kind housing and
 * benefits record (the IRDX8A row keyed by employee code, year and REC_ID) and step through
 * employees. Page_Load rebuilds a CommonClass query context from the LoginToken and PayrollToken
 * in session on every request. On the first load it caches the employee list in
 * Session["TempEmployee"], binds the dropdown and fills the form through TabPanel2_DataBind. Save
 * and delete run inside a DbConn transaction, and btnSave.CommandArgument ("Edit" or "Save")
 * chooses between update and insert. Each handler opens DbConn before any helper that reads the
 * database and closes it afterwards, so the helpers depend on a connection that is already open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Pdf;
using FlexCel.Render;

using Lorrerex.eSolution.ePayroll.Iras;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IR8A_ValueInKind2014 : EPayrollBasePage
    {
        /// <summary>
        /// Query context handed to the CommonAdapter employee queries. It is an instance field, so
        /// Page_Load fills it again on every request from the session tokens and the query string.
        /// </summary>
        Lorrerex.eSolution.ePayroll.Adapters.CommonClass item = new Lorrerex.eSolution.ePayroll.Adapters.CommonClass();
        private IRASAdapter irasAdapter;
        /// <summary>
        /// Rows selected from the cached employee table by Paginate and MoveButtonDisable. It
        /// starts as null on each request.
        /// </summary>
        private DataRow[] dr = null;
        private string sPeriod = string.Empty;
        private LoginToken loginToken;
        private PayrollToken ePayrollToken;
        private string Year = string.Empty;
        /// <summary>
        /// Number of days returned by CommonAdapter.CalendarDays for the login year. The same value
        /// goes into hidCalendarDay, and CalculateRV reads it from that hidden field.
        /// </summary>
        private int iCalendarYear = 0;
        /// <summary>
        /// Position and total used for navigation. Both reset to 0 on each request and are set only
        /// inside Paginate and MoveButtonDisable.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;
        /// <summary>
        /// REC_ID of the record being edited, kept in ViewState so it survives postbacks. It is "O"
        /// when rdoIrasAddress is "1" and "P" otherwise, and it reads as "" until first set.
        /// </summary>
        private string AddType
        {
            get { return (string)ViewState["AddType"] ?? ""; }
            set { ViewState["AddType"] = value; }
        }

        /// <summary>
        /// Current employee number from session. A missing key and an empty string both return
        /// string.Empty, so callers only need to test for empty.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IR21.EMP_NO"] != null)
                {
                    if (Session["IR21.EMP_NO"].ToString() != string.Empty) return Session["IR21.EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }

        private string EDIT_EMP_NO
        {
            get
            {
                if (Session["IR21.EDIT_EMP_NO"] != null)
                {
                    if (Session["IR21.EDIT_EMP_NO"].ToString() != string.Empty) return Session["IR21.EDIT_EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Batch indicator from session, copied into item.sBatchIndicator and saved as BATCH_IND.
        /// It is empty when absent.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null)
                {
                    if (Session["IRAS.BATCH"].ToString() != string.Empty) return Session["IRAS.BATCH"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Runs on every request, first loads and postbacks alike, before the control event
        /// handlers. It rebuilds item and Year, which those handlers later rely on.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor nav = (HtmlAnchor)Master.FindControl("tab5");
            nav.Attributes.Add("class", "nav-link active");

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;
            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal emsGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();

            item.sCompanyCode = ((Lorrerex.eSolution.ePayroll.Adapters.PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            // Returns before any employee, year or record state is loaded, so nothing is shown
            // until a single company is selected.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.");
                return;
            }

            // Setting readonly as an HTML attribute, rather than TextBox.ReadOnly, stops typing in
            // the browser but still lets ASP.NET accept the posted value. That lets the date
            // fields and their TextChanged handlers keep working.
            txtOCCP_FROM.Attributes.Add("readonly", "readonly");
            txtOCCP_TO.Attributes.Add("readonly", "readonly");


            // Chooses which employee to show, checking in this order: the Edit_EmpNo query string,
            // then Session["add_new_emp_no"], then Session["IR21.EDIT_EMP_NO"]. The first one
            // found is written to IR21.EMP_NO, which the EMP_NO property reads.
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

            if (Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is the basis year plus one, so a login year of 2014 gives 2015.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;

                // dFromDate is the first day of the login month and dToDate its last day. dToDate
                // is the first of the month plus one month minus one day, so month 02 of 2016
                // gives 29/02/2016.
                item.dFromDate = Convert.ToDateTime("01" + "/" + item.sMonth + "/" + item.sYear);
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);

                // Builds period strings as year followed by month. For 2014 this gives "201401" to
                // "201412", and "201301" to "201312" for the previous year.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";

                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            if (Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // Falls back to the login employee number when the payroll token has no user id.
                if (string.IsNullOrEmpty(item.sUserID)) { item.sUserID = item.sEmpNo; }
                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;
                // A currency code is set only for SINGAPORE. Any other country leaves sCountryCode
                // untouched.
                if (item.sCountryName == "SINGAPORE")
                    item.sCountryCode = "SGD";
            }


            item.sUquery = emsGlobal.EmsGlobalQuery();
            item.sBatchIndicator = SESSION_BATCH;

            // Year is set on every request, including postbacks, so the date and save handlers can
            // compare against it. The first-load block and the save, delete and bind methods set
            // it again from the first four characters of Period.
            Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            // Stored in a hidden field so that CalculateRV can prorate by the day count on later
            // postbacks.
            hidCalendarDay.Value = CommonAdapter.CalendarDays(Year).ToString();
            iCalendarYear = CommonAdapter.CalendarDays(Year);

            // First load only. It defaults to the first address type ("1", REC_ID "O") with Save
            // in Edit mode, then loads the employee list and the current record.
            if (!IsPostBack)
            {
                rdoIrasAddress.SelectedValue = "1";
                AddType = "O";
                btnSave.CommandArgument = "Edit";

                OpenDB();

                sPeriod = ((LoginToken)Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new IRASAdapter();
                    // Loads the employee into the "Temp" table. On failure it shows the adapter
                    // message, closes the connection and leaves the page unbound.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                    // Must run before ddlEmployee_DataBind, because it puts the IR21 employee
                    // table into Session["TempEmployee"], which the binding reads. If it fails,
                    // the binding falls back to its own query.
                    Employee_GetAll();
                    ddlEmployee_DataBind();
                    // The selection is set only when the employee lookup returned a row.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                    }
                    TabPanel2_DataBind();
                }
                // Runs even when no employee is selected. In that case it disables and greys all
                // four move buttons.
                MoveButtonDisable();

                txtNO_OF_DAY.Attributes.Add("readonly", "readonly");

                if (ddlEmployee != null) lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                CloseDB();
            }

            // Checked on every request. With no employees in the dropdown, every record action is
            // disabled.
            if (ddlEmployee.Items.Count == 0)
            {
                btnNew.Enabled = false;
                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                btnDelete.Enabled = false;
            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Reloads the record for the current dropdown selection and keeps IR21.EMP_NO in step with
        /// it. Unlike the selection-change handler, it neither refreshes the cached employee table
        /// nor the move buttons.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // Stores the database's own EMP_NO so that EMP_NO and the next Page_Load follow
                // the current selection.
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel2_DataBind();
            CloseDB();
        }

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            // Refreshes Session["TempEmployee"] before MoveButtonDisable reads ROWNO from it, then
            // rebinds the record for the new employee.
            Employee_GetAll();
            TabPanel2_DataBind();
            MoveButtonDisable();

            CloseDB();
        }

        /// <summary>
        /// Switches btnSave to insert mode ("Save") and opens an empty form. btnSave_Click resets
        /// the mode to "Edit" after a successful save.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;

            Panel2.Enabled = true;

            TabPanel2_Clear();
            // Overrides the "0" that TabPanel2_Clear writes, giving the furniture total a
            // two-decimal display.
            txtTOT_OF_FURNITURE.Text = "0.00";
            // TabPanel2_Clear has just set the type to "N", so the N branch applies here: the
            // employer annual value is disabled and zeroed.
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
        /// Works out the taxable housing value from the furnishing type and writes the results back
        /// into the text boxes. For "N" the taxable value is the rent paid by the employee. For "P"
        /// and "F" the annual value is prorated by sharers and days, truncated to 2 places, and
        /// furniture is added at 40% or 50%. It returns false after a warning when a required
        /// amount is zero, so btnSave_Click stops before saving.
        /// </summary>
        protected bool CalculateRV()
        {
            double AV = 0;
            double TVF = 0;

            if (txtAVRentPaindbyEmployer.Text.Trim() == string.Empty) txtAVRentPaindbyEmployer.Text = "0";
            if (txtRentPaidByEmp.Text.Trim() == string.Empty) txtRentPaidByEmp.Text = "0";

            if (ddlTypeofFurnished.SelectedValue == "N")
            {


                // The unfurnished case needs a non-zero rent paid by the employee.
                if (Convert.ToDouble(txtRentPaidByEmp.Text) == 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please fill in Rent paid by Employee.");
                    return false;

                }
                else
                    txtTaxableValue.Text = txtRentPaidByEmp.Text.ToString();


            }
            else if (ddlTypeofFurnished.SelectedValue == "P")
            {

                if (Convert.ToDouble(txtAVRentPaindbyEmployer.Text) == 0)
                {

                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Annual Value cannot be zero.");
                    return false;

                }
                else
                {

                    if (txtAVRentPaindbyEmployer.Text.Trim() == string.Empty) txtAVRentPaindbyEmployer.Text = "0";
                    // Days and sharers default to "0" when blank. Sharers and calendar days are
                    // parsed as Int16, while days are parsed as double.
                    if (txtNO_OF_DAY.Text.Trim() == string.Empty) txtNO_OF_DAY.Text = "0";
                    if (txtNO_OF_EMP_SHARE.Text.Trim() == string.Empty) txtNO_OF_EMP_SHARE.Text = "0";


                    // Example: 36000 annual value, 2 sharers, 183 days, 366 calendar days. 36000 /
                    // 2 = 18000, and 183 / 366 = 0.5, so AV is 9000.00.
                    AV = (CommonAdapter.Truncate(((double.Parse(txtAVRentPaindbyEmployer.Text.Trim()) / Convert.ToInt16(txtNO_OF_EMP_SHARE.Text)) * ((Convert.ToDouble(txtNO_OF_DAY.Text)) / Convert.ToInt16(hidCalendarDay.Value))), 2));
                    txtAvPremisesForPeriodProvide.Text = AV.ToString();

                    // Partially furnished: furniture is 40% of AV, truncated, so 9000 gives 3600
                    // and a taxable value of 12600.
                    TVF = (CommonAdapter.Truncate(AV * 0.4, 2));
                    txtTOT_OF_FURNITURE.Text = TVF.ToString();
                    txtTaxableValue.Text = (AV + TVF).ToString();
                }

            }
            else if (ddlTypeofFurnished.SelectedValue == "F")
            {
                if (Convert.ToDouble(txtAVRentPaindbyEmployer.Text) == 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Annual Value cannot be zero.");
                    return false;
                }
                else
                {
                    // Same proration as the partially furnished branch, e.g. 36000, 2 sharers, 183
                    // of 366 days gives an AV of 9000.
                    if (txtNO_OF_DAY.Text == string.Empty) txtNO_OF_DAY.Text = "0";
                    if (txtNO_OF_EMP_SHARE.Text.Trim() == string.Empty) txtNO_OF_EMP_SHARE.Text = "0";

                    AV = CommonAdapter.Truncate(((double.Parse(txtAVRentPaindbyEmployer.Text.Trim()) / Convert.ToInt16(txtNO_OF_EMP_SHARE.Text)) * ((Convert.ToDouble(txtNO_OF_DAY.Text)) / Convert.ToInt16(hidCalendarDay.Value))), 2);
                    txtAvPremisesForPeriodProvide.Text = AV.ToString();

                    // Fully furnished: furniture is 50% of AV, so 9000 gives 4500 and a taxable
                    // value of 13500.
                    TVF = CommonAdapter.Truncate(AV * 0.5, 2);
                    txtTOT_OF_FURNITURE.Text = TVF.ToString();
                    txtTaxableValue.Text = (AV + TVF).ToString();
                }

            }

            return true;
        }

        protected void btnCalculateClick(object sender, EventArgs e)
        {
            // The return value is ignored. This only refreshes the computed fields or shows the
            // warning.
            CalculateRV();
        }

        /// <summary>
        /// Removes thousands separators before converting, so "1,234.50" becomes 1234.50. Empty or
        /// non-numeric text throws, which is why callers default blanks to "0" first.
        /// </summary>
        protected decimal ConvertToDecimal(string Value)
        {
            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }
        /// <summary>
        /// Validates the housing inputs, recalculates, then writes every form field to IRDX8A in
        /// one transaction. It updates when CommandArgument is "Edit" and inserts when it is
        /// "Save".
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (txtAVRentPaindbyEmployer.Text.Trim() == string.Empty) txtAVRentPaindbyEmployer.Text = "0";
            if (txtRentPaidByEmp.Text.Trim() == string.Empty) txtRentPaidByEmp.Text = "0";

            // Housing checks run only when an employer annual value or an employee rent is
            // entered. With both at zero, the record saves without any address or date checks.
            if ((ConvertToDecimal(txtAVRentPaindbyEmployer.Text) > 0) || (Convert.ToDecimal(txtRentPaidByEmp.Text) > 0))
            {
                if (txtADDR1.Text == "" && txtADDR2.Text == "")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Address should not be empty.");

                    return;
                }
                if ((txtOCCP_FROM.Text == "" || txtOCCP_TO.Text == ""))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "From Date / To Date must not be blank.");

                    return;
                }

                // Compares only the From date's year with the basis year, e.g. 15/03/2014 passes
                // when Year is "2014".
                if (!(DateTime.Parse(txtOCCP_FROM.Text).Year == Convert.ToInt16(Year)))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation from, Occupation To ,<br> must be same basic year.");

                    return;
                }

                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "From Date cannot be greater than To Date.");

                    return;
                }

                // Blank and zero sharer counts both stop the save. Convert.ToInt16 throws on text
                // that is not a whole number.
                if (txtNO_OF_EMP_SHARE.Text == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Number of employee sharing the Quarter cannot be blank or zero.");

                    return;
                }

                if (txtNO_OF_EMP_SHARE.Text != string.Empty)
                {
                    if (Convert.ToInt16(txtNO_OF_EMP_SHARE.Text) == 0)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Number of employee sharing the Quarter cannot be blank or zero.");

                        return;
                    }
                }

                // Only a blank total is rejected here. "0" passes, and CalculateRV recomputes the
                // total next anyway.
                if (txtTOT_OF_FURNITURE.Text == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Total Value of Furniture cannot be zero. Please re-calculate the amount.");

                    return;
                }
                // Recalculates AV, furniture and taxable value from the current inputs. The saved
                // values therefore match the inputs even when Calculate was not pressed.
                if (!CalculateRV())
                    return;

            }

            // Basis year is the first four characters of Period, e.g. "201412" gives "2014".
            sPeriod = ((LoginToken)Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            // Keys are IRDX8A column names. EMPCODE, YEAR and REC_ID also form the update key
            // below.
            Dictionary<string, object> progData = new Dictionary<string, object>();
            progData.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            progData.Add("YEAR", Year);
            progData.Add("REC_ID", AddType);

            progData.Add("ADDR1", txtADDR1.Text.Trim());
            progData.Add("ADDR2", txtADDR2.Text.Trim());
            progData.Add("ADDR3", txtADDR3.Text.Trim());
            progData.Add("CAMERA", ConvertToDecimal(txtCAMERA.Text));
            progData.Add("DRIVER", ConvertToDecimal(txtDRIVER.Text));
            progData.Add("GOLFBAG", ConvertToDecimal(txtGOLFBAG.Text));
            // The day count must be a whole-number string, as the date handlers produce from
            // TotalDays + 1.
            progData.Add("NO_OF_DAY", int.Parse(txtNO_OF_DAY.Text.Trim()));
            // Dates are stored only when both are filled. Otherwise both columns are written as
            // DBNull.
            if (txtOCCP_FROM.Text != "" && txtOCCP_TO.Text != "")
            {
                progData.Add("OCCP_FROM", DateTime.Parse(txtOCCP_FROM.Text.Trim()));
                progData.Add("OCCP_TO", DateTime.Parse(txtOCCP_TO.Text.Trim()));
            }
            else
            {
                progData.Add("OCCP_FROM", DBNull.Value);
                progData.Add("OCCP_TO", DBNull.Value);
            }
            progData.Add("PAGER", ConvertToDecimal(txtPAGER.Text.Trim()));
            progData.Add("POSTAL", txtPOSTAL.Text.Trim());
            progData.Add("PUBLICUTILITIES", ConvertToDecimal(txtPUBLICUTILITIES.Text.Trim()));
            progData.Add("SERVANT", ConvertToDecimal(txtSERVANT.Text.Trim()));
            progData.Add("SUITCASE", ConvertToDecimal(txtSUITCASE.Text.Trim()));
            progData.Add("TEL", ConvertToDecimal(txtTEL.Text.Trim()));
            progData.Add("UPKEEP", ConvertToDecimal(txtUPKEEP.Text.Trim()));
            progData.Add("AV_RENT_EMPLOYEE", ConvertToDecimal(txtRentPaidByEmp.Text));
            // AV_RENT_EMPLOYER receives the prorated annual value, and FURNITURE_RENT receives the
            // annual value as entered. TabPanel2_DataBind reads them back into the same text
            // boxes.
            progData.Add("AV_RENT_EMPLOYER", ConvertToDecimal(txtAvPremisesForPeriodProvide.Text));
            progData.Add("VALUE_OF_FURNITURE1", ConvertToDecimal(txtRentPaidEmpe.Text));
            progData.Add("FURNITURE_RENT", ConvertToDecimal(txtAVRentPaindbyEmployer.Text));
            progData.Add("NO_OF_EMP_SHARE", int.Parse(txtNO_OF_EMP_SHARE.Text.Trim()));
            progData.Add("FURNITURE_VALUE", ConvertToDecimal(txtTOT_OF_FURNITURE.Text.Trim()));
            progData.Add("FURNITURE_INDICATOR", ddlTypeofFurnished.SelectedValue);
            progData.Add("BATCH_IND", SESSION_BATCH);
            progData.Add("COMPANYCODE", PayrollSession.sCompanyCode);

            OpenDB();
            DbConn.TransBegin();

            irasAdapter = new IRASAdapter();

            // "Edit" updates the existing row matched on employee, year and REC_ID. "Save", set by
            // btnNew_Click, inserts a new row instead.
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> progKey = new Dictionary<string, object>();
                progKey.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                progKey.Add("YEAR", Year);
                progKey.Add("REC_ID", AddType);

                if (!irasAdapter.UpdateTable(ref DbConn, true, "IRDX8A", progData, progKey))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

            }
            else if (btnSave.CommandArgument == "Save")
            {
                // Fixed values written only on insert. An update does not send these columns, so
                // stored values for them are left as they are.
                progData.Add("ID_TYPE", "F");
                progData.Add("QHQ_STATUS", "");
                progData.Add("GRATUITY_REMARK", "NA");
                progData.Add("DETAIL_SHARE", "NA");
                progData.Add("BENEFIT_REMARK", "NA");
                progData.Add("LUMPSUM_DESC1", "NA");
                progData.Add("LUMPSUM_DESC2", "NA");
                progData.Add("TAX_REMARK", "NA");
                progData.Add("INCOME_TAX", "N");
                if (!irasAdapter.InsertTable(ref DbConn, true, "IRDX8A", progData))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
                // Points all three session keys at the current employee. A later Page_Load without
                // a query string therefore reopens this employee through add_new_emp_no.
                Session["IR21.EMP_NO"] = EMP_NO;
                Session["IR21.EDIT_EMP_NO"] = EMP_NO;
                Session["add_new_emp_no"] = EMP_NO;
            }

            // Rebinds from the database after commit, so the form shows what was stored. The page
            // then returns to edit mode.
            DbConn.TransCommit();
            TabPanel2_DataBind();
            if (Page.IsValid) MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Save);
            CloseDB();
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }
        /// <summary>
        /// Deletes the IRDX8A row for the selected employee, year and address type, then the
        /// IR8AREC rows. Both run in one transaction that is rolled back if either fails. REC_ID
        /// comes from the radio list rather than AddType.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            sPeriod = ((LoginToken)Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            Dictionary<string, object> progKey = new Dictionary<string, object>();
            progKey.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            progKey.Add("YEAR", Year);
            if (rdoIrasAddress.SelectedValue == "1")
            {
                progKey.Add("REC_ID", "O");
            }
            else
            {
                progKey.Add("REC_ID", "P");
            }

            OpenDB();
            DbConn.TransBegin();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.IRDX8A_Delete(ref DbConn, progKey, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            // This key has no REC_ID, so the second delete is matched on employee and year only.
            progKey = new Dictionary<string, object>();
            progKey.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            progKey.Add("YEAR", Year);
            if (!irasAdapter.IR8AREC_Delete(ref DbConn, progKey, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            DbConn.TransCommit();
            TabPanel2_DataBind();
            CloseDB();
            if (Page.IsValid) MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Delete);
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored record for the selected employee.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel2_DataBind();
            CloseDB();
            Session["IR21.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Checks the occupation dates and sets the day count, counting both ends, e.g. 01/01/2014
        /// to 30/06/2014 is 180 days apart plus 1, giving 181. Only years after the basis year are
        /// rejected. When the To date is still blank the count becomes "0".
        /// </summary>
        protected void txtOCCP_FROM_TextChange(object sender, System.EventArgs e)
        {
            if (txtOCCP_FROM.Text == "")
                return;
            if (txtOCCP_FROM.Text != string.Empty)
            {
                if (DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(Year))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation From must be same as basic year.");
                    return;
                }
            }
            if (txtOCCP_TO.Text != string.Empty)
            {
                if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(Year))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation From must be same as basic year.");
                    return;
                }
            }

            double iDateDiff = 0;
            if ((!(string.IsNullOrEmpty(txtOCCP_FROM.Text)) && (!(string.IsNullOrEmpty(txtOCCP_TO.Text)))))
            {
                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "From Date cannot be greater than To Date.");
                    return;
                }
                TimeSpan t = default(TimeSpan);
                t = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                iDateDiff = t.TotalDays + 1;

            }

            txtNO_OF_DAY.Text = iDateDiff.ToString();
        }

        /// <summary>
        /// Same day-count rule as the From handler, but it checks the To year before the From year
        /// and stops at the first message. It returns at once when the To date is blank.
        /// </summary>
        protected void txtOCCP_TO_FROM_TextChange(object sender, System.EventArgs e)
        {
            if (txtOCCP_TO.Text == "")
                return;
            if ((txtOCCP_TO.Text != "" && txtOCCP_FROM.Text == ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation From can not be empty.");
            }
            else if ((txtOCCP_FROM.Text != "" && txtOCCP_TO.Text == ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation To can not be empty.");
            }
            else
            {
                if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(Year))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation To must be same as basics year.");
                }
                else if (DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(Year))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation From must be same as basics year.");
                }
                else
                {
                    double iDateDiff = 0;
                    if ((!(string.IsNullOrEmpty(txtOCCP_FROM.Text)) && (!(string.IsNullOrEmpty(txtOCCP_TO.Text)))))
                    {
                        if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "From Date cannot be greater than To Date.");
                            return;
                        }
                        TimeSpan t = default(TimeSpan);
                        t = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                        iDateDiff = t.TotalDays + 1;
                    }
                    txtNO_OF_DAY.Text = iDateDiff.ToString();
                }
            }
        }

        /// <summary>
        /// When checked, copies the employee's stored address. If both occupation dates are empty
        /// it also fills them with the login month, e.g. 01/06/2014 to 30/06/2014, which gives 30
        /// days. Unchecking clears only the address fields and keeps the dates.
        /// </summary>
        protected void chkIsAddress_CheckedChanged(object sender, EventArgs e)
        {
            double iDateDiff = 0;
            if (chkIsAddress.Checked)
            {
                DataTable dtb = new DataTable();
                irasAdapter = new IRASAdapter();
                OpenDB();
                bool Success = irasAdapter.GetAddressByEmpNo(ref DbConn, ref dtb, ddlEmployee.SelectedValue);
                if (!Success)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                if (dtb != null)
                {
                    if (dtb.Rows.Count > 0)
                    {
                        DataRow drow = dtb.Rows[0];
                        txtADDR1.Text = drow["ADDR1"].ToString().Trim();
                        txtADDR2.Text = drow["ADDR2"].ToString().Trim();
                        txtADDR3.Text = drow["ADDR3"].ToString().Trim();
                        txtPOSTAL.Text = drow["POSTAL_CODE"].ToString().Trim();

                        if (txtOCCP_FROM.Text == string.Empty && txtOCCP_TO.Text == string.Empty)
                        {
                            txtOCCP_TO.Text = item.dToDate.ToShortDateString();
                            txtOCCP_FROM.Text = item.dFromDate.ToShortDateString();


                            TimeSpan t = default(TimeSpan);
                            t = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                            iDateDiff = t.TotalDays + 1;
                            txtNO_OF_DAY.Text = iDateDiff.ToString();

                        }
                    }
                }
                CloseDB();
            }
            else
            {
                txtADDR1.Text = "";
                txtADDR2.Text = "";
                txtADDR3.Text = "";
                txtPOSTAL.Text = "";
            }
        }

        /// <summary>
        /// Maps the radio choice to REC_ID ("1" gives "O", anything else "P") and loads that
        /// record. If none exists, the form is cleared and New is enabled.
        /// </summary>
        protected void rdoIrasAddress_CheckedChanged(object sender, EventArgs e)
        {
            OpenDB();
            if (rdoIrasAddress.SelectedValue == "1")
            {
                AddType = "O";
            }
            else AddType = "P";

            TabPanel2_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Resets every housing amount on a type change so figures from the previous type are not
        /// carried into the calculation. "N" takes the employee's rent, while "P" and "F" take the
        /// employer's annual value.
        /// </summary>
        protected void ddlTypeFurnish_CheckedChanged(object sender, EventArgs e)
        {
            // Clear textbox when select N or F or P
            txtAVRentPaindbyEmployer.Text = "0.00";
            txtAvPremisesForPeriodProvide.Text = "0.00";
            txtTOT_OF_FURNITURE.Text = "0.00";
            txtRentPaidByEmp.Text = "0.00";
            txtTaxableValue.Text = "0.00";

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

        #region < Sub Method >

        /// <summary>
        /// Fills the dropdown from the cached Session["TempEmployee"] when present, otherwise from
        /// GetAllEmployee. The fallback result is not cached. The list is cleared first, so a
        /// failed query leaves it empty and Page_Load then disables the record buttons.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dtb = new DataTable();
            ddlEmployee.Items.Clear();
            List<EMPCODELIST> empItem;
            if (Session["TempEmployee"] == null)
            {
                CommonAdapter apt = new CommonAdapter();
                if (!apt.GetAllEmployee(ref DbConn, false, item, ref dtb))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dtb = (DataTable)Session["TempEmployee"];
            }

            empItem = new List<EMPCODELIST>();
            foreach (DataRow drow in dtb.Rows)
            {
                EMPCODELIST list = new EMPCODELIST();
                list.EMPNO = drow["EMP_NO"].ToString().Trim();
                list.EMPNAME = drow["EMP_NAME"].ToString().Trim();
                empItem.Add(list);
            }

            foreach (EMPCODELIST emp in empItem)
            {
                // Pads the number to 12 characters with non-breaking spaces, which HTML does not
                // collapse, then adds "|" and the name. For example, "E001" becomes "E001", eight
                // padding characters, "|" and the name. PadRight(0) leaves the name unchanged, and
                // the item value is the bare employee number.
                string item = string.Format("{0}|{1}", emp.EMPNO.PadRight(12, '\u00A0'), emp.EMPNAME.PadRight(0, '\u00A0'));
                ddlEmployee.Items.Add(new ListItem(item, emp.EMPNO.ToString()));
            }
        }

        /// <summary>
        /// Caches the IR21 employee list in session with EMP_NO as primary key. Paginate and
        /// MoveButtonDisable look rows up in it by EMP_NO and ROWNO. On failure the previous cached
        /// table is kept.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter apt = new CommonAdapter();
            DataTable dtb = new DataTable();

            if (!apt.GetAllEmployee_IR21(ref DbConn, false, item, ref dtb))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                DataColumn[] key = new DataColumn[1];
                key[0] = dtb.Columns["EMP_NO"];
                dtb.PrimaryKey = key;
                Session["TempEmployee"] = dtb;
            }
        }

        /// <summary>
        /// Needs an open DbConn. It loads the record for the selected employee, basis year and
        /// AddType into "Temp" and fills the form, using "0" for blank numeric columns. On a failed
        /// query it closes the connection itself before returning. Any exception is rethrown as a
        /// plain Exception carrying only the original message.
        /// </summary>
        private void TabPanel2_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();

                sPeriod = ((LoginToken)Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", AddType))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

                DataRow drow = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    drow = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    txtADDR1.Text = drow["ADDR1"].ToString().Trim();
                    txtADDR2.Text = drow["ADDR2"].ToString().Trim();
                    txtADDR3.Text = drow["ADDR3"].ToString().Trim();

                    // The address checkbox shows as ticked when either of the first two address
                    // lines has text.
                    if (txtADDR1.Text == string.Empty && txtADDR2.Text == string.Empty)
                    {
                        chkIsAddress.Checked = false;
                    }
                    else
                    {
                        chkIsAddress.Checked = true;
                    }

                    txtCAMERA.Text = drow["CAMERA"].ToString() != string.Empty ? drow["CAMERA"].ToString().Trim() : "0";
                    txtDRIVER.Text = drow["DRIVER"].ToString() != string.Empty ? drow["DRIVER"].ToString().Trim() : "0";
                    txtGOLFBAG.Text = drow["GOLFBAG"].ToString() != string.Empty ? drow["GOLFBAG"].ToString().Trim() : "0";
                    txtNO_OF_DAY.Text = drow["NO_OF_DAY"].ToString() != string.Empty ? drow["NO_OF_DAY"].ToString().Trim() : "0";
                    // Stored dates are reparsed from their string form and shown as short dates. A
                    // null column gives an empty box.
                    txtOCCP_FROM.Text = drow["OCCP_FROM"].ToString() != string.Empty ? DateTime.Parse(drow["OCCP_FROM"].ToString().Trim()).ToShortDateString() : "";
                    txtOCCP_TO.Text = drow["OCCP_TO"].ToString() != string.Empty ? DateTime.Parse(drow["OCCP_TO"].ToString().Trim()).ToShortDateString() : "";
                    txtPAGER.Text = drow["PAGER"].ToString() != string.Empty ? drow["PAGER"].ToString().Trim() : "0";
                    txtPOSTAL.Text = drow["POSTAL"].ToString().Trim();
                    txtPUBLICUTILITIES.Text = drow["PUBLICUTILITIES"].ToString() != string.Empty ? drow["PUBLICUTILITIES"].ToString().Trim() : "0";
                    txtSERVANT.Text = drow["SERVANT"].ToString() != string.Empty ? drow["SERVANT"].ToString().Trim() : "0";
                    txtSUITCASE.Text = drow["SUITCASE"].ToString() != string.Empty ? drow["SUITCASE"].ToString().Trim() : "0";
                    txtTEL.Text = drow["TEL"].ToString() != string.Empty ? drow["TEL"].ToString().Trim() : "0";
                    txtUPKEEP.Text = drow["UPKEEP"].ToString() != string.Empty ? drow["UPKEEP"].ToString().Trim() : "0";
                    txtNO_OF_EMP_SHARE.Text = drow["NO_OF_EMP_SHARE"].ToString() != string.Empty ? drow["NO_OF_EMP_SHARE"].ToString().Trim() : "0";
                    txtRentPaidByEmp.Text = drow["AV_RENT_EMPLOYEE"].ToString() != string.Empty ? drow["AV_RENT_EMPLOYEE"].ToString().Trim() : "0";
                    txtTOT_OF_FURNITURE.Text = drow["FURNITURE_VALUE"].ToString() != string.Empty ? drow["FURNITURE_VALUE"].ToString().Trim() : "0";
                    // A blank indicator is treated as unfurnished.
                    ddlTypeofFurnished.SelectedValue = drow["FURNITURE_INDICATOR"].ToString() != string.Empty ? drow["FURNITURE_INDICATOR"].ToString().Trim() : "N";
                    txtAvPremisesForPeriodProvide.Text = drow["AV_RENT_EMPLOYER"].ToString() != string.Empty ? drow["AV_RENT_EMPLOYER"].ToString().Trim() : "0";
                    txtAVRentPaindbyEmployer.Text = drow["FURNITURE_RENT"].ToString() != string.Empty ? drow["FURNITURE_RENT"].ToString().Trim() : "0";
                    txtRentPaidEmpe.Text = drow["VALUE_OF_FURNITURE1"].ToString() != string.Empty ? drow["VALUE_OF_FURNITURE1"].ToString().Trim() : "0";

                    if (ddlTypeofFurnished.SelectedValue == "P" || ddlTypeofFurnished.SelectedValue == "F")
                    {
                        txtAVRentPaindbyEmployer.Enabled = true;
                        // For furnished types the taxable value is recomputed from the stored
                        // figures, e.g. 9000 + 3600 = 12600, and employee rent is zeroed and
                        // disabled.
                        txtTaxableValue.Text = ((ConvertToDecimal(txtAvPremisesForPeriodProvide.Text)) + (ConvertToDecimal(txtTOT_OF_FURNITURE.Text))).ToString();
                        txtRentPaidByEmp.Enabled = false;
                        txtRentPaidByEmp.Text = "0.00";
                    }
                    else if (ddlTypeofFurnished.SelectedValue == "N")
                    {
                        txtAVRentPaindbyEmployer.Enabled = false;
                        txtAVRentPaindbyEmployer.Text = "0.00";
                        txtRentPaidByEmp.Enabled = true;
                        txtTaxableValue.Text = txtRentPaidByEmp.Text;
                    }
                    // An existing record opens in edit mode with New disabled. Without one, the
                    // form is cleared, locked, and only New is available.
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;

                    Panel2.Enabled = true;
                }
                else
                {
                    TabPanel2_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;

                    Panel2.Enabled = false;
                }

            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }

        /// <summary>
        /// Resets the form to blank address and dates with zero amounts. It sets one sharer and
        /// type "N", so a fresh calculation divides the annual value by 1.
        /// </summary>
        private void TabPanel2_Clear()
        {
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

        /// <summary>
        /// Moves the selection through the cached employee table by its ROWNO column. "first"
        /// selects ROWNO 0, "last" selects count - 1, and "prev" or "next" find the current row's
        /// ROWNO and step by one, e.g. ROWNO 2 goes to 3 on next. It then rebinds the record, syncs
        /// the session employee and updates the move buttons.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();

            irasAdapter = new IRASAdapter();
            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO=0");
                    break;

                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;

                case "next":
                    // intCurIndex is still 0 at this point in the request, so this test passes
                    // whenever more than one employee is cached.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;

                case "last":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }
            // With no branch matched, dr stays null and the selection is set to "".
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            TabPanel2_DataBind();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            CloseDB();
            MoveButtonDisable();
        }
        /// <summary>
        /// Sets the enabled state and CSS of the four move buttons, using the "Bw" classes for
        /// disabled ones. It reads the selected employee's ROWNO into intCurIndex and the cached
        /// row count into intTotalcount.
        /// </summary>
        private void MoveButtonDisable()
        {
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
                if (((DataTable)Session["TempEmployee"]).Rows.Count != 0)
                    dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

                if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                    intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else
                    intCurIndex = 0;

                intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

                // While btnNew's CommandArgument is "AddNew", all moves are blocked.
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

                    // First and Previous are off at ROWNO 1 or -1, and Last and Next are off when
                    // ROWNO equals the row count. With 5 rows, ROWNO 1 disables First/Previous and
                    // ROWNO 5 disables Last/Next.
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
