/*
 * Page methods that browser script can call to enforce single-session use under licensing. Both
 * act only when the session value IsUseLicense is "Y". Otherwise CheckSession answers true and the
 * update does nothing. Each builds an access token from the current session's server, company,
 * user and profile details and calls the user service. CheckSession compares the session ID stored
 * for the user with the current one. UserSessionUpdateCurrentTime sends the user ID and the
 * current session ID to the service.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.UserService;
using Lorrerex.Misc.Utils;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll {
  public partial class SessionCheck:Page {
    /// <summary>
    /// Returns false when a different session ID is stored for this user, for example after the
    /// same ID signs in elsewhere. A null stored ID also gives false.
    /// </summary>
    [WebMethod]
    public static bool CheckSession() {
      if ((HttpContext.Current.Session["IsUseLicense"] != null) && (HttpContext.Current.Session["IsUseLicense"].ToString().Equals("Y"))) {
        string currentSessionId = HttpContext.Current.Session.SessionID;
        AccessTokenDB accessTokenDB = new AccessTokenDB();
        accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
        accessTokenDB.CompanyKey = LoginSession.Company;
        accessTokenDB.User = EPayrollSession.Empno;
        accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
        accessTokenDB.LoginCountry = EPayrollSession.Country;
        accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
        accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

        Dictionary<string, object> args = new Dictionary<string, object>();
        args.Add("USERID", LoginSession.PayrollEntity.UserId);
        // This DefaultCompany comes from web.config appSettings, while the token's DefaultCompany
        // comes from the session.
        args.Add("DefaultCompany", ConfigurationManager.AppSettings["DefaultCompany"]);
        args.Add("Company", LoginSession.Company);

        IUserBAL iUserBAL = new UserBALClient();
        string getSessionId = iUserBAL.GetSessionIDByUserID(args, accessTokenDB);

        if (!currentSessionId.Equals(getSessionId)) {
          return false;
        } else {
          return true;
        }

      } else {
        return true;
      }
    }

    /// <summary>
    /// Sends this session's ID together with the user ID. The Dictionary keys are case-sensitive,
    /// so UserId here and USERID in CheckSession are different keys.
    /// </summary>
    [WebMethod]
    public static void UserSessionUpdateCurrentTime() {
      if ((HttpContext.Current.Session["IsUseLicense"] != null) && (HttpContext.Current.Session["IsUseLicense"].ToString().Equals("Y"))) {
        string currentSessionId = HttpContext.Current.Session.SessionID;
        AccessTokenDB accessTokenDB = new AccessTokenDB();
        accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
        accessTokenDB.CompanyKey = LoginSession.Company;
        accessTokenDB.User = EPayrollSession.Empno;
        accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
        accessTokenDB.LoginCountry = EPayrollSession.Country;
        accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
        accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

        Dictionary<string, object> args = new Dictionary<string, object>();
        args.Add("UserId", LoginSession.PayrollEntity.UserId);
        args.Add("SessionId", HttpContext.Current.Session.SessionID);
        args.Add("DefaultCompany", ConfigurationManager.AppSettings["DefaultCompany"]);
        args.Add("Company", LoginSession.Company);

        IUserBAL iUserBAL = new UserBALClient();
        iUserBAL.UserSessionUpdateCurrentTime(args, accessTokenDB);
      }
    }
  }
}
