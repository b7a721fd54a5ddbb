using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for SDF, the skills development levy rate with its minimum and maximum, each row
    /// in force from PeriodStart to PeriodEnd (yyyyMM).
    /// </summary>
    public class SdfDAL
    {
        public const string tablename = "SDF";
        public SdfDAL() { }

        public DataTable GetSDFbyPeriod(Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, SDF, SDF_MAX, SDF_MIN FROM SDF WHERE @PERIOD BETWEEN PeriodStart AND PeriodEnd";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PERIOD", period.Value}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadByID(int ID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, PeriodStart, PeriodEnd, SDF, SDF_MAX, SDF_MIN FROM SDF WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", ID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void Update(FundLevy obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE SDF SET SDF = @SDF, SDF_MAX = @SDF_MAX, SDF_MIN = @SDF_MIN WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "SDF", obj.SDF}
                        ,{dbconn.ParamSyntax + "SDF_MAX", obj.SDF_MAX}
                        ,{dbconn.ParamSyntax + "SDF_MIN", obj.SDF_MIN}
                        ,{dbconn.ParamSyntax + "ID", obj.ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// When no row covers January of the year period.IniYear, the latest row's rates are
        /// carried into a new row for that year (January to December).
        /// </summary>
        public void InitializeSDF(Period period, DbConnect dbconn)
        {
            string strSQL = @" IF NOT EXISTS (SELECT 1 FROM SDF WHERE @YEAR * 100 + 1 BETWEEN PeriodStart AND PeriodEnd)
 INSERT INTO SDF (PeriodStart, PeriodEnd, SDF, SDF_MIN, SDF_MAX)
 SELECT TOP 1 @YEAR * 100 + 1, @YEAR * 100 + 12, SDF, SDF_MIN, SDF_MAX FROM SDF WHERE PeriodStart < @YEAR * 100 + 1 ORDER BY PeriodStart DESC";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", period.IniYear}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
