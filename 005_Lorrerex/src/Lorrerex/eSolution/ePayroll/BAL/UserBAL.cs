/*
 * Business layer for user accounts, roles, menu rights and their audit trail; it sits between
 * callers and the DAL classes, which run the database work. Nearly every method uses the shared
 * dbconn field the same way. If dbconn is null, the method opens a connection (and, for writes, a
 * transaction), sets NewOpen, and closes and clears dbconn in finally. If dbconn is already set,
 * the method reuses it and leaves commit and close to whoever opened it. This is how InsertUsers,
 * UpdateUsers, Delete and the role and menu savers pull the Audit methods into their own
 * transaction. Read methods return DataSets whose table order is fixed by the order of Tables.Add,
 * and supervisor transfers push levels and inherited queries down through UpdateAccessQuery and
 * InsertChild.
 */
using EpayrollServiceLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// All methods share the inherited dbconn field: each sets it when it opens a connection and
    /// nulls it when it closes. Concurrent calls on one instance would therefore share and clear
    /// the same connection, and a method called while another holds dbconn open runs on that
    /// caller's connection and transaction.
    /// </summary>
    public class UserBAL : BaseBAL, IUserBAL
    {
        public UserBAL() : base() { }
        /// <summary>
        /// Hands a caller's connection to the base constructor; when that leaves dbconn set, the
        /// methods below reuse it and skip their own open, commit and close.
        /// </summary>
        public UserBAL(DbConnect dbconnect) : base(dbconnect) {}
        /// <summary>
        /// Checks the entered password against the stored one and maintains the error and lock
        /// counters. Returns 0 on a match, 2 when this failure locks the account, and 1 otherwise,
        /// including an empty entry or no user row. The token is passed by ref because the entered
        /// password is replaced in place by its hash, and the stored password is appended to the
        /// Password list.
        /// </summary>
        public int Login(ref AccessToken accesstoken)
        {
            // The token is built before the try, so a failure here propagates without reaching the
            // finally block.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            UserDAL DAL = new UserDAL();

            DataTable dt_UserPW;
            // Default result; it stays 1 unless a match sets 0 or a lock sets 2.
            int status = 1;
            int i = 0;
            // NewOpen records whether this call opened dbconn, so that only the opener closes it
            // in finally.
            bool NewOpen = false;
            try
            {
                // An empty entry skips all database work and returns 1 without touching the error
                // count.
                if (!string.IsNullOrEmpty(accesstoken.User.Password[0].Value))
                {
                    // Opens a connection only when no caller has supplied one; a supplied
                    // connection is used as is.
                    if (dbconn == null)
                    {
                        NewOpen = true;
                        dbconn = new DbConnect();
                        dbconn.OpenConnection(dbToken);
                    }

                    // Password[0] now holds the hash rather than the typed text, and because the
                    // token is ref the caller also sees the hash after return.
                    accesstoken.User.Password[0].Value = MiscBAL.getMd5Hash(accesstoken.User.Password[0].Value);
                    // Loads the stored password and both counters for the token's user; zero rows
                    // leave status at 1 and change nothing.
                    dt_UserPW = DAL.LoadPWandRenewandErr(accesstoken.User, dbconn);
                    if (dt_UserPW.Rows.Count > 0)
                    {
                        Password p = new Password();
                        p.Value = dt_UserPW.Rows[0]["USER_PW"].ToString().Trim();
                        // Appending makes the stored value Password[1] when the list held only the
                        // entered password, which the comparison below depends on.
                        accesstoken.User.Password.Add(p);
                        // A null or non-numeric counter in the row fails TryParse and becomes 0
                        // instead of throwing.
                        if (int.TryParse(dt_UserPW.Rows[0]["PW_RENEW_COUNT"].ToString(), out i))
                        {
                            accesstoken.User.PasswordRenewCount = i;
                        }
                        else
                        {
                            accesstoken.User.PasswordRenewCount = 0;
                        }
                        if (int.TryParse(dt_UserPW.Rows[0]["PW_ERR_COUNT"].ToString(), out i))
                        {
                            accesstoken.User.PasswordErrorCount = i;
                        }
                        else
                        {
                            accesstoken.User.PasswordErrorCount = 0;
                        }
                        // Plain string inequality between the hash in Password[0] and the stored
                        // value at Password[1]; only the stored value was trimmed.
                        if (accesstoken.User.Password[1].Value != accesstoken.User.Password[0].Value)
                        {
                            // The failed attempt is counted and saved first, so it is recorded
                            // even when the lock step does not run.
                            accesstoken.User.PasswordErrorCount++;
                            DAL.UpdatePWErrbyUserID(accesstoken.User, dbconn);
                            if (accesstoken.User.Profile.PasswordSetting.LoginErrorCount.ToString() != string.Empty)
                            {
                                // Locks only on exact equality. With a limit of 3 and 2 stored
                                // errors, this failure makes 3, so the counter is reset to 0,
                                // IsLock becomes "T", the same DAL call saves both, and 2 is
                                // returned.
                                if (accesstoken.User.Profile.PasswordSetting.LoginErrorCount == accesstoken.User.PasswordErrorCount)
                                {
                                    accesstoken.User.PasswordErrorCount = 0;
                                    accesstoken.User.IsLock = "T";
                                    DAL.UpdatePWErrbyUserID(accesstoken.User, dbconn);
                                    status = 2;
                                }
                            }
                        }
                        else
                        {
                            // Match: the stored error count is left as loaded; this method does
                            // not reset it.
                            status = 0;
                        }
                    }//end if dt_UserPW.Rows.Count > 0
                }//end not empty password
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Only the call that opened dbconn closes it and sets it back to null, so a
                // connection supplied by a caller stays open for the caller.
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return status;
        }

        /// <summary>
        /// Saves the password held in Password[0] with its change date and, for a user whose
        /// AccessDate is the default value, a new expiry. It records the password through
        /// PasswordDAL when the profile's IsComplex is "T" and writes a masked audit row. No
        /// transaction is begun here, so InsertAudit finds dbconn set and writes on the same
        /// connection without committing anything itself.
        /// </summary>
        public void UpdatePassword(AccessToken accesstoken, Profile profile)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PasswordDAL passwordDAL = new PasswordDAL();
            UserDAL DAL = new UserDAL();
            bool NewOpen = false;
            try
            {
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                // Stamped before either branch, so both update paths carry the current time as the
                // last change.
                accesstoken.User.Password[0].LastChange = System.DateTime.Now;
                // A non-default AccessDate takes the update that writes the access date; the
                // default DateTime takes the branch that also sets expiry.
                if (accesstoken.User.AccessDate != new DateTime())
                {
                    DAL.UpdatePasswordandAccessDateandErrorCount(accesstoken.User.Password[0], dbconn);
                }
                else
                {
                    // Expiry is PasswordRenewCount months from now. A count of 3 gives three
                    // calendar months after this call; a count of 0 gives the current time.
                    accesstoken.User.Password[0].Expiry = System.DateTime.Now.AddMonths(accesstoken.User.PasswordRenewCount);
                    DAL.UpdatePasswordandLastChangeDateExpiryDateandErrorCount(accesstoken.User.Password[0], dbconn);
                }
                // Only the exact string "T" stores the password through PasswordDAL.Insert; any
                // other value skips it.
                if (accesstoken.User.Profile.PasswordSetting.IsComplex == "T")
                {
                    // Runs on the same connection as the update above.
                    passwordDAL.Insert(accesstoken.User.Password[0], dbconn);
                }
                //Audit
                InsertAudit(accesstoken, profile);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }
        /// <summary>
        /// Returns one table from UserDAL.LoadDistinctUsers, using the shared connection when it is
        /// set and a connection of its own otherwise.
        /// </summary>
        public DataSet LoadDistinctUsers(AccessToken AccessObj)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            bool NewOpen = false;
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                ds.Tables.Add(DAL.LoadDistinctUsers(dbconn));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Returns one table of user IDs and names for the given profile from the DAL query of the
        /// same name; a failure propagates after the connection this call opened is closed.
        /// </summary>
        public DataSet LoadIDandNamebyProfileandGroupnotNON(Profile profile, AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            bool NewOpen = false;
            UserDAL DAL = new UserDAL();
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                ds.Tables.Add(DAL.LoadIDandNamebyProfileandGroupnotNON(profile, dbconn));

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                DAL = null;
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Verifies the current password in Password[0] before a change to the proposed value in
        /// Password[1]. Returns 1 for a wrong current password, 2 when that failure locks the
        /// account, 3 when the proposed value equals the encrypted current one, and 0 on success.
        /// An empty current password or a missing user row returns 1.
        /// </summary>
        public int ChangePassword(ref AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            UserDAL DAL = new UserDAL();

            DataTable dt_UserPW;
            int status = 1;
            int i = 0;
            bool NewOpen = false;
            string dtpassword = "";
            try
            {
                if (!string.IsNullOrEmpty(accesstoken.User.Password[0].Value))
                {
                    if (dbconn == null)
                    {
                        NewOpen = true;
                        dbconn = new DbConnect();
                        dbconn.OpenConnection(dbToken);
                    }

                    // Unlike Login, the current password is passed through MiscBAL.EncryptEpayroll
                    // with true rather than getMd5Hash, and the result replaces Password[0].
                    accesstoken.User.Password[0].Value = MiscBAL.EncryptEpayroll(accesstoken.User.Password[0].Value, true);
                    dt_UserPW = DAL.LoadPWandRenewandErr(accesstoken.User, dbconn);
                    if (dt_UserPW.Rows.Count > 0)
                    {
                        // The stored password is kept in a local instead of being appended, so
                        // Password[1] stays the proposed new password.
                        dtpassword = dt_UserPW.Rows[0]["USER_PW"].ToString().Trim();
                        if (int.TryParse(dt_UserPW.Rows[0]["PW_RENEW_COUNT"].ToString(), out i))
                        {
                            accesstoken.User.PasswordRenewCount = i;
                        }
                        else
                        {
                            accesstoken.User.PasswordRenewCount = 0;
                        }
                        if (int.TryParse(dt_UserPW.Rows[0]["PW_ERR_COUNT"].ToString(), out i))
                        {
                            accesstoken.User.PasswordErrorCount = i;
                        }
                        else
                        {
                            accesstoken.User.PasswordErrorCount = 0;
                        }
                        // A wrong current password is counted and saved before any lock check.
                        if (accesstoken.User.Password[0].Value != dtpassword)
                        {
                            status = 1;
                            accesstoken.User.PasswordErrorCount += 1;
                            DAL.UpdatePWErrbyUserID(accesstoken.User, dbconn);
                            // A limit of 0 or less turns locking off here. With a limit of 5 and 4
                            // stored errors, this failure reaches 5, resets the counter, locks the
                            // user and returns 2.
                            if (accesstoken.User.Profile.PasswordSetting.LoginErrorCount > 0)
                            {
                                if (accesstoken.User.Profile.PasswordSetting.LoginErrorCount == accesstoken.User.PasswordErrorCount)
                                {
                                    accesstoken.User.PasswordErrorCount = 0;
                                    accesstoken.User.IsLock = "T";
                                    DAL.UpdatePWErrbyUserID(accesstoken.User, dbconn);
                                    status = 2;
                                }
                            }
                        }
                        else if (accesstoken.User.Password[1].Value == accesstoken.User.Password[0].Value)
                        {
                            status = 3;
                        }
                        else
                        {
                            status = 0;
                            // On success the proposed value moves into Password[0], the slot that
                            // UpdatePassword saves.
                            accesstoken.User.Password[0].Value = accesstoken.User.Password[1].Value;
                        }
                    }//end if dt_UserPW.Rows.Count > 0
                }//end not empty password
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return status;
        }


        /// <summary>
        /// Writes one audit row for a password change with both values masked. When dbconn is
        /// already set, it only copies the token's IsEncrypt onto it and writes within whatever the
        /// caller has open. Otherwise it opens a connection, begins a transaction, commits, and
        /// closes.
        /// </summary>
        public void InsertAudit(AccessToken accesstoken, Profile profile)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool NewOpen = false;
            try
            {
                // The token's IsEncrypt is applied in both cases before the write, so a reused
                // connection takes this token's setting as well.
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbToken);
                    // A transaction is begun only on a connection this call opened, so the commit
                    // and rollback below stay paired with it.
                    dbconn.TransBegin();
                }
                AuditDAL DAL = new AuditDAL();
                Audit info = new Audit();
                // Both values are masked, so the audit records that a change happened but never
                // either password.
                info.NewValue = "*****";
                info.OldValue = "*****";
                info.Operation = "CHANGE PASSWORD";
                info.TranStamp = System.DateTime.Now;
                // The user ID comes from the token's User object; the audit methods that take
                // AccessTokenDB assign accesstoken.User directly instead.
                info.User.UserID = accesstoken.User.UserID;
                info.Otherdesciption = "";
                // Period and Cycle come from the profile's ToString output, whereas the other
                // audit methods read them from a Period object.
                info.Period.Value = profile.Period.ToString();
                info.Cycle.Code = profile.Cycle.ToString();
                info.Description = "CHANGE PASSWORD";
                info.TableName = "User_Profile";
                info.FieldName = "USER_PW";
                DAL.Insert(info, dbconn);

                // Commits only a transaction this call began; a caller's transaction is left for
                // the caller to commit.
                if (NewOpen)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception exc)
            {
                // Rolls back only its own transaction before rethrowing, so a caller's rollback
                // decides what happens to the caller's transaction.
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Returns the basic user table from LoadBasicData with no filter; the two overloads below
        /// pass a profile and group, and then also a searched user ID, to the matching DAL
        /// overloads.
        /// </summary>
        public DataSet LoadUsers(AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            GroupProfileDAL groupDAL = new GroupProfileDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                ds.Tables.Add(DAL.LoadBasicData(dbconn));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Same pattern as the parameterless overload, filtered by profile code and user group.
        /// </summary>
        public DataSet LoadUsers(string profileCode, string userGroup, AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            GroupProfileDAL groupDAL = new GroupProfileDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                ds.Tables.Add(DAL.LoadBasicData(profileCode, userGroup, dbconn));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Adds a user-ID search term to the profile and group filter.
        /// </summary>
        public DataSet LoadUsers(string profileCode, string userGroup, string searchUserId, AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            bool NewOpen = false;
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                ds.Tables.Add(DAL.LoadBasicData(profileCode, userGroup, searchUserId, dbconn));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns one table with every user from GetUserAll.
        /// </summary>
        public DataSet LoadUserIdAndName(AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                ds.Tables.Add(DAL.GetUserAll(dbconn));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns five tables whose indexes are fixed by the order of Tables.Add: 0 users with
        /// password expiry for the profile, 1 the profile's groups, 2 modules, 3 the role master,
        /// and 4 the users under the token's user as supervisor.
        /// </summary>
        public DataSet LoadMasterUser(string ProfileCode, AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            GroupProfileDAL groupDAL = new GroupProfileDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                ds.Tables.Add(DAL.GetUserIdNameAndPwdExpiryDate(ProfileCode, dbconn));
                ds.Tables.Add(groupDAL.LoadGroupByProfileID(ProfileCode, dbconn));
                ds.Tables.Add(DAL.GetModule(dbconn));
                ds.Tables.Add(groupDAL.LoadRoleMaster(ProfileCode, dbconn));
                ds.Tables.Add(DAL.GetUserIdNameAndPwdExpiryDateBySupervisor(ProfileCode, accessToken.User, dbconn));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Validates the employee number, sets the hierarchy level under the supervisor, audits,
        /// updates the user and group rows, and optionally replaces the password, all in one
        /// transaction when this call opened the connection. Returns an ERROR_OBJ whose ERROR_MSG1
        /// is "empnotfound" when the employee is missing; an ERROR_OBJ with no message means the
        /// update ran.
        /// </summary>
        public ERROR_OBJ UpdateMasterUser(UserSetupBO obj, bool isSync, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            UserDAL DAL = new UserDAL();
            GroupUserProfileDAL gupDAL = new GroupUserProfileDAL();
            RoleDAL roleDAL = new RoleDAL();
            ERROR_OBJ error = new ERROR_OBJ();
            bool NewOpen = false;
            bool isError = false;

            try
            {
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                    // A transaction is begun only when this call opened the connection; a caller's
                    // connection keeps whatever transaction it already has.
                    dbconn.TransBegin();
                }

                // An empty EMP_NO skips the employee check entirely.
                if (obj.Uap.EMP_NO != string.Empty)
                {
                    EmployeeDAL empDAL = new EmployeeDAL();
                    if (empDAL.HasEmpNo(obj.Uap.EMP_NO, dbconn) == 0)
                    {
                        dbconn.CloseConnection();
                        error.ERROR_MSG1 = "empnotfound";
                        isError = true;
                        // This return still runs finally, so a connection opened here is cleared;
                        // nothing has been written yet.
                        return error;
                    }
                }

                if (isError)
                {
                    return error;
                }

                // The new level is one below the supervisor. A supervisor stored at HIERARCHY 2
                // gives 3; no supervisor, no row, or an empty HIERARCHY gives 1.
                int hierarchy = 0;
                if (obj.IsMultiLevelAccess)
                {
                    if (obj.Up.SUPERVISOR != string.Empty)
                    {
                        DataTable dt2 = gupDAL.GetHierarchy(obj.Up.SUPERVISOR, dbconn);
                        if (dt2 != null && dt2.Rows.Count > 0)
                        {
                            // An empty HIERARCHY maps to 0 before Convert.ToInt16 sees it, so a
                            // blank column does not throw.
                            hierarchy = (dt2.Rows[0]["HIERARCHY"].ToString() == string.Empty ? 0 : Convert.ToInt16(dt2.Rows[0]["HIERARCHY"]));
                        }
                    }
                    // The level is set only in multi-level mode; otherwise obj.Gup keeps the level
                    // the caller put there.
                    obj.Gup.Hierarchy = hierarchy + 1;
                }
                // The audit runs before the updates because AuditUpdateUser reads the stored row
                // on this same connection as the old values. Moved after DAL.Update, it would read
                // the new values and every field would compare equal.
                AuditUpdateUser(obj, obj.Uap.PROFILE_ID, obj.Uap.USERID, accesstoken);
                // The user row and then the group row are written in the same transaction, so a
                // failure in either rolls both back when this call opened it.
                DAL.Update(obj.Up, dbconn);
                gupDAL.Update(obj.Gup, dbconn);
                // An empty USER_PW leaves the password untouched; isSync selects UpdatePassword,
                // otherwise UpdateResetPassword is used.
                if (obj.Up.USER_PW != string.Empty)
                {
                    if (isSync)
                        DAL.UpdatePassword(obj.Up, dbconn);
                    else
                        DAL.UpdateResetPassword(obj.Up, dbconn);
                }
                // Commit happens only when this call began the transaction; otherwise the caller
                // commits everything together.
                if (NewOpen)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return error;
        }
        /// <summary>
        /// Creates a user with group and access rows, copies query reports from a copied user or
        /// from the supervisor, sets roles for one Customize_Company value, and audits, all in one
        /// transaction when this call opened the connection. Every check runs before anything is
        /// returned, and each failing check overwrites ERROR_MSG1, so the last failure wins: a
        /// missing employee plus an AUDITMAIN hit gives "resigned_user_found". No message means the
        /// user was created.
        /// </summary>
        public ERROR_OBJ InsertMasterUser(UserSetupBO obj, bool isSync, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            UserDAL DAL = new UserDAL();
            GroupUserProfileDAL gupDAL = new GroupUserProfileDAL();
            UserAccessDAL uaDAL = new UserAccessDAL();
            EmployeeDAL empDAL = new EmployeeDAL();
            RoleDAL roleDAL = new RoleDAL();
            ERROR_OBJ error = new ERROR_OBJ();
            bool NewOpen = false;
            bool isError = false;

            try
            {
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }
                // An empty EMP_NO skips both employee checks below.
                if (obj.Uap.EMP_NO != string.Empty)
                {
                    if (empDAL.HasEmpNo(obj.Uap.EMP_NO, dbconn) == 0)
                    {
                        error.ERROR_MSG1 = "empnotfound";
                        isError = true;
                    }
                    // For the Customize_Company value tested here, or when SkipEmpNoChecking is
                    // "T", any row that LoadDataByEmpNo returns for this employee and user ID
                    // counts as taken, and ERROR_MSG2 gets its USERID.
                    if (accesstoken.Customize_Company == "LORREVEX" || obj.Up.SkipEmpNoChecking == "T")
                    {
                        DataTable dtemp = uaDAL.LoadDataByEmpNo(obj.Uap.EMP_NO, obj.Uap.USERID, dbconn);
                        if (dtemp != null && dtemp.Rows.Count > 0)
                        {
                            dtemp.Dispose();
                            error.ERROR_MSG1 = "userfound";
                            error.ERROR_MSG2 = dtemp.Rows[0]["USERID"].ToString().Trim();
                            isError = true;
                        }
                    }
                }

                // Any AUDITMAIN row keyed by this USERID blocks the new ID with the code
                // "resigned_user_found".
                AuditDAL adal = new AuditDAL();
                Audit a = new Audit();
                a.Key_Column = "USERID";
                a.Key_Value = obj.Up.USERID;
                a.TableName = "AUDITMAIN";
                DataTable dtr = adal.LoadOldValueByKey(a, dbconn);
                if (dtr != null && dtr.Rows.Count > 0)
                {
                    error.ERROR_MSG1 = "resigned_user_found";
                    isError = true;
                }

                // Outside the two cases above, a USERID that also exists as an employee number is
                // refused.
                if (accesstoken.Customize_Company != "LORREVEX" && obj.Up.SkipEmpNoChecking != "T")
                {
                    if (empDAL.HasEmpNo(obj.Up.USERID, dbconn) > 0)
                    {
                        error.ERROR_MSG1 = "emp_no_cannot_userid";
                        isError = true;
                    }
                }

                // Returns before any insert; finally still closes a connection this call opened,
                // and no transaction is committed.
                if (isError)
                {
                    dtr.Dispose();
                    dbconn.CloseConnection();
                    return error;
                }

                int hierarchy = 0;
                if (obj.IsMultiLevelAccess)
                {
                    if (obj.Up.SUPERVISOR != string.Empty)
                    {
                        DataTable dt = gupDAL.GetHierarchy(obj.Up.SUPERVISOR, dbconn);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Same level rule as UpdateMasterUser: the supervisor's HIERARCHY plus
                            // one, or 1 when none is found.
                            hierarchy = (dt.Rows[0]["HIERARCHY"].ToString() == string.Empty ? 0 : Convert.ToInt16(dt.Rows[0]["HIERARCHY"]));
                        }
                    }
                    obj.Gup.Hierarchy = hierarchy + 1;
                }

                // With isSync the password is written again through UpdatePassword right after the
                // insert.
                DAL.Insert(obj.Up, dbconn);
                if (isSync)
                    DAL.UpdatePassword(obj.Up, dbconn);
                gupDAL.Insert(obj.Gup, dbconn);
                //get report detail from super        
                if (obj.IsMultiLevelAccess)
                {
                    // In multi-level mode, the new user takes the supervisor's report IDs and
                    // query settings, but only when the supervisor's ACCESS_QUERY is exactly "Y";
                    // otherwise the values already in Uap stay.
                    GroupProfileDAL dal = new GroupProfileDAL();
                    DataTable dt = dal.GetUserData(obj.Up.SUPERVISOR, dbconn);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (dt.Rows[0]["ACCESS_QUERY"].ToString() == "Y")
                        {
                            // Convert.ToInt32 and Convert.ToChar here need non-null values in the
                            // supervisor's row or they throw, rolling back this call's
                            // transaction.
                            obj.Uap.REPORTID = Convert.ToInt32(dt.Rows[0]["REPORTID"]);
                            obj.Uap.REPORT_WAGEID = Convert.ToInt32(dt.Rows[0]["REPORT_WAGEID"]);
                            // ACCESS_QUERY was already found to be "Y" at this point, so the
                            // trimmed comparison always yields 'Y'.
                            obj.Uap.ACCESS_QUERY = dt.Rows[0]["ACCESS_QUERY"].ToString().Trim() == "Y" ? 'Y' : 'N';
                            obj.Uap.WAGE_QUERY = Convert.ToChar(dt.Rows[0]["WAGE_QUERY"]);
                            obj.Uap.ACCESS_QUERY_TEXT = dt.Rows[0]["ACCESS_QUERY_TEXT"].ToString().Trim();
                            obj.Uap.WAGE_QUERY_TEXT = dt.Rows[0]["WAGE_QUERY_TEXT"].ToString().Trim();
                        }
                    }
                }
                //Copy Query
                if (obj.IsCopyUser || obj.IsMultiLevelAccess)
                {
                    // Each source report is duplicated under the new user, "U" for the access
                    // query and "W" for the wage query, and the new IDs replace the source IDs. A
                    // source ID of 0 or less is not copied and ends as 0: REPORTID 12 with
                    // REPORT_WAGEID 0 stores the new copy's ID and 0.
                    ReportMainDAL reportDAL = new ReportMainDAL();
                    ReportDetailDAL rptDetailDAL = new ReportDetailDAL();
                    int id = 0;
                    int wageid = 0;
                    if (obj.Uap.REPORTID > 0)
                    {
                        // The multi-level flag is passed to the report copy, and the detail copy
                        // receives both the new user and the supervisor.
                        id = reportDAL.CopyAndInsertAndReturnReportID(obj.Uap.REPORTID, obj.Up.USERID, "U", obj.IsMultiLevelAccess, dbconn);
                        rptDetailDAL.CopyAndInsert(obj.Uap.REPORTID, id, obj.Up.USERID, obj.Up.SUPERVISOR, dbconn);
                    }
                    if (obj.Uap.REPORT_WAGEID > 0)
                    {
                        wageid = reportDAL.CopyAndInsertAndReturnReportID(obj.Uap.REPORT_WAGEID, obj.Up.USERID, "W", obj.IsMultiLevelAccess, dbconn);
                        rptDetailDAL.CopyAndInsert(obj.Uap.REPORT_WAGEID, wageid, obj.Up.USERID, obj.Up.SUPERVISOR, dbconn);
                    }
                    obj.Uap.REPORTID = id;
                    obj.Uap.REPORT_WAGEID = wageid;
                }

                // Inserted after the copy step so that the access row carries the new report IDs
                // rather than the source ones.
                uaDAL.Insert(obj.Uap, dbconn);

                if (obj.IsCopyUser)
                {
                    // For a copied user, the query and wage IDs just set on Uap are written again
                    // through UpdateQueryAccessIDAndWageAccessID.
                    uaDAL.UpdateQueryAccessIDAndWageAccessID(obj.Uap, dbconn);
                }

                // For this Customize_Company value, roles stored under the first entry's EMP_NO
                // are cleared and every entry with a non-empty ROLE is inserted. LsRole must hold
                // at least one entry, because index 0 is read before the count check.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    roleDAL.Delete(obj.LsRole[0].EMP_NO, dbconn);
                    if (obj.LsRole.Count > 0)
                    {
                        for (int l = 0; l < obj.LsRole.Count; l++)
                        {
                            if (obj.LsRole[l].ROLE != string.Empty)
                                roleDAL.Insert(obj.LsRole[l], dbconn);
                        }
                    }
                }

                // A copied user gets an audit with the source ID as OldValue; a new user gets a
                // plain insert audit.
                if (obj.IsCopyUser)
                {
                    AuditCopyUser(obj, obj.Up.OLD_USERID, accesstoken);
                }
                else
                {
                    AuditInsertUser(obj, accesstoken);
                }

                if (NewOpen)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return error;
        }

        /// <summary>
        /// Builds user-setup data as six tables with indexes fixed by Add order: 0 users in scope,
        /// 1 groups, 2 modules (empty for the times-solution flag), 3 the role master, 4 users
        /// visible under the caller, and 5 the parent-ID lookup, which is an empty table when
        /// ParentID was supplied. HELPDESK and, for one Customize_Company value, STOREMGR select
        /// different user lists.
        /// </summary>
        public DataSet LoadUser(string ProfileCode, string ParentID, string GroupID, AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            GroupProfileDAL groupDAL = new GroupProfileDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                DataTable dt = new DataTable();

                // A blank ParentID is filled from the caller's own parent ID, when a row exists,
                // before the subordinate query below uses it.
                if (ParentID.Trim() == string.Empty)
                {
                    dt = DAL.GetParentID(ProfileCode, accessToken.User, dbconn);
                    if (dt != null && dt.Rows.Count > 0)
                        ParentID = dt.Rows[0]["PARENT_ID"].ToString().Trim();
                }

                // For this Customize_Company value, store managers see only users in their
                // employee's department. Without an employee number, table 0 becomes an empty
                // placeholder so the later indexes do not shift.
                if (accessToken.Customize_Company == "LORREVEX" && GroupID == "STOREMGR")
                {
                    string empno = DAL.GetEmpNoByUserIDAndProfileID(ProfileCode, accessToken.User, dbconn);

                    if (empno == string.Empty)
                        ds.Tables.Add(new DataTable());
                    else
                    {
                        DataTable dtemp = DAL.GetUserIdAndNameByDepartment(ProfileCode, empno, dbconn);
                        if (dtemp != null && dtemp.Rows.Count > 0)
                            ds.Tables.Add(dtemp);
                        else
                            ds.Tables.Add(new DataTable());
                    }
                }
                else
                {
                    // All other groups get every user of the profile as table 0.
                    ds.Tables.Add(DAL.GetUserIdAndName(ProfileCode, dbconn));
                }

                ds.Tables.Add(groupDAL.LoadGroupByProfileID(ProfileCode, dbconn));
                // Table 2 comes from the company-specific module query, is an empty placeholder
                // for the times-solution flag, or comes from the general module query.
                if (accessToken.Customize_Company == "LORREVEX")
                    ds.Tables.Add(DAL.GetModuleLorrevex(dbconn));
                else if (accessToken.IsTimesSolution)
                    ds.Tables.Add(new DataTable());
                else
                    ds.Tables.Add(DAL.GetModule(dbconn));
                ds.Tables.Add(groupDAL.LoadRoleMaster(ProfileCode, dbconn));

                // HELPDESK lists by user and parent ID; the store-manager case repeats the
                // department lookup with the caller's user added; every other group lists users
                // under the caller as supervisor. Each branch adds exactly one table, empty when
                // nothing is found.
                if (GroupID == "HELPDESK")
                    ds.Tables.Add(DAL.GetUserIdAndNameByUserAndParentID(ProfileCode, accessToken.User, ParentID, dbconn));
                else if (accessToken.Customize_Company == "LORREVEX" && GroupID == "STOREMGR")
                {
                    string empno = DAL.GetEmpNoByUserIDAndProfileID(ProfileCode, accessToken.User, dbconn);
                    if (empno == string.Empty)
                        ds.Tables.Add(new DataTable());
                    else
                    {
                        DataTable dtemp = DAL.GetUserIdAndNameByDepartment(ProfileCode, accessToken.User, empno, dbconn);
                        if (dtemp != null && dtemp.Rows.Count > 0)
                            ds.Tables.Add(dtemp);
                        else
                            ds.Tables.Add(new DataTable());
                    }
                }
                else
                {
                    DataTable dt1 = DAL.GetUserIdAndNameBySupervisor(ProfileCode, accessToken.User, ParentID, dbconn);
                    if (dt1 != null && dt1.Rows.Count > 0)
                        ds.Tables.Add(dt1);
                    else
                        ds.Tables.Add(new DataTable());
                }
                // Always added last, so table 5 exists even when no lookup was made.
                ds.Tables.Add(dt);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns one table of the user hierarchy for the profile, as seen from the token's user.
        /// </summary>
        public DataSet LoadUserHierachy(string ProfileCode, AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            GroupProfileDAL groupDAL = new GroupProfileDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                ds.Tables.Add(DAL.LoadUserHierachy(ProfileCode, accessToken.User, dbconn));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns two tables: the profile's groups at index 0 and its role master at index 1.
        /// </summary>
        public DataSet LoadGroupProfileByProfileCode(string ProfileCode, AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            GroupProfileDAL DAL1 = new GroupProfileDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                ds.Tables.Add(DAL1.LoadGroupByProfileID(ProfileCode, dbconn));
                ds.Tables.Add(DAL1.LoadRoleMaster(ProfileCode, dbconn));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns one table of profile IDs and names.
        /// </summary>
        public DataSet LoadProfile(AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            GroupProfileDAL DAL = new GroupProfileDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                ds.Tables.Add(DAL.LoadProfileIDandProfileName(dbconn));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Table 0 holds the user's data. For one Customize_Company value or the times-solution
        /// flag, a role table follows when that user row exists, keyed by EMP_NO or by USERID when
        /// EMP_NO is blank. With CustomKey "DEP", a table named UserDepartment is added as well;
        /// its index is 1 or 2 depending on whether the role table was added, while its name stays
        /// fixed.
        /// </summary>
        public DataSet LoadUserData(string ProfileData, string UserID, AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            GroupProfileDAL DAL = new GroupProfileDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                ds.Tables.Add(DAL.GetUserData(UserID, dbconn));


                if (accessToken.Customize_Company == "LORREVEX" || accessToken.IsTimesSolution)
                {
                    // The role table is added only when table 0 has a row, since the employee
                    // number is read from it.
                    if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                    {
                        RoleDAL roleDAL = new RoleDAL();
                        string empno = ds.Tables[0].Rows[0]["EMP_NO"].ToString().Trim();
                        if (empno == string.Empty)
                            ds.Tables.Add(roleDAL.LoadCfgRoleByEmpNo(ds.Tables[0].Rows[0]["USERID"].ToString().Trim(), dbconn));
                        else
                            ds.Tables.Add(roleDAL.LoadCfgRoleByEmpNo(empno, dbconn));
                    }

                    if (accessToken.CustomKey == "DEP")
                    {
                        UserAccessDAL daluseraccess = new UserAccessDAL();
                        DataTable dtdep = daluseraccess.LoadUserDepartment(UserID, dbconn);
                        dtdep.TableName = "UserDepartment";
                        ds.Tables.Add(dtdep);
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Removes a user's profile, access and group rows, the user's queries and query details,
        /// and the user's roles when the Customize_Company value or times-solution flag applies,
        /// then writes a delete audit, all in one transaction when this call opened the connection.
        /// The ITADMIN user ID also deletes the given group from the profile link and the group
        /// master.
        /// </summary>
        public void Delete(string UserID, string ProfileID, string GroupID, Period period, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            UserDAL DAL = new UserDAL();
            UserAccessDAL accessDAL = new UserAccessDAL();
            GroupUserProfileDAL gupDAL = new GroupUserProfileDAL();
            GroupProfileDAL groupDAL = new GroupProfileDAL();
            GroupProfileMasterDAL gpmDAL = new GroupProfileMasterDAL();
            RoleDAL roleDAL = new RoleDAL();
            ReportDetailDAL rdDAL = new ReportDetailDAL();
            bool NewOpen = false;

            try
            {
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }
                // Rows are removed in the order profile, access, group membership, queries and
                // query details; the whole sequence commits or rolls back together when this call
                // began the transaction.
                DAL.DeleteUser(UserID, dbconn);
                accessDAL.DeleteUser(UserID, dbconn);
                gupDAL.DeleteUser(UserID, dbconn);

                DAL.DeleteQueryByUserID(UserID, dbconn);
                rdDAL.DeleteQueryTableByUserID(UserID, dbconn);

                // Only this exact user ID triggers removal of the group itself; ProfileID and
                // GroupID are otherwise used only by the audit.
                if (UserID == "ITADMIN")
                {
                    groupDAL.DeleteByGroupID(ProfileID, GroupID, dbconn);
                    gpmDAL.DeleteByGroupID(GroupID, dbconn);
                }

                if (accesstoken.Customize_Company == "LORREVEX" || accesstoken.IsTimesSolution)
                {
                    roleDAL.DeleteByQuery(UserID, dbconn);
                }

                // The audit is the last step inside the transaction, so a failed audit rolls back
                // the deletes when this call opened the connection.
                AuditDeleteUser(UserID, GroupID, period, accesstoken);

                if (NewOpen)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                DAL = null;
                accessDAL = null;
                gupDAL = null;
                groupDAL = null;
                gpmDAL = null;
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Saves a role. ID 1 selects insert: a duplicate code or description throws before
        /// anything is written, then the master row and its link to obj.Profile are inserted and
        /// audited. Any other ID updates, auditing first because AuditUpdateGroupMaster reads the
        /// stored description as the old value. No transaction is begun, and finally always closes
        /// and clears dbconn, even one set by a caller.
        /// </summary>
        public void SaveGroupMaster(GroupProfileMaster obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            GroupProfileDAL DAL = new GroupProfileDAL();

            try
            {
                if (dbconn == null)
                {
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                // The value 1 is the only insert marker; every other ID, including 0, goes to the
                // update branch.
                if (obj.ID == 1)
                {
                    // Each check counts existing rows; any count above 0 throws, and the message
                    // text is what the caller receives.
                    if (DAL.HasCode(obj.Code, dbconn) > 0)
                    {
                        throw new Exception("Duplicate Code.");
                    }
                    if (DAL.HasDesc(obj.Description, dbconn) > 0)
                    {
                        throw new Exception("Duplicate Description.");
                    }
                    DAL.InsertGroupMaster(obj, dbconn);
                    DAL.InsertGroupProfile(obj.Code, obj.Profile, dbconn);
                    // dbconn is still set, so the audit writes on this connection and closes
                    // nothing of its own.
                    AuditInsertGroupMaster(accesstoken, obj);
                }
                else
                {
                    // Runs before UpdateGroupMaster so that the stored description can still be
                    // read as the old value.
                    AuditUpdateGroupMaster(obj, accesstoken);
                    DAL.UpdateGroupMaster(obj, dbconn);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                DAL = null;
                dbconn.CloseConnection();
                dbconn = null;
            }
        }

        /// <summary>
        /// Replaces a profile's role links. Each entry carries the profile in Code and the group in
        /// Description; InsertGroupProfile receives them reversed, Description first, as
        /// SaveGroupMaster passes the group code first. A first entry whose Description is
        /// "_EMPPTY_" only clears the profile's links. Otherwise the links of obj[0].Code are
        /// deleted and each pair reported absent by GetByProfileIDAndGroupID is inserted. The list
        /// must hold at least one entry, because obj[0] is read first.
        /// </summary>
        public void SaveGroupProfile(List<GroupProfileMaster> obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            GroupProfileDAL DAL = new GroupProfileDAL();

            try
            {
                if (dbconn == null)
                {
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }
                // The sentinel description means the caller chose no groups, so only the delete
                // runs.
                if (obj[0].Description == "_EMPPTY_")
                {
                    DAL.DeleteGroupProfileByProfile(obj[0].Code, dbconn);
                }
                else
                {
                    if (obj.Count > 0)
                    {
                        // Every link of the first entry's profile is deleted before the loop, so
                        // the list as a whole defines the new set.
                        DAL.DeleteGroupProfileByProfile(obj[0].Code, dbconn);
                        for (int i = 0; i < obj.Count; i++)
                        {
                            if (DAL.GetByProfileIDAndGroupID(obj[i].Code, obj[i].Description, dbconn) == 0)
                            {
                                DAL.InsertGroupProfile(obj[i].Description, obj[i].Code, dbconn);
                            }
                        }
                    }
                }
                dbconn.TransCommit();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                DAL = null;
                dbconn.TransRollback();
                dbconn.CloseConnection();
                dbconn = null;
            }
        }

        /// <summary>
        /// Extended user creation: the same checks, hierarchy rule, query copy and audit as
        /// InsertMasterUser, plus a duplicate AD ID check, times-solution roles, department mapping
        /// and a final AD ID write. It never calls UpdatePassword. ERROR_MSG1 follows the last
        /// failing check, except that a duplicate AD ID sets ERROR_MSG4 to "duplicate_adid" and
        /// puts the other user's ID in ERROR_MSG1.
        /// </summary>
        public ERROR_OBJ InsertUsers(UserSetupBO obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            UserDAL DAL = new UserDAL();
            GroupUserProfileDAL gupDAL = new GroupUserProfileDAL();
            UserAccessDAL uaDAL = new UserAccessDAL();
            EmployeeDAL empDAL = new EmployeeDAL();
            RoleDAL roleDAL = new RoleDAL();
            ERROR_OBJ error = new ERROR_OBJ();
            bool NewOpen = false;
            bool isError = false;

            try
            {
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }
                // Empty EMP_NO skips both employee checks, as in InsertMasterUser.
                if (obj.Uap.EMP_NO != string.Empty)
                {

                    if (empDAL.HasEmpNo(obj.Uap.EMP_NO, dbconn) == 0)
                    {
                        error.ERROR_MSG1 = "empnotfound";
                        isError = true;
                    }
                    if (accesstoken.Customize_Company == "LORREVEX"
                     || obj.Up.SkipEmpNoChecking == "T")
                    {
                        // A row found for this employee and user ID marks the employee as taken,
                        // and its USERID goes to ERROR_MSG2.
                        DataTable dtemp = uaDAL.LoadDataByEmpNo(obj.Uap.EMP_NO, obj.Uap.USERID, dbconn);
                        if (dtemp != null && dtemp.Rows.Count > 0)
                        {
                            dtemp.Dispose();
                            error.ERROR_MSG1 = "userfound";
                            error.ERROR_MSG2 = dtemp.Rows[0]["USERID"].ToString().Trim();
                            isError = true;
                        }
                    }
                }
                AuditDAL adal = new AuditDAL();
                Audit a = new Audit();
                a.Key_Column = "USERID";
                a.Key_Value = obj.Up.USERID;
                a.TableName = "AUDITMAIN";
                // Any AUDITMAIN row keyed by this USERID is reported with "resigned_user_found".
                DataTable dtr = adal.LoadOldValueByKey(a, dbconn);
                if (dtr != null && dtr.Rows.Count > 0)
                {
                    error.ERROR_MSG1 = "resigned_user_found";
                    isError = true;
                }

                if (accesstoken.Customize_Company != "LORREVEX" && obj.Up.SkipEmpNoChecking != "T")
                {
                    if (empDAL.HasEmpNo(obj.Up.USERID, dbconn) > 0)
                    {
                        error.ERROR_MSG1 = "emp_no_cannot_userid";
                        isError = true;
                    }
                }

                //check duplicate AD ID
                if (obj.Up.AdId.Trim() != string.Empty)
                {
                    // Both sides are trimmed and upper-cased, so "ab1" and " AB1 " count as the
                    // same AD ID; only the first returned row is checked.
                    DataTable dtad = DAL.CheckAdIDByUserID(obj.Up.AdId, obj.Up.USERID, dbconn);
                    if (dtad != null && dtad.Rows.Count > 0)
                    {
                        string adid = dtad.Rows[0]["AD_ID"].ToString().Trim();
                        string userid = dtad.Rows[0]["USERID"].ToString().Trim();
                        if (adid.Trim().ToUpper() == obj.Up.AdId.Trim().ToUpper())
                        {
                            error.ERROR_MSG4 = "duplicate_adid";
                            error.ERROR_MSG1 = userid;
                            isError = true;
                        }
                    }
                }

                // All checks above have run at this point; returning here skips every insert and
                // commits nothing.
                if (isError)
                {
                    dtr.Dispose();
                    dbconn.CloseConnection();
                    return error;
                }

                // The level is the supervisor's HIERARCHY plus one, or 1 when no supervisor level
                // is found.
                int hierarchy = 0;
                if (obj.IsMultiLevelAccess)
                {
                    if (obj.Up.SUPERVISOR != string.Empty)
                    {
                        DataTable dt = gupDAL.GetHierarchy(obj.Up.SUPERVISOR, dbconn);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            hierarchy = (dt.Rows[0]["HIERARCHY"].ToString() == string.Empty ? 0 : Convert.ToInt16(dt.Rows[0]["HIERARCHY"]));
                        }
                    }
                    obj.Gup.Hierarchy = hierarchy + 1;
                }
                // The user row, then group membership; the access row waits until the report IDs
                // are final.
                DAL.Insert(obj.Up, dbconn);
                gupDAL.Insert(obj.Gup, dbconn);

                if (obj.IsMultiLevelAccess)
                {
                    GroupProfileDAL dal = new GroupProfileDAL();
                    // In multi-level mode, the supervisor's query IDs and texts are taken only
                    // when its ACCESS_QUERY is exactly "Y".
                    DataTable dt = dal.GetUserData(obj.Up.SUPERVISOR, dbconn);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (dt.Rows[0]["ACCESS_QUERY"].ToString() == "Y")
                        {
                            obj.Uap.REPORTID = Convert.ToInt32(dt.Rows[0]["REPORTID"]);
                            obj.Uap.REPORT_WAGEID = Convert.ToInt32(dt.Rows[0]["REPORT_WAGEID"]);
                            obj.Uap.ACCESS_QUERY = dt.Rows[0]["ACCESS_QUERY"].ToString().Trim() == "Y" ? 'Y' : 'N';
                            obj.Uap.WAGE_QUERY = Convert.ToChar(dt.Rows[0]["WAGE_QUERY"]);
                            obj.Uap.ACCESS_QUERY_TEXT = dt.Rows[0]["ACCESS_QUERY_TEXT"].ToString().Trim();
                            obj.Uap.WAGE_QUERY_TEXT = dt.Rows[0]["WAGE_QUERY_TEXT"].ToString().Trim();
                        }
                    }
                }

                if (obj.IsCopyUser || obj.IsMultiLevelAccess)
                {
                    // Copies each report with an ID above 0 under the new user and replaces the
                    // IDs in Uap; IDs of 0 stay 0.
                    ReportMainDAL reportDAL = new ReportMainDAL();
                    ReportDetailDAL rptDetailDAL = new ReportDetailDAL();
                    int id = 0;
                    int wageid = 0;
                    if (obj.Uap.REPORTID > 0)
                    {
                        id = reportDAL.CopyAndInsertAndReturnReportID(obj.Uap.REPORTID, obj.Up.USERID, "U", obj.IsMultiLevelAccess, dbconn);
                        rptDetailDAL.CopyAndInsert(obj.Uap.REPORTID, id, obj.Up.USERID, obj.Up.SUPERVISOR, dbconn);
                    }
                    if (obj.Uap.REPORT_WAGEID > 0)
                    {
                        wageid = reportDAL.CopyAndInsertAndReturnReportID(obj.Uap.REPORT_WAGEID, obj.Up.USERID, "W", obj.IsMultiLevelAccess, dbconn);
                        rptDetailDAL.CopyAndInsert(obj.Uap.REPORT_WAGEID, wageid, obj.Up.USERID, obj.Up.SUPERVISOR, dbconn);
                    }
                    obj.Uap.REPORTID = id;
                    obj.Uap.REPORT_WAGEID = wageid;
                }

                // Inserted after the copy so that it stores the copied report IDs.
                uaDAL.Insert(obj.Uap, dbconn);

                if (obj.IsCopyUser)
                {

                    uaDAL.UpdateQueryAccessIDAndWageAccessID(obj.Uap, dbconn);
                }

                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    // When the first role entry's employee number changed, roles are cleared under
                    // OLD_EMP; otherwise under EMP_NO. The trimmed, upper-cased comparison ignores
                    // case and surrounding spaces, and then each entry with a ROLE is inserted.
                    if (obj.LsRole[0].EMP_NO.Trim().ToUpper() != obj.LsRole[0].OLD_EMP.Trim().ToUpper())
                        roleDAL.Delete(obj.LsRole[0].OLD_EMP, dbconn);
                    else
                        roleDAL.Delete(obj.LsRole[0].EMP_NO, dbconn);

                    if (obj.LsRole.Count > 0)
                    {
                        for (int l = 0; l < obj.LsRole.Count; l++)
                        {
                            if (obj.LsRole[l].ROLE != string.Empty)
                                roleDAL.Insert(obj.LsRole[l], dbconn);
                        }
                    }
                }
                else if (accesstoken.IsTimesSolution)
                {
                    // Times-solution roles are cleared by USERID and reinserted only for users
                    // without an employee number; an empty LsRole leaves existing roles in place.
                    if (obj.LsRole.Count > 0)
                    {
                        roleDAL.Delete(obj.Uap.USERID, dbconn);
                        if (obj.Uap.EMP_NO == string.Empty)
                        {
                            for (int l = 0; l < obj.LsRole.Count; l++)
                            {
                                if (obj.LsRole[l].ROLE != string.Empty)
                                    roleDAL.Insert(obj.LsRole[l], dbconn);
                            }
                        }
                    }
                }

                // Department mapping "DEP", in any case, replaces the user's departments: all are
                // deleted, then each entry with a non-blank code is inserted with its DEP_SEQ.
                if (obj.Uap.DeparmentMapping.ToUpper() == "DEP")
                {
                    DataTable dtdep = uaDAL.DeleteUserDepartment(obj.Up.USERID, dbconn);

                    List<UserDepartment> dep = obj.Uap.ListUserDepartment;
                    if (dep.Count > 0)
                    {
                        for (int j = 0; j < dep.Count; j++)
                        {
                            UserDepartment item = dep[j];
                            if (item.DepartmentCode.Trim() != string.Empty)
                                uaDAL.InsertTableUserDep(item.UserID, item.DepartmentCode, item.DEP_SEQ, dbconn);
                        }
                    }
                }

                // Runs for every user created here, so an empty AdId is written too.
                DAL.UpdateAdID(obj.Up.AdId, obj.Up.USERID, dbconn);

                // The copy audit records OLD_USERID as the source; otherwise a plain insert audit
                // is written.
                if (obj.IsCopyUser)
                {
                    AuditCopyUser(obj, obj.Up.OLD_USERID, accesstoken);
                }
                else
                {
                    AuditInsertUser(obj, accesstoken);
                }

                if (NewOpen)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return error;
        }

        /// <summary>
        /// Updates a user, with checks that return at once rather than collecting errors as the
        /// insert paths do. ERROR_MSG1 holds "empnotfound", "userfound" (with the other USERID in
        /// ERROR_MSG2) or the conflicting user of a duplicate AD ID; ERROR_MSG2 holds
        /// "wagequerynotfound"; ERROR_MSG3 holds "userquerynotfound"; ERROR_MSG4 holds
        /// "duplicate_adid". The audit runs before the updates so it can read the stored values.
        /// </summary>
        public ERROR_OBJ UpdateUsers(UserSetupBO obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            UserDAL DAL = new UserDAL();
            GroupUserProfileDAL gupDAL = new GroupUserProfileDAL();
            UserAccessDAL uaDAL = new UserAccessDAL();
            RoleDAL roleDAL = new RoleDAL();
            ERROR_OBJ error = new ERROR_OBJ();
            bool NewOpen = false;
            bool isError = false;

            try
            {
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }

                // An empty EMP_NO skips both employee checks.
                if (obj.Uap.EMP_NO != string.Empty)
                {
                    EmployeeDAL empDAL = new EmployeeDAL();
                    if (empDAL.HasEmpNo(obj.Uap.EMP_NO, dbconn) == 0)
                    {
                        dbconn.CloseConnection();
                        error.ERROR_MSG1 = "empnotfound";
                        isError = true;
                        return error;
                    }
                    // The taken-employee check returns immediately with "userfound"; nothing has
                    // been written by then.
                    if (accesstoken.Customize_Company == "LORREVEX" || obj.Up.SkipEmpNoChecking == "T")
                    {
                        DataTable dtemp = uaDAL.LoadDataByEmpNo(obj.Uap.EMP_NO, obj.Uap.USERID, dbconn);
                        if (dtemp != null && dtemp.Rows.Count > 0)
                        {
                            error.ERROR_MSG1 = "userfound";
                            error.ERROR_MSG2 = dtemp.Rows[0]["USERID"].ToString().Trim();
                            return error;
                        }
                    }
                }
                // WAGE_QUERY 'Q' requires a stored "W" report for this user, and ACCESS_QUERY 'Y'
                // below requires a "U" report; a report ID of 0 from GetReportIDByUserID counts as
                // missing.
                if (obj.Uap.WAGE_QUERY == 'Q')
                {
                    ReportMainDAL rdal = new ReportMainDAL();
                    if (rdal.GetReportIDByUserID(obj.Up.USERID, "W", dbconn) == 0)
                    {
                        dbconn.CloseConnection();
                        error.ERROR_MSG2 = "wagequerynotfound";
                        isError = true;
                        return error;
                    }

                }
                if (obj.Uap.ACCESS_QUERY == 'Y')
                {
                    ReportMainDAL rdal = new ReportMainDAL();
                    if (rdal.GetReportIDByUserID(obj.Up.USERID, "U", dbconn) == 0)
                    {
                        dbconn.CloseConnection();
                        error.ERROR_MSG3 = "userquerynotfound";
                        isError = true;
                        return error;
                    }

                }

                //check duplicate AD ID
                if (obj.Up.AdId.Trim() != string.Empty)
                {
                    // The same trimmed, case-insensitive AD ID comparison as in InsertUsers.
                    DataTable dtad = DAL.CheckAdIDByUserID(obj.Up.AdId, obj.Up.USERID, dbconn);
                    if (dtad != null && dtad.Rows.Count > 0)
                    {
                        string adid = dtad.Rows[0]["AD_ID"].ToString().Trim();
                        string userid = dtad.Rows[0]["USERID"].ToString().Trim();
                        if (adid.Trim().ToUpper() == obj.Up.AdId.Trim().ToUpper())
                        {
                            error.ERROR_MSG4 = "duplicate_adid";
                            error.ERROR_MSG1 = userid;
                            isError = true;
                        }
                    }
                }

                // Only the AD ID check reaches this point with isError set; the other failures
                // have already returned.
                if (isError)
                {
                    return error;
                }

                // Multi-level mode recomputes the level as the supervisor's HIERARCHY plus one, or
                // 1 when none is found.
                int hierarchy = 0;
                if (obj.IsMultiLevelAccess)
                {
                    if (obj.Up.SUPERVISOR != string.Empty)
                    {
                        DataTable dt = gupDAL.GetHierarchy(obj.Up.SUPERVISOR, dbconn);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            hierarchy = (dt.Rows[0]["HIERARCHY"].ToString() == string.Empty ? 0 : Convert.ToInt16(dt.Rows[0]["HIERARCHY"]));
                        }
                    }

                    obj.Gup.Hierarchy = hierarchy + 1;
                }

                // Must stay ahead of the updates: the audit reads the stored row on this
                // connection as the old values.
                AuditUpdateUser(obj, obj.Uap.PROFILE_ID, obj.Uap.USERID, accesstoken);
                DAL.Update(obj.Up, dbconn);
                // This path also rewrites the access profile, which UpdateMasterUser does not.
                uaDAL.Update(obj.Uap, dbconn);
                gupDAL.Update(obj.Gup, dbconn);

                DAL.UpdateAdID(obj.Up.AdId, obj.Up.USERID, dbconn);
                // A non-empty USER_PW is always saved through UpdateResetPassword here;
                // UpdateMasterUser chooses by isSync.
                if (obj.Up.USER_PW != string.Empty)
                {
                    DAL.UpdateResetPassword(obj.Up, dbconn);
                }

                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    // DeleteIntPass runs whenever the saved lock flag is anything other than 'T'.
                    if (obj.Up.ISLOCK != 'T')
                    {
                        DAL.DeleteIntPass(obj.Up.USERID, dbconn);
                    }

                    // Roles are cleared under OLD_EMP when the first entry's employee changed,
                    // otherwise under EMP_NO, then every entry with a ROLE is reinserted.
                    if (obj.LsRole[0].EMP_NO.Trim().ToUpper() != obj.LsRole[0].OLD_EMP.Trim().ToUpper())
                        roleDAL.Delete(obj.LsRole[0].OLD_EMP, dbconn);
                    else
                        roleDAL.Delete(obj.LsRole[0].EMP_NO, dbconn);

                    if (obj.LsRole.Count > 0)
                    {
                        for (int l = 0; l < obj.LsRole.Count; l++)
                        {
                            if (obj.LsRole[l].ROLE != string.Empty)
                                roleDAL.Insert(obj.LsRole[l], dbconn);
                        }
                    }
                }

                else if (accesstoken.IsTimesSolution)
                {
                    if (obj.Up.ISLOCK != 'T')
                    {
                        DAL.DeleteIntPass(obj.Up.USERID, dbconn);
                    }
                    // An empty LsRole leaves the times-solution roles untouched; otherwise they
                    // are cleared by USERID and reinserted only when there is no employee number.
                    if (obj.LsRole.Count > 0)
                    {
                        roleDAL.Delete(obj.Uap.USERID, dbconn);
                        if (obj.Uap.EMP_NO == string.Empty)
                        {
                            for (int l = 0; l < obj.LsRole.Count; l++)
                            {
                                if (obj.LsRole[l].ROLE != string.Empty)
                                    roleDAL.Insert(obj.LsRole[l], dbconn);
                            }
                        }
                    }
                }

                // "DEP" mapping, in any case, replaces the department list: delete all, then
                // insert each non-blank code with its DEP_SEQ.
                if (obj.Uap.DeparmentMapping.ToUpper() == "DEP")
                {
                    DataTable dtdep = uaDAL.DeleteUserDepartment(obj.Up.USERID, dbconn);

                    List<UserDepartment> dep = obj.Uap.ListUserDepartment;
                    if (dep.Count > 0)
                    {
                        for (int j = 0; j < dep.Count; j++)
                        {
                            UserDepartment item = dep[j];
                            if (item.DepartmentCode.Trim() != string.Empty)
                                uaDAL.InsertTableUserDep(item.UserID, item.DepartmentCode, item.DEP_SEQ, dbconn);
                        }
                    }
                }

                // ResetMfa runs last and only when IsResetPassword is set, inside the same
                // transaction as the other updates.
                if(obj.Up.IsResetPassword)
                {
                    DAL.ResetMfa(obj.Up, dbconn);
                }

                if (NewOpen)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return error;
        }
        protected void GetUserIDbySupervisorAndUpdateHierarchy(string UserID, int Hierachy, UserDAL DAL
            , GroupUserProfileDAL gupDAL, DbConnect dbconn)
        {
        }

        /// <summary>
        /// Deletes a role's master row, user assignments and profile link, then audits, in one
        /// transaction when this call opened the connection. obj.Code is the group ID throughout;
        /// obj.Description is passed where Delete passes the profile ID to
        /// GroupProfileDAL.DeleteByGroupID.
        /// </summary>
        public void DeleteRole(GroupProfileMaster obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            GroupUserProfileDAL gupDAL = new GroupUserProfileDAL();
            GroupProfileDAL gprDAL = new GroupProfileDAL();
            GroupProfileMasterDAL gprDetailDAL = new GroupProfileMasterDAL();

            bool NewOpen = false;

            try
            {
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }


                gprDetailDAL.DeleteByGroupID(obj.Code, dbconn);
                gupDAL.DeleteProfileAndGroup(obj.Code, obj.Description, dbconn);
                gprDAL.DeleteByGroupID(obj.Description, obj.Code, dbconn);

                // The audit is inside the transaction, so its failure undoes the three deletes
                // when this call began it.
                AuditDeleteGroupMaster(obj, accesstoken);

                if (NewOpen)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                gupDAL = null;
                gprDAL = null;
                gprDetailDAL = null;
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Returns one table of the profile's roles from LoadRole.
        /// </summary>
        public DataSet LoadGroupMaster(string ProfileCode, AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            GroupProfileDAL DAL = new GroupProfileDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);

                }
                ds.Tables.Add(DAL.LoadRole(ProfileCode, dbconn));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Table 0 holds the group's menu rights; for the country SINGAPORE, a second table with
        /// audit-page access for the group and profile is added.
        /// </summary>
        public DataSet LoadGroupProfileDetailByGroupIDAndProfileID(string GroupID, string ProfileID, AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            GroupProfileDetailDAL DAL = new GroupProfileDetailDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);

                }
                ds.Tables.Add(DAL.LoadByGroupID(GroupID, dbconn));

                if (accessToken.Country == "SINGAPORE")
                {
                    ds.Tables.Add(DAL.LoadAuditAccessPage(GroupID, ProfileID, dbconn));
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Replaces a group's menu rights: audits the changes, deletes the stored rights for the
        /// first entry's profile and group, and inserts a copy of each entry. Only the first entry
        /// drives the delete, so all entries are expected to share its profile and group. An empty
        /// list writes nothing but still commits. No NewOpen flag is kept, so finally always closes
        /// and clears dbconn.
        /// </summary>
        public void SaveMenuSetup(List<GroupProfileDetail> lstObj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            GroupProfileDetailDAL DAL = new GroupProfileDetailDAL();
            GroupProfileDetail obj = new GroupProfileDetail();

            try
            {
                if (dbconn == null)
                {
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }
                if (lstObj.Count > 0)
                {
                    // The audit comes first because AuditUpdateMenu compares against the stored
                    // rows that the delete below removes.
                    AuditUpdateMenu(lstObj, accesstoken);
                    obj.PROFILE_ID = lstObj[0].PROFILE_ID;
                    obj.GROUP_ID = lstObj[0].GROUP_ID;
                    DAL.Delete(obj, dbconn);

                    // For SINGAPORE, the group's audit-page rows are cleared too, so only those
                    // reinserted in the loop remain.
                    if (accesstoken.Country == "SINGAPORE")
                        DAL.DeleteAuditPage(obj.PROFILE_ID, obj.GROUP_ID, dbconn);

                    for (int i = 0; i < lstObj.Count; i++)
                    {
                        // A fresh object per entry copies only the listed fields; any other field
                        // on the entry is not passed to Insert.
                        obj = new GroupProfileDetail();

                        obj.ALLOW_ADD = lstObj[i].ALLOW_ADD;
                        obj.ALLOW_DELETE = lstObj[i].ALLOW_DELETE;
                        obj.ALLOW_EDIT = lstObj[i].ALLOW_EDIT;
                        obj.ALLOW_VIEW = lstObj[i].ALLOW_VIEW;
                        obj.GROUP_ID = lstObj[i].GROUP_ID;
                        obj.NODE_ID = lstObj[i].NODE_ID;
                        obj.PARENT_ID = lstObj[i].PARENT_ID;
                        obj.PROFILE_ID = lstObj[i].PROFILE_ID;
                        obj.WORD = lstObj[i].WORD;

                        DAL.Insert(obj, dbconn);

                        if (accesstoken.Country == "SINGAPORE")
                        {
                            // For SINGAPORE, audit-page access is inserted only for entries under
                            // these two parent IDs.
                            if (obj.PARENT_ID.ToString() == "1005010" || obj.PARENT_ID.ToString() == "3005020")
                            {
                                DAL.InsertAuditPage(lstObj[i].AuditPageAccess, dbconn);
                            }
                        }
                    }
                }
                // Reached even for an empty list, so an empty save commits a transaction with no
                // writes.
                dbconn.TransCommit();
            }
            catch (Exception exc)
            {
                dbconn.TransRollback();
                dbconn.CloseConnection();
                throw exc;
            }
            finally
            {
                DAL = null;
                dbconn.CloseConnection();
                dbconn = null;
            }
        }

        #region Audit Methods

        /// <summary>
        /// Logs a role insert with the code as NewValue and an empty OldValue, using the same
        /// reuse-or-open connection rule as InsertAudit.
        /// </summary>
        public void AuditInsertGroupMaster(AccessTokenDB accesstoken, GroupProfileMaster obj)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool NewOpen = false;

            try
            {
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }
                AuditDAL DAL = new AuditDAL();
                Audit info = new Audit();
                // NewValue is the role code only; the description is not recorded by this audit.
                info.NewValue = obj.Code;
                info.OldValue = "";
                info.Operation = "INSERT";
                info.TranStamp = System.DateTime.Now;
                info.User.UserID = accesstoken.User;
                info.Otherdesciption = "";
                info.Period.Value = obj.Period.Value;
                info.Cycle.Code = obj.Period.sCycle;
                info.Description = "Role Insert";
                info.TableName = "GROUP_PROFILE_MASTER";
                info.FieldName = "GROUP_ID";
                DAL.Insert(info, dbconn);

                if (NewOpen)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Logs a change of a role's description. The stored description is read on dbconn before
        /// any open check, so this relies on a connection that is already set, as SaveGroupMaster
        /// provides. An unknown code returns without auditing, and an unchanged description writes
        /// nothing.
        /// </summary>
        public void AuditUpdateGroupMaster(GroupProfileMaster obj, AccessTokenDB accesstoken)
        {
            string olddesc = string.Empty;
            GroupProfileMasterDAL gprmDAL = new GroupProfileMasterDAL();
            DataTable gpMasterDT = gprmDAL.LoadByGroupCode(obj.Code, dbconn);
            if (gpMasterDT != null && gpMasterDT.Rows.Count > 0)
            {
                // The trimmed stored value is compared below with the trimmed new description, so
                // differences only in surrounding spaces are not logged.
                olddesc = gpMasterDT.Rows[0]["DESCRIPTION"].ToString().Trim();
            }
            else
            {
                return;
            }

            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool NewOpen = false;

            try
            {
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }
                Audit info = new Audit();
                AuditDAL DAL = new AuditDAL();
                info.NewValue = obj.Description.ToString().Trim();
                info.OldValue = olddesc;
                info.Operation = "UPDATE";
                info.Description = "Update Role";
                info.TranStamp = System.DateTime.Now;
                info.User.UserID = accesstoken.User;
                info.Period.Value = obj.Period.Value;
                info.Cycle.Code = obj.Period.sCycle;
                info.TableName = "GROUP_PROFILE_MASTER";
                info.FieldName = "DESCRIPTION";
                // Equal old and new text skips the insert, while the commit below still runs.
                if (info.NewValue != info.OldValue)
                {
                    DAL.Insert(info, dbconn);
                }

                if (NewOpen)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Logs a role deletion with the group code as NewValue and no OldValue.
        /// </summary>
        public void AuditDeleteGroupMaster(GroupProfileMaster obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool NewOpen = false;

            try
            {
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }
                AuditDAL DAL = new AuditDAL();
                Audit info = new Audit();

                info.Operation = "DELETE";
                info.Description = "Delete User Role";
                info.TranStamp = System.DateTime.Now;
                info.User.UserID = accesstoken.User;
                info.NewValue = obj.Code;
                info.FieldName = "GROUP_ID";
                info.Period.Value = obj.Period.Value;
                info.Cycle.Code = obj.Period.sCycle;
                info.TableName = "GROUP_PROFILE_MASTER";
                DAL.Insert(info, dbconn);

                if (NewOpen)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Logs a new USERID, with its role recorded in Otherdesciption as "Role: " plus the group
        /// ID.
        /// </summary>
        public void AuditInsertUser(UserSetupBO obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool NewOpen = false;

            try
            {
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }
                AuditDAL DAL = new AuditDAL();
                Audit info = new Audit();
                info.OldValue = "";
                info.Operation = "INSERT";
                info.TranStamp = System.DateTime.Now;
                info.User.UserID = accesstoken.User;
                info.Period.Value = obj.Period.Value;
                info.Cycle.Code = obj.Period.sCycle;
                info.Description = "User Insert";
                info.TableName = "User_Profile";
                info.Otherdesciption = "Role: " + obj.Gup.GROUP_ID;
                info.FieldName = "USERID";
                info.NewValue = obj.Up.USERID;

                DAL.Insert(info, dbconn);

                if (NewOpen)
                {
                    dbconn.TransCommit();
                }

            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Logs a deleted USERID with the role passed in and the given period and cycle.
        /// </summary>
        public void AuditDeleteUser(string UserID, string Role, Period period, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool NewOpen = false;
            try
            {
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }
                AuditDAL DAL = new AuditDAL();
                Audit info = new Audit();

                info.Operation = "DELETE";
                info.Description = "Delete User Id";
                info.TranStamp = System.DateTime.Now;
                info.User.UserID = accesstoken.User;
                info.NewValue = UserID;
                info.FieldName = "USERID";
                info.Otherdesciption = "Role: " + Role;
                info.Period.Value = period.Value;
                info.Cycle.Code = period.sCycle;
                info.TableName = "User_Profile";
                DAL.Insert(info, dbconn);

                if (NewOpen)
                {
                    dbconn.TransCommit();
                }

            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Writes one audit row per changed user field, comparing obj with the row GetUserData
        /// returns, so it must run before the updates on the same connection. Stamps descend by
        /// table: start marker at now+4 s, User_Profile fields at +3 s, USER_ACCESS_PROFILE at +2
        /// s, GROUP_PROFILE at +1 s, and end marker at now. A newest-first listing therefore reads
        /// start marker, fields, end marker. The markers appear only when the token's user edits
        /// someone else.
        /// </summary>
        public void AuditUpdateUser(UserSetupBO obj, string ProfileID, string UserID, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool NewOpen = false;

            try
            {
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }
                Audit info = new Audit();
                AuditDAL DAL = new AuditDAL();
                UserProfile up = new UserProfile();
                UserAccessProfile uap = new UserAccessProfile();
                GroupUserProfile gup = new GroupUserProfile();
                UserDAL userDAL = new UserDAL();
                GroupProfileDAL groupDAL = new GroupProfileDAL();

                //get old userdata
                DataTable dt = groupDAL.GetUserData(UserID, dbconn);
                // Without a stored row, the old values stay at the defaults of the new objects, so
                // any field that differs from those defaults is logged.
                if (dt != null && dt.Rows.Count > 0)
                {
                    up.USER_NAME = dt.Rows[0]["USER_NAME"].ToString();
                    // Blank date and count columns become the default DateTime or 0, and a blank
                    // ISLOCK becomes 'F', so empty columns do not fail conversion.
                    up.PW_EXPIRY_DATE = dt.Rows[0]["PW_EXPIRY_DATE"].ToString().Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["PW_EXPIRY_DATE"].ToString());
                    up.PW_EFF_DATE = dt.Rows[0]["PW_EFF_DATE"].ToString().Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["PW_EFF_DATE"].ToString());
                    up.PW_RENEW_COUNT = dt.Rows[0]["PW_RENEW_COUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToInt32(dt.Rows[0]["PW_RENEW_COUNT"]);
                    up.CANCEL_DATE = dt.Rows[0]["CANCEL_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["CANCEL_DATE"]);
                    up.ISLOCK = dt.Rows[0]["ISLOCK"].ToString().Trim() == "" ? 'F' : Convert.ToChar(dt.Rows[0]["ISLOCK"]);

                    // An empty flag falls back to "0" before Convert.ToChar, which throws on an
                    // empty string.
                    uap.IS_LEAVE_ADMIN = Convert.ToChar(dt.Rows[0]["IS_LEAVE_ADMIN"].ToString() == string.Empty ? "0" : dt.Rows[0]["IS_LEAVE_ADMIN"]);
                    uap.IS_CLAIM_ADMIN = Convert.ToChar(dt.Rows[0]["IS_CLAIM_ADMIN"].ToString() == string.Empty ? "0" : dt.Rows[0]["IS_CLAIM_ADMIN"]);
                    uap.MODULE_ADMIN = dt.Rows[0]["MODULE_ADMIN"].ToString().Trim();
                    uap.EMP_NO = dt.Rows[0]["EMP_NO"].ToString().Trim();
                    // These columns are converted without a blank check, so a null or empty value
                    // here throws out of the audit and the caller's update.
                    uap.WAGE_QUERY = Convert.ToChar(dt.Rows[0]["WAGE_QUERY"]);
                    uap.ACCESS_QUERY = Convert.ToChar(dt.Rows[0]["ACCESS_QUERY"]);
                    uap.IS_RESTRICT_USRE = Convert.ToChar(dt.Rows[0]["IS_RESTRICT_USRE"]);
                    uap.LOCK_BASIC = Convert.ToBoolean(dt.Rows[0]["LOCK_BASIC"]);
                    uap.IS_AUTOPROMT_RPT = Convert.ToChar(dt.Rows[0]["IS_AUTOPROMT_RPT"]);
                    uap.DISABLE_UPDATE_SALARY = Convert.ToChar(dt.Rows[0]["DISABLE_UPDATE_SALARY"]);
                    uap.SHOW_AUTOPROMT_BY = Convert.ToChar(dt.Rows[0]["SHOW_AUTOPROMT_BY"]);
                    gup.GROUP_ID = dt.Rows[0]["GROUP_ID"].ToString().Trim();
                    if (accesstoken.Customize_Company == "LORREVEX")
                        uap.EditBlackList = dt.Rows[0]["EDIT_BLIST"].ToString();
                    uap.MobileNumber = dt.Rows[0]["MOBILE_PHONE"].ToString().Trim();
                    uap.CountryCodeMobile = dt.Rows[0]["COUNTRY_CODE_PHONE"].ToString().Trim();
                    uap.Email = dt.Rows[0]["EMAIL_AC_NO"].ToString().Trim();
                    uap.IsAllowApiSubmission = dt.Rows[0]["IS_ALLOW_API"].ToString().Trim();
                    uap.IsEnabledDataEntryInModifyWithHideWage = dt.Rows[0]["IS_HIDE_WAGE_ENTRY"].ToString().Trim();
                    uap.IsEnableDataEntryCareer = dt.Rows[0]["IS_HIDE_WAGE_CAREER"].ToString().Trim();
                    if (accesstoken.Customize_Company == "MELRETRA")
                    {
                        uap.IsEnableSFTPTransfer = dt.Rows[0]["IS_ENABLE_SFTP"].ToString().Trim();
                        uap.IsEnablePayslipXML = dt.Rows[0]["IS_ENABLE_PAYSLIP_XML"].ToString().Trim();
                        uap.IsEnableIRASXML = dt.Rows[0]["IS_ENABLE_IRAS_XML"].ToString().Trim();
                    }
                    if (accesstoken.Country == "SINGAPORE")
                        uap.IsEmsApprovalAdmin = dt.Rows[0]["IS_EMS_APPROVAL"].ToString();

                    // MASKED_NRIC is read only when the query returned that column; "T" maps to
                    // true and anything else to false.
                    if (dt.Columns.Contains("MASKED_NRIC"))
                    {
                        uap.IsMaskedByUserId = (dt.Rows[0]["MASKED_NRIC"].ToString() == "T") ? true : false;
                    }
                }

                // One instant is captured so that every stamp below is an offset from the same
                // moment.
                DateTime Now = System.DateTime.Now;
                // Requires a GROUP_PROFILE_MASTER row for the new group, since Rows[0] is read
                // without a count check.
                DataTable dt2 = userDAL.LoadGROUP_PROFILE_MASTERByGROUP_ID(obj.Gup.GROUP_ID, dbconn);
                string roleName = dt2.Rows[0]["DESCRIPTION"].ToString().Trim();
                info = new Audit();
                info.Operation = "UPDATE";
                info.Description = "Update User Setup";
                info.TranStamp = Now.AddSeconds(4);
                info.User.UserID = accesstoken.User;
                info.Period.Value = obj.Period.Value;
                info.Cycle.Code = obj.Period.sCycle;

                object newvalue = null;
                object oldvalue = null;

                // The start marker carries the edited USERID as NewValue and the new user name as
                // OldValue; self-edits get no markers.
                if (accesstoken.User.Trim() != obj.Up.USERID.Trim())
                {
                    //Audit insert
                    info.TableName = "";
                    info.NewValue = obj.Up.USERID;
                    info.OldValue = obj.Up.USER_NAME;
                    info.FieldName = "--Audit User Setup Start--";
                    DAL.Insert(info, dbconn);
                }

                info.TableName = "User_Profile";

                //audit insert
                newvalue = obj.Up.USER_NAME;
                oldvalue = up.USER_NAME;
                // Every User_Profile field row shares this stamp; only FieldName and the values
                // change between inserts.
                info.TranStamp = Now.AddSeconds(3);
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";

                // Equal strings write nothing; any difference, including case, writes one row.
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    // FieldName carries the column and the edited user ID, for example "USER_NAME
                    // (u1)".
                    info.FieldName = "USER_NAME" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                // ConvertDate overwrites both values with dd/MM/yyyy text, or empty text for an
                // unset date, so two unset dates compare equal.
                ConvertDate(ref oldvalue, ref newvalue, up.PW_EXPIRY_DATE.ToShortDateString(), obj.Up.PW_EXPIRY_DATE.ToShortDateString());

                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "PW_EXPIRY_DATE" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                ConvertDate(ref oldvalue, ref newvalue, up.PW_EFF_DATE.ToShortDateString(), obj.Up.PW_EFF_DATE.ToShortDateString());

                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "PW_EFF_DATE" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                ConvertDate(ref oldvalue, ref newvalue, up.CANCEL_DATE.ToShortDateString(), obj.Up.CANCEL_DATE.ToShortDateString());

                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "CANCEL_DATE" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                // Numbers and chars are boxed and compared through ToString, so 3 against 3 writes
                // nothing and 'T' against 'F' writes one row.
                newvalue = obj.Up.PW_RENEW_COUNT;
                oldvalue = up.PW_RENEW_COUNT;
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "PW_RENEW_COUNT" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                newvalue = obj.Up.ISLOCK;
                oldvalue = up.ISLOCK;
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "ISLOCK" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                // EDIT_BLIST is compared only for this Customize_Company value, the same condition
                // under which the old value was loaded.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    newvalue = obj.Uap.EditBlackList;
                    oldvalue = uap.EditBlackList;
                    if (newvalue == null) newvalue = "";
                    if (oldvalue == null) oldvalue = "";
                    if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                    {
                        info.NewValue = newvalue.ToString().Trim();
                        info.OldValue = oldvalue.ToString().Trim();
                        info.FieldName = "EDIT_BLIST" + " (" + UserID + ")";
                        DAL.Insert(info, dbconn);
                    }
                }
                // Contact fields are audited only when the new data has Is2FA set. A new mobile of
                // "+" against an empty stored value counts as unchanged, so an empty prefix alone
                // is not logged.
                if (obj.Uap.Is2FA)
                {
                    newvalue = obj.Uap.MobileNumber.Trim();
                    oldvalue = uap.MobileNumber.Trim();
                    if (newvalue == null) newvalue = "";
                    if (oldvalue == null) oldvalue = "";
                    if (newvalue.ToString().Trim() == "+" && oldvalue.ToString().Trim() == "")
                    {
                        newvalue = "";
                        oldvalue = "";
                    }
                    if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                    {
                        info.NewValue = newvalue.ToString().Trim();
                        info.OldValue = oldvalue.ToString().Trim();
                        info.FieldName = "MOBILE_PHONE" + " (" + UserID + ")";
                        DAL.Insert(info, dbconn);
                    }

                    newvalue = obj.Uap.CountryCodeMobile.Trim();
                    oldvalue = uap.CountryCodeMobile.Trim();
                    if (newvalue == null) newvalue = "";
                    if (oldvalue == null) oldvalue = "";
                    if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                    {
                        info.NewValue = newvalue.ToString().Trim();
                        info.OldValue = oldvalue.ToString().Trim();
                        info.FieldName = "COUNTRY_CODE_PHONE" + " (" + UserID + ")";
                        DAL.Insert(info, dbconn);
                    }

                    newvalue = obj.Uap.Email.Trim();
                    oldvalue = uap.Email.Trim();
                    if (newvalue == null) newvalue = "";
                    if (oldvalue == null) oldvalue = "";
                    if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                    {
                        info.NewValue = newvalue.ToString().Trim();
                        info.OldValue = oldvalue.ToString().Trim();
                        info.FieldName = "EMAIL_AC_NO" + " (" + UserID + ")";
                        DAL.Insert(info, dbconn);
                    }
                }

                // Always audited, with no company or 2FA condition.
                newvalue = obj.Uap.IsAllowApiSubmission.Trim();
                oldvalue = uap.IsAllowApiSubmission.Trim();
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "IS_ALLOW_API" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                newvalue = obj.Uap.IsEnabledDataEntryInModifyWithHideWage.Trim();
                oldvalue = uap.IsEnabledDataEntryInModifyWithHideWage.Trim();
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "IS_HIDE_WAGE_ENTRY" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                newvalue = obj.Uap.IsEnableDataEntryCareer.Trim();
                oldvalue = uap.IsEnableDataEntryCareer.Trim();
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "IS_HIDE_WAGE_CAREER" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                // These flags are compared only for this Customize_Company value, which is also
                // the only case in which the old values were loaded.
                if (accesstoken.Customize_Company == "MELRETRA")
                {
                    newvalue = obj.Uap.IsEnableSFTPTransfer.Trim();
                    oldvalue = uap.IsEnableSFTPTransfer.Trim();
                    if (newvalue == null) newvalue = "";
                    if (oldvalue == null) oldvalue = "";
                    if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                    {
                        info.NewValue = newvalue.ToString().Trim();
                        info.OldValue = oldvalue.ToString().Trim();
                        info.FieldName = "IS_ENABLE_SFTP_TRANSFER" + " (" + UserID + ")";
                        DAL.Insert(info, dbconn);
                    }

                    newvalue = obj.Uap.IsEnablePayslipXML.Trim();
                    oldvalue = uap.IsEnablePayslipXML.Trim();
                    if (newvalue == null) newvalue = "";
                    if (oldvalue == null) oldvalue = "";
                    if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                    {
                        info.NewValue = newvalue.ToString().Trim();
                        info.OldValue = oldvalue.ToString().Trim();
                        info.FieldName = "IS_ENABLE_PAYSLIP_XML" + " (" + UserID + ")";
                        DAL.Insert(info, dbconn);
                    }

                    newvalue = obj.Uap.IsEnableIRASXML.Trim();
                    oldvalue = uap.IsEnableIRASXML.Trim();
                    if (newvalue == null) newvalue = "";
                    if (oldvalue == null) oldvalue = "";
                    if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                    {
                        info.NewValue = newvalue.ToString().Trim();
                        info.OldValue = oldvalue.ToString().Trim();
                        info.FieldName = "IS_ENABLE_IRAS_XML" + " (" + UserID + ")";
                        DAL.Insert(info, dbconn);
                    }
                }

                // A new Audit object with a +2 s stamp starts the USER_ACCESS_PROFILE group; the
                // values set above do not carry over.
                info = new Audit();
                info.Operation = "UPDATE";
                info.Description = "Update User Setup";
                info.TranStamp = Now.AddSeconds(2);
                info.User.UserID = accesstoken.User;
                info.Period.Value = obj.Period.Value;
                info.Cycle.Code = obj.Period.sCycle;
                info.TableName = "USER_ACCESS_PROFILE";

                newvalue = obj.Uap.EMP_NO;
                oldvalue = uap.EMP_NO;
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "EMP_NO" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                newvalue = obj.Uap.WAGE_QUERY;
                oldvalue = uap.WAGE_QUERY;
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "WAGE_QUERY" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                newvalue = obj.Uap.MODULE_ADMIN;
                oldvalue = uap.MODULE_ADMIN;
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "MODULE_ADMIN" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                newvalue = obj.Uap.ACCESS_QUERY;
                oldvalue = uap.ACCESS_QUERY;
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "ACCESS_QUERY" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                newvalue = obj.Uap.IS_RESTRICT_USRE;
                oldvalue = uap.IS_RESTRICT_USRE;
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "IS_RESTRICT_USRE" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                newvalue = obj.Uap.LOCK_BASIC;
                oldvalue = uap.LOCK_BASIC;
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "LOCK_BASIC" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                newvalue = obj.Uap.IS_AUTOPROMT_RPT;
                oldvalue = uap.IS_AUTOPROMT_RPT;
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "IS_AUTOPROMT_RPT" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                newvalue = obj.Uap.DISABLE_UPDATE_SALARY;
                oldvalue = uap.DISABLE_UPDATE_SALARY;
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "DISABLE_UPDATE_SALARY" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                newvalue = obj.Uap.SHOW_AUTOPROMT_BY;
                oldvalue = uap.SHOW_AUTOPROMT_BY;
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "SHOW_AUTOPROMPT_BY" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                // The bool compares as its "True"/"False" text, and that text is what is stored.
                newvalue = obj.Uap.IsMaskedByUserId;
                oldvalue = uap.IsMaskedByUserId;
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "MASKED_NRIC" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                // A password change is logged as "Reset password." with no old value, so the
                // password itself never reaches the audit.
                if (obj.Up.USER_PW != string.Empty)
                {
                    info.NewValue = "Reset password.";
                    info.OldValue = "";
                    info.FieldName = "USER_PW" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                // A new Audit object with a +1 s stamp for the group membership change.
                info = new Audit();
                info.Operation = "UPDATE";
                info.Description = "Update User Setup";
                info.TranStamp = Now.AddSeconds(1);
                info.User.UserID = accesstoken.User;
                info.Period.Value = obj.Period.Value;
                info.Cycle.Code = obj.Period.sCycle;
                info.TableName = "GROUP_PROFILE";

                newvalue = obj.Gup.GROUP_ID;
                oldvalue = gup.GROUP_ID;
                if (newvalue == null) newvalue = "";
                if (oldvalue == null) oldvalue = "";
                if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                {
                    info.NewValue = newvalue.ToString().Trim();
                    info.OldValue = oldvalue.ToString().Trim();
                    info.FieldName = "GROUP_ID" + " (" + UserID + ")";
                    DAL.Insert(info, dbconn);
                }

                // The end marker has the base stamp, the earliest of this audit.
                info = new Audit();
                info.Operation = "UPDATE";
                info.Description = "Update User Setup";
                info.TranStamp = Now;
                info.User.UserID = accesstoken.User;
                info.Period.Value = obj.Period.Value;
                info.Cycle.Code = obj.Period.sCycle;
                info.TableName = "";

                // The same self-edit rule as the start marker, so markers come in pairs.
                if (accesstoken.User.Trim() != obj.Up.USERID.Trim())
                {
                    info.NewValue = obj.Up.USERID;
                    info.OldValue = obj.Up.USER_NAME;
                    info.FieldName = "--Audit User Setup End--";
                    DAL.Insert(info, dbconn);
                }

                if (NewOpen)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }//end function

        /// <summary>
        /// Logs a copied user with the new USERID as NewValue and the source user as OldValue.
        /// </summary>
        public void AuditCopyUser(UserSetupBO obj, string oldUser, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool NewOpen = false;

            try
            {
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }
                AuditDAL DAL = new AuditDAL();
                Audit info = new Audit();

                info.Operation = "INSERT";
                info.TranStamp = System.DateTime.Now;
                info.User.UserID = accesstoken.User;
                info.Period.Value = obj.Period.Value;
                info.Cycle.Code = obj.Period.sCycle;
                info.Description = "Copy User.";
                info.TableName = "User_Profile";
                info.Otherdesciption = "Role: " + obj.Gup.GROUP_ID;
                info.FieldName = "USERID";
                info.NewValue = obj.Up.USERID;
                info.OldValue = oldUser;
                DAL.Insert(info, dbconn);

                if (NewOpen)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }
        /// <summary>
        /// Turns two date strings into dd/MM/yyyy text for audit comparison, with the default
        /// DateTime becoming empty text. Callers pass ToShortDateString output, which
        /// Convert.ToDateTime parses back under the same current culture. A null string leaves its
        /// ref value unchanged.
        /// </summary>
        protected void ConvertDate(ref object olddate, ref object newdate, string oldvalue, string newvalue)
        {
            if (newvalue != null)
            {
                // Comparing with new DateTime() treats an unset date as empty text rather than as
                // a real date.
                if (Convert.ToDateTime(newvalue) != new DateTime())
                    newdate = Convert.ToDateTime(newvalue).ToString("dd/MM/yyyy");
                else
                    newdate = "";
            }

            if (oldvalue != null)
            {
                if (Convert.ToDateTime(oldvalue) != new DateTime())
                    olddate = Convert.ToDateTime(oldvalue).ToString("dd/MM/yyyy");
                else
                    olddate = "";
            }
        }

        /// <summary>
        /// For every stored menu row of the first entry's group and profile, finds the new entry
        /// with the same PARENT_ID and NODE_ID and writes one row per changed ALLOW_ flag,
        /// described as "Menu Setup_" plus the role name and carrying the menu WORD. Stored rows
        /// without a match, and new entries without a stored row, produce nothing. The group needs
        /// a GROUP_PROFILE_MASTER row, since Rows[0] is read.
        /// </summary>
        public void AuditUpdateMenu(List<GroupProfileDetail> lstObj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool NewOpen = false;

            try
            {
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }
                Audit info = new Audit();
                AuditDAL DAL = new AuditDAL();
                GroupProfileDetail oldobj = new GroupProfileDetail();
                GroupProfileDetailDAL gpdDAL = new GroupProfileDetailDAL();
                UserDAL userDAL = new UserDAL();
                DataTable dt1 = gpdDAL.LoadByGroupIDAndProfileID(lstObj[0].GROUP_ID, lstObj[0].PROFILE_ID, dbconn);
                DataTable dt2 = userDAL.LoadGROUP_PROFILE_MASTERByGROUP_ID(lstObj[0].GROUP_ID, dbconn);
                string roleName = dt2.Rows[0]["DESCRIPTION"].ToString().Trim();

                // With no stored rows, nothing is audited, so a first-time menu save writes no
                // audit rows.
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        oldobj.ALLOW_ADD = Convert.ToChar(dt1.Rows[i]["ALLOW_ADD"]);
                        oldobj.ALLOW_DELETE = Convert.ToChar(dt1.Rows[i]["ALLOW_DELETE"]);
                        oldobj.ALLOW_EDIT = Convert.ToChar(dt1.Rows[i]["ALLOW_EDIT"]);
                        oldobj.ALLOW_VIEW = Convert.ToChar(dt1.Rows[i]["ALLOW_VIEW"]);
                        oldobj.NODE_ID = Convert.ToInt32(dt1.Rows[i]["NODE_ID"]);
                        oldobj.PARENT_ID = Convert.ToInt32(dt1.Rows[i]["PARENT_ID"]);
                        oldobj.WORD = dt1.Rows[i]["WORD"].ToString().Trim();

                        // A fresh Audit for each stored row keeps one node's values and WORD out
                        // of another node's record.
                        info = new Audit();
                        info.Operation = "UPDATE";
                        info.Description = "Menu Setup_" + roleName;
                        info.TranStamp = System.DateTime.Now;
                        info.User.UserID = accesstoken.User;
                        info.Period.Value = lstObj[0].Period.Value;
                        info.Cycle.Code = lstObj[0].Period.sCycle;
                        info.Otherdesciption = oldobj.WORD;
                        info.TableName = "GROUP_PROFILE_DETAILS";
                        object newvalue = null;
                        object oldvalue = null;

                        // oldobj is one object reused across rows, and the lambda reads its
                        // current PARENT_ID and NODE_ID, so each pass matches the row just loaded.
                        GroupProfileDetail obj = lstObj.Find(x => x.PARENT_ID == oldobj.PARENT_ID && x.NODE_ID == oldobj.NODE_ID);
                        // A stored node missing from the new list writes no audit, even though the
                        // save removes it.
                        if (obj == null)
                        {
                            
                        }
                        else
                        {
                            newvalue = obj.ALLOW_VIEW;
                            oldvalue = oldobj.ALLOW_VIEW;
                            if (newvalue == null) newvalue = "";
                            if (oldvalue == null) oldvalue = "";

                            // Each flag is compared on its own, so a node with two changed flags
                            // yields two rows.
                            if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                            {
                                info.NewValue = newvalue.ToString().Trim();
                                info.OldValue = oldvalue.ToString().Trim();
                                info.FieldName = "ALLOW_VIEW";
                                DAL.Insert(info, dbconn);
                            }

                            newvalue = obj.ALLOW_EDIT;
                            oldvalue = oldobj.ALLOW_EDIT;
                            if (newvalue == null) newvalue = "";
                            if (oldvalue == null) oldvalue = "";
                            if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                            {
                                info.NewValue = newvalue.ToString().Trim();
                                info.OldValue = oldvalue.ToString().Trim();
                                info.FieldName = "ALLOW_EDIT";
                                DAL.Insert(info, dbconn);
                            }

                            newvalue = obj.ALLOW_DELETE;
                            oldvalue = oldobj.ALLOW_DELETE;
                            if (newvalue == null) newvalue = "";
                            if (oldvalue == null) oldvalue = "";
                            if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                            {
                                info.NewValue = newvalue.ToString().Trim();
                                info.OldValue = oldvalue.ToString().Trim();
                                info.FieldName = "ALLOW_DELETE";
                                DAL.Insert(info, dbconn);
                            }

                            newvalue = obj.ALLOW_ADD;
                            oldvalue = oldobj.ALLOW_ADD;
                            if (newvalue == null) newvalue = "";
                            if (oldvalue == null) oldvalue = "";
                            if (newvalue.ToString().CompareTo(oldvalue.ToString()) != 0)
                            {
                                info.NewValue = newvalue.ToString().Trim();
                                info.OldValue = oldvalue.ToString().Trim();
                                info.FieldName = "ALLOW_ADD";
                                DAL.Insert(info, dbconn);
                            }
                        }
                    }   // end for
                }

                if (NewOpen)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception exc)
            {
                if (NewOpen)
                {
                    dbconn.TransRollback();
                }
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Always opens a new connection into dbconn, replacing any connection a caller had set,
        /// and clears dbconn on both the success and the error path. Returns the first row's
        /// SESSIONID, or an empty string when no row matches.
        /// </summary>
        public string GetSessionIDByUserID(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            string sessionId = string.Empty;
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(dbToken);
                var dal = new UserAccessDAL();
                var result = dal.GetSessionIDByUserID(dbconn,param);
                if (result.Rows.Count > 0)
                    sessionId = result.Rows[0]["SESSIONID"].ToString();
                else
                    sessionId = string.Empty;
                dbconn.CloseConnection();
                dbconn = null;
            }
            catch (Exception ex)
            {
                dbconn.CloseConnection();
                dbconn = null;
                throw ex;
            }
            return sessionId;
        }

        /// <summary>
        /// Returns one table of user IDs and names for the profile.
        /// </summary>
        public DataSet LoadUserbyProfileID(string ProfileCode, AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            GroupProfileDAL groupDAL = new GroupProfileDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                ds.Tables.Add(DAL.GetUserIdAndName(ProfileCode, dbconn));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Always opens its own connection. A non-empty ErrMsg on the connection after the DAL call
        /// is raised as an exception, so a failure the DAL records instead of throwing still
        /// reaches the caller. dbconn is closed on both paths but left set.
        /// </summary>
        public void UserSessionUpdateCurrentTime(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                dbconn = new DbConnect();
                dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconn.OpenConnection(dbToken);
                var dal = new UserDAL();
                dal.UserSessionUpdateCurrentTime(dbconn, param);
                if(!string.IsNullOrEmpty(dbconn.ErrMsg))
                {
                    throw new Exception(dbconn.ErrMsg);
                }
                dbconn.CloseConnection();
            }
            catch
            {
                dbconn.CloseConnection();
                throw;
            }
        }


        /// <summary>
        /// Returns one table of the users under UserId within the profile, filtered by ParentID.
        /// </summary>
        public DataSet LoadSupervisorByProfileCodeUserID(string ProfileCode, string UserId, string ParentID, AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            GroupProfileDAL groupDAL = new GroupProfileDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                ds.Tables.Add(DAL.GetUserIdAndNameBySupervisor(ProfileCode, UserId, ParentID, dbconn));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Table 0 is every user when obj.USERID is SUPPORT, otherwise the users under
        /// obj.Uap.USERID. Table 1 is the parent-ID lookup, an empty table when obj.Gup.ParentID
        /// was given. strSupervisor stays empty when ParentID is given or no parent row exists.
        /// </summary>
        public DataSet LoadUserAccessTranfer(UserSetupBO obj, AccessTokenDB accesstoken)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            GroupProfileDAL groupDAL = new GroupProfileDAL();
            GroupUserProfileDAL gupDAL = new GroupUserProfileDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                DataTable dt = new DataTable();
                string strSupervisor = string.Empty;

                if (obj.Gup.ParentID.Trim() == string.Empty)
                {
                    dt = DAL.GetParentID(obj.Uap.PROFILE_ID, accesstoken.User, dbconn);
                    if (dt != null && dt.Rows.Count > 0)
                        strSupervisor = dt.Rows[0]["PARENT_ID"].ToString().Trim();
                }

                if (obj.USERID == "SUPPORT")
                    ds.Tables.Add(DAL.GetUserAll(dbconn));
                else
                    ds.Tables.Add(DAL.GetUserIdAndNameBySupervisor(obj.Uap.PROFILE_ID, obj.Uap.USERID, strSupervisor, dbconn));

                ds.Tables.Add(dt);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns two tables: the user's supervisor data at index 0 and the user's parent ID for
        /// the profile at index 1.
        /// </summary>
        public DataSet GetSupervisorByUserID(UserProfile obj, AccessTokenDB accesstoken)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            GroupProfileDAL groupDAL = new GroupProfileDAL();
            GroupUserProfileDAL gupDAL = new GroupUserProfileDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                ds.Tables.Add(DAL.GetSupervisorByUser(obj, dbconn));
                ds.Tables.Add(gupDAL.GetParentID(obj.USERID, obj.PROFILE_ID, dbconn));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Moves a user under a new supervisor, or hands the user's subordinates to one, then
        /// renumbers levels and re-propagates inherited access queries. Flag "C" changes the user's
        /// own level and supervisor; any other flag reassigns the direct subordinates to
        /// obj.Up.SUPERVISOR. Four tiers below the user are renumbered: with obj.Gup.Hierarchy 2,
        /// children get 3, then 4, 5 and 6, and deeper users keep their old level. Commit and
        /// rollback here are not guarded by NewOpen.
        /// </summary>
        public void TranferSupervisor(UserSetupBO obj, AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            UserDAL DAL = new UserDAL();
            GroupUserProfileDAL gupDAL = new GroupUserProfileDAL();
            UserAccessDAL uaccuDAL = new UserAccessDAL();
            bool NewOpen = false;

            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }

                if (obj.Flag == "C")
                {
                    gupDAL.UpdateHieararchy(obj.USERID, obj.Gup.Hierarchy, obj.Gup.PROFILE_ID, dbconn);
                    DAL.UpdateSupervisorByUserID(obj.USERID, obj.Up.SUPERVISOR, dbconn);
                }

                // The user's access row moves to the target profile for either flag.
                uaccuDAL.UpdateProfileID(obj.Gup.PROFILE_ID, obj.USERID, dbconn);

                // Children are read after the updates above, on the same transaction.
                DataTable dtChild = DAL.FindChildBySupervisorID(obj.USERID, dbconn);
                DataTable dt = new DataTable();
                DataTable dt2 = new DataTable();
                DataTable dt3 = new DataTable();

                if (dtChild != null && dtChild.Rows.Count > 0)
                {
                    // Children are one level below the level stored for the user: Hierarchy 2
                    // gives 3.
                    int NewHierarchy = obj.Gup.Hierarchy + 1;

                    string strChildUserID = string.Empty;
                    string strChildUserIDRow2 = string.Empty;
                    for (int i = 0; i < dtChild.Rows.Count; i++)
                    {
                        strChildUserID = dtChild.Rows[i]["USERID"].ToString();
                        gupDAL.UpdateHieararchy(strChildUserID, NewHierarchy, obj.Gup.PROFILE_ID, dbconn);
                        // Without "C", each direct child's supervisor becomes obj.Up.SUPERVISOR.
                        if (obj.Flag != "C")
                        {
                            DAL.UpdateSupervisorByUserID(strChildUserID, obj.Up.SUPERVISOR, dbconn);
                        }
                        // Called once per direct child with the same supervisor and user
                        // arguments, so the propagation repeats as many times as there are
                        // children.
                        UpdateAccessQuery(obj.Up.SUPERVISOR, obj.USERID, obj.Flag, dbconn, accesstoken);
                    }

                    for (int i = 0; i < dtChild.Rows.Count; i++)
                    {
                        strChildUserID = dtChild.Rows[i]["USERID"].ToString();
                        DataTable dtc = DAL.FindChildBySupervisorID(strChildUserID, dbconn);
                        if (dtc != null && dtc.Rows.Count > 0)
                        {
                            // Grandchildren sit two levels below the user; they are merged into dt
                            // so that the next tier can be walked.
                            NewHierarchy = obj.Gup.Hierarchy + 2;
                            dt.Merge(dtc);
                            for (int j = 0; j < dtc.Rows.Count; j++)
                            {
                                strChildUserID = dtc.Rows[j]["USERID"].ToString();
                                gupDAL.UpdateHieararchy(strChildUserID, NewHierarchy, obj.Gup.PROFILE_ID, dbconn);
                            }

                            UpdateAccessQuery(obj.Up.SUPERVISOR, obj.USERID, obj.Flag, dbconn, accesstoken);
                        }
                    }

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int k = 0; k < dt.Rows.Count; k++)
                        {
                            strChildUserIDRow2 = dt.Rows[k]["USERID"].ToString();
                            DataTable dtc2 = DAL.FindChildBySupervisorID(strChildUserIDRow2, dbconn);
                            if (dtc2 != null && dtc2.Rows.Count > 0)
                            {
                                // Third tier below the user; these users are merged into dt2 for
                                // the last pass.
                                NewHierarchy = obj.Gup.Hierarchy + 3;
                                dt2.Merge(dtc2);
                                for (int l = 0; l < dtc2.Rows.Count; l++)
                                {
                                    strChildUserIDRow2 = dtc2.Rows[l]["USERID"].ToString();
                                    gupDAL.UpdateHieararchy(strChildUserIDRow2, NewHierarchy, obj.Gup.PROFILE_ID, dbconn);
                                }

                                UpdateAccessQuery(obj.Up.SUPERVISOR, obj.USERID, obj.Flag, dbconn, accesstoken);
                            }
                        }
                    }

                    if (dt2 != null && dt2.Rows.Count > 0)
                    {
                        for (int m = 0; m < dt2.Rows.Count; m++)
                        {
                            strChildUserIDRow2 = dt2.Rows[m]["USERID"].ToString();
                            // The fourth tier is only renumbered and is not collected, so users
                            // further down keep their levels.
                            dt3 = DAL.FindChildBySupervisorID(strChildUserIDRow2, dbconn);
                            if (dt3 != null && dt3.Rows.Count > 0)
                            {
                                NewHierarchy = obj.Gup.Hierarchy + 4;
                                for (int n = 0; n < dt3.Rows.Count; n++)
                                {
                                    strChildUserIDRow2 = dt3.Rows[n]["USERID"].ToString();
                                    gupDAL.UpdateHieararchy(strChildUserIDRow2, NewHierarchy, obj.Gup.PROFILE_ID, dbconn);
                                }

                                UpdateAccessQuery(obj.Up.SUPERVISOR, obj.USERID, obj.Flag, dbconn, accesstoken);
                            }
                        }
                    }
                }

                dbconn.TransCommit();
            }
            catch (Exception exc)
            {
                dbconn.TransRollback();
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Copies a parent user's query details down a chain of users. The first step takes
        /// ChildUser's own access row for Flag "C", otherwise the first user under ChildUser, and
        /// runs only when the parent has details and that row exists. Each later step makes the
        /// previous child the parent and takes the first user it supervises. That user's details
        /// are cleared with DeleteByUserIdAndUserSQLIsEmpty and the parent's rows are inserted
        /// through InsertChild. The chain covers at most five users and follows only the first row
        /// at each level.
        /// </summary>
        protected void UpdateAccessQuery(string ParentUser, string ChildUser, string Flag, DbConnect dbconn, AccessToken accesstoken)
        {
            ReportDetailDAL ddal = new ReportDetailDAL();
            UserAccessDAL uaccuDAL = new UserAccessDAL();
            ReportMainDAL rdal = new ReportMainDAL();
            EmployeeDAL empDAL = new EmployeeDAL();
            ReportMainDAL rDAL = new ReportMainDAL();
            string itemID = string.Empty;
            string groupID = string.Empty;

            DataTable dt1 = ddal.GetReportDetailByUserID(ParentUser, dbconn);
            DataTable dt2 = new DataTable();
            // The Flag picks the source of the first child's row: "C" reads ChildUser's own access
            // row, other flags the first user ChildUser supervises.
            DataTable dt = Flag == "C" ? uaccuDAL.LoadDataByUser(ChildUser, dbconn) : uaccuDAL.LoadDataBySupervisour(ChildUser, dbconn);

            if (dt1 != null && dt1.Rows.Count > 0)
            {
                groupID = string.Empty;

                if (dt != null && dt.Rows.Count > 0)
                {
                    // REPORTID from the child's access row is the report rebuilt by InsertChild,
                    // which is always called with type "U" here.
                    int wageID = Convert.ToInt32(dt.Rows[0]["REPORTID"]);
                    ChildUser = dt.Rows[0]["USERID"].ToString();
                    ddal.DeleteByUserIdAndUserSQLIsEmpty(ChildUser, dbconn);
                    InsertChild(dt1, "U", wageID, ParentUser, ChildUser, ddal, uaccuDAL, rDAL, dbconn, accesstoken);
                    // groupID carries the user just updated into the next block.
                    groupID = ChildUser;
                }
            }

            // An empty groupID ends the chain, so every remaining block is skipped.
            if (groupID != string.Empty)
            {
                DataTable dtReportID = uaccuDAL.LoadDataBySupervisour(groupID, dbconn);
                ParentUser = groupID;
                groupID = string.Empty;
                if (dtReportID != null && dtReportID.Rows.Count > 0)
                {
                    int id = Convert.ToInt32(dtReportID.Rows[0]["REPORTID"]);
                    ChildUser = dtReportID.Rows[0]["USERID"].ToString();
                    DataTable dt2UP = ddal.GetReportDetailByUserID(ParentUser, dbconn);

                    ddal.DeleteByUserIdAndUserSQLIsEmpty(ChildUser, dbconn);
                    InsertChild(dt2UP, "U", id, ParentUser, ChildUser, ddal, uaccuDAL, rDAL, dbconn, accesstoken);
                    groupID = ChildUser;
                }
            }

            if (groupID != string.Empty)
            {
                DataTable dtReportID = uaccuDAL.LoadDataBySupervisour(groupID, dbconn);
                ParentUser = groupID;
                groupID = string.Empty;
                if (dtReportID != null && dtReportID.Rows.Count > 0)
                {
                    int id = Convert.ToInt32(dtReportID.Rows[0]["REPORTID"]);
                    ChildUser = dtReportID.Rows[0]["USERID"].ToString();
                    DataTable dt2UP = ddal.GetReportDetailByUserID(ParentUser, dbconn);

                    ddal.DeleteByUserIdAndUserSQLIsEmpty(ChildUser, dbconn);
                    InsertChild(dt2UP, "U", id, ParentUser, ChildUser, ddal, uaccuDAL, rDAL, dbconn, accesstoken);
                    groupID = ChildUser;
                }
            }

            if (groupID != string.Empty)
            {
                DataTable dtReportID = uaccuDAL.LoadDataBySupervisour(groupID, dbconn);
                ParentUser = groupID;
                groupID = string.Empty;
                if (dtReportID != null && dtReportID.Rows.Count > 0)
                {
                    int id = Convert.ToInt32(dtReportID.Rows[0]["REPORTID"]);
                    ChildUser = dtReportID.Rows[0]["USERID"].ToString();
                    DataTable dt2UP = ddal.GetReportDetailByUserID(ParentUser, dbconn);

                    ddal.DeleteByUserIdAndUserSQLIsEmpty(ChildUser, dbconn);
                    InsertChild(dt2UP, "U", id, ParentUser, ChildUser, ddal, uaccuDAL, rDAL, dbconn, accesstoken);
                    groupID = ChildUser;
                }
            }

            if (groupID != string.Empty)
            {
                DataTable dtReportID = uaccuDAL.LoadDataBySupervisour(groupID, dbconn);
                ParentUser = groupID;
                groupID = string.Empty;
                if (dtReportID != null && dtReportID.Rows.Count > 0)
                {
                    int id = Convert.ToInt32(dtReportID.Rows[0]["REPORTID"]);
                    ChildUser = dtReportID.Rows[0]["USERID"].ToString();
                    DataTable dt2UP = ddal.GetReportDetailByUserID(ParentUser, dbconn);

                    ddal.DeleteByUserIdAndUserSQLIsEmpty(ChildUser, dbconn);
                    InsertChild(dt2UP, "U", id, ParentUser, ChildUser, ddal, uaccuDAL, rDAL, dbconn, accesstoken);
                    groupID = ChildUser;
                }
            }

            if (groupID != string.Empty)
            {
                DataTable dtReportID = uaccuDAL.LoadDataBySupervisour(groupID, dbconn);
                ParentUser = groupID;
                groupID = string.Empty;
                if (dtReportID != null && dtReportID.Rows.Count > 0)
                {
                    int id = Convert.ToInt32(dtReportID.Rows[0]["REPORTID"]);
                    ChildUser = dtReportID.Rows[0]["USERID"].ToString();
                    DataTable dt2UP = ddal.GetReportDetailByUserID(ParentUser, dbconn);

                    ddal.DeleteByUserIdAndUserSQLIsEmpty(ChildUser, dbconn);
                    InsertChild(dt2UP, "U", id, ParentUser, ChildUser, ddal, uaccuDAL, rDAL, dbconn, accesstoken);
                    groupID = ChildUser;
                }
            }
        }

        /// <summary>
        /// Appends the parent's query rows to the child, renumbers the child's own rows, and
        /// rebuilds the child's query string. Each parent row gets FIELDID i+1 and USERSQL set to
        /// the parent user's ID. When rows carry USERSQL, the first gets LEFTFLAG "(" and the last
        /// RIGHTFLAG ")", and the others an empty RIGHTFLAG: three such rows give right flags "",
        /// "", ")".
        /// </summary>
        protected void InsertChild(DataTable dt_parent, string ReportType, int ReportID, string ParentUser, string ChildUser
                    , ReportDetailDAL rptD, UserAccessDAL uaDAL, ReportMainDAL rmDAL, DbConnect dbconn, AccessToken accesstoken)
        {
            for (int i = 0; i < dt_parent.Rows.Count; i++)
            {
                List<ReportCodeM> lsrcm = new List<ReportCodeM>();
                ReportCodeM rcm = new ReportCodeM();

                rcm.REPORTID = ReportID;
                // Inherited rows are numbered 1, 2, 3 in parent order, regardless of the parent's
                // own FIELDID.
                rcm.FIELDID = (i + 1).ToString();
                rcm.USERID = ChildUser;
                rcm.TABLENAME = dt_parent.Rows[i]["TABLENAME"].ToString();
                if (i == 0 && dt_parent.Rows[i]["USERSQL"].ToString().Trim() != string.Empty)
                    rcm.LEFTFLAG = "(";
                else
                    rcm.LEFTFLAG = dt_parent.Rows[i]["LEFTFLAG"].ToString();
                rcm.COLUMNNAME = dt_parent.Rows[i]["COLUMNNAME"].ToString();
                rcm.HEADER = dt_parent.Rows[i]["HEADER"].ToString();
                rcm.OPERATEFLAG = dt_parent.Rows[i]["OPERATEFLAG"].ToString();
                rcm.FIELDTYPE = dt_parent.Rows[i]["FIELDTYPE"].ToString();
                rcm.FIELDVALUE = dt_parent.Rows[i]["FIELDVALUE"].ToString();
                if (i == dt_parent.Rows.Count - 1 && dt_parent.Rows[i]["USERSQL"].ToString().Trim() != string.Empty)
                    rcm.RIGHTFLAG = ")";
                else if (dt_parent.Rows[i]["USERSQL"].ToString().Trim() != string.Empty)
                    rcm.RIGHTFLAG = "";
                else
                    rcm.RIGHTFLAG = dt_parent.Rows[i]["RIGHTFLAG"].ToString();

                rcm.CODEFLAG = dt_parent.Rows[i]["CODEFLAG"].ToString();
                rcm.RELTYPE = dt_parent.Rows[i]["RELTYPE"].ToString();
                rcm.COLUMNNAME = dt_parent.Rows[i]["COLUMNNAME"].ToString();
                // USERSQL is overwritten with the parent user's ID, which is what separates
                // inherited rows from the child's own.
                rcm.USERSQL = ParentUser;
                rcm.CODETYPE = dt_parent.Rows[i]["CODETYPE"].ToString();

                rptD.InsertReportDetailFromQueryExpert(rcm, dbconn);
            }

            // Child rows with an empty USERSQL are renumbered by their position among all returned
            // rows: with two inherited rows first, the child's own row at position 2 gets field
            // number 3.
            DataTable dtCRD = rptD.GetReportDetailByUserID(ChildUser, dbconn);

            if (dtCRD != null && dtCRD.Rows.Count > 0)
            {
                for (int j = 0; j < dtCRD.Rows.Count; j++)
                {
                    int FieldNumber = j + 1;
                    int ID = Convert.ToInt32(dtCRD.Rows[j]["ID"]);

                    if (dtCRD.Rows[j]["USERSQL"].ToString().Trim() != string.Empty)
                        continue;

                    rptD.UpdateFieldNumber(ID, FieldNumber, dbconn);
                }
            }

            // Runs once after renumbering, with both the parent and the child user.
            rptD.GetTopOneByUserSQLAndUpdate(ParentUser, ChildUser, dbconn);

            // With a report ID, QueryBuilder rebuilds the query text. "W" and "U" store it on the
            // access profile with QUERY_TYPE "Q" and "Y"; "Q" stores it on the report, flagged to
            // write an empty string when the builder reports an empty query. A report ID of 0
            // skips the rebuild.
            if (ReportID > 0)
            {
                // The builder is constructed on this connection, so it reads the rows just
                // inserted.
                ReportDetailBAL rbal = new ReportDetailBAL(dbconn);
                ReportCodeM rc = new ReportCodeM();
                bool isEmpty = false;
                rc.REPORTID = ReportID;
                rc.QUERYSTRING = rbal.QueryBuilder(rc, ref isEmpty, accesstoken);
                rc.USERID = ChildUser;
                rc.REPORTYTPE = ReportType;
                if (ReportType != "Q")
                {
                    if (ReportType == "W")
                        rc.QUERY_TYPE = "Q";
                    if (ReportType == "U")
                        rc.QUERY_TYPE = "Y";

                    uaDAL.UpdateUserAccessProfileFromQueryExpert(rc, dbconn);
                }
                else
                {
                    if (isEmpty) rc.IsUpdateEmptyString = true;

                    rmDAL.UpdateQueryString(rc, dbconn);
                }
            }
        }

        /// <summary>
        /// Returns the employee's configured roles plus a module/flow table. With both modules and
        /// roles, each module gets the employee's FLOW rows for it, or defaults when it has none:
        /// Training gets lna, plan and review, and any other module one row whose FLOW is its
        /// lower-cased MODULE_ID. Without roles, the active Training row's FLOW becomes lna and
        /// plan and review rows are added to the module table. Table 1 is the built table when it
        /// has rows, otherwise the module table.
        /// </summary>
        public DataSet LoadCfgRoleByEmpNo(string EmpNo, AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            RoleDAL roleDAL = new RoleDAL();
            UserDAL DAL = new UserDAL();

            // The connection opens outside the try and is closed but not cleared after it; an
            // exception skips that close.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            if (dbconn == null)
            {

                dbconn = new DbConnect();
                dbconn.OpenConnection(dbToken);

            }
            try
            {
                DataTable dtModule = DAL.GetModuleTimesSolution(dbconn);
                // Clone copies the module table's columns but none of its rows; ROLE is then added
                // as an extra column.
                DataTable dtRole = dtModule.Clone();

                dtRole.Columns.Add(new DataColumn("ROLE", typeof(string)));
                DataTable dt1 = roleDAL.LoadDistinctCfgRoleByEmpNo(EmpNo, dbconn);
                if (dtModule != null && dtModule.Rows.Count > 0 && dt1 != null && dt1.Rows.Count > 0)
                {
                    for (int i = 0; i < dtModule.Rows.Count; i++)
                    {
                        // The module ID is placed between single quotes in the Select filter
                        // expression.
                        DataRow[] rows = dt1.Select("MODULE = '" + dtModule.Rows[i]["MODULE_ID"].ToString().Trim() + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            DataTable dtx = rows.CopyToDataTable();

                            for (int k = 0; k < dtx.Rows.Count; k++)
                            {
                                DataRow dr1 = dtRole.NewRow();
                                dr1["MODULE_ID"] = dtx.Rows[k]["MODULE"];
                                dr1["FLOW"] = dtx.Rows[k]["FLOW"];
                                dtRole.Rows.Add(dr1);
                            }

                        }
                        else
                        {
                            // The Training check is case-insensitive, while the Select filters
                            // further down use the literal 'Training'.
                            if (dtModule.Rows[i]["MODULE_ID"].ToString().Trim().ToLower() == "training")
                            {

                                DataRow dr1 = dtRole.NewRow();

                                dr1["MODULE_ID"] = dtModule.Rows[i]["MODULE_ID"].ToString().Trim();
                                dr1["FLOW"] = "lna";
                                dtRole.Rows.Add(dr1);

                                dr1 = dtRole.NewRow();
                                dr1["MODULE_ID"] = dtModule.Rows[i]["MODULE_ID"].ToString().Trim();
                                dr1["FLOW"] = "plan";
                                dtRole.Rows.Add(dr1);

                                dr1 = dtRole.NewRow();
                                dr1["MODULE_ID"] = dtModule.Rows[i]["MODULE_ID"].ToString().Trim();
                                dr1["FLOW"] = "review";
                                dtRole.Rows.Add(dr1);

                            }
                            else
                            {
                                DataRow dr1 = dtRole.NewRow();

                                dr1["MODULE_ID"] = dtModule.Rows[i]["MODULE_ID"].ToString().Trim();
                                // The default flow of a module without roles is its own ID in
                                // lower case.
                                dr1["FLOW"] = dtModule.Rows[i]["MODULE_ID"].ToString().ToLower().Trim();
                                dtRole.Rows.Add(dr1);
                            }
                        }
                    }

                    // Adds any of the three Training flows still missing when the first Training
                    // row in the built table has ISACTIVE "1".
                    DataRow[] rowsx = dtRole.Select("MODULE_ID = 'Training'");
                    if (rowsx != null && rowsx.Length > 0 && rowsx[0]["ISACTIVE"].ToString().Trim() == "1")
                    {
                        DataRow[] rows = dtRole.Select("MODULE_ID = 'Training' AND FLOW = 'lna'");
                        if (rows == null || rows.Length == 0)
                        {
                            DataRow dr1 = dtRole.NewRow();
                            dr1["MODULE_ID"] = "Training";
                            dr1["FLOW"] = "lna";
                            dtRole.Rows.Add(dr1);
                        }

                        rows = dtRole.Select("MODULE_ID = 'Training' AND FLOW = 'plan'");
                        if (rows == null || rows.Length == 0)
                        {
                            DataRow dr1 = dtRole.NewRow();
                            dr1["MODULE_ID"] = "Training";
                            dr1["FLOW"] = "plan";
                            dtRole.Rows.Add(dr1);
                        }

                        rows = dtRole.Select("MODULE_ID = 'Training' AND FLOW = 'review'");
                        if (rows == null || rows.Length == 0)
                        {
                            DataRow dr1 = dtRole.NewRow();
                            dr1["MODULE_ID"] = "Training";
                            dr1["FLOW"] = "review";
                            dtRole.Rows.Add(dr1);
                        }
                    }
                }
                else
                {
                    if ((dtModule != null && dtModule.Rows.Count > 0 && dt1 == null) || dt1.Rows.Count == 0)
                    {
                        // Only an active Training module row is changed: its FLOW becomes lna, and
                        // two new rows add plan and review.
                        DataRow[] rows = dtModule.Select("MODULE_ID = 'Training' AND ISACTIVE=1");
                        if (rows != null && rows.Length > 0)
                        {
                            rows[0]["FLOW"] = "lna";
                            dtModule.AcceptChanges();

                            DataRow dr1 = dtModule.NewRow();
                            dr1["MODULE_ID"] = "Training";
                            dr1["FLOW"] = "plan";
                            dtModule.Rows.Add(dr1);

                            dr1 = dtModule.NewRow();
                            dr1["MODULE_ID"] = "Training";
                            dr1["FLOW"] = "review";
                            dtModule.Rows.Add(dr1);
                        }
                        dtModule.AcceptChanges();
                    }
                }

                // Table 0 is always the role list from LoadCfgRoleByEmpNo; table 1 is chosen
                // below.
                ds.Tables.Add(roleDAL.LoadCfgRoleByEmpNo(EmpNo, dbconn));
                if (dtRole != null && dtRole.Rows.Count > 0)
                    ds.Tables.Add(dtRole);
                else
                    ds.Tables.Add(dtModule);


            }
            catch (Exception exc)
            {
                throw exc;
            }
            dbconn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Returns one table of the user's departments; ProfileData is not used in the lookup.
        /// </summary>
        public DataSet GetDepartmentByUserID(string ProfileData, string UserID, AccessTokenDB accessToken)
        {
            DataSet ds = new DataSet();
            GroupProfileDAL DAL = new GroupProfileDAL();
            bool NewOpen = false;


            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {

                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }
                UserAccessDAL dal = new UserAccessDAL();
                DataTable dt = dal.LoadUserDepartment(UserID, dbconn);
                ds.Tables.Add(dt);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Copies a user, with access profile, query reports and role assignment, from the current
        /// database to TargetDbName, which becomes the CompanyKey of a second token built from the
        /// current one. Source reads use dbconn, and all target writes go through loginDB in one
        /// transaction that commits only at the end. Failures come back as message text, never as
        /// an exception; an empty string means success.
        /// </summary>
        public string TransferUserAccess(string UserID, string RoleID, string ProfileID, string TargetDbName, AccessTokenDB accessToken)
        {
            string error = string.Empty;
            // Created before the try so that finally can always close it, whatever step fails.
            DbConnect loginDB = new DbConnect();
            bool NewOpen = false;
            try
            {
                DbToken srcdbToken = MiscBAL.initsqlserverDbToken(accessToken);
                if (dbconn == null)
                {
                    NewOpen = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(srcdbToken);
                }

                UserDAL DAL = new UserDAL();
                UserAccessDAL accessDAL = new UserAccessDAL();
                GroupUserProfileDAL gupDAL = new GroupUserProfileDAL();
                ReportMainDAL rmDAL = new ReportMainDAL();
                ReportDetailDAL rdDAL = new ReportDetailDAL();

                DataTable dt = new DataTable();
                DataTable dtGroup = new DataTable();
                DataTable dt1 = new DataTable();
                AccessTokenDB desAccessToken = new AccessTokenDB();
                // Every other field of the target token is copied from the source token, so only
                // the database differs.
                desAccessToken.CompanyKey = TargetDbName;
                desAccessToken.Country = accessToken.Country;
                desAccessToken.Customize_Company = accessToken.Customize_Company;
                desAccessToken.IsEncrypt = accessToken.IsEncrypt;
                desAccessToken.IsLargeEmpCount = accessToken.IsLargeEmpCount;
                desAccessToken.IsTimesSolution = accessToken.IsTimesSolution;
                desAccessToken.SqlServer = accessToken.SqlServer;
                desAccessToken.User = accessToken.User;

                DbToken trgdbToken = MiscBAL.initsqlserverDbToken(desAccessToken);
                loginDB.OpenConnection(trgdbToken);
                loginDB.TransBegin();

                DataTable dtt = DAL.LoadUserProfile(UserID, loginDB);
                // An existing user ID in the target stops the transfer before any write.
                if (dtt != null && dtt.Rows.Count > 0)
                {
                    error = "User ID already exist in target database!";
                }
                else
                {
                    // The user's role must already exist in the target for this profile; a user
                    // without a group row skips this check.
                    dt1 = DAL.LoadGroupUserProfile(UserID, ProfileID, dbconn);
                    if (dt1 != null && dt1.Rows.Count > 0)
                    {
                        string strGroup = dt1.Rows[0]["GROUP_ID"].ToString().Trim();
                        dtt = DAL.LoadGroupProfile(strGroup, ProfileID, loginDB);
                        if (dtt == null || dtt.Rows.Count == 0)
                        {
                            error = "Transfer user role not found in target database!";
                        }
                    }
                }

                // Rolls back the empty target transaction and returns the message; finally still
                // closes both connections.
                if (error != string.Empty)
                {
                    loginDB.TransRollback();
                    return error;
                }

                // Both source rows must exist, since Rows[0] of each table is read without a count
                // check.
                dt = DAL.LoadUserProfile(UserID, dbconn);
                
                dt1 = DAL.LoadUserAccessProfile(UserID, dbconn);
                UserProfile user = new UserProfile();
                user.USERID = dt.Rows[0]["USERID"].ToString().Trim();
                user.USER_PW = dt.Rows[0]["USER_PW"].ToString().Trim();
                user.USER_NAME = dt.Rows[0]["USER_NAME"].ToString().Trim();
                user.PW_RENEW_COUNT = dt.Rows[0]["PW_RENEW_COUNT"].ToString() != string.Empty ? Convert.ToInt32(dt.Rows[0]["PW_RENEW_COUNT"]) : 0;
                user.ISLOCK = dt.Rows[0]["ISLOCK"].ToString() != string.Empty ? Convert.ToChar(dt.Rows[0]["ISLOCK"]) : 'F';
                user.PW_ERR_COUNT = dt.Rows[0]["PW_ERR_COUNT"].ToString() != string.Empty ? Convert.ToInt32(dt.Rows[0]["PW_ERR_COUNT"]) : 0;
                user.SUPERVISOR = dt.Rows[0]["SUPERVISOR"].ToString().Trim();
                // CastDate turns blank or year-1900-or-earlier dates into the default DateTime.
                user.CANCEL_DATE = CastDate(dt.Rows[0]["CANCEL_DATE"].ToString());
                user.PW_EXPIRY_DATE = CastDate(dt.Rows[0]["PW_EXPIRY_DATE"].ToString());
                user.PW_EFF_DATE = CastDate(dt.Rows[0]["PW_EFF_DATE"].ToString());
                // The creation date is set to the transfer time rather than copied from the
                // source.
                user.USER_CREATE_DATE = System.DateTime.Now;
                user.PW_LAST_CHANGE = CastDate(dt.Rows[0]["PW_LAST_CHANGE"].ToString());
                user.ACCESS_DATE = CastDate(dt.Rows[0]["ACCESS_DATE"].ToString());
                // A source without an AD_ID column stores "-1" in the target.
                if (dt.Columns.Contains("AD_ID"))
                    user.AdId = dt.Rows[0]["AD_ID"].ToString().Trim();
                else
                    user.AdId = "-1";

                // InsertAll writes the profile row, including the copied password value.
                DAL.InsertAll(user, loginDB);
                

                UserAccessProfile uac = new UserAccessProfile();
                uac.USERID = dt1.Rows[0]["USERID"].ToString().Trim();
                uac.EMP_NO = dt1.Rows[0]["EMP_NO"].ToString().Trim();
                uac.WAGE_QUERY = dt1.Rows[0]["WAGE_QUERY"].ToString() != string.Empty ? Convert.ToChar(dt1.Rows[0]["WAGE_QUERY"]) : 'N';
                uac.REPORTID = CastInt(dt1.Rows[0]["REPORTID"].ToString());
                uac.REPORT_WAGEID = CastInt(dt1.Rows[0]["REPORT_WAGEID"].ToString());
                uac.PROFILE_ID = dt1.Rows[0]["PROFILE_ID"].ToString().Trim();
                uac.ACCESS_QUERY = dt1.Rows[0]["ACCESS_QUERY"].ToString() != string.Empty ? Convert.ToChar(dt1.Rows[0]["ACCESS_QUERY"]) : 'N';
                uac.IS_RESTRICT_USRE = dt1.Rows[0]["IS_RESTRICT_USRE"].ToString() != string.Empty ? Convert.ToChar(dt1.Rows[0]["IS_RESTRICT_USRE"]) : 'N';
                uac.LOCK_BASIC = dt1.Rows[0]["LOCK_BASIC"].ToString() != string.Empty ? Convert.ToBoolean(dt1.Rows[0]["LOCK_BASIC"]) : false;
                uac.IS_AUTOPROMT_RPT = dt1.Rows[0]["IS_AUTOPROMT_RPT"].ToString() != string.Empty ? Convert.ToChar(dt1.Rows[0]["IS_AUTOPROMT_RPT"]) : 'N';
                uac.DISABLE_UPDATE_SALARY = dt1.Rows[0]["DISABLE_UPDATE_SALARY"].ToString() != string.Empty ? Convert.ToChar(dt1.Rows[0]["DISABLE_UPDATE_SALARY"]) : 'N';
                uac.SHOW_AUTOPROMT_BY = dt1.Rows[0]["SHOW_AUTOPROMT_BY"].ToString() != string.Empty ? Convert.ToChar(dt1.Rows[0]["SHOW_AUTOPROMT_BY"]) : 'D';
                // Module and claim admin rights are not carried over: MODULE_ADMIN is cleared and
                // IS_CLAIM_ADMIN is set to 'N'.
                uac.MODULE_ADMIN = "";
                uac.IS_CLAIM_ADMIN = 'N';
                if (accessToken.Customize_Company == "LORREVEX")
                    uac.EditBlackList = dt1.Rows[0]["EDIT_BLIST"].ToString().Trim();
                if (accessToken.Customize_Company == "MELRETRA")
                {
                    uac.IsEnableSFTPTransfer = dt1.Rows[0]["ENABLE_SFTP"].ToString();
                    uac.IsEnablePayslipXML = dt1.Rows[0]["ENABLE_PAYSLIP_XML"].ToString();
                    uac.IsEnableIRASXML = dt1.Rows[0]["ENABLE_IRAS_XML"].ToString();
                }
                uac.IsEnabledDataEntryInModifyWithHideWage = dt1.Rows[0]["IS_HIDE_WAGE_ENTRY"].ToString();
                uac.IsEnableDataEntryCareer = dt1.Rows[0]["IS_HIDE_WAGE_CAREER"].ToString();
                uac.IsAllowApiSubmission = dt1.Rows[0]["IS_ALLOW_API"].ToString();
                uac.MobileNumber = dt1.Rows[0]["MOBILE_PHONE"].ToString();
                uac.CountryCodeMobile = dt1.Rows[0]["COUNTRY_CODE_PHONE"].ToString();
                uac.Email = dt1.Rows[0]["EMAIL_AC_NO"].ToString();

                int LastRPID = 0;
                int LastRPIDW = 0;

                // Report IDs are not reused across databases: a new ID from the target gets a
                // fresh report header, and the source details are copied under it. A source ID of
                // 0 leaves 0 in the copied profile.
                if (uac.REPORTID > 0)
                {
                    LastRPID = rmDAL.GetNewReportID(loginDB);

                    #region Insert Report Main
                    ReportMain report_main_u = new ReportMain();
                    report_main_u.ID = LastRPID;
                    report_main_u.Name = "UQUERY";
                    report_main_u.Description = "USER ACCESS QUERY";
                    report_main_u.Type = "U";
                    report_main_u.Selection = "UQUERY";
                    report_main_u.User.UserID = UserID;
                    report_main_u.IsShared = false;

                    rmDAL.Insert(report_main_u, loginDB);
                    #endregion

                    // The header object is reused with the source ID only to load the source
                    // details on dbconn.
                    report_main_u.ID = uac.REPORTID;
                    DataTable dtur = rdDAL.LoadReportDetailID(report_main_u, dbconn);

                    InsertQueryAccessAndWage(rdDAL, dtur, UserID, LastRPID, loginDB);
                }


                if (uac.REPORT_WAGEID > 0)
                {
                    LastRPIDW = rmDAL.GetNewReportID(loginDB);
                    #region Insert Wage_Main
                    ReportMain report_main_w = new ReportMain();
                    report_main_w.ID = LastRPIDW;
                    report_main_w.Name = "WQUERY";
                    report_main_w.Description = "HIDE WAGE QUERY";
                    report_main_w.Type = "W";
                    report_main_w.Selection = "WQUERY";
                    report_main_w.User.UserID = UserID;
                    report_main_w.IsShared = false;

                    rmDAL.Insert(report_main_w, loginDB);
                    #endregion

                    report_main_w.ID = uac.REPORT_WAGEID;
                    DataTable dtww = rdDAL.LoadReportDetailID(report_main_w, dbconn);

                    InsertQueryAccessAndWage(rdDAL, dtww, UserID, LastRPIDW, loginDB);
                }

                // The copied profile stores the target's new IDs, or 0 when no report existed.
                uac.REPORTID = LastRPID;
                uac.REPORT_WAGEID = LastRPIDW;

                accessDAL.Insert(uac, loginDB);

                dtGroup = gupDAL.GetAll(UserID, ProfileID, dbconn);
                if (dtGroup != null && dtGroup.Rows.Count > 0)
                {
                    GroupUserProfile gup = new GroupUserProfile();
                    gup.GROUP_ID = dtGroup.Rows[0]["GROUP_ID"].ToString();
                    gup.PROFILE_ID = dtGroup.Rows[0]["PROFILE_ID"].ToString();
                    // A blank IS_ACTIVE becomes '0'; only the first group row is copied.
                    gup.IS_ACTIVE = dtGroup.Rows[0]["IS_ACTIVE"].ToString() != string.Empty ? Convert.ToChar(dtGroup.Rows[0]["IS_ACTIVE"]) : '0';
                    gup.USERID = dtGroup.Rows[0]["USERID"].ToString();
                    gup.Hierarchy = CastInt(dtGroup.Rows[0]["HIERARCHY"].ToString());
                    gup.ParentID = dtGroup.Rows[0]["PARENT_ID"].ToString();
                    gupDAL.Insert(gup, loginDB);
                }

                AuditDAL ADAL = new AuditDAL();
                Audit info = new Audit();
                info.NewValue = TargetDbName;
                info.OldValue = accessToken.CompanyKey;
                info.Operation = "Tranfer";
                info.Description = "Tranfer User ID";
                info.Otherdesciption = "Cross Database tranfer";
                info.TranStamp = System.DateTime.Now;
                info.User.UserID = UserID;
                info.Empno = accessToken.User;
                info.TableName = "USER_PROFILE";
                info.FieldName = "USERID";
                // The same audit row goes to both databases; only the target write is inside
                // loginDB's transaction.
                ADAL.Insert(info, dbconn);
                ADAL.Insert(info, loginDB);

                loginDB.TransCommit();
            }
            catch (Exception exc)
            {
                // An exception becomes the returned message instead of propagating, after the
                // target transaction is rolled back.
                error = exc.Message;
                loginDB.TransRollback();
            }
            finally
            {
                loginDB.CloseConnection();
                if (NewOpen)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return error;
        }

        /// <summary>
        /// Copies each detail row as is, including FIELDID, flags and USERSQL, switching only
        /// REPORTID and USERID to the target's values; InsertChild instead renumbers and brackets.
        /// </summary>
        private void InsertQueryAccessAndWage(ReportDetailDAL rdDAL, DataTable dt_parent, string UserID, int reportID,
            DbConnect db)
        {
            for (int i = 0; i < dt_parent.Rows.Count; i++)
            {
                ReportCodeM rcm = new ReportCodeM();

                rcm.REPORTID = reportID;
                rcm.USERID = UserID;
                rcm.TABLENAME = dt_parent.Rows[i]["TABLENAME"].ToString();
                rcm.FIELDID = dt_parent.Rows[i]["FIELDID"].ToString();
                rcm.LEFTFLAG = dt_parent.Rows[i]["LEFTFLAG"].ToString();
                rcm.COLUMNNAME = dt_parent.Rows[i]["COLUMNNAME"].ToString();
                rcm.HEADER = dt_parent.Rows[i]["HEADER"].ToString();
                rcm.OPERATEFLAG = dt_parent.Rows[i]["OPERATEFLAG"].ToString();
                rcm.FIELDTYPE = dt_parent.Rows[i]["FIELDTYPE"].ToString();
                rcm.FIELDVALUE = dt_parent.Rows[i]["FIELDVALUE"].ToString();

                rcm.RIGHTFLAG = dt_parent.Rows[i]["RIGHTFLAG"].ToString();
                rcm.CODEFLAG = dt_parent.Rows[i]["CODEFLAG"].ToString();
                rcm.RELTYPE = dt_parent.Rows[i]["RELTYPE"].ToString();
                rcm.COLUMNNAME = dt_parent.Rows[i]["COLUMNNAME"].ToString();
                rcm.USERSQL = dt_parent.Rows[i]["USERSQL"].ToString();
                rcm.CODETYPE = dt_parent.Rows[i]["CODETYPE"].ToString();

                rdDAL.InsertReportDetailFromQueryExpert(rcm, db);
            }
        }

        /// <summary>
        /// Empty text, and any parsed date whose year is 1900 or earlier, become the default
        /// DateTime; other text must parse or Convert.ToDateTime throws.
        /// </summary>
        private DateTime CastDate(string value)
        {
            if (value == string.Empty)
                return new DateTime();
            else
            {
                DateTime dt = Convert.ToDateTime(value);
                if (dt.Year <= 1900)
                    return new DateTime();
                else
                    return Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Empty text gives 0; any other text must parse as an integer or Convert.ToInt32 throws.
        /// </summary>
        private int CastInt(string value)
        {
            if (value == string.Empty)
                return 0;
            else
                return Convert.ToInt32(value);
        }
    }
}
