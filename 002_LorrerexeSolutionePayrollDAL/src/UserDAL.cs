/*
 * Reads and writes user accounts in User_Profile and the tables around them (GROUP_USER_PROFILE,
 * GROUP_PROFILE, USER_ACCESS_PROFILE, INTPASS, USER_SESSION, MODULE and the report tables) through
 * a DbConnect that the caller supplies. Almost every method follows one path. It builds a SQL
 * string, often swaps each '@' for dbconn.ParamSyntax, loads the shared param dictionary with keys
 * that carry the same prefix, runs the statement on dbconn.dbTrans, and then turns any non-blank
 * dbconn.ErrMsg into an Exception. Queries return a DataTable, counts return an int, single values
 * return a string, and writes return nothing. The caller opens the connection and holds the
 * transaction object passed in, so several calls here can share one unit of work. The SQL uses
 * GETDATE, ISNULL and sp_executesql, so it targets SQL Server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Keeps no data between calls apart from the reused param field. Each public method is one
    /// self-contained request on the connection it is given.
    /// </summary>
    public class UserDAL
    {
        #region Constructor
        /// <summary>
        /// Takes no arguments and does no setup, because every method receives its own DbConnect.
        /// </summary>
        public UserDAL()
        {
        }
        #endregion

        #region Instance Variable
        private Dictionary<string, object> param;
        /// <summary>
        /// Public constant holding the name of the table that most statements below read or write.
        /// </summary>
        public const string tablename = "User_Profile";

        #endregion

        #region method
        /// <summary>
        /// Stores the failed-password counter and the lock flag for one user, both taken from the
        /// user object, keyed on UserID. A UserID with no row updates zero rows, which SQL does not
        /// treat as an error, so nothing is thrown.
        /// </summary>
        public void UpdatePWErrbyUserID(BO.User user, DbConnect dbconn)
        {
            string strSQL = @"UPDATE
User_Profile
SET
PW_ERR_COUNT=@PW_ERR_COUNT,ISLOCK=@ISLOCK 
WHERE
USERID = @UserID";
            // Rewrites every '@' in the text to the connection's parameter prefix, so the
            // placeholders and the dictionary keys built next agree whatever prefix the provider
            // uses. The statement must therefore contain no '@' other than placeholders.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            // Each key is the prefix plus the bare placeholder name. UserID, PW_ERR_COUNT and
            // ISLOCK each appear once in the statement, so each key maps to exactly one value.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "UserID", user.UserID },
                { dbconn.ParamSyntax + "PW_ERR_COUNT", user.PasswordErrorCount },
                { dbconn.ParamSyntax + "ISLOCK", user.IsLock },
            };
            try
            {
                // Passes the connection's current transaction object, which ties this update to
                // the work the caller has already done on dbconn.
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                // Failure is read from dbconn.ErrMsg after the call. A message that is blank after
                // Trim counts as success; anything else is thrown as a plain Exception carrying
                // the trimmed text.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clears the shared field whether the update succeeded or threw, so this call's
                // values do not stay referenced until the next method overwrites them.
                param = null;
            }
        }

        /// <summary>
        /// Writes the same two columns as UpdatePWErrbyUserID, in the opposite order. The lock
        /// placeholder is spelled IsLock here, and the dictionary key below repeats that spelling
        /// so that key and placeholder still agree after the prefix swap.
        /// </summary>
        public void UpdateIsLockandPWErrbyUserID(BO.User user, DbConnect dbconn)
        {
            string strSQL = @"UPDATE
User_Profile
SET
ISLOCK = @IsLock,
PW_ERR_COUNT=@PW_ERR_COUNT
WHERE
USERID = @UserID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "UserID", user.UserID },
                { dbconn.ParamSyntax + "PW_ERR_COUNT", user.PasswordErrorCount },
                { dbconn.ParamSyntax + "IsLock", user.IsLock }
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Writes a new password value together with the access date and error count taken from
        /// password.User. password.User must not be null, because every value except the password
        /// itself is read from it while the dictionary is built.
        /// </summary>
        public void UpdatePasswordandAccessDateandErrorCount(Password password, DbConnect dbconn)
        {
            string strSQL = @"UPDATE
User_Profile
SET
USER_PW=@UserPw,
ACCESS_DATE=@AccessDate,
PW_ERR_COUNT=@PW_ERR_COUNT
WHERE USERID=@UserID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "UserID", password.User.UserID },
                { dbconn.ParamSyntax + "UserPw", password.Value },
                { dbconn.ParamSyntax + "PW_ERR_COUNT", password.User.PasswordErrorCount },
                { dbconn.ParamSyntax + "AccessDate", password.User.AccessDate }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Records a password change: the new value plus the last-change and expiry dates from the
        /// Password object, and the error count from its User. ACCESS_DATE has no parameter.
        /// GETDATE() stamps it with the database server's clock at execution time, which can differ
        /// from the application server's time.
        /// </summary>
        public void UpdatePasswordandLastChangeDateExpiryDateandErrorCount(Password password, DbConnect dbconn)
        {
            string strSQL = @"UPDATE
User_Profile
SET USER_PW=@UserPw,
PW_LAST_CHANGE=@lastchangeDate,
PW_EXPIRY_DATE=@ExpiryDate,
PW_ERR_COUNT=@PW_ERR_COUNT,
ACCESS_DATE=GETDATE()
WHERE
USERID =@UserID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            // Five keys for five placeholders. lastchangeDate and ExpiryDate come from Password
            // itself; UserID and PW_ERR_COUNT come from password.User.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "UserID", password.User.UserID },
                { dbconn.ParamSyntax + "UserPw", password.Value },
                { dbconn.ParamSyntax + "PW_ERR_COUNT", password.User.PasswordErrorCount },
                { dbconn.ParamSyntax + "lastchangeDate", password.LastChange },
                { dbconn.ParamSyntax + "ExpiryDate", password.Expiry},
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns how many User_Profile rows carry the user's UserID. Callers can read 0 as no
        /// such user and a positive number as already present; for example, an ID stored once gives
        /// 1.
        /// </summary>
        public int UserIDCount(BO.User user, DbConnect dbconn)
        {
            int intCount = 0;
            string strSQL = @"Select
Count(*)
From User_Profile
where
UserID=@UserID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
           
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "UserID", user.UserID }
            };

            try
            {
                // ExecuteScalar writes the COUNT(*) result into intCount through ref. intCount
                // starts at 0, so 0 is returned if the call leaves it unchanged.
                dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref intCount, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return intCount;
        }

        /// <summary>
        /// Runs the same count query as UserIDCount but takes the raw ID string instead of a User
        /// object.
        /// </summary>
        public int UserIDCountDB(string userID, DbConnect dbconn)
        {
            int intCount = 0;
            string strSQL = @"Select
Count(*)
From User_Profile
where
UserID=@UserID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "UserID", userID }
            };

            try
            {
                dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref intCount, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return intCount;
        }

        /// <summary>
        /// Reads the password, renew count and error count for one user in a single row set. An
        /// unknown UserID yields no rows.
        /// </summary>
        public DataTable LoadPWandRenewandErr(BO.User user, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = @"Select
USER_PW,
PW_RENEW_COUNT,
PW_ERR_COUNT
From User_Profile
where
UserID=@UserID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "UserID", user.UserID }
            };
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Lists every user ID once, folded to upper case. Because DISTINCT runs on the UPPER
        /// value, IDs that differ only by case, such as "abc" and "ABC", collapse into the single
        /// row "ABC". The alias keeps the column name USERID for callers.
        /// </summary>
        public DataTable LoadDistinctUsers(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            try
            {
                string stsSQL = @"SELECT
DISTINCT
UPPER(USERID) AS 'USERID'
FROM
User_Profile";
                dbconn.FillTable(stsSQL, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Joins users to their group memberships and returns ID and name for members of the given
        /// profile, skipping memberships whose GROUP_ID is 'NON'. There is no DISTINCT, so a user
        /// in two non-'NON' groups of the profile appears twice.
        /// </summary>
        public DataTable LoadIDandNamebyProfileandGroupnotNON(Profile profile, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = @"SELECT
UP.USERID,
UP.[USER_NAME]
From
User_Profile UP,
GROUP_User_Profile GUP
WHERE
UP.USERID = GUP.USERID
AND
PROFILE_ID =@Profile_ID
AND
GROUP_ID<>'NON'";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
         
            // Binds the profile's Code property to the Profile_ID placeholder.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "Profile_ID", profile.Code }
            };

            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns the stored USER_PW value for one user as a string. value starts empty, so an
        /// empty string comes back if the scalar call does not set it.
        /// </summary>
        public string GetUserPassword(BO.User user, DbConnect dbconn)
        {
            string value = "";
            string strSQL = "SELECT USER_PW FROM USER_PROFILE WHERE USERID=@USERID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
           
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID", user.UserID }
            };

            try
            {
                // Uses the same ExecuteScalar pattern as the counts, but with a string ref instead
                // of an int.
                dbconn.ExecuteScalar(strSQL, dbconn.dbTrans,ref value, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return value;
        }
        /// <summary>
        /// String overload of UserIDCount with the same query. The compiler picks it when the
        /// caller passes a string rather than a BO.User.
        /// </summary>
        public int UserIDCount(string user, DbConnect dbconn)
        {
            int intCount = 0;
            string strSQL = @"Select
Count(*)
From User_Profile
where
UserID=@UserID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
           
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "UserID", user }
            };

            try
            {
                dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref intCount, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return intCount;
        }
        /// <summary>
        /// Lists active members (GUP.IS_ACTIVE = '1') of one profile with their password expiry
        /// date and supervisor, sorted by user name. DISTINCT merges the rows a user gets from
        /// several matching groups whenever all selected columns agree.
        /// </summary>
        public DataTable GetUserIdNameAndPwdExpiryDate(string profileCode, DbConnect dbConn)
        {
            DataTable dt = new DataTable();
            // The SQL text here is not rewritten, so the placeholder stays '@PROFILE_ID'. It binds
            // to the prefixed key only when ParamSyntax is '@'.
            string StrSQL = "SELECT DISTINCT UP.ID,UP.USERID,[USER_NAME], PW_EXPIRY_DATE,SUPERVISOR FROM dbo.USER_PROFILE UP,dbo.GROUP_USER_PROFILE GUP,GROUP_PROFILE GP " +
                                      "\r\n WHERE UP.USERID = GUP.USERID " +
                                      " AND GP.GROUP_ID = GUP.GROUP_ID " +
                                      " AND GP.PROFILE_ID = GUP.PROFILE_ID AND GP.PROFILE_ID = @PROFILE_ID AND GUP.IS_ACTIVE ='1' " +
                                      "\r\n ORDER BY UP.[USER_NAME] ";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbConn.ParamSyntax + "PROFILE_ID", profileCode }
                };
                dbConn.FillTable(StrSQL, dbConn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim())) { throw new Exception(dbConn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Works like GetUserIdNameAndPwdExpiryDate, but returns group ID, group description and
        /// lock state instead of the expiry date. A stored ISLOCK of 'F' is shown as a single
        /// space, and any other value is returned unchanged.
        /// </summary>
        public DataTable GetUserIdAndName(string ProfileCode, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // GROUP_DESC comes from a correlated subquery on GROUP_PROFILE_MASTER. It is NULL when
            // no master row exists, and it may match at most one row per GROUP_ID or SQL Server
            // raises an error.
            string StrSQL = "SELECT DISTINCT UP.ID,UP.USERID,[USER_NAME],SUPERVISOR,GUP.GROUP_ID,(SELECT [DESCRIPTION] FROM GROUP_PROFILE_MASTER WHERE GROUP_ID = GUP.GROUP_ID)GROUP_DESC," +
                            "CASE WHEN UP.ISLOCK='F' THEN ' '  ELSE UP.ISLOCK END AS ISLOCK FROM dbo.USER_PROFILE UP,dbo.GROUP_USER_PROFILE GUP,GROUP_PROFILE GP " +
                            "\r\n WHERE UP.USERID = GUP.USERID " +
                            " AND GP.GROUP_ID = GUP.GROUP_ID " +
                            " AND GP.PROFILE_ID = GUP.PROFILE_ID AND GP.PROFILE_ID = @PROFILE_ID AND GUP.IS_ACTIVE ='1' " +
                            "\r\n ORDER BY UP.[USER_NAME] ";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PROFILE_ID", ProfileCode }
                };
                dbconn.FillTable(StrSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns active modules (ISACTIVE = '1') with MODULE_ID right-trimmed, so a padded ID
        /// such as "AB  " reaches C# as "AB" and compares equal to it.
        /// </summary>
        public DataTable GetModule(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = @"SELECT RTRIM(MODULE_ID)MODULE_ID,ISACTIVE FROM MODULE WHERE ISACTIVE = '1'";
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns the same active-module list with three extra empty-string columns: LOCAL_HR,
        /// GLOBAL_HR and ENTRY. They carry no database data; they exist so the returned table
        /// already has those columns for the caller to fill.
        /// </summary>
        public DataTable GetModuleLorrevex(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string StrSQL = @"SELECT RTRIM(MODULE_ID)MODULE_ID,''LOCAL_HR,''GLOBAL_HR,''[ENTRY] FROM MODULE WHERE ISACTIVE = '1'";
            try
            {
                dbconn.FillTable(StrSQL, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Deletes the User_Profile row for one ID. Rows in other tables keyed by the same ID are
        /// not touched by this statement; DeleteIntPass and DeleteQueryByUserID remove some of
        /// them.
        /// </summary>
        public void DeleteUser(string UserID, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM User_Profile WHERE USERID =@USERID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID", UserID }
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Removes a user's private reports (ISSHARED = '0') in one batch of three statements.
        /// Shared reports and their detail rows stay.
        /// </summary>
        public void DeleteQueryByUserID(string UserID, DbConnect dbconn)
        {
            // Order matters here. ReportDtl and ReportDetail rows are found through their
            // ReportMain parents, so ReportMain is deleted last; deleting it first would leave
            // both subqueries matching nothing and the detail rows in place. All three statements
            // use @USERID, so one dictionary entry serves every occurrence after the prefix swap.
            string strSQL = @"DELETE FROM ReportDtl WHERE ReportId IN(SELECT ReportId FROM ReportMain WHERE USERID= @USERID AND ISSHARED = '0');
 DELETE FROM ReportDetail WHERE ReportId IN(SELECT ReportId FROM ReportMain WHERE USERID= @USERID AND ISSHARED = '0');
 DELETE FROM ReportMain  WHERE USERID= @USERID AND ISSHARED = '0';";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
          
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID", UserID }
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Creates a User_Profile row from a UserProfile object. ACCESS_DATE, PW_LAST_CHANGE and
        /// AD_ID are not written here; InsertAll covers them.
        /// </summary>
        public void Insert(UserProfile obj, DbConnect dbconn)
        {
            var strSQL = @"INSERT INTO User_Profile
 ([USERID], 
 [USER_NAME], 
 [USER_PW], 
 [PW_EXPIRY_DATE], 
 [PW_EFF_DATE], 
 [PW_RENEW_COUNT], 
 [ISLOCK], 
 [PW_ERR_COUNT], 
 [SUPERVISOR],
 [USER_CREATE_DATE],[CANCEL_DATE])  
 VALUES (@USERID, 
 @USER_NAME, 
 @USER_PW, 
 @PW_EXPIRY_DATE, 
 @PW_EFF_DATE, 
 @PW_RENEW_COUNT, 
 @ISLOCK, 
 @PW_ERR_COUNT, 
 @SUPERVISOR,
 @USER_CREATE_DATE,@CANCEL_DATE) ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            
            // The eight values that need no conversion go in first. The three dates are added
            // below after a check against the default DateTime.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID", obj.USERID }, 
                { dbconn.ParamSyntax + "USER_PW", obj.USER_PW }, 
                { dbconn.ParamSyntax + "USER_NAME", obj.USER_NAME }, 
                { dbconn.ParamSyntax + "PW_RENEW_COUNT", obj.PW_RENEW_COUNT }, 
                { dbconn.ParamSyntax + "ISLOCK", obj.ISLOCK }, 
                { dbconn.ParamSyntax + "PW_ERR_COUNT", obj.PW_ERR_COUNT }, 
                { dbconn.ParamSyntax + "USER_CREATE_DATE", obj.USER_CREATE_DATE }, 
                { dbconn.ParamSyntax + "SUPERVISOR", obj.SUPERVISOR }
            };
            // new DateTime() is DateTime.MinValue, 0001-01-01 00:00, and is treated as no date. A
            // CANCEL_DATE equal to it is stored as SQL NULL through DBNull.Value; any other date
            // is stored as given.
            if (obj.CANCEL_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "CANCEL_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CANCEL_DATE", obj.CANCEL_DATE);
            }
            // Applies the same default-to-NULL rule to the password expiry date.
            if (obj.PW_EXPIRY_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PW_EXPIRY_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PW_EXPIRY_DATE", obj.PW_EXPIRY_DATE);
            }
            // Applies the same default-to-NULL rule to the password effective date, so all three
            // date columns can be inserted empty.
            if (obj.PW_EFF_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PW_EFF_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PW_EFF_DATE", obj.PW_EFF_DATE);

            }

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Rewrites a user's editable fields. USER_PW and USER_CREATE_DATE are not in the SET list,
        /// so the password and creation date keep their stored values.
        /// </summary>
        public void Update(UserProfile obj, DbConnect dbconn)
        {
            string strSQL = @"UPDATE User_Profile SET USER_NAME=@USER_NAME,
 PW_RENEW_COUNT=@PW_RENEW_COUNT,
 ISLOCK=@ISLOCK,
 PW_ERR_COUNT = @PW_ERR_COUNT,
 PW_EXPIRY_DATE = @PW_EXPIRY_DATE,
 PW_EFF_DATE = @PW_EFF_DATE, 
 CANCEL_DATE = @CANCEL_DATE,
 SUPERVISOR = @SUPERVISOR 
 WHERE USERID=@USERID ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
           
            // Six direct values, with USERID used only in the WHERE clause; the three dates
            // follow.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID", obj.USERID }, 
                { dbconn.ParamSyntax + "USER_NAME", obj.USER_NAME }, 
                { dbconn.ParamSyntax + "PW_RENEW_COUNT", obj.PW_RENEW_COUNT }, 
                { dbconn.ParamSyntax + "ISLOCK", obj.ISLOCK }, 
                { dbconn.ParamSyntax + "PW_ERR_COUNT", obj.PW_ERR_COUNT }, 
                { dbconn.ParamSyntax + "SUPERVISOR", obj.SUPERVISOR }
            };
            // These checks let Update clear a date. Passing the default DateTime sets the column
            // to NULL instead of 0001-01-01, and a real date overwrites the stored one.
            if (obj.CANCEL_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "CANCEL_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CANCEL_DATE", obj.CANCEL_DATE);
            }
            if (obj.PW_EXPIRY_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PW_EXPIRY_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PW_EXPIRY_DATE", obj.PW_EXPIRY_DATE);
            }
            if (obj.PW_EFF_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PW_EFF_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PW_EFF_DATE", obj.PW_EFF_DATE);

            }

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Removes the INTPASS entry for this ID whose ROLE is 'PayrollLogin'. Entries for the same
        /// ID with any other role remain.
        /// </summary>
        public void DeleteIntPass(string userId, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM  INTPASS WHERE ID = @UserID AND [ROLE] = 'PayrollLogin'";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "UserID", userId }
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Sets a new password and always sets ACCESS_DATE to NULL, whatever obj.ACCESS_DATE holds.
        /// </summary>
        public void UpdateResetPassword(UserProfile obj, DbConnect dbconn)
        {
            string strSQL = @"UPDATE User_Profile SET USER_PW=@USER_PW,
 ACCESS_DATE=@ACCESS_DATE 
 WHERE USERID=@USERID ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID", obj.USERID }, 
                { dbconn.ParamSyntax + "USER_PW", obj.USER_PW }, 
                { dbconn.ParamSyntax + "ACCESS_DATE", DBNull.Value }
            };

                try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Runs the same statement as UpdateResetPassword, but ACCESS_DATE comes from the object. A
        /// default DateTime becomes null, and any other value is written as given.
        /// </summary>
        public void UpdatePassword(UserProfile obj, DbConnect dbconn)
        {
            string strSQL = @"UPDATE User_Profile SET USER_PW=@USER_PW,
 ACCESS_DATE=@ACCESS_DATE 
 WHERE USERID=@USERID ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID", obj.USERID }, 
                { dbconn.ParamSyntax + "USER_PW", obj.USER_PW }, 
                { dbconn.ParamSyntax + "ACCESS_DATE", obj.ACCESS_DATE == new DateTime()?(DateTime?)null:obj.ACCESS_DATE }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Sets MFA, G_KEY_QR, G_KEY and G_CODE to NULL on every INTPASS row with this ID. Unlike
        /// DeleteIntPass, it applies to every ROLE.
        /// </summary>
        public void ResetMfa(BO.UserProfile obj, DbConnect dbconn)
        {
            string strSQL = @"UPDATE INTPASS SET MFA=NULL, G_KEY_QR=NULL, G_KEY=NULL, G_CODE=NULL 
                            WHERE ID = @USERID;";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID", obj.USERID }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Lists active members of a profile with expiry date, hierarchy and supervisor. Unless
        /// userID is exactly "SUPPORT" (case-sensitive and untrimmed), only users ranked below the
        /// caller are kept.
        /// </summary>
        public DataTable GetUserIdNameAndPwdExpiryDateBySupervisor(string profileCode, string userID, DbConnect dbConn)
        {
            DataTable dt = new DataTable();
            string StrSQL = "SELECT DISTINCT UP.ID,UP.USERID,[USER_NAME], PW_EXPIRY_DATE,GUP.HIERARCHY,UP.SUPERVISOR  FROM dbo.USER_PROFILE UP,dbo.GROUP_USER_PROFILE GUP,GROUP_PROFILE GP " +
                                      "\r\n WHERE UP.USERID = GUP.USERID " +
                                      " AND GP.GROUP_ID = GUP.GROUP_ID " +
                                      " AND GP.PROFILE_ID = GUP.PROFILE_ID " +
                                      " AND GP.PROFILE_ID = @PROFILE_ID AND GUP.IS_ACTIVE ='1' " +
                                      (userID == "SUPPORT" ? "" : @" AND ISNULL(GUP.HIERARCHY,0) > (SELECT ISNULL(HIERARCHY,0)  FROM GROUP_USER_PROFILE WHERE USERID = @USERID) ");
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbConn.ParamSyntax + "PROFILE_ID", profileCode },
                    { dbConn.ParamSyntax + "USERID", userID }
                };

                dbConn.FillTable(StrSQL, dbConn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim())) { throw new Exception(dbConn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Works like GetUserIdAndName but is limited to one branch. Unless the caller is SUPPORT
        /// or LORREVEX_IS, rows must have PARENT_ID equal to ParentID and a hierarchy above the
        /// caller's.
        /// </summary>
        public DataTable GetUserIdAndNameBySupervisor(string ProfileCode, string UserID, string ParentID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string StrSQL = "SELECT DISTINCT UP.ID,UP.USERID,[USER_NAME],GUP.HIERARCHY,UP.SUPERVISOR,GUP.GROUP_ID,(SELECT [DESCRIPTION] FROM GROUP_PROFILE_MASTER WHERE GROUP_ID = GUP.GROUP_ID)GROUP_DESC, UP.ISLOCK FROM dbo.USER_PROFILE UP,dbo.GROUP_USER_PROFILE GUP,GROUP_PROFILE GP " +
                                      "\r\n WHERE UP.USERID = GUP.USERID " +
                                      " AND GP.GROUP_ID = GUP.GROUP_ID " +
                                      " AND GP.PROFILE_ID = GUP.PROFILE_ID " +
                                      " AND GP.PROFILE_ID = @PROFILE_ID AND GUP.IS_ACTIVE ='1'" +
                                      (UserID.Trim().ToUpper() == "SUPPORT" || UserID.Trim() == "LORREVEX_IS" ? "" : "AND GUP.PARENT_ID =@PARENT_ID") +
                                       (UserID.Trim().ToUpper() == "SUPPORT" || UserID.Trim() == "LORREVEX_IS" ? "" : " AND ISNULL(GUP.HIERARCHY,0) > (SELECT ISNULL(HIERARCHY,0)  FROM GROUP_USER_PROFILE WHERE USERID = @USERID) ");
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PROFILE_ID", ProfileCode },
                    { dbconn.ParamSyntax + "USERID", UserID },
                    { dbconn.ParamSyntax + "PARENT_ID", ParentID }
                };

                dbconn.FillTable(StrSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Returns every member of the profile outside the 'HELPDESK' group, with hierarchy,
        /// supervisor, group, lock state and group description. There is no IS_ACTIVE test, so
        /// inactive memberships are listed as well.
        /// </summary>
        public DataTable GetUserIdAndNameByUserAndParentID(string ProfileCode, string UseID, string ParentID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string StrSQL = "SELECT DISTINCT UP.ID,UP.USERID,[USER_NAME],GUP.HIERARCHY,UP.SUPERVISOR,GUP.GROUP_ID,UP.ISLOCK,(SELECT [DESCRIPTION] FROM GROUP_PROFILE_MASTER WHERE GROUP_ID = GUP.GROUP_ID)GROUP_DESC " +
                                " FROM dbo.USER_PROFILE UP,dbo.GROUP_USER_PROFILE GUP,GROUP_PROFILE GP " +
                                      "\r\n WHERE UP.USERID = GUP.USERID " +
                                      " AND GP.GROUP_ID = GUP.GROUP_ID " +
                                      " AND GP.PROFILE_ID = GUP.PROFILE_ID " +
                                      " AND GP.PROFILE_ID = @PROFILE_ID AND GUP.GROUP_ID <> 'HELPDESK'";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PROFILE_ID", ProfileCode },
                    { dbconn.ParamSyntax + "USERID", UseID },
                    { dbconn.ParamSyntax + "PARENT_ID", ParentID }
                };
                dbconn.FillTable(StrSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Lists users whose hierarchy (NULL as 0) is at least the caller's, across all profiles,
        /// with the PROFILE_ID of each membership. Because the test is &gt;=, the caller's own
        /// level qualifies: with the caller at 2, users at 2 and 3 come back. The user 'SUPPORT' is
        /// always left out.
        /// </summary>
        public DataTable LoadUserHierachy(string ProfileCode, string UseID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string StrSQL = "SELECT DISTINCT UP.ID,UP.USERID,[USER_NAME],GUP.HIERARCHY,UP.SUPERVISOR,GUP.PROFILE_ID " +
                                " FROM dbo.USER_PROFILE UP,dbo.GROUP_USER_PROFILE GUP,GROUP_PROFILE GP " +
                                      "\r\n WHERE UP.USERID = GUP.USERID " +
                                      " AND GP.GROUP_ID = GUP.GROUP_ID " +
                                      " AND GUP.IS_ACTIVE ='1' " +
                                       " AND ISNULL(GUP.HIERARCHY,0) >= (SELECT ISNULL(HIERARCHY,0)  FROM GROUP_USER_PROFILE WHERE USERID = @USERID) AND UP.USERID <>'SUPPORT' ";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PROFILE_ID", ProfileCode },
                    { dbconn.ParamSyntax + "USERID", UseID }
                };
                dbconn.FillTable(StrSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns the PARENT_ID of the user's active membership in one profile: one row per
        /// matching membership, or none when the user has no active membership there. This is the
        /// same column that GetUserIdAndNameBySupervisor compares with its ParentID argument.
        /// </summary>
        public DataTable GetParentID(string ProfileCode, string UseID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string StrSQL = "SELECT PARENT_ID FROM GROUP_USER_PROFILE " +
                                    "\r\n WHERE USERID = @USERID AND IS_ACTIVE ='1' AND PROFILE_ID=@PROFILE_ID";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PROFILE_ID", ProfileCode },
                    { dbconn.ParamSyntax + "USERID", UseID }
                };
                dbconn.FillTable(StrSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        public DataTable GetSessionIDByUserID(DbConnect dbconn, Dictionary<string, object> param)
        {
            string strSQL = @"SET NOCOUNT ON;

SELECT * FROM USER_SESSION WHERE USERID = @USERID AND ISACTIVE = 'Y' 

SET NOCOUNT OFF;";
            
            DataTable dt = new DataTable();

            // This overload takes false where the other methods pass dbconn.dbTrans, and fills dt
            // by reference.
            dbconn.FillTable(strSQL, false, ref dt, param);

            return dt;
        }
        public void UserSessionUpdateCurrentTime(DbConnect dbconn, Dictionary<string, object> param)
        {
            string strSql = @"SET NOCOUNT ON;

UPDATE
    [dbo].[USER_SESSION]
SET
    [dbo].[USER_SESSION].[LASTACTIVEDATETIME] = GETDATE()
WHERE
    [dbo].[USER_SESSION].[USERID] = @UserId AND [dbo].[USER_SESSION].[SESSIONID] = @SessionId;

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(strSql, false, param);
        }
        /// <summary>
        /// Lists users whose SUPERVISOR equals UserID; IN with a single parameter behaves as
        /// equality. A null UserID is sent as an empty string, so it matches users whose SUPERVISOR
        /// is ''.
        /// </summary>
        public DataTable GetUserIdBySupervisor(string UserID, DbConnect dbconn)
        {


            string strSQL = "SELECT USERID FROM USER_PROFILE WHERE SUPERVISOR IN (@USERID)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID", UserID ?? string.Empty }
            };
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Returns every user's ID and name with trailing spaces trimmed, aliased back to their
        /// original column names.
        /// </summary>
        public DataTable GetUserAll(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string strSQL = @"SELECT RTRIM(USERID)USERID,RTRIM([USER_NAME])[USER_NAME] FROM User_Profile";
            try
            {

                dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Returns one row for each GROUP_USER_PROFILE row of the user, joined with that user's
        /// supervisor and hierarchy.
        /// </summary>
        public DataTable GetSupervisorByUser(UserProfile obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string strSQL = @"SELECT GROUP_ID,UP.USERID,PROFILE_ID, UP.SUPERVISOR,GUP.HIERARCHY,GUP.PROFILE_ID FROM GROUP_USER_PROFILE GUP,USER_PROFILE UP 
 WHERE 
 UP.USERID = GUP.USERID 
 AND UP.USERID = @USERID";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID", obj.USERID }
                };

                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Returns the IDs of users whose SUPERVISOR is exactly UserID. These are direct reports
        /// only, not their own reports. A null UserID is passed through unchanged rather than
        /// replaced with an empty string.
        /// </summary>
        public DataTable FindChildBySupervisorID(string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string strSQL = @"SELECT USERID FROM User_Profile WHERE SUPERVISOR = @USERID";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID", UserID }
                };

                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Points one user at a new supervisor. Only the SUPERVISOR column changes.
        /// </summary>
        public void UpdateSupervisorByUserID(string UserID, string Supervisor, DbConnect dbconn)
        {
            string strSQL = @"UPDATE User_Profile SET SUPERVISOR=@SUPERVISOR 
 WHERE USERID=@USERID ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID", UserID }, 
                { dbconn.ParamSyntax + "SUPERVISOR", Supervisor }
            };
                try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns every column for all users, joined to their memberships and to the group master
        /// row of each membership. A user with no membership, or a membership without a master row,
        /// is left out.
        /// </summary>
        public DataTable LoadBasicData(DbConnect dbConn)
        {
            DataTable dt = new DataTable();

            string strSQL = @"SELECT * FROM USER_PROFILE UP, GROUP_USER_PROFILE GUP, GROUP_PROFILE_MASTER GPM 
 WHERE UP.USERID = GUP.USERID 
 AND GUP.GROUP_ID = GPM.GROUP_ID ";


            try
            {
                dbConn.FillTable(strSQL, dbConn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim())) { throw new Exception(dbConn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;

        }

        /// <summary>
        /// Reads all columns of the group master row for one GROUP_ID.
        /// </summary>
        public DataTable LoadGROUP_PROFILE_MASTERByGROUP_ID(string GROUP_ID, DbConnect dbConn)
        {
            DataTable dt = new DataTable();


            string strSQL = @"SELECT * FROM GROUP_PROFILE_MASTER GPM 
 WHERE GPM.GROUP_ID=@GROUP_ID ";
            strSQL = strSQL.Replace("@", dbConn.ParamSyntax);


            param = new Dictionary<string, object>
            {
                { dbConn.ParamSyntax + "GROUP_ID", GROUP_ID }
            };

            try
            {

                dbConn.FillTable(strSQL, dbConn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim())) { throw new Exception(dbConn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;

        }


        /// <summary>
        /// Overload that returns users and their memberships for one profile, without the group
        /// master columns.
        /// </summary>
        public DataTable LoadBasicData(string profileId, DbConnect dbConn)
        {
            DataTable dt = new DataTable();


            string strSQL = @"SELECT * FROM USER_PROFILE UP,GROUP_USER_PROFILE GUP 
 WHERE UP.USERID = GUP.USERID 
 AND GUP.PROFILE_ID = @PROFILEID ";
            strSQL = strSQL.Replace("@", dbConn.ParamSyntax);

           
            param = new Dictionary<string, object> { { dbConn.ParamSyntax + "PROFILEID", profileId } };

            try
            {
                dbConn.FillTable(strSQL, dbConn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim())) { throw new Exception(dbConn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;

        }

        /// <summary>
        /// Overload that narrows the result to one group within the profile.
        /// </summary>
        public DataTable LoadBasicData(string profileId, string userGroupCode, DbConnect dbConn)
        {
            DataTable dt = new DataTable();

            string strSQL = @"SELECT * FROM USER_PROFILE UP,GROUP_USER_PROFILE GUP 
 WHERE UP.USERID = GUP.USERID 
 AND GUP.PROFILE_ID = @PROFILEID 
 AND GUP.GROUP_ID = @GROUPID";
            strSQL = strSQL.Replace("@", dbConn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbConn.ParamSyntax + "PROFILEID", profileId },
                { dbConn.ParamSyntax + "GROUPID", userGroupCode }
            };
            try
            {

                dbConn.FillTable(strSQL, dbConn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim())) { throw new Exception(dbConn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;

        }
        /// <summary>
        /// Overload that adds a substring match on user ID. With '%' + value + '%', "AD" finds
        /// "ADMIN" and "LOAD". An empty search string matches every user, and % or _ in the input
        /// act as LIKE wildcards.
        /// </summary>
        public DataTable LoadBasicData(string profileId, string userGroupCode, string searchUserId, DbConnect dbConn)
        {
            DataTable dt = new DataTable();

            string strSQL = @"SELECT * FROM USER_PROFILE UP,GROUP_USER_PROFILE GUP 
 WHERE UP.USERID = GUP.USERID 
 AND GUP.PROFILE_ID = @PROFILEID 
 AND GUP.GROUP_ID = @GROUPID 
 AND UP.USERID LIKE '%' + @USERID + '%'";
            strSQL = strSQL.Replace("@", dbConn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbConn.ParamSyntax + "PROFILEID", profileId },
                { dbConn.ParamSyntax + "GROUPID", userGroupCode },
                { dbConn.ParamSyntax + "USERID", searchUserId }
            };
            try
            {
                dbConn.FillTable(strSQL, dbConn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim())) { throw new Exception(dbConn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;

        }

        /// <summary>
        /// Finds colleagues in the same department: active members of the profile at or above the
        /// caller's hierarchy level, excluding the caller, whose employee record shares the
        /// department of employee EmpNo.
        /// </summary>
        public DataTable GetUserIdAndNameByDepartment(string ProfileCode, string UserID, string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string StrSQL = "SELECT DISTINCT UP.ID,UP.USERID,[USER_NAME],GUP.HIERARCHY,UP.SUPERVISOR,GUP.GROUP_ID, " +
                            "(SELECT [DESCRIPTION] FROM GROUP_PROFILE_MASTER WHERE GROUP_ID = GUP.GROUP_ID)GROUP_DESC,UP.ISLOCK " +
                            "FROM dbo.USER_PROFILE UP,dbo.GROUP_USER_PROFILE GUP,GROUP_PROFILE GP, USER_ACCESS_PROFILE UAP,EMPLOYEE E " +
                            "WHERE UP.USERID = GUP.USERID " +
                            "AND GP.GROUP_ID = GUP.GROUP_ID " +
                            "AND GP.PROFILE_ID = GUP.PROFILE_ID " +
                            "AND GP.PROFILE_ID = @PROFILE_ID AND GUP.IS_ACTIVE ='1' " +
                            "AND ISNULL(GUP.HIERARCHY,0) >= (SELECT ISNULL(HIERARCHY,0)  FROM GROUP_USER_PROFILE WHERE USERID = @USERID)" +
                            "AND UP.USERID <> @USERID\r\n" +
                            "AND UAP.USERID = UP.USERID AND E.EMP_NO = UAP.EMP_NO AND E.DEPARTMENT_CODE = (SELECT DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO = @EMP_NO)";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PROFILE_ID", ProfileCode },
                    { dbconn.ParamSyntax + "USERID", UserID },
                    { dbconn.ParamSyntax + "EMP_NO", EmpNo },
                };
                dbconn.FillTable(StrSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Applies the same department filter without the hierarchy test or self-exclusion, sorted
        /// by user name.
        /// </summary>
        public DataTable GetUserIdAndNameByDepartment(string ProfileCode, string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string StrSQL = "SELECT DISTINCT UP.ID,UP.USERID,[USER_NAME],SUPERVISOR,GUP.GROUP_ID,(SELECT [DESCRIPTION]\r\n" +
                                "FROM GROUP_PROFILE_MASTER WHERE GROUP_ID = GUP.GROUP_ID)GROUP_DESC,UP.ISLOCK \r\n" +
                                "FROM dbo.USER_PROFILE UP,dbo.GROUP_USER_PROFILE GUP,GROUP_PROFILE GP,USER_ACCESS_PROFILE UAP,EMPLOYEE E \r\n" +
                                "WHERE UP.USERID = GUP.USERID " +
                                " AND GP.GROUP_ID = GUP.GROUP_ID " +
                                " AND GP.PROFILE_ID = GUP.PROFILE_ID " +
                                " AND GP.PROFILE_ID = @PROFILE_ID AND GUP.IS_ACTIVE ='1' " +
                                " AND UAP.USERID = UP.USERID " +
                                " AND E.EMP_NO = UAP.EMP_NO " +
                                " AND E.DEPARTMENT_CODE = (SELECT DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO = @EMP_NO) " +
                                " ORDER BY UP.[USER_NAME] ";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PROFILE_ID", ProfileCode },
                    { dbconn.ParamSyntax + "EMP_NO", EmpNo },
                };
                dbconn.FillTable(StrSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns the EMP_NO linked to the user through USER_ACCESS_PROFILE, but only if the user
        /// has a membership in the given profile. The value is read through ExecuteScalar into the
        /// string dt, which starts empty.
        /// </summary>
        public string GetEmpNoByUserIDAndProfileID(string ProfileCode, string UserID, DbConnect dbconn)
        {
            string dt = string.Empty;
            string StrSQL = "SELECT EMP_NO FROM USER_ACCESS_PROFILE UAP,GROUP_USER_PROFILE GUP \r\n" +
                            "WHERE UAP.USERID = GUP.USERID \r\n" +
                            "AND GUP.PROFILE_ID = @PROFILE_ID \r\n" +
                            "AND UAP.USERID = @USERID ";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PROFILE_ID", ProfileCode },
                    { dbconn.ParamSyntax + "USERID", UserID }
                };
                dbconn.ExecuteScalar(StrSQL, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Sets ISLOCK for the user linked to EmpNo. The subquery must return at most one USERID,
        /// otherwise SQL Server raises an error; an unknown EmpNo matches no rows and changes
        /// nothing.
        /// </summary>
        public void UpdateIsLockedByEmpNo(string IsLocked, string EmpNo, DbConnect dbconn)
        {
            string strSQL = @"UPDATE
User_Profile
SET
ISLOCK= @IsLocked 
 WHERE USERID = ( 
 SELECT USERID FROM USER_ACCESS_PROFILE  
 WHERE EMP_NO = @EmpNO) ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "IsLocked", IsLocked }, 
                { dbconn.ParamSyntax + "EmpNO", EmpNo }
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns active modules with every MODULE column plus an empty FLOW column for the caller
        /// to fill.
        /// </summary>
        public DataTable GetModuleTimesSolution(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = @"SELECT *,''FLOW FROM MODULE WHERE ISACTIVE = '1'";
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Writes AD_ID only when USER_PROFILE has that column, which is checked through
        /// INFORMATION_SCHEMA.COLUMNS; where the column is absent, the batch does nothing. The
        /// UPDATE is inside sp_executesql, so it is compiled only when it runs, and the batch still
        /// compiles without AD_ID.
        /// </summary>
        public void UpdateAdID(string ADID, string UserID, DbConnect dbconn)
        {
            // Inside the quoted text, @AdID and @UserID are sp_executesql's own parameters,
            // declared as NVARCHAR(MAX). They are bound from the outer parameters by "@AdID =
            // @AdID" and "@UserID = @UserID".
            string strSQL = @"IF EXISTS 
 ( 
     SELECT * 
     FROM INFORMATION_SCHEMA.COLUMNS 
     WHERE table_name = 'USER_PROFILE' 
     AND column_name = 'AD_ID' 
 ) 
 BEGIN 
 EXEC sp_executesql N'UPDATE USER_PROFILE SET AD_ID=@AdID WHERE USERID = @UserID', N'@AdID NVARCHAR(MAX), @UserID NVARCHAR(MAX)', @AdID = @AdID, @UserID = @UserID 
 END ";
            // Null inputs are replaced with empty strings, so both parameters always carry a
            // value.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "AdID", ADID ?? string.Empty },
                { dbconn.ParamSyntax + "UserID", UserID ?? string.Empty }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Finds other users who already hold AdID: rows with the same AD_ID and a different
        /// USERID. An empty table means the ID is free for UserID. For example, if user u2 holds
        /// "x", checking ("x", "u1") returns u2's row, while checking ("x", "u2") returns nothing.
        /// </summary>
        public DataTable CheckAdIDByUserID(string AdID, string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string StrSQL = "SELECT AD_ID,USERID FROM USER_PROFILE WHERE AD_ID = @AdID AND USERID !=@UserID";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "AdID", AdID },
                    { dbconn.ParamSyntax + "UserID", UserID }
                };
                dbconn.FillTable(StrSQL, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;

        }

        /// <summary>
        /// Returns all columns of one user's User_Profile row.
        /// </summary>
        public DataTable LoadUserProfile(string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string StrSQL = "SELECT * FROM User_Profile WHERE USERID=@UserID";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "UserID", UserID }
                };
                dbconn.FillTable(StrSQL, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns all USER_ACCESS_PROFILE rows for one user.
        /// </summary>
        public DataTable LoadUserAccessProfile(string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string StrSQL = "SELECT * FROM USER_ACCESS_PROFILE WHERE USERID=@UserID";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "UserID", UserID }
                };
                dbconn.FillTable(StrSQL, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns the user's membership rows in one profile.
        /// </summary>
        public DataTable LoadGroupUserProfile(string UserID, string ProfileID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string StrSQL = "SELECT * FROM GROUP_User_Profile WHERE USERID=@UserID AND PROFILE_ID=@ProfileID";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "UserID", UserID },
                    { dbconn.ParamSyntax + "ProfileID", ProfileID }
                };
                dbconn.FillTable(StrSQL, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns the GROUP_PROFILE row for one group, passed as RoleID, within one profile.
        /// </summary>
        public DataTable LoadGroupProfile(string RoleID, string ProfileID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string StrSQL = "SELECT * FROM GROUP_PROFILE WHERE GROUP_ID=@Role AND PROFILE_ID=@ProfileID";
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "Role", RoleID },
                    { dbconn.ParamSyntax + "ProfileID", ProfileID }
                };
                dbconn.FillTable(StrSQL, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Full insert that also writes PW_LAST_CHANGE and ACCESS_DATE, plus AD_ID unless obj.AdId
        /// is "-1". The column list and the VALUES list use the same condition, so they always have
        /// the same length.
        /// </summary>
        public void InsertAll(UserProfile obj, DbConnect dbconn)
        {
            string strSQL = @"INSERT INTO User_Profile
 ([USERID], 
 [USER_NAME], 
 [USER_PW], 
 [PW_EXPIRY_DATE], 
 [PW_EFF_DATE], 
 [PW_RENEW_COUNT], 
 [ISLOCK], 
 [PW_ERR_COUNT], 
 [SUPERVISOR],
 [USER_CREATE_DATE],[CANCEL_DATE],PW_LAST_CHANGE,ACCESS_DATE" + (obj.AdId != "-1" ? ",AD_ID" : "") + @")
 VALUES (@USERID, 
 @USER_NAME, 
 @USER_PW, 
 @PW_EXPIRY_DATE, 
 @PW_EFF_DATE, 
 @PW_RENEW_COUNT, 
 @ISLOCK, 
 @PW_ERR_COUNT, 
 @SUPERVISOR,
 @USER_CREATE_DATE,@CANCEL_DATE,@PW_LAST_CHANGE,@ACCESS_DATE" + (obj.AdId != "-1" ? ",@AD_ID" : "") + ")";

            // The prefix swap runs after the conditional parts are joined, so the optional
            // "@AD_ID" is rewritten along with the rest.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID", obj.USERID }, 
                { dbconn.ParamSyntax + "USER_PW", obj.USER_PW }, 
                { dbconn.ParamSyntax + "USER_NAME", obj.USER_NAME }, 
                { dbconn.ParamSyntax + "PW_RENEW_COUNT", obj.PW_RENEW_COUNT }, 
                { dbconn.ParamSyntax + "ISLOCK", obj.ISLOCK }, 
                { dbconn.ParamSyntax + "PW_ERR_COUNT", obj.PW_ERR_COUNT }, 
                { dbconn.ParamSyntax + "USER_CREATE_DATE", obj.USER_CREATE_DATE }, 
                { dbconn.ParamSyntax + "SUPERVISOR", obj.SUPERVISOR }, 
                { dbconn.ParamSyntax + "AD_ID", obj.AdId }
            };
            if (obj.CANCEL_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "CANCEL_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CANCEL_DATE", obj.CANCEL_DATE);
            }
            if (obj.PW_EXPIRY_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PW_EXPIRY_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PW_EXPIRY_DATE", obj.PW_EXPIRY_DATE);
            }
            if (obj.PW_EFF_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PW_EFF_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PW_EFF_DATE", obj.PW_EFF_DATE);
            }
            // ACCESS_DATE follows the same default-date-to-NULL rule as the three dates above.
            if (obj.ACCESS_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "ACCESS_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "ACCESS_DATE", obj.ACCESS_DATE);

            }
            // PW_LAST_CHANGE gets the same rule, which makes five nullable dates in this insert.
            if (obj.PW_LAST_CHANGE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "PW_LAST_CHANGE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PW_LAST_CHANGE", obj.PW_LAST_CHANGE);

            }

            try
            {
                // The statement, with the optional AD_ID, runs on the caller's transaction, and
                // any ErrMsg becomes an Exception as in every other write.
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        #endregion
    }
}
