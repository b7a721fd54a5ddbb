using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// To interact with User and Database through DBAccessControl table
    /// </summary>
    public class UserDBAccessControlHandler
    {
        /// <summary>
        /// Erro message
        /// </summary>
        public string ErrMsg { get; set; }

        /// <summary>
        /// Get databases that assigned to user.
        /// </summary>
        public List<UserDBAccessControl> UserDBAccessControl { get; set; }

        #region " Constructor "

        /// <summary>
        /// Constructor
        /// </summary>
        public UserDBAccessControlHandler()
        {
            // The list starts empty so Get can hand it back when no rows match instead of
            // returning null.
            UserDBAccessControl = new List<UserDBAccessControl>();
        }

        /// <summary>
        /// Contructor to get User DB Access Control
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="dbConn">Database Connection</param>
        public UserDBAccessControlHandler(string userId, DbConnect dbConn)
        {
            // Start empty first; Get may return this same empty list when the user has no rows.
            UserDBAccessControl = new List<UserDBAccessControl>();
            UserDBAccessControl = Get(userId, dbConn);
        }

        /// <summary>
        /// Contructor to get User DB Access Control
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="dbGroupId">Database Group Id</param>
        /// <param name="dbConn">Database Connection</param>
        public UserDBAccessControlHandler(string userId, string dbGroupId, DbConnect dbConn)
        {
            // Same as above: an empty list stands when the user has nothing in the group.
            UserDBAccessControl = new List<UserDBAccessControl>();
            UserDBAccessControl = Get(userId, dbGroupId, dbConn);
        }

        #endregion

        #region " Methods "

        /// <summary>
        /// Get one or more row of UserDBAccessControl by user Id
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="dbConn">Database Connection</param>
        /// <returns>One or more row of UserDBAccessControl\</returns>
        public List<UserDBAccessControl> Get(string userId, DbConnect dbConn)
        {
            try
            {
                // An empty user id would leave the query filter without a user condition, so it is
                // refused here.
                if (string.IsNullOrEmpty(userId))
                    throw new ArgumentNullException();

                System.Data.DataTable dt = UserDBAccessControlAdapter.Open(new UserDBAccessControl(userId), dbConn);

                // No rows returns the handler's own list, not null; callers of this overload can
                // iterate without a null check.
                if (dt == null || dt.Rows.Count == 0)
                    return UserDBAccessControl;

                IList<UserDBAccessControl> list = ObjectModelCollectionHelper.ConvertTo<UserDBAccessControl>(dt);

                return list.ToList();
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw ex" resets the stack trace to this method.
                throw ex;
            }
        }

        /// <summary>
        /// Get one or more row of UserDBAccessControl by user Id
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="dbGroupId">Database Group Id</param>
        /// <param name="dbConn">Database Connection</param>
        /// <returns>One or more row of UserDBAccessControl</returns>
        public List<UserDBAccessControl> Get(string userId, string dbGroupId, DbConnect dbConn)
        {
            try
            {
                // Both keys are required; either one empty would widen the query beyond one user
                // and group.
                if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(dbGroupId))
                    throw new ArgumentNullException();

                System.Data.DataTable dt = UserDBAccessControlAdapter.Open(new UserDBAccessControl(userId, dbGroupId), dbConn);

                // Empty result returns the handler's list, which is empty unless a constructor
                // filled it.
                if (dt == null || dt.Rows.Count == 0)
                    return UserDBAccessControl;

                IList<UserDBAccessControl> list = ObjectModelCollectionHelper.ConvertTo<UserDBAccessControl>(dt);

                return list.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get one row of UserDbAccessControl by Id and database group.
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="dbGroupId">Database Group Id</param>
        /// <param name="dbName">Database Name</param>
        /// <param name="dbConn">Database Connection</param>
        /// <returns>One row of UserDbAccessControl</returns>
        public UserDBAccessControl Get(string userId, string dbGroupId, string dbName, DbConnect dbConn)
        {
            try
            {
                // Only null is refused here, not empty strings, so an empty value still reaches
                // the query as a filter value.
                if (userId == null || dbGroupId == null || dbName == null)
                    throw new ArgumentNullException();

                System.Data.DataTable dt = UserDBAccessControlAdapter.Open(new UserDBAccessControl(userId, dbGroupId, dbName), dbConn);

                // Null, not an empty list, signals no assignment; Insert relies on this to detect
                // duplicates.
                if (dt == null || dt.Rows.Count == 0)
                    return null;

                IList<UserDBAccessControl> list = ObjectModelCollectionHelper.ConvertTo<UserDBAccessControl>(dt);

                // Only the first row is returned; extra rows for the same user, group and database
                // are ignored.
                return list.ToList()[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get one or more rows of UserDBAccessControl based on database
        /// </summary>
        /// <param name="db">Database</param>
        /// <param name="dbConn">Database Connection</param>
        /// <returns>One or more rows of UserDBAccessControl</returns>
        public List<UserDBAccessControl> Get(Database db, DbConnect dbConn)
        {
            try
            {
                if (db == null)
                    throw new ArgumentNullException("Invalid Data: Database object cannot be null or empty");

                // Without a name the filter object would carry no condition and the query would
                // read every row.
                if (string.IsNullOrEmpty(db.Name))
                    throw new ArgumentException("Invalid Data: Database name cannot be null or empty.");

                System.Data.DataTable dt = UserDBAccessControlAdapter.Open(new UserDBAccessControl() { DBName = db.Name }, dbConn);

                // Unlike the user-based overloads, this returns null when nothing matches, so
                // callers must check for null.
                if (dt == null || dt.Rows.Count == 0)
                    return null;

                IList<UserDBAccessControl> list = ObjectModelCollectionHelper.ConvertTo<UserDBAccessControl>(dt);

                return list.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get one or more rows of User DB Access Control based on database group
        /// </summary>
        /// <param name="dbGroup">Database Group Object</param>
        /// <param name="dbConn">Database Connection</param>
        /// <returns>One or more rows of User DB Access Control</returns>
        public List<UserDBAccessControl> Get(DatabaseGroup dbGroup, DbConnect dbConn)
        {
            try
            {
                if (dbGroup == null)
                    throw new ArgumentNullException("Invalid Data: Database group object cannot be null or empty.");

                // A missing group id would leave no condition and select the whole table.
                if (string.IsNullOrEmpty(dbGroup.GroupId))
                    throw new ArgumentException("Invalid Data: Database group Id cannot be null or empty.");

                System.Data.DataTable dt = UserDBAccessControlAdapter.Open(new UserDBAccessControl() { DBGroupId = dbGroup.GroupId }, dbConn);

                // Returns null on no rows, not an empty list.
                if (dt == null || dt.Rows.Count == 0)
                    return null;

                IList<UserDBAccessControl> list = ObjectModelCollectionHelper.ConvertTo<UserDBAccessControl>(dt);

                return list.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Add database into user access control
        /// </summary>
        /// <param name="userDbAccessControl">User DB Access Control</param>
        /// <param name="dbConn">Database Connection</param>
        /// <returns>TRUE if user db access control has been created in database. Otherwise, FALSE.</returns>
        public bool Insert(UserDBAccessControl userDbAccessControl, DbConnect dbConn)
        {
            try
            {
                if (userDbAccessControl == null)
                    throw new ArgumentNullException();

                // All three keys are needed because together they identify one assignment row.
                if (string.IsNullOrEmpty(userDbAccessControl.UserId) || string.IsNullOrEmpty(userDbAccessControl.DBGroupId) || string.IsNullOrEmpty(userDbAccessControl.DBName))
                    throw new ArgumentNullException();

                // Looks up the same user, group and database first so a second identical
                // assignment is refused.
                UserDBAccessControl UDBAC = Get(userDbAccessControl.UserId, userDbAccessControl.DBGroupId, userDbAccessControl.DBName, dbConn);

                if (UDBAC == null)
                {
                    return UserDBAccessControlAdapter.Insert(userDbAccessControl, dbConn);
                }

                // Reached only when a matching row already exists; the caller gets an exception
                // rather than false.
                throw new Exception("User already has database assigned.");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update user db access control
        /// </summary>
        /// <param name="userDbAccessControl">User db access control object</param>
        /// <param name="dbConn">Database Connection</param>
        /// <returns>TRUE if user db access control has been updated in database. Otherwise, FALSE.</returns>
        public bool Update(UserDBAccessControl userDbAccessControl, DbConnect dbConn)
        {
            try
            {
                // A null argument gives false rather than an exception, unlike Insert.
                if (userDbAccessControl == null)
                    return false;

                return UserDBAccessControlAdapter.Update(userDbAccessControl, dbConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Delete user db access control
        /// </summary>
        /// <param name="userDbAccessControl">User db access control</param>
        /// <param name="dbConn">Database Connection</param>
        public bool Delete(UserDBAccessControl userDbAccessControl, DbConnect dbConn)
        {
            try
            {
                // A null argument gives false rather than an exception.
                if (userDbAccessControl == null)
                    return false;

                return UserDBAccessControlAdapter.Delete(userDbAccessControl, dbConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Check whether the account is enabled for locking.
        /// </summary>
        /// <param name="userDBAccessControl">User DB Access Control</param>
        /// <param name="dbConn">Database Connection</param>
        /// <returns>TRUE if the account is locked. Otherwise, FALSE</returns>
        public bool IsAccountLocked(UserDBAccessControl userDBAccessControl, DbConnect dbConn)
        {
            try
            {
                if (userDBAccessControl == null)
                    throw new ArgumentNullException();

                // All three keys must be set so the lookup narrows to exactly one row.
                if (string.IsNullOrEmpty(userDBAccessControl.UserId) || string.IsNullOrEmpty(userDBAccessControl.DBGroupId) || string.IsNullOrEmpty(userDBAccessControl.DBName))
                    throw new ArgumentException("Invalid data : User Id, Database Group Id and Database Name cannot be null or empty.");

                System.Data.DataTable dt = UserDBAccessControlAdapter.Open(userDBAccessControl, dbConn);

                // Zero rows and more than one row both throw; only a single match yields an
                // answer.
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<UserDBAccessControl> list = ObjectModelCollectionHelper.ConvertTo<UserDBAccessControl>(dt).ToList();

                    if (list.Count == 1)
                    {
                        // Locked only when locking is enabled and its effective date has arrived,
                        // e.g. an effective date of yesterday counts, tomorrow does not. Value
                        // throws if the enabled flag is null.
                        return list[0].IsDBLockedEnabled.Value && list[0].DBLockEffDate <= DateTime.Now;
                    }
                    else
                    {
                        throw new Exception("The result returned more than 1 records. Please consult administrator.");
                    }
                }

                throw new Exception("No records found. Please consult administrator.");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
