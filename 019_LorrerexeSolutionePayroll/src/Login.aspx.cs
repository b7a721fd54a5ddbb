using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using Lorrerex.DbUtil;
using Lorrerex.Misc.Utils;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.UserService;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.eSolution.ePayroll {
  /// <summary>
  /// The sign-in: checks the company, user and password against the user tables (UserBAL.ChangePassword
  /// through its service), then hands the user on to Redirect.aspx in the form MasterDBLogin uses
  /// (a=PayrollLogin&amp;c=company&amp;u=user&amp;p=P-n-PwdChange-n-PwdChangeDate&amp;x=period&amp;y=cycle
  /// ..., AesEncrypt'ed, valid for 10 seconds).
  /// </summary>
  public partial class Login : Page {
    protected void Page_Load(object sender, EventArgs e) {
      if (!IsPostBack)
        txtCompany.Text = ConfigUtil.Key("DefaultCompany");
    }

    protected void btnLogin_Click(object sender, EventArgs e) {
      string company = txtCompany.Text.Trim();
      string userId = txtUserId.Text.Trim().ToUpper();
      try {
        AccessToken accessToken = new AccessToken(company, userId);
        accessToken.SqlServer = ConfigUtil.Key("SqlServer");
        accessToken.User.Password.Add(new Password(txtPassword.Text));
        accessToken.User.Password.Add(new Password(string.Empty));
        UserBALClient userBALClient = new UserBALClient();
        // UserBAL.ChangePassword checks the password in the form the program stores it (3DES, as the user
        // setup and change-password pages write USER_PW), counting wrong tries and locking as Login does;
        // with no new password it changes nothing. (UserBAL.Login compares an MD5 digest, a form nothing stores.)
        // 0: the password matches; 1: no such user or a wrong password; 2: the account is now locked.
        int status = userBALClient.ChangePassword(ref accessToken);
        if (status == 2) {
          lblMessage.Text = "The UserID has been locked.\\nPlease contact your Administrator.!";
          return;
        }
        if (status != 0) {
          lblMessage.Text = "You do not have accesses to Payroll. \r\n Invalid User/Password.";
          return;
        }

        DbConnect dbConn = new DbConnect();
        if (!dbConn.OpenConnection(new CredentialToken { Company = company }.GetDbToken()))
          throw new Exception(dbConn.ErrMsg);
        DataTable dtCycle = new DataTable();
        DataTable dtUser = new DataTable();
        try {
          // The pay period worked on is the latest cycle still open.
          dbConn.FillTable("SELECT PERIOD, CYCLE FROM CYCLE WHERE FLAG = @FLAG ORDER BY PERIOD DESC", false, ref dtCycle, new Dictionary<string, object> { { "@FLAG", "N" } });
          dbConn.FillTable("SELECT PW_EXPIRY_DATE, PW_LAST_CHANGE FROM USER_PROFILE WHERE USERID = @USERID", false, ref dtUser, new Dictionary<string, object> { { "@USERID", userId } });
        } finally {
          dbConn.CloseConnection();
        }
        if (dtCycle.Rows.Count == 0)
          throw new Exception("Initialize new year haven't done.");

        // PwdChange "2": the password has expired and must be changed (Utility/ChangePassword);
        // PwdChangeDate: when it was last changed.
        string pwdChange = "0";
        string pwdChangeDate = string.Empty;
        if (dtUser.Rows.Count > 0 && dtUser.Rows[0]["PW_EXPIRY_DATE"] != DBNull.Value) {
          DateTime expiry = Convert.ToDateTime(dtUser.Rows[0]["PW_EXPIRY_DATE"]);
          if (expiry.Date < DateTime.Today)
            pwdChange = "2";
        }
        if (dtUser.Rows.Count > 0 && dtUser.Rows[0]["PW_LAST_CHANGE"] != DBNull.Value)
          pwdChangeDate = Convert.ToDateTime(dtUser.Rows[0]["PW_LAST_CHANGE"]).ToString("yyyy-MM-dd");

        // The hand-off carries the password in its stored form (TokenManager compares it with USER_PW),
        // never the password.
        string pEncryption = String.Format("{0}-n-{1}-n-{2}-n-{3}", Lorrerex.WebUtil.CryptorEngine.Encrypt(txtPassword.Text, true), pwdChange, pwdChangeDate, "");
        string pExpiredTime = DateTime.Now.AddSeconds(10).ToString("yyyy-MM-dd HH:mm:ss");
        var arg = $"a=PayrollLogin&c={company.Replace("&", "-n-")}&u={userId}&e=&p={pEncryption}&m=ePayroll&x={dtCycle.Rows[0]["PERIOD"].ToString().Trim()}&y={dtCycle.Rows[0]["CYCLE"].ToString().Trim()}&b=0&o={ConfigUtil.Key("LicenseCount")}&t={pExpiredTime}";
        // Escaped: Mono's Redirect folds a "//" of the Base64 text into "/", which then no longer decodes.
        Response.Redirect(@"~/Redirect.aspx?" + Uri.EscapeDataString(EncryptUtil.AesEncrypt(arg)), false);
      } catch (Exception ex) {
        lblMessage.Text = ex.Message;
      }
    }
  }
}
