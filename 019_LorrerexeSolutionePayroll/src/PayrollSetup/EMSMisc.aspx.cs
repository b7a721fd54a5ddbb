/*
 * Shows and saves one employee's miscellaneous payroll settings on a web form. Page_Load resolves
 * which employee is current, fills the lookup lists, loads that employee's row into the controls
 * through GetOneEmpMisc, and sets the navigation and access state. Employees are picked in one of
 * two modes, chosen by sShowDropdownList: when it is "F", text boxes are used with a sorted
 * employee table cached in ViewState; otherwise two dropdowns keyed by employee number are used
 * and kept in step. The save handler writes audit entries, then three updates inside one
 * transaction. The session keys empIDSelected, paygroup, totalEmp and empID carry the selection
 * between requests, and each handler brackets its database work with OpenDB and CloseDB.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.PayrollCore.BusinessLogic;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Services;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.InterfaceReport;
using Lorrerex.eSolution.ePayroll.Bank;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSMisc : EPayrollBasePage
    {
        /// <summary>
        /// Employee number of the record on screen. Page_Load recomputes it on every request from
        /// the dropdown or the search box, and the event handlers then overwrite it. Most helpers
        /// read this field rather than a parameter, so it must be set before they are called.
        /// </summary>
        private string empID;
        private string empName;
        private string sPaygroup = string.Empty;
        private string XQuery;
        private string UQuery;
        private string userID;
        private string sCycle;
        private string sPeriod;
        /// <summary>
        /// "F" selects text-box mode. Any other value, including this empty default, selects
        /// dropdown mode.
        /// </summary>
        private string sShowDropdownList = "";
        private string epayrollUserID = "";
        /// <summary>
        /// A new instance is created for each audit batch and cleared after Generate, so no entries
        /// carry over from one batch to the next.
        /// </summary>
        private AUDIT auditmain;
        /// <summary>
        /// Span of the login year, built in Page_Load, used to filter active employees and passed
        /// to the client through hidden fields.
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;

        private DataTable dtUserAccess;
        private EmployeeAdapter adtEmp = new EmployeeAdapter();
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        private string sYear;
        private int year;

        /// <summary>
        /// Text-box mode only: active employees sorted by EMP_NO. It is only filled during the
        /// first load or read back from ViewState["dtTemp"] by the handlers, so on a plain postback
        /// it is null inside Page_Load.
        /// </summary>
        private DataTable dtTemp;
        /// <summary>
        /// In text-box mode this comes from the SRNO column and is stored in
        /// ViewState["intCurIndex"]; Paginate uses it as a row position in dtTemp. In dropdown mode
        /// it is the dropdown's SelectedIndex.
        /// </summary>
        private int intCurIndex;
        private int intTotalcount;
        private string sMonth;

        protected void Page_Load(object sender, EventArgs e)
        {
            // must put it in every page, except main page
            System.Web.UI.HtmlControls.HtmlAnchor tn004010 = (System.Web.UI.HtmlControls.HtmlAnchor)Page.Master.FindControl("node_1005010_200017");
            // Highlights this page's entry in the master page menu. Node 200017 is the same node
            // that UserAccess checks.
            tn004010.Attributes.Add("class", "pressed");

            // Without both tokens the user is sent to the timeout page. Response.Redirect(string)
            // ends the response, so the code below does not run in that case.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }

            Lorrerex.WebUtil.LoginToken loginToken = Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
            EPayrollToken ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            // First request only. The connection opened here stays open through the rest of the
            // first-load work and is closed near the end of Page_Load. CheckForDataChanges,
            // BypassPromptIds and PageTitle are base-page settings.
            if (!Page.IsPostBack)
            {
                OpenDB();
                CheckForDataChanges = true;
                BypassPromptIds = new string[] { "btnNew", "btnSave", "btnDelete", "btnCancel" };
                PageTitle = "EMS Employment BasePage Features";
            }

            if (loginToken != null)
            {
                userID = loginToken.EmpNo;
                sCycle = loginToken.Cycle;
                sPeriod = loginToken.Period;
                sYear = loginToken.Year;
                sMonth = loginToken.Month; 
                // The strings are in day/month/year order, so parsing them relies on the current
                // culture reading that order. For login year Y they give the first and last day of
                // Y.
                FromDate = System.Convert.ToDateTime("01/01/" + sYear);
                ToDate = System.Convert.ToDateTime("31/12/" + sYear);
                year = ConvertUtil.ConvertObjToInt(loginToken.Year);
            }

            // The payroll token supplies the employee filter and the display mode. The audit user
            // id falls back to the login employee number when the token's user id is empty.
            if (ePayrollToken != null)
            {
                XQuery = ePayrollToken.XQuery;
                sShowDropdownList = ePayrollToken.ShowDropdownList;
                hfIsShowDropdown.Value = sShowDropdownList;
                epayrollUserID = ePayrollToken.SUserId;
                if (string.IsNullOrEmpty(epayrollUserID))
                {
                    epayrollUserID = userID;
                }
            }

            if (!Page.IsPostBack)
            {
                // UQuery is only built on first load. On postbacks it stays null, and that null is
                // what hfUQuery receives further down.
                UQuery = adtEmsGlobal.EmsGlobalQuery();

                empddlDatabinding();
                // With no employees to choose from, the remembered selection is dropped so that a
                // later request does not try to select a missing value.
                if (ddlEmployeeID.Items.Count == 0)
                {
                    Session["empIDSelected"] = null;
                }
            }

            // In dropdown mode both lists use the employee number as their value, so the name
            // list's value serves as the ID. In text-box mode the typed ID is used as it stands.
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

            // Lookup lists are filled before the record is loaded, because GetOneEmpMisc only
            // selects values that already exist in each list.
            if (!Page.IsPostBack)
            {
                MiscDataBind();

                // An employee remembered from an earlier page visit takes precedence over the
                // default first entry.
                if (Session["empIDSelected"] != null)
                {
                    empID = (string)Session["empIDSelected"];
                    ddlEmployeeID.SelectedValue = empID;
                    ddlEmployeeName.SelectedValue = empID;
                }

                if (empID == null || empID == string.Empty)
                {
                    // Reached when no employee could be resolved, so the message starts with an
                    // empty ID.
                    MsgBoxPayroll(Page, MessageIcon.Warning, empID + " id not found. Please type correct ID", false);
                }
                else
                {
                    GetOneEmpMisc(empID);
                }

                //Audit Trail
                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                // A VIEW entry is written to the audit trail on every first load of the page.
                auditmain.Generate ("EMPMISC", "EMS-MISC SETUP", "", "", userID, System.DateTime.Now, empID, "VIEW", "EMS-MISC SETUP", "", sPeriod, sCycle);
            }
            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Enabled = true;
                txtEmployeeSearchName.Enabled = true;
            }

            // These hidden fields hand the filters and the year range to the client-side search.
            // Dates use the MM-dd-yyyy format.
            hfXQUERY.Value = XQuery;
            hfUQuery.Value = UQuery;
            hfStartDate.Value = FromDate.ToString("MM-dd-yyyy");
            hfEndDate.Value = ToDate.ToString("MM-dd-yyyy");
            hfLoginYear.Value = sYear;

            if (!Page.IsPostBack)
            {
                MoveButtonDisable();
            }

            // The pay group is looked up only when the session has none cached. getEmpPayGroup
            // stores its result in the session, and the handlers call it directly to refresh the
            // value when the employee changes.
            if (Session["paygroup"] != null)
            {
                sPaygroup = Session["paygroup"].ToString();
                lblEmpPayGroup.Text = sPaygroup;
            }
            else
            {
                getEmpPayGroup(empID);
            }
            // The total is shown read-only in the browser. GetOneEmpMisc fills it from the stored
            // row.
            txtTotal.Attributes.Add("readonly", "readonly");

            // In text-box mode the count is the dtTemp row count, and 0 when dtTemp was not loaded
            // in this request. In dropdown mode it is the item count stored as a string.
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

            // Remembers the current employee for the next request. Text-box mode prefers the typed
            // ID, then the ID kept in ViewState by GetOneEmpMisc, then the hidden dropdown.
            if (sShowDropdownList != "F")
            {
                Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
            }
            else if (!string.IsNullOrEmpty(txtEmployeeIDSearch.Text))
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

            // Button visibility is reapplied on every request. SetDirtyOff clears the client-side
            // unsaved-changes flag after each round trip.
            UserAccess();
            SetDirtyOff();

            // set background color of employee list
            if (!Page.IsPostBack)
            {
                // Colours the employee lists for the current employee. CloseDB also runs on
                // success, ending the connection opened at the top of the first load.
                if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID, ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    CloseDB();
                }

                CloseDB();
            }

            lblMessage.Text = "";
            lblMessageError.Text = "";
            // The two panels are hidden for one country setting. The crop ID panel is hidden in
            // every case, although its text box is still read and saved.
            if (EPayrollSession.Country == "INDONESIA")
            {
                pnlVFSDF.Visible = false;
                pnlOtherClass.Visible = false;
            }
            pnlCropId.Visible = false;
        }

        // this function is called from ClientSearch by using AJAX request
        // this function is used in TextBox and DropDownList
        [WebMethod(EnableSession = true)]
        [ScriptMethod]
        public static string GetEmployeeSearchID(string xQuery, string uQuery, string startdate, string enddate, string loginyear)
        {
            // the employee filters are taken from the server-side session, not from the request
            EPayrollToken ePayrollToken = null;
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                ePayrollToken = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
            }
            // The xQuery and uQuery arguments from the caller are not read. The filter comes from
            // the session token, which is null when there is none, and the global query is rebuilt
            // on the server. Only the date and year arguments are passed through unchanged.
            string sessionXQuery = ePayrollToken != null ? ePayrollToken.XQuery : null;
            string globalUQuery = new EMSGlobal().EmsGlobalQuery();
            return EMSGlobal.GetEmployeeSearchID(sessionXQuery, globalUQuery, startdate, enddate, loginyear);
        }

        // restrict user cannot modify his own record
        protected bool RestrictedUser()
        {
            // Refuses changes when the user is flagged as restricted and the profile employee
            // number matches the current employee. The comparison ignores case and surrounding
            // spaces. Callers stop on false.
            if (EPayrollSession.sIsResUser == "Y" && EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.", false);
                return false;
            }
            return true;
        }

        private void AuditTrailUpdateEmpMisc()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            // Queues one change: the table, the column, the key column with empID, and the new
            // value taken from the form.
            auditmain.Add("EMPMISC", "NO_SDF", "STRING", "EMP_NO", empID, "STRING", ddlExcudeSDFFundContribute.SelectedValue);

            auditmain.Generate(epayrollUserID, System.DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        private void AuditTrailUpdateEmployment()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            // An empty date is recorded as an empty string. Otherwise the text is parsed and
            // rewritten with DateTime.ToString() in the current culture.
            if (dtpUnionJoinDate.Text == string.Empty)
            {
                auditmain.Add("EMPLOYMT", "UNION_JOIN", "STRING", "EMP_NO", empID, "STRING", "");
            }
            else
            {
                auditmain.Add("EMPLOYMT", "UNION_JOIN", "STRING", "EMP_NO", empID, "STRING", System.Convert.ToDateTime(dtpUnionJoinDate.Text).ToString());
            }
            if (dtpUnionLeftDate.Text == string.Empty)
            {
                auditmain.Add("EMPLOYMT", "UNION_LEFT", "STRING", "EMP_NO", empID, "STRING", "");
            }
            else
            {
                auditmain.Add("EMPLOYMT", "UNION_LEFT", "STRING", "EMP_NO", empID, "STRING", System.Convert.ToDateTime(dtpUnionLeftDate.Text).ToString());
            }
            auditmain.Generate(epayrollUserID, System.DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        private void AuditTrailUpdateEmployee()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);

            // The columns here mirror the keys that btnEmpMisc_Click puts in oValues, so the audit
            // covers the same fields as the update.
            auditmain.Add("EMPLOYEE", "VOLNTRY_DESC", "STRING", "EMP_NO", empID, "STRING", txtVoluntaryFund.Text);
            auditmain.Add("EMPLOYEE", "ER_VOLNTRY_FUND", "STRING", "EMP_NO", empID, "STRING", txtEmployer.Text);
            auditmain.Add("EMPLOYEE", "EE_VOLNTRY_FUND", "STRING", "EMP_NO", empID, "STRING", txtEmployee.Text);
            auditmain.Add("EMPLOYEE", "CATEGORY", "STRING", "EMP_NO", empID, "STRING", ddlActualCPFLevy.SelectedValue);
            auditmain.Add("EMPLOYEE", "NK_NO", "STRING", "EMP_NO", empID, "STRING", ddlUnionWorker.SelectedValue);
            auditmain.Add("EMPLOYEE", "FUND_CLASS", "STRING", "EMP_NO", empID, "STRING", ddlMediSaveScheme.SelectedValue);
            auditmain.Add("EMPLOYEE", "IS_SOCSO_OLD", "STRING", "EMP_NO", empID, "STRING", ddlCPFIndicator.SelectedValue);
            auditmain.Add("EMPLOYEE", "SERVICE_CODE", "STRING", "EMP_NO", empID, "STRING", ddlAllowCode.SelectedValue);
            auditmain.Add("EMPLOYEE", "SVS_PERIOD", "STRING", "EMP_NO", empID, "STRING", ddlPeriod.SelectedValue);
            auditmain.Add("EMPLOYEE", "SVS_PERCENT", "STRING", "EMP_NO", empID, "STRING", txtFirstHalfPercent.Text);
            auditmain.Add("EMPLOYEE", "CVP_SCHEME", "STRING", "EMP_NO", empID, "STRING", ddlCVPScheme.SelectedValue);
            auditmain.Add("EMPLOYEE", "CORPID", "STRING", "EMP_NO", empID, "STRING", txtCropID.Text);

            double servicePoint = 0;
            double amtPoint = 0;
            double totalAmt = 0;
            Double.TryParse(txtServicePoint.Value, out servicePoint);
            Double.TryParse(txtAmtPoint.Value, out servicePoint);
            // The three numeric fields are audited only when the total parses, which is the same
            // condition the save uses before writing them.
            if (Double.TryParse(txtTotal.Value, out totalAmt) == true)
            {
                auditmain.Add("EMPLOYEE", "SERVICE_POINT", "DOUBLE", "EMP_NO", empID, "STRING", txtServicePoint.Value);
                auditmain.Add("EMPLOYEE", "POINT_AMT", "DOUBLE", "EMP_NO", empID, "STRING", txtAmtPoint.Value);
                auditmain.Add("EMPLOYEE", "TOTAL_SERVAMT", "DOUBLE", "EMP_NO", empID, "STRING", txtTotal.Value);
            }

            // The effective date is recorded as an empty string when blank, and otherwise in
            // DateTime.ToString() format.
            if (dtpEffectiveDate.Text != string.Empty)
            {
                auditmain.Add("EMPLOYEE", "INC_DATE", "STRING", "EMP_NO", empID, "STRING", System.Convert.ToDateTime(dtpEffectiveDate.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPLOYEE", "INC_DATE", "STRING", "EMP_NO", empID, "STRING", "");
            }

            auditmain.Generate(epayrollUserID, System.DateTime.Now, empID, sPeriod, sCycle, "", 2);
            auditmain = null;
        }

        private void UserAccess()
        {
            // The token's access table is filtered to this page's node. When no row matches, the
            // buttons keep their markup visibility.
            if (((EPayrollToken)Session["EPayrollToken"]) != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvUserAccess = new DataView(dtUserAccess);
                dvUserAccess.RowFilter = "NODE_ID = '200017'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    // Edit allowed with add set to "F" shows the save and cancel buttons. Edit
                    // allowed with any other add value leaves them as they are. Edit not allowed
                    // hides both.
                    if (dvUserAccess[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnEmpMisc.Visible = true;
                            btnCancel.Visible = true;
                        }
                    }
                    else
                    {
                        btnEmpMisc.Visible = false;
                        btnCancel.Visible = false;
                    }
                }
            }
        }

        private void getEmpPayGroup(string empid)
        {
            // The lists are recoloured first. A failure shows the connection's error but does not
            // stop the pay-group lookup.
            if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID, ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
            }

            // On failure the label and the session cache keep their old values and the connection
            // is closed. On success the pay group is cached in Session["paygroup"] for later
            // loads.
            if (!adtEmp.getEmployeePayGroup(ref DbConn, empID, ref sPaygroup))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
                return;
            }
            lblEmpPayGroup.Text = sPaygroup;
            Session["paygroup"] = sPaygroup;
        }

        private void MiscDataBind()
        {
            // Both lists are restricted to rows for the login year.
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlActualCPFLevy, "FW_LEVY", "CLASS", "DESCRIPTION", "YEAR", year.ToString(), true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlAllowCode, "ALLOWNCE", "ALLOW_CODE", "DESC", "YEAR", year.ToString(), true);
            // A blank first item goes into each list so that an empty stored value in
            // GetOneEmpMisc matches an entry and the list shows blank.
            ddlActualCPFLevy.Items.Insert(0, new ListItem("", ""));
            ddlAllowCode.Items.Insert(0, new ListItem("", ""));
            ddlCPFIndicator.Items.Insert(0, new ListItem("", ""));
            ddlExcudeSDFFundContribute.Items.Insert(0, new ListItem("", ""));
            ddlMediSaveScheme.Items.Insert(0, new ListItem("", ""));
            ddlPeriod.Items.Insert(0, new ListItem("", ""));
            ddlUnionWorker.Items.Insert(0, new ListItem("", ""));
            ddlCVPScheme.Items.Insert(0, new ListItem("", ""));
        }

        private void empddlDatabinding()
        {
            // Text-box mode hides the dropdowns and loads active employees into a table named
            // "dtTemp" in the connection's dataset.
            if (sShowDropdownList == "F")
            {
                ddlEmployeeID.Visible = false;
                ddlEmployeeName.Visible = false;

                Lorrerex.WebUtil.WebControl wc = new Lorrerex.WebUtil.WebControl();
                wc.GetActiveEmployee("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, FromDate, ToDate, true, sYear);
                if (DbConn != null && DbConn.dbDataSet.Tables["dtTemp"] != null)
                {
                    dtTemp = DbConn.dbDataSet.Tables["dtTemp"];
                    DataView dv = new DataView(dtTemp);
                    dv.Sort = "EMP_NO";
                    // DataView.ToTable copies the rows in EMP_NO order, so row positions in dtTemp
                    // follow the sorted order.
                    dtTemp = dv.ToTable();
                }

                if (dtTemp.Rows.Count > 0)
                {
                    // A previously selected employee is kept. Otherwise the first employee in
                    // sorted order is used.
                    if (Session["empIDSelected"] != null)
                    {
                        empID = (string)Session["empIDSelected"];
                    }
                    else
                    {
                        empID = dtTemp.Rows[0]["EMP_NO"].ToString().Trim();
                    }

                    // The hidden dropdowns receive only the current ID, so later code that reads
                    // ddlEmployeeID.SelectedValue still gets a value in this mode.
                    ddlEmployeeID.Items.Add(empID);
                    ddlEmployeeName.Items.Add(empID);

                    txtEmployeeIDSearch.Text = empID;

                    // The table is cached in ViewState so that Paginate, btnHidden_Click and
                    // btnEmploeeLoadData_Click can look up employees without another query.
                    ViewState["dtTemp"] = dtTemp;

                    DataView dv2 = new DataView(dtTemp);
                    dv2.RowFilter = "EMP_NO='" + empID.Trim() + "'";
                    // When the chosen ID is not in the table, the method returns before the index
                    // and count are stored. MoveButtonDisable then returns early and leaves the
                    // buttons as they are.
                    if (dv2 == null || dv2.Count == 0)
                    {
                        return;
                    }
                    intCurIndex = dv2[0]["SRNO"].ToInt();
                    empName = dv2[0]["EMP_NAME"].ToString().Trim();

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

                // The ID list uses the employee number for both text and value. The name list
                // shows names but uses employee numbers as values.
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlEmployeeID, FromDate, ToDate, true, sYear);
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, ddlEmployeeName, FromDate, ToDate, false, sYear);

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

                // Session["empID"] is kept only when it matches an item in the ID list. Otherwise
                // it is replaced with the current selection. ListItem.ToString returns the item
                // text, which here is the employee number.
                if (Session["empID"] != null)
                {
                    bool isSessionMatched = false;
                    for (int i = 0; i < ddlEmployeeID.Items.Count; i++)
                    {
                        if (ddlEmployeeID.Items[i].ToString().Trim() == Session["empID"].ToString().Trim())
                        {
                            isSessionMatched = true;
                            break;
                        }
                    }

                    if (isSessionMatched == false)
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

        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The name list is synced to the chosen ID before the record and pay group are
            // reloaded.
            OpenDB();
            empID = ddlEmployeeID.SelectedValue;
            ddlEmployeeName.SelectedValue = empID;
            OpenDB();
            GetOneEmpMisc(empID);
            getEmpPayGroup(empID);
            CloseDB();
            UserAccess();
        }

        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The name list's value is the employee number, so it selects the same entry in the ID
            // list.
            empName = ddlEmployeeName.SelectedValue;
            ddlEmployeeID.SelectedValue = empName;
            empID = empName;
            OpenDB();
            GetOneEmpMisc(empID);
            getEmpPayGroup(empID);
            CloseDB();
            UserAccess();
        }

        private void GetOneEmpMisc(string empno)
        {
            // Loads one row of miscellaneous data for the employee. A null row leaves every
            // control showing its previous values.
            DataRow dr = adtEmp.GetOneMiscData(ref DbConn, false, "sTblName", empno);
            if (dr == null)
            {
                lblMessageError.Text = "Record not found.";
                return;
            }

            txtVoluntaryFund.Text = dr["VOLNTRY_DESC"].ToString().Trim();
            txtEmployer.Text = dr["ER_VOLNTRY_FUND"].ToString().Trim();
            txtEmployee.Text = dr["EE_VOLNTRY_FUND"].ToString().Trim();
            string sCategory = dr["CATEGORY"].ToString().Trim();
            // Each dropdown is set only when the stored code exists in its list. An unknown code
            // leaves the earlier selection in place.
            if (ddlActualCPFLevy.Items.FindByValue(sCategory) != null)
            {
                ddlActualCPFLevy.SelectedValue = sCategory;
            }
            string sNoSDF = dr["NO_SDF"].ToString().Trim();
            if (ddlExcudeSDFFundContribute.Items.FindByValue(sNoSDF) != null)
            {
                ddlExcudeSDFFundContribute.SelectedValue = sNoSDF;
            }
            string sNKNO = dr["NK_NO"].ToString().Trim();
            if (ddlUnionWorker.Items.FindByValue(sNKNO) != null)
            {
                ddlUnionWorker.SelectedValue = sNKNO;
            }
            string sFund = dr["FUND_CLASS"].ToString().Trim();
            if (ddlMediSaveScheme.Items.FindByValue(sFund) != null)
            {
                ddlMediSaveScheme.SelectedValue = sFund;
            }
            string sSocso = dr["IS_SOCSO_OLD"].ToString().Trim();
            if (ddlCPFIndicator.Items.FindByValue(sSocso) != null)
            {
                ddlCPFIndicator.SelectedValue = sSocso;
            }

            // A null column turns into an empty string and clears the box. ToShortDateString
            // follows the current culture, and text equal to "01/01/1900" is treated as no date
            // and cleared.
            string sUnion_Join = dr["UNION_JOIN"].ToString();
            if (string.IsNullOrEmpty(sUnion_Join))
            {
                dtpUnionJoinDate.Text = string.Empty;
            }
            else
            {
                dtpUnionJoinDate.Text = ConvertUtil.ConvertObjToDateTime(sUnion_Join).ToShortDateString();
                if (dtpUnionJoinDate.Text == "01/01/1900") dtpUnionJoinDate.Text = string.Empty;
            }
            string sUnion_Left = dr["UNION_LEFT"].ToString();
            if (string.IsNullOrEmpty(sUnion_Left))
            {
                dtpUnionLeftDate.Text = string.Empty;
            }
            else
            {
                dtpUnionLeftDate.Text = ConvertUtil.ConvertObjToDateTime(sUnion_Left).ToShortDateString();
                if (dtpUnionLeftDate.Text == "01/01/1900") dtpUnionLeftDate.Text = string.Empty;
            }

            string sIncDate = dr["INC_DATE"].ToString();
            if (string.IsNullOrEmpty(sIncDate))
            {
                dtpEffectiveDate.Text = string.Empty;
            }
            else
            {
                dtpEffectiveDate.Text = ConvertUtil.ConvertObjToDateTime(sIncDate).ToShortDateString();
                if (dtpEffectiveDate.Text == "01/01/1900") dtpEffectiveDate.Text = string.Empty;
            }

            double dblServicePoint = 0.0;
            double dblPointAmt = 0.0;
            double dblTotalServAmt = 0.0;
            // If any one of the three numbers fails to parse, all three are reset to 0 rather than
            // keeping partial values.
            try
            {
                if (!string.IsNullOrEmpty(dr["SERVICE_POINT"].ToString()))
                {
                    dblServicePoint = System.Convert.ToDouble(dr["SERVICE_POINT"].ToString().Trim());
                }
                if (!string.IsNullOrEmpty(dr["POINT_AMT"].ToString()))
                {
                    dblPointAmt = System.Convert.ToDouble(dr["POINT_AMT"].ToString().Trim());
                }
                if (!string.IsNullOrEmpty(dr["TOTAL_SERVAMT"].ToString()))
                {
                    dblTotalServAmt = System.Convert.ToDouble(dr["TOTAL_SERVAMT"].ToString().Trim());
                }
            }
            catch
            {
                dblServicePoint = 0.0;
                dblPointAmt = 0.0;
                dblTotalServAmt = 0.0;
            }
            // The "n2" format adds group separators and two decimals, so 1234.5 shows as
            // "1,234.50" under a culture that uses commas for grouping. The default
            // Double.TryParse in the save handler accepts those separators.
            txtServicePoint.Value = String.Format("{0:n2}", dblServicePoint);
            txtAmtPoint.Value = String.Format("{0:n2}", dblPointAmt);
            txtTotal.Value = String.Format("{0:n2}", dblTotalServAmt);
            txtFirstHalfPercent.Text = dr["SVS_PERCENT"].ToString().Trim();

            string sAllowCode = dr["SERVICE_CODE"].ToString().Trim();
            if (ddlAllowCode.Items.FindByValue(sAllowCode) != null)
            {
                ddlAllowCode.SelectedValue = sAllowCode;
            }
            // This local sPeriod hides the field of the same name. The audit methods still use the
            // field, which holds the login period.
            string sPeriod = dr["SVS_PERIOD"].ToString().Trim();
            if (ddlPeriod.Items.FindByValue(sPeriod) != null)
            {
                ddlPeriod.SelectedValue = sPeriod;
            }

            txtCropID.Text = dr["CORPID"].ToString().Trim();
            string sCvpScheme = dr["CVP_SCHEME"].ToString().Trim();
            if (ddlCVPScheme.Items.FindByValue(sCvpScheme) != null)
            {
                ddlCVPScheme.SelectedValue = sCvpScheme;
            }

            // Text-box mode remembers the loaded employee in ViewState so that Cancel and Load can
            // recover it when the search box is empty.
            if (sShowDropdownList == "F")
            {
                ViewState["vsEmpNo"] = empID;
                ViewState["vsEmpName"] = empName;
            }
        }

        protected void btnEmpMisc_Click(object sender, EventArgs e)
        {
            // Order matters here: the restriction check, then required fields in text-box mode,
            // then building the values, then the database writes.
            if (!RestrictedUser())
            {
                return;
            }
            if (sShowDropdownList == "F")
            {
                if (txtEmployeeIDSearch.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Employee ID cannot be blank.", false);
                    return;
                }
                else if (txtEmployeeSearchName.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Employee Name cannot be blank.", false);
                    return;
                }
            }
            try
            {
                // oValues holds the columns audited under EMPLOYEE, pValuesMisc holds the EMPMISC
                // column, and pValues2 holds the EMPLOYMT dates. All three updates share the
                // pWhere key.
                Dictionary<string, object> oValues = new Dictionary<string, object>();
                oValues.Add("VOLNTRY_DESC", txtVoluntaryFund.Text);
                oValues.Add("ER_VOLNTRY_FUND", txtEmployer.Text);
                oValues.Add("EE_VOLNTRY_FUND", txtEmployee.Text);
                oValues.Add("CATEGORY", ddlActualCPFLevy.SelectedValue);
                oValues.Add("NK_NO", ddlUnionWorker.SelectedValue);
                oValues.Add("FUND_CLASS", ddlMediSaveScheme.SelectedValue);
                oValues.Add("IS_SOCSO_OLD", ddlCPFIndicator.SelectedValue);
                oValues.Add("SERVICE_CODE", ddlAllowCode.SelectedValue);
                oValues.Add("SVS_PERIOD", ddlPeriod.SelectedValue);
                oValues.Add("SVS_PERCENT", txtFirstHalfPercent.Text);
                oValues.Add("CVP_SCHEME", ddlCVPScheme.SelectedValue);
                oValues.Add("CORPID", txtCropID.Text);

                double servicePoint = 0;
                double amtPoint = 0;
                double totalAmt = 0;
                Double.TryParse(txtServicePoint.Value, out servicePoint);
                Double.TryParse(txtAmtPoint.Value, out amtPoint);
                // When the total does not parse, none of the three numeric columns is written. For
                // example, a total of "abc" leaves the stored service point, point amount and
                // total unchanged.
                if (Double.TryParse(txtTotal.Value, out totalAmt) == true)
                {

                    oValues.Add("SERVICE_POINT", servicePoint);
                    oValues.Add("POINT_AMT", amtPoint);
                    oValues.Add("TOTAL_SERVAMT", totalAmt);
                }

                // A blank date is written as DBNull, so the column is cleared rather than left as
                // it was.
                if (dtpEffectiveDate.Text == string.Empty)
                {
                    oValues.Add("INC_DATE", DBNull.Value);
                }
                else
                {
                    oValues.Add("INC_DATE", ConvertUtil.ConvertObjToDateTime(dtpEffectiveDate.Text));
                }

                Dictionary<string, object> pValuesMisc = new Dictionary<string, object>();
                pValuesMisc.Add("NO_SDF", ddlExcudeSDFFundContribute.SelectedValue);

                Dictionary<string, object> pValues2 = new Dictionary<string, object>();
                if (dtpUnionJoinDate.Text == string.Empty)
                {
                    pValues2.Add("UNION_JOIN", DBNull.Value);
                }
                else
                {
                    pValues2.Add("UNION_JOIN", ConvertUtil.ConvertObjToDateTime(dtpUnionJoinDate.Text));
                }

                if (dtpUnionLeftDate.Text == string.Empty)
                {
                    pValues2.Add("UNION_LEFT", DBNull.Value);
                }
                else
                {
                    pValues2.Add("UNION_LEFT", ConvertUtil.ConvertObjToDateTime(dtpUnionLeftDate.Text));
                }

                Dictionary<string, object> pWhere = new Dictionary<string, object>();
                pWhere.Add("EMP_NO", empID);

                OpenDB();
                // The audit entries are generated before TransBegin is called.
                AuditTrailUpdateEmployee();
                AuditTrailUpdateEmpMisc();
                AuditTrailUpdateEmployment();
                DbConn.TransBegin();
                // Each update rolls back on failure and stops, so no later update runs. Only when
                // all three succeed is the transaction committed.
                if (!adtEmp.UpdateEmpProfile(ref DbConn, true, oValues, pWhere))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
                if (!adtEmp.UpdateEmpMisc(ref DbConn, true, pValuesMisc, pWhere))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
                if (!adtEmp.UpdateEmployment(ref DbConn, true, pValues2, pWhere))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }

                DbConn.TransCommit();

                // Reloading from the database shows the stored values, including the numbers
                // reformatted to two decimals.
                GetOneEmpMisc(empID);

                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);

                CloseDB();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            UserAccess();
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // In text-box mode with no typed ID, the last loaded employee is taken from ViewState.
            // If nothing was loaded, a warning is shown and the method stops.
            if (sShowDropdownList == "F" && string.IsNullOrEmpty(empID))
            {
                if (ViewState["vsEmpNo"] != null)
                {
                    empID = (string)ViewState["vsEmpNo"];
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Employee ID not found.", false);
                    return;
                }
                if (ViewState["vsEmpName"] != null)
                {
                    empName = ViewState["vsEmpName"].ToString();
                }

                txtEmployeeIDSearch.Text = empID;
                txtEmployeeSearchName.Text = empName;
            }
            // Reloading the stored row discards any unsaved edits in the form.
            OpenDB();
            GetOneEmpMisc(empID);
            CloseDB();
            UserAccess();
        }

        public void SetDirtyOff()
        {
            string scriptStartup = "";
            // Sets the hidden BP_bIsDirty field to 'false' and the isClean script variable.
            // Registering through ScriptManager makes the script run after partial postbacks as
            // well as full ones.
            scriptStartup = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            scriptStartup += "dty.value='false';isClean=false;\r\n";
            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", scriptStartup, true);
        }

        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();
            // Dropdown mode moves the selection in the ID list. "next" stops at the last item, and
            // "first" and "last" jump directly. With 5 items at index 3, "next" gives 4; at 4 it
            // stays at 4.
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
                // The name list follows the ID list so that both show the same employee.
                empID = ddlEmployeeID.SelectedValue.Trim();
                ddlEmployeeName.SelectedValue = empID;
            }
            if (sShowDropdownList == "F")
            {
                // Text-box mode works on the index and the table cached in ViewState, saves the
                // new index back, and reads the ID and name from that row of dtTemp.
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
                            intCurIndex--;
                        }
                        break;
                    case "next":
                        if (intCurIndex < intTotalcount - 1)
                        {
                            intCurIndex++;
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

            // Every navigation refreshes the pay group, the record, the button state and the
            // access check, then remembers the employee for the next request.
            getEmpPayGroup(empID);
            GetOneEmpMisc(empID);
            MoveButtonDisable();
            UserAccess();
            CloseDB();
            Session["empIDSelected"] = empID;
        }

        private void MoveButtonDisable()
        {
            // Recolours the employee lists before the button state is worked out.
            if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID, ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
            }

            if (sShowDropdownList == "F")
            {
                // Without a stored index, because the table was never loaded or the ID was not
                // found, the buttons are left unchanged.
                if (ViewState["intCurIndex"] == null)
                {
                    return;
                }

                intCurIndex = (int)ViewState["intCurIndex"];
                intTotalcount = (int)ViewState["intTotalcount"];
            }
            else
            {
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;
            }
            // At index 0 First and Previous are disabled and given the "Bw" style. At the last
            // index Next and Last are. With a single employee, index 0 is both the first and last
            // index, so all four are disabled.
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

        protected void btnHidden_Click(object sender, EventArgs e)
        {
            // Filled by the client-side search before it triggers this button's postback.
            empID = hfGetEmpNo.Value.Trim();
            empName = hfEmpName.Value.Trim();

            if (sShowDropdownList == "F")
            {
                // In text-box mode the ID must exist in the cached table. An unknown ID shows a
                // warning, clears the remembered employee and stops.
                if (!string.IsNullOrEmpty(empID))
                {
                    dtTemp = (DataTable)ViewState["dtTemp"];
                    DataView dv = new DataView(dtTemp);
                    dv.RowFilter = "EMP_NO='" + empID.Trim() + "'";
                    if (dv == null || dv.Count == 0)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, empID + " id not found. Please type correct ID", false);
                        ViewState["vsEmpNo"] = null;
                        return;
                    }
                    intCurIndex = dv[0]["SRNO"].ToInt();
                    empName = dv[0]["EMP_NAME"].ToString().Trim();

                    ViewState["intCurIndex"] = intCurIndex;
                }
            }
            // The chosen employee is shown in whichever controls the current mode uses, then its
            // record and pay group are loaded.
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

                OpenDB();
                GetOneEmpMisc(empID);
                getEmpPayGroup(empID);
            }
            // Runs after loading whether or not an ID was supplied, followed by the dirty-flag
            // reset and the navigation state.
            EMSGlobal.GetSetSelectedID(ddlEmployeeID, txtEmployeeIDSearch, sShowDropdownList);
            SetDirtyOff();
            MoveButtonDisable();
            CloseDB();
        }

        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            // A blank search box falls back to the last loaded employee from ViewState.
            empID = txtEmployeeIDSearch.Text;
            if (string.IsNullOrEmpty(empID) && ViewState["vsEmpNo"] != null)
            {
                empID = (string)ViewState["vsEmpNo"];
            }
            if (!string.IsNullOrEmpty(empID))
            {
                // The ID is checked against the cached table. A miss warns, clears the remembered
                // employee and stops.
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView dv = new DataView(dtTemp);
                dv.RowFilter = "EMP_NO='" + empID.Trim() + "'";
                if (dv == null || dv.Count == 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, empID + " id not found.   Please type correct ID", false);
                    ViewState["vsEmpNo"] = null;
                    return;
                }
                empName = dv[0]["EMP_NAME"].ToString().Trim();
                intCurIndex = dv[0]["SRNO"].ToInt();

                ViewState["intCurIndex"] = intCurIndex;

                // Loads the record, resets the dirty flag, updates the navigation buttons and
                // remembers the employee for the next request.
                OpenDB();
                GetOneEmpMisc(empID);
                SetDirtyOff();

                MoveButtonDisable();
                CloseDB();
                Session["empIDSelected"] = empID;
            }
            // Writes the resolved ID and name back into the search boxes, so an ID recovered from
            // ViewState is shown to the user.
            if (!string.IsNullOrEmpty(empID))
            {
                txtEmployeeIDSearch.Text = empID;
            }
            if (!string.IsNullOrEmpty(empName))
            {
                txtEmployeeSearchName.Text = empName;
            }
        }
    }
}
