using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for BATCH: the payroll batch groups of a period and cycle, each with the
    /// employee query that selects its members (QUERY_DATA).
    /// </summary>
    public class BatchDAL
    {
        public const string tablename = "BATCH";
        public BatchDAL() { }

        /// <summary>
        /// Returns one table "BATCH" with the batch group's rows for the batch's period and cycle.
        /// </summary>
        public DataSet LoadQuerybyBatchPeriodCycle(Batch obj, DbConnect dbconn)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable("BATCH");
            string strSQL = "SELECT BATCH_GROUP, DESCRIPTION, PERIOD, CYCLE, QUERY_DATA FROM BATCH " +
                " WHERE BATCH_GROUP = @BATCH_GROUP AND PERIOD = @PERIOD AND CYCLE = @CYCLE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "BATCH_GROUP", obj.BATCH_GROUP}
                        ,{dbconn.ParamSyntax + "PERIOD", obj.PERIOD.sPeriod}
                        ,{dbconn.ParamSyntax + "CYCLE", obj.CYCLE.Code}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>
        /// The batch groups of a period and cycle, one row each, group name first.
        /// </summary>
        public DataTable LoadByPeriodCycle(Period period, Cycle cycle, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT BATCH_GROUP FROM BATCH WHERE PERIOD = @PERIOD AND CYCLE = @CYCLE GROUP BY BATCH_GROUP ORDER BY BATCH_GROUP";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PERIOD", period.sPeriod}
                        ,{dbconn.ParamSyntax + "CYCLE", cycle.Code}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void Insert(Batch obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO BATCH (BATCH_GROUP, DESCRIPTION, PERIOD, CYCLE, TRANSACTIONDATE, QUERY_DATA) " +
                " VALUES (@BATCH_GROUP, @DESCRIPTION, @PERIOD, @CYCLE, GETDATE(), @QUERY_DATA)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "BATCH_GROUP", obj.BATCH_GROUP}
                        ,{dbconn.ParamSyntax + "DESCRIPTION", obj.DESCRIPTION}
                        ,{dbconn.ParamSyntax + "PERIOD", obj.PERIOD.sPeriod}
                        ,{dbconn.ParamSyntax + "CYCLE", obj.CYCLE.Code}
                        ,{dbconn.ParamSyntax + "QUERY_DATA", obj.QUERY_DATA}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Saves the batch group's description and query for its period and cycle.
        /// </summary>
        public void UpdateByReportId(Batch obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE BATCH SET DESCRIPTION = @DESCRIPTION, QUERY_DATA = @QUERY_DATA, TRANSACTIONDATE = GETDATE() " +
                " WHERE BATCH_GROUP = @BATCH_GROUP AND PERIOD = @PERIOD AND CYCLE = @CYCLE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "DESCRIPTION", obj.DESCRIPTION}
                        ,{dbconn.ParamSyntax + "QUERY_DATA", obj.QUERY_DATA}
                        ,{dbconn.ParamSyntax + "BATCH_GROUP", obj.BATCH_GROUP}
                        ,{dbconn.ParamSyntax + "PERIOD", obj.PERIOD.sPeriod}
                        ,{dbconn.ParamSyntax + "CYCLE", obj.CYCLE.Code}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Delete(Batch obj, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM BATCH WHERE BATCH_GROUP = @BATCH_GROUP AND PERIOD = @PERIOD AND CYCLE = @CYCLE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "BATCH_GROUP", obj.BATCH_GROUP}
                        ,{dbconn.ParamSyntax + "PERIOD", obj.PERIOD.sPeriod}
                        ,{dbconn.ParamSyntax + "CYCLE", obj.CYCLE.Code}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
