/*
 * Reads and writes rows of the table mapped to DBInDBGroup, where each row pairs a DB group id
 * with a database name. Every method follows the same path. A CustomSqlBuilder gets the mapped
 * table name, ObjectModelCollectionHelper supplies the columns, and filters are built as QI
 * column/value pairs. The generated SQL then has '@' swapped for the connection's parameter syntax
 * before DbConnect runs it. Reads return a DataTable, while writes check dbConn.ErrMsg afterwards
 * and throw when it holds text; no state is kept between calls.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Holds only static methods, and the caller passes the DbConnect to each one, so connection
    /// and transaction handling stay with the caller.
    /// </summary>
    public class DBInDBGroupAdapter
    {
        #region Constructors
        /// <summary>
        /// Has nothing to set up, since no member needs an instance.
        /// </summary>
        public DBInDBGroupAdapter()
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Selects every row with no WHERE clause, taking the column list from a blank DBInDBGroup
        /// instance.
        /// </summary>
        public static DataTable OpenAll(DbConnect dbConn)
        {
            CustomSqlBuilder<DBInDBGroup> csb = new CustomSqlBuilder<DBInDBGroup>();
            csb.TableName = ObjectModelCollectionHelper.GetTableName(typeof(DBInDBGroup));

            // ------------------------------------------------
            // SELECT Clause
            // ------------------------------------------------
            List<string> columns = ObjectModelCollectionHelper.GetColumns<DBInDBGroup>(new DBInDBGroup());
            // When no columns come back, Select is not called and the builder is left without a
            // column list.
            if (columns != null && columns.Count() > 0)
                csb.Select(columns.ToArray());

            // ------------------------------------------------
            // Produce sql 
            // ------------------------------------------------
            string sql = csb.Sql;
            // Every '@' in the built text is replaced by dbConn.ParamSyntax, so parameter markers
            // match what this connection reports.
            sql = sql.Replace("@", dbConn.ParamSyntax);

            // FillTable is handed this table by ref and the same reference is returned, so callers
            // always get a DataTable object, not null.
            DataTable retval = new DataTable();

            // STEP6. Execute
            dbConn.FillTable(sql, false, ref retval, csb.sqlParameters);

            return retval;

        }


        /// <summary>
        /// Looks up one pairing by both key parts, for example Open("G1", "HR", conn) adds one
        /// condition on the group column with "G1" and one on the name column with "HR".
        /// </summary>
        public static DataTable Open(string dbGroupId, string dbName, DbConnect dbConn)
        {
            DBInDBGroup dbInDbGroup = new DBInDBGroup(dbGroupId, dbName);
            CustomSqlBuilder<DBInDBGroup> csb = new CustomSqlBuilder<DBInDBGroup>();
            csb.TableName = ObjectModelCollectionHelper.GetTableName(typeof(DBInDBGroup));

            // ------------------------------------------------
            // SELECT Clause
            // ------------------------------------------------
            List<string> columns = ObjectModelCollectionHelper.GetColumns<DBInDBGroup>(dbInDbGroup);
            if (columns != null && columns.Count() > 0)
                csb.Select(columns.ToArray());


            // ------------------------------------------------
            // WHERE Clauses
            // ------------------------------------------------
            List<QI> whereClauses = new List<QI>();

            // Property names are read from lambdas and then mapped to column names through
            // GetColumn, so the filter follows the model's mapping instead of hard-coded column
            // strings.
            string PKDBGroupId = ObjectModelCollectionHelper.GetPropertyName<DBInDBGroup, string>(dbindbgroup => dbindbgroup.DBGroupId);
            string PKDBName = ObjectModelCollectionHelper.GetPropertyName<DBInDBGroup, string>(dbindbgroup => dbindbgroup.DBName);

            whereClauses.Add(new QI(BO.ObjectModelCollectionHelper.GetColumn(typeof(DBInDBGroup), PKDBGroupId), dbGroupId));
            whereClauses.Add(new QI(BO.ObjectModelCollectionHelper.GetColumn(typeof(DBInDBGroup), PKDBName), dbName));

            // Two conditions are always added above, so this check always passes here.
            if (whereClauses.Count > 0)
                csb.Where(whereClauses.ToArray());


            // ------------------------------------------------
            // Produce sql 
            // ------------------------------------------------
            string sql = csb.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);

            DataTable retval = new DataTable();

            // STEP6. Execute
            dbConn.FillTable(sql, false, ref retval, csb.sqlParameters);

            return retval;
        }

        /// <summary>
        /// Lists the rows for one group by filtering on the group id alone; the instance only
        /// carries that id into GetColumns.
        /// </summary>
        public static DataTable OpenByDbGroup(string dbGroupId, DbConnect dbConn)
        {
            DBInDBGroup dbInDbGroup = new DBInDBGroup()
            {
                DBGroupId = dbGroupId
            };
            CustomSqlBuilder<DBInDBGroup> csb = new CustomSqlBuilder<DBInDBGroup>();
            csb.TableName = ObjectModelCollectionHelper.GetTableName(typeof(DBInDBGroup));

            // ------------------------------------------------
            // SELECT Clause
            // ------------------------------------------------
            List<string> columns = ObjectModelCollectionHelper.GetColumns<DBInDBGroup>(dbInDbGroup);
            if (columns != null && columns.Count() > 0)
                csb.Select(columns.ToArray());


            // ------------------------------------------------
            // WHERE Clauses
            // ------------------------------------------------
            List<QI> whereClauses = new List<QI>();

            string PKDBGroupId = ObjectModelCollectionHelper.GetPropertyName<DBInDBGroup, string>(dbindbgroup => dbindbgroup.DBGroupId);

            // A single condition on the group column is used, so every database name in the group
            // comes back.
            whereClauses.Add(new QI(BO.ObjectModelCollectionHelper.GetColumn(typeof(DBInDBGroup), PKDBGroupId), dbGroupId));
            if (whereClauses.Count > 0)
                csb.Where(whereClauses.ToArray());


            // ------------------------------------------------
            // Produce sql 
            // ------------------------------------------------
            string sql = csb.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);

            DataTable retval = new DataTable();

            // STEP6. Execute
            dbConn.FillTable(sql, false, ref retval, csb.sqlParameters);

            return retval;
        }

        /// <summary>
        /// Lists the groups a database belongs to by filtering on the database name alone.
        /// </summary>
        public static DataTable OpenByDbName(string dbName, DbConnect dbConn)
        {
            DBInDBGroup dbInDbGroup = new DBInDBGroup()
            {
                DBName = dbName
            };
            CustomSqlBuilder<DBInDBGroup> csb = new CustomSqlBuilder<DBInDBGroup>();
            csb.TableName = ObjectModelCollectionHelper.GetTableName(typeof(DBInDBGroup));

            // ------------------------------------------------
            // SELECT Clause
            // ------------------------------------------------
            List<string> columns = ObjectModelCollectionHelper.GetColumns<DBInDBGroup>(dbInDbGroup);
            if (columns != null && columns.Count() > 0)
                csb.Select(columns.ToArray());


            // ------------------------------------------------
            // WHERE Clauses
            // ------------------------------------------------
            List<QI> whereClauses = new List<QI>();

            string PKDBName = ObjectModelCollectionHelper.GetPropertyName<DBInDBGroup, string>(dbindbgroup => dbindbgroup.DBName);

            // The name column is the only filter, so a name that sits in several groups yields one
            // row per group.
            whereClauses.Add(new QI(BO.ObjectModelCollectionHelper.GetColumn(typeof(DBInDBGroup), PKDBName), dbName));

            if (whereClauses.Count > 0)
                csb.Where(whereClauses.ToArray());


            // ------------------------------------------------
            // Produce sql 
            // ------------------------------------------------
            string sql = csb.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);

            DataTable retval = new DataTable();

            // STEP6. Execute
            dbConn.FillTable(sql, false, ref retval, csb.sqlParameters);

            return retval;
        }

        /// <summary>
        /// Inserts the instance as a new row and returns the int value handed back by
        /// ExecuteNonQuery, or -1 when no columns are found.
        /// </summary>
        public static int Insert(DBInDBGroup dbInDbGroup, DbConnect dbConn)
        {
            bool state = false;
            CustomSqlBuilder<DBInDBGroup> csb = new CustomSqlBuilder<DBInDBGroup>();
            csb.TableName = ObjectModelCollectionHelper.GetTableName(typeof(DBInDBGroup));

            // Update calls GetColumns with these same extra arguments, so both write the same
            // column set, which differs from the read methods' call.
            List<string> columns = ObjectModelCollectionHelper.GetColumns<DBInDBGroup>(dbInDbGroup, string.Empty, true, false);

            if (columns != null && columns.Count() > 0)
                csb.Insert(columns, dbInDbGroup);
            else
                return -1;

            string sql = csb.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);
            
            try
            {
                object returnValue = null;
                // The value placed in returnValue is cast straight to int, so it must come back as
                // a boxed int; null makes the unboxing throw NullReferenceException and another
                // type throws InvalidCastException.
                state = dbConn.ExecuteNonQuery(sql, true, ref returnValue, csb.sqlParameters);
                // Failures are reported through dbConn.ErrMsg, so a non-blank message is turned
                // into an exception here; Trim is called on it, so ErrMsg must not be null.
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
                return (int)returnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Writes the instance's columns to the rows matched by the conditions GetConditions
        /// derives from it, and returns false early when no columns are found.
        /// </summary>
        public static bool Update(DBInDBGroup dbInDbGroup, DbConnect dbConn)
        {
            bool state = false;
            CustomSqlBuilder<DBInDBGroup> csb = new CustomSqlBuilder<DBInDBGroup>();
            csb.TableName = ObjectModelCollectionHelper.GetTableName(typeof(DBInDBGroup));

            List<string> columns = ObjectModelCollectionHelper.GetColumns<DBInDBGroup>(dbInDbGroup, string.Empty, true, false);

            if (columns != null && columns.Count() > 0)
            {
                List<QI> conditions = ObjectModelCollectionHelper.GetConditions<DBInDBGroup>(dbInDbGroup);
                // The UPDATE and its WHERE are placed on the builder only when at least one
                // condition exists.
                if (conditions != null && conditions.Count > 0)
                    csb.Update(columns, dbInDbGroup).Where(conditions.ToArray());
            }
            else
                return false;

            string sql = csb.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);

            try
            {
                // Runs with dbConn.dbTrans, so the change joins whatever transaction the
                // connection currently holds.
                state = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, csb.sqlParameters);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
                return state;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Removes the rows matched by the conditions derived from the instance and returns the
        /// state reported by ExecuteNonQuery.
        /// </summary>
        public static bool Delete(DBInDBGroup dbInDbGroup, DbConnect dbConn)
        {
            bool state = false;

            CustomSqlBuilder<DBInDBGroup> csb = new CustomSqlBuilder<DBInDBGroup>();
            csb.TableName = ObjectModelCollectionHelper.GetTableName(typeof(DBInDBGroup));

            List<QI> Conditions = ObjectModelCollectionHelper.GetConditions<DBInDBGroup>(dbInDbGroup);

            // The DELETE is placed on the builder only when conditions exist, and there is no
            // early return when they are missing.
            if (Conditions != null && Conditions.Count > 0)
                csb.Delete(Conditions.ToArray());

            string sql = csb.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);


            try
            {
                // Like Update, this runs inside dbConn.dbTrans, so a caller can commit or roll
                // back several of these writes together.
                state = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, csb.sqlParameters);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
                return state;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
