using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for WAGE_MATRIX_D, the tier rows (minimum, mid and maximum amounts) of a wage
    /// matrix header in WAGE_MATRIX_H.
    /// </summary>
    public class WageDetailsDAL
    {
        public const string tablename = "WAGE_MATRIX_D";
        public WageDetailsDAL() { }

        /// <summary>
        /// Adds one tier row under the header WageID.
        /// </summary>
        public void Insert(WageDetails obj, int WageID, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO WAGE_MATRIX_D (WAGE_ID, TIER, WAGE, MIN_AMT, MID_AMT, MAX_AMT) " +
                " VALUES (@WAGE_ID, @TIER, @WAGE, @MIN_AMT, @MID_AMT, @MAX_AMT)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "WAGE_ID", WageID}
                        ,{dbconn.ParamSyntax + "TIER", obj.TIER.ToString()}
                        ,{dbconn.ParamSyntax + "WAGE", obj.WAGE}
                        ,{dbconn.ParamSyntax + "MIN_AMT", obj.MIN_AMT}
                        ,{dbconn.ParamSyntax + "MID_AMT", obj.MID_AMT}
                        ,{dbconn.ParamSyntax + "MAX_AMT", obj.MAX_AMT}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
