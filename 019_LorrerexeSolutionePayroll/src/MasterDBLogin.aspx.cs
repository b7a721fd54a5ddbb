/*
 * Lets a signed-in master user move the payroll session to another database. On first load it
 * shows the current login details, fills the group list and then that group's database list, and
 * marks the session as a master user. Login checks whether the user is locked for the chosen group
 * and database, syncs the current tokens onto the target database, and swaps the session tokens.
 * It then writes an audit entry and sends the browser on through an AES-encrypted query string,
 * going through TwoFA.aspx when two-factor login applies. Database steps run between OpenDB and
 * CloseDB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Managers;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DataUtil;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc;


namespace Lorrerex.eSolution.ePayroll {
  public partial class MasterDBLogin:EPayrollBasePage {
    AuditTrailHandler auditTrailHandler = new AuditTrailHandler();
    AccessTokenDB accessToken;
    protected void Page_Load(object sender, EventArgs e) {
      try {
        if (!Page.IsPostBack) {
          OpenDB();
          accessToken = GetAccessTokenDB();

          // RenderLoginInfo must run first, because the group list is loaded for the user ID it
          // writes into txtUserId. DisableWebControl then checks what the lists ended up holding.
          RenderLoginInfo();
          RenderDbGroupIdDDL(txtUserId.Text);
          DisableWebControl();
          LoginSession.IsMasterUser = true;
          // The master-user flag is set both on LoginSession and on the PayrollToken held inside
          // the SignInToken.
          SolutionProcess.SetPropertyValue(SolutionProcess.GetPropertyValue((SignInToken)HttpContext.Current.Session["SignInToken"], "PayrollToken"), "IsMasterUser", true);
        }
      } catch (Exception ex) {
        MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
      } finally {
        CloseDB();
      }
    }

    protected void ddlGroupId_SelectedIndexChanged(object sender, EventArgs e) {
      try {
        OpenDB();
        // A new group reloads the database list. The login button is enabled only while both lists
        // have a selected value.
        if (!String.IsNullOrEmpty(ddlGroupId.SelectedValue)){
          RenderDbDDL(txtUserId.Text, ddlGroupId.SelectedValue);
        }

        if (!String.IsNullOrEmpty(ddlDbName.SelectedValue) && !String.IsNullOrEmpty(ddlGroupId.SelectedValue))
          btnLogin.Enabled = true;
        else
          btnLogin.Enabled = false;
      } catch (Exception ex) {
        MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
      } finally {
        CloseDB();
      }
    }

    protected void ddlDbName_SelectedIndexChanged(object sender, EventArgs e) {
      if (!String.IsNullOrEmpty(ddlDbName.SelectedValue) && !String.IsNullOrEmpty(ddlGroupId.SelectedValue))
        btnLogin.Enabled = true;
      else
        btnLogin.Enabled = false;
    }

    protected void ddlCountry_SelectedIndexChanged(object sender, EventArgs e) {
    }

    protected void btnLogin_Click(object sender, EventArgs e) {
      //Validation of user
      try {
        OpenDB();
        // Every field must be filled in. Otherwise the user only gets the select-a-database
        // message and nothing changes.
        if (!String.IsNullOrEmpty(txtUserId.Text) &&
          ddlGroupId != null && ddlGroupId.Items.Count > 0 &&
          ddlDbName != null && ddlDbName.Items.Count > 0 &&
          !String.IsNullOrEmpty(ddlGroupId.SelectedValue) &&
          !String.IsNullOrEmpty(ddlGroupId.SelectedValue) &&
          !String.IsNullOrEmpty(ddlDbName.SelectedValue)) {
          //User is valid
          UserDBAccessControlManager userDBAccessControlManager = new UserDBAccessControlManager();
          UserDBAccessControlHandler userDBAccessControlHandler = new UserDBAccessControlHandler();
          // A locked account is refused before any token work, and the refusal is written to the
          // audit trail.
          bool isAccountLocked = userDBAccessControlHandler.IsAccountLocked(new UserDBAccessControl(txtUserId.Text, ddlGroupId.SelectedValue, ddlDbName.SelectedValue), DbConn);
          if (isAccountLocked) {
            auditTrailHandler.AddItem(" ", " ", "Login Failed.", "LOGIN", @"Login failed due to user account has been locked.");
            auditTrailHandler.Insert(DbConn);
            MsgBoxPayroll(Page, MessageIcon.Info, @"Your account has been locked. Please refer to your admin for help.");
          } else {
            // Pairs the current session tokens with the chosen database. Sync reports whether the
            // user's info could be carried over to it.
            TokenManager tokenManager = new TokenManager(Session["LoginToken"] as LoginToken, Session["DbToken"] as DbToken, GetAccessTokenDB(), new Database(ddlDbName.SelectedValue, ddlDbName.SelectedValue));
            SyncManager syncManager = new SyncManager();
            bool result = syncManager.Sync(tokenManager);
            if (result) {
              Session["LoginToken"] = tokenManager.TargetLoginToken;
              Session["DbToken"] = tokenManager.TargetDbToken;
              // The new tokens replace the old ones and the payroll token is dropped, so nothing
              // built for the previous database stays in session.
              Session["EPayrollToken"] = null;
              LoginSession.IsCustomLoginSucceeded = true;
              LoginSession.IsMasterUser = true;
              SolutionProcess.SetPropertyValue(SolutionProcess.GetPropertyValue((SignInToken)HttpContext.Current.Session["SignInToken"], "PayrollToken"), "IsMasterUser", true);
              auditTrailHandler.AddItem(" ", " ", "Login Successful.", "LOGIN", @"User login to e-Payroll system.");
              auditTrailHandler.Insert(DbConn);
              Redirect(txtUserId.Text, ddlDbName.SelectedValue);
            } else {
              auditTrailHandler.AddItem(" ", " ", "Login failed.", "LOGIN", @"Login failed due to user Info failed to sync.");
              auditTrailHandler.Insert(DbConn);
              MsgBoxPayroll(Page, MessageIcon.Info, "User Info failed to sync. \r\n Please consult administrator.");
              return;
            }
          }
        } else {
          MsgBoxPayroll(Page, MessageIcon.Info, @"Please select a database.");
          return;
        }
      } catch (Exception ex) {
        // Response.Redirect inside Redirect ends the request by aborting the thread, and that
        // exception lands here. Its message is kept out of the audit trail so that a successful
        // login is not logged as a failure.
        if (ex.Message.Contains("Thread was being aborted") == false) {
          auditTrailHandler.AddItem(" ", " ", "Login Failed.", "LOGIN", @"Login failed due to system error.");
          auditTrailHandler.Insert(DbConn);
        }
        MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
        return;
      } finally {
        CloseDB();
      }
    }

    protected void btnLogout_Click(object sender, EventArgs e) {
      Response.Redirect(@"../Logout.aspx");
    }

    private void Redirect(string userId, string dbName) {
      // Builds the sign-in hand-off query string. Fields go in as key=value pairs joined by '&',
      // and '-n-' serves as the separator inside values.
      var token = Session["SignInToken"] as SignInToken;
      string pLogin = "PayrollLogin";
      string pPassword = "";
      string pEncryption = String.Format("{0}-n-{1}-n-{2}-n-{3}", token.P, token.PwdChange, token.PwdChangeDate, "");
      // An '&' in the database name would split the query string, so it is turned into '-n-'. For
      // example, 'A&B' becomes 'A-n-B'.
      string dbName2 = dbName.Replace("&", "-n-");
      string pCompany = dbName2;      //e-Payroll Block
      string appCode = "ePayroll";
      string pPeriod = (Session["LoginToken"] as LoginToken).Period;
      string pCycle = (Session["LoginToken"] as LoginToken).Cycle;
      string pType = "0";

      string fa = String.Empty;
      string fb = String.Empty;
      // Sets the expiry stamp three minutes ahead when the 2FA setting is "1", otherwise ten
      // seconds ahead. For example, at 10:00:00 this gives 10:03:00 or 10:00:10.
      string fe = ConfigUtil.Key("2FA") == "1" ? DateTime.Now.AddMinutes(3).ToString("yyyy-MM-dd HH:mm:ss") : DateTime.Now.AddSeconds(10).ToString("yyyy-MM-dd HH:mm:ss");
      var pExpiredTime = fe;
      var licenseCount = ConfigUtil.Key("LicenseCount");
      var defaultlanguage = string.Empty;
      var arg = $"a={pLogin}&c={pCompany}&u={userId}&e={pPassword}&p={pEncryption}&m={appCode}&x={pPeriod}&y={pCycle}&b={pType}&o={licenseCount}&t={pExpiredTime}{fa}{fb}";
      // The user ADMIN, in any letter case, skips two-factor login even when it is switched on.
      if (userId.ToUpper() != "ADMIN" && ConfigUtil.Key("2FA") == "1") {

        var handler = new ParamHandler(new CredentialToken { Company = dbName });
        var query = new ParamParam {
          Field = ParamParam.Fields.PARAM_NAME,
          Query = { Module = "System", Code = null }
        };
        var dt1 = handler.Get(query);
        SignInToken token01 = dt1.ToToken<SignInToken>();

        // The extra f segment holds pipe-separated values: the two pages, a ten-second stamp, an
        // empty field, the 2FA setting, its expiry setting, and the CustomKey read from the System
        // parameters of the chosen database.
        var x = @"&f=~/Redirect.aspx|~/SignIn.aspx|"+ DateTime.Now.AddSeconds(10).ToString("yyyy-MM-dd HH:mm:ss");
              x = x + "|";
              x = x + "|"+ConfigUtil.Key("2FA");
              x = x + "|" + ConfigUtil.Key("2FAExpire"); 
              x = x + "|"+ token01.CustomKey;
        arg += x;
        // On the two-factor path the string is encrypted twice, first with AesEncrypt and then
        // with AesEncrypt2. The plain path uses AesEncrypt alone.
        var queryString = EncryptUtil.AesEncrypt(arg);
        queryString = EncryptUtil.AesEncrypt2(queryString);
        Response.Redirect(@"~/TwoFA.aspx?" + queryString);
      } else {
        arg = EncryptUtil.AesEncrypt(arg);
        Response.Redirect(@"~/Redirect.aspx?" + arg);
      }

    }

    private void RenderDbGroupIdDDL(string userId) {
      UserDBAccessControlManager userDBAccessControlManager = new UserDBAccessControlManager();

      List<DatabaseGroup> databaseGroups = userDBAccessControlManager.GetDatabaseGroups(userId, DbConn);

      // A null result becomes an empty list, so the dropdown is bound to an empty list.
      if (databaseGroups == null)
        databaseGroups = new List<DatabaseGroup>();

      ddlGroupId.DataSource = databaseGroups;
      ddlGroupId.DataBind();

      // Binding leaves the first group selected, so that group's databases are loaded straight
      // away.
      if (ddlGroupId != null && ddlGroupId.Items.Count > 0 && !String.IsNullOrEmpty(ddlGroupId.SelectedValue))
        RenderDbDDL(userId, ddlGroupId.SelectedValue);

    }

    private void RenderDbDDL(string userId, string dbGroupId) {
      UserDBAccessControlManager userDBAccessControlManager = new UserDBAccessControlManager();
      List<Database> databases = userDBAccessControlManager.GetDatabases(userId, dbGroupId, DbConn);

      if (databases == null)
        databases = new List<Database>();

      ddlDbName.DataSource = databases;
      ddlDbName.DataBind();
    }

    private void DisableWebControl() {
      txtCompany.Enabled = false;
      txtUserId.Enabled = false;
      txtYear.Enabled = false;
      txtMonth.Enabled = false;
      txtCycle.Enabled = false;

      // These checks only turn the button off. With a selection in both lists, it keeps its markup
      // state.
      if (ddlGroupId.Items == null)
        btnLogin.Enabled = false;
      else if (ddlGroupId.Items.Count <= 0 || String.IsNullOrEmpty(ddlGroupId.SelectedValue))
        btnLogin.Enabled = false;

      if (ddlDbName.Items == null)
        btnLogin.Enabled = false;
      else if (ddlDbName.Items.Count <= 0 || String.IsNullOrEmpty(ddlDbName.SelectedValue))
        btnLogin.Enabled = false;
    }

    private void RenderLoginInfo() {
      LoginToken loginToken = Session["LoginToken"] as LoginToken;
      txtCompany.Text = loginToken.Company;
      txtUserId.Text = loginToken.PayrollEntity.UserId;
      txtYear.Text = loginToken.Year;
      txtMonth.Text = loginToken.Month;
      txtCycle.Text = loginToken.Cycle;
    }

  }
}
