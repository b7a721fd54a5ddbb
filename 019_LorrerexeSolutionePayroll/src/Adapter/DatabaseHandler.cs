using System;
using System.Collections.Generic;
using System.Configuration;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class DatabaseHandler
    {
        // Properties
        public string ErrMsg { get; set; }

        // Constructors
        public DatabaseHandler() { }

        /// <summary>
        /// Returns all the databases listed in the application settings.
        /// </summary>
        /// <returns>List of Database object, each representing a listed Database.</returns>
        public List<Database> GetAllDatabases()
        {
            try
            {
                List<Database> lstDb = new List<Database>();
                // Reads a comma-separated list from the "SqlDatabase" app setting. A missing key
                // throws NullReferenceException. Each entry is trimmed of surrounding spaces: "A, B"
                // gives "A" and "B".
                string[] dbs = ConfigurationManager.AppSettings["SqlDatabase"].ToString().Trim().Split(',');
                // Split never returns null, so this check does not guard the empty case. An empty
                // setting yields one entry with an empty name.
                if (dbs == null) return lstDb;

                foreach (string dbName in dbs)
                    lstDb.Add(new Database(dbName.Trim(), dbName.Trim()));
                return lstDb;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Checks whether the Database exists
        /// </summary>
        /// <param name="dbName">Database name to check.</param>
        /// <returns>True if Database exists, else False</returns>
        public bool IsDatabaseExists(string dbName)
        {
            List<Database> lstDb = GetAllDatabases();
            // Exact, case-sensitive comparison against the configured names, with surrounding
            // spaces removed.
            Database db = lstDb.Find(d => d.Name == dbName);
            if (db != null && !string.IsNullOrEmpty(db.Name)) return true;
            else return false;
        }
    }
}
