/*
 * Sends each selected employee one of four things: a payslip PDF (normally password-protected), a
 * payslip notification, a bundle of IRAS tax forms (EA forms when the session country is
 * MALAYSIA), or a form notification. It also edits saved subject and body templates for mail-merge
 * and retention notices. The mode is a code decrypted from the query string into EmailType.
 * Page_Load sets the mode's folder and visible panels, restores the saved template and binds the
 * employee grid through GetAllEmployee. The EO progress task then dispatches to one of three send
 * engines, which read the checked grid rows, fetch documents through the employee service, write
 * and encrypt temporary PDFs, send through either MailUtilAdapter or WebUtil.Email and delete the
 * files. Each engine leaves an outcome table and log text in Session, and btnGetSetCookies_Click
 * later shows that log and streams a FlexCel sent-mail report built from the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using DebenuPDFLibraryDLL0911;
using FlexCel.AspNet;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class N_EmailPayslip : Core.EPayrollBasePage
    {
        #region \ Member Variable \

        string EmailType = string.Empty;
        /// <summary>
        /// Working folder for the current mode, relative to the site and always ending in '/'.
        /// Page_Load sets it per mode, with the company key and the user id for P/PEN and I/IEN,
        /// and callers map it either with a "../../" prefix relative to this page or with "~/" from
        /// the application root. WriteIntoNotePad may overwrite it for the rest of the request.
        /// </summary>
        string FolderName = string.Empty;
        /// <summary>
        /// Per-user template subfolder, assigned only by WriteIntoNotePad for the payslip and IRAS
        /// modes; it holds the file that user's own subject and body are written to.
        /// </summary>
        string UserFolderName = string.Empty;
        /// <summary>
        /// Checked form-type values joined with the three-character separator ',' and with the
        /// trailing separator removed. For example, IRAS values 1 and 3 end up as 1','3','6 because
        /// of the rule in GetAllEmployee. It stays empty when no type is checked, which makes
        /// GetAllEmployee clear the IRAS grid.
        /// </summary>
        public string IrasType = string.Empty;
        /// <summary>
        /// Setup flag enable_from_email. Only "1" shows the From row, makes the payslip engines
        /// send from txtFromEmail, and adds the From address as the third field of the saved
        /// template file.
        /// </summary>
        private string ShowFromEmail = string.Empty;
        /// <summary>
        /// Lower-cased, trimmed description of setup item email_payslip. It is copied into
        /// accesstoken.EmsApprovalEmail before employee queries. The Malaysian EA paths swap in the
        /// email_ea setting for their own query and then restore this value.
        /// </summary>
        private string IsUsePersonalEmail = string.Empty;
        /// <summary>
        /// Setup value email_signature, used as the img src when the body template contains
        /// {EmailBodyImage}. When it is blank, no signature HTML is built and the token is replaced
        /// with an empty string.
        /// </summary>
        private string imageUrl = string.Empty;
        /// <summary>
        /// Setup flag save_files_to_azure. With "1", Azure credentials load on every request, the
        /// container is ensured on first load, and the engines download a payslip from blob storage
        /// when its stored bytes are only a marker.
        /// </summary>
        public string isSaveToAzure = string.Empty;
        private string isAutoDeleteFiles = string.Empty;
        /// <summary>
        /// One adapter per page instance. LoadAzureCredentials has to run before
        /// CreateContainerIfNotExist, SetBlobFileName or GetBlob, and Page_Load does that whenever
        /// isSaveToAzure is "1".
        /// </summary>
        AzureStorageAdapter azureStorageAdapter = new AzureStorageAdapter();

        /// <summary>
        /// Token passed to every service call. Page_Load assigns it before LoadData and
        /// GetAllEmployee run, and its EmsApprovalEmail property is reassigned before each employee
        /// query to carry the e-mail setting in force for that query.
        /// </summary>
        private BO.AccessToken accesstoken;

        #endregion

        #region \ Event Handles \

        /// <summary>
        /// Runs on every request. It decodes the mode, reloads the setup flags, sets the mode's
        /// folder and control visibility, and assigns accesstoken. On first load only, it also
        /// restores the template, fills the filters, checks all form types and binds the grid. The
        /// order matters: FolderName must be set before the first-load folder cleanup, and
        /// accesstoken before LoadData and GetAllEmployee.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["Email"] != null)
            {
                // The decrypted value decides every later branch. If the parameter is absent,
                // EmailType stays empty and the page shows its default layout with no working
                // folder.
                EmailType = Lorrerex.WebUtil.CryptorEngine.Decrypt(Request.QueryString["Email"].ToString(), true);
            }

            Core.BaseAdapter BA = new Core.BaseAdapter();
            // These three setup reads repeat on postbacks too, because page fields do not survive
            // between requests and the engines and WriteIntoNotePad read them on later requests.
            ShowFromEmail = BA.LoadSetupParam("enable_from_email", EPayrollSession.PROGRAM);
            IsUsePersonalEmail = BA.LoadSetupParamDescNoUpper("email_payslip", EPayrollSession.PROGRAM).ToLower().Trim();
            imageUrl = BA.LoadSetupParamNoUpper("email_signature", EPayrollSession.PROGRAM);

            // P and PEN share the payslip folder EmailPayslip/<company key>/<user id>/, so each
            // user's temporary PDFs sit apart from other users'. The IRAS table and panel are
            // hidden in these modes.
            if (EmailType == "P" || EmailType == "PEN")
            {
                FolderName = "ePayroll/Upload/EmailPayslip/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/";
                tblIras.Visible = false;
                pnlEIras.Visible = false;
            }
            if (EmailType == "I" || EmailType == "IEN")
            {
                FolderName = "ePayroll/Upload/EmailIras/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/";
                tblEmailps.Visible = false;
                pnlEmailPayslip.Visible = false;
            }

            // The predefined-text button appears only for notification and template modes; for P
            // and I, btnSubjectBody_Click has no text to offer.
            if (EmailType == "P" || EmailType == "I") btnSubjectBody.Visible = false; else btnSubjectBody.Visible = true;

            // Malaysian sessions pick EA form types from chkEAItem, and every other country picks
            // IRAS types from chkIrasItems. GetAllEmployee and the IRAS engine read whichever list
            // matches the session country.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                chkIrasItems.Visible = false;
                chkEAItem.Visible = true;
            }
            else
            {
                chkIrasItems.Visible = true;
                chkEAItem.Visible = false;
            }

            // The From row is shown only when enable_from_email is "1". When it is hidden, the
            // payslip engines ignore txtFromEmail and use the session sender.
            if (ShowFromEmail == "1")
                trFrom.Visible = true;
            else
                trFrom.Visible = false;

            // MEN and REN only edit a template. Their folder has no user subfolder, the selection
            // tables, filter and grids are hidden, and the submit button becomes Save, which
            // btnSubmit_Click handles. REN uses Retention/<company key>/ and MEN uses
            // MailMerge/<company key>/.
            if (EmailType == "MEN" || EmailType == "REN")
            {
                if (EmailType == "REN") FolderName = "ePayroll/Upload/Retention/" + GetAccessToken().CompanyKey + "/";
                if (EmailType == "MEN") FolderName = "ePayroll/MailMerge/" + GetAccessToken().CompanyKey + "/";

                tblEmailps.Visible = false;
                tblIras.Visible = false;
                pnlEIras.Visible = false;

                btnSubmit.Text = "Save";
                btnSubjectBody.Visible = true;
                btnInfo.Visible = true;

                tblFilter.Visible = false;
                pnlEmailPayslip.Visible = false;

                chkIrasItems.Visible = false;
                chkEAItem.Visible = false;
            }

            // The recipient row with txtEmail and its custom validator appears only in REN mode;
            // WriteIntoNotePad stores that address list as the last template field.
            if (EmailType == "REN")
                trRenForm.Visible = true;
            else
                trRenForm.Visible = false;

            // First-load setup. The From box defaults to the session sender, and Session results
            // from an earlier send are cleared so btnGetSetCookies_Click does not replay an old
            // log or report.
            if (!IsPostBack)
            {
                txtFromEmail.Text = EPayrollSession.MailSender;

                Session["sb_sent_email_listing"] = null;
                pbProcessStatus.Value = 0;

                // Only the file-sending modes need the per-user folder to exist and to start
                // empty. DeleteAttachmentFile removes leftover PDFs from earlier runs but keeps
                // any *_SubjectAndBody.txt template, and it needs the folder to exist, which is
                // why the folder is created first.
                if (EmailType == "P" || EmailType == "I")
                {
                    string path = Server.MapPath("../../" + FolderName);
                    if (!System.IO.Directory.Exists(path))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath("../../" + FolderName));
                    }
                    if (EmailType == "I" || EmailType == "P")
                    {
                        DeleteAttachmentFile("../../" + FolderName);
                    }
                }

                Session["completed"] = null;
            }

            // accesstoken has to be set before the first-load block below, because LoadData and
            // GetAllEmployee pass it to the services. Event handlers run after Page_Load, so they
            // also see it set.
            accesstoken = GetAccessToken();
            isSaveToAzure = BA.LoadSetupParam("save_files_to_azure", EPayrollSession.PROGRAM);
            isAutoDeleteFiles = BA.LoadSetupParam("del_180d_files_on_login", EPayrollSession.PROGRAM);

            // Credentials are loaded on every request because the adapter is a new instance per
            // page, and the engines may call GetBlob during the progress task's own request.
            if (isSaveToAzure == "1")
            {
                azureStorageAdapter.LoadAzureCredentials(accesstoken);
            }

            if (!IsPostBack)
            {
                EO.Web.Runtime.DebugLevel = 0;
                string getsubject = string.Empty;
                string getbody = string.Empty;

                if (EmailType == "P")
                {
                    if (Request.Cookies["payslip_email_cookies"] != null)
                    {
                        txtSubject.Text = Request.Cookies["payslip_email_cookies"].Values["subject"].ToString().Trim();
                        txtBody.Text = Request.Cookies["payslip_email_cookies"].Values["body"].ToString().Trim();
                        txtBody.Text = txtBody.Text.Replace("%0a", "\r\n");

                        getsubject = txtSubject.Text;
                        getbody = txtBody.Text;
                    }
                }

                if (EmailType == "PEN")
                {
                    if (Request.Cookies["payslip_email_cookies_pen"] != null)
                    {
                        txtSubject.Text = Request.Cookies["payslip_email_cookies_pen"].Values["subject"].ToString().Trim();
                        txtBody.Text = Request.Cookies["payslip_email_cookies_pen"].Values["body"].ToString().Trim();
                        txtBody.Text = txtBody.Text.Replace("%0a", "\r\n");

                        getsubject = txtSubject.Text;
                        getbody = txtBody.Text;
                    }
                }

                if (EmailType == "I")
                {
                    if (Request.Cookies["iras_email_cookies"] != null)
                    {
                        txtSubject.Text = Request.Cookies["iras_email_cookies"].Values["subject"].ToString().Trim();
                        txtBody.Text = Request.Cookies["iras_email_cookies"].Values["body"].ToString().Trim();
                        txtBody.Text = txtBody.Text.Replace("%0a", "\r\n");

                        getsubject = txtSubject.Text;
                        getbody = txtBody.Text;
                    }
                }

                if (EmailType == "IEN")
                {
                    if (Request.Cookies["iras_email_cookies_ien"] != null)
                    {
                        txtSubject.Text = Request.Cookies["iras_email_cookies_ien"].Values["subject"].ToString().Trim();
                        txtBody.Text = Request.Cookies["iras_email_cookies_ien"].Values["body"].ToString().Trim();
                        txtBody.Text = txtBody.Text.Replace("%0a", "\r\n");

                        getsubject = txtSubject.Text;
                        getbody = txtBody.Text;
                    }
                }

                // The saved template file is read only when no cookie supplied any text. A cookie
                // whose subject and body are both empty also falls through to the file, because
                // the test looks at the text and not at whether a cookie existed.
                if (getsubject == string.Empty && getbody == string.Empty)
                {
                    WriteIntoNotePad("", "", "R", EmailType);
                }

                // The filter dropdown stays disabled until a group is chosen in
                // ddlGroupBy_SelectedIndexChanged, which fills it and enables it.
                lblYear.Text = Lorrerex.WebUtil.LoginSession.Year;
                ddlFilterBy.Enabled = false;
                BindCodeDropDown();
                LoadData();

                // The company picked last time in ddlCompany_SelectedIndexChanged is restored
                // after LoadData fills the list and before GetAllEmployee reads the selection.
                if (Session["companyselected"] != null)
                {
                    ddlCompany.SelectedValue = Session["companyselected"].ToString().Trim();
                }

                // Cycle codes offered are E, S, M and B, then F for payslip modes only, then 1 to
                // 5. The login cycle is preselected, so it has to be one of the codes listed for
                // the current mode.
                ddlCycle.Items.Add(new ListItem("E", "E"));
                ddlCycle.Items.Add(new ListItem("S", "S"));
                ddlCycle.Items.Add(new ListItem("M", "M"));
                ddlCycle.Items.Add(new ListItem("B", "B"));

                if (EmailType == "P" || EmailType == "PEN") ddlCycle.Items.Add(new ListItem("F", "F"));

                ddlCycle.Items.Add(new ListItem("1", "1"));
                ddlCycle.Items.Add(new ListItem("2", "2"));
                ddlCycle.Items.Add(new ListItem("3", "3"));
                ddlCycle.Items.Add(new ListItem("4", "4"));
                ddlCycle.Items.Add(new ListItem("5", "5"));

                ddlCycle.SelectedValue = Lorrerex.WebUtil.LoginSession.Cycle;

                // On first load every form type is checked, so the first IRAS/EA grid lists
                // employees for all types until the user unticks some.
                if (EmailType == "I" || EmailType == "IEN")
                {
                    for (int i = 0; i < chkIrasItems.Items.Count; i++)
                    {
                        chkIrasItems.Items[i].Selected = true;
                    }

                    for (int i = 0; i < chkEAItem.Items.Count; i++)
                    {
                        chkEAItem.Items[i].Selected = true;
                    }
                }

                // Binds the grid for the current mode. It must come after the company, cycle and
                // form-type setup above, because it reads all three controls.
                GetAllEmployee();

                if (EmailType == "PEN")
                {
                    lblEmailPayslip.Text = "Payslip Email Notification: ";
                }

                if (EmailType == "IEN")
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        lblEmailIras.Text = "EA Email Notification: ";
                        // Each RemoveAt(1) shifts the later items up, so three calls drop the
                        // items that started at positions 1, 2 and 3. For example, a list
                        // a,b,c,d,e becomes a,e. This trims the EA notification choices for
                        // Malaysia only, and only on first load.
                        chkEAItem.Items.RemoveAt(1);
                        chkEAItem.Items.RemoveAt(1);
                        chkEAItem.Items.RemoveAt(1);
                    }
                    else
                        lblEmailIras.Text = "IRAS Email Notification: ";
                }

                if (EmailType == "I")
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                        lblEmailIras.Text = "Email EA: ";
                    else
                        lblEmailIras.Text = "Email IRAS: ";
                }

                // The container is ensured once per visit. An adapter error is shown as a warning,
                // but the page still loads.
                if (isSaveToAzure == "1")
                {
                    azureStorageAdapter.CreateContainerIfNotExist();
                    if (azureStorageAdapter.ErrorMessage != "")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, azureStorageAdapter.ErrorMessage);
                    }
                }
            }

            // These steps run on every request: the period label, the confirm and block-UI
            // scripts, the info dialog opened by btnInfo, and the progress maximum.
            lblPeriod.Text = Lorrerex.WebUtil.LoginSession.Period;
            JqueryConfirmDialog(85);
            BlockUI("divMain", "Please wait", "Loading...");
            JQueryDialog("divInfo", btnInfo.ID, "Pre Defined Format", 500, false, false, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, false);
            // The progress maximum equals the number of payslip grid rows, and the payslip engines
            // scale their percent by it. The IRAS engine resets it to 100 for its own run.
            pbProcessStatus.Maximum = gvMain.Rows.Count;

            // Hidden fields give the page's client script the mode and the session country.
            hfEmailType.Value = EmailType;
            hfCountry.Value = EPayrollSession.Country;
        }

        /// <summary>
        /// Rebinds gvMain for P/PEN or gvIRAS for I/IEN from the employee service. The query uses
        /// the selected company, the login year and period, the chosen cycle, an optional group and
        /// filter, and the user's query restriction. Each filter control's change handler calls it.
        /// For I/IEN it first builds IrasType from the checked form types, and with none checked it
        /// empties the IRAS grid without a service call. MEN and REN bind nothing.
        /// </summary>
        protected void GetAllEmployee()
        {
            try
            {

                if (EmailType == "I" || EmailType == "IEN")
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        // Each checked value is followed by the separator ',' (quote, comma,
                        // quote). EA values are taken as they are, while the IRAS branch below may
                        // add one more value.
                        for (int sb = 0; sb < chkEAItem.Items.Count; sb++)
                        {
                            if (chkEAItem.Items[sb].Selected) IrasType = IrasType + chkEAItem.Items[sb].Value + "','";
                        }
                    }
                    else
                    {
                        for (int i = 0; i < chkIrasItems.Items.Count; i++)
                        {
                            if (chkIrasItems.Items[i].Selected) IrasType = IrasType + chkIrasItems.Items[i].Value + "','";
                        }

                        // The test is a substring match, so any checked IRAS value containing the
                        // character 1 (1 itself, or for example 10) adds 6 to the list.
                        if (IrasType.Contains("1")) IrasType += "6','";
                    }

                    // The trailing separator is three characters long, so it is cut off. With IRAS
                    // values 1 and 3 checked, the text grows to 1','3','6',' and becomes
                    // 1','3','6.
                    if (IrasType != string.Empty) IrasType = IrasType.Substring(0, IrasType.Length - 3);
                }

                EmployeeService.EmployeeBALClient objBal = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
                BO.Period objPeriod = new BO.Period();
                BO.Query objQuery = new BO.Query();
                BO.Company Company = new BO.Company();
                Company.Code = ddlCompany.SelectedValue;

                objPeriod.Year = Lorrerex.WebUtil.LoginSession.Year;
                objPeriod.sPeriod = Lorrerex.WebUtil.LoginSession.Period;
                objPeriod.sCycle = ddlCycle.SelectedValue;
                // The user's query restriction from EMSGlobal and any ad-hoc XQuery go to the
                // service as one string joined by a space.
                objQuery.UQuery = EMSGlobal.UserQuery() + " " + EPayrollSession.XQuery;

                // The token carries the email_payslip setting into the query. The Malaysian branch
                // below replaces it for one call only.
                accesstoken.EmsApprovalEmail = IsUsePersonalEmail;

                BO.Category group = new BO.Category();
                BO.Category filter = new BO.Category();

                // Group and filter are filled only when a group is chosen; otherwise both
                // categories go out with default values. The filter's description is the column
                // name that GetColumnName maps from the group code.
                if (ddlGroupBy.SelectedValue != string.Empty)
                {
                    group.Code = ddlGroupBy.SelectedValue;
                    filter.Code = ddlFilterBy.SelectedValue;
                    filter.Description = GetColumnName();
                }
                DataTable init = new DataTable();
                // Payslip modes pass an empty type list as the first argument, while the IRAS
                // modes below pass IrasType.
                if (EmailType == "P" || EmailType == "PEN")
                {
                    init = objBal.GetAllEmployeeForEmailPayslip("", group, filter, Company, objPeriod, objQuery, accesstoken).Tables[0];
                    gvMain.DataSource = init;
                    gvMain.DataBind();
                }

                if (EmailType == "I" || EmailType == "IEN")
                {
                    if (IrasType == string.Empty)
                    {
                        gvIRAS.DataSource = null;
                        gvIRAS.DataBind();
                    }
                    else
                    {
                        // For Malaysia the token carries the email_ea setting during this one
                        // query and is set back to the email_payslip value right after, so later
                        // calls in the same request see the usual setting.
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            Core.BaseAdapter BA = new Core.BaseAdapter();
                            string Email_ea_ps = BA.LoadSetupParamDescNoUpper("email_ea", EPayrollSession.PROGRAM).ToLower().Trim();

                            accesstoken.EmsApprovalEmail = Email_ea_ps;

                            init = objBal.GetAllEmployeeForEmailPayslip(IrasType, group, filter, Company, objPeriod, objQuery, accesstoken).Tables[0];
                            gvIRAS.DataSource = init;
                            gvIRAS.DataBind();

                            accesstoken.EmsApprovalEmail = IsUsePersonalEmail;
                        }
                        else
                        {
                            init = objBal.GetAllEmployeeForEmailPayslip(IrasType, group, filter, Company, objPeriod, objQuery, accesstoken).Tables[0];
                            gvIRAS.DataSource = init;
                            gvIRAS.DataBind();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Collects the checked gvMain rows, in grid order, as EmailPayslip objects holding
        /// employee number, name, address and password. The password comes from the E_PASS data
        /// key, so the grid must declare E_PASS among its data keys. With nothing checked, the list
        /// is empty.
        /// </summary>
        protected List<BO.EmailPayslip> GetCode()
        {
            List<BO.EmailPayslip> codes = new List<BO.EmailPayslip>();

            for (int i = 0; i < gvMain.Rows.Count; i++)
            {
                BO.EmailPayslip code = new BO.EmailPayslip();
                CheckBox chkSelectMain = (CheckBox)gvMain.Rows[i].FindControl("chkSelectMain");

                if (chkSelectMain.Checked)
                {
                    Label lblCode = (Label)gvMain.Rows[i].FindControl("lblCode");
                    Label lblName = (Label)gvMain.Rows[i].FindControl("lblName");
                    Label lblEmail = (Label)gvMain.Rows[i].FindControl("lblEmail");

                    code.Empno = lblCode.Text.Trim();
                    code.Empname = lblName.Text.Trim();
                    code.Email = lblEmail.Text.Trim();
                    // The password is read from the grid's data keys and not from a visible cell,
                    // so it never has to be rendered in the page.
                    code.Password = gvMain.DataKeys[i].Values["E_PASS"].ToString().Trim();
                    codes.Add(code);
                }
            }

            return codes;
        }

        /// <summary>
        /// Works like GetCode for gvIRAS, but each checked row also carries its TYPE data key. An
        /// employee can therefore appear once per form type, and ExecuteEngineIrasEmail uses these
        /// TYPE values to keep only the chosen forms.
        /// </summary>
        protected List<BO.EIrasItems> ReadFromIrasGridView()
        {
            List<BO.EIrasItems> codes = new List<BO.EIrasItems>();

            for (int i = 0; i < gvIRAS.Rows.Count; i++)
            {
                BO.EIrasItems code = new BO.EIrasItems();
                CheckBox chkSelectMain = (CheckBox)gvIRAS.Rows[i].FindControl("chkSelectMain");

                if (chkSelectMain.Checked)
                {
                    Label lblCode = (Label)gvIRAS.Rows[i].FindControl("lblCode");
                    Label lblName = (Label)gvIRAS.Rows[i].FindControl("lblName");
                    Label lblEmail = (Label)gvIRAS.Rows[i].FindControl("lblEmail");

                    code.EMPNO = lblCode.Text.Trim();
                    code.EMP_NAME = lblName.Text.Trim();
                    code.EMAIL = lblEmail.Text.Trim();
                    code.PASSWORD = gvIRAS.DataKeys[i].Values["E_PASS"].ToString().Trim();
                    code.TYPE = gvIRAS.DataKeys[i].Values["TYPE"].ToString().Trim();

                    codes.Add(code);
                }
            }

            return codes;
        }

        /// <summary>
        /// Save button for the template modes. MEN saves at once, while REN saves only when page
        /// validation passes, which includes the recipient check in ValidateEmails. In any other
        /// mode the click does nothing.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (EmailType == "MEN")
            {
                // WriteIntoNotePad with "W" overwrites the mode's SubjectAndBody.txt; the
                // conditional expressions only turn blank input into empty strings.
                WriteIntoNotePad(!string.IsNullOrEmpty(txtSubject.Text.Trim()) ? txtSubject.Text.Trim() : "", !string.IsNullOrEmpty(txtBody.Text.Trim()) ? txtBody.Text.Trim() : "", "W", EmailType);
                MsgBoxPayroll(Page, MessageIcon.Info, "Save successful.");
            }
            else if (EmailType == "REN")
            {
                if (Page.IsValid)
                {
                    WriteIntoNotePad(!string.IsNullOrEmpty(txtSubject.Text.Trim()) ? txtSubject.Text.Trim() : "", !string.IsNullOrEmpty(txtBody.Text.Trim()) ? txtBody.Text.Trim() : "", "W", EmailType);
                    MsgBoxPayroll(Page, MessageIcon.Info, "Save successful.");
                }
            }
        }

        /// <summary>
        /// This runs inside the EO progress-bar task for non-LORREVEX P/PEN. It is all-or-nothing on
        /// input checks: if any selected employee lacks an e-mail, has a malformed one, or lacks a
        /// password, the whole batch is reported and nothing is sent.
        /// </summary>
        protected void ExecuteEngine(EO.Web.ProgressTaskEventArgs e)
        {
            // init collects one row per attempted send with Success or Fail. At the end it becomes
            // the Session listing that GeneratePdfReport renders.
            DataTable init = CreateEmptyDatatable();

            // The old listing is cleared first, so a run that stops during validation leaves no
            // report from a previous run.
            Session["sb_sent_email_listing"] = null;
            txtLogMessageBox.Text = string.Empty;
            StringBuilder sbMsgEmail = new StringBuilder();
            StringBuilder sbMsgInvalidEmail = new StringBuilder();
            StringBuilder sbMsgPassword = new StringBuilder();
            StringBuilder sbMsgFileNotFound = new StringBuilder();
            StringBuilder sbMsgEmailBody = new StringBuilder();

            Core.BaseAdapter va = new Core.BaseAdapter();
            // mail_using_emodule_config chooses the sender for every mail in this run. "1" uses
            // MailUtilAdapter with the SYSTEM smtp_type method, and any other value uses
            // WebUtil.Email.
            string isUseEmodule = va.LoadSetupParam("mail_using_emodule_config", EPayrollSession.PROGRAM).ToString().Trim();
            string smtpType = va.LoadCfgParamDesc("smtp_type", "SYSTEM").ToString().Trim();

            // Only P writes and encrypts PDFs, so only P needs the Debenu DLL that matches the
            // process bitness. A missing DLL ends the task before any mail is sent.
            if (EmailType == "P")
            {
                if (Environment.Is64BitProcess)
                {
                    if (!System.IO.File.Exists(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll")))
                    {
                        e.UpdateProgress(999, "PDF Library is missing.");
                        return;
                    }
                }
                else
                {
                    if (!System.IO.File.Exists(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll")))
                    {
                        e.UpdateProgress(999, "PDF Library is missing.");
                        return;
                    }
                }
            }

            bool isMissingEmail = false;
            bool isMissingPassword = false;
            bool isInvaidEmail = false;

            BO.EmailPayslip emailPayslipObj = new Lorrerex.eSolution.ePayroll.BO.EmailPayslip();
            List<BO.EmailPayslip> emailPayslips = new List<BO.EmailPayslip>();
            List<BO.EmailPayslip> tempPayslips = new List<BO.EmailPayslip>();
            // Three validation passes run over the checked rows. An employee can be listed in more
            // than one section, for example under both a blank address and a blank password.
            emailPayslips = GetCode();

            // Each section's header is always built, but a section is sent to the progress log
            // only when it has entries.
            sbMsgEmail.Append("Email Required");
            sbMsgEmail.Append("\r\n");
            sbMsgEmail.Append("-------------");
            sbMsgEmail.Append("\r\n");
            sbMsgEmail.Append("\r\n");

            for (int i = 0; i < emailPayslips.Count; i++)
            {
                emailPayslipObj = emailPayslips[i];
                if (emailPayslipObj.Email.Trim() == string.Empty)
                {
                    sbMsgEmail.Append(emailPayslipObj.Empno.ToString());
                    sbMsgEmail.Append(" - ");
                    sbMsgEmail.Append(emailPayslipObj.Empname.ToString());
                    sbMsgEmail.Append("\r\n");

                    tempPayslips.Add(emailPayslipObj);
                    isMissingEmail = true;
                }
            }

            // A separator line goes before the next section only when the section before it had
            // entries. So a run whose only problem is invalid addresses starts directly with the
            // Invalid Email header.
            if (isMissingEmail)
            {
                sbMsgInvalidEmail.Append("\r\n");
                sbMsgInvalidEmail.Append("==============================");
                sbMsgInvalidEmail.Append("\r\n");
                sbMsgInvalidEmail.Append("\r\n");
            }

            sbMsgInvalidEmail.Append("Invalid Email");
            sbMsgInvalidEmail.Append("\r\n");
            sbMsgInvalidEmail.Append("-------------");
            sbMsgInvalidEmail.Append("\r\n");
            sbMsgInvalidEmail.Append("\r\n");

            for (int i = 0; i < emailPayslips.Count; i++)
            {
                emailPayslipObj = emailPayslips[i];
                if (emailPayslipObj.Email.Trim() != string.Empty)
                {
                    bool valid = System.Text.RegularExpressions.Regex.IsMatch(emailPayslipObj.Email.Trim(),
                                @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z"
                                , System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    if (!valid)
                    {
                        sbMsgInvalidEmail.Append(emailPayslipObj.Empno.ToString());
                        sbMsgInvalidEmail.Append(" - ");
                        sbMsgInvalidEmail.Append(emailPayslipObj.Empname.ToString());
                        sbMsgInvalidEmail.Append(" - Email : " + emailPayslipObj.Email.Trim());
                        sbMsgInvalidEmail.Append("\r\n");

                        tempPayslips.Add(emailPayslipObj);
                        isInvaidEmail = true;
                    }
                }
            }

            if (isInvaidEmail)
            {
                sbMsgPassword.Append("\r\n");
                sbMsgPassword.Append("==============================");
                sbMsgPassword.Append("\r\n");
                sbMsgPassword.Append("\r\n");
            }

            sbMsgPassword.Append("Password Required");
            sbMsgPassword.Append("\r\n");
            sbMsgPassword.Append("----------------");
            sbMsgPassword.Append("\r\n");
            sbMsgPassword.Append("\r\n");

            for (int i = 0; i < emailPayslips.Count; i++)
            {
                emailPayslipObj = emailPayslips[i];
                if (emailPayslipObj.Password.Trim() == string.Empty)
                {
                    sbMsgPassword.Append(emailPayslipObj.Empno.ToString());
                    sbMsgPassword.Append(" - ");
                    sbMsgPassword.Append(emailPayslipObj.Empname.ToString());
                    sbMsgPassword.Append("\r\n");

                    tempPayslips.Add(emailPayslipObj);
                    isMissingPassword = true;
                }
            }

            if (isMissingEmail)
            {
                e.UpdateProgress(0, sbMsgEmail.ToString());
            }
            if (isInvaidEmail)
            {
                e.UpdateProgress(0, sbMsgInvalidEmail.ToString());
            }
            if (isMissingPassword)
            {
                e.UpdateProgress(1, sbMsgPassword.ToString());
            }
            // Any validation problem stops the whole batch here, after all reports have been shown
            // and before anything is sent.
            if (isMissingPassword || isInvaidEmail || isMissingEmail)
            {

                return;
            }
            else
            {

                if (tempPayslips.Count > 0)
                {
                    foreach (BO.EmailPayslip emp in tempPayslips)
                    {
                        emailPayslips.Remove(emp);
                    }
                }

                // Server and port come from the session. An empty port falls back to 25, but an
                // empty server or sender is reported and nothing is sent.
                string smtpServer = Lorrerex.WebUtil.LoginSession.SMTPServer;
                string smtpPort = EPayrollSession.SMTPPort;
                string mailSender = txtFromEmail.Text.Trim();
                // With the From row hidden, the session sender replaces whatever is in
                // txtFromEmail.
                if (ShowFromEmail != "1") mailSender = EPayrollSession.MailSender;

                if (string.IsNullOrEmpty(smtpServer))
                {
                    txtLogMessageBox.Text = "Please setup the Smtp Server ";
                }
                if (string.IsNullOrEmpty(smtpPort))
                {
                    smtpPort = "25";
                }
                if (string.IsNullOrEmpty(mailSender))
                {
                    txtLogMessageBox.Text += "Please setup the mail sender.";
                }

                if (!string.IsNullOrEmpty(txtLogMessageBox.Text))
                {
                    txtLogMessageBox.Text = "* " + txtLogMessageBox.Text;
                    e.UpdateProgress(0, txtLogMessageBox.Text);
                }
                else
                {
                    // Period and cycle are set only on the first list entry before the whole list
                    // goes to GetTpayslip. The loop below reads Tpayslip, Password, Companyname
                    // and Email from each returned entry.
                    emailPayslips[0].Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                    emailPayslips[0].Cycle.Code = ddlCycle.SelectedValue;

                    EmployeeService.EmployeeBALClient objBal = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
                    List<BO.EmailPayslip> result = new List<Lorrerex.eSolution.ePayroll.BO.EmailPayslip>();
                    accesstoken.EmsApprovalEmail = IsUsePersonalEmail;
                    result = objBal.GetTpayslip(emailPayslips, accesstoken);

                    sbMsgFileNotFound.Append("Payslip not found........");
                    sbMsgFileNotFound.Append("\r\n");
                    // isSkip makes the Payslip not found header print once, before the first
                    // missing employee; count numbers the skipped employees separately from the
                    // send lines.
                    bool isSkip = false;
                    int count = 1;

                    for (int i = 0; i < emailPayslips.Count; i++)
                    {
                        var rowExist = new BO.EmailPayslip();
                        // Employees are matched by employee number. A selected employee with no
                        // returned entry is reported as [SKIP] and never reaches the send loop.
                        rowExist = result.Find(x => x.Empno == emailPayslips[i].Empno);

                        if (rowExist == null)
                        {
                            if (!isSkip)
                            {
                                e.UpdateProgress(0, sbMsgFileNotFound.ToString());
                            }

                            sbMsgFileNotFound = new StringBuilder();
                            sbMsgFileNotFound.Append(emailPayslips[i].Empno.Trim());
                            sbMsgFileNotFound.Append(" - ");
                            sbMsgFileNotFound.Append(emailPayslips[i].Empname.Trim());

                            e.UpdateProgress(1, "@" + count + " : " + sbMsgFileNotFound.ToString() + " [SKIP]" + "\r\n");
                            isSkip = true;

                            System.Threading.Thread.Sleep(200);
                            count++;
                        }
                    }

                    // An empty result still reaches the send loop, which then runs zero times, and
                    // the completion message. The audit row and the Session completion flag are
                    // not written in that case.
                    if (result.Count == 0)
                    {
                        sbMsgFileNotFound.Append("\r\n");
                        e.UpdateProgress(0, "All employee(s) don't have payslip to send.");

                        sbMsgEmailBody.Append("All employee(s) don't have payslip to send.");
                    }
                    else
                    {
                        e.UpdateProgress(1, "\r\n\r\nEmail payslip start sending...\r\n");
                        sbMsgEmailBody.Append("\r\n\r\nEmail payslip start sending...\r\n\r\n");
                    }

                    string imageHTML = string.Empty;
                    // The signature HTML is built once per run, and only when the body template
                    // contains {EmailBodyImage} and a signature URL is configured.
                    if (txtBody.Text.Trim().Contains("{EmailBodyImage}") && imageUrl.Trim() != string.Empty)
                    {
                        imageHTML = @"
                                        <html>
                                            <body>
                                                <p><img  src='" + imageUrl + @"'  alt='Embedded Image'></p>
                                            </body>
                                        </html>";
                    }

                    for (int j = 0; j < result.Count; j++)
                    {
                        string domain = string.Empty;
                        // Progress is scaled to the grid's row count with integer division. With
                        // 50 grid rows, 10 results and j = 3, percent is 150 / 10 = 15. A result
                        // of 0 is raised to 2.
                        int percent = Convert.ToInt32(j * pbProcessStatus.Maximum / result.Count);
                        if (percent == 0) percent = 2;

                        // A blank body becomes a fixed default. The tokens {#COM}, {#EMPNO},
                        // {#EMPNAME}, {#PERIOD}, {#CYCLE} and {#YEAR} become this employee's
                        // company name, number and name, the login period and year, and the
                        // selected cycle code.
                        string body = txtBody.Text.Trim() == string.Empty ? "Please check the attachment.Thanks." : txtBody.Text.Trim();
                        body = body.Replace("{#COM}", result[j].Companyname);
                        body = body.Replace("{#EMPNO}", result[j].Empno);
                        body = body.Replace("{#EMPNAME}", result[j].Empname);
                        body = body.Replace("{#PERIOD}", Lorrerex.WebUtil.LoginSession.Period);
                        body = body.Replace("{#CYCLE}", ddlCycle.SelectedValue);
                        body = body.Replace("{#YEAR}", Lorrerex.WebUtil.LoginSession.Year);
                        // The extra store, department and cycle-month tokens exist only for the
                        // LORREVEX customisation. EmailInfoExtend and its fields must be non-null
                        // there.
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            body = body.Replace("{#STORE}", result[j].EmailInfoExtend.CostCenter.Trim());
                            body = body.Replace("{#DEP}", result[j].EmailInfoExtend.Department.Trim());
                            body = body.Replace("{#C-MMM yyyy}", GetCycle(ddlCycle.SelectedValue).ToUpper() + " " + DateTime.ParseExact(Lorrerex.WebUtil.LoginSession.Period, "yyyyMM", null).ToString("MMM yyyy").ToUpper());
                        }
                        // {EmailBodyImage} is replaced with the signature HTML, or with an empty
                        // string when no signature was built above.
                        if (body.Contains("{EmailBodyImage}"))
                        {
                            body = body.Replace("{EmailBodyImage}", imageHTML);
                        }

                        // {#URL} becomes the login page address: the session domain, a slash, the
                        // solution name and /Login.aspx.
                        if (EPayrollSession.IsTimesSolution)
                            domain = Lorrerex.WebUtil.LoginSession.Domain + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Login.aspx";
                        else
                            domain = Lorrerex.WebUtil.LoginSession.Domain + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Login.aspx";
                        body = body.Replace("{#URL}", domain);
                        // Line breaks become <br> only after all replacements, so multi-line
                        // templates keep their layout in the HTML mail.
                        body = body.Replace("\r\n", "<br>");

                        // The subject takes the same tokens but keeps its line breaks. A blank
                        // subject gets a fixed default.
                        string subject = txtSubject.Text.Trim() == string.Empty ? "Payslip for <#PERIOD>." : txtSubject.Text.Trim();
                        subject = subject.Replace("{#COM}", result[j].Companyname);
                        subject = subject.Replace("{#EMPNO}", result[j].Empno);
                        subject = subject.Replace("{#EMPNAME}", result[j].Empname);
                        subject = subject.Replace("{#PERIOD}", Lorrerex.WebUtil.LoginSession.Period);
                        subject = subject.Replace("{#CYCLE}", ddlCycle.SelectedValue);
                        subject = subject.Replace("{#YEAR}", Lorrerex.WebUtil.LoginSession.Year);
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            subject = subject.Replace("{#STORE}", result[j].EmailInfoExtend.CostCenter.Trim());
                            subject = subject.Replace("{#DEP}", result[j].EmailInfoExtend.Department.Trim());
                            subject = subject.Replace("{#C-MMM yyyy}", GetCycle(ddlCycle.SelectedValue).ToUpper() + " " + DateTime.ParseExact(Lorrerex.WebUtil.LoginSession.Period, "yyyyMM", null).ToString("MMM yyyy").ToUpper());
                        }

                        Byte[] bReport = null;

                        bReport = result[j].Tpayslip;

                        // With Azure storage on, the stored bytes may be just the ASCII text
                        // azure. In that case the real PDF is downloaded from the blob named from
                        // TPayslip_<empno>.pdf under the TPAYSLIP, period and cycle segments.
                        if (isSaveToAzure == "1")
                        {
                            string blobFileName = "TPayslip_" + result[j].Empno + ".pdf";
                            string azureBlobFileName = azureStorageAdapter.SetBlobFileName(blobFileName, new string[] { "TPAYSLIP", Lorrerex.WebUtil.LoginSession.Period, ddlCycle.SelectedValue });

                            if (Encoding.ASCII.GetString(bReport) == "azure")
                            {
                                bReport = azureStorageAdapter.GetBlob(azureBlobFileName);
                            }
                        }

                        if (EmailType == "P")
                        {

                            // Employee numbers may contain '/', which would act as a folder
                            // separator in the path, so it is replaced with '_' in every file name
                            // built from them.
                            using (System.IO.FileStream fs = System.IO.File.Create(Server.MapPath("~/" + FolderName + result[j].Empno.Replace('/', '_') + ".pdf")))
                            {
                                // The Base64 round trip returns the same bytes, so the file
                                // receives exactly the bytes of bReport.
                                byte[] fileBytes = Convert.FromBase64String(Convert.ToBase64String(bReport));
                                fs.Write(fileBytes, 0, bReport.Length);
                                fs.Close();
                                // Encryption is skipped only for the BS customisation. For every
                                // other customisation, the PDF is reopened from disk, encrypted
                                // with the employee's password as the open password, and saved
                                // over itself.
                                if (EPayrollSession.Customize_Company != "BS")
                                {
                                    string sPass = result[j].Password;

                                    // When EncryptEPayslip is on, a stored password longer than 15
                                    // characters is decrypted first. Setting "1" uses Rijndael,
                                    // and because EncryptEPayslip is already true here, every
                                    // other setting takes the AES route. Shorter values are used
                                    // as they are.
                                    if (EPayrollSession.EncryptEPayslip)
                                    {
                                        if (sPass != null && sPass.Length > 15)
                                        {
                                            if (Lorrerex.WebUtil.LoginSession.RijndaelPwdEncrypt == "1")
                                            {
                                                WebUtil.RijndaelEncrypt enPass = new Lorrerex.WebUtil.RijndaelEncrypt();
                                                sPass = enPass.Decrypting(sPass);
                                            }
                                            else if (Lorrerex.WebUtil.LoginSession.RijndaelPwdEncrypt == "2" || EPayrollSession.EncryptEPayslip)
                                            {
                                                sPass = Lorrerex.Misc.Utils.EncryptUtil.AesDecrypt(sPass);
                                            }
                                        }
                                    }

                                    // The DLL path matches the process bitness, like the check at
                                    // the start of the task.
                                    PDFLibrary objPDF;

                                    if (Environment.Is64BitProcess)
                                    {
                                        objPDF = new PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));

                                    }
                                    else
                                    {
                                        objPDF = new PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));
                                    }

                                    objPDF.UnlockKey("DEBENU_UNLOCK_KEY_PLACEHOLDER");
                                    // The file is loaded with an empty password, since the newly
                                    // written payslip is not yet encrypted.
                                    int loaded = objPDF.LoadFromFile(Server.MapPath("~/" + FolderName + result[j].Empno.Replace('/', '_') + ".pdf"), "");
                                    objPDF.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1);
                                    int encrypted = objPDF.Encrypt("PDF_OWNER_PASSWORD_PLACEHOLDER", sPass, 2,
                                    objPDF.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1));
                                    int saved = objPDF.SaveToFile(Server.MapPath("~/" + FolderName + result[j].Empno.Replace('/', '_') + ".pdf"));

                                    int lastErrorCode = objPDF.LastErrorCode();

                                    // The code treats a return of 1 from LoadFromFile, Encrypt and
                                    // SaveToFile as success. On any other value, the partial file
                                    // is deleted, a Fail row with the library's last error code is
                                    // logged, and the loop moves to the next employee without
                                    // sending.
                                    if (loaded != 1 || encrypted != 1 || saved != 1)
                                    {
                                        DeleteAttachmentFileByFileName("../../" + FolderName, result[j].Empno.Replace('/', '_') + ".pdf");
                                        e.UpdateProgress(100, "Error:" + result[j].Empno + "\r\nPDF encryption failed. Error code: " + lastErrorCode);
                                        DataRow drPdf = init.NewRow();
                                        drPdf["EMP_NO"] = result[j].Empno;
                                        drPdf["EMP_NAME"] = result[j].Empname;
                                        drPdf["EMAIL"] = result[j].Email;
                                        drPdf["COMPANY"] = result[j].Companyname;
                                        drPdf["STATUS"] = "Fail";
                                        init.Rows.Add(drPdf);
                                        continue;
                                    }
                                }

                                // Both mail paths record Success or Fail in init. A failed send
                                // reports the sender's message and skips to the next employee, so
                                // its PDF stays in the folder until DeleteAttachmentFile clears it
                                // on a later first load.
                                if (isUseEmodule == "1")
                                {
                                    OpenDB();
                                    // MailUtilAdapter receives the server settings, the message,
                                    // the attachment path and a log record. After a failure,
                                    // responseMessage holds the text shown in the progress log.
                                    MailUtilAdapter mailUtilAdapter = new MailUtilAdapter
                                    {
                                        mailUtilItem = new MailUtilAdapter.MailUtilItem
                                        {
                                            ServerIp = smtpServer,
                                            ServerPort = smtpPort,
                                            AuthPassword = EPayrollSession.SMTPAuthPwd,
                                            AuthId = EPayrollSession.SMTPAuthID,
                                            Method = smtpType,
                                            EnableSsl = (EPayrollSession.SMTPSSL == "1"),
                                            EnableAuthenticate = (EPayrollSession.SMTPAuth == "1"),
                                            Subject = subject,
                                            Body = body,
                                            To = result[j].Email,
                                            Cc = string.Empty,
                                            From = mailSender,
                                            Attachment = Server.MapPath("~/" + FolderName + result[j].Empno.Replace('/', '_') + ".pdf"),
                                            EnableLogging = true,
                                            ExportFile = false
                                        },
                                        payrollMailLogAdapter = new PayrollMailLogAdapter
                                        {
                                            userId = EPayrollSession.sUserId,
                                            transactionType = "Send",
                                            action = "Email Payslip.",
                                            category = "System",
                                            userIpAddress = GetIPV4Address(),
                                        },
                                        dbConn = DbConn,

                                    };

                                    // The outcome row is filled the same way for success and
                                    // failure; only STATUS differs.
                                    DataRow dr = init.NewRow();

                                    bool isSendOut = mailUtilAdapter.SendEmailViaMailUtil();

                                    dr["EMP_NO"] = result[j].Empno;
                                    dr["EMP_NAME"] = result[j].Empname;
                                    dr["EMAIL"] = result[j].Email;
                                    dr["COMPANY"] = result[j].Companyname;

                                    if (!isSendOut)
                                    {
                                        e.UpdateProgress(100, "Error:" + result[j].Empno + "\r\n" + mailUtilAdapter.responseMessage);
                                        dr["STATUS"] = "Fail";
                                        init.Rows.Add(dr);
                                        continue;
                                    }
                                    else
                                    {
                                        dr["STATUS"] = "Success";
                                        init.Rows.Add(dr);
                                    }

                                    CloseDB();

                                }
                                else
                                {
                                    // The WebUtil.Email path takes the same settings through a
                                    // Parameter object, and also receives SMTPAuthName as
                                    // LoginName. ErrMsg holds the failure text.
                                    OpenDB();
                                    WebUtil.Email eMail = new Lorrerex.WebUtil.Email();
                                    WebUtil.Email.Parameter eParam = new Lorrerex.WebUtil.Email.Parameter();
                                    eParam.DbConn = DbConn;
                                    eParam.IsSaveLog = true;
                                    eParam.MailServerIP = smtpServer;
                                    eParam.MailServerPort = smtpPort;
                                    eParam.EnableSSL = (EPayrollSession.SMTPSSL == "1");
                                    eParam.From = mailSender;
                                    eParam.To = result[j].Email;
                                    eParam.CC = string.Empty;
                                    eParam.Subject = subject;
                                    eParam.Body = body;
                                    eParam.EnableAuthentication = (EPayrollSession.SMTPAuth == "1");
                                    eParam.LoginId = EPayrollSession.SMTPAuthID;
                                    eParam.LoginName = EPayrollSession.SMTPAuthName;
                                    eParam.LoginPwd = EPayrollSession.SMTPAuthPwd;
                                    eParam.Attachment = Server.MapPath("~/" + FolderName + result[j].Empno.Replace('/', '_') + ".pdf");
                                    eParam.Log.EmpNo = EPayrollSession.sUserId;
                                    eParam.Log.Trans = "Send";
                                    eParam.Log.Action = "Email Payslip";
                                    eParam.Log.Category = "System";
                                    eParam.Log.IP = GetIPV4Address();

                                    DataRow dr = init.NewRow();

                                    bool isSendOut = eMail.Send(eParam);

                                    dr["EMP_NO"] = result[j].Empno;
                                    dr["EMP_NAME"] = result[j].Empname;
                                    dr["EMAIL"] = result[j].Email;
                                    dr["COMPANY"] = result[j].Companyname;

                                    if (!isSendOut)
                                    {
                                        e.UpdateProgress(100, "Error:" + result[j].Empno + "\r\n" + eMail.ErrMsg);
                                        dr["STATUS"] = "Fail";
                                        init.Rows.Add(dr);
                                        continue;
                                    }
                                    else
                                    {
                                        dr["STATUS"] = "Success";
                                        init.Rows.Add(dr);
                                    }

                                    CloseDB();
                                }
                            }
                        }

                        // PEN sends only the message text. No PDF is written for this mode, and
                        // the WebUtil.Email branch sets no attachment.
                        if (EmailType == "PEN")
                        {
                            // The database connection is opened once for this employee's
                            // notification and closed after the send branch.
                            OpenDB();

                            if (isUseEmodule == "1")
                            {
                                MailUtilAdapter mailUtilAdapter = new MailUtilAdapter
                                {
                                    mailUtilItem = new MailUtilAdapter.MailUtilItem
                                    {
                                        ServerIp = smtpServer,
                                        ServerPort = smtpPort,
                                        AuthPassword = EPayrollSession.SMTPAuthPwd,
                                        AuthId = EPayrollSession.SMTPAuthID,
                                        Method = smtpType,
                                        EnableSsl = (EPayrollSession.SMTPSSL == "1"),
                                        EnableAuthenticate = (EPayrollSession.SMTPAuth == "1"),
                                        Subject = subject,
                                        Body = body,
                                        To = result[j].Email,
                                        Cc = string.Empty,
                                        From = mailSender,
                                        Attachment = Server.MapPath("~/" + FolderName + result[j].Empno.Replace('/', '_') + ".pdf"),
                                        EnableLogging = true,
                                        ExportFile = false
                                    },
                                    payrollMailLogAdapter = new PayrollMailLogAdapter
                                    {
                                        userId = EPayrollSession.sUserId,
                                        transactionType = "Send",
                                        action = "Email Notification Payslip.",
                                        category = "System",
                                        userIpAddress = GetIPV4Address(),
                                    },
                                    dbConn = DbConn,

                                };

                                bool isSendOut = mailUtilAdapter.SendEmailViaMailUtil();
                                DataRow dr = init.NewRow();

                                dr["EMP_NO"] = result[j].Empno;
                                dr["EMP_NAME"] = result[j].Empname;
                                dr["EMAIL"] = result[j].Email;
                                dr["COMPANY"] = result[j].Companyname;

                                if (!isSendOut)
                                {
                                    e.UpdateProgress(100, "Error:" + result[j].Empno + "\r\n" + mailUtilAdapter.responseMessage);
                                    dr["STATUS"] = "Fail";
                                    init.Rows.Add(dr);
                                    continue;
                                }
                                else
                                {
                                    dr["STATUS"] = "Success";
                                    init.Rows.Add(dr);
                                }
                            }
                            else
                            {
                                WebUtil.Email eMail = new Lorrerex.WebUtil.Email();
                                WebUtil.Email.Parameter eParam = new Lorrerex.WebUtil.Email.Parameter();
                                eParam.IsSaveLog = true;
                                eParam.MailServerIP = smtpServer;
                                eParam.MailServerPort = smtpPort;
                                eParam.EnableSSL = (EPayrollSession.SMTPSSL == "1");
                                eParam.From = mailSender;
                                eParam.To = result[j].Email;
                                eParam.CC = string.Empty;
                                eParam.Subject = subject;
                                eParam.Body = body;
                                eParam.EnableAuthentication = (EPayrollSession.SMTPAuth == "1");
                                eParam.LoginId = EPayrollSession.SMTPAuthID;
                                eParam.LoginName = EPayrollSession.SMTPAuthName;
                                eParam.LoginPwd = EPayrollSession.SMTPAuthPwd;
                                eParam.Log.EmpNo = EPayrollSession.sUserId;
                                eParam.Log.Trans = "Send";
                                eParam.Log.Action = "Email Notification Payslip";
                                eParam.Log.Category = "System";
                                eParam.Log.IP = GetIPV4Address();

                                bool isSendOut = eMail.Send(eParam);
                                DataRow dr = init.NewRow();

                                dr["EMP_NO"] = result[j].Empno;
                                dr["EMP_NAME"] = result[j].Empname;
                                dr["EMAIL"] = result[j].Email;
                                dr["COMPANY"] = result[j].Companyname;

                                if (!isSendOut)
                                {
                                    e.UpdateProgress(100, "Error:" + result[j].Empno + "\r\n" + eMail.ErrMsg);
                                    dr["STATUS"] = "Fail";
                                    init.Rows.Add(dr);
                                    continue;
                                }
                                else
                                {
                                    dr["STATUS"] = "Success";
                                    init.Rows.Add(dr);
                                }
                            }

                            CloseDB();
                        }

                        // Only successful sends reach this line, because failed ones continued
                        // earlier. The number shown is the employee's position in the result,
                        // starting at 1.
                        string msg = "[" + result[j].Empno + "] - " + result[j].Empname + " [OK].\r\n";
                        e.UpdateProgress(percent, "@" + (j + 1) + " : " + msg);
                        sbMsgEmailBody.Append("@" + (j + 1) + " : " + msg + "\r\n");
                        // In P mode the sent PDF is deleted at once. An optional pause follows:
                        // appSettings SendEmailThreadInSecond holds whole seconds, so "3" sleeps
                        // 3000 ms between mails, and a missing or empty setting, or 0, means no
                        // pause.
                        if (EmailType == "P")
                        {
                            DeleteAttachmentFileByFileName("../../" + FolderName, result[j].Empno.Replace('/', '_') + ".pdf");
                            {
                                if (System.Configuration.ConfigurationManager.AppSettings["SendEmailThreadInSecond"] != null)
                                {
                                    int SendEmailThreadInSecondCutoff = (System.Configuration.ConfigurationManager.AppSettings["SendEmailThreadInSecond"].ToString() == string.Empty) ? 0 : Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["SendEmailThreadInSecond"].ToString());
                                    if (SendEmailThreadInSecondCutoff > 0)
                                        System.Threading.Thread.Sleep(SendEmailThreadInSecondCutoff * 1000);
                                }
                            }
                        }
                    }

                    // The audit row and the Session completion flag and message are written
                    // whenever there was at least one payslip, whatever the individual send
                    // results were.
                    if (result.Count > 0)
                    {
                        AuditService.AuditBALClient objAuditBAL = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
                        BO.Audit objAudit = new BO.Audit();
                        objAudit.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                        objAudit.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                        objAudit.Operation = "Send Email";
                        objAudit.NewValue = Lorrerex.eSolution.ePayroll.BO.Query.Encrypt_Audit("Payslip email.", accesstoken.IsEncrypt);
                        objAudit.TableName = "TPAYSLIP";
                        objAudit.FieldName = "TPAYSLIP";
                        objAudit.User.UserID = EPayrollSession.sUserId;
                        objAudit.TranStamp = System.DateTime.Now;
                        // The audit notes AD-HOC QUERY USED whenever an ad-hoc XQuery narrowed the
                        // employee list.
                        objAudit.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                        objAuditBAL.InsertAuditMain(objAudit, accesstoken);

                        sbMsgEmailBody.Append("All Email(s) sent successfully.");
                        Session["completed"] = "T";
                        hfMessageLog.Value = "";
                        // The accumulated log text is kept in Session so btnGetSetCookies_Click
                        // can show it in txtLogMessageBox after the task ends.
                        Session["Sbsent_Message"] = sbMsgEmailBody;
                    }

                    e.UpdateProgress(100, "\r\n\r\nSend email process completed.\r\n");

                    sbMsgEmailBody.Append("\r\n\r\nSend email process completed.\r\n\r\n");

                    // The outcome table goes to Session, where btnGetSetCookies_Click finds it and
                    // calls GeneratePdfReport.
                    Session["sb_sent_email_listing"] = init;
                }
            }

        }

        /// <summary>
        /// Deletes every file directly inside the folder, leaving subfolders untouched, except
        /// names containing _SubjectAndBody.txt, so saved templates survive the cleanup. The folder
        /// must already exist, as Page_Load ensures. The forced collection and finalizer wait
        /// before each delete let unreferenced objects that still hold a file handle release it
        /// first.
        /// </summary>
        protected void DeleteAttachmentFile(string filepath)
        {
            List<String> skipIfNameContains = new List<string>()
            {
                "_SubjectAndBody.txt"
            };

            var dir = Server.MapPath(filepath);
            string[] images = System.IO.Directory.GetFiles(dir);
            foreach (var img in images)
            {
                if (skipIfNameContains.Any(skip => img.Contains(skip)))
                {
                    continue;
                }

                GC.Collect();
                GC.WaitForPendingFinalizers();
                System.IO.FileInfo fi = new System.IO.FileInfo(img);
                fi.Delete();
            }
        }

        /// <summary>
        /// Deletes the files in the folder that match FileName. GetFiles treats that argument as a
        /// search pattern, so a name with no match deletes nothing and raises no error.
        /// </summary>
        protected void DeleteAttachmentFileByFileName(string filepath, string FileName)
        {
            var dir = Server.MapPath(filepath);
            string[] images = System.IO.Directory.GetFiles(dir, FileName);
            foreach (var img in images)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                System.IO.FileInfo fi = new System.IO.FileInfo(img);
                fi.Delete();
            }
        }

        /// <summary>
        /// Returns the first IPv4 address that DNS gives for this server's host name, or an empty
        /// string if there is none. It is recorded in the mail logs, so it identifies the server
        /// and not the browser.
        /// </summary>
        public string GetIPV4Address()
        {
            string IPV4Address = string.Empty;
            foreach (System.Net.IPAddress add in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()))
            {
                if (add.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    IPV4Address = add.ToString();
                    break;
                }
            }

            return IPV4Address;
        }

        /// <summary>
        /// This entry point for the progress-bar task sends LORREVEX payslips through the engine that
        /// writes per-employee send logs. Any exception ends up as a progress message at 100
        /// instead of an error page.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            try
            {
                // P and PEN use the logging engine only for the LORREVEX customisation. I, IEN, M
                // and MEN all go to the IRAS engine.
                if (EmailType == "P" || EmailType == "PEN")
                {
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                        ExecuteEngineWithEmailLog(e);
                    else
                        ExecuteEngine(e);
                }

                if (EmailType == "I" || EmailType == "IEN")
                    ExecuteEngineIrasEmail(e);

                if (EmailType == "M" || EmailType == "MEN")
                    ExecuteEngineIrasEmail(e);
            }
            catch (Exception ex)
            {
                e.UpdateProgress(100, ex.Message);
            }
        }

        /// <summary>
        /// Adds hover highlighting to data rows through inline onmouseover and onmouseout script;
        /// header and footer rows are left alone.
        /// </summary>
        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chk = e.Row.FindControl("chkSelectMain") as CheckBox;
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");
            }
        }

        /// <summary>
        /// Fills ddlGroupBy with ALL (empty code) and five category codes. Each non-empty code
        /// needs a matching case in GetColumnName, or the filter is sent without a column name.
        /// </summary>
        protected void BindCodeDropDown()
        {
            List<BO.Code> datas = new List<BO.Code>();
            BO.Code obj = new Lorrerex.eSolution.ePayroll.BO.Code();

            obj.CODE = "";
            obj.DESC = "ALL";
            datas.Add(obj);

            obj = new Lorrerex.eSolution.ePayroll.BO.Code();

            obj.CODE = "DEP";
            obj.DESC = "DEPARTMENT";
            datas.Add(obj);

            obj = new Lorrerex.eSolution.ePayroll.BO.Code();

            obj.CODE = "EDU";
            obj.DESC = "EDUCATION";
            datas.Add(obj);

            obj = new Lorrerex.eSolution.ePayroll.BO.Code();

            obj.CODE = "OCU";
            obj.DESC = "OCCUPATION";
            datas.Add(obj);

            obj = new Lorrerex.eSolution.ePayroll.BO.Code();

            obj.CODE = "CST";
            obj.DESC = "COST CENTER";
            datas.Add(obj);

            obj = new Lorrerex.eSolution.ePayroll.BO.Code();

            obj.CODE = "SEC";
            obj.DESC = "SECTION";
            datas.Add(obj);

            ddlGroupBy.DataSource = datas;
            ddlGroupBy.DataBind();
        }

        /// <summary>
        /// Loads the companies for the session's profile code and country and binds ddlCompany. An
        /// ALL entry with an empty value is always placed first, even when the service returns no
        /// rows.
        /// </summary>
        protected void LoadData()
        {
            try
            {
                CompanyService.CompanyBALClient objBAL = new CompanyService.CompanyBALClient();
                BO.Profile objData = new BO.Profile();

                objData.Code = EPayrollSession.sCompanyProfileCode;
                objData.Country.Name = EPayrollSession.Country;
                DataTable dt = objBAL.LoadCompanyCodeAndNameByCountryAndProfileCode(objData, accesstoken).Tables[0];

                if (dt != null && dt.Rows.Count > 0)
                {
                    DataColumn column = dt.Columns.Add("DESC_CODE");
                    // The computed column shows the name followed by the code in brackets. If the
                    // second column holds North Branch and the first holds C01, the entry reads
                    // North Branch [C01]. This relies on the service returning the code first and
                    // the name second.
                    column.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

                    // Binding a DataTable goes through its DefaultView, so this sort by the name
                    // column orders the dropdown.
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                    ddlCompany.DataSource = dt;
                    ddlCompany.DataBind();

                    // Any ALL and NONE entries from the service are removed, so the only ALL left
                    // is the one inserted at the end.
                    ddlCompany.Items.Remove(ddlCompany.Items.FindByValue("ALL"));
                    ddlCompany.Items.Remove(ddlCompany.Items.FindByValue("NONE"));

                    // A blank entry from the service is kept only when ShowAllCompany is "1".
                    if (EPayrollSession.ShowAllCompany != "1")
                    {
                        ddlCompany.Items.Remove(string.Empty);
                    }
                }

                ddlCompany.Items.Insert(0, new ListItem("ALL", ""));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Maps a group code to the column name sent with the filter. CST maps to COST_CENTRE_CODE,
        /// and an empty or unknown code returns an empty string.
        /// </summary>
        protected string GetColumnName()
        {
            string colName = string.Empty;
            string value = ddlGroupBy.SelectedValue;
            switch (value)
            {
                case "DEP":
                    colName = "DEPARTMENT_CODE";
                    break;
                case "EDU":
                    colName = "EDUCATION_CODE";
                    break;
                case "OCU":
                    colName = "OCCUPATION_CODE";
                    break;
                case "SEC":
                    colName = "SECTION_CODE";
                    break;
                case "CST":
                    colName = "COST_CENTRE_CODE";
                    break;
            }

            return colName;
        }

        /// <summary>
        /// Choosing a group loads that category's active codes into ddlFilterBy with a blank first
        /// entry, which leaves the filter unset until the user picks one. Clearing the group
        /// empties and disables the filter. The grid is rebound either way.
        /// </summary>
        protected void ddlGroupBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (ddlGroupBy.SelectedValue == "")
                {
                    ddlFilterBy.Items.Clear();
                    ddlFilterBy.Enabled = false;
                }
                else
                {
                    BO.Code objData = new BO.Code();
                    objData.Category.Code = ddlGroupBy.SelectedValue;
                    objData.IsActive = 1;

                    CodeService.CodeBALClient objBAL = new CodeService.CodeBALClient();
                    // Only codes marked active (IsActive = 1) for the chosen category are offered.
                    DataTable dt = objBAL.LoadCodeandDescriptionbyCategoryandIsActive(objData, accesstoken).Tables[0];

                    ddlFilterBy.DataSource = dt;
                    ddlFilterBy.DataBind();
                    ddlFilterBy.Items.Insert(0, new ListItem("", ""));
                    ddlFilterBy.SelectedValue = "";
                    ddlFilterBy.Enabled = true;
                }

                GetAllEmployee();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// A filter change only rebinds the grid; the filter value is read in GetAllEmployee when a
        /// group is chosen.
        /// </summary>
        protected void ddlFilterBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetAllEmployee();
        }

        /// <summary>
        /// The choice is kept in Session so Page_Load can restore it on the next first load of this
        /// page.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["companyselected"] = ddlCompany.SelectedValue;
            GetAllEmployee();
        }

        /// <summary>
        /// Saves the current subject and body to the user's template file, then deletes the mode's
        /// old cookie by sending it back already expired. It then shows results left in Session by
        /// the send engines and, when a sent listing exists, streams the report. Only P, I, PEN and
        /// IEN get a cookie name here, so the handler expects one of those modes.
        /// </summary>
        protected void btnGetSetCookies_Click(object sender, EventArgs e)
        {
            string subject = !string.IsNullOrEmpty(txtSubject.Text.Trim()) ? txtSubject.Text.Trim() : "";
            string body = !string.IsNullOrEmpty(txtBody.Text.Trim()) ? txtBody.Text.Trim() : "";
            HttpCookie emailPayslip = null;
            if (EmailType == "P")
            {
                emailPayslip = new System.Web.HttpCookie("payslip_email_cookies");
            }
            else if (EmailType == "I")
            {
                emailPayslip = new System.Web.HttpCookie("iras_email_cookies");
            }
            else if (EmailType == "PEN")
            {
                emailPayslip = new System.Web.HttpCookie("payslip_email_cookies_pen");
            }
            else if (EmailType == "IEN")
            {
                emailPayslip = new System.Web.HttpCookie("iras_email_cookies_ien");
            }
            // The text boxes are written to the template file first, so the template survives even
            // though the cookie is removed below.
            WriteIntoNotePad(subject, body, "W", EmailType);
            emailPayslip.Values["subject"] = string.Empty;
            emailPayslip.Values["body"] = string.Empty;
            // An expiry in the past makes the browser drop the cookie, and the empty values keep
            // the old text out of the response.
            emailPayslip.Expires = DateTime.Now.AddDays(-1d);//remove the cookies
            // The cookie is marked Secure only when forms authentication requires SSL and this
            // request arrived over HTTPS.
            if (System.Web.Security.FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                emailPayslip.Secure = true;
            }
            Response.AppendCookie(emailPayslip);

            // hfMessageLog, when the client has filled it, replaces the log box text; the engines
            // clear it on completion.
            if (hfMessageLog.Value != string.Empty)
            {
                txtLogMessageBox.Text = hfMessageLog.Value;
            }

            // The engines set completed to T after their audit step. Both Session values are
            // cleared below, so the message and log appear only once.
            if (Session["completed"] != null && Session["completed"].ToString() == "T")
            {
                MsgBoxPayroll(Page, MessageIcon.Success, "Process completed.");
                if (Session["Sbsent_Message"] != null)
                {
                    txtLogMessageBox.Text = Session["Sbsent_Message"].ToString();
                }
            }

            Session["Sbsent_Message"] = null;
            Session["completed"] = null;
            // GeneratePdfReport writes the file into this response. The listing is cleared so a
            // later click does not download it again.
            if (Session["sb_sent_email_listing"] != null)
            {
                GeneratePdfReport();
                Session["sb_sent_email_listing"] = null;
            }
        }

        /// <summary>
        /// The cycle is one of the inputs to the employee query, so changing it rebinds the grid.
        /// </summary>
        protected void ddlCycle_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetAllEmployee();
        }

        /// <summary>
        /// Form-type changes rebuild IrasType inside GetAllEmployee and rebind the IRAS grid.
        /// </summary>
        protected void chkIrasItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetAllEmployee();
        }

        protected void ExecuteEngineIrasEmail(EO.Web.ProgressTaskEventArgs e)
        {
            Session["sb_sent_email_listing"] = null;
            txtLogMessageBox.Text = string.Empty;
            StringBuilder sbMsgEmail = new StringBuilder();
            StringBuilder sbMsgInvalidEmail = new StringBuilder();
            StringBuilder sbMsgPassword = new StringBuilder();
            StringBuilder sbMsgFileNotFound = new StringBuilder();
            StringBuilder sbMsgEmailBody = new StringBuilder();

            bool isMissingEmail = false;
            bool isMissingPassword = false;
            bool isInvaidEmail = false;

            // ePass is built below into the quoted employee-number list that GetEIrasData
            // receives.
            string ePass = string.Empty;

            BO.EIrasItems eIrasItemsObj = new BO.EIrasItems();
            List<BO.EIrasItems> eIrasItems = new List<BO.EIrasItems>();
            List<BO.EIrasItems> tempIrasItems = new List<BO.EIrasItems>();


            Core.BaseAdapter va = new Core.BaseAdapter();
            string isUseEmodule = va.LoadSetupParam("mail_using_emodule_config", EPayrollSession.PROGRAM).ToString().Trim();
            string smtpType = va.LoadCfgParamDesc("smtp_type", "SYSTEM").ToString().Trim();
            DataTable dtLog = CreateEmptyDatatable();

            // For Malaysia the token carries the email_ea setting through the data load; it is put
            // back to the email_payslip value after GetEIrasData.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                Core.BaseAdapter BA = new Core.BaseAdapter();
                string Email_ea_ps = BA.LoadSetupParamDescNoUpper("email_ea", EPayrollSession.PROGRAM).ToLower().Trim();

                accesstoken.EmsApprovalEmail = Email_ea_ps;
            }

            if (EmailType == "P" || EmailType == "I")
            {
                if (Environment.Is64BitProcess)
                {
                    if (!System.IO.File.Exists(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll")))
                    {
                        e.UpdateProgress(999, "PDF Library is missing.");
                        return;
                    }
                }
                else
                {
                    if (!System.IO.File.Exists(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll")))
                    {
                        e.UpdateProgress(999, "PDF Library is missing.");
                        return;
                    }
                }
            }

            // The checked grid rows, one per employee and form type, feed both the validation
            // passes and the type filter further down.
            eIrasItems = ReadFromIrasGridView();

            sbMsgEmail.Append("Email Required");
            sbMsgEmail.Append("\r\n");
            sbMsgEmail.Append("-------------");
            sbMsgEmail.Append("\r\n");
            sbMsgEmail.Append("\r\n");

            for (int i = 0; i < eIrasItems.Count; i++)
            {
                eIrasItemsObj = eIrasItems[i];
                if (eIrasItemsObj.EMAIL.Trim() == string.Empty)
                {
                    sbMsgEmail.Append(eIrasItemsObj.EMPNO.ToString());
                    sbMsgEmail.Append(" - ");
                    sbMsgEmail.Append(eIrasItemsObj.EMP_NAME.ToString());
                    sbMsgEmail.Append("\r\n");

                    tempIrasItems.Add(eIrasItemsObj);
                    isMissingEmail = true;
                }
            }

            if (isMissingEmail)
            {
                sbMsgInvalidEmail.Append("\r\n");
                sbMsgInvalidEmail.Append("==============================");
                sbMsgInvalidEmail.Append("\r\n");
                sbMsgInvalidEmail.Append("\r\n");
            }

            sbMsgInvalidEmail.Append("Invalid Email");
            sbMsgInvalidEmail.Append("\r\n");
            sbMsgInvalidEmail.Append("-------------");
            sbMsgInvalidEmail.Append("\r\n");
            sbMsgInvalidEmail.Append("\r\n");

            for (int i = 0; i < eIrasItems.Count; i++)
            {
                eIrasItemsObj = eIrasItems[i];
                if (eIrasItemsObj.EMAIL.Trim() != string.Empty)
                {
                    bool valid = System.Text.RegularExpressions.Regex.IsMatch(eIrasItemsObj.EMAIL.Trim(),
                                @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z"
                                , System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    if (!valid)
                    {
                        sbMsgInvalidEmail.Append(eIrasItemsObj.EMPNO.ToString());
                        sbMsgInvalidEmail.Append(" - ");
                        sbMsgInvalidEmail.Append(eIrasItemsObj.EMP_NAME.ToString());
                        sbMsgInvalidEmail.Append(" - Email : " + eIrasItemsObj.EMAIL.Trim());
                        sbMsgInvalidEmail.Append("\r\n");

                        tempIrasItems.Add(eIrasItemsObj);
                        isInvaidEmail = true;
                    }
                }
            }

            if (isInvaidEmail)
            {
                sbMsgPassword.Append("\r\n");
                sbMsgPassword.Append("==============================");
                sbMsgPassword.Append("\r\n");
                sbMsgPassword.Append("\r\n");
            }

            sbMsgPassword.Append("Password Required");
            sbMsgPassword.Append("\r\n");
            sbMsgPassword.Append("----------------");
            sbMsgPassword.Append("\r\n");
            sbMsgPassword.Append("\r\n");

            // ePass starts with a quote, and each row adds its employee number followed by ','.
            // With A1 and B2 it becomes 'A1','B2',' and cutting the last two characters below
            // leaves 'A1','B2'. An employee checked for several forms appears once per form.
            ePass = "'";

            for (int i = 0; i < eIrasItems.Count; i++)
            {
                eIrasItemsObj = eIrasItems[i];
                if (eIrasItemsObj.PASSWORD.Trim() == string.Empty)
                {
                    sbMsgPassword.Append(eIrasItemsObj.EMPNO.ToString());
                    sbMsgPassword.Append(" - ");
                    sbMsgPassword.Append(eIrasItemsObj.EMP_NAME.ToString());
                    sbMsgPassword.Append("\r\n");

                    tempIrasItems.Add(eIrasItemsObj);
                    isMissingPassword = true;
                }

                ePass = ePass + eIrasItemsObj.EMPNO.Trim() + "','";
            }

            if (isMissingEmail)
            {
                e.UpdateProgress(0, sbMsgEmail.ToString());
            }
            if (isInvaidEmail)
            {
                e.UpdateProgress(0, sbMsgInvalidEmail.ToString());
            }
            if (isMissingPassword)
            {
                e.UpdateProgress(1, sbMsgPassword.ToString());
            }
            if (isMissingPassword || isInvaidEmail || isMissingEmail)
            {
                return;
            }
            else
            {

                if (tempIrasItems.Count > 0)
                {
                    foreach (BO.EIrasItems emp in tempIrasItems)
                    {
                        eIrasItems.Remove(emp);
                    }
                }

                string smtpServer = Lorrerex.WebUtil.LoginSession.SMTPServer;
                string smtpPort = EPayrollSession.SMTPPort;
                // IRAS modes always send from the session sender; txtFromEmail is not read here.
                string mailSender = EPayrollSession.MailSender;

                if (string.IsNullOrEmpty(smtpServer))
                {
                    txtLogMessageBox.Text = "Please setup the SmptServer ";
                }
                if (string.IsNullOrEmpty(smtpPort))
                {
                    smtpPort = "25";
                }
                if (string.IsNullOrEmpty(mailSender))
                {
                    txtLogMessageBox.Text += "Please setup the mail sender.";
                }
                if (!string.IsNullOrEmpty(txtLogMessageBox.Text))
                {
                    txtLogMessageBox.Text = "* " + txtLogMessageBox.Text;
                    e.UpdateProgress(0, txtLogMessageBox.Text);
                }
                else
                {
                    eIrasItems[0].Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                    eIrasItems[0].Cycle.Code = ddlCycle.SelectedValue;
                    EmployeeService.EmployeeBALClient objBal = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();

                    // A fresh EIrasItems object is the query for GetEIrasData. EMPNO holds the
                    // quoted employee list, TYPE the form-type list, COMPANY_CODE the selected
                    // company, and Period the login period, cycle and year.
                    eIrasItemsObj = new BO.EIrasItems();
                    eIrasItemsObj.EMPNO = ePass.Substring(0, ePass.Length - 2);

                    // IrasType is rebuilt from the checkbox list the same way as in
                    // GetAllEmployee, appended to the field's current value.
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        for (int i = 0; i < chkEAItem.Items.Count; i++)
                        {
                            if (chkEAItem.Items[i].Selected) IrasType = IrasType + chkEAItem.Items[i].Value + "','";
                        }
                    }
                    else
                    {
                        for (int i = 0; i < chkIrasItems.Items.Count; i++)
                        {
                            if (chkIrasItems.Items[i].Selected) IrasType = IrasType + chkIrasItems.Items[i].Value + "','";
                        }

                        if (IrasType.Contains("1")) IrasType += "6','";
                    }

                    if (IrasType != string.Empty)
                    {
                        // Cutting three characters removes the final ',' separator. When no type
                        // is checked, TYPE and COMPANY_CODE stay unset here; the company is still
                        // set below when one is chosen.
                        eIrasItemsObj.TYPE = IrasType.Substring(0, IrasType.Length - 3);
                        eIrasItemsObj.COMPANY_CODE = ddlCompany.SelectedValue;
                    }

                    eIrasItemsObj.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                    eIrasItemsObj.Period.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;
                    eIrasItemsObj.Period.Year = Lorrerex.WebUtil.LoginSession.Year;

                    if (ddlCompany.SelectedValue != string.Empty) eIrasItemsObj.COMPANY_CODE = ddlCompany.SelectedValue;
                    DataTable data = objBal.GetEIrasData(eIrasItemsObj, accesstoken).Tables[0];

                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        accesstoken.EmsApprovalEmail = IsUsePersonalEmail;
                    }

                    sbMsgFileNotFound.Append("E-IRAS not found........");
                    sbMsgFileNotFound.Append("\r\n");
                    // If no data comes back, the run ends with a message and writes no audit row
                    // and no Session listing.
                    if (data == null || data.Rows.Count <= 0)
                    {
                        sbMsgFileNotFound.Append("\r\n");
                        e.UpdateProgress(0, "Data not found.");

                        sbMsgEmailBody.Append("Data not found.");
                    }
                    else
                    {
                        DataView viewAll = new DataView(data);
                        // One row per distinct employee (number, name, password, address) drives
                        // the loop, while data keeps one row per form and company.
                        DataTable dt = viewAll.ToTable(true, "EMP_NO", "EMP_NAME", "E_PASS", "EMAIL_AC_NO");
                        pbProcessStatus.Minimum = 0;
                        // This engine scales progress to 0–100 itself. With 4 employees, j = 1
                        // gives 25 and j = 4 gives 100.
                        pbProcessStatus.Maximum = 100;
                        int maxCount = dt.Rows.Count;

                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            e.UpdateProgress(0, "\r\n\r\nEmail EA start sending...\r\n");

                            sbMsgEmailBody.Append("\r\n\r\nEmail EA start sending...\r\n\r\n");
                        }
                        else
                        {
                            e.UpdateProgress(0, "\r\n\r\nEmail IRAS start sending...\r\n");

                            sbMsgEmailBody.Append("\r\n\r\nEmail IRAS start sending...\r\n\r\n");
                        }

                        // j counts from 1, so it serves both as the row index plus one and as the
                        // number shown in the progress log.
                        for (int j = 1; j <= dt.Rows.Count; j++)
                        {
                            DataTable tempdt = new DataTable();

                            string empNo = dt.Rows[j - 1]["EMP_NO"].ToString().Trim();
                            string empName = dt.Rows[j - 1]["EMP_NAME"].ToString().Trim();
                            string ePassword = dt.Rows[j - 1]["E_PASS"].ToString().Trim();
                            string eMail = dt.Rows[j - 1]["EMAIL_AC_NO"].ToString().Trim();

                            // empNo comes from data itself, so this query has at least one row.
                            // CopyToDataTable needs that, because it throws on an empty sequence.
                            var query = from myRow in data.AsEnumerable() where myRow.Field<string>("EMP_NO") == empNo select myRow;

                            if (query != null)
                                tempdt = query.CopyToDataTable();

                            // When the employee has checked grid rows, form rows whose TYPE is not
                            // among them are deleted, so only the chosen forms are sent. With no
                            // matching grid rows, nothing is filtered.
                            List<BO.EIrasItems> tempTypes = eIrasItems.FindAll(x => x.EMPNO.Trim() == empNo);

                            if (tempTypes != null && tempTypes.Count > 0)
                            {
                                for (int i = tempdt.Rows.Count - 1; i >= 0; i--)
                                {
                                    var rowExist = new Lorrerex.eSolution.ePayroll.BO.EIrasItems();
                                    rowExist = tempTypes.Find(x => x.TYPE == tempdt.Rows[i]["TYPE"].ToString());

                                    if (rowExist == null)
                                        tempdt.Rows[i].Delete();
                                }

                                // AcceptChanges removes the deleted rows from the table, so the
                                // count check and the company queries below see only the rows that
                                // were kept.
                                tempdt.AcceptChanges();
                            }
                            // An employee left with no form rows is skipped without a progress
                            // line.
                            if (tempdt == null || tempdt.Rows.Count == 0)
                            {
                                continue;
                            }

                            int percent = Convert.ToInt32(j * pbProcessStatus.Maximum / maxCount);
                            DataView view = new DataView(tempdt);
                            // One mail goes out per company: forms under two company codes produce
                            // two mails, each with that company's name in the tokens.
                            DataTable distinctValues = view.ToTable(true, "COMPANY_CODE", "COMPANYNAME");
                            DataTable attachmentTable = new DataTable();

                            if (distinctValues != null && distinctValues.Rows.Count > 0)
                            {
                                for (int k = 0; k < distinctValues.Rows.Count; k++)
                                {
                                    if (EmailType == "I")
                                    {
                                        string domain = string.Empty;
                                        string body = string.Empty;
                                        string filePath = string.Empty;
                                        string com = distinctValues.Rows[k]["COMPANY_CODE"].ToString().Trim();
                                        string comName = distinctValues.Rows[k]["COMPANYNAME"].ToString().Trim();

                                        var query2 = from myRow in tempdt.AsEnumerable() where myRow.Field<string>("COMPANY_CODE").Trim() == com select myRow;
                                        // attachmentTable holds this employee's form rows for one
                                        // company; each row with a non-empty REPORT becomes one
                                        // attachment.
                                        attachmentTable = query2.CopyToDataTable();

                                        if (attachmentTable != null && attachmentTable.Rows.Count > 0)
                                        {
                                            body = txtBody.Text.Trim() == string.Empty ? "Please check the attachment.Thanks." : txtBody.Text.Trim();
                                            body = body.Replace("{#COM}", comName);
                                            body = body.Replace("{#EMPNO}", empNo);
                                            body = body.Replace("{#EMPNAME}", empName);
                                            body = body.Replace("{#PERIOD}", Lorrerex.WebUtil.LoginSession.Period);
                                            body = body.Replace("{#CYCLE}", ddlCycle.SelectedValue);
                                            body = body.Replace("{#YEAR}", Lorrerex.WebUtil.LoginSession.Year);
                                            body = body.Replace("\r\n", "<br>");

                                            if (EPayrollSession.IsTimesSolution)
                                                domain = Lorrerex.WebUtil.LoginSession.Domain + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Login.aspx";
                                            else
                                                domain = Lorrerex.WebUtil.LoginSession.Domain + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Login.aspx";
                                            body = body.Replace("{#URL}", domain);
                                            // A blank subject gets a fixed default; the tokens are
                                            // the same as for the body, without the line-break
                                            // conversion.
                                            string subject = txtSubject.Text.Trim() == string.Empty ? "Iras for <#PERIOD>." : txtSubject.Text.Trim();
                                            subject = subject.Replace("{#COM}", comName);
                                            subject = subject.Replace("{#EMPNO}", empNo);
                                            subject = subject.Replace("{#EMPNAME}", empName);
                                            subject = subject.Replace("{#PERIOD}", Lorrerex.WebUtil.LoginSession.Period);
                                            subject = subject.Replace("{#CYCLE}", ddlCycle.SelectedValue);
                                            subject = subject.Replace("{#YEAR}", Lorrerex.WebUtil.LoginSession.Year);

                                            // One connection is opened per company mail, for the
                                            // sender's logging.
                                            OpenDB();

                                            WebUtil.Email irasMail = new Lorrerex.WebUtil.Email();
                                            WebUtil.Email.Parameter netMailSender = new Lorrerex.WebUtil.Email.Parameter();

                                            int kSubLoopLength = attachmentTable.Rows.Count;
                                            // The attachment array is sized to the row count. Rows
                                            // with an empty REPORT leave a null slot, which the
                                            // dispose loops skip.
                                            netMailSender.NetMailAttachmentList = new Attachment[kSubLoopLength];
                                            netMailSender.AttachmentType = WebUtil.Email.AttachmentType.ReportFileStreamPath;
                                            for (int k2 = 0; k2 < kSubLoopLength; k2++)
                                            {
                                                if (attachmentTable.Rows[k2]["REPORT"].ToString().Trim() == string.Empty)
                                                    continue;

                                                // The file name is <empno>_<IRAS
                                                // value>_<company>.pdf, with '/' in the number
                                                // replaced by '_'. The cleanup below deletes only
                                                // the suffixes IR8A, IR8S, A8A, A8B and HIS.
                                                string fileType = "_" + attachmentTable.Rows[k2]["IRAS"].ToString().Trim();

                                                Byte[] fileBytes = attachmentTable.Rows[k2]["REPORT"] as Byte[];
                                                filePath = "~/" + FolderName + empNo.Replace('/', '_') + fileType + "_" + com + ".pdf";

                                                // A forced collection before re-creating the file
                                                // lets objects from earlier iterations release any
                                                // handle on a file with the same name.
                                                GC.Collect();
                                                GC.WaitForPendingFinalizers();

                                                using (System.IO.FileStream fs = System.IO.File.Create(Server.MapPath(filePath)))
                                                {
                                                    byte[] Bytes = Convert.FromBase64String(Convert.ToBase64String(fileBytes));
                                                    fs.Write(Bytes, 0, fileBytes.Length);
                                                    fs.Close();

                                                    if (EPayrollSession.Customize_Company != "BS")
                                                    {
                                                        // The same password rule as the payslip engines
                                                        // applies here: values over 15 characters are
                                                        // decrypted, with Rijndael for setting "1" and AES
                                                        // otherwise.
                                                        if (EPayrollSession.EncryptEPayslip)
                                                        {
                                                            if (ePassword != null && ePassword.Length > 15)
                                                            {
                                                                if (Lorrerex.WebUtil.LoginSession.RijndaelPwdEncrypt == "1")
                                                                {
                                                                    WebUtil.RijndaelEncrypt enPass = new Lorrerex.WebUtil.RijndaelEncrypt();
                                                                    ePassword = enPass.Decrypting(ePassword);
                                                                }
                                                                else if (Lorrerex.WebUtil.LoginSession.RijndaelPwdEncrypt == "2" || EPayrollSession.EncryptEPayslip)
                                                                {
                                                                    ePassword = Lorrerex.Misc.Utils.EncryptUtil.AesDecrypt(ePassword);
                                                                }
                                                            }
                                                        }


                                                        // The PDF is reopened from disk, encrypted with the
                                                        // employee's password as the open password, and
                                                        // saved over itself, unless the customisation is BS.
                                                        PDFLibrary objPDF;

                                                        if (Environment.Is64BitProcess)
                                                        {
                                                            objPDF = new PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));
                                                        }
                                                        else
                                                        {
                                                            objPDF = new PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));
                                                        }
                                                        objPDF.UnlockKey("DEBENU_UNLOCK_KEY_PLACEHOLDER");
                                                        objPDF.LoadFromFile(Server.MapPath(filePath), "");
                                                        objPDF.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1);
                                                        objPDF.Encrypt("PDF_OWNER_PASSWORD_PLACEHOLDER", ePassword, 2,
                                                        objPDF.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1));
                                                        objPDF.SaveToFile(Server.MapPath(filePath));

                                                        int lastErrorCode = objPDF.LastErrorCode();
                                                    }

                                                    // The Attachment opens the finished file. It is
                                                    // disposed after sending so the deletes below can
                                                    // remove the file.
                                                    netMailSender.NetMailAttachmentList[k2] = new Attachment(Server.MapPath(filePath));
                                                }
                                            }

                                            if (isUseEmodule == "1")
                                            {
                                                MailUtilAdapter mailUtilAdapter = new MailUtilAdapter
                                                {
                                                    mailUtilItem = new MailUtilAdapter.MailUtilItem
                                                    {
                                                        ServerIp = smtpServer,
                                                        ServerPort = smtpPort,
                                                        AuthPassword = EPayrollSession.SMTPAuthPwd,
                                                        AuthId = EPayrollSession.SMTPAuthID,
                                                        Method = smtpType,
                                                        EnableSsl = (EPayrollSession.SMTPSSL == "1"),
                                                        EnableAuthenticate = (EPayrollSession.SMTPAuth == "1"),
                                                        Subject = subject,
                                                        Body = body,
                                                        To = eMail,
                                                        Cc = string.Empty,
                                                        From = mailSender,
                                                        EnableLogging = true,
                                                        ExportFile = false
                                                    },
                                                    payrollMailLogAdapter = new PayrollMailLogAdapter
                                                    {
                                                        userId = EPayrollSession.sUserId,
                                                        transactionType = "Send",
                                                        action = (EPayrollSession.Country == "MALAYSIA") ? "Email EA" : "Email IRAS",
                                                        category = "System",
                                                        userIpAddress = GetIPV4Address(),
                                                    },
                                                    dbConn = DbConn,

                                                };

                                                // The e-module adapter takes every attachment of
                                                // this mail at once through MapAttachmentsToTuple,
                                                // instead of the single Attachment path the payslip
                                                // engines use.
                                                mailUtilAdapter.mailUtilItem.File = mailUtilAdapter.MapAttachmentsToTuple(netMailSender.NetMailAttachmentList);

                                                DataRow dr = dtLog.NewRow();

                                                bool isSendOut = mailUtilAdapter.SendEmailViaMailUtil();

                                                // On failure a Fail row is logged, and continue
                                                // jumps to the next company of this employee.
                                                if (!isSendOut)
                                                {
                                                    e.UpdateProgress(100, "Error:" + empNo + "\r\n" + mailUtilAdapter.responseMessage);
                                                    dr["EMP_NO"] = empNo;
                                                    dr["EMP_NAME"] = empName;
                                                    dr["EMAIL"] = eMail;
                                                    dr["COMPANY"] = comName;
                                                    dr["STATUS"] = "Fail";
                                                    dtLog.Rows.Add(dr);
                                                    continue;
                                                }
                                                else
                                                {
                                                    dr["EMP_NO"] = empNo;
                                                    dr["EMP_NAME"] = empName;
                                                    dr["EMAIL"] = eMail;
                                                    dr["COMPANY"] = comName;
                                                    dr["STATUS"] = "Success";
                                                    dtLog.Rows.Add(dr);
                                                }

                                                // Disposing each attachment closes its file stream;
                                                // the null check skips the slots of rows without a
                                                // report.
                                                if (netMailSender.NetMailAttachmentList != null && netMailSender.NetMailAttachmentList.Length > 0)
                                                {
                                                    for (int k2 = 0; k2 < netMailSender.NetMailAttachmentList.Length; k2++)
                                                    {
                                                        if (netMailSender.NetMailAttachmentList[k2] != null)
                                                        {
                                                            netMailSender.NetMailAttachmentList[k2].Dispose();
                                                        }
                                                    }
                                                }

                                                CloseDB();

                                            }
                                            else
                                            {
                                                // The WebUtil.Email path reuses the Parameter object
                                                // that already holds the attachment list, and adds
                                                // the server, message and log settings.
                                                netMailSender.DbConn = DbConn;
                                                netMailSender.IsSaveLog = true;
                                                netMailSender.MailServerIP = smtpServer;
                                                netMailSender.MailServerPort = smtpPort;
                                                netMailSender.EnableSSL = (EPayrollSession.SMTPSSL == "1");
                                                netMailSender.From = mailSender;
                                                netMailSender.To = eMail;
                                                netMailSender.CC = string.Empty;
                                                netMailSender.Subject = subject;
                                                netMailSender.Body = body;
                                                netMailSender.EnableAuthentication = (EPayrollSession.SMTPAuth == "1");
                                                netMailSender.LoginId = EPayrollSession.SMTPAuthID;
                                                netMailSender.LoginName = EPayrollSession.SMTPAuthName;
                                                netMailSender.LoginPwd = EPayrollSession.SMTPAuthPwd;
                                                netMailSender.Log.EmpNo = EPayrollSession.sUserId;
                                                netMailSender.Log.Trans = "Send";
                                                if (EPayrollSession.Country == "MALAYSIA")
                                                    netMailSender.Log.Action = "Email EA";
                                                else
                                                    netMailSender.Log.Action = "Email IRAS";
                                                netMailSender.Log.Category = "System";
                                                netMailSender.Log.IP = GetIPV4Address();

                                                DataRow dr = dtLog.NewRow();

                                                bool isSendOut = irasMail.Send(netMailSender);

                                                if (!isSendOut)
                                                {
                                                    e.UpdateProgress(100, "Error:" + empNo + "\r\n" + irasMail.ErrMsg);
                                                    dr["EMP_NO"] = empNo;
                                                    dr["EMP_NAME"] = empName;
                                                    dr["EMAIL"] = eMail;
                                                    dr["COMPANY"] = comName;
                                                    dr["STATUS"] = "Fail";
                                                    dtLog.Rows.Add(dr);
                                                    continue;
                                                }
                                                else
                                                {
                                                    dr["EMP_NO"] = empNo;
                                                    dr["EMP_NAME"] = empName;
                                                    dr["EMAIL"] = eMail;
                                                    dr["COMPANY"] = comName;
                                                    dr["STATUS"] = "Success";
                                                    dtLog.Rows.Add(dr);
                                                    CloseDB();
                                                }

                                                if (netMailSender.NetMailAttachmentList != null && netMailSender.NetMailAttachmentList.Length > 0)
                                                {
                                                    for (int k2 = 0; k2 < netMailSender.NetMailAttachmentList.Length; k2++)
                                                    {
                                                        if (netMailSender.NetMailAttachmentList[k2] != null)
                                                        {
                                                            netMailSender.NetMailAttachmentList[k2].Dispose();
                                                        }
                                                    }
                                                }

                                            }
                                        }

                                        // Per-company cleanup of the form files this employee
                                        // produced, matched by the fixed suffixes.
                                        DeleteAttachmentFileByFileName("../../" + FolderName, empNo.Replace('/', '_') + "_IR8A_" + com + ".pdf");
                                        DeleteAttachmentFileByFileName("../../" + FolderName, empNo.Replace('/', '_') + "_IR8S_" + com + ".pdf");
                                        DeleteAttachmentFileByFileName("../../" + FolderName, empNo.Replace('/', '_') + "_A8A_" + com + ".pdf");
                                        DeleteAttachmentFileByFileName("../../" + FolderName, empNo.Replace('/', '_') + "_A8B_" + com + ".pdf");
                                        DeleteAttachmentFileByFileName("../../" + FolderName, empNo.Replace('/', '_') + "_HIS_" + com + ".pdf");
                                    }

                                    string URL = string.Empty;

                                    // IEN sends one text-only notification per company, with the
                                    // same tokens and defaults; no files are written or attached.
                                    if (EmailType == "IEN")
                                    {
                                        string com = distinctValues.Rows[k]["COMPANY_CODE"].ToString().Trim();
                                        string comName = distinctValues.Rows[k]["COMPANYNAME"].ToString().Trim();

                                        var query2 = from myRow in tempdt.AsEnumerable() where myRow.Field<string>("COMPANY_CODE") == com select myRow;
                                        attachmentTable = query2.CopyToDataTable();

                                        if (attachmentTable != null && attachmentTable.Rows.Count > 0)
                                        {
                                            string body = txtBody.Text.Trim() == string.Empty ? "Please check the attachment.Thanks." : txtBody.Text.Trim();
                                            body = body.Replace("{#COM}", comName);
                                            body = body.Replace("{#EMPNO}", empNo);
                                            body = body.Replace("{#EMPNAME}", empName);
                                            body = body.Replace("{#PERIOD}", Lorrerex.WebUtil.LoginSession.Period);
                                            body = body.Replace("{#CYCLE}", ddlCycle.SelectedValue);
                                            body = body.Replace("{#YEAR}", Lorrerex.WebUtil.LoginSession.Year);
                                            body = body.Replace("\r\n", "<br>");

                                            if (EPayrollSession.IsTimesSolution)
                                                URL = Lorrerex.WebUtil.LoginSession.Domain + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Login.aspx";
                                            else
                                                URL = Lorrerex.WebUtil.LoginSession.Domain + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Login.aspx";

                                            body = body.Replace("{#URL}", URL);

                                            string subject = txtSubject.Text.Trim() == string.Empty ? "Iras for <#PERIOD>." : txtSubject.Text.Trim();
                                            subject = subject.Replace("{#COM}", comName);
                                            subject = subject.Replace("{#EMPNO}", empNo);
                                            subject = subject.Replace("{#EMPNAME}", empName);
                                            subject = subject.Replace("{#PERIOD}", Lorrerex.WebUtil.LoginSession.Period);
                                            subject = subject.Replace("{#CYCLE}", ddlCycle.SelectedValue);
                                            subject = subject.Replace("{#YEAR}", Lorrerex.WebUtil.LoginSession.Year);

                                            // The connection opened here is closed in the success
                                            // branches below.
                                            OpenDB();

                                            if (isUseEmodule == "1")
                                            {
                                                MailUtilAdapter mailUtilAdapter = new MailUtilAdapter
                                                {
                                                    mailUtilItem = new MailUtilAdapter.MailUtilItem
                                                    {
                                                        ServerIp = smtpServer,
                                                        ServerPort = smtpPort,
                                                        AuthPassword = EPayrollSession.SMTPAuthPwd,
                                                        AuthId = EPayrollSession.SMTPAuthID,
                                                        Method = smtpType,
                                                        EnableSsl = (EPayrollSession.SMTPSSL == "1"),
                                                        EnableAuthenticate = (EPayrollSession.SMTPAuth == "1"),
                                                        Subject = subject,
                                                        Body = body,
                                                        To = eMail,
                                                        Cc = string.Empty,
                                                        From = mailSender,
                                                        EnableLogging = true,
                                                        ExportFile = false
                                                    },
                                                    payrollMailLogAdapter = new PayrollMailLogAdapter
                                                    {
                                                        userId = EPayrollSession.sUserId,
                                                        transactionType = "Send",
                                                        action = (EPayrollSession.Country == "MALAYSIA") ? "EA Email Notification" : "IRAS Email Notification",
                                                        category = "System",
                                                        userIpAddress = GetIPV4Address(),
                                                    },
                                                    dbConn = DbConn,
                                                };

                                                DataRow dr = dtLog.NewRow();

                                                bool isSendOut = mailUtilAdapter.SendEmailViaMailUtil();

                                                if (!isSendOut)
                                                {
                                                    e.UpdateProgress(100, "Error:" + empNo + "\r\n" + mailUtilAdapter.responseMessage);
                                                    dr["EMP_NO"] = empNo;
                                                    dr["EMP_NAME"] = empName;
                                                    dr["EMAIL"] = eMail;
                                                    dr["COMPANY"] = comName;
                                                    dr["STATUS"] = "Fail";
                                                    dtLog.Rows.Add(dr);
                                                }
                                                else
                                                {
                                                    dr["EMP_NO"] = empNo;
                                                    dr["EMP_NAME"] = empName;
                                                    dr["EMAIL"] = eMail;
                                                    dr["COMPANY"] = comName;
                                                    dr["STATUS"] = "Success";
                                                    dtLog.Rows.Add(dr);
                                                    CloseDB();
                                                }
                                            }
                                            else
                                            {

                                                WebUtil.Email eMail1 = new Lorrerex.WebUtil.Email();
                                                WebUtil.Email.Parameter eParam1 = new Lorrerex.WebUtil.Email.Parameter();
                                                eParam1.DbConn = DbConn;
                                                eParam1.IsSaveLog = true;
                                                eParam1.MailServerIP = smtpServer;
                                                eParam1.MailServerPort = smtpPort;
                                                eParam1.EnableSSL = (EPayrollSession.SMTPSSL == "1");
                                                eParam1.From = mailSender;
                                                eParam1.To = eMail;
                                                eParam1.CC = string.Empty;
                                                eParam1.Subject = subject;
                                                eParam1.Body = body;
                                                eParam1.EnableAuthentication = (EPayrollSession.SMTPAuth == "1");
                                                eParam1.LoginId = EPayrollSession.SMTPAuthID;
                                                eParam1.LoginName = EPayrollSession.SMTPAuthName;
                                                eParam1.LoginPwd = EPayrollSession.SMTPAuthPwd;
                                                eParam1.Log.EmpNo = EPayrollSession.sUserId;
                                                eParam1.Log.Trans = "Send";
                                                if (EPayrollSession.Country == "MALAYSIA")
                                                    eParam1.Log.Action = "EA Email Notification";
                                                else
                                                    eParam1.Log.Action = "IRAS Email Notification";
                                                eParam1.Log.Category = "System";
                                                eParam1.Log.IP = GetIPV4Address();

                                                DataRow dr = dtLog.NewRow();

                                                bool isSendOut = eMail1.Send(eParam1);

                                                if (!isSendOut)
                                                {
                                                    e.UpdateProgress(100, "Error:" + empNo + "\r\n" + eMail1.ErrMsg);
                                                    dr["EMP_NO"] = empNo;
                                                    dr["EMP_NAME"] = empName;
                                                    dr["EMAIL"] = eMail;
                                                    dr["COMPANY"] = comName;
                                                    dr["STATUS"] = "Fail";
                                                    dtLog.Rows.Add(dr);
                                                }
                                                else
                                                {
                                                    dr["EMP_NO"] = empNo;
                                                    dr["EMP_NAME"] = empName;
                                                    dr["EMAIL"] = eMail;
                                                    dr["COMPANY"] = comName;
                                                    dr["STATUS"] = "Success";
                                                    dtLog.Rows.Add(dr);
                                                    CloseDB();
                                                }
                                            }
                                        }
                                    }

                                }

                                // The OK line is written for every employee that reaches this
                                // point, whatever the per-company send results; failures were
                                // already reported above.
                                string msg = "[" + empNo + "] - " + empName + " [OK].\r\n";
                                e.UpdateProgress(percent, "@" + j + " : " + msg);
                                sbMsgEmailBody.Append("@" + j + " : " + msg + "\r\n");

                                if (EmailType == "I")
                                {
                                    if (System.Configuration.ConfigurationManager.AppSettings["SendEmailThreadInSecond"] != null)
                                    {
                                        int SendEmailThreadInSecondCutoff = (System.Configuration.ConfigurationManager.AppSettings["SendEmailThreadInSecond"].ToString() == string.Empty) ? 0 : Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["SendEmailThreadInSecond"].ToString());
                                        if (SendEmailThreadInSecondCutoff > 0)
                                            System.Threading.Thread.Sleep(SendEmailThreadInSecondCutoff * 1000);
                                    }
                                }

                            }
                        }



                        // Audit and completion run whenever data was found, even if every send
                        // failed.
                        AuditService.AuditBALClient objAuditBAL = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
                        BO.Audit objAudit = new BO.Audit();
                        objAudit.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                        objAudit.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;

                        // Malaysia is audited against TEASLIP with operation Send EA, and other
                        // countries against E_IRAS with Send Iras.
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            objAudit.NewValue = Lorrerex.eSolution.ePayroll.BO.Query.Encrypt_Audit("EA email.", accesstoken.IsEncrypt);
                            objAudit.Operation = "Send EA";
                            objAudit.TableName = "TEASLIP";
                            objAudit.FieldName = "TEASLIP";
                        }
                        else
                        {
                            objAudit.NewValue = Lorrerex.eSolution.ePayroll.BO.Query.Encrypt_Audit("Iras email.", accesstoken.IsEncrypt);
                            objAudit.Operation = "Send Iras";
                            objAudit.TableName = "E_IRAS";
                            objAudit.FieldName = "E_IRAS";
                        }

                        objAudit.User.UserID = EPayrollSession.sUserId;
                        objAudit.TranStamp = System.DateTime.Now;
                        objAudit.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                        objAuditBAL.InsertAuditMain(objAudit, accesstoken);

                        hfMessageLog.Value = "";
                        sbMsgEmailBody.Append("\r\nAll Email(s) sent successfully.");
                        Session["completed"] = "T";

                        e.UpdateProgress(100, "\r\n\r\nSend email process completed.\r\n");

                        sbMsgEmailBody.Append("\r\n\r\nSend email process completed.\r\n\r\n");

                        // The outcome table goes to Session for the report download in
                        // btnGetSetCookies_Click. The log text is not stored in Session by this
                        // engine.
                        Session["sb_sent_email_listing"] = dtLog;
                    }
                }
            }
        }

        /// <summary>
        /// Same hover highlighting as gvMain, for the IRAS grid rows.
        /// </summary>
        protected void gvIRAS_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chk = e.Row.FindControl("chkSelectMain") as CheckBox;
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");
            }
        }

        /// <summary>
        /// Fills the subject and body boxes with fixed texts for PEN, IEN and MEN; it writes
        /// nothing to the template file. REN has no predefined text, so the boxes stay unchanged in
        /// that mode.
        /// </summary>
        protected void btnSubjectBody_Click(object sender, EventArgs e)
        {
            if (EmailType == "PEN")
            {
                // These predefined texts use "{#URL}", the form that the send code replaces.
                txtSubject.Text = "Your latest online payslip is now ready to view";
                txtBody.Text = "Dear colleague\r\n\r\nYour latest payslip is ready to view online. \r\nSimply log-in to staff HRIS portal at {#URL}  and select “Payslip” from on the top navigation menu.\r\nPlease check your pay details on the payslip. If there are any discrepancies, kindly contact us immediately.\r\n\r\n\r\nThank you and have a nice day!";
            }

            if (EmailType == "IEN")
            {
                txtSubject.Text = "Your latest online IRAS form is now ready to view";
                txtBody.Text = "Dear colleague\r\n\r\nYour latest IRAS is ready to view online. \r\nSimply log-in to staff HRIS portal at {#URL}  and select “IRAS” from on the top navigation menu.\r\nPlease check your pay details on the IRAS. If there are any discrepancies, kindly contact us immediately.\r\n\r\n\r\nThank you and have a nice day!";
            }

            if (EmailType == "MEN")
            {
                // The mail-merge default uses the {#COM}, {#YEAR}, {#PERIOD}, {#EMPNAME} and
                // {#EMPNO} tokens.
                txtSubject.Text = "Mail Merge Notice: {#COM},{#YEAR}{#PERIOD}";
                txtBody.Text = "Dear {#EMPNAME} [{#EMPNO}],\r\n\r\nYou may now review your Mail Merge report year {#YEAR} report. \r\n\r\nThank you and have a nice day!";
            }
        }

        /// <summary>
        /// Looks up the selected company's name for the report header, sending ALL when the empty
        /// ALL entry is selected.
        /// </summary>
        protected string GetCompanyName()
        {
            BO.AccessToken objAccessToken = GetAccessToken();
            CompanyService.CompanyBALClient objComBl = new CompanyService.CompanyBALClient();
            BO.Company objComp = new BO.Company();
            objComp.Code = ddlCompany.SelectedValue;
            if (objComp.Code == string.Empty) objComp.Code = "ALL";

            return objComBl.LoadNamebyCode(objComp, objAccessToken);
        }

        /// <summary>
        /// Turns the Session outcome table into a downloadable report. It fills a FlexCel template
        /// with the table under the name dtMain and the header, date, user and company values, then
        /// writes an .xls for LORREVEX payslip modes or a PDF otherwise, and ends the response. A
        /// missing or empty table returns without output.
        /// </summary>
        protected void GeneratePdfReport()
        {
            DataTable dtMain = new DataTable();
            if (Session["sb_sent_email_listing"] != null) dtMain = (DataTable)Session["sb_sent_email_listing"];
            if (dtMain == null || dtMain.Rows.Count == 0)
                return;

            // The table is copied because a DataTable can belong to only one DataSet, and the
            // Session table may already sit in one, as the LORREVEX engine stores ds.Tables[0].
            DataTable dtTerminated = dtMain.Copy();
            dtMain.Dispose();

            // The month text is the current culture's month name cut to three letters, followed by
            // the login year; month 3 in an English culture gives Mar. The login month has to be 1
            // to 12.
            string monthName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(Convert.ToInt16(Lorrerex.WebUtil.LoginSession.Month)).Substring(0, 3) + " " + Lorrerex.WebUtil.LoginSession.Year;
            string reportHeader = "Sent Mail";

            // The header depends on the mode: a month for the payslip modes, a year for the
            // IRAS/EA modes, and the plain Sent Mail for any other mode.
            if (EmailType == "P")
                reportHeader = "Mail payslip for the month " + monthName + " successful send out employee listing";
            else if (EmailType == "PEN")
                reportHeader = "Mail payslip notification for the month " + monthName + " successful send out employee listing";
            else if (EmailType == "I")
            {
                string txtinfo = "Mail Iras";
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    txtinfo = "Mail EA";
                }
                reportHeader = txtinfo + " for the year " + Lorrerex.WebUtil.LoginSession.Year + " successful send out employee listing";
            }
            else if (EmailType == "IEN")
            {
                string txtinfo = "Mail Iras";
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    txtinfo = "Mail EA";
                }
                reportHeader = txtinfo + " notification for the year " + Lorrerex.WebUtil.LoginSession.Year + " successful send out employee listing";
            }

            DataSet ds = new DataSet();

            #region Set New Data Table For "NEW"

            // FlexCel binds the table under its TableName, so the template's data range has to use
            // the name dtMain.
            dtTerminated.TableName = "dtMain";
            ds.Tables.Add(dtTerminated);

            #endregion

            try
            {
                XlsFile xls = new XlsFile(true);
                string strTemplateFile = "../Upload/Template/SentEmailListReport.xls";

                // The LORREVEX layout has its own landscape template with the extra columns from
                // CreateEmptyDatatable. It is delivered as .xls for payslip modes.
                if (EPayrollSession.Customize_Company == "LORREVEX") strTemplateFile = "../Upload/Template/SentEmailListReportLandScape.xls";

                if (!string.IsNullOrEmpty(strTemplateFile))
                {
                    // The template path is mapped relative to this page.
                    xls.Open(MapPath(strTemplateFile));

                    using (FlexCelReport report = new FlexCelReport())
                    {
                        report.AddTable(ds);
                        report.SetValue("MailHeader", reportHeader);
                        report.SetValue("Date", DateTime.Now);
                        report.SetValue("UserID", EPayrollSession.sUserId);
                        report.SetValue("CompanyName", GetCompanyName());
                        report.Run(xls);
                    }

                    if (xls != null)
                    {
                        // Only the LORREVEX payslip layout is delivered as a workbook; every other
                        // case goes through the PDF export below.
                        if (EPayrollSession.Customize_Company == "LORREVEX" && (EmailType == "P" || EmailType == "PEN"))
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                xls.Save(ms);
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + "SentEmailReport" + ".xls");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                // The hidden TokenValue's value is returned as the
                                // fileDownloadToken cookie together with the file.
                                Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                        }
                        else
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    // All fonts are replaced during export, and the first sheet is
                                    // printed to fit, with the vertical page count set to 0.
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    pdf.Workbook.PrintToFit = true;
                                    pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    ms.Position = 0;

                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "SentEmailReport" + ".pdf");
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    Response.End();
                                }
                            }
                        }
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!");
                    return;
                }

            }
            catch (Exception ex)
            {
                // An out-of-memory failure is recognised from the message text and reported as a
                // size warning; any other error shows its own message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!");
                    return;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                    return;
                }
            }
            Response.Flush();
            Response.End();
            dtMain = null;
            Session["sb_sent_email_listing"] = null;
        }

        /// <summary>
        /// Reads ("R") or writes ("W") the mode's template file. The file holds one pipe-separated
        /// record: subject|body, then the From address when ShowFromEmail is "1", then the REN
        /// recipients. Payslip and IRAS modes keep a per-user file under EmailPayslip/&lt;company
        /// key&gt;/&lt;user id&gt;/ and a company-wide file, both prefixed with the mode code. MEN
        /// and REN use SubjectAndBody.txt in their folder. Missing files are created empty before
        /// any read or write.
        /// </summary>
        private void WriteIntoNotePad(string sub, string body, string ReadWrite, string FileType)
        {
            bool isPayslipIras = false;

            if (EmailType != "MEN" && EmailType != "REN")
            {
                UserFolderName = "ePayroll/Upload/EmailPayslip/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/";
                // For payslip and IRAS modes this overwrites FolderName with the company template
                // folder for the rest of the request.
                FolderName = "ePayroll/Upload/EmailPayslip/" + GetAccessToken().CompanyKey + "/";
                isPayslipIras = true;
            }

            string path = Server.MapPath("../../" + FolderName);
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(Server.MapPath("../../" + FolderName));
            }

            if (isPayslipIras)
            {
                string userPath = Server.MapPath("../../" + UserFolderName);
                if (!System.IO.Directory.Exists(userPath))
                {
                    System.IO.Directory.CreateDirectory(Server.MapPath("../../" + UserFolderName));
                }
            }

            //Path of the file  
            string payslip_IrasFilePath = string.Empty;
            string personalFilePath = string.Empty;
            if(EmailType != "MEN" && EmailType != "REN")
            {
                payslip_IrasFilePath = Server.MapPath("~/ePayroll/Upload/EmailPayslip/" + GetAccessToken().CompanyKey + "/" + EmailType + "_SubjectAndBody.txt");
                personalFilePath = Server.MapPath("~/ePayroll/Upload/EmailPayslip/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/" + EmailType + "_SubjectAndBody.txt");
            }
            else
                payslip_IrasFilePath = Server.MapPath("~/" + FolderName + "SubjectAndBody.txt");

            // Disposing the stream from File.Create releases the new file at once, so the
            // StreamWriter or ReadAllText below can open it.
            if (!File.Exists(payslip_IrasFilePath))
                File.Create(payslip_IrasFilePath).Dispose();

            if (isPayslipIras)
            {
                if (!File.Exists(personalFilePath))
                    File.Create(personalFilePath).Dispose();
            }

            if (ReadWrite == "W")
            {
                // Writes go to the per-user file, which always exists after the step above, so the
                // company-wide file is written only in MEN and REN modes.
                if (isPayslipIras && File.Exists(personalFilePath))
                {
                    using (StreamWriter sw = new StreamWriter(personalFilePath, false))
                    {
                        string content = sub + "|" + body;

                        // The From field is written only while ShowFromEmail is "1", and the REN
                        // recipients always come last.
                        if (ShowFromEmail == "1") content += "|" + txtFromEmail.Text.Trim();

                        if (EmailType == "REN") content += "|" + txtEmail.Text.Trim();

                        sw.Write(content);
                    }
                }
                else if (File.Exists(payslip_IrasFilePath))
                {
                    using (StreamWriter sw = new StreamWriter(payslip_IrasFilePath, false))
                    {
                        string content = sub + "|" + body;

                        if (ShowFromEmail == "1") content += "|" + txtFromEmail.Text.Trim();

                        if (EmailType == "REN") content += "|" + txtEmail.Text.Trim();

                        sw.Write(content);
                    }
                }
            }

            if (ReadWrite == "R")
            {
                string str = "";
                if (isPayslipIras)
                {
                    // Reads prefer the user's own file and fall back to the company-wide file when
                    // the user's file is empty.
                    str = File.ReadAllText(personalFilePath);
                    if (str.Length == 0)
                        str = File.ReadAllText(payslip_IrasFilePath);
                }
                else
                {
                    str = File.ReadAllText(payslip_IrasFilePath);
                }

                if (str.Length > 0)
                {
                    // Angle brackets are turned into braces, so text stored as <#PERIOD> comes
                    // back as {#PERIOD}, the form the senders replace.
                    str = str.Replace('<', '{');
                    str = str.Replace('>', '}');
                    string[] strs = str.Split('|');
                    txtSubject.Text = strs[0].ToString().Trim();
                    txtBody.Text = strs[1].ToString().Trim();
                    int length = strs.Length;

                    // Optional fields are read by position from index 2. The reader's
                    // ShowFromEmail flag and mode must therefore match those used when the file
                    // was written; for example, subject|body|from|recipients is the layout for
                    // ShowFromEmail "1" in REN mode.
                    int ctr = 2;

                    if (ShowFromEmail == "1")
                    {
                        if (ctr < length)
                        {
                            txtFromEmail.Text = strs[ctr].ToString().Trim();
                            ctr++;
                        }

                        // An empty saved From address falls back to the session sender.
                        if (txtFromEmail.Text.Trim() == string.Empty) txtFromEmail.Text = EPayrollSession.MailSender;
                    }

                    if (EmailType == "REN")
                    {
                        if (ctr < length)
                        {
                            txtEmail.Text = strs[ctr].ToString().Trim();
                        }
                    }
                }
            }
        }

        protected void chkEAItem_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetAllEmployee();
        }

        /// <summary>
        /// Schema of the outcome listing written by ExecuteEngine and the IRAS engine: one row per
        /// send attempt, with STATUS Success or Fail.
        /// </summary>
        protected DataTable CreateEmptyDatatable()
        {
            DataTable dtLog = new DataTable();
            dtLog.Columns.Add(new DataColumn("EMP_NO", typeof(System.String)));
            dtLog.Columns.Add(new DataColumn("EMP_NAME", typeof(System.String)));
            dtLog.Columns.Add(new DataColumn("EMAIL", typeof(System.String)));
            dtLog.Columns.Add(new DataColumn("COMPANY", typeof(System.String)));
            dtLog.Columns.Add(new DataColumn("STATUS", typeof(System.String)));

            // The extra columns are added only for the LORREVEX payslip layout, to match
            // SentEmailListReportLandScape.xls.
            if (EPayrollSession.Customize_Company == "LORREVEX" && (EmailType == "P" || EmailType == "PEN"))
            {//Only for LORREVEX
                dtLog.Columns.Add("DIVISION_CODE", typeof(System.String));
                dtLog.Columns.Add("SECTION_CODE", typeof(System.String));
                dtLog.Columns.Add("DEPARTMENT_CODE", typeof(System.String));
                dtLog.Columns.Add("COST_CENTRE_CODE", typeof(System.String));
                dtLog.Columns.Add("CATEGORY_CODE", typeof(System.String));
                dtLog.Columns.Add("OCCUPATION_CODE", typeof(System.String));
                dtLog.Columns.Add("WORKGROUP", typeof(System.String));
                dtLog.Columns.Add("HIRED_DATE", typeof(System.String));
                dtLog.Columns.Add("TERMINATION_DATE", typeof(System.String));
                dtLog.Columns.Add("EMP_TYPE", typeof(System.String));
            }

            return dtLog;
        }

        /// <summary>
        /// This is the schema of the per-send log batch-inserted by the LORREVEX engine. Column names
        /// and types must match what EmailPayslipLogBatchInsertAndReturnEmployeeData expects.
        /// </summary>
        protected DataTable EmailLogDatatable()
        {
            DataTable dtLog = new DataTable("EMAIL_PAYSLIP_LOG");
            dtLog.Columns.Add(new DataColumn("EMP_NO", typeof(System.String)));
            dtLog.Columns.Add(new DataColumn("EMAIL", typeof(System.String)));
            dtLog.Columns.Add(new DataColumn("USERID", typeof(System.String)));
            dtLog.Columns.Add(new DataColumn("SEND_DATE", typeof(System.DateTime)));
            dtLog.Columns.Add(new DataColumn("PERIOD", typeof(System.String)));
            dtLog.Columns.Add("CYCLE", typeof(System.String));
            dtLog.Columns.Add("STATUS", typeof(System.String));
            return dtLog;
        }

        /// <summary>
        /// Reads the whole file into memory and returns it as Base64 text; a missing file makes
        /// File.ReadAllBytes throw.
        /// </summary>
        private string ConvertImageToBase64(string imagePath)
        {
            byte[] imageBytes = File.ReadAllBytes(imagePath);
            return Convert.ToBase64String(imageBytes);
        }

        /// <summary>
        /// Spells out a cycle code for the {#C-MMM yyyy} token and the LORREVEX file names. E gives
        /// END, M gives MID, S gives SPECIAL, B gives BONUS, and 1 to 5 give Cycle 1 to Cycle 5.
        /// Any other code, F included, gives an empty string, which leaves a leading space in those
        /// texts.
        /// </summary>
        public string GetCycle(string Cycle)
        {
            if (Cycle == "E") return "END";
            else if (Cycle == "M") return "MID";
            else if (Cycle == "S") return "SPECIAL";
            else if (Cycle == "B") return "BONUS";
            else if (Cycle == "1") return "Cycle 1";
            else if (Cycle == "2") return "Cycle 2";
            else if (Cycle == "3") return "Cycle 3";
            else if (Cycle == "4") return "Cycle 4";
            else if (Cycle == "5") return "Cycle 5";
            else return "";
        }

        /// <summary>
        /// This is the LORREVEX payslip engine. Unlike ExecuteEngine, it checks each employee as it
        /// goes, and logs every outcome (missing file, e-mail, password, send result) in a row
        /// instead of aborting the batch.
        /// </summary>
        protected void ExecuteEngineWithEmailLog(EO.Web.ProgressTaskEventArgs e)
        {
            // Every outcome, skips included, becomes a dtLog row, and all rows share the send time
            // captured once for the whole run.
            DataTable dtLog = EmailLogDatatable();
            DateTime tranDate = DateTime.Now;

            Session["sb_sent_email_listing"] = null;
            txtLogMessageBox.Text = string.Empty;
            StringBuilder sbMsgEmailBody = new StringBuilder();

            if (EmailType == "P")
            {
                if (Environment.Is64BitProcess)
                {
                    if (!System.IO.File.Exists(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll")))
                    {
                        e.UpdateProgress(999, "PDF Library is missing.");
                        return;
                    }
                }
                else
                {
                    if (!System.IO.File.Exists(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll")))
                    {
                        e.UpdateProgress(999, "PDF Library is missing.");
                        return;
                    }
                }
            }

            BO.EmailPayslip emailPayslipObj = new Lorrerex.eSolution.ePayroll.BO.EmailPayslip();
            List<BO.EmailPayslip> emailPayslips = new List<BO.EmailPayslip>();

            // Unlike ExecuteEngine, no checks run on the grid values; every checked employee goes
            // straight to GetTpayslip, and the checks happen per returned entry below.
            emailPayslips = GetCode();

            string smtpServer = Lorrerex.WebUtil.LoginSession.SMTPServer;
            string smtpPort = EPayrollSession.SMTPPort;
            string mailSender = txtFromEmail.Text.Trim();

            Core.BaseAdapter va = new Core.BaseAdapter();
            string isUseEmodule = va.LoadSetupParam("mail_using_emodule_config", EPayrollSession.PROGRAM).ToString().Trim();
            string smtpType = va.LoadCfgParamDesc("smtp_type", "SYSTEM").ToString().Trim();

            // With the From row hidden, the session sender replaces txtFromEmail, as in
            // ExecuteEngine.
            if (ShowFromEmail != "1") mailSender = EPayrollSession.MailSender;

            if (string.IsNullOrEmpty(smtpServer))
            {
                txtLogMessageBox.Text = "Please setup the Smtp Server ";
            }
            if (string.IsNullOrEmpty(smtpPort))
            {
                smtpPort = "25";
            }
            if (string.IsNullOrEmpty(mailSender))
            {
                txtLogMessageBox.Text += "Please setup the mail sender.";
            }
            if (!string.IsNullOrEmpty(txtLogMessageBox.Text))
            {
                txtLogMessageBox.Text = "* " + txtLogMessageBox.Text;
                e.UpdateProgress(0, txtLogMessageBox.Text);
            }
            else
            {
                // Period and cycle are set only on the first list entry before the whole list goes
                // to GetTpayslip.
                emailPayslips[0].Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                emailPayslips[0].Cycle.Code = ddlCycle.SelectedValue;

                EmployeeService.EmployeeBALClient objBal = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
                List<BO.EmailPayslip> result = new List<Lorrerex.eSolution.ePayroll.BO.EmailPayslip>();

                accesstoken.EmsApprovalEmail = IsUsePersonalEmail;
                result = objBal.GetTpayslip(emailPayslips, accesstoken);

                string imageHTML = string.Empty;
                if (txtBody.Text.Trim().Contains("{EmailBodyImage}") && imageUrl.Trim() != string.Empty)
                {
                    imageHTML = @"
                                <html>
                                    <body>
                                        <p><img  src='" + imageUrl + @"'  alt='Embedded Image'></p>
                                    </body>
                                </html>";
                }

                for (int j = 0; j < result.Count; j++)
                {
                    // tableName is the file stem: PAYSLIP_, the spelled-out cycle, a space, and
                    // the period as upper-case MMM yyyy. The employee number is prefixed later, so
                    // cycle E with a March period gives <empno>_PAYSLIP_END MAR followed by the
                    // year. The period must be in yyyyMM form, or ParseExact throws.
                    string tableName = "PAYSLIP_" + GetCycle(ddlCycle.SelectedValue).ToUpper() + " " + DateTime.ParseExact(Lorrerex.WebUtil.LoginSession.Period, "yyyyMM", null).ToString("MMM yyyy").ToUpper();
                    string domain = string.Empty;
                    // Same scaling as ExecuteEngine: j times the grid row count divided by the
                    // result count, with 0 raised to 2.
                    int percent = Convert.ToInt32(j * pbProcessStatus.Maximum / result.Count);
                    if (percent == 0) percent = 2;


                    // The identity columns are filled before any check, so every outcome row
                    // carries the employee, address, user, send time, period and cycle.
                    DataRow dr = dtLog.NewRow();
                    dr["EMP_NO"] = result[j].Empno;
                    dr["EMAIL"] = result[j].Email;
                    dr["USERID"] = EPayrollSession.sUserId;
                    dr["SEND_DATE"] = tranDate;
                    dr["PERIOD"] = Lorrerex.WebUtil.LoginSession.Period;
                    dr["CYCLE"] = ddlCycle.SelectedValue;

                    // An empty payslip is logged and skipped before any e-mail checks. The Azure
                    // "azure" marker is resolved later, before the file is written.
                    if (result[j].Tpayslip == null || result[j].Tpayslip.Length == 0)
                    {
                        dr["STATUS"] = "Payslip file not found";
                        dtLog.Rows.Add(dr);
                        e.UpdateProgress(percent, "@" + (j + 1) + " : [" + result[j].Empno + "] - " + result[j].Empname + " [Payslip file not found].\r\n");
                        sbMsgEmailBody.Append("@" + (j + 1) + " : [" + result[j].Empno + "] - " + result[j].Empname + " [Payslip file not found].\r\n");
                        continue;
                    }

                    // Address and password checks run per employee on the values the service
                    // returned, not on the grid's. Each failure is logged and skipped instead of
                    // stopping the batch.
                    if (result[j].Email.Trim() == string.Empty)
                    {
                        dr["STATUS"] = "Email required.";
                        dtLog.Rows.Add(dr);
                        e.UpdateProgress(percent, "@" + (j + 1) + " : [" + result[j].Empno + "] - " + result[j].Empname + " [Email required.].\r\n");
                        sbMsgEmailBody.Append("@" + (j + 1) + " : [" + result[j].Empno + "] - " + result[j].Empname + " [Email required.].\r\n");
                        continue;
                    }
                    else
                    {
                        if (result[j].Email.Trim() != string.Empty)
                        {
                            bool valid = System.Text.RegularExpressions.Regex.IsMatch(result[j].Email.Trim(),
                                        @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z"
                                        , System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            if (!valid)
                            {
                                dr["STATUS"] = "Invalid Email.";
                                dtLog.Rows.Add(dr);
                                e.UpdateProgress(percent, "@" + (j + 1) + " : [" + result[j].Empno + "] - " + result[j].Empname + " [Invalid Email].\r\n");
                                sbMsgEmailBody.Append("@" + (j + 1) + " : [" + result[j].Empno + "] - " + result[j].Empname + " [Invalid Email].\r\n");
                                continue;
                            }
                        }
                        // The ?? operator treats a null password as empty, so it is logged as
                        // Password required instead of throwing.
                        if ((result[j].Password ?? string.Empty).Trim() == string.Empty)
                        {
                            dr["STATUS"] = "Password required.";
                            dtLog.Rows.Add(dr);
                            e.UpdateProgress(percent, "@" + (j + 1) + " : [" + result[j].Empno + "] - " + result[j].Empname + " [Password required].\r\n");
                            sbMsgEmailBody.Append("@" + (j + 1) + " : [" + result[j].Empno + "] - " + result[j].Empname + " [Password required].\r\n");
                            continue;
                        }

                        string body = txtBody.Text.Trim() == string.Empty ? "Please check the attachment.Thanks." : txtBody.Text.Trim();
                        body = body.Replace("{#COM}", result[j].Companyname);
                        body = body.Replace("{#EMPNO}", result[j].Empno);
                        body = body.Replace("{#EMPNAME}", result[j].Empname);
                        body = body.Replace("{#PERIOD}", Lorrerex.WebUtil.LoginSession.Period);
                        body = body.Replace("{#CYCLE}", ddlCycle.SelectedValue);
                        body = body.Replace("{#YEAR}", Lorrerex.WebUtil.LoginSession.Year);
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            body = body.Replace("{#STORE}", result[j].EmailInfoExtend.CostCenter.Trim());
                            body = body.Replace("{#DEP}", result[j].EmailInfoExtend.Department.Trim());
                            body = body.Replace("{#C-MMM yyyy}", GetCycle(ddlCycle.SelectedValue).ToUpper() + " " + DateTime.ParseExact(Lorrerex.WebUtil.LoginSession.Period, "yyyyMM", null).ToString("MMM yyyy").ToUpper());
                        }
                        if (body.Contains("{EmailBodyImage}"))
                        {
                            body = body.Replace("{EmailBodyImage}", imageHTML);
                        }
                        if (EPayrollSession.IsTimesSolution)
                            domain = Lorrerex.WebUtil.LoginSession.Domain + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Login.aspx";
                        else
                            domain = Lorrerex.WebUtil.LoginSession.Domain + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Login.aspx";
                        body = body.Replace("{#URL}", domain);
                        body = body.Replace("\r\n", "<br>");

                        string subject = txtSubject.Text.Trim() == string.Empty ? "Payslip for <#PERIOD>." : txtSubject.Text.Trim();
                        subject = subject.Replace("{#COM}", result[j].Companyname);
                        subject = subject.Replace("{#EMPNO}", result[j].Empno);
                        subject = subject.Replace("{#EMPNAME}", result[j].Empname);
                        subject = subject.Replace("{#PERIOD}", Lorrerex.WebUtil.LoginSession.Period);
                        subject = subject.Replace("{#CYCLE}", ddlCycle.SelectedValue);
                        subject = subject.Replace("{#YEAR}", Lorrerex.WebUtil.LoginSession.Year);
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            subject = subject.Replace("{#STORE}", result[j].EmailInfoExtend.CostCenter.Trim());
                            subject = subject.Replace("{#DEP}", result[j].EmailInfoExtend.Department.Trim());
                            subject = subject.Replace("{#C-MMM yyyy}", GetCycle(ddlCycle.SelectedValue).ToUpper() + " " + DateTime.ParseExact(Lorrerex.WebUtil.LoginSession.Period, "yyyyMM", null).ToString("MMM yyyy").ToUpper());
                        }

                        Byte[] bReport = null;

                        bReport = result[j].Tpayslip;

                        if (isSaveToAzure == "1")
                        {
                            string blobFileName = "TPayslip_" + result[j].Empno + ".pdf";
                            string azureBlobFileName = azureStorageAdapter.SetBlobFileName(blobFileName, new string[] { "TPAYSLIP", Lorrerex.WebUtil.LoginSession.Period, ddlCycle.SelectedValue });

                            if (Encoding.ASCII.GetString(bReport) == "azure")
                            {
                                bReport = azureStorageAdapter.GetBlob(azureBlobFileName);
                            }
                        }

                        // The employee number, with '/' replaced by '_', becomes the prefix of the
                        // file stem.
                        tableName = result[j].Empno.Replace('/', '_') + "_" + tableName;


                        if (EmailType == "P")
                        {
                            // The file is written to the mode's per-user folder under the
                            // cycle-and-period name built above.
                            using (System.IO.FileStream fs = System.IO.File.Create(Server.MapPath("~/" + FolderName + tableName + ".pdf")))
                            {
                                byte[] fileBytes = Convert.FromBase64String(Convert.ToBase64String(bReport));
                                fs.Write(fileBytes, 0, bReport.Length);
                                fs.Close();

                                if (EPayrollSession.Customize_Company != "BS")
                                {
                                    string sPass = result[j].Password;


                                    if (EPayrollSession.EncryptEPayslip)
                                    {
                                        if (sPass != null && sPass.Length > 15)
                                        {
                                            if (Lorrerex.WebUtil.LoginSession.RijndaelPwdEncrypt == "1")
                                            {
                                                WebUtil.RijndaelEncrypt enPass = new Lorrerex.WebUtil.RijndaelEncrypt();
                                                sPass = enPass.Decrypting(sPass);
                                            }
                                            else if (Lorrerex.WebUtil.LoginSession.RijndaelPwdEncrypt == "2" || EPayrollSession.EncryptEPayslip)
                                            {
                                                sPass = Lorrerex.Misc.Utils.EncryptUtil.AesDecrypt(sPass);
                                            }
                                        }
                                    }

                                    PDFLibrary objPDF;

                                    if (Environment.Is64BitProcess)
                                    {
                                        objPDF = new PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));
                                    }
                                    else
                                    {
                                        objPDF = new PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));
                                    }

                                    objPDF.UnlockKey("DEBENU_UNLOCK_KEY_PLACEHOLDER");
                                    int loaded = objPDF.LoadFromFile(Server.MapPath("~/" + FolderName + tableName + ".pdf"), "");
                                    objPDF.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1);
                                    int encrypted = objPDF.Encrypt("PDF_OWNER_PASSWORD_PLACEHOLDER", sPass, 2,
                                    objPDF.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1));
                                    int saved = objPDF.SaveToFile(Server.MapPath("~/" + FolderName + tableName + ".pdf"));

                                    int lastErrorCode = objPDF.LastErrorCode();

                                    // On an encryption failure, the partial file is deleted, the
                                    // row is logged as Send Fail with the library's last error
                                    // code, and the loop continues with the next employee.
                                    if (loaded != 1 || encrypted != 1 || saved != 1)
                                    {
                                        DeleteAttachmentFileByFileName("../../" + FolderName, tableName + ".pdf");
                                        e.UpdateProgress(percent, "@" + (j + 1) + " : [" + result[j].Empno + "] - " + result[j].Empname + " ==> PDF encryption failed. Error code: " + lastErrorCode);
                                        dr["STATUS"] = "Send Fail";
                                        dtLog.Rows.Add(dr);
                                        continue;
                                    }
                                }

                                // The connection stays open through the send and is closed after
                                // the branch below.
                                OpenDB();

                                // Both the e-module path and the WebUtil.Email path attach the
                                // PDF.
                                if (isUseEmodule == "1")
                                {
                                    MailUtilAdapter mailUtilAdapter = new MailUtilAdapter
                                    {
                                        mailUtilItem = new MailUtilAdapter.MailUtilItem
                                        {
                                            ServerIp = smtpServer,
                                            ServerPort = smtpPort,
                                            AuthPassword = EPayrollSession.SMTPAuthPwd,
                                            AuthId = EPayrollSession.SMTPAuthID,
                                            Method = smtpType,
                                            EnableSsl = (EPayrollSession.SMTPSSL == "1"),
                                            EnableAuthenticate = (EPayrollSession.SMTPAuth == "1"),
                                            Subject = subject,
                                            Body = body,
                                            To = result[j].Email,
                                            Cc = string.Empty,
                                            From = mailSender,
                                            Attachment = Server.MapPath("~/" + FolderName + tableName + ".pdf"),
                                            EnableLogging = true,
                                            ExportFile = false
                                        },
                                        payrollMailLogAdapter = new PayrollMailLogAdapter
                                        {
                                            userId = EPayrollSession.sUserId,
                                            transactionType = "Send",
                                            action = "Email Payslip",
                                            category = "System",
                                            userIpAddress = GetIPV4Address(),
                                        },
                                        dbConn = DbConn,
                                    };

                                    bool isSendOut = mailUtilAdapter.SendEmailViaMailUtil();

                                    if (!isSendOut)
                                    {
                                        e.UpdateProgress(percent, "@" + (j + 1) + " : [" + result[j].Empno + "] - " + result[j].Empname + " ==> " + mailUtilAdapter.responseMessage);
                                        dr["STATUS"] = "Send Fail";
                                        dtLog.Rows.Add(dr);
                                        continue;
                                    }
                                    else
                                    {
                                        dr["STATUS"] = "Success";
                                        dtLog.Rows.Add(dr);
                                    }
                                }
                                else
                                {
                                    WebUtil.Email eMail = new Lorrerex.WebUtil.Email();
                                    WebUtil.Email.Parameter eParam = new Lorrerex.WebUtil.Email.Parameter();
                                    eParam.DbConn = DbConn;
                                    eParam.IsSaveLog = true;
                                    eParam.MailServerIP = smtpServer;
                                    eParam.MailServerPort = smtpPort;
                                    eParam.EnableSSL = (EPayrollSession.SMTPSSL == "1");
                                    eParam.From = mailSender;
                                    eParam.To = result[j].Email;
                                    eParam.CC = string.Empty;
                                    eParam.Subject = subject;
                                    eParam.Body = body;
                                    eParam.EnableAuthentication = (EPayrollSession.SMTPAuth == "1");
                                    eParam.LoginId = EPayrollSession.SMTPAuthID;
                                    eParam.LoginName = EPayrollSession.SMTPAuthName;
                                    eParam.LoginPwd = EPayrollSession.SMTPAuthPwd;
                                    eParam.Attachment = Server.MapPath("~/" + FolderName + tableName + ".pdf");
                                    eParam.Log.EmpNo = EPayrollSession.sUserId;
                                    eParam.Log.Trans = "Send";
                                    eParam.Log.Action = "Email Payslip";
                                    eParam.Log.Category = "System";
                                    eParam.Log.IP = GetIPV4Address();

                                    bool isSendOut = eMail.Send(eParam);

                                    if (!isSendOut)
                                    {
                                        e.UpdateProgress(percent, "@" + (j + 1) + " : [" + result[j].Empno + "] - " + result[j].Empname + " ==> " + eMail.ErrMsg);
                                        dr["STATUS"] = "Send Fail";
                                        dtLog.Rows.Add(dr);
                                        continue;
                                    }
                                    else
                                    {
                                        dr["STATUS"] = "Success";
                                        dtLog.Rows.Add(dr);
                                    }
                                }

                                CloseDB();
                            }
                        }

                        // PEN writes no file in this engine either; the message text goes out
                        // alone through the selected sender.
                        if (EmailType == "PEN")
                        {
                            OpenDB();

                            if (isUseEmodule == "1")
                            {
                                MailUtilAdapter mailUtilAdapter = new MailUtilAdapter
                                {
                                    mailUtilItem = new MailUtilAdapter.MailUtilItem
                                    {
                                        ServerIp = smtpServer,
                                        ServerPort = smtpPort,
                                        AuthPassword = EPayrollSession.SMTPAuthPwd,
                                        AuthId = EPayrollSession.SMTPAuthID,
                                        Method = smtpType,
                                        EnableSsl = (EPayrollSession.SMTPSSL == "1"),
                                        EnableAuthenticate = (EPayrollSession.SMTPAuth == "1"),
                                        Subject = subject,
                                        Body = body,
                                        To = result[j].Email,
                                        Cc = string.Empty,
                                        From = mailSender,
                                        EnableLogging = true,
                                        ExportFile = false
                                    },
                                    payrollMailLogAdapter = new PayrollMailLogAdapter
                                    {
                                        userId = EPayrollSession.sUserId,
                                        transactionType = "Send",
                                        action = "Email Notification Payslip",
                                        category = "System",
                                        userIpAddress = GetIPV4Address(),
                                    },
                                    dbConn = DbConn,
                                };

                                bool isSendOut = mailUtilAdapter.SendEmailViaMailUtil();

                                if (!isSendOut)
                                {
                                    e.UpdateProgress(percent, "@" + (j + 1) + " : [" + result[j].Empno + "] - " + result[j].Empname + " ==> " + mailUtilAdapter.responseMessage);
                                    dr["STATUS"] = "Send Fail";
                                    dtLog.Rows.Add(dr);
                                    continue;
                                }
                                else
                                {
                                    dr["STATUS"] = "Success";
                                    dtLog.Rows.Add(dr);
                                }
                            }
                            else
                            {
                                WebUtil.Email eMail = new Lorrerex.WebUtil.Email();
                                WebUtil.Email.Parameter eParam = new Lorrerex.WebUtil.Email.Parameter();
                                eParam.IsSaveLog = true;
                                eParam.MailServerIP = smtpServer;
                                eParam.MailServerPort = smtpPort;
                                eParam.EnableSSL = (EPayrollSession.SMTPSSL == "1");
                                eParam.From = mailSender;
                                eParam.To = result[j].Email;
                                eParam.CC = string.Empty;
                                eParam.Subject = subject;
                                eParam.Body = body;
                                eParam.EnableAuthentication = (EPayrollSession.SMTPAuth == "1");
                                eParam.LoginId = EPayrollSession.SMTPAuthID;
                                eParam.LoginName = EPayrollSession.SMTPAuthName;
                                eParam.LoginPwd = EPayrollSession.SMTPAuthPwd;
                                eParam.Log.EmpNo = EPayrollSession.sUserId;
                                eParam.Log.Trans = "Send";
                                eParam.Log.Action = "Email Notification Payslip";
                                eParam.Log.Category = "System";
                                eParam.Log.IP = GetIPV4Address();

                                bool isSendOut = eMail.Send(eParam);

                                if (!isSendOut)
                                {
                                    e.UpdateProgress(100, "Error:" + result[j].Empno + "\r\n" + eMail.ErrMsg);
                                    dr["STATUS"] = "Fail";
                                    dtLog.Rows.Add(dr);
                                    continue;
                                }
                                else
                                {
                                    dr["STATUS"] = "Success";
                                    dtLog.Rows.Add(dr);
                                }
                            }

                            CloseDB();
                        }

                        // Only successful sends reach this line; skipped and failed employees
                        // continued earlier with their own log lines.
                        string msg = "[" + result[j].Empno + "] - " + result[j].Empname + " [OK].\r\n";
                        e.UpdateProgress(percent, "@" + (j + 1) + " : " + msg);
                        sbMsgEmailBody.Append("@" + (j + 1) + " : " + msg + "\r\n");
                        // In P mode the sent PDF is deleted at once, followed by the optional
                        // SendEmailThreadInSecond pause.
                        if (EmailType == "P")
                        {
                            DeleteAttachmentFileByFileName("../../" + FolderName, tableName + ".pdf");
                            if (System.Configuration.ConfigurationManager.AppSettings["SendEmailThreadInSecond"] != null)
                            {
                                int SendEmailThreadInSecondCutoff = (System.Configuration.ConfigurationManager.AppSettings["SendEmailThreadInSecond"].ToString() == string.Empty) ? 0 : Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["SendEmailThreadInSecond"].ToString());
                                if (SendEmailThreadInSecondCutoff > 0)
                                    System.Threading.Thread.Sleep(SendEmailThreadInSecondCutoff * 1000);
                            }
                        }
                    }
                }

                DataSet ds = new DataSet();

                // The log is batch-inserted through the payslip service, with 1000 passed as the
                // second argument. ds is replaced by the returned set, whose first table becomes
                // the Session listing. If the call throws, ds still holds dtLog, so the listing
                // falls back to the raw log rows.
                if (dtLog != null && dtLog.Rows.Count > 0)
                {
                    PayslipService.PayslipBALClient _bal = new PayslipService.PayslipBALClient();
                    ds.Tables.Add(dtLog);

                    try
                    {
                        ds = _bal.EmailPayslipLogBatchInsertAndReturnEmployeeData(ds, 1000, Lorrerex.WebUtil.LoginSession.Period, ddlCycle.SelectedValue, accesstoken);
                        sbMsgEmailBody.Append("Batch Insert-Email Payslip Log Data" + "\r\n");
                        Session["completed"] = "T";
                        hfMessageLog.Value = "";
                        Session["Sbsent_Message"] = sbMsgEmailBody;

                    }
                    catch (Exception exB)
                    {
                        e.UpdateProgress(100, "\r\n\r\nFail Batch Insert of Email Log Data." + "\r\n" + exB.Message);
                        sbMsgEmailBody.Append("\r\n\r\nFail Batch Insert of Email Log Data." + "\r\n\r\n" + exB.Message);
                    }
                }

                // The audit row and the completion flag follow whenever there was at least one
                // payslip entry, even if the batch insert failed.
                if (result.Count > 0)
                {
                    AuditService.AuditBALClient objAuditBAL = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
                    BO.Audit objAudit = new BO.Audit();
                    objAudit.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                    objAudit.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                    objAudit.Operation = "Send Email";
                    objAudit.NewValue = Lorrerex.eSolution.ePayroll.BO.Query.Encrypt_Audit("Payslip email.", accesstoken.IsEncrypt);
                    objAudit.TableName = "TPAYSLIP";
                    objAudit.FieldName = "TPAYSLIP";
                    objAudit.User.UserID = EPayrollSession.sUserId;
                    objAudit.TranStamp = System.DateTime.Now;
                    objAudit.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                    objAuditBAL.InsertAuditMain(objAudit, accesstoken);

                    Session["completed"] = "T";
                    hfMessageLog.Value = "";
                    Session["Sbsent_Message"] = sbMsgEmailBody;
                }
                
                e.UpdateProgress(100, "\r\n\r\nSend email process completed.\r\n");

                sbMsgEmailBody.Append("\r\n\r\nSend email process completed.\r\n\r\n");

                // An empty log leaves ds without tables, so no listing is stored and no report
                // follows.
                if (ds.Tables.Count > 0) Session["sb_sent_email_listing"] = ds.Tables[0];
            }
        }

        //Email Validation
        protected void ValidateEmails(object source, ServerValidateEventArgs args)
        {
            // Split emails by commas or semicolons
            string[] emails = args.Value.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            bool allValid = true;

            if (txtEmail.Text.Trim() == string.Empty)
            {
                if (!IsValidEmail(string.Empty))
                {
                    allValid = false;
                }
            }
            else
                foreach (string email in emails)
                {
                    string trimmedEmail = email.Trim();
                    if (!IsValidEmail(trimmedEmail))
                    {
                        allValid = false;
                        break;
                    }
                }

            args.IsValid = allValid;
        }

        /// <summary>
        /// Applies the same anchored, case-insensitive pattern as the engines. Any exception, such
        /// as a null argument failing on Trim, returns false.
        /// </summary>
        private bool IsValidEmail(string email)
        {
            try
            {
                return System.Text.RegularExpressions.Regex.IsMatch(email.Trim(),
                            @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z"
                            , System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            catch
            {
                return false;
            }
        }
    
        #endregion

    }
}
