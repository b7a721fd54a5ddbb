/*
 * Keeps a caller's current login, connection and access tokens, and builds matching tokens aimed
 * at another payroll database named by TargetDatabase. Each Target* property returns null when its
 * source token is null, and returns the current token unchanged when TargetDatabase is null.
 * Otherwise it builds a copy that points at TargetDatabase.Name, caches it in a private field, and
 * reuses it while the cached token's database or company key still matches that name. The master
 * variants do the same but swap in the user id from the MASTERUSER app setting. TargetLoginToken
 * is the costly path: through TargetDbToken it re-reads setup, re-checks the user's profile,
 * rights and year setup in the target database, and resets the password error count. Callers must
 * set the Current* tokens and TargetDatabase, through a constructor or the setters, before reading
 * any Target* property.
 */
using System;
using System.Linq;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Managers
{
    public class TokenManager
    {
        /// <summary>
        /// Cache for TargetLoginToken, filled by InitializeTargetLoginToken and reused while its
        /// PayrollEntity.Company equals TargetDatabase.Name.
        /// </summary>
        private LoginToken _targetLoginToken = null;
        private Database _targetDatabase = null;

        /// <summary>
        /// Cache for the connection token pointed at TargetDatabase, rebuilt from CurrentDbToken
        /// when the database name changes.
        /// </summary>
        private DbToken _targetDbToken = null;
        /// <summary>
        /// Cache field for a master connection token; no property in this class reads or sets it.
        /// </summary>
        private DbToken _targetMasterDbToken = null;

        /// <summary>
        /// Caches for the target and master AccessTokenDB, each keyed by CompanyKey against
        /// TargetDatabase.Name.
        /// </summary>
        private AccessTokenDB _targetAccessTokenDB = null;
        private AccessTokenDB _targetMasterAccessTokenDB = null;

        /// <summary>
        /// Caches for the target and master AccessToken, each keyed by CompanyKey against
        /// TargetDatabase.Name.
        /// </summary>
        private AccessToken _targetAccessToken = null;
        private AccessToken _targetMasterAccessToken = null;

        private string _masterUserId = string.Empty;
        /// <summary>
        /// Reads the MASTERUSER app setting on every access, trimmed, so a config change shows up
        /// on the next call; when the key is missing it falls back to the built-in default id.
        /// </summary>
        private string MasterUserId
        {
            get
            {
                _masterUserId  = System.Configuration.ConfigurationManager.AppSettings["MASTERUSER"] != null ? System.Configuration.ConfigurationManager.AppSettings["MASTERUSER"].ToString().Trim() : "MASTERG1";
                return _masterUserId;
            }
        }

        // Current Token
        public Database TargetDatabase 
        {
            get
            {
                return _targetDatabase;
            }
            set 
            {
                _targetDatabase = value;
            }
        }

        public LoginToken CurrentLoginToken
        {
            get;
            set;
        }

        /// <summary>
        /// Reading this can run several database queries and throw when the user is locked, has no
        /// payroll rights or the year is not initialized, so callers should be ready for exceptions
        /// on a plain property read.
        /// </summary>
        public LoginToken TargetLoginToken
        {
            get
            {
                // Reuse needs a cached token, a target database, a non-null PayrollEntity, and an
                // exact, case-sensitive match of PayrollEntity.Company with TargetDatabase.Name.
                if (_targetLoginToken != null && TargetDatabase != null && _targetLoginToken.PayrollEntity != null && _targetLoginToken.PayrollEntity.Company == TargetDatabase.Name)
                    return _targetLoginToken;
                else
                {
                    // No current login means there is nothing to re-authenticate, so null is
                    // returned; with no target database the caller stays on the current login.
                    if (CurrentLoginToken == null)
                        return null;
                    else if (CurrentLoginToken != null && TargetDatabase == null)
                        return CurrentLoginToken;
                    else
                    {
                        // Builds a fresh token from the target database and caches it; any
                        // exception from initialization reaches the caller and leaves the previous
                        // cache in place.
                        _targetLoginToken = InitializeTargetLoginToken();
                        return _targetLoginToken;
                    }
                }
            }
        }

        public DbToken CurrentDbToken
        {
            get;
            set;
        }

        public DbToken TargetDbToken
        {
            get
            {
                // The cached token is reused only while its Database equals TargetDatabase.Name,
                // so changing TargetDatabase makes the next read build a new token.
                if (_targetDbToken != null && TargetDatabase != null && _targetDbToken.Database == TargetDatabase.Name) // return current _targetDbToken
                    return _targetDbToken;
                else
                {
                    if (CurrentDbToken == null)
                        return null;
                    else if (CurrentDbToken != null && TargetDatabase == null)
                        return CurrentDbToken;
                    else // create new _targetDbToken  and return new Db Token
                    {
                        // Copies the connection settings of CurrentDbToken and swaps only the
                        // database; for example, TargetDatabase.Name "PAY02" gives the same server
                        // and user with Database "PAY02". Fields not listed here keep the defaults
                        // of a new DbToken.
                        _targetDbToken = new DbToken();
                        _targetDbToken.DbSource = CurrentDbToken.DbSource;
                        _targetDbToken.DebugFilePath = CurrentDbToken.DebugFilePath;
                        _targetDbToken.Id = CurrentDbToken.Id;
                        _targetDbToken.ParamSyntax = CurrentDbToken.ParamSyntax;
                        _targetDbToken.PromptDebugInfo = CurrentDbToken.PromptDebugInfo;
                        _targetDbToken.Server = CurrentDbToken.Server;
                        _targetDbToken.User = CurrentDbToken.User;
                        _targetDbToken.Database = TargetDatabase.Name;
                        return _targetDbToken;
                    }
                }
            }
        }

        public AccessTokenDB CurrentAccessTokenDB
        {
            get;
            set;
        }

        public AccessTokenDB TargetAccessTokenDB
        {
            get
            {
                // Cache hit test uses CompanyKey, which the build below sets to
                // TargetDatabase.Name.
                if (_targetAccessTokenDB != null && TargetDatabase != null && _targetAccessTokenDB.CompanyKey == TargetDatabase.Name) // return current _targetAccessTokenDB
                    return _targetAccessTokenDB;
                else
                {
                    if (CurrentAccessTokenDB == null)
                        return null;
                    else if (CurrentAccessTokenDB != null && TargetDatabase == null)
                        return CurrentAccessTokenDB;
                    else // create new _targetAccessTokenDB and return new AccessTokenDB
                    {
                        // Builds a copy of CurrentAccessTokenDB for the target company;
                        // DefaultCompany and CompanyKey both become TargetDatabase.Name and the
                        // rest comes from the current token.
                        _targetAccessTokenDB = new AccessTokenDB();
                        _targetAccessTokenDB.SqlServer = CurrentAccessTokenDB.SqlServer;
                        _targetAccessTokenDB.User = CurrentAccessTokenDB.User;
                        _targetAccessTokenDB.IsEncrypt = CurrentAccessTokenDB.IsEncrypt;
                        _targetAccessTokenDB.LoginProfile = CurrentAccessTokenDB.LoginProfile;
                        _targetAccessTokenDB.IsLargeEmpCount = CurrentAccessTokenDB.IsLargeEmpCount;
                        _targetAccessTokenDB.Country = CurrentAccessTokenDB.Country;
                        _targetAccessTokenDB.LoginCountry = CurrentAccessTokenDB.Country;
                        _targetAccessTokenDB.Customize_Company = CurrentAccessTokenDB.Customize_Company;
                        _targetAccessTokenDB.DefaultCompany = TargetDatabase.Name;
                        _targetAccessTokenDB.CompanyKey = TargetDatabase.Name;
                        return _targetAccessTokenDB;
                    }
                }
            }
        }

        public AccessTokenDB TargetMasterAccessTokenDB
        {
            get
            {
                // Same cache rule as TargetAccessTokenDB, keyed on CompanyKey.
                if (_targetMasterAccessTokenDB != null && TargetDatabase != null && _targetMasterAccessTokenDB.CompanyKey == TargetDatabase.Name) // return current _targetMasterAccessTokenDB
                    return _targetMasterAccessTokenDB;
                else
                {
                    // Null and no-target checks go through TargetAccessTokenDB, so with no target
                    // database the non-master target token is returned (here the current token)
                    // and no master user id is swapped in.
                    if (TargetAccessTokenDB == null)
                        return null;
                    else if (TargetAccessTokenDB != null && TargetDatabase == null)
                        return TargetAccessTokenDB;
                    else // create new _targetMasterAccessTokenDB and return new AccessTokenDB
                    {
                        // With a target database, builds a token for the configured master user
                        // pointed at the target company; reading MasterUserId re-reads the config.
                        _targetMasterAccessTokenDB = GetMasterAccessTokenDB(MasterUserId, true);
                        return _targetMasterAccessTokenDB;
                    }
                }
            }
        }

        public AccessToken CurrentAccessToken
        {
            get;
            set;
        }

        public AccessToken TargetAccessToken
        {
            get
            {
                // Cache hit test on CompanyKey against TargetDatabase.Name.
                if (_targetAccessToken != null && TargetDatabase != null && _targetAccessToken.CompanyKey == TargetDatabase.Name) // return current _targetAccessToken
                    return _targetAccessToken;
                else
                {
                    // When the manager was built with the constructor that takes no AccessToken,
                    // CurrentAccessToken is null and this and TargetMasterAccessToken both return
                    // null.
                    if (CurrentAccessToken == null)
                        return null;
                    else if (CurrentAccessToken != null && TargetDatabase == null)
                        return CurrentAccessToken;
                    else // create new _targetAccessToken and return new AccessToken
                    {
                        // Copies CurrentAccessToken field by field and sets CompanyKey to the
                        // target database name; fields not listed keep the defaults of a new
                        // AccessToken.
                        _targetAccessToken = new AccessToken();
                        _targetAccessToken.SqlServer = CurrentAccessToken.SqlServer;
                        _targetAccessToken.User = CurrentAccessToken.User;
                        _targetAccessToken.IsEncrypt = CurrentAccessToken.IsEncrypt;
                        _targetAccessToken.IsLargeEmpCount = CurrentAccessToken.IsLargeEmpCount;
                        _targetAccessToken.IsTimesSolution = CurrentAccessToken.IsTimesSolution;
                        _targetAccessToken.Country = CurrentAccessToken.Country;
                        _targetAccessToken.Customize_Company = CurrentAccessToken.Customize_Company;
                        _targetAccessToken.CompanyKey =TargetDatabase.Name;
                        return _targetAccessToken;
                    }
                }
            }
        }

        public AccessToken TargetMasterAccessToken
        {
            get
            {
                // Same cache rule as TargetAccessToken, keyed on CompanyKey.
                if (_targetMasterAccessToken != null && TargetDatabase != null && _targetMasterAccessToken.CompanyKey == TargetDatabase.Name) // return current _targetMasterAccessToken
                    return _targetMasterAccessToken;
                else
                {
                    // Falls back through TargetAccessToken, so with no target database the
                    // current, non-master token is returned.
                    if (TargetAccessToken == null)
                        return null;
                    else if (TargetAccessToken != null && TargetDatabase == null)
                        return TargetAccessToken;
                    else // create new _targetMasterAccessToken and return new AccessToken
                    {
                        // Builds a master-user access token pointed at the target company through
                        // GetMasterAccessToken.
                        _targetMasterAccessToken = GetMasterAccessToken(MasterUserId, true);
                        return _targetMasterAccessToken;
                    }
                }
            }
        }

        #region TOKEN
        /// <summary>
        /// Stores the current tokens without checking them; CurrentAccessToken stays null, so the
        /// AccessToken-based target properties return null. A null targetDatabase makes every
        /// Target* property hand back the current token.
        /// </summary>
        public TokenManager(LoginToken currLoginToken, DbToken currDbToken, AccessTokenDB currAccessTokenDb, Database targetDatabase = null)
        {
            CurrentLoginToken = currLoginToken;
            CurrentDbToken = currDbToken;
            CurrentAccessTokenDB = currAccessTokenDb;
            TargetDatabase = targetDatabase;
        }

        /// <summary>
        /// Same as the other constructor but also stores the AccessToken, which enables
        /// TargetAccessToken and TargetMasterAccessToken.
        /// </summary>
        public TokenManager(LoginToken currLoginToken, DbToken currDbToken, AccessTokenDB currAccessTokenDb, AccessToken currAccessToken, Database targetDatabase = null)
        {
            CurrentLoginToken = currLoginToken;
            CurrentDbToken = currDbToken;
            CurrentAccessTokenDB = currAccessTokenDb;
            CurrentAccessToken = currAccessToken;
            TargetDatabase = targetDatabase;
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. Convert.ToString turns a null object into an empty string, so a
        /// null value yields ''.
        /// </summary>
        private static string SqlEscape(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Re-authenticates the current user against the target database and builds a new
        /// LoginToken; each failure throws with a message meant for the user, and the connection is
        /// closed in all cases.
        /// </summary>
        private LoginToken InitializeTargetLoginToken()
        {
            // The connection uses TargetDbToken, so CurrentDbToken and TargetDatabase must both be
            // set before this runs.
            DbConnect cDB = new DbConnect();
            cDB.OpenConnection(TargetDbToken);

            try
            {
                string EmpNo = string.Empty;
                LoginToken objLoginToken = new LoginToken();

                // Pulls the ePayroll setup parameters in one query; a parameter with no row leaves
                // its value empty.
                string sqlText = "SELECT [PARAM], VALUE from E_SETUP0 where [PARAM] in ('PAYROLL_CUSTOM_TORMENEX','PAYROLL_SHOWDROPDOWN','SHOW_ALL_COMPANY_TORMENEX','CUST_PARAM_GROUP','EADDRESS','E_PAYROLL_PRINTER_NAME','CURRENCY','GL_PAYROLL','GL_CAT_MAP') and CATEGORY = 'ePayroll'";
                IDataReader readerEmp = null;
                // FillReader reports failure by returning false, with the reason in ErrMsg, so
                // each call is followed by a check that turns it into an exception.
                bool bResult = cDB.FillReader(sqlText, false, ref readerEmp);

                if (!bResult)
                {
                    throw new Exception(cDB.ErrMsg);
                }

                string payroll_custom_tormenex = string.Empty;
                string show_all_company_tormenex = string.Empty;
                string payroll_showdropdown = string.Empty;
                string cust_param_group = string.Empty;
                string eaddress = string.Empty;
                string e_payroll_printer_name = string.Empty;
                string currency = string.Empty;
                string gl_payroll = string.Empty;
                string gl_cat_map = string.Empty;
                string multicur = "";
                string glPayroll = "";
                string glCatMap = "";

                // Matches each PARAM after trimming and lower-casing, so case and padding in the
                // table do not matter; the CURRENCY row is stored as Multicur.
                while (readerEmp.Read())
                {
                    if (readerEmp.GetValue(0).ToString().Trim().ToLower() == "payroll_custom_tormenex")
                        payroll_custom_tormenex = readerEmp.GetValue(1).ToString().Trim();
                    else if (readerEmp.GetValue(0).ToString().Trim().ToLower() == "payroll_showdropdown")
                        payroll_showdropdown = readerEmp.GetValue(1).ToString().Trim();
                    else if (readerEmp.GetValue(0).ToString().Trim().ToLower() == "show_all_company_tormenex")
                        show_all_company_tormenex = readerEmp.GetValue(1).ToString().Trim();
                    else if (readerEmp.GetValue(0).ToString().Trim().ToLower() == "cust_param_group")
                        cust_param_group = readerEmp.GetValue(1).ToString().Trim();
                    else if (readerEmp.GetValue(0).ToString().Trim().ToLower() == "eaddress")
                        eaddress = readerEmp.GetValue(1).ToString().Trim();
                    else if (readerEmp.GetValue(0).ToString().Trim().ToLower() == "e_payroll_printer_name")
                        e_payroll_printer_name = readerEmp.GetValue(1).ToString().Trim();
                    else if (readerEmp.GetValue(0).ToString().Trim().ToLower() == "currency")
                        multicur = readerEmp.GetValue(1).ToString().Trim();
                    else if (readerEmp.GetValue(0).ToString().Trim().ToLower() == "gl_payroll")
                        glPayroll = readerEmp.GetValue(1).ToString().Trim();
                    else if (readerEmp.GetValue(0).ToString().Trim().ToLower() == "gl_cat_map")
                        glCatMap = readerEmp.GetValue(1).ToString().Trim();
                }

                readerEmp.Close();

                // Copies the setup values read above onto the new token's payroll entity.
                objLoginToken.PayrollEntity.PayRollCustomTORMENEX = payroll_custom_tormenex;
                objLoginToken.PayrollEntity.ShowDropdownList = payroll_showdropdown;
                objLoginToken.PayrollEntity.CustParamGroup = cust_param_group;
                objLoginToken.PayrollEntity.IsEAddress = eaddress;
                objLoginToken.PayrollEntity.PrinterName = e_payroll_printer_name;
                objLoginToken.PayrollEntity.Multicur = multicur;
                objLoginToken.PayrollEntity.GLPayroll = glPayroll;
                objLoginToken.PayrollEntity.GLCatMap = glCatMap;

                // The user id comes from the current login, so the same user must exist in the
                // target database's profile tables.
                string UserID = CurrentLoginToken.PayrollEntity.UserId;

                // Column order matters because the reader below reads by position: 0 USERID, 1
                // USER_PW, 3 GROUP_ID, 5 EMP_NO, 6 ACCESS_QUERY and so on up to 17 MODULE_ADMIN.
                // Adding or moving a column in this select means updating those indices.
                sqlText = "select UP.USERID, UP.USER_PW, UP.USER_NAME,GUP.GROUP_ID, GUP.PROFILE_ID,UAP.EMP_NO, UAP.ACCESS_QUERY, UAP.WAGE_QUERY, UAP.IS_RESTRICT_USRE,UAP.LOCK_BASIC,UAP.IS_AUTOPROMT_RPT,UAP.DISABLE_UPDATE_SALARY,UP.ISLOCK,UAP.IS_SHOW_AGAIN,GPM.[DESCRIPTION],UAP.IS_LEAVE_ADMIN,UAP.IS_CLAIM_ADMIN,UAP.MODULE_ADMIN";
                sqlText += " from dbo.USER_PROFILE as UP inner join dbo.GROUP_USER_PROFILE as GUP on UP.USERID = GUP.USERID inner join USER_ACCESS_PROFILE as UAP on UP.USERID = UAP.USERID inner join GROUP_PROFILE_MASTER as GPM on GUP.GROUP_ID = GPM.GROUP_ID";
                sqlText += " where UP.USERID = '" + SqlEscape(UserID) + "' and GUP.PROFILE_ID = '" + SqlEscape(CurrentLoginToken.ProfileID) + "'";

                readerEmp = null;
                
                bResult = cDB.FillReader(sqlText, false, ref readerEmp);
                if (!bResult)
                {
                    throw new Exception(cDB.ErrMsg);
                }

                // Only the first matching row is used; no row means the user or profile is not in
                // the target database and ends in the invalid user/password error below.
                if (readerEmp.Read())
                {
                    EmpNo = readerEmp.GetValue(5).ToString().Trim();
                    objLoginToken.PayrollEntity.UserId = readerEmp.GetValue(0).ToString().Trim();
                    objLoginToken.PayrollEntity.UserPwd = readerEmp.GetValue(1).ToString().Trim();
                    objLoginToken.PayrollEntity.GroupId = readerEmp.GetValue(3).ToString().Trim();
                    objLoginToken.PayrollEntity.ProfileEmpNo = EmpNo;
                    objLoginToken.PayrollEntity.AccessQuery = readerEmp.GetValue(6).ToString().Trim();
                    objLoginToken.PayrollEntity.WageQuery = readerEmp.GetValue(7).ToString().Trim();
                    objLoginToken.PayrollEntity.IsProfileUser = readerEmp.GetValue(8).ToString().Trim();
                    objLoginToken.PayrollEntity.IsLockBasicSalary = (bool)readerEmp.GetValue(9);
                    objLoginToken.PayrollEntity.IsAutoPromRpt = readerEmp.GetValue(10).ToString().Trim();
                    objLoginToken.PayrollEntity.IsDisableUpdateSalary = readerEmp.GetValue(11).ToString().Trim();
                    objLoginToken.PayrollEntity.IsLock = readerEmp.GetValue(12).ToString().Trim();
                    objLoginToken.PayrollEntity.IsShowAgain = readerEmp.GetValue(13).ToString().Trim();
                    objLoginToken.PayrollEntity.GroupDesc = readerEmp.GetValue(14).ToString().Trim();
                    objLoginToken.PayrollEntity.ModuleAdmin = readerEmp.GetValue(17).ToString().Trim();
                    // Ordinal, case-sensitive substring tests on MODULE_ADMIN, so one value can
                    // set several flags; for example, "eClaim" sets both the eClaim and the Claim
                    // admin flags.
                    if (objLoginToken.PayrollEntity.ModuleAdmin.Contains("eLeave")) objLoginToken.IsProfileAdmin = "1";
                    if (objLoginToken.PayrollEntity.ModuleAdmin.Contains("eClaim")) objLoginToken.IsProfileAdminOfeClaim = "1";
                    if (objLoginToken.PayrollEntity.ModuleAdmin.Contains("Claim")) objLoginToken.IsProfileAdminOfClaim = "1";
                    if (objLoginToken.PayrollEntity.ModuleAdmin.Contains("eHR")) objLoginToken.IsProfileAdminOfeHR = "1";
                    if (objLoginToken.PayrollEntity.ModuleAdmin.Contains("Hris")) objLoginToken.IsProfileAdminOfHris = "1";
                    if (objLoginToken.PayrollEntity.ModuleAdmin.Contains("Recruit")) objLoginToken.IsProfileAdminOfRecruit = "1";
                    if (objLoginToken.PayrollEntity.ModuleAdmin.Contains("TimeSheet")) objLoginToken.IsProfileAdminOfTimeSheet = "1";
                    if (objLoginToken.PayrollEntity.ModuleAdmin.Contains("JobSheet")) objLoginToken.IsProfileAdminOfJobSheet = "1";
                    if (objLoginToken.PayrollEntity.ModuleAdmin.Contains("eTransfer")) objLoginToken.IsProfileAdminOfeTransfer = "1";
                    if (objLoginToken.PayrollEntity.ModuleAdmin.Contains("Allocation")) objLoginToken.IsProfileAdminOfAllocation = "1";

                    // A locked user ("T") and the deactivated group "NON" are rejected before the
                    // password is compared.
                    if (objLoginToken.PayrollEntity.IsLock == "T")
                    {
                        readerEmp.Close();
                        throw new Exception("The UserID has been locked.\\nPlease contact your Administrator.!");
                    }
                    else if (objLoginToken.PayrollEntity.GroupId == "NON") //this is for the profile when to deactive the profile, make user groupid is "NON"
                    {
                        readerEmp.Close();
                        throw new Exception("You do not have access to Payroll, please contact your Administrator.");
                    }

                    // The user id is compared in upper case on both sides, while the password from
                    // the current login must match the stored one exactly.
                    string origPassword = CurrentLoginToken.PayrollEntity.UserPwd;
                    objLoginToken.PayrollEntity.UserId = objLoginToken.PayrollEntity.UserId.ToUpper();
                    UserID = UserID.ToUpper();
                    if (UserID == objLoginToken.PayrollEntity.UserId && origPassword == objLoginToken.PayrollEntity.UserPwd)                    
                    {
                        readerEmp.Close();
                        
                        // Loads the per-node rights for this user, group and profile in the target
                        // database.
                        sqlText = " select NODE_ID, GPD.ALLOW_ADD, GPD.ALLOW_DELETE, GPD.ALLOW_EDIT, GPD.ALLOW_VIEW,GPD.WORD, GPD.PARENT_ID";
                        sqlText += " from dbo.USER_PROFILE as UP inner join dbo.GROUP_USER_PROFILE as GUP on UP.USERID = GUP.USERID inner join dbo.GROUP_PROFILE_DETAILS as GPD";
                        sqlText += " on GUP.PROFILE_ID = GPD.PROFILE_ID";
                        sqlText += " where UP.USERID = '" + SqlEscape(UserID) + "' and GPD.GROUP_ID = '" + SqlEscape(objLoginToken.PayrollEntity.GroupId) + "' and GPD.PROFILE_ID = '" + SqlEscape(CurrentLoginToken.ProfileID) + "'";

                        DataTable dtUserAccess = new DataTable();
                        bResult = cDB.FillTable(sqlText, false, ref dtUserAccess);
                        DataView dvUserAccess = new DataView(dtUserAccess);
                        // The user needs at least one node with ALLOW_VIEW = 'T'; with none the
                        // login is refused.
                        dvUserAccess.RowFilter = "ALLOW_VIEW = 'T'";
                        if (dvUserAccess.Count == 0)
                        {
                            throw new Exception("You do not have accesses to Payroll.");
                        }
                        if (!bResult)
                        {
                            throw new Exception(cDB.ErrMsg);
                        }

                        readerEmp.Close();

                        // Stores the full rights table, not only the filtered view, and marks the
                        // entity as a user login for the target company.
                        objLoginToken.PayrollEntity.dtUserAccess = dtUserAccess;
                        objLoginToken.PayrollEntity.ProfileId = CurrentLoginToken.PayrollEntity.ProfileId;
                        objLoginToken.PayrollEntity.Company = TargetDatabase.Name;
                        objLoginToken.PayrollEntity.IsUserLogin = "1";
                    }
                    else
                    {
                        readerEmp.Close();
                        throw new Exception("You do not have accesses to Payroll. \r\n Invalid User/Password.");
                    }
                }
                else
                {
                    readerEmp.Close();
                    throw new Exception("You do not have accesses to Payroll. \r\n Invalid User/Password.");
                }

                // EmpNo holds the user id for now and is reworked below; the period, year, month,
                // cycle and P come from the current login so the target session works on the same
                // payroll period.
                objLoginToken.EmpNo = UserID;
                objLoginToken.Period = CurrentLoginToken.Period;
                objLoginToken.Year = CurrentLoginToken.Year;
                objLoginToken.Month = CurrentLoginToken.Month;
                objLoginToken.Cycle = CurrentLoginToken.Cycle;
                objLoginToken.P = CurrentLoginToken.P;
                objLoginToken.LogCompany = TargetDatabase.Name;
                objLoginToken.Company = TargetDatabase.Name;
                objLoginToken.OCompany = string.Empty;
                objLoginToken.ELeaveAccess = "emp";
                objLoginToken.ERecruitAccess = "ADMIN";
                objLoginToken.CrossDatabase = "No";
                objLoginToken.LogDateTime = DateTime.Now.ToShortDateString().ToString() + " " + DateTime.Now.ToShortTimeString();
                objLoginToken.Style = "indexer";
                objLoginToken.PayrollLogin = "1";

                // Check that the initialization for the new year has been done.
                sqlText = "SELECT COUNT(*) AS RECORDCOUNT FROM ALLOWNCE WHERE [YEAR]='" + SqlEscape(CurrentLoginToken.Year) + "'";
                IDataReader readerAllowance = null;
                string allowanceCount = string.Empty;

                bResult = cDB.FillReader(sqlText, false, ref readerAllowance);
                if (!bResult)
                {
                    throw new Exception(cDB.ErrMsg);
                }

                // COUNT(*) always returns one row, so one Read is enough; the empty-string check
                // below covers a null value.
                readerAllowance.Read();
                allowanceCount = readerAllowance.GetValue(0).ToString().Trim();
                readerAllowance.Close();

                if (allowanceCount == string.Empty || allowanceCount == "0")
                {
                    throw new Exception("Initialize new year haven't done.");
                }

                // Set UserAccess Query to Login Token
                string uQuery = "";
                string wQuery = "";

                // Loads the user's stored access and wage query texts and audit settings; with no
                // row they stay empty.
                sqlText = "SELECT ACCESS_QUERY_TEXT,WAGE_QUERY_TEXT,IS_AUDIT_TRAIL,SHOW_AUTOPROMT_BY from USER_ACCESS_PROFILE where USERID = '" + SqlEscape(objLoginToken.PayrollEntity.UserId) + "'";
                DataTable dtAccessUser = new DataTable();
                bResult = cDB.FillTable(sqlText, false, ref dtAccessUser);
                string isAuditTrail = string.Empty;
                string showAutoPromptBy = string.Empty;

                if (!bResult)
                {
                    throw new Exception(cDB.ErrMsg);
                }
                DataTable dtUsrQuery = dtAccessUser;
                if (dtUsrQuery.Rows.Count > 0)
                {
                    uQuery = dtUsrQuery.Rows[0]["ACCESS_QUERY_TEXT"].ToString().Trim();
                    wQuery = dtUsrQuery.Rows[0]["WAGE_QUERY_TEXT"].ToString().Trim();
                    isAuditTrail = dtUsrQuery.Rows[0]["IS_AUDIT_TRAIL"].ToString().Trim();
                    showAutoPromptBy = dtUsrQuery.Rows[0]["SHOW_AUTOPROMT_BY"].ToString().Trim();
                }

                objLoginToken.PayrollEntity.UQuery = uQuery;
                objLoginToken.PayrollEntity.WQuery = wQuery;
                objLoginToken.PayrollEntity.Country = CurrentLoginToken.PayrollEntity.Country;
                objLoginToken.PayrollEntity.CountryCode = CurrentLoginToken.PayrollEntity.CountryCode;
                objLoginToken.PayrollEntity.IsAuditTrail = isAuditTrail;
                objLoginToken.PayrollEntity.ShowAutoPromptBy = showAutoPromptBy;
                objLoginToken.PayrollEntity.dtEmployeeFilter = new DataTable();

                string strLocalHost = System.Net.Dns.GetHostName();
                string strIpAddress = System.Net.Dns.GetHostAddresses(strLocalHost).GetValue(0).ToString();
                string updateProfile = string.Empty;
                // With no user id, the entity falls back to EmpNo; otherwise the password error
                // count is reset to 0 as a successful login would do.
                if (string.IsNullOrEmpty(objLoginToken.PayrollEntity.UserId))
                {
                    objLoginToken.PayrollEntity.UserId = objLoginToken.PayrollEntity.EmpNo;
                    objLoginToken.PayrollEntity.IsUserLogin = "0";
                }
                else
                {
                    updateProfile = "update USER_PROFILE set PW_ERR_COUNT = '0' where USERID = '" + SqlEscape(objLoginToken.PayrollEntity.UserId) + "'";
                    bResult = cDB.ExecuteNonQuery(updateProfile, false);
                    if (!bResult)
                    {
                        throw new Exception("Error update in user profile PW_ERR_COUNT " + cDB.ErrMsg);
                    }
                    //End of Update PW_ERR count = 0 when Login
                }
                // Forces the user-login flag on, so the first branch below runs.
                objLoginToken.PayrollEntity.IsUserLogin = "1";

                if (objLoginToken.PayrollEntity.IsUserLogin == "1")
                {
                    // Moves the user id into PayrollEntity.EmpNo, lets ProfileEmpNo stand in as
                    // EmpNo when present, upper-cases UserId, then clears EmpNo. For example, user
                    // "abc" with profile employee "E01" ends as PayrollEntity.EmpNo "ABC", UserId
                    // "ABC" and EmpNo empty.
                    objLoginToken.PayrollEntity.EmpNo = !string.IsNullOrEmpty(objLoginToken.EmpNo) ? objLoginToken.EmpNo.Trim().ToUpper() : string.Empty;
                    objLoginToken.EmpNo = !string.IsNullOrEmpty(objLoginToken.PayrollEntity.ProfileEmpNo) ? objLoginToken.PayrollEntity.ProfileEmpNo : objLoginToken.EmpNo;
                    objLoginToken.PayrollEntity.UserId = !string.IsNullOrEmpty(objLoginToken.PayrollEntity.UserId) ? objLoginToken.PayrollEntity.UserId.Trim().ToUpper() : objLoginToken.EmpNo;
                    objLoginToken.EmpNo = string.Empty;
                }
                else
                    objLoginToken.PayrollEntity.EmpNo = objLoginToken.EmpNo;

                string userCountry = ""; //SINGAPORE OR MALAYSIA
                string userCompanyCode = string.Empty;
                string userProfileCode = string.Empty;

                // The country filter for the company lookup is fixed to SINGAPORE.
                userCountry = "SINGAPORE";

                // Looks up the employee's company and profile code only when EmpNo is set; without
                // a match, or without an EmpNo, the profile code falls back to DEFAULT and the
                // company code stays empty.
                if (!string.IsNullOrEmpty(objLoginToken.EmpNo) && !string.IsNullOrEmpty(userCountry))
                {
                    sqlText = "SELECT e.COMPANYCODE, p.PROFILECODE FROM Companies_Countries cc INNER JOIN EMPLOYEE AS e ON cc.CompanyCode = e.COMPANYCODE ";
                    sqlText += " INNER JOIN PAYPARA1 AS p ON cc.PROFILECODE = p.PROFILECODE WHERE e.EMP_NO = '" + SqlEscape(objLoginToken.EmpNo) + "' AND cc.Country = '" + userCountry + "'";
                    IDataReader readerCompanyCode = null;

                    bResult = cDB.FillReader(sqlText, false, ref readerCompanyCode);

                    if (!bResult)
                    {
                        throw new Exception(cDB.ErrMsg);
                    }

                    if (readerCompanyCode.Read())
                    {
                        userCompanyCode = readerCompanyCode.GetValue(0).ToString().Trim();
                        userProfileCode = readerCompanyCode.GetValue(1).ToString().Trim();
                    }
                    else
                    {
                        userProfileCode = "DEFAULT";
                    }

                    readerCompanyCode.Close();
                    objLoginToken.PayrollEntity.EmpCompanyCode = userCompanyCode;
                    objLoginToken.PayrollEntity.CompanyProfileCode = userProfileCode;
                }
                else
                {
                    userProfileCode = "DEFAULT";
                    objLoginToken.PayrollEntity.CompanyProfileCode = userProfileCode;
                }
                // When the custom payroll setting is "1", Company becomes the employee's company,
                // else the DEFAULT profile's DEFAULT_COMPANY, else "ALL"; without the setting it
                // is always "ALL". This replaces the TargetDatabase.Name set earlier.
                if (objLoginToken.PayrollEntity.PayRollCustomTORMENEX == "1")
                {
                    if (userProfileCode == "DEFAULT" && string.IsNullOrEmpty(userCompanyCode))
                    {
                        // Reads only the first row; a missing DEFAULT profile leaves the company
                        // code empty, which then gives "ALL".
                        sqlText = "SELECT DEFAULT_COMPANY FROM PAYPARA1 WHERE PROFILECODE = '" + SqlEscape(userProfileCode) + "'";
                        IDataReader readerDefaultCompany = null;

                        bResult = cDB.FillReader(sqlText, false, ref readerDefaultCompany);

                        if (!bResult)
                        {
                            throw new Exception(cDB.ErrMsg);
                        }

                        if (readerDefaultCompany.Read())
                        {
                            userCompanyCode = readerDefaultCompany.GetValue(0).ToString().Trim();
                        }
                        readerDefaultCompany.Close();
                    }

                    if (!string.IsNullOrEmpty(userCompanyCode))
                        objLoginToken.PayrollEntity.Company = userCompanyCode;
                    else
                        objLoginToken.PayrollEntity.Company = "ALL";
                }
                else
                {
                    objLoginToken.PayrollEntity.Company = "ALL";
                }

                // Keeps the profile id of the current login on the new token.
                objLoginToken.ProfileID = CurrentLoginToken.ProfileID;

                return objLoginToken;
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception carrying only the message, so callers lose the
                // original exception type, inner exception and stack trace.
                throw (new Exception(ex.Message));
            }
            finally
            {
                // Closes the target connection on both success and failure, after any reader was
                // closed above.
                cDB.CloseConnection();
            }
        }

        /// <summary>
        /// Builds an AccessTokenDB for the given master user from CurrentAccessTokenDB; with
        /// isTargetDb true it points at TargetDatabase.Name, which must then be set, and with false
        /// it keeps the current DefaultCompany and CompanyKey.
        /// </summary>
        public AccessTokenDB GetMasterAccessTokenDB(string masterUserId, bool isTargetDb)
        {
            AccessTokenDB retValue = new AccessTokenDB();
            retValue = new AccessTokenDB();
            retValue.SqlServer = CurrentAccessTokenDB.SqlServer;
            // Unlike TargetAccessTokenDB, the user is replaced by masterUserId, and LoginCountry
            // is filled from Country.
            retValue.User = masterUserId;
            retValue.IsEncrypt = CurrentAccessTokenDB.IsEncrypt;
            retValue.LoginProfile = CurrentAccessTokenDB.LoginProfile;
            retValue.IsLargeEmpCount = CurrentAccessTokenDB.IsLargeEmpCount;
            retValue.Country = CurrentAccessTokenDB.Country;
            retValue.LoginCountry = CurrentAccessTokenDB.Country;
            retValue.Customize_Company = CurrentAccessTokenDB.Customize_Company;

            retValue.DefaultCompany = (isTargetDb) ? TargetDatabase.Name : CurrentAccessTokenDB.DefaultCompany;
            retValue.CompanyKey = (isTargetDb) ? TargetDatabase.Name : CurrentAccessTokenDB.CompanyKey;
            
            return retValue;
        }

        /// <summary>
        /// Builds an AccessToken for the given master user from CurrentAccessToken, which must not
        /// be null; isTargetDb picks TargetDatabase.Name or the current CompanyKey.
        /// </summary>
        public AccessToken GetMasterAccessToken(string masterUserId, bool isTargetDb)
        {
            AccessToken retValue = new AccessToken();
            retValue = new AccessToken();
            retValue.SqlServer = CurrentAccessToken.SqlServer;
            // Assigns the current token's User and then sets its UserID to the master id, so
            // whether the current token's user is changed as well depends on whether User is a
            // reference type.
            retValue.User = CurrentAccessToken.User;
            retValue.User.UserID = masterUserId;
            retValue.IsEncrypt = CurrentAccessToken.IsEncrypt;
            retValue.IsLargeEmpCount = CurrentAccessToken.IsLargeEmpCount;
            retValue.IsTimesSolution = CurrentAccessToken.IsTimesSolution;
            retValue.Country = CurrentAccessToken.Country;
            retValue.Customize_Company = CurrentAccessToken.Customize_Company;
            
            retValue.CompanyKey = (isTargetDb) ? TargetDatabase.Name : CurrentAccessToken.CompanyKey;
            
            return retValue;
        }
        #endregion
    }
}
