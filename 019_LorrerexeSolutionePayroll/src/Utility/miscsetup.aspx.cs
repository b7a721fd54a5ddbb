/*
 * Serves a settings page where administrators edit system mail, password and maintenance options,
 * an eLeave message, and the generic parameter rows read and written through ParameterAdapter.
 * Page_Load checks the LoginToken in session. On first load it fills the application list, opens
 * the connection, loads the dedicated controls (InitializeControl) and the parameter grid
 * (BindData), then closes the connection. The database handlers likewise wrap their work in OpenDB
 * and CloseDB. Saving writes the system section, the eLeave message and each grid row in that
 * order, stopping at the first failure. ParamAccess, kept in view state, carries the grid's access
 * filter across postbacks.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Configuration;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Net;
using System.Net.Sockets;
using ParameterAdapter = Lorrerex.eSolution.Adapter.ParameterAdapter;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public class MiscSetup : EPayrollBasePage
    {
        protected HtmlForm Form1;
        protected Button btnSave;
        protected HtmlInputPassword txtParamPwd;
        protected HtmlGenericControl hrLine1;
        protected HtmlTable tblSystem;
        protected HtmlTableRow trMailServer;
        protected Label lblSMTP;
        protected TextBox txtSMTPAdd;
        protected HtmlTableRow trWebRoot;
        protected Label lblWebRoot;
        protected TextBox txtDomain;
        protected HtmlTableRow trAdminPwd;
        protected Label lblAdminPwd;
        protected HtmlInputPassword txtMasterel;
        protected CheckBox chkBlankPwd;
        protected Label lblBlankPwd;
        protected Label lblMsg;
        protected HtmlTableRow trComplexPwd;
        protected Label lblComplexPwd;
        protected DropDownList ddlComplexPwd;
        protected Label lblStopApplication;
        protected CheckBox chkStopApplication;
        protected Label lblMaintenanceMsg;
        protected TextBox txtStopApplication;
        protected HtmlTable tblELeave;
        protected Label lblLvMsg;
        protected TextBox txtLvMsg;
        protected HtmlGenericControl hrLine2;
        protected DropDownList ddlApplication;
        protected CheckBox chkUserAdmin;
        protected HtmlTable tblParam;
        protected DataGrid DataGrid1;
        protected HtmlTableRow trAddParam;
        protected Label lblParam;
        protected TextBox txtParam;
        protected Button btnAdd;
        protected Button btnDelete;
        protected Button btnEncryptPwd;
        protected Button btnTestMail;
        protected Label lblResult;
        protected Panel pnlBlockUI;
        protected Label Label2;

        /// <summary>
        /// Category used for grid queries, adds and saves; taken from the "category" query string
        /// on every request, defaulting to "System".
        /// </summary>
        private string sCategory = String.Empty;
        /// <summary>
        /// Sub-category filter for BindData, taken from the "sub_sys" query string; it stays empty
        /// when that value is absent.
        /// </summary>
        private string sSubSystem = String.Empty;
        /// <summary>
        /// Mail settings filled only by btnTestMail_Click; a new page instance serves each request,
        /// so they start from these defaults every time.
        /// </summary>
        private string sMailServerIP = String.Empty;
        private string sPort = String.Empty;
        private string sDomain = String.Empty;
        private string sAuthetication = String.Empty;
        private string sLoginId = String.Empty;
        private string sLoginName = String.Empty;
        private string sPassword = String.Empty;
        /// <summary>
        /// Subject line used by both test-mail send paths.
        /// </summary>
        private string sSubject = "Test Mail";
        private string sBody = String.Empty;
        private string sFrom = String.Empty;
        private string sTo = String.Empty;
        /// <summary>
        /// Becomes true only when an smtp_ssl row has value "1".
        /// </summary>
        private bool bSSL = false;
        /// <summary>
        /// Grid column positions: 0 parameter name, 1 memo, 2 value, 3 sub-category, 4 sort order;
        /// ItemDataBound and btnSave_Click use them to reach the template text boxes.
        /// </summary>
        private int iColParam = 0;
        private int iColMemo = 1;
        private int iColValue = 2;
        private int iColSubCategory = 3;
        private int iColSortNo = 4;
        private ParameterAdapter adpParameter = new ParameterAdapter();
        /// <summary>
        /// Default access filter, "1", used until ParamAccess is stored in view state.
        /// </summary>
        private static string sAccess = "1";

        /// <summary>
        /// Access value passed to GetParameterTable by BindData; the unlocking keyword and
        /// user-admin mode set it to "" so the grid query drops that filter.
        /// </summary>
        private string ParamAccess
        {
            get { return ViewState["ParamAccess"] as string ?? sAccess; }
            set { ViewState["ParamAccess"] = value; }
        }

        /// <summary>
        /// Decides access from the session token and, only on the first request, loads the page.
        /// Postbacks skip the load because the controls keep their state in view state.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
		{
            // Reads the category on every request so click handlers that run after Page_Load see
            // the same value.
            if (!String.IsNullOrEmpty(Request.QueryString["category"]))
                sCategory = Request.QueryString["category"];
            else
                sCategory = "System";

            // The token is used without a null check, so this page expects a logged-in session.
            LoginToken oToken = Session["LoginToken"] as LoginToken;

            if (!String.IsNullOrEmpty(Request.QueryString["sub_sys"]))
                sSubSystem = Request.QueryString["sub_sys"];

            // Each branch grants full access: the ADMIN/ADMINISTRATOR employee numbers,
            // IsUserAdmin "1", an "admin" right for the current application, or any user whose
            // application is ePayroll. Only the eAttendance check ignores case. Any other
            // combination reaches the denial branch.
            if (oToken.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) || oToken.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase) || oToken.IsUserAdmin == "1")
            {
                // full access
            }
            else if (oToken.EApplication == "eLeave" && oToken.ELeaveAccess == "admin")
            {
                // full access
            }
            else if (oToken.EApplication == "eAppraisal" && oToken.EAppraisalAccess == "admin")
            {
                // full access
            }
            else if (oToken.EApplication == "eHR" && oToken.EHRAccess == "admin")
            {
                // full access
            }
            else if (oToken.EApplication == "RPeAppraisal" && oToken.EAppraisalAccess == "admin")
            {
                // full access
            }
            else if (oToken.EApplication == "eJob" && oToken.EJobAccess == "admin")
            {
                // full access
            }
            else if (oToken.EApplication == "eTraining" && oToken.ETrainingAccess == "admin")
            {
                // full access
            }
            else if (oToken.EApplication == "eRecruit" && oToken.ERecruitAccess == "admin")
            {
                // full access
            }
            else if (oToken.EApplication == "eCrew" && oToken.ECrewAccess == "admin")
            {
                // full access
            }
            else if (oToken.EApplication == "eCert" && oToken.ECrewAccess == "admin")
            {
                // full access
            }
            else if (oToken.EApplication == "eAttendance" && oToken.EAttendanceAccess.Equals("admin", StringComparison.CurrentCultureIgnoreCase))
            {
                // full access
            }
            else if (oToken.EApplication == "ePayroll")
            {
                // full access
            }
            else
            {
                // Denied users see none of the three sections or the Save button, and the early
                // return skips loading data.
                tblSystem.Visible = false;
                tblELeave.Visible = false;
                tblParam.Visible = false;
                btnSave.Visible = false;

                MsgBox.MsgPrompt(this, "Access Denied!");

                return;
            }

            // First request only: the application list does not need the database, so it is filled
            // before OpenDB. InitializeControl and BindData share the one open connection.
            if (!Page.IsPostBack)
            {
                FillDDLApp();

                OpenDB();

                InitializeControl();

                BindData();

                CloseDB();
            }
		}

        /// <summary>
        /// Rebuilds the application list from the token's Rune* values. Each non-empty value adds
        /// one item, whose value is a fixed application code and whose text is the token value, in
        /// the order the checks appear.
        /// </summary>
        private void FillDDLApp()
        {
            LoginToken oToken = Session["LoginToken"] as LoginToken;
            
            // Clearing first keeps the list from doubling if this method runs again.
            ddlApplication.Items.Clear();
            
            if (!String.IsNullOrEmpty(oToken.RuneLeave))
            {
                ListItem itm = new ListItem();
                itm.Value = "eLeave";
                itm.Text = oToken.RuneLeave;
                ddlApplication.Items.Add(itm);
            }

            if (!String.IsNullOrEmpty(oToken.RuneTraining))
            {
                ListItem itm = new ListItem();
                itm.Value = "eTraining";
                itm.Text = oToken.RuneTraining;
                ddlApplication.Items.Add(itm);
            }

            if (!String.IsNullOrEmpty(oToken.RuneTimeClock))
            {
                ListItem itm = new ListItem();
                itm.Value = "eTimeClock";
                itm.Text = oToken.RuneTimeClock;
                ddlApplication.Items.Add(itm);
            }

            if (!String.IsNullOrEmpty(oToken.RuneAppraisal))
            {
                ListItem itm = new ListItem();
                itm.Value = "eAppraisal";
                itm.Text = oToken.RuneAppraisal;
                ddlApplication.Items.Add(itm);
            }

            // eHR and eEmployee share one slot. When both values are set, or only RuneHR is set,
            // an eHR item is added. eEmployee is added only when RuneHR is empty; for example,
            // RuneHR "HR" with RuneEmployee "Emp" yields just the eHR item.
            if (!String.IsNullOrEmpty(oToken.RuneHR) && !String.IsNullOrEmpty(oToken.RuneEmployee))
            {
                ListItem itm = new ListItem();
                itm.Value = "eHR";
                itm.Text = oToken.RuneHR;
                ddlApplication.Items.Add(itm);
            }
            else if (!String.IsNullOrEmpty(oToken.RuneHR))
            {
                ListItem itm = new ListItem();
                itm.Value = "eHR";
                itm.Text = oToken.RuneHR;
                ddlApplication.Items.Add(itm);
            }
            else if (!String.IsNullOrEmpty(oToken.RuneEmployee))
            {
                ListItem itm = new ListItem();
                itm.Value = "eEmployee";
                itm.Text = oToken.RuneEmployee;
                ddlApplication.Items.Add(itm);
            }

            if (!String.IsNullOrEmpty(oToken.RuneClaim))
            {
                ListItem itm = new ListItem();
                itm.Value = "eClaim";
                itm.Text = oToken.RuneClaim;
                ddlApplication.Items.Add(itm);
            }

            if (!String.IsNullOrEmpty(oToken.RuneCasualLabor))
            {
                ListItem itm = new ListItem();
                itm.Value = "eCasualLabor";
                itm.Text = oToken.RuneCasualLabor;
                ddlApplication.Items.Add(itm);
            }

            if (!String.IsNullOrEmpty(oToken.RuneDutyRoster))
            {
                ListItem itm = new ListItem();
                itm.Value = "eDutyRoster";
                itm.Text = oToken.RuneDutyRoster;
                ddlApplication.Items.Add(itm);
            }

            if (!String.IsNullOrEmpty(oToken.RuneJob))
            {
                ListItem itm = new ListItem();
                itm.Value = "eJob";
                itm.Text = oToken.RuneJob;
                ddlApplication.Items.Add(itm);
            }

            if (!String.IsNullOrEmpty(oToken.RuneRecruit))
            {
                ListItem itm = new ListItem();
                itm.Value = "eRecruit";
                itm.Text = oToken.RuneRecruit;
                ddlApplication.Items.Add(itm);
            }

            if (!String.IsNullOrEmpty(oToken.RunePaySlip))
            {
                ListItem itm = new ListItem();
                itm.Value = "ePaySlip";
                itm.Text = oToken.RunePaySlip;
                ddlApplication.Items.Add(itm);
            }

            if (!String.IsNullOrEmpty(oToken.RuneIras))
            {
                ListItem itm = new ListItem();
                itm.Value = "eIRAS";
                itm.Text = oToken.RuneIras;
                ddlApplication.Items.Add(itm);
            }

            if (!String.IsNullOrEmpty(oToken.RuneSharing))
            {
                ListItem itm = new ListItem();
                itm.Value = "eSharing";
                itm.Text = oToken.RuneSharing;
                ddlApplication.Items.Add(itm);
            }

            if (!String.IsNullOrEmpty(oToken.RuneTicket))
            {
                ListItem itm = new ListItem();
                itm.Value = "eTicket";
                itm.Text = oToken.RuneTicket;
                ddlApplication.Items.Add(itm);
            }
        }

        /// <summary>
        /// Chooses which sections are visible for the current application and fills the dedicated
        /// controls from the "System" and "eLeave" parameter rows. It needs the connection opened
        /// by Page_Load.
        /// </summary>
        private void InitializeControl()
		{
            LoginToken oToken = Session["LoginToken"] as LoginToken;

            // setup page

            // Misc Setup page is accessible for < ADMIN, ADMINISTRATOR , eXXX Admin > IsUserAdmin = 1 >
            if (oToken.EApplication.Equals("SystemSetup", StringComparison.CurrentCultureIgnoreCase))
            {
                // The system section is limited to one company when the SettingCompany app setting
                // is present; with no setting, every SystemSetup user sees it.
                if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["SettingCompany"]))
                {
                    if (ConfigurationManager.AppSettings["SettingCompany"] == oToken.Company)
                        tblSystem.Visible = true;
                }
                else
                {
                    tblSystem.Visible = true;
                }

                if (oToken.UserAdmSetup == "1")
                    chkUserAdmin.Visible = true;

                if (LoginSession.SMTPAuth == "1")
                    btnTestMail.Visible = true;
            }
            else if (oToken.EApplication.Equals("eLeave", StringComparison.CurrentCultureIgnoreCase))
            {
                // eLeave page

                tblELeave.Visible = true;

                // UserAdmRight is read as a string of flags, and its fourth character (index 3)
                // controls this page. The length check guards Substring: "0013" gives "3" and
                // shows the system section, "0001" gives "1" and hides Save, and "001" is too
                // short and changes nothing.
                if (oToken.IsUserAdmin == "1")
                {
                    if (eLeaveUtil.GetTokenValue("UserAdmRight") != "" && eLeaveUtil.GetTokenValue("UserAdmRight").Length >= 4)
                    {
                        if (eLeaveUtil.GetTokenValue("UserAdmRight").Substring(3, 1) == "1") // save setting
                        {
                            btnSave.Visible = false;
                        }
                        else if (eLeaveUtil.GetTokenValue("UserAdmRight").Substring(3, 1) == "3") // IT Access
                        {
                            tblSystem.Visible = true;
                        }
                    }
                }

                // SMTPAuth comes from the eLeave token here but from LoginSession in the
                // SystemSetup branch.
                if (eLeaveUtil.GetTokenValue("SMTPAuth") == "1")
                    btnTestMail.Visible = true;
            }
            // Runs for every application, after the branch above, so the visibility rules below
            // can widen what that branch set.
            DataTable dtParam = GetParameterTable("System", "", "", "", "");
            
            if (dtParam != null)
            {
                // Counts System rows whose value is 'T'. With no SettingCompany setting and at
                // most one such row, both the system and eLeave sections are shown whatever the
                // application.
                DataRow[] drT = dtParam.Select("VALUE='T'");

                if (String.IsNullOrEmpty(ConfigurationManager.AppSettings["SettingCompany"]))
                {
                    if (drT.Length <= 1) // setup page
                    {
                        tblSystem.Visible = true;
                        tblELeave.Visible = true;
                    }
                }

                // Mail server and domain come from the parameter rows when either exists. E_SETUP2
                // is read only when neither row exists.
                DataRow[] dr1 = dtParam.Select("PARAM='smtp_add'");
                DataRow[] dr2 = dtParam.Select("PARAM='domain'");

                // if table defined mail server IP, or domain name
                if (dr1.Length != 0 || dr2.Length != 0)
                {
                    // With only one of the two rows present, the other text box stays empty rather
                    // than being taken from E_SETUP2.
                    if (dr1.Length != 0)
                    {
                        this.txtSMTPAdd.Text = dr1[0]["VALUE"].ToString().Trim();
                    }

                    if (dr2.Length != 0)
                    {
                        this.txtDomain.Text = dr2[0]["VALUE"].ToString().Trim();
                    }
                }
                else
                {
                    // read from E_SETUP2
                    // read mail server IP	

                    string strTableName = "dtESETUP2";
                    string strSQLCommand = "select SMTP_ADD,DOMAIN,DOMAIN2 from E_SETUP2";

                    // A failed read returns from the whole method, so the password, maintenance
                    // and eLeave message controls stay unfilled.
                    bool blnResult = DbConn.OpenTable(strSQLCommand, false, strTableName);
                    if (!blnResult)
                    {
                        MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }

                    // Only the first E_SETUP2 row is used; DOMAIN2 is selected but not read.
                    if (DbConn.dbDataSet.Tables[strTableName].Rows.Count > 0)
                    {
                        DataRow objOldDataRow = DbConn.dbDataSet.Tables[strTableName].Rows[0];
                        this.txtSMTPAdd.Text = objOldDataRow["SMTP_ADD"].ToString().Trim();
                        this.txtDomain.Text = objOldDataRow["DOMAIN"].ToString().Trim();

                    }

                    DbConn.dbDataSet.Tables[strTableName].Dispose();
                }

                // complex password
                DataRow[] drComplexPwd = dtParam.Select("PARAM='complex_pwd'");
                // Stored "1" or "2" selects the list entry at that index. Any other value, or a
                // missing row, leaves the list's default selection.
                if (drComplexPwd.Length != 0)
                {
                    if (drComplexPwd[0]["VALUE"].ToString().Trim() == "1")
                        this.ddlComplexPwd.SelectedIndex = 1;
                    else if (drComplexPwd[0]["VALUE"].ToString().Trim() == "2")
                        this.ddlComplexPwd.SelectedIndex = 2;
                }

                // stop application
                DataRow[] drStopApp = dtParam.Select("PARAM='stop_app'");
                // The maintenance message text comes from the row's MEMO column, while its on/off
                // state comes from VALUE.
                if (drStopApp.Length != 0)
                {
                    if (drStopApp[0]["VALUE"].ToString().Trim() == "1")
                        this.chkStopApplication.Checked = true;

                    this.txtStopApplication.Text = drStopApp[0]["MEMO"].ToString().Trim();
                }

                dtParam.Dispose(); ;
            }

            // read eLeave only
            // eLeave message

            DataTable dtParam1 = GetParameterTable("eLeave", "", "apply_lv_msg", "", "");
            // The eLeave message is read whichever sections are visible; Save writes it back only
            // when the eLeave section is shown.
            if (dtParam1 != null && dtParam1.Rows.Count > 0)
            {
                this.txtLvMsg.Text = dtParam1.Rows[0]["MEMO"].ToString().Trim();
                dtParam1.Dispose();
            }
           
        }

        /// <summary>
        /// Fills the generic parameter grid for the page's category and sub-category with the
        /// current access filter. Rows that already have dedicated controls are left out, and every
        /// field is trimmed.
        /// </summary>
        private void BindData()
        {
            string sUseSubSys = sSubSystem;

            DataTable dtParam = GetParameterTable(sCategory, sUseSubSys, "", "", ParamAccess);

            if (dtParam != null)
            {
                DataView dvFilter = new DataView(dtParam);

                string sFilter = string.Empty;

                // In user-admin mode only rows whose name ends in "@dm" are kept. btnAdd_Click and
                // btnDelete_Click append that suffix, so the grid shows exactly the entries they
                // manage.
                if (chkUserAdmin.Checked)
                    sFilter = "PARAM like '%@dm'";

                dvFilter.RowFilter = sFilter;

                // Clone copies the columns without rows, so the loop can add only the rows it
                // keeps.
                DataTable dt = dtParam.Clone();
            
                foreach (DataRow dr in dvFilter.ToTable().Rows)
                {
                    string sParam = dr["PARAM"].ToString().Trim();

                    // These five names are edited by their own controls on the page. Leaving them
                    // out stops the grid loop in btnSave_Click from writing over them with grid
                    // values.
                    if (sParam.Equals("smtp_add", StringComparison.CurrentCultureIgnoreCase) || sParam.Equals("domain", StringComparison.CurrentCultureIgnoreCase) || sParam.Equals("complex_pwd", StringComparison.CurrentCultureIgnoreCase) || sParam.Equals("stop_app", StringComparison.CurrentCultureIgnoreCase) ||
                        sParam.Equals("apply_lv_msg", StringComparison.CurrentCultureIgnoreCase))
                        continue;

                    DataRow drNew = dt.NewRow();

                    drNew["PARAM"] = dr["PARAM"].ToString().Trim();
                    drNew["MEMO"] = dr["MEMO"].ToString().Trim();
                    drNew["VALUE"] = dr["VALUE"].ToString().Trim();
                    drNew["SUB_CATEGORY"] = dr["SUB_CATEGORY"].ToString().Trim();
                    drNew["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    drNew["SORT_ORDER"] = dr["SORT_ORDER"].ToString().Trim();

                    dt.Rows.Add(drNew);
                }

                // AcceptChanges marks the copied rows as unchanged before binding.
                dt.AcceptChanges();
                
                DataGrid1.DataSource = dt;
                DataGrid1.DataBind();

                // The grid is shown only under the default access filter and when rows remain.
                // With ParamAccess empty, the callers make the grid visible themselves.
                if (ParamAccess == "1" && dt.Rows.Count > 0)
                    tblParam.Visible = true;
            }
        }

        /// <summary>
        /// Loads parameter rows matching the given filters, sorted by parameter name; an empty
        /// string is passed for each filter the caller does not use. It returns the table the
        /// adapter loaded into DbConn's data set under "dtParameter", or null after copying the
        /// adapter's error into ErrMsg.
        /// </summary>
        private DataTable GetParameterTable(string sCategory, string sSubCategory, string sParam, string sValue, string sAccess)
        {
            ParameterAdapter.Parameter objItem = new ParameterAdapter.Parameter();

            objItem.Query.Category = sCategory;
            objItem.Query.Value = sValue;
            objItem.Query.SubCategory = sSubCategory;
            objItem.Query.Param = sParam;
            objItem.Query.Access = sAccess;

            objItem.OrderBy = ParameterAdapter.OrderBy.ParamAscending;

            string strTableName = "dtParameter";

            bool blnResult = adpParameter.Open(ref DbConn, strTableName, objItem);
            if (!blnResult)
            {
                this.ErrMsg = adpParameter.ErrMsg;
                return null;
            }

            return DbConn.dbDataSet.Tables[strTableName];
        }

        /// <summary>
        /// Upserts one setting. The row is updated when dtParam already holds a row with this name,
        /// and inserted otherwise. Callers must pass a table loaded for the same category, because
        /// the check only looks at names.
        /// </summary>
        private bool SaveParam(DataTable dtParam, MiscSettingItem itmMiscSetting)
        {
            bool blnResult = true;

            DataRow[] dr = dtParam.Select("PARAM='" + itmMiscSetting.Param + "'");

            // E_SETUP0 update parameter value
            if (dr.Length != 0)
            {
                blnResult = adpParameter.Update(ref DbConn, false, itmMiscSetting);
            }
            else
            {
                blnResult = adpParameter.Insert(ref DbConn, false, itmMiscSetting);
            }

            return blnResult;
        }

        /// <summary>
        /// Saves in a fixed order: system section, eLeave message, grid rows, then the
        /// parameter-unlock check. Each failure shows the database error, closes the connection and
        /// returns, so settings saved before it stay written. Exceptions are reported with their
        /// message instead.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
		{
			OpenDB();

			try
			{
				// E_SETUP0 update parameter value
                if (tblSystem.Visible)
				{
					// One System lookup serves all the upsert checks below, so each name is judged
					// against the rows as they stood before this save.
					DataTable dtParam = GetParameterTable("System", "", "", "", "");
					if (dtParam == null && !String.IsNullOrEmpty(this.ErrMsg))
						return;

                    string sSmtpAdd = txtSMTPAdd.Text.Trim();
									
					// The same item is reused for the later System settings, so Category stays
					// "System" and only Param, Value and Memo change between saves.
					MiscSettingItem itmMiscSetting = new MiscSettingItem();
					itmMiscSetting.Category = "System";
					itmMiscSetting.Param = "smtp_add";
					itmMiscSetting.Value = sSmtpAdd;

                    bool blnResult = SaveParam(dtParam, itmMiscSetting);

					if (!blnResult)
					{
						MsgBox.MsgPrompt(this, DbConn.ErrMsg);
						CloseDB();
						return;
					}

                    // save domain name

                    itmMiscSetting.Param = "domain";
                    itmMiscSetting.Value = txtDomain.Text.Trim();

                    blnResult = SaveParam(dtParam, itmMiscSetting);
                    if (!blnResult)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

					
						string strSQLCommand = string.Empty;

					// The master password is written only when a value is typed or the blank box
					// is ticked. The blank case writes an empty string, because ticking clears and
					// disables the input.
					if (chkBlankPwd.Checked || txtMasterel.Value.Trim() != "")
					{
						string sPassWord = txtMasterel.Value.Trim();

						// With Rijndael encryption on, the stored value is the encrypted form;
						// doubling single quotes keeps the literal inside the SQL string.
						if (LoginSession.RijndaelPwdEncrypt == "1")
						{
							RijndaelEncrypt objRijndaelEncrypt = new RijndaelEncrypt();
							sPassWord = objRijndaelEncrypt.Encrypting(sPassWord);
						}

						strSQLCommand = "update PAYPARA1 set MASTEREL = '" + sPassWord.Replace("'", "''") + "'";

						// Enterprise mode updates PAYPARA1 rows for every year; otherwise only the
						// row for the session's year changes.
						if (LoginSession.Enterprise == "1")
                    {
							// can update all company record
                    }
						else
							strSQLCommand = strSQLCommand + " where YEAR = '" + LoginSession.Year + "'";

						blnResult = DbConn.ExecuteNonQuery(strSQLCommand, false);
						if (!blnResult)
						{
							MsgBox.MsgPrompt(this, DbConn.ErrMsg);
							CloseDB();
							return;
						}
					}

					// complex password												
					string sComplexPwd = string.Empty;
					// List position maps straight to the stored value: index 1 gives "1", index 2
					// gives "2", and anything else stores an empty value.
					if (ddlComplexPwd.SelectedIndex == 1)
						sComplexPwd = "1";
					else if (ddlComplexPwd.SelectedIndex == 2)
						sComplexPwd = "2";

					itmMiscSetting.Param = "complex_pwd";
					itmMiscSetting.Value = sComplexPwd;

					blnResult = SaveParam(dtParam, itmMiscSetting);

					if (!blnResult)
					{
						MsgBox.MsgPrompt(this, DbConn.ErrMsg);
						CloseDB();
						return;
					}

					// stop application: maintenance
					string sStopApplication = string.Empty;

					// Unticked stores an empty value rather than "0", so readers must treat
					// anything but "1" as off; the message is saved as the row's memo either way.
					if (chkStopApplication.Checked)
						sStopApplication = "1";

					itmMiscSetting.Param = "stop_app";
					itmMiscSetting.Value = sStopApplication;
					itmMiscSetting.Memo = txtStopApplication.Text;

					blnResult = SaveParam(dtParam, itmMiscSetting);

					if (!blnResult)
					{
						MsgBox.MsgPrompt(this, DbConn.ErrMsg);
						CloseDB();
						return;
					}
				}

				// eLeave message
				if (tblELeave.Visible)
				{					
					// Loading only the apply_lv_msg row is enough for SaveParam to choose update
					// or insert. The message goes into Memo with single quotes doubled.
					DataTable dtParam = GetParameterTable("eLeave", "", "apply_lv_msg", "", "");
					
					MiscSettingItem itmMiscSetting = new MiscSettingItem();
					itmMiscSetting.Category = "eLeave";
					itmMiscSetting.Param = "apply_lv_msg";
					itmMiscSetting.Memo = txtLvMsg.Text.Replace("'", "''");

					bool blnResult = SaveParam(dtParam, itmMiscSetting);
					
					if (!blnResult)
					{
						MsgBox.MsgPrompt(this, DbConn.ErrMsg);
						CloseDB();
						return;
					}
				}

				// Every grid row is written back with Update, never Insert, because the grid only
				// lists rows that already exist. Rows are matched by the name shown in the first
				// cell, under the page's category.
				if (tblParam.Visible)
				{					
					// E_SETUP0 update parameter value

					for (int iRow = 0; iRow <= DataGrid1.Items.Count - 1; iRow++)
					{
						string sParam = DataGrid1.Items[iRow].Cells[iColParam].Text.Trim();

						MiscSettingItem itmMiscSetting = new MiscSettingItem();

						// All four lookups start from the memo cell. A table cell is not a naming
						// container, so FindControl searches the whole grid row and also finds the
						// value, sub-category and sort-order boxes in the other cells.
						itmMiscSetting.Memo = ((TextBox)DataGrid1.Items[iRow].Cells[iColMemo].FindControl("txtMemo")).Text.Trim();
						itmMiscSetting.Value = ((TextBox)DataGrid1.Items[iRow].Cells[iColMemo].FindControl("txtValue")).Text.Trim();
                        itmMiscSetting.SubCategory = ((TextBox)DataGrid1.Items[iRow].Cells[iColMemo].FindControl("txtSubValue")).Text.Trim();
                        itmMiscSetting.SortOrder = ((TextBox)DataGrid1.Items[iRow].Cells[iColMemo].FindControl("txtSortOrder")).Text.Trim();
						itmMiscSetting.Param = sParam;
                        itmMiscSetting.Category = sCategory;
						
						bool blnResult = adpParameter.Update(ref DbConn, false, itmMiscSetting);
						
						if (!blnResult)
						{
							MsgBox.MsgPrompt(this, DbConn.ErrMsg);
							CloseDB();
							return;
						}
					}
				}

				// Typing this keyword in the parameter password box unlocks the full grid. Access
				// filtering is cleared, the grid and add/delete row are shown, and the grid is
				// rebound while the connection is still open. The saves above have already run by
				// then.
				if (txtParamPwd.Value.Trim().Equals("SHOWPARAM", StringComparison.CurrentCultureIgnoreCase))
				{
					ParamAccess = "";

					tblParam.Visible = true;
                    trAddParam.Visible = true;

                    BindData();

					// The INTPASS encryption button appears only for the System category and only
					// when Rijndael encryption is enabled.
					if (LoginSession.RijndaelPwdEncrypt == "1" && sCategory.Equals("System", StringComparison.CurrentCultureIgnoreCase))
						btnEncryptPwd.Visible = true;

				}
			}
			catch (Exception ex)
			{													
				MsgBox.MsgPrompt(this, "Some setting cannot be saved.\nReason: " + ex.Message);
				
				CloseDB();

				return;
			}

			CloseDB();
			
			MsgBox.MsgPrompt(this, "The setting has been saved.");
		}

        /// <summary>
        /// Inserts a new parameter with just its name and the page's category, then rebinds the
        /// grid. An empty name does nothing and opens no connection.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            string strPram = txtParam.Text.Trim();

            if (!String.IsNullOrEmpty(strPram))
            {
                OpenDB();

                // User-admin mode appends "@dm", so entering "E001" creates "E001@dm", which
                // BindData's user-admin filter then shows.
                if (chkUserAdmin.Checked)
                    strPram = strPram + "@dm";

                MiscSettingItem itm = new MiscSettingItem();

                itm.Category = sCategory;
                itm.Param = strPram;

                bool blnResult = adpParameter.Insert(ref DbConn, false, itm);

                if (!blnResult)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                }
                else
                {
                    BindData();
                    CloseDB();
                }
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string strPram = txtParam.Text.Trim();

            if (!String.IsNullOrEmpty(strPram))
            {
                OpenDB();

                if (chkUserAdmin.Checked)
                    strPram = strPram + "@dm";  

                MiscSettingItem itm = new MiscSettingItem();

                itm.Category = sCategory;
                itm.Param = strPram;

                bool blnResult = adpParameter.Delete(ref DbConn, false, itm);

                if (!blnResult)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                }
                else
                {
                    BindData();
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Trims the four template text boxes of each data row once bound; header, footer and other
        /// row types are skipped because they lack these controls.
        /// </summary>
        protected void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ((TextBox)e.Item.Cells[iColMemo].FindControl("txtMemo")).Text = ((TextBox)e.Item.Cells[iColMemo].FindControl("txtMemo")).Text.Trim();
                ((TextBox)e.Item.Cells[iColValue].FindControl("txtValue")).Text = ((TextBox)e.Item.Cells[iColValue].FindControl("txtValue")).Text.Trim();
                ((TextBox)e.Item.Cells[iColSubCategory].FindControl("txtSubValue")).Text = ((TextBox)e.Item.Cells[iColSubCategory].FindControl("txtSubValue")).Text.Trim();
                ((TextBox)e.Item.Cells[iColSortNo].FindControl("txtSortOrder")).Text = ((TextBox)e.Item.Cells[iColSortNo].FindControl("txtSortOrder")).Text.Trim();
            }
        }

        /// <summary>
        /// Encrypts INTPASS passwords in place. Empty values and values longer than 15 characters
        /// are left as they are. Any ID whose encrypted form is 15 characters or fewer is not
        /// written and is listed for the user instead. Each stored result is longer than 15
        /// characters, so running this again skips those rows.
        /// </summary>
        protected void btnEncryptPwd_Click(object sender, EventArgs e)
        {
            string sEmpNo = string.Empty;
            OpenDB();

            string strQuery = "select ID,PASSWORD from INTPASS order by ID";
            IDataReader reader = null;

            bool blnResult = DbConn.FillReader(strQuery, false, ref reader);
            if (!blnResult)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                while (reader.Read())
                {
                    bool blnContinue = true;
                    string sID = reader.GetValue(0).ToString().Trim();
                    string sPwd = reader.GetValue(1).ToString().Trim();

                    if (sPwd.Length > 15 || sPwd == "")
                        blnContinue = false;

                    if (blnContinue)
                    {
                        RijndaelEncrypt objRijndaelEncrypt = new RijndaelEncrypt();
                        string sEncryptPwd = objRijndaelEncrypt.Encrypting(sPwd);

                        if (sEncryptPwd.Length <= 15)
                        {
                            // IDs are collected with a trailing comma, so two failures "A" and "B"
                            // are reported as "A,B,".
                            sEmpNo = sEmpNo + sID + ",";
                            continue;
                        }

                        strQuery = "update INTPASS set PASSWORD = '" + sEncryptPwd.Replace("'", "''") + "' where ID = '" + sID.Replace("'", "''") + "'";

                        blnResult = DbConn.ExecuteNonQuery(strQuery, false);
                        if (!blnResult)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }
                }

                reader.Close();
                CloseDB();

                if (sEmpNo == "")
                    MsgBox.MsgPrompt(this, "The password has been encrypted.");
                else
                    MsgBox.MsgPrompt(this, "Some password cannot be encrypted, please change the password for following employee:\n" + sEmpNo);
            }
        }

        /// <summary>
        /// Sends a test mail to the employee named by the category's t_emp_no setting, using mail
        /// settings gathered from E_SETUP2 and E_SETUP0. Each step writes its outcome to lblResult;
        /// the number appended to an error message (1 to 5) tells which step failed.
        /// </summary>
        protected void btnTestMail_Click(object sender, EventArgs e)
        {
            OpenDB();

            string tempEmpNo = "";
            
            string strQuery = "select VALUE from E_SETUP0 where CATEGORY = '" + sCategory.Replace("'", "''") + "' and PARAM = 't_emp_no'";
            IDataReader reader = null;

            bool blnResult = DbConn.FillReader(strQuery, false, ref reader);
            if (!blnResult)
            {
                lblResult.Text = DbConn.ErrMsg + " 1";
                CloseDB();
            }
            else
            {
                // Only the first matching row is used; with no row or an empty value, the test
                // stops with "Invalid emp no!".
                if (reader.Read())
                {
                    tempEmpNo = reader.GetValue(0).ToString().Trim();
                }
                reader.Close();

                if (tempEmpNo == "")
                {
                    lblResult.Text = "Invalid emp no!";
                }
                else
                {
                    // Only an employee with no termination date qualifies; otherwise sTo stays
                    // empty and the test ends with the no-address message.
                    strQuery = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO = '" + tempEmpNo.Replace("'", "''") + "' and TERMINATION_DATE is null";
                    IDataReader reader1 = null;

                    blnResult = DbConn.FillReader(strQuery, false, ref reader1);
                    if (!blnResult)
                    {
                        lblResult.Text = DbConn.ErrMsg + " 2";
                        CloseDB();
                    }
                    else
                    {
                        if (reader1.Read())
                        {
                            sTo = reader1.GetValue(0).ToString().Trim();
                        }
                        reader1.Close();

                        strQuery = "select SMTP_ADD from E_SETUP2";
                        IDataReader reader2 = null;

                        blnResult = DbConn.FillReader(strQuery, false, ref reader2);
                        if (!blnResult)
                        {
                            lblResult.Text = DbConn.ErrMsg + " 3";
                            CloseDB();
                        }
                        else
                        {
                            // read mail server IP
                            if (reader2.Read())
                            {
                                // This E_SETUP2 address is only a fallback; an smtp_add row read
                                // below replaces it.
                                sMailServerIP = reader2.GetValue(0).ToString().Trim();
                            }
                            reader2.Close();


                            // All categories are read, sorted by VALUE descending. When a
                            // parameter name appears in several rows, the last one read wins.
                            strQuery = "select PARAM,VALUE,CATEGORY,MEMO from E_SETUP0 order by VALUE desc";
                            reader = null;

                            blnResult = DbConn.FillReader(strQuery, false, ref reader);
                            if (!blnResult)
                            {
                                lblResult.Text = DbConn.ErrMsg + " 4";
                                CloseDB();
                            }
                            else
                            {
                                // mail server info
                                while (reader.Read())
                                {
                                    // Authentication mode is taken only when the value is "1" or
                                    // "2"; any other value leaves it empty, which the send step
                                    // treats as no authentication.
                                    if (reader.GetValue(0).ToString().Trim() == "smtp_auth" && (
                                        reader.GetValue(1).ToString().Trim() == "1" || reader.GetValue(1).ToString().Trim() == "2"))
                                        sAuthetication = reader.GetValue(1).ToString().Trim();
                                    if (reader.GetValue(0).ToString().Trim() == "smtp_auth_id")
                                        sLoginId = reader.GetValue(1).ToString().Trim();
                                    if (reader.GetValue(0).ToString().Trim() == "smtp_auth_name")
                                        sLoginName = reader.GetValue(1).ToString().Trim();
                                    if (reader.GetValue(0).ToString().Trim() == "smtp_auth_pwd")
                                        sPassword = reader.GetValue(1).ToString().Trim();
                                    if (reader.GetValue(0).ToString().Trim() == "smtp_port")
                                        sPort = reader.GetValue(1).ToString().Trim();
                                    if (reader.GetValue(0).ToString().Trim() == "email_sender")
                                        sFrom = reader.GetValue(1).ToString().Trim();
                                    if (reader.GetValue(0).ToString().Trim() == "smtp_ssl")
                                        if (reader.GetValue(1).ToString().Trim() == "1")
                                            bSSL = true;
                                    if (reader.GetValue(0).ToString().Trim() == "smtp_add")
                                        sMailServerIP = reader.GetValue(1).ToString().Trim();

                                }
                                reader.Close();

                                // The connection is closed before sending, so neither send path
                                // below relies on an open database.
                                CloseDB();

                                // email content
                                sBody = "This is a test email.";
                                // A built-in sender address is used when none is configured, so
                                // sFrom is never empty below and only a missing recipient blocks
                                // sending.
                                if (sFrom == "")
                                    sFrom = "postmaster@eModule.com";

                                // if receipient and sender not null
                                if (sFrom != "" && sTo != "")
                                {
                                    var objBaseAdapter = new BaseAdapter();
                                    string sUseEmodMailService = objBaseAdapter.LoadSetupParam("mail_using_emodule_config", "ePayroll").ToString().Trim();
                                    string sSmtpType = objBaseAdapter.LoadCfgParamDesc("smtp_type", "SYSTEM").ToString().Trim();

                                    // The ePayroll setting "mail_using_emodule_config" picks the
                                    // path. "1" sends through MailUtilAdapter with the session's
                                    // SMTP ID and password and logs the send; any other value uses
                                    // Email with the login values read from E_SETUP0.
                                    if (sUseEmodMailService == "1")
                                    {
                                        MailUtilAdapter objMail = new MailUtilAdapter
                                        {
                                            mailUtilItem = new MailUtilAdapter.MailUtilItem
                                            {
                                                ServerIp = sMailServerIP,
                                                ServerPort = sPort,
                                                AuthPassword = EPayrollSession.SMTPAuthPwd,
                                                AuthId = EPayrollSession.SMTPAuthID,
                                                Method = sSmtpType,
                                                EnableSsl = bSSL,
                                                EnableAuthenticate = sAuthetication == "1" ? true : (sAuthetication == "2" ? true : false),
                                                Subject = sSubject,
                                                Body = sBody,
                                                To = sTo,
                                                Cc = String.Empty,
                                                From = sFrom,
                                                EnableLogging = true,
                                                ExportFile = false
                                            },
                                            payrollMailLogAdapter = new PayrollMailLogAdapter
                                            {
                                                userId = EPayrollSession.sUserId,
                                                transactionType = "Send",
                                                action = "Mail Merge",
                                                category = "System",
                                                userIpAddress = GetIPV4Address()
                                            },
                                            dbConn = DbConn
                                        };

                                        blnResult = objMail.SendEmailViaMailUtil();

                                        if (!blnResult)
                                            lblResult.Text = objMail.responseMessage + " 5";
                                        else
                                            lblResult.Text = "The test email has been sent successfully.";
                                    }
                                    else
                                    {
                                        Email myEmail = new Email(sMailServerIP, sPort, bSSL, sFrom, sTo, "", sSubject, sBody,
                                        sAuthetication, sLoginId, sLoginName, sPassword);
                                        
                                        blnResult = myEmail.Send();
                                        
                                        if (!blnResult)
                                            lblResult.Text = myEmail.ErrMsg + " 5";
                                        else
                                            lblResult.Text = "The test email has been sent successfully.";
                                    }
                                }
                                else if (sTo == "")
                                {
                                    lblResult.Text = "You have no email address.";
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds the grid on a change of application. BindData filters by the query-string
        /// category and sub-category, so the selected application is not passed into the query
        /// here.
        /// </summary>
        protected void ddlApplication_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            BindData();

            CloseDB();
        }

        /// <summary>
        /// Ticking switches the page into user-admin mode. The system controls, Save and the
        /// checkbox itself are hidden, and the grid shows only its first column, relabelled for
        /// employee numbers. ParamAccess is cleared so the query has no access filter. The grid is
        /// rebound whether the box was ticked or cleared.
        /// </summary>
        protected void chkUserAdmin_CheckedChanged(object sender, EventArgs e)
        {
            if (chkUserAdmin.Checked)
            {
                chkUserAdmin.Visible = false;
                btnSave.Visible = false;
                txtParamPwd.Visible = false;
                hrLine1.Visible = false;
                hrLine2.Visible = false;
                tblSystem.Visible = false;
                ddlApplication.Visible = true;


                tblParam.Visible = true;
                lblParam.Text = "Emp No:";
                DataGrid1.Columns[0].HeaderText = "User Admin";

                for (int i = 1; i < DataGrid1.Columns.Count; i++)
                    DataGrid1.Columns[i].Visible = false;

                DataGrid1.Width = 400; // Changed after 'DataGrid1.Columns[i].Visible = false' 

                trAddParam.Visible = true;

                ParamAccess = "";
            }


            OpenDB();
            BindData();
            CloseDB();    
        }

        /// <summary>
        /// Ticking clears and disables the master password box. A disabled input is not posted
        /// back, so Save then writes a blank password.
        /// </summary>
        protected void chkBlankPwd_CheckedChanged(object sender, EventArgs e)
        {
            if (chkBlankPwd.Checked)
            {
                txtMasterel.Value = "";
                txtMasterel.Disabled = true;
            }
            else
            {
                txtMasterel.Disabled = false;
            }
        }

        /// <summary>
        /// Returns the first IPv4 address of the web server's own host name, or an empty string
        /// when it has none. The test mail stores it in the mail log as the user address.
        /// </summary>
        private string GetIPV4Address()
        {
            string sIpAddress = string.Empty;
            IPAddress[] localIPs = Dns.GetHostAddresses(Dns.GetHostName());

            foreach (IPAddress addr in localIPs)
            {
                if (addr.AddressFamily == AddressFamily.InterNetwork)
                {
                    sIpAddress = addr.ToString();
                    break;
                }
            }

            return sIpAddress;
        }

    }
}
