/*
 * Manages which databases each user may reach, held as user, database-group and database-name rows
 * that are read and written through UserDBAccessControlHandler. The read overloads and the
 * single-row set and remove methods check their keys and then pass the call to the handler.
 * SetAccessControl is an upsert: it looks the row up first, then updates or inserts it.
 * RemoveAccessControl deletes only a row it finds, and both write an audit entry when asked. The
 * bulk and assign/unassign methods all reach SetAccessControl or RemoveAccessControl one row at a
 * time with auditing off. Group assignment replaces everything: AssignDbGroupsToUser first clears
 * all of the user's rows, then expands each group into its databases through DatabaseGroupManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Managers
{
    /// <summary>
    /// The class holds no fields; each method creates its own handler objects and hands the
    /// caller's DbConnect to the handler calls.
    /// </summary>
    public class UserDBAccessControlManager
    {
        public UserDBAccessControlManager()
        {
        }

        /**
         * Get UserDBAccessControl.
         * - Get the user database access control details for the given User ID.
         */
        public List<UserDBAccessControl> GetAccessControl(string userId, DbConnect dbConn)
        {
            // Only the user key is checked here; the handler's list is returned as it comes back.
            if (string.IsNullOrEmpty(userId))
                throw new System.ArgumentException("Invalid Data: User Id cannot be null or empty.");

            UserDBAccessControlHandler userDBAccessCtrlHdlr = new UserDBAccessControlHandler();
            List<UserDBAccessControl> userDbAccCtrls = userDBAccessCtrlHdlr.Get(userId, dbConn);

            return userDbAccCtrls;
        }

        /**
         * Get UserDBAccessControl.
         * - Get the user database access control details for the given User ID and Database Group ID.
         */
        public List<UserDBAccessControl> GetAccessControl(string userId, string dbGroupId, DbConnect dbConn)
        {
            // Both keys are required; the result is the user's rows for one group, which
            // GetDatabases uses to decide which databases to list.
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(dbGroupId))
                throw new System.ArgumentException("Invalid Data: Both User Id and Database Group Id cannot be null or empty.");

            UserDBAccessControlHandler userDBAccessCtrlHdlr = new UserDBAccessControlHandler();
            List<UserDBAccessControl> userDbAccCtrls = userDBAccessCtrlHdlr.Get(userId, dbGroupId, dbConn);

            return userDbAccCtrls;
        }

        /**
         * Get User Database Access Control.
         * - Get the user database access control details for the given User ID, Database Group ID and Database Name.
         */
        public UserDBAccessControl GetAccessControl(string userId, string dbGroupId, string dbName, DbConnect dbConn)
        {
            // The three values form the full key, so a single object comes back; AssignDbToUser
            // treats null as meaning no such row, the same test SetAccessControl and
            // RemoveAccessControl apply to the handler's result directly.
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(dbGroupId) || string.IsNullOrEmpty(dbName))
                throw new System.ArgumentException("Invalid Data: User Id, Database Group Id and Database Name cannot be null or empty.");

            UserDBAccessControlHandler userDBAccessCtrlHdlr = new UserDBAccessControlHandler();
            UserDBAccessControl userDBAccessCtrl = userDBAccessCtrlHdlr.Get(userId, dbGroupId, dbName, dbConn);

            return userDBAccessCtrl;
        }

        /**
         * Get UserDBAccessControl.
         * - Get the list of users that have access to the given database.
         */
        public List<UserDBAccessControl> GetAccessControl(Database db, DbConnect dbConn)
        {
            // The object is checked before its Name because reading Name on null would throw
            // NullReferenceException instead of this argument error; only Name is validated before
            // the query.
            if (db == null)
                throw new System.ArgumentNullException("Invalid Data: Database object cannot be null or empty.");

            if (string.IsNullOrEmpty(db.Name))
                throw new System.ArgumentException("Invalid Data: Database name cannot be null or empty.");

            UserDBAccessControlHandler userDBAccessCtrlHdlr = new UserDBAccessControlHandler();
            List<UserDBAccessControl> userDbAccCtrls = userDBAccessCtrlHdlr.Get(db, dbConn);

            return userDbAccCtrls;
        }

        /**
         * Get UserDBAccessControl.
         * - Get the list of users that have access to the given database group.
         */
        public List<UserDBAccessControl> GetAccessControl(DatabaseGroup dbGroup, DbConnect dbConn)
        {
            // As with the Database overload, only GroupId is required before the group object is
            // passed to the handler.
            if (dbGroup == null)
                throw new System.ArgumentNullException("Invalid Data: Database group object cannot be null or empty.");

            if (string.IsNullOrEmpty(dbGroup.GroupId))
                throw new System.ArgumentException("Invalid Data: Database group Id cannot be null or empty.");

            UserDBAccessControlHandler userDBAccessCtrlHdlr = new UserDBAccessControlHandler();
            List<UserDBAccessControl> userDbAccCtrls = userDBAccessCtrlHdlr.Get(dbGroup, dbConn);

            return userDbAccCtrls;
        }

        /**
         * Set user database access control details.
         */
        public bool SetAccessControls(List<UserDBAccessControl> userDbAccCtrls, DbConnect dbConn)
        {
            // Input validation.
            if (userDbAccCtrls == null)
                throw new System.ArgumentNullException();
            
            // Each item goes through SetAccessControl with auditing off, so it is validated and
            // upserted on its own; an invalid item throws after earlier items have already been
            // sent to the handler, and the per-item results are ignored, so true comes back
            // whenever nothing throws.
            if (userDbAccCtrls.Count > 0)
            {
                foreach (UserDBAccessControl item in userDbAccCtrls)
                {
                    this.SetAccessControl(item, dbConn, false);
                }
            }

            return true;
        }

        /**
         * Set user database access control details.
         */
        public bool SetAccessControl(UserDBAccessControl userDbAccCtrl, DbConnect dbConn, bool isAuditEnabled = false)
        {
            // Input validation.
            if (userDbAccCtrl == null)
                throw new System.ArgumentNullException();

            // All three key parts must be present because together they are the lookup key for the
            // existence check below.
            if (string.IsNullOrEmpty(userDbAccCtrl.UserId) || string.IsNullOrEmpty(userDbAccCtrl.DBGroupId) || string.IsNullOrEmpty(userDbAccCtrl.DBName))
                throw new System.ArgumentException("Invalid Data: User Id, Database Group Id and Database Name cannot be null or empty.");

            // Check if exist.
            UserDBAccessControlHandler userDBAccessCtrlHdlr = new UserDBAccessControlHandler();
            // Reading the current row decides between Update and Insert, and for updates it
            // supplies the old values to the audit entry.
            UserDBAccessControl existing = userDBAccessCtrlHdlr.Get(userDbAccCtrl.UserId, userDbAccCtrl.DBGroupId, userDbAccCtrl.DBName, dbConn);

            AuditTrailHandler audHdlr;

            if (existing != null)
            {
                bool result = userDBAccessCtrlHdlr.Update(userDbAccCtrl, dbConn);

                // Auditing runs after the write whatever result the write reported; it is off
                // unless a caller passes true, and no method in this class does.
                if (isAuditEnabled)
                {
                    audHdlr = new AuditTrailHandler();
                    // Passes the incoming values together with the row read before the update,
                    // plus the two audit codes.
                    audHdlr.UpdateAction(userDbAccCtrl, existing, dbConn, true,
                        "AUDIT_DBACCESSCTRL_UPDATE",
                        "AUDIT_FIXCOL_UPDATE,AUDIT_DBACCESSCTRL_FIXCOL_UPDATE");
                }

                return result;
            }
            else
            {
                // No row exists for this key, so the entry is inserted; e.g. a user with no row
                // for (U1, G1, DB1) gets one created here.
                bool result = userDBAccessCtrlHdlr.Insert(userDbAccCtrl, dbConn);

                if (isAuditEnabled)
                {
                    audHdlr = new AuditTrailHandler();
                    audHdlr.InsertAction(userDbAccCtrl, dbConn, true,
                        "AUDIT_USERDBASSIGN_INSERT",
                        "AUDIT_FIXCOL_INSERT");
                }

                return result;
            }
        }

        /**
         * Remove User Database Access Controls.
         */
        public bool RemoveAccessControls(List<UserDBAccessControl> userDbAccCtrls, DbConnect dbConn)
        {
            // Input validation.
            if (userDbAccCtrls == null)
                throw new System.ArgumentNullException();

            // Mirrors SetAccessControls: each item is removed one by one with auditing off,
            // results are ignored, and true comes back unless something throws.
            if (userDbAccCtrls.Count > 0)
            {
                foreach (UserDBAccessControl item in userDbAccCtrls)
                {
                    this.RemoveAccessControl(item, dbConn, false);
                }
            }

            return true;
        }

        /**
         * Remove user database access control details.
         */
        public bool RemoveAccessControl(UserDBAccessControl userDbAccCtrl, DbConnect dbConn, bool isAuditEnabled = false)
        {
            // Input validation.
            if (userDbAccCtrl == null)
                throw new System.ArgumentNullException();

            if (string.IsNullOrEmpty(userDbAccCtrl.UserId) || string.IsNullOrEmpty(userDbAccCtrl.DBGroupId) || string.IsNullOrEmpty(userDbAccCtrl.DBName))
                throw new System.ArgumentException("Invalid Data: User Id, Database Group Id and Database Name cannot be null or empty.");

            // Check if exist.
            UserDBAccessControlHandler userDBAccessCtrlHdlr = new UserDBAccessControlHandler();
            // The existence check makes removal repeatable: removing a row that is not there skips
            // Delete and the audit entry and still returns true.
            UserDBAccessControl existing = userDBAccessCtrlHdlr.Get(userDbAccCtrl.UserId, userDbAccCtrl.DBGroupId, userDbAccCtrl.DBName, dbConn);

            AuditTrailHandler audHdlr;

            if (existing != null)
            {
                // Delete receives the caller's object, not the row just read; only its three key
                // values have been checked.
                bool result = userDBAccessCtrlHdlr.Delete(userDbAccCtrl, dbConn);

                if (isAuditEnabled)
                {
                    audHdlr = new AuditTrailHandler();
                    audHdlr.DeleteAction(userDbAccCtrl, dbConn, true,
                        "AUDIT_USERDBASSIGN_DELETE",
                        "AUDIT_FIXCOL_DELETE");
                }

                return result;
            }
            else
            {
                return true;
            }
        }

        /**
         * Assign database to user.
         */
        public bool AssignDbToUser(UserDBAccessControl userDbAccCtrl, DbConnect dbConn)
        {
            // Input validation.
            if (userDbAccCtrl == null)
                throw new System.ArgumentNullException();

            if (string.IsNullOrEmpty(userDbAccCtrl.UserId) || string.IsNullOrEmpty(userDbAccCtrl.DBGroupId) || string.IsNullOrEmpty(userDbAccCtrl.DBName))
                throw new System.ArgumentException("Invalid Data : User Id, Database Group Id and Database Name cannot be null or empty.");

            // Assigning does nothing when the key already exists, so an existing row is never
            // updated here, unlike a direct SetAccessControl call.
            UserDBAccessControl existing = this.GetAccessControl(userDbAccCtrl.UserId, userDbAccCtrl.DBGroupId, userDbAccCtrl.DBName, dbConn);
            if (existing == null)
            {
                // A new object is built from just the three key values rather than passing the
                // caller's object on.
                UserDBAccessControl newEntry = new UserDBAccessControl(userDbAccCtrl.UserId, userDbAccCtrl.DBGroupId, userDbAccCtrl.DBName);

                this.SetAccessControl(newEntry, dbConn, false);
            }

            // True is returned both when a row was added and when it already existed;
            // SetAccessControl's result is discarded.
            return true;
        }

        /**
         * Unassign database from user.
         */
        public bool UnassignDbFromUser(UserDBAccessControl userDbAccCtrl, DbConnect dbConn)
        {
            // Input validation.
            if (userDbAccCtrl == null)
                throw new System.ArgumentNullException();

            if (string.IsNullOrEmpty(userDbAccCtrl.UserId) || string.IsNullOrEmpty(userDbAccCtrl.DBGroupId) || string.IsNullOrEmpty(userDbAccCtrl.DBName))
                throw new System.ArgumentException("Invalid Data : User Id, Database Group Id and Database Name cannot be null or empty.");

            // RemoveAccessControl's result is discarded, so true comes back even when no row
            // matched or Delete reported failure.
            this.RemoveAccessControl(userDbAccCtrl, dbConn, false);

            return true;
        }

        /**
	     * Get Database Groups.
	     * - Get the list of database groups that the given user has access to.
	     */
        public List<DatabaseGroup> GetDatabaseGroups(string userId, DbConnect dbConn)
        {
            if (string.IsNullOrEmpty(userId))
                throw new System.ArgumentException("Invalid Data: User Id cannot be null or empty.");

            // Several rows can share a group id when the user holds more than one database in that
            // group; the loop below reduces them to one entry per group.
            var userDbGrpAccCtrls = this.GetAccessControl(userId, dbConn);

            if (userDbGrpAccCtrls != null && userDbGrpAccCtrls.Count > 0)
            {
                DatabaseGroupHandler dbGrpHdlr = new DatabaseGroupHandler();

                // Retrieve database details based on group Id.
                List<DatabaseGroup> dbGrps = new List<DatabaseGroup>();
                foreach (var userDbAccCtrl in userDbGrpAccCtrls)
                {
                    // The collected list is searched first so each group is fetched once; e.g.
                    // rows (G1, DB1), (G1, DB2), (G2, DB3) cause two fetches and yield [G1, G2] in
                    // first-seen order. A group the handler does not return is never added, so it
                    // is looked up again for each of its rows.
                    DatabaseGroup dbGrp = dbGrps.Find(d => d.GroupId == userDbAccCtrl.DBGroupId);

                    if (dbGrp == null)
                    {
                        dbGrp = dbGrpHdlr.Get(userDbAccCtrl.DBGroupId, dbConn);
                        if (dbGrp != null && !string.IsNullOrEmpty(dbGrp.GroupId))
                            dbGrps.Add(dbGrp);
                    }
                }

                return dbGrps;
            }

            // Null, not an empty list, when the user has no access rows; if rows exist but no
            // group is found, an empty list comes back instead.
            return null;
        }

        /**
         * Get Databases.
         * - Get the list of databases that the given user and database group has access to.
         */
        public List<Database> GetDatabases(string userId, string dbGroupId, DbConnect dbConn)
        {
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(dbGroupId))
                throw new System.ArgumentException("Invalid Data: User Id or DB Group Id cannot be null or empty.");

            var userDbAccCtrls = this.GetAccessControl(userId, dbGroupId, dbConn);

            if (userDbAccCtrls != null && userDbAccCtrls.Count > 0)
            {
                // All databases are loaded once and matched in memory by name rather than queried
                // per row; this call takes no dbConn.
                DatabaseHandler dbHdlr = new DatabaseHandler();

                // Retrieve all databases details.
                var dbs = dbHdlr.GetAllDatabases();

                // Retrieve database details based on database group & database.
                List<Database> databases = new List<Database>();
                foreach (var userDbAccCtrl in userDbAccCtrls)
                {
                    // A row whose database name is absent from the full list is skipped.
                    Database db = dbs.Find(d => d.Name == userDbAccCtrl.DBName);

                    if (db != null && !string.IsNullOrEmpty(db.Name))
                    {
                        // The found instance is replaced by a new Database built from the row's
                        // DBName, passed as both constructor arguments, so the result holds new
                        // objects, not those GetAllDatabases loaded.
                        db = new Database(userDbAccCtrl.DBName, userDbAccCtrl.DBName);

                        if (db != null)
                            databases.Add(db);
                    }
                }

                return databases;
            }

            // Null when the user has no rows in the group, as in GetDatabaseGroups.
            return null;
        }

        /**
	     * Get Users.
	     * - Get the list of users that have access to the given database.
	     */
        public List<UserProfile> GetUsers(string database, DbConnect dbConn)
        {
            if (string.IsNullOrEmpty(database))
                throw new System.ArgumentNullException("Database Name cannot be null.");

            List<UserProfile> userProfs = new List<UserProfile>();

            // Instantiate adapter.
            UserDBAccessControlHandler userDBAccessCtrlHdlr = new UserDBAccessControlHandler();

            // dbConn's DataSet is shared with other adapter calls, so any tblUserProfile table
            // left from earlier use is dropped before the loop reads that table after each load.
            if (dbConn.dbDataSet.Tables.Count > 0 && dbConn.dbDataSet.Tables.Contains("tblUserProfile"))
                dbConn.dbDataSet.Tables.Remove("tblUserProfile");

            // Get user database access controls.
            List<UserDBAccessControl> userDbAccCtrls = userDBAccessCtrlHdlr.Get(new Database(database, database), dbConn);

            if (userDbAccCtrls != null && userDbAccCtrls.Count > 0)
            {
                UserProfileAdapter userProfAdap = new UserProfileAdapter();

                foreach (UserDBAccessControl userDbAccCtrl in userDbAccCtrls)
                {
                    // Each call loads into the same tblUserProfile table of dbConn's DataSet; a
                    // false result aborts the whole method with the adapter's error message and
                    // discards users already collected.
                    bool retValue = userProfAdap.GetUserByID(ref dbConn, "tblUserProfile", userDbAccCtrl.UserId);

                    if (!retValue)
                        throw new Exception(dbConn.ErrMsg);

                    // Add the loaded "tblUserProfile" record to the user list.
                    if (dbConn.dbDataSet.Tables.Count > 0 && dbConn.dbDataSet.Tables.Contains("tblUserProfile"))
                    {
                        System.Data.DataTable dataTable = dbConn.dbDataSet.Tables["tblUserProfile"];

                        if (dataTable != null && dataTable.Rows.Count > 0)
                        {
                            // Only the first row of the table is read after each load, only USERID
                            // and USER_NAME are mapped, and a profile whose USERID is empty is
                            // dropped.
                            UserProfile userProf = new UserProfile();
                            userProf.USERID = dataTable.Rows[0]["USERID"].ToString();
                            userProf.USER_NAME = dataTable.Rows[0]["USER_NAME"].ToString();

                            if (!string.IsNullOrEmpty(userProf.USERID))
                            {
                                userProfs.Add(userProf);
                            }
                        }
                    }
                }
            }

            // Unlike GetDatabaseGroups and GetDatabases, this returns an empty list when nobody
            // has access, never null.
            return userProfs;
        }

        /**
	     * Assign database group (containing multiple databases) to a user.
	     */
        public bool AssignDbGroupToUser(string userId, string dbGroupId, DbConnect dbConn)
        {
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(dbGroupId))
                throw new System.ArgumentException("Invalid Data: Both User Id and Database Group Id cannot be null or empty.");

            // Delegates with a one-item list, so it also replaces all of the user's existing
            // assignments rather than adding this group to them.
            return this.AssignDbGroupsToUser(userId, new List<string> { dbGroupId }, dbConn);
        }

        /**
         * Assign database groups to a user.
         */
        public bool AssignDbGroupsToUser(string userId, List<string> dbGroupIds, DbConnect dbConn)
        {
            // Input validation.
            if (string.IsNullOrEmpty(userId))
                throw new System.ArgumentNullException();
            // An empty list is allowed: the clear-out below still runs, so passing no groups
            // removes all of the user's database access.
            if (dbGroupIds == null)
                throw new System.ArgumentNullException();

            // Remove all assigned databases first in order to get a new updated set.
            bool success = this.UnassignAllDbsFromUser(userId, dbConn);

            // The user's rows are cleared before the new set is written, so groups left out of
            // dbGroupIds and databases no longer in a group lose access; if a write below throws,
            // this method does not restore the removed rows.
            if (success)
            {
                DatabaseGroupManager dbGrpMgr = new DatabaseGroupManager();

                // Retrieve databases from database groups and save into User Database Access table.
                foreach (string dbGrpId in dbGroupIds)
                {
                    // Group membership is resolved at assignment time; a group with no databases,
                    // or a null result, adds nothing. A group id repeated in dbGroupIds does not
                    // add a second row, because SetAccessControl updates a row that already
                    // exists.
                    var databases = dbGrpMgr.GetDatabases(dbGrpId, dbConn);

                    if (databases != null && databases.Count > 0)
                    {
                        foreach (var database in databases)
                        {
                            UserDBAccessControl newDbAccCtrl = new UserDBAccessControl(userId, dbGrpId, database.Name);
                            
                            this.SetAccessControl(newDbAccCtrl, dbConn);
                        }
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /**
	     * Unassign database group from user.
	     */
        public bool UnassignDbGroupFromUser(string userId, string dbGroupId, DbConnect dbConn)
        {
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(dbGroupId))
                throw new System.ArgumentNullException();

            // Delegates with a one-item list; missing input here raises ArgumentNullException,
            // where AssignDbGroupToUser raises ArgumentException.
            return this.UnassignDbGroupsFromUser(userId, new List<string> { dbGroupId }, dbConn);
        }

        /**
         * Unassign database groups from user.
         * - Remove all databases accessible from the given database group for the given user.
         */
        public bool UnassignDbGroupsFromUser(string userId, List<string> dbGroupIds, DbConnect dbConn)
        {
            // Input validation.
            if (string.IsNullOrEmpty(userId))
                throw new System.ArgumentNullException();
            if (dbGroupIds == null)
                throw new System.ArgumentNullException();

            DatabaseGroupManager dbGrpMgr = new DatabaseGroupManager();

            // Retrieve databases from database groups and remove them from User Database Access table.
            foreach (string dbGrpId in dbGroupIds)
            {
                // Databases come from the group's current membership, not from the user's rows, so
                // an access row for a database no longer in the group stays; RemoveAccessControl
                // skips databases the user never had.
                var databases = dbGrpMgr.GetDatabases(dbGrpId, dbConn);

                if (databases != null && databases.Count > 0)
                {
                    foreach (var database in databases)
                    {
                        UserDBAccessControl newDbAccCtrl = new UserDBAccessControl(userId, dbGrpId, database.Name);

                        this.RemoveAccessControl(newDbAccCtrl, dbConn);
                    }
                }
            }

            return true;
        }

        /**
         * Unassign all databases accessible from user.
         */
        public bool UnassignAllDbsFromUser(string userId, DbConnect dbConn)
        {
            // Input validation.
            if (string.IsNullOrEmpty(userId))
                throw new System.ArgumentNullException();

            // Works from the user's own rows, unlike UnassignDbGroupsFromUser, so every row is
            // removed whatever the groups contain now.
            var userDbAccCtrls = this.GetAccessControl(userId, dbConn);

            if (userDbAccCtrls != null && userDbAccCtrls.Count > 0)
            {
                // Get distinct database group ID's.
                List<string> distinctGroupIds = userDbAccCtrls.Select(s => s.DBGroupId).Distinct().ToList();

                // Remove every database access the user holds under each assigned group.
                foreach (string dbGrpId in distinctGroupIds)
                {
                    // Each row is turned back into a (user, group, name) key for
                    // RemoveAccessControl, which looks the row up again before deleting; e.g. rows
                    // (G1, DB1), (G1, DB2), (G2, DB3) give groups [G1, G2] and three removals.
                    var databases = userDbAccCtrls.Where(a => a.DBGroupId == dbGrpId).Select(a => new Database(a.DBName, a.DBName)).ToList();

                    if (databases != null && databases.Count > 0)
                    {
                        foreach (var database in databases)
                        {
                            UserDBAccessControl delDbAccCtrl = new UserDBAccessControl(userId, dbGrpId, database.Name);

                            this.RemoveAccessControl(delDbAccCtrl, dbConn);
                        }
                    }
                }
            }

            // True is returned whether or not any rows existed or any Delete reported failure;
            // errors surface only as exceptions.
            bool success = true;

            return success;
        }
    }
}
