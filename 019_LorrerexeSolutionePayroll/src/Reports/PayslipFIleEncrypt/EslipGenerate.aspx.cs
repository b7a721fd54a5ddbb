/*
 * Exports selected employees' payslips or year-end tax documents as PDF files, bundles them with a
 * CSV manifest into a ZIP and PGP-encrypts the result, which is then downloaded or copied to a
 * server folder. Page_Load reads setup parameters and, on first load, fills the company, cycle and
 * group dropdowns before GetAllEmployee binds one of two grids. The progress bar's RunTask handler
 * calls ProcessPayslip or ProcessIras. Both work in a per-user folder under pdf/ and pass their
 * log or error text to btnLoadAfterProcess_Click through two Session keys. That handler reports
 * the outcome, streams the result and deletes leftover files, while file names, key files and
 * manifest layouts change with the customize company code (STE, G3BRIBEZA and others).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using ProgressBar = EO.Web.ProgressBar;
using ProgressTaskEventArgs = EO.Web.ProgressTaskEventArgs;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Globalization;
using System.IO.Compression;
using Lorrerex.Misc.Utils;

namespace Lorrerex.eSolution.ePayroll.Reports.PayslipFIleEncrypt
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Page class for the export screen; the string fields below are reloaded from setup parameters
    /// at the start of every request, so the processing handlers see current settings on each
    /// postback.
    /// </summary>
    public class EslipGenerate : EPayrollBasePage
    {
        /// <summary>
        /// Compared to the literal "1" wherever it is used, so any other value, including empty,
        /// turns off blob-storage reads.
        /// </summary>
        public string isSaveToAzure = string.Empty;
        private string isAutoDeleteFiles = string.Empty;
        /// <summary>
        /// Credentials are loaded in Page_Load only when isSaveToAzure is "1", and ProcessPayslip
        /// relies on that before it calls GetBlob.
        /// </summary>
        private AzureStorageAdapter azureStorageAdapter = new AzureStorageAdapter();
        /// <summary>
        /// Server folder that receives a copy of the encrypted .pgp output; it is created on
        /// demand, and ProcessIras skips the copy when this setting is empty.
        /// </summary>
        private string EncryptedServerPath = string.Empty;
        /// <summary>
        /// File name of a key under pgpKeys; when set, it replaces the per-customization default
        /// key in both ProcessPayslip and ProcessIras.
        /// </summary>
        private string PublicKey = string.Empty;

        #region " Event Handlers (Page Handling Events) "

        protected void Page_Load(object sender, EventArgs e)
        {
            // Settings are read on every request, postbacks included, because these fields are not
            // kept between requests.
            var baseAdapter = new BaseAdapter();
            PublicKey = baseAdapter.LoadSetupParamDesc("pgp_encryption_payslip_iras", "ePayroll");
            isSaveToAzure = baseAdapter.LoadSetupParam("save_files_to_azure", "ePayroll");
            isAutoDeleteFiles = baseAdapter.LoadSetupParam("del_180d_files_on_login", "ePayroll");
            EncryptedServerPath = baseAdapter.LoadSetupParam("encrypted_download_path", "ePayroll");
            // Credentials are loaded before the first-load block so CreateContainerIfNotExist
            // below and later blob reads can use them.
            if (isSaveToAzure == "1")
            {
                AccessToken objAccessToken = GetAccessToken();
                azureStorageAdapter.LoadAzureCredentials(objAccessToken);
            }
            // Order matters on first load: LoadData must fill ddlCompany before the stored company
            // can be selected, and BindCycle must fill ddlCycle before GetAllEmployee reads its
            // selected value; the grid starts in payslip mode "P".
            if (!IsPostBack)
            {
                ddlFilterBy.Enabled = false;
                BindCodeDropDown();
                LoadData();
                if (Session["companyselected"] != null)
                {
                    // Restores the company saved by ddlCompany_SelectedIndexChanged, so a fresh
                    // load of the page keeps the user's last choice.
                    ddlCompany.SelectedValue = Session["companyselected"].ToString().Trim();
                }

                BindCycle(EPayrollSession.Customize_Company);
                GetAllEmployee("P");
                // Clears results of any earlier run so btnLoadAfterProcess_Click cannot report a
                // stale log or error.
                Session["sb-file-encrypt-pgp"] = null;
                Session["error-encrypt-pgp"] = null;
                if (isSaveToAzure == "1")
                {
                    azureStorageAdapter.CreateContainerIfNotExist();
                    // A non-empty adapter message after the container check is shown as a warning,
                    // and page loading carries on.
                    if (azureStorageAdapter.ErrorMessage != "")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, azureStorageAdapter.ErrorMessage);
                    }
                }
            }
            // The option to skip PGP encryption is visible only to user SUPPORT under the STE
            // customization.
            if (EPayrollSession.sUserId == "SUPPORT" && EPayrollSession.Customize_Company == "STE")
                chkDoNotEncrypt.Visible = true;
            else
                chkDoNotEncrypt.Visible = false;
            JqueryConfirmDialog(85);
            JqueryAlertBox(EPayrollBasePage.MessageIcon.Info, "InformationAlert");
            JqueryAlertBox(EPayrollBasePage.MessageIcon.Error, "ErrorMessageAlert");
            // Set to the payslip grid's row count on every request; ProcessPayslip resets it to
            // 100 once it has selected rows, and ProcessIras uses whatever value is left here.
            pbProcessStatus.Maximum = gvMain.Rows.Count;

            // SFTP fields are filled and made read-only once, on the first STE load;
            // ddlGenerateType_SelectedIndexChanged refreshes them later.
            if (EPayrollSession.Customize_Company == "STE")
            {
                if (!IsPostBack)
                {
                    GetSftpCredential();
                    txtHostName.Attributes.Add("readonly", "readonly");
                    txtRemoteLocation.Attributes.Add("readonly", "readonly");
                    txtSftpUsername.Attributes.Add("readonly", "readonly");
                }
            }
        }

        /// <summary>
        /// Appends cycle options without clearing the list first, so it runs only once; Page_Load
        /// calls it only on first load. For MELRETRA the list is blank, A, E and S, and the login
        /// cycle is preselected when it is in the list, otherwise blank. Other customizations get
        /// E, B, S, M and 1 to 5, with F placed first for STE, so the first entry is selected by
        /// default.
        /// </summary>
        protected void BindCycle(string customize)
        {
            if (customize == "MELRETRA")
            {
                ddlCycle.Items.Add(new ListItem("", ""));
                ddlCycle.Items.Add(new ListItem("ALL Cycle", "A"));
                ddlCycle.Items.Add(new ListItem("End Cycle", "E"));
                ddlCycle.Items.Add(new ListItem("Special Cycle", "S"));
                ddlCycle.SelectedValue = ddlCycle.Items.FindByValue(Lorrerex.WebUtil.LoginSession.Cycle) != null ? Lorrerex.WebUtil.LoginSession.Cycle : "";
            }
            else
            {
                if (customize == "STE")
                    ddlCycle.Items.Add(new ListItem("Full Month", "F"));

                ddlCycle.Items.Add(new ListItem("E", "E"));
                ddlCycle.Items.Add(new ListItem("B", "B"));
                ddlCycle.Items.Add(new ListItem("S", "S"));
                ddlCycle.Items.Add(new ListItem("M", "M"));
                ddlCycle.Items.Add(new ListItem("1", "1"));
                ddlCycle.Items.Add(new ListItem("2", "2"));
                ddlCycle.Items.Add(new ListItem("3", "3"));
                ddlCycle.Items.Add(new ListItem("4", "4"));
                ddlCycle.Items.Add(new ListItem("5", "5"));
            }
        }

        /// <summary>
        /// Binds the payslip grid for mode "P" or the tax-document grid for mode "I". Both modes
        /// call the same service method, which receives an empty check list for "P" and ICheck for
        /// "I". Each mode clears the other grid and swaps the visible panel. Mode "I" also fixes
        /// the cycle to E and locks the dropdown.
        /// </summary>
        protected void GetAllEmployee(string GenerateType)
        {
            ddlCycle.Enabled = true;
            if (GenerateType == "I")
            {
                ddlCycle.SelectedValue = "E";
                ddlCycle.Enabled = false;
            }

            AccessToken objAccessToken = GetAccessToken();
            // Quoted-list fragment with inner ',' separators, passed only in mode "I"; G3BRIBEZA
            // replaces the first element 1 with 6.
            string ICheck = "1','2','3','5";
            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA")
            {
                ICheck = "6','2','3','5";
            }
            EmployeeService.EmployeeBALClient objClient = new EmployeeService.EmployeeBALClient();
            Period objPeriod = new Period();
            Query objquery = new Query();
            BO.Company objCompany = new BO.Company();
            objCompany.Code = ddlCompany.SelectedValue;
            objPeriod.Year = Lorrerex.WebUtil.LoginSession.Year;
            objPeriod.sPeriod = Lorrerex.WebUtil.LoginSession.Period;
            objPeriod.sCycle = ddlCycle.SelectedValue;
            // Cycle "A" becomes the fragment E','S, in the same quoted-list style as ICheck, so
            // that both cycles are loaded.
            if (ddlCycle.SelectedValue == "A")
                objPeriod.sCycle = "E','S";
            // The user query is the shared EMSGlobal query followed by the session's XQuery,
            // joined by one space.
            objquery.UQuery = Adapters.EMSGlobal.UserQuery() + " " + EPayrollSession.XQuery;
            objquery.IncomeTaxNo = "join_payslip_period";
            Category objGroupById = new Category();
            Category objFilterValue = new Category();
            // The group and filter objects are filled only when a group is chosen; for example DEP
            // sends filter description DEPARTMENT_CODE from GetColumnName together with the
            // selected filter code.
            if (ddlGroupBy.SelectedValue != string.Empty)
            {
                objGroupById.Code = ddlGroupBy.SelectedValue;
                objFilterValue.Code = ddlFilterBy.SelectedValue;
                objFilterValue.Description = GetColumnName();
            }
            DataTable dt = new DataTable();
            if (GenerateType == "P")
            {
                dt = objClient.GetAllEmployeeForEmailPayslip(string.Empty, objGroupById, objFilterValue, objCompany, objPeriod, objquery, objAccessToken).Tables[0];
                gvMain.DataSource = dt;
                gvMain.DataBind();
                gvIRAS.DataSource = null;
                gvIRAS.DataBind();
                pnlEIras.Visible = false; pnlEmailPayslip.Visible = true;
                //Disable the record if cycle is unpaid
                for (int i = 0; i < gvMain.Rows.Count; i++)
                {
                    // Rows whose cycle label shows "-" are greyed out and disabled and lose their
                    // checkbox, and ProcessPayslip skips such rows as well.
                    Label lbl = (Label)gvMain.Rows[i].FindControl("lblCycle");
                    if (lbl.Text.Trim() == "-") { gvMain.Rows[i].Enabled = false; gvMain.Rows[i].ForeColor = Color.Gray; ((CheckBox)gvMain.Rows[i].FindControl("chkSelectMain")).Visible = false; }
                }
            }
            if (GenerateType == "I")
            {
                dt = objClient.GetAllEmployeeForEmailPayslip(ICheck, objGroupById, objFilterValue, objCompany, objPeriod, objquery, objAccessToken).Tables[0];
                gvIRAS.DataSource = dt;
                gvIRAS.DataBind();
                gvMain.DataSource = null;
                gvMain.DataBind();
                pnlEmailPayslip.Visible = false; pnlEIras.Visible = true;
            }
        }

        /// <summary>
        /// Blank or whitespace-only cycles become "-", the marker the grid and ProcessPayslip use
        /// for unpaid rows; other values are returned untrimmed.
        /// </summary>
        protected string GetCycle(string Cycle)
        {
            if (Cycle.Trim() == string.Empty) return "-";
            else return Cycle;
        }

        /// <summary>
        /// Code "" stands for ALL, meaning no grouping. The other codes match the cases in
        /// GetColumnName and are sent as the category code when ddlGroupBy changes.
        /// </summary>
        protected void BindCodeDropDown()
        {
            List<Code> code = new List<Code>();
            Code items = new Code();
            items.CODE = "";
            items.DESC = "ALL";
            code.Add(items);
            items = new Code();
            items.CODE = "DEP";
            items.DESC = "DEPARTMENT";
            code.Add(items);
            items = new Code();
            items.CODE = "EDU";
            items.DESC = "EDUCATION";
            code.Add(items);
            items = new Code();
            items.CODE = "OCU";
            items.DESC = "OCCUPATION";
            code.Add(items);
            items = new Code();
            items.CODE = "CST";
            items.DESC = "COST CENTER";
            code.Add(items);
            items = new Code();
            items.CODE = "SEC";
            items.DESC = "SECTION";
            code.Add(items);
            ddlGroupBy.DataSource = code;
            ddlGroupBy.DataBind();
        }

        /// <summary>
        /// Fills ddlCompany with companies for the session's profile code and country, then puts an
        /// "ALL" entry with an empty value at the top.
        /// </summary>
        protected void LoadData()
        {
            try
            {
                AccessToken objAccessToken = GetAccessToken();
                CompanyService.CompanyBALClient objClient = new CompanyService.CompanyBALClient();
                Profile objProfile = new Profile();
                objProfile.Code = EPayrollSession.sCompanyProfileCode;
                objProfile.Country.Name = EPayrollSession.Country;
                DataTable dt = objClient.LoadCompanyCodeAndNameByCountryAndProfileCode(objProfile, objAccessToken).Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Computed column that joins the second and first columns, e.g. name "Main
                    // Office" and code "C01" give "Main Office [C01]"; the view is sorted by the
                    // name column.
                    DataColumn obj = dt.Columns.Add("DESC_CODE");
                    obj.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                    ddlCompany.DataSource = dt;
                    ddlCompany.DataBind();
                    ddlCompany.Items.Remove(ddlCompany.Items.FindByValue("ALL"));
                    ddlCompany.Items.Remove(ddlCompany.Items.FindByValue("NONE"));
                    if (EPayrollSession.ShowAllCompany != "1")
                    {
                        // Unless ShowAllCompany is "1", a blank entry is removed from the list.
                        ddlCompany.Items.Remove(string.Empty);
                    }
                }
                // Inserted outside the row-count check, so "ALL" is present even when no companies
                // are returned.
                ddlCompany.Items.Insert(0, new ListItem("ALL", ""));
            }
            catch (Exception ex)
            {
                // Rethrows with only the message text, so the original stack trace is lost.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Maps the group code to a data column name; "" (ALL) and any unlisted code yield an empty
        /// string.
        /// </summary>
        protected string GetColumnName()
        {
            string columnName = string.Empty;
            string groupby = ddlGroupBy.SelectedValue;
            switch (groupby)
            {
                case "DEP": columnName = "DEPARTMENT_CODE"; break;
                case "EDU": columnName = "EDUCATION_CODE"; break;
                case "OCU": columnName = "OCCUPATION_CODE"; break;
                case "SEC": columnName = "SECTION_CODE"; break;
                case "CST": columnName = "COST_CENTRE_CODE"; break;
            }
            return columnName;
        }

        /// <summary>
        /// Decrypts only when EncryptEPayslip is on and the value is longer than 15 characters;
        /// null or shorter values are returned unchanged. Flag "1" selects Rijndael decryption. Any
        /// other flag takes the AES branch, because inside this block EncryptEPayslip is already
        /// true.
        /// </summary>
        private string GetPassword(string E_PASS) //Rijndael and AES password decryption handling
        {
            string pwdValue = string.Empty;
            if (EPayrollSession.EncryptEPayslip)
            {
                if (E_PASS != null && E_PASS.Length > 15)
                {
                    if (Lorrerex.WebUtil.LoginSession.RijndaelPwdEncrypt == "1")
                    {
                        Lorrerex.WebUtil.RijndaelEncrypt re = new Lorrerex.WebUtil.RijndaelEncrypt();
                        E_PASS = re.Decrypting(E_PASS);
                    }
                    else if (Lorrerex.WebUtil.LoginSession.RijndaelPwdEncrypt == "2" || EPayrollSession.EncryptEPayslip)
                    {
                        E_PASS = EncryptUtil.AesDecrypt(E_PASS);
                    }

                }
            }
            pwdValue = E_PASS;
            return pwdValue;
        }

        /// <summary>
        /// Builds payslip exports in two passes. The first pass collects the checked, paid grid
        /// rows into EPayList. The second pass fetches each employee's PDF, writes it to the user
        /// folder and adds one manifest row. The PDFs and manifest are then zipped and
        /// PGP-encrypted, and the intermediate files are deleted. The log is stored in Session for
        /// btnLoadAfterProcess_Click.
        /// </summary>
        private void ProcessPayslip(ProgressTaskEventArgs e)
        {
            AccessToken objAccessToken = GetAccessToken();
            EmployeeService.EmployeeBALClient objClient = new EmployeeService.EmployeeBALClient();

            // Define source folder and zip file paths
            string sourceFolder = Server.MapPath("pdf/" + Lorrerex.WebUtil.LoginSession.Company + "/" + EPayrollSession.sUserId + "/Emp/");

            // Ensure directory exists
            if (!Directory.Exists(sourceFolder))
                Directory.CreateDirectory(sourceFolder);
            else
            {
                // Every file left in the user folder from an earlier run is deleted, zips
                // included, because the later "*.pdf" scan zips whatever PDFs the folder holds and
                // ZipArchiveMode.Create cannot overwrite an existing archive.
                string[] pdfFiles = Directory.GetFiles(sourceFolder);
                foreach (string fileName in pdfFiles)
                {
                    // Forces collection and pending finalizers before each delete, which releases
                    // file handles still held by unreferenced objects.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    System.IO.FileInfo pdfFile = new System.IO.FileInfo(fileName);
                    pdfFile.Delete();
                }
            }

            StringBuilder sbOutput = new StringBuilder();
            // Period is yyyyMM; for example "202402" parses as 2024-02-01, and adding one month
            // then subtracting one day gives 2024-02-29, the last day of the period, formatted as
            // 2024-02-29-08:00.
            DateTime dtPayoutDate = DateTime.ParseExact(Lorrerex.WebUtil.LoginSession.Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(1).AddDays(-1);
            DateTime dtCheckDate = DateTime.Now;
            string FFPayoutDate = dtPayoutDate.ToString("yyyy-MM-dd-08:00");
            string ZipFileName = string.Empty;
            StringBuilder sbExportLog = new StringBuilder();
            List<EmailPayslip> EPayList = new List<EmailPayslip>();
            // The first pass reads the check state and data keys from the posted grid; rows with a
            // "-" cycle are dropped even if checked.
            for (int index = 0; index < gvMain.Rows.Count; index++)
            {
                CheckBox chkSelectMain = (CheckBox)gvMain.Rows[index].FindControl("chkSelectMain");
                if (chkSelectMain.Checked)
                {
                    EmailPayslip item = new EmailPayslip();
                    Label lblCode = (Label)gvMain.Rows[index].FindControl("lblCode");
                    Label lblName = (Label)gvMain.Rows[index].FindControl("lblName");
                    Label lblCycle = (Label)gvMain.Rows[index].FindControl("lblCycle");
                    string category = ((IDictionary)gvMain.DataKeys[index].Values)["CATEGORY_CODE"].ToString().Trim().ToUpper();
                    item.Password = ((IDictionary)gvMain.DataKeys[index].Values)["E_PASS"].ToString().Trim();
                    if (lblCycle.Text.Trim() == "-") { continue; }//Skip if cycle is unpaid
                    item.Empno = lblCode.Text.Trim();
                    item.Empname = lblName.Text.Trim();
                    item.Cycle.Code = lblCycle.Text;
                    item.Cateogry = category;
                    item.EmailInfoExtend.WorkGroup = ((IDictionary)gvMain.DataKeys[index].Values)["FF_EMPNO"].ToString().Trim();
                    // Work-group values are upper-cased for every customization except STE, which
                    // keeps the stored case.
                    if (EPayrollSession.Customize_Company != "STE") item.EmailInfoExtend.WorkGroup = item.EmailInfoExtend.WorkGroup.ToUpper();//Update all work group to upper case.
                    EPayList.Add(item);
                }
            }

            // With nothing selected, no files are written and no log is stored, so
            // btnLoadAfterProcess_Click shows no completion message.
            if (EPayList.Count() > 0)
            {
                pbProcessStatus.Maximum = 100;
                dtCheckDate = DateTime.Now;
                string processdatetime = dtCheckDate.ToString("yyyyMMdd_HHmmss");
                int ExportSuccess = 0;
                for (int index = 0; index < EPayList.Count(); index++)
                {
                    EmailPayslip emailPayslip = new EmailPayslip();
                    List<EmailPayslip> EmailList = new List<EmailPayslip>();

                    string LogMsg = "";
                    // Integer progress percentage: with 3 employees the steps are 33, 66 and 100.
                    // With 150 employees the first step computes 100/150 = 0, which is replaced by
                    // 2.
                    int emailProgressStatus = Convert.ToInt32((index + 1) * pbProcessStatus.Maximum / EPayList.Count());
                    if (emailProgressStatus == 0) emailProgressStatus = 2;
                    string Empno = EPayList[index].Empno;
                    string EmpName = EPayList[index].Empname;
                    string Cycle = EPayList[index].Cycle.Code;
                    string category = EPayList[index].Cateogry;
                    string workgroup = EPayList[index].EmailInfoExtend.WorkGroup.Trim();
                    string Password = EPayList[index].Password;
                    if (Cycle == "-")
                    {
                        LogMsg = "[" + Empno + "] - " + EmpName + " [Skip].\r\n";
                        e.UpdateProgress(emailProgressStatus, "@" + (index + 1).ToString() + " : " + LogMsg);
                        sbExportLog.Append("@" + (index + 1).ToString() + " : " + LogMsg + "\r\n");
                    }
                    else
                    {
                        LogMsg = "[" + Empno + "] - " + EmpName + " [OK].\r\n";
                        e.UpdateProgress(emailProgressStatus, "@" + (index + 1).ToString() + " : " + LogMsg);
                        sbExportLog.Append("@" + (index + 1).ToString() + " : " + LogMsg + "\r\n");

                        emailPayslip.Empno = Empno;
                        emailPayslip.Empname = EmpName;
                        emailPayslip.Cycle.Code = Cycle;
                        emailPayslip.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                        EmailList.Add(emailPayslip);

                        // Manifest folder value: the monthly value by default, the IA value for
                        // category EXPAT, and SGEMP for G3BRIBEZA, which also marks the request as
                        // a payroll payslip.
                        string otherfolder = "PH2_SG_ING_Monthly";
                        if (category == "EXPAT") otherfolder = "PH2_SG_ING_IA";
                        if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA")
                        {
                            otherfolder = "SGEMP";
                            EmailList[0].CustomProperty = "1";//1 is payroll payslip.
                        }

                        // Default name example: month 3 is padded to P03, and cycle E gives R01
                        // while any other cycle gives R02. G3BRIBEZA uses the work group, the name
                        // with each whitespace run replaced by "_" ("Ann  Lee" becomes "Ann_Lee"),
                        // the period and the dropdown cycle. STE uses employee number, title-cased
                        // short month and year, e.g. E001_Payslip_Mar_2024 in an English culture.
                        string filename = "PAYSLIP_ING_BANK_SG01_Y" + Lorrerex.WebUtil.LoginSession.Year + "_P" + Lorrerex.WebUtil.LoginSession.Month.PadLeft(2, '0') + "_" + Empno.Trim() + "_R" + (Cycle.Trim() == "E" ? "01" : "02");
                        if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA")
                            filename = "JANESTREET_" + workgroup + "_" + Regex.Replace(emailPayslip.Empname.Trim(), @"\s+", "_") + "_" + Lorrerex.WebUtil.LoginSession.Period + ddlCycle.SelectedValue + "_PAYSLIP";
                        else if (EPayrollSession.Customize_Company.ToUpper().Trim() == "STE")
                            filename = emailPayslip.Empno + "_Payslip_" + CultureInfo.CurrentCulture.TextInfo.ToTitleCase(new DateTime(Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year), Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Month), 1).ToString("MMM").ToString().ToLower()) + "_" + Lorrerex.WebUtil.LoginSession.Year;

                        // Sends a one-item list and uses only the first returned item. A null or
                        // empty result writes no file and no manifest row and is not counted,
                        // although the log line above already says OK.
                        List<EmailPayslip> emailLst = objClient.GetTpayslip(EmailList, objAccessToken);
                        if (emailLst != null && emailLst.Count() > 0)
                        {
                            if (isSaveToAzure == "1")
                            {
                                string filename2 = "TPayslip_" + Empno + ".pdf";
                                string blobFileName = azureStorageAdapter.SetBlobFileName(filename2, new string[] { "TPAYSLIP", Lorrerex.WebUtil.LoginSession.Period, Cycle });
                                // When the returned bytes spell the ASCII text "azure", the real
                                // PDF is read from blob storage under a name the adapter builds
                                // from TPayslip_<Empno>.pdf plus TPAYSLIP, the period and the
                                // cycle.
                                if (System.Text.Encoding.ASCII.GetString(emailLst[0].Tpayslip) == "azure")
                                {
                                    emailLst[0].Tpayslip = azureStorageAdapter.GetBlob(blobFileName);
                                }
                            }
                            // STE writes the PDF first, then reopens it in the PDF library and
                            // saves it back encrypted with the employee's password from
                            // GetPassword, so each file opens with that employee's own password.
                            if (EPayrollSession.Customize_Company == "STE")
                            {
                                byte[] Tpayslip = null;
                                Tpayslip = emailLst[0].Tpayslip;
                                using (FileStream fs = System.IO.File.Create(string.Format(sourceFolder + "{0}.pdf", filename)))
                                {
                                    // The Base64 round trip yields the same bytes as Tpayslip.
                                    byte[] data = Convert.FromBase64String(Convert.ToBase64String(Tpayslip));
                                    fs.Write(data, 0, Tpayslip.Length);
                                    fs.Close();

                                    DebenuPDFLibraryDLL0911.PDFLibrary objPDFLib;
                                    if (Environment.Is64BitProcess)
                                    {
                                        objPDFLib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));
                                    }
                                    else
                                    {
                                        objPDFLib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));
                                    }
                                    objPDFLib.UnlockKey("YOUR_PDF_LIBRARY_UNLOCK_KEY");
                                    objPDFLib.LoadFromFile(string.Format(sourceFolder + "{0}.pdf", filename), "");
                                    // The permission flags and encryption level are passed as they
                                    // stand, and the owner password is the literal given to
                                    // Encrypt.
                                    objPDFLib.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1);
                                    objPDFLib.Encrypt("YOUR_PDF_OWNER_PASSWORD", GetPassword(Password), 2, objPDFLib.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1));
                                    objPDFLib.SaveToFile(string.Format(sourceFolder + "{0}.pdf", filename));
                                    int count = objPDFLib.LastErrorCode();
                                }
                            }
                            else
                            {
                                // Other customizations write the payslip bytes unchanged, without
                                // PDF-level encryption.
                                System.IO.File.WriteAllBytes(string.Format(sourceFolder + "{0}.pdf", filename), emailLst[0].Tpayslip);
                            }
                            // G3BRIBEZA rows carry payout and view dates with +08:00, net and
                            // gross wages to two decimals, SGD and a check number equal to the
                            // cycle dropdown index plus one, e.g. index 0 gives 1. STE rows repeat
                            // the work group and add the title-cased full month, year and view
                            // date as dd/MM/yyyy. The default row uses the employee number and
                            // zero amounts.
                            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA")
                            {
                                sbOutput.Append(workgroup.Trim() + "," + otherfolder + "," + Convert.ToDateTime(FFPayoutDate).ToString("yyyy-MM-dd") + "+08:00," + emailLst[0].ViewDate.ToString("yyyy-MM-dd") + "+08:00," + emailLst[0].EmailInfoExtend.NettWage.ToString("F2") + "," + emailLst[0].EmailInfoExtend.GrossWage.ToString("F2") + ",SGD," + (ddlCycle.SelectedIndex + 1).ToString() + ",," + filename + ".pdf");
                            }
                            else if (EPayrollSession.Customize_Company.ToUpper().Trim() == "STE")
                            {
                                sbOutput.Append(workgroup + "," + workgroup + "," + "payrelateddocs,Payslip," + CultureInfo.CurrentCulture.TextInfo.ToTitleCase(new DateTime(Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year), Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Month), 1).ToString("MMMM").ToString().ToLower()) + "," + Lorrerex.WebUtil.LoginSession.Year + "," + emailLst[0].ViewDate.ToString("dd/MM/yyyy") + "," + filename + ".pdf");
                            }
                            else
                            {
                                sbOutput.Append(Empno.Trim() + "," + otherfolder + "," + FFPayoutDate + "," + emailLst[0].ViewDate.ToString("yyyy-MM-dd-08:00") + ",0,0,SGD,1,," + filename + ".pdf");
                            }
                            ExportSuccess++;
                            // G3BRIBEZA leaves out the line break only when the export count
                            // reaches the selected count, so the manifest ends without a trailing
                            // break only when every selected employee was exported.
                            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA" && ExportSuccess == EPayList.Count())
                            {
                                //Skip make new line if last one is executed.
                            }
                            else sbOutput.Append("\r\n");
                        }
                    }
                }

                // Manifest CSV name. The default name takes R01/R02 from the login session's cycle
                // rather than the dropdown and adds the run's timestamp. G3BRIBEZA uses a fresh
                // timestamp and STE uses the period.
                ZipFileName = "SG_MANIFEST_ING_BANK_SG01_Y" + Lorrerex.WebUtil.LoginSession.Year + "_P" + Lorrerex.WebUtil.LoginSession.Month.PadLeft(2, '0') + "_R" + (Lorrerex.WebUtil.LoginSession.Cycle == "E" ? "01" : "02") + "_" + processdatetime + ".csv";
                if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA")
                    ZipFileName = "WorkdayManifestFile_Payslip_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
                else if (EPayrollSession.Customize_Company.ToUpper().Trim() == "STE")
                    ZipFileName = "Payslip_" + Lorrerex.WebUtil.LoginSession.Period + ".csv";

                e.UpdateProgress(99, "File encrypted in progress...");
                if (ZipFileName != string.Empty)
                {
                    // Default key file per customization; a non-blank PublicKey setting overrides
                    // it.
                    string keysPath = Server.MapPath("pgpKeys");
                    string filepath = System.IO.Path.Combine(keysPath, "Melretra-ING_UATPublicKey_20230201-20250201.asc");
                    string Customize_Company = EPayrollSession.Customize_Company.ToUpper().Trim();
                    if (Customize_Company == "G3BRIBEZA")
                        filepath = System.IO.Path.Combine(keysPath, "G3janestPublicKey.asc");
                    else if (Customize_Company == "STE")
                        filepath = System.IO.Path.Combine(keysPath, "STEnnn-HRM-Interface.pub");

                    if (!string.IsNullOrWhiteSpace(PublicKey))
                        filepath = Path.Combine(keysPath, PublicKey);

                    // A missing key file throws; pbProcessStatus_RunTask catches it and stores the
                    // message as the run's error.
                    if (!File.Exists(filepath))
                        throw new FileNotFoundException("Public key file not found: " + filepath);

                    // The PDF list is captured before the zip and manifest exist, and it drives
                    // both the zip contents and the final deletes.
                    string[] TextFilesArray = Directory.GetFiles(sourceFolder, "*.pdf");
                    // STE uses a fixed zip name, which ProcessPayslip's opening folder cleanup and
                    // the later deletes keep from colliding across runs.
                    string zipFile = "SG_PAYSLIP_ING_BANK_SG01_Y" + Lorrerex.WebUtil.LoginSession.Year + "_P" + Lorrerex.WebUtil.LoginSession.Month.PadLeft(2, '0') + "_R" + (Lorrerex.WebUtil.LoginSession.Cycle == "E" ? "01" : "02") + "_" + processdatetime + ".zip";
                    if (Customize_Company == "G3BRIBEZA") zipFile = "WorkdayManifestFile_Payslip_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".zip";
                    else if (Customize_Company == "STE") zipFile = "tripartite_payslip.zip";

                    string outzipFilepath = Path.Combine(sourceFolder, zipFile);
                    string outcsvFilepath = Path.Combine(sourceFolder, ZipFileName);

                    // STE writes its manifest before zipping, as UTF-8 without a byte-order mark
                    // with a header line, so it can be placed inside the zip.
                    if (EPayrollSession.Customize_Company.ToUpper().Trim() == "STE")
                    {
                        using (StreamWriter writer = new StreamWriter(outcsvFilepath, false, new UTF8Encoding(false)))
                        {
                            writer.WriteLine(ManifestHeader("STE"));
                            writer.Write(sbOutput.ToString());
                        }
                    }

                    using (ZipArchive archive = System.IO.Compression.ZipFile.Open(outzipFilepath, ZipArchiveMode.Create))
                    {
                        foreach (string item in TextFilesArray)
                        {
                            archive.CreateEntryFromFile(item, Path.GetFileName(item));
                        }
                        if (EPayrollSession.Customize_Company.ToUpper().Trim() == "STE") //Add manifest csv in STE zipped files.
                        {
                            archive.CreateEntryFromFile(outcsvFilepath, Path.GetFileName(outcsvFilepath));
                        }
                    }

                    // The encrypted file is named after the zip with .pgp appended and sits in the
                    // same folder.
                    string outpgpFileName = sourceFolder + Path.GetFileName(outzipFilepath) + ".pgp";

                    // STE encrypts with EncryptFile2 unless the skip box is checked, then copies
                    // the .pgp to EncryptedServerPath, overwriting any existing copy. When
                    // skipped, no .pgp is made and the plain zip is kept for download. Other
                    // customizations always encrypt with EncryptFile.
                    if (EPayrollSession.Customize_Company.ToUpper().Trim() == "STE")
                    {
                        if (!chkDoNotEncrypt.Checked)
                        {
                            PGPEncryptDecrypt.EncryptFile2(outzipFilepath, outpgpFileName, filepath, true, true);

                            if (!Directory.Exists(EncryptedServerPath))
                            {
                                Directory.CreateDirectory(EncryptedServerPath);
                            }

                            string FileName = Path.GetFileName(outzipFilepath);
                            string FilePath = Path.Combine(EncryptedServerPath, FileName + ".pgp");
                            File.Copy(outpgpFileName, FilePath, true);
                        }
                    }
                    else
                        PGPEncryptDecrypt.EncryptFile(outzipFilepath, outpgpFileName, filepath, false, true);

                    // Outside STE, the manifest is written only after the zip is encrypted and is
                    // then encrypted as a separate file. G3BRIBEZA writes it without a final line
                    // break, while the others end with WriteLine's break.
                    if (EPayrollSession.Customize_Company.ToUpper().Trim() != "STE")
                    {
                        using (StreamWriter writer = new StreamWriter(outcsvFilepath))
                        {
                            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA") writer.Write(ManifestHeader() + "\r\n" + sbOutput.ToString());
                            else writer.WriteLine(ManifestHeader() + "\r\n" + sbOutput.ToString());
                        }
                        outpgpFileName = sourceFolder + Path.GetFileName(outcsvFilepath) + ".pgp";
                        PGPEncryptDecrypt.EncryptFile(outcsvFilepath, outpgpFileName, filepath, false, true);//Not applicable for STE.
                    }

                    // Cleanup removes the zip unless the skip box is checked, then the manifest
                    // and the PDFs, leaving the .pgp files in the folder for
                    // btnLoadAfterProcess_Click.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    System.IO.FileInfo ZipFile = new System.IO.FileInfo(outzipFilepath);
                    if (!chkDoNotEncrypt.Checked) ZipFile.Delete();

                    ZipFile = new System.IO.FileInfo(outcsvFilepath);
                    ZipFile.Delete();
                    foreach (string fileName in TextFilesArray)
                    {
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                        System.IO.FileInfo PdfFile = new System.IO.FileInfo(fileName);
                        PdfFile.Delete();
                    }
                }
                e.UpdateProgress(99, "File encrypted completed...");
                // Log text handed to btnLoadAfterProcess_Click, which shows it and clears it.
                Session["sb-file-encrypt-pgp"] = sbExportLog.ToString();
            }
        }

        /// <summary>
        /// Returns the STE column header only for the exact value "STE"; null, empty and any other
        /// value give the default header.
        /// </summary>
        private string ManifestHeader(string customizecompany = null)
        {
            if (!string.IsNullOrEmpty(customizecompany) && customizecompany == "STE")
                return "^UserId,^AssignmentId,payrelateddocs,DocumentType,Month,Year,CreateDate,Attachment";
            else
                return "Worker,Pay_Group,Pay_Period_End_Date,Payment_Date,Net_Amount,Gross_Amount,Currency,Check_Number,Display_Date,File_Name";
        }

        //IR8A START
        private void ProcessIras(ProgressTaskEventArgs e)
        {
            // Builds year-end tax document exports in one pass over the tax grid. Each checked row
            // with a known type gets its stored report written as a PDF and, for G3BRIBEZA and
            // STE, a manifest row. The PDFs are then zipped, encrypted unless the skip box is
            // checked, optionally copied to EncryptedServerPath and deleted. The log is stored in
            // Session like ProcessPayslip's.
            AccessToken objAccessToken = GetAccessToken();
            EmployeeService.EmployeeBALClient objClient = new EmployeeService.EmployeeBALClient();

            // Define source folder and zip file paths
            string sourceFolder = Server.MapPath("pdf/" + Lorrerex.WebUtil.LoginSession.Company + "/" + EPayrollSession.sUserId + "/Emp/");

            // Ensure directory exists
            if (!Directory.Exists(sourceFolder))
                Directory.CreateDirectory(sourceFolder);
            else
            {
                // Same folder cleanup as ProcessPayslip, so only this run's PDFs are zipped.
                string[] pdfFiles = Directory.GetFiles(sourceFolder);
                foreach (string fileName in pdfFiles)
                {
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    System.IO.FileInfo pdfFile = new System.IO.FileInfo(fileName);
                    pdfFile.Delete();
                }
            }

            StringBuilder sbOutput = new StringBuilder();
            StringBuilder sbOutputCSV = new StringBuilder();
            string ZipFileName = string.Empty;
            // Last day of the login month as yyyy-MM-dd, e.g. year 2024 and month 2 give
            // 2024-02-29; used for both manifest dates.
            string date2Use = new DateTime(int.Parse(Lorrerex.WebUtil.LoginSession.Year), int.Parse(Lorrerex.WebUtil.LoginSession.Month), DateTime.DaysInMonth(int.Parse(Lorrerex.WebUtil.LoginSession.Year), int.Parse(Lorrerex.WebUtil.LoginSession.Month))).ToString("yyyy-MM-dd");
            StringBuilder sbExportLog = new StringBuilder();
            int ExportSuccess = 0;
            int SelectedRecords = 0;
            // Selected rows are counted first so the G3BRIBEZA manifest can tell which row is
            // last.
            for (int index = 0; index < gvIRAS.Rows.Count; index++)
            {
                CheckBox chkSelectMain = (CheckBox)gvIRAS.Rows[index].FindControl("chkSelectMain");
                if (chkSelectMain.Checked)
                    SelectedRecords++;
            }

            for (int index = 0; index < gvIRAS.Rows.Count; index++)
            {
                string LogMsg = "";
                CheckBox chkSelectMain = (CheckBox)gvIRAS.Rows[index].FindControl("chkSelectMain");
                // Uses the progress maximum left by Page_Load, which this method does not change;
                // any result of 0 is replaced by 2.
                int emailProgressStatus = Convert.ToInt32((index + 1) * pbProcessStatus.Maximum / gvIRAS.Rows.Count);
                if (emailProgressStatus == 0) emailProgressStatus = 2;
                if (chkSelectMain.Checked)
                {
                    // Counted for every checked row before its type is checked, so rows skipped
                    // for an empty type also count toward reaching SelectedRecords.
                    ExportSuccess++;
                    Label lblCode = (Label)gvIRAS.Rows[index].FindControl("lblCode");
                    Label lblName = (Label)gvIRAS.Rows[index].FindControl("lblName");
                    Label lblIrasType = (Label)gvIRAS.Rows[index].FindControl("lblIrasType");
                    string workgroup = ((IDictionary)gvIRAS.DataKeys[index].Values)["FF_EMPNO"].ToString().Trim();
                    if (EPayrollSession.Customize_Company != "STE") workgroup = workgroup.ToUpper();//Update all work group to upper case.
                    object id = ((IDictionary)gvIRAS.DataKeys[index].Values)["ID"];
                    string Password = ((IDictionary)gvIRAS.DataKeys[index].Values)["E_PASS"].ToString().Trim();
                    // A checked row with no tax type is logged as skipped and gets no file.
                    if (lblIrasType.Text == "")
                    {
                        LogMsg = "[" + lblCode.Text.Trim() + "] - " + lblName.Text.Trim() + " [Skip].\r\n";
                        e.UpdateProgress(emailProgressStatus, "@" + (index + 1).ToString() + " : " + LogMsg);
                        sbExportLog.Append("@" + (index + 1).ToString() + " : " + LogMsg + "\r\n");
                    }
                    else
                    {
                        string input_type = "";
                        string otherfolder = "";
                        // Type codes: IR8A 01, IR8S 02, A8A 03, A8B 04. Other types leave
                        // input_type empty unless G3BRIBEZA maps them below.
                        if (lblIrasType.Text == "IR8A") input_type = "01";
                        if (lblIrasType.Text == "IR8S") input_type = "02";
                        if (lblIrasType.Text == "A8A") input_type = "03";
                        if (lblIrasType.Text == "A8B") input_type = "04";
                        // G3BRIBEZA overrides A8A and adds IR8E and HIS, each with its own
                        // manifest folder.
                        if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA")
                        {
                            if (lblIrasType.Text == "IR8E") { input_type = "IR8E"; otherfolder = "SGIR8"; }
                            if (lblIrasType.Text == "A8A") { input_type = "APP8A"; otherfolder = "SGAPP8"; }
                            if (lblIrasType.Text == "HIS") { input_type = "PAYHISTORY"; otherfolder = "SGPH"; }
                        }
                        LogMsg = "[" + lblCode.Text.Trim() + "] - " + lblName.Text.Trim() + " [OK].\r\n";
                        e.UpdateProgress(emailProgressStatus, "@" + (index + 1).ToString() + " : " + LogMsg);
                        sbExportLog.Append("@" + (index + 1).ToString() + " : " + LogMsg + "\r\n");

                        string Empno = lblCode.Text.Trim();
                        string EmpName = lblName.Text.Trim();

                        // Default name uses the login year. G3BRIBEZA uses the following year,
                        // e.g. 2023 gives YA2024, with the work group. STE uses employee number,
                        // _IR8A_ and year.
                        string filename = "SG_YEARST_" + Lorrerex.WebUtil.LoginSession.Year + "_" + input_type + "_" + Empno;
                        if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA")
                            filename = "SG_JANESTSG_YA" + (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) + 1).ToString() + "_" + input_type + "_" + workgroup;
                        if (EPayrollSession.Customize_Company == "STE")
                            filename = Empno + "_IR8A_" + Lorrerex.WebUtil.LoginSession.Year;
                        // The report is loaded by the row's ID data key; an empty result writes
                        // neither a file nor a manifest row.
                        DataSet ds = objClient.GetEIrasDataByID(Convert.ToInt32(id), objAccessToken);
                        DataTable dt = new DataTable();
                        if (ds != null && ds.Tables.Count > 0) dt = ds.Tables[0];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            byte[] reportBytes = new byte[0];
                            // A null REPORT column leaves an empty array rather than null.
                            if (dt.Rows[0]["REPORT"] != DBNull.Value) reportBytes = dt.Rows[0]["REPORT"] as byte[];
                            // STE reports with content are encrypted with the employee's password
                            // as in ProcessPayslip. Every other case writes the bytes unchanged,
                            // so an empty report still produces a zero-length PDF that goes into
                            // the zip.
                            if (EPayrollSession.Customize_Company == "STE" && reportBytes.Length != 0)
                            {
                                byte[] Tpayslip = null;
                                Tpayslip = reportBytes;

                                using (FileStream fs = System.IO.File.Create(string.Format(sourceFolder + "{0}.pdf", filename)))
                                {
                                    byte[] data = Convert.FromBase64String(Convert.ToBase64String(Tpayslip));
                                    fs.Write(data, 0, Tpayslip.Length);
                                    fs.Close();

                                    DebenuPDFLibraryDLL0911.PDFLibrary objPDFLib;
                                    if (Environment.Is64BitProcess)
                                    {
                                        objPDFLib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));
                                    }
                                    else
                                    {
                                        objPDFLib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));
                                    }
                                    objPDFLib.UnlockKey("YOUR_PDF_LIBRARY_UNLOCK_KEY");
                                    objPDFLib.LoadFromFile(string.Format(sourceFolder + "{0}.pdf", filename), "");
                                    objPDFLib.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1);
                                    objPDFLib.Encrypt("YOUR_PDF_OWNER_PASSWORD", GetPassword(Password), 2, objPDFLib.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1));
                                    objPDFLib.SaveToFile(string.Format(sourceFolder + "{0}.pdf", filename));
                                    int count = objPDFLib.LastErrorCode();
                                }
                            }
                            else
                            {
                                System.IO.File.WriteAllBytes(string.Format(sourceFolder + "{0}.pdf", filename), reportBytes);
                            }

                            //open FF csv to write the file info
                            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA")
                            {
                                // G3BRIBEZA manifest row, with date2Use filling both date columns.
                                sbOutput.Append("tax,1,0," + workgroup.Trim() + ",JSSING," + Lorrerex.WebUtil.LoginSession.Year + "," + otherfolder + ",SG," + date2Use + "," + date2Use + "," + filename + ".pdf");
                            }
                            else if (EPayrollSession.Customize_Company == "STE")
                            {
                                // STE manifest row; unlike the payslip version, its create date is
                                // today's date as dd/MM/yyyy.
                                sbOutputCSV.Append(workgroup + "," + workgroup + "," + "payrelateddocs,IR8A," + CultureInfo.CurrentCulture.TextInfo.ToTitleCase(new DateTime(Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year), Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Month), 1).ToString("MMMM").ToString().ToLower()) + "," + Lorrerex.WebUtil.LoginSession.Year + "," + DateTime.Now.ToString("dd/MM/yyyy") + "," + filename + ".pdf");
                            }

                            // Line-break rules: none after the last G3BRIBEZA row, STE breaks go
                            // to its own CSV buffer, and the rest go to sbOutput.
                            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA" && ExportSuccess == SelectedRecords)
                            {
                                //Skip make new line if last one is executed.
                            }
                            else if (EPayrollSession.Customize_Company == "STE") sbOutputCSV.Append("\r\n");
                            else sbOutput.Append("\r\n");
                        }
                    }
                }
                else
                {
                    // Unchecked rows are also logged as skipped, so the log lists every grid row.
                    LogMsg = "[" + ((Label)gvIRAS.Rows[index].FindControl("lblCode")).Text.Trim() + "] - " + ((Label)gvIRAS.Rows[index].FindControl("lblName")).Text.Trim() + " [Skip].\r\n";
                    e.UpdateProgress(emailProgressStatus, "@" + (index + 1).ToString() + " : " + LogMsg);
                    sbExportLog.Append("@" + (index + 1).ToString() + " : " + LogMsg + "\r\n");
                }
            }
            #region "Encrypt"
            // Key file per customization, then the PublicKey override; OpenRead(...).Name yields
            // the full path or throws if the file is missing. With no matching customization and
            // no override the path stays empty, File.Exists fails and the method throws.
            e.UpdateProgress(99, "File encrypted in progress...");
            string keysPath = Server.MapPath("pgpKeys");
            string filepath = string.Empty;
            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "MELRETRA")
                filepath = File.OpenRead(keysPath + "\\Melretra-ING_UATPublicKey_20230201-20250201.asc").Name;
            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA")
                filepath = File.OpenRead(keysPath + "\\G3janestPublicKey.asc").Name;
            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "STE")
                filepath = File.OpenRead(keysPath + "\\STEnnn-HRM-Interface.pub").Name;

            if (PublicKey.Trim() != string.Empty)
                filepath = File.OpenRead(keysPath + "\\" + PublicKey).Name;

            if (!File.Exists(filepath))
                throw new FileNotFoundException("Public key file not found: " + filepath);

            // PDF list captured before the zip and manifest are created.
            string[] TextFilesArray = Directory.GetFiles(sourceFolder, "*.pdf");
            // Default zip name; STE uses a fixed name and G3BRIBEZA's name is replaced further
            // down with next year's value.
            string zipFile = "SG_YEAR_END_STATEMENTS_ING_BANK_SG01_Y" + Lorrerex.WebUtil.LoginSession.Year + "_R01_Workday_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".zip";
            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "STE")
                zipFile = "tripartite_IR8A.zip";

            // Only G3BRIBEZA and STE get a manifest name; elsewhere ZipFileName stays empty and no
            // manifest is written or deleted.
            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA")
                ZipFileName = "WorkdayManifestFile_Tax_" + DateTime.Now.ToString("yyyMMddHHmmss") + ".csv";
            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "STE")
                ZipFileName = "R8A_" + Lorrerex.WebUtil.LoginSession.Year + ".csv";

            string outcsvFilepath = sourceFolder + ZipFileName;

            // The G3BRIBEZA manifest holds rows only, with no header, and is kept out of the zip;
            // it is encrypted separately below.
            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "G3BRIBEZA")
            {
                zipFile = "SG_JANESTSG_" + (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) + 1).ToString() + "_IRAS_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".zip";
                if (ZipFileName != string.Empty)
                {
                    using (StreamWriter writer = new StreamWriter(outcsvFilepath))
                    {
                        writer.Write(sbOutput.ToString());
                    }
                }
            }

            string outzipFilepath = Path.Combine(sourceFolder, zipFile);

            // The STE manifest gets a header, UTF-8 without a byte-order mark, and is added to the
            // zip.
            if (EPayrollSession.Customize_Company.ToUpper().Trim() == "STE") //Add manifest csv file for STE
            {
                using (StreamWriter writer = new StreamWriter(outcsvFilepath, false, new UTF8Encoding(false)))
                {
                    writer.WriteLine(ManifestHeader("STE"));
                    writer.Write(sbOutputCSV.ToString());
                }
            }

            using (ZipArchive archive = System.IO.Compression.ZipFile.Open(outzipFilepath, ZipArchiveMode.Create))
            {
                foreach (string item in TextFilesArray)
                {
                    archive.CreateEntryFromFile(item, Path.GetFileName(item));
                }
                if (EPayrollSession.Customize_Company.ToUpper().Trim() == "STE") //Add manifest csv in STE zipped files.
                {
                    archive.CreateEntryFromFile(outcsvFilepath, Path.GetFileName(outcsvFilepath));
                }
            }

            string outpgpFileName = sourceFolder + Path.GetFileName(outzipFilepath) + ".pgp";

            System.IO.FileInfo ZipFile = new System.IO.FileInfo(outzipFilepath);

            // Encryption applies to every customization here unless the skip box is checked, and
            // the copy to EncryptedServerPath happens only when that setting is non-empty.
            if (!chkDoNotEncrypt.Checked)
            {
                PGPEncryptDecrypt.EncryptFile(outzipFilepath, outpgpFileName, filepath, false, true);

                if (EncryptedServerPath != string.Empty)
                {
                    if (!Directory.Exists(EncryptedServerPath))
                    {
                        Directory.CreateDirectory(EncryptedServerPath);
                    }

                    string FileName = Path.GetFileName(outzipFilepath);
                    string FilePath = Path.Combine(EncryptedServerPath, FileName + ".pgp");
                    System.IO.File.Copy(outpgpFileName, FilePath, true);
                }
            }

            // Only a non-STE run with a manifest, which here means G3BRIBEZA, encrypts the CSV as
            // its own .pgp file.
            if (EPayrollSession.Customize_Company.ToUpper().Trim() != "STE")
            {
                if (ZipFileName != string.Empty) //Not applicable for STE.
                {
                    outpgpFileName = sourceFolder + Path.GetFileName(outcsvFilepath) + ".pgp";
                    PGPEncryptDecrypt.EncryptFile(outcsvFilepath, outpgpFileName, filepath, false, true);
                }
            }
            // Cleanup mirrors ProcessPayslip: the zip is kept only when encryption was skipped,
            // and the manifest and PDFs are removed.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            if (!chkDoNotEncrypt.Checked) ZipFile.Delete();
            if (ZipFileName != string.Empty)
            {
                ZipFile = new System.IO.FileInfo(outcsvFilepath);
                ZipFile.Delete();
            }

            foreach (string fileName in TextFilesArray)
            {
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.IO.FileInfo PdfFile = new System.IO.FileInfo(fileName);
                PdfFile.Delete();
            }
            #endregion
            e.UpdateProgress(99, "File encrypted completed...");
            Session["sb-file-encrypt-pgp"] = sbExportLog.ToString();
        }
        //IR8A END

        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            // Any generate type other than "P" runs the tax-document export. On failure the log is
            // dropped, the message is stored as the error for btnLoadAfterProcess_Click and the
            // bar jumps to 100 showing it.
            try
            {
                if (ddlGenerateType.SelectedValue == "P")
                    ProcessPayslip(e);
                else ProcessIras(e);
            }
            catch (Exception ex)
            {
                Session["sb-file-encrypt-pgp"] = null;
                Session["error-encrypt-pgp"] = ex.Message;
                e.UpdateProgress(100, ex.Message);
            }
        }

        protected void ddlCycle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads the current mode's grid so rows match the new cycle.
            GetAllEmployee(ddlGenerateType.SelectedValue == "I" ? "I" : "P");
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saved so Page_Load can restore this company the next time the page loads fresh.
            Session["companyselected"] = ddlCompany.SelectedValue;
            GetAllEmployee(ddlGenerateType.SelectedValue == "I" ? "I" : "P");
        }

        protected void ddlFilterBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetAllEmployee(ddlGenerateType.SelectedValue == "I" ? "I" : "P");
        }

        protected void ddlGroupBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Get the access token
            AccessToken objAccessToken = GetAccessToken();
            try
            {
                // Clearing the group empties and disables the filter; choosing one loads its
                // active codes with a blank first entry, so no filter value is applied until the
                // user picks one. Either way the grid is reloaded.
                if (ddlGroupBy.SelectedValue == "")
                {
                    ddlFilterBy.Items.Clear();
                    ddlFilterBy.Enabled = false;
                }
                else
                {
                    // Load code & description of the selected group
                    Code objcat = new Code();
                    // The group code from BindCodeDropDown is used as the code category, limited
                    // to active codes.
                    objcat.Category.Code = ddlGroupBy.SelectedValue;
                    objcat.IsActive = 1;
                    CodeService.CodeBALClient objClient = new CodeService.CodeBALClient();
                    DataTable catDt = objClient.LoadCodeandDescriptionbyCategoryandIsActive(objcat, objAccessToken).Tables[0];
                    ddlFilterBy.DataSource = catDt;
                    ddlFilterBy.DataBind();
                    ddlFilterBy.Items.Insert(0, new ListItem("", ""));
                    ddlFilterBy.SelectedValue = "";
                    ddlFilterBy.Enabled = true;
                }
                GetAllEmployee(ddlGenerateType.SelectedValue == "I" ? "I" : "P");
            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }
        }

        protected void btnProcess_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Finishes a run: shows the stored log or error, sends the result file and then removes
        /// non-zip files from the user folder.
        /// </summary>
        protected void btnLoadAfterProcess_Click(object sender, EventArgs e)
        {
            string sourceFolder = Server.MapPath("pdf/" + Lorrerex.WebUtil.LoginSession.Company + "/" + EPayrollSession.sUserId + "/Emp/");
            // The success message and log appear only when a run stored a log; the key is cleared
            // afterwards so a repeat click shows nothing.
            if (Session["sb-file-encrypt-pgp"] != null)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Process completed.");
                if (Session["sb-file-encrypt-pgp"] != null) { txtLogMessageBox.Text = Session["sb-file-encrypt-pgp"].ToString(); }
            }
            Session["sb-file-encrypt-pgp"] = null;

            // A stored error takes precedence, and nothing is downloaded.
            if (Session["error-encrypt-pgp"] != null)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, Session["error-encrypt-pgp"].ToString());
                Session["error-encrypt-pgp"] = null;
            }
            else
            {
                if (Directory.Exists(sourceFolder))
                {
                    if ((Directory.GetFiles(sourceFolder).Length > 0))
                    {
                        // Define source folder and zip file path
                        if (EPayrollSession.Customize_Company == "STE")
                        {
                            // STE downloads its fixed-name file, the plain zip when encryption was
                            // skipped and otherwise the .pgp; every other customization gets the
                            // whole folder zipped by DownloadEncrypted.
                            string steZipFile = ddlGenerateType.SelectedValue == "P" ? "tripartite_payslip.zip" : "tripartite_IR8A.zip";
                            if (chkDoNotEncrypt.Checked)
                                DownloadedZipFile(sourceFolder + steZipFile);
                            else
                                DownloadedZipFile(sourceFolder + steZipFile + ".pgp");
                        }
                        else
                            DownloadEncrypted(sourceFolder);
                    }
                }
            }
            // CompleteRequest does not stop this method, so the cleanup still runs after a
            // download. Zip files are kept and are removed at the start of the next export.
            string[] TextFilesArray = Directory.GetFiles(sourceFolder);
            foreach (string fileName in TextFilesArray)
            {
                if (Path.GetExtension(fileName) == ".zip")
                {
                    continue;
                }
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.IO.FileInfo TextFile = new System.IO.FileInfo(fileName);
                TextFile.Delete();
            }
        }

        /// <summary>
        /// Zips every file in the folder, the .pgp outputs after a run, in memory and sends the zip
        /// as an attachment named after the customization and generate type.
        /// </summary>
        private void DownloadEncrypted(string folderPath)
        {
            try
            {
                var filePathsInFolder = new List<string>(Directory.GetFiles(folderPath));
                string zipFileName = "WorkDayEncryptedFileDownload.zip";
                if (EPayrollSession.Customize_Company == "STE")
                    zipFileName = ddlGenerateType.SelectedValue == "P" ? "Payslip_STE.zip" : "Iras_STE.zip";

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // leaveOpen keeps the memory stream usable after the archive is disposed;
                    // disposing it first writes the zip directory, so ToArray returns a complete
                    // file.
                    using (ZipArchive archive = new ZipArchive(memoryStream, ZipArchiveMode.Create, leaveOpen: true))
                    {
                        foreach (var filePath in filePathsInFolder)
                        {
                            string fileName = Path.GetFileName(filePath);
                            archive.CreateEntryFromFile(filePath, fileName);
                        }
                    }

                    // Set response headers for a binary download
                    Response.ContentType = "application/zip";
                    Response.AddHeader("Content-Disposition", "attachment; filename=\"" + zipFileName + "\"");

                    // Send the ZIP file as a binary file.
                    Response.BinaryWrite(memoryStream.ToArray());
                    Response.Flush();
                    // Suppressing further content and completing the request stops the page markup
                    // from being appended to the binary response.
                    Response.SuppressContent = true;

                    // Ensures that no unwanted content (like HTML) is served after the response.
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                }
            }
            catch (Exception ex)
            {
                // Errors are written into the response body rather than shown in a message box.
                Response.Write("An error occurred: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends one existing file as an attachment; a missing path shows a "File not found."
        /// warning instead.
        /// </summary>
        private void DownloadedZipFile(string zipFilePath)
        {
            try
            {
                // Check if the file exists before attempting to download
                if (File.Exists(zipFilePath))
                {
                    // Set up the response headers for a file download
                    string fileName = Path.GetFileName(zipFilePath);
                    byte[] fileBytes = File.ReadAllBytes(zipFilePath);

                    // Set the response headers for a binary file
                    Response.Clear();
                    Response.ContentType = "application/zip";
                    Response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
                    Response.BinaryWrite(fileBytes);
                    Response.Flush();
                    Response.SuppressContent = true;

                    // Ensures that no unwanted content (like HTML) is served after the response.
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "File not found.");
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "An error occurred: " + ex.Message);
            }
        }

        protected void ddlGenerateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads the grid for the chosen type and refreshes the SFTP fields for any
            // customization, not only STE.
            GetAllEmployee(ddlGenerateType.SelectedValue); GetSftpCredential();
        }

        /// <summary>
        /// Reads the STE SFTP settings for Singapore and the DEFAULT profile and shows them on the
        /// page, listing any missing values in one error message.
        /// </summary>
        private void GetSftpCredential()
        {
            #region "Get SFTP Setting"
            DataTable dt = new DataTable();
            string ErrorMsg = string.Empty;
            string sftpHost = string.Empty;
            string sftpUser = string.Empty;
            string sftpPass = string.Empty;
            string sftpPayslipPath = string.Empty;
            string sftpIrasPath = string.Empty;
            string sqlStr = @"Select * from SFTP_CREDENTIAL_SETTING where 
 COUNTRY='SINGAPORE' and  PROFILECODE='DEFAULT'
 and COMPANY='STE'";

            // The query runs through the base page's connection; DbConn.ErrMsg is checked
            // afterwards to catch a failed fill.
            base.OpenDB();
            DbConn.FillTable(sqlStr, DbConn.dbTrans, ref dt);
            base.CloseDB();

            // Problems accumulate into one message, each line stamped with the current time.
            if (DbConn.ErrMsg != "")
            {
                ErrorMsg = ErrorMsg + "\r\n" + System.DateTime.Now.ToString() + " Get_SFTP_CREDENTIAL_SETTING() : " + DbConn.ErrMsg;
            }

            if (dt.Rows.Count == 0)
            {
                ErrorMsg = ErrorMsg + "\r\n" + System.DateTime.Now.ToString() + " Get_SFTP_CREDENTIAL_SETTING() : SFTP Credential not found in the SFTP_CREDENTIAL_SETTING table.";
            }
            else
            {
                // Rows are DESC/PARM pairs matched case-insensitively after trimming; unknown keys
                // are ignored and a repeated key keeps its last value.
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["DESC"].ToString().Trim().ToLower() == "host")
                        sftpHost = dr["PARM"].ToString().Trim();
                    else if (dr["DESC"].ToString().Trim().ToLower() == "username")
                        sftpUser = dr["PARM"].ToString().Trim();
                    else if (dr["DESC"].ToString().Trim().ToLower() == "password")
                        sftpPass = dr["PARM"].ToString().Trim();
                    else if (dr["DESC"].ToString().Trim().ToLower() == "payslip-location")
                        sftpPayslipPath = dr["PARM"].ToString().Trim();
                    else if (dr["DESC"].ToString().Trim().ToLower() == "iras-location")
                        sftpIrasPath = dr["PARM"].ToString().Trim();
                }
                if (string.IsNullOrEmpty(sftpHost))
                    ErrorMsg = ErrorMsg + "\r\n" + System.DateTime.Now.ToString() + " Get_SFTP_CREDENTIAL_SETTING() : Empty SFTP IP/Address";
                if (string.IsNullOrEmpty(sftpUser))
                    ErrorMsg = ErrorMsg + "\r\n" + System.DateTime.Now.ToString() + " Get_SFTP_CREDENTIAL_SETTING() : Empty SFTP User";
                if (string.IsNullOrEmpty(sftpPass))
                    ErrorMsg = ErrorMsg + "\r\n" + System.DateTime.Now.ToString() + " Get_SFTP_CREDENTIAL_SETTING() : Empty SFTP Password";
                // Only the remote path for the current generate type is required.
                if (string.IsNullOrEmpty(sftpPayslipPath) && ddlGenerateType.SelectedValue == "P")
                    ErrorMsg = ErrorMsg + "\r\n" + System.DateTime.Now.ToString() + " Get_SFTP_CREDENTIAL_SETTING() : Empty Remote Payslip Location";
                if (string.IsNullOrEmpty(sftpIrasPath) && ddlGenerateType.SelectedValue == "I")
                    ErrorMsg = ErrorMsg + "\r\n" + System.DateTime.Now.ToString() + " Get_SFTP_CREDENTIAL_SETTING() : Empty Remote Iras Location";
            }


            // Errors are shown, but the fields below are still filled with whatever values were
            // found.
            if (ErrorMsg != string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ErrorMsg);
            }

            txtHostName.Text = sftpHost;
            txtSftpUsername.Text = sftpUser;
            // The password never reaches a visible control; only its CryptorEngine-encrypted form
            // is stored in the hidden field.
            hidPassword.Value = Lorrerex.WebUtil.CryptorEngine.Encrypt(sftpPass, true);
            // The visible remote location always shows the payslip path, while both paths are also
            // kept in hidden fields.
            txtRemoteLocation.Text = sftpPayslipPath;
            hdnPayslipPath.Value = sftpPayslipPath;
            hdnIrasPath.Value = sftpIrasPath;
            #endregion
        }
        #endregion

        #region " Web Controls "
        /// <summary>
        /// Control fields bound to the page markup by ID.
        /// </summary>
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Button btnLoadAfterProcess;
        protected HtmlInputHidden TokenValue;
        protected UpdatePanel updatepanel;
        protected Button btnProcess;
        protected HtmlTable tblFilter;
        protected DropDownList ddlGenerateType;
        protected DropDownList ddlCycle;
        protected CheckBox chkDoNotEncrypt;
        protected Label lbl;
        protected DropDownList ddlCompany;
        protected Label lblGroupBy;
        protected DropDownList ddlGroupBy;
        protected Label lblSearch;
        protected Label lblFilterBy;
        protected DropDownList ddlFilterBy;
        #region "Panel Email"
        protected Panel pnlEmailPayslip;
        protected CheckBox chkCheckAll;
        protected Label lblCol1;
        protected Label lblCol2;
        protected Label Label2;
        protected Label Label3;
        protected GridView gvMain;
        #endregion
        #region "Panel IRAS"
        protected Panel pnlEIras;
        protected CheckBox chkAllIras;
        protected Label Label5;
        protected Label Label6;
        protected Label Label7;
        protected Label Label8;
        protected HtmlGenericControl divIras;
        protected GridView gvIRAS;
        #endregion
        /// <summary>
        /// Progress bar whose RunTask event runs the export and receives its per-row progress
        /// messages.
        /// </summary>
        protected EO.Web.ProgressBar pbProcessStatus;
        protected Label lblProcessStatus;
        /// <summary>
        /// Receives the run log in btnLoadAfterProcess_Click.
        /// </summary>
        protected TextBox txtLogMessageBox;
        #region "Hidden Fields"
        protected TextBox txtHostName;
        protected TextBox txtSftpUsername;
        protected HiddenField hdnPayslipPath;
        protected HiddenField hdnIrasPath;
        protected TextBox txtRemoteLocation;
        protected HiddenField hidPassword;
        #endregion
        #endregion
    }
}
