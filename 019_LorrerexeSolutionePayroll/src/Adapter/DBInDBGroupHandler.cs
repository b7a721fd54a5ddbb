/*
 * Wraps the DBInDBGroupAdapter calls for records that pair a database group id with a database
 * name, and converts each returned DataTable to DBInDBGroup objects with
 * ObjectModelCollectionHelper.ConvertTo. Reads return null when the table is null or has no rows,
 * so callers must test for null rather than for an empty list. Insert calls Get first and reaches
 * the adapter only when no row with the same group id and name pair is found. Every method
 * rethrows whatever it catches, so the caller sees the same exception type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class DBInDBGroupHandler
    {
        // Properties
        public string ErrMsg { get; set; }

        // Constructors
        public DBInDBGroupHandler() { }

        public List<DBInDBGroup> GetAll(DbConnect dbConn)
        {
            try
            {
                DataTable dt = DBInDBGroupAdapter.OpenAll(dbConn);
                // Zero rows give null here, not an empty list, unlike DatabaseGroupHandler.GetAll.
                if (dt == null || dt.Rows.Count == 0) return null;
                IList<DBInDBGroup> lst = ObjectModelCollectionHelper.ConvertTo<DBInDBGroup>(dt);
                return lst.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public DBInDBGroup Get(string dbGroupId, string dbName, DbConnect dbConn)
        {
            try
            {
                // Both parts of the key are required: if either is null or "",
                // ArgumentNullException is thrown before any query runs.
                if (string.IsNullOrEmpty(dbGroupId) || string.IsNullOrEmpty(dbName)) throw new ArgumentNullException();
                DataTable dt = DBInDBGroupAdapter.Open(dbGroupId, dbName, dbConn);
                if (dt == null || dt.Rows.Count == 0) return null;
                IList<DBInDBGroup> lst = ObjectModelCollectionHelper.ConvertTo<DBInDBGroup>(dt);
                // If several rows match the pair, only the first converted row is returned.
                return lst[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public List<DBInDBGroup> GetByDbGroup(string dbGroupId, DbConnect dbConn)
        {
            try
            {
                // A null or empty group id throws before the adapter is called.
                if (string.IsNullOrEmpty(dbGroupId)) throw new ArgumentNullException();
                DataTable dt = DBInDBGroupAdapter.OpenByDbGroup(dbGroupId, dbConn);
                if (dt == null || dt.Rows.Count == 0) return null;
                IList<DBInDBGroup> lst = ObjectModelCollectionHelper.ConvertTo<DBInDBGroup>(dt);
                return lst.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public List<DBInDBGroup> GetByDbName(string dbName, DbConnect dbConn)
        {
            try
            {
                // A null or empty name throws before the adapter is called.
                if (string.IsNullOrEmpty(dbName)) throw new ArgumentNullException();
                DataTable dt = DBInDBGroupAdapter.OpenByDbName(dbName, dbConn);
                if (dt == null || dt.Rows.Count == 0) return null;
                IList<DBInDBGroup> lst = ObjectModelCollectionHelper.ConvertTo<DBInDBGroup>(dt);
                return lst.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public int Insert(DBInDBGroup dbInDbGroup, DbConnect dbConn)
        {
            try
            {
                if (dbInDbGroup == null) throw new ArgumentNullException();
                if (string.IsNullOrEmpty(dbInDbGroup.DBGroupId) || string.IsNullOrEmpty(dbInDbGroup.DBName))
                    throw new ArgumentException("Invalid data : Both Group Id and Database Name cannot be null or empty.");
                DBInDBGroup d = Get(dbInDbGroup.DBGroupId, dbInDbGroup.DBName, dbConn);
                // When the pair already exists, nothing is inserted and -9999 is returned, so
                // callers must test for that value; otherwise the adapter's return value is passed
                // through.
                return (d == null) ? DBInDBGroupAdapter.Insert(dbInDbGroup, dbConn) : -9999;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public bool Update(DBInDBGroup dbInDbGroup, DbConnect dbConn)
        {
            try
            {
                if (dbInDbGroup == null) throw new ArgumentNullException();
                return DBInDBGroupAdapter.Update(dbInDbGroup, dbConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public bool Delete(DBInDBGroup dbInDbGroup, DbConnect dbConn)
        {
            try
            {
                if (dbInDbGroup == null) throw new ArgumentNullException();
                // Only Id, DBGroupId and DBName are copied into a new object for the adapter, so
                // other values set on the argument are not passed along.
                return DBInDBGroupAdapter.Delete(new DBInDBGroup(dbInDbGroup.Id, dbInDbGroup.DBGroupId, dbInDbGroup.DBName), dbConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
