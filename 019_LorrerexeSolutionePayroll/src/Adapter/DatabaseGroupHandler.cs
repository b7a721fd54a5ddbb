/*
 * Manages database group records in two layers: DatabaseGroupHandler checks arguments and turns
 * rows into DatabaseGroup objects, and DatabaseGroupAdapter builds each SELECT, INSERT, UPDATE or
 * DELETE with CustomSqlBuilder and runs it on the given DbConnect. Each adapter method takes the
 * table and column names from the DatabaseGroup model through ObjectModelCollectionHelper.
 * Single-row operations are keyed on the column mapped to GroupId. Before execution, every "@" in
 * the built SQL is replaced with the connection's ParamSyntax. The write methods treat a non-blank
 * dbConn.ErrMsg after execution as a failure and throw it as an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class DatabaseGroupHandler
    {
        // Properties
        public string ErrMsg { get; set; }
        private DataTable dtDbGroup { get; set; }

        // Constructors
        public DatabaseGroupHandler() { }

        public List<DatabaseGroup> GetAll(DbConnect dbConn)
        {
            try
            {
                List<DatabaseGroup> dbGroups = new List<DatabaseGroup>();
                DataTable dt = DatabaseGroupAdapter.OpenAll(dbConn);
                // Zero rows give an empty list, not null, unlike DBInDBGroupHandler.GetAll.
                if (dt == null || dt.Rows.Count == 0) return dbGroups;
                IList<DatabaseGroup> lst = ObjectModelCollectionHelper.ConvertTo<DatabaseGroup>(dt);
                return lst.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public DatabaseGroup Get(string dbGroupId, DbConnect dbConn)
        {
            try
            {
                if (string.IsNullOrEmpty(dbGroupId)) throw new ArgumentNullException();
                DataTable dt = DatabaseGroupAdapter.Open(dbGroupId, dbConn);
                if (dt == null || dt.Rows.Count == 0) return null;
                IList<DatabaseGroup> lst = ObjectModelCollectionHelper.ConvertTo<DatabaseGroup>(dt);
                // If several rows share the id, only the first converted row is returned.
                return lst[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public int Insert(DatabaseGroup dbGroup, DbConnect dbConn)
        {
            try
            {
                if (dbGroup == null) throw new ArgumentNullException();
                // An existing id raises an Exception with a message, unlike
                // DBInDBGroupHandler.Insert, which returns -9999. The existence check costs one
                // extra SELECT before the insert.
                if (IsExists(dbGroup.GroupId, dbConn)) throw new Exception("Database Group: " + dbGroup.GroupId + " already exists.");
                return DatabaseGroupAdapter.Insert(dbGroup, dbConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public bool Update(DatabaseGroup dbGroup, DbConnect dbConn)
        {
            try
            {
                if (dbGroup == null) throw new ArgumentNullException();
                return DatabaseGroupAdapter.Update(dbGroup, dbConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public bool Delete(string dbGroupId, DbConnect dbConn)
        {
            try
            {
                // A null or empty id throws before any statement is built.
                if (string.IsNullOrEmpty(dbGroupId)) throw new ArgumentNullException();
                return DatabaseGroupAdapter.Delete(dbGroupId, dbConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public bool IsExists(string dbGroupId, DbConnect dbConn)
        {
            if (string.IsNullOrEmpty(dbGroupId)) throw new ArgumentNullException();
            DatabaseGroup dbGroup = Get(dbGroupId, dbConn);
            // A row that is found but has a null or empty GroupId counts as absent. For example,
            // if Get returns a group whose GroupId is "", the result is false.
            return (dbGroup == null || string.IsNullOrEmpty(dbGroup.GroupId)) ? false : true;         
        }

        /// <summary>
        /// Converts the database  to its Data Table representation
        /// </summary>
        /// <returns>DataTable with database column information</returns>
        public DataTable AsDataTable()
        {
            return (dtDbGroup != null) ? dtDbGroup : new DataTable();
        }
    }
    
    public class DatabaseGroupAdapter
    {
        public DatabaseGroupAdapter() { }
        public static DataTable OpenAll(DbConnect dbConn)
        {
            CustomSqlBuilder<DatabaseGroup> builder = new CustomSqlBuilder<DatabaseGroup>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(DatabaseGroup));
            List<string> columns = ObjectModelCollectionHelper.GetColumns(new DatabaseGroup(), "AUTOINC", true, true);
            if (columns != null && columns.Count() > 0) builder.Select(columns.ToArray());
           
            string sql = builder.Sql;
            // The builder writes parameter markers with "@", and this replacement adapts them to
            // whatever prefix the connection reports in ParamSyntax.
            sql = sql.Replace("@", dbConn.ParamSyntax);

            DataTable dt = new DataTable();
            // FillTable fills dt through ref, and the builder's parameter list supplies the values
            // for the markers.
            dbConn.FillTable(sql, false, ref dt, builder.sqlParameters);

            return dt;
        }
        public static DataTable Open(string dbGroupId, DbConnect dbConn)
        {
            // A DatabaseGroup built from the id alone is the model that GetColumns reads to form
            // the select list.
            DatabaseGroup dbGroup = new DatabaseGroup(dbGroupId);
            CustomSqlBuilder<DatabaseGroup> builder = new CustomSqlBuilder<DatabaseGroup>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(DatabaseGroup));
            List<string> columns = ObjectModelCollectionHelper.GetColumns(dbGroup, "AUTOINC", true, true);
            if (columns != null && columns.Count() > 0) builder.Select(columns.ToArray());

            List<QI> qis = new List<QI>();
            // GetPropertyName turns the lambda into the property name, and GetColumn maps that
            // name to its column, so the WHERE clause follows whatever column mapping the model
            // declares.
            string pname = ObjectModelCollectionHelper.GetPropertyName<DatabaseGroup, string>(dbgroup => dbgroup.GroupId);
            qis.Add(new QI(ObjectModelCollectionHelper.GetColumn(typeof(DatabaseGroup), pname), dbGroupId));
            // qis always holds exactly one entry here, so the Where clause is always added.
            if (qis.Count > 0) builder.Where(qis.ToArray());
            
            string sql = builder.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);
            DataTable dt = new DataTable();
            dbConn.FillTable(sql, false, ref dt, builder.sqlParameters);

            return dt;
        }
        public static int Insert(DatabaseGroup dbGroup, DbConnect dbConn)
        {
            bool result = false;
            CustomSqlBuilder<DatabaseGroup> builder = new CustomSqlBuilder<DatabaseGroup>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(DatabaseGroup));
            List<string> columns = ObjectModelCollectionHelper.GetColumns(dbGroup, "DEFAULT", true, true);
            // With no columns to insert, the method returns -1 without touching the database.
            if (columns != null && columns.Count() > 0) builder.Insert(columns, dbGroup);
            else return -1;
            
            string sql = builder.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);

            try
            {
                object cid = null;
                result = dbConn.ExecuteNonQuery(sql, true, ref cid, builder.sqlParameters);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
                // The cast unboxes whatever ExecuteNonQuery placed in cid. It throws if cid is
                // still null or holds a type other than int.
                return (int)cid;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public static bool Update(DatabaseGroup dbGroup, DbConnect dbConn)
        {
            bool result = false;

            CustomSqlBuilder<DatabaseGroup> builder = new CustomSqlBuilder<DatabaseGroup>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(DatabaseGroup));

            string pname = ObjectModelCollectionHelper.GetPropertyName<DatabaseGroup, string>(dbgroup => dbgroup.GroupId);
            
            // Insert passes true for the last GetColumns flag and Update passes false, so the two
            // statements can list different columns.
            List<string> columns = ObjectModelCollectionHelper.GetColumns(dbGroup, "DEFAULT", true, false);
            // The row that is updated is the one whose key column equals dbGroup.GroupId, so the
            // id on the object selects the target row.
            if (columns != null && columns.Count() > 0) builder.Update(columns, dbGroup).
                    Where(new QI(ObjectModelCollectionHelper.GetColumn(typeof(DatabaseGroup), pname), dbGroup.GroupId));
            else return false;
            
            string sql = builder.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);

            try
            {
                // This call passes the connection's dbTrans, whereas Insert passes true in that
                // position.
                result = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, builder.sqlParameters);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public static bool Delete(string dbGroupId, DbConnect dbConn)
        {
            bool result = false;
            // The model is built from the id alone, so the key value is read back through GroupId
            // in the same way the other methods read it.
            DatabaseGroup dbGroup = new DatabaseGroup(dbGroupId);

            CustomSqlBuilder<DatabaseGroup> builder = new CustomSqlBuilder<DatabaseGroup>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(DatabaseGroup));

            string pname = ObjectModelCollectionHelper.GetPropertyName<DatabaseGroup, string>(dbgroup => dbgroup.GroupId);
            builder.Delete(new QI(ObjectModelCollectionHelper.GetColumn(typeof(DatabaseGroup), pname), dbGroup.GroupId));

            string sql = builder.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);

            try
            {
                // When ErrMsg is blank, the bool from ExecuteNonQuery is returned unchanged.
                result = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, builder.sqlParameters);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
