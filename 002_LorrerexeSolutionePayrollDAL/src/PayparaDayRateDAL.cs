using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for PPARA_DR, the daily working hours of a payroll parameter profile for each
    /// pay type (DAY_DESC).
    /// </summary>
    public class PayparaDayRateDAL
    {
        public const string tablename = "PPARA_DR";
        public PayparaDayRateDAL() { }

        public int GetPayparaDRByProfileCode(PayparaDayRate obj, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM PPARA_DR WHERE PROFILECODE = @PROFILECODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PROFILECODE", obj.Profile.Code}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        public DataTable LoadPayparaDayRateByProfileCode(PayparaDayRate obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, PROFILECODE, DAY_DESC, DAILY_HOUR FROM PPARA_DR WHERE PROFILECODE = @PROFILECODE ORDER BY ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PROFILECODE", obj.Profile.Code}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadPayparaDayRateByDefaultProfileCode(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, PROFILECODE, DAY_DESC, DAILY_HOUR FROM PPARA_DR WHERE PROFILECODE = 'DEFAULT' ORDER BY ID";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The daily hours of the profile for the computation's pay type.
        /// </summary>
        public DataTable LoadDataByProfileCodeAndDayDesc(Computation obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, PROFILECODE, DAY_DESC, DAILY_HOUR FROM PPARA_DR WHERE PROFILECODE = @PROFILECODE AND DAY_DESC = @DAY_DESC";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PROFILECODE", obj.PROFILECODE}
                        ,{dbconn.ParamSyntax + "DAY_DESC", obj.PAY_TYPE}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void Insert(PayparaDayRate obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO PPARA_DR (PROFILECODE, DAY_DESC, DAILY_HOUR) VALUES (@PROFILECODE, @DAY_DESC, @DAILY_HOUR)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PROFILECODE", obj.Profile.Code}
                        ,{dbconn.ParamSyntax + "DAY_DESC", obj.daydesc}
                        ,{dbconn.ParamSyntax + "DAILY_HOUR", string.IsNullOrEmpty(obj.dailyhour) ? 0 : Convert.ToDouble(obj.dailyhour)}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Update(PayparaDayRate obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE PPARA_DR SET DAY_DESC = @DAY_DESC, DAILY_HOUR = @DAILY_HOUR WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "DAY_DESC", obj.daydesc}
                        ,{dbconn.ParamSyntax + "DAILY_HOUR", string.IsNullOrEmpty(obj.dailyhour) ? 0 : Convert.ToDouble(obj.dailyhour)}
                        ,{dbconn.ParamSyntax + "ID", obj.AutoID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void DeleteByProfileCode(PayparaDayRate obj, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM PPARA_DR WHERE PROFILECODE = @PROFILECODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PROFILECODE", obj.Profile.Code}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
