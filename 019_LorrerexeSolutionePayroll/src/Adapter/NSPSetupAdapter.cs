/*
 * Reads payroll setup data through a DbConnect. One method fills the caller's table with flagged
 * allowance codes for a year. The other copies four columns from a profile's first row into ref
 * strings. Both build SQL around escaped, quoted values, return the connection's success flag, and
 * copy its error text into ErrMsg on failure.
 */
using System;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class NSPSetupAdapter
    {
        protected string sSQL = string.Empty;
        protected bool bResult = false;
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal; null
            // passes through unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        public bool GetAllowanceCodeByNSP(ref DbConnect DbConn, string syear, ref DataTable dt)
        {
            // Replaces the caller's table before querying, so rows from an earlier call never
            // carry over.
            dt = new DataTable();

            sSQL = "SELECT ID, ALLOW_CODE, [DESC],IS_NSP FROM ALLOWNCE ";
            sSQL = sSQL + " WHERE ALLOWNCE.IS_NSP = 'T' AND YEAR = '" + EscapeSql(syear) + "'";

            bResult = DbConn.OpenTable(sSQL, ref dt);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        public bool GetPayparaProfileCode(ref DbConnect DbConn, string sprofilecode
            , ref string sovertime, ref string sshift, ref string sresday, ref string sformula)
        {
            sSQL = "SELECT OT_NSP,SHF_NSP,REST_NSP,NSP_FORMULA FROM PAYPARA1 WHERE PROFILECODE = '" + EscapeSql(sprofilecode) + "'";
            bResult = DbConn.OpenTable(sSQL, "sTemp");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // Without a matching profile row, the ref strings keep their incoming values and
                // true is still returned.
                if (DbConn.dbDataSet.Tables["sTemp"] != null && DbConn.dbDataSet.Tables["sTemp"].Rows.Count>0)
                {
                    DataRow rTemp = DbConn.dbDataSet.Tables["sTemp"].Rows[0];
                    // A DBNull column is not null here, so it becomes an empty string.
                    if (rTemp["OT_NSP"] != null) { sovertime = rTemp["OT_NSP"].ToString().Trim(); }
                    if (rTemp["SHF_NSP"] != null) { sshift = rTemp["SHF_NSP"].ToString().Trim(); }
                    if (rTemp["REST_NSP"] != null) { sresday = rTemp["REST_NSP"].ToString().Trim(); }
                    if (rTemp["NSP_FORMULA"] != null) { sformula = rTemp["NSP_FORMULA"].ToString().Trim(); }

                }
            }

            return bResult;
        }
    }
}
