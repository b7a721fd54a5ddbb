using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for EMP_ALW read by allowance type, for costing.
    /// </summary>
    public class EmpalwDAL
    {
        public const string tablename = "EMP_ALW";
        public EmpalwDAL() { }

        /// <summary>
        /// Each employee's recurring allowances of the given type (IS_PCB, e.g. "AW") that are in
        /// force on the last day of the period, one row per allowance with EMP_NO, ALLOW_CODE and
        /// the decrypted AMT.
        /// </summary>
        public DataTable GetAlwCodeAmt(Period period, string PayType, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            DateTime endDate = DateTime.ParseExact(period.Value + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(1).AddDays(-1);
            string strSQL = "SELECT EMP_NO, ALLOW_CODE, " + Query.Decrypt("AMT", dbconn.IsEncrypt) + " AMT FROM EMP_ALW " +
                " WHERE IS_PCB = @IS_PCB AND (EFFDATE IS NULL OR EFFDATE <= @ENDDATE) AND (ENDDATE IS NULL OR ENDDATE >= @ENDDATE) " +
                " ORDER BY EMP_NO, ALLOW_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "IS_PCB", PayType}
                        ,{dbconn.ParamSyntax + "ENDDATE", endDate}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }
    }
}
