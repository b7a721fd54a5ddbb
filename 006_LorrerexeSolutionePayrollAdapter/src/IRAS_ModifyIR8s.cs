/*
 * Builds SQL text for the IR8S, IRREFUND, EMPLOYEE and YTDEMPL tables and runs it through a
 * DbConnect that the caller supplies, one statement per method. Every string value is passed
 * through SqlText before it is placed inside single quotes. On failure, each method copies
 * DbConn.ErrMsg into ErrMsg and returns false. ErrMsg is not cleared on success, so read it only
 * after a false result. Every method except GetEmployeeByEmpCode leaves its statement in sSQL and
 * its outcome in bResult, and these are shared across calls on the same instance.
 */
#region "Namespace"
using System;
using Lorrerex.DbUtil;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;

#endregion

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class IRAS_ModifyIR8s
    {
        #region "Declarations"

        private string sErrMsg;
        private bool _bResult;
        private string _sSQL;

        #endregion

        #region "Methods"

        public string ErrMsg
        {
            set { sErrMsg = value; }
            get { return sErrMsg; }
        }

        protected bool bResult
        {
            set { _bResult = value; }
            get { return _bResult; }
        }

        protected string sSQL
        {
            set { _sSQL = value; }
            get { return _sSQL; }
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal, turning O'Neil
        /// into O''Neil. A null input comes back as null, which string concatenation then turns
        /// into an empty literal ''.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null)
                return value;
            return value.Replace("'", "''");
        }

        public bool GetEmployeeByEmpCode(ref DbConnect DbConn, string sTableName, string EMP_NO, string SearchBy, string SortBy)
        {
            // This local shadows the sSQL property, so the property keeps its previous value after
            // this call.
            string sSQL;
            // SearchBy and SortBy are appended verbatim after the closing quote. Each must
            // therefore be a complete SQL fragment that starts with its own leading space, or an
            // empty string.
            sSQL = "SELECT RTRIM(EMP_NO) EMP_NO, RTRIM(EMP_NAME) EMP_NAME FROM EMPLOYEE WHERE EMP_NO = '" + SqlText(EMP_NO) + "' " + SearchBy + SortBy;
            if (!DbConn.OpenTable(sSQL, sTableName))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }

        public bool GetIR8S(ref DbConnect DbConn, ref DataTable dt, CommonClass item)
        {
            // Each of the six wage and CPF columns goes through Query.Decrypt, depending on
            // PayrollSession.IsEncrypt, and is aliased back to its own name. Readers therefore see
            // the same column names whether or not the data is encrypted. PERIOD BETWEEN compares
            // the quoted period strings and includes both ends.
            sSQL = "SELECT EMPCODE,PERIOD,EMPLOYEECPF,EMPLOYERCPF,APPROW,APPRAW,ID," + Query.Decrypt("CPFOWWAGE", PayrollSession.IsEncrypt) + " CPFOWWAGE,"
                + Query.Decrypt("OWCPFEMPER", PayrollSession.IsEncrypt) + " OWCPFEMPER,"
                + Query.Decrypt("OWCPFEMPEE", PayrollSession.IsEncrypt) + " OWCPFEMPEE,"
                + Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + " CPFAWWAGE,"
                + Query.Decrypt("AWCPFEMPER", PayrollSession.IsEncrypt) + " AWCPFEMPER,"
                + Query.Decrypt("AWCPFEMPEE", PayrollSession.IsEncrypt) + " AWCPFEMPEE "
                + " FROM IR8S WHERE PERIOD BETWEEN '" + SqlText(item.sFromPeriod) + "' AND '" + SqlText(item.sToPeriod) + "'" +
                "AND REC_ID='" + SqlText(item.sBatchIndicator) + "' AND EMPCODE='" + SqlText(item.sEmpNo) + "' ORDER BY EMPCODE DESC";
            bResult = DbConn.OpenTable(sSQL, ref dt);
            if (!bResult)
            {
                this.sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        public bool DeleteIR8S(ref DbConnect DbConn, CommonClass item)
        {
            // Uses the same period range, EMPCODE and REC_ID filter as GetIR8S, so it removes the
            // rows that GetIR8S would return for the same item.
            sSQL = "DELETE FROM IR8S WHERE PERIOD BETWEEN '" + SqlText(item.sFromPeriod) + "' AND '" + SqlText(item.sToPeriod) + "' AND EMPCODE='" + SqlText(item.sEmpNo) + "' AND REC_ID='" + SqlText(item.sBatchIndicator) + "'";
            bResult = DbConn.ExecuteNonQuery(sSQL, false);
            if (!bResult)
            {
                this.sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
        public bool DeleteIRRefund(ref DbConnect DbConn, CommonClass item)
        {
            // IRREFUND rows are matched by YEAR1 rather than by a period range, so this uses
            // item.sYear and ignores sFromPeriod and sToPeriod.
            sSQL = "DELETE FROM IRREFUND WHERE EMPCODE='" + SqlText(item.sEmpNo) + "' AND YEAR1='" + SqlText(item.sYear) + "' AND REC_ID='" + SqlText(item.sBatchIndicator) + "'";
            bResult = DbConn.ExecuteNonQuery(sSQL, false);
            if (!bResult)
            {
                this.sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        public bool GetYTDEMPByEmpNo(ref DbConnect DbConn, bool bWithTrans, ref DataTable dt, CommonClass item)
        {
            // dt is reset first, so the caller gets an empty table when the query fails or returns
            // no rows.
            dt = new DataTable();
            // Produces one row per PERIOD for one employee's YTDEMPL rows. COALESCE turns a sum
            // with no values into 0. The OW columns subtract the absolute AW share from the
            // absolute total: if EMPLOYERCPF sums to 1000 and AWCPFEMPER to 200, OWCPFEMPER is
            // 1000 - 200 = 800. CPFAWWAGE takes the larger of the ACTUAL_AW_PAID and CPFAWWAGE
            // sums, so sums of 5000 and 3000 give 5000. AW_USED repeats the ACTUAL_AW_PAID sum.
            sSQL = @"
 SELECT PERIOD,EMP_CODE EMPCODE,
 COALESCE((SUM(" + Query.Decrypt("CPFOWWAGE", PayrollSession.IsEncrypt) + @")),0)CPFOWWAGE,
 ABS(COALESCE((SUM(" + Query.Decrypt("EMPLOYERCPF", PayrollSession.IsEncrypt) + @")),0)) - ABS(COALESCE((SUM(" + Query.Decrypt("AWCPFEMPER", PayrollSession.IsEncrypt) + @")),0)) OWCPFEMPER,
 ABS(COALESCE((SUM(" + Query.Decrypt("EMPLOYEECPF", PayrollSession.IsEncrypt) + @")),0)) - ABS(COALESCE((SUM(" + Query.Decrypt("AWCPFEMPEE", PayrollSession.IsEncrypt) + @")),0)) OWCPFEMPEE,
 'CPFAWWAGE' = CASE WHEN COALESCE((SUM(" + Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + @")),0)> COALESCE((SUM(" + Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + @" )),0)
               THEN COALESCE((SUM(" + Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + @")),0)
               ELSE COALESCE((SUM(" + Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + @")),0) END,
 ABS(COALESCE((SUM(" + Query.Decrypt("AWCPFEMPER", PayrollSession.IsEncrypt) + @")),0))AWCPFEMPER,
 ABS(COALESCE((SUM(" + Query.Decrypt("AWCPFEMPEE", PayrollSession.IsEncrypt) + @")),0))AWCPFEMPEE,
 COALESCE((SUM(" + Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + @")),0)AW_USED
 FROM YTDEMPL WHERE EMP_CODE = '" + SqlText(item.sEmpNo) + "' AND PERIOD BETWEEN '" + SqlText(item.sFromPeriod) + "' AND '" + SqlText(item.sToPeriod) + @"'
 GROUP BY PERIOD,EMP_CODE";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "temp");
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // DataTableCollection returns null for a table name it does not hold, so the
                // lookup is guarded before rows are counted. dt then refers to the table kept in
                // DbConn.dbDataSet rather than to a copy.
                if (DbConn.dbDataSet.Tables["temp"] != null && DbConn.dbDataSet.Tables["temp"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["temp"];
                }
            }
            return bResult;
        }
        public bool GetIRRefund(ref DbConnect DbConn, ref DataTable dt, CommonClass item)
        {
            dt = new DataTable();
            // SELECT * returns every IRREFUND column, so the shape of dt follows the table as it
            // stands in the database.
            sSQL = "SELECT * FROM IRREFUND WHERE EMPCODE='" + SqlText(item.sEmpNo) + "' AND YEAR1='" + SqlText(item.sYear) + "' AND REC_ID='" + SqlText(item.sBatchIndicator) + "'";
            bResult = DbConn.OpenTable(sSQL, ref dt);
            if (!bResult)
            {
                this.sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
    }
}
