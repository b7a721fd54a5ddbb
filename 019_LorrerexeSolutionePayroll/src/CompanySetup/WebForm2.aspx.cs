/*
 * Maintains company records on one web form. The first load fills the designation, profile and
 * country lists, then fills the company list filtered by the chosen country and profile, and shows
 * one company through GetOneCompany. On later postbacks Page_Load runs first and recomputes the
 * employee-number mode in AutoGenerateNumber, then the button or list handler runs, then
 * Page_PreRender, whose UserAccess pass sets button visibility last. btnNew_Click puts the form in
 * add mode by storing "AddNew" in btnNew.CommandArgument, which tells btnSave_Click whether to
 * insert or update and tells btnCancel_Click what to undo. The selected company code and country
 * are kept in Session so they survive page visits, and every service call carries an access token
 * from GetAccessToken.
 */
namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.WebUtil;
    using System.Drawing;
    using System.Drawing.Imaging;
    using Lorrerex.DataUtil;

    public partial class WebForm2 : EPayrollBasePage
    {
        /// <summary>
        /// Scratch table shared by the load and bind methods; each load replaces it, so its
        /// contents only mean something right after the call that filled it.
        /// </summary>
        private DataTable dt;
        /// <summary>
        /// Service clients are created afresh inside each method that uses them, not once per page.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient codeBAL;
        private Lorrerex.eSolution.ePayroll.CountryService.CountryBALClient countryBAL;
        private Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyBAL;
        private Lorrerex.eSolution.ePayroll.PayPara1Service.PayPara1BALClient paypara1BAL;
        public string OpenDialog = "0";
        /// <summary>
        /// Employee-number mode read from setup in every Page_Load: "1" or "2" make the
        /// prefix/sequence fields active, and any other value ends up as an empty string. A new
        /// page object serves each request, so handlers see the value Page_Load has just computed.
        /// </summary>
        private string AutoGenerateNumber = "";

        protected void Page_Load(object sender, EventArgs e)
        {

            // Marks this page's entry in the master page navigation as active; the cast assumes
            // the master holds an anchor with this id.
            HtmlAnchor node_wt = (HtmlAnchor)Master.FindControl("node_5001020_500010");
            node_wt.Attributes.Add("class", "nav-link active");
            
            // Without both session tokens the user is sent to the timeout page; Response.Redirect
            // ends the response, so nothing below runs.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");

            // Limit in bytes exposed to the page through a hidden field; the server-side check in
            // bValidateFileType uses its own 100000-byte constant.
            hfFileSize.Value = "100000"; //100KB

            Company company = new Company();
            Country country = new Country();
            Lorrerex.eSolution.ePayroll.Core.BaseAdapter ba = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            AutoGenerateNumber = ba.LoadSetupParam("autogenerate_number", "ePayroll");
            // An empty mode hides the prefix table. Mode "1" fixes the prefix and leaves only the
            // sequence editable, and mode "2" allows both. Any other value is treated like empty:
            // a setting of "3" hides the table and resets AutoGenerateNumber to "", so later
            // checks against "1" and "2" fail.
            if (AutoGenerateNumber.Trim() == string.Empty)
            {
                tblPrefix.Visible = false;
                AutoGenerateNumber = "";
            }
            else
            {
                // These lengths of 7 and 5 apply whenever the prefix table stays visible.
                txtEmpNoPrefix.MaxLength = 7;
                txtEmpNoSequence.MaxLength = 5;
                if (AutoGenerateNumber.Trim() == "1")
                    txtEmpNoPrefix.Enabled = false;
                if (AutoGenerateNumber.Trim() != "1" && AutoGenerateNumber.Trim() != "2")
                {
                    tblPrefix.Visible = false;
                    AutoGenerateNumber = "";
                }
            }
            // Company codes are capped at 8 characters only when the session country is MALAYSIA.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                txtCompanyCode.MaxLength = 8;
            }

            // First visit only; later postbacks keep list contents and selections from view state.
            if (!IsPostBack)
            {
                // Countries must be bound and selected before CompanyDataBind runs, because
                // LoadCompany filters by the values of ddlCountry and ddlProfileCode.
                this.DropDownDataBinding();
                if (ddlCountry.Items.Count > 0)
                {
                    // The country falls back from the one remembered in Session, to the session
                    // country, to SINGAPORE. The chosen name must be among the list values, since
                    // assigning a missing SelectedValue to a filled list throws.
                    if (Session["country_selected"] != null)
                    {
                        country.Name = Session["country_selected"].ToString().Trim();
                    }
                    else
                    {
                        if (EPayrollSession.Country != string.Empty)
                        {
                            country.Name = EPayrollSession.Country;
                        }
                        else
                        {
                            country.Name = "SINGAPORE";
                        }
                    }
                    ddlCountry.SelectedValue = country.Name;
                }
                this.CompanyDataBind();
                // With no remembered company, the session company code is chosen if the list has
                // it, otherwise the ALL entry, otherwise the blank item at index 0.
                if (Session["companyselected"] == null || Session["companyselected"].ToString() == "")
                {
                    if (EPayrollSession.sCompanyCode != string.Empty)
                        ddlCompanyCode.SelectedValue = (ddlCompanyCode.Items.FindByValue(EPayrollSession.sCompanyCode) != null ? EPayrollSession.sCompanyCode : "");
                    else
                        ddlCompanyCode.SelectedValue = (ddlCompanyCode.Items.FindByValue("ALL") != null ? "ALL" : "");
                }
                else
                {
                    // A remembered company is assigned directly, so it has to be present in the
                    // freshly bound list.
                    ddlCompanyCode.SelectedValue = Session["companyselected"].ToString().Trim();
                }
                company.Code = ddlCompanyCode.SelectedValue;

                // Existing companies are picked from the dropdown; the code text box is shown only
                // in add mode.
                ToggleCompanyCode(false);
                // When no company was remembered, the current selection becomes the remembered one
                // for later visits.
                if (Session["companyselected"] != null)
                {
                    company.Code = Session["companyselected"].ToString().Trim();
                    if (ddlCompanyCode.Items.FindByValue(company.Code) != null)
                        ddlCompanyCode.SelectedValue = company.Code;
                }
                else
                {
                    company.Code = ddlCompanyCode.SelectedValue;
                    Session["companyselected"] = company.Code;
                }

                // Whatever the branches above chose, the company shown is the one now selected in
                // the list.
                company.Code = ddlCompanyCode.SelectedValue;
                this.GetOneCompany(company);
            }

            // Reset on every request before the user check below, which hides the statutory button
            // again for any user id other than support, compared trimmed and case-insensitively.
            btnEditStatutoryCode.Visible = true;
            // Message labels are cleared on each request so that text from an earlier postback is
            // not shown again.
            lblCompanySetupMesage.Text = string.Empty;
            lblErrorMsg.Text = string.Empty;

            this.JqueryConfirmDialog(85);
            this.LoadValidationDialog(430, false);

            // The statutory dialog URL carries the currently selected country, URL-encoded.
            // Handlers that may change the country rebuild this dialog at their end.
            string url = "../CompanySetup/StatutorySetup.aspx?country=" + HttpContext.Current.Server.UrlEncode(ddlCountry.SelectedValue);
            this.JQueryDialogAppendIFrame(btnEditStatutoryCode.ID, "Statutory Setup", 650, 350, true, false, true,
                    JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, url);
            if (EPayrollSession.sUserId.ToLower().Trim() != "support")
            {
                btnEditStatutoryCode.Visible = false;
            }
        }

        /// <summary>
        /// Runs after the click handlers, so the access rules in UserAccess override any button
        /// visibility those handlers set.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            this.UserAccess();
        }

        /// <summary>
        /// Toggles the buttons that start a new record or remove the current one; add mode turns
        /// them off.
        /// </summary>
        private void btnEnableDisable(Boolean enable)
        {
            btnNew.Enabled = enable;
            btnDelete.Enabled = enable;
        }

        /// <summary>
        /// Toggles the buttons that act on a loaded or pending record; it is called with false when
        /// no company remains.
        /// </summary>
        private void btnEnableDisableNoData(Boolean enable)
        {
            btnSave.Enabled = enable;
            btnCancel.Enabled = enable;
            btnDelete.Enabled = enable;
        }

        #region "DataBinding"
        /// <summary>
        /// Fills the three lookup lists. CompanyDataBind is kept separate because it depends on the
        /// country and profile chosen from these lists.
        /// </summary>
        private void DropDownDataBinding()
        {
            this.DesignationDataBind();
            this.ProfileDataBind();
            this.CountryDataBind();
        }

        /// <summary>
        /// Returns the profile list from the pay-parameter service using the caller's access token;
        /// exceptions are rethrown to the caller.
        /// </summary>
        private List<Profile> LoadProfile()
        {
            paypara1BAL = new Lorrerex.eSolution.ePayroll.PayPara1Service.PayPara1BALClient();
            List<Profile> profiles;
            try
            {
                AccessToken accessToken = this.GetAccessToken();
                profiles = paypara1BAL.LoadProfile(accessToken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                codeBAL = null;
            }
            return profiles;
        }

        /// <summary>
        /// Returns the first table of the designation data set; a service failure propagates to the
        /// caller.
        /// </summary>
        private DataTable LoadDesignation()
        {
            codeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            dt = new DataTable();
            try
            {
                AccessToken accessToken = this.GetAccessToken();
                dt = codeBAL.LoadDesignation(accessToken).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                codeBAL = null;
            }
            return dt;
        }

        /// <summary>
        /// Asks the company service for the companies that match the selected country and profile
        /// code, passed together as a Profile object.
        /// </summary>
        private DataSet LoadCompany()
        {
            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            DataSet dsCompany = new DataSet();
            try
            {
                Profile profile = new Profile();
                profile.Country.Name = ddlCountry.SelectedValue;
                profile.Code = ddlProfileCode.SelectedValue;
                AccessToken accessToken = this.GetAccessToken();

                dsCompany = companyBAL.dsLoadCode(profile, accessToken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                codeBAL = null;
            }
            return dsCompany;
        }


        /// <summary>
        /// Returns the first table of country codes and names; failures propagate to the caller.
        /// </summary>
        private DataTable LoadCountry()
        {
            countryBAL = new Lorrerex.eSolution.ePayroll.CountryService.CountryBALClient();
            dt = new DataTable();
            try
            {
                AccessToken accessToken = this.GetAccessToken();
                dt = countryBAL.LoadCodeandName(accessToken).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                codeBAL = null;
            }
            return dt;
        }

        /// <summary>
        /// Binds designations sorted by their Desc column and inserts a blank first item so that an
        /// empty designation can be chosen.
        /// </summary>
        private void DesignationDataBind()
        {
            this.dt = this.LoadDesignation();
            DataView dv = new DataView(this.dt);
            dv.Sort = "Desc ASC";
            ddlDesignation.DataSource = dv;
            ddlDesignation.DataBind();

            ddlDesignation.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Rebuilds the company list from scratch; clearing it first means an empty load leaves
        /// only the blank item.
        /// </summary>
        private void CompanyDataBind()
        {
            ddlCompanyCode.DataSource = null;
            ddlCompanyCode.DataBind();
            DataSet dsCompany = this.LoadCompany();

            dt = new DataTable();
            // An empty result skips binding, leaving the list with just the blank entry inserted
            // below.
            if (dsCompany != null && dsCompany.Tables[0].Rows.Count > 0)
            {
                dt = dsCompany.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    // Renames the first column to CODE and adds a computed DESC_CODE column of the
                    // form name [code], taken from the second and first columns. For the name
                    // Alpha Trading and the code AT01 the text is "Alpha Trading [AT01]".
                    dt.Columns[0].ColumnName = "CODE";
                    DataColumn dc = dt.Columns.Add("DESC_CODE");
                    dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                    // Binding a DataTable uses its DefaultView, so the list comes out ordered by
                    // name.
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                    ddlCompanyCode.DataSource = dt;
                    ddlCompanyCode.DataBind();
                }
            }
            // The blank item always sits at index 0, which is why btnDelete_Click treats Items[1]
            // as the first real company.
            ddlCompanyCode.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Binds countries ordered by CountryCode. No blank item is added, so a country is always
        /// selected when the list is not empty.
        /// </summary>
        private void CountryDataBind()
        {
            this.dt = this.LoadCountry();
            DataView dv = new DataView(this.dt);
            dv.Sort = "CountryCode ASC";
            ddlCountry.DataSource = dv;
            ddlCountry.DataBind();
        }

        private void ProfileDataBind()
        {
            List<Profile> profiles = this.LoadProfile();
            ddlProfileCode.DataSource = profiles;
            ddlProfileCode.DataBind();
        }
        #endregion

        /// <summary>
        /// Shows either the code text box (true, for typing a new code) or the code dropdown
        /// (false), never both.
        /// </summary>
        private void ToggleCompanyCode(bool visible)
        {
            txtCompanyCode.Visible = visible;
            ddlCompanyCode.Visible = !visible;
        }

        /// <summary>
        /// Empties every entry field before another company is loaded or a new one is started;
        /// setting the designation to NONE needs that item to be in the list.
        /// </summary>
        private void Clear()
        {
            txtCompanyCode.Text = string.Empty;
            txtCompRegistration.Text = string.Empty;
            txtCompanyName.Text = string.Empty;
            txtAddress1.Text = string.Empty;
            txtAddress2.Text = string.Empty;
            txtAddress3.Text = string.Empty;
            txtPostalCode.Text = string.Empty;
            txtNric.Text = string.Empty;
            txtComSetupTelNo.Text = string.Empty;
            txtCompSetupTexExt.Text = string.Empty;
            txtComSetupFaxNo.Text = string.Empty;
            txtComSetupEmail.Text = string.Empty;
            txtHomePageUrl.Text = string.Empty;
            txtDescription.Text = string.Empty;
            txtContactName.Text = string.Empty;
            txtEmail.Text = string.Empty;
            ddlDesignation.SelectedValue = "NONE";
            txtTelNo.Text = string.Empty;
            txtFaxNo.Text = string.Empty;
            txtEmpNoPrefix.Text = string.Empty;
            txtEmpNoSequence.Text = string.Empty;
        }

        /// <summary>
        /// Remembers the newly picked code in Session and reloads the form from the service. The
        /// form is cleared first, so if the load fails, no field keeps the previous company's
        /// values.
        /// </summary>
        protected void ddlCompanyCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Clear();
            Company company = new Company();
            company.Code = ddlCompanyCode.SelectedValue.Trim();
            txtCompanyCode.Text = company.Code;
            Session["companyselected"] = company.Code;
            this.GetOneCompany(company);

            // Rebuilt because GetOneCompany may switch ddlCountry to the loaded company's country.
            string url = "../CompanySetup/StatutorySetup.aspx?country=" + HttpContext.Current.Server.UrlEncode(ddlCountry.SelectedValue);
            this.JQueryDialogAppendIFrame(btnEditStatutoryCode.ID, "Statutory Setup", 650, 350, true, false, true,
                    JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, url);
        }

        /// <summary>
        /// Checks the uploaded logo in a fixed order: extension, file header, name length, name
        /// pattern, then size. It returns false at the first failure, after showing an error
        /// message.
        /// </summary>
        private bool bValidateFileType()
        {
            string FileName;
            FileName = uploaderCompanyLogo.FileName;

            string ExtName;
            ExtName = System.IO.Path.GetExtension(uploaderCompanyLogo.FileName);
            double FileSize;
            FileSize = 100000; //Length is in bytes = 100kb;

            // Only .jpg, .jpeg and .bmp pass, compared trimmed and case-insensitively; the header
            // check then has to agree with that extension.
            if (ExtName.Trim().ToLower() != ".jpg" && ExtName.Trim().ToLower() != ".jpeg" && ExtName.Trim().ToLower() != ".bmp")
            {
                this.MsgBoxPayroll(Page, MessageIcon.Error, "You can only upload JPEG,JPG,BMP file!", false, null);
                return false;
            }
            else
            {
                if (!ValidateUploadedFileHeader(uploaderCompanyLogo, ExtName))
                {
                    this.MsgBoxPayroll(Page, MessageIcon.Error, "You can only upload JPEG,JPG,BMP file!", false, null);
                    return false;
                }
            }
            // Names longer than 255 characters, extension included, are rejected.
            if (FileName.Length > 255)
            {
                this.MsgBoxPayroll(Page, MessageIcon.Error, "Logo name with extension is too long.", false, null);
                return false;
            }
            // Accepts a base name of letters, digits, ?, space, comma, underscore and hyphen, then
            // exactly one dot, then an extension of 1 to 10 such characters. "logo_1.jpg" passes,
            // while "my.logo.jpg" fails because neither part may contain a dot.
            Regex objRegex = new Regex(("^([a-zA-Z0-9? ,_-]+)\\.(?!\\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\\.)$"));
            if (!objRegex.IsMatch(FileName))
            {
                this.MsgBoxPayroll(Page, MessageIcon.Error, "Invalid logo name.<br>Only accept Alpha-Numeric characters,Dash,Underscore and only 1 dot.", false, null);
                return false;
            }


            // Size comes from the posted content length in bytes. The message shows whole
            // kilobytes by integer division, so 150000 bytes reads as 146kb.
            int imageSize = uploaderCompanyLogo.PostedFile.ContentLength;
            if (imageSize > FileSize)
            {
                this.MsgBoxPayroll(Page, MessageIcon.Error, "Logo size is too large. Please select logo size not exceed 100kb." + "<br>['" + FileName + "'] files size: " + (imageSize / 1024) + "kb", false, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Switches the form to add mode. It needs a DEFAULT profile in the list: assigning a
        /// missing value throws, and the handler then stops with an error label.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            try
            {
                ddlProfileCode.SelectedValue = "DEFAULT";
            }
            catch
            {
                lblErrorMsg.Text = "DEFAULT GLOBAL SETUP NOT FOUND.";
                return;
            }

            // Repeats Page_Load's rules for the employee-number fields: mode 1 leaves only the
            // sequence editable, mode 2 both, and an empty mode changes nothing.
            if (AutoGenerateNumber != "")
            {
                if (AutoGenerateNumber == "1")
                {
                    txtEmpNoPrefix.Enabled = false;
                    txtEmpNoSequence.Enabled = true;
                }
                else if (AutoGenerateNumber == "2")
                {
                    txtEmpNoPrefix.Enabled = true;
                    txtEmpNoSequence.Enabled = true;
                }
                else
                {
                    txtEmpNoPrefix.Enabled = false;
                    txtEmpNoSequence.Enabled = false;
                }
            }

            // Save, Cancel and Delete are switched on, then New and Delete off, so after both
            // calls Delete ends up disabled.
            btnEnableDisableNoData(true);
            btnEnableDisable(false);
            this.ToggleCompanyCode(true);
            btnEditStatutoryCode.Visible = false;
            // CommandArgument is kept in view state, so this flag survives to the Save or Cancel
            // postback and is what marks the form as adding.
            btnNew.CommandArgument = "AddNew";
            this.Clear();
            // A new company starts with the default logo until one is saved.
            imgCompanyLogo.ImageUrl = "../../Image/Enterprise/companyDefaultLogo.jpg";
            // Puts keyboard focus in the new code box through the master page's script manager.
            ScriptManager sm2 = (ScriptManager)Master.FindControl("ScriptManager1");
            sm2.SetFocus(txtCompanyCode.ClientID);

            string url = "../CompanySetup/StatutorySetup.aspx?country=" + HttpContext.Current.Server.UrlEncode(ddlCountry.SelectedValue);
            this.JQueryDialogAppendIFrame(btnEditStatutoryCode.ID, "Statutory Setup", 650, 350, true, false, true,
                    JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, url);
        }

        /// <summary>
        /// Loads one company into the form. The code is written to Session even when the list lacks
        /// it, and any failure is shown as an info message instead of being thrown.
        /// </summary>
        private void GetOneCompany(Company company)
        {
            AccessToken accessToken = this.GetAccessToken();
            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            try
            {
                if (ddlCompanyCode.Items.FindByValue(company.Code) != null)
                {
                    ddlCompanyCode.SelectedValue = company.Code;
                    txtCompanyCode.Text = company.Code;
                }
                Session["companyselected"] = company.Code;

                // Employee-number fields stay locked for the ALL and NONE entries; for other codes
                // the mode decides, as in btnNew_Click.
                if (AutoGenerateNumber != "")
                {
                    if (company.Code.ToUpper().Trim() == "ALL" || company.Code.ToUpper().Trim() == "NONE")
                    {
                        txtEmpNoPrefix.Enabled = false;
                        txtEmpNoSequence.Enabled = false;
                    }
                    else
                    {
                        if (AutoGenerateNumber == "1")
                        {
                            txtEmpNoPrefix.Enabled = false;
                            txtEmpNoSequence.Enabled = true;
                        }
                        else if (AutoGenerateNumber == "2")
                        {
                            txtEmpNoPrefix.Enabled = true;
                            txtEmpNoSequence.Enabled = true;
                        }
                        else
                        {
                            txtEmpNoPrefix.Enabled = false;
                            txtEmpNoSequence.Enabled = false;
                        }
                    }
                }
                // The mode is set on the object before the by-ref load, so the service receives
                // it; the load then fills the same object, which the lines below copy into the
                // controls.
                company.AutoGenerateEmpNoParam = AutoGenerateNumber;
                companyBAL.LoadSingleCompanyandAddress(ref company, accessToken);

                txtEmpNoPrefix.Text = company.EmpNoPrefix;
                txtEmpNoSequence.Text = company.EmpNoSequence;
                txtCompanyCode.Text = company.Code;
                txtCompRegistration.Text = company.RegistrationNumber;
                txtCompanyName.Text = company.Name;
                txtAddress1.Text = company.Address.Address1;
                txtAddress2.Text = company.Address.Address2;
                txtAddress3.Text = company.Address.Address3;
                txtPostalCode.Text = company.Address.Postal;
                // Once a company is loaded the country list is locked, and the loaded country is
                // selected and remembered in Session only when the list contains it.
                ddlCountry.Enabled = false;
                if (ddlCountry.Items.FindByValue(company.Address.Country.Name) != null)
                {
                    ddlCountry.SelectedValue = company.Address.Country.Name;
                    Session["country_selected"] = company.Address.Country.Name;
                }
                txtComSetupTelNo.Text = company.Address.OfficePhone;
                txtCompSetupTexExt.Text = company.Address.OfficeExt;
                txtComSetupFaxNo.Text = company.Address.OfficeFax;
                txtComSetupEmail.Text = company.Address.OfficeMail;
                txtHomePageUrl.Text = company.WebsiteAddress;
                txtDescription.Text = company.Description;
                txtContactName.Text = company.Address.EmergencyContact;
                txtNric.Text = company.Address.PagerNumber;
                txtEmail.Text = company.Address.Email;
                // Designation and profile are selected only when the list contains the stored
                // value; otherwise the earlier selection stays.
                if (ddlDesignation.Items.FindByValue(company.Address.Designation) != null)
                {
                    ddlDesignation.SelectedValue = company.Address.Designation;
                }
                txtTelNo.Text = company.Address.PhoneNumber;
                txtFaxNo.Text = company.Address.FaxNumber;
                if (ddlProfileCode.Items.FindByValue(company.CompanyCountry.Profile.Code) != null)
                {
                    ddlProfileCode.SelectedValue = company.CompanyCountry.Profile.Code;
                }

                // Called last, so the preview reflects the Photograph the service returned.
                this.loadcompanylogo(company);
            }
            catch (Exception ex)
            {
                this.MsgBoxPayroll(Page, MessageIcon.Info, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Picks the logo source. A non-empty Photograph points the image at the CompanyLogo
        /// handler with the company code, while null or zero-length bytes fall back to the default
        /// picture; the bytes themselves are not written to the page.
        /// </summary>
        protected void loadcompanylogo(Company company)
        {
            if (company.Photograph != null)
            {
                byte[] byteImage = company.Photograph;
                if (byteImage != null && byteImage.Length > 0)
                {
                    imgCompanyLogo.ImageUrl = "../Handler/CompanyLogo.ashx?compCode=" + company.Code;
                }
                else
                {
                    imgCompanyLogo.ImageUrl = "../../Image/Enterprise/companyDefaultLogo.jpg";
                }
            }
            else
            {
                imgCompanyLogo.ImageUrl = "../../Image/Enterprise/companyDefaultLogo.jpg";
            }
        }

        /// <summary>
        /// Saves the form, as an insert in add mode or an update otherwise. It first checks the
        /// upload name, the employee-number fields and, for inserts, whether the code already
        /// exists.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try {
                string FileName;
                FileName = uploaderCompanyLogo.FileName;

                // Rejects upload names containing <, >, & or a double quote before any service
                // call is made.
                if (Regex.IsMatch(FileName, @"[<>&""]"))
                {
                    this.MsgBoxPayroll(Page, MessageIcon.Error, "File Name contain one or more illegal characters.", false, null);
                    return;
                }
            }
            catch (HttpRequestValidationException)
            {
                // Reading a name that request validation flags raises
                // HttpRequestValidationException, and that name gets the same rejection.
                this.MsgBoxPayroll(Page, MessageIcon.Error, "File Name contain illegal characters.", false, null);
                return;
            }

            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Company company = new Company();
            company.CompanyCountry.Country.Name = ddlCountry.SelectedValue.Trim();

            countryBAL = new Lorrerex.eSolution.ePayroll.CountryService.CountryBALClient();
            Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = this.GetAccessToken();
            Cfund fund = new Cfund();
            fund.Period.Year = LoginSession.Year;
            fund.Companycode = txtCompanyCode.Text;
            // Looked up before saving, so that after an insert the handler knows whether to open
            // statutory setup or move on. fund carries the typed code and the login year for the
            // INDONESIA default insert.
            bool isStatutoryCodeExists = countryBAL.ContainStatutoryCode(company.CompanyCountry.Country, accessToken);

            // Mode 1 needs a sequence and mode 2 needs both prefix and sequence. These messages
            // leave add mode and the button states as they are, because the reset at the end sits
            // inside the else branch.
            if (AutoGenerateNumber == "1" && txtEmpNoSequence.Text.Trim() == string.Empty)
            {
                this.MsgBoxPayroll(Page, MessageIcon.Error, "Employee number sequence cannot be blank.", false, null);
            }
            else if (AutoGenerateNumber == "2" && (txtEmpNoSequence.Text.Trim() == string.Empty || txtEmpNoPrefix.Text.Trim() == string.Empty))
            {
                this.MsgBoxPayroll(Page, MessageIcon.Error, "Employee number prefix / sequence cannot be blank.", false, null);
            }
            else
            {
                company.Name = txtCompanyName.Text.Trim();
                // Duplicate codes are checked only when inserting; updates reuse the code already
                // in the text box.
                if (btnNew.CommandArgument == "AddNew")
                {
                    company.Code = txtCompanyCode.Text.Trim();

                    if (companyBAL.CodeExists(company, accessToken))
                    {
                        this.MsgBoxPayroll(Page, MessageIcon.Warning, "Duplicate Company Code.", false, null);
                        return;
                    }
                }
                try
                {
                    // Prefix and sequence are sent only when numbering is on; otherwise those
                    // properties keep their defaults.
                    if (AutoGenerateNumber == "1" || AutoGenerateNumber == "2")
                    {
                        company.AutoGenerateEmpNoParam = AutoGenerateNumber;
                        company.EmpNoPrefix = txtEmpNoPrefix.Text;
                        company.EmpNoSequence = txtEmpNoSequence.Text;
                    }
                    company.Code = txtCompanyCode.Text.Trim();
                    company.RegistrationNumber = txtCompRegistration.Text.Trim();
                    company.WebsiteAddress = txtHomePageUrl.Text.Trim();
                    company.Description = txtDescription.Text.Trim();

                    // A logo is processed only when a file was chosen. A failed validation returns
                    // before any save, having already shown its message.
                    if (uploaderCompanyLogo.PostedFile != null && uploaderCompanyLogo.FileName != string.Empty)
                    {
                        if (bValidateFileType())
                        {
                            HttpPostedFile hpf = uploaderCompanyLogo.PostedFile;
                            // Starts as a zero-filled buffer of the upload's size and is replaced
                            // by the re-encoded bytes when there is content.
                            byte[] image = new byte[hpf.ContentLength];
                            string strExt = System.IO.Path.GetExtension(hpf.FileName);
                            if (hpf.ContentLength > 0)
                            {
                                using (Stream fs = hpf.InputStream)
                                {
                                    // Decodes the upload and redraws it onto a fresh bitmap of the
                                    // same size, so the stored bytes are a newly encoded image
                                    // rather than the file as uploaded.
                                    using (System.Drawing.Image img = System.Drawing.Image.FromStream(fs))
                                    {
                                        using (Bitmap bitmap = new Bitmap(img.Width, img.Height))
                                        {
                                            using (Graphics graphic = Graphics.FromImage(bitmap))
                                            {
                                                //Draw the image into the bitmap with GDI+
                                                graphic.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height));
                                            }

                                            // The output format follows the extension and defaults
                                            // to JPEG.
                                            ImageFormat imgformat = ImageFormat.Jpeg;
                                            if (strExt.Trim().ToLower() == ".jpg" || strExt.Trim().ToLower() == ".jpeg")
                                                imgformat = ImageFormat.Jpeg;
                                            else if (strExt.Trim().ToLower() == ".bmp")
                                                imgformat = ImageFormat.Bmp;
                                            else if (strExt.Trim().ToLower() == ".png")
                                                imgformat = ImageFormat.Png;

                                            using (MemoryStream mms = new MemoryStream())
                                            {
                                                bitmap.Save(mms, imgformat);
                                                image = mms.ToArray();
                                            }
                                        }
                                    }
                                }
                            }
                            // A zero-length upload keeps the empty buffer, which loadcompanylogo
                            // treats as no logo.
                            company.Photograph = image;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        // Without a new upload, a null Photograph is sent.
                        company.Photograph = null;
                    }
                    company.Address.Address1 = txtAddress1.Text.Trim();
                    company.Address.Address2 = txtAddress2.Text.Trim();
                    company.Address.Address3 = txtAddress3.Text.Trim();
                    company.Address.Postal = txtPostalCode.Text.Trim();
                    company.Address.Country.Name = ddlCountry.SelectedValue;
                    company.Address.OfficePhone = txtComSetupTelNo.Text.Trim();
                    company.Address.OfficeExt = txtCompSetupTexExt.Text.Trim();
                    company.Address.OfficeFax = txtComSetupFaxNo.Text.Trim();
                    company.Address.OfficeMail = txtComSetupEmail.Text.Trim();
                    company.Address.PagerNumber = txtNric.Text;
                    company.Address.EmergencyContact = txtContactName.Text.Trim();
                    company.Address.Designation = ddlDesignation.SelectedValue;
                    company.Address.Email = txtEmail.Text.Trim();
                    company.Address.PhoneNumber = txtTelNo.Text.Trim();
                    company.Address.FaxNumber = txtFaxNo.Text.Trim();
                    // Address type C and the back references tie the address and the country
                    // record to this company before it is sent.
                    company.Address.Type = 'C';
                    company.Address.Company = company;
                    company.CompanyCountry.Company = company;
                    company.CompanyCountry.Profile = new Profile();
                    company.CompanyCountry.Profile.Code = ddlProfileCode.SelectedValue;
                    company.CompanyCountry.Country.Name = ddlCountry.SelectedValue;
                    // Period and cycle from the login session are stamped on the address.
                    company.Address.Period = LoginSession.Period;
                    company.Address.Cycle = LoginSession.Cycle;
                }
                catch (Exception ex)
                {
                    this.MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                    return;
                }
                if (btnNew.CommandArgument == "AddNew")
                {
                    try
                    {
                        // Adds twelve unlocked month records for the login year. Period.Value is
                        // built as the year followed by a two-digit month, so i = 3 appends "03".
                        for (int i = 1; i <= 12; i++)
                        {
                            CompanyCountryLock lockEntity = new CompanyCountryLock(company);
                            lockEntity.Country.Name = ddlCountry.SelectedValue;
                            lockEntity.Period.Value = LoginSession.Year + i.ToString().PadLeft(2, '0');
                            lockEntity.Lock = false;
                            company.CompanyCountryLock.Add(lockEntity);
                        }

                        companyBAL.Insert(company, accessToken);
                        // Default statutory data is inserted after the company, and only when the
                        // session country is INDONESIA.
                        if(EPayrollSession.Country == "INDONESIA")
                        {
                            companyBAL.InsertDefaultINDOStatutory(fund, accessToken);
                        }
                        this.loadcompanylogo(company);
                        // Rebinds first so that the new code is in the refreshed list before it is
                        // selected.
                        this.CompanyDataBind();
                        ddlCompanyCode.SelectedValue = txtCompanyCode.Text;
                        this.ToggleCompanyCode(false);
                        Session["companyselected"] = txtCompanyCode.Text;
                        // Without statutory codes for the country, a warning is shown and the
                        // dialog is rebuilt; otherwise a registered script sends the browser to
                        // Company_SatutaryReq.aspx.
                        if (!isStatutoryCodeExists)
                        {
                            this.MsgBoxPayroll(Page, MessageIcon.Warning, "Statutory data not found.", false, null);

                            string url = "../CompanySetup/StatutorySetup.aspx?country=" + HttpContext.Current.Server.UrlEncode(ddlCountry.SelectedValue);
                            this.JQueryDialogAppendIFrame(btnEditStatutoryCode.ID, "Statutory Setup", 650, 350, true, false, true,
                                    JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, url);
                        }
                        else
                        {
                            string js = string.Empty;
                            js += "window.location='Company_SatutaryReq.aspx?param=new_company';";
                            ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "callCompSat", js, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                    }
                }
                else
                {
                    try
                    {
                        // Updates the company; the logo preview is refreshed only when a new file
                        // came with this save.
                        companyBAL.Update(company, accessToken);
                        if (uploaderCompanyLogo.PostedFile != null && uploaderCompanyLogo.FileName != string.Empty)
                        {
                            this.loadcompanylogo(company);
                        }
                        btnNew.CommandArgument = string.Empty;
                        this.MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
                    }
                    catch (Exception ex)
                    {
                        this.MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                    }
                }
                // Runs after both insert and update, whether or not they succeeded: it leaves add
                // mode and turns New and Delete back on.
                btnNew.CommandArgument = string.Empty;
                this.btnEnableDisable(true);
            }
        }

        /// <summary>
        /// Discards edits by reloading the company selected in the list; in add mode it also
        /// restores the New and Delete buttons and the code dropdown.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Company company = new Company();
            if (ddlCompanyCode.Items.Count > 0)
            {
                company.Code = ddlCompanyCode.SelectedValue;
                if (btnNew.CommandArgument == "AddNew")
                {
                    btnEnableDisable(true);
                    this.ToggleCompanyCode(false);
                }
                else
                {
                    btnNew.Enabled = true;
                }

                this.GetOneCompany(company);
            }
            // Add mode is cleared in every case, even when the list is empty.
            btnNew.CommandArgument = "";

            string url = "../CompanySetup/StatutorySetup.aspx?country=" + HttpContext.Current.Server.UrlEncode(ddlCountry.SelectedValue);
            this.JQueryDialogAppendIFrame(btnEditStatutoryCode.ID, "Statutory Setup", 650, 350, true, false, true,
                    JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, url);
        }

        /// <summary>
        /// Deletes the selected company unless it is ALL or NONE, or employees still reference it.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Company company = new Company();
            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = this.GetAccessToken();

            // The code is upper-cased before the checks, so lower-case all and none are protected
            // too.
            company.Code = ddlCompanyCode.SelectedValue.ToUpper().Trim();
            company.Address.Period = LoginSession.Period;
            company.Address.Cycle = LoginSession.Cycle;
            if (company.Code == "ALL")
            {
                this.MsgBoxPayroll(Page, MessageIcon.Warning, "ALL, deletion is denied.", false, null);
            }
            else
            {
                if (company.Code == "NONE")
                {
                    this.MsgBoxPayroll(Page, MessageIcon.Warning, "'NONE,' Company code can not delete.", false, null);
                }
                else
                {
                    bool containsEmployee = companyBAL.ContainsEmployee(company, accessToken);
                    if (!containsEmployee)
                    {
                        // A lock entity carrying the country and the list's code is attached to
                        // the delete request.
                        CompanyCountryLock lockEntity = new CompanyCountryLock(company);
                        lockEntity.Country.Name = ddlCountry.SelectedValue.Trim();
                        lockEntity.Company.Code = ddlCompanyCode.SelectedValue;
                        company.CompanyCountryLock.Add(lockEntity);
                        companyBAL.Delete(company, accessToken);
                        this.CompanyDataBind();

                        // Index 0 is the blank item, so more than one item means another company
                        // remains, and the first by name is loaded. Otherwise the form goes to
                        // entry mode with only New usable.
                        if (ddlCompanyCode.Items.Count > 1)
                        {
                            company.Code = ddlCompanyCode.Items[1].Value.ToUpper().Trim();
                            this.GetOneCompany(company);
                            btnEnableDisable(true);
                        }
                        else
                        {
                            this.ToggleCompanyCode(true);
                            this.btnEnableDisableNoData(false);
                            btnNew.Enabled = true;
                        }
                        this.MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                    }
                    else
                    {
                        this.MsgBoxPayroll(Page, MessageIcon.Warning, company.Code + ", can not delete. Already used by the Employee.", false, null);
                    }
                }
                // The statutory dialog is rebuilt only when the code was not ALL.
                string url = "../CompanySetup/StatutorySetup.aspx?country=" + HttpContext.Current.Server.UrlEncode(ddlCountry.SelectedValue);
                this.JQueryDialogAppendIFrame(btnEditStatutoryCode.ID, "Statutory Setup", 650, 350, true, false, true,
                        JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, url);
            }
        }

        /// <summary>
        /// Applies the add, delete and edit rights in the user's access row for this page; if the
        /// token or the row is missing, visibility is left as it is.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataTable dt;
                dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dt);
                dv.RowFilter = "NODE_ID = '500010'";
                if (dv != null && dv.Count > 0)
                {
                    // Flags are compared with "T", and any other value counts as denied.
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnNew.Visible = true;
                    }
                    else
                    {
                        btnNew.Visible = false;
                        btnCancel.Visible = false;
                    }

                    if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        btnDelete.Visible = true;
                    }
                    else
                    {
                        btnDelete.Visible = false;
                    }

                    // Edit right without add right shows Save and Cancel while keeping New hidden;
                    // the photo delete button follows the edit right.
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dv[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnSave.Visible = true;
                            btnNew.Visible = false;
                            btnCancel.Visible = true;
                        }
                        btnDeletePhoto.Enabled = true;
                    }
                    else
                    {
                        btnSave.Visible = false;
                        btnCancel.Visible = false;
                        btnDeletePhoto.Enabled = false;

                        // Without edit right, Save and Cancel appear only while adding, so a user
                        // with the add right alone can still finish a new record.
                        if (btnNew.CommandArgument == "AddNew")
                        {
                            btnSave.Visible = true;
                            btnCancel.Visible = true;
                        }
                        else
                        {
                            btnSave.Visible = false;
                            btnCancel.Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the stored logo for the selected code, upper-cased, and shows the default
        /// picture; failures are reported through MsgBox.MsgPrompt instead of being thrown.
        /// </summary>
        protected void btnDeletePhoto_Click(object sender, EventArgs e)
        {
            try
            {
                companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
                AccessToken accessToken = this.GetAccessToken();
                var compCode = ddlCompanyCode.SelectedValue.ToUpper().Trim();
                companyBAL.DeleteCompanyLogo(compCode, accessToken);
                imgCompanyLogo.ImageUrl = "../../Image/Enterprise/companyDefaultLogo.jpg";
                this.MsgBoxPayroll(Page, MessageIcon.Success, "Logo Deleted.", false, null);
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(Page, ex.Message);
            }
        }
    }
}
