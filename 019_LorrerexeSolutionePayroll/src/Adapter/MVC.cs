/*
 * Loads profile-level MVC settings from PAYPARA1 and rounds amounts by a numeric rounding type.
 * Both loaders run a parameterised query through DbConnect.OpenTable, which leaves the rows in the
 * connection's dbDataSet under the given table name. On failure they copy the connection's error
 * text into ErrMsg and return false. RoundNumber works alone and touches no database state.
 */
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using System;
    using System.Collections.Generic;
    using Lorrerex.DbUtil;
    using System.Data;

    public class MVC
    {
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Joins Companies_Countries to PAYPARA1 on PROFILECODE, so the rows are the settings of
        /// the profile linked to that company and country; the caller reads them from
        /// DbConn.dbDataSet.Tables[sTblName].
        /// </summary>
        public bool GetMVCParam(ref DbConnect DbConn, string sTblName, string companycode, string country)
        {
            Dictionary<string, object> parSql = new Dictionary<string, object>();
            parSql.Add("CompanyCode", (object)companycode);
            parSql.Add("Country", (object)country);
            string strSql = "SELECT p.PROFILECODE, p.MVC,p.CODE9,p.NVCCAP,p.NVCROUND,p.DEF_MVCP";
            strSql += " FROM Companies_Countries AS cc INNER JOIN PAYPARA1 AS p ON cc.PROFILECODE = p.PROFILECODE";
            strSql += " WHERE cc.CompanyCode = " + DbConn.ParamSyntax + "CompanyCode AND cc.Country= " + DbConn.ParamSyntax + "Country";
            bool blnOpen = DbConn.OpenTable(strSql, sTblName, parSql);
            if (!blnOpen)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnOpen;
            }
            else
                return blnOpen;
        }

        public bool GetMVCParamByProfileCode(ref DbConnect DbConn, string sProfileCode, ref DataTable dt)
        {
            Dictionary<string, object> parSql = new Dictionary<string, object>();
            parSql.Add("PROFILECODE", (object)sProfileCode);
            string strSql = "SELECT MVC,CODE9,NVCCAP,NVCROUND,DEF_MVCP FROM PAYPARA1 WHERE PROFILECODE=" + DbConn.ParamSyntax + "PROFILECODE";
            bool blnOpen = DbConn.OpenTable(strSql, "TempMVCbyPf", parSql);
            if (!blnOpen)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnOpen;
            }
            else
            {
                // dt is replaced only when the table exists and has rows; with no matching profile
                // the method still returns true and dt keeps the caller's value.
                if (DbConn.dbDataSet.Tables["TempMVCbyPf"] != null && DbConn.dbDataSet.Tables["TempMVCbyPf"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["TempMVCbyPf"];
                }
                return blnOpen;
            }
        }

        /// <summary>
        /// Works on the fractional part decimalCarry = dNum - Math.Truncate(dNum), which is
        /// negative for negative input; whole numbers come back unchanged, and a fractional input
        /// with a type other than 1, 2, 3 or 5 returns 0.
        /// </summary>
        public double RoundNumber(double dNum, int roundType)
        {
            double result = 0;

            double dNum1 = Math.Truncate(dNum);

            double decimalCarry = dNum - dNum1;

            if (decimalCarry == 0)
                return result = dNum;

            // Type 1 moves away from zero to the next half or whole: 3.2 gives 3.5, 3.7 gives 4,
            // -3.2 gives -3.5.
            if (roundType == 1)
            {
                if (Math.Abs(decimalCarry) > 0.5) result = dNum1 + Math.Sign(dNum);
                if (Math.Abs(decimalCarry) <= 0.5) result = dNum1 + 0.5 * Math.Sign(dNum);
            }
            // Type 2 rounds half up for positives (3.5 gives 4, 3.4 gives 3); a negative fraction
            // is always below 0.5, so -3.7 gives -3.
            if (roundType == 2)
            {
                if (decimalCarry >= 0.5) result = dNum1 + 1;
                if (decimalCarry < 0.5) result = dNum1;
            }
            // Type 5 snaps to halves with cut points at 0.25 and 0.75: 3.3 gives 3.5, 3.8 gives 4,
            // 3.25 gives 3, and negatives truncate.
            if (roundType == 5)
            {
                if (decimalCarry > 0.75)
                {
                    result = dNum1 + 1;
                }
                else if (decimalCarry > 0.25)
                {
                    result = dNum1 + 0.5;
                }
                else
                {
                    result = dNum1;
                }
            }
            if (roundType == 3)
            {
                result = dNum1;
            }

            return result;
        }
    }
}
