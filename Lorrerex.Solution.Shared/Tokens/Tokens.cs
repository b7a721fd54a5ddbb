using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Tokens
{
    /// <summary>
    /// The roles a module gives the signed-in user.
    /// </summary>
    [Serializable]
    public class RoleToken
    {
        public List<RoleItem> UserRoles { get; set; } = new List<RoleItem>();

        public bool IsRole(string roleCode)
        {
            return UserRoles.Any(r => r.RoleCode == roleCode);
        }

        /// <summary>
        /// True when the role stands among the roles given to the user.
        /// </summary>
        public bool IsGivenRole(string roleCode)
        {
            return IsRole(roleCode);
        }
    }

    /// <summary>
    /// Base of a module's token (kept in session): its settings from CFG_PARAM and the user's
    /// roles in the module.
    /// </summary>
    [Serializable]
    public class BaseToken
    {
        public RoleToken Role { get; set; } = new RoleToken();

        [Token("change_pwd", 1)]
        public string ChangePwd { get; set; } = string.Empty;

        /// <summary>
        /// The roles that may reset employees' passwords ("hr", "1" ...).
        /// </summary>
        [Token("reset_pwd", 1)]
        public string ResetPwd { get; set; } = string.Empty;
    }

    /// <summary>
    /// Who calls a handler, and on which company database: built by the pages from the
    /// SignInToken. The database is DbToken when set; otherwise the server and login of
    /// appSettings SqlServer/SqlUser/SqlPassword with the company's database (Company, else
    /// appSettings SqlDatabase).
    /// </summary>
    [Serializable]
    public class CredentialToken
    {
        public string Company { get; set; } = string.Empty;
        public string Year { get; set; } = string.Empty;
        public string Period { get; set; } = string.Empty;
        public string Cycle { get; set; } = string.Empty;
        public string EmpNo { get; set; } = string.Empty;
        public string LoginId { get; set; } = string.Empty;
        public string LoginMethod { get; set; } = string.Empty;
        public string Role { get; set; } = string.Empty;
        public string DbType { get; set; } = string.Empty;
        public bool IsAdmin { get; set; }
        public bool IsUser { get; set; }
        public DateTime LogDateTime { get; set; }
        public DbToken DbToken { get; set; }

        public DbToken GetDbToken()
        {
            if (DbToken != null) return DbToken;
            return new DbToken
            {
                Server = ConfigUtil.Key("SqlServer"),
                Database = string.IsNullOrEmpty(Company) ? ConfigUtil.Key("SqlDatabase") : Company,
                User = ConfigUtil.Key("SqlUser"),
                Id = ConfigUtil.Key("SqlPassword"),
                DbSource = (int)Lorrerex.Misc.HRPayTransC.DataSource.DS_MSSQL
            };
        }
    }

    /// <summary>
    /// The signed-in user of the Solution portal (Session["SignInToken"]): who, which company
    /// database and period, how they signed in, and where they are.
    /// </summary>
    [Serializable]
    public class SignInToken
    {
        public string UserId { get; set; } = string.Empty;
        public string LoginId { get; set; } = string.Empty;
        public string EmpNo { get; set; } = string.Empty;
        public string EmpName { get; set; } = string.Empty;
        public string Company { get; set; } = string.Empty;
        public string SolutionName { get; set; } = string.Empty;
        public string Module { get; set; } = string.Empty;
        public string Role { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;
        public string LoginMethod { get; set; } = string.Empty;
        public string DbType { get; set; } = string.Empty;
        public string Ip { get; set; } = string.Empty;
        public string Mobile { get; set; } = string.Empty;
        public string LogDateTime { get; set; } = string.Empty;
        public string Year { get; set; } = string.Empty;
        public string Period { get; set; } = string.Empty;
        public string Cycle { get; set; } = string.Empty;
        public string Month { get; set; } = string.Empty;
        public bool IsAdmin { get; set; }
        public bool IsUser { get; set; }
        public bool IsCrossCompany { get; set; }

        /// <summary>
        /// "0".."4" once the one-time-code page has passed the user back; "" otherwise.
        /// </summary>
        public string TwoFactorAuthenticated { get; set; } = string.Empty;

        /// <summary>
        /// The password details the sign-in hands on to the ePayroll redirect (P-n-PwdChange-n-PwdChangeDate).
        /// </summary>
        public string P { get; set; } = string.Empty;
        public string PwdChange { get; set; } = string.Empty;
        public string PwdChangeDate { get; set; } = string.Empty;

        /// <summary>
        /// The ePayroll module's own token (Adapters.PayrollToken), set by that module.
        /// </summary>
        public object PayrollToken { get; set; }

        [Token("CustomKey", 1)]
        public string CustomKey { get; set; } = string.Empty;
    }
}
