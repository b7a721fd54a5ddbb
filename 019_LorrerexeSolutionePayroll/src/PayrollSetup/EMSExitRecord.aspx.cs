/*
 * Code-behind for a web page that keeps an employee's exit data: termination and withdrawal
 * records on the General view, and exit interviews with file attachments on the Interview view.
 * Page_Load checks the session tokens and picks the current employee. When ShowDropdownList is "F"
 * it comes from search text boxes backed by an employee table in ViewState; otherwise it comes
 * from two drop-down lists. The getAll.../getOne... loaders then fill the grids and fields from
 * named tables in DbConn.dbDataSet. Save and delete handlers build column-to-value dictionaries
 * from the form, write audit entries and call the employee adapter, mostly inside one DbConn
 * transaction. Page fields are rebuilt on each request, so state that must last between postbacks
 * is held in Session, ViewState and hidden fields.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.IO;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Web.Services;

using Lorrerex.PayrollCore.Lib;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.Engine.Leave;
using Lorrerex.eSolution.Class;
using Extensions = Lorrerex.eSolution.Class.Extensions;
using WebControl = Lorrerex.WebUtil.WebControl;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSExitRecord : EPayrollBasePage
    {
        /// <summary>
        /// Pay group of the current employee. It is taken from Session["paygroup"] when present,
        /// otherwise looked up by getEmpPayGroup, which also refreshes that session value.
        /// </summary>
        string sPaygroup = string.Empty;
        /// <summary>
        /// Copied from the payroll token on each request. "F" switches the page to text-box search
        /// mode, with ID and name text boxes and the employee list held in dtTemp. Any other value
        /// uses the two drop-down lists, whose values are both EMP_NO.
        /// </summary>
        String sShowDropdownList = "";
        /// <summary>
        /// Employee number that the loaders and saves work on. Page_Load rebuilds it on each
        /// request from the drop-down selection or the search text, and on a first load replaces it
        /// with Session["empIDSelected"] when that value exists.
        /// </summary>
        string empID;
        string empName;
        /// <summary>
        /// Holds the IS_WITHDRAWN text of the last termination row read by checkIsWithDrawn or
        /// FindEditDeleteControl. SetDefault keeps the tender date when this is "T".
        /// </summary>
        string isWithDrawn;
        string filename;

        private EmployeeAdapter adtEmp = new EmployeeAdapter();
        Library lib = new Library();
        EMSGlobal adtEmsGlobal = new EMSGlobal();

        /// <summary>
        /// XQuery comes from the payroll token on each request; UQuery is built by EmsGlobalQuery
        /// on the first load. Both are passed to the employee list fills and copied into hidden
        /// fields for the client autocomplete.
        /// </summary>
        string XQuery;
        string UQuery;
        string IsWithDraw;
        /// <summary>
        /// year and month start as the login year and month, but CalculateAge overwrites them with
        /// the birth year and month whenever it runs.
        /// </summary>
        int year;
        int month;
        /// <summary>
        /// Login period counted in months as year * 12 + month, so year 2024 and month 3 give
        /// 24291. CalculateAge subtracts the birth month count from it.
        /// </summary>
        int Period;
        int dob;
        int AgeYear;
        int AgeMonth;
        int ServiceYear;
        int ServiceMonth;
        int Service;
        int RetiredAge;
        int noticePeriod;
        /// <summary>
        /// ID of the termination record shown on the General view. Grid selection or the loaders
        /// set it, and it is zero at the start of each request because page fields are not kept
        /// between postbacks.
        /// </summary>
        int id;
        /// <summary>
        /// Number of withdrawn termination rows counted by FindEditDeleteControl. It starts at zero
        /// on each request, and that method increments it without resetting it.
        /// </summary>
        int rowcount;
        DateTime DOB;
        DateTime HiredDate;
        DateTime tenderDate;

        /// <summary>
        /// ID of the interview record being shown. getOneInterview reads this field rather than its
        /// own argument.
        /// </summary>
        int InID;
        string userID;
        String sCycle;
        String sPeriod;
        /// <summary>
        /// Audit builder that each audit method creates on the current DbConn connection and
        /// transaction, then sets back to null once written.
        /// </summary>
        AUDIT auditmain;

        DateTime FromDate;
        DateTime ToDate;
        DateTime resignDate;

        string sNow = string.Empty;
        string sTerminateDate = string.Empty;

        string sYear = string.Empty;
        string epayrollUserID = string.Empty;

        /// <summary>
        /// Rights table from the payroll token; UserAccess filters it to node "200019".
        /// </summary>
        DataTable dtUserAccess;

        /// <summary>
        /// Text-box mode only: active employees sorted by EMP_NO, stored in ViewState["dtTemp"] so
        /// that the move buttons and the ID lookup can use it on later postbacks.
        /// </summary>
        DataTable dtTemp;
        /// <summary>
        /// Position of the current employee for the move buttons. In list mode it is the drop-down
        /// SelectedIndex; in text-box mode it is the SRNO value of the employee's row, saved in
        /// ViewState together with the row count.
        /// </summary>
        int intCurIndex;
        int intTotalcount;
        private string sMonth;

        /// <summary>
        /// Runs on every request. It checks the session, reads the login and payroll tokens and
        /// settles which employee is current. On the first load only, it fills the lists, the
        /// General or Interview data and the move buttons. On every request it re-applies user
        /// rights, the pay group, the autocomplete hidden fields, the employee count in
        /// Session["totalEmp"] and the read-only attributes. Event handlers run after this and rely
        /// on fields it sets, such as empID, sPeriod, sCycle and epayrollUserID.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks this page's menu entry as pressed in the master page. If the master has no
            // control with this ID, li is null and the attribute call throws.
            HtmlAnchor li = (HtmlAnchor)this.Master.FindControl("node_1005010_200019");
            li.Attributes.Add("class", "pressed");

            // Both tokens are needed. Response.Redirect(url) ends the response, so nothing below
            // runs for an expired session.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }

            if (!IsPostBack)
            {
                base.OpenDB();
            }

            LoginToken t = Session["LoginToken"] as LoginToken;
            EPayrollToken p = Session["EPayrollToken"] as EPayrollToken;

            divMoveButton.Visible = true;

            base.CheckForDataChanges = true;

            this.BypassPromptIds = new string[]
    { 
        "btnGeneralNew", "btnGeneralSave", "btnGeneralCacel",
        "btnInterviewNew", "btnInterviewSave", "btnInterviewCancel","btnDownloadFile"
    };

            this.SkipDataCheckIds = new string[]
    {
        "txtNoticePeriod","rdoTerminateWithdrawn","dtpTenderDate","ddlNoticePeriodBy"
    };

            if (!this.Page.IsPostBack)
            {
                PageTitle = "EMS Exit Record BasePage Features";
            }

            try
            {
                if (t != null)
                {
                    // Login period, user and year come from the login token. When the token is
                    // null they keep their defaults: zero, null and DateTime.MinValue, so the
                    // hidden start and end dates then show the minimum date.
                    year = ConvertUtil.ConvertObjToInt(t.Year);
                    month = ConvertUtil.ConvertObjToInt(t.Month);
                    Period = year * 12 + month;

                    userID = t.EmpNo;
                    sCycle = t.Cycle;
                    sPeriod = t.Period;
                    sYear = t.Year;
                    sMonth = t.Month;

                    // Builds the first and last day of the login year by parsing day/month/year
                    // text with Convert.ToDateTime, which follows the current culture. "31/12/"
                    // parses only under a culture that puts the day first.
                    FromDate = Convert.ToDateTime("01/01/" + sYear);
                    ToDate = Convert.ToDateTime("31/12/" + sYear);
                }

                if (p != null)
                {
                    XQuery = p.XQuery;
                    epayrollUserID = p.SUserId;

                    sShowDropdownList = p.ShowDropdownList;
                    // Without a payroll user ID the login employee number is used for audit
                    // entries instead.
                    if (string.IsNullOrEmpty(epayrollUserID))
                    {
                        epayrollUserID = userID;
                    }

                    hfIsShowDropdown.Value = sShowDropdownList;
                }

                if (!Page.IsPostBack)
                {
                   // Built once on the first load; empddlDatabinding below passes it to the
                   // employee list fills.
                   UQuery = adtEmsGlobal.EmsGlobalQuery();
                   
                    // When the list fill yields no employees, the stored selection from an earlier
                    // visit is cleared so that it is not applied to an empty list.
                    empddlDatabinding();

                    // empID check null session ID Unbalance
                    if (ddlEmployeeID.Items.Count == 0)
                    {
                        Session["empIDSelected"] = null;
                    }
                }

                // Both drop-downs use EMP_NO as their value, so the name list's value is taken as
                // the employee number. In text-box mode the typed ID is used instead.
                if (sShowDropdownList != "F")
                {
                    empID = ddlEmployeeID.SelectedValue;
                    empName = ddlEmployeeName.SelectedValue;
                    empID = empName;
                }
                else
                {
                    empID = txtEmployeeIDSearch.Text;
                }

                if (!Page.IsPostBack)
                {
                    // First-load setup. It makes sure the attachment folder exists, fills the
                    // reason and interviewer lists, and hides the withdrawn and re-employment
                    // sections until a loaded record shows them.
                    createFolder();
                    ExitRecordDataBinding();

                    divWithdrawn.Visible = false;
                    divReEmployment.Visible = false;

                    // A session selection from an earlier visit or move wins over the default
                    // first employee. The lists are filled again before the selection is set, so
                    // the selected value exists in them.
                    if (Session["empIDSelected"] != null)
                    {
                        empID = (string)Session["empIDSelected"];
                        empddlDatabinding();
                        ddlEmployeeID.SelectedValue = empID;
                        ddlEmployeeName.SelectedValue = empID;
                    }
                    else
                    {
                        empddlDatabinding();
                        ddlEmployeeID.SelectedValue = empID;
                        ddlEmployeeName.SelectedValue = empID;
                    }

                    if (empID == null || empID == string.Empty)
                    { MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee record not found."); }
                    else
                    {
                        // rdoSelection "0" is the General view and "1" the Interview view (see
                        // rdoSelection_SelectedIndexChanged). Only the active view's data is
                        // loaded here, while the service period is computed either way.
                        if (rdoSelection.SelectedValue == "0")
                        {
                            getEmployeeRecordByEmpNo(empID);
                            getAllTerminationWithdrawn(empID);
                        }
                        else if (rdoSelection.SelectedValue == "1")
                        {
                            getAllInterview(empID);
                        }
                        GetServiceYear();
                    }

                    // Audit Trail
                    auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);
                    // Writes one VIEW audit entry for the chosen employee on each first load of
                    // the page.
                    auditmain.Generate("TERMINATION", "EMS-EXIT RECORD", "", "", epayrollUserID, DateTime.Now, empID,
                        "VIEW", "EMS-EXIT RECORD Log in", "", sPeriod, sCycle);
                }

                //To Retain Selected Employee Second Time When Page Reload
                if (sShowDropdownList != "F")
                {
                    // Keeps the current employee across reloads. In text-box mode the order of
                    // preference is the typed ID, then the ID saved in ViewState after a load,
                    // then the drop-down value.
                    Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
                }
                else
                {
                    if (!string.IsNullOrEmpty(txtEmployeeIDSearch.Text))
                    {
                        Session["empIDSelected"] = txtEmployeeIDSearch.Text;
                    }
                    else if (ViewState["vsEmpNo"] != null)
                    {
                        Session["empIDSelected"] = ViewState["vsEmpNo"].ToString();
                    }
                    else
                    {
                        Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
                    }
                }

                lblMessageGeneral.Text = "";
                lblMessageInterview.Text = "";
                lblErrMsgInterview.Text = "";
                lblMessageErrGeneral.Text = "";
            }
            catch (Exception ex)
            {
                // Any exception from the block is rethrown as a plain Exception carrying only its
                // message.
                throw new Exception(ex.Message);
            }

            // Employee Pay Group
            if (Session["paygroup"] != null)
            {
                // A session pay group, once set, is shown as is. It changes only when
                // getEmpPayGroup runs, which the employee-change handlers call after switching
                // employee.
                sPaygroup = Session["paygroup"].ToString();
                lblEmpPayGroup.Text = sPaygroup;
            }
            else
            {
                getEmpPayGroup(empID);
            }

            if (!Page.IsPostBack)
            {
                // Move-button states are set here only on the first load. Later handlers call
                // these again after they change the employee or the add mode.
                MoveButtonDisableInt();
                MoveButtonDisable();
            }

            // Rights are applied on every request. Handlers that rebind a grid call UserAccess
            // again afterwards, so the new rows get the matching delete-button visibility.
            UserAccess();
            SetDirtyOff();
            RetirementDateTextBox.Attributes.Add("readonly", "readonly");

            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Enabled = true;
                txtEmployeeSearchName.Enabled = true;
                btnEmployeeSearch.Disabled = false;
            }

            // Hidden fields read by the client autocomplete, which sends them back to
            // GetEmployeeSearchID. Dates are written as MM-dd-yyyy, so the login-year start
            // becomes "01-01-" followed by the year.
            hfXQUERY.Value = XQuery;
            hfUQuery.Value = UQuery;
            hfStartDate.Value = FromDate.ToString("MM-dd-yyyy");
            hfEndDate.Value = ToDate.ToString("MM-dd-yyyy");
            hfLoginYear.Value = sYear;

            if (!Page.IsPostBack)
            {
                // On the first load the employee entries are recoloured through
                // SetBgColorEmployeeDatabind on a freshly opened connection. The connection is
                // closed whether the call succeeds or fails.
                base.OpenDB();
                if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref this.DbConn, false, empID, ddlEmployeeID, ddlEmployeeName,
                     sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg);
                    base.CloseDB();
                }
                base.CloseDB();
            }

            // Closes the connection used for first-load work. CloseDB is reached here on every
            // request, including when earlier code already closed it.
            base.CloseDB();

            // Fields are not kept between postbacks, so the text-box mode employee table is
            // restored from ViewState when this request did not load it.
            if (dtTemp == null)
            {
                dtTemp = (DataTable)this.ViewState["dtTemp"];
            }

            // Stored employee count: the dtTemp row count as an int in text-box mode, or the
            // drop-down item count as a string in list mode.
            if (sShowDropdownList == "F")
            {
                if (dtTemp != null)
                {
                    Session["totalEmp"] = dtTemp.Rows.Count;
                }
                else
                {
                    Session["totalEmp"] = 0;
                }
            }
            else
            {
                Session["totalEmp"] = ddlEmployeeID.Items.Count.ToString();
            }

            // Only the HTML readonly attribute is set; the server still assigns these boxes from
            // database values and calculations.
            DepartmentTextBox.Attributes.Add("readonly", "readonly");
            CategoryTextBox.Attributes.Add("readonly", "readonly");
            OccupationTextBox.Attributes.Add("readonly", "readonly");
            SalaryRangeTextBox.Attributes.Add("readonly", "readonly");
            HiredDateTextBox.Attributes.Add("readonly", "readonly");
            ConfirmationDateTextBox.Attributes.Add("readonly", "readonly");
            RetirementDateTextBox.Attributes.Add("readonly", "readonly");
            ServiceYearTextBox.Attributes.Add("readonly", "readonly");
            AgeTextBox.Attributes.Add("readonly", "readonly");
            SectionTextBox.Attributes.Add("readonly", "readonly");
        }

        /// <summary>
        /// Shows a warning and returns false when the session user is marked restricted ("Y") and
        /// the current employee is that user's own profile number. Both numbers are trimmed and
        /// upper-cased before comparing, so " e001" and "E001" match. Handlers that call this
        /// return at once on false. empID must be set, since ToString is called on it.
        /// </summary>
        protected bool RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y" && EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Modify Record is denied by access control.");
                return false;
            }
            return true;
        }

        #region Auto Complete Employee Searching

        /// <summary>
        /// Page method for the client autocomplete. The xQuery and uQuery arguments are not read.
        /// The query filter comes from the session's payroll token, or is empty when there is none,
        /// and the second query is rebuilt from EmsGlobalQuery. The date range and login year are
        /// passed through as given.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID(string xQuery, string uQuery, string startdate, string enddate, string loginyear)
        {
            EPayrollToken ePayrollToken = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
            return EMSGlobal.GetEmployeeSearchID((ePayrollToken != null ? ePayrollToken.XQuery : null) ?? string.Empty, new EMSGlobal().EmsGlobalQuery(), startdate, enddate, loginyear);
        }

        #endregion

        /// <summary>
        /// Shows or hides New, Save, Cancel and the per-row delete buttons from the rights row for
        /// node "200019"; with no token or no matching row nothing changes. ALLOW_ADD "T" shows
        /// both New buttons; otherwise New and Cancel are hidden. ALLOW_DELETE sets every delete
        /// button in both grids. ALLOW_EDIT "T" with ALLOW_ADD "F" shows Save and Cancel and hides
        /// New. ALLOW_EDIT other than "T" hides Save and Cancel unless that tab is in "AddNew"
        /// mode.
        /// </summary>
        private void UserAccess()
        {
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dtUserAccess);
                dv.RowFilter = "NODE_ID = '200019'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnGeneralNew.Visible = true;
                        btnInterviewNew.Visible = true;
                    }
                    else
                    {
                        btnGeneralNew.Visible = false;
                        btnInterviewNew.Visible = false;

                        btnGeneralCacel.Visible = false;
                        btnInterviewCancel.Visible = false;
                    }
                    if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        // Walks the rows now in each grid, so it has to run after DataBind for
                        // freshly bound rows. FindControl expects an "imgDelete" button in every
                        // data row.
                        for (int i = 0; i < gvGeneral.Rows.Count; i++)
                        {
                            Button imgDelete = (Button)gvGeneral.Rows[i].FindControl("imgDelete");
                            imgDelete.Visible = true;
                        }
                        for (int i = 0; i < gvInterview.Rows.Count; i++)
                        {
                            Button imgDelete = (Button)gvInterview.Rows[i].FindControl("imgDelete");
                            imgDelete.Visible = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < gvGeneral.Rows.Count; i++)
                        {
                            Button imgDelete = (Button)gvGeneral.Rows[i].FindControl("imgDelete");
                            imgDelete.Visible = false;
                        }
                        for (int i = 0; i < gvInterview.Rows.Count; i++)
                        {
                            Button imgDelete = (Button)gvInterview.Rows[i].FindControl("imgDelete");
                            imgDelete.Visible = false;
                        }
                    }
                    // When both edit and add are "T", the Save and Cancel visibility set earlier
                    // is left as it is.
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dv[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnGeneralSave.Visible = true;
                            btnInterviewSave.Visible = true;

                            btnGeneralNew.Visible = false;
                            btnInterviewNew.Visible = false;

                            btnGeneralCacel.Visible = true;
                            btnInterviewCancel.Visible = true;
                        }
                    }
                    else
                    {
                        btnGeneralSave.Visible = false;
                        btnInterviewSave.Visible = false;

                        btnGeneralCacel.Visible = false;
                        btnInterviewCancel.Visible = false;

                        if (btnGeneralNew.CommandArgument == "AddNew")
                        {
                            btnGeneralSave.Visible = true;
                            btnGeneralCacel.Visible = true;
                        }
                        else
                        {
                            btnGeneralSave.Visible = false;
                            btnGeneralCacel.Visible = false;
                        }

                        if (btnInterviewNew.CommandArgument == "AddNew")
                        {
                            btnInterviewSave.Visible = true;
                            btnInterviewCancel.Visible = true;
                        }
                        else
                        {
                            btnInterviewSave.Visible = false;
                            btnInterviewCancel.Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records each column of a new TERMINATION row with empty key fields. A notice period of
        /// "0" is logged as blank and missing dates as 1900-01-01. Generate writes on DbConn's
        /// connection and transaction as they stand when the builder is created;
        /// SaveTerminationRecord calls this after TransBegin.
        /// </summary>
        private void AuditInsertTermination()
        {
            auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);

            auditmain.Add("TERMINATION", "EMP_NO", "STRING", "", "", "", empID);

            if (txtNoticePeriod.Text == "0")
            {
                auditmain.Add("TERMINATION", "NOTICE_PRD", "STRING", "", "", "", "");
            }
            else
            {
                auditmain.Add("TERMINATION", "NOTICE_PRD", "STRING", "", "", "", txtNoticePeriod.Text);
            }

            if (!string.IsNullOrEmpty(dtpTenderDate.Text))
            {
                // Entered dates are parsed from the box text in the current culture and logged as
                // yyyy-MM-dd.
                auditmain.Add("TERMINATION", "TENDER_DATE", "STRING", "", "", "", Convert.ToDateTime(dtpTenderDate.Text).ToString("yyyy-MM-dd"));
            }
            else
            {
                auditmain.Add("TERMINATION", "TENDER_DATE", "STRING", "", "", "", Convert.ToDateTime("01/01/1900").ToString("yyyy-MM-dd"));
            }

            auditmain.Add("TERMINATION", "REMARK", "STRING", "", "", "", txtRemark.Text);
            auditmain.Add("TERMINATION", "IS_WITHDRAWN", "STRING", "", "", "", "F");
            auditmain.Add("TERMINATION", "IS_REEMPLOYMENT", "STRING", "", "", "", "F");
            auditmain.Add("TERMINATION", "REASON", "STRING", "", "", "", txtReason.Text);

            if (!string.IsNullOrEmpty(dtpWithDrwanDate.Text))
            {
                auditmain.Add("TERMINATION", "WITHDRAWN_DATE", "STRING", "", "", "", Convert.ToDateTime(dtpWithDrwanDate.Text).ToString("yyyy-MM-dd"));
            }
            else
            {
                auditmain.Add("TERMINATION", "WITHDRAWN_DATE", "STRING", "", "", "", Convert.ToDateTime("01/01/1900").ToString("yyyy-MM-dd"));
            }

            auditmain.Add("TERMINATION", "TENDER_TYPE", "STRING", "", "", "", ddlNoticePeriodBy.SelectedValue);
            auditmain.Add("TERMINATION", "REASON_TERMINATE_CODE", "STRING", "", "", "", ddlResignationReason.SelectedValue);

            if (!string.IsNullOrEmpty(txtResignationDate.Text))
            {
                auditmain.Add("TERMINATION", "TERMINATION_DATE", "STRING", "", "", "", Convert.ToDateTime(txtResignationDate.Text).ToString("yyyy-MM-dd"));
            }
            else
            {
                auditmain.Add("TERMINATION", "TERMINATION_DATE", "STRING", "", "", "", Convert.ToDateTime("01/01/1900").ToString("yyyy-MM-dd"));
            }

            auditmain.Add("TERMINATION", "SERVICE_YEAR", "STRING", "", "", "", ServiceYearTextBox.Text);
            auditmain.Add("TERMINATION", "AGE", "STRING", "", "", "", AgeTextBox.Text);

            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Logs the columns changed on an existing TERMINATION row keyed by the id field. The "T"
        /// choice logs reason, notice, remark, tender type, service and dates; "W" logs the
        /// withdrawal flag, reason and withdrawal date. Empty dates are logged as 1900-01-01 in the
        /// culture's default ToString form, unlike the yyyy-MM-dd used for entered dates.
        /// </summary>
        private void AuditUpdateTermination()
        {
            auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);

            if (rdoTerminateWithdrawn.SelectedValue == "T")
            {
                auditmain.Add("TERMINATION", "REASON_TERMINATE_CODE", "STRING", "ID", id.ToString(), "STRING", ddlResignationReason.SelectedValue);
                if (txtNoticePeriod.Text == "0")
                {
                    auditmain.Add("TERMINATION", "NOTICE_PRD", "STRING", "ID", id.ToString(), "STRING", "");
                }
                else
                {
                    auditmain.Add("TERMINATION", "NOTICE_PRD", "STRING", "ID", id.ToString(), "STRING", txtNoticePeriod.Text);
                }
                auditmain.Add("TERMINATION", "REMARK", "STRING", "ID", id.ToString(), "STRING", txtRemark.Text);
                auditmain.Add("TERMINATION", "TENDER_TYPE", "STRING", "ID", id.ToString(), "STRING", ddlNoticePeriodBy.SelectedValue);
                auditmain.Add("TERMINATION", "SERVICE_YEAR", "STRING", "ID", id.ToString(), "STRING", ServiceYearTextBox.Text);

                if (dtpTenderDate.Text != string.Empty)
                {
                    auditmain.Add("TERMINATION", "TENDER_DATE", "STRING", "ID", id.ToString(), "STRING", Convert.ToDateTime(dtpTenderDate.Text).ToString("yyyy-MM-dd"));
                }
                else
                {
                    auditmain.Add("TERMINATION", "TENDER_DATE", "STRING", "ID", id.ToString(), "STRING", Convert.ToDateTime("01/01/1900").ToString());
                }

                if (txtResignationDate.Text != string.Empty)
                {
                    auditmain.Add("TERMINATION", "TERMINATION_DATE", "STRING", "ID", id.ToString(), "STRING", Convert.ToDateTime(txtResignationDate.Text).ToString("yyyy-MM-dd"));
                }
                else
                {
                    auditmain.Add("TERMINATION", "TERMINATION_DATE", "STRING", "ID", id.ToString(), "STRING", Convert.ToDateTime("01/01/1900").ToString());
                }

            }
            else if (rdoTerminateWithdrawn.SelectedValue == "W")
            {
                auditmain.Add("TERMINATION", "IS_WITHDRAWN", "STRING", "ID", id.ToString(), "STRING", "T");
                auditmain.Add("TERMINATION", "REASON", "STRING", "ID", id.ToString(), "STRING", txtReason.Text);
                if (dtpWithDrwanDate.Text != string.Empty)
                {
                    auditmain.Add("TERMINATION", "WITHDRAWN_DATE", "STRING", "ID", id.ToString(), "STRING", Convert.ToDateTime(dtpWithDrwanDate.Text).ToString("yyyy-MM-dd"));
                }
                else
                {
                    auditmain.Add("TERMINATION", "WITHDRAWN_DATE", "STRING", "ID", id.ToString(), "STRING", Convert.ToDateTime("01/01/1900").ToString());
                }
            }
            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Logs the EMPLOYEE columns that a new termination changes, keyed by EMP_NO. Termination
        /// and retirement dates are logged only when present; an empty last payment date is logged
        /// as blank.
        /// </summary>
        private void AuditUpdateEmployee()
        {
            auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);

            auditmain.Add("EMPLOYEE", "REASON_TERMINATE_CODE", "STRING", "EMP_NO", empID, "STRING", ddlResignationReason.SelectedValue);
            if (txtNoticePeriod.Text == "0")
            {
                auditmain.Add("EMPLOYEE", "NOTICE_PRD", "STRING", "EMP_NO", empID, "STRING", "");
            }
            else
            {
                auditmain.Add("EMPLOYEE", "NOTICE_PRD", "STRING", "EMP_NO", empID, "STRING", txtNoticePeriod.Text.Trim());
            }

            auditmain.Add("EMPLOYEE", "NOTICE_BY", "STRING", "EMP_NO", empID, "STRING", ddlNoticePeriodBy.SelectedValue);

            if (txtResignationDate.Text != string.Empty)
            {
                auditmain.Add("EMPLOYEE", "TERMINATION_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(txtResignationDate.Text).ToString("yyyy-MM-dd"));
            }
            if (RetirementDateTextBox.Text != string.Empty)
            {
                auditmain.Add("EMPLOYEE", "RETIRE_AGE_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(RetirementDateTextBox.Text).ToString());
            }

            if (dtpLastPaymentDate.Text == string.Empty)
            {
                auditmain.Add("EMPLOYEE", "LAST_PAYMENT_DATE", "STRING", "EMP_NO", empID, "STRING", "");
            }
            else
            {
                auditmain.Add("EMPLOYEE", "LAST_PAYMENT_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpLastPaymentDate.Text).ToString());
            }

            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Employee-side audit for editing an existing record. "T" logs the same employee columns
        /// as AuditUpdateEmployee. "W" logs the reason as "NONE" and logs the termination date
        /// against the TERMINATION row with the current id, blank when the box is empty.
        /// </summary>
        private void AuditUpdateTerminationEmployee()
        {
            auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);

            if (rdoTerminateWithdrawn.SelectedValue == "T")
            {
                auditmain.Add("EMPLOYEE", "REASON_TERMINATE_CODE", "STRING", "EMP_NO", empID, "STRING", ddlResignationReason.SelectedValue);
                if (txtNoticePeriod.Text == "0")
                {
                    auditmain.Add("EMPLOYEE", "NOTICE_PRD", "STRING", "EMP_NO", empID, "STRING", "");
                }
                else
                {
                    auditmain.Add("EMPLOYEE", "NOTICE_PRD", "STRING", "EMP_NO", empID, "STRING", txtNoticePeriod.Text.Trim());
                }
                auditmain.Add("EMPLOYEE", "NOTICE_BY", "STRING", "EMP_NO", empID, "STRING", ddlNoticePeriodBy.SelectedValue);

                if (txtResignationDate.Text != string.Empty)
                {
                    auditmain.Add("EMPLOYEE", "TERMINATION_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(txtResignationDate.Text).ToString("yyyy-MM-dd"));
                }
                if (RetirementDateTextBox.Text != string.Empty)
                {
                    auditmain.Add("EMPLOYEE", "RETIRE_AGE_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(RetirementDateTextBox.Text).ToString());
                }


                if (dtpLastPaymentDate.Text == string.Empty)
                {
                    auditmain.Add("EMPLOYEE", "LAST_PAYMENT_DATE", "STRING", "EMP_NO", empID, "STRING", "");
                }
                else
                {
                    auditmain.Add("EMPLOYEE", "LAST_PAYMENT_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpLastPaymentDate.Text).ToString());
                }

            }
            else if (rdoTerminateWithdrawn.SelectedValue == "W")
            {
                auditmain.Add("EMPLOYEE", "REASON_TERMINATE_CODE", "STRING", "EMP_NO", empID, "STRING", "NONE");
                if (txtResignationDate.Text != string.Empty)
                {
                    auditmain.Add("TERMINATION", "TERMINATION_DATE", "STRING", "ID", id.ToString(), "STRING", Convert.ToDateTime(txtResignationDate.Text).ToString("yyyy-MM-dd"));
                }
                else
                {
                    auditmain.Add("TERMINATION", "TERMINATION_DATE", "STRING", "ID", id.ToString(), "STRING", "");
                }
            }
            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Logs a new INTERVIEW_TERMINATE row. ATTACH_FILE comes from hfUploadFile, so the upload
        /// has to run first, as btnInterviewSave_Click does.
        /// </summary>
        private void AuditInsertInterview()
        {
            auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);

            auditmain.Add("INTERVIEW_TERMINATE", "EMP_NO", "STRING", "", "", "", empID);
            auditmain.Add("INTERVIEW_TERMINATE", "INTERVIEW_BY", "STRING", "", "", "", ddlInterviewBy.SelectedValue);
            auditmain.Add("INTERVIEW_TERMINATE", "INTERVIEW_REASON_LEAVE", "STRING", "", "", "", txtReasonForLeaving.Text.Trim());
            auditmain.Add("INTERVIEW_TERMINATE", "INTERVEW_REMARK", "STRING", "", "", "", txtInterviewRemark.Text);
            auditmain.Add("INTERVIEW_TERMINATE", "ATTACH_REMARK", "STRING", "", "", "", txtAttachmentRemarks.Text);
            auditmain.Add("INTERVIEW_TERMINATE", "ATTACH_FILE", "STRING", "", "", "", hfUploadFile.Value);

            if (dtpInterviewDate.Text != string.Empty)
            {
                auditmain.Add("INTERVIEW_TERMINATE", "INTERVIEW_DATE", "STRING", "", "", "", Convert.ToDateTime(dtpInterviewDate.Text).ToString("yyyy-MM-dd"));
            }
            else
            {
                auditmain.Add("INTERVIEW_TERMINATE", "INTERVIEW_DATE", "STRING", "", "", "", Convert.ToDateTime("01/01/1900").ToString());
            }

            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Writes one DELETE entry whose column label carries the resignation date text shown when
        /// the delete happens.
        /// </summary>
        private void AuditTrailDelete()
        {
            auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);
            auditmain.Generate("TERMINATION", "EMP_NO (" + txtResignationDate.Text + ")", empID, "",
                epayrollUserID, DateTime.Now, empID, "DELETE", "DELETE-EMS EXIST RECORD", "", sPeriod, sCycle);
            auditmain = null;
        }

        /// <summary>
        /// Same DELETE entry shape for an interview, labelled with the interview date text.
        /// </summary>
        private void AuditTrailDeleteInterView()
        {
            auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);
            auditmain.Generate("INTERVIEW_TERMINATE", "EMP_NO (" + dtpInterviewDate.Text + ")", empID, "", epayrollUserID, DateTime.Now, empID,
                "DELETE", "DELETE-EMS EXIST RECORD", "", sPeriod, sCycle);
            auditmain = null;
        }

        #region Emp Binding

        /// <summary>
        /// Recolours the employee entries, reads the pay group through the adapter into sPaygroup,
        /// shows it and caches it in Session["paygroup"]. Both lookups use the empID field rather
        /// than the empid argument; every caller shown passes empID, so the two agree. It calls
        /// OpenDB at the start and CloseDB on each way out.
        /// </summary>
        private void getEmpPayGroup(string empid)
        {
            base.OpenDB();

            if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref this.DbConn, false, empID, ddlEmployeeID, ddlEmployeeName,
                sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg);
                base.CloseDB();
            }

            if (!adtEmp.getEmployeePayGroup(ref DbConn, empID, ref sPaygroup))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return;
            }
            lblEmpPayGroup.Text = sPaygroup;
            Session["paygroup"] = sPaygroup;
            base.CloseDB();
        }

        #region To Informed Admin Module that No Data To Be Save in Admin Module by Dirty Page

        /// <summary>
        /// Registers a startup script that sets the client field BP_bIsDirty to 'false'. Because
        /// the script is registered under the "setdirtyoff" key, several calls in one request
        /// produce it once.
        /// </summary>
        public void SetDirtyOff()
        {
            String s = "";
            s = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            s += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", s, true);
        }

        #endregion
        #endregion

        #region Binding

        /// <summary>
        /// Fills the employee pickers. In text-box mode the active employees are loaded into
        /// dtTemp, sorted by EMP_NO and kept in ViewState. Only the chosen employee is added to the
        /// hidden drop-downs, so they still carry a value. In list mode both drop-downs are filled
        /// from the same query, and Session["empID"] is kept pointing at an employee present in the
        /// list.
        /// </summary>
        private void empddlDatabinding()
        {
            if (sShowDropdownList == "F")
            {
                ddlEmployeeID.Visible = false;
                ddlEmployeeName.Visible = false;

                WebControl w = new WebControl();
                // GetActiveEmployee leaves its result as table "dtTemp" in DbConn's data set,
                // which is read back below.
                w.GetActiveEmployee("EMP_NO", "EMP_NAME", XQuery,
                    UQuery,
                    DbConn,
                    (DateTime)FromDate,
                    (DateTime)ToDate, true, sYear);

                if (DbConn != null)
                {
                    if (DbConn.dbDataSet.Tables["dtTemp"] != null)
                    {
                        dtTemp = DbConn.dbDataSet.Tables["dtTemp"];

                        // A sorted copy replaces the table, so row positions follow EMP_NO order
                        // from here on.
                        DataView dv = new DataView(dtTemp);
                        dv.Sort = "EMP_NO";
                        dtTemp = dv.ToTable();

                    }
                }
                if (dtTemp.Rows.Count > 0)
                {
                    // The session selection is preferred; otherwise the first employee in EMP_NO
                    // order becomes current.
                    if (Session["empIDSelected"] != null)
                    {
                        empID = (string)Session["empIDSelected"];
                    }
                    else
                    {
                        empID = dtTemp.Rows[0]["EMP_NO"].ToString().Trim();
                    }

                    ddlEmployeeID.Items.Add(empID);
                    ddlEmployeeName.Items.Add(empID);
                    txtEmployeeIDSearch.Text = empID;

                    ViewState["dtTemp"] = dtTemp;

                    DataView dv = new DataView(dtTemp);
                    dv.RowFilter = "EMP_NO='" + empID.Trim() + "'";

                    if (dv == null || dv.Count == 0)
                    {
                        return;
                    }

                    // SRNO of the matching row becomes the current index. Paginate and PaginateInt
                    // later use this value directly as a row position in this sorted table.
                    intCurIndex = Extensions.ToInt(dv[0]["SRNO"]);
                    empName = dv[0]["EMP_NAME"].ToString().Trim();
                    if (!string.IsNullOrEmpty(empName))
                    {
                        txtEmployeeSearchName.Text = empName;
                    }

                    ViewState["intCurIndex"] = intCurIndex;

                    intTotalcount = dtTemp.Rows.Count;
                    ViewState["intTotalcount"] = intTotalcount;
                }
            }
            else
            {
                txtEmployeeIDSearch.Visible = false;
                txtEmployeeSearchName.Visible = false;

                // Both lists take EMP_NO as value: the ID list shows EMP_NO and the name list
                // shows EMP_NAME. This is why a selection in one list can be mirrored in the other
                // by value.
                WebControl.FillDropDownList("EMP_NO", "EMP_NO",
                    XQuery,
                    UQuery,
                    DbConn,
                    ddlEmployeeID,
                    (DateTime)FromDate,
                    (DateTime)ToDate, true, sYear);

                WebControl.FillDropDownList("EMP_NO", "EMP_NAME",
                    XQuery,
                    UQuery,
                    DbConn,
                    ddlEmployeeName,
                    (DateTime)FromDate,
                    (DateTime)ToDate, false, sYear);

                if (ddlEmployeeID != null && ddlEmployeeID.Items.Count > 0)
                {
                    if (Session["empID"] == null)
                    {
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                    }
                }
                else
                {
                    Session["empID"] = null;
                }

                // ListItem.ToString returns the item text, which for the ID list is the EMP_NO. A
                // stored session ID that is no longer in the list is replaced by the current
                // selection.
                if (Session["empID"] != null)
                {
                    bool bFound = false;
                    for (int i = 0; i < ddlEmployeeID.Items.Count; i++)
                    {
                        if (ddlEmployeeID.Items[i].ToString().Trim() == Session["empID"].ToString().Trim())
                        {
                            bFound = true; break;
                        }
                    }
                    if (!bFound)
                    {
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                    }
                }
                else
                {
                    Session["empID"] = ddlEmployeeID.SelectedValue;
                }
            }
        }

        #region Index Changed

        /// <summary>
        /// Switches employee through the ID list. It mirrors the name list, leaves add mode on both
        /// tabs and re-enables Save and Cancel. It then reloads termination, employee, interview
        /// and pay group data for the new employee and recomputes the move buttons.
        /// </summary>
        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();
            UserAccess();
            empID = ddlEmployeeID.SelectedValue;
            ddlEmployeeName.SelectedValue = empID;

            btnGeneralNew.CommandArgument = "";
            btnInterviewNew.CommandArgument = "";

            btnEnableDisableNoData(true);

            getAllTerminationWithdrawn(empID);
            getEmployeeRecordByEmpNo(empID);
            getAllInterview(empID);
            getEmpPayGroup(empID);

            MoveButtonDisable();
            MoveButtonDisableInt();

            base.CloseDB();

        }

        /// <summary>
        /// Same as the ID-list handler, driven from the name list.
        /// </summary>
        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();
            UserAccess();
            empID = ddlEmployeeName.SelectedValue;
            ddlEmployeeID.SelectedValue = empID;

            btnGeneralNew.CommandArgument = "";
            btnInterviewNew.CommandArgument = "";

            btnEnableDisableNoData(true);
            getAllTerminationWithdrawn(empID);
            getEmployeeRecordByEmpNo(empID);
            getAllInterview(empID);
            getEmpPayGroup(empID);

            MoveButtonDisable();
            MoveButtonDisableInt();

            base.CloseDB();
        }
        #endregion

        /// <summary>
        /// Shows the last payment date label, box and button only when a resignation date is filled
        /// in.
        /// </summary>
        private void EnableDisableResignation()
        {
            if (txtResignationDate.Text == string.Empty)
            {
                lblLastPaymentDate.Visible = false;
                dtpLastPaymentDate.Visible = false;
                btnLastPaymentDate.Visible = false;
            }
            else
            {
                lblLastPaymentDate.Visible = true;
                dtpLastPaymentDate.Visible = true;
                btnLastPaymentDate.Visible = true;
            }
        }

        /// <summary>
        /// Fills the resignation reason list from codes with Category "TER" and IsActive "1", and
        /// the interviewer list from EMPLOYEE. The blank first items use "" and "-1". Clear and
        /// getOneInterview select "-1" for no interviewer, and SetDefault selects "" for no reason.
        /// </summary>
        private void ExitRecordDataBinding()
        {
            WebControl.FillDropDownList(DbConn, ddlResignationReason, "Code", "Code", "Desc", "Category", "TER", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlInterviewBy, "EMPLOYEE", "EMP_NO", "EMP_NAME", null, null, null, null, true);

            ddlResignationReason.Items.Insert(0, new ListItem("", ""));
            ddlInterviewBy.Items.Insert(0, new ListItem("", "-1"));
        }

        #endregion

        #region Gridview

        /// <summary>
        /// Loads the employee's termination rows into table "sTermination", binds gvGeneral and
        /// decides which record and buttons to show. An active record found before any
        /// re-employment row (checkIsWithDrawn) hides New and shows the first grid row. Otherwise
        /// the page is put in terminate mode. It then shows the first row on a first load or in add
        /// mode, keeps a record already chosen in this request on other postbacks, or resets the
        /// form when there are no rows. checkIsWithDrawn and FindEditDeleteControl read the same
        /// table, so they run after it is loaded here.
        /// </summary>
        private void getAllTerminationWithdrawn(string empID)
        {
            if (!adtEmp.GetAllTermination(ref DbConn, "sTermination", empID))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            DataTable dt = DbConn.dbDataSet.Tables["sTermination"];

            // With no records, the grid and resignation date are cleared, the date pickers are
            // locked and New stays enabled so that a first record can be added.
            if (dt.Rows.Count <= 0)
            {
                gvGeneral.DataSource = null;
                gvGeneral.DataBind();

                lblNotice.Text = string.Empty;
                txtResignationDate.Text = string.Empty;
                EnableDisableCalendar(false);
                btnGeneralNew.Enabled = true;

                dtpLastPaymentDate.Text = "";
            }
            else
            {
                DataView dv = new DataView(dt);
                gvGeneral.DataSource = dv;
                gvGeneral.DataBind();

                btnEnableDisable(true);
                btnEnableDisableNoData(true);
                EnableDisableCalendar(true);
            }

            #region CheckWithDrawn(Do Not Touch!)

            // With an active record, New and the withdrawn panel are hidden and the
            // terminate/withdraw choice is enabled, so that record can only be edited or
            // withdrawn.
            if (checkIsWithDrawn())
            {
                isWithDrawnEnableDisable(false);
                if (gvGeneral.Rows.Count > 0)
                {
                    // First key value of the first grid row; gvGeneral_RowDataBound gives the
                    // Select buttons the same ID column.
                    id = Convert.ToInt32(gvGeneral.DataKeys[0].Values[0]);
                    getOneTermination(id);

                    gvGeneral.SelectedIndex = 0;
                    gvGeneral.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                }
            }
            else
            {
                rdoTerminateWithdrawn.SelectedValue = "T";

                divWithdrawn.Visible = false;
                btnGeneralNew.Visible = true;

                // On a first load or right after adding, the first row is shown. With no rows,
                // Save/Cancel and the choice are disabled and the form is cleared.
                if (btnGeneralNew.CommandArgument == "AddNew" || (!IsPostBack))
                {
                    if (gvGeneral.Rows.Count > 0)
                    {
                        id = Convert.ToInt32(gvGeneral.DataKeys[0].Values[0]);
                        getOneTermination(id);

                        gvGeneral.SelectedIndex = 0;
                        gvGeneral.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                    }
                    else
                    {
                        btnEnableDisableNoData(false);

                        rdoTerminateWithdrawn.Enabled = false;
                        rdoTerminateWithdrawn.Enabled = false;

                        SetDefault();
                    }
                }
                else
                {
                    if (gvGeneral.Rows.Count > 0)
                    {
                        gvGeneral.SelectedIndex = 0;
                        // id is zero unless something earlier in this request set it, such as
                        // gvGeneral_RowCommand; zero falls back to the first row.
                        if (id == 0)
                        {
                            id = Convert.ToInt32(gvGeneral.DataKeys[0].Values[0]);
                            gvGeneral.SelectedIndex = 0;
                            gvGeneral.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                        }

                        getOneTermination(id);
                    }
                    else
                    {
                        #region Tender is Not Found
                        gvGeneral.DataSource = null;
                        gvGeneral.DataBind();

                        btnEnableDisableNoData(false);

                        rdoTerminateWithdrawn.Enabled = false;

                        SetDefault();

                        #region 06192015 - Re-Employment

                        divReEmployment.Visible = false;
                        pnlTender.Enabled = true;
                        rdoTerminateWithdrawn.Enabled = true;
                        ddlReEmployement.Enabled = true;

                        #endregion

                        #endregion
                    }
                }
            }

            // Hides the Select button of withdrawn rows. It indexes grid rows by table row number,
            // so it runs after the DataBind above.
            FindEditDeleteControl();
            if (gvGeneral.Rows.Count <= 0)
            {
                rdoTerminateWithdrawn.Enabled = false;
            }

            #endregion

            // Store Employee No and Name to ViewState When EMP_NO & NAME textbox not selected.
            // Usually After Saving Page
            if (sShowDropdownList == "F")
            {
                // Remembers the employee so that the cancel handlers can refill the search boxes
                // when they come back empty.
                ViewState["vsEmpNo"] = empID;
                ViewState["vsEmpName"] = empName;
            }

            if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref this.DbConn, true, empID, ddlEmployeeID,
                ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg);
                base.CloseDB();
            }
        }

        /// <summary>
        /// Fills the read-only employee details, notice settings, last payment date and age from
        /// table "sEmpRecord". With no row it checks whether the company code is set; when it is
        /// not, the General controls and the tab choice are disabled with an error. Each early
        /// return closes the connection. Dates equal to 1900-01-01 are shown as empty. It ends with
        /// GetServiceYear, which uses the hired date set here.
        /// </summary>
        private void getEmployeeRecordByEmpNo(string sEmpNo)
        {
            bool chkCustom = false;
            try
            {
                bool forGossbackOnly = adtEmp.GetEmployeeRecordByEmpNo(ref DbConn, "sEmpRecord", sEmpNo);
                if (!forGossbackOnly)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    base.CloseDB();
                    return;
                }

                // When no employee row comes back, CheckCompanyCode reports through chkCustom
                // whether a company code is present.
                if (DbConn.dbDataSet.Tables["sEmpRecord"].Rows.Count == 0)
                {
                    forGossbackOnly = adtEmp.CheckCompanyCode(ref this.DbConn, empID, ref chkCustom);

                    if (!forGossbackOnly)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        base.CloseDB();
                        return;
                    }

                    else if (!chkCustom)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Company Code missing in EMP_PROS table. Please check the Company in Career Tab.");

                        btnGeneralNew.Enabled = false;
                        btnGeneralSave.Enabled = false;
                        btnGeneralCacel.Enabled = false;
                        rdoTerminateWithdrawn.Enabled = false;

                        rdoSelection.Enabled = false;

                        base.CloseDB();
                        return;
                    }

                    base.CloseDB();
                    return;
                }
                else
                {
                    rdoSelection.Enabled = true;
                }

                DataRow dr = DbConn.dbDataSet.Tables["sEmpRecord"].Rows[0];

                OccupationTextBox.Text = dr["OCUPATION"].ToString().Trim();
                DepartmentTextBox.Text = dr["DEPARTMENT"].ToString().Trim();
                SectionTextBox.Text = dr["SECTION"].ToString().Trim();
                CategoryTextBox.Text = dr["CATEGORY"].ToString().Trim();

                if (dr["CONFIRM_ON_DATE"].ToString() == string.Empty)
                {
                    ConfirmationDateTextBox.Text = "";
                }
                else
                {
                    ConfirmationDateTextBox.Text = ConvertUtil.ConvertObjToDateTime(dr["CONFIRM_ON_DATE"]).ToShortDateString();
                }

                HiredDateTextBox.Text = ConvertUtil.ConvertObjToDateTime(dr["HIRED_DATE"]).ToShortDateString();
                SalaryRangeTextBox.Text = dr["SALARY_SCALE"].ToString().Trim();

                string strRetireDate = dr["RETIRE_AGE_DATE"].ToString();
                if (string.IsNullOrEmpty(strRetireDate))
                {
                    RetirementDateTextBox.Text = "";
                }
                else
                {
                    RetirementDateTextBox.Text = ConvertUtil.ConvertObjToDateTime(strRetireDate).ToShortDateString();
                    // 1900-01-01 is the placeholder for no date. The check matches only when the
                    // culture's short date gives exactly "01/01/1900", as a two-digit day-first or
                    // month-first format does.
                    if (RetirementDateTextBox.Text == "01/01/1900")
                    {
                        RetirementDateTextBox.Text = string.Empty;
                    }
                }

                string strNoticePeriod = dr["NOTICE_PRD"].ToString().Trim();
                // A blank notice period shows as "0", and a blank notice unit defaults to "M",
                // which CalculateResignationDate treats as months.
                if (strNoticePeriod == string.Empty || strNoticePeriod == null)
                {
                    txtNoticePeriod.Text = "0";
                }
                else
                {
                    txtNoticePeriod.Text = strNoticePeriod;
                }

                string strNoticeBy = dr["NOTICE_BY"].ToString().Trim();
                if (string.IsNullOrEmpty(strNoticeBy))
                {
                    ddlNoticePeriodBy.SelectedValue = "M";
                }
                else
                {
                    ddlNoticePeriodBy.SelectedValue = strNoticeBy;
                }

                string strLastPayment = dr["LAST_PAYMENT_DATE"].ToString();
                if (string.IsNullOrEmpty(strLastPayment))
                {
                    dtpLastPaymentDate.Text = string.Empty;
                }
                else
                {
                    dtpLastPaymentDate.Text = ConvertUtil.ConvertObjToDateTime(strLastPayment).ToShortDateString();
                    if (dtpLastPaymentDate.Text == "01/01/1900")
                    {
                        dtpLastPaymentDate.Text = string.Empty;
                    }
                }

                // Current employee status. SaveTerminationRecord compares it with "TD" when the
                // resignation date of an existing record changes.
                hidTerminationStatus.Value = dr["TERMINATION_STATUS"].ToString();

                string birthDate = dr["DOB"].ToString();

                // Age needs the birth date. Without it, a warning names the employee, taken from
                // the search box or from the name list.
                if (!string.IsNullOrEmpty(birthDate))
                {
                    DOB = ConvertUtil.ConvertObjToDateTime(birthDate);

                    CalculateAge();

                    RetiredAge = ConvertUtil.ConvertObjToInt(dr["RETIRE_AGE"]);

                    // Shown as, e.g., "33 Year - 9 Month". The save code stores the first two
                    // characters of this text as AGE.
                    AgeTextBox.Text = AgeYear.ToString() + " Year" + " - " + AgeMonth.ToString() + " Month";
                }
                else
                {
                    var empNameMsg = string.Empty;
                    if (sShowDropdownList == "F")
                    {
                        empNameMsg = txtEmployeeSearchName.Text;
                    }
                    else
                    {
                        empNameMsg = ddlEmployeeName.SelectedItem.Text;
                    }

                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please fill birth date of " + empNameMsg + " in Details Page.");
                }

                GetServiceYear();
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Shows one termination row read by id into table "sTerminate" and sets the controls from
        /// its state. The termination date is kept three ways: hfNoticePeriod (the fallback
        /// CalculateResignationDate uses when the tender date is cleared), hidTerminationDate (the
        /// original date, compared on save) and the resignation box. Re-employed rows lock the
        /// tender panel, and withdrawn rows lock it but allow New. Other rows allow the
        /// terminate/withdraw choice only while the termination date is still in the future.
        /// </summary>
        private void getOneTermination(int id)
        {
            try
            {

                if (!adtEmp.GetTerminationByID(ref DbConn, "sTerminate", id))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    base.CloseDB();
                    return;
                }
                // When no row exists for id, a warning is shown and the connection is closed; the
                // form keeps its earlier values.
                if (DbConn.dbDataSet.Tables["sTerminate"].Rows.Count <= 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "No Termination Record Found.");
                    base.CloseDB();
                    return;
                }

                DataRow dr = DbConn.dbDataSet.Tables["sTerminate"].Rows[0];

                string strDate = dr["TENDER_DATE"].ToString();
                if (string.IsNullOrEmpty(strDate))
                {
                    dtpTenderDate.Text = string.Empty;
                }
                else
                {
                    dtpTenderDate.Text = ConvertUtil.ConvertObjToDateTime(strDate).ToShortDateString();
                    if (dtpTenderDate.Text == "01/01/1900")
                    {
                        dtpTenderDate.Text = string.Empty;
                    }
                }

                string strNoticePeriod = dr["NOTICE_PRD"].ToString().Trim();
                if (strNoticePeriod == string.Empty || strNoticePeriod == null)
                {
                    txtNoticePeriod.Text = "0";
                }
                else
                {
                    txtNoticePeriod.Text = strNoticePeriod;
                }
                hfNoticePeriod.Value = ConvertUtil.ConvertObjToDateTime(dr["TERMINATION_DATE"]).ToShortDateString();
                hidTerminationDate.Value = ConvertUtil.ConvertObjToDateTime(dr["TERMINATION_DATE"]).ToShortDateString();
                txtResignationDate.Text = hfNoticePeriod.Value;

                ServiceYearTextBox.Text = dr["SERVICE_YEAR"].ToString().Trim();
                string strReason = dr["REASON_TERMINATE_CODE"].ToString().Trim();

                // A reason code that is not in the list shows the blank item instead of setting a
                // value the list does not hold.
                if (ddlResignationReason.Items.FindByValue(strReason) != null)
                {
                    ddlResignationReason.SelectedValue = strReason;
                }
                else
                {
                    ddlResignationReason.SelectedValue = "";
                }

                txtRemark.Text = dr["REMARK"].ToString().Trim();

                #region 06192015 - Re-Employment

                string strReEmployment = dr["IS_REEMPLOYMENT"].ToString().Trim();
                if (ddlReEmployement.Items.FindByValue(strReEmployment) != null)
                {
                    ddlReEmployement.SelectedValue = strReEmployment;
                }

                // Re-employed ("T"): the re-employment section is shown, the tender panel and
                // re-employment list are locked, Save/Cancel and the calendars are disabled, and
                // New is enabled.
                if (strReEmployment == "T")
                {
                    divReEmployment.Visible = true;
                    pnlTender.Enabled = false;
                    ddlReEmployement.Enabled = false;

                    btnEnableDisableNoData(false);
                    EnableDisableCalendar(false);
                    btnEnableDisable(true);
                }
                else
                {
                    divReEmployment.Visible = false;
                    pnlTender.Enabled = true;

                    btnEnableDisable(false);
                }
                #endregion

                // Withdrawn rows leave New enabled. Rows that are neither withdrawn nor
                // re-employed disable New while they are shown.
                if (dr["IS_WITHDRAWN"].ToString().Trim() == "T")
                {
                    btnGeneralNew.Enabled = true;
                    pnlTender.Enabled = false;
                }
                else
                {
                    rdoTerminateWithdrawn.Enabled = true;

                    if (strReEmployment == "F")
                    {
                        btnGeneralNew.Enabled = false;
                    }
                }

                // Both sides are reduced to whole dates by a round trip through ToShortDateString,
                // so the time of day does not count. A termination date of today or earlier
                // disables the choice; a date ten days ahead keeps it enabled.
                DateTime resignationDate = Convert.ToDateTime(Convert.ToDateTime(hfNoticePeriod.Value).ToShortDateString());
                DateTime termination = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                if (resignationDate <= termination)
                {
                    rdoTerminateWithdrawn.Enabled = false;
                }
                else if (strReEmployment == "T")
                {
                    rdoTerminateWithdrawn.Enabled = false;
                }

                string strWithDrwanDate = dr["WITHDRAWN_DATE"].ToString();
                if (string.IsNullOrEmpty(strWithDrwanDate))
                {
                    dtpWithDrwanDate.Text = string.Empty;
                }
                else
                {
                    dtpWithDrwanDate.Text = ConvertUtil.ConvertObjToDateTime(strWithDrwanDate).ToShortDateString();
                    if (dtpWithDrwanDate.Text == "01/01/1900")
                    {
                        dtpWithDrwanDate.Text = string.Empty;
                    }
                }
                txtReason.Text = dr["REASON"].ToString().Trim();

            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                // Runs even after the early returns. The handlers that edit the tender date or
                // notice period clear these attributes again.
                if (gvGeneral.Rows.Count <= 0)
                {
                    dtpTenderDate.Attributes.Add("readonly", "readonly");
                    btnTenterDate.Enabled = false;
                    txtNoticePeriod.Attributes.Add("readonly", "readonly");
                }
            }
        }

        #endregion
        #region Button Disable & Private Value Set

        private void ddlEnableDisable(bool enable)
        {
            ddlEmployeeID.Enabled = enable;
            ddlEmployeeName.Enabled = enable;
            lblEmpPayGroup.Enabled = enable;
        }

        private void btnEnableDisable(bool enable)
        {
            btnGeneralNew.Enabled = enable;

        }

        private void btnEnableDisableNoData(bool enable)
        {
            btnGeneralSave.Enabled = enable;
            btnGeneralCacel.Enabled = enable;
        }

        /// <summary>
        /// The withdrawn panel and the New button follow enable; the terminate/withdraw choice gets
        /// the opposite.
        /// </summary>
        private void isWithDrawnEnableDisable(bool enable)
        {
            btnGeneralNew.Visible = enable;
            divWithdrawn.Visible = enable;
            rdoTerminateWithdrawn.Enabled = !enable;
        }

        /// <summary>
        /// Clears the tender form fields. The tender date is kept when the last row checked was
        /// withdrawn (isWithDrawn "T").
        /// </summary>
        private void SetDefault()
        {
            if (isWithDrawn != "T")
            {
                dtpTenderDate.Text = string.Empty;
            }
            dtpWithDrwanDate.Text = string.Empty;
            txtReason.Text = string.Empty;
            txtRemark.Text = string.Empty;
            ddlResignationReason.SelectedValue = "";
        }

        /// <summary>
        /// Locks or unlocks the resignation, last payment and tender date pickers together. When
        /// locked, the tender button's tooltip tells the user to click New.
        /// </summary>
        protected void EnableDisableCalendar(bool enable)
        {
            btnResignationDate.Enabled = enable;
            btnLastPaymentDate.Enabled = enable;
            btnTenterDate.Enabled = enable;

            if (enable == false)
            {
                btnTenterDate.ToolTip = "Disabled! Please click new button.";
            }
            else
            {
                btnTenterDate.ToolTip = "Click here to show calendar.";
            }

            dtpTenderDate.Enabled = enable;
            dtpLastPaymentDate.Enabled = enable;
            txtResignationDate.Enabled = enable;
        }
        #endregion

        #region Check WithDrawn

        /// <summary>
        /// Scans "sTermination" in row order. The first re-employment row ends the scan with false;
        /// the first row with IS_WITHDRAWN "F" before that returns true; no such row returns false.
        /// So a withdrawn row followed by an active one gives true, while a re-employed first row
        /// gives false whatever follows. isWithDrawn is left at the last value read.
        /// </summary>
        private bool checkIsWithDrawn()
        {
            DataTable dt = DbConn.dbDataSet.Tables["sTermination"];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["IS_REEMPLOYMENT"].ToString().Trim() == "T")
                {
                    return false;
                }

                isWithDrawn = dt.Rows[i]["IS_WITHDRAWN"].ToString();
                if (isWithDrawn == "F")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For each withdrawn row in "sTermination", hides that grid row's Select button and counts
        /// it. Once the count reaches the number of rows, Save/Cancel are disabled and the form is
        /// cleared.
        /// </summary>
        private void FindEditDeleteControl()
        {
            DataTable dt = DbConn.dbDataSet.Tables["sTermination"];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                isWithDrawn = dt.Rows[i]["IS_WITHDRAWN"].ToString();
                if (isWithDrawn == "T")
                {
                    // To Hide Edit Button
                    Button btnSelect = (Button)gvGeneral.Rows[i].Cells[0].FindControl("imgSelect");

                    btnSelect.Visible = false;
                    rowcount++;
                }
                if (rowcount == dt.Rows.Count)
                {
                    btnEnableDisableNoData(false);
                    SetDefault();
                }
            }
        }

        /// <summary>
        /// Age in whole months is the login period minus the birth month count, split into years
        /// and months, with one month added. With login 2024/3 (24291) and birth 1990/7 (23887),
        /// the difference 404 gives 33 years 8 months, shown as 9 months. When the added month
        /// reaches 12 it rolls into the year, so 35 years 11 months becomes 36 years 0 months. The
        /// year and month fields are overwritten with the birth values.
        /// </summary>
        private void CalculateAge()
        {
            year = DOB.Year;
            month = DOB.Month;

            dob = (year * 12) + month;
            AgeYear = (Period - dob) / 12;
            AgeMonth = (Period - dob) % 12;
            AgeMonth++;
            if (AgeMonth == 12)
            {
                AgeYear++;
                AgeMonth = 0;
            }
        }

        /// <summary>
        /// Service period recalculation used by the tender and save handlers; it delegates to
        /// GetServiceYear.
        /// </summary>
        private void DateCalculation()
        {
            GetServiceYear();
        }

        /// <summary>
        /// Service is the month count from the hired date to the resignation date as returned by
        /// lib.monthDifference, split into years and months; 63 months is shown as "5 Year - 3
        /// Month". Both dates are read from the boxes, so the figure follows whatever resignation
        /// date is in the box at the time of the call.
        /// </summary>
        private void GetServiceYear()
        {
            HiredDate = ConvertUtil.ConvertObjToDateTime(HiredDateTextBox.Text);
            resignDate = ConvertUtil.ConvertObjToDateTime(txtResignationDate.Text);

            // Calculate Month of Year
            Service = lib.monthDifference(resignDate, HiredDate);
            ServiceMonth = Service % 12;
            ServiceYear = Service / 12;

            // Service Year - Month Display in TextBox
            ServiceYearTextBox.Text = ServiceYear.ToString() + " Year" + " - " + ServiceMonth.ToString() + " Month";
        }

        /// <summary>
        /// Resignation date = tender date minus one day, plus the notice period in the unit chosen
        /// in ddlNoticePeriodBy: "M" adds months, "W" adds 7 days per unit, and any other unit adds
        /// days. A tender on the 10th gives the 9th of the next month with 1 month, the 23rd with 2
        /// weeks and the 14th with 5 days. A notice of 0 keeps the tender date itself. With no
        /// tender date, the date saved in hfNoticePeriod is put back and that field is cleared, so
        /// a second call finds it empty.
        /// </summary>
        private void CalculateResignationDate()
        {
            tenderDate = ConvertUtil.ConvertObjToDateTime(dtpTenderDate.Text);
            noticePeriod = ConvertUtil.ConvertObjToInt(txtNoticePeriod.Text);

            if (dtpTenderDate.Text != string.Empty)
            {
                if (noticePeriod == 0)
                {
                    txtResignationDate.Text = (tenderDate).ToShortDateString();
                }
                else
                {
                    tenderDate = tenderDate.AddDays(-1);
                    if (ddlNoticePeriodBy.SelectedValue == "M")
                    {
                        txtResignationDate.Text = tenderDate.AddMonths(noticePeriod).ToShortDateString();
                    }
                    else if (ddlNoticePeriodBy.SelectedValue == "W")
                    {
                        txtResignationDate.Text = tenderDate.AddDays(noticePeriod * 7).ToShortDateString();
                    }
                    else
                    {
                        txtResignationDate.Text = tenderDate.AddDays(noticePeriod).ToShortDateString();
                    }
                }
            }
            else
            {
                txtResignationDate.Text = hfNoticePeriod.Value;
                hfNoticePeriod.Value = "";
            }
            lblNoticePeriodBy.Text = ddlNoticePeriodBy.SelectedItem.Text;
        }

        /// <summary>
        /// Puts the row's ID into its Select button so that gvGeneral_RowCommand can load that
        /// record.
        /// </summary>
        protected void gvGeneral_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow) // if RowType is DataRow
            {
                Button select = ((Button)e.Row.FindControl("imgSelect"));
                DataRowView drv = ((DataRowView)e.Row.DataItem);
                select.CommandArgument = drv.Row["ID"].ToString();
            }
        }

        /// <summary>
        /// Loads the chosen record and stores its ID in hfTerminationID, which the edit branch of
        /// SaveTerminationRecord reads. It also leaves add mode and resets the choice to terminate.
        /// </summary>
        protected void gvGeneral_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Select")
            {
                base.OpenDB();
                id = ConvertUtil.ConvertObjToInt((String)e.CommandArgument);
                getOneTermination(id);
                hfTerminationID.Value = Convert.ToString(id);
                btnGeneralNew.CommandArgument = "";
                divWithdrawn.Visible = false;
                rdoTerminateWithdrawn.SelectedValue = "T";
                base.CloseDB();
            }
        }

        /// <summary>
        /// Deletes one termination record and sets the employee from what remains in the grid.
        /// Re-employment rows cannot be deleted. The delete, the employee update and the career and
        /// employment clean-up share one transaction. The leave entitlement is recalculated after
        /// the commit when leave is enabled.
        /// </summary>
        protected void gvGeneral_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            if (!RestrictedUser()) return;

            DataTable dt = null;
            string sReason = string.Empty;
            object objTerminateDate;
            // Cell positions follow the grid layout as this method reads it: cell 5 holds the
            // termination date text, cell 6 the withdrawn flag and cell 7 the re-employment flag.
            int index = e.RowIndex;

            //08112016 termination with 'R' status not  delete permission 
            if (gvGeneral.Rows[index].Cells[7].Text.Trim() == "T")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Re-Employment record can not Delete.");
                return;
            }

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("ID", Convert.ToInt32(gvGeneral.DataKeys[index].Values[0]));
            base.OpenDB();

            // The audit entry is written before TransBegin.
            AuditTrailDelete();//Audit Trail

            DbConn.TransBegin();
            if (!adtEmp.DeleteTermination(ref DbConn, true, key))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }
            else
            {
                SetDefault();
            }

            #region 06192015 - Re-Employment

            // Reads the employee's status and termination date into table "sTemp". Single quotes
            // in empID are doubled so that the value stays inside the SQL string literal.
            string sSQL = "SELECT TERMINATION_STATUS,TERMINATION_DATE FROM EMPLOYEE WHERE EMP_NO = '" + (empID ?? string.Empty).Replace("'", "''") + "'";

            if (!DbConn.OpenTable(sSQL, true, "sTemp"))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }

            #endregion

            // The deleted row's termination date text is kept only when the row was not withdrawn.
            // DeleteTerminationUpdateEmp uses it to narrow the career and employment clean-up.
            string sTermDate = "";
            IsWithDraw = gvGeneral.Rows[index].Cells[6].Text.Trim();
            if (IsWithDraw == "F")
            {
                sTermDate = gvGeneral.Rows[index].Cells[5].Text.Trim();
            }

            // The grid row count is read before rebinding, so 1 means the deleted row was the only
            // one, and the employee returns to active.
            if (gvGeneral.Rows.Count == 1)
            {
                DeleteTerminationUpdateEmp(index, null, "", "");
            }
            else
            {
                // Rebinding loads the remaining rows, and GetLatestRecord reads the first one,
                // returning data only when that row is not withdrawn. A re-employed first row
                // resets the employee to active. An ordinary first row copies its date and reason
                // to the employee. A withdrawn first row also leads to the active reset.
                getAllTerminationWithdrawn(empID);

                int latest_id = Convert.ToInt32(gvGeneral.DataKeys[0].Values[0]);
                GetLatestRecord(latest_id, ref dt);
                if (dt.Rows.Count > 0)
                {
                    objTerminateDate = dt.Rows[0]["TERMINATION_DATE"];
                    sReason = dt.Rows[0]["REASON_TERMINATE_CODE"].ToString();

                    if (dt.Rows[0]["IS_REEMPLOYMENT"].ToString() == "T")
                    {
                        DeleteTerminationUpdateEmp(0, null, "", sTermDate);
                    }
                    else
                    {
                        DeleteTerminationUpdateEmp(0, objTerminateDate, sReason, "");
                    }
                }
                else
                {
                    DeleteTerminationUpdateEmp(0, null, sReason, sTermDate);
                }
            }

            DbConn.TransCommit();

            // Leave entitlement is recalculated only when LoginSession.RuneLeave is non-empty. A
            // failure only warns, since the delete is already committed, and returns before the
            // grid refresh.
            if (LoginSession.RuneLeave.ToUpper().Trim() != "")
            {
                Leave_Handler lvhandler = new Leave_Handler();
                if (!lvhandler.EnterpriseCalculateEntitlement(empID, LoginSession.Period, LoginSession.Company, LoginSession.Year, LoginSession.DeptMapField))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Leave entitlement calculation NOT success.");
                    return;
                }
            }

            getAllTerminationWithdrawn(empID);
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);

            UserAccess();
            base.CloseDB();
        }

        /// <summary>
        /// Returns the date, reason and re-employment flag of termination id when that row is not
        /// withdrawn; otherwise dt is left as a new empty table. The id is compared as a quoted
        /// string in the SQL.
        /// </summary>
        protected void GetLatestRecord(int id, ref DataTable dt)
        {
            dt = new DataTable();
            string sSQL = "SELECT TERMINATION_DATE,REASON_TERMINATE_CODE,IS_REEMPLOYMENT FROM TERMINATION WHERE ID='" + id + "'" + " AND IS_WITHDRAWN='F'";

            if (!DbConn.OpenTable(sSQL, true, "tempTer"))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
            }

            if (DbConn.dbDataSet.Tables["tempTer"] != null && DbConn.dbDataSet.Tables["tempTer"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempTer"];
            }
        }

        /// <summary>
        /// Writes the employee state that follows a termination delete, inside the caller's
        /// transaction. With no date, the last payment and termination dates become null, the
        /// reason empty and the status "AC". With a date, both dates take it, the reason is set,
        /// and "TD" is added only when the date is today or earlier. It then updates the service
        /// data for the period and deletes the employee's RESIGNED career progression and RE
        /// employment rows. The index argument is not read.
        /// </summary>
        protected void DeleteTerminationUpdateEmp(int index, object objTerdate, string sTerReason, string TerminationDate)
        {

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("EMP_NO", empID);

            Dictionary<string, object> dic = new Dictionary<string, object>();

            if (objTerdate == null)
            {
                dic.Add("LAST_PAYMENT_DATE", DBNull.Value);
                dic.Add("TERMINATION_DATE", DBNull.Value);
                dic.Add("REASON_TERMINATE_CODE", string.Empty);
                dic.Add("TERMINATION_STATUS", "AC");
            }
            else
            {
                dic.Add("LAST_PAYMENT_DATE", Extensions.ToDateTime(objTerdate));
                dic.Add("TERMINATION_DATE", Extensions.ToDateTime(objTerdate));
                dic.Add("REASON_TERMINATE_CODE", sTerReason);

                // Compares whole dates; a future date leaves TERMINATION_STATUS as it was.
                if (Convert.ToDateTime(DateTime.Now.ToShortDateString()) >= Extensions.ToDateTime(objTerdate))
                {
                    dic.Add("TERMINATION_STATUS", "TD");
                }
            }
            // "1900-01-01" stands for no date. Otherwise the date goes through ToShortDateString
            // and back through Convert.ToDateTime in the same culture before being formatted
            // yyyy-MM-dd for UpdateEmpserv.
            if (objTerdate == null)
            {
                sTerminateDate = "1900-01-01";
            }
            else
            {
                sTerminateDate = Extensions.ToDateTime(objTerdate).ToShortDateString();
            }
            if (!adtEmsGlobal.UpdateEmpserv(ref DbConn, true, empID, sPeriod, Convert.ToDateTime(sTerminateDate).ToString("yyyy-MM-dd"), "0"))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }
            if (!adtEmp.UpdateEmpProfile(ref DbConn, true, dic, key))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }

            Dictionary<string, object> key1 = new Dictionary<string, object>();
            key1.Add("EMP_NO", empID);
            key1.Add("CODE", "RESIGNED");   //resign
            if (!string.IsNullOrEmpty(TerminationDate))
            {
                // Without a date, the delete key is only the employee number and the code.
                key1.Add("PROGRESSION_DATE", Convert.ToDateTime(TerminationDate));
            }

            if (!adtEmp.DeleteCarrerProgression(ref DbConn, true, key1))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }

            Dictionary<string, object> key2 = new Dictionary<string, object>();
            key2.Add("EMP_NO", empID);
            key2.Add("EMPLOYMENT_STATUS", "RE");   //resign
            if (!string.IsNullOrEmpty(TerminationDate))
            {
                key2.Add("EFFECTIVE_DATE", Convert.ToDateTime(TerminationDate));
            }
            if (!adtEmp.DeleteEmployment(ref DbConn, true, key2))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }
        }

        /// <summary>
        /// Highlights a data row while the mouse is over it and sets a hand cursor.
        /// </summary>
        protected void gvGeneral_RowCreated(object sender, GridViewRowEventArgs e)
        {
            string originalRowStyle = "this.style.backgroundColor='#FFFF99'";
            string newRowStyle = "this.style.backgroundColor=''";

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", originalRowStyle);
                e.Row.Attributes.Add("onmouseout", newRowStyle);
                e.Row.Attributes.Add("style", "cursor:hand;");
            }
        }

        #endregion

        #region Terminate

        /// <summary>
        /// Recomputes after a tender date change and copies the new resignation date into the last
        /// payment date. DateCalculation runs before CalculateResignationDate here, so the service
        /// figure uses the resignation date that was in the box before this change. Clearing the
        /// attributes removes the readonly set by getOneTermination. A resignation date before the
        /// hired date only warns; the values stay in the form.
        /// </summary>
        protected void dtpTenderDate_TextChanged(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            if (dtpTenderDate.Text != string.Empty)
            {
                DateCalculation();
                CalculateResignationDate();
                //if enable field lastpaydate 
                dtpLastPaymentDate.Text = txtResignationDate.Text;
            }

            dtpTenderDate.Attributes.Clear();
            btnTenterDate.Enabled = true;
            txtNoticePeriod.Attributes.Clear();

            if (!string.IsNullOrEmpty(txtResignationDate.Text))
            {
                if (Convert.ToDateTime(HiredDateTextBox.Text) > Convert.ToDateTime(txtResignationDate.Text))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Resignation Date is earlier than Hired Date, please check.");
                    return;
                }
            }
        }

        /// <summary>
        /// Same recalculation when the notice period changes. With no tender date or no notice, the
        /// service and resignation boxes are emptied.
        /// </summary>
        protected void txtNoticePeriod_TextChanged(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;
            if (dtpTenderDate.Text != string.Empty && txtNoticePeriod.Text != string.Empty)
            {
                DateCalculation();
                CalculateResignationDate();
                //if enable field lastpaydate 
                dtpLastPaymentDate.Text = txtResignationDate.Text;
            }
            else
            {
                ServiceYearTextBox.Text = string.Empty;
                txtResignationDate.Text = string.Empty;
            }

            dtpTenderDate.Attributes.Clear();
            btnTenterDate.Enabled = true;
            txtNoticePeriod.Attributes.Clear();
        }

        /// <summary>
        /// Unit change. Here the resignation date is recomputed before the service period, and the
        /// unit label and last payment date follow it.
        /// </summary>
        protected void ddlNoticePeriodBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;
            if (dtpTenderDate.Text != string.Empty && txtNoticePeriod.Text != string.Empty)
            {
                CalculateResignationDate();
                DateCalculation();
            }
            else
            {
                ServiceYearTextBox.Text = string.Empty;
                txtResignationDate.Text = string.Empty;
            }
            lblNoticePeriodBy.Text = ddlNoticePeriodBy.SelectedItem.Text;
            //if enable field lastpaydate 
            dtpLastPaymentDate.Text = txtResignationDate.Text;
        }

        #endregion

        #region Withdrawn

        /// <summary>
        /// "T" shows the tender panel and reason. "W" opens the withdrawal panel with an empty date
        /// and locks the reason and tender fields. UserAccess then re-applies button visibility for
        /// the current mode.
        /// </summary>
        protected void rdoTerminateWithdrawn_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;
            if (rdoTerminateWithdrawn.SelectedValue == "T")
            {
                divWithdrawn.Visible = false;
                ddlResignationReason.Enabled = true;
                pnlTender.Enabled = true;
            }
            else
            {
                divWithdrawn.Visible = true;
                dtpWithDrwanDate.Text = string.Empty;
                ddlResignationReason.Enabled = false;
                pnlTender.Enabled = false;
            }
            UserAccess();
        }

        #endregion

        #region Button Events

        #region General

        // General Record Save

        protected void btnGeneralSave_Click(object sender, EventArgs e)
        {
            // Checks the form before saving. Text-box mode needs both ID and name. The resignation
            // date may not come before the hired date. A last payment date is required and may not
            // come before the termination date. If payroll transactions already exist for the last
            // payment month, a confirmation popup is shown instead, and btnYesproceed_Click
            // carries on with the save.
            if (!RestrictedUser()) return;

            if (sShowDropdownList == "F")
            {
                if (txtEmployeeIDSearch.Text == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee ID cannot be blank.");
                    return;
                }

                if (txtEmployeeSearchName.Text == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee Name cannot be blank.");
                    return;
                }
            }

            if (!string.IsNullOrEmpty(txtResignationDate.Text))
            {
                if (Convert.ToDateTime(HiredDateTextBox.Text) > Convert.ToDateTime(txtResignationDate.Text))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Resignation Date is earlier than Hired Date, please check.");
                    return;
                }
            }
            if (txtResignationDate.Text != string.Empty)
            {
                // sNow and sTerminateDate are normalised by lib.ResetDateTimeString so that
                // SaveTerminationRecord can compare them. They are set only when a resignation
                // date exists.
                sNow = lib.ResetDateTimeString(DateTime.Now);
                sTerminateDate = lib.ResetDateTimeString(DateTime.Parse(txtResignationDate.Text));
            }

            if (dtpLastPaymentDate.Text == string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Last Payment date cannot be blank.");
                return;
            }

            if (sTerminateDate != string.Empty)
            {
                if (dtpLastPaymentDate.Text == string.Empty || Convert.ToDateTime(sTerminateDate) > Convert.ToDateTime(dtpLastPaymentDate.Text))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Last Payment date less than termination date is not allowed!");
                    return;
                }
            }

            bool isProcessDataExist = false;
            String paymentPeiod = string.Empty;
            // Year and zero-padded month of the last payment date joined as text: year 2024 and
            // month 3 give "202403".
            string resignationYear = Convert.ToDateTime(dtpLastPaymentDate.Text).Year + Convert.ToDateTime(dtpLastPaymentDate.Text).Month.ToString().PadLeft(2, '0');
            base.OpenDB();

            if (!adtEmp.CheckProcessRecord(ref DbConn, empID, resignationYear, ref isProcessDataExist, ref paymentPeiod))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return;
            }

            if (isProcessDataExist)
            {
                lblConfrimlastPaydate.Text = "System detects the payroll transaction for the period " + paymentPeiod + ". Please clear the payroll transaction." + "<br>" + "<br>" + "Do you want to continue to Save?";
                mpeConfirmLastPaydate.Show();
                return;
            }

            SaveTerminationRecord();

        }

        /// <summary>
        /// Second step after the popup. Page fields are rebuilt on this postback, so the two
        /// normalised dates are computed again before saving.
        /// </summary>
        protected void btnYesproceed_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            if (txtResignationDate.Text != string.Empty)
            {
                sNow = lib.ResetDateTimeString(DateTime.Now);
                sTerminateDate = lib.ResetDateTimeString(DateTime.Parse(txtResignationDate.Text));
            }

            SaveTerminationRecord();
        }

        /// <summary>
        /// Saves the General view. In add mode it updates the EMPLOYEE row with termination data
        /// and inserts a new TERMINATION row. Otherwise it updates the EMPLOYEE row and the
        /// TERMINATION row chosen by hfTerminationID, or the first grid row. Each path runs in one
        /// DbConn transaction, and a failing adapter call shows DbConn.ErrMsg and rolls back. After
        /// the commit, terminations get a leave recalculation and the grid is reloaded. The caller
        /// is expected to have set sNow and sTerminateDate.
        /// </summary>
        protected void SaveTerminationRecord()
        {
            if (btnGeneralNew.CommandArgument == "AddNew")
            {
                try
                {
                    Dictionary<string, object> key = new Dictionary<string, object>();
                    key.Add("EMP_NO", empID);
                    Dictionary<string, object> dicEmp = new Dictionary<string, object>();
                    // When isCodeSetupAdded is "IsAdded", the reason is read from the raw posted
                    // form value, since SelectedValue can only report items the server list holds.
                    // The posted name is derived from ClientID by turning '_' into '$'.
                    if (isCodeSetupAdded.Value == "IsAdded")
                    {
                        dicEmp.Add("REASON_TERMINATE_CODE", Request.Form[ddlResignationReason.ClientID.Replace('_', '$')]);
                    }
                    else
                    {
                        dicEmp.Add("REASON_TERMINATE_CODE", ddlResignationReason.SelectedValue);
                    }
                    // A notice period of 0 or blank is stored as NULL in both tables.
                    if (txtNoticePeriod.Text == "0" || txtNoticePeriod.Text == string.Empty)
                    {
                        dicEmp.Add("NOTICE_PRD", DBNull.Value);
                    }
                    else
                    {
                        dicEmp.Add("NOTICE_PRD", txtNoticePeriod.Text.Trim());
                    }
                    dicEmp.Add("NOTICE_BY", ddlNoticePeriodBy.SelectedValue);
                    if (txtResignationDate.Text == string.Empty)
                    {
                        dicEmp.Add("TERMINATION_DATE", DBNull.Value);
                    }
                    else
                    {
                        dicEmp.Add("TERMINATION_DATE", ConvertUtil.ConvertObjToDateTime(txtResignationDate.Text));
                    }
                    if (RetirementDateTextBox.Text == string.Empty)
                    {
                        dicEmp.Add("RETIRE_AGE_DATE", DBNull.Value);
                    }
                    else
                    {
                        dicEmp.Add("RETIRE_AGE_DATE", ConvertUtil.ConvertObjToDateTime(RetirementDateTextBox.Text));
                    }
                    if (dtpLastPaymentDate.Text == string.Empty)
                    {
                        dicEmp.Add("LAST_PAYMENT_DATE", DBNull.Value);
                    }
                    else
                    {
                        dicEmp.Add("LAST_PAYMENT_DATE", ConvertUtil.ConvertObjToDateTime(dtpLastPaymentDate.Text));
                    }

                    if (!string.IsNullOrEmpty(AgeTextBox.Text.Trim()))
                    {
                        // AGE is the first two characters of the age text, so "35 Year - 4 Month"
                        // gives "35".
                        dicEmp.Add("AGE", AgeTextBox.Text.Substring(0, 2));
                    }

                    // Status "TD" is set only when the termination date is today or earlier; a
                    // future date leaves the status unchanged.
                    if (!string.IsNullOrEmpty(sTerminateDate) && ((Convert.ToDateTime(sTerminateDate) == Convert.ToDateTime(sNow)) || (Convert.ToDateTime(sTerminateDate) < Convert.ToDateTime(sNow))))
                    {
                        dicEmp.Add("TERMINATION_STATUS", "TD");
                    }

                    base.OpenDB();
                    // The employee audit runs before TransBegin, while the termination audit below
                    // runs inside the transaction.
                    AuditUpdateEmployee();
                    DbConn.TransBegin();

                    if (!adtEmp.UpdateEmpProfile(ref DbConn, true, dicEmp, key))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }

                    Dictionary<string, object> dic = new Dictionary<string, object>();

                    if (txtNoticePeriod.Text == "0" || txtNoticePeriod.Text == string.Empty)
                    {
                        dic.Add("NOTICE_PRD", DBNull.Value);
                    }
                    else
                    {
                        dic.Add("NOTICE_PRD", txtNoticePeriod.Text);
                    }
                    if (dtpTenderDate.Text == string.Empty)
                    {
                        dic.Add("TENDER_DATE", DBNull.Value);
                    }
                    else
                    {
                        dic.Add("TENDER_DATE", ConvertUtil.ConvertObjToDateTime(dtpTenderDate.Text));
                    }
                    dic.Add("REMARK", txtRemark.Text);
                    // A record added here starts as neither withdrawn nor re-employed.
                    dic.Add("IS_WITHDRAWN", "F");
                    dic.Add("IS_REEMPLOYMENT", "F");
                    dic.Add("REASON", txtReason.Text);
                    if (dtpWithDrwanDate.Text == string.Empty)
                    {
                        dic.Add("WITHDRAWN_DATE", DBNull.Value);
                    }
                    else
                    {
                        dic.Add("WITHDRAWN_DATE", ConvertUtil.ConvertObjToDateTime(dtpWithDrwanDate.Text));
                    }
                    dic.Add("TENDER_TYPE", ddlNoticePeriodBy.SelectedValue);
                    if (isCodeSetupAdded.Value == "IsAdded")
                    {
                        dic.Add("REASON_TERMINATE_CODE", Request.Form[ddlResignationReason.ClientID.Replace('_', '$')]);
                    }
                    else
                    {
                        dic.Add("REASON_TERMINATE_CODE", ddlResignationReason.SelectedValue);
                    }
                    if (txtResignationDate.Text == string.Empty)
                    {
                        dic.Add("TERMINATION_DATE", DBNull.Value);
                    }
                    else
                    {
                        dic.Add("TERMINATION_DATE", ConvertUtil.ConvertObjToDateTime(txtResignationDate.Text));
                    }
                    dic.Add("SERVICE_YEAR", ServiceYearTextBox.Text);
                    if (!string.IsNullOrEmpty(AgeTextBox.Text.Trim()))
                    {
                        dic.Add("AGE", AgeTextBox.Text.Substring(0, 2));
                    }
                    dic.Add("EMP_NO", empID);

                    AuditInsertTermination();
                    // The insert and all later writes up to the commit share the transaction begun
                    // above.
                    if (!adtEmp.InsertTermination(ref DbConn, true, dic))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }

                    // Career and employment resign records are added only for a termination whose
                    // date is today or earlier.
                    if (rdoTerminateWithdrawn.SelectedValue == "T" && !string.IsNullOrEmpty(sTerminateDate) && !string.IsNullOrEmpty(sNow) && ((Convert.ToDateTime(sTerminateDate) == Convert.ToDateTime(sNow)) || (Convert.ToDateTime(sTerminateDate) < Convert.ToDateTime(sNow))))
                    {
                        if (!adtEmsGlobal.AddResignRecordInCareer(ref DbConn, true, empID, 0, sTerminateDate, ""))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }

                        if (!adtEmsGlobal.AddResignRecordEmloyment(ref DbConn, true, empID, sTerminateDate, "", true))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }
                    }

                    // When the last payment falls in a later year than the resignation,
                    // GenerateAdvanceYear is called with the last payment year and the login year
                    // held in year. A resignation in one year with the last payment in the next
                    // triggers it.
                    if (dtpLastPaymentDate.Text != string.Empty && txtResignationDate.Text != string.Empty)
                    {
                        int tiDate = Convert.ToDateTime(dtpLastPaymentDate.Text).Year;
                        int resignedDate = Convert.ToDateTime(txtResignationDate.Text).Year;

                        if (tiDate > resignedDate)
                        {
                            if (!(new EMSGlobal()).GenerateAdvanceYear(ref DbConn, empID, tiDate, year))
                            {
                                // This return skips TransRollback; the finally block below rolls
                                // back.
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                                return;
                            }
                        }
                    }


                    // The finally block below calls TransRollback and CloseDB on every exit from
                    // the try, including after this commit and after returns that already rolled
                    // back and closed.
                    DbConn.TransCommit();

                    // Leave entitlement is recalculated after the commit, only for terminations
                    // and only when LoginSession.RuneLeave is non-empty. A failure warns and
                    // returns, and the save stays in place.
                    if (rdoTerminateWithdrawn.SelectedValue == "T")
                    {
                        if (LoginSession.RuneLeave.ToUpper().Trim() != "")
                        {
                            Leave_Handler lvhandler = new Leave_Handler();
                            if (!lvhandler.EnterpriseCalculateEntitlement(empID, LoginSession.Period, LoginSession.Company, LoginSession.Year, LoginSession.DeptMapField))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Leave entitlement calculation NOT success." + lvhandler.ErrMsg);
                                return;
                            }
                        }
                    }

                    getAllTerminationWithdrawn(empID);
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    base.CloseDB();

                    UserAccess();
                    btnGeneralNew.CommandArgument = "";
                    ddlEnableDisable(true);
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message);
                }
                finally
                {
                    DbConn.TransRollback();
                    base.CloseDB();
                }
            }
            else
            {
                // Edit branch. For records not marked re-employed, the employee update depends on
                // the choice: "T" writes notice, retirement and status, while "W" checks the
                // withdrawal date and resets the employee to active with reason "NONE".
                // Re-employed records skip that block. The employee then gets only the reason code
                // plus the date columns added below, and the termination row gets the reason code
                // and REASON.
                try
                {
                    Dictionary<string, object> key = new Dictionary<string, object>();
                    key.Add("EMP_NO", empID);
                    Dictionary<string, object> dicEmp = new Dictionary<string, object>();
                    if (isCodeSetupAdded.Value == "IsAdded")
                    {
                        dicEmp.Add("REASON_TERMINATE_CODE", Request.Form[ddlResignationReason.ClientID.Replace('_', '$')]);
                    }
                    else
                    {
                        dicEmp.Add("REASON_TERMINATE_CODE", ddlResignationReason.SelectedValue);
                    }
                    if (ddlReEmployement.SelectedValue.Trim() != "T")
                    {
                        // Recomputes the service period from the current resignation date before
                        // SERVICE_YEAR is read for the termination row.
                        DateCalculation();
                        if (!string.IsNullOrEmpty(AgeTextBox.Text))
                        {
                            dicEmp.Add("AGE", AgeTextBox.Text.Substring(0, 2));
                        }

                        if (rdoTerminateWithdrawn.SelectedValue == "T")
                        {
                            if (txtNoticePeriod.Text == "0" || txtNoticePeriod.Text == string.Empty)
                            {
                                dicEmp.Add("NOTICE_PRD", DBNull.Value);
                            }
                            else
                            {
                                dicEmp.Add("NOTICE_PRD", txtNoticePeriod.Text.Trim());
                            }
                            dicEmp.Add("NOTICE_BY", ddlNoticePeriodBy.SelectedValue);
                            if (RetirementDateTextBox.Text == string.Empty)
                            {
                                dicEmp.Add("RETIRE_AGE_DATE", DBNull.Value);
                            }
                            else
                            {
                                dicEmp.Add("RETIRE_AGE_DATE", ConvertUtil.ConvertObjToDateTime(RetirementDateTextBox.Text));
                            }

                            #region Status 08302015

                            if (!string.IsNullOrEmpty(sTerminateDate) && ((Convert.ToDateTime(sTerminateDate) == Convert.ToDateTime(sNow)) || (Convert.ToDateTime(sTerminateDate) < Convert.ToDateTime(sNow))))
                            {
                                dicEmp.Add("TERMINATION_STATUS", "TD");
                            }

                            #endregion

                        }
                        else if (rdoTerminateWithdrawn.SelectedValue == "W")
                        {
                            //08162016 wd date less than re date and tender date
                            bool resignfromRetireUpdate = false;

                            // The withdrawal date has to lie between the tender date and the
                            // resignation date. With a tender on the 1st and resignation on the
                            // 31st, a withdrawal on the 5th passes, while one before the 1st or
                            // after the 31st is rejected.
                            if (dtpWithDrwanDate.Text != string.Empty && txtResignationDate.Text != string.Empty && DateTime.Parse(dtpWithDrwanDate.Text) > DateTime.Parse(txtResignationDate.Text))
                            { resignfromRetireUpdate = true; }

                            if (dtpWithDrwanDate.Text != string.Empty && dtpTenderDate.Text != string.Empty && DateTime.Parse(dtpWithDrwanDate.Text) < DateTime.Parse(dtpTenderDate.Text))
                            { resignfromRetireUpdate = true; }

                            if (resignfromRetireUpdate == true)
                            {
                                MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid Withdraw Date!. Not later than Termination Date or Earlier than Tender date.");
                                return;
                            }

                            // Clear drops the reason and AGE added above, so the employee row is
                            // reset to active with no termination or last payment date.
                            dicEmp.Clear();
                            dicEmp.Add("REASON_TERMINATE_CODE", "NONE");
                            dicEmp.Add("TERMINATION_DATE", DBNull.Value);
                            dicEmp.Add("LAST_PAYMENT_DATE", DBNull.Value);
                            dicEmp.Add("TERMINATION_STATUS", "AC");
                        }
                    }

                    base.OpenDB();
                    DbConn.TransBegin();

                    AuditUpdateTerminationEmployee();
                    // For anything but a withdrawal, the termination and last payment dates are
                    // written as entered, or NULL when blank.
                    if (rdoTerminateWithdrawn.SelectedValue != "W")
                    {
                        if (txtResignationDate.Text == string.Empty)
                        {
                            dicEmp.Add("TERMINATION_DATE", DBNull.Value);
                        }
                        else
                        {
                            dicEmp.Add("TERMINATION_DATE", ConvertUtil.ConvertObjToDateTime(txtResignationDate.Text));
                        }
                        if (dtpLastPaymentDate.Text == string.Empty)
                        {
                            dicEmp.Add("LAST_PAYMENT_DATE", DBNull.Value);
                        }
                        else
                        {
                            dicEmp.Add("LAST_PAYMENT_DATE", ConvertUtil.ConvertObjToDateTime(dtpLastPaymentDate.Text));
                        }
                    }

                    if (!adtEmp.UpdateEmpProfile(ref DbConn, true, dicEmp, key))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }

                    //07192015 - Re-Employment
                    Dictionary<string, object> where2 = new Dictionary<string, object>();
                    // A withdrawal removes the employee's RE employment row, matched on the
                    // normalised termination date when one exists.
                    where2.Add("EMPLOYMENT_STATUS", "RE");
                    where2.Add("EMP_NO", empID);

                    if (!string.IsNullOrEmpty(sTerminateDate))
                    {
                        where2.Add("EFFECTIVE_DATE", Convert.ToDateTime(sTerminateDate));
                    }

                    if (rdoTerminateWithdrawn.SelectedValue == "W")
                    {
                        if (!adtEmp.DeleteEmployment(ref DbConn, true, where2))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }
                    }

                    // hfTerminationID holds the ID set by gvGeneral_RowCommand. Trim(',') strips
                    // leading and trailing commas, so ",12," gives 12. When it is empty, the first
                    // grid row is used.
                    if (hfTerminationID.Value == string.Empty)
                    {
                        id = Convert.ToInt32(gvGeneral.DataKeys[0].Values[0]);
                    }
                    else
                    {
                        char[] MyChar = { ',' };
                        id = Convert.ToInt32(hfTerminationID.Value.Trim(MyChar));
                    }

                    Dictionary<string, object> where = new Dictionary<string, object>();
                    where.Add("ID", id);
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    if (isCodeSetupAdded.Value == "IsAdded")
                    {
                        dic.Add("REASON_TERMINATE_CODE", Request.Form[ddlResignationReason.ClientID.Replace('_', '$')]);
                    }
                    else
                    {
                        dic.Add("REASON_TERMINATE_CODE", ddlResignationReason.SelectedValue);
                    }

                    if (ddlReEmployement.SelectedValue.Trim() != "T")
                    {
                        if (rdoTerminateWithdrawn.SelectedValue == "T")
                        {
                            if (txtNoticePeriod.Text == "0" || txtNoticePeriod.Text == string.Empty)
                            {
                                dic.Add("NOTICE_PRD", DBNull.Value);
                            }
                            else
                            {
                                dic.Add("NOTICE_PRD", txtNoticePeriod.Text);
                            }
                            dic.Add("REMARK", txtRemark.Text);
                            dic.Add("TENDER_TYPE", ddlNoticePeriodBy.SelectedValue);
                            if (dtpTenderDate.Text == string.Empty)
                            {
                                dic.Add("TENDER_DATE", DBNull.Value);
                            }
                            else
                            {
                                dic.Add("TENDER_DATE", ConvertUtil.ConvertObjToDateTime(dtpTenderDate.Text));
                            }
                            if (txtResignationDate.Text == string.Empty)
                            {
                                dic.Add("TERMINATION_DATE", DBNull.Value);
                            }
                            else
                            {
                                dic.Add("TERMINATION_DATE", ConvertUtil.ConvertObjToDateTime(txtResignationDate.Text));
                            }
                            dic.Add("SERVICE_YEAR", ServiceYearTextBox.Text);
                        }
                        else if (rdoTerminateWithdrawn.SelectedValue == "W")
                        {
                            dic.Add("IS_WITHDRAWN", "T");
                            dic.Add("REMARK", txtRemark.Text);
                            if (dtpWithDrwanDate.Text == string.Empty)
                            {
                                dic.Add("WITHDRAWN_DATE", DBNull.Value);
                            }
                            else
                            {
                                dic.Add("WITHDRAWN_DATE", ConvertUtil.ConvertObjToDateTime(dtpWithDrwanDate.Text));
                            }
                        }
                    }
                    else
                    {
                        dic.Add("REASON", txtReason.Text);
                    }
                    AuditUpdateTermination();
                    if (!adtEmp.UpdateTermination(ref DbConn, true, dic, where))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }

                    // Resign records are added again only when the termination date equals today's
                    // normalised date; a past date leaves them as they are.
                    if (rdoTerminateWithdrawn.SelectedValue == "T" && !string.IsNullOrEmpty(sTerminateDate) && ((Convert.ToDateTime(sTerminateDate) == Convert.ToDateTime(sNow) || (Convert.ToDateTime(sTerminateDate) < Convert.ToDateTime(sNow)))))
                    {
                        if (sTerminateDate.Trim() == sNow.Trim())
                        {
                            if (!adtEmsGlobal.AddResignRecordInCareer(ref DbConn, true, empID, 0, sTerminateDate, ""))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                                DbConn.TransRollback();
                                base.CloseDB();
                                return;
                            }

                            if (!adtEmsGlobal.AddResignRecordEmloyment(ref DbConn, true, empID, sTerminateDate, "", true))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                                DbConn.TransRollback();
                                base.CloseDB();
                                return;
                            }
                        }
                    }

                    // When the stored termination date (hidTerminationDate) was a real date, the
                    // new resignation date differs from it and the employee status was "TD",
                    // UpdateRecordByResignDate is called with the new date.
                    if (!string.IsNullOrEmpty(hidTerminationDate.Value) && hidTerminationDate.Value != "01/01/1900")
                    {
                        if (Convert.ToDateTime(txtResignationDate.Text) != Convert.ToDateTime(hidTerminationDate.Value))
                        {
                            if (hidTerminationStatus.Value == "TD")
                            {
                                if (!adtEmsGlobal.UpdateRecordByResignDate(ref DbConn, true, empID, txtResignationDate.Text))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                                    DbConn.TransRollback();
                                    base.CloseDB();
                                    return;
                                }
                            }
                        }
                    }

                    if (dtpLastPaymentDate.Text != string.Empty && txtResignationDate.Text != string.Empty)
                    {
                        int tiDate = Convert.ToDateTime(dtpLastPaymentDate.Text).Year;
                        int resignedDate = Convert.ToDateTime(txtResignationDate.Text).Year;
                        if (tiDate > resignedDate)
                        {
                            if (!(new EMSGlobal()).GenerateAdvanceYear(ref DbConn, empID, tiDate, year))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                                return;
                            }
                        }
                    }

                    DbConn.TransCommit();

                    if (rdoTerminateWithdrawn.SelectedValue == "T")
                    {
                        if (LoginSession.RuneLeave.ToUpper().Trim() != "")
                        {
                            Leave_Handler lvhandler = new Leave_Handler();
                            if (!lvhandler.EnterpriseCalculateEntitlement(empID, LoginSession.Period, LoginSession.Company, LoginSession.Year, LoginSession.DeptMapField))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Leave entitlement calculation NOT success.");
                                return;
                            }
                        }
                    }

                    getAllTerminationWithdrawn(empID);
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                    base.CloseDB();

                    UserAccess();
                    btnGeneralNew.CommandArgument = "";
                    ddlEnableDisable(true);

                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message);
                }
                finally
                {
                    DbConn.TransRollback();
                    base.CloseDB();
                }
            }
            // Reached only when the save did not return early. It clears the dirty flag and add
            // mode and recomputes the move buttons.
            if (Page.IsValid)
            {
                SetDirtyOff();
            }
            btnGeneralNew.CommandArgument = string.Empty;
            MoveButtonDisable();
        }

        /// <summary>
        /// Enters add mode for a new termination. It enables Save/Cancel and the date pickers,
        /// disables New and the employee pickers, clears the grid selection and form, and sets the
        /// notice to 0. The tender date is set to today and the tender handler runs, so with zero
        /// notice the resignation and last payment dates also become today. The terminate/withdraw
        /// choice is disabled, and the insert stores IS_WITHDRAWN as "F".
        /// </summary>
        protected void btnGeneralNew_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            btnEnableDisableNoData(true);
            EnableDisableCalendar(true);
            btnEnableDisable(false);
            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Enabled = false;
                txtEmployeeSearchName.Enabled = false;
                btnEmployeeSearch.Disabled = true;
            }
            else
            {
                ddlEnableDisable(false);
            }
            gvGeneral.SelectedIndex = -1;
            btnGeneralNew.CommandArgument = "AddNew";

            SetDefault();
            #region 06192015 - Re-Employment

            divReEmployment.Visible = false;
            pnlTender.Enabled = true;
            rdoTerminateWithdrawn.Enabled = true;
            ddlReEmployement.Enabled = true;
            txtNoticePeriod.Text = "0";

            #endregion
            MoveButtonDisable();
            dtpTenderDate.Attributes.Clear();
            btnTenterDate.Enabled = true;
            txtNoticePeriod.Attributes.Clear();
            dtpTenderDate.Text = DateTime.Now.ToShortDateString();
            dtpTenderDate_TextChanged(sender, e);
            rdoTerminateWithdrawn.Enabled = false;
            ddlResignationReason.Enabled = true;
            UserAccess();
        }

        /// <summary>
        /// Leaves add mode and reloads the employee and termination data from the database. In
        /// text-box mode an empty empID is recovered from ViewState and the search boxes are
        /// refilled; without a saved ID the handler warns and stops. The choice is set back to
        /// terminate after the reload.
        /// </summary>
        protected void btnGeneralCacel_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            base.OpenDB();

            if (sShowDropdownList == "F")
            {
                if (string.IsNullOrEmpty(empID))
                {
                    if (ViewState["vsEmpNo"] != null)
                    {
                        empID = (string)ViewState["vsEmpNo"];
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee ID not found.");
                        return;
                    }

                    if (ViewState["vsEmpName"] != null)
                    {
                        empName = ViewState["vsEmpName"].ToString();
                    }
                    txtEmployeeIDSearch.Text = empID;
                    txtEmployeeSearchName.Text = empName;
                }
            }

            // Clearing these fields lets getEmployeeRecordByEmpNo and getOneTermination refill
            // them from the stored record.
            dtpTenderDate.Text = string.Empty;
            txtNoticePeriod.Text = string.Empty;

            if (btnGeneralNew.CommandArgument == "AddNew")
            {
                btnGeneralNew.CommandArgument = "";
                btnEnableDisableNoData(false);
                btnEnableDisable(true);
                ddlEnableDisable(true);
                txtResignationDate.Text = string.Empty;
            }

            getEmployeeRecordByEmpNo(empID);
            getAllTerminationWithdrawn(empID);

            if (Page.IsValid)
            {
                SetDirtyOff();
            }
            btnGeneralNew.CommandArgument = string.Empty;
            MoveButtonDisable();
            UserAccess();

            base.CloseDB();

            rdoTerminateWithdrawn.SelectedValue = "T";
        }

        #endregion

        #region Interview

        #region btnEnable or Disable
        private void btnInterviewEnableDisable(bool enable)
        {
            btnInterviewNew.Enabled = enable;
        }

        /// <summary>
        /// Save, Cancel and Download follow enable together.
        /// </summary>
        private void btnInterviewEnableDisableNoData(bool enable)
        {
            btnInterviewSave.Enabled = enable;
            btnInterviewCancel.Enabled = enable;
            btnDownloadFile.Enabled = enable;
        }

        #endregion

        #region Binding
        /// <summary>
        /// Resets the interview form; "-1" is the blank interviewer item added by
        /// ExitRecordDataBinding.
        /// </summary>
        private void Clear()
        {
            dtpInterviewDate.Text = string.Empty;
            txtInterviewRemark.Text = string.Empty;
            ddlInterviewBy.SelectedValue = "-1";
            txtReasonForLeaving.Text = string.Empty;
            txtAttachmentRemarks.Text = string.Empty;
        }

        /// <summary>
        /// Loads the employee's interviews into "sInterview", binds gvInterview and picks the
        /// record to show. On a first load or after adding it is the first row; otherwise it is the
        /// record in InID, or the first row when InID is zero. With no rows the form is cleared and
        /// Save/Cancel/Download are disabled. On ordinary postbacks the interview panel is disabled
        /// as well.
        /// </summary>
        private void getAllInterview(string empID)
        {
            if (!adtEmp.GetAllInterview(ref DbConn, "sInterview", empID))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            DataTable dt = DbConn.dbDataSet.Tables["sInterview"];

            if (dt.Rows.Count <= 0)
            {
                gvInterview.DataSource = null;
                gvInterview.DataBind();

                Clear();
            }
            else
            {
                DataView dv = new DataView(dt);
                gvInterview.DataSource = dv;
                gvInterview.DataBind();


                btnInterviewEnableDisable(true);
                btnInterviewEnableDisableNoData(true);
            }

            if (btnInterviewNew.CommandArgument == "AddNew" || (!IsPostBack))
            {
                if (gvInterview.Rows.Count > 0)
                {
                    InID = Convert.ToInt32(gvInterview.DataKeys[0].Values[0]);
                    getOneInterview(InID);

                    gvInterview.SelectedIndex = 0;
                    gvInterview.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                }
                else
                {
                    btnInterviewEnableDisableNoData(false);
                }
            }
            else
            {
                if (gvInterview.Rows.Count > 0)
                {
                    if (InID == 0)
                    {
                        InID = Convert.ToInt32(gvInterview.DataKeys[0].Values[0]);
                        gvInterview.SelectedIndex = 0;
                    }
                    getOneInterview(InID);
                    gvInterview.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                }
                else
                {
                    gvInterview.DataSource = null;
                    gvInterview.DataBind();
                    Clear();
                    btnInterviewEnableDisableNoData(false);
                    pnlInterview.Enabled = false;
                }
            }

            // Store Employee No and Name to ViewState When EMP_NO & NAME textbox not selected.
            // Usually After Saving Page
            if (sShowDropdownList == "F")
            {
                ViewState["vsEmpNo"] = empID;
                ViewState["vsEmpName"] = empName;
            }
        }

        /// <summary>
        /// Shows interview InID from table "sInterviewByID". The employmentID argument is not read;
        /// each caller sets InID before calling. The attachment name goes into hfFileName for the
        /// download button, and a 1900-01-01 date is shown as empty.
        /// </summary>
        private void getOneInterview(int employmentID)
        {
            try
            {
                if (!adtEmp.GetInterivewByID(ref DbConn, "sInterviewByID", InID))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
                if (DbConn.dbDataSet.Tables["sInterviewByID"].Rows.Count <= 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "No Record Found.");
                    dtpInterviewDate.Text = string.Empty;
                    ddlInterviewBy.SelectedValue = "-1";
                    return;
                }

                DataRow dr = DbConn.dbDataSet.Tables["sInterviewByID"].Rows[0];

                string strInterviewBy = dr["INTERVIEW_BY"].ToString().Trim();
                if (ddlInterviewBy.Items.FindByValue(strInterviewBy) != null)
                {
                    ddlInterviewBy.SelectedValue = strInterviewBy;
                }
                else
                {
                    ddlInterviewBy.SelectedValue = "-1";
                }

                txtReasonForLeaving.Text = dr["INTERVIEW_REASON_LEAVE"].ToString().Trim();
                txtInterviewRemark.Text = dr["INTERVEW_REMARK"].ToString().Trim();

                filename = dr["ATTACH_FILE"].ToString().Trim();
                hfFileName.Value = filename;
                txtAttachmentRemarks.Text = dr["ATTACH_REMARK"].ToString().Trim();
                dtpInterviewDate.Text = ConvertUtil.ConvertObjToDateTime(dr["INTERVIEW_DATE"]).ToShortDateString();

                if (dtpInterviewDate.Text == "01/01/1900" || dtpInterviewDate.Text == string.Empty)
                {
                    dtpInterviewDate.Text = string.Empty;
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion
        #region Save & Cancel & New
        /// <summary>
        /// Saves the Interview view: it inserts in add mode and otherwise updates the row chosen by
        /// hfInterviewID or the first grid row. The attachment is saved to disk before the database
        /// call, and ATTACH_FILE takes the name left in hfUploadFile. There is no transaction here;
        /// CloseDB runs in the finally block.
        /// </summary>
        protected void btnInterviewSave_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            if (sShowDropdownList == "F")
            {
                if (txtEmployeeIDSearch.Text == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee ID cannot be blank.");
                    return;
                }

                if (txtEmployeeSearchName.Text == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee Name cannot be blank.");
                    return;
                }
            }

            try
            {
                if (btnInterviewNew.CommandArgument == "AddNew")
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("EMP_NO", empID);
                    dic.Add("INTERVIEW_BY", ddlInterviewBy.SelectedValue);
                    dic.Add("INTERVIEW_REASON_LEAVE", txtReasonForLeaving.Text);
                    dic.Add("INTERVEW_REMARK", txtInterviewRemark.Text);
                    dic.Add("ATTACH_REMARK", txtAttachmentRemarks.Text);
                    // A missing interview date is stored as the text "01/01/1900", which
                    // getOneInterview shows as empty.
                    if (dtpInterviewDate.Text == string.Empty)
                    {
                        dic.Add("INTERVIEW_DATE", "01/01/1900");
                    }
                    else
                    {
                        dic.Add("INTERVIEW_DATE", ConvertUtil.ConvertObjToDateTime(dtpInterviewDate.Text));
                    }

                    // A missing or rejected file only sets a message. The insert still goes ahead
                    // with whatever hfUploadFile holds.
                    if (!UploadAttachment())
                    {
                        lblMessageInterview.Text = "Upload File not found";
                    }
                    dic.Add("ATTACH_FILE", hfUploadFile.Value);
                    base.OpenDB();

                    AuditInsertInterview();
                    if (!adtEmp.InsertInterview(ref DbConn, true, dic))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        return;
                    }
                    getAllInterview(empID);
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    base.CloseDB();
                    UserAccess();
                    btnInterviewNew.CommandArgument = "";
                    ddlEnableDisable(true);
                    btnInterviewEnableDisable(true);

                }
                else
                {
                    if (hfInterviewID.Value == string.Empty)
                    {
                        InID = Convert.ToInt32(gvInterview.DataKeys[0].Values[0]);
                    }
                    else
                    {
                        char[] MyChar = { ',' };
                        InID = Convert.ToInt32(hfInterviewID.Value.Trim(MyChar));
                    }

                    Dictionary<string, object> where = new Dictionary<string, object>();
                    where.Add("ID", InID);

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("EMP_NO", empID);
                    dic.Add("INTERVIEW_BY", ddlInterviewBy.SelectedValue);
                    dic.Add("INTERVIEW_REASON_LEAVE", txtReasonForLeaving.Text);
                    dic.Add("INTERVEW_REMARK", txtInterviewRemark.Text);
                    dic.Add("ATTACH_REMARK", txtAttachmentRemarks.Text);
                    if (dtpInterviewDate.Text == string.Empty)
                    {
                        dic.Add("INTERVIEW_DATE", "01/01/1900");
                    }
                    else
                    {
                        dic.Add("INTERVIEW_DATE", ConvertUtil.ConvertObjToDateTime(dtpInterviewDate.Text));
                    }
                    if (!UploadAttachment())
                    {
                        lblMessageInterview.Text = "Upload File not found";
                    }
                    // On update the file column is written only when hfUploadFile holds a name, so
                    // the existing attachment stays when it is empty.
                    if (hfUploadFile.Value.Trim() != string.Empty)
                    {
                        dic.Add("ATTACH_FILE", hfUploadFile.Value);
                    }

                    base.OpenDB();
                    if (!adtEmp.UpdateInterview(ref DbConn, true, dic, where))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        return;
                    }
                    getAllInterview(empID);
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                    base.CloseDB();
                    UserAccess();
                    btnInterviewEnableDisable(true);
                    ddlEnableDisable(true);
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                // CloseDB runs on every exit from the try, including the early returns after a
                // failed insert or update.
                base.CloseDB();
            }
            if (Page.IsValid)
            {
                SetDirtyOff();
            }
            btnInterviewNew.CommandArgument = string.Empty;
            MoveButtonDisableInt();
        }

        /// <summary>
        /// Enters add mode for an interview. It enables Save/Cancel/Download, disables New and the
        /// employee pickers, clears the form and moves focus to the interviewer list through the
        /// master page's ScriptManager1.
        /// </summary>
        protected void btnInterviewNew_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            btnInterviewEnableDisableNoData(true);
            btnInterviewEnableDisable(false);
            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Enabled = false;
                txtEmployeeSearchName.Enabled = false;
                btnEmployeeSearch.Disabled = true;
            }
            else
            {
                ddlEnableDisable(false);
            }
            gvInterview.SelectedIndex = -1;
            Clear();
            btnInterviewNew.CommandArgument = "AddNew";
            pnlInterview.Enabled = true;
            ScriptManager scrmgr = (ScriptManager)Page.Master.FindControl("ScriptManager1");
            scrmgr.SetFocus(ddlInterviewBy.ClientID);

            ddlInterviewBy.SelectedValue = "-1";
            dtpInterviewDate.Text = string.Empty;
            MoveButtonDisableInt();
            UserAccess();
        }

        /// <summary>
        /// Leaves interview add mode and reloads the list. In add mode with rows, getAllInterview
        /// still sees "AddNew" and shows the first row; with no rows, the form and grid are
        /// cleared. Otherwise InID comes from hfInterviewID or the first grid row before the
        /// reload.
        /// </summary>
        protected void btnInterviewCancel_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;
            base.OpenDB();

            if (sShowDropdownList == "F")
            {
                if (string.IsNullOrEmpty(empID))
                {
                    if (ViewState["vsEmpNo"] != null)
                    {
                        empID = (string)ViewState["vsEmpNo"];
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee ID not found.");
                        return;
                    }

                    if (ViewState["vsEmpName"] != null)
                    {
                        empName = ViewState["vsEmpName"].ToString();
                    }
                    txtEmployeeIDSearch.Text = empID;
                    txtEmployeeSearchName.Text = empName;
                }
            }

            ExitRecordDataBinding();

            if (btnInterviewNew.CommandArgument == "AddNew")
            {
                if (gvInterview.Rows.Count > 0)
                {
                    InID = Convert.ToInt32(gvInterview.DataKeys[0].Values[0]);
                    getAllInterview(empID);
                    btnInterviewEnableDisableNoData(false);
                    btnInterviewEnableDisable(true);
                    ddlEnableDisable(true);
                }
                else
                {
                    Clear();
                    gvInterview.DataSource = null;
                    gvInterview.DataBind();
                    btnInterviewEnableDisableNoData(false);
                    btnInterviewEnableDisable(true);
                    ddlEnableDisable(true);
                }
            }
            else
            {
                if (hfInterviewID.Value != string.Empty)
                {
                    char[] MyChar = { ',' };
                    InID = Convert.ToInt32(hfInterviewID.Value.Trim(MyChar));
                }
                else
                {
                    InID = Convert.ToInt32(gvInterview.DataKeys[0].Values[0]);
                }

                getAllInterview(empID);
            }
            btnInterviewNew.CommandArgument = "";
            if (Page.IsValid)
            {
                SetDirtyOff();
            }
            btnInterviewNew.CommandArgument = string.Empty;
            MoveButtonDisableInt();
            UserAccess();
            base.CloseDB();
        }
        #endregion
        #region Gridview
        /// <summary>
        /// Loads the chosen interview and keeps its ID in hfInterviewID for the save and cancel
        /// handlers.
        /// </summary>
        protected void gvInterview_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Select")
            {
                base.OpenDB();
                InID = ConvertUtil.ConvertObjToInt((String)e.CommandArgument);
                getOneInterview(InID);
                hfInterviewID.Value = Convert.ToString(InID);
                btnInterviewNew.CommandArgument = "";
                base.CloseDB();
            }
        }

        protected void gvInterview_RowCreated(object sender, GridViewRowEventArgs e)
        {
            string originalRowStyle = "this.style.backgroundColor='#FFFF99'";
            string newRowStyle = "this.style.backgroundColor=''";

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", originalRowStyle);
                e.Row.Attributes.Add("onmouseout", newRowStyle);
            }
        }

        protected void gvInterview_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow) // if RowType is DataRow
            {
                Button select = ((Button)e.Row.FindControl("imgSelect"));
                DataRowView drv = ((DataRowView)e.Row.DataItem);
                select.CommandArgument = drv.Row["ID"].ToString();
            }
        }

        /// <summary>
        /// Deletes an interview row and its attachment file. The file name is read before the
        /// delete because the row is gone afterwards. The file is removed only after the database
        /// delete succeeds; a failed delete returns with an error message.
        /// </summary>
        protected void gvInterview_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            int deleteID = Convert.ToInt32(gvInterview.DataKeys[e.RowIndex].Values[0]);
            key.Add("ID", deleteID);
            base.OpenDB();

            string deleteFile = string.Empty;
            if (adtEmp.GetInterivewByID(ref DbConn, "sInterviewByID", deleteID) && DbConn.dbDataSet.Tables["sInterviewByID"].Rows.Count > 0)
            {
                deleteFile = DbConn.dbDataSet.Tables["sInterviewByID"].Rows[0]["ATTACH_FILE"].ToString().Trim();
            }

            AuditTrailDeleteInterView();


            if (!adtEmp.DeleteInterview(ref DbConn, false, key))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            filename = deleteFile;

            if (filename != string.Empty)
            {
                DeleteAttachmentFile();
            }
            Clear();
            getAllInterview(empID);
            lblMessageInterview.Text = "DATA DELETED.";

            UserAccess();
            base.CloseDB();
        }
        #endregion
        #region Attachment
        /// <summary>
        /// Creates ~/Attachment when it is missing; SaveFile, DeleteAttachmentFile and
        /// DownloadAttachment work in that folder.
        /// </summary>
        private void createFolder()
        {
            if (!Directory.Exists(Server.MapPath("~/Attachment/")))
            {
                Directory.CreateDirectory(Server.MapPath("~/Attachment/"));
            }
        }

        /// <summary>
        /// Saves the posted file as empID + "-" + the client file name in the attachment folder. If
        /// that name exists, a counter starting at 2 is put in front until a free name is found:
        /// with "E1-cv.pdf" taken, it tries "2E1-cv.pdf", then "3E1-cv.pdf". The final name goes
        /// into hfUploadFile. The fileUploadAttachment control is saved directly; the file argument
        /// is not read.
        /// </summary>
        private void SaveFile(System.Web.HttpPostedFile file)
        {
            string path = Server.MapPath("~/Attachment/");
            string fileName = empID + "-" + fileUploadAttachment.FileName;
            string spath = path + fileName;

            string retName = string.Empty;
            if (System.IO.File.Exists(spath))
            {
                int i = 2;
                while (System.IO.File.Exists(spath))
                {
                    retName = i.ToString() + fileName;

                    spath = path + retName;
                    i++;
                }

                fileName = retName;

                lblMessageInterview.Text = "A file with the same name already exists." + "<br />" + "Your file was saved as " + fileName;
                hfUploadFile.Value = fileName;
            }
            else
            {
                hfUploadFile.Value = fileName;
                lblMessageInterview.Text = "Your file was uploaded successfully.";
            }
            path = path + fileName;
            fileUploadAttachment.SaveAs(path);
        }

        /// <summary>
        /// Returns true only when a file was posted and passes the type and size checks; the
        /// message label explains a false result.
        /// </summary>
        private bool UploadAttachment()
        {
            if (fileUploadAttachment.HasFile)
            {
                if (checkAttachmentValidate())
                {
                    SaveFile(fileUploadAttachment.PostedFile);
                    return true;
                }
                else
                    return false;
            }
            else
            {
                lblMessageInterview.Text = "Upload File not found.";
                return false;
            }
        }

        /// <summary>
        /// The extension check is case-insensitive and exact, so ".PDF" passes while ".docx" does
        /// not. Files over 1,000,000 bytes are rejected: 1,000,000 passes and 1,000,001 fails.
        /// </summary>
        private bool checkAttachmentValidate()
        {
            string sFileExtension;
            bool isValid = true;
            sFileExtension = System.IO.Path.GetExtension(fileUploadAttachment.PostedFile.FileName);
            sFileExtension = sFileExtension.ToLower();

            if (sFileExtension == ".txt" || sFileExtension == ".jpg" || sFileExtension == ".jpeg" || sFileExtension == ".gif" || sFileExtension == ".png" || sFileExtension == ".bmp" || sFileExtension == ".doc" || sFileExtension == ".pdf")
            {
                if (fileUploadAttachment.PostedFile.ContentLength > 1000000)
                {
                    lblMessageInterview.Text = "The attachment should not be more than 1 MB!";
                    isValid = false;
                }
            }
            else
            {
                lblMessageInterview.Text = "You can only upload DOC,PDF,JPEG,JPG,PNG,GIF,BMP,TXT file!";
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Removes the files in the attachment folder that match filename used as the search
        /// pattern. filename has to be set first, as gvInterview_RowDeleting does.
        /// </summary>
        protected void DeleteAttachmentFile()
        {
            string[] files = System.IO.Directory.GetFiles(Server.MapPath("~/Attachment/"), filename);
            foreach (string f in files)
            {
                System.IO.FileInfo info = new System.IO.FileInfo(f);
                info.Delete();
            }
        }

        /// <summary>
        /// Streams the stored attachment named by the filename field; the url argument is not read.
        /// Path.GetFileName keeps only the file-name part of the stored value. Response.End ends
        /// the request by raising ThreadAbortException, so the label and return after it do not
        /// run, and the caller's own End is not reached.
        /// </summary>
        public bool DownloadAttachment(string url)
        {
            System.IO.FileInfo file = new System.IO.FileInfo(Server.MapPath("~/Attachment/" + System.IO.Path.GetFileName(filename))); if (file.Exists)
            {
                Response.ContentType = Path.GetExtension(filename);
                Response.AddHeader("Content-Disposition", "attachment; filename=" + System.IO.Path.GetFileName(file.Name));
                Response.Clear();
                Response.WriteFile(file.FullName);
                Response.End();
                lblMessageInterview.Text = "File Download Completed";
                return true;
            }
            return false;
        }

        /// <summary>
        /// hfFileName is filled by getOneInterview. An empty value or a file missing on disk gives
        /// an info message.
        /// </summary>
        protected void btnDownloadFile_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;

            if (hfFileName.Value != string.Empty)
            {
                filename = hfFileName.Value;
                if (DownloadAttachment(filename))
                {
                    Response.End();
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "File not found in Server.");
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "File not found.");
            }
        }
        #endregion

        #endregion
        #endregion



        #region Auto Complete Textbox Search



        /// <summary>
        /// Postback from the autocomplete; hidden fields carry the chosen number and name. In
        /// text-box mode the number is checked against the ViewState employee table, and an unknown
        /// number is rejected with its saved ID cleared. A valid choice updates the pickers, leaves
        /// add mode and reloads all employee data. GetSetSelectedID is then called with both
        /// pickers.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            empID = hfGetEmpNo.Value.Trim();
            empName = hfEmpName.Value.Trim();

            if (sShowDropdownList == "F")
            {
                if (!string.IsNullOrEmpty(empID))
                {
                    dtTemp = (DataTable)this.ViewState["dtTemp"];

                    DataView dv = new DataView(dtTemp);
                    // Row filter on EMP_NO built from the chosen text; the SRNO of the match
                    // becomes the move-button index.
                    dv.RowFilter = "EMP_NO='" + empID.Trim() + "'";

                    if (dv == null || dv.Count == 0)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, empID + " id not found. Please type correct ID");
                        ViewState["vsEmpNo"] = null;
                        return;
                    }

                    intCurIndex = Extensions.ToInt(dv[0]["SRNO"]);
                    empName = dv[0]["EMP_NAME"].ToString().Trim();

                    ViewState["intCurIndex"] = intCurIndex;
                }
            }

            if (!string.IsNullOrEmpty(empID))
            {
                if (sShowDropdownList == "F")
                {
                    txtEmployeeIDSearch.Text = empID;
                    txtEmployeeSearchName.Text = empName;
                }
                else
                {
                    ddlEmployeeID.SelectedValue = empID;
                    ddlEmployeeName.SelectedValue = empID;
                }

                btnGeneralNew.CommandArgument = "";
                btnInterviewNew.CommandArgument = "";

                btnEnableDisableNoData(true);

                getAllTerminationWithdrawn(empID);
                getEmployeeRecordByEmpNo(empID);
                getAllInterview(empID);
                getEmpPayGroup(empID);

            }
            SetDirtyOff();
            MoveButtonDisableInt();
            MoveButtonDisable();

            base.CloseDB();

            #region AutoComplete Attack Invalid Employee ID
            EMSGlobal.GetSetSelectedID(ddlEmployeeID, txtEmployeeIDSearch, sShowDropdownList);
            #endregion
        }
        #endregion
        #region Move Button
        /// <summary>
        /// Move buttons of the Interview view. In list mode they change the ID list's
        /// SelectedIndex; in text-box mode they step through the ViewState table by index.
        /// Afterwards the interview and termination data are reloaded, and the new employee is
        /// stored in Session["empIDSelected"].
        /// </summary>
        protected void PaginateInt(object sender, CommandEventArgs e)
        {
            #region Dropdownlist

            if (sShowDropdownList != "F")
            {
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;

                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        ddlEmployeeID.SelectedIndex = 0;
                        intCurIndex = 0;
                        break;
                    // "prev" checks only that the list is not empty. The lower bound is kept by
                    // the move-button state, which disables First and Previous at index 0.
                    case "prev":
                        if (intTotalcount > 0)
                        {
                            ddlEmployeeID.SelectedIndex = intCurIndex - 1;
                        }
                        break;
                    case "next":
                        if (intCurIndex < intTotalcount - 1)
                        {
                            ddlEmployeeID.SelectedIndex = intCurIndex + 1;
                        }
                        break;
                    case "last":
                        ddlEmployeeID.SelectedIndex = intTotalcount - 1;
                        intCurIndex = intTotalcount - 1;
                        break;
                }
                empID = ddlEmployeeID.SelectedValue.Trim();
                ddlEmployeeName.SelectedValue = empID;
            }

            #endregion

            #region TextBox

            if (sShowDropdownList == "F")
            {
                intCurIndex = (int)ViewState["intCurIndex"];
                intTotalcount = (int)ViewState["intTotalcount"];
                dtTemp = (DataTable)ViewState["dtTemp"];

                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        intCurIndex = 0;
                        break;
                    case "prev":
                        if (intTotalcount > 0)
                        {
                            intCurIndex -= 1;
                        }
                        break;
                    case "next":
                        if (intCurIndex < intTotalcount - 1)
                        {
                            intCurIndex += 1;
                        }
                        break;
                    case "last":
                        intCurIndex = intTotalcount - 1;
                        break;
                }
                ViewState["intCurIndex"] = intCurIndex;
                // intCurIndex is used as a row position in dtTemp, the table sorted by EMP_NO in
                // empddlDatabinding.
                empID = dtTemp.Rows[intCurIndex]["EMP_NO"].ToString().Trim();
                txtEmployeeIDSearch.Text = empID;
                empName = dtTemp.Rows[intCurIndex]["EMP_NAME"].ToString().Trim();

                if (!string.IsNullOrEmpty(empName))
                {
                    txtEmployeeSearchName.Text = empName;
                }
            }


            #endregion

            base.OpenDB();
            getAllInterview(empID);
            getAllTerminationWithdrawn(empID);
            MoveButtonDisableInt();
            MoveButtonDisable();
            UserAccess();
            base.CloseDB();

            Session["empIDSelected"] = empID;
        }

        /// <summary>
        /// Enables or disables the Interview view's move buttons. Text-box mode takes the index and
        /// count from ViewState and does nothing without them; list mode uses intCurIndex and
        /// intTotalcount as they stand in the fields. Add mode disables all four buttons. Index 0
        /// or -1 disables First and Previous, and the last index disables Next and Last. With 5
        /// employees, index 4 disables Next and Last; with 1 employee all four are disabled.
        /// </summary>
        private void MoveButtonDisableInt()
        {
            if (sShowDropdownList == "F")
            {
                if (ViewState["intCurIndex"] != null)
                {
                    intCurIndex = (int)ViewState["intCurIndex"];
                    intTotalcount = (int)ViewState["intTotalcount"];
                }
                else
                    return;
            }

            if (btnInterviewNew.CommandArgument == "AddNew")
            {
                btnFirstInt.Enabled = false;
                btnFirstInt.CssClass = "moveFirstBw";
                btnPreviousInt.Enabled = false;
                btnPreviousInt.CssClass = "movePreviousBw";
                btnLastInt.Enabled = false;
                btnLastInt.CssClass = "moveLastBw";
                btnNextInt.Enabled = false;
                btnNextInt.CssClass = "moveNextBw";
                return;
            }

            if (intCurIndex == 0 || intCurIndex == -1)
            {
                btnFirstInt.Enabled = false;
                btnFirstInt.CssClass = "moveFirstBw";
                btnPreviousInt.Enabled = false;
                btnPreviousInt.CssClass = "movePreviousBw";
            }
            else
            {
                btnFirstInt.Enabled = true;
                btnFirstInt.CssClass = "moveFirst";
                btnPreviousInt.Enabled = true;
                btnPreviousInt.CssClass = "movePrevious";
            }

            if (intCurIndex == intTotalcount - 1)
            {
                btnLastInt.Enabled = false;
                btnLastInt.CssClass = "moveLastBw";
                btnNextInt.Enabled = false;
                btnNextInt.CssClass = "moveNextBw";
            }
            else
            {
                btnLastInt.Enabled = true;
                btnLastInt.CssClass = "moveLast";
                btnNextInt.Enabled = true;
                btnNextInt.CssClass = "moveNext";
            }
        }

        /// <summary>
        /// Move buttons of the General view, with the same index rules as PaginateInt. After moving
        /// it reloads termination data, employee details and the pay group.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            #region Dropdownlist

            if (sShowDropdownList != "F")
            {
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;

                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        ddlEmployeeID.SelectedIndex = 0;
                        intCurIndex = 0;
                        break;
                    case "prev":
                        if (intTotalcount > 0)
                        {
                            ddlEmployeeID.SelectedIndex = intCurIndex - 1;
                        }
                        break;
                    case "next":
                        if (intCurIndex < intTotalcount - 1)
                        {
                            ddlEmployeeID.SelectedIndex = intCurIndex + 1;
                        }
                        break;
                    case "last":
                        ddlEmployeeID.SelectedIndex = intTotalcount - 1;
                        intCurIndex = intTotalcount - 1;
                        break;
                }
                empID = ddlEmployeeID.SelectedValue.Trim();
                ddlEmployeeName.SelectedValue = empID;
            }

            #endregion

            #region TextBox

            if (sShowDropdownList == "F")
            {
                intCurIndex = (int)ViewState["intCurIndex"];
                intTotalcount = (int)ViewState["intTotalcount"];
                dtTemp = (DataTable)ViewState["dtTemp"];

                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        intCurIndex = 0;
                        break;
                    case "prev":
                        if (intTotalcount > 0)
                        {
                            intCurIndex -= 1;
                        }
                        break;
                    case "next":
                        if (intCurIndex < intTotalcount - 1)
                        {
                            intCurIndex += 1;
                        }
                        break;
                    case "last":
                        intCurIndex = intTotalcount - 1;
                        break;
                }
                ViewState["intCurIndex"] = intCurIndex;
                empID = dtTemp.Rows[intCurIndex]["EMP_NO"].ToString().Trim();
                txtEmployeeIDSearch.Text = empID;
                empName = dtTemp.Rows[intCurIndex]["EMP_NAME"].ToString().Trim();
                if (!string.IsNullOrEmpty(empName))
                {
                    txtEmployeeSearchName.Text = empName;
                }
            }


            #endregion

            base.OpenDB();
            getAllTerminationWithdrawn(empID);
            getEmployeeRecordByEmpNo(empID);
            getEmpPayGroup(empID);
            MoveButtonDisable();
            UserAccess();
            base.CloseDB();

            Session["empIDSelected"] = empID;
        }

        /// <summary>
        /// General-view counterpart of MoveButtonDisableInt. In list mode it first reads the index
        /// and count from the ID list itself.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (sShowDropdownList == "F")
            {
                if (ViewState["intCurIndex"] != null)
                {
                    intCurIndex = (int)ViewState["intCurIndex"];
                    intTotalcount = (int)ViewState["intTotalcount"];
                }
                else
                    return;
            }
            else
            {
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;
            }

            if (btnGeneralNew.CommandArgument == "AddNew")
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

            if (intCurIndex == 0 || intCurIndex == -1)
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

            if (intCurIndex == intTotalcount - 1)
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
        #endregion
        #region General Events
        /// <summary>
        /// Loads the employee typed in the ID box, or the one saved in ViewState when the box is
        /// empty, after checking it against the ViewState table. It then reloads all data and
        /// stores the selection in the session.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            empID = txtEmployeeIDSearch.Text;

            if (string.IsNullOrEmpty(empID))
            {
                if (ViewState["vsEmpNo"] != null)
                {
                    empID = (string)ViewState["vsEmpNo"];
                }
            }

            if (!string.IsNullOrEmpty(empID))
            {
                dtTemp = (DataTable)this.ViewState["dtTemp"];
                DataView dv = new DataView(dtTemp);
                dv.RowFilter = "EMP_NO='" + empID.Trim() + "'";

                if (dv == null || dv.Count == 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, empID + " id not found. Please type correct ID");
                    ViewState["vsEmpNo"] = null;
                    return;
                }

                empName = dv[0]["EMP_NAME"].ToString().Trim();
                intCurIndex = Extensions.ToInt(dv[0]["SRNO"]);
                ViewState["intCurIndex"] = intCurIndex;

                btnGeneralNew.CommandArgument = "";
                btnInterviewNew.CommandArgument = "";

                btnEnableDisableNoData(true);

                getAllTerminationWithdrawn(empID);
                getEmployeeRecordByEmpNo(empID);
                getAllInterview(empID);
                getEmpPayGroup(empID);

                SetDirtyOff();
                MoveButtonDisable();

                Session["empIDSelected"] = empID;
            }

            if (!string.IsNullOrEmpty(empID))
            {
                txtEmployeeIDSearch.Text = empID;
            }
            if (!string.IsNullOrEmpty(empName))
            {
                txtEmployeeSearchName.Text = empName;
            }

            base.CloseDB();
        }

        /// <summary>
        /// Switches between the General view (0) and the Interview view (1), reloading that view's
        /// data and move buttons, then the pay group and rights.
        /// </summary>
        protected void rdoSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;
            base.OpenDB();

            if (rdoSelection.SelectedValue == "0")
            {
                MultiView1.ActiveViewIndex = 0;
                getEmployeeRecordByEmpNo(empID);
                getAllTerminationWithdrawn(empID);
                MoveButtonDisable();
            }
            else if (rdoSelection.SelectedValue == "1")
            {
                MultiView1.ActiveViewIndex = 1;
                getAllInterview(empID);
                MoveButtonDisableInt();
            }

            getEmpPayGroup(empID);
            UserAccess();
            base.CloseDB();
        }

        #endregion
    }
}
