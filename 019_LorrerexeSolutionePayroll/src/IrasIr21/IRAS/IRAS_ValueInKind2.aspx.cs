/*
 * Drives the page that edits one IRDX8A row per employee, year, address type, batch and company,
 * holding accommodation amounts and related items such as camera, driver, servant and utilities.
 * Page_Load fills the shared CommonClass context and picks the employee from the query string or
 * session. On the first request it caches the employee list in view state, binds the dropdown and
 * loads the row through TabPanel2_DataBind. CalculateRV derives prorated, furniture, taxable and
 * residence values from the text boxes. btnSave_Click inserts or updates inside a transaction
 * depending on btnSave.CommandArgument, while btnDelete_Click removes the IRDX8A and IR8AREC rows
 * together.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
    using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
    using Lorrerex.eSolution.ePayroll.IrasIr21.Class.BatchClass;
    using System;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Lorrerex.DbUtil;
    using System.Collections.Generic;
    using EpayrollServiceLibrary;
    using Lorrerex.eSolution.ePayroll.IrasIr21.Class.EAITARClass;
    using System.Web.Configuration;
    using System.IO;
    using Lorrerex.WebUtil;
    using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.EAITAR;
    using System.Drawing.Imaging;
    using ICSharpCode.SharpZipLib.Zip;
    using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.BatchAdapter;
    using FileInfo = System.IO.FileInfo;
    using Adapter;

    /// <summary>
    /// Each request builds a new instance of this page, so the private fields below start from
    /// their initializers every time. Only values kept in session, view state or control state
    /// survive between postbacks.
    /// </summary>
    public class IRAS_ValueInKind2 : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Carries the login, company, year and batch context that Page_Load fills in.
        /// CommonAdapter.GetAllEmployee and IRASAdapter.GetBonusDeclaredDate receive it, and
        /// TabPanel2_DataBind filters by its sCompanyCode.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.IrasIr21.Class.CommonClass item = new Lorrerex.eSolution.ePayroll.IrasIr21.Class.CommonClass();
        private string sPeriod = string.Empty;
        /// <summary>
        /// Page_Load sets this from LoginToken.Year. It is later replaced by the first four
        /// characters of LoginToken.Period on the first request and inside the save, delete and
        /// bind methods, and the occupation-date handlers compare against whichever value is
        /// current.
        /// </summary>
        private string Year = string.Empty;
        /// <summary>
        /// Address type passed to IRDX8A queries and saved as REC_ID: "O" when radio value "1" is
        /// selected, otherwise "P". Page_Load recomputes it on every request before any event
        /// handler runs, because the field does not survive a postback.
        /// </summary>
        string AddType = "";
        /// <summary>
        /// CalculateRV clears this only when one of its rent-versus-value comparisons fails;
        /// btnSave_Click checks it after recalculating and stops before writing anything.
        /// </summary>
        bool isCalculateValid = true;
        Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter irasAdapter;
        Lorrerex.WebUtil.LoginToken loginToken;
        EPayrollToken ePayrollToken;
        /// <summary>
        /// Holds the result of the last DataTable.Select on the cached employee table and is shared
        /// between Paginate and MoveButtonDisable.
        /// </summary>
        DataRow[] dr;
        int iCalendarYear;
        int intCurIndex; //Current Index
        /// <summary>
        /// intTotalcount means the row count while Paginate runs, but MoveButtonDisable overwrites
        /// it with the last row index so it can be compared directly with ROWNO.
        /// </summary>
        int intTotalcount; //Total record count

        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hfID;
        protected System.Web.UI.WebControls.ValidationSummary vsDetail;
        protected System.Web.UI.HtmlControls.HtmlTable Table1;
        protected System.Web.UI.WebControls.Button btnFirst;
        protected System.Web.UI.WebControls.Button btnPrevious;
        protected System.Web.UI.WebControls.Button btnNext;
        protected System.Web.UI.WebControls.Button btnLast;
        protected System.Web.UI.WebControls.Button btnNew;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Label lblRecordType;
        protected System.Web.UI.WebControls.Label lblSelectedCompany;
        protected System.Web.UI.WebControls.Label Label2;
        protected CustomDropDown.ePayrollDropDown ddlEmployee;
        protected System.Web.UI.WebControls.RadioButtonList rdoIrasAddress;
        protected System.Web.UI.WebControls.Label lblTotalCount;
        protected System.Web.UI.WebControls.Panel pnlMain;
        protected System.Web.UI.WebControls.TextBox txtOCCP_FROM;
        protected System.Web.UI.WebControls.TextBox txtOCCP_TO;
        protected System.Web.UI.WebControls.TextBox txtNO_OF_EMP_SHARE;
        protected System.Web.UI.WebControls.TextBox txtNO_OF_DAY;
        protected System.Web.UI.WebControls.TextBox txtAVRentPaindbyEmployer;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        protected System.Web.UI.WebControls.TextBox txtADDR1;
        protected System.Web.UI.WebControls.TextBox txtAvPremisesForPeriodProvide;
        protected System.Web.UI.WebControls.TextBox txtADDR2;
        protected System.Web.UI.WebControls.TextBox txtTOT_OF_FURNITURE;
        protected System.Web.UI.WebControls.TextBox txtADDR3;
        protected System.Web.UI.WebControls.TextBox txtRentPaidIncludeRental;
        protected System.Web.UI.WebControls.TextBox txtPOSTAL;
        protected System.Web.UI.WebControls.CheckBox chkIsAddress;
        protected System.Web.UI.WebControls.TextBox txtTaxableValue;
        protected System.Web.UI.WebControls.DropDownList ddlTypeofFurnished;
        protected System.Web.UI.WebControls.TextBox txtRentPaidByEmp;
        protected System.Web.UI.WebControls.Button btnClear;
        protected System.Web.UI.WebControls.Button btnCalculate;
        protected System.Web.UI.WebControls.CheckBox chkOverwrite;
        protected System.Web.UI.WebControls.TextBox txtRESIDENCE_VALUE;
        protected System.Web.UI.WebControls.TextBox txtPUBLICUTILITIES;
        protected System.Web.UI.WebControls.TextBox txtTEL;
        protected System.Web.UI.WebControls.TextBox txtPAGER;
        protected System.Web.UI.WebControls.TextBox txtSUITCASE;
        protected System.Web.UI.WebControls.TextBox txtGOLFBAG;
        protected System.Web.UI.WebControls.TextBox txtCAMERA;
        protected System.Web.UI.WebControls.TextBox txtSERVANT;
        protected System.Web.UI.WebControls.TextBox txtDRIVER;
        protected System.Web.UI.WebControls.TextBox txtUPKEEP;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCalendarDay;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidIsDataChanged;
        protected System.Web.UI.WebControls.Button btnHidden;

        /// <summary>
        /// Current 入册编制
        /// </summary>
        private string EMP_NO
        {
            // Returns the session employee number, or an empty string when the key is missing or
            // holds an empty value, so callers compare against string.Empty rather than null; the
            // other session properties below follow the same rule.
            get
            {
                if(Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty)
                {
                    return Session["IRAS.EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }
        private string EDIT_EMP_NO
        {
            get
            {
                if(Session["IRAS.EDIT_EMP_NO"] != null && Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty)
                {
                    return Session["IRAS.EDIT_EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// The page handles batch values "O" and "A" specially. Any other value, including empty,
        /// gives a blank record-type label and is still passed on as BATCH_IND.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if(Session["IRAS.BATCH"] != null && Session["IRAS.BATCH"].ToString() != string.Empty)
                {
                    return Session["IRAS.BATCH"].ToString();
                }
                return string.Empty;
            }
        }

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
        /// Runs before any control event handler, so every postback handler sees the company code,
        /// the CommonClass context and the AddType value that this method sets.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((HtmlAnchor)Master.FindControl("tab2")).Attributes.Add("class", "pressed");

            Session["success_year_off_assessment"] = null;

            loginToken = Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal adapter = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();

            //Get Company Code
            if (EPayrollSession.IsMcoVersion == "1")
            {
                
                // When EPayrollSession.IsMcoVersion is "1", the company comes from the session
                // selection. Otherwise it comes from the payroll token, where the value "ALL"
                // stops the load.
                item.sCompanyCode = SESSION_SelectedCompanyCode;
            }
            else
            {
                
                item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    // Returning here skips all binding, so the page renders with empty fields
                    // until a single company is chosen.
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Please select the company.", false);
                    return;
                }
            }

            
            //Set 禁用日期文本框
            txtOCCP_FROM.Attributes.Add("readonly", "readonly");
            // Both date boxes are read-only in the browser, so users cannot type into them
            // directly; TabPanel2_DataBind and chkIsAddress_CheckedChanged fill them from server
            // code.
            txtOCCP_TO.Attributes.Add("readonly", "readonly");

            // Chooses the employee in priority order: first an Edit_EmpNo query-string value, then
            // a pending add_new_emp_no in session, which also sets IsAddNew, then the last edited
            // employee. If none is present, IRAS.EMP_NO keeps whatever it held before.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            else if (Session["add_new_emp_no"] != null)
            {
                Session["IRAS.EMP_NO"] = (string)Session["add_new_emp_no"];
                item.UDEditEmpNo = (string)Session["add_new_emp_no"];
                item.IsAddNew = true;
            }
            else if (Session["IRAS.EDIT_EMP_NO"] != null)
            {
                item.UDEditEmpNo = (string)Session["IRAS.EDIT_EMP_NO"];
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }

            #region //Common Class

            // The null test reads the session entry, while the body reads the loginToken field
            // captured from that same entry above.
            if ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;

                //Iras Year = Login Year + 1
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;

                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // These strings put the day first, so Convert.ToDateTime needs a current culture
                // that reads dd/MM. With login year Y, the span runs from the start to the end of
                // year Y, the periods run Y01 to Y12, and the prior-year periods use Y − 1.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                item.UDRecordType = "A8A";
            }

            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;

                item.sUserID = ePayrollToken.SUserId;
                // Falls back to the login employee number when the token carries no user id.
                if(string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }

                item.sCountryName = ePayrollToken.Country;

                // Only SINGAPORE sets a country code; any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                    default:
                        break;
                }
            }
            item.sUquery = adapter.EmsGlobalQuery();

            #endregion

            Year = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            
            // The calendar-day count is kept in a hidden field so that CalculateRV can read it on
            // later postbacks as the divisor for proration.
            hidCalendarDay.Value = CommonAdapter.CalendarDays(Year).ToString();
            iCalendarYear = CommonAdapter.CalendarDays(Year);

            item.sBatchIndicator = SESSION_BATCH;

            lblSelectedCompany.Text = item.sCompanyCode;
            
            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;

            //Page Title
            if (SESSION_BATCH == "O")
            {
                this.lblRecordType.Text = "Record Type - Original Record";
            }
            else if (SESSION_BATCH == "A")
            {
                this.lblRecordType.Text = "Record Type - Amendment Record";
            }
            else
            {
                this.lblRecordType.Text = "";
            }


            if (IsPostBack)
            {
                // On postbacks, AddType is restored from the radio list before any handler uses
                // it; value "1" gives "O" and anything else gives "P".
                AddType = rdoIrasAddress.SelectedValue == "1" ? "O" : "P";
            }

            if (!IsPostBack)
            {
                // The first request defaults to address type O and to update mode.
                // btnSave.CommandArgument lives in the button's view state, so the mode carries
                // across postbacks until btnNew_Click or a save changes it.
                rdoIrasAddress.SelectedValue = "1";
                AddType = "O";
                btnSave.CommandArgument = "Edit";

                // One connection serves all the first-load lookups and is closed at the end of
                // this block, as well as on the early error return.
                base.OpenDB();

                sPeriod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                if (EMP_NO != string.Empty)
                {
                    #region Tab1 Binding
                    // Looks the employee up into the shared "Temp" table; the row-count check
                    // after binding decides whether the dropdown selection is set from it.
                    irasAdapter = new IRASAdapter();
                    //ddlEmployee Binding
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                        base.CloseDB();
                        return;
                    }

                    // Employee_GetAll must run before ddlEmployee_DataBind. It caches the employee
                    // table in view state, which the binder then reuses instead of querying again,
                    // and which MoveButtonDisable and Paginate need later.
                    Employee_GetAll();

                    ddlEmployee_DataBind();


                    // The selection must be set before TabPanel2_DataBind and MoveButtonDisable
                    // run, because both read the employee from the dropdown rather than from
                    // session.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        //Select Employee
                        ddlEmployee.SelectedValue = EMP_NO;
                    }

                    TabPanel2_DataBind();

                    MoveButtonDisable();

                    #endregion
                }

                // The day count is derived from the occupation dates by the server handlers, so it
                // is read-only in the browser as well.
                txtNO_OF_DAY.Attributes.Add("readonly", "readonly");

                //ListView
                if (ddlEmployee != null)
                {
                    // The total shown is the number of dropdown entries, one per employee row
                    // returned for the current context.
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                }

                base.CloseDB();
            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Runs after all event handlers, so the panel reflects the final button state. Editing is
        /// allowed whenever New is disabled, which happens when TabPanel2_DataBind finds a row and
        /// when btnNew_Click starts a new entry.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            this.pnlMain.Enabled = !this.btnNew.Enabled;
        }

        /// <summary>
        /// Reloads the row for the dropdown's current employee and records that employee in
        /// session. Unlike ddlEmployee_SelectedIndexChanged, it does not refresh the cached
        /// employee list or the navigation buttons.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            base.OpenDB();

            irasAdapter = new IRASAdapter();

            //Get Employee Details
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                base.CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // Session receives the EMP_NO value from the database row, not the raw dropdown
                // value.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel2_DataBind();

            base.CloseDB();
        }

        /// <summary>
        /// Handles a new dropdown choice by updating session, re-fetching the employee list into
        /// view state, loading that employee's row and resetting the navigation buttons for the new
        /// position.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();

            irasAdapter = new IRASAdapter();

            //Get Employee Details
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                base.CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            // Refreshing the cache keeps the ROWNO positions in step with the current data before
            // MoveButtonDisable looks up the selected row.
            Employee_GetAll();

            TabPanel2_DataBind();

            MoveButtonDisable();

            base.CloseDB();
        }

        /// <summary>
        /// Switches to insert mode. Save's CommandArgument becomes "Save" so btnSave_Click inserts,
        /// and disabling New and Delete also makes Page_PreRender enable pnlMain.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            this.btnSave.CommandArgument = "Save";
            this.btnSave.Enabled = true;
            this.btnNew.Enabled = false;
            this.btnDelete.Enabled = false;

            // TabPanel2_Clear resets the furnishing type to "N", so the branch below normally
            // takes the N case: the landlord-rent box is enabled and the annual value box is
            // zeroed.
            TabPanel2_Clear();
            txtTOT_OF_FURNITURE.Text = "0.00";
            txtRESIDENCE_VALUE.Text = "0.00";

            if (ddlTypeofFurnished.SelectedValue == "P" || ddlTypeofFurnished.SelectedValue == "F")
            {
                this.txtRentPaidIncludeRental.Enabled = false;
                this.txtRentPaidIncludeRental.Text = "0.00";
                this.txtAVRentPaindbyEmployer.Enabled = true;
            }
            else if (ddlTypeofFurnished.SelectedValue == "N")
            {
                this.txtRentPaidIncludeRental.Enabled = true;
                this.txtAVRentPaindbyEmployer.Enabled = false;
                this.txtAVRentPaindbyEmployer.Text = "0.00";
            }
        }

        /// <summary>
        /// Derives the figures from the text boxes according to the furnishing type and writes the
        /// results back into them. Problems are reported through MsgBoxPayroll followed by an early
        /// return, and only the two comparison failures clear isCalculateValid.
        /// </summary>
        protected void CalculateRV()
        {
            double freeAccomofRoomOrFlat = 0;
            double smallflatResidentMktRentalRoomResidenceValue = 0;
            // Blank amount boxes are written back as "0" so that the parses below do not fail on
            // empty text.
            if (this.txtRentPaidIncludeRental.Text.Trim() == string.Empty)
            {
                this.txtRentPaidIncludeRental.Text = "0";
            }
            if (this.txtAVRentPaindbyEmployer.Text.Trim() == string.Empty)
            {
                this.txtAVRentPaindbyEmployer.Text = "0";
            }
            if (this.txtRentPaidByEmp.Text.Trim() == string.Empty)
            {
                this.txtRentPaidByEmp.Text = "0";
            }

            //新功能：Remote Rent No Annual Value //2015-08-13

            if (ddlTypeofFurnished.SelectedValue == "N")
            {
                // Type N uses the landlord rent directly: residence value is rent to landlord
                // minus rent paid by employee, so 24000 − 6000 gives 18000. This zero check cannot
                // fire when btnSave_Click calls the method, because Save recalculates only after
                // finding a positive annual value or landlord rent, and the furnishing handlers
                // set the annual value to 0.00 for type N.
                if (Convert.ToDouble(txtRentPaidIncludeRental.Text) == 0)
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Please fill in Rent paid to landlord.");
                    return;
                }

                if (txtRentPaidIncludeRental.Text.Trim() != "" && ddlTypeofFurnished.SelectedValue == "N")
                {
                    txtRESIDENCE_VALUE.Text = CommonAdapter.Truncate(double.Parse(txtRentPaidIncludeRental.Text.Trim()) - double.Parse(txtRentPaidByEmp.Text.Trim()), 2).ToString();
                }
                
                //“Rent Paid to landlord” must be more than “Rent paid by employee”
                if (double.Parse(txtRentPaidIncludeRental.Text.Trim()) < double.Parse(txtRentPaidByEmp.Text.Trim()))
                {
                    
                    // The difference has already been written to txtRESIDENCE_VALUE above, so when
                    // this check fails the box keeps the negative result. Clearing
                    // isCalculateValid makes btnSave_Click stop before storing it.
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Rent paid to Landlord must more than Rent paid by Employee.");
                    isCalculateValid = false;
                    return;

                }
            }
            else if (ddlTypeofFurnished.SelectedValue == "P")
            {
                // Types P and F share the same formula and differ only in the furniture factor:
                // 0.4 here and 0.5 in the F branch. Either the annual value or the landlord rent
                // must be non-zero for the calculation to run.
                if (Convert.ToDouble(txtAVRentPaindbyEmployer.Text) == 0 && Convert.ToDouble(txtRentPaidIncludeRental.Text) == 0)
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Either Annual Value or Rent paid to landlord including rental of Furniture/ Fittings cannot be zero.");
                    return;
                }
                if (this.txtAVRentPaindbyEmployer.Text.Trim() == string.Empty)
                {
                    this.txtAVRentPaindbyEmployer.Text = "0";
                }
                // Blank day and sharing counts become "0". btnSave_Click rejects a blank or zero
                // sharing count before it calls this method.
                if(this.txtNO_OF_DAY.Text.Trim() == string.Empty)
                {
                    this.txtNO_OF_DAY.Text = "0";
                }
                if (this.txtNO_OF_EMP_SHARE.Text.Trim() == string.Empty)
                {
                    this.txtNO_OF_EMP_SHARE.Text = "0";
                }
                // The annual value is split among the sharers and prorated by days occupied over
                // the calendar-day count. Annual value 12000, 2 sharers, 183 days and a count of
                // 366 give 12000 / 2 × 183 / 366 = 3000.00. Convert.ToInt16 requires the sharing
                // count and the hidden day count to be whole numbers within Int16 range.
                freeAccomofRoomOrFlat = (CommonAdapter.Truncate(((Double.Parse(this.txtAVRentPaindbyEmployer.Text.Trim()) / Convert.ToInt16(this.txtNO_OF_EMP_SHARE.Text)) * (Convert.ToDouble(txtNO_OF_DAY.Text) / Convert.ToInt16(this.hidCalendarDay.Value))), 2));
                this.txtAvPremisesForPeriodProvide.Text = freeAccomofRoomOrFlat.ToString();
                // Furniture value is 40% of the prorated amount: 3000.00 × 0.4 = 1200.00.
                smallflatResidentMktRentalRoomResidenceValue = CommonAdapter.Truncate(freeAccomofRoomOrFlat * 0.4, 2);
                this.txtTOT_OF_FURNITURE.Text = smallflatResidentMktRentalRoomResidenceValue.ToString();


                //“Annual Value of Premises” must be more than “Rent paid by employee”
                if ((double.Parse(this.txtAVRentPaindbyEmployer.Text.Trim()) + smallflatResidentMktRentalRoomResidenceValue) < (double.Parse(this.txtRentPaidByEmp.Text.Trim())))
                {
                    // The comparison adds the full, unprorated annual value to the furniture
                    // value. With 12000 + 1200 against 500 of rent paid by the employee, the check
                    // passes.
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Annual Value of Premises must more than Rent paid by Employee.");
                    isCalculateValid = false;
                    return;
                }

                // Taxable value is prorated value plus furniture, 3000 + 1200 = 4200, and
                // residence value subtracts the employee's rent, 4200 − 500 = 3700. Both are
                // written with the default ToString, not the "n2" format that TabPanel2_DataBind
                // uses.
                txtTaxableValue.Text = (freeAccomofRoomOrFlat + smallflatResidentMktRentalRoomResidenceValue).ToString();
                txtRESIDENCE_VALUE.Text = (freeAccomofRoomOrFlat + smallflatResidentMktRentalRoomResidenceValue - Double.Parse(txtRentPaidByEmp.Text.Trim())).ToString();
            }
            else if (ddlTypeofFurnished.SelectedValue == "F")
            {
                if (Convert.ToDouble(txtAVRentPaindbyEmployer.Text) == 0 && Convert.ToDouble(txtRentPaidIncludeRental.Text) == 0)
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Either Annual Value or Rent paid to landlord including rental of Furniture/ Fittings cannot be zero.");
                    return;
                }
                // Unlike the P branch, this blank test does not trim, and this branch relies on
                // the check at the top of the method for the annual value box.
                if (this.txtNO_OF_DAY.Text == string.Empty)
                {
                    this.txtNO_OF_DAY.Text = "0";
                }
                if (this.txtNO_OF_EMP_SHARE.Text.Trim() == string.Empty)
                {
                    this.txtNO_OF_EMP_SHARE.Text = "0";
                }
                // Uses the same proration as type P. With the earlier inputs the prorated value is
                // 3000.00, furniture at 0.5 becomes 1500.00, taxable value is 4500, and after 500
                // of rent paid by the employee the residence value is 4000.
                freeAccomofRoomOrFlat = (CommonAdapter.Truncate(((Double.Parse(this.txtAVRentPaindbyEmployer.Text.Trim()) / Convert.ToInt16(this.txtNO_OF_EMP_SHARE.Text)) * (Convert.ToDouble(txtNO_OF_DAY.Text) / Convert.ToInt16(this.hidCalendarDay.Value))), 2));
                this.txtAvPremisesForPeriodProvide.Text = freeAccomofRoomOrFlat.ToString();
                smallflatResidentMktRentalRoomResidenceValue = CommonAdapter.Truncate(freeAccomofRoomOrFlat * 0.5, 2);
                this.txtTOT_OF_FURNITURE.Text = smallflatResidentMktRentalRoomResidenceValue.ToString();


                //“Annual Value of Premises” must be more than “Rent paid by employee”
                if ((double.Parse(this.txtAVRentPaindbyEmployer.Text.Trim()) + smallflatResidentMktRentalRoomResidenceValue) < (double.Parse(this.txtRentPaidByEmp.Text.Trim())))
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Annual Value of Premises must more than Rent paid by Employee.");
                    isCalculateValid = false;
                    return;
                }

                txtTaxableValue.Text = (freeAccomofRoomOrFlat + smallflatResidentMktRentalRoomResidenceValue).ToString();
                txtRESIDENCE_VALUE.Text = (freeAccomofRoomOrFlat + smallflatResidentMktRentalRoomResidenceValue - Double.Parse(txtRentPaidByEmp.Text.Trim())).ToString();
            }

        }




        /// <summary>
        /// Runs CalculateRV on its own; isCalculateValid is ignored here because nothing is saved.
        /// </summary>
        protected void btnCalculateClick(object sender, EventArgs e)
        {
            CalculateRV();
        }

        /// <summary>
        /// Strips thousands separators before converting, so "1,234.50" becomes 1234.50, which is
        /// needed for values TabPanel2_DataBind formats with "n2". Empty text makes
        /// Convert.ToDecimal throw, which is why the clear and bind methods fill the boxes with
        /// "0".
        /// </summary>
        protected decimal ConvertToDecimal(string Value)
        {
            return Convert.ToDecimal(Value.Trim().Replace(",",""));
        }

        /// <summary>
        /// Validates the input, optionally recalculates, then writes one IRDX8A row inside a
        /// transaction: an update when btnSave.CommandArgument is "Edit" and an insert when it is
        /// "Save".
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool isGenerateAmendmentIR8A = false;

            //Valid

            //AnnualValue
            if (this.txtAVRentPaindbyEmployer.Text.Trim() == string.Empty)
            {
                // Defaulting blanks here lets the positive-amount test below parse both boxes.
                this.txtAVRentPaindbyEmployer.Text = "0";
            }
            //RentPaidLandlrod
            if (this.txtRentPaidIncludeRental.Text.Trim() == string.Empty)
            {
                this.txtRentPaidIncludeRental.Text = "0";
            }
            
            // The address, date, sharing and furniture checks and the recalculation all apply only
            // when an annual value or a landlord rent is entered; with both at zero the row is
            // saved as typed. The annual value goes through ConvertToDecimal, so a comma-formatted
            // value still parses.
            if (ConvertToDecimal(this.txtAVRentPaindbyEmployer.Text) > 0 || Convert.ToDouble(txtRentPaidIncludeRental.Text) > 0)
            {
                // Only the first two address lines are tested, and having either one filled is
                // enough.
                if (txtADDR1.Text == "" && txtADDR2.Text == "")
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Address should not be empty.");
                    return;
                }

                if (txtOCCP_FROM.Text == "" || txtOCCP_TO.Text == "")
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, "From Date / To Date must not be blank.");
                    return;
                }

                // Save requires the occupation-from year to equal Year exactly, which is stricter
                // than the text-change handlers, where only later years are rejected.
                if (DateTime.Parse(txtOCCP_FROM.Text).Year != Convert.ToInt16(Year))
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Occupation from, Occupation To ,<br> must be same basic year.");
                    return;
                }

                // Both dates must parse under the current culture, and equal dates are allowed.
                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "From Date cannot be greater than To Date.");
                    return;
                }

                #region //Annual Value & Rent for ROOM & FLAT 隐藏
                
                //FurnitureNo
                if (txtNO_OF_EMP_SHARE.Text == string.Empty)
                {
                    // Blank and zero sharing counts are rejected in two separate steps with the
                    // same message. Convert.ToInt16 requires a whole number within Int16 range.
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Number of employee sharing the Quarter cannot be blank or zero.");
                    return;
                }
                //FurnitureNo
                if (txtNO_OF_EMP_SHARE.Text != string.Empty && Convert.ToInt16(txtNO_OF_EMP_SHARE.Text) == 0)
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Number of employee sharing the Quarter cannot be blank or zero.");
                    return;
                }
                #endregion

                #region //Furniture Value & Rental 隐藏

                //RentalFurnitureLandlord
                if (txtTOT_OF_FURNITURE.Text == string.Empty)
                {
                    // Only an empty furniture total is rejected here; a value of "0.00" passes.
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Total Value of Furniture cannot be zero. Please re-calculate the amount.");
                    return;
                }

                #endregion

                //Recalculate if Checkbox unchecked
                if (!chkOverwrite.Checked)
                {
                    // With Overwrite unchecked, the figures are recomputed from the inputs and
                    // replace any typed taxable or residence values. With it checked, the typed
                    // values are saved as entered and OVERWRITE is stored as "T".
                    CalculateRV();
                    if (!isCalculateValid)
                    {
                        return;
                    }
                }
            }

            // Year is re-derived from LoginToken.Period so that the saved YEAR matches the year
            // TabPanel2_DataBind queries.
            sPeriod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            // The keys are IRDX8A column names. The same dictionary is passed to UpdateTable in
            // edit mode and to InsertTable in new mode, with extra defaults added for an insert.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            dictionary.Add("YEAR", Year);
            dictionary.Add("REC_ID",AddType);
            dictionary.Add("ADDR1", txtADDR1.Text.Trim());
            dictionary.Add("ADDR2", txtADDR2.Text.Trim());
            dictionary.Add("ADDR3", txtADDR3.Text.Trim());
            dictionary.Add("CAMERA", ConvertToDecimal(txtCAMERA.Text));
            dictionary.Add("DRIVER", ConvertToDecimal(txtDRIVER.Text));
            dictionary.Add("GOLFBAG", ConvertToDecimal(txtGOLFBAG.Text));
            // int.Parse needs a whole number. The date handlers produce the day count from
            // TotalDays + 1, which is whole for date-only values.
            dictionary.Add("NO_OF_DAY", int.Parse(txtNO_OF_DAY.Text.Trim()));

            //Occupation From / To
            if (txtOCCP_FROM.Text != "" && txtOCCP_TO.Text != "")
            {
                // Dates are stored as DBNull when either box is empty, which can get this far only
                // when both amounts are zero, because the validation above otherwise requires both
                // dates.
                dictionary.Add("OCCP_FROM", DateTime.Parse(txtOCCP_FROM.Text.Trim()));
                dictionary.Add("OCCP_TO", DateTime.Parse(txtOCCP_TO.Text.Trim()));
            }
            else
            {
                dictionary.Add("OCCP_FROM", System.DBNull.Value);
                dictionary.Add("OCCP_TO", System.DBNull.Value);
            }

            dictionary.Add("PAGER",ConvertToDecimal( txtPAGER.Text.Trim()));
            dictionary.Add("POSTAL", txtPOSTAL.Text.Trim());
            dictionary.Add("PUBLICUTILITIES", ConvertToDecimal(txtPUBLICUTILITIES.Text.Trim()));
            dictionary.Add("RESIDENCE_VALUE", ConvertToDecimal(txtRESIDENCE_VALUE.Text.Trim()));
            dictionary.Add("SERVANT", ConvertToDecimal(txtSERVANT.Text.Trim()));
            dictionary.Add("SUITCASE", ConvertToDecimal(txtSUITCASE.Text.Trim()));
            dictionary.Add("TEL", ConvertToDecimal(txtTEL.Text.Trim()));
            dictionary.Add("UPKEEP", ConvertToDecimal(txtUPKEEP.Text.Trim()));
            // Boxes map to columns whose names differ from the labels: rent by employee goes to
            // AV_RENT_EMPLOYEE, the prorated period value to AV_RENT_EMPLOYER, and the annual
            // value box to VALUE_OF_FURNITURE. TabPanel2_DataBind reads the same columns back into
            // the same boxes, so both sides must change together.
            dictionary.Add("AV_RENT_EMPLOYEE", ConvertToDecimal(txtRentPaidByEmp.Text));
            dictionary.Add("AV_RENT_EMPLOYER", ConvertToDecimal(txtAvPremisesForPeriodProvide.Text));
            dictionary.Add("VALUE_OF_FURNITURE", ConvertToDecimal(txtAVRentPaindbyEmployer.Text));
            // When both amounts are zero the sharing count is not validated above, yet it must
            // still parse as a whole number, which the "0" default from TabPanel2_Clear provides.
            dictionary.Add("NO_OF_EMP_SHARE", int.Parse(txtNO_OF_EMP_SHARE.Text.Trim()));
            dictionary.Add("FURNITURE_VALUE", ConvertToDecimal(txtTOT_OF_FURNITURE.Text.Trim()));
            dictionary.Add("FURNITURE_RENT", ConvertToDecimal(txtRentPaidIncludeRental.Text.Trim()));
            dictionary.Add("FURNITURE_INDICATOR", ddlTypeofFurnished.SelectedValue);
            dictionary.Add("OVERWRITE", chkOverwrite.Checked ? "T" : "F");
            dictionary.Add("BATCH_IND", SESSION_BATCH);

            // The company code follows the same mode switch as Page_Load: the selected company
            // shown in the label, or the session company code.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                dictionary.Add("COMPANYCODE", lblSelectedCompany.Text);
            }
            else
            {
                dictionary.Add("COMPANYCODE", EPayrollSession.sCompanyCode);
            }

            base.OpenDB();
            // The transaction covers the IRDX8A write and, for amendment batches, the IR8A_ADJ
            // insert, so both become permanent together at TransCommit.
            DbConn.TransBegin();
            irasAdapter = new IRASAdapter();

            if (this.btnSave.CommandArgument.Equals("Edit"))
            {
                Dictionary<string, object> whereDictionary = new Dictionary<string, object>();

                // An update targets the row whose ID TabPanel2_DataBind placed in hfID, further
                // restricted by employee, year and company. Convert.ToInt32 throws if hfID is
                // empty.
                whereDictionary.Add("ID", Convert.ToInt32(hfID.Value));
                whereDictionary.Add("EMPCODE", dictionary["EMPCODE"]);
                whereDictionary.Add("YEAR", dictionary["YEAR"]);
                whereDictionary.Add("COMPANYCODE", dictionary["COMPANYCODE"]);

                if (!irasAdapter.UpdateTable(ref DbConn, true, "IRDX8A", dictionary, whereDictionary))
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                    base.CloseDB();
                    return;
                }
            }
            else if (this.btnSave.CommandArgument.Equals("Save"))
            {
                // New rows get fixed default values for the columns this page does not edit.
                dictionary.Add("ID_TYPE", "F");
                dictionary.Add("QHQ_STATUS", "");
                dictionary.Add("GRATUITY_REMARK", "NA");
                dictionary.Add("DETAIL_SHARE", "NA");
                dictionary.Add("BENEFIT_REMARK", "NA");
                dictionary.Add("LUMPSUM_DESC1", "NA");
                dictionary.Add("LUMPSUM_DESC2", "NA");
                dictionary.Add("TAX_REMARK", "NA");
                dictionary.Add("INCOME_TAX", "N");

                // The bonus-declared value is copied when GetBonusDeclaredDate returns a non-empty
                // value and becomes DBNull when it returns none. If the lookup itself reports
                // failure, the column is left out of the insert altogether.
                DataTable tempDT = new DataTable();
                //1998_BONUS_DECLARED
                if (irasAdapter.GetBonusDeclaredDate(ref DbConn, true, item, ref tempDT))
                {
                    if (tempDT != null && tempDT.Rows.Count > 0 && tempDT.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty)
                    {
                        dictionary.Add("1998_BONUS_DECLARED", Convert.ToDateTime(tempDT.Rows[0]["1998_BONUS_DECLARED"]));
                    }
                    else
                    {
                        dictionary.Add("1998_BONUS_DECLARED", System.DBNull.Value);
                    }
                }

                if (!irasAdapter.InsertTable(ref DbConn, true, "IRDX8A", dictionary))
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }

                //2015-12-21
                //判断若 IRAS 档案是 Amendment 那么 IRDX8A 档案会被新增至 IR8A_ADJ 档案
                #region else if (SESSION_BATCH == "A")
                if (SESSION_BATCH == "A")
                {
                    // For amendment batch "A", an IR8A_ADJ row of type "C" is added for the
                    // employee and year unless CheckHasRecord finds one. The existence check uses
                    // ddlEmployee.SelectedValue, and the inserted row takes EMPCODE from EMP_NO.
                    bool isHaveRecord = false;

                    Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal adapter = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
                    adapter.CheckHasRecord(ref DbConn, true, ref isHaveRecord, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", ddlEmployee.SelectedValue, Year, "C", "A");

                    if (!isHaveRecord)//如果 IR8A_ADJ 没有该记录，那么自动产生 IR8A_ADJ Record
                    {
                        Dictionary<string, object> IR8A_ADJ_dictionary = new Dictionary<string, object>();
                        IR8A_ADJ_dictionary.Add("EMPCODE", EMP_NO);
                        IR8A_ADJ_dictionary.Add("IRYEAR", Year);
                        IR8A_ADJ_dictionary.Add("TYPE", "C");
                        IR8A_ADJ_dictionary.Add("BATCH_IND", "A");


                        if (EPayrollSession.IsMcoVersion == "1")
                        {
                            IR8A_ADJ_dictionary.Add("COMPANYCODE", lblSelectedCompany.Text);
                        }
                        else
                        {
                            IR8A_ADJ_dictionary.Add("COMPANYCODE", EPayrollSession.sCompanyCode);
                        }



                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", IR8A_ADJ_dictionary))
                        {
                            this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }

                        // This flag selects the success message below, which tells the user the
                        // amendment record was created.
                        isGenerateAmendmentIR8A = true;
                    }
                }
                #endregion

                // Storing the employee under all three session keys makes the next Page_Load pick
                // it through add_new_emp_no and set item.IsAddNew, since that key outranks
                // IRAS.EDIT_EMP_NO when no query string is given.
                Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;
                Session["add_new_emp_no"] = ddlEmployee.SelectedValue;
            }

            // Commit comes before rebinding so that TabPanel2_DataBind, on the same connection,
            // reads the saved row and puts its ID into hfID.
            DbConn.TransCommit();
            TabPanel2_DataBind();
            if (Page.IsValid)
            {
                //2015-12-21(if IRAS 档案是 Amendment 那么程序在提示讯息中提醒用户 IR8A_ADJ 档案正被产生)
                if (isGenerateAmendmentIR8A)
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, "Save Successfully.<br>System will auto generate IR8A Amendment.");
                }
                else
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MsgBoxMessageType.Save);
                }
            }
            base.CloseDB();

            // After any successful save, the page stays in update mode for the row just written.
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        /// <summary>
        /// Deletes the IRDX8A row for the selected employee, year, address type and batch, then the
        /// IR8AREC rows for that employee and year. Both deletes run in one transaction, so a
        /// failure in either rolls back both.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            sPeriod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();


            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            dictionary.Add("YEAR", Year);

            // REC_ID is read straight from the radio list, matching how Page_Load derives AddType.
            if (rdoIrasAddress.SelectedValue == "1")
            {
                dictionary.Add("REC_ID", "O");
            }
            else
            {
                dictionary.Add("REC_ID", "P");
            }
            
            dictionary.Add("BATCH_IND", SESSION_BATCH);


            base.OpenDB();
            DbConn.TransBegin();
            irasAdapter = new IRASAdapter();
            //Delete Document
            if (!irasAdapter.IRDX8A_Delete(ref DbConn, dictionary, true))
            {
                this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }


            // A fresh dictionary is used because IR8AREC_Delete is keyed only by employee and
            // year, not by address type or batch.
            dictionary = new Dictionary<string, object>();
            dictionary.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            dictionary.Add("YEAR", Year);
            //Delete Document
            if (!irasAdapter.IR8AREC_Delete(ref DbConn, dictionary, true))
            {
                this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }

            DbConn.TransCommit();

            // Rebinding after the commit normally finds no row, which clears the fields and
            // re-enables New.
            TabPanel2_DataBind();
            base.CloseDB();

            if (Page.IsValid)
                this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MsgBoxMessageType.Delete);
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored row for the dropdown's employee, then
        /// points session at that employee.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            //Base Data
            base.OpenDB();

            TabPanel2_DataBind();

            base.CloseDB();

            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Recomputes the day count when the from date changes. Both dates must be set and in
        /// order, and the count includes both ends: from the start of January to the end of June in
        /// a 366-day year gives 181 + 1 = 182. If only the from date is set, the count is written
        /// as 0.
        /// </summary>
        protected void txtOCCP_FROM_TextChange(object sender, EventArgs e)
        {
            #region Checking
            if (txtOCCP_FROM.Text == "")
            {
                return;
            }

            if (txtOCCP_FROM.Text != string.Empty)
            {
                // Only dates after the basic year are rejected here; earlier years pass until
                // btnSave_Click checks the from year exactly.
                if (DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(Year))
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Occupation From must be same as basic year.");
                    return;
                }
            }
            if (txtOCCP_TO.Text != string.Empty)
            {
                if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(Year))
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Occupation From must be same as basic year.");
                    return;
                }
            }
            #endregion

            double tempDay = 0;

            if (!string.IsNullOrEmpty(txtOCCP_FROM.Text) && !string.IsNullOrEmpty(txtOCCP_TO.Text))
            {
                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "From Date cannot be greater than To Date.");
                    return;
                }

                //修改天数计算
                TimeSpan dateSpan = new TimeSpan();
                dateSpan = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                // Adding 1 counts both the first and the last day, so equal from and to dates give
                // 1.
                tempDay = dateSpan.TotalDays + 1;
            }

            txtNO_OF_DAY.Text = tempDay.ToString();
        }

        /// <summary>
        /// Runs the same inclusive day-count calculation when the to date changes, but warns
        /// instead of writing 0 when the from date is empty.
        /// </summary>
        protected void txtOCCP_TO_FROM_TextChange(object sender, EventArgs e)
        {
            #region Checking
            if (txtOCCP_TO.Text == "")
            {
                return;
            }

            if (txtOCCP_TO.Text != "" && txtOCCP_FROM.Text == "")
            {
                this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Occupation From can not be empty.");
                return;
            }

            if (txtOCCP_FROM.Text != "" && txtOCCP_TO.Text == "")
            {
                this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Occupation To can not be empty.");
                return;
            }


            // Year holds the value Page_Load set from LoginToken.Year on this postback, because
            // this handler does not re-derive it from the period.
            if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(Year))
            {
                this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Occupation To must be same as basics year.");
                return;
            }
            if (DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(Year))
            {
                this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Occupation From must be same as basics year.");
                return;
            }
            #endregion

            double tempDay = 0;

            if (!string.IsNullOrEmpty(txtOCCP_FROM.Text) && !string.IsNullOrEmpty(txtOCCP_TO.Text))
            {
                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "From Date cannot be greater than To Date.");
                    return;
                }

                //修改天数计算
                TimeSpan dateSpan = new TimeSpan();
                dateSpan = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                tempDay = dateSpan.TotalDays + 1;
            }

            txtNO_OF_DAY.Text = tempDay.ToString();
        }

        /// <summary>
        /// When checked, copies the employee's address from GetAddressByEmpNo and, if both
        /// occupation dates are empty, fills in a default period. When unchecked, it clears only
        /// the address fields and leaves dates and amounts as they are.
        /// </summary>
        protected void chkIsAddress_CheckedChanged(object sender, EventArgs e)
        {
            double freeAccomofRoomOrFlat = 0;
            DataTable tempDataTable;
            DataRow tempDR;

            if (this.chkIsAddress.Checked)
            {
                tempDataTable = new DataTable();

                irasAdapter = new IRASAdapter();
                base.OpenDB();

                if (!irasAdapter.GetAddressByEmpNo(ref DbConn, ref tempDataTable, ddlEmployee.SelectedValue))
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    base.CloseDB();
                    return;
                }

                if (tempDataTable != null && tempDataTable.Rows.Count > 0)
                {
                    tempDR = tempDataTable.Rows[0];
                    txtADDR1.Text = tempDR["ADDR1"].ToString().Trim();
                    txtADDR2.Text = tempDR["ADDR2"].ToString().Trim();
                    txtADDR3.Text = tempDR["ADDR3"].ToString().Trim();
                    txtPOSTAL.Text = tempDR["POSTAL_CODE"].ToString().Trim();

                    #region 传入时间段
                    // A termination date counts only when its year is after 1900 and it falls
                    // before item.dToDate; otherwise the period ends on item.dToDate. A
                    // termination 227 days into a 365-day year gives a period from its first day
                    // with a day count of 226 + 1 = 227.
                    string strTermination_Date = tempDR["TERMINATION_DATE"].ToString().Trim();

                    // Existing dates are never overwritten; the default period applies only when
                    // both boxes are empty.
                    if (txtOCCP_FROM.Text == string.Empty && txtOCCP_TO.Text == string.Empty)
                    {
                        if (strTermination_Date != string.Empty)
                        {
                            if (Convert.ToDateTime(strTermination_Date).Year > 1900 && Convert.ToDateTime(strTermination_Date) < item.dToDate)
                            {
                                txtOCCP_TO.Text = Convert.ToDateTime(strTermination_Date).ToShortDateString();
                            }
                            else
                            {
                                txtOCCP_TO.Text = item.dToDate.ToShortDateString();
                            }
                        }
                        else
                        {
                            txtOCCP_TO.Text = item.dToDate.ToShortDateString();
                        }

                        txtOCCP_FROM.Text = item.dFromDate.ToShortDateString();

                        TimeSpan dateSpan = new TimeSpan();
                        dateSpan = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                        // freeAccomofRoomOrFlat is reused here for the inclusive day count,
                        // computed the same way as in the date handlers.
                        freeAccomofRoomOrFlat = dateSpan.TotalDays + 1;
                        txtNO_OF_DAY.Text = freeAccomofRoomOrFlat.ToString();
                    }

                    #endregion
                }
                base.CloseDB();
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
        /// Page_Load already derived AddType from the same radio value on this postback. Setting it
        /// again and rebinding loads the IRDX8A row stored for the chosen address type.
        /// </summary>
        protected void rdoIrasAddress_CheckedChanged(object sender, EventArgs e)
        {
            base.OpenDB();

            //O:IRAS Default Mailing Address(Origin)  P:IRAS Alternate Mailing	
            if (rdoIrasAddress.SelectedValue == "1")
            {
                //O:IRAS Default Address(Origin)
                AddType = "O";
            }
            else
            {
                //P:IRAS Alternate Mailing	
                AddType = "P";
            }

            TabPanel2_DataBind();

            base.CloseDB();
        }

        /// <summary>
        /// Changing the furnishing type zeroes the derived furniture and residence values and
        /// switches which input is editable. Types P and F take the annual value and lock landlord
        /// rent at 0.00, and type N takes landlord rent and locks the annual value at 0.00;
        /// btnNew_Click and TabPanel2_DataBind repeat the same switching.
        /// </summary>
        protected void ddlTypeFurnish_CheckedChanged(object sender, EventArgs e)
        {
            txtTOT_OF_FURNITURE.Text = "0.00";
            txtRESIDENCE_VALUE.Text = "0.00";
            if (ddlTypeofFurnished.SelectedValue == "P" || ddlTypeofFurnished.SelectedValue == "F")
            {
                this.txtRentPaidIncludeRental.Enabled = false;
                this.txtRentPaidIncludeRental.Text = "0.00";
                this.txtAVRentPaindbyEmployer.Enabled = true;
            }
            else if (ddlTypeofFurnished.SelectedValue == "N")
            {
                this.txtRentPaidIncludeRental.Enabled = true;
                this.txtAVRentPaindbyEmployer.Enabled = false;
                this.txtAVRentPaindbyEmployer.Text = "0.00";
            }
        }

        #region Methods

        /// <summary>
        /// Employee Dropdown DataBind
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            // Fills the dropdown from the cached view-state table when present, and otherwise from
            // a fresh GetAllEmployee query, which this method does not cache.
            DataTable tempDT = new DataTable();

            ddlEmployee.Items.Clear();
            Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter adapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();

            if (this.ViewState["TempEmployee"] == null)
            {
                if (!adapter.GetAllEmployee(ref DbConn, false, item, ref tempDT))
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                tempDT = (DataTable)this.ViewState["TempEmployee"];
            }

            if (tempDT != null && tempDT.Rows.Count > 0)
            {
                string empName = string.Empty;
                foreach (DataRow dr in tempDT.Rows)
                {
                    // The display text depends on EmployeeDisplaySequence. For name "Alpha" and
                    // number "E001", "1" gives "Alpha [E001]", "2" gives "Alpha", and any other
                    // value gives "E001 [Alpha]".
                    if (EPayrollSession.EmployeeDisplaySequence == "1")
                    {
                        empName = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                    }
                    else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    {
                        empName = dr["EMP_NAME"].ToString().Trim();
                    }
                    else
                    {
                        empName = dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]";
                    }

                    // Each item's value is the trimmed employee number, whatever the display text,
                    // so SelectedValue matches EMP_NO in the cached table.
                    string empNo = dr["EMP_NO"].ToString().Trim();

                    //取消大小写设置
                    if (EPayrollSession.IsNotAutoUpperCase != "1")
                    {
                        // Unless IsNotAutoUpperCase is "1", the display text is upper-cased, for
                        // example to "ALPHA [E001]", while the value is left unchanged.
                        empName = empName.ToUpper();
                    }

                    ddlEmployee.Items.Add(new ListItem(empName, empNo));
                }
            }
        }

        /// <summary>
        ///Bind All Employee For Pagination
        /// </summary>
        private void Employee_GetAll()
        {
            // Queries all employees for the current context, makes EMP_NO the primary key and
            // stores the table in view state, where ddlEmployee_DataBind, Paginate and
            // MoveButtonDisable read it. Those readers expect a ROWNO column counted from 0, since
            // Paginate's First case selects ROWNO=0.
            Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter adapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();
            DataTable tempDT = new DataTable();

            // A failed query returns before view state is written, so any table cached earlier
            // stays in use.
            if (!adapter.GetAllEmployee(ref DbConn, false, item, ref tempDT))
            {
                this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            DataColumn[] dc = new DataColumn[1];
            dc[0] = tempDT.Columns["EMP_NO"];
            tempDT.PrimaryKey = dc;
            this.ViewState["TempEmployee"] = tempDT;
        }

        /// <summary>
        /// TablePanel2 DataBind
        /// </summary>
        private void TabPanel2_DataBind()
        {
            // Loads the IRDX8A row for the dropdown's employee, the current year, AddType, the
            // batch and the company into the form, or clears the form when no row exists, and sets
            // New, Save, Delete and Clear to match. Callers open the connection, and the error
            // path closes it before returning.
            try
            {
                //QHQ Tab Databind
                irasAdapter = new IRASAdapter();

                sPeriod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                //Get Employee Details
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", AddType, SESSION_BATCH, item.sCompanyCode))
                {
                    this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                    base.CloseDB();
                    return;
                }

                DataRow dataRowData = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    // Only the first matching row is shown. Its ID goes into hfID so that an
                    // update from btnSave_Click targets this row.
                    dataRowData = DbConn.dbDataSet.Tables["Temp"].Rows[0];

                    //ID
                    hfID.Value = dataRowData["ID"].ToString();
                    txtADDR1.Text = dataRowData["ADDR1"].ToString().Trim();
                    txtADDR2.Text = dataRowData["ADDR2"].ToString().Trim();
                    txtADDR3.Text = dataRowData["ADDR3"].ToString().Trim();

                    // The address checkbox shows whether either of the first two stored address
                    // lines is non-empty.
                    if (txtADDR1.Text == string.Empty && txtADDR2.Text == string.Empty)
                    {
                        chkIsAddress.Checked = false;
                    }
                    else
                    {
                        chkIsAddress.Checked = true;
                    }

                    // Empty database values become "0" so that ConvertToDecimal and int.Parse in
                    // btnSave_Click can read the boxes.
                    txtCAMERA.Text = dataRowData["CAMERA"].ToString() != string.Empty ? dataRowData["CAMERA"].ToString().Trim() : "0";
                    txtDRIVER.Text = dataRowData["DRIVER"].ToString() != string.Empty ? dataRowData["DRIVER"].ToString().Trim() : "0";
                    txtGOLFBAG.Text = dataRowData["GOLFBAG"].ToString() != string.Empty ? dataRowData["GOLFBAG"].ToString().Trim() : "0";
                    txtNO_OF_DAY.Text = dataRowData["NO_OF_DAY"].ToString() != string.Empty ? dataRowData["NO_OF_DAY"].ToString().Trim() : "0";
                    txtOCCP_FROM.Text = dataRowData["OCCP_FROM"].ToString() != string.Empty ? DateTime.Parse(dataRowData["OCCP_FROM"].ToString().Trim()).ToShortDateString() : "";
                    txtOCCP_TO.Text = dataRowData["OCCP_TO"].ToString() != string.Empty ? DateTime.Parse(dataRowData["OCCP_TO"].ToString().Trim()).ToShortDateString() : "";
                    txtPAGER.Text = dataRowData["PAGER"].ToString() != string.Empty ? dataRowData["PAGER"].ToString().Trim() : "0";
                    txtPOSTAL.Text = dataRowData["POSTAL"].ToString().Trim();
                    txtPUBLICUTILITIES.Text = dataRowData["PUBLICUTILITIES"].ToString() != string.Empty ? dataRowData["PUBLICUTILITIES"].ToString().Trim() : "0";
                    // Only the residence value is formatted with "n2", which can add separators
                    // such as 1,234.50; ConvertToDecimal strips them again on save.
                    txtRESIDENCE_VALUE.Text = dataRowData["RESIDENCE_VALUE"].ToString() != string.Empty ? Convert.ToDouble(dataRowData["RESIDENCE_VALUE"]).ToString("n2").Trim() : "0";
                    txtSERVANT.Text = dataRowData["SERVANT"].ToString() != string.Empty ? dataRowData["SERVANT"].ToString().Trim() : "0";
                    txtSUITCASE.Text = dataRowData["SUITCASE"].ToString() != string.Empty ? dataRowData["SUITCASE"].ToString().Trim() : "0";
                    txtTEL.Text = dataRowData["TEL"].ToString() != string.Empty ? dataRowData["TEL"].ToString().Trim() : "0";
                    txtUPKEEP.Text = dataRowData["UPKEEP"].ToString() != string.Empty ? dataRowData["UPKEEP"].ToString().Trim() : "0";
                    txtNO_OF_EMP_SHARE.Text = dataRowData["NO_OF_EMP_SHARE"].ToString() != string.Empty ? dataRowData["NO_OF_EMP_SHARE"].ToString().Trim() : "0";
                    txtRentPaidByEmp.Text = dataRowData["AV_RENT_EMPLOYEE"].ToString() != string.Empty ? dataRowData["AV_RENT_EMPLOYEE"].ToString().Trim() : "0";
                    txtRentPaidIncludeRental.Text = dataRowData["FURNITURE_RENT"].ToString() != string.Empty ? dataRowData["FURNITURE_RENT"].ToString().Trim() : "0";
                    this.txtTOT_OF_FURNITURE.Text = dataRowData["FURNITURE_VALUE"].ToString() != string.Empty ? dataRowData["FURNITURE_VALUE"].ToString().Trim() : "0";
                    // An empty indicator defaults to "N". A stored value that is not one of the
                    // dropdown's items makes the SelectedValue assignment throw.
                    ddlTypeofFurnished.SelectedValue = dataRowData["FURNITURE_INDICATOR"].ToString() != string.Empty ? dataRowData["FURNITURE_INDICATOR"].ToString().Trim() : "N";
                    this.txtAvPremisesForPeriodProvide.Text = dataRowData["AV_RENT_EMPLOYER"].ToString() != string.Empty ? dataRowData["AV_RENT_EMPLOYER"].ToString().Trim() : "0";
                    this.txtAVRentPaindbyEmployer.Text = dataRowData["VALUE_OF_FURNITURE"].ToString() != string.Empty ? dataRowData["VALUE_OF_FURNITURE"].ToString().Trim() : "0";

                    // Taxable value is rebuilt here rather than loaded. For types P and F it is
                    // the period value plus the furniture value, for example 3000 + 1200 = 4200,
                    // and for type N it is the landlord rent. For P and F the loaded landlord rent
                    // is also replaced by 0.00.
                    if (ddlTypeofFurnished.SelectedValue == "P" || ddlTypeofFurnished.SelectedValue == "F")
                    {
                        this.txtRentPaidIncludeRental.Enabled = false;
                        this.txtRentPaidIncludeRental.Text = "0.00";
                        this.txtAVRentPaindbyEmployer.Enabled = true;
                        this.txtTaxableValue.Text = (this.ConvertToDecimal(this.txtAvPremisesForPeriodProvide.Text) + this.ConvertToDecimal(this.txtTOT_OF_FURNITURE.Text)).ToString();
                    }
                    else if (ddlTypeofFurnished.SelectedValue == "N")
                    {
                        this.txtRentPaidIncludeRental.Enabled = true;
                        this.txtAVRentPaindbyEmployer.Enabled = false;
                        this.txtAVRentPaindbyEmployer.Text = "0.00";
                        this.txtTaxableValue.Text = this.txtRentPaidIncludeRental.Text;
                    }

                    // A stored row puts the page into edit state, and Page_PreRender then enables
                    // the panel because New is disabled.
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    btnClear.Enabled = true;
                }
                else
                {
                    // With no row, the form is cleared and only New stays enabled, which keeps
                    // pnlMain disabled until New is pressed.
                    TabPanel2_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                    btnClear.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// TablePanel2 DataClear
        /// </summary>
        private void TabPanel2_Clear()
        {
            // Resets every input to blank text or "0" and the furnishing type to "N", leaving hfID
            // and the save mode untouched.
            txtADDR1.Text = string.Empty;
            txtADDR2.Text = string.Empty;
            txtADDR3.Text = string.Empty;
            txtPOSTAL.Text = string.Empty;
            txtRESIDENCE_VALUE.Text = "0";

            //Clear
            txtOCCP_FROM.Text = string.Empty;
            txtOCCP_TO.Text = string.Empty;
            txtCAMERA.Text = "0";
            txtDRIVER.Text = "0";
            txtGOLFBAG.Text = "0";
            txtNO_OF_DAY.Text = "0";
            txtNO_OF_EMP_SHARE.Text = "0";
            txtPAGER.Text = "0";
            txtPUBLICUTILITIES.Text = "0";
            txtRESIDENCE_VALUE.Text = "0";
            txtSERVANT.Text = "0";
            txtSUITCASE.Text = "0";
            txtTEL.Text = "0";
            txtUPKEEP.Text = "0";
            txtRentPaidByEmp.Text = "0";
            txtAVRentPaindbyEmployer.Text = "0";
            txtRentPaidIncludeRental.Text = "0";
            txtTOT_OF_FURNITURE.Text = "0";
            ddlTypeofFurnished.SelectedValue = "N";
            chkIsAddress.Checked = false;
            txtTaxableValue.Text="0";
            txtAvPremisesForPeriodProvide.Text = "0";
        }

        /// <summary>
        /// Handles First, Previous, Next and Last by finding rows in the cached employee table by
        /// ROWNO. It then rebinds the form, refreshes session EMP_NO and resets the navigation
        /// buttons.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            base.OpenDB();
            irasAdapter = new IRASAdapter();

            // Here intTotalcount is the row count; MoveButtonDisable later replaces it with the
            // last index.
            intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        // Previous and Next look up the current employee's ROWNO and select the
                        // neighbouring position, so from ROWNO 3 Previous selects 2 and Next
                        // selects 4. Single quotes in the employee number are doubled so the
                        // DataTable.Select expression stays valid.
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");

                        string tempCaseID = dr[0]["ROWNO"].ToString();
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(tempCaseID) - 1) + "'");
                    }
                    break;
                case "next":
                    // Nothing sets intCurIndex earlier in this request, so it holds 0 and this
                    // test only requires at least two cached rows. The button states from
                    // MoveButtonDisable are what make Next unavailable on the last row.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");

                        string tempCaseID = dr[0]["ROWNO"].ToString();
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(tempCaseID) + 1) + "'");
                    }
                    break;
                case "last":
                    // Last selects ROWNO equal to the row count minus 1, so with five employees it
                    // selects 4.
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // The first matching row becomes the dropdown selection before TabPanel2_DataBind
            // runs, because the bind reads the employee from the dropdown.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            TabPanel2_DataBind();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                this.MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            base.CloseDB();

            MoveButtonDisable();
        }

        /// <summary>
        /// Set Next/Previous/Last/First Button Status
        /// </summary>
        private void MoveButtonDisable()
        {

            //Get Selected Employee Index
            if ((DataTable)this.ViewState["TempEmployee"] != null && ((DataTable)this.ViewState["TempEmployee"]).Rows.Count > 0)
            {
                // Finds the selected employee's ROWNO and switches each navigation button between
                // its normal CSS class and the Bw variant. With five employees (ROWNO 0 to 4),
                // position 0 disables First and Previous, position 4 disables Next and Last, and
                // any position in between enables all four.
                dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
            }

            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                // intTotalcount becomes the last index, the row count minus 1, so it can be
                // compared directly with ROWNO below.
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                // With no selection both values are 0, which disables all four buttons.
                intCurIndex = 0;
                intTotalcount = 0;
            }

            //First,Previous Button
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

            //Last,Next Button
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
        /// Clears only the inputs and deletes nothing. The save mode stays as it was, so a later
        /// save in update mode writes the cleared values to the row in hfID.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            TabPanel2_Clear();
        }
        #endregion
    }
}
