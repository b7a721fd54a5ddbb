using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Web.UI;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Misc.Utils;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Managers;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.eSolution.ePayroll {
  /// <summary>
  /// Takes the hand-off of Login.aspx and MasterDBLogin.aspx (the AesEncrypt'ed query
  /// a=PayrollLogin&amp;c=company&amp;u=user&amp;p=P-n-PwdChange-n-PwdChangeDate&amp;x=period&amp;y=cycle&amp;t=expiry ...),
  /// builds the session tokens of the user on that company database (LoginToken through
  /// TokenManager, DbToken, PayrollToken, EPayrollToken, SignInToken) and opens ePayrollIndex.
  /// </summary>
  public partial class Redirect : Page {
    protected void Page_Load(object sender, EventArgs e) {
      try {
        Dictionary<string, string> query = ReadQuery();
        string expiry;
        if (!query.TryGetValue("a", out string login) || login != "PayrollLogin" || !query.TryGetValue("t", out expiry)
          || DateTime.ParseExact(expiry, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) < DateTime.Now) {
          Response.Redirect("~/Login.aspx", false);
          return;
        }
        string company = query["c"].Replace("-n-", "&");
        string userId = query["u"];
        string[] p = query["p"].Split(new string[] { "-n-" }, StringSplitOptions.None);
        string period = query["x"];

        DbToken dbToken = new CredentialToken { Company = company }.GetDbToken();
        DbConnect dbConn = new DbConnect();
        if (!dbConn.OpenConnection(dbToken))
          throw new Exception(dbConn.ErrMsg);
        try {
          // The user's profile and its country.
          DataTable dtProfile = new DataTable();
          dbConn.FillTable("SELECT GUP.PROFILE_ID, GUP.GROUP_ID, CC.COUNTRY FROM GROUP_USER_PROFILE GUP LEFT JOIN COMPANIES_COUNTRIES CC ON CC.PROFILECODE = GUP.PROFILE_ID WHERE GUP.USERID = @USERID",
            false, ref dtProfile, new Dictionary<string, object> { { "@USERID", userId } });
          if (dtProfile.Rows.Count == 0)
            throw new Exception("You do not have accesses to Payroll. \r\n Invalid User/Password.");

          LoginToken current = new LoginToken();
          current.PayrollEntity.UserId = userId;
          current.PayrollEntity.UserPwd = p[0];
          current.ProfileID = dtProfile.Rows[0]["PROFILE_ID"].ToString().Trim();
          current.PayrollEntity.ProfileId = current.ProfileID;
          current.PayrollEntity.Country = dtProfile.Rows[0]["COUNTRY"].ToString().Trim();
          current.Period = period;
          current.Year = period.Substring(0, 4);
          current.Month = period.Substring(4, 2);
          current.Cycle = query["y"];
          current.P = p[0];
          AccessTokenDB accessTokenDB = new AccessTokenDB { SqlServer = dbToken.Server, CompanyKey = company, User = userId, Country = current.PayrollEntity.Country, LoginCountry = current.PayrollEntity.Country, LoginProfile = current.ProfileID, DefaultCompany = company };

          // The user's token on the company database, from the user tables (TokenManager refuses
          // a locked user, a user without access and a database whose year is not initialised).
          TokenManager tokenManager = new TokenManager(current, dbToken, accessTokenDB, new Database(company, company));
          LoginToken loginToken = tokenManager.TargetLoginToken;
          if (loginToken.PayrollEntity.dtUserAccess == null)
            throw new Exception("You do not have accesses to Payroll. \r\n Invalid User/Password.");
          loginToken.NeedChangePwd = p.Length > 1 ? p[1] : string.Empty;
          loginToken.LastChangePwd = p.Length > 2 ? p[2] : string.Empty;
          loginToken.PayrollEntity.CompanyProfileCode = current.ProfileID;
          // The module the user signed in to (the misc setup page gives ePayroll's users its settings).
          loginToken.EApplication = "ePayroll";
          Session["LoginToken"] = loginToken;
          Session["DbToken"] = tokenManager.TargetDbToken;

          PayrollToken payrollToken = new PayrollToken(ref dbConn, loginToken);
          Session["PayrollToken"] = payrollToken;
          EPayrollToken ePayrollToken = new EPayrollToken();
          // The pages read the same settings as EPayrollToken: each of its members takes the value
          // of the PayrollToken member of that name.
          foreach (PropertyInfo target in typeof(EPayrollToken).GetProperties()) {
            PropertyInfo source = typeof(PayrollToken).GetProperty(target.Name);
            if (target.CanWrite && source != null && source.CanRead && target.PropertyType.IsAssignableFrom(source.PropertyType))
              target.SetValue(ePayrollToken, source.GetValue(payrollToken, null), null);
          }
          // What the pages read from EPayrollToken that PayrollToken does not hold: the user's right to
          // approve every employee change (USER_ACCESS_PROFILE.IS_EMS_APPROVAL, as UserAccessDAL writes it),
          // where approval mails go (the e-mail payslip setting, as N_EmailPayslip reads it) and the
          // additional bank clearing codes of the employee bank page.
          DataTable dtAccess = new DataTable();
          dbConn.FillTable("SELECT IS_EMS_APPROVAL FROM USER_ACCESS_PROFILE WHERE USERID = @USERID", false, ref dtAccess,
            new Dictionary<string, object> { { "@USERID", userId } });
          ePayrollToken.EmsApprovalAdmin = dtAccess.Rows.Count > 0 && dtAccess.Rows[0]["IS_EMS_APPROVAL"].ToString().Trim() == "Y";
          Core.BaseAdapter setup = new Core.BaseAdapter();
          ePayrollToken.EmsApprovalEmail = setup.LoadSetupParamDesc("email_payslip", "ePayroll").ToLower().Trim();
          ePayrollToken.Additional_BankClearCode = setup.LoadSetupParam("additional_bankclearcode", "ePayroll");
          Session["EPayrollToken"] = ePayrollToken;
          // The left menu: the nodes of the user's rights with the page each opens.
          EPayrollSession.LeftMenu = new LeftMenuDataSet().GetMenuDataSet(loginToken.PayrollEntity.GroupId, loginToken.PayrollEntity.UserId, "EPAYROLL").Tables[0];

          Session["SignInToken"] = new SignInToken {
            UserId = loginToken.PayrollEntity.UserId, LoginId = loginToken.PayrollEntity.UserId, Company = company, Module = query["m"],
            Year = loginToken.Year, Period = loginToken.Period, Cycle = loginToken.Cycle, Month = loginToken.Month,
            P = p[0], PwdChange = p.Length > 1 ? p[1] : string.Empty, PwdChangeDate = p.Length > 2 ? p[2] : string.Empty,
            PayrollToken = payrollToken, LogDateTime = loginToken.LogDateTime
          };
        } finally {
          dbConn.CloseConnection();
        }
        Response.Redirect("~/ePayrollIndex.aspx?IconNodeId=0", false);
      } catch (Exception ex) {
        lblMessage.Text = ex.Message;
      }
    }

    /// <summary>
    /// The fields of the decrypted query (k=v joined by '&amp;'); the query may arrive with '/', '+'
    /// and '=' escaped.
    /// </summary>
    private Dictionary<string, string> ReadQuery() {
      Dictionary<string, string> fields = new Dictionary<string, string>();
      string que = Uri.UnescapeDataString(Request.Url.Query.TrimStart('?'));
      if (!que.IsBase64String()) return fields;
      foreach (string field in que.AesDecrypt().Split('&')) {
        int i = field.IndexOf('=');
        if (i > 0) fields[field.Substring(0, i)] = field.Substring(i + 1);
      }
      return fields;
    }
  }
}
