using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Managers
{
    /// <summary>
    // Summary description for DatabaseGroupManager	
    /// </summary>
    public class DatabaseGroupManager
    {
        /// <summary>
        /// Construct a new DatabaseGroupManager object.
        /// </summary>
        public DatabaseGroupManager()
        {
        }

        // ----------------------------------------------------- Methods --------------------------------------------

        /// <summary>
        /// Assign Database to Database Group.
        /// </summary>
        /// <param name="dbInDbGroup">The database object to be assigned.</param>
        /// <param name="dbConn">The db connection.</param>
        /// <returns></returns>
        public bool AssignDbToGroup (DBInDBGroup dbInDbGroup, DbConnect dbConn, bool isAuditEnabled = false)
        {
            if (dbInDbGroup == null)
                throw new ArgumentNullException();

            if (string.IsNullOrEmpty(dbInDbGroup.DBGroupId) || string.IsNullOrEmpty(dbInDbGroup.DBName))
                throw new ArgumentException("Invalid Data : Both Database Group ID and Database Name cannot be null or empty.");

            // Assigning is idempotent: when the pair already exists nothing is inserted or audited
            // and the method still returns true, so a repeated assign does not fail on a duplicate
            // row.
            if (!IsDbInDbGroup(dbInDbGroup.DBGroupId, dbInDbGroup.DBName, dbConn))
            {
                DBInDBGroupHandler dbInDbGroupHandler = new DBInDBGroupHandler();
                // This access-control manager is created but not used in this method.
                UserDBAccessControlManager manager = new UserDBAccessControlManager();

                // The handler's Insert returns an affected-row count; zero rows is treated as
                // failure and raised as an exception rather than returned as false.
                bool blnInsertOK = dbInDbGroupHandler.Insert(dbInDbGroup, dbConn) > 0;
                if (! blnInsertOK)
                    throw new Exception("Failed to unassign Database: " + dbInDbGroup.DBName + " from the group. Please consult administrator.");

                if (isAuditEnabled)
                {
                    AuditTrailHandler auditTrailHandler = new AuditTrailHandler();
                    // The audit row is written only after a successful insert, so a failed insert
                    // never leaves an audit record behind.
                    auditTrailHandler.InsertAction(dbInDbGroup, dbConn, true, "AUDIT_INSERT", "AUDIT_FIXCOL_INSERT");
                }
            }

            return true;
        }

        /// <summary>
        /// Unassign Database from Database Group.
        /// </summary>
        /// <param name="dbInDbGroup">The database object to be unassigned.</param>
        /// <param name="dbConn">The db connection.</param>
        /// <returns></returns>
        public bool UnassignDbFromGroup(DBInDBGroup dbInDbGroup, DbConnect dbConn, bool isAuditEnabled = false)
        {
            if (dbInDbGroup == null)
                throw new ArgumentNullException();

            if (string.IsNullOrEmpty(dbInDbGroup.DBGroupId) || string.IsNullOrEmpty(dbInDbGroup.DBName))
                throw new ArgumentException("Invalid Data : Both Database Group ID and Database Name cannot be null or empty.");

            // Check if database has been assigned...
            if (IsDbInDbGroup(dbInDbGroup.DBGroupId, dbInDbGroup.DBName, dbConn))
            {
                DBInDBGroupHandler dbInDbGroupHandler = new DBInDBGroupHandler();
                DatabaseManager dbMgr = new DatabaseManager();

                // A database still granted to users in access control cannot leave its group; the
                // check runs before the delete so nothing is removed when it throws.
                if (dbMgr.IsDatabaseInUse(new Database(dbInDbGroup.DBName), dbConn))
                    throw new Exception("Unable to unassign Database [" + dbInDbGroup.DBName + "] from Group because there are still user(s) being assigned to the database in [Database Access Control].");

                // Reached only when the pair exists, so a false result here means the delete
                // itself failed, not that the row was missing.
                bool blnDeleteOK = dbInDbGroupHandler.Delete(dbInDbGroup, dbConn);
                if (! blnDeleteOK)
                    throw new Exception("Failed to unassign Database: " + dbInDbGroup.DBName + " from the group. Please consult administrator.");

                if (isAuditEnabled)
                {
                    AuditTrailHandler auditTrailHandler = new AuditTrailHandler();
                    auditTrailHandler.DeleteAction(dbInDbGroup, dbConn, true, "AUDIT_DELETE", "AUDIT_FIXCOL_DELETE");
                }
            }

            // Unassigning a pair that is not assigned is a no-op and still returns true.
            return true;
        }

        /// <summary>
        /// Insert a new DB group.
        /// </summary>
        /// <param name="dbGroup"></param>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public int InsertDatabaseGroup(DatabaseGroup dbGroup, DbConnect dbConn, bool isAuditEnabled = false)
        {
            try
            {
                DatabaseGroupHandler dbGroupHandler = new DatabaseGroupHandler();
                     // The returned value is the affected-row count from the handler and is passed
                     // back unchanged; the audit entry is written only when it is above zero.
                     int recCnt = dbGroupHandler.Insert(dbGroup, dbConn);

                // perform audit-trail...
                if (recCnt > 0 && isAuditEnabled)
                {
                    AuditTrailHandler auditTrailHandler = new AuditTrailHandler();
                    auditTrailHandler.InsertAction(dbGroup, dbConn, false, "AUDIT_INSERT", "AUDIT_FIXCOL_INSERT");
                }

                return recCnt;
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw ex" resets the stack trace to this method, so callers see
                // the failure as coming from here rather than from the handler.
                throw ex;
            }
        }

        /// <summary>
        /// Update an existing DB group by DB group Id.
        /// </summary>
        /// <param name="dbGroup"></param>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public bool UpdateDatabaseGroup(DatabaseGroup dbGroup, DbConnect dbConn, bool isAuditEnabled = false, DatabaseGroup currDbGroup = null)
        {
            try
            {
                DatabaseGroupHandler dbGroupHandler = new DatabaseGroupHandler();
                // The update result is not checked before auditing, so an audit entry is written
                // even when the handler reports no update.
                bool blnUpdate = dbGroupHandler.Update(dbGroup, dbConn);

                // perform audit-trail...
                if (isAuditEnabled)
                {
                    AuditTrailHandler auditTrailHandler = new AuditTrailHandler();
                    // currDbGroup is the state before the change and is used as the "before" side
                    // of the audit entry; it defaults to null when the caller does not supply it.
                    auditTrailHandler.UpdateAction<DatabaseGroup>(dbGroup, currDbGroup, dbConn, false, "AUDIT_UPDATE", "AUDIT_FIXCOL_UPDATE");
                }

                return blnUpdate;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Remove DB group based on DB group Id.
        /// </summary>
        /// <param name="dbGroup"></param>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public bool RemoveDatabaseGroup(DatabaseGroup dbGroup, DbConnect dbConn, bool isAuditEnabled = false)
        {
            if (dbGroup == null)
                throw new ArgumentNullException();

            if (string.IsNullOrEmpty(dbGroup.GroupId))
                throw new ArgumentException("Invalid Data : Database Group Id cannot be null or empty.");

            // get the object first, for delete-audit-trail...
            DatabaseGroupHandler dbGroupHandler = new DatabaseGroupHandler();
            // The stored group is read first so that a missing group can be treated as already
            // removed.
            DatabaseGroup currDbGroup = dbGroupHandler.Get(dbGroup.GroupId, dbConn);

            // if db group exists, check it...
            if (currDbGroup != null)
            {
                // A group must be empty before removal: every database has to be unassigned first,
                // otherwise the group would leave membership rows pointing at a deleted group.
                if (HasDatabases(dbGroup.GroupId, dbConn))
                    throw new Exception("Unable to remove Database Group [" + dbGroup.GroupId + "] due to containing databases in it. \r\nPlease unassign every databases from the group in prior to deleting it.");

                // A group still referenced by user access-control entries cannot be removed
                // either; both checks run before the delete so a refusal leaves everything
                // unchanged.
                if (IsDatabaseGroupInUse(dbGroup, dbConn))
                    throw new Exception("Unable to remove database group [" + dbGroup.GroupId + "] because there are still user(s) tightening to the database group in [Database Access Control]. ");

                // perform db group deletion
                bool blnDelOK = dbGroupHandler.Delete(dbGroup.GroupId, dbConn);

                // perform audit-trail...
                if (blnDelOK && isAuditEnabled)
                {
                    AuditTrailHandler auditTrailHandler = new AuditTrailHandler();
                    // The audit entry records the object passed in by the caller, not the stored
                    // copy read above.
                    auditTrailHandler.DeleteAction(dbGroup, dbConn, true, "AUDIT_DELETE", "AUDIT_FIXCOL_DELETE");
                }

                return blnDelOK;
            }

            // Removing a group that does not exist is a no-op and returns true.
            return true;
        }

        /// <summary>
        /// Get Databases assigned to a group.
        /// </summary>
        /// <param name="dbGroupId">The database group Id.</param>
        /// <param name="dbConn">The DB connection.</param>
        /// <returns></returns>
        public List<Database> GetDatabases(string dbGroupId, DbConnect dbConn)
        {
            if (string.IsNullOrEmpty(dbGroupId))
                throw new ArgumentException("Invalid data: Database group Id cannot be null or empty.");

            DBInDBGroupHandler dbInDbGroupHandler = new DBInDBGroupHandler();
            List<DBInDBGroup> lstDbInDbGrp = dbInDbGroupHandler.GetByDbGroup(dbGroupId, dbConn);

            // ensure the database still exists in lookup table DATABASES before returning it back...
            DatabaseHandler dbHandler = new DatabaseHandler();
            // The full lookup list is loaded once and searched in memory for each membership row,
            // so membership rows whose database is no longer in the lookup table are silently
            // dropped.
            List<Database> lstDb = dbHandler.GetAllDatabases();

            // A group with no membership rows returns null, while a group whose rows all fail the
            // lookup returns an empty list; callers must handle both.
            if (lstDbInDbGrp != null && lstDbInDbGrp.Count > 0)
            {
                List<Database> lstResult = new List<Database>();
                foreach (DBInDBGroup dbInDbGroup in lstDbInDbGrp)
                {
                    // cross-check in the lookup table...
                    Database currDb = lstDb.Find(d => d.Name == dbInDbGroup.DBName);
                    if (currDb != null && !string.IsNullOrEmpty(currDb.Name))
                        lstResult.Add(new Database(dbInDbGroup.DBName, dbInDbGroup.DBName));
                }

                return lstResult;
            }
            else
                return null;
        }

        /// <summary>
        /// Get Database Group(s) based on specified database name.
        /// </summary>
        /// <param name="dbName">The database name.</param>
        /// <param name="dbConn">The DB connection.</param>
        /// <returns></returns>
        public List<DatabaseGroup> GetDatabaseGroups (string dbName, DbConnect dbConn)
        {
            if (string.IsNullOrEmpty(dbName))
                throw new ArgumentException("Invalid data: Database Name cannot be null or empty.");

            DBInDBGroupHandler dbInDbGroupHandler = new DBInDBGroupHandler();
            List<DBInDBGroup> lstDbInDbGrp = dbInDbGroupHandler.GetByDbName(dbName, dbConn);

            // As with GetDatabases, no membership rows gives null rather than an empty list.
            if (lstDbInDbGrp != null && lstDbInDbGrp.Count > 0)
            {
                List<DatabaseGroup> lstDbGroups = new List<DatabaseGroup>();
                DatabaseGroupHandler dbGroupHandler = new DatabaseGroupHandler();

                foreach (DBInDBGroup dbInDbGrp in lstDbInDbGrp)
                {
                    DatabaseGroup dbGrp = dbGroupHandler.Get(dbInDbGrp.DBGroupId, dbConn);
                    // Membership rows whose group can no longer be read are skipped, so the list
                    // can be shorter than the number of memberships.
                    if (dbGrp != null)
                        lstDbGroups.Add(dbGrp);
                }

                return lstDbGroups;
            }
            else
                return null;
        }

        /// <summary>
        /// Check if the db group has databases in it.
        /// </summary>
        /// <param name="dbGroupId">The database group Id</param>
        /// <param name="dbConn">The database connection.</param>
        /// <returns>TRUE: if the db group has one or more databases.</returns>
        public bool HasDatabases (string dbGroupId, DbConnect dbConn)
        {
            if (string.IsNullOrEmpty(dbGroupId))
                throw new ArgumentException("Invalid data: Database group Id cannot be null or empty.");

            DBInDBGroupHandler dbInDbGroupHandler = new DBInDBGroupHandler();
            List<DBInDBGroup> lstDbInDbGrp = dbInDbGroupHandler.GetByDbGroup(dbGroupId, dbConn);

            // Reads the whole membership list just to test whether it is non-empty.
            return lstDbInDbGrp != null && lstDbInDbGrp.Count > 0;
        }

        /// <summary>
        /// Method to check if database has been assigned to a group.
        /// </summary>
        /// <param name="dbGroupId">The group Id of the group</param>
        /// <param name="dbName">The database name</param>
        /// <param name="dbConn">The db connection.</param>
        /// <returns>True if the database has been assigned to the specified group.</returns>
        public bool IsDbInDbGroup(string dbGroupId, string dbName, DbConnect dbConn)
        {
            if (string.IsNullOrEmpty(dbGroupId) || string.IsNullOrEmpty(dbName))
                throw new ArgumentException("Invalid data: Both Database group Id and Database Name cannot be null or empty.");

            DBInDBGroupHandler dbInDbGroupHandler = new DBInDBGroupHandler();
            DBInDBGroup currDbGrp = dbInDbGroupHandler.Get(dbGroupId, dbName, dbConn);

            return currDbGrp != null;
        }

        /// <summary>
        /// Method to check if database is assigned to any database group
        /// </summary>
        /// <param name="dbName"></param>
        /// <param name="dbConn"></param>
        public bool HasDatabaseGroups(string dbName, DbConnect dbConn)
        {
            if (string.IsNullOrEmpty(dbName))
                throw new ArgumentException("Invalid data: Database Name cannot be null or empty.");

            DBInDBGroupHandler dbInDbGroupHandler = new DBInDBGroupHandler();
            List<DBInDBGroup> lstDbInDbGrp = dbInDbGroupHandler.GetByDbName(dbName, dbConn);

            return lstDbInDbGrp != null && lstDbInDbGrp.Count > 0;
        }

        /// <summary>
        /// Method to check if db group has the specified database
        /// </summary>
        /// <param name="dbGroupId">The group Id of the group</param>
        /// <param name="dbName">The database name</param>
        /// <param name="dbConn">The db connection.</param>
        /// <returns>True if the db group has the database.</returns>
        public bool IsDbGroupHasDb(string dbGroupId, string dbName, DbConnect dbConn)
        {
            if (string.IsNullOrEmpty(dbGroupId) || string.IsNullOrEmpty(dbName))
                throw new ArgumentException("Invalid data: Both Database group Id and Database Name cannot be null or empty.");

            DBInDBGroupHandler dbInDbGroupHandler = new DBInDBGroupHandler();
            // Performs the same lookup as IsDbInDbGroup and returns the same result for the same
            // arguments.
            DBInDBGroup currDbGrp = dbInDbGroupHandler.Get(dbGroupId, dbName, dbConn);

            return currDbGrp != null;
        }

        /// <summary>
        /// Method to check if database group has been used (has members) in database access control.
        /// </summary>
        /// <param name="dbGroup">The database group object</param>
        /// <param name="dbConn">The database connection</param>
        /// <returns></returns>
        public bool IsDatabaseGroupInUse(DatabaseGroup dbGroup, DbConnect dbConn)
        {
            if (dbGroup == null)
                throw new ArgumentNullException("Invalid Data: Database group object cannot be null or empty.");

            if (string.IsNullOrEmpty(dbGroup.GroupId))
                throw new ArgumentException("Invalid Data: Database group Id cannot be null or empty.");

            UserDBAccessControlManager userDBAccessControlMgr = new UserDBAccessControlManager();
            // The group counts as in use when access control returns at least one entry for it;
            // null and an empty list both mean not in use.
            List<UserDBAccessControl> lstUserDbAccessCtrl = userDBAccessControlMgr.GetAccessControl(dbGroup, dbConn);
            bool bExists = false;
            if (lstUserDbAccessCtrl != null && lstUserDbAccessCtrl.Count > 0)
                bExists = true;

            return bExists;
        }
    }
}
