using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Managers
{
    /// <summary>
    /// Summary description for DatabaseManager
    /// </summary>
    public class DatabaseManager
    {
        /// <summary>
        /// Method to check if database is being used in database access control.
        /// </summary>
        /// <param name="dbConn"></param>
        public bool IsDatabaseInUse(Database db, DbConnect dbConn)
        {
            if (db == null)
                throw new ArgumentNullException("Invalid Data: Database object cannot be null or empty");

            if (string.IsNullOrEmpty(db.Name))
                throw new ArgumentException("Invalid Data: Database name cannot be null or empty.");

            UserDBAccessControlManager userDBAccessControlMgr = new UserDBAccessControlManager();
            // The database counts as in use when access control returns at least one entry for it;
            // null and an empty list both mean not in use.
            List<UserDBAccessControl> lstUserDbAccessCtrl = userDBAccessControlMgr.GetAccessControl(db, dbConn);
            bool bExists = false;
            if (lstUserDbAccessCtrl != null && lstUserDbAccessCtrl.Count > 0)
            {
                bExists = true;
            }

            return bExists;
        }

        /// <summary>
        /// Method to check if database is being used in database group.
        /// </summary>
        /// <param name="dbConn"></param>
        public bool IsDatabaseAssigned(Database db, DbConnect dbConn)
        {
            if (db == null)
                throw new ArgumentNullException("Invalid Data: Database object cannot be null or empty");

            if (string.IsNullOrEmpty (db.Name))
                throw new ArgumentException("Invalid Data: Database name cannot be null or empty.");

            DBInDBGroupHandler dbInDbGrpHandler = new DBInDBGroupHandler();
            // Assigned means the database belongs to at least one group, whichever group that is.
            List<DBInDBGroup> lstDbInDbGrp = dbInDbGrpHandler.GetByDbName(db.Name, dbConn);

            return lstDbInDbGrp != null && lstDbInDbGrp.Count > 0;
        }

        /// <summary>
        /// Get a list of available databases which are not assigned to any DB group.
        /// </summary>
        /// <returns>List of available databases.</returns>
        public List<Database> GetAvailableDatabases(DbConnect dbConn)
        {
            DatabaseHandler dbHandler = new DatabaseHandler();
            List<Database> lstAllDbs = dbHandler.GetAllDatabases();

            if (lstAllDbs != null && lstAllDbs.Count > 0)
            {
                DBInDBGroupHandler dbInDbGroupHandler = new DBInDBGroupHandler();
                // Iterates backwards so RemoveAt does not shift the indexes of entries not yet
                // visited; for example, removing index 3 of 5 leaves indexes 0 to 2 unchanged for
                // the next steps.
                for (int i = lstAllDbs.Count - 1; i >= 0; i--)
                {
                    // This runs one membership query per database, so the cost grows with the size
                    // of the lookup table.
                    if (IsDatabaseAssigned(lstAllDbs[i], dbConn))
                        lstAllDbs.RemoveAt(i);
                }

                return lstAllDbs;
            }

            // Unlike the group lookups, an empty or null lookup list gives an empty list here,
            // never null.
            return new List<Database>();
        }
    }
}
