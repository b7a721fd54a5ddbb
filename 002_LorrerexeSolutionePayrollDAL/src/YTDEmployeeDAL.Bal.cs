using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// YTDEMPL members the BAL (SingaporePayEngineBAL's MSO summary) uses.
    /// </summary>
    public partial class YTDEmployeeDAL
    {
        /// <summary>
        /// The Medisave (MSO) of each employee of XQuery for the twelve periods from FirstPeriod
        /// (yyyyMM): the ordinary-wage MSO (MSO_OW), the additional-wage MSO (MSO_AW) and the
        /// additional wage (MSOADDWAGE), per PERIOD and EMP_CODE.
        /// </summary>
        public DataTable GetMsoDataForRenlaNex(string XQuery, string FirstPeriod, DbConnect dbconn)
        {
            DateTime first = DateTime.ParseExact(FirstPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            string strSQL = "SELECT YTDEMPL.PERIOD, YTDEMPL.EMP_CODE, SUM(ISNULL(YTDEMPL.MSO, 0)) AS MSO_OW, SUM(ISNULL(YTDEMPL.MSOADD, 0)) AS MSO_AW, " +
                "SUM(ISNULL(YTDEMPL.MSOADDWAGE, 0)) AS MSOADDWAGE FROM YTDEMPL, EMPLOYEE WHERE YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO " +
                "AND YTDEMPL.PERIOD >= @FROMPERIOD AND YTDEMPL.PERIOD <= @TOPERIOD AND EMPLOYEE.EMP_NO <> ''" + XQuery +
                " GROUP BY YTDEMPL.PERIOD, YTDEMPL.EMP_CODE ORDER BY YTDEMPL.EMP_CODE, YTDEMPL.PERIOD";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> values = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "FROMPERIOD", first.ToString("yyyyMM")}
                        ,{dbconn.ParamSyntax + "TOPERIOD", first.AddMonths(11).ToString("yyyyMM")}
            };
            DataTable dt = new DataTable();
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, values);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }
    }
}
