/*
 * Lets a user view and maintain one employee's address records and copies the saved values into
 * the employee profile. The records are stored as rows of address types '1' to '6'. Page_Load
 * copies the login and payroll tokens from session into fields and picks the employee. On first
 * load it applies access rights and country rules, then MoveButtonDisable reloads every panel
 * through the Get*Add loaders. Navigation handlers set empID and the stored index, then call
 * MoveButtonDisable to reload. Saving validates input, seeds missing rows, writes the chosen tab
 * through the shared DbConn transaction, keeps either the type '1' or the type '6' row, sets the
 * ISDEFAULT flags and writes audit entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.Solution.Shared;
using Lorrerex.WebUtil;
using System.IO;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class New_EMSAddress : EPayrollBasePage
    {
        #region "Declaration"
        /// <summary>
        /// Backing store for COUNTRY. Page_Load sets it from EPayrollSession.Country on every
        /// request, and AuditInsertAddress writes its trimmed value as the audited COUNTRY.
        /// </summary>
        private string _COUNTRY = "";
        public string COUNTRY
        {
            get { return _COUNTRY; }
            set { _COUNTRY = value; }
        }
        /// <summary>
        /// Display mode copied from the payroll token. "F" means the employee is chosen through the
        /// search text boxes, with navigation driven by dtTemp and ViewState. Any other value,
        /// including the empty default when no token is present, means the ddlEmployeeID dropdown
        /// drives selection.
        /// </summary>
        string sShowDropdownList = "";
        AccessToken accesstoken;
        /// <summary>
        /// Adapter instances. The calls that read or write data pass DbConn by reference, so they
        /// all share the page's connection and its transaction.
        /// </summary>
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        private EmployeeAdapter adtEmp = new EmployeeAdapter();
        /// <summary>
        /// Zero-based position of the current employee and the number of employees. In search mode
        /// both are kept in ViewState between postbacks; in dropdown mode they are read back from
        /// ddlEmployeeID.
        /// </summary>
        private int intCurIndex;
        private int intTotalcount;

        /// <summary>
        /// Employee number that every load, save, delete and audit acts on. It is recomputed in
        /// Page_Load on each request and then replaced by the event handlers before they reload the
        /// panels.
        /// </summary>
        private string empID;
        /// <summary>
        /// Flag copied from the payroll token and passed unchanged to every InsertAddress and
        /// UpdateAddress call.
        /// </summary>
        private string IsEaddress = string.Empty;
        /// <summary>
        /// Active employees sorted by EMP_NO. empddlDatabinding stores it in ViewState["dtTemp"],
        /// so search-mode postbacks can look employees up and page by row index without querying
        /// again.
        /// </summary>
        private DataTable dtTemp;
        private string empName;
        private string userID;
        private string sCycle;
        private string sPeriod;
        /// <summary>
        /// Audit builder created fresh for each audited operation on the current connection and
        /// transaction. It is cleared after Generate so no entries carry over to the next
        /// operation.
        /// </summary>
        private AUDIT auditmain;
        private string sYear;
        private string sMonth;
        /// <summary>
        /// First and last day of the login year, parsed from strings built on sYear. Both stay at
        /// DateTime's default value when no login token exists.
        /// </summary>
        DateTime FromDate;
        DateTime ToDate;
        /// <summary>
        /// Employee filters passed to GetActiveEmployee. XQuery comes from the payroll token;
        /// UQuery comes from EMSGlobal.EmsGlobalQuery and is assigned only during the first load.
        /// </summary>
        string XQuery;
        string UQuery;
        /// <summary>
        /// User recorded in audit entries: the token's SUserId, or the login employee number when
        /// that is empty.
        /// </summary>
        private string epayrollUserID;

        /// <summary>
        /// Scratch value reused for country text read from address rows; Page_Load first sets it to
        /// the token's country code.
        /// </summary>
        private string country;
        private string scountrydesc;

        private string sPaygroup;
        /// <summary>
        /// ADDRESSID of each loaded address row, restored from ViewState in AuditUpdateAddress so
        /// each audit entry points at the right row. Each stays 0 on a request where its ViewState
        /// key was never set.
        /// </summary>
        private int localAddress;
        private int overseaAddress;
        private int spouseAddress;
        private int ec1Address;
        private int ec2Address;
        private int otherAddress;
        /// <summary>
        /// User rights table taken from the payroll token; UserAccess filters it down to one node
        /// row.
        /// </summary>
        private DataTable dtUserAccess;
        /// <summary>
        /// Set by DeleteAddressType when its delete fails, so btnAddSave_Click can stop; the
        /// rollback has already been done by then.
        /// </summary>
        private bool blnDeleteFailed;
        #endregion

        #region " Control Events"
        /// <summary>
        /// Runs on every request. It rejects expired sessions and refreshes the token-derived
        /// fields. Only on first load does it bind the lists, pick an employee and load the address
        /// panels; on postbacks that loading is left to the event handlers that run afterwards.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((HtmlAnchor)this.Master.FindControl("node_1005010_200020")).Attributes.Add("class", "pressed");
            // Both tokens are required. Without them the user is sent to the timeout page, and
            // Response.Redirect ends the response there by default, so the later lines do not run.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/timeout.html");
            }
            LoginToken lt = Session["LoginToken"] as LoginToken;
            EPayrollToken ept = Session["EPayrollToken"] as EPayrollToken;
            // Refreshed on every request because page fields do not survive between postbacks.
            COUNTRY = Lorrerex.eSolution.ePayroll.EPayrollSession.Country;
            accesstoken = this.GetAccessToken();

            if (!Page.IsPostBack)
            {
                // First load only: turns on unsaved-change tracking and lists the controls whose
                // clicks must not raise the unsaved-change prompt.
                CheckForDataChanges = true;
                BypassPromptIds = new string[] { "btnAddNew", "btnAddSave", "btnAddCancel", "rdoLocalAddress" };
                // The country lists must be filled before the loaders try to select a country
                // value in them.
                LoadCodeAndBindDropDown();
                PageTitle = "EMS Address BasePage Features";
            }

            if (lt != null)
            {
                userID = lt.EmpNo;
                sCycle = lt.Cycle;
                sPeriod = lt.Period;
                sYear = lt.Year;
                sMonth = lt.Month;
                // Year range for the employee query: the first and last calendar day of the year
                // held in sYear, in the day/month order these strings assume.
                FromDate = Convert.ToDateTime("01/01/" + sYear);
                ToDate = Convert.ToDateTime("31/12/" + sYear);
            }

            if (ept != null)
            {
                XQuery = ept.XQuery;
                epayrollUserID = ept.SUserId;
                IsEaddress = ept.IsEAddres;
                // Falls back to the login employee number so audit entries still carry a user id.
                if (string.IsNullOrEmpty(epayrollUserID))
                { epayrollUserID = userID; }
                country = ept.CountryCode;
                scountrydesc = ept.Country;

                sShowDropdownList = ept.ShowDropdownList;
                // The mode is also written to a hidden field so client script can tell which
                // picker is active.
                hfIsShowDropdown.Value = sShowDropdownList;
            }

            if (!Page.IsPostBack)
            {
                // Opens the connection that the first-load work below relies on. empddlDatabinding
                // reads the active employees through it and sets empID and dtTemp.
                OpenDB();
                UQuery = adtEmsGlobal.EmsGlobalQuery();
                empddlDatabinding();
                // With no active employees, any employee remembered from an earlier visit is
                // dropped so it is not selected again.
                if (ddlEmployeeID.Items.Count == 0)
                {
                    Session["empIDSelected"] = null;
                }

                // Writes a VIEW audit entry for the first load, against whichever employee
                // empddlDatabinding selected.
                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                auditmain.Generate("ADDRESS", "EMS-ADDRESS", "", "", epayrollUserID, DateTime.Now, empID, "VIEW", "EMS-ADDRESS Log in", "", sPeriod, sCycle);
            }

            // Takes the current employee from the active picker. ddlEmployeeName also holds
            // employee numbers as its values (see empddlDatabinding), so in dropdown mode its
            // selection serves as the id.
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
                DropdownDataBind();
                // A remembered employee takes priority over the first row of the list.
                // empddlDatabinding runs again so that both dropdowns contain that id before it is
                // selected.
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

                // An empty id at this point means no employee could be picked for this user.
                if (empID == null || empID == string.Empty)
                    JqueryMsgBox(Page, false, "Employe record not found. ", "EMS-ADDRESS", false);

                // Reuses a pay group cached in session; otherwise getEmpPayGroup looks it up and
                // caches it.
                if (Session["paygroup"] != null)
                {
                    sPaygroup = Session["paygroup"].ToString();
                    lblEmpPayGroup.Text = sPaygroup;
                }
                else
                {
                    getEmpPayGroup(empID);
                }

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

                if (!Page.IsPostBack)
                {
                    // UserAccess sets the button and checkbox state, and CountryVerify applies the
                    // country-specific layout and postal lengths. MoveButtonDisable then sets the
                    // navigation buttons and loads all address panels.
                    UserAccess();
                    CountryVerify();
                    MoveButtonDisable();
                }

                // Stores the employee count in session: the number of dtTemp rows in search mode,
                // or the number of dropdown items otherwise.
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
                // In search mode the text boxes and the search button must be usable.
                if (sShowDropdownList == "F")
                {
                    txtEmployeeIDSearch.Enabled = true;
                    txtEmployeeSearchName.Enabled = true;
                    btnEmployeeSearch.Disabled = false;
                }

                Session["empIDSelected"] = empID;

                // Hidden fields pass the query filters and the year range to client script, with
                // the dates formatted as MM-dd-yyyy.
                hfXQUERY.Value = XQuery;
                hfUQuery.Value = UQuery;
                hfStartDate.Value = FromDate.ToString("MM-dd-yyyy");
                hfEndDate.Value = ToDate.ToString("MM-dd-yyyy");
                hfLoginYear.Value = sYear;
            }
        }
        /// <summary>
        /// Page method called from client script. Because it is static it cannot read page fields,
        /// so it rebuilds the filters and the login-year range from session the same way Page_Load
        /// does. EMSGlobal then returns the search result. Without a login token the year is null
        /// and both dates are DateTime's default value.
        /// </summary>
        [System.Web.Services.WebMethod, System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID(string xQuery, string uQuery, string startdate, string enddate, string loginyear)
        {
            string sXQuery = string.Empty;
            EPayrollToken ept = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
            LoginToken lt = HttpContext.Current.Session["LoginToken"] as LoginToken;
            if (ept != null)
            {
                sXQuery = ept.XQuery;
            }
            string sUQuery = new EMSGlobal().EmsGlobalQuery();
            string sLoginYear = null;
            DateTime dtFrom = default(DateTime);
            DateTime dtTo = default(DateTime);
            if (lt != null)
            {
                sLoginYear = lt.Year;
                dtFrom = Convert.ToDateTime("01/01/" + sLoginYear);
                dtTo = Convert.ToDateTime("31/12/" + sLoginYear);
            }
            return Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.GetEmployeeSearchID(sXQuery, sUQuery, dtFrom.ToString("MM-dd-yyyy"), dtTo.ToString("MM-dd-yyyy"), sLoginYear);
        }
        #endregion

        #region " Functions"
        /// <summary>
        /// user access checking to lock ADD button
        /// </summary>
        private void UserAccess()
        {
            // GET ACCESS USER RIGHT
            if (((EPayrollToken)Session["EPayrollToken"]) != null)
            {
                // Rights apply only when the token and a matching node row exist; otherwise the
                // controls keep their markup state. When edit is allowed but add is denied, Save
                // and Cancel stay visible while both copy checkboxes are disabled. When edit is
                // denied, Save and Cancel are hidden as well.
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dtView = new DataView(dtUserAccess);
                dtView.RowFilter = "NODE_ID = '200020'";

                if ((dtView != null) && (dtView.Count > 0))
                {
                    if (dtView[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dtView[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnAddSave.Visible = true;
                            btnAddCancel.Visible = true;
                            chkCopySpousAddress.Enabled = false;
                            chkCopyEc2.Enabled = false;
                        }
                    }
                    else
                    {
                        this.btnAddSave.Visible = false;
                        this.btnAddCancel.Visible = false;
                        btnAddSave.Visible = false;
                        btnAddCancel.Visible = false;
                        chkCopySpousAddress.Enabled = false;
                        chkCopyEc2.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the ISDEFAULT flag between the local and the overseas address. The local row is
        /// type '1' when rdoFormatted is checked, otherwise type '6'; the overseas row is type '2'.
        /// With rdoIrasAddress at "1" the local row gets "T" and type '2' gets "", otherwise the
        /// reverse. After both updates, one of the two rows carries the flag and the other is
        /// blank.
        /// </summary>
        private void IrasAddressSelector()
        {
            Dictionary<string, object> mapDataAddressDefault = new Dictionary<string, object>();
            Dictionary<string, object> mapDataAddressNonDefault = new Dictionary<string, object>();
            Dictionary<string, object> mapDataSetDefault = new Dictionary<string, object>();
            Dictionary<string, object> mapDataSetNonDefault = new Dictionary<string, object>();

            mapDataSetDefault.Add("ISDEFAULT", "T");
            mapDataSetNonDefault.Add("ISDEFAULT", "");

            if (rdoFormatted.Checked == true)
            {
                mapDataAddressDefault.Add("AddressType", "1");
            }
            else
            {
                mapDataAddressDefault.Add("AddressType", "6");
            }

            mapDataAddressNonDefault.Add("AddressType", "2");

            mapDataAddressDefault.Add("EMP_NO", empID);
            mapDataAddressNonDefault.Add("EMP_NO", empID);

            bool blnReturnDefault;
            bool blnReturnNoon;

            if (rdoIrasAddress.SelectedValue == "1")
            {
                blnReturnDefault = adtEmp.UpdateAddress(ref DbConn, true, mapDataSetDefault, mapDataAddressDefault, IsEaddress);
                blnReturnNoon = adtEmp.UpdateAddress(ref DbConn, true, mapDataSetNonDefault, mapDataAddressNonDefault, IsEaddress);

                rdoIrasAddress.SelectedValue = "1";

            }
            else
            {
                blnReturnDefault = adtEmp.UpdateAddress(ref DbConn, true, mapDataSetDefault, mapDataAddressNonDefault, IsEaddress);
                blnReturnNoon = adtEmp.UpdateAddress(ref DbConn, true, mapDataSetNonDefault, mapDataAddressDefault, IsEaddress);

                rdoIrasAddress.SelectedValue = "2";

            }
            // If either update fails, the shared transaction is rolled back and the connection
            // closed, so no half-moved flag is left behind.
            if (!blnReturnDefault || !blnReturnNoon)
            {
                JqueryMsgBox(Page, false, DbConn.ErrMsg, "EMS-ADDRESS", false);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }


        }

        /// <summary>
        /// Records each formatted-address field and COUNTRY as a new value with no row key, taken
        /// from the current text boxes. The copy checkbox handlers call it before writing their
        /// copied row.
        /// </summary>
        private void AuditInsertAddress()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);

            auditmain.Add("ADDRESSES", "EMP_NO", "STRING", "", "", "", empID);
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
            auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "", "", "", COUNTRY.Trim());

            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Records audit values for the tab chosen by rdoAddressSelector, keyed by ADDRESSID so
        /// each entry names the row it describes. The ids come from ViewState values saved by the
        /// Get*Add loaders. When a key is missing, the field keeps its earlier value, which is 0 on
        /// a fresh request. Values are read from the controls, so the same data is recorded whether
        /// it is called before or after the update.
        /// </summary>
        private void AuditUpdateAddress()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);

            if (rdoAddressSelector.SelectedValue == "1")
            {

                // Tab "1" audits only one local form: either the formatted fields under
                // localaddressid or the unformatted fields under ufaddressid.
                if (rdoFormatted.Checked == true)
                {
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
                    auditmain.Add("ADDRESSES", "ADDRESSTYPE", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", rdoAddressSelector.SelectedValue);
                    auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "ADDRESSID", localAddress.ToString(), "STRING", ddlSGCountry.SelectedValue);
                }
                else
                {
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
                    auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "ADDRESSID", otherAddress.ToString(), "STRING", ddlOtherCountry.SelectedValue);
                    auditmain.Add("ADDRESSES", "OFFICEEXT", "STRING", "ADDRESSID", otherAddress.ToString(), "STRING", txtOtherOfficePhoneExt.Text.Trim());
                    auditmain.Add("ADDRESSES", "CITY", "STRING", "ADDRESSID", otherAddress.ToString(), "STRING", txtState.Text.Trim());
                }

            }

            // Tab "2" covers two rows, overseas then spouse, each with its own ADDRESSID.
            // ADDRESSTYPE is logged as the selector value "2" for both rows.
            if (rdoAddressSelector.SelectedValue == "2")
            {
                if (ViewState["osaddressid"] != null)
                {
                    overseaAddress = Convert.ToInt32(ViewState["osaddressid"]);
                }

                auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsAddress1.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsAddress2.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS3", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsAddress3.Text.Trim());
                auditmain.Add("ADDRESSES", "POSTAL", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsPostalCode.Text.Trim());
                auditmain.Add("ADDRESSES", "OFFICEPHONE", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsOfficePhoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "OFFICEEXT", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsOfficePhoneExt.Text.Trim());
                auditmain.Add("ADDRESSES", "PHONENUMBER", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsHomePhoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "MOBILENUMBER", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsMobileNo.Text.Trim());
                auditmain.Add("ADDRESSES", "EMAIL", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsEmail.Text.Trim());
                auditmain.Add("ADDRESSES", "FAXNUMBER", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", txtOsFaxNo.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESSTYPE", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", rdoAddressSelector.SelectedValue);
                auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "ADDRESSID", overseaAddress.ToString(), "STRING", ddlOverCountry.SelectedValue);

                if (ViewState["spaddressid"] != null)
                {
                    spouseAddress = Convert.ToInt32(ViewState["spaddressid"]);
                }

                auditmain.Add("ADDRESSES", "SPOUSENAME", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpouseName.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpAddress1.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpAddress2.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS3", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpAddress3.Text.Trim());
                auditmain.Add("ADDRESSES", "POSTAL", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpPostalCode.Text.Trim());
                auditmain.Add("ADDRESSES", "OFFICEPHONE", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpOfficePhoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "OFFICEEXT", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpOfficePhoneExtend.Text.Trim());
                auditmain.Add("ADDRESSES", "PHONENUMBER", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpHomePhoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "MOBILENUMBER", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpMobileNo.Text.Trim());
                auditmain.Add("ADDRESSES", "EMAIL", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpEmail.Text.Trim());
                auditmain.Add("ADDRESSES", "FAXNUMBER", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", txtSpFaxNo.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESSTYPE", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", rdoAddressSelector.SelectedValue);
                auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "ADDRESSID", spouseAddress.ToString(), "STRING", ddlSpouseCountry.SelectedValue);
            }

            // Tab "3" audits both emergency contacts in turn, each under its own stored ADDRESSID.
            if (rdoAddressSelector.SelectedValue == "3")
            {
                if (ViewState["ec1addressid"] != null)
                {
                    ec1Address = Convert.ToInt32(ViewState["ec1addressid"]);
                }

                auditmain.Add("ADDRESSES", "EMERGENCYCONTACT", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1ContactPerson.Text.Trim());
                auditmain.Add("ADDRESSES", "CONTACTRELATIONSHIP", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", ddlEc1Relationship.SelectedValue);
                auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1Address1.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1Address2.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS3", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1Address3.Text.Trim());
                auditmain.Add("ADDRESSES", "POSTAL", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1PostalCode.Text.Trim());
                auditmain.Add("ADDRESSES", "PHONENUMBER", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1HomePhoneNO.Text.Trim());
                auditmain.Add("ADDRESSES", "MOBILENUMBER", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1MobileNo.Text.Trim());
                auditmain.Add("ADDRESSES", "EMAIL", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", txtEc1Email.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESSTYPE", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", rdoAddressSelector.SelectedValue);
                auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "ADDRESSID", ec1Address.ToString(), "STRING", ddlEc1Country.SelectedValue);

                if (ViewState["ec2addressid"] != null)
                {
                    ec2Address = Convert.ToInt32(ViewState["ec2addressid"]);
                }

                auditmain.Add("ADDRESSES", "EMERGENCYCONTACT", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2ContactPerson.Text.Trim());
                auditmain.Add("ADDRESSES", "CONTACTRELATIONSHIP", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", ddlEc2Relationship.SelectedValue);
                auditmain.Add("ADDRESSES", "ADDRESS1", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2Address1.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS2", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2Address2.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESS3", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2Address3.Text.Trim());
                auditmain.Add("ADDRESSES", "POSTAL", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2PostalCode.Text.Trim());
                auditmain.Add("ADDRESSES", "PHONENUMBER", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2HomePhoneNo.Text.Trim());
                auditmain.Add("ADDRESSES", "MOBILENUMBER", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2MobileNo.Text.Trim());
                auditmain.Add("ADDRESSES", "EMAIL", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", txtEc2Email.Text.Trim());
                auditmain.Add("ADDRESSES", "ADDRESSTYPE", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", rdoAddressSelector.SelectedValue);
                auditmain.Add("ADDRESSES", "COUNTRY", "STRING", "ADDRESSID", ec2Address.ToString(), "STRING", ddlEc2Country.SelectedValue);
            }

            // Writes all queued entries in one call with the user, time, employee, period and
            // cycle. For any other selector value it generates with nothing queued.
            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }
        /// <summary>
        /// bind local address
        /// </summary>
        private void BindLocalAddress()
        {
            // Shows the current employee in whichever picker is active and loads types '1' and
            // '6'. It then marks the page clean, because freshly loaded values are not user edits,
            // and refreshes the pay group. In search mode a missing empName is recovered from
            // ViewState so the name box is not blanked.
            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Text = empID;
                if (empName == string.Empty || empName == null)
                {
                    if (this.ViewState["vsEmpName"] != null)
                    {
                        empName = this.ViewState["vsEmpName"].ToString();
                    }
                }
                txtEmployeeSearchName.Text = empName;
                this.ViewState["vsEmpName"] = empName;
            }
            else
            {
                ddlEmployeeID.SelectedValue = empID;
                ddlEmployeeName.SelectedValue = empID;
            }
            GetFormatAddress();
            GetUnformatAddress();

            SetDirtyOff();
            getEmpPayGroup(empID);
        }

        private void rdoFormattedNUnFormatted()
        {
            // Decides how the local address is presented, and both queries always run. When
            // neither a type '1' nor a type '6' row exists, or when both exist, hfLocalAddress
            // becomes "N" and the rdoIrasAddress selection is cleared. When exactly one exists,
            // hfLocalAddress keeps the "F" or "U" set by GetFormatAddress or GetUnformatAddress.
            bool blnReturnSG = adtEmp.getOneAddress(ref DbConn, "dtGetSgAdd", false, "1", empID);
            bool blnReturnFormat = adtEmp.getOneAddress(ref DbConn, "dtGetOtherAdd", false, "6", empID);

            if ((DbConn.dbDataSet.Tables["dtGetSgAdd"].Rows.Count <= 0)
               && (DbConn.dbDataSet.Tables["dtGetOtherAdd"].Rows.Count <= 0))
            {
                hfLocalAddress.Value = "N";
                rdoIrasAddress.SelectedIndex = -1;
            }
            else if ((DbConn.dbDataSet.Tables["dtGetSgAdd"].Rows.Count > 0)
               && (DbConn.dbDataSet.Tables["dtGetOtherAdd"].Rows.Count > 0))
            {
                hfLocalAddress.Value = "N";
                rdoIrasAddress.SelectedIndex = -1;
                // When both rows exist, FormatAndUnFormat refills both panels and the method
                // returns here.
                FormatAndUnFormat();
                return;
            }
            if (!blnReturnSG || !blnReturnFormat)
            {
                JqueryMsgBox(Page, false, DbConn.ErrMsg, "EMS-ADDRESS", false);
                return;
            }
        }

        /// <summary>
        /// Refills both local panels once the caller has found a type '1' and a type '6' row, which
        /// is why Rows[0] is read without a count check. An unknown formatted country falls back to
        /// the session country, while an unknown unformatted country leaves the list selection as
        /// it was.
        /// </summary>
        private void FormatAndUnFormat()
        {
            bool blnReturn = adtEmp.getOneAddress(ref DbConn, "dtGetAdd", false, "1", empID);
            DataRow dtRows = DbConn.dbDataSet.Tables["dtGetAdd"].Rows[0];
            txtSgBlockNo.Text = dtRows["BLOCKNO"].ToString().Trim();
            txtSgFloorNo.Text = dtRows["LEVEL"].ToString().Trim();
            txtSgApartmentNo.Text = dtRows["UNIT"].ToString().Trim();
            txtSgStreetName.Text = dtRows["STREETNAME"].ToString().Trim();
            txtSgBuilding.Text = dtRows["BUILDING"].ToString().Trim();

            country = dtRows["COUNTRY"].ToString().Trim();
            // The stored country is matched against the list text before it is set as the selected
            // value.
            if (ddlSGCountry.Items.FindByText(country) != null)
            {
                ddlSGCountry.SelectedValue = country.Trim();
            }
            else
            {
                ddlSGCountry.SelectedValue = Lorrerex.eSolution.ePayroll.EPayrollSession.Country;
            }

            txtSgPostalCode.Text = dtRows["POSTAL"].ToString().Trim();
            txtSgEmail.Text = dtRows["EMAIL"].ToString().Trim();
            txtSgHomePhone.Text = dtRows["PHONENUMBER"].ToString().Trim();
            txtSgMobileNo.Text = dtRows["MOBILENUMBER"].ToString().Trim();
            txtSgOfficePhoneNo.Text = dtRows["OFFICEPHONE"].ToString().Trim();
            txtSgOfficeExtension.Text = dtRows["OFFICEEXT"].ToString().Trim();
            txtSgFaxNo.Text = dtRows["FAXNUMBER"].ToString().Trim();



            bool blnReturn1 = adtEmp.getOneAddress(ref DbConn, "dtGetOtherAdd", false, "6", empID);
            DataRow dtRows1 = DbConn.dbDataSet.Tables["dtGetOtherAdd"].Rows[0];
            txtOtherAddress1.Text = dtRows1["ADDRESS1"].ToString().Trim();
            txtOtherAddress2.Text = dtRows1["ADDRESS2"].ToString().Trim();
            txtOtherAddress3.Text = dtRows1["ADDRESS3"].ToString().Trim();

            country = dtRows1["COUNTRY"].ToString().Trim();
            if (ddlOtherCountry.Items.FindByText(country) != null)
            {
                ddlOtherCountry.SelectedValue = country.Trim();
            }

            txtOtherHomePhone.Text = dtRows1["PHONENUMBER"].ToString().Trim();
            txtOtherMobilePhone.Text = dtRows1["MOBILENUMBER"].ToString().Trim();
            txtOtherPostalCode.Text = dtRows1["POSTAL"].ToString().Trim();
            txtOtherOfficePhone.Text = dtRows1["OFFICEPHONE"].ToString().Trim();
            txtOtherOfficePhoneExt.Text = dtRows1["OFFICEEXT"].ToString().Trim();
            txtOtherEmail.Text = dtRows1["EMAIL"].ToString().Trim();
            txtOtherFax.Text = dtRows1["FAXNUMBER"].ToString().Trim();


            if (!blnReturn || !blnReturn1)
            {
                JqueryMsgBox(Page, false, DbConn.ErrMsg, "EMS-ADDRESS", false);
                return;
            }
        }

        /// <summary>
        /// checking user country 
        /// </summary>
        private void CountryVerify()
        {
            // For Indonesia it hides the local-info block and forces the unformatted form. On tab
            // "1" it also hides the submission fieldset and shows the state box, whose text is
            // saved as CITY. For Singapore it limits the formatted postal box to 6 characters,
            // matching the check on save, and the other postal boxes to 10.
            if (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "INDONESIA")
            {
                localInfo.Visible = false;
                if (rdoAddressSelector.SelectedValue == "1")
                {
                    fieldSetESubmission.Visible = false;

                    txtState.Visible = true;
                    lblState.Visible = true;
                }
                rdoUnformatted.Checked = true;

            }
            if (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "SINGAPORE")
            {
                txtSgPostalCode.MaxLength = 6;
                txtOsPostalCode.MaxLength = 10;
                txtSpPostalCode.MaxLength = 10;
                txtEc1PostalCode.MaxLength = 10;
                txtEc2PostalCode.MaxLength = 10;
                txtOtherPostalCode.MaxLength = 10;
            }

            SetDirtyOff();
        }
        /// <summary>
        /// Execute employee daa binding
        /// </summary>
        private void empddlDatabinding()
        {
            // Fetches the active employees into the dataset table "dtTemp" through
            // WebControl.GetActiveEmployee and sorts them by EMP_NO. Both dropdowns are hidden and
            // receive the chosen id as an item. The chosen id is the session's remembered
            // employee, or else the first sorted row; that row's SRNO and name then become the
            // current index and name.
            ddlEmployeeID.Visible = false;
            ddlEmployeeName.Visible = false;

            Lorrerex.WebUtil.WebControl adt = new Lorrerex.WebUtil.WebControl();
            adt.GetActiveEmployee("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, FromDate, ToDate, true,
                sYear);

            // dtTemp is replaced only when the query produced a table; otherwise the previous
            // value stays.
            if (DbConn != null && DbConn.dbDataSet.Tables["dtTemp"] != null)
            {
                dtTemp = DbConn.dbDataSet.Tables["dtTemp"];

                DataView dataView = new DataView(dtTemp);
                dataView.Sort = "EMP_NO";
                dtTemp = dataView.ToTable();
            }

            // When the query returns no rows, nothing is selected and empID keeps its earlier
            // value.
            if (dtTemp.Rows.Count > 0)
            {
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

                DataView dtView = new DataView(dtTemp);
                // Single quotes are doubled inside the RowFilter literal, so an id such as A'1
                // becomes 'A''1'. An id missing from the list ends the method before the index is
                // set.
                dtView.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                if (dtView == null || dtView.Count == 0)
                {
                    return;
                }
                // Paginate later reads dtTemp.Rows[intCurIndex], so SRNO is treated as the row's
                // zero-based position in this sorted table.
                intCurIndex = Lorrerex.eSolution.Class.Extensions.ToInt(dtView[0]["SRNO"]);
                empName = dtView[0]["EMP_NAME"].ToString().Trim();
                if (!string.IsNullOrEmpty(empName))
                {
                    txtEmployeeSearchName.Text = empName;
                }
                ViewState["intCurIndex"] = intCurIndex;
                // The index and total go to ViewState for search-mode navigation on later
                // postbacks.
                intTotalcount = dtTemp.Rows.Count;
                ViewState["intTotalcount"] = intTotalcount;
            }

        }
        /// <summary>
        /// Execute Dropdown Databind
        /// </summary>
        private void DropdownDataBind()
        {
            // The relationship lists come from the code master category "RE". A blank first item
            // is inserted so the EC loaders can select "" when no contact exists.
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlEc1Relationship, "Code", "Code", "Desc", "Category", "RE", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlEc2Relationship, "Code", "Code", "Desc", "Category", "RE", "IsActive", "1", true);

            ddlEc1Relationship.Items.Insert(0, new ListItem("", ""));
            ddlEc2Relationship.Items.Insert(0, new ListItem("", ""));
        }

        private void getEmpPayGroup(string empid)
        {
            // Looks up the pay group for the current empID field, shows it, and caches it in
            // Session["paygroup"], which Page_Load reuses on a later first load. On failure the
            // label and the cache are left unchanged.
            if (!adtEmp.getEmployeePayGroup(ref DbConn, empID, ref sPaygroup))
            {
                JqueryMsgBox(Page, false, DbConn.ErrMsg, "EMS-ADDRESS", false);
                return;
            }
            lblEmpPayGroup.Text = sPaygroup;
            Session["paygroup"] = sPaygroup;
        }
        /// <summary>
        /// verify employee to move
        /// </summary>
        private void MoveButtonDisable()
        {
            // Refreshes the employee picker through SetBgColorEmployeeDatabind, works out the
            // current index and total, enables or greys the navigation buttons, and reloads every
            // address panel. A failed refresh stops before any loading; in search mode, a missing
            // ViewState index also stops it.
            if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID, ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
            {
                JqueryMsgBox(Page, false, DbConn.ErrMsg, "EMS-ADDRESS", false);
                return;
            }
            Session["empIDSelected"] = empID;
            if (sShowDropdownList == "F")
            {
                if (ViewState["intCurIndex"] != null)
                {
                    intCurIndex = (int)ViewState["intCurIndex"];
                    intTotalcount = (int)ViewState["intTotalcount"];
                }
                else
                {
                    return;
                }
            }
            else
            {
                // In dropdown mode, position and count are taken from the list itself.
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;
            }

            // Example: with 5 employees, index 0 greys First and Previous, index 4 greys Next and
            // Last, and index 2 enables all four. With a single employee both pairs are greyed.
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

            // rdoFormattedNUnFormatted runs after the loaders because it overrides the
            // hfLocalAddress and rdoIrasAddress values they set.
            BindLocalAddress();
            GetOsAdd();
            GetSpAdd();
            GetEc1Add();
            GetEc2Add();
            rdoFormattedNUnFormatted();
        }

        /// <summary>
        /// Fills all six country lists from code master category "COB", ordered by [Desc], on a
        /// connection this method opens and closes itself.
        /// </summary>
        private void LoadCodeAndBindDropDown()
        {
            // Open Database Connection
            OpenDB();

            // Country on Code Master File
            EmployeeAdapter.FillDropDownList2(DbConn, ddlSGCountry, "Code", "Desc", "Desc", "Category", "COB", "IsActive", "1", "[Desc]");
            EmployeeAdapter.FillDropDownList2(DbConn, ddlOtherCountry, "Code", "Desc", "Desc", "Category", "COB", "IsActive", "1", "[Desc]");
            EmployeeAdapter.FillDropDownList2(DbConn, ddlSpouseCountry, "Code", "Desc", "Desc", "Category", "COB", "IsActive", "1", "[Desc]");
            EmployeeAdapter.FillDropDownList2(DbConn, ddlOverCountry, "Code", "Desc", "Desc", "Category", "COB", "IsActive", "1", "[Desc]");
            EmployeeAdapter.FillDropDownList2(DbConn, ddlEc1Country, "Code", "Desc", "Desc", "Category", "COB", "IsActive", "1", "[Desc]");
            EmployeeAdapter.FillDropDownList2(DbConn, ddlEc2Country, "Code", "Desc", "Desc", "Category", "COB", "IsActive", "1", "[Desc]");

            base.CloseDB();
        }
        private void GetFormatAddress()
        {
            try
            {
                // Loads the type '1' row. In search mode the id and name are first saved in
                // ViewState, so later postbacks, which rebuild the fields from scratch, can
                // recover them.
                bool blnReturn = adtEmp.getOneAddress(ref DbConn, "dtGetAdd", false,
                "1", empID);

                if (sShowDropdownList == "F")
                {
                    ViewState["vsEmpNo"] = empID;
                    if (empName != null)
                    {
                        ViewState["vsEmpName"] = empName;
                    }
                }

                if (!blnReturn)
                {
                    JqueryMsgBox(Page, false, DbConn.ErrMsg, "EMS-ADDRESS", false);
                    return;
                }

                // No row: clears the formatted fields, marks hfHasRecord "F" and defaults the
                // country to the session country.
                if (DbConn.dbDataSet.Tables["dtGetAdd"].Rows.Count <= 0)
                {
                    hfHasRecord.Value = "F";
                    txtSgBlockNo.Text = "";
                    txtSgStreetName.Text = "";
                    txtSgApartmentNo.Text = "";
                    txtSgFloorNo.Text = "";
                    txtSgBuilding.Text = "";
                    txtSgPostalCode.Text = "";
                    txtSgOfficePhoneNo.Text = "";
                    txtSgOfficeExtension.Text = "";
                    txtSgHomePhone.Text = "";
                    txtSgMobileNo.Text = "";
                    txtSgEmail.Text = "";
                    txtSgFaxNo.Text = "";
                    ddlSGCountry.SelectedValue = Lorrerex.eSolution.ePayroll.EPayrollSession.Country;
                }
                else
                {
                    // Row found: fills the fields and selects rdoIrasAddress "1" if the row is
                    // flagged default. It keeps the ADDRESSID for AuditUpdateAddress and marks
                    // hfLocalAddress "F". Each loader overwrites hfHasRecord, so after a full
                    // reload it reflects the last loader that ran.
                    DataRow dtRows = DbConn.dbDataSet.Tables["dtGetAdd"].Rows[0];
                    txtSgBlockNo.Text = dtRows["BLOCKNO"].ToString().Trim();
                    txtSgFloorNo.Text = dtRows["LEVEL"].ToString().Trim();
                    txtSgApartmentNo.Text = dtRows["UNIT"].ToString().Trim();
                    txtSgStreetName.Text = dtRows["STREETNAME"].ToString().Trim();
                    txtSgBuilding.Text = dtRows["BUILDING"].ToString().Trim();

                    country = dtRows["COUNTRY"].ToString().Trim();
                    if (ddlSGCountry.Items.FindByText(country) != null)
                    {
                        ddlSGCountry.SelectedValue = country.Trim();
                    }
                    else
                    {
                        ddlSGCountry.SelectedValue = Lorrerex.eSolution.ePayroll.EPayrollSession.Country;
                    }

                    txtSgPostalCode.Text = dtRows["POSTAL"].ToString().Trim();
                    txtSgEmail.Text = dtRows["EMAIL"].ToString().Trim();
                    txtSgHomePhone.Text = dtRows["PHONENUMBER"].ToString().Trim();
                    txtSgMobileNo.Text = dtRows["MOBILENUMBER"].ToString().Trim();
                    txtSgOfficePhoneNo.Text = dtRows["OFFICEPHONE"].ToString().Trim();
                    txtSgOfficeExtension.Text = dtRows["OFFICEEXT"].ToString().Trim();
                    txtSgFaxNo.Text = dtRows["FAXNUMBER"].ToString().Trim();
                    if (dtRows["ISDEFAULT"].ToString().Trim() == "T")
                    {
                        rdoIrasAddress.SelectedValue = "1";
                    }
                    hfHasRecord.Value = "T";

                    ViewState["localaddressid"] = dtRows["ADDRESSID"].ToString();
                    hfLocalAddress.Value = "F";
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box rather than thrown, so a failing loader does
                // not stop the others in MoveButtonDisable.
                JqueryMsgBox(Page, false, ex.Message, "EMS-ADDRESS", false);
            }
        }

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

                // Loads the type '2' row. A stored default flag selects rdoIrasAddress "2", and a
                // country not found in the list leaves a blank selection.
                if (!adtEmp.getOneAddress(ref DbConn, "dtGetOverSeaAdd", false, "2", empID))
                {
                    JqueryMsgBox(Page, false, DbConn.ErrMsg, "EMS-ADDRESS", false);
                    return;
                }
                if (DbConn.dbDataSet.Tables["dtGetOverSeaAdd"].Rows.Count <= 0)
                {
                    hfHasRecord.Value = "F";
                    txtOsHomePhoneNo.Text = "";
                    txtOsAddress1.Text = "";
                    txtOsAddress2.Text = "";
                    txtOsAddress3.Text = "";
                    txtOsHomePhoneNo.Text = "";
                    txtOsMobileNo.Text = "";
                    txtOsPostalCode.Text = "";
                    txtOsOfficePhoneNo.Text = "";
                    txtOsOfficePhoneExt.Text = "";
                    txtOsEmail.Text = "";
                    txtOsFaxNo.Text = "";
                    ddlOverCountry.SelectedValue = "";

                }
                else
                {
                    DataRow dtRows = DbConn.dbDataSet.Tables["dtGetOverSeaAdd"].Rows[0];

                    txtOsHomePhoneNo.Text = dtRows["HOMENO"].ToString().Trim();
                    txtOsAddress1.Text = dtRows["ADDRESS1"].ToString().Trim();
                    txtOsAddress2.Text = dtRows["ADDRESS2"].ToString().Trim();
                    txtOsAddress3.Text = dtRows["ADDRESS3"].ToString().Trim();
                    string dla = dtRows["COUNTRY"].ToString().Trim();
                    if (ddlOverCountry.Items.FindByText(dla) != null)
                    {
                        ddlOverCountry.SelectedValue = dla.Trim();
                    }
                    else
                    {
                        ddlOverCountry.SelectedValue = "";
                    }
                    txtOsHomePhoneNo.Text = dtRows["PHONENUMBER"].ToString().Trim();
                    txtOsMobileNo.Text = dtRows["MOBILENUMBER"].ToString().Trim();
                    txtOsPostalCode.Text = dtRows["POSTAL"].ToString().Trim();
                    txtOsOfficePhoneNo.Text = dtRows["OFFICEPHONE"].ToString().Trim();
                    txtOsOfficePhoneExt.Text = dtRows["OFFICEEXT"].ToString().Trim();
                    txtOsEmail.Text = dtRows["EMAIL"].ToString().Trim();
                    txtOsFaxNo.Text = dtRows["FAXNUMBER"].ToString().Trim();
                    if (dtRows["ISDEFAULT"].ToString().Trim() == "T")
                    {
                        rdoIrasAddress.SelectedValue = "2";
                    }

                    hfHasRecord.Value = "T";
                    // Kept for AuditUpdateAddress, which keys the tab "2" overseas entries by this
                    // id.
                    ViewState["osaddressid"] = dtRows["ADDRESSID"].ToString();
                }
            }
            catch (Exception ex)
            {
                JqueryMsgBox(Page, false, ex.Message, "EMS-ADDRESS", false);
            }
        }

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

                // Loads the type '3' row. Unlike the local and overseas loaders, it does not touch
                // rdoIrasAddress.
                if (!adtEmp.getOneAddress(ref DbConn, "dtGetSpouseAdd", false, "3", empID))
                {
                    JqueryMsgBox(Page, false, DbConn.ErrMsg, "EMS-ADDRESS", false);
                    return;
                }

                if (DbConn.dbDataSet.Tables["dtGetSpouseAdd"].Rows.Count <= 0)
                {
                    hfHasRecord.Value = "F";
                    txtSpouseName.Text = "";
                    txtSpHomePhoneNo.Text = "";
                    txtSpAddress1.Text = "";
                    txtSpAddress2.Text = "";
                    txtSpAddress3.Text = "";
                    txtSpHomePhoneNo.Text = "";
                    txtSpMobileNo.Text = "";
                    txtSpPostalCode.Text = "";
                    txtSpOfficePhoneNo.Text = "";
                    txtSpOfficePhoneExtend.Text = "";
                    txtSpEmail.Text = "";
                    txtSpFaxNo.Text = "";
                    ddlSpouseCountry.SelectedValue = "";


                }
                else
                {
                    DataRow dtRows = DbConn.dbDataSet.Tables["dtGetSpouseAdd"].Rows[0];
                    txtSpouseName.Text = dtRows["SPOUSENAME"].ToString().Trim();
                    txtSpHomePhoneNo.Text = dtRows["HOMENO"].ToString().Trim();
                    txtSpAddress1.Text = dtRows["ADDRESS1"].ToString().Trim();
                    txtSpAddress2.Text = dtRows["ADDRESS2"].ToString().Trim();
                    txtSpAddress3.Text = dtRows["ADDRESS3"].ToString().Trim();

                    string dla = dtRows["COUNTRY"].ToString().Trim();
                    if (ddlSpouseCountry.Items.FindByText(dla) != null)
                    {
                        ddlSpouseCountry.SelectedValue = dla.Trim();
                    }
                    else
                    {
                        ddlSpouseCountry.SelectedValue = "";
                    }

                    txtSpHomePhoneNo.Text = dtRows["PHONENUMBER"].ToString().Trim();
                    txtSpMobileNo.Text = dtRows["MOBILENUMBER"].ToString().Trim();
                    txtSpPostalCode.Text = dtRows["POSTAL"].ToString().Trim();
                    txtSpOfficePhoneNo.Text = dtRows["OFFICEPHONE"].ToString().Trim();
                    txtSpOfficePhoneExtend.Text = dtRows["OFFICEEXT"].ToString().Trim();
                    txtSpEmail.Text = dtRows["EMAIL"].ToString().Trim();
                    txtSpFaxNo.Text = dtRows["FAXNUMBER"].ToString().Trim();
                    hfHasRecord.Value = "T";

                    // Kept for the spouse entries in AuditUpdateAddress.
                    ViewState["spaddressid"] = dtRows["ADDRESSID"].ToString();
                }
            }
            catch (Exception ex)
            {
                JqueryMsgBox(Page, false, ex.Message, "EMS-ADDRESS", false);
            }
        }
        /// <summary>
        /// get EC1 address
        /// </summary>
        private void GetEc1Add()
        {
            // Loads the type '4' row into the first emergency contact panel. A relationship code
            // that is not in the list leaves the current selection in place, while an unknown
            // country resets to blank.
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
                    JqueryMsgBox(Page, false, DbConn.ErrMsg, "EMS-ADDRESS", false);
                    return;
                }

                if (DbConn.dbDataSet.Tables["dtGetEc1Add"].Rows.Count <= 0)
                {
                    hfHasRecord.Value = "F";
                    txtEc1ContactPerson.Text = "";
                    ddlEc1Relationship.SelectedValue = "";
                    txtEc1HomePhoneNO.Text = "";
                    txtEc1Address1.Text = "";
                    txtEc1Address2.Text = "";
                    txtEc1Address3.Text = "";
                    txtEc1HomePhoneNO.Text = "";
                    txtEc1MobileNo.Text = "";
                    txtEc1PostalCode.Text = "";
                    ddlEc1Country.SelectedValue = "";
                    txtEc1Email.Text = "";


                }
                else
                {
                    DataRow dtRows = DbConn.dbDataSet.Tables["dtGetEc1Add"].Rows[0];
                    txtEc1ContactPerson.Text = dtRows["EMERGENCYCONTACT"].ToString().Trim();
                    string aaa = dtRows["CONTACTRELATIONSHIP"].ToString().Trim();
                    if (ddlEc1Relationship.Items.FindByValue(aaa) != null)
                    {
                        ddlEc1Relationship.SelectedValue = aaa;
                    }
                    txtEc1HomePhoneNO.Text = dtRows["HOMENO"].ToString().Trim();
                    txtEc1Address1.Text = dtRows["ADDRESS1"].ToString().Trim();
                    txtEc1Address2.Text = dtRows["ADDRESS2"].ToString().Trim();
                    txtEc1Address3.Text = dtRows["ADDRESS3"].ToString().Trim();
                    string xxx = dtRows["COUNTRY"].ToString().Trim();
                    if (ddlEc1Country.Items.FindByText(xxx) != null)
                    {
                        ddlEc1Country.SelectedValue = xxx.Trim();
                    }
                    else
                    {
                        ddlEc1Country.SelectedValue = "";
                    }
                    txtEc1HomePhoneNO.Text = dtRows["PHONENUMBER"].ToString().Trim();
                    txtEc1MobileNo.Text = dtRows["MOBILENUMBER"].ToString().Trim();
                    txtEc1PostalCode.Text = dtRows["POSTAL"].ToString().Trim();
                    txtEc1Email.Text = dtRows["EMAIL"].ToString().Trim();
                    hfHasRecord.Value = "T";
                    ViewState["ec1addressid"] = dtRows["ADDRESSID"].ToString();
                }
            }
            catch (Exception ex)
            {
                JqueryMsgBox(Page, false, ex.Message, "EMS-ADDRESS", false);
            }
        }
        /// <summary>
        ///  get EC2 address
        /// </summary>
        private void GetEc2Add()
        {
            // Works like GetEc1Add for the type '5' row. The copy checkbox handler calls it to
            // show the row it has just written.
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
                    JqueryMsgBox(Page, false, DbConn.ErrMsg, "EMS-ADDRESS", false);
                    return;
                }

                if (DbConn.dbDataSet.Tables["dtGetEc2Add"].Rows.Count <= 0)
                {
                    hfHasRecord.Value = "F";
                    txtEc2ContactPerson.Text = "";
                    ddlEc2Relationship.SelectedValue = "";
                    txtEc2HomePhoneNo.Text = "";
                    txtEc2Address1.Text = "";
                    txtEc2Address2.Text = "";
                    txtEc2Address3.Text = "";
                    txtEc2HomePhoneNo.Text = "";
                    txtEc2MobileNo.Text = "";
                    txtEc2PostalCode.Text = "";
                    txtEc2Email.Text = "";
                    ddlEc2Country.SelectedValue = "";

                }
                else
                {
                    DataRow dtRows = DbConn.dbDataSet.Tables["dtGetEc2Add"].Rows[0];
                    txtEc2ContactPerson.Text = dtRows["EMERGENCYCONTACT"].ToString().Trim();
                    string aaa = dtRows["CONTACTRELATIONSHIP"].ToString().Trim();
                    if (ddlEc2Relationship.Items.FindByValue(aaa) != null)
                    {
                        ddlEc2Relationship.SelectedValue = aaa;
                    }
                    txtEc2HomePhoneNo.Text = dtRows["HOMENO"].ToString().Trim();
                    txtEc2Address1.Text = dtRows["ADDRESS1"].ToString().Trim();
                    txtEc2Address2.Text = dtRows["ADDRESS2"].ToString().Trim();
                    txtEc2Address3.Text = dtRows["ADDRESS3"].ToString().Trim();
                    string xxx = dtRows["COUNTRY"].ToString().Trim();
                    if (ddlEc2Country.Items.FindByText(xxx) != null)
                    {
                        ddlEc2Country.SelectedValue = xxx.Trim();
                    }
                    else
                    {
                        ddlEc2Country.SelectedValue = "";
                    }
                    txtEc2HomePhoneNo.Text = dtRows["PHONENUMBER"].ToString().Trim();
                    txtEc2MobileNo.Text = dtRows["MOBILENUMBER"].ToString().Trim();
                    txtEc2PostalCode.Text = dtRows["POSTAL"].ToString().Trim();
                    txtEc2Email.Text = dtRows["EMAIL"].ToString().Trim();
                    hfHasRecord.Value = "T";

                    ViewState["ec2addressid"] = dtRows["ADDRESSID"].ToString();
                }
            }
            catch (Exception ex)
            {
                JqueryMsgBox(Page, false, ex.Message, "EMS-ADDRESS", false);
            }
        }
        /// <summary>
        /// get local address
        /// </summary>
        private void GetUnformatAddress()
        {
            // Loads the type '6' row. Any non-blank ISDEFAULT value, not only "T", selects
            // rdoIrasAddress "1". A found row sets hfLocalAddress "U", so when both local rows
            // exist this later call's value wins over the "F" set by GetFormatAddress.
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
                    JqueryMsgBox(Page, false, DbConn.ErrMsg, "EMS-ADDRESS", false);
                    return;
                }
                if (DbConn.dbDataSet.Tables["dtGetOtherAdd"].Rows.Count <= 0)
                {
                    hfHasRecord.Value = "F";
                    txtOtherAddress1.Text = "";
                    txtOtherAddress2.Text = "";
                    txtOtherAddress3.Text = "";
                    ddlOtherCountry.SelectedValue = Lorrerex.eSolution.ePayroll.EPayrollSession.Country;
                    txtOtherHomePhone.Text = "";
                    txtOtherMobilePhone.Text = "";
                    txtOtherPostalCode.Text = "";
                    txtOtherOfficePhone.Text = "";
                    txtOtherOfficePhoneExt.Text = "";
                    txtOtherEmail.Text = "";
                    txtOtherFax.Text = "";
                }
                else
                {
                    DataRow dtRows = DbConn.dbDataSet.Tables["dtGetOtherAdd"].Rows[0];

                    txtOtherAddress1.Text = dtRows["ADDRESS1"].ToString().Trim();
                    txtOtherAddress2.Text = dtRows["ADDRESS2"].ToString().Trim();
                    txtOtherAddress3.Text = dtRows["ADDRESS3"].ToString().Trim();

                    country = dtRows["COUNTRY"].ToString().Trim();
                    if (ddlOtherCountry.Items.FindByText(country) != null)
                    {
                        ddlOtherCountry.SelectedValue = country.Trim();
                    }

                    txtOtherHomePhone.Text = dtRows["PHONENUMBER"].ToString().Trim();
                    txtOtherMobilePhone.Text = dtRows["MOBILENUMBER"].ToString().Trim();
                    txtOtherPostalCode.Text = dtRows["POSTAL"].ToString().Trim();
                    txtOtherOfficePhone.Text = dtRows["OFFICEPHONE"].ToString().Trim();
                    txtOtherOfficePhoneExt.Text = dtRows["OFFICEEXT"].ToString().Trim();
                    txtOtherEmail.Text = dtRows["EMAIL"].ToString().Trim();
                    txtOtherFax.Text = dtRows["FAXNUMBER"].ToString().Trim();

                    if (dtRows["ISDEFAULT"].ToString().Trim() != "")
                    {
                        rdoIrasAddress.SelectedValue = "1";
                    }
                    hfHasRecord.Value = "T";
                    ViewState["ufaddressid"] = dtRows["ADDRESSID"].ToString();

                    hfLocalAddress.Value = "U";
                }
            }
            catch (Exception ex)
            {
                JqueryMsgBox(Page, false, ex.Message, "EMS-ADDRESS", false);
            }
        }

        /// <summary>
        /// SetDirtyOff
        /// </summary>
        public void SetDirtyOff()
        {
            // Registers client script that resets the BP_bIsDirty hidden field, so values just
            // loaded or saved do not count as unsaved edits. Because the key is fixed, repeated
            // calls in one request register the script only once.
            string message = "";
            message = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            message += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", message, true);
        }
        #endregion

        #region " Button Events"
        /// <summary>
        /// Search-mode load button. It takes the typed id, or the last id kept in ViewState when
        /// the box is empty, and checks it against the cached dtTemp. An unknown id shows a message
        /// and clears the ViewState id. A known id sets the name and index and reloads the page
        /// through MoveButtonDisable.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            OpenDB();
            empID = txtEmployeeIDSearch.Text;
            if (string.IsNullOrEmpty(empID) && ViewState["vsEmpNo"] != null)
            {
                empID = (string)ViewState["vsEmpNo"];
            }
            if (!string.IsNullOrEmpty(empID))
            {
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView dtView = new DataView(dtTemp);
                dtView.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                if (dtView == null || dtView.Count == 0)
                {
                    JqueryMsgBox(Page, false, empID + " id not found. Please type correct ID", "EMS-ADDRESS", false);
                    ViewState["vsEmpNo"] = null;
                    return;
                }
                empName = dtView[0]["EMP_NAME"].ToString().Trim();
                intCurIndex = Lorrerex.eSolution.Class.Extensions.ToInt(dtView[0]["SRNO"]);
                ViewState["intCurIndex"] = intCurIndex;
                // For the found employee, the pay group, dirty flag and panels are refreshed, and
                // the employee is then remembered in session.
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
        }

        /// <summary>
        /// Handles First, Previous, Next and Last by command argument, compared in lower case.
        /// Dropdown mode moves ddlEmployeeID's selection and reads the id from it. Search mode
        /// moves the ViewState index and reads the id and name from that row of dtTemp. Both modes
        /// then remember the id, refresh the pay group, reload the panels and reapply access
        /// rights.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();
            if (sShowDropdownList != "F")
            {
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;

                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        // First and Last set both the list and intCurIndex; Previous and Next move
                        // only the list.
                        ddlEmployeeID.SelectedIndex = 0;
                        intCurIndex = 0;
                        break;
                    case "prev":
                        if (intTotalcount > 0)
                            ddlEmployeeID.SelectedIndex = intCurIndex - 1;
                        break;
                    case "next":
                        if (intCurIndex < (intTotalcount - 1))
                            ddlEmployeeID.SelectedIndex = intCurIndex + 1;
                        break;
                    case "last":
                        ddlEmployeeID.SelectedIndex = intTotalcount - 1;
                        intCurIndex = intTotalcount - 1;
                        break;
                }
                empID = ddlEmployeeID.SelectedValue.Trim();
                ddlEmployeeName.SelectedValue = empID;
            }
            if (sShowDropdownList == "F")
            {
                // Search mode relies on the ViewState index, total and table saved by an earlier
                // empddlDatabinding or lookup.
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
                            intCurIndex -= 1;
                        break;
                    // Next stops at the last row: with 3 employees and index 2, the index stays at
                    // 2.
                    case "next":
                        if (intCurIndex < (intTotalcount - 1))
                            intCurIndex += 1;
                        break;
                    case "last":
                        intCurIndex = intTotalcount - 1;
                        break;
                }
                ViewState["intCurIndex"] = intCurIndex;
                // The new index selects the dtTemp row that holds the id and name.
                empID = dtTemp.Rows[intCurIndex]["EMP_NO"].ToString().Trim();
                txtEmployeeIDSearch.Text = empID;
                empName = dtTemp.Rows[intCurIndex]["EMP_NAME"].ToString().Trim();
                if (!string.IsNullOrEmpty(empName))
                {
                    txtEmployeeSearchName.Text = empName;
                }
            }
            // Common steps for both modes.
            Session["empIDSelected"] = empID;
            getEmpPayGroup(empID);
            MoveButtonDisable();
            UserAccess();
            base.CloseDB();
        }

        /// <summary>
        /// for restricted user disable delete/modify/save button payroll
        /// </summary>
        /// <returns></returns>
        protected bool RestrictedUser()
        {
            // Blocks a restricted user ("Y") from editing their own record. The employee numbers
            // are compared trimmed and upper-cased, so " e01 " matches "E01". Callers return at
            // once when this returns false.
            if ((Lorrerex.eSolution.ePayroll.EPayrollSession.sIsResUser == "Y") && (Lorrerex.eSolution.ePayroll.EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper()))
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Modify Record is denied by access control.", false);
                return false;
            }
            return true;
        }
        /// <summary>
        /// ddlEmployeeID_SelectedIndexChanged
        /// </summary>
        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the name dropdown on the same employee; the panels are reloaded by other
            // handlers, not here.
            OpenDB();
            empID = ddlEmployeeID.SelectedValue;
            ddlEmployeeName.SelectedValue = empID;
            CloseDB();
        }

        /// <summary>
        /// ddlEmployeeName_SelectedIndexChanged
        /// </summary>
        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both lists use employee numbers as values, so the name list's value selects the
            // matching item in the id list.
            OpenDB();
            empName = ddlEmployeeName.SelectedValue;
            ddlEmployeeID.SelectedValue = empName;
            CloseDB();
        }


        /// <summary>
        /// btnHidden_Click
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            // Reads the employee chosen on the client from hidden fields. In search mode the id
            // must exist in the cached dtTemp, which also supplies the name and index; an unknown
            // id shows a message and clears the ViewState id. The picker is then synced and the
            // page reloaded for that employee.
            OpenDB();
            empID = hfGetEmpNo.Value.Trim();
            empName = hfEmpName.Value.Trim();

            if (sShowDropdownList == "F" && !string.IsNullOrEmpty(empID))
            {
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView dtView = new DataView(dtTemp);
                dtView.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                if (dtView == null || dtView.Count == 0)
                {
                    JqueryMsgBox(Page, false, empID + " id not found. Please type correct ID", "EMS-ADDRESS", false);
                    ViewState["vsEmpNo"] = null;
                    return;
                }
                intCurIndex = Lorrerex.eSolution.Class.Extensions.ToInt(dtView[0]["SRNO"]);
                empName = dtView[0]["EMP_NAME"].ToString().Trim();
                ViewState["intCurIndex"] = intCurIndex;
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
            }
            getEmpPayGroup(empID);
            // EMSGlobal.GetSetSelectedID receives both pickers and the mode before the reload.
            EMSGlobal.GetSetSelectedID(ddlEmployeeID, txtEmployeeIDSearch, sShowDropdownList);
            SetDirtyOff();
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Makes sure a row exists for each address type '1' to '6' before saving. For each missing
        /// type it inserts a blank row with COUNTRY "", so the following UpdateAddress calls have a
        /// row to change. For example, an employee with only types '1' and '4' gets new rows for
        /// '2', '3', '5' and '6'. The first failure shows the error and stops the loop.
        /// </summary>
        protected void InsertDefaultAddress()
        {
            for (int i = 1; i <= 6; i++)
            {
                Dictionary<string, object> mapDataSet = new Dictionary<string, object>();
                mapDataSet.Add("EMP_NO", empID);
                mapDataSet.Add("COUNTRY", "");
                mapDataSet.Add("ADDRESSTYPE", i.ToString());

                bool blnIsAdd = false;
                // HasAddress reports through blnIsAdd whether the type already exists.
                if (!adtEmp.HasAddress(ref DbConn, empID, i.ToString(), ref blnIsAdd))
                {
                    JqueryMsgBox(Page, false, DbConn.ErrMsg, "EMS-ADDRESS", false);
                    return;
                }
                if (!blnIsAdd)
                {
                    if (!adtEmp.InsertAddress(ref DbConn, false, mapDataSet, IsEaddress))
                    {
                        JqueryMsgBox(Page, false, DbConn.ErrMsg, "EMS-ADDRESS", false);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the setup table in step for supervisors. The company is the database named in the
        /// session DbToken, else the SqlDatabase app setting, else "". Only when IsEmployeeSuper
        /// reports "T" does it act. It inserts the employee when IsEmployeeInSetup counts no row,
        /// or updates the email when a row exists and the email is not empty.
        /// </summary>
        protected void UpdateSetupTable(string sEmpNo, string sEmpName, string sEmail)
        {
            int intIsSetupHr = 0;
            string blnSuperVisor = string.Empty;
            bool blnReturn;

            Dictionary<string, object> autoMapData = new Dictionary<string, object>();
            autoMapData.Add("EMP_NO", sEmpNo);
            autoMapData.Add("EMP_NAME", sEmpName);
            autoMapData.Add("EMAIL", sEmail);

            string CompanyDB = (System.Web.HttpContext.Current.Session["DbToken"] != null &&
                !string.IsNullOrEmpty(((Lorrerex.DbUtil.DbToken)(System.Web.HttpContext.Current.Session["DbToken"])).Database)) ? ((Lorrerex.DbUtil.DbToken)(System.Web.HttpContext.Current.Session["DbToken"])).Database : (System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"] != null) ? System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"].ToString() : "";
            autoMapData.Add("COMPANY", CompanyDB);
            // Recreates the adapter only when the field is null.
            adtEmp = (adtEmp != null ? adtEmp : new EmployeeAdapter());
            blnReturn = adtEmp.IsEmployeeSuper(ref DbConn, false, autoMapData, ref blnSuperVisor);
            // The "T" check ignores case and surrounding spaces; an empty answer skips the setup
            // table entirely.
            if (!string.IsNullOrEmpty(blnSuperVisor) && blnSuperVisor.Trim().ToUpper() == "T")
            {
                blnReturn = adtEmp.IsEmployeeInSetup(ref DbConn, false, autoMapData, ref intIsSetupHr);
                if (!blnReturn)
                {
                    base.CloseDB();
                    return;
                }
                if (intIsSetupHr <= 0)
                {
                    blnReturn = adtEmp.InsertSetupTable(ref DbConn, false, autoMapData);
                }
                else
                {
                    if (!string.IsNullOrEmpty(sEmail))
                    {
                        blnReturn = adtEmp.UpdateSetupEmail(ref DbConn, false, autoMapData);
                    }
                }
            }
        }

        /// <summary>
        /// Save flow: it first refuses restricted users and checks the required search fields and
        /// the Singapore postal codes on the active tab. It then requires a formatted/unformatted
        /// choice and an rdoIrasAddress choice. Next it opens the connection, seeds missing rows,
        /// and updates the tab's rows and profile columns. A failure at any write rolls back and
        /// returns. On success, DeleteAddressType and IrasAddressSelector apply the local-address
        /// rules before the panels reload.
        /// </summary>
        protected void btnAddSave_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }

            if (sShowDropdownList == "F")
            {
                if (txtEmployeeIDSearch.Text == string.Empty)
                {
                    JqueryMsgBox(Page, false, "Employee ID cannot be blank.", "EMS-ADDRESS", false);
                    return;
                }
                if (txtEmployeeSearchName.Text == string.Empty)
                {
                    JqueryMsgBox(Page, false, "Employee Name cannot be blank.", "EMS-ADDRESS", false);
                    return;
                }
            }

            if (rdoAddressSelector.SelectedValue == "1")
            {
                if (ddlSGCountry.SelectedValue == "SINGAPORE" && rdoFormatted.Checked == true)
                {
                    // Only the trimmed length is checked: " 12345 " trims to 5 characters and is
                    // rejected, while "123456" passes.
                    if (txtSgPostalCode.Text.Trim().Length != 6 || txtSgPostalCode.Text == "")
                    {
                        JqueryMsgBox(Page, false, "Singapore Postal Code should be 6 digits.", "EMS-ADDRESS", false);
                        return;
                    }
                }
                if (rdoUnformatted.Checked == true && ddlOtherCountry.SelectedValue == "SINGAPORE")
                {
                    if (txtOtherPostalCode.Text.Trim().Length != 6 || txtOtherPostalCode.Text == "")
                    {
                        JqueryMsgBox(Page, false, "Singapore Postal Code should be 6 digits.", "EMS-ADDRESS", false);
                        return;
                    }
                }
            }
            if (rdoAddressSelector.SelectedValue == "2")
            {
                // Tab "2" applies the same 6-character rule to the spouse and overseas postal
                // codes when their country value is SINGAPORE.
                if (ddlSpouseCountry.SelectedValue == "SINGAPORE")
                {
                    if (txtSpPostalCode.Text.Trim().Length != 6 || txtSpPostalCode.Text == "")
                    {
                        JqueryMsgBox(Page, false, "Singapore Postal Code should be 6 digits.", "EMS-ADDRESS", false);
                        return;
                    }
                }
                if (ddlOverCountry.SelectedValue == "SINGAPORE")
                {
                    if (txtOsPostalCode.Text.Trim().Length != 6 || txtOsPostalCode.Text == "")
                    {
                        JqueryMsgBox(Page, false, "Singapore Postal Code should be 6 digits.", "EMS-ADDRESS", false);
                        return;
                    }
                }

            }
            if (rdoAddressSelector.SelectedValue == "3")
            {
                // Tab "3" applies the same rule to both emergency contacts.
                if (ddlEc1Country.SelectedValue == "SINGAPORE")
                {
                    if (txtEc1PostalCode.Text.Trim().Length != 6 || txtEc1PostalCode.Text == "")
                    {
                        JqueryMsgBox(Page, false, "Singapore Postal Code should be 6 digits.", "EMS-ADDRESS", false);
                        return;
                    }
                }
                if (ddlEc2Country.SelectedValue == "SINGAPORE")
                {
                    if (txtEc2PostalCode.Text.Trim().Length != 6 || txtEc2PostalCode.Text == "")
                    {
                        JqueryMsgBox(Page, false, "Singapore Postal Code should be 6 digits.", "EMS-ADDRESS", false);
                        return;
                    }
                }
            }

            // One of the two local forms must be chosen, because DeleteAddressType removes the
            // other.
            if (rdoFormatted.Checked == false && rdoUnformatted.Checked == false)
            {
                JqueryMsgBox(Page, false, "Please select Formatted or Unformatted address type.", "EMS-ADDRESS", false);
                return;
            }

            if (rdoIrasAddress.SelectedValue == "" && rdoIrasAddress.SelectedValue == "")
            {
                JqueryMsgBox(Page, false, "Please select one address for e-Tax Submission.", "EMS-ADDRESS", false);
                return;
            }

            // The connection opened here is shared by every write below. InsertDefaultAddress runs
            // first so each type has a row to update.
            OpenDB();
            InsertDefaultAddress();

            if (rdoAddressSelector.SelectedValue == "1")
            {
                try
                {
                    if (rdoFormatted.Checked == true)
                    {
                        // Key for the update of this employee's type '1' row.
                        Dictionary<string, object> mapDataAddress = new Dictionary<string, object>();
                        mapDataAddress.Add("ADDRESSTYPE", "1");
                        mapDataAddress.Add("EMP_NO", empID);

                        //Full Address
                        string sFullAddress1 = string.Empty;
                        string sFullAddress2 = string.Empty;
                        Dictionary<string, object> mapDataSet = new Dictionary<string, object>();
                        mapDataSet.Add("BLOCKNO", txtSgBlockNo.Text.Trim());
                        mapDataSet.Add("STREETNAME", txtSgStreetName.Text.Trim());
                        mapDataSet.Add("LEVEL", txtSgFloorNo.Text.Trim());
                        mapDataSet.Add("UNIT", txtSgApartmentNo.Text.Trim());
                        mapDataSet.Add("BUILDING", txtSgBuilding.Text.Trim());
                        mapDataSet.Add("COUNTRY", ddlSGCountry.SelectedValue);
                        mapDataSet.Add("POSTAL", txtSgPostalCode.Text.Trim());
                        mapDataSet.Add("OFFICEPHONE", txtSgOfficePhoneNo.Text.Trim());
                        mapDataSet.Add("OFFICEEXT", txtSgOfficeExtension.Text.Trim());
                        mapDataSet.Add("PHONENUMBER", txtSgHomePhone.Text.Trim());
                        mapDataSet.Add("MOBILENUMBER", txtSgMobileNo.Text.Trim());
                        mapDataSet.Add("EMAIL", txtSgEmail.Text.Trim());
                        mapDataSet.Add("FAXNUMBER", txtSgFaxNo.Text.Trim());

                        // Audit entries are queued and generated from the current control values
                        // before the row is updated.
                        AuditUpdateAddress();

                        if (!adtEmp.UpdateAddress(ref DbConn, true, mapDataSet, mapDataAddress, IsEaddress))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }

                        // Builds the two profile lines from the formatted parts. For example,
                        // block 10, street MAIN ROAD, floor 05, unit 12 and building TOWER give
                        // ADDR1 "BLK 10, MAIN ROAD" and ADDR2 "#05 - 12, TOWER". ADDR3 takes the
                        // selected country, and all three are upper-cased.
                        if (txtSgBlockNo.Text != string.Empty)
                            sFullAddress1 = "BLK " + txtSgBlockNo.Text.Trim();
                        if (txtSgStreetName.Text != string.Empty)
                            sFullAddress1 = sFullAddress1 + ", " + txtSgStreetName.Text.Trim();
                        if (txtSgFloorNo.Text != string.Empty)
                            sFullAddress2 = "#" + txtSgFloorNo.Text.Trim();
                        if (txtSgApartmentNo.Text != string.Empty)
                            sFullAddress2 = sFullAddress2 + " - " + txtSgApartmentNo.Text.Trim();
                        if (txtSgBuilding.Text != string.Empty)
                            sFullAddress2 = sFullAddress2 + ", " + txtSgBuilding.Text.Trim();

                        string dla = ddlSGCountry.SelectedValue;

                        //Converting Full Address to address line 1,2,3 
                        Dictionary<string, object> mapEmpProfile = new Dictionary<string, object>();
                        mapEmpProfile.Add("ADDR1", sFullAddress1.ToUpper());
                        mapEmpProfile.Add("ADDR2", sFullAddress2.ToUpper());
                        mapEmpProfile.Add("ADDR3", dla.ToUpper());
                        mapEmpProfile.Add("TEL_NO_HOME", txtSgHomePhone.Text.ToUpper());
                        mapEmpProfile.Add("POSTAL_CODE", txtSgPostalCode.Text);
                        mapEmpProfile.Add("EMAIL_AC_NO", txtSgEmail.Text);
                        mapEmpProfile.Add("MOBILE_PHONE", txtSgMobileNo.Text);
                        mapEmpProfile.Add("TEL_EXT", txtSgOfficeExtension.Text);

                        Dictionary<string, object> mapCondition = new Dictionary<string, object>();
                        mapCondition.Add("EMP_NO", empID);
                        // The profile update uses the same transaction, so its failure rolls back
                        // the address update already made.
                        if (!adtEmp.UpdateEmpProfile(ref DbConn, true, mapEmpProfile, mapCondition))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }
                        // The supervisor setup entry takes the name from the search box and the
                        // email from the formatted form.
                        UpdateSetupTable(empID, txtEmployeeSearchName.Text, txtSgEmail.Text);

                        // Reloads the saved row so the fields show what the database now holds.
                        GetFormatAddress();
                        MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                        rdoAddressSelector.SelectedValue = "1";
                        hfLocalAddress.Value = "F";

                    }
                    else if (rdoUnformatted.Checked == true)
                    {
                        // The unformatted form writes the type '6' row. An empty third line is
                        // replaced by the selected country, both in the address row and in the
                        // profile's ADDR3, and txtState is stored as CITY.
                        Dictionary<string, object> mapDataAddress = new Dictionary<string, object>();
                        mapDataAddress.Add("ADDRESSTYPE", "6");
                        mapDataAddress.Add("EMP_NO", empID);
                        Dictionary<string, object> mapDataSet = new Dictionary<string, object>();
                        mapDataSet.Add("ADDRESS1", txtOtherAddress1.Text.Trim());
                        mapDataSet.Add("ADDRESS2", txtOtherAddress2.Text.Trim());
                        if (!string.IsNullOrEmpty(txtOtherAddress3.Text))
                        {
                            mapDataSet.Add("ADDRESS3", txtOtherAddress3.Text.Trim());
                        }
                        else
                        {
                            mapDataSet.Add("ADDRESS3", ddlOtherCountry.SelectedValue);
                        }
                        mapDataSet.Add("COUNTRY", ddlOtherCountry.SelectedValue);
                        mapDataSet.Add("POSTAL", txtOtherPostalCode.Text.Trim());
                        mapDataSet.Add("PHONENUMBER", txtOtherHomePhone.Text.Trim());
                        mapDataSet.Add("MOBILENUMBER", txtOtherMobilePhone.Text.Trim());
                        mapDataSet.Add("OFFICEPHONE", txtOtherOfficePhone.Text.Trim());
                        mapDataSet.Add("OFFICEEXT", txtOtherOfficePhoneExt.Text.Trim());
                        mapDataSet.Add("EMAIL", txtOtherEmail.Text.Trim());
                        mapDataSet.Add("FAXNUMBER", txtOtherFax.Text.Trim());
                        mapDataSet.Add("CITY", txtState.Text.Trim());

                        AuditUpdateAddress();
                        bool blnreturn = adtEmp.UpdateAddress(ref DbConn, true, mapDataSet, mapDataAddress, IsEaddress);
                        if (!blnreturn)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }
                        Dictionary<string, object> mapEmpProfile = new Dictionary<string, object>();
                        mapEmpProfile.Add("ADDR1", txtOtherAddress1.Text.ToUpper());
                        mapEmpProfile.Add("ADDR2", txtOtherAddress2.Text.ToUpper());
                        if (!string.IsNullOrEmpty(txtOtherAddress3.Text))
                        {
                            mapEmpProfile.Add("ADDR3", txtOtherAddress3.Text);
                        }
                        else
                        {
                            mapEmpProfile.Add("ADDR3", ddlOtherCountry.SelectedValue);
                        }
                        mapEmpProfile.Add("TEL_NO_HOME", txtOtherHomePhone.Text.ToUpper());
                        mapEmpProfile.Add("POSTAL_CODE", txtOtherPostalCode.Text);
                        mapEmpProfile.Add("EMAIL_AC_NO", txtOtherEmail.Text);
                        mapEmpProfile.Add("MOBILE_PHONE", txtOtherMobilePhone.Text);
                        mapEmpProfile.Add("TEL_EXT", txtOtherOfficePhoneExt.Text);

                        Dictionary<string, object> mapCondition = new Dictionary<string, object>();
                        mapCondition.Add("EMP_NO", empID);
                        if (!adtEmp.UpdateEmpProfile(ref DbConn, true, mapEmpProfile, mapCondition))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }
                        UpdateSetupTable(empID, txtEmployeeSearchName.Text, txtOtherEmail.Text.Trim());
                        if (!blnreturn)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            return;
                        }
                        // Reloads type '6' and marks the local form as unformatted for client
                        // script.
                        GetUnformatAddress();
                        MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                        rdoAddressSelector.SelectedValue = "1";
                        hfLocalAddress.Value = "U";
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
            else if (rdoAddressSelector.SelectedValue == "2")
            {
                try
                {
                    // Tab "2" writes the spouse row (type '3') and the overseas row (type '2'). It
                    // blanks HOMENO and STREETNAME and clears the spouse row's ISDEFAULT.
                    Dictionary<string, object> mapDataSetSpApp = new Dictionary<string, object>();
                    mapDataSetSpApp.Add("ADDRESSTYPE", "3");
                    mapDataSetSpApp.Add("EMP_NO", empID);
                    Dictionary<string, object> mapDataSetApp = new Dictionary<string, object>();
                    mapDataSetApp.Add("SPOUSENAME", txtSpouseName.Text.Trim());
                    mapDataSetApp.Add("HOMENO", "");
                    mapDataSetApp.Add("ADDRESS1", txtSpAddress1.Text.Trim());
                    mapDataSetApp.Add("ADDRESS2", txtSpAddress2.Text.Trim());
                    mapDataSetApp.Add("ADDRESS3", txtSpAddress3.Text.Trim());
                    mapDataSetApp.Add("STREETNAME", "");
                    mapDataSetApp.Add("POSTAL", txtSpPostalCode.Text.Trim());
                    mapDataSetApp.Add("COUNTRY", ddlSpouseCountry.SelectedValue);
                    mapDataSetApp.Add("PHONENUMBER", txtSpHomePhoneNo.Text.Trim());
                    mapDataSetApp.Add("MOBILENUMBER", txtSpMobileNo.Text.Trim());
                    mapDataSetApp.Add("OFFICEPHONE", txtSpOfficePhoneNo.Text.Trim());
                    mapDataSetApp.Add("OFFICEEXT", txtSpOfficePhoneExtend.Text.Trim());
                    mapDataSetApp.Add("EMAIL", txtSpEmail.Text.Trim());
                    mapDataSetApp.Add("FAXNUMBER", txtSpFaxNo.Text.Trim());
                    mapDataSetApp.Add("ISDEFAULT", "");

                    if (string.IsNullOrEmpty(hfSpouseID.Value))
                    {
                        hfSpouseID.Value = "0";
                    }

                    Dictionary<string, object> mapDataSetOsAdd = new Dictionary<string, object>();
                    mapDataSetOsAdd.Add("ADDRESSTYPE", "2");
                    mapDataSetOsAdd.Add("EMP_NO", empID);
                    Dictionary<string, object> mapDataOsAdd = new Dictionary<string, object>();
                    mapDataOsAdd.Add("HOMENO", "");
                    mapDataOsAdd.Add("ADDRESS1", txtOsAddress1.Text.Trim());
                    mapDataOsAdd.Add("ADDRESS2", txtOsAddress2.Text.Trim());
                    mapDataOsAdd.Add("ADDRESS3", txtOsAddress3.Text.Trim());
                    mapDataOsAdd.Add("STREETNAME", "");
                    mapDataOsAdd.Add("POSTAL", txtOsPostalCode.Text.Trim());
                    mapDataOsAdd.Add("COUNTRY", ddlOverCountry.SelectedValue);
                    mapDataOsAdd.Add("PHONENUMBER", txtOsHomePhoneNo.Text.Trim());
                    mapDataOsAdd.Add("MOBILENUMBER", txtOsMobileNo.Text.Trim());
                    mapDataOsAdd.Add("OFFICEPHONE", txtOsOfficePhoneNo.Text.Trim());
                    mapDataOsAdd.Add("OFFICEEXT", txtOsOfficePhoneExt.Text.Trim());
                    mapDataOsAdd.Add("EMAIL", txtOsEmail.Text.Trim());
                    mapDataOsAdd.Add("FAXNUMBER", txtOsFaxNo.Text.Trim());
                    if (string.IsNullOrEmpty(hfOverseasID.Value))
                    {
                        hfOverseasID.Value = "0";
                    }

                    AuditUpdateAddress();
                    // Updateing record
                    bool blnReturn = adtEmp.UpdateAddress(ref DbConn, true, mapDataSetApp, mapDataSetSpApp, IsEaddress);
                    // Both address updates run before either result is checked. The profile update
                    // follows, and a failure in any of the three rolls back the whole transaction.
                    bool blnReturn1 = adtEmp.UpdateAddress(ref DbConn, true, mapDataOsAdd, mapDataSetOsAdd, IsEaddress);

                    Dictionary<string, object> mapEmpProfile = new Dictionary<string, object>();
                    mapEmpProfile.Add("SPOUSE_ADDRESS1", txtSpAddress1.Text.ToUpper());
                    mapEmpProfile.Add("SPOUSE_ADDRESS2", txtSpAddress2.Text.ToUpper());
                    mapEmpProfile.Add("SPOUSE_ADDRESS3", txtSpAddress3.Text.ToUpper());
                    mapEmpProfile.Add("SPOUSE_EMAIL", txtSpEmail.Text.Trim());
                    mapEmpProfile.Add("SPOUSE_FAX", txtSpFaxNo.Text.Trim());
                    mapEmpProfile.Add("SPOUSE_NAME", txtSpouseName.Text.Trim());
                    mapEmpProfile.Add("SPOUSE_MPHONE", txtSpMobileNo.Text.Trim());
                    mapEmpProfile.Add("SPOUSE_PHONE", txtSpHomePhoneNo.Text.Trim());
                    mapEmpProfile.Add("SPOUSE_POSTAL", txtSpPostalCode.Text.Trim());
                    // The overseas lines go to the ADDRO columns and the spouse fields to the
                    // SPOUSE_ columns.
                    mapEmpProfile.Add("ADDRO1", txtOsAddress1.Text.ToUpper());
                    mapEmpProfile.Add("ADDRO2", txtOsAddress2.Text.ToUpper());
                    mapEmpProfile.Add("ADDRO3", txtOsAddress3.Text.ToUpper());

                    Dictionary<string, object> mapCondition = new Dictionary<string, object>();
                    mapCondition.Add("EMP_NO", empID);
                    if (!adtEmp.UpdateEmpProfile(ref DbConn, true, mapEmpProfile, mapCondition))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }

                    if (!blnReturn || !blnReturn1)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }
                    // Reloads both rows so the panels show the saved values.
                    GetSpAdd();
                    GetOsAdd();
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);

                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
            else if (rdoAddressSelector.SelectedValue == "3")
            {
                try
                {
                    // Tab "3" writes emergency contact 1 to type '4' and contact 2 to type '5',
                    // with HOMENO, STREETNAME and ISDEFAULT left blank.
                    Dictionary<string, object> mapDataSetEc1 = new Dictionary<string, object>();
                    mapDataSetEc1.Add("ADDRESSTYPE", "4");
                    mapDataSetEc1.Add("EMP_NO", empID);
                    Dictionary<string, object> Ec1DataSet = new Dictionary<string, object>();
                    Ec1DataSet.Add("EMERGENCYCONTACT", txtEc1ContactPerson.Text.Trim());
                    Ec1DataSet.Add("CONTACTRELATIONSHIP", ddlEc1Relationship.SelectedValue);
                    Ec1DataSet.Add("HOMENO", "");
                    Ec1DataSet.Add("ADDRESS1", txtEc1Address1.Text.Trim());
                    Ec1DataSet.Add("ADDRESS2", txtEc1Address2.Text.Trim());
                    Ec1DataSet.Add("ADDRESS3", txtEc1Address3.Text.Trim());
                    Ec1DataSet.Add("STREETNAME", "");
                    Ec1DataSet.Add("POSTAL", txtEc1PostalCode.Text.Trim());
                    Ec1DataSet.Add("COUNTRY", ddlEc1Country.SelectedValue);
                    Ec1DataSet.Add("PHONENUMBER", txtEc1HomePhoneNO.Text.Trim());
                    Ec1DataSet.Add("MOBILENUMBER", txtEc1MobileNo.Text.Trim());
                    Ec1DataSet.Add("EMAIL", txtEc1Email.Text.Trim());
                    Ec1DataSet.Add("ISDEFAULT", "");
                    if (string.IsNullOrEmpty(hfEC1ID.Value))
                    {
                        hfEC1ID.Value = "0";
                    }

                    Dictionary<string, object> mapDataSetEc2 = new Dictionary<string, object>();
                    mapDataSetEc2.Add("ADDRESSTYPE", "5");
                    mapDataSetEc2.Add("EMP_NO", empID);
                    Dictionary<string, object> mapDataEc2 = new Dictionary<string, object>();
                    mapDataEc2.Add("EMERGENCYCONTACT", txtEc2ContactPerson.Text.Trim());
                    mapDataEc2.Add("CONTACTRELATIONSHIP", ddlEc2Relationship.SelectedValue);
                    mapDataEc2.Add("HOMENO", "");
                    mapDataEc2.Add("ADDRESS1", txtEc2Address1.Text.Trim());
                    mapDataEc2.Add("ADDRESS2", txtEc2Address2.Text.Trim());
                    mapDataEc2.Add("ADDRESS3", txtEc2Address3.Text.Trim());
                    mapDataEc2.Add("STREETNAME", "");
                    mapDataEc2.Add("POSTAL", txtEc2PostalCode.Text.Trim());
                    mapDataEc2.Add("COUNTRY", ddlEc2Country.SelectedValue);
                    mapDataEc2.Add("PHONENUMBER", txtEc2HomePhoneNo.Text.Trim());
                    mapDataEc2.Add("MOBILENUMBER", txtEc2MobileNo.Text.Trim());
                    mapDataEc2.Add("EMAIL", txtEc2Email.Text.Trim());
                    mapDataEc2.Add("ISDEFAULT", "");

                    if (string.IsNullOrEmpty(hfEc2ID.Value))
                    {
                        hfEc2ID.Value = "0";
                    }

                    AuditUpdateAddress();
                    // Updateing record
                    bool blnReturn = adtEmp.UpdateAddress(ref DbConn, true, Ec1DataSet, mapDataSetEc1, IsEaddress);
                    bool blnReturn1 = adtEmp.UpdateAddress(ref DbConn, true, mapDataEc2, mapDataSetEc2, IsEaddress);

                    // Profile copy: contact 1 goes to the EMG_ columns. Contact 2's person and
                    // relationship go to EMG_ID and EMG_ALIAS, and its phone, address lines and
                    // postal code go to the columns ending in 2.
                    Dictionary<string, object> mapEmpProfile = new Dictionary<string, object>();
                    mapEmpProfile.Add("EMG_ADDRESS1", txtEc1Address1.Text.Trim());
                    mapEmpProfile.Add("EMG_ADDRESS2", txtEc1Address2.Text.Trim());
                    mapEmpProfile.Add("EMG_ADDRESS3", txtEc1Address3.Text.Trim());
                    mapEmpProfile.Add("EMG_POSTAL", txtEc1PostalCode.Text.Trim());
                    mapEmpProfile.Add("EMG_CONTACT_RELATION", ddlEc1Relationship.SelectedValue);
                    mapEmpProfile.Add("EMERGENCY_CONTACT", txtEc1ContactPerson.Text.Trim());
                    mapEmpProfile.Add("EMG_TEL", txtEc1HomePhoneNO.Text.Trim());
                    mapEmpProfile.Add("EMG_ID", txtEc2ContactPerson.Text.Trim());
                    mapEmpProfile.Add("EMG_ALIAS", ddlEc2Relationship.SelectedValue);
                    mapEmpProfile.Add("EMG_TEL2", txtEc2HomePhoneNo.Text.Trim());
                    mapEmpProfile.Add("EMG_ADDR21", txtEc2Address1.Text.Trim());
                    mapEmpProfile.Add("EMG_ADDR22", txtEc2Address2.Text.Trim());
                    mapEmpProfile.Add("EMG_ADDR23", txtEc2Address3.Text.Trim());
                    mapEmpProfile.Add("EMG_POSTAL2", txtEc2PostalCode.Text.Trim());

                    Dictionary<string, object> mapCondition = new Dictionary<string, object>();
                    mapCondition.Add("EMP_NO", empID);
                    if (!adtEmp.UpdateEmpProfile(ref DbConn, true, mapEmpProfile, mapCondition))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }

                    if (!blnReturn || !blnReturn1)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }
                    GetEc1Add();
                    GetEc2Add();
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    rdoAddressSelector.SelectedValue = "3";
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }

            // Runs for every tab. It drops the type '6' row when the formatted form is chosen, or
            // the type '1' row otherwise, so only one local row is kept. A failed delete has
            // already rolled back and closed the connection, so saving stops here.
            DeleteAddressType();
            if (blnDeleteFailed)
            {
                return;
            }
            // Next, the default flag is moved to the local or the overseas row as chosen, audit
            // values are written again, and all panels reload.
            IrasAddressSelector();
            AuditUpdateAddress();

            if (Page.IsValid)
            {
                SetDirtyOff();
            }
            MoveButtonDisable();
            base.CloseDB();
        }

        private void DeleteAddressType()
        {
            // Cleared first so a failure from an earlier call does not stop this save.
            blnDeleteFailed = false;
            if (rdoFormatted.Checked == true)
            {
                Dictionary<string, object> mapDataSetUnFormat = new Dictionary<string, object>();
                mapDataSetUnFormat.Add("AddressType", "6");
                mapDataSetUnFormat.Add("EMP_NO", empID);

                if (!adtEmp.DeleteAddress(ref DbConn, true, mapDataSetUnFormat))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    blnDeleteFailed = true;
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }
            }
            else
            {
                Dictionary<string, object> mapDataSetFormat = new Dictionary<string, object>();
                mapDataSetFormat.Add("AddressType", "1");
                mapDataSetFormat.Add("EMP_NO", empID);
                if (!adtEmp.DeleteAddress(ref DbConn, true, mapDataSetFormat))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    blnDeleteFailed = true;
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }
            }
        }
        /// <summary>
        /// Discards edits by reloading the saved rows for the current employee. In search mode with
        /// an empty id box, the id and name are restored from ViewState. If no id was saved, a
        /// warning is shown and nothing reloads.
        /// </summary>
        protected void btnAddCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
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
            // Rebinds the relationship lists before MoveButtonDisable reloads the panels and the
            // connection is closed.
            DropdownDataBind();
            if (Page.IsValid)
            {
                SetDirtyOff();
            }
            MoveButtonDisable();
            base.CloseDB();
        }
        protected void chkCopyEc2_CheckedChanged(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }

            // Unchecking only clears the emergency contact 2 controls on screen; the stored row is
            // not changed.
            if (chkCopyEc2.Checked == false)
            {
                txtEc2ContactPerson.Text = "";
                ddlEc2Relationship.Text = "";
                txtEc2Address1.Text = "";
                txtEc2Address2.Text = "";
                txtEc2Address3.Text = "";
                txtEc2PostalCode.Text = "";
                ddlEc2Country.Text = "";
                txtEc2HomePhoneNo.Text = "";
                txtEc2MobileNo.Text = "";
                txtEc2Email.Text = "";
                return;
            }
            else if (chkCopyEc2.Checked == true)
            {
                OpenDB();

                // Checking reads the type '4' row and writes its fields straight into the type '5'
                // row, then reloads contact 2 from the database. If no contact 1 row exists, a
                // warning is shown and the box is unchecked.
                if (!adtEmp.OpenTableAdd(ref DbConn, false, "dtEc1Address", empID, "4"))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    return;
                }

                DataTable dtEc1Address = DbConn.dbDataSet.Tables["dtEc1Address"];

                if (dtEc1Address.Rows.Count > 0)
                {
                    DataView dataView = new DataView(dtEc1Address);
                    try
                    {

                        Dictionary<string, object> mapDataSetCopyAdd = new Dictionary<string, object>();
                        mapDataSetCopyAdd.Add("EMP_NO", empID);
                        mapDataSetCopyAdd.Add("ADDRESSTYPE", "5");
                        Dictionary<string, object> mapDataCopyAdd = new Dictionary<string, object>();
                        // The values copied come from the type '4' row read just above.
                        mapDataCopyAdd.Add("EMERGENCYCONTACT", dataView.Table.Rows[0]["EmergencyContact"]);
                        mapDataCopyAdd.Add("CONTACTRELATIONSHIP", dataView.Table.Rows[0]["ContactRelationship"]);
                        mapDataCopyAdd.Add("HOMENO", dataView.Table.Rows[0]["HOMENO"]);
                        mapDataCopyAdd.Add("ADDRESS1", dataView.Table.Rows[0]["ADDRESS1"]);
                        mapDataCopyAdd.Add("ADDRESS2", dataView.Table.Rows[0]["ADDRESS2"]);
                        mapDataCopyAdd.Add("ADDRESS3", dataView.Table.Rows[0]["ADDRESS3"]);
                        mapDataCopyAdd.Add("POSTAL", dataView.Table.Rows[0]["POSTAL"]);
                        mapDataCopyAdd.Add("COUNTRY", dataView.Table.Rows[0]["COUNTRY"]);
                        mapDataCopyAdd.Add("PHONENUMBER", dataView.Table.Rows[0]["PHONENUMBER"]);
                        mapDataCopyAdd.Add("MOBILENUMBER", dataView.Table.Rows[0]["MOBILENUMBER"]);
                        mapDataCopyAdd.Add("EMAIL", dataView.Table.Rows[0]["EMAIL"]);

                        // AuditInsertAddress queues and generates its entries before the copy is
                        // written.
                        AuditInsertAddress();
                        if (!adtEmp.UpdateAddress(ref DbConn, false, mapDataCopyAdd, mapDataSetCopyAdd, IsEaddress))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            return;
                        }
                        GetEc2Add();
                    }
                    catch (Exception ex)
                    {
                        // Any error closes the connection, then is rethrown as a new exception
                        // with the same message.
                        CloseDB();
                        throw new Exception(ex.Message);
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Emergency Contact 1 record not found.", false);
                    chkCopyEc2.Checked = false;
                }
            }
            CloseDB();
        }

        protected void chkCopySpousAddress_CheckedChanged(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }

            // Unchecking clears the spouse address controls but keeps the spouse name; the stored
            // row is not changed.
            if (chkCopySpousAddress.Checked == false)
            {
                txtSpAddress1.Text = "";
                txtSpAddress2.Text = "";
                txtSpAddress3.Text = "";
                ddlSpouseCountry.Text = "";
                txtSpPostalCode.Text = "";
                txtSpHomePhoneNo.Text = "";
                txtSpMobileNo.Text = "";
                txtSpOfficePhoneNo.Text = "";
                txtSpOfficePhoneExtend.Text = "";
                txtSpEmail.Text = "";
                txtSpFaxNo.Text = "";
                return;
            }
            else if (chkCopySpousAddress.Checked == true)
            {
                OpenDB();
                // Both local rows are read, type '1' and type '6', and both reads must succeed.
                // Which one is copied follows the formatted/unformatted choice.
                bool returnData = adtEmp.OpenTableAdd(ref DbConn, false, "dtEmpAddress", empID, "1");
                bool returnData2 = adtEmp.OpenTableAdd(ref DbConn, false, "dtEmpAddress2", empID, "6");


                if (!returnData || !returnData2)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    return;
                }
                DataTable dtEmpAddress = DbConn.dbDataSet.Tables["dtEmpAddress"];
                DataTable dtEmpAddress2 = DbConn.dbDataSet.Tables["dtEmpAddress2"];

                if (rdoFormatted.Checked == true)
                {
                    DataView dataView = new DataView(dtEmpAddress);
                    try
                    {

                        Dictionary<string, object> mapDataSetCopyAdd = new Dictionary<string, object>();
                        mapDataSetCopyAdd.Add("EMP_NO", empID);
                        mapDataSetCopyAdd.Add("ADDRESSTYPE", "3");
                        string sSgaddr1 = "";
                        string sSgaddr2 = "";

                        if (Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["BLOCKNO"]) != "")
                        {
                            sSgaddr1 = "BLK " + Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["BLOCKNO"]);
                        }
                        if (Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["StreetName"]) != "")
                        {
                            sSgaddr1 = sSgaddr1 + ", " + Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["StreetName"]);
                        }
                        if (Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["Level"]) != "")
                        {
                            sSgaddr2 = "#" + Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["Level"]);
                        }
                        if (Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["Unit"]) != "")
                        {
                            sSgaddr2 = sSgaddr2 + " - " + Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["Unit"]);
                        }
                        if (Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["BUILDING"]) != "")
                        {
                            sSgaddr2 = sSgaddr2 + ", " + Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["BUILDING"]);
                        }
                        string dla = Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["Country"].ToString());

                        Dictionary<string, object> mapDataCopyAdd = new Dictionary<string, object>();
                        // The spouse name comes from the screen and everything else from the
                        // employee's row. The type '3' row is then updated and reloaded.
                        mapDataCopyAdd.Add("SPOUSENAME", txtSpouseName.Text);
                        mapDataCopyAdd.Add("ADDRESS1", sSgaddr1);
                        mapDataCopyAdd.Add("ADDRESS2", sSgaddr2);
                        mapDataCopyAdd.Add("ADDRESS3", dla);
                        mapDataCopyAdd.Add("POSTAL", dataView.Table.Rows[0]["POSTAL"]);
                        mapDataCopyAdd.Add("COUNTRY", dataView.Table.Rows[0]["COUNTRY"]);
                        mapDataCopyAdd.Add("HOMENO", dataView.Table.Rows[0]["HOMENO"].ToString().Trim());
                        mapDataCopyAdd.Add("PHONENUMBER", dataView.Table.Rows[0]["PHONENUMBER"].ToString().Trim());
                        mapDataCopyAdd.Add("MOBILENUMBER", dataView.Table.Rows[0]["MobileNumber"].ToString().Trim());
                        mapDataCopyAdd.Add("EMAIL", dataView.Table.Rows[0]["Email"]);
                        mapDataCopyAdd.Add("OFFICEPHONE", dataView.Table.Rows[0]["OFFICEPHONE"].ToString().Trim());
                        mapDataCopyAdd.Add("OFFICEEXT", dataView.Table.Rows[0]["OFFICEEXT"].ToString().Trim());
                        mapDataCopyAdd.Add("FaxNumber", dataView.Table.Rows[0]["FaxNumber"].ToString().Trim());

                        AuditInsertAddress();
                        if (!adtEmp.UpdateAddress(ref DbConn, false, mapDataCopyAdd, mapDataSetCopyAdd, IsEaddress))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            return;
                        }
                        GetSpAdd();
                    }
                    catch (Exception ex)
                    {
                        CloseDB();
                        throw new Exception(ex.Message);
                    }
                }
                else if (rdoUnformatted.Checked == true)
                {
                    DataView dataView = new DataView(dtEmpAddress2);
                    try
                    {

                        Dictionary<string, object> mapDataSetCopyAdd = new Dictionary<string, object>();
                        mapDataSetCopyAdd.Add("EMP_NO", empID);
                        mapDataSetCopyAdd.Add("ADDRESSTYPE", "3");
                        string sSgaddr1 = "";
                        string sSgaddr2 = "";
                        // The unformatted copy takes the three address lines as they are, without
                        // rebuilding them.
                        sSgaddr1 = Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["Address1"]);
                        sSgaddr2 = Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["Address2"]);
                        string dla = Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["Address3"].ToString());
                        Dictionary<string, object> mapDataCopyAdd = new Dictionary<string, object>();
                        mapDataCopyAdd.Add("SPOUSENAME", txtSpouseName.Text);
                        mapDataCopyAdd.Add("ADDRESS1", sSgaddr1);
                        mapDataCopyAdd.Add("ADDRESS2", sSgaddr2);
                        mapDataCopyAdd.Add("ADDRESS3", dla);
                        mapDataCopyAdd.Add("POSTAL", Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["POSTAL"]));
                        mapDataCopyAdd.Add("COUNTRY", Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["COUNTRY"]));
                        mapDataCopyAdd.Add("HOMENO", dataView.Table.Rows[0]["HOMENO"].ToString().Trim());
                        mapDataCopyAdd.Add("PHONENUMBER", dataView.Table.Rows[0]["PHONENUMBER"].ToString().Trim());
                        mapDataCopyAdd.Add("MOBILENUMBER", dataView.Table.Rows[0]["MobileNumber"].ToString().Trim());
                        mapDataCopyAdd.Add("EMAIL", Lorrerex.DataUtil.Extensions.ToStringTrim(dataView.Table.Rows[0]["Email"]));
                        mapDataCopyAdd.Add("OFFICEPHONE", dataView.Table.Rows[0]["OFFICEPHONE"].ToString().Trim());
                        mapDataCopyAdd.Add("OFFICEEXT", dataView.Table.Rows[0]["OFFICEEXT"].ToString().Trim());
                        mapDataCopyAdd.Add("FaxNumber", dataView.Table.Rows[0]["FaxNumber"].ToString().Trim());


                        AuditInsertAddress();
                        if (!adtEmp.UpdateAddress(ref DbConn, false, mapDataCopyAdd, mapDataSetCopyAdd, IsEaddress))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            return;
                        }
                        GetSpAdd();
                    }
                    catch (Exception ex)
                    {
                        CloseDB();
                        throw new Exception(ex.Message);
                    }
                }
                else
                {
                    // Reached when neither local form is chosen.
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Employee's Address not found.", false);
                }
            }
            CloseDB();
        }

        #endregion

    }
}
