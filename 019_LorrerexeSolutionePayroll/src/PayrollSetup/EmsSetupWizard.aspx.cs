/*
 * Creates one new employee record from a single-page wizard. On first load the page fills its
 * lookup dropdowns from code categories, captions for five free-field code rows, the bank list and
 * system defaults. Postback handlers then rebind dependent lists in cascade as the user picks
 * values: occupation, job grade, work group, cost centre, division and section, salary range,
 * hire-date window, pay group and fund codes. Static web methods answer client-side checks with
 * '$'-separated strings. btnFinish_Click validates the photo, builds an Employee through
 * GetFormData and GetDefaultValue, and saves it in one service call. Hidden fields carry state
 * such as the release period, hire-date bounds and defaults across postbacks.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Linq;
using System.Xml.XPath;


using Lorrerex.Web;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.PayPara1Service;
using Lorrerex.eSolution.ePayroll.StatutoryService;


namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    /// <summary>
    /// Relies on members of EPayrollBasePage that every flow here uses, such as GetAccessToken for
    /// service tokens, MsgBoxPayroll for user messages, JQueryDialogWithOverFlow for dialogs, and
    /// OpenDB with DbConn for the bank stored procedure. The controls below are declared by hand
    /// and bound to the markup by ID, so an ID change in the markup must be matched here and in the
    /// string checks inside DisabledEnabledDropDown.
    /// </summary>
    public class EmsSetupWizard : EPayrollBasePage
    {
        #region Properties and Class Variables
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Button btnFinish;
        protected Button btnLoadCpfLevy;
        protected Button btnReloadPage;
        /// <summary>
        /// This field and the next four hold system defaults: bonus factor, retired age, hired age,
        /// employer CPF reference and probation period. GetDefaultFromSystemSetting writes them on
        /// first load and GetDefaultValue parses them on save, so they must stay numeric text
        /// (probation period an integer) for Convert.ToDecimal and Convert.ToInt32 to succeed.
        /// </summary>
        protected HiddenField hfBonusFactor;
        protected HiddenField hfRetiredAge;
        protected HiddenField hfHiredAge;
        protected HiddenField hfEmployerCpfRef;
        protected HiddenField hfProbationPeriod;
        /// <summary>
        /// Holds "Y" or "N", set from the IS_CLAIM_ADMIN column in LoadCpfLevy. "N" keeps the
        /// department, cost centre, section and division lists disabled, because
        /// DisabledEnabledDropDown re-enables the three child lists only when this value is not
        /// "N". It stays empty until LoadCpfLevy finds a row, and empty counts as allowed.
        /// </summary>
        protected HiddenField IsEnableControlAutoCreate;
        /// <summary>
        /// Keeps the PERIOD value loaded in DropdownBind as a yyyymm integer string so later
        /// postbacks can compare it against the release thresholds without reloading.
        /// BindOcuAndWorkGroupByEmpType and GetFormData test it for emptiness before
        /// Convert.ToInt32, and stays empty outside the customised-company branch.
        /// </summary>
        protected HiddenField hfRelasePeriod;
        protected UpdatePanel updatePanelDetail;
        /// <summary>
        /// The IC/NRIC entry drives several defaults. A first letter of S or T selects scheme L,
        /// nationality SING, the PR citizen rule in the fund-code logic, and the fund account
        /// number in GetFundAccNumber. LoadCpfLevy also sends it to the levy lookup.
        /// </summary>
        protected TextBox txtIc;
        protected Button btnActive;
        protected Button btnActivatePopup;
        protected Label lblDuplicateNRIC;
        protected Button btnDuplicateNric;
        protected Label Label9;
        protected Label Label4;
        protected Label lblCodeCPF;
        protected Label lblCodeOT;
        /// <summary>
        /// Rows come from the first table returned by the levy lookup in LoadCpfLevy. Each row is
        /// wired to a client-side GetValue call rather than a server postback.
        /// </summary>
        protected GridView gvFwLevy;
        /// <summary>
        /// Fund codes chosen by GetFundCodeDefault, checked against the ddlFund1 items. hfFund1
        /// becomes Refund_code1 on save, while Refund_code2 is taken from the ddlFund2 selection
        /// instead of hfFund2.
        /// </summary>
        protected HiddenField hfFund1;
        protected HiddenField hfFund2;
        protected Panel pnlinfo;
        /// <summary>
        /// Editable only when the DoNotAutoGenerateEmpNo setting is "1". Otherwise Page_Load fills
        /// it with placeholder text and disables it, and the service generates the number.
        /// </summary>
        protected TextBox txtEmployeeID;
        protected TextBox txtFullName;
        protected TextBox txtDateOfBirht;
        protected DropDownList ddlNationality;
        protected DropDownList ddlTitle;
        protected DropDownList ddlGender;
        protected DropDownList ddlRace;
        protected DropDownList ddlMaritalStatus;
        protected DropDownList ddlReligion;
        protected Image imgEmpPhoto;
        protected DropDownList ddlEducation;
        protected DropDownList ddlPlaceofBirth;
        /// <summary>
        /// Optional photo. bValidateFileType limits it to .jpg, .jpeg or .bmp under 1,000,000 bytes
        /// before GetFormData reads its bytes into Employee.EmpPhoto.
        /// </summary>
        protected FileUpload emsPhotoUpload;
        protected TextBox txtPassportNumber;
        protected TextBox txtPassportIssueDate;
        protected TextBox txtPlaceIssue;
        protected TextBox txtPassportExpiredDate;
        protected UpdatePanel upWizard;
        /// <summary>
        /// In the customised-company branch this list holds only the FJOIN and FSTART items and has
        /// no blank entry. GetFormData uses those two values to set AWS_DATE and
        /// IncrementReviewDate.
        /// </summary>
        protected DropDownList ddlProgressionCode;
        protected DropDownList ddlDepartment;
        protected DropDownList ddlEmploymentType;
        protected DropDownList ddlCostCentre;
        protected DropDownList ddlOccupation;
        protected DropDownList ddlSection;
        protected DropDownList ddlJobGrade;
        protected DropDownList ddlDivision;
        protected DropDownList ddlWorkGroup;
        protected DropDownList ddlCategory;
        protected DropDownList ddlScheme;
        protected DropDownList ddlAppraisalGrade;
        protected DropDownList ddlCompany;
        protected DropDownList ddlClassification;
        protected TextBox txtSalary;
        /// <summary>
        /// Shows the salary range from ValidSalaryRange formatted with two decimals, or "0.00" when
        /// no range row comes back.
        /// </summary>
        protected Label lblMinSalary;
        protected Label lblMaxSalary;
        protected TextBox txtHiredDate;
        /// <summary>
        /// Lower and upper hire-date bounds as short-date strings, computed in SalaryMaxMinBind
        /// from the process period and cycle. Both are reset to empty when no period is found.
        /// </summary>
        protected HiddenField hfMinDate;
        protected HiddenField hfMaxDate;
        protected TextBox txtReason;
        protected TextBox txtRemark;
        /// <summary>
        /// Refilled by PayGroupBind on every employment-type change. Its value becomes the pay
        /// group code loaded through LoadPayGroupMasterByPayGroupAndYear in GetFormData.
        /// </summary>
        protected DropDownList ddlPayGroupDropdown;
        /// <summary>
        /// A non-empty selection here makes GetFormData add a third bank row that takes 100% and
        /// the default flag away from the cheque row.
        /// </summary>
        protected DropDownList ddlBankID;
        protected TextBox txtBankBrach;
        protected TextBox txtBankAccountNumber;
        protected TextBox txtBankName;
        protected Label lblErrorMessage;
        protected TextBox txtAddress1;
        protected TextBox txtAddress2;
        protected TextBox txtAddress3;
        protected TextBox txtPostal;
        protected DropDownList ddlCountry;
        protected TextBox txtHomePhone;
        protected TextBox txtMobilePhone;
        protected TextBox txtEmail;
        protected TextBox txtPersonalEmail;
        protected TextBox txtCpfFundLevy;
        /// <summary>
        /// Fund_levy is saved from this hidden field, not from the txtCpfFundLevy text box, which
        /// LoadDefaultData clears.
        /// </summary>
        protected HiddenField hfCpfFundLevy;
        protected TextBox txtPrApprovedDate;
        protected DropDownList ddlFund1;
        protected DropDownList ddlFund2;
        protected DropDownList ddlWPEPHolder;
        protected TextBox txtWPEPNumber;
        protected TextBox txtWpApplicationDate;
        protected TextBox txtWpIssueDate;
        protected TextBox txtWpValidity;
        protected TextBox txtWpExpireyDate;
        /// <summary>
        /// Each trcodeN row wraps a lblCodeN caption and a ddlCodeN list for one free-field
        /// category F01 to F05. DropdownBind hides a row when its list holds only the inserted
        /// blank item, meaning the category has no codes.
        /// </summary>
        protected HtmlTableRow trcode1;
        protected Label lblCode1;
        protected DropDownList ddlCode1;
        protected HtmlTableRow trcode2;
        protected Label lblCode2;
        protected DropDownList ddlCode2;
        protected HtmlTableRow trcode3;
        protected Label lblCode3;
        protected DropDownList ddlCode3;
        protected HtmlTableRow trcode4;
        protected Label lblCode4;
        protected DropDownList ddlCode4;
        protected HtmlTableRow trcode5;
        protected Label lblCode5;
        protected DropDownList ddlCode5;
        #endregion

        #region Page Events
        /// <summary>
        /// Runs on every request. Lookups, defaults and initial enabled states are set only on the
        /// first load, while dialog wiring, read-only attributes and the employee-number
        /// placeholder are reapplied on each postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Turns off the base page's CheckForDataChanges flag for this wizard. It is assigned
            // on every request, postbacks included.
            CheckForDataChanges = false;
            // Binding happens only on first load. On postbacks the lists keep their items through
            // view state unless a handler clears and rebinds them.
            if (!IsPostBack)
            {
                // Sets the captions of the five free-field rows from the employee free-field setup
                // before DropdownBind fills the matching ddlCode lists.
                BindFreeFieldCodeAndDesc();
                DropdownBind();
                // Dependent lists start disabled. DisabledEnabledDropDown enables occupation after
                // an employment type is chosen, job grade after an occupation, and cost centre,
                // section and division after a department.
                ddlOccupation.Enabled = false;

                ddlJobGrade.Enabled = false;
                ddlCostCentre.Enabled = false;
                ddlSection.Enabled = false;
                ddlDivision.Enabled = false;
                txtIc.Focus();
                // The detail panel stays disabled until LoadDefaultData runs with a non-empty IC,
                // so the IC must be entered and loaded before the other fields can be filled.
                pnlinfo.Enabled = false;

                // The hire date opens only once an employment type is picked, because
                // SalaryMaxMinBind needs that type to work out the allowed hire-date window.
                txtHiredDate.Enabled = false;
                // Writes the bonus factor, ages, probation period and employer CPF reference into
                // hidden fields, so GetDefaultValue can read them on save without another service
                // call.
                GetDefaultFromSystemSetting();
                // Selects the session country only when an item's display text matches it. For
                // country codes, LoadCodeAndBindDropDown binds the description alone, with no
                // "[code]" suffix.
                if (ddlCountry.Items.FindByText(EPayrollSession.Country.Trim()) != null)
                    ddlCountry.SelectedValue = EPayrollSession.Country.Trim();
            }

            // Registered on every request, postbacks included, so both information dialogs stay
            // attached to their trigger buttons after each round trip.
            JQueryDialogWithOverFlow("divDuplicateNRIC", btnDuplicateNric.ID, "Information", 575, false, true, JQueryUIEffectShow.highlight, JQueryUIEffectHide.fade, false, false);
            JQueryDialogWithOverFlow("divActivate", btnActivatePopup.ID, "Information", 700, false, true, JQueryUIEffectShow.highlight, JQueryUIEffectHide.fade, false, false);

            // Uses the HTML readonly attribute instead of ReadOnly or Enabled, so the user cannot
            // type into these boxes but values set by client script still post back into Text.
            txtBankBrach.Attributes.Add("readonly", "readonly");
            txtHiredDate.Attributes.Add("readonly", "readonly");

            // Any value other than "1", including a missing setting, means the employee number is
            // generated by the service. btnFinish_Click and GetFormData make the same check to
            // decide which number to use.
            if (ConfigurationManager.AppSettings["DoNotAutoGenerateEmpNo"] != "1")
            {
                txtEmployeeID.Text = "Auto Generate Employee Number.";
                txtEmployeeID.Enabled = false;
            }
        }


        #endregion

        #region DropdownBind

        /// <summary>
        /// Fills every static lookup list from a single multi-category code query, then applies the
        /// customised-company rules. Those rules use the latest HRRT period to drop employment
        /// types once the release thresholds are reached, and replace the progression codes with
        /// two fixed entries. At the end it binds the bank list and hides any free-field row whose
        /// category is empty.
        /// </summary>
        private void DropdownBind()
        {
            // Flags for the two release thresholds. Both stay false outside the customised-company
            // branch, so no employment type is removed there.
            bool bCheckReleasePeriod20200107 = false;
            bool bCheckReleasePeriod20201007 = false;

            AccessToken accesstoken = GetAccessToken();
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                PeriodService.PeriodBALClient clientPeriod = new PeriodService.PeriodBALClient();
                // Reads the period row for employment type HRRT. Only the first row's PERIOD
                // column is used, compared as a yyyymm integer.
                DataSet ds = clientPeriod.LoadPeriodByEmpType("HRRT", accesstoken);
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // An empty PERIOD skips both threshold tests and leaves hfRelasePeriod blank,
                    // so every later threshold check in the page treats the release as not
                    // reached.
                    if (ds.Tables[0].Rows[0]["PERIOD"].ToString() != string.Empty)
                    {
                        // PERIOD at or above the first threshold removes HRRT from the employment
                        // types. At or above the second it also removes HRCO. The same value is
                        // kept for later comparisons.
                        if (Convert.ToInt32(ds.Tables[0].Rows[0]["PERIOD"]) >= 202001)
                        {
                            bCheckReleasePeriod20200107 = true;
                        }
                        if (Convert.ToInt32(ds.Tables[0].Rows[0]["PERIOD"]) >= 202104)
                        {
                            bCheckReleasePeriod20201007 = true;
                        }
                        hfRelasePeriod.Value = ds.Tables[0].Rows[0]["PERIOD"].ToString();
                    }
                }
            }

            CodeBALClient codeclient = new CodeBALClient();
            DataTable dt = new DataTable();
            Code code = new Code();
            // The category codes are joined with quote-comma-quote and have no outer quotes, so
            // the text sits inside a quoted IN list. One call returns rows for all twenty
            // categories, and LoadCodeAndBindDropDown splits them by CATEGORY.
            code.Category.Code = "MAS','RAC','REL','NAT','EDU','COB','PRO','DEP','CAT','ETT','OVL','CLS','HOL','FND','CTY','F01','F02','F03','F04','F05";

            // Only the first table is read. Each LoadCodeAndBindDropDown call below filters this
            // same table by its own category code.
            dt = codeclient.LoadAllCodeByCategoryIn(code, accesstoken).Tables[0];

            LoadCodeAndBindDropDown(dt, ddlMaritalStatus, "MAS");
            LoadCodeAndBindDropDown(dt, ddlRace, "RAC");
            LoadCodeAndBindDropDown(dt, ddlReligion, "REL");
            LoadCodeAndBindDropDown(dt, ddlNationality, "NAT");
            LoadCodeAndBindDropDown(dt, ddlEducation, "EDU");
            LoadCodeAndBindDropDown(dt, ddlPlaceofBirth, "COB");
            // Employment types are bound only in this branch. The progression list gets the two
            // fixed items inserted at positions 0 and 1 and, unlike every other list, no leading
            // blank.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                ddlProgressionCode.Items.Insert(0, new ListItem("FIRST JOIN", "FJOIN"));
                ddlProgressionCode.Items.Insert(1, new ListItem("FIRST START UPDATE", "FSTART"));
                LoadCodeAndBindDropDown(dt, ddlEmploymentType, "ETT");
                if (bCheckReleasePeriod20200107)
                {
                    ddlEmploymentType.Items.Remove(ddlEmploymentType.Items.FindByValue("HRRT"));
                }
                if (bCheckReleasePeriod20201007)
                {
                    ddlEmploymentType.Items.Remove(ddlEmploymentType.Items.FindByValue("HRCO"));
                }

            }
            else
            {
                LoadCodeAndBindDropDown(dt, ddlProgressionCode, "PRO");
            }
            LoadCodeAndBindDropDown(dt, ddlDepartment, "DEP");

            LoadCodeAndBindDropDown(dt, ddlCategory, "CAT");
            LoadCodeAndBindDropDown(dt, ddlAppraisalGrade, "OVL");
            LoadCodeAndBindDropDown(dt, ddlClassification, "CLS");
            LoadCodeAndBindDropDown(dt, ddlWPEPHolder, "HOL");
            LoadCodeAndBindDropDown(dt, ddlFund1, "FND");
            // Both fund lists are bound from the same FND codes. GetFundCodeDefault later selects
            // a value in each.
            LoadCodeAndBindDropDown(dt, ddlFund2, "FND");
            LoadCodeAndBindDropDown(dt, ddlCountry, "CTY");

            LoadCodeAndBindDropDown(dt, ddlCode1, "F01");
            LoadCodeAndBindDropDown(dt, ddlCode2, "F02");
            LoadCodeAndBindDropDown(dt, ddlCode3, "F03");
            LoadCodeAndBindDropDown(dt, ddlCode4, "F04");
            LoadCodeAndBindDropDown(dt, ddlCode5, "F05");

            // The company list has one fixed item and no blank, so that item is always the
            // selected company that GetFormData sends.
            ddlCompany.Items.Insert(0, new ListItem("SAMPLE CORP PTE LTD [LORREVEX]", "LORREVEX"));

            // Binds the bank list before the row-hiding checks below. The checks look only at the
            // ddlCode lists and are unaffected by it.
            this.BindddlBank();
            // A count of 1 means only the blank item inserted by LoadCodeAndBindDropDown is
            // present. The row is hidden with an inline style but still renders, so its list posts
            // back an empty value.
            if (ddlCode1.Items.Count == 1) trcode1.Attributes.Add("style", "display:none");
            if (ddlCode2.Items.Count == 1) trcode2.Attributes.Add("style", "display:none");
            if (ddlCode3.Items.Count == 1) trcode3.Attributes.Add("style", "display:none");
            if (ddlCode4.Items.Count == 1) trcode4.Attributes.Add("style", "display:none");
            if (ddlCode5.Items.Count == 1) trcode5.Attributes.Add("style", "display:none");


        }

        protected void BindFreeFieldCodeAndDesc()
        {
            AccessToken accesstoken = GetAccessToken();
            EmployeeBALClient client = new EmployeeBALClient();
            List<FreeField> lstreeField = new List<FreeField>();
            List<FreeField> lstFilter = new List<FreeField>();
            bool IS_EMPLOYEE = false;
            DataTable dtfree = new DataTable();
            List<FreeField> lst1 = new List<FreeField>();
            IS_EMPLOYEE = true;
            lstreeField.Add(new FreeField() { Line = 9 });
            lstreeField.Add(new FreeField() { Line = 9 });
            lstreeField.Add(new FreeField() { Line = 10 });
            lstreeField.Add(new FreeField() { Line = 10 });
            lst1 = client.LoadFreeField(lstreeField, IS_EMPLOYEE, accesstoken);
            if (lst1.Count > 0)
            {
                lstFilter = lst1.FindAll(x => x.Line == 9);
                if (lstFilter.Count > 0)
                {
                    lblCode1.Text = lstFilter[0].Caption;
                    lblCode2.Text = lstFilter[1].Caption;
                    lblCode3.Text = lstFilter[2].Caption;
                    lblCode4.Text = lstFilter[3].Caption;
                    lblCode5.Text = lstFilter[4].Caption;
                }
            }
        }

        /// <summary>
        /// Binds one dropdown from the rows of the shared code table whose CATEGORY, trimmed and
        /// upper-cased, equals CodeType, so CodeType must be passed in upper case. The first column
        /// is treated as the code and the second as the description. A leading blank item is always
        /// inserted, even when no rows match, so every list bound here has at least one item.
        /// </summary>
        private void LoadCodeAndBindDropDown(DataTable dt, DropDownList ddl, string CodeType)
        {
            EnumerableRowCollection<DataRow> dtRow = dt.AsEnumerable().Where(myRow => myRow.Field<String>("CATEGORY").Trim().ToUpper() == CodeType);
            if (dtRow != null && dtRow.Count() > 0)
            {
                DataTable dtMaster = dtRow.CopyToDataTable();
                if (dtMaster.Rows.Count > 0)
                {
                    // DESC_CODE is an expression column of description + " [" + code + "]". For
                    // example, a row with code "M" and description "MARRIED" shows "MARRIED [M]".
                    // Country codes show only the description, which is why Page_Load matches the
                    // session country by item text.
                    DataColumn newCol = dtMaster.Columns.Add("DESC_CODE");
                    if (CodeType != "CTY")
                        newCol.Expression = dtMaster.Columns[1].ColumnName + "+' ['+" + dtMaster.Columns[0].ColumnName + "+']'";
                    else
                        newCol.Expression = dt.Columns[1].ColumnName;

                    // The sort is set on DefaultView. Binding a DataTable goes through its
                    // DefaultView, so the items appear in description order.
                    dtMaster.DefaultView.Sort = dtMaster.Columns[1].ColumnName + " ASC";
                    // Removes any row whose CODE is NONE from the category and classification
                    // lists. The loop runs from the last row back to the first, so a deleted row
                    // cannot shift the indices still to be visited.
                    if (CodeType == "CAT" || CodeType == "CLS")
                    {
                        for (int i = dtMaster.Rows.Count-1; i >= 0; i--)
                        {
                            DataRow row = dtMaster.Rows[i];
                            if (row["CODE"].ToString().Trim().ToUpper() == "NONE") row.Delete();
                        }
                    }
                    ddl.DataSource = dtMaster;
                    ddl.DataBind();
                }
            }
            ddl.Items.Insert(0, new ListItem("", ""));// add blank
        }

        /// <summary>
        /// Rebinds occupation and work group from the code mappings of the selected employment
        /// type, using MapType "ETT". The service returns the two lists in tables named "dtOcu" and
        /// "dt_wgp". Job grade is also cleared, because its items depend on the occupation that has
        /// just been reset.
        /// </summary>
        private void BindOcuAndWorkGroupByEmpType()
        {
            AccessToken accesstoken = GetAccessToken();
            Code obj = new Code();
            CodeBALClient client = new CodeBALClient();
            DataSet ds = new DataSet();
            obj.IsActive = 1;
            obj.COMPANY_CODE = "";
            obj.MapFor = ddlEmploymentType.SelectedValue;
            obj.MapType = "ETT";


            DataTable dt;
            if (ddlOccupation.Items.Count > 0)
            {
                for (int i = 0; i < ddlOccupation.Items.Count; i++)
                {
                    ddlOccupation.Items[i].Selected = false;
                }
            }
            if (ddlWorkGroup.Items.Count > 0)
            {
                for (int i = 0; i < ddlWorkGroup.Items.Count; i++)
                {
                    ddlWorkGroup.Items[i].Selected = false;
                }
            }
            // Clearing the lists drops the old selections. Each list is rebound only if its table
            // exists and has rows, and otherwise ends up with just the blank item.
            ddlOccupation.Items.Clear();
            ddlJobGrade.Items.Clear();
            ddlWorkGroup.Items.Clear();
            ds = client.LoadCodeandDescriptionbyCategoryAndMapCode(obj, accesstoken);

            dt = ds.Tables["dtOcu"];
            if (dt != null && dt.Rows.Count > 0)
            {
                DataColumn newCol = dt.Columns.Add("DESC_CODE");
                newCol.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlOccupation.DataSource = dt;
                ddlOccupation.DataBind();
            }
            ddlOccupation.Items.Insert(0, new ListItem("", ""));// add blank

            dt = new DataTable();
            dt = ds.Tables["dt_wgp"];
            if (dt != null && dt.Rows.Count > 0)
            {
                DataColumn newCol = dt.Columns.Add("DESC_CODE");
                newCol.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlWorkGroup.DataSource = dt;
                ddlWorkGroup.DataBind();
            }
            ddlWorkGroup.Items.Insert(0, new ListItem("", ""));// add blank
            // Once the release period reaches the later threshold, an MRRT employee can no longer
            // pick work group MF or scheme F. Both items are removed after binding, so they are
            // gone until the next rebind.
            if (hfRelasePeriod.Value.Trim() != string.Empty)
            {
                if (ddlEmploymentType.SelectedValue == "MRRT" && Convert.ToInt32(hfRelasePeriod.Value) >= 202104)
                {
                    ddlWorkGroup.Items.Remove(ddlWorkGroup.Items.FindByValue("MF"));
                    ddlScheme.Items.Remove(ddlScheme.Items.FindByValue("F"));
                }
            }
        }

        /// <summary>
        /// Asks ValidSalaryRange, with an empty range code, for the minimum and maximum salary of
        /// the current employment type, scheme, occupation, education and department. It shows both
        /// values with two decimals, so 2500 renders as "2,500.00" in a culture that uses comma
        /// grouping. An empty MIN_AMT or MAX_AMT counts as 0. In the customised-company branch it
        /// also sets the allowed hire-date window in hfMinDate and hfMaxDate from the returned
        /// process period.
        /// </summary>
        protected void SalaryMaxMinBind()
        {
            AccessToken accesstoken = GetAccessToken();
            EmployeeBALClient EmployeeClient = new EmployeeBALClient();

            accesstoken.Customize_Company = EPayrollSession.Customize_Company;
            WageHeader wHeader = new WageHeader();

            wHeader.EMPLOYMENT_TYPE = ddlEmploymentType.SelectedValue;
            wHeader.SCHEME = ddlScheme.SelectedValue;
            wHeader.OCCUPATION_CODE = ddlOccupation.SelectedValue;
            wHeader.EDUCATION_CODE = ddlEducation.SelectedValue;
            wHeader.DEPARTMENT = ddlDepartment.SelectedValue;


            // The first table holds the salary range. In the customised-company branch a second
            // table is also read for the process period, so that table must exist whenever the
            // branch runs.
            DataSet ds = EmployeeClient.ValidSalaryRange("", wHeader, accesstoken);
            DataTable dtSalaryRange = ds.Tables[0];
            if (dtSalaryRange != null && dtSalaryRange.Rows.Count > 0)
            {
                double salarymin = string.IsNullOrEmpty(dtSalaryRange.Rows[0]["MIN_AMT"].ToString()) ? 0 : Convert.ToDouble(dtSalaryRange.Rows[0]["MIN_AMT"]);
                double salarymax = string.IsNullOrEmpty(dtSalaryRange.Rows[0]["MAX_AMT"].ToString()) ? 0 : Convert.ToDouble(dtSalaryRange.Rows[0]["MAX_AMT"]);
                lblMinSalary.Text = string.Format("{0:n2}", Convert.ToDouble(salarymin));
                lblMaxSalary.Text = string.Format("{0:n2}", Convert.ToDouble(salarymax));
            }
            else
            {
                lblMinSalary.Text = "0.00";
                lblMaxSalary.Text = "0.00";
            }
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                if (wHeader.EMPLOYMENT_TYPE != string.Empty)
                    txtHiredDate.Enabled = true;
                DataTable dtPeriod = ds.Tables[1];
                // Falls back to the login session period and cycle when the second table has no
                // rows. An empty period after that triggers the warning and clears both bounds.
                string ProcessPeriod = LoginSession.Period;
                string ProcessCycle = LoginSession.Cycle;
                if (dtPeriod != null && dtPeriod.Rows.Count > 0)
                {
                    ProcessPeriod = dtPeriod.Rows[0]["PERIOD"].ToString();
                    ProcessCycle = dtPeriod.Rows[0]["CYCLE"].ToString();
                }
                if (ProcessPeriod != string.Empty)
                {
                    // The period is parsed as yyyymm. The first four characters give the year, the
                    // next two the month, and the window starts from day 1 of that month.
                    DateTime StartDate = new DateTime(Convert.ToInt32(ProcessPeriod.Substring(0, 4)), Convert.ToInt32(ProcessPeriod.Substring(4, 2)), 1);
                    // Cycle "M" allows hiring from the 1st to the 15th for most types, or to the
                    // last day for SAEE, SATM and SAGA. Any other cycle allows the 16th to the
                    // last day for most types, or the 1st to the last day for those three. In a
                    // 30-day month a non-SA type gets 1–15 on cycle M and 16–30 otherwise.
                    if (ProcessCycle == "M")
                    {
                        if (wHeader.EMPLOYMENT_TYPE == "SAEE" || wHeader.EMPLOYMENT_TYPE == "SATM" || wHeader.EMPLOYMENT_TYPE == "SAGA")
                        {
                            // Adding one month and subtracting one day from the 1st gives the
                            // month's last day, for example day 28 or 29 in month 2 and day 31 in
                            // month 12.
                            hfMaxDate.Value = StartDate.AddMonths(+1).AddDays(-1).ToShortDateString(); // last day of the month
                        }
                        else
                        {
                            hfMaxDate.Value = new DateTime(StartDate.Year, StartDate.Month, 15).ToShortDateString() ;  // 15 of the month
                        }

                        hfMinDate.Value = new DateTime(StartDate.Year, StartDate.Month, 1).ToShortDateString();
                    }
                    else
                    {
                        if (wHeader.EMPLOYMENT_TYPE == "SAEE" || wHeader.EMPLOYMENT_TYPE == "SATM" || wHeader.EMPLOYMENT_TYPE == "SAGA")
                        {
                            hfMinDate.Value = new DateTime(StartDate.Year, StartDate.Month, 1).ToShortDateString(); // first day of the month
                        }
                        else
                        { 
                            hfMinDate.Value = new DateTime(StartDate.Year, StartDate.Month, 16).ToShortDateString();  // 16 of the month
                        }

                        hfMaxDate.Value = StartDate.AddMonths(+1).AddDays(-1).ToShortDateString();

                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Release the data entry for the particular period/cycle setting not found.", false);
                    hfMaxDate.Value = "";
                    hfMinDate.Value = "";
                }
            }

        }



        /// <summary>
        /// Enables or disables child controls according to which parent dropdown changed and
        /// whether it now has a value. It matches the parent by its ID string, so renaming a
        /// control in the markup breaks it silently. Clearing a parent also sets the children back
        /// to the blank item, which every list bound through this page contains. Setting
        /// SelectedValue to a value that is not in the list would throw.
        /// </summary>
        protected void DisabledEnabledDropDown(DropDownList ddl)
        {
            if (ddl.SelectedValue.Trim() == "" && ddl.ID == "ddlEmploymentType")
            {
                ddlOccupation.Enabled = false;
                ddlOccupation.SelectedValue = string.Empty;
                // Clearing the employment type also clears and locks the hire date, because the
                // hire-date window depends on the type.
                txtHiredDate.Text = string.Empty;
                txtHiredDate.Enabled = false;
            }
            if (ddl.SelectedValue.Trim() == "" && ddl.ID == "ddlOccupation")
            {
                ddlJobGrade.Enabled = false;
                ddlJobGrade.SelectedValue = string.Empty;
            }
            if (ddl.SelectedValue.Trim() == "" && ddl.ID == "ddlDepartment")
            {
                ddlCostCentre.Enabled = false;
                ddlSection.Enabled = false;
                ddlDivision.Enabled = false;
                ddlCostCentre.SelectedValue = string.Empty;
                ddlSection.SelectedValue = string.Empty;
                ddlDivision.SelectedValue = string.Empty;

            }

            if (ddl.SelectedValue.Trim() != "" && ddl.ID == "ddlEmploymentType")
            {
                ddlOccupation.Enabled = true;
                txtHiredDate.Enabled = true;
            }
            if (ddl.SelectedValue.Trim() != "" && ddl.ID == "ddlOccupation")
            {
                ddlJobGrade.Enabled = true;
            }
            if (ddl.SelectedValue.Trim() != "" && ddl.ID == "ddlDepartment")
            {
                // Department children are enabled only when LoadCpfLevy has not flagged the NRIC
                // with "N", so the claim-admin restriction survives a department change.
                if (IsEnableControlAutoCreate.Value != "N")
                {
                    ddlCostCentre.Enabled = true;
                    ddlSection.Enabled = true;
                    ddlDivision.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Fills cost centre, division and section for a department from the first row of
        /// LoadCostDivSecByDepartment, using the columns CCODE/CDESC, DCODE/DDESC and SCODE/SDESC.
        /// Each list gets at most one real item, labelled description + "[" + code + "]" without a
        /// space, plus the leading blank.
        /// </summary>
        protected void BindCostDivSecByDep(string Department)
        {
            Code code = new Code();
            CodeBALClient client = new CodeBALClient();

            DataSet ds = new DataSet();
            AccessToken accesstoken = GetAccessToken();
            ds = client.LoadCostDivSecByDepartment(Department, accesstoken);

            DataTable dt = ds.Tables[0];
            DataTable dt1 = new DataTable();
            DataColumn dc = new DataColumn("CODE", typeof(string));
            DataColumn dc1 = new DataColumn("DESC_CODE", typeof(string));
            dt1.Columns.Add(dc);
            dt1.Columns.Add(dc1);

            ddlCostCentre.Items.Clear();
            ddlDivision.Items.Clear();
            ddlSection.Items.Clear();

            if (dt != null && dt.Rows.Count > 0)
            {
                // The same two-column table is cleared and reused for each list. DataBind builds
                // the list items at bind time, so clearing the table afterwards leaves earlier
                // lists unchanged.
                dt1.Rows.Clear();
                DataRow row = dt1.NewRow();
                row["CODE"] = dt.Rows[0]["CCODE"].ToString().Trim();
                row["DESC_CODE"] = dt.Rows[0]["CDESC"].ToString().Trim() + "[" + dt.Rows[0]["CCODE"].ToString().Trim() + "]";
                dt1.Rows.Add(row);
                ddlCostCentre.DataSource = dt1;
                ddlCostCentre.DataBind();

                dt1.Rows.Clear();
                row = dt1.NewRow();
                row["CODE"] = dt.Rows[0]["DCODE"].ToString().Trim();
                row["DESC_CODE"] = dt.Rows[0]["DDESC"].ToString().Trim() + "[" + dt.Rows[0]["DCODE"].ToString().Trim() + "]";
                dt1.Rows.Add(row);
                ddlDivision.DataSource = dt1;
                ddlDivision.DataBind();

                dt1.Rows.Clear();
                row = dt1.NewRow();
                row["CODE"] = dt.Rows[0]["SCODE"].ToString().Trim();
                row["DESC_CODE"] = dt.Rows[0]["SDESC"].ToString().Trim() + "[" + dt.Rows[0]["SCODE"].ToString().Trim() + "]";
                dt1.Rows.Add(row);
                ddlSection.DataSource = dt1;
                ddlSection.DataBind();
            }
            dt1.Dispose();
            ddlCostCentre.Items.Insert(0, new ListItem("", ""));// add blank
            ddlDivision.Items.Insert(0, new ListItem("", "")); // add blank
            ddlSection.Items.Insert(0, new ListItem("", "")); // add blank

        }


        /// <summary>
        /// For any department other than "G&amp;A", cost centre, division and section are limited
        /// to the single mapped value of that department, which is selected automatically.
        /// "G&amp;A" instead gets every SEC, CST and DIV code, with nothing preselected.
        /// </summary>
        protected void BindDropdownByDepartmentFilter()
        {
            ddlCostCentre.Items.Clear();
            ddlDivision.Items.Clear();
            ddlSection.Items.Clear();
            ddlCostCentre.SelectedIndex = -1;
            ddlDivision.SelectedIndex = -1;
            ddlSection.SelectedIndex = -1;

            if (ddlDepartment.SelectedValue.Trim() != "G&A")
            {
                BindCostDivSecByDep(ddlDepartment.SelectedValue.Trim());

                // A count of 2 means the blank plus exactly one mapped item, so that item is
                // selected. With no mapping row only the blank exists and nothing is selected.
                if (ddlCostCentre.Items.Count == 2) { ddlCostCentre.SelectedIndex = 1; }
                if (ddlDivision.Items.Count == 2) { ddlDivision.SelectedIndex = 1; }
                if (ddlSection.Items.Count == 2) { ddlSection.SelectedIndex = 1; }
            }
            else
            {
                CodeBALClient codeclient = new CodeBALClient();
                AccessToken accesstoken = GetAccessToken();
                DataTable dt = new DataTable();
                Code code = new Code();
                // Uses the same quoted IN-list layout as DropdownBind, this time for the three
                // categories of the "G&A" case.
                code.Category.Code = "SEC','CST','DIV";
                dt = codeclient.LoadAllCodeByCategoryIn(code, accesstoken).Tables[0];

                LoadCodeAndBindDropDown(dt, ddlSection, "SEC");
                LoadCodeAndBindDropDown(dt, ddlCostCentre, "CST");
                LoadCodeAndBindDropDown(dt, ddlDivision, "DIV");
            }
        }

        /// <summary>
        /// Loads the job grades mapped to the selected occupation, filtered by the current
        /// employment type, from the "dtJob" table and sorts them by description. The list always
        /// ends with a leading blank, so ddlOccupation_SelectedIndexChanged can detect a single
        /// grade by a count of 2.
        /// </summary>
        private void BindJobGradeByOccupation()
        {
            AccessToken accesstoken = GetAccessToken();
            Code obj = new Code();
            CodeBALClient client = new CodeBALClient();
            DataSet ds = new DataSet();
            obj.IsActive = 1;
            obj.COMPANY_CODE = "";
            obj.MapType = "OCU";
            obj.MapFor = ddlOccupation.SelectedValue;
            obj.ETT = ddlEmploymentType.SelectedValue;
            ddlJobGrade.Items.Clear();
            ds = client.LoadCodeandDescriptionbyCategoryAndMapCode(obj, accesstoken);
            DataTable dt = ds.Tables["dtJob"];
            if (dt != null && dt.Rows.Count > 0)
            {
                DataColumn newCol = dt.Columns.Add("DESC_CODE");
                newCol.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlJobGrade.DataSource = dt;
                ddlJobGrade.DataBind();
            }
            ddlJobGrade.Items.Insert(0, new ListItem("", ""));// add blank
            
        }


        /// <summary>
        /// Rebinds the department children first, then the salary range, whose WageHeader includes
        /// the department, and only then sets the enabled states. That order lets
        /// DisabledEnabledDropDown reset the freshly bound lists to their blank item.
        /// </summary>
        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDropdownByDepartmentFilter();
            SalaryMaxMinBind();
            DisabledEnabledDropDown(ddlDepartment);
        }

        /// <summary>
        /// An employment-type change resets occupation and work group, refreshes the salary range
        /// and hire-date window, and enables the dependent controls. It then reapplies the
        /// fund-code defaults and rebuilds the pay group list for the new type.
        /// </summary>
        protected void ddlEmploymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
           
            BindOcuAndWorkGroupByEmpType();
            SalaryMaxMinBind();
            DisabledEnabledDropDown(ddlEmploymentType);

            GetFundCodeDefault();
            PayGroupBind();
        }
        /// <summary>
        /// Rebuilds the pay group list for the current employment type. SAEE with occupation FASST
        /// always gets the single fixed "5.5DAYS" entry. Any other combination comes from
        /// GetPayGroupByEmploymentType, with "6.0DAYS" preselected for MRRT when it exists. When
        /// called from the employment-type handler the occupation has just been cleared, so the
        /// FASST branch is reached only through ddlOccupation_SelectedIndexChanged, which repeats
        /// it.
        /// </summary>
        protected void PayGroupBind()
        {
            ddlPayGroupDropdown.Items.Clear();
            if (ddlEmploymentType.SelectedValue == "SAEE" && ddlOccupation.SelectedValue == "FASST")
            {
                ddlPayGroupDropdown.Items.Insert(0, new System.Web.UI.WebControls.ListItem("5.5DAYS", "5.5DAYS"));
                ddlPayGroupDropdown.SelectedValue = "5.5DAYS";
            }
            else
            {
                EmployeeBALClient client = new EmployeeBALClient();
                AccessToken accesstoken = GetAccessToken();
                client.Open();
                DataSet ds = client.GetPayGroupByEmploymentType(ddlEmploymentType.SelectedValue, accesstoken);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    ddlPayGroupDropdown.DataSource = ds.Tables[0];
                    ddlPayGroupDropdown.DataBind();
                }
                if (ddlEmploymentType.SelectedValue == "MRRT" && ddlPayGroupDropdown.Items.FindByValue("6.0DAYS") != null)
                    ddlPayGroupDropdown.SelectedValue = "6.0DAYS";

                ds = null;
                client.Close();
            }
            // A blank is prepended only when there is more than one pay group. A single pay group
            // therefore stays selected with no extra click.
            if (ddlPayGroupDropdown.Items.Count > 1)
                ddlPayGroupDropdown.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Rebinds job grades and auto-selects the only grade when exactly one exists, since a
        /// count of 2 is the blank plus one grade. It then refreshes the salary range, which
        /// includes the occupation, and enables job grade. The SAEE plus FASST pay group rule is
        /// applied here because PayGroupBind is not called on occupation changes.
        /// </summary>
        protected void ddlOccupation_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindJobGradeByOccupation();
            if (ddlJobGrade.Items.Count == 2)
            {
                ddlJobGrade.SelectedIndex = 1;
            }
            SalaryMaxMinBind();
            DisabledEnabledDropDown(ddlOccupation);
            if (ddlEmploymentType.SelectedValue == "SAEE" && ddlOccupation.SelectedValue == "FASST")
            {
                ddlPayGroupDropdown.Items.Clear();
                ddlPayGroupDropdown.Items.Insert(0, new System.Web.UI.WebControls.ListItem("5.5DAYS", "5.5DAYS"));
                ddlPayGroupDropdown.SelectedValue = "5.5DAYS";
            }
        }

        /// <summary>
        /// Loads the bank list through a parameterless stored procedure and binds BANK_NAME as text
        /// and BANK_ID as value. When rows come back no blank item is added here, and when none
        /// come back the list gets blank items only.
        /// </summary>
        private void BindddlBank()
        {
            base.OpenDB();
            DataTable dtbank = new DataTable();
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            DbConn.ExecuteStoredProcedure("LORREVEX EMS_BANK_ITEMS", dtbank,parameter);
            if (dtbank.Rows.Count > 0)
            {
                ddlBankID.DataSource = dtbank;
                ddlBankID.DataTextField = "BANK_NAME";
                ddlBankID.DataValueField = "BANK_ID";
                ddlBankID.DataBind();
            }
            else
            {
                ddlBankID.Items.Insert(0, new ListItem("", ""));//add blank
                ddlBankID.Items.Insert(0, new ListItem("", ""));//add blank
            }
        
        }

        /// <summary>
        /// Loads the levy lookup for the login year and the entered IC, binds the first table to
        /// the levy grid, and makes each row clickable on the client. The second table decides from
        /// IS_CLAIM_ADMIN whether the department controls stay editable. If that table is empty,
        /// IsEnableControlAutoCreate keeps its earlier value.
        /// </summary>
        private void LoadCpfLevy()
        {
            Period period = new Period();
            period.Year = LoginSession.Year;
            CodeBALClient client = new CodeBALClient();
            AccessToken accesstoken = GetAccessToken();
            DataSet ds = client.LoadCpfLevy(period, txtIc.Text, accesstoken);
            gvFwLevy.DataSource = ds.Tables[0];
            gvFwLevy.DataBind();

            if (gvFwLevy.Columns.Count > 0)
            {
                gvFwLevy.Columns[0].Visible = false;
                for (int i = 0; i < gvFwLevy.Rows.Count; i++)
                {
                    gvFwLevy.Rows[i].Attributes.Add("onmouseover", "this.style.cursor='pointer';");
                    gvFwLevy.Rows[i].Attributes["onclick"] = this.ClientScript.GetPostBackClientHyperlink(gvFwLevy, "Select$" + gvFwLevy.Rows[i].RowIndex);
                    // Each label's text is HTML-decoded, single quotes are turned into double
                    // quotes, and the result is JavaScript-string-encoded so it can sit inside the
                    // single-quoted arguments below. For example O'NEIL becomes O"NEIL and then
                    // O\"NEIL.
                    string code = HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlDecode(((Label)gvFwLevy.Rows[i].FindControl("lblCode")).Text).Replace("'", "\""));
                    string desc = HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlDecode(((Label)gvFwLevy.Rows[i].FindControl("lblDesc")).Text).Replace("'", "\""));
                    // Overwrites the onclick value set two lines above, so a row click runs the
                    // client-side GetValue with the row's code and description rather than posting
                    // back.
                    gvFwLevy.Rows[i].Attributes["onclick"] = String.Format("javascript:GetValue('{0}','{1}');",
                        code, desc);
                }
            }
            DataTable dtNRIC = ds.Tables[1];
            if (dtNRIC != null && dtNRIC.Rows.Count > 0)
            {
                // Any IS_CLAIM_ADMIN value other than "Y", including blank, stores "N" and
                // disables the department and its three child lists.
                IsEnableControlAutoCreate.Value = dtNRIC.Rows[0]["IS_CLAIM_ADMIN"].ToString().Trim() == "Y" ? "Y" : "N";
                if (IsEnableControlAutoCreate.Value == "N")
                {
                    ddlDepartment.Enabled = false;
                    ddlCostCentre.Enabled = false;
                    ddlSection.Enabled = false;
                    ddlDivision.Enabled = false;
                }
            }
        }


        /// <summary>
        /// Looks up the branch code for a bank account through the bank service. It builds its own
        /// access token from session values: SQL server, company, user and encryption flag. It
        /// returns whatever LoadBranchCodeByAccNo returns for the given bank ID and account number.
        /// </summary>
        public static string Bank_BranchChecker(string Bank_ACCNo, string BANK_ID)
        {
            string Bank_BRANCH = string.Empty;

            BankService.BankBALClient client = new BankService.BankBALClient() { };
            AccessToken accesstoken = new AccessToken();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = LoginSession.Company;
            accesstoken.User.UserID = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;

            BankMasterSetup bnk_obj = new BankMasterSetup();
            bnk_obj.BANK_ID = BANK_ID;
            bnk_obj.SETTLEMENT_AC_NO = Bank_ACCNo;

            Bank_BRANCH = client.LoadBranchCodeByAccNo(bnk_obj, accesstoken);

            return Bank_BRANCH;
        }


        /// <summary>
        /// Client-callable check for a bank account. It returns "0" for an empty account number and
        /// null on any exception. Otherwise it returns eight '$'-separated fields in this order:
        /// branch code, T or F for the valid-range flag, bank name, OldNo, employee name, hire
        /// date, termination date and company code. The flag and the employee fields come from
        /// CheckBankAccountLenghtAndBankName, which fills blValidDateRange by reference.
        /// </summary>
        [WebMethod()]
        [System.Web.Script.Services.ScriptMethod()]
        public static string CheckBankAccountLenghtAndDuplication(string ID, string BR, string AC, string IC)
        {
            string[] arr = new string[9];
            string ret = "0";
            bool blValidDateRange = false;
            if (string.IsNullOrEmpty(AC))
            {
                return ret;
            }
            else
            {
                try
                {
                    AccessToken accesstoken = new AccessToken();
                    accesstoken.SqlServer = EPayrollSession.SqlServerName;
                    accesstoken.CompanyKey = LoginSession.Company;
                    accesstoken.User.UserID = EPayrollSession.Empno;
                    accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;

                    Employee obj = new Employee();
                    EmployeeBALClient client = new EmployeeBALClient();
                    #region LORREVEX20180623 POSB Bank,Bank Code,Branch
                    // In the customised-company branch the branch code sent by the caller is
                    // replaced. POSB gets the fixed branch and bank ID, and any other bank is
                    // looked up by account number through Bank_BranchChecker. The first field of
                    // the reply therefore shows the branch actually used.
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        if (ID == "POSB")
                        {
                            BR = "081";
                            ID = "7171";
                        }
                        else
                            BR = EmsSetupWizard.Bank_BranchChecker(AC, ID);
                    }
                    #endregion
                    accesstoken.Customize_Company = EPayrollSession.Customize_Company;
                    obj.Bank[0].Bank_Ac_No = AC;
                    obj.Bank[0].Bank_ID = ID;
                    obj.Bank[0].Bank_Branch = BR;
                    obj.Bank[0].Employee.Nric = IC;

                    obj = client.CheckBankAccountLenghtAndBankName(obj, ref blValidDateRange, accesstoken);
                    arr[1] = BR;
                    arr[2] = blValidDateRange ? "T" : "F";
                    arr[3] = obj.Bank[0].BankName;
                    arr[4] = obj.OldNo;
                    arr[5] = obj.EmpName;
                    arr[6] = obj.Hireddate.ToShortDateString();
                    arr[7] = obj.TerminationDate.ToShortDateString();
                    arr[8] = obj.COMPANY_CODE;
                    return ret = arr[1] + "$" + arr[2] + "$" + arr[3] + "$" + arr[4] + "$" + arr[5] + "$" + arr[6] + "$" + arr[7] + "$" + arr[8];
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Client-callable blacklist check for an IC, always run with the customised-company code
        /// in the token and the login period. It returns "0" for an empty IC and null on any
        /// exception. Otherwise it returns seven '$'-separated fields: blacklist flag, second flag,
        /// matched NRIC, company code, blacklist date, hire date and blacklist remarks. The service
        /// fills all of them through ref parameters.
        /// </summary>
        [WebMethod()]
        [System.Web.Script.Services.ScriptMethod()]
        public static string ValidateLORREVEXEmployeeByNIRC(string newic)
        {
            string[] arr = new string[7];
            string ret = "0";

            string IsBlackList = "F";
            string IsCorpo = "F";
            string nric = string.Empty;
            string BlackListRemarks = string.Empty;
            DateTime blackListDate = new DateTime();
            DateTime corpohireDate = new DateTime();
            string CompanyCode = string.Empty;

            if (string.IsNullOrEmpty(newic))
            {
                return ret;
            }
            else
            {
                try
                {
                    DataSet ds = new DataSet();
                    AccessToken accesstoken = new AccessToken();
                    accesstoken.SqlServer = EPayrollSession.SqlServerName;
                    accesstoken.CompanyKey = LoginSession.Company;
                    accesstoken.User.UserID = EPayrollSession.Empno;
                    accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
                    accesstoken.Customize_Company = "LORREVEX";
                    EmployeeBALClient client = new EmployeeBALClient();

                    client.IsBlackList(newic, LoginSession.Period, ref IsBlackList, ref IsCorpo, ref nric, accesstoken, ref CompanyCode, ref blackListDate, ref corpohireDate, ref BlackListRemarks);
                    arr[0] = IsBlackList;
                    arr[1] = IsCorpo;
                    arr[2] = nric;
                    arr[3] = CompanyCode;
                    // A DateTime the service left unset keeps year 1, so any year at or below 1900
                    // is sent as an empty string instead of a date.
                    arr[4] = blackListDate.Year > 1900 ? blackListDate.ToShortDateString() : "";
                    arr[5] = corpohireDate.Year > 1900 ? corpohireDate.ToShortDateString() : "";
                    arr[6] = BlackListRemarks;
                    return ret = arr[0] + "$" + arr[1] + "$" + arr[2] + "$" + arr[3] + "$" + arr[4] + "$" + arr[5] + "$" + arr[6];
                }
                catch
                {
                    return null;
                }
            }
            
        }
        /// <summary>
        /// Client-callable duplicate-IC check. It reads every row returned by CheckDuplicateNric
        /// and keeps only the last one. If that row's trimmed NRIC equals the input exactly, it
        /// returns EMP_NO, full name, NRIC and INC_NO joined by '$'. Otherwise it returns "0", and
        /// it returns null on any exception, including a null column that GetString cannot read.
        /// </summary>
        [WebMethod()]
        [System.Web.Script.Services.ScriptMethod()]
        public static string GetDuplicateNRIC(string newic)
        {
            string[] arr = new string[4];
            string ret = "0";

            if (string.IsNullOrEmpty(newic))
            {
                return ret;
            }
            else
            {
                try
                {
                    IDataReader dr = null;
                    DataSet ds = new DataSet();
                    AccessToken accesstoken = new AccessToken();
                    accesstoken.SqlServer = EPayrollSession.SqlServerName;
                    accesstoken.CompanyKey = LoginSession.Company;
                    accesstoken.User.UserID = EPayrollSession.Empno;
                    accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;

                    Employee obj = new Employee();
                    EmployeeBALClient client = new EmployeeBALClient();
                    obj.Nric = newic;
                    ds = client.CheckDuplicateNric(obj, accesstoken);
                    dr = ds.Tables[0].CreateDataReader();
                    string[] strArray = new string[6];
                    while (dr.Read())
                    {
                        arr[0] = dr.GetString(0).Trim();// EMP_NO
                        arr[1] = dr.GetString(1).Trim();// FULL  NAME
                        arr[2] = dr.GetString(2).Trim();// NRIC
                        arr[3] = dr.GetString(3).Trim();// INC_NO
                    }
                    if (arr[2] == newic)
                    {
                        return ret = arr[0] + "$" + arr[1] + "$" + arr[2] + "$" + arr[3];
                    }
                    return ret;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the difference between the years of the expiry and issue dates as text, ignoring
        /// months and days. Issue on the 31st of month 12 and expiry on the 1st of month 1 the next
        /// year gives "1". Both keys must be present in param, and either value being empty returns
        /// "".
        /// </summary>
        [WebMethod()]
        public static string CalculateValidYear(Dictionary<string, object> param)
        {
            string issuedate = param["issuedate"].ToString();
            string expiredate = param["expiredate"].ToString();

            if (issuedate == string.Empty || expiredate == string.Empty)
                return "";
            if (issuedate != string.Empty && expiredate != string.Empty)
            {
                DateTime date = Convert.ToDateTime(issuedate);
                return (Convert.ToDateTime(expiredate).Year - date.Year).ToString();
            }
            else
                return "";
        }
        /// <summary>
        /// Returns the issue date plus the given number of whole years, minus one day, as a short
        /// date string. Issue on the 10th of month 3 with validity 2 gives the 9th of month 3 two
        /// years later. Validity must parse as a 16-bit integer, and an empty value returns "".
        /// </summary>
        [WebMethod()]
        public static string CalculateDate(Dictionary<string, object> param)
        {
            string issuedate = param["issuedate"].ToString();
            string validity = param["validity"].ToString();

            if (issuedate == string.Empty || validity == string.Empty)
                return "";
            if (issuedate != string.Empty && validity != string.Empty)
            {
                DateTime date = Convert.ToDateTime(issuedate);
                DateTime dt = Convert.ToDateTime(date);
                dt = dt.AddYears((int)(Convert.ToInt16(validity)));
                dt = dt.AddDays(-1);
                return dt.ToShortDateString();
            }
            else
                return "";
        }

        /// <summary>
        /// Client-callable salary-range check. The customised-company branch fills the WageHeader
        /// from the five param keys, and every branch asks ValidSalaryRange for the range. The two
        /// customised company codes get "min$max" formatted with two decimals and leave the
        /// comparison to the caller. All other companies get an error message when the salary is
        /// outside the range, or "" when it is inside. With min 1000 and max 3000, a salary of 3500
        /// returns the exceed message.
        /// </summary>
        [WebMethod()]
        [System.Web.Script.Services.ScriptMethod()]
        public static string IsSalaryValid(string sal_range, string new_salary, Dictionary<string, object> param)
        {
            DataTable dt = new DataTable();
            // An empty salary is treated as 0. The conversion runs before the try block, so a
            // non-numeric salary raises out of the method instead of returning "".
            if (new_salary == string.Empty) new_salary = "0";
            Double dbsalary = Convert.ToDouble(new_salary);
            try
            {
                AccessToken accesstoken = new AccessToken();
                accesstoken.SqlServer = EPayrollSession.SqlServerName;
                accesstoken.CompanyKey = LoginSession.Company;
                accesstoken.User.UserID = EPayrollSession.Empno;
                accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
                // A null value for any of the five keys returns "" before the service is called.
                // Outside the customised-company branch the keys are checked but not copied into
                // the WageHeader.
                if (param["EMPLOYMENT_TYPE"] == null || param["SCHEME"] == null || param["OCCUPATION_CODE"] == null || param["EDUCATION_CODE"] == null || param["DEPARTMENT"] == null)
                    return "";
                EmployeeBALClient client = new EmployeeBALClient();
                accesstoken.Customize_Company = EPayrollSession.Customize_Company;
                WageHeader wHeader = new WageHeader();
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    wHeader.EMPLOYMENT_TYPE = param["EMPLOYMENT_TYPE"].ToString().Trim();
                    wHeader.SCHEME = param["SCHEME"].ToString().Trim();
                    wHeader.OCCUPATION_CODE = param["OCCUPATION_CODE"].ToString().Trim();
                    wHeader.EDUCATION_CODE = param["EDUCATION_CODE"].ToString().Trim();
                    wHeader.DEPARTMENT = param["DEPARTMENT"].ToString().Trim();
                }
                dt = client.ValidSalaryRange(sal_range, wHeader, accesstoken).Tables[0];

                double salarymin = 0;
                double salarymax = 0;

                if (dt != null && dt.Rows.Count > 0)
                {
                    salarymin = string.IsNullOrEmpty(dt.Rows[0]["MIN_AMT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["MIN_AMT"]);
                    salarymax = string.IsNullOrEmpty(dt.Rows[0]["MAX_AMT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["MAX_AMT"]);
                }
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    return string.Format("{0:n2}", salarymin) + "$" + string.Format("{0:n2}", salarymax);
                }
                else if (EPayrollSession.Customize_Company == "ZENNETOR")
                {
                    return string.Format("{0:n2}", salarymin) + "$" + string.Format("{0:n2}", salarymax);
                }
                else
                {
                    if (dbsalary > salarymax || dbsalary < salarymin)
                    {
                        if (dbsalary < salarymin)
                        {
                            return "Salary amount deceed MINIMUN salary range.";
                        }
                        else if (dbsalary > salarymax)
                        {
                            return "Salary amount exceed  MAXIMUM salary range.";
                        }
                    }

                    return "";
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(null, ex);
                return "";
            }
        }

        /// <summary>
        /// Checks a birth date against the minimum hiring age measured from today. Underscores are
        /// stripped, and an empty value or one shorter than 10 characters returns "". The age is
        /// truncated to whole years, so "18.9" acts as 18. The cut-off is today minus that many
        /// years plus one month, and a birth date after the cut-off is invalid. A birth year more
        /// than 100 years before the cut-off year is also invalid. An empty or zero age skips the
        /// check.
        /// </summary>
        [WebMethod()]
        public static string ValidateBirthDay(string DOB, string HIREAGE)
        {
            if (HIREAGE == "") HIREAGE = "0";
                  

            DOB = DOB.Replace("_", "");
            if (DOB == string.Empty || HIREAGE == "0" || DOB.Length < 10)
                return "";
            DateTime dob = Convert.ToDateTime(DOB);
            DateTime mindate = DateTime.Now.AddYears(-Convert.ToInt32(Math.Truncate(Convert.ToDecimal(HIREAGE)))).AddMonths(1);

            if ((mindate.Year - dob.Year) > 100)
                return "Invalid Birth Date";

            if (dob > mindate)
                return "Invalid Birth Date";
            return "";
        }

        /// <summary>
        /// Same age rule as ValidateBirthDay, but measured from the hire date with no one-month
        /// offset. With age 18 and a hire date on the 5th of month 6, a birth after the 5th of
        /// month 6 eighteen years earlier is invalid. An empty age becomes 0, which only rejects a
        /// birth date later than the hire date.
        /// </summary>
        [WebMethod()]
        public static string ValidateBirthDayByHiredDate(string HIREAGE, string HD, string DOB)
        {
            HD = HD.Replace("_", "");
            DOB = DOB.Replace("_", "");
            if (HIREAGE == "") HIREAGE = "0";
            if (HD == "" || HD.Length < 10)
                return "";
            if (DOB == "" || DOB.Length < 10)
                return "";

            DateTime hd = Convert.ToDateTime(HD);
             
            DateTime dob = Convert.ToDateTime(DOB);
            DateTime mindate = hd.AddYears(-Convert.ToInt32(Math.Truncate(Convert.ToDecimal(HIREAGE))));
 
            if (dob > mindate)
                return "Invalid Birth Date";
            return "";
        }
        /// <summary>
        /// Client-callable version of the fund-code rules in GetFundCodeDefault, working on the
        /// values passed in and returning "fund1$fund2". An IC starting with S or T, with
        /// nationality other than SING, marks the person as PR. Muslims get codes by race for
        /// nationality SING or SPR. In the customised-company branch, PR Muslims are then
        /// recomputed by race whatever their nationality. Everyone else gets fund1 by race when the
        /// nationality is SING or SPR or the person is PR, with fund2 always NONE. For example
        /// MUSLIM, SING, CHIN gives "CDAC$MOSQ", and a non-Muslim INDI with nationality SPR gives
        /// "SINDA$NONE".
        /// </summary>
        [WebMethod()]
        public static string GetFundCode(string sReligion, string sNalitality, string sRace, string Ic)
        {
            string fund1 = string.Empty;
            string fund2 = string.Empty;
            string sCitizen = string.Empty;
            if (Ic != string.Empty)
            {
                if (Ic.Substring(0, 1) == "S" || Ic.Substring(0, 1) == "T")
                    if (sNalitality != "SING")
                        sCitizen = "PR";
            }
            switch (sReligion)
            {
                case "MUSLIM":
                    switch (sNalitality)
                    {
                        case "SING":
                            // Inside the Muslim branch both MALAY and MALA map to MOSQ alone. The
                            // non-Muslim branch below matches only MALA.
                            if (sRace == "MALAY" || sRace == "MALA")
                            {
                                fund1 = "MOSQ";
                                fund2 = "NONE";
                            }
                            else if (sRace == "CHIN")
                            {
                                fund1 = "CDAC";
                                fund2 = "MOSQ";
                            }
                            else if (sRace == "INDI")
                            {
                                fund1 = "SINDA";
                                fund2 = "MOSQ";
                            }
                            else if (sRace == "EURA")
                            {
                                fund1 = "EUCF";
                                fund2 = "MOSQ";
                            }
                            else if (sRace == "NONE")
                            {
                                fund1 = "MOSQ";
                                fund2 = "NONE";
                            }
                            else
                            {
                                // An unlisted race in the Muslim branch gives NONE/NONE for the
                                // customised company and MOSQ/NONE for any other company.
                                if (EPayrollSession.Customize_Company == "LORREVEX")
                                {
                                    fund1 = "NONE";
                                    fund2 = "NONE";
                                }
                                else
                                {
                                    fund1 = "MOSQ";
                                    fund2 = "NONE";
                                }
                            }
                            break;
                        case "SPR":
                            if (sRace == "MALAY" || sRace == "MALA")
                            {
                                fund1 = "MOSQ";
                                fund2 = "NONE";
                            }
                            else if (sRace == "CHIN")
                            {
                                fund1 = "CDAC";
                                fund2 = "MOSQ";
                            }
                            else if (sRace == "INDI")
                            {
                                fund1 = "SINDA";
                                fund2 = "MOSQ";
                            }
                            else if (sRace == "EURA")
                            {
                                fund1 = "EUCF";
                                fund2 = "MOSQ";
                            }
                            else if (sRace == "NONE")
                            {
                                fund1 = "MOSQ";
                                fund2 = "NONE";
                            }
                            else
                            {
                                if (EPayrollSession.Customize_Company == "LORREVEX")
                                {
                                    fund1 = "NONE";
                                    fund2 = "NONE";
                                }
                                else
                                {
                                    fund1 = "MOSQ";
                                    fund2 = "NONE";
                                }
                            }
                            break;
                        default:
                            if (EPayrollSession.Customize_Company == "LORREVEX")
                            {
                                fund1 = "NONE";
                                fund2 = "NONE";
                            }
                            else
                            {
                                fund1 = "MOSQ";
                                fund2 = "NONE";
                            }
                            break;
                    }
                    // Runs after the nationality switch and overrides its result only for PR. A PR
                    // with nationality SING never reaches here, because the PR mark requires a
                    // nationality other than SING.
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        switch (sCitizen)
                        {
                            case "PR":
                                if (sRace == "MALAY" || sRace == "MALA")
                                {
                                    fund1 = "MOSQ";
                                    fund2 = "NONE";
                                }
                                else if (sRace == "CHIN")
                                {
                                    fund1 = "CDAC";
                                    fund2 = "MOSQ";
                                }
                                else if (sRace == "INDI")
                                {
                                    fund1 = "SINDA";
                                    fund2 = "MOSQ";
                                }
                                else if (sRace == "EURA")
                                {
                                    fund1 = "EUCF";
                                    fund2 = "MOSQ";
                                }
                                else if (sRace == "NONE")
                                {
                                    fund1 = "MOSQ";
                                    fund2 = "NONE";
                                }
                                else
                                {
                                    if (EPayrollSession.Customize_Company == "LORREVEX")
                                    {
                                        fund1 = "NONE";
                                        fund2 = "NONE";
                                    }
                                    else
                                    {
                                        fund1 = "MOSQ";
                                        fund2 = "NONE";
                                    }
                                }
                                break;
                        }
                    }
                    break;
                default:
                    if (sRace == "CHIN" && sNalitality == "SING" || sRace == "CHIN" && sNalitality == "SPR" || sRace == "CHIN" && sCitizen == "PR")
                        fund1 = "CDAC";
                    else if (sRace == "MALA" && sNalitality == "SING" || sRace == "MALA" && sNalitality == "SPR" || sRace == "MALA" && sCitizen == "PR")
                        fund1 = "MOSQ";
                    else if (sRace == "INDI" && sNalitality == "SING" || sRace == "INDI" && sNalitality == "SPR" || sRace == "INDI" && sCitizen == "PR" || sRace == "INDI" && sCitizen == "NONE" || sRace == "INDI" && sCitizen == "PR_ER")
                        fund1 = "SINDA";
                    else if (sRace == "EURA" && sNalitality == "SING" || sRace == "EURA" && sNalitality == "SPR" || sRace == "EURA" && sCitizen == "PR")
                        fund1 = "EUCF";
                    else
                        fund1 = "NONE";
                    fund2 = "NONE";
                    break;
            }
            
            return fund1 + "$" + fund2;

        }
        /// <summary>
        /// Applies the same fund-code rules as GetFundCode to the current religion, nationality,
        /// race and IC controls. The results are stored in hfFund1 and hfFund2 and selected in both
        /// fund lists. A code missing from ddlFund1 becomes "NONE", so both fund lists must contain
        /// a NONE item or the SelectedValue assignments throw. It is called on employment-type
        /// changes, so religion, nationality and race must be chosen first for the defaults to
        /// reflect them.
        /// </summary>
        protected void GetFundCodeDefault()
        {
            string fund1 = string.Empty;
            string fund2 = string.Empty;
            string sReligion = ddlReligion.SelectedValue;
            string sNalitality = ddlNationality.SelectedValue;
            string sRace = ddlRace.SelectedValue;
            string sCitizen = string.Empty;
            if (txtIc.Text != string.Empty)
            {
                if (txtIc.Text.Substring(0, 1) == "S" || txtIc.Text.Substring(0, 1) == "T")
                    if (sNalitality != "SING")
                        sCitizen = "PR";
            }
            switch (sReligion)
            {
                case "MUSLIM":
                    switch (sNalitality)
                    {
                        case "SING": 
                            if (sRace == "MALAY" || sRace == "MALA")
                            {
                                fund1 = "MOSQ";
                                fund2 = "NONE";
                            }
                            else if (sRace == "CHIN")
                            {
                                fund1 = "CDAC";
                                fund2 = "MOSQ";
                            }
                            else if (sRace == "INDI")
                            {
                                fund1 = "SINDA";
                                fund2 = "MOSQ";
                            }
                            else if (sRace == "EURA")
                            {
                                fund1 = "EUCF";
                                fund2 = "MOSQ";
                            }
                            else if (sRace == "NONE")
                            {
                                fund1 = "MOSQ";
                                fund2 = "NONE";
                            }
                            else
                            {
                                if (EPayrollSession.Customize_Company == "LORREVEX")
                                {
                                    fund1 = "NONE";
                                    fund2 = "NONE";
                                }
                                else
                                {
                                    fund1 = "MOSQ";
                                    fund2 = "NONE";
                                }
                            }

                            break;
                        case "SPR":
                            if (sRace == "MALAY" || sRace == "MALA")
                            {
                                fund1 = "MOSQ";
                                fund2 = "NONE";
                            }
                            else if (sRace == "CHIN")
                            {
                                fund1 = "CDAC";
                                fund2 = "MOSQ";
                            }
                            else if (sRace == "INDI")
                            {
                                fund1 = "SINDA";
                                fund2 = "MOSQ";
                            }
                            else if (sRace == "EURA")
                            {
                                fund1 = "EUCF";
                                fund2 = "MOSQ";
                            }
                            else if (sRace == "NONE")
                            {
                                fund1 = "MOSQ";
                                fund2 = "NONE";
                            }
                            else
                            {
                                if (EPayrollSession.Customize_Company == "LORREVEX")
                                {
                                    fund1 = "NONE";
                                    fund2 = "NONE";
                                }
                                else
                                {
                                    fund1 = "MOSQ";
                                    fund2 = "NONE";
                                }
                            }

                            break;
                        default:
                            if (EPayrollSession.Customize_Company == "LORREVEX")
                            {
                                fund1 = "NONE";
                                fund2 = "NONE";
                            }
                            else
                            {
                                fund1 = "MOSQ";
                                fund2 = "NONE";
                            }
                            break;
                    }
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        switch (sCitizen)
                        {
                            case "PR":
                                if (sRace == "MALAY" || sRace == "MALA")
                                {
                                    fund1 = "MOSQ";
                                    fund2 = "NONE";
                                }
                                else if (sRace == "CHIN")
                                {
                                    fund1 = "CDAC";
                                    fund2 = "MOSQ";
                                }
                                else if (sRace == "INDI")
                                {
                                    fund1 = "SINDA";
                                    fund2 = "MOSQ";
                                }
                                else if (sRace == "EURA")
                                {
                                    fund1 = "EUCF";
                                    fund2 = "MOSQ";
                                }
                                else if (sRace == "NONE")
                                {
                                    fund1 = "MOSQ";
                                    fund2 = "NONE";
                                }
                                else
                                {
                                    if (EPayrollSession.Customize_Company == "LORREVEX")
                                    {
                                        fund1 = "NONE";
                                        fund2 = "NONE";
                                    }
                                    else
                                    {
                                        fund1 = "MOSQ";
                                        fund2 = "NONE";
                                    }
                                }
                                break;
                        }
                    }
                    break;
                default:
                    if (sRace == "CHIN" && sNalitality == "SING" || sRace == "CHIN" && sNalitality == "SPR" || sRace == "CHIN" && sCitizen == "PR")
                        fund1 = "CDAC";
                    else if (sRace == "MALA" && sNalitality == "SING" || sRace == "MALA" && sNalitality == "SPR" || sRace == "MALA" && sCitizen == "PR")
                        fund1 = "MOSQ";
                    else if (sRace == "INDI" && sNalitality == "SING" || sRace == "INDI" && sNalitality == "SPR" || sRace == "INDI" && sCitizen == "PR")
                        fund1 = "SINDA";
                    else if (sRace == "EURA" && sNalitality == "SING" || sRace == "EURA" && sNalitality == "SPR" || sRace == "EURA" && sCitizen == "PR")
                        fund1 = "EUCF";
                    else
                        fund1 = "NONE";
                    fund2 = "NONE";
                    break;
            }

            // Both codes are checked against the ddlFund1 items. ddlFund2 is bound from the same
            // FND category, so the two lists hold the same values.
            hfFund1.Value = ddlFund1.Items.FindByValue(fund1) != null ? fund1 : "NONE";
            hfFund2.Value = ddlFund1.Items.FindByValue(fund2) != null ? fund2 : "NONE";

            ddlFund1.SelectedValue = hfFund1.Value;
            ddlFund2.SelectedValue = hfFund2.Value;

        }

        /// <summary>
        /// Runs after the IC is entered. It loads the levy and IC-based defaults, then moves focus
        /// to the employee number when it is typed by hand, or to the full name when it is
        /// generated.
        /// </summary>
        protected void btnLoadCpfLevy_Click(object sender, EventArgs e)
        {
            LoadDefaultData();
            if (ConfigurationManager.AppSettings["DoNotAutoGenerateEmpNo"] == "1") txtEmployeeID.Focus();
            else txtFullName.Focus();
        }

        /// <summary>
        /// Applies IC-dependent defaults. It loads the levy grid and the claim-admin flag first,
        /// which may lock the department controls, and clears the levy text. The customised company
        /// also gets the supervisor's default department, cost centre, section and division, plus
        /// scheme L for an IC starting with S or T and scheme F otherwise. Every company gets
        /// education E00, nationality SING for S or T ICs, the detail panel enabled only when an IC
        /// is present, and appraisal grade NONE. Each "NONE" fallback needs a NONE item in that
        /// list, or the assignment throws.
        /// </summary>
        protected void LoadDefaultData()
        {
            LoadCpfLevy();
            txtCpfFundLevy.Text = string.Empty;

            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                Employee obj = new Employee();
                AccessToken accesstoken = GetAccessToken();
                obj.DefaultEmpNo = EPayrollSession.ProfileEmpNo;
                EmployeeBALClient client = new EmployeeBALClient();
                DataSet emsDefaults = client.GetSupervisorDefaultSetting(obj.DefaultEmpNo, accesstoken);
                if (emsDefaults != null && emsDefaults.Tables.Count > 0)
                {
                    DataTable dt = emsDefaults.Tables[0];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        string Default_Dept = dt.Rows[0]["DEPARTMENT"].ToString().Trim();
                        string Default_Costcentre = dt.Rows[0]["COST_CENTRE"].ToString().Trim();
                        string Default_Section = dt.Rows[0]["SECTION"].ToString().Trim();
                        string Default_Div = dt.Rows[0]["DIVISION"].ToString().Trim();
                        ddlDepartment.SelectedValue = ddlDepartment.Items.FindByValue(Default_Dept) != null ? Default_Dept : "NONE";
                        // The child lists are rebound only for a real department. Without that,
                        // the cost centre, section and division lists would lack the default
                        // values being selected next, and those selections would fall back to
                        // NONE.
                        if (Default_Dept != string.Empty && ddlDepartment.SelectedValue != "NONE")
                        {
                            BindDropdownByDepartmentFilter();
                            DisabledEnabledDropDown(ddlDepartment);
                        }
                        ddlCostCentre.SelectedValue = ddlCostCentre.Items.FindByValue(Default_Costcentre) != null ? Default_Costcentre : "NONE";
                        ddlSection.SelectedValue = ddlSection.Items.FindByValue(Default_Section) != null ? Default_Section : "NONE";
                        ddlDivision.SelectedValue = ddlDivision.Items.FindByValue(Default_Div) != null ? Default_Div : "NONE";
                    }
                }
                if (txtIc.Text != string.Empty && (txtIc.Text.Substring(0, 1) == "S" || txtIc.Text.Substring(0, 1) == "T"))
                {
                    ddlScheme.SelectedValue = "L";
                }
                else
                {
                    ddlScheme.SelectedValue = "F";
                }
            } 
            
            ddlEducation.SelectedValue = ddlEducation.Items.FindByValue("E00") != null ? "E00" : "NONE";
            if (txtIc.Text != string.Empty)
            {
                if (txtIc.Text.Substring(0, 1) == "S" || txtIc.Text.Substring(0, 1) == "T")
                {
					 ddlNationality.SelectedValue = ddlNationality.Items.FindByValue("SING") != null ? "SING" : "NONE";
                }
                pnlinfo.Enabled = true;
            }
            else
            {
                pnlinfo.Enabled = false;
            }

            ddlAppraisalGrade.SelectedValue = "NONE";
        }


        /// <summary>
        /// Reads the customised settings for the company profile and copies the bonus factor,
        /// retired age, hired age and probation period into hidden fields. It starts from defaults
        /// of 0, 100, 18 and 0, used when the guarded block is skipped. Inside that block it also
        /// loads the statutory entries for the customised company code and session country, and
        /// stores the TransValue of the first CPFACCNO entry as the employer CPF reference.
        /// </summary>
        protected void GetDefaultFromSystemSetting()
        {
            PayPara1BALClient client1 = new PayPara1BALClient();
            StatutoryBALClient client = new StatutoryBALClient();
            AccessToken accesstoken = GetAccessToken();
            Company com = new Company();
            Profile pro = new Profile();
            Employee emp = new Employee();
            pro.Code = EPayrollSession.sCompanyProfileCode;

            pro.Esetup0.LoginCountry = EPayrollSession.Country;

            client1.GetCustomizeSettingByProfileCode(ref pro, accesstoken);

            hfBonusFactor.Value = "0";
            hfHiredAge.Value = "18";
            hfRetiredAge.Value = "100";
            hfProbationPeriod.Value = "0";

            if (emp.Company.CompanyCountry.Profile != null)
            {
                hfBonusFactor.Value = pro.SystemSetting.bonusfactor.ToString();
                hfRetiredAge.Value = pro.SystemSetting.retiredage.ToString();
                hfHiredAge.Value = pro.SystemSetting.hiredage.ToString();
                hfProbationPeriod.Value = pro.SystemSetting.probationperiod;
                com.Code = "LORREVEX";
                com.CompanyCountry.Country.Code = EPayrollSession.Country;
                client.LoadbyCompany(ref com, accesstoken);
                for (int i = 0; i < com.Statutory.Count;i++)
                {
                    if (com.Statutory[i].StatutoryCode.Code == "CPFACCNO")
                    {
                        hfEmployerCpfRef.Value = com.Statutory[i].TransValue;
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Completes the Employee with the defaults read from the hidden fields and derives the
        /// confirmation dates. With probation 0 no dates are set and Ic_check_no is blank.
        /// Otherwise the confirm-on date is the hire date plus the probation months, and the due
        /// date is the day before. For example, hire on the 15th of month 1 with 3 months gives
        /// confirm on the 15th of month 4 and due on the 14th of month 4. The birth-date checks
        /// only show an error message and do not stop the save.
        /// </summary>
        protected void GetDefaultValue(Employee obj, AccessToken accesstoken)
        {
            obj.Bonus_factor = Convert.ToDecimal(hfBonusFactor.Value);
            obj.Retired_age = Convert.ToDecimal(hfRetiredAge.Value);
            obj.Hiredage = Convert.ToDecimal(hfHiredAge.Value);
            obj.Probation_period = Convert.ToInt32(hfProbationPeriod.Value);
            obj.Employer_cpf_ref = hfEmployerCpfRef.Value;
            if (obj.Probation_period == 0)
            {
                obj.Ic_check_no = "";
                obj.Confirm_on_date = new DateTime();
                obj.Confirm_due_date = new DateTime();
                obj.Employment.Confirm_on_date = new DateTime();
                obj.Employment.Confirm_due_date = new DateTime();
            }
            else
            {
                obj.Ic_check_no = "M";
                if (txtHiredDate.Text != string.Empty)
                {
                    obj.Confirm_on_date = Convert.ToDateTime(txtHiredDate.Text).AddMonths(obj.Probation_period);
                    obj.Confirm_due_date = obj.Confirm_on_date.AddDays(-1);
                    obj.Employment.Confirm_on_date = Convert.ToDateTime(txtHiredDate.Text).AddMonths(obj.Probation_period);
                    obj.Employment.Confirm_due_date = obj.Confirm_on_date.AddDays(-1);
                }
                else
                {
                    obj.Confirm_on_date = new DateTime();
                    obj.Confirm_due_date = new DateTime();
                    obj.Employment.Confirm_on_date = new DateTime();
                    obj.Employment.Confirm_due_date = new DateTime();
                }
            }
            // With DoNotAutoFillConfirmationOn set to "1" only the confirm-on dates are reset, and
            // the due dates computed above are kept.
            if (EPayrollSession.DoNotAutoFillConfirmationOn == "1")
            {
                obj.Employment.Confirm_on_date = new DateTime();
                obj.Confirm_on_date = new DateTime();
            }
            if (!string.IsNullOrEmpty(txtDateOfBirht.Text))
            {
                // A hired age of 0 requires the birth date to be before today. Any other hired age
                // only requires it to be before the hire date, so the age limit itself is checked
                // by the client-side web methods.
                if (obj.Hiredage == 0)
                {
                    if (Convert.ToDateTime(txtDateOfBirht.Text) >= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid Birth Date", false);
                    }
                }
                else
                {
                    if (Convert.ToDateTime(txtDateOfBirht.Text) >= Convert.ToDateTime(txtHiredDate.Text))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid Birth Date", false);
                    }
                }

            }
        }

        /// <summary>
        /// Lists every month of the inclusive year range as yyyymm text, with the month padded to
        /// two digits. A two-year range gives 24 entries, and a start year after the end year gives
        /// an empty list.
        /// </summary>
        private List<string> PeriodInYearRange(int iStartYear, int iEndYear)
        {
            List<string> l = new List<string>();
            for (int year = iStartYear; year <= iEndYear; year++)
            {
                for (int i = 1; i <= 12; i++)
                {
                    l.Add(year.ToString() + i.ToString().PadLeft(2, '0'));
                }
            }
            return l;
        }

        /// <summary>
        /// Picks the first year for the employee's projections. With a project year set, it is the
        /// later of project year and hire year. Without one, it is the hire year but never earlier
        /// than 2010. An empty hire date counts as year 0, so the result is then the project year
        /// or 2010.
        /// </summary>
        protected int ProjectStartYear()
        {
            int project_year = EPayrollSession.sProjectYear != string.Empty ? Convert.ToInt16(EPayrollSession.sProjectYear) : 0;
            int hire_year = txtHiredDate.Text.Trim() != string.Empty ? Convert.ToDateTime(txtHiredDate.Text).Year : 0;
            if (project_year > 0)
            {
                if (project_year < hire_year)
                    return hire_year;
                else
                    return project_year;
            }
            else
            {
                if (hire_year >= 2010)
                    return hire_year;
                else
                    return 2010;
            }

        }
        /// <summary>
        /// Builds the progression effective period as yyyymm. When the project year is later than
        /// the hire year, the period is month 01 of the project year. Otherwise it is the hire year
        /// and the hire month padded to two digits, so a hire in month 7 gives a period ending in
        /// "07". The hire date must parse, or this throws.
        /// </summary>
        protected string GetEffectivePeriod(int projectyear)
        {
            string effectiveperiod = string.Empty;
            int hire_year = Convert.ToDateTime(txtHiredDate.Text).Year;
            int hire_month = Convert.ToDateTime(txtHiredDate.Text).Month;

            if (!string.IsNullOrEmpty(projectyear.ToString()))
            {
                if (projectyear > Convert.ToDateTime(txtHiredDate.Text).Year)
                {
                    hire_year = Convert.ToInt32(projectyear);

                    effectiveperiod = hire_year.ToString() + "01";
                }
                else
                    effectiveperiod = hire_year.ToString() + hire_month.ToString().PadLeft(2, '0');
            }
            else
            {
                if (hire_year > 2010)
                {
                    hire_year = Convert.ToDateTime(txtHiredDate.Text).Year;
                    effectiveperiod = hire_year.ToString() + hire_month.ToString().PadLeft(2, '0');
                }
                else
                    effectiveperiod = projectyear.ToString() + "01";
            }
            return effectiveperiod;
        }

        protected string GetFundAccNumber(string nric)
        {
            string fundNumber = string.Empty;
            string s = string.Empty;
            string s1 = string.Empty;
            s = nric.Substring(8, 1);
            if (s == "A") fundNumber = "1";
            else if (s == "B") fundNumber = "2";
            else if (s == "C") fundNumber = "3";
            else if (s == "D") fundNumber = "4";
            else if (s == "E") fundNumber = "5";
            else if (s == "F") fundNumber = "6";
            else if (s == "G") fundNumber = "7";
            else if (s == "H") fundNumber = "8";
            else if (s == "I") fundNumber = "9";
            else if (s == "Z") fundNumber = "-";
            else if (s == "J") fundNumber = "0";
            s1 = nric.Substring(0, 8) + "." + fundNumber;
            return s1;
        }


        /// <summary>
        /// Collects every control into a new Employee for InsertEmployeeFromSinglePage. It covers
        /// personal data, photo, pay group master, progression, increment and AWS dates for the
        /// customised company, bank rows, address, funds, work permit, free-field codes and
        /// employment defaults. The hire date, birth date and salary are parsed without checks, so
        /// an empty or invalid value throws here and is reported by btnFinish_Click. Empty optional
        /// dates become the default DateTime.
        /// </summary>
        protected Employee GetFormData(AccessToken accesstoken)
        {
            Employee obj = new Employee();
            obj.Nric = txtIc.Text;
            obj.EmpName = txtFullName.Text.Trim();
            obj.Nationality.Value = ddlNationality.SelectedValue;
            obj.RaceCode.Value = ddlRace.SelectedValue;
            obj.Religion.Value = ddlReligion.SelectedValue;
            obj.Education.Value = ddlEducation.SelectedValue;
            obj.CountryOfBirth.Value = ddlPlaceofBirth.SelectedValue;
            obj.Hireddate = Convert.ToDateTime(txtHiredDate.Text);
            obj.OriginalHireddate = Convert.ToDateTime(txtHiredDate.Text);
            obj.DateOfBirth = Convert.ToDateTime(txtDateOfBirht.Text);
            obj.SexTitle.Value = ddlTitle.SelectedValue;
            obj.Sex.Value = ddlGender.SelectedValue;
            obj.MaritalStatus.Value = ddlMaritalStatus.SelectedValue;
            obj.PassportNumber = txtPassportNumber.Text;
            obj.PassportPlaceIssue = txtPlaceIssue.Text;
            obj.PassportIssueDate = txtPassportIssueDate.Text != string.Empty ? Convert.ToDateTime(txtPassportIssueDate.Text) : new DateTime();
            obj.Passport_Expired_date = txtPassportExpiredDate.Text != string.Empty ? Convert.ToDateTime(txtPassportExpiredDate.Text) : new DateTime();

            this.Page.Form.Attributes.Add("enctype", "multipart/form-data");
            obj.EmpPhoto = null;
            // An uploaded photo is read in full into a byte array sized by ContentLength, and
            // bIsHasPhoto is set. With no file, EmpPhoto stays null.
            if (!(string.IsNullOrEmpty(emsPhotoUpload.FileName)))
            {
                obj.bIsHasPhoto = true;
                HttpPostedFile postedFile = emsPhotoUpload.PostedFile;
                byte[] imgByte = new byte[postedFile.ContentLength];
                postedFile.InputStream.Read(imgByte, 0, postedFile.ContentLength);
                obj.EmpPhoto = imgByte;
            }
            obj.Income_tax_ac_no = obj.Nric;
            obj.Is_epf_old = "F";
            // The login database comes from the session DbToken when it names one. Otherwise it
            // comes from the SqlDatabase app setting, or "" when that setting is missing.
            obj.LOGIN_DB = Session["DbToken"] != null && !string.IsNullOrEmpty(((DbToken)Session["DbToken"]).Database) ? ((DbToken)Session["DbToken"]).Database 
                : System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"] != null ? System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"].ToString() : "";
            obj.Old_IC = string.Empty;
            obj.Batch_group = "DEFAULT";
            obj.Termination_status = "AC";
            obj.Spoken1.Value = "NONE";
            obj.Spoken2.Value = "NONE";
            obj.Spoken3.Value = "NONE";
            obj.Hobby1.Value = "NONE";
            obj.Hobby2.Value = "NONE";
            obj.Hobby3.Value = "NONE";
            obj.Written1.Value = "NONE";
            obj.Written2.Value = "NONE";
            obj.Written3.Value = "NONE";
            obj.Win_Id = "";
            obj.Lastupdate_date = DateTime.Now;
            obj.Esetup0.LoginCountry = EPayrollSession.Country;
            obj.Emp_Type = ddlEmploymentType.SelectedValue; //new added

            // Loads the pay group master for the selected pay group and login year and copies its
            // formulas, working hours, days and dates onto the employee's pay group.
            PayGroupService.PayGroupBALClient paygroupclient = new PayGroupService.PayGroupBALClient();
            PayGroup paygroup = new PayGroup();
            paygroup.Code = ddlPayGroupDropdown.SelectedValue;
            paygroup.Period.Year = LoginSession.Year;
            paygroupclient.LoadPayGroupMasterByPayGroupAndYear(ref  paygroup, accesstoken);
            obj.PayGroup.Code = paygroup.Code;
            obj.PayGroup.DailyRateFormula = paygroup.DailyRateFormula;
            obj.PayGroup.NplFormula = paygroup.NplFormula;
            obj.PayGroup.HourWorkPerYear = paygroup.HourWorkPerYear;
            obj.PayGroup.DayWorkPerWeek = paygroup.DayWorkPerWeek;
            obj.PayGroup.TotalDay = paygroup.TotalDay;
            obj.PayGroup.Period.Year = LoginSession.Year;
            obj.PayGroup.StartDate = paygroup.StartDate;
            obj.PayGroup.EndDate = paygroup.EndDate;

            obj.Progression.Code = ddlProgressionCode.SelectedValue;
            obj.Progression.EmploymentType = ddlEmploymentType.SelectedValue;
            obj.Occupation.Value = ddlOccupation.SelectedValue;
            obj.JobGrade.Value = ddlJobGrade.SelectedValue;
            obj.Progression.WorkGroup = ddlWorkGroup.SelectedValue;
            obj.Progression.Scheme = ddlScheme.SelectedValue;
            obj.Company.Code = ddlCompany.SelectedValue;
            obj.Department.Value = ddlDepartment.SelectedValue;
            obj.CostCenter.Value = ddlCostCentre.SelectedValue;
            obj.EmployeeCostCentre[0].CostCentre.Value = ddlCostCentre.SelectedValue;
            obj.Section.Value = ddlSection.SelectedValue;
            obj.Division.Value = ddlDivision.SelectedValue;
            obj.Category.Value = ddlCategory.SelectedValue;
            obj.Grade.Value = ddlAppraisalGrade.SelectedValue;
            obj.Classification.Value = ddlClassification.SelectedValue;
            obj.Progression.Oldsalary = Convert.ToDouble(txtSalary.Text);
            obj.Progression.Newslary = Convert.ToDouble(txtSalary.Text);
            obj.Progression.Incrementsalary = 0;
            obj.Progression.ComputedAmount = (decimal)0;
            obj.Progression.Reason = txtReason.Text;
            obj.Progression.Remark = txtRemark.Text;
            // obj.No is read here before any manual employee number is assigned. The manual-number
            // branch at the end copies the number into Progression and Employment again.
            obj.Progression.Employee.No = obj.No;
            obj.Progression.Percent = Convert.ToDouble("100");
            obj.Progression.SalarRange.Value = "NONE";
            obj.Progression.Isdelete = "0";
            obj.Progression.Mvc.annualAmt = 0;
            obj.Progression.Mvc.nvcaccum = 0;
            obj.Progression.Mvc.annualIncPer = 0;
            obj.Progression.Mvc.nvcpercent = 0;
            obj.Progression.Mvc.nvc = 0;
            obj.Progression.Mvc.nvcmax = 0;
            obj.Progression.Employee.PayGroup.Code = ddlPayGroupDropdown.SelectedValue; //new added
            obj.Progression.CreationDate = System.DateTime.Now;
            obj.Progression.LastupdateDate = System.DateTime.Now;
            obj.Progression.PROFESSION_CODE = "NONE";
            obj.Progression.JOB_BAND_CODE = "NONE";
            obj.Progression.PayeffectiveDate = obj.Hireddate;
            obj.Progression.ProgressionDate = obj.Hireddate;
            // The effective period and start year both come from ProjectStartYear, so they agree.
            // EndYear is the current year.
            obj.Progression.EffectivePeriod = GetEffectivePeriod(ProjectStartYear());
            obj.Period.Year = LoginSession.Year;
            accesstoken.Country = EPayrollSession.Country;
            obj.StartYear.Year = ProjectStartYear().ToString();
            obj.EndYear.Year = Convert.ToDateTime(DateTime.Now).Year.ToString();

            // Customised-company rules that set the next increment date and the AWS dates from the
            // employment type, work group, scheme, occupation, progression code and release
            // period. The arrays group employment-type codes for these tests. The first matching
            // branch sets the increment date, and the later checks then clear or override the
            // dates in order.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                String[] arrMC = { Employee_Type.HRFM.ToString(), Employee_Type.HRGE.ToString() };
                String[] arrMC2_185 = { Employee_Type.MRGE.ToString(), Employee_Type.MRRT.ToString(), Employee_Type.MRPE.ToString() };
               

                String[] arrMR = { Employee_Type.MRGE.ToString(), Employee_Type.MRRT.ToString() };
                String[] arrHC = { Employee_Type.HRRT.ToString(), Employee_Type.HRNC.ToString(), Employee_Type.HRFM.ToString(), Employee_Type.HRGE.ToString() };
                String[] arrRT = { Employee_Type.HRRT.ToString(), Employee_Type.HRNC.ToString() };
                String[] arrRT_MFR = { Employee_Type.HRRT.ToString(), Employee_Type.HRNC.ToString() };
                String[] arrIncreFormulaA = { Employee_Type.HRCO.ToString(), Employee_Type.HRFM.ToString(), Employee_Type.HRCA.ToString(), Employee_Type.MRGE.ToString(), Employee_Type.HRGE.ToString(), Employee_Type.HRRT.ToString(), Employee_Type.HRNC.ToString() };

                DateTime dtStart = Convert.ToDateTime(txtHiredDate.Text);
                string cType = ddlEmploymentType.SelectedValue;
                #region Progression Date start specfic date
                obj.Progression.IncrementReviewDate = new DateTime();
                // Work-group-specific types move on a cycle that starts on the first of month 7. A
                // hire after month 6 gets month 7 of the next year, and a hire in months 1 to 6
                // gets month 7 of the same year.
                if ((arrMC.Contains(cType) && obj.Progression.WorkGroup == "HL")
                    || (arrMC2_185.Contains(cType) && obj.Progression.WorkGroup == "ML")
                    || (arrMR.Contains(cType) && obj.Progression.WorkGroup == "MF")
                    || (arrHC.Contains(cType) && obj.Progression.WorkGroup == "HF")
                    || (arrRT_MFR.Contains(cType) && (obj.Progression.WorkGroup == "HLR" || obj.Progression.WorkGroup == "HFR"))
                    )
                {
                    if(dtStart.Month > 6)
                    {
                        obj.Progression.NextincrementDate = Convert.ToDateTime(dtStart.Year.ToString() + "-07-01").AddYears(1);
                    }
                    else
                        obj.Progression.NextincrementDate = Convert.ToDateTime(dtStart.Year.ToString() + "-07-01");
                }
                else if (arrRT.Contains(cType) && obj.Progression.WorkGroup == "HL" && obj.Progression.Scheme == "L")
                {
                    if (dtStart.Month > 2)
                    {
                        obj.Progression.NextincrementDate = Convert.ToDateTime(dtStart.Year.ToString() + "-03-01").AddYears(1);
                    }
                    else
                        obj.Progression.NextincrementDate = Convert.ToDateTime(dtStart.Year.ToString() + "-03-01");
                }
                else if (arrIncreFormulaA.Contains(cType))
                {
                    // Half-month rule: one year after the 16th of the hire month when hired after
                    // the 15th, otherwise one year after the 1st. A hire on the 20th of month 5
                    // gives the 16th of month 5 next year, and a hire on the 10th gives the 1st of
                    // month 5 next year.
                    if (dtStart.Day > 15)
                    {
                        obj.Progression.NextincrementDate = Convert.ToDateTime(dtStart.Year.ToString() + "-" + dtStart.Month.ToString() + "-16").AddYears(1);
                    }
                    else
                    {
                        obj.Progression.NextincrementDate = Convert.ToDateTime(dtStart.Year.ToString() + "-" + dtStart.Month.ToString() + "-01").AddYears(1);
                    }

                }
                else
                {
                    // MRRT, and MRPE once the release period reaches the later threshold, use the
                    // same half-month rule. Every other type falls back to the month-3 cycle.
                    if (cType == Employee_Type.MRRT.ToString() || (cType == Employee_Type.MRPE.ToString() && hfRelasePeriod.Value != string.Empty && Convert.ToInt32(hfRelasePeriod.Value)>= 202104))
                    {
                        if (dtStart.Day > 15)
                        {
                            obj.Progression.NextincrementDate = Convert.ToDateTime(dtStart.Year.ToString() + "-" + dtStart.Month.ToString() + "-16").AddYears(1);
                        }
                        else
                        {
                            obj.Progression.NextincrementDate = Convert.ToDateTime(dtStart.Year.ToString() + "-" + dtStart.Month.ToString() + "-01").AddYears(1);
                        }

                    }
                    else if (dtStart.Month > 2)
                    {
                        obj.Progression.NextincrementDate = Convert.ToDateTime(dtStart.Year.ToString() + "-03-01").AddYears(1);
                    }
                    else
                        obj.Progression.NextincrementDate = Convert.ToDateTime(dtStart.Year.ToString() + "-03-01");
                }

                // These types end with no next increment date, whatever branch set it above.
                if (cType == Employee_Type.SATM.ToString() || cType == Employee_Type.HRIC.ToString() || cType == Employee_Type.HRCA.ToString())
                {
                    obj.Progression.NextincrementDate = new DateTime();
                }
                #endregion
                #region AWS FIELD UPDATES
                obj.Progression.AWS_DATE = new DateTime();
                // For these types the next AWS date follows the hire day. A hire after the 15th
                // counts from the 1st of the hire month plus 12 months, or 6 for HRIC. A hire on
                // or before the 15th counts from the 16th plus 11 months, or 5 for HRIC. A hire on
                // the 10th of month 3 gives the 16th of month 2 next year. Every other type gets
                // the 16th of month 12 of the hire year.
                if (cType == Employee_Type.HRRT.ToString() || cType == Employee_Type.HRNC.ToString() || cType == Employee_Type.HRIC.ToString() ||
                    (cType == Employee_Type.MRRT.ToString() && ddlOccupation.SelectedValue == "M-TITE"))
                {
                    int iDay;
                    int iMonth;
                    int iYear;
                    iDay = dtStart.Day;
                    iMonth = dtStart.Month;
                    iYear = dtStart.Year;
                    if(iDay > 15)
                    {
                        obj.Progression.NEXT_AWS_DATE = Convert.ToDateTime(iYear.ToString() + "-" + iMonth.ToString() + "-01");
                        if (cType == Employee_Type.HRIC.ToString())
                            obj.Progression.NEXT_AWS_DATE = obj.Progression.NEXT_AWS_DATE.AddMonths(6);
                        else
                            obj.Progression.NEXT_AWS_DATE = obj.Progression.NEXT_AWS_DATE.AddMonths(12);
                    }
                    else
                    {
                        obj.Progression.NEXT_AWS_DATE = Convert.ToDateTime(iYear.ToString() + "-" + iMonth.ToString() + "-16");

                        if (cType == Employee_Type.HRIC.ToString())
                            obj.Progression.NEXT_AWS_DATE = obj.Progression.NEXT_AWS_DATE.AddMonths(5);
                        else
                            obj.Progression.NEXT_AWS_DATE = obj.Progression.NEXT_AWS_DATE.AddMonths(11);

                    }
                }
                else
                { 
                    obj.Progression.NEXT_AWS_DATE = Convert.ToDateTime(dtStart.Year.ToString() + "-12-16");
                }

                // Runs after the AWS date is computed, so these types, including HRNC from the
                // group above, end with no next AWS date.
                if (cType == Employee_Type.SATM.ToString() || cType == Employee_Type.HRCA.ToString() || cType == Employee_Type.HRNC.ToString() || cType == Employee_Type.HRCO.ToString())
                { 
                    obj.Progression.NEXT_AWS_DATE = new DateTime();
                }
                #endregion
                // For the FJOIN and FSTART progression codes, the AWS and increment-review dates
                // are the 1st or 16th of the progression month, chosen by the same day-15 split.
                // The progression date equals the hire date, so a hire on the 20th gives the 16th
                // of that month.
                if (ddlProgressionCode.SelectedValue == "FJOIN" || ddlProgressionCode.SelectedValue == "FSTART")
                {
                    DateTime dtDayNow = obj.Progression.NEXT_AWS_DATE;
                    int iAwsday = dtDayNow.Day;
                    if (dtStart.Day > 15)
                        iAwsday = 16;
                    else
                        iAwsday = 1;
                    obj.Progression.AWS_DATE = Convert.ToDateTime(obj.Progression.ProgressionDate.Year.ToString() + "-" + obj.Progression.ProgressionDate.Month.ToString() + "-" + iAwsday);
                    obj.Progression.IncrementReviewDate = Convert.ToDateTime(obj.Progression.ProgressionDate.Year.ToString() + "-" + obj.Progression.ProgressionDate.Month.ToString() + "-" + iAwsday);
                }
                // Once the release period reaches the later threshold, HRGE and MRGE lose both AWS
                // dates, and so does MRRT outside work group ML. This overrides every AWS date set
                // above.
                if (hfRelasePeriod.Value != string.Empty && Convert.ToInt32(hfRelasePeriod.Value) >= 202104 && 
                    (cType == Employee_Type.HRGE.ToString() || cType == Employee_Type.MRGE.ToString()))
                {
                    obj.Progression.AWS_DATE = new DateTime();
                    obj.Progression.NEXT_AWS_DATE = new DateTime();
                }
                if (hfRelasePeriod.Value != string.Empty && Convert.ToInt32(hfRelasePeriod.Value) >= 202104 && 
                    cType == Employee_Type.MRRT.ToString() && obj.Progression.WorkGroup != "ML")
                {
                    obj.Progression.AWS_DATE = new DateTime();
                    obj.Progression.NEXT_AWS_DATE = new DateTime();
                }

            }
            // Rebuilds the bank list so that index 0 is CHEQ and index 1 is CASH, both with branch
            // "000" and no account. Without a selected bank, the cheque row takes 100% and the
            // default flag. With one, a third row at index 2 takes them, and that index relies on
            // the two rows being added first.
            obj.Bank.Clear();
            BO.Bank objBank = new BO.Bank(obj);

            /* Set default value for bank to cheque and cash at the beginning */
            for (int i = 0; i < 2; i++)
            {
                objBank = new BO.Bank(obj);
                objBank.Multi_Curr_Flag = "F";
                objBank.CurrencyCode.Value = "SGD";
                objBank.Bank_Ac_No = "";
                objBank.Employee.No = obj.No;
                objBank.Is_Delete = "0";
                objBank.Amount = 0;
                if (i == 0)
                {
                    objBank.ID = "CHEQ";
                    objBank.Percent_ = 0;
                    objBank.Bank_Branch = "000";
                    objBank.Bank_Ac_No = "";
                }
                if (i == 1)
                {
                    objBank.ID = "CASH";
                    objBank.Percent_ = 0;
                    objBank.Bank_Branch = "000";
                    objBank.Bank_Ac_No = "";
                }

                if (i == 0 && ddlBankID.SelectedValue == string.Empty)
                {
                    objBank.Percent_ = 100;
                    objBank.Is_Default = "T";
                }

                obj.Bank.Add(objBank);

                if (i == 0 && ddlBankID.SelectedValue == string.Empty)
                {
                    obj.Bank[0].ID = objBank.ID;
                    obj.Bank[0].Bank_Branch = "000";
                    obj.Bank[0].Bank_Ac_No = "";
                }
            }
            /* If Bank Name Selected then will add one more row*/
            if (ddlBankID.SelectedValue != string.Empty)
            {
                objBank = new BO.Bank(obj);
                objBank.Multi_Curr_Flag = "F";
                objBank.CurrencyCode.Value = "SGD";
                objBank.Bank_Ac_No = txtBankAccountNumber.Text;
                objBank.Employee.No = obj.No;
                objBank.Is_Delete = "0";
                objBank.Amount = 0;
                objBank.ID = ddlBankID.SelectedValue;
                // POSB is stored under the same fixed bank ID that the bank-account web method
                // uses.
                if (objBank.ID == "POSB") objBank.ID = "7171";  
                objBank.Percent_ = 100;
                objBank.Bank_Branch = txtBankBrach.Text;

                objBank.Is_Default = "T";

                obj.Bank.Add(objBank);
                obj.Bank[2].Is_Default = "T";
                obj.Bank[2].ID = objBank.ID;
                obj.Bank[2].Bank_Branch = objBank.Bank_Branch;
                obj.Bank[2].Bank_Ac_No = txtBankAccountNumber.Text;
            }

            obj.Address.Address1 = txtAddress1.Text;
            obj.Address.Address2 = txtAddress2.Text;
            obj.Address.Address3 = txtAddress3.Text;
            obj.Address.Postal = txtPostal.Text;
            obj.Address.Country.Name = ddlCountry.SelectedValue;
            obj.Address.PhoneNumber = txtHomePhone.Text;
            obj.Address.MobileNumber = txtMobilePhone.Text;
            obj.Address.Email = txtEmail.Text;
            obj.Address.PersonalEmail = txtPersonalEmail.Text;
            obj.Email = txtEmail.Text;
            obj.Address.Type = '6';
            obj.Address.IS_IRAS_ADDRESS = "T";
            obj.Address.Country.Code = EPayrollSession.Country;

            // The pay group code is assigned again here, with the same selected value copied from
            // the loaded master above.
            obj.PayGroup.Code = ddlPayGroupDropdown.SelectedValue; //new added

            // The levy comes from the hidden field, not from the text box, which LoadDefaultData
            // empties.
            obj.Fund_levy = hfCpfFundLevy.Value;

            obj.Pr_approve_date = txtPrApprovedDate.Text != string.Empty ? Convert.ToDateTime(txtPrApprovedDate.Text) : new DateTime();
            // Fund 1 comes from the default held in hfFund1, while fund 2 follows whatever is
            // selected in ddlFund2.
            obj.Refund_code1 = hfFund1.Value;
            obj.Refund_code2 = ddlFund2.SelectedValue;
            obj.Wptype = ddlWPEPHolder.SelectedValue;
            obj.Emp_pass_ac_no = txtWPEPNumber.Text;

            obj.Ntl_date = txtWpApplicationDate.Text.Trim() != string.Empty ? Convert.ToDateTime(txtWpApplicationDate.Text) : new DateTime();
            obj.Emp_pass_issue_date = txtWpIssueDate.Text.Trim() != string.Empty ? Convert.ToDateTime(txtWpIssueDate.Text) : new DateTime();
            obj.Emp_pass_expiry = txtWpExpireyDate.Text.Trim() != string.Empty ? Convert.ToDateTime(txtWpExpireyDate.Text) : new DateTime();
            // The validity must parse as a 16-bit integer. Blank gives 0.
            obj.Workpermit_duration = txtWpValidity.Text.Trim() != "" ? Convert.ToInt16(txtWpValidity.Text) : 0;

            obj.EmpMisc.CODE1 = ddlCode1.SelectedValue;
            obj.EmpMisc.CODE2 = ddlCode2.SelectedValue;
            obj.EmpMisc.CODE3 = ddlCode3.SelectedValue;
            obj.EmpMisc.CODE4 = ddlCode4.SelectedValue;
            obj.EmpMisc.CODE5 = ddlCode5.SelectedValue;
            obj.EmpMisc.Employee.No = obj.No;

            // Called after the hire date and free-field codes are set, because the confirmation
            // dates need txtHiredDate. The Employment fields set next overwrite its
            // Employment.Ic_check_no with "M".
            GetDefaultValue(obj, accesstoken);

            obj.Employment.Employee.No = obj.No;
            obj.Employment.Isdelete = "0";
            obj.Employment.Restraint = "N";
            obj.Employment.Employment_status = "AC";
            obj.Employment.Effective_Date = obj.Hireddate;
            obj.Employment.Nss_status = "N";
            obj.Employment.Ic_check_no = "M";

            // Only these two countries set an employment currency. Any other country leaves
            // FcurrCode at its default.
            if (EPayrollSession.Country == "INDONESIA")
                obj.Employment.FcurrCode.Value = "IDR";
            if (EPayrollSession.Country == "SINGAPORE")
                obj.Employment.FcurrCode.Value = "SGD";
            obj.Employment.Demerit_indicator = "N";
            obj.Employment.LastUpdateDate = System.DateTime.Now;
            obj.Employment.Tenure_serv = "NONE";
            obj.EmpMisc.IsIr21 = "0";
            obj.EmpMisc.DemeritIndicator = "N";
            obj.EmpMisc.No_sdf = "F";
            obj.EmpMisc.LastUpdateDate = System.DateTime.Now;
            obj.EncryptEpayslip = EPayrollSession.EncryptEPayslip;
            obj.PwdEncrypt = LoginSession.RijndaelPwdEncrypt;;
            // Only ICs starting with S or T get a fund account number. GetFundAccNumber then needs
            // at least nine characters.
            if (  obj.Nric.Length > 0)
            {
                if ( obj.Nric.Substring(0, 1) == "S" || obj.Nric.Substring(0, 1) == "T")
                {
                    obj.Fund_ac_no = GetFundAccNumber(obj.Nric);
                }
            }

            // In manual-number mode the typed number is used and copied into Progression and
            // Employment. Otherwise SkipAutoGenerateEmpNo is false, and btnFinish_Click shows the
            // number returned by the service.
            if (ConfigurationManager.AppSettings["DoNotAutoGenerateEmpNo"] == "1")
            {
                obj.SkipAutoGenerateEmpNo = true;
                obj.No = txtEmployeeID.Text;
                obj.Progression.Employee.No = obj.No;
                obj.Employment.Employee.No = obj.No;
            }
            else
                obj.SkipAutoGenerateEmpNo = false;
            return obj;
        }
        /// <summary>
        /// Returns true when no photo was chosen. Otherwise it requires a .jpg, .jpeg or .bmp
        /// extension in any case, a name of at most 255 characters, and a name matching the pattern
        /// below. The file must also be no larger than 1,000,000 bytes. Each failure shows its own
        /// message and returns false.
        /// </summary>
        private bool bValidateFileType()
        {
            string fileName = Path.GetFileName(emsPhotoUpload.FileName);
            string fileExt = Path.GetExtension(emsPhotoUpload.FileName);
            if (Path.GetFileName(this.emsPhotoUpload.FileName).Trim() == string.Empty) return true;
            double iMBBuffer = 1000000;// 1mb
            if (fileExt.Trim().ToLower() != ".jpg" && fileExt.Trim().ToLower() != ".jpeg" && fileExt.Trim().ToLower() != ".bmp")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "You can only upload JPEG,JPG,BMP file!", false);
                return false;
            }

            if (fileName.Length > 255)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Image name with extension is too long.", false);
                return false;
            }

            // Allows letters, digits, '?', space, comma, underscore and hyphen before a single
            // dot, then an extension of 1 to 10 of the same characters. "my photo_1.jpg" passes,
            // and "a.b.jpg" fails because of the second dot.
            Regex regexName = new Regex(@"^([a-zA-Z0-9? ,_-]+)\.(?!\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\.)$");

            if (!regexName.IsMatch(fileName))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid image name.<br>Only accept Alpha-Numeric characters,Dash,Underscore and only 1 dot.", false);
                return false;
            }

            int imagebytes = this.emsPhotoUpload.PostedFile.ContentLength;

            if (imagebytes > iMBBuffer)
            {
                // The size in the message uses integer division, so a 1,500,000-byte file is
                // reported as "1Mb".
                MsgBoxPayroll(this.Page,MessageIcon.Error,"Image size is too large. Please select logo size not exceed 1Mb.<br>['" + fileName + "'] files size: " + (imagebytes / 1000000).ToString() + "Mb",false);
                return false;
            }

            return true;
        }
        #endregion

        #region btnFinish_Click
        /// <summary>
        /// Saves the new employee. It validates the photo, builds the Employee with GetFormData,
        /// inserts it through the employee service and reports the employee number. Any exception
        /// on the way, including a parse failure in GetFormData, is shown as an error message. In
        /// manual-number mode the number shown is the typed one, not the service's return value.
        /// </summary>
        protected void btnFinish_Click(object sender, EventArgs e)
        {
            try
            {
                if (!bValidateFileType()) return;
                AccessToken accesstoken = GetAccessToken();
                EmployeeBALClient client = new EmployeeBALClient();
                client.Open();
                Employee obj = GetFormData(accesstoken);
                string empno = client.InsertEmployeeFromSinglePage(obj, accesstoken);
                client.Close();
                if (ConfigurationManager.AppSettings["DoNotAutoGenerateEmpNo"] == "1")
                {
                    empno = txtEmployeeID.Text;
                }
                if (EPayrollSession.Customize_Company == "LORREVEX")
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Save Successfully<br>Auto Generated Employee No: " + empno, 400, true);
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Save Successfully", 400, true);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
            }
        }
        #endregion

        #region btnActive_Click
        protected void btnActive_Click(object sender, EventArgs e)
        {
            // Sends the URL-encoded IC to the activation page as the isResignEmp query value.
            Response.Redirect("../LORREVEX/N_ActivateCareerOnly.aspx?isResignEmp=" + HttpContext.Current.Server.UrlEncode(txtIc.Text));
        }
        #endregion

        #region btnReloadPage_Click
        protected void btnReloadPage_Click(object sender, EventArgs e)
        {
            // Redirecting to the page's own URL starts a fresh GET request, so Page_Load runs its
            // first-load branch again and every field returns to its initial state.
            Response.Redirect(Request.Url.ToString());
        }
        #endregion


    }
}
