/*
 * Reads, updates and inserts rows for the GenerateRunNo model without SQL written by hand.
 * ObjectModelCollectionHelper supplies the table name, column list and conditions from the object,
 * and CustomSqlBuilder turns them into SQL text plus sqlParameters. Each method then swaps "@" for
 * the connection's ParamSyntax, runs the statement through DbConnect, and raises a nonblank ErrMsg
 * as an exception.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GenerateRunNoDAL
    {
        public GenerateRunNoDAL()
        {
        }

        public DataTable Load(GenerateRunNo generateRunNo, DbConnect dbConn)
        {
            // Derives the WHERE conditions from the object itself through GetConditions, then
            // hands off to the overload below.
            return Load(generateRunNo, ObjectModelCollectionHelper.GetConditions(generateRunNo), dbConn);
        }

        public DataTable Load(GenerateRunNo generateRunNo, List<QI> conditions, DbConnect dbConn)
        {
            CustomSqlBuilder<GenerateRunNo> cmd = new CustomSqlBuilder<GenerateRunNo>();
            cmd.TableName = ObjectModelCollectionHelper.GetTableName(typeof(GenerateRunNo));

            // Load passes true as the last GetColumns flag, while Update and Insert pass false.
            // The set of columns selected can therefore differ from the set written.
            List<string> projections = ObjectModelCollectionHelper.GetColumns(generateRunNo, string.Empty, true, true);
            // Conditions are applied only when columns were found. With no columns, neither Select
            // nor Where runs and the builder's Sql is used as it stands.
            if (projections != null && projections.Count() > 0)
            {
                cmd.Select(projections.ToArray());

                if (conditions != null && conditions.Count > 0)
                    cmd.Where(conditions.ToArray());
            }

            string sql = cmd.Sql;
            sql=sql.Replace("@", dbConn.ParamSyntax);
            DataTable dt = new DataTable();
            try
            {
                // This read calls a FillTable overload that takes false and a ref table, not the
                // connection's dbTrans as Update and Insert do.
                dbConn.FillTable(sql,false, ref dt, cmd.sqlParameters);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;

        }

        public bool Update(GenerateRunNo generateRunNo, DbConnect dbConn)
        {
            bool result = false;
           
            CustomSqlBuilder<GenerateRunNo> cmd = new CustomSqlBuilder<GenerateRunNo>();
            cmd.TableName = ObjectModelCollectionHelper.GetTableName(typeof(GenerateRunNo));

            // Gets the ID property's name from the lambda and maps it to its column. The UPDATE is
            // thereby limited to rows whose key equals generateRunNo.ID.
            string conValue = ObjectModelCollectionHelper.GetPropertyName<GenerateRunNo, int>(genRunNo => genRunNo.ID);
            List<string> projections = ObjectModelCollectionHelper.GetColumns(generateRunNo, string.Empty, true,false);
            // When the helper yields no columns, the method returns false without building or
            // running any SQL.
            if (projections != null && projections.Count() > 0)
                cmd.Update(projections, generateRunNo).Where(new QI(ObjectModelCollectionHelper.GetColumn(typeof(GenerateRunNo), conValue), generateRunNo.ID));
            else
                return false;
            string sql = cmd.Sql;
            sql=sql.Replace("@", dbConn.ParamSyntax);
            try
            {
                // The returned bool is ExecuteNonQuery's own result, but a nonblank ErrMsg
                // replaces it with an exception.
                result = dbConn.ExecuteNonQuery(sql,dbConn.dbTrans, cmd.sqlParameters);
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

        public bool Insert(GenerateRunNo generateRunNo, DbConnect dbConn)
        {
            bool result = false;

            CustomSqlBuilder<GenerateRunNo> cmd = new CustomSqlBuilder<GenerateRunNo>();
            cmd.TableName = ObjectModelCollectionHelper.GetTableName(typeof(GenerateRunNo));

            // Uses the same GetColumns flags as Update and passes the columns and the object to
            // the builder. As in Update, false comes back without touching the database when there
            // are no columns.
            List<string> projections = ObjectModelCollectionHelper.GetColumns(generateRunNo, string.Empty, true, false);
            if (projections != null && projections.Count() > 0)
                cmd.Insert( projections, generateRunNo);
            else
                return false;

            string sql = cmd.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);
            try
            {
                result = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, cmd.sqlParameters);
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
