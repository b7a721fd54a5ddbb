/*
 * Code-behind for a Web Forms page that shows and edits one employee's addresses. The type
 * selector picks the record: "1" is the formatted local address ("6", unformatted, when the local
 * radio is "U"), "2" overseas, "3" spouse, and "4" and "5" the two emergency contacts. The
 * employee comes from two linked dropdowns or, when the token flag is "F", from search textboxes
 * backed by a table cached in ViewState. Handlers open DbConn, load the chosen type into the
 * controls, set panels, access and paging buttons, then close it. Saving checks Singapore postal
 * codes, makes sure rows exist, audits, updates the address and the employee profile, and rolls
 * back on failure.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using System.Data;
using System.Web.Services;
using Lorrerex.eSolution.Class;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.PayrollCore.BusinessLogic;
using WebControl = Lorrerex.WebUtil.WebControl;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSAddress : EPayrollBasePage
    {
        #region private parameter and variable
        /// <summary>
        /// Copied from the token's ShowDropdownList on every request. The value "F" swaps the ID
        /// and name dropdowns for the search textboxes, and almost every handler branches on it.
        /// </summary>
        string sShowDropdownList = "";
        /// <summary>
        /// Employee number the current request works on. Page fields start empty on each postback,
        /// so Page_Load rebuilds it from the dropdown or the search box, and handlers may replace
        /// it before any address is loaded or saved.
        /// </summary>
        string empID;
        string empName;
        /// <summary>
        /// Type code, "1" to "6", of the record being handled. Handlers set it before loading or
        /// saving, and each loader reassigns it from the ADDRESSTYPE of the row it reads.
        /// </summary>
        string addType;
        /// <summary>
        /// ADDRESSID values, one per address type, used as the audit key. AuditUpdateAddress
        /// refills them from ViewState keys such as "localaddressid" because as plain fields they
        /// are 0 at the start of every postback.
        /// </summary>
        int localAddress;
        int overseaAddress;
        int spouseAddress;
        int ec1Address;
        int ec2Address;
        int otherAddress;
        /// <summary>
        /// Employee filter text from the EPayrollToken. It is passed with UQuery to every employee
        /// list builder and copied to hfXQUERY for client-side search.
        /// </summary>
        string XQuery;
        /// <summary>
        /// Built by EmsGlobalQuery only on the first request in Page_Load, then passed beside
        /// XQuery to the employee list builders.
        /// </summary>
        string UQuery;
        /// <summary>
        /// User written into every audit entry: the token's SUserId, or the login employee number
        /// when that is empty.
        /// </summary>
        string epayrollUserID;
        /// <summary>
        /// Access rows taken from the token. UserAccess filters them to node 200014 and reads the
        /// ALLOW_EDIT and ALLOW_ADD flags of the first match.
        /// </summary>
        DataTable dtUserAccess;
        string userID;
        string sCycle;
        string sPeriod;
        /// <summary>
        /// Token flag passed unchanged as the last argument of every InsertAddress and
        /// UpdateAddress call.
        /// </summary>
        string IsEaddress = string.Empty;
        /// <summary>
        /// Audit builder in use. It is created on the open connection and transaction, filled with
        /// Add calls, written with Generate, then set to null so the next audit starts empty.
        /// </summary>
        AUDIT auditmain;
        /// <summary>
        /// First and last day of the login year. They bound the active-employee lists and,
        /// formatted as MM-dd-yyyy, go to hidden fields for the client search.
        /// </summary>
        DateTime FromDate;
        DateTime ToDate;
        string sYear;

        string country;
        string scountrydesc;
        /// <summary>
        /// Pay group shown in lblEmpPayGroup. It is cached in Session["paygroup"] after the first
        /// lookup so later requests skip the query.
        /// </summary>
        string sPaygroup;

        /// <summary>
        /// Adapter for every address, profile and login-table read and write. Each call takes
        /// DbConn by ref and returns false on failure, leaving the reason in DbConn.ErrMsg.
        /// </summary>
        EmployeeAdapter adtEmp = new EmployeeAdapter();
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// Employee list for search mode, sorted by EMP_NO and stored in ViewState["dtTemp"].
        /// Postbacks read it back from there to validate typed IDs and to page through employees.
        /// </summary>
        DataTable dtTemp;
        /// <summary>
        /// Position of the current employee: SelectedIndex of the ID list in dropdown mode, or the
        /// SRNO of its dtTemp row in search mode. With intTotalcount it decides which paging
        /// buttons are enabled.
        /// </summary>
        Int32 intCurIndex;
        Int32 intTotalcount;
        /// <summary>
        /// Login month, passed only to SetBgColorEmployeeDatabind.
        /// </summary>
        string sMonth;

        #endregion

        #region Page Load
        /// <summary>
        /// Runs on every request. It checks the session, clears messages, reloads fields from the
        /// tokens and settles empID. On the first request it also binds the lists, logs a VIEW
        /// audit, loads the formatted local address, and sets access and paging state. Handlers run
        /// after this and rely on the fields set here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((System.Web.UI.HtmlControls.HtmlAnchor)this.Master.FindControl("node_1005010_200014")).Attributes.Add("class", "pressed");
            // Both session tokens are required. Response.Redirect with only a URL ends the
            // response, so nothing below runs for an expired session.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }

            // Every message label is cleared on each request, so a success or "No Record Found"
            // text shows only on the request that set it.
            lblMessageResident.Text = "";
            lblMessageOverSea.Text = "";
            lblMessageSpouseAddress.Text = "";
            lblMessageEmerCon1.Text = "";
            lblMessageEmerCon2.Text = "";
            lblErrMsgEc2.Text = string.Empty;
            lblErrMsgEc1.Text = string.Empty;
            lblErrmsgSpouse.Text = string.Empty;
            lblErrMsgResident.Text = string.Empty;
            lblErrOverSea.Text = string.Empty;
            lblErrOtherMessage.Text = string.Empty;

            // Either token may be absent. The blocks below skip the fields that come from a
            // missing token.
            LoginToken logintoken = Session["LoginToken"] as LoginToken;
            EPayrollToken token = Session["EPayrollToken"] as EPayrollToken;

            if (!Page.IsPostBack)
            {
                // Base-page settings applied once: the unsaved-data prompt is on, and the listed
                // controls post back without triggering it.
                CheckForDataChanges = true;
                BypassPromptIds = new string[] { "btnAddNew", "btnAddSave", "btnDelete", "btnAddCancel", "rdoLocalAddress" };
                PageTitle = "EMS Address BasePage Features";
            }

            #region "Get Assign Parameter Session Value"

            if (logintoken != null)
            {
                userID = logintoken.EmpNo;
                sCycle = logintoken.Cycle;
                sPeriod = logintoken.Period;
                sYear = logintoken.Year;
                sMonth = logintoken.Month;

                // The year range is built from text, and "31/12/" plus the year parses only where
                // the current culture reads the day before the month.
                FromDate = Convert.ToDateTime("01/01/" + sYear);
                ToDate = Convert.ToDateTime("31/12/" + sYear);
            }

            if (token != null)
            {
                XQuery = token.XQuery;
                epayrollUserID = token.SUserId;
                IsEaddress = token.IsEAddres;

                // Falls back to the login employee number so audit rows still name a user when the
                // token has no user ID.
                if (string.IsNullOrEmpty(epayrollUserID)) { epayrollUserID = userID; }

                country = token.CountryCode;
                scountrydesc = token.Country;
                sShowDropdownList = token.ShowDropdownList;
                // The mode flag is copied to a hidden field so the browser side can tell which
                // employee selector is active.
                hfIsShowDropdown.Value = sShowDropdownList;
            }

            #endregion

            if (!Page.IsPostBack)
            {
                // Only the first request opens the connection here. Postbacks open and close it
                // inside each handler instead.
                OpenDB();
                UQuery = adtEmsGlobal.EmsGlobalQuery();
                // The first bind fills the employee lists, or dtTemp in search mode, before any
                // selection is read from them.
                empddlDatabinding();
                // With no employees to show, any employee remembered from an earlier visit is
                // dropped.
                if (ddlEmployeeID.Items.Count == 0)
                {
                    Session["empIDSelected"] = null;
                }
                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                // Records the page visit as a VIEW entry under the ADDRESS and EMS-ADDRESS
                // headings, with the audit user, period and cycle.
                auditmain.Generate("ADDRESS", "EMS-ADDRESS", "", "", epayrollUserID, System.DateTime.Now, empID, "VIEW", "EMS-ADDRESS Log in", "", sPeriod, sCycle);
            }

            // Dropdown mode takes the employee from the name list, whose values are employee
            // numbers like the ID list's (both are set from empID elsewhere). Search mode takes it
            // from the ID textbox.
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
                // Reference lists are bound before any loader runs, because loaders select
                // relationship and country items in them.
                DropdownDataBind();
                DropDownAddressSelector();
                // An employee remembered in Session wins over the default, so coming back to the
                // page keeps the same person. The lists are rebound and both dropdowns synced to
                // that number.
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

                // An empty empID means no employee is available, so only a message is shown.
                // Otherwise the formatted local address is the default view.
                if (empID == null || empID == string.Empty)
                {
                    MsgBox.MsgPrompt(this.Page, " Employe record not found.");
                }
                else
                {
                    // The default view is selector "1" with the formatted panel visible and the
                    // local radio panel shown.
                    ddlAddressSelector.SelectedValue = "1";
                    singapore.Visible = true;
                    addType = "1";
                    GetFormatAddress();
                    divLocalAddressSelector.Visible = true;
                }
                // The token's country code must be non-null and must match an item value in
                // ddlCountry.
                ddlCountry.SelectedValue = country.Trim();

            }
            // The pay group comes from Session when cached. Otherwise getEmpPayGroup looks it up
            // and caches it.
            if (Session["paygroup"] != null)
            {
                sPaygroup = Session["paygroup"].ToString();
                lblEmpPayGroup.Text = sPaygroup;
            }
            else
            {
                getEmpPayGroup(empID);
            }

            // The current employee is written back to Session on every request. In search mode the
            // textbox is preferred, then the ViewState copy, then the ID list.
            if (sShowDropdownList != "F")
            {
                Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
            }
            else
            {
                if (!string.IsNullOrEmpty(txtEmployeeIDSearch.Text))
                {
                    Session["empIDSelected"] = txtEmployeeIDSearch.Text.ToString();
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

            if (!Page.IsPostBack)
            {
                // On the first request, access rights and paging buttons are set after the address
                // has loaded, and the connection is closed last.
                UserAccess();
                MoveButtonDisable();
                CloseDB();
            }

            // Session["totalEmp"] holds the employee count: dtTemp's row count in search mode, or
            // the ID list's item count as a string in dropdown mode.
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
            // When the selected country value is SINGAPORE, every postal box is limited to 6
            // characters. ddlCountry_SelectedIndexChanged sets the limits again when the country
            // changes.
            if (ddlCountry.SelectedValue == "SINGAPORE")
            {
                txtSgPostalCode.MaxLength = 6;
                txtOsPostalCode.MaxLength = 6;
                txtSpPostalCode.MaxLength = 6;
                txtEc1PostalCode.MaxLength = 6;
                txtEc2PostalCode.MaxLength = 6;
                txtOtherPostalCode.MaxLength = 6;

            }
            // In search mode the search boxes and button are enabled on every request.
            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Enabled = true;
                txtEmployeeSearchName.Enabled = true;
                btnEmployeeSearch.Disabled = false;
            }
            // Hidden fields give the page the filter, the query and the year range, with dates
            // formatted month first (e.g. 12-31 for the last day).
            hfXQUERY.Value = XQuery;
            hfUQuery.Value = UQuery;
            hfStartDate.Value = FromDate.ToString("MM-dd-yyyy");
            hfEndDate.Value = ToDate.ToString("MM-dd-yyyy");
            hfLoginYear.Value = sYear;
        }
        #endregion

        #region "Autocomplete"
        /// <summary>
        /// Page method that client script calls for employee lookup. Every argument is replaced
        /// from the session before use, so only the server-side filter, query and login year take
        /// effect. Without a login token the year is null and both dates become DateTime's default
        /// formatted as 01-01-0001.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod()]
        public static string GetEmployeeSearchID(string xQuery, string uQuery, string startdate, string enddate, string loginyear)
        {
            // Static page methods have no page instance, so the session is reached through
            // HttpContext.Current. EnableSession on the attribute is what makes it available here.
            System.Web.SessionState.HttpSessionState session = System.Web.HttpContext.Current.Session;
            EPayrollToken token = session["EPayrollToken"] as EPayrollToken;
            LoginToken logintoken = session["LoginToken"] as LoginToken;

            // The query filters and period are taken from the user's session, as the page itself does.
            xQuery = token != null ? token.XQuery : null;
            // A new EMSGlobal is created because a static method cannot use the page's
            // adtEmsGlobal field.
            uQuery = new EMSGlobal().EmsGlobalQuery();
            if (logintoken != null)
            {
                // The year range is rebuilt the same way Page_Load builds it, so the client and
                // the page lists cover the same period.
                loginyear = logintoken.Year;
                startdate = Convert.ToDateTime("01/01/" + loginyear).ToString("MM-dd-yyyy");
                enddate = Convert.ToDateTime("31/12/" + loginyear).ToString("MM-dd-yyyy");
            }
            else
            {
                loginyear = null;
                startdate = default(DateTime).ToString("MM-dd-yyyy");
                enddate = default(DateTime).ToString("MM-dd-yyyy");
            }

            // The string built by EMSGlobal.GetEmployeeSearchID is returned to the caller
            // unchanged.
            string sql = EMSGlobal.GetEmployeeSearchID(xQuery, uQuery, startdate, enddate, loginyear);
            return sql;
        }

        #endregion
        #region "Button : UserAccess"
        /// <summary>
        /// Applies the access rights of menu node 200014 from the token's access table, reading
        /// only the first matching row. With edit but no add, save and cancel stay visible but the
        /// contact-copy boxes are disabled. Without edit, save and cancel are hidden. With no token
        /// or no matching row, nothing changes.
        /// </summary>
        private void UserAccess()
        {
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                // The filter is applied through a DataView, so the access table held in the token
                // is left as it is.
                DataView dvUserAccess = new DataView(dtUserAccess);
                dvUserAccess.RowFilter = "NODE_ID = '200014'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    if (dvUserAccess[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnAddSave.Visible = true;
                            btnAddCancel.Visible = true;
                            chkCopyEc1.Enabled = false;
                            chkCopyEc2.Enabled = false;
                        }
                    }
                    else
                    {
                        btnAddSave.Visible = false;
                        btnAddCancel.Visible = false;
                        btnAddSave.Visible = false;
                        btnAddCancel.Visible = false;
                        chkCopyEc1.Enabled = false;
                    }
                }
            }

        }
        #endregion

        #region For session call page
        /// <summary>
        /// Builds the audit for the copy handlers. It logs the employee number, the extra fields of
        /// the selected type, then the formatted local fields with type and country, and writes
        /// them all in one Generate. Entries have an empty key name and key value, whereas
        /// AuditUpdateAddress keys every entry by ADDRESSID.
        /// </summary>
        private void AuditInsertAddress()
        {
            // The builder uses DbConn's current connection and transaction, so DbConn must already
            // be open.
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Add("ADDRESSES", "EMP_NO", "STRING", "", "", "", empID);
            // Each type block adds only that type's extra fields, and selector "1" adds none here.
            if (ddlAddressSelector.SelectedValue == "2")
            {
                auditmain.Add("ADDRESSES", "HOMENO", "STRING", "", "", "", txtOsHomeNo.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "", "", "", txtOsAddress1.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "", "", "", txtOsAddress2.Text.Trim());
            }
            if (ddlAddressSelector.SelectedValue == "3")
            {
                auditmain.Add("ADDRESSES", "SPOUSENAME", "STRING", "", "", "", txtSpouseName.Text.Trim());
                auditmain.Add("ADDRESSES", "HOMENO", "STRING", "", "", "", txtSpHomeNo.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "", "", "", txtSpAddress1.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "", "", "", txtSpAddress2.Text.Trim());
            }
            if (ddlAddressSelector.SelectedValue == "4")
            {
                auditmain.Add("ADDRESSES", "HOMENO", "STRING", "", "", "", txtEc1HoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "EMERGENCYCONTACT", "STRING", "", "", "", txtEc1ContactPerson.Text.Trim());
                auditmain.Add("ADDRESSES", "CONTACTRELATIONSHIP", "STRING", "", "", "", txtEc1ContactPerson.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "", "", "", txtEc1Address1.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "", "", "", txtEc1Address2.Text.Trim());
            }
            if (ddlAddressSelector.SelectedValue == "5")
            {
                auditmain.Add("ADDRESSES", "HOMENO", "STRING", "", "", "", txtEc2HomeNo.Text.Trim());
                auditmain.Add("ADDRESSES", "EMERGENCYCONTACT", "STRING", "", "", "", txtEc2Address1.Text.Trim());
                auditmain.Add("ADDRESSES", "CONTACTRELATIONSHIP", "STRING", "", "", "", txtEc2ContactPerson.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "", "", "", txtEc2Address1.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "", "", "", txtEc2Address2.Text.Trim());
            }
            if (ddlAddressSelector.SelectedValue == "6")
            {
                auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "", "", "", txtOtherAddress1.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "", "", "", txtOtherAddress2.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS3", "STRING", "", "", "", txtOtherAddress3.Text.Trim());
            }
            // These formatted-address fields are logged for every selector value, taken from the
            // formatted panel's controls.
            auditmain.Add("ADDRESSES", "BLOCKNO", "STRING", "", "", "", txtSgBlockNo.Text);
            auditmain.Add("ADDRESSES", "STREETNAME", "STRING", "", "", "", txtSgStreetName.Text.Trim());
            auditmain.Add("ADDRESSES", "LEVEL", "STRING", "", "", "", txtSgFloorNo.Text.Trim());
            auditmain.Add("ADDRESSES", "UNIT", "STRING", "", "", "", txtSgApartmentNo.Text.Trim());
            auditmain.Add("ADDRESSES", "BUILDING", "STRING", "", "", "", txtSgBuilding.Text.Trim());
            auditmain.Add("ADDRESSES", "POSTAL", "STRING", "", "", "", txtSgPostalCode.Text.Trim());
            auditmain.Add("ADDRESSES", "OFFICEPHONE", "STRING", "", "", "", txtSgOfficePhoneNo.Text.Trim());
            auditmain.Add("ADDRESSES", "OFFICEEXT", "STRING", "", "", "", txtSgOfficeExtension.Text.Trim());
            auditmain.Add("ADDRESSES", "PHONENUMBER", "STRING", "", "", "", txtSgHomePhone.Text.Trim());
            auditmain.Add("ADDRESSES", "MOBILENUMBER", "STRING", "", "", "", txtSgMobileNo.Text.Trim());
            auditmain.Add("ADDRESSES", "EMAIL", "STRING", "", "", "", txtSgEmail.Text.Trim());
            auditmain.Add("ADDRESSES", "FAXNUMBER", "STRING", "", "", "", txtSgFaxNo.Text.Trim());
            // Type and country are logged last, from the selector and the country list.
            auditmain.Add("ADDRESSES", "ADDRESSTYPE", "STRING", "", "", "", ddlAddressSelector.SelectedValue);
            auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "", "", "", ddlCountry.SelectedValue);
            // Generate writes every queued entry with the user, the current time, the employee,
            // the period and the cycle. The builder is then dropped so a later audit starts empty.
            auditmain.Generate(epayrollUserID, System.DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }
        /// <summary>
        /// Queues one entry per field of the type being saved, each keyed by ADDRESSID, then writes
        /// them with Generate. The IDs come from ViewState keys that the loaders set, so the ID
        /// stays 0 if that type was never loaded during the visit. Selector "1" branches on the
        /// local radio: "F" logs the formatted fields and any other value logs the unformatted
        /// ones. The logged values are the current control text, which is the data about to be
        /// saved.
        /// </summary>
        private void AuditUpdateAddress()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            if (ddlAddressSelector.SelectedValue == "1")
            {
                if (rdoLocalAddress.SelectedValue == "F")
                {
                    // The ID is refreshed from ViewState only when GetFormatAddress stored one
                    // earlier.
                    if (ViewState["localaddressid"] != null)
                    {
                        localAddress = Convert.ToInt32(ViewState["localaddressid"]);
                    }
                    auditmain.Add("ADDRESSES", "BLOCKNO", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", txtSgBlockNo.Text);
                    auditmain.Add("ADDRESSES", "STREETNAME", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", txtSgStreetName.Text.Trim());
                    auditmain.Add("ADDRESSES", "LEVEL", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", txtSgFloorNo.Text.Trim());
                    auditmain.Add("ADDRESSES", "UNIT", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", txtSgApartmentNo.Text.Trim());
                    auditmain.Add("ADDRESSES", "BUILDING", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", txtSgBuilding.Text.Trim());
                    auditmain.Add("ADDRESSES", "POSTAL", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", txtSgPostalCode.Text.Trim());
                    auditmain.Add("ADDRESSES", "OFFICEPHONE", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", txtSgOfficePhoneNo.Text.Trim());
                    auditmain.Add("ADDRESSES", "OFFICEEXT", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", txtSgOfficeExtension.Text.Trim());
                    auditmain.Add("ADDRESSES", "PHONENUMBER", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", txtSgHomePhone.Text.Trim());
                    auditmain.Add("ADDRESSES", "MOBILENUMBER", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", txtSgMobileNo.Text.Trim());
                    auditmain.Add("ADDRESSES", "EMAIL", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", txtSgEmail.Text.Trim());
                    auditmain.Add("ADDRESSES", "FAXNUMBER", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", txtSgFaxNo.Text.Trim());
                    auditmain.Add("ADDRESSES", "ADDRESSTYPE", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", ddlAddressSelector.SelectedValue);
                    auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", ddlCountry.SelectedValue);
                }
                else
                {
                    // The unformatted record's ID is stored under "ufaddressid" by
                    // GetUnformatAddress.
                    if (ViewState["ufaddressid"] != null)
                    {
                        otherAddress = Convert.ToInt32(ViewState["ufaddressid"]);
                    }
                    auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "ADDRESSID", otherAddress.ToString(), "STRING", txtOtherAddress1.Text.Trim());
                    auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "ADDRESSID", otherAddress.ToString(), "STRING", txtOtherAddress2.Text.Trim());
                    auditmain.Add("ADDRESSES", "ADDRESS3", "STRING", "ADDRESSID", otherAddress.ToString(), "STRING", txtOtherAddress3.Text.Trim());
                    auditmain.Add("ADDRESSES", "POSTAL", "STRING", "ADDRESSID", otherAddress.ToString(), "STRING", txtOtherPostalCode.Text.Trim());
                    auditmain.Add("ADDRESSES", "OFFICEPHONE", "STRING", "ADDRESSID", otherAddress.ToString(), "STRING", txtOtherOfficePhone.Text.Trim());
                    auditmain.Add("ADDRESSES", "PHONENUMBER", "STRING", "ADDRESSID", otherAddress.ToString(), "STRING", txtOtherHomePhone.Text.Trim());
                    auditmain.Add("ADDRESSES", "MOBILENUMBER", "STRING", "ADDRESSID", otherAddress.ToString(), "STRING", txtOtherMobilePhone.Text.Trim());
                    auditmain.Add("ADDRESSES", "EMAIL", "STRING", "ADDRESSID", otherAddress.ToString(), "STRING", txtOtherEmail.Text.Trim());
                    auditmain.Add("ADDRESSES", "FAXNUMBER", "STRING", "ADDRESSID", otherAddress.ToString(), "STRING", txtOtherFax.Text.Trim());
                    auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "ADDRESSID", otherAddress.ToString(), "STRING", ddlCountry.SelectedValue);
                }
            }
            // Types "2" to "5" each have their own panel controls and their own ViewState ID key.
            if (ddlAddressSelector.SelectedValue == "2")
            {
                if (ViewState["osaddressid"] != null)
                {
                    overseaAddress = Convert.ToInt32(ViewState["osaddressid"]);
                }
                auditmain.Add("ADDRESSES", "HOMENO", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsHomeNo.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsAddress1.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsAddress2.Text.Trim());
                auditmain.Add("ADDRESSES", "STREETNAME", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsStreetName.Text.Trim());
                auditmain.Add("ADDRESSES", "POSTAL", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsPostalCode.Text.Trim());
                auditmain.Add("ADDRESSES", "OFFICEPHONE", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsOfficePhoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "OFFICEEXT", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsOfficePhoneExt.Text.Trim());
                auditmain.Add("ADDRESSES", "PHONENUMBER", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsHomePhoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "MOBILENUMBER", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsMobileNo.Text.Trim());
                auditmain.Add("ADDRESSES", "EMAIL", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsEmail.Text.Trim());
                auditmain.Add("ADDRESSES", "FAXNUMBER", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsFaxNo.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESSTYPE", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", ddlAddressSelector.SelectedValue);
                auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", ddlCountry.SelectedValue);
            }
            if (ddlAddressSelector.SelectedValue == "3")
            {
                if (ViewState["spaddressid"] != null)
                {
                    spouseAddress = Convert.ToInt32(ViewState["spaddressid"]);
                }
                auditmain.Add("ADDRESSES", "SPOUSENAME", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpouseName.Text.Trim());
                auditmain.Add("ADDRESSES", "HOMENO", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpHomeNo.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpAddress1.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpAddress2.Text.Trim());
                auditmain.Add("ADDRESSES", "STREETNAME", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtSpStreetName.Text.Trim());
                auditmain.Add("ADDRESSES", "POSTAL", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpPostalCode.Text.Trim());
                auditmain.Add("ADDRESSES", "OFFICEPHONE", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpOfficePhoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "OFFICEEXT", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpOfficePhoneExtend.Text.Trim());
                auditmain.Add("ADDRESSES", "PHONENUMBER", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpHomePhoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "MOBILENUMBER", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpMobileNo.Text.Trim());
                auditmain.Add("ADDRESSES", "EMAIL", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpEmail.Text.Trim());
                auditmain.Add("ADDRESSES", "FAXNUMBER", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpFaxNo.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESSTYPE", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", ddlAddressSelector.SelectedValue);
                auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", ddlCountry.SelectedValue);
            }
            if (ddlAddressSelector.SelectedValue == "4")
            {
                // The emergency contact 1 relationship is logged from the dropdown value, and the
                // contact name from its textbox.
                if (ViewState["ec1addressid"] != null)
                {
                    ec1Address = Convert.ToInt32(ViewState["ec1addressid"]);
                }
                auditmain.Add("ADDRESSES", "HOMENO", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1HoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "EMERGENCYCONTACT", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1ContactPerson.Text.Trim());
                auditmain.Add("ADDRESSES", "CONTACTRELATIONSHIP", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", ddlEc1Relationship.SelectedValue);
                auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1Address1.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1Address2.Text.Trim());
                auditmain.Add("ADDRESSES", "STREETNAME", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1StreetName.Text.Trim());
                auditmain.Add("ADDRESSES", "POSTAL", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1PostalCode.Text.Trim());
                auditmain.Add("ADDRESSES", "OFFICEPHONE", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1OfficePhoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "OFFICEEXT", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1OfficePhoneExtend.Text.Trim());
                auditmain.Add("ADDRESSES", "PHONENUMBER", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1HomePhoneNO.Text.Trim());
                auditmain.Add("ADDRESSES", "MOBILENUMBER", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1MobileNo.Text.Trim());
                auditmain.Add("ADDRESSES", "EMAIL", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1Email.Text.Trim());
                auditmain.Add("ADDRESSES", "FAXNUMBER", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1FaxNo.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESSTYPE", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", ddlAddressSelector.SelectedValue);
                auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", ddlCountry.SelectedValue);
            }
            if (ddlAddressSelector.SelectedValue == "5")
            {
                if (ViewState["ec2addressid"] != null)
                {
                    ec2Address = Convert.ToInt32(ViewState["ec2addressid"]);
                }
                auditmain.Add("ADDRESSES", "HOMENO", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2HomeNo.Text.Trim());
                auditmain.Add("ADDRESSES", "EMERGENCYCONTACT", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2ContactPerson.Text.Trim());
                auditmain.Add("ADDRESSES", "CONTACTRELATIONSHIP", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", ddlEc2Relationship.SelectedValue);
                auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2Address1.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2Address2.Text.Trim());
                auditmain.Add("ADDRESSES", "STREETNAME", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2StreetName.Text.Trim());
                auditmain.Add("ADDRESSES", "POSTAL", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2PostalCode.Text.Trim());
                auditmain.Add("ADDRESSES", "OFFICEPHONE", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2OfficePhoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "OFFICEEXT", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2OfficeExtend.Text.Trim());
                auditmain.Add("ADDRESSES", "PHONENUMBER", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2HomePhoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "MOBILENUMBER", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2MobileNo.Text.Trim());
                auditmain.Add("ADDRESSES", "EMAIL", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2Email.Text.Trim());
                auditmain.Add("ADDRESSES", "FAXNUMBER", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2FaxNo.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESSTYPE", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", ddlAddressSelector.SelectedValue);
                auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", ddlCountry.SelectedValue);
            }
            // One Generate call writes all entries queued for the type.
            auditmain.Generate(epayrollUserID, System.DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }
        #endregion

        #region "getEmpPayGroup"
        /// <summary>
        /// Reads the pay group of the empID field through the ref argument into sPaygroup. It shows
        /// the value and caches it in Session["paygroup"], which Page_Load reads before asking the
        /// database again. On failure it shows DbConn.ErrMsg, closes the connection and returns.
        /// </summary>
        private void getEmpPayGroup(string empid)
        {
            // The database call uses the field empID.
            if (!adtEmp.getEmployeePayGroup(ref DbConn, empID, ref sPaygroup))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            lblEmpPayGroup.Text = sPaygroup;
            // Caching in Session means later requests show this pay group without a query until
            // something refreshes it.
            Session["paygroup"] = sPaygroup;
        }
        #endregion

        #region Selected Index Changed
        /// <summary>
        /// Syncs the name list to the chosen ID and reloads the type on screen. Type "1" goes
        /// through rdoLocalAddress_SelectedIndexChanged with the radio forced to "F", and that
        /// handler also refreshes pay group and paging. Other types refresh these here. Selector
        /// values outside "1" to "4" fall through to the emergency contact 2 loader.
        /// </summary>
        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            // The ID is taken straight from the list because Page_Load took empID from the name
            // list before this event ran.
            empID = ddlEmployeeID.SelectedValue;
            ddlEmployeeName.SelectedValue = empID;
            if (ddlAddressSelector.SelectedValue == "1")
            {
                // Choosing another employee always starts the local view on the formatted record.
                rdoLocalAddress.SelectedValue = "F";
                rdoLocalAddress_SelectedIndexChanged(sender, new EventArgs());
            }
            else if (ddlAddressSelector.SelectedValue == "2")
            {
                GetOsAdd();
            }
            else if (ddlAddressSelector.SelectedValue == "3")
            {
                GetSpAdd();
            }
            else if (ddlAddressSelector.SelectedValue == "4")
            {
                GetEc1Add();
            }
            else
            {
                GetEc2Add();
            }
            if (ddlAddressSelector.SelectedValue != "1")
            {
                getEmpPayGroup(empID);
                MoveButtonDisable();
            }
            CloseDB();
        }
        /// <summary>
        /// Shows either the formatted local panel (radio "F", type "1") or the unformatted panel
        /// (any other radio value, type "6") and loads that record. Callers must have DbConn open
        /// and empID set.
        /// </summary>
        protected void LocalAddress()
        {
            if (rdoLocalAddress.SelectedValue == "F")
            {
                addType = "1";
                singapore.Visible = true;
                GetFormatAddress();
                oversea.Visible = false;
                spouse.Visible = false;
                ec1.Visible = false;
                ec2.Visible = false;
                others.Visible = false;

            }
            else
            {
                // Any radio value other than "F" counts as unformatted, including an empty one.
                addType = "6";
                ec2.Visible = false;
                GetUnformatAddress();
                singapore.Visible = false;
                oversea.Visible = false;
                ec1.Visible = false;
                spouse.Visible = false;
                others.Visible = true;
            }

        }
        /// <summary>
        /// Handles the switch between formatted and unformatted under the local selector. It resets
        /// the country to SGP when that item exists and redisplays the employee in the active
        /// selector mode. It then loads the chosen local record and refreshes access, the dirty
        /// flag, pay group and paging.
        /// </summary>
        protected void rdoLocalAddress_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            // FindByValue guards the assignment, so a country list without SGP keeps its current
            // selection.
            if (ddlCountry.Items.FindByValue("SGP") != null)
            {
                ddlCountry.SelectedValue = "SGP";
            }
            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Text = empID;
                // In search mode the name is recovered from ViewState, because empName is only
                // filled on requests that looked it up.
                if (empName == string.Empty || empName == null)
                {
                    if (ViewState["vsEmpName"] != null)
                    {
                        empName = ViewState["vsEmpName"].ToString();
                    }
                }
                txtEmployeeSearchName.Text = empName;
                ViewState["vsEmpName"] = empName;
            }
            else
            {
                // Dropdown mode resyncs both lists to the same number.
                ddlEmployeeID.SelectedValue = empID;
                ddlEmployeeName.SelectedValue = empID;
            }
            LocalAddress();
            if (rdoLocalAddress.SelectedValue == "F")
            {
                GetFormatAddress();
            }
            if (rdoLocalAddress.SelectedValue == "U")
            {
                GetUnformatAddress();
            }
            // The freshly loaded data is not an edit, so access is applied again and the dirty
            // flag cleared before the pay group and paging are refreshed.
            UserAccess();
            SetDirtyOff();
            getEmpPayGroup(empID);
            MoveButtonDisable();
            CloseDB();

        }
        /// <summary>
        /// Counterpart of ddlEmployeeID_SelectedIndexChanged for the name list. Its value is the
        /// employee number, which is copied to the ID list before the same per-type reload. empID
        /// already holds this number because Page_Load reads it from the name list.
        /// </summary>
        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            empName = ddlEmployeeName.SelectedValue;
            ddlEmployeeID.SelectedValue = empName;
            if (ddlAddressSelector.SelectedValue == "1")
            {
                rdoLocalAddress.SelectedValue = "F";
                rdoLocalAddress_SelectedIndexChanged(sender, new EventArgs());
            }
            else if (ddlAddressSelector.SelectedValue == "2")
            {
                GetOsAdd();
            }
            else if (ddlAddressSelector.SelectedValue == "3")
            {
                GetSpAdd();
            }
            else if (ddlAddressSelector.SelectedValue == "4")
            {
                GetEc1Add();
            }
            else
            {
                GetEc2Add();
            }
            // For types other than "1" the pay group and paging are refreshed here, since the
            // local path refreshes them itself.
            if (ddlAddressSelector.SelectedValue != "1")
            {
                getEmpPayGroup(empID);
                MoveButtonDisable();
            }
            CloseDB();
        }
        #endregion

        #region "Enable/Disable"
        /// <summary>
        /// Turns the employee and type selectors on or off together, and the search textboxes as
        /// well in search mode. The search button follows the flag in both modes.
        /// </summary>
        private void ddlEnableDisable(bool enable)
        {
            ddlEmployeeID.Enabled = enable;
            ddlEmployeeName.Enabled = enable;
            lblEmpPayGroup.Enabled = enable;
            ddlAddressSelector.Enabled = enable;
            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Enabled = enable;
                txtEmployeeSearchName.Enabled = enable;
            }
            btnEmployeeSearch.Disabled = !enable;
        }

        private void btnEnableDisable(bool enable)
        {
        }
        /// <summary>
        ///  Inout Data ALlow edit
        /// </summary>
        /// <param name="enable"></param>
        private void btnEnableDisableNoData(bool enable)
        {
            btnAddSave.Enabled = enable;
            btnAddCancel.Enabled = enable;
            chkCopyEc2.Enabled = !enable;
            chkCopyEc2.Checked = enable;
            chkCopySpousAddress.Enabled = !enable;
            chkCopySpousAddress.Checked = enable;
            chkCopyEc1.Enabled = !enable;
            chkCopyEc1.Checked = enable;

            if (ddlAddressSelector.SelectedValue == "1")
            {
                txtSgBlockNo.Enabled = enable;
            }
            if (ddlAddressSelector.SelectedValue == "2")
            {
                txtOsHomeNo.Enabled = enable;
            }
            if (ddlAddressSelector.SelectedValue == "3")
            {
                txtSpouseName.Enabled = enable;
            }
            if (ddlAddressSelector.SelectedValue == "4")
            {
                txtEc1ContactPerson.Enabled = enable;
            }
            if (ddlAddressSelector.SelectedValue == "5")
            {
                txtEc2ContactPerson.Enabled = enable;
            }
            if (ddlAddressSelector.SelectedValue == "6")
            {
                txtOtherAddress1.Enabled = enable;
            }
        }
        #endregion

        #region "Clear"
        /// <summary>
        /// Blanks the fields of the selected type's panel, then resets the country to SINGAPORE
        /// when that item exists. Under "1" the radio picks formatted or unformatted fields, and
        /// any selector value outside "1" to "4" clears the emergency contact 2 panel. Loaders call
        /// this when no row is found, so data from the previous employee does not stay on screen.
        /// </summary>
        private void Clear()
        {
            if (ddlAddressSelector.SelectedValue == "1")
            {
                if (rdoLocalAddress.SelectedValue == "F")
                {
                    txtSgBlockNo.Text = string.Empty;
                    txtSgStreetName.Text = string.Empty;
                    txtSgFloorNo.Text = string.Empty;
                    txtSgApartmentNo.Text = string.Empty;
                    txtSgBuilding.Text = string.Empty;
                    txtSgPostalCode.Text = string.Empty;
                    txtSgOfficePhoneNo.Text = string.Empty;
                    txtSgOfficeExtension.Text = string.Empty;
                    txtSgHomePhone.Text = string.Empty;
                    txtSgMobileNo.Text = string.Empty;
                    txtSgMobileNo.Text = string.Empty;
                    txtSgFaxNo.Text = string.Empty;
                    txtSgEmail.Text = string.Empty;
                }
                else
                {
                    txtOtherAddress1.Text = string.Empty;
                    txtOtherAddress2.Text = string.Empty;
                    txtOtherAddress3.Text = string.Empty;
                    txtOtherPostalCode.Text = string.Empty;
                    txtOtherHomePhone.Text = string.Empty;
                    txtOtherMobilePhone.Text = string.Empty;
                    txtOtherOfficePhone.Text = string.Empty;
                    txtOtherOfficePhoneExt.Text = string.Empty;
                    txtOtherEmail.Text = string.Empty;
                    txtOtherFax.Text = string.Empty;
                }
            }
            else if (ddlAddressSelector.SelectedValue == "2")
            {
                txtOsHomeNo.Text = string.Empty;
                txtOsAddress1.Text = string.Empty;
                txtOsAddress2.Text = string.Empty;
                txtOsAddress3.Text = string.Empty;
                txtOsStreetName.Text = string.Empty;
                txtOsPostalCode.Text = string.Empty;
                txtOsHomePhoneNo.Text = string.Empty;
                txtOsMobileNo.Text = string.Empty;
                txtOsOfficePhoneExt.Text = string.Empty;
                txtOsEmail.Text = string.Empty;
                txtOsFaxNo.Text = string.Empty;
            }
            else if (ddlAddressSelector.SelectedValue == "3")
            {
                txtSpouseName.Text = string.Empty;
                txtSpHomeNo.Text = string.Empty;
                txtSpAddress1.Text = string.Empty;
                txtSpAddress2.Text = string.Empty;
                txtSpAddress3.Text = string.Empty;
                txtSpStreetName.Text = string.Empty;
                txtSpPostalCode.Text = string.Empty;
                txtSpHomePhoneNo.Text = string.Empty;
                txtSpMobileNo.Text = string.Empty;
                txtSpOfficePhoneExtend.Text = string.Empty;
                txtSpEmail.Text = string.Empty;
                txtSpFaxNo.Text = string.Empty;
            }
            else if (ddlAddressSelector.SelectedValue == "4")
            {
                txtEc1ContactPerson.Text = string.Empty;
                // The empty value matches the blank first item that DropdownDataBind inserts into
                // each relationship list.
                ddlEc1Relationship.SelectedValue = string.Empty;
                txtEc1HoneNo.Text = string.Empty;
                txtEc1Address1.Text = string.Empty;
                txtEc1Address2.Text = string.Empty;
                txtEc1Address3.Text = string.Empty;
                txtEc1StreetName.Text = string.Empty;
                txtEc1PostalCode.Text = string.Empty;
                txtEc1HomePhoneNO.Text = string.Empty;
                txtEc1MobileNo.Text = string.Empty;
                txtEc1OfficePhoneExtend.Text = string.Empty;
                txtEc1Email.Text = string.Empty;
                txtEc1FaxNo.Text = string.Empty;
            }
            else
            {
                txtEc2ContactPerson.Text = string.Empty;
                ddlEc2Relationship.SelectedValue = string.Empty;
                txtEc2HomeNo.Text = string.Empty;
                txtEc2Address1.Text = string.Empty;
                txtEc2Address2.Text = string.Empty;
                txtEc2Address3.Text = string.Empty;
                txtEc2StreetName.Text = string.Empty;
                txtEc2PostalCode.Text = string.Empty;
                txtEc2HomePhoneNo.Text = string.Empty;
                txtEc2MobileNo.Text = string.Empty;
                txtEc2OfficeExtend.Text = string.Empty;
                txtEc2Email.Text = string.Empty;
                txtEc2FaxNo.Text = string.Empty;
            }
            // The country reset is guarded by FindByValue, so a list without that value keeps its
            // current selection.
            if (ddlCountry.Items.FindByValue("SINGAPORE") != null)
            {
                ddlCountry.SelectedValue = "SINGAPORE";
            }
        }
        #endregion

        #region "DataBind"
        /// <summary>
        /// Builds the employee source for the active mode. Search mode hides the dropdowns, loads
        /// the year's active employees into dtTemp sorted by EMP_NO, and picks the remembered or
        /// first employee. It stores that employee's name, position and the total count in
        /// ViewState for paging. Dropdown mode fills the ID and name lists and keeps
        /// Session["empID"] pointing at an employee that is still in the list.
        /// </summary>
        private void empddlDatabinding()
        {
            if (sShowDropdownList == "F")
            {
                ddlEmployeeID.Visible = false;
                ddlEmployeeName.Visible = false;

                WebControl adt = new WebControl();
                // GetActiveEmployee leaves its rows in DbConn.dbDataSet under the table name
                // "dtTemp", which is read next.
                adt.GetActiveEmployee("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, FromDate, ToDate, true, sYear);
                if (DbConn != null && DbConn.dbDataSet.Tables["dtTemp"] != null)
                {
                    dtTemp = DbConn.dbDataSet.Tables["dtTemp"];
                    DataView dv = new DataView(dtTemp);
                    // Sorting a view and calling ToTable produces a new table in EMP_NO order, so
                    // stored rows E3, E1, E2 become E1, E2, E3 for the paging that indexes into
                    // it.
                    dv.Sort = "EMP_NO";
                    dtTemp = dv.ToTable();

                }
                if (dtTemp.Rows.Count > 0)
                {
                    // An employee remembered in Session takes priority over the first sorted row.
                    if (Session["empIDSelected"] != null)
                    {
                        empID = (string)Session["empIDSelected"];
                    }
                    else
                    {
                        empID = dtTemp.Rows[0]["EMP_NO"].ToString().Trim();
                    }
                    // The hidden dropdowns get only this one item, so code that sets their
                    // SelectedValue to empID still finds a match in search mode.
                    ddlEmployeeID.Items.Add(empID);
                    ddlEmployeeName.Items.Add(empID);
                    txtEmployeeIDSearch.Text = empID;
                    // The table is kept in ViewState so search and paging postbacks can check and
                    // move through employees without another query. DataTable can be stored there
                    // because it is serializable.
                    ViewState["dtTemp"] = dtTemp;
                    DataView dvRow = new DataView(dtTemp);
                    // Single quotes are doubled inside the RowFilter literal, so the ID A'1
                    // becomes EMP_NO='A''1' and the filter still parses.
                    dvRow.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                    if (dvRow != null && dvRow.Count > 0)
                    {
                        // The row's SRNO becomes the paging position that Paginate later uses as a
                        // row index into dtTemp.
                        intCurIndex = dvRow[0]["SRNO"].ToInt();
                        empName = dvRow[0]["EMP_NAME"].ToString().Trim();
                        if (!string.IsNullOrEmpty(empName))
                        {
                            txtEmployeeSearchName.Text = empName;
                        }
                        ViewState["intCurIndex"] = intCurIndex;
                        intTotalcount = dtTemp.Rows.Count;
                        ViewState["intTotalcount"] = intTotalcount;
                    }
                }
            }
            else
            {
                // Dropdown mode hides the search textboxes instead.
                txtEmployeeIDSearch.Visible = false;
                txtEmployeeSearchName.Visible = false;

                // Both lists are keyed by EMP_NO, so one employee number selects the same person
                // in each. The ID list shows numbers and the name list shows EMP_NAME.
                WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlEmployeeID, FromDate, ToDate, true, sYear);
                WebControl.FillDropDownList("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, ddlEmployeeName, FromDate, ToDate, false, sYear);

                if (ddlEmployeeID != null && ddlEmployeeID.Items.Count > 0)
                {
                    // Session["empID"] is only set from the list when nothing is remembered yet,
                    // and it is cleared when the list is empty.
                    if (Session["empID"] == null)
                    {
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                    }
                }
                else
                {
                    Session["empID"] = null;
                }
                if (Session["empID"] != null)
                {
                    bool IsFound = false;

                    // ListItem.ToString returns the item text, the employee number in this list. A
                    // remembered number missing from the list is replaced by the current
                    // selection.
                    for (int intemp = 0; intemp < ddlEmployeeID.Items.Count; intemp++)
                    {
                        if (ddlEmployeeID.Items[intemp].ToString().Trim() == Session["empID"].ToString().Trim())
                        {
                            IsFound = true;
                            break;
                        }
                    }
                    if (!IsFound)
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
        /// <summary>
        /// Binds both relationship lists (category "RE") and the country list (category "COB",
        /// ordered by [Desc]) from active codes. A blank first item then goes into each
        /// relationship list, so "no relationship" can be chosen and Clear can select an empty
        /// value.
        /// </summary>
        private void DropdownDataBind()
        {
            WebControl.FillDropDownList(DbConn, ddlEc1Relationship, "Code", "Code", "Desc", "Category", "RE", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlEc2Relationship, "Code", "Code", "Desc", "Category", "RE", "IsActive", "1", true);
            EmployeeAdapter.FillDropDownList(DbConn, ddlCountry, "Code", "Desc", "Desc", "Category", "COB", "IsActive", "1", "[Desc]");
            ddlEc1Relationship.Items.Insert(0, new ListItem("", ""));
            ddlEc2Relationship.Items.Insert(0, new ListItem("", ""));
        }
        private void CountryDataBind()
        {
            ddlCountry.Items.Clear();
        }
        /// <summary>
        /// Fills the type selector from active codes of category "ADS". Handlers compare its values
        /// against "1" to "6", and no blank item is added.
        /// </summary>
        private void DropDownAddressSelector()
        {
            WebControl.FillDropDownList(DbConn, ddlAddressSelector, "CODE", "Code", "DESC", "CATEGORY", "ADS", "IsActive", "1", false);
        }

        /// <summary>
        /// Shows only the selected type's panel and loads that type's record. The local radio area
        /// is visible only for type "1", and values outside "1" to "4" are handled as "5". Access
        /// is applied again and the dirty flag cleared afterwards, since loaded data is not an
        /// edit.
        /// </summary>
        private void AddressSelectorChangeDatabind()
        {
            // The radio area is hidden first and shown again only for the local type.
            divLocalAddressSelector.Visible = false;
            if (ddlAddressSelector.SelectedValue == "1")
            {
                divLocalAddressSelector.Visible = true;
                LocalAddress();
            }
            else if (ddlAddressSelector.SelectedValue == "2")
            {
                addType = "2";
                oversea.Visible = true;
                GetOsAdd();
                singapore.Visible = false;
                spouse.Visible = false;
                ec1.Visible = false;
                ec2.Visible = false;
                others.Visible = false;
            }
            else if (ddlAddressSelector.SelectedValue == "3")
            {
                addType = "3";
                spouse.Visible = true;
                GetSpAdd();
                singapore.Visible = false;
                oversea.Visible = false;
                ec1.Visible = false;
                ec2.Visible = false;
                others.Visible = false;
            }
            else if (ddlAddressSelector.SelectedValue == "4")
            {
                addType = "4";
                ec1.Visible = true;
                GetEc1Add();
                singapore.Visible = false;
                oversea.Visible = false;
                spouse.Visible = false;
                ec2.Visible = false;
                others.Visible = false;
            }
            else
            {
                addType = "5";
                ec2.Visible = true;
                GetEc2Add();
                singapore.Visible = false;
                oversea.Visible = false;
                ec1.Visible = false;
                spouse.Visible = false;
                others.Visible = false;
            }
            UserAccess();
            SetDirtyOff();
        }
        /// <summary>
        /// Wraps the panel switch and reload in its own connection open and close.
        /// </summary>
        protected void ddlAddressSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            AddressSelectorChangeDatabind();
            CloseDB();
        }
        #endregion

        #region "Cancel Button"
        /// <summary>
        /// Discards edits by rebinding the reference lists and reloading the selected type from the
        /// database. In search mode with no employee on this request, the ID and name are recovered
        /// from ViewState. If no ID is stored, the handler stops with a message.
        /// </summary>
        protected void btnAddCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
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
                        MsgBox.ErrPrompt(this.Page, "Employee ID not found.");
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
            // Reference lists are rebound before the reload, so the loaders can select
            // relationship and country items again.
            DropdownDataBind();
            AddressSelectorChangeDatabind();
            UserAccess();
            // Page.IsValid needs validation to have run on this postback, as it does for a button
            // with CausesValidation. The dirty flag is reset only when validation passed.
            if (Page.IsValid)
            {
                SetDirtyOff();
            }
            MoveButtonDisable();
            CloseDB();
        }

        #endregion

        #region "Save Button"
        /// <summary>
        /// Makes sure the employee has a row for each of the six address types. For types 1 to 6 it
        /// asks HasAddress and, where none exists, inserts a row with only EMP_NO, COUNTRY and
        /// ADDRESSTYPE. Saves and copies depend on this because they only update rows. The first
        /// failing call ends the loop with an error message, and a failed insert also closes
        /// DbConn.
        /// </summary>
        protected void InsertDefaultAddress()
        {
            for (int intAddType = 1; intAddType <= 6; intAddType++)
            {
                // A new dictionary is made on each pass because Dictionary.Add throws on a
                // repeated key.
                Dictionary<string, object> addParameter = new Dictionary<string, object>();
                addParameter.Add("EMP_NO", empID);
                // New rows take the country selected on screen, whatever type they are.
                addParameter.Add("COUNTRY", ddlCountry.SelectedValue);
                addParameter.Add("ADDRESSTYPE", intAddType.ToString());
                bool isHasData = false;

                if (!adtEmp.HasAddress(ref DbConn, empID, intAddType.ToString(), ref isHasData))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }
                if (!isHasData)
                {
                    if (!adtEmp.InsertAddress(ref DbConn, false, addParameter, IsEaddress))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Sets the postal code limit on all six panels: 6 characters for SINGAPORE, 20 otherwise.
        /// MaxLength only limits typing in the browser, and btnAddSave_Click checks the 6-digit
        /// rule again on the server.
        /// </summary>
        protected void ddlCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlCountry.SelectedValue == "SINGAPORE")
            {
                txtSgPostalCode.MaxLength = 6;
                txtOsPostalCode.MaxLength = 6;
                txtSpPostalCode.MaxLength = 6;
                txtEc1PostalCode.MaxLength = 6;
                txtEc2PostalCode.MaxLength = 6;
                txtOtherPostalCode.MaxLength = 6;
            }
            else
            {
                txtSgPostalCode.MaxLength = 20;
                txtOsPostalCode.MaxLength = 20;
                txtSpPostalCode.MaxLength = 20;
                txtEc1PostalCode.MaxLength = 20;
                txtEc2PostalCode.MaxLength = 20;
                txtOtherPostalCode.MaxLength = 20;
            }
        }
        /// <summary>
        /// Saves the selected type in a fixed order. First come the search-mode name and ID checks
        /// and the Singapore postal checks. Then the connection opens, InsertDefaultAddress makes
        /// sure rows exist, and the audit, address update and employee profile update run. For
        /// local types the login table is updated last. Every failed write shows the error, rolls
        /// back and closes. After the branches, selectors are re-enabled, access applied and paging
        /// refreshed.
        /// </summary>
        protected void btnAddSave_Click(object sender, EventArgs e)
        {
            // Search mode requires both boxes to be filled, since they are the only place the
            // employee is shown.
            if (sShowDropdownList == "F")
            {
                if (txtEmployeeIDSearch.Text == string.Empty)
                {
                    MsgBox.MsgPrompt(this.Page, "Employee ID cannot be blank.");
                    return;
                }
                if (txtEmployeeSearchName.Text == string.Empty)
                {
                    MsgBox.MsgPrompt(this.Page, "Employee Name cannot be blank.");
                    return;
                }
            }
            // Postal checks apply only when the country is SINGAPORE and the box is not empty. The
            // trimmed length must be 6, so "12345" fails and "123456" passes. The exact value
            // 999999 is refused, as the message says.
            if (ddlCountry.SelectedValue == "SINGAPORE")
            {
                if (ddlAddressSelector.SelectedValue == "1")
                {
                    // Under the local selector the radio decides which panel's postal box is
                    // checked.
                    if (rdoLocalAddress.SelectedValue == "F")
                    {
                        if (txtSgPostalCode.Text != string.Empty)
                        {
                            if (txtSgPostalCode.Text.Trim().Length != 6)
                            {
                                MsgBox.ErrPrompt(this.Page, "Singapore Postal Code should be 6 digits");
                                return;
                            }
                            if (txtSgPostalCode.Text == "999999")
                            {
                                MsgBox.ErrPrompt(this.Page, "Country should not be Singapore if postal code is [999999].");
                                return;
                            }
                        }
                    }
                    else if (rdoLocalAddress.SelectedValue == "U")
                    {
                        if (txtOtherPostalCode.Text != string.Empty)
                        {
                            if (txtOtherPostalCode.Text.Trim().Length != 6)
                            {
                                MsgBox.ErrPrompt(this.Page, "Singapore Postal Code should be 6 digits");
                                return;
                            }
                            if (txtOtherPostalCode.Text == "999999")
                            {
                                MsgBox.ErrPrompt(this.Page, "Country should not be Singapore if postal code is [999999].");
                                return;
                            }
                        }
                    }
                }
                else if (ddlAddressSelector.SelectedValue == "2")
                {
                    if (txtOsPostalCode.Text != string.Empty)
                    {
                        if (txtOsPostalCode.Text.Trim().Length != 6)
                        {
                            MsgBox.ErrPrompt(this.Page, "Singapore Postal Code should be 6 digits");
                            return;
                        }
                        if (txtOsPostalCode.Text == "999999")
                        {
                            MsgBox.ErrPrompt(this.Page, "Country should not be Singapore if postal code is [999999].");
                            return;
                        }
                    }
                }
                else if (ddlAddressSelector.SelectedValue == "3")
                {
                    if (txtSpPostalCode.Text != string.Empty)
                    {
                        if (txtSpPostalCode.Text.Trim().Length != 6)
                        {
                            MsgBox.ErrPrompt(this.Page, "Singapore Postal Code should be 6 digits");
                            return;
                        }
                        if (txtSpPostalCode.Text == "999999")
                        {
                            MsgBox.ErrPrompt(this.Page, "Country should not be Singapore if postal code is [999999].");
                            return;
                        }
                    }
                }
                else if (ddlAddressSelector.SelectedValue == "4")
                {
                    if (txtEc1PostalCode.Text != string.Empty)
                    {
                        if (txtEc1PostalCode.Text.Trim().Length != 6)
                        {
                            MsgBox.ErrPrompt(this.Page, "Singapore Postal Code should be 6 digits");
                            return;
                        }
                        if (txtEc1PostalCode.Text == "999999")
                        {
                            MsgBox.ErrPrompt(this.Page, "Country should not be Singapore if postal code is [999999].");
                            return;
                        }
                    }
                }
                else if (ddlAddressSelector.SelectedValue == "5")
                {
                    if (txtEc2PostalCode.Text != string.Empty)
                    {
                        if (txtEc2PostalCode.Text.Trim().Length != 6)
                        {
                            MsgBox.ErrPrompt(this.Page, "Singapore Postal Code should be 6 digits");
                            return;
                        }
                        if (txtEc2PostalCode.Text == "999999")
                        {
                            MsgBox.ErrPrompt(this.Page, "Country should not be Singapore if postal code is [999999].");
                            return;
                        }
                    }
                }
            }
            // The connection opens only after validation, so rejected input never reaches the
            // database.
            OpenDB();
            addType = ddlAddressSelector.SelectedValue;
            // Rows for every type are created first because each branch below only updates an
            // existing row.
            InsertDefaultAddress();
            if (ddlAddressSelector.SelectedValue == "1")
            {
                if (rdoLocalAddress.SelectedValue == "F")
                {

                    try
                    {
                        // The key dictionary selects the row to change (type "1" of this
                        // employee), and the field dictionary holds the new column values.
                        Dictionary<string, object> localUpdateKeyValueParameter = new Dictionary<string, object>();
                        localUpdateKeyValueParameter.Add("ADDRESSTYPE", "1");
                        localUpdateKeyValueParameter.Add("EMP_NO", empID);

                        Dictionary<string, object> localUpdateFieldValueParameter = new Dictionary<string, object>();
                        localUpdateFieldValueParameter.Add("BLOCKNO", txtSgBlockNo.Text.Trim());
                        localUpdateFieldValueParameter.Add("STREETNAME", txtSgStreetName.Text.Trim());
                        localUpdateFieldValueParameter.Add("LEVEL", txtSgFloorNo.Text.Trim());
                        localUpdateFieldValueParameter.Add("UNIT", txtSgApartmentNo.Text.Trim());
                        localUpdateFieldValueParameter.Add("BUILDING", txtSgBuilding.Text.Trim());
                        localUpdateFieldValueParameter.Add("COUNTRY", ddlCountry.SelectedValue);
                        localUpdateFieldValueParameter.Add("POSTAL", txtSgPostalCode.Text.Trim());
                        localUpdateFieldValueParameter.Add("OFFICEPHONE", txtSgOfficePhoneNo.Text.Trim());
                        localUpdateFieldValueParameter.Add("OFFICEEXT", txtSgOfficeExtension.Text.Trim());
                        localUpdateFieldValueParameter.Add("PHONENUMBER", txtSgHomePhone.Text.Trim());
                        localUpdateFieldValueParameter.Add("MOBILENUMBER", txtSgMobileNo.Text.Trim());
                        localUpdateFieldValueParameter.Add("EMAIL", txtSgEmail.Text.Trim());
                        localUpdateFieldValueParameter.Add("FAXNUMBER", txtSgFaxNo.Text.Trim());
                        // The audit is queued before the update and records the values being
                        // submitted.
                        AuditUpdateAddress();

                        // On failure the error comes from DbConn.ErrMsg, then the transaction is
                        // rolled back and the connection closed before returning.
                        if (!adtEmp.UpdateAddress(ref DbConn, true, localUpdateFieldValueParameter, localUpdateKeyValueParameter, IsEaddress))
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                        // Update Other Address
                        string address1 = string.Empty;
                        string address2 = string.Empty;
                        // The unformatted type "6" row is kept in step with the formatted one by
                        // joining the parts into two lines. Block 12, street Main Rd, level 03,
                        // unit 45 and building Tower give "BLK 12, Main Rd" and "#03 - 45, Tower".
                        // An empty part drops only its own piece, so without a block the first
                        // line starts with ", ".
                        if (txtSgBlockNo.Text != string.Empty)
                        {
                            address1 = "BLK " + txtSgBlockNo.Text.Trim();
                        }
                        if (txtSgStreetName.Text != string.Empty)
                        {
                            address1 = address1 + ", " + txtSgStreetName.Text.Trim();
                        }
                        if (txtSgFloorNo.Text != string.Empty)
                        {
                            address2 = "#" + txtSgFloorNo.Text.Trim();
                        }
                        if (txtSgApartmentNo.Text != string.Empty)
                        {
                            address2 = address2 + " - " + txtSgApartmentNo.Text.Trim();
                        }
                        if (txtSgBuilding.Text != string.Empty)
                        {
                            address2 = address2 + ", " + txtSgBuilding.Text.Trim();
                        }
                        // The third line carries the selected country value.
                        string address3 = ddlCountry.SelectedValue;

                        Dictionary<string, object> unformateKeyValueParameter = new Dictionary<string, object>();
                        unformateKeyValueParameter.Add("ADDRESSTYPE", "6");
                        unformateKeyValueParameter.Add("EMP_NO", empID);

                        // The type "6" row receives the composed lines together with the formatted
                        // panel's postal code, phones, email and fax.
                        Dictionary<string, object> unformatFieldValueParameter = new Dictionary<string, object>();
                        unformatFieldValueParameter.Add("ADDRESS1", address1);
                        unformatFieldValueParameter.Add("ADDRESS2", address2);
                        unformatFieldValueParameter.Add("ADDRESS3", address3);
                        unformatFieldValueParameter.Add("POSTAL", txtSgPostalCode.Text.Trim());
                        unformatFieldValueParameter.Add("COUNTRY", ddlCountry.SelectedValue);
                        unformatFieldValueParameter.Add("PHONENUMBER", txtSgHomePhone.Text.Trim());
                        unformatFieldValueParameter.Add("MOBILENUMBER", txtSgMobileNo.Text.Trim());
                        unformatFieldValueParameter.Add("OFFICEPHONE", txtSgOfficePhoneNo.Text.Trim());
                        unformatFieldValueParameter.Add("OFFICEEXT", txtSgOfficeExtension.Text.Trim());
                        unformatFieldValueParameter.Add("EMAIL", txtSgEmail.Text.Trim());
                        unformatFieldValueParameter.Add("FAXNUMBER", txtSgFaxNo.Text.Trim());
                        unformatFieldValueParameter.Add("ADDRESSTYPE", "6");
                        unformatFieldValueParameter.Add("EMP_NO", empID);
                        // Switching addType and the radio to "U" makes the next AuditUpdateAddress
                        // log the unformatted fields under the "ufaddressid" key.
                        addType = "6";
                        rdoLocalAddress.SelectedValue = "U";
                        AuditUpdateAddress();

                        // Same failure handling as the first update: show the error, roll back,
                        // close, return.
                        if (!adtEmp.UpdateAddress(ref DbConn, true, unformatFieldValueParameter, unformateKeyValueParameter, IsEaddress))
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        // Update Employee Profiles
                        Dictionary<string, object> setFieldValueParameter = new Dictionary<string, object>();
                        // The employee profile gets the composed lines in upper case, plus home
                        // phone, postal code, email, mobile and extension. The where dictionary
                        // limits the update to this employee.
                        setFieldValueParameter.Add("ADDR1", address1.ToUpper());
                        setFieldValueParameter.Add("ADDR2", address2.ToUpper());
                        setFieldValueParameter.Add("ADDR3", address3.ToUpper());
                        setFieldValueParameter.Add("TEL_NO_HOME", txtSgHomePhone.Text.ToUpper());
                        setFieldValueParameter.Add("POSTAL_CODE", txtSgPostalCode.Text);
                        setFieldValueParameter.Add("EMAIL_AC_NO", txtSgEmail.Text);
                        setFieldValueParameter.Add("MOBILE_PHONE", txtSgMobileNo.Text);
                        setFieldValueParameter.Add("TEL_EXT", txtSgOfficeExtension.Text);
                        Dictionary<string, object> whereKeyValueParameter = new Dictionary<string, object>();
                        whereKeyValueParameter.Add("EMP_NO", empID);
                        // A profile failure rolls back the whole save, including the two address
                        // updates made before it.
                        if (!adtEmp.UpdateEmpProfile(ref DbConn, true, setFieldValueParameter, whereKeyValueParameter))
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;

                        }
                        // Update login table
                        UpdateSetupTable(empID, empName, txtSgEmail.Text);

                        // The formatted record is reloaded and the selector put back to type "1".
                        // GetFormatAddress also returns the radio to "F" when it finds the row.
                        addType = "1";
                        GetFormatAddress();
                        MsgBox.UpdateSuccess(this.Page);
                        lblMessageResident.Text = "UPDATE SUCCESSFUL.";
                        ddlAddressSelector.SelectedValue = "1";
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are shown through ErrCatch, and the code after the branches
                        // still runs and closes DbConn.
                        MsgBox.ErrCatch(this.Page, ex);
                    }

                }
                else
                {

                    // Unformatted save: updates type "6" from the free-text fields, then copies
                    // postal code, country, phones, email and fax to the type "1" row. The block
                    // and street columns of that row are left as they are. The profile and login
                    // table follow.
                    try
                    {

                        Dictionary<string, object> unformateKeyValueParameter = new Dictionary<string, object>();
                        unformateKeyValueParameter.Add("ADDRESSTYPE", "6");
                        unformateKeyValueParameter.Add("EMP_NO", empID);

                        Dictionary<string, object> unformatFieldValueParameter = new Dictionary<string, object>();
                        unformatFieldValueParameter.Add("ADDRESS1", txtOtherAddress1.Text.Trim());
                        unformatFieldValueParameter.Add("ADDRESS2", txtOtherAddress2.Text.Trim());
                        // An empty third line is filled with the country value, the same as the
                        // formatted branch produces.
                        if (!string.IsNullOrEmpty(txtOtherAddress3.Text))
                        {
                            unformatFieldValueParameter.Add("ADDRESS3", txtOtherAddress3.Text.Trim());
                        }
                        else
                        {
                            unformatFieldValueParameter.Add("ADDRESS3", ddlCountry.SelectedValue);
                        }

                        unformatFieldValueParameter.Add("POSTAL", txtOtherPostalCode.Text.Trim());
                        unformatFieldValueParameter.Add("COUNTRY", ddlCountry.SelectedValue);
                        unformatFieldValueParameter.Add("PHONENUMBER", txtOtherHomePhone.Text.Trim());
                        unformatFieldValueParameter.Add("MOBILENUMBER", txtOtherMobilePhone.Text.Trim());
                        unformatFieldValueParameter.Add("OFFICEPHONE", txtOtherOfficePhone.Text.Trim());
                        unformatFieldValueParameter.Add("OFFICEEXT", txtOtherOfficePhoneExt.Text.Trim());
                        unformatFieldValueParameter.Add("EMAIL", txtOtherEmail.Text.Trim());
                        unformatFieldValueParameter.Add("FAXNUMBER", txtOtherFax.Text.Trim());
                        AuditUpdateAddress();

                        // The result is kept in a variable only to test it, and failure handling
                        // matches the other writes.
                        bool updateIsSuccess = adtEmp.UpdateAddress(ref DbConn, true, unformatFieldValueParameter, unformateKeyValueParameter, IsEaddress);
                        if (!updateIsSuccess)
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        // Update Local Address
                        Dictionary<string, object> localUpdateKeyValueParameter = new Dictionary<string, object>();
                        localUpdateKeyValueParameter.Add("ADDRESSTYPE", "1");
                        localUpdateKeyValueParameter.Add("EMP_NO", empID);

                        Dictionary<string, object> localUpdateFieldValueParameter = new Dictionary<string, object>();
                        localUpdateFieldValueParameter.Add("POSTAL", txtOtherPostalCode.Text.Trim());
                        localUpdateFieldValueParameter.Add("COUNTRY", ddlCountry.SelectedValue);
                        localUpdateFieldValueParameter.Add("PHONENUMBER", txtOtherHomePhone.Text.Trim());
                        localUpdateFieldValueParameter.Add("MOBILENUMBER", txtOtherMobilePhone.Text.Trim());
                        localUpdateFieldValueParameter.Add("OFFICEPHONE", txtOtherOfficePhone.Text.Trim());
                        localUpdateFieldValueParameter.Add("OFFICEEXT", txtOtherOfficePhoneExt.Text.Trim());
                        localUpdateFieldValueParameter.Add("EMAIL", txtOtherEmail.Text.Trim());
                        localUpdateFieldValueParameter.Add("FAXNUMBER", txtOtherFax.Text.Trim());
                        localUpdateFieldValueParameter.Add("ADDRESSTYPE", "1");
                        localUpdateFieldValueParameter.Add("EMP_NO", empID);
                        addType = "6";
                        rdoLocalAddress.SelectedValue = "U";
                        AuditUpdateAddress();

                        // The local row receives the shared contact details so both local records
                        // show the same phones and email.
                        if (!adtEmp.UpdateAddress(ref DbConn, true, localUpdateFieldValueParameter, localUpdateKeyValueParameter, IsEaddress))
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                        // Update Employee Profiles
                        Dictionary<string, object> setFieldValueParameter = new Dictionary<string, object>();
                        setFieldValueParameter.Add("ADDR1", txtOtherAddress1.Text.ToUpper());
                        setFieldValueParameter.Add("ADDR2", txtOtherAddress2.Text.ToUpper());
                        if (!string.IsNullOrEmpty(txtOtherAddress3.Text))
                        {
                            // Unlike the first two lines, the third line goes to the profile as
                            // typed rather than upper-cased.
                            setFieldValueParameter.Add("ADDR3", txtOtherAddress3.Text);
                        }
                        else
                        {
                            setFieldValueParameter.Add("ADDR3", ddlCountry.SelectedValue);
                        }
                        setFieldValueParameter.Add("TEL_NO_HOME", txtOtherHomePhone.Text.ToUpper());
                        setFieldValueParameter.Add("POSTAL_CODE", txtOtherPostalCode.Text);
                        setFieldValueParameter.Add("EMAIL_AC_NO", txtOtherEmail.Text);
                        setFieldValueParameter.Add("MOBILE_PHONE", txtOtherMobilePhone.Text);
                        setFieldValueParameter.Add("TEL_EXT", txtOtherOfficePhoneExt.Text);
                        Dictionary<string, object> whereKeyValueParameter = new Dictionary<string, object>();
                        whereKeyValueParameter.Add("EMP_NO", empID);
                        if (!adtEmp.UpdateEmpProfile(ref DbConn, true, setFieldValueParameter, whereKeyValueParameter))
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                        // Update login table
                        UpdateSetupTable(empID, empName,txtOtherEmail.Text.Trim());
                        // The unformatted record is reloaded, which also sets the selector to "1"
                        // and the radio to "U" when the row is found.
                        addType = "6";
                        GetUnformatAddress();
                        MsgBox.UpdateSuccess(this.Page);
                        lblOtherMessage.Text = "UPDATE SUCCESSFUL.";
                        ddlAddressSelector.SelectedValue = "";
                    }
                    catch (Exception ex)
                    {
                        MsgBox.ErrCatch(this.Page, ex);
                    }
                }
            }
            else if (ddlAddressSelector.SelectedValue == "2")
            {
                // Overseas save updates the type "2" row, then copies its three address lines in
                // upper case to the profile's ADDRO1 to ADDRO3 columns.
                try
                {
                    Dictionary<string, object> overseaUpdateKeyValueParameter = new Dictionary<string, object>();
                    overseaUpdateKeyValueParameter.Add("ADDRESSTYPE", "2");
                    overseaUpdateKeyValueParameter.Add("EMP_NO", empID);

                    Dictionary<string, object> overseaUpdateFieldValueParameter = new Dictionary<string, object>();
                    overseaUpdateFieldValueParameter.Add("HOMENO", txtOsHomeNo.Text.Trim());
                    overseaUpdateFieldValueParameter.Add("ADDRESS1", txtOsAddress1.Text.Trim());
                    overseaUpdateFieldValueParameter.Add("ADDRESS2", txtOsAddress2.Text.Trim());
                    overseaUpdateFieldValueParameter.Add("ADDRESS3", txtOsAddress3.Text.Trim());
                    overseaUpdateFieldValueParameter.Add("STREETNAME", txtOsStreetName.Text.Trim());
                    overseaUpdateFieldValueParameter.Add("POSTAL", txtOsPostalCode.Text.Trim());
                    overseaUpdateFieldValueParameter.Add("COUNTRY", ddlCountry.SelectedValue);
                    overseaUpdateFieldValueParameter.Add("PHONENUMBER", txtOsHomePhoneNo.Text.Trim());
                    overseaUpdateFieldValueParameter.Add("MOBILENUMBER", txtOsMobileNo.Text.Trim());
                    overseaUpdateFieldValueParameter.Add("OFFICEPHONE", txtOsOfficePhoneNo.Text.Trim());
                    overseaUpdateFieldValueParameter.Add("OFFICEEXT", txtOsOfficePhoneExt.Text.Trim());
                    overseaUpdateFieldValueParameter.Add("EMAIL", txtOsEmail.Text.Trim());
                    overseaUpdateFieldValueParameter.Add("FAXNUMBER", txtOsFaxNo.Text.Trim());
                    AuditUpdateAddress();

                    bool updateIsSuccess = adtEmp.UpdateAddress(ref DbConn, true, overseaUpdateFieldValueParameter, overseaUpdateKeyValueParameter, IsEaddress);
                    if (!updateIsSuccess)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    // Only the address lines go to the profile. Phones, email and postal code stay
                    // on the address row only.
                    Dictionary<string, object> overseaUpdateEmpProfileFieldValueParameter = new Dictionary<string, object>();
                    overseaUpdateEmpProfileFieldValueParameter.Add("ADDRO1", txtOsAddress1.Text.ToUpper());
                    overseaUpdateEmpProfileFieldValueParameter.Add("ADDRO2", txtOsAddress2.Text.ToUpper());
                    overseaUpdateEmpProfileFieldValueParameter.Add("ADDRO3", txtOsAddress3.Text.ToUpper());

                    Dictionary<string, object> overseaUpdateEmpProfileKeyValueParameter = new Dictionary<string, object>();
                    overseaUpdateEmpProfileKeyValueParameter.Add("EMP_NO", empID);

                    if (!adtEmp.UpdateEmpProfile(ref DbConn, true, overseaUpdateEmpProfileFieldValueParameter, overseaUpdateEmpProfileKeyValueParameter))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                    // The overseas record is reloaded with a success message, and the selector
                    // stays on "2".
                    addType = "2";
                    GetOsAdd();
                    MsgBox.UpdateSuccess(this.Page);
                    lblMessageOverSea.Text = "UPDATE SUCCESSFUL.";
                    ddlAddressSelector.SelectedValue = "2";
                }
                catch (Exception ex)
                {
                    MsgBox.ErrCatch(this.Page, ex);
                }
            }
            else if (ddlAddressSelector.SelectedValue == "3")
            {
                // Spouse save updates the type "3" row, then copies the lines, name, email, fax,
                // phones and postal code to the profile's SPOUSE_ columns.
                try
                {
                    Dictionary<string, object> spUpdateKeyValueParameter = new Dictionary<string, object>();
                    spUpdateKeyValueParameter.Add("ADDRESSTYPE", "3");
                    spUpdateKeyValueParameter.Add("EMP_NO", empID);

                    Dictionary<string, object> spUpdateFieldValueParameter = new Dictionary<string, object>();
                    spUpdateFieldValueParameter.Add("SPOUSENAME", txtSpouseName.Text.Trim());
                    spUpdateFieldValueParameter.Add("HOMENO", txtSpHomeNo.Text.Trim());
                    spUpdateFieldValueParameter.Add("ADDRESS1", txtSpAddress1.Text.Trim());
                    spUpdateFieldValueParameter.Add("ADDRESS2", txtSpAddress2.Text.Trim());
                    spUpdateFieldValueParameter.Add("ADDRESS3", txtSpAddress3.Text.Trim());
                    spUpdateFieldValueParameter.Add("STREETNAME", txtSpStreetName.Text.Trim());
                    spUpdateFieldValueParameter.Add("POSTAL", txtSpPostalCode.Text.Trim());
                    spUpdateFieldValueParameter.Add("COUNTRY", ddlCountry.SelectedValue);
                    spUpdateFieldValueParameter.Add("PHONENUMBER", txtSpHomePhoneNo.Text.Trim());
                    spUpdateFieldValueParameter.Add("MOBILENUMBER", txtSpMobileNo.Text.Trim());
                    spUpdateFieldValueParameter.Add("OFFICEPHONE", txtSpOfficePhoneNo.Text.Trim());
                    spUpdateFieldValueParameter.Add("OFFICEEXT", txtSpOfficePhoneExtend.Text.Trim());
                    spUpdateFieldValueParameter.Add("EMAIL", txtSpEmail.Text.Trim());
                    spUpdateFieldValueParameter.Add("FAXNUMBER", txtSpFaxNo.Text.Trim());
                    AuditUpdateAddress();

                    bool updateIsSuccess = adtEmp.UpdateAddress(ref DbConn, true, spUpdateFieldValueParameter, spUpdateKeyValueParameter, IsEaddress);
                    if (!updateIsSuccess)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    // Address lines are upper-cased for the profile, while the other spouse fields
                    // are only trimmed.
                    Dictionary<string, object> spUpdateEmpProfileFieldValueParameter = new Dictionary<string, object>();
                    spUpdateEmpProfileFieldValueParameter.Add("SPOUSE_ADDRESS1", txtSpAddress1.Text.ToUpper());
                    spUpdateEmpProfileFieldValueParameter.Add("SPOUSE_ADDRESS2", txtSpAddress2.Text.ToUpper());
                    spUpdateEmpProfileFieldValueParameter.Add("SPOUSE_ADDRESS3", txtSpAddress3.Text.ToUpper());
                    spUpdateEmpProfileFieldValueParameter.Add("SPOUSE_EMAIL", txtSpEmail.Text.Trim());
                    spUpdateEmpProfileFieldValueParameter.Add("SPOUSE_FAX", txtSpFaxNo.Text.Trim());
                    spUpdateEmpProfileFieldValueParameter.Add("SPOUSE_NAME", txtSpouseName.Text.Trim());
                    spUpdateEmpProfileFieldValueParameter.Add("SPOUSE_MPHONE", txtSpMobileNo.Text.Trim());
                    spUpdateEmpProfileFieldValueParameter.Add("SPOUSE_PHONE", txtSpHomePhoneNo.Text.Trim());
                    spUpdateEmpProfileFieldValueParameter.Add("SPOUSE_POSTAL", txtSpPostalCode.Text.Trim());
                    Dictionary<string, object> spUpdateEmpProfileKeyValueParameter = new Dictionary<string, object>();
                    spUpdateEmpProfileKeyValueParameter.Add("EMP_NO", empID);

                    if (!adtEmp.UpdateEmpProfile(ref DbConn, true, spUpdateEmpProfileFieldValueParameter, spUpdateEmpProfileKeyValueParameter))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                    // The spouse record is reloaded, and the selector stays on "3".
                    addType = "3";
                    GetSpAdd();
                    MsgBox.UpdateSuccess(this.Page);
                    lblMessageSpouseAddress.Text = "UPDATE SUCCESSFUL.";
                    ddlAddressSelector.SelectedValue = "3";
                }
                catch (Exception ex)
                {
                    MsgBox.ErrCatch(this.Page, ex);
                }
            }
            else if (ddlAddressSelector.SelectedValue == "4")
            {
                // Emergency contact 1 save updates the type "4" row. It then copies the address
                // lines, postal code, relationship code, contact name and home phone to the
                // profile's emergency columns.
                try
                {
                    Dictionary<string, object> ec1UpdateKeyValueParameter = new Dictionary<string, object>();
                    ec1UpdateKeyValueParameter.Add("ADDRESSTYPE", "4");
                    ec1UpdateKeyValueParameter.Add("EMP_NO", empID);

                    Dictionary<string, object> ec1UpdateFieldValueParameter = new Dictionary<string, object>();
                    ec1UpdateFieldValueParameter.Add("EMERGENCYCONTACT", txtEc1ContactPerson.Text.Trim());
                    // The relationship is saved as the dropdown's value. An empty value is the
                    // blank first item.
                    ec1UpdateFieldValueParameter.Add("CONTACTRELATIONSHIP", ddlEc1Relationship.SelectedValue);
                    ec1UpdateFieldValueParameter.Add("HOMENO", txtEc1HoneNo.Text.Trim());
                    ec1UpdateFieldValueParameter.Add("ADDRESS1", txtEc1Address1.Text.Trim());
                    ec1UpdateFieldValueParameter.Add("ADDRESS2", txtEc1Address2.Text.Trim());
                    ec1UpdateFieldValueParameter.Add("ADDRESS3", txtEc1Address3.Text.Trim());
                    ec1UpdateFieldValueParameter.Add("STREETNAME", txtEc1StreetName.Text.Trim());
                    ec1UpdateFieldValueParameter.Add("POSTAL", txtEc1PostalCode.Text.Trim());
                    ec1UpdateFieldValueParameter.Add("COUNTRY", ddlCountry.SelectedValue);
                    ec1UpdateFieldValueParameter.Add("PHONENUMBER", txtEc1HomePhoneNO.Text.Trim());
                    ec1UpdateFieldValueParameter.Add("MOBILENUMBER", txtEc1MobileNo.Text.Trim());
                    ec1UpdateFieldValueParameter.Add("OFFICEPHONE", txtEc1OfficePhoneNo.Text.Trim());
                    ec1UpdateFieldValueParameter.Add("OFFICEEXT", txtEc1OfficePhoneExtend.Text.Trim());
                    ec1UpdateFieldValueParameter.Add("EMAIL", txtEc1Email.Text.Trim());
                    ec1UpdateFieldValueParameter.Add("FAXNUMBER", txtEc1FaxNo.Text.Trim());

                    AuditUpdateAddress();

                    bool updateIsSuccess = adtEmp.UpdateAddress(ref DbConn, true, ec1UpdateFieldValueParameter, ec1UpdateKeyValueParameter, IsEaddress);
                    if (!updateIsSuccess)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    Dictionary<string, object> ec1UpdateEmpProfileFieldValueParameter = new Dictionary<string, object>();
                    ec1UpdateEmpProfileFieldValueParameter.Add("EMG_ADDRESS1", txtEc1Address1.Text.Trim());
                    ec1UpdateEmpProfileFieldValueParameter.Add("EMG_ADDRESS2", txtEc1Address2.Text.Trim());
                    ec1UpdateEmpProfileFieldValueParameter.Add("EMG_ADDRESS3", txtEc1Address3.Text.Trim());
                    ec1UpdateEmpProfileFieldValueParameter.Add("EMG_POSTAL", txtEc1PostalCode.Text.Trim());
                    ec1UpdateEmpProfileFieldValueParameter.Add("EMG_CONTACT_RELATION", ddlEc1Relationship.SelectedValue);
                    ec1UpdateEmpProfileFieldValueParameter.Add("EMERGENCY_CONTACT", txtEc1ContactPerson.Text.Trim());
                    ec1UpdateEmpProfileFieldValueParameter.Add("EMG_TEL", txtEc1HomePhoneNO.Text.Trim());
                    Dictionary<string, object> ec1UpdateEmpProfileKeyValueParameter = new Dictionary<string, object>();
                    ec1UpdateEmpProfileKeyValueParameter.Add("EMP_NO", empID);

                    if (!adtEmp.UpdateEmpProfile(ref DbConn, true, ec1UpdateEmpProfileFieldValueParameter, ec1UpdateEmpProfileKeyValueParameter))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                    // The contact 1 record is reloaded, and the selector stays on "4".
                    addType = "4";
                    GetEc1Add();
                    MsgBox.UpdateSuccess(this.Page);
                    lblMessageEmerCon1.Text = "UPDATE SUCCESSFUL.";
                    ddlAddressSelector.SelectedValue = "4";
                }
                catch (Exception ex)
                {
                    MsgBox.ErrCatch(this.Page, ex);
                }
            }
            else if (ddlAddressSelector.SelectedValue == "5")
            {
                // Emergency contact 2 save updates the type "5" row. It then copies to the
                // profile's second emergency columns EMG_ID, EMG_ALIAS, EMG_TEL2, EMG_ADDR21 to
                // EMG_ADDR23 and EMG_POSTAL2.
                try
                {
                    Dictionary<string, object> ec2UpdateKeyValueParameter = new Dictionary<string, object>();
                    ec2UpdateKeyValueParameter.Add("ADDRESSTYPE", "5");
                    ec2UpdateKeyValueParameter.Add("EMP_NO", empID);

                    Dictionary<string, object> ec2UpdateFieldValueParameter = new Dictionary<string, object>();
                    ec2UpdateFieldValueParameter.Add("EMERGENCYCONTACT", txtEc2ContactPerson.Text.Trim());
                    ec2UpdateFieldValueParameter.Add("CONTACTRELATIONSHIP", ddlEc2Relationship.SelectedValue);
                    ec2UpdateFieldValueParameter.Add("HOMENO", txtEc2HomeNo.Text.Trim());
                    ec2UpdateFieldValueParameter.Add("ADDRESS1", txtEc2Address1.Text.Trim());
                    ec2UpdateFieldValueParameter.Add("ADDRESS2", txtEc2Address2.Text.Trim());
                    ec2UpdateFieldValueParameter.Add("ADDRESS3", txtEc2Address3.Text.Trim());
                    ec2UpdateFieldValueParameter.Add("STREETNAME", txtEc2StreetName.Text.Trim());
                    ec2UpdateFieldValueParameter.Add("POSTAL", txtEc2PostalCode.Text.Trim());
                    ec2UpdateFieldValueParameter.Add("COUNTRY", ddlCountry.SelectedValue);
                    ec2UpdateFieldValueParameter.Add("PHONENUMBER", txtEc2HomePhoneNo.Text.Trim());
                    ec2UpdateFieldValueParameter.Add("MOBILENUMBER", txtEc2MobileNo.Text.Trim());
                    ec2UpdateFieldValueParameter.Add("OFFICEPHONE", txtEc2OfficePhoneNo.Text.Trim());
                    ec2UpdateFieldValueParameter.Add("OFFICEEXT", txtEc2OfficeExtend.Text.Trim());
                    ec2UpdateFieldValueParameter.Add("EMAIL", txtEc2Email.Text.Trim());

                    AuditUpdateAddress();

                    ec2UpdateFieldValueParameter.Add("FAXNUMBER", txtEc2FaxNo.Text.Trim());
                    bool updateIsSuccess = adtEmp.UpdateAddress(ref DbConn, true, ec2UpdateFieldValueParameter, ec2UpdateKeyValueParameter, IsEaddress);
                    if (!updateIsSuccess)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    Dictionary<string, object> ec2UpdateEmpProfileFieldValueParameter = new Dictionary<string, object>();
                    ec2UpdateEmpProfileFieldValueParameter.Add("EMG_ID", txtEc2ContactPerson.Text.Trim());
                    ec2UpdateEmpProfileFieldValueParameter.Add("EMG_ALIAS", ddlEc2Relationship.SelectedValue);
                    ec2UpdateEmpProfileFieldValueParameter.Add("EMG_TEL2", txtEc2HomePhoneNo.Text.Trim());
                    ec2UpdateEmpProfileFieldValueParameter.Add("EMG_ADDR21", txtEc2Address1.Text.Trim());
                    ec2UpdateEmpProfileFieldValueParameter.Add("EMG_ADDR22", txtEc2Address2.Text.Trim());
                    ec2UpdateEmpProfileFieldValueParameter.Add("EMG_ADDR23", txtEc2Address3.Text.Trim());
                    ec2UpdateEmpProfileFieldValueParameter.Add("EMG_POSTAL2", txtEc2PostalCode.Text.Trim());
                    Dictionary<string, object> ec2UpdateEmpProfileKeyValueParameter = new Dictionary<string, object>();
                    ec2UpdateEmpProfileKeyValueParameter.Add("EMP_NO", empID);

                    if (!adtEmp.UpdateEmpProfile(ref DbConn, true, ec2UpdateEmpProfileFieldValueParameter, ec2UpdateEmpProfileKeyValueParameter))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                    // The contact 2 record is reloaded with a success message.
                    addType = "5";
                    GetEc2Add();
                    MsgBox.UpdateSuccess(this.Page);
                    lblMessageEmerCon2.Text = "UPDATE SUCCESSFUL.";
                    ddlAddressSelector.SelectedValue = "";
                }
                catch (Exception ex)
                {
                    MsgBox.ErrCatch(this.Page, ex);
                }

            }
            // Common ending for every branch, also reached after a caught exception: re-enable the
            // selectors, apply access again, refresh paging and close the connection.
            ddlEnableDisable(true);
            btnEnableDisable(true);
            UserAccess();
            if (Page.IsValid)
            {
                SetDirtyOff();
            }
            MoveButtonDisable();
            CloseDB();
        }
        #endregion

        #region Get Address
        /// <summary>
        /// Loads the type "1" row for empID into the formatted panel. In search mode it saves the
        /// employee to ViewState so later postbacks can recover it. Only the first row is used, and
        /// only if its ADDRESSTYPE is "1". Then the selector and radio are set, hfHasRecord becomes
        /// "T" and the ADDRESSID goes to ViewState for auditing. With no row it shows a message,
        /// sets hfHasRecord to "F" and clears the panel. A failed query returns early, and
        /// exceptions are shown.
        /// </summary>
        private void GetFormatAddress()
        {
            try
            {
                // getOneAddress leaves its rows in DbConn.dbDataSet under the name "dtGetAdd",
                // which is read below.
                bool isSuccess = adtEmp.getOneAddress(ref DbConn, "dtGetAdd", false, "1", empID);
                if (sShowDropdownList == "F")
                {
                    ViewState["vsEmpNo"] = empID;
                    if (empName != null)
                    {
                        ViewState["vsEmpName"] = empName;
                    }
                }
                // The error prompt comes after the ViewState update, so the employee is remembered
                // even when the query fails.
                if (!isSuccess)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }
                if (DbConn.dbDataSet.Tables["dtGetAdd"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["dtGetAdd"].Rows[0];

                    // The type is taken from the row itself, and the fields are copied only when
                    // it is the expected "1".
                    addType = dr["ADDRESSTYPE"].ToString().Trim();

                    if (addType == "1")
                    {
                        txtSgBlockNo.Text = dr["BLOCKNO"].ToString().Trim();
                        txtSgStreetName.Text = dr["STREETNAME"].ToString().Trim();
                        txtSgApartmentNo.Text = dr["UNIT"].ToString().Trim();
                        txtSgFloorNo.Text = dr["LEVEL"].ToString().Trim();
                        txtSgBuilding.Text = dr["BUILDING"].ToString().Trim();
                        txtSgPostalCode.Text = dr["POSTAL"].ToString().Trim();
                        txtSgOfficePhoneNo.Text = dr["OFFICEPHONE"].ToString().Trim();
                        txtSgOfficeExtension.Text = dr["OFFICEEXT"].ToString().Trim();
                        txtSgHomePhone.Text = dr["PHONENUMBER"].ToString().Trim();
                        txtSgMobileNo.Text = dr["MOBILENUMBER"].ToString().Trim();
                        txtSgEmail.Text = dr["EMAIL"].ToString().Trim();
                        txtSgFaxNo.Text = dr["FAXNUMBER"].ToString().Trim();
                        string countryName = dr["COUNTRY"].ToString().Trim();
                        // The stored country is looked up by item text but selected by value, so
                        // it is selected only when that item's value equals its text. Otherwise
                        // the current country stays.
                        if (ddlCountry.Items.FindByText(countryName) != null)
                        {
                            ddlCountry.SelectedValue = countryName.Trim();
                        }
                        ddlAddressSelector.SelectedValue = addType;
                        rdoLocalAddress.SelectedValue = "F";
                        // hfHasRecord tells the page whether a stored row was found ("T") or not
                        // ("F").
                        hfHasRecord.Value = "T";
                        // The ADDRESSID is kept in ViewState because AuditUpdateAddress runs on a
                        // later postback, after the fields have reset.
                        ViewState["localaddressid"] = dr["ADDRESSID"].ToString();
                    }
                }
                else
                {
                    lblErrMsgResident.Text = "No Record Found.";
                    hfHasRecord.Value = "F";
                    Clear();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }

        /// <summary>
        /// Follows the same steps as GetFormatAddress for type "2" in the overseas panel, using
        /// table "dtGetOverSeaAdd" and ViewState key "osaddressid". Here the search-mode ViewState
        /// update happens before the query.
        /// </summary>
        private void GetOsAdd()
        {
            try
            {
                if (sShowDropdownList == "F")
                {
                    ViewState["vsEmpNo"] = empID;
                    if (empName != null)
                    {
                        ViewState["vsEmpName"] = empName;
                    }
                }
                if (!adtEmp.getOneAddress(ref DbConn, "dtGetOverSeaAdd", false, "2", empID))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }
                if (DbConn.dbDataSet.Tables["dtGetOverSeaAdd"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["dtGetOverSeaAdd"].Rows[0];

                    addType = dr["ADDRESSTYPE"].ToString().Trim();

                    if (addType == "2")
                    {
                        txtOsHomeNo.Text = dr["HOMENO"].ToString().Trim();
                        txtOsAddress1.Text = dr["ADDRESS1"].ToString().Trim();
                        txtOsAddress2.Text = dr["ADDRESS2"].ToString().Trim();
                        txtOsAddress3.Text = dr["ADDRESS3"].ToString().Trim();
                        txtOsStreetName.Text = dr["STREETNAME"].ToString().Trim();
                        string countryName = dr["COUNTRY"].ToString().Trim();
                        // Same text-lookup and value-select rule as in GetFormatAddress: the
                        // item's value must equal its text.
                        if (ddlCountry.Items.FindByText(countryName) != null)
                        {
                            ddlCountry.SelectedValue = countryName.Trim();
                        }
                        txtOsHomePhoneNo.Text = dr["PHONENUMBER"].ToString().Trim();
                        txtOsMobileNo.Text = dr["MOBILENUMBER"].ToString().Trim();
                        txtOsPostalCode.Text = dr["POSTAL"].ToString().Trim();
                        txtOsOfficePhoneNo.Text = dr["OFFICEPHONE"].ToString().Trim();
                        txtOsOfficePhoneExt.Text = dr["OFFICEEXT"].ToString().Trim();
                        txtOsEmail.Text = dr["EMAIL"].ToString().Trim();
                        txtOsFaxNo.Text = dr["FAXNUMBER"].ToString().Trim();
                        ddlAddressSelector.SelectedValue = addType;
                        hfHasRecord.Value = "T";
                        ViewState["osaddressid"] = dr["ADDRESSID"].ToString();
                    }
                }
                else
                {
                    lblErrOverSea.Text = "No Record Found.";
                    hfHasRecord.Value = "F";
                    Clear();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }
        /// <summary>
        /// Follows the same steps for type "3" in the spouse panel, using table "dtGetSpouseAdd"
        /// and ViewState key "spaddressid".
        /// </summary>
        private void GetSpAdd()
        {
            try
            {
                if (sShowDropdownList == "F")
                {
                    ViewState["vsEmpNo"] = empID;
                    if (empName != null)
                    {
                        ViewState["vsEmpName"] = empName;
                    }
                }
                if (!adtEmp.getOneAddress(ref DbConn, "dtGetSpouseAdd", false, "3", empID))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }
                if (DbConn.dbDataSet.Tables["dtGetSpouseAdd"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["dtGetSpouseAdd"].Rows[0];

                    addType = dr["ADDRESSTYPE"].ToString().Trim();

                    if (addType == "3")
                    {
                        txtSpouseName.Text = dr["SPOUSENAME"].ToString().Trim();
                        txtSpHomeNo.Text = dr["HOMENO"].ToString().Trim();
                        txtSpAddress1.Text = dr["ADDRESS1"].ToString().Trim();
                        txtSpAddress2.Text = dr["ADDRESS2"].ToString().Trim();
                        txtSpAddress3.Text = dr["ADDRESS3"].ToString().Trim();
                        txtSpStreetName.Text = dr["STREETNAME"].ToString().Trim();
                        string countryName = dr["COUNTRY"].ToString().Trim();
                        if (ddlCountry.Items.FindByText(countryName) != null)
                        {
                            ddlCountry.SelectedValue = countryName.Trim();
                        }
                        txtSpHomePhoneNo.Text = dr["PHONENUMBER"].ToString().Trim();
                        txtSpMobileNo.Text = dr["MOBILENUMBER"].ToString().Trim();
                        txtSpPostalCode.Text = dr["POSTAL"].ToString().Trim();
                        txtSpOfficePhoneNo.Text = dr["OFFICEPHONE"].ToString().Trim();
                        txtSpOfficePhoneExtend.Text = dr["OFFICEEXT"].ToString().Trim();
                        txtSpEmail.Text = dr["EMAIL"].ToString().Trim();
                        txtSpFaxNo.Text = dr["FAXNUMBER"].ToString().Trim();
                        ddlAddressSelector.SelectedValue = addType;
                        hfHasRecord.Value = "T";
                        ViewState["spaddressid"] = dr["ADDRESSID"].ToString();
                    }
                }
                else
                {
                    lblErrmsgSpouse.Text = "NO Record Found.";
                    hfHasRecord.Value = "F";
                    Clear();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }
        /// <summary>
        /// Follows the same steps for type "4" in the emergency contact 1 panel, using table
        /// "dtGetEc1Add" and ViewState key "ec1addressid". A stored relationship is selected only
        /// if its code is among the list values.
        /// </summary>
        private void GetEc1Add()
        {
            try
            {
                if (sShowDropdownList == "F")
                {
                    ViewState["vsEmpNo"] = empID;
                    if (empName != null)
                    {
                        ViewState["vsEmpName"] = empName;
                    }
                }
                if (!adtEmp.getOneAddress(ref DbConn, "dtGetEc1Add", false, "4", empID))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }

                if (DbConn.dbDataSet.Tables["dtGetEc1Add"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["dtGetEc1Add"].Rows[0];

                    addType = dr["ADDRESSTYPE"].ToString().Trim();

                    if (addType == "4")
                    {
                        txtEc1ContactPerson.Text = dr["EMERGENCYCONTACT"].ToString().Trim();
                        string ec1ContactRelation = dr["CONTACTRELATIONSHIP"].ToString().Trim();
                        // A relationship code no longer among the list values leaves the dropdown
                        // on its current item.
                        if (ddlEc1Relationship.Items.FindByValue(ec1ContactRelation) != null)
                        {
                            ddlEc1Relationship.SelectedValue = ec1ContactRelation;
                        }
                        txtEc1HoneNo.Text = dr["HOMENO"].ToString().Trim();
                        txtEc1Address1.Text = dr["ADDRESS1"].ToString().Trim();
                        txtEc1Address2.Text = dr["ADDRESS2"].ToString().Trim();
                        txtEc1Address3.Text = dr["ADDRESS3"].ToString().Trim();
                        txtEc1StreetName.Text = dr["STREETNAME"].ToString().Trim();
                        string countryName = dr["COUNTRY"].ToString().Trim();
                        if (ddlCountry.Items.FindByText(countryName) != null)
                        {
                            ddlCountry.SelectedValue = countryName.Trim();
                        }
                        txtEc1HomePhoneNO.Text = dr["PHONENUMBER"].ToString().Trim();
                        txtEc1MobileNo.Text = dr["MOBILENUMBER"].ToString().Trim();
                        txtEc1PostalCode.Text = dr["POSTAL"].ToString().Trim();
                        txtEc1OfficePhoneNo.Text = dr["OFFICEPHONE"].ToString().Trim();
                        txtEc1OfficePhoneExtend.Text = dr["OFFICEEXT"].ToString().Trim();
                        txtEc1Email.Text = dr["EMAIL"].ToString().Trim();
                        txtEc1FaxNo.Text = dr["FAXNUMBER"].ToString().Trim();
                        ddlAddressSelector.SelectedValue = addType;
                        hfHasRecord.Value = "T";
                        ViewState["ec1addressid"] = dr["ADDRESSID"].ToString();
                    }
                }
                else
                {
                    lblErrMsgEc1.Text = "No Record Found";
                    hfHasRecord.Value = "F";
                    Clear();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }
        /// <summary>
        /// Follows the same steps for type "5" in the emergency contact 2 panel, using table
        /// "dtGetEc2Add" and ViewState key "ec2addressid".
        /// </summary>
        private void GetEc2Add()
        {
            try
            {
                if (sShowDropdownList == "F")
                {
                    ViewState["vsEmpNo"] = empID;
                    if (empName != null)
                    {
                        ViewState["vsEmpName"] = empName;
                    }
                }
                if (!adtEmp.getOneAddress(ref DbConn, "dtGetEc2Add", false, "5", empID))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }

                if (DbConn.dbDataSet.Tables["dtGetEc2Add"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["dtGetEc2Add"].Rows[0];

                    addType = dr["ADDRESSTYPE"].ToString().Trim();

                    if (addType == "5")
                    {
                        txtEc2ContactPerson.Text = dr["EMERGENCYCONTACT"].ToString().Trim();
                        string ec2ContactRelation = dr["CONTACTRELATIONSHIP"].ToString().Trim();
                        if (ddlEc2Relationship.Items.FindByValue(ec2ContactRelation) != null)
                        {
                            ddlEc2Relationship.SelectedValue = ec2ContactRelation;
                        }
                        txtEc2HomeNo.Text = dr["HOMENO"].ToString().Trim();
                        txtEc2Address1.Text = dr["ADDRESS1"].ToString().Trim();
                        txtEc2Address2.Text = dr["ADDRESS2"].ToString().Trim();
                        txtEc2Address3.Text = dr["ADDRESS3"].ToString().Trim();
                        txtEc2StreetName.Text = dr["STREETNAME"].ToString().Trim();
                        string countryName = dr["COUNTRY"].ToString().Trim();
                        if (ddlCountry.Items.FindByText(countryName) != null)
                        {
                            ddlCountry.SelectedValue = countryName.Trim();
                        }
                        txtEc2HomePhoneNo.Text = dr["PHONENUMBER"].ToString().Trim();
                        txtEc2MobileNo.Text = dr["MOBILENUMBER"].ToString().Trim();
                        txtEc2PostalCode.Text = dr["POSTAL"].ToString().Trim();
                        txtEc2OfficePhoneNo.Text = dr["OFFICEPHONE"].ToString().Trim();
                        txtEc2OfficeExtend.Text = dr["OFFICEEXT"].ToString().Trim();
                        txtEc2Email.Text = dr["EMAIL"].ToString().Trim();
                        txtEc2FaxNo.Text = dr["FAXNUMBER"].ToString().Trim();
                        ddlAddressSelector.SelectedValue = addType;
                        hfHasRecord.Value = "T";
                        ViewState["ec2addressid"] = dr["ADDRESSID"].ToString();
                    }
                }
                else
                {
                    lblErrMsgEc2.Text = "No Record Found.";
                    hfHasRecord.Value = "F";
                    Clear();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }

        /// <summary>
        /// Follows the same steps for type "6" into the unformatted panel, using table
        /// "dtGetOtherAdd" and ViewState key "ufaddressid".
        /// </summary>
        private void GetUnformatAddress()
        {
            try
            {
                if (sShowDropdownList == "F")
                {
                    ViewState["vsEmpNo"] = empID;
                    if (empName != null)
                    {
                        ViewState["vsEmpName"] = empName;
                    }
                }
                if (!adtEmp.getOneAddress(ref DbConn, "dtGetOtherAdd", false, "6", empID))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }
                if (DbConn.dbDataSet.Tables["dtGetOtherAdd"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["dtGetOtherAdd"].Rows[0];

                    addType = dr["ADDRESSTYPE"].ToString().Trim();

                    if (addType == "6")
                    {
                        txtOtherAddress1.Text = dr["ADDRESS1"].ToString().Trim();
                        txtOtherAddress2.Text = dr["ADDRESS2"].ToString().Trim();
                        txtOtherAddress3.Text = dr["ADDRESS3"].ToString().Trim();
                        string countryName = dr["COUNTRY"].ToString().Trim();
                        if (ddlCountry.Items.FindByText(countryName) != null)
                        {
                            ddlCountry.SelectedValue = countryName.Trim();
                        }
                        txtOtherHomePhone.Text = dr["PHONENUMBER"].ToString().Trim();
                        txtOtherMobilePhone.Text = dr["MOBILENUMBER"].ToString().Trim();
                        txtOtherPostalCode.Text = dr["POSTAL"].ToString().Trim();
                        txtOtherOfficePhone.Text = dr["OFFICEPHONE"].ToString().Trim();
                        txtOtherOfficePhoneExt.Text = dr["OFFICEEXT"].ToString().Trim();
                        txtOtherEmail.Text = dr["EMAIL"].ToString().Trim();
                        txtOtherFax.Text = dr["FAXNUMBER"].ToString().Trim();
                        // The unformatted record is shown under the local selector, so a found row
                        // sets the selector to "1" and the radio to "U", not "6".
                        ddlAddressSelector.SelectedValue = "1";
                        rdoLocalAddress.SelectedValue = "U";
                        hfHasRecord.Value = "T";
                        ViewState["ufaddressid"] = dr["ADDRESSID"].ToString();
                    }
                }
                else
                {
                    lblErrOtherMessage.Text = "No Record Found.";
                    hfHasRecord.Value = "F";
                    Clear();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }

        #endregion "Local Address End"

        #region "Copy Address"
        /// <summary>
        /// When ticked, copies emergency contact 1's stored row (type "4") into contact 2's row
        /// (type "5"). The contact name and relationship typed on screen are kept, ISDEFAULT is set
        /// to "T", and the change is audited and reloaded. Unticking does nothing. If contact 1 has
        /// no row, the box is unticked with a message. The writes pass false as the second adapter
        /// argument, where the save handlers pass true.
        /// </summary>
        protected void chkCopyEc2_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkCopyEc2.Checked)
            {
                return;
            }
            OpenDB();
            addType = "5";
            // Rows are created for every type first, so the later update has a type "5" row to
            // change.
            InsertDefaultAddress();
            // OpenTableAdd leaves the type "4" rows under the name "dtEc1Address".
            if (!adtEmp.OpenTableAdd(ref DbConn, false, "dtEc1Address", empID, "4"))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            DataTable dt = DbConn.dbDataSet.Tables["dtEc1Address"];
            if (dt.Rows.Count > 0)
            {
                // Values are read from the first row of the underlying table, and the DataView
                // applies no filter.
                DataView dr = new DataView(dt);
                try
                {
                    Dictionary<string, object> dicEmpNo = new Dictionary<string, object>();
                    dicEmpNo.Add("EMP_NO", empID);
                    dicEmpNo.Add("ADDRESSTYPE", "5");

                    Dictionary<string, object> dicUpdate = new Dictionary<string, object>();
                    dicUpdate.Add("EMERGENCYCONTACT", txtEc2ContactPerson.Text.Trim());
                    dicUpdate.Add("CONTACTRELATIONSHIP", ddlEc2Relationship.SelectedValue);
                    dicUpdate.Add("HOMENO", dr.Table.Rows[0]["HOMENO"]);
                    dicUpdate.Add("ADDRESS1", dr.Table.Rows[0]["ADDRESS1"]);
                    dicUpdate.Add("ADDRESS2", dr.Table.Rows[0]["ADDRESS2"]);
                    dicUpdate.Add("ADDRESS3", dr.Table.Rows[0]["ADDRESS3"]);
                    dicUpdate.Add("STREETNAME", dr.Table.Rows[0]["STREETNAME"]);
                    dicUpdate.Add("POSTAL", dr.Table.Rows[0]["POSTAL"]);
                    dicUpdate.Add("COUNTRY", dr.Table.Rows[0]["COUNTRY"]);
                    dicUpdate.Add("PHONENUMBER", dr.Table.Rows[0]["PHONENUMBER"]);
                    dicUpdate.Add("ISDEFAULT", "T");
                    // The audit is built from the on-screen controls of the selected type.
                    AuditInsertAddress();

                    if (!adtEmp.UpdateAddress(ref DbConn, false, dicUpdate, dicEmpNo, IsEaddress))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    //Reload
                    addType = "5";  //Emergency Contact Address
                    // Reloading shows the copied data and records its ADDRESSID in ViewState for
                    // later audits.
                    GetEc2Add();
                    ddlAddressSelector.SelectedValue = "5";
                    ddlEnableDisable(true);
                    btnEnableDisable(true);
                    UserAccess();
                }
                catch (Exception ex)
                {
                    MsgBox.ErrCatch(this.Page, ex);
                    CloseDB();
                }
            }
            else
            {
                // Without a contact 1 row the box is unticked, so ticking it again retries the
                // copy.
                MsgBox.MsgPrompt(this.Page, "Emergency Contact 1 record not found.");
                lblErrMsgEc2.Text = "Emergency Contact 1 record not found.";
                chkCopyEc2.Checked = false;
            }
            CloseDB();
        }
        /// <summary>
        /// When ticked, copies the employee's unformatted local row (type "6") into the spouse row
        /// (type "3"). BLOCKNO fills HOMENO, while street, address lines, postal code, country and
        /// trimmed phone are copied over. The spouse name comes from the textbox, and ISDEFAULT is
        /// set to "T". Unticking does nothing, and a missing employee row shows a message beside
        /// the spouse panel.
        /// </summary>
        protected void chkCopySpousAddress_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkCopySpousAddress.Checked)
            {
                return;
            }
            addType = "3";
            OpenDB();
            InsertDefaultAddress();
            if (!adtEmp.OpenTableAdd(ref DbConn, false, "dtEmpAddress", empID, "6"))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            DataTable dt = DbConn.dbDataSet.Tables["dtEmpAddress"];
            if (dt.Rows.Count > 0)
            {
                DataView dr = new DataView(dt);
                try
                {
                    Dictionary<string, object> dicEmpNo = new Dictionary<string, object>();
                    dicEmpNo.Add("EMP_NO", empID);
                    dicEmpNo.Add("ADDRESSTYPE", "3");

                    Dictionary<string, object> dicUpdate = new Dictionary<string, object>();
                    dicUpdate.Add("SPOUSENAME", txtSpouseName.Text.Trim());
                    // The block number of the source row becomes the spouse row's home number.
                    dicUpdate.Add("HOMENO", dr.Table.Rows[0]["BLOCKNO"]);
                    dicUpdate.Add("STREETNAME", dr.Table.Rows[0]["STREETNAME"]);
                    dicUpdate.Add("ADDRESS1", dr.Table.Rows[0]["ADDRESS1"]);
                    dicUpdate.Add("ADDRESS2", dr.Table.Rows[0]["ADDRESS2"]);
                    dicUpdate.Add("ADDRESS3", dr.Table.Rows[0]["ADDRESS3"]);
                    dicUpdate.Add("POSTAL", dr.Table.Rows[0]["POSTAL"]);
                    dicUpdate.Add("COUNTRY", dr.Table.Rows[0]["COUNTRY"]);
                    dicUpdate.Add("PHONENUMBER", dr.Table.Rows[0]["PHONENUMBER"].ToString().Trim());
                    dicUpdate.Add("ISDEFAULT", "T");
                    AuditInsertAddress();
                    if (!adtEmp.UpdateAddress(ref DbConn, false, dicUpdate, dicEmpNo, IsEaddress))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    //Reload

                    addType = "3";
                    // The spouse record is reloaded and the selector switched to "3" so the copied
                    // values are visible.
                    GetSpAdd();
                    ddlAddressSelector.SelectedValue = "3";
                    ddlEnableDisable(true);
                    btnEnableDisable(true);
                    UserAccess();
                }
                catch (Exception ex)
                {
                    MsgBox.ErrCatch(this.Page, ex);
                    CloseDB();
                }
            }
            else
            {
                lblErrmsgSpouse.Text = "Employee's Address not found.";
            }
            CloseDB();
        }
        /// <summary>
        /// When ticked, copies the employee's unformatted local row (type "6") into emergency
        /// contact 1's row (type "4"). The contact name and relationship typed on screen are kept,
        /// BLOCKNO becomes HOMENO, and ISDEFAULT is set to "T". With no employee row, the message
        /// goes to the contact 1 label and a prompt.
        /// </summary>
        protected void chkCopyEc1_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkCopyEc1.Checked)
            {
                return;
            }
            addType = "4";
            OpenDB();
            InsertDefaultAddress();
            // The source table name matches the spouse copy's, and each call reloads it for the
            // current employee.
            if (!adtEmp.OpenTableAdd(ref DbConn, false, "dtEmpAddress", empID, "6"))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            DataTable dt = DbConn.dbDataSet.Tables["dtEmpAddress"];
            if (dt.Rows.Count > 0)
            {
                DataView dr = new DataView(dt);
                try
                {
                    Dictionary<string, object> dicEmpNo = new Dictionary<string, object>();
                    dicEmpNo.Add("EMP_NO", empID);
                    dicEmpNo.Add("ADDRESSTYPE", "4");

                    Dictionary<string, object> dicUpdate = new Dictionary<string, object>();
                    dicUpdate.Add("EMERGENCYCONTACT", txtEc1ContactPerson.Text.Trim());
                    dicUpdate.Add("CONTACTRELATIONSHIP", ddlEc1Relationship.SelectedValue);
                    dicUpdate.Add("HOMENO", dr.Table.Rows[0]["BLOCKNO"]);
                    dicUpdate.Add("STREETNAME", dr.Table.Rows[0]["STREETNAME"]);
                    dicUpdate.Add("ADDRESS1", dr.Table.Rows[0]["ADDRESS1"]);
                    dicUpdate.Add("ADDRESS2", dr.Table.Rows[0]["ADDRESS2"]);
                    dicUpdate.Add("ADDRESS3", dr.Table.Rows[0]["ADDRESS3"]);
                    dicUpdate.Add("POSTAL", dr.Table.Rows[0]["POSTAL"]);
                    dicUpdate.Add("COUNTRY", dr.Table.Rows[0]["COUNTRY"]);
                    dicUpdate.Add("PHONENUMBER", dr.Table.Rows[0]["PHONENUMBER"]);
                    dicUpdate.Add("ISDEFAULT", "T");
                    AuditInsertAddress();

                    if (!adtEmp.UpdateAddress(ref DbConn, false, dicUpdate, dicEmpNo, IsEaddress))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    //Reload
                    addType = "4";  //Emergency Contact Address
                    // The contact 1 record is reloaded and the selector switched to "4".
                    GetEc1Add();
                    lblMessageSpouseAddress.Text = "SAVE SUCCESSFUL.";
                    ddlAddressSelector.SelectedValue = "4";
                    ddlEnableDisable(true);
                    btnEnableDisable(true);
                    UserAccess();
                }
                catch (Exception ex)
                {
                    MsgBox.ErrCatch(this.Page, ex);
                    CloseDB();
                }
            }
            else
            {
                lblErrMsgEc1.Text = "Employee's Address not found.";
                MsgBox.ErrPrompt(this.Page, lblErrMsgEc1.Text);
            }
            CloseDB();
        }

        /// <summary>
        /// Registers a startup script that sets the base page's BP_bIsDirty hidden field to
        /// 'false', so loading or saving data does not raise the unsaved-changes prompt. Because
        /// the key 'setdirtyoff' is fixed, calling this more than once in a request registers the
        /// script once.
        /// </summary>
        public void SetDirtyOff()
        {
            string sScript = "";
            sScript = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            sScript += "dty.value='false';isClean=false;\r\n";
            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", sScript, true);
        }
        #endregion "Copy End"

        #region "hidden Button and Paginate"
        /// <summary>
        /// Postback target for choosing an employee in the browser, with the number and name
        /// arriving in hfGetEmpNo and hfEmpName. In search mode the number must be in the cached
        /// dtTemp. Otherwise the handler stops with a message and forgets the remembered employee,
        /// and a match updates the paging position and name. It then shows the employee, loads the
        /// selected type, and refreshes pay group, selection, dirty flag and paging.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            empID = hfGetEmpNo.Value.Trim();
            empName = hfEmpName.Value.Trim();
            if (sShowDropdownList == "F" && (!string.IsNullOrEmpty(empID)))
            {
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView dr = new DataView(dtTemp);
                // Same quote doubling as in empddlDatabinding keeps the RowFilter literal valid.
                dr.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                if (dr == null || dr.Count == 0)
                {
                    MsgBox.MsgPrompt(this.Page, empID + " id not found. Please type correct ID");
                    ViewState["vsEmpNo"] = null;
                    return;
                }
                // The matched row's SRNO becomes the new paging position, stored for Paginate and
                // MoveButtonDisable.
                intCurIndex = dr[0]["SRNO"].ToInt();
                empName = dr[0]["EMP_NAME"].ToString().Trim();
                ViewState["intCurIndex"] = intCurIndex;
            }

            // With an empty number the address panels are left as they were, and only the common
            // refresh below runs.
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
                    ddlEmployeeName.SelectedValue = empID; ;
                }
                // The panel switch repeats AddressSelectorChangeDatabind without its dirty-flag
                // reset, which is done further down instead.
                divLocalAddressSelector.Visible = false;
                if (ddlAddressSelector.SelectedValue == "1")
                {
                    divLocalAddressSelector.Visible = true;
                    LocalAddress();
                }
                else if (ddlAddressSelector.SelectedValue == "2")
                {
                    addType = "2";
                    oversea.Visible = true;
                    GetOsAdd();
                    singapore.Visible = false;
                    spouse.Visible = false;
                    ec1.Visible = false;
                    ec2.Visible = false;
                    others.Visible = false;
                }
                else if (ddlAddressSelector.SelectedValue == "3")
                {
                    addType = "3";
                    spouse.Visible = true;
                    GetSpAdd();
                    singapore.Visible = false;
                    oversea.Visible = false;
                    ec1.Visible = false;
                    ec2.Visible = false;
                    others.Visible = false;
                }
                else if (ddlAddressSelector.SelectedValue == "4")
                {
                    addType = "4";
                    ec1.Visible = true;
                    GetEc1Add();
                    singapore.Visible = false;
                    oversea.Visible = false;
                    spouse.Visible = false;
                    ec2.Visible = false;
                    others.Visible = false;
                }
                else
                {
                    addType = "5";
                    ec2.Visible = true;
                    GetEc2Add();
                    singapore.Visible = false;
                    oversea.Visible = false;
                    ec1.Visible = false;
                    spouse.Visible = false;
                    others.Visible = false;
                }
                UserAccess();
            }
            getEmpPayGroup(empID);
            EMSGlobal.GetSetSelectedID(ddlEmployeeID, txtEmployeeIDSearch, sShowDropdownList);
            SetDirtyOff();
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Handles first, prev, next and last commands; CommandArgument is lower-cased, so the case
        /// does not matter. Dropdown mode moves the ID list's SelectedIndex, while search mode
        /// moves a row index into the dtTemp cached in ViewState. Then the selected type is
        /// reloaded, and pay group, paging buttons and access are refreshed. Unknown commands keep
        /// the current employee.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();
            if (sShowDropdownList != "F")
            {
                // Dropdown mode reads the position and count from the ID list itself.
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
                        // "next" stops at the last index: with 5 employees at index 4, 4 < 4 is
                        // false and nothing moves.
                        if (intCurIndex < intTotalcount - 1)
                        {
                            ddlEmployeeID.SelectedIndex = intCurIndex + 1;
                        }
                        break;
                    case "last":
                        // "last" goes to count minus 1, so with 5 employees it selects index 4.
                        ddlEmployeeID.SelectedIndex = intTotalcount - 1;
                        intCurIndex = intTotalcount - 1;
                        break;
                    default:
                        break;
                }
                empID = ddlEmployeeID.SelectedValue.Trim();
                ddlEmployeeName.SelectedValue = empID;
            }
            if (sShowDropdownList == "F")
            {
                // Position, count and table come from ViewState written by empddlDatabinding and
                // the search handlers, and the casts unbox the stored ints.
                intCurIndex = (Int32)ViewState["intCurIndex"];
                intTotalcount = (Int32)ViewState["intTotalcount"];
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
                    default:
                        break;
                }
                ViewState["intCurIndex"] = intCurIndex;
                // The position is used directly as a row index, so it must follow the
                // EMP_NO-sorted order: index 0 is the smallest employee number.
                empID = dtTemp.Rows[intCurIndex]["EMP_NO"].ToString().Trim();
                txtEmployeeIDSearch.Text = empID;
                empName = dtTemp.Rows[intCurIndex]["EMP_NAME"].ToString().Trim();
                if (!string.IsNullOrEmpty(empName))
                {
                    txtEmployeeSearchName.Text = empName;
                }
            }
            // The reload follows the same type mapping as the other handlers, with the local radio
            // choosing between types "1" and "6".
            if (ddlAddressSelector.SelectedValue == "1")
            {
                if (rdoLocalAddress.SelectedValue == "F")
                {
                    addType = "1";
                    singapore.Visible = true;
                    GetFormatAddress();
                    oversea.Visible = false;
                    spouse.Visible = false;
                    ec1.Visible = false;
                    ec2.Visible = false;
                    others.Visible = false;

                }
                else
                {
                    addType = "6";
                    ec2.Visible = false;
                    GetUnformatAddress();
                    singapore.Visible = false;
                    oversea.Visible = false;
                    ec1.Visible = false;
                    spouse.Visible = false;
                    others.Visible = true;
                }
            }
            else if (ddlAddressSelector.SelectedValue == "2")
            {
                addType = "2";
                oversea.Visible = true;
                GetOsAdd();
                singapore.Visible = false;
                spouse.Visible = false;
                ec1.Visible = false;
                ec2.Visible = false;
                others.Visible = false;
            }
            else if (ddlAddressSelector.SelectedValue == "3")
            {
                addType = "3";
                spouse.Visible = true;
                GetSpAdd();
                singapore.Visible = false;
                oversea.Visible = false;
                ec1.Visible = false;
                ec2.Visible = false;
                others.Visible = false;
            }
            else if (ddlAddressSelector.SelectedValue == "4")
            {
                addType = "4";
                ec1.Visible = true;
                GetEc1Add();
                singapore.Visible = false;
                oversea.Visible = false;
                spouse.Visible = false;
                ec2.Visible = false;
                others.Visible = false;
            }
            else
            {
                addType = "5";
                ec2.Visible = true;
                GetEc2Add();
                singapore.Visible = false;
                oversea.Visible = false;
                ec1.Visible = false;
                spouse.Visible = false;
                others.Visible = false;
            }
            getEmpPayGroup(empID);
            MoveButtonDisable();
            UserAccess();
            CloseDB();
        }

        /// <summary>
        /// Refreshes the selectors' highlighting through SetBgColorEmployeeDatabind, then enables
        /// or greys out the paging buttons by position. Index 0 disables first and previous, and
        /// index count minus 1 disables next and last, so with one employee all four are off. In
        /// search mode with no stored position it returns after the highlighting.
        /// </summary>
        private void MoveButtonDisable()
        {
            bool isSuccess = adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID,
           ddlEmployeeID, ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName);
            // On failure the error is shown and DbConn closed, but the button state below is still
            // set from the controls and ViewState.
            if (!isSuccess)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }

            // Search mode takes the position from ViewState, while dropdown mode takes it from the
            // ID list.
            if (sShowDropdownList == "F")
            {
                if (ViewState["intCurIndex"] != null)
                {
                    intCurIndex = (Int32)ViewState["intCurIndex"];
                    intTotalcount = (Int32)ViewState["intTotalcount"];
                }
                else
                {
                    return;
                }
            }
            else
            {
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;
            }

            // Greyed buttons also switch to the "Bw" CSS class variant so they look inactive.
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

            // The last-position test is separate from the first, so a single employee disables
            // both pairs.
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
        /// <summary>
        /// Check For EmpID
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            // Search-mode load. It takes the typed ID, or the remembered ViewState ID when the box
            // is empty, and checks it against the cached dtTemp. A match stores the name and
            // paging position, loads the selected type, and remembers the employee in
            // Session["empIDSelected"] for later visits. An unknown ID clears the remembered one
            // and stops with a message.
            OpenDB();
            empID = txtEmployeeIDSearch.Text;
            if (string.IsNullOrEmpty(empID) && ViewState["vsEmpNo"] != null)
            {
                empID = (string)ViewState["vsEmpNo"];
            }
            if (!string.IsNullOrEmpty(empID))
            {
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView dr = new DataView(dtTemp);
                // Same quote doubling as in empddlDatabinding keeps the RowFilter literal valid.
                dr.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                if (dr == null || dr.Count == 0)
                {
                    MsgBox.MsgPrompt(this.Page, empID + " id not found. Please type correct ID");
                    ViewState["vsEmpNo"] = null;
                    return;
                }
                empName = dr[0]["EMP_NAME"].ToString().Trim();
                intCurIndex = dr[0]["SRNO"].ToInt();
                ViewState["intCurIndex"] = intCurIndex;
                if (ddlAddressSelector.SelectedValue == "1")
                {
                    if (rdoLocalAddress.SelectedValue == "F")
                    {
                        GetFormatAddress();
                    }
                    else
                    {
                        GetUnformatAddress();
                    }
                }
                else if (ddlAddressSelector.SelectedValue == "2")
                {
                    GetOsAdd();
                }
                else if (ddlAddressSelector.SelectedValue == "3")
                {
                    GetSpAdd();

                }
                else if (ddlAddressSelector.SelectedValue == "4")
                {
                    GetEc1Add();

                }
                else
                {
                    GetEc2Add();
                }

                getEmpPayGroup(empID);
                SetDirtyOff();
                MoveButtonDisable();
                // Remembering the employee in Session lets Page_Load keep the same person on the
                // next visit.
                Session["empIDSelected"] = empID;
            }
            // The boxes are refilled so the employee and name stay visible after the postback,
            // including the recovered ViewState ID.
            if (!string.IsNullOrEmpty(empID))
            {
                txtEmployeeIDSearch.Text = empID;

            }
            if (!string.IsNullOrEmpty(empName))
            {
                txtEmployeeSearchName.Text = empName;
            }
            CloseDB();
        }

        #endregion "hidden end"      

        #region "save for ePayroll to Login Table"
        /// <summary>
        /// Keeps the login setup table in step, but only for super users. IsEmployeeSuper fills
        /// IsSuper, and only with "T" (trimmed, any case) and a successful call is the employee
        /// looked up in the setup table. With no entry (isLogin 0 or less), EMP_NO, EMP_NAME, EMAIL
        /// and COMPANY are inserted. An existing entry gets its email updated only when a non-empty
        /// email was passed. A failed lookup closes DbConn and returns.
        /// </summary>
        protected void UpdateSetupTable(string sEmpNo, string sEmpName, string sEmail)
        {
            int isLogin = 0;
            string IsSuper = string.Empty;
            Dictionary<string, object> UpdateFieldParameter = new Dictionary<string, object>();
            // The same dictionary serves as the key for the lookups and as the values for the
            // insert or email update.
            UpdateFieldParameter.Add("EMP_NO", sEmpNo);
            UpdateFieldParameter.Add("EMP_NAME", sEmpName);
            UpdateFieldParameter.Add("EMAIL", sEmail);
            // COMPANY is the database named in the session's DbToken when set, otherwise the
            // SqlDatabase app setting, otherwise an empty string.
            string sDatabase = System.Web.HttpContext.Current.Session["DbToken"] != null && !string.IsNullOrEmpty(((Lorrerex.DbUtil.DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database) ? ((Lorrerex.DbUtil.DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database
                               : System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"] != null ? System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"].ToString() : "";

            UpdateFieldParameter.Add("COMPANY", sDatabase);
            adtEmp = adtEmp ?? new EmployeeAdapter();
            bool checkLogin = adtEmp.IsEmployeeSuper(ref DbConn, false, UpdateFieldParameter, ref IsSuper);
            // Both the call result and the flag must hold, so a failed call never leads to a
            // setup-table write.
            if (!string.IsNullOrEmpty(IsSuper) && IsSuper.Trim().ToUpper() == "T" && checkLogin == true)
            {
                //check for the login if the super user is trying to update to epayroll by default.
                checkLogin = adtEmp.IsEmployeeInSetup(ref DbConn, false, UpdateFieldParameter, ref isLogin);
                if (checkLogin == false)
                {
                    CloseDB();
                    return;
                }
                // A count of 0 or less means the employee has no setup entry yet.
                if (isLogin <= 0)
                {
                    //insert if not available
                    checkLogin = adtEmp.InsertSetupTable(ref DbConn, false, UpdateFieldParameter);
                }
                else if (!string.IsNullOrEmpty(sEmail))
                {
                    //update email to login table
                    checkLogin = adtEmp.UpdateSetupEmail(ref DbConn, false, UpdateFieldParameter);
                }
            }
        }
        #endregion
    }
}
